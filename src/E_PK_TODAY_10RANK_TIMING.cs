/// <summary>
/// 今日前十名奖励的领取时机
/// </summary>
public enum E_PK_TODAY_10RANK_TIMING : byte
{
    E_PK_10RANK_TODAY_REWARD_PICKUP_MODE = 1,
}
