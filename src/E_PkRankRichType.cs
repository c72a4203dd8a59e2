/// <summary>
/// 竞技场排行封包的分段 (第一段为前 100 名与总数)
/// </summary>
public enum E_PkRankRichType : byte
{
    E_RANK_11_TO_50 = 1,        //第二段: 101 名以后
}
