/*
 * UI object names and two grid format strings. {0:D}x{1:D} takes two integers, so 2 and 3 give
 * 2x3Grid or 2x3Grid_2.
 */
namespace Game.Const
{
	public static class gItemFormConst
	{
		public const string NoColor = "NoColor";

		public const string PinkLockName = "{0:D}x{1:D}Grid_2";

		public const string BlueBgName = "{0:D}x{1:D}Grid";

		public const string BlueBgGo = "BigItemBg";

		public const string PinkLockGo = "Lock";

		public const string SelectedItemGo = "sprite";

		public const string TrashCan = "Btn_TrashCan";

		public const string SellBtnName = "Btn_Sale";

		public const string GrayLockPic = "LockPic";

		public const int BtnAbilityUp_Num = 5;
	}
}
