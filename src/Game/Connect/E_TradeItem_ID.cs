namespace Game.Connect
{
    /// <summary>
    /// 交易封包子類型 (主類型 E_PacketIDType.TradeItem; 1 為邀請交易)
    /// </summary>
    public enum E_TradeItem_ID : byte
    {
        ReplyTradeItem = 2,     // 回覆交易 (+ E_ReplyTrade)
        ConfirmTradeItem = 3,   // 確認交易內容
    }
}
