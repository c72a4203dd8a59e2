namespace Game.Type
{
    /// <summary>
    /// MT_C_Action 封包的种类.
    /// </summary>
    public enum M_C_ACTION
    {
        NA_AutoMaticActionSchemeSetSelect = 1,
    }
}
