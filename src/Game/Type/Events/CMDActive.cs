namespace Game.Type.Events
{
    /// <summary>
    /// 事件系統送往伺服器的主封包類別 (SedMessage 的第一個位元組)
    /// </summary>
    public enum CMDActive
    {
        Active = 150,        // 事件觸發/回應
    }
}
