namespace Game.Type
{
    /// <summary>
    /// 资讯封包的主类型.
    /// </summary>
    public enum cmd_info
    {
        INFO = 94,
    }
}
