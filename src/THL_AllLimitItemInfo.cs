/// <summary>
/// A small record keyed by a ushort SIdx, with five byte-sized limit fields.
/// </summary>
public struct THL_AllLimitItemInfo
{
	public ushort SIdx;

	public byte LogKind;

	public byte AllLimitKind;

	public byte AllLimitNum;

	public byte AllLimitPlayerNum;

	public byte AllLimitDay;
}
