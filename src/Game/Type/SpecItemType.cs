namespace Game.Type
{
    /// <summary>
    /// 宠物轉職用道具的特殊類別 (ItemData.GetSpec)
    /// </summary>
    public enum SpecItemType
    {
        Item152 = 152,
        Item173 = 173,
    }
}
