namespace Game.Type
{
    /// <summary>
    /// 读取来源
    /// </summary>
    public enum E_ReadFrom
    {
        /// <summary>
        /// FromResources is 0 and is the default.
        /// </summary>
        FromResources,      //Resources目录
        FromDownloads,      //Downloads目录
    }
}
