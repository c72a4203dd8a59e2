/*
 * Transport device kinds numbered 0 to 3 in declared order.
 */
namespace Game.Type
{
    /// <summary>
    /// 移动装置类型
    /// </summary>
    public enum E_TransmiKind
    {
        None = 0,
        UFO,
        Submarine,
        LandingCraft,
    }
}
