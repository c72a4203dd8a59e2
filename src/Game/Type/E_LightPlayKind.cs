/*
 * Byte play order for lights: InOrder 0, Against 1.
 */
namespace Game.Type
{
    public enum E_LightPlayKind : byte
    {
        InOrder = 0,
        Against
    }
}
