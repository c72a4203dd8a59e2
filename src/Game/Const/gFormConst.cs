/*
 * UI constants: form group numbers, depth values, grid half-lengths, pop-up offsets per form, and
 * a few list and input limits. Each pop-up set is a left X, a right X and a Y, and several forms
 * reuse identical sets.
 */
namespace Game.Const
{
	public static class gFormConst
	{
		/// <summary>
		/// Group numbers 100 to 112 are consecutive; C_UIGrp_GroupForm, at 5, lies outside that
		/// run.
		/// </summary>
		public const int C_AutoPlay_GroupNo = 100;

		public const int C_UIGrp_Equip = 101;

		public const int C_UIGrp_Compound = 102;

		public const int C_UIGrp_Bank = 103;

		public const int C_UIGrp_SaleNpc = 104;

		public const int C_UIGrp_Storage = 105;

		public const int C_Advertisement_GroupNo = 106;

		public const int C_EmotionAction_GroupNo = 107;

		public const int C_UIGrp_GroupForm = 5;

		public const int C_UIGrp_Friend = 108;

		public const int C_UIGrp_PKOffline = 109;

		public const int C_TrashCan_GroupNo = 110;

		public const int C_TransportForm = 111;

		public const int C_TradeItemForm = 112;

		/// <summary>
		/// From 120 the group numbers step by 10, ending with C_PuzzleForm_GroupNo at 290.
		/// </summary>
		public const int C_ExchangeCard_GroupNo = 120;

		public const int C_BookCase_GroupNo = 130;

		public const int C_BookDesk_GroupNo = 140;

		public const int C_Transfer_GroupNo = 150;

		public const int C_PledgeBox_GroupNo = 160;

		public const int C_OneDuplicationObj_GroupNo = 170;

		public const int C_PageObj_GroupNo = 180;

		public const int C_PicnicBox_GroupNo = 190;

		public const int C_AutoPlayThrowForm_GroupNo = 200;

		/// <summary>围裙</summary>
		public const int C_Apron_GroupNo = 111;

		/// <summary>公会占领战</summary>
		public const int C_OrgOccupiedBattle_GroupNo = 210;

		/// <summary>摊位</summary>
		public const int C_VenderForm_GroupNo = 220;

		public const int C_ShelfForm_GroupNo = 230;

		/// <summary>
		/// The route form takes two group numbers, 240 and 250.
		/// </summary>
		public const int C_RouteForm_GroupNo1 = 240;

		public const int C_RouteForm_GroupNo2 = 250;

		public const int C_SlotmachForm_GroupNo = 260;

		public const int C_SlotmachForm2_GroupNo = 270;

		public const int C_SlotmachForm3_GroupNo = 280;

		public const int C_PuzzleForm_GroupNo = 290;

		public const int C_MaxDepthPerForm = 100;

		public const int C_FirstFormDepth = 0;

		/// <summary>
		/// C_HalfGridHL is exactly half of C_OneGridHL: 54 / 2 = 27.
		/// </summary>
		public const float C_OneGridHL = 54f;

		public const float C_HalfGridHL = 27f;

		public const int C_DragItemDepth = 40010;

		public const float C_PopBtnsYFix = 30f;

		public const int C_PopBgAndBtnsDist = 50;

		/// <summary>
		/// C_PopRightXPos has no size suffix and sits beside -72 for big forms. Left X is -390 for
		/// small forms and -348 for big ones; Y is 220 for small and 186 for big.
		/// </summary>
		public const int C_PopRightXPos = 151;

		public const int C_PopRightXPos_BigForm = -72;

		public const int C_PopLeftXPos_SmallForm = -390;

		public const int C_PopLeftXPos_BigForm = -348;

		public const int C_PopYPos_BigForm = 186;

		public const int C_PopYPos_SmallForm = 220;

		public const int C_CompoundPopRightXPos = -96;

		public const int C_CompoundPopLeftXPos = -348;

		public const int C_CompoundPopYPos = 120;

		/// <summary>
		/// The BeatItem X values mirror each other about zero, at -155 and 155.
		/// </summary>
		public const int C_BeatItemPopLeftXPos = -155;

		public const int C_BeatItemPopRightXPos = 155;

		public const int C_BeatItemPopYPos = 162;

		public const int C_EnhanceLeftXPos = -90;

		public const int C_EnhanceRightXPos = -354;

		public const int C_EnhancePopYPos = 100;

		public const int C_TrashCanPopXpos = -395;

		public const int C_TrashCanPopYpos = 206;

		/// <summary>
		/// The Sewing, Smithing and EquipStrong sets all use a Y of 135.
		/// </summary>
		public const int C_PopRightXPos_SewingForm = -90;

		public const int C_PopLeftXPos_SewingForm = -350;

		public const int C_PopYPos_SewingForm = 135;

		public const int C_PopRightXPos_DismantleForm = -74;

		public const int C_PopLeftXPos_DismantlegForm = -330;

		public const int C_PopYPos_DismantleForm = 134;

		public const int C_PopRightXPos_SmithingForm = 106;

		public const int C_PopLeftXPos_SmithingForm = -150;

		public const int C_PopYPos_SmithingForm = 135;

		public const int C_PopRightXPos_EquipStrongForm = -364;

		public const int C_PopLeftXPos_EquipStrongForm = -72;

		public const int C_PopYPos_EquipStrongForm = 135;

		public const int C_PopRightXPos_ItemForm = 120;

		public const int C_PopLeftXPos_ItemForm = -136;

		public const int C_PopYPos_ItemForm = 132;

		/// <summary>
		/// The BookCase right X lies 95 - (-195) = 290 units from its left X.
		/// </summary>
		public const int C_PopLeftPosX_BookCase = -195;

		public const int C_PopRightPosX_BookCase = 95;

		public const int C_PopPosY_BookCase = 193;

		public const int C_PopLeftPosX_PicnicBoxForFight = -183;

		public const int C_PopRightPosX_PicnicBoxForFight = -55;

		public const int C_PopPosY_PicnicBoxForFight = 193;

		/// <summary>
		/// Express and TradeOwn use identical values. TradeOther adds 30 to both X values and keeps
		/// Y at 125.
		/// </summary>
		public const int C_PopLeftPosX_Express = -355;

		public const int C_PopRightPosX_Express = -85;

		public const int C_PopPosY_Express = 125;

		public const int C_PopLeftPosX_TradeOwn = -355;

		public const int C_PopRightPosX_TradeOwn = -85;

		public const int C_PopPosY_TradeOwn = 125;

		public const int C_PopLeftPosX_TradeOther = -325;

		public const int C_PopRightPosX_TradeOther = -55;

		public const int C_PopPosY_TradeOther = 125;

		/// <summary>
		/// Small forms get both coordinates, (130, 0); big forms get only a Y of -90.
		/// </summary>
		public const int C_SmallFormPosY = 0;

		public const int C_SmallFormPosX = 130;

		public const int C_BigFormPosY = -90;

		/// <summary>
		/// Bounds for the exchange card input length: minimum 10, maximum 16.
		/// </summary>
		public const int C_Exchange_InputCardLenMin = 10;

		public const int C_Exchange_InputCardLenMax = 16;

		/// <summary>
		/// List object counts for the PK form and the top-100 org review; the Today1 list is the
		/// longest, at 10.
		/// </summary>
		public const int C_PkFormReviewTop300Objs = 5;

		public const int C_ReviewTop100OrgObjs = 5;

		public const int C_PkFormTopX00Objs = 4;

		public const int C_PkFormNearBy2Objs = 4;

		public const int C_PkFormToday1Objs = 10;

		/// <summary>
		/// AutoThrow, Vender, Shelf and RouteHappy share X -270 or 30, which are 300 apart, with a
		/// Y of 178.
		/// </summary>
		public const int C_PopLeftPosX_AutoThrow = -270;

		public const int C_PopRightPosX_AutoThrow = 30;

		public const int C_PopPosY_AutoThrow = 178;

		public const int C_PopLeftPosX_Vender = -270;

		public const int C_PopRightPosX_Vender = 30;

		public const int C_PopPosY_Vender = 178;

		public const int C_PopLeftPosX_Shelf = -270;

		public const int C_PopRightPosX_Shelf = 30;

		public const int C_PopPosY_Shelf = 178;

		public const int C_PopLeftPosX_StateShowItem = -378;

		public const int C_PopPosY_StateShowItem = 173;

		public const int C_PopLeftPosX_RouteHappy = -270;

		public const int C_PopRightPosX_RouteHappy = 30;

		public const int C_PopPosY_RouteHappy = 178;

		/// <summary>
		/// RouteHappy2 keeps the left X of -270 but uses a right X of -199 and a Y of 170.
		/// </summary>
		public const int C_PopLeftPosX_RouteHappy2 = -270;

		public const int C_PopRightPosX_RouteHappy2 = -199;

		public const int C_PopPosY_RouteHappy2 = 170;

		/// <summary>
		/// Slotmach1 and MarioThird share X -94 or -24, which are 70 apart, and a Y of 170.
		/// </summary>
		public const int C_PopLeftPosX_Slotmach1 = -94;

		public const int C_PopRightPosX_Slotmach1 = -24;

		public const int C_PopPosY_Slotmach1 = 170;

		public const int C_PopLeftPosX_MarioThird = -94;

		public const int C_PopRightPosX_MarioThird = -24;

		public const int C_PopPosY_MarioThird = 170;
	}
}
