namespace Game.Type
{
    /// <summary>
    /// 宠物屋封包的主类型.
    /// </summary>
    public enum PacketDefine
    {
        C2RNpc = 88,
    }
}
