/// <summary>
/// 主类型 CSProto.C2G_Title 的子类型
/// </summary>
public enum CSProto_TitleSub : byte
{
    rTitleChange = 1,   //更换称号 (+ 称号索引)
}
