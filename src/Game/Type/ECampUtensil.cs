namespace Game.Type
{
    /// <summary>
    /// 营地用具封包的种类.
    /// </summary>
    public enum ECampUtensil
    {
        cu_MovePos = 1,
    }
}
