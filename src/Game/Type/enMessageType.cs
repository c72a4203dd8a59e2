namespace Game.Type
{
    /// <summary>
    /// 訊息封包的類別
    /// </summary>
    public enum enMessageType
    {
        Me2Su = 1,  //玩家對伺服器
    }
}
