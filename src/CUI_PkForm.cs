/*
 * Drives the arena window through public methods that set its parts: match-queue buttons, energy
 * labels, four treasure slots and a today's top-ten panel. It also holds a paged total ranking and
 * a paged review ranking that switches between players and organizations. Ranking pages follow a
 * fixed order of calls: a Before...Do method hides the page's rows, SetAndShow... calls fill rows
 * by rank, and a Reset...Pos or Show...ObjsDo call stacks the visible rows. Most button handlers
 * only forward to the arena manager; a few also toggle panels or the stored review tab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Type;
using Game.Logic;
using Game.Utility;

/// <summary>
/// 切磋競技場分頁按鈕狀態
/// </summary>
public enum E_PkFormPageBtnState : byte
{
    E_NONE = 0,
    E_RANK_PERSONAL = 1,    // 回顧: 個人排名
    E_RANK_ORG = 2,         // 回顧: 組織排名
    E_RANK_ALLVIS = 3,      // 全部分頁按鈕可見
}

/// <summary>
/// 切磋競技場選單: 排隊配對、體力、寶箱獎勵, 今日前十名、總排行(每頁 4 名)與回顧排行(個人/組織, 每頁 5 名), 自己與鄰近名次.
/// 資料由 CPkManager 收封包後寫入.
/// </summary>
public class CUI_PkForm : CBaseForm
{
    private const int C_Rank10Num = 10;
    private const int C_PageRowNum = 5;
    private const int C_TreasureNum = 4;
    private const float C_RowHeight = 36f;

    /// <summary>
    /// Holds one today's top-ten entry. Only name, level and win count are displayed by
    /// ShowTodayRank10_Objs.
    /// </summary>
    private struct RRank10Info
    {
        public int ID;
        public ushort WinNum;
        public byte Sex;
        public byte HeadStyle;
        public int Pall1;
        public int Pall5;
        public byte Lv;
        public string Name;
    }

    /// <summary>
    /// Holds at most ten entries, unique by ID, filled by AddPkRank10_OnePlayerInfo and ordered by
    /// SortToday_10Rank.
    /// </summary>
    private List<RRank10Info> m_Rank10 = new List<RRank10Info>();
    private GameObject[] m_Rank10Rows = new GameObject[C_Rank10Num];
    private GameObject[] m_RankRows = new GameObject[C_PageRowNum];         // 總排行列
    private GameObject[] m_ReviewRows = new GameObject[C_PageRowNum];       // 回顧列(個人或組織)
    private UISprite[] m_TreasureSprs = new UISprite[C_TreasureNum];
    private GameObject[] m_TreasureLights = new GameObject[C_TreasureNum];
    private GameObject m_Rank10Panel, m_ResetTreasurePanel, m_RegainEnergyPanel, m_LoadingObj, m_LostLinkObj;
    private GameObject m_EnergyShortageObj, m_NoTreasureSpaceObj, m_NoTreasureSpaceObj2, m_BtnPre4, m_BtnNext4;
    private GameObject m_BtnReviewPersonal, m_BtnReviewOrg, m_BtnMatch, m_BtnCancelMatch, m_MatchingObj;
    private UILabel m_LabEnergy, m_LabEnergyTime, m_LabMyRank, m_LabPageNum, m_LabReviewPageNum, m_LabResetTime, m_LabNearBy;
    private UIToggle m_TogOffLine = null;
    /// <summary>
    /// Starts as the personal review tab, and E_RANK_ALLVIS is never stored here.
    /// </summary>
    private byte m_byReviewPageState = (byte)E_PkFormPageBtnState.E_RANK_PERSONAL;
    /// <summary>
    /// Zero-based page index that is shown to the player as one-based.
    /// </summary>
    private byte m_byPageNum = 0;
    /// <summary>
    /// Non-zero only from SetAndCheckCanShowGetRewardAni until the next
    /// ShowGetRewardLightAndTreasurePosAni, and it gates the reward message.
    /// </summary>
    private ushort m_wRewardKind = 0;
    private byte m_byRewardLevel = 0;

    public override string MyObjName { get { return "Form_Pk"; } }

    private CPkManager PkMgr
    {
        get { return WL.GameManager != null ? WL.GameManager.PkManager : null; }
    }

    /// <summary>
    /// Returns null when the window has no shown object or the path is missing.
    /// </summary>
    private GameObject Child(string strPath)
    {
        Transform tf = m_oShow != null ? m_oShow.transform.Find(strPath) : null;
        return tf ? tf.gameObject : null;
    }

    private static void SetLab(GameObject oRow, string strPath, string strText)
    {
        if (oRow == null) return;
        UILabel cLab = g_Func.GetChildComponent<UILabel>(oRow, strPath);
        if (cLab) cLab.text = strText;
    }

    public override void OnCreateDo()
    {
        if (!m_oShow) return;
        g_Func.UIBtnAddClickMethod(m_oShow, "Btn_Close", this, "Disappear", true, false);
        // Rows are found by name Row1..RowN under each grid. The arrays stay zero-based, so Row1
        // is element 0.
        for (int ii = 0; ii < C_Rank10Num; ii++) m_Rank10Rows[ii] = Child("Rank10/Grid/Row" + (ii + 1));
        for (int ii = 0; ii < C_PageRowNum; ii++)
        {
            m_RankRows[ii] = Child("Rank/Grid/Row" + (ii + 1));
            m_ReviewRows[ii] = Child("Review/Grid/Row" + (ii + 1));
        }
        for (int ii = 0; ii < C_TreasureNum; ii++)
        {
            m_TreasureSprs[ii] = g_Func.GetChildComponent<UISprite>(m_oShow, "Treasures/Treasure" + ii);
            m_TreasureLights[ii] = Child("Treasures/Treasure" + ii + "/Light");
            EventDelegate cDelg = new EventDelegate(this, "DoClickTreasure");
            // Each treasure button's delegate carries its slot index 0..3 as DoClickTreasure's
            // argument.
            cDelg.parameters[0].value = ii;
            UIButton cBtn = g_Func.GetChildComponent<UIButton>(m_oShow, "Treasures/Treasure" + ii);
            if (cBtn) cBtn.onClick.Add(cDelg);
        }
        m_Rank10Panel = Child("Rank10");
        m_ResetTreasurePanel = Child("ResetTreasure");
        m_RegainEnergyPanel = Child("RegainEnergy");
        m_LoadingObj = Child("Loading");
        m_LostLinkObj = Child("LostLink");
        m_EnergyShortageObj = Child("EnergyShortage");
        m_NoTreasureSpaceObj = Child("NoTreasureSpace");
        m_NoTreasureSpaceObj2 = Child("NoTreasureSpace2");
        m_BtnPre4 = Child("Rank/Btn_Pre4");
        m_BtnNext4 = Child("Rank/Btn_Next4");
        m_BtnReviewPersonal = Child("Review/Btn_Personal");
        m_BtnReviewOrg = Child("Review/Btn_Org");
        m_BtnMatch = Child("Btn_Match");
        m_BtnCancelMatch = Child("Btn_CancelMatch");
        m_MatchingObj = Child("Matching");
        m_LabEnergy = g_Func.GetChildComponent<UILabel>(m_oShow, "Lab_Energy");
        m_LabEnergyTime = g_Func.GetChildComponent<UILabel>(m_oShow, "Lab_EnergyTime");
        m_LabMyRank = g_Func.GetChildComponent<UILabel>(m_oShow, "Lab_MyRank");
        m_LabNearBy = g_Func.GetChildComponent<UILabel>(m_oShow, "Lab_NearBy");
        m_LabPageNum = g_Func.GetChildComponent<UILabel>(m_oShow, "Rank/Lab_Page");
        m_LabReviewPageNum = g_Func.GetChildComponent<UILabel>(m_oShow, "Review/Lab_Page");
        m_LabResetTime = g_Func.GetChildComponent<UILabel>(m_oShow, "Treasures/Lab_ResetTime");
        m_TogOffLine = g_Func.GetChildComponent<UIToggle>(m_oShow, "Tog_OffLine");
        g_Func.UIBtnAddClickMethod(m_oShow, "Btn_Match", this, "DoJoinMatch", true, false);
        g_Func.UIBtnAddClickMethod(m_oShow, "Btn_CancelMatch", this, "DoQuitMatch", true, false);
        g_Func.UIBtnAddClickMethod(m_oShow, "Btn_Rank10", this, "DoOpenRank10", true, false);
        g_Func.UIBtnAddClickMethod(m_oShow, "Rank10/Btn_Close", this, "CloseRank10UI", true, false);
        g_Func.UIBtnAddClickMethod(m_oShow, "Rank/Btn_Pre4", this, "DoPre4", true, false);
        g_Func.UIBtnAddClickMethod(m_oShow, "Rank/Btn_Next4", this, "DoNext4", true, false);
        g_Func.UIBtnAddClickMethod(m_oShow, "Rank/Btn_Me", this, "DoShowMe", true, false);
        g_Func.UIBtnAddClickMethod(m_oShow, "Review/Btn_Personal", this, "DoReviewPersonal", true, false);
        g_Func.UIBtnAddClickMethod(m_oShow, "Review/Btn_Org", this, "DoReviewOrg", true, false);
        g_Func.UIBtnAddClickMethod(m_oShow, "Review/Btn_Pre", this, "DoReviewPre", true, false);
        g_Func.UIBtnAddClickMethod(m_oShow, "Review/Btn_Next", this, "DoReviewNext", true, false);
        g_Func.UIBtnAddClickMethod(m_oShow, "RegainEnergy/Btn_Confirm", this, "DoRegainEnergy", true, false);
        g_Func.UIBtnAddClickMethod(m_oShow, "RegainEnergy/Btn_Cancel", this, "CloseRegainEnergyUI", true, false);
        g_Func.UIBtnAddClickMethod(m_oShow, "ResetTreasure/Btn_Confirm", this, "DoResetTreasure", true, false);
        g_Func.UIBtnAddClickMethod(m_oShow, "ResetTreasure/Btn_Cancel", this, "CloseResetTreasuireUI", true, false);
        // The toggle's change event calls DoToggleOffLine, which compares against the manager flag
        // before sending anything.
        if (m_TogOffLine) EventDelegate.Add(m_TogOffLine.onChange, DoToggleOffLine);
        // The window starts with every popup, treasure light and ranking row hidden.
        DoReset();
    }

    public override void OnShowStateChange()
    {
        if (!Visible) return;
        FreshFormInfo();
        if (PkMgr != null)
        {
            // Each time the window becomes visible, it also calls the manager's first-time top-300
            // check and nearby-rank request, in addition to redrawing local state.
            PkMgr.DoFirstTimeTop300InfoCheck();
            PkMgr.RequireNearByRankInfo();
        }
    }

    public bool GetVisible()
    {
        return Visible;
    }

    /// <summary>
    /// 重新顯示體力、配對狀態、寶箱、離線切磋
    /// </summary>
    public void FreshFormInfo()
    {
        SetEnergyShow();
        SetLab_GtEnergyTime();
        SetTreasureResetTimeLabel();
        RefreshOffLineFlag();
        // Energy, timer, reset time and toggle are set before this check, because only match state
        // and treasures need the manager.
        if (PkMgr == null) return;
        SwitchMatchState(PkMgr.IsInPkQueue);
        // Treasure slot i shows the manager's PkRewards[i] state with TreasuresKind[i] as its
        // kind.
        for (int ii = 0; ii < C_TreasureNum; ii++) SetRewardSprShow(ii, PkMgr.PkRewards[ii], PkMgr.TreasuresKind[ii]);
    }

    /// <summary>
    /// 收起所有彈出面板與列
    /// </summary>
    public void DoReset()
    {
        ShowLoading(false);
        g_Func.SetGOActive(m_LostLinkObj, false);
        g_Func.SetGOActive(m_EnergyShortageObj, false);
        g_Func.SetGOActive(m_NoTreasureSpaceObj, false);
        g_Func.SetGOActive(m_NoTreasureSpaceObj2, false);
        CloseRank10UI();
        CloseResetTreasuireUI();
        CloseRegainEnergyUI();
        BeforeSetTop100RankDo();
        BeforeSetReviewTop300RankDo();
        for (int ii = 0; ii < C_TreasureNum; ii++) g_Func.SetGOActive(m_TreasureLights[ii], false);
    }

    public void ChangeSceneDo()
    {
        // Hides every popup and ranking row before closing, so none of them carries over when the
        // window reopens.
        DoReset();
        Disappear();
    }

    #region 配對與體力
    public void SwitchMatchState(bool bInQueue)
    {
        g_Func.SetGOActive(m_BtnMatch, !bInQueue);
        g_Func.SetGOActive(m_BtnCancelMatch, bInQueue);
        g_Func.SetGOActive(m_MatchingObj, bInQueue);
    }

    public void ShowLoading(bool bShow) { g_Func.SetGOActive(m_LoadingObj, bShow); }

    public void ShowLostLinkUI()
    {
        ShowLoading(false);
        g_Func.SetGOActive(m_LostLinkObj, true);
    }

    public void SetEnergyShow()
    {
        if (m_LabEnergy && WL.InGamePlayer != null) m_LabEnergy.text = WL.InGamePlayer.Energy.ToString();
    }

    public void SetLab_GtEnergyTime()
    {
        if (m_LabEnergyTime && WL.InGamePlayer != null) m_LabEnergyTime.text = WL.InGamePlayer.MinutesTilEnergyRegain + "分";
    }

    /// <summary>
    /// 體力不足: 可用綠鑽回復
    /// </summary>
    public void ShowEnergyShortageUI()
    {
        g_Func.SetGOActive(m_EnergyShortageObj, true);
        g_Func.SetGOActive(m_RegainEnergyPanel, true);
    }

    /// <summary>
    /// Closes the shortage notice together with the panel, since ShowEnergyShortageUI opens both.
    /// </summary>
    public void CloseRegainEnergyUI()
    {
        g_Func.SetGOActive(m_RegainEnergyPanel, false);
        g_Func.SetGOActive(m_EnergyShortageObj, false);
    }

    public void RefreshOffLineFlag()
    {
        if (m_TogOffLine && PkMgr != null) m_TogOffLine.value = PkMgr.OfflineFightFlag != 0;
    }

    private void DoToggleOffLine()
    {
        // Returns when the toggle already matches the manager's flag, so setting the toggle from
        // RefreshOffLineFlag sends no request. Otherwise the new toggle value picks on or off.
        if (!m_TogOffLine || PkMgr == null || (PkMgr.OfflineFightFlag != 0) == m_TogOffLine.value) return;
        if (m_TogOffLine.value) PkMgr.ToggleOffineFightOn();
        else PkMgr.ToggleOffLineFightOff();
    }

    private void DoJoinMatch() { if (PkMgr != null) PkMgr.JoinPkSequence(); }

    private void DoQuitMatch() { if (PkMgr != null) PkMgr.QuitPkSequence(); }

    private void DoRegainEnergy() { if (PkMgr != null) PkMgr.SendGreenDimondRegainEnergy(); }
    #endregion

    #region 寶箱
    /// <summary>
    /// 寶箱狀態: 0 空, 1 可領, 2 可重置
    /// </summary>
    public void SetRewardSprShow(int iIdx, byte byState, ushort wKind)
    {
        if (iIdx < 0 || iIdx >= C_TreasureNum) return;
        // State 0 hides the slot. Any other state picks the sprite name from kind and state; for
        // example, kind 3 and state 2 give "Treasure_3_2".
        g_Func.SetGOActive(m_TreasureSprs[iIdx], byState != 0);
        if (m_TreasureSprs[iIdx] && byState != 0) m_TreasureSprs[iIdx].spriteName = "Treasure_" + wKind + "_" + byState;
    }

    private void DoClickTreasure(int iIdx)
    {
        // One request is sent for every treasure click, carrying only the slot index.
        if (PkMgr != null) PkMgr.SendGetDailyRewardOrResetTreasure((byte)iIdx);
    }

    public void SetTreasureResetTimeLabel()
    {
        if (m_LabResetTime && PkMgr != null) m_LabResetTime.text = PkMgr.m_ResetRewardTimestr;
    }

    /// <summary>
    /// 記下獲得的寶箱種類與等級, 播放時使用
    /// </summary>
    public void SetAndCheckCanShowGetRewardAni(ushort wKind, byte byLevel, byte byIdx)
    {
        m_wRewardKind = wKind;
        m_byRewardLevel = byLevel;
        // The slot is drawn in state 1 right away. An index of 4 or more only records kind and
        // level.
        if (byIdx < C_TreasureNum) SetRewardSprShow(byIdx, 1, wKind);
    }

    public void ShowGetRewardLightAndTreasurePosAni(byte byIdx)
    {
        // Only the light at byIdx is turned on, and an index of 4 or more turns all lights off.
        for (int ii = 0; ii < C_TreasureNum; ii++) g_Func.SetGOActive(m_TreasureLights[ii], ii == byIdx);
        // The message appears once per recorded reward, because the kind is cleared right after.
        if (m_wRewardKind != 0) UIHandle.AC_shortMsgForm.showMsg("获得宝箱 Lv" + m_byRewardLevel, 1.5f);
        m_wRewardKind = 0;
    }

    public void OpenResetTreasuireUI() { g_Func.SetGOActive(m_ResetTreasurePanel, true); }

    public void CloseResetTreasuireUI() { g_Func.SetGOActive(m_ResetTreasurePanel, false); }

    private void DoResetTreasure()
    {
        if (PkMgr != null) PkMgr.SendGetRewardorResetTreasureSpace();
        // The panel closes whether or not a manager is present to receive the request.
        CloseResetTreasuireUI();
    }

    /// <summary>寶箱已滿, 不能排隊; bNoEnergy: 另加體力不足的提示 (CPkManager.JoinPkSequence)</summary>
    public void ShowNoTreasureSpaceUI(bool bNoEnergy)
    {
        g_Func.SetGOActive(m_NoTreasureSpaceObj, true);
        // The energy notice follows bNoEnergy, so it is hidden when energy is enough.
        g_Func.SetGOActive(m_EnergyShortageObj, bNoEnergy);
    }

    public void ShowNoTreasureSpaceUI_II() { g_Func.SetGOActive(m_NoTreasureSpaceObj2, true); }
    #endregion

    #region 今日前十
    public void CleanOldInfos()
    {
        m_Rank10.Clear();
        for (int ii = 0; ii < C_Rank10Num; ii++) g_Func.SetGOActive(m_Rank10Rows[ii], false);
    }

    public void AddPkRank10_OnePlayerInfo(int iIdx, int iID, ushort wWinNum, byte bySex, byte byHeadStyle, int iPall1, int iPall5, byte byLv, string strName)
    {
        RRank10Info rInfo = new RRank10Info();
        rInfo.ID = iID;
        rInfo.WinNum = wWinNum;
        rInfo.Sex = bySex;
        rInfo.HeadStyle = byHeadStyle;
        rInfo.Pall1 = iPall1;
        rInfo.Pall5 = iPall5;
        rInfo.Lv = byLv;
        rInfo.Name = strName;
        // An entry with an already-listed ID replaces it in place. A new ID is dropped once ten
        // are held, so the kept ten depend on arrival order, not wins.
        for (int ii = 0; ii < m_Rank10.Count; ii++)
            if (m_Rank10[ii].ID == iID) { m_Rank10[ii] = rInfo; return; }
        if (m_Rank10.Count < C_Rank10Num) m_Rank10.Add(rInfo);
    }

    /// <summary>
    /// 依勝場由多到少
    /// </summary>
    public void SortToday_10Rank()
    {
        // Sorts by WinNum in descending order. List.Sort is not stable, so ties may come out in
        // either order.
        m_Rank10.Sort((a, b) => b.WinNum.CompareTo(a.WinNum));
    }

    public void ShowTodayRank10_Objs()
    {
        for (int ii = 0; ii < C_Rank10Num; ii++)
        {
            // Rows beyond the entry count are hidden; for example, 6 entries show rows ranked 1..6
            // and hide the last four.
            bool bHave = ii < m_Rank10.Count;
            g_Func.SetGOActive(m_Rank10Rows[ii], bHave);
            if (!bHave) continue;
            SetLab(m_Rank10Rows[ii], "Lab_Rank", (ii + 1).ToString());
            SetLab(m_Rank10Rows[ii], "Lab_Name", m_Rank10[ii].Name);
            SetLab(m_Rank10Rows[ii], "Lab_Lv", m_Rank10[ii].Lv.ToString());
            SetLab(m_Rank10Rows[ii], "Lab_WinNum", m_Rank10[ii].WinNum.ToString());
        }
        Reset_Rank10ObjsPos();
    }

    public void Reset_Rank10ObjsPos() { LayoutRows(m_Rank10Rows); }

    /// <summary>
    /// Opening the top-ten panel only sends a request, and OpenRank10UI is what shows the panel.
    /// </summary>
    private void DoOpenRank10() { if (PkMgr != null) PkMgr.RequireGetReward_Pk_10RankToday(); }

    public void OpenRank10UI()
    {
        g_Func.SetGOActive(m_Rank10Panel, true);
        ShowTodayRank10_Objs();
    }

    public void CloseRank10UI() { g_Func.SetGOActive(m_Rank10Panel, false); }
    #endregion

    #region 總排行
    private static void LayoutRows(GameObject[] aryRows)
    {
        float fY = 0f;
        for (int ii = 0; ii < aryRows.Length; ii++)
        {
            // Hidden rows take no space. Active rows keep their x and are stacked 36 units apart
            // from y 0; for example, active rows 0 and 2 land at 0 and -36.
            if (aryRows[ii] == null || !aryRows[ii].activeSelf) continue;
            aryRows[ii].transform.localPosition = new Vector3(aryRows[ii].transform.localPosition.x, fY, 0f);
            fY -= C_RowHeight;
        }
    }

    private static void HideRows(GameObject[] aryRows)
    {
        for (int ii = 0; ii < aryRows.Length; ii++) g_Func.SetGOActive(aryRows[ii], false);
    }

    private void ShowRankRow(GameObject[] aryRows, int iRank, string strName, string strLv, string strWin, int iPageRows = C_PageRowNum)
    {
        // Rank maps to a row by its position within the page. For example, rank 9 with 4 rows per
        // page goes to row 0, and rank 12 with 5 rows goes to row 1.
        int iRow = (iRank - 1) % iPageRows;
        // Ranks of 0 or less are rejected here before the row index is used.
        if (iRank <= 0 || aryRows[iRow] == null) return;
        g_Func.SetGOActive(aryRows[iRow], true);
        SetLab(aryRows[iRow], "Lab_Rank", iRank.ToString());
        SetLab(aryRows[iRow], "Lab_Name", strName);
        SetLab(aryRows[iRow], "Lab_Lv", strLv);
        SetLab(aryRows[iRow], "Lab_WinNum", strWin);
    }

    public void BeforeSetTop100RankDo() { HideRows(m_RankRows); }

    public void SetAndShowTop100Rank(int iRank, T_OnePkRankStr rInfo)
    {
        // Passing 4 leaves the fifth total-ranking row hidden after BeforeSetTop100RankDo.
        ShowRankRow(m_RankRows, iRank, rInfo.Name, rInfo.Lv.ToString(), rInfo.WinNum.ToString(), 4);   // 總排行每頁 4 名 (CPkManager)
    }

    public void ShowTop10InfoObjsDo()
    {
        ResetRankPos();
        ShowTop100PageNum();
    }

    public void ResetRankPos() { LayoutRows(m_RankRows); }

    public void ShowPageNum(byte byPage)
    {
        m_byPageNum = byPage;
        // Shows the stored zero-based page as one-based; for example, 0 shows "1".
        if (m_LabPageNum) m_LabPageNum.text = (byPage + 1).ToString();
    }

    public void ShowTop100PageNum() { ShowPageNum(m_byPageNum); }

    public void ShowPre4AndNext4Btn()
    {
        g_Func.SetGOActive(m_BtnPre4, true);
        g_Func.SetGOActive(m_BtnNext4, true);
    }

    public void DontShowPre4AndNext4Btn()
    {
        g_Func.SetGOActive(m_BtnPre4, false);
        g_Func.SetGOActive(m_BtnNext4, false);
    }

    private void DoPre4() { if (PkMgr != null) PkMgr.ShowPre4Top100PlayerInfo(); }

    private void DoNext4() { if (PkMgr != null) PkMgr.ShowNext4Top100PlayerInfo(); }

    private void DoShowMe() { if (PkMgr != null) PkMgr.ShowMeAndNearbyRank(); }

    public void ShowMyRank()
    {
        Cplayer cPlayer = WL.InGamePlayer;
        // A total rank of 0 or less shows "-".
        if (m_LabMyRank && cPlayer != null) m_LabMyRank.text = cPlayer.PkRankTotal > 0 ? cPlayer.PkRankTotal.ToString() : "-";
    }

    /// <summary>
    /// 自己的名次與前後名次的玩家
    /// </summary>
    public void RevShowNearBy2Rank(int iMyRank, T_OnePkRankStr rPre, T_OnePkRankStr rMe, T_OnePkRankStr rNext, int iPID1)
    {
        if (m_LabMyRank) m_LabMyRank.text = iMyRank > 0 ? iMyRank.ToString() : "-";
        if (!m_LabNearBy) return;
        string strText = string.Empty;
        if (iPID1 != 0 && !string.IsNullOrEmpty(rPre.Name)) strText += (iMyRank - 1) + " " + rPre.Name + " " + rPre.WinNum + "\n";
        if (!string.IsNullOrEmpty(rMe.Name)) strText += iMyRank + " " + rMe.Name + " " + rMe.WinNum + "\n";
        if (!string.IsNullOrEmpty(rNext.Name)) strText += (iMyRank + 1) + " " + rNext.Name + " " + rNext.WinNum;
        m_LabNearBy.text = strText;
    }
    #endregion

    #region 回顧排行
    /// <summary>
    /// 目前回顧分頁: 1 個人, 其他為組織
    /// </summary>
    public byte GetReviewPageBtnState()
    {
        return m_byReviewPageState;
    }

    public void SetPageBtnState(byte byState)
    {
        // ALLVIS shows both review buttons and the total-ranking paging buttons, but leaves the
        // stored tab unchanged.
        if (byState == (byte)E_PkFormPageBtnState.E_RANK_ALLVIS)
        {
            g_Func.SetGOActive(m_BtnReviewPersonal, true);
            g_Func.SetGOActive(m_BtnReviewOrg, true);
            ShowPre4AndNext4Btn();
            return;
        }
        m_byReviewPageState = byState;
        // The button for the current tab is hidden. Personal hides Btn_Personal and shows Btn_Org,
        // and any other state does the reverse.
        g_Func.SetGOActive(m_BtnReviewPersonal, byState != (byte)E_PkFormPageBtnState.E_RANK_PERSONAL);
        g_Func.SetGOActive(m_BtnReviewOrg, byState == (byte)E_PkFormPageBtnState.E_RANK_PERSONAL);
    }

    public void BeforeSetReviewTop300RankDo() { HideRows(m_ReviewRows); }

    /// <summary>
    /// Personal and organization review share the same five rows, so both preparation calls hide
    /// the same set.
    /// </summary>
    public void BeforeSetReviewOrgTop100RankDo() { HideRows(m_ReviewRows); }

    public void SetAndShowReviewTop300Rank(int iRank, T_OnePkRankStr rInfo)
    {
        ShowRankRow(m_ReviewRows, iRank, rInfo.Name, rInfo.Lv.ToString(), rInfo.WinNum.ToString());
    }

    public void SetAndShowReviewTop100Org(int iRank, T_OrganWin rOrg)
    {
        ShowRankRow(m_ReviewRows, iRank, rOrg.OrgName, rOrg.OrgLv.ToString(), rOrg.OrgWinNum.ToString());
    }

    public void ShowReviewTop300InfoObjsDo()
    {
        ResetReviewRankPos();
    }

    public void ResetReviewRankPos() { LayoutRows(m_ReviewRows); }

    public void ResetReviewTop100OrgPos() { LayoutRows(m_ReviewRows); }

    public void ShowReviewPageNum(byte byPage)
    {
        if (m_LabReviewPageNum) m_LabReviewPageNum.text = (byPage + 1).ToString();
    }

    private void DoReviewPersonal()
    {
        // The stored tab changes before the request is sent, so GetReviewPageBtnState reports the
        // new tab from then on.
        SetPageBtnState((byte)E_PkFormPageBtnState.E_RANK_PERSONAL);
        if (PkMgr != null) PkMgr.RequireReviewPersonal();
    }

    private void DoReviewOrg()
    {
        SetPageBtnState((byte)E_PkFormPageBtnState.E_RANK_ORG);
        if (PkMgr != null) PkMgr.RequireReviewGuild();
    }

    private void DoReviewPre() { if (PkMgr != null) PkMgr.ShowReviewPre5PersonalInfo(); }

    private void DoReviewNext() { if (PkMgr != null) PkMgr.ShowNext5ReviewPersonalInfo(); }
    #endregion
}
