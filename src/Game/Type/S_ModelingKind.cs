namespace Game.Type
{
    /// <summary>
    /// 物品造型 (Modeling)
    /// </summary>
    public enum S_ModelingKind
    {
        MKindNull = 0,        // 無造型
    }
}
