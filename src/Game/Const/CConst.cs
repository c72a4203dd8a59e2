namespace Game
{
    /// <summary>
    /// 介面共用常數
    /// </summary>
    public static class CConst
    {
        public const int FormUseItemContainerMaxCnt = 50;  // 背包格數, 格號 1..50
    }
}
