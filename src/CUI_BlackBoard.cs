/*
 * Drives a five-slot message board form in which each slot holds an author name, a saved time and
 * a short note. LinkAllObjs wires the buttons and builds slots 2 to 5 by cloning slot 1. Each
 * slot's input, click trigger and delete button call back with that slot's number. Only one slot
 * can be edited at a time, tracked by m_iEditing. Confirm and delete send requests through the
 * game connection, while RevMsgs fills Info from a packet and ShowInfos redraws the slots from
 * Info. Index 0 of both arrays is never a slot and means "none" in m_iEditing and m_iSelecting.
 */
using UnityEngine;
using System;
using Game.Utility;
using Game.Type;
using Game.Connect;
using static Game.Logic.UIHandle;
public class CUI_BlackBoard : CBaseForm
{
    /// <summary>
    /// Local y of slot 1; each later slot sits C_InfoPosGap lower, so slot 3 lands at 123.6 - 62 *
    /// 2 = -0.4 and slot 5 at -124.4.
    /// </summary>
    private const float C_FirstInfoYPos = 123.6f;
    private const float C_InfoPosGap = 62.0f;
    /// <summary>
    /// Upper bound on note length as measured by GBig5Fun.GetLength while typing, and also the
    /// largest word length RevMsgs accepts from a packet.
    /// </summary>
    private const int C_MaxWordsChsr = 20;
    /// <summary>
    /// Together with C_TIME_UNIT this turns SaveTime, a day count with the time of day as its
    /// fraction, into DateTime ticks: the day offset named here is added, and the sum is multiplied
    /// by the tick count of one day (10,000,000 ticks per second times 86,400 seconds).
    /// </summary>
    private const double C_DAYS_BETWEEN_00010101_AND_18991230 = 693593;
    private const double C_TIME_UNIT = 864000000000;
    private GameObject Form_BlackBoard;
    private GameObject Go_Active;
    private Transform Tf_MessageContent;
    private UIButton Btn_Close;
    private UIButton Btn_Cancel;
    private UIButton Btn_Confirm;
    /// <summary>
    /// Slot being edited, 1 to 5, or 0 when none; most handlers refuse to act on another slot while
    /// this is non-zero.
    /// </summary>
    private int m_iEditing = 0;
    private int m_iSelecting = 0;
    /// <summary>
    /// Last input text that passed the length check; OnChangeWordsDo puts it back when an edit runs
    /// past the limit. It is shared by all slots, cleared on Appear and refilled when editing
    /// starts.
    /// </summary>
    private string str_SafeZone = string.Empty;
    /// <summary>
    /// Both arrays are indexed by slot number 1 to 5; element 0 is never wired or shown.
    /// </summary>
    private rBlackBoardGameObjs[] BoardObjs = new rBlackBoardGameObjs[6];
    private rSaveBlackBoard[] Info = new rSaveBlackBoard[6];
    /// <summary>
    /// Setting a slot from 1 to 5 paints it blue through SetLabObjColor, and setting 0 paints the
    /// previously selected slot back to black. Other values are stored without recoloring, and
    /// assigning the current value does nothing.
    /// </summary>
    private int Selecting
    {
        get
        {
            return m_iSelecting;
        }
        set
        {
            if (m_iSelecting != value)
            {
                if (value == 0)
                {
                    SetLabObjColor(m_iSelecting, 0);
                }
                else if (value > 0 && value <= 5)
                {
                    SetLabObjColor(value, value);
                }
                m_iSelecting = value;
            }
        }
    }
    public override string MyObjName
    {
        get
        {
            return "Form_LeaveAMessage";
        }
    }
    // Use this for initialization
    public override void OnCreateDo()
    {
        LinkAllObjs();
    }

    public override void OnShowStateChange()
    {
        ShowInfos();
    }

    /// <summary>
    /// Cancels any edit in progress before hiding, so an unsaved new slot is cleared and an
    /// existing note gets its stored text back.
    /// </summary>
    public override void Disappear()
    {
        if (m_oShow != null)
        {
            OnCancelDo();
            base.Disappear();
        }
    }

    public override void Appear()
    {
        base.Appear();

        // Clears the length-check fallback so text from an earlier showing cannot be restored into
        // a slot.
        str_SafeZone = string.Empty;
        if (m_oShow != null)
        {

        }
    }
    /// <summary>
    /// Runs from OnCreateDo. NGUI resolves these buttons' handlers by the method name strings, so
    /// renaming Disappear, OnCancelDo or OnComfirmDo breaks those bindings.
    /// </summary>
    private void LinkAllObjs()
    {
        if (FShowObj == null)
        {
            return;
        }
        Form_BlackBoard = FShowObj;
        Transform tf_Find = Form_BlackBoard.transform.Find("Btn_Close");
        if (tf_Find != null)
        {
            Btn_Close = tf_Find.GetComponent<UIButton>();
            if (Btn_Close != null)
            {
                Btn_Close.onClick.Add(new EventDelegate(this, "Disappear"));
            }
        }
        tf_Find = Form_BlackBoard.transform.Find("Btn_Cancel");
        if (tf_Find != null)
        {
            Btn_Cancel = tf_Find.GetComponent<UIButton>();
            if (Btn_Cancel != null)
            {
                Btn_Cancel.onClick.Add(new EventDelegate(this, "OnCancelDo"));
            }
        }
        tf_Find = Form_BlackBoard.transform.Find("Btn_Confirm");
        if (tf_Find != null)
        {
            Btn_Confirm = tf_Find.GetComponent<UIButton>();
            if (Btn_Confirm != null)
            {
                Btn_Confirm.onClick.Add(new EventDelegate(this, "OnComfirmDo"));
            }
        }
        tf_Find = Form_BlackBoard.transform.Find("MessageContent");
        if (tf_Find != null)
        {
            Tf_MessageContent = tf_Find;
            tf_Find = Tf_MessageContent.Find("MessageLattice1");
            if (tf_Find != null)
            {
                GameObject Go_NewObj = null;
                // The template object becomes slot 1, and its y is the reference for the clones
                // below it.
                tf_Find.localPosition = new Vector3(tf_Find.localPosition.x, C_FirstInfoYPos, tf_Find.localPosition.z);
                for (int i = 1; i <= 5; i++)
                {
                    if (i == 1)
                    {
                        BoardObjs[i] = DoLinkOneBoardObj(BoardObjs[i], tf_Find.gameObject, i);
                    }
                    else if (i >= 2)
                    {
                        // Each clone is copied from the already wired slot 1 object, then wired
                        // again with its own slot number and moved down by C_InfoPosGap per slot.
                        Go_NewObj = NGUITools.AddChild(Tf_MessageContent.gameObject, tf_Find.gameObject);
                        BoardObjs[i] = DoLinkOneBoardObj(BoardObjs[i], Go_NewObj, i);
                        Go_NewObj.transform.localPosition = new Vector3(tf_Find.localPosition.x, C_FirstInfoYPos - C_InfoPosGap * (i - 1), tf_Find.localPosition.z);
                    }
                }
            }
        }
    }

    /// <summary>
    /// rBlackBoardGameObjs is a struct, so this fills the caller's copy and returns it, and the
    /// caller must store the result back into BoardObjs. Children that are not found leave the
    /// matching fields null.
    /// </summary>
    private rBlackBoardGameObjs DoLinkOneBoardObj(rBlackBoardGameObjs rSettingObjs, GameObject go, int iNum)
    {
        Transform tf_Find = null;
        UIEventTrigger Trigger_Tag = null;
        rSettingObjs.Input_Content = go.transform.GetComponent<UIInput>();
        if (rSettingObjs.Input_Content != null)
        {
            int jjj = iNum;
            // EventDelegate.Set replaces the list's delegates rather than appending, so each input
            // ends up calling back with only its own slot number.
            EventDelegate.Set(rSettingObjs.Input_Content.onChange, () =>
            {
                OnChangeWordsDo(jjj);
            });

            EventDelegate.Set(rSettingObjs.Input_Content.onSubmit, () =>
            {
                OnTagSubmitName(jjj);
            });
        }
        Trigger_Tag = go.transform.GetComponent<UIEventTrigger>();
        if (Trigger_Tag != null)
        {
            Trigger_Tag.onClick.Clear();
            int iii = iNum;
            EventDelegate.Set(Trigger_Tag.onClick, () =>
            {
                OnTagStartChangeName(iii);
            });
        }
        tf_Find = go.transform.Find("MessageLatticeSpr");
        if (tf_Find != null)
        {
            rSettingObjs.Tf_MessageLatticeSpr = tf_Find.GetComponent<Transform>();
        }
        if (rSettingObjs.Tf_MessageLatticeSpr != null)
        {
            tf_Find = rSettingObjs.Tf_MessageLatticeSpr.Find("Label_Date");
            if (tf_Find != null)
            {
                rSettingObjs.Lab_Date = tf_Find.GetComponent<UILabel>();
            }
            tf_Find = rSettingObjs.Tf_MessageLatticeSpr.Find("Label_Time");
            if (tf_Find != null)
            {
                rSettingObjs.Lab_Time = tf_Find.GetComponent<UILabel>();
            }
            tf_Find = rSettingObjs.Tf_MessageLatticeSpr.Find("Label_Nametitle");
            if (tf_Find != null)
            {
                rSettingObjs.Lab_NameTitle = tf_Find.GetComponent<UILabel>();
            }
            tf_Find = rSettingObjs.Tf_MessageLatticeSpr.Find("Label_Name");
            if (tf_Find != null)
            {
                rSettingObjs.Lab_Name = tf_Find.GetComponent<UILabel>();
            }
            tf_Find = rSettingObjs.Tf_MessageLatticeSpr.Find("Label_contenttitle");
            if (tf_Find != null)
            {
                rSettingObjs.Lab_Contenttitle = tf_Find.GetComponent<UILabel>();
            }
            tf_Find = rSettingObjs.Tf_MessageLatticeSpr.Find("Messagewhitebackground");
            if (tf_Find != null)
            {
                rSettingObjs.Tf_IsEditingBg = tf_Find.GetComponent<Transform>();
                // The white editing background starts hidden; SelectingOne shows it and OnCancelDo
                // or ResetOneInfos hide it again.
                g_Func.SetGOActive(rSettingObjs.Tf_IsEditingBg,false);
            }
            tf_Find = rSettingObjs.Tf_MessageLatticeSpr.Find("Btn_Delete");
            if (tf_Find != null)
            {
                rSettingObjs.Btn_Delete = tf_Find.GetComponent<UIButton>();
                if (rSettingObjs.Btn_Delete != null)
                {
                    int ii = iNum;
                    EventDelegate.Set(rSettingObjs.Btn_Delete.onClick, () =>
                    {
                        UseBtnDeleteOne(ii);
                    });
                }
            }
        }
        return rSettingObjs;
    }

    /// <summary>
    /// Runs on every text change. If the new text exceeds C_MaxWordsChsr by GBig5Fun's measure, the
    /// input reverts to the last accepted text; otherwise the new text becomes the fallback. With a
    /// limit of 20, typing a 21st unit restores the 20-unit text.
    /// </summary>
    private void OnChangeWordsDo(int iNum)
    {
        if (GBig5Fun.Instance.GetLength(BoardObjs[iNum].Input_Content.value) > C_MaxWordsChsr)
        {
            BoardObjs[iNum].Input_Content.value = str_SafeZone;
        }
        else
        {
            str_SafeZone = BoardObjs[iNum].Input_Content.value;
        }
    }

    private void OnTagSubmitName(int iNum)
    {
        CheckValid(iNum);
    }

    /// <summary>
    /// Trims the input in place. It then returns false when the text equals the placeholder, which
    /// SetTimeInfos sets to the stored note. It also returns false when the text fails
    /// gGameRuleFunc.IsValidStr3; in that case the input is reset to the placeholder and a message
    /// is shown. A missing input also yields false.
    /// </summary>
    private bool CheckValid(int iNum)
    {
        if (BoardObjs[iNum].Input_Content != null)
        {
            BoardObjs[iNum].Input_Content.value = BoardObjs[iNum].Input_Content.value.Trim();
            if (BoardObjs[iNum].Input_Content.value == BoardObjs[iNum].Input_Content.defaultText)
            {
                return false;
            }
            if (!gGameRuleFunc.IsValidStr3(BoardObjs[iNum].Input_Content.value))
            {
                BoardObjs[iNum].Input_Content.value = BoardObjs[iNum].Input_Content.defaultText;
                AC_shortMsgForm.showMsg("请勿使用不合法的字眼", 2.0f);
                return false;
            }
            else
            {
                return true;
            }
        }
        else
        {
            return false;
        }
    }

    private void OnTagStartChangeName(int iNum)
    {
        SelectingOne(iNum);
    }

    /// <summary>
    /// Starts editing slot iNum. It refuses and drops focus from the input while another slot is
    /// being edited, or when the slot holds a note by a different player name.
    /// </summary>
    private void SelectingOne(int iNum)
    {
        if (m_oShow == null)
        {
            return;
        }
        int _iOrder = iNum;
        if (m_iEditing != 0 && iNum != m_iEditing)
        {
            AC_shortMsgForm.showMsg("目前尚有留言在编辑中", 1);
            BoardObjs[iNum].Input_Content.RemoveFocus();
            return;
        }
        // An empty SaveName means the slot has no note; a note by another name cannot be edited
        // here, even by the board owner, who can only delete it.
        if (Info[_iOrder].SaveName != string.Empty && Info[_iOrder].SaveName != WL.InGamePlayer.Name)
        {
            AC_shortMsgForm.showMsg("你并不是原留言者", 1);
            BoardObjs[iNum].Input_Content.RemoveFocus();
            return;
        }
        if (_iOrder != m_iEditing)
        {
            g_Func.SetGOActive(Btn_Cancel, false);
            g_Func.SetGOActive(Btn_Confirm, false);
        }
        else
        {
            g_Func.SetGOActive(Btn_Cancel, true);
            g_Func.SetGOActive(Btn_Confirm, true);
        }
        if (Info[_iOrder].SaveName != string.Empty && Info[_iOrder].SaveName != WL.InGamePlayer.Name)
        {
            if(CUtensilManage.Instance.OwnerId == WL.InGamePlayer.ID)
            {
                BoardObjs[iNum].Input_Content.RemoveFocus();
                return;
            }        
        }
        // On success the slot is selected and marked as edited, the current text becomes the
        // length fallback, and the slot's labels and editing background are shown.
        Selecting = _iOrder;
        g_Func.SetGOActive(Btn_Cancel, true);
        g_Func.SetGOActive(Btn_Confirm, true);
        m_iEditing = _iOrder;
        str_SafeZone = BoardObjs[m_iEditing].Input_Content.value;
        g_Func.SetGOActive(BoardObjs[m_iEditing].Tf_IsEditingBg, true);
        SetInfoObjsActive(m_iEditing, true);
        // Builds for example "UpdateObj3Time" for slot 3. InvokeRepeating finds the method by this
        // name and runs it after 0.5 s and then each second, until OnCancelDo calls CancelInvoke.
        string name = "UpdateObj" + _iOrder + "Time";
        InvokeRepeating(name, 0.5f, 1.0f);
    }

    /// <summary>
    /// Clears slot iNum locally. A slot with an author requires the local player to be that author
    /// or the board owner, and sends the owner id and slot byte through SedMessage(72, 3) before
    /// clearing. An empty slot is cleared without sending anything. Afterwards no slot is edited or
    /// selected, and confirm and cancel are hidden.
    /// </summary>
    private void DeleteOne(int iNum)
    {
        if(!string.IsNullOrEmpty(Info[iNum].SaveName))
        {
            if(Info[iNum].SaveName != WL.InGamePlayer.Name && CUtensilManage.Instance.OwnerId != WL.InGamePlayer.ID)
            {
                AC_shortMsgForm.showMsg("你并不是原留言者", 1);
                return;
            }

            WL.GameManager.FConnect.SedMessage(72, 3, CBaseConnect.IntToChar(CUtensilManage.Instance.OwnerId) + CBaseConnect.ByteToChar((byte)iNum));
        }
         
        ResetOneInfos(iNum);
        m_iEditing = 0;
        Selecting = 0;
        SetInfoObjsActive(iNum, false);
        g_Func.SetGOActive(Btn_Cancel, false);
        g_Func.SetGOActive(Btn_Confirm, false);
    }

    /// <summary>
    /// Delete button handler; refused while any slot, this one included, is being edited.
    /// </summary>
    private void UseBtnDeleteOne(int iNum)
    {
        if (m_iEditing != 0)
        {
            AC_shortMsgForm.showMsg("目前尚有留言在编辑中", 1);
            return;
        }
        DeleteOne(iNum);

    }

    /// <summary>
    /// Ends the current edit and does nothing when no slot is edited. A slot without an author is
    /// cleared through DeleteOne, which sends nothing for it. A slot with a note gets its stored
    /// name, time and text back from Info.
    /// </summary>
    private void OnCancelDo()
    {
        if (m_iEditing != 0)
        {
            
            g_Func.SetGOActive(BoardObjs[m_iEditing].Tf_IsEditingBg, false);
            if (Info[m_iEditing].SaveName == string.Empty)
            {
                DeleteOne(m_iEditing);
            }
            else
            {
                SetTimeInfos(m_iEditing);
            }
            m_iEditing = 0;
            Selecting = 0;
            g_Func.SetGOActive(Btn_Cancel, false);
            g_Func.SetGOActive(Btn_Confirm, false);
            // CancelInvoke with no arguments stops every pending Invoke on this component, which
            // here is the slot's repeating time update.
            if (IsInvoking())
            {
                CancelInvoke();
            }
        }
    }

    /// <summary>
    /// Sends the edited text only when it differs from the stored SaveWord; empty or invalid text
    /// cancels the edit instead. Every path with an active edit ends in OnCancelDo, so Info is not
    /// changed here and the slot shows its stored values until RevMsgs refills Info.
    /// </summary>
    private void OnComfirmDo()
    {
        if (m_iEditing != 0)
        {
            if (BoardObjs[m_iEditing].Input_Content.value != Info[m_iEditing].SaveWord)
            {
                if (BoardObjs[m_iEditing].Input_Content.value == string.Empty)
                {
                    AC_shortMsgForm.showMsg("请输入留言内容",1);
                    OnCancelDo();
                    return;
                }
                if (!CheckValid(m_iEditing))
                {
                    OnCancelDo();
                    return;
                }
                // The converted text is appended after the owner id and the slot byte.
                string word = GTransWordsFunc.ToLocalStr(BoardObjs[m_iEditing].Input_Content.value, false);
                WL.GameManager.FConnect.SedMessage(72, 2, CBaseConnect.IntToChar(CUtensilManage.Instance.OwnerId) + CBaseConnect.ByteToChar((byte)m_iEditing) + word);
            }
            OnCancelDo();
        }
    }

    /// <summary>
    /// Clears only the stored note and the editing background; labels and input text keep their
    /// content until redrawn.
    /// </summary>
    private void ResetOneInfos(int i)
    {
        Info[i].SaveName = string.Empty;
        Info[i].SaveWord = string.Empty;
        Info[i].SaveTime = 0;
        g_Func.SetGOActive(BoardObjs[i].Tf_IsEditingBg, false);
    }

    /// <summary>
    /// Parses a packet from iPos and then redraws. Kind 1 carries the whole board: all five slots
    /// are cleared, then records are read until the packet ends. Kind 2 carries one status byte,
    /// where 1 shows the occupied-slot message. Other kinds only redraw.
    /// </summary>
    public void RevMsgs(byte byKind, string strPacket, ref int iPos)
    {
        byte order = 0;
        int iLength = 0;
        switch (byKind)
        {
            case 1:
                for (int i = 1; i <= 5; i++)
                {
                    ResetOneInfos(i);
                }
                while (iPos < strPacket.Length)
                {
                    // Each record is a slot byte, an int name length, the name bytes, a double
                    // time, an int word length and the word bytes. A zero slot byte is skipped on
                    // its own, and the next byte is read as a new slot.
                    order = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
                    if (order == 0)
                    {
                        continue;
                    }
                    // Records for slots 6 and above are still read so iPos moves past them, but
                    // their values are dropped.
                    bool bInRange = order < Info.Length;
                    iLength = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
                    // Names are read only for lengths 1 to 14 and words only for lengths 1 to
                    // C_MaxWordsChsr; for other lengths no bytes are consumed, and the field keeps
                    // its cleared value.
                    if (iLength >= 1 && iLength <= 14)
                    {
                        string strName = GTransWordsFunc.GetString(CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, iLength) as byte[], false);
                        if (bInRange)
                        {
                            Info[order].SaveName = strName;
                        }
                    }
                    double dTime = CBaseConnect.PacketReadOne<double>(strPacket, ref iPos);
                    if (bInRange)
                    {
                        Info[order].SaveTime = dTime;
                    }
                    iLength = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
                    if (iLength >= 1 && iLength <= C_MaxWordsChsr)
                    {
                        string strWord = GTransWordsFunc.GetString(CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, iLength) as byte[], false);
                        if (bInRange)
                        {
                            Info[order].SaveWord = strWord;
                        }
                    }
                }
                break;
            case 2:
                order = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
                if (order == 1)
                {
                    AC_shortMsgForm.showMsg("此格已有留言了", 1);
                }
                break;
            default:
                break;
        }
        OnShowStateChange();
    }

    /// <summary>
    /// Shows or hides the five labels of slot i. Hiding also empties the input and its placeholder,
    /// so a cleared slot shows no earlier note.
    /// </summary>
    private void SetInfoObjsActive(int i, bool bSet)
    {
        g_Func.SetGOActive(BoardObjs[i].Lab_Date, bSet);
        g_Func.SetGOActive(BoardObjs[i].Lab_Time, bSet);
        g_Func.SetGOActive(BoardObjs[i].Lab_NameTitle, bSet);
        g_Func.SetGOActive(BoardObjs[i].Lab_Name, bSet);
        g_Func.SetGOActive(BoardObjs[i].Lab_Contenttitle, bSet);
        if (!bSet)
        {
            BoardObjs[i].Input_Content.value = string.Empty;
            BoardObjs[i].Input_Content.defaultText = string.Empty;
        }
    }

    /// <summary>
    /// Rebuilds every slot from Info, but keeps the text of the slot being edited. The delete
    /// button is shown only to the note's author or to the board owner.
    /// </summary>
    private void ShowInfos()
    {
        if (m_oShow == null)
        {
            return;
        }
        // Selection is reset only when no edit is running, so the slot being edited stays blue
        // across redraws.
        if (m_iEditing == 0)
        {
            Selecting = 0;
        }
        for (int i = 1; i < Info.Length; i++)
        {
            if (Info[i].SaveName == string.Empty)
            {
                // An empty slot keeps its labels when it is the one being edited, since a new note
                // is being written there.
                if (i != m_iEditing)
                {
                    SetInfoObjsActive(i, false);
                }
                g_Func.SetGOActive(BoardObjs[i].Btn_Delete, false);
            }
            else
            {
                SetInfoObjsActive(i, true);
                if (!string.IsNullOrEmpty(Info[i].SaveName) &&  WL.InGamePlayer != null)
                {
                    // If a refresh shows the edited slot authored by another player, the edit is
                    // cancelled and the slot then shows the received values.
                    if (i == m_iEditing && Info[i].SaveName != WL.InGamePlayer.Name)
                    {
                        OnCancelDo();
                    }
                    if (Info[i].SaveName == WL.InGamePlayer.Name || CUtensilManage.Instance.OwnerId == WL.InGamePlayer.ID)
                    {
                        g_Func.SetGOActive(BoardObjs[i].Btn_Delete, true);
                    }
                    else
                    {
                        g_Func.SetGOActive(BoardObjs[i].Btn_Delete, false);
                    }
                }
                if (i != m_iEditing)
                {
                    SetTimeInfos(i);
                }
            }
        }
    }

    /// <summary>
    /// Copies slot i's stored name, time and text into its widgets, with the text also set as the
    /// placeholder. Adding the day offset and multiplying by ticks per day gives DateTime ticks, so
    /// a fraction of .25 shows 06 : 00 : 00 and .5 shows 12 : 00 : 00. A SaveTime below minus the
    /// offset gives negative ticks, which the DateTime constructor rejects with an exception.
    /// </summary>
    private void SetTimeInfos(int i)
    {
        DateTime tmp = new DateTime((long)((Info[i].SaveTime + C_DAYS_BETWEEN_00010101_AND_18991230) * C_TIME_UNIT));
        if (BoardObjs[i].Lab_Date != null)
        {
            BoardObjs[i].Lab_Date.text = string.Format("{0}/{1:D2}/{2:D2}", tmp.Year, tmp.Month, tmp.Day);
        }
        if (BoardObjs[i].Lab_Time != null)
        {
            BoardObjs[i].Lab_Time.text = string.Format("{0:D2} : {1:D2} : {2:D2}", tmp.Hour, tmp.Minute, tmp.Second);
        }
        if (BoardObjs[i].Lab_Name != null)
        {
            BoardObjs[i].Lab_Name.text = Info[i].SaveName;
        }
        if (BoardObjs[i].Input_Content != null)
        {
            BoardObjs[i].Input_Content.value = Info[i].SaveWord;
            BoardObjs[i].Input_Content.defaultText = Info[i].SaveWord;
        }
    }

    /// <summary>
    /// Colors slot idx black when iTo is 0 and blue when iTo is positive; a negative iTo leaves the
    /// colors as they are. Slot 0 and slots missing any of the six widgets are skipped.
    /// </summary>
    private void SetLabObjColor(int idx, int iTo)
    {
        if (idx == 0)
        {
            return;
        }
        if (BoardObjs[idx].Input_Content == null || BoardObjs[idx].Lab_Contenttitle == null || BoardObjs[idx].Lab_Date == null
           || BoardObjs[idx].Lab_Name == null || BoardObjs[idx].Lab_NameTitle == null || BoardObjs[idx].Lab_Time == null)
        {
            return;
        }
        if (iTo == 0)
        {
            BoardObjs[idx].Input_Content.activeTextColor = Color.black;
            BoardObjs[idx].Input_Content.defaultColor = Color.black;
            BoardObjs[idx].Lab_Contenttitle.color = Color.black;
            BoardObjs[idx].Lab_Date.color = Color.black;
            BoardObjs[idx].Lab_Name.color = Color.black;
            BoardObjs[idx].Lab_NameTitle.color = Color.black;
            BoardObjs[idx].Lab_Time.color = Color.black;
        }
        else if (iTo > 0)
        {
            BoardObjs[idx].Input_Content.activeTextColor = Color.blue;
            BoardObjs[idx].Input_Content.defaultColor = Color.blue;
            BoardObjs[idx].Lab_Contenttitle.color = Color.blue;
            BoardObjs[idx].Lab_Date.color = Color.blue;
            BoardObjs[idx].Lab_Name.color = Color.blue;
            BoardObjs[idx].Lab_NameTitle.color = Color.blue;
            BoardObjs[idx].Lab_Time.color = Color.blue;
        }
    }

    /// <summary>
    /// One parameterless wrapper per slot, because InvokeRepeating calls methods by name and cannot
    /// pass the slot number.
    /// </summary>
    private void UpdateObj1Time() 
    {
        UpdateSelectedObjTime(1);
    }

    private void UpdateObj2Time()
    {
        UpdateSelectedObjTime(2);
    }

    private void UpdateObj3Time()
    {
        UpdateSelectedObjTime(3);
    }

    private void UpdateObj4Time()
    {
        UpdateSelectedObjTime(4);
    }

    private void UpdateObj5Time()
    {
        UpdateSelectedObjTime(5);
    }

    /// <summary>
    /// Shows the current local clock and the local player's name in slot iNum while it is edited;
    /// OnCancelDo restores the stored values through SetTimeInfos.
    /// </summary>
    private void UpdateSelectedObjTime(int iNum)
    {
        BoardObjs[iNum].Lab_Date.text = string.Format("{0}/{1:D2}/{2:D2}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
        BoardObjs[iNum].Lab_Time.text = string.Format("{0:D2} : {1:D2} : {2:D2}", DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
        BoardObjs[iNum].Lab_Name.text = WL.InGamePlayer.Name;
    }

    /// <summary>
    /// Widgets of one slot. As a struct it is copied on assignment, so fields must be set through
    /// BoardObjs[i] or by storing a returned copy.
    /// </summary>
    private struct rBlackBoardGameObjs
    {
        public Transform Tf_MessageLatticeSpr;
        public UILabel Lab_Date;
        public UILabel Lab_Time;
        public UILabel Lab_NameTitle;
        public UILabel Lab_Name;
        public UILabel Lab_Contenttitle;
        public UIInput Input_Content;
        public Transform Tf_IsEditingBg;
        public UIButton Btn_Delete;
    }
}
