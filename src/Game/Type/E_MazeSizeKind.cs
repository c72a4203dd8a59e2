/*
 * Byte maze size kinds that start at 1, Normal 1 to World 4, so 0 has no name.
 */
namespace Game.Type
{
    public enum E_MazeSizeKind : byte
    {
        Normal = 1,
        Half,
        Surface,
        World,
    }
}
