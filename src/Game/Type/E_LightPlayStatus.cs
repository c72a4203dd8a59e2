/*
 * Light playback phases, numbered 0 to 2 in declared order.
 */
namespace Game.Type
{
    public enum E_LightPlayStatus
    {
        MotionStart = 0,
        LightStart,
        LightStop
    }
}
