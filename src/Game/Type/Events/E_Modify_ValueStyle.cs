namespace Game.Type.Events
{
    /// <summary>
    /// 數值增減方式
    /// </summary>
    public enum E_Modify_ValueStyle
    {
        Plus = 1,        // 增加
        Minus = 2,        // 減少
    }
}
