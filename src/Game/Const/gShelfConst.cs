/*
 * A single byte constant: the item stall sell number, 2.
 */
namespace Game.Const
{
	public static class gShelfConst
	{
		public const byte ItemStall_SellNum = 2;
	}
}
