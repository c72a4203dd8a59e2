namespace Game.Type
{
    /// <summary>
    /// 物品格鎖定圖示種類 (CTCY_EquipImage.isLockKind); 快遞中的物品設為 2
    /// </summary>
    public enum E_ItemMouseInfoKind
    {
        Default = 0,
        DeliveryIco = 2,        // 快遞中
    }
}
