namespace Game.Type
{
    /// <summary>
    /// NPC 行为封包的种类.
    /// </summary>
    public enum E_NPC_Action
    {
        PetRebornByStar = 1,
    }
}
