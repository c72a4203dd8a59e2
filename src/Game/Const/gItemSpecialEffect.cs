/*
 * Maps named item special effects to integer codes from 66 to 180, and adds four bottle kinds
 * numbered 1 to 4. The effect codes have gaps, such as none between 66 and 103, so they suit
 * equality tests rather than indexing.
 */
namespace Game.Const
{
	public static class gItemSpecialEffect
	{
		public const int ItemSpec_ChangeBody = 66;

		public const int ItemSpec_TrafficDesign_Drawings = 103;

		public const int ItemSpec_AutoPlay = 105;

		public const int ItemSpec_ExpMul = 127;

		public const int ItemSpec_LuckyGrass = 128;

		public const int ItemSpec_Repair = 130;

		public const int ItemSpec_AvoidFly = 131;

		public const int ItemSpec_RobMask = 133;

		public const int ItemSpec_PumpWp = 134;

		public const int ItemSpec_HalfPrice = 135;

		public const int ItemSpec_FriendMedal = 136;

		public const int ItemSpec_CriticalWp = 137;

		public const int ItemSpec_CatchNet = 140;

		public const int ItemSpec_MixScroll = 141;

		public const int ItemSpec_CareerCape = 142;

		public const int ItemSpec_ResistSeal = 145;

		public const int ItemSpec_PetTicket = 146;

		public const int ItemSpec_TranPet = 152;

		public const int ItemSpec_SaddleUpgradeBall = 153;

		public const int ItemSpec_FriendbroochEnhanceBall = 156;

		public const int ItemSpec_NpcSpecialShopItem = 157;

		public const int ItemSpec_ConcentricBrooch = 158;

		public const int ItemSpec_CapeResistSeal = 162;

		public const int ItemSpec_EnhanceCape = 163;

		public const int ItemSpec_NoGrowNpcChange = 173;

		public const int ItemSpec_Furniture_Chair = 174;

		public const int ItemSpec_Wallpaper = 175;

		public const int ItemSpec_Srick = 176;

		/// <summary>
		/// The dark and despair brooch codes are adjacent, at 178 and 179, and the despair enhance
		/// ball follows at 180.
		/// </summary>
		public const int ItemSpec_DarkBrooch = 178;

		public const int ItemSpec_DespairBrooch = 179;

		public const int ItemSpec_DespairBroochEnhanceBall = 180;

		/// <summary>
		/// Bottle kinds 1 to 4 all lie below the lowest effect code above, which is 66, so the two
		/// sets never collide.
		/// </summary>
		public const int MagicBottle_HP = 1;

		public const int MagicBottle_SP = 2;

		public const int MagicBottle_EHP = 3;

		public const int MagicBottle_ESP = 4;
	}
}
