/*
 * Drives a stronghold-battle window whose widgets live in one prefab. OnCreateDo finds child
 * widgets by path and binds button and toggle callbacks by method name. Each time the form becomes
 * visible, OnAppearDo repaints the stronghold map and selects one stronghold. That selection,
 * m_iClickStateIdx, is shared state: the info side, reward buttons, making panel, scoreboard and
 * waiting panel all query the battle manager with it. Actions are checked locally, then sent
 * through FConnect.SedMessage. The public Fresh* methods redraw only when their argument matches
 * the current selection, and sub-panels (SW_*) are child objects switched active or inactive.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Utility;
using Game.Type.Role;
using System;
using Game.Data;
using Game.Logic;
using static Game.Logic.UIHandle;
using Game.Type;

/// <summary>
/// Stronghold indices and material slots are 1-based throughout, so index 0 of m_StateObjInfoList
/// and m_Materials is never filled or read here.
/// </summary>
public class CUI_OrgOccupiedBattleForm : CBaseForm
{
	/// <summary>
	/// Read once in OnCreateDo. When true, the fight result is shown right after all panels are
	/// linked, and the flag is cleared so it takes effect only once.
	/// </summary>
	private bool m_bOpenWinOrLostForm = false;
	/// <summary>
	/// Currently selected stronghold, 1-based. DoClickState sets it to 0 until the index is
	/// validated, so 0 means no valid selection. It is sent as a single byte in the join, reward
	/// and making requests.
	/// </summary>
	private int m_iClickStateIdx = 0;
	/// <summary>
	/// Recipes for the selected stronghold, loaded by OpenMakingForm. m_iMakingItemIdx is a 1-based
	/// cursor into this list.
	/// </summary>
	private List<CMakingInfo> m_MakingInfoList;
	/// <summary>
	/// 1-based. Every read converts it with -1, and ChoosePreItem and ChooseNextItem keep it
	/// cycling within 1..Count.
	/// </summary>
	private int m_iMakingItemIdx = 0;
	/// <summary>
	/// Icon scale handed to SetItemPic for the made item and every material icon.
	/// </summary>
	private readonly Vector3 C_PicSize = Vector3.one * 1.5f;
	/// <summary>
	/// One holder reused for every item pop-up. DoEquipImgInit re-initialises it each time a
	/// material or made item is clicked.
	/// </summary>
	private CTCY_EquipImage ShowThingInfo = ScriptableObject.CreateInstance<CTCY_EquipImage>();
	/// <summary>
	/// Sized miOpenContinentsNum + 1 so that stronghold i sits at index i.
	/// </summary>
	private COneStateObj[] m_StateObjInfoList = null;
	/// <summary>
	/// Slots 1..4 match the prefab children Parent_ItemPic1..4 and Label_Quant1..4.
	/// </summary>
	private rMakingItem[] m_Materials = new rMakingItem[5];
	private UISprite m_FlagPic = null;
	private UILabel m_Label_Guild = null;
	private UILabel m_Label_Name = null;
	private UILabel m_Label_Post = null;
	private UIButton m_Btn_Reward01 = null;
	private UIButton m_Btn_Reward01_Gray = null;
	private UISprite m_Reward01_RedHint = null;
	private UIButton m_Btn_Reward02 = null;
	private UIButton m_Btn_Reward02_Gray = null;
	private UISprite m_Reward02_RedHint = null;
	private UIButton m_Btn_LookScore = null;
	private Transform m_SW_creatform = null;
	private UILabel m_Label_OrgName = null;
	private UILabel m_Label_StateName = null;
	private UILabel m_Label_AttrInfo = null;
	private UILabel m_Label_Desc = null;
	private UILabel m_Label_Cost = null;
	private UILabel m_Label_limited = null;
	private UISprite m_ItemPic = null;
	private UILabel m_Label_SuccessRate = null;
	private Transform m_SW_scoreboard = null;
	private UILabel m_Label_Score_StateName = null;
	private UIButton m_Btn_join = null;
	private UIButton m_Btn_joined = null;
	private UIGrid m_GridObj_Member = null;
	private Transform m_parent_Member = null;
	/// <summary>
	/// Row pools grow but never shrink. The first entry wraps the prefab's template row, and later
	/// entries are clones of that template.
	/// </summary>
	private List<COneScoreObj> m_MemberScoreObjList = new List<COneScoreObj>();
	private UIGrid m_GridObj_OrgScoreList = null;
	private Transform m_parent_OrgScoreList = null;
	private List<COneScoreObj> m_OrgScoreObjList = new List<COneScoreObj>();
	/// <summary>
	/// Fixed rows under the lists for the player's own organization and own score. They are shown
	/// only when the manager reports a positive rank.
	/// </summary>
	private COneScoreObj m_Sprite_mygroup = new COneScoreObj();
	private COneScoreObj m_Sprite_myscore = new COneScoreObj();
	private Transform m_SW_rewardcheck = null;
	private Transform m_ChestInfo1 = null;
	private Transform m_ChestInfo2 = null;
	private Transform m_SW_joincheck = null;
	private Transform m_SW_ActivityInfo = null;
	private Transform m_SW_StrongholdInfo = null;
	private Transform m_SW_win = null;
	private Transform m_SW_lose = null;
	private Transform m_SW_waitform = null;
	private UILabel m_Label_location = null;
	private UILabel m_Label_group = null;
	/// <summary>
	/// Four portraits per side in the waiting panel, filled from the manager's side player IDs for
	/// slots 0..3.
	/// </summary>
	private UISprite[] m_MySideFace = new UISprite[4];
	private UISprite[] m_EnemyFace = new UISprite[4];

	/// <summary>
	/// SetStateInfo and DoClickState use Blue for strongholds held by the player's organization and
	/// Red for all others.
	/// </summary>
	public enum E_FlagColor
	{
		Red,
		Blue
	}
	public override string MyObjName
	{
		get
		{
			return "Form_SiegeWar";
		}
	}
	/// <summary>
	/// Yields null whenever WL.GameManager is not set, which is why nearly every method checks it
	/// before use.
	/// </summary>
	private COrgOccupiedBattleMgr OrgOccupiedBattleMgr
	{
		get
		{
			if (WL.GameManager != null)
			{
				return WL.GameManager.OrgOccupiedBattleMgr;
			}
			return null;
		}
	}
	private Cplayer mPlayer
	{
		get
		{
			return WL.InGamePlayer;
		}
	}
	public bool mbOpenWinOrLostForm
	{
		get
		{
			return m_bOpenWinOrLostForm;
		}
		set
		{
			m_bOpenWinOrLostForm = value;
		}
	}
	/// <summary>
	/// Each Link_* step finds its children under FShowObj, binds callbacks and hides its own panel,
	/// so the window opens with only the map and info side. The pending result is handled last
	/// because FreshFightResult closes the win, lose and wait panels and opens the scoreboard.
	/// Those panels must already be linked for that to work.
	/// </summary>
	public override void OnCreateDo()
	{
		if (FShowObj == null)
		{
			return;
		}
		Link_BaseForm();
		Link_RewardDescription();
		Link_FightHint();
		Link_Win();
		Link_Lose();
		Link_WaitFight();
		Link_MakingForm();
		Link_ActivityInfoForm();
		Link_StrongholdInfoForm();
		Link_ScoreboardForm();
		if (mbOpenWinOrLostForm)
		{
			mbOpenWinOrLostForm = false;
			FreshFightResult();
		}
	}
	/// <summary>
	/// Grows the organization row pool to at least iCount rows. When the pool is empty, the first
	/// row reuses the hidden template parent_OrgScoreList itself. Each further row is an
	/// NGUITools.AddChild clone of row 0 under the grid. Example: pool of 2 and iCount 5 adds 3
	/// clones; iCount 1 adds nothing. New rows start with their Sprite_Choose highlight hidden.
	/// </summary>
	private void CreateOrgScoreObj(int iCount)
	{
		if (m_GridObj_OrgScoreList == null)
		{
			return;
		}
		if (m_parent_OrgScoreList == null)
		{
			return;
		}
		if (m_OrgScoreObjList == null)
		{
			return;
		}
		int iObjCount = m_OrgScoreObjList.Count;
		// iCount becomes the number of rows still missing. Zero or negative means the pool is
		// already large enough.
		iCount -= iObjCount;
		if (iCount <= 0)
		{
			return;
		}
		for (int i = 0; i < iCount; i++)
		{
			GameObject ParentObj = m_parent_OrgScoreList.gameObject;
			if (m_OrgScoreObjList.Count > 0)
			{
				ParentObj = NGUITools.AddChild(m_GridObj_OrgScoreList.gameObject, m_OrgScoreObjList[0].m_Parent.gameObject);
			}
			COneScoreObj tScoreObj = new COneScoreObj();
			tScoreObj.m_Parent = ParentObj.transform;
			tScoreObj.m_Lab_Rank = g_Func.GetChildComponent<UILabel>(ParentObj, "Label_ranklist");
			tScoreObj.m_Lab_Name = g_Func.GetChildComponent<UILabel>(ParentObj, "Label_nglist");
			tScoreObj.m_Lab_Score = g_Func.GetChildComponent<UILabel>(ParentObj, "Label_scorelist");
			tScoreObj.m_FocusPic = g_Func.GetChildComponent<UISprite>(ParentObj, "Sprite_Choose");
			g_Func.SetGOActive(tScoreObj.m_FocusPic, false);
			m_OrgScoreObjList.Add(tScoreObj);
		}
		if (m_GridObj_OrgScoreList != null)
		{
			m_GridObj_OrgScoreList.enabled = true;
		}
	}
	/// <summary>
	/// Same pooling as CreateOrgScoreObj, but for the member list. The name comes from
	/// Label_memberlist, and member rows have no highlight sprite.
	/// </summary>
	private void CreateMemberScoreObj(int iCount)
	{
		if (m_GridObj_Member == null)
		{
			return;
		}
		if (m_parent_Member == null)
		{
			return;
		}
		if (m_MemberScoreObjList == null)
		{
			return;
		}
		int iObjCount = m_MemberScoreObjList.Count;
		iCount -= iObjCount;
		if (iCount <= 0)
		{
			return;
		}
		for (int i = 0; i < iCount; i++)
		{
			GameObject ParentObj = m_parent_Member.gameObject;
			if (m_MemberScoreObjList.Count > 0)
			{
				ParentObj = NGUITools.AddChild(m_GridObj_Member.gameObject, m_MemberScoreObjList[0].m_Parent.gameObject);
			}
			COneScoreObj tScoreObj = new COneScoreObj();
			tScoreObj.m_Parent = ParentObj.transform;
			tScoreObj.m_Lab_Rank = g_Func.GetChildComponent<UILabel>(ParentObj, "Label_ranklist");
			tScoreObj.m_Lab_Name = g_Func.GetChildComponent<UILabel>(ParentObj, "Label_memberlist");
			tScoreObj.m_Lab_Score = g_Func.GetChildComponent<UILabel>(ParentObj, "Label_scorelist");
			tScoreObj.m_FocusPic = null;
			m_MemberScoreObjList.Add(tScoreObj);
		}
		if (m_GridObj_Member != null)
		{
			m_GridObj_Member.enabled = true;
		}
	}
	/// <summary>
	/// Forgets the pooled rows without destroying their objects. The next create call treats the
	/// pool as empty and starts again from the template parent.
	/// </summary>
	public void DoReset()
	{
		m_MemberScoreObjList.Clear();
		m_OrgScoreObjList.Clear();
	}
	/// <summary>
	/// Builds the map from the children Siege1..SiegeN, where N is miOpenContinentsNum, then binds
	/// the info-side buttons. If the battle manager is missing, it returns before any of this and
	/// m_StateObjInfoList stays null.
	/// </summary>
	private void Link_BaseForm()
	{
		if (FShowObj == null)
		{
			return;
		}
		if (OrgOccupiedBattleMgr == null)
		{
			return;
		}
		UIButton theButton = null;
		theButton = g_Func.GetChildComponent<UIButton>(FShowObj, "Btn_Close");
		if (theButton != null)
		{
			theButton.onClick.Clear();
			theButton.onClick.Add(new EventDelegate(this, "DoDisappear"));
		}
		int iStateCount = DataMgrs.OrgOccupiedBattleData.miOpenContinentsNum;
		this.m_StateObjInfoList = new COneStateObj[iStateCount + 1];
		for (int i = 1; i <= iStateCount; i++)
		{
			this.m_StateObjInfoList[i] = new COneStateObj();
			// A stronghold whose Siege child is missing keeps an entry with only null widgets.
			// Later code tolerates those nulls through the g_Func helpers and the toggle checks.
			this.m_StateObjInfoList[i].m_ParentObj = g_Func.GetChildComponent<Transform>(FShowObj, "Siege" + i.ToString());
			if (this.m_StateObjInfoList[i].m_ParentObj != null)
			{
				this.m_StateObjInfoList[i].m_StatePic = g_Func.GetChildComponent<UISprite>(this.m_StateObjInfoList[i].m_ParentObj.gameObject, "Index" + i.ToString());
				g_Func.SetGOActive(this.m_StateObjInfoList[i].m_StatePic, false);
				this.m_StateObjInfoList[i].m_FlagPic = g_Func.GetChildComponent<UISprite>(this.m_StateObjInfoList[i].m_ParentObj.gameObject, "flag" + i.ToString());
				this.ShowFlagColor(i, CUI_OrgOccupiedBattleForm.E_FlagColor.Red);
				this.m_StateObjInfoList[i].m_StateName = g_Func.GetChildComponent<UILabel>(this.m_StateObjInfoList[i].m_ParentObj.gameObject, "Label_Index" + i.ToString());
				this.m_StateObjInfoList[i].m_Castle_Tog = g_Func.GetChildComponent<UIToggle>(this.m_StateObjInfoList[i].m_ParentObj.gameObject, "castle" + i.ToString());
				if (this.m_StateObjInfoList[i].m_Castle_Tog != null)
				{
					this.m_StateObjInfoList[i].m_Castle_Tog.onChange.Clear();
					// DoClickCastle is bound by name, so its two parameters are filled by
					// position: the toggle itself, then its stronghold index.
					EventDelegate aEvent = new EventDelegate(this, "DoClickCastle");
					aEvent.parameters[0].value = this.m_StateObjInfoList[i].m_Castle_Tog;
					aEvent.parameters[1].value = i;
					this.m_StateObjInfoList[i].m_Castle_Tog.onChange.Add(aEvent);
					this.m_StateObjInfoList[i].m_Castle_Tog.value = false;
					// All castle toggles share one group number, so turning one on turns the
					// others off.
					this.m_StateObjInfoList[i].m_Castle_Tog.group = Game.Const.gFormConst.C_OrgOccupiedBattle_GroupNo;
				}
				this.m_StateObjInfoList[i].m_OwnOrgName = g_Func.GetChildComponent<UILabel>(this.m_StateObjInfoList[i].m_ParentObj.gameObject, "Label_guild");
			}
		}
		this.m_Btn_Reward01 = g_Func.GetChildComponent<UIButton>(FShowObj, "Info/Reward/Reward01");
		if (this.m_Btn_Reward01)
		{
			g_Func.SetGOActive(this.m_Btn_Reward01, true);
			this.m_Btn_Reward01.onClick.Clear();
			// Both bright chest buttons route through OpenRewardDescriptionForm with chest index 1
			// or 2. That method decides between claiming and only describing.
			EventDelegate aEvent = new EventDelegate(this, "OpenRewardDescriptionForm");
			aEvent.parameters[0].value = 1;
			aEvent.parameters[0].obj = null;
			this.m_Btn_Reward01.onClick.Add(aEvent);
		}
		this.m_Btn_Reward01_Gray = g_Func.GetChildComponent<UIButton>(FShowObj, "Info/Reward/Reward01_Gray");
		if (this.m_Btn_Reward01_Gray)
		{
			this.m_Btn_Reward01_Gray.onClick.Clear();
			// The gray variants only open the description panel and never send a claim.
			EventDelegate aEvent = new EventDelegate(this, "OpenRewardDescriptionForm2");
			aEvent.parameters[0].value = 1;
			this.m_Btn_Reward01_Gray.onClick.Add(aEvent);
			g_Func.SetGOActive(this.m_Btn_Reward01_Gray, false);
		}
		this.m_Reward01_RedHint = g_Func.GetChildComponent<UISprite>(FShowObj, "Info/Reward/Reward01_RedHint");
		g_Func.SetGOActive(this.m_Reward01_RedHint, false);
		this.m_Btn_Reward02 = g_Func.GetChildComponent<UIButton>(FShowObj, "Info/Reward/Reward02");
		if (this.m_Btn_Reward02)
		{
			g_Func.SetGOActive(this.m_Btn_Reward02, true);
			this.m_Btn_Reward02.onClick.Clear();
			EventDelegate aEvent = new EventDelegate(this, "OpenRewardDescriptionForm");
			aEvent.parameters[0].value = 2;
			this.m_Btn_Reward02.onClick.Add(aEvent);
		}
		this.m_Btn_Reward02_Gray = g_Func.GetChildComponent<UIButton>(FShowObj, "Info/Reward/Reward02_Gray");
		if (this.m_Btn_Reward02_Gray)
		{
			this.m_Btn_Reward02_Gray.onClick.Clear();
			EventDelegate aEvent = new EventDelegate(this, "OpenRewardDescriptionForm2");
			aEvent.parameters[0].value = 2;
			this.m_Btn_Reward02_Gray.onClick.Add(aEvent);
			g_Func.SetGOActive(this.m_Btn_Reward02_Gray, false);
		}
		this.m_Reward02_RedHint = g_Func.GetChildComponent<UISprite>(FShowObj, "Info/Reward/Reward02_RedHint");
		g_Func.SetGOActive(this.m_Reward02_RedHint, false);
		m_FlagPic = g_Func.GetChildComponent<UISprite>(FShowObj, "Info/flag");
		// The info-side flag starts red until DoClickState evaluates a stronghold.
		ShowFlagColor(CUI_OrgOccupiedBattleForm.E_FlagColor.Red);
		m_Label_Guild = g_Func.GetChildComponent<UILabel>(FShowObj, "Info/Label_Guild");
		g_Func.SetLabelShow(m_Label_Guild, string.Empty);
		m_Label_Name = g_Func.GetChildComponent<UILabel>(FShowObj, "Info/Label_Name");
		g_Func.SetLabelShow(m_Label_Name, string.Empty);
		m_Label_Post = g_Func.GetChildComponent<UILabel>(FShowObj, "Info/Label_Post");
		g_Func.SetLabelShow(m_Label_Post, string.Empty);
		// Btn_Check goes through OpenStateInfoForm. It opens the making panel while the activity
		// is off and the scoreboard while it is on.
		theButton = g_Func.GetChildComponent<UIButton>(FShowObj, "Info/Btn_Check");
		if (theButton)
		{
			theButton.onClick.Clear();
			theButton.onClick.Add(new EventDelegate(this, "OpenStateInfoForm"));
		}
		// Btn_LookScore opens the scoreboard directly. DoClickState shows it only while the
		// activity is off.
		m_Btn_LookScore = g_Func.GetChildComponent<UIButton>(FShowObj, "Info/Btn_LookScore");
		if (m_Btn_LookScore)
		{
			m_Btn_LookScore.onClick.Clear();
			m_Btn_LookScore.onClick.Add(new EventDelegate(this, "OpenStateInfoForm2"));
			g_Func.SetGOActive(m_Btn_LookScore, false);
		}
	}
	/// <summary>
	/// Only the close button is bound here. Which of RewardInfo01 or RewardInfo02 is visible is
	/// chosen each time by OpenRewardDescriptionForm2.
	/// </summary>
	private void Link_RewardDescription()
	{
		m_SW_rewardcheck = g_Func.GetChildComponent<Transform>(FShowObj, "SW_rewardcheck");
		if (m_SW_rewardcheck)
		{
			UIButton theButton = g_Func.GetChildComponent<UIButton>(m_SW_rewardcheck.gameObject, "Btn_Close");
			if (theButton != null)
			{
				theButton.onClick.Clear();
				theButton.onClick.Add(new EventDelegate(this, "CloseRewardDescriptionForm"));
			}
            m_ChestInfo1 = g_Func.GetChildComponent<Transform>(m_SW_rewardcheck.gameObject, "RewardInfo01");
			g_Func.SetGOActive(m_ChestInfo1, true);
            m_ChestInfo2 = g_Func.GetChildComponent<Transform>(m_SW_rewardcheck.gameObject, "RewardInfo02");
			g_Func.SetGOActive(m_ChestInfo2, false);
			CloseRewardDescriptionForm();
		}
	}
	/// <summary>
	/// Join confirmation panel. Confirm runs the full join check and request through
	/// ConfirmJoinFight, while Cancel and Close only hide the panel.
	/// </summary>
	private void Link_FightHint()
	{
		m_SW_joincheck = g_Func.GetChildComponent<Transform>(FShowObj, "SW_joincheck");
		if (m_SW_joincheck)
		{
			UIButton theButton = g_Func.GetChildComponent<UIButton>(m_SW_joincheck.gameObject, "Btn_Close");
			if (theButton != null)
			{
				theButton.onClick.Clear();
				theButton.onClick.Add(new EventDelegate(this, "CloseFightHintForm"));
			}
			theButton = g_Func.GetChildComponent<UIButton>(m_SW_joincheck.gameObject, "Confirm");
			if (theButton != null)
			{
				theButton.onClick.Clear();
				theButton.onClick.Add(new EventDelegate(this, "ConfirmJoinFight"));
			}
			theButton = g_Func.GetChildComponent<UIButton>(m_SW_joincheck.gameObject, "Cancel");
			if (theButton != null)
			{
				theButton.onClick.Clear();
				theButton.onClick.Add(new EventDelegate(this, "CancelJoinFight"));
			}
			CloseFightHintForm();
		}
	}
	/// <summary>
	/// Btn_again on the win panel re-runs the join flow directly through ConfirmJoinFight, without
	/// the confirmation panel.
	/// </summary>
	private void Link_Win()
	{
		m_SW_win = g_Func.GetChildComponent<Transform>(FShowObj, "SW_win");
		if (m_SW_win)
		{
			UIButton theButton = g_Func.GetChildComponent<UIButton>(m_SW_win.gameObject, "Btn_Close");
			if (theButton != null)
			{
				theButton.onClick.Clear();
				theButton.onClick.Add(new EventDelegate(this, "CloseWinForm"));
			}
			theButton = g_Func.GetChildComponent<UIButton>(m_SW_win.gameObject, "Btn_again");
			if (theButton != null)
			{
				theButton.onClick.Clear();
				theButton.onClick.Add(new EventDelegate(this, "ConfirmJoinFight"));
			}
			CloseWinForm();
		}
	}
	/// <summary>
	/// Mirrors Link_Win for the lose panel, including the direct rejoin through ConfirmJoinFight.
	/// </summary>
	private void Link_Lose()
	{
		m_SW_lose = g_Func.GetChildComponent<Transform>(FShowObj, "SW_lose");
		if (m_SW_lose)
		{
			UIButton theButton = g_Func.GetChildComponent<UIButton>(m_SW_lose.gameObject, "Btn_Close");
			if (theButton != null)
			{
				theButton.onClick.Clear();
				theButton.onClick.Add(new EventDelegate(this, "CloseLoseForm"));
			}
			theButton = g_Func.GetChildComponent<UIButton>(m_SW_lose.gameObject, "Btn_again");
			if (theButton != null)
			{
				theButton.onClick.Clear();
				theButton.onClick.Add(new EventDelegate(this, "ConfirmJoinFight"));
			}
			CloseLoseForm();
		}
	}
	/// <summary>
	/// The portrait atlases are cleared here, so the first SetPlayerHeadPic call sees a changed
	/// atlas and has no previous atlas to destroy.
	/// </summary>
	private void Link_WaitFight()
	{
		m_SW_waitform = g_Func.GetChildComponent<Transform>(FShowObj, "SW_waitform");
		if (m_SW_waitform)
		{
			UIButton theButton = g_Func.GetChildComponent<UIButton>(m_SW_waitform.gameObject, "Btn_Close");
			if (theButton != null)
			{
				theButton.onClick.Clear();
				theButton.onClick.Add(new EventDelegate(this, "CloseWaitFightForm"));
			}
			m_Label_location = g_Func.GetChildComponent<UILabel>(m_SW_waitform.gameObject, "Label_location");
			g_Func.SetLabelShow(m_Label_location, string.Empty);
			theButton = g_Func.GetChildComponent<UIButton>(m_SW_waitform.gameObject, "Btn_Leave");
			if (theButton != null)
			{
				theButton.onClick.Clear();
				theButton.onClick.Add(new EventDelegate(this, "AskLeaveTeam"));
			}
			m_Label_group = g_Func.GetChildComponent<UILabel>(m_SW_waitform.gameObject, "Label_group");
			g_Func.SetLabelShow(m_Label_group, string.Empty);
			for (int Count = 0; Count < m_EnemyFace.Length; Count++)
			{
				m_EnemyFace[Count] = g_Func.GetChildComponent<UISprite>(m_SW_waitform.gameObject, "TopPlayerPic" + Count.ToString());
				if (m_EnemyFace[Count] != null)
				{
					m_EnemyFace[Count].atlas = null;
				}
			}
			for (int Count = 0; Count < m_MySideFace.Length; Count++)
			{
				m_MySideFace[Count] = g_Func.GetChildComponent<UISprite>(m_SW_waitform.gameObject, "BottomPlayerPic" + Count.ToString());
				if (m_MySideFace[Count] != null)
				{
					m_MySideFace[Count].atlas = null;
				}
			}
			CloseWaitFightForm();
		}
	}
	/// <summary>
	/// Links the making panel. The material loop starts at 1 to match the 1-based child names and
	/// the recipe material indices. Each Parent_ItemPic button passes its slot number to
	/// OpenMaterialInfoForm.
	/// </summary>
	private void Link_MakingForm()
	{
		this.m_SW_creatform = g_Func.GetChildComponent<Transform>(FShowObj, "SW_creatform");
		if (this.m_SW_creatform)
		{
			UIButton theButton = g_Func.GetChildComponent<UIButton>(this.m_SW_creatform.gameObject, "Btn_Close");
			if (theButton != null)
			{
				theButton.onClick.Clear();
				theButton.onClick.Add(new EventDelegate(this, "CloseMakingForm"));
			}
			Transform anObj = g_Func.GetChildComponent<Transform>(this.m_SW_creatform.gameObject, "Siege_inform");
			if (anObj)
			{
				this.m_Label_OrgName = g_Func.GetChildComponent<UILabel>(anObj.gameObject, "Label_OrgName");
				g_Func.SetLabelShow(this.m_Label_OrgName, string.Empty);
				this.m_Label_StateName = g_Func.GetChildComponent<UILabel>(anObj.gameObject, "Label_StateName");
				g_Func.SetLabelShow(this.m_Label_StateName, string.Empty);
				theButton = g_Func.GetChildComponent<UIButton>(anObj.gameObject, "Btn_introduce");
				if (theButton != null)
				{
					theButton.onClick.Clear();
					theButton.onClick.Add(new EventDelegate(this, "OpenIntroduceForm"));
				}
			}
			anObj = g_Func.GetChildComponent<Transform>(this.m_SW_creatform.gameObject, "Creat_inform/MakingPanel");
			if (anObj)
			{
				this.m_Label_AttrInfo = g_Func.GetChildComponent<UILabel>(anObj.gameObject, "Label_AttrInfo");
				g_Func.SetLabelShow(this.m_Label_AttrInfo, string.Empty);
				this.m_Label_Desc = g_Func.GetChildComponent<UILabel>(anObj.gameObject, "Label_Desc");
				g_Func.SetLabelShow(this.m_Label_Desc, string.Empty);
				for (int Count = 1; Count < this.m_Materials.Length; Count++)
				{
					Transform anItemPicObj = g_Func.GetChildComponent<Transform>(anObj.gameObject, "Parent_ItemPic" + Count.ToString());
					if (anItemPicObj)
					{
						theButton = g_Func.GetComponent<UIButton>(anItemPicObj.gameObject);
						if (theButton != null)
						{
							theButton.onClick.Clear();
							EventDelegate aEvent = new EventDelegate(this, "OpenMaterialInfoForm");
							aEvent.parameters[0].value = Count;
							theButton.onClick.Add(aEvent);
						}
						m_Materials[Count].mItemPic = g_Func.GetChildComponent<UISprite>(anItemPicObj.gameObject, "ItemPic" + Count.ToString());
					}
					// The quantity label is looked up even when its Parent_ItemPic child is
					// missing, so the slot may have a label but no icon.
					m_Materials[Count].mQuant = g_Func.GetChildComponent<UILabel>(anObj.gameObject, "Label_Quant" + Count.ToString());
				}
				this.m_Label_Cost = g_Func.GetChildComponent<UILabel>(anObj.gameObject, "Label_Cost");
				g_Func.SetLabelShow(this.m_Label_Cost, string.Empty);
				// This label is hidden by alpha rather than deactivated. SetMakingInfo raises
				// alpha to 1 only for organization-only recipes.
				m_Label_limited = g_Func.GetChildComponent<UILabel>(anObj.gameObject, "Label_limited");
				if (m_Label_limited != null)
				{
					m_Label_limited.alpha = 0.0f;
				}
			}
			anObj = g_Func.GetChildComponent<Transform>(this.m_SW_creatform.gameObject, "Creat_inform/Item_box");
			if (anObj)
			{
				Transform ItemPic_Parent = g_Func.GetChildComponent<Transform>(anObj.gameObject, "ItemPic_Parent");
				if (ItemPic_Parent)
				{
					theButton = g_Func.GetComponent<UIButton>(ItemPic_Parent.gameObject);
					if (theButton != null)
					{
						theButton.onClick.Clear();
						EventDelegate aEvent = new EventDelegate(this, "OpenMakingInfoForm");
						theButton.onClick.Add(aEvent);
					}
					this.m_ItemPic = g_Func.GetChildComponent<UISprite>(ItemPic_Parent.gameObject, "ItemPic");
				}
				theButton = g_Func.GetChildComponent<UIButton>(anObj.gameObject, "btn_left");
				if (theButton != null)
				{
					theButton.onClick.Clear();
					theButton.onClick.Add(new EventDelegate(this, "ChoosePreItem"));
				}
				theButton = g_Func.GetChildComponent<UIButton>(anObj.gameObject, "btn_right");
				if (theButton != null)
				{
					theButton.onClick.Clear();
					theButton.onClick.Add(new EventDelegate(this, "ChooseNextItem"));
				}
			}
			theButton = g_Func.GetChildComponent<UIButton>(this.m_SW_creatform.gameObject, "Creat_inform/Btn_creat");
			if (theButton != null)
			{
				theButton.onClick.Clear();
				theButton.onClick.Add(new EventDelegate(this, "SendMakingItem"));
			}
			this.m_Label_SuccessRate = g_Func.GetChildComponent<UILabel>(this.m_SW_creatform.gameObject, "Creat_inform/Label_SuccessRate");
			g_Func.SetLabelShow(this.m_Label_SuccessRate, string.Empty);
			CloseMakingForm();
		}
	}
	private void Link_ActivityInfoForm()
	{
		m_SW_ActivityInfo = g_Func.GetChildComponent<Transform>(FShowObj, "SW_ActivityInfo");
		if (m_SW_ActivityInfo)
		{
			UIButton theButton = g_Func.GetChildComponent<UIButton>(m_SW_ActivityInfo.gameObject, "Btn_Close");
			if (theButton != null)
			{
				theButton.onClick.Clear();
				theButton.onClick.Add(new EventDelegate(this, "CloseActivityInfoForm"));
			}
			CloseActivityInfoForm();
		}
	}
	private void Link_StrongholdInfoForm()
	{
		m_SW_StrongholdInfo = g_Func.GetChildComponent<Transform>(FShowObj, "SW_StrongholdInfo");
		if (m_SW_StrongholdInfo)
		{
			UIButton theButton = g_Func.GetChildComponent<UIButton>(m_SW_StrongholdInfo.gameObject, "Btn_Close");
			if (theButton != null)
			{
				theButton.onClick.Clear();
				theButton.onClick.Add(new EventDelegate(this, "CloseStrongholdInfoForm"));
			}
			CloseStrongholdInfoForm();
		}
	}
	/// <summary>
	/// Btn_join and Btn_joined both call SendJoinFight. ChangejoinBtnCaption later decides which
	/// one is visible.
	/// </summary>
	private void Link_ScoreboardForm()
	{
		m_SW_scoreboard = g_Func.GetChildComponent<Transform>(FShowObj, "SW_scoreboard");
		if (m_SW_scoreboard)
		{
			UIButton theButton = g_Func.GetChildComponent<UIButton>(m_SW_scoreboard.gameObject, "Btn_Close");
			if (theButton != null)
			{
				theButton.onClick.Clear();
				theButton.onClick.Add(new EventDelegate(this, "CloseScoreboardForm"));
			}
			m_Btn_join = g_Func.GetChildComponent<UIButton>(m_SW_scoreboard.gameObject, "Btn_join");
			if (m_Btn_join != null)
			{
				m_Btn_join.onClick.Clear();
				m_Btn_join.onClick.Add(new EventDelegate(this, "SendJoinFight"));
				g_Func.SetGOActive(m_Btn_join, true);
			}
			m_Btn_joined = g_Func.GetChildComponent<UIButton>(m_SW_scoreboard.gameObject, "Btn_joined");
			if (m_Btn_joined != null)
			{
				m_Btn_joined.onClick.Clear();
				m_Btn_joined.onClick.Add(new EventDelegate(this, "SendJoinFight"));
				g_Func.SetGOActive(m_Btn_joined, false);
			}
			Transform anObj = g_Func.GetChildComponent<Transform>(m_SW_scoreboard.gameObject, "Sprite_siege");
			if (anObj)
			{
				m_Label_Score_StateName = g_Func.GetChildComponent<UILabel>(anObj.gameObject, "Label_Score_StateName");
				g_Func.SetLabelShow(m_Label_Score_StateName, string.Empty);
				theButton = g_Func.GetChildComponent<UIButton>(anObj.gameObject, "btn_event");
				if (theButton != null)
				{
					theButton.onClick.Clear();
					theButton.onClick.Add(new EventDelegate(this, "OpenActivityInfoForm"));
				}
			}
			anObj = g_Func.GetChildComponent<Transform>(m_SW_scoreboard.gameObject, "member_scorelist");
			if (anObj)
			{
				// The template row is hidden here and becomes row 0 of the member pool.
				// OpenScoreboardForm activates rows as it fills them.
				m_GridObj_Member = g_Func.GetChildComponent<UIGrid>(anObj.gameObject, "ScrollView_Member/GridObj_Member");
				if (m_GridObj_Member)
				{
					m_parent_Member = g_Func.GetChildComponent<Transform>(m_GridObj_Member.gameObject, "parent_Member");
					g_Func.SetGOActive(m_parent_Member, false);
					m_GridObj_Member.enabled = true;
				}
			}
			anObj = g_Func.GetChildComponent<Transform>(m_SW_scoreboard.gameObject, "guild_scorelist");
			if (anObj)
			{
				m_GridObj_OrgScoreList = g_Func.GetChildComponent<UIGrid>(anObj.gameObject, "ScrollView_OrgScoreList/GridObj_OrgScoreList");
				if (m_GridObj_OrgScoreList)
				{
					m_parent_OrgScoreList = g_Func.GetChildComponent<Transform>(m_GridObj_OrgScoreList.gameObject, "parent_OrgScoreList");
					g_Func.SetGOActive(m_parent_OrgScoreList, false);
					m_GridObj_OrgScoreList.enabled = true;
				}
			}
			// Fixed own-organization row. Its rank, name and score labels are cleared until
			// OpenScoreboardForm has a positive rank to show.
			anObj = g_Func.GetChildComponent<Transform>(m_SW_scoreboard.gameObject, "Sprite_mygroup");
			if (anObj)
			{
				m_Sprite_mygroup.m_Parent = anObj;
				m_Sprite_mygroup.m_FocusPic = null;
				m_Sprite_mygroup.m_Lab_Rank = g_Func.GetChildComponent<UILabel>(anObj.gameObject, "Label_ranklist");
				g_Func.SetLabelShow(m_Sprite_mygroup.m_Lab_Rank, string.Empty);
				m_Sprite_mygroup.m_Lab_Name = g_Func.GetChildComponent<UILabel>(anObj.gameObject, "Label_nglist");
				g_Func.SetLabelShow(m_Sprite_mygroup.m_Lab_Name, string.Empty);
				m_Sprite_mygroup.m_Lab_Score = g_Func.GetChildComponent<UILabel>(anObj.gameObject, "Label_scorelist");
				g_Func.SetLabelShow(m_Sprite_mygroup.m_Lab_Score, string.Empty);
			}
			anObj = g_Func.GetChildComponent<Transform>(m_SW_scoreboard.gameObject, "Sprite_myscore");
			if (anObj)
			{
				m_Sprite_myscore.m_Parent = anObj;
				m_Sprite_myscore.m_FocusPic = null;
				m_Sprite_myscore.m_Lab_Rank = g_Func.GetChildComponent<UILabel>(anObj.gameObject, "Label_ranklist");
				g_Func.SetLabelShow(m_Sprite_myscore.m_Lab_Rank, string.Empty);
				m_Sprite_myscore.m_Lab_Name = g_Func.GetChildComponent<UILabel>(anObj.gameObject, "Label_memberlist");
				g_Func.SetLabelShow(m_Sprite_myscore.m_Lab_Name, string.Empty);
				m_Sprite_myscore.m_Lab_Score = g_Func.GetChildComponent<UILabel>(anObj.gameObject, "Label_scorelist");
				g_Func.SetLabelShow(m_Sprite_myscore.m_Lab_Score, string.Empty);
			}
			CloseScoreboardForm();
		}
	}
	/// <summary>
	/// Only the change to visible does work. Hiding leaves the sub-panels and the selection as they
	/// were.
	/// </summary>
	public override void OnShowStateChange()
	{
		if (FShowObj == null)
		{
			return;
		}
		if (Visible)
		{
			OnAppearDo();
			return;
		}
	}
	/// <summary>
	/// Repaints ownership on the map, resets every castle toggle, then selects one stronghold. A
	/// positive miClickStateIdx left in the manager wins over the default of 1. It is reset to 0 so
	/// that it applies only once.
	/// </summary>
	private void OnAppearDo()
	{
		SetStateInfo();
		for (int i = 1; i < m_StateObjInfoList.Length; i++)
		{
			if (this.m_StateObjInfoList[i].m_Castle_Tog)
			{
				// An NGUI toggle in a group with optionCanBeNone false can refuse to switch off.
				// The flag is raised just for this reset and restored so a user click cannot leave
				// no stronghold selected.
				this.m_StateObjInfoList[i].m_Castle_Tog.optionCanBeNone = true;
				this.m_StateObjInfoList[i].m_Castle_Tog.value = false;
				this.m_StateObjInfoList[i].m_Castle_Tog.optionCanBeNone = false;
			}
		}
		this.m_iClickStateIdx = 1;
		if (OrgOccupiedBattleMgr != null && OrgOccupiedBattleMgr.miClickStateIdx > 0)
		{
			this.m_iClickStateIdx = OrgOccupiedBattleMgr.miClickStateIdx;
			OrgOccupiedBattleMgr.miClickStateIdx = 0;
		}
		// The toggles were all just reset to off, so turning this one on raises onChange. That
		// reaches DoClickState through DoClickCastle. Without a toggle, the stronghold is selected
		// directly.
		if (m_StateObjInfoList[m_iClickStateIdx].m_Castle_Tog)
		{
			m_StateObjInfoList[m_iClickStateIdx].m_Castle_Tog.value = true;
		}
		else
		{
			DoClickState(m_iClickStateIdx);
		}
	}
	/// <summary>
	/// Bound to Btn_Close. Also closes the waiting panel and any item pop-up opened through
	/// CMainForm before hiding the form.
	/// </summary>
	public void DoDisappear()
	{
		CloseWaitFightForm();
		if (CMainForm.Instance != null)
		{
			CMainForm.Instance.PopInfoClose();
		}
		Disappear();
	}
	/// <summary>
	/// A toggle group raises onChange both for the toggle turning off and for the one turning on.
	/// Only the toggle that is now on goes on to DoClickState.
	/// </summary>
	private void DoClickCastle(UIToggle uitog, int iStateIdx)
	{
		if (uitog == null)
		{
			return;
		}
		if (!uitog.value)
		{
			return;
		}
		DoClickState(iStateIdx);
	}
	/// <summary>
	/// First resets the info side to an unoccupied look and clears the selection. The selection is
	/// restored only when iStateIdx is in range and the manager knows the stronghold, so a bad
	/// index leaves m_iClickStateIdx at 0 with a red flag. While the activity is off, each chest
	/// shows either a bright button with a red hint or a gray button. The choice depends on the
	/// player's box-status byte for this stronghold and on the player's score there.
	/// </summary>
	private void DoClickState(int iStateIdx)
	{
		if (mPlayer == null)
		{
			return;
		}
		if (OrgOccupiedBattleMgr == null)
		{
			return;
		}
		g_Func.SetGOActive(m_Btn_Reward01, false);
		g_Func.SetGOActive(m_Btn_Reward01_Gray, false);
		g_Func.SetGOActive(m_Btn_Reward02, false);
		g_Func.SetGOActive(m_Btn_Reward02_Gray, false);
		g_Func.SetGOActive(m_Reward01_RedHint, false);
		g_Func.SetGOActive(m_Reward02_RedHint, false);
		g_Func.SetGOActive(m_Btn_LookScore, false);
		g_Func.SetLabelShow(m_Label_Guild, "尚无组织佔领");
		g_Func.SetLabelShow(m_Label_Post, "[5271ad]本据点尚无组织佔领");
		this.m_iClickStateIdx = 0;
		COneState tState = OrgOccupiedBattleMgr.GetStateInfo(iStateIdx);
		string strName = GetStateName(iStateIdx);
		if (iStateIdx <= 0 || iStateIdx >= m_StateObjInfoList.Length || tState == null)
		{
			ShowFlagColor(CUI_OrgOccupiedBattleForm.E_FlagColor.Red);
			g_Func.SetLabelShow(m_Label_Guild, "尚无组织佔领");
			g_Func.SetLabelShow(m_Label_Name, strName);
			return;
		}
		this.m_iClickStateIdx = iStateIdx;
		bool bIsMy = false;
		// An OwnOrgSerialNo of 0 means unowned, so a player without an organization never counts
		// as the owner.
		if (tState.OwnOrgSerialNo > 0 && mPlayer.OrgSerial == tState.OwnOrgSerialNo)
		{
			ShowFlagColor(CUI_OrgOccupiedBattleForm.E_FlagColor.Blue);
			bIsMy = true;
		}
		else
		{
			ShowFlagColor(CUI_OrgOccupiedBattleForm.E_FlagColor.Red);
		}
		g_Func.SetLabelShow(m_Label_Name, strName);
		// While the activity is on, both bright chest buttons show with no hints. Pressing them
		// then only opens the descriptions.
		if (OrgOccupiedBattleMgr.mbStartAction)
		{
			g_Func.SetGOActive(m_Btn_Reward01, true);
			g_Func.SetGOActive(m_Btn_Reward01_Gray, false);
			g_Func.SetGOActive(m_Btn_Reward02, true);
			g_Func.SetGOActive(m_Btn_Reward02_Gray, false);
			g_Func.SetGOActive(m_Reward01_RedHint, false);
			g_Func.SetGOActive(m_Reward02_RedHint, false);
			g_Func.SetLabelShow(m_Label_Guild, "据点争夺中");
		}
		else
		{
			// Unowned strongholds keep the default texts set above and show only the score button
			// and chests.
			if (tState.OwnOrgSerialNo > 0)
			{
				g_Func.SetLabelShow(m_Label_Guild, tState.OwnOrgName);
				g_Func.SetLabelShow(m_Label_Post, string.Format("[5271ad]本据点由[0000FF]{0:S}[5271ad]率领的[FF7F00]{1:S}[5271ad]组织佔领", tState.OwnOrgChiefName, tState.OwnOrgName));
			}
			g_Func.SetGOActive(m_Btn_LookScore, true);
			byte ucIndex = tState.Index;
			byte ucBoxList = mPlayer.GetMyGetStateBoxStatusList(ucIndex);
			// Chest 1 is claimable when GetBitVal(1, ...) is 0 and the player has a non-zero score
			// here. Example: bit clear, score 40 gives a bright button with hint; bit set or score
			// 0 gives the gray button.
			bool bShowRedHint = g_Func.GetBitVal(1, ucBoxList) == 0;
			if (OrgOccupiedBattleMgr.GetMyStateScore(iStateIdx) == 0)
			{
				bShowRedHint = false;
			}
			g_Func.SetGOActive(m_Btn_Reward01, bShowRedHint);
			g_Func.SetGOActive(m_Btn_Reward01_Gray, !bShowRedHint);
			g_Func.SetGOActive(m_Reward01_RedHint, bShowRedHint);
			// Chest 2 follows bit 2 with the same score rule, but only for the owning
			// organization. Every other player sees it gray.
			if (bIsMy)
			{
				bShowRedHint = g_Func.GetBitVal(2, ucBoxList) == 0;
				if (OrgOccupiedBattleMgr.GetMyStateScore(iStateIdx) == 0)
				{
					bShowRedHint = false;
				}
				g_Func.SetGOActive(m_Btn_Reward02, bShowRedHint);
				g_Func.SetGOActive(m_Btn_Reward02_Gray, !bShowRedHint);
				g_Func.SetGOActive(m_Reward02_RedHint, bShowRedHint);
			}
			else
			{
				g_Func.SetGOActive(m_Btn_Reward02, false);
				g_Func.SetGOActive(m_Btn_Reward02_Gray, true);
				g_Func.SetGOActive(m_Reward02_RedHint, false);
			}
		}
	}
	/// <summary>
	/// Btn_Check dispatch: the making panel while the activity is off, the scoreboard while it is
	/// on.
	/// </summary>
	private void OpenStateInfoForm()
	{
		if (OrgOccupiedBattleMgr == null)
		{
			return;
		}
		if (!OrgOccupiedBattleMgr.mbStartAction)
		{
			this.OpenMakingForm();
			return;
		}
		this.OpenStateInfoForm2();
	}
	/// <summary>
	/// Requests the selected stronghold's organization scores and shows the panel at once. Rows are
	/// drawn by OpenScoreboardForm, which FreshScoreboard runs only while this panel is active, so
	/// the panel must be shown before the reply arrives.
	/// </summary>
	private void OpenStateInfoForm2()
	{
		if (OrgOccupiedBattleMgr != null)
		{
			OrgOccupiedBattleMgr.C_SSendGetStateAllOrgScoreInfo(m_iClickStateIdx);
		}
		g_Func.SetGOActive(m_SW_scoreboard, true);
	}
	/// <summary>
	/// Does nothing without a valid selection. While the activity is on, a chest press only shows
	/// its description. Otherwise the press is a claim: once CheckGetReward passes, message 187/7
	/// carries the stronghold index and the chest index, one byte each via ByteToChar.
	/// </summary>
	private void OpenRewardDescriptionForm(int iChestIdx)
	{
		if (OrgOccupiedBattleMgr == null)
		{
			return;
		}
		if (m_iClickStateIdx <= 0)
		{
			return;
		}
		if (OrgOccupiedBattleMgr.mbStartAction)
		{
			OpenRewardDescriptionForm2(iChestIdx);
		}
		else
		{
			if (CheckGetReward(m_iClickStateIdx, iChestIdx))
			{
				WL.GameManager.FConnect.SedMessage(187, 7, Game.Connect.CBaseConnect.ByteToChar((byte)m_iClickStateIdx) + Game.Connect.CBaseConnect.ByteToChar((byte)iChestIdx));
			}
		}
	}
	/// <summary>
	/// Index 1 shows RewardInfo01. Any other index shows RewardInfo02.
	/// </summary>
	private void OpenRewardDescriptionForm2(int iChestIdx)
	{
		g_Func.SetGOActive(m_SW_rewardcheck, true);
		bool bChestIdx1 = iChestIdx == 1;
		g_Func.SetGOActive(m_ChestInfo1, bChestIdx1);
		g_Func.SetGOActive(m_ChestInfo2, !bChestIdx1);
	}
	private void CloseRewardDescriptionForm()
	{
		g_Func.SetGOActive(m_SW_rewardcheck, false);
	}
	private void OpenFightHintForm()
	{
		g_Func.SetGOActive(m_SW_joincheck, true);
	}
	public void CloseFightHintForm()
	{
		g_Func.SetGOActive(m_SW_joincheck, false);
	}
	/// <summary>
	/// Closes the confirmation and result panels before checking, so they end up closed even when
	/// the check fails. The request 187/4 carries a single byte, the selected stronghold index.
	/// </summary>
	private void ConfirmJoinFight()
	{
		CloseFightHintForm();
		CloseWinForm();
		CloseLoseForm();
		if (CheckCanJoinFight())
		{
			WL.GameManager.FConnect.SedMessage(187, 4, Game.Connect.CBaseConnect.ByteToChar((byte)m_iClickStateIdx));
		}
	}
	/// <summary>
	/// Tests conditions in a fixed order and shows a short message for the first one that fails.
	/// The order is: stall flags, PK queue, dungeon status not INIT, cooperative fight, traffic
	/// organization index, activity off, mbSendJoinFight or mbyWaittingFight already set, team
	/// member, organization under 15 members, no organization, then a leader whose partners are in
	/// another organization. Passing sets mbSendJoinFight as a side effect, and this class only
	/// ever sets it.
	/// </summary>
	private bool CheckCanJoinFight()
	{
		bool bIsTrue = false;
		if (mPlayer == null)
		{
			return bIsTrue;
		}
		if (OrgOccupiedBattleMgr == null)
		{
			return bIsTrue;
		}
		if (WL.GameManager == null)
		{
			return bIsTrue;
		}
		if (WL.GameManager.PkManager == null)
		{
			return bIsTrue;
		}
		if (mPlayer.isVender || mPlayer.isStallPet || mPlayer.isStallUtensil)
		{
			AC_shortMsgForm.showMsg("摆摊中,取消操作", 1f);
			return bIsTrue;
		}
		if (WL.GameManager.PkManager.IsInPkQueue)
		{
			AC_shortMsgForm.showMsg("请先离开对战", 1.5f);
			return bIsTrue;
		}
		if (mPlayer.DupStatus.Status != Game.Type.E_PlayerDupStatus.PlayerDupStatus_INIT)
		{
			AC_shortMsgForm.showMsg("请先离开副本", 1.5f);
			return bIsTrue;
		}
		if (mPlayer.miCooperateFightIdx > 0)
		{
			AC_shortMsgForm.showMsg("请先离开协力战", 1.5f);
			return bIsTrue;
		}
		if (mPlayer.byTraOrgIdx != 0)
		{
			AC_shortMsgForm.showMsg("请先离开大型交通工具", 2f);
			return bIsTrue;
		}
		if (!OrgOccupiedBattleMgr.mbStartAction)
		{
			AC_shortMsgForm.showMsg("活动尚未开始", 1.5f);
			return bIsTrue;
		}
		if (OrgOccupiedBattleMgr.mbSendJoinFight)
		{
			AC_shortMsgForm.showMsg("不可重复报名", 1.5f);
			return bIsTrue;
		}
		if (mPlayer.mbyWaittingFight > 0)
		{
			AC_shortMsgForm.showMsg("不可重复报名", 1.5f);
			return bIsTrue;
		}
		if (mPlayer.TeamStatus == Game.Type.Role.E_TeamStatus.Member)
		{
			AC_shortMsgForm.showMsg("队员不可报名", 1.5f);
			return bIsTrue;
		}
		// The 15-member rule applies only when the player has an organization. Without one, the
		// next check reports the missing organization instead. Example: 14 members is refused, 15
		// passes.
		if (WL.GameManager.OrganManager != null && mPlayer.OrgSerial > 0)
		{
			int aOrgMemberCount = WL.GameManager.OrganManager.Se_MemberNum;
			if (aOrgMemberCount < 15)
			{
				AC_shortMsgForm.showMsg("组织人数未满15人，不可报名", 1.5f);
				return bIsTrue;
			}
		}
		if (mPlayer.OrgSerial <= 0)
		{
			AC_shortMsgForm.showMsg("请先加入组织，才可参加活动", 1.5f);
			return bIsTrue;
		}
		// Partner slots 1..3 are scanned. A partner that HumManage cannot find is skipped rather
		// than refused.
		if (mPlayer.TeamStatus == Game.Type.Role.E_TeamStatus.Leader)
		{
			for (int i = 1; i <= 3; i++)
			{
				if (mPlayer.Team.Partner[i].ID > 0)
				{
					CBasePlayer tiMembarPre = WL.GameManager.HumManage.FindPlayer(mPlayer.Team.Partner[i].ID);
					if (tiMembarPre != null)
					{
						if (mPlayer.OrgSerial != tiMembarPre.OrgSerial)
						{
							AC_shortMsgForm.showMsg("队员跟队长需为同组织，才可报名", 1.5f);
							return bIsTrue;
						}
					}
				}
			}
		}
		OrgOccupiedBattleMgr.mbSendJoinFight = true;
		bIsTrue = true;
		return bIsTrue;
	}
	/// <summary>
	/// Gate for a chest claim. The chest index must be 1 or 2, the stronghold must be known, and
	/// the player must have an organization. The activity must be off and at least one inventory
	/// grid must be empty. The chest's bit in the box-status byte must be clear, meaning not yet
	/// taken, and the player's score there must be non-zero. Only the last five failures show a
	/// message.
	/// </summary>
	private bool CheckGetReward(int iClickStateIdx, int iChestIdx)
	{
		bool bIsTrue = false;
		if (iClickStateIdx <= 0)
		{
			return bIsTrue;
		}
		if (iChestIdx <= 0 || iChestIdx > 2)
		{
			return bIsTrue;
		}
		if (mPlayer == null)
		{
			return bIsTrue;
		}
		if (OrgOccupiedBattleMgr == null)
		{
			return bIsTrue;
		}
		COneState tOneState = OrgOccupiedBattleMgr.GetStateInfo(iClickStateIdx);
		if (tOneState == null)
		{
			return bIsTrue;
		}
		if (mPlayer.OrgSerial <= 0)
		{
			AC_shortMsgForm.showMsg("无组织不可领奖", 1.5f);
			return bIsTrue;
		}
		if (OrgOccupiedBattleMgr.mbStartAction)
		{
			AC_shortMsgForm.showMsg("据点战活动期间，不能领奖", 1.5f);
			return bIsTrue;
		}
		if (WL.GameManager.ThingManage.GetEmptyGridCount() == 0)
		{
			AC_shortMsgForm.showMsg("物品栏空间不足，请清理足够的空间再领取奖励", 1.5f);
			return bIsTrue;
		}
		byte ucIndex = tOneState.Index;
		byte ucBoxList = mPlayer.GetMyGetStateBoxStatusList(ucIndex);
		// The chest index doubles as the bit selector, so chest 1 reads bit 1 and chest 2 reads
		// bit 2, the same bits DoClickState uses for the hints.
		bool bHasGet = g_Func.GetBitVal((byte)iChestIdx, ucBoxList) > 0;
		if (bHasGet)
		{
			AC_shortMsgForm.showMsg("宝箱已领取", 1.5f);
			return bIsTrue;
		}
		if (OrgOccupiedBattleMgr.GetMyStateScore(iClickStateIdx) == 0)
		{
			AC_shortMsgForm.showMsg("没参与此据点战斗，无法领宝", 1.5f);
			return bIsTrue;
		}
		bIsTrue = true;
		return bIsTrue;
	}
	private void CancelJoinFight()
	{
		CloseFightHintForm();
	}
	private void OpenWinForm()
	{
		g_Func.SetGOActive(m_SW_win, true);
	}
	private void CloseWinForm()
	{
		g_Func.SetGOActive(m_SW_win, false);
	}
	private void OpenLoseForm()
	{
		g_Func.SetGOActive(m_SW_lose, true);
	}
	private void CloseLoseForm()
	{
		g_Func.SetGOActive(m_SW_lose, false);
	}
	/// <summary>
	/// Public refresh for the waiting panel. It reopens the panel and redraws the location and all
	/// eight portraits.
	/// </summary>
	public void FreshWaitFightForm()
	{
		OpenWaitFightForm();
	}
	/// <summary>
	/// Redraws the chest buttons only when the update is for the stronghold currently selected.
	/// </summary>
	public void FreshChestStatus(byte byClickStateIdx)
	{
		if (byClickStateIdx != m_iClickStateIdx)
		{
			return;
		}
		DoClickState(byClickStateIdx);
	}
	/// <summary>
	/// Result 1 opens the win panel and 2 opens the lose panel; any other value opens neither. The
	/// waiting panel is closed and the scoreboard request is sent in every case once the manager
	/// exists.
	/// </summary>
	public void FreshFightResult()
	{
		if (OrgOccupiedBattleMgr == null)
		{
			return;
		}
		CloseWinForm();
		CloseLoseForm();
		CloseWaitFightForm();
		if (OrgOccupiedBattleMgr.mbyFightResul == 1)
		{
			OpenWinForm();
		}
		else if (OrgOccupiedBattleMgr.mbyFightResul == 2)
		{
			OpenLoseForm();
		}
		OpenStateInfoForm2();
	}
	/// <summary>
	/// Shows the waiting panel with the selected stronghold's name. Every portrait is first reset
	/// with ID 0, then filled for slots 0..3 from GetEnemySidePID and GetMySidePID.
	/// SetPlayerHeadPic hides any slot whose ID FindPlayer cannot resolve.
	/// </summary>
	private void OpenWaitFightForm()
	{
		if (mPlayer == null)
		{
			return;
		}
		if (OrgOccupiedBattleMgr == null)
		{
			return;
		}
		if (m_SW_waitform)
		{
			g_Func.SetGOActive(m_SW_waitform, true);
			g_Func.SetLabelShow(m_Label_location, GetStateName(m_iClickStateIdx));
			for (int i = 0; i < m_EnemyFace.Length; i++)
			{
				SetPlayerHeadPic(m_EnemyFace[i], 0);
			}
			for (int i = 0; i < m_MySideFace.Length; i++)
			{
				SetPlayerHeadPic(m_MySideFace[i], 0);
			}
			for (int i = 0; i <= 3; i++)
			{
				SetPlayerHeadPic(m_EnemyFace[i], OrgOccupiedBattleMgr.GetEnemySidePID(i));
				SetPlayerHeadPic(m_MySideFace[i], OrgOccupiedBattleMgr.GetMySidePID(i));
			}
		}
	}
	public void CloseWaitFightForm()
	{
		g_Func.SetGOActive(m_SW_waitform, false);
	}
	/// <summary>
	/// Without a team, the leave request is sent at once. Leaders and members first confirm through
	/// the dialog, whose confirm callback is LeaveTeam. Any other team status does nothing.
	/// </summary>
	private void AskLeaveTeam()
	{
		if (mPlayer == null)
		{
			return;
		}
		if (mPlayer.TeamStatus == Game.Type.Role.E_TeamStatus.None)
		{
			this.LeaveTeam();
			return;
		}
		if (mPlayer.TeamStatus == Game.Type.Role.E_TeamStatus.Leader)
		{
			Game.Logic.UIHandle.Se_TalkMsgFormPlus.showMsg(this.LeaveTeam, g_Func.DoNothing(), "队长取消参加活动，队伍将自动解散\n是否确定离开？", false);
			return;
		}
		if (mPlayer.TeamStatus == Game.Type.Role.E_TeamStatus.Member)
		{
			Game.Logic.UIHandle.Se_TalkMsgFormPlus.showMsg(this.LeaveTeam, g_Func.DoNothing(), "取消参加活动，将自动脱离队伍\n是否确定离开？", false);
		}
	}
	/// <summary>
	/// Sends 187/5 with an empty body and closes the waiting panel immediately, without waiting for
	/// a reply.
	/// </summary>
	private void LeaveTeam()
	{
		WL.GameManager.FConnect.SedMessage(187, 5, string.Empty);
		CloseWaitFightForm();
	}
	/// <summary>
	/// Shows the making panel for the selected stronghold, reloads its recipe list and moves the
	/// cursor back to the first recipe before drawing. The owner label stays empty for an unknown
	/// or unowned stronghold.
	/// </summary>
	private void OpenMakingForm()
	{
		if (mPlayer == null)
		{
			return;
		}
		if (OrgOccupiedBattleMgr == null)
		{
			return;
		}
		g_Func.SetGOActive(m_SW_creatform, true);
		COneState tState = OrgOccupiedBattleMgr.GetStateInfo(m_iClickStateIdx);
		string strName = GetStateName(m_iClickStateIdx);
		m_MakingInfoList = DataMgrs.OrgOccupiedBattleData.GetOne(m_iClickStateIdx);
		m_iMakingItemIdx = 1;
		if (tState == null || string.IsNullOrEmpty(tState.OwnOrgName))
		{
			g_Func.SetLabelShow(m_Label_OrgName, string.Empty);
		}
		else
		{
			g_Func.SetLabelShow(m_Label_OrgName, tState.OwnOrgName);
		}
		g_Func.SetLabelShow(m_Label_StateName, strName);
		SetMakingInfo();
	}
	/// <summary>
	/// Redraws only when the update matches both the selected stronghold and the recipe on show,
	/// and the making panel is open.
	/// </summary>
	public void FreshMakingInfo(int iIndex, int iMakingItemIdx)
	{
		if (iIndex != m_iClickStateIdx)
		{
			return;
		}
		if (iMakingItemIdx != this.m_iMakingItemIdx)
		{
			return;
		}
		if (m_SW_creatform && m_SW_creatform.gameObject.activeSelf)
		{
			SetMakingInfo();
		}
	}
	/// <summary>
	/// Also closes any item pop-up, since material and item icons in this panel open one through
	/// CMainForm.
	/// </summary>
	public void CloseMakingForm()
	{
		if (CMainForm.Instance != null)
		{
			CMainForm.Instance.PopInfoClose();
		}
		g_Func.SetGOActive(m_SW_creatform, false);
	}
	private void OpenActivityInfoForm()
	{
		g_Func.SetGOActive(m_SW_ActivityInfo, true);
	}
	private void CloseActivityInfoForm()
	{
		g_Func.SetGOActive(m_SW_ActivityInfo, false);
	}
	private void OpenStrongholdInfoForm()
	{
		g_Func.SetGOActive(m_SW_StrongholdInfo, true);
	}
	private void CloseStrongholdInfoForm()
	{
		g_Func.SetGOActive(m_SW_StrongholdInfo, false);
	}
	private void OpenIntroduceForm()
	{
		OpenStrongholdInfoForm();
	}
	/// <summary>
	/// Returns the item ID of the recipe on show, or 0 if the cursor is outside 1..Count, the list
	/// is null or empty, the entry is null, or the item table returns ID 0 for it.
	/// </summary>
	public ushort GetMakingID()
	{
		ushort usID = 0;
		if (m_iMakingItemIdx <= 0)
		{
			return usID;
		}
		if (m_MakingInfoList == null || m_MakingInfoList.Count == 0)
		{
			return usID;
		}
		if (m_iMakingItemIdx > m_MakingInfoList.Count)
		{
			return usID;
		}
		CMakingInfo tInfo = m_MakingInfoList[m_iMakingItemIdx - 1];
		if (tInfo == null)
		{
			return usID;
		}
		COneItemData aItem = DataMgrs.ItemData.GetOneItem(tInfo.MakingID);
		if (aItem.ID == 0)
		{
			return usID;
		}
		return aItem.ID;
	}
	/// <summary>
	/// Applies the same checks as GetMakingID and also requires iIdx in 1..4. It then returns that
	/// material slot's MID from the recipe; the draw and send loops treat 0 as the end of the
	/// material list.
	/// </summary>
	public ushort GetMaterialID(int iIdx)
	{
		ushort usID = 0;
		if (iIdx <= 0 || iIdx > 4)
		{
			return usID;
		}
		if (m_iMakingItemIdx <= 0)
		{
			return usID;
		}
		if (m_MakingInfoList == null || m_MakingInfoList.Count == 0)
		{
			return usID;
		}
		if (m_iMakingItemIdx > m_MakingInfoList.Count)
		{
			return usID;
		}
		CMakingInfo tInfo = m_MakingInfoList[m_iMakingItemIdx - 1];
		if (tInfo == null)
		{
			return usID;
		}
		COneItemData aItem = DataMgrs.ItemData.GetOneItem(tInfo.MakingID);
		if (aItem.ID == 0)
		{
			return usID;
		}
		return tInfo.MakingMaterials[iIdx].MID;
	}
	/// <summary>
	/// Only the slot number and the item kind go to the pop-up holder. The material itself is not
	/// looked up here.
	/// </summary>
	private void OpenMaterialInfoForm(int iIdx)
	{
		this.ShowThingInfo.DoEquipImgInit(iIdx, Game.Type.E_Itemkind.StateMaterialItem);
		CMainForm.Instance.ShowPopItemInfo(true, this.ShowThingInfo, Game.Type.E_PopInfoShowkind.StateShowItemInfo, true, true);
	}
	private void OpenMakingInfoForm()
	{
		this.ShowThingInfo.DoEquipImgInit(1, Game.Type.E_Itemkind.StateMakingItem);
		CMainForm.Instance.ShowPopItemInfo(true, this.ShowThingInfo, Game.Type.E_PopInfoShowkind.StateShowItemInfo, true, true);
	}
	/// <summary>
	/// Steps back and wraps: with 3 recipes the cursor goes 2 → 1 → 3.
	/// </summary>
	private void ChoosePreItem()
	{
		if (m_MakingInfoList == null || m_MakingInfoList.Count == 0)
		{
			return;
		}
		m_iMakingItemIdx--;
		if (m_iMakingItemIdx <= 0)
		{
			m_iMakingItemIdx = m_MakingInfoList.Count;
		}
		SetMakingInfo();
	}
	/// <summary>
	/// Steps forward and wraps: with 3 recipes the cursor goes 2 → 3 → 1.
	/// </summary>
	private void ChooseNextItem()
	{
		if (m_MakingInfoList == null || m_MakingInfoList.Count == 0)
		{
			return;
		}
		m_iMakingItemIdx++;
		if (m_iMakingItemIdx > m_MakingInfoList.Count)
		{
			m_iMakingItemIdx = 1;
		}
		SetMakingInfo();
	}
	/// <summary>
	/// Repeats SetMakingInfo's cost math as a local gate before sending the request. Each failed
	/// check shows a message and sends nothing. The stronghold must be known, the activity must be
	/// off, and an organization-only recipe needs the owning organization. The player also needs
	/// enough gold, enough empty grids and enough of each material.
	/// </summary>
	private void SendMakingItem()
	{
		if (mPlayer == null)
		{
			return;
		}
		if (OrgOccupiedBattleMgr == null)
		{
			return;
		}
		if (m_MakingInfoList == null || m_MakingInfoList.Count <= 0)
		{
			return;
		}
		if (m_iMakingItemIdx > m_MakingInfoList.Count)
		{
			return;
		}
		if (m_iClickStateIdx <= 0)
		{
			return;
		}
		CMakingInfo tMakingInfo = m_MakingInfoList[m_iMakingItemIdx - 1];
		if (tMakingInfo == null)
		{
			return;
		}
		COneState tState = OrgOccupiedBattleMgr.GetStateInfo(m_iClickStateIdx);
		if (tState == null)
		{
			return;
		}
		bool bIsMy = false;
		if (tState.OwnOrgSerialNo > 0 && mPlayer.OrgSerial == tState.OwnOrgSerialNo)
		{
			bIsMy = true;
		}
		int iNeedMaterialCount = 0;
		int iHasMaterialCount = 0;
		int iEmptyGrid = 0;
		int iNeedMakingGrid = 0;
		if (OrgOccupiedBattleMgr.mbStartAction)
		{
			AC_shortMsgForm.showMsg("据点战活动期间，不能制作", 1.5f);
			return;
		}
		float fCost = 0f;
		byte ucHasStateCount = 0;
		if (bIsMy)//我方与自己争夺的减成
		{
			ucHasStateCount = OrgOccupiedBattleMgr.GetOwnStateCount((uint)mPlayer.OrgSerial);
		}
		// Reduction multiplier, applied only when the player's organization owns this stronghold:
		// (100 - owned × 10) / 100, never below 0. Example: owns 3 → 0.7, so cost 250 becomes
		// CeilToInt(175) = 175 and a material quantity of 3 becomes CeilToInt(2.1) = 3. Owning 10
		// or more makes everything free.
		float fMultiple = (100 - ucHasStateCount * 10) / 100f;
		if (fMultiple < 0f)
		{
			fMultiple = 0f;
		}
		if (tMakingInfo.IsOrgItem == 1)
		{
			if (tState.OwnOrgSerialNo == 0 || tState.OwnOrgSerialNo != mPlayer.OrgSerial)
			{
				AC_shortMsgForm.showMsg("只有佔领据点的组织成员可以制作", 1.5f);
				return;
			}
		}
		fCost = Mathf.CeilToInt(tMakingInfo.MakingCost * fMultiple);
		if (fCost > mPlayer.Gold)
		{
			AC_shortMsgForm.showMsg("身上没有足够的制作费用", 1.5f);
			return;
		}
		// Stackable items need one empty grid in total. Other items need one grid for each unit
		// made.
		iNeedMakingGrid = tMakingInfo.MakingQuant;
		if (DataMgrs.ItemData.GetCanOverlap(tMakingInfo.MakingID) == true)
		{
			iNeedMakingGrid = 1;
		}
		iEmptyGrid = WL.GameManager.ThingManage.GetEmptyGridCount();
		if (iNeedMakingGrid > iEmptyGrid)
		{
			AC_shortMsgForm.showMsg("身上空间不足", 1.5f);
			return;
		}
		// Materials are read from index 1 and the list ends at the first MID of 0.
		for (int i = 1; i < tMakingInfo.MakingMaterials.Length; i++)
		{
			if (tMakingInfo.MakingMaterials[i].MID == 0)
			{
				break;
			}
			iNeedMaterialCount = Mathf.CeilToInt(tMakingInfo.MakingMaterials[i].MQuant * fMultiple);
			iHasMaterialCount = WL.GameManager.ThingManage.GetAllQuant(tMakingInfo.MakingMaterials[i].MID, true, false);
			if (iHasMaterialCount < iNeedMaterialCount)
			{
				AC_shortMsgForm.showMsg("材料数量不足", 1.5f);
				return;
			}
		}
		// The body is two bytes: the stronghold index, then the 1-based recipe index.
		string strSend = Game.Connect.CBaseConnect.ByteToChar((byte)m_iClickStateIdx) + Game.Connect.CBaseConnect.ByteToChar((byte)m_iMakingItemIdx);
		WL.GameManager.FConnect.SedMessage(187, 3, strSend);
	}
	/// <summary>
	/// Redraws only for the selected stronghold, and only while the scoreboard panel is already
	/// open.
	/// </summary>
	public void FreshScoreboard(int iStateIdx)
	{
		if (iStateIdx != m_iClickStateIdx)
		{
			return;
		}
		if (m_SW_scoreboard != null && m_SW_scoreboard.gameObject.activeSelf)
		{
			this.OpenScoreboardForm();
		}
	}
	/// <summary>
	/// Draws the scoreboard from the manager's cached data for the selected stronghold. All pooled
	/// rows are hidden first, then the first Count rows are filled, so extra rows left from a
	/// longer earlier list stay hidden. Organization rows show the rank from the list and highlight
	/// the player's organization. Member rows are numbered by list position, i + 1. The own rows
	/// appear only with a positive rank.
	/// </summary>
	private void OpenScoreboardForm()
	{
		if (mPlayer == null)
		{
			return;
		}
		if (OrgOccupiedBattleMgr == null)
		{
			return;
		}
		g_Func.SetGOActive(m_SW_scoreboard, true);
		string stateName = this.GetStateName(m_iClickStateIdx);
		g_Func.SetLabelShow(m_Label_Score_StateName, stateName);
		// This first setting of the join buttons is replaced at the end by ChangejoinBtnCaption,
		// which also accounts for whether the player is already waiting. It does not run if the
		// stronghold is unknown.
		if (OrgOccupiedBattleMgr.mbStartAction)
		{
			g_Func.SetGOActive(m_Btn_join, true);
			g_Func.SetGOActive(m_Btn_joined, false);
		}
		else
		{
			g_Func.SetGOActive(m_Btn_join, false);
			g_Func.SetGOActive(m_Btn_joined, false);
		}
		g_Func.SetGOActive(m_Sprite_mygroup.m_Parent, false);
		g_Func.SetGOActive(m_Sprite_myscore.m_Parent, false);
		COneState tState = OrgOccupiedBattleMgr.GetStateInfo(m_iClickStateIdx);
		if (tState == null)
		{
			return;
		}
		CreateOrgScoreObj(tState.OrgOccupiedScoreList.Count);
		for (int i = 0; i < m_OrgScoreObjList.Count; i++)
		{
			g_Func.SetGOActive(m_OrgScoreObjList[i].m_Parent, false);
		}
		for (int i = 0; i < tState.OrgOccupiedScoreList.Count; i++)
		{
			g_Func.SetGOActive(m_OrgScoreObjList[i].m_Parent, true);
			g_Func.SetLabelShow(m_OrgScoreObjList[i].m_Lab_Rank, tState.OrgOccupiedScoreList[i].Rank.ToString());
			g_Func.SetLabelShow(m_OrgScoreObjList[i].m_Lab_Name, tState.OrgOccupiedScoreList[i].OrgName);
			g_Func.SetLabelShow(m_OrgScoreObjList[i].m_Lab_Score, tState.OrgOccupiedScoreList[i].TotalScore.ToString());
			if (mPlayer.OrgSerial > 0 && mPlayer.OrgSerial == tState.OrgOccupiedScoreList[i].SerialNo)
			{
				g_Func.SetGOActive(m_OrgScoreObjList[i].m_FocusPic, true);
			}
			else
			{
				g_Func.SetGOActive(m_OrgScoreObjList[i].m_FocusPic, false);
			}
		}
		for (int i = 0; i < m_MemberScoreObjList.Count; i++)
		{
			g_Func.SetGOActive(m_MemberScoreObjList[i].m_Parent, false);
		}
		List<COneOrgMemberScore> aMyList = OrgOccupiedBattleMgr.GetMyOrgMemberScoreList(m_iClickStateIdx);
		if (aMyList != null)
		{
			CreateMemberScoreObj(aMyList.Count);
			for (int i = 0; i < aMyList.Count; i++)
			{
				g_Func.SetGOActive(m_MemberScoreObjList[i].m_Parent, true);
				g_Func.SetLabelShow(m_MemberScoreObjList[i].m_Lab_Rank, (i + 1).ToString());
				g_Func.SetLabelShow(m_MemberScoreObjList[i].m_Lab_Name, aMyList[i].Name);
				g_Func.SetLabelShow(m_MemberScoreObjList[i].m_Lab_Score, aMyList[i].Score.ToString());
			}
		}
		int iRank = 0;
		int iScore = 0;
		OrgOccupiedBattleMgr.GetMyOrgScoreInfo(m_iClickStateIdx, ref iRank, ref iScore);
		if (iRank > 0)
		{
			g_Func.SetGOActive(m_Sprite_mygroup.m_Parent, true);
			g_Func.SetLabelShow(m_Sprite_mygroup.m_Lab_Rank, iRank.ToString());
			g_Func.SetLabelShow(m_Sprite_mygroup.m_Lab_Name, WL.GameManager.OrganManager.Name);
			g_Func.SetLabelShow(m_Sprite_mygroup.m_Lab_Score, iScore.ToString());
		}
		// The same iRank and iScore variables are reused for the player's personal row.
		OrgOccupiedBattleMgr.GetMyScoreInfo(m_iClickStateIdx, ref iRank, ref iScore);
		if (iRank > 0)
		{
			g_Func.SetGOActive(m_Sprite_myscore.m_Parent, true);
			g_Func.SetLabelShow(m_Sprite_myscore.m_Lab_Rank, iRank.ToString());
			g_Func.SetLabelShow(m_Sprite_myscore.m_Lab_Name, mPlayer.Name);
			g_Func.SetLabelShow(m_Sprite_myscore.m_Lab_Score, iScore.ToString());
		}
		ChangejoinBtnCaption();
	}
	private void CloseScoreboardForm()
	{
		g_Func.SetGOActive(m_SW_scoreboard, false);
	}
	/// <summary>
	/// Both join buttons lead here. The activity must be on, and only a server whose ServerID % 100
	/// is 1 may join; for example, 1203 gives 3 and is refused. A player already waiting for this
	/// stronghold sees the waiting panel again, while one waiting elsewhere is refused. Otherwise a
	/// solo player gets the confirmation panel and a team goes straight to ConfirmJoinFight.
	/// </summary>
	private void SendJoinFight()
	{
		if (mPlayer == null)
		{
			return;
		}
		if (OrgOccupiedBattleMgr == null)
		{
			return;
		}
		if (WL.GameManager == null)
		{
			return;
		}
		if (!OrgOccupiedBattleMgr.mbStartAction)
		{
			AC_shortMsgForm.showMsg("活动尚未开始", 1.5f);
			return;
		}
		if (WL.GameManager.ServerID % 100 != 1)
		{
			AC_shortMsgForm.showMsg("请到分流一进行游戏", 1.5f);
			return;
		}
		if (mPlayer.mbyWaittingFight > 0 && mPlayer.mbyWaittingFight != m_iClickStateIdx)
		{
			AC_shortMsgForm.showMsg("正在争夺其他据点", 1.5f);
			return;
		}
		if (mPlayer.mbyWaittingFight > 0)
		{
			this.OpenWaitFightForm();
		}
		else
		{
			if (mPlayer.TeamStatus == Game.Type.Role.E_TeamStatus.None)
			{
				this.OpenFightHintForm();
			}
			else
			{
				this.ConfirmJoinFight();
			}
		}
	}
	public bool GetVisible()
	{
		return Visible;
	}
	/// <summary>
	/// Reports only the panel's own active flag, not whether the whole form is visible.
	/// </summary>
	public bool GetScoreboardVisible()
	{
		bool bVisible = false;
		if (m_SW_scoreboard == null)
		{
			return bVisible;
		}
		return m_SW_scoreboard.gameObject.activeSelf;
	}
	public bool GetWaitformVisible()
	{
		bool bVisible = false;
		if (m_SW_waitform == null)
		{
			return bVisible;
		}
		return m_SW_waitform.gameObject.activeSelf;
	}
	/// <summary>
	/// Reads the name from the map label, so it is empty for an index out of range or a missing
	/// label.
	/// </summary>
	private string GetStateName(int iStateIdx)
	{
		string strName = string.Empty;
		if (iStateIdx > 0 && iStateIdx < m_StateObjInfoList.Length)
		{
			if (m_StateObjInfoList[iStateIdx].m_StateName)
			{
				strName = m_StateObjInfoList[iStateIdx].m_StateName.text;
			}
		}
		return strName;
	}
	/// <summary>
	/// Sets the info-side flag sprite. Red uses Icon_flagred and every other value uses
	/// Icon_flagblue.
	/// </summary>
	private void ShowFlagColor(CUI_OrgOccupiedBattleForm.E_FlagColor eFlagColor)
	{
		if (m_FlagPic == null)
		{
			return;
		}
		if (eFlagColor == CUI_OrgOccupiedBattleForm.E_FlagColor.Red)
		{
			m_FlagPic.spriteName = "Icon_flagred";
		}
		else
		{
			m_FlagPic.spriteName = "Icon_flagblue";
		}
	}
	/// <summary>
	/// Per-stronghold version of the flag setter. Out-of-range indices and missing sprites are
	/// ignored.
	/// </summary>
	private void ShowFlagColor(int iStateIdx, CUI_OrgOccupiedBattleForm.E_FlagColor eFlagColor)
	{
		if (iStateIdx <= 0 || iStateIdx >= m_StateObjInfoList.Length)
		{
			return;
		}
		if (m_StateObjInfoList[iStateIdx].m_FlagPic == null)
		{
			return;
		}
		if (eFlagColor == CUI_OrgOccupiedBattleForm.E_FlagColor.Red)
		{
			m_StateObjInfoList[iStateIdx].m_FlagPic.spriteName = "Icon_flagred";
		}
		else
		{
			m_StateObjInfoList[iStateIdx].m_FlagPic.spriteName = "Icon_flagblue";
		}
	}
	/// <summary>
	/// Hides the sprite when FindPlayer returns null for the ID. Otherwise the atlas is swapped
	/// only if the player's sex and head style map to a different atlas, and the old atlas object
	/// is destroyed first. When the atlas is unchanged, the sprite name and palette stay as set by
	/// the previous fill.
	/// </summary>
	private void SetPlayerHeadPic(UISprite tHeadPic, int iMemberID)
	{
		bool bIsShowAtals = true;
		if (tHeadPic == null)
		{
			return;
		}
		CBasePlayer aPlayer = WL.GameManager.HumManage.FindPlayer(iMemberID);
		if (aPlayer == null)
		{
			g_Func.SetGOActive(tHeadPic, false);
			return;
		}
		g_Func.SetGOActive(tHeadPic, true);
		UIAtlas atlas = CRoleAction.GetHeadPic(aPlayer.Sex, aPlayer.HeadStyle);
		if (tHeadPic.atlas != atlas)
		{
			if (bIsShowAtals)
			{
				//删除资源防止泄漏
				if (tHeadPic.atlas != null)
				{
					g_Func.DestroyAndGC(tHeadPic.atlas.gameObject, false, false, false);
				}
			}
			tHeadPic.atlas = atlas;
			tHeadPic.spriteName = "01-1";
			gGameRuleFunc.SetShowInfoHeadPic(tHeadPic, aPlayer.PlayerPallet, bIsShowAtals);
			tHeadPic.MakePixelPerfect();
			tHeadPic.transform.localScale = Vector3.one;
		}
	}
	/// <summary>
	/// For each stronghold the manager knows, one held by the player's organization gets a blue
	/// flag and a hidden StatePic. Any other gets a red flag and a visible StatePic, and both show
	/// the owner name. Unknown strongholds keep their widgets unchanged.
	/// </summary>
	private void SetStateInfo()
	{
		if (OrgOccupiedBattleMgr == null)
		{
			return;
		}
		if (mPlayer == null)
		{
			return;
		}
		COneState tOneState = null;
		for (int count = 1; count < m_StateObjInfoList.Length; count++)
		{
			tOneState = OrgOccupiedBattleMgr.GetStateInfo(count);
			if (tOneState != null)
			{
				if (tOneState.OwnOrgSerialNo > 0 && tOneState.OwnOrgSerialNo == mPlayer.OrgSerial)
				{
					g_Func.SetGOActive(this.m_StateObjInfoList[count].m_StatePic, false);
					this.ShowFlagColor(count, CUI_OrgOccupiedBattleForm.E_FlagColor.Blue);
					g_Func.SetLabelShow(this.m_StateObjInfoList[count].m_OwnOrgName, tOneState.OwnOrgName);
				}
				else
				{
					g_Func.SetGOActive(this.m_StateObjInfoList[count].m_StatePic, true);
					this.ShowFlagColor(count, CUI_OrgOccupiedBattleForm.E_FlagColor.Red);
					g_Func.SetLabelShow(this.m_StateObjInfoList[count].m_OwnOrgName, tOneState.OwnOrgName);
				}
			}
		}
	}
	/// <summary>
	/// Clears every making widget first, so each early return leaves an empty panel. Success rate
	/// is the recipe rate plus 10 per stronghold owned, counted only when the player's organization
	/// owns this one, and capped at 100. Example: rate 60 and owns 3 gives 90%; owns 5 gives 110,
	/// shown as 100%. Material quantities and cost use the multiplier from SendMakingItem and get
	/// the [FF0000] colour prefix when the player has too little.
	/// </summary>
	private void SetMakingInfo()
	{
		if (OrgOccupiedBattleMgr == null)
		{
			return;
		}
		if (mPlayer == null)
		{
			return;
		}
		bool bIsMy = false;
		COneState tState = OrgOccupiedBattleMgr.GetStateInfo(m_iClickStateIdx);
		if (tState == null)
		{
			return;
		}
		if (tState.OwnOrgSerialNo > 0 && mPlayer.OrgSerial == tState.OwnOrgSerialNo)
		{
			bIsMy = true;
		}
		g_Func.SetGOActive(this.m_ItemPic, false);
		g_Func.SetLabelShow(m_Label_SuccessRate, string.Empty);
		g_Func.SetLabelShow(this.m_Label_AttrInfo, string.Empty);
		g_Func.SetLabelShow(this.m_Label_Desc, string.Empty);
		for (int i = 1; i < this.m_Materials.Length; i++)
		{
			g_Func.SetGOActive(this.m_Materials[i].mItemPic, false);
			g_Func.SetLabelShow(this.m_Materials[i].mQuant, string.Empty);
		}
		g_Func.SetLabelShow(this.m_Label_Cost, string.Empty);
		if (m_Label_limited != null)
		{
			m_Label_limited.alpha = 0.0f;
		}
		if (m_iMakingItemIdx <= 0)
		{
			return;
		}
		if (m_MakingInfoList == null || m_MakingInfoList.Count == 0)
		{
			return;
		}
		if (m_iMakingItemIdx > m_MakingInfoList.Count)
		{
			return;
		}
		CMakingInfo tInfo = m_MakingInfoList[m_iMakingItemIdx - 1];
		if (tInfo == null)
		{
			return;
		}
		COneItemData aItem = DataMgrs.ItemData.GetOneItem(tInfo.MakingID);
		if (aItem.ID == 0)
		{
			return;
		}
		g_Func.SetGOActive(this.m_ItemPic, true);
		gGameRuleFunc.SetItemPic(this.m_ItemPic, tInfo.MakingID, this.C_PicSize);
		byte ucHasStateCount = 0;
		if (bIsMy)//我方与自己争夺的减成
		{
			ucHasStateCount = OrgOccupiedBattleMgr.GetOwnStateCount((uint)mPlayer.OrgSerial);
		}
		float fMultiple = (100 - ucHasStateCount * 10) / 100f;
		if (fMultiple < 0f)
		{
			fMultiple = 0f;
		}
		int iSuccess = tInfo.MakingRate;
		iSuccess += (ucHasStateCount * 10);
		if (iSuccess > 100)
		{
			iSuccess = 100;
		}
		string strSuccess = string.Format("成功率{0:D}%", iSuccess);
		g_Func.SetLabelShow(m_Label_SuccessRate, strSuccess);
		string strAttr = aItem.Name + "\n";
		strAttr += this.AttrToString(aItem);
		g_Func.SetLabelShow(this.m_Label_AttrInfo, strAttr);
		g_Func.SetLabelShow(this.m_Label_Desc, aItem.Desc);
		int iHasCount = 0;
		// Declared float but holds CeilToInt results, so the numbers shown are whole numbers.
		float iNeedCount = 0;
		for (int i = 1; i < tInfo.MakingMaterials.Length; i++)
		{
			if (tInfo.MakingMaterials[i].MID == 0)
			{
				break;
			}
			g_Func.SetGOActive(this.m_Materials[i].mItemPic, true);
			gGameRuleFunc.SetItemPic(this.m_Materials[i].mItemPic, tInfo.MakingMaterials[i].MID, this.C_PicSize);
			iHasCount = WL.GameManager.ThingManage.GetAllQuant(tInfo.MakingMaterials[i].MID, true, false);
			iNeedCount = Mathf.CeilToInt(tInfo.MakingMaterials[i].MQuant * fMultiple);
			if (iNeedCount > iHasCount)
			{
				g_Func.SetLabelShow(this.m_Materials[i].mQuant, "[FF0000]" + iNeedCount.ToString());
			}
			else
			{
				g_Func.SetLabelShow(this.m_Materials[i].mQuant, iNeedCount.ToString());
			}
		}
		iNeedCount = Mathf.CeilToInt(tInfo.MakingCost * fMultiple);
		if (iNeedCount > mPlayer.Gold)
		{
			g_Func.SetLabelShow(this.m_Label_Cost, "[FF0000]" + iNeedCount.ToString());
		}
		else
		{
			g_Func.SetLabelShow(this.m_Label_Cost, iNeedCount.ToString());
		}
		// Reveals the organization-only notice. SendMakingItem enforces the same IsOrgItem rule on
		// the send.
		if (tInfo.IsOrgItem == 1)
		{
			if (m_Label_limited != null)
			{
				m_Label_limited.alpha = 1.0f;
			}
		}
	}
	/// <summary>
	/// Formats the first two attribute slots as a name plus a signed offset from 100: a value of
	/// 120 gives "+20" and 85 gives "-15". Values of 0 and 100 are skipped, as is attribute 250.
	/// Codes missing from the switch get an empty name. A percent sign is added when SpecialAbility
	/// is 119 and the attribute is 100. Parts are joined with a full-width comma.
	/// </summary>
	private string AttrToString(COneItemData aItemInfo)
	{
		string AttStrTemp = string.Empty;
		string AttStr = string.Empty;
		for (int AttrCount = 0; AttrCount <= 1; AttrCount++)
		{
			AttStrTemp = string.Empty;
			if (aItemInfo.Value[AttrCount] == 0)
			{
				continue;
			}
			//零值不显示
			if (aItemInfo.Value[AttrCount] == 100)
			{
				continue;
			}
			switch (aItemInfo.Attribute[AttrCount])
			{
				case 25:
					AttStrTemp = "Hp";
					break;
				case 26:
					AttStrTemp = "Sp";
					break;
				case 207:
					AttStrTemp = "MaxHp";
					break;
				case 208:
					AttStrTemp = "MaxSp";
					break;
				case 210:
					AttStrTemp = "ATK";
					break;
				case 211:
					AttStrTemp = "DEF";
					break;
				case 215:
					AttStrTemp = "MATK";
					break;
				case 216:
					AttStrTemp = "MDEF";
					break;
				case 214:
					AttStrTemp = "SPD";
					break;
				case 100:
					AttStrTemp = "抗射击力";
					break;
				case 250:
					// This continue moves on to the next attribute slot, so attribute 250 adds
					// nothing to the result.
					continue;
			}
			if (aItemInfo.Value[AttrCount] - 100 > 0)
			{
				AttStrTemp += '+' + (aItemInfo.Value[AttrCount] - 100).ToString();
			}
			else if (aItemInfo.Value[AttrCount] - 100 < 0)
			{
				AttStrTemp += '-' + (100 - aItemInfo.Value[AttrCount]).ToString();
			}
			if (aItemInfo.SpecialAbility == 119
				&& aItemInfo.Attribute[AttrCount] == 100)
			{
				AttStrTemp += '%';
			}
			if (!string.IsNullOrEmpty(AttStr))
			{
				AttStr += "，";
			}
			AttStr += AttStrTemp;
		}
		return AttStr;
	}
	/// <summary>
	/// Hides both join buttons, then shows one only while the activity is on: Btn_join when
	/// mbyWaittingFight is 0, Btn_joined otherwise. Both buttons still call SendJoinFight.
	/// </summary>
	public void ChangejoinBtnCaption()
	{
		if (mPlayer == null)
		{
			return;
		}
		if (OrgOccupiedBattleMgr == null)
		{
			return;
		}
		g_Func.SetGOActive(m_Btn_joined, false);
		g_Func.SetGOActive(m_Btn_join, false);
		if (OrgOccupiedBattleMgr.mbStartAction)
		{
			if (mPlayer.mbyWaittingFight == 0)
			{
				g_Func.SetGOActive(m_Btn_join, true);
			}
			else
			{
				g_Func.SetGOActive(m_Btn_joined, true);
			}
		}
	}
}
