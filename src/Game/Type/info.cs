namespace Game.Type
{
    /// <summary>
    /// 资讯封包的种类: INFO_HEART 向伺服器取新消息 (心跳).
    /// </summary>
    public enum info
    {
        INFO_HEART = 1,
    }
}
