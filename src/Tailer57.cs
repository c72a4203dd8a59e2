/// <summary>
/// 主类型 57 (Header.OpenSports) 的子类型
/// </summary>
public enum Tailer57 : byte
{
    ClosePayGame = 1,
}
