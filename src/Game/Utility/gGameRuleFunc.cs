/*
 * Static rule helpers for the game client: turning experience into levels and HP/SP, mapping
 * vehicle item IDs to vehicle kinds, travel ways and passable blocks, converting between block and
 * map coordinates, rewriting chat markup symbols, filtering banned words, tinting head sprites and
 * deciding where teleporting is allowed. Most methods are pure lookups over hard-coded ID tables,
 * and several fall back to the DataMgrs tables for IDs the code does not list. A few call chains
 * matter: GetLv uses GetNeedTExp, which sums GetUpExp, and GetTransSymbolMsg runs the private
 * RSymbolSetInfo sets in array order. The lazily built FCheckBlockMap and the CheckInvalidSkill
 * array and counter are shared static state.
 */
using UnityEngine;

using Game.Type;
using Game.Type.Role;
using Game.Type.Thing;
using Game.Data;
using Game.Const;
using static Game.Logic.UIHandle;

using gF = Game.Utility.gGameRuleFunc;

using St = Game.Type.E_ColorRegion;

namespace Game.Utility
{
	/// <summary>
	/// Every member is static. Methods read global game state through WL and DataMgrs, so results
	/// can change as the player, scene or loaded tables change.
	/// </summary>
	public static class gGameRuleFunc
	{
		/// <summary>
		/// Each entry pairs a markup kind with its lower- and upper-case start tag and a matching
		/// end tag that is the start tag with "/" in front. Array order is the order
		/// GetTransSymbolMsg applies the sets.
		/// </summary>
		private static readonly RSymbolSetInfo[] C_MsgSymbols = new RSymbolSetInfo[]
		{
			new RSymbolSetInfo(E_StringTransKind.EffRed, new string[]{"#r", "#R"}, new string[]{"/#r", "/#R"}),
			new RSymbolSetInfo(E_StringTransKind.EffBold, new string[]{"#b", "#B"}, new string[]{"/#b", "/#B"}),
			new RSymbolSetInfo(E_StringTransKind.PlaySEB, new string[]{"#s", "#S"}, new string[]{"/#s", "/#S"}),
			new RSymbolSetInfo(E_StringTransKind.CostPoint, new string[]{"#p", "#P"}, new string[]{"/#p", "/#P"}),
			new RSymbolSetInfo(E_StringTransKind.PlayerName, new string[]{"#n", "#N"}, new string[]{"/#n", "/#N"}),
			new RSymbolSetInfo(E_StringTransKind.NewLine, new string[]{"#e", "#E"}, new string[]{"/#e", "/#E"}),
			new RSymbolSetInfo(E_StringTransKind.CastleOwnerName, new string[]{"#g", "#G"}, new string[]{"/#g", "/#G"}),
			new RSymbolSetInfo(E_StringTransKind.FacePic, new string[]{"#f", "#F"}, new string[]{"/#f", "/#F"}),
		};

		/// <summary>
		/// These four lists hold the E_Block values each travel way may enter. CheckBlockPass
		/// places them in FCheckBlockMap, so any edit here changes passability for every caller of
		/// that map.
		/// </summary>
		private static System.Collections.ArrayList FWayNoneAllow = new System.Collections.ArrayList(new E_Block[]
			{
				E_Block.None, E_Block.Water
			});
		private static System.Collections.ArrayList FWayLandAllow = new System.Collections.ArrayList(new E_Block[]
			{
				E_Block.None
			});
		private static System.Collections.ArrayList FWaySeaAllow = new System.Collections.ArrayList(new E_Block[]
			{
				E_Block.Sea, E_Block.Water
			});
		private static System.Collections.ArrayList FWaySkyAllow = new System.Collections.ArrayList(new E_Block[]
			{
				E_Block.None, E_Block.Land, E_Block.Sea, E_Block.Water
			});
		/// <summary>
		/// Built on first use by CheckBlockPass. Only the four E_TrafficWay keys None, Land, Sea
		/// and Sky are added.
		/// </summary>
		private static System.Collections.Generic.Dictionary<E_TrafficWay, System.Collections.ArrayList> FCheckBlockMap = null;
		/// <summary>
		/// Shared output buffer of 501 entries, with its fill count below. CheckInvalidSkillAndShow
		/// resets the count to zero at the start of each call.
		/// </summary>
		public static ushort[] CheckInvalidSkillAry = new ushort[501];
		public static ushort CheckInvalidSkillCount = 0;

		/// <summary>
		/// Counts the reasons to show another player and returns true as soon as the count is above
		/// zero, so any single reason is enough. The local player always counts.
		/// AlwaysShowOtherPlayer skips all other checks, and without a GameManager only those two
		/// can apply.
		/// </summary>
		public static bool CanShowThisPlayer(CBasePlayer cPPL)
		{
			if(!cPPL) return false;

			int iCanShow = 0;
			if(cPPL == WL.InGamePlayer) ++iCanShow;

			if(WL.AlwaysShowOtherPlayer) ++iCanShow;
			else if(WL.GameManager != null)
			{
				iCanShow += (WL.GameManager.TeamManager != null && WL.GameManager.TeamManager.IsInPlayerTeam(cPPL.ID)) ? 1 : 0;
				iCanShow += (WL.GameManager.FriendManager != null && WL.GameManager.FriendManager.IsFriend(cPPL.ID)) ? 1 : 0;
				iCanShow += (WL.GameManager.OrganManager != null && WL.GameManager.OrganManager.FindMemberIdx(cPPL.ID) > 0) ? 1 : 0;
				iCanShow += (cPPL.IsEquipedShowBodyCape()) ? 1 : 0;
				// Having a nonzero byTraOrgIdx alone does not count. It only counts when the
				// player also has UseTraOrg set.
				if(cPPL.byTraOrgIdx != 0) iCanShow += (cPPL.UseTraOrg) ? 1 : 0;
				iCanShow += (cPPL.bIsBridal) ? 1 : 0;
				// The friend-leader and member-leader checks apply only when cPPL is a team
				// leader.
				if(cPPL.TeamStatus == E_TeamStatus.Leader)
				{
					iCanShow += (WL.GameManager.FriendManager != null && WL.GameManager.FriendManager.IsFriendLeader(cPPL.ID)) ? 1 : 0;
					iCanShow += (WL.GameManager.OrganManager != null && WL.GameManager.OrganManager.IsMemberLeaderID(cPPL.ID)) ? 1 : 0;
				}
				iCanShow += (cPPL.ID == WL.InGamePlayer.MarryId) ? 1 : 0;
			}
			return (iCanShow > 0);
		}
		/// <summary>
		/// Folds the upper ID range onto the lower one. A value in (4500000, 9000000] has 4500000
		/// taken off, so 4500123 becomes 123. Values at or below zero, or above 9000000, come back
		/// unchanged.
		/// </summary>
		public static int RoleIdToAid(int aid)
		{
			int id = aid;
			if((aid <= 0) || (aid > 9000000)) return id;

			if(aid > 4500000)
			{
				id = aid - 4500000;
			}

			return id;
		}
		/// <summary>
		/// Maps a scene enum to the scene name to load. Any value not listed gives an empty string.
		/// </summary>
		public static string PlayStatusEnumToSceneName(E_GameScene eStatus)
		{
			switch(eStatus)
			{
				case E_GameScene.None:
					return "0_Game";
				case E_GameScene.LoginScreen:
					return "Login";
				case E_GameScene.GameScene:
					return "Map";
				case E_GameScene.InHouse:
					return "House";
				case E_GameScene.Fight:
					return "Fight";
				default:
					break;
			}

			return string.Empty;
		}
		/// <summary>
		/// Picks one of eight facings from the source point to the target point. Y values are made
		/// positive first, so a larger absolute Y means Down. The slope is |dy|/(|dx|+0.001); the
		/// small addend keeps a vertical move from dividing by zero.
		/// </summary>
		public static E_Face GetDirection(E_Face eOldDir, float fSrcX, float fSrcY, float fTarX, float fTarY)
		{
			// System.Convert.ToInt32 rounds to the nearest integer, with halves going to the even
			// number, so 2.5 becomes 2 and 3.5 becomes 4.
			int iSrcX = System.Convert.ToInt32(fSrcX);
			int iSrcY = System.Convert.ToInt32(fSrcY);
			int iTarX = System.Convert.ToInt32(fTarX);
			int iTarY = System.Convert.ToInt32(fTarY);
			if(iSrcY < 0) iSrcY = -iSrcY;
			if(iTarY < 0) iTarY = -iTarY;

			double dbRadian = 0;
			int newX = Mathf.Abs(iTarX - iSrcX);
			int newZ = Mathf.Abs(iTarY - iSrcY);
			dbRadian = (float)newZ / ((float)newX + 0.001);

			// If the two points round to the same cell, no branch below matches and the old facing
			// is kept.
			E_Face FaceTo = eOldDir;

			// A diagonal needs a slope strictly between 0.25 and 2. For example, (0,0) to (10,5)
			// gives 5/10.001, about 0.5, which yields RightDown. A slope of 0.25 or less is
			// horizontal. A slope of 2 or more falls through to the Down and Up branches, so (0,0)
			// to (2,10) gives Down.
			if(iTarX < iSrcX && iTarY > iSrcY && dbRadian > 0.25 && dbRadian < 2) FaceTo = E_Face.LeftDown;
			else if(iTarX < iSrcX && iTarY < iSrcY && dbRadian > 0.25 && dbRadian < 2) FaceTo = E_Face.LeftUp;
			else if(iTarX > iSrcX && iTarY > iSrcY && dbRadian > 0.25 && dbRadian < 2) FaceTo = E_Face.RightDown;
			else if(iTarX > iSrcX && iTarY < iSrcY && dbRadian > 0.25 && dbRadian < 2) FaceTo = E_Face.RightUp;
			else if(iTarX > iSrcX && dbRadian <= 0.25) FaceTo = E_Face.Right;
			else if(iTarX < iSrcX && dbRadian <= 0.25) FaceTo = E_Face.Left;
			else if(iTarY > iSrcY) FaceTo = E_Face.Down;
			else if(iTarY < iSrcY) FaceTo = E_Face.Up;

			return FaceTo;
		}
		/// <summary>
		/// Level 8 returns the base speed unchanged. Level 4 returns half of it, and level 16
		/// returns double.
		/// </summary>
		public static double SpeedLevelToReal(byte aSpeedLevel, double aBaseSpeed)
		{
			return aBaseSpeed * (aSpeedLevel / 8.0);
		}
		/// <summary>
		/// Appends the colour table to the number as "&lt;number&gt;_&lt;table&gt;" only when the
		/// table is exactly 36 characters long. Any other length is dropped; a warning is logged in
		/// debug builds when the table was non-empty. In that case the method returns false and
		/// strCombine holds only the number.
		/// </summary>
		public static bool CombineNumAndColorToFileName(int iNumber, string strColorTab, out string strCombine)
		{
			strCombine = iNumber.ToString();

			if(strColorTab.Length != 36)
			{
				if((strColorTab.Length > 0) && WL.IsDebug) WL.DebugLog.AddWarningLog(string.Format("{0:G} 輸入的變色資訊長度未達標準({1:D}/{2:D})! 自動變更為無變色資訊! {3:G}", strCombine, strColorTab.Length, 36, g_Func.GetTraceMethodName(4)));
				strColorTab = string.Empty;
			}

			if(string.IsNullOrEmpty(strColorTab)) return false;

			strCombine = strCombine + "_" + strColorTab;
			return true;
		}

		public static bool IsGatherMapNpc(ushort wNpcID)
		{
			switch(wNpcID)
			{
				case 19052:
				case 19058:
				case 19059:
				case 19060:
				case 19061:
				case 19069:
				case 19070:
				case 19071:
					return true;
				default:
					break;
			}
			return false;
		}

		/// <summary>
		/// rOutput is assigned again by each applied set, so the value the caller receives comes
		/// from the last set applied, in C_MsgSymbols order. A set is applied only when
		/// CheckStrContainSymbol finds both a start and an end tag for it. If an exception occurs,
		/// it is logged and the message is returned untouched.
		/// </summary>
		public static string GetTransSymbolMsg(string strOrigMsg, out rMsgExtraOut rOutput)
		{
			rOutput = new rMsgExtraOut();

			try
			{
				if(string.IsNullOrEmpty(strOrigMsg)) return string.Empty;

				System.Collections.Generic.List<RSymbolSetInfo> CheckSymbolSets = new System.Collections.Generic.List<RSymbolSetInfo>();
				for(int i = 0; i < C_MsgSymbols.Length; i++)
				{
					if(C_MsgSymbols[i].CheckStrContainSymbol(strOrigMsg)) CheckSymbolSets.Add(C_MsgSymbols[i]);
				}

				if(CheckSymbolSets.Count <= 0) return strOrigMsg;

				string strRet = strOrigMsg;
				for(int i = 0; i < CheckSymbolSets.Count; i++)
				{
					strRet = CheckSymbolSets[i].TransStrToNew(strRet, out rOutput);
				}
				return strRet;
			}
			catch(System.Exception e)
			{
				WL.DebugLog.AddErrLog(g_Func.GetTraceMethodName(2) + " Error: " + e.Message);
				return strOrigMsg;
			}
		}

		/// <summary>
		/// Each degree adds 100 levels. Degree 2 with saved level 35 gives 235, and a degree of
		/// zero or less returns the saved level as is.
		/// </summary>
		public static int CalcTrueLv(int iSaveLv, int iDegree)
		{
			if(iDegree <= 0) { return iSaveLv; } return ((iDegree * 100) + iSaveLv);
		}

		/// <summary>
		/// HP is aW32·lv plus aW33·con·lv^aW34 plus aW35·con plus the base HP, with the three flat
		/// bonuses added on top. The weights come from the current formula table. A negative total
		/// is clamped to 0 before rounding, and a missing formula table gives 0.
		/// </summary>
		public static int CalcMaxHp(int iLv, ushort wCon, int iEMHp, ushort wSpringHp, int iRideAddHp)
		{
			if(DataMgrs.FormulaData == null) return 0;
			COneFormulaData OneFormula = DataMgrs.FormulaData.Current;

			double dHP = OneFormula.aW32 * iLv + OneFormula.aW33 * wCon * Mathf.Pow(iLv, (float)OneFormula.aW34) + OneFormula.aW35 * wCon + OneFormula.aBaseHp + iEMHp + wSpringHp + iRideAddHp;
			if(dHP < 0) { dHP = 0; }
			return Mathf.RoundToInt(System.Convert.ToSingle(dHP));
		}

		/// <summary>
		/// This has the same shape as CalcMaxHp, but it uses weights aW36 to aW39, wisdom, and the
		/// SP base and bonuses.
		/// </summary>
		public static int CalcMaxSp(int iLv, ushort wWis, int iEMSp, ushort wSpringSp, int iRideAddSp)
		{
			if(DataMgrs.FormulaData == null) return 0;
			COneFormulaData OneFormula = DataMgrs.FormulaData.Current;

			double dSP = OneFormula.aW36 * iLv + OneFormula.aW37 * wWis * Mathf.Pow(iLv, (float)OneFormula.aW38) + OneFormula.aW39 * wWis + OneFormula.aBaseSp + iEMSp + wSpringSp + iRideAddSp;
			if(dSP < 0) { dSP = 0; }
			return Mathf.RoundToInt(System.Convert.ToSingle(dSP));
		}

		/// <summary>
		/// This is the total experience needed to finish level byLv: the sum of GetUpExp from level
		/// 1 through byLv. GetLv compares experience against this running total.
		/// </summary>
		public static double GetNeedTExp(byte byLv, byte byLineMode = 0)
		{
			double dNeedtExp = 0;

			for(byte i = 1; i <= byLv; ++i) dNeedtExp += GetUpExp(i, byLineMode);

			return dNeedtExp;
		}

        /// <summary>
        /// Line mode 0 uses the table's exponent aW31 and flat add aExtraExp. Any other mode uses
        /// exponent 3.3 plus 50. Above level 150, the flat 50 is replaced by (lv−150)^4.9. For
        /// example, mode 1 at level 2 gives 2^3.3 ≈ 9.85, plus 50, which rounds to 60.
        /// </summary>
        public static int GetUpExp(byte byLv, byte byLineMode = 0)
		{
			if(DataMgrs.FormulaData == null) return 0;
			COneFormulaData OneFormula = DataMgrs.FormulaData.Current;
			double dLevelAdd = 0;
			double dPow = 0;

			if(byLineMode == 0)
			{
				dPow = OneFormula.aW31;
				dLevelAdd = OneFormula.aExtraExp;
			}
			else
			{
				//轉生等級曲線不變(依Table)
				//( 如果等級曲線有變動,請記得修改戰鬥中的隨機經驗 : NpcAttack.cs中 -> ExpRatio)
				dPow = 3.3;
				dLevelAdd = 50;
				if(byLv > 150) dLevelAdd = System.Math.Pow(byLv - 150, 4.9);
			}

			return System.Convert.ToInt32(System.Math.Round((System.Math.Pow(byLv, dPow) + dLevelAdd)));
		}

		/// <summary>
		/// This is the fraction of the next level already earned. Experience beyond the cumulative
		/// total for byLv is divided by the cost of level byLv+1. The degree is passed as the line
		/// mode, so any nonzero degree uses the fixed curve.
		/// </summary>
		public static float GetExpBarPercent(int iCurrentExp, byte byLv, byte byDegree)
		{
			double iExp = GetUpExp((byte)(byLv + 1), byDegree);
			double iTotalExp = GetNeedTExp(byLv, byDegree);
			int iLeftExp = iCurrentExp - ((int)iTotalExp);
			return iLeftExp / (float)iExp;
		}

		/// <summary>
		/// This sums GetSkillUpExp for levels 1 through byLv. Level 1 costs nothing, so the total
		/// for level 1 is 0.
		/// </summary>
		public static int GetSkillLvNeedExp(byte byLv)
		{
			int iCanLvNeed = 0;
			for(int i = 1; i <= byLv; ++i) iCanLvNeed += GetSkillUpExp((byte)i);
			return iCanLvNeed;
		}

		/// <summary>
		/// Unlike GetUpExp, this reads DataMgrs.FormulaData.Current without checking the table for
		/// null first.
		/// </summary>
		public static int GetSkillUpExp(byte byLv)
		{
			int iExp = 0;

			COneFormulaData OneFormula = DataMgrs.FormulaData.Current;

			if(byLv == 1)
			{
				iExp = 0;
				return iExp;
			}

			// Level n costs round(n^aW31) + aExtraExp. This is the same curve as GetUpExp's mode
			// 0, except that it is rounded in float.
			iExp = (int)Mathf.Round(Mathf.Pow(byLv, (float)OneFormula.aW31)) + OneFormula.aExtraExp;

			return iExp;
		}

		/// <summary>
		/// Any positive degree caps the level at 190; otherwise the cap is gRoleConst.Max_Lv.
		/// </summary>
		public static int GetMaxLv(int iDegree = 0)
		{
			if(iDegree > 0) return 190;
			return gRoleConst.Max_Lv;
		}

		public static int GetLv(CBasePlayer basePlayer, byte byNowLv = 1)
		{
			// The loop climbs while the cumulative cost of byNowLv is within the player's
			// experience and the level cap. It stops on the first level that cannot be afforded,
			// so one less is returned. If level 1 costs a and level 2 costs b, any experience from
			// a up to a+b−1 gives level 1.
			for(ushort safeloops = 0; GetNeedTExp(byNowLv, basePlayer.Degree) <= basePlayer.Exp && byNowLv <= GetMaxLv(basePlayer.Degree) && safeloops < 65535; byNowLv++) ;

			return byNowLv - 1;
		}
		/// <summary>
		/// byIdx 0 reads the player's own experience and degree, and any other index reads that NPC
		/// slot. An empty slot leaves experience and degree at 0.
		/// </summary>
		public static int GetLv(Cplayer player, byte byIdx = 0, byte byNowLv = 1)
		{
			int iExp = 0;
			byte byDegree = 0;

			if(byIdx == 0)
			{
				iExp = player.Exp;
				byDegree = player.Degree;
			}
			else if(player.Npc[byIdx] != null)
			{
				iExp = player.Npc[byIdx].Exp;
				byDegree = player.Npc[byIdx].Degree;
			}

			for(ushort safeloops = 0; GetNeedTExp(byNowLv, byDegree) <= iExp && byNowLv <= GetMaxLv(byDegree) && safeloops < 65535; safeloops++, byNowLv++) ;

			return byNowLv - 1;
		}
		/// <summary>
		/// Same climb as above, but from a raw experience value. The line mode also selects the
		/// level cap through GetMaxLv.
		/// </summary>
		public static int GetLv(int iExp, byte byLineMode = 0, byte byNowLv = 1)
		{
			for(ushort i = 0; GetNeedTExp(byNowLv, byLineMode) <= iExp && byNowLv <= GetMaxLv(byLineMode) && i < 65535; i++, byNowLv++) ;

			return byNowLv - 1;
		}

		/// <summary>
		/// The listed vehicle IDs always hide the rider. For other IDs, the rider is hidden only
		/// when the traffic table gives a kind at or after Gundam in enum order and its show flag
		/// is false. Everything else shows the body.
		/// </summary>
		public static bool IsTrafficShowBody(int iItemID)
		{
			switch(iItemID)
			{
				case 48030:
				case 48033:
				case 48034:
				case 48017:
				case 48018:
				case 48006:
				case 48012:
				case 48024:
					return false;
				default:
					if(DataMgrs.TrafficSettingDataMgr != null && (byte)DataMgrs.TrafficSettingDataMgr.GetTrafficKind(iItemID) >= (byte)E_TrafficKind.Gundam) { return DataMgrs.TrafficSettingDataMgr.GetShowHum(iItemID); }
					break;
			}
			return true;
		}
		/// <summary>
		/// Known vehicle items are matched by hard-coded ID, and most kinds have two IDs. Unlisted
		/// IDs are looked up in the traffic setting table. When that table is not loaded, the
		/// result is None.
		/// </summary>
		public static E_TrafficKind GetTrafficKind(int iItemID)
		{
			E_TrafficKind eTrafficType = E_TrafficKind.None;
			switch(iItemID)
			{
				case 48007:
				case 48025:
					eTrafficType = E_TrafficKind.Motor;
					break;
				case 48008:
				case 48026:
					eTrafficType = E_TrafficKind.Blanket;
					break;
				case 48009:
				case 48027:
					eTrafficType = E_TrafficKind.Car;
					break;
				case 48010:
				case 48016:
				case 48028:
					eTrafficType = E_TrafficKind.Raft;
					break;
				case 48003:
				case 48021:
					eTrafficType = E_TrafficKind.Canoe;
					break;
				case 48001:
				case 48019:
					eTrafficType = E_TrafficKind.Balloon;
					break;
				case 48002:
				case 48020:
					eTrafficType = E_TrafficKind.Aircraft;
					break;
				case 48004:
				case 48022:
					eTrafficType = E_TrafficKind.AirPlane;
					break;
				case 48005:
				case 48023:
					eTrafficType = E_TrafficKind.SailBoat;
					break;
				case 48006:
				case 48024:
					eTrafficType = E_TrafficKind.SteamBoat;
					break;
				case 48011:
				case 48029:
					eTrafficType = E_TrafficKind.Convertible;
					break;
				case 48012:
				case 48030:
					eTrafficType = E_TrafficKind.Yacht;
					break;
				case 48013:
				case 48031:
					eTrafficType = E_TrafficKind.UFO;
					break;
				case 48014:
				case 48032:
					eTrafficType = E_TrafficKind.Robot;
					break;
				case 48015:
					eTrafficType = E_TrafficKind.LifeBoat;
					break;
				case 48017:
				case 48033:
					eTrafficType = E_TrafficKind.Submarine;
					break;
				case 48018:
				case 48034:
					eTrafficType = E_TrafficKind.LandingCraft;
					break;
				case 48043:
					eTrafficType = E_TrafficKind.BalloonNY;
					break;
				default:
					if(DataMgrs.TrafficSettingDataMgr != null) eTrafficType = DataMgrs.TrafficSettingDataMgr.GetTrafficKind(iItemID);
					break;
			}
			return eTrafficType;
		}
		/// <summary>
		/// The ushort ID widens to int and goes through GetTrafficKind, so table-defined vehicles
		/// resolve to their way as well.
		/// </summary>
		public static E_TrafficWay GetTrafficWayKind(ushort wItemID)
		{
			return GetTrafficWayKind(GetTrafficKind(wItemID));
		}
		/// <summary>
		/// The built-in kinds map to Land, Sea or Sky. Other kinds ask the traffic setting table,
		/// and the result is None when the table is absent.
		/// </summary>
		public static E_TrafficWay GetTrafficWayKind(E_TrafficKind eTraffickind)
		{
			E_TrafficWay eTrafficWay = E_TrafficWay.None;
			switch(eTraffickind)
			{
				case E_TrafficKind.Motor:
				case E_TrafficKind.Blanket:
				case E_TrafficKind.Car:
				case E_TrafficKind.Convertible:
				case E_TrafficKind.Robot:
					eTrafficWay = E_TrafficWay.Land;
					break;
				case E_TrafficKind.Raft:
				case E_TrafficKind.Canoe:
				case E_TrafficKind.SailBoat:
				case E_TrafficKind.SteamBoat:
				case E_TrafficKind.Yacht:
				case E_TrafficKind.LifeBoat:
				case E_TrafficKind.Submarine:
					eTrafficWay = E_TrafficWay.Sea;
					break;
				case E_TrafficKind.Balloon:
				case E_TrafficKind.Aircraft:
				case E_TrafficKind.AirPlane:
				case E_TrafficKind.UFO:
				case E_TrafficKind.LandingCraft:
				case E_TrafficKind.BalloonNY:
					eTrafficWay = E_TrafficWay.Sky;
					break;
				default:
					if(DataMgrs.TrafficSettingDataMgr != null) eTrafficWay = DataMgrs.TrafficSettingDataMgr.GetTrafficWayKind(eTraffickind);
					break;
			}
			return eTrafficWay;
		}
		/// <summary>
		/// Built-in kinds have a fixed answer. Other kinds ask the traffic table, and the result is
		/// false when the table is missing.
		/// </summary>
		public static bool GetHasCoverPic(E_TrafficKind eTraffickind)
		{
			switch(eTraffickind)
			{
				case E_TrafficKind.Motor:
				case E_TrafficKind.Car:
				case E_TrafficKind.Balloon:
				case E_TrafficKind.SailBoat:
				case E_TrafficKind.Aircraft:
				case E_TrafficKind.AirPlane:
				case E_TrafficKind.Convertible:
				case E_TrafficKind.UFO:
				case E_TrafficKind.Robot:
				case E_TrafficKind.LifeBoat:
				case E_TrafficKind.BalloonNY:
					return true;
				case E_TrafficKind.Blanket:
				case E_TrafficKind.Raft:
				case E_TrafficKind.Canoe:
				case E_TrafficKind.SteamBoat:
				case E_TrafficKind.Yacht:
				case E_TrafficKind.Submarine:
				case E_TrafficKind.LandingCraft:
					return false;
				default:
					if(DataMgrs.TrafficSettingDataMgr != null) return DataMgrs.TrafficSettingDataMgr.GetHasCoverPic(eTraffickind);
					break;
			}
			return false;
		}

		/// <summary>
		/// Durability is 1800 × ceil(level^1.3). Level 1 gives 1800, and level 10 gives 1800 ×
		/// ceil(19.95) = 36000. Item ID 0 or a missing item table gives 0.
		/// </summary>
		public static int GetTrafficDurable(ushort wItemID)
		{
			if(wItemID <= 0) return 0;
			if(DataMgrs.ItemData == null) return 0;

			byte byItemLevel = DataMgrs.ItemData.GetLevel(wItemID);
			return 1800 * (Mathf.CeilToInt(Mathf.Pow(byItemLevel, 1.3f)));
		}

		/// <summary>
		/// The first call builds FCheckBlockMap from the four lists above. A travel way outside
		/// those four keys makes the dictionary indexer throw KeyNotFoundException.
		/// </summary>
		public static bool CheckBlockPass(E_TrafficWay eTrafWay, E_Block eChk)
		{
			if(FCheckBlockMap == null)
			{
				FCheckBlockMap = new System.Collections.Generic.Dictionary<E_TrafficWay, System.Collections.ArrayList>();
				FCheckBlockMap.Add(E_TrafficWay.None, FWayNoneAllow);
				FCheckBlockMap.Add(E_TrafficWay.Land, FWayLandAllow);
				FCheckBlockMap.Add(E_TrafficWay.Sea, FWaySeaAllow);
				FCheckBlockMap.Add(E_TrafficWay.Sky, FWaySkyAllow);
			}

			return FCheckBlockMap[eTrafWay].Contains(eChk);
		}

		public static System.Collections.ArrayList GetBlockPassList(E_TrafficWay eTrafWay)
		{
			System.Collections.ArrayList ret = null;
			// The dummy CheckBlockPass call exists only to force the lazy map build before the
			// lookup. A way not in the map returns null.
			if(FCheckBlockMap == null) CheckBlockPass(E_TrafficWay.None, E_Block.None);
			if(!FCheckBlockMap.TryGetValue(eTrafWay, out ret)) return ret;

			return ret;
		}

		/// <summary>
		/// Blocks are 20 map units square, and map Y points downward as negative numbers. With
		/// bUseCenter, the result is the block's centre, 10 units back from its far edge. Block
		/// (3,4) gives (50,−70) with bUseCenter, and (60,−80) without it.
		/// </summary>
		public static Vector3 BlockToMapPos(float fBlockX, float fBlockY, bool bUseCenter = true)
		{
			float fHalfBkWidth = 10f;
			if(!bUseCenter) fHalfBkWidth = 0;
			int iBlockX = Mathf.FloorToInt(fBlockX);
			int iBlockY = Mathf.FloorToInt(fBlockY);

			return new Vector3(Mathf.FloorToInt(iBlockX * 20) - fHalfBkWidth, -(Mathf.FloorToInt(iBlockY * 20) - fHalfBkWidth));
		}
		public static Vector3 BlockToMapPos(Vector3 v3Block, bool bUseCenter = true)
		{
			return BlockToMapPos(v3Block.x, v3Block.y, bUseCenter);
		}
		/// <summary>
		/// This is the inverse of BlockToMapPos. Y is made positive and each axis is divided by 20
		/// and rounded up. (50,−70) gives (ceil 2.5, ceil 3.5) = (3,4), and x 61 already falls in
		/// block 4.
		/// </summary>
		public static Vector3 MapToBlockPos(float fMapX, float fMapY)
		{
			if(fMapY < 0) fMapY *= -1f;
			return new Vector3(Mathf.CeilToInt(fMapX / 20f),
							   Mathf.CeilToInt(fMapY / 20f));
		}
		public static Vector3 MapToBlockPos(Vector3 v3MapPos)
		{
			return MapToBlockPos(v3MapPos.x, v3MapPos.y);
		}
		/// <summary>
		/// Snaps a map point to the centre of the block that contains it. (55,−72) goes to block
		/// (3,4) and comes back as (50,−70).
		/// </summary>
		public static Vector3 MapToBlockMap(float fMapX, float fMapY)
		{
			Vector3 ret = MapToBlockPos(fMapX, fMapY);
			return BlockToMapPos(ret.x, ret.y);
		}
		public static Vector3 MapToBlockMap(Vector3 v3MapPos)
		{
			return MapToBlockMap(v3MapPos.x, v3MapPos.y);
		}

		/// <summary>
		/// Runs a linear iTween value animation on target. The callbacks are given by name, so
		/// target needs methods named OniTweenStart, OniTweenUpdate and OniTweenComplete to receive
		/// them.
		/// </summary>
		public static void ValueToWithItween<T>(T from, T to, float speed, GameObject target)
		{
			System.Collections.Hashtable ht = new System.Collections.Hashtable();
			ht.Add("from", from);
			ht.Add("to", to);
			ht.Add("easetype", iTween.EaseType.linear);
			ht.Add("speed", speed);
			ht.Add("onstart", "OniTweenStart");
			ht.Add("onupdate", "OniTweenUpdate");
			ht.Add("oncomplete", "OniTweenComplete");
			//iTween 使用 late Update 去 call Function, Unity 本身return 前會call 兩輪 late update
			//導致 iTween 會有一個 late Return Value, 用此參數來避免
			ht.Add("ignoretimescale", true);

			iTween.ValueTo(target, ht);
		}

		/// <summary>
		/// Moves target along path in local coordinates at a constant speed. With movetopath false,
		/// iTween does not add a lead-in curve from the current position to the first point. Each
		/// callback name is added only when it is non-empty.
		/// </summary>
		public static void MovePathWithItween(Vector3[] path, float speed, string strStratCallBack, string strOnUpdateCallBack, string strFinishCallBack, GameObject target)
		{
			System.Collections.Hashtable ht = new System.Collections.Hashtable();
			ht.Add("path", path);
			ht.Add("movetopath", false);
			ht.Add("islocal", true);
			ht.Add("easetype", iTween.EaseType.linear);
			ht.Add("speed", speed);
			if(!string.IsNullOrEmpty(strStratCallBack)) ht.Add("onstart", strStratCallBack);
			if(!string.IsNullOrEmpty(strOnUpdateCallBack)) ht.Add("onMoveupdate", strOnUpdateCallBack);
			if(!string.IsNullOrEmpty(strFinishCallBack)) ht.Add("oncomplete", strFinishCallBack);

			//iTween 使用 late Update 去 call Function, Unity 本身return 前會call 兩輪 late update
			//導致 iTween 會有一個 late Return Value, 用此參數來避免
			ht.Add("ignoretimescale", true);

			iTween.MoveTo(target, ht);
		}

		/// <summary>
		/// Returns the path length divided by half the straight-line distance between its first and
		/// last points. A straight path of length 10 gives 10/5 = 2. Ends closer than 2 units apart
		/// return 1 to avoid dividing by a tiny distance.
		/// </summary>
		public static float GetiTweenCurveSpeedRationV3(Vector3[] path)
		{
			float fPathTotalLength = iTween.PathLength(path);
			float fHalfDistance = Vector3.Distance(path[0], path[path.Length - 1]) / 2f;
			if(fHalfDistance < 1f) return 1f;

			float eRatio = fPathTotalLength / fHalfDistance;

			return eRatio;
		}

		//strCheck IndexOf AryStr
		private static bool CheckStrInArray(string[] AryStr, string strCheck, bool bFullEqual = true)
		{
			strCheck = strCheck.Trim();

			bool bRet = false;

			// 判斷 AryStr 是否在 strCheck 裡面
			if(bFullEqual)
			{
				for(int i = 0; i < AryStr.Length; i++)
				{
					if(string.Equals(strCheck, AryStr[i]))
					{
						bRet = true;
						break;
					}
				}
			}
			else
			{
				for(int i = 0; i < AryStr.Length; i++)
				{
					if(!string.IsNullOrEmpty(AryStr[i]))
					{
						if(strCheck.IndexOf(AryStr[i]) >= 0)
						{
							bRet = true;
							break;
						}
					}
				}
			}

			// 判斷strCheck 是否在 AryStr 裡面
			for(int i = 0; i < AryStr.Length; i++)
			{
				if(!string.IsNullOrEmpty(AryStr[i]))
				{
					if(strCheck.Contains(AryStr[i]))
					{
						bRet = true;
						break;
					}

					if(strCheck.Contains(GBig5Fun.Instance.ToStringTraditional(AryStr[i])))
					{
						bRet = true;
						break;
					}
				}
			}

			return bRet;
		}

		/// <summary>
		/// Clears the shared count before any of the early returns. The element must be 1 to 4, and
		/// AttrList must hold at least 6 entries.
		/// </summary>
		public static void CheckInvalidSkillAndShow(int iElement, ushort[] AttrList)
		{
			CheckInvalidSkillAry.Initialize();
			CheckInvalidSkillCount = 0;

			ushort wSkill = 0;
			ushort wNeedAttr = 0;
			COneSkillData OneSkillData = new COneSkillData();
			Cplayer player = WL.InGamePlayer;

			if(player == null)
				return;

			if((iElement <= 0) || (iElement > 4))
				return;

			if(AttrList.Length < 6)
				return;

			for(int i = 0; i < 6; ++i)
			{
				wSkill = gSkillConst.SkillTreeData[iElement, i, 0];
				OneSkillData = DataMgrs.SkillData.FindOne(wSkill);

				if(OneSkillData.ID == 0)
					continue;
				if(OneSkillData.Key == 0)
					continue;
				if(player.Skill[OneSkillData.Key].Lv == 0)
					continue;

				for(int j = 1; j < 6; ++j)
				{
					wNeedAttr = gSkillConst.SkillTreeData[iElement, i, j];
					if(wNeedAttr == 0)
						continue;
					if(AttrList[j] < wNeedAttr)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// 字串黑名單過濾
		/// </summary>
		/// <param name="strCheck"></param>
		/// <returns>是否有檢查到黑名單內</returns>
		public static bool IsValidStr(string strCheck)
		{
			if(string.IsNullOrEmpty(strCheck)) return true;
			bool bRet = CheckStrInArray(gString.Str_50063, strCheck, false);
			if(!bRet) bRet = CheckStrInArray(gString.Str_50052, strCheck);
			if(!bRet) bRet = CheckStrInArray(gDirtyWords.Str_70006, strCheck);
			return !bRet;
		}

		/// <summary>
		/// Checks only the Str_70006 list.
		/// </summary>
		public static bool IsValidStr2(string strCheck)
		{
			if(string.IsNullOrEmpty(strCheck)) return true;
			return !CheckStrInArray(gDirtyWords.Str_70006, strCheck);
		}

        /// <summary>
        /// 字串黑名單過濾
        /// </summary>
        /// <param name="strCheck"></param>
        /// <returns>是否有檢查到黑名單內</returns>
        public static bool IsValidStr3(string strCheck)
        {
            if (string.IsNullOrEmpty(strCheck)) return true;
            bool bRet = CheckStrInArray(gString.Str_50063, strCheck, false);
            if (!bRet) bRet = CheckStrInArray(gString.Str_50052, strCheck, false);
            if (!bRet) bRet = CheckStrInArray(gDirtyWords.Str_70006, strCheck, false);
            if (!bRet) bRet = CheckStrInArray(gString.Str_50062, strCheck, false);
            return !bRet;
        }

		/// <summary>
		/// Checks only Str_50062. Unlike the other validators, there is no empty-string guard
		/// before CheckStrInArray trims the text.
		/// </summary>
		public static bool IsTalkValidStr(string strCheck)
		{
			return !CheckStrInArray(gString.Str_50062, strCheck, false);
		}

		/// <summary>
		/// Folds the listed skill IDs onto 15003, and leaves all other IDs as they are. This is the
		/// same 15 IDs that isFirstSkill accepts, so the two lists must be edited together.
		/// </summary>
		public static ushort CheckNewSkill(ushort wSkillID)
		{
			switch (wSkillID)
			{
				case 12049:
				case 12051:
				case 12053:
				case 11075:
				case 11076:
				case 11077:
				case 11078:
				case 15038:
				case 15039:
				case 15040:
				case 15041:
				case 11182:
				case 11183:
				case 12036:
				case 15060:
					wSkillID = 15003;
					break;
			}
			return wSkillID;
		}

		/// <summary>
		/// True exactly for the 15 IDs that CheckNewSkill maps to 15003.
		/// </summary>
		public static bool isFirstSkill(int iSkillID)
		{
			bool bFirst = false;

			if(iSkillID == 15041 ||
			   iSkillID == 12036 ||
			   iSkillID == 11075 ||
			   iSkillID == 15040 ||
			   iSkillID == 12053 ||
			   iSkillID == 15038 ||
			   iSkillID == 11076 ||
			   iSkillID == 12051 ||
			   iSkillID == 12049 ||
			   iSkillID == 11078 ||
			   iSkillID == 11077 ||
			   iSkillID == 15039 ||
			   iSkillID == 15060 ||
			   iSkillID == 11182 ||
			   iSkillID == 11183 )
			{
				bFirst = true;
			}

			return bFirst;
		}

		/// <summary>
		/// Returns the row of gRoleConst.InitialEquip for a sex and head style pair. Unlisted pairs
		/// return row 0. GetSexAndHeadStyle is the inverse for master IDs 1 to 13: for example,
		/// master 12 gives Man with style 2, which maps back to row 12.
		/// </summary>
		public static int GetInitialEquipIdx(byte bSex, byte bHeadStyle)
		{
			switch((RoleSex)bSex)
			{
				case RoleSex.Role_Boy:
					switch(bHeadStyle)
					{
						case 0:
							return 3;
					}
					break;
				case RoleSex.Role_Girl:
					switch(bHeadStyle)
					{
						case 0:
							return 1;
						case 1:
							return 2;
					}
					break;
				case RoleSex.Role_Man:
					switch(bHeadStyle)
					{
						case 0:
							return 6;
						case 1:
							return 7;
						case 2:
							return 12;
						case 3:
							return 14;
					}
					break;
				case RoleSex.Role_Woman:
					switch(bHeadStyle)
					{
						case 0:
							return 10;
						case 1:
							return 5;
						case 2:
							return 4;
						case 3:
							return 13;
						case 4:
							return 8;
						case 5:
							return 9;
						case 6:
							return 11;
						case 7:
							return 15;
					}
					break;
			}

			return 0;
		}

		/// <summary>
		/// Any part above EquipShowParts.EnumEnd returns 0 before the table is read.
		/// </summary>
		public static ushort GetInintialEquip(byte byShowPart, byte bSex, byte bHeadStyle)
		{
			if(byShowPart > (byte)EquipShowParts.EnumEnd) return 0;

			int iIndex = GetInitialEquipIdx(bSex, bHeadStyle);
			return gRoleConst.InitialEquip[iIndex, byShowPart];
		}

		/// <summary>
		/// True when the local player's cloth slot still holds the starting cloth for their sex and
		/// head style.
		/// </summary>
		public static bool CheckInitialEquip()
		{
			ushort wInitailEquip = GetInintialEquip((byte)EquipShowParts.Cloth, WL.InGamePlayer.Sex, WL.InGamePlayer.HeadStyle);

			if(wInitailEquip != WL.InGamePlayer.Equip[(byte)EquipShowParts.Cloth].ID)
				return false;

			return true;
		}

		/// <summary>
		/// Skills that fold to 15003 also need the starting cloth. After that, the motion data's
		/// WeaponKind flags decide: slot 1 covers blades, axes and claws; 2 covers empty hands,
		/// fists and sticks; 3 covers canes and magic; 4 covers bows; and 5 covers guns. Missing
		/// flags return false, and weapon kinds not listed pass.
		/// </summary>
		public static bool CheckSpecSkill(E_WeaponKind eWeaponKind, ushort wSkillID)
		{
			ushort wNewSkill = CheckNewSkill(wSkillID);

			if(wNewSkill == 15003)
			{
				if(!CheckInitialEquip())
					return false;
			}

			CH_TMotionInfo_RunTime MotionInfo = DataMgrs.MotionData.FindOneData(wSkillID);

			if(MotionInfo.WeaponKind == null)
				return false;

			switch(eWeaponKind)
			{
				case E_WeaponKind.Knife:
				case E_WeaponKind.Sword:
				case E_WeaponKind.Spear:
				case E_WeaponKind.Claw:
				case E_WeaponKind.Axe:
					if(MotionInfo.WeaponKind[1] != 1)
						return false;
					break;
				case E_WeaponKind.Empty:
				case E_WeaponKind.Fist:
				case E_WeaponKind.Stick:
					if(MotionInfo.WeaponKind[2] != 1)
						return false;
					break;
				case E_WeaponKind.Cane:
				case E_WeaponKind.Magic:
					if(MotionInfo.WeaponKind[3] != 1)
						return false;
					break;
				case E_WeaponKind.Bow:
					if(MotionInfo.WeaponKind[4] != 1)
						return false;
					break;
				case E_WeaponKind.Gun:
					if(MotionInfo.WeaponKind[5] != 1)
						return false;
					break;
			}

			return true;
		}

		/// <summary>
		/// Values 7 through 12, inclusive, count as set elements. IsSetEquipMatchCareer pairs each
		/// of them with one career.
		/// </summary>
		public static bool IsMagicSparDbSet(int aEle)
		{
			bool bRet = false;
			if(aEle >= 7 && aEle <= 12) { bRet = true; }
			return bRet;
		}

		public static bool IsSetEquipMatchCareer(int aEle, E_CareerType aJob)
		{
			bool bRet = false;
			switch (aJob)
			{
				case E_CareerType.Asn:
					if (aEle == 7) { bRet = true; }
					break;
				case E_CareerType.Samurai:
					if (aEle == 8) { bRet = true; }
					break;
				case E_CareerType.Knight:
					if (aEle == 9) { bRet = true; }
					break;
				case E_CareerType.Sage:
					if (aEle == 10) { bRet = true; }
					break;
				case E_CareerType.Clergyman:
					if (aEle == 11) { bRet = true; }
					break;
				case E_CareerType.Prophet:
					if (aEle == 12) { bRet = true; }
					break;
			}
			return bRet;
		}

		public static bool IsNpcElin(ushort uID)
		{
			bool bRet = false;
			if (uID == 14230) { bRet = true; }
			return bRet;
		}

		public static bool IsNewNpcElin(ushort uID)
		{
			bool bRet = false;
			if (uID == 31029) { bRet = true; }
			return bRet;
		}

        /// <summary>
        /// A positive degree replaces gRoleConst.Max_Exp with a fixed cap.
        /// </summary>
        public static int GetMaxExp(int iDegree = 0)
		{
			int iMaxExp = gRoleConst.Max_Exp;

			if(iDegree > 0)
				iMaxExp = 1995558935;

			return iMaxExp;
		}

		/// <summary>
		/// Picks the basic attack skill for a weapon kind. Bows, guns and bazookas also depend on
		/// byHumKind being 0 or 1, and any other value, or an unlisted weapon, returns 0.
		/// </summary>
		public static ushort GetNormalSkill(byte byWeaponKind, byte byHumKind)
		{
			switch((E_WeaponKind)byWeaponKind)
			{
				case E_WeaponKind.Empty:
					return 10001;
				case E_WeaponKind.Knife:
				case E_WeaponKind.Sword:
				case E_WeaponKind.Claw:
				case E_WeaponKind.Axe:
					return 10002;
				case E_WeaponKind.Fist:
				case E_WeaponKind.Stick:
					return 10003;
				case E_WeaponKind.Cane:
				case E_WeaponKind.Magic:
					return 10004;
				case E_WeaponKind.Spear:
					return 10005;
				case E_WeaponKind.Bow:
					switch(byHumKind)
					{
						case 0:
							return 10019;
						case 1:
							return 10020;
					}
					break;
				case E_WeaponKind.Gun:
					switch(byHumKind)
					{
						case 0:
							return 10007;
						case 1:
							return 10018;
					}
					break;
				case E_WeaponKind.Bazooka:
					switch(byHumKind)
					{
						case 0:
							return 10026;
						case 1:
							return 10027;
					}
					break;
			}
			return 0;
		}

		/// <summary>
		/// Inclusive range 63501 to 65500.
		/// </summary>
		public static bool IsFurSysSceneNum(ushort uSceneNum)
		{
			if(uSceneNum < 63501 || uSceneNum > 65500)
				return false;
			
			return true;
		}

		public static bool IsFurNormalFloor(int aFloorIdx)
		{
			bool bRet = false;
			if (aFloorIdx >= 0 && aFloorIdx <= 1)
				bRet = true;
			return bRet;
		}

		/// <summary>
		/// Despite the bool-like name, this returns the equipment ID tied to special floors 2 to 4,
		/// and 0 for any other floor.
		/// </summary>
		public static ushort IsFurSpecFloor(int iFloorIdx)
		{
			ushort wEquip = 0;

			switch (iFloorIdx)
			{
				case 2:
					wEquip = 10081;
					break;
				case 3:
					wEquip = 10083;
					break;
				case 4:
					wEquip = 10084;
					break;
			}

			return wEquip;
		}

		/// <summary>
		/// Returns true when any single restriction applies. These are the fixed scene lists, the
		/// furniture range, bit 0x04 of the scene's limit type, the castle-organisation scenes, and
		/// the mini-game scenes. Only when all of them fail does it return false.
		/// </summary>
		public static bool IsSpecTransRestrainScene(ushort wSceneID)
		{
			bool bRet = true;
			if (IsGPSRestrainScene(wSceneID))
				return bRet;

			if (IsFurSysSceneNum(wSceneID))
				return bRet;

			if ((DataMgrs.SceneData.FindLimitType(wSceneID) & 0x04) != 0)
				return bRet;

			if (IsTreasureScene(wSceneID))
				return bRet;

			if (IsTreasureScene2(wSceneID))
				return bRet;

			if (IsTowerSceneNum(wSceneID))
				return bRet;

			if (WL.GameManager != null && WL.GameManager.CastleManage != null && WL.GameManager.CastleManage.IsInOrgAllScene(wSceneID))
				return bRet;
			
			if (IsQGameScene(wSceneID))
				return bRet;

			bRet = false;

			return bRet;
		}

		public static bool IsTreasureScene(ushort uSceneNum)
		{
			if (uSceneNum >= 10073 && uSceneNum <= 10078)
				return true;

			return false;
		}

		public static bool IsTreasureScene2(ushort uSceneNum)
		{
			if (uSceneNum == 13030)
				return true;

			return false;
		}

		/// <summary>
		/// Three inclusive ranges. 10053, and 10057 through 10103, are not tower scenes.
		/// </summary>
		public static bool IsTowerSceneNum(ushort uSceneNum)
		{
			if ((uSceneNum >= 10041 && uSceneNum <= 10052) ||
				(uSceneNum >= 10054 && uSceneNum <= 10056) ||
				(uSceneNum >= 10104 && uSceneNum <= 10108))
				return true;

			return false;
		}

		public static bool IsQGameScene(ushort uSceneNum)
		{
			if (uSceneNum == 10079 || uSceneNum == 10095)
				return true;

			return false;
		}

		public static bool IsGPSRestrainScene(ushort uSceneNum)
		{
			if (uSceneNum == 10009 || 
				uSceneNum == 10004 || 
				uSceneNum == 12064)
				return true;

			return false;
		}

		public static bool IsDrifterScene(ushort uSceneNum)
		{
			if (uSceneNum == 10096 || 
				uSceneNum == 10097 ||
				uSceneNum == 10099 || 
				uSceneNum == 10100 ||
				uSceneNum == 10101 ||
				uSceneNum == 10102 ||
				uSceneNum == 10103)
				return true;

			return false;
		}

		/// <summary>
		/// A positive Modeling value overrides the item's own ID for display, and a Modeling of 0
		/// shows the base ID.
		/// </summary>
		public static ushort GetEquipShowID(CBasePlayer player,int i)
		{
            ushort wID = 0;

            if (player.Equip[i].Modeling > 0)
            {
                wID = player.Equip[i].Modeling;
            }
            else if (player.Equip[i].Modeling == 0)
            {
                wID = player.Equip[i].ID;
            }

			return wID;
		}

		/// <summary>
		/// Grid cells are 1-based and rows are always 5 wide. aNearIdx follows a numeric-keypad
		/// layout: 1 is up-left, 5 is the centre itself, and 9 is down-right. The method returns 0
		/// when the request or the neighbour falls outside the grid.
		/// </summary>
		public static byte GetNearIdx(byte aCenterIdx, byte aMaxRowIdx, byte aMaxColIdx, byte aNearIdx)
		{
			byte byRet = 0;				// 0 為 沒有
			byte byRowCenter = 0;
			byte byColCenter = 0;
			int iColSubValue = 0;		// 中心點與暫記 Idx 的 Col 差距 
			int iRowSubValue = 0;		// 中心點與暫記 Idx 的 Row 差距 	

			if(aNearIdx < 1 || aNearIdx > 9)					{ return byRet; }
			if(aNearIdx == 5) { byRet = aCenterIdx;		return byRet;								}

			// Centre 7 gives row (6/5)+1 = 2 and column 7−5 = 2. With 3 rows and 5 columns,
			// neighbour 9 is row 3, column 3, which is index 13. From centre 6, which is in column
			// 1, neighbour 4 would be column 0, so the method returns 0.
			byRowCenter = (byte)((aCenterIdx - 1) / 5 + 1);
			byColCenter = (byte)(aCenterIdx - (byRowCenter - 1)*5);

			if(byRowCenter < 1 || byRowCenter > aMaxRowIdx)		{ return byRet; }
			if(byColCenter < 1 || byColCenter > aMaxColIdx)		{ return byRet; }

			switch(aNearIdx)
			{
				case 1: iColSubValue =  -1; iRowSubValue =  -1;		break;
				case 2: iColSubValue =   0; iRowSubValue =  -1;		break;
				case 3: iColSubValue =   1; iRowSubValue =  -1;		break;
				case 4: iColSubValue =  -1; iRowSubValue =   0;		break;
				case 5: byRet = aCenterIdx; return byRet;											// 周圍是自己則直接返回數字
				case 6: iColSubValue =   1; iRowSubValue =   0;		break;
				case 7: iColSubValue =  -1; iRowSubValue =   1;		break;
				case 8: iColSubValue =   0; iRowSubValue =   1;		break;
				case 9: iColSubValue =   1; iRowSubValue =   1;		break;
			}

			if(byColCenter + iColSubValue < 1 || byColCenter + iColSubValue > aMaxColIdx)		{ return byRet; }
			if(byRowCenter + iRowSubValue < 1 || byRowCenter + iRowSubValue > aMaxRowIdx)		{ return byRet; }
			byRet = (byte)((byRowCenter + iRowSubValue - 1) * 5 + (byColCenter + iColSubValue));
			return byRet;
		}

		/// <summary>
		/// Writes the sex and head style for master IDs 1 to 13. Other IDs leave both refs
		/// untouched, and the return value is always 255.
		/// </summary>
		public static byte GetSexAndHeadStyle(byte byMasterID, ref byte bySex, ref byte byHeadStyle)
		{
			switch(byMasterID)
			{
			case 1:
                    bySex = (byte)RoleSex.Role_Girl;
					byHeadStyle = 0;
					break;
			case 2:
                    bySex = (byte)RoleSex.Role_Girl;
					byHeadStyle = 1;
					break;
			case 3:
                    bySex = (byte)RoleSex.Role_Boy;
					byHeadStyle = 0;
					break;
			case 4:
                    bySex = (byte)RoleSex.Role_Woman;
					byHeadStyle = 2;
					break;
			case 5:
                    bySex = (byte)RoleSex.Role_Woman;
					byHeadStyle = 1;
					break;
			case 6:
                    bySex = (byte)RoleSex.Role_Man;
					byHeadStyle = 0;
					break;
			case 7:
                    bySex = (byte)RoleSex.Role_Man;
					byHeadStyle = 1;
					break;
			case 8:
                    bySex = (byte)RoleSex.Role_Woman;
					byHeadStyle = 4;
					break;
			case 9:
                    bySex = (byte)RoleSex.Role_Woman;
					byHeadStyle = 5;
					break;
			case 10:
                    bySex = (byte)RoleSex.Role_Woman;
					byHeadStyle = 0;
					break;
			case 11:
                    bySex = (byte)RoleSex.Role_Woman;
					byHeadStyle = 6;
					break;
			case 12:
                    bySex = (byte)RoleSex.Role_Man;
					byHeadStyle = 2;
					break;
			case 13:
                    bySex = (byte)RoleSex.Role_Woman;
					byHeadStyle = 3;
					break;
			}

			return 255;
		}

		public static bool IsCantTransMoveScene(ushort wSceneNum)
		{
			switch(wSceneNum)
			{
				case 13030:
				case 13224:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Each instance is one markup kind with its accepted start and end tags. Detection and
		/// rewriting both walk every tag, so upper- and lower-case tags behave the same.
		/// </summary>
		private struct RSymbolSetInfo
		{
			internal E_StringTransKind Kind;
			private string[] StartSymbols;
			private string[] EndSymbols;

			internal RSymbolSetInfo(E_StringTransKind eKind, string[] aryStartSymbols, string[] aryEndSymbols)
			{
				Kind = eKind;
				StartSymbols = aryStartSymbols;
				EndSymbols = aryEndSymbols;
			}

			/// <summary>
			/// In effect, this is true when any start tag and any end tag are both present; they
			/// need not be paired or ordered. Each end tag contains its start tag, so a lone "/#r"
			/// also passes.
			/// </summary>
			internal bool CheckStrContainSymbol(string strCheck)
			{
				bool ret = false;

				for(int i = 0; i < StartSymbols.Length; i++)
				{
					if(strCheck.Contains(StartSymbols[i]))
					{
						ret = true;
						bool bHasEnd = false;
						for(int j = 0; j < EndSymbols.Length; j++)
						{
							if(strCheck.Contains(EndSymbols[j]))
							{
								bHasEnd = true;
								break;
							}
						}

						if(!bHasEnd)
						{
							ret = false;
						}
						else
						{
							break;
						}
					}
				}

				return ret;
			}

			/// <summary>
			/// The sentinel "is NOT VALID" means "leave these tags alone". Kinds that do not set a
			/// replacement therefore keep their tags. Bold and cost tags are stripped, red becomes
			/// NGUI colour markup, and newline, player-name and castle-owner tags become their
			/// text.
			/// </summary>
			internal string TransStrToNew(string strOrig, out rMsgExtraOut rOut)
			{
				rOut = new rMsgExtraOut();

				string strRet = strOrig;
				string strNewStart = "is NOT VALID";
				string strNewEnd = "is NOT VALID";

				switch(Kind)
				{
					case E_StringTransKind.EffBold:
					case E_StringTransKind.CostPoint:
						strNewStart = string.Empty;
						strNewEnd = string.Empty;
						break;
					case E_StringTransKind.EffRed:
						strNewStart = "[FF0000]";
						strNewEnd = "[-]";
						break;
					case E_StringTransKind.NewLine:
						strNewStart = "\n";
						strNewEnd = string.Empty;
						break;
					case E_StringTransKind.PlayerName:
						if (WL.InGamePlayer != null)
							strNewStart = WL.InGamePlayer.Name;
						else 
							strNewStart = string.Empty;
						strNewEnd = string.Empty;
						break;
					case E_StringTransKind.CastleOwnerName:
						if (WL.GameManager != null && WL.GameManager.CastleManage != null)
							strNewStart = WL.GameManager.CastleManage.OwnerOrgName;
						else
							strNewStart = string.Empty;

						strNewEnd = string.Empty;
						break;
					// These kinds remove the tagged span from the message, using the g_Func cut
					// helpers around the first end tag. The text after the start tag is kept in
					// strTrimOut and returned as rOut.Detail. The loop ends when a pass leaves the
					// first start tag where it was, so a start tag with no end tag cannot spin
					// forever.
					case E_StringTransKind.PlaySEB:
					case E_StringTransKind.FacePic:
						string strTrimOut = null;
						string strNotUse = string.Empty;

						for(int i = 0; i < StartSymbols.Length; i++)
						{
							int iFindStart = 0;
							int iLastFindStart = -1;

							while((iFindStart = strRet.IndexOf(StartSymbols[i])) >= 0)
							{
								if(iLastFindStart == iFindStart) break;

								for(int j = 0; j < EndSymbols.Length; j++)
								{
									int iFindStart2 = strRet.IndexOf(EndSymbols[j]);
									if(iFindStart2 >= 0)
									{
										strNotUse = g_Func.CutStrBeforeKey(ref strRet, EndSymbols[j]);
										strTrimOut = g_Func.CutStrAfterKey(ref strNotUse, StartSymbols[i]);
										strRet = strNotUse + strRet;
										break;
									}
								}
								iLastFindStart = iFindStart;
							}
						}
						if(!string.IsNullOrEmpty(strTrimOut))
						{
							rOut.Detail = strTrimOut;
							switch(Kind)
							{
								case E_StringTransKind.PlaySEB:
									rOut.Kind = E_MsgSyntaxExtraKind.PlaySEB;
									break;
								case E_StringTransKind.FacePic:
									rOut.Kind = E_MsgSyntaxExtraKind.BigFace;
									break;
								default:
									WL.DebugLog.AddErrLog("Unknow Extra output Kind!");
									break;
							}
						}
						break;
				}

				// End tags must be replaced before start tags. Each end tag contains its start
				// tag, so replacing "#r" first would turn "/#r" into "/" followed by the new start
				// text.
				if(!string.Equals(strNewEnd, "is NOT VALID"))
				{
					for(int i = 0; i < EndSymbols.Length; i++)
					{
						strRet = strRet.Replace(EndSymbols[i], strNewEnd);
					}
				}

				if(!string.Equals(strNewStart, "is NOT VALID"))
				{
					for(int i = 0; i < StartSymbols.Length; i++)
					{
						strRet = strRet.Replace(StartSymbols[i], strNewStart);
					}
				}

				return strRet;
			}
		}

		private enum E_StringTransKind
		{
			None,
			EffRed,
			EffBold,
			PlaySEB,
			CostPoint,
			PlayerName,
			NewLine,
			CastleOwnerName,
			FacePic,
		}

		/// <summary>
		/// The colour is written as three floats, such as _SkinColorR, G and B, on the atlas's
		/// sprite material. Every sprite drawn with that material changes, which is why
		/// SetShowInfoHeadPic can duplicate the atlas first. Unknown regions change nothing.
		/// </summary>
		public static void ChangeMaterialColor(UISprite targetSprite, St eColorRegion, string strValue)
		{
			if(targetSprite == null) return;
			if(targetSprite.atlas == null) return;
			if(targetSprite.atlas.spriteMaterial == null) return;

			Vector3 v3FloatColor = ProcessDataValueToColor(strValue);

			string propName = string.Empty;
			switch(eColorRegion)
			{
				case St.Skin:
					propName = "_SkinColor";
					break;
				case St.Hair:
					propName = "_HairColor";
					break;
				case St.Clothes:
					propName = "_ClothesColor";
					break;
				case St.Eye:
					propName = "_EyeColor";
					break;
				default:
					break;
			}

			if(string.IsNullOrEmpty(propName)) return;
			
			try
			{
				targetSprite.atlas.spriteMaterial.SetFloat((propName + "R"), v3FloatColor.x);
				targetSprite.atlas.spriteMaterial.SetFloat((propName + "G"), v3FloatColor.y);
				targetSprite.atlas.spriteMaterial.SetFloat((propName + "B"), v3FloatColor.z);

				// NGUI atlas & label apply MaterialColor after SetDirty.
				bool oldvalue = targetSprite.gameObject.activeSelf;
				g_Func.SetGOActive(targetSprite.gameObject, false);
				g_Func.SetGOActive(targetSprite.gameObject, oldvalue);
			}
			catch(System.Exception e)
			{
				Debug.LogWarning(e.Message + " : " + e.StackTrace);
			}
		}

		/// <summary>
		/// Each of the three digits d maps to (25·d − 100)/255, so 0 gives about −0.39, 4 gives 0,
		/// and 9 gives about 0.49. For example, "458" gives (0, 0.098, 0.392). Input of any other
		/// length returns zero.
		/// </summary>
		public static Vector3 ProcessDataValueToColor(string strValue)
		{
			if(strValue.Length != 3)
			{
				return Vector3.zero;
			}

			string strStart = strValue.Substring(0, 1);
			string strMiddle = strValue.Substring(1, 1);
			string strEnd = strValue.Substring(2, 1);

			float fR = (float.Parse(strStart) * 25f - 100f) / 255f;
			float fG = (float.Parse(strMiddle) * 25f - 100f) / 255f;
			float fB = (float.Parse(strEnd) * 25f - 100f) / 255f;

			return new Vector3(fR, fG, fB);
		}

		/// <summary>
		/// Each region's three palette values are joined as strings. The result is only three
		/// characters, and so only produces a tint, when every value is a single digit. The copy is
		/// made before any colour is set, and it is returned only when bNeedDuplicate is true;
		/// otherwise the result is null.
		/// </summary>
		public static UIAtlas SetShowInfoHeadPic(UISprite headPic, Game.Type.Role.rPallet playerPallet, bool bNeedDuplicate)
		{
			if(headPic == null || headPic.atlas == null || headPic.atlas.spriteMaterial == null)
			{
				return null;
			}

			string strSkinA = playerPallet.DermaColorA.ToString();
			string strSkinB = playerPallet.DermaColorB.ToString();
			string strSkinC = playerPallet.DermaColorC.ToString();

			string strEyeA = playerPallet._Orna1ColorA.ToString();
			string strEyeB = playerPallet._Orna1ColorB.ToString();
			string strEyeC = playerPallet._Orna1ColorC.ToString();

			string strHairA = playerPallet.HairColorA.ToString();
			string strHairB = playerPallet.HairColorB.ToString();
			string strHairC = playerPallet.HairColorC.ToString();

			UIAtlas atNew = null;
			if(bNeedDuplicate) atNew = CDupFunc.DuplicateAtlasAndMat(headPic);

			ChangeMaterialColor(headPic, St.Skin, (strSkinA + strSkinB + strSkinC));
			ChangeMaterialColor(headPic, St.Eye, (strEyeA + strEyeB + strEyeC));
			ChangeMaterialColor(headPic, St.Hair, (strHairA + strHairB + strHairC));

			return atNew;
		}

		/// <summary>
		/// Returns true and shows a fly message when the two points differ by more than 170 on
		/// either axis. A point 171 away in X alone is already too far.
		/// </summary>
		public static bool CheckPosIsFar(Vector2 v2DestPos, Vector2 v2SrcPos)
		{
			bool bCantUse = false;
			float fDisX = Mathf.Abs(v2DestPos.x - v2SrcPos.x);
			float fDisY = Mathf.Abs(v2DestPos.y - v2SrcPos.y);

			if(fDisX > 170f || fDisY > 170f)
			{
				WL.GameManager.FlyMsgManager.AddMsg("距离太远");
				bCantUse = true;
			}
			
			return bCantUse;
		}

		/// <summary>
		/// Takes the first line from str and leaves the rest in str. Width is counted as 1 for a
		/// character that is one UTF-8 byte, and 2 otherwise. With a limit of 5, "ab中文cd" returns
		/// "ab中\n" and leaves "文cd", because adding 文 would reach 6. Each returned line ends with
		/// "\n".
		/// </summary>
		public static string ClipFixedWordNum(ref string str, byte byCharNum)
		{
			int i = 0;
			int iFind = 0;
			string strOut = string.Empty;
			int iWordLength = GTransWordsFunc.GetLength(str);

			if (iWordLength <= byCharNum)
			{
				strOut = str;
				str = string.Empty;
				return strOut + "\n";
			}

			i = 0;
			iFind = 0;
			strOut = string.Empty;
			char[] chars = str.ToCharArray();

			while (i < str.Length)
			{
				if (System.Text.Encoding.UTF8.GetBytes(chars, i, 1).Length == 1)
				{
					iFind += 1;
					strOut += str[i];
					i += 1;
					if (iFind == byCharNum)
					{
						str = str.Remove(0, i);
						return strOut + "\n";
					}
				}
				else
				{
					if ((iFind + 2) > byCharNum)
					{
						str = str.Remove(0, i);
						return strOut + "\n";
					}
					iFind += 2;
					strOut += str[i];
					i += 1;
				}
			}

			return strOut + "\n";
		}

        /// <summary>
        /// Only these IDs count as transmission tools. 48058 appears here but not in
        /// GetTrafficKind.
        /// </summary>
        public static E_TransmiKind IsTransmiTool(ushort wID)
        {
            switch (wID)
            {
                case 48013:
                case 48031:
                    return E_TransmiKind.UFO;
                case 48017:
                case 48033:
                    return E_TransmiKind.Submarine;
                case 48018:
                case 48034:
                case 48058:
                    return E_TransmiKind.LandingCraft;
                default:
                    return E_TransmiKind.None;
            }
        }

        /// <summary>
        /// The vehicle must sit in inventory slot 1 to 50. Missing durability uses the same formula
        /// as GetTrafficDurable. That missing amount plus Firing must exceed 500: for a level-10
        /// item, 36000 − 35800 = 200, plus Firing 400 gives 600, so the check passes.
        /// </summary>
        public static bool CanDoTransmi()
        {
            if (WL.InGamePlayer.Traffic != null && WL.InGamePlayer.Traffic.ThingIdx > 0 && WL.InGamePlayer.Traffic.ThingIdx <= 50)
            {
                int iMaxDurable = 1800 * (Mathf.CeilToInt(Mathf.Pow(DataMgrs.ItemData.GetLevel(WL.InGamePlayer.TrafficID), 1.3f))) - WL.InGamePlayer.Thing[WL.InGamePlayer.Traffic.ThingIdx].Durable;
                if (WL.InGamePlayer.Thing[WL.InGamePlayer.Traffic.ThingIdx].Firing + iMaxDurable <= 500)
                {
                    return false;
                }
                else
                {
                    return true;
                }

            }
            else
                return false;


        }
        public static bool IsInWaterScene()
		{
			if (DataMgrs.SceneData.GetLandType(WL.InGamePlayer.SceneNum) == E_LandType.InWater)
			    return true;

            return false;
        }

        /// <summary>
        /// Masks every banned word, and its traditional-character form, with one "*" per byte that
        /// GTransWordsFunc.ToBytes gives for the listed word. The masked text is returned trimmed.
        /// A string that is empty after trimming comes back unchanged, untrimmed.
        /// </summary>
        public static string SubChinaTalkStr(string Str)
        {
            //以字串為單位計算長短
            int iLength = 0;
            string strRet;

            System.Text.StringBuilder strTemp = new System.Text.StringBuilder();

            strRet = Str;
			Str = Str.Trim();

			if(string.IsNullOrEmpty(Str)) return strRet;

			for(int j = 0; j < gDirtyWords.Str_70006.Length; j++)
			{
				if(!string.IsNullOrEmpty(gDirtyWords.Str_70006[j]))
				{
					if(Str.Contains(gDirtyWords.Str_70006[j]))
					{
                        strTemp.Remove(0, strTemp.Length);
                        iLength = GTransWordsFunc.ToBytes(gDirtyWords.Str_70006[j]).Length;

                        for (int i = 0; i < iLength; i++)
                        {
                            strTemp.Append("*");
                        }

						Str = Str.Replace(gDirtyWords.Str_70006[j], strTemp.ToString());
					}

					if(Str.Contains(GBig5Fun.Instance.ToStringTraditional(gDirtyWords.Str_70006[j])))
                    {
                        strTemp.Remove(0, strTemp.Length);
                        iLength = GTransWordsFunc.ToBytes(gDirtyWords.Str_70006[j]).Length;

                        for (int i = 0; i < iLength; i++)
                        {
                            strTemp.Append("*");
                        }

						Str = Str.Replace(GBig5Fun.Instance.ToStringTraditional(gDirtyWords.Str_70006[j]), strTemp.ToString());
					}
				}
			}

            strRet = Str;
            return strRet;

        }

		public static void SetItemPic(UISprite ItemPic, ushort wItemID)
		{
			SetItemPic(ItemPic, wItemID, Vector3.one);
		}

		/// <summary>
		/// A positive Modeling ID is shown in place of the item's own ID, as in GetEquipShowID.
		/// </summary>
		public static void SetItemPic(UISprite ItemPic, CThing cthing, Vector3 v3Size)
		{
			if(cthing == null) return;
			if(ItemPic == null) return;

			ushort wIDx = cthing.ID;
			if(cthing.Modeling > 0) wIDx = cthing.Modeling;
			SetItemPic(ItemPic, wIDx, v3Size);
		}

		/// <summary>
		/// Looks up the item's small picture ID, fetches its atlas, names the sprite after that ID
		/// and sizes it. The scale is written only when it differs.
		/// </summary>
		public static void SetItemPic(UISprite ItemPic, ushort wItemID, Vector3 v3Size)
		{
			if(ItemPic == null) return;

			ushort wPicID = DataMgrs.ItemData.GetItemSmallPic(wItemID);

			ItemPic.atlas = WL.GameManager.AtlasManager.GetAtlas_Item(ItemPic, wPicID, null);
			ItemPic.spriteName = wPicID.ToString();
			ItemPic.MakePixelPerfect();

			if(ItemPic.transform.localScale != v3Size)
				ItemPic.transform.localScale = v3Size;
		}

		/// <summary>
		/// Recursion emits the higher bits first. 5 gives "10" followed by "1", which is "101".
		/// Both 0 and 1 end the recursion.
		/// </summary>
		private static string DECtoBIN_Trans10to2(byte Value)
		{
			string Result;
			if (Value == 1 || Value == 0)
				Result = string.Empty;
			else
				Result = DECtoBIN_Trans10to2((byte)(Value / 2));

			Result += (Value % 2).ToString();
			return Result;
		}
		/// <summary>
		/// Left-pads to 8 digits, so 5 becomes "00000101" and 0 becomes "00000000".
		/// </summary>
		public static string DECtoBIN(byte Value)
		{
			string Result = DECtoBIN_Trans10to2(Value);
			for(int i = Result.Length; i < 8; i++)
				Result = '0' + Result;
			return Result;
		}

		public static bool CheckIsSpringGround(int iSceneID)
		{
			if(gDataConst.C_ArySpringIdList.Contains((ushort)iSceneID))
				return true;
			return false;
		}

		public static string GetJobSpriteName(E_CareerType EJobType)
		{
			const string strImgName = @"Bg_";

			switch(EJobType)
			{
				case E_CareerType.Asn:
					return strImgName + "Asn";   //刺客
				case E_CareerType.Clergyman:
					return strImgName + "Clergyman";   //教士
				case E_CareerType.Knight:
					return strImgName + "Knight";   //騎士
				case E_CareerType.Prophet:
					return strImgName + "Prophet";   //聖導
				case E_CareerType.Sage:
					return strImgName + "Sage";   // 賢師
				case E_CareerType.Samurai:
					return strImgName + "Samurai";   //劍聖
				default:
					return string.Empty;
			}
		}

		public static string GetJobSpriteName2(E_CareerType EJobType)
		{
			const string strImgName = @"Icon_{0}_2";

			switch(EJobType)
			{
				case E_CareerType.Asn:
					return string.Format(strImgName, "Asn");   //刺客
				case E_CareerType.Clergyman:
					return string.Format(strImgName, "Clergyman");   //教士
				case E_CareerType.Knight:
					return string.Format(strImgName, "Knight");   //騎士
				case E_CareerType.Prophet:
					return string.Format(strImgName, "Prophet");   //聖導
				case E_CareerType.Sage:
					return string.Format(strImgName, "Sage");   // 賢師
				case E_CareerType.Samurai:
					return string.Format(strImgName, "Samurai");   //劍聖
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Puts five fixed items on the role, in order: head, body, left hand, right hand and
		/// weapon. Careers not listed get nothing.
		/// </summary>
		public static void SetCareerEquip(byte Sex, CRoleAction Role, E_CareerType E_type)
		{
			switch(E_type)
			{
				case E_CareerType.Asn:				//刺客
					Role.SetEquip(Sex, 22198);		//頭
					Role.SetEquip(Sex, 21190);		//身體
					Role.SetEquip(Sex, 23144);		//左手
					Role.SetEquip(Sex, 24152);		//右手
					Role.SetEquip(Sex, 10069);		//武器
					break;
				case E_CareerType.Samurai:			//劍聖
					Role.SetEquip(Sex, 22199);		//頭
					Role.SetEquip(Sex, 21191);		//身體
					Role.SetEquip(Sex, 23145);		//左手
					Role.SetEquip(Sex, 24153);		//右手
					Role.SetEquip(Sex, 10047);		//武器
					break;
				case E_CareerType.Knight:			//騎士
					Role.SetEquip(Sex, 22200);		//頭
					Role.SetEquip(Sex, 21192);		//身體
					Role.SetEquip(Sex, 23146);		//左手
					Role.SetEquip(Sex, 24154);		//右手
					Role.SetEquip(Sex, 12063);		//武器
					break;
				case E_CareerType.Sage:				// 賢師
					Role.SetEquip(Sex, 22201);		//頭
					Role.SetEquip(Sex, 21193);		//身體
					Role.SetEquip(Sex, 23147);		//左手
					Role.SetEquip(Sex, 24155);		//右手
					Role.SetEquip(Sex, 14061);		//武器
					break;
				case E_CareerType.Clergyman:		//教士
					Role.SetEquip(Sex, 22202);		//頭
					Role.SetEquip(Sex, 21194);		//身體
					Role.SetEquip(Sex, 23148);		//左手
					Role.SetEquip(Sex, 24156);		//右手
					Role.SetEquip(Sex, 14062);		//武器
					break;
				case E_CareerType.Prophet:			//聖導
					Role.SetEquip(Sex, 22203);		//頭
					Role.SetEquip(Sex, 21195);		//身體
					Role.SetEquip(Sex, 23149);		//左手
					Role.SetEquip(Sex, 24157);		//右手
					Role.SetEquip(Sex, 14105);		//武器
					break;
			}
		}

		/// <summary>
		/// Level g costs g+1 points, so the levels reached are the largest g with g(g+1)/2 ≤ the
		/// value. 7 subtracts 1, 2 and 3, leaving 1, and the next step needs 4, so the result is 3.
		/// </summary>
		public static int GetEnhanceLevel(ushort wEnhanceLv)
		{
			int igLv = 0;
			int iTemp = wEnhanceLv;

			while (iTemp > 0)
			{
				iTemp -= igLv + 1;
				if (iTemp < 0)
					break;
				igLv += 1;
			}

			return igLv;
		}

		/// <summary>
		/// Returns the points left over after the whole levels counted by GetEnhanceLevel. 7 leaves
		/// 1, and 6 leaves 0.
		/// </summary>
		public static int GetCurrentLevelEnhahceLv(ushort wEnhanceLv)
		{
			int gLvNum = 0;
			int iTemp = wEnhanceLv;

			while (iTemp > 0)
			{
				if (iTemp < gLvNum + 1)
					break;
				iTemp -= gLvNum + 1;
				gLvNum += 1;
			}

			return iTemp;
		}

		/// <summary>
		/// Returns true, meaning teleport is blocked, at the first failing check and shows that
		/// check's short message. A missing player blocks silently. False is returned only when
		/// every check passes.
		/// </summary>
		public static bool IsForbidTrans()
		{
			bool bRet = true;

			Cplayer player = WL.InGamePlayer;
			if (player == null)
			{
				return bRet;
			}

			if ((int)player.War_Style != (int)E_WarType.War_None)
			{
                AC_shortMsgForm.showMsg("战斗中无法使用", 2);
				return bRet;
			}

			if (IsSpecTransRestrainScene(player.SceneNum))
			{
				AC_shortMsgForm.showMsg("此处无法传送", 2);
				return bRet;
			}

			if (WL.GameManager.EventManage.DoingEvent)
			{
				AC_shortMsgForm.showMsg("执行事件中，无法传送", 2);
				return bRet;
			}

			if (player.isStallUtensil || player.isVender || player.isStallPet)
			{
				AC_shortMsgForm.showMsg("摆摊中，无法传送", 2);
				return bRet;
			}

			if ((byte)player.isTrafficTool != 0)
			{
				AC_shortMsgForm.showMsg("交通工具使用中，无法传送", 2);
				return bRet;
			}

			if (player.isDoFishing)
			{
				AC_shortMsgForm.showMsg("钓鱼中，无法传送", 2);
				return bRet;
			}

			if (player.isAutoGather)
			{
				AC_shortMsgForm.showMsg("自动采集中，无法传送", 2);
				return bRet;
			}

			bRet = false;
			return bRet;
		}

    }
}
