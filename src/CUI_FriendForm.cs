/*
 * Shows the player's friend list and a panel of up to four recommended players, and switches
 * between the two views with a pair of toggles. OnCreateDo finds child objects by name and wires
 * button and toggle handlers. It then builds one row per friend by cloning a hidden template row.
 * Rows are keyed by player ID in m_FriendList, and head-picture atlases are cached per ID in
 * m_CloneAtlas, which friend rows and recommendation slots share. Friend and recommendation data
 * are read from WL.GameManager.FriendManager, starting at index 1; delete and add requests go out
 * through FConnect, and public methods refresh single rows or the whole list.
 */
using System;
using System.Collections.Generic;
using Game.Connect;
using Game.Logic;
using Game.Type;
using Game.Utility;
using UnityEngine;

public class CUI_FriendForm : CBaseForm
{
	/// <summary>
	/// Selects which of the two panels is visible; assigning it through FormType applies the change
	/// at once.
	/// </summary>
	private enum E_FormType
	{
		FriendList,
		RecommandList
	}

	private const float C_RefreshGridCD = 0.05f;

	private const int C_NumPerPage = 4;

	private CUI_FriendForm.E_FormType m_eFormType;

	private UIButton m_Btn_messagetoall;

	private UIPanel m_PanelFriendList;

	private UIScrollView m_ScrollView_Friend;

	private UIGrid m_GridFriend;

	private GameObject m_Template_FriendInfo;

	private UIPanel m_PanelRecommendFriend;

	private UIGrid m_GridRecommend;

	private UIButton m_Btn_RefreshRecommand;

	private UIButton m_Btn_AddAllRecommand;

	private GameObject m_PanelListBtn;

	private UIToggle m_Toggle_FriendForm;

	private UIToggle m_Toggle_RecommandForm;

	/// <summary>
	/// One row object per friend, keyed by player ID rather than list position, so a friend keeps
	/// the same row when the friend list is reordered.
	/// </summary>
	private Dictionary<int, GameObject> m_FriendList = new Dictionary<int, GameObject>();

	private UILabel m_Label_FriendNum;

	/// <summary>
	/// Head atlas built for each player ID by SetShowInfoHeadPic, reused when the same player is
	/// shown again. DeleteOneFriendInfo destroys an entry, while ChangeSceneDo only forgets all of
	/// them.
	/// </summary>
	private Dictionary<int, UIAtlas> m_CloneAtlas = new Dictionary<int, UIAtlas>();

	private UIButton m_Btn_Close;

	private UIButton m_Btn_Guild;

	/// <summary>
	/// Slots are stored at indexes 1 to 4 to match FriendManager.RecommandID, so index 0 stays
	/// null.
	/// </summary>
	private GameObject[] m_RecommandFriendList = new GameObject[5];

	/// <summary>
	/// Friend waiting for delete confirmation; DoDeleteFriend and CancelDelete both reset it to 0.
	/// </summary>
	private int m_iWantDeleteFriendID;

	/// <summary>
	/// Row whose selection highlight and delete button are currently shown; OnClickFriendInfo
	/// clears it before highlighting another row.
	/// </summary>
	private GameObject m_SelectedFriendInfo;

	/// <summary>
	/// The setter re-applies panel visibility, so every assignment, even of the same value,
	/// refreshes the view.
	/// </summary>
	private CUI_FriendForm.E_FormType FormType
	{
		get
		{
			return this.m_eFormType;
		}
		set
		{
			this.m_eFormType = value;
			this.RefreshFormType();
		}
	}

	public override string MyObjName
	{
		get
		{
			return "Form_Community";
		}
	}

	/// <summary>
	/// Does nothing until the form's root object exists. Every lookup is null-guarded, so a missing
	/// child only leaves that feature unwired. Friend rows are built after all bindings, so
	/// m_GridFriend and the template are set before SyncAllFriendInfo clones them.
	/// </summary>
	public override void OnCreateDo()
	{
		if (this.m_oShow == null)
		{
			return;
		}
		// Recommendation IDs are refreshed before the slots are bound below, so each slot's
		// visibility is decided from the current IDs.
		WL.GameManager.FriendManager.RefreshRecommandID();
		Transform transform = this.m_oShow.transform.FindChild("Btn_messagetoall");
		if (transform != null)
		{
			this.m_Btn_messagetoall = transform.gameObject.GetComponent<UIButton>();
			if (this.m_Btn_messagetoall != null)
			{
				this.m_Btn_messagetoall.onClick.Add(new EventDelegate(this, "SendToAllFriend"));
			}
		}
		transform = this.m_oShow.transform.FindChild("Btn_Action");
		if (transform != null)
		{
			this.m_Btn_messagetoall = transform.gameObject.GetComponent<UIButton>();
			if (this.m_Btn_messagetoall != null)
			{
				this.m_Btn_messagetoall.onClick.Add(new EventDelegate(this, "OpenEmotionForm"));
			}
		}
		transform = this.m_oShow.transform.FindChild("Panel_FriendList");
		if (transform != null)
		{
			this.m_PanelFriendList = transform.gameObject.GetComponent<UIPanel>();
			this.m_ScrollView_Friend = g_Func.GetComponent<UIScrollView>(transform.gameObject);
			if (this.m_PanelFriendList != null)
			{
				transform = this.m_PanelFriendList.transform.FindChild("Grid_Friend");
				if (transform != null)
				{
					this.m_GridFriend = transform.gameObject.GetComponent<UIGrid>();
					if (this.m_GridFriend != null)
					{
						transform = this.m_GridFriend.transform.FindChild("OneFriendInfo");
						if (transform != null)
						{
							this.m_Template_FriendInfo = transform.gameObject;
							// The template is hidden so it does not appear as a row itself;
							// SyncOneFriendInfo activates each clone it makes.
							g_Func.SetGOActive(this.m_Template_FriendInfo, false);
						}
					}
				}
			}
		}
		transform = this.m_oShow.transform.FindChild("Label_Friendnumber");
		if (transform != null)
		{
			this.m_Label_FriendNum = transform.gameObject.GetComponent<UILabel>();
		}
		transform = this.m_oShow.transform.FindChild("Btn_close");
		if (transform != null)
		{
			this.m_Btn_Close = transform.gameObject.GetComponent<UIButton>();
			this.m_Btn_Close.onClick.Add(new EventDelegate(this, "TriggerAppear"));
		}
		transform = this.m_oShow.transform.FindChild("Panel_RecommendFriend");
		if (transform != null)
		{
			this.m_PanelRecommendFriend = transform.gameObject.GetComponent<UIPanel>();
			if (this.m_PanelRecommendFriend != null)
			{
				transform = this.m_PanelRecommendFriend.transform.FindChild("Grid_Recommend");
				if (transform != null)
				{
					this.m_GridRecommend = transform.gameObject.GetComponent<UIGrid>();
					if (this.m_GridRecommend != null)
					{
						// Slots are looked up by the names Recommand_1 to Recommand_4 and stored
						// at the matching index.
						for (int i = 1; i <= 4; i++)
						{
							transform = this.m_GridRecommend.transform.FindChild("Recommand_" + i);
							if (transform != null)
							{
								this.m_RecommandFriendList[i] = transform.gameObject;
								// A slot with no positive ID is hidden. A slot with an ID is
								// filled in, but RefreshOneRecommand may still hide it if that
								// player is not among the known other players.
								if (WL.GameManager.FriendManager.RecommandID[i] > 0)
								{
									this.RefreshOneRecommand(i);
								}
								else
								{
									g_Func.SetGOActive(this.m_RecommandFriendList[i], false);
								}
								transform = this.m_RecommandFriendList[i].transform.FindChild("Btn_AddFriend");
								if (transform != null)
								{
									// The loop variable is copied so each handler keeps its own
									// slot number. A lambda capturing i directly would see the
									// value it has after the loop ends.
									int iRecommandIdx = i;
									UIButton cAddBtn = transform.gameObject.GetComponent<UIButton>();
									// Set replaces any handlers already on the button, so
									// rebinding a slot never stacks duplicate add requests.
									EventDelegate.Set(cAddBtn.onClick, delegate
									{
										this.SendAddRecommandFriend(iRecommandIdx);
									});
								}
							}
						}
					}
				}
				transform = this.m_PanelRecommendFriend.transform.FindChild("Btn_Reset");
				if (transform != null)
				{
					this.m_Btn_RefreshRecommand = transform.gameObject.GetComponent<UIButton>();
					if (this.m_Btn_RefreshRecommand != null)
					{
						EventDelegate.Add(this.m_Btn_RefreshRecommand.onClick, new EventDelegate.Callback(this.RefreshAllRecommand));
					}
				}
				transform = this.m_PanelRecommendFriend.transform.FindChild("Btn_AddallFriend");
				if (transform != null)
				{
					this.m_Btn_AddAllRecommand = transform.gameObject.GetComponent<UIButton>();
					if (this.m_Btn_AddAllRecommand != null)
					{
						EventDelegate.Add(this.m_Btn_AddAllRecommand.onClick, new EventDelegate.Callback(this.SendAllRecommandAddFriend));
					}
				}
			}
		}
		transform = this.m_oShow.transform.FindChild("Btn_guild");
		if (transform != null)
		{
			this.m_Btn_Guild = transform.gameObject.GetComponent<UIButton>();
			if (this.m_Btn_Guild != null)
			{
				EventDelegate.Add(this.m_Btn_Guild.onClick, new EventDelegate.Callback(this.OpenGuild));
			}
		}
		transform = this.m_oShow.transform.FindChild("List_Button");
		if (transform != null)
		{
			this.m_PanelListBtn = transform.gameObject;
			transform = this.m_PanelListBtn.transform.FindChild("Btn_FriendList_unselect");
			if (transform != null)
			{
				this.m_Toggle_FriendForm = transform.gameObject.GetComponent<UIToggle>();
				if (this.m_Toggle_FriendForm != null)
				{
					EventDelegate.Add(this.m_Toggle_FriendForm.onChange, new EventDelegate.Callback(this.OnClickFriendFormToggle));
				}
			}
			transform = this.m_PanelListBtn.transform.FindChild("Btn_RecommendFriend_unselect");
			if (transform != null)
			{
				this.m_Toggle_RecommandForm = transform.gameObject.GetComponent<UIToggle>();
				if (this.m_Toggle_RecommandForm != null)
				{
					EventDelegate.Add(this.m_Toggle_RecommandForm.onChange, new EventDelegate.Callback(this.OnClickRecommandFormToggle));
				}
			}
		}
		// Rows are built first so the friend count and layout reset act on the finished list.
		this.SyncAllFriendInfo();
		this.RefreshFriendNum();
		this.RefreshUI();
	}

	public override void OnShowStateChange()
	{
	}

	/// <summary>
	/// Re-lays out the visible grid and then picks the starting tab. The friend tab is chosen when
	/// any friend rows exist, otherwise the recommendation tab.
	/// </summary>
	public override void AfterShowStateChange()
	{
		this.RefreshUI();
		this.RefreshPreToogle();
	}

	/// <summary>
	/// Opens the chat form on tab kind 2 with a fixed all-friends label as the private target, then
	/// hides this form.
	/// </summary>
	private void SendToAllFriend()
	{
		CUI_ChatMsgForm.instance.SwitchActive(true);
		CUI_ChatMsgForm.instance.TabKind = 2;
		CUI_ChatMsgForm.instance.OnAddPrivateBtn("全体好友", true);
		this.Disappear();
	}

	private void OpenEmotionForm()
	{
		if (UIHandle.EmotionActionForm != null)
		{
			UIHandle.EmotionActionForm.Appear();
		}
		this.Disappear();
	}

	/// <summary>
	/// Destroys every row object and empties the map. The atlas cache is left intact, so rows
	/// rebuilt for the same IDs reuse their atlases.
	/// </summary>
	private void ClearAllFriendInfo()
	{
		if (this.m_oShow == null)
		{
			return;
		}
		if (this.m_FriendList == null)
		{
			return;
		}
		if (this.m_FriendList.Count == 0)
		{
			return;
		}
		g_Func.DoDestoryDictObj(this.m_FriendList.Values);
		this.m_FriendList.Clear();
	}

	/// <summary>
	/// Rebuilds every row from scratch, walking friend indexes 1 through CurrentFriendNum; index 0
	/// is never read. Re-enabling the grid has it lay out the new rows again.
	/// </summary>
	public void SyncAllFriendInfo()
	{
		this.ClearAllFriendInfo();
		for (int i = 1; i <= WL.GameManager.FriendManager.CurrentFriendNum; i++)
		{
			this.SyncOneFriendInfo(i);
		}
		if (this.m_GridFriend != null)
		{
			this.m_GridFriend.enabled = true;
		}
	}

	/// <summary>
	/// Creates the row for friend idx if its ID has none yet, then refreshes its text fields. Icons
	/// and button handlers are set only when the row is first created (bNewRow), because they do not
	/// change for a given ID.
	/// </summary>
	public void SyncOneFriendInfo(int idx)
	{
		if (this.m_oShow == null)
		{
			return;
		}
		// Only an index past the end of FriendList is rejected; lower values are not checked here.
		if (idx >= WL.GameManager.FriendManager.FriendList.Length)
		{
			return;
		}
		GameObject tFriendInfo = null;
		bool bNewRow = false;
		// A row is looked up by the friend's ID. A new clone is made only for an ID with no row,
		// and bNewRow marks it for the one-time setup further down.
		if (!this.m_FriendList.ContainsKey(WL.GameManager.FriendManager.FriendList[idx].ID))
		{
			tFriendInfo = NGUITools.AddChild(this.m_GridFriend.gameObject, this.m_Template_FriendInfo);
			g_Func.SetGOActive(tFriendInfo, true);
			this.m_FriendList.Add(WL.GameManager.FriendManager.FriendList[idx].ID, tFriendInfo);
			bNewRow = true;
		}
		else
		{
			tFriendInfo = this.m_FriendList[WL.GameManager.FriendManager.FriendList[idx].ID];
		}
		if (tFriendInfo == null)
		{
			return;
		}
		Transform transform = tFriendInfo.transform.FindChild("Label_PlayerName");
		if (transform != null)
		{
			UILabel cNameLabel = transform.gameObject.GetComponent<UILabel>();
			if (cNameLabel != null)
			{
				cNameLabel.text = WL.GameManager.FriendManager.FriendList[idx].Name;
			}
		}
		transform = tFriendInfo.transform.FindChild("Label_PlayerLv");
		if (transform != null)
		{
			UILabel cLvLabel = transform.gameObject.GetComponent<UILabel>();
			if (cLvLabel != null)
			{
				// Formats the level as a plain integer, so a level of 7 shows as "Lv 7".
				cLvLabel.text = string.Format("Lv {0:D}", WL.GameManager.FriendManager.FriendList[idx].LV);
			}
		}
		transform = tFriendInfo.transform.FindChild("guild");
		if (transform != null)
		{
			GameObject tGuild = transform.gameObject;
			transform = tGuild.transform.FindChild("Label_guildname");
			if (transform != null)
			{
				UILabel cGuildNameLabel = transform.gameObject.GetComponent<UILabel>();
				if (cGuildNameLabel != null)
				{
					cGuildNameLabel.text = WL.GameManager.FriendManager.FriendList[idx].OrgName;
				}
			}
			// The guild group is hidden when the friend's organisation name is null or empty.
			g_Func.SetGOActive(tGuild, !string.IsNullOrEmpty(WL.GameManager.FriendManager.FriendList[idx].OrgName));
		}
		transform = tFriendInfo.transform.FindChild("Label_medal");
		if (transform != null)
		{
			UILabel cMedalLabel = transform.gameObject.GetComponent<UILabel>();
			if (cMedalLabel != null)
			{
				cMedalLabel.text = WL.GameManager.PkManager.GetTotalWinNum(WL.GameManager.FriendManager.FriendList[idx].ID).ToString();
			}
		}
		transform = tFriendInfo.transform.FindChild("Btn_Love");
		if (transform != null)
		{
			UIButton cLoveBtn = transform.gameObject.GetComponent<UIButton>();
			if (cLoveBtn != null)
			{
				// This check runs on every sync, not only for new rows. Only the row whose ID
				// equals the player's MarryId shows the love button, and its handler passes
				// MarryId as read at click time.
				if (WL.GameManager.FriendManager.FriendList[idx].ID == WL.InGamePlayer.MarryId)
				{
					EventDelegate.Set(cLoveBtn.onClick, delegate
					{
						this.CallLoveHum(WL.InGamePlayer.MarryId);
					});
					g_Func.SetGOActive(cLoveBtn.gameObject, true);
				}
				else
				{
					g_Func.SetGOActive(cLoveBtn.gameObject, false);
				}
			}
		}
		if (bNewRow)
		{
			transform = tFriendInfo.transform.FindChild("Icon_Playerphoto");
			if (transform != null)
			{
				UISprite cHeadSprite = transform.gameObject.GetComponent<UISprite>();
				if (cHeadSprite != null)
				{
					// A cached atlas for this ID is reused; otherwise the base head picture is
					// loaded, SetShowInfoHeadPic builds a coloured atlas from the friend's
					// palette, and the result is cached.
					if (this.m_CloneAtlas.ContainsKey(WL.GameManager.FriendManager.FriendList[idx].ID))
					{
						cHeadSprite.atlas = this.m_CloneAtlas[WL.GameManager.FriendManager.FriendList[idx].ID];
					}
					else
					{
						cHeadSprite.atlas = CRoleAction.GetHeadPic(WL.GameManager.FriendManager.FriendList[idx].Sex, WL.GameManager.FriendManager.FriendList[idx].HeadStyle);
						UIAtlas cCloneAtlas = gGameRuleFunc.SetShowInfoHeadPic(cHeadSprite, WL.GameManager.FriendManager.FriendList[idx].PlayerPallet, true);
						this.m_CloneAtlas.Add(WL.GameManager.FriendManager.FriendList[idx].ID, cCloneAtlas);
					}
					cHeadSprite.spriteName = "01-1";
				}
			}
			transform = tFriendInfo.transform.FindChild("Icon_Element");
			if (transform != null)
			{
				UISprite cElementSprite = transform.gameObject.GetComponent<UISprite>();
				if (cElementSprite != null)
				{
					// An element value outside these five cases leaves the sprite name as the
					// template had it.
					switch ((E_ElementType)WL.GameManager.FriendManager.FriendList[idx].Element)
					{
					case E_ElementType.None:
						cElementSprite.spriteName = "Icon_Element_0_1";
						break;
					case E_ElementType.Earth:
						cElementSprite.spriteName = "Icon_Element_1_1";
						break;
					case E_ElementType.Water:
						cElementSprite.spriteName = "Icon_Element_2_1";
						break;
					case E_ElementType.Fire:
						cElementSprite.spriteName = "Icon_Element_3_1";
						break;
					case E_ElementType.Wind:
						cElementSprite.spriteName = "Icon_Element_4_1";
						break;
					}
					cElementSprite.MakePixelPerfect();
				}
			}
			// The player ID is captured instead of idx, so the handlers still act on the right
			// friend after the list shifts.
			int iPID = WL.GameManager.FriendManager.FriendList[idx].ID;
			transform = tFriendInfo.transform.FindChild("Btn_delete");
			if (transform != null)
			{
				UIButton cDeleteBtn = transform.gameObject.GetComponent<UIButton>();
				if (cDeleteBtn != null)
				{
					EventDelegate.Set(cDeleteBtn.onClick, delegate
					{
						this.DeleteFriend(iPID);
					});
					// The delete button starts hidden and is shown only when the row is selected
					// in OnClickFriendInfo.
					g_Func.SetGOActive(cDeleteBtn, false);
				}
			}
			transform = tFriendInfo.transform.FindChild("Btn_message");
			if (transform != null)
			{
				UIButton cMessageBtn = transform.gameObject.GetComponent<UIButton>();
				if (cMessageBtn != null)
				{
					EventDelegate.Set(cMessageBtn.onClick, delegate
					{
						this.SendMessage(iPID);
					});
				}
			}
			UIEventTrigger cRowTrigger = tFriendInfo.GetComponent<UIEventTrigger>();
			if (cRowTrigger != null)
			{
				EventDelegate.Set(cRowTrigger.onClick, delegate
				{
					this.OnClickFriendInfo(iPID);
				});
			}
			transform = tFriendInfo.transform.FindChild("Icon_Job");
			if (transform != null)
			{
				UISprite cJobSprite = transform.gameObject.GetComponent<UISprite>();
				if (cJobSprite != null)
				{
					// A job of 0 hides the job icon and clears its sprite name; any other value
					// maps to a sprite through GetJobSpriteName2.
					if (WL.GameManager.FriendManager.FriendList[idx].Job != 0)
					{
						string spriteName = gGameRuleFunc.GetJobSpriteName2(WL.GameManager.FriendManager.FriendList[idx].Job);
						cJobSprite.spriteName = spriteName;
						g_Func.SetGOActive(cJobSprite, true);
					}
					else
					{
						cJobSprite.spriteName = string.Empty;
						g_Func.SetGOActive(cJobSprite, false);
					}
					cJobSprite.MakePixelPerfect();
				}
			}
			if (this.m_GridFriend != null)
			{
				this.m_GridFriend.enabled = true;
			}
		}
	}

	/// <summary>
	/// Removes the row and also destroys that player's cached atlas object, so a later row for the
	/// same ID builds a fresh one.
	/// </summary>
	public void DeleteOneFriendInfo(int iPID)
	{
		if (this.m_FriendList.ContainsKey(iPID))
		{
			g_Func.DestroyAndGC(this.m_FriendList[iPID], false, false, false);
			this.m_FriendList.Remove(iPID);
		}
		if (this.m_CloneAtlas.ContainsKey(iPID))
		{
			g_Func.DestroyAndGC(this.m_CloneAtlas[iPID].gameObject, false, false, false);
			this.m_CloneAtlas.Remove(iPID);
		}
		if (this.m_GridFriend != null)
		{
			this.m_GridFriend.enabled = true;
		}
	}

	public void RefreshFriendNum()
	{
		if (this.m_Label_FriendNum != null)
		{
			// Shows the current friend count against a fixed 51. With 12 friends, the text reads
			// "我的好友：12/51".
			this.m_Label_FriendNum.text = string.Format("我的好友：{0:D}/{1:D}", WL.GameManager.FriendManager.CurrentFriendNum, 51);
		}
	}

	/// <summary>
	/// The ID is kept in a field because the confirm and cancel callbacks take no arguments.
	/// </summary>
	private void DeleteFriend(int iPID)
	{
		this.m_iWantDeleteFriendID = iPID;
		UIHandle.WarningMsgForm.showMsg(new Action(this.DoDeleteFriend), new Action(this.CancelDelete), "确定删除好友？");
	}

	private void DoDeleteFriend()
	{
		// Sends message 14/4 with the friend's ID encoded by IntToChar, then forgets the pending
		// ID. The row itself is not removed here.
		WL.GameManager.FConnect.SedMessage(14, 4, CBaseConnect.IntToChar(this.m_iWantDeleteFriendID));
		this.m_iWantDeleteFriendID = 0;
	}

	private void CancelDelete()
	{
		this.m_iWantDeleteFriendID = 0;
	}

	/// <summary>
	/// Works only for current friends and refuses offline ones with a short notice. The chat name
	/// comes from the loaded other-player data when that player is present, otherwise from
	/// FriendManager.
	/// </summary>
	private void SendMessage(int iPID)
	{
		string privatePerson = string.Empty;
		if (!WL.GameManager.FriendManager.IsFriend(iPID))
		{
			return;
		}
		if (!WL.GameManager.FriendManager.IsOnline(iPID))
		{
			UIHandle.AC_shortMsgForm.showMsg("对方不在线上", 1f);
			return;
		}
		if (WL.GameManager.HumManage.OtherPlayers.ContainsKey(iPID))
		{
			privatePerson = WL.GameManager.HumManage.OtherPlayers[iPID].Name;
		}
		else
		{
			privatePerson = WL.GameManager.FriendManager.GetFriendName(iPID);
		}
		CUI_ChatMsgForm.instance.SwitchActive(true);
		CUI_ChatMsgForm.instance.TabKind = 2;
		CUI_ChatMsgForm.instance.OnAddPrivateBtn(privatePerson, true);
		this.Disappear();
	}

	/// <summary>
	/// Clears the previous selection before highlighting this row.
	/// </summary>
	private void OnClickFriendInfo(int iPID)
	{
		if (!this.m_FriendList.ContainsKey(iPID))
		{
			return;
		}
		GameObject tFriendInfo = this.m_FriendList[iPID];
		if (tFriendInfo == null)
		{
			return;
		}
		this.CancelClick(this.m_SelectedFriendInfo);
		// The spouse's row uses the love highlight. Its delete button is shown only if the spouse
		// sits at friend index 2 or later; for example, a spouse at index 1 gets no delete button.
		if (iPID == WL.InGamePlayer.MarryId)
		{
			Transform transform = tFriendInfo.transform.FindChild("background_selectLove");
			if (transform != null)
			{
				g_Func.SetGOActive(transform.gameObject, true);
			}
			transform = tFriendInfo.transform.FindChild("Btn_delete");
			if (transform != null)
			{
				bool bShowDelete = false;
				for (int i = 2; i <= WL.GameManager.FriendManager.CurrentFriendNum; i++)
				{
					if (WL.GameManager.FriendManager.FriendList[i].ID == iPID)
					{
						bShowDelete = true;
						break;
					}
				}
				if (bShowDelete)
				{
					g_Func.SetGOActive(transform.gameObject, true);
				}
				else
				{
					g_Func.SetGOActive(transform.gameObject, false);
				}
			}
		}
		else
		{
			Transform transform = tFriendInfo.transform.FindChild("background_select");
			if (transform != null)
			{
				g_Func.SetGOActive(transform.gameObject, true);
			}
			transform = tFriendInfo.transform.FindChild("Btn_delete");
			if (transform != null)
			{
				g_Func.SetGOActive(transform.gameObject, true);
			}
		}
		this.m_SelectedFriendInfo = tFriendInfo;
	}

	/// <summary>
	/// Hides both highlight variants and the delete button, whichever one the row showed.
	/// </summary>
	private void CancelClick(GameObject friendInfo)
	{
		if (friendInfo == null)
		{
			return;
		}
		Transform transform = friendInfo.transform.FindChild("background_select");
		if (transform != null)
		{
			g_Func.SetGOActive(transform.gameObject, false);
		}
		transform = friendInfo.transform.FindChild("background_selectLove");
		if (transform != null)
		{
			g_Func.SetGOActive(transform.gameObject, false);
		}
		transform = friendInfo.transform.FindChild("Btn_delete");
		if (transform != null)
		{
			g_Func.SetGOActive(transform.gameObject, false);
		}
	}

	/// <summary>
	/// Drops the cached atlases without destroying them, so rows or slots built later create new
	/// atlases.
	/// </summary>
	public void ChangeSceneDo()
	{
		this.m_CloneAtlas.Clear();
	}

	/// <summary>
	/// An OrgSerial of 0 is treated as having no organisation, and a notice is shown instead.
	/// Otherwise this form is toggled off before the guild form is toggled on.
	/// </summary>
	private void OpenGuild()
	{
		if (WL.InGamePlayer == null)
		{
			return;
		}
		if (WL.InGamePlayer.OrgSerial == 0)
		{
			UIHandle.AC_shortMsgForm.showMsg("目前尚未加入组织", 1f);
			return;
		}
		if (UIHandle.UI_GuildForm != null)
		{
			this.TriggerAppear();
			UIHandle.UI_GuildForm.TriggerAppear();
		}
	}

	/// <summary>
	/// iPID selects the row and idx selects the data, so the caller must pass the index whose ID is
	/// iPID. idx is not bounds-checked.
	/// </summary>
	public void RefreshGuildName(int iPID, int idx)
	{
		if (!this.m_FriendList.ContainsKey(iPID))
		{
			return;
		}
		Transform transform = this.m_FriendList[iPID].transform.FindChild("guild");
		if (transform != null)
		{
			GameObject tGuild = transform.gameObject;
			transform = tGuild.transform.FindChild("Label_guildname");
			if (transform != null)
			{
				UILabel cGuildNameLabel = transform.gameObject.GetComponent<UILabel>();
				if (cGuildNameLabel != null)
				{
					cGuildNameLabel.text = WL.GameManager.FriendManager.FriendList[idx].OrgName;
				}
			}
			g_Func.SetGOActive(tGuild, !string.IsNullOrEmpty(WL.GameManager.FriendManager.FriendList[idx].OrgName));
		}
	}

	/// <summary>
	/// onChange fires both when a toggle turns on and when it turns off. Only the toggle turning on
	/// switches the view, so each switch is applied once.
	/// </summary>
	private void OnClickFriendFormToggle()
	{
		if (UIToggle.current.value)
		{
			this.FormType = CUI_FriendForm.E_FormType.FriendList;
		}
	}

	private void OnClickRecommandFormToggle()
	{
		if (UIToggle.current.value)
		{
			this.FormType = CUI_FriendForm.E_FormType.RecommandList;
		}
	}

	/// <summary>
	/// Shows exactly one of the two panels. The group-message button follows the friend panel, and
	/// both grids are re-enabled so they lay out again.
	/// </summary>
	private void RefreshFormType()
	{
		if (this.m_oShow == null)
		{
			return;
		}
		if (this.m_PanelFriendList != null)
		{
			g_Func.SetGOActive(this.m_PanelFriendList, this.FormType == CUI_FriendForm.E_FormType.FriendList);
		}
		if (this.m_Btn_messagetoall != null)
		{
			g_Func.SetGOActive(this.m_Btn_messagetoall, this.FormType == CUI_FriendForm.E_FormType.FriendList);
		}
		if (this.m_PanelRecommendFriend != null)
		{
			g_Func.SetGOActive(this.m_PanelRecommendFriend, this.FormType == CUI_FriendForm.E_FormType.RecommandList);
		}
		if (this.m_GridFriend != null)
		{
			this.m_GridFriend.enabled = true;
		}
		if (this.m_GridRecommend != null)
		{
			this.m_GridRecommend.enabled = true;
		}
	}

	/// <summary>
	/// A slot is hidden when its ID is not positive or the player is not in HumManage.OtherPlayers.
	/// Its data comes from that COtherPlayer entry, not from FriendManager. Head atlases share the
	/// same per-ID cache as friend rows.
	/// </summary>
	public void RefreshOneRecommand(int idx)
	{
		if (this.m_oShow == null)
		{
			return;
		}
		if (this.m_RecommandFriendList[idx] == null)
		{
			return;
		}
		if (WL.GameManager.FriendManager.RecommandID[idx] <= 0)
		{
			g_Func.SetGOActive(this.m_RecommandFriendList[idx], false);
			return;
		}
		int iPID = WL.GameManager.FriendManager.RecommandID[idx];
		if (!WL.GameManager.HumManage.OtherPlayers.ContainsKey(iPID))
		{
			g_Func.SetGOActive(this.m_RecommandFriendList[idx], false);
			return;
		}
		COtherPlayer cOtherPlayer = WL.GameManager.HumManage.OtherPlayers[iPID];
		Transform transform = this.m_RecommandFriendList[idx].transform.FindChild("Icon_Playerphoto");
		if (transform != null)
		{
			UISprite cHeadSprite = transform.gameObject.GetComponent<UISprite>();
			if (cHeadSprite != null)
			{
				if (this.m_CloneAtlas.ContainsKey(cOtherPlayer.ID))
				{
					cHeadSprite.atlas = this.m_CloneAtlas[cOtherPlayer.ID];
				}
				else
				{
					cHeadSprite.atlas = CRoleAction.GetHeadPic(cOtherPlayer.Sex, cOtherPlayer.HeadStyle);
					UIAtlas cCloneAtlas = gGameRuleFunc.SetShowInfoHeadPic(cHeadSprite, cOtherPlayer.PlayerPallet, true);
					this.m_CloneAtlas.Add(cOtherPlayer.ID, cCloneAtlas);
				}
				cHeadSprite.spriteName = "01-1";
			}
		}
		transform = this.m_RecommandFriendList[idx].transform.FindChild("Label_PlayerLv");
		if (transform != null)
		{
			UILabel cLvLabel = transform.gameObject.GetComponent<UILabel>();
			if (cLvLabel != null)
			{
				cLvLabel.text = string.Format("Lv {0:D}", cOtherPlayer.Lv);
			}
		}
		transform = this.m_RecommandFriendList[idx].transform.FindChild("Label_PlayerName");
		if (transform != null)
		{
			UILabel cNameLabel = transform.gameObject.GetComponent<UILabel>();
			if (cNameLabel != null)
			{
				cNameLabel.text = cOtherPlayer.Name;
			}
		}
		transform = this.m_RecommandFriendList[idx].transform.FindChild("Icon_Element");
		if (transform != null)
		{
			UISprite cElementSprite = transform.gameObject.GetComponent<UISprite>();
			if (cElementSprite != null)
			{
				switch ((E_ElementType)cOtherPlayer.Element)
				{
				case E_ElementType.None:
					cElementSprite.spriteName = "Icon_Element_0_1";
					break;
				case E_ElementType.Earth:
					cElementSprite.spriteName = "Icon_Element_1_1";
					break;
				case E_ElementType.Water:
					cElementSprite.spriteName = "Icon_Element_2_1";
					break;
				case E_ElementType.Fire:
					cElementSprite.spriteName = "Icon_Element_3_1";
					break;
				case E_ElementType.Wind:
					cElementSprite.spriteName = "Icon_Element_4_1";
					break;
				}
				cElementSprite.MakePixelPerfect();
			}
		}
		transform = this.m_RecommandFriendList[idx].transform.FindChild("Icon_Job");
		if (transform != null)
		{
			UISprite cJobSprite = transform.gameObject.GetComponent<UISprite>();
			if (cJobSprite != null)
			{
				if (cOtherPlayer.Job != 0)
				{
					string spriteName = gGameRuleFunc.GetJobSpriteName2(cOtherPlayer.Job);
					cJobSprite.spriteName = spriteName;
					g_Func.SetGOActive(cJobSprite, true);
				}
				else
				{
					cJobSprite.spriteName = string.Empty;
					g_Func.SetGOActive(cJobSprite, false);
				}
				cJobSprite.MakePixelPerfect();
			}
		}
		// The slot is shown only after all fields are filled, and the grid is repositioned right
		// away so the slots line up.
		g_Func.SetGOActive(this.m_RecommandFriendList[idx], true);
		if (this.m_GridRecommend != null)
		{
			this.m_GridRecommend.Reposition();
		}
	}

	/// <summary>
	/// Fetches new recommendation IDs and refills the slots whose new ID is positive. Slots whose
	/// new ID is not positive are skipped, not hidden.
	/// </summary>
	private void RefreshAllRecommand()
	{
		if (this.m_oShow == null)
		{
			return;
		}
		WL.GameManager.FriendManager.RefreshRecommandID();
		for (int i = 1; i <= 4; i++)
		{
			if (WL.GameManager.FriendManager.RecommandID[i] > 0)
			{
				this.RefreshOneRecommand(i);
			}
		}
		if (this.m_GridRecommend != null)
		{
			this.m_GridRecommend.enabled = true;
		}
	}

	/// <summary>
	/// Sends one add request (message 14/2) for each slot with a positive ID. Nothing in the view
	/// changes here.
	/// </summary>
	private void SendAllRecommandAddFriend()
	{
		for (int i = 1; i <= 4; i++)
		{
			if (WL.GameManager.FriendManager.RecommandID[i] > 0)
			{
				WL.GameManager.FConnect.SedMessage(14, 2, CBaseConnect.IntToChar(WL.GameManager.FriendManager.RecommandID[i]));
			}
		}
	}

	private void SendAddRecommandFriend(int idx)
	{
		if (WL.GameManager.FriendManager.RecommandID[idx] > 0)
		{
			WL.GameManager.FConnect.SedMessage(14, 2, CBaseConnect.IntToChar(WL.GameManager.FriendManager.RecommandID[idx]));
		}
	}

	/// <summary>
	/// Acts only when the friend panel exists. If the friend panel is active, the scroll view is
	/// reset and the friend grid re-laid out; otherwise the recommendation grid is re-laid out if
	/// that panel is active.
	/// </summary>
	private void DoResetPos()
	{
		if (this.m_PanelFriendList)
		{
			if (this.m_PanelFriendList.gameObject.activeSelf)
			{
				if (this.m_ScrollView_Friend != null)
				{
					this.m_ScrollView_Friend.ResetPosition();
				}
				if (this.m_GridFriend != null)
				{
					this.m_GridFriend.enabled = true;
				}
			}
			else if (this.m_PanelRecommendFriend.gameObject.activeSelf)
			{
				if (this.m_GridRecommend != null)
				{
					this.m_GridRecommend.enabled = true;
				}
			}
		}
	}

	private void RefreshUI()
	{
		this.DoResetPos();
		this.RefreshFriendNum();
	}

	/// <summary>
	/// Updates only the win-count label of an existing row, skipping players without a row.
	/// </summary>
	public void RefreshTotalWinNum(int iPID)
	{
		if (this.m_oShow == null)
		{
			return;
		}
		if (!this.m_FriendList.ContainsKey(iPID))
		{
			return;
		}
		if (this.m_FriendList[iPID] == null)
		{
			return;
		}
		Transform transform = this.m_FriendList[iPID].transform.FindChild("Label_medal");
		if (transform != null)
		{
			UILabel cMedalLabel = transform.gameObject.GetComponent<UILabel>();
			if (cMedalLabel != null)
			{
				cMedalLabel.text = WL.GameManager.PkManager.GetTotalWinNum(iPID).ToString();
			}
		}
	}

	/// <summary>
	/// Runs only while the form is visible. Set with notify true fires the toggle's onChange, so
	/// the matching handler assigns FormType and the panels switch.
	/// </summary>
	private void RefreshPreToogle()
	{
		if (this.m_oShow != null && this.Visible)
		{
			if (this.m_FriendList.Count != 0)
			{
				if (this.m_Toggle_FriendForm != null)
				{
					this.m_Toggle_FriendForm.Set(true, true);
				}
			}
			else if (this.m_Toggle_RecommandForm != null)
			{
				this.m_Toggle_RecommandForm.Set(true, true);
			}
		}
	}

	/// <summary>
	/// Acts only for the spouse's ID. It hands both player IDs to the marriage card form and then
	/// hides this form.
	/// </summary>
	private void CallLoveHum(int iID)
	{
		if (iID != WL.InGamePlayer.MarryId)
		{
			return;
		}
		if (UIHandle.UI_MarryCardForm == null)
		{
			return;
		}
		UIHandle.UI_MarryCardForm.SetMarryHum(WL.InGamePlayer.ID, iID);
		this.Disappear();
	}
}
