namespace Game.Type
{
    /// <summary>
    /// MT_S 封包的种类.
    /// </summary>
    public enum E_SSender
    {
        GetRemainSellValue = 1,
    }
}
