namespace Game.Type
{
    /// <summary>
    /// Byte-backed; the implicit values run 1 to 7.
    /// </summary>
    public enum E_ValueCompareType : byte
    {
        None = 0,
        NotEqualTo,         //不等于
        EqualBigger,        //等于并大于
        EqualSmaller,       // 等于并小于
        InRange,            //区间内的
        EqualTo,            //等于
        Bigger,             //大于
        Smaller,            //小于
        /// <summary>
        /// Max is written out as 8, one past Smaller.
        /// </summary>
        Max = 8,
    }
}
