/// <summary>
/// 据点争夺战的据点 (五个据点, 由 1 起算; state_max 为阵列长度)
/// </summary>
public enum ESiegeWarState
{
    state1 = 1,
    state2,
    state3,
    state4,
    state5,
    state_max,
}
