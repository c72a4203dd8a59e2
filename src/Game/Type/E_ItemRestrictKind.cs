namespace Game.Type
{
    /// <summary>
    /// 物品限制位元 (COneItemData.Restrict); 其他位元: 16 可立即卖出, 32 不能存放, 128 不可丢弃, 512 不可锻造
    /// </summary>
    public enum E_ItemRestrictKind
    {
        Assets = 1,     // 不得转让
        Unabandoned = 128,  // 不可丢弃
    }
}
