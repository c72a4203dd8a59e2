/// <summary>
/// Attribute record: a byte AttrKind, an int FreeValue, and a separate byte Sign field.
/// </summary>
public struct TOneAttrInfo
{
	public byte AttrKind;

	public int FreeValue;

	public byte Sign;
}
