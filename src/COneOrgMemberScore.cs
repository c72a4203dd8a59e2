/// <summary>
/// Holds one member's PID, name, score and win and loss counts as ushort values; the constructor
/// calls Clear, which resets every field to zero or an empty name.
/// </summary>
public class COneOrgMemberScore
{
    public int PID;
    public string Name = string.Empty;
    public ushort Score;
    public ushort WinCount;
    public ushort LostCount;

    public COneOrgMemberScore()
    {
        Clear();
    }
    public void Clear()
    {
        PID = 0;
        Name = string.Empty;
        Score = 0;
        WinCount = 0;
        LostCount = 0;
    }
    ~COneOrgMemberScore()
    {
    }
}
