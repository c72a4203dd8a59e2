/// <summary>
/// 据点争夺战: 客户端送出的子类型
/// </summary>
public enum EOrgOccSideClientKind : byte
{
    State_Info = 1,
    StateAllOrgScore_Info,
    Md5Check,
}
