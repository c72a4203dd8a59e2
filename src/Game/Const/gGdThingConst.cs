/*
 * A byte cap of 255 and kind codes 0 to 5, with GD_None at zero.
 */
namespace Game.Const
{
	public static class gGdThingConst
	{
		public const byte MaxGdThing = 255;

		public const byte GD_None = 0;

		public const byte GD_Thing = 1;

		public const byte GD_Money = 2;

		public const byte GD_BornThing = 3;

		public const byte GD_CashGift = 4;

		public const byte GD_Utensil = 5;
	}
}
