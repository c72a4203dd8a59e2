/// <summary>
/// 主类型 11 的子类型
/// </summary>
public enum E_pack_type : byte
{
    RPT_MINES_SESSION_TO_CENTER_OF__ADD_WIN_NUM = 1,
}
