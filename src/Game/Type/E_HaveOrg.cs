/*
 * Byte flag for whether an org exists: None 0, Have 1.
 */
namespace Game.Type
{
    public enum E_HaveOrg : byte
    {
        None = 0,
        Have,
    }
}
