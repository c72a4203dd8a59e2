/*
 * Holds the client's state for the cooperative team fight: the current page of teams, the members
 * of the watched team, event-fight attempt data, daily wins, chest status and a pet-switch lock.
 * RevServerPacket reads the kind byte, then reads that kind's fields in order with PacketReadOne,
 * each call moving iPos forward, and stores them. The cooperative form is told to redraw only when
 * it is open, so the data still updates while it is closed. Lookup methods return a zeroed struct
 * for out-of-range indexes or unknown keys instead of throwing.
 */
using System;
using System.Collections.Generic;
using Game.Connect;
using Game.Const;
using Game.Logic;
using Game.PacketType;
using Game.Type.Role;
using Game.Utility;

/// <summary>
/// 同心協力合戰 (主類型 186) 的資料: 隊伍列表、觀看中隊伍的成員、活動戰(事件戰)資料、每日勝場與寶箱狀態。
/// 送出由 CUI_CooperateFightForm 直接呼叫 SedMessage(186, kind)；伺服器回傳由 RevServerPacket 依 kind
/// (PacketTypes.C_Type_186_*) 解析後更新本物件，表單開著時再通知表單重畫。
/// </summary>
public class CCooperateFightManager : CBaseManage
{
    /// <summary>
    /// Values are stored as bytes in rTeamInfo.byActionKind.
    /// </summary>
    public enum enActionKind : byte
    {
        enNormalPK = 1,     //一般組隊對戰
        enEventFight = 2,   //活動戰
    }

    /// <summary>
    /// Values are stored as bytes in rCooperateFighterInfo.byStatus.
    /// </summary>
    public enum enCooperateStatus : byte
    {
        enInIdle = 0,       //未準備
        enInStandBy = 1,    //準備完成
    }

    /// <summary>隊伍中一名成員</summary>
    public struct rCooperateFighterInfo
    {
        /// <summary>
        /// PID 0 marks an empty slot, since slots are cleared before each member packet.
        /// </summary>
        public int iPID;
        public byte byStatus;   //enCooperateStatus
        public int iHP;
        public int iMaxHP;
        public int iSP;
        public int iMaxSP;
    }

    /// <summary>隊伍列表中的一隊</summary>
    public struct rTeamInfo
    {
        public int iAryIdx;                     //伺服器上的隊伍序號 (0 空)
        public int iPID;                        //隊長
        public byte byActionKind;               //enActionKind
        public byte byMapNpcIdx;                //活動戰的 Npc 序號
        public byte byCurMemberCount;
        public byte byMaxCooperatePeopleCount;
    }

    /// <summary>一場活動戰: 每日可挑戰次數分為免費、用道具、用點數三段</summary>
    public struct rOneCooperateEventFightData
    {
        /// <summary>
        /// Key for FindCooperateEventFightData; 0 also marks a not-found result.
        /// </summary>
        public byte byNpcIdx;
        public UInt16 wStepMarkID;      //今日挑戰次數記錄 Mark
        public UInt16 wFinishMarkID;    //完成記錄 Mark
        public byte FreeCount;
        public byte UseItemCount;
        public byte UseMoneyPointCount;

        public int GetTotalWorkCount()
        {
            // Total daily attempts across the free, item and point tiers; counts 2, 1 and 3 give
            // 6. The bytes add as int, so the sum cannot wrap.
            return FreeCount + UseItemCount + UseMoneyPointCount;
        }
    }

    /// <summary>觀看中隊伍的人數 (2~4)</summary>
    public byte mbyCooperatePeopleCount = gCooperateFight.C_MinCooperatePeopleCount;
    /// <summary>今日勝場</summary>
    public byte mbyWinStage = 0;
    /// <summary>可領獎的勝場上限</summary>
    public byte mbyMaxRewardCount = gCooperateFight.C_RewardCount;
    /// <summary>寶箱狀態 gCooperateFight.C_None / C_CanGetReward / C_HasGetReward</summary>
    public byte mbyOpenReward = gCooperateFight.C_None;
    /// <summary>正在看成員資料的隊伍序號 (0 無)</summary>
    public int miCurrentWatchListIdx = 0;
    /// <summary>有協力對戰邀請</summary>
    public bool mbCooperatePKinviteActive = false;

    /// <summary>
    /// Set by the CantChangePet kind and cleared on leaving a team or on logout; read by
    /// CheckCanChangePet.
    /// </summary>
    private bool m_bCantChangePet = false;
    /// <summary>
    /// Sized to the maximum team size; MemberInfo fills slots from 0 and leaves the rest zeroed.
    /// </summary>
    private rCooperateFighterInfo[] m_aryFighter = new rCooperateFighterInfo[gCooperateFight.C_MaxCooperatePeopleCount];
    /// <summary>
    /// One page of teams; GetList refills it from slot 0.
    /// </summary>
    private rTeamInfo[] m_aryTeam = new rTeamInfo[gCooperateFight.C_OnePageCount];
    /// <summary>
    /// Rebuilt whole by each event-fight data packet.
    /// </summary>
    private List<rOneCooperateEventFightData> m_listEventFight = new List<rOneCooperateEventFightData>();

    #region 資料查詢
    public rCooperateFighterInfo GetCooperateFighterInfo(int iIdx)
    {
        // Out-of-range indexes give a zeroed member (PID 0) rather than an exception.
        if (iIdx < 0 || iIdx >= m_aryFighter.Length)
            return new rCooperateFighterInfo();
        return m_aryFighter[iIdx];
    }

    /// <summary>本頁第 iIdx 隊 (0 起算)</summary>
    public rTeamInfo GetTeamList(int iIdx)
    {
        // An empty or out-of-range slot has iAryIdx 0.
        if (iIdx < 0 || iIdx >= m_aryTeam.Length)
            return new rTeamInfo();
        return m_aryTeam[iIdx];
    }

    public int GetCooperateEventFightDataCount()
    {
        return m_listEventFight.Count;
    }

    public rOneCooperateEventFightData GetCooperateEventFightData(int iIdx)
    {
        if (iIdx < 0 || iIdx >= m_listEventFight.Count)
            return new rOneCooperateEventFightData();
        return m_listEventFight[iIdx];
    }

    /// <summary>依 Npc 序號找活動戰，找不到 byNpcIdx 為 0</summary>
    public rOneCooperateEventFightData FindCooperateEventFightData(byte byNpcIdx)
    {
        for (int i = 0; i < m_listEventFight.Count; i++)
        {
            // The first match wins if two entries share an NPC index.
            if (m_listEventFight[i].byNpcIdx == byNpcIdx)
                return m_listEventFight[i];
        }
        return new rOneCooperateEventFightData();
    }

    /// <summary>在協力隊伍中且伺服器鎖定時不可切換出戰寵物</summary>
    public bool CheckCanChangePet(bool bShowMsg)
    {
        Cplayer player = WL.InGamePlayer;
        // The lock applies only to a player in a team (index not 0) while the server lock is set;
        // otherwise switching is allowed.
        if (player == null || player.miCooperateFightIdx == 0 || !m_bCantChangePet)
            return true;
        if (bShowMsg)
            UIHandle.AC_shortMsgForm.showMsg("协力战队伍中无法切换出战宠物", 2.0f);
        return false;
    }
    #endregion

    #region C <--> S
    /// <summary>
    /// 收 186 封包 (iPos 指向 kind)。各 kind 的內容:
    /// Msg: 長度(byte)+文字; MemberInfo: 隊伍序號(word), 人數(byte), 每人 PID(int) 狀態(byte) HP MaxHP SP MaxSP(int);
    /// JoinOne: 玩家(int) 隊伍序號(word); LeaveOne: 玩家(int);
    /// AskFreshMemberInfo: 隊伍序號(word); SetStatus: 邀請(byte); GetList: 本頁(word) 總頁(word) 等待數(word) 筆數(byte),
    /// 每筆 序號(word) 隊長(int) 種類 Npc序號 人數 上限(byte); GetReward: 道具(word) 數量(byte);
    /// RewardStatus: 勝場 上限 寶箱(byte); AskFreshListInfo: 頁(word); LeaveTeam: 無;
    /// CooperateEventFightData: 筆數(byte), 每筆 Npc序號(byte) StepMark FinishMark(word) 免費 道具 點數(byte);
    /// FightCountInfo: 勝場 上限(byte); CantChangePet: 鎖定(byte)
    /// </summary>
    public void RevServerPacket(string strPacket, ref int iPos)
    {
        // Every payload follows the kind byte; a kind not handled below reads nothing more.
        byte byKind = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        // Null unless the form is open, so each case still stores its data but skips the redraw.
        CUI_CooperateFightForm cForm = (UIHandle.CooperateFightForm != null && UIHandle.CooperateFightForm.mbFormIsOpen) ? UIHandle.CooperateFightForm : null;
        switch (byKind)
        {
            case PacketTypes.C_Type_186_Msg:
                {
                    byte byLen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                    // The length byte gives how many text bytes follow.
                    string strMsg = GTransWordsFunc.GetString(CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, byLen), true);
                    UIHandle.AC_shortMsgForm.showMsg(strMsg, 2.0f);
                }
                break;
            case PacketTypes.C_Type_186_MemberInfo:
                {
                    int iAryIdx = CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iPos, 0);
                    byte byCount = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                    // Capped so the loop never writes past the end of m_aryFighter.
                    if (byCount > gCooperateFight.C_MaxCooperatePeopleCount)
                        byCount = gCooperateFight.C_MaxCooperatePeopleCount;
                    // Cleared so members of a previously watched team do not stay in slots this
                    // packet leaves unfilled.
                    Array.Clear(m_aryFighter, 0, m_aryFighter.Length);
                    for (int i = 0; i < byCount; i++)
                    {
                        m_aryFighter[i].iPID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
                        m_aryFighter[i].byStatus = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                        m_aryFighter[i].iHP = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
                        m_aryFighter[i].iMaxHP = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
                        m_aryFighter[i].iSP = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
                        m_aryFighter[i].iMaxSP = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
                    }
                    // A smaller count, such as 0 for an empty team, is raised to the minimum.
                    mbyCooperatePeopleCount = byCount < gCooperateFight.C_MinCooperatePeopleCount ? gCooperateFight.C_MinCooperatePeopleCount : byCount;
                    // Only a packet for the team being watched redraws the member panel.
                    if (cForm != null && iAryIdx == miCurrentWatchListIdx)
                        cForm.ShowMember();
                }
                break;
            case PacketTypes.C_Type_186_JoinOne:
            case PacketTypes.C_Type_186_LeaveOne:
                {
                    // 建立 (186/1) 或加入 (186/4) 後編入隊伍, 離開 (186/5) 後離隊: 玩家(int), 加入時再有隊伍序號(word)
                    CBasePlayer cPlayer = WL.GameManager.HumManage.FindPlayer(CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0));
                    // The team index is read before the player lookup, so iPos advances the same
                    // way whether or not the player is known. Leaving gives index 0.
                    int iAryIdx = byKind == PacketTypes.C_Type_186_JoinOne ? CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iPos, 0) : 0;
                    if (cPlayer == null)
                        break;
                    // Old cooperative data is cleared before the new index is set.
                    cPlayer.ClearCooperateInfo();
                    cPlayer.miCooperateFightIdx = iAryIdx;
                    // Only the local player's own change moves the watched team and redraws the
                    // list.
                    if (cPlayer == WL.InGamePlayer)
                    {
                        miCurrentWatchListIdx = iAryIdx;
                        if (cForm != null)
                            cForm.ShowTeamList();
                    }
                }
                break;
            case PacketTypes.C_Type_186_AskFreshMemberInfo:
                {
                    int iAryIdx = CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iPos, 0);
                    if (cForm != null)
                        cForm.AskFreshMemberInfo(iAryIdx);
                }
                break;
            case PacketTypes.C_Type_186_SetStatus:
                // Any nonzero byte means an invite is active.
                mbCooperatePKinviteActive = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0) != 0;
                if (cForm != null)
                    cForm.SetHintCooperateActive(mbCooperatePKinviteActive);
                break;
            case PacketTypes.C_Type_186_GetList:
                {
                    int iCurPage = CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iPos, 0);
                    int iTotalPage = CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iPos, 0);
                    UInt16 wWaitCount = CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iPos, 0);
                    byte byCount = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                    // Cleared so a page with fewer teams leaves empty slots (iAryIdx 0).
                    Array.Clear(m_aryTeam, 0, m_aryTeam.Length);
                    for (int i = 0; i < byCount; i++)
                    {
                        rTeamInfo rTeam = new rTeamInfo();
                        rTeam.iAryIdx = CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iPos, 0);
                        rTeam.iPID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
                        rTeam.byActionKind = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                        rTeam.byMapNpcIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                        rTeam.byCurMemberCount = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                        rTeam.byMaxCooperatePeopleCount = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                        // Teams past the page size are still read so iPos stays aligned, but they
                        // are not stored.
                        if (i < m_aryTeam.Length)
                            m_aryTeam[i] = rTeam;
                    }
                    if (cForm != null)
                    {
                        cForm.SetPageInfo(iCurPage, iTotalPage);
                        cForm.SetWaittingCount(wWaitCount);
                        cForm.ShowTeamList();
                    }
                }
                break;
            case PacketTypes.C_Type_186_GetReward:
                {
                    UInt16 wItemID = CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iPos, 0);
                    byte byQuant = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                    // The item and quantity are only passed on for the reward effect; nothing is
                    // stored.
                    if (cForm != null)
                        cForm.ShowGetRewardEffect(wItemID, byQuant);
                }
                break;
            case PacketTypes.C_Type_186_RewardStatus:
                mbyWinStage = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                mbyMaxRewardCount = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                // The chest status is one of gCooperateFight.C_None, C_CanGetReward or
                // C_HasGetReward.
                mbyOpenReward = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                if (cForm != null)
                    cForm.FreshoChestStatus(mbyOpenReward);
                break;
            case PacketTypes.C_Type_186_AskFreshListInfo:
                {
                    UInt16 wPage = CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iPos, 0);
                    // The page is handed to the form, which decides whether to ask for it; with
                    // the form closed, nothing happens.
                    if (cForm != null)
                        cForm.ChechAndSendFreshListInfo(wPage);
                }
                break;
            case PacketTypes.C_Type_186_LeaveTeam:
                // No payload. Leaving clears the members, the pet lock and the watched team.
                Array.Clear(m_aryFighter, 0, m_aryFighter.Length);
                m_bCantChangePet = false;
                miCurrentWatchListIdx = 0;
                break;
            case PacketTypes.C_Type_186_CooperateEventFightData:
                {
                    byte byCount = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                    // Cleared after the count is read; a count of 0 leaves no event fights.
                    m_listEventFight.Clear();
                    for (int i = 0; i < byCount; i++)
                    {
                        rOneCooperateEventFightData rOne = new rOneCooperateEventFightData();
                        rOne.byNpcIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                        rOne.wStepMarkID = CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iPos, 0);
                        rOne.wFinishMarkID = CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iPos, 0);
                        rOne.FreeCount = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                        rOne.UseItemCount = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                        rOne.UseMoneyPointCount = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                        m_listEventFight.Add(rOne);
                    }
                    if (cForm != null)
                    {
                        cForm.FreshDayActivity();
                        cForm.SetAllEventFightRewardCount();
                    }
                }
                break;
            case PacketTypes.C_Type_186_FightCountInfo:
                // The same win fields as RewardStatus without the chest byte; the redraw uses the
                // chest status already held.
                mbyWinStage = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                mbyMaxRewardCount = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                if (cForm != null)
                    cForm.FreshoChestStatus(mbyOpenReward);
                break;
            case PacketTypes.C_Type_186_CantChangePet:
                // Nonzero locks pet switching while the player is in a team.
                m_bCantChangePet = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0) != 0;
                break;
        }
    }
    #endregion

    public override void ResetOnLogout()
    {
        // Restores the field initializer values, so a new login starts from the same state as a
        // new object.
        mbyCooperatePeopleCount = gCooperateFight.C_MinCooperatePeopleCount;
        mbyWinStage = 0;
        mbyMaxRewardCount = gCooperateFight.C_RewardCount;
        mbyOpenReward = gCooperateFight.C_None;
        miCurrentWatchListIdx = 0;
        mbCooperatePKinviteActive = false;
        m_bCantChangePet = false;
        Array.Clear(m_aryFighter, 0, m_aryFighter.Length);
        Array.Clear(m_aryTeam, 0, m_aryTeam.Length);
        m_listEventFight.Clear();
    }
}
