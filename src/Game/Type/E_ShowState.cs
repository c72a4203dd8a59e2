namespace Game.Type
{
    public enum E_ShowState : byte
    {
        /// <summary>
        /// Byte-backed; None is 0 and means everything passes.
        /// </summary>
        None,                //全部通行
        Visible,             //显性
        Hide,                //隐性
        TimeVisible,         //时间显性
        TimeHide,            //时间隐性
    }
}
