namespace Game.Type
{
    /// <summary>
    /// 影子大小
    /// </summary>
    public enum E_ShadowSize
    {
        /// <summary>
        /// Normal is 0, so a zeroed field gives the standard shadow.
        /// </summary>
        Normal,     //标准
        Big,        //大
        Hide,       //隐藏
    }
}
