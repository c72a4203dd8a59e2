namespace Game.Connect
{
    /// <summary>
    /// 钱庄存提款 (主类型 G_SmallType.Mo_Bank 的子类型, 后接金额 int); 非主键所以不可有 0
    /// </summary>
    public enum E_BankMoneyType : byte
    {
        Withdraw = 1,   //提领
        Deposit = 2,    //存钱
    }
}
