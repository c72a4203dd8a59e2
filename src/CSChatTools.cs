/// <summary>
/// 聊天讯息工具
/// </summary>
public class CSChatTools
{
    /// <summary>
    /// 讯息种类 (ChatMsgFormAdd 的发话者 ID, 0 为系统)
    /// </summary>
    public enum MsgType
    {
        ErrMsg = 0,
    }
}
