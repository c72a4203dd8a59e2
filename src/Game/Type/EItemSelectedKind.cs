/*
 * Tags where an item was selected; EISM_None is 0 and EISM_Bank takes 1.
 */
namespace Game.Type
{
    /// <summary>
    /// 物品被选取的地方.
    /// </summary>
    public enum EItemSelectedKind
    {
        EISM_None = 0,
        EISM_Bank,
    }
}
