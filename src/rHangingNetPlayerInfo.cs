/// <summary>
/// An int player id with two ushort stats, Atk and MAtk, each at most 65535.
/// </summary>
public struct rHangingNetPlayerInfo
{
	public int iPID;

	public ushort Atk;

	public ushort MAtk;
}
