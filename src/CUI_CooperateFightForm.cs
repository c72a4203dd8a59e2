/*
 * Runs the cooperative-fight screen of an NGUI-based form. It lists open teams one page at a time,
 * lets the player pick the daily normal fight or an event fight, builds the team panel for two to
 * four members, and animates the reward chest. OnCreateDo runs the Link_ methods, which find
 * widgets by path under FShowObj and wire click handlers by method name. OnAppearDo resets paging
 * and sends requests through SedMessage, and public methods such as ShowTeamList, ShowMember,
 * SetPageInfo and FreshoChestStatus redraw from the CCooperateFightManager data. Fields such as
 * m_byActionKind, m_byMapNpcIdx and m_iJoinTeamIdx carry a choice from a click to a later
 * confirmation callback. Event fights count daily tries through a mission step: free tries, then
 * tries paid with C_EventFightNeedItemID, then tries checked against ShoppingManager.SavePoint.
 */
using Game.Type;
using Game.Type.Role;
using Game.Utility;
using Game.Logic;
using Game.Data;
using Game.Connect;

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Every widget is found under FShowObj through the path constants at the end of the class.
/// EventDelegate and UIBtnAddClickMethod both name their handler as a method-name string, so
/// renaming a handler method detaches its button without a compile error.
/// </summary>
public class CUI_CooperateFightForm : CBaseForm
{
    /// <summary>
    ///  创建协力战要扣除的活动物品，如果没有点数也要能开
    /// </summary>
    public const ushort C_EventFightNeedItemID = 30469;   //  创建协力战要扣除的活动物品，如果没有点数也要能开
    /// <summary>
    /// Builds or refreshes the choose-activity list. Row 0 is the daily normal fight, and rows 1 to
    /// N stand for the manager's event-fight entries 0 to N-1. Rows are cached in
    /// m_ChooseActivityInfoList and reused across calls, and only rows missing from the cache are
    /// cloned from the template. Every row gets its handlers rewired and its button set chosen
    /// again from the player's mission step. It exits early when the player, grid, template or
    /// manager is missing, leaving the list as it was.
    /// </summary>
    private void CreateDayActivityObj()
    {
        Cplayer player = WL.InGamePlayer;
        if (player == null) { return; }
        if (m_ChooseActivity_Grid == null) { return; }
        if (m_ChooseActivity_List == null) { return; }
        if (CooperateFightManager == null) { return; }
        GameObject ListObj = null;
        CUI_CooperateFightForm.CChooseActivityInfo Info;
        EventDelegate EventDel;
        CCooperateFightManager.rOneCooperateEventFightData cEventFightData = new CCooperateFightManager.rOneCooperateEventFightData();
        COneMarkData cStepData;
        int iCount = 0;
        UIButton btnX = null;
        // An empty cache is seeded with the template row itself, so row 0 reuses the scene object
        // instead of a clone. Link_ChooseActivityObj clears the cache, so this seeding happens on
        // the first build.
        iCount = m_ChooseActivityInfoList.Count;
        if (iCount <= 0)
        {
            Info = new CUI_CooperateFightForm.CChooseActivityInfo();
            Info.ParentObj = m_ChooseActivity_List.gameObject;
            m_ChooseActivityInfoList.Add(Info);
            iCount++;
        }
        // Hides every cached row first, so rows left over from a refresh with more events stay
        // hidden when the event count shrinks.
        for (int iIdx = 0; iIdx < iCount; iIdx++)
        {
            g_Func.SetGOActive(m_ChooseActivityInfoList[iIdx].ParentObj, false);
        }
        // The row count is the event count plus the daily row. For example, 3 event entries give 4
        // rows, and rows 1, 2 and 3 read event data 0, 1 and 2.
        iCount = CooperateFightManager.GetCooperateEventFightDataCount();
        iCount++;
        for (int iIdx = 0; iIdx < iCount; iIdx++)
        {
            // A cached row keeps its own object. A row past the cache is cloned from the template
            // under the grid and appended to the cache.
            if (iIdx < m_ChooseActivityInfoList.Count)
            {
                Info = m_ChooseActivityInfoList[iIdx];
                ListObj = Info.ParentObj;
            }
            else
            {
                Info = new CUI_CooperateFightForm.CChooseActivityInfo();
                ListObj = m_ChooseActivity_List.gameObject;
                if (iIdx > 0)
                {
                    ListObj = NGUITools.AddChild(m_ChooseActivity_Grid.gameObject, ListObj);
                    m_ChooseActivityInfoList.Add(Info);
                }
            }
            g_Func.SetGOActive(ListObj, true);
            // Event rows copy their NPC index and step-mark ID into Info, which
            // FindChooseActivityInfoObj and SetEventFightRewardCount later match on; row 0 keeps
            // both at 0. On row 0, cEventFightData is still the default struct, and the branches
            // below read it only on event rows.
            if (iIdx > 0)
            {
                cEventFightData = CooperateFightManager.GetCooperateEventFightData(iIdx - 1);
                Info.byNpcIdx = cEventFightData.byNpcIdx;
                Info.wStepMarkID = cEventFightData.wStepMarkID;
            }
            // Child widgets are looked up again on every refresh, which also fills them for newly
            // cloned rows.
            Info.ParentObj = ListObj;
            Info.Btn_Join = g_Func.GetChildComponent<UIButton>(ListObj, C_ChooseActivity_Btn_Join);
            Info.Label_title = g_Func.GetChildComponent<UILabel>(ListObj, C_ChooseActivity_Label_title);
            Info.Label_explain = g_Func.GetChildComponent<UILabel>(ListObj, C_ChooseActivity_Label_explain);
            Info.Label_count = g_Func.GetChildComponent<UILabel>(ListObj, C_ChooseActivity_Label_count);
            Info.BG_Mask = g_Func.GetChildComponent<UISprite>(ListObj, C_ChooseActivity_BG_Mask);
            Info.Label_challengecount = g_Func.GetChildComponent<UILabel>(ListObj, C_ChooseActivity_Label_challengecount);
            Info.Btn_challenge = g_Func.GetChildComponent<UIButton>(ListObj, C_ChooseActivity_Btn_challenge);
            Info.background = g_Func.GetChildComponent<UIButton>(ListObj, C_ChooseActivity_background);
            Info.Btn_FreeJoin = g_Func.GetChildComponent<UIButton>(ListObj, C_ChooseActivity_Btn_FreeJoin);
            Info.Btn_challenge_Gray = g_Func.GetChildComponent<UIButton>(ListObj, C_ChooseActivity_Btn_challenge_Gray);
            Info.Btn_TeamFight_Gray = g_Func.GetChildComponent<UIButton>(ListObj, C_ChooseActivity_Btn_TeamFight_Gray);
            g_Func.SetGOActive(Info.BG_Mask, false);
            // Rows are reused, so each button's onClick list is cleared before a delegate is
            // added. Without the Clear, a second refresh would leave two delegates and one click
            // would run the handler twice. On row 0 every button starts the normal-fight flow; on
            // event rows the NPC index goes into parameters[0] and reaches the handler as its
            // argument.
            if (Info.Btn_Join)
            {
                Info.Btn_Join.onClick.Clear(); //  清空原事件
                if (iIdx == 0)
                {
                    EventDel = new EventDelegate(this, "AskOpenCreateTeamForm"); Info.Btn_Join.onClick.Add(EventDel);
                }
                else
                {
                    EventDel = new EventDelegate(this, "OpenEventFightForm"); EventDel.parameters[0].value = cEventFightData.byNpcIdx;
                    Info.Btn_Join.onClick.Add(EventDel);
                }
            }
            if (Info.Btn_TeamFight_Gray)
            {
                Info.Btn_TeamFight_Gray.onClick.Clear(); //  清空原事件
                if (iIdx == 0)
                {
                    EventDel = new EventDelegate(this, "AskOpenCreateTeamForm"); Info.Btn_TeamFight_Gray.onClick.Add(EventDel);
                }
                else
                {
                    // The gray team-fight button shows on event rows whose event has no item-paid
                    // tries, and there it leads to AskSubPoint and its points prompt. For an event
                    // that does allow item tries, it goes straight to OpenEventFightForm.
                    if (cEventFightData.UseItemCount > 0)
                    {
                        EventDel = new EventDelegate(this, "OpenEventFightForm"); EventDel.parameters[0].value = cEventFightData.byNpcIdx;
                    }
                    else
                    {
                        EventDel = new EventDelegate(this, "AskSubPoint"); EventDel.parameters[0].value = cEventFightData.byNpcIdx;
                    }
                    Info.Btn_TeamFight_Gray.onClick.Add(EventDel);
                }
            }
            if (Info.Btn_FreeJoin)
            {
                Info.Btn_FreeJoin.onClick.Clear(); //  清空原事件
                if (iIdx == 0)
                {
                    EventDel = new EventDelegate(this, "AskOpenCreateTeamForm"); Info.Btn_FreeJoin.onClick.Add(EventDel);
                }
                else
                {
                    EventDel = new EventDelegate(this, "OpenEventFightForm"); EventDel.parameters[0].value = cEventFightData.byNpcIdx;
                    Info.Btn_FreeJoin.onClick.Add(EventDel);
                }
            }
            if (Info.Btn_challenge)
            {
                Info.Btn_challenge.onClick.Clear(); //  清空原事件
                if (iIdx == 0)
                {
                    EventDel = new EventDelegate(this, "AskOpenCreateTeamForm"); Info.Btn_challenge.onClick.Add(EventDel);
                }
                else
                {
                    // The challenge button shows while item-paid tries remain.
                    // AskOpenEventFightForm then decides between using the item and asking for
                    // points.
                    EventDel = new EventDelegate(this, "AskOpenEventFightForm"); EventDel.parameters[0].value = cEventFightData.byNpcIdx;
                    Info.Btn_challenge.onClick.Add(EventDel);
                }
            }
            if (Info.Btn_challenge_Gray)
            {
                Info.Btn_challenge_Gray.onClick.Clear(); //  清空原事件
                if (iIdx == 0)
                {
                    EventDel = new EventDelegate(this, "AskOpenCreateTeamForm"); Info.Btn_challenge_Gray.onClick.Add(EventDel);
                }
                else
                {
                    // The gray challenge button shows once item-paid tries are used up, so it
                    // leads to the points prompt in AskSubPoint.
                    EventDel = new EventDelegate(this, "AskSubPoint"); EventDel.parameters[0].value = cEventFightData.byNpcIdx;
                    Info.Btn_challenge_Gray.onClick.Add(EventDel);
                }
            }
            // The row background opens the details panel named after the row's NPC index inside
            // the ActivityExplan container. For example, NPC index 5 looks up child Event_5, and
            // row 0 looks up Event_0. This block is skipped while m_ChooseActivity_ActivityExplan
            // is still null, which is the case during OnCreateDo because Link_DetailFormObj runs
            // last.
            if (m_ChooseActivity_ActivityExplan && Info.background)
            {
                Info.background.onClick.Clear(); //  清空原事件
                EventDel = new EventDelegate(this, "OpenDetailForm");
                Info.DetailForm = g_Func.GetChildComponent<Transform>(m_ChooseActivity_ActivityExplan.gameObject, string.Format(C_ChooseActivity_Event_X, Info.byNpcIdx));          //  活动事件说明
                EventDel.parameters[0].value = Info.DetailForm;
                Info.background.onClick.Add(EventDel);
                if (Info.DetailForm)
                {
                    // The panel's own close button calls CloseDetailForm, which passes null to
                    // OpenDetailForm and so hides every panel of the cached rows.
                    btnX = g_Func.GetChildComponent<UIButton>(Info.DetailForm.gameObject, C_ChooseActivity_Event_Btn_X_Close);
                    if (btnX)
                    {
                        btnX.onClick.Clear(); //  清空原事件
                        EventDel = new EventDelegate(this, "CloseDetailForm");
                        btnX.onClick.Add(EventDel);
                    }
                }
                // Panels start hidden here; OpenDetailForm is what shows one.
                g_Func.SetGOActive(Info.DetailForm, false);    // 关闭
            }
            // All state buttons and counters are hidden first. The branches below then switch on
            // one button, with its counter label, for the row's current state.
            g_Func.SetGOActive(Info.Btn_Join, false);
            g_Func.SetGOActive(Info.Label_count, false);
            g_Func.SetGOActive(Info.Btn_challenge, false);
            g_Func.SetGOActive(Info.Label_challengecount, false);
            g_Func.SetGOActive(Info.Btn_FreeJoin, false);
            g_Func.SetGOActive(Info.Btn_challenge_Gray, false);
            g_Func.SetGOActive(Info.Btn_TeamFight_Gray, false);
            if (iIdx == 0)
            {
                // Row 0 offers the active join button while today's win stage is below the reward
                // cap, and the gray one after that; both lead to AskOpenCreateTeamForm.
                // SetRewardCount then writes the won/max text and the mask on row 0.
                if (CooperateFightManager.mbyWinStage < CooperateFightManager.mbyMaxRewardCount)
                {
                    g_Func.SetGOActive(Info.Btn_Join, true);
                }
                else
                {
                    g_Func.SetGOActive(Info.Btn_TeamFight_Gray, true);
                }
                g_Func.SetGOActive(Info.Label_count, true);
                SetRewardCount(CooperateFightManager.mbyWinStage, CooperateFightManager.mbyMaxRewardCount);
            }
            else
            {
                // The mission step of wStepMarkID serves as today's try count for this event, and
                // its range picks the button. Below FreeCount gives free join, up to FreeCount +
                // UseItemCount gives the challenge button, and beyond that the gray challenge
                // button. Example: with FreeCount 1 and UseItemCount 2, position 2 becomes 1 after
                // the subtraction and 1 < 2 shows Btn_challenge, while position 3 becomes 2 and
                // shows Btn_challenge_Gray.
                byte position = player.GetMissionStep(cEventFightData.wStepMarkID);
                if (position < cEventFightData.FreeCount)
                {
                    g_Func.SetGOActive(Info.Btn_FreeJoin, true);
                    g_Func.SetGOActive(Info.Label_count, true);
                }
                else
                {
                    // position is at least FreeCount in this branch, so the byte subtraction
                    // cannot wrap below zero.
                    position -= cEventFightData.FreeCount;
                    if (cEventFightData.UseItemCount > 0)
                    {
                        if (position < cEventFightData.UseItemCount)
                        {
                            g_Func.SetGOActive(Info.Btn_challenge, true);
                        }
                        else
                        {
                            g_Func.SetGOActive(Info.Btn_challenge_Gray, true);
                        }
                        g_Func.SetGOActive(Info.Label_challengecount, true);
                    }
                    else
                    {
                        // An event with no item-paid tries goes straight to the gray team-fight
                        // button once its free tries are used.
                        g_Func.SetGOActive(Info.Btn_TeamFight_Gray, true);
                        g_Func.SetGOActive(Info.Label_count, true);
                    }
                }
                // Title, description and counters come from the mark data record of the step mark.
                // With a zero ID, or a record whose ID is 0, the labels keep whatever text the row
                // showed before.
                if (cEventFightData.wStepMarkID > 0)
                {
                    cStepData = DataMgrs.MarkData.FindOne(cEventFightData.wStepMarkID);
                    if (cStepData.ID > 0)
                    {
                        g_Func.SetLabelShow(Info.Label_title, cStepData.Name);
                        g_Func.SetLabelShow(Info.Label_explain, cStepData.GetStepDesc(1));
                        SetEventFightRewardCount(cEventFightData.wStepMarkID);
                    }
                }
            }
        }
        m_ChooseActivity_Grid.enabled = true;
    }
    /// <summary>
    /// Reacts to the form becoming visible by running OnAppearDo; hiding is handled by DoDisappear,
    /// not here. Nothing happens before FShowObj is set through SetShowOb.
    /// </summary>
    public override void OnShowStateChange()
    {
        if (FShowObj == null) { return; }
        if (Visible)
        {
            OnAppearDo();
        }
    }

    /// <summary>
    /// Resets the form each time it appears: sub-panels closed, paging back to 1 of 1, and no team
    /// watched. The team list is first drawn from whatever the manager already holds, then the
    /// event-data and page requests are sent. Page state is reset before SendGetPageInfo clamps
    /// against m_iTotalPage, so this first request asks for page 1.
    /// </summary>
    public void OnAppearDo()
    {
        mbFormIsOpen = true;
        CloseChooseActivityForm();
        SetHintCooperateActive(false);
        m_iCurrentPage = 1;
        m_iTotalPage = 1;
        if (CooperateFightManager != null) { CooperateFightManager.miCurrentWatchListIdx = 0; }
        ShowSearchingEffect(false);
        CloseCreateTeamForm();
        ShowTeamList();
        SendGetCooperateEventFightData(); // 刷新事件数据，创建队伍入口会用到
        SendGetPageInfo();
        // The chest is drawn from the manager's current open-reward flag, so a reward left pending
        // shows again when the form reopens.
        if (CooperateFightManager != null) { FreshoChestStatus(CooperateFightManager.mbyOpenReward); }
    }

    /// <summary>
    /// Clearing Dic_WaitingForDownlaod means an atlas that finishes loading after the form closed
    /// finds no entry in RemoveWatingUnDownloadAtlas, which then does nothing. Reward icons are
    /// destroyed before the form hides, and the duplication form is hidden as well.
    /// </summary>
    public void DoDisappear()
    {
        mbFormIsOpen = false;
        if (CooperateFightManager != null) { CooperateFightManager.miCurrentWatchListIdx = 0; }
        Dic_WaitingForDownlaod.Clear();
        ClearRewardEffectObj();
        Disappear();
        if (UIHandle.DuplicationForm != null)
        {
            UIHandle.DuplicationForm.Disappear();
        }
    }
    /// <summary>
    /// Destroys the reward icons spawned by ShowGetRewardEffect. The sample icon is not among them,
    /// because Link_ChestEffectObj moved it under m_ChestEffect.
    /// </summary>
    public void ClearRewardEffectObj()
    {
        if (m_PumpItemParent1 && m_PumpItemParent1.childCount > 0)
        {
            g_Func.SetGOActive(m_PumpItemParent1, false);
            NGUITools.DestroyChildren(m_PumpItemParent1);
        }
    }
    /// <summary>
    /// Refetches the team list only when the given page is the one on screen, so a notice about
    /// another page is ignored.
    /// </summary>
    public void ChechAndSendFreshListInfo(ushort wPageNum)
    {

        if (wPageNum != m_iCurrentPage) { return; }
        SendGetPageInfo();
    }
    /// <summary>
    /// Finds the base buttons and labels and wires them by method name. The chest loop formats the
    /// path with i + 1 and two digits, so ChestList[0] is Icon_Chest_01 and ChestList[2] is
    /// Icon_Chest_03. All three chests call DoSendGetReward.
    /// </summary>
    private void Link_BaseObj()
    {
        m_Hint_Cooperate = g_Func.GetChildComponent<Transform>(FShowObj, C_Hint_Cooperate);
        SetHintCooperateActive(false);
        m_Btn_NewTeam = g_Func.UIBtnAddClickMethod(FShowObj, C_Btn_NewTeam, this, "OpenChooseActivityForm");
        m_Btn_Member = g_Func.UIBtnAddClickMethod(FShowObj, C_Btn_Member, this, "DoSendGetMemberInfo");
        m_Btn_info = g_Func.UIBtnAddClickMethod(FShowObj, C_Btn_info, this, "OpenExplainForm");
        m_Label_Page = g_Func.GetChildComponent<UILabel>(FShowObj, C_Label_Page);
        // Shows the starting page text, which is 1/1 from the field defaults.
        SetPageInfo(m_iCurrentPage, m_iTotalPage);
        m_Btn_LArrow = g_Func.UIBtnAddClickMethod(FShowObj, C_Btn_LArrow, this, "DoPrePage");
        m_Btn_RArrow = g_Func.UIBtnAddClickMethod(FShowObj, C_Btn_RArrow, this, "DoNextPage");
        for (int i = 0; i < ChestList.Length; i++)
        {
            ChestList[i] = g_Func.GetChildComponent<UIButton>(FShowObj, string.Format(C_Icon_Chest, i + 1));
            if (ChestList[i])
            {
                ChestList[i].onClick.Clear(); //  清空原事件
                EventDelegate EventDel = new EventDelegate(this, "DoSendGetReward"); ChestList[i].onClick.Add(EventDel);
            }
        }
        m_Label_WaittingCount = g_Func.GetChildComponent<UILabel>(FShowObj, C_Label_WaittingCount);
        SetWaittingCount(0);
    }
    /// <summary>
    /// Hooks up the explanation panel and hides it until the info button opens it.
    /// </summary>
    private void Link_ExplainObj()
    {
        m_Explain = g_Func.GetChildComponent<Transform>(FShowObj, C_Explain);
        m_Explain_Btn_X_Close = g_Func.UIBtnAddClickMethod(FShowObj, C_Explain_Btn_X_Close, this, "CloseExplainForm");
        CloseExplainForm();
    }

    /// <summary>
    /// State of one team-list row. It holds the server team index, action kind and NPC index, which
    /// SetTeamListObj sets and the join handlers read, plus the row's widgets. Since it is a struct
    /// kept in an array, writes go through ListInfos[iIdx] so the change lands in the array rather
    /// than in a copy.
    /// </summary>
    public struct rListInfo
    {
        public byte m_byActionKind;
        public byte m_byMapNpcIdx;
        /// <summary>
        /// Server-side team index; AskDoSendJoin and DoSendJoin refuse a row that holds 0.
        /// </summary>
        public Int32 m_iServerAryIdx;

        public Transform m_List;
        public UISprite m_background2;
        public UISprite m_List_elemen;
        public UISprite m_List_Icon_Job;
        public UILabel m_List_Label_Player;
        public UILabel m_List_Label_Team;
        public UIButton m_Btn_jointeam;
        public UIButton m_Btn_jointeam_Gray;
        public UIButton m_Btn_Member2;
        public UIButton m_Btn_challenge;
        public UIButton m_Btn_Usediamond;
    }
    /// <summary>
    /// Builds the four team-list rows: row 0 uses the template List object, and rows 1 to 3 are
    /// clones added under ListParent. The join, challenge and diamond buttons all pass their row
    /// index to AskDoSendJoin, which reads that row's stored server index at click time. The wiring
    /// therefore stays valid as pages change.
    /// </summary>
    private void Link_ListInfoObj()
    {
        GameObject ParentObj = null;
        EventDelegate EventDel = null;
        m_ListParent = g_Func.GetChildComponent<UIGrid>(FShowObj, C_ListParent);
        if (m_ListParent)
        {
            m_List = g_Func.GetChildComponent<Transform>(m_ListParent.gameObject, C_List);
            if (m_List)
            {
                for (int iIdx = 0; iIdx < ListInfos.Length; iIdx++)
                {
                    // Each slot starts from a fresh struct, so the server indexes are 0 until
                    // ShowTeamList fills them.
                    ListInfos[iIdx] = new rListInfo();
                    ParentObj = m_List.gameObject;
                    if (iIdx > 0)
                    {
                        ParentObj = NGUITools.AddChild(m_ListParent.gameObject, ParentObj);
                    }
                    ListInfos[iIdx].m_byActionKind = 0;
                    ListInfos[iIdx].m_byMapNpcIdx = 0;
                    ListInfos[iIdx].m_iServerAryIdx = 0;
                    ListInfos[iIdx].m_List = g_Func.GetChildComponent<Transform>(ParentObj, C_ListInfo);
                    if (ListInfos[iIdx].m_List)
                    {
                        ListInfos[iIdx].m_background2 = g_Func.GetChildComponent<UISprite>(m_List.gameObject, C_List_elemen);
                        ListInfos[iIdx].m_List_elemen = g_Func.GetChildComponent<UISprite>(ListInfos[iIdx].m_List.gameObject, C_List_elemen);
                        ListInfos[iIdx].m_List_Icon_Job = g_Func.GetChildComponent<UISprite>(ListInfos[iIdx].m_List.gameObject, C_List_Icon_Job);
                        ListInfos[iIdx].m_List_Label_Player = g_Func.GetChildComponent<UILabel>(ListInfos[iIdx].m_List.gameObject, C_List_Label_Player);
                        ListInfos[iIdx].m_List_Label_Team = g_Func.GetChildComponent<UILabel>(ListInfos[iIdx].m_List.gameObject, C_List_Label_Team);
                        ListInfos[iIdx].m_Btn_jointeam = g_Func.GetChildComponent<UIButton>(ListInfos[iIdx].m_List.gameObject, C_Btn_jointeam);
                        if (ListInfos[iIdx].m_Btn_jointeam)
                        {
                            ListInfos[iIdx].m_Btn_jointeam.onClick.Clear(); //  清空原事件
                            EventDel = new EventDelegate(this, "AskDoSendJoin"); EventDel.parameters[0].value = iIdx;
                            ListInfos[iIdx].m_Btn_jointeam.onClick.Add(EventDel);
                        }
                        ListInfos[iIdx].m_Btn_jointeam_Gray = g_Func.UIBtnAddClickMethod(ListInfos[iIdx].m_List.gameObject, C_Btn_jointeam_Gray, this, "DoShowMsg");
                        ListInfos[iIdx].m_Btn_Member2 = g_Func.UIBtnAddClickMethod(ListInfos[iIdx].m_List.gameObject, C_Btn_Member2, this, "DoSendGetMemberInfo");
                        ListInfos[iIdx].m_Btn_challenge = g_Func.GetChildComponent<UIButton>(ListInfos[iIdx].m_List.gameObject, C_Btn_challenge);
                        if (ListInfos[iIdx].m_Btn_challenge)
                        {
                            ListInfos[iIdx].m_Btn_challenge.onClick.Clear(); //  清空原事件
                            EventDel = new EventDelegate(this, "AskDoSendJoin"); EventDel.parameters[0].value = iIdx;
                            ListInfos[iIdx].m_Btn_challenge.onClick.Add(EventDel);
                        }
                        ListInfos[iIdx].m_Btn_Usediamond = g_Func.GetChildComponent<UIButton>(ListInfos[iIdx].m_List.gameObject, C_Btn_Usediamond);
                        if (ListInfos[iIdx].m_Btn_Usediamond)
                        {
                            ListInfos[iIdx].m_Btn_Usediamond.onClick.Clear(); //  清空原事件
                            EventDel = new EventDelegate(this, "AskDoSendJoin"); EventDel.parameters[0].value = iIdx;
                            ListInfos[iIdx].m_Btn_Usediamond.onClick.Add(EventDel);
                        }
                        // Rows start showing the active join button and hide the member, challenge
                        // and diamond buttons; SetTeamListObj later sets the real state.
                        SetJointeamBtnActive(iIdx, true);
                        g_Func.SetGOActive(ListInfos[iIdx].m_Btn_Member2, false);
                        g_Func.SetGOActive(ListInfos[iIdx].m_Btn_challenge, false);
                        g_Func.SetGOActive(ListInfos[iIdx].m_Btn_Usediamond, false);
                    }
                }
            }
            m_ListParent.enabled = true;
        }
    }
    /// <summary>
    /// Per-row data for the choose-activity list. Because this is a class, the Info taken from
    /// m_ChooseActivityInfoList in CreateDayActivityObj is the cached object itself. Edits to it
    /// therefore persist in the cache without being written back.
    /// </summary>
    public class CChooseActivityInfo
    {
        public byte byNpcIdx;                       //  表示NPC编号
        public UInt16 wStepMarkID;                  //  表示阶段标记ID
        public GameObject ParentObj;                //  表示ActivityList上的0~9个ActivityList
        public UIButton Btn_Join;                   //  这个是每日开放准备不可领
        public UILabel Label_title;                 //  标题
        public UILabel Label_explain;               //  说明
        public UILabel Label_count;                 //  显示当天创建记录
        public UISprite BG_Mask;                    //  计数完后图片会有灰度图
        public UILabel Label_challengecount;        //  显示当天创建记录
        public UIButton Btn_challenge;              //  挑战按钮，有个挑战券可领
        public UIButton Btn_challenge_Gray;         //  不可用的挑战按钮，要扣绿钻了
        public UIButton background;                 //  点击该按钮可进入活动详细说明
        public UnityEngine.Transform DetailForm;    //  该详细说明
        public UIButton Btn_FreeJoin;               //  免费参加按钮
        public UIButton Btn_TeamFight_Gray;         //  不可参加了按钮
        /// <summary>
        /// Sets every field to its default explicitly. FindChooseActivityInfoObj returns such an
        /// empty object, and callers treat its byNpcIdx of 0 as not found.
        /// </summary>
        public CChooseActivityInfo()
        {
            byNpcIdx = 0;
            wStepMarkID = 0;
            ParentObj = null;
            Btn_Join = null;
            Label_title = null;
            Label_explain = null;
            Label_count = null;
            BG_Mask = null;
            Label_challengecount = null;
            Btn_challenge = null;
            Btn_challenge_Gray = null;
            background = null;
            DetailForm = null;
            Btn_FreeJoin = null;
            Btn_TeamFight_Gray = null;
        }
    }
    /// <summary>
    /// Widgets of one member slot in the team panel. PlayerList holds four of these, filled in
    /// Link_CreateTeamObj.
    /// </summary>
    public struct rPlayerListInfo
    {
        public Transform m_PlayerList;
        public UILabel m_Label_WaitMsg;
        public UISprite m_elemen;
        public UISprite m_Job;
        public UILabel m_Label_PlayerName;
        public UILabel m_Label_Lv;
        public UISprite m_HeadPic;
        public UIButton m_Btn_confirm;
        public UIButton m_Btn_cancel;
        public UIButton m_Btn_Item;
        public UISprite m_HPBar;
        public UISprite m_SPBar;
        public UILabel m_Label_preparing;
        public UILabel m_Label_ready;
    }

    /// <summary>
    /// Clears the cached rows before the panel is looked up, so CreateDayActivityObj seeds the
    /// cache from the template again instead of keeping rows from an earlier build.
    /// </summary>
    private void Link_ChooseActivityObj()
    {
        m_ChooseActivityInfoList.Clear();
        m_ChooseActivity = g_Func.GetChildComponent<Transform>(FShowObj, C_ChooseActivity);
        if (m_ChooseActivity)
        {
            m_ChooseActivity_Btn_X_Close = g_Func.UIBtnAddClickMethod(m_ChooseActivity.gameObject, C_ChooseActivity_Btn_X_Close, this, "CloseChooseActivityForm");
            m_ChooseActivity_Grid = g_Func.GetChildComponent<UIGrid>(m_ChooseActivity.gameObject, C_ChooseActivity_Grid);
            m_ChooseActivity_List = g_Func.GetChildComponent<Transform>(m_ChooseActivity.gameObject, C_ChooseActivity_List);
            CreateDayActivityObj();
        }
    }
    /// <summary>
    /// Finds the team panel and clones the member slot template to fill PlayerList. Clones are
    /// added under the template's parent, so the four slots are siblings that SetPlayerBGOffset can
    /// place side by side. Slots are built only when both the slot template and the NewTeam panel
    /// exist; otherwise PlayerList keeps default structs whose widget fields are null.
    /// </summary>
    private void Link_CreateTeamObj()
    {
        GameObject ParentObj = null;
        UIWidget uiWidget = null;

        m_NewTeam = g_Func.GetChildComponent<Transform>(FShowObj, C_NewTeam);
        m_NewTeam_Btn_X_Close = g_Func.UIBtnAddClickMethod(FShowObj, C_NewTeam_Btn_X_Close, this, "CloseCreateTeamForm");
        m_NewTeam_BG = g_Func.GetChildComponent<Transform>(FShowObj, C_NewTeam_BG);
        if (m_NewTeam_BG)
        {
            m_NewTeam_BG_Down = g_Func.GetChildComponent<UIWidget>(m_NewTeam_BG.gameObject, C_NewTeam_BG_Down);
        }
        // The bg widget's size replaces the 162 by 208 default and sets the slot spacing in
        // SetPlayerBGOffset.
        uiWidget = g_Func.GetChildComponent<UIWidget>(FShowObj, C_bg);
        if (uiWidget)
        {
            m_v2PlayerBGSize = uiWidget.localSize;
        }
        m_Btn_Quit = g_Func.UIBtnAddClickMethod(FShowObj, C_Btn_Quit, this, "DoLeaveTeam");
        g_Func.SetGOActive(m_Btn_Quit, false);
        m_PlayerList = g_Func.GetChildComponent<Transform>(FShowObj, C_PlayerList);
        if (m_PlayerList)
        {
            if (m_NewTeam)
            {
                EventDelegate EventDel = null;
                for (int iIdx = 0; iIdx < PlayerList.Length; iIdx++)
                {
                    PlayerList[iIdx] = new CUI_CooperateFightForm.rPlayerListInfo();
                    ParentObj = m_PlayerList.gameObject;
                    if (iIdx > 0)
                    {
                        ParentObj = NGUITools.AddChild(m_PlayerList.parent.gameObject, ParentObj);
                    }
                    PlayerList[iIdx].m_Label_WaitMsg = g_Func.GetChildComponent<UILabel>(ParentObj, C_Label_WaitMsg);
                    PlayerList[iIdx].m_PlayerList = g_Func.GetChildComponent<Transform>(ParentObj, C_PlayerInfo);
                    if (PlayerList[iIdx].m_PlayerList)
                    {
                        PlayerList[iIdx].m_elemen = g_Func.GetChildComponent<UISprite>(PlayerList[iIdx].m_PlayerList.gameObject, C_elemen);
                        PlayerList[iIdx].m_Job = g_Func.GetChildComponent<UISprite>(PlayerList[iIdx].m_PlayerList.gameObject, C_Job);
                        PlayerList[iIdx].m_Label_PlayerName = g_Func.GetChildComponent<UILabel>(PlayerList[iIdx].m_PlayerList.gameObject, C_Label_PlayerName);
                        PlayerList[iIdx].m_Label_Lv = g_Func.GetChildComponent<UILabel>(PlayerList[iIdx].m_PlayerList.gameObject, C_Label_Lv);
                        PlayerList[iIdx].m_HeadPic = g_Func.GetChildComponent<UISprite>(PlayerList[iIdx].m_PlayerList.gameObject, C_HeadPic);
                        PlayerList[iIdx].m_HeadPic.atlas = null;  //清除头像图集预设值
                        PlayerList[iIdx].m_Btn_confirm = g_Func.GetChildComponent<UIButton>(PlayerList[iIdx].m_PlayerList.gameObject, C_Btn_confirm);
                        if (PlayerList[iIdx].m_Btn_confirm)
                        {
                            PlayerList[iIdx].m_Btn_confirm.onClick.Clear(); //  清空原事件
                            // Confirm and cancel both call DoSendStandBy with the slot index. That
                            // method toggles the status, so the two buttons can share one handler.
                            EventDel = new EventDelegate(this, "DoSendStandBy"); EventDel.parameters[0].value = iIdx;
                            PlayerList[iIdx].m_Btn_confirm.onClick.Add(EventDel);
                        }
                        PlayerList[iIdx].m_Btn_cancel = g_Func.GetChildComponent<UIButton>(PlayerList[iIdx].m_PlayerList.gameObject, C_Btn_cancel);
                        if (PlayerList[iIdx].m_Btn_cancel)
                        {
                            PlayerList[iIdx].m_Btn_cancel.onClick.Clear(); //  清空原事件
                            EventDel = new EventDelegate(this, "DoSendStandBy"); EventDel.parameters[0].value = iIdx;
                            PlayerList[iIdx].m_Btn_cancel.onClick.Add(EventDel);
                        }
                        PlayerList[iIdx].m_Btn_Item = g_Func.UIBtnAddClickMethod(PlayerList[iIdx].m_PlayerList.gameObject, C_Btn_Item, this, "OpenItemForm");
                        PlayerList[iIdx].m_HPBar = g_Func.GetChildComponent<UISprite>(PlayerList[iIdx].m_PlayerList.gameObject, C_HPBar);
                        // The HP and SP bars are switched to horizontal filled sprites, so the
                        // fillAmount set by SetHPSPBar shows up as bar length.
                        if (PlayerList[iIdx].m_HPBar && PlayerList[iIdx].m_HPBar.type != UIBasicSprite.Type.Filled)
                        {
                            PlayerList[iIdx].m_HPBar.type = UIBasicSprite.Type.Filled;
                            PlayerList[iIdx].m_HPBar.fillDirection = UIBasicSprite.FillDirection.Horizontal;
                        }
                        PlayerList[iIdx].m_SPBar = g_Func.GetChildComponent<UISprite>(PlayerList[iIdx].m_PlayerList.gameObject, C_SPBar);
                        if (PlayerList[iIdx].m_SPBar && PlayerList[iIdx].m_SPBar.type != UIBasicSprite.Type.Filled)
                        {
                            PlayerList[iIdx].m_SPBar.type = UIBasicSprite.Type.Filled;
                            PlayerList[iIdx].m_SPBar.fillDirection = UIBasicSprite.FillDirection.Horizontal;
                        }
                        PlayerList[iIdx].m_Label_preparing = g_Func.GetChildComponent<UILabel>(PlayerList[iIdx].m_PlayerList.gameObject, C_Label_preparing);
                        PlayerList[iIdx].m_Label_ready = g_Func.GetChildComponent<UILabel>(PlayerList[iIdx].m_PlayerList.gameObject, C_Label_ready);
                    }
                }
            }
        }

        m_create_NewTeam = g_Func.GetChildComponent<Transform>(FShowObj, C_create_NewTeam);
        if (m_create_NewTeam)
        {
            // The arrows move the member count between 2 and 4 through DoIncPlayer and
            // DoDecPlayer, and the create button sends the team request through DoSendCreateTeam.
            m_Btn_Arrow_Right = g_Func.UIBtnAddClickMethod(m_create_NewTeam.gameObject, C_Btn_Arrow_Right, this, "DoIncPlayer");
            m_Btn_Arrow_Left = g_Func.UIBtnAddClickMethod(m_create_NewTeam.gameObject, C_Btn_Arrow_Left, this, "DoDecPlayer");
            m_Label_Title = g_Func.GetChildComponent<UILabel>(m_create_NewTeam.gameObject, C_Label_Title);
            m_Btn_Create_NewTeam = g_Func.UIBtnAddClickMethod(m_create_NewTeam.gameObject, C_Btn_Create_NewTeam, this, "DoSendCreateTeam");
        }

        m_NowLoading = g_Func.GetChildComponent<Transform>(FShowObj, C_NowLoading);
        if (m_NowLoading)
        {
            m_Icon_NowLoading = g_Func.GetChildComponent<UISpriteAnimation>(m_NowLoading.gameObject, C_Icon_NowLoading);
        }
        // Ends with the team panel hidden. CloseCreateTeamForm also clears the watched team index
        // when a player and the manager exist.
        CloseCreateTeamForm();
    }
    /// <summary>
    /// Finds the chest animation parts and stores the chest's starting local position, which
    /// ShowChestEffect and DoMoveStep1Over return it to.
    /// </summary>
    private void Link_ChestEffectObj()
    {
        m_ChestEffect = g_Func.GetChildComponent<Transform>(FShowObj, C_ChestEffect);
        if (m_ChestEffect)
        {
            m_LightPicAnim = g_Func.GetChildComponent<UISpriteAnimation>(m_ChestEffect.gameObject, C_LightPicAnim);
            m_ChestPicAnim = g_Func.GetChildComponent<UISpriteAnimation>(m_ChestEffect.gameObject, C_ChestPicAnim);
            if (m_ChestPicAnim)
            {
                m_v3OriChestPicPos = m_ChestPicAnim.transform.localPosition;
                m_Btn_ChestPic = g_Func.UIBtnAddClickMethod(m_ChestEffect.gameObject, C_ChestPicAnim, this, "DoSendGetReward");
                m_ChestPicShake = g_Func.GetComponent<TweenRotation>(m_ChestPicAnim.gameObject);
                m_ChestPicMove = g_Func.GetComponent<TweenPosition>(m_ChestPicAnim.gameObject);
                if (m_ChestPicMove)
                {
                    // The move tween reports completion to this object, which lets
                    // callWhenFinished name a method of this class.
                    m_ChestPicMove.eventReceiver = this.gameObject;
                }
            }
            m_PumpItemParent1 = g_Func.GetChildComponent<Transform>(m_ChestEffect.gameObject, C_PumpItemParent1);
            if (m_PumpItemParent1)
            {
                m_PumpItemSample = g_Func.GetChildComponent<UISprite>(m_PumpItemParent1.gameObject, C_PumpItemSample);
                if (m_PumpItemSample)
                {
                    // The sample icon is moved out of PumpItemParent1, so DestroyChildren in
                    // ClearRewardEffectObj removes only the spawned copies and keeps the sample
                    // for the next reward.
                    m_PumpItemSample.transform.parent = m_ChestEffect;
                    g_Func.SetGOActive(m_PumpItemSample, false);
                }
            }
            // The chest effect starts hidden.
            DoCloseChestEffect();
        }
    }
    /// <summary>
    /// Opens the team panel with the given member count; counts outside 2 to 4 are ignored and
    /// leave the panel as it was. The left arrow starts disabled and the right one enabled. Every
    /// slot is reset to its waiting text with buttons and status labels hidden, ready for
    /// SetPlayerInfoAndShow to fill.
    /// </summary>
    private void InitOnOpenTeamForm(byte byMaxCooperatePeopleCount)
    {
        if (byMaxCooperatePeopleCount < 2 || byMaxCooperatePeopleCount > 4)
        {
            return;
        }
        g_Func.SetGOActive(m_NewTeam, true);
        g_Func.SetGOActive(m_create_NewTeam, true);
        if (m_Btn_Arrow_Right)
        {
            m_Btn_Arrow_Right.isEnabled = true;
        }
        if (m_Btn_Arrow_Left)
        {
            m_Btn_Arrow_Left.isEnabled = false;
        }
        m_byPlayerCount = byMaxCooperatePeopleCount;
        SetPlayerCountAndShow(m_byPlayerCount);
        for (int iIdx = 0; iIdx < PlayerList.Length; iIdx++)
        {
            g_Func.SetGOActive(m_Btn_Quit, false);
            g_Func.SetGOActive(PlayerList[iIdx].m_Btn_confirm, false);
            g_Func.SetGOActive(PlayerList[iIdx].m_Btn_cancel, false);
            g_Func.SetGOActive(PlayerList[iIdx].m_Btn_Item, false);
            g_Func.SetGOActive(PlayerList[iIdx].m_Label_preparing, false);
            g_Func.SetGOActive(PlayerList[iIdx].m_Label_ready, false);
            g_Func.SetGOActive(PlayerList[iIdx].m_Label_WaitMsg, true);
            g_Func.SetLabelShow(PlayerList[iIdx].m_Label_WaitMsg, "协力队友");
        }
    }

    /// <summary>
    /// Picks the normal fight before the panel opens, so DoSendCreateTeam sends the normal kind
    /// with NPC index 0. These two fields are set even when the manager is missing. From a win
    /// stage of 3 on, the player is warned that wins bring no more rewards, and the panel opens
    /// only on confirm.
    /// </summary>
    private void AskOpenCreateTeamForm()
    {
        m_byActionKind = (byte)CCooperateFightManager.enActionKind.enNormalPK;  //  创建队伍
        m_byMapNpcIdx = 0;
        if (CooperateFightManager == null) { return; }
        if (CooperateFightManager.mbyWinStage < 3)
        {
            OpenCreateTeamForm();
        }
        else
        {

            UIHandle.WarningMsgForm.showMsg(OpenCreateTeamForm, g_Func.DoNothing(), "今日活动奖励已全部领取完毕，\n战胜无法再获得奖励，是否确定？");
        }
    }
    //  有个免费的先消耗，没了 才会扣道具，道具没了才开挑战 才会扣绿钻
    private void AskSubPoint(byte byNpcIdx)
    {
        // Points prompt for an event fight. Positions below FreeCount + UseItemCount return
        // silently, since those tries are free or paid by item, and positions at or past
        // GetTotalWorkCount show the daily-limit message. Example: with FreeCount 1, UseItemCount
        // 2 and a total of 5, positions 0 to 2 do nothing, 3 and 4 reach the prompt, and 5 on
        // shows the limit.
        Cplayer player = WL.InGamePlayer;
        if (player == null) { return; }
        if (byNpcIdx == 0) { return; }
        CCooperateFightManager.rOneCooperateEventFightData cEventFightData = CooperateFightManager.FindCooperateEventFightData(byNpcIdx);
        byte position = player.GetMissionStep(cEventFightData.wStepMarkID);
        int total = cEventFightData.GetTotalWorkCount();
        if (position < cEventFightData.FreeCount + cEventFightData.UseItemCount)
        {
            return;
        }
        else if (position >= total)
        {
            UIHandle.AC_shortMsgForm.showMsg("已达本日挑战次数上限", 2f);
            return;
        }
        // Stored because the dialog's confirm callback takes no arguments; OpenEventFightForm2
        // reads it back.
        m_byMapNpcIdx = byNpcIdx;
        COneMarkData cStepData = DataMgrs.MarkData.FindOne(cEventFightData.wFinishMarkID);
        UInt16 sStep = cStepData.BitID;
        // The finish mark's bit is tested with DetectBitMission. A result of 0 shows the points
        // prompt, and any other result opens the panel without it.
        byte byret = (byte)WL.GameManager.HumManage.DetectBitMission(sStep);
        if (byret == 0)
        {
            total = cEventFightData.UseMoneyPointCount;
            position -= (byte)(cEventFightData.FreeCount + cEventFightData.UseItemCount);
            UIHandle.WarningMsgForm.showMsg(OpenEventFightForm2, g_Func.DoNothing(), string.Format("[FFFF37]消耗{0}绿钻\n立即再次进行协力活动\n是否确定？\n\n[FFFFFF]", 10));
        }
        else
        {
            OpenEventFightForm(m_byMapNpcIdx);
        }
    }
    /// <summary>
    /// Parameterless adapter, so a confirmation dialog can open the event panel for the NPC saved
    /// in m_byMapNpcIdx.
    /// </summary>
    private void OpenEventFightForm2()
    {
        OpenEventFightForm(m_byMapNpcIdx);
    }
    /// <summary>
    /// Challenge flow for item-paid tries. Below FreeCount it returns, and at or past the total it
    /// shows the limit message. When the finish bit test returns 0, holding at least one
    /// C_EventFightNeedItemID opens the panel at once. With none, the player is asked to pay
    /// points, and on confirm the panel opens through OpenEventFightForm2.
    /// </summary>
    private void AskOpenEventFightForm(byte byNpcIdx)
    {
        Cplayer player = WL.InGamePlayer;
        if (player == null) { return; }
        if (byNpcIdx == 0) { return; }
        CCooperateFightManager.rOneCooperateEventFightData cEventFightData = CooperateFightManager.FindCooperateEventFightData(byNpcIdx);
        byte position = player.GetMissionStep(cEventFightData.wStepMarkID);
        int total = cEventFightData.GetTotalWorkCount();
        if (position < cEventFightData.FreeCount)
        {
            return;
        }
        else if (position >= total)
        {
            UIHandle.AC_shortMsgForm.showMsg("已达本日挑战次数上限", 2f);
            return;
        }
        m_byMapNpcIdx = byNpcIdx;
        COneMarkData cStepData = DataMgrs.MarkData.FindOne(cEventFightData.wFinishMarkID);
        UInt16 sStep = cStepData.BitID;
        byte byret = (byte)WL.GameManager.HumManage.DetectBitMission(sStep);
        if (byret == 0)
        {
            if (WL.GameManager.ThingManage.GetAllQuant(CUI_CooperateFightForm.C_EventFightNeedItemID, false, false) > 0)
            {
                OpenEventFightForm(m_byMapNpcIdx);
            }
            else
            {
                total = (byte)(cEventFightData.UseItemCount + cEventFightData.UseMoneyPointCount);
                position -= cEventFightData.FreeCount;
                UIHandle.WarningMsgForm.showMsg(OpenEventFightForm2, g_Func.DoNothing(), string.Format("身上没有[{0}]\n[FFFF37]消耗{1}绿钻\n立即再次进行协力活动\n是否确定？\n\n[FFFFFF]", DataMgrs.ItemData.GetName(CUI_CooperateFightForm.C_EventFightNeedItemID), 10));
            }
        }
        else
        {
            OpenEventFightForm(m_byMapNpcIdx);
        }
    }
    /// <summary>
    /// Last check before the team panel opens for an event fight. It sets the event kind and NPC
    /// index that DoSendCreateTeam later sends, and refuses at the daily limit. Where paid tries
    /// apply, it refuses only when the player can pay with neither the item nor a SavePoint of at
    /// least 10. With NPC index 0 the checks are skipped, and the panel opens with the event kind
    /// set.
    /// </summary>
    private void OpenEventFightForm(byte byNpcIdx)
    {
        Cplayer player = WL.InGamePlayer;
        if (player == null) { return; }
        m_byActionKind = (byte)CCooperateFightManager.enActionKind.enEventFight;  //  活动战
        m_byMapNpcIdx = byNpcIdx;
        if (m_byActionKind == (byte)CCooperateFightManager.enActionKind.enEventFight && m_byMapNpcIdx > 0)
        {
            CCooperateFightManager.rOneCooperateEventFightData cEventFightData = CooperateFightManager.FindCooperateEventFightData(m_byMapNpcIdx);
            byte position = player.GetMissionStep(cEventFightData.wStepMarkID);
            int total = cEventFightData.GetTotalWorkCount();
            if (position >= total)
            {
                UIHandle.AC_shortMsgForm.showMsg("已达本日挑战次数上限", 2f);
                return;
            }
            COneMarkData cStepData = DataMgrs.MarkData.FindOne(cEventFightData.wFinishMarkID);
            UInt16 sStep = cStepData.BitID;
            byte byret = (byte)WL.GameManager.HumManage.DetectBitMission(sStep);
            // Free tries, or a nonzero finish bit, skip the cost checks. Otherwise the position is
            // rebased past the free tries. Inside the item range, either the item or points
            // suffice; past it, points below 10 block the attempt while the position is still
            // inside the points range.
            if (position >= cEventFightData.FreeCount && byret == 0)
            {
                position -= cEventFightData.FreeCount;
                if (position < cEventFightData.UseItemCount)
                {
                    if (WL.GameManager.ThingManage.GetAllQuant(CUI_CooperateFightForm.C_EventFightNeedItemID, false, false) <= 0 && WL.GameManager.ShoppingManager.SavePoint < 10)
                    {
                        UIHandle.AC_shortMsgForm.showMsg(string.Format("身上没有[{0}]且绿钻也不足，无法创立", DataMgrs.ItemData.GetName(C_EventFightNeedItemID)), 2f);
                        return;
                    }
                }
                else
                {
                    position -= cEventFightData.UseItemCount;
                    if (position < cEventFightData.UseMoneyPointCount && WL.GameManager.ShoppingManager.SavePoint < 10)
                    {
                        UIHandle.AC_shortMsgForm.showMsg("身上绿钻不足,无法参与协力活动", 1f);
                        return;
                    }
                }
            }
        }
        OpenCreateTeamForm();
    }
    /// <summary>
    /// Shows the details panel equal to uipic and hides the others among the cached rows. Passing
    /// null hides them all, which is how CloseDetailForm works.
    /// </summary>
    private void OpenDetailForm(Transform uipic)
    {
        for (int iIdx = 0; iIdx < m_ChooseActivityInfoList.Count; iIdx++)
        {
            g_Func.SetGOActive(m_ChooseActivityInfoList[iIdx].DetailForm, uipic == m_ChooseActivityInfoList[iIdx].DetailForm);
        }
    }
    private void CloseDetailForm()
    {
        OpenDetailForm(null);
    }

    /// <summary>
    /// Opens the team panel for a new team of two, with the player in slot 1 shown idle at current
    /// HP and SP. It leaves m_byActionKind and m_byMapNpcIdx alone, so the kind chosen by the
    /// calling flow is what DoSendCreateTeam sends. SetAllPlayerListObjActive runs after
    /// InitOnOpenTeamForm set the count to 2, so two slot frames show and only the first has player
    /// info.
    /// </summary>
    public void OpenCreateTeamForm()
    {
        CloseChooseActivityForm();
        InitOnOpenTeamForm(2);
        Cplayer player = WL.InGamePlayer;
        SetAllPlayerListObjActive();
        CCooperateFightManager.rCooperateFighterInfo CooperateFighterInfo = new CCooperateFightManager.rCooperateFighterInfo();
        CooperateFighterInfo.iPID = player.ID;
        CooperateFighterInfo.byStatus = (byte)CCooperateFightManager.enCooperateStatus.enInIdle;
        CooperateFighterInfo.iHP = player.Hp;
        CooperateFighterInfo.iMaxHP = player.MaxHp;
        CooperateFighterInfo.iSP = player.Sp;
        CooperateFighterInfo.iMaxSP = player.MaxSp;
        SetPlayerInfoAndShow(1, player, CooperateFighterInfo);      //  给自己用的
    }
    /// <summary>
    /// Redraws the team panel from the manager's member list. Members found locally fill their
    /// slots, and the others show the waiting text. The searching effect turns on only when the
    /// local player is a member, every member was found and none is idle; for example, three
    /// members with one still idle leave it off.
    /// </summary>
    public void ShowMember()
    {
        if (CooperateFightManager == null) { return; }
        CBasePlayer cPlayer = null;
        CCooperateFightManager.rCooperateFighterInfo CooperateFighterInfo;
        byte byCount = CooperateFightManager.mbyCooperatePeopleCount;
        InitOnOpenTeamForm(byCount);
        // Hides the create controls and the quit button. SetPlayerInfoAndShow shows quit again for
        // the local player while in a team.
        g_Func.SetGOActive(m_create_NewTeam, false);
        g_Func.SetGOActive(m_Btn_Quit, false);
        bool doActiveEffect = false;
        bool AllInStandBy = true;
        for (int iIdx = 0; iIdx < byCount; iIdx++)
        {
            CooperateFighterInfo = CooperateFightManager.GetCooperateFighterInfo(iIdx);
            cPlayer = WL.GameManager.HumManage.FindPlayer(CooperateFighterInfo.iPID);
            if (cPlayer != null)
            {
                if (WL.InGamePlayer != null && WL.InGamePlayer.ID == cPlayer.ID)
                {
                    doActiveEffect = true;
                }
                if (CooperateFighterInfo.byStatus == (byte)CCooperateFightManager.enCooperateStatus.enInIdle)
                {
                    AllInStandBy = false;
                }
                SetPlayerInfoAndShow(iIdx + 1, cPlayer, CooperateFighterInfo);   //  从1开始 所以要加一
            }
            else
            {
                AllInStandBy = false;
                g_Func.SetGOActive(PlayerList[iIdx].m_PlayerList.parent,true);
                g_Func.SetGOActive(PlayerList[iIdx].m_PlayerList, false);
                g_Func.SetGOActive(PlayerList[iIdx].m_Label_WaitMsg, true);
                g_Func.SetLabelShow(PlayerList[iIdx].m_Label_WaitMsg,"等待队友加入");
            }
        }
        if (doActiveEffect)
        {
            ShowSearchingEffect(AllInStandBy);
        }
    }
    /// <summary>
    /// Redraws the four team-list rows from the manager's entries 0 to 3. It then shows either the
    /// member button or the new-team button, depending on whether the player is in a team.
    /// </summary>
    public void ShowTeamList()
    {
        if (CooperateFightManager == null) { return; }
        for (int iIdx = 0; iIdx < ListInfos.Length; iIdx++)
        {
            // background2 is hidden on every row first, and nothing in this method shows it again.
            g_Func.SetGOActive(ListInfos[iIdx].m_background2, false);
        }
        CCooperateFightManager.rTeamInfo TeamInfo = new CCooperateFightManager.rTeamInfo();
        for (int iIdx = 0; iIdx < ListInfos.Length; iIdx++)
        {
            TeamInfo = CooperateFightManager.GetTeamList(iIdx);
            SetTeamListObj(iIdx, TeamInfo);
        }

        if (m_ListParent)
        {
            m_ListParent.enabled = true;
        }
        SetNewTeamActive();
    }
    /// <summary>
    /// Draws the reward chest for an open-reward state. A manager value of 0 hides the chest, 1
    /// shows a closed chest shaking and waiting for a click, and 2 plays the opening animation with
    /// the chest moving out and back. A call with 2 while the manager also holds 2 hides the chest
    /// instead of replaying the animation.
    /// </summary>
    public void ShowChestEffect(byte byOpenReward)
    {
        if (CooperateFightManager == null) { return; }
        bool bActive = true;
        if (CooperateFightManager.mbyOpenReward == 0)
        {
            bActive = false;
        }
        if (CooperateFightManager.mbyOpenReward == byOpenReward && CooperateFightManager.mbyOpenReward == 2)
        {
            bActive = false;
        }
        g_Func.SetGOActive(m_ChestEffect, bActive);
        if (!bActive) { return; }   //  关闭宝箱后退出，否则会触发领取奖励
        // State 1 puts the chest back at its start, stops the sprite animation on its first frame,
        // hides the light and starts the shake tween. The chest button is re-enabled here because
        // DoSendGetReward disables it.
        if (byOpenReward == 1)
        {
            if (m_Btn_ChestPic)
            {
                m_Btn_ChestPic.enabled = true;
            }
            if (m_ChestPicAnim)
            {
                m_ChestPicAnim.transform.localPosition = m_v3OriChestPicPos;
                m_ChestPicAnim.transform.localRotation = Quaternion.identity;
                m_ChestPicAnim.ResetToBeginning();
                m_ChestPicAnim.Pause();
            }
            g_Func.SetGOActive(m_LightPicAnim, false);
            if (m_ChestPicMove)
            {
                m_ChestPicMove.enabled = false;
            }
            if (m_ChestPicShake)
            {
                m_ChestPicShake.enabled = true;
                m_ChestPicShake.ResetToBeginning();
                m_ChestPicShake.PlayForward();
            }
        }
        else if (byOpenReward == 2)
        {
            // State 2 stops the shake, plays the chest and light animations and tweens the chest
            // to the move tween's target; DoMoveStep1Over then brings it back.
            if (m_ChestPicAnim)
            {
                m_ChestPicAnim.transform.localPosition = m_v3OriChestPicPos;
                m_ChestPicAnim.transform.localRotation = Quaternion.identity;
                m_ChestPicAnim.Play();
            }
            if (m_LightPicAnim)
            {
                g_Func.SetGOActive(m_LightPicAnim, true);
                m_LightPicAnim.ResetToBeginning();
                m_LightPicAnim.Play();
            }
            if (m_ChestPicShake)
            {
                m_ChestPicShake.enabled = false;
            }
            if (m_ChestPicMove)
            {
                m_ChestPicMove.enabled = true;
                // TweenPosition.Begin restarts the tween from the current position.
                // callWhenFinished is assigned after that call, so the finish is routed to step 1.
                TweenPosition.Begin(m_ChestPicAnim.gameObject, m_ChestPicMove.duration, m_ChestPicMove.to);
                m_ChestPicMove.eventReceiver = this.gameObject;
                m_ChestPicMove.callWhenFinished = "DoMoveStep1Over";
            }
            WL.PlaySEB("wav9902"); //系统提示
        }
    }
    /// <summary>
    /// Clears the manager's open-reward flag at the end of the outward move. It then tweens the
    /// chest back to its start and routes the finish to DoMoveStep2Over, which disables the tween.
    /// </summary>
    private void DoMoveStep1Over()
    {
        if (CooperateFightManager != null) { CooperateFightManager.mbyOpenReward = 0; }   //  接收返回包可能比较慢，所以先这里设置，避免
        if (m_ChestPicAnim && m_ChestPicMove)
        {
            TweenPosition.Begin(m_ChestPicAnim.gameObject, m_ChestPicMove.duration, m_v3OriChestPicPos);
            m_ChestPicMove.eventReceiver = this.gameObject;
            m_ChestPicMove.callWhenFinished = "DoMoveStep2Over";
        }
    }
    private void DoMoveStep2Over()
    {
        if (m_ChestPicMove)
        {
            m_ChestPicMove.enabled = false;
        }
    }
    /// <summary>
    /// Spawns byQuant copies of the sample icon for a reward item under PumpItemParent1 and starts
    /// each one's pump animation. A zero ID, a zero quantity or an item with no small picture
    /// spawns nothing. Icons whose atlas is not yet available are queued in Dic_WaitingForDownlaod
    /// under the picture number as text, and get their atlas in RemoveWatingUnDownloadAtlas.
    /// </summary>
    public void ShowGetRewardEffect(UInt16 wItemID, byte byQuant)
    {
        Game.Type.rGetRewardAniSprs rGetRewardAniSprsTemp;
        rGetRewardAniSprsTemp = new Game.Type.rGetRewardAniSprs();
        UInt16 smallPic = 0;
        GameObject itemObject = null;
        UISprite itemSprite = null;
        COnePumpItem itemScript = null;
        UIAtlas SmallAtlas = null;
        List<Game.Type.rGetRewardAniSprs> rCountSpr;
        if (m_PumpItemParent1 == null) { return; }
        if (wItemID == 0) { return; }
        if (byQuant == 0) { return; }
        smallPic = DataMgrs.ItemData.GetItemSmallPic(wItemID);
        if (smallPic == 0) { return; }
        g_Func.SetGOActive(m_PumpItemParent1, true);
        // Runs from 1 to byQuant inclusive, so byQuant 3 spawns three icons.
        for (UInt16 i = 1; i <= byQuant; i++)
        {
            itemObject = NGUITools.AddChild(m_PumpItemParent1.gameObject, m_PumpItemSample.gameObject);
            itemSprite = itemObject.GetComponent<UISprite>();
            if (itemSprite == null)
            {
                itemSprite = itemObject.AddComponent<UISprite>();
            }
            itemScript = itemObject.GetComponent<COnePumpItem>();
            if (itemScript == null)
            {
                itemScript = itemObject.AddComponent<COnePumpItem>();
            }
            rGetRewardAniSprsTemp.Itemsprs = itemSprite;
            rGetRewardAniSprsTemp.PumpMono = itemScript;
            rGetRewardAniSprsTemp.uID = wItemID;
            // Once a picture number is queued, later icons join its list without asking the atlas
            // manager again. Example: byQuant 3 with an unloaded atlas asks once and creates the
            // list with the first icon, and the next two find the key and are appended.
            if (Dic_WaitingForDownlaod.TryGetValue(smallPic.ToString(), out rCountSpr))
            {
                rCountSpr.Add(rGetRewardAniSprsTemp);
            }
            else
            {
                // A null result is treated as not loaded yet: the icon is queued, and the callback
                // passed here is expected to finish it.
                SmallAtlas = WL.GameManager.AtlasManager.GetAtlas_Item(rGetRewardAniSprsTemp.Itemsprs, smallPic, RemoveWatingUnDownloadAtlas);
                if (SmallAtlas != null)
                {
                    rGetRewardAniSprsTemp.Itemsprs.atlas = SmallAtlas;
                    rGetRewardAniSprsTemp.Itemsprs.spriteName = smallPic.ToString();
                    rGetRewardAniSprsTemp.Itemsprs.MakePixelPerfect();
                    // The icon gets its pixel size times C_RewardItemSize, which is 1.5.
                    rGetRewardAniSprsTemp.Itemsprs.transform.localScale = Vector3.one * C_RewardItemSize;
                }
                else
                {
                    rCountSpr = new List<Game.Type.rGetRewardAniSprs>();
                    rCountSpr.Add(rGetRewardAniSprsTemp);
                    Dic_WaitingForDownlaod.Add(smallPic.ToString(), rCountSpr);
                }
            }
            if (rGetRewardAniSprsTemp.PumpMono)
            {
                g_Func.SetGOActive(itemObject, true);
                rGetRewardAniSprsTemp.PumpMono.dopump2();
            }
        }
    }

    /// <summary>
    /// Shows or hides the searching animation. Turning it on hides every slot's cancel button, so
    /// standby cannot be withdrawn while searching; turning it off does not restore those buttons.
    /// </summary>
    private void ShowSearchingEffect(bool bActive)
    {
        g_Func.SetGOActive(m_NowLoading, bActive);
        if (bActive)
        {
            for (int iIdx = 0; iIdx < PlayerList.Length; iIdx++)
            {
                g_Func.SetGOActive(PlayerList[iIdx].m_Btn_cancel, false);
            }
            if (m_Icon_NowLoading)
            {
                m_Icon_NowLoading.ResetToBeginning();
                m_Icon_NowLoading.Play();
            }
        }
    }
    /// <summary>
    /// Atlas-loaded callback for queued reward icons. The key is the last four characters of the
    /// atlas name, and it has to equal the picture-number string used when queueing; for example,
    /// an atlas name ending in 1234 serves key 1234. Matched icons get the atlas and sprite, and
    /// the key is removed. An unknown key, as after DoDisappear, does nothing.
    /// </summary>
    private void RemoveWatingUnDownloadAtlas(UISprite sprr)
    {
        string fileName = sprr.atlas.name.Substring(sprr.atlas.name.Length - 4, 4);
        if (Dic_WaitingForDownlaod.ContainsKey(fileName))
        {
            List<Game.Type.rGetRewardAniSprs> lst = Dic_WaitingForDownlaod[fileName];
            for (int iIdx = 0; iIdx < lst.Count; iIdx++)
            {
                if (lst[iIdx].Itemsprs)
                {
                    lst[iIdx].Itemsprs.atlas = sprr.atlas;
                    lst[iIdx].Itemsprs.spriteName = fileName;
                    lst[iIdx].Itemsprs.MakePixelPerfect();
                    lst[iIdx].Itemsprs.transform.localScale = Vector3.one * C_RewardItemSize;
                }
            }
            lst.Clear();
            Dic_WaitingForDownlaod.Remove(fileName);
        }
    }
    /// <summary>
    /// Fills one team-list row from a server team entry. The row's widgets show only when the
    /// leader, TeamInfo.iPID, is found locally, but the server index, kind and NPC index are stored
    /// even when the row is hidden. The row background opens details panel Event_{NPC index}, so a
    /// normal fight with NPC index 0 opens Event_0.
    /// </summary>
    private void SetTeamListObj(int iIdx, CCooperateFightManager.rTeamInfo TeamInfo)
    {
        if (iIdx < 0 || iIdx >= ListInfos.Length) { return; }
        UIButton btnTemp = null;
        EventDelegate EventDel;
        Transform uiPic = null;
        // These three values are what AskDoSendJoin and DoSendJoin use when this row's buttons are
        // clicked.
        ListInfos[iIdx].m_iServerAryIdx = TeamInfo.iAryIdx;
        ListInfos[iIdx].m_byActionKind = TeamInfo.byActionKind;
        ListInfos[iIdx].m_byMapNpcIdx = TeamInfo.byMapNpcIdx;
        CBasePlayer cBasePlayer = WL.GameManager.HumManage.FindPlayer(TeamInfo.iPID);
        bool bActive = (cBasePlayer != null);
        g_Func.SetGOActive(ListInfos[iIdx].m_List, bActive);

        if (ListInfos[iIdx].m_List && ListInfos[iIdx].m_List.parent && m_ChooseActivity_ActivityExplan)
        {
            btnTemp = g_Func.GetComponent<UIButton>(ListInfos[iIdx].m_List.parent.gameObject);
            if (btnTemp)
            {
                btnTemp.onClick.Clear(); //  清空原事件
                if (cBasePlayer != null)
                {
                    EventDel = new EventDelegate(this, "OpenDetailForm");
                    uiPic = g_Func.GetChildComponent<Transform>(m_ChooseActivity_ActivityExplan.gameObject, string.Format(C_ChooseActivity_Event_X, ListInfos[iIdx].m_byMapNpcIdx));          //  活动事件说明
                    EventDel.parameters[0].value = uiPic;
                    btnTemp.onClick.Add(EventDel);
                }
            }
        }
        //  有个玩家
        if (cBasePlayer != null)
        {
            // Shows the leader's element, job and "name(Lv:n)" text. For an event fight, the team
            // label is the event's mark name followed by the current and maximum member counts,
            // for example 2/4.
            SetElement(ListInfos[iIdx].m_List_elemen, cBasePlayer.Element);
            SetJob(ListInfos[iIdx].m_List_Icon_Job, cBasePlayer.Job);
            g_Func.SetLabelShow(ListInfos[iIdx].m_List_Label_Player, string.Format("{0}(Lv:{1})", cBasePlayer.Name, cBasePlayer.Lv));
            if (TeamInfo.byActionKind == (byte)CCooperateFightManager.enActionKind.enEventFight) //  活动副本
            {
                CCooperateFightManager.rOneCooperateEventFightData cEventFightData = CooperateFightManager.FindCooperateEventFightData(TeamInfo.byMapNpcIdx);
                if (cEventFightData.wStepMarkID > 0)
                {
                    COneMarkData m_Data = DataMgrs.MarkData.FindOne(cEventFightData.wStepMarkID);
                    if (m_Data.ID > 0)
                    {
                        g_Func.SetLabelShow(ListInfos[iIdx].m_List_Label_Team, string.Format("{0}({1}/{2}人)", m_Data.Name, TeamInfo.byCurMemberCount, TeamInfo.byMaxCooperatePeopleCount));    //  活动名称加人数
                    }
                }
            }
            else
            {
                g_Func.SetLabelShow(ListInfos[iIdx].m_List_Label_Team, string.Format("协力对战({0}/{1}人)", TeamInfo.byCurMemberCount, TeamInfo.byMaxCooperatePeopleCount));    //  队伍名称
            }
            // All action buttons are hidden first; the branches below show one of them, or set the
            // join/gray pair.
            g_Func.SetGOActive(ListInfos[iIdx].m_Btn_jointeam, false);
            g_Func.SetGOActive(ListInfos[iIdx].m_Btn_jointeam_Gray, false);
            g_Func.SetGOActive(ListInfos[iIdx].m_Btn_Member2, false);
            g_Func.SetGOActive(ListInfos[iIdx].m_Btn_challenge, false);
            g_Func.SetGOActive(ListInfos[iIdx].m_Btn_Usediamond, false);
            Cplayer player = WL.InGamePlayer;
            if (player != null)
            {
                // A positive miCooperateFightIdx means the player is in a team, and equality with
                // iAryIdx means this team, so only the member button shows.
                if (player.miCooperateFightIdx > 0 && player.miCooperateFightIdx == TeamInfo.iAryIdx) //  自己就在该队伍中----》 查成员
                {
                    g_Func.SetGOActive(ListInfos[iIdx].m_Btn_Member2, true);
                }
                else
                {
                    // For an event team and a player in no team, the button follows tries used:
                    // below FreeCount the join button, then the challenge button while item tries
                    // remain, then the diamond button. A step-mark ID of 0 leaves all buttons
                    // hidden. Other kinds, or a player already in a different team, get the join
                    // button or its gray twin.
                    if (TeamInfo.byActionKind == (byte)CCooperateFightManager.enActionKind.enEventFight && player.miCooperateFightIdx == 0)
                    {
                        CCooperateFightManager.rOneCooperateEventFightData cEventFightData = CooperateFightManager.FindCooperateEventFightData(TeamInfo.byMapNpcIdx);
                        if (cEventFightData.wStepMarkID > 0)
                        {
                            byte position = player.GetMissionStep(cEventFightData.wStepMarkID);
                            if (position < cEventFightData.FreeCount)
                            {
                                SetJointeamBtnActive(iIdx, ((player.miCooperateFightIdx == 0) ? true : false));
                            }
                            else
                            {
                                position -= cEventFightData.FreeCount;
                                if (position < cEventFightData.UseItemCount)
                                {
                                    g_Func.SetGOActive(ListInfos[iIdx].m_Btn_challenge, true);
                                }
                                else 
                                {
                                    g_Func.SetGOActive(ListInfos[iIdx].m_Btn_Usediamond, true);
                                }
                            }
                        }
                    }
                    else
                    {
                        SetJointeamBtnActive(iIdx, ((player.miCooperateFightIdx == 0) ? true : false));
                    }
                }
            }
        }
    }
    /// <summary>
    /// Resizes the team background for 2, 3 or 4 members, with x scale 1, 1.1 or 1.4, moves the
    /// close button to its top-right corner and centres the slots in a row. Slot spacing is twice
    /// offetX. With the default width 162, offetX is floor(81 + 10) = 91, and for 3 members maxX is
    /// 273, which puts the slots at x -182, 0 and 182.
    /// </summary>
    private void SetPlayerBGOffset(byte byPlayerCount)
    {
        if (byPlayerCount < 2 || byPlayerCount > 4)
        {
            return;
        }
        m_NewTeam_BG.transform.localScale = new Vector3(1, 1.05f, 1);
        if (byPlayerCount == 3)
        {
            m_NewTeam_BG.transform.localScale = new Vector3(1.1f, 1.05f, 1);
        }
        else if (byPlayerCount == 4)
        {
            m_NewTeam_BG.transform.localScale = new Vector3(1.4f, 1.05f, 1);
        }
        if (m_NewTeam_Btn_X_Close && m_NewTeam_BG_Down)
        {
            // The close button sits 30 units in from the right and top edges of the scaled
            // BG_Down. For example, a 400 by 300 BG_Down at scale 1.1 by 1.05 puts it at (190,
            // 127.5).
            Vector3 newBtnCloseVec3 = new Vector3((m_NewTeam_BG_Down.localSize.x / 2 * m_NewTeam_BG.transform.localScale.x - 30), (m_NewTeam_BG_Down.localSize.y) / 2 * m_NewTeam_BG.transform.localScale.y - 30);
            m_NewTeam_Btn_X_Close.transform.localPosition = newBtnCloseVec3;
        }

        int offetX = Mathf.FloorToInt(m_v2PlayerBGSize.x / 2 + 10);
        int maxX = offetX * byPlayerCount;
        int OldLocalPositionX = 0;
        for (int iIdx = 1; iIdx <= byPlayerCount; iIdx++)
        {
            OldLocalPositionX = -maxX + offetX * (1 + (iIdx - 1) * 2);
            PlayerList[iIdx - 1].m_PlayerList.transform.parent.localPosition = new Vector3(OldLocalPositionX, -10f);
        }
    }
    /// <summary>
    /// Writes the member-count title and lays out the panel; counts outside 2 to 4 change nothing.
    /// </summary>
    private void SetPlayerCountAndShow(byte byPlayerCount)
    {
        if (byPlayerCount < 2 || byPlayerCount > 4)
        {
            return;
        }
        ShowChoosePlayerCount(byPlayerCount);
        SetPlayerBGOffset(byPlayerCount);
    }
    /// <summary>
    /// Fills the member slot for a 1-based iIdx: 0 and values above m_byPlayerCount are ignored,
    /// and 1 writes PlayerList[0]. In a team, the local player's slot shows confirm, item and quit
    /// while idle, or cancel and the ready label on standby. Another member's slot shows only the
    /// preparing or ready label. Outside a team, as in the OpenCreateTeamForm preview, the own slot
    /// keeps the buttons InitOnOpenTeamForm hid.
    /// </summary>
    private void SetPlayerInfoAndShow(int iIdx, CBasePlayer cBasePlayer, CCooperateFightManager.rCooperateFighterInfo CooperateFighterInfo)
    {
        if (cBasePlayer == null) { return; }
        if (iIdx == 0) { return; }
        if (iIdx > m_byPlayerCount) { return; }
        iIdx--;
        Cplayer player = WL.InGamePlayer;
        if (player == null) { return; }
        byte Status = CooperateFighterInfo.byStatus;
        bool bIdle = (Status == (byte)CCooperateFightManager.enCooperateStatus.enInIdle);
        bool bStandBy = (Status == (byte)CCooperateFightManager.enCooperateStatus.enInStandBy);
        g_Func.SetGOActive(PlayerList[iIdx].m_PlayerList.parent,true);
        g_Func.SetGOActive(PlayerList[iIdx].m_PlayerList, true);
        g_Func.SetGOActive(PlayerList[iIdx].m_Label_WaitMsg, false);
        if (player.ID == cBasePlayer.ID)
        {
            if (player.miCooperateFightIdx > 0)
            {
                g_Func.SetGOActive(m_Btn_Quit, true);
                g_Func.SetGOActive(PlayerList[iIdx].m_Btn_confirm, bIdle);
                g_Func.SetGOActive(PlayerList[iIdx].m_Btn_cancel, bStandBy);
                g_Func.SetGOActive(PlayerList[iIdx].m_Btn_Item, bIdle);       //  就绪中道具不可使用
                g_Func.SetGOActive(PlayerList[iIdx].m_Label_preparing, false);
                g_Func.SetGOActive(PlayerList[iIdx].m_Label_ready, bStandBy);
            }
        }
        else
        {
            g_Func.SetGOActive(PlayerList[iIdx].m_Btn_confirm, false);
            g_Func.SetGOActive(PlayerList[iIdx].m_Btn_cancel, false);
            g_Func.SetGOActive(PlayerList[iIdx].m_Btn_Item, false);
            g_Func.SetGOActive(PlayerList[iIdx].m_Label_preparing, bIdle);
            g_Func.SetGOActive(PlayerList[iIdx].m_Label_ready, bStandBy);
        }
        SetElement(PlayerList[iIdx].m_elemen, cBasePlayer.Element);
        SetJob(PlayerList[iIdx].m_Job, cBasePlayer.Job);
        g_Func.SetLabelShow(PlayerList[iIdx].m_Label_PlayerName, cBasePlayer.Name);
        g_Func.SetLabelShow(PlayerList[iIdx].m_Label_Lv, string.Format("LV {0:D}", cBasePlayer.Lv));
        // With BodyOffId set, the head picture uses the OldSex and OldPallet values instead of the
        // current ones.
        if (cBasePlayer.BodyOffId == 0)
        {
            SetHeadPic(PlayerList[iIdx].m_HeadPic, cBasePlayer.Sex, cBasePlayer.HeadStyle, cBasePlayer.PlayerPallet);
        }
        else
        {
            SetHeadPic(PlayerList[iIdx].m_HeadPic, cBasePlayer.OldSex, cBasePlayer.HeadStyle, cBasePlayer.OldPallet);
        }
        SetHPSPBar(PlayerList[iIdx].m_HPBar, CooperateFighterInfo.iHP, CooperateFighterInfo.iMaxHP);
        SetHPSPBar(PlayerList[iIdx].m_SPBar, CooperateFighterInfo.iSP, CooperateFighterInfo.iMaxSP);
    }
    /// <summary>
    /// Picks the element icon from the element value. A value outside the five cases keeps the
    /// previous sprite name but still shows the icon.
    /// </summary>
    private void SetElement(UISprite uipic, byte byElement)
    {
        if (uipic == null) { return; }
        g_Func.SetGOActive(uipic, true);
        switch ((E_ElementType)byElement)
        {
            case E_ElementType.None:
                uipic.spriteName = "Icon_Element_0_1";
                break;
            case E_ElementType.Earth:
                uipic.spriteName = "Icon_Element_1_1";
                break;
            case E_ElementType.Water:
                uipic.spriteName = "Icon_Element_2_1";
                break;
            case E_ElementType.Fire:
                uipic.spriteName = "Icon_Element_3_1";
                break;
            case E_ElementType.Wind:
                uipic.spriteName = "Icon_Element_4_1";
                break;
        }
    }
    /// <summary>
    /// Shows the job icon named by GetJobSpriteName2, or blanks the name and hides the icon for
    /// None.
    /// </summary>
    private void SetJob(UISprite uipic, E_CareerType eCareerType)
    {
        if (uipic == null) { return; }
        if (eCareerType != E_CareerType.None)
        {
            string sJobSpriteName = gGameRuleFunc.GetJobSpriteName2(eCareerType);
            uipic.spriteName = sJobSpriteName;
            g_Func.SetGOActive(uipic, true);
        }
        else
        {
            uipic.spriteName = string.Empty; ;
            g_Func.SetGOActive(uipic, false);
        }
    }

    /// <summary>
    /// Rebuilds the head picture only when the atlas for this sex and head style differs from the
    /// current one, destroying the old atlas object first. With the same atlas the call changes
    /// nothing, the pallet included. Link_CreateTeamObj empties the atlas, so the first call
    /// rebuilds whenever GetHeadPic returns an atlas.
    /// </summary>
    private void SetHeadPic(UISprite HeadPic, byte bySex, byte byHeadStyle, Game.Type.Role.rPallet pallet)
    {
        if (HeadPic == null) { return; }
        UIAtlas CurrentAtlas = CRoleAction.GetHeadPic(bySex, byHeadStyle);
        if (HeadPic.atlas != CurrentAtlas)
        {
            if (HeadPic.atlas != null)
            {
                g_Func.DestroyAndGC(HeadPic.atlas.gameObject);
            }
            HeadPic.atlas = CurrentAtlas;
            HeadPic.spriteName = "01-1";
            gGameRuleFunc.SetShowInfoHeadPic(HeadPic, pallet, true);
            HeadPic.MakePixelPerfect();
        }
    }
    /// <summary>
    /// Sets a filled bar's length to value over max, clamping the value at max; a max of 0 or less
    /// leaves the bar unchanged. Example: 30 of 120 gives 0.25, and 150 of 120 gives 1.
    /// </summary>
    private void SetHPSPBar(UISprite uipic,int iHp,int iMaxHp)
    {
        if (uipic == null) { return; }
        if (iMaxHp <= 0) { return; }
        if (iHp > iMaxHp) { iHp = iMaxHp; }
        uipic.fillAmount = (float)iHp / (float)iMaxHp;
    }
    /// <summary>
    /// Stores the page numbers and shows them as current/total; SendGetPageInfo calls it after
    /// clamping.
    /// </summary>
    public void SetPageInfo(int iCurPage, int iTotalPage)
    {
        m_iCurrentPage = iCurPage;
        m_iTotalPage = iTotalPage;
        g_Func.SetLabelShow(m_Label_Page, string.Format("{0}/{1}", iCurPage, iTotalPage));
    }
    /// <summary>
    /// Shows the first m_byPlayerCount slot frames, with the player-info part only in slot 0, so
    /// the other visible slots keep their waiting text. Example: a count of 3 shows frames 0 to 2
    /// with info in frame 0 and hides frame 3.
    /// </summary>
    private void SetAllPlayerListObjActive()
    {
        bool bActive = false;
        for (int iIdx = 0; iIdx < PlayerList.Length; iIdx++)
        {
            bActive = (iIdx < m_byPlayerCount);
            g_Func.SetGOActive(PlayerList[iIdx].m_PlayerList.parent, bActive);
            if (iIdx > 0)
            {
                bActive = false;
            }
            g_Func.SetGOActive(PlayerList[iIdx].m_PlayerList, bActive);
        }
    }
    /// <summary>
    /// Shows the member button while the player is in a team and the new-team button otherwise,
    /// never both.
    /// </summary>
    private void SetNewTeamActive()
    {
        Cplayer player = WL.InGamePlayer;
        bool bActive = (player != null) ? (player.miCooperateFightIdx > 0) : false;
        g_Func.SetGOActive(m_Btn_Member, bActive);
        g_Func.SetGOActive(m_Btn_NewTeam, !bActive);
    }
    public void SetWaittingCount(UInt16 wCount)
    {
        if (m_Label_WaittingCount)
        {
            g_Func.SetLabelShow(m_Label_WaittingCount, string.Format("队伍等待数：{0}", wCount));
        }
    }
    public void SetHintCooperateActive(bool bActive)
    {
        g_Func.SetGOActive(m_Hint_Cooperate, bActive);
    }
    /// <summary>
    /// The join button and its gray twin are set to opposite states.
    /// </summary>
    private void SetJointeamBtnActive(int iIdx, bool bActive)
    {
        if (iIdx < 0 || iIdx >= ListInfos.Length) { return; }
        g_Func.SetGOActive(ListInfos[iIdx].m_Btn_jointeam, bActive);
        g_Func.SetGOActive(ListInfos[iIdx].m_Btn_jointeam_Gray, !bActive);
    }
    /// <summary>
    /// Writes won/max on the daily row (row 0) and greys the row once the win stage reaches the
    /// cap; for example, 3/3 shows the mask. Does nothing before the list has been built.
    /// </summary>
    private void SetRewardCount(byte byWinStage,byte byMaxRewardCount)
    {
        if (m_ChooseActivityInfoList.Count <= 0) { return; }
        CUI_CooperateFightForm.CChooseActivityInfo Info = m_ChooseActivityInfoList[0];
        g_Func.SetLabelShow(Info.Label_count, string.Format("{0}/{1}", byWinStage, byMaxRewardCount));
        g_Func.SetGOActive(Info.BG_Mask, (byWinStage >= byMaxRewardCount));
    }
    /// <summary>
    /// Refreshes the counters of every event row from the manager's event list; entries with no
    /// cached row are skipped inside SetEventFightRewardCount.
    /// </summary>
    public void SetAllEventFightRewardCount()
    {
        CCooperateFightManager.rOneCooperateEventFightData cEventFightData;
        int iCount = CooperateFightManager.GetCooperateEventFightDataCount();
        for (int iIdx = 0; iIdx < iCount; iIdx++)
        {
            cEventFightData = CooperateFightManager.GetCooperateEventFightData(iIdx);
            SetEventFightRewardCount(cEventFightData.wStepMarkID);
        }
    }
    /// <summary>
    /// Updates the counters of the event row whose step mark matches, and shows its mask once the
    /// try count reaches GetTotalWorkCount. The text counts within the current band: free tries
    /// below FreeCount, then item tries clamped at UseItemCount, or FreeCount/FreeCount for an
    /// event without item tries. Example with FreeCount 2 and UseItemCount 3: position 1 shows 1/2,
    /// position 4 shows 2/3, and position 7 shows 3/3.
    /// </summary>
    public void SetEventFightRewardCount(UInt16 wStepMarkID)
    {
        Cplayer player = WL.InGamePlayer;
        if (player == null) { return; }
        if (wStepMarkID == 0) { return; }
        if (CooperateFightManager == null) { return; }
        CUI_CooperateFightForm.CChooseActivityInfo Info = FindChooseActivityInfoObj(wStepMarkID);
        if (Info.byNpcIdx == 0)
        {
            return;
        }
        CCooperateFightManager.rOneCooperateEventFightData cEventFightData = CooperateFightManager.FindCooperateEventFightData(Info.byNpcIdx);
        int position = player.GetMissionStep(wStepMarkID);
        int total =cEventFightData.GetTotalWorkCount();
        g_Func.SetGOActive(Info.BG_Mask, (position >= total));
        if (position < cEventFightData.FreeCount)
        {
            total= cEventFightData.FreeCount;
            g_Func.SetLabelShow(Info.Label_count, string.Format("{0}/{1}", position, total));
            g_Func.SetLabelShow(Info.Label_challengecount, string.Format("{0}/{1}", position, total));
        }
        else
        {
            if(cEventFightData.UseItemCount==0)
            {
                position = cEventFightData.FreeCount;
                total = cEventFightData.FreeCount;
                g_Func.SetLabelShow(Info.Label_count, string.Format("{0}/{1}", position, total));
                g_Func.SetLabelShow(Info.Label_challengecount, string.Format("{0}/{1}", position, total));
            }
            else
            {
                position -= cEventFightData.FreeCount;
                total = cEventFightData.UseItemCount;
                if (position > total)
                {
                    position = total;
                }
                g_Func.SetLabelShow(Info.Label_count, string.Format("{0}/{1}", position, total));
                g_Func.SetLabelShow(Info.Label_challengecount, string.Format("{0}/{1}", position, total));
            }    
        }
    }
    /// <summary>
    /// Finds the cached row for a step mark. A zero ID or no match returns a new empty row with
    /// byNpcIdx 0 rather than null, so callers test byNpcIdx.
    /// </summary>
    private CUI_CooperateFightForm.CChooseActivityInfo FindChooseActivityInfoObj(UInt16 wStepMarkID)
    {
        CUI_CooperateFightForm.CChooseActivityInfo ChooseActivityInfo = new CUI_CooperateFightForm.CChooseActivityInfo();
        if (wStepMarkID == 0) { return ChooseActivityInfo; }
        for (int iIdx = 0; iIdx < m_ChooseActivityInfoList.Count; iIdx++)
        {
            if (m_ChooseActivityInfoList[iIdx].wStepMarkID == wStepMarkID)
            {
                return m_ChooseActivityInfoList[iIdx];
            }
        }
        return ChooseActivityInfo;
    }
    public bool GetVisible()
    {
        return Visible;
    }
    /// <summary>
    /// True while the team panel object is active, and false when the panel was not found.
    /// </summary>
    public bool GetNewTeamVisible()
    {
        return (m_NewTeam != null) ? m_NewTeam.gameObject.activeSelf : false;
    }
    /// <summary>
    /// Clamps the current page into the range 1 to total, shows it, and requests that page's team
    /// list with the page number encoded as a 16-bit word. The upper clamp runs last, so a total of
    /// 0 sends page 0. Example: page 5 of 3 sends 3.
    /// </summary>
    public void SendGetPageInfo()
    {
        if (m_iCurrentPage <= 0) { m_iCurrentPage = 1; }
        if (m_iCurrentPage > m_iTotalPage) { m_iCurrentPage = m_iTotalPage; }
        SetPageInfo(m_iCurrentPage, m_iTotalPage);
        string sSend = Game.Connect.CBaseConnect.WordToChar((UInt16)m_iCurrentPage);
        WL.GameManager.FConnect.SedMessage(186, 9, sSend);
    }
    /// <summary>
    /// Requests the event-fight data; the handlers here read that data from the manager through
    /// FindCooperateEventFightData and GetCooperateEventFightData.
    /// </summary>
    public void SendGetCooperateEventFightData()
    {
        WL.GameManager.FConnect.SedMessage(186, 14, string.Empty);  //  获得协力事件战信息
    }
    /// <summary>
    /// Re-requests the member list of team iAryIdx only when it is the watched team and the team
    /// panel is open; other teams and a closed panel are ignored.
    /// </summary>
    public void AskFreshMemberInfo(int iAryIdx)
    {
        if (CooperateFightManager == null) { return; }
        if (iAryIdx <= 0) { return; }
        if (iAryIdx != CooperateFightManager.miCurrentWatchListIdx) { return; }
        if (!GetNewTeamVisible()) { return; }
        string sSend = Game.Connect.CBaseConnect.WordToChar((UInt16)CooperateFightManager.miCurrentWatchListIdx);
        WL.GameManager.FConnect.SedMessage(186, 8, sSend);
        return;
    }
    /// <summary>
    /// Marks the player's own team as watched, requests its members and opens the panel showing
    /// just the player, which ShowMember can then redraw with the full team.
    /// </summary>
    private void DoSendGetMemberInfo()
    {
        Cplayer player = WL.InGamePlayer;
        if (player == null) { return; }
        if (player.miCooperateFightIdx == 0) { return; }
        if (CooperateFightManager != null)
        {
            CooperateFightManager.miCurrentWatchListIdx = player.miCooperateFightIdx;
        }
        string sSend = Game.Connect.CBaseConnect.WordToChar((UInt16)player.miCooperateFightIdx);
        WL.GameManager.FConnect.SedMessage(186, 8, sSend);
        OpenCreateTeamForm();
    }
    /// <summary>
    /// Hides the team panel and stops watching any team, so AskFreshMemberInfo ignores later
    /// notices. With no player or manager it returns before hiding anything.
    /// </summary>
    private void CloseCreateTeamForm()
    {
        Cplayer player = WL.InGamePlayer;
        if (player == null) { return; }
        if (CooperateFightManager == null) { return; }
        CooperateFightManager.miCurrentWatchListIdx = 0;

        g_Func.SetGOActive(m_NewTeam, false);
    }
    private void OpenExplainForm()
    {
        g_Func.SetGOActive(m_Explain, true);
    }
    private void CloseExplainForm()
    {
        g_Func.SetGOActive(m_Explain, false);
    }
    /// <summary>
    /// Join flow for a team-list row. The row index is kept in m_iJoinTeamIdx because DoSendJoin
    /// also runs as a parameterless dialog callback, and clicking one's own team shows its members.
    /// For an event team, past free and item tries gives a points prompt. Within item tries the
    /// item is used if held and points are asked for otherwise, and within free tries the join is
    /// immediate. A normal team joins at once below win stage 3 and asks for confirmation from 3
    /// on.
    /// </summary>
    private void AskDoSendJoin(int iIdx)
    {
        Cplayer player = WL.InGamePlayer;
        if (player == null) { return; }
        if (CooperateFightManager == null) { return; }
        if (iIdx < 0) { return; }
        if (iIdx >= ListInfos.Length) { return; }
        if (ListInfos[iIdx].m_iServerAryIdx == 0) { return; }
        m_iJoinTeamIdx = iIdx;
        if (player.miCooperateFightIdx > 0 && player.miCooperateFightIdx == ListInfos[iIdx].m_iServerAryIdx)
        {
            DoSendGetMemberInfo();
        }
        else
        {
            if (ListInfos[iIdx].m_byActionKind == (byte)CCooperateFightManager.enActionKind.enEventFight)
            {
                CCooperateFightManager.rOneCooperateEventFightData cEventFightData = CooperateFightManager.FindCooperateEventFightData(ListInfos[iIdx].m_byMapNpcIdx);
                byte position = player.GetMissionStep(cEventFightData.wStepMarkID);
                int total = cEventFightData.GetTotalWorkCount();
                if (position >= total)
                {
                    UIHandle.AC_shortMsgForm.showMsg("已达本日挑战次数上限", 2f);
                    return;
                }
                // Past both the free and item bands, the join goes through the points confirmation
                // first.
                if(position >= (cEventFightData.FreeCount+ cEventFightData.UseItemCount))
                {
                    total = cEventFightData.UseMoneyPointCount;
                    position -= (byte)(cEventFightData.FreeCount + cEventFightData.UseItemCount);
                    UIHandle.WarningMsgForm.showMsg(DoSendJoin, g_Func.DoNothing(), string.Format("[FFFF37]消耗{0}绿钻\n立即再次进行协力活动\n是否确定？\n\n[FFFFFF]", 10));
                }
                else if(position >= cEventFightData.FreeCount)
                {
                    if(WL.GameManager.ThingManage.GetAllQuant(CUI_CooperateFightForm.C_EventFightNeedItemID, false, false) > 0)
                    {
                        DoSendJoin();
                    }
                    else
                    {
                        total = (byte)(cEventFightData.UseItemCount + cEventFightData.UseMoneyPointCount);
                        position -= cEventFightData.FreeCount;
                        UIHandle.WarningMsgForm.showMsg(DoSendJoin, g_Func.DoNothing(), string.Format("身上没有[{0}]\n[FFFF37]消耗{1}绿钻\n立即再次进行协力活动\n是否确定？\n\n[FFFFFF]", DataMgrs.ItemData.GetName(CUI_CooperateFightForm.C_EventFightNeedItemID), 10));
                    }
                }
                else
                {
                    DoSendJoin();
                }
            }
            else if (CooperateFightManager.mbyWinStage < 3)
            {
                DoSendJoin();
            }
            else
            {
                UIHandle.WarningMsgForm.showMsg(DoSendJoin, g_Func.DoNothing(), "今日活动奖励已全部领取完毕，\n战胜无法再获得奖励，是否确定？");
            }
        }
    }
    /// <summary>
    /// Clears the row index kept for DoSendJoin.
    /// </summary>
    private void DoNothing()
    {
        m_iJoinTeamIdx = 0;
    }
    /// <summary>
    /// Sends the join request for the row saved in m_iJoinTeamIdx, clearing the field first. It
    /// refuses, each with its own message, in a cabin scene, the training area, battle, an event, a
    /// party, a large transport, with an unclaimed reward, while waiting for a stronghold fight, or
    /// while running a stall. It then repeats the event-fight cost checks of OpenEventFightForm,
    /// and joining one's own team shows its members instead.
    /// </summary>
    private void DoSendJoin()
    {
        int iIdx = m_iJoinTeamIdx;
        m_iJoinTeamIdx = 0;
        if (iIdx < 0) { return; }
        if (iIdx >= ListInfos.Length) { return; }
        if (ListInfos[iIdx].m_iServerAryIdx == 0) { return; }
        Cplayer player = WL.InGamePlayer;
        if (player == null) { return; }
        if (gGameRuleFunc.IsFurSysSceneNum(player.SceneNum)) 
        {
            UIHandle.AC_shortMsgForm.showMsg("小屋中无法参加协力活动", 2f); 
            return; 
        }
        if (WL.GameManager.HumManage.IsInTrainScene(player.SceneNum))
        {
            UIHandle.AC_shortMsgForm.showMsg("请先离开练功岛练功区域才能参加协力活动", 2f);
            return;
        }
        if ((Byte)player.War_Style > 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("战斗中不可创立", 2f);
            return;
        }
        if (WL.GameManager.EventManage.DoingEvent)
        {
            UIHandle.AC_shortMsgForm.showMsg("事件中不可创立", 2f);
            return;
        }
        if ((Byte)player.TeamStatus > 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("组队中不可创立", 2f);
            return;
        }
        if (player.byTraOrgIdx > 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("请先离开大型交通工具", 2f);
            return;
        }
        if (CooperateFightManager.mbyOpenReward == 1)
        {
            UIHandle.AC_shortMsgForm.showMsg("请先领完奖励再进行操作", 2f);
            return;
        }
        // Blocked while the player waits for a stronghold fight or the occupied-battle manager has
        // a join request out.
        if (player.mbyWaittingFight > 0 || WL.GameManager.OrgOccupiedBattleMgr != null && WL.GameManager.OrgOccupiedBattleMgr.mbSendJoinFight)
        {
            UIHandle.AC_shortMsgForm.showMsg("请先离开据点战", 1f);
            return;
        }
        if (player.isVender || player.isStallPet || player.isStallUtensil)
        {
            UIHandle.AC_shortMsgForm.showMsg("摆摊中,取消操作", 1f);
            return;
        }
        //  活动战斗，要判断段数是否过期
        if (ListInfos[iIdx].m_byActionKind == (byte)CCooperateFightManager.enActionKind.enEventFight && ListInfos[iIdx].m_byMapNpcIdx > 0)
        {
            CCooperateFightManager.rOneCooperateEventFightData cEventFightData = CooperateFightManager.FindCooperateEventFightData(ListInfos[iIdx].m_byMapNpcIdx);
            byte position = player.GetMissionStep(cEventFightData.wStepMarkID);
            int total = cEventFightData.GetTotalWorkCount();
            if (position >= total)
            {
                UIHandle.AC_shortMsgForm.showMsg("已达本日挑战次数上限", 2f);
                return;
            }
            COneMarkData cStepData = DataMgrs.MarkData.FindOne(cEventFightData.wFinishMarkID);
            UInt16 sStep = cStepData.BitID;
            byte byret = (byte)WL.GameManager.HumManage.DetectBitMission(sStep);
            if (position >= cEventFightData.FreeCount && byret == 0)
            {
                position -= cEventFightData.FreeCount;
                if (position < cEventFightData.UseItemCount)
                {
                    if (WL.GameManager.ThingManage.GetAllQuant(CUI_CooperateFightForm.C_EventFightNeedItemID, false, false) <= 0 && WL.GameManager.ShoppingManager.SavePoint < 10)
                    {
                        UIHandle.AC_shortMsgForm.showMsg(string.Format("身上没有[{0}]且绿钻也不足，无法加入", DataMgrs.ItemData.GetName(C_EventFightNeedItemID)), 2f);
                        return;
                    }
                }
                else
                {
                    position -= cEventFightData.UseItemCount;
                    if (position < cEventFightData.UseMoneyPointCount && WL.GameManager.ShoppingManager.SavePoint < 10)
                    {
                        UIHandle.AC_shortMsgForm.showMsg("身上绿钻不足,无法参与协力活动", 1f);
                        return;
                    }
                }
            }
        }
        if (player.miCooperateFightIdx == ListInfos[iIdx].m_iServerAryIdx)
        {
            DoSendGetMemberInfo();
        }
        else
        {
            if (CooperateFightManager != null)
            {
                // The joined team becomes the watched one, so AskFreshMemberInfo accepts its
                // member updates; the team index goes out as a 16-bit word.
                CooperateFightManager.miCurrentWatchListIdx = ListInfos[iIdx].m_iServerAryIdx;
            }
            string sSend = Game.Connect.CBaseConnect.WordToChar((UInt16)ListInfos[iIdx].m_iServerAryIdx);
            WL.GameManager.FConnect.SedMessage(186, 4, sSend);
        }
    }
    /// <summary>
    /// Handler of the gray join button, telling the player they are already in another team.
    /// </summary>
    private void DoShowMsg(int iIdx)
    {
        UIHandle.AC_shortMsgForm.showMsg("目前已加入其他协力队伍", 2f);
    }
    /// <summary>
    /// Moves back one page unless already on page 1, and requests it at once.
    /// </summary>
    private void DoPrePage()
    {
        if (m_iCurrentPage > 1)
        {
            m_iCurrentPage -= 1;
            SendGetPageInfo();
        }
    }
    /// <summary>
    /// Moves forward one page while below the total, and requests it at once.
    /// </summary>
    private void DoNextPage()
    {
        if (m_iCurrentPage < m_iTotalPage)
        {
            m_iCurrentPage += 1;
            SendGetPageInfo();
        }
    }
    /// <summary>
    /// Sends the claim request for a waiting reward. A full bag shows a message, closes the chest
    /// and this form, and opens the item window. The claim is sent only while the manager's
    /// open-reward flag is 1. The chest button is then disabled so a second click cannot resend,
    /// until ShowChestEffect with state 1 enables it again.
    /// </summary>
    private void DoSendGetReward()
    {

        if (CooperateFightManager == null) return;
        if (WL.GameManager == null) return;
        if (WL.GameManager.ThingManage == null) return;
        if (WL.GameManager.ThingManage.GetEmptyGridCount() == 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("物品栏空间不足，请清理足够的空间再领取奖励", 2f);
            DoCloseChestEffect();
            DoDisappear();
            OpenItemForm();
            return;
        }
        if (CooperateFightManager.mbyOpenReward != 1) { return; }
        if (m_Btn_ChestPic)
        {
            m_Btn_ChestPic.enabled = false;
        }
        WL.GameManager.FConnect.SedMessage(186, 10, string.Empty);//  获得奖励
    }
    /// <summary>
    /// Closes the chest effect after C_CloseChestEffectAfterSecs, which is 2 seconds, using Unity's
    /// Invoke by method name. A pending call is cancelled first, so repeated calls restart the
    /// delay rather than queue several closes.
    /// </summary>
    public void DoCloseChestEffectAfterSecs()
    {
        if (IsInvoking(C_FunName_DoCloseChestEffect)) { CancelInvoke(C_FunName_DoCloseChestEffect); }
        Invoke(C_FunName_DoCloseChestEffect, C_CloseChestEffectAfterSecs);
    }
    private void DoCloseChestEffect()
    {
        g_Func.SetGOActive(m_ChestEffect, false);
    }
    /// <summary>
    /// Lowers the member count by one, down to 2. The right arrow is re-enabled, and the left one
    /// is disabled on reaching 2; for example, 3 becomes 2 and the left arrow greys out.
    /// </summary>
    private void DoDecPlayer()
    {
        if (m_byPlayerCount > 2)
        {
            m_byPlayerCount--;
            if (m_Btn_Arrow_Right)
            {
                if (!m_Btn_Arrow_Right.isEnabled) { m_Btn_Arrow_Right.isEnabled = true; }
            }
            bool bActive = (m_byPlayerCount != 2);
            if (m_Btn_Arrow_Left)
            {
                if (m_Btn_Arrow_Left.isEnabled != bActive)
                {
                    m_Btn_Arrow_Left.isEnabled = bActive;
                }
            }
            SetPlayerCountAndShow(m_byPlayerCount);
            SetAllPlayerListObjActive();
        }
    }
    /// <summary>
    /// Raises the member count by one, up to 4. The left arrow is re-enabled, and the right one is
    /// disabled on reaching 4.
    /// </summary>
    private void DoIncPlayer()
    {
        if (m_byPlayerCount < 4)
        {
            m_byPlayerCount++;
            if (m_Btn_Arrow_Left)
            {
                if (!m_Btn_Arrow_Left.isEnabled) { m_Btn_Arrow_Left.isEnabled = true; }
            }
            bool bActive = (m_byPlayerCount != 4);
            if(m_Btn_Arrow_Right)
            {
                if(m_Btn_Arrow_Right.isEnabled != bActive)
                {
                    m_Btn_Arrow_Right.isEnabled = bActive;
                }
            }
            SetPlayerCountAndShow(m_byPlayerCount);
            SetAllPlayerListObjActive();
        }
    }
    /// <summary>
    /// Sends the create-team request after the same blocking checks as DoSendJoin and, for an event
    /// fight, the same cost checks as OpenEventFightForm. Member count, action kind and NPC index
    /// come from the arrows and from AskOpenCreateTeamForm or OpenEventFightForm.
    /// </summary>
    private void DoSendCreateTeam()
    {
        if (m_byPlayerCount < 2 || m_byPlayerCount > 4) { return; }
        Cplayer player = WL.InGamePlayer;
        if (player == null) { return; }
        if (player.isVender || player.isStallPet || player.isStallUtensil)
        {
            UIHandle.AC_shortMsgForm.showMsg("摆摊中,取消操作", 1f);
            return;
        }
        if (gGameRuleFunc.IsFurSysSceneNum(player.SceneNum)) 
        { 
            UIHandle.AC_shortMsgForm.showMsg("小屋中无法参加协力活动", 2f);
            return;
        }
        else if (WL.GameManager.HumManage.IsInTrainScene(player.SceneNum))
        {
            UIHandle.AC_shortMsgForm.showMsg("请先离开练功岛练功区域才能参加协力活动", 2f);
            return;
        }
        else if ((Byte)player.War_Style > 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("战斗中不可创立", 2f);
            return;
        }
        else if (WL.GameManager.EventManage.DoingEvent)
        {
            UIHandle.AC_shortMsgForm.showMsg("事件中不可创立", 2f);
            return;
        }
        else if ((Byte)player.TeamStatus > 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("组队中不可创立", 2f);
            return;
        }
        if (player.byTraOrgIdx > 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("请先离开大型交通工具", 2f);
            return;
        }
        else if (CooperateFightManager.mbyOpenReward == 1)
        {
            UIHandle.AC_shortMsgForm.showMsg("请先领完奖励再进行操作", 2f);
            return;
        }
        else if (player != null && player.mbyWaittingFight > 0 || WL.GameManager.OrgOccupiedBattleMgr != null && WL.GameManager.OrgOccupiedBattleMgr.mbSendJoinFight)
        {
            UIHandle.AC_shortMsgForm.showMsg("请先离开据点战", 1f);
            return;
        }
        if (m_byActionKind == (byte)CCooperateFightManager.enActionKind.enEventFight && m_byMapNpcIdx > 0)
        {
            CCooperateFightManager.rOneCooperateEventFightData cEventFightData = CooperateFightManager.FindCooperateEventFightData(m_byMapNpcIdx);
            byte position = player.GetMissionStep(cEventFightData.wStepMarkID);
            int total = cEventFightData.GetTotalWorkCount();
            if (position >= total)
            {
                UIHandle.AC_shortMsgForm.showMsg("已达本日挑战次数上限", 2f);
                return;
            }
            COneMarkData cStepData = DataMgrs.MarkData.FindOne(cEventFightData.wFinishMarkID);
            UInt16 sStep = cStepData.BitID;
            byte byret = (byte)WL.GameManager.HumManage.DetectBitMission(sStep);
            if (position >= cEventFightData.FreeCount && byret == 0)
            {
                position -= cEventFightData.FreeCount;
                if (position < cEventFightData.UseItemCount)
                {
                    if (WL.GameManager.ThingManage.GetAllQuant(CUI_CooperateFightForm.C_EventFightNeedItemID, false, false) <= 0 && WL.GameManager.ShoppingManager.SavePoint < 10)
                    {
                        UIHandle.AC_shortMsgForm.showMsg(string.Format("身上没有[{0}]且绿钻也不足，无法创立", DataMgrs.ItemData.GetName(C_EventFightNeedItemID)), 2f);
                        return;
                    }
                }
                else
                {
                    position -= cEventFightData.UseItemCount;
                    if (position < cEventFightData.UseMoneyPointCount && WL.GameManager.ShoppingManager.SavePoint < 10)
                    {
                        UIHandle.AC_shortMsgForm.showMsg("身上绿钻不足,无法参与协力活动", 1f);
                        return;
                    }
                }
            }
        }
        // The payload is three bytes in this order: member count, action kind, NPC index. A normal
        // fight for 3 sends 3, the normal kind value and 0.
        string sSend = Game.Connect.CBaseConnect.ByteToChar(m_byPlayerCount) + Game.Connect.CBaseConnect.ByteToChar(m_byActionKind) + Game.Connect.CBaseConnect.ByteToChar(m_byMapNpcIdx);
        WL.GameManager.FConnect.SedMessage(186, 1, sSend);
    }
    /// <summary>
    /// Toggles the local player's standby status between 0 (idle) and 1 (ready) and updates the
    /// slot at iIdx before any server reply. It then sends the team index as a word followed by the
    /// new status byte. A status other than 0 or 1 is sent unchanged. The waiting message shows
    /// only when ready in a team of more than one.
    /// </summary>
    private void DoSendStandBy(int iIdx)
    {
        string sSend = string.Empty;
        Cplayer player = WL.InGamePlayer;
        if (player == null) { return; }
        if (player.miCooperateFightIdx == 0) { return; }
        if (iIdx < 0 || iIdx >= PlayerList.Length) { return; }
        if (player.mbyCooperateStatus == 0)
        {
            player.mbyCooperateStatus = 1;
            g_Func.SetGOActive(PlayerList[iIdx].m_Btn_confirm, false);
            g_Func.SetGOActive(PlayerList[iIdx].m_Btn_Item, false);       //  就绪中道具不可使用
            g_Func.SetGOActive(PlayerList[iIdx].m_Btn_cancel, true);
            g_Func.SetGOActive(PlayerList[iIdx].m_Label_preparing, false);
            g_Func.SetGOActive(PlayerList[iIdx].m_Label_ready, true);
        }
        else if (player.mbyCooperateStatus == 1)
        {
            player.mbyCooperateStatus = 0;
            g_Func.SetGOActive(PlayerList[iIdx].m_Btn_confirm, true);
            g_Func.SetGOActive(PlayerList[iIdx].m_Btn_Item, true);
            g_Func.SetGOActive(PlayerList[iIdx].m_Btn_cancel, false);
            g_Func.SetGOActive(PlayerList[iIdx].m_Label_preparing, true);
            g_Func.SetGOActive(PlayerList[iIdx].m_Label_ready, false);
        }
        if (player.mbyCooperateStatus == 1 && CooperateFightManager.mbyCooperatePeopleCount > 1)
        {
            UIHandle.AC_shortMsgForm.showMsg("协力对战准备完成，正在等待其他队友", 2f);
        }
        sSend = CBaseConnect.WordToChar((UInt16)player.miCooperateFightIdx) + CBaseConnect.ByteToChar(player.mbyCooperateStatus);
        WL.GameManager.FConnect.SedMessage(186, 7, sSend);
    }
    /// <summary>
    /// Sends the leave request and, without waiting for the reply, hides the team panel, stops the
    /// searching effect and refreshes the current page.
    /// </summary>
    private void DoLeaveTeam()
    {
        WL.GameManager.FConnect.SedMessage(186, 5, string.Empty);
        g_Func.SetGOActive(m_NewTeam, false);
        ShowSearchingEffect(false);
        SendGetPageInfo();
    }
    /// <summary>
    /// Redraws the daily row's counter and the chest for the given open-reward state.
    /// </summary>
    public void FreshoChestStatus(byte byOpenReward)
    {
        if (CooperateFightManager == null) { return; }
        SetRewardCount(CooperateFightManager.mbyWinStage, CooperateFightManager.mbyMaxRewardCount);
        ShowChestEffect(byOpenReward);
    }
    public void FreshDayActivity()
    {
        CreateDayActivityObj();
    }

    private void OpenItemForm()
    {
        if (UIHandle.UI_ItemForm!=null)
        {
            UIHandle.UI_ItemForm.Appear();
        }
    }

    /// <summary>
    /// Rebuilds the activity list before showing it, so counters and handlers match the current
    /// event data. This rebuild is also the first point at which detail panels get wired, because
    /// ActivityExplan was not yet found when OnCreateDo built the rows.
    /// </summary>
    private void OpenChooseActivityForm()
    {
        if (m_ChooseActivity == null) { return; }
        FreshDayActivity();
        g_Func.SetGOActive(m_ChooseActivity, true);
    }
    private void CloseChooseActivityForm()
    {
        g_Func.SetGOActive(m_ChooseActivity, false);
    }
    /// <summary>
    /// Sets the root object; OnCreateDo and OnShowStateChange do nothing until it is set.
    /// </summary>
    public void SetShowOb(GameObject tobj)
    {
        FShowObj = tobj;
    }
    private void ShowChoosePlayerCount(byte byPlayerCount)
    {
        if (m_Label_Title)
        {
            g_Func.SetLabelShow(m_Label_Title, string.Format("协力对战人数：{0}人", byPlayerCount));
        }
    }

    //  = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =
    public override string MyObjName
    {
        get { return "Form_Activity"; }
    }
    private CCooperateFightManager m_CooperateFightManager = null;
    /// <summary>
    /// Looked up lazily from WL.GameManager and cached once found. While GameManager is null, each
    /// access returns null and tries again, which is why most methods test it first.
    /// </summary>
    private CCooperateFightManager CooperateFightManager
    {
        get
        {
            if (m_CooperateFightManager == null && WL.GameManager != null)
            {
                m_CooperateFightManager = WL.GameManager.CooperateFightManager;
            }
            return m_CooperateFightManager;
        }
    }
    /// <summary>
    /// Set true by OnAppearDo and false by DoDisappear.
    /// </summary>
    public bool mbFormIsOpen
    {
        get { return m_bFormIsOpen; }
        set { m_bFormIsOpen = value; }
    }
    //  Link_ BaseObj 用于缓存常用控件
    //  ExplainObj    用于缓存相关控件
    //  ListInfoObj   用于缓存相关控件
    //  ChestEffectObj 用于缓存宝箱特效所需控件
    //  = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =
    public override void OnCreateDo()
    {
        // Order matters: Link_ChooseActivityObj builds the activity rows before Link_DetailFormObj
        // finds ActivityExplan. The rows' detail buttons therefore stay unwired until
        // OpenChooseActivityForm or FreshDayActivity rebuilds the list. Link_CreateTeamObj and
        // Link_ChestEffectObj leave their panels hidden.
        if (FShowObj == null) { return; }
        Link_BaseObj();
        Link_ExplainObj();
        Link_ListInfoObj();
        Link_ChooseActivityObj();
        Link_CreateTeamObj();
        Link_ChestEffectObj();
        Link_DetailFormObj();
    }
    private Transform m_ChooseActivity_ActivityExplan = null;
    /// <summary>
    /// Keeps the ActivityExplan container active; OpenDetailForm shows and hides its Event_N panels
    /// one by one.
    /// </summary>
    private void Link_DetailFormObj()
    {
        m_ChooseActivity_ActivityExplan = g_Func.GetChildComponent<Transform>(FShowObj, C_ChooseActivity_ActivityExplan);
        g_Func.SetGOActive(m_ChooseActivity_ActivityExplan, true);
    }
    private const byte C_ActionKind_None = 0;
    private const byte C_ActionKind_NormalPK = 1;
    private const byte C_ActionKind_EventFight = 2;
    private const byte C_ActionKind_Max = 3;
    /// <summary>
    /// Scale factor applied to reward icons after MakePixelPerfect.
    /// </summary>
    private const float C_RewardItemSize = 1.5f;
    private const string C_FunName_DoCloseChestEffect = "DoCloseChestEffect";
    private const float C_CloseChestEffectAfterSecs = 2f;
    /// <summary>
    /// Paths from here to C_Label_WaittingCount are searched from FShowObj.
    /// </summary>
    const string C_Hint_Cooperate = "Base/List_Button/Btn_TeamFight/Hint_Cooperate";
    const string C_Btn_NewTeam = "Base/TeamFight/Btn_NewTeam";
    const string C_Btn_Member = "Base/TeamFight/Btn_Member";
    const string C_Btn_info = "Base/TeamFight/Btn_info";
    const string C_Label_Page = "Base/TeamFight/Background/Label_Page";
    const string C_Btn_RArrow = "Base/TeamFight/Background/Btn_RArrow";
    const string C_Btn_LArrow = "Base/TeamFight/Background/Btn_LArrow";
    /// <summary>
    /// Formatted with a number padded to two digits, so 1 gives Icon_Chest_01.
    /// </summary>
    const string C_Icon_Chest = "Base/TeamFight/Background/Icon_Chest_{0:D2}";
    const string C_Label_WaittingCount = "Base/TeamFight/Background/Label_WaittingCount";
    //  ======================================================================
    const string C_ChooseActivity = "Base/TeamFight/ChooseActivity";
    /// <summary>
    /// Names from here to C_ChooseActivity_Btn_TeamFight_Gray are searched under the ChooseActivity
    /// panel or inside one activity row, not from FShowObj.
    /// </summary>
    const string C_ChooseActivity_Btn_X_Close = "Btn_X_Close";
    const string C_ChooseActivity_Grid = "ChooseList/Grid";
    const string C_ChooseActivity_List = "ChooseList/Grid/List";
    const string C_ChooseActivity_Btn_Join = "Btn_Join";
    const string C_ChooseActivity_Label_title = "Label_title";
    const string C_ChooseActivity_Label_explain = "Label_explain";
    const string C_ChooseActivity_Label_count = "Label_count";
    const string C_ChooseActivity_BG_Mask = "BG_Mask";
    const string C_ChooseActivity_background = "background";
    const string C_ChooseActivity_Label_challengecount = "Label_challengecount";
    const string C_ChooseActivity_Btn_challenge = "Btn_challenge";
    const string C_ChooseActivity_Btn_FreeJoin = "Btn_FreeJoin";
    const string C_ChooseActivity_Btn_challenge_Gray = "Btn_challenge_Gray";
    const string C_ChooseActivity_Btn_TeamFight_Gray = "Btn_TeamFight_Gray";
    //  ======================================================================
    const string C_NewTeam = "Base/TeamFight/NewTeam";
    const string C_NewTeam_Btn_X_Close = "Base/TeamFight/NewTeam/Btn_X_Close";
    const string C_NewTeam_BG = "Base/TeamFight/NewTeam/BG";
    const string C_NewTeam_BG_Down = "BG_Down";
    /// <summary>
    /// The bg of the slot template; its size sets the slot spacing.
    /// </summary>
    const string C_bg = "Base/TeamFight/NewTeam/PlayerList/PlayerList/bg";

    const string C_Btn_Quit = "Base/TeamFight/NewTeam/PlayerList/Btn_Quit";
    const string C_PlayerList = "Base/TeamFight/NewTeam/PlayerList/PlayerList";
    /// <summary>
    /// Names from C_Label_WaitMsg to C_Label_ready are searched inside one member slot.
    /// </summary>
    const string C_Label_WaitMsg = "Label_WaitMsg";
    const string C_PlayerInfo = "PlayerInfo";
     const string C_elemen = "elemen";
      const string C_Job = "Job";
      const string C_Label_PlayerName = "Label_PlayerName";
      const string C_Label_Lv = "Label_Lv";
      const string C_HeadPic = "HeadPic";
      const string C_Btn_confirm = "Btn_confirm";
      const string C_Btn_cancel = "Btn_cancel";
      const string C_Btn_Item = "Btn_Item";
      const string C_HPBar = "HPBar";
      const string C_SPBar = "SPBar";
      const string C_Label_preparing = "Label_preparing";
      const string C_Label_ready = "Label_ready";
    const string C_create_NewTeam = "Base/TeamFight/NewTeam/create_NewTeam";
    const string C_NowLoading = "Base/TeamFight/NewTeam/NowLoading";
    const string C_Icon_NowLoading = "Icon_NowLoading";
    const string C_Btn_Arrow_Right = "Btn_Arrow_Right";
    const string C_Btn_Arrow_Left = "Btn_Arrow_Left";
    const string C_Label_Title = "Label_Title";
    const string C_Btn_Create_NewTeam = "Btn_NewTeam";
    //  ======================================================================
    const string C_Explain = "Base/TeamFight/Explain";
    const string C_Explain_Btn_X_Close = "Base/TeamFight/Explain/Btn_X_Close";
    //  ======================================================================
    const string C_ListParent = "Base/TeamFight/ListParent";
    /// <summary>
    /// List is searched under ListParent, and the row names below are searched inside one row's
    /// ListInfo.
    /// </summary>
    const string C_List = "List";
    const string C_background2 = "background2";

    const string C_ListInfo = "ListInfo";
     const string C_List_Label_Player = "Label_Player";
     const string C_List_elemen = "elemen";
     const string C_List_Label_Team = "Label_Team";
     const string C_List_Icon_Job = "Icon_Job";
     const string C_Btn_jointeam = "Btn_jointeam";
     const string C_Btn_jointeam_Gray = "Btn_jointeam_Gray";
     const string C_Btn_Member2 = "Btn_Member2";
     const string C_Btn_challenge = "Btn_challenge";
     const string C_Btn_Usediamond = "Btn_Usediamond";
    //  ======================================================================
    const string C_ChestEffect = "Base/TeamFight/ChestEffect";
    const string C_LightPicAnim = "LightPic";
    const string C_ChestPicAnim = "ChestPic";
    const string C_PumpItemParent1 = "PumpItemParent1";
    const string C_PumpItemSample = "PumpItemSample";
    //  ======================================================================
    const string C_ChooseActivity_ActivityExplan = "Base/TeamFight/ActivityExplan";
    /// <summary>
    /// Formatted with the NPC index, so 3 gives Event_3.
    /// </summary>
    const string C_ChooseActivity_Event_X = "Event_{0}";
    const string C_ChooseActivity_Event_Btn_X_Close = "Btn_X_Close";
    private Transform m_Hint_Cooperate = null;
    private UIButton m_Btn_NewTeam = null;
    private UIButton m_Btn_Member = null;
    private UIButton m_Btn_info = null;
    private UILabel m_Label_Page = null;
    private UIButton m_Btn_RArrow = null;
    private UIButton m_Btn_LArrow = null;
    /// <summary>
    /// Three chest buttons, matching Icon_Chest_01 to Icon_Chest_03.
    /// </summary>
    private UIButton[] ChestList = new UIButton[3];
    private UILabel m_Label_WaittingCount = null;
    //  ======================================================================
    private Transform m_ChooseActivity = null;
    private UIButton m_ChooseActivity_Btn_X_Close = null;
    private UIGrid m_ChooseActivity_Grid = null;
    private Transform m_ChooseActivity_List = null;
    /// <summary>
    /// Cached activity rows: index 0 is the daily row, and index n is event data entry n-1.
    /// </summary>
    private List<CUI_CooperateFightForm.CChooseActivityInfo> m_ChooseActivityInfoList = new List<CUI_CooperateFightForm.CChooseActivityInfo>();
    //  ======================================================================
    private Transform m_NewTeam = null;
    private UIButton m_NewTeam_Btn_X_Close = null;
    private Transform m_NewTeam_BG = null;
    private UIWidget m_NewTeam_BG_Down = null;
    private Transform m_PlayerList = null;
    private UIButton m_Btn_Quit = null;
    /// <summary>
    /// Four member slots, the top of the 2 to 4 member range checked across the class.
    /// </summary>
    private CUI_CooperateFightForm.rPlayerListInfo[] PlayerList = new CUI_CooperateFightForm.rPlayerListInfo[4];
    private Transform m_create_NewTeam = null;
    private Transform m_NowLoading = null;
    private UISpriteAnimation m_Icon_NowLoading = null;
    private UIButton m_Btn_Arrow_Right = null;
    private UIButton m_Btn_Arrow_Left = null;
    private UILabel m_Label_Title = null;
    private UIButton m_Btn_Create_NewTeam = null;
    //  ======================================================================
    private Transform m_Explain = null;
    private UIButton m_Explain_Btn_X_Close = null;
    //  ======================================================================
    private UIGrid m_ListParent = null;
    private Transform m_List = null;
    /// <summary>
    /// Four team rows per page; ShowTeamList reads manager entries 0 to 3.
    /// </summary>
    private CUI_CooperateFightForm.rListInfo[] ListInfos = new CUI_CooperateFightForm.rListInfo[4];
    //  ======================================================================
    private Transform m_ChestEffect = null;             //  宝箱特效
    private UISpriteAnimation m_LightPicAnim = null;    //  亮光图片
    private UISpriteAnimation m_ChestPicAnim = null;    //  宝箱图片
    private UIButton m_Btn_ChestPic = null;             //  宝箱图片按钮
    private TweenRotation m_ChestPicShake = null;       //  宝箱震动
    private TweenPosition m_ChestPicMove = null;        //  宝箱移动
    private Transform m_PumpItemParent1 = null;         //  物品父物体
    private UISprite m_PumpItemSample = null;            //  物品样本

    private bool m_bFormIsOpen = false;

    /// <summary>
    /// Chest start position captured in Link_ChestEffectObj.
    /// </summary>
    Vector3 m_v3OriChestPicPos = Vector3.zero;

    /// <summary>
    /// Slot size used when the bg widget is not found.
    /// </summary>
    private Vector2 m_v2PlayerBGSize = new Vector2(162f, 208f);

    private byte m_byPlayerCount = 2;   //  协力对战时选择的队伍人数
    /// <summary>
    /// Kind sent by DoSendCreateTeam. It starts at 1 and is set by AskOpenCreateTeamForm and
    /// OpenEventFightForm.
    /// </summary>
    private byte m_byActionKind = 1;
    private byte m_byMapNpcIdx = 0;       //  这里只用于选择一个事件添加队伍时有用，普通PK=0 活动用于战斗
    /// <summary>
    /// Row chosen in AskDoSendJoin for the later DoSendJoin call.
    /// </summary>
    private int m_iJoinTeamIdx = 0;
    private int m_iCurrentPage = 1;
    private int m_iTotalPage = 1;
    /// <summary>
    /// Reward icons waiting for their atlas, keyed by the picture number as text.
    /// </summary>
    Dictionary<string, List<Game.Type.rGetRewardAniSprs>> Dic_WaitingForDownlaod = new Dictionary<string, List<Game.Type.rGetRewardAniSprs>>();
}
