/// <summary>
/// E_Proc 的子类型
/// </summary>
public enum E_Sub : byte
{
    eSubRespon = 1,     //回应
}
