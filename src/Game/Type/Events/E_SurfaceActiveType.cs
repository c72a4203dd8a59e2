namespace Game.Type.Events
{
    /// <summary>
    /// 介面處理方式 (ParameterStyle)
    /// </summary>
    public enum E_SurfaceActiveType
    {
        M_Only = 1,
        M_Serface = 2,
        M_Other = 3,
    }
}
