namespace Game.Type
{
    /// <summary>
    /// 功能开关阵列的索引; None (0) 不读取, 总是开启.
    /// </summary>
    public enum E_FunctionSwitchValue
    {
        None = 0,
        Cooperare,
    }
}
