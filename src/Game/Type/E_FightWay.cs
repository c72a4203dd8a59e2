namespace Game.Type
{
    /// <summary>
    /// 技能的戰鬥方式 (COneSkillData.FightWay) 中戰鬥技能列不顯示的種類
    /// </summary>
    public enum E_FightWay : byte
    {
        FW_Summon = 24,     // 召喚
    }
}
