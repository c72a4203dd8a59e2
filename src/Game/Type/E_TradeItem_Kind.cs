/*
 * Trade confirmation steps numbered 0 to 4 in declared order.
 */
namespace Game.Type
{
    public enum E_TradeItem_Kind
    {
        None = 0,
        TradeItem_Confirm, //交易确认
        TradeItem_WaitConfirm, //交易已确认
        TradeItem_Trade, //交易确认
        TradeItem_WaitTrade, //交易已确认
    }
}
