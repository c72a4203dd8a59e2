/*
 * Byte codes 0 to 4 for the direction a light picture faces.
 */
namespace Game.Type
{
    public enum E_LightPicDirKind : byte
    {
        None = 0,
        Left,
        Right,
        Front,
        Behind
    }
}
