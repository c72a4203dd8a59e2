/// <summary>
/// 据点争夺战封包的主类型
/// </summary>
public enum EOrgOccSideKind : byte
{
    State_Info = 187,   // 与 CUI_OrgOccupiedBattleForm 送出的 187 及 PacketTypes.C_Type_187_* 同一主类型
}
