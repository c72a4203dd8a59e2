namespace Game.Type
{
    /// <summary>
    /// 商店封包的主类型.
    /// </summary>
    public enum M_PRO
    {
        B_C_IT_PLAYER = 89,
    }
}
