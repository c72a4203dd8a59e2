namespace Game.Type
{
    /// <summary>
    /// 宠物基本技能 (CFollowNpc.Skills, 索引 1 到 3, 0 不用)
    /// </summary>
    public enum E_BaseSkill
    {
        Atk = 1,     //攻擊
        Def = 2,     //防禦
        Spd = 3,     //速度
    }
}
