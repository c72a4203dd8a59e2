/*
 * Keeps the client's copy of the local player's guild (called organization here) and turns guild
 * server packets into that state and into UI updates. Each Rev method parses one packet from
 * strPacket starting at iPos and advances iPos field by field, so its reads must follow the
 * server's layout exactly. Send and Do methods write requests through WL.GameManager.FConnect.
 * Members live in 1-based slots of Se_ArmyMemberList: slot 1 is the chief, slots 2 to 5 are
 * deputies and ordinary members start at slot 6, with m_GeneralID holding the same chief and
 * deputy IDs; the promotion, demotion and removal handlers shift slots to keep both arrays
 * aligned. Incoming yes/no prompts set _iAskID, and Update answers them as no response after ten
 * seconds, while the chest section tracks per-member wins, cumulative level thresholds and
 * new-member flags for one chest cycle.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Type;
using Game.Type.Role;
using Game.Connect;
using Game.Utility;
using Game.Logic;

/// <summary>
/// A MonoBehaviour so that Update can run the prompt timer every frame; all guild state is held on
/// this one instance.
/// </summary>
public class COrganManager : MonoBehaviour
{
    /// <summary>
    /// Says which kind of incoming prompt _iAskID belongs to; DoNoAnswer uses it to choose the
    /// message kind of its timeout reply, and with None it sends no reply at all.
    /// </summary>
    private enum E_AskType
    {
        None                = 0,
        InviteOrgan         = 1,
        SubChief            = 2,
        Chief               = 3,
    }

    /// <summary>
    /// PID of the player whose prompt is pending, or 0 when none; the busy checks in the prompt
    /// handlers treat the friend and team managers' RequestID values the same way.
    /// </summary>
    public int RequestID 
    {
        get{ return _iAskID; }
    }
    
    /// <summary>
    /// Count of join applications received, raised by RevPlayerApplyAddOrg for each new applicant
    /// and shown by RefreshRedHintApplyCount; Reset and LogoutDo set it back to 0.
    /// </summary>
    public byte ApplyJoinOrgNum
    {
        get { return _ApplyJoinOrgNum; }
        set { _ApplyJoinOrgNum = value; }
    }

    /// <summary>
    /// Only set through this property and zeroed by Reset; nothing in this class reads the stored
    /// value.
    /// </summary>
    public int OrgTotalWin
    {
        get { return iOrgTotalWin; }
        set { iOrgTotalWin = value; }
    }
    
    
    /// <summary>
    /// Seconds, measured with Time.deltaTime, that Update waits on a pending prompt before
    /// DoNoAnswer answers it as no response.
    /// </summary>
    private const float C_AutoResonseTime        = 10.00f;
    /// <summary>
    /// Number of filled deputy slots, 0 to 4; the deputy block in both arrays runs from slot 2 to
    /// slot deputyNum + 1.
    /// </summary>
    public byte deputyNum                        = 0;         //副組織長人數
    /// <summary>
    /// Highest used slot of Se_ArmyMemberList rather than a head count: the deputy slots 2 to 5 are
    /// counted even when empty, so GetMemberCount gives the real number.
    /// </summary>
    public byte Se_MemberNum                     = 0;         //組織總人數
    /// <summary>
    /// Index 0 is left unused and slots run 1 to 100, so at most 100 members fit; Receive and
    /// AddMember both stop at slot 100.
    /// </summary>
    public TSe_ArmyMember[] Se_ArmyMemberList    = new TSe_ArmyMember[101];
    /// <summary>
    /// Suggested guilds in slots 1 to 10, filled by RevRandomOrgList and searched by serial in
    /// FindSuggestOrgIdx.
    /// </summary>
    public TNJ_SuggestOrg[] NJ_SuggestOrgList    = new TNJ_SuggestOrg[11];
    /// <summary>
    /// Ranking entries in slots 1 to 100, filled and cleared by RevTop100OrganList.
    /// </summary>
    public T_OrganWin[] Top100List               = new T_OrganWin[101];
    private int[] m_GeneralID                    = new int[6];   // Idx 1:OrgRank1, Idx 2-5:DeputyOrgRank1-4
    public string Name                           = string.Empty; 
    public string Declaration                    = string.Empty; 
    /// <summary>
    /// Built by Receive when DismissDate is positive and emptied otherwise; RevDismissData writes
    /// to the chat instead and leaves this text as it is.
    /// </summary>
    public string DissmissWarning                = string.Empty; 
    /// <summary>
    /// Read as a float and interpreted with DateTime.FromOADate, so it holds an OLE Automation day
    /// count; a value above 0 means a dismissal date is set.
    /// </summary>
    public double DismissDate                    = 0;            //defence day; 
    public double BirthDay                       = 0;              
    /// <summary>
    /// Only Receive sets this, from the last field of the guild packet.
    /// </summary>
    public bool NOAllyFuncFlag                   = false;        //禁止聯盟
    /// <summary>
    /// Update only runs the timer while this is nonzero, and every yes, no or timeout path sets it
    /// back to 0.
    /// </summary>
    private int _iAskID                     = 0;
    /// <summary>
    /// Reset to 0 whenever a prompt starts or is answered, so each prompt gets the full ten
    /// seconds.
    /// </summary>
    private float _fWaitResponeTime         = 0.0f;
    /// <summary>
    /// The yes and no buttons leave this set; only DoNoAnswer clears it, and a leftover value is
    /// never acted on because Update needs _iAskID to be nonzero first.
    /// </summary>
    private E_AskType _eAskType             = E_AskType.None;

    //for AddANewApply
    private TNJ_ApplyJoinOrgInfo         _nj_AJOInof = new TNJ_ApplyJoinOrgInfo();
    /// <summary>
    /// RevPlayerApplyAddOrg raises this field directly instead of going through the property.
    /// </summary>
    private byte _ApplyJoinOrgNum = 0;

    /// <summary>
    /// Pending applicants keyed by PID, so a PID is held at most once; filled by
    /// RevPlayerApplyAddOrg and emptied by RevClearApplyInfo, RevClearAllApplyInfo, Reset and
    /// LogoutDo.
    /// </summary>
    public Dictionary<int, TNJ_ApplyJoinOrgInfo> dic_NJ_ApplyJoinOrgInfo = new Dictionary<int, TNJ_ApplyJoinOrgInfo>();

    private int iOrgTotalWin = 0;

    // 組織寶箱
    private Dictionary<int, int> MemberOrganBoxWinNum = new Dictionary<int, int>();     // 玩家PID與累積勝場:MemberOrganBoxWinNum
    /// <summary>
    /// Guild-wide chest win total for the current cycle; the chest packets set it,
    /// RevResetOrganBoxInfo and Reset zero it, and the level methods compare it against BoxLvInfo.
    /// </summary>
    public int OrganBoxWinNum;                          // 組織累積總勝場數
    /// <summary>
    /// Thresholds are cumulative: each level's value is the total wins needed to reach it, which is
    /// why GetOrganChestLV compares OrganBoxWinNum against them directly. Keys run 1 to MaxBoxLv
    /// once RevAllOrganBoxWinNum has run, and the level methods index them without checking.
    /// </summary>
    private Dictionary<byte, ushort> BoxLvInfo = new Dictionary<byte, ushort>();        // 寶箱等第:累積場數門檻:BoxLvInfo
    /// <summary>
    /// Set only by RevAllOrganBoxWinNum; it bounds every loop over BoxLvInfo.
    /// </summary>
    public byte MaxBoxLv;                               // 目前開啟的最大寶箱等第
    /// <summary>
    /// CurrentDay and CurrentHour are overwritten by every chest packet that carries a cycle time.
    /// </summary>
    public byte CurrentDay;                             // 目前是本週期的第幾天
    public byte CurrentHour;                            // 目前是本週期的哪一小時(24小時制)
    /// <summary>
    /// SendGetOrganChest refuses a claim while this is above 0.
    /// </summary>
    public byte GetBoxTimes;                            // 一週期已領取寶箱次數(限制一個週期一次)
    /// <summary>
    /// Filled by AddMember and by the new-member flags in RevAllOrganBoxWinNum; DelMember removes a
    /// leaver, and reloads and Reset empty it.
    /// </summary>
    private List<int> NewMemeber = new List<int>();     // 本寶箱週期內，新加入組織的玩家
    /// <summary>
    /// Rebuilt by SortMemberDictionary; GetOrganBoxMemberRank reads positions from here, so ranks
    /// reflect the last sort.
    /// </summary>
    public List<int> WinNumSortList = new List<int>();  // List of RankingNum:WinNumSortList

    private void Start()
    {

    }

    private void Update()
    {
        // The countdown only runs while a prompt is pending; Time.deltaTime follows
        // Time.timeScale, so the ten seconds are scaled game time.
        if (_iAskID != 0)
        {
            _fWaitResponeTime += Time.deltaTime;

            if (_fWaitResponeTime >= C_AutoResonseTime)
            {
                // DoNoAnswer sets _iAskID back to 0, so this fires at most once per prompt.
                DoNoAnswer();
            }
        }
    }

    // -- 9/08/00 被創建隨後觸發　NewOrg 100 --
    public void RevCreateMsg(string strPacket, ref int iPos)
    {
        // Reads one result byte: 0 is success, the other listed codes each show a six-second
        // failure message, and codes not listed do nothing.
        byte byResult       = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

        switch (byResult)
        {
            case 0:
                {
                    if(WL.InGamePlayer != null)
                    {
                        // The creator is the chief, so both the player's GeneralID and the chief
                        // slot of m_GeneralID take the player's own ID.
                        WL.InGamePlayer.GeneralID   = WL.InGamePlayer.ID;  
                        this.m_GeneralID[1]         = WL.InGamePlayer.ID;  
                    }
                }
                break;
            case 1:
                {
                    UIHandle.AC_shortMsgForm.showMsg("组织名不合法而失败", 6f);
                }
                break;
            case 2:
                {
                    UIHandle.AC_shortMsgForm.showMsg("没有创组织资格而失败", 6f);
                }
                break;
            case 3:
                {
                    UIHandle.AC_shortMsgForm.showMsg("重复创组织而失败", 6f);
                }
                break;
            case 4:
                {
                    UIHandle.AC_shortMsgForm.showMsg("组织饱和而失败", 6f);
                }
                break;
            case 5:
                {
                    UIHandle.AC_shortMsgForm.showMsg("与其他组织名重复而失败", 6f);
                }
                break;
            case 255:
                {
                    UIHandle.AC_shortMsgForm.showMsg("不明原因而失败", 6f);
                }
                break;
        }
    }

    // -- 9/08/01 獲得組織聯盟訊息(登入,加入組織隨後觸發)　NewOrg 101 --
    public void Receive(string strPacket, ref int iPos)
    {
        // The packet order is guild name, deputy count, slot count, one record per filled slot,
        // declaration, two dates and the no-alliance flag; every read moves iPos, so changing one
        // read here shifts every later field.
        byte byLen      = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        byte[] byName   = (byte[])CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, byLen);
        this.Name       = GTransWordsFunc.GetString(byName);

        deputyNum       = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        // Capped at 4 because m_GeneralID has only slots 2 to 5 for deputies.
        if (deputyNum > m_GeneralID.Length - 2)
        {
            deputyNum = (byte)(m_GeneralID.Length - 2);
        }
        this.Se_MemberNum = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        // Capped at 100, the last usable slot of Se_ArmyMemberList.
        if (this.Se_MemberNum >= Se_ArmyMemberList.Length)
        {
            this.Se_MemberNum = (byte)(Se_ArmyMemberList.Length - 1);
        }

        int iPID    = 0;
        byte byState= 0;
        for (int i = 1; i <= this.Se_MemberNum; i++)
        {
            // Deputy slots beyond deputyNum have no record in the packet, so they are marked empty
            // and no bytes are read. Example: deputyNum 1 and Se_MemberNum 7 read slots 1 and 2,
            // empty slots 3 to 5, then read slots 6 and 7.
            if (i >= 2 && i <= 5 && (i-1) > deputyNum)
            {
                Se_ArmyMemberList[i].ID = 0;
                continue;
            }

            iPID    = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
            
            byLen   = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            byName  = (byte[])CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, byLen);
            Se_ArmyMemberList[i].Name = GTransWordsFunc.GetString(byName);
            
            // The first five slots are the chief and deputy positions, so their PIDs go into
            // m_GeneralID as well; slot 1's PID also becomes the player's GeneralID.
            if (i <= 5)
            {
                this.m_GeneralID[i] = iPID;
                if ((WL.InGamePlayer != null) && (i == 1))
                {
                    WL.InGamePlayer.GeneralID = iPID;
                }
            }

            Se_ArmyMemberList[i].ID         = iPID;
            Se_ArmyMemberList[i].Lv         = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            Se_ArmyMemberList[i].Job        = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            Se_ArmyMemberList[i].Degree     = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            Se_ArmyMemberList[i].Element    = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            Se_ArmyMemberList[i].Sex        = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            Se_ArmyMemberList[i].HeadStyle  = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            Se_ArmyMemberList[i].Palette1   = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
            Se_ArmyMemberList[i].Palette5   = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
            
            byLen   = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            byName  = (byte[])CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, byLen);
            Se_ArmyMemberList[i].Nickname   = GTransWordsFunc.GetString(byName);
            Se_ArmyMemberList[i].DonateValue= CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);

            Se_ArmyMemberList[i].OnState_Kind   = 3;    //先預設為Offline，從後面收到的封包會更新正確連線狀態

            byState                             = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            // Each permission byte counts as granted only when it equals exactly 1; any other
            // value reads as not granted.
            Se_ArmyMemberList[i].authority.organize = (byState == 1);
            
            byState                             = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            Se_ArmyMemberList[i].authority.InviteJoin = (byState == 1);
            
            byState                             = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            Se_ArmyMemberList[i].authority.WarehouseView = (byState == 1);

            byState                             = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            Se_ArmyMemberList[i].authority.WarehouseUse = (byState == 1);

            byState                             = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            Se_ArmyMemberList[i].authority.EditEmblem = (byState == 1);

            // Each record ends with five more bytes that this method doesn't use; stepping over
            // them keeps iPos on the start of the next record.
            iPos = iPos + 5;
          
            // A listed member not yet in the chest's list starts with 0 wins; wins already received
            // (87/148) stay, only the chest's own reset (87/150) clears them.
            if (iPID > 0 && MemberOrganBoxWinNum.ContainsKey(iPID) == false)
            {
                MemberOrganBoxWinNum.Add(iPID, 0);
            }
        }

        byLen   = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        byName  = (byte[])CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, byLen);
        Declaration = GTransWordsFunc.GetString(byName);
        // Both dates arrive as 32-bit floats and are kept as doubles; DismissDate is later read as
        // an OLE Automation date.
        DismissDate = CBaseConnect.PacketReadOne<float>(strPacket, ref iPos, 0); 
        BirthDay    = CBaseConnect.PacketReadOne<float>(strPacket, ref iPos, 0);
        this.NOAllyFuncFlag = CBaseConnect.PacketReadOne<bool>(strPacket, ref iPos, 0);

        // Getting this packet means the player is in a guild, so the guild name and membership
        // flag go onto the local player.
        if (WL.InGamePlayer != null)
        {
            WL.InGamePlayer.ArmyGroupName   = this.Name;
            WL.InGamePlayer.FHaveArmyGroup  = true;
        }

        if (UIHandle.UI_GuildForm != null)
        {
            UIHandle.UI_GuildForm.RefreshDeclaration();
        }

        // An open recommendation window means the player has just joined, so that window is reset
        // and closed and the guild window opened in its place.
        if (UIHandle.UI_RecommendGuildForm != null && UIHandle.UI_RecommendGuildForm.FShowObj != null && UIHandle.UI_RecommendGuildForm.FShowObj.activeSelf)
        {
            UIHandle.UI_RecommendGuildForm.DoReset();
            UIHandle.UI_RecommendGuildForm.Disappear();
            if (UIHandle.UI_GuildForm != null)
                UIHandle.UI_GuildForm.TriggerAppear();
        }

        if (UIHandle.MainForm != null)
        {
            UIHandle.MainForm.RefreshOrganGreenHint();
        }

        // The warning embeds the date as yyyy-MM-dd; a DismissDate of 0 or less clears it.
        if (this.DismissDate > 0)
        {
            System.DateTime dismissDate = System.DateTime.FromOADate(this.DismissDate);
            string DateString = dismissDate.ToString("yyyy-MM-dd");
            DissmissWarning = string.Format("请注意，您的组织因为十级以上组员人数不满十五人，将于{0:G}解散", DateString);
        }
        else
        {
            DissmissWarning = string.Empty;
        }

        // Called after the member list is rebuilt, as AddMember also does.
        WL.GameManager.HumManage.AddOtherPlayersAllToScene();
    }

    //9/8/02 邀請加入組織 
    public void RevInviteOrgan(string strPacket, ref int iPos)
    {
        int iPID        = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);

        // Busy check: during a friend or team request, another guild prompt, a fight or a movie,
        // the inviter is answered with code 3 at once, the same code DoNoAnswer sends on timeout.
        if (WL.GameManager.FriendManager.RequestID > 0 ||
            WL.GameManager.TeamManager.RequestID > 0 ||
            _iAskID != 0 ||
            WL.IsFighting ||
            WL.GameManager.MovieDataMgr.IsMoviePlaying)
        {
            // 通知邀請組織者對方忙碌中 -- 9/08/32
            WL.GameManager.FConnect.SedMessage((byte)NetMessageState.NJ_GuildOperate, (byte)NetMessage_Game_GuildOperate.AskJoinGuildReqAns, CBaseConnect.IntToChar(iPID) + CBaseConnect.ByteToChar((byte)3));
            return;
        }

        CBasePlayer pPlayer = WL.GameManager.HumManage.FindPlayer(iPID);

        // An inviter who isn't a loaded player is dropped without any reply, and no prompt is
        // opened.
        if (pPlayer == null)
        {
            return;
        }

        // Setting these three fields starts the ten-second timer in Update for this invite.
        _eAskType               = E_AskType.InviteOrgan;
        _iAskID                 = iPID;
        _fWaitResponeTime       = 0.0f;

        UIHandle.Se_TalkMsgFormPlus.SetTalkingHuman(pPlayer, true);
        // The yes and no callbacks send the reply; if neither is pressed, the timer sends it.
        UIHandle.Se_TalkMsgFormPlus.showMsg(DoYesButtonDown, DoNoButtonDown, "请你加入我的组织吧", true);        
    }

    /// <summary>
    /// Sends reply code 1 for the pending inviter; clearing _iAskID stops the Update timer.
    /// </summary>
    void DoYesButtonDown()
    {
        // 回應組織邀請是否接受指定物回應封包 -- 9/08/33
        WL.GameManager.FConnect.SedMessage((byte)NetMessageState.NJ_GuildOperate, (byte)NetMessage_Game_GuildOperate.AskJoinGuildReqAns, CBaseConnect.IntToChar(_iAskID) + CBaseConnect.ByteToChar(1));

        _iAskID             = 0;
        _fWaitResponeTime   = 0.0f;
    }

    /// <summary>
    /// Sends reply code 2 for the pending inviter and stops the timer the same way.
    /// </summary>
    void DoNoButtonDown()
    {
        // 回應組織邀請是否接受指定物回應封包 -- 9/08/33
        WL.GameManager.FConnect.SedMessage((byte)NetMessageState.NJ_GuildOperate, (byte)NetMessage_Game_GuildOperate.AskJoinGuildReqAns, CBaseConnect.IntToChar(_iAskID) + CBaseConnect.ByteToChar((byte)2));

        _iAskID             = 0;
        _fWaitResponeTime   = 0.0f;
    }

    void DoNoAnswer()
    {
        // The timeout reply is always code 3, sent with the message kind of the prompt that timed
        // out; a type of None sends nothing.
        switch (_eAskType)
        {
            case E_AskType.InviteOrgan:
                // 通知組織邀請者同意指定物回應預設封包 -- 9/08/32
                WL.GameManager.FConnect.SedMessage((byte)NetMessageState.NJ_GuildOperate, (byte)NetMessage_Game_GuildOperate.AskJoinGuildReqAns, CBaseConnect.IntToChar(_iAskID) + CBaseConnect.ByteToChar((byte)3));
                break;
            case E_AskType.SubChief:
                // 通知組織邀請者收到指定物邀請無回應 -- 9/09/09
                WL.GameManager.FConnect.SedMessage((byte)NetMessageState.NJ_GuildOperate, (byte)NetMessage_Game_GuildOperate.AskSetSubChief, CBaseConnect.IntToChar(_iAskID) + CBaseConnect.ByteToChar((byte)3));
                break;
            case E_AskType.Chief:
                // 通知組織邀請者收到指定物邀請無回應 -- 9/09/12
                WL.GameManager.FConnect.SedMessage((byte)NetMessageState.NJ_GuildOperate, (byte)NetMessage_Game_GuildOperate.AskSetChief, CBaseConnect.IntToChar(_iAskID) + CBaseConnect.ByteToChar((byte)3));
                break;
        }
        // The dialog is closed here because no button was pressed to close it.
        UIHandle.Se_TalkMsgFormPlus.OnClickBtn_Close();
        _eAskType           =   E_AskType.None;
        _iAskID             = 0;
        _fWaitResponeTime   = 0.0f;
    }

    //9/8/03 邀請回應
    public void RevInviteMsg(string strPacket, ref int iPos)
    {
        // Result of an invite the local player sent. The result byte is read only when the invitee
        // is a loaded player; otherwise the packet is ignored. Codes 1 to 4 each show a short
        // message with the invitee's name.
        int iPID        = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
        CBasePlayer pPlayer = WL.GameManager.HumManage.FindPlayer(iPID);
        if(pPlayer==null)return;
        byte byRetValue = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

        switch (byRetValue)
        {
            case 1:
                {
                    UIHandle.AC_shortMsgForm.showMsg(pPlayer.Name + "同意加入组织", 1.2f);
                }
                break;
            case 2:
                {
                    UIHandle.AC_shortMsgForm.showMsg(pPlayer.Name + "拒绝加入组织", 1.2f);
                }
                break;
            case 3:
                {
                    UIHandle.AC_shortMsgForm.showMsg(pPlayer.Name + "无回应", 1.2f);
                }
                break;
            case 4:
                {
                    UIHandle.AC_shortMsgForm.showMsg(pPlayer.Name + "邀请失败", 1.2f);
                }
                break;
        }
    }

    //9/8/05 離開/被開除組織 隨後觸發　NewOrg 109
    public void RevDelMember(string strPacket, ref int iPos)
    {
        int iPID        = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);

        DelMember(iPID);
    }
    
    /// <summary>
    /// Removes a member by PID from the slot layout. Listing slots start from the beginning of the
    /// list, and the search stops at the first match.
    /// </summary>
    public void DelMember(int iPID)
    {
        for (int i = 1; i <= this.Se_MemberNum; i++)
        {
            if (iPID == Se_ArmyMemberList[i].ID)
            {
                string strName =Se_ArmyMemberList[i].Name;
                UIHandle.AC_shortMsgForm.showMsg("玩家 " + strName + "退出组员名单", 2.0f);

                {
                    Se_ArmyMemberList[i] = new TSe_ArmyMember();
                    // A deputy's gap is closed by moving later deputies down in both arrays;
                    // Se_MemberNum stays because deputy slots are always counted. Example:
                    // deputies in slots 2 to 4 (deputyNum 3) and slot 3 leaves: slot 4 moves to 3,
                    // slot 4 is cleared and deputyNum becomes 2.
                    if (i >= 2 && i <= 5)//如果是副組織長
                    {
                        for (int j = i; j <= deputyNum; j++)
                        {
                            Se_ArmyMemberList[j] = Se_ArmyMemberList[j + 1];
                            m_GeneralID[j] = m_GeneralID[j + 1];
                        }
                        Se_ArmyMemberList[deputyNum + 1] = new TSe_ArmyMember();
                        m_GeneralID[deputyNum + 1] = 0;
                        deputyNum--;
                    }
                    else//普通組員
                    {
                        // Any other slot closes its gap by moving every later slot down one,
                        // clearing the old last slot and lowering Se_MemberNum.
                        for (int j = i; j < this.Se_MemberNum; j++)
                        {
                            Se_ArmyMemberList[j] = Se_ArmyMemberList[j + 1];
                        }
                        Se_ArmyMemberList[this.Se_MemberNum] = new TSe_ArmyMember();
                        this.Se_MemberNum--;
                    }
                }

                // A leaver no longer counts as new for the chest cycle; their chest win entry is
                // kept.
                if (NewMemeber.Contains(iPID))
                    NewMemeber.Remove(iPID);
                if (UIHandle.UI_GuildForm != null)
                {
                    UIHandle.UI_GuildForm.DelMember(iPID);

                    //根據窗口位置存儲的數據刷新對應位置的UI
                    UIHandle.UI_GuildForm.SyncAllMember();

                    UIHandle.UI_GuildForm.ResetMemberInfoPos();
                }
                break;
            }
        }
    }

    //9/8/04 離開組織回應フ上面第二次為離開處理 NewOrg 110
    public void RevDelMemberMsg(string strPacket, ref int iPos)
    {
        // Code 0 carries the leaver's PID; with no local player the method returns before reading
        // it. Other codes only show a message.
        byte byResType  = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

        switch (byResType)
        {
            case 0:
                {                      
                    if (WL.InGamePlayer == null)
                    {
                        return;
                    }

                    int iPID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);

                    // When the leaver is the local player, the player's guild fields, the ranking
                    // window, all guild state here and the guild and chest windows are cleared;
                    // for anyone else only a message shows.
                    if (iPID == WL.InGamePlayer.ID)
                    {
                        UIHandle.AC_shortMsgForm.showMsg("你已离开组织", 1.2f);
	                    WL.InGamePlayer.GeneralID           = 0;
                        WL.InGamePlayer.ArmyGroupName       = string.Empty;
                        WL.InGamePlayer.FHaveArmyGroup      = false;
                        WL.InGamePlayer.OrgSerial           = 0;
                        WL.InGamePlayer.JoinOrganTime       = 0.0;
                        if (UIHandle.UI_GuildRank != null)
                        {
                            UIHandle.UI_GuildRank.RefreshTop100Organ();
                        }

                        Reset();
	
	                    if (UIHandle.UI_GuildForm != null)
	                    {
		                    UIHandle.UI_GuildForm.Disappear();
	                    }
		
		                if (UIHandle.UI_GuildChest != null)
		                {
			                UIHandle.UI_GuildChest.Disappear();
		                }
                    }
                    else
                    {
                        UIHandle.AC_shortMsgForm.showMsg("对方离开组织", 1.2f);
                    }
                }
                break;
            case 1:
                {
                    UIHandle.AC_shortMsgForm.showMsg("不在组织中", 1.2f);
                }
                break;
            case 2:
                {
                    UIHandle.AC_shortMsgForm.showMsg("组织长不可离开", 1.2f);
                }
                break;
            case 3:
                {
                    UIHandle.AC_shortMsgForm.showMsg("权限不足", 1.2f);
                }
                break;
            case 255:
                {
                    UIHandle.AC_shortMsgForm.showMsg("其他理由", 1.2f);
                }
                break;
        }

    }

    /// <summary>
    /// 重置组织信息
    /// </summary>
    private void Reset()
    {
        // Returns the guild state to "no guild": fresh arrays replace the member slots and
        // m_GeneralID. The suggestion list, ranking list, chest thresholds, MaxBoxLv, GetBoxTimes
        // and WinNumSortList are left as they are.
        Name           = string.Empty;
        m_GeneralID    = new int[6];
        deputyNum      = 0;

        Declaration    = string.Empty;
        DismissDate     = 0;
        BirthDay        = 0;
        Se_ArmyMemberList = new TSe_ArmyMember[101];
        this.Se_MemberNum = 0;

        dic_NJ_ApplyJoinOrgInfo.Clear();
        ApplyJoinOrgNum = 0;

        iOrgTotalWin = 0;
        
        OrganBoxWinNum = 0;
        MemberOrganBoxWinNum.Clear();
        NewMemeber.Clear();
    }

    //9/08/06 被加入組織
    public void RevAddMember(string strPacket, ref int iPos)
    {       
        AddMember(strPacket, ref iPos);
    }

    public void AddMember(string strPacket, ref int iPos)
    {
        // The new member is appended after the last used slot; when that would pass slot 100 the
        // packet is ignored. Example: with Se_MemberNum 100, 101 >= 101, so nothing is read.
        if (this.Se_MemberNum + 1 >= this.Se_ArmyMemberList.Length)
        {
            return;
        }
        this.Se_MemberNum = (byte)(this.Se_MemberNum + 1);
        this.Se_ArmyMemberList[this.Se_MemberNum].ID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);            //新成員的ID
        // The profile part is optional: with only an ID in the packet the slot holds just the ID.
        // This record also carries Face, which Receive doesn't read.
        if (iPos < strPacket.Length)
        {
            byte byLen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            byte[] byName = (byte[])CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, byLen);   //新成員名字
            this.Se_ArmyMemberList[this.Se_MemberNum].Name = GTransWordsFunc.GetString(byName);

            this.Se_ArmyMemberList[this.Se_MemberNum].Lv            = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            this.Se_ArmyMemberList[this.Se_MemberNum].Job           = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            this.Se_ArmyMemberList[this.Se_MemberNum].Degree        = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            this.Se_ArmyMemberList[this.Se_MemberNum].Element       = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            this.Se_ArmyMemberList[this.Se_MemberNum].Sex           = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            this.Se_ArmyMemberList[this.Se_MemberNum].HeadStyle     = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            this.Se_ArmyMemberList[this.Se_MemberNum].Face          = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            this.Se_ArmyMemberList[this.Se_MemberNum].Palette1      = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
            this.Se_ArmyMemberList[this.Se_MemberNum].Palette5      = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
        }
        // A joiner starts the chest cycle at 0 wins even if an old entry exists, and is marked as
        // a new member.
        int iPID = this.Se_ArmyMemberList[this.Se_MemberNum].ID;
        if (MemberOrganBoxWinNum.ContainsKey(iPID) == false)
            MemberOrganBoxWinNum.Add(iPID, 0);
        else
            MemberOrganBoxWinNum[iPID] = 0;
        if (NewMemeber.Contains(iPID) == false)
            NewMemeber.Add(iPID);

        // The guild window only redraws its members if its object is set.
        if (UIHandle.UI_GuildForm != null && UIHandle.UI_GuildForm.FShowObj != null)
        {
            //根據窗口位置存儲的數據刷新對應位置的UI
            UIHandle.UI_GuildForm.SyncAllMember();

            UIHandle.UI_GuildForm.ResetMemberInfoPos();
        }

        WL.GameManager.HumManage.AddOtherPlayersAllToScene();
    }

    //9/08/08 解散組織回應 NewOrg 114
    public void RevDisMissArmy(string strPacket, ref int iPos)
    {
        // Code 0 means the guild no longer exists: the player's guild fields and all state here
        // are cleared and both guild windows close. Unlike leaving, OrgSerial and JoinOrganTime on
        // the player are not touched.
        byte byRetValue         = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

        switch (byRetValue)
        {
            case 0:
                {
                    UIHandle.AC_shortMsgForm.showMsg("组织已解散", 1.2f);

                    if (WL.InGamePlayer != null)
                    {
                        WL.InGamePlayer.GeneralID   = 0;
                        WL.InGamePlayer.ArmyGroupName   = string.Empty;
                        WL.InGamePlayer.FHaveArmyGroup  = false;
                    }

                    Reset();

                    if (UIHandle.UI_GuildForm != null)
                    {
                        UIHandle.UI_GuildForm.Disappear();
                        UIHandle.UI_GuildForm.SyncAllMember();
                    }

                    if (UIHandle.UI_GuildChest != null)
                    {
                        UIHandle.UI_GuildChest.Disappear();
                    }
                }
                break;
            case 1:
                {
                    UIHandle.AC_shortMsgForm.showMsg("不在组织中", 1.2f);
                }
                break;
            case 2:
                {
                    UIHandle.AC_shortMsgForm.showMsg("组织长不可离开", 1.2f);
                }
                break;
            case 3:
                {
                    UIHandle.AC_shortMsgForm.showMsg("不是组织长", 1.2f);
                }
                break;
            case 255:
                {
                    UIHandle.AC_shortMsgForm.showMsg("其他理由", 1.2f);
                }
                break;
        }
    }

    //9/08/12 進入場景,所有人物包括自己名稱更正己訊息 NewOrg 115
    public void RevSceneAllTitle(string strPacket, ref int iPos)
    {
        // Reads (PID, serial, name, join time) records until the packet ends. Each record updates
        // the matching loaded player; the local player's record also sets the guild Name.
        while (iPos < strPacket.Length)
        {
            int iPID        = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);

            int iOrgSerial  = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);

            byte byLen      = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

            byte[] byName   = (byte[])CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, byLen);

            string strArmyGroupName     = GTransWordsFunc.GetString(byName);
            
            double dJoinOrgTime = CBaseConnect.PacketReadOne<double>(strPacket, ref iPos, 0);

            CBasePlayer pUser   = WL.GameManager.HumManage.FindPlayer(iPID);

            if (pUser != null)
            {
                pUser.ArmyGroupName     = strArmyGroupName;
                pUser.OrgSerial         = iOrgSerial;
                pUser.JoinOrganTime     = dJoinOrgTime;

                if (WL.InGamePlayer != null && pUser.ID == WL.InGamePlayer.ID)
                {
                    Name    = strArmyGroupName;
                    if (UIHandle.MainForm != null)
                    {
                        UIHandle.MainForm.RefreshOrganGreenHint();
                    }
                }

                if (pUser.Role != null)
                {
                        pUser.Role.SetUpGuildName();
                }
            }

            // Friends get the guild name even when they aren't loaded in the scene.
            if (WL.GameManager.FriendManager.IsFriend(iPID))
            {
                WL.GameManager.FriendManager.RefreshGuildName(iPID, strArmyGroupName);
            }
        }
    }

    //9/08/16 修改組織(更改其他値) 更改名稱是會傳來所有人的物訊息 NewOrg 116
    public void RevNewMemo(string strPacket, ref int iPos)
    {
        // The declaration runs to the end of the packet: its length is the packet length minus
        // one, cast to a byte. Example: a 41-char packet gives a 40-char read.
        byte byLen      = (byte)(strPacket.Length - 1);
        byte[] byName   = (byte[])CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, byLen);
        string strName  = GTransWordsFunc.GetString(byName);

        this.Declaration   = strName;
        if (UIHandle.UI_GuildForm != null)
        {
            UIHandle.UI_GuildForm.RefreshDeclaration();
        }
    }

    //9/08/17 設立副組織長回應 NewOrg 117
    public void RevSetDeputy(string strPacket, ref int iPos)
    {
        int iPID        = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
        SetAsDeputy(iPID);
    }

    /// <summary>
    /// Promotes an ordinary member: the first free deputy ID slot is taken, then the member is
    /// moved from slots 6 and up into the matching list slot and the gap behind it closed.
    /// </summary>
    public void SetAsDeputy(int iPID)
    {
        int iDeputyStart = 0;

        //定位副組織長的位置
        for (int i = 2; i <= 5; i++)
        {
            if (m_GeneralID[i] == 0)
            {
                m_GeneralID[i] = iPID;
                iDeputyStart = i;
                break;
            }
        }
        // With no free deputy slot in 2 to 5 nothing changes and no message shows.
        if (iDeputyStart == 0)
        {
            return;
        }

        //從前面位置移動出來,空下的位置由下面的補上
        for (int i = 6; i <= this.Se_MemberNum; i++)
        {
            if (Se_ArmyMemberList[i].ID == iPID)
            {
                Se_ArmyMemberList[iDeputyStart] = Se_ArmyMemberList[i];

                for (int j = i; j < this.Se_MemberNum; j++)
                {
                    Se_ArmyMemberList[j] = Se_ArmyMemberList[j + 1];
                }

                Se_ArmyMemberList[this.Se_MemberNum] = new TSe_ArmyMember();
                // Se_MemberNum is only lowered while above 5, so it never drops into the deputy
                // block.
                if (this.Se_MemberNum > 5) 
                {      
                    this.Se_MemberNum--;
                }
                this.deputyNum++;

                break;
            }
        }

        // The message names whoever now sits in the chosen deputy slot.
        UIHandle.AC_shortMsgForm.showMsg(string.Format("「{0:G}」被任用为副组织长", Se_ArmyMemberList[iDeputyStart].Name), 2.5f);

        if (UIHandle.UI_GuildForm != null && UIHandle.UI_GuildForm.FShowObj != null)
        {
            //根據窗口位置存儲的數據刷新對應位置的UI
            UIHandle.UI_GuildForm.SyncAllMember();
            UIHandle.UI_GuildForm.ResetMemberInfoPos();
        }
    }

    //9/08/18 取消副組織長回應 NewOrg 118
    public void RevSetNonDeputy(string strPacket, ref int iPos)
    {
        int iPID        = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);

        SetAsNonDeputy(iPID);
    }

    /// <summary>
    /// Demotes a deputy: the member is appended after the last slot, the later deputies move down
    /// over the gap in both arrays and the old last deputy slot is cleared. Example: deputies in 2
    /// and 3, Se_MemberNum 8, slot 2 demoted: it goes to slot 9, slot 3 moves to 2, slot 3 is
    /// cleared, deputyNum becomes 1.
    /// </summary>
    public void SetAsNonDeputy(int iPID)
    {
        //定位副組織長的位置
        for (int i = 2; i <= 5; i++)
        {
            if (Se_ArmyMemberList[i].ID == iPID)
            {
                this.Se_MemberNum++;
                this.Se_ArmyMemberList[this.Se_MemberNum] = Se_ArmyMemberList[i];

                for (int j = i; j <= this.deputyNum; j++)
                {
                    Se_ArmyMemberList[j] = Se_ArmyMemberList[j + 1];
                    m_GeneralID[j] = m_GeneralID[j + 1];
                }
                
                m_GeneralID[this.deputyNum+1] = 0;
                Se_ArmyMemberList[this.deputyNum+1] = new TSe_ArmyMember();

                deputyNum--;

                break;
            }
        }

        if (UIHandle.UI_GuildForm != null && UIHandle.UI_GuildForm.FShowObj != null)
        {
            //根據窗口位置存儲的數據刷新對應位置的UI
            UIHandle.UI_GuildForm.SyncAllMember();
            UIHandle.UI_GuildForm.ResetMemberInfoPos();
        }
    }

    //9/08/19 改選組織長回應 NewOR 119
    public void RevSetChief(string strPacket, ref int iPos)
    {
        // The packet order is the old chief's new rank, then the new chief's PID.
        byte byFormerChiefRank  = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        int iNewChiefID         = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);

        setAsChief(iNewChiefID, byFormerChiefRank);
    }

    /// <summary>
    /// Moves a new chief into slot 1; mem keeps the old chief, taken before that slot is
    /// overwritten. The search starts at slot 2 and stops at the first match; if the PID isn't
    /// found, only the guild window refresh runs.
    /// </summary>
    public void setAsChief(int iNewChiefID, byte byFormerChiefRank)
    {
        TSe_ArmyMember mem = Se_ArmyMemberList[1];
        for (int i = 2; i <= this.Se_MemberNum; i++)
        {
            if (Se_ArmyMemberList[i].ID == iNewChiefID)
            {
                Se_ArmyMemberList[1]    = Se_ArmyMemberList[i];
                m_GeneralID[1]  = iNewChiefID;
                if(WL.InGamePlayer != null)
                {
                    WL.InGamePlayer.GeneralID   =   iNewChiefID;
                }

                //將元先副組織長清掉
                for (int j = 2; j <= 5; j++)
                {
                    if (m_GeneralID[j] == iNewChiefID)
                    {
                        for (int k = j; k <= this.deputyNum; k++)
                        {
                            m_GeneralID[k] = m_GeneralID[k + 1];
                            Se_ArmyMemberList[k] = Se_ArmyMemberList[k + 1];
                        }
                        m_GeneralID[this.deputyNum+1] = 0;
                        Se_ArmyMemberList[this.deputyNum + 1] = new TSe_ArmyMember();

                        this.deputyNum--;

                        break;
                    }
                }

                // The rank decides where the old chief goes: 0 drops them, 2 puts them in the
                // first free deputy slot and 3 makes them an ordinary member; any other value
                // leaves them out. i still holds the new chief's former slot, so i > 5 means they
                // came from the ordinary members.
                switch (byFormerChiefRank)
                {
                    case 0: //移除      
                        {
                            //旧組織長被移除
                            if (i > 5)//從非副組織長位置清掉
                            {
                                for (int j = i; j < this.Se_MemberNum; j++)
                                {
                                    Se_ArmyMemberList[j] = Se_ArmyMemberList[j + 1];
                                }
                                Se_ArmyMemberList[this.Se_MemberNum] = new TSe_ArmyMember();
                                this.Se_MemberNum--;
                            }
                        }
                        break;
                    // Example: chief A, deputy B in slot 2, deputyNum 1, B becomes chief with rank
                    // 2: slot 1 becomes B, slot 2 empties and deputyNum drops to 0, then A takes
                    // slot 2 and deputyNum returns to 1.
                    case 2: //升為副組織長    
                        {               
                            for (int j = 2; j < 6; j++)//安置在空出來的位置
                            {
                                if (m_GeneralID[j] == 0)
                                {
                                    m_GeneralID[j] = mem.ID;
                                    Se_ArmyMemberList[j] = mem;

                                    deputyNum++;

                                    break;
                                }
                            }
                            //將原本副組織長的位置清掉
                            if (i > 5)
                            {
                                for (int j = i; j < this.Se_MemberNum; j++)
                                {
                                    Se_ArmyMemberList[j] = Se_ArmyMemberList[j + 1];
                                }
                                Se_ArmyMemberList[this.Se_MemberNum] = new TSe_ArmyMember();
                                this.Se_MemberNum--;
                            }
                        }
                        break;
                    case 3: //升為組員 
                        //放到新組員位置
                        {
                            // From an ordinary slot the old chief takes the new chief's former
                            // place; from a deputy slot, whose gap is already closed, the old
                            // chief is appended after the last slot.
                            if (i > 5)//如果在非副組織長位置
                            Se_ArmyMemberList[i] = mem;
                            else//如果在副組織長位置
                            {
                                this.Se_MemberNum = (byte)(this.Se_MemberNum + 1);
                                this.Se_ArmyMemberList[this.Se_MemberNum] = mem;
                            }

                    
                        }                        
                        break;
                }

                break;
            }
        }

        if (UIHandle.UI_GuildForm != null && UIHandle.UI_GuildForm.FShowObj != null)
        {
            //根據窗口位置存儲的數據刷新對應位置的UI
            UIHandle.UI_GuildForm.SyncAllMember();
            UIHandle.UI_GuildForm.ResetMemberInfoPos();
        }

    }

    /// <summary>
    /// 9/08/22
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    public void RevErrorMsg(string strPacket, ref int iPos)
    {
        // Maps the error byte to a short message; codes not listed show nothing.
        byte byErrorID = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);


        switch (byErrorID)
        {
            case 1:
                {
                    UIHandle.AC_shortMsgForm.showMsg("已在其他组织中", 1.2f);
                }
                break;
            case 2:
                {
                    UIHandle.AC_shortMsgForm.showMsg("组织某职位已满", 1.2f);
                }
                break;
            case 3:
                {
                    UIHandle.AC_shortMsgForm.showMsg("组织不存在", 1.2f);
                }
                break;
            case 4:
                {
                    UIHandle.AC_shortMsgForm.showMsg("己无空间可放置组员", 1.2f);
                }
                break;
            case 5:
                {
                    UIHandle.AC_shortMsgForm.showMsg("无法让位给组员", 1.2f);
                }
                break;
            case 6:
                {
                    UIHandle.AC_shortMsgForm.showMsg("无法让位给副组织长", 1.2f);
                }
                break;
            case 7:
                {
                    UIHandle.AC_shortMsgForm.showMsg("权限不足", 1.2f);
                }
                break;
            case 8:
                {
                    UIHandle.AC_shortMsgForm.showMsg("该玩家不在线上", 1.2f);
                }
                break;
            case 9:
                {
                    UIHandle.AC_shortMsgForm.showMsg("对方不愿意当副组织长", 1.2f);
                }
                break;
            case 10:
                {
                    UIHandle.AC_shortMsgForm.showMsg("对方无回应", 1.2f);
                }
                break;
            case 11:
                {
                    UIHandle.AC_shortMsgForm.showMsg("对方不愿意当组织长", 1.2f);
                }
                break;
            case 12:
                {
                    UIHandle.AC_shortMsgForm.showMsg(" 答应担任副组织长", 1.2f);
                }
                break;
            case 13:
                {
                    UIHandle.AC_shortMsgForm.showMsg("金钱不足,捐献失败", 1.2f);
                }
                break;
            case 14:
                {
                    UIHandle.AC_shortMsgForm.showMsg("数量不足,捐献失败", 1.2f);
                }
                break;
            case 15:
                {
                    UIHandle.AC_shortMsgForm.showMsg("物资已满", 1.2f);
                }
                break;
            case 16:
                {
                    UIHandle.AC_shortMsgForm.showMsg("该物品不可捐献", 1.2f);
                }
                break;
            case 17:
                {
                    UIHandle.AC_shortMsgForm.showMsg("贡献度满了", 1.2f);
                }
                break;
            case 18:
                {
                    UIHandle.AC_shortMsgForm.showMsg("你必须装备锄头", 1.2f);
                }
                break;
            case 19:
                {
                    UIHandle.AC_shortMsgForm.showMsg("等级不够,无法生产", 1.2f);
                }
                break;
            case 20:
                {
                    UIHandle.AC_shortMsgForm.showMsg("请加入组织才可以执行生产", 1.2f);
                }
                break;
            case 21:
                {
                    UIHandle.AC_shortMsgForm.showMsg("你己被禁止上传组织徽", 1.2f);
                }
                break;
            case 22:
                {
                    UIHandle.AC_shortMsgForm.showMsg("对方忙碌中", 1.2f);
                }
                break;
            case 23:
                {
                    UIHandle.AC_shortMsgForm.showMsg("身上物己满,无法放置", 1.2f);
                }
                break;
            case 24:
                {
                    UIHandle.AC_shortMsgForm.showMsg("需为大型城池才可制作", 1.2f);
                }
                break;
            case 25:
                {
                    UIHandle.AC_shortMsgForm.showMsg("只有组织长才可制作", 1.2f);
                }
                break;
            case 26:
                {
                    UIHandle.AC_shortMsgForm.showMsg("贡献度不足", 1.2f);
                }
                break;
            case 27:
                {
                    UIHandle.AC_shortMsgForm.showMsg("职位人数已满", 1.2f);
                }
                break;
            case 100:
                {
                    UIHandle.AC_shortMsgForm.showMsg("权限不足,无法制造", 1.2f);
                }
                break;
            case 101:
                {
                    UIHandle.AC_shortMsgForm.showMsg("物资不足,停止制造", 1.2f);
                }
                break;
            case 254:
                {
                    UIHandle.AC_shortMsgForm.showMsg("其他理由", 1.2f);
                }
                break;
            case 255:
                {
                    UIHandle.AC_shortMsgForm.showMsg("无法使用该功能", 1.2f);
                }
                break;
        }
    }

    //9/08/23 觸發解散時間 NewOrg 126
    public void RevDismissData(string strPacket, ref int iPos)
    {
        // DismissDate is overwritten and reported to the chat: a positive OLE Automation date
        // shows the warning with the date as yyyy-MM-dd, and 0 or less shows that the guild won't
        // be dismissed automatically.
        DismissDate = CBaseConnect.PacketReadOne<float>(strPacket, ref iPos, 0);
        System.DateTime dismissDate =   System.DateTime.FromOADate(DismissDate);
        string DateString   = dismissDate.ToString("yyyy-MM-dd");

        if (DismissDate > 0)
        {
            UIHandle.ChatMsgFormAdd(0, string.Format("请注意，您的组织因为十级以上组员人数不满十五人，将于{0:G}解散", DateString), 0);
        }
        else
        {
            UIHandle.ChatMsgFormAdd(0, "您的组织因为十五级以上组员人数满十人将不会自动解散", 0);
        }
    }
    /// <summary>
    /// NewOrg 121
    /// </summary>
    public void RevUseDefineText()
    {
        {//改為固定設定
            // No packet data is read; the declaration is replaced with a fixed help text.
            string strInitMessage = "各位组织长们, 规章的使用方式\n很简单, 使用方式如下:\n1.字数限一百中文字\n2.点选修改规章\n3.将想要向全组织宣布的话KEY\n  在对话框内";
            this.Declaration = strInitMessage;
            if (UIHandle.UI_GuildForm != null)
            {
                UIHandle.UI_GuildForm.RefreshDeclaration();
            }
        }
    }

    //9/08/26 詢問設為副組織長 NewOrg 123
    public void RevAskSetSubChief(string strPacket, ref int iPos)
    {
        int iPID        = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);

        // Same busy rule as an invite: a busy player replies code 3 at once with the deputy
        // message kind.
        if (WL.GameManager.FriendManager.RequestID > 0 ||
            WL.GameManager.TeamManager.RequestID > 0 ||
            _iAskID != 0 ||
            WL.IsFighting ||
            WL.GameManager.MovieDataMgr.IsMoviePlaying)
        {
            WL.GameManager.FConnect.SedMessage((byte)NetMessageState.NJ_GuildOperate, (byte)NetMessage_Game_GuildOperate.AskSetSubChief, CBaseConnect.IntToChar(iPID) + CBaseConnect.ByteToChar((byte)3));
            return;
        }

        CBasePlayer pPlayer             = WL.GameManager.HumManage.FindPlayer(iPID);

        // An asker who isn't a loaded player is dropped without reply. Unlike the invite prompt,
        // the dialog's speaker isn't set here.
        if (pPlayer == null)
        {
            return;
        }

        _eAskType               = E_AskType.SubChief;
        _iAskID                 = iPID;
        _fWaitResponeTime       = 0.0f;

        UIHandle.Se_TalkMsgFormPlus.showMsg(DoYesSetSubChief, DoNoSetSubChief, pPlayer.Name + "邀请你担任副组织长?", true);
    }

    /// <summary>
    /// Answers the deputy prompt with 1 for yes; DoNoSetSubChief answers with 2, and the timer with
    /// 3.
    /// </summary>
    private void DoYesSetSubChief()
    {
        // NewOrg 125	回應 NewOrg 123, 答應
        WL.GameManager.FConnect.SedMessage((byte)NetMessageState.NJ_GuildOperate, (byte)NetMessage_Game_GuildOperate.AskSetSubChief, CBaseConnect.IntToChar(_iAskID) + CBaseConnect.ByteToChar(1));

        _iAskID             = 0;
        _fWaitResponeTime   = 0.0f;
    }

    private void DoNoSetSubChief()
    {
        // NewOrg 125	回應 NewOrg 123, 不答應
        WL.GameManager.FConnect.SedMessage((byte)NetMessageState.NJ_GuildOperate, (byte)NetMessage_Game_GuildOperate.AskSetSubChief, CBaseConnect.IntToChar(_iAskID) + CBaseConnect.ByteToChar(2));

        _iAskID             = 0;
        _fWaitResponeTime   = 0.0f;
    }

    //9/08/26 詢問設為組織長 NewOrg 129
    public void RevAskSetChief(string strPacket, ref int iPos)
    {
        int iPID    = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);

        // The asker's name comes from the member list rather than from a loaded player, so there
        // is no FindPlayer check here.
        int i = FindMemberIdx(iPID);

        if (WL.GameManager.FriendManager.RequestID > 0 ||
            WL.GameManager.TeamManager.RequestID > 0 ||
            _iAskID != 0 ||
            WL.IsFighting ||
            WL.GameManager.MovieDataMgr.IsMoviePlaying)
        {
            WL.GameManager.FConnect.SedMessage((byte)NetMessageState.NJ_GuildOperate, (byte)NetMessage_Game_GuildOperate.AskSetChief, CBaseConnect.IntToChar(iPID) + CBaseConnect.ByteToChar((byte)3));
            return;
        }

        _eAskType           = E_AskType.Chief;
        _iAskID             = iPID;
        _fWaitResponeTime   = 0.0f;

        UIHandle.Se_TalkMsgFormPlus.showMsg(DoYesSetChief, DoNoSetChief, Se_ArmyMemberList[i].Name + "邀请你担任组织长?", true);
    }

    /// <summary>
    /// Answers the chief prompt with 1 for yes; DoNoSetChief answers with 2, and the timer with 3.
    /// </summary>
    private void DoYesSetChief()
    {
        // NewOrg 129 	9/09/12	回應 NewOrg 129, 答應
        WL.GameManager.FConnect.SedMessage((byte)NetMessageState.NJ_GuildOperate, (byte)NetMessage_Game_GuildOperate.AskSetChief, CBaseConnect.IntToChar(_iAskID) + CBaseConnect.ByteToChar(1));

        _iAskID             = 0;
        _fWaitResponeTime   = 0.0f;
    }

    private void DoNoSetChief()
    {
        // NewOrg 129	 回應 NewOrg 129, 不答應
        WL.GameManager.FConnect.SedMessage((byte)NetMessageState.NJ_GuildOperate, (byte)NetMessage_Game_GuildOperate.AskSetChief, CBaseConnect.IntToChar(_iAskID) + CBaseConnect.ByteToChar(2));

        _iAskID             = 0;
        _fWaitResponeTime   = 0.0f;
    }

    //9/08/26 設定權限 NewOrg 131
    public void RevSetDuty(string strPacket, ref int iPos)
    {
        int iPID        = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);

        // After the PID comes a count, then that many (kind, value) byte pairs; kinds 1 to 5 map
        // to the five permissions and other kinds are read and ignored. The pairs are only read
        // once the PID is found, so for an unknown PID nothing changes.
        byte byAuthorityCnt = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        

        for (int i = 1; i <= Se_MemberNum; i++)
        {
            if (Se_ArmyMemberList[i].ID == iPID)
            {
                for (int k = 1; k <= byAuthorityCnt; k++)
                {
                    byte byKindTag = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                    byte byValue   = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                    if (byKindTag == 1)
                    {
                        Se_ArmyMemberList[i].authority.organize = (byValue == 1);
                    }
                    else if (byKindTag == 2)
                    {
                        Se_ArmyMemberList[i].authority.InviteJoin = (byValue == 1);
                    }
                    else if (byKindTag == 3)
                    {
                        Se_ArmyMemberList[i].authority.WarehouseView = (byValue == 1);
                    }
                    else if (byKindTag == 4)
                    {
                        Se_ArmyMemberList[i].authority.WarehouseUse = (byValue == 1);
                    }
                    else if (byKindTag == 5)
                    {
                        Se_ArmyMemberList[i].authority.EditEmblem = (byValue == 1);
                    }
        
                }
                // When the local player's own rights change, the guild form is refreshed if it exists.
                if (WL.InGamePlayer != null && WL.InGamePlayer.ID == iPID && UIHandle.UI_GuildForm != null)
                {
                    UIHandle.UI_GuildForm.RefreshPlayerAuthority();
                }
                break;
            }
        }
    }

    //9/08/26 成功訊息 NewOrg 134
    public void RevSuccessMsg(string strPacket, ref int iPos)
    {
        // Type 1 reports an accepted deputy post and type 2 an accepted chief post; nothing shows
        // when the player isn't loaded.
        byte byResType  = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        int byPID       = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);

        CBasePlayer pPlayer = WL.GameManager.HumManage.FindPlayer(byPID);
        if(pPlayer==null)return;

        switch (byResType)
        {
            case 1:
                {
                    UIHandle.AC_shortMsgForm.showMsg(pPlayer.Name + " 答应担任副组织长", 1.5f);
                }
                break;
            case 2:
                {
                    UIHandle.AC_shortMsgForm.showMsg(pPlayer.Name + " 答应担任组织长", 1.5f);
                }
                break;
        }
    }

    /// <summary>
    /// 組織成員狀態更新 NewOrg 137
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    public void RevUpdateMemberInfo(string strPacket, ref int iPos)
    {
        // 要去拿出成員中要更新玩家的Index
        int iPID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
        int _idx = FindMemberIdx(iPID);
        // Only existing members are updated. This record lacks Face, DonateValue and permissions,
        // so those keep their earlier values.
        if (_idx == 0) // 不存在於物件裡
        {
            return;
        }
        Se_ArmyMemberList[_idx].ID = iPID;
        byte len = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        byte[] name = (byte[])CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, len);
        Se_ArmyMemberList[_idx].Name = GTransWordsFunc.GetString(name);

        Se_ArmyMemberList[_idx].Lv = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        Se_ArmyMemberList[_idx].Job = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        Se_ArmyMemberList[_idx].Degree = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        Se_ArmyMemberList[_idx].Element = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        Se_ArmyMemberList[_idx].Sex = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        Se_ArmyMemberList[_idx].HeadStyle = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        Se_ArmyMemberList[_idx].Palette1 = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
        Se_ArmyMemberList[_idx].Palette5 = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);

        len = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        name = (byte[])CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, len);
        Se_ArmyMemberList[_idx].Nickname = GTransWordsFunc.GetString(name);

        if(UIHandle.UI_GuildForm!=null && UIHandle.UI_GuildForm.FShowObj!=null)
        {
            // The single redrawn slot is the member's current index, so the window must use the
            // same slot numbering.
            UIHandle.UI_GuildForm.SetOneMember(_idx);

            UIHandle.UI_GuildForm.RefreshOrgTotalWinNum();
        }
    }

    /// <summary>
    /// 查詢組織成員的位置
    /// </summary>
    /// <param name="iPID"></param>
    /// <returns></returns>
    public int FindMemberIdx(int iPID)
    {
        // 0 means not found; a PID of 0 answers 0 at once so empty slots, whose ID is 0, never
        // match. The scan covers every slot up to Se_MemberNum, deputies included.
        if (iPID == 0)
        {
            return 0;
        }

        for (int i = 1; i <= Se_MemberNum; i++)
        {
            if (Se_ArmyMemberList[i].ID == iPID)
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// 組織成員連線狀態更新 NewOrg 44 (只有成員會用到,如果連線出現時成員尚未開啟組織面板就這封包,將會用FriendSys 36)
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    public void RevUpdateMemberConnectStatus(string strPacket, ref int iPos)
    {
        // Reads (PID, state) pairs until the packet ends; pairs for unknown PIDs are still
        // consumed. IsOnline treats state 0 as online.
        while (iPos < strPacket.Length)
        {
            int iPID        = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
            byte byOnState  = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

            int i   = FindMemberIdx(iPID);
            if (i == 0)
            {
                continue;
            }

            this.Se_ArmyMemberList[i].OnState_Kind  = byOnState;
        }
    }

    /// <summary>
    /// NewOrg 135
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    public void RevAbdicate(string strPacket, ref int iPos)        
    {
        int iID     = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);

        int iIdx    = FindMemberIdx(iID);

        if (iIdx == 0)
        {
            return;
        }

        int iTmpPID = 0;
        // The new chief and the old chief swap list slots first, so the old chief takes the new
        // chief's former place.
        TSe_ArmyMember tmpMem   = this.Se_ArmyMemberList[1];

        this.Se_ArmyMemberList[1]   = this.Se_ArmyMemberList[iIdx];
        this.Se_ArmyMemberList[iIdx]= tmpMem;
        
        // Example: chief A with m_GeneralID[1] = A, deputy B in slot 3. Abdicating to B swaps the
        // list slots, then m_GeneralID[1] becomes B and m_GeneralID[3] becomes A, so A is a deputy
        // in both arrays. For an ordinary B only m_GeneralID[1] changes.
        if (IsGeneral(iID))
        {
            for (int i = 1; i < 6; i++)
	        {
		        if (i == 1)
		        {
                  // The swap needs slot 1 to match the local player's stored chief ID. If it
                  // doesn't, the method returns after the list swap, leaving m_GeneralID, the
                  // player's GeneralID and the windows unchanged.
                  if (this.m_GeneralID[i] != WL.InGamePlayer.GeneralID )
			        {
				        return;
			        }

                    iTmpPID = WL.InGamePlayer.GeneralID;
		        }
                else if (this.m_GeneralID[i] == iID)
		        {
                    if (iTmpPID == 0)
			        {
				        return;
			        }

                    this.m_GeneralID[1] = iID;
                    this.m_GeneralID[i] = iTmpPID;
		        }
	        }
        }
        else
        {
            this.m_GeneralID[1] = iID;
        }

        if(WL.InGamePlayer != null)
        {
            WL.InGamePlayer.GeneralID = iID;
        }

        UIHandle.AC_shortMsgForm.showMsg("组织长更新为[" + this.Se_ArmyMemberList[1].Name + "]", 2.5f);

        if (UIHandle.UI_GuildForm != null && UIHandle.UI_GuildForm.FShowObj != null)
        {
            UIHandle.UI_GuildForm.SyncAllMember();
            UIHandle.UI_GuildForm.ResetMemberInfoPos();
            UIHandle.UI_GuildForm.RefreshPlayerAuthority();
        }
    }

    /// <summary>
    /// 回應隨機推薦名單 NewOrg 56
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    public  void    RevRandomOrgList( string strPacket  , ref int  iPos  )
    {
        int     i           , len           , iAllSelect;
        byte	byOrgLv;
        int     iWinNum;
        int     iMemberCount;
        string  strName;
        string  strChiefName;
        byte[]  byName;
        uint    dwOrgSerialNo;

        // A count of 0 resets the recommendation window and reads nothing more; larger counts are
        // capped at 10, the list's last slot.
        iAllSelect    = CBaseConnect.PacketReadOne<int> (strPacket     , ref  iPos      ,  0 );
        if( iAllSelect == 0 )// 以下没有组织　或组织满人
        {
            UIHandle.UI_RecommendGuildForm.DoReset();
			return;
        }
        if (iAllSelect > NJ_SuggestOrgList.Length - 1)
        {
            iAllSelect = NJ_SuggestOrgList.Length - 1;
        }
		
		for( i = 1 ; i <= iAllSelect; i++ )
		{			
			dwOrgSerialNo   = CBaseConnect.PacketReadOne<uint>(strPacket     , ref  iPos      ,  0 );
            // Name lengths in this record are 4-byte ints, while the ranking and search answers
            // use single bytes.
            len             = CBaseConnect.PacketReadOne<int> (strPacket     , ref  iPos      ,  0 );
            byName          = (byte[])CBaseConnect.PacketReadOne(strPacket   , E_PacketReadType.eCharArray, ref  iPos      ,  len );
            strName         = GTransWordsFunc.GetString( byName ); // 組織名稱

			iWinNum                                 = CBaseConnect.PacketReadOne<int> (strPacket     , ref  iPos      ,  0 );

			iMemberCount                            = CBaseConnect.PacketReadOne<int> (strPacket     , ref  iPos      ,  0 );

            byOrgLv                                 = CBaseConnect.PacketReadOne<byte>(strPacket     , ref  iPos      ,  0 );

            len                                     = CBaseConnect.PacketReadOne<int> (strPacket     , ref  iPos      ,  0 );

            byName                                  = (byte[])CBaseConnect.PacketReadOne( strPacket  , E_PacketReadType.eCharArray, ref  iPos      ,  len );
            strChiefName                            = GTransWordsFunc.GetString( byName ); // 組織長名稱

			NJ_SuggestOrgList[i].OrgSerialNo =dwOrgSerialNo;
			NJ_SuggestOrgList[i].OrgName =strName;
			NJ_SuggestOrgList[i].OrgWinNum = iWinNum;
			NJ_SuggestOrgList[i].OrgMemberCount = iMemberCount;
			NJ_SuggestOrgList[i].OrgLv =byOrgLv;
			NJ_SuggestOrgList[i].ChiefName = strChiefName;
		}

        // Slots past the count keep earlier values; UpdateList receives the count along with the
        // whole array.
        UIHandle.UI_RecommendGuildForm.UpdateList(iAllSelect, NJ_SuggestOrgList);
    }
	 
    /// <summary>
    /// 回應加入組織申請 NewOrg 58
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    public  void  RevApplyAddOrgAns(  string  strPacket , ref int  iPos  )
    {
        uint    dwSerialNo;
	    byte	byRes;
	    byte	i;
	
        dwSerialNo    = CBaseConnect.PacketReadOne<uint>(strPacket    , ref  iPos      ,  0 );
        byRes = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
		
	    // The answer is matched to a suggestion by serial; a serial not among the current
	    // suggestions is ignored, otherwise the slot index and result byte go to the window.
	    i = FindSuggestOrgIdx( dwSerialNo );
	    if( i == 0 )
	    {
		    return;//not find this serialNo org
	    }

        UIHandle.UI_RecommendGuildForm.UpdateApplyInfo(i, byRes);
    }

    /// <summary>
    /// NewOrg 70	該帳号要求加入組織一览管理者通知 NewOrg 72
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    public  void  RevPlayerApplyAddOrg(  string  strPacket , ref int  iPos  )
    {
        byte	byCnt;
        int     iPID;
        int     iCnt;
        string  strPlayerName;
        byte	byJob;
        byte	byElement;
        byte	bySex;
        byte	byHeadStyle;
        int     iPall1;
        int     iPall5;
        byte	i;
        byte    byLv;
        byte[]  byName;

        // Reads byCnt applicant records of PID, name, level, job, element, sex, head style and two
        // palettes. Each new applicant is counted and sent to the guild window; the red hint is
        // refreshed once after the loop.
        byCnt = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        for (i = 0; i < byCnt; i++)
        {
            iPID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
            iCnt = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            byName = (byte[])CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, iCnt);
            strPlayerName = GTransWordsFunc.GetString(byName);

            byLv         = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            byJob       = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            byElement   = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            bySex       = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            byHeadStyle = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            iPall1      = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
            iPall5      = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
            // A PID already in the list is skipped; entries after it are still read and added.
            if (dic_NJ_ApplyJoinOrgInfo.ContainsKey(iPID))
            {
                continue; 
            }
            _nj_AJOInof.ID = iPID;
            _nj_AJOInof.Name = strPlayerName;
            _nj_AJOInof.Sex = bySex;
            _nj_AJOInof.HeadStyle = byHeadStyle;
            _nj_AJOInof.Pall1 = iPall1;
            _nj_AJOInof.Pall5 = iPall5;
            _nj_AJOInof.Lv = byLv;
            // The job byte is cast straight to E_CareerType.
            _nj_AJOInof.Job = (E_CareerType)byJob;
            _nj_AJOInof.Element = byElement;
            dic_NJ_ApplyJoinOrgInfo.Add(iPID, _nj_AJOInof);

            _ApplyJoinOrgNum++;

            if (UIHandle.UI_GuildForm != null)
            {
                UIHandle.UI_GuildForm.AddApplyInfo(_nj_AJOInof);
            }
        }
        RefreshRedHintApplyCount();
    }

    /// <summary>
    /// 回應加入組織申請 NewOrg 72 
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    public void RevClearApplyInfo(string strPacket, ref int iPos)
    {
        // Only the dictionary and the window change here; ApplyJoinOrgNum and the red hint keep
        // their values.
        int id = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
        if (dic_NJ_ApplyJoinOrgInfo.ContainsKey(id))
        {
            if (dic_NJ_ApplyJoinOrgInfo.Remove(id))
            {
                if (UIHandle.UI_GuildForm != null)
                {
                    UIHandle.UI_GuildForm.DelApplyInfo(id);
                }
            }

        }
    }

    /// <summary>
    /// NewOrg 74
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    public void RevClearAllApplyInfo(string strPacket, ref int iPos)
    {
        // Empties every application at once; as in RevClearApplyInfo, the counter and red hint are
        // not touched.
        dic_NJ_ApplyJoinOrgInfo.Clear();
               
        if (UIHandle.UI_GuildForm != null)
        {
            UIHandle.UI_GuildForm.DelAllApplyInfo();
        }
    }
	
	// 使用dwSerialNo	機數　順番　遡ってして　index　を　見つけ获ます
	public byte FindSuggestOrgIdx( uint  dwSerialNo  )
	{
	    // Scans suggestion slots 1 to 10 and returns the first with a matching serial, or 0 when
	    // none matches.
	    for( byte i = 1; i <= 10; i++)
	    {
            if (NJ_SuggestOrgList[i].OrgSerialNo == dwSerialNo)
	        {
		        return i;
	        }
	    }
	
	    return 0;
	}

    //將成員人數加算出來並回傳
    public int GetMemberCount()
    {
        // Counts only slots with a nonzero ID, so empty deputy slots are skipped. Example:
        // deputyNum 1 and Se_MemberNum 7 give 4 members. GetMemberNum below returns the same
        // count.
        int iCnt = 0;
        for (int i = 1; i <= Se_MemberNum; i++)
        {
            if (Se_ArmyMemberList[i].ID > 0)
            {
                iCnt++;
            }
        }
        return iCnt;
    }

    //取得第n個成員的名稱
    public string GetMemberName( int idx )
    {

        // Only the upper bound is checked; index 0 returns the unused slot 0.
        if (idx >= Se_ArmyMemberList.Length)
        {
            return string.Empty;
        }

        return Se_ArmyMemberList[idx].Name;
    }

    public  void  DoDismissArmy( )
    {
        // The body is empty; the result comes back through RevDisMissArmy.
        WL.GameManager.FConnect.SedMessage((byte)NetMessageState.NJ_GuildOperate, (byte)NetMessage_Game_GuildOperate.DissmissTeam, string.Empty);
    }

    public void SendDeclaration(string strDeclaration)
    {
       
        // Word checking comes first, then a limit of 200 as measured by GetLength; either failure
        // shows a message and sends nothing. The local Declaration isn't changed by sending.
        if (!gGameRuleFunc.IsValidStr2(strDeclaration))
        {
            UIHandle.AC_shortMsgForm.showMsg("请勿使用不合法的字眼", 2.0f);
	
	        return;
        }
        if (GTransWordsFunc.GetLength(strDeclaration) > 200)
        {
            UIHandle.AC_shortMsgForm.showMsg("抱歉,你的规章字数过长", 1.2f);
            return;
        }
        
        // 向 Server 發送 NewOrg 104	修改組織規章
        WL.GameManager.FConnect.SedMessage((byte)NetMessageState.NJ_GuildOperate, (byte)NetMessage_Game_GuildOperate.UpdateTeamDeclaration, GTransWordsFunc.ToLocalStr(strDeclaration, true));
    
    }

    public TTH_authority GetMemberAuthority(int iPID)
    {
        // A non-member gets a new default authority value.
        int i = FindMemberIdx(iPID);
        if (i == 0)
        {
            return new TTH_authority();
        }

        return Se_ArmyMemberList[i].authority;
    }

    /// <summary>
    /// 是高层人物？　NewOrg 00, 01, 03, 121
    /// </summary>
    /// <param name="iPID"></param>
    /// <returns></returns>
    public bool IsGeneral(int iPID)
    {
        // Checks m_GeneralID slots 1 to 5 whatever the member count; a PID of 0 matches any empty
        // deputy slot.
        for (int i = 1; i < this.m_GeneralID.Length; i++)
        {
            if (this.m_GeneralID[i] == iPID)
            {
                return true;
            }
        }
        return false;
    }

    //將成員人數加算出來並回傳
    public int GetMemberNum()
    {
        int iCnt = 0;
        for (int i = 1; i <= Se_MemberNum; i++)
        {
            if (Se_ArmyMemberList[i].ID > 0)
            {
                iCnt++;
            }
        }
        return iCnt;
    }

    /// <summary>
    /// NewOrg　110
    /// </summary>
    /// <param name="iPID"></param>
    /// <param name="eAuthority"></param>
    /// <param name="byValue"></param>
    public void SendAuthority(int iPID, E_Authority eAuthority, byte byValue)
    {
        // Sends one permission change as PID, count 1, kind and value, the same order RevSetDuty
        // parses. Only InviteJoin, EditEmblem and Organize are applied locally at once; other
        // kinds wait for RevSetDuty or Receive.
        WL.GameManager.FConnect.SedMessage((byte)NetMessageState.NJ_GuildOperate, (byte)NetMessage_Game_GuildOperate.UpdateMemberDuty, CBaseConnect.IntToChar(iPID) + CBaseConnect.ByteToChar((byte)1) + CBaseConnect.ByteToChar((byte)eAuthority) + CBaseConnect.ByteToChar(byValue));

        int iIdx    = FindMemberIdx(iPID);
        if (iIdx > 0)
        {
            switch (eAuthority)
            {
                case E_Authority.InviteJoin:
                    Se_ArmyMemberList[iIdx].authority.InviteJoin = (byValue == 1);
                    break;
                case E_Authority.EditEmblem:
                    Se_ArmyMemberList[iIdx].authority.EditEmblem = (byValue == 1);
                    break;
                case E_Authority.Organize:
                    Se_ArmyMemberList[iIdx].authority.organize = (byValue == 1);
                    break;
            }
        }        
    }

    /// <summary>
    /// 開除 NewOrg 108
    /// </summary>
    /// <param name="iPID"></param>
    public void ExpelMember(int iPID)
    {
        // Only sends the request; the local member list isn't changed here.
        WL.GameManager.FConnect.SedMessage((byte)NetMessageState.NJ_GuildOperate, (byte)NetMessage_Game_GuildOperate.ExpelTeamMember, CBaseConnect.IntToChar(iPID)); 
    }

    public void SetSubChief(int iPID)
    {
        //要求設定副組織長 -- 9/08/26
        WL.GameManager.FConnect.SedMessage((byte)NetMessageState.NJ_GuildOperate, (byte)NetMessage_Game_GuildOperate.AskSetSubChief, CBaseConnect.IntToChar(iPID) + CBaseConnect.ByteToChar((byte)1));
    }

    public void UnSetSubChief(int iPID)
    {
        //解除副組織長 -- 9/08/27
        WL.GameManager.FConnect.SedMessage((byte)NetMessageState.NJ_GuildOperate, (byte)NetMessage_Game_GuildOperate.UnSetSubChief, CBaseConnect.IntToChar(iPID));    
    }

    /// <summary>
    /// 9/08/28 主動離開組織 NewOrg 111
    /// </summary>
    public void LeaveBand()
    {
        // Only the yes button sends the LeaveTeam request, through DoLeaveBand; no does nothing.
        UIHandle.Se_TalkMsgFormPlus.showMsg(DoLeaveBand, Game.Utility.g_Func.Nothing, "确定要离开组织吗?", true);
    }

    private void DoLeaveBand()
    {
        WL.GameManager.FConnect.SedMessage((byte)NetMessageState.NJ_GuildOperate, (byte)NetMessage_Game_GuildOperate.LeaveTeam, string.Empty);
    }

    //9/08/30 詢問設為組織長 NewOrg 99
    public void SendAskDoChief(int iPID)
    {
        // Online means OnState_Kind 0 from the latest status update; non-members count as offline.
        if (!IsOnline(iPID))
        {
            UIHandle.AC_shortMsgForm.showMsg("该玩家不在线上", 1.5f);
            return;
        }

        WL.GameManager.FConnect.SedMessage((byte)NetMessageState.NJ_GuildOperate, (byte)NetMessage_Game_GuildOperate.AskDoChief, CBaseConnect.IntToChar(iPID));
    }
    
    public bool IsOnline(int iPID)
    {
        int i   = FindMemberIdx(iPID);
        if (i <= 0)
        {
            return false;
        }
        else
        {
            return (Se_ArmyMemberList[i].OnState_Kind == 0);
        }
    }

    public bool IsMemberLeaderID(int iPID)
    {
        // True when iPID leads the team of some guild member who is online, loaded in the scene
        // and in a team as an ordinary team member; members failing any of these are skipped.
        CBasePlayer pPlayer = null;

        for (int i = 1; i <= Se_MemberNum; i++)
        {
            if (Se_ArmyMemberList[i].ID == 0)
            {
                continue;
            }

            if (Se_ArmyMemberList[i].OnState_Kind != 0)
            {
                continue;
            }

            pPlayer = WL.GameManager.HumManage.FindPlayer(Se_ArmyMemberList[i].ID);
            if (pPlayer == null)
            {
                continue;
            }

            if (pPlayer.TeamStatus != E_TeamStatus.Member)
            {
                continue;
            }
            
            if (pPlayer.Team.LeaderID == iPID)
            {
                return true;
            }
        }
        return false;
    }

    public void SetAllApplyMemeberInfo()
    {
        if (UIHandle.UI_GuildForm == null)
        {
            return;
        }

        // Only fills the window while its object is active.
        if (!UIHandle.UI_GuildForm.FShowObj.activeSelf)
        {
            return;
        }

        // Steps the enumerator Count times, once per entry; entries keyed 0 are skipped.
        Dictionary<int, TNJ_ApplyJoinOrgInfo>.Enumerator curr = this.dic_NJ_ApplyJoinOrgInfo.GetEnumerator();
	    for ( int i = 0;i < this.dic_NJ_ApplyJoinOrgInfo.Count; i++)
	    {
            curr.MoveNext();
            
		    if (curr.Current.Key != 0 )
		    {
                UIHandle.UI_GuildForm.AddApplyInfo(curr.Current.Value);
		    }
	    }        
    }

	public void SendApplyJoinOrg( byte   byIdx )
	{
        // byIdx is a suggestion slot; 0 is ignored, otherwise that slot's serial is sent with the
        // player's own ID.
        if (byIdx == 0)
        {
            return;
        }
        WL.GameManager.FConnect.SedMessage((byte)NetMessageState.NJ_GuildOperate, (byte)NetMessage_Game_GuildOperate.ApplyOrg, CBaseConnect.DWordToChar(NJ_SuggestOrgList[byIdx].OrgSerialNo) + 
            CBaseConnect.IntToChar(WL.InGamePlayer.ID));
    }

    public void SendApplyJoinOrg(uint uintOrgSerialNo)
    {
        // Same request by serial directly; serial 0 is ignored.
        if (uintOrgSerialNo == 0)
        {
            return;
        }
        WL.GameManager.FConnect.SedMessage((byte)NetMessageState.NJ_GuildOperate, (byte)NetMessage_Game_GuildOperate.ApplyOrg, CBaseConnect.DWordToChar(uintOrgSerialNo) +
            CBaseConnect.IntToChar(WL.InGamePlayer.ID));
    }
    
	public void SendAgreeApplyJoinOrg(int iApplyID , bool  bAgree )
	{
        // Sends the manager's own ID, the applicant's ID and the decision; applicant 0 is ignored.
        if (iApplyID == 0)
        {
            return;
        }
        WL.GameManager.FConnect.SedMessage((byte)NetMessageState.NJ_GuildOperate, (byte)NetMessage_Game_GuildOperate.ApplyOrgAns, CBaseConnect.IntToChar(WL.InGamePlayer.ID) + CBaseConnect.IntToChar(iApplyID) + CBaseConnect.BoolToChar(bAgree));
	}

    public void SendAgreeAllApplyJoinOrg(bool bAgree)
    {
        
        // Answers every pending application at once with a single decision.
        WL.GameManager.FConnect.SedMessage((byte)NetMessageState.NJ_GuildOperate, (byte)NetMessage_Game_GuildOperate.ApplyOrgAll, CBaseConnect.IntToChar(WL.InGamePlayer.ID) + CBaseConnect.BoolToChar(bAgree));
    }
	
	

    public  void  RefreshRedHintApplyCount()
    {
        if (UIHandle.MainForm != null)
	    {
            // The hint shows only while the count is above 0 and carries the count.
            UIHandle.MainForm.SetOrganSocialRedHint(ApplyJoinOrgNum > 0, ApplyJoinOrgNum);	
	    }
    }

    //登出使用
    public void LogoutDo()
    {
         // Logout clears suggestion slots 1 to 10 and all applications, resets the guild windows,
         // then runs Reset for the rest.
         for (int i = 1; i < NJ_SuggestOrgList.Length; i++)
	     {
		        NJ_SuggestOrgList[i] = new TNJ_SuggestOrg();
	     }
	     dic_NJ_ApplyJoinOrgInfo.Clear();
	     ApplyJoinOrgNum = 0;
	     
	     if (UIHandle.UI_RecommendGuildForm != null)
	     {
		    UIHandle.UI_RecommendGuildForm.DoReset();
	     }
	     if (UIHandle.UI_GuildForm != null)
	     {
		    UIHandle.UI_GuildForm.LogoutDo();
	     }
	     if (UIHandle.UI_GuildChest != null)
	     {
		    UIHandle.UI_GuildChest.Disappear();
	     }
	     Reset();
    }

    /// <summary>
    /// 確認是否為高層
    /// </summary>
    /// <param name="iPID"></param>
    /// <returns></returns>
    public bool IsInGeneral(int iPID)
    {
        // Unlike IsGeneral, only slots up to Se_MemberNum are checked, and never past 5. Example:
        // Se_MemberNum 3 checks slots 1 to 3, and 0 returns false without a check.
        for (int i=1; i<=Se_MemberNum;i++)
        {
            if (i <= 5)	//抓組長1人 跟副組長最多4人
            {
                if (m_GeneralID[i] == iPID)
                {
                    return true;
                }
            }
            else
            {
                break;
            }
        }
        return false;
    }

    public void SedSearchOrgName(string strOrgName, E_HaveOrg e_HaveOrg)
    {
        // An empty name shows a message and sends nothing.
        if (string.IsNullOrEmpty(strOrgName))
        {
            UIHandle.AC_shortMsgForm.showMsg("请输入搜寻组织名称", 1.2f); 
            return;
        }
        string str = GTransWordsFunc.ToLocalStr(strOrgName, true);
        // The length prefix is the converted string's char count cast to a byte, followed by the
        // text and the search mode byte.
        WL.GameManager.FConnect.SedMessage((byte)NetMessageState.NJ_GuildOperate, (byte)NetMessage_Game_GuildOperate.SearchTeamWithName, CBaseConnect.ByteToChar((byte)str.Length) + str + CBaseConnect.ByteToChar((byte)e_HaveOrg));
    }

    /// <summary>
    /// NewOrg	 144
    ///回應搜尋結果
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    public  void RevSearchOrgAns(string strPacket, ref int iPos)
    {

        byte	byRes;

        // 1 means no match and 2 means one result follows; other values are ignored.
        byRes = CBaseConnect.PacketReadOne<byte>(strPacket, ref  iPos, 0);

        switch (byRes)
        {
            case 1:
                SearchFail();
                break;
            case 2:
                ShowSearchAns(strPacket, ref  iPos);
                break;
        }
    }

    /// <summary>
    /// NewOrg 146	排行榜查詢回應
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    public void RevTop100OrganList(string strPacket, ref int iPos)
    {
        int i = 0;
        while (iPos < strPacket.Length)
        {
            // Reads records until the packet ends or slot 100 is filled; i is the last filled
            // slot.
            if (i >= Top100List.Length - 1) break;
            uint OrgSerialNo = CBaseConnect.PacketReadOne<uint>(strPacket, ref iPos, 0);

            byte byLen          = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            byte[] byName       = (byte[])CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, byLen);
            string OrgName      = GTransWordsFunc.GetString(byName);

            int OrgWinNum = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
            int OrgMemberCount = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
            byte OrgLv = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

            byLen       = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            byName      = (byte[])CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, byLen);
            string ChiefName    = GTransWordsFunc.GetString(byName);
            i = i + 1;
            Top100List[i].OrgSerialNo = OrgSerialNo;
            Top100List[i].OrgName = OrgName;
            Top100List[i].OrgWinNum = OrgWinNum;
            Top100List[i].OrgMemberCount = OrgMemberCount;
            Top100List[i].OrgLv = OrgLv;
            Top100List[i].ChiefName = ChiefName;
            Top100List[i].IsSendApply = false;
        }
        // Slots after the last filled one are emptied. Example: 37 records fill slots 1 to 37 and
        // clear 38 to 100; IsSendApply is false for every slot.
        if (i < 100)
        {
            for (int j = i + 1; j <= 100; j++)
            {
                Top100List[j].OrgSerialNo = 0;
                Top100List[j].OrgName = string.Empty;
                Top100List[j].OrgWinNum = 0;
                Top100List[j].OrgMemberCount = 0;
                Top100List[j].OrgLv = 0;
                Top100List[j].ChiefName = string.Empty;
                Top100List[j].IsSendApply = false;
            }
        }

        if (UIHandle.UI_GuildRank != null)
        {
            UIHandle.UI_GuildRank.RefreshTop100Organ();
        }
    }

    private void SearchFail()
    {
        UIHandle.AC_shortMsgForm.showMsg("没有符合该名称的组织", 1.2f); 
    }

    private void ShowSearchAns(string strPacket, ref int iPos)
    {
        // Reads the same record as the ranking list plus one CanApplyOrg byte.
        TNJ_SuggestOrg _org = new TNJ_SuggestOrg();

        uint OrgSerialNo =  CBaseConnect.PacketReadOne<uint>(strPacket, ref iPos, 0);

        byte byLen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        byte[] byName   = (byte[])CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, byLen);
        string OrgName = GTransWordsFunc.GetString(byName);

        int OrgWinNum = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
        int OrgMemberCount = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
        
        byte OrgLv = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

       
        byLen       = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        byName      = (byte[])CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, byLen);
        string ChiefName    = GTransWordsFunc.GetString(byName);


        _org.OrgSerialNo = OrgSerialNo;
        _org.OrgName = OrgName;
        _org.OrgWinNum = OrgWinNum;
        _org.OrgMemberCount = OrgMemberCount;
        _org.OrgLv = OrgLv;
        _org.ChiefName = ChiefName;

        byte CanApplyOrg    = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        _org.CanApplyOrg = (E_CanApplyOrg)CanApplyOrg;
       
        // The answer goes to whichever window is open, or to both when both are open.
        if (UIHandle.UI_GuildForm != null && UIHandle.UI_GuildForm.FShowObj != null && UIHandle.UI_GuildForm.FShowObj.activeSelf)
        {
            UIHandle.UI_GuildForm.ShowSearchOrgAns(_org);
        }

        if (UIHandle.UI_RecommendGuildForm != null && UIHandle.UI_RecommendGuildForm.FShowObj && UIHandle.UI_RecommendGuildForm.FShowObj.activeSelf)
        {
            UIHandle.UI_RecommendGuildForm.ShowSearchOrgAns(_org);
        }
    }

    public void SendApplyOrgBySearch(uint dwSerialNo)
    {
        // Serial 0 is ignored; otherwise this sends the same request as SendApplyJoinOrg.
        if (dwSerialNo == 0)
        {
            return;
        }

        WL.GameManager.FConnect.SedMessage((byte)NetMessageState.NJ_GuildOperate, (byte)NetMessage_Game_GuildOperate.ApplyOrg, CBaseConnect.DWordToChar(dwSerialNo) + CBaseConnect.IntToChar(WL.InGamePlayer.ID));
    }

    // -- 組織寶箱 --------------------------------
    /// <summary>
    /// 加入本人PID與得獎項，前端更新
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    public void RevOneOrganBoxWinNum(string strPacket, ref int iPos)
    {
        // Carries one member's wins, the guild total and the cycle time; an unknown member is
        // added. The chest window refreshes every time, the guild window and green hint only for
        // the player's own PID.
        int iPID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
        ushort intWinNum = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
        OrganBoxWinNum = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
        CurrentDay = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        CurrentHour = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        if (MemberOrganBoxWinNum.ContainsKey(iPID))
            MemberOrganBoxWinNum[iPID] = intWinNum;
        else
            MemberOrganBoxWinNum.Add(iPID, intWinNum);
        UIHandle.UI_GuildChest.RefreshGuildChestInfo();
        if (iPID == WL.InGamePlayer.ID)
        {
            UIHandle.UI_GuildForm.RefreshGuildChestPoint();
            UIHandle.MainForm.RefreshOrganGreenHint();
        }
    }

    /// <summary>
    /// 更新寶箱週期，刷新面版
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    public void RevAllOrganBoxWinNum(string strPacket, ref int iPos)
    {
        // Reloads the whole chest cycle. The three collections are cleared first, so a member
        // absent from this packet has no win entry until Receive or AddMember adds one.
        MemberOrganBoxWinNum.Clear();
        NewMemeber.Clear();
        BoxLvInfo.Clear();
        // MaxBoxLv is followed by one cumulative threshold per level, stored under keys 1 to
        // MaxBoxLv.
        MaxBoxLv = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        ushort winNum = 0;
        for (byte k = 1; k <= MaxBoxLv; k++)
        {
            winNum = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
            BoxLvInfo.Add(k, winNum);
        }
        OrganBoxWinNum = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);

        // Three groups follow, each a count byte then (PID, wins) pairs; the intPIDBox arrays keep
        // each group's PIDs by 1-based position so the flag lists below can be matched to them.
        byte iCount = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        int intPID = 0;
        ushort intWinNum = 0;
        bool bIsNew = false;
        int[] intPIDBox1 = null;
        int[] intPIDBox2 = null;
        int[] intPIDBox3 = null;

        if (iCount > 0)
        {
            intPIDBox1 = new int[iCount + 1];
            for (byte i = 1; i <= iCount; i++)
            {
                intPID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
                intWinNum = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
                if (MemberOrganBoxWinNum.ContainsKey(intPID) == false)
                    MemberOrganBoxWinNum.Add(intPID, intWinNum);
                else
                    MemberOrganBoxWinNum[intPID] = intWinNum;
                intPIDBox1[i] = intPID;
            }
        }
        iCount = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        if (iCount > 0)
        {
            intPIDBox2 = new int[iCount + 1];
            for (byte i = 1; i <= iCount; i++)
            {
                intPID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
                intWinNum = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
                if (MemberOrganBoxWinNum.ContainsKey(intPID) == false)
                    MemberOrganBoxWinNum.Add(intPID, intWinNum);
                else
                    MemberOrganBoxWinNum[intPID] = intWinNum;
                intPIDBox2[i] = intPID;
            }
        }
        iCount = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        if (iCount > 0)
        {
            intPIDBox3 = new int[iCount + 1];
            for (byte i = 1; i <= iCount; i++)
            {
                intPID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
                intWinNum = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
                if (MemberOrganBoxWinNum.ContainsKey(intPID) == false)
                    MemberOrganBoxWinNum.Add(intPID, intWinNum);
                else
                    MemberOrganBoxWinNum[intPID] = intWinNum;
                intPIDBox3[i] = intPID;
            }
        }
        CurrentDay = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        CurrentHour = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

        // Optional trailer: three flag lists, one per group in the same order; flag k of list n
        // marks the k-th PID of group n as new. Flags past a group's size, or for an empty group,
        // are read and ignored.
        if (iPos < strPacket.Length)
        {
            iCount = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            if (iCount > 0)
            {
                
                for (byte i = 1; i <= iCount; i++)
                {
                    bIsNew = CBaseConnect.PacketReadOne<bool>(strPacket, ref iPos, 0);
                    if (bIsNew && intPIDBox1 != null && i < intPIDBox1.Length && NewMemeber.Contains(intPIDBox1[i]) == false)
                        NewMemeber.Add(intPIDBox1[i]);
                }
            }
            iCount = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            if (iCount > 0)
            {

                for (byte i = 1; i <= iCount; i++)
                {
                    bIsNew = CBaseConnect.PacketReadOne<bool>(strPacket, ref iPos, 0);
                    if (bIsNew && intPIDBox2 != null && i < intPIDBox2.Length && NewMemeber.Contains(intPIDBox2[i]) == false)
                        NewMemeber.Add(intPIDBox2[i]);
                }
            }
            iCount = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            if (iCount > 0)
            {
                
                for (byte i = 1; i <= iCount; i++)
                {
                    bIsNew = CBaseConnect.PacketReadOne<bool>(strPacket, ref iPos, 0);
                    if (bIsNew && intPIDBox3 != null && i < intPIDBox3.Length && NewMemeber.Contains(intPIDBox3[i]) == false)
                        NewMemeber.Add(intPIDBox3[i]);
                }
            }
            
        }
    }

    /// <summary>
    /// 告訴下次可領寶箱的限制時間資訊(兩分開)
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    public void RevGetOrganBoxTime(string strPacket, ref int iPos)
    {
        // Any value above 0 makes SendGetOrganChest refuse the claim.
        GetBoxTimes = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        UIHandle.UI_GuildChest.RefreshChestIcon();
        UIHandle.UI_GuildForm.RefreshGuildChestPoint();
    }
    
    /// <summary>
    /// 重置組織寶箱資訊
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    public void RevResetOrganBoxInfo(string strPacket, ref int iPos)
    {
        
        // Starts a new cycle: the total goes to 0 and every member's wins go to 0 with their
        // entries kept, then an open chest window is closed and both windows refresh.
        CurrentDay = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        CurrentHour = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        OrganBoxWinNum = 0;
        ResetMemberOrganBoxWinNum();
        if (UIHandle.UI_GuildChest.FShowObj)
        {
            UIHandle.UI_GuildChest.Disappear();
        }
        UIHandle.UI_GuildChest.RefreshGuildChestInfo();
        UIHandle.UI_GuildForm.RefreshGuildChestPoint();
    }

    //重置成員組織戰場得獎場次
    private void ResetMemberOrganBoxWinNum()
    {
        // The pairs are copied first so that the writes don't run while the same dictionary is
        // being enumerated.
        List<KeyValuePair<int, int>> list = new List<KeyValuePair<int, int>>(MemberOrganBoxWinNum);
        for (int i = 0; i < list.Count; i++)
        {
            MemberOrganBoxWinNum[list[i].Key] = 0;
        }
    }

    /// <summary>
    /// 組織寶箱週期結束
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    public void RevOrganBoxEnd(string strPacket, ref int iPos)
    {
        // Only the cycle time changes; wins and totals stay until RevResetOrganBoxInfo or a full
        // reload.
        CurrentDay = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        CurrentHour = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        UIHandle.UI_GuildChest.RefreshGuildChestInfo();
        UIHandle.UI_GuildForm.RefreshGuildChestPoint();
        
    }

    //取得組織寶箱等級
    public byte GetOrganChestLV()
    {
        // Returns the highest level whose cumulative threshold is reached. Example with {10, 30,
        // 60}: total 25 stops at level 2 and gives 1, total 5 gives 0 and total 70 passes all
        // three and gives 3.
        for (byte l = 1; l <= MaxBoxLv; l++)
        {
            if (OrganBoxWinNum < BoxLvInfo[l])
                return (byte)(l - 1);
        }
        return MaxBoxLv;
    }

    //取得組織寶箱累積值
    public int GetOrganChestProgress()
    {
        // Gives progress within the current level: the total minus the last reached threshold.
        // Example with {10, 30, 60}: 25 gives 15, 30 gives 0, 5 gives 5. It needs MaxBoxLv to be
        // at least 1 with its thresholds loaded.
        int _wintmp = OrganBoxWinNum;
        int _idx = 0;
        for (byte l = 1; l <= MaxBoxLv; l++ )
        {
            if (_wintmp < BoxLvInfo[l])
                break;
            else
                _idx = l;           //取得累積場數
            
        }

        // At or past the top threshold the result is the full size of the last step. Example:
        // total 70 gives 60 - 30 = 30.
        if (_wintmp >= BoxLvInfo[MaxBoxLv])//最大等級，直接給最大，不扣前一級
            _wintmp =  BoxLvInfo[MaxBoxLv] - (MaxBoxLv > 1 ? (int)BoxLvInfo[(byte)(MaxBoxLv - 1)] : 0);                
        else if(_idx >0)
            _wintmp = _wintmp - BoxLvInfo[(byte)_idx];

        return _wintmp;
    }

    /// <summary>
    /// For byLv above 1 the loop adds the step sizes of levels 1 to byLv, giving the threshold of
    /// byLv. Example with {10, 30, 60} and byLv 3: 10 + 20 + 30 = 60.
    /// </summary>
    public int GetAccumMaxOrganChestProgress(byte byLv)
    {
        // Levels above MaxBoxLv are capped, and a level of 0 returns 0.
        if (byLv > MaxBoxLv)
            byLv = MaxBoxLv;
        
        int _wintmp = 0;

        if (byLv > 1)
        {
            for ( int l = 1; l <= byLv; l++)
            {
                _wintmp = _wintmp + GetMaxOrganChestProgress((byte)l);
            }
        }
        else if (byLv == 1)
            _wintmp = BoxLvInfo[(byte)1];

        return _wintmp;
    }

    public int GetMaxOrganChestProgress(byte byLv)
    {
        // Gives the size of one level's step. Example with {10, 30, 60}: level 1 gives 10, level 2
        // gives 20, and level 5 is capped to 3 and gives 30; level 0 gives 0.
        int _wintmp = 0;

        if (byLv >= MaxBoxLv)//最大等級，直接給最大，不扣前一級
            byLv = MaxBoxLv;

        if (byLv > 1)
            _wintmp = BoxLvInfo[byLv] - BoxLvInfo[(byte)(byLv - 1)];    
        else if (byLv == 1)
            _wintmp = BoxLvInfo[(byte)1];
        
        return _wintmp;
    }

    //排序Dictionary
    public void SortMemberDictionary()
    {
        // With no entries the method returns at once and leaves the previous WinNumSortList in
        // place.
        if (MemberOrganBoxWinNum.Count == 0)
            return;

        WinNumSortList.Clear();
        List<KeyValuePair<int, int>> list = new List<KeyValuePair<int, int>>(MemberOrganBoxWinNum);

        for (int i = 0; i < list.Count; i++)
        {
            // Members with chest wins are lifted by one million so they rank ahead of those
            // without, who are ordered by their total wins from PkManager; the tiers hold while
            // those totals stay under one million. Example: A with 3 chest wins, C with 1 and B
            // with 0 and 250 total sort as A, C, B.
            if (list[i].Value > 0)
                list[i] = new KeyValuePair<int, int>(list[i].Key, list[i].Value + 1000000);    //組織寶箱用取得了勝場數調整優先等級
            else
                list[i] = new KeyValuePair<int, int>(list[i].Key, WL.GameManager.PkManager.GetTotalWinNum(list[i].Key));
        }
        
        
        
        list.Sort((KeyValuePair<int, int> s1, KeyValuePair<int, int> s2) => {                
                    // Comparing s2 to s1 sorts from highest to lowest value.
                    return s2.Value.CompareTo(s1.Value);
                });

        for (int i = 0; i < list.Count; i++)
        {
            WinNumSortList.Add(list[i].Key);
        }        
    }

    //取得組織寶箱勝利排列數
    public int GetOrganBoxMemberRank(int iPID)
    {
        // Returns the 1-based position from the last sort, 0 for a member whose entry arrived
        // after that sort, and -1 for a PID with no entry.
        if (MemberOrganBoxWinNum.ContainsKey(iPID))
        {
            int iRank = WinNumSortList.IndexOf(iPID) + 1;
            return iRank;
        }
        else
        {
            return -1;
        }
    }
    //取得組織寶箱勝場數
    public ushort GetOrganBoxMemberWin(int iPID)
    {
        // Counts are stored as int but arrive as ushort, so the cast keeps them whole.
        if (MemberOrganBoxWinNum.ContainsKey(iPID))
        {
            return (ushort)MemberOrganBoxWinNum[iPID];
        }
        else
        {
            return 0;
        }
    }

    //向Server要求領取註明寶箱獎勵
    public void SendGetOrganChest()
    {
        // Checks run in order: the guild total must reach level 1, the player must have chest wins
        // this cycle (otherwise it returns silently), no box may be claimed yet, and the level
        // must be at least 1.
        if (OrganBoxWinNum < BoxLvInfo[1])
        {
            UIHandle.AC_shortMsgForm.showMsg("宝箱需达等级1以上才可领取奖励", 1.0f);
            return;
        }

        if (GetOrganBoxMemberWin(WL.InGamePlayer.ID)==0)
            return;

        if (GetBoxTimes > 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("已领取奖励", 1.0f);
            return;
        }

        if (GetOrganChestLV() < 1)
        {
            UIHandle.AC_shortMsgForm.showMsg("宝箱等级需达1级以上才可领取奖励", 1.0f);
            return;
        }

        WL.GameManager.FConnect.SedMessage((byte)NetMessageState.NJ_GuildOperate, (byte)NetMessage_Game_GuildOperate.GetTeamWarehouseReward, CBaseConnect.IntToChar(WL.InGamePlayer.ID));
    }
    
    //s -> c 寶箱要給的物品反饋
    public void RevGuildChestReward(string strPacket, ref int iPos)
    {
        // A byte count of (item, amount) pairs follows; PumpOneItem runs once per unit. Example:
        // an item with amount 3 gets three calls.
        byte byTotIte = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

        UIHandle.UI_GuildChest.ShowChestLight();

        ushort usItemID;
        byte byiCnt;
        for (int i = 1; i <= byTotIte; i++)
        {
            usItemID = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
            byiCnt = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            for (int j = 1; j <= byiCnt; j++)
            {
                UIHandle.UI_GuildChest.PumpOneItem(usItemID);
            }
        }
    }

    /// <summary>
    /// 浮出光暈使否為新成員
    /// </summary>
    /// <param name="iPID"></param>
    /// <returns></returns>
    public bool IsNewMemberInOrganBox(int iPID)
    {
        // True for members who joined during this chest cycle, as recorded by AddMember and the
        // reload flags.
        return NewMemeber.Contains(iPID);
    }

}
