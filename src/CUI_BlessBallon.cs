/*
 * Drives a form for sending a short message to a named player. OnCreateDo binds three buttons and
 * two text inputs found under the shown object, Send checks the inputs and sends a packet, and
 * RevCommand handles the server's replies. Send and RevCommand share m_bAlreadySend: Send sets it
 * before sending and reply codes 0 to 4 clear it, so a second send is refused until a reply
 * arrives. Reply code 4 carries a delivered message, which becomes a queued chat line and possibly
 * a notice. Code 5 sets a balloon effect on a player found by ID.
 */
using System.Net.Sockets;
using Game.Type.Role;
using Game.Utility;
using UnityEngine;
using Game.Connect;
using Game.Type;
using static WL;
using Game.Logic;

/// <summary>
/// 祝福气球
/// </summary>
public class CUI_BlessBallon : CBaseForm {
    private UIButton m_Btn_Clear;      //清除聊天讯息
    private UIButton m_Btn_Send;       //送出聊天讯息
    private UIButton m_Btn_Close;      //关闭视窗

    private UIInput m_InputField;      //聊天讯息输入
    private UIInput m_InputID;         //收讯人输入

    /// <summary>
    /// Set by Send just before the packet goes out and cleared by RevCommand reply codes 0 to 4;
    /// while it is true, Send refuses with a notice.
    /// </summary>
    private bool m_bAlreadySend;                    //是否已送出讯息
    /// <summary>
    /// Written as the first byte of the outgoing packet, so the (byte) cast keeps only its low
    /// byte; ClearAndClose resets it to 0.
    /// </summary>
    public int UseGIdx;

    //Constructor
    public CUI_BlessBallon()
    {
    }

    //内建属性:
    //   MyObjName：找寻此视窗的物件名称
    public override string MyObjName {
        get { return "Form_SendMessaging"; }
    }

    /// <summary>
    /// Binds children by name. A missing child or component leaves its field null, which Clear and
    /// Send check before use.
    /// </summary>
    public override void OnCreateDo() {
        if (m_oShow == null) {
            return;
        }

        Transform oLink;

        oLink = m_oShow.transform.FindChild("Btn_spite");
        if (oLink != null) {
            this.m_Btn_Close = oLink.gameObject.GetComponent<UIButton>();
            if (m_Btn_Close != null) {
                EventDelegate.Add(m_Btn_Close.onClick, ClearAndClose);
            }
        }


        oLink = m_oShow.transform.FindChild("Btn_spite2");
        if (oLink != null) {
            this.m_Btn_Send = oLink.gameObject.GetComponent<UIButton>();
            if (m_Btn_Send != null) {
                EventDelegate.Add(m_Btn_Send.onClick, Send);
            }
        }


        oLink = m_oShow.transform.FindChild("Btn_spite3");
        if (oLink != null) {
            this.m_Btn_Clear = oLink.gameObject.GetComponent<UIButton>();
            if (m_Btn_Clear != null) {
                EventDelegate.Add(m_Btn_Clear.onClick, Clear);
            }
        }


        // Input holds the recipient's name and Input2 the message body.
        oLink = m_oShow.transform.FindChild("Input");
        if (oLink != null) {
            m_InputID = oLink.gameObject.GetComponent<UIInput>();
        }


        oLink = m_oShow.transform.FindChild("Input2");
        if (oLink != null) {
            m_InputField = oLink.gameObject.GetComponent<UIInput>();
        }
    }

    /// <summary>
    /// 當視窗顯示狀態切換時, UI Port 會發出通知並請佈局做出相對應的動作
    /// </summary>
    public override void OnShowStateChange() {
    }

    // Use this for initialization
    void Start() {
    }

    # region Temp Function

    //清除聊天讯息
    private void Clear() {
        // Each input is emptied only when it and its label exist, and both value and label text
        // are reset.
        if (m_InputID != null && m_InputID.label != null) {
            m_InputID.value = string.Empty;
            m_InputID.label.text = string.Empty;
        }

        if (m_InputField != null && m_InputField.label != null) {
            m_InputField.value = string.Empty;
            m_InputField.label.text = string.Empty;
        }
    }

    //清除在送出聊天讯息
    private void ClearAndClose() {
        // Clears before hiding, so the form opens empty next time.
        Clear();
        UseGIdx = 0;
        Disappear();
    }

    /// <summary>
    /// 发送讯息
    /// </summary>
    private void Send() {
        //设备对象未设定
        if (m_InputField == null) {
            return;
        }

        //讯点没有输入值
        if (m_InputField.value == string.Empty) {
            // Checks run in a fixed order and stop at the first failure: message present,
            // recipient present, chat form exists, no send pending, name length, recipient online,
            // message length, and wording.
            UIHandle.AC_shortMsgForm.showMsg("請輸入訊息", 1.0f);
            return;
        }

        //设备对象未设定
        if (m_InputID == null) {
            return;
        }

        //收讯人资格没有输入
        if (m_InputID.value == string.Empty) {
            UIHandle.AC_shortMsgForm.showMsg("請先輸入傳訊目標", 1.0f);
            return;
        }

        //找不到聊天框
        if (CUI_ChatMsgForm.instance == null) {
            return;
        }

        //发送冷却中
        if (m_bAlreadySend) {
            UIHandle.AC_shortMsgForm.showMsg("不可连续发送", 1.0f);
            return;
        }

        // Symbols are stripped before measuring. The limit applies to the length of ToBytes'
        // output, not to the character count.
        string cName = NGUIText.StripSymbols(m_InputID.value);
        if (cName.ToBytes().Length > 10) {
            UIHandle.AC_shortMsgForm.showMsg("名字长度过长", 1.0f);
            return;
        }

        // The ID comes from the chat form's private-chat lookup. The local player's own name maps
        // to their own ID, so a player can send to themselves. A result of 0 stops the send.
        int userID = CUI_ChatMsgForm.instance.GetPrivateChatID(cName);
        if (cName == InGamePlayer.Name) {
            userID = InGamePlayer.ID;
        }

        if (userID == 0) {
            UIHandle.AC_shortMsgForm.showMsg("该玩家目前不在线上", 1.0f);
            return;
        }

        //讯息超过范围
        if (m_InputField.value.Length > 20) {
            // The 20 limit is checked on the raw input's character count, before symbols are
            // stripped.
            UIHandle.AC_shortMsgForm.showMsg("訊息文字過長", 1.0f);
            return;
        }

        string cMsg1 = NGUIText.StripSymbols(m_InputField.value);
        if (!gGameRuleFunc.IsValidStr2(cMsg1)) {
            UIHandle.AC_shortMsgForm.showMsg("請勿使用不合法字眼", 1.0f);
            return;
        }

        // Text that passes the word check goes through SubChinaTalkStr and then Unicode_StrToChar
        // before packing; RevCommand applies Unicode_CharToStr to received text.
        cMsg1 = gGameRuleFunc.SubChinaTalkStr(cMsg1);
        cMsg1 = GTransWordsFunc.Unicode_StrToChar(cMsg1);

        // Set before sending, so further clicks are refused until RevCommand clears it.
        m_bAlreadySend = true;

        // Payload: one byte of UseGIdx, the recipient ID from IntToChar, one byte holding the
        // converted message's length, then the message.
        GameManager.FConnect.SedMessage(
            23,
            129,
            CBaseConnect.ByteToChar((byte)this.UseGIdx) +
                        CBaseConnect.IntToChar(userID) +
                        CBaseConnect.ByteToChar((byte)cMsg1.Length) + //讯息长度
                        cMsg1);
    }


    //拆解主讯息,做出分类
    public void RevCommand(string strPacket, ref int iPos) {
        // The first byte selects the reply kind; iPos is advanced by ref, so each later read
        // continues after the previous one.
        byte FuncID = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

        switch (FuncID) {
            //讯息成功送出
            case 0:
                // Each of codes 0 to 4 clears the pending flag so Send works again.
                m_bAlreadySend = false;
                break;
            //传送的字句错误
            case 1:
                UIHandle.AC_shortMsgForm.showMsg("请勿使用不合法的字眼", 1.0f);
                m_bAlreadySend = false;
                break;
            //送出者被封锁
            case 2:
                UIHandle.AC_shortMsgForm.showMsg("您已被列入黑名单不可以使用", 1.0f);
                m_bAlreadySend = false;
                break;
            //收讯者在战斗中
            case 3:
                UIHandle.AC_shortMsgForm.showMsg("对象战斗中不可以使用", 1.0f);
                m_bAlreadySend = false;
                break;
            //送出私讯
            case 4:
                // Reads the sender ID, then the target ID, then the rest of the packet from iPos
                // as the message text.
                int iSendID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
                int iTargetID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
                string cMsg2 = CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eString, ref iPos, strPacket.Length - iPos) as string;
                cMsg2 = GTransWordsFunc.Unicode_CharToStr(cMsg2);

                string cSendName = string.Empty;
                string cTargetName = string.Empty;
                CBasePlayer pPlayer = null;

                //送出者ID跟讯息讯点的ID是同一个,表示这是送出者收到的讯息
                if (iSendID == InGamePlayer.ID) {

                    cSendName = InGamePlayer.Name;
                    //送出ID不等于收讯ID时找寻收讯者硬体物件
                    if (iTargetID != InGamePlayer.ID) {
                        pPlayer = GameManager.HumManage.FindPlayer(iTargetID);
                        if (pPlayer != null) {
                            cTargetName = pPlayer.Name;
                        }
                    } else {
                        cTargetName = cSendName;
                    }

                    // The local player was the sender, so the send is confirmed and the form
                    // closes, which also clears the inputs and UseGIdx.
                    UIHandle.AC_shortMsgForm.showMsg("訊息送出成功", 1.0f);
                    ClearAndClose();
                } else {
                    // If HumManage cannot find a player, that player's name stays an empty string
                    // in the shown line.
                    pPlayer = GameManager.HumManage.FindPlayer(iSendID);
                    if (pPlayer != null) {
                        cSendName = pPlayer.Name;
                    }

                    if (iTargetID != InGamePlayer.ID) {
                        pPlayer = GameManager.HumManage.FindPlayer(iTargetID);
                        if (pPlayer != null) {
                            cTargetName = pPlayer.Name;
                        }
                    } else {
                        cTargetName = InGamePlayer.Name;
                    }
                }

                string cShowMsg = string.Empty;

                //送出ID如果等于收讯ID显示自言自语的讯息
                if (iSendID == iTargetID) {
                    // When sender and target are the same, the line is the sender's name, 说, and
                    // the message. Otherwise it is the sender, 对, the target, 说, and the message.
                    cShowMsg = NGUIText.StripSymbols(cSendName + "说" + cMsg2);
                }
                //否则显示私讯讯息
                else {
                    cShowMsg = NGUIText.StripSymbols(cSendName + "对" + cTargetName + "说" + cMsg2);
                }

                // The display line goes through the same conversion chain as outgoing text. It is
                // then queued with a prefix of ByteToChar(2) and IntToChar(0).
                cShowMsg = gGameRuleFunc.SubChinaTalkStr(cShowMsg);
                cShowMsg = GTransWordsFunc.Unicode_StrToChar(cShowMsg);

                //聊天讯息堆叠
                GameManager.ChatListBuff.Add(CBaseConnect.ByteToChar(2) + CBaseConnect.IntToChar(0) + cShowMsg);

                // A notice shows for self-talk or when another player sent the message. Example:
                // sender 9 to local player 5 shows it. Local 5 to 9 does not, since that case
                // already got the success notice. 7 to 7 shows it.
                if (iSendID == iTargetID || (iSendID != iTargetID && iSendID != InGamePlayer.ID)) {
                    UIHandle.AC_shortMsgForm.showMsg(string.Format("收到來自{0:G}的訊息", cSendName), 1.0f);
                }

                m_bAlreadySend = false;
                break;

            //祝福气球
            case 5:
                // Reads only a target ID and leaves the pending flag unchanged. The balloon is set
                // only when both the player and FireWorksManager exist.
                iTargetID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);

                pPlayer = GameManager.HumManage.FindPlayer(iTargetID);
                if (pPlayer != null && GameManager.FireWorksManager) {
                    GameManager.FireWorksManager.SetBlessBallon(pPlayer);
                }
                break;
        }
    }

    #endregion
}
