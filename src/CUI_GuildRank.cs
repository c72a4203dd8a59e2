/*
 * Shows the guild ranking list and a detail popup for one guild, from which the player can apply
 * to join. OnCreateDo finds the child widgets once, hides the row template and the popup, and
 * builds the list through RefreshTop100Organ, which clones one row per ranked guild from
 * OrganManager.Top100List. Clicking a row stores its array index in m_iSearchIdx and fills the
 * popup. The apply button reads that same index to send the join request, and closing the popup or
 * hiding the window resets it to 0.
 */
using System.Collections.Generic;
using System.Security.Cryptography;


using UnityEngine;



/// <summary>
/// 최상위 군단 랭킹 100 리스트 표시
/// </summary>
public class CUI_GuildRank : CBaseForm
{
	UIButton m_Btn_Close = null;
	UIScrollView m_Scroll_Rank = null;
	UIGrid m_Grid_Rank = null;
	/// <summary>
	/// Hidden "List1" row under the grid. Each visible row is a copy of it made by
	/// NGUITools.AddChild.
	/// </summary>
	GameObject m_TemplateOneRank = null;
	/// <summary>
	/// Rows built by the last refresh. They are destroyed and the list is cleared before rows are
	/// rebuilt, so refreshing never piles up duplicates.
	/// </summary>
	List<GameObject> m_ListObj = new List<GameObject>();

	GameObject m_Panel_Search = null;
	UIButton m_Btn_Apply = null;
	GameObject m_SearchGuild = null;
	UILabel m_Label_WaitAns = null;
	UILabel m_Label_OrgName = null;
	UILabel m_Label_WinNum = null;
	UILabel m_Label_ChiefName = null;
	UILabel m_Label_OrgLv = null;
	UILabel m_Label_MemberCount = null;
	UIButton m_Btn_CloseSearch = null;
	

	/// <summary>
	/// Set by RefreshTop100Organ. Nothing in this class clears it, so once set, Update repositions
	/// the grid on every frame the window is active.
	/// </summary>
	bool m_bNeedRefresh = false;
	/// <summary>
	/// Top100List index of the guild shown in the popup. Rows start at index 1, so 0 means no popup
	/// is open.
	/// </summary>
	int m_iSearchIdx = 0;


	#region 필수 상속 함수
	public override string MyObjName
	{
		get { return "GuildRank"; }
	}
	public override void OnCreateDo()
	{
		if (m_oShow == null) return;

		// Each lookup is null-checked, so a missing child only leaves its field null. The methods
		// below test those fields before use.
		Transform ttt = m_oShow.transform.FindChild("Rank");
		if (ttt != null)
		{
			m_Scroll_Rank = ttt.gameObject.GetComponent<UIScrollView>();
			if (m_Scroll_Rank != null)
			{
				ttt = m_Scroll_Rank.transform.FindChild("Grid");
				if (ttt != null)
				{
					m_Grid_Rank = ttt.gameObject.GetComponent<UIGrid>();
					if (m_Grid_Rank != null)
					{
						ttt = m_Grid_Rank.transform.FindChild("List1");
						if (ttt != null)
						{
							m_TemplateOneRank = ttt.gameObject;
							// The template is hidden so it never shows as a row itself. Clones are
							// switched on one by one.
							Game.Utility.g_Func.SetGOActive(m_TemplateOneRank, false);
						}
					}
				}
			}
		}

		
		ttt = m_oShow.transform.FindChild("Search_form");
		if (ttt != null)
		{
			m_Panel_Search = ttt.gameObject;

			ttt = m_Panel_Search.transform.FindChild("Btn_close");
			if (ttt != null)
			{
				m_Btn_CloseSearch = ttt.gameObject.GetComponent<UIButton>();
				if (m_Btn_CloseSearch != null)
				{
					EventDelegate.Add(m_Btn_CloseSearch.onClick, new EventDelegate.Callback(CloseSearch));
				}
			}

			ttt = m_Panel_Search.transform.FindChild("Guild");
			if (ttt != null)
			{
				m_SearchGuild = ttt.gameObject;

				ttt = m_SearchGuild.transform.FindChild("Btn_ApplyFor");
				if (ttt != null)
				{
					m_Btn_Apply = ttt.gameObject.GetComponent<UIButton>();
					EventDelegate.Add(m_Btn_Apply.onClick, new EventDelegate.Callback(OnClickApply));
				}

				ttt = m_SearchGuild.transform.FindChild("Label_WaitAns");
				if (ttt != null)
				{
					m_Label_WaitAns = ttt.gameObject.GetComponent<UILabel>();
				}

				ttt = m_SearchGuild.transform.FindChild("Label_OrgName");
				if (ttt != null)
				{
					m_Label_OrgName = ttt.gameObject.GetComponent<UILabel>();
				}

				ttt = m_SearchGuild.transform.FindChild("Label_WinNum");
				if (ttt != null)
				{
					m_Label_WinNum = ttt.gameObject.GetComponent<UILabel>();
				}

				ttt = m_SearchGuild.transform.FindChild("Label_ChiefName");
				if (ttt != null)
				{
					m_Label_ChiefName = ttt.gameObject.GetComponent<UILabel>();
				}

				ttt = m_SearchGuild.transform.FindChild("Label_OrgLv");
				if (ttt != null)
				{
					m_Label_OrgLv = ttt.gameObject.GetComponent<UILabel>();
				}

				ttt = m_SearchGuild.transform.FindChild("Label_OrgMemberCount");
				if (ttt != null)
				{
					m_Label_MemberCount = ttt.gameObject.GetComponent<UILabel>();
				}
			}

			// The popup starts closed. It opens only through OnClickOneOrgan.
			Game.Utility.g_Func.SetGOActive(m_Panel_Search, false);
		}

		ttt = m_oShow.transform.FindChild("background");
		if (ttt != null)
		{
			ttt = ttt.FindChild("Btn_X_Close");
			if (ttt != null)
			{
				m_Btn_Close = ttt.gameObject.GetComponent<UIButton>();
				if (m_Btn_Close != null)
				{
					EventDelegate.Add(m_Btn_Close.onClick, new EventDelegate.Callback(TriggerAppear));
				}
			}
		}

		// The list is built right away, but RefreshTop100Organ returns without change if
		// Top100List is still null.
		RefreshTop100Organ();
	}
	public override void OnShowStateChange()
	{
		// Closing the popup when the window hides also resets m_iSearchIdx to 0, so the next row
		// click is not blocked.
		if (Visible == false)
			CloseSearch();
	}
	#endregion

	#region 유니티 함수
	void Start()
	{

	}


	void Update()
	{
		if (m_bNeedRefresh == true)
		{
			if (m_oShow != null && m_Grid_Rank != null && m_oShow.activeSelf == true)
			{
				if (m_Grid_Rank)
				{
					// Lets the grid lay out rows added or removed by the last refresh.
					m_Grid_Rank.Reposition();
				}
			}
		}
	}
	#endregion


	public void RefreshTop100Organ()
	{
		if (m_oShow == null) return;

		if (WL.GameManager.OrganManager.Top100List == null) return;

		if (m_Grid_Rank == null) return;

		// Old rows are removed first, so the grid holds only the current list.
		for (int i = 0; i < m_ListObj.Count; i++)
		{
			Game.Utility.g_Func.DestroyAndGC(m_ListObj[i], false, false, false);
		}
		m_ListObj.Clear();

		
		GameObject oNew;
		Transform ttt;
		UILabel ui_GuildRank = null;
		UILabel ui_OrgName = null;
		UILabel ui_LaderName = null;
		UILabel ui_WinNum = null;
		UILabel ui_OrgMemberCount = null;
		UISprite ui_BackGround = null;

		UIEventTrigger tigger = null;


		// Index 0 is skipped, and the array index is used directly as the rank shown. For example,
		// i = 7 gives the row name "Top007" and the rank label "7". Entries with 0 members are
		// skipped, which leaves a gap in the numbering but no empty row.
		for (int i = 1; i < WL.GameManager.OrganManager.Top100List.Length; i++)
		{
			if (WL.GameManager.OrganManager.Top100List[i].OrgMemberCount == 0)	continue;

			oNew = NGUITools.AddChild(m_Grid_Rank.gameObject, m_TemplateOneRank);
			oNew.name = "Top" + i.ToString("000");
			
			//======================랭크 번호
			ttt = oNew.transform.FindChild("Label_GuildRank");
			if (ttt != null)
			{
				ui_GuildRank = ttt.gameObject.GetComponent<UILabel>();
				if (ui_GuildRank != null)
				{
					ui_GuildRank.text = i.ToString();
				}
			}

			//군단 이름
			ttt = oNew.transform.FindChild("Label_OrgName");
			if (ttt != null)
			{
				ui_OrgName = ttt.gameObject.GetComponent<UILabel>();
				if (ui_OrgName != null)
				{
					ui_OrgName.text = WL.GameManager.OrganManager.Top100List[i].OrgName;
				}
			}

			//군단장 이름
			ttt = oNew.transform.FindChild("Label_LaderName");
			if (ttt != null)
			{
				ui_LaderName = ttt.gameObject.GetComponent<UILabel>();
				if (ui_LaderName != null)
				{
					ui_LaderName.text = WL.GameManager.OrganManager.Top100List[i].ChiefName;
				}
			}

			//승수
			ttt = oNew.transform.FindChild("Label_WinNum");
			if (ttt != null)
			{
				ui_WinNum = ttt.gameObject.GetComponent<UILabel>();
				if (ui_WinNum != null)
				{
					ui_WinNum.text = WL.GameManager.OrganManager.Top100List[i].OrgWinNum.ToString();
				}
			}

			//부대원
			ttt = oNew.transform.FindChild("Label_OrgMemberCount");
			if (ttt != null)
			{
				ui_OrgMemberCount = ttt.gameObject.GetComponent<UILabel>();
				if (ui_OrgMemberCount != null)
				{
					ui_OrgMemberCount.text = WL.GameManager.OrganManager.Top100List[i].OrgMemberCount.ToString();
				}
			}

			//백그라운드 색상 적용
			ttt = oNew.transform.FindChild("Background");
			if (ttt != null)
			{
				ui_BackGround = ttt.gameObject.GetComponent<UISprite>();
				if (ui_BackGround != null)
				{	
					// Highlights the player's own guild in light green (200/255, 1, 200/255).
					// Every other row gets white, so a reused sprite never keeps an old tint.
					ui_BackGround.color = (WL.InGamePlayer.OrgSerial == (long)WL.GameManager.OrganManager.Top100List[i].OrgSerialNo ? new Color(200.0f / 255.0f, 1.0f, 200.0f / 255.0f) : Color.white);
				}
			}


			tigger = oNew.GetComponent<UIEventTrigger>();
			if (tigger == null)
			{
				tigger = oNew.AddComponent<UIEventTrigger>();
			}
			// Clearing first keeps the row to a single click handler.
			tigger.onClick.Clear();
			// The lambda captures a fresh copy of i for each row. Capturing the shared loop
			// variable directly could make every row report the same index.
			int idxBind = i;
			EventDelegate.Set(tigger.onClick,  delegate
			{
				OnClickOneOrgan(idxBind);
			});

			Game.Utility.g_Func.SetGOActive(oNew, true);

			m_ListObj.Add(oNew);
		}

		m_bNeedRefresh = true;
	}

	void OnClickOneOrgan(int i)
	{
		// While a popup is open, clicks on other rows are ignored until CloseSearch sets the index
		// back to 0.
		if (m_iSearchIdx > 0)		return;       
		if (m_Panel_Search == null)	return;

		Game.Utility.g_Func.SetGOActive(m_Panel_Search, true);

		m_iSearchIdx = i;

		if (m_Btn_Apply != null)
		{
			// The apply button shows only if the player has no army group and hasn't applied to
			// this guild yet. The wait label at 319 is its opposite for applicants, and both stay
			// hidden for players already in a group.
			Game.Utility.g_Func.SetGOActive(m_Btn_Apply, !WL.InGamePlayer.FHaveArmyGroup && !WL.GameManager.OrganManager.Top100List[m_iSearchIdx].IsSendApply);
		}
		if (m_Label_WaitAns != null)
		{
			Game.Utility.g_Func.SetGOActive(m_Label_WaitAns, !WL.InGamePlayer.FHaveArmyGroup && WL.GameManager.OrganManager.Top100List[m_iSearchIdx].IsSendApply);
		}

		if (m_Label_OrgName != null)
		{
			m_Label_OrgName.text = WL.GameManager.OrganManager.Top100List[i].OrgName;
		}
		if (m_Label_WinNum != null)
		{
			m_Label_WinNum.text = WL.GameManager.OrganManager.Top100List[i].OrgWinNum.ToString();
		}
		if (m_Label_ChiefName != null)
		{
			m_Label_ChiefName.text = WL.GameManager.OrganManager.Top100List[i].ChiefName;
		}
		if (m_Label_OrgLv != null)
		{
			m_Label_OrgLv.text = WL.GameManager.OrganManager.Top100List[i].OrgLv.ToString();
		}

		if (m_Label_MemberCount != null)
		{
			m_Label_MemberCount.text = WL.GameManager.OrganManager.Top100List[i].OrgMemberCount.ToString();
		}		
	}

	void CloseSearch()
	{
		Game.Utility.g_Func.SetGOActive(m_Panel_Search, false);

		// Clears the selection, so both row clicks and apply see no guild chosen.
		m_iSearchIdx = 0;
	}

	void OnClickApply()
	{
		if (WL.InGamePlayer.FHaveArmyGroup) return;

		// Index 0 means no popup is open, so there is nothing to apply to.
		if (m_iSearchIdx == 0)		return;

		WL.GameManager.OrganManager.SendApplyJoinOrg(WL.GameManager.OrganManager.Top100List[m_iSearchIdx].OrgSerialNo);
		// Marking the entry locally means reopening this guild's popup shows the wait label
		// instead of the button.
		WL.GameManager.OrganManager.Top100List[m_iSearchIdx].IsSendApply = true;
	

		if (m_Btn_Apply != null)
		{
			Game.Utility.g_Func.SetGOActive(m_Btn_Apply, false);
		}
		if (m_Label_WaitAns != null)
		{
			// The guard at 354 has already returned for group members, so this always shows the
			// label.
			Game.Utility.g_Func.SetGOActive(m_Label_WaitAns, !WL.InGamePlayer.FHaveArmyGroup);
		}
	}
}
