/*
 * Handles the client side of wedding and divorce server messages. RevMessage switches on a kind
 * byte and hands the packet string to a form or a private handler. Each handler reads its own
 * fields and advances the shared iPos. OnCreatDo must run before ceremony messages arrive, because
 * it builds the default groom, bride and officiant objects that MarryProcess speaks through.
 * iProcessID1 and iProcessID2 persist between messages and hold the couple of the ceremony last
 * announced, so that repeated start notices for that couple are skipped. The forms it uses are
 * fetched from UIHandle on first use and then cached in fields.
 */
using System.Runtime.InteropServices;
using Game.Connect;
using Game.Data;
using Game.Logic;
using Game.Show.UI;
using Game.Type;
using Game.Type.Role;
using Game.Utility;
using UnityEngine;
using static WL;

/// <summary>
/// Keeps ceremony state between packets: the current groom and bride objects, the officiant NPC and
/// the announced couple's IDs. Handlers depend on that state as well as on the packet they receive.
/// </summary>
public class CWeddingManager : MonoBehaviour
{
    public CWeddingManager()
    {
    }

    /// <summary>
    /// Caches the first non-null talk form from UIHandle. While UIHandle still yields null, every
    /// access asks again.
    /// </summary>
    private TSe_TalkMsgFormPlus MarryTalkForm
    {
        get
        {
            if (se_MarryTalkForm == null)
            {
                se_MarryTalkForm = UIHandle.Se_TalkMsgFormPlus;
            }
            return se_MarryTalkForm;
        }
    }

    /// <summary>
    /// Same lazy caching as MarryTalkForm, for the wedding form. RevMessage closes this form after
    /// wedding and divorce result messages.
    /// </summary>
    private CUI_WeddingForm WeddingForm
    {
        get
        {
            if (m_cWeddingForm == null)
            {
                m_cWeddingForm = UIHandle.UI_WeddingForm;
            }
            return m_cWeddingForm;
        }
    }

    /// <summary>
    /// Lazily cached card form. RevMessage, DivorceShowMsg and LogoutDo all use it.
    /// </summary>
    private CUI_MarryCardForm MarryCardForm
    {
        get
        {
            if (m_cMarryCardForm == null)
            {
                m_cMarryCardForm = UIHandle.UI_MarryCardForm;
            }
            return m_cMarryCardForm;
        }
    }

    /// <summary>
    /// Creates placeholder groom, bride and scratch player objects, so cMHum and cWHum are never
    /// null when MarryProcess builds names from them, even if no player lookup has succeeded yet.
    /// It also fills the officiant NPC from the NPC data entry with ID 14108, and clears the
    /// recorded ceremony couple.
    /// </summary>
    public void OnCreatDo()
    {
        cMHum = ScriptableObject.CreateInstance<CBasePlayer>();
        cWHum = ScriptableObject.CreateInstance<CBasePlayer>();
        cTempHum = ScriptableObject.CreateInstance<CBasePlayer>();
        cGodHum = ScriptableObject.CreateInstance<TMapNpc>();
        cGodHum.ID = 14108;
        cGodHum.ModelingID = 0;
        cGodHum.Sex = 0;
        cGodHum.Name = DataMgrs.NpcData.GetName(14108);
        cGodHum.Hum_Kind = E_HumKind.MapNpc;
        // Keeps only the remainder of the body picture number after division by 1000 before
        // narrowing it to a byte. For example, 2045 gives a body style of 45.
        cGodHum.BodyStyle = (byte) (DataMgrs.NpcData.GetBodyPicNum(14108)%0x3e8);
        cGodHum.HeadPicNum = DataMgrs.NpcData.GetFacePicNum(14108);
        iProcessID1 = 0;
        iProcessID2 = 0;
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    /// <summary>
    /// iPos is passed by reference, so every handler continues from where the caller stopped and
    /// leaves the position past what it consumed. A kind not listed here reads nothing and leaves
    /// iPos unchanged.
    /// </summary>
    public void RevMessage(byte byKind, string strPacket, ref int iPos)
    {
        switch (byKind)
        {
            case 1:
                WeddingForm.SetMarryHum(strPacket, ref iPos);
                break;

            case 2:
                SubForm_AccMsg(strPacket, ref iPos);
                break;

            case 3:
                MarryCardForm.GetMsg(strPacket, ref iPos);
                break;

            case 6:
                MarryCardForm.SetLineType(strPacket, ref iPos);
                break;

            case 9:
                MarryCardForm.SetMarryID(strPacket, ref iPos);
                break;

            case 11:
                SubForm_NoMsg(strPacket, ref iPos);
                break;

            case 12:
                SetActPose(strPacket, ref iPos);
                break;

            case 13:
                SetSitFurPos(strPacket, ref iPos);
                break;

            case 14:
                DoMarryFur(strPacket, ref iPos);
                break;

            case 15:
                UnMarryFur(strPacket, ref iPos);
                break;

            case 20:
                MarryShowMsg(strPacket, ref iPos);
                // The wedding form is closed after the result message has been handled, whatever
                // the result code was.
                WeddingForm.Disappear();
                break;

            case 21:
                MarryProcess(strPacket, ref iPos);
                break;

            case 22:
                // Kind 22 carries a single bool that sets the local player's bridal flag directly.
                InGamePlayer.bIsBridal = CBaseConnect.PacketReadOne<bool>(strPacket, ref iPos, 0);
                break;

            case 23:
                WeddingForm.SetDivorceHum(strPacket, ref iPos);
                break;

            case 24:
                DivorceShowMsg(strPacket, ref iPos);
                WeddingForm.Disappear();
                break;

            case 25:
                MarryCardForm.GetMsg(strPacket, ref iPos);
                break;

            case 26:
                // Kinds 26 to 29 carry no payload and only show a fixed notice. Kind 29 is also
                // written to chat.
                UIHandle.AC_shortMsgForm.showMsg("此场景不可组队", 2f);
                break;

            case 27:
                UIHandle.AC_shortMsgForm.showMsg("只能屋主及屋主配偶才可进入", 2f);
                break;

            case 28:
                UIHandle.AC_shortMsgForm.showMsg("此场景不可丢弃", 2f);
                break;

            case 0x1d:
                UIHandle.AC_shortMsgForm.showMsg("家俱数已满请预留空间以利维护后补发", 2f);
                UIHandle.ChatMsgFormAdd(10, "家俱数已满请预留空间以利维护后补发", 0);
                break;

            case 30:
                // Kind 30 is the remote-player version of kind 22: it applies the bridal flag to
                // another player by ID.
                SetOtherPlayerBridal(strPacket, ref iPos);
                break;
        }
    }

    /// <summary>
    /// Works in two passes. The first pass decodes optional player IDs, choosing the layout by the
    /// total packet length. The second pass shows the message for the code, and some codes read
    /// further fields. Locals that a code does not fill keep their empty or zero defaults, so a
    /// message may be shown with an empty name.
    /// </summary>
    private void MarryShowMsg(string strPacket, ref int iPos)
    {
        var byCode = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        // This is the length of the whole packet string, not the bytes still unread. The length
        // checks below therefore test the full packet size.
        var length = strPacket.Length;
        var iPlayerID1 = 0;
        var iPlayerID2 = 0;
        var strName1 = string.Empty;
        var strName2 = string.Empty;
        CBasePlayer player = null;
        byte bySex = 0;
        var strDeadline = string.Empty;
        var strPlace = string.Empty;
        var strItemName = string.Empty;
        byte byStrLen = 0;

        switch (byCode)
        {
            case 1:
            case 6:
            case 13:
            case 20:
            case 0x18:
            case 0x1b:
            case 0x20:
                // Only these codes, and only at a total length of 6, carry one player ID. A remote
                // ID sets strName1 to "对方" as a prefix. The local ID leaves strName1 empty, so the message
                // reads as addressed to the player. bySex takes that player's sex, and stays 0 when
                // a remote player is not found.
                if ((length == 6))
                {
                    iPlayerID1 = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
                    if ((iPlayerID1 != InGamePlayer.ID))
                    {
                        strName1 = "对方";
                        player = GameManager.HumManage.FindPlayer(iPlayerID1);
                        if (player != null)
                        {
                            bySex = player.Sex;
                        }
                    }
                    else
                    {
                        bySex = InGamePlayer.Sex;
                    }
                }
                break;
        }

        // At a total length of 10, two player IDs follow whatever the code is. They are resolved
        // to names in strName1 and strName2. A player who is not loaded leaves the name empty.
        if ((length == 10))
        {
            iPlayerID1 = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
            if ((iPlayerID1 != InGamePlayer.ID))
            {
                player = GameManager.HumManage.FindPlayer(iPlayerID1);
                if (player != null)
                {
                    strName1 = player.Name;
                }
            }else
            {
                strName1 = InGamePlayer.Name;
            }

            iPlayerID2 = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
            if ((iPlayerID2 != InGamePlayer.ID))
            {
                player = GameManager.HumManage.FindPlayer(iPlayerID2);
                if (player != null)
                {
                    strName2 = player.Name;
                }
            }else
            {
                strName2 = InGamePlayer.Name;
            }
        }

        // Second pass. Codes without a case show nothing, but the IDs read above have already
        // moved iPos.
        switch (byCode)
        {
            case 1:
                UIHandle.AC_shortMsgForm.showMsg(strName1 + "结婚申请等级必须30级以上", 2f);
                break;

            case 2:
                UIHandle.AC_shortMsgForm.showMsg("申请必须为未婚", 2f);
                break;

            case 3:
                UIHandle.AC_shortMsgForm.showMsg("已经申请过结婚", 2f);
                break;

            case 4:
                UIHandle.AC_shortMsgForm.showMsg("申请空间已满,请等候", 2f);
                break;

            case 5:
                UIHandle.AC_shortMsgForm.showMsg(strName1 + "取消结婚申请", 2f);
                break;

            case 6:
                UIHandle.AC_shortMsgForm.showMsg(strName1 + "身上金额不足", 2f);
                break;

            case 7:
                // The server sends the new gold total, and it replaces the local value instead of
                // being subtracted from it. The fee shown in the text is a fixed figure.
                InGamePlayer.Gold = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
                UIHandle.AC_shortMsgForm.showMsg("扣除结婚申请费用60000", 2f);
                UIHandle.ChatMsgFormAdd(10, "扣除结婚申请费用60000", 0);
                break;

            case 8:
                // A length byte gives the byte count of the deadline text that follows. The text
                // is appended to the chat line.
                byStrLen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                var aryDeadline = CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, byStrLen);
                strDeadline = GTransWordsFunc.GetString(aryDeadline, true);
                UIHandle.AC_shortMsgForm.showMsg("申请成功", 2f);
                UIHandle.ChatMsgFormAdd(10, "申请成功" + strDeadline + "之前未完成结婚则取消申请", 0);
                break;

            case 9:
                UIHandle.AC_shortMsgForm.showMsg("结婚申请人不可为同性别", 2f);
                break;

            case 10:
                UIHandle.AC_shortMsgForm.showMsg(strName1 + "结婚申请等级必须30级以上", 2f);
                break;

            case 11:
                // Ends the ceremony only while a couple is recorded and then clears it. A second
                // end notice arrives with the IDs at 0, so it shows nothing.
                if (((iProcessID1 == 0) || (iProcessID2 == 0)))
                {
                    break;
                }
                iProcessID1 = 0;
                iProcessID2 = 0;
                UIHandle.AC_shortMsgForm.showMsg("婚礼已经结束了", 2f);
                UIHandle.ChatMsgFormAdd(10, "婚礼已经结束了", 0);
                break;

            case 12:
                UIHandle.AC_shortMsgForm.showMsg("已经过申请结婚了", 2f);
                break;

            case 13:
                UIHandle.AC_shortMsgForm.showMsg(strName1 + "需要配带新郎必需的装备", 2f);
                break;

            case 14:
                UIHandle.AC_shortMsgForm.showMsg("配偶不在线上未满30天，则需配偶同意才可以进行离婚", 2f);
                break;

            case 15:
                UIHandle.AC_shortMsgForm.showMsg("无申请结婚，不可以进行婚礼", 2f);
                break;

            case 0x10:
                UIHandle.AC_shortMsgForm.showMsg("队员不是该申请结婚对象", 2f);
                break;

            case 0x11:
                UIHandle.AC_shortMsgForm.showMsg("婚礼中不可更换装备", 2f);
                break;

            case 0x12:
                UIHandle.AC_shortMsgForm.showMsg("太久无回应，取消结婚申请", 2f);
                break;

            case 0x13:
                // Skips the announcement when a couple is recorded and either ID in this packet
                // matches either recorded partner. For example, with 100 and 200 recorded, a
                // packet carrying 200 and 300 matches iProcessID2 and is dropped. If either
                // recorded ID is 0, the check is bypassed.
                if (((iProcessID1 != 0) && (iProcessID2 != 0)))
                {
                    if (((iProcessID1 == iPlayerID1) || (iProcessID1 == iPlayerID2)))
                    {
                        break;
                    }
                    if (((iProcessID2 == iPlayerID1) || (iProcessID2 == iPlayerID2)))
                    {
                        break;
                    }
                }
                // The place name takes length minus 8 bytes from the current position. For
                // example, a 30-long packet string gives a 22-byte place name.
                var aryPlace = CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, length - 8);
                strPlace = GTransWordsFunc.GetString(aryPlace, true);
                // Recording the pair here makes later start notices for the same couple hit the
                // check above.
                iProcessID1 = iPlayerID1;
                iProcessID2 = iPlayerID2;
                UIHandle.AC_shortMsgForm.showMsg(strName1 + "与" + strName2 + "在" + strPlace + "的结婚典礼开始罗，请朋友们前去祝贺", 2f);
                UIHandle.ChatMsgFormAdd(10, strName1 + "与" + strName2 + "在" + strPlace + "的结婚典礼开始罗，请朋友们前去祝贺", 0);
                break;

            case 0x14:
                UIHandle.AC_shortMsgForm.showMsg(strName1 + "需要配带新娘必需的装备", 2f);
                break;

            case 0x15:
                SetMusic(strPacket, ref iPos);
                break;

            case 0x16:
                SetRibbon(strPacket, ref iPos);
                break;

            case 0x17:
                // Only the local player's equipment is changed. A packet for another ID stops
                // after reading the ID, and the equipment bytes stay unread.
                iPlayerID1 = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
                if ((iPlayerID1 != InGamePlayer.ID))
                {
                    break;
                }
                var equip = new rEquipBuf();
                // The raw equipment record is exactly the marshalled size of rEquipBuf. It is
                // copied byte for byte into the struct.
                var iEquipSize = Marshal.SizeOf(typeof(rEquipBuf));
                var aryEquip =
                    (byte[])
                        CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, iEquipSize);
                equip = g_Func.ByteAryToStruct<rEquipBuf>(aryEquip, 0);
                // A record with ID 0 is ignored. Otherwise it is placed in equipment slot 6 of the
                // local player.
                if (equip.ID != 0)
                {
                    InGamePlayer.SetEquip(6, equip, true);
                }
                break;

            case 0x18:
                UIHandle.AC_shortMsgForm.showMsg(strName1 + "离婚未满七天，不可执行结婚申请动作", 2f);
                break;

            case 0x19:
                UIHandle.AC_shortMsgForm.showMsg("婚礼进行中请稍后", 2f);
                break;

            case 0x1a:
                UIHandle.AC_shortMsgForm.showMsg("必须要有申请结婚的队员", 2f);
                break;

            case 0x1b:
                // Sex 1 shows the item name for 0x642a, and any other sex shows 0x6429. bySex is
                // set only by the first switch, for a 6-long packet.
                if ((bySex == 1))
                {
                    strItemName = DataMgrs.ItemData.GetName(0x642a);
                }
                else
                {
                    strItemName = DataMgrs.ItemData.GetName(0x6429);
                }
                UIHandle.AC_shortMsgForm.showMsg(strName1 + "身上无[FF0000]" + strItemName, 2f);
                break;

            case 0x1c:
                // Like code 7, the server's gold total replaces the local value, and the fee in
                // the text is fixed.
                InGamePlayer.Gold = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
                UIHandle.AC_shortMsgForm.showMsg("扣除离婚申请费用200000", 2f);
                UIHandle.ChatMsgFormAdd(10, "扣除离婚申请费用200000", 0);
                break;

            case 0x1d:
                // Applies the same duplicate-couple check as code 0x13. Unlike that code, the
                // announcement goes only to chat, with no short message.
                if (((iProcessID1 != 0) && (iProcessID2 != 0)))
                {
                    if (((iProcessID1 == iPlayerID1) || (iProcessID1 == iPlayerID2)))
                    {
                        break;
                    }
                    if (((iProcessID2 == iPlayerID1) || (iProcessID2 == iPlayerID2)))
                    {
                        break;
                    }
                }
                // Layout: a length byte followed by the first name, a length byte followed by the
                // second name, then the place name in all the bytes left. strName1 and strName2 are
                // overwritten with these names, replacing any lookups done above.
                byStrLen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                var aryName1 = CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, byStrLen);
                strName1 = GTransWordsFunc.GetString(aryName1, true);
                byStrLen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                var aryName2 = CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, byStrLen);
                strName2 = GTransWordsFunc.GetString(aryName2, true);
                // The place name takes length minus iPos bytes, which is all that is left after
                // the two length-prefixed names.
                var aryPlaceAfterNames = CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, length - iPos);
                strPlace = GTransWordsFunc.GetString(aryPlaceAfterNames, true);
                iProcessID1 = iPlayerID1;
                iProcessID2 = iPlayerID2;
                UIHandle.ChatMsgFormAdd(10, strName1 + "与" + strName2 + "在" + strPlace + "的结婚典礼开始罗，请朋友们前去祝贺", 0);
                break;

            case 30:
                UIHandle.AC_shortMsgForm.showMsg("结婚申请因超过三天未完全结婚而取消结婚申请", 2f);
                UIHandle.ChatMsgFormAdd(10, "结婚申请因超过三天未完全结婚而取消结婚申请", 0);
                break;

            case 0x1f:
                UIHandle.AC_shortMsgForm.showMsg(strName1 + "需与配偶在同一个分流才可进行离婚", 2f);
                break;

            case 0x20:
                UIHandle.AC_shortMsgForm.showMsg(strName1 + "变身状态不可申请", 2f);
                break;
        }
    }

    /// <summary>
    /// Reads one result code. Most codes only show a notice. Code 9 also changes state: it closes
    /// the card form, may update the friend list, and clears the spouse ID.
    /// </summary>
    private void DivorceShowMsg(string strPacket, ref int iPos)
    {
        var byCode = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        var length = strPacket.Length;
        var str = string.Empty;
        switch (byCode)
        {
            case 1:
                UIHandle.AC_shortMsgForm.showMsg("离婚空间已满", 2f);
                break;

            case 2:
                UIHandle.AC_shortMsgForm.showMsg("离婚成功", 2f);
                UIHandle.ChatMsgFormAdd(10, "离婚成功", 0);
                break;

            case 3:
                UIHandle.AC_shortMsgForm.showMsg("另一方已强制离婚", 2f);
                break;

            case 4:
                UIHandle.AC_shortMsgForm.showMsg("配偶不在线上未满30天，则需配偶同意才可以进行离婚", 2f);
                break;

            case 5:
                UIHandle.AC_shortMsgForm.showMsg("取消离婚申请", 2f);
                break;

            case 6:
                UIHandle.AC_shortMsgForm.showMsg("太久无回应，取消离婚申请", 2f);
                break;

            case 7:
                UIHandle.AC_shortMsgForm.showMsg("没有配偶不可申请离婚", 2f);
                break;

            case 8:
                UIHandle.AC_shortMsgForm.showMsg("配偶已经强制离婚", 2f);
                UIHandle.ChatMsgFormAdd(10, "配偶已经强制离婚", 0);
                break;

            case 9:
                if (MarryCardForm.isActiveAndEnabled)
                {
                    MarryCardForm.Disappear();
                }
                // GameManager and FriendManager are checked for null before the entry at index 1
                // of FriendList is compared with the spouse ID. A match calls
                // CheckDeletMarryNotFriend with that ID.
                if (((GameManager != null) && (GameManager.FriendManager != null)) &&
                    (GameManager.FriendManager.FriendList[1].ID == InGamePlayer.MarryId))
                {
                    GameManager.FriendManager.CheckDeletMarryNotFriend(InGamePlayer.MarryId);
                }
                // The spouse ID is cleared only after the friend check, because that check
                // compares against it.
                InGamePlayer.MarryId = 0;
                break;
        }
    }

    public void AfterDownloadDo()
    {
    }

    /// <summary>
    /// Drives the scripted ceremony one step per packet. When the packet string is longer than 2,
    /// the first ID sets the groom and the second sets the bride. The local player's ID maps to
    /// InGamePlayer, and other IDs are looked up. A lookup that fails keeps the previous object,
    /// whether from an earlier ceremony or the OnCreatDo placeholder.
    /// </summary>
    private void MarryProcess(string strPacket, ref int iPos)
    {
        var byStep = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        var iPlayerID = 0;
        var length = strPacket.Length;
        if (2 < length)
        {
            iPlayerID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
            if (iPlayerID == InGamePlayer.ID)
            {
                cMHum = InGamePlayer;
                cMHum.Hum_Kind = E_HumKind.Players;
            }
            else
            {
                // cTempHum is scratch space for the lookup. It may become null here, while cMHum
                // keeps its old value.
                cTempHum = GameManager.HumManage.FindPlayer(iPlayerID);
                if (cTempHum != null)
                {
                    cMHum = cTempHum;
                    cMHum.Hum_Kind = E_HumKind.Players;
                }
            }
            iPlayerID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
            if (iPlayerID == InGamePlayer.ID)
            {
                cWHum = InGamePlayer;
                cWHum.Hum_Kind = E_HumKind.Players;
            }
            else
            {
                cTempHum = GameManager.HumManage.FindPlayer(iPlayerID);
                if (cTempHum != null)
                {
                    cWHum = cTempHum;
                    cWHum.Hum_Kind = E_HumKind.Players;
                }
            }
        }
        // Steps 0 to 13 turn both figures to direction 15. Because this is an else-if, step 13
        // takes only the first branch. Steps 14 to 21 turn the groom to 9 and the bride to 13.
        // Later steps leave facing unchanged. Each role is null-checked through its Unity object
        // test.
        if (((byStep >= 0) && (byStep <= 13)))
        {
            if (((cMHum != null) && cMHum.Role))
            {
                cMHum.Role.Direction = 15;
            }
            if (((cWHum != null) && cWHum.Role))
            {
                cWHum.Role.Direction = 15;
            }
        }
        else if (((byStep >= 13) && (byStep <= 0x15)))
        {
            if (((cMHum != null) && cMHum.Role))
            {
                cMHum.Role.Direction = 9;
            }
            if (((cWHum != null) && cWHum.Role))
            {
                cWHum.Role.Direction = 13;
            }
        }
        // Each step shows one line, with a display time in seconds and a speaker: the officiant,
        // the groom or the bride. Steps 13, 20 and 22 only apply the facing set above. Step 0x17
        // is written to chat instead, and step 0x63 is the interruption notice.
        switch (byStep)
        {
            case 1:
                // Names come from whichever objects were last assigned, so a groom or bride who
                // was never found appears under the placeholder's name.
                MarryTalkForm.showMsg(cMHum.Name + "、" + cWHum.Name + "今天你们到神圣的教堂里来，在亲友以及全体来宾面前，将结为夫妻。", 3.5f, cGodHum, true);
                break;

            case 2:
                MarryTalkForm.showMsg("婚姻是天神制定的，这说明夫妇的爱情是神圣的，婚姻的责任是重大的。", 2f, cGodHum, true);
                break;

            case 3:
                MarryTalkForm.showMsg("婚姻也是天作之合，因此夫妇二人必须白首偕老。", 2f, cGodHum, true);
                break;

            case 4:
                MarryTalkForm.showMsg("现在我以天神的名义，请你们郑重表明自己的意愿。", 3.5f, cGodHum, true);
                break;

            case 5:
                MarryTalkForm.showMsg(cMHum.Name + "先生，你是自愿来此结婚的吗？", 2f, cGodHum, true);
                break;

            case 6:
                MarryTalkForm.showMsg("是的", 2f, cMHum, true);
                break;

            case 7:
                MarryTalkForm.showMsg(cWHum.Name + "小姐，你是自愿来此结婚的吗？", 2f, cGodHum, true);
                break;

            case 8:
                MarryTalkForm.showMsg("是的", 2f, cWHum, true);
                break;

            case 9:
                MarryTalkForm.showMsg("你们两位既然选择了婚姻生活，也愿意永远互爱互敬吗？", 3.5f, cGodHum, true);
                break;

            case 10:
                MarryTalkForm.showMsg("我愿意", 2f, cMHum, true);
                break;

            case 11:
                MarryTalkForm.showMsg("我愿意", 2f, cWHum, true);
                break;

            case 12:
                MarryTalkForm.showMsg("你们两位既然决定结为夫妇，就请你们握手，在天神与亲友们的面前宣誓。", 3.5f, cGodHum, true);
                break;

            case 13:
                break;

            case 14:
                MarryTalkForm.showMsg("我满怀着爱和喜悦给予你这只戒指。我选择你作为我的妻子。", 3f, cMHum, true);
                break;

            case 15:
                MarryTalkForm.showMsg("我两互相扶持，从今天开始，无论是好，是坏，是富，是贫，疾病中或健康时，都相爱相依。", 3f, cMHum, true);
                break;

            case 0x10:
                MarryTalkForm.showMsg("我满怀着爱和喜悦给予你这只戒指。我选择你作为我的丈夫。", 3f, cWHum, true);
                break;

            case 0x11:
                MarryTalkForm.showMsg("我两互相扶持，从今天开始，无论是好，是坏，是富，是贫，疾病中或健康时，都相爱相依。", 3f, cWHum, true);
                break;

            case 0x12:
                MarryTalkForm.showMsg("这是天作之合，慈爱的天神将降福你们白首偕老。", 2f, cGodHum, true);
                break;

            case 0x13:
                MarryTalkForm.showMsg(cMHum.Name + "，你现在可以亲吻新娘了。", 2f, cGodHum, true);
                break;

            case 20:
                break;

            case 0x15:
                MarryTalkForm.showMsg("婚礼完成了!我现在正式宣布，" + cMHum.Name + "与" + cWHum.Name + "结为夫妻！", 2f, cGodHum, true);
                break;

            case 0x16:
                break;

            case 0x17:
                UIHandle.ChatMsgFormAdd(10, "恭喜" + cMHum.Name + "与" + cWHum.Name + "结为夫妻！", 0);
                break;

            case 0x18:
                MarryTalkForm.showMsg("清理结婚场地2分钟", 2f, cGodHum, true);
                break;

            case 0x19:
                MarryTalkForm.showMsg("现在可以申请场地", 2f, cGodHum, true);
                break;

            case 0x63:
                MarryTalkForm.showMsg("婚礼强迫中断", 2f, cGodHum, true);
                break;
        }
    }

    /// <summary>
    /// A true flag selects one background track name and false selects the other. The chosen name
    /// is passed to PlayBGM.
    /// </summary>
    private void SetMusic(string strPacket, ref int iPos)
    {
        var flag = CBaseConnect.PacketReadOne<bool>(strPacket, ref iPos, 0);
        string strBgmName;
        if (flag)
        {
            strBgmName = "BGM0041";
        }
        else
        {
            strBgmName = "BGM0037";
        }
        PlayBGM(strBgmName);
    }

    /// <summary>
    /// Stores the ribbon flag on the local player, then starts or stops scene effect 7 so the
    /// effect matches the flag.
    /// </summary>
    private void SetRibbon(string strPacket, ref int iPos)
    {
        var bRibbon = CBaseConnect.PacketReadOne<bool>(strPacket, ref iPos, 0);
        InGamePlayer.bIsRibbon = bRibbon;
        if (bRibbon)
        {
            InGamePlayer.SetSceneEffect(7);
        }
        else
        {
            InGamePlayer.StopSceneEffect(7);
        }
    }

    /// <summary>
    /// If the player is not found, it returns before reading the bool, so iPos stops just after the
    /// ID. When the flag is set and the player shares the local scene, all other players are
    /// re-added to the scene.
    /// </summary>
    private void SetOtherPlayerBridal(string strPacket, ref int iPos)
    {
        var iPlayerID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
        var player = GameManager.HumManage.FindPlayer(iPlayerID);
        if (player == null)
        {
            return;
        }
        var bBridal = CBaseConnect.PacketReadOne<bool>(strPacket, ref iPos, 0);
        player.bIsBridal = bBridal;
        if (bBridal && (InGamePlayer.SceneNum == player.SceneNum))
        {
            GameManager.HumManage.AddOtherPlayersAllToScene();
        }
    }

    /// <summary>
    /// All four fields are read before the ID is checked, so iPos moves past them in every case.
    /// The scene number is kept in wSceneNum. The destination and the map position are both set to
    /// the same point. An ID that is neither local nor in OtherPlayers is ignored.
    /// </summary>
    private void SetSitFurPos(string strPacket, ref int iPos)
    {
        var iPlayerID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
        wSceneNum = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
        var wX = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
        var wY = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
        if (iPlayerID == InGamePlayer.ID)
        {
            InGamePlayer.DestX = wX;
            InGamePlayer.DestY = wY;
            InGamePlayer.SetMapXY(wX, wY, false);
        }
        else
        {
            COtherPlayer player = null;
            if (GameManager.HumManage.OtherPlayers.ContainsKey(iPlayerID))
            {
                player = GameManager.HumManage.OtherPlayers[iPlayerID];
                player.DestX = wX;
                player.DestY = wY;
                player.SetMapXY(wX, wY, false);
            }
        }
    }

    /// <summary>
    /// The pose byte is cast to E_Pose as it stands and applied to the local player's role.
    /// </summary>
    private void SetActPose(string strPacket, ref int iPos)
    {
        var byPose = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        InGamePlayer.Role.SetPose((E_Pose) byPose);
    }

    /// <summary>
    /// Shows an acceptance notice with the player's name. If the player is not loaded, nothing is
    /// shown.
    /// </summary>
    private void SubForm_AccMsg(string strPacket, ref int iPos)
    {
        var iPlayerID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
        var player = GameManager.HumManage.FindPlayer(iPlayerID);
        if (player != null)
        {
            UIHandle.AC_shortMsgForm.showMsg(player.Name + "愿意跟你结婚", 2f);
        }
    }

    /// <summary>
    /// Shows a refusal notice in the same way as SubForm_AccMsg, and shows nothing for a player who
    /// is not loaded.
    /// </summary>
    private void SubForm_NoMsg(string strPacket, ref int iPos)
    {
        var iPlayerID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
        var player = GameManager.HumManage.FindPlayer(iPlayerID);
        if (player != null)
        {
            UIHandle.AC_shortMsgForm.showMsg(player.Name + "拒绝跟你结婚", 2f);
        }
    }

    /// <summary>
    /// Turns DoLoveBath on for the local player, or for another player found in OtherPlayers.
    /// Unknown IDs are ignored.
    /// </summary>
    private void DoMarryFur(string strPacket, ref int iPos)
    {
        var iPlayerID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
        if (iPlayerID == InGamePlayer.ID)
        {
            InGamePlayer.DoLoveBath = true;
        }
        else
        {
            COtherPlayer player = null;
            if (GameManager.HumManage.OtherPlayers.ContainsKey(iPlayerID))
            {
                player = GameManager.HumManage.OtherPlayers[iPlayerID];
                player.DoLoveBath = true;
            }
        }
    }

    /// <summary>
    /// Turns DoLoveBath off for the same targets as DoMarryFur.
    /// </summary>
    private void UnMarryFur(string strPacket, ref int iPos)
    {
        var iPlayerID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
        if (iPlayerID == InGamePlayer.ID)
        {
            InGamePlayer.DoLoveBath = false;
        }
        else
        {
            COtherPlayer player = null;
            if (GameManager.HumManage.OtherPlayers.ContainsKey(iPlayerID))
            {
                player = GameManager.HumManage.OtherPlayers[iPlayerID];
                player.DoLoveBath = false;
            }
        }
    }

    /// <summary>
    /// Sends message 0x2d, sub-kind 4, with an empty body, and only while the local player has a
    /// nonzero spouse ID.
    /// </summary>
    public void SedMarryFresh()
    {
        if (InGamePlayer.MarryId != 0)
        {
            GameManager.FConnect.SedMessage(0x2d, 4, string.Empty);
        }
    }

    /// <summary>
    /// Drops the card form's stored friend info on logout.
    /// </summary>
    public void LogoutDo()
    {
        MarryCardForm.cMarryInfoForFriendUI = null;
    }

    /// <summary>
    /// Officiant NPC used as the speaker for most ceremony lines. OnCreatDo fills it.
    /// </summary>
    private TMapNpc cGodHum;
    /// <summary>
    /// Groom and bride objects for the ceremony text. MarryProcess reassigns them from packet IDs.
    /// </summary>
    private CBasePlayer cMHum;
    private CBasePlayer cWHum;
    private CBasePlayer cTempHum;
    private TSe_TalkMsgFormPlus se_MarryTalkForm;
    private string strSceneStr = string.Empty;
    /// <summary>
    /// IDs of the couple whose ceremony was last announced. 0 means none. They are set by codes
    /// 0x13 and 0x1d and cleared by code 11.
    /// </summary>
    private int iProcessID1;
    private int iProcessID2;
    /// <summary>
    /// Scene number from the last seat-position packet. It is written by SetSitFurPos.
    /// </summary>
    private ushort wSceneNum;
    private CUI_WeddingForm m_cWeddingForm;
    private CUI_MarryCardForm m_cMarryCardForm;
}
