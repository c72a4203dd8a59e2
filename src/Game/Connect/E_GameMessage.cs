namespace Game.Connect
{
    /// <summary>
    /// 系統開關的封包主類別; 子類別 1 PK, 2 參戰, 4 交易, 5 組隊
    /// </summary>
    public enum E_GameMessage
    {
        UPDATE_PK = 154,        // 更新開關
    }
}
