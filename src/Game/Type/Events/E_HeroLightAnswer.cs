namespace Game.Type.Events
{
    /// <summary>
    /// 猜燈謎回應種類
    /// </summary>
    public enum E_HeroLightAnswer
    {
        GameEnd = 1,        // 答題結束
        Timeout = 2,        // 逾時
    }
}
