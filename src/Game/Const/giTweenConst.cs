namespace Game.Const
{
    public static class giTweenConst
    {
        /// <summary>
        /// Tween的OnUpdate事件名
        /// </summary>
        public const string C_OnUpdate = "OniTweenUpdate";
        /// <summary>
        /// Tween的OnStart事件名
        /// </summary>
        public const string C_OnStart = "OniTweenStart";
        /// <summary>
        /// Tween的OnComplete事件名
        /// </summary>
        public const string C_OnComplete = "OniTweenComplete";
    }
}
