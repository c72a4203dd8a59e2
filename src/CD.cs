/// <summary>
/// 玩家相关封包的主类型
/// </summary>
public class CD
{
    /// <summary>
    /// Byte-backed so each value fits the one-byte protocol sub-type.
    /// </summary>
    public enum ProtoPlayerIDDefine : byte
    {
        /// <summary>
        /// Sent with the chosen destination index when a transport item is used.
        /// </summary>
        rPlayerCanTransmiRequest = 142,     //使用传送道具: 送出目的地索引
    }
}
