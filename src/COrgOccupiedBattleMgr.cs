/*
 * Keeps the client's view of an organisation stronghold-contest activity: who owns each
 * stronghold, the scoreboards, the local player's score and win and loss counts per stronghold,
 * reward-chest bits, and the current team line-up. Server packets come in through RevServerPacket,
 * which passes the shared packet string and read position to one Rev* handler per kind. Each
 * handler reads its fields in a fixed order, updates these arrays, then refreshes the battle form
 * or main form if one exists. The C_SSend* requests send cached state back to the server: the
 * m_bGetStateInfo flag and the per-stronghold scoreboard versions. A fight result triggers a form
 * refresh delayed through Unity's Invoke.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Game.Logic;
using Game.Connect;
using Game.Data;
using Game.Type.Role;
using Game.Utility;

public class COrgOccupiedBattleMgr : CBaseManage
{
    /// <summary>
    /// Method name passed to Invoke, IsInvoking and CancelInvoke; it must match the name of
    /// DelayFreshFightResult exactly, or the delayed refresh never runs.
    /// </summary>
    private const string C_DelayFreshFightResult = "DelayFreshFightResult";

    /// <summary>
    /// Appended to the text hashed in C_SSendMd5Check, so the hash depends on it as well as on the
    /// player's counts.
    /// </summary>
    private const string C_Md5Key = "YOUR_MD5_KEY";

    private bool m_bActivityNoOpen = false;                     //活动不开放

    /// <summary>
    /// Set by RevStateInfo. Cleared by the activity status and activity result packets and by
    /// logout. Its value is the whole body of the state-info request.
    /// </summary>
    private bool m_bGetStateInfo = false;                       //获得五据点相关信息
    private int m_iClickStateIdx = 0;                           //争夺中的据点Idx
    private bool m_bStartAction = false;                        //活动流程进行中
    private bool m_bSendJoinFight = false;                      //点击报名
    private bool m_bIsOpenUI = false;                           //是否可以闪现战果窗
    private byte m_byFightResul = 0;                            //战果状态

    /// <summary>
    /// Version of the last scoreboard received for each stronghold, indexed by ESiegeWarState. It
    /// is echoed in each scoreboard request, and a reply with a different version rebuilds that
    /// stronghold's lists. Resetting it to 0 makes the next reply with any non-zero version rebuild
    /// the lists.
    /// </summary>
    private ushort[] m_byGetStateAllOrgScoreInfoVer = new ushort[(int)ESiegeWarState.state_max];
    /// <summary>
    /// One COneState per stronghold, created in Awake from state1 upward; GetStateInfo never
    /// returns index 0.
    /// </summary>
    private COneState[] StateInfoList = new COneState[(int)ESiegeWarState.state_max];

    //伺服务器端记录队伍中的ID
    private int[] m_EnemyFace = new int[(int)E_OrgOccupiedbattle_Team.TotalTeamPeople]; //敌方成员(站位1为队长，2~4为队员站位)
    /// <summary>
    /// Filled by RevJoinFightResult on a successful sign-up and emptied by the leave, fight-result
    /// and clear helpers; 0 marks an empty slot.
    /// </summary>
    private int[] m_MySideFace = new int[(int)E_OrgOccupiedbattle_Team.TotalTeamPeople];//我方成员(站位1为队长，2~4为队员站位)

    //自已几个据点的资料
    private ushort[] m_MyStateScore = new ushort[(int)ESiegeWarState.state_max];       //据点相关资讯
    private ushort[] m_MyStateWinCount = new ushort[(int)ESiegeWarState.state_max];
    private ushort[] m_MyStateLostCount = new ushort[(int)ESiegeWarState.state_max];

    /// <summary>
    /// Read again on every access, so it may be null before login or after logout; most handlers
    /// check it first.
    /// </summary>
    private Cplayer mPlayer
    {
        get { return WL.InGamePlayer; }
    }

    public bool mbIsOpenUI
    {
        get { return m_bIsOpenUI; }
        set { m_bIsOpenUI = value; }
    }

    public byte mbyFightResul
    {
        get { return m_byFightResul; }
        set { m_byFightResul = value; }
    }

    public bool mbSendJoinFight
    {
        get { return m_bSendJoinFight; }
        set { m_bSendJoinFight = value; }
    }

    public bool mbStartAction
    {
        get { return m_bStartAction; }
        set { m_bStartAction = value; }
    }

    public int miClickStateIdx
    {
        get { return m_iClickStateIdx; }
        set { m_iClickStateIdx = value; }
    }

    public bool mbActivityNoOpen
    {
        get { return m_bActivityNoOpen; }
        private set { m_bActivityNoOpen = value; }
    }

    /// <summary>
    /// Creates the state objects before any packet can arrive. RevStateInfo and
    /// RevStateAllOrgScoreInfo write into these entries without creating them.
    /// </summary>
    private void Awake()
    {
        for (ESiegeWarState item = ESiegeWarState.state1; item < ESiegeWarState.state_max; item++) {
            StateInfoList[(int)item] = new COneState();
        }
    }

    //清除队伍中指定玩家的位置
    private void ClearMySideFace(int iPID)
    {
        // Empty slots hold 0, so a non-positive ID is ignored rather than matched against an empty
        // slot.
        if (iPID <= 0) {
            return;
        }

        for (E_OrgOccupiedbattle_Team item = E_OrgOccupiedbattle_Team.Captain; item < E_OrgOccupiedbattle_Team.TotalTeamPeople; item++) {
            if (m_MySideFace[(int)item] == iPID) {
                m_MySideFace[(int)item] = 0;
                // Only the first slot holding the ID is cleared.
                break;
            }
        }
    }

    //清除自己的队伍位置
    private void ClearAllMySideFace()
    {
        for (E_OrgOccupiedbattle_Team item = E_OrgOccupiedbattle_Team.Captain; item < E_OrgOccupiedbattle_Team.TotalTeamPeople; item++) {
            m_MySideFace[(int)item] = 0;
        }
    }

    /// <summary>
    /// When the local player is a team member, clears the waiting-to-fight marker on the local copy
    /// of the team leader; the player's own marker is cleared separately by callers.
    /// </summary>
    private void ClearLeaderFlag()
    {
        if (null == mPlayer) {
            return;
        }

        if (null == WL.GameManager) {
            return;
        }

        if (null == WL.GameManager.HumManage) {
            return;
        }

        // Leaders and solo players have no separate leader object to clear, so only the Member
        // status is handled.
        if (Game.Type.Role.E_TeamStatus.Member == mPlayer.TeamStatus) {
            CBasePlayer teammateLeader = WL.GameManager.HumManage.FindPlayer(mPlayer.Team.LeaderID);
            if (null != teammateLeader) {
                teammateLeader.mbyWaittingFight = 0;
            }
        }
    }

    /// <summary>
    /// 是否有奖励未领取
    /// </summary>
    public bool CheckRewardNotGet()
    {
        // Walks every stronghold and returns true on the first chest that counts as unclaimed;
        // otherwise returns false.
        bool bHaveNotGet = false;

        if (null == mPlayer) {
            return bHaveNotGet;
        }

        COneState cOneState;
        bool bIsChief = false;
        byte byBoxStatus = 0;
        bool bbox = false;
        for (ESiegeWarState iidx = ESiegeWarState.state1; iidx < ESiegeWarState.state_max; iidx++) {
            cOneState = GetStateInfo((int)iidx);
            if (null == cOneState) {
                continue;
            }

            byBoxStatus = mPlayer.GetMyGetStateBoxStatusList(cOneState.Index);
            // A zero getReward bit in the player's chest-status byte counts as unclaimed.
            bbox = g_Func.GetBitVal(ChestMask.getReward, byBoxStatus) == 0;
            // A stronghold where the player scored 0 never counts, whatever its chest bits say.
            if (0 == GetMyStateScore((int)iidx)) {
                bbox = false;
            }
            if (bbox) {
                return true;
            }

            bIsChief = false;
            // The occupation chest only applies when the player's organisation owns this
            // stronghold; an owner serial of 0 means no owner and never matches.
            if (cOneState.OwnOrgSerialNo > 0 && mPlayer.OrgSerial == cOneState.OwnOrgSerialNo) {
                bIsChief = true;
            }

            if (bIsChief) {
                bbox = g_Func.GetBitVal(ChestMask.occupyReward, byBoxStatus) == 0;
                if (0 == GetMyStateScore((int)iidx)) {
                    bbox = false;
                }
                if (bbox) {
                    return true;
                }
            }
        }

        return bHaveNotGet;
    }

    /// <summary>
    /// Clears session flags, waiting markers and the fight-result state. It also zeroes every
    /// scoreboard version, so the first request after the next login gets full lists back.
    /// </summary>
    public override void ResetOnLogout()
    {
        m_bGetStateInfo = false;
        mbStartAction = false;
        mbSendJoinFight = false;
        miClickStateIdx = 0;

        if (null != mPlayer) {
            mPlayer.mbyWaittingFight = 0;
        }

        ClearLeaderFlag();

        mbIsOpenUI = false;

        mbyFightResul = 0;

        for (int st = 0; st < m_byGetStateAllOrgScoreInfoVer.Length; st++) {
            m_byGetStateAllOrgScoreInfoVer[st] = 0;
        }
    }

    public int GetStateCount()
    {
        // Slot 0 of StateInfoList is not a stronghold, so it is excluded from the count.
        return StateInfoList.Length - 1;
    }

    /// <summary>
    /// Counts strongholds from index 1 whose owner serial equals the given serial; a serial of 0
    /// returns 0 at once, so unowned strongholds are never counted.
    /// </summary>
    public byte GetOwnStateCount(uint dwOrgSerial)
    {
        byte bCount = 0;
        if (dwOrgSerial == 0) {
            return bCount;
        }

        for (int st = 1; st < StateInfoList.Length; st++) {
            if (StateInfoList[st].OwnOrgSerialNo == dwOrgSerial) {
                bCount++;
            }
        }

        return bCount;
    }

    public COneState GetStateInfo(int iIndex)
    {
        COneState cOneState = null;
        if (null == StateInfoList) {
            return cOneState;
        }

        // Returns null for index 0 and for anything past the end. Negative indices are not
        // rejected here.
        if (iIndex == 0 || iIndex >= StateInfoList.Length) {
            return cOneState;
        }

        return StateInfoList[iIndex];
    }

    /// <summary>
    /// Finds the organisation's entry in the stronghold's ranked list through SerialNoGetAryIdx;
    /// returns null for a bad index, a serial of 0 or an organisation not listed.
    /// </summary>
    public COneOrgOccupiedScore GetOrgScoreInfo(int iIndex, uint dwOrgSerialNo)
    {
        COneOrgOccupiedScore cOneOrgOccScore = null;
        COneState cOneState = GetStateInfo(iIndex);
        if (null == cOneState) {
            return cOneOrgOccScore;
        }

        if (dwOrgSerialNo == 0) {
            return cOneOrgOccScore;
        }

        int iAryIdx = SerialNoGetAryIdx(iIndex, dwOrgSerialNo);
        if (iAryIdx == -1) {
            return cOneOrgOccScore;
        }

        return cOneState.OrgOccupiedScoreList[iAryIdx];
    }

    public List<COneOrgMemberScore> GetMemberScoreList(int iIndex, uint dwOrgSerialNo)
    {
        List<COneOrgMemberScore> MemberID_Score = null;
        COneOrgOccupiedScore cOneOrgOccScore = GetOrgScoreInfo(iIndex, dwOrgSerialNo);
        if (null == cOneOrgOccScore) {
            return MemberID_Score;
        }

        return cOneOrgOccScore.MemberID_Score;
    }

    /// <summary>
    /// Member scores of the local player's own organisation, in the order the server sent them.
    /// GetMyScoreInfo derives ranks from positions in this list.
    /// </summary>
    public List<COneOrgMemberScore> GetMyOrgMemberScoreList(int iIndex)
    {
        List<COneOrgMemberScore> MemberID_Score = null;
        COneState cOneState = GetStateInfo(iIndex);
        if (null == cOneState) {
            return MemberID_Score;
        }

        return cOneState.MyOneOrgOccupiedScore.MemberID_Score;
    }

    public int GetMySidePID(int iIdx)
    {
        int PID = 0;
        // Outside 0..3 returns 0, the empty-slot value.
        if (iIdx < 0 || iIdx > 3) {
            return PID;
        }

        return m_MySideFace[iIdx];
    }

    public int GetEnemySidePID(int iIdx)
    {
        int PID = 0;
        if (iIdx < 0 || iIdx > 3) {
            return PID;
        }

        return m_EnemyFace[iIdx];
    }

    public UInt16 GetMyStateScore(int iIdx)
    {
        UInt16 score = 0;
        // Indices outside 0..5 return 0 instead of reading the array.
        if (iIdx < 0 || iIdx > 5) {
            return score;
        }

        return m_MyStateScore[iIdx];
    }

    public UInt16 GetMyStateWinCount(int iIdx)
    {
        UInt16 count = 0;
        if (iIdx < 0 || iIdx > 5) {
            return count;
        }

        return m_MyStateWinCount[iIdx];
    }

    public UInt16 GetMyStateLostCount(int iIdx)
    {
        UInt16 count = 0;
        if (iIdx < 0 || iIdx > 5) {
            return count;
        }

        return m_MyStateLostCount[iIdx];
    }

    /// <summary>
    /// Linear search of the stronghold's organisation list by serial. Returns the list position,
    /// which is also the organisation's rank minus one, or -1 when the serial is 0, the stronghold
    /// index is bad, or no entry matches.
    /// </summary>
    public int SerialNoGetAryIdx(int iIndex, uint dwOrgSerialNo)
    {
        int iIdx = -1;
        COneState cOneState = GetStateInfo(iIndex);
        if (null == cOneState) {
            return iIdx;
        }

        if (dwOrgSerialNo == 0) {
            return iIdx;
        }

        for (int n = 0; n < cOneState.OrgOccupiedScoreList.Count; n++) {
            if ((uint)cOneState.OrgOccupiedScoreList[n].SerialNo == dwOrgSerialNo) {
                iIdx = n;
                break;
            }
        }

        return iIdx;
    }

    /// <summary>
    /// Copies the rank and total stored for the local organisation. If no scoreboard has arrived,
    /// these are whatever the entry currently holds.
    /// </summary>
    public bool GetMyOrgScoreInfo(int iIndex, ref int iRank, ref int iScore)
    {
        bool bRes = false;

        iRank = 0;
        iScore = 0;

        COneState cOneState = GetStateInfo(iIndex);
        if (null == cOneState) {
            return bRes;
        }

        iRank = cOneState.MyOneOrgOccupiedScore.Rank;
        iScore = cOneState.MyOneOrgOccupiedScore.TotalScore;

        bRes = true;
        return bRes;
    }

    public bool GetMyScoreInfo(int iIndex, ref int iRank, ref int iScore)
    {
        bool bRes = false;

        // When there is no player, the method returns before zeroing the ref values, so the
        // caller's values are left untouched.
        if (null == mPlayer) {
            return bRes;
        }

        iRank = 0;
        iScore = 0;

        COneState cOneState = GetStateInfo(iIndex);
        if (null == cOneState) {
            return bRes;
        }

        List<COneOrgMemberScore> MemberID_Score = cOneState.MyOneOrgOccupiedScore.MemberID_Score;
        for (int n = 0; n < MemberID_Score.Count; n++) {
            if (MemberID_Score[n].PID == mPlayer.ID) {
                // Rank is the 1-based position in the list. For example, a player third in the
                // list gets rank 3.
                iRank = n + 1;
                iScore = MemberID_Score[n].Score;
                bRes = true;
                break;
            }
        }

        return bRes;
    }

    public bool GetOrgScoreInfo(int iIndex, uint dwOrgSerialNo, ref int iRank, ref int iScore)
    {
        bool bRes = false;

        int iIdx = 0;

        iRank = 0;
        iScore = 0;

        COneState cOneState = GetStateInfo(iIndex);
        if (null == cOneState) {
            return bRes;
        }

        if (dwOrgSerialNo == 0) {
            return bRes;
        }

        iIdx = SerialNoGetAryIdx(iIndex, dwOrgSerialNo);
        if (iIdx == -1) {
            return bRes;
        }

        // Rank comes from the list position. An organisation at position 0 is rank 1, matching the
        // Rank values RevStateAllOrgScoreInfo stores.
        iRank = iIdx+1;
        iScore = cOneState.OrgOccupiedScoreList[iIdx].TotalScore;

        bRes = true;
        return bRes;
    }

    /// <summary>
    /// Returns true whenever the player's organisation has an entry, even if the player is not in
    /// its member list; rank and score then stay 0. cBasePlayer must not be null.
    /// </summary>
    public bool GetPlayerScoreInfo(int iIndex, CBasePlayer cBasePlayer, ref int iRank, ref int iScore)
    {
        bool bRes = false;

        iRank = 0;
        iScore = 0;

        COneOrgOccupiedScore cOneOrgOccScore = GetOrgScoreInfo(iIndex, (uint)cBasePlayer.OrgSerial);
        if (null == cOneOrgOccScore) {
            return bRes;
        }

        List<COneOrgMemberScore> MemberID_Score = cOneOrgOccScore.MemberID_Score;
        for (int n = 0; n < MemberID_Score.Count; n++) {
            if (MemberID_Score[n].PID == cBasePlayer.ID) {
                iRank = n + 1;
                iScore = MemberID_Score[n].Score;
                break;
            }
        }

        bRes = true;

        return bRes;
    }

    /// <summary>
    /// Each handler advances iPos past the fields it reads. Unknown kinds are ignored and leave
    /// iPos unchanged.
    /// </summary>
    public void RevServerPacket(string strPacket, ref int iPos, byte byKind)
    {
        switch (byKind) {
            case (byte)EOrgOccSideServerKind.State_Info:
                RevStateInfo(strPacket, ref iPos);
                break;
            case (byte)EOrgOccSideServerKind.StateAllOrgScore_Info:
                RevStateAllOrgScoreInfo(strPacket, ref iPos);
                break;
            case (byte)EOrgOccSideServerKind.Making_Item:
                RevMakingItemResult(strPacket, ref iPos);
                break;
            case (byte)EOrgOccSideServerKind.JoinFightResult:
                RevJoinFightResult(strPacket, ref iPos);
                break;
            case (byte)EOrgOccSideServerKind.LeaveTeamResult:
                RevLeaveTeamResult(strPacket, ref iPos);
                break;
            case (byte)EOrgOccSideServerKind.ActivityStatusResult:
                RevActivityStatus(strPacket, ref iPos);
                break;
            case (byte)EOrgOccSideServerKind.GetRewardResult:
                RevGetRewardResult(strPacket, ref iPos);
                break;
            case (byte)EOrgOccSideServerKind.FightResult:
                RevFightResult(strPacket, ref iPos);
                break;
            case (byte)EOrgOccSideServerKind.InFight:
                RevInFight(strPacket, ref iPos);
                break;
            case (byte)EOrgOccSideServerKind.ShowMsg:
                RevShowMsg(strPacket, ref iPos);
                break;
            case (byte)EOrgOccSideServerKind.RevActivityResult:
                RevActivityResult(strPacket, ref iPos);
                break;
            case (byte)EOrgOccSideServerKind.ActivityOpen:
                RevActivityOpenStatue(strPacket, ref iPos);
                break;
            case (byte)EOrgOccSideServerKind.Md5Check:
                RevSendMd5Check(strPacket, ref iPos);
                break;
        }
    }

    /// <summary>
    /// Field order is: stronghold count, appear flag, then per stronghold the chest byte, score,
    /// wins and losses, then an owner count and, if that is non-zero, an ownership block for each
    /// stronghold.
    /// </summary>
    private void RevStateInfo(string strPacket, ref int iPos)
    {
        byte byLen = 0;
        byte i = 0;
        if (null == mPlayer) {
            return;
        }

        // Recorded before parsing, so the next C_SSendGetStateInfo reports true even if a later
        // read fails.
        m_bGetStateInfo = true;

        byte byStateCount = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        bool bAppear = CBaseConnect.PacketReadOne<bool>(strPacket, ref iPos, 0);

        // Loops from state1 up to the count sent by the server. For example, a count of 5 fills
        // indices 1 through 5.
        for (ESiegeWarState iidx = ESiegeWarState.state1; iidx < (ESiegeWarState)(byStateCount + 1); iidx++) {
            i = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            mPlayer.SetMyGetStateBoxStatusList((int)iidx, i);

            m_MyStateScore[(int)iidx] = CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iPos, 0);
            m_MyStateWinCount[(int)iidx] = CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iPos, 0);
            m_MyStateLostCount[(int)iidx] = CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iPos, 0);
        }

        UInt16 StateOwnOrgCount = CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iPos, 0);
        // The owner count only decides whether the ownership block is present; the block is then
        // read once per stronghold using byStateCount, not the owner count.
        if (StateOwnOrgCount > 0) {
            for (ESiegeWarState iidx = ESiegeWarState.state1; iidx < (ESiegeWarState)(byStateCount + 1); iidx++) {
                StateInfoList[(int)iidx].Index = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                StateInfoList[(int)iidx].OwnOrgSerialNo = CBaseConnect.PacketReadOne<uint>(strPacket, ref iPos, 0);

                byLen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                // Each name is a length byte followed by that many bytes, converted by
                // GTransWordsFunc.GetString.
                StateInfoList[(int)iidx].OwnOrgName = GTransWordsFunc.GetString(CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, byLen), true);

                byLen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                StateInfoList[(int)iidx].OwnOrgChiefName = GTransWordsFunc.GetString(CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, byLen), true);
            }
        }

        if (true == bAppear && null != UIHandle.OrgOccupiedBattleForm) {
            UIHandle.OrgOccupiedBattleForm.Appear();
        }

        // The reward hint is only refreshed while no activity round is running.
        if (null != CMainForm.Instance && false == mbStartAction) {
            CMainForm.Instance.SetStateRewardHint();
        }
    }

    private void RevStateAllOrgScoreInfo(string strPacket, ref int iPos)
    {
        COneOrgOccupiedScore cOneOrgScore;
        COneOrgMemberScore cOneOrgMemberScore;
        byte byLen = 0;

        // The version and stronghold index are always read. The lists that follow are parsed only
        // when the version differs from the cached one.
        UInt16 wdVer = CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iPos, 0);
        byte byStateIndex = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

        // An unchanged version reads nothing more, and the scoreboard is redrawn from the cached
        // lists.
        if (wdVer != m_byGetStateAllOrgScoreInfoVer[byStateIndex]) {
            m_byGetStateAllOrgScoreInfoVer[byStateIndex] = wdVer;

            COneState cOneState = StateInfoList[byStateIndex];
            // Old lists are cleared before the new version's entries are appended, so entries
            // never pile up across versions.
            cOneState.ClearAllScoreList();

            byte byOrgCount = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            for (int n = 1; n <= byOrgCount; n++) {
                cOneOrgScore = new COneOrgOccupiedScore();
                cOneOrgScore.SerialNo = CBaseConnect.PacketReadOne<uint>(strPacket, ref iPos, 0);
                // Ranks are not sent for this list; they are taken from arrival order starting at
                // 1.
                cOneOrgScore.Rank = (UInt16)n;
                cOneOrgScore.TotalScore = CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iPos, 0);

                byLen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                cOneOrgScore.OrgName = GTransWordsFunc.GetString(CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, byLen), true);

                cOneState.OrgOccupiedScoreList.Add(cOneOrgScore);
            }

            // A non-zero byte marks that the local organisation's own rank, total and name follow;
            // with zero those fields keep their previous values.
            byLen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            if (byLen > 0) {
                cOneState.MyOneOrgOccupiedScore.Rank = CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iPos, 0);
                cOneState.MyOneOrgOccupiedScore.TotalScore = CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iPos, 0);

                byLen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                cOneState.MyOneOrgOccupiedScore.OrgName = GTransWordsFunc.GetString(CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, byLen), true);
            }

            // The count byte is reused for the member list of the local organisation.
            byOrgCount = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            for (int n = 1; n <= byOrgCount; n++) {
                cOneOrgMemberScore = new COneOrgMemberScore();
                cOneOrgMemberScore.PID = CBaseConnect.PacketReadOne<Int32>(strPacket, ref iPos, 0);
                cOneOrgMemberScore.Score = CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iPos, 0);

                byLen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                cOneOrgMemberScore.Name = GTransWordsFunc.GetString(CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, byLen), true);

                cOneState.MyOneOrgOccupiedScore.MemberID_Score.Add(cOneOrgMemberScore);
            }
        }

        if (null != UIHandle.OrgOccupiedBattleForm && UIHandle.OrgOccupiedBattleForm.GetVisible()) {
            UIHandle.OrgOccupiedBattleForm.FreshScoreboard(byStateIndex);
        }
    }

    private void RevMakingItemResult(string strPacket, ref int iPos)
    {
        // Reads the stronghold index, the number made and a success flag; only failure shows a
        // message, while the form is refreshed either way.
        byte byStateIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        byte byMakeNum = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        bool bResult = CBaseConnect.PacketReadOne<bool>(strPacket, ref iPos, 0);

        if (false == bResult) {
            UIHandle.AC_shortMsgForm.showMsg("制作失败", 1.5f);
        }

        if (null != UIHandle.OrgOccupiedBattleForm && UIHandle.OrgOccupiedBattleForm.GetVisible()) {
            UIHandle.OrgOccupiedBattleForm.FreshMakingInfo(byStateIdx, byMakeNum);
        }
    }

    private void RevJoinFightResult(string strPacket, ref int iPos)
    {
        if (null == mPlayer) {
            return;
        }

        // Any reply ends the pending sign-up and clears the player's waiting marker before the
        // result is read.
        mbSendJoinFight = false;
        mPlayer.mbyWaittingFight = 0;

        byte byChkResult = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        byte byResult = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

        // A non-zero result is an error code from 1 to 12. Only solo players and leaders see the
        // message; members get none, and unknown codes show nothing.
        if (byResult != 0) {
            if (mPlayer.TeamStatus == E_TeamStatus.None || mPlayer.TeamStatus == E_TeamStatus.Leader) {
                if (1 == byResult) {
                    UIHandle.AC_shortMsgForm.showMsg("请先加入组织，才可参加活动", 1.5f);
                }
                else if (2 == byResult) {
                    UIHandle.AC_shortMsgForm.showMsg("组织创立未满7天，不可报名", 1.5f);
                }
                else if (3 == byResult) {
                    UIHandle.AC_shortMsgForm.showMsg("组织人数未满15人，不可报名", 1.5f);
                }
                else if (4 == byResult) {
                    UIHandle.AC_shortMsgForm.showMsg("活动结束，不可报名", 1.5f);
                }
                else if (5 == byResult) {
                    UIHandle.AC_shortMsgForm.showMsg("变成队员，不可报名", 1.5f);
                }
                else if (6 == byResult) {
                    UIHandle.AC_shortMsgForm.showMsg("发生未知异常，不可报名", 1.5f);
                }
                else if (7 == byResult) {
                    UIHandle.AC_shortMsgForm.showMsg("加入组织未满24小时，不可报名", 1.5f);
                }
                else if (8 == byResult) {
                    UIHandle.AC_shortMsgForm.showMsg("队员加入组织未满24小时，不可报名", 1.5f);
                }
                else if (9 == byResult) {
                    UIHandle.AC_shortMsgForm.showMsg("首次报名检查中", 1.5f);
                }
                else if (10 == byResult) {
                    UIHandle.AC_shortMsgForm.showMsg("自己或队员战败超过限制，不可报名", 1.5f);
                }
                else if (11 == byResult) {
                    UIHandle.AC_shortMsgForm.showMsg("自己或队员参加次数超过限制，不可报名", 1.5f);
                }
                else if (12 == byResult) {
                    UIHandle.AC_shortMsgForm.showMsg("自己或队员未达参加等级限制，不可报名", 1.5f);
                }
            }
        }
        else {
            // On success the line-up is rebuilt from scratch.
            for (int n = 0; n < m_MySideFace.Length; n++) {
                m_MySideFace[n] = 0;
            }

            // The check byte from the server becomes the waiting-to-fight marker on the player and
            // on the leader object.
            mPlayer.mbyWaittingFight = (byte)byChkResult;
            if (mPlayer.TeamStatus == E_TeamStatus.None) {
                m_MySideFace[(int)E_OrgOccupiedbattle_Team.Captain] = mPlayer.ID;
            }
            else {
                CBasePlayer cMainPlayer;
                if (E_TeamStatus.Leader == mPlayer.TeamStatus) {
                    m_MySideFace[(int)E_OrgOccupiedbattle_Team.Captain] = mPlayer.ID;
                    cMainPlayer = mPlayer;
                }
                else {
                    // A member puts the leader's ID in the captain slot and reads the member slots
                    // from the leader's team data.
                    m_MySideFace[(int)E_OrgOccupiedbattle_Team.Captain] = mPlayer.Team.LeaderID;
                    cMainPlayer = WL.GameManager.HumManage.FindPlayer(mPlayer.Team.LeaderID);
                }

                // If the leader is not found locally, only the captain slot is filled and the
                // member slots stay 0.
                if (null != cMainPlayer) {
                    cMainPlayer.mbyWaittingFight = (byte)byChkResult;

                    for (E_OrgOccupiedbattle_Team n = E_OrgOccupiedbattle_Team.Member_1; n <= E_OrgOccupiedbattle_Team.Member_3; n++) {
                        // Uses the same enum value as the index into the leader's Partner array
                        // and into the slot array.
                        m_MySideFace[(int)n] = cMainPlayer.Team.Partner[(int)n].ID;
                    }
                }
            }

            if (null != UIHandle.OrgOccupiedBattleForm && UIHandle.OrgOccupiedBattleForm.GetVisible()) {
                UIHandle.OrgOccupiedBattleForm.FreshWaitFightForm();
            }
        }
    }

    private void RevLeaveTeamResult(string strPacket, ref int iPos)
    {
        if (null == mPlayer) {
            return;
        }

        // Three cases: the local player left (the whole line-up is cleared), the captain left (the
        // line-up and both waiting markers are cleared and the wait form is closed), or another
        // member left (only that slot is cleared).
        int iPID = CBaseConnect.PacketReadOne<Int32>(strPacket, ref iPos, 0);

        if (mPlayer.ID == iPID) {
            mPlayer.mbyWaittingFight = 0;

            ClearAllMySideFace();

            UIHandle.AC_shortMsgForm.showMsg("已退出据点争夺", 1.5f);
        }
        else {
            if(m_MySideFace[(int)E_OrgOccupiedbattle_Team.Captain] == iPID) {
                mPlayer.mbyWaittingFight = 0;

                CBasePlayer cBasePlayer = WL.GameManager.HumManage.FindPlayer(iPID);
                if (null != cBasePlayer) {
                    cBasePlayer.mbyWaittingFight = 0;
                }

                ClearAllMySideFace();

                UIHandle.AC_shortMsgForm.showMsg("已退出据点争夺", 1.5f);

                if (null != UIHandle.OrgOccupiedBattleForm) {
                    UIHandle.OrgOccupiedBattleForm.CloseWaitFightForm();
                }
            }
            else {
                ClearMySideFace(iPID);
            }
        }

        // The wait form is refreshed only if it is still open; after the captain case closed it,
        // this does nothing.
        if (null != UIHandle.OrgOccupiedBattleForm && UIHandle.OrgOccupiedBattleForm.GetVisible() && UIHandle.OrgOccupiedBattleForm.GetWaitformVisible()) {
            UIHandle.OrgOccupiedBattleForm.FreshWaitFightForm();
        }
    }

    private void RevActivityStatus(string strPacket, ref int iPos)
    {
        // A start or end of the activity invalidates cached state and scoreboards, so the next
        // requests fetch fresh data.
        m_bGetStateInfo = false;

        for (int st = 0; st < m_byGetStateAllOrgScoreInfoVer.Length; st++) {
            m_byGetStateAllOrgScoreInfoVer[st] = 0;
        }

        // True means a round has started: a chat notice is added and, if the battle form is open,
        // stronghold info is requested again. False clears the waiting markers and closes the wait
        // and hint forms.
        mbStartAction = CBaseConnect.PacketReadOne<bool>(strPacket, ref iPos, 0);
        if (true == mbStartAction) {
            //系统频道通知
            UIHandle.ChatMsgFormAdd((short)CSChatTools.MsgType.ErrMsg, "据点争夺战活动开始，请100级以上玩家到分流一进行游戏", 0);

            if (null != UIHandle.OrgOccupiedBattleForm && UIHandle.OrgOccupiedBattleForm.GetVisible()) {
                C_SSendGetStateInfo();

                UIHandle.OrgOccupiedBattleForm.CloseMakingForm();
                UIHandle.OrgOccupiedBattleForm.CloseFightHintForm();
            }
        }
        else {
            if (null != mPlayer) {
                mPlayer.mbyWaittingFight = 0;
            }

            ClearLeaderFlag();

            if (null != UIHandle.OrgOccupiedBattleForm && UIHandle.OrgOccupiedBattleForm.GetVisible()) {
                UIHandle.OrgOccupiedBattleForm.CloseWaitFightForm();
                UIHandle.OrgOccupiedBattleForm.CloseFightHintForm();
            }

            UIHandle.ChatMsgFormAdd((short)CSChatTools.MsgType.ErrMsg, "据点争夺战活动结束，感谢玩家参与", 0);
        }
    }

    private void RevGetRewardResult(string strPacket, ref int iPos)
    {
        if (null == mPlayer) {
            return;
        }

        byte byStateIndex = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        byte byStatus = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

        // The byte replaces the whole chest-status byte for that stronghold; CheckRewardNotGet
        // then reads its bits.
        mPlayer.SetMyGetStateBoxStatusList(byStateIndex, byStatus);

        if (null != UIHandle.OrgOccupiedBattleForm && UIHandle.OrgOccupiedBattleForm.GetVisible()) {
            UIHandle.OrgOccupiedBattleForm.FreshChestStatus(byStateIndex);
        }

        if (null != CMainForm.Instance) {
            CMainForm.Instance.SetStateRewardHint();
        }
    }

    private void RevFightResult(string strPacket, ref int iPos)
    {
        // Stored in the public property for other code to read. Wins and losses overwrite the
        // cached values for the given stronghold.
        mbyFightResul = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        byte byStateIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        UInt16 wdWinCount = CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iPos, 0);
        UInt16 wdLostCount = CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iPos, 0);

        // A stronghold index past the end of the arrays throws; the exception is logged and
        // processing continues.
        try {
            m_MyStateWinCount[byStateIdx] = wdWinCount;
            m_MyStateLostCount[byStateIdx] = wdLostCount;
        }
        catch (Exception e) {
            WL.DebugLog.AddErrLog(this, e);
        }

        ClearAllMySideFace();

        mbIsOpenUI = false;
        // During a fight only the public flag is set, and the result window is not scheduled here.
        // Outside a fight a delayed refresh is scheduled.
        if (WL.IsFighting) {
            mbIsOpenUI = true;
        }
        else {
            FreshFightResult();
        }
    }

    private void RevInFight(string strPacket, ref int iPos)
    {
        if (null == mPlayer) {
            return;
        }

        mbSendJoinFight = false;
        mPlayer.mbyWaittingFight = 0;

        // The server's stronghold index becomes the clicked stronghold, and the battle form is
        // hidden when the match begins.
        miClickStateIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        ClearLeaderFlag();

        if (null != UIHandle.OrgOccupiedBattleForm) {
            UIHandle.OrgOccupiedBattleForm.DoDisappear();
        }
    }

    public void RevShowMsg(string strPacket, ref int iPos)
    {
        byte byShowType = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        // The parameter byte is read for every type but only used in the text of types 5 and 6.
        byte byParam = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

        if (1 == byShowType) { //搓合中，无法更变队伍。
            UIHandle.AC_shortMsgForm.showMsg("据点争夺搓合中，无法更变队伍成员", 1.5f);
        }
        else if (2 == byShowType) {
            UIHandle.AC_shortMsgForm.showMsg("对方忙碌中", 1.5f);
        }
        else if (3 == byShowType) {
            UIHandle.AC_shortMsgForm.showMsg("据点争夺结算中，请稍候", 1.5f);
        }
        else if (4 == byShowType) { //活动尚未开放
            UIHandle.AC_shortMsgForm.showMsg("据点战活动暂不开放", 1.5f);
        }
        else if (5 == byShowType) { //战败累计超过{0}，无法报名。
            // Types 5 and 6 also clear the pending sign-up flag.
            mbSendJoinFight = false;
            UIHandle.AC_shortMsgForm.showMsg(string.Format("战败累计超过{0}，无法报名", byParam), 1.5f);
        }
        else if (6 == byShowType) { //战败累计超过{0}的玩家，无法报名。
            mbSendJoinFight = false;
            UIHandle.AC_shortMsgForm.showMsg(string.Format("队伍中包含战败累计超过{0}的玩家，无法报名", byParam), 1.5f);
        }
    }

    private void RevActivityResult(string strPacket, ref int iPos)
    {
        // Forces the next state request to report no cached info. The request is sent at once only
        // if the battle form is open.
        m_bGetStateInfo = false;

        if (null != UIHandle.OrgOccupiedBattleForm && UIHandle.OrgOccupiedBattleForm.GetVisible()) {
            C_SSendGetStateInfo();
        }
    }

    private void RevActivityOpenStatue(string strPacket, ref int iPos)
    {
        // The bool is stored as-is in mbActivityNoOpen, and the main form then updates its
        // activity button.
        mbActivityNoOpen = CBaseConnect.PacketReadOne<bool>(strPacket, ref iPos, 0);

        if (null != CMainForm.Instance) {
            CMainForm.Instance.SetBtnSiegeWarActive();
        }
    }

    //md5封包校验
    private void RevSendMd5Check(string strPacket, ref int iPos)
    {
        // Packet contents are not read; any check request gets a fresh hash built from the current
        // counts.
        C_SSendMd5Check();
    }

    public void C_SSendGetStateInfo()
    {
        // The whole body is the flag set by RevStateInfo, encoded by BoolToChar.
        string strPacket = CBaseConnect.BoolToChar(m_bGetStateInfo);

        WL.GameManager.FConnect.SedMessage((byte)EOrgOccSideKind.State_Info, (byte)EOrgOccSideClientKind.State_Info, strPacket);
    }

    public void C_SSendGetStateAllOrgScoreInfo(int iClickStateIdx)
    {
        // Only indices 1 to 5 are sent. Index 0 and larger values are dropped without a request.
        if (iClickStateIdx <= 0 || iClickStateIdx > 5) {
            return;
        }

        UInt16 wdVer = m_byGetStateAllOrgScoreInfoVer[iClickStateIdx];

        // Body is the stronghold index byte followed by the cached version. The reply is compared
        // against that same cached version.
        string strPacket = CBaseConnect.ByteToChar((byte)iClickStateIdx) + CBaseConnect.WordToChar(wdVer);

        WL.GameManager.FConnect.SedMessage((byte)EOrgOccSideKind.State_Info, (byte)EOrgOccSideClientKind.StateAllOrgScore_Info, strPacket);
    }

    //发送MD5检查
    public void C_SSendMd5Check()
    {
        Cplayer cMajor = WL.InGamePlayer;
        if (null == cMajor) {
            return;
        }

        // Sums all wins and losses to choose one stronghold whose counts go into the hashed text.
        int iTmpIdx = 0;
        for (ESiegeWarState item = ESiegeWarState.state1; item < ESiegeWarState.state_max; item++) {
            iTmpIdx += m_MyStateWinCount[(int)item] + m_MyStateLostCount[(int)item];
        }
        // Maps the sum into state1 up to state_max minus one. For example, with five strongholds
        // and state1 equal to 1, a sum of 13 gives 13 % 5 + 1 = 4.
        iTmpIdx = (iTmpIdx % (int)(ESiegeWarState.state_max - 1)) + (int)ESiegeWarState.state1;

        // The text is the player ID, then that stronghold's win and loss counts as decimal text,
        // then the key. For example, ID 1001 with 3 wins and 2 losses gives "100132" followed by
        // the key.
        string strMsg = cMajor.ID.ToString() + (m_MyStateWinCount[iTmpIdx]).ToString() + (m_MyStateLostCount[iTmpIdx]).ToString() + C_Md5Key;
        C_SSendMd5Check(strMsg);
    }

    public void C_SSendMd5Check(string strMsg)
    {
        if (string.IsNullOrEmpty(strMsg)) {
            return;
        }

        // The MD5 text from TMD5 is upper-cased and prefixed with its length as one byte; null or
        // empty input sends nothing.
        string strMd5 = TMD5.ToMD5(strMsg).ToUpper();
        strMd5 = CBaseConnect.ByteToChar((byte)strMd5.Length) + strMd5;
        WL.GameManager.FConnect.SedMessage((byte)EOrgOccSideKind.State_Info, (byte)EOrgOccSideClientKind.Md5Check, strMd5);
    }

    public void FreshFightResult()
    {
        // Cancelling any pending call first means repeated results within the delay produce one
        // refresh, 2 seconds after the last one.
        if (IsInvoking(C_DelayFreshFightResult)) {
            CancelInvoke(C_DelayFreshFightResult);
        }

        Invoke(C_DelayFreshFightResult, 2.0f);
    }

    private void DelayFreshFightResult()
    {
        if (null != UIHandle.OrgOccupiedBattleForm) {
            UIHandle.OrgOccupiedBattleForm.Appear();

            // If the form's display object exists, the result is refreshed now; otherwise the flag
            // is left true instead.
            UIHandle.OrgOccupiedBattleForm.mbOpenWinOrLostForm = false;
            if (null != UIHandle.OrgOccupiedBattleForm.FShowObj) {
                UIHandle.OrgOccupiedBattleForm.FreshFightResult();
            }
            else {
                UIHandle.OrgOccupiedBattleForm.mbOpenWinOrLostForm = true;
            }
        }
    }
}
