/*
 * Three code sets plus text caps: lock kinds 0 to 6 and selected kinds 0 to 37, each with zero as
 * none, and character limits for messages and cards.
 */
namespace Game.Const
{
	public static class gLockConst
	{
		/// <summary>
		/// Lock codes and selected-kind codes are numbered separately. Express is 2 here but 6
		/// among the selected kinds, and FixTraffic is 3 against 7, so the two sets are not
		/// interchangeable.
		/// </summary>
		public const int Lock_None = 0;

		public const int Lock_MagnetUse = 1;

		public const int Lock_Express = 2;

		public const int Lock_FixTraffic = 3;

		public const int Lock_BeatItem = 4;

		public const int Lock_MemCardUse = 5;

		public const int Lock_Trading = 6;

		public const int Msg_MaxChar = 60;

		/// <summary>
		/// Card text and card password share a cap of 16, against Msg_MaxChar at 60.
		/// </summary>
		public const int Card_MaxText = 16;

		public const int Card_PassMaxText = 16;

		/// <summary>
		/// Selected kinds rise in declaration order up to SelectedKind_ShelfSellItem at 37.
		/// </summary>
		public const int SelectedKind_None = 0;

		public const int SelectedKind_Compound = 1;

		public const int SelectedKind_Trade = 2;

		public const int SelectedKind_SaleToNpc = 3;

		public const int SelectedKind_ItemStall = 4;

		public const int SelectedKind_Bank = 5;

		public const int SelectedKind_Express = 6;

		public const int SelectedKind_FixTraffic = 7;

		public const int SelectedKind_BeatItem = 8;

		public const int SelectedKind_LockFish = 9;

		public const int SelectedKind_AutoPlay = 10;

		public const int SelectedKind_LockRepair = 11;

		public const int SelectedKind_LockBone = 12;

		public const int SelectedKind_LockPlier = 13;

		public const int SelectedKind_Palette = 14;

		public const int SelectedKind_Sewing = 15;

		public const int SelectedKind_MagicMap = 16;

		public const int SelectedKind_TimeCloak = 17;

		public const int SelectedKind_PackingBox = 18;

		public const int SelectedKind_Gas = 19;

		public const int SelectedKind_SmallGas = 20;

		public const int SelectedKind_MagicBox = 21;

		public const int SelectedKind_Cachet = 22;

		public const int SelectedKind_LoveFlower = 23;

		public const int SelectedKind_Reinforce = 24;

		public const int SelectedKind_MemCard = 25;

		public const int SelectedKind_Capsule = 26;

		public const int SelectedKind_Enhance = 27;

		public const int SelectedKind_BlessBalloon = 28;

		public const int SelectedKind_ExpBox = 29;

		public const int SelectedKind_PicnicBoxForm = 30;

		public const int SelectedKind_Storage = 31;

		public const int SelectedKind_PortableWarehouse = 32;

		public const int SelectedKind_BookCase = 33;

		public const int SelectedKind_BookDesk = 34;

		public const int SelectedKind_PledgeBox = 34;

		public const int SelectedKind_Carcase = 35;

		public const int SelectedKind_TranPetForm = 36;

		public const int SelectedKind_ShelfSellItem = 37;
	}
}
