/*
 * Which form gets a remaining sell value: None 0, VenderForm 1, TradeForm 2.
 */
namespace Game.Type
{
    public enum E_WhoGetRemainSellValue
    {
        None,
        VenderForm,//商铺摆摊栏
        TradeForm,//交易栏
    }
}
