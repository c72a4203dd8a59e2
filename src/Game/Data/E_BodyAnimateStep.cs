namespace Game.Data
{
    /// <summary>
    /// 角色动作的步骤 (图名的 "-步骤" 部分, 从 1 起): Down 为倒下的那一格.
    /// </summary>
    public enum E_BodyAnimateStep
    {
        Down = 1,
    }
}
