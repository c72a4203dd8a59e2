namespace Game.Type.Events
{
    /// <summary>
    /// 對話時是否強制主角停止走動 (ParameterStyle)
    /// </summary>
    public enum E_HeroStop
    {
        Stop = 1,
        NoStop = 2,
    }
}
