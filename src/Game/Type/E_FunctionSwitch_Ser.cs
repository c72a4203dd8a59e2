namespace Game.Type
{
    /// <summary>
    /// 伺服器功能開關的索引 (CGame.CheckFunctionSwitch), 接在 E_FunctionSwitchValue 之後
    /// </summary>
    public enum E_FunctionSwitch_Ser : byte
    {
        MoneyTrade = 2,     // 金錢交易
        Vender = 3,         // 擺攤
    }
}
