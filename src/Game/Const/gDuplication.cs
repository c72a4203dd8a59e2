/*
 * Limits, a scene number range and status codes for duplications.
 */
namespace Game.Const
{
	public static class gDuplication
	{
		public const byte MaxPageDupNum = 4;

		public const ushort MaxDupMisNum = 25;

		public const byte MaxDupMisMemoWord = 28;

		public const byte EveryDmDupNum = 10;

		/// <summary>
		/// The range 61501 to 62000, counting both ends, holds 500 numbers, the value of
		/// dmSceneNum.
		/// </summary>
		public const ushort dmMinSceneNum = 61501;

		public const ushort dmMaxSceneNum = 62000;

		public const ushort dmSceneNum = 500;

		public const byte MaxDupCountMonster = 11;

		/// <summary>
		/// Status codes run 0 to 4, with Idle at zero.
		/// </summary>
		public const byte DupStatus_Idle = 0;

		public const byte DupStatus_Order = 1;

		public const byte DupStatus_Start = 2;

		public const byte DupStatus_End = 3;

		public const byte DupStatus_ForceReset = 4;

		public const byte Dup_NpcId = 1;

		public const byte Dup_Need = 2;

		public const byte Dup_Val = 3;
	}
}
