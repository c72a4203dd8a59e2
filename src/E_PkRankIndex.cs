/// <summary>
/// 附近排名封包所带的玩家数
/// </summary>
public enum E_PkRankIndex : byte
{
    E_NO_ONE = 0,
    E_FIR_P,
    E_SEC_P,
}
