namespace Game.Type.Events
{
    /// <summary>
    /// 猜燈謎答對與否
    /// </summary>
    public enum E_HeroLightRightReason
    {
        Right = 1,        // 答對
    }
}
