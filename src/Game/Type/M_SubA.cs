namespace Game.Type
{
    /// <summary>
    /// 商店封包的种类.
    /// </summary>
    public enum M_SubA
    {
        SO_NPCDOSell = 1,
    }
}
