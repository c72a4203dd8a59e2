namespace Game.Type
{
    /// <summary>
    /// 功能开关的值.
    /// </summary>
    public enum E_OpenClose : byte
    {
        Open = 1,
    }
}
