namespace Game.Connect
{
    /// <summary>
    /// 封包主類型 (物品交易; CTradeItemManager 以 25, 1 送出交易邀請)
    /// </summary>
    public enum E_PacketIDType : byte
    {
        TradeItem = 25,     // 子類型見 E_TradeItem_ID
    }
}
