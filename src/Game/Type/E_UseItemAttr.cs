namespace Game.Type
{
    /// <summary>
    /// 物品附加屬性 (COneItemData.Attribute) 中限定使用對象的種類
    /// </summary>
    public enum E_UseItemAttr
    {
        ForNPC = 120,        // 只能對NPC使用
    }
}
