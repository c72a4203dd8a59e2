/// <summary>
/// 全域常數
/// </summary>
public static class WLConst
{
    /// <summary>
    /// 身上物品格數 (Cplayer.Thing 1 ~ 50)
    /// </summary>
    public const int cthingMax = 50;
}
