/*
 * Byte codes 0 to 4 for how a light show repeats or ends.
 */
namespace Game.Type
{
    public enum E_LightShowKind : byte
    {
        None = 0,
        Repeat,
        ToEnd,
        OneTime,
        Stop
    }
}
