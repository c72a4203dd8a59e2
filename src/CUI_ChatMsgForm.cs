/*
 * Shows the tail of the game manager's shared chat buffer in one label, filtered by the current
 * tab, and keeps private-chat target names for the send form. Update polls the buffer's Count each
 * frame and calls RefreshMsg only when it differs from m_iShowBuffCount. Setting TabKind, turning
 * the box on with SwitchActive, or the -1 value are therefore the ways to force a redraw.
 * OpenSendForm shows the send form and raises m_bFillSendTarget. Update then keeps calling
 * FillSendTarget until the form's input field exists. A static instance points at the live
 * component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Logic;
using Game.Utility;
using Game.Connect;

/// <summary>
/// 聊天框(掛在聊天介面的顯示物件上): 分頁(0 全部, 1 系統, 2 私聊), 私聊對象按鈕, 顯示 CGame.ChatListBuff 的訊息
/// </summary>
public class CUI_ChatMsgForm : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. OnDestroy clears it only if it still points at this component, so destroying
    /// an older copy does not null out a newer one.
    /// </summary>
    public static CUI_ChatMsgForm instance = null;

    private const int C_MaxShowLine = 50;
    private int m_iTabKind = 0;
    private List<string> m_PrivateNames = new List<string>();      // 私聊對象
    private string m_strPrivateTarget = string.Empty;               // 目前私聊對象
    private UILabel m_LabMsg = null;
    private UILabel m_LabTarget = null;
    /// <summary>
    /// A list Count is never negative, so -1 always differs from it and makes the next Update
    /// redraw.
    /// </summary>
    private int m_iShowBuffCount = -1;
    private bool m_bFillSendTarget = false;                         // 傳訊息介面下載中, 之後填入收訊人

    /// <summary>
    /// 目前分頁: 0 全部, 1 系統, 2 私聊
    /// </summary>
    public int TabKind
    {
        get { return m_iTabKind; }
        set
        {
            m_iTabKind = value;
            m_iShowBuffCount = -1;     // 重畫
        }
    }

    void Awake()
    {
        instance = this;
        m_LabMsg = g_Func.GetChildComponent<UILabel>(gameObject, "Lab_Msg");
        m_LabTarget = g_Func.GetChildComponent<UILabel>(gameObject, "Lab_Target");
    }

    void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    void Update()
    {
        // A pending fill from OpenSendForm is retried here each frame until the send form's input
        // exists, and this runs even while the game manager is missing.
        if (m_bFillSendTarget) FillSendTarget();
        if (WL.GameManager == null || m_LabMsg == null) return;
        // Only a change in buffer length triggers a redraw, and the label text is then rebuilt
        // from the whole window of entries.
        if (m_iShowBuffCount == WL.GameManager.ChatListBuff.Count) return;
        m_iShowBuffCount = WL.GameManager.ChatListBuff.Count;
        RefreshMsg();
    }

    /// <summary>
    /// 開關聊天框
    /// </summary>
    public void SwitchActive(bool bActive)
    {
        gameObject.SetActive(bActive);
        if (bActive) m_iShowBuffCount = -1;
    }

    /// <summary>
    /// 加入私聊對象並可選為目前對象
    /// </summary>
    public void OnAddPrivateBtn(string strName, bool bSelect)
    {
        if (string.IsNullOrEmpty(strName)) return;
        if (!m_PrivateNames.Contains(strName)) m_PrivateNames.Add(strName);
        if (!bSelect) return;
        m_strPrivateTarget = strName;
        if (m_LabTarget) m_LabTarget.text = strName;
    }

    /// <summary>
    /// 開傳訊息介面, 收訊人為目前的私聊對象 (介面下載完成後填入)
    /// </summary>
    public void OpenSendForm()
    {
        CUI_BlessBallon cSend = UIHandle.UI_BlessBallon;
        if (cSend == null) return;
        cSend.Appear();
        // The retry flag is raised only when there is a target. With no target, the immediate call
        // below still writes the empty target into the input if the input already exists.
        m_bFillSendTarget = !string.IsNullOrEmpty(m_strPrivateTarget);
        FillSendTarget();
    }

    private void FillSendTarget()
    {
        CUI_BlessBallon cSend = UIHandle.UI_BlessBallon;
        UIInput cInputID = cSend != null && cSend.FShowObj ? g_Func.GetChildComponent<UIInput>(cSend.FShowObj, "Input") : null;
        if (cInputID == null) return;
        cInputID.value = m_strPrivateTarget;
        m_bFillSendTarget = false;
    }

    /// <summary>
    /// 由名稱找私聊對象的角色ID(好友名單, 再找場景上的玩家), 找不到為 0
    /// </summary>
    public int GetPrivateChatID(string strName)
    {
        if (string.IsNullOrEmpty(strName) || WL.GameManager == null || WL.GameManager.FriendManager == null) return 0;
        TOneFriend[] aryFriend = WL.GameManager.FriendManager.FriendList;
        if (aryFriend == null) return 0;
        // Friend entries with ID 0 are skipped, and the first friend whose name matches wins
        // before scene players are searched.
        for (int ii = 0; ii < aryFriend.Length; ii++)
            if (aryFriend[ii].ID != 0 && aryFriend[ii].Name == strName) return aryFriend[ii].ID;
        // 不是好友時找場景上的玩家 (點選玩家的私聊對象)
        if (WL.GameManager.HumManage != null)
            foreach (COtherPlayer cOther in WL.GameManager.HumManage.OtherPlayers.Values)
                if (cOther && cOther.Name == strName) return cOther.ID;
        return 0;
    }

    /// <summary>
    /// 依分頁篩選緩衝中的訊息(每筆: 頻道1字 + 角色ID4字 + 內容)
    /// </summary>
    private void RefreshMsg()
    {
        List<string> tBuff = WL.GameManager.ChatListBuff;
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        // Only the last 50 buffer entries are examined; for example, 120 entries start at index
        // 70. Filtering happens after this window, so a filtered tab can show fewer than 50 lines.
        int iStart = Math.Max(0, tBuff.Count - C_MaxShowLine);
        for (int ii = iStart; ii < tBuff.Count; ii++)
        {
            string strOne = tBuff[ii];
            if (string.IsNullOrEmpty(strOne) || strOne.Length < 5) continue;
            byte byChannel = (byte)strOne[0];
            // Tab 0 keeps every channel. Tab 1 keeps only channel 0 and tab 2 only channel 2,
            // where the channel is the low byte of the first character.
            if (m_iTabKind == 1 && byChannel != 0) continue;
            if (m_iTabKind == 2 && byChannel != 2) continue;
            // 私聊 (頻道 2, 祝福氣球加入) 為 UTF-16 位元組, 其餘為本地編碼 (ChatMsgFormAdd 的 ToLocalStr)
            string strText = strOne.Substring(5);
            sb.Append(byChannel == 2 ? GTransWordsFunc.Unicode_CharToStr(strText) : GTransWordsFunc.ToString(strText)).Append('\n');
        }
        m_LabMsg.text = sb.ToString();
    }
}
