/*
 * Byte constants for cooperative fights: party size 2 to 4, page size 4, three rewards, cost 10,
 * and status codes from zero.
 */
namespace Game.Const
{
	public static class gCooperateFight
	{
		public const byte C_MinCooperatePeopleCount = 2;

		public const byte C_MaxCooperatePeopleCount = 4;

		public const byte C_OnePageCount = 4;

		public const byte C_RewardCount = 3;

		public const byte C_Status_Idle = 0;

		public const byte C_Status_Standby = 1;

		public const byte C_None = 0;

		public const byte C_CanGetReward = 1;

		public const byte C_HasGetReward = 2;

		public const byte C_ActivityCost = 10;
	}
}
