/*
 * Check kinds for Itr links: None 0, ItrLink 1, ItrLinkFix 2.
 */
namespace Game.Type.Events
{
    public enum E_ItrCheckKind
    {
        None,
        ItrLink,
        ItrLinkFix,
    }
}
