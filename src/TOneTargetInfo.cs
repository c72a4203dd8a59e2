/// <summary>
/// A target cell by byte column and row, with its attribute info array.
/// </summary>
public struct TOneTargetInfo
{
	public byte Col;

	public byte Row;

	public byte AttackResult;

	public byte BeHitAct;

	public TOneAttrInfo[] AttrInfo;
}
