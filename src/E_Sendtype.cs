/// <summary>
/// 仓库类封包的主类型.
/// </summary>
public enum E_Sendtype
{
    fmTYPE__Storage = 90,
    fmTYPE_SoulLeaves,
}
