namespace Game.Const
{
    /// <summary>
    /// 星座系统
    /// </summary>
    public static class gStarSystemConst
    {
        /// <summary>
        /// 星座图档名称 (下载的预制物件名, "Star_" 之后为图集名), 以伺服器送来的星座编号
        /// (CStarSystemManager.Star_Kind, 1 ~ 12) 为索引, 0 不用
        /// </summary>
        public static readonly string[] CH_StarName = new string[]
        {
            "",
            "Star_Aries", "Star_Taurus", "Star_Gemini", "Star_Cancer", "Star_Leo", "Star_Virgo",
            "Star_Libra", "Star_Scorpio", "Star_Sagittarius", "Star_Capricorn", "Star_Aquarius", "Star_Pisces",
        };
    }
}
