namespace Game.Type.Events
{
    /// <summary>
    /// NPC 移動原因 (ResultClass)
    /// </summary>
    public enum E_MoveWhy
    {
        ExceptReason = 1,
    }
}
