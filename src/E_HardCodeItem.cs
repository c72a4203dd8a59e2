/// <summary>
/// 程式中直接用到的道具 ID (与 CUI_CatchDollsForm 所用的代币相同)
/// </summary>
public enum E_HardCodeItem : ushort
{
    Ticket = 34007,     //游乐代币
    Coupon = 34008,     //欢乐代币
}
