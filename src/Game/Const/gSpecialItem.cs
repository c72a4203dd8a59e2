namespace Game.Const
{
    /// <summary>
    /// 特殊道具的常數
    /// </summary>
    public static class gSpecialItem
    {
        /// <summary> 鋼琴(道具 39110)的圖號, 遮罩用自己的圖 </summary>
        public const string PianoSprNum = "39110";
    }
}
