/// <summary>
/// 程式中直接用到的任务标记 ID (MarkData)
/// </summary>
public enum MarkID : ushort
{
    MARK_50017 = 50017,     //宠物友好度低于40时不可出战
}
