namespace Game.Type
{
    public enum E_StateCheckKind : byte
    {
        /// <summary>
        /// Max is an alias of FNpcSP, so it names the last real member rather than a count.
        /// </summary>
        None,
        PlayerHP,
        PlayerSP,
        FNpcHP,//跟隨寵hp
        FNpcSP,//跟隨寵sp
        Max = FNpcSP,
    }
}
