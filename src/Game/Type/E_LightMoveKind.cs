namespace Game.Type
{
    /// <summary>
    /// Byte-backed, with values written out explicitly.
    /// </summary>
    public enum E_LightMoveKind : byte
    {
        None = 0,
        Line = 1,
        Curve = 2
    }
}
