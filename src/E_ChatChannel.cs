/// <summary>
/// Byte-backed channels start at 1, so zero names none; Max, 8, follows Ally.
/// </summary>
public enum E_ChatChannel : byte
{
	All = 1,
	Talk,
	Private,
	GM,
	Team,
	Group,
	Ally,
	Max
}
