namespace Game.Type
{
    /// <summary>
    /// MAX is 4 and serves only as an end marker.
    /// </summary>
    public enum E_UrlPathAreaType
    {
        None,
        HK, //香港地区
        outHK, //非香港地区
        DEVELOP, //内部测试版
        MAX,
    }
}
