/*
 * Drives a two-tab group window: one tab lists the local player's team partners, the other lists
 * the follow NPCs held in the player's NPC slots. OnCreateDo resolves every widget by child name
 * once and wires button, toggle and input callbacks, several of them bound by method name as
 * strings. The refresh methods read the live player, team and NPC state into those widgets, and
 * the click handlers check the player's state before sending requests through
 * WL.GameManager.FConnect. Head-icon atlases duplicated for recolouring are collected in
 * CloneAtlasList and destroyed whenever the form hides.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game;
using Game.Const;
using Game.Data;
using static Game.Data.DataMgrs;
using Game.Type;
using Game.Type.Role;
using Game.Connect;
using Game.Utility;
using Game.Logic;
using static Game.Logic.UIHandle;

/// <summary>
/// Per-slot widget arrays leave index 0 unused: team rows use 1..3 and follow NPC rows use
/// 1..C_MAX_FOLLOW_NPC_NUM, which matches the indexing of Cplayer.Npc.
/// </summary>
public class CUI_GroupForm : CBaseForm
{
	#region 常數
	/// <summary>
	/// Formats a 1-based slot number into a child panel name; for example slot 2 gives
	/// "FNpc_CtrlState_2".
	/// </summary>
	private const string C_OneFNpcCtrlPnlNameFmt = "FNpc_CtrlState_{0:D}";
	#endregion

	#region 變數
	/// <summary>
	/// Slot index of the NPC awaiting the leave confirmation; set in OnLeaveBtnTagUp before the
	/// dialog opens and read and reset to 0 by OkAssignLeaveProc.
	/// </summary>
	private byte FHandlingNpcIdx;

	#region 玩家小隊

	//頁籤
	private UIToggle m_Toggle_FNpc;
	/// <summary>
	/// Tab toggles; their onChange handlers switch which of the two panels is active.
	/// </summary>
	private UIToggle m_Toggle_PlayerTeam;
	//頁籤底下的面板
	private GameObject m_Panel_PlayerTeam;
	//玩家小隊面板相關
	private UIGrid mTeamGrid;
	/// <summary>
	/// Team row panels and their child widgets, filled for indices 1..3 in OnCreateGet_FNpc; index
	/// 0 stays null.
	/// </summary>
	private UIPanel[] mCtrlPlayersPnl = new UIPanel[4];
	private UISprite[] m_PlayersFace = new UISprite[4];
	private UIButton[] m_Btn_AssingLeader = new UIButton[4];
	private UIButton[] m_Btn_BanMember = new UIButton[4];
	private UIButton m_Btn_LeavTeam;
	private UIButton m_Btn_Dismiss;
	private UISprite[] m_PlayersElmPic = new UISprite[4];
	private UISprite[] m_PlayersJobPic = new UISprite[4];
	private UILabel[] m_PlayersName = new UILabel[4];
	private UILabel[] m_PlayersLv = new UILabel[4];
	private UISprite[] m_PlayersHpBar = new UISprite[4];
	private UISprite[] m_PlayersSpBar = new UISprite[4];
	/// <summary>
	/// Maps a shown player's ID to the team row index displaying them, so RefreshPlayerInfo can
	/// update one row without rebuilding the list; rebuilt on every RefreshTeam.
	/// </summary>
	private Dictionary<int, int> m_PIDToShowIdx = new Dictionary<int, int>();
	#endregion

	#region 追隨NPC
	private GameObject m_Panel_FNpc;

	//每個寵物所相關的控制區
	private UIGrid mStatusGrid;
	/// <summary>
	/// Atlas GameObjects created by duplication or head-pic setup, destroyed when the form hides.
	/// </summary>
	private List<GameObject> m_CloneAtlasList = new List<GameObject>();

	/// <summary>
	/// Name input currently in edit mode, or null; lets a new edit or a hide commit the pending one
	/// first.
	/// </summary>
	private UIInput m_LastSelectInput = null;

	/// <summary>
	/// Follow NPC row widgets indexed by slot number, sized one larger than the slot count so slot
	/// C_MAX_FOLLOW_NPC_NUM is a valid index.
	/// </summary>
	private UIPanel[] mCtrlPnl = new UIPanel[COb.C_MAX_FOLLOW_NPC_NUM + 1];
	/// <summary>
	/// Per-slot sub-panel holding the fight, rest and ride buttons; SwitchSubPanel keeps at most
	/// one visible.
	/// </summary>
	private UISprite[] mModifyUI = new UISprite[COb.C_MAX_FOLLOW_NPC_NUM + 1];
	private UIButton[] mBtnChg = new UIButton[COb.C_MAX_FOLLOW_NPC_NUM + 1];
	private UISprite[] mElmPic = new UISprite[COb.C_MAX_FOLLOW_NPC_NUM + 1];
	private UISlider[] mHPBar = new UISlider[COb.C_MAX_FOLLOW_NPC_NUM + 1];
	private UISlider[] mSPBar = new UISlider[COb.C_MAX_FOLLOW_NPC_NUM + 1];
	private UILabel[] mLvLab = new UILabel[COb.C_MAX_FOLLOW_NPC_NUM + 1];
	private UILabel[] mNameLab = new UILabel[COb.C_MAX_FOLLOW_NPC_NUM + 1];
	private UISprite[] mHeadPic = new UISprite[COb.C_MAX_FOLLOW_NPC_NUM + 1];
	#endregion
	#endregion

	#region 方法

	public List<GameObject> CloneAtlasList { get { return m_CloneAtlasList; } }

	public override string MyObjName { get { return "Form_Group"; } }

	/// <summary>
	/// Widget lookup needs the instantiated view, so nothing is wired while m_oShow is null.
	/// </summary>
	public override void OnCreateDo()
	{
		if (m_oShow == null) return;
		OnCreateGet_FNpc();
	}

	public override void OnShowStateChange()
	{
		RefreshNpcAbout();
	}

	/// <summary>
	/// Only the visible tab is updated: the NPC grid is just repositioned, while the team list is
	/// fully rebuilt because partners may have changed while hidden.
	/// </summary>
	public override void Appear()
	{
		base.Appear();

		if (mStatusGrid != null && m_Panel_FNpc.activeSelf)
		{
			mStatusGrid.Reposition();
		}

		if (mTeamGrid != null && m_Panel_PlayerTeam.activeSelf)
		{
			RefreshTeam();
		}
	}


	/// <summary>
	/// Destroys each cloned atlas before hiding, so recoloured head pictures are rebuilt from fresh
	/// duplicates on the next refresh.
	/// </summary>
	public override void Disappear()
	{
		for (int i = 0; i < CloneAtlasList.Count; i++)
		{
			if (CloneAtlasList[i] != null)
				g_Func.DestroyAndGC(CloneAtlasList[i]);
		}

		base.Disappear();
	}

	/// <summary>
	/// Shared show/hide toggle: on show it updates the active tab like Appear, on hide it destroys
	/// cloned atlases; in both cases an unfinished name edit is committed.
	/// </summary>
	public override void TriggerAppear()
	{
		base.TriggerAppear();

		if (Visible)
		{
			if (mStatusGrid != null && m_Panel_FNpc.activeSelf)
			{
				mStatusGrid.Reposition();
			}

			if (mTeamGrid != null && m_Panel_PlayerTeam.activeSelf)
			{
				RefreshTeam();
			}
		}
		else
		{
			for (int i = 0; i < CloneAtlasList.Count; i++)
			{
				if (CloneAtlasList[i] != null)
					g_Func.DestroyAndGC(CloneAtlasList[i]);
			}
		}

		if (m_LastSelectInput != null)
		{
			OnTagSubmitName(m_LastSelectInput);
		}
	}

	/// <summary>
	/// Replaces every click handler of the button with one call to the named method, passing the
	/// button itself so the handler can read its tag to find the NPC slot. The method is found by
	/// name, so renaming a handler breaks the binding silently.
	/// </summary>
	private void Sub_DoAssignTagBtnFunc(UIButton cTarBtn, string strFuncName)
	{
		if (cTarBtn == null)
		{
			return;
		}

		EventDelegate tmpOne = new EventDelegate(this, strFuncName);
		tmpOne.parameters[0] = new EventDelegate.Parameter(cTarBtn, "UIButton");

		cTarBtn.onClick.Clear();
		cTarBtn.onClick.Add(tmpOne);
	}

	/// <summary>
	/// Resolves all widgets by child name; any missing child leaves its field null, and most later
	/// uses check for that.
	/// </summary>
	private void OnCreateGet_FNpc()
	{
		Transform tmpTrans;
		UIButton tmpBtn = null;

		tmpTrans = m_oShow.transform.FindChild("Btn_Close");
		if (tmpTrans != null)
		{
			tmpBtn = tmpTrans.GetComponent<UIButton>();
			if (tmpBtn != null)
			{
				tmpBtn.onClick.Clear();
				// Both close buttons route to Disappear so the cloned atlas cleanup always runs.
				tmpBtn.onClick.Add(new EventDelegate(this, "Disappear"));
			}
		}

		tmpTrans = m_oShow.transform.FindChild("Btn_Close_X");
		if (tmpTrans != null)
		{
			tmpBtn = tmpTrans.GetComponent<UIButton>();
			if (tmpBtn != null)
			{
				tmpBtn.onClick.Clear();
				tmpBtn.onClick.Add(new EventDelegate(this, "Disappear"));
			}
		}


		tmpTrans = m_oShow.transform.FindChild("Buttons");
		if (tmpTrans != null)
		{
			GameObject goButtonsMap = tmpTrans.gameObject;

			tmpTrans = goButtonsMap.transform.FindChild("PlayerGroup_1");
			if (tmpTrans != null)
			{
				m_Toggle_PlayerTeam = tmpTrans.gameObject.GetComponent<UIToggle>();
				if (m_Toggle_PlayerTeam != null)
				{
					m_Toggle_PlayerTeam.onChange.Add(new EventDelegate(this, "OnClickTeam"));
				}
			}

			tmpTrans = goButtonsMap.transform.FindChild("NPCGroup_1");
			if (tmpTrans != null)
			{
				m_Toggle_FNpc = tmpTrans.gameObject.GetComponent<UIToggle>();
				if (m_Toggle_FNpc != null)
				{
					m_Toggle_FNpc.onChange.Add(new EventDelegate(this, "OnClickFNpcTeam"));
				}
			}
		}

		tmpTrans = m_oShow.transform.FindChild("Panel_Players");
		if (tmpTrans != null)
		{
			m_Panel_PlayerTeam = tmpTrans.gameObject;
			if (m_Panel_PlayerTeam != null)
			{
				tmpTrans = m_Panel_PlayerTeam.transform.FindChild("Btn_Disband");
				if (tmpTrans != null)
				{
					m_Btn_Dismiss = tmpTrans.gameObject.GetComponent<UIButton>();
					if (m_Btn_Dismiss != null)
					{
						// Disband and leave buttons share LeaveTeam; RefreshTeamBtn shows only the
						// one that fits the player's team role.
						m_Btn_Dismiss.onClick.Add(new EventDelegate(this, "LeaveTeam"));
					}
				}

				tmpTrans = m_Panel_PlayerTeam.transform.FindChild("Btn_Leave");
				if (tmpTrans != null)
				{
					m_Btn_LeavTeam = tmpTrans.gameObject.GetComponent<UIButton>();
					if (m_Btn_LeavTeam != null)
					{
						m_Btn_LeavTeam.onClick.Add(new EventDelegate(this, "LeaveTeam"));
					}
				}

				tmpTrans = m_Panel_PlayerTeam.transform.FindChild("Grid_PlayerGroup");
				if (tmpTrans != null)
				{
					mTeamGrid = tmpTrans.gameObject.GetComponent<UIGrid>();
					if (mTeamGrid != null)
					{
						// Team rows are named with a 1-based suffix that matches the array index.
						for (int i = 1; i <= 3; i++)
						{
							tmpTrans = mTeamGrid.transform.FindChild("Player_CtrlState_" + i);
							if (tmpTrans != null)
							{
								mCtrlPlayersPnl[i] = tmpTrans.GetComponent<UIPanel>();
								if (mCtrlPlayersPnl[i] != null)
								{
									tmpTrans = mCtrlPlayersPnl[i].transform.FindChild("Playe_Pic");
									if (tmpTrans != null)
									{
										m_PlayersFace[i] = tmpTrans.GetComponent<UISprite>();
									}

									tmpTrans = mCtrlPlayersPnl[i].transform.FindChild("Btn_Leader");
									if (tmpTrans != null)
									{
										m_Btn_AssingLeader[i] = tmpTrans.GetComponent<UIButton>();
										if (m_Btn_AssingLeader[i] != null)
										{
											// Copies the loop variable so each lambda keeps its
											// own row number instead of the final value of i.
											int idx = i;
											EventDelegate.Set(m_Btn_AssingLeader[i].onClick, () =>
											{
												AskAssignNewLeader(idx);
											});
										}
									}

									tmpTrans = mCtrlPlayersPnl[i].transform.FindChild("Btn_AssugnLeave");
									if (tmpTrans != null)
									{
										m_Btn_BanMember[i] = tmpTrans.GetComponent<UIButton>();
										if (m_Btn_BanMember[i] != null)
										{
											int idx = i;
											EventDelegate.Set(m_Btn_BanMember[i].onClick, () =>
											{
												BanMember(idx);
											});
										}
									}

									tmpTrans = mCtrlPlayersPnl[i].transform.FindChild("Player_Attributes");
									if (tmpTrans != null)
									{
										m_PlayersElmPic[i] = tmpTrans.GetComponent<UISprite>();
									}

									tmpTrans = mCtrlPlayersPnl[i].transform.FindChild("Player_Job");
									if (tmpTrans != null)
									{
										m_PlayersJobPic[i] = tmpTrans.GetComponent<UISprite>();
									}

									tmpTrans = mCtrlPlayersPnl[i].transform.FindChild("Player_Name");
									if (tmpTrans != null)
									{
										m_PlayersName[i] = tmpTrans.GetComponent<UILabel>();
									}

									tmpTrans = mCtrlPlayersPnl[i].transform.FindChild("Player_Lv");
									if (tmpTrans != null)
									{
										m_PlayersLv[i] = tmpTrans.GetComponent<UILabel>();
									}

									tmpTrans = mCtrlPlayersPnl[i].transform.FindChild("HP&SP");
									if (tmpTrans != null)
									{
										GameObject goMap = tmpTrans.gameObject;
										tmpTrans = goMap.transform.FindChild("HP_BAR");
										if (tmpTrans != null)
										{
											m_PlayersHpBar[i] = tmpTrans.GetComponent<UISprite>();
										}
										tmpTrans = goMap.transform.FindChild("SP_BAR");
										if (tmpTrans != null)
										{
											m_PlayersSpBar[i] = tmpTrans.GetComponent<UISprite>();
										}
									}
								}

								// Rows start hidden; RefreshTeam activates only rows that get a
								// partner.
								g_Func.SetGOActive(mCtrlPlayersPnl[i], false);
							}
						}
					}
				}
			}

			RefreshTeam();
		}

		tmpTrans = m_oShow.transform.FindChild("Panel_NPC");
		if (tmpTrans != null)
		{
			m_Panel_FNpc = tmpTrans.gameObject;
		}

		if (m_oShow != null)
		{
			// Looks up the grid from the form root rather than from the NPC panel.
			mStatusGrid = g_Func.GetChildComponent<UIGrid>(m_oShow, "Grid_Status");

			if (mStatusGrid != null)
			{
				for (int i = 1; i <= COb.C_MAX_FOLLOW_NPC_NUM; i++)
				{
					mCtrlPnl[i] = g_Func.GetChildComponent<UIPanel>(mStatusGrid.gameObject, string.Format(C_OneFNpcCtrlPnlNameFmt, i));
					if (mCtrlPnl[i] != null)
					{
						EventDelegate tmpOne;

						tmpBtn = g_Func.GetChildComponent<UIButton>(mCtrlPnl[i].gameObject, "Btn_AssignLeave");
						// Handler methods on these buttons find their NPC through the button's
						// tag, so each button's tag must hold its slot number as text.
						Sub_DoAssignTagBtnFunc(tmpBtn, "OnLeaveBtnTagUp");

						mModifyUI[i] = g_Func.GetChildComponent<UISprite>(mCtrlPnl[i].gameObject, "PetStatus");
						if (mModifyUI[i] != null)
						{
							UIButton tmpChange = g_Func.GetChildComponent<UIButton>(mModifyUI[i].gameObject, "Btn_AssignFight");
							Sub_DoAssignTagBtnFunc(tmpChange, "OnAssignFightBtnTagUp");

							tmpChange = g_Func.GetChildComponent<UIButton>(mModifyUI[i].gameObject, "Btn_AssignRest");
							Sub_DoAssignTagBtnFunc(tmpChange, "OnAssignRestBtnTagUp");

							tmpChange = g_Func.GetChildComponent<UIButton>(mModifyUI[i].gameObject, "Btn_AssignRide");
							Sub_DoAssignTagBtnFunc(tmpChange, "OnAssignRideBtnTagUp");

							// Sub-panel starts closed; the modify button toggles it through
							// SwitchSubPanel.
							g_Func.SetGOActive(mModifyUI[i], false);
						}


						mBtnChg[i] = g_Func.GetChildComponent<UIButton>(mCtrlPnl[i].gameObject, "Btn_ModifyState");
						Sub_DoAssignTagBtnFunc(mBtnChg[i], "OnClickModifyTagUp");

						mHeadPic[i] = g_Func.GetChildComponent<UISprite>(mCtrlPnl[i].gameObject, "_HeadPic");
						mElmPic[i] = g_Func.GetChildComponent<UISprite>(mCtrlPnl[i].gameObject, "_Element");
						mLvLab[i] = g_Func.GetChildComponent<UILabel>(mCtrlPnl[i].gameObject, "_LV");
						if (mLvLab[i] != null)
						{
							// Placeholder level shown until RefreshNpcAbout writes the real value.
							mLvLab[i].text = "1";
						}
						mHPBar[i] = g_Func.GetChildComponent<UISlider>(mCtrlPnl[i].gameObject, "_HP");
						mSPBar[i] = g_Func.GetChildComponent<UISlider>(mCtrlPnl[i].gameObject, "_SP");
						mNameLab[i] = g_Func.GetChildComponent<UILabel>(mCtrlPnl[i].gameObject, "_NpcName");
						if (mNameLab[i] != null)
						{
							UIEventTrigger tmpUIEventTrig = mNameLab[i].gameObject.GetComponent<UIEventTrigger>();
							UIInput tmpInput = mNameLab[i].gameObject.GetComponent<UIInput>();

							// Name editing needs both components: the trigger starts an edit, the
							// input's submit commits it.
							if (tmpInput != null && tmpUIEventTrig != null)
							{
								//做好Input編輯時的底圖控制
								tmpTrans = tmpInput.transform.FindChild("EditorBG");
								g_Func.SetGOActive(tmpTrans, false);

								//註冊OnClick
								tmpUIEventTrig.onClick.Clear();
								tmpOne = new EventDelegate(this, "OnTagStartChangeName");
								tmpOne.parameters[0] = new EventDelegate.Parameter(tmpUIEventTrig, "UIEventTrigger");
								tmpUIEventTrig.onClick.Add(tmpOne);

								//註冊OnSubmit
								tmpInput.onSubmit.Clear();
								tmpOne = new EventDelegate(this, "OnTagSubmitName");
								tmpOne.parameters[0] = new EventDelegate.Parameter(tmpInput, "UIInput");
								tmpInput.onSubmit.Add(tmpOne);

								// Input stays disabled until OnTagStartChangeName enables it, so
								// the label is not editable by default.
								tmpInput.enabled = false;
							}
						}

						g_Func.SetGOActive(mCtrlPnl[i], false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Reads the slot number from the component's GameObject tag; a tag such as "3" gives 3, and
	/// any tag that is not a byte string gives 0, which callers treat as invalid.
	/// </summary>
	private byte DoTagGetIdx(MonoBehaviour cMono)
	{
		byte byRes = 0;
		if (!byte.TryParse(cMono.tag, out byRes))
		{
			return 0;
		}
		return byRes;
	}

	/// <summary>
	/// Resolves the follow NPC for a tagged widget, returning null when the game, player or slot is
	/// unavailable or the tag is outside 1..C_MAX_FOLLOW_NPC_NUM.
	/// </summary>
	private CFollowNpc DoTagGetFNpc(MonoBehaviour cMono)
	{
		if (WL.GameManager == null)
		{
			return null;
		}
		if (!WL.GameManager.InGame)
		{
			return null;
		}
		if (WL.GameManager.HumManage == null)
		{
			return null;
		}

		Cplayer tmpPlayer = WL.GameManager.HumManage.GetInGamePlayer();
		if (tmpPlayer == null)
		{
			return null;
		}
		byte byIdx = DoTagGetIdx(cMono);
		if (byIdx <= 0 || byIdx > (byte)COb.C_MAX_FOLLOW_NPC_NUM)
		{
			return null;
		}
		return tmpPlayer.Npc[byIdx];
	}

	/// <summary>
	/// Runs a chain of refusals first: combat, any busy extra state (housework, express, searching,
	/// selling, riding), then equipped items; only then does it open the confirm dialog.
	/// </summary>
	private void OnLeaveBtnTagUp(UIButton cBtn)
	{
		if (WL.IsFighting)
		{
			AC_shortMsgForm.showMsg("战斗中不可以放逐宠物", 2f);
			return;
		}

		CFollowNpc tmpTar = DoTagGetFNpc(cBtn);

		if (tmpTar == null)
		{
			return;
		}

		if (tmpTar.ExtraState == E_ExtraPetState.HouseWork)
		{
			AC_shortMsgForm.showMsg("制作物品中，不可驱逐！", 2f);
			return;
		}

		if (tmpTar.ExtraState == E_ExtraPetState.Express)
		{
			AC_shortMsgForm.showMsg("快递中的宠物，无法驱逐", 2f);
			return;
		}

		if (tmpTar.ExtraState == E_ExtraPetState.SearchItem)
		{
			AC_shortMsgForm.showMsg("找寻物品中的宠物，不可驱逐", 2f);
			return;
		}

		if (tmpTar.ExtraState == E_ExtraPetState.BeSelling)
		{
			AC_shortMsgForm.showMsg("贩售中的宠物，无法驱逐", 2f);
			return;
		}

		if (tmpTar.ExtraState == E_ExtraPetState.BeRiding)
		{
			AC_shortMsgForm.showMsg("骑乘时不可放逐!", 2f);
			return;
		}

		int tmpCount = 0;
		// Counts equipment in slots 1..6 that either has AssignId 0 or is an equip bag; any such
		// item blocks the leave until it is removed.
		for (int i = 1; i <= 6; i++)
		{
			if (tmpTar.Equips[i] != null && tmpTar.Equips[i].ID > 0)
			{
				if (ItemData.GetOneItem(tmpTar.Equips[i].ID).AssignId == 0 ||
					ItemData.IsEquipBag(tmpTar.Equips[i].ID))
				{
					tmpCount += 1;
				}
			}
		}

		if (tmpCount > 0)
		{
			AC_shortMsgForm.showMsg("请卸下" + tmpTar.Name + "的装备, 再执行驱逐", 2f);
			return;
		}
		// Saves the slot index because the confirm callback receives no arguments.
		FHandlingNpcIdx = tmpTar.Index;
		string fdMsg = "确定要放逐" + tmpTar.Name + "?";

		// Mercenary NPCs get a different confirmation text.
		if (NpcData.IsMercenary(tmpTar.ID) > 0)
		{
			fdMsg = "确定要放逐#R你所雇用的佣兵角色/#R" + tmpTar.Name + "?";
		}

		Se_TalkMsgFormPlus.SetTalkingHuman(tmpTar, true);
		Se_TalkMsgFormPlus.showMsg(OkAssignLeaveProc, g_Func.Nothing, fdMsg);
	}

	/// <summary>
	/// Confirmation callback; combat is checked again because the fight state may have changed
	/// while the dialog was open.
	/// </summary>
	private void OkAssignLeaveProc()
	{
		if (WL.IsFighting)
		{
			AC_shortMsgForm.showMsg("战斗中不可以放逐宠物", 2f);
			return;
		}

		Cplayer tmpPlayer = WL.GameManager.HumManage.GetInGamePlayer();
		// Only the current fighter needs the cooperative fight check before leaving.
		if (tmpPlayer != null && tmpPlayer.GoFightNpc != null && tmpPlayer.GoFightNpc.Index == FHandlingNpcIdx)
		{
			if (WL.GameManager != null && WL.GameManager.CooperateFightManager != null)
			{
				if (!WL.GameManager.CooperateFightManager.CheckCanChangePet(true))
				{
					return;
				}
			}
		}

		// Sends the leave request with the saved slot index, then clears it.
		WL.GameManager.FConnect.SedMessage((byte)COb.CLIENT_PACKAGE.CS_HANDLE_FOLLOW_NPC,
												   (byte)COb.CS_HANDLE_FOLLOW_NPC_2.Assign_Leave,
												   CBaseConnect.ByteToChar(FHandlingNpcIdx));
		FHandlingNpcIdx = 0;
	}

	/// <summary>
	/// Makes the NPC the player's fighter and returns true once the request is sent; returns false
	/// without sending for a missing or empty NPC, an NPC already fighting, a stalling player, a
	/// combat that is not in the attack-setting phase, low faith in restricted cases, or a refused
	/// cooperative check.
	/// </summary>
	public bool DoSetNpcGoFight(CFollowNpc cNpc)
	{
		if (cNpc == null)
		{
			return false;
		}
		if (cNpc.ID <= 0)
		{
			return false;
		}
		if (WL.IsFighting && CFightUI.Instance != null && CFightUI.Instance.IsSettingPlayerAtk == false)
		{
			return false;
		}

		Cplayer tmpPlayer = WL.GameManager.HumManage.GetInGamePlayer();
		if (cNpc == tmpPlayer.GoFightNpc)
		{
			return false;
		}
		if ((tmpPlayer.isVender) || (tmpPlayer.isStallPet) || (tmpPlayer.isStallUtensil))
		{
			return false;
		}
		// Faith below 40 only blocks in a castle war scene, or outside one when the mission bit
		// for MARK_50017 is set or the current war type is in C_FWS_PKs.
		if (cNpc.Faith < 40)
		{
			if (CCastleManage.IsInWarScene() == true)
			{
				AC_shortMsgForm.showMsg("宠物友好度低于40，无法出战", 2f);
				return false;
			}
			else
			{
				if (WL.GameManager.HumManage.DetectBitMission(MarkData.FindOne((ushort)MarkID.MARK_50017).BitID) == 1
					|| gGameSysConst.C_FWS_PKs.Contains(CFightManager.FFWarType))
				{
					AC_shortMsgForm.showMsg("宠物友好度低于40无法出赛", 2f);
					return false;
				}
			}
		}

		if (WL.GameManager != null && WL.GameManager.CooperateFightManager != null)
		{
			if (!WL.GameManager.CooperateFightManager.CheckCanChangePet(true))
			{
				return false;
			}
		}

		WL.GameManager.FConnect.SedMessage((byte)COb.CLIENT_PACKAGE.CS_FIGHTING, (byte)COb.CS_FIGHT_3.Packet_ChangeFighter,
												   CBaseConnect.IntToChar(cNpc.ID));
		// If the NPC is currently the player's mount, also sends Assign_TakeRide with its slot
		// index followed by its ID.
		if (cNpc.CurrRidingMaster != null && cNpc.CurrRidingMaster == tmpPlayer)
		{
			WL.GameManager.FConnect.SedMessage((byte)COb.CLIENT_PACKAGE.CS_HANDLE_FOLLOW_NPC,
													   (byte)COb.CS_HANDLE_FOLLOW_NPC_2.Assign_TakeRide,
													   (string)(CBaseConnect.ByteToChar(cNpc.Index) + CBaseConnect.IntToChar(cNpc.ID)));
		}

		if (CFightUI.Instance != null)
		{
			CFightUI.Instance.SendChangeFighter();
		}

		return true;
	}

	/// <summary>
	/// Refuses status changes while the owner sits on one of two specific utensils at home; any
	/// other case returns true.
	/// </summary>
	private bool CheckCanChangePetStatus()
	{
		bool bCanDo = true;
		int tmpItemIdx = 0;

		if (CUtensilManage.Instance.isOwner() && WL.InGamePlayer.SitHomeIdx > 0)
		{
			tmpItemIdx = CUtensilManage.Instance.FindUtensilIdx(WL.InGamePlayer.SitHomeIdx);
			if (CUtensilManage.Instance.UtensilAry[tmpItemIdx].ID == 39100 ||
				CUtensilManage.Instance.UtensilAry[tmpItemIdx].ID == 39105)
			{
				AC_shortMsgForm.showMsg("目前正在训练中，不可置换宠物", 2f);
				bCanDo = false;
			}
		}

		return bCanDo;
	}

	/// <summary>
	/// A refused status change closes the whole form rather than just the sub-panel.
	/// </summary>
	private void OnAssignFightBtnTagUp(UIButton cBtn)
	{
		if (!CheckCanChangePetStatus())
		{
			Disappear();
			return;
		}

		// Closes every sub-panel before acting; the form closes only after a successful fight
		// request.
		SwitchSubPanel(0);
		CFollowNpc tmpTar = DoTagGetFNpc(cBtn);
		
		if (!DoSetNpcGoFight(tmpTar))
		{
			return;
		}
		Disappear();
	}

	/// <summary>
	/// Cancels the fighter if this NPC is fighting and sends Assign_TakeRide if it is the horse; an
	/// NPC in neither role gets no request.
	/// </summary>
	private void OnAssignRestBtnTagUp(UIButton cBtn)
	{
		if (!CheckCanChangePetStatus())
		{
			Disappear();
			return;
		}

		SwitchSubPanel(0);
		CFollowNpc tmpTar = DoTagGetFNpc(cBtn);
		if (tmpTar == null)
		{
			return;
		}
		Cplayer tmpPlayer = WL.GameManager.HumManage.GetInGamePlayer();
		if ((tmpPlayer.isVender) || (tmpPlayer.isStallPet) || (tmpPlayer.isStallUtensil))
		{
			return;
		}

		if (tmpPlayer.GoFightNpc == tmpTar)
		{
			if (WL.GameManager != null && WL.GameManager.CooperateFightManager != null)
			{
				if (!WL.GameManager.CooperateFightManager.CheckCanChangePet(true))
				{
					return;
				}
			}
		}

		// The cooperative check above returns early, so reaching here means the fighter may be
		// cancelled.
		if (tmpPlayer.GoFightNpc == tmpTar)
		{
			WL.GameManager.FConnect.SedMessage((byte)COb.CLIENT_PACKAGE.CS_FIGHTING, (byte)COb.CS_FIGHT_3.Packet_CancelFighter,
													   string.Empty);
			if (CFightUI.Instance != null)
			{
				CFightUI.Instance.ChangeMember();
			}
		}

		if (tmpPlayer.FHorse == tmpTar)
		{
			WL.GameManager.FConnect.SedMessage((byte)COb.CLIENT_PACKAGE.CS_HANDLE_FOLLOW_NPC,
													   (byte)COb.CS_HANDLE_FOLLOW_NPC_2.Assign_TakeRide,
													   (string)(CBaseConnect.ByteToChar(tmpTar.Index) + CBaseConnect.IntToChar(tmpTar.ID)));
		}
	}

	/// <summary>
	/// Rejects riding during fishing, auto gathering, transformation, non-guest combat, vehicle
	/// use, bathing or stalling, each with its own message.
	/// </summary>
	private void OnAssignRideBtnTagUp(UIButton cBtn)
	{
		if (!CheckCanChangePetStatus())
		{
			Disappear();
			return;
		}

		SwitchSubPanel(0);
		CFollowNpc tmpTar = DoTagGetFNpc(cBtn);

		if (tmpTar == null)
		{
			return;
		}

		Cplayer tmpPlayer = WL.GameManager.HumManage.GetInGamePlayer();
		if (tmpPlayer.isDoFishing)
		{
			AC_shortMsgForm.showMsg("正在钓鱼中，取消动作", 2f);
			return;
		}

		if (tmpPlayer.isAutoGather)
		{
			AC_shortMsgForm.showMsg("自动采集中，取消动作", 2f);
			return;
		}

		if (tmpPlayer.BodyOffId != 0)
		{
			AC_shortMsgForm.showMsg("变身不可骑乘宠物", 2f);
			return;
		}

		if (WL.IsFighting && CFightManager.PlayerWarType != E_WarType.War_Guest)
		{
			AC_shortMsgForm.showMsg("战斗中不可点选", 2f);
			return;
		}

		if (tmpPlayer.isTrafficTool == E_TrafficUse.Use)
		{
			AC_shortMsgForm.showMsg("交通工具使用中，不能骑乘宠物", 2f);
			return;
		}

		if (tmpPlayer.isDoBathinHome)
		{
			AC_shortMsgForm.showMsg("洗澡中，无法骑乘宠物", 2f);
			return;
		}

		if ((tmpPlayer.isStallPet) || (tmpPlayer.isVender) || (tmpPlayer.isStallUtensil))
		{
			AC_shortMsgForm.showMsg("正在摆摊，不能骑乘宠物", 2f);
			return;
		}

		if (tmpPlayer.GoFightNpc == tmpTar)
		{
			if (WL.GameManager != null && WL.GameManager.CooperateFightManager != null)
			{
				if (!WL.GameManager.CooperateFightManager.CheckCanChangePet(true))
				{
					return;
				}
			}
		}

		// A fighting NPC is withdrawn from fighting before the ride request is sent.
		if (tmpPlayer.GoFightNpc == tmpTar)
		{
			WL.GameManager.FConnect.SedMessage((byte)COb.CLIENT_PACKAGE.CS_FIGHTING, (byte)COb.CS_FIGHT_3.Packet_CancelFighter,
														   string.Empty);
		}

		WL.GameManager.FConnect.SedMessage((byte)COb.CLIENT_PACKAGE.CS_HANDLE_FOLLOW_NPC,
												   (byte)COb.CS_HANDLE_FOLLOW_NPC_2.Assign_Ride,
												   (string)(CBaseConnect.ByteToChar(tmpTar.Index) + CBaseConnect.IntToChar(tmpTar.ID)));
		// The form closes once the ride request is sent.
		Disappear();
	}

	/// <summary>
	/// Shows at most one slot's modify sub-panel. A byIdx in range toggles that slot and hides the
	/// rest; 0 or an out-of-range value hides them all. For example with byIdx 2: slot 2 opens if
	/// it was closed or closes if it was open.
	/// </summary>
	private void SwitchSubPanel(byte byIdx)
	{
		bool Flag = false;
		for (byte i = 1; i <= COb.C_MAX_FOLLOW_NPC_NUM; i++)
		{
			if (byIdx > 0 && byIdx <= COb.C_MAX_FOLLOW_NPC_NUM)
			{
				Flag = (i == byIdx);
			}
			if (Flag)
			{
				// Flipping the current state makes a second click on the same button close the
				// panel.
				Flag = !mModifyUI[i].gameObject.activeSelf;
			}

			g_Func.SetGOActive(mModifyUI[i], Flag);
		}
	}

	/// <summary>
	/// Opens or closes the sub-panel of the slot named by the button's tag.
	/// </summary>
	private void OnClickModifyTagUp(UIButton cBtn)
	{
		byte byIdx = DoTagGetIdx(cBtn);
		if (byIdx <= 0 || byIdx > (byte)COb.C_MAX_FOLLOW_NPC_NUM)
		{
			return;
		}

		if (mModifyUI[byIdx] != null)
		{
			SwitchSubPanel(byIdx);
		}
	}

	/// <summary>
	/// Starts editing an NPC name: growable NPCs are skipped, another open edit is committed first,
	/// and the input is filled with the current name, which also becomes defaultText for the
	/// no-change test at submit.
	/// </summary>
	private void OnTagStartChangeName(UIEventTrigger cTrig)
	{
		if (cTrig == null)
		{
			return;
		}
		CFollowNpc tmpTar = DoTagGetFNpc(cTrig);
		if (tmpTar == null)
		{
			return;
		}
		if (tmpTar.CanGrow != E_FollowNpcType.None)
		{//可成長的寵物不給改
			return;
		}

		UIInput tmpInput = cTrig.gameObject.GetComponent<UIInput>();
		if (tmpInput != null)
		{
			if (m_LastSelectInput != null && m_LastSelectInput != tmpInput)
			{
				OnTagSubmitName(m_LastSelectInput);
			}
			tmpInput.activeTextColor = Color.white;
			tmpInput.defaultText = tmpTar.Name;
			tmpInput.value = tmpInput.defaultText;
			tmpInput.enabled = true;
			Transform tmpEditorBG = cTrig.transform.FindChild("EditorBG");

			// The edit background is shown only on the first click of an edit; later clicks leave
			// it and the focus as they are.
			if (!tmpEditorBG.gameObject.activeSelf)
			{
				g_Func.SetGOActive(tmpEditorBG, true);
				tmpInput.RemoveFocus();
			}
			m_LastSelectInput = tmpInput;
		}
	}

	/// <summary>
	/// Ends an edit and sends a rename only when the trimmed text differs from defaultText, is not
	/// empty and passes IsValidStr2; an invalid entry restores the old name without sending.
	/// </summary>
	private void OnTagSubmitName(UIInput cInput)
	{
		cInput.activeTextColor = Color.black;
		cInput.enabled = false;
		byte byIdx = DoTagGetIdx(cInput);
		if (byIdx > 0 && byIdx <= (byte)COb.C_MAX_FOLLOW_NPC_NUM)
		{
			mNameLab[byIdx].color = Color.black;
		}

		Transform tmpEditorBG = cInput.transform.FindChild("EditorBG");
		g_Func.SetGOActive(tmpEditorBG, false);
		// Cleared before any early return so the edit state never points at a closed input.
		m_LastSelectInput = null;

		CFollowNpc tmpTar = DoTagGetFNpc(cInput);
		if (tmpTar == null)
		{
			return;
		}

		cInput.value = cInput.value.Trim();
		if (cInput.value == cInput.defaultText)
		{
			return;
		}

		if (string.IsNullOrEmpty(cInput.value) || (!gGameRuleFunc.IsValidStr2(cInput.value)))
		{
			cInput.value = cInput.defaultText;
			return;
		}

		// Converts the name through ToLocalStr and sends it after the slot index byte.
		string tmpStr = GTransWordsFunc.ToLocalStr(cInput.value);

		WL.GameManager.FConnect.SedMessage((byte)COb.CLIENT_PACKAGE.CS_HANDLE_FOLLOW_NPC,
												   (byte)COb.CS_HANDLE_FOLLOW_NPC_2.CharacterName,
												   CBaseConnect.ByteToChar(tmpTar.Index) + tmpStr);
	}

	/// <summary>
	/// Rebuilds every follow NPC row: each panel is hidden first and shown again only if its slot
	/// holds an NPC with a positive ID, so emptied slots disappear.
	/// </summary>
	public void RefreshNpcAbout()
	{
		if (m_oShow == null)
		{
			return;
		}

		Cplayer tmpPlayer = WL.GameManager.HumManage.GetInGamePlayer();
		if (tmpPlayer == null)
		{
			return;
		}

		for (int i = 1; i <= COb.C_MAX_FOLLOW_NPC_NUM; i++)
		{
			g_Func.SetGOActive(mCtrlPnl[i], false);

			if (tmpPlayer.Npc[i] != null && tmpPlayer.Npc[i].ID > 0)
			{

				g_Func.SetGOActive(mModifyUI[i], false);

				//元素
				if (mElmPic[i] != null)
				{
					// Element values outside the five listed cases leave the previous icon in
					// place.
					switch ((E_ElementType)tmpPlayer.Npc[i].Element)
					{
						case E_ElementType.None: mElmPic[i].spriteName = "Icon_Element_0_1"; break;
						case E_ElementType.Earth: mElmPic[i].spriteName = "Icon_Element_1_1"; break;
						case E_ElementType.Water: mElmPic[i].spriteName = "Icon_Element_2_1"; break;
						case E_ElementType.Fire: mElmPic[i].spriteName = "Icon_Element_3_1"; break;
						case E_ElementType.Wind: mElmPic[i].spriteName = "Icon_Element_4_1"; break;
					}
				}

				//HP&SP
				mHPBar[i].value = (float)tmpPlayer.Npc[i].GetAttr(E_AttrKind.Hp) / (float)tmpPlayer.Npc[i].GetAttr(E_AttrKind.MaxHp);
				mSPBar[i].value = (float)tmpPlayer.Npc[i].GetAttr(E_AttrKind.Sp) / (float)tmpPlayer.Npc[i].GetAttr(E_AttrKind.MaxSp);

				//lv
				mLvLab[i].text = tmpPlayer.Npc[i].Lv.ToString();

				//名子
				mNameLab[i].text = tmpPlayer.Npc[i].Name;
				int spriteNum = NpcData.GetSmallHeadPicNum(tmpPlayer.Npc[i].ModelingID);
				string colorTable = NpcData.GetColorTable(tmpPlayer.Npc[i].ModelingID);
				// Uses a cached atlas if one exists; otherwise starts a download, and the recolour
				// for that case is done in AfterDownloadChange.
				mHeadPic[i].atlas = WL.GameManager.AtlasManager.GetAtlas_Npc(spriteNum, colorTable);

				if (mHeadPic[i].atlas == null)
				{
					CBaseRoleAction.DoAtlasDownload(mHeadPic[i], (ushort)spriteNum, colorTable, E_PrefabUseType.NpcHeadAtlas, true);
				}
				else
				{
					COneNpcData tmpData = NpcData.FindOne(tmpPlayer.Npc[i].ModelingID);
					// A nonzero SpareInt1 asks for a recoloured copy of the atlas, so the shared
					// atlas itself is never altered.
					if (tmpData.SpareInt1 != 0)
					{
						mHeadPic[i].atlas = CDupFunc.DuplicateAtlasAndMat(mHeadPic[i]);

						if (mHeadPic[i].material != null)
						{
							mHeadPic[i].material.shader = Shader.Find("Unlit/Transparent Colored ChangeHSV2");
							// SpareInt1 packs eight 4-bit fields from low to high: three hue
							// from/to pairs, then saturation and value. For example 0x53000021
							// gives HueFrom 1, HueTo 2, the other hue pairs 0, saturation 0.3 and
							// value 0.5.
							int tmpNum = 0x0F;

							int HueFrom1 = (tmpData.SpareInt1 >> 0) & tmpNum;
							int HueTo1 = (tmpData.SpareInt1 >> 4) & tmpNum;
							int HueFrom2 = (tmpData.SpareInt1 >> 8) & tmpNum;
							int HueTo2 = (tmpData.SpareInt1 >> 12) & tmpNum;
							int HueFrom3 = (tmpData.SpareInt1 >> 16) & tmpNum;
							int HueTo3 = (tmpData.SpareInt1 >> 20) & tmpNum;
							int Sat = (tmpData.SpareInt1 >> 24) & tmpNum;
							int Val = (tmpData.SpareInt1 >> 28) & tmpNum;

							mHeadPic[i].material.SetFloat("_HueFrom", HueFrom1);
							mHeadPic[i].material.SetFloat("_HueTo", HueTo1);
							mHeadPic[i].material.SetFloat("_HueFrom2", HueFrom2);
							mHeadPic[i].material.SetFloat("_HueTo2", HueTo2);
							mHeadPic[i].material.SetFloat("_HueFrom3", HueFrom3);
							mHeadPic[i].material.SetFloat("_HueTo3", HueTo3);
							mHeadPic[i].material.SetFloat("_SatTo", (Sat) / 10f);
							mHeadPic[i].material.SetFloat("_ValTo", (Val) / 10f);

							// Cycles the GameObject so the widget is re-enabled with the changed
							// material.
							mHeadPic[i].gameObject.SetActive(false);
							mHeadPic[i].gameObject.SetActive(true);
						}

						// Tracks the duplicated atlas so it is destroyed when the form hides.
						CloneAtlasList.Add(mHeadPic[i].atlas.gameObject);
					}
				}
				


				mHeadPic[i].spriteName = "00-1";
				mHeadPic[i].MakePixelPerfect();

				g_Func.SetGOActive(mCtrlPnl[i], true);
			}

			// The modify button's sprites show the slot's current role: fight first, then ride,
			// otherwise rest.
			if (tmpPlayer.GoFightNpc != null && tmpPlayer.GoFightNpc == tmpPlayer.Npc[i])
			{
				mBtnChg[i].normalSprite = "Btn_AssignFight_1-01";
				mBtnChg[i].hoverSprite = "Btn_AssignFight_1-02";
				mBtnChg[i].pressedSprite = "Btn_AssignFight_1-03";
			}
			else
			{
				if (tmpPlayer.FHorse != null && tmpPlayer.FHorse == tmpPlayer.Npc[i])
				{
					mBtnChg[i].normalSprite = "Btn_AssignRide_1-01";
					mBtnChg[i].hoverSprite = "Btn_AssignRide_1-02";
					mBtnChg[i].pressedSprite = "Btn_AssignRide_1-03";
				}
				else
				{
					mBtnChg[i].normalSprite = "Btn_AssignRest_1-01";
					mBtnChg[i].hoverSprite = "Btn_AssignRest_1-02";
					mBtnChg[i].pressedSprite = "Btn_AssignRest_1-03";
				}
			}
		}

		if (Visible)
		{
			if (mStatusGrid != null)
			{
				mStatusGrid.Reposition();
			}
		}
	}

	/// <summary>
	/// onChange fires on both selection and deselection, so only the toggle turning on switches
	/// panels.
	/// </summary>
	private void OnClickTeam()
	{
		if (UIToggle.current.value)
		{
			g_Func.SetGOActive(m_Panel_FNpc, false);
			g_Func.SetGOActive(m_Panel_PlayerTeam, true);
			RefreshTeam();
		}
	}

	private void OnClickFNpcTeam()
	{
		if (UIToggle.current.value)
		{
			g_Func.SetGOActive(m_Panel_FNpc, true);
			g_Func.SetGOActive(m_Panel_PlayerTeam, false);
		}
	}

	/// <summary>
	/// Fills rows with the team leader (slot 0) and partners 1..3, skipping the local player and a
	/// zero leader; iIdx counts shown rows from 1. For example, as partner 2 with leader 100,
	/// partner 1 = 200 and partner 3 = 0: row 1 shows 100, row 2 shows 200 and row 3 is hidden.
	/// </summary>
	public void RefreshTeam()
	{
		if (m_oShow == null)
		{
			return;
		}

		if (WL.InGamePlayer == null)
		{
			return;
		}

		m_PIDToShowIdx.Clear();

		int iIdx = 0;
		for (int i = 0; i <= 3; i++)
		{
			int tmpPID = 0;
			if (i == 0)
			{
				tmpPID = WL.InGamePlayer.Team.LeaderID;
			}
			else
			{
				tmpPID = WL.InGamePlayer.Team.Partner[i].ID;
			}

			// The local player never gets a row.
			if (tmpPID == WL.InGamePlayer.ID)
			{
				continue;
			}

			if (i == 0 && WL.InGamePlayer.Team.LeaderID == 0)
			{
				continue;
			}

			iIdx += 1;

			if (tmpPID == 0)
			{
				g_Func.SetGOActive(mCtrlPlayersPnl[iIdx], false);
			}
			else
			{
				CBasePlayer tmpPlay = WL.GameManager.HumManage.FindPlayer(tmpPID);

				if (tmpPlay == null)
				{
					g_Func.SetGOActive(mCtrlPlayersPnl[iIdx], false);
				}
				else
				{
					if (m_PlayersFace[iIdx] != null)
					{
						UIAtlas tmpAtlas = CRoleAction.GetHeadPic(tmpPlay.Sex, tmpPlay.HeadStyle);

						// The head picture is rebuilt only when the atlas changes, which avoids
						// repeating the palette setup on every refresh.
						if (m_PlayersFace[iIdx].atlas != tmpAtlas)
						{
							m_PlayersFace[iIdx].atlas = tmpAtlas;
							m_PlayersFace[iIdx].spriteName = "01-1";

							gGameRuleFunc.SetShowInfoHeadPic(m_PlayersFace[iIdx], tmpPlay.PlayerPallet, true);
							m_PlayersFace[iIdx].MakePixelPerfect();
							if (m_PlayersFace[iIdx].atlas != null)
							{
								CloneAtlasList.Add(m_PlayersFace[iIdx].atlas.gameObject);
							}
						}
					}

					if (m_PlayersElmPic[iIdx] != null)
					{
						switch ((E_ElementType)tmpPlay.Element)
						{
							case E_ElementType.None: m_PlayersElmPic[iIdx].spriteName = "Icon_Element_0_1"; break;
							case E_ElementType.Earth: m_PlayersElmPic[iIdx].spriteName = "Icon_Element_1_1"; break;
							case E_ElementType.Water: m_PlayersElmPic[iIdx].spriteName = "Icon_Element_2_1"; break;
							case E_ElementType.Fire: m_PlayersElmPic[iIdx].spriteName = "Icon_Element_3_1"; break;
							case E_ElementType.Wind: m_PlayersElmPic[iIdx].spriteName = "Icon_Element_4_1"; break;
						}
					}

					if (m_PlayersJobPic[iIdx] != null)
					{
						if (tmpPlay.Job != E_CareerType.None)
						{
							string jobSpriteName = gGameRuleFunc.GetJobSpriteName2(tmpPlay.Job);
							m_PlayersJobPic[iIdx].spriteName = jobSpriteName;
							g_Func.SetGOActive(m_PlayersJobPic[iIdx], true);
						}
						else
						{
							m_PlayersJobPic[iIdx].spriteName = string.Empty;
							g_Func.SetGOActive(m_PlayersJobPic[iIdx], false);
						}
					}

					if (m_PlayersName[iIdx] != null)
					{
						m_PlayersName[iIdx].text = tmpPlay.Name;
					}

					if (m_PlayersLv[iIdx] != null)
					{
						m_PlayersLv[iIdx].text = string.Format("Lv {0:D}", tmpPlay.Lv);
					}

					if (m_PlayersHpBar[iIdx] != null)
					{
						// A zero maximum leaves the bar at its previous fill instead of dividing
						// by zero.
						if (tmpPlay.MaxHp != 0)
						{
							m_PlayersHpBar[iIdx].fillAmount = (float)tmpPlay.Hp / (float)tmpPlay.MaxHp;
						}
					}

					if (m_PlayersSpBar[iIdx] != null)
					{
						if (tmpPlay.MaxSp != 0)
						{
							m_PlayersSpBar[iIdx].fillAmount = (float)tmpPlay.Sp / (float)tmpPlay.MaxSp;
						}
					}

					if (m_PIDToShowIdx.ContainsKey(tmpPlay.ID) == false)
					{
						m_PIDToShowIdx.Add(tmpPlay.ID, iIdx);
					}
					else
					{
						m_PIDToShowIdx[tmpPlay.ID] = iIdx;
					}

					g_Func.SetGOActive(mCtrlPlayersPnl[iIdx], true);
				}
			}
		}

		RefreshTeamBtn();

		if (mTeamGrid != null)
		{
			mTeamGrid.Reposition();
		}
	}

	/// <summary>
	/// Leaders see the per-row leader and ban buttons and the disband button; members see only the
	/// leave button.
	/// </summary>
	private void RefreshTeamBtn()
	{
		if (WL.InGamePlayer == null)
		{
			return;
		}

		for (int i = 1; i <= 3; i++)
		{
			g_Func.SetGOActive(m_Btn_AssingLeader[i], WL.InGamePlayer.TeamStatus == E_TeamStatus.Leader);
			g_Func.SetGOActive(m_Btn_BanMember[i], WL.InGamePlayer.TeamStatus == E_TeamStatus.Leader);
		}

		if (m_Btn_Dismiss != null)
		{
			g_Func.SetGOActive(m_Btn_Dismiss, WL.InGamePlayer.TeamStatus == E_TeamStatus.Leader);
		}

		if (m_Btn_LeavTeam != null)
		{
			g_Func.SetGOActive(m_Btn_LeavTeam, WL.InGamePlayer.TeamStatus == E_TeamStatus.Member);
		}
	}

	/// <summary>
	/// The row number is used directly as the partner index; while the local player leads, slot 0
	/// is skipped in RefreshTeam, so row k shows Partner[k] as long as no partner entry holds the
	/// local player's ID.
	/// </summary>
	private void AskAssignNewLeader(int idx)
	{
		if (WL.InGamePlayer == null)
		{
			return;
		}

		if (gGameRuleFunc.IsFurSysSceneNum(WL.InGamePlayer.SceneNum))
		{
			AC_shortMsgForm.showMsg("小屋内不可使用", 2f);
			return;
		}

		if (WL.InGamePlayer.Team.Partner == null)
		{
			return;
		}

		if (WL.InGamePlayer.Team.Partner[idx].ID == 0)
		{
			return;
		}

		CBasePlayer tmpPlay = WL.GameManager.HumManage.FindPlayer(WL.InGamePlayer.Team.Partner[idx].ID);

		if (tmpPlay == null)
		{
			return;
		}

		if (!CheckCanAssignNewLeader())
		{
			return;
		}

		// Sends a leading byte of 1, then the new leader's ID.
		WL.GameManager.FConnect.SedMessage((byte)COb.CLIENT_PACKAGE.CS_HANDLE_TEAM_1,
													(byte)COb.CS_HANDLE_TEAM_2.ReqAssignLeader,
													CBaseConnect.ByteToChar(1) + CBaseConnect.IntToChar(tmpPlay.ID));
	}

	private void BanMember(int idx)
	{
		if (WL.InGamePlayer == null)
		{
			return;
		}

		if (WL.InGamePlayer.Team.Partner == null)
		{
			return;
		}

		if (WL.InGamePlayer.Team.Partner[idx].ID == 0)
		{
			return;
		}

		CBasePlayer tmpPlay = WL.GameManager.HumManage.FindPlayer(WL.InGamePlayer.Team.Partner[idx].ID);

		if (tmpPlay == null)
		{
			return;
		}

		WL.GameManager.FConnect.SedMessage((byte)COb.CLIENT_PACKAGE.CS_HANDLE_TEAM_1,
													(byte)COb.CS_HANDLE_TEAM_2.ReqBanMember,
													CBaseConnect.IntToChar(tmpPlay.ID));
	}

	/// <summary>
	/// Shared by the disband and leave buttons; sends the leave request with the leader's ID.
	/// </summary>
	private void LeaveTeam()
	{
		if (WL.InGamePlayer == null)
		{
			return;
		}
		if (WL.InGamePlayer.TeamStatus == E_TeamStatus.None)
		{
			return;
		}
		WL.GameManager.FConnect.SedMessage((byte)COb.CLIENT_PACKAGE.CS_HANDLE_TEAM_1,
													(byte)COb.CS_HANDLE_TEAM_2.ReqTeamLeave,
													CBaseConnect.IntToChar(WL.InGamePlayer.Team.LeaderID));
	}

	/// <summary>
	/// Partial update for one shown player: only level and bars change, and only while visible and
	/// mapped by the last RefreshTeam.
	/// </summary>
	public void RefreshPlayerInfo(int iPID)
	{
		if (!Visible)
			return;

		if (m_oShow == null)
		{
			return;
		}

		if (WL.InGamePlayer == null)
		{
			return;
		}

		if (m_PIDToShowIdx.ContainsKey(iPID) == false)
		{
			return;
		}

		CBasePlayer tmpPlay = WL.GameManager.HumManage.FindPlayer(iPID);
		if (tmpPlay == null)
		{
			return;
		}

		int iIdx = m_PIDToShowIdx[iPID];

		if (m_PlayersLv[iIdx] != null)
		{
			m_PlayersLv[iIdx].text = string.Format("Lv {0:D}", tmpPlay.Lv);
		}

		if (m_PlayersHpBar[iIdx] != null)
		{
			if (tmpPlay.MaxHp > 0)
			{
				m_PlayersHpBar[iIdx].fillAmount = (float)tmpPlay.Hp / (float)tmpPlay.MaxHp;
			}
		}

		if (m_PlayersSpBar[iIdx] != null)
		{
			if (tmpPlay.MaxSp > 0)
			{
				m_PlayersSpBar[iIdx].fillAmount = (float)tmpPlay.Sp / (float)tmpPlay.MaxSp;
			}
		}
	}

	/// <summary>
	/// Refuses a leader change while the player is using a vehicle.
	/// </summary>
	private bool CheckCanAssignNewLeader()
	{
		if (WL.InGamePlayer.isTrafficTool == E_TrafficUse.Use)
		{
			AC_shortMsgForm.showMsg("使用交通工具不能更换队长", 2f);
			return false;
		}

		return true;
	}

	/// <summary>
	/// Finds the NPC slot whose head sprite is cSp and applies the same SpareInt1 recolour that
	/// RefreshNpcAbout applies when the atlas is already cached; slots with SpareInt1 0 are left
	/// unchanged.
	/// </summary>
	public void AfterDownloadChange(UISprite cSp)
	{
		for (int i = 1; i <= COb.C_MAX_FOLLOW_NPC_NUM; i++)
		{
			if (mHeadPic[i] == cSp)
			{
				COneNpcData tmpData = NpcData.FindOne(WL.InGamePlayer.Npc[i].ModelingID);

				if (tmpData.SpareInt1 == 0)
					continue;

				mHeadPic[i].atlas = CDupFunc.DuplicateAtlasAndMat(mHeadPic[i]);

				if (mHeadPic[i].material != null)
				{
					mHeadPic[i].material.shader = Shader.Find("Unlit/Transparent Colored ChangeHSV2");
					int tmpNum = 0x0F;

					int HueFrom1 = (tmpData.SpareInt1 >> 0) & tmpNum;
					int HueTo1 = (tmpData.SpareInt1 >> 4) & tmpNum;
					int HueFrom2 = (tmpData.SpareInt1 >> 8) & tmpNum;
					int HueTo2 = (tmpData.SpareInt1 >> 12) & tmpNum;
					int HueFrom3 = (tmpData.SpareInt1 >> 16) & tmpNum;
					int HueTo3 = (tmpData.SpareInt1 >> 20) & tmpNum;
					int Sat = (tmpData.SpareInt1 >> 24) & tmpNum;
					int Val = (tmpData.SpareInt1 >> 28) & tmpNum;

					mHeadPic[i].material.SetFloat("_HueFrom", HueFrom1);
					mHeadPic[i].material.SetFloat("_HueTo", HueTo1);
					mHeadPic[i].material.SetFloat("_HueFrom2", HueFrom2);
					mHeadPic[i].material.SetFloat("_HueTo2", HueTo2);
					mHeadPic[i].material.SetFloat("_HueFrom3", HueFrom3);
					mHeadPic[i].material.SetFloat("_HueTo3", HueTo3);
					mHeadPic[i].material.SetFloat("_SatTo", (Sat) / 10f);
					mHeadPic[i].material.SetFloat("_ValTo", (Val) / 10f);

					mHeadPic[i].gameObject.SetActive(false);
					mHeadPic[i].gameObject.SetActive(true);
				}

				CloneAtlasList.Add(mHeadPic[i].atlas.gameObject);
			}
		}
	}

	#endregion
}
