namespace Game.Connect
{
    /// <summary>
    /// E_MessagePacket.eNowChangeTool 之下的子類別
    /// </summary>
    public enum E_MessagePacketType
    {
        eToolType = 1,        // 道具操作, 資料首位元組為 E_ToolUse
    }
}
