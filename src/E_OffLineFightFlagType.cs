/// <summary>
/// 离线战斗开关 (CPkManager.OfflineFightFlag, 非 0 为开)
/// </summary>
public enum E_OffLineFightFlagType : byte
{
    E_OFF_LINE_FIGHT_OFF = 0,
    E_OFF_LINE_FIGHT_ON = 1,
}
