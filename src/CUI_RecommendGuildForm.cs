/*
 * Drives a window that lists organizations suggested by the server, lets the player apply to join
 * one, and searches for a single organization by name. Showing the window sends a request for
 * suggestions and raises the IsUpdateOrgInfo and IsUpdateUI flags. UpdateList is then called with
 * the reply and clones a hidden template row once per entry, keyed by entry index. Update
 * repositions the grid once the data has arrived. Search replies reach ShowSearchOrgAns, which
 * caches the result so that repeating the same name skips the request. Hiding the window only
 * deactivates rows, while Disappear and OnDestroy destroy them through DoReset.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using Game.Type;
using Game.Utility;
using static Game.Logic.UIHandle;

/// <summary>
/// Form whose layout is bound by child name in OnCreateDo; every later method checks those
/// references for null, so a missing child only disables its feature.
/// </summary>
public class CUI_RecommendGuildForm : CBaseForm
{
    /// <summary>
    /// Inactive template row; its own labels are written just before cloning, so each clone starts
    /// with the right text.
    /// </summary>
    private GameObject gObj_OneInfo;
	private UIButton m_Btn_X;

    /// <summary>
    /// Apply button and wait label of the most recently cloned row, overwritten on every clone;
    /// each row's click handler carries its own pair instead.
    /// </summary>
    private UIButton m_Btn_Apply;
    private UILabel m_Label_OrgName;
    private UILabel m_Label_OrgWinNum;
    private UILabel m_Label_OrgMemberCount;
    private UILabel m_Label_OrgLv;
    private UILabel m_Label_ChiefName;
    private UILabel m_Label_WaitAns;
    private UIButton m_Btn_SearchOrg;

    private UILabel m_Label_SearchOrgName;
    private UIButton m_Btn_GuildRank;

    private GameObject m_gObj_SearchForm;
    private GameObject m_gObj_SearchInfo;
    private UILabel m_Label_SAOrgName;
    private UILabel m_Label_SAOrgWinNum;
    private UILabel m_Label_SAOrgChiefName;
    private UILabel m_Label_SAOrgLv;
    private UILabel m_Label_SAOrgMemberCount;
    private UIButton m_Btn_Close;
    private UIButton m_Btn_SAApply;

    private UIScrollView m_ScrollPanel;
	private UIGrid m_Grid_ActList;

    /// <summary>
    /// Scratch fields used only by Get_Btn_Apply_IsClose and Close_Btn_Apply; OnCreateDo and
    /// SetOneInfo declare locals with the same names that shadow them.
    /// </summary>
    private GameObject gObj_Temp;
    private Transform tf;

    /// <summary>
    /// Cloned rows keyed by suggestion index starting at 1, as UpdateList assigns; CloseUI and the
    /// lookups by index rely on that numbering.
    /// </summary>
    private Dictionary<byte, GameObject> dic_gObjOneInfo = new Dictionary<byte, GameObject>();
    /// <summary>
    /// Last search result shown, or a fresh default after CancelSearchInfo; SendSearchOrg compares
    /// against its OrgName to avoid re-sending the same query.
    /// </summary>
    private TNJ_SuggestOrg tNJ_SuggestOrgInfo_Search = new TNJ_SuggestOrg();

    /// <summary>
    /// Set when the window opens and cleared by Update once it has repositioned the grid.
    /// </summary>
    private bool m_bIsUpdateUI = false;
    public bool IsUpdateUI
    {
        get { return m_bIsUpdateUI; }
        set { m_bIsUpdateUI = value; }
    }

    /// <summary>
    /// True while the suggestion reply is pending; Update holds off repositioning until UpdateList
    /// clears it.
    /// </summary>
    private bool m_bIsUpdateOrgInfo = false;
    public bool IsUpdateOrgInfo
    {
        get { return m_bIsUpdateOrgInfo; }
        set { m_bIsUpdateOrgInfo = value; }
    }

	public override string MyObjName
    {
        get{ return "Form_RecommendGuild"; }
    }

    /// <summary>
    /// Runs the deferred reposition once per opening: after UpdateList has cleared the pending flag
    /// and while the shown root is active. This gives one more layout pass on a frame after the
    /// rows were filled.
    /// </summary>
    private void Update()
    {
        if (this.IsUpdateOrgInfo == false)
        {
            if (this.IsUpdateUI == true)
            {
                if (m_oShow != null && m_oShow.activeSelf == true)
                {
                    this.IsUpdateUI = false;
                    this.ResetPos();
                }
            }
        }
    }
    private void OnDestroy()
    {
        this.DoReset();
    }

	/// <summary>
	/// Closing destroys all cloned rows and clears the search, so the next opening rebuilds the
	/// list from scratch.
	/// </summary>
	public override void Disappear(){
		base.Disappear();
        this.DoReset();
	}

	/// <summary>
	/// Must run after m_oShow exists; it returns at once otherwise and leaves every reference null.
	/// </summary>
	public override void OnCreateDo()
    {
        if (m_oShow == null)
            return;

		Transform tf;
        GameObject gObj_Temp;
		
        tf = m_oShow.transform.FindChild("Btn_X_Close");
        if (tf != null)
        {
            m_Btn_X = tf.GetComponent<UIButton>();
            if(m_Btn_X !=null){
                // The close button calls Disappear by name through NGUI's reflective delegate, so
                // renaming Disappear breaks it silently.
                m_Btn_X.onClick.Add(new EventDelegate(this,"Disappear"));
            }
        }

        tf = m_oShow.transform.FindChild("List");
        if (tf != null)
        {
			m_ScrollPanel = tf.GetComponent<UIScrollView>();
			
			tf = tf.transform.FindChild("Grid_Info");
			if(tf!=null){
				m_Grid_ActList = tf.GetComponent<UIGrid>();
				// OneInfo is searched under Grid_Info, so clones made with the template's parent
				// as their parent land in the same grid.
				tf = tf.transform.FindChild("OneInfo");
				if(tf!=null){
                    gObj_OneInfo = tf.gameObject;

                    tf = gObj_OneInfo.transform.FindChild("Label_OrgName");
                    if (tf != null)
                    {
                        m_Label_OrgName = tf.GetComponent<UILabel>();
                    }

                    tf = gObj_OneInfo.transform.FindChild("Label_OrgWinNum");
                    if (tf != null)
                    {
                        m_Label_OrgWinNum = tf.GetComponent<UILabel>();
                    }

                    tf = gObj_OneInfo.transform.FindChild("Label_OrgMemberCount");
                    if (tf != null)
                    {
                        m_Label_OrgMemberCount = tf.GetComponent<UILabel>();
                    }

                    tf = gObj_OneInfo.transform.FindChild("Label_OrgLv");
                    if (tf != null)
                    {
                        m_Label_OrgLv = tf.GetComponent<UILabel>();
                    }

                    tf = gObj_OneInfo.transform.FindChild("Label_ChiefName");
                    if (tf != null)
                    {
                        m_Label_ChiefName = tf.GetComponent<UILabel>();
                    }

                    tf = gObj_OneInfo.transform.FindChild("Label_WaitAns");
                    if (tf != null)
                    {
                        m_Label_WaitAns = tf.GetComponent<UILabel>();

                        // The wait label starts hidden in the template, so each clone starts with
                        // only the apply button visible.
                        g_Func.SetGOActive(tf.gameObject, false);
                    }

                    // The template stays hidden; clones copy this inactive state, which is why
                    // SetOneInfo activates each clone.
                    g_Func.SetGOActive(gObj_OneInfo, false);
                }
			}
		}

        tf = m_oShow.transform.FindChild("search");
        if (tf != null)
        {

            // The text is read from the input's Label child, not from the input component itself.
            gObj_Temp = g_Func.FindObjChild(tf.gameObject, "Input_SerchOrgName");
            if (gObj_Temp != null)
            {
                gObj_Temp = g_Func.FindObjChild(gObj_Temp, "Label");
                if (gObj_Temp != null)
                {
                    m_Label_SearchOrgName = gObj_Temp.GetComponent<UILabel>();
                }
            }

            gObj_Temp = g_Func.FindObjChild(tf.gameObject, "Btn_search");
            if (gObj_Temp != null)
            {
                m_Btn_SearchOrg = gObj_Temp.GetComponent<UIButton>();
                if (m_Btn_SearchOrg != null)
                {
                    EventDelegate.Add(m_Btn_SearchOrg.onClick, this.SendSearchOrg);
                }
            }
        }

        tf = m_oShow.transform.FindChild("Search_form");
        if (tf != null)
        {
            m_gObj_SearchForm = tf.gameObject;

            gObj_Temp = g_Func.FindObjChild(m_gObj_SearchForm, "Btn_close");
            if (gObj_Temp != null)
            {
                m_Btn_Close = gObj_Temp.GetComponent<UIButton>();
                if (m_Btn_Close != null)
                {
                    EventDelegate.Add(m_Btn_Close.onClick, this.ClickCloseSearch);
                }
            }

            m_gObj_SearchInfo = g_Func.FindObjChild(m_gObj_SearchForm, "Guild");
            if (m_gObj_SearchInfo != null)
            {
                gObj_Temp = g_Func.FindObjChild(m_gObj_SearchInfo, "Label_OrgName");
                if (gObj_Temp != null)
                {
                    m_Label_SAOrgName = gObj_Temp.GetComponent<UILabel>();
                }

                gObj_Temp = g_Func.FindObjChild(m_gObj_SearchInfo, "Label_WinNum");
                if (gObj_Temp != null)
                {
                    m_Label_SAOrgWinNum = gObj_Temp.GetComponent<UILabel>();
                }

                gObj_Temp = g_Func.FindObjChild(m_gObj_SearchInfo, "Label_ChiefName");
                if (gObj_Temp != null)
                {
                    m_Label_SAOrgChiefName = gObj_Temp.GetComponent<UILabel>();
                }

                gObj_Temp = g_Func.FindObjChild(m_gObj_SearchInfo, "Label_OrgLv");
                if (gObj_Temp != null)
                {
                    m_Label_SAOrgLv = gObj_Temp.GetComponent<UILabel>();
                }

                gObj_Temp = g_Func.FindObjChild(m_gObj_SearchInfo, "Label_OrgMemberCount");
                if (gObj_Temp != null)
                {
                    m_Label_SAOrgMemberCount = gObj_Temp.GetComponent<UILabel>();
                }

                gObj_Temp = g_Func.FindObjChild(m_gObj_SearchInfo, "Btn_ApplyFor");
                if (gObj_Temp != null)
                {
                    m_Btn_SAApply = gObj_Temp.GetComponent<UIButton>();
                    if (m_Btn_SAApply != null)
                    {
                        EventDelegate.Add(m_Btn_SAApply.onClick, this.ClickApplyOrgBySearch);
                    }
                }
            }

            // The search result panel starts hidden until ShowSearchOrgAns fills it.
            g_Func.SetGOActive(m_gObj_SearchForm, false);
        }

        tf = m_oShow.transform.FindChild("Btn_GuildRank");
        if (tf != null)
        {
            m_Btn_GuildRank = tf.gameObject.GetComponent<UIButton>();
            if (m_Btn_GuildRank != null)
            {
                EventDelegate.Add(m_Btn_GuildRank.onClick, UI_GuildRank.TriggerAppear);
            }
        }

        this.ResetPos();
	}

	/// <summary>
	/// Opening resets scrolling, marks the list as pending, then requests suggestions for the
	/// player's ID; the reply is expected to reach UpdateList. Closing only hides rows and the
	/// search panel, and keeps the clones for reuse.
	/// </summary>
	public override void OnShowStateChange()
    {
		if(m_oShow != null){
			if(Visible==true){
				this.ResetPos();

                // Raised before the request is sent, so Update cannot reposition against the old
                // list if the reply arrives late.
                this.IsUpdateOrgInfo = true;
                WL.GameManager.FConnect.SedMessage((byte)EMsgClassify.EMC_Organ, (byte)EOrganMsg.EOC_Create_Req_RandomOrg, Game.Connect.CBaseConnect.IntToChar(WL.InGamePlayer.ID));
                this.IsUpdateUI = true;
			} else {
                CloseUI();
			}
		}
	}

    
    /// <summary>
    /// Fills row byIdx. An existing row has its labels rewritten in place. A new index writes the
    /// template labels, clones the template under the same parent, and wires the clone's apply
    /// button to ClickApplyBtn with this index and the clone's own button and wait label. Any of
    /// the five template labels being null stops the method, even for rows that already exist.
    /// </summary>
    private void SetOneInfo(byte byIdx, string strOrgName, int iOrgWinNum, int iOrgMemberCount, byte byOrgLv, string strChiefName)
    {
        if (this.m_Label_OrgName == null)
            return;
        if (this.m_Label_OrgWinNum == null)
            return;
        if (this.m_Label_OrgMemberCount == null)
            return;
        if (this.m_Label_OrgLv == null)
            return;
        if (this.m_Label_ChiefName == null)
            return;

        GameObject gObj_Temp;
        Transform tf;

        // The ContainsKey check comes first; TryGetValue alone would give the same result.
        if (this.dic_gObjOneInfo.ContainsKey(byIdx) == true)
        {
            if (this.dic_gObjOneInfo.TryGetValue(byIdx, out gObj_Temp) == true)
            {
                tf = gObj_Temp.transform.FindChild("Label_OrgName");
                if (tf != null)
                {
                    UILabel uiLabel_Temp = tf.GetComponent<UILabel>();
                    if (uiLabel_Temp != null)
                    {
                        uiLabel_Temp.text = strOrgName;
                    }
                }

                tf = gObj_Temp.transform.FindChild("Label_OrgWinNum");
                if (tf != null)
                {
                    UILabel uiLabel_Temp = tf.GetComponent<UILabel>();
                    if (uiLabel_Temp != null)
                    {
                        uiLabel_Temp.text = iOrgWinNum.ToString();
                    }
                }

                tf = gObj_Temp.transform.FindChild("Label_OrgMemberCount");
                if (tf != null)
                {
                    UILabel uiLabel_Temp = tf.GetComponent<UILabel>();
                    if (uiLabel_Temp != null)
                    {
                        uiLabel_Temp.text = iOrgMemberCount.ToString();
                    }
                }

                tf = gObj_Temp.transform.FindChild("Label_OrgLv");
                if (tf != null)
                {
                    UILabel uiLabel_Temp = tf.GetComponent<UILabel>();
                    if (uiLabel_Temp != null)
                    {
                        uiLabel_Temp.text = byOrgLv.ToString();
                    }
                }

                tf = gObj_Temp.transform.FindChild("Label_ChiefName");
                if (tf != null)
                {
                    UILabel uiLabel_Temp = tf.GetComponent<UILabel>();
                    if (uiLabel_Temp != null)
                    {
                        uiLabel_Temp.text = strChiefName;
                    }
                }
            }
        }
        else
        {
            m_Label_OrgName.text = strOrgName;
            m_Label_OrgWinNum.text = iOrgWinNum.ToString();
            m_Label_OrgMemberCount.text = iOrgMemberCount.ToString();
            m_Label_OrgLv.text = byOrgLv.ToString();
            m_Label_ChiefName.text = strChiefName;

            // NGUITools.AddChild instantiates the template under the grid and copies the label
            // text just written.
            gObj_Temp = NGUITools.AddChild(gObj_OneInfo.transform.parent.gameObject, gObj_OneInfo);
            if (gObj_Temp != null)
            {
                tf = gObj_Temp.transform.FindChild("Btn_ApplyFor");
                if (tf != null)
                {
                    m_Btn_Apply = tf.GetComponent<UIButton>();
                }
                tf = gObj_Temp.transform.FindChild("Label_WaitAns");
                if (tf != null)
                {
                    m_Label_WaitAns = tf.GetComponent<UILabel>();
                }

                // ClickApplyBtn is bound by name with three parameters set by position; their
                // order must match the method's signature (index, button, label).
                eventDelegate_Apply = new EventDelegate(this,"ClickApplyBtn");
                eventDelegate_Apply.parameters[0].value = byIdx;
                eventDelegate_Apply.parameters[1].value = m_Btn_Apply;
                eventDelegate_Apply.parameters[2].value = m_Label_WaitAns;
                // Clearing first drops any handler copied from the template, leaving exactly one
                // delegate per row.
                m_Btn_Apply.onClick.Clear();
                m_Btn_Apply.onClick.Add(eventDelegate_Apply);

                this.dic_gObjOneInfo.Add(byIdx, gObj_Temp);
            }
        }

        // Reached on both paths, so a reused row hidden by CloseUI becomes visible again.
        g_Func.SetGOActive(gObj_Temp, true);
    }
    private EventDelegate eventDelegate_Apply;

    /// <summary>
    /// Swaps the row's apply button for its wait label, then asks the organization manager to apply
    /// for suggestion byIdx. Index 0 is treated as no row and ignored.
    /// </summary>
    private void ClickApplyBtn(byte byIdx, UIButton btn_Apply, UILabel uiLabel_Wait)
    {
        if (byIdx == 0)
            return;
        if (btn_Apply == null)
            return;
        if (uiLabel_Wait == null)
            return;

        g_Func.SetGOActive(btn_Apply, false);
        g_Func.SetGOActive(uiLabel_Wait, true);

        WL.GameManager.OrganManager.SendApplyJoinOrg(byIdx);
    }

    /// <summary>
    /// Indices 1 through iCount are read, so the array needs at least iCount + 1 elements and
    /// element 0 is never read. For example, iCount = 3 fills rows 1, 2 and 3. The byte counter
    /// means iCount must stay at most 255.
    /// </summary>
    public void UpdateList(int iCount, TNJ_SuggestOrg[] tNJ_SuggestOrgList)
    {
        for (byte i = 1; i <= iCount; i++)
        {
            this.SetOneInfo(i, tNJ_SuggestOrgList[i].OrgName, tNJ_SuggestOrgList[i].OrgWinNum, tNJ_SuggestOrgList[i].OrgMemberCount, tNJ_SuggestOrgList[i].OrgLv, tNJ_SuggestOrgList[i].ChiefName);
        }

        // Clearing the flag lets Update run its pending reposition on a later frame, in addition
        // to this immediate one.
        this.IsUpdateOrgInfo = false;
        this.ResetPos();
    }

    /// <summary>
    /// Turns an apply reply into a 1.5-second toast. byIdx 0 is ignored, and kinds not listed show
    /// nothing.
    /// </summary>
    public void UpdateApplyInfo(byte byIdx, byte byKind)
    {
        if (byIdx == 0)
            return;

        switch ((E_ApplyAddOrgAns)byKind)
        {
            case E_ApplyAddOrgAns.E_ApplyAddOrg_Succes:
                {
                    AC_shortMsgForm.showMsg("已送出申请", 1.5f);
                    break;
                }
            // MemberMax and ApplyMax show the same text.
            case E_ApplyAddOrgAns.E_ApplyAddOrg_MemberMax:
                {
                    AC_shortMsgForm.showMsg("该组织申请人数已满", 1.5f);
                    break;
                }
            case E_ApplyAddOrgAns.E_ApplyAddOrg_ApplyMax:
                {
                    AC_shortMsgForm.showMsg("该组织申请人数已满", 1.5f);
                    break;
                }
            case E_ApplyAddOrgAns.E_ApplyAddOrg_AllReady:
                {
                    AC_shortMsgForm.showMsg("正在等待对方同意", 1.5f);
                    break;
                }
        }
    }

    /// <summary>
    /// Resets the scroll view, then re-enables the grid and calls Reposition so newly activated
    /// rows are laid out.
    /// </summary>
    private void ResetPos()
    {
        if (this.m_ScrollPanel != null)
        {
            this.m_ScrollPanel.ResetPosition();
        }
        if (this.m_Grid_ActList != null)
        {
            this.m_Grid_ActList.enabled = true;
            this.m_Grid_ActList.Reposition();
        }
    }

    /// <summary>
    /// Hides rows keyed 1..Count, which matches every row only while keys stay contiguous from 1 as
    /// UpdateList makes them. For example, rows 1, 2 and 3 with Count 3 are all hidden.
    /// </summary>
    private void CloseUI()
    {
        GameObject gObj_Temp;

        for (byte i = 1; i <= this.dic_gObjOneInfo.Count; i++)
        {
            if (this.dic_gObjOneInfo.ContainsKey(i) == true &&
                this.dic_gObjOneInfo.TryGetValue(i, out gObj_Temp) == true &&
                gObj_Temp != null)
            {
                g_Func.SetGOActive(gObj_Temp, false);
            }
        }

        // Also wipes the cached search, so reopening and searching the same name sends a fresh
        // request.
        this.CancelSearchInfo();
    }

    /// <summary>
    /// Destroys every cloned row, empties the dictionary so SetOneInfo clones again, and clears
    /// both update flags so Update does nothing until the next opening.
    /// </summary>
    public void DoReset()
    {
        g_Func.DoDestoryDictObj(this.dic_gObjOneInfo.Values);
        this.dic_gObjOneInfo.Clear();

        this.IsUpdateUI = false;
        this.IsUpdateOrgInfo = false;

        this.CancelSearchInfo();
    }

    /// <summary>
    /// Sends a search for the typed name. Empty input shows a prompt. A name equal to the cached
    /// result reuses it without any network call.
    /// </summary>
    private void SendSearchOrg()
    {
        if (this.m_Label_SearchOrgName == null)
            return;
        if (string.IsNullOrEmpty(this.m_Label_SearchOrgName.text) == true)
        {
            AC_shortMsgForm.showMsg("请输入搜寻组织名称", 1.2f);
            return;
        }
        if (this.m_Label_SearchOrgName.text == this.tNJ_SuggestOrgInfo_Search.OrgName)
        {
            this.ShowSearchOrgAns(this.tNJ_SuggestOrgInfo_Search);
            return;
        }

        if (WL.GameManager != null &&
            WL.GameManager.OrganManager != null)
        {
            // E_HaveOrg.None is passed unchanged to the organization manager's search request.
            WL.GameManager.OrganManager.SedSearchOrgName(this.m_Label_SearchOrgName.text, E_HaveOrg.None);
        }
    }
    /// <summary>
    /// Caches the result before touching the UI, so later same-name searches and
    /// ClickApplyOrgBySearch use it. The apply button shows only for Can, hides for Cant, and keeps
    /// its current state for any other value.
    /// </summary>
    public void ShowSearchOrgAns(TNJ_SuggestOrg tNJ_SuggestOrgInfo)
    {
        this.tNJ_SuggestOrgInfo_Search = tNJ_SuggestOrgInfo;

        if (this.m_gObj_SearchForm != null)
        {
            if (this.m_Label_SAOrgName != null)
            {
                this.m_Label_SAOrgName.text = tNJ_SuggestOrgInfo.OrgName;
            }
            if (this.m_Label_SAOrgWinNum != null)
            {
                this.m_Label_SAOrgWinNum.text = tNJ_SuggestOrgInfo.OrgWinNum.ToString();
            }
            if (this.m_Label_SAOrgChiefName != null)
            {
                this.m_Label_SAOrgChiefName.text = tNJ_SuggestOrgInfo.ChiefName;
            }
            if (this.m_Label_SAOrgLv != null)
            {
                this.m_Label_SAOrgLv.text = tNJ_SuggestOrgInfo.OrgLv.ToString();
            }
            if (this.m_Label_SAOrgMemberCount != null)
            {
                this.m_Label_SAOrgMemberCount.text = tNJ_SuggestOrgInfo.OrgMemberCount.ToString();
            }

            switch (tNJ_SuggestOrgInfo.CanApplyOrg)
            {
                case E_CanApplyOrg.Cant: { g_Func.SetGOActive(this.m_Btn_SAApply, false); } break;
                case E_CanApplyOrg.Can: { g_Func.SetGOActive(this.m_Btn_SAApply, true); } break;
            }
            
            g_Func.SetGOActive(this.m_gObj_SearchForm, true);
        }
    }
    /// <summary>
    /// Replaces the cache with a new default object, empties the search input, and hides the result
    /// panel.
    /// </summary>
    public void CancelSearchInfo()
    {
        this.tNJ_SuggestOrgInfo_Search = new TNJ_SuggestOrg();
        if (this.m_Label_SearchOrgName != null)
        {
            this.m_Label_SearchOrgName.text = string.Empty;
        }

        g_Func.SetGOActive(this.m_gObj_SearchForm, false);
    }

    /// <summary>
    /// Only hides the panel and keeps the cache, so searching the same name again reopens it
    /// instantly.
    /// </summary>
    private void ClickCloseSearch()
    {
        g_Func.SetGOActive(this.m_gObj_SearchForm, false);
    }

    /// <summary>
    /// Applies to the searched organization by serial number, then mirrors the pending state onto
    /// its suggestion row if it has one.
    /// </summary>
    private void ClickApplyOrgBySearch()
    {
        if (WL.GameManager != null &&
            WL.GameManager.OrganManager != null)
        {
            WL.GameManager.OrganManager.SendApplyOrgBySearch(this.tNJ_SuggestOrgInfo_Search.OrgSerialNo);
        }

        if (this.m_Btn_SAApply != null)
        {
            // Hiding the search apply button must come before Close_Btn_Apply, which returns early
            // while that button is active.
            g_Func.SetGOActive(this.m_Btn_SAApply.gameObject, false);
        }

        this.Close_Btn_Apply(this.tNJ_SuggestOrgInfo_Search.OrgSerialNo);
        // Marking the cache Cant keeps the button hidden when a same-name search re-shows the
        // cached result.
        this.tNJ_SuggestOrgInfo_Search.CanApplyOrg = E_CanApplyOrg.Cant;
    }

    /// <summary>
    /// True when the searched organization also has a suggestion row whose apply button is already
    /// hidden, meaning the row has been applied to. A serial of 0, a missing manager, or index 0
    /// from FindSuggestOrgIdx gives false.
    /// </summary>
    private bool Get_Btn_Apply_IsClose(UInt32 dwSearchOrgSearial)
    {
        if (dwSearchOrgSearial == 0)
            return false;
        if (WL.GameManager == null)
            return false;
        if (WL.GameManager.OrganManager == null)
            return false;

        byte byIdx = WL.GameManager.OrganManager.FindSuggestOrgIdx(dwSearchOrgSearial);
        if (byIdx == 0)
            return false;

        // Writes into the scratch fields, so any value they held before is overwritten.
        if (this.dic_gObjOneInfo.ContainsKey(byIdx) == true &&
            this.dic_gObjOneInfo.TryGetValue(byIdx, out this.gObj_Temp) == true &&
            this.gObj_Temp != null)
        {
            this.tf = this.gObj_Temp.transform.FindChild("Btn_ApplyFor");
            if (this.tf != null &&
                this.tf.gameObject.activeSelf == false)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Puts the suggestion row that matches the searched serial into its waiting state: apply
    /// button hidden and wait label shown. It acts only after the search panel's apply button has
    /// been hidden, and only when FindSuggestOrgIdx returns a non-zero index present in the
    /// dictionary.
    /// </summary>
    private void Close_Btn_Apply(UInt32 dwSearchOrgSearial)
    {
        if (dwSearchOrgSearial == 0)
            return;
        if (WL.GameManager == null)
            return;
        if (WL.GameManager.OrganManager == null)
            return;
        if (this.m_Btn_SAApply == null)
            return;
        if (this.m_Btn_SAApply.gameObject.activeSelf == true)
            return;

        byte byIdx = WL.GameManager.OrganManager.FindSuggestOrgIdx(dwSearchOrgSearial);
        if (byIdx == 0)
            return;

        if (this.dic_gObjOneInfo.ContainsKey(byIdx) == true &&
            this.dic_gObjOneInfo.TryGetValue(byIdx, out this.gObj_Temp) == true &&
            this.gObj_Temp != null)
        {
            this.tf = this.gObj_Temp.transform.FindChild("Btn_ApplyFor");
            if (tf != null)
            {
                g_Func.SetGOActive(tf.gameObject, false);
            }
            this.tf = this.gObj_Temp.transform.FindChild("Label_WaitAns");
            if (tf != null)
            {
                g_Func.SetGOActive(tf.gameObject, true);
            }
        }
    }
}
