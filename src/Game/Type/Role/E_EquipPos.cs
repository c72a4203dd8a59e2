namespace Game.Type.Role
{
    /// <summary>
    /// 裝備格的種類 (TEquip.Equip_Kind 是 byte, 所以用常數)
    /// </summary>
    public static class E_EquipPos
    {
        public const byte None = 0;     //尚未初始化
    }
}
