namespace Game.Utility
{
    /// <summary>
    /// Resources 下的資料夾路徑
    /// </summary>
    public static class g_Path
    {
        public const string Prefab = "Prefabs/";       // 預製物件
    }
}
