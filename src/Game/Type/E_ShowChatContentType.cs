namespace Game.Type
{
    /// <summary>
    /// 聊天视窗显示的内容种类.
    /// </summary>
    public enum E_ShowChatContentType
    {
        Current,
    }
}
