/*
 * Holds the client state for a quiz activity with four options per question, driven by server
 * packets. RevCommand reads a one-byte type and hands the rest of the packet to a handler, which
 * parses it, updates the shared fields (question text, option arrays, lives, countdown, rank list,
 * end flags) and calls the quiz form when one exists. A new question starts RunCountDown, which
 * re-schedules itself through Invoke with a delay of 1. When the player picks an answer, or a
 * result or activity-over packet arrives, the live question and options move into the Temp fields.
 * RevAnswerAndLife clears the Temp copies after the form has shown them, and SetStartInit resets
 * everything on enter, leave and logout.
 */
using System.Collections.Generic;
using System.Text;
using Game.Connect;
using Game.Type.Role;
using Game.Logic;
using Game.Utility;
using Logic = Game.Logic;

public class CConundrumGameMgr : CBaseManage
{
    public CConundrumGameMgr()
    {
        
    }
    /// <summary>
    /// Invoke, IsInvoking and CancelInvoke look the method up by this string, so it must keep
    /// matching the name of RunCountDown.
    /// </summary>
    private const string C_RunCountDown = "RunCountDown";
    /// <summary>
    /// 每一題題目有4個選項
    /// </summary>
    public const byte QAnswerCount = 4;
    public const byte QNameListCount = 20;

    /// <summary>
    /// SetStartInit restores PlayerLife to this value on every enter, leave or logout.
    /// </summary>
    public const byte QDefLifeCount = 6;

    public string QuestionStr = string.Empty;
    public string TempQuestionStr = string.Empty;

    /// <summary>
    /// Both arrays have QAnswerCount + 1 slots so that options can be indexed 1 to 4. Slot 0 is
    /// only ever set to empty by SetStartInit.
    /// </summary>
    public string[] AnswerList = new string[CConundrumGameMgr.QAnswerCount + 1];
    public string[] TempAnswerList = new string[CConundrumGameMgr.QAnswerCount + 1];
    /// <summary>
    /// The key comes from the question packet and is sent back with the chosen answer in
    /// C_SSendChooseAns.
    /// </summary>
    public ushort AnsKey = 0;

    /// <summary>
    /// Read afresh on each access, so it reflects whichever player WL holds at that moment.
    /// </summary>
    private Cplayer mPlayer { get { return WL.InGamePlayer; } }
    public List<string> QNameList = new List<string>();//名次表

    /// <summary>
    /// 当活动中被淘汰，若已活动参加者都被淘汰，显示是否因连续2题未选择答案而被淘汰?
    /// </summary>
    public bool IsMissEnd = false;
    /// <summary>
    /// Holds the count byte from the last rank packet, including entries whose player was not
    /// found.
    /// </summary>
    public int QListCount = 0;
    public bool IsEnd = false;//活动终结
    public bool IsLastResult = false;

    /// <summary>
    /// 显示客服器传回的解决
    /// </summary>
    public bool IsPlaySound = false;

    public bool IsCanAns = false;
    /// <summary>
    /// Holds a nonzero value only while RevAnswerAndLife is calling ShowAnswerAndLife; it is reset
    /// to 0 right after that call.
    /// </summary>
    public byte SerResult = 0;
    public bool IsGetNewLife = false;

    public byte Ans = 0;//就是客户端选择的答案
    public byte GetAns = 0;//從伺服器得到的答案
    public byte PlayerLife = 6;
    public bool IsLost = false;

    /// <summary>
    /// Set to 6 by each question packet and counted down once per RunCountDown call.
    /// </summary>
    public int miCountDown = 0;

    /// <summary>
    /// 取得選項內容
    /// Idx : 1~4
    /// </summary>
    /// <param name="iIdx"></param>
    /// <returns></returns>
    public string GetAnswer(int iIdx)
    {
        string str = string.Empty;
        // An index such as 0 or 5 returns the empty string. An index from 1 to 4 returns the
        // stored entry, which is still null if neither a reset nor a question has filled it.
        if (iIdx > 0 && iIdx <= 4)
        {
            return AnswerList[iIdx];
        }
        return str;
    }
    /// <summary>
    /// 取得選項內容
    /// Idx : 1~4
    /// </summary>
    /// <param name="iIdx"></param>
    /// <returns></returns>
    public string GetTempAnswer(int iIdx)
    {
        string str = string.Empty;
        if (iIdx > 0 && iIdx <= 4)
        {
            return TempAnswerList[iIdx];
        }
        return str;
    }

    #region 覆載父類方法
    public override void ResetOnLogout()
    {
        //登出則重新初始化
        SetStartInit();
    }
    #endregion

    private void RunCountDown()
    {
        // Starting from 6, each call decrements once and plays the tick sound. The call that takes
        // 1 to 0 does not re-schedule, so one question gives six ticks.
        if (miCountDown > 0)
        {
            miCountDown--;
            if (Logic.UIHandle.ConundrumGameForm != null && Logic.UIHandle.ConundrumGameForm.GetVisible())
            {
                Logic.UIHandle.ConundrumGameForm.SetCountDown();
            }

            WL.PlaySEB("wav0145");

            if (miCountDown > 0)
            {
                // Any pending call is cancelled before scheduling, so only one countdown chain
                // runs.
                if (IsInvoking(C_RunCountDown))
                {
                    CancelInvoke(C_RunCountDown);
                }
                Invoke(C_RunCountDown, 1);
            }
        }
    }

    /// <summary>
    /// 初始進入遊戲或離開遊戲時的init
    /// </summary>
    private void SetStartInit()
    {
        // Leaves IsCanAns, Ans, GetAns, QuestionStr and any pending countdown as they are.
        AnsKey = 0;
        IsLost = false;
        IsEnd = false;
        miCountDown = 0;
        PlayerLife = QDefLifeCount;
        IsPlaySound = false;
        IsLastResult = false;
        IsMissEnd = false;

        QNameList.Clear();
        for (int i = 0; i < AnswerList.Length; i++)
        {
            AnswerList[i] = string.Empty;
        }
        for (int i = 0; i < TempAnswerList.Length; i++)
        {
            TempAnswerList[i] = string.Empty;
        }
    }

    public void RevCommand(string strPacket,ref int iPos, byte Kind)
    {
        //一次性長度的型別
        byte bytType = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

        // iPos has already moved past the type byte, so each handler reads on from there. An
        // unknown type is ignored and the rest of the packet is not read.
        switch (bytType)
        {
            case (byte)ConundrunGameCode.Ans:
                RevQuestion(strPacket, ref iPos);
                break;
            case (byte)ConundrunGameCode.Rank:
                RevRank(strPacket, ref iPos);
                break;
            case (byte)ConundrunGameCode.EnterGame:
                RevEnterGame();
                break;
            case (byte)ConundrunGameCode.LeaveGame:
                RevLeaveGame();
                break;
            case (byte)ConundrunGameCode.AnswerResult:
                RevAnswerAndLife(strPacket, ref iPos);
                break;
            case (byte)ConundrunGameCode.Lost:
                Logic.UIHandle.ChatMsgFormAdd(0, "您已被淘汰罗，若想要继续参加，请再次报名！", 0);
                break;
            case (byte)ConundrunGameCode.GameoverAns:
                RevQuestionOnGameover(strPacket, ref iPos);
                break;
            case (byte)ConundrunGameCode.ErrorMsg:
                RevMsg(strPacket, ref iPos);
                break;
            case (byte)ConundrunGameCode.ActivityOver:
                RevActivityOver();
                break;
            case (byte)ConundrunGameCode.EndRank:
                RevFinallyRank(strPacket, ref iPos);
                break;
            case (byte)ConundrunGameCode.AnswerTimeout:
                // Clearing Ans and reopening answering lets C_SSendChooseAns accept a new pick,
                // provided GetAns is still 0.
                Ans = 0;
                IsCanAns = true;
                Logic.UIHandle.ChatMsgFormAdd(0, "侦测到逾时答题,请重新选取本题答案", 0);
                break;
        }
    }

    private void RevQuestion(string strPacket, ref int iPos)
    {
        // Packet layout: a ushort key, then a length-prefixed question, then four length-prefixed
        // options.
        AnsKey = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, (ushort)0);
        byte bLength = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        byte[] data = CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, bLength);
        QuestionStr = GTransWordsFunc.GetString(data, true);
        TempQuestionStr = string.Empty;
        
        for (int i = 1; i <= CConundrumGameMgr.QAnswerCount; i++)
        {
            bLength = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            data = CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, bLength);
            AnswerList[i] = GTransWordsFunc.GetString(data, true);
            TempAnswerList[i] = string.Empty;
        }
        // These resets let the guards in C_SSendChooseAns pass again for the new question.
        IsCanAns = true;
        SerResult = 0;
        IsGetNewLife = false;
        Ans = 0;
        GetAns = 0;
        miCountDown = 6;
        if (Logic.UIHandle.ConundrumGameForm != null && Logic.UIHandle.ConundrumGameForm.GetVisible())
        {
            Logic.UIHandle.ConundrumGameForm.SetNewQuestion();
        }

        if (IsInvoking(C_RunCountDown))
        {
            CancelInvoke(C_RunCountDown);
        }
        Invoke(C_RunCountDown, 1);

    }

    private void RevRank(string strPacket, ref int iPos)
    {
        // Returns before the count byte is read, so iPos is left where it was.
        if (WL.GameManager == null ||
             WL.GameManager.HumManage == null ||
             mPlayer == null)
        {
            return;
        }
        QNameList.Clear();
        //名次人数
        byte Count = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        // Starts true and is cleared only after the activity has ended and the local player's own
        // name appears in the list. An absent player leaves it true.
        IsMissEnd = true;
        QListCount = (int)Count;

        int iTempID = 0;
        CBasePlayer Target;
        for (int i = 0; i < Count; i++)
        {
            iTempID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
           // Players not found locally are skipped. After any skip, QNameList indexes no longer
           // line up with the loop index i, so the check below compares the found player's name
           // directly.
           Target = WL.GameManager.HumManage.FindPlayer(iTempID);
           if (Target != null)
           {
               QNameList.Add(Target.Name);
           }
           if (IsEnd)
           {
               IsLastResult = true;
               if (IsMissEnd && Target != null && Target.Name == mPlayer.Name)
               {
                   IsMissEnd = false;
               }
           }
        }

        // The form is updated here even when it is not visible.
        if (Logic.UIHandle.ConundrumGameForm != null)
        {
            Logic.UIHandle.ConundrumGameForm.ShowPlayerNameList();
            Logic.UIHandle.ConundrumGameForm.ShowActivityResult();
        }
    }

    private void RevEnterGame()
    {
        SetStartInit();

        if (Logic.UIHandle.ConundrumGameForm != null)
        {
            Logic.UIHandle.ConundrumGameForm.Appear();
        }
    }

    private void RevLeaveGame()
    {
        SetStartInit();

        if (Logic.UIHandle.ConundrumGameForm != null)
        {
            Logic.UIHandle.ConundrumGameForm.DoDisappear();
        }
    }

    private void RevAnswerAndLife(string strPacket,ref int iPos)
    {
        IsPlaySound = true;
        // Three bytes follow in order: the server's answer, the new life count and the result.
        GetAns = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        byte oldLife = PlayerLife;
        PlayerLife = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        SerResult = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        // The question is moved only when nothing holds it yet, for example when the player never
        // picked an answer. After a pick, C_SSendChooseAns has already moved it.
        if (IsEnd == false && string.IsNullOrEmpty(TempQuestionStr))
        {
            TempQuestionStr = QuestionStr;
            QuestionStr = string.Empty;
            for (int i = 1; i <= CConundrumGameMgr.QAnswerCount; i++)
            {
                TempAnswerList[i] = AnswerList[i];
                AnswerList[i] = string.Empty;
            }
        }
        // For example, if the old life count is 3 and the new one is 4, IsGetNewLife becomes true.
        // A drop or an unchanged count sets it false.
        if (oldLife < PlayerLife)
        {
            IsGetNewLife = true;
        }
        else
        {
            IsGetNewLife = false ;
        }

        if (IsEnd == false && Logic.UIHandle.ConundrumGameForm != null)
        {
            Logic.UIHandle.ConundrumGameForm.ShowAnswerAndLife();
        }

        // The form has to read the result and the Temp text during ShowAnswerAndLife, because both
        // are cleared here. Once IsEnd is set, they are cleared without being shown.
        SerResult = 0;
        TempQuestionStr = string.Empty;
        for (int i = 1; i <= CConundrumGameMgr.QAnswerCount; i++)
        {
            TempAnswerList[i] = string.Empty;
        }
    }

    private void RevQuestionOnGameover(string strPacket, ref int iPos)
    {
        // Only the question text is read here, with no options or key. The countdown restarts, but
        // answering is not reopened.
        byte bLength = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        byte[] data = CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, bLength);
        QuestionStr = GTransWordsFunc.GetString(data, true);

        miCountDown = 6;
        if (Logic.UIHandle.ConundrumGameForm != null && Logic.UIHandle.ConundrumGameForm.GetVisible())
        {
            Logic.UIHandle.ConundrumGameForm.SetNewQuestion();
        }

        if (IsInvoking(C_RunCountDown))
        {
            CancelInvoke(C_RunCountDown);
        }
        Invoke(C_RunCountDown, 1);
    }

    private void RevMsg(string strPacket, ref int iPos)
    {
        byte ErrorCode = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        // Error codes other than 1 and 2 produce no message.
        if(ErrorCode == 1)
        {
            UIHandle.AC_shortMsgForm.showMsg("机智问答活动请查看日常活动接口", 1.5f);
        }
        else if (ErrorCode == 2)
        {
            UIHandle.AC_shortMsgForm.showMsg("请至分流一进行机智问答活动", 1.5f);
        }
    }


    private void RevActivityOver()
    {
        // Setting IsEnd stops later result packets from showing answers and lets RevRank set
        // IsLastResult.
        IsEnd = true;
        if (string.IsNullOrEmpty(TempQuestionStr))
        {
            TempQuestionStr = QuestionStr;
            QuestionStr = string.Empty;
            for (int i = 1; i <= CConundrumGameMgr.QAnswerCount; i++)
            {
                TempAnswerList[i] = AnswerList[i];
                AnswerList[i] = string.Empty;
            }
        }
        if (Logic.UIHandle.ConundrumGameForm != null && Logic.UIHandle.ConundrumGameForm.GetVisible())
        {
            Logic.UIHandle.ConundrumGameForm.ShowWaittinMsg2();
        }
    }

    private void RevFinallyRank(string strPacket, ref int iPos)
    {
        if (mPlayer == null)
        {
            return;
        }
        // When mPlayer is null the method returns before this read, leaving iPos unmoved.
        byte Count = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, (byte)0);
        QNameList.Clear();
        Logic.UIHandle.ChatMsgFormAdd(mPlayer.ID, "活动[机智问答]名次排行如下:", 0);
        byte length = 0;
        byte[] data;
        string str = string.Empty;
        for (int i = 1; i <= Count; i++)
        {
            length = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, (byte)0);
            data = CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, length);
            // Each name is decoded twice: the false variant goes to the chat line, and the true
            // variant goes into QNameList. Ranks are printed from 1.
            str = GTransWordsFunc.GetString(data, false);
            QNameList.Add(GTransWordsFunc.GetString(data, true));
            Logic.UIHandle.ChatMsgFormAdd(mPlayer.ID, "第"+i.ToString()+"名: "+str,0);
        }
        if (Logic.UIHandle.ConundrumGameForm != null)
        {
            Logic.UIHandle.ConundrumGameForm.ShowPlayerNameList();
            Logic.UIHandle.ConundrumGameForm.ShowActivityResult();
        }
    }

    public bool C_SSendChooseAns(int iIdx)
    {
        // A pick is refused unless answering is open, no server answer has arrived, no pick has
        // been made yet, and the index is from 1 to 4.
        bool result = false;

        if (IsCanAns == false)
        {
            return result;
        }

        if (GetAns > 0)
        {
            return result;
        }

        if (Ans > 0)
        {
            return result;
        }

        if (iIdx <= 0 || iIdx > 4)
        {
            return result;
        }

        Ans = (byte)iIdx;
        IsCanAns = false;
        // The message is the choose-type byte, then the answer byte, then AnsKey written as a
        // word.
        string Msg = CBaseConnect.ByteToChar((byte)ConundrunGameChooseType.Choose) +
            CBaseConnect.ByteToChar(Ans) +
            CBaseConnect.WordToChar(AnsKey);
        WL.GameManager.FConnect.SedMessage((byte)ActivityGameType.C_EXGAME, (byte)ConundrunGameAnsType.Ans, Msg);

        WL.PlaySEB("Wav0152");
        // Filling TempQuestionStr here stops RevAnswerAndLife from copying the now-empty live
        // fields over it.
        if (IsEnd == false)
        {
            TempQuestionStr = QuestionStr;
            QuestionStr = string.Empty;
            for (int i = 1; i <= CConundrumGameMgr.QAnswerCount; i++)
            {
                TempAnswerList[i] = AnswerList[i];
                AnswerList[i] = string.Empty;
            }
        }
        return true;
    }
}
