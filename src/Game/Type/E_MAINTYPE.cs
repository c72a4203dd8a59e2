/*
 * Main packet types numbered from 1, so MT_S is 2 and MT_ACCOUNT 3.
 */
namespace Game.Type
{
    /// <summary>
    /// 送往伺服器的封包主类型.
    /// </summary>
    public enum E_MAINTYPE
    {
        MT_C_Action = 1,
        MT_S,
        MT_ACCOUNT,
    }
}
