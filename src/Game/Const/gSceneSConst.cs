/*
 * Scene numbers, plus a map X and Y kept beside the scene number for two of them.
 */
namespace Game.Const
{
	public static class gSceneSConst
	{
		/// <summary>运动场场景编号</summary>
		public const int PlayGroundScene = 11094;

		/// <summary>TW游戏入口场景编号</summary>
		public const int TwGameEntryScene = 11095;

		public const int CosmosScene1 = 11163;

		public const int LEMELScene = 60007;

		public const int QSceneNum = 10079;

		public const int WMQSceneNum = 10095;

		public const int Cheat_SceneNum = 10009;

		/// <summary>
		/// Cheat scene 10009 goes with point (2900, 1350); the prison scene 10004 below goes with
		/// (450, 300).
		/// </summary>
		public const int Cheat_MapX = 2900;

		public const int Cheat_MapY = 1350;

		public const int Prison_SceneNum = 10004;

		public const int Prison_MapX = 450;

		public const int Prison_MapY = 300;

		public const int PKSce = 12064;

		public const int PKSce2 = 11073;

		public const int DrifterPKSce = 10097;
	}
}
