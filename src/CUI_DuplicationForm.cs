/*
 * Drives one shared window whose tab strip switches between five pages: info on the joined
 * dungeon, its members, browsing and creating dungeons, an activity list and a cooperative fight
 * page. OnCreateDo gives the same shown object to two companion forms and binds named child
 * objects to fields. Each time the window becomes visible, the tabs are reset and a starting tab
 * is picked. That tab's toggle event runs DoChoosePage, which calls one open method and the other
 * pages' close methods. Pages read their data from the dungeon manager, and user actions become
 * GSActivities messages, many only after player-state checks or a confirmation dialog. Repeating
 * rows are pooled: the first row reuses a template object from the layout, later rows are clones
 * of it, and surplus rows are hidden rather than destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Game;
using Game.Data;
using Game.Connect;
using Game.Logic;
using Game.Type;

/// <summary>
/// The open methods for the info, member, choose, activity and cooperative pages each return
/// without drawing unless m_EPage already names their page. A call to one of the public open
/// methods while another tab is current therefore has no visible effect.
/// </summary>
public class CUI_DuplicationForm : CBaseForm
{
    #region
    /// <summary>
    /// Child object names passed to GetChildComponent. A name only has to be unique under the
    /// parent it is searched from, so strings such as Btn_X_Close, Grid and Label_Dunname appear
    /// more than once.
    /// </summary>
    private const string C_BaseObj = "Base";
    private const string C_Btn_X_Close = "Btn_X_Close";
    private const string C_Label_Dunprompt = "Label_Dunprompt";
    private const string C_Label_Dunprompt_Label_Level = "Label_Level";
    //-------------------------------------
    private const string C_Page_Button = "List_Button";
    private const string C_Page_Button_Btn_Duninfo = "Btn_Duninfo";
    private const string C_Page_Button_Btn_Dunmember = "Btn_Dunmember";
    private const string C_Page_Button_Btn_Selectdun = "Btn_Selectdun";
    private const string C_Page_Button_Btn_Activity = "Btn_Activity";
    private const string C_Page_Button_Btn_TeamFight = "Btn_TeamFight";
    private const string C_TeamFight = "TeamFight";
    //-------------------------------------
    private const string C_Btn_TransTo = "Btn_TransTo";
    private const string C_List = "List";
    private const string C_Pn_Explain = "Pn_Explain";
    private const string C_Title = "Title";
    private const string C_background_Label_Day = "background/Label_Day";
    private const string C_background_Label_noactivity = "background/Label_noactivity";
    private const string C_background_background = "background/background";
    //-------------------------------------
    private const string C_Selectdun = "Selectdun";
    private const string C_Btn_Createdun = "Btn_Createdun";
    private const string C_Grid_DunList = "Grid_DunList";
    private const string C_Whitebackground = "Whitebackground";
    private const string C_Whitebackground_Label_Dunname = "Label_Dunname";
    private const string C_Whitebackground_Label_DunMember = "Label_DunMember";
    private const string C_Whitebackground_Label_Dunmessage = "Label_Dunmessage";
    private const string C_Whitebackground_Label_DunLevel = "Label_DunLevel";
    private const string C_Whitebackground_Btn_AddDun = "Btn_AddDun";
    private const string C_Smallbackground = "Smallbackground";
    private const string C_Smallbackground_Btn_arrow_Right = "Btn_arrow_Right";
    private const string C_Smallbackground_Btn_arrow_Left = "Btn_arrow_Left";
    private const string C_Smallbackground_Label = "Label";
    private const string C_Smallbackground_Btn_arrow_First = "Btn_arrow_First";
    private const string C_Smallbackground_Btn_arrow_last = "Btn_arrow_last";
    //-------------------------------------
    private const string C_Createdunpage = "Createdunpage";
    private const string C_Createdunpage_Btn_X_Close = "Btn_X_Close";
    private const string C_ScrollView_DunList = "ScrollView_DunList";
    private const string C_ScrollView_DunList_Grid = "Grid";
    private const string C_ScrollView_DunList_OneDuplicationObj = "OneDuplicationObj";
    private const string C_ScrollView_DunList_Label_dunname = "Label_dunname";
    private const string C_Duncontent = "Duncontent";
    private const string C_Duncontent_Label_name = "Label_name";
    private const string C_Duncontent_Label_people = "Label_people";
    private const string C_Duncontent_Label_leve = "Label_leve";
    private const string C_Duncontent_Label_guild = "Label_guild";
    private const string C_Duncontent_Label_timed = "Label_timed";
    private const string C_Duncontent_Label_descriptiond = "Label_descriptiond";
    private const string C_Duncontent_InputMsg = "InputMsg";
    private const string C_Createdunpage_Btn_create = "Btn_create";
    //-------------------------------------
    private const string C_Duninformation = "Duninformation";
    private const string C_Duninformation_Label_Dunname = "Label_Dunname";
    private const string C_Duninformation_Label_People = "Label_People";
    private const string C_Duninformation_Label_Level = "Label_Level";
    private const string C_Duninformation_Label_Guild = "Label_Guild";
    private const string C_Duninformation_Label_Time = "Label_Time";
    private const string C_Duninformation_Label_condition_Notstart = "Label_condition_Notstart";
    private const string C_Duninformation_ScrollView_EnemyList = "ScrollView_EnemyList";
    private const string C_Duninformation_Grid = "Grid";
    private const string C_Duninformation_OneEnemyObj = "OneEnemyObj";
    private const string C_condition_Beattitle = "Label_condition_Beattitle";
    private const string C_condition_BeatNPCname = "Label_condition_BeatNPCname";
    private const string C_condition_Check_Defeat = "Check_Defeat";
    private const string C_Duninformation_Label_Description = "Label_Description";
    private const string C_Duninformation_Btn_Leavedun = "Btn_Leavedun";
    private const string C_Duninformation_Btn_EnterDup = "Btn_EnterDup";
    //-------------------------------------
    private const string C_Dunjoininfo = "Dunjoininfo";
    private const string C_Dunjoininfo_Btn_X_Close = "Btn_X_Close";
    private const string C_Label_Informationcontent_up = "Label_Informationcontent_up";
    private const string C_Label_Informationcontent_up_Label_Dunname = "Label_Dunname";
    private const string C_Label_Informationcontent_up_Label_People = "Label_People";
    private const string C_Label_Informationcontent_up_Label_Level = "Label_Level";
    private const string C_Label_Informationcontent_up_Label_Guild = "Label_Guild";
    private const string C_Label_Informationcontent_up_Label_Time = "Label_Time";
    private const string C_Label_Informationcontent_up_Label_condition = "Label_condition";
    private const string C_Label_Informationcontent_up_Label_Description = "Label_Description";
    private const string C_Label_Informationcontent_down = "Label_Informationcontent_down";
    private const string C_Label_Informationcontent_down_ScrollView_PlayerList = "ScrollView_PlayerList";
    private const string C_Label_Informationcontent_down_Grid = "Grid";
    private const string C_Label_Informationcontent_down_Grid_OnePlayerObj = "OnePlayerObj";
    private const string C_Dunjoininfo_Label_Playername = "Label_Playername";
    private const string C_Dunjoininfo_Btn_AddDun = "Btn_AddDun";
    //-------------------------------------
    private const string C_Dunpeople = "Dunpeople";
    private const string C_Dunpeople_Btn_Leavedun = "Btn_Leavedun";
    private const string C_Dunpeople_ScrollView = "ScrollView_PlayerList";
    private const string C_Dunpeople_Grid = "Grid";
    private const string C_Dunpeople_Parent_PlayerInfo = "Parent_PlayerInfo";
    private const string C_Dunpeople_Icon_Player = "Icon_Player";
    private const string C_Dunpeople_Label_Playername = "Label_Playername";
    private const string C_Dunpeople_Label_LV = "Label_LV";
    private const string C_Dunpeople_Element = "Element";
    private const string C_Dunpeople_Job = "Job";
    private const string C_Dunpeople_Btn_Expulsion = "Btn_Expulsion";
    #endregion
    /***************此处为页面上物件与程式变数、物件关联；上方为页面上结构命名，此方法为关联后操作用之变数命名***************/
    #region
    //-----------------------------------主框体
    private GameObject m_BaseObj = null;
    private UIButton m_Btn_X_Close = null;
    private Transform m_Label_Dunprompt = null;
    //.........................................
    private UILabel m_Label_Dunprompt_Label_Level = null;
    //-------------------------------------
    private UIGrid m_Page_Button = null;
    /// <summary>
    /// Tab toggles, all put into one NGUI toggle group by Link_PageObj. Turning one on turns the
    /// previous one off, and each toggle calls DoChoosePage with its own page number.
    /// </summary>
    private UIToggle m_Page_Button_Btn_Duninfo = null;
    private UIToggle m_Page_Button_Btn_Dunmember = null;
    private UIToggle m_Page_Button_Btn_Selectdun = null;
    private UIToggle m_Page_Button_Btn_Activity = null;
    private UIToggle m_Page_Button_Btn_TeamFight = null;
    private Transform m_TeamFight = null;
    //-------------------------------------
    private Transform m_Btn_TransTo = null;
    private Transform m_List = null;
    private Transform m_Pn_Explain = null;
    private Transform m_Title = null;
    private Transform m_background_Label_Day = null;
    private Transform m_background_Label_noactivity = null;
    private Transform m_background_background = null;
    //------------------------------------
    private Transform m_Selectdun = null;
    private UIGrid m_Grid_DunList = null;
    private Transform m_Whitebackground = null;
    /// <summary>
    /// Bound to the Btn_Createdun child; pressing it opens the create page through
    /// DoOpenCreatedunForm.
    /// </summary>
    private UIButton m_Btn_OpenCreatedunForm = null;
    private Transform m_Smallbackground = null;
    private UIButton m_Smallbackground_Btn_arrow_Right = null;
    private UIButton m_Smallbackground_Btn_arrow_Left = null;
    private UILabel m_Smallbackground_Label = null;
    private UIButton m_Smallbackground_Btn_arrow_First = null;
    private UIButton m_Smallbackground_Btn_arrow_last = null;
    //------------------------------------
    private Transform m_Createdunpage = null;
    private UIButton m_Createdunpage_Btn_X_Close = null;
    private Transform m_ScrollView_DunList = null;
    private UIGrid m_ScrollView_DunList_Grid = null;
    /// <summary>
    /// Template row of the create page's dungeon list. It becomes the first pooled row itself, and
    /// later rows are cloned from it.
    /// </summary>
    private Transform m_ScrollView_DunList_OneDuplicationObj = null;
    //.........................................
    private Transform m_Duncontent = null;
    private UILabel m_Duncontent_Label_name = null;
    private UILabel m_Duncontent_Label_people = null;
    private UILabel m_Duncontent_Label_leve = null;
    private UILabel m_Duncontent_Label_guild = null;
    private UILabel m_Duncontent_Label_timed = null;
    private UILabel m_Duncontent_Label_descriptiond = null;
    private UIInput m_Duncontent_InputMsg = null;
    private UIButton m_Createdunpage_Btn_create = null;
    //------------------------------------
    private Transform m_Duninformation = null;
    private UILabel m_Duninformation_Label_Dunname = null;
    private UILabel m_Duninformation_Label_People = null;
    private UILabel m_Duninformation_Label_Level = null;
    private UILabel m_Duninformation_Label_Guild = null;
    private UILabel m_Duninformation_Label_Time = null;
    private UILabel m_Duninformation_Label_condition_Notstart = null;
    private Transform m_Duninformation_ScrollView_EnemyList = null;
    private UIGrid m_Duninformation_Grid = null;
    /// <summary>
    /// Template goal row; DoOpenDuninformationForm uses it as the first enemy row and clones it for
    /// the rest.
    /// </summary>
    private Transform m_Duninformation_OneEnemyObj = null;
    //........................................
    private UILabel m_Duninformation_Label_Description = null;
    private UIButton m_Duninformation_Btn_Leavedun = null;
    private UIButton m_Duninformation_Btn_EnterDup = null;
    //------------------------------------
    private Transform m_Dunjoininfo = null;
    private UIButton m_Dunjoininfo_Btn_X_Close = null;
    //.........................................    
    private Transform m_Label_Informationcontent_up = null;
    private UILabel m_Label_Informationcontent_up_Label_Dunname = null;
    private UILabel m_Label_Informationcontent_up_Label_People = null;
    private UILabel m_Label_Informationcontent_up_Label_Level = null;
    private UILabel m_Label_Informationcontent_up_Label_Guild = null;
    private UILabel m_Label_Informationcontent_up_Label_Time = null;
    private UILabel m_Label_Informationcontent_up_Label_condition = null;
    private UILabel m_Label_Informationcontent_up_Label_Description = null;

    private Transform m_Label_Informationcontent_down = null;
    private Transform m_Label_Informationcontent_down_ScrollView_PlayerList = null;
    private UIGrid m_Label_Informationcontent_down_Grid = null;
    /// <summary>
    /// Template name row of the join panel, used as the first entry of mCurrentMemberInfo and
    /// cloned for the others.
    /// </summary>
    private Transform m_Label_Informationcontent_down_Grid_OnePlayerObj = null;

    private UIButton m_Dunjoininfo_Btn_AddDun = null;
    //------------------------------------
    private Transform m_Dunpeople = null;
    private UIButton m_Dunpeople_Btn_Leavedun = null;  
    private Transform m_Dunpeople_ScrollView = null;
    private UIGrid m_Dunpeople_Grid = null;
    /// <summary>
    /// Template member row of the member page, used as the first pooled row and cloned for further
    /// members.
    /// </summary>
    private Transform m_Dunpeople_Parent_PlayerInfo = null;

    #endregion
    //-----------------------
    private COneCreatedDuplication[] DuplicationList = new COneCreatedDuplication[4];
    /// <summary>
    /// Pool of player-name rows for the join panel. SetDunjoininfo grows it, and only
    /// DestroyObjOnChangeScene empties it.
    /// </summary>
    private List<CCurrentMemberInfo> mCurrentMemberInfo = new List<CCurrentMemberInfo>();
    /// <summary>
    /// Pool of selectable dungeon rows on the create page, grown by DoOpenCreatedunForm up to
    /// DuplicationManager.dmCnt.
    /// </summary>
    private List<COneCanCreateDuplication> mCanCreateDuplicationList = new List<COneCanCreateDuplication>();
    /// <summary>
    /// Pool of member rows on the member page, grown to the member ID count. Each row's kick button
    /// holds a reference to its own entry.
    /// </summary>
    private List<COneDunMemberInfo> mOneDunMemberInfoList = new List<COneDunMemberInfo>();
    /// <summary>
    /// Pool of enemy-goal rows on the info page. The first DoOpenDuninformationForm call fills it
    /// to twelve entries.
    /// </summary>
    private List<CDupEnemyInfo> mDupEnemyInfoList = new List<CDupEnemyInfo>();
    
    /// <summary>
    /// The selected tab. Only DoChoosePage writes it, plus OnAppearDo when no tabs are in use; the
    /// open methods read it as a gate.
    /// </summary>
    private E_Page m_EPage = E_Page.Activity;
    /// <summary>
    /// 1-based slot of the created-dungeon row whose join button was last pressed; 0 means none.
    /// SetDunjoininfo draws only while this is positive, and DoCloseDunjoininfoForm sets it back to
    /// 0.
    /// </summary>
    private int m_iAddDunIdx = 0;
    /// <summary>
    /// Page numbers of the created-dungeon list. The arrow handlers change m_iCurrentPage before
    /// requesting a page, and SetCurrentCreateDunList replaces both values with the manager's
    /// byNowPage and byTotalPage.
    /// </summary>
    private int m_iCurrentPage = 1;
    private int m_iTotalPage = 1;
    /// <summary>
    /// The chosen create-page entry as an OwnDmScene index plus one, taken after the sort mapping.
    /// 0 means nothing is chosen, and DoCreatedun then refuses to send.
    /// </summary>
    private int m_iSelectCreateDunIdx = 0;
    /// <summary>
    /// Member ID picked by DoExpulsion and read later by DoKickConfirm once the dialog is
    /// confirmed, so the two must run in that order.
    /// </summary>
    private int m_iKickID = 0;

    /// <summary>
    /// Values start at 1 and travel as int through the tab toggle delegates before DoChoosePage
    /// casts them back: Info 1, Member 2, Choose 3, Activity 4, CooperateFight 5.
    /// </summary>
    public enum E_Page
    {
        Info = 1,
        Member,
        Choose,
        Activity,
        CooperateFight,
    }

    /// <summary>
    /// Widgets of one created-dungeon slot on the choose page; the four instances live in
    /// DuplicationList.
    /// </summary>
    public class COneCreatedDuplication
    {
        public Transform Whitebackground = null;
        public UILabel Whitebackground_Label_Dunname = null;
        public UILabel Whitebackground_Label_DunMember = null;
        public UILabel Whitebackground_Label_Dunmessage = null;
        public UILabel Whitebackground_Label_DunLevel = null;
        public UIButton Whitebackground_Btn_AddDun = null;
    }

    /// <summary>
    /// One selectable row on the create page. Toggle is the row's own UIToggle, and its first
    /// onChange delegate carries the OwnDmScene index plus one.
    /// </summary>
    public class COneCanCreateDuplication
    {
        public Transform OneDuplicationObj = null;
        public UILabel Label_dunname = null;
        public UIToggle Toggle = null;
    }

    /// <summary>
    /// One name row in the join panel's player list.
    /// </summary>
    public class CCurrentMemberInfo
    {
        public Transform OnePlayerObj = null;
        public UILabel Label_Playername = null;
    }

    /// <summary>
    /// One member row on the member page. iAryIdx is the row's 1-based position in DupMemberIDList;
    /// it is rewritten each time the row is shown, stays 0 until then, and tells DoExpulsion whom
    /// to remove.
    /// </summary>
    public class COneDunMemberInfo
    {
        public int iAryIdx = 0;
        public Transform m_Dunpeople_Parent_PlayerInfo = null;
        public UISprite m_Dunpeople_Icon_Player = null;
        public UILabel m_Dunpeople_Label_Playername = null;
        public UILabel m_Dunpeople_Label_LV = null;
        public UISprite m_Dunpeople_Element = null;
        public UISprite m_Dunpeople_Job = null;
        public UIButton m_Dunpeople_Btn_Expulsion = null;
    }

    /// <summary>
    /// One enemy goal row on the info page: the NPC label, plus a check mark shown once the kill
    /// count reaches the required count.
    /// </summary>
    public class CDupEnemyInfo
    {
        public Transform m_OneEnemyObj = null;
        public UILabel m_condition_BeatNPCname = null;
        public UISprite m_condition_Check_Defeat = null;
    }

    public override string MyObjName
    {
        get
        {
            return "Form_Activity";
        }
    }

    /// <summary>
    /// Looked up on every access rather than cached, and null when WL.GameManager is null, which is
    /// why most methods below return early on a null manager.
    /// </summary>
    public CDuplicationManager DuplicationManager
    {
        get
        {
            if (WL.GameManager != null)
            {
                return WL.GameManager.DuplicationManager;
            }

            return null;
        }
    }

    /// <summary>
    /// Drops the widget references held by pooled rows and empties the pools. The four choose-page
    /// slot objects stay in DuplicationList but lose their widgets. The next time a pooled page
    /// opens, its pool is empty, so it starts again from its template object.
    /// </summary>
    public void DestroyObjOnChangeScene()
    {
        for (int i = 0; i < DuplicationList.Length; i++)
        {
            if (DuplicationList[i] == null)
            {
                continue;
            }
            DuplicationList[i].Whitebackground = null;
            DuplicationList[i].Whitebackground_Btn_AddDun = null;
            DuplicationList[i].Whitebackground_Label_DunLevel = null;
            DuplicationList[i].Whitebackground_Label_DunMember = null;
            DuplicationList[i].Whitebackground_Label_Dunmessage = null;
            DuplicationList[i].Whitebackground_Label_Dunname = null;
        }
        //-------------------------------
        for (int i = 0; i < mCurrentMemberInfo.Count; i++)
        {
            if (mCurrentMemberInfo[i] == null)
            {
                continue;
            }
            mCurrentMemberInfo[i].Label_Playername = null;
            mCurrentMemberInfo[i].OnePlayerObj = null;
        }
        mCurrentMemberInfo.Clear();
        //-------------------------------
        for (int i = 0; i < mCanCreateDuplicationList.Count; i++)
        {
            if (mCanCreateDuplicationList[i] == null)
            {
                continue;
            }
            mCanCreateDuplicationList[i].Label_dunname = null;
            mCanCreateDuplicationList[i].OneDuplicationObj = null;
            mCanCreateDuplicationList[i].Toggle = null;
        }
        mCanCreateDuplicationList.Clear();
        //-------------------------------
        for (int i = 0; i < mOneDunMemberInfoList.Count; i++)
        {
            if (mOneDunMemberInfoList[i] == null)
            {
                continue;
            }
            mOneDunMemberInfoList[i].m_Dunpeople_Btn_Expulsion = null;
            mOneDunMemberInfoList[i].m_Dunpeople_Element = null;
            mOneDunMemberInfoList[i].m_Dunpeople_Icon_Player = null;
            mOneDunMemberInfoList[i].m_Dunpeople_Job = null;
            mOneDunMemberInfoList[i].m_Dunpeople_Label_LV = null;
            mOneDunMemberInfoList[i].m_Dunpeople_Label_Playername = null;
            mOneDunMemberInfoList[i].m_Dunpeople_Parent_PlayerInfo = null;
        }
        mOneDunMemberInfoList.Clear();

        for (int i = 0; i < mDupEnemyInfoList.Count; i++)
        {
            if (mDupEnemyInfoList[i] == null)
            {
                continue;
            }
            mDupEnemyInfoList[i].m_condition_BeatNPCname = null;
            mDupEnemyInfoList[i].m_condition_Check_Defeat = null;
            mDupEnemyInfoList[i].m_OneEnemyObj = null;            
        }
        mDupEnemyInfoList.Clear();
    }

    //-------------------------------
    public override void OnCreateDo()
    {
        // Runs once the shown object exists. The companion activity and cooperative forms are
        // pointed at the same object and run their own OnCreateDo first; then this form binds its
        // own children under Base.
        if (FShowObj == null)
        {
            return;
        }

        //--------------
        if(Game.Logic.UIHandle.UI_ActivityForm)
        {
            // SetShowOb hands the companion activity form the same shown object before its
            // creation step runs.
            Game.Logic.UIHandle.UI_ActivityForm.SetShowOb(FShowObj);
            Game.Logic.UIHandle.UI_ActivityForm.OnCreateDo();
        }

        //---------------
        if(WL.GameManager.UseCooperatePage && Game.Logic.UIHandle.CooperateFightForm)
        {
            // The cooperative form takes part only when the cooperative page is switched on.
            Game.Logic.UIHandle.CooperateFightForm.SetShowOb(FShowObj);
            Game.Logic.UIHandle.CooperateFightForm.OnCreateDo();
        }

        //-----------------
        Transform baseObj = Game.Utility.g_Func.GetChildComponent<Transform>(FShowObj, C_BaseObj);
        if (baseObj)
        {
            m_BaseObj = baseObj.gameObject;
        }
        // The corner close button runs DoDisappear, which also hides the two companion forms.
        m_Btn_X_Close = Game.Utility.g_Func.UIBtnAddClickMethod(m_BaseObj, C_Btn_X_Close, this, "DoDisappear");
        m_Label_Dunprompt = Game.Utility.g_Func.GetChildComponent<Transform>(m_BaseObj, C_Label_Dunprompt);
        if (m_Label_Dunprompt)
        {
            m_Label_Dunprompt_Label_Level = Game.Utility.g_Func.GetChildComponent<UILabel>(m_Label_Dunprompt.gameObject, C_Label_Dunprompt_Label_Level);
        }
        Link_PageObj();
        if(WL.GameManager.UseCooperatePage)
        {
            Link_CooperateFightPageObj();
        }
        // Link_ActivityPageObj ends by hiding the activity widgets, so no activity list shows
        // until a tab selects that page.
        Link_ActivityPageObj();
        // The dungeon pages are bound only when the dungeon form is switched on. Otherwise their
        // fields stay null and their open methods return at the null checks.
        if (WL.GameManager.UseDuplicationForm)
        {
            Link_ChooseDunPageObj();
            Link_CreateDun();
            Link_DuninformationObj();
            Link_DuninformationObj2();
            Link_DunMemberObj();
        }
    }

    /// <summary>
    /// Finds the five tab toggles and wires each to DoChoosePage with its own page number. Only
    /// Selectdun starts switched on.
    /// </summary>
    private void Link_PageObj()
    {
        m_Page_Button = Game.Utility.g_Func.GetChildComponent<UIGrid>(m_BaseObj, C_Page_Button);
        if (m_Page_Button)
        {
            Game.Utility.g_Func.SetGOActive(m_Page_Button, true);
            //--------------
            m_Page_Button_Btn_Duninfo = Game.Utility.g_Func.GetChildComponent<UIToggle>(m_Page_Button.gameObject, C_Page_Button_Btn_Duninfo);
            if(m_Page_Button_Btn_Duninfo)
            {
                // Handlers are cleared first so that binding again does not stack delegates. The
                // EventDelegate names its target method, and its parameters are filled by
                // position: first the toggle itself, then the page number that DoChoosePage reads
                // back as int.
                m_Page_Button_Btn_Duninfo.onChange.Clear();
                EventDelegate ed = new EventDelegate(this, "DoChoosePage");
                ed.parameters[0].value = m_Page_Button_Btn_Duninfo;
                ed.parameters[1].value = (int)E_Page.Info;
                m_Page_Button_Btn_Duninfo.onChange.Add(ed);
                m_Page_Button_Btn_Duninfo.value = false;
                // The shared group number makes the tabs mutually exclusive. When a tab is
                // switched off because another was chosen, its change also reaches DoChoosePage,
                // which ignores it because the value is false.
                m_Page_Button_Btn_Duninfo.group = Game.Const.gFormConst.C_PageObj_GroupNo;
            }
            m_Page_Button_Btn_Dunmember = Game.Utility.g_Func.GetChildComponent<UIToggle>(m_Page_Button.gameObject, C_Page_Button_Btn_Dunmember);
            if (m_Page_Button_Btn_Dunmember)
            {
                m_Page_Button_Btn_Dunmember.onChange.Clear();
                EventDelegate ed = new EventDelegate(this, "DoChoosePage");
                ed.parameters[0].value = m_Page_Button_Btn_Dunmember;
                ed.parameters[1].value = (int)E_Page.Member;
                m_Page_Button_Btn_Dunmember.onChange.Add(ed);
                m_Page_Button_Btn_Dunmember.value = false;
                m_Page_Button_Btn_Dunmember.group = Game.Const.gFormConst.C_PageObj_GroupNo;
            }
            m_Page_Button_Btn_Selectdun = Game.Utility.g_Func.GetChildComponent<UIToggle>(m_Page_Button.gameObject, C_Page_Button_Btn_Selectdun);
            if(m_Page_Button_Btn_Selectdun)
            {
                m_Page_Button_Btn_Selectdun.onChange.Clear();
                EventDelegate ed = new EventDelegate(this, "DoChoosePage");
                ed.parameters[0].value = m_Page_Button_Btn_Selectdun;
                ed.parameters[1].value = (int)E_Page.Choose;
                m_Page_Button_Btn_Selectdun.onChange.Add(ed);
                m_Page_Button_Btn_Selectdun.value = true;
                m_Page_Button_Btn_Selectdun.group = Game.Const.gFormConst.C_PageObj_GroupNo;
            }
            m_Page_Button_Btn_Activity = Game.Utility.g_Func.GetChildComponent<UIToggle>(m_Page_Button.gameObject, C_Page_Button_Btn_Activity);
            if(m_Page_Button_Btn_Activity)
            {
                m_Page_Button_Btn_Activity.onChange.Clear();
                EventDelegate ed = new EventDelegate(this, "DoChoosePage");
                ed.parameters[0].value = m_Page_Button_Btn_Activity;
                ed.parameters[1].value = (int)E_Page.Activity;
                m_Page_Button_Btn_Activity.onChange.Add(ed);
                m_Page_Button_Btn_Activity.value = false;
                m_Page_Button_Btn_Activity.group = Game.Const.gFormConst.C_PageObj_GroupNo;
            }
            m_Page_Button_Btn_TeamFight = Game.Utility.g_Func.GetChildComponent<UIToggle>(m_Page_Button.gameObject, C_Page_Button_Btn_TeamFight);
            if(m_Page_Button_Btn_TeamFight)
            {
                m_Page_Button_Btn_TeamFight.onChange.Clear();
                EventDelegate ed = new EventDelegate(this, "DoChoosePage");
                ed.parameters[0].value = m_Page_Button_Btn_TeamFight;
                ed.parameters[1].value = (int)E_Page.CooperateFight;
                m_Page_Button_Btn_TeamFight.onChange.Add(ed);
                m_Page_Button_Btn_TeamFight.value = false;
                m_Page_Button_Btn_TeamFight.group = Game.Const.gFormConst.C_PageObj_GroupNo;
            }
        }
    }

    /// <summary>
    /// Only the team fight container is bound, since SetCooperateFightPageObjActive shows or hides
    /// it as a whole.
    /// </summary>
    private void Link_CooperateFightPageObj()
    {
        m_TeamFight = Game.Utility.g_Func.GetChildComponent<Transform>(m_BaseObj, C_TeamFight);
    }

    /// <summary>
    /// Binds the activity-page widgets that SetActivityPageObjActive switches together, then hides
    /// them at once.
    /// </summary>
    private void Link_ActivityPageObj()
    {
        m_Btn_TransTo = Game.Utility.g_Func.GetChildComponent<Transform>(m_BaseObj, C_Btn_TransTo);
        m_List = Game.Utility.g_Func.GetChildComponent<Transform>(m_BaseObj, C_List);
        m_Pn_Explain = Game.Utility.g_Func.GetChildComponent<Transform>(m_BaseObj, C_Pn_Explain);
        m_Title = Game.Utility.g_Func.GetChildComponent<Transform>(m_BaseObj, C_Title);
        m_background_Label_Day = Game.Utility.g_Func.GetChildComponent<Transform>(m_BaseObj, C_background_Label_Day);
        m_background_Label_noactivity = Game.Utility.g_Func.GetChildComponent<Transform>(m_BaseObj, C_background_Label_noactivity);
        m_background_background = Game.Utility.g_Func.GetChildComponent<Transform>(m_BaseObj, C_background_background);
        DoCloseChooseActivityForm();
    }

    /// <summary>
    /// Builds the four created-dungeon slots. Slot 0 is the Whitebackground object already in the
    /// layout, and slots 1 to 3 are clones added under Grid_DunList, so a layout with one sample
    /// slot yields four.
    /// </summary>
    private void Link_ChooseDunPageObj()
    {
        GameObject tmpGameObject = null;
        EventDelegate tmpED = null;
        m_Selectdun = Game.Utility.g_Func.GetChildComponent<Transform>(m_BaseObj, C_Selectdun);
        if (m_Selectdun)
        {
            m_Grid_DunList = Game.Utility.g_Func.GetChildComponent<UIGrid>(m_Selectdun.gameObject, C_Grid_DunList);
            if (m_Grid_DunList)
            {
                m_Whitebackground = Game.Utility.g_Func.GetChildComponent<Transform>(m_Grid_DunList.gameObject, C_Whitebackground);
                if (m_Whitebackground)
                {
                    for (int i = 0; i < DuplicationList.Length; i++)
                    {
                        DuplicationList[i] = new COneCreatedDuplication();
                        tmpGameObject = m_Whitebackground.gameObject;
                        if(i > 0)
                        {
                            tmpGameObject = NGUITools.AddChild(m_Grid_DunList.gameObject, tmpGameObject);
                        }
                        DuplicationList[i].Whitebackground = tmpGameObject.transform;
                        DuplicationList[i].Whitebackground_Label_Dunname = Game.Utility.g_Func.GetChildComponent<UILabel>(tmpGameObject, C_Whitebackground_Label_Dunname);
                        DuplicationList[i].Whitebackground_Label_DunMember = Game.Utility.g_Func.GetChildComponent<UILabel>(tmpGameObject, C_Whitebackground_Label_DunMember);
                        DuplicationList[i].Whitebackground_Label_Dunmessage = Game.Utility.g_Func.GetChildComponent<UILabel>(tmpGameObject, C_Whitebackground_Label_Dunmessage);
                        DuplicationList[i].Whitebackground_Label_DunLevel = Game.Utility.g_Func.GetChildComponent<UILabel>(tmpGameObject, C_Whitebackground_Label_DunLevel);
                        DuplicationList[i].Whitebackground_Btn_AddDun = Game.Utility.g_Func.GetChildComponent<UIButton>(tmpGameObject, C_Whitebackground_Btn_AddDun);
                        if (DuplicationList[i].Whitebackground_Btn_AddDun != null)
                        {
                            DuplicationList[i].Whitebackground_Btn_AddDun.onClick.Clear();
                            tmpED = new EventDelegate(this, "DoOpenDunjoininfoForm");
                            // The join button passes the 1-based slot number. For example, slot
                            // index 2 sends 3 to DoOpenDunjoininfoForm, which subtracts one before
                            // indexing the manager's list.
                            tmpED.parameters[0].value = i+1;
                            DuplicationList[i].Whitebackground_Btn_AddDun.onClick.Add(tmpED);
                        }
                    }
                }
                m_Grid_DunList.enabled = true;
            }
            m_Btn_OpenCreatedunForm = Game.Utility.g_Func.UIBtnAddClickMethod(m_Selectdun.gameObject, C_Btn_Createdun, this, "DoOpenCreatedunForm");
            m_Smallbackground = Game.Utility.g_Func.GetChildComponent<Transform>(m_Selectdun.gameObject, C_Smallbackground);
            if (m_Smallbackground)
            {
                // The arrow buttons only move the local page number and request that page; the
                // page label changes only when SetCurrentCreateDunList runs.
                m_Smallbackground_Btn_arrow_Right = Game.Utility.g_Func.UIBtnAddClickMethod(m_Smallbackground.gameObject, C_Smallbackground_Btn_arrow_Right, this, "DoNextPage");
                m_Smallbackground_Btn_arrow_Left = Game.Utility.g_Func.UIBtnAddClickMethod(m_Smallbackground.gameObject, C_Smallbackground_Btn_arrow_Left, this, "DoPrePage");
                m_Smallbackground_Label = Game.Utility.g_Func.GetChildComponent<UILabel>(m_Smallbackground.gameObject, C_Smallbackground_Label);
                m_Smallbackground_Btn_arrow_First = Game.Utility.g_Func.UIBtnAddClickMethod(m_Smallbackground.gameObject, C_Smallbackground_Btn_arrow_First, this, "DoGoToFirst");
                m_Smallbackground_Btn_arrow_last = Game.Utility.g_Func.UIBtnAddClickMethod(m_Smallbackground.gameObject, C_Smallbackground_Btn_arrow_last, this, "DoGoToLast");
            }
        }
    }
    
    /// <summary>
    /// Binds the create page: a scrolling list of dungeons the player may create, a detail area
    /// filled by DoClickDuplicationObj, a message input, and the create button wired to
    /// DoCreatedun.
    /// </summary>
    private void Link_CreateDun()
    {
        m_Createdunpage = Game.Utility.g_Func.GetChildComponent<Transform>(m_BaseObj, C_Createdunpage);
        if (m_Createdunpage)
        {
            // Uses the same child name as the main close button, but it is searched under the
            // create page, so it finds that page's own button.
            m_Createdunpage_Btn_X_Close = Game.Utility.g_Func.UIBtnAddClickMethod(m_Createdunpage.gameObject, C_Btn_X_Close, this, "DoCloseCreatedunPage");
            m_ScrollView_DunList = Game.Utility.g_Func.GetChildComponent<Transform>(m_Createdunpage.gameObject, C_ScrollView_DunList);
            if (m_ScrollView_DunList)
            {
                m_ScrollView_DunList_Grid = Game.Utility.g_Func.GetChildComponent<UIGrid>(m_ScrollView_DunList.gameObject, C_ScrollView_DunList_Grid);
                if (m_ScrollView_DunList_Grid)
                {
                    m_ScrollView_DunList_OneDuplicationObj = Game.Utility.g_Func.GetChildComponent<Transform>(m_ScrollView_DunList_Grid.gameObject, C_ScrollView_DunList_OneDuplicationObj);
                }
            }
            m_Duncontent = Game.Utility.g_Func.GetChildComponent<Transform>(m_Createdunpage.gameObject, C_Duncontent);
            if (m_Duncontent)
            {
                m_Duncontent_Label_name = Game.Utility.g_Func.GetChildComponent<UILabel>(m_Duncontent.gameObject, C_Duncontent_Label_name);
                m_Duncontent_Label_people = Game.Utility.g_Func.GetChildComponent<UILabel>(m_Duncontent.gameObject, C_Duncontent_Label_people);
                m_Duncontent_Label_leve = Game.Utility.g_Func.GetChildComponent<UILabel>(m_Duncontent.gameObject, C_Duncontent_Label_leve);
                m_Duncontent_Label_guild = Game.Utility.g_Func.GetChildComponent<UILabel>(m_Duncontent.gameObject, C_Duncontent_Label_guild);
                m_Duncontent_Label_timed = Game.Utility.g_Func.GetChildComponent<UILabel>(m_Duncontent.gameObject, C_Duncontent_Label_timed);
                m_Duncontent_Label_descriptiond = Game.Utility.g_Func.GetChildComponent<UILabel>(m_Duncontent.gameObject, C_Duncontent_Label_descriptiond);
                m_Duncontent_InputMsg = Game.Utility.g_Func.GetChildComponent<UIInput>(m_Duncontent.gameObject, C_Duncontent_InputMsg);
            }
            m_Createdunpage_Btn_create = Game.Utility.g_Func.UIBtnAddClickMethod(m_Createdunpage.gameObject, C_Createdunpage_Btn_create, this, "DoCreatedun");
        }
    }

    /// <summary>
    /// Binds the info page for the dungeon the player has joined. This page and the member page
    /// each have a leave button, and both lead to DoLeavedun.
    /// </summary>
    private void Link_DuninformationObj()
    {
        m_Duninformation = Game.Utility.g_Func.GetChildComponent<Transform>(m_BaseObj.gameObject, C_Duninformation);
        if (m_Duninformation)
        {
            m_Duninformation_Label_Dunname = Game.Utility.g_Func.GetChildComponent<UILabel>(m_Duninformation.gameObject, C_Duninformation_Label_Dunname);
            m_Duninformation_Label_People = Game.Utility.g_Func.GetChildComponent<UILabel>(m_Duninformation.gameObject, C_Duninformation_Label_People);
            m_Duninformation_Label_Level = Game.Utility.g_Func.GetChildComponent<UILabel>(m_Duninformation.gameObject, C_Duninformation_Label_Level);
            m_Duninformation_Label_Guild = Game.Utility.g_Func.GetChildComponent<UILabel>(m_Duninformation.gameObject, C_Duninformation_Label_Guild);
            m_Duninformation_Label_Time = Game.Utility.g_Func.GetChildComponent<UILabel>(m_Duninformation.gameObject, C_Duninformation_Label_Time);
            m_Duninformation_Label_condition_Notstart = Game.Utility.g_Func.GetChildComponent<UILabel>(m_Duninformation.gameObject, C_Duninformation_Label_condition_Notstart);
            m_Duninformation_ScrollView_EnemyList = Game.Utility.g_Func.GetChildComponent<Transform>(m_Duninformation.gameObject, C_Duninformation_ScrollView_EnemyList);
            if (m_Duninformation_ScrollView_EnemyList)
            {
                m_Duninformation_Grid = Game.Utility.g_Func.GetChildComponent<UIGrid>(m_Duninformation_ScrollView_EnemyList.gameObject, C_Duninformation_Grid);
                if (m_Duninformation_Grid)
                {
                    m_Duninformation_OneEnemyObj = Game.Utility.g_Func.GetChildComponent<Transform>(m_Duninformation_Grid.gameObject, C_Duninformation_OneEnemyObj);
                }
            }
            m_Duninformation_Label_Description = Game.Utility.g_Func.GetChildComponent<UILabel>(m_Duninformation.gameObject, C_Duninformation_Label_Description);
            m_Duninformation_Btn_Leavedun = Game.Utility.g_Func.UIBtnAddClickMethod(m_Duninformation.gameObject, C_Duninformation_Btn_Leavedun, this, "DoLeavedun");
            m_Duninformation_Btn_EnterDup = Game.Utility.g_Func.UIBtnAddClickMethod(m_Duninformation.gameObject, C_Duninformation_Btn_EnterDup, this, "DoEnterDup");
            // The enter button starts hidden, though DoEnterDup is already bound to it.
            Game.Utility.g_Func.SetGOActive(m_Duninformation_Btn_EnterDup, false);
        }
    }

    /// <summary>
    /// Binds the join panel that SetDunjoininfo fills for a dungeon picked on the choose page, with
    /// its own close button and the apply button bound to DoAddDun.
    /// </summary>
    private void Link_DuninformationObj2()
    {
        m_Dunjoininfo = Game.Utility.g_Func.GetChildComponent<Transform>(m_BaseObj.gameObject, C_Dunjoininfo);
        if (m_Dunjoininfo)
        {
            m_Dunjoininfo_Btn_X_Close = Game.Utility.g_Func.UIBtnAddClickMethod(m_Dunjoininfo.gameObject, C_Dunjoininfo_Btn_X_Close, this, "DoCloseDunjoininfoForm");
            m_Label_Informationcontent_up = Game.Utility.g_Func.GetChildComponent<Transform>(m_Dunjoininfo.gameObject, C_Label_Informationcontent_up);
            if (m_Label_Informationcontent_up)
            {
                m_Label_Informationcontent_up_Label_Dunname = Game.Utility.g_Func.GetChildComponent<UILabel>(m_Label_Informationcontent_up.gameObject, C_Label_Informationcontent_up_Label_Dunname);
                m_Label_Informationcontent_up_Label_People = Game.Utility.g_Func.GetChildComponent<UILabel>(m_Label_Informationcontent_up.gameObject, C_Label_Informationcontent_up_Label_People);
                m_Label_Informationcontent_up_Label_Level = Game.Utility.g_Func.GetChildComponent<UILabel>(m_Label_Informationcontent_up.gameObject, C_Label_Informationcontent_up_Label_Level);
                m_Label_Informationcontent_up_Label_Guild = Game.Utility.g_Func.GetChildComponent<UILabel>(m_Label_Informationcontent_up.gameObject, C_Label_Informationcontent_up_Label_Guild);
                m_Label_Informationcontent_up_Label_Time = Game.Utility.g_Func.GetChildComponent<UILabel>(m_Label_Informationcontent_up.gameObject, C_Label_Informationcontent_up_Label_Time);
                m_Label_Informationcontent_up_Label_condition = Game.Utility.g_Func.GetChildComponent<UILabel>(m_Label_Informationcontent_up.gameObject, C_Label_Informationcontent_up_Label_condition);
                m_Label_Informationcontent_up_Label_Description = Game.Utility.g_Func.GetChildComponent<UILabel>(m_Label_Informationcontent_up.gameObject, C_Label_Informationcontent_up_Label_Description);
            }
            m_Label_Informationcontent_down = Game.Utility.g_Func.GetChildComponent<Transform>(m_Dunjoininfo.gameObject, C_Label_Informationcontent_down);
            if (m_Label_Informationcontent_down)
            {
                m_Label_Informationcontent_down_ScrollView_PlayerList = Game.Utility.g_Func.GetChildComponent<Transform>(m_Label_Informationcontent_down.gameObject, C_Label_Informationcontent_down_ScrollView_PlayerList);
                if (m_Label_Informationcontent_down_ScrollView_PlayerList)
                {
                    m_Label_Informationcontent_down_Grid = Game.Utility.g_Func.GetChildComponent<UIGrid>(m_Label_Informationcontent_down_ScrollView_PlayerList.gameObject, C_Label_Informationcontent_down_Grid);
                    if (m_Label_Informationcontent_down_Grid)
                    {
                        m_Label_Informationcontent_down_Grid_OnePlayerObj = Game.Utility.g_Func.GetChildComponent<Transform>(m_Label_Informationcontent_down_Grid.gameObject, C_Label_Informationcontent_down_Grid_OnePlayerObj);
                    }
                }
            }
            m_Dunjoininfo_Btn_AddDun = Game.Utility.g_Func.UIBtnAddClickMethod(m_Dunjoininfo.gameObject, C_Dunjoininfo_Btn_AddDun, this, "DoAddDun");
        }
    }

    /// <summary>
    /// Binds the member page. Only the container, the leave button and the template row are kept
    /// here; each row's widgets are looked up in DoOpenDupMemberInfoForm.
    /// </summary>
    private void Link_DunMemberObj()
    {
        m_Dunpeople = Game.Utility.g_Func.GetChildComponent<Transform>(m_BaseObj.gameObject, C_Dunpeople);
        if (m_Dunpeople)
        {
            m_Dunpeople_Btn_Leavedun = Game.Utility.g_Func.UIBtnAddClickMethod(m_Dunpeople.gameObject, C_Dunpeople_Btn_Leavedun, this, "DoLeavedun");
            m_Dunpeople_ScrollView = Game.Utility.g_Func.GetChildComponent<Transform>(m_Dunpeople.gameObject, C_Dunpeople_ScrollView);
            if (m_Dunpeople_ScrollView)
            {
                m_Dunpeople_Grid = Game.Utility.g_Func.GetChildComponent<UIGrid>(m_Dunpeople_ScrollView.gameObject, C_Dunpeople_Grid);
                if (m_Dunpeople_Grid)
                {
                    m_Dunpeople_Parent_PlayerInfo = Game.Utility.g_Func.GetChildComponent<Transform>(m_Dunpeople_Grid.gameObject, C_Dunpeople_Parent_PlayerInfo);
                }
            }
        }
    }



    /// <summary>
    /// Switching a tab toggle on raises its onChange, which runs DoChoosePage for that page. If the
    /// toggle is already on there is no change and no event, which is why SetPageBtnActive clears
    /// every tab before these helpers are used.
    /// </summary>
    private void DoChooseSelectDupPage()
    {
        if (m_Page_Button_Btn_Selectdun)
        {
            m_Page_Button_Btn_Selectdun.value = true;
        }
    }

    private void DoChooseDupInfoPage()
    {
        if (m_Page_Button_Btn_Duninfo)
        {
            m_Page_Button_Btn_Duninfo.value = true;
        }
    }

    private void DoChooseCooperatePage()
    {
        if (m_Page_Button_Btn_TeamFight)
        {
            m_Page_Button_Btn_TeamFight.value = true;
        }
    }

    /// <summary>
    /// Handler for every tab toggle. It acts only on a toggle being switched on: it records the
    /// page, then opens that page and closes the other four. m_EPage must be written before the
    /// open call, because the open method compares its page against it.
    /// </summary>
    private void DoChoosePage(UIToggle uiToggle, int iPage)
    {
        if (uiToggle == null)
        {
            return;
        }
        if (uiToggle.value == false)
        {
            return;
        }
        E_Page ePage = (E_Page)iPage;
        switch (ePage)
        {
            case E_Page.Info:
                m_EPage = E_Page.Info;
                DoOpenDuninformationForm();
                DoCloseDupMemberInfoForm();
                DoCloseChooseDupForm();
                DoCloseChooseActivityForm();
                DoCloseCooperateFightForm();
                break;
            case E_Page.Member:
                m_EPage = E_Page.Member;
                DoOpenDupMemberInfoForm(true);
                DoCloseDuninformationForm();
                DoCloseChooseDupForm();
                DoCloseChooseActivityForm();
                DoCloseCooperateFightForm();
                break;
            case E_Page.Choose:
                m_EPage = E_Page.Choose;
                DoOpenChooseDupForm();
                DoCloseDuninformationForm();
                DoCloseDupMemberInfoForm();
                DoCloseChooseActivityForm();
                DoCloseCooperateFightForm();
                break;
            case E_Page.Activity:
                m_EPage = E_Page.Activity;
                DoOpenChooseActivityForm();
                DoCloseDuninformationForm();
                DoCloseDupMemberInfoForm();
                DoCloseChooseDupForm();
                DoCloseCooperateFightForm();
                break;
            // Here the other pages close before this one opens. DoCloseChooseActivityForm shows
            // the dungeon prompt, and DoOpenCooperateFightForm then hides it; in the other order
            // the prompt would stay visible.
            case E_Page.CooperateFight:
                m_EPage = E_Page.CooperateFight;
                DoCloseChooseActivityForm();
                DoCloseDuninformationForm();
                DoCloseDupMemberInfoForm();
                DoCloseChooseDupForm();
                DoOpenCooperateFightForm();
                break;
            default:
                break;
        }
    }
    //-------------------------------
    public override void OnShowStateChange()
    {
        if (FShowObj == null)
        {
            return;
        }
        // Only the change to visible does any work here.
        if (Visible)
        {
            OnAppearDo();
        }
    }
    //-------------------------------
    private void OnAppearDo()
    {
        // The cooperative form's invite hint is set only while an invite is active.
        if (WL.GameManager != null && WL.GameManager.CooperateFightManager != null &&
            WL.GameManager.CooperateFightManager.mbCooperatePKinviteActive && Game.Logic.UIHandle.CooperateFightForm != null)
        {
            Game.Logic.UIHandle.CooperateFightForm.SetHintCooperateActive(WL.GameManager.CooperateFightManager.mbCooperatePKinviteActive);
        }

        // Clears every tab before a default is chosen, so that the selection below is a real
        // change and fires its page handler.
        SetPageBtnActive();

        if(WL.GameManager.UseDuplicationForm)
        {
            //关闭副本页面时保存开启页签以便在副本页面中小红点显示判断
            if (CMainForm.Instance != null)
            {
                CMainForm.Instance.SaveDupRedHintStatus();
            }
            // The dungeon form opens on the choose page, which draws from the manager's current
            // data through DoChoosePage.
            DoChooseSelectDupPage();

            // The list request has an empty body and goes out only after the choose page has
            // already drawn.
            WL.GameManager.FConnect.SedMessage((byte)E_ConnectType.GSActivities, (byte)E_ActivitiesCType.DunList, string.Empty);
        }
        else if(WL.GameManager.UseCooperatePage)
        {
            DoChooseCooperatePage();
        }
        else
        {
            // With no tab in use, the activity page is set as current directly, since no toggle
            // event will do it.
            m_EPage = E_Page.Activity;
            DoOpenChooseActivityForm();
        }
    }
    //-------
    private void DoDisappear()
    {
        // Hides the companion activity and cooperative forms before this one; all three were given
        // the same shown object.
        if(Game.Logic.UIHandle.UI_ActivityForm)
        {
            Game.Logic.UIHandle.UI_ActivityForm.Disappear();
        }
        if(Game.Logic.UIHandle.CooperateFightForm)
        {
            Game.Logic.UIHandle.CooperateFightForm.DoDisappear();
        }
        Disappear();
    }

    /// <summary>
    /// Draws the joined dungeon's details from DupDetail. The enemy goal rows are filled even
    /// before the dungeon starts; in that case the list holding them is only hidden.
    /// </summary>
    public void DoOpenDuninformationForm()
    {
        Cplayer player = WL.InGamePlayer;
        if (player == null)
        {
            return;
        }
        if (m_Duninformation == null)
        {
            return;
        }
        if (DuplicationManager == null)
        {
            return;
        }
        if (m_EPage != E_Page.Info)
        {
            return;
        }
        Game.Utility.g_Func.SetGOActive(m_Duninformation, true);
        Game.Utility.g_Func.SetGOActive(m_Label_Dunprompt, true);
        //---------------
        Game.Utility.g_Func.SetLabelShow(m_Duninformation_Label_Dunname, DuplicationManager.DupDetail.missionName);
        // The people label reads joined/needed; joinCnt 3 and NeedNum 5 show 3/5.
        Game.Utility.g_Func.SetLabelShow(m_Duninformation_Label_People, string.Format("{0:D}/{1:D}", DuplicationManager.DupDetail.joinCnt, DuplicationManager.DupDetail.NeedNum));
        //---------------
        UInt16 wDupMark = 0;
        UInt16 wDupKillNeed = 0;
        UInt16 wDupKillNum = 0;
        string NPCName = string.Empty;
        GameObject tmpGO = null;
        CDupEnemyInfo cDupEnemyInfo = null;
        // Goal rows are capped at twelve. The first call grows the pool from empty to twelve (the
        // template plus eleven clones); later calls add none, because iNeedAdd is then 0.
        Int32 iMaxEnemyNum = 12;
        Int32 iEnemyListNum = mDupEnemyInfoList.Count;
        Int32 iNeedAdd = iMaxEnemyNum - iEnemyListNum;
        if (m_Duninformation_Grid)
        {
            if(m_Duninformation_OneEnemyObj)
            {
                for(Int32 i = 1; i <= iNeedAdd; i++)
                {
                    tmpGO = m_Duninformation_OneEnemyObj.gameObject;
                    if(mDupEnemyInfoList.Count > 0)
                    {
                        tmpGO = NGUITools.AddChild(m_Duninformation_Grid.gameObject, tmpGO);
                    }
                    cDupEnemyInfo = new CDupEnemyInfo();
                    cDupEnemyInfo.m_OneEnemyObj = tmpGO.transform;
                    cDupEnemyInfo.m_condition_BeatNPCname = Game.Utility.g_Func.GetChildComponent<UILabel>(tmpGO, C_condition_BeatNPCname);
                    cDupEnemyInfo.m_condition_Check_Defeat = Game.Utility.g_Func.GetChildComponent<UISprite>(tmpGO, C_condition_Check_Defeat);
                    mDupEnemyInfoList.Add(cDupEnemyInfo);
                }
            }
            for(Int32 i = 0; i < mDupEnemyInfoList.Count; i++)
            {
                if(i < iMaxEnemyNum)
                {
                    if(i == 0)
                    {
                        // Goal 0 comes from DupMark and goals 1 to 11 from rows of KillNum. In
                        // both, index 1 holds the NPC, index 2 the kills required and index 3 the
                        // kills made; index 0 is not read.
                        wDupMark = DuplicationManager.DupDetail.DupMark[1];
                        wDupKillNeed = DuplicationManager.DupDetail.DupMark[2];
                        wDupKillNum = DuplicationManager.DupDetail.DupMark[3];
                    }
                    else
                    {
                        wDupMark = DuplicationManager.DupDetail.KillNum[i, 1];
                        wDupKillNeed = DuplicationManager.DupDetail.KillNum[i, 2];
                        wDupKillNum = DuplicationManager.DupDetail.KillNum[i, 3];
                    }                 
                    // An NPC value of 0 hides the row, so unused goal slots disappear.
                    if (wDupMark > 0)
                    {
                        NPCName = Game.Data.DataMgrs.NpcData.GetName(wDupMark);

                        Game.Utility.g_Func.SetGOActive(mDupEnemyInfoList[i].m_OneEnemyObj, true);
                        // A goal needing at most one kill shows only the NPC name. Otherwise the
                        // count is appended, so 2 kills of 5 needed shows the name followed by
                        // 2/5.
                        if(wDupKillNeed <= 1)
                        {
                            Game.Utility.g_Func.SetLabelShow(mDupEnemyInfoList[i].m_condition_BeatNPCname, NPCName);
                        }
                        else
                        {
                            Game.Utility.g_Func.SetLabelShow(mDupEnemyInfoList[i].m_condition_BeatNPCname, string.Format("{0:G} {1:D}/{2:D}", NPCName, wDupKillNum, wDupKillNeed));
                        }
                        // The check mark shows once kills reach the requirement. A goal with 5
                        // needed and 5 made is ticked, and one with 0 needed is ticked from the
                        // start.
                        if(wDupKillNum >= wDupKillNeed)
                        {
                            Game.Utility.g_Func.SetGOActive(mDupEnemyInfoList[i].m_condition_Check_Defeat, true);
                        }
                        else
                        {
                            Game.Utility.g_Func.SetGOActive(mDupEnemyInfoList[i].m_condition_Check_Defeat, false);
                        }
                    }
                    else
                    {
                        Game.Utility.g_Func.SetGOActive(mDupEnemyInfoList[i].m_OneEnemyObj, false);
                    }
                }
                else
                {
                    Game.Utility.g_Func.SetGOActive(mDupEnemyInfoList[i].m_OneEnemyObj, false);
                }
            }
            m_Duninformation_Grid.enabled = true;
        }

        // Before the dungeon starts, the goal list is hidden behind the not-started label and the
        // time label shows TimeLimit. Once it has started, the label shows the remaining time
        // instead.
        if (player.DupStatus.Status != E_PlayerDupStatus.PlayerDupStatus_START)
        {
            Game.Utility.g_Func.SetGOActive(m_Duninformation_Label_condition_Notstart, true);
            Game.Utility.g_Func.SetGOActive(m_Duninformation_ScrollView_EnemyList, false);
            Game.Utility.g_Func.SetLabelShow(m_Duninformation_Label_Time, DuplicationManager.DupDetail.TimeLimit);
        }
        else if (player.DupStatus.Status == E_PlayerDupStatus.PlayerDupStatus_START)
        {
            Game.Utility.g_Func.SetGOActive(m_Duninformation_Label_condition_Notstart, false);
            Game.Utility.g_Func.SetGOActive(m_Duninformation_ScrollView_EnemyList, true);
            // When RemainStr is set, it is placed before the formatted remaining minutes and a
            // fixed suffix is added after them; otherwise only the minutes text is shown.
            if(string.IsNullOrEmpty(DuplicationManager.DupDetail.RemainStr) == false)
            {
                Game.Utility.g_Func.SetLabelShow(m_Duninformation_Label_Time, (DuplicationManager.DupDetail.RemainStr + Game.Utility.g_Func.GetTrainRemainTimeMsg(DuplicationManager.DupDetail.RemainMins) + "清除"));
            }
            else
            {
                Game.Utility.g_Func.SetLabelShow(m_Duninformation_Label_Time, Game.Utility.g_Func.GetTrainRemainTimeMsg(DuplicationManager.DupDetail.RemainMins));
            }            
        }

        Game.Utility.g_Func.SetLabelShow(m_Duninformation_Label_Level, DuplicationManager.DupDetail.LvLimit);
        Game.Utility.g_Func.SetLabelShow(m_Duninformation_Label_Guild, DuplicationManager.DupDetail.IsOrg);
        Game.Utility.g_Func.SetLabelShow(m_Duninformation_Label_Description, DuplicationManager.DupDetail.missionDesc);       
    }

    private void DoCloseDuninformationForm()
    {
        Game.Utility.g_Func.SetGOActive(m_Duninformation, false);
    }

    /// <summary>
    /// Draws the member page from DupMemberIDList. When asked, it first requests a fresh list, but
    /// it does not wait for the reply, so this call draws whatever list the manager already holds.
    /// </summary>
    public void DoOpenDupMemberInfoForm(bool bGetNewMemberInfo = false)
    {
        Cplayer player = WL.InGamePlayer;
        bool bShowBtn = false;
        if (m_Dunpeople == null)
        {
            return;
        }
        if (DuplicationManager == null)
        {
            return;
        }
        if (m_EPage != E_Page.Member)
        {
            return;
        }

        if(bGetNewMemberInfo)
        {
            //打开页面时向服务器请求副本队员信息
            WL.GameManager.FConnect.SedMessage((byte)E_ConnectType.GSActivities, (byte)E_ActivitiesCType.DunMemList, string.Empty);
        }
        Game.Utility.g_Func.SetGOActive(m_Dunpeople, true);
        Game.Utility.g_Func.SetGOActive(m_Label_Dunprompt, true);

        if (m_Dunpeople_Grid)
        {
            Int32 iPlayerId = 0;
            Game.Type.Role.CBasePlayer tmpPlayer = null;
            EventDelegate tmpED = null;
            GameObject tmpGO = null;
            COneDunMemberInfo cOneDunMemberInfo = null;
            Int32 iMemberNum = DuplicationManager.DupMemberIDList.Count;
            Int32 iParentPlayerNum = mOneDunMemberInfoList.Count;
            // Rows are only added here. With 3 rows pooled and 5 members, two are added; with 5
            // pooled and 3 members, none are added and the last two rows are hidden below.
            Int32 iNeedAdd = iMemberNum - iParentPlayerNum;            
            if (m_Dunpeople_Parent_PlayerInfo)
            {
                for (Int32 i = 1; i <= iNeedAdd; i++)
                {
                    tmpGO = m_Dunpeople_Parent_PlayerInfo.gameObject;
                    if (mOneDunMemberInfoList.Count > 0)
                    {
                        tmpGO = NGUITools.AddChild(m_Dunpeople_Grid.gameObject, tmpGO);
                    }
                    cOneDunMemberInfo = new COneDunMemberInfo();
                    cOneDunMemberInfo.m_Dunpeople_Parent_PlayerInfo = tmpGO.transform;
                    cOneDunMemberInfo.m_Dunpeople_Icon_Player = Game.Utility.g_Func.GetChildComponent<UISprite>(tmpGO, C_Dunpeople_Icon_Player);
                    // SetHeadPic destroys any atlas a sprite holds before assigning its own.
                    // Clearing the reference here means the atlas a new row inherits from the
                    // template is let go rather than destroyed later.
                    if (cOneDunMemberInfo.m_Dunpeople_Icon_Player.atlas)
                    {
                        //工会mail图集有别于其他图集，将其清空以确保
                        cOneDunMemberInfo.m_Dunpeople_Icon_Player.atlas = null;
                    }
                    cOneDunMemberInfo.m_Dunpeople_Label_Playername = Game.Utility.g_Func.GetChildComponent<UILabel>(tmpGO, C_Dunpeople_Label_Playername);
                    cOneDunMemberInfo.m_Dunpeople_Label_LV = Game.Utility.g_Func.GetChildComponent<UILabel>(tmpGO, C_Dunpeople_Label_LV);
                    cOneDunMemberInfo.m_Dunpeople_Element = Game.Utility.g_Func.GetChildComponent<UISprite>(tmpGO, C_Dunpeople_Element);
                    cOneDunMemberInfo.m_Dunpeople_Job = Game.Utility.g_Func.GetChildComponent<UISprite>(tmpGO, C_Dunpeople_Job);
                    cOneDunMemberInfo.m_Dunpeople_Btn_Expulsion = Game.Utility.g_Func.GetChildComponent<UIButton>(tmpGO, C_Dunpeople_Btn_Expulsion);
                    if (cOneDunMemberInfo.m_Dunpeople_Btn_Expulsion != null)
                    {
                        cOneDunMemberInfo.m_Dunpeople_Btn_Expulsion.onClick.Clear();
                        tmpED = new EventDelegate(this, "DoExpulsion");
                        // The kick delegate carries the row object, not a member ID, so the member
                        // is looked up from the row's position at the moment the button is
                        // pressed.
                        tmpED.parameters[0].value = cOneDunMemberInfo;
                        cOneDunMemberInfo.m_Dunpeople_Btn_Expulsion.onClick.Add(tmpED);
                    }
                    mOneDunMemberInfoList.Add(cOneDunMemberInfo);
                }
            }
            for(Int32 i = 0; i < mOneDunMemberInfoList.Count; i++)
            {
                if(i < iMemberNum)
                {
                    Game.Utility.g_Func.SetGOActive(mOneDunMemberInfoList[i].m_Dunpeople_Parent_PlayerInfo, true);
                    // Rewritten on each redraw, so after the list changes, a row's kick button
                    // points at whoever now sits in that position.
                    mOneDunMemberInfoList[i].iAryIdx = (Int32)(i + 1);
                    iPlayerId = DuplicationManager.DupMemberIDList[i];
                    tmpPlayer = WL.GameManager.HumManage.FindPlayer(iPlayerId);
                    if (tmpPlayer == null)
                    {
                        continue;
                    }
                    // With BodyOffId 0 the head uses the player's current sex and palette;
                    // otherwise OldSex and OldPallet are used.
                    if(tmpPlayer.BodyOffId == 0)
                    {
                        SetHeadPic(mOneDunMemberInfoList[i].m_Dunpeople_Icon_Player, tmpPlayer.Sex, tmpPlayer.HeadStyle, tmpPlayer.PlayerPallet);
                    }
                    else
                    {
                        SetHeadPic(mOneDunMemberInfoList[i].m_Dunpeople_Icon_Player, tmpPlayer.OldSex, tmpPlayer.HeadStyle, tmpPlayer.OldPallet);
                    }
                    Game.Utility.g_Func.SetLabelShow(mOneDunMemberInfoList[i].m_Dunpeople_Label_Playername, tmpPlayer.Name);
                    Game.Utility.g_Func.SetLabelShow(mOneDunMemberInfoList[i].m_Dunpeople_Label_LV, string.Format("LV {0:D}", tmpPlayer.Lv));
                    SetElement(mOneDunMemberInfoList[i].m_Dunpeople_Element, tmpPlayer.Element);
                    SetJob(mOneDunMemberInfoList[i].m_Dunpeople_Job, tmpPlayer.Job);
                    bShowBtn = false;
                    // The kick button appears only for the dungeon's opener, only on other
                    // members' rows, and only while the opener's status is OPEN. DoExpulsion
                    // repeats the same test when the button is pressed.
                    if (player != null && player.ID == DuplicationManager.DupDetail.openId && player.ID != DuplicationManager.DupMemberIDList[i] && player.DupStatus.Status == E_PlayerDupStatus.PlayerDupStatus_OPEN)
                    {
                        bShowBtn = true;
                    }
                    Game.Utility.g_Func.SetGOActive(mOneDunMemberInfoList[i].m_Dunpeople_Btn_Expulsion, bShowBtn);
                }
                else
                {
                    Game.Utility.g_Func.SetGOActive(mOneDunMemberInfoList[i].m_Dunpeople_Parent_PlayerInfo, false);
                }
            }
            m_Dunpeople_Grid.enabled = true;
        }
    }

    /// <summary>
    /// First step of removing a member. It checks the row and the player's rights, stores the
    /// member ID in m_iKickID and asks for confirmation; only DoKickConfirm sends the message.
    /// </summary>
    private void DoExpulsion(COneDunMemberInfo cOneDunMemberInfo)
    {
        string sTmpName = string.Empty;
        Game.Type.Role.CBasePlayer tmpPlayer = null;
        Cplayer player = WL.InGamePlayer;
        if (player == null)
        {
            return;
        }
        // A row that has never been drawn still has iAryIdx 0 and is ignored.
        if (cOneDunMemberInfo.iAryIdx == 0)
        {
            return;
        }
        if (DuplicationManager == null)
        {
            return;
        }
        // With SceneNum 0 there is no scene number to send, so the kick is refused.
        if (DuplicationManager.DupDetail.SceneNum == 0)
        {
            return;
        }
        // Row positions are 1-based, so position 2 reads DupMemberIDList[1].
        Int32 iAryIdx = cOneDunMemberInfo.iAryIdx;
        iAryIdx--;
        if(iAryIdx >= DuplicationManager.DupMemberIDList.Count)
        {
            return;
        }
        if (iAryIdx >= DuplicationManager.DupMemberIDList.Count)
        {
            return;
        }
        if (DuplicationManager.DupDetail.openId == player.ID && DuplicationManager.DupMemberIDList[iAryIdx] != player.ID && player.DupStatus.Status == E_PlayerDupStatus.PlayerDupStatus_OPEN)
        {
            m_iKickID = DuplicationManager.DupMemberIDList[iAryIdx];
            tmpPlayer = WL.GameManager.HumManage.FindPlayer(m_iKickID);
            if (tmpPlayer != null)
            {
                sTmpName = tmpPlayer.Name;
            }
            // If the member is not found locally, the name in the question is empty, but the
            // dialog still opens.
            Game.Logic.UIHandle.WarningMsgForm.showMsg(new System.Action(this.DoKickConfirm), Game.Utility.g_Func.DoNothing(), "你确定要请" + sTmpName + "离开这个副本吗?");
        }
    }

    /// <summary>
    /// Runs on confirmation and sends the kick as the scene number packed as a word followed by
    /// m_iKickID packed as an int. The scene number is read again here, so it is the one held when
    /// the dialog is confirmed.
    /// </summary>
    private void DoKickConfirm()
    {
        if (DuplicationManager == null)
        {
            return;
        }
        if (DuplicationManager.DupDetail.SceneNum == 0)
        {
            return;
        }
        string sSendContent = CBaseConnect.WordToChar(DuplicationManager.DupDetail.SceneNum) + CBaseConnect.IntToChar(m_iKickID);
        WL.GameManager.FConnect.SedMessage((byte)E_ConnectType.GSActivities, (byte)E_ActivitiesCType.DunKick, sSendContent);         
    }

    private void DoCloseDupMemberInfoForm()
    {
        Game.Utility.g_Func.SetGOActive(m_Dunpeople, false);
    }

    /// <summary>
    /// Shows the choose page and redraws its four slots from the manager's current list.
    /// </summary>
    public void DoOpenChooseDupForm()
    {
        if (m_Selectdun == null)
        {
            return;
        }

        if (m_EPage != E_Page.Choose)
        {
            return;
        }

        Game.Utility.g_Func.SetGOActive(m_Selectdun, true);
        Game.Utility.g_Func.SetGOActive(m_Label_Dunprompt, true);
        SetCurrentCreateDunList();
    }

    private void DoCloseChooseDupForm()
    {
        if (m_Selectdun == null)
        {
            return;
        }
        Game.Utility.g_Func.SetGOActive(m_Selectdun, false);
    }

    /// <summary>
    /// Shows the activity widgets and calls SetActInfo on the activity list manager when that
    /// manager exists.
    /// </summary>
    private void DoOpenChooseActivityForm()
    {
        if (m_EPage != E_Page.Activity)
        {
            return;
        }

        SetActivityPageObjActive(true);

        if(WL.GameManager.ActivityListManage != null)
        {
            WL.GameManager.ActivityListManage.SetActInfo();
        }
    }

    private void DoCloseChooseActivityForm()
    {
        SetActivityPageObjActive(false);
    }

    /// <summary>
    /// Handler of a slot's join button, called with the 1-based slot number. After the local checks
    /// it sends DunAdd with the slot's scene number. It does not open the join panel;
    /// SetDunjoininfo does that when it runs and finds m_iAddDunIdx set.
    /// </summary>
    private void DoOpenDunjoininfoForm(Int32 iIdx)
    {
        Cplayer player = WL.InGamePlayer;
        // A slot number of 0, or one above the length of the manager's list, is ignored.
        if (iIdx <= 0)
        {
            return;
        }
        if(DuplicationManager == null)
        {
            return;
        }
        if(iIdx > DuplicationManager.DuplicationInfo.DuplicationInfoList.Count)
        {
            return;
        }
        // The slot number is stored before the remaining checks; only DoCloseDunjoininfoForm
        // clears it.
        m_iAddDunIdx = iIdx;
        iIdx--;
        UInt16 wSceneNo = DuplicationManager.DuplicationInfo.DuplicationInfoList[iIdx].wSceneNo;
        COneSceneData cDupInfoScene = Game.Data.DataMgrs.SceneData.FindOne(wSceneNo);
        // An entry with ID 0 from the scene table is refused.
        if (cDupInfoScene.ID == 0)
        {
            return;
        }

        // A dungeon flagged IsOrg 1 can be joined only by a player with a non-empty ArmyGroupName.
        if(cDupInfoScene.IsOrg == 1 && string.IsNullOrEmpty(WL.InGamePlayer.ArmyGroupName))
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("无组织不可加入", 2.0f);
            return;
        }

        //是否处于待战状态
        if (((player != null && player.mbyWaittingFight > 0) || (WL.GameManager.OrgOccupiedBattleMgr != null && WL.GameManager.OrgOccupiedBattleMgr.mbSendJoinFight)))
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("请先离开据点战", 1.0f);
            return;
        }
        if (player.isVender || player.isStallPet || player.isStallUtensil)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("摆摊中,取消操作", 1.0f);
            return;
        }
        // The message body is only the scene number, packed by WordToChar.
        string sSendContent = CBaseConnect.WordToChar(wSceneNo);
        WL.GameManager.FConnect.SedMessage((byte)E_ConnectType.GSActivities, (byte)E_ActivitiesCType.DunAdd, sSendContent);
    }

    /// <summary>
    /// Closing the panel resets the slot number, so a later SetDunjoininfo call draws nothing until
    /// another join button is pressed.
    /// </summary>
    public void DoCloseDunjoininfoForm()
    {
        m_iAddDunIdx = 0;
        Game.Utility.g_Func.SetGOActive(m_Dunjoininfo, false);
    }

    /// <summary>
    /// Shows the team fight container and the cooperative form, and hides the dungeon prompt that
    /// the other pages show.
    /// </summary>
    private void DoOpenCooperateFightForm()
    {
        if (m_EPage != E_Page.CooperateFight)
        {
            return;
        }

        if (!WL.GameManager.UseCooperatePage)
        {
            return;
        }

        SetCooperateFightPageObjActive(true);
        Game.Utility.g_Func.SetGOActive(m_Label_Dunprompt, false);

        if(Game.Logic.UIHandle.CooperateFightForm != null)
        {
            Game.Logic.UIHandle.CooperateFightForm.Appear();
        } 
    }

    /// <summary>
    /// Only the container is hidden; the cooperative form is marked closed through mbFormIsOpen
    /// rather than hidden.
    /// </summary>
    private void DoCloseCooperateFightForm()
    {
        SetCooperateFightPageObjActive(false);

        //关闭主动队伍待战页面时待战页面保持关闭状态
        if (Game.Logic.UIHandle.CooperateFightForm != null)
        {
            Game.Logic.UIHandle.CooperateFightForm.mbFormIsOpen = false;
        }
    }

    /// <summary>
    /// Apply button of the join panel. It repeats the player-state checks used when creating and
    /// sends DunApply with the scene number from DupDetailFromInfo, the detail shown in the panel.
    /// </summary>
    private void DoAddDun()
    {
        if(DuplicationManager == null)
        {
            return;
        }
        {//是否处于待战状态
            Cplayer player = WL.InGamePlayer;
            if (player == null)
            {
                return;
            }
            // Only a player whose dungeon status is INIT may apply.
            if (player.DupStatus.Status != E_PlayerDupStatus.PlayerDupStatus_INIT)
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("请先离开已加入的副本", 2.0f);
                return;
            }
            //判断处于交易和扩展背包状态直接跳出
            if (player.byTraOrgIdx != 0)
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("请先离开大型交通工具", 2.0f);
                return;
            }
            if (((player != null && player.mbyWaittingFight > 0) || (WL.GameManager.OrgOccupiedBattleMgr != null && WL.GameManager.OrgOccupiedBattleMgr.mbSendJoinFight)))
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("请先离开据点战", 1.0f);
                return;
            }
            if (player.isVender || player.isStallPet || player.isStallUtensil)
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("摆摊中,取消操作", 1.0f);
                return;
            }
        }
        string sSendContent = CBaseConnect.WordToChar(DuplicationManager.DupDetailFromInfo.SceneNum);
        WL.GameManager.FConnect.SedMessage((byte)E_ConnectType.GSActivities, (byte)E_ActivitiesCType.DunApply, sSendContent);
    }

    /// <summary>
    /// Fills and shows the join panel from DupDetailFromInfo and DupDetailFromInfo2. It draws only
    /// after a join button has set m_iAddDunIdx, and only while the detail carries a nonzero scene
    /// number.
    /// </summary>
    public void SetDunjoininfo()
    {
        if(m_iAddDunIdx <= 0)
        {
            return;
        }
        if (m_Dunjoininfo == null)
        {
            return;
        }
        if (DuplicationManager == null)
        {
            return;
        }
        CDuplicationManager.rDupDetail cDupDetail = DuplicationManager.DupDetailFromInfo;
        CDuplicationManager.rDupDetail2 cDupDetail2 = DuplicationManager.DupDetailFromInfo2;
        if (cDupDetail.SceneNum == 0)
        {
            return;
        }
        Game.Utility.g_Func.SetGOActive(m_Dunjoininfo, true);

        Game.Utility.g_Func.SetLabelShow(m_Label_Informationcontent_up_Label_Dunname, cDupDetail.missionName);
        Game.Utility.g_Func.SetLabelShow(m_Label_Informationcontent_up_Label_People, string.Format("{0:D}/{1:D}", cDupDetail.joinCnt, cDupDetail.NeedNum));
        Game.Utility.g_Func.SetLabelShow(m_Label_Informationcontent_up_Label_Level, cDupDetail.LvLimit);
        Game.Utility.g_Func.SetLabelShow(m_Label_Informationcontent_up_Label_Guild, cDupDetail.IsOrg);
        Game.Utility.g_Func.SetLabelShow(m_Label_Informationcontent_up_Label_Time, cDupDetail.TimeLimit);
        // In this panel the condition line is always the same fixed text.
        Game.Utility.g_Func.SetLabelShow(m_Label_Informationcontent_up_Label_condition, "尚未开始");        
        Game.Utility.g_Func.SetLabelShow(m_Label_Informationcontent_up_Label_Description, cDupDetail.missionDesc);
        //---------
        GameObject tmpGO = null;
        CCurrentMemberInfo cCurrentMemberInfo = null;
        Int32 iPlayerNum = cDupDetail2.MemberList.Count;
        Int32 iOnePlayerObjNum = mCurrentMemberInfo.Count;
        Int32 iNeedAdd = iPlayerNum - iOnePlayerObjNum;
        // The MemberList enumerator is advanced in step with the rows, and each entry's Value is
        // the name shown. It is disposed at the end even when the grid is missing.
        var tmpd = cDupDetail2.MemberList.GetEnumerator();
        if (m_Label_Informationcontent_down_Grid)
        {
            if (m_Label_Informationcontent_down_Grid_OnePlayerObj)
            {                
                for(Int32 i = 1; i <= iNeedAdd; i++)
                {
                    tmpGO = m_Label_Informationcontent_down_Grid_OnePlayerObj.gameObject;
                    if(mCurrentMemberInfo.Count > 0)
                    {
                        tmpGO = NGUITools.AddChild(m_Label_Informationcontent_down_Grid.gameObject, tmpGO);
                    }
                    cCurrentMemberInfo = new CCurrentMemberInfo();
                    cCurrentMemberInfo.OnePlayerObj = tmpGO.transform;
                    cCurrentMemberInfo.Label_Playername = Game.Utility.g_Func.GetChildComponent<UILabel>(tmpGO, C_Dunjoininfo_Label_Playername);
                    mCurrentMemberInfo.Add(cCurrentMemberInfo);
                }
            }
            for(Int32 i = 0; i < mCurrentMemberInfo.Count; i++)
            {
                if(i < iPlayerNum)
                {
                    Game.Utility.g_Func.SetGOActive(mCurrentMemberInfo[i].OnePlayerObj, true);
                    // Rows are filled in the order the member collection enumerates, so row 0
                    // takes the first entry.
                    if (tmpd.MoveNext())
                    {
                        Game.Utility.g_Func.SetLabelShow(mCurrentMemberInfo[i].Label_Playername, tmpd.Current.Value);
                    }
                }
                else
                {
                    Game.Utility.g_Func.SetGOActive(mCurrentMemberInfo[i].OnePlayerObj, false);
                }
            }
            m_Label_Informationcontent_down_Grid.enabled = true;
        }
        tmpd.Dispose();
    }

    /// <summary>
    /// Opens the create page. The player must have status INIT and a byTraOrgIdx of 0, and the
    /// manager must offer at least one dungeon (dmCnt above 0). Rows are then shown in
    /// SortDmSceneList order and the detail area is blanked.
    /// </summary>
    private void DoOpenCreatedunForm()
    {
        Cplayer player = WL.InGamePlayer;
        if (player == null)
        {
            return;
        }
        if (player.DupStatus.Status != E_PlayerDupStatus.PlayerDupStatus_INIT)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("请先离开已加入的副本", 2.0f);
            return;
        }
        //判断处于交易和扩展背包状态直接跳出
        if (player.byTraOrgIdx != 0)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("请先离开大型交通工具", 2.0f);
            return;
        }
        if (m_Createdunpage == null)
        {
            return;
        }

        if (DuplicationManager == null)
        {
            return;
        }
        if (DuplicationManager.dmCnt == 0)
        {
            return;
        }

        Game.Utility.g_Func.SetGOActive(m_Createdunpage, true);
        if (m_ScrollView_DunList_Grid)
        {
            COneCanCreateDuplication cOneCanCreateDuplication = null;
            GameObject tmpGO = null;
            UIToggle tmpToggle = null;
            string dmName = string.Empty;
            Int32 iSortIdx = 0;

            // The pool grows as on the other pages: with 4 rows pooled and dmCnt 6, two clones are
            // added.
            Int32 iCanCreateListNum = DuplicationManager.dmCnt;
            Int32 iDuplicationObjNum = mCanCreateDuplicationList.Count;
            Int32 iNeedAdd = iCanCreateListNum - iDuplicationObjNum;
            if (m_ScrollView_DunList_OneDuplicationObj)
            {
                for(Int32 i = 1; i <= iNeedAdd; i++)
                {
                    tmpGO = m_ScrollView_DunList_OneDuplicationObj.gameObject;
                    if(mCanCreateDuplicationList.Count > 0)
                    {
                        tmpGO = NGUITools.AddChild(m_ScrollView_DunList_Grid.gameObject, tmpGO);
                    }
                    tmpToggle = Game.Utility.g_Func.GetComponent<UIToggle>(tmpGO);
                    if (tmpToggle)
                    {
                        tmpToggle.name = string.Format("Dup_{0:D}", i);
                        tmpToggle.onChange.Clear();
                        EventDelegate tmpEvent = new EventDelegate(this, "DoClickDuplicationObj");
                        tmpEvent.parameters[0].value = tmpToggle;
                        // This parameter first gets the row's pool position plus one; the loop
                        // below overwrites it with the sorted index plus one on every open.
                        tmpEvent.parameters[1].value = (Int32)(mCanCreateDuplicationList.Count + 1);
                        tmpToggle.onChange.Add(tmpEvent);
                        tmpToggle.value = false;
                        tmpToggle.group = Game.Const.gFormConst.C_OneDuplicationObj_GroupNo;
                    }
                    cOneCanCreateDuplication = new COneCanCreateDuplication();
                    cOneCanCreateDuplication.OneDuplicationObj = tmpGO.transform;
                    cOneCanCreateDuplication.Label_dunname = Game.Utility.g_Func.GetChildComponent<UILabel>(tmpGO, C_ScrollView_DunList_Label_dunname);
                    cOneCanCreateDuplication.Toggle = tmpToggle;
                    mCanCreateDuplicationList.Add(cOneCanCreateDuplication);
                }
            }
            //
            for(Int32 i = 0; i < DuplicationManager.dmCnt; i++)
            {
                if(i >= mCanCreateDuplicationList.Count)
                {
                    break;
                }
                if(i < iCanCreateListNum)
                {
                    Game.Utility.g_Func.SetGOActive(mCanCreateDuplicationList[i].OneDuplicationObj, true);
                    // SortDmSceneList maps a display row to an OwnDmScene index. With entries 2,
                    // 0, 1, row 0 shows OwnDmScene[2] and its toggle passes 3 to
                    // DoClickDuplicationObj.
                    iSortIdx = DuplicationManager.SortDmSceneList[i];
                    if(mCanCreateDuplicationList[i].Toggle)
                    {
                        if (mCanCreateDuplicationList[i].Toggle.onChange.Count > 0)
                        {
                            mCanCreateDuplicationList[i].Toggle.onChange[0].parameters[1].value = (Int32)(iSortIdx + 1);
                        }
                        // A row left selected from an earlier open is switched off. NGUI ignores
                        // setting a grouped toggle to false unless optionCanBeNone is set, so the
                        // flag is raised just for this change.
                        if (mCanCreateDuplicationList[i].Toggle.value == true)
                        {
                            mCanCreateDuplicationList[i].Toggle.optionCanBeNone = true;
                            mCanCreateDuplicationList[i].Toggle.value = false;
                            mCanCreateDuplicationList[i].Toggle.optionCanBeNone = false;
                        }
                    }
                    dmName = Game.Data.DataMgrs.SceneData.GetName(DuplicationManager.OwnDmScene[iSortIdx].dmId);
                    Game.Utility.g_Func.SetLabelShow(mCanCreateDuplicationList[i].Label_dunname, dmName);
                }
                else
                {
                    Game.Utility.g_Func.SetGOActive(mCanCreateDuplicationList[i].OneDuplicationObj, false);
                }
            }
            //-------------
            m_ScrollView_DunList_Grid.enabled = true;
        }
        
        // The detail labels and the input text are blanked on each open, since no row is selected
        // yet.
        Game.Utility.g_Func.SetLabelShow(m_Duncontent_Label_name, string.Empty);
        Game.Utility.g_Func.SetLabelShow(m_Duncontent_Label_people, string.Empty);
        Game.Utility.g_Func.SetLabelShow(m_Duncontent_Label_leve, string.Empty);
        Game.Utility.g_Func.SetLabelShow(m_Duncontent_Label_guild, string.Empty);
        Game.Utility.g_Func.SetLabelShow(m_Duncontent_Label_timed, string.Empty);
        Game.Utility.g_Func.SetLabelShow(m_Duncontent_Label_descriptiond, string.Empty);
        Game.Utility.g_Func.SetLabelShow(m_Duncontent_InputMsg.label, string.Empty);
    }

    /// <summary>
    /// Deselects any chosen row the same way as on open, hides the page and forgets the selection,
    /// so DoCreatedun refuses until a row is picked again.
    /// </summary>
    private void DoCloseCreatedunPage()
    {
        for (int i = 0; i < mCanCreateDuplicationList.Count; i++)
        {
            if (mCanCreateDuplicationList[i].Toggle && mCanCreateDuplicationList[i].Toggle.value == true)
            {
                mCanCreateDuplicationList[i].Toggle.optionCanBeNone = true;
                mCanCreateDuplicationList[i].Toggle.value = false;
                mCanCreateDuplicationList[i].Toggle.optionCanBeNone = false;
            }
        }
        Game.Utility.g_Func.SetGOActive(m_Createdunpage, false);
        m_iSelectCreateDunIdx = 0;
    }

    /// <summary>
    /// Toggle handler of a create-page row. For the newly selected row it stores the 1-based
    /// OwnDmScene index in m_iSelectCreateDunIdx and fills the detail labels from the scene table.
    /// </summary>
    private void DoClickDuplicationObj(UIToggle uiToggle, Int32 iIdx)
    {
        if(uiToggle == null)
        {
            return;
        }
        if(uiToggle.value == false)
        {
            return;
        }
        if(iIdx <= 0)
        {
            return;
        }
        // Selecting the entry that is already stored draws nothing new.
        if(m_iSelectCreateDunIdx == iIdx)
        {
            return;
        }
        if (DuplicationManager == null)
        {
            return;
        }
        m_iSelectCreateDunIdx = iIdx;
        iIdx--;
        if(iIdx >= DuplicationManager.dmCnt)
        {
            return;
        }
        if(DuplicationManager.OwnDmScene[iIdx].dmId == 0)
        {
            return;
        }
        COneSceneData cCreateDupData = Game.Data.DataMgrs.SceneData.FindOne(DuplicationManager.OwnDmScene[iIdx].dmId);
        if(cCreateDupData.ID == 0)
        {
            return;
        }
        Game.Utility.g_Func.SetLabelShow(m_Duncontent_Label_name, cCreateDupData.Name);
        // IsDupMis is shown as the member count; the choose page uses the same field as its
        // needed-member total.
        Game.Utility.g_Func.SetLabelShow(m_Duncontent_Label_people, cCreateDupData.IsDupMis.ToString());
        Game.Utility.g_Func.SetLabelShow(m_Duncontent_Label_leve, cCreateDupData.DupLimitLv.ToString());
        if (cCreateDupData.IsOrg == 1)
        {
            Game.Utility.g_Func.SetLabelShow(m_Duncontent_Label_guild, "有");
        }
        else
        {
            Game.Utility.g_Func.SetLabelShow(m_Duncontent_Label_guild, "无");
        }        
        Game.Utility.g_Func.SetLabelShow(m_Duncontent_Label_timed, cCreateDupData.DupLimitTime.ToString() + "分钟");
        // DupMark is one above the mark ID, so DupMark 5 reads mark 4 and shows the text of its
        // Begin step. A DupMark of 0 gives a blank description.
        if (cCreateDupData.DupMark > 0)
        {
            UInt16 wMarkIdx = (UInt16)(cCreateDupData.DupMark - 1);
            Game.Data.COneMarkData cOneMarkData = Game.Data.DataMgrs.MarkData.FindOne(wMarkIdx);
            Game.Utility.g_Func.SetLabelShow(m_Duncontent_Label_descriptiond, cOneMarkData.GetStepDesc((int)E_MarkStep.Begin));
        }
        else
        {
            Game.Utility.g_Func.SetLabelShow(m_Duncontent_Label_descriptiond, string.Empty);
        }
    }

    /// <summary>
    /// Create button. It checks in order: an entry is chosen, status is INIT, no fight wait, no
    /// stall, the scene exists, the army group rule, message length and characters, level, and the
    /// daily mark. Most failures show a short message and stop; otherwise it sends DunCreat and
    /// closes the page.
    /// </summary>
    private void DoCreatedun()
    {
        UInt16 wBitIdx = 0;
        byte byMissionNumber = 0;
        Cplayer player = WL.InGamePlayer;
        if (player == null)
        {
            return;
        }
        if(m_iSelectCreateDunIdx <= 0)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("没有选择要创造的副本", 2.0f);
            return;
        }
        {//是否处于待战状态
            if (player.DupStatus.Status != E_PlayerDupStatus.PlayerDupStatus_INIT)
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("请先离开已加入的副本", 2.0f);
                return;
            }
            if ((player.mbyWaittingFight > 0 || (WL.GameManager.OrgOccupiedBattleMgr != null && WL.GameManager.OrgOccupiedBattleMgr.mbSendJoinFight)))
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("请先离开据点战", 1.0f);
                return;
            }
            if (player.isVender || player.isStallPet || player.isStallUtensil)
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("摆摊中,取消操作", 1.0f);
                return;
            }
        }
        Int32 iIdx = m_iSelectCreateDunIdx;
        iIdx--;        
        // The stored index is 1-based, so a selection of 3 reads OwnDmScene[2].
        COneSceneData cCreateDupData = Game.Data.DataMgrs.SceneData.FindOne(DuplicationManager.OwnDmScene[iIdx].dmId);
        if (cCreateDupData.ID == 0)
        {
            return;
        }
        // As when joining, a dungeon with IsOrg 1 can be created only by a player with a non-empty
        // ArmyGroupName.
        if(cCreateDupData.IsOrg == 1 && string.IsNullOrEmpty(player.ArmyGroupName))
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("限组织创造", 2.0f);
            return;
        }
        //---------
        string sSB = string.Empty;        

        if (m_Duncontent_InputMsg && m_Duncontent_InputMsg.label)
        {
            sSB = m_Duncontent_InputMsg.value;
        }
        // The limit is 28 bytes as counted by Encoding.Default, measured before the text is
        // converted for sending; an empty message passes.
        Int32 StringByte = System.Text.Encoding.Default.GetByteCount(sSB);
        if (StringByte > 28)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("输入的讯息过长", 2.0f);
            return;
        }
        if (Game.Utility.gGameRuleFunc.IsValidStr2(sSB) == false)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("输入的字符中含有不合法的字符", 2.0f);
            return;
        }
        //---------
        if(player.Lv < cCreateDupData.DupLimitLv)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("等级不足", 2.0f);
            return;
        }
        //-------------
        if (cCreateDupData.DupMark > 0)
        {
            // DupMark is stored one above the mark ID, as for the description. A bit index of 0
            // skips the daily check. A result of 1 or more means the dungeon was already cleared
            // today, and creation is refused.
            wBitIdx = Game.Data.DataMgrs.MarkData.FindOne((UInt16)(cCreateDupData.DupMark - 1)).BitID;
            if(wBitIdx > 0)
            {
                byMissionNumber = (byte)(WL.GameManager.HumManage.DetectBitMission(wBitIdx));
            }            
            if (byMissionNumber >= 1)
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("今日已解过此副本", 2.0f);
                return;
            }
        }
        //---------
        sSB = Game.Utility.GTransWordsFunc.Unicode_StrToChar(sSB);
        // Body: the scene ID packed as a word, then the converted message's length as a single
        // byte, then the converted message itself.
        string content = CBaseConnect.WordToChar(cCreateDupData.ID) + CBaseConnect.ByteToChar((byte)sSB.Length) + sSB;
        WL.GameManager.FConnect.SedMessage((byte)E_ConnectType.GSActivities, (byte)E_ActivitiesCType.DunCreat, content); 

        // After sending, the page is closed, which resets the selection, and the input text is
        // cleared.
        DoCloseCreatedunPage();
        if(m_Duncontent_InputMsg && m_Duncontent_InputMsg.label)
        {
            m_Duncontent_InputMsg.value = string.Empty;
        }
    }

    /// <summary>
    /// The four page-turning handlers change m_iCurrentPage only when it would actually move, then
    /// request that page. With 3 pages while on page 3, the next arrow does nothing; the first
    /// arrow sets page 1 and sends.
    /// </summary>
    private void DoPrePage()
    {
        if(m_iCurrentPage > 1)
        {
            m_iCurrentPage--;
            C_GSSendGetPageInfo();
        }
    }

    private void DoNextPage()
    {
        if(m_iCurrentPage < m_iTotalPage)
        {
            m_iCurrentPage++;
            C_GSSendGetPageInfo();
        }
    }

    private void DoGoToFirst()
    {
        if(m_iCurrentPage != 1)
        {
            m_iCurrentPage = 1;
            C_GSSendGetPageInfo();
        }
    }

    private void DoGoToLast()
    {
        if(m_iCurrentPage != m_iTotalPage)
        {
            m_iCurrentPage = m_iTotalPage;
            C_GSSendGetPageInfo();
        }
    }
    /******************向服务器请求翻页信息**************************/
    private void C_GSSendGetPageInfo()
    {
        // Clamps the page into 1 to m_iTotalPage before sending it as a single byte. Page 0
        // becomes 1, and page 5 with 4 pages becomes 4.
        if(m_iCurrentPage <= 0)
        {
            m_iCurrentPage = 1;
        }
        if(m_iCurrentPage > m_iTotalPage)
        {
            m_iCurrentPage = m_iTotalPage;
        }
        string content = CBaseConnect.ByteToChar((byte)m_iCurrentPage);
        WL.GameManager.FConnect.SedMessage((byte)E_ConnectType.GSActivities, (byte)E_ActivitiesCType.DunPageInfo, content);
    }

    /// <summary>
    /// Redraws the choose page from DuplicationInfo: the page label and the four slots. A slot is
    /// hidden when the manager's list is shorter or the scene number is 0; otherwise it shows a
    /// name, joined/needed members, the level limit and the creator's message.
    /// </summary>
    public void SetCurrentCreateDunList()
    {
        if(DuplicationManager == null)
        {
            return;
        }
        // The manager's page numbers replace the local ones, so a page requested by the arrows
        // shows up only when this runs.
        m_iCurrentPage = (int)(DuplicationManager.DuplicationInfo.byNowPage);
        m_iTotalPage = (int)(DuplicationManager.DuplicationInfo.byTotalPage);
        CDuplicationManager.rOneDuplicationInfo cOneDuplicationInfo = new CDuplicationManager.rOneDuplicationInfo();
        COneSceneData cSceneData = new COneSceneData();
        for (Int32 i = 0; i < DuplicationList.Length; i++)
        {
            if(i >= DuplicationManager.DuplicationInfo.DuplicationInfoList.Count)
            {
                Game.Utility.g_Func.SetGOActive(DuplicationList[i].Whitebackground, false);
                continue;
            }
            cOneDuplicationInfo = DuplicationManager.DuplicationInfo.DuplicationInfoList[i];
            if (cOneDuplicationInfo.wSceneNo == 0)
            {
                Game.Utility.g_Func.SetGOActive(DuplicationList[i].Whitebackground, false);
                continue;
            }
            cSceneData = Game.Data.DataMgrs.SceneData.FindOne(cOneDuplicationInfo.wSceneNo);            
            if(cSceneData.ID <= 0)
            {
                continue;
            }
            Game.Utility.g_Func.SetGOActive(DuplicationList[i].Whitebackground, true);
            // A dungeon with IsOrg 0 shows the scene name; any other value shows the entry's
            // strOrg text instead.
            if (cSceneData.IsOrg == 0)
            {
                Game.Utility.g_Func.SetLabelShow(DuplicationList[i].Whitebackground_Label_Dunname, cSceneData.Name);
            }
            else
            {
                Game.Utility.g_Func.SetLabelShow(DuplicationList[i].Whitebackground_Label_Dunname, cOneDuplicationInfo.strOrg);
            }
            // Members read joined/needed, so byJoinCount 2 with IsDupMis 4 shows 2/4.
            Game.Utility.g_Func.SetLabelShow(DuplicationList[i].Whitebackground_Label_DunMember, string.Format("{0:D}/{1:D}", cOneDuplicationInfo.byJoinCount, cSceneData.IsDupMis));
            Game.Utility.g_Func.SetLabelShow(DuplicationList[i].Whitebackground_Label_DunLevel, cSceneData.DupLimitLv.ToString());
            Game.Utility.g_Func.SetLabelShow(DuplicationList[i].Whitebackground_Label_Dunmessage, cOneDuplicationInfo.MsgDesc);            
        }
        if(m_Grid_DunList)
        {
            m_Grid_DunList.enabled = true;
        }
        // The page label reads current/total, for example 1/3.
        Game.Utility.g_Func.SetLabelShow(m_Smallbackground_Label, string.Format("{0:D}/{1:D}", m_iCurrentPage, m_iTotalPage));       
    }

    /// <summary>
    /// Asks for confirmation; DoInfoEnter runs only if the player accepts.
    /// </summary>
    private void DoEnterDup()
    {
        Game.Logic.UIHandle.WarningMsgForm.showMsg(new System.Action(this.DoInfoEnter), Game.Utility.g_Func.DoNothing(), "是否确定要进入目前副本场景?");        
    }

    /// <summary>
    /// Confirmed transfer into the current dungeon. It is refused when transfers are forbidden,
    /// when the player's scene is 11094, or while byTraOrgIdx is nonzero; otherwise it sends
    /// DunTrans with an empty body.
    /// </summary>
    private void DoInfoEnter()
    {
        Cplayer player = WL.InGamePlayer;
        if (player == null)
        {
            return;
        }
        if (Game.Utility.gGameRuleFunc.IsForbidTrans())
        {
            return;
        }
        if (player.SceneNum == 11094)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此处无法传送", 2.0f);
            return;
        }
        //判断处于交易和扩展背包状态直接跳出
        if (player.byTraOrgIdx != 0)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("请先离开大型交通工具", 2.0f);
            return;
        }
        WL.GameManager.FConnect.SedMessage((byte)E_ConnectType.GSActivities, (byte)E_ActivitiesCType.DunTrans, string.Empty);
    }

    /// <summary>
    /// Both leave buttons end here; DoInfoLeave runs only if the player accepts.
    /// </summary>
    private void DoLeavedun()
    {        
        Game.Logic.UIHandle.WarningMsgForm.showMsg(new System.Action(this.DoInfoLeave), Game.Utility.g_Func.DoNothing(), "是否确定要离开目前的副本?");
    }

    /// <summary>
    /// Confirmed leave: refused while War_Style is not War_None, otherwise sends DunQuit with an
    /// empty body.
    /// </summary>
    private void DoInfoLeave()
    {
        Cplayer player = WL.InGamePlayer;
        if (player == null)
        {
            return;
        }
        if (player.War_Style != E_WarType.War_None)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("战斗中无法使用", 2.0f);
            return;
        }

        WL.GameManager.FConnect.SedMessage((byte)E_ConnectType.GSActivities, (byte)E_ActivitiesCType.DunQuit, string.Empty);              
    }

    public bool GetVisible()
    {
        return base.Visible;
    }

    /// <summary>
    /// Returns false when the panel was never bound; otherwise returns the panel object's own
    /// active flag, not its state in the hierarchy.
    /// </summary>
    public bool GetDunjoininfoActive()
    {
        bool bVisible = false;
        if(m_Dunjoininfo == null)
        {
            return bVisible;
        }
        return m_Dunjoininfo.gameObject.activeSelf;
    }

    public E_Page GetNowChoosePage()
    {
        return m_EPage;
    }

    /// <summary>
    /// The activity widgets switch together, except that the explanation panel and the day label
    /// are hidden in both cases. The dungeon prompt takes the opposite state, so closing the
    /// activity page shows it.
    /// </summary>
    private void SetActivityPageObjActive(bool bActive)
    {
        Game.Utility.g_Func.SetGOActive(m_Btn_TransTo, bActive);
        Game.Utility.g_Func.SetGOActive(m_List, bActive);
        Game.Utility.g_Func.SetGOActive(m_Pn_Explain, false);
        Game.Utility.g_Func.SetGOActive(m_Title, bActive);
        Game.Utility.g_Func.SetGOActive(m_background_Label_Day, false);
        Game.Utility.g_Func.SetGOActive(m_background_Label_noactivity, bActive);
        Game.Utility.g_Func.SetGOActive(m_Label_Dunprompt, !bActive);
    }

    private void SetCooperateFightPageObjActive(bool bActive)
    {
        //此处也不能关闭大的物件，否则待战页面中的队伍选择不能正确的清0
        Game.Utility.g_Func.SetGOActive(m_TeamFight, bActive);
    }

    /// <summary>
    /// Replaces the head atlas only when the atlas for this sex and head style differs from the
    /// sprite's current one. The old atlas object is destroyed, then the sprite gets a fixed sprite
    /// name, the palette and a pixel-perfect size. When the atlas already matches, nothing is
    /// redrawn, including the palette.
    /// </summary>
    private void SetHeadPic(UISprite HeadPic, byte bySex, byte byHeadStyle, Game.Type.Role.rPallet pallet)
    {
        if (HeadPic == null)
        {
            return;
        }
        UIAtlas prifab = CRoleAction.GetHeadPic(bySex, byHeadStyle);
        if (HeadPic.atlas != prifab)
        {
            if (HeadPic.atlas != null)
            {
                Game.Utility.g_Func.DestroyAndGC(HeadPic.atlas.gameObject, false, false);
            }
            HeadPic.atlas = prifab;
            HeadPic.spriteName = "01-1";
            Game.Utility.gGameRuleFunc.SetShowInfoHeadPic(HeadPic, pallet, true);
            HeadPic.MakePixelPerfect();
        }
    }

    /// <summary>
    /// Maps the element value to one of five icon names; an unknown value leaves the current sprite
    /// name unchanged.
    /// </summary>
    private void SetElement(UISprite uipic, byte byElement)
    {
        if(uipic == null)
        {
            return;
        }
        switch((Game.Type.E_ElementType)byElement)
        {
            case E_ElementType.None:
                uipic.spriteName = "Icon_Element_0_1";
                break;
            case E_ElementType.Earth:
                uipic.spriteName = "Icon_Element_1_1";
                break;
            case E_ElementType.Water:
                uipic.spriteName = "Icon_Element_2_1";
                break;
            case E_ElementType.Fire:
                uipic.spriteName = "Icon_Element_3_1";
                break;
            case E_ElementType.Wind:
                uipic.spriteName = "Icon_Element_4_1";
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// A job other than None gets its sprite name from GetJobSpriteName2 and is shown; None clears
    /// the name and hides the icon.
    /// </summary>
    private void SetJob(UISprite uipic, Game.Type.E_CareerType eCareerType)
    {
        if(uipic == null)
        {
            return;
        }
        if(eCareerType != Game.Type.E_CareerType.None)
        {
            string sJobSprite = Game.Utility.gGameRuleFunc.GetJobSpriteName2((E_CareerType)eCareerType);
            uipic.spriteName = sJobSprite;
            Game.Utility.g_Func.SetGOActive(uipic, true);
        }
        else
        {
            uipic.spriteName = string.Empty;
            Game.Utility.g_Func.SetGOActive(uipic, false);
        }
    }
    /// <summary>
    /// Shows the count in the prompt's level label, with negative values shown as 0; does nothing
    /// when the label was not bound.
    /// </summary>
    public void SetDupStartInfo(Int32 wDupStartCount)
    {
        if(m_Label_Dunprompt_Label_Level == null)
        {
            return;
        }
        if(wDupStartCount < 0)
        {
            wDupStartCount = 0;
        }
        Game.Utility.g_Func.SetLabelShow(m_Label_Dunprompt_Label_Level, wDupStartCount.ToString());
    }

    /// <summary>
    /// Resets the tab strip before a page is chosen. Each tab that is on is switched off. The Info
    /// and Member tabs are shown only while the player's DupStatus.Scene is above 0, and the
    /// feature flags decide which of the other tabs, and the strip itself, appear.
    /// </summary>
    private void SetPageBtnActive()
    {
        if(m_Page_Button == null)
        {
            return;
        }
        if(DuplicationManager == null)
        {
            return;
        }
        Cplayer player = WL.InGamePlayer;
        if(player == null)
        {
            return;
        }

        //NGUI底层在选择后会发送信息给tabbutton，当设置tabbutton时会认为是再次选择，所以会导致底层的tablelsit的值有问题，所以每次需要重置一次
        if(m_Page_Button_Btn_Duninfo && m_Page_Button_Btn_Duninfo.value)
        {
            m_Page_Button_Btn_Duninfo.optionCanBeNone = true;
            m_Page_Button_Btn_Duninfo.value = false;
            m_Page_Button_Btn_Duninfo.optionCanBeNone = false;
        }
        if(m_Page_Button_Btn_Dunmember && m_Page_Button_Btn_Dunmember.value)
        {
            m_Page_Button_Btn_Dunmember.optionCanBeNone = true;
            m_Page_Button_Btn_Dunmember.value = false;
            m_Page_Button_Btn_Dunmember.optionCanBeNone = false;
        }
        if(m_Page_Button_Btn_Selectdun && m_Page_Button_Btn_Selectdun.value)
        {
            m_Page_Button_Btn_Selectdun.optionCanBeNone = true;
            m_Page_Button_Btn_Selectdun.value = false;
            m_Page_Button_Btn_Selectdun.optionCanBeNone = false;
        }
        if(m_Page_Button_Btn_Activity && m_Page_Button_Btn_Activity.value)
        {
            m_Page_Button_Btn_Activity.optionCanBeNone = true;
            m_Page_Button_Btn_Activity.value = false;
            m_Page_Button_Btn_Activity.optionCanBeNone = false;
        }
        if(m_Page_Button_Btn_TeamFight && m_Page_Button_Btn_TeamFight.value)
        {
            m_Page_Button_Btn_TeamFight.optionCanBeNone = true;
            m_Page_Button_Btn_TeamFight.value = false;
            m_Page_Button_Btn_TeamFight.optionCanBeNone = false;
        }
        // Any positive Scene shows the Info and Member tabs; a Scene of 0 hides both.
        bool bActive = player.DupStatus.Scene > 0;
        Game.Utility.g_Func.SetGOActive(m_Page_Button_Btn_Duninfo, bActive);
        Game.Utility.g_Func.SetGOActive(m_Page_Button_Btn_Dunmember, bActive);
        if (WL.GameManager != null)
        {
            if(WL.GameManager.UseCooperatePage || WL.GameManager.UseDuplicationForm)
            {
                Game.Utility.g_Func.SetGOActive(m_Page_Button, true);
                Game.Utility.g_Func.SetGOActive(m_Page_Button_Btn_Activity, true);

                // Without the dungeon form, the Info and Member tabs stay hidden whatever the
                // player's status.
                if (!WL.GameManager.UseDuplicationForm)
                {
                    Game.Utility.g_Func.SetGOActive(m_Page_Button_Btn_Duninfo, false);
                    Game.Utility.g_Func.SetGOActive(m_Page_Button_Btn_Dunmember, false);
                }

                Game.Utility.g_Func.SetGOActive(m_Page_Button_Btn_Selectdun, WL.GameManager.UseDuplicationForm);
                Game.Utility.g_Func.SetGOActive(m_Page_Button_Btn_TeamFight, WL.GameManager.UseCooperatePage);         
            }
            else
            {
                Game.Utility.g_Func.SetGOActive(m_Page_Button, false);
            }
        }        
        m_Page_Button.enabled = true;
    }

    /// <summary>
    /// Resets the tabs, then selects Info when the player has a dungeon scene and the choose page
    /// otherwise. It does nothing when the dungeon form is switched off.
    /// </summary>
    public void SetChoosePageByDupStatus()
    {
        Cplayer player = WL.InGamePlayer;
        if (player == null)
        {
            return;
        }

        if(WL.GameManager != null && WL.GameManager.UseDuplicationForm == false)
        {
            return;
        }

        SetPageBtnActive();
        if (player.DupStatus.Scene > 0)
        {
            DoChooseDupInfoPage();
        }
        else
        {           
            DoChooseSelectDupPage();
        }
    }       
}
