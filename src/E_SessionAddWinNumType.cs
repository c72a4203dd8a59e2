/// <summary>
/// 增加胜场数的原因
/// </summary>
public enum E_SessionAddWinNumType : byte
{
    E_ADD_WIN_WHEN_WIN_PK = 1,
}
