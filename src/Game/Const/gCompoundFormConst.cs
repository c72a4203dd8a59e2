/*
 * Compound limits and skill levels. Each skill id equals 15996 plus the level of the same name;
 * for Middle, 15996 + 2 = 15998.
 */
namespace Game.Const
{
	public static class gCompoundFormConst
	{
		public const int MaxCompoundGrid = 5;

		public const int MaxMakeItemNum = 5;

		public const int MaxCompSk = 3;

		public const int CompSk_Low = 1;

		public const int CompSk_Middle = 2;

		public const int CompSk_High = 3;

		public const int LowCompoundSkillId = 15997;

		public const int MiddleCompoundSkillId = 15998;

		public const int HighCompoundSkillId = 15999;
	}
}
