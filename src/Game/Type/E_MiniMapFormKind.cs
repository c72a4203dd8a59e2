/*
 * Mini-map form modes: None 0, Mini 1, Normal 2, with Max 3 as the end marker.
 */
namespace Game.Type
{
    public enum E_MiniMapFormKind
    {
        None,
        Mini,
        Normal,

        Max
    }
}
