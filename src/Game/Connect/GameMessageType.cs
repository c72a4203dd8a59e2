namespace Game.Connect
{
    /// <summary>
    /// 自動戰鬥封包子類型 (主類型 GameMessageKind.AutoPlay)
    /// </summary>
    public enum GameMessageType : byte
    {
        AutoChangePlayer = 1,       // 開始 (走路, 去除損壞裝備, 自動修理, 修理工具數, 修理工具 ID...)
        AutoStopChangePlayer = 2,   // 停止
    }
}
