/*
 * Eight compass directions 0 to 7, each step one eighth of a clockwise turn from north.
 */
namespace Game.Type.Events
{
    /// <summary>
    /// 八方位, 由北順時針
    /// </summary>
    public enum E_NpcLocationType
    {
        N = 0,
        NE = 1,
        E = 2,
        SE = 3,
        S = 4,
        SW = 5,
        W = 6,
        NW = 7,
    }
}
