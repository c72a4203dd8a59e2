/*
 * Three gender codes plus ItemRestrict_256, whose value 256 is one past the byte range.
 */
namespace Game.Const
{
	public static class gItemRestrictionConst
	{
		public const int ItemGender_Player = 3;

		public const int ItemGender_FNpc = 8;

		public const int ItemGender_FurryNPC = 13;

		public const int ItemRestrict_256 = 256;
	}
}
