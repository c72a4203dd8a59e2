/*
 * Places an item at ushort X and Y with an int BaseOffSetY.
 */
namespace Game.Logic;
public struct TOneGoodItemInfo
{
	public byte Kind;

	public ushort Idx;

	public int ItemID;

	public ushort X;

	public ushort Y;

	public int BaseOffSetY;
}
