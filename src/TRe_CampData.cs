/// <summary>
/// Camp record: two IDs, integer map coordinates and two byte codes.
/// </summary>
public struct TRe_CampData
{
	public int MasterID;

	public int ID;

	public int MapX;

	public int MapY;

	public byte CampKind;

	public byte CampMake;
}
