/// <summary>
/// 猜谜活动封包的种类 (CConundrumGameMgr.RevCommand 读的第一个 byte)
/// </summary>
public enum ConundrunGameCode : byte
{
    /// <summary>
    /// Values run from Ans = 1 in declaration order, so inserting a member renumbers every later
    /// code.
    /// </summary>
    Ans = 1,            //题目
    Rank,               //排名
    EnterGame,          //进入活动
    LeaveGame,          //离开活动
    AnswerResult,       //答题结果与剩余生命
    Lost,               //被淘汰
    GameoverAns,        //淘汰后的题目
    ErrorMsg,           //讯息
    ActivityOver,       //活动结束
    EndRank,            //最终排名
    AnswerTimeout,      //答题逾时
}
