/// <summary>
/// Copies of this struct share one Partner array; PartnerNum is a byte, so it caps at 255.
/// </summary>
public struct TCY_Team
{
	public int LeaderID;

	public int consoleID;

	public TCY_Partner[] Partner;

	public byte PartnerNum;
}
