/// <summary>
/// A hot key slot: ushort ID, byte Kind, and an IsCanUse flag that defaults to false.
/// </summary>
public struct THotKey
{
	public ushort ID;

	public byte Kind;

	public bool IsCanUse;
}
