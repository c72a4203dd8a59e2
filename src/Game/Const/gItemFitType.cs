/*
 * Fit types 0 to 10 as plain ints; the equip kinds form the unbroken run 1 to 6.
 */
namespace Game.Const
{
	public static class gItemFitType
	{
		public const int Others = 0;

		public const int EquipHead = 1;

		public const int EquipBody = 2;

		public const int EquipWeapon = 3;

		public const int EquipWrist = 4;

		public const int EquipShoes = 5;

		public const int EquipSpecial = 6;

		public const int CanUse = 7;

		public const int CanEat = 8;

		public const int Special = 9;

		public const int NoStack = 10;
	}
}
