/*
 * Builds the organization window from the organization manager on the game manager. Member rows
 * are cloned from a hidden template and keyed by member-list index; applicant rows are keyed by
 * applicant ID. The window also shows the declaration, chest points, total wins and a search
 * result. OnShowStateChange redraws everything from the manager each time the window becomes
 * visible, including tearing down and rebuilding the applicant rows. Each cloned row is named
 * after its key, and the click handlers recover that key through RowID before calling the manager.
 * Row positions are recomputed by ResetMemberInfoPos and ResetApplyPos after rows change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Type;
using Game.Logic;
using Game.Utility;

/// <summary>
/// 組織介面: 成員清單(等級/連線/累積勝場), 入會申請清單(同意/拒絕), 宣言, 寶箱勝場點數, 搜尋組織結果
/// </summary>
public class CUI_GuildForm : CBaseForm
{
    private const int C_MemberRowNum = 100;
    private const float C_RowHeight = 40f;

    private GameObject m_MemberParent = null;
    private GameObject m_MemberRowSrc = null;
    /// <summary>
    /// Keys are indexes into Se_ArmyMemberList, starting at 1. A row stays in the map when hidden
    /// and is reused if that index gets a member again.
    /// </summary>
    private Dictionary<int, GameObject> m_MemberRows = new Dictionary<int, GameObject>();   // 成員序號 -> 列
    /// <summary>
    /// Filled from each member row's head sprite atlas. Entries are removed per member in DelMember
    /// and all at once in LogoutDo.
    /// </summary>
    private Dictionary<int, UIAtlas> m_CloneAtlas = new Dictionary<int, UIAtlas>();        // 角色ID -> 頭像圖集
    private GameObject m_ApplyParent = null;
    private GameObject m_ApplyRowSrc = null;
    private Dictionary<int, GameObject> m_ApplyRows = new Dictionary<int, GameObject>();    // 申請者ID -> 列
    private UILabel m_LabName, m_LabDeclaration, m_LabChestPoint, m_LabOrgWin, m_LabSearchAns;
    private GameObject m_BtnAgreeAll = null;
    private UIInput m_InputDeclaration = null;

    public override string MyObjName { get { return "Form_Guild"; } }

    private COrganManager OrgMgr
    {
        get { return WL.GameManager != null ? WL.GameManager.OrganManager : null; }
    }

    public override void OnCreateDo()
    {
        if (!m_oShow) return;
        g_Func.UIBtnAddClickMethod(m_oShow, "Btn_Close", this, "Disappear", true, false);
        Transform tf = m_oShow.transform.Find("Panel_Member/Grid");
        m_MemberParent = tf ? tf.gameObject : null;
        tf = m_oShow.transform.Find("Panel_Member/Grid/Member");
        m_MemberRowSrc = tf ? tf.gameObject : null;
        // Templates are hidden so they never show as rows themselves. Each clone made with
        // NGUITools.AddChild is activated individually.
        g_Func.SetGOActive(m_MemberRowSrc, false);
        tf = m_oShow.transform.Find("Panel_Apply/Grid");
        m_ApplyParent = tf ? tf.gameObject : null;
        tf = m_oShow.transform.Find("Panel_Apply/Grid/Apply");
        m_ApplyRowSrc = tf ? tf.gameObject : null;
        g_Func.SetGOActive(m_ApplyRowSrc, false);
        tf = m_oShow.transform.Find("Panel_Apply/Btn_AgreeAll");
        m_BtnAgreeAll = tf ? tf.gameObject : null;
        g_Func.UIBtnAddClickMethod(m_oShow, "Panel_Apply/Btn_AgreeAll", this, "DoAgreeAll", true, false);
        g_Func.UIBtnAddClickMethod(m_oShow, "Panel_Apply/Btn_RefuseAll", this, "DoRefuseAll", true, false);
        m_LabName = g_Func.GetChildComponent<UILabel>(m_oShow, "Lab_Name");
        m_LabDeclaration = g_Func.GetChildComponent<UILabel>(m_oShow, "Lab_Declaration");
        m_LabChestPoint = g_Func.GetChildComponent<UILabel>(m_oShow, "Lab_ChestPoint");
        m_LabOrgWin = g_Func.GetChildComponent<UILabel>(m_oShow, "Lab_OrgWin");
        m_LabSearchAns = g_Func.GetChildComponent<UILabel>(m_oShow, "Panel_Search/Lab_Ans");
        // 管理: 離開組織, 修改宣言, 開除成員 (成員列上的按鈕), 組織寶箱
        g_Func.UIBtnAddClickMethod(m_oShow, "Btn_Leave", this, "DoLeave", true, false);
        g_Func.UIBtnAddClickMethod(m_oShow, "Btn_Declaration", this, "DoDeclaration", true, false);
        g_Func.UIBtnAddClickMethod(m_oShow, "Btn_GuildChest", this, "DoOpenChest", true, false);
        m_InputDeclaration = g_Func.GetChildComponent<UIInput>(m_oShow, "Input_Declaration");
    }

    public override void OnShowStateChange()
    {
        if (!Visible) return;
        if (m_LabName && OrgMgr != null) m_LabName.text = OrgMgr.Name;
        RefreshDeclaration();
        RefreshGuildChestPoint();
        RefreshOrgTotalWinNum();
        SyncAllMember();
        RefreshPlayerAuthority();
        // Applicant rows are destroyed and rebuilt from the manager's dictionary each time the
        // window opens, so applications no longer in the manager do not linger.
        DelAllApplyInfo();
        if (OrgMgr != null)
            foreach (KeyValuePair<int, TNJ_ApplyJoinOrgInfo> kv in OrgMgr.dic_NJ_ApplyJoinOrgInfo) AddApplyInfo(kv.Value);
    }

    #region 成員
    /// <summary>
    /// 依組織管理器重建全部成員列
    /// </summary>
    public void SyncAllMember()
    {
        if (OrgMgr == null) return;
        // Index 0 of the member list is not used, and at most 100 rows are built; for example, a
        // list of length 150 fills indexes 1..100.
        for (int ii = 1; ii < OrgMgr.Se_ArmyMemberList.Length && ii <= C_MemberRowNum; ii++) SetOneMember(ii);
        ResetMemberInfoPos();
    }

    /// <summary>
    /// 顯示一個成員(序號 idx); 已沒有成員則隱藏該列
    /// </summary>
    public void SetOneMember(int idx)
    {
        if (OrgMgr == null || idx <= 0 || idx >= OrgMgr.Se_ArmyMemberList.Length) return;
        TSe_ArmyMember rMem = OrgMgr.Se_ArmyMemberList[idx];
        GameObject oRow;
        m_MemberRows.TryGetValue(idx, out oRow);
        // An ID of 0 marks an empty slot. Its row, if one exists, is hidden and not destroyed.
        if (rMem.ID == 0)
        {
            g_Func.SetGOActive(oRow, false);
            return;
        }
        if (oRow == null)
        {
            if (m_MemberParent == null || m_MemberRowSrc == null) return;
            oRow = NGUITools.AddChild(m_MemberParent, m_MemberRowSrc);
            // The row name is the member index, which RowID parses back when the row's Btn_Expel
            // is clicked.
            oRow.name = idx.ToString();
            m_MemberRows[idx] = oRow;
        }
        g_Func.SetGOActive(oRow, true);
        g_Func.UIBtnAddClickMethod(oRow, "Btn_Expel", this, "DoExpel", true, true);
        UILabel cLab = g_Func.GetChildComponent<UILabel>(oRow, "Lab_Name");
        if (cLab) cLab.text = string.IsNullOrEmpty(rMem.Nickname) ? rMem.Name : rMem.Name + "(" + rMem.Nickname + ")";
        cLab = g_Func.GetChildComponent<UILabel>(oRow, "Lab_Lv");
        if (cLab) cLab.text = rMem.Lv.ToString();
        Transform tfOnline = oRow.transform.Find("Online");
        if (tfOnline) g_Func.SetGOActive(tfOnline.gameObject, rMem.OnState_Kind != 3);   // 3 為離線
        UISprite cHead = g_Func.GetChildComponent<UISprite>(oRow, "Icon_Playerphoto");
        // Recorded only when the sprite has an atlas. It is keyed by member ID rather than index,
        // so GetMemberCloneAtlas looks it up by player.
        if (cHead && cHead.atlas) m_CloneAtlas[rMem.ID] = cHead.atlas;
        RefreshTotalWinNum(rMem.ID);
    }

    /// <summary>
    /// 成員離開(管理器已移除並前移清單): 丟棄其頭像, 收起已空的列
    /// </summary>
    public void DelMember(int iPID)
    {
        m_CloneAtlas.Remove(iPID);
        if (OrgMgr == null) return;
        // The manager has already shifted later members forward, so the emptied slots are at the
        // end. Rows at indexes that still hold a member stay visible with the labels from their
        // last SetOneMember call.
        foreach (KeyValuePair<int, GameObject> kv in m_MemberRows)
            if (kv.Key < OrgMgr.Se_ArmyMemberList.Length && OrgMgr.Se_ArmyMemberList[kv.Key].ID == 0) g_Func.SetGOActive(kv.Value, false);
        ResetMemberInfoPos();
    }

    /// <summary>
    /// 顯示中的成員列依序號由上往下排
    /// </summary>
    public void ResetMemberInfoPos()
    {
        // Dictionary order is not sorted, so keys are sorted to stack rows by member index. Hidden
        // rows take no space; for example, active rows 1 and 3 with row 2 hidden land at y 0 and
        // -40.
        List<int> tKeys = new List<int>(m_MemberRows.Keys);
        tKeys.Sort();
        float fY = 0f;
        for (int ii = 0; ii < tKeys.Count; ii++)
        {
            GameObject oRow = m_MemberRows[tKeys[ii]];
            if (oRow == null || !oRow.activeSelf) continue;
            oRow.transform.localPosition = new Vector3(0f, fY, 0f);
            fY -= C_RowHeight;
        }
    }

    public UIAtlas GetMemberCloneAtlas(int iPID)
    {
        UIAtlas cAtlas;
        return m_CloneAtlas.TryGetValue(iPID, out cAtlas) ? cAtlas : null;
    }

    /// <summary>
    /// 成員的切磋累積勝場
    /// </summary>
    public void RefreshTotalWinNum(int iPID)
    {
        // OrgMgr is non-null only when the game manager is, so the PkManager check after it never
        // reaches through a null game manager.
        if (OrgMgr == null || WL.GameManager.PkManager == null) return;
        foreach (KeyValuePair<int, GameObject> kv in m_MemberRows)
        {
            // Every row whose index currently holds this member ID gets the win count, and rows
            // for other members are left alone.
            if (kv.Value == null || kv.Key >= OrgMgr.Se_ArmyMemberList.Length || OrgMgr.Se_ArmyMemberList[kv.Key].ID != iPID) continue;
            UILabel cLab = g_Func.GetChildComponent<UILabel>(kv.Value, "Lab_WinNum");
            if (cLab) cLab.text = WL.GameManager.PkManager.GetTotalWinNum(iPID).ToString();
        }
    }

    /// <summary>
    /// 自己有審核權限才顯示申請處理
    /// </summary>
    public void RefreshPlayerAuthority()
    {
        bool bCanAgree = false;
        Cplayer cPlayer = WL.InGamePlayer;
        // Permission comes from the player's own member entry. If the player is not in the list,
        // the apply grid and agree-all button stay hidden.
        if (OrgMgr != null && cPlayer != null)
            for (int ii = 1; ii < OrgMgr.Se_ArmyMemberList.Length; ii++)
                if (OrgMgr.Se_ArmyMemberList[ii].ID == cPlayer.ID) bCanAgree = OrgMgr.Se_ArmyMemberList[ii].authority.InviteJoin;
        g_Func.SetGOActive(m_BtnAgreeAll, bCanAgree);
        g_Func.SetGOActive(m_ApplyParent, bCanAgree);
    }
    #endregion

    #region 申請
    public void AddApplyInfo(TNJ_ApplyJoinOrgInfo rInfo)
    {
        if (rInfo.ID == 0 || m_ApplyParent == null || m_ApplyRowSrc == null) return;
        GameObject oRow;
        // A row is created and its buttons bound only the first time an applicant ID is seen. A
        // repeat call just updates the label and reactivates the row.
        if (!m_ApplyRows.TryGetValue(rInfo.ID, out oRow) || oRow == null)
        {
            oRow = NGUITools.AddChild(m_ApplyParent, m_ApplyRowSrc);
            // Named by applicant ID so DoAgree and DoRefuse can read it back through RowID.
            oRow.name = rInfo.ID.ToString();
            m_ApplyRows[rInfo.ID] = oRow;
            g_Func.UIBtnAddClickMethod(oRow, "Btn_Agree", this, "DoAgree", true, true);
            g_Func.UIBtnAddClickMethod(oRow, "Btn_Refuse", this, "DoRefuse", true, true);
        }
        g_Func.SetGOActive(oRow, true);
        UILabel cLab = g_Func.GetChildComponent<UILabel>(oRow, "Lab_Name");
        if (cLab) cLab.text = rInfo.Name + "  Lv" + rInfo.Lv;
        ResetApplyPos();
    }

    public void DelApplyInfo(int iID)
    {
        GameObject oRow;
        if (m_ApplyRows.TryGetValue(iID, out oRow))
        {
            // Applicant rows are destroyed rather than hidden, unlike member rows, and the
            // remaining rows are then restacked.
            g_Func.DestroyAndGC(oRow, false, false, false);
            m_ApplyRows.Remove(iID);
        }
        ResetApplyPos();
    }

    public void DelAllApplyInfo()
    {
        foreach (GameObject oRow in m_ApplyRows.Values) g_Func.DestroyAndGC(oRow, false, false, false);
        m_ApplyRows.Clear();
    }

    private void ResetApplyPos()
    {
        float fY = 0f;
        // Rows are stacked 40 units apart in dictionary enumeration order, not sorted by ID.
        foreach (GameObject oRow in m_ApplyRows.Values)
        {
            if (oRow == null) continue;
            oRow.transform.localPosition = new Vector3(0f, fY, 0f);
            fY -= C_RowHeight;
        }
    }

    private int RowID(GameObject oBtn)
    {
        int iID = 0;
        // Expects the clicked button to be a direct child of the row. A parent name that is not a
        // number yields 0, which every caller here treats as nothing to do.
        if (oBtn != null && oBtn.transform.parent != null) int.TryParse(oBtn.transform.parent.name, out iID);
        return iID;
    }

    private void DoAgree(GameObject oBtn) { if (OrgMgr != null && RowID(oBtn) != 0) OrgMgr.SendAgreeApplyJoinOrg(RowID(oBtn), true); }

    private void DoRefuse(GameObject oBtn) { if (OrgMgr != null && RowID(oBtn) != 0) OrgMgr.SendAgreeApplyJoinOrg(RowID(oBtn), false); }

    private void DoAgreeAll() { if (OrgMgr != null) OrgMgr.SendAgreeAllApplyJoinOrg(true); }

    private void DoRefuseAll() { if (OrgMgr != null) OrgMgr.SendAgreeAllApplyJoinOrg(false); }

    /// <summary>開除該列 (名稱為成員序號) 的成員</summary>
    private void DoExpel(GameObject oBtn)
    {
        int idx = RowID(oBtn);
        // The row name is an index, so the member ID is read from the manager at click time, and
        // an emptied slot sends nothing.
        if (OrgMgr != null && idx > 0 && idx < OrgMgr.Se_ArmyMemberList.Length && OrgMgr.Se_ArmyMemberList[idx].ID != 0) OrgMgr.ExpelMember(OrgMgr.Se_ArmyMemberList[idx].ID);
    }

    private void DoLeave() { if (OrgMgr != null) OrgMgr.LeaveBand(); }

    private void DoDeclaration() { if (OrgMgr != null && m_InputDeclaration) OrgMgr.SendDeclaration(m_InputDeclaration.value); }

    private void DoOpenChest() { if (UIHandle.UI_GuildChest != null) UIHandle.UI_GuildChest.TriggerAppear(); }
    #endregion

    #region 組織資訊
    public void RefreshDeclaration()
    {
        if (m_LabDeclaration && OrgMgr != null) m_LabDeclaration.text = OrgMgr.Declaration;
    }

    public void RefreshGuildChestPoint()
    {
        if (m_LabChestPoint && OrgMgr != null) m_LabChestPoint.text = OrgMgr.OrganBoxWinNum.ToString();
    }

    public void RefreshOrgTotalWinNum()
    {
        if (m_LabOrgWin && OrgMgr != null) m_LabOrgWin.text = OrgMgr.OrgTotalWin.ToString();
    }

    public void ShowSearchOrgAns(TNJ_SuggestOrg rOrg)
    {
        if (!m_LabSearchAns) return;
        m_LabSearchAns.text = rOrg.OrgName + "  Lv" + rOrg.OrgLv + "  " + rOrg.ChiefName + "  " + rOrg.OrgMemberCount + "人  " + rOrg.OrgWinNum + "胜";
    }
    #endregion

    /// <summary>
    /// 換場景: 關閉
    /// </summary>
    public void ChangeSceneDo()
    {
        // Only closes the window. Member and applicant rows persist until LogoutDo or the next
        // redraw.
        Disappear();
    }

    /// <summary>
    /// 登出: 清除所有列
    /// </summary>
    public void LogoutDo()
    {
        Disappear();
        DelAllApplyInfo();
        // Member rows are destroyed here so that the next login rebuilds them from the template.
        foreach (GameObject oRow in m_MemberRows.Values) g_Func.DestroyAndGC(oRow, false, false, false);
        m_MemberRows.Clear();
        m_CloneAtlas.Clear();
    }
}
