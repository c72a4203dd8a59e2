namespace Game.Connect
{
    /// <summary>
    /// 變身道具封包的主類別
    /// </summary>
    public enum E_MessagePacket
    {
        eNowChangeTool = 152,        // 變身道具
    }
}
