namespace Game.Type
{
    /// <summary>
    /// 技能命中的状态效果 (技能资料的 HitStatus): 53 透明, 55 变大, 172 缩小 (与 COnceAttackMng 中的数值相同).
    /// </summary>
    public enum E_StateEffect
    {
        transparent = 53,
        large = 55,
        alterScale = 172,
    }
}
