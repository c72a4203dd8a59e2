/*
 * Keeps the client-side table of shared large-vehicle groups, up to 20 slots each holding a master
 * (the vehicle owner) and crew IDs, and applies server packets to that table and to the affected
 * players. Invite and ask packets open a yes/no dialog whose answer goes back over the connection.
 * Crew-action packets join, board, remove or disband one group, and snapshot packets rebuild
 * groups wholesale. Each change updates the players' group index, UseTraOrg flag, Traffic object
 * and follow target, and redraws or closes the group form when it is visible. Logout, destruction
 * and KickllAllCrew clear slots through Initial.
 */
using UnityEngine;
using System;
using Game.Data;
using Game.Type;
using Game.Connect;
using Game.Type.Role;

public class CTrafficOrgManager : CBaseManage {

    /// <summary>
    /// Indexed 1 to 20 throughout the class, and slot 0 is never read, so a player's byTraOrgIdx of
    /// 0 can stand for "not in a group".
    /// </summary>
    private Game.Type.TTrafficOrgInfo[] m_TTrafficOrgAry = new Game.Type.TTrafficOrgInfo[21];

    public CTrafficOrgManager() {
    }

    public Game.Type.TTrafficOrgInfo[] TraOrgInfo {
        get { return m_TTrafficOrgAry; }
        private set { m_TTrafficOrgAry = value; }
    }

    // Use this for initialization
    void Awake() {
        // Resets slots 1 to 20 before any packet is handled; slot 0 is left as allocated.
        for (int i = 1; i <= 20; ++i) {
            TraOrgInfo[i].Initial();
        }
    }

    // Use this for initialization
    void Start() {
    }

	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// Handles an invitation to ride another player's vehicle. It reads the inviter's int ID and
    /// then the vehicle item's word ID, in that order, advancing iPos. Nothing is shown if the
    /// inviter is not a known player. The prompt names the inviter and the item, and the item name
    /// falls back to empty when item data is not loaded.
    /// </summary>
    public void RevInviteBoardTraOrg(string strPacket, ref int iPos) {
        int iInviteID = (int)CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
        ushort shItemID = (ushort)CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);

        CBasePlayer iv_InvitePlayer = WL.GameManager.HumManage.FindPlayer(iInviteID);
        if (iv_InvitePlayer == null) {
            return;
        }

        string TrafficOrgName = string.Empty;
        if (DataMgrs.ItemData != null) {
            TrafficOrgName = DataMgrs.ItemData.GetName(shItemID);
        }
        string strMsg = string.Format("是否要与{0:S}共乘{1:S}", iv_InvitePlayer.Name, TrafficOrgName);
        // Accept and decline map to AgreeInviteBoard and DegreeInviteBoard, which differ only in
        // the trailing bool, and both capture iInviteID so the reply names this inviter.
        System.Action handler1 = () => {
            this.AgreeInviteBoard(iInviteID);
        };

        System.Action handler2 = () => {
            this.DegreeInviteBoard(iInviteID);
        };
        // Marks the inviter as the conversation partner before the dialog is shown.
        Game.Logic.UIHandle.Se_TalkMsgFormPlus.SetTalkingHuman(iv_InvitePlayer, true);
        Game.Logic.UIHandle.Se_TalkMsgFormPlus.showMsg(handler1, handler2, strMsg, true);
    }

    /// <summary>
    /// Sends message 15/21 with the inviter's ID followed by true; the second code, 21, separates
    /// an invite reply from an ask reply (22).
    /// </summary>
    private void AgreeInviteBoard(int iAnswerInviteID) {
        WL.GameManager.FConnect.SedMessage(15, 21, CBaseConnect.IntToChar(iAnswerInviteID) + CBaseConnect.BoolToChar(true));
    }

    /// <summary>
    /// Decline sends the same packet with false.
    /// </summary>
    private void DegreeInviteBoard(int iAnswerInviteID) {
        WL.GameManager.FConnect.SedMessage(15, 21, CBaseConnect.IntToChar(iAnswerInviteID) + CBaseConnect.BoolToChar(false));
    }

    /// <summary>
    /// Same flow as RevInviteBoardTraOrg for a player asking to board, with the same field order
    /// and prompt text; only the reply code differs (15/22).
    /// </summary>
    public void RevAskBoardTraOrg(string strPacket, ref int iPos) {
        int iAskID = (int)CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
        ushort shItemID = (ushort)CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);

        CBasePlayer iv_AskPlayer = WL.GameManager.HumManage.FindPlayer(iAskID);
        if (iv_AskPlayer == null) {
            return;
        }

        string TrafficOrgName = string.Empty;
        if (DataMgrs.ItemData != null) {
            TrafficOrgName = DataMgrs.ItemData.GetName(shItemID);
        }
        string strMsg = string.Format("是否要与{0:S}共乘{1:S}", iv_AskPlayer.Name, TrafficOrgName);
        System.Action handler1 = () => {
            this.AgreeAskBoard(iAskID);
        };

        System.Action handler2 = () => {
            this.DegreeAskBoard(iAskID);
        };
        Game.Logic.UIHandle.Se_TalkMsgFormPlus.SetTalkingHuman(iv_AskPlayer, true);
        Game.Logic.UIHandle.Se_TalkMsgFormPlus.showMsg(handler1, handler2, strMsg, true);
    }

    /// <summary>
    /// Sends 15/22 with the asker's ID and true.
    /// </summary>
    private void AgreeAskBoard(int iAnswerAskID) {
        WL.GameManager.FConnect.SedMessage(15, 22, CBaseConnect.IntToChar(iAnswerAskID) + CBaseConnect.BoolToChar(true));
    }

    /// <summary>
    /// Decline sends the same packet with false.
    /// </summary>
    private void DegreeAskBoard(int iAnswerAskID) {
        WL.GameManager.FConnect.SedMessage(15, 22, CBaseConnect.IntToChar(iAnswerAskID) + CBaseConnect.BoolToChar(false));
    }

    /// <summary>
    /// Shows short notices about group events. The first byte selects the event and decides which
    /// fields follow: board-success, leave and master-retrieve read one int player ID, not-working
    /// reads one word item ID, and crew-full reads nothing. A code outside these cases reads
    /// nothing more and shows nothing.
    /// </summary>
    public void RevMessage(string strPacket, ref int iPos) {
        Game.Type.E_TrafficOrgProgCode eProgCode = (Game.Type.E_TrafficOrgProgCode)(byte)CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
        switch (eProgCode) {
            case Game.Type.E_TrafficOrgProgCode.eMsg_CrewFull: {
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg("搭乘人数已满", 2f);
                }
                break;
            case Game.Type.E_TrafficOrgProgCode.eMsg_BoardSucc: {
                    int iBoardID = (int)CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
                    CBasePlayer iv_BoardPlayer = WL.GameManager.HumManage.FindPlayer(iBoardID);
                    // An unknown player ends the handler silently, with iPos already past the ID.
                    if (iv_BoardPlayer == null) {
                        return;
                    }
                    string strMsg = iv_BoardPlayer.Name + "成功搭乘";
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg(strMsg, 2f);
                }
                break;
            case Game.Type.E_TrafficOrgProgCode.eMsg_BoardLeave: {
                    int iBoardID = (int)CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
                    CBasePlayer iv_BoardPlayer = WL.GameManager.HumManage.FindPlayer(iBoardID);
                    if (iv_BoardPlayer == null) {
                        return;
                    }
                    string strMsg = string.Format("{0:S}离开", iv_BoardPlayer.Name);
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg(strMsg, 2f);
                }
                break;
            case Game.Type.E_TrafficOrgProgCode.eMsg_MasterRetrieveTraffic: {
                    int iMasterID = (int)CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
                    CBasePlayer iv_TrafficMasterPlayer = WL.GameManager.HumManage.FindPlayer(iMasterID);
                    if (iv_TrafficMasterPlayer == null) {
                        return;
                    }
                    string strMsg = string.Format("{0:S}收回大型交通工具", iv_TrafficMasterPlayer.Name);
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg(strMsg, 2f);
                }
                break;
            case Game.Type.E_TrafficOrgProgCode.eMsg_TrafficNotWork: {
                    // Missing item data, or an ID it cannot name, leaves an empty name in the
                    // text.
                    ushort shItemID = (ushort)CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
                    string strTrafficName = string.Empty;
                    if (DataMgrs.ItemData != null) {
                        strTrafficName = DataMgrs.ItemData.GetName(shItemID);
                    }
                    string strMsg = string.Format("{0:S}目前无法使用", strTrafficName);
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg(strMsg, 2f);
                }
                break;
        }
    }

    /// <summary>
    /// Applies one crew change to one slot. It reads the player ID, the action byte and the slot
    /// index in that order. The slot must be 1 to 20 and the player must be the local player or be
    /// found by HumManage; otherwise nothing changes.
    /// </summary>
    public void RevCrewInfo(string strPacket, ref int iPos) {
        int iID = (int)CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
        Game.Type.E_CrewAct eAct = (Game.Type.E_CrewAct)(byte)CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
        byte byTraOrgIdx = (byte)CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);

        if ((byTraOrgIdx <= 0) || (byTraOrgIdx > 20)) {
            return;
        }

        CBasePlayer iv_TrafficMasterPlayer = null;
        //eAct:eCrew_Join=1,eCrew_Board=2,eCrew_Leave=3,eCrew_MasterLeave=4;
        CBasePlayer iv_TrafficCrewPlayer = null;
        // The local player is matched by ID and taken from WL.InGamePlayer; every other ID goes
        // through the HumManage lookup.
        if (iID == WL.InGamePlayer.ID) {
            iv_TrafficCrewPlayer = WL.InGamePlayer;
        } else {
            iv_TrafficCrewPlayer = WL.GameManager.HumManage.FindPlayer(iID);
        }
        if (iv_TrafficCrewPlayer == null) {
            return;
        }

        // A slot whose serial is not 0 only accepts changes from players with the same OrgSerial,
        // while a slot with serial 0 accepts anyone. E.g. slot serial 7 and player serial 9: the
        // packet is dropped.
        if ((TraOrgInfo[(int)byTraOrgIdx].iOrgSerial != 0) && (TraOrgInfo[(int)byTraOrgIdx].iOrgSerial != iv_TrafficCrewPlayer.OrgSerial)) {
            return;
        }       

        switch (eAct) {
            case Game.Type.E_CrewAct.eCrew_Join: {
                    // Join makes the sender the master: the slot is wiped, the master is stored as
                    // crew entry 1 with a count of 1, and the vehicle ID is taken from the
                    // player's TrafficID.
                    TraOrgInfo[(int)byTraOrgIdx].Initial();
                    TraOrgInfo[(int)byTraOrgIdx].iOrgSerial = iv_TrafficCrewPlayer.OrgSerial;
                    TraOrgInfo[(int)byTraOrgIdx].iMasterID = iID;
                    TraOrgInfo[(int)byTraOrgIdx].wTrafficID = iv_TrafficCrewPlayer.TrafficID;
                    TraOrgInfo[(int)byTraOrgIdx].byCrewCount = 1;
                    TraOrgInfo[(int)byTraOrgIdx].CrewInfo[1].iCrewID = iID;
                    iv_TrafficCrewPlayer.byTraOrgIdx = byTraOrgIdx;

                    // Re-adds the other players to the scene after the master's group state is
                    // set.
                    WL.GameManager.HumManage.AddOtherPlayersAllToScene();
                }
                break;
            case Game.Type.E_CrewAct.eCrew_Board: {
                    // Boarding needs the recorded master to be found. The rider then takes the
                    // first crew entry whose ID is 0, scanning from 1, so entry 1 is passed over
                    // while the master holds it; if no entry is 0, nothing is recorded.
                    iv_TrafficMasterPlayer = WL.GameManager.HumManage.FindPlayer(TraOrgInfo[(int)byTraOrgIdx].iMasterID);
                    if (iv_TrafficMasterPlayer == null) {
                        return;
                    }
                    for (int i = 1; i <= 20; ++i) {
                        if (TraOrgInfo[(int)byTraOrgIdx].CrewInfo[i].iCrewID == 0) {
                            if ((iv_TrafficCrewPlayer.Role != null) && (iv_TrafficMasterPlayer.Role != null)) {
                                // Moves the rider's model to the master's position only when both
                                // models exist.
                                iv_TrafficCrewPlayer.Role.transform.localPosition = iv_TrafficMasterPlayer.Role.transform.localPosition;
                            }
                            TraOrgInfo[(int)byTraOrgIdx].CrewInfo[i].iCrewID = iID;
                            TraOrgInfo[(int)byTraOrgIdx].byCrewCount++;

                            iv_TrafficCrewPlayer.byTraOrgIdx = byTraOrgIdx;
                            // The rider's Traffic is set from the master's first, so the
                            // SetBackUser call below goes through the vehicle just taken from the
                            // master.
                            iv_TrafficCrewPlayer.Traffic = iv_TrafficMasterPlayer.Traffic;
                            iv_TrafficCrewPlayer.RefreshFollowTarget();
                            if (iv_TrafficCrewPlayer.Traffic != null) {
                                iv_TrafficCrewPlayer.Traffic.SetBackUser(iID);
                            }
                            if (iv_TrafficCrewPlayer.GoFightNpc != null) {
                                // Hides the rider's fighting companion while aboard; leave and
                                // disband show it again.
                                iv_TrafficCrewPlayer.GoFightNpc.Visible = false;
                            }
                            break;
                        }
                    }
                    // The list is redrawn only when the group form exists and its display object
                    // is active.
                    if ((Game.Logic.UIHandle.UI_TrafficOrgForm != null) && (Game.Logic.UIHandle.UI_TrafficOrgForm.FShowObj != null) && (Game.Logic.UIHandle.UI_TrafficOrgForm.FShowObj.activeSelf)) {
                        Game.Logic.UIHandle.UI_TrafficOrgForm.ShowList();
                    }
                }
                break;
            case Game.Type.E_CrewAct.eCrew_Leave: {
                    // Leaving clears the crew entry holding this ID and decrements the count; if
                    // no entry holds the ID, the slot is unchanged. OffBackUser runs only when the
                    // leaver is not the master.
                    iv_TrafficMasterPlayer = WL.GameManager.HumManage.FindPlayer(TraOrgInfo[(int)byTraOrgIdx].iMasterID);
                    if (iv_TrafficMasterPlayer == null) {
                        return;
                    }
                    for (int i = 1; i <= 20; ++i) {
                        if (TraOrgInfo[(int)byTraOrgIdx].CrewInfo[i].iCrewID == iID) {
                            TraOrgInfo[(int)byTraOrgIdx].CrewInfo[i].iCrewID = 0;
                            TraOrgInfo[(int)byTraOrgIdx].byCrewCount--;
                            iv_TrafficCrewPlayer.byTraOrgIdx = 0;

                            if (iv_TrafficMasterPlayer.ID != iv_TrafficCrewPlayer.ID) {
                                if (iv_TrafficCrewPlayer.Traffic != null) {
                                    iv_TrafficCrewPlayer.Traffic.OffBackUser(iID);
                                }
                            }
                            if (iv_TrafficCrewPlayer.GoFightNpc != null) {
                                iv_TrafficCrewPlayer.GoFightNpc.Visible = true;
                            }
                            iv_TrafficCrewPlayer.RefreshFollowTarget();
                            break;
                        }
                    }
                    if ((Game.Logic.UIHandle.UI_TrafficOrgForm != null) && (Game.Logic.UIHandle.UI_TrafficOrgForm.FShowObj != null) && (Game.Logic.UIHandle.UI_TrafficOrgForm.FShowObj.activeSelf)) {
                        // When the local player is the one who left, the form is closed instead of
                        // redrawn.
                        if (iID != WL.InGamePlayer.ID) {
                            Game.Logic.UIHandle.UI_TrafficOrgForm.ShowList();
                        } else {
                            Game.Logic.UIHandle.UI_TrafficOrgForm.Disappear();
                        }
                    }
                }
                break;
            case Game.Type.E_CrewAct.eCrew_MasterLeave: {
                    // Only the recorded master can disband the group; any other sender ID is
                    // ignored.
                    if (iID != TraOrgInfo[(int)byTraOrgIdx].iMasterID) {
                        return;
                    }
                    iv_TrafficMasterPlayer = WL.GameManager.HumManage.FindPlayer(TraOrgInfo[(int)byTraOrgIdx].iMasterID);
                    if (iv_TrafficMasterPlayer == null) {
                        return;
                    }

                    // Entry 1 is the master and is released after the loop. iID is reused here for
                    // each crew ID, so it no longer holds the sender's ID, and entries whose ID
                    // resolves to no player are skipped.
                    for (int i = 2; i <= 20; ++i) {
                        iID = TraOrgInfo[(int)byTraOrgIdx].CrewInfo[i].iCrewID;
                        if (iID == WL.InGamePlayer.ID) {
                            iv_TrafficCrewPlayer = WL.InGamePlayer;
                        } else {
                            iv_TrafficCrewPlayer = WL.GameManager.HumManage.FindPlayer(iID);
                        }
                        if (iv_TrafficCrewPlayer == null) {
                            continue;
                        }
                        iv_TrafficCrewPlayer.UseTraOrg = false;
                        iv_TrafficCrewPlayer.byTraOrgIdx = 0;

                        if (iv_TrafficMasterPlayer.ID != iv_TrafficCrewPlayer.ID) {
                            if (iv_TrafficCrewPlayer.Traffic != null) {
                                iv_TrafficCrewPlayer.Traffic.OffBackUser(iID);
                            }
                        }
                        if (iv_TrafficCrewPlayer.GoFightNpc != null) {
                            iv_TrafficCrewPlayer.GoFightNpc.Visible = true;
                        }
                        iv_TrafficCrewPlayer.RefreshFollowTarget();
                    }

                    // After the riders are released, the master's flags are cleared, the slot is
                    // wiped and the form is closed if visible.
                    iv_TrafficMasterPlayer.UseTraOrg = false;
                    iv_TrafficMasterPlayer.byTraOrgIdx = 0;
                    iv_TrafficMasterPlayer.RefreshFollowTarget();

                    TraOrgInfo[(int)byTraOrgIdx].Initial();
                    if ((Game.Logic.UIHandle.UI_TrafficOrgForm != null) && (Game.Logic.UIHandle.UI_TrafficOrgForm.FShowObj != null) && (Game.Logic.UIHandle.UI_TrafficOrgForm.FShowObj.activeSelf)) {
                        Game.Logic.UIHandle.UI_TrafficOrgForm.Disappear();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Rebuilds every group from a full snapshot. A count of 0 returns before anything is cleared,
    /// keeping the current table. Otherwise each entry carries a slot index byte, org serial int,
    /// master ID int, vehicle ID word, member count byte and that many int crew IDs.
    /// </summary>
    public void RevTrafficOrgManageInfo(string strPacket, ref int iPos) {
        byte byCount = (byte)CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
        if (byCount == 0) {
            return;
        }

        byte byTrafficOrgIdx = 0;
        int iOrgSerial = 0;
        int iMasterID = 0;
        ushort shTrafficID = 0;
        byte byMemberCount = 0;
        int iCrewID = 0;
        CBasePlayer iv_CrewMemberPlayer = null;
        CBasePlayer iv_TrafficMasterPlayer = null;
        // Wiping first means a group absent from the snapshot ends up empty.
        for (byte i = 1; i <= 20; ++i) {
            TraOrgInfo[i].Initial();
        }
        for (byte i = 1; i <= byCount; ++i) {
            byTrafficOrgIdx = (byte)CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
            iOrgSerial = (int)CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
            iMasterID = (int)CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
            shTrafficID = (ushort)CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
            byMemberCount = (byte)CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
            if ((byTrafficOrgIdx <= 0) || (byTrafficOrgIdx > 20)) { //防止GS传来异常数据
                // Rejected entries still consume their crew IDs so iPos lands on the next entry.
                // E.g. slot 25 with 3 members: three ints are read and dropped, and the following
                // entry parses from its first byte.
                for (int j = 1; j <= byMemberCount; ++j) {
                    CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
                }
                continue;
            }

            if ((byMemberCount <= 0) || (byMemberCount > 20)) {
                for (int j = 1; j <= byMemberCount; ++j) {
                    CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
                }
                continue;
            }

            // As the source note says, riders of a master who is not visible are not shown either,
            // so the whole entry is skipped.
            iv_TrafficMasterPlayer = WL.GameManager.HumManage.FindPlayer(iMasterID);
            if (iv_TrafficMasterPlayer == null) {
                //如果主角没有用大型交通工具，并且没有看到主角，则乘客就看不到。
                for (int j = 1; j <= byMemberCount; ++j) {
                    CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
                }
                continue;
            }

            TraOrgInfo[(int)byTrafficOrgIdx].Initial();
            TraOrgInfo[(int)byTrafficOrgIdx].iOrgSerial = iOrgSerial;
            TraOrgInfo[(int)byTrafficOrgIdx].iMasterID = iMasterID;
            TraOrgInfo[(int)byTrafficOrgIdx].wTrafficID = shTrafficID;
            TraOrgInfo[(int)byTrafficOrgIdx].byCrewCount = byMemberCount;

            // Crew entry 1 is the master and only gets UseTraOrg set; entries 2 onward are riders
            // given the master's Traffic, registered with SetBackUser and with their companion
            // hidden. Crew IDs whose player is unknown are still stored in the slot.
            for (byte j = 1; j <= byMemberCount; ++j) {
                iCrewID = (int)CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
                TraOrgInfo[(int)byTrafficOrgIdx].CrewInfo[j].iCrewID = iCrewID;
                if (iCrewID == WL.InGamePlayer.ID) {
                    iv_CrewMemberPlayer = WL.InGamePlayer;
                } else {
                    iv_CrewMemberPlayer = WL.GameManager.HumManage.FindPlayer(iCrewID);
                }
                if (iv_CrewMemberPlayer != null) {
                    if (j == 1) {
                        iv_CrewMemberPlayer.UseTraOrg = true;
                    }
                    iv_CrewMemberPlayer.byTraOrgIdx = byTrafficOrgIdx;

                    if (j > 1) {
                        iv_CrewMemberPlayer.Traffic = iv_TrafficMasterPlayer.Traffic;
                        iv_CrewMemberPlayer.RefreshFollowTarget();
                        if (iv_TrafficMasterPlayer.Traffic != null) {
                            iv_TrafficMasterPlayer.Traffic.SetBackUser(iCrewID);
                        }
                        if (iv_CrewMemberPlayer.GoFightNpc != null) {
                            iv_CrewMemberPlayer.GoFightNpc.Visible = false;
                        }
                    }
                }
            }
        }
        // Other players are re-added to the scene once, after all entries are applied.
        if ((WL.GameManager != null) && (WL.GameManager.HumManage != null)) {
            WL.GameManager.HumManage.AddOtherPlayersAllToScene();
        }
    }

    /// <summary>
    /// Parses and applies a single entry in the same layout as one entry of
    /// RevTrafficOrgManageInfo, returning early on a bad index, bad member count or unseen master.
    /// Other slots are left as they were.
    /// </summary>
    public void RevOneTraOrgInfo(string strPacket, ref int iPos) {
        byte byTrafficOrgIdx = (byte)CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
        if ((byTrafficOrgIdx <= 0) || (byTrafficOrgIdx > 20)) {
            return;
        }

        int iOrgSerial = 0;
        int iMasterID = 0;
        ushort shTrafficID = 0;
        byte byMemberCount = 0;
        int iCrewID = 0;
        CBasePlayer iv_CrewMemberPlayer = null;
        CBasePlayer iv_TrafficMasterPlayer = null;

        iOrgSerial = (int)CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
        iMasterID = (int)CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
        shTrafficID = (ushort)CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
        byMemberCount = (byte)CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
        if ((byMemberCount <= 0) || (byMemberCount > 20)) {
            return;
        }

        iv_TrafficMasterPlayer = WL.GameManager.HumManage.FindPlayer(iMasterID);
        if (iv_TrafficMasterPlayer == null) {
            //如果主角没有用大型交通工具，并且没有看到主角，则乘客就看不到。
            return;
        }
        TraOrgInfo[(int)byTrafficOrgIdx].Initial();
        TraOrgInfo[(int)byTrafficOrgIdx].iOrgSerial = iOrgSerial;
        TraOrgInfo[(int)byTrafficOrgIdx].iMasterID = iMasterID;
        TraOrgInfo[(int)byTrafficOrgIdx].wTrafficID = shTrafficID;
        TraOrgInfo[(int)byTrafficOrgIdx].byCrewCount = byMemberCount;

        for (byte j = 1; j <= byMemberCount; ++j) {
            iCrewID = (int)CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
            TraOrgInfo[(int)byTrafficOrgIdx].CrewInfo[j].iCrewID = iCrewID;
            if (iCrewID == WL.InGamePlayer.ID) {
                iv_CrewMemberPlayer = WL.InGamePlayer;
            } else {
                iv_CrewMemberPlayer = WL.GameManager.HumManage.FindPlayer(iCrewID);
            }
            if (iv_CrewMemberPlayer != null) {
                if (j == 1) {
                    iv_CrewMemberPlayer.UseTraOrg = true;
                }
                iv_CrewMemberPlayer.byTraOrgIdx = byTrafficOrgIdx;

                if (j > 1) {
                    iv_CrewMemberPlayer.Traffic = iv_TrafficMasterPlayer.Traffic;
                    iv_CrewMemberPlayer.RefreshFollowTarget();
                    if (iv_TrafficMasterPlayer.Traffic != null) {
                        iv_TrafficMasterPlayer.Traffic.SetBackUser(iCrewID);
                    }
                    if (iv_CrewMemberPlayer.GoFightNpc != null) {
                        iv_CrewMemberPlayer.GoFightNpc.Visible = false;
                    }
                }
            }
        }
        if ((WL.GameManager != null) && (WL.GameManager.HumManage != null)) {
            WL.GameManager.HumManage.AddOtherPlayersAllToScene();
        }
    }

    /// <summary>
    /// Clears all slots and lets the group form reset its own state on logout.
    /// </summary>
    public override void ResetOnLogout() {
        DoReset();

        if (Game.Logic.UIHandle.UI_TrafficOrgForm != null) {
            Game.Logic.UIHandle.UI_TrafficOrgForm.OnLogoutDo();
        }
    }

    /// <summary>
    /// Wipes slots 1 to 20 only; player fields such as byTraOrgIdx and UseTraOrg are not changed
    /// here.
    /// </summary>
    public void DoReset() {
        for (int i = 1; i <= 20; ++i) {
            TraOrgInfo[i].Initial();
        }
    }

    /// <summary>
    /// Clears the table when the component is destroyed.
    /// </summary>
    void OnDestroy() {
        DoReset();
    }

    /// <summary>
    /// Disbands a group locally for its master, releasing each player the same way as
    /// eCrew_MasterLeave. It does nothing unless the slot is in range, iID is the recorded master,
    /// the master is found, and, when the master has a Traffic, its FTrafficShow is set. No message
    /// is sent to the server here.
    /// </summary>
    public void KickllAllCrew(byte byTraOrgIdx, int iID) {
        if (byTraOrgIdx == 0) {
            return;
        }
        if ((byTraOrgIdx <= 0) || (byTraOrgIdx > 20)) {
            return;
        }

        if (TraOrgInfo[(int)byTraOrgIdx].iMasterID != iID) {
            return;
        }
        CBasePlayer iv_TrafficMasterPlayer = WL.GameManager.HumManage.FindPlayer(TraOrgInfo[(int)byTraOrgIdx].iMasterID);
        if (iv_TrafficMasterPlayer == null) {
            return;
        }
        if ((iv_TrafficMasterPlayer.Traffic != null) && (iv_TrafficMasterPlayer.Traffic.FTrafficShow == null)) {
            return;
        }

        CBasePlayer iv_TrafficCrewPlayer = null;
        int iCrewID = 0;
        // Riders start at entry 2 because entry 1 holds the master.
        for (int j = 2; j <= 20; ++j) {
            iCrewID = TraOrgInfo[(int)byTraOrgIdx].CrewInfo[j].iCrewID;
            if (iCrewID == WL.InGamePlayer.ID) {
                iv_TrafficCrewPlayer = WL.InGamePlayer;
            } else {
                iv_TrafficCrewPlayer = WL.GameManager.HumManage.FindPlayer(iCrewID);
            }
            if (iv_TrafficCrewPlayer == null) {
                continue;
            }

            iv_TrafficCrewPlayer.UseTraOrg = false;
            iv_TrafficCrewPlayer.byTraOrgIdx = 0;

            if (iv_TrafficMasterPlayer.ID != iv_TrafficCrewPlayer.ID) {
                if (iv_TrafficCrewPlayer.Traffic != null) {
                    iv_TrafficCrewPlayer.Traffic.OffBackUser(iCrewID);
                }
            }
            if (iv_TrafficCrewPlayer.GoFightNpc != null) {
                iv_TrafficCrewPlayer.GoFightNpc.Visible = true;
            }
            iv_TrafficCrewPlayer.RefreshFollowTarget();

        }

        iv_TrafficMasterPlayer.UseTraOrg = false;
        iv_TrafficMasterPlayer.byTraOrgIdx = 0;
        iv_TrafficMasterPlayer.RefreshFollowTarget();

        // The slot is wiped only after all players are released, then the visible form is closed.
        TraOrgInfo[(int)byTraOrgIdx].Initial();
        if ((Game.Logic.UIHandle.UI_TrafficOrgForm != null) && (Game.Logic.UIHandle.UI_TrafficOrgForm.FShowObj != null) && (Game.Logic.UIHandle.UI_TrafficOrgForm.FShowObj.activeSelf)) {
            Game.Logic.UIHandle.UI_TrafficOrgForm.Disappear();
        }
    }
}
