/// <summary>
/// 封包主类型
/// </summary>
public static class Header
{
    public const byte OpenSports = 57;      //付费小游戏 (子类型 Tailer57)
}
