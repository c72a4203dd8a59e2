/*
 * Runs the client side of the PK feature: joining and leaving the match queue, tracking queued
 * players, energy, the three treasure reward slots, the daily top-ten reward, the offline-fight
 * setting, total win counts and paged ranking lists. Outgoing requests go through
 * FConnect.SedMessage, mostly with first argument 183 and an E_CL_PkTcpType code. Many requests
 * set an m_IsSending flag that blocks repeats until a reply handler or a timer clears it. Replies
 * enter through RevPacketFromGS, which picks a reader by kind byte; each reader consumes fields
 * from strPacket by advancing iPos, stores results here or on the player, then refreshes UIHandle
 * forms. Ranking lists sit in arrays indexed from 1 and are shown in pages of four (top list) or
 * five (review lists), tracked by zero-based page fields that ResetOnLogout clears.
 */
using Game.Connect;
using Game.Logic;
using Game.Type;
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Utility;
using Game.Type.Role;

/// <summary>
/// Uses Invoke, IsInvoking and CancelInvoke from its base with method names as strings, so renaming
/// CheckIsInPkQueue, ClearRewardFlagInfo or CountTreasureResetSec also needs those strings changed.
/// </summary>
public class CPkManager : CBaseManage
{
    /// <summary>
    /// Value kept per queued player in m_Dic_PkPlayers. Because it is a struct, a value read out of
    /// the dictionary is a copy, and ChangePKStatus must write the changed copy back by key for the
    /// change to stick.
    /// </summary>
    public struct rPkPlayerInfo
    {
        /// <summary>
        /// Only LoginRevInFightInfo sets this from the packet; entries made by LoginRevInfo and
        /// AddOnePlayerInfo keep the default 0.
        /// </summary>
        public int VictoryCount;
        /// <summary>
        /// Set true by ChangePKStatus and LoginRevInFightInfo when the server reports the player in
        /// a fight; entries made by AddOnePlayerInfo start false.
        /// </summary>
        public bool IsPking;
    }

    /// <summary>
    /// Total win count per player ID, filled by RefreshTotalWinNum from DC_WIN packets or outside
    /// callers and read through GetTotalWinNum.
    /// </summary>
    private Dictionary<int, int> m_Dic_TotalWinNum = new Dictionary<int, int>();
    /// <summary>
    /// Queued players keyed by player ID. Only IDs that HumManage.FindPlayer resolves are added, so
    /// this holds the queued players this client knows about. Its count decides whether the main
    /// form's invite button is shown.
    /// </summary>
    private Dictionary<int, rPkPlayerInfo> m_Dic_PkPlayers = new Dictionary<int, rPkPlayerInfo>();
    /// <summary>
    /// State byte for treasure slots 1 to 3; index 0 is never read by the slot loops.
    /// SendGetDailyRewardOrResetTreasure sends a claim for values 1 and 3 and opens the reset
    /// confirmation for 2. JoinPkSequence counts a slot as taken when both this and TreasuresKind
    /// are nonzero.
    /// </summary>
    public byte[] PkRewards = new byte[4];
    /// <summary>
    /// Treasure kind for slots 1 to 3, paired by index with PkRewards; RevNewTreasure receiving
    /// kind 0 and level 0 for a slot reports that slot cleared.
    /// </summary>
    public ushort[] TreasuresKind = new ushort[4];
    /// <summary>
    /// Passed to ThingManage.FindEmpty before the daily top-ten reward is claimed; a return of 0 is
    /// taken as no room in the bag.
    /// </summary>
    private const ushort C_Sample1GridItemID = 55164;
    /// <summary>
    /// Organisation review list, one entry per position 1 to 100; RevReviewTop100OrganList fills
    /// from 1 and blanks the rest.
    /// </summary>
    public Game.Type.T_OrganWin[] Top100List = new Game.Type.T_OrganWin[101];
    /// <summary>
    /// Top ranking entries where slot i holds rank i. Slots 1 to 100 come from the main DC_K packet
    /// and slots from 101 up from its follow-up part.
    /// </summary>
    private T_OnePkRankStr[] m_Top_X00_Infos = new T_OnePkRankStr[301];
    /// <summary>
    /// Personal review ranking laid out the same way as m_Top_X00_Infos.
    /// </summary>
    private T_OnePkRankStr[] m_ReviewTop_300_Infos = new T_OnePkRankStr[301];
    /// <summary>
    /// Count reported by the server, kept uncapped even though the main packet stores at most 100;
    /// it bounds the 101-and-up read and the paging. A value of 0 makes DoFirstTimeTop300InfoCheck
    /// request the list.
    /// </summary>
    private ushort m_uTop100_TotalNum;
    private ushort m_uReviewTop300_TotalNum;
    private ushort m_uReviewTop100Org_TotalNum;
    /// <summary>
    /// Zero-based page shown in the top list: page p covers ranks p*4+1 to p*4+4, so page 2 shows
    /// ranks 9 to 12.
    /// </summary>
    private byte m_byTop100_NowShowingBegin_PageNum;
    /// <summary>
    /// Zero-based review pages use five entries: page p covers p*5+1 to p*5+5.
    /// </summary>
    private byte m_byReviewTop300_NowShowingBegin_PageNum;
    private byte m_byReviewOrgTop100_NowShowing_PageNum;
    /// <summary>
    /// Compared against E_OffLineFightFlagType values; overwritten by the server in LoginRevInfo
    /// and RevOffLineFightFlag.
    /// </summary>
    private byte m_OfflineFightFlag = 1;
    /// <summary>
    /// Seconds left in the last-minute treasure reset countdown; set back to 60 when the countdown
    /// ends and on logout.
    /// </summary>
    private byte m_byTreasureResetSec = 60;
    /// <summary>
    /// Public labels rebuilt here whenever the reset time changes, followed by a call to
    /// UI_PkForm.SetTreasureResetTimeLabel.
    /// </summary>
    public string m_ResetRewardTimestr = string.Empty;
    public string m_NewResetRewardTimestr2 = string.Empty;
    /// <summary>
    /// Slot index sent with the CL_GDR request; set by SendGetDailyRewardOrResetTreasure and
    /// cleared to 0 by ClearRewardFlagInfo.
    /// </summary>
    private byte bySendResetTreasureIndex;
    /// <summary>
    /// True while the server reports a pending treasure reset (type 1); CountTreasureResetSec stops
    /// counting when it is false.
    /// </summary>
    private bool m_IsShowTreasureResetTime;
    /// <summary>
    /// Set from outside to ask for ShowMeAndNearbyRank to run once the 101-and-up part of the top
    /// ranking has been read.
    /// </summary>
    private bool m_IsWaitingForShowMyRank;
    /// <summary>
    /// In-flight guards: each is set when its request is sent and stops a second send until a reply
    /// handler, a timer or ResetOnLogout clears it.
    /// </summary>
    private bool m_IsSendingQuitQueueRequire;
    private bool m_IsSendingJoinQueueRequire;
    private bool m_IsSendingUseGreenDimondRegainEnergy;
    private bool m_IsSendingNearByRankRequire;
    private bool m_IsSendingTop10RankRequire;
    private bool m_IsSendingReviewTop10RankRequire;
    private bool m_IsSendGetRewardRequire;
    private bool m_IsSendingOneDayRankReWardRequire;
    /// <summary>
    /// Set when a DC_PK_TODAY_10RANK arena result names this player and cleared when a today
    /// top-ten list with entries arrives.
    /// </summary>
    private bool m_bDontShowTodayRank10;
    public CPkManager()
    {
    }

    public byte OfflineFightFlag
    {
        get { return m_OfflineFightFlag; }
        set { m_OfflineFightFlag = value; }
    }


    public bool mIsWaitingForShowMyRank
    {
        get { return m_IsWaitingForShowMyRank; }
        set { m_IsWaitingForShowMyRank = value; }
    }
    /// <summary>
    /// The private setters keep these flags writable only inside this class; other code can just
    /// read them.
    /// </summary>
    public bool mIsSendingQuitQueueRequire
    {
        get { return m_IsSendingQuitQueueRequire; }
        private set { m_IsSendingQuitQueueRequire = value; }
    }
    public bool mIsSendingJoinQueueRequire
    {
        get { return m_IsSendingJoinQueueRequire; }
        private set { m_IsSendingJoinQueueRequire = value; }
    }
    public bool mIsSendingUseGreenDimondRegainEnergy
    {
        get { return m_IsSendingUseGreenDimondRegainEnergy; }
        private set { m_IsSendingUseGreenDimondRegainEnergy = value; }
    }
    public bool mIsSendingNearByRankRequire
    {
        get { return m_IsSendingNearByRankRequire; }
        private set { m_IsSendingNearByRankRequire = value; }
    }
    public bool mIsSendingTop10RankRequire
    {
        get { return m_IsSendingTop10RankRequire; }
        private set { m_IsSendingTop10RankRequire = value; }
    }
    public bool mIsSendingReviewTop10RankRequire
    {
        get { return m_IsSendingReviewTop10RankRequire; }
        private set { m_IsSendingReviewTop10RankRequire = value; }
    }
    public bool mIsSendGetRewardRequire
    {
        get { return m_IsSendGetRewardRequire; }
        private set { m_IsSendGetRewardRequire = value; }
    }
    public bool mIsSendingOneDayRankReWardRequire
    {
        get { return m_IsSendingOneDayRankReWardRequire; }
        private set { m_IsSendingOneDayRankReWardRequire = value; }
    }
    /// <summary>
    /// Current in-game player; may be null, which is why several methods check it before use.
    /// </summary>
    Cplayer Player { get { return WL.InGamePlayer; } }
    /// <summary>
    /// Setting this drives the UI: the PK form's match state when visible, the role's waiting
    /// message and the main form buttons.
    /// </summary>
    public bool IsInPkQueue
    {
        get { return m_IsInPkQueue; }
        set
        {
            // Side effects run only on a real change, so setting the same value twice does not
            // refresh the forms again.
            if (m_IsInPkQueue != value)
            {
                m_IsInPkQueue = value;

                if (null != UIHandle.UI_PkForm && UIHandle.UI_PkForm.GetVisible())
                {
                    UIHandle.UI_PkForm.SwitchMatchState(m_IsInPkQueue);
                }
                if (null != Player
                    && null != Player.Role)
                {
                    Player.Role.SetWaittingPKMsg(m_IsInPkQueue);
                }
                ShowMainformPKBtnMsg();
            }
        }
    }
    private bool m_IsInPkQueue;
    /// <summary>
    /// Entry point for joining the queue. It refuses with a short message while in a
    /// furniture-system scene, transformed, in a team or riding a large vehicle. It then decides
    /// between sending the join request, warning about full treasure slots, and warning about zero
    /// energy.
    /// </summary>
    public void JoinPkSequence()
    {
        if (null == Player)
        {
            return;
        }

        if (gGameRuleFunc.IsFurSysSceneNum(Player.SceneNum))
        {
            UIHandle.AC_shortMsgForm.showMsg("小屋中无法参加PK", 1.0f);
            return;
        }

        if (0 != Player.BodyOffId)
        {
            UIHandle.AC_shortMsgForm.showMsg("变身中无法参加PK", 1.0f);
            return;
        }

        if (Game.Type.Role.E_TeamStatus.Member == Player.TeamStatus
            || Game.Type.Role.E_TeamStatus.Leader == Player.TeamStatus)
        {
            UIHandle.AC_shortMsgForm.showMsg("组队中无法参加PK", 1.0f);
            return;
        }

        if (0 != Player.byTraOrgIdx)
        {
            UIHandle.AC_shortMsgForm.showMsg("搭乘大型交通工具不能参加PK", 1.0f);
            return;
        }

        // The send guard blocks a second join while one is already in flight.
        if (!mIsSendingJoinQueueRequire
            && null != Player)
        {
            string TipsMsg = string.Empty;
            byte Num = 0;
            // Counts slots 1 to 3 holding both a kind and a state; all three taken means no room
            // for a new treasure.
            for (byte i = 1; i <= 3; ++i)
            {
                if (0 != TreasuresKind[i]
                    && 0 != PkRewards[i])
                {
                    ++Num;
                }
            }

            // Only whether TipsMsg is empty is used below; its text is never shown from here, it
            // just marks that energy is zero.
            if (0 == Player.Energy)
            {
                TipsMsg += "[00FFFFFF]活力度不足" + '\n' + "胜场和战绩不会增加";
            }
            // Full slots take priority over the energy check: the no-space UI is shown with true
            // when energy is also zero and false otherwise, and nothing is sent.
            if (3 == Num)
            {
                if (TipsMsg == string.Empty)
                {
                    UIHandle.UI_PkForm.ShowNoTreasureSpaceUI(false);
                }
                else
                {
                    UIHandle.UI_PkForm.ShowNoTreasureSpaceUI(true);
                }
                return;
            }
            else if (TipsMsg == string.Empty)
            {
                // Free slot and some energy: join right away. With zero energy,
                // ShowEnergyShortageUI is shown instead.
                SendJoinPkSequence();
            }
            else//TipsMsg != string.Empty
            {
                UIHandle.UI_PkForm.ShowEnergyShortageUI();
            }
        }

    }

    /// <summary>
    /// Shows a confirmation with the low-energy text; OK sends the join request anyway and Cancel
    /// does nothing.
    /// </summary>
    public void CallShowNoEnergyUI()
    {
        string TipsMsg = "[00FFFFFF]活力度不足" + '\n' + "胜场和战绩不会增加";
        Action ActOnOK = () => { SendJoinPkSequence(); return; };
        Action ActOnCancel = () => { DoNothing(); return; };
        UIHandle.WarningMsgForm.showMsg(ActOnOK, ActOnCancel, TipsMsg);
    }

    /// <summary>
    /// Sends the queue registration with the player ID. It refuses while a stronghold fight is
    /// pending or joined, or while stalling. It does not check mIsSendingJoinQueueRequire itself;
    /// JoinPkSequence does before calling it.
    /// </summary>
    public void SendJoinPkSequence()
    {
        if (Player.mbyWaittingFight > 0
            || (null != WL.GameManager.OrgOccupiedBattleMgr && WL.GameManager.OrgOccupiedBattleMgr.mbSendJoinFight))
        {
            UIHandle.AC_shortMsgForm.showMsg("请先离开据点战", 1.0f);
            return;
        }

        if (Player.isVender
            || Player.isStallPet
            || Player.isStallUtensil)
        {
            UIHandle.AC_shortMsgForm.showMsg("摆摊中,取消操作", 1.0f);
            return;
        }
        // The join flag set next is cleared by NewPlayerInQueue or OldPlayerLeaveQueue for this
        // player, or by CheckIsInPkQueue.
        WL.GameManager.FConnect.SedMessage(183, (byte)E_CL_PkTcpType.CL_REQPKREGP, CBaseConnect.IntToChar(Player.ID));
        mIsSendingJoinQueueRequire = true;
        UIHandle.UI_PkForm.SwitchMatchState(true);
        // Timeout: if no queue entry for this player has arrived 8 seconds later, CheckIsInPkQueue
        // undoes the matching state. NewPlayerInQueue cancels this call when the entry arrives.
        base.Invoke("CheckIsInPkQueue", 8.0f);
    }
    /// <summary>
    /// Sends the PK energy refill request once per in-flight period; the RevEnergy DC_GD reply
    /// clears the flag.
    /// </summary>
    public void SendGreenDimondRegainEnergy()
    {
        if (!mIsSendingUseGreenDimondRegainEnergy)
        {
            WL.GameManager.FConnect.SedMessage(183, (byte)E_CL_PkTcpType.CL_GD, CBaseConnect.ByteToChar((byte)E_ActivityEnergyType.PK));
            mIsSendingUseGreenDimondRegainEnergy = true;
        }
        // Closes the refill dialog even when a request is already in flight and nothing new is
        // sent.
        UIHandle.UI_PkForm.CloseRegainEnergyUI();
    }
    /// <summary>
    /// Timer target from SendJoinPkSequence: if the player still isn't queued, it clears the join
    /// flag, shows the lost-link UI and switches the form out of matching.
    /// </summary>
    void CheckIsInPkQueue()
    {
        if (IsInPkQueue)
        {
            return;
        }
        mIsSendingJoinQueueRequire = false;
        UIHandle.UI_PkForm.ShowLostLinkUI();
        UIHandle.UI_PkForm.SwitchMatchState(false);
    }
    /// <summary>
    /// Cancel action for CallShowNoEnergyUI.
    /// </summary>
    void DoNothing()
    {
    }
    /// <summary>
    /// Sends the leave request once; there is no timer, so the flag stays set until a queue message
    /// for this player or ResetOnLogout clears it.
    /// </summary>
    public void QuitPkSequence()
    {
        if (!mIsSendingQuitQueueRequire
            && null != Player)
        {
            WL.GameManager.FConnect.SedMessage(183, (byte)E_CL_PkTcpType.CL_QRP, CBaseConnect.IntToChar(Player.ID));
            mIsSendingQuitQueueRequire = true;
        }
    }

    public void RequireQueueInfo()
    {
        WL.GameManager.FConnect.SedMessage(183, (byte)E_CL_PkTcpType.CL_REPLIST, string.Empty);
    }
    /// <summary>
    /// Dispatches one PK message by its kind byte. Each handler reads its fields from strPacket at
    /// iPos and advances iPos. Unknown kinds read nothing.
    /// </summary>
    public void RevPacketFromGS(byte Kind,
        string strPacket,
        ref int iPos)
    {
        switch (Kind)
        {
            case (byte)E_DC_PkTcpType.DC_NEWREP:
                NewPlayerInQueue(strPacket, ref iPos);
                    break;
            case (byte)E_DC_PkTcpType.DC_DELP:
                    OldPlayerLeaveQueue(strPacket, ref iPos);
                    break;
            case (byte)E_DC_PkTcpType.DC_REPLIST:
                    LoginRevInfo(strPacket, ref iPos);
                    break;
            case (byte)E_DC_PkTcpType.DC_PKSTATUS2I:
                    RevChangePKStatus(strPacket, ref iPos);
                    break;
            case (byte)E_DC_PkTcpType.DC_VCINFO:
                    RevMyVictoryCount(strPacket, ref iPos);
                    break;
            // Accepted but nothing is read or changed.
            case (byte)E_DC_PkTcpType.DC_INFIGHT:
                    break;
            case (byte)E_DC_PkTcpType.DC_K:
                    RevTop100Rank(strPacket, ref iPos);
                    break;
            case (byte)E_DC_PkTcpType.DC_AROUND_K:
                    RevNearByRank(strPacket, ref iPos);
                    break;
            case (byte)E_DC_PkTcpType.DC_NOT_IN_RANK:
                    RevNotInRank(strPacket, ref iPos);
                    break;
            case (byte)E_DC_PkTcpType.DC_DAILY_GIFT:
                    RevServerGetDaliyReward(strPacket, ref iPos);
                    break;
            case (byte)E_DC_PkTcpType.DC_ENERGY:
                    RevEnergy(strPacket, ref iPos);
                    break;
            case (byte)E_DC_PkTcpType.DC_PK_TODAY_10RANK:
                    RevPK_Today_10Rank(strPacket, ref iPos);
                    break;
            case (byte)E_DC_PkTcpType.DC_OFFLINEFIGHT:
                    RevOffLineFightFlag(strPacket, ref iPos);
                    break;
            case (byte)E_DC_PkTcpType.DC_WIN:
                    RevTotalWinNum(strPacket, ref iPos);
                    break;
            case (byte)E_DC_PkTcpType.DC_GUILD_PERSON_RANK_INFO:
                    RevReviewPersonalInfo(strPacket, ref iPos);
                    break;
            case (byte)E_DC_PkTcpType.DC_GUILD_CLAN_RANK_INFO:
                    RevReviewTop100OrganList(strPacket, ref iPos);
                    break;
        }
    }


    /// <summary>
    /// Rebuilds the queue state from a full listing. Layout: offline flag byte, total wins int,
    /// victory count ushort, three slots of (state byte, kind ushort), then queued player ID ints
    /// up to the end of the packet.
    /// </summary>
    private void LoginRevInfo(string strPacket, ref int iPos)
    {
        int iPID = 0;
        int iWinNum = 0;
        ushort uVictoryCount = 0;
        CBasePlayer pO = null;
        // The listing replaces the old queue contents instead of merging into them.
        m_Dic_PkPlayers.Clear();

        OfflineFightFlag = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        iWinNum = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
        uVictoryCount = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
        // Slot indices 1 to 3 match the other slot readers; each slot is pushed to the form as it
        // is read.
        for (byte i = 1; i <= 3; ++i)
        {
            PkRewards[i] = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            TreasuresKind[i] = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
            UIHandle.UI_PkForm.SetRewardSprShow(i, PkRewards[i],TreasuresKind[i]);
        }

        Cplayer InGamePlayer = WL.InGamePlayer;
        if (null != InGamePlayer)
        {
            InGamePlayer.PKWinNum_Total = iWinNum;
            InGamePlayer.PKVictoryCount = uVictoryCount;
        }

        // The ID list has no count and runs to the packet end; the 1000-pass cap bounds the loop
        // if iPos stops advancing.
        int ii = 0;
        while (iPos < strPacket.Length)
        {
            ii++;
            if (ii > 1000)
            {
                break;
            }

            iPID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            // IDs the player manager doesn't know are consumed but not stored.
            pO = WL.GameManager.HumManage.FindPlayer(iPID);
            if (null != pO)
            {
                rPkPlayerInfo Info;
                Info = new rPkPlayerInfo();
                m_Dic_PkPlayers.Add(iPID, Info);
            }
        }

        FreshPKFormInfo();
        ShowMainformPKBtnMsg();
    }
    /// <summary>
    /// Reads (ID int, victory count ushort) pairs to the packet end and marks each known player as
    /// fighting. Seeing this player's own ID sets IsInPkQueue.
    /// </summary>
    private void LoginRevInFightInfo(string strPacket, ref int iPos)
    {
        int iPID = 0;
        ushort uVictoryCount = 0;
        Cplayer InGamePlayer = WL.InGamePlayer;
        CBasePlayer pO = null;
        rPkPlayerInfo Info;
        bool bNeedFresh = false;
        while (iPos < strPacket.Length)
        {
            iPID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            uVictoryCount = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
            if (null != InGamePlayer && InGamePlayer.IsMe(iPID))
            {
                IsInPkQueue = true;
            }
            pO = WL.GameManager.HumManage.FindPlayer(iPID);
            if (null != pO)
            {
                Info = new rPkPlayerInfo();
                Info.IsPking = true;
                Info.VictoryCount = uVictoryCount;
                bNeedFresh = true;
                // New IDs are added already marked as fighting. Existing ones are flipped through
                // ChangePKStatus with its form refresh turned off, so the form is refreshed only
                // once after the loop.
                if (!m_Dic_PkPlayers.ContainsKey(iPID))
                {
                    m_Dic_PkPlayers.Add(iPID, Info);
                }
                else if (ChangePKStatus(iPID, true, false))
                {
                    bNeedFresh = true;
                }
            }
        }
        if (bNeedFresh)
        {
            FreshPKFormInfo();
        }
    }

    /// <summary>
    /// Second-level dispatch for the daily top-ten messages on a leading sub-type byte; the win
    /// broadcast sub-type reads nothing further.
    /// </summary>
    private void RevPK_Today_10Rank(string strPacket, ref int iPos)
    {
        byte PKType = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

        switch (PKType)
        {
            case (byte)E_DC_PkTcpType.DC_PK_TODAY_10RANK_QUERY_RES:
                Analyse10PkRankPlayersInfo(strPacket, ref iPos);
                break;
            case (byte)E_DC_PkTcpType.DC_PK_TODAY_10RANK_WIN_BROADCAST:
                break;
            case (byte)E_DC_PkTcpType.DC_PK_TODAY_10RANK_REWARD_STATUS_BROADCAST:
                RevCanGetOneDayPkReward(strPacket, ref iPos);
                break;
            case (byte)E_DC_PkTcpType.DC_PK_TODAY_10RANK_REWARD_ACQUIRE_RES:
                RevGetReward_Pk_10RankToday_Success(strPacket, ref iPos);
                break;
            case (byte)E_DC_PkTcpType.DC_PK_TODAY_10RANK_ARENA_RESULT_BROADCAST:
                RevResetGroupInfo(strPacket, ref iPos);
                break;
        }
    }
    /// <summary>
    /// Arena result broadcast: when it names this player, m_bDontShowTodayRank10 is set.
    /// </summary>
    void RevResetGroupInfo(string strPacket, ref int iPos)
    {
        int PlayerID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
        if (PlayerID == Player.ID)
        {
            m_bDontShowTodayRank10 = true;
        }
    }

    /// <summary>
    /// Reward status broadcast: a nonzero value for this player is stored as
    /// Player.Pk_RewardRank_Today and opens the top-ten reward UI; a zero value changes nothing.
    /// </summary>
    void RevCanGetOneDayPkReward(string strPacket, ref int iPos)
    {
        int PlayerID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
        byte CanGetReward = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

        if (PlayerID == Player.ID
            && 0 != CanGetReward)
        {
            Player.Pk_RewardRank_Today = CanGetReward;
            if (UIHandle.UI_PkForm)
            {
                UIHandle.UI_PkForm.OpenRank10UI();
            }

        }
    }

    /// <summary>
    /// Reads the daily top-ten list. Everything happens only while UI_PkForm exists, and the form's
    /// old entries are cleared before reading.
    /// </summary>
    void Analyse10PkRankPlayersInfo(string strPacket, ref int iPos)
    {
        if (null != UIHandle.UI_PkForm)
        {
            UIHandle.UI_PkForm.CleanOldInfos();
            T_OnePkRankStr PlayerInfoTmp;
            PlayerInfoTmp = new T_OnePkRankStr();

            // Header is target player ID and entry count. Entries are read only when the target is
            // this player; otherwise the rest of the packet is left unread.
            int PlayerID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            byte Num = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            if (Num > 0)
            {
                m_bDontShowTodayRank10 = false;
            }
            if (PlayerID == Player.ID)
            {
                // Each entry is ID int, wins ushort, sex, head style, two ints, level byte, name
                // length byte and name bytes; unlike the other rank lists there is no trailing job
                // byte. Positions go to the form starting at 1.
                for (int i = 1; i <= Num; ++i)
                {
                    int PlayerIDTmp = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
                    ushort WinNum = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
                    byte Sex = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
                    byte HeadStyle = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
                    int Pall1 = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
                    int Pall5 = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
                    byte lv = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
                    byte namelen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
                    string name = GTransWordsFunc.GetString((byte[])CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, namelen), false);
                    PlayerInfoTmp.ID = PlayerIDTmp;
                    PlayerInfoTmp.WinNum = WinNum;
                    PlayerInfoTmp.Sex = Sex;
                    PlayerInfoTmp.HeadStyle = HeadStyle;
                    PlayerInfoTmp.Pall1 = Pall1;
                    PlayerInfoTmp.Pall5 = Pall5;
                    PlayerInfoTmp.Lv = lv;
                    PlayerInfoTmp.Name = name;
                    UIHandle.UI_PkForm.AddPkRank10_OnePlayerInfo(i,
                                                                PlayerIDTmp,
                                                                WinNum,
                                                                Sex,
                                                                HeadStyle,
                                                                Pall1,
                                                                Pall5,
                                                                lv,
                                                                name);
                }
                // The form sorts its entries after all are added, then shows them and resets their
                // layout.
                UIHandle.UI_PkForm.SortToday_10Rank();
                UIHandle.UI_PkForm.ShowTodayRank10_Objs();
                UIHandle.UI_PkForm.Reset_Rank10ObjsPos();
            }
        }
    }
    /// <summary>
    /// Reads player IDs to the packet end and marks each known one as fighting, refreshing the PK
    /// form once if any status changed.
    /// </summary>
    private void RevChangePKStatus(string strPacket, ref int iPos)
    {
        bool bNeedFresh = false;
        while (iPos < strPacket.Length)
        {
            int iID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            if (ChangePKStatus(iID, true, false))
            {
                bNeedFresh = true;
            }
        }
        if (bNeedFresh)
        {
            FreshPKFormInfo();
        }
    }
    /// <summary>
    /// Updates this player's total wins, victory count and overall rank when the target ID is this
    /// player, then refreshes the visible PK form and the active guild form.
    /// </summary>
    private void RevMyVictoryCount(string strPacket, ref int iPos)
    {
        int TargetID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
        int iWinNum = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
        ushort uVictoryCount = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
        int MyRank = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
        Cplayer pPlayer = WL.InGamePlayer;
        if (null != pPlayer
            &&  pPlayer.IsMe(TargetID))
        {
            // Values are only assigned when they differ; PkRankTotal is always overwritten.
            if (iWinNum != pPlayer.PKWinNum_Total)
            {
                pPlayer.PKWinNum_Total = iWinNum;
            }
            if (uVictoryCount != pPlayer.PKVictoryCount)
            {
                pPlayer.PKVictoryCount = uVictoryCount;
            }
            pPlayer.PkRankTotal = MyRank;
            if (null != UIHandle.UI_PkForm && UIHandle.UI_PkForm.GetVisible())
            {
                UIHandle.UI_PkForm.FreshFormInfo();
            }
            if ((null != UIHandle.UI_GuildForm) && (UIHandle.UI_GuildForm.isActiveAndEnabled))
            {
                UIHandle.UI_GuildForm.RefreshTotalWinNum(TargetID);
            }
        }
    }
    /// <summary>
    /// Refreshes the PK form only while it is visible; the other handlers use this to skip work for
    /// a hidden form.
    /// </summary>
    void FreshPKFormInfo()
    {
        if (null != UIHandle.UI_PkForm && UIHandle.UI_PkForm.GetVisible())
        {
            UIHandle.UI_PkForm.FreshFormInfo();
        }
    }
    /// <summary>
    /// Adds one player to the queue list. When the ID is this player's, the join succeeded: both
    /// send flags are cleared, IsInPkQueue turns on and the join timeout is cancelled.
    /// </summary>
    private void NewPlayerInQueue(string strPacket, ref int iPos)
    {
        int iPlayerID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
        if (AddOnePlayerInfo(iPlayerID))
        {
            ShowMainformPKBtnMsg();
        }
        if (null != Player
            && iPlayerID == Player.ID)
        {
            mIsSendingJoinQueueRequire = false;
            mIsSendingQuitQueueRequire = false;
            IsInPkQueue = true;
            // Cancelling the pending CheckIsInPkQueue keeps it from reporting a lost link 8
            // seconds after a join that did succeed.
            if (base.IsInvoking("CheckIsInPkQueue"))
            {
                base.CancelInvoke("CheckIsInPkQueue");
            }
            UIHandle.AC_shortMsgForm.showMsg("正在搜寻对手", 1.0f);
        }
    }
    /// <summary>
    /// Removes one player from the queue list; for this player's own ID it also leaves the queue
    /// state and clears both send flags.
    /// </summary>
    private void OldPlayerLeaveQueue(string strPacket, ref int iPos)
    {
        int iPlayerID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
        if (DelOnePlayerInfo(iPlayerID))
        {
            ShowMainformPKBtnMsg();
        }
        if (null != Player
            && iPlayerID == Player.ID)
        {
            IsInPkQueue = false;
            mIsSendingQuitQueueRequire = false;
            mIsSendingJoinQueueRequire = false;
        }
    }



    /// <summary>
    /// Adds a queue entry with IsPking false; returns true only when the ID is positive, not yet
    /// listed and known to HumManage, which is when the main form buttons need an update.
    /// </summary>
    bool AddOnePlayerInfo(int iPID)
    {
        bool bNeedFresh = false;
        if (iPID <= 0)
        {
            return bNeedFresh;
        }

        if (!m_Dic_PkPlayers.ContainsKey(iPID))
        {
            rPkPlayerInfo Info;
            CBasePlayer pPlayerNew = WL.GameManager.HumManage.FindPlayer(iPID);
            if (null != pPlayerNew)
            {
                Info = new rPkPlayerInfo();
                Info.IsPking = false;
                m_Dic_PkPlayers.Add(iPID, Info);
                bNeedFresh = true;
            }
        }

        return bNeedFresh;
    }
    /// <summary>
    /// Removes a queue entry; returns true only if the positive ID was listed.
    /// </summary>
    bool DelOnePlayerInfo(int iPID)
    {
        bool bNeedFresh = false;
        if (iPID <= 0)
        {
            return bNeedFresh;
        }

        if (m_Dic_PkPlayers.ContainsKey(iPID))
        {
            m_Dic_PkPlayers.Remove(iPID);
            bNeedFresh = true;
        }

        return bNeedFresh;
    }
    /// <summary>
    /// Sets one listed player's fighting state and returns true only if it changed. Unlisted or
    /// non-positive IDs return false. By default a change refreshes the PK form at once; batch
    /// callers pass false and refresh once at the end.
    /// </summary>
    bool ChangePKStatus(int iPID, bool bPkStatus, bool bFreshPKStatusToForm = true)
    {
        bool bNeedFresh = false;
        if (iPID <= 0)
        {
            return bNeedFresh;
        }

        rPkPlayerInfo Info;
        if (m_Dic_PkPlayers.TryGetValue(iPID, out Info))
        {
            if (Info.IsPking != bPkStatus)
            {
                Info.IsPking = bPkStatus;
                // Writes the modified struct copy back; changing Info alone would leave the
                // dictionary entry as it was.
                m_Dic_PkPlayers[iPID] = Info;
                bNeedFresh = true;
                if (bFreshPKStatusToForm)
                {
                    FreshPKFormInfo();
                }
            }
        }
        return bNeedFresh;
    }

    public int GetPkPlayersCount()
    {
        return m_Dic_PkPlayers.Count;
    }
    /// <summary>
    /// Returns the live dictionary, so changes made by the caller alter this manager's queue state.
    /// </summary>
    public Dictionary<int, rPkPlayerInfo> GetPkList()
    {
        return m_Dic_PkPlayers;
    }


    /// <summary>
    /// Returns the PK state to its logged-out starting values and tells the form and the player's
    /// role to drop their PK displays.
    /// </summary>
    public override void ResetOnLogout()
    {
        m_Dic_PkPlayers.Clear();
        // Goes through the IsInPkQueue setter, so if the player was queued the forms are switched
        // out of matching.
        IsInPkQueue = false;
        mIsSendingQuitQueueRequire = false;
        mIsSendingJoinQueueRequire = false;
        mIsSendingNearByRankRequire = false;
        mIsSendingOneDayRankReWardRequire = false;
        mIsSendingTop10RankRequire = false;
        mIsSendingReviewTop10RankRequire = false;
        mIsSendGetRewardRequire = false;
        bySendResetTreasureIndex = 0;
        m_byTreasureResetSec = 60;
        m_IsShowTreasureResetTime = false;
        m_ResetRewardTimestr = string.Empty;
        m_NewResetRewardTimestr2 = string.Empty;
        m_bDontShowTodayRank10 = false;
        // Every stored rank entry, including index 0, is reset, and the totals and page indices go
        // back to 0 so paging starts over after the next login.
        for (int i = 0; i < m_Top_X00_Infos.Length; ++i)
        {
            m_Top_X00_Infos[i].reset();
        }
        for (int i = 0; i < m_ReviewTop_300_Infos.Length; ++i)
        {
            m_ReviewTop_300_Infos[i].reset();
        }
        m_uTop100_TotalNum = 0;
        m_uReviewTop300_TotalNum = 0;
        m_uReviewTop100Org_TotalNum = 0;
        m_byTop100_NowShowingBegin_PageNum = 0;
        m_byReviewTop300_NowShowingBegin_PageNum = 0;
        m_byReviewOrgTop100_NowShowing_PageNum = 0;

        // Clears all four slot entries, including index 0, which the slot loops never use.
        for (int i = 0; i < PkRewards.Length; ++i)
        {
            PkRewards[i] = 0;
            TreasuresKind[i] = 0;
        }
        if (null != UIHandle.UI_PkForm)
        {
            UIHandle.UI_PkForm.DoReset();
        }

        if (null != Player
            && null != Player.Role)
        {
            Player.Role.SetWaittingPKMsg(false);
        }
    }


    /// <summary>
    /// Main form PK buttons: while queued, show searching and hide invite; otherwise hide searching
    /// and show invite only when the queue list has any players. Nothing happens without a main
    /// form or player.
    /// </summary>
    public void ShowMainformPKBtnMsg()
    {
        if (null == UIHandle.MainForm)
        {
            return;
        }
        if (null == Player)
        {
            return;
        }
        if (IsInPkQueue)
        {
            UIHandle.MainForm.SetSearchingPKTargetObjActive(IsInPkQueue);
            UIHandle.MainForm.SetInvitePKObjActive(!IsInPkQueue);
        }
        else
        {
            UIHandle.MainForm.SetSearchingPKTargetObjActive(false);
            if (m_Dic_PkPlayers.Count <= 0)
            {
                UIHandle.MainForm.SetInvitePKObjActive(false);
            }
            else
            {
                UIHandle.MainForm.SetInvitePKObjActive(true);
            }
        }
    }


    /// <summary>
    /// Claims the daily top-ten reward. With no bag room for C_Sample1GridItemID it shows a message
    /// and opens the item form instead; otherwise it sends a pickup-mode request once until the
    /// reply arrives.
    /// </summary>
    public void RequireGetReward_Pk_10RankToday()
    {
        if (0 == WL.GameManager.ThingManage.FindEmpty(C_Sample1GridItemID))
        {
            UIHandle.AC_shortMsgForm.showMsg("当前物品栏空间不足,无法领取", 1.0f);

            if (null != UIHandle.UI_ItemForm)
            {
                UIHandle.UI_ItemForm.Appear();
            }
            return;
        }
        if (!mIsSendingOneDayRankReWardRequire)
        {
            WL.GameManager.FConnect.SedMessage(183, (byte)E_CL_PkTcpType.CL_PK_TODAY_10RANK_REWARD_ACQUIRE, CBaseConnect.ByteToChar((byte)E_PK_TODAY_10RANK_TIMING.E_PK_10RANK_TODAY_REWARD_PICKUP_MODE));
            mIsSendingOneDayRankReWardRequire = true;
        }
    }
    /// <summary>
    /// Reply to the pickup: 1 clears the pending rank and closes the top-ten UI, 0 reports a full
    /// bag and opens the item form, and any other value just ends the request.
    /// </summary>
    private void RevGetReward_Pk_10RankToday_Success(string strPacket, ref int iPos)
    {
        byte result = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        if (1 == result)
        {
            Player.Pk_RewardRank_Today = 0;
            UIHandle.UI_PkForm.CloseRank10UI();
        }
        else if (0 == result)
        {
            UIHandle.AC_shortMsgForm.showMsg("当前物品栏空间不足,无法领取", 1.0f);

            if (null != UIHandle.UI_ItemForm)
            {
                UIHandle.UI_ItemForm.Appear();
            }
        }

        // The in-flight flag is cleared for every result, so a retry is possible after a failure.
        mIsSendingOneDayRankReWardRequire = false;
    }
    /// <summary>
    /// Requests this player's nearby ranking once until RevNearByRank or RevNotInRank clears the
    /// flag.
    /// </summary>
    public void RequireNearByRankInfo()
    {
        if (!mIsSendingNearByRankRequire)
        {
            WL.GameManager.FConnect.SedMessage(183, (byte)E_CL_PkTcpType.CL_GAS_K, String.Empty);
            mIsSendingNearByRankRequire = true;
        }
    }
    /// <summary>
    /// Reply meaning this player has no rank: clears the nearby flag even when the ID is someone
    /// else's, and for this player sets PkRankTotal to 0 and updates the form.
    /// </summary>
    void RevNotInRank(string strPacket, ref int iPos)
    {
        mIsSendingNearByRankRequire = false;
        int pid = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
        if (pid == Player.ID)
        {
            UIHandle.AC_shortMsgForm.showMsg("尚未列入对战排名", 1.0f);
            Player.PkRankTotal = 0;
            UIHandle.UI_PkForm.ShowMyRank();
        }

    }

    /// <summary>
    /// Reads this player's rank and up to three neighbour entries and hands them to the form.
    /// </summary>
    private void RevNearByRank(string strPacket, ref int iPos)
    {
        // The flag is cleared and loading hidden before the ID check, so any reply ends the wait.
        mIsSendingNearByRankRequire = false;
        UIHandle.UI_PkForm.ShowLoading(false);

        // The four header fields (target ID, own rank, an extra ID passed on as pid1, neighbour
        // selector) are consumed before the target is checked.
        int pid = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);

        int myrank = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
        int pid1 = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
        byte playernum = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

        if (pid != Player.ID)
        {
            return;
        }

        // Slots not read below stay as freshly constructed defaults and are passed to the form
        // that way.
        T_OnePkRankStr PlayerInfoTmp;
        PlayerInfoTmp = new T_OnePkRankStr();

        T_OnePkRankStr PlayerInfoTmp_II;
        PlayerInfoTmp_II = new T_OnePkRankStr();

        T_OnePkRankStr PlayerInfoTmp_III;
        PlayerInfoTmp_III = new T_OnePkRankStr();

        // E_NO_ONE reads no entries. Any selector other than E_NO_ONE and E_FIR_P reads the first
        // two entries here; E_FIR_P and E_SEC_P read the third below. So E_FIR_P fills only the
        // third slot, E_SEC_P fills all three, and other values fill the first two.
        if (playernum == (byte)E_PkRankIndex.E_NO_ONE)
        {
            UIHandle.AC_shortMsgForm.showMsg("没有附近玩家", 1.0f);
        }
        else if (playernum != (byte)E_PkRankIndex.E_FIR_P)
        {
            // Entry layout shared by the ranking lists: ID int, wins int, sex, head style, two
            // ints, level byte, name length byte, name bytes, then a byte stored as Job.
            int IDTmp = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            int WnNum = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            byte Sex = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            byte HeadSty = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            int Pal1 = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            int Pal5 = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            byte lv = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            byte namelen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            string name = GTransWordsFunc.GetString((byte[])CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, namelen), false);
            byte JobStrLen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

            PlayerInfoTmp.ID = IDTmp;
            PlayerInfoTmp.WinNum = WnNum;
            PlayerInfoTmp.Sex = Sex;
            PlayerInfoTmp.HeadStyle = HeadSty;
            PlayerInfoTmp.Pall1 = Pal1;
            PlayerInfoTmp.Pall5 = Pal5;
            PlayerInfoTmp.Lv = lv;
            PlayerInfoTmp.Name = name;
            PlayerInfoTmp.Job = JobStrLen;

            int IDTmp_II = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            int WnNum_II = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            byte Sex_II = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            byte HeadSty_II = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            int Pal1_II = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            int Pal5_II = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            byte lv_II = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            byte namelen_II = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            string name_II = GTransWordsFunc.GetString((byte[])CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, namelen_II), false);
            byte JobStrLen_II = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

            PlayerInfoTmp_II.ID = IDTmp_II;
            PlayerInfoTmp_II.WinNum = WnNum_II;
            PlayerInfoTmp_II.Sex = Sex_II;
            PlayerInfoTmp_II.HeadStyle = HeadSty_II;
            PlayerInfoTmp_II.Pall1 = Pal1_II;
            PlayerInfoTmp_II.Pall5 = Pal5_II;
            PlayerInfoTmp_II.Lv = lv_II;
            PlayerInfoTmp_II.Name = name_II;
            PlayerInfoTmp_II.Job = JobStrLen_II;
        }

        if (playernum == (byte)E_PkRankIndex.E_FIR_P
            || playernum == (byte)E_PkRankIndex.E_SEC_P)
        {
            int IDTmp_III = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            int WnNum_III = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            byte Sex_III = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            byte HeadSty_III = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            int Pal1_III = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            int Pal5_III = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            byte lv_III = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            byte namelen_III = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            string name_III = GTransWordsFunc.GetString((byte[])CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, namelen_III), false);
            byte JobStrLen_III = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

            PlayerInfoTmp_III.ID = IDTmp_III;
            PlayerInfoTmp_III.WinNum = WnNum_III;
            PlayerInfoTmp_III.Sex = Sex_III;
            PlayerInfoTmp_III.HeadStyle = HeadSty_III;
            PlayerInfoTmp_III.Pall1 = Pal1_III;
            PlayerInfoTmp_III.Pall5 = Pal5_III;
            PlayerInfoTmp_III.Lv = lv_III;
            PlayerInfoTmp_III.Name = name_III;
            PlayerInfoTmp_III.Job = JobStrLen_III;
        }

        if (null != UIHandle.UI_PkForm)
        {
            UIHandle.UI_PkForm.RevShowNearBy2Rank(myrank, PlayerInfoTmp, PlayerInfoTmp_II, PlayerInfoTmp_III, pid1);
        }
    }

    /// <summary>
    /// Requests the top ranking once; the flag is cleared only in RevTop101To300, so it stays set
    /// until that follow-up part has been read.
    /// </summary>
    public void RequireTop10RankPlayersInfos()
    {
        if (!mIsSendingTop10RankRequire)
        {
            WL.GameManager.FConnect.SedMessage(183, (byte)E_CL_PkTcpType.CL_SEND_K, string.Empty);
            mIsSendingTop10RankRequire = true;
        }
    }

    /// <summary>
    /// Win count request without a guard; replies come back as DC_WIN and go to RevTotalWinNum.
    /// </summary>
    public void RequireWinNum()
    {
        WL.GameManager.FConnect.SedMessage(183, (byte)E_CL_PkTcpType.CL_HIST_WIN, string.Empty);
    }
    /// <summary>
    /// Requests the personal review ranking once; the flag is cleared only in RevReviewTop101To300.
    /// </summary>
    public void RequireReviewPersonal()
    {
        if (!mIsSendingReviewTop10RankRequire)
        {
            WL.GameManager.FConnect.SedMessage(183, (byte)E_CL_PkTcpType.CL_PERSON_RANK_INFO, string.Empty);
            mIsSendingReviewTop10RankRequire = true;
        }
    }
    /// <summary>
    /// Organisation review request, sent on every call with no in-flight guard.
    /// </summary>
    public void RequireReviewGuild()
    {
        WL.GameManager.FConnect.SedMessage(183, (byte)E_CL_PkTcpType.CL_CLAN_RANK_INFO, string.Empty);
    }
    /// <summary>
    /// Second part of the top ranking: reads entries for ranks 101 up to m_uTop100_TotalNum into
    /// their slots. It depends on RevTop100Rank having already stored that total; if the total is
    /// 100 or less, no entries are read.
    /// </summary>
    private void RevTop101To300(string strPacket, ref int iPos)
    {
        int pid = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);

        if (pid != Player.ID)
        {
            return;
        }

        T_OnePkRankStr PlayerInfoTmp;
        PlayerInfoTmp = new T_OnePkRankStr();

        // For example, a total of 250 reads ranks 101 to 250 here, after the main packet stored
        // ranks 1 to 100.
        for (int i = 101; i <= this.m_uTop100_TotalNum; ++i)
        {
            int IDTmp = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            int WnNum = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            byte Sex = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            byte HeadSty = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            int Pal1 = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            int Pal5 = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            byte lv = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            byte namelen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            string name = GTransWordsFunc.GetString((byte[])CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, namelen), true);
            byte JobStrLen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

            PlayerInfoTmp.ID = IDTmp;
            PlayerInfoTmp.WinNum = WnNum;
            PlayerInfoTmp.Sex = Sex;
            PlayerInfoTmp.HeadStyle = HeadSty;
            PlayerInfoTmp.Pall1 = Pal1;
            PlayerInfoTmp.Pall5 = Pal5;
            PlayerInfoTmp.Lv = lv;
            PlayerInfoTmp.Name = name;
            PlayerInfoTmp.Job = JobStrLen;
            m_Top_X00_Infos[i] = PlayerInfoTmp;

        }

        // Reached only when the target ID matches; a mismatched packet leaves the top-ranking flag
        // set.
        mIsSendingTop10RankRequire = false;
        UIHandle.UI_PkForm.ShowLoading(false);

        // A pending request to jump to this player's own rank runs now that all ranks are stored.
        if (mIsWaitingForShowMyRank)
        {
            mIsWaitingForShowMyRank = false;
            ShowMeAndNearbyRank();
        }
    }

    /// <summary>
    /// Main top ranking packet. A leading type byte of E_RANK_11_TO_50 sends the rest to
    /// RevTop101To300. Otherwise it stores this player's rank, the total count and ranks 1 to 100,
    /// showing the first four at once.
    /// </summary>
    private void RevTop100Rank(string strPacket, ref int iPos)
    {
        byte RichTypeTmp = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

        if (RichTypeTmp == (byte)E_PkRankRichType.E_RANK_11_TO_50)
        {
            RevTop101To300(strPacket, ref iPos);
            return;
        }

        // Stored entries are cleared before the target ID is checked, so even a packet for another
        // player empties the list.
        for (int i = 0; i < m_Top_X00_Infos.Length; ++i)
        {
            m_Top_X00_Infos[i].reset();
        }


        T_OnePkRankStr PlayerInfoTmp;
        PlayerInfoTmp = new T_OnePkRankStr();

        int pid = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);

        if (pid != Player.ID)
        {
            return;
        }
        // This player's overall rank is updated and shown before the entries are read.
        int MyRank = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
        Player.PkRankTotal = MyRank;

        UIHandle.UI_PkForm.ShowMyRank();

        ushort PlayerNum = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);

        if (PlayerNum > 0
            && null != UIHandle.UI_PkForm)
        {
            UIHandle.UI_PkForm.ShowTop10InfoObjsDo();
        }


        // The uncapped total is stored for paging and the follow-up read, and the form resets to
        // page 0.
        this.m_uTop100_TotalNum = PlayerNum;
        if (null != UIHandle.UI_PkForm)
        {
            UIHandle.UI_PkForm.BeforeSetTop100RankDo();
            m_byTop100_NowShowingBegin_PageNum = 0;
            UIHandle.UI_PkForm.ShowPageNum(m_byTop100_NowShowingBegin_PageNum);
        }

        // The main packet carries at most 100 entries; any further ranks come in the follow-up
        // part.
        if (PlayerNum > 100)
        {
            PlayerNum = 100;
        }

        for (int i = 1; i <= PlayerNum; ++i)
        {
            int IDTmp = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            int WnNum = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            byte Sex = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            byte HeadSty = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            int Pal1 = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            int Pal5 = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            byte lv = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            byte namelen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            string name = GTransWordsFunc.GetString((byte[])CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, namelen), true);
            byte JobStrLen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

            PlayerInfoTmp.ID = IDTmp;
            PlayerInfoTmp.WinNum = WnNum;
            PlayerInfoTmp.Sex = Sex;
            PlayerInfoTmp.HeadStyle = HeadSty;
            PlayerInfoTmp.Pall1 = Pal1;
            PlayerInfoTmp.Pall5 = Pal5;
            PlayerInfoTmp.Lv = lv;
            PlayerInfoTmp.Name = name;
            PlayerInfoTmp.Job = JobStrLen;
            m_Top_X00_Infos[i] = PlayerInfoTmp;

            // Only ranks 1 to 4 are pushed to the form here, matching page 0 of four entries; the
            // rest are shown by the paging methods.
            if (i > 4)
            {
                continue;
            }

            if (null != UIHandle.UI_PkForm)
            {
                UIHandle.UI_PkForm.SetAndShowTop100Rank(i, PlayerInfoTmp);
            }

        }

        UIHandle.UI_PkForm.ResetRankPos();
    }
    /// <summary>
    /// Organisation review list: after a leading byte and target ID, reads entries until the packet
    /// ends or a zero serial number appears, stores them from position 1 and shows the first five.
    /// </summary>
    private void RevReviewTop100OrganList(string strPacket, ref int iPos)
    {
        ushort PlayerNum = 0;
        uint OrgSerialNo;
        byte OrgNameStrLen;
        string OrgName;
        int OrgWinNum, OrgMemberCount;
        byte OrgLv;
        string ChiefName;
        byte ChiefNameStrLen;

        byte[] AnalyseByteArr = null;


        byte Num = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        int pid = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);

        if (pid != Player.ID)
        {
            return;
        }
        if (null != UIHandle.UI_PkForm)
        {
            UIHandle.UI_PkForm.BeforeSetReviewOrgTop100RankDo();
        }
        // Each entry is serial uint, name length and name, wins int, member count int, level byte,
        // then chief name length and name.
        while (iPos < strPacket.Length)
        {
            if (PlayerNum > 100)
            {
                break;
            }
            OrgSerialNo = CBaseConnect.PacketReadOne<uint>(strPacket, ref iPos);
            // A zero serial ends the list early, before the rest of that entry is read.
            if (OrgSerialNo == 0)
            {
                break;
            }


            OrgNameStrLen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            AnalyseByteArr = (byte[])CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, OrgNameStrLen);
            OrgName = GTransWordsFunc.GetString(AnalyseByteArr, true);
            OrgWinNum = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            OrgMemberCount = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            OrgLv = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            ChiefNameStrLen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            AnalyseByteArr = (byte[])CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, ChiefNameStrLen);
            ChiefName = GTransWordsFunc.GetString(AnalyseByteArr, true);

            // The total is updated with each entry so paging sees the count reached so far.
            PlayerNum++;
            m_uReviewTop100Org_TotalNum = PlayerNum;
            Top100List[PlayerNum].OrgSerialNo = OrgSerialNo;
            Top100List[PlayerNum].OrgName = OrgName;
            Top100List[PlayerNum].OrgWinNum = OrgWinNum;
            Top100List[PlayerNum].OrgMemberCount = OrgMemberCount;
            Top100List[PlayerNum].OrgLv = OrgLv;
            Top100List[PlayerNum].ChiefName = ChiefName;
            Top100List[PlayerNum].IsSendApply = false;
            if (PlayerNum > 5)
            {
                continue;
            }

            if (null != UIHandle.UI_PkForm)
            {
                UIHandle.UI_PkForm.SetAndShowReviewTop100Org(PlayerNum, Top100List[PlayerNum]);
            }


        }

        // Positions after the last entry up to 100 are blanked so a shorter list doesn't leave old
        // organisations behind.
        if (PlayerNum < 100)
        {
            for (int i = PlayerNum + 1; i <= 100; ++i)
            {
                Top100List[i].OrgSerialNo = 0;
                Top100List[i].OrgName = string.Empty;
                Top100List[i].OrgWinNum = 0;
                Top100List[i].OrgMemberCount = 0;
                Top100List[i].OrgLv = 0;
                Top100List[i].ChiefName = string.Empty;
                Top100List[i].IsSendApply = false;
            }
        }
        if (null != UIHandle.UI_PkForm)
        {
            m_byReviewOrgTop100_NowShowing_PageNum = 0;
            UIHandle.UI_PkForm.ShowReviewPageNum(m_byReviewOrgTop100_NowShowing_PageNum);
        }
        UIHandle.UI_PkForm.ResetReviewTop100OrgPos();
    }
    /// <summary>
    /// Personal review ranking, the same layout as RevTop100Rank but without an own-rank field and
    /// with five entries per page: stores the total, ranks 1 to 100 and shows ranks 1 to 5.
    /// </summary>
    private void RevReviewPersonalInfo(string strPacket, ref int iPos)
    {
        byte RichTypeTmp = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

        // The E_RANK_11_TO_50 type byte marks the second part, read by RevReviewTop101To300.
        if (RichTypeTmp == (byte)E_PkRankRichType.E_RANK_11_TO_50)
        {
            RevReviewTop101To300(strPacket, ref iPos);
            return;
        }

        for (int i = 0; i < m_ReviewTop_300_Infos.Length; ++i)
        {
            m_ReviewTop_300_Infos[i].reset();
        }


        T_OnePkRankStr PlayerInfoTmp;
        PlayerInfoTmp = new T_OnePkRankStr();

        int pid = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);

        if (pid != Player.ID)
        {
            return;
        }

        ushort PlayerNum = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);

        if (PlayerNum > 0
            && null != UIHandle.UI_PkForm)
        {
            UIHandle.UI_PkForm.ShowReviewTop300InfoObjsDo();
        }


        this.m_uReviewTop300_TotalNum = PlayerNum;
        if (null != UIHandle.UI_PkForm)
        {
            UIHandle.UI_PkForm.BeforeSetReviewTop300RankDo();
            m_byReviewTop300_NowShowingBegin_PageNum = 0;
            UIHandle.UI_PkForm.ShowReviewPageNum(m_byReviewTop300_NowShowingBegin_PageNum);
        }

        // As in the top ranking, the total stays uncapped for paging while at most 100 entries are
        // read here.
        if (PlayerNum > 100)
        {
            PlayerNum = 100;
        }

        for (int i = 1; i <= PlayerNum; ++i)
        {
            int IDTmp = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            int WnNum = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            byte Sex = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            byte HeadSty = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            int Pal1 = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            int Pal5 = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            byte lv = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            byte namelen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            string name = GTransWordsFunc.GetString((byte[])CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, namelen), true);
            byte JobStrLen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

            PlayerInfoTmp.ID = IDTmp;
            PlayerInfoTmp.WinNum = WnNum;
            PlayerInfoTmp.Sex = Sex;
            PlayerInfoTmp.HeadStyle = HeadSty;
            PlayerInfoTmp.Pall1 = Pal1;
            PlayerInfoTmp.Pall5 = Pal5;
            PlayerInfoTmp.Lv = lv;
            PlayerInfoTmp.Name = name;
            PlayerInfoTmp.Job = JobStrLen;
            m_ReviewTop_300_Infos[i] = PlayerInfoTmp;

            if (i > 5)
            {
                continue;
            }

            if (null != UIHandle.UI_PkForm)
            {
                UIHandle.UI_PkForm.SetAndShowReviewTop300Rank(i, PlayerInfoTmp);
            }

        }

        UIHandle.UI_PkForm.ResetReviewRankPos();
    }
    /// <summary>
    /// Second part of the personal review ranking: reads ranks 101 up to the stored total, then
    /// clears the review flag and hides loading. Like RevTop101To300, it needs the first part's
    /// total to be stored first.
    /// </summary>
    private void RevReviewTop101To300(string strPacket, ref int iPos)
    {
        int pid = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);

        if (pid != Player.ID)
        {
            return;
        }

        T_OnePkRankStr PlayerInfoTmp;
        PlayerInfoTmp = new T_OnePkRankStr();

        for (int i = 101; i <= this.m_uReviewTop300_TotalNum; ++i)
        {
            int IDTmp = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            int WnNum = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            byte Sex = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            byte HeadSty = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            int Pal1 = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            int Pal5 = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            byte lv = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            byte namelen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            string name = GTransWordsFunc.GetString((byte[])CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, namelen), true);
            byte JobStrLen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

            PlayerInfoTmp.ID = IDTmp;
            PlayerInfoTmp.WinNum = WnNum;
            PlayerInfoTmp.Sex = Sex;
            PlayerInfoTmp.HeadStyle = HeadSty;
            PlayerInfoTmp.Pall1 = Pal1;
            PlayerInfoTmp.Pall5 = Pal5;
            PlayerInfoTmp.Lv = lv;
            PlayerInfoTmp.Name = name;
            PlayerInfoTmp.Job = JobStrLen;
            m_ReviewTop_300_Infos[i] = PlayerInfoTmp;

        }

        mIsSendingReviewTop10RankRequire = false;
        UIHandle.UI_PkForm.ShowLoading(false);
    }



    /// <summary>
    /// Remembers the slot and acts on its state: 1 or 3 sends the claim now, 2 opens the reset
    /// confirmation, any other value does nothing. The stored index is what
    /// SendGetRewardorResetTreasureSpace sends when the confirmation is accepted.
    /// </summary>
    public void SendGetDailyRewardOrResetTreasure(byte byIndex)
    {
        bySendResetTreasureIndex = byIndex;
        if (PkRewards[byIndex] == 3 || PkRewards[byIndex] == 1)
        {
            SendGetRewardorResetTreasureSpace();
        }
        else if (PkRewards[byIndex] == 2)
        {
            UIHandle.UI_PkForm.OpenResetTreasuireUI();
        }
    }
    /// <summary>
    /// Sends the claim or reset for bySendResetTreasureIndex once, with a 2-second timer that
    /// clears the flag if no reply does; the confirmation UI is closed either way.
    /// </summary>
    public void SendGetRewardorResetTreasureSpace()
    {
        if (!mIsSendGetRewardRequire)
        {
            WL.GameManager.FConnect.SedMessage(183, (byte)E_CL_PkTcpType.CL_GDR, CBaseConnect.ByteToChar(bySendResetTreasureIndex));
            mIsSendGetRewardRequire = true;
            base.Invoke("ClearRewardFlagInfo", 2.0f);
        }

        UIHandle.UI_PkForm.CloseResetTreasuireUI();
    }
    /// <summary>
    /// Energy messages under a sub-type byte: current energy, an energy-drink message with the
    /// amount added, minutes until the next regain, and the refill reply that clears its send flag.
    /// </summary>
    void RevEnergy(string strPacket, ref int iPos)
    {
        byte ResultType = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        switch (ResultType)
        {
            case (byte)E_DC_PkTcpType.DC_GIE:
                byte CurrValue = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
                Player.Energy = CurrValue;
                UIHandle.UI_PkForm.SetEnergyShow();
                break;
            case (byte)E_DC_PkTcpType.DC_USE_ENERGY_DRINK:
                byte Value = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
                string tipsstr = string.Format("使用[提神饮料]增加{0}活力度", Value.ToString());
                UIHandle.AC_shortMsgForm.showMsg(tipsstr, 1.0f);
                break;
            case (byte)E_DC_PkTcpType.DC_GNMTE:
                byte TimesValue = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
                Player.MinutesTilEnergyRegain = TimesValue;
                UIHandle.UI_PkForm.SetLab_GtEnergyTime();
                break;
            case (byte)E_DC_PkTcpType.DC_GD:
                if (mIsSendingUseGreenDimondRegainEnergy)
                {
                    mIsSendingUseGreenDimondRegainEnergy = false;
                }
                break;
        }
    }
    /// <summary>
    /// Treasure and daily reward messages under a sub-type byte, each routed to its reader;
    /// sub-type 9 carries the reset timer.
    /// </summary>
    void RevServerGetDaliyReward(string strPacket, ref int iPos)
    {
        byte RevResultType = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

        switch (RevResultType)
        {
            case (byte)E_DC_PkTcpType.DC_GDR_PART_I:
                SetAllRewardsGetProcess(strPacket, ref iPos);
                break;
            case (byte)E_DC_PkTcpType.DC_GDR_PART_II:
                SetOneRewardGetProcess(strPacket, ref iPos);
                break;
            case (byte)E_DC_PkTcpType.DC_GDR_PART_IV:
                ResetmIsSendGetRewardRequire(strPacket, ref iPos);
                break;
            case (byte)E_DC_PkTcpType.DC_GDR_PART_IVII:
                RevNewTreasure(strPacket, ref iPos);
                break;
            case (byte)E_DC_PkTcpType.DC_GDR_PART_IVIIII:
                RevTreasuresInfo(strPacket, ref iPos);
                break;
            case (byte)E_DC_PkTcpType.DC_GDR_PART_IVV:
                PlayGetRewardAni(strPacket, ref iPos);
                break;
            case (byte)E_DC_PkTcpType.DC_GDR_PART_III:
                ResetTreasureFail();
                break;
            case (byte)E_DC_PkTcpType.DC_GDR_PART_IV_TRH:
                UIHandle.UI_PkForm.ShowNoTreasureSpaceUI_II();
                break;
            case 9:
                SetPkTreasureResetTime(strPacket, ref iPos);
                break;
        }
    }

    /// <summary>
    /// Reset timer message: type 1 gives minutes left, type 2 means no reset pending. Both labels
    /// are rebuilt and any running per-second countdown is stopped, except in the final-minute
    /// case.
    /// </summary>
    void SetPkTreasureResetTime(string strPacket, ref int iPos)
    {
        byte RevResultType = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

        string ResetRewardTimestr = string.Empty;

        if (RevResultType == 1)
        {
            m_IsShowTreasureResetTime = true;
            ushort leftMinitue = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
            // leftMinitue is split by 60 for the first value and kept as the remainder for the
            // second, padded to two digits: 125 becomes 2 and 05.
            if (leftMinitue >= 1)
            {
                int day = leftMinitue / 60;
                int minitue = leftMinitue % 60;
                ResetRewardTimestr = string.Format("自动清除宝箱 : {0}小时{1:00}分后", day, minitue);
                m_NewResetRewardTimestr2 = string.Format("[FFFF00FF]{0}时{1:00}分[FFFFFFFF]后自动清除一个已开启宝箱", day, minitue);

                // With exactly one minute left, the countdown from 60 seconds starts and the
                // method returns early, so the label here is left for CountTreasureResetSec to
                // update each second.
                if (day == 0 && minitue == 1)
                {
                    this.m_byTreasureResetSec = 60;
                    InvokeRepeating("CountTreasureResetSec", 1.0f, 1.0f);
                    return;
                }
            }
        }
        else if (RevResultType == 2)
        {
            // No reset pending: the fixed six-hour notice replaces the time and the second label
            // is emptied.
            m_IsShowTreasureResetTime = false;
            ResetRewardTimestr = "[FFFFFFFF](每6小时自动清除一个已开启宝箱)";

            m_NewResetRewardTimestr2 = string.Empty;
        }
        // A type 1 message with 0 minutes, or any other type, leaves the local string empty, so
        // the label becomes empty.
        m_ResetRewardTimestr = ResetRewardTimestr;
        if (IsInvoking("CountTreasureResetSec"))
        {
            CancelInvoke("CountTreasureResetSec");
        }

        UIHandle.UI_PkForm.SetTreasureResetTimeLabel();
    }
    /// <summary>
    /// Runs once a second while counting: lowers the seconds, rebuilds both labels and stops at 0,
    /// restoring 60. Starting from 60, the first tick shows 59 and the sixtieth shows 0. If the
    /// reset is no longer pending, it stops and shows the fixed notice.
    /// </summary>
    void CountTreasureResetSec()
    {
        if (m_IsShowTreasureResetTime)
        {
            this.m_byTreasureResetSec--;
            string ResetRewardTimestr = string.Format("自动清除宝箱 : {0}秒后", this.m_byTreasureResetSec);
            m_ResetRewardTimestr = ResetRewardTimestr;

            m_NewResetRewardTimestr2 = string.Format("[FFFF00FF]{0}秒[FFFFFFFF]后自动清除一个已开启宝箱", this.m_byTreasureResetSec);

            UIHandle.UI_PkForm.SetTreasureResetTimeLabel();


            if (this.m_byTreasureResetSec == 0)
            {
                this.m_byTreasureResetSec = 60;
                CancelInvoke("CountTreasureResetSec");
            }
        }
        else
        {
            if (IsInvoking("CountTreasureResetSec"))
            {
                CancelInvoke("CountTreasureResetSec");
            }
            m_ResetRewardTimestr = "[FFFFFFFF](每6小时自动清除一个已开启宝箱)";
            UIHandle.UI_PkForm.SetTreasureResetTimeLabel();
        }

    }
    /// <summary>
    /// Reply saying a reset failed: when ShoppingManager.SavePoint is below 5, the exchange link UI
    /// opens.
    /// </summary>
    void ResetTreasureFail()
    {
        if (WL.GameManager.ShoppingManager.SavePoint < 5)
        {
            UIHandle.LinkToExchange.Appear();
        }
    }
    /// <summary>
    /// Claim animation: slot index, count of treasures, then (kind ushort, level byte) for each;
    /// every treasure is passed to the form before the slot's light animation plays.
    /// </summary>
    void PlayGetRewardAni(string strPacket, ref int iPos)
    {
        byte byIndex = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        byte NewTreasureNum = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        for (byte i = 1; i <= NewTreasureNum; ++i)
        {
            ushort treasureKind = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);

            byte treasurlevel = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            UIHandle.UI_PkForm.SetAndCheckCanShowGetRewardAni(treasureKind, treasurlevel, byIndex);
        }
        UIHandle.UI_PkForm.ShowGetRewardLightAndTreasurePosAni(byIndex);
    }
    /// <summary>
    /// One slot update: index, kind and level are stored and shown, and kind 0 with level 0 reports
    /// that an opened treasure was cleared.
    /// </summary>
    void RevNewTreasure(string strPacket, ref int iPos)
    {
        byte TreasureIndex = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        ushort TreasureKind = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
        byte TreasureLevel = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        TreasuresKind[TreasureIndex] = TreasureKind;
        PkRewards[TreasureIndex] = TreasureLevel;
        UIHandle.UI_PkForm.SetRewardSprShow(TreasureIndex, PkRewards[TreasureIndex], TreasuresKind[TreasureIndex]);
        if (TreasureKind == 0 && TreasureLevel == 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("成功清除已开启宝箱", 1.0f);
        }
    }
    /// <summary>
    /// Replaces all three slots from (state byte, kind ushort) pairs, the same layout as in
    /// LoginRevInfo.
    /// </summary>
    void RevTreasuresInfo(string strPacket, ref int iPos)
    {
        for (int i = 1; i <= 3; ++i)
        {
            PkRewards[i] = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            TreasuresKind[i] = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
            UIHandle.UI_PkForm.SetRewardSprShow(i, PkRewards[i], TreasuresKind[i]);
        }
    }
    /// <summary>
    /// Clears the claim flag only when the message names this player.
    /// </summary>
    void ResetmIsSendGetRewardRequire(string strPacket, ref int iPos)
    {
        int uPlayerID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
        if (uPlayerID == Player.ID)
        {
            ClearRewardFlagInfo();
        }
    }
    /// <summary>
    /// One slot's state changed after a claim: the flag is cleared first, then only the state byte
    /// is updated and the stored kind is kept.
    /// </summary>
    void SetOneRewardGetProcess(string strPacket, ref int iPos)
    {
        ClearRewardFlagInfo();
        byte TreasureIndex = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        byte TreasureLevel = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        PkRewards[TreasureIndex] = TreasureLevel;
        UIHandle.UI_PkForm.SetRewardSprShow(TreasureIndex, PkRewards[TreasureIndex], TreasuresKind[TreasureIndex]);
    }
    /// <summary>
    /// Ends a claim or reset request, whether a reply arrives or the 2-second timer fires.
    /// </summary>
    void ClearRewardFlagInfo()
    {
        mIsSendGetRewardRequire = false;
        bySendResetTreasureIndex = 0;
        // Cancelling the timer stops an already answered request from being cleared again later.
        if (base.IsInvoking("ClearRewardFlagInfo"))
        {
            base.CancelInvoke("ClearRewardFlagInfo");
        }
    }
    /// <summary>
    /// Updates the state bytes of slots 1 to 3 without touching their kinds.
    /// </summary>
    void SetAllRewardsGetProcess(string strPacket, ref int iPos)
    {
        for (int i = 1; i <= 3; ++i)
        {
            PkRewards[i] = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            UIHandle.UI_PkForm.SetRewardSprShow(i, PkRewards[i], TreasuresKind[i]);
        }
    }


    /// <summary>
    /// Toggle callback: only the toggle being switched on sends the request, so the event for the
    /// unchecked side is ignored.
    /// </summary>
    public void ToggleOffineFightOn()
    {
        if (!UIToggle.current.value)
        {
            return;
        }

        SendOpenOffLineFight();
    }
    /// <summary>
    /// Asks the server to turn offline fighting on unless the local flag already says on; the flag
    /// itself changes only when RevOffLineFightFlag gets the server's answer.
    /// </summary>
    public void SendOpenOffLineFight()
    {
        if (OfflineFightFlag == (byte)E_OffLineFightFlagType.E_OFF_LINE_FIGHT_ON)
        {
            return;
        }
        WL.GameManager.FConnect.SedMessage(183, (byte)E_CL_PkTcpType.CL_OFFLINEFIGHT_FLAG, CBaseConnect.ByteToChar((byte)E_OffLineFightFlagType.E_OFF_LINE_FIGHT_ON));
    }

    public void ToggleOffLineFightOff()
    {
        if (!UIToggle.current.value)
        {
            return;
        }
        SendCloseOffLineFight();
    }

    public void SendCloseOffLineFight()
    {
        if (OfflineFightFlag == (byte)E_OffLineFightFlagType.E_OFF_LINE_FIGHT_OFF)
        {
            return;
        }
        WL.GameManager.FConnect.SedMessage(183, (byte)E_CL_PkTcpType.CL_OFFLINEFIGHT_FLAG, CBaseConnect.ByteToChar((byte)E_OffLineFightFlagType.E_OFF_LINE_FIGHT_OFF));
    }
    /// <summary>
    /// Server's offline fight setting: a changed value shows a notice and is stored, and the form
    /// refreshes its toggles in either case.
    /// </summary>
    void RevOffLineFightFlag(string strPacket, ref int iPos)
    {
        byte FlagTmp = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

        if (OfflineFightFlag != FlagTmp)
        {
            UIHandle.AC_shortMsgForm.showMsg("对战设定已调整", 1.0f);
            OfflineFightFlag = FlagTmp;
        }

        if (null != UIHandle.UI_PkForm)
        {
            UIHandle.UI_PkForm.RefreshOffLineFlag();
        }
    }
    void RevTotalWinNum(string strPacket, ref int iPos)
    {
        int PID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
        int WinTotalNum = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
        RefreshTotalWinNum(PID, WinTotalNum);
    }
    /// <summary>
    /// Inserts or replaces the total for the player, then lets the guild and friend forms refresh
    /// that player's display.
    /// </summary>
    public void RefreshTotalWinNum(int iPID, int iTotalWinNum)
    {
        if (!m_Dic_TotalWinNum.ContainsKey(iPID))
        {
            m_Dic_TotalWinNum.Add(iPID, iTotalWinNum);
        }
        else
        {
            m_Dic_TotalWinNum[iPID] = iTotalWinNum;
        }

        if (null != UIHandle.UI_GuildForm)
        {
            UIHandle.UI_GuildForm.RefreshTotalWinNum(iPID);
        }

        if (null != UIHandle.UI_FriendForm)
        {
            UIHandle.UI_FriendForm.RefreshTotalWinNum(iPID);
        }
    }

    /// <summary>
    /// Players with no recorded total report 0.
    /// </summary>
    public int GetTotalWinNum(int iPID)
    {
        if (m_Dic_TotalWinNum.ContainsKey(iPID))
        {
            return m_Dic_TotalWinNum[iPID];
        }
        return 0;//初次
    }

    /// <summary>
    /// Moves the review list one page forward, or with true redraws from rank 1 without changing
    /// the page indices. The form's review button state picks the list: 1 is the personal ranking,
    /// anything else the organisation list.
    /// </summary>
    public void ShowNext5ReviewPersonalInfo(bool bUsem_byTop100_NowShowingBegin_PageNum = false)
    {
        int ToShowBeginRank;
        byte CurrPageNum = 0;
        byte ShowType = 0;
        if (UIHandle.UI_PkForm)
        {
            ShowType = UIHandle.UI_PkForm.GetReviewPageBtnState();
        }

        if (!bUsem_byTop100_NowShowingBegin_PageNum)//Do OneKey Page Forward
        {
            if (ShowType == 1)//1是排名
            {
                // The next page begins at (page + 1) * 5 + 1; from page 0 that is rank 6. If that
                // passes the total, the page stays as it is and nothing is redrawn.
                ToShowBeginRank = (m_byReviewTop300_NowShowingBegin_PageNum + 1) * 5 + 1;
                if (ToShowBeginRank > m_uReviewTop300_TotalNum)
                {
                    return;
                }
                m_byReviewTop300_NowShowingBegin_PageNum++;
            }
            else
            {
                ToShowBeginRank = (m_byReviewOrgTop100_NowShowing_PageNum + 1) * 5 + 1;
                if (ToShowBeginRank > m_uReviewTop100Org_TotalNum)
                {
                    return;
                }
                m_byReviewOrgTop100_NowShowing_PageNum++;
            }
        }
        else
        {
            ToShowBeginRank = 1;
        }

        // Both review lists' rows are cleared before the active one is filled.
        if (null != UIHandle.UI_PkForm)
        {
            UIHandle.UI_PkForm.BeforeSetReviewTop300RankDo();
            UIHandle.UI_PkForm.BeforeSetReviewOrgTop100RankDo();
        }

        // Shows up to five entries from the start rank: with 12 personal entries on page 1, the
        // next call shows ranks 11 and 12 and sets page 2.
        if (ShowType == 1)
        {
            for (int i = ToShowBeginRank; i <= m_uReviewTop300_TotalNum && i <= (ToShowBeginRank + 4); ++i)
            {
                if (null != UIHandle.UI_PkForm)
                {
                    UIHandle.UI_PkForm.SetAndShowReviewTop300Rank(i, this.m_ReviewTop_300_Infos[i]);
                }
            }
        }
        else
        {
            for (int i = ToShowBeginRank; i <= m_uReviewTop100Org_TotalNum && i <= (ToShowBeginRank + 4); ++i)
            {
                if (null != UIHandle.UI_PkForm)
                {
                    UIHandle.UI_PkForm.SetAndShowReviewTop100Org(i, this.Top100List[i]);
                }
            }
        }
        if (ShowType == 1)
        {
            CurrPageNum = m_byReviewTop300_NowShowingBegin_PageNum;
        }
        else
        {
            CurrPageNum = m_byReviewOrgTop100_NowShowing_PageNum;
        }
        UIHandle.UI_PkForm.ShowReviewPageNum(CurrPageNum);
    }


    /// <summary>
    /// Jumps to the last review page by setting the page just before it and stepping forward.
    /// </summary>
    public void ShowReviewPersonalLastPage()
    {
        byte ShowType = 0;
        if (UIHandle.UI_PkForm)
        {
            ShowType = UIHandle.UI_PkForm.GetReviewPageBtnState();
        }

        int FullPageNum, LeftNum;
        if (ShowType == 1)
        {
            // A full count minus one when the division has no remainder gives the last page index:
            // 23 entries give 4 (ranks 21 to 23), 20 entries give 3 (ranks 16 to 20).
            FullPageNum = m_uReviewTop300_TotalNum / 5;
            LeftNum = m_uReviewTop300_TotalNum % 5;
        }
        else
        {
            FullPageNum = m_uReviewTop100Org_TotalNum / 5;
            LeftNum = m_uReviewTop100Org_TotalNum % 5;
        }

        if (LeftNum == 0)
        {
            FullPageNum--;
        }

        // The page before the last is set so that ShowNext5ReviewPersonalInfo advances onto the
        // last page and shows it.
        if (FullPageNum > 0)
        {
            if (ShowType == 1)
            {
                m_byReviewTop300_NowShowingBegin_PageNum = (byte)(FullPageNum - 1);
            }
            else
            {
                m_byReviewOrgTop100_NowShowing_PageNum = (byte)(FullPageNum - 1);
            }
            ShowNext5ReviewPersonalInfo(false);
        }
        else if (FullPageNum == 0)
        {
            // A total of 1 to 5 has a single page; both indices go to 0 and the list is drawn from
            // rank 1. A total of 0 gives -1 and changes nothing.
            m_byReviewTop300_NowShowingBegin_PageNum = 0;
            m_byReviewOrgTop100_NowShowing_PageNum = 0;
            ShowNext5ReviewPersonalInfo(true);
        }

    }

    /// <summary>
    /// Setting both indices to 1 lets ShowReviewPre5PersonalInfo step the active list back to page
    /// 0 and show its first five entries.
    /// </summary>
    public void ShowReviewPersonalFirstPage()
    {
        m_byReviewTop300_NowShowingBegin_PageNum = 1;
        m_byReviewOrgTop100_NowShowing_PageNum = 1;
        ShowReviewPre5PersonalInfo();
    }
    /// <summary>
    /// Moves the active review list one page back and shows up to five entries from that page; at
    /// page 0 it does nothing.
    /// </summary>
    public void ShowReviewPre5PersonalInfo()
    {
        byte CurrPageNum = 0;
        byte ShowType = 0;
        if (UIHandle.UI_PkForm)
        {
            ShowType = UIHandle.UI_PkForm.GetReviewPageBtnState();
        }
        if (ShowType == 1)
        {
            if (m_byReviewTop300_NowShowingBegin_PageNum == 0)
            {
                return;
            }
        }
        else
        {
            if (m_byReviewOrgTop100_NowShowing_PageNum == 0)
            {
                return;
            }
        }

        // Only the personal ranking rows are cleared here, even when the organisation list is the
        // active one.
        if (null != UIHandle.UI_PkForm)
        {
            UIHandle.UI_PkForm.BeforeSetReviewTop300RankDo();
        }

        int ShowNum = 1;
        int ToShowBeginID = 0;
        if (ShowType == 1)
        {
            m_byReviewTop300_NowShowingBegin_PageNum--;

            ToShowBeginID = m_byReviewTop300_NowShowingBegin_PageNum * 5 + 1;


            // ShowNum counts rows actually given to the form, so without a form the loop just runs
            // to the total.
            for (int i = ToShowBeginID; i <= m_uReviewTop300_TotalNum && ShowNum <= 5; ++i)
            {
                if (null != UIHandle.UI_PkForm)
                {
                    UIHandle.UI_PkForm.SetAndShowReviewTop300Rank(i, this.m_ReviewTop_300_Infos[i]);
                    ShowNum++;
                }
            }
            CurrPageNum = m_byReviewTop300_NowShowingBegin_PageNum;
        }
        else
        {
            m_byReviewOrgTop100_NowShowing_PageNum--;

            ToShowBeginID = m_byReviewOrgTop100_NowShowing_PageNum * 5 + 1;


            for (int i = ToShowBeginID; i <= m_uReviewTop100Org_TotalNum && ShowNum <= 5; ++i)
            {

                if (null != UIHandle.UI_PkForm)
                {
                    UIHandle.UI_PkForm.SetAndShowReviewTop100Org(i, this.Top100List[i]);
                    ShowNum++;
                }
            }
            CurrPageNum = m_byReviewOrgTop100_NowShowing_PageNum;
        }

        UIHandle.UI_PkForm.ShowReviewPageNum(CurrPageNum);
    }



    /// <summary>
    /// Jumps to the last top-ranking page, four entries per page: 10 entries give a last page index
    /// of 2 (ranks 9 and 10), reached by setting page 1 and stepping forward.
    /// </summary>
    public void ShowTop100LastPage()
    {
        int FullPageNum = m_uTop100_TotalNum / 4;
        int LeftNum = m_uTop100_TotalNum % 4;

        if (LeftNum == 0)
        {
            FullPageNum--;
        }

        // A total of 1 to 4 shows from rank 1 at page 0; a total of 0 gives -1 and changes no
        // page, though the page buttons are still updated below.
        if (FullPageNum > 0)
        {
            m_byTop100_NowShowingBegin_PageNum = (byte)(FullPageNum - 1);
            ShowNext4Top100PlayerInfo(false);
        }
        else if (FullPageNum == 0)
        {
            m_byTop100_NowShowingBegin_PageNum = 0;
            ShowNext4Top100PlayerInfo(true);
        }

        UIHandle.UI_PkForm.ShowPre4AndNext4Btn();
        UIHandle.UI_PkForm.ShowTop10InfoObjsDo();
    }

    /// <summary>
    /// Shows page 0 (ranks 1 to 4) through ShowPre4Top100PlayerInfo, which steps back from the page
    /// 1 set here, then resets the page buttons.
    /// </summary>
    public void ShowTop100FirstPage()
    {
        this.m_byTop100_NowShowingBegin_PageNum = 1;
        ShowPre4Top100PlayerInfo();
        UIHandle.UI_PkForm.ShowPre4AndNext4Btn();
        UIHandle.UI_PkForm.SetPageBtnState((byte)E_PkFormPageBtnState.E_RANK_ALLVIS);
        UIHandle.UI_PkForm.ShowTop10InfoObjsDo();
    }

    /// <summary>
    /// Moves the top ranking one page back and shows up to four entries from there; at page 0 it
    /// does nothing.
    /// </summary>
    public void ShowPre4Top100PlayerInfo()
    {
        if (m_byTop100_NowShowingBegin_PageNum == 0)
        {
            return;
        }

        if (null != UIHandle.UI_PkForm)
        {
            UIHandle.UI_PkForm.BeforeSetTop100RankDo();
        }

        this.m_byTop100_NowShowingBegin_PageNum--;

        int ShowNum = 1;
        int ToShowBeginID = m_byTop100_NowShowingBegin_PageNum * 4 + 1;

        for (int i = ToShowBeginID; i <= m_uTop100_TotalNum && ShowNum <= 4; ++i)
        {
            if (null != UIHandle.UI_PkForm)
            {
                UIHandle.UI_PkForm.SetAndShowTop100Rank(i, this.m_Top_X00_Infos[i]);
                ShowNum++;
            }
        }
        UIHandle.UI_PkForm.ShowPageNum(m_byTop100_NowShowingBegin_PageNum);
    }


    /// <summary>
    /// Opens the top ranking on the page holding this player's rank. Ranks above 300, which are not
    /// stored, switch to the nearby-ranks request instead; a rank of 0 or below does nothing.
    /// </summary>
    public void ShowMeAndNearbyRank()
    {
        int num = 0;
        if (Player.PkRankTotal == 1)
        {
            ShowTop100FirstPage();
        }
        else if (Player.PkRankTotal > 1
            && Player.PkRankTotal <= 300)
        {
            // (rank - 1) / 4 is the zero-based page holding the rank: rank 10 gives 2, so page 1
            // is set and the forward step shows ranks 9 to 12. Ranks 2 to 4 give 0 and use the
            // first page.
            num = (this.Player.PkRankTotal - 1) / 4;
            if (num > 0)
            {
                this.m_byTop100_NowShowingBegin_PageNum = (byte)(num - 1);
                ShowNext4Top100PlayerInfo(false);
            }
            else if (num == 0)
            {
                ShowTop100FirstPage();
            }
        }
        else if (this.Player.PkRankTotal > 300)
        {
            // The nearby ranks arrive later through RevNearByRank, so loading stays shown and the
            // page buttons are hidden until then.
            UIHandle.UI_PkForm.SetPageBtnState(1);
            UIHandle.UI_PkForm.DontShowPre4AndNext4Btn();
            UIHandle.UI_PkForm.ShowLoading(true);
            RequireNearByRankInfo();
            UIHandle.UI_PkForm.ShowTop100PageNum();
        }

    }

    /// <summary>
    /// Moves the top ranking one page forward, or with true redraws from rank 1 without changing
    /// the page index; the next page begins at (page + 1) * 4 + 1 and does nothing once that passes
    /// the total.
    /// </summary>
    public void ShowNext4Top100PlayerInfo(bool bUsem_byTop100_NowShowingBegin_PageNum = false)
    {
        int ToShowBeginRank;
        if (!bUsem_byTop100_NowShowingBegin_PageNum)//Do OneKey Page Forward
        {
            ToShowBeginRank = (m_byTop100_NowShowingBegin_PageNum + 1) * 4 + 1;
            if (ToShowBeginRank > m_uTop100_TotalNum)
            {
                return;
            }
            m_byTop100_NowShowingBegin_PageNum++;
        }
        else
        {
            ToShowBeginRank = 1;
        }

        if (null != UIHandle.UI_PkForm)
        {
            UIHandle.UI_PkForm.BeforeSetTop100RankDo();
        }

        int ShowNum = 1;
        for (int i = ToShowBeginRank; i <= m_uTop100_TotalNum && ShowNum <= 4; ++i)
        {
            if (null != UIHandle.UI_PkForm)
            {
                UIHandle.UI_PkForm.SetAndShowTop100Rank(i, this.m_Top_X00_Infos[i]);
                ShowNum++;
            }
        }
        UIHandle.UI_PkForm.ShowPageNum(m_byTop100_NowShowingBegin_PageNum);
    }

    /// <summary>
    /// Requests the top ranking only while no total is stored, so later calls reuse the stored
    /// list; a stored total of 0 means every call asks again.
    /// </summary>
    public void DoFirstTimeTop300InfoCheck()//初始化,要看第一次联系服务器
    {
        if (m_uTop100_TotalNum == 0)
        {
            RequireTop10RankPlayersInfos();
        }
    }

    /// <summary>
    /// Sends the win count using a different first argument and pack type from the PK requests: a
    /// type byte followed by the win count as a word.
    /// </summary>
    public void PkWinAndAddWinNum(ushort uWinNum)
    {
        WL.GameManager.FConnect.SedMessage(11, (byte)(E_pack_type.RPT_MINES_SESSION_TO_CENTER_OF__ADD_WIN_NUM), CBaseConnect.ByteToChar((byte)E_SessionAddWinNumType.E_ADD_WIN_WHEN_WIN_PK)
                                                                                                                + CBaseConnect.WordToChar(uWinNum));
    }
}
