namespace Game.Type
{
    /// <summary>
    /// 送往遊戲伺服器的封包類別
    /// </summary>
    public enum E_ConnectType
    {
        GSActivities = 1,   //活動(副本)
    }
}
