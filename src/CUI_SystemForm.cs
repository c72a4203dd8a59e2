/*
 * Drives the system settings window. OnCreateDo finds child widgets of m_oShow by name and binds
 * their clicks, and OnShowStateChange repaints the toggles and volume bars each time the form
 * becomes visible. Each toggle button flips a switch in Flags.Systems and then redraws from the
 * stored value, so the flag array, not the button, holds the state. Sub-panels for changing
 * server, changing title, redeeming a serial and downloading all files open and close inside the
 * same form. Server and respawn choices are kept in fields between a pick and a later confirm,
 * which then sends the request through WL.GameManager.FConnect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Game.Data;
using Game.Utility;
using Game.Logic;
using Game.Type;
using Game.Connect;

public class CUI_SystemForm : CBaseForm
{
    private UIButton m_Btn_PK;
    private UIButton m_Btn_JoinFight;
    private UIButton m_Btn_ReturnBorn;
    private UIButton m_Btn_BGM;
    private UIButton m_Btn_AddBGMVol;
    private UIButton m_Btn_DecBGMVol;
    private UISprite m_Bar_BGMVol;
    private UIButton m_Btn_SEB;
    private UIButton m_Btn_AddSEBVol;
    private UIButton m_Btn_DecSEBVol;
    private UISprite m_Bar_SEBVol;
    private UIButton m_Btn_Logout;
    private UILabel m_Label_Account;
    private UIButton m_Btn_Group;
    private UIButton m_Btn_TradeItem;
    private UIButton m_Btn_OthersName;
    private UIButton m_Btn_OthersPlayer;
    private UILabel m_Label_Player;
    //兑换序号
    private UIButton m_Btn_SerialExchange;
    //会员系统
    private UIButton m_Btn_BindMember;
    //资源下载
    private UIButton m_Btn_Download;
    private UISlider m_DLSlider;

    private UIButton m_Btn_tent;

    private UIButton m_Btn_Channel;
    private UIButton m_Btn_RoleInfo;
    private UIButton m_Btn_FightCamera;
    private UIButton m_Btn_BlackList;
    private UIButton m_Btn_Close;
    private UIButton m_Btn_X;

    private GameObject m_Form_ChangeGS;
    private GameObject m_Form_ChangeTitle;
    private GameObject m_Form_SerialExchange;
    private GameObject m_Form_downloading;
    private UIInput m_SerialInput;
    /// <summary>
    /// Index into CurrentDBInfoList of the entry whose DBNo equals ServerID / 100. OnCreateDo sets
    /// it, and it stays 0 if no entry matches. The Label_Server text and StartChangeGS both read
    /// it.
    /// </summary>
    private int DBidx;
    /// <summary>
    /// Respawn target picked in OnSelectRebornPos. DoSelectReturn sends it after the player
    /// confirms, so it holds the last pick between the two dialogs.
    /// </summary>
    private byte BackChoose = (byte)FurSceneNormalType.NoobBeach;
    /// <summary>
    /// -1 means no game server row is chosen, and StartChangeGS does nothing until SelectGSBtnFunc
    /// stores a row index. It is reset when the form is created and each time the server panel is
    /// toggled.
    /// </summary>
    private int SelectGSidx = -1;

    public UIInput SerialInput
    {
        get { return m_SerialInput; }
        set { m_SerialInput = value; }
    }

    /// <summary>
    /// These are prefixes. ChangeBtnOnSprite and ChangeBtnOffSprite append 1, 2 or 3 for the
    /// normal, hover and pressed states, so Btn_On_1-0 plus 1 gives Btn_On_1-01.
    /// </summary>
    private const string C_OpenSpriteName = "Btn_On_1-0";
    private const string C_CloseSpriteName = "Btn_Off_1-0";
    /// <summary>
    /// Camp and PK buttons use one sprite for all three states. The sprite depends on whether the
    /// switch status is 2 or anything else.
    /// </summary>
    private const string C_Btn_CampOpen = "Btn_On_4-01";
    private const string C_Btn_CampSmall = "Btn_Off_4-01";
    //PK按钮图档名
    private const string C_Btn_PKOpen = "Btn_On_5-02";
    private const string C_Btn_PKClose = "Btn_Off_5-02";

    /// <summary>
    /// Size of one volume click. The decrease handlers pass the same size as a literal -0.05f.
    /// </summary>
    private const float C_ChangVolumAmount = 0.05f;

    public override string MyObjName
    {
        get
        {
            return "Form_System";
        }
    }

    private void Start()
    {
    }

    /// <summary>
    /// Refreshes the progress bar every frame, but only while the download panel is shown and the
    /// slider was found.
    /// </summary>
    private void Update()
    {
        if (m_Form_downloading != null && m_Form_downloading.activeSelf && m_DLSlider != null)
        {
            if (WL.GameManager.DownloadManager.DownloadAllFileCount > 0)
            {
                // Progress is the share of files no longer in the pending list. For example, 200
                // files in total with 50 still listed gives 1 - 50/200 = 0.75. The float casts
                // keep the division from truncating to 0.
                m_DLSlider.value = 1 - ((float)WL.GameManager.DownloadManager.DownloadAllFileList.Count / (float)WL.GameManager.DownloadManager.DownloadAllFileCount);
            }
            else
            {
                // A zero total shows a full bar, which also keeps the zero divisor out of the
                // division above.
                m_DLSlider.value = 1;
            }
        }
    }

    /// <summary>
    /// Runs only when the form's root m_oShow exists. Each widget is looked up by child name and
    /// skipped if absent, leaving its field null; the refresh helpers check for null before using
    /// it.
    /// </summary>
    public override void OnCreateDo()
    {
        if (!m_oShow)
            return;
        var uiWidget = m_oShow.transform.FindChild("Btn_PK");
        if (uiWidget != null)
        {
            m_Btn_PK = uiWidget.gameObject.GetComponent<UIButton>();
            if (m_Btn_PK != null)
            {
                // Handlers are bound by method name strings, so renaming a handler method means
                // updating these strings as well.
                m_Btn_PK.onClick.Add(new EventDelegate(this, "OnClickPK"));
                // Draws the PK button from switch index 1 straight away, before the form is first
                // shown.
                ChangePKBtnPic(m_Btn_PK, 1);
            }
        }
        uiWidget = m_oShow.transform.FindChild("Btn_JoinFight");
        if (uiWidget != null)
        {
            m_Btn_JoinFight = uiWidget.gameObject.GetComponent<UIButton>();
            if (m_Btn_JoinFight != null)
            {
                m_Btn_JoinFight.onClick.Add(new EventDelegate(this, "OnClickJoinFight"));
                RefreshBtnWithFlag(m_Btn_JoinFight, 2);
            }
        }
        uiWidget = m_oShow.transform.FindChild("Btn_Return");
        if (uiWidget != null)
        {
            m_Btn_ReturnBorn = uiWidget.gameObject.GetComponent<UIButton>();
            if (m_Btn_ReturnBorn != null)
            {
                m_Btn_ReturnBorn.onClick.Add(new EventDelegate(this, "OnClickReturn"));
            }
        }
        g_Func.UIBtnAddClickMethod(m_oShow, "Btn_ChangeServer", this, "OpenChangeServer");
        uiWidget = m_oShow.transform.FindChild("ChangeServer");
        if (uiWidget != null)
        {
            m_Form_ChangeGS = uiWidget.gameObject;
            // Btn_X here calls OpenChangeServer, which toggles the panel, so it works as the
            // panel's close button.
            g_Func.UIBtnAddClickMethod(m_Form_ChangeGS, "Btn_X", this, "OpenChangeServer");
            g_Func.UIBtnAddClickMethod(m_Form_ChangeGS, "Btn_OK", this, "StartChangeGS");
            GameObject gobj2 = m_Form_ChangeGS.transform.Find("Scroll View/Grid").gameObject;
            GameObject gobj = m_Form_ChangeGS.transform.Find("Scroll View/Grid/0").gameObject;
            for (int i = 0; i < Game.Data.DataMgrs.SerIPData.CurrentDBInfoList.Count; i++)
            {
                // Only the entry for the current database is used. For example, ServerID 305 gives
                // DBNo 3, and the current row is j == 305 % 100 - 1 = 4.
                if(Game.Data.DataMgrs.SerIPData.CurrentDBInfoList[i].DBNo != WL.GameManager.ServerID / 100)
                {
                    continue;
                }
                DBidx = i;
                for (int j = 0; j < Game.Data.DataMgrs.SerIPData.CurrentDBInfoList[i].GSIpList.Count; j++)
                {
                    UIButton btnRes;
                    // Row 0 is the template already in the grid. Later rows are cloned from it and
                    // named by their index so that SelectGSBtnFunc can parse the index back from
                    // the name.
                    if (j > 0)
                    {
                        btnRes = CDupFunc.CloneGameObject<UIButton>(gobj, new Vector3(0f, 0f));
                        btnRes.name = j.ToString();
                    }
                    btnRes = g_Func.CreateBtnClick(gobj2, j.ToString(), j.ToString(), this, "SelectGSBtnFunc");
                    uiWidget = btnRes.transform.Find("Lable_Server");
                    UILabel uiLabel = uiWidget.GetComponent<UILabel>();
                    // The row for the server the player is on is disabled and gets a prefix
                    // marking it as current, so it cannot be picked.
                    if (j == (WL.GameManager.ServerID % 100) - 1)
                    {
                        btnRes.isEnabled = false;
                        uiLabel.text = "目前 " + Game.Data.DataMgrs.SerIPData.CurrentDBInfoList[i].DBName + "-" + Game.Data.DataMgrs.SerIPData.CurrentDBInfoList[i].GSIpList[j].Name;
                    }
                    else
                    {
                        btnRes.isEnabled = true;
                        uiLabel.text = "" + Game.Data.DataMgrs.SerIPData.CurrentDBInfoList[i].DBName + "-" + Game.Data.DataMgrs.SerIPData.CurrentDBInfoList[i].GSIpList[j].Name;
                    }
                }
            }
        }
        //兑换序号
        m_Btn_SerialExchange = g_Func.UIBtnAddClickMethod(m_oShow, "Btn_SerialExchange", this, "OpenSerialExchange");
        // This button is shown only when the GameManager flag read here is false. The bind-member
        // button below follows the same rule.
        g_Func.SetGOActive(m_Btn_SerialExchange,!WL.GameManager.isReview);

        uiWidget = m_oShow.transform.FindChild("SerialExchange");
        if (uiWidget != null)
        {
            m_Form_SerialExchange = uiWidget.gameObject;
            g_Func.UIBtnAddClickMethod(m_Form_SerialExchange, "Btn_X", this, "OpenSerialExchange");
            // Btn_X toggles the serial panel closed, and Btn_OK sends the typed code.
            g_Func.UIBtnAddClickMethod(m_Form_SerialExchange, "Btn_OK", this, "StartSerialExchange");
            uiWidget = m_Form_SerialExchange.transform.FindChild("Input");
            if (uiWidget != null)
            {
                m_SerialInput = uiWidget.gameObject.GetComponent<UIInput>();
            }
        }
        //会员系统
        m_Btn_BindMember = g_Func.UIBtnAddClickMethod(m_oShow, "Btn_BindMember", this, "BindMember");
        g_Func.SetGOActive(m_Btn_BindMember, !WL.GameManager.isReview);

        uiWidget = m_oShow.transform.FindChild("Label_Account");
        if (uiWidget != null)
        {
            m_Label_Account = uiWidget.gameObject.GetComponent<UILabel>();
            // The account name is filled in only when the in-game player already exists at
            // creation time.
            if (m_Label_Account != null && WL.InGamePlayer != null)
            {
                m_Label_Account.text = WL.InGamePlayer.Account;
            }
        }
        m_Btn_Logout = g_Func.GetChildComponent<UIButton>(m_oShow, "Btn_LogOut");
        if (m_Btn_Logout)
        {
            // Logout and, further down, Btn_Exit are bound to static CGame methods rather than to
            // handlers on this form.
            m_Btn_Logout.onClick.Add(new EventDelegate(CGame.DoAskLogout));
        }
        uiWidget = m_oShow.transform.FindChild("Btn_BGM");
        if (uiWidget != null)
        {
            m_Btn_BGM = uiWidget.gameObject.GetComponent<UIButton>();
            if (m_Btn_BGM != null)
            {
                m_Btn_BGM.onClick.Add(new EventDelegate(this, "OnClickBGM"));
            }
        }
        uiWidget = m_oShow.transform.FindChild("Btn_AddBGM");
        if (uiWidget != null)
        {
            m_Btn_AddBGMVol = uiWidget.gameObject.GetComponent<UIButton>();
            if (m_Btn_AddBGMVol != null)
            {
                m_Btn_AddBGMVol.onClick.Add(new EventDelegate(this, "OnClickAddBGMVol"));
            }
        }
        uiWidget = m_oShow.transform.FindChild("Btn_DecBGM");
        if (uiWidget != null)
        {
            m_Btn_DecBGMVol = uiWidget.gameObject.GetComponent<UIButton>();
            if (m_Btn_DecBGMVol != null)
            {
                m_Btn_DecBGMVol.onClick.Add(new EventDelegate(this, "OnClickDecBGMVol"));
            }
        }
        uiWidget = m_oShow.transform.FindChild("Bar_BGMVol");
        if (uiWidget != null)
        {
            m_Bar_BGMVol = uiWidget.gameObject.GetComponent<UISprite>();
        }
        uiWidget = m_oShow.transform.FindChild("Btn_SEB");
        if (uiWidget != null)
        {
            m_Btn_SEB = uiWidget.gameObject.GetComponent<UIButton>();
            if (m_Btn_SEB != null)
            {
                m_Btn_SEB.onClick.Add(new EventDelegate(this, "OnClickSEB"));
            }
        }
        uiWidget = m_oShow.transform.FindChild("Btn_AddSEB");
        if (uiWidget != null)
        {
            m_Btn_AddSEBVol = uiWidget.gameObject.GetComponent<UIButton>();
            if (m_Btn_AddSEBVol != null)
            {
                m_Btn_AddSEBVol.onClick.Add(new EventDelegate(this, "OnClickAddSEBVol"));
            }
        }
        uiWidget = m_oShow.transform.FindChild("Btn_DecSEB");
        if (uiWidget != null)
        {
            m_Btn_DecSEBVol = uiWidget.gameObject.GetComponent<UIButton>();
            if (m_Btn_DecSEBVol != null)
            {
                m_Btn_DecSEBVol.onClick.Add(new EventDelegate(this, "OnClickDecSEBVol"));
            }
        }
        uiWidget = m_oShow.transform.FindChild("Bar_SEBVol");
        if (uiWidget != null)
        {
            m_Bar_SEBVol = uiWidget.gameObject.GetComponent<UISprite>();
        }
        uiWidget = m_oShow.transform.FindChild("Btn_Close");
        if (uiWidget != null)
        {
            m_Btn_Close = uiWidget.gameObject.GetComponent<UIButton>();
            if (m_Btn_Close != null)
            {
                // Btn_Close and Btn_X both only hide the form.
                m_Btn_Close.onClick.Add(new EventDelegate(this, "Disappear"));
            }
        }
        uiWidget = m_oShow.transform.FindChild("Btn_X");
        if (uiWidget != null)
        {
            m_Btn_X = uiWidget.gameObject.GetComponent<UIButton>();
            if (m_Btn_X != null)
            {
                m_Btn_X.onClick.Add(new EventDelegate(this, "Disappear"));
            }
        }
        uiWidget = m_oShow.transform.FindChild("Btn_Channel");
        if (uiWidget != null)
        {
            m_Btn_Channel = uiWidget.gameObject.GetComponent<UIButton>();
            if (m_Btn_Channel != null)
            {
                // Btn_Channel, Btn_RoleInfo, Btn_FightCamera and Btn_BlackList all go to
                // UnReleased, which only shows a short notice.
                m_Btn_Channel.onClick.Add(new EventDelegate(this, "UnReleased"));
            }
        }
        uiWidget = m_oShow.transform.FindChild("Btn_RoleInfo");
        if (uiWidget != null)
        {
            m_Btn_RoleInfo = uiWidget.gameObject.GetComponent<UIButton>();
            if (m_Btn_RoleInfo != null)
            {
                m_Btn_RoleInfo.onClick.Add(new EventDelegate(this, "UnReleased"));
            }
        }
        uiWidget = m_oShow.transform.FindChild("Btn_FightCamera");
        if (uiWidget != null)
        {
            m_Btn_FightCamera = uiWidget.gameObject.GetComponent<UIButton>();
            if (m_Btn_FightCamera != null)
            {
                m_Btn_FightCamera.onClick.Add(new EventDelegate(this, "UnReleased"));
            }
        }
        uiWidget = m_oShow.transform.FindChild("Btn_Group");
        if (uiWidget != null)
        {
            m_Btn_Group = uiWidget.gameObject.GetComponent<UIButton>();
            if (m_Btn_Group != null)
            {
                m_Btn_Group.onClick.Add(new EventDelegate(this, "OnClickJoinGroup"));
            }
        }
        uiWidget = m_oShow.transform.FindChild("Btn_TradeItem");
        if (uiWidget != null)
        {
            m_Btn_TradeItem = uiWidget.gameObject.GetComponent<UIButton>();
            if (m_Btn_TradeItem != null)
            {
                m_Btn_TradeItem.onClick.Add(new EventDelegate(this, "OnClickTradeItem"));
            }
        }
        uiWidget = m_oShow.transform.FindChild("Btn_BlackList");
        if (uiWidget != null)
        {
            m_Btn_BlackList = uiWidget.gameObject.GetComponent<UIButton>();
            if (m_Btn_BlackList != null)
            {
                m_Btn_BlackList.onClick.Add(new EventDelegate(this, "UnReleased"));
            }
        }
        uiWidget = m_oShow.transform.FindChild("Btn_Exit");
        if (uiWidget != null)
        {
            UIButton uiBtnTemp = uiWidget.gameObject.GetComponent<UIButton>();
            if (uiBtnTemp)
            {
                uiBtnTemp.onClick.Add(new EventDelegate(CGame.DoAskQuit));
            }
        }
        uiWidget = m_oShow.transform.FindChild("Btn_tent");
        if (uiWidget != null)
        {
            m_Btn_tent = uiWidget.gameObject.GetComponent<UIButton>();
            if (m_Btn_tent)
            {
                m_Btn_tent.onClick.Add(new EventDelegate(this, "DoChangeCampActiveStatus"));
            }
        }
        uiWidget = m_oShow.transform.FindChild("Btn_OthersName");
        if (uiWidget != null)
        {
            m_Btn_OthersName = uiWidget.gameObject.GetComponent<UIButton>();
            if (m_Btn_OthersName != null)
            {
                m_Btn_OthersName.onClick.Add(new EventDelegate(this, "OnClickOthersName"));
                RefreshBtnWithFlag(m_Btn_OthersName, 13);
            }
        }
        uiWidget = m_oShow.transform.FindChild("Btn_OthersPlayer");
        if (uiWidget != null)
        {
            m_Btn_OthersPlayer = uiWidget.gameObject.GetComponent<UIButton>();
            if (m_Btn_OthersPlayer != null)
            {
                m_Btn_OthersPlayer.onClick.Add(new EventDelegate(this, "OnClickOthersPlayer"));
                RefreshBtnWithFlag(m_Btn_OthersPlayer, 14);
            }
            // The others-player button and Label_Player are shown only when DBShowAllOtherPlayers
            // is set. The button is still bound and refreshed either way.
            g_Func.SetGOActive(m_Btn_OthersPlayer, WL.GameManager.DBShowAllOtherPlayers);
        }
        uiWidget = m_oShow.transform.FindChild("Label_Player");
        if (uiWidget != null)
        {
            m_Label_Player = uiWidget.gameObject.GetComponent<UILabel>();
            g_Func.SetGOActive(m_Label_Player, WL.GameManager.DBShowAllOtherPlayers);
        }

        uiWidget = m_oShow.transform.FindChild("Label_Ver");
        if (uiWidget != null)
        {
            uiWidget.GetComponent<UILabel>().text = "[4D6395]目前版本[000000]   v" + 1040.ToString() + "." + 1.ToString();
        }

        uiWidget = m_oShow.transform.FindChild("Label_Server");
        if (uiWidget != null)
        {
            // Uses the same mapping as the server list: DBidx for the database and ServerID % 100
            // - 1 for the game server entry.
            uiWidget.GetComponent<UILabel>().text = "[4D6395]目前分流[000000]   " + Game.Data.DataMgrs.SerIPData.CurrentDBInfoList[DBidx].DBName + "-" + Game.Data.DataMgrs.SerIPData.CurrentDBInfoList[DBidx].GSIpList[(WL.GameManager.ServerID % 100) - 1].Name;
        }

        SelectGSidx = -1;
        // The title panel is not built here. OpenChangeTitle builds it the first time it is
        // opened.
        g_Func.UIBtnAddClickMethod(m_oShow, "Btn_ShowTitle", this, "OpenChangeTitle");

        //资源下载
        m_Btn_Download = g_Func.UIBtnAddClickMethod(m_oShow, "Btn_Download", this, "DoAskOpenDownload");
        uiWidget = m_oShow.transform.FindChild("Form_downloading");
        if (uiWidget != null)
        {
            m_Form_downloading = uiWidget.gameObject;
            uiWidget = m_Form_downloading.transform.FindChild("bg_form");
            // exit_form is bound to OpenDownload, which toggles the panel and also calls
            // DownloadAllFiles.
            g_Func.UIBtnAddClickMethod(uiWidget.gameObject, "exit_form", this, "OpenDownload");
            uiWidget = uiWidget.FindChild("Control - Colored Progress Bar");
            if (uiWidget != null)
            {
                m_DLSlider = uiWidget.gameObject.GetComponent<UISlider>();
                // The slider starts at 0 until Update writes progress while the panel is visible.
                m_DLSlider.value = 0;
            }
        }
    }

    /// <summary>
    /// Only the change to visible does any work. Every toggle is redrawn from its switch index,
    /// because flags may change while the form is hidden, for example through ClosePKSwitch. The
    /// volume bars and camp button are redrawn the same way.
    /// </summary>
    public override void OnShowStateChange()
    {
        if (Visible)
        {
            RefreshBtnWithFlag(m_Btn_SEB, 8);
            RefreshBtnWithFlag(m_Btn_BGM, 7);
            RefreshBtnWithFlag(m_Btn_Group, 10);
            ChangePKBtnPic(m_Btn_PK, 1);
            RefreshBtnWithFlag(m_Btn_OthersName, 13);
            RefreshBtnWithFlag(m_Btn_OthersPlayer, 14);
            RefreshBtnWithFlag(m_Btn_JoinFight, 2);
            RefreshBtnWithFlag(m_Btn_TradeItem, 6);
            RefreshBGMBar();
            RefreshSEBBar();
            ChangeCampBtnPic(m_Btn_tent, 12);
        }
    }

    private void ChangeBtnOnSprite(UIButton btn)
    {
        if (btn == null)
        {
            return;
        }
        btn.normalSprite = C_OpenSpriteName + "1";
        btn.hoverSprite = C_OpenSpriteName + "2";
        btn.pressedSprite = C_OpenSpriteName + "3";
    }

    private void ChangeBtnOffSprite(UIButton btn)
    {
        if (btn == null)
        {
            return;
        }
        btn.normalSprite = C_CloseSpriteName + "1";
        btn.hoverSprite = C_CloseSpriteName + "2";
        btn.pressedSprite = C_CloseSpriteName + "3";
    }

    /// <summary>
    /// Same pattern as the other toggle handlers: flip the switch, then redraw from the stored
    /// value. Nothing happens while Flags.Systems is null.
    /// </summary>
    private void OnClickPK()
    {
        if (Flags.Systems != null)
        {
            Flags.Systems.SwitchPKFlag();
            ChangePKBtnPic(m_Btn_PK, 1);
        }
    }

    private void OnClickJoinFight()
    {
        if (Flags.Systems != null)
        {
            Flags.Systems.SwitchJoinFightFlag();
            RefreshBtnWithFlag(m_Btn_JoinFight, 2);
        }
    }

    private void OnClickJoinGroup()
    {
        if (Flags.Systems != null)
        {
            Flags.Systems.SwitchTeamFlag();
            RefreshBtnWithFlag(m_Btn_Group, 10);
        }
    }

    private void OnClickTradeItem()
    {
        if (Flags.Systems != null)
        {
            Flags.Systems.SwitchTradeFlag();
            RefreshBtnWithFlag(m_Btn_TradeItem, 6);
        }
    }

    /// <summary>
    /// A status of 1 shows the on sprites and 2 shows the off sprites. Any other value leaves the
    /// current sprites as they are. flagIdx must lie within SwitchFlagAry.
    /// </summary>
    private void RefreshBtnWithFlag(UIButton btnUI, int flagIdx)
    {
        if (btnUI == null)
        {
            return;
        }
        if (Flags.Systems == null)
        {
            return;
        }
        if (Flags.Systems.SwitchFlagAry[flagIdx] == 1)
        {
            ChangeBtnOnSprite(btnUI);
        }
        else if (Flags.Systems.SwitchFlagAry[flagIdx] == 2)
        {
            ChangeBtnOffSprite(btnUI);
        }
    }

    /// <summary>
    /// Checks the blocking conditions in order, and the first one that matches shows its own short
    /// message and stops. These are tent scenes, two specific scene numbers, any stall state,
    /// vehicle use, fishing, auto-gathering, being on a large vehicle, and the scene's teleport
    /// limit bit. Only if all checks pass is the respawn choice offered.
    /// </summary>
    private void OnClickReturn()
    {
        Cplayer mainPlayer = WL.InGamePlayer;
        if (Game.Utility.Data.EveUtilityFuncs.IsFurSysSceneNum(mainPlayer.SceneNum))
        {
            UIHandle.AC_shortMsgForm.showMsg("在帐篷中，无法回重生点", 1.5f);
            return;
        }
        if (mainPlayer.SceneNum == 10009)
        {
            UIHandle.AC_shortMsgForm.showMsg("在外挂场中，无法回重生点", 1.5f);
            return;
        }
        if (mainPlayer.SceneNum == 10004)
        {
            UIHandle.AC_shortMsgForm.showMsg("在监牢中，无法回重生点", 1.5f);
            return;
        }
        if (mainPlayer.isStallUtensil)
        {
            UIHandle.AC_shortMsgForm.showMsg("摆摊中，无法回重生点", 1.5f);
            return;
        }
        if (mainPlayer.isVender)
        {
            UIHandle.AC_shortMsgForm.showMsg("摆摊中，无法回重生点", 1.5f);
            return;
        }
        if (mainPlayer.isStallPet)
        {
            UIHandle.AC_shortMsgForm.showMsg("摆摊中，无法回重生点", 1.5f);
            return;
        }
        if (mainPlayer.isTrafficTool != E_TrafficUse.None)
        {
            UIHandle.AC_shortMsgForm.showMsg("交通工具使用中，无法回重生点", 1.5f);
            return;
        }
        if (mainPlayer.isDoFishing)
        {
            UIHandle.AC_shortMsgForm.showMsg("钓鱼中，无法回重生点", 2f);
            return;
        }
        if (mainPlayer.isAutoGather)
        {
            UIHandle.AC_shortMsgForm.showMsg("自动采集中，无法回重生点", 2f);
            return;
        }
        if (mainPlayer.byTraOrgIdx != 0) //主控玩家正在大型交通工具上
        {
            UIHandle.AC_shortMsgForm.showMsg("请先离开大型交通工具", 2f);
            return;
        }
        // FindLimitType returns a bitmask. Any set EC_LowerBit_Teleport bit refuses the return.
        if ((Game.Data.DataMgrs.SceneData.FindLimitType(mainPlayer.SceneNum) & (int)Game.Type.E_SceneLimitFlag.EC_LowerBit_Teleport) != 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("此场景不可回重生点", 2f);
            return;
        }
        // The order of this list gives the idx that OnSelectRebornPos receives: 0 for the first
        // entry and 1 for the second.
        List<string> msgList = new List<string>();
        msgList.Add("新手海滩");
        msgList.Add("记录点");

        UIHandle.Se_TalkMsgFormPlus.SetTalkingHuman(mainPlayer, false);
        UIHandle.Se_TalkMsgFormPlus.showMsg(OnSelectRebornPos, OnCloseRebornPos, "请选择要回到那一个重生点", msgList);
        // The form hides while the choice dialog is open. OnCloseRebornPos brings it back if the
        // dialog is closed.
        Disappear();
    }

    /// <summary>
    /// Clears the toggles of rows 0 to n-1, found under the grid by their index names, so no
    /// earlier pick stays checked. It then flips the panel's visibility, so the same method both
    /// opens and closes the panel.
    /// </summary>
    public void OpenChangeServer()
    {
        SelectGSidx = -1;
        Transform uiWidget;
        UIToggle toggleRes;
        for (int i = 0; i < Game.Data.DataMgrs.SerIPData.CurrentDBInfoList.Count; i++)
        {
            if (Game.Data.DataMgrs.SerIPData.CurrentDBInfoList[i].DBNo != WL.GameManager.ServerID / 100)
            {
                continue;
            }
            for (int j = 0; j < Game.Data.DataMgrs.SerIPData.CurrentDBInfoList[i].GSIpList.Count; j++)
            {
                uiWidget = m_Form_ChangeGS.transform.Find("Scroll View/Grid/" + j);
                if (uiWidget != null)
                {
                    toggleRes = uiWidget.GetComponent<UIToggle>();
                    toggleRes.Set(false);
                }
            }
        }
        g_Func.SetGOActive(m_Form_ChangeGS, !m_Form_ChangeGS.activeSelf);
    }

    /// <summary>
    /// idx 0 picks the beach, 1 the record point and 2 the fun point, and any other value is
    /// ignored. Choice 1 needs a saved inn scene, and choice 2 is refused in certain scenes and in
    /// water scenes. BackChoose is set before these checks, so a refused pick still overwrites it.
    /// </summary>
    private void OnSelectRebornPos(int idx)
    {
        Cplayer mainPlayer = WL.InGamePlayer;
        string Str = "新手海滩";
        switch (idx)
        {
            case 0:
            {
                BackChoose = (byte)FurSceneNormalType.NoobBeach;
                Str = "新手海滩";
                break;
            }
            case 1:
            {
                BackChoose = (byte)FurSceneNormalType.RecordPoint;
                Str = "记录点";
                if (!mainPlayer.HasInnScene)
                {
                    UIHandle.AC_shortMsgForm.showMsg("尚未储存过记录点", 2f);
                    return;
                }
                break;
            }
            case 2:
            {
                BackChoose = (byte)FurSceneNormalType.FunPoint;
                Str = "游乐场";
                if (mainPlayer.SceneNum == 11094)
                {
                    UIHandle.AC_shortMsgForm.showMsg("已经在游乐场了", 2f);
                    return;
                }
                else if (Game.Data.DataMgrs.SceneData.GetLandType(mainPlayer.SceneNum) == E_LandType.InWater)
                {
                    UIHandle.AC_shortMsgForm.showMsg("水中场景不可使用", 2f);
                    return;
                }
                else if (mainPlayer.SceneNum == 12064 || mainPlayer.SceneNum == 11073 || gGameRuleFunc.IsDrifterScene(mainPlayer.SceneNum))
                {
                    UIHandle.AC_shortMsgForm.showMsg("此场景不可使用", 2f);
                    return;
                }
                break;
            }
            default:
            {
                return;
            }
        }
        // Confirming calls DoSelectReturn to send the request, and cancelling calls
        // OnCloseRebornPos to show the form again.
        UIHandle.Se_TalkMsgFormPlus.showMsg(DoSelectReturn, OnCloseRebornPos, null, "你确定要回" + Str + " 吗?".Trim(), true);
    }

    private void OnCloseRebornPos()
    {
        Appear();
    }

    private void DoSelectReturn()
    {
        // The chosen respawn type is sent as a one-character string payload.
        WL.GameManager.FConnect.SedMessage((byte)CSProto.C2G_FurNiture, (byte)CSProto_FurSub.rTownReturn, "" + (char)BackChoose);
    }

    private void OnClickBGM()
    {
        if (Flags.Systems != null)
        {
            Flags.Systems.SwitchBGMFlag();
            RefreshBtnWithFlag(m_Btn_BGM, 7);
        }
    }

    /// <summary>
    /// The volume manager is asked to change by one step. The bar is then redrawn from
    /// AudioManage.BGMVol, so it shows whatever value the manager keeps.
    /// </summary>
    private void OnClickAddBGMVol()
    {
        if (WL.GameManager.AudioManage != null)
        {
            WL.GameManager.AudioManage.ChangeBGMVolum(C_ChangVolumAmount);
        }
        RefreshBGMBar();
    }

    private void OnClickDecBGMVol()
    {
        if (WL.GameManager.AudioManage != null)
        {
            WL.GameManager.AudioManage.ChangeBGMVolum(-0.05f);
        }
        RefreshBGMBar();
    }

    private void RefreshBGMBar()
    {
        if (m_Bar_BGMVol == null)
        {
            return;
        }
        if (WL.GameManager.AudioManage == null)
        {
            return;
        }
        // fillAmount takes the volume value directly, so 0.5 volume draws a half-filled bar.
        m_Bar_BGMVol.fillAmount = WL.GameManager.AudioManage.BGMVol;
    }

    private void OnClickSEB()
    {
        if (Flags.Systems != null)
        {
            Flags.Systems.SwitchSEBFlag();
            RefreshBtnWithFlag(m_Btn_SEB, 8);
        }
    }

    /// <summary>
    /// Works like the BGM step handlers but for SEBVol and its own bar.
    /// </summary>
    private void OnClickAddSEBVol()
    {
        if (WL.GameManager.AudioManage != null)
        {
            WL.GameManager.AudioManage.ChangeSEBVolum(C_ChangVolumAmount);
        }
        RefreshSEBBar();
    }

    private void OnClickDecSEBVol()
    {
        if (WL.GameManager.AudioManage != null)
        {
            WL.GameManager.AudioManage.ChangeSEBVolum(-0.05f);
        }
        RefreshSEBBar();
    }

    private void RefreshSEBBar()
    {
        if (m_Bar_SEBVol == null)
        {
            return;
        }
        if (WL.GameManager.AudioManage == null)
        {
            return;
        }
        // Same direct mapping as RefreshBGMBar, using SEBVol.
        m_Bar_SEBVol.fillAmount = WL.GameManager.AudioManage.SEBVol;
    }

    private void OnClickOthersName()
    {
        if (Flags.Systems != null)
        {
            Flags.Systems.SwitchOthersNameFlag();
            RefreshBtnWithFlag(m_Btn_OthersName, 13);
        }
    }

    private void OnClickOthersPlayer()
    {
        if (Flags.Systems != null)
        {
            Flags.Systems.SwitchOthersPlayerFlag();
            RefreshBtnWithFlag(m_Btn_OthersPlayer, 14);
        }
    }

    /// <summary>
    /// Shared handler for buttons whose feature is not open yet. It shows a notice and changes
    /// nothing.
    /// </summary>
    private void UnReleased()
    {
        UIHandle.AC_shortMsgForm.showMsg("功能尚未开放丶敬请期待", 1.5f);
    }

    public bool GetVisible()
    {
        return this.Visible;
    }

    /// <summary>
    /// Status 2 is treated as off. The handler toggles only when the status is not 2, so a second
    /// call does nothing. OnClickPK also redraws the button.
    /// </summary>
    public void ClosePKSwitch()
    {
        if (Flags.Systems == null)
        {
            return;
        }
        if (Flags.Systems.GetSwitchFlagStatus(1) == 2)
        {
            return;
        }
        OnClickPK();
        return;
    }

    /// <summary>
    /// Toggles only when the status is not 1. A status other than 1 or 2 gets one toggle, whose
    /// result depends on SwitchPKFlag.
    /// </summary>
    public void OpenPKSwitch()
    {
        if (Flags.Systems == null)
        {
            return;
        }
        if (Flags.Systems.GetSwitchFlagStatus(1) == 1)
        {
            return;
        }
        OnClickPK();
        return;
    }

    /// <summary>
    /// After flipping the camp switch, redraws the button and asks CampManager to resize camps.
    /// Both managers are checked for null before the call.
    /// </summary>
    private void DoChangeCampActiveStatus()
    {
        if (Flags.Systems != null)
        {
            Flags.Systems.SwitchCampActiveStatus();
            ChangeCampBtnPic(m_Btn_tent, 12);
            if (WL.GameManager != null && WL.GameManager.CampManager != null)
            {
                WL.GameManager.CampManager.ChangeCampSize();
            }
        }
    }

    /// <summary>
    /// Status 2 selects the small sprite and any other status selects the open sprite. This reads
    /// Flags.Systems directly.
    /// </summary>
    private void ChangeCampBtnPic(UIButton uiBtn, int iSystemFlagKind)
    {
        if (uiBtn != null)
        {
            string showSpriteName = C_Btn_CampOpen;
            byte bySwitchFlagStatus = Flags.Systems.GetSwitchFlagStatus(iSystemFlagKind);
            if (bySwitchFlagStatus == 2)
            {
                showSpriteName = C_Btn_CampSmall;
            }
            uiBtn.normalSprite = showSpriteName;
            uiBtn.hoverSprite = showSpriteName;
            uiBtn.pressedSprite = showSpriteName;
        }
    }

    private void ChangePKBtnPic(UIButton uiBtn, int iSystemFlagKind)
    {
        if (uiBtn != null)
        {
            string showSpriteName = C_Btn_PKOpen;
            byte bySwitchFlagStatus = Flags.Systems.GetSwitchFlagStatus(iSystemFlagKind);
            if (bySwitchFlagStatus == 2)
            {
                showSpriteName = C_Btn_PKClose;
            }
            uiBtn.normalSprite = showSpriteName;
            uiBtn.hoverSprite = showSpriteName;
            uiBtn.pressedSprite = showSpriteName;
        }
    }

    /// <summary>
    /// Each row button's name is its index string, set in OnCreateDo. int.Parse throws if a name is
    /// not numeric.
    /// </summary>
    public void SelectGSBtnFunc(GameObject go)
    {
        SelectGSidx = int.Parse(go.name);
    }

    /// <summary>
    /// Does nothing until a row is picked. The login data is saved first when a login UI still
    /// exists, and then the change is requested with the stored DBidx and row index.
    /// </summary>
    public void StartChangeGS()
    {
        if (SelectGSidx == -1)
        {
            return;
        }
        // 登入介面在地圖中已不在, 進入遊戲時已存下同樣的自動登入資料
        if (WL.GameManager.UILogin != null) WL.GameManager.UILogin.ChangeGSDoSave();
        CChangeServerManager.Instance.ChangeGS(DBidx, SelectGSidx);
    }

    /// <summary>
    /// Flips the serial panel's visibility. Its Btn_X uses this same method to close the panel.
    /// </summary>
    public void OpenSerialExchange()
    {
        g_Func.SetGOActive(m_Form_SerialExchange, !m_Form_SerialExchange.activeSelf);
    }

    /// <summary>
    /// If a full download has already started (the total is above zero), this only shows or hides
    /// the progress panel. Otherwise it asks for confirmation first, and OpenDownload runs on OK.
    /// </summary>
    public void DoAskOpenDownload()
    {
        if (WL.GameManager.DownloadManager.DownloadAllFileCount > 0)
        {
            g_Func.SetGOActive(m_Form_downloading, !m_Form_downloading.activeSelf);
            return;
        }
        UIHandle.WarningMsgForm.showMsg(OpenDownload, g_Func.DoNothing(), "确认是否进行全游戏资料下载，下载期间仍可正常进行游戏");
    }

    /// <summary>
    /// Toggles the progress panel and starts downloading all files. The panel's exit button is
    /// bound to this same method.
    /// </summary>
    public void OpenDownload()
    {
        g_Func.SetGOActive(m_Form_downloading, !m_Form_downloading.activeSelf);
        WL.GameManager.DownloadManager.DownloadAllFiles();
    }

    /// <summary>
    /// Only an exactly empty input is refused with a message. Any other text, including spaces, is
    /// sent as typed.
    /// </summary>
    public void StartSerialExchange()
    {
        if (m_SerialInput.value == string.Empty)
        {
            WL.GameManager.FlyMsgManager.AddMsg("请输入兑换序号");
            return;
        }
        WL.GameManager.FConnect.SedMessage((byte)CSProto.C2G_Prop, (byte)CSProto_PropSub.rCdkUse, m_SerialInput.value);
    }

    public void BindMember()
    {
        // Builds a query with the account, player ID and database number (ServerID 305 gives 3).
        // The Sign value is the MD5 of those three strings joined together with a fixed suffix.
        // The URL is then opened outside the game.
        string url = "http://member.example/plm/Mem_Gm.aspx?GameName=" + WL.InGamePlayer.Account + "&GameID=" + WL.InGamePlayer.ID.ToString() + "&ServerID=" + (WL.GameManager.ServerID / 100).ToString() + "&Sign=" + TMD5.ToMD5(WL.InGamePlayer.Account + WL.InGamePlayer.ID.ToString() + (WL.GameManager.ServerID / 100).ToString() + "YOUR_SIGN_SALT");
        Application.OpenURL(url);
    }

    /// <summary>
    /// The first call builds the title panel. Later calls only toggle its visibility, and nothing
    /// happens if the ChangeTitle child does not exist.
    /// </summary>
    public void OpenChangeTitle()
    {
        if (m_Form_ChangeTitle == null)
        {
            SetChangeTitle();
        }
        if (m_Form_ChangeTitle != null)
        {
            g_Func.SetGOActive(m_Form_ChangeTitle, !m_Form_ChangeTitle.activeSelf);
        }
    }

    /// <summary>
    /// Fills the title grid once. Row 0 reuses the template button for title 0, and each later row
    /// is a clone named after a title id read from PlayerTitleData.
    /// </summary>
    private void SetChangeTitle()
    {
        byte btnBridx = 0;
        var uiWidget = m_oShow.transform.FindChild("ChangeTitle");
        if (uiWidget != null)
        {
            m_Form_ChangeTitle = uiWidget.gameObject;
            g_Func.UIBtnAddClickMethod(m_Form_ChangeTitle, "Btn_X", this, "OpenChangeTitle");
            GameObject gobj2 = m_Form_ChangeTitle.transform.Find("Scroll View/Grid").gameObject;
            GameObject gobj = m_Form_ChangeTitle.transform.Find("Scroll View/Grid/0").gameObject;
            UIButton btnRes;
            UILabel uiLabel;
            int idx = 0;

            // The loop is inclusive, so there is one row per data byte plus the extra row for
            // title 0. For example, data {5, 9} gives rows named 0, 5 and 9.
            for (int j = 0; j <= WL.InGamePlayer.PlayerTitleData.Length; j++)
            {
                if (j == 0)
                {
                    btnRes = gobj.GetComponent<UIButton>();
                    btnBridx = 0;
                }
                else
                {
                    idx = j - 1;
                    btnRes = CDupFunc.CloneGameObject<UIButton>(gobj, new Vector3(0f, 0f));
                    // idx is reset to j - 1 before each read, so row j takes the byte at position
                    // j - 1. The ref update is not carried between rows.
                    btnBridx = (byte)CBaseConnect.PacketReadOne(WL.InGamePlayer.PlayerTitleData, E_PacketReadType.eByte, ref idx);
                }
                // The row name carries the title id that ChangeTitleFunc parses. Two equal ids
                // would give two rows with the same name.
                btnRes.name = btnBridx.ToString();
                btnRes = g_Func.CreateBtnClick(gobj2, btnRes.name, btnRes.name, this, "ChangeTitleFunc");
                uiWidget = btnRes.transform.Find("Lable_Server");
                uiLabel = uiWidget.GetComponent<UILabel>();
                uiLabel.text = Game.Data.DataMgrs.PlayerTitleData.GetTitle(btnBridx, false);
            }
        }
    }

    public void ChangeTitleFunc(GameObject go)
    {
        // Parses the title id from the row name and sends it as a one-character payload. It then
        // toggles the title panel closed and hides the whole form.
        byte serIdx = byte.Parse(go.name);
        WL.GameManager.FConnect.SedMessage((byte)CSProto.C2G_Title, (byte)CSProto_TitleSub.rTitleChange, "" + (char)serIdx);
        g_Func.SetGOActive(m_Form_ChangeTitle, !m_Form_ChangeTitle.activeSelf);
        Disappear();
    }
}
