namespace Game.Const
{
    /// <summary>
    /// 传送道具 (UFO, 潜水艇, 登陆艇) 的目的地表, 索引由 1 起算, 0 不用.
    /// TransmiMap*[idx, 1] 为地图 ID, [idx, 2], [idx, 3] 为坐标. 伺服器只收目的地索引.
    /// 客户端没有目的地资料, 名称以编号表示, 地图与坐标为 0.
    /// </summary>
    public static class gTransportationConst
    {
        public static readonly string[] TransmiDestinatiUFO = Names(20);
        public static readonly int[,] TransmiMapUFO = new int[20, 4];

        public static readonly string[] TransmiDestinatiSubmarine = Names(3);
        public static readonly int[,] TransmiMapSubmarine = new int[3, 4];

        public static readonly string[] TransmiDestinatiLandingCraft = Names(4);
        public static readonly int[,] TransmiMapLandingCraft = new int[4, 4];

        private static string[] Names(int iCount)
        {
            string[] strNames = new string[iCount];
            for (int i = 1; i < iCount; i++)
            {
                strNames[i] = "目的地" + i;
            }
            return strNames;
        }
    }
}
