namespace Game.Connect
{
    /// <summary>
    /// 封包主類型 (大型交通工具搭乘團的請求)
    /// 搭乘團的回覆 (CTrafficOrgManager) 都走主類型 15
    /// </summary>
    public enum NetMessageType : byte
    {
        TEAM = 15,
    }
}
