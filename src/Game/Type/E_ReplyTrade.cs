namespace Game.Type
{
    /// <summary>
    /// 交易回覆 (E_TradeItem_ID.ReplyTradeItem 之後的 byte)
    /// </summary>
    public enum E_ReplyTrade : byte
    {
        TradeReplyOk = 1,
        TradeReplyFail = 2,
    }
}
