/*
 * Client-side team handling driven by server packets and by the local player's clicks.
 * RevServerMsg reads an option byte and dispatches to handlers, which read their fields from the
 * same packet string through a shared ref position and then rewrite each affected player's Team
 * data (leader ID, partner slots 1–3 and partner count), follow targets, shared traffic and UI. An
 * incoming follow request or invite is stored in one of two ID fields and answered by a dialog
 * callback, or by Update once ten seconds pass. Outgoing requests and invites pass local state
 * checks first, and their target IDs go into WantFollowIDList so later follow results are reported
 * only for players we asked.
 */
using UnityEngine;
using Game.Connect;
using Game.Type;
using System.Collections.Generic;
using Game.Type.Role;
using static Game.Logic.UIHandle;
using Game.Utility;

/// <summary>
/// Runs as a Unity component so that Update can drive the reply timeout. It keeps one pending
/// incoming request or invite and the list of players we asked.
/// </summary>
public class CTeamManager : MonoBehaviour
{
    /// <summary>
    /// ID of the player whose follow request is waiting for our answer, and 0 when nothing is
    /// waiting. The eOpAskPlayerTeamSC handler sets it. AcceptTeam, RejectTeam or the Update
    /// timeout reset it to 0.
    /// </summary>
    int iAskFollowID = 0;
    /// <summary>
    /// ID of the player whose invite is waiting for our answer, and 0 when nothing is waiting.
    /// RevInvite sets it, and AcceptInvite, RefuseInvite or the Update timeout reset it to 0.
    /// </summary>
    int iInviteID = 0;
    /// <summary>
    /// Seconds since the current pending request or invite was stored. It is compared against
    /// C_AutoResonseTime.
    /// </summary>
    float m_fWaitResponeTime = 0.0f;
    /// <summary>
    /// Number of seconds a pending request or invite may wait before Update answers it
    /// automatically with option byte 3.
    /// </summary>
    private const float C_AutoResonseTime = 10f;

    /// <summary>
    /// IDs of players we sent a follow request or invite to. Only the eOpAskPlayerTeamRes handler
    /// checks it. List.Add keeps duplicates, so asking the same player twice adds the ID twice, and
    /// one result then removes only one copy. JoinTeam (when we are in the joined team) and
    /// LoginInitTeam clear the whole list.
    /// </summary>
    List<int> WantFollowIDList = new List<int>();

    public int RequestID
    {
        // Returns the pending follow-request ID first, else the pending invite ID. It is 0 when
        // neither is pending. Both receive paths store a new ID only when both fields are 0, so at
        // most one of them is nonzero at a time.
        get { return iAskFollowID!=0 ? iAskFollowID : iInviteID; }
    }

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start()
    {

    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
        // The timer runs only while a request or an invite is pending. An answer that sets the
        // field back to 0 stops it, though the elapsed value is only reset when the next request
        // is stored.
        if ( iAskFollowID != 0 || iInviteID != 0 )
        {
            // Accumulates across frames only while something is pending. The timer is reset to 0
            // after it fires and when a new request is stored, so it starts from 0 for each request.
            m_fWaitResponeTime += Time.deltaTime;

            // Once ten seconds have passed, the pending item is answered for the user. The dialog
            // is closed and the timer is reset.
            if ( m_fWaitResponeTime >= C_AutoResonseTime )
            {
                if ( iAskFollowID != 0 )
                {
                    // The payload is option byte 3 followed by the requester ID. It has the same
                    // layout as the accept (1) and reject (2) replies that AcceptTeam and
                    // RejectTeam send.
                    WL.GameManager.FConnect.SedMessage( (byte)E_Protocol.C_TeamRelated, (byte)E_RelatedOption.eOpAskPlayerTeam, CBaseConnect.ByteToChar( 3 ) + CBaseConnect.IntToChar( iAskFollowID ) );
                    iAskFollowID = 0;
                    Se_TalkMsgFormPlus.OnClickBtn_Close();
                }

                if ( iInviteID != 0 )
                {
                    // The invite timeout uses the same option-3 layout, sent under
                    // eOpInviteTeaming and carrying the inviter ID.
                    WL.GameManager.FConnect.SedMessage( (byte)E_Protocol.C_TeamRelated, (byte)E_RelatedOption.eOpInviteTeaming, CBaseConnect.ByteToChar( 3 ) + CBaseConnect.IntToChar( iInviteID ) );
                    Se_TalkMsgFormPlus.OnClickBtn_Close();
                    iInviteID = 0;
                }

                m_fWaitResponeTime = 0;
            }
        }
    }

    /// <summary>
    /// iPos is shared by reference, so every PacketReadOne advances it, and each case must read
    /// exactly its own fields in order. A Kind value that no case matches is ignored and nothing is
    /// read.
    /// </summary>
    public void RevServerMsg( string strPacket, byte Kind, ref int iPos )
    {
        switch ( Kind )
        {

            // An incoming request from another player who wants to join us.
            case ( byte )E_RelatedOption.eOpAskPlayerTeamSC:
                {
                    int iAskID = (int)CBaseConnect.PacketReadOne( strPacket, E_PacketReadType.eInt, ref iPos );

                    //检查有没有人再送组队要求 有的话拒绝
                    if ( WL.GameManager.FriendManager.RequestID > 0 ||
                          WL.GameManager.OrganManager.RequestID > 0 ||
                          iAskFollowID != 0 || iInviteID != 0 || WL.IsFighting
                        || WL.GameManager.MovieDataMgr.IsMoviePlaying
                        )
                    {
                        // When the player is busy, the request is refused at once with option 3.
                        // This covers a pending friend or organisation request, a pending team
                        // prompt, a fight or a playing movie. Nothing is stored, so the timer
                        // never starts for it.
                        WL.GameManager.FConnect.SedMessage( (byte)E_Protocol.C_TeamRelated, (byte)E_RelatedOption.eOpAskPlayerTeam,
                            CBaseConnect.ByteToChar( 3 ) + CBaseConnect.IntToChar( iAskID ) );
                        return;
                    }
                    // The ID is stored before the player lookup. If the player is not found, the
                    // method returns with no dialog shown, but the ID stays pending, so Update
                    // answers it with option 3 after ten seconds.
                    iAskFollowID = iAskID;
                    m_fWaitResponeTime = 0;
                    CBasePlayer player = WL.GameManager.HumManage.FindPlayer( iAskFollowID );
                    if ( player == null ) { return; }
                    Se_TalkMsgFormPlus.SetTalkingHuman( player, true );
                    // The lambdas call AcceptTeam or RejectTeam, which read iAskFollowID at click
                    // time rather than capturing the ID.
                    Se_TalkMsgFormPlus.showMsg( () => AcceptTeam(), () => RejectTeam(), "请让我加入你的队伍吧!!", true );
                }
                break;

            case ( byte )E_RelatedOption.eOpAskPlayerTeamMsgSC:
                { 
                    // Only result byte 1 shows a message. Any other value is read and then
                    // ignored.
                    byte iRet = (byte)CBaseConnect.PacketReadOne( strPacket, E_PacketReadType.eByte, ref iPos );
                    switch ( iRet )
                    {
                        case 1:
                            AC_shortMsgForm.showMsg("对方忙碌中", 2f);
                            break;
                    }
                }
                break;

            case ( byte )E_RelatedOption.eOpAskPlayerTeamRes:
                {
                    // Result of a follow request we sent. It is read as the answer byte first and
                    // then the answering player's ID.
                    byte btAnswer = (byte)CBaseConnect.PacketReadOne( strPacket, E_PacketReadType.eByte, ref iPos );
                    int iPID = (int)CBaseConnect.PacketReadOne( strPacket, E_PacketReadType.eInt, ref iPos );

                    // Results for players we never asked are ignored. If the player is not loaded,
                    // strName stays empty and the message is shown without a name.
                    if ( WantFollowIDList.Contains( iPID ) )
                    {
                        string strName = string.Empty;
                        CBasePlayer wantPlayer = WL.GameManager.HumManage.FindPlayer( iPID );
                        if ( wantPlayer != null )
                        { strName = wantPlayer.Name; }

                        switch ( btAnswer )
                        {
                            case (byte)E_AskPlayerTeamResult.Yes:
                                AC_shortMsgForm.showMsg(strName + "同意你的加入", 1f);
                                break;
                            case (byte)E_AskPlayerTeamResult.No:
                                AC_shortMsgForm.showMsg(strName + "拒绝你的加入", 1f);
                                break;
                            case (byte)E_AskPlayerTeamResult.Busy:
                                AC_shortMsgForm.showMsg(strName + "忙碌中", 1f);
                                break;
                        }
                        // Removes one copy of the ID, whether or not the answer byte matched a
                        // case.
                        WantFollowIDList.Remove(iPID);
                    }
                }
                break;

            //========离开队伍结果广播========
            case ( byte )E_RelatedOption.eOpLeaveTeamSC:
                {
                    // Broadcast that player iPID left. ExitTeam works out whether this disbands
                    // the team or removes one member.
                    int iPID = (int)CBaseConnect.PacketReadOne( strPacket, E_PacketReadType.eInt, ref iPos );

                    ExitTeam( iPID );
                }
                break;

            //=========加入队伍结果广播========
            case ( byte )E_RelatedOption.eOpAcceptMsg:
                // Broadcast that a player joined a team. JoinTeam reads the leader ID and the
                // joiner ID itself.
                JoinTeam( strPacket, ref iPos );
                break;

            //========登入初始化数据========
            case ( byte )E_RelatedOption.eOpLoginInitSC:
                // Team records sent at login. LoginInitTeam reads records until the end of
                // strPacket.
                LoginInitTeam( strPacket, ref iPos );
                break;

            case ( byte )E_RelatedOption.eOpConsoleTeamingsc:
                // The ID is always read so that iPos stays aligned, but it is stored only on the
                // local player's team.
                int iConsoleID = (int)CBaseConnect.PacketReadOne( strPacket, E_PacketReadType.eInt, ref iPos );
                if ( WL.InGamePlayer != null )
                {
                    WL.InGamePlayer.Team.consoleID = iConsoleID;
                }
                break;

            // This option has no fields. It only clears consoleID on the local player's team.
            case ( byte )E_RelatedOption.eOpCutOffTeamingsc:
                if ( WL.InGamePlayer != null )
                {
                    WL.InGamePlayer.Team.consoleID = 0;
                }
                break;

            case ( byte )E_RelatedOption.eOpInviteTeamingSC:
                // RevInvite checks the local traffic state before it reads the inviter ID.
                RevInvite( strPacket, ref iPos );
                break;

            case ( byte )E_RelatedOption.eOpInviteTeamingResSC:
                RevInviteAns( strPacket, ref iPos );
                break;

            // =========成队失败====
            case ( byte )E_RelatedOption.eOpTeamFailedMsgSC:
                TeamFailMsg( strPacket, ref iPos );
                break;


            //=========搭乘交通工具失败============
            case ( byte )E_RelatedOption.eOpUseTrafficFailMsg:
                {
                    byte iRet = (byte)CBaseConnect.PacketReadOne( strPacket, E_PacketReadType.eByte, ref iPos );
                    switch ( iRet )
                    {
                        case 1: AC_shortMsgForm.showMsg( "变身不能搭乘交通工具", 2 ); break;
                        case 2: AC_shortMsgForm.showMsg( "变身不能泡澡", 2 ); break;
                        case 3: AC_shortMsgForm.showMsg( "变身不能泡澡", 2 ); break;
                    }
                }
                break;


            // This Kind carries a second option byte that selects the leader-assignment handler. A
            // sub-option with no case is read and then ignored.
            case 15:
                {
                    byte iOption = (byte)CBaseConnect.PacketReadOne( strPacket, E_PacketReadType.eByte, ref iPos );
                    switch ( iOption )
                    {
                        case (byte)E_AssignLeaderOption.AckAssignLeaderTeaming:
                            RevAckAssignLeader( strPacket, ref iPos ); break;

                        case (byte)E_AssignLeaderOption.RevMsg:
                            RevMsg( strPacket, ref iPos ); break;

                        case (byte)E_AssignLeaderOption.RevAssignNewLeaderTeaming:
                            RevAssignNewLeader( strPacket, ref iPos ); break;
                    }
                }
                break; 

        }
    }

    /// <summary>
    /// Runs when the local player clicks accept on a follow request. Each early return leaves
    /// iAskFollowID set, so the dialog outcome becomes an Update timeout reply with option 3 after
    /// ten seconds.
    /// </summary>
    void AcceptTeam()
    {
        //--------加入条件检查------
        if ( WL.InGamePlayer == null ) return;
        // Partner slots run from 1 to 3, so a count of 3 means the team has no free slot.
        if ( WL.InGamePlayer.Team.PartnerNum >= 3 )
        {
            return;
        }
        // The vehicle is full when Capacity <= PartnerNum + 1, which counts the leader as well.
        // For example, Capacity 3 with 2 partners gives 3 <= 3, so the request is blocked.
        if ( WL.InGamePlayer.isTrafficTool == E_TrafficUse.Use &&
            WL.InGamePlayer.Traffic != null && WL.InGamePlayer.Traffic.Capacity <= WL.InGamePlayer.Team.PartnerNum + 1 )
        {
            AC_shortMsgForm.showMsg( "乘载人数已达上限", 1.5f );
            return;
        }
        {
            // The checks on the requester are skipped when the stored ID is our own. They are also
            // skipped when the requester is not loaded.
            if ( iAskFollowID != WL.InGamePlayer.ID )
            {
                CBasePlayer playerMe = WL.GameManager.HumManage.FindPlayer( iAskFollowID );
                if ( playerMe != null )
                {
                    if ( WL.InGamePlayer.byTraOrgIdx != 0 ||
                        playerMe.byTraOrgIdx != 0 ) return; //有邛一个人搭乘大型交通工具中，不能组队
                    // A requester who is using a vehicle cannot be accepted.
                    if ( playerMe.isTrafficTool == E_TrafficUse.Use )
                    {
                        AC_shortMsgForm.showMsg( "该玩家已乘坐交通工具", 1.5f );
                        return;
                    }
                    // A requester who is riding a pet cannot join while we are using a vehicle.
                    if ( WL.InGamePlayer.isTrafficTool == E_TrafficUse.Use && playerMe.isRiding )
                    {
                        AC_shortMsgForm.showMsg( "该玩家已骑乘宠物", 1.5f );
                        return;
                    }
                    // A transformed requester (nonzero BodyOffId) cannot join while we are on a
                    // vehicle or bathing in a spring or at home.
                    if ( playerMe.BodyOffId != 0 )
                    {
                        if ( WL.InGamePlayer.isTrafficTool == E_TrafficUse.Use )
                        {
                            AC_shortMsgForm.showMsg( "变身不能搭乘交通工具", 2 ); return;
                        }
                        if ( WL.InGamePlayer.isDoBathSpring )
                        {
                            AC_shortMsgForm.showMsg( "变身不能泡澡", 2 ); return;
                        }
                        if ( WL.InGamePlayer.isDoBathinHome )
                        {
                            AC_shortMsgForm.showMsg( "变身不能泡澡", 2 ); return;
                        }
                    }
                }
            }
        }

        // A nonzero SitHomeIdx returns without any message.
        if ( WL.InGamePlayer.SitHomeIdx != 0 ) return;

        // Accept reply is option byte 1 followed by the requester ID. The pending ID is cleared
        // only after the send.
        WL.GameManager.FConnect.SedMessage( (byte)E_Protocol.C_TeamRelated, (byte)E_RelatedOption.eOpAskPlayerTeam,
              CBaseConnect.ByteToChar( 1 ) + CBaseConnect.IntToChar( iAskFollowID ) );
        iAskFollowID = 0;
    }

    void RejectTeam()
    {
        // Reject reply is option byte 2. No state checks are made, so it is always sent, even when
        // iAskFollowID is already 0.
        WL.GameManager.FConnect.SedMessage( (byte)E_Protocol.C_TeamRelated, (byte)E_RelatedOption.eOpAskPlayerTeam,
          CBaseConnect.ByteToChar( 2 ) + CBaseConnect.IntToChar( iAskFollowID ) );
        iAskFollowID = 0;
    }

    /// <summary>
    /// 退出队伍
    /// </summary>
    /// <param name="iPID"></param>
    public void ExitTeam( int iPID )
    {
        // When iPID was the leader, the whole team is disbanded. Otherwise iPID is taken out of
        // the leader's slots and the shortened list is copied to each remaining member. The local
        // player must exist, because both branches compare against its ID and team.
        if ( WL.InGamePlayer == null ) return;

        CBasePlayer secLeave = null;
        CBasePlayer player = WL.GameManager.HumManage.FindPlayer( iPID );
        if ( player == null ) { return; }
        //<退出队伍解除交通工具
        {
            // The leaving player's vehicle link is dropped first. If someone else drives the
            // vehicle, only the leaver's reference is cleared. If the leaver is the driver, every
            // partner listed on the leaver's own team loses its Traffic reference.
            if ( player.Traffic != null && player.Traffic.UseStatus == E_TrafficUse.Use )
            {
                if ( player.Traffic.UserID != iPID )
                { player.Traffic = null; }
                else
                {
                    for ( int i = 1; i <= player.Team.PartnerNum; i++ )
                    {
                        if ( player.Team.Partner[i].ID > 0 )
                        {
                            secLeave = WL.GameManager.HumManage.FindPlayer( player.Team.Partner[i].ID );
                            if ( secLeave != null )
                            {
                                secLeave.Traffic = null;
                            }
                        }
                    }
                }
            }
        }

        //由被解散队伍的角色往队长找
        CBasePlayer leader = null;
        // The leader is resolved from the leaving player's point of view. If that player is marked
        // Leader, it is its own leader. Otherwise its Team.LeaderID is used, with the local player
        // object used directly when that ID is ours.
        if ( iPID == WL.InGamePlayer.ID )
        {
            if ( WL.InGamePlayer.TeamStatus == E_TeamStatus.Leader )
            {
                leader = WL.InGamePlayer; //自己就是队长
            }
            else
            {
                leader = WL.GameManager.HumManage.FindPlayer( player.Team.LeaderID );
            };
        }
        else
        {
            if ( player.TeamStatus == E_TeamStatus.Leader )
            {
                leader = player; //自己就是队长
            }
            else
            {
                if ( player.Team.LeaderID == WL.InGamePlayer.ID )
                {
                    leader = WL.InGamePlayer;
                }
                else
                {
                    leader = WL.GameManager.HumManage.FindPlayer( player.Team.LeaderID );
                }
            };
        }

        // Without a loaded leader, no team data changes, although the traffic references above may
        // already be cleared.
        if ( leader == null ) return;

        bool bShowMsg = false;

        //解散队伍 
        if ( leader.ID == iPID )
        {
            // The notice is shown only when the disbanded team is the local player's own team.
            if ( leader.ID == WL.InGamePlayer.Team.LeaderID )
            {
                AC_shortMsgForm.showMsg( leader.Name + "解散队伍", 1.2f );
                bShowMsg = true;
            }

            // Each partner's own team data is cleared with OutTeamSetup before the leader's slot
            // is zeroed. The partner is also taken off the leader's vehicle when the leader is
            // using one.
            for ( int i = 1; i <= leader.Team.PartnerNum; i++ )
            {
                // 2011/9/8 追加，解散队伍时如果交通工具，那么下载交通工具与角色如果没戴时才从信息层移除
                //2011/9/20追加，交通工具用途拆开看到邛的函数执行
                CBasePlayer playerTemp = WL.GameManager.HumManage.FindPlayer( leader.Team.Partner[i].ID );
                // 先移队清除伙伴队伍资料，规避队长资料清掉后伙伴资料被清掉 2015/8/12
                OutTeamSetup( leader.Team.Partner[i].ID );

                leader.Team.Partner[i] = default( TCY_Partner );

                if ( playerTemp != null )
                {
                    playerTemp.RefreshFollowTarget();
                    if ( leader.isTrafficTool == E_TrafficUse.Use )
                    {
                        leader.Traffic.OffBackUser( playerTemp.ID );
                    }
                }
            }

                       // 先移队伴清除队长资料，规避队长资料清掉后伙伴资料被清掉 2015/8/12
            OutTeamSetup( leader.ID );
            // This runs after all partners and the leader are cleared, so the leader's follow
            // target is refreshed against an empty team.
            leader.RefreshFollowTarget();

            if ( bShowMsg && Game.Logic.UIHandle.UI_GroupForm != null )
            {
                Game.Logic.UIHandle.UI_GroupForm.RefreshTeam();
            }

            //2011/7/27 乘载交通工具全要下载
            if ( leader.isTrafficTool == E_TrafficUse.Use )
            {
                // With the leader's vehicle in use, its occupants are rebuilt after every partner
                // was taken off.
                leader.Traffic.RefreshTraffic();
            }
        }

        //有队员离队 
        else
        {
            //移掉团召唤兽
            if ( leader.Team.consoleID == iPID )
            {
                // If the member who left held the team's consoleID, it is cleared.
                leader.Team.consoleID = 0;
            }

            // The notice and the UI refresh happen only when this team is the local player's team.
            if ( leader.ID == WL.InGamePlayer.Team.LeaderID )
            {
                AC_shortMsgForm.showMsg( player.Name + "离开队伍", 1.2f );
                bShowMsg = true;
            }

            for ( int i = 1; i <= leader.Team.PartnerNum; i++ )
            {
                // Only the first slot that holds iPID is handled. The loop then breaks.
                if ( leader.Team.Partner[i].ID == iPID )
                {
                    OutTeamSetup( iPID );

                    // Later slots shift one place left. For example, with 3 partners and slot 1
                    // leaving, slot 1 takes slot 2, slot 2 takes slot 3, and slot 3 is cleared.
                    // The j < 3 test keeps the read inside the 4-entry array.
                    for ( int j = i; j <= leader.Team.PartnerNum; j++ )
                    {
                        if ( j < 3 )
                        {
                            leader.Team.Partner[j] = leader.Team.Partner[j + 1];
                        }
                        else
                        {
                            leader.Team.Partner[j] = default( TCY_Partner );
                        }
                    }
                    player.RefreshFollowTarget();

                    // 2011/9/8,如果离队的是坐乘者，那么下载避免角色留判
                    //2011/9/20追加，交通工具用途拆开看到邛的函数执行
                    if ( leader.isTrafficTool == E_TrafficUse.Use )
                    {
                        // If the member who left was riding the leader's vehicle, it is taken off.
                        leader.Traffic.OffBackUser( player.ID );
                    }
                    break;
                }
            }
            // The count drops by one even when no slot matched iPID. It never goes below 0.
            if ( leader.Team.PartnerNum > 0 ) { leader.Team.PartnerNum--; }

            //邛一个跟随着改成队长,剩下自己邛
            if ( leader.Team.PartnerNum == 0 )
            {
                // When the last member leaves, the leader's own team data is also reset, so it no
                // longer counts as a leader.
                OutTeamSetup( leader.ID );
            }

            // Slots above the new count are zeroed, so stale IDs are not copied to members below.
            for ( int i = 1; i <= 3; i++ )
            {
                if ( i > leader.Team.PartnerNum )
                {
                    leader.Team.Partner[i] = default( TCY_Partner );
                }
            }
            leader.RefreshFollowTarget();

            {
                for ( int i = 1; i <= leader.Team.PartnerNum; i++ )
                {
                    // Every remaining member receives a copy of the leader's three slots and its
                    // count. Their LeaderID and status are left unchanged. Members who are not
                    // loaded are skipped.
                    CBasePlayer playerMatch = WL.GameManager.HumManage.FindPlayer( leader.Team.Partner[i].ID );
                    if ( playerMatch == null ) continue;

                    if ( playerMatch.Team.Partner == null )
                    {
                        // The array has 4 entries because slots are indexed 1–3 and index 0 is not
                        // used.
                        playerMatch.Team.Partner = new TCY_Partner[4];
                    }
                    for ( int j = 1; j <= 3; j++ )
                    {
                        playerMatch.Team.Partner[j] = leader.Team.Partner[j];
                    }

                    playerMatch.Team.PartnerNum = leader.Team.PartnerNum;
                    playerMatch.RefreshFollowTarget();
                }

                // 2011/9/8 追加，如果队长的交通工具有人那么重新下一次交通工具角色资讯
                //2011/9/20追加，交通工具用途拆开看到邛的函数执行
                if ( leader.isTrafficTool == E_TrafficUse.Use )
                {
                    // With the leader's vehicle in use, its occupants are rebuilt from the updated
                    // member list.
                    leader.Traffic.RefreshTraffic();
                }

                if ( bShowMsg && Game.Logic.UIHandle.UI_GroupForm != null )
                {
                    Game.Logic.UIHandle.UI_GroupForm.RefreshTeam();
                }
            }
        }
    }

    /// <summary> 
    /// 离开队伍时作清部队伍资料的设定 
    /// </summary>
    /// <param name="iPID"></param>
    public void OutTeamSetup( int iPID )
    {
        // Resets one player's team fields to "no team". Nothing happens if the player is not
        // loaded.
        CBasePlayer playerMatch = WL.GameManager.HumManage.FindPlayer( iPID );
        if ( playerMatch == null ) return;

        playerMatch.TeamStatus = E_TeamStatus.None;
        playerMatch.Team.LeaderID = 0;
        // Only slots 1..PartnerNum are reset, so this must run before PartnerNum is set to 0, and
        // before anyone else changes this player's count.
        for ( int i = 1; i <= playerMatch.Team.PartnerNum; i++ )
        {
            playerMatch.Team.Partner[i] = new TCY_Partner();
        }
        playerMatch.Team.PartnerNum = 0;

        //解散队伍后无乘载时要显示战斗用NPC
        if ( (byte)playerMatch.isTrafficTool == 0 && playerMatch.GoFightNpc != null )
        { playerMatch.GoFightNpc.Visible = true; }

    }


    /// <summary> 
    /// （加入队伍结果广播）
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    private void JoinTeam( string strPacket, ref int iPos )
    {
        // The packet holds the leader ID, then the joiner ID. The method returns before reading
        // them when there is no local player, so iPos is not advanced in that case.
        if ( WL.InGamePlayer == null ) return;

        int iPID = (int)CBaseConnect.PacketReadOne( strPacket, E_PacketReadType.eInt, ref iPos );
        int iFollowID = (int)CBaseConnect.PacketReadOne( strPacket, E_PacketReadType.eInt, ref iPos );

        CBasePlayer player = WL.GameManager.HumManage.FindPlayer( iPID );
        CBasePlayer playerJoin = WL.GameManager.HumManage.FindPlayer( iFollowID );
        if ( player == null ) return;
        if ( playerJoin == null ) return;
        // The joiner's fight NPC is hidden. This happens before the full-team check.
        if ( playerJoin.GoFightNpc != null ) { playerJoin.GoFightNpc.Visible = false; }
        if (playerJoin.Role && player.Role)
        {
            // The joiner is placed at the leader's position and made fully visible. This happens
            // even if the team later turns out to be full.
            playerJoin.Role.transform.localPosition = player.Role.transform.localPosition;
            playerJoin.Role.PanelThisObj.alpha = 1f;
        }
        //加入队伍信息修改
        if ( player.Team.PartnerNum >= 3 ) return;
        // The count goes up before the slot write, so the joiner lands in the new last slot. For
        // example, 1 partner becomes 2, and the joiner is written to slot 2. A full team (3)
        // returns before this, so the slot index never goes past 3.
        player.Team.PartnerNum++;
        // The leader's LeaderID is set to its own ID. IsInPlayerTeam relies on this when it checks
        // the leader.
        player.Team.LeaderID = iPID;

        if ( player.Team.Partner == null )
        {
            player.Team.Partner = new TCY_Partner[4];
        }
        player.Team.Partner[player.Team.PartnerNum].ID = playerJoin.ID;

        player.TeamStatus = E_TeamStatus.Leader;
        if ( player.GoFightNpc != null ) { player.GoFightNpc.Visible = false; }
        player.RefreshFollowTarget();

        // Each member, including the new one, gets the leader ID, Member status, the count and a
        // copy of the slots. Each member also takes the leader's Traffic reference.
        for ( int i = 1; i <= player.Team.PartnerNum; i++ )
        {
            CBasePlayer playerMatch = WL.GameManager.HumManage.FindPlayer( player.Team.Partner[i].ID );
            if ( playerMatch == null ) continue;

            playerMatch.Team.LeaderID = player.ID;
            playerMatch.TeamStatus = E_TeamStatus.Member;
            playerMatch.Team.PartnerNum = player.Team.PartnerNum;

            if ( playerMatch.Team.Partner == null )
            {
                playerMatch.Team.Partner = new TCY_Partner[4];
            }
            for ( int j = 1; j <= player.Team.PartnerNum; j++ )
            {
                playerMatch.Team.Partner[j] = player.Team.Partner[j];
            }

            //取得队长乘载物件的捕捉编号 2011/7/27
            playerMatch.Traffic = player.Traffic;
            playerMatch.RefreshFollowTarget();
        }


        //以下队长处理
        if ( WL.InGamePlayer.Team.LeaderID == iPID )
        {
            // 2011/8/8 执行encodelayeradd收送通告角色资讯
            WL.GameManager.HumManage.AddOtherPlayersAllToScene();

            //两种队员不同的位置
            {
                // The joiner's position and visibility are set again here. This is done after
                // AddOtherPlayersAllToScene.
                if (playerJoin.Role && player.Role)
                {
                    playerJoin.Role.transform.localPosition = player.Role.transform.localPosition;
                    playerJoin.Role.PanelThisObj.alpha = 1f;
                }
            }
            AC_shortMsgForm.showMsg( "欢迎「" + playerJoin.Name + "」加入本队伍中", 2.0f );

            if ( Game.Logic.UIHandle.UI_GroupForm != null )
            {
                Game.Logic.UIHandle.UI_GroupForm.RefreshTeam();
            }

            //清空要求组队的队伍列表
            WantFollowIDList.Clear();
        }

        //以下应对自己已是队员的处理
        {
            //队伍发送ENCODE_PLAYERLAYERADD，会把地图界面关掉
            //重开界面,20120316
            if ( gGameRuleFunc.IsFurSysSceneNum( WL.InGamePlayer.SceneNum ) )
            {
                // In scenes where IsFurSysSceneNum is true, the inn and bank forms are closed
                // whenever a join is handled. This does not depend on which team the player
                // joined.
                if ( Game.Logic.UIHandle.INNForm != null ) Game.Logic.UIHandle.INNForm.Disappear();
                if ( Game.Logic.UIHandle.UI_BankForm != null ) Game.Logic.UIHandle.UI_BankForm.Disappear();
            }
        }


        //应对队伍搭乘资讯傲 2011/7/20 都下载重搭
        //2011/7/23  移到角色下载后再同步同步体型相关
        if ( player.isTrafficTool == E_TrafficUse.Use )
        {
            // Every partner, including the joiner, is registered as a rider on the leader's
            // vehicle before RefreshTraffic rebuilds it.
            for ( int i = 1; i <= player.Team.PartnerNum; i++ )
            {
                player.Traffic.SetBackUser( player.Team.Partner[i].ID );
            }

            // 2011/9/8 追加，如果队长的交通工具有人那么重新下一次交通工具角色资讯
            //2011/9/20追加，交通工具用途拆开看到邛的函数执行
            player.Traffic.RefreshTraffic();
        }
    }


    /// <summary> 
    /// 区号登入初始化队伍资讯（对登入玩家）
    /// </summary>
    /// <param name="strPacket"></param> 
    /// <param name="iPos"></param>
    private void LoginInitTeam( string strPacket, ref int iPos )
    {
        // Each record has a leader ID, a count byte, and that many member IDs. The count must be
        // 0–3, because Tempmember only has slots 1–3.
        WantFollowIDList.Clear();
        //区号整封包重送，对其中一个人的队伍资讯 
        while ( iPos < strPacket.Length )
        {
            int iLeaderID = (int)CBaseConnect.PacketReadOne( strPacket, E_PacketReadType.eInt, ref iPos );//队长ID
            byte iTeamNumber = (byte)CBaseConnect.PacketReadOne( strPacket, E_PacketReadType.eByte, ref iPos );//队伍人数

            // A fresh array is created for each record, so slots above this record's count stay at
            // their default value.
            TCY_Partner[] Tempmember = new TCY_Partner[4];

            // All member IDs of a record are read before the leader lookup. This keeps iPos on the
            // next record even when the record is skipped.
            for ( int i = 1; i <= iTeamNumber; i++ )
            {
                int PartnerID = (int)CBaseConnect.PacketReadOne( strPacket, E_PacketReadType.eInt, ref iPos );//ID
                Tempmember[i].ID = PartnerID;
            }

            CBasePlayer Leader = WL.GameManager.HumManage.FindPlayer( iLeaderID );
            //登入的队长角色没载入,跳开组队资料
            if ( Leader == null ) { continue; }

            // The leader's LeaderID is set to its own ID, the same as in JoinTeam.
            Leader.TeamStatus = E_TeamStatus.Leader;
            Leader.Team.LeaderID = iLeaderID;
            Leader.Team.PartnerNum = iTeamNumber;

            if ( Leader.Team.Partner == null )
            {
                Leader.Team.Partner = new TCY_Partner[4];
            }
            for ( int i = 1; i <= Leader.Team.PartnerNum; i++ )
            {
                Leader.Team.Partner[i] = Tempmember[i];
            }
            if ( Leader.GoFightNpc != null ) { Leader.GoFightNpc.Visible = false; }

            // Members are set up from the record itself, not from the leader's slots. Members who
            // are not loaded are skipped.
            for ( int i = 1; i <= iTeamNumber; i++ )
            {
                CBasePlayer FindPlayer = WL.GameManager.HumManage.FindPlayer( Tempmember[i].ID );
                if ( FindPlayer == null )
                {
                    continue;
                }
                FindPlayer.TeamStatus = E_TeamStatus.Member;
                FindPlayer.Team.LeaderID = Leader.ID;
                FindPlayer.Team.PartnerNum = iTeamNumber;

                if ( FindPlayer.Team.Partner == null )
                {
                    FindPlayer.Team.Partner = new TCY_Partner[4];
                }
                for ( int j = 1; j <= iTeamNumber; j++ )
                {
                    FindPlayer.Team.Partner[j] = Tempmember[j];
                }
                if ( FindPlayer.GoFightNpc != null ) { FindPlayer.GoFightNpc.Visible = false; }
            }
        }
    }

    //=============邀请队伍============
    private void RevInvite( string strPacket, ref int iPos )
    {
        // While the local player is using a vehicle, the method returns before reading the inviter
        // ID. No reply is sent from here and no invite is stored.
        if ( WL.InGamePlayer == null ) return;

        if ( WL.InGamePlayer.isTrafficTool == E_TrafficUse.Use )
        {
            AC_shortMsgForm.showMsg( "请先取消交通工具", 1.2f );
            return;
        }
        int iPID = (int)CBaseConnect.PacketReadOne( strPacket, E_PacketReadType.eInt, ref iPos );
        //检查有没有人再送组队要求 有的话拒绝
        if ( WL.GameManager.FriendManager.RequestID > 0 ||
              WL.GameManager.OrganManager.RequestID > 0 ||
              iAskFollowID != 0 || iInviteID != 0 || WL.IsFighting
            || WL.GameManager.MovieDataMgr.IsMoviePlaying
            )
        {
            // The busy auto-reply for invites uses option 2, the same code RefuseInvite sends. The
            // follow-request path uses 3 instead.
            WL.GameManager.FConnect.SedMessage( (byte)E_Protocol.C_TeamRelated, (byte)E_RelatedOption.eOpInviteTeaming,
                        CBaseConnect.ByteToChar( 2 ) + CBaseConnect.IntToChar( iPID ) );
            return;
        }

        // The invite is stored and the timer is restarted, so Update answers with option 3 after
        // ten seconds if neither button is clicked.
        iInviteID = iPID;
        m_fWaitResponeTime = 0;
        CBasePlayer player = WL.GameManager.HumManage.FindPlayer( iInviteID );
        Se_TalkMsgFormPlus.SetTalkingHuman( player, false );

        // The callbacks read iInviteID when the player clicks, so they answer whichever invite is
        // pending at that moment.
        Se_TalkMsgFormPlus.showMsg( () => AcceptInvite(), () => RefuseInvite(), "我有这个荣幸,请你加入我的队伍吗?",true );
    }

    /// <summary>
    /// Every early return leaves iInviteID set. The Update timeout then answers the invite with
    /// option 3.
    /// </summary>
    private void AcceptInvite()
    {
        //--------加入条件检查------
        if ( WL.InGamePlayer == null ) return;
        if ( WL.InGamePlayer.Team.PartnerNum >= 3 ) return;
        if ( WL.InGamePlayer.isTrafficTool == E_TrafficUse.Use )
        {
            AC_shortMsgForm.showMsg( "请先取消交通工具", 1.2f );
            return;
        }
        {
            CBasePlayer player = WL.GameManager.HumManage.FindPlayer( iInviteID );
            if ( player == null ) { return; }
            // The capacity test is the same as in AcceptTeam, but it is applied to the inviter's
            // vehicle and the inviter's team count.
            if ( player.isTrafficTool == E_TrafficUse.Use &&
                player.Traffic != null && player.Traffic.Capacity <= player.Team.PartnerNum + 1 )
            {
                AC_shortMsgForm.showMsg( "乘载人数已达上限", 1.5f );
                return;
            }
            {
                // Blocked when the inviter is using a vehicle while we are riding a pet.
                if ( player.isTrafficTool == E_TrafficUse.Use &&
                    WL.InGamePlayer.isRiding )
                {
                    AC_shortMsgForm.showMsg( "邀请的玩家已乘坐交通工具", 1.5f );
                    return;
                }
                // While we are transformed, we cannot join an inviter who is on a vehicle or
                // bathing.
                if ( WL.InGamePlayer.BodyOffId != 0 )
                {
                    if ( player.isTrafficTool == E_TrafficUse.Use )
                    {
                        AC_shortMsgForm.showMsg( "变身不能搭乘交通工具", 2 ); return;
                    }
                    if ( player.isDoBathSpring )
                    {
                        AC_shortMsgForm.showMsg( "变身不能泡澡", 2 ); return;
                    }
                    if ( player.isDoBathinHome )
                    {
                        AC_shortMsgForm.showMsg( "变身不能泡澡", 2 ); return;
                    }
                }
            }
        }
        // Accept reply is option 1 followed by the inviter ID. The pending invite is cleared after
        // the send.
        WL.GameManager.FConnect.SedMessage( (byte)E_Protocol.C_TeamRelated, (byte)E_RelatedOption.eOpInviteTeaming,
            CBaseConnect.ByteToChar( 1 ) + CBaseConnect.IntToChar( iInviteID ) );
        iInviteID = 0;
    }

    private void RefuseInvite()
    {
        // Refuse reply is option 2. It is sent without any checks.
        WL.GameManager.FConnect.SedMessage( (byte)E_Protocol.C_TeamRelated, (byte)E_RelatedOption.eOpInviteTeaming,
                     CBaseConnect.ByteToChar( 2 ) + CBaseConnect.IntToChar( iInviteID ) );
        iInviteID = 0;
    }

    //=========邀请队伍结果==============
    private void RevInviteAns( string strPacket, ref int iPos )
    {
        // Reads the answer byte, then the player ID. WantFollowIDList is neither checked nor
        // changed here. If the player is not loaded, no message is shown.
        byte btIsAccept = (byte)CBaseConnect.PacketReadOne( strPacket, E_PacketReadType.eByte, ref iPos );
        int iPlayerID = (int)CBaseConnect.PacketReadOne( strPacket, E_PacketReadType.eInt, ref iPos );

        //取角色名
        CBasePlayer player = WL.GameManager.HumManage.FindPlayer( iPlayerID );
        if ( player == null ) { return; }
        switch (btIsAccept)
        {
            case (byte)E_InviteTeamingResult.Yes:
                AC_shortMsgForm.showMsg( player.Name + "同意你的邀请", 1f );
                break;
            case (byte)E_InviteTeamingResult.No:
                AC_shortMsgForm.showMsg( player.Name + "拒绝你的邀请", 1f );
                break;
            case (byte)E_InviteTeamingResult.Busy:
                AC_shortMsgForm.showMsg( player.Name + "忙碌中", 1f );
                break;
        }
    }

    private void TeamFailMsg( string strPacket, ref int iPos )
    {
        // Codes 1–3 always show a message. Codes 4 and 5 show one only when the local player is in
        // the scene range 12921–12934 or in scene 10991. Other codes, and codes 4 and 5 in any
        // other scene, produce no message.
        byte btFailID = (byte)CBaseConnect.PacketReadOne( strPacket, E_PacketReadType.eByte, ref iPos );
        switch (btFailID)
        {
            case 1:
                AC_shortMsgForm.showMsg( "对方对伍人数己满", 1.2f );
                break;
            case 2:
                AC_shortMsgForm.showMsg( "本队人数己满", 1.2f );
                break;
            case 3:
                AC_shortMsgForm.showMsg( "该玩家忙碌中,暂无法组队", 1.2f );
                break;
            case 4:
                if ( WL.InGamePlayer != null )
                {
                    // The two scene tests are separate ifs, but their ranges do not overlap, so at
                    // most one message is shown.
                    if ( WL.InGamePlayer.SceneNum >= 12921 && WL.InGamePlayer.SceneNum <= 12934 )
                    {
                        AC_shortMsgForm.showMsg( "你在试炼之塔挑战的楼层低于此队伍!无法与本队伍组队。", 1.2f );
                    }
                    if ( WL.InGamePlayer.SceneNum == 10991 )
                    {
                        AC_shortMsgForm.showMsg( "不可与战胜场次比自己多的玩家组队喔!", 1.2f );
                    }
                }
                break;
            case 5:
                if ( WL.InGamePlayer != null )
                {
                    if ( WL.InGamePlayer.SceneNum >= 12921 && WL.InGamePlayer.SceneNum <= 12934 )
                    {
                        AC_shortMsgForm.showMsg( "对方在试炼之塔挑战的楼层低于本队伍，因此无法入队。", 1.2f );
                    }
                    if ( WL.InGamePlayer.SceneNum == 10991 )
                    {
                        AC_shortMsgForm.showMsg( "不可让战胜场次比自己低的人入队喔!", 1.2f );
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 收到老大把队长传过来的对话队长是否要接受
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    private void RevAckAssignLeader( string strPacket, ref int iPos )
    {
        // Reads the proposing leader's ID. An Error answer is sent if that player is not loaded or
        // does not list us in its partner slots. Otherwise the three-button prompt is shown.
        if ( WL.InGamePlayer == null ) return;

        bool IsFound = false;
        int iLeader = (int)CBaseConnect.PacketReadOne( strPacket, E_PacketReadType.eInt, ref iPos );

        CBasePlayer leaderPlayer = WL.GameManager.HumManage.FindPlayer( iLeader );
        if ( leaderPlayer == null )
        {
            // Error answers use the AskIsread sub-option followed by a reason byte, the same
            // layout that DoNo and DoNoResPonse use.
            WL.GameManager.FConnect.SedMessage( (byte)E_Protocol.C_TeamRelated, (byte)E_RelatedOption.eOpkAssignLeader,
                CBaseConnect.ByteToChar( (byte)E_AssignLeaderOption.AskIsread ) + CBaseConnect.ByteToChar( (byte)E_AssignLeaderRequest.Error ) );
            return;
        }
        for ( int i = 1; i <= leaderPlayer.Team.PartnerNum; i++ )
        {
            if ( leaderPlayer.Team.Partner[i].ID == WL.InGamePlayer.ID )
            {
                IsFound = true;
                break;
            }
        }
        if ( !IsFound )
        {
            WL.GameManager.FConnect.SedMessage( (byte)E_Protocol.C_TeamRelated, (byte)E_RelatedOption.eOpkAssignLeader,
                CBaseConnect.ByteToChar( (byte)E_AssignLeaderOption.AskIsread ) + CBaseConnect.ByteToChar( (byte)E_AssignLeaderRequest.Error ) );
            return;
        }
        // The third callback, DoNoResPonse, is given to the dialog apart from the yes and no
        // buttons.
        Se_TalkMsgFormPlus.showMsg( DoYes, DoNo, DoNoResPonse, "你愿意担任这个队伍的队长吗？", true );
    }

    void DoYes()
    {
        // Agreeing sends only the Ack sub-option, with no reason byte.
        WL.GameManager.FConnect.SedMessage( (byte)E_Protocol.C_TeamRelated, (byte)E_RelatedOption.eOpkAssignLeader,
            CBaseConnect.ByteToChar( (byte)E_AssignLeaderOption.Ack ) );
    }
    void DoNo()
    {
        WL.GameManager.FConnect.SedMessage( (byte)E_Protocol.C_TeamRelated, (byte)E_RelatedOption.eOpkAssignLeader,
            CBaseConnect.ByteToChar( (byte)E_AssignLeaderOption.AskIsread ) + CBaseConnect.ByteToChar( (byte)E_AssignLeaderRequest.Reject ) );
    }
    void DoNoResPonse()
    {
        WL.GameManager.FConnect.SedMessage( (byte)E_Protocol.C_TeamRelated, (byte)E_RelatedOption.eOpkAssignLeader,
            CBaseConnect.ByteToChar( (byte)E_AssignLeaderOption.AskIsread ) + CBaseConnect.ByteToChar( (byte)E_AssignLeaderRequest.NoResPonse ) );
    }


    /// <summary>
    /// 收到s 送来讯息
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    private void RevMsg( string strPacket, ref int iPos )
    {
        // Only the No case reads an extra field, the refusing player's ID. The other cases read
        // nothing more, and isTeams shows nothing.
        byte iMsgType = (byte)CBaseConnect.PacketReadOne( strPacket, E_PacketReadType.eByte, ref iPos );

        int iPID;
        switch (iMsgType)
        {
            case ((byte)E_AssignLeaderResult.No):
                iPID = (int)CBaseConnect.PacketReadOne( strPacket, E_PacketReadType.eInt, ref iPos );
                CBasePlayer playerMatch = WL.GameManager.HumManage.FindPlayer( iPID );
                // When the refusing player is not loaded, no message is shown.
                if ( playerMatch != null )
                {
                    AC_shortMsgForm.showMsg( playerMatch.Name + "拒绝接任这个队伍的队长", 2 );
                }
                break;

            case (byte)E_AssignLeaderResult.NotResponse:
                AC_shortMsgForm.showMsg( "对方无回应", 2 );
                break;

            case (byte)E_AssignLeaderResult.isTeams:
                break;

            case (byte)E_AssignLeaderResult.Busy:
                AC_shortMsgForm.showMsg( "对方忙碌中", 2 );
                break;
        }
    }

    /// <summary>
    /// 指派新队长收到消息
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    private void RevAssignNewLeader( string strPacket, ref int iPos )
    {
        // Reads the current leader ID and then the new leader ID. Both players must be loaded, or
        // nothing changes.
        int iLeaderID = (int)CBaseConnect.PacketReadOne( strPacket, E_PacketReadType.eInt, ref iPos );
        int iNewLeaderID = (int)CBaseConnect.PacketReadOne( strPacket, E_PacketReadType.eInt, ref iPos );

        CBasePlayer leaderPlayer = WL.GameManager.HumManage.FindPlayer( iLeaderID );
        CBasePlayer newLeaderPlayer = WL.GameManager.HumManage.FindPlayer( iNewLeaderID );

        if ( ( leaderPlayer == null ) || ( newLeaderPlayer == null ) )
        {
            return;
        }

        // leaderPlayer becomes the leader of its own team.
        leaderPlayer.Team.LeaderID = iLeaderID;

        // A slot holding iLeaderID is rewritten to iNewLeaderID. For example, slots [5, 7, 9] with
        // iLeaderID 7 and iNewLeaderID 4 become [5, 4, 9].
        for ( int i = 1; i <= leaderPlayer.Team.PartnerNum; i++ )
        {
            if ( leaderPlayer.Team.Partner[i].ID == iLeaderID )
            {
                leaderPlayer.Team.Partner[i].ID = iNewLeaderID;
            }
        }

        leaderPlayer.TeamStatus = E_TeamStatus.Leader;
        leaderPlayer.RefreshFollowTarget();

        // Every loaded partner is made a Member of iLeaderID and gets a copy of the count and the
        // slots.
        for ( int i = 1; i <= leaderPlayer.Team.PartnerNum; i++ )
        {
            CBasePlayer partner = WL.GameManager.HumManage.FindPlayer( leaderPlayer.Team.Partner[i].ID );
            if ( partner == null ) continue;

            partner.Team.LeaderID = iLeaderID;
            partner.TeamStatus = E_TeamStatus.Member;
            partner.Team.PartnerNum = leaderPlayer.Team.PartnerNum;

            if ( partner.Team.Partner == null )
            {
                partner.Team.Partner = new TCY_Partner[4];
            }
            for ( int j = 1; j <= leaderPlayer.Team.PartnerNum; j++ )
            {
                partner.Team.Partner[j] = leaderPlayer.Team.Partner[j];
            }

            partner.RefreshFollowTarget();
        }

        //两种队员不同的位置
        if (newLeaderPlayer.Role && leaderPlayer.Role)
        {
            // Position is copied from leaderPlayer to newLeaderPlayer.
            newLeaderPlayer.Role.transform.localPosition = leaderPlayer.Role.transform.localPosition;
        }
        // The message depends on whether the local player is the leader or one of the listed
        // partners. Partners in IsFurSysSceneNum scenes also have the inn and bank forms closed.
        if ( leaderPlayer.Team.LeaderID == WL.InGamePlayer.ID )
        {
            AC_shortMsgForm.showMsg( newLeaderPlayer.Name + "指定你为新队长", 2.0f );
        }
        else
        {
            for ( int i = 1; i <= leaderPlayer.Team.PartnerNum; i++ )
            {
                if ( leaderPlayer.Team.Partner[i].ID == WL.InGamePlayer.ID )
                {
                    if ( gGameRuleFunc.IsFurSysSceneNum( WL.InGamePlayer.SceneNum ) )
                    {
                        if ( Game.Logic.UIHandle.INNForm != null ) Game.Logic.UIHandle.INNForm.Disappear();
                        if ( Game.Logic.UIHandle.UI_BankForm != null ) Game.Logic.UIHandle.UI_BankForm.Disappear();
                    }
                    AC_shortMsgForm.showMsg( leaderPlayer.Name + "接任为队长", 2.0f );
                }
            }
        }
        //送个队伍通讯界面刷新吧
        if ( WL.InGamePlayer.Team.LeaderID == iLeaderID &&
            Game.Logic.UIHandle.UI_GroupForm != null )
        {
            // The group form is refreshed only when the local player's own leader is iLeaderID.
            Game.Logic.UIHandle.UI_GroupForm.RefreshTeam();
        }
    }

    //======请求加入队伍======
    public void RequestAddTeam( CBasePlayer wantFollowPlayer )
    {
        // The local player's own state is checked before the target's. The request carries only
        // the target ID, with no option byte, and the ID is recorded so that the later
        // eOpAskPlayerTeamRes is reported.
        Cplayer playerMe = WL.InGamePlayer;
        if ( playerMe == null ) return;

        //换交通工具
        if ( playerMe.isTrafficTool == E_TrafficUse.Use )
        {
            AC_shortMsgForm.showMsg( "请先取消交通工具", 1.5f );
            return;
        }
        //上下交通工具
        if ( playerMe.byTraOrgIdx != 0 )
        {
            AC_shortMsgForm.showMsg( "搭乘大型交通工具中，不能组队", 1.5f );
            return;
        }
        //送交易中不能组队 2012/5/8 修正摆摊中不能组队
        if ( playerMe.isVender || playerMe.isStallPet || playerMe.isStallUtensil )
        {
            AC_shortMsgForm.showMsg( "摆摊中,不可组队", 1.5f );
            return;
        }
        // A null target is checked only after the local-state checks, so those messages can still
        // appear without a target.
        if ( wantFollowPlayer == null ) return;
        if ( wantFollowPlayer.isVender || wantFollowPlayer.isStallPet || wantFollowPlayer.isStallUtensil )
        {
            AC_shortMsgForm.showMsg( "对方摆摊中，取消动作", 1.5f );
            return;
        }
        // The capacity test uses the target's vehicle and the target's team count, because we
        // would ride with the target's team.
        if ( wantFollowPlayer.isTrafficTool == E_TrafficUse.Use &&
            wantFollowPlayer.Traffic != null && wantFollowPlayer.Traffic.Capacity <= wantFollowPlayer.Team.PartnerNum + 1 )
        {
            AC_shortMsgForm.showMsg( "乘载人数已达上限", 1.5f );
            return;
        }
        if ( wantFollowPlayer.byTraOrgIdx != 0 )
        {
            AC_shortMsgForm.showMsg( "搭乘大型交通工具中，不能组队", 1.5f );
            return;
        }

        WL.GameManager.FConnect.SedMessage( (byte)E_Protocol.C_TeamRelated, (byte)E_RelatedOption.eOpAskPlayerTeamReq,
            CBaseConnect.IntToChar( wantFollowPlayer.ID ) );
        // The ID is added only after the send, and only when every check passed.
        WantFollowIDList.Add( wantFollowPlayer.ID );
    }

    //======邀请加入队伍======
    public void InviteAddTeam( CBasePlayer wantFollowPlayer )
    {
        // The capacity test here uses the local player's own vehicle, because the invited player
        // would join our team.
        if ( WL.InGamePlayer == null ) return;

        if ( WL.InGamePlayer.isTrafficTool == E_TrafficUse.Use &&
        WL.InGamePlayer.Traffic != null && WL.InGamePlayer.Traffic.Capacity <= WL.InGamePlayer.Team.PartnerNum + 1 )
        {
            AC_shortMsgForm.showMsg( "乘载人数已达上限", 1.5f );
            return;
        }
        //上下交通工具与取消（2011/8/8）
        if ( WL.InGamePlayer.byTraOrgIdx != 0 )
        {
            AC_shortMsgForm.showMsg( "搭乘大型交通工具中，不能组队", 1.5f );
            return;
        }

        if ( wantFollowPlayer == null ) return;
        //邀请组队时检查有没有送交易功能（正在摆摊）不能送 2012/5/8
        //送出邀请时要检查自己与对方状态
        if ( WL.InGamePlayer.isVender || WL.InGamePlayer.isStallPet || WL.InGamePlayer.isStallUtensil )
        {
            AC_shortMsgForm.showMsg( "摆摊中,不可组队", 1.5f );
            return;
        }
        if ( wantFollowPlayer.isVender || wantFollowPlayer.isStallPet || wantFollowPlayer.isStallUtensil )
        {
            AC_shortMsgForm.showMsg( "对方摆摊中，取消动作", 1.5f );
            return;
        }
        //2011/7/25 检查交通工具搭乘身份，是自己就算了
        if ( wantFollowPlayer.isTrafficTool == E_TrafficUse.Use )
        {
            AC_shortMsgForm.showMsg( "该玩家已乘坐交通工具", 1.5f );
            return;
        }
        //送指定角色尖对方角色已登出时，他的byTraOrgIdx可能是空的，这时会与其他角色混肴，ACCEPT会造成混淆
        if ( wantFollowPlayer.byTraOrgIdx != 0 )
        {
            AC_shortMsgForm.showMsg( "搭乘大型交通工具中，不能组队", 1.5f );
            return;
        }

        WL.GameManager.FConnect.SedMessage( (byte)E_Protocol.C_TeamRelated, (byte)E_RelatedOption.eOpInviteTeamingReq,
                    CBaseConnect.IntToChar( wantFollowPlayer.ID ) );
        // Invite targets go into the same list as follow requests. RevInviteAns does not consult
        // it, so these entries stay until the list is cleared.
        WantFollowIDList.Add( wantFollowPlayer.ID );
    }

    /// <summary>
    /// 检查是否为我的队伍中成员,无队伍回传false 
    /// 不茍同判断自己到底邛几人队伍,有没有编进队伍里
    /// </summary>
    /// <param name="iPlayerID"></param>
    /// <returns></returns>
    public bool IsInPlayerTeam( int iPlayerID )
    {
        // Returns false when there is no local player or no team status. Otherwise a match on the
        // leader ID or on any slot from 1..PartnerNum returns true.
        Cplayer player = WL.InGamePlayer;
        if ( !player ) { return false; }
        //没有队伍
        if ( player.TeamStatus == 0 )
        {
            return false;
        }

        //若指定目标为队长
        if ( player.Team.LeaderID == iPlayerID )
        {
            // For a team leader, Team.LeaderID holds its own ID, so passing your own ID returns
            // true while you lead a team.
            return true;
        }


        //检查队员列表中是否有指定目标
        for ( int i = 1; i <= player.Team.PartnerNum; i++ )
        {
            // Only slots up to PartnerNum are searched, so stale IDs in higher slots do not count
            // as members.
            if ( player.Team.Partner[i].ID == iPlayerID )
            {
                return true;
            }
        }

        return false;
    }
}
