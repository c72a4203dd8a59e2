/*
 * AutoPlay constants: a key format string, small counts, flag numbers and percent kinds.
 */
namespace Game.Const
{
	public static class gAutoPlayConst
	{
		/// <summary>
		/// {0:D} writes an integer in decimal, so 7 yields AutoPlay_7_PKStatuc; a non-integer
		/// argument makes string.Format throw FormatException.
		/// </summary>
		public const string C_AutoPlayPKStatus = "AutoPlay_{0:D}_PKStatuc";

		public const byte C_RepairToolsCount = 2;

		public const byte C_ThrowIDCount = 5;

		/// <summary>
		/// Equals the highest flag number, C_FlagAutoThrow; the flags below run 1 to 10.
		/// </summary>
		public const int C_BaseFlagNum = 10;

		public const int C_FlagNumFight = 1;

		public const int C_FlagNumWalk = 2;

		public const int C_FlagNumEndFightEat = 3;

		public const int C_FlagNumPlrDieLim = 4;

		public const int C_FlagNumNpcDieLim = 5;

		public const int C_FlagNumRemBrokEq = 6;

		public const int C_FlagNumNoFoodLeave = 7;

		public const int C_FlagRelogin = 8;

		public const int C_FlagAutoRepair = 9;

		public const int C_FlagAutoThrow = 10;

		public const int C_MaxPercentKind = 4;

		public const int C_PerKind_PlrHP = 1;

		public const int C_PerKind_PlrSP = 2;

		public const int C_PerKind_NpcHP = 3;

		public const int C_PerKind_NpcSP = 4;

		public const byte C_OrderIDNum = 2;

		public const byte C_RoundIDNum = 3;
	}
}
