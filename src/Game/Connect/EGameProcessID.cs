namespace Game.Connect
{
    /// <summary>
    /// 封包主類型 (锻造 CSmithingManager 送出)
    /// </summary>
    public enum EGameProcessID : byte
    {
        EGPID_ITEM = Game.PacketType.PacketTypes.C_Type_Players,    // 玩家物品 23 (子類型見 EGMTItemID)
    }
}
