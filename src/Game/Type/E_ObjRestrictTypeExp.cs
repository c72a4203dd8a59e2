namespace Game.Type
{
    /// <summary>
    /// 物品限制旗标 (位元); 128 已为不可丢弃.
    /// </summary>
    public enum E_ObjRestrictTypeExp
    {
        Pet_Equip = 0x100,
    }
}
