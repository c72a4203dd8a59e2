/// <summary>
/// 据点宝箱领取状态的位元 (g_Func.GetBitVal 的位元索引, 由 1 起算)
/// </summary>
public static class ChestMask
{
    public const byte getReward = 1;      //参与奖励
    public const byte occupyReward = 2;   //占领奖励
}
