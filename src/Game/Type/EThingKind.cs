namespace Game.Type
{
    /// <summary>
    /// 物品資料的種類 (ItemData.GetKind)
    /// </summary>
    public enum EThingKind
    {
        TK_SPECDOOR = 40,        // 特殊門
    }
}
