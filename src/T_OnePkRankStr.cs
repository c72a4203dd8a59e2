/// <summary>PK 排行榜上的一名玩家</summary>
public struct T_OnePkRankStr
{
    public int ID;
    public int WinNum;      //勝場
    public byte Sex;
    public byte HeadStyle;
    public int Pall1;       //色盤1
    public int Pall5;       //色盤5
    public byte Lv;
    public string Name;
    public byte Job;

    /// <summary>
    /// Sets every field back to zero and Name to an empty string rather than null.
    /// </summary>
    public void reset()
    {
        ID = 0;
        WinNum = 0;
        Sex = 0;
        HeadStyle = 0;
        Pall1 = 0;
        Pall5 = 0;
        Lv = 0;
        Name = string.Empty;
        Job = 0;
    }
}
