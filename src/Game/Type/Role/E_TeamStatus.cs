/*
 * Byte team roles: None 0, Leader 1, Member 2.
 */
namespace Game.Type.Role
{
    /// <summary>
    /// 组队状态
    /// </summary>
    public enum E_TeamStatus : byte
    {
        None = 0,
        Leader,
        Member,
    }
}
