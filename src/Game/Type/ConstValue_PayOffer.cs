namespace Game.Type
{
    /// <summary>
    /// 自動戰鬥設定用的技能戰鬥方式 (COneSkillData.FightWay)
    /// </summary>
    public static class ConstValue_PayOffer
    {
        /// <summary> 屬性外掛 (只能設在死亡時的欄位) </summary>
        public const byte E_AttributePlug = 23;
    }
}
