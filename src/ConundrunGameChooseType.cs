/// <summary>
/// 猜谜活动作答封包的第一个 byte
/// </summary>
public enum ConundrunGameChooseType : byte
{
    Choose = 1,         //选择答案 (+ 答案 byte + 题目 key word)
}
