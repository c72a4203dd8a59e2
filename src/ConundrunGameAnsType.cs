/// <summary>
/// 猜谜活动送出的子类型 (主类型 ActivityGameType.C_EXGAME)
/// </summary>
public enum ConundrunGameAnsType : byte
{
    Ans = 1,            //作答
}
