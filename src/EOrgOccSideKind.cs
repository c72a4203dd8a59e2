/// <summary>
/// 据点争夺战封包的主类型
/// </summary>
public enum EOrgOccSideKind : byte
{
    State_Info = 189,
}
