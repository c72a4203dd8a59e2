/// <summary>
/// 储值 (CUI_Exchange) 的价目表: [储值方式][档位], 档位由 1 起算, 0 不用.
/// 储值方式: 1 我的卡 (TWD), 2 测试 (HKD), 3 支付宝, 4 微信 (CNY), 5 iOS 美国, 6 iOS 台湾 (USD)
/// </summary>
public static class CExchangeData
{
    //售价
    public static readonly float[][] C_MoneyTabel = new float[][]
    {
        new float[] { 0 },
        new float[] { 0, 150, 300, 750, 1500 },
        new float[] { 0, 40, 80, 200, 400 },
        new float[] { 0, 30, 68, 168, 328 },
        new float[] { 0, 30, 68, 168, 328 },
        new float[] { 0, 4.99f, 9.99f, 24.99f, 49.99f },
        new float[] { 0, 4.99f, 9.99f, 24.99f, 49.99f },
    };

    //得到的宝石
    public static readonly int[][] C_GoldTabel = new int[][]
    {
        new int[] { 0 },
        new int[] { 0, 300, 600, 1500, 3000 },
        new int[] { 0, 300, 600, 1500, 3000 },
        new int[] { 0, 300, 680, 1680, 3280 },
        new int[] { 0, 300, 680, 1680, 3280 },
        new int[] { 0, 300, 600, 1500, 3000 },
        new int[] { 0, 300, 600, 1500, 3000 },
    };

    //加赠点数 (0 表示不加赠)
    public static readonly int[][] C_BonusTabel = new int[][]
    {
        new int[] { 0 },
        new int[] { 0, 0, 30, 100, 250 },
        new int[] { 0, 0, 30, 100, 250 },
        new int[] { 0, 0, 30, 100, 250 },
        new int[] { 0, 0, 30, 100, 250 },
        new int[] { 0, 0, 30, 100, 250 },
        new int[] { 0, 0, 30, 100, 250 },
    };
}
