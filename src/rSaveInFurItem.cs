/*
 * Stores an rThingBuf value under a ushort Furidx and a byte FurItemIdx.
 */
using Game.Type;

public struct rSaveInFurItem
{
	public ushort Furidx;

	public byte FurItemIdx;

	public rThingBuf SaveThingData;
}
