/*
 * Two byte distances; CY_BumpDistMap, at 20, is half of CY_BumpDist.
 */
namespace Game.Const
{
	public static class gEventConst
	{
		public const byte CY_BumpDist = 40;

		public const byte CY_BumpDistMap = 20;
	}
}
