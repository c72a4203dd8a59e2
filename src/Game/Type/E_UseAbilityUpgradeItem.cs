namespace Game.Type
{
    /// <summary>
    /// 能力提升道具封包 (184) 的子類, 同 PacketTypes.C_Type_184_*
    /// </summary>
    public enum E_UseAbilityUpgradeItem
    {
        /// <summary>
        /// The values are taken from the PacketTypes constants, so they follow any change made
        /// there.
        /// </summary>
        E_UseItem = Game.PacketType.PacketTypes.C_Type_184_UseUpdateItem,          //使用道具
        E_RevAbilityVal = Game.PacketType.PacketTypes.C_Type_184_AbilityValue,     //收到角色屬性增加量
        E_RevMsg = Game.PacketType.PacketTypes.C_Type_184_Msg,                     //收到屬性提升了的通知
    }
}
