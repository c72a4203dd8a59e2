/*
 * Story playback states numbered 0 to 4. OnEvent2 comes last with value 4.
 */
namespace Game.Type
{
    public enum E_MovieState
    {
        None,//无剧情
        OnEvent,//播放事件
        End,//播放结束后
        DebugPlaying,
        OnEvent2,
    }
}
