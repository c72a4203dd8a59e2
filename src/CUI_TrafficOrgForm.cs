/*
 * Shows the player's traffic organization roster and lets a member leave or the leader remove
 * someone. OnCreateDo looks up the widgets once. OnShowStateChange rebuilds the roster through
 * ShowList each time the form becomes visible, and the exit button runs CheckMessage. ShowList
 * writes slot 1 into the master label and gives each occupied slot from 2 to 20 a row cloned from
 * the Member template, kept in dic_MemberInfo and reused on later calls. A row click stores a crew
 * index in m_bySelectCrew, which CheckMessage reads and then clears, so the leader must pick again
 * before each removal.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Type.Role;
using Game.Connect;
using static Game.Logic.UIHandle;
using Game.Utility;

public class CUI_TrafficOrgForm : CBaseForm
{
    /// <summary>
    /// Rows found under Grid_Info; member rows are cloned from gObj_Member, while slot 1 only
    /// updates the label inside the Master row.
    /// </summary>
    private GameObject gObj_Master;
    private GameObject gObj_Member;

    private Transform tf_BG;
    private Transform tf_Close;
    private Transform tf_Exit;
    private Transform tf_List;
    private Transform tf_GridInfo;
    private Transform tf_Master;
    private Transform tf_Member;

    private UIScrollView m_ScrollPanel;
    private UIGrid m_Grid_MemberList;
    private UILabel uiLabel_MasterName;
    private UILabel uiLabel_MemberName;
    private UIButton Btn_Close;
    private UIButton Btn_Exit;

    /// <summary>
    /// Working values overwritten during each ShowList and CheckMessage call.
    /// </summary>
    private CBasePlayer cCrewInfo;
    private int m_iCrewID;
    private EventDelegate eventDelegate_SelectCrew;

    /// <summary>
    /// Maps a slot number from 2 to 20 to its cloned member row; slot 1 never gets an entry because
    /// it uses the master label.
    /// </summary>
    private Dictionary<int, GameObject> dic_MemberInfo = new Dictionary<int, GameObject>();

    private GameObject gObjTemp;
    private Transform tfTemp;
    private UILabel uiLabel_Temp;

    private UIButton m_Btn_SelectCrew;
    /// <summary>
    /// Crew index picked by clicking a row; 0 means nothing is picked.
    /// </summary>
    private byte m_bySelectCrew;

    public CTrafficOrgManager TraOrgMgr
    {
        get
        {
            // Stays null until both the game manager and its organization manager exist, then the
            // first found instance is kept for later calls.
            if (m_cTrafficOrgManager == null && WL.GameManager != null && WL.GameManager.TrafficOrgManager != null)
            {
                m_cTrafficOrgManager = WL.GameManager.TrafficOrgManager;
            }
            return m_cTrafficOrgManager;
        }
    }
    private CTrafficOrgManager m_cTrafficOrgManager;

    public Cplayer Player
    {
        get
        {
            if (m_cPlayer == null)
            {
                m_cPlayer = WL.InGamePlayer;
            }

            return m_cPlayer;
        }
    }
    private Cplayer m_cPlayer;

	public override string MyObjName
	{
        get
        {
            return "Form_TrafficOrg";
        }
	}

	public override void OnCreateDo()
	{
		// Without the shown object there is no hierarchy to search, so every widget field stays
		// null.
		if (m_oShow == null)
		{
			return;
		}

        GameObject gObj_Background = g_Func.FindObjChild(FShowObj, "background");
        if (gObj_Background != null)
        {
            tf_BG = gObj_Background.transform;

            tf_Close = tf_BG.FindChild("Btn_Close");
            if (tf_Close != null)
            {
                Btn_Close = tf_Close.GetComponent<UIButton>();
                // EventDelegate binds by method name, so DoClose and CheckMessage must keep these
                // exact names.
                Btn_Close.onClick.Add(new EventDelegate(this, "DoClose"));
            }

            tf_Exit = tf_BG.FindChild("Btn_Exit");
            if (tf_Exit != null)
            {
                Btn_Exit = tf_Exit.GetComponent<UIButton>();
                Btn_Exit.onClick.Add(new EventDelegate(this, "CheckMessage"));
            }

            tf_List = tf_BG.FindChild("List");
            if (tf_List != null)
            {
                m_ScrollPanel = tf_List.GetComponent<UIScrollView>();

                tf_GridInfo = tf_List.FindChild("Grid_Info");
                if (tf_GridInfo != null)
                {
                    m_Grid_MemberList = tf_GridInfo.GetComponent<UIGrid>();

                    tf_Master = tf_GridInfo.FindChild("Master");
                    if (tf_Master != null)
                    {
                        gObj_Master = tf_Master.gameObject;
                        // Takes the first UILabel found in the row, the row's own object included,
                        // as the name label.
                        uiLabel_MasterName = tf_Master.GetComponentInChildren<UILabel>();
                    }
                    tf_Member = tf_GridInfo.FindChild("Member");
                    if (tf_Member != null)
                    {
                        gObj_Member = tf_Member.gameObject;
                        uiLabel_MemberName = tf_Member.GetComponentInChildren<UILabel>();
                    }
                }
            }
        }
	}

	public override void OnShowStateChange()
	{
		// The roster is rebuilt each time the form becomes visible, so it reflects any membership
		// change since it was last shown.
		if (m_oShow != null && Visible)
        {
            ShowList();
        }
	}

	void Start ()
	{

	}
	
	void Update ()
	{

	}

    public void ShowList()
    {
        // An index or serial of 0 means the player has no organization, and a serial mismatch
        // means the stored entry belongs to another organization; in these cases the rows are left
        // as they were.
        if (Player.byTraOrgIdx == 0)
        {
            return;
        }

        if (Player.OrgSerial == 0)
        {
            return;
        }

        if (TraOrgMgr.TraOrgInfo[Player.byTraOrgIdx].iOrgSerial != Player.OrgSerial)
        {
            return;
        }

        // Slots 1 to 20 inclusive index CrewInfo directly, so CrewInfo needs at least 21 entries;
        // slot 1 is the leader.
        for (int i = 1; i <= 20; i++)
        {
            // Cleared each pass so the null check further down can tell whether a cached row was
            // found for this slot.
            gObjTemp = null;
            m_iCrewID = TraOrgMgr.TraOrgInfo[Player.byTraOrgIdx].CrewInfo[i].iCrewID;
            // Crew ID 0 marks an empty slot; its cached row is hidden but kept in the map for
            // reuse.
            if (m_iCrewID == 0)
            {
                ///// 如果沒有人存在於該隊 ////
                if (dic_MemberInfo.ContainsKey(i))
                {
                    dic_MemberInfo.TryGetValue(i, out gObjTemp);
                    g_Func.SetGOActive(gObjTemp, false);
                }
                continue;
            }
            // The local player is used directly, and anyone else is looked up; a member who cannot
            // be found is hidden just like an empty slot.
            if (m_iCrewID == Player.ID)
            {
                cCrewInfo = Player;
            }
            else
            {
                cCrewInfo = WL.GameManager.HumManage.FindPlayer(m_iCrewID);
            }
            if (cCrewInfo == null)
            {
                ///// 找不到該隊員的資訊 ////
                if (dic_MemberInfo.ContainsKey(i))
                {
                    dic_MemberInfo.TryGetValue(i, out gObjTemp);
                    g_Func.SetGOActive(gObjTemp, false);
                }
                continue;
            }

            // Slot 1 only rewrites the master label; the Master row itself is never hidden or
            // cloned.
            if (i == 1)
            {
                ///// 如果是隊長 //////
                uiLabel_MasterName.text = cCrewInfo.Name;
            }
            else
            {
                ///// 非隊長的隊員 ////
                if (dic_MemberInfo.ContainsKey(i))
                {
                    dic_MemberInfo.TryGetValue(i, out gObjTemp);

                    // A cached row is renamed and reactivated in place; its click handler was set
                    // when it was cloned and is not rebound here.
                    if (gObjTemp != null)
                    {
                        tfTemp = gObjTemp.transform.FindChild("Label_MemberName");
                        if (tfTemp != null)
                        {
                            uiLabel_Temp = tfTemp.GetComponent<UILabel>();
                        }
                        if (uiLabel_Temp != null)
                        {
                            uiLabel_Temp.text = cCrewInfo.Name;
                        }
                        g_Func.SetGOActive(gObjTemp, true);
                    }
                }

                // Reached when no row is cached for this slot or the cached entry is null; the
                // clone is parented beside the template so the grid lays it out with the others.
                if (gObjTemp == null)
                {
                    //// 沒有人存在 , 重新複製新的人 ////
                    gObjTemp = NGUITools.AddChild(gObj_Member.transform.parent.gameObject, gObj_Member);
                    if (gObjTemp != null)
                    {
                        tfTemp = gObjTemp.transform.FindChild("Label_MemberName");
                        if (tfTemp != null)
                        {
                            uiLabel_Temp = tfTemp.GetComponent<UILabel>();
                        }
                        g_Func.SetGOActive(gObjTemp, true);
                    }
                    if (uiLabel_Temp != null)
                    {
                        uiLabel_Temp.text = cCrewInfo.Name;
                    }

                    m_Btn_SelectCrew = gObjTemp.GetComponent<UIButton>();
                    if (m_Btn_SelectCrew != null)
                    {
                        // With UseTraOrg set, a click passes the crew entry's byIdx to SelectCrew;
                        // otherwise the row gets no handler and, if the slot is the player's own,
                        // its slot number is stored at once.
                        if (WL.InGamePlayer.UseTraOrg)
                        {
                            eventDelegate_SelectCrew = new EventDelegate(this, "SelectCrew");
                            eventDelegate_SelectCrew.parameters[0].value = TraOrgMgr.TraOrgInfo[Player.byTraOrgIdx].CrewInfo[i].byIdx;
                            // Clearing first leaves exactly one click handler on the new row.
                            m_Btn_SelectCrew.onClick.Clear();
                            m_Btn_SelectCrew.onClick.Add(eventDelegate_SelectCrew);
                        }
                        else if(m_iCrewID == Player.ID)
                        {
                            SelectCrew((byte)i);
                        }
                    }

                    // Overwrites a null entry left for this slot, otherwise adds a new one.
                    if (dic_MemberInfo.ContainsKey(i))
                    {
                        dic_MemberInfo[i] = gObjTemp;
                    }
                    else
                    {
                        dic_MemberInfo.Add(i, gObjTemp);
                    }
                }
            }
        }

        // Runs after every slot has been shown or hidden, so the scroll view and grid lay out the
        // final set of rows.
        ResetPos();
    }

    private void ResetPos()
    {
        if (m_ScrollPanel != null)
        {
            m_ScrollPanel.ResetPosition();
        }
        if (m_Grid_MemberList != null)
        {
            m_Grid_MemberList.Reposition();
            m_Grid_MemberList.enabled = true;
        }
    }

    private void SelectCrew(byte byIdx)
    {
        m_bySelectCrew = byIdx;
    }

    private void CheckMessage()
    {
        // Same organization checks as ShowList; any mismatch makes the exit button do nothing.
        if (Player.byTraOrgIdx == 0)
        {
            return;
        }
        
        if (TraOrgMgr.TraOrgInfo[Player.byTraOrgIdx].iOrgSerial != Player.OrgSerial)
        {
            return;
        }

        // A player who is not the leader leaves at once, with no prompt and no selection needed.
        if (TraOrgMgr.TraOrgInfo[Player.byTraOrgIdx].iMasterID != Player.ID)
        {
            SendLeaveTraOrg();
            return;
        }

        // The leader must have selected a slot from 2 to 20 before anyone can be removed.
        if (m_bySelectCrew <= 1 || m_bySelectCrew > 20)
        {
            return;
        }

        // Example: the leader picked 5, so CrewInfo[5].iCrewID is the target; if that is the
        // leader's own ID or the player cannot be found, nothing is shown or sent.
        m_iCrewID = TraOrgMgr.TraOrgInfo[Player.byTraOrgIdx].CrewInfo[m_bySelectCrew].iCrewID;
        if (m_iCrewID == Player.ID)
        {
            return;
        }

        cCrewInfo = WL.GameManager.HumManage.FindPlayer(m_iCrewID);
        if (cCrewInfo == null)
        {
            return;
        }

        string strMessage = string.Format("是否让{0:S}离开",cCrewInfo.Name);
        // The callback uses the member ID taken when the prompt opens.
        int iSelectedCrewID = m_iCrewID;
        System.Action actionOK = () =>
            {
                SendLetMemLeaveTraOrg(iSelectedCrewID);
            };
        // The confirm prompt shows the member's name; only the OK action sends the removal
        // request, and the other choice does nothing.
        Se_TalkMsgFormPlus.showMsg(actionOK, g_Func.DoNothing(), strMessage, true);

        // The selection is cleared as soon as the prompt opens, whatever the answer, so another
        // removal needs a new pick.
        m_bySelectCrew = 0;
    }

    private void SendLeaveTraOrg()
    {
        // The leave request carries no payload; the message type alone identifies it.
        WL.GameManager.FConnect.SedMessage((byte)NetMessageType.TEAM, (byte)TeamMessageType.LETMELEAVE, string.Empty);
    }
    private void SendLetMemLeaveTraOrg(int iCrewID)
    {
        // The member ID is turned into the string payload by IntToChar before sending.
        string byTemp = CBaseConnect.IntToChar(iCrewID);

        WL.GameManager.FConnect.SedMessage((byte)NetMessageType.TEAM, (byte)TeamMessageType.BELETMEMLEAVE, byTemp);
    }

    private void DoClose()
    {
        this.Disappear();
    }
    public void OnLogoutDo()
    {
        // Only the slot-to-row map is emptied; the next ShowList clones new rows for every
        // occupied slot from 2 to 20.
        dic_MemberInfo.Clear();
    }
}
