namespace Game.Type
{
    /// <summary>
    /// 行为封包的主类型.
    /// </summary>
    public enum E_Behave
    {
        NPC = 92,
    }
}
