/*
 * Opens the chat interface and finds or adds the CUI_ChatMsgForm component on its ChatMsg child,
 * or on the shown object itself. It then wires the chat, player-list and send buttons, with the
 * send button going straight to that component's OpenSendForm.
 */
using System;
using UnityEngine;
using Game.Logic;
using Game.Utility;

/// <summary>
/// 聊天介面: 進入場景後開啟, 顯示物件上掛 CUI_ChatMsgForm 處理訊息; 聊天鈕切換聊天框顯示
/// </summary>
public class CUI_NewChatMsgForm : CBaseForm
{
    private CUI_ChatMsgForm m_cChat = null;

    public override string MyObjName { get { return "Form_NewChatMsg"; } }

    public override void OnCreateDo()
    {
        if (!m_oShow) return;
        Transform tfChat = m_oShow.transform.Find("ChatMsg");
        GameObject oChat = tfChat ? tfChat.gameObject : m_oShow;
        m_cChat = oChat.GetComponent<CUI_ChatMsgForm>();
        // On an active object, AddComponent runs Awake at once, setting the component's static
        // instance and label references.
        if (m_cChat == null) m_cChat = oChat.AddComponent<CUI_ChatMsgForm>();
        g_Func.UIBtnAddClickMethod(m_oShow, "Btn_Chat", this, "SwitchActiveFalse", true, false);
        // 附近玩家清單 (點一列開玩家名片) 與傳訊息給目前的私聊對象
        g_Func.UIBtnAddClickMethod(m_oShow, "Btn_PlayerList", this, "OpenPlayerList", true, false);
        g_Func.UIBtnAddClickMethod(m_oShow, "Btn_SendMsg", m_cChat, "OpenSendForm", true, false);
    }

    public override void OnShowStateChange()
    {
        // Assigning TabKind to itself resets the shown count to -1, so the chat box redraws on its
        // next Update.
        if (Visible && m_cChat) m_cChat.TabKind = m_cChat.TabKind;
    }

    public void OpenPlayerList()
    {
        UIHandle.UI_PlayerListForm.TriggerAppear();
    }

    /// <summary>
    /// 聊天鈕: 切換聊天框(介面未開時先開啟)
    /// </summary>
    public void SwitchActiveFalse()
    {
        // The first press only opens the window. Later presses toggle the chat box, and turning it
        // on forces a redraw through SwitchActive.
        if (!Visible)
        {
            Appear();
            return;
        }
        if (m_cChat) m_cChat.SwitchActive(!m_cChat.gameObject.activeSelf);
    }
}
