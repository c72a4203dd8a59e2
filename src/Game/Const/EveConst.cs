/*
 * Limits, kinds and codes grouped by name prefix. C# copies const values into each assembly that
 * reads them, so other assemblies see a change only after a rebuild.
 */
namespace Game.Const
{
	public static class EveConst
	{
		public const int Ver_CvyFmt = 101;

		public const int Ver_ItrFmt = 101;

		public const int Ver_EveFmt = 112;

		/// <summary>
		/// 65535 is ushort.MaxValue, so any value up to MaxEveF fits an unsigned 16-bit field.
		/// </summary>
		public const int MaxEveF = 65535;

		/// <summary>
		/// MaxEveF minus MinEveF is 65535 - 10000 = 55535.
		/// </summary>
		public const int MinEveF = 10000;

		public const int MaxNpcPerScene = 100;

		public const int MaxDoorPerScene = 300;

		public const int MaxMinePerScene = 30;

		/// <summary>
		/// 255 is byte.MaxValue; SaleKindLimt and GoodsMaxRange hold the same number.
		/// </summary>
		public const int MaxGoodsPerScene = 255;

		public const int MaxEvePerScene = 100;

		public const int MaxCvyPerScene = 300;

		public const int MaxItrPerScene = 50;

		public const int MaxBattlePerScene = 100;

		public const int MaxGroupPerScene = 150;

		public const int MaxEveNoPerVender = 10;

		public const int MaxLeadEvePerScene = 50;

		public const int MaxLeadEveNoPerVender = 10;

		public const int MaxLeadGroupPerScene = 50;

		public const int MaxNameLen = 20;

		public const int MaxMapNameLen = 10;

		public const int MaxCdnPerEve = 30;

		public const int MaxResultPerCdn = 30;

		public const int MaxGroupItemPerGrp = 30;

		public const int MaxLinkPerGrp = 10;

		public const int MaxSubItemPerItr = 10;

		public const int MaxNodePerNpc = 50;

		public const int MaxParaNodePathPerNpc = 10;

		public const int MaxParaNodePerPath = 10;

		/// <summary>
		/// The *MaxRange constants repeat per-scene caps: RoleMaxRange equals MaxNpcPerScene and
		/// EventMaxRange equals MaxEvePerScene (100); DoorMaxRange equals MaxDoorPerScene (300);
		/// MineMaxRange equals MaxMinePerScene (30); ResultGroupMaxRange equals MaxGroupPerScene
		/// (150). Each is declared separately, so editing one leaves its twin unchanged.
		/// </summary>
		public const int RoleMaxRange = 100;

		public const int RoleEventMax = 10;

		public const int SaleKindLimt = 255;

		public const int SceneMaxRange = 300;

		public const int GoodsMaxRange = 255;

		public const int DoorMaxRange = 300;

		public const int DoorEventMax = 10;

		public const int MineMaxRange = 30;

		public const int MineEventMax = 10;

		public const int EventMaxRange = 100;

		public const int ConditionMaxRange = 30;

		public const int ResultMaxRange = 30;

		public const int ResultGroupMaxRange = 150;

		public const int ResultMemberRange = 30;

		public const int FightMaxRange = 100;

		public const int WinConditionMaxRange = 30;

		public const int FightEventMax = 30;

		public const int EnemyMaxRange = 20;

		public const int EnemyNeedRange = 10;

		public const int SurfaceMaxRange = 50;

		public const int SentenceMaxRange = 10;

		/// <summary>
		/// Kind and style codes start at 1, so a zeroed field matches none of them.
		/// </summary>
		public const int SceneMKind_Nor = 1;

		public const int SceneMKind_Add = 2;

		public const int SceneMKind_Del = 3;

		public const int SceneMStyle_Npc = 1;

		public const int SceneMStyle_Door = 2;

		public const int SceneMStyle_Mine = 3;

		public const int SceneMStyle_Goods = 4;

		/// <summary>
		/// Eight direction codes run 1 to 8 in declaration order, and none uses 0.
		/// </summary>
		public const int Dir_T = 1;

		public const int Dir_RT = 2;

		public const int Dir_R = 3;

		public const int Dir_RB = 4;

		public const int Dir_B = 5;

		public const int Dir_LB = 6;

		public const int Dir_L = 7;

		public const int Dir_LT = 8;

		public const int DGrid_W = 20;

		public const int DGrid_H = 20;

		public const int MGrid_W = 20;

		public const int MGrid_H = 20;

		/// <summary>
		/// Click modes run 0 to 8. clickMode_ParaMove starts with a lowercase c, so references must
		/// use that exact spelling.
		/// </summary>
		public const int ClickMode_None = 0;

		public const int ClickMode_SignPos = 1;

		public const int ClickMode_NpcNode = 2;

		public const int ClickMode_MoveRange = 3;

		public const int ClickMode_TraceRange = 4;

		public const int ClickMode_ParaWalk = 5;

		public const int clickMode_ParaMove = 6;

		public const int ClickMode_TraceRange2 = 7;

		public const int ClickMode_TraceNode = 8;

		/// <summary>
		/// The default size of 40 by 80 is twice as tall as it is wide.
		/// </summary>
		public const int DefNpc_W = 40;

		public const int DefNpc_H = 80;

		/// <summary>
		/// Two sides of 24 members give 48 member slots. The side codes below are 1 and 2, so
		/// BattleSide_Right equals MaxBattleSide.
		/// </summary>
		public const int MaxBattleSide = 2;

		public const int MaxBattleSideMemberNum = 24;

		public const int BattleSide_Left = 1;

		public const int BattleSide_Right = 2;

		/// <summary>
		/// Group modes run 0 to 3 with Group_None at zero. The MineSize, Check, ItrSub and EveData
		/// codes below also start at 0.
		/// </summary>
		public const int Group_None = 0;

		public const int Group_Random = 1;

		public const int Group_Lock = 2;

		public const int Group_RandomAndNext = 3;

		public const int MineSize_None = 0;

		public const int MineSize_Default = 1;

		public const int MineSize_AllMap = 2;

		public const int ItemBmp_DefW = 32;

		public const int ItemBmp_DefH = 32;

		public const int Check_None = 0;

		public const int Check_ItrLink = 1;

		public const int Check_ItrLinkFix = 2;

		public const int ItrSub_None = 0;

		public const int ItrSub_Label = 1;

		public const int ItrSub_Button = 2;

		public const int ItrSub_ListItem = 3;

		public const int ItrSub_Close = 4;

		public const int EveData_Nor = 0;

		public const int EveData_Lead = 1;

		public const int MulRMBVal = 15;

		public const int LvUpMulRMBVal = 10;
	}
}
