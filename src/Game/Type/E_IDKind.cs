namespace Game.Type
{
    /// <summary>
    /// Values run from zero in order: None 0, Item 1, SKill 2, Attack 3 (plain attack, no ID).
    /// </summary>
    public enum E_IDKind
    {
        None,
        Item,
        SKill,
        Attack,
    }
}
