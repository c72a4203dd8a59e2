/// <summary>
/// 封包主类型 (钱庄表单 CUI_MoneyBankForm 送出)
/// </summary>
public enum G_SmallType : byte
{
    Mo_Bank = Game.PacketType.PacketTypes.C_Type_030,   //银行功能 30 (子类型 E_BankMoneyType)
}
