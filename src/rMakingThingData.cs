/// <summary>
/// Tracks one making job: a flag, maker id, item id, uint PassTime, byte Quant and MakeFuIdx.
/// </summary>
public struct rMakingThingData
{
	public bool bMaking;

	public int MakerId;

	public ushort Id;

	public uint PassTime;

	public byte Quant;

	public byte MakeFuIdx;
}
