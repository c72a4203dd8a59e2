/// <summary>
/// 活动小游戏封包的主类型
/// </summary>
public enum ActivityGameType : byte
{
    C_EXGAME = 108,     //猜谜活动 (子类型 ConundrunGameAnsType)
}
