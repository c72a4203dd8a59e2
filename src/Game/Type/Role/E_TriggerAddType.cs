/*
 * Trigger registration kinds: hover over 0, hover out 1, click 2.
 */
namespace Game.Type.Role
{
    /// <summary>
    /// 触发注册类型
    /// </summary>
    public enum E_TriggerAddType : int
    {
        onHoverOver = 0,
        onHoverOut,
        onClick,
    }
}
