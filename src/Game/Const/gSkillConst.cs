namespace Game.Const
{
    /// <summary>
    /// 技能樹
    /// </summary>
    public static class gSkillConst
    {
        /// <summary>
        /// [屬性 0~4, 格 0~17, 欄]: 欄 0 為技能ID, 欄 1~5 為所需 STR, CON, INT, WIS, AGI (0 為不需要).
        /// 這裡沒有技能樹資料, 全為 0 (沒有技能).
        /// </summary>
        public static readonly ushort[,,] SkillTreeData = new ushort[5, 18, 6];
    }
}
