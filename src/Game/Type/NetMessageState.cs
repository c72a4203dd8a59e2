namespace Game.Type
{
    /// <summary>
    /// 帮派封包的主类型.
    /// </summary>
    public enum NetMessageState
    {
        NJ_GuildOperate = 87,
    }
}
