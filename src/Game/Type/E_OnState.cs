// 上線狀態(0:无 1:忙碌 2:離開 3:离线)

namespace Game.Type
{
    /// <summary>
    /// The order matches the file header note: 0 none, 1 busy, 2 away, 3 offline.
    /// </summary>
    public enum E_OnState : byte
    {
        None,
        Busy,
        Away,
        OffLine
    }
}
