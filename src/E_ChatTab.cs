/// <summary>
/// Byte-backed tabs run 1 to 5, with Max at 6 after All.
/// </summary>
public enum E_ChatTab : byte
{
	Talk = 1,
	Private,
	Team,
	Group,
	All,
	Max
}
