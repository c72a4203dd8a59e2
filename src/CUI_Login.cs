/*
 * Drives the login screen: it downloads its form prefabs on demand, moves between UI states (start
 * screen, account/password entry, character select, character creation, server choice,
 * connecting), sends numbered messages to the game server and reacts to the server's replies
 * through its public Rev* methods. DoEnterState is the single gate for changing state. When the
 * forms a state needs are still downloading, it parks the request in m_eTempReadyState, and
 * OnCompleteDownloadOne or OnFailedOneDownload replays it once the loading list is empty. An
 * automatic-login state machine, stepped from Update, replays a server number, account, password
 * and left/right character slot saved in PlayerPrefs as a separator-joined string. TempPlayerAry
 * holds slot 0 as the character being created and slots 1 and 2 as the two characters the server
 * sent.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Game;
using Game.Data;
using Game.Type;
using Game.Type.Role;
using Game.Connect;
using Game.Utility;
using Game.Const;
using System;
using Game.Logic;
using System.IO;

public class CUI_Login : MonoBehaviour {
#region Fields
    /// <summary>
    /// When set before the screen becomes ready, DoCheckReadyShow tries to connect to the selected
    /// server and, on success, opens the account/password form instead of the start screen; the
    /// flag is cleared only after that successful use.
    /// </summary>
    public static bool FStartAtLoginOther = false;
    /// <summary>
    /// Two character slots exist. Arrays sized with this constant get one extra element so slots 1
    /// and 2 can be indexed directly, leaving index 0 for the character under creation.
    /// </summary>
    const int SelectCharacter_Role_Num = 2;    //角色數量(Role_Num+1)
    const int C_MaxDBNum = 2; // 一轄區有幾個端點.
    /// <summary>
    /// Milliseconds Update waits after SetBasicCountTime before the reconnect attempt, measured
    /// from OverTime by IsOverTime.
    /// </summary>
    const int C_ReConnectSecs = 3000;
    /// <summary>
    /// Interval in milliseconds between auto-play relogin attempts, measured from OverTime2 by
    /// IsOverTime2.
    /// </summary>
    const int C_ReConnectSecsForAutoPlay = 60000; // 自動遊玩時, 毫秒
    /// <summary>
    /// Number of remembered accounts, stored under the PlayerPrefs keys Account_0 to Account_4 and
    /// listed in the account popup.
    /// </summary>
    const int C_SaveRememberCount = 5;

    /// <summary>
    /// Child names, relative to this transform, of the downloadable login forms. GetThisForm looks
    /// them up and downloads the missing ones, and OnCreateOneForm dispatches on the same strings
    /// to wire each form up once it exists.
    /// </summary>
    const string C_FormName_ChangeDB = "Form_ChangeServer";
    const string C_FormName_IdPassword = "Form_IdPassword";   //帳號密碼輸入UI名稱
    const string C_FormName_SelectChar = "Form_CharacterSelect";  //角色選擇UI名稱
    const string C_FormName_EraseRole = "Form_InputPw_2";      //刪除角色UI名稱
    const string C_FormName_CreateAccount = "Form_Createaccount";
    const string C_FormName_CreateRole = "Form_CreateRole";
    /// <summary>
    /// The four creation steps are found by path under the CreateRole container rather than
    /// downloaded on their own, so they exist only once that container prefab has arrived.
    /// </summary>
    const string C_FormName_CreateRole_1 = "Form_CreateRole/STEP_1";
    const string C_FormName_CreateRole_2 = "Form_CreateRole/STEP_2";
    const string C_FormName_CreateRole_3 = "Form_CreateRole/STEP_3";
    const string C_FormName_CreateRole_4 = "Form_CreateRole/STEP_4";
    const string C_FormName_CreateRole_PW = "Form_InputPw_1";

    /// <summary>
    /// Integer bounds of the auto-login step range. AddAutoLoginStep and Back1AutoLoginStep clamp
    /// against them, and reaching the Start value resets the connect retry counter.
    /// </summary>
    const int C_MinAutoLoginStepNum = (int)E_AutoLoginStep.None;
    const int C_MaxAutoLoginStepNum = (int)E_AutoLoginStep.Finish;
    const int C_AutoLoginStartNum = (int)E_AutoLoginStep.Start;

    /// <summary>
    /// PlayerPrefs key for the most recent login. A second copy is stored under this key with the
    /// server number appended, so each server keeps its own record for LoadLoginInfo.
    /// </summary>
    public const string C_AutoLoginKey = "WLF_AutoLogin";
    /// <summary>
    /// PlayerPrefs key for the last address DoConnect succeeded with. Automatic login reuses it
    /// when the development last-IP flag is on, and it is used to retry during a failed line
    /// change.
    /// </summary>
    public const string C_LastLoginIPKey = "WLF_LastGSAddr";
    const string C_AutoLoginSplit = ";";
    /// <summary>
    /// Version written first in every saved login string; the RAutoLoginInfo constructor only
    /// parses fields for version 1.
    /// </summary>
    const int C_CurrSaveVer = 1;

    /// <summary>
    /// Ordered progress of the automatic login, advanced one step at a time. UpdateAutoLoginStepDo
    /// runs an action for Start, SeledSer, Connected and RecvdChara. SedAccPass and SeledLR do
    /// nothing there; they wait for server replies that move the step on.
    /// </summary>
    public enum E_AutoLoginStep : int
    {
        None = 0, // 到 0 就完全停下自動登入程序.
        SaveReady = (None + 1), // 從此值開始, 走自動過程.
        Start,
        SeledSer, // 選到伺服器, 接著由之後接連線開始繼續往後操作.
        Connected,
        SedAccPass,
        RecvdChara,
        SeledLR,
        RecvdLogin,
        Finish,
    }

    /// <summary>
    /// Which login form is showing. DoEnterState maps each value to the form object that FormEnable
    /// activates.
    /// </summary>
    enum E_LoginUIState : byte
    {
        None,
        StartUI,
        AccPassLogin,
        SelectChara, // 普通版此 Form 要提供 CN 帳號相關操作.
        CreateRole, // 普通版此 Form 要提供 CN 帳號相關操作.
        ChangeDB,
        Connecting
    }

    /// <summary>
    /// m_eCurrUIState is the shown state. m_eTempReadyState and m_strTempForceOpen hold a state
    /// change that is waiting for downloads, and TryEnterTempState replays it.
    /// </summary>
    E_LoginUIState m_eCurrUIState = E_LoginUIState.None;
    E_LoginUIState m_eTempReadyState = E_LoginUIState.None;
    string m_strTempForceOpen;

    /// <summary>
    /// Callback saved together with a parked state change; DoAfterChangeState runs it once and
    /// clears it.
    /// </summary>
    Game.Type.ProcOfVoid m_funcTempAfterDo = null;
    /// <summary>
    /// Index 0 is the character being built in the creation steps, and indexes 1 and 2 are the left
    /// and right characters from the server's list. An entry becomes null when its character is
    /// deleted or a new list arrives.
    /// </summary>
    CBasePlayer[] TempPlayerAry = new CBasePlayer[SelectCharacter_Role_Num + 1];
    /// <summary>
    /// Portrait picked on creation step 1, from 1 to 14. It chooses which RolePic sprite steps 2
    /// and 3 show and, through EquipIdx, the starting equipment row.
    /// </summary>
    byte SelectedIdx = 1; // 做出來之後會顯示的角色.
    /// <summary>
    /// Slot, 1 or 2, that the delete-password form acts on. The delete buttons set it, and the
    /// server's reply overwrites it in RevDeleteRole.
    /// </summary>
    byte DeleteIdx = 1;
    /// <summary>
    /// Item data size last put into a login prefix by GetItemDataSizePacket.
    /// </summary>
    int ItemDataCheckSize = 0;

    #region UI物件cs
    #region FormObj
    GameObject Form_IdPassword;     //輸入帳號密碼UI物件
    GameObject Form_CharacterSelect; //角色選擇UI物件
    GameObject CreateRoleContainer;
    GameObject Form_CreateRole_1; //角色1創角介面
    GameObject Form_CreateRole_2; //角色2創角介面
    GameObject Form_CreateRole_3; //角色3創角介面
    GameObject Form_CreateRole_4; //角色4創角介面
    GameObject Form_InputPw_1;  //  密碼輸入介面 創角時
    GameObject Form_InputPw_2;  //  密碼輸入介面 刪除角色時
    GameObject Form_CreateAccount; //創帳號介面

    GameObject Form_ChangeDB;
    #endregion
    #region 選人介面
    /// <summary>
    /// Indexed 1 and 2 for the left and right slots. DoUpdateSeleCharShow always shows a slot's
    /// filled panel and its empty panel opposite to each other.
    /// </summary>
    GameObject[] Form_SubSelect;
    GameObject[] Form_SubSelectEmpty;
    #endregion
    #region CheckObj
    #region FormObj.Component
    /// <summary>
    /// Trigger on the start-screen object. Activating its object marks the StartUI state, and
    /// DoCheckReadyShow waits until it has been found.
    /// </summary>
    UIEventTrigger Anim_Load0;
    #endregion 


    // 那個比較 Friendly 的 Name !
    UIButton FChooseSerBtn;
    UIButton FOtherLoginBtn;
    UIButton FPlayNowBtn;


    #region   創角
    #region  角色1創角頁面
    UILabel Input_NameField;
    UILabel FLab_CurrSeleSerName;

    #endregion
    #endregion

    #region  登入之輸入帳號密碼
    UIInput Input_Account;
    UIInput Input_Password;
    #endregion

    UILabel FCreateAccLab;
    UIInput FInp_CreateAccount;

    UIButton Btn_Login;
    UIButton Btn_Next_ServerList;
    UIButton Btn_Prev_CharacterSelect;
    UIButton Btn_Prev_IdPassword;
    UIButton Btn_Prev_CreateRole;
    UIButton Btn_Next_CreateRole;
    #endregion

    #endregion
    // 選人部分.
    ShowInfo[] m_ShowInfo;
    /// <summary>
    /// Set whenever the character list changes. DoUpdateSeleCharShow consumes it only once the
    /// selection form is active in the hierarchy.
    /// </summary>
    bool m_bHumShowUpdate = false;

    #region  創角
    #region  角色1創角頁面
    CRoleAction CreateRole1_Role;
    #endregion
    #region  角色2創角頁面
    CRoleAction CreateRole2_Role;
    #endregion
    #region  角色3創角頁面
    CRoleAction CreateRole3_Role;
    #endregion
    #region  角色4創角頁面
    CRoleAction CreateRole4_Role;
    UISprite CreateRole3_Element;
    #endregion
    #region 角色共用項目

    UISprite CreateRole4_Element;
    UISprite[] CreateRole_Head;
    UISprite[] CreateRole2_RolePic;
    UISprite[] CreateRole3_RolePic;
    UILabel[] CreateRole_Name;
    UILabel[] InputPw1;
    UILabel[] InputPw2;
    UILabel[] m_InitialAttr;
    UILabel[] m_LabelAttr;
    #endregion

    /// <summary>
    /// Row into the initial equipment and attribute tables, derived from SelectedIdx in
    /// DoPicBtnTagUp.
    /// </summary>
    int EquipIdx = 1;  // 初始裝備
    #endregion
    /// <summary>
    /// Original prefab text of the account label on the creation password form. SetPwFormAccount
    /// appends the account to this text, so repeated calls do not stack accounts.
    /// </summary>
    string FDefaultYourAccLabStr = string.Empty;

    #region  登入之輸入帳號密碼
    UIPopupList Pop_Account;
    #endregion
    #region UI參數

    /// <summary>
    /// OverTime marks the start of the reconnect wait, and bStartCal says the wait is running.
    /// OverTime2 marks the last auto-play relogin attempt.
    /// </summary>
    DateTime OverTime;
    public DateTime OverTime2;
    bool bStartCal = false;
    /// <summary>
    /// Highlight child of the currently picked portrait; it is hidden when another portrait is
    /// picked.
    /// </summary>
    GameObject tmpSprite;
    /// <summary>
    /// Flag read from the server's create-role message. Zero means a new account, so step 4 leads
    /// to the password form before the role is sent.
    /// </summary>
    byte bIsOldPlayer;


    #endregion UI參數
    #endregion UI物件參數

    #region  人物創角部分
    //頭

    UISprite LogPicSprite;
    #region 裝備方面
    /// <summary>
    /// Red, green and blue color steps of creation step 4. The properties below keep them in 1..7,
    /// and the default is 4.
    /// </summary>
    byte mColorRStep = 4;
    byte mColorGStep = 4;
    byte mColorBStep = 4;
    #region 膚色實體
    UILabel FPwFormAccountLab;
    UIButton Btn_DefaultColorValue;
    UIButton Btn_ADDColorR;
    UIButton Btn_DecColorR;
    UIButton Btn_AddColorG;
    UIButton Btn_DecColorG;
    UIButton Btn_AddColorB;
    UIButton Btn_DecColorB;
    #endregion
    #region 染色CheckBox實體
    UIToggle Check_Hair;
    UIToggle Check_Skin;
    UIToggle Check_Clothes;
    UIToggle Check_Eye;


    #endregion
    #region 染色Slider實體
    UISlider Bar_ColorR;
    UISlider Bar_ColorG;
    UISlider Bar_ColorB;

    #region RGB處理Properties
    /// <summary>
    /// Clamps the value to 1..7 and moves the slider: step 1 maps to 0, step 4 to 0.5 and step 7 to
    /// 1. Decrementing from 1 gives 0, which clamps back to 1, and incrementing from 7 gives 8,
    /// which clamps to 7.
    /// </summary>
    byte ColorRStep
    {
        get { return mColorRStep; }
        set
        {
            mColorRStep = value;

            if (mColorRStep > 7)
                mColorRStep = 7;

            if (mColorRStep < 1)
                mColorRStep = 1;

            if (Bar_ColorR != null)
                Bar_ColorR.value = (mColorRStep - 1) / 6f; //_Bar.value = _Step / (_Max - _Min)
        }
    }
    /// <summary>
    /// Same clamping and slider mapping as ColorRStep, for the green step.
    /// </summary>
    byte ColorGStep
    {
        get { return mColorGStep; }
        set
        {
            mColorGStep = value;

            if (mColorGStep > 7)
                mColorGStep = 7;

            if (mColorGStep < 1)
                mColorGStep = 1;

            if (Bar_ColorG != null)
                Bar_ColorG.value = (mColorGStep - 1) / 6f; //_Bar.value = _Step / (_Max - _Min)
        }
    }
    /// <summary>
    /// Same clamping and slider mapping as ColorRStep, for the blue step.
    /// </summary>
    byte ColorBStep
    {
        get { return mColorBStep; }
        set
        {
            mColorBStep = value;

            if (mColorBStep > 7)
                mColorBStep = 7;

            if (mColorBStep < 1)
                mColorBStep = 1;

            if (Bar_ColorB != null)
                Bar_ColorB.value = (mColorBStep - 1) / 6f; //_Bar.value = _Step / (_Max - _Min)
        }
    }
    #endregion
    #endregion
    #endregion
    #endregion

    /// <summary>
    /// Server number chosen by the player or restored from a saved login. It is written through
    /// SelectedDBNo so the manual record and the server-name label follow it.
    /// </summary>
    int m_iSelectDBNo;
    E_SelectLR m_eCharLR;

    /// <summary>
    /// Chooses what Update retries after the reconnect wait: the saved automatic login, or a resend
    /// of the typed account and password.
    /// </summary>
    enum E_ReconnectType
    { 
        None,
        AutoLogin,
        ManualSelect
    }
    E_ReconnectType m_eReconnectType = E_ReconnectType.None;

    /// <summary>
    /// Until DoCheckReadyShow succeeds, Update does nothing else. FNeedUpdateOpen_Auto and
    /// FNeedUpdateOpen_Manual defer start-button actions until the pre-game downloads are complete.
    /// </summary>
    bool FHeaderProcessReady = false; // 第一次必需到 Update 裡觸發的程序.
    bool FNeedUpdateOpen_Auto = false;
    bool FNeedUpdateOpen_Manual = false;

    E_AutoLoginStep m_eAutoLoginStep = E_AutoLoginStep.None;
    /// <summary>
    /// Connect attempts in the current automatic login. It is reset when the step reaches Start,
    /// and more than 5 failures end the automatic login.
    /// </summary>
    int m_iTryConnectCount;

    /// <summary>
    /// Set after this session requested a generated account with message 35/5. It blocks a second
    /// request and marks the placeholder password so it is never saved or kept in the inputs.
    /// </summary>
    bool FReqNewAccPass = false;

    UITexture LoginTexture;

    /// <summary>
    /// Account of the last login message, named in the account-not-registered warning.
    /// </summary>
    string strTempSendAccount;

    readonly Vector3 V3_CareerSprPos = new Vector3(110.6f, 148.6f, 0f);

    readonly Vector3 V3_CareerSprPosfix = new Vector3(20f, 0f, 0f);

    /// <summary>
    /// Game server address used by the next DoConnect. GetOneRandomGSIp, the last-IP preference or
    /// the server change manager fill it.
    /// </summary>
    string sConnectIP = string.Empty;
    /// <summary>
    /// Last account and password sent. ChangeGSDoSave copies them into the saved login when a
    /// character enters the game.
    /// </summary>
    public string tmpAccount = string.Empty;
    public string tmpPass = string.Empty;

    #region 區域結構
    /// <summary>
    /// Parsed form of a saved login string in the layout version;DBNo;account;password;slot, as
    /// ToSaveString writes it. bCompleteLoad becomes true only when every field parsed; otherwise
    /// the finally block clears the fields.
    /// </summary>
    struct RAutoLoginInfo
    {
        internal bool bCompleteLoad;
        internal int SaveVer;
        internal int DBNo;
        internal string Account;
        internal string Password;
        internal E_SelectLR eCharLR;


        /// <summary>
        /// Fields are taken one at a time from the front of strSource, and any empty or unparsable
        /// field returns early with bCompleteLoad still false. For example, "1;3;abc;xyz;Left"
        /// loads DBNo 3 with slot Left, while the same string ending in "Middle" loads nothing.
        /// </summary>
        internal RAutoLoginInfo(string strPlayerPrefSave)
        {
            bCompleteLoad = false;
            SaveVer = 0;
            DBNo = 0;
            Account = string.Empty;
            Password = string.Empty;
            eCharLR = E_SelectLR.None;
            try
            {
                string strSource = strPlayerPrefSave;

                string strPart = string.Empty;

                strPart = g_Func.CutStrBeforeKey(ref strSource, C_AutoLoginSplit).Trim();
                if (string.IsNullOrEmpty(strPart))
                    return;
                if (!int.TryParse(strPart, out SaveVer))
                    return;
                // A version other than 1 matches no case, so it still reaches bCompleteLoad = true
                // with only SaveVer set.
                switch (SaveVer)
                {
                    case 1:
                        {
                            strPart = g_Func.CutStrBeforeKey(ref strSource, C_AutoLoginSplit).Trim();
                            if (string.IsNullOrEmpty(strPart))
                                return;
                            if (!int.TryParse(strPart, out DBNo))
                                return;

                            Account = g_Func.CutStrBeforeKey(ref strSource, C_AutoLoginSplit).Trim();
                            if (string.IsNullOrEmpty(Account))
                                return;

                            Password = g_Func.CutStrBeforeKey(ref strSource, C_AutoLoginSplit).Trim();
                            if (string.IsNullOrEmpty(Password))
                                return;

                            // The slot is whatever remains after the fourth separator, compared
                            // exactly with the enum names Left and Right.
                            strPart = strSource.Trim();
                            if (string.Equals(strPart, E_SelectLR.Left.ToString()))
                            {
                                eCharLR = E_SelectLR.Left;
                            }
                            else if (string.Equals(strPart, E_SelectLR.Right.ToString()))
                            {
                                eCharLR = E_SelectLR.Right;
                            }
                            else
                                return;
                        }
                        break;
                }

                bCompleteLoad = true;
            }
            finally
            {   
                // Runs on every early return as well, so a half-parsed string never leaves partial
                // fields behind.
                if(!bCompleteLoad)
                    Clear();
            }
        }

        /// <summary>
        /// Resets the data fields but leaves bCompleteLoad unchanged.
        /// </summary>
        public void Clear()
        {
            SaveVer = 0;
            DBNo = 0;
            Account = string.Empty;
            Password = string.Empty;
            eCharLR = E_SelectLR.None;
        }

        /// <summary>
        /// Always writes the current version number. The result parses back into the same record as
        /// long as the account and password contain no separator and no surrounding spaces, since
        /// the parser trims each field.
        /// </summary>
        internal string ToSaveString()
        {
            return C_CurrSaveVer.ToString() + C_AutoLoginSplit + DBNo.ToString() + C_AutoLoginSplit +
                Account + C_AutoLoginSplit + Password + C_AutoLoginSplit + eCharLR.ToString();
        }

        /// <summary>
        /// True when all four fields a login needs are present. SaveManualLoginInfo saves nothing
        /// otherwise, and DoUpdatePopAccountShow prefills the inputs only from a complete record.
        /// </summary>
        internal bool IsCompleteManual
        {
            get
            {
                return DBNo > 0 && !string.IsNullOrEmpty(Account) && !string.IsNullOrEmpty(Password) && eCharLR != E_SelectLR.None;
            }
        }
    }
    /// <summary>
    /// m_rAutoLoginInfo is what the automatic login replays. m_rManualLoginInfo collects what the
    /// player typed and chose, and is saved on destroy or when entering the game.
    /// m_rCreateRoleLoginInfo holds the account, password and slot during account or character
    /// creation.
    /// </summary>
    RAutoLoginInfo m_rAutoLoginInfo = new RAutoLoginInfo();
    RAutoLoginInfo m_rManualLoginInfo = new RAutoLoginInfo();
    RAutoLoginInfo m_rCreateRoleLoginInfo = new RAutoLoginInfo();

    /// <summary>
    /// URLs of background pictures read from the downloaded list; DownLoadTxtFile shows one picked
    /// at random.
    /// </summary>
    ArrayList LoginPicList = new ArrayList();
    /// <summary>
    /// Names of forms currently downloading. A parked state change proceeds only when this list is
    /// empty.
    /// </summary>
    List<string> m_tLoadingList = new List<string>();

    /// <summary>
    /// Character slot. The numeric values 1 and 2 match the TempPlayerAry indexes and the byte sent
    /// to the server.
    /// </summary>
    public enum E_SelectLR
    {
        None,
        Left,
        Right
    }
    public E_SelectLR SelectCharLR
    {
        get
        {
            return m_eCharLR;
        }

        set
        {
            m_eCharLR = value;
        }
    }
    #endregion 區域結構

    #region ShowInfo
    /// <summary>
    /// UI widgets of one character-select slot. g_InfoGot is set once the slot's widgets were
    /// looked up, and SetShowInfo skips slots where it is false.
    /// </summary>
    public struct ShowInfo
    {
        public bool g_InfoGot;

        // 以下例為 Account 相關.
        public UILabel Name;
        public UILabel Lv;
        public UISprite Element;
        public UILabel Hp;
        public UILabel Sp;
        public UILabel Exp;
        public UILabel Gold;
        public UILabel GP;
        public UILabel PGP;
        public CRoleAction Role;
        public UISprite HeadPic;
        public UISprite JobIcon;
    };
    #endregion
    #region Auto Login

    /// <summary>
    /// The setter goes through DoChangeSelectedDBNo, which also updates the manual record and the
    /// server-name label.
    /// </summary>
    public int SelectedDBNo
    {
        get
        {
            return m_iSelectDBNo;
        }

        set
        {
            DoChangeSelectedDBNo(value);
        }
    }

    E_AutoLoginStep CurrAutoLoginStep
    {
        get
        {
            return m_eAutoLoginStep;
        }
    }

    int CurrAutoLoginStepNum
    {
        get
        {
            return (int)CurrAutoLoginStep;
        }
    }

    E_LoginUIState CurrUIState
    {
        get
        {
            return m_eCurrUIState;
        }
    }

    /// <summary>
    /// Keeps the automatic login stopped until Start has tried to load a saved record.
    /// </summary>
    void Awake()
    {
        m_eAutoLoginStep = E_AutoLoginStep.None;
    }
    
#endregion
    #region Monobehavier
    /// <summary>
    /// With a completely parsed saved record, the step moves from None to SaveReady, so the start
    /// button continues the automatic login instead of requesting a new account.
    /// </summary>
    void Start()
    {
        if (LoadAutoLoginInfo())
        {
            Next1AutoLoginStep();
        }

        // Creates all three temporary players; slot 0 is the one the creation steps edit.
        for (int i = 0; i <= SelectCharacter_Role_Num; i++)
            TempPlayerAry[i] = ScriptableObject.CreateInstance<CBasePlayer>();

        // Arrays are sized 3 and 5 so the 1-based indexes used elsewhere fit: slots 1 and 2, and
        // creation steps 1 to 4.
        m_ShowInfo = new ShowInfo[3];
        CreateRole_Head = new UISprite[5];
        CreateRole_Name = new UILabel[5];
        InputPw1 = new UILabel[5];
        InputPw2 = new UILabel[5];

        Transform findOb = transform.Find("Anim_load0");
        if (findOb != null)
            Anim_Load0 = findOb.GetComponentInChildren<UIEventTrigger>();
        if (Anim_Load0 != null)
            Anim_Load0.onClick.Add(new EventDelegate(this, "clickAnim_Load0"));

        // The start-screen trigger and the play-now button both call clickAnim_Load0.
        FPlayNowBtn = g_Func.UIBtnAddClickMethod(
            this.gameObject, "Btn_PLAYimmediately", this, "clickAnim_Load0");

        FOtherLoginBtn = g_Func.UIBtnAddClickMethod(
            this.gameObject, "Btn_OtherID", this, "ClickLoginOtherBtn");

        FChooseSerBtn = g_Func.UIBtnAddClickMethod(
            this.gameObject, "Btn_ChooseServer", this, "DoOpenSelectDB");

        findOb = transform.Find("Label_Ver");
        if (findOb != null)
            findOb.GetComponent<UILabel>().text =
                "v" + 1040.ToString() + "." + 1.ToString();

        // Label_DBTitle 顯示目前選擇的 DB 名稱.
        findOb = transform.Find("DBText/Label_DBTitle");
        if (findOb != null)
            FLab_CurrSeleSerName = findOb.GetComponent<UILabel>();

        // None shows no form; Update switches to StartUI through DoCheckReadyShow once downloads
        // and the start object are ready.
        DoEnterState(E_LoginUIState.None);

        findOb = transform.Find("LogPic");
        if (findOb != null)
        {
            LogPicSprite =
                findOb.GetComponent<UISprite>();
            if (LogPicSprite != null &&
                LoginTexture == null)
                LoginTexture = LogPicSprite.gameObject.AddComponent<UITexture>();
            LoginTexture.enabled = false;
        }
        // 下載 LoginImage.
        CoroutineManager.StartCoroutineEx(DownLoadTxtFile(WL.GameManager.DownloadManager.DownloadUrlPath + "Data/LoginPicList.txt"));
    }

    // 這裡之公開方法都為第二下載用.

    // 下載了一個物件.
    public void OnCompleteDownloadOne(string strObjName)
    {
        // Called when a form prefab download finishes. Names this screen did not request are
        // ignored. The prefab is instantiated hidden under this object, wired up by
        // OnCreateOneForm, and the parked state change is retried.
        if (!m_tLoadingList.Contains(strObjName))
            return;

        if (!WL.GameManager || !WL.GameManager.StreamManager ||
            !WL.GameManager.StreamManager.ContainSingleObj(strObjName))
            return;

        m_tLoadingList.Remove(strObjName);

        GameObject go = WL.InstanceGameObject(strObjName, this.gameObject);
        if (go != null)
        {
            // Forms start inactive; FormEnable shows them only when their state is entered.
            g_Func.SetGOActive(go, false);
            OnCreateOneForm(strObjName);
        }

        // Reached even when instantiation returned null, so a parked state is not held back by a
        // finished download.
        TryEnterTempState();
    }

    public void OnFailedOneDownload(string strObjName)
    {
        // A failed download is dropped from the list so the parked state can still be entered; the
        // form's fields stay unset.
        if (!m_tLoadingList.Contains(strObjName))
            return;

        m_tLoadingList.Remove(strObjName);

        if (WL.IsDeveShowLoginState)
        {
            WL.DebugLog.AddWarningLog("登入介面物件" + strObjName + "下載失敗!");
        }

        TryEnterTempState();
    }

    // return 是否已經有取得此物件的方法.
    bool GetThisForm(string strObjName)
    {
        // 版本號之類的 Child 根本不會因為下一次進再非得打開,
        // 只要第一次下載完, 之後每次進再檢查一下就好---

        // 看有沒有這個介面
        if (transform.FindChild(strObjName))
        {
            // The form already exists as a child, so the state can proceed at once.
            return true;
        }

        // 看有沒有下載過.
        if (!m_tLoadingList.Contains(strObjName))
        {
            // Not requested yet: start the download and show the loading indicator. A null result
            // from CallDownload means no download was started, and the method returns false either
            // way.
            if (WL.CallDownload(strObjName, "Form/Login/", (int)E_PrefabUseType.LoginForms)
                == null)
            {
                return false;
            }

            m_tLoadingList.Add(strObjName);
            SetLoginNowLoading(true, "Login Download");

            // 下載等待中.
            return false;
        }
        // Already downloading, so the state keeps waiting.
        return false;
    }

    void TryEnterTempState()
    {
        // Replays the state parked by DoEnterState once no download remains. The parked value is
        // cleared before the call, so DoEnterState can park it again if a form is still missing.
        if (m_eTempReadyState == E_LoginUIState.None)
            return;

        if (m_tLoadingList.Count > 0)
            return;

        SetLoginNowLoading(false, "Login Download");
        E_LoginUIState eReadyState = m_eTempReadyState;
        m_eTempReadyState = E_LoginUIState.None;
        DoEnterState(eReadyState);
    }

    /// <summary>
    /// True only while OnDestroy calls DoEnterState(None). During destruction, removal of the
    /// waiting indicator is handed to GameManager instead of being done here.
    /// </summary>
    bool m_bIsDoDestroy = false;
    bool DoBeforeChangeState(E_LoginUIState eNewState)
    {
        // Returns whether every form the new state needs is present. GetThisForm is called for
        // each form instead of stopping at the first missing one, so all missing downloads start
        // together. States without forms, such as None, StartUI and Connecting, return true.
        string strWaitMsg = "WaitingCharacterSelect";

        if (!m_bIsDoDestroy)
            SetLoginNowLoading(false, strWaitMsg);
        else if (WL.GameManager != null)
            WL.GameManager.mRemoveNowLoading_On_Login = strWaitMsg;
        
        switch (eNewState)
        {
            case E_LoginUIState.AccPassLogin:
                return GetThisForm(C_FormName_IdPassword);

            case E_LoginUIState.SelectChara:
                {
                    bool bSelChar = GetThisForm(C_FormName_SelectChar);

                    bool bInputPw2 = GetThisForm(C_FormName_EraseRole);

                    return bSelChar && bInputPw2;
                }

            case E_LoginUIState.CreateRole:
                {
                    bool bCreateAcc = GetThisForm(C_FormName_CreateAccount);

                    bool bCreateRole = GetThisForm(C_FormName_CreateRole);

                    bool bCreateRoleScrt = GetThisForm(C_FormName_CreateRole_PW);

                    return bCreateAcc && bCreateRole && bCreateRoleScrt;
                }

            case E_LoginUIState.ChangeDB:
                return GetThisForm(C_FormName_ChangeDB);
        }
        return true;
    }

    void DoAfterChangeState()
    {
        // Per-state work after the new form is shown, followed by the callback saved with a parked
        // change.
        switch (m_eCurrUIState)
        {
            case E_LoginUIState.StartUI:
                // While a server-line change is in progress, the other-login and play-now buttons
                // stay hidden. DelayChangeGS restarts the automatic login one second later at
                // SeledSer, using the address from the change manager.
                g_Func.SetGOActive(FOtherLoginBtn, !CChangeServerManager.Instance.isChange);
                g_Func.SetGOActive(FPlayNowBtn, !CChangeServerManager.Instance.isChange);

                RefreshCurrDBShow();
                g_Func.SetGOActive(FChooseSerBtn, FNeedShowSelectDBUI);
                // Returning to the start screen drops any account, password or slot left over from
                // an unfinished creation.
                m_rCreateRoleLoginInfo.Clear();

                if (CChangeServerManager.Instance.isChange)
                {
                    Invoke("DelayChangeGS", 1);
                    WL.GameManager.FlyMsgManager.AddMsg("分流切换中，请稍候...");
                    sConnectIP = CChangeServerManager.Instance.NewConnectIP;
                }

                //播放背影圖
                if(LoginTexture)
                    LoginTexture.enabled = true;

                break;

            case E_LoginUIState.ChangeDB:
                sub_RefreshChooseDBUI(true);
                break;

            case E_LoginUIState.AccPassLogin:
                DoUpdatePopAccountShow();
                break;

            case E_LoginUIState.SelectChara:
                // The character widgets are filled by DoUpdateSeleCharShow on a later Update, once
                // the form is active.
                m_bHumShowUpdate = true;
                break;

            case E_LoginUIState.Connecting:
                {
                    SetLoginNowLoading(true);
                }
                break;
        }

        // Only the callback saved with a parked change runs here. A callback passed to a
        // DoEnterState that did not park runs at the end of that call instead.
        if (m_funcTempAfterDo != null)
       {
           m_funcTempAfterDo();
           m_funcTempAfterDo = null;
        }
    }

    void DoEnterState(E_LoginUIState eVal, string strActiveObjName = null,
        Game.Type.ProcOfVoid tAfterFunc = null)
    {
        // Single entry point for switching forms. If the state changes and a needed form is
        // missing, the state, the child to open and the callback are parked, and nothing changes
        // on screen. Re-entering the current state skips the check; this is how sub-forms such as
        // the delete-password form open inside SelectChara.
        if (m_eCurrUIState != eVal)
        {
            // 檢查物件是否下載完.
            if(!DoBeforeChangeState(eVal))
            {
                m_eTempReadyState = eVal;
                m_strTempForceOpen = strActiveObjName;
                m_funcTempAfterDo = tAfterFunc;
                return;
            }
        }

        m_eCurrUIState = eVal;
        GameObject SetObj = null;

        // Picks the state's default form. StartUI needs Anim_Load0, which DoCheckReadyShow
        // confirms before the first StartUI.
        switch (eVal)
        {
            case E_LoginUIState.None:
            case E_LoginUIState.Connecting:
                break;
            case E_LoginUIState.StartUI:
                SetObj = Anim_Load0.gameObject;
                break;
            case E_LoginUIState.AccPassLogin:
                SetObj = Form_IdPassword;
                break;
            case E_LoginUIState.SelectChara:
                SetObj = Form_CharacterSelect;
                if (WL.GameManager.NowLoadingPicMgr)
                    WL.GameManager.NowLoadingPicMgr.NeedShowLoadRemove("PreNowLoading");
                break;
            case E_LoginUIState.CreateRole:
                SetObj = Form_CreateAccount;
                if (WL.GameManager.NowLoadingPicMgr)
                    WL.GameManager.NowLoadingPicMgr.NeedShowLoadRemove("PreNowLoading");
                break;
            case E_LoginUIState.ChangeDB:
                SetObj = Form_ChangeDB;
                break;
        }

        // A named child replaces the default form. A name parked earlier is used when the replay
        // passes none, and the stored name is consumed either way.
        if (!string.IsNullOrEmpty(strActiveObjName))
            m_strTempForceOpen = strActiveObjName;

        if (!string.IsNullOrEmpty(m_strTempForceOpen))
        {
            Transform findOb = transform.FindChild(m_strTempForceOpen);
            if (findOb != null)
            {
                SetObj = findOb.gameObject;
            }

            m_strTempForceOpen = null;
        }

        // Everything is hidden first and then the chosen form is shown, so only one form is ever
        // visible.
        FormEnable(SetObj);
        DoAfterChangeState();

        if (tAfterFunc != null)
            tAfterFunc();
    }

    void FormEnable(GameObject goEnable)
    {
        //---level0---
        g_Func.SetGOActive(Anim_Load0, false);

        //---level1---
        g_Func.SetGOActive(Form_IdPassword, false);
        g_Func.SetGOActive(Form_CharacterSelect, false);

        //---level2----
        g_Func.SetGOActive(Form_CreateRole_1, false);
        g_Func.SetGOActive(Form_CreateRole_2, false);
        g_Func.SetGOActive(Form_CreateRole_3, false);
        g_Func.SetGOActive(Form_CreateRole_4, false);
        g_Func.SetGOActive(CreateRoleContainer, false);
        g_Func.SetGOActive(Form_InputPw_1, false);
        g_Func.SetGOActive(Form_InputPw_2, false);
        //---level1---
        g_Func.SetGOActive(Form_CreateAccount, false);
        g_Func.SetGOActive(Form_ChangeDB, false);
        g_Func.SetGOActive(FChooseSerBtn, false);
        g_Func.SetGOActive(FOtherLoginBtn, false);
        g_Func.SetGOActive(FPlayNowBtn, false);

        g_Func.SetGOActive(goEnable, true);

        // A creation step sits inside its container, so the container is re-enabled whenever one
        // of the four steps is the form being shown.
        if (new ArrayList { Form_CreateRole_1,
          Form_CreateRole_2,
          Form_CreateRole_3,
          Form_CreateRole_4 }.
          Contains(goEnable))
        {
            g_Func.SetGOActive(CreateRoleContainer, true);
        }
    }

    #region OnCreateOneForm

    Transform OnCreateForm_ChangeServer()
    {
        // Wires the server-choice form. Each child button named Btn_Server_N gets N as its tag and
        // routes its click to OnChangeDBTagUp with the button itself as the argument.
        Transform findObj = transform.FindChild(C_FormName_ChangeDB);
        if (!findObj)
            return null;

        Form_ChangeDB = findObj.gameObject;

        g_Func.UIBtnAddClickMethod(Form_ChangeDB, "Btn_Xclose", this, "DoReturnToStartUI");

        UIButton[] ArAry = Form_ChangeDB.transform.GetComponentsInChildren<UIButton>(true);
        for (int i = 0; i < ArAry.Length; i++)
        {
            string BtnName = null;
            int tNum = 0;
            EventDelegate tEvent = null;

            if (ArAry[i].gameObject.name.Contains("Btn_Server_"))
            {
                BtnName = ArAry[i].gameObject.name;
                // Removing the prefix from "Btn_Server_3" leaves "3". A non-numeric remainder
                // keeps the old tag, but the button still gets the handler.
                g_Func.CutStrBeforeKey(ref BtnName, "Btn_Server_");
                if (int.TryParse(BtnName, out tNum))
                    ArAry[i].gameObject.tag = BtnName;

                ArAry[i].onClick.Clear();
                tEvent = new EventDelegate(this, "OnChangeDBTagUp");
                tEvent.parameters[0] = new EventDelegate.Parameter(ArAry[i].gameObject, "gameObject");
                ArAry[i].onClick.Add(tEvent);
            }
        }
        return findObj;
    }

    Transform OnCreateForm_CreateAccount(string strFormName)
    {
        // Wires whichever of three forms was downloaded: the account-creation form, the creation
        // container with its four steps, or the creation password form.
        Transform findObj = transform.FindChild(strFormName);
        if (!findObj)
            return null;

        switch (strFormName)
        {
            case C_FormName_CreateAccount:
                {
                    Form_CreateAccount = findObj.gameObject;

                    // Both the label and the input are read from the same child named
                    // Label_account.
                    FCreateAccLab = g_Func.GetChildComponent<UILabel>(Form_CreateAccount, "Label_account");
                    if (FCreateAccLab)
                        FCreateAccLab.text = string.Empty;

                    FInp_CreateAccount = g_Func.GetChildComponent<UIInput>(Form_CreateAccount, "Label_account");
                    if (FInp_CreateAccount)
                        FInp_CreateAccount.value = string.Empty;

                    g_Func.UIBtnAddClickMethod(Form_CreateAccount, "Btn_Createaccount", this, "OnClickCreateAccount");

                    g_Func.UIBtnAddClickMethod(Form_CreateAccount, "Btn_Close", this, "DoReturnToStartUI");
                }
                break;

            case C_FormName_CreateRole:
                {
                    CreateRoleContainer = findObj.gameObject;



                    #region  角色1創角頁面
                    // Steps are found by path from this transform, so they must sit under the
                    // container prefab.
                    findObj = transform.FindChild(C_FormName_CreateRole_1);
                    if (findObj)
                    {
                        Form_CreateRole_1 = findObj.gameObject;

                        g_Func.CreateBtnClick(Form_CreateRole_1.gameObject, "Btn_Next", "Btn_Next1", this, "CreateRoleBtnFunc");
                        g_Func.CreateBtnClick(Form_CreateRole_1.gameObject, "Btn_Prev", "Btn_Prev1", this, "CreateRoleBtnFunc");
                        g_Func.CreateBtnClick(Form_CreateRole_1.gameObject, "Btn_CreateRole_1_ArrL", "Btn_CreateRole_1_ArrL", this, "CreateRoleBtnFunc");
                        g_Func.CreateBtnClick(Form_CreateRole_1.gameObject, "Btn_CreateRole_1_ArrR", "Btn_CreateRole_1_ArrR", this, "CreateRoleBtnFunc");
                        
                        // 角色名稱Lable
                        findObj = Form_CreateRole_1.transform.Find("Input_NameField/Label");
                        if (findObj != null)
                        {
                            Input_NameField =
                                findObj.GetComponent<UILabel>();
                        }

                        // 角色1動態Role
                        findObj = Form_CreateRole_1.transform.Find("Role");
                        if (findObj != null)
                        {
                            CreateRole1_Role = findObj.gameObject.AddComponent<CRoleAction>();

                        }
                        // 角色1頭像
                        findObj = Form_CreateRole_1.transform.Find("HeadPic");
                        if (findObj != null)
                        {
                            CreateRole_Head[1] =
                                findObj.GetComponent<UISprite>();
                        }

                        // Fourteen portrait buttons, Item_01 to Item_14, each pass their own
                        // sprite to DoPicBtnTagUp, which reads the portrait number from the sprite
                        // name.
                        for (int i = 1; i <= 14; i++)
                        {
                            string sPath =
                                string.Format("Window Panel/Scroll View/UIGrid/Item_{0:D2}", i);

                            findObj = Form_CreateRole_1.transform.Find(sPath);
                            if (findObj)
                            {
                                UIButton Btn =
                                    findObj.GetComponent<UIButton>();
                                UISprite Spt =
                                    findObj.GetComponent<UISprite>();
                                if (Btn && Spt)
                                {
                                    Btn.onClick.Clear();

                                    EventDelegate tEvent = new EventDelegate(this, "DoPicBtnTagUp");
                                    tEvent.parameters[0] = new EventDelegate.Parameter(Spt, "UISprite");
                                    Btn.onClick.Add(tEvent);

                                    // boxCollider 調整 ..
                                    BoxCollider box = findObj.GetComponent<BoxCollider>();
                                    if (box)
                                    {
                                        // The colliders of the button and of its highlight child
                                        // get a fixed height of 330 centred at 165, keeping their
                                        // x and z.
                                        box.center = new Vector3(box.center.x, 165, box.center.z);
                                        box.size = new Vector3(box.size.x, 330, box.size.z);
                                    }

                                    findObj = Form_CreateRole_1.transform.Find(sPath + "/Sprite");
                                    if (findObj)
                                    {
                                        // boxCollider 調整 ..
                                        box = findObj.GetComponent<BoxCollider>();
                                        if (box)
                                        {
                                            box.center = new Vector3(box.center.x, 165, box.center.z);
                                            box.size = new Vector3(box.size.x, 330, box.size.z);
                                        }
                                    }
                                }
                            }
                        }


                    }
                    #endregion

                    #region  角色2創角頁面
                    findObj = transform.FindChild(C_FormName_CreateRole_2);
                    if (findObj)
                    {
                        Form_CreateRole_2 = findObj.gameObject;
                        g_Func.CreateBtnClick(Form_CreateRole_2.gameObject, "Btn_Next", "Btn_Next2", this, "CreateRoleBtnFunc");
                        g_Func.CreateBtnClick(Form_CreateRole_2.gameObject, "Btn_Prev", "Btn_Prev2", this, "CreateRoleBtnFunc");
                        //角色2裝備&捏臉項目選擇
                        #region 角色2裝備&捏臉項目選擇
                        CreateRole2_RolePic = new UISprite[15];
                        for (int i = 1; i <= 14; i++)
                        {
                            findObj = Form_CreateRole_2.transform.Find("RolePic/RolePic_" + i.ToString());
                            if (findObj != null)
                            {
                                CreateRole2_RolePic[i] =
                                    findObj.GetComponent<UISprite>();
                            }
                        }
                        #endregion
                        // 角色2動態圖
                        findObj = Form_CreateRole_2.transform.Find("Role");
                        if (findObj != null)
                        {
                            CreateRole2_Role = findObj.gameObject.AddComponent<CRoleAction>();
                        }
                        // 角色2頭像
                        findObj = Form_CreateRole_2.transform.Find("HeadPic");
                        if (findObj != null)
                        {
                            CreateRole_Head[2] =
                                findObj.GetComponent<UISprite>();
                        }
                        // 角色2名稱
                        findObj = Form_CreateRole_2.transform.Find("Name");
                        if (findObj != null)
                        {
                            CreateRole_Name[2] =
                                findObj.GetComponent<UILabel>();
                        }
                        // 角色2能力值提升

                        #region 角色2能力值提升

                        #region 初始能力
                        m_InitialAttr = new UILabel[6];
                        // Five attribute bonus labels (1 to 5), each with left and right buttons
                        // named L1 to L5 and R1 to R5 that AttrBtnFunc handles.
                        for (int i = 1; i <= 5; i++)
                        {
                            findObj = Form_CreateRole_2.transform.Find(string.Format("InitialAttr_{0}", i));

                            m_InitialAttr[i] =
                                findObj.GetComponent<UILabel>();
                                m_InitialAttr[i].text = string.Empty;

                            g_Func.CreateBtnClick(Form_CreateRole_2.gameObject, string.Format("Btn_LAttr_{0}", i), "L" + i, this, "AttrBtnFunc");
                            g_Func.CreateBtnClick(Form_CreateRole_2.gameObject, string.Format("Btn_RAttr_{0}", i), "R" + i, this, "AttrBtnFunc");
                        }
                        #endregion

                        #region 角色2屬性欄位Lable
                        // Label 0 holds the points still free and labels 1 to 5 the assigned
                        // values. AttrBtnFunc moves points between them, and DoCreateRole sends
                        // them.
                        m_LabelAttr = new UILabel[6];
                        for (int i = 0; i <= 5; i++)
                        {
                            findObj = Form_CreateRole_2.transform.Find(string.Format("Label_Attr_{0}", i));

                            m_LabelAttr[i] =
                                findObj.GetComponent<UILabel>();
                        }
                        #endregion
                        #endregion
                    }
                    #endregion

                    #region  角色3創角頁面
                    findObj = transform.FindChild(C_FormName_CreateRole_3);
                    if (findObj)
                    {
                        Form_CreateRole_3 = findObj.gameObject;
                        g_Func.CreateBtnClick(Form_CreateRole_3.gameObject, "Btn_Next", "Btn_Next3", this, "CreateRoleBtnFunc");
                        g_Func.CreateBtnClick(Form_CreateRole_3.gameObject, "Btn_Prev", "Btn_Prev3", this, "CreateRoleBtnFunc");
                        #region 角色3捏臉項目選擇
                        CreateRole3_RolePic = new UISprite[15];
                        for (int i = 1; i <= 14; i++)
                        {
                            findObj = Form_CreateRole_3.transform.Find("RolePic/RolePic_" + i.ToString());
                            if (findObj != null)
                            {
                                CreateRole3_RolePic[i] =
                                    findObj.GetComponent<UISprite>();
                            }
                        }
                        #endregion
                        // 角色3動態圖
                        findObj = Form_CreateRole_3.transform.Find("Role");
                        if (findObj != null)
                        {
                            CreateRole3_Role = findObj.gameObject.AddComponent<CRoleAction>();
                        }
                        // 角色3頭像
                        findObj = Form_CreateRole_3.transform.Find("HeadPic");
                        if (findObj != null)
                        {
                            CreateRole_Head[3] =
                                findObj.GetComponent<UISprite>();
                        }
                        // 角色3職業五行SPRITE
                        findObj = Form_CreateRole_3.transform.Find("Element");
                        if (findObj != null)
                        {
                            CreateRole3_Element =
                                findObj.GetComponent<UISprite>();
                        }
                        // 角色3名稱
                        findObj = Form_CreateRole_3.transform.Find("Name");
                        if (findObj != null)
                        {
                            CreateRole_Name[3] =
                                findObj.GetComponent<UILabel>();
                        }
                        // 角色3 元素選擇
                        for (int i = 1; i <= 4; i++)
                        {
                            findObj = Form_CreateRole_3.transform.Find("ElementTab/Tab " + i);
                            if (findObj)
                            {
                                UIEventTrigger Trig =
                                    findObj.GetComponent<UIEventTrigger>();

                                if (Trig)
                                {
                                    Trig.onSelect.Clear();
                                    EventDelegate tEvent = new EventDelegate(this, "CreateRoleBtnFunc");
                                    tEvent.parameters[0] = new EventDelegate.Parameter(Trig.gameObject, "gameObject");
                                    Trig.onSelect.Add(tEvent);
                                }
                            }
                        }
                    }
                    #endregion

                    #region  角色4創角頁面
                    findObj = transform.FindChild(C_FormName_CreateRole_4);
                    if (findObj)
                    {
                        Form_CreateRole_4 = findObj.gameObject;
                        
                        g_Func.CreateBtnClick(Form_CreateRole_4.gameObject, "Btn_Ok", "Btn_Next4", this, "CreateRoleBtnFunc");
                        g_Func.CreateBtnClick(Form_CreateRole_4.gameObject, "Btn_Prev", "Btn_Prev4", this, "CreateRoleBtnFunc");

                        g_Func.CreateBtnClick(Form_CreateRole_4.gameObject, "Btn_CreateRole_4_ArrL", "Btn_CreateRole_4_ArrL", this, "CreateRoleBtnFunc");
                        g_Func.CreateBtnClick(Form_CreateRole_4.gameObject, "Btn_CreateRole_4_ArrR", "Btn_CreateRole_4_ArrR", this, "CreateRoleBtnFunc");



                        // 角色4動態圖
                        findObj = Form_CreateRole_4.transform.Find("Role");
                        if (findObj != null)
                        {
                            CreateRole4_Role = findObj.gameObject.AddComponent<CRoleAction>();

                        }
                        // 角色4頭像
                        findObj = Form_CreateRole_4.transform.Find("HeadPic");
                        if (findObj != null)
                        {
                            CreateRole_Head[4] =
                                findObj.GetComponent<UISprite>();
                        }
                        // 角色4職業五行SPRITE
                        findObj = Form_CreateRole_4.transform.Find("Element");
                        if (findObj != null)
                        {
                            CreateRole4_Element =
                                findObj.GetComponent<UISprite>();
                        }
                        // 角色4名稱
                        findObj = Form_CreateRole_4.transform.Find("Name");
                        if (findObj != null)
                        {
                            CreateRole_Name[4] =
                                findObj.GetComponent<UILabel>();
                        }
                        //角色4染色設定
                        #region 角色4染色設定
                        findObj = Form_CreateRole_4.transform.Find("Panel_ChangeColor");
                        if (findObj != null)
                        {
                            // The color buttons share the creation handler, and the click names
                            // given here pick which step changes.
                            g_Func.CreateBtnClick(findObj.gameObject, "Btn_DefalutValue", "Btn_DefalutColorValue", this, "CreateRoleBtnFunc");
                            g_Func.CreateBtnClick(findObj.gameObject, "Btn_AddColorR", "Btn_AddColorR", this, "CreateRoleBtnFunc");


                            g_Func.CreateBtnClick(findObj.gameObject, "Btn_DecColorR", "Btn_DecColorR", this, "CreateRoleBtnFunc");


                            g_Func.CreateBtnClick(findObj.gameObject, "Btn_AddColorG", "Btn_AddColorG", this, "CreateRoleBtnFunc");


                            g_Func.CreateBtnClick(findObj.gameObject, "Btn_DecColorG", "Btn_DecColorG", this, "CreateRoleBtnFunc");


                            g_Func.CreateBtnClick(findObj.gameObject, "Btn_AddColorB", "Btn_AddColorB", this, "CreateRoleBtnFunc");


                            g_Func.CreateBtnClick(findObj.gameObject, "Btn_DecColorB", "Btn_DecColorB", this, "CreateRoleBtnFunc");


                            // Toggle
                            //頭部&臉
                            Transform TempTransform = findObj.transform.Find("Check_Hair");
                            if (TempTransform != null)
                            {
                                Check_Hair = TempTransform.GetComponent<UIToggle>();
                                // Changing a region toggle loads that region's stored color steps
                                // into the sliders through OnChangeColorRegion.
                                Check_Hair.onChange.Add(new EventDelegate(OnChangeColorRegion));
                            }

                            TempTransform = findObj.transform.Find("Check_Skin");
                            if (TempTransform != null)
                            {
                                Check_Skin = TempTransform.GetComponent<UIToggle>();
                                Check_Skin.onChange.Add(new EventDelegate(OnChangeColorRegion));
                            }

                            //衣服
                            TempTransform = findObj.transform.Find("Check_Clothes");
                            if (TempTransform != null)
                            {
                                Check_Clothes = TempTransform.GetComponent<UIToggle>();
                                Check_Clothes.onChange.Add(new EventDelegate(OnChangeColorRegion));
                            }
                            //眼睛
                            TempTransform = findObj.transform.Find("Check_Eye");
                            if (TempTransform != null)
                            {
                                Check_Eye = TempTransform.GetComponent<UIToggle>();
                                Check_Eye.onChange.Add(new EventDelegate(OnChangeColorRegion));
                            }

                            //slider
                            TempTransform = findObj.transform.Find("Bar_ColorR");
                            if (TempTransform != null)
                            {
                                Bar_ColorR = TempTransform.GetComponent<UISlider>();
                                // Setting the step right after the slider is found moves the
                                // slider to its middle position.
                                ColorRStep = 4;
                            }
                            TempTransform = findObj.transform.Find("Bar_ColorG");
                            if (TempTransform != null)
                            {
                                Bar_ColorG = TempTransform.GetComponent<UISlider>();
                                ColorGStep = 4;
                            }
                            TempTransform = findObj.transform.Find("Bar_ColorB");
                            if (TempTransform != null)
                            {
                                Bar_ColorB = TempTransform.GetComponent<UISlider>();
                                ColorBStep = 4;
                            }
                        }
                        #endregion

                    }
                    #endregion
                }
                break;

            case C_FormName_CreateRole_PW:
                {
                    #region 角色輸入密碼介面
                    Form_InputPw_1 = findObj.gameObject;

                    g_Func.CreateBtnClick(Form_InputPw_1, "Btn_InputPw1_Ok", "Btn_InputPw1_Ok", this, "CreateRoleBtnFunc");
                    g_Func.CreateBtnClick(Form_InputPw_1, "Btn_InputPw1_Prev", "Btn_InputPw1_Prev", this, "CreateRoleBtnFunc");

                    for (int i = 1; i <= 4; i++)
                    {
                        findObj = Form_InputPw_1.transform.Find(string.Format("InputPw1_{0:D}/Label", i));
                        if (findObj != null)
                        {
                            InputPw1[i] =
                                findObj.GetComponent<UILabel>();
                        }
                    }

                    FPwFormAccountLab = g_Func.GetChildComponent<UILabel>(Form_InputPw_1, "Label_account");
                    if (FPwFormAccountLab != null)
                    {
                        // The label's prefab text is kept so an account can be appended to it
                        // later.
                        FDefaultYourAccLabStr = FPwFormAccountLab.text;

                        // If an account is already known when the form arrives, it is appended at
                        // once.
                        if (!string.IsNullOrEmpty(m_rManualLoginInfo.Account))
                            FPwFormAccountLab.text += m_rManualLoginInfo.Account;
                    }

                    #endregion
                }
                break;
        }

        return findObj;
    }

    Transform OnCreateForm_LoginOther()
    {
        // Wires the account/password form: login, apply-for-account and back buttons, plus the
        // remembered-account popup, whose change event passes the popup itself to
        // OnPopAccounTagUp.
        Transform findObj = transform.Find(C_FormName_IdPassword);
        if (!findObj)
            return null;

        Form_IdPassword = findObj.gameObject;

        // 帳號密碼TextField
        findObj = Form_IdPassword.transform.Find("Input_Account");
        if (findObj != null)
        {
            Input_Account =
                findObj.GetComponent<UIInput>();
        }

        findObj = Form_IdPassword.transform.Find("Input_Password");
        if (findObj != null)
        {
            Input_Password =
                findObj.GetComponent<UIInput>();
        }


        g_Func.UIBtnAddClickMethod(Form_IdPassword, "Btn_Login_L", this, "clickLogin");
        g_Func.UIBtnAddClickMethod(Form_IdPassword, "Btn_applyID_1", this, "DoOpenCreateAccountForm");
        g_Func.UIBtnAddClickMethod(Form_IdPassword, "Btn_Prev_L", this, "DoCancelButtonDown");

        g_Func.CreateBtnClick(Form_IdPassword, "Popup_List", "Popup_List", this, "OnOpenPopAccount");
        findObj = Form_IdPassword.transform.Find("Popup_List");
        if (findObj != null)
        {
            Pop_Account =
                findObj.GetComponent<UIPopupList>();

            if (Pop_Account != null)
            {
                EventDelegate tEvent = new EventDelegate(this, "OnPopAccounTagUp");
                tEvent.parameters[0] = new EventDelegate.Parameter(Pop_Account, "UIPopupList");

                Pop_Account.onChange.Clear();
                Pop_Account.onChange.Add(tEvent);
            }
        }

        // Fills the popup now, since the form may arrive after AccPassLogin was already entered.
        DoUpdatePopAccountShow();

        return findObj;
    }

    Transform OnCreateForm_CharacterSelect(string strObjName)
    {
        // Wires either the character-select form, with two slots each holding a role view, a
        // portrait, stat labels and an empty-slot create button, or the delete-password form.
        Transform findObj = null;

        switch (strObjName)
        {
            #region CharacterSelect
            case C_FormName_SelectChar:
                findObj = this.transform.Find(C_FormName_SelectChar);
                if (findObj != null)
                {
                    Form_CharacterSelect = findObj.gameObject;

                    findObj = Form_CharacterSelect.transform.Find("Btn_Prev");
                    if (findObj != null)
                    {
                        Btn_Prev_CharacterSelect =
                            findObj.GetComponent<UIButton>();
                    }
                    if (Btn_Prev_CharacterSelect != null)
                    {
                        Btn_Prev_CharacterSelect.onClick.Add(new EventDelegate(this, "DoBtnCancel"));
                    }

                    //角色選擇畫面左邊在class之中
                    Form_SubSelect = new GameObject[SelectCharacter_Role_Num + 1];

                    findObj = Form_CharacterSelect.transform.Find("Select_L");
                    if (findObj != null)
                    {
                        Form_SubSelect[1] =
                            findObj.gameObject;

                        g_Func.CreateBtnClick(Form_SubSelect[1], "Btn_SelectL_ArrL", "Btn_SelectL_ArrL", this, "CharacterSelectBtnFunc");
                        g_Func.CreateBtnClick(Form_SubSelect[1], "Btn_SelectL_ArrR", "Btn_SelectL_ArrR", this, "CharacterSelectBtnFunc");
                    }

                    findObj = Form_CharacterSelect.transform.Find("Select_R");
                    if (findObj != null)
                    {
                        Form_SubSelect[2] =
                            findObj.gameObject;

                        g_Func.CreateBtnClick(Form_SubSelect[2], "Btn_SelectR_ArrL", "Btn_SelectR_ArrL", this, "CharacterSelectBtnFunc");
                        g_Func.CreateBtnClick(Form_SubSelect[2], "Btn_SelectR_ArrR", "Btn_SelectR_ArrR", this, "CharacterSelectBtnFunc");
                    }

                    for (int i = 1; i <= 2; i++)
                    {
                        if (Form_SubSelect[i] != null)
                        {
                            g_Func.CreateBtnClick(Form_SubSelect[i], "Btn_Login", "Btn_Login" + i.ToString(), this, "CharacterSelectBtnFunc");
                            g_Func.CreateBtnClick(Form_SubSelect[i], "Btn_DeleteChara", "Btn_DeleteChara" + i.ToString(), this, "CharacterSelectBtnFunc");

                            findObj = Form_SubSelect[i].transform.Find("Role");
                            if (findObj != null)
                            {
                                m_ShowInfo[i].Role =
                                    findObj.gameObject.AddComponent<CRoleAction>();
                            }

                            findObj = Form_SubSelect[i].transform.Find("HeadPic");
                            if (findObj != null)
                            {
                                m_ShowInfo[i].HeadPic =
                                    findObj.GetComponent<UISprite>();
                            }

                            // 角色名稱
                            findObj = Form_SubSelect[i].transform.Find("Name");
                            if (findObj != null)
                            {
                                m_ShowInfo[i].Name =
                                    findObj.GetComponent<UILabel>();
                            }

                            // 角色等級
                            findObj = Form_SubSelect[i].transform.Find("LV");
                            if (findObj != null)
                            {
                                m_ShowInfo[i].Lv =
                                    findObj.GetComponent<UILabel>();
                            }
                            // 角色血量
                            findObj = Form_SubSelect[i].transform.Find("HP");
                            if (findObj != null)
                            {
                                m_ShowInfo[i].Hp =
                                    findObj.GetComponent<UILabel>();
                            }
                            // 角色魔量
                            findObj = Form_SubSelect[i].transform.Find("SP");
                            if (findObj != null)
                            {
                                m_ShowInfo[i].Sp =
                                    findObj.GetComponent<UILabel>();
                            }
                            // 角色經驗
                            findObj = Form_SubSelect[i].transform.Find("EXP");
                            if (findObj != null)
                            {
                                m_ShowInfo[i].Exp =
                                    findObj.GetComponent<UILabel>();
                            }
                            // 角色金錢
                            findObj = Form_SubSelect[i].transform.Find("Gold");
                            if (findObj != null)
                            {
                                m_ShowInfo[i].Gold =
                                    findObj.GetComponent<UILabel>();
                            }
                            // 角色五行
                            findObj = Form_SubSelect[i].transform.Find("Element");
                            if (findObj != null)
                            {
                                m_ShowInfo[i].Element =
                                    findObj.GetComponent<UISprite>();
                            }

                            // 角色職業圖示
                            findObj = Form_SubSelect[i].transform.Find("Job");
                            if (findObj != null)
                            {
                                m_ShowInfo[i].JobIcon =
                                    findObj.GetComponent<UISprite>();
                            }

                            // Marks the slot ready for SetShowInfo; this happens only when the
                            // slot object was found.
                            m_ShowInfo[i].g_InfoGot = true;
                        }
                    }

                    // 角色選擇畫面(空白)
                    Form_SubSelectEmpty = new GameObject[SelectCharacter_Role_Num + 1];
                    findObj = Form_CharacterSelect.transform.Find("Select_Empty_L");
                    if (findObj != null)
                    {
                        Form_SubSelectEmpty[1] =
                            findObj.gameObject;
                    }

                    findObj = Form_CharacterSelect.transform.Find("Select_Empty_R");
                    if (findObj != null)
                    {
                        Form_SubSelectEmpty[2] =
                            findObj.gameObject;
                    }

                    for (int i = 1; i <= 2; i++)
                    {
                        if (Form_SubSelectEmpty[i] != null)
                        {
                            g_Func.CreateBtnClick(Form_SubSelectEmpty[i], "Btn_CreateChara", "Btn_CreateChara" + i.ToString(), this, "CharacterSelectBtnFunc");
                        }
                    }
                }
                break;
            #endregion
            #region EraseRole
            case C_FormName_EraseRole:
                findObj = transform.Find(C_FormName_EraseRole);
                if (findObj != null)
                {
                    Form_InputPw_2 = findObj.gameObject;

                    g_Func.CreateBtnClick(Form_InputPw_2, "Btn_InputPw2_Cancel", "Btn_InputPw2_Cancel", this, "CharacterSelectBtnFunc");
                    g_Func.CreateBtnClick(Form_InputPw_2, "Btn_InputPw2_Ok", "Btn_InputPw2_Ok", this, "CharacterSelectBtnFunc");
                    for (int i = 1; i <= 4; i++)
                    {
                        findObj = Form_InputPw_2.transform.Find(string.Format("InputPw2_{0:D}/Label", i));
                        if (findObj != null)
                        {
                            InputPw2[i] =
                                findObj.GetComponent<UILabel>();
                        }
                    }
                }
                break;
            #endregion
        }

        return findObj;
    }

    Transform OnCreateOneForm(string strFormName)
    {
        // Dispatches on the downloaded form name; names not listed return null.
        switch (strFormName)
        {   
            case C_FormName_ChangeDB:
                return OnCreateForm_ChangeServer();
                
            case C_FormName_IdPassword:
                return OnCreateForm_LoginOther();

            case C_FormName_SelectChar:
            case C_FormName_EraseRole:
                return OnCreateForm_CharacterSelect(strFormName);

            case C_FormName_CreateAccount:
            case C_FormName_CreateRole:
            case C_FormName_CreateRole_PW:
                return OnCreateForm_CreateAccount(strFormName);
        }
        return null;
    }
#endregion

    void OnDestroy()
    {   
        CGame.LeaveScreenPermentMsg(this); // 牽涉到登入介面銷毀時,
        // 封包一定不能還在排隊, 不然照樣被 Handle 到常駐訊息.

        SaveManualLoginInfo();
        m_bIsDoDestroy = true;
        DoEnterState(E_LoginUIState.None);
        m_bIsDoDestroy = false;

        PlayerPrefs.Save();

        if (TempPlayerAry != null)
        {
            for (int i = 0; i < TempPlayerAry.Length; i++)
            {
                if (TempPlayerAry[i] != null)
                {
                    g_Func.DestroyAndGC(TempPlayerAry[i], false);
                    TempPlayerAry[i] = null;
                }
            }
        }
        TempPlayerAry = null;
        m_funcTempAfterDo = null;
    }

    void Update()
    {
        // Until the first ready check passes, only DoCheckReadyShow runs. After that, a frame that
        // starts an auto-play relogin skips the rest. Otherwise Update runs, in this order: the
        // deferred start-button actions, the current auto-login step, the reconnect timer and the
        // character display refresh.
        if (!FHeaderProcessReady)
        {
            DoCheckReadyShow();
        }
        else if (!DoAutoPlayRelogin())
        {
            DoUpdateAutoLogin();

            DoUpdateManualOpenLoginForm();

            UpdateAutoLoginStepDo();

            // After the reconnect wait started by SetBasicCountTime, the saved login is reloaded.
            // The reconnect kind then chooses between pressing start again for the automatic login
            // and resending the typed account and password.
            if (bStartCal && IsOverTime(C_ReConnectSecs))
            {
                bStartCal = false;
                if (WL.GameManager.NowLoadingPicMgr)
                    WL.GameManager.NowLoadingPicMgr.NeedShowLoadRemove("Reconnect");

                m_eAutoLoginStep = E_AutoLoginStep.None;
                if (LoadAutoLoginInfo())
                {
                    Next1AutoLoginStep();
                }

                if (m_eReconnectType ==
                    E_ReconnectType.AutoLogin)
                {
                    m_eReconnectType = E_ReconnectType.None;
                    clickAnim_Load0();
                }
                else if (m_eReconnectType ==
                        E_ReconnectType.ManualSelect)
                {
                    m_eReconnectType = E_ReconnectType.None;
                    DoSendAccPass(Input_Account.value, Input_Password.value);
                }
            }
            DoUpdateSeleCharShow();
        }
    }

    #region kernel流程
    bool DoAutoPlayRelogin()
    {
        // Relogs for auto-play at most 10 times, once every C_ReConnectSecsForAutoPlay
        // milliseconds after OverTime2. It loads the stored account, password and slot into the
        // auto-login record and presses start. Returns true only on the frame that relogs.
        bool bDoRelogin = false;

        if (Flags.AutoPlay == null)
            return bDoRelogin;

        if(!Flags.AutoPlay.mbIsRelogin)
            return bDoRelogin;

        if (Flags.AutoPlay.mbyReloginCount >= 10)
            return bDoRelogin;

        // OverTime2 is public. Unless a caller has set it, it holds its default value, so the
        // first check passes at once.
        if (IsOverTime2(C_ReConnectSecsForAutoPlay))
        {
            Flags.AutoPlay.mEAutoPlayReloginState = CAutoPlayManager.E_AutoPlayReloginState.Login;
            Flags.AutoPlay.mbyReloginCount++;
            m_rAutoLoginInfo.Account = Flags.AutoPlay.mAccount;
            m_rAutoLoginInfo.Password = Flags.AutoPlay.mPassword;
            m_rAutoLoginInfo.eCharLR = Flags.AutoPlay.mESelectLR;
            OverTime2 = WL.RealTimeNow;
            clickAnim_Load0();
            bDoRelogin = true;
        }

        return bDoRelogin;
    }

    void DoCheckReadyShow()
    {
        // Waits for both the pre-game downloads and the start-screen object before showing
        // anything. After that FHeaderProcessReady stays true, and Update no longer calls this.
        if(!UH_CBeforeGameStartDownloadsHandler.IsComplete)
            return;

        if(!Anim_Load0)
            return;

        FHeaderProcessReady = true;

        // The flag is cleared only when the connection succeeds; otherwise the start screen opens
        // and the flag remains set.
        if (FStartAtLoginOther && DoConnectToSelectedDBGS(false))
        {
            FStartAtLoginOther = false;
            DoEnterState(E_LoginUIState.AccPassLogin);
            return;
        }
        
        DoEnterState(E_LoginUIState.StartUI);
    }

    void DoUpdateAutoLogin()
    {
        // Runs the deferred start-button action once the pre-game downloads are done.
        if(!FNeedUpdateOpen_Auto)
            return;
        if(!UH_CBeforeGameStartDownloadsHandler.IsComplete)
            return;
        FNeedUpdateOpen_Auto = false;
        IntoLoginProcess();
    }

    void DoUpdateManualOpenLoginForm()
    {
        // Deferred manual opening, run once the pre-game downloads are done.
        if(!FNeedUpdateOpen_Manual)
            return;
        
        if(!UH_CBeforeGameStartDownloadsHandler.IsComplete)
            return;

        FNeedUpdateOpen_Manual = false;
        DoOpenLoginForm(false);
    }

    public void clickLogin() //1.登錄接口---->
    {
        // Records the typed login in the manual record, marks the reconnect kind as manual and
        // sends message 63/1. On success the Connecting state shows the loading indicator while
        // the server replies.
        m_rManualLoginInfo.DBNo = SelectedDBNo;
        m_rManualLoginInfo.Account = Input_Account.value;
        m_rManualLoginInfo.Password = Input_Password.value;

        m_eReconnectType = E_ReconnectType.ManualSelect;
        if (DoSendAccPass(Input_Account.value, Input_Password.value))
            DoEnterState(E_LoginUIState.Connecting);
    }

    string GetItemDataSizePacket()
    {
        //被XOR的值
        byte XORValue = (byte)UnityEngine.Random.Range(0, 255);

        ItemDataCheckSize = DataMgrs.ItemData.BytesSize;

        //XOR過後的值
        string CheckSize = ItemDataCheckSize.ToString();

        //做XOR處理
        string CheckStr = string.Empty;
        for (int idx = 0; idx < CheckSize.Length; idx++)
        {
            string sTempVal = CheckSize.Substring(idx, 1);
            char XORChar = CBaseConnect.XORChar(sTempVal[0], XORValue);
            CheckStr = CheckStr + XORChar;
        }

        return CBaseConnect.WordToChar(1040) + CBaseConnect.ByteToChar((byte)CheckStr.Length) + CBaseConnect.ByteToChar(XORValue) + CheckStr;
    }

    // 一定要先設定選擇的端點才能操作.
    bool DoConnectToSelectedDBGS(bool bDisConnOld)
    {
        // An open connection counts as success unless bDisConnOld asks to drop it. Otherwise a
        // random game-server address of the selected server is connected through
        // doServerListBtn_Next. It fails when no server is selected or the server gives no
        // address.
        if (WL.GameManager.FConnect.IsConnecting)
        {
            if (bDisConnOld)
                WL.GameManager.FConnect.DoDisconnect();
            else
                return true;
        }

        COneDBInfo tOneInfo = GetSelectedDBInfo();
        if (tOneInfo != null && tOneInfo.GetOneRandomGSIp(out sConnectIP))
        {
            return doServerListBtn_Next();
        }
        return false;
    }

    bool DoSendAccPass(string strAccount, string strPassword)
    {
        // Connects if needed and falls back to the start screen on failure. It then makes sure an
        // in-game player exists, remembers the account and password in the manual record and in
        // tmpAccount/tmpPass, and sends message 63/1 with the item-size prefix and the
        // length-prefixed account and password, each length as one byte.
        if (!DoConnectToSelectedDBGS(false))
        {
            DoEnterState(E_LoginUIState.StartUI);
            return false;
        }

        if (WL.InGamePlayer == null)
            WL.GameManager.HumManage.LoginCallCreatePlayer();
        WL.InGamePlayer.Account = strAccount;

        m_rManualLoginInfo.Account = strAccount;
        m_rManualLoginInfo.Password = strPassword;
        tmpAccount = strAccount;
        tmpPass = strPassword;
        m_rManualLoginInfo.DBNo = SelectedDBNo;
        strTempSendAccount = strAccount;

        WL.GameManager.FConnect.SedMessage((byte)63, (byte)1,
            GetItemDataSizePacket() +
            CBaseConnect.ByteToChar((byte)strAccount.Length) + strAccount +
            CBaseConnect.ByteToChar((byte)strPassword.Length) + strPassword);
        return true;
    }

    void DoOpenLoginForm(bool bForceOpen = true)
    {
        // Returns at once when forced. Otherwise, if exactly one server can be chosen, it connects
        // straight to a random address of that server; with several servers the player picks on
        // the start screen.
        if (bForceOpen)
            return;

        // 只有一個端點時免去客戶選擇侍服器, 直接連過去.
        if (DataMgrs.SerIPData != null && DataMgrs.SerIPData.IsOnlyOneCanSelectDB)
        {
            COneDBInfo tOneInfo = DataMgrs.SerIPData.GetFirstCanSelect();
            if (tOneInfo != null && tOneInfo.GetOneRandomGSIp(out sConnectIP))
            {
                doServerListBtn_Next();
            }
            return;
        }
    }

    void clickAnim_Load0()
    {
        // Start button: shows the pre-loading indicator and enters the login process. While
        // pre-game data is still loading, it instead sets the flag that DoUpdateAutoLogin polls.
        if (WL.GameManager != null && WL.GameManager.NowLoadingPicMgr != null)
            WL.GameManager.NowLoadingPicMgr.NeedShowLoadAdd("PreNowLoading");

        if (UH_CBeforeGameStartDownloadsHandler.IsComplete)
            IntoLoginProcess();
        else
        {   // 接下來只會是使用 Cache 狀況下,
            // 結束讀取 Data 後才會做的事.
            FNeedUpdateOpen_Auto = true;
            FNeedUpdateOpen_Manual = false;
        }
    }

    void DoOpenCreateAccountForm()
    {
        if (FCreateAccLab)
            FCreateAccLab.text = string.Empty;

        if (FInp_CreateAccount)
            FInp_CreateAccount.value = string.Empty;

        DoEnterState(E_LoginUIState.CreateRole);
    }

    public void DoReturnToStartUI() //關閉所有介面，回到主介面
    {
        DoEnterState(E_LoginUIState.StartUI);
    }

    void DoOpenSelectDB()
    {
        // Choosing a server by hand drops any pending auto-play relogin.
        if (Flags.AutoPlay != null)
            Flags.AutoPlay.ClearReloginSetting();

        DoEnterState(E_LoginUIState.ChangeDB);
    }


    // 只用來當作介面操作時, 用來連線欲連線的端點內的GS, 並不牽連到 AutoLogin 的設定.
    void DoChangeSelectedDBNo(int iVal)
    {
        // Stores the number, copies it into the manual record and shows the server's name. An
        // unknown number leaves the old label in place.
        m_iSelectDBNo = iVal;
        m_rManualLoginInfo.DBNo = SelectedDBNo;
        COneDBInfo tOneInfo = GetSelectedDBInfo();
        if (tOneInfo != null && FLab_CurrSeleSerName)
        {
            FLab_CurrSeleSerName.text = tOneInfo.DBName;
            g_Func.SetGOParentActive(
                FLab_CurrSeleSerName.gameObject, true);
        }
    }

    void OnChangeDBTagUp(GameObject oBtn)
    {
        // The button tag holds its 1-based position, set in OnCreateForm_ChangeServer. A different
        // server drops the current connection, connects to the new one, resets the automatic login
        // to SaveReady and loads that server's saved login. The start screen opens in every case
        // that gets this far.
        if (DataMgrs.SerIPData == null ||
            DataMgrs.SerIPData.CurrentDBInfoList == null)
        {
            return;
        }

        int iNo = 0;
        if (!int.TryParse(oBtn.tag, out iNo))
            return;

        int iIdx = iNo - 1; // 點 1 就開 0 的資訊, ......
        if (iIdx < 0 || iIdx >= DataMgrs.SerIPData.CurrentDBInfoList.Count)
            return;

        int iPreDBNo = SelectedDBNo;

        SelectedDBNo = DataMgrs.SerIPData.CurrentDBInfoList[iIdx].DBNo;

        if (iPreDBNo != SelectedDBNo)
        {
            DoConnectToSelectedDBGS(true);
            ResetAutoLogin();
            LoadLoginInfo(SelectedDBNo);
        }

        DoEnterState(E_LoginUIState.StartUI);
    }

    void OnClickCreateAccount()
    {
        // Needs the input and a connection. The name must be 4 to 16 characters (C_AccNumGoal to
        // four times it), so "abc" is rejected and "abcd" is sent as message 63/4 with the
        // item-size prefix. The name is kept in the creation record for the later steps.
        if (!FInp_CreateAccount)
            return;

        if (!DoConnectToSelectedDBGS(false))
            return;
        
        const int C_AccNumGoal = 4;

        string CreateAccName = FInp_CreateAccount.value;
        if (CreateAccName.Length < C_AccNumGoal ||
            CreateAccName.Length > (C_AccNumGoal * 4))
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("帐号长度错误", 3);
            return;
        }

        WL.GameManager.HumManage.LoginCallCreatePlayer();

        m_rCreateRoleLoginInfo.Account = CreateAccName;

        WL.GameManager.FConnect.SedMessage((byte)63, (byte)4,
                GetItemDataSizePacket() +
                CBaseConnect.ByteToChar((byte)CreateAccName.Length) + CreateAccName);
    }

    bool doServerListBtn_Next()
    {
        // Connects to sConnectIP on port 6414. On success it shows the start screen and saves the
        // address as the last IP. On failure it shows a warning whose two buttons both disconnect
        // back to login, and it hides the pre-loading indicator.
        if (WL.GameManager.FConnect.DoConnect(sConnectIP, 6414))
        {
            DoEnterState(E_LoginUIState.StartUI);

            if (WL.IsDebug)
                WL.DebugLog.AddLog("Connect to " + sConnectIP +
                    ":" + 6414.ToString() + " Success!");

            PlayerPrefs.SetString(C_LastLoginIPKey, sConnectIP);
            return true;
        }


        System.Action CallBack = delegate()
            {
                WL.GameManager.DisconnectToLogin();
            };

        Game.Logic.UIHandle.WarningMsgForm.showMsg(CallBack, CallBack, "无法与Server取得连系");
        if (WL.GameManager != null && WL.GameManager.NowLoadingPicMgr != null)
            WL.GameManager.NowLoadingPicMgr.NeedShowLoadRemove("PreNowLoading");

        return false;
    }

    void ClickLoginOtherBtn()
    {
        // Ignored until the pre-game downloads finish. A completely loaded saved login prefills
        // the inputs before the form opens.
        if (Flags.AutoPlay != null)
            Flags.AutoPlay.ClearReloginSetting();

        if (!UH_CBeforeGameStartDownloadsHandler.IsComplete)
            return;

        if (m_rAutoLoginInfo.bCompleteLoad)
        {
            if (Input_Account)
                Input_Account.value = m_rAutoLoginInfo.Account;
            if (Input_Password)
                Input_Password.value = m_rAutoLoginInfo.Password;
         }

        DoEnterState(E_LoginUIState.AccPassLogin);
    }

    void DoBtnCancel()
    {
        // Back from character select: returns to the account form and sends message 63/0 with an
        // empty payload.
        DoEnterState(E_LoginUIState.AccPassLogin);
        WL.GameManager.FConnect.SedMessage((byte)63, (byte)0, string.Empty);
    }

    void DoCancelButtonDown()
    {
        //關閉連線
        WL.GameManager.FConnect.DoDisconnect();

        if (FReqNewAccPass)
        {
            FReqNewAccPass = false;
            Input_Account.value = string.Empty;
            Input_Password.value = string.Empty;
        }
        DoEnterState(E_LoginUIState.StartUI);
    }

    private void DoUpdatePopAccountShow()
    {
        // Rebuilds the popup from Account_0 to Account_4, skipping empty keys, and hides it when
        // none remain. In AccPassLogin, with both inputs empty, a complete saved record fills
        // them.
        if (!Pop_Account)
            return;

        Pop_Account.Clear();
        int iCount = 0;

        //將存在Client端PlayerPrefs的帳號填入帳號下拉式選單
        for (int i = 0; i < C_SaveRememberCount; i++)
        {
            if (PlayerPrefs.GetString("Account_" + i.ToString()) != string.Empty)
            {
                iCount++;
                Pop_Account.AddItem(PlayerPrefs.GetString("Account_" + i.ToString()),
                    string.Empty);
            }
        }

        g_Func.SetGOActive(Pop_Account, iCount > 0);
        if (m_eCurrUIState == E_LoginUIState.AccPassLogin && 
            string.IsNullOrEmpty(Input_Account.value) &&
            string.IsNullOrEmpty(Input_Password.value) &&
            m_rAutoLoginInfo.IsCompleteManual)
        {
            Input_Account.value = m_rAutoLoginInfo.Account;
            Input_Password.value = m_rAutoLoginInfo.Password;
        }
    }

    void RefreshUIAccountToClientSave()
    {
        // Moves the current account to the front of the remembered list. Slot 0 gets the current
        // account and slot i gets popup item i-1. With three other accounts remembered, keys 0 to
        // 3 are written and key 4 is deleted. The popup is then rebuilt.
        if (Pop_Account != null)
        {
            if (FReqNewAccPass && string.Equals(Input_Password.value, "TEMPPASSWD"))
            {
                Input_Password.value = string.Empty;
            }

            Pop_Account.RemoveItem(Input_Account.value);
            // With five remembered accounts, the last is dropped to make room for the current one
            // at the front.
            if (Pop_Account.items.Count == C_SaveRememberCount)
            {
                Pop_Account.RemoveItem(Pop_Account.items[4]);
            }
            for (int i = 0; i < C_SaveRememberCount; i++)
            {
                if (i > Pop_Account.items.Count)
                {
                    PlayerPrefs.DeleteKey("Account_" + i.ToString());
                    PlayerPrefs.DeleteKey("Password_" + i.ToString());
                }
                else
                {
                    if (i == 0)
                    {
                        PlayerPrefs.SetString("Account_" + i.ToString(), Input_Account.value);
                        PlayerPrefs.SetString("Password_" + i.ToString(),
                            string.Empty);
                    }
                    else
                    {
                        PlayerPrefs.SetString("Account_" + i.ToString(), Pop_Account.items[i - 1]);
                        PlayerPrefs.SetString("Password_" + i.ToString(),
                            Pop_Account.itemData[i - 1].ToString());
                    }
                }
            }
            DoUpdatePopAccountShow();
        }
    }

    //選擇角色接口
    public void RevCharacterToSelect(string Data) //2.選角色----->
    {
        //重新選角色
        bool bGoScene = CurrAutoLoginStep != E_AutoLoginStep.SedAccPass;

        // Handles the server's character list. Unless the automatic login is waiting at
        // SedAccPass, in which case it advances instead, the select form opens. The current
        // account first moves to the front of the remembered list.
        RefreshUIAccountToClientSave();

        // Both slots are emptied first, so a slot missing from the packet shows as empty.
        for (int i = 1; i <= SelectCharacter_Role_Num; i++)
        {
            if (TempPlayerAry[i])
            {
                g_Func.DestroyAndGC(TempPlayerAry[i], false);
                TempPlayerAry[i] = null;
            }
        }

        // Parsing starts at offset 1. Each record holds: slot byte; name length and name; level
        // and element bytes; six ints (max HP, HP, max SP, SP, exp, gold); sex, face, head and
        // body bytes; two palette ints; degree and job bytes; and six equipment words.
        int iPos = 1; //起始位置

        ushort EquipID = 0;
        while (iPos < Data.Length)
        {
            try
            {
                byte tLR = (byte)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eByte, ref iPos);
                byte NameLen = (byte)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eByte, ref iPos);
                byte[] tName = (byte[])CBaseConnect.PacketReadOne(Data, E_PacketReadType.eCharArray, ref iPos, NameLen);

                // 每一場Login 都是一下子兩才配角色, 所以這兒之 TempPlayer 先 Destroy.
                if (TempPlayerAry[tLR] != null)
                {
                    g_Func.DestroyAndGC(TempPlayerAry[tLR], false);
                    TempPlayerAry[tLR] = null;
                }

                TempPlayerAry[tLR] = ScriptableObject.CreateInstance<CBasePlayer>();
                TempPlayerAry[tLR].Name = GTransWordsFunc.GetString(tName, true);
                TempPlayerAry[tLR].Lv = (byte)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eByte, ref iPos);
                TempPlayerAry[tLR].Element = (byte)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eByte, ref iPos);
                TempPlayerAry[tLR].MaxHp = (int)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eInt, ref iPos);
                TempPlayerAry[tLR].Hp = (int)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eInt, ref iPos);
                TempPlayerAry[tLR].MaxSp = (int)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eInt, ref iPos);
                TempPlayerAry[tLR].Sp = (int)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eInt, ref iPos);
                TempPlayerAry[tLR].Exp = (int)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eInt, ref iPos);
                TempPlayerAry[tLR].Gold = (int)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eInt, ref iPos);
                TempPlayerAry[tLR].Sex = (byte)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eByte, ref iPos);
                TempPlayerAry[tLR].Face = (byte)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eByte, ref iPos);
                TempPlayerAry[tLR].HeadStyle = (byte)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eByte, ref iPos);
                TempPlayerAry[tLR].BodyStyle = (byte)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eByte, ref iPos);
                TempPlayerAry[tLR].Patt1 = (int)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eInt, ref iPos);
                TempPlayerAry[tLR].Patt2 = (int)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eInt, ref iPos);
                TempPlayerAry[tLR].Degree = (byte)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eByte, ref iPos);
                TempPlayerAry[tLR].Job = (E_CareerType)(byte)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eByte, ref iPos);

                if (WL.InGamePlayer != null)
                    TempPlayerAry[tLR].ID = WL.InGamePlayer.ID;
                // The two palette ints are unpacked starting at palette index 1 and index 5, the
                // same indexes DoCreateRole packs with.
                CHumManage.SeparatePatt(ref TempPlayerAry[tLR].PlayerPallet,
                    TempPlayerAry[tLR].Patt1, 1, 255);
                CHumManage.SeparatePatt(ref TempPlayerAry[tLR].PlayerPallet,
                    TempPlayerAry[tLR].Patt2, 5, 255);

                for (int tPack = 1; tPack <= 6; tPack++)
                {
                    EquipID = (ushort)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eWord, ref iPos);

                    TempPlayerAry[tLR].Equip[tPack].ID = EquipID;

                }

                // Preview facing 3, the same value the creation previews use.
                TempPlayerAry[tLR].Direction = 3;
            }
            catch (Exception tEx)
            {
                // A malformed record stops parsing and leaves the form unchanged; slots already
                // read stay filled.
                WL.DebugLog.AddErrLog(this, tEx);
                return;
            }
        }

        if (bGoScene)
        {
            DoEnterState(E_LoginUIState.SelectChara);
        }
        else
        {   //進入自動登入
            Next1AutoLoginStep();
        }

        // Update picks the refresh up once the select form is active.
        m_bHumShowUpdate = true;
    }

    //創角接口
    public void RevCreateRole(string Data) //3.進入創角色介面(有舊帳號)------>
    {
        // Skips one byte, reads the old-player flag, then enters creation at step 1.
        // AfterDirectEnterCreateRole1 runs once the forms exist.
        int iPos = 0;

        CBaseConnect.PacketReadOne(Data, E_PacketReadType.eByte , ref iPos);
        bIsOldPlayer = (byte)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eByte , ref iPos);
        DoEnterState(E_LoginUIState.CreateRole, C_FormName_CreateRole_1, AfterDirectEnterCreateRole1);
    }

    void AfterDirectEnterCreateRole1()
    {
        // Preselects the first portrait, clears the typed name and resets the preview to default
        // colors.
        Transform findObj = Form_CreateRole_1.transform.Find("Window Panel/Scroll View/UIGrid/Item_01");
        UISprite Spt = findObj.GetComponent<UISprite>();
        DoPicBtnTagUp(Spt);

        Input_NameField.text = string.Empty;
        if (CreateRole1_Role != null)
            ResetRoleMat(CreateRole1_Role);
    }
    public void RevCreateRole2() //4.進入創角色介面------->
    {
        //進入創角色介面(無舊帳號)
        DoEnterState(E_LoginUIState.CreateRole, C_FormName_CreateRole_2, AfterDirectEnterCreateRole2);
    }

    void AfterDirectEnterCreateRole2()
    {
        // Shows only the portrait picked on step 1 and dresses the preview with slot 0's sex, hair
        // and starting equipment row EquipIdx. Each starting attribute bonus shows as "+n", or
        // blank when zero.
        for (int i = 1; i <= 14; i++)
        {
            g_Func.SetGOActive(CreateRole2_RolePic[i].gameObject, false);
        }
        g_Func.SetGOActive(CreateRole2_RolePic[SelectedIdx].gameObject, true);

        CreateRole2_Role.SetSex(TempPlayerAry[0].Sex);
        CreateRole2_Role.SetHair(TempPlayerAry[0].Sex, TempPlayerAry[0].HeadStyle);
        CreateRole2_Role.SrcPlayerInfo = TempPlayerAry[0];
        for (int i = 1; i <= 6; i++)
        {
            TempPlayerAry[0].Equip[i].ID = gRoleConst.InitialEquip[EquipIdx, i];
            CreateRole2_Role.SetEquip(TempPlayerAry[0].Sex, TempPlayerAry[0].Equip[i].ID);
        }

        CreateRole2_Role.SetShowDirection(3);
        CreateRole2_Role.SetPose(E_Pose.Stand);
        CreateRole2_Role.bUpdateDepth = false;
        CreateRole_Head[2].atlas = GetHeadPic(TempPlayerAry[0].Sex, TempPlayerAry[0].HeadStyle);
        gGameRuleFunc.SetShowInfoHeadPic(CreateRole_Head[2], new rPallet(4), false);
        CreateRole_Head[2].transform.Find("Blink").GetComponent<UISprite>().atlas = CreateRole_Head[2].atlas; // 眨眼請跟頭像一樣.
        CreateRole_Name[2].text = Input_NameField.text;

        ushort InitialAttVal;

        for (int idx = 1; idx <= 5; idx++)
        {
            InitialAttVal = gRoleConst.InitialAttr[EquipIdx, idx];

            if (InitialAttVal == 0)
            {
                m_InitialAttr[idx].text = string.Empty;
            }
            else
            {
                m_InitialAttr[idx].text = "+" + InitialAttVal.ToString();
            }
        }

        ResetRoleMat(CreateRole2_Role);
    }

    void DoUpdateSeleCharShow()
    {
        // Refreshes the two slots once per change: a filled slot shows its character, and a null
        // slot shows its create panel.
        if (!m_bHumShowUpdate)
            return;
        
        // 表單下載後先隱藏, 進入選角狀態 (其他表單也下載完) 才顯示; 顯示前角色還沒 Awake
        if(!Form_CharacterSelect || !Form_CharacterSelect.activeInHierarchy)
            return;

        m_bHumShowUpdate = false;

        SetShowInfo(TempPlayerAry);
        for (int i = 1; i <= SelectCharacter_Role_Num; i++)
        {
            bool bShowRoleOne = TempPlayerAry[i] != null;
            g_Func.SetGOActive(this.Form_SubSelect[i], bShowRoleOne);
            g_Func.SetGOActive(this.Form_SubSelectEmpty[i], !bShowRoleOne);
        }
    }

    //刪除角色接口
    public void RevDeleteRole(string Data, ref int iPos)
    {     //5.刪除角色------->
        //刪除之pos
        DeleteIdx = (byte)(CBaseConnect.PacketReadOne(Data, E_PacketReadType.eByte , ref iPos));
        // The slot comes from the reply and overrides the one chosen locally. It is released when
        // it is within range, and the select form reopens with that slot empty.
        if (TempPlayerAry != null && DeleteIdx < TempPlayerAry.Length &&
            TempPlayerAry[DeleteIdx] != null)
        {
            g_Func.DestroyAndGC(TempPlayerAry[DeleteIdx], false);
            TempPlayerAry[DeleteIdx] = null;
        }

        DoEnterState(E_LoginUIState.SelectChara);
    }

    //進入遊戲接口
    public void RevLoginInGame(string Data, ref int iPos)
    {     //6.選定的角色進入遊戲: 角色ID Int, 之後同轉場景 (Cplayer.RevChangeScene)------->
        // Reads the character ID and advances the automatic login past SeledLR. The player then
        // parses the rest as a scene change, and the step advances past RecvdLogin. During a
        // manual login both AddAutoLoginStep calls leave the step alone, because they only advance
        // from the matching step.
        WL.InGamePlayer.ID = CBaseConnect.PacketReadOne<int>(Data, ref iPos);
        AddAutoLoginStep(E_AutoLoginStep.SeledLR);
        // 登出與切換分流時登入介面已不在, 進入遊戲時先存下自動登入資料.
        ChangeGSDoSave();
        WL.InGamePlayer.RevChangeScene(Data, ref iPos);
        AddAutoLoginStep(E_AutoLoginStep.RecvdLogin);
    }

    public void CharacterSelectBtnFunc(GameObject go)
    {
        // Dispatches select-form buttons by object name; the trailing digit is the slot.
        switch (go.name)
        {
            case "Btn_Login1":
                DoCharacterLogin(1);
                break;
            case "Btn_DeleteChara1":
                DeleteIdx = 1;
                // Opening the delete form re-enters SelectChara with the erase form as the child
                // to show.
                DoEnterState(E_LoginUIState.SelectChara, C_FormName_EraseRole);
                break;
            case "Btn_CreateChara1":
                DoCreateChara(1);
                break;
            case "Btn_Login2":
                DoCharacterLogin(2);
                break;
            case "Btn_DeleteChara2":
                DeleteIdx = 2;
                DoEnterState(E_LoginUIState.SelectChara, C_FormName_EraseRole);
                break;
            case "Btn_CreateChara2":
                DoCreateChara(2);
                break;
            case "Btn_SelectL_ArrL":
                m_ShowInfo[1].Role.FaceTurnRight(false);
                break;
            case "Btn_SelectL_ArrR":
                m_ShowInfo[1].Role.FaceTurnRight(true);
                break;
            case "Btn_SelectR_ArrL":
                m_ShowInfo[2].Role.FaceTurnRight(false);
                break;
            case "Btn_SelectR_ArrR":
                m_ShowInfo[2].Role.FaceTurnRight(true);
                break;
            case "Btn_InputPw2_Cancel":
                DoEnterState(E_LoginUIState.SelectChara);
                break;
            case "Btn_InputPw2_Ok":
                // 刪除角色: 位置與密碼 (同創角色送出密碼的格式), 由 63/5 (RevDeleteRole) 回覆
                WL.GameManager.FConnect.SedMessage((byte)63, (byte)5, CBaseConnect.ByteToChar(DeleteIdx) +
                    CBaseConnect.ByteToChar((byte)InputPw2[1].text.Length) + InputPw2[1].text);
                DoEnterState(E_LoginUIState.Connecting);
                break;
        }
    }
    public void AttrBtnFunc(GameObject go)
    {
        // Moves one point between the free pool (label 0) and attribute n, where n is the digit
        // after the L or R in the button name. R takes a point from the pool, and L gives one
        // back; neither side goes below zero. A pool of 2 and attribute 3 become 1 and 4 after R3.
        int[] AttrVal =
            new int[] { int.Parse(m_LabelAttr[int.Parse(go.name.Substring(1))].text), int.Parse(m_LabelAttr[0].text) };

        if (go.name.IndexOf("R") == 0)
        {
            if (AttrVal[1] > 0)
            {
                AttrVal[1]--;
                AttrVal[0]++;
            }
        }
        else if (go.name.IndexOf("L") == 0)
        {
            if (AttrVal[0] > 0)
            {
                AttrVal[0]--;
                AttrVal[1]++;
            }
        }

        m_LabelAttr[0].text = AttrVal[1].ToString();
        m_LabelAttr[int.Parse(go.name.Substring(1))].text = AttrVal[0].ToString();
    }
    public void CreateRoleBtnFunc(GameObject go)
    {
        // Handles every creation-step button, element tab and color control by object name.
        int[] AttrVal = new int[5];

        switch (go.name)
        {
            case "Btn_Next1":
                // The name must be non-empty and at most 10 bytes once converted. It is sent as
                // message 9/2 and then shown in simplified form; the step itself does not change
                // here.
                if (Input_NameField.text == string.Empty)
                {
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg("请输入名字", 1.0f);
                }
                else if (GTransWordsFunc.ToBytes(Input_NameField.text).Length > 10)
                {
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg("名字长度过长", 1.0f);
                }
                else
                {
                    string tConvSimpStr = Input_NameField.text;

                    WL.GameManager.FConnect.SedMessage((byte)9, (byte)2,
                        GTransWordsFunc.ToLocalStr(tConvSimpStr, true));

                    GBig5Fun.Instance.TryToSimplified(ref tConvSimpStr);

                    Input_NameField.text = tConvSimpStr;
                }
                break;
            case "Btn_Next2":
                // Step 3 opens only after every free point is spent. It shows the picked portrait,
                // dresses the preview and selects element 1 by calling this handler with a
                // temporary object named Tab 1.
                AttrVal[0] = int.Parse(m_LabelAttr[0].text);
                if (AttrVal[0] == 0)
                {
                    FormEnable(Form_CreateRole_3);

                   
                    for (int i = 1; i <= 14; i++)
                    {
                        g_Func.SetGOActive(CreateRole3_RolePic[i].gameObject, false);
                    }
                    g_Func.SetGOActive(CreateRole3_RolePic[SelectedIdx].gameObject, true);

                    CreateRole3_Role.SetSex(TempPlayerAry[0].Sex);
                    CreateRole3_Role.SetHair(TempPlayerAry[0].Sex, TempPlayerAry[0].HeadStyle);
                    CreateRole3_Role.SrcPlayerInfo = TempPlayerAry[0];
                    for (int i = 1; i <= 6; i++)
                    {
                        TempPlayerAry[0].Equip[i].ID = gRoleConst.InitialEquip[EquipIdx, i];
                        CreateRole3_Role.SetEquip(TempPlayerAry[0].Sex, TempPlayerAry[0].Equip[i].ID);
                    }

                    CreateRole3_Role.SetShowDirection(3);
                    CreateRole3_Role.SetPose(E_Pose.Stand);
                    CreateRole3_Role.bUpdateDepth = false;

                    CreateRole_Head[3].atlas =
                        GetHeadPic(TempPlayerAry[0].Sex, TempPlayerAry[0].HeadStyle);

                    gGameRuleFunc.SetShowInfoHeadPic(
                        CreateRole_Head[3], new rPallet(4), false);

                    CreateRole_Head[3].transform.Find("Blink").GetComponent<UISprite>().atlas = CreateRole_Head[3].atlas; // 眨眼請跟頭像一樣.

                    // A throwaway GameObject carries the name so the Tab 1 case runs, and it is
                    // destroyed right after.
                    GameObject btn = new GameObject("Tab 1");
                    CreateRoleBtnFunc(btn);
                    g_Func.DestroyAndGC(btn, false);

                    CreateRole_Name[3].text = Input_NameField.text;

                    ResetRoleMat(CreateRole3_Role);
                }
                else
                {
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg("点数尚未分配完毕", 1.0f);
                }
                break;

            case "Btn_Next3":
                // Step 4 shows the chosen element and puts the palette colors on the portrait; the
                // preview body starts from default colors until a color button is pressed.
                FormEnable(Form_CreateRole_4);

                CreateRole4_Role.SetSex(TempPlayerAry[0].Sex);
                CreateRole4_Role.SetHair(TempPlayerAry[0].Sex, TempPlayerAry[0].HeadStyle);

                CreateRole4_Role.SetShowDirection(3);
                CreateRole4_Role.SetPose(E_Pose.Stand);
                CreateRole4_Role.bUpdateDepth = false;
                CreateRole_Head[4].atlas = GetHeadPic(TempPlayerAry[0].Sex, TempPlayerAry[0].HeadStyle);


                gGameRuleFunc.SetShowInfoHeadPic(
                    CreateRole_Head[4], TempPlayerAry[0].PlayerPallet, true);

                CreateRole_Head[4].transform.Find("Blink").GetComponent<UISprite>().atlas = CreateRole_Head[4].atlas; // 眨眼請跟頭像一樣.

                CreateRole4_Element.spriteName =
                    string.Format("Icon_Element_{0:D}_1", TempPlayerAry[0].Element);

                CreateRole_Name[4].text = Input_NameField.text;

                ResetRoleMat(CreateRole4_Role);
                break;

            case "Btn_Next4":
                // A new account (flag 0) must set passwords first; an existing one sends the role
                // at once.
                if (bIsOldPlayer == 0)
                {
                    FormEnable(Form_InputPw_1);
                }
                else
                {
                    DoCreateRole();
                }
                break;

            case "Btn_Prev1":
                // Back from step 1 sends message 63/3 and returns to character select.
                WL.GameManager.FConnect.SedMessage((byte)63, (byte)3,
                    string.Empty);
                DoEnterState(E_LoginUIState.SelectChara);
                break;
            case "Btn_Prev2":
                FormEnable(Form_CreateRole_1);

                break;
            case "Btn_Prev3":
                FormEnable(Form_CreateRole_2);

                break;
            case "Btn_Prev4":
                FormEnable(Form_CreateRole_3);
                break;
            case "Tab 1":
                // Tabs set the element to 1 through 4 and show its icon.
                TempPlayerAry[0].Element = 1;
                CreateRole3_Element.spriteName =
                    string.Format("Icon_Element_{0:D}_1", TempPlayerAry[0].Element);
                break;
            case "Tab 2":
                TempPlayerAry[0].Element = 2;
                CreateRole3_Element.spriteName =
                    string.Format("Icon_Element_{0:D}_1", TempPlayerAry[0].Element);
                break;
            case "Tab 3":
                TempPlayerAry[0].Element = 3;
                CreateRole3_Element.spriteName =
                    string.Format("Icon_Element_{0:D}_1", TempPlayerAry[0].Element);
                break;
            case "Tab 4":
                TempPlayerAry[0].Element = 4;
                CreateRole3_Element.spriteName =
                    string.Format("Icon_Element_{0:D}_1", TempPlayerAry[0].Element);
                break;
            case "Btn_CreateRole_1_ArrL":
                CreateRole1_Role.FaceTurnRight(false);
                break;
            case "Btn_CreateRole_1_ArrR":
                CreateRole1_Role.FaceTurnRight(true);
                break;
            case "Btn_CreateRole_4_ArrL":
                CreateRole4_Role.FaceTurnRight(false);
                break;
            case "Btn_CreateRole_4_ArrR":
                CreateRole4_Role.FaceTurnRight(true);
                break;
            case "Btn_InputPw1_Prev":
                FormEnable(Form_CreateRole_4);
                break;
            case "Btn_InputPw1_Ok":
                DoCreateRole();
                break;
            //角色4染色設定
            #region  角色4染色設定
            case "Btn_DefalutColorValue":
                // Resets all three steps to 4 and applies them to the checked region.
                this.ColorRStep =
                    this.ColorGStep =
                    this.ColorBStep = 4;
                RefreshPallet();
                break;
            case "Btn_AddColorR":
                this.ColorRStep++;
                RefreshPallet();
                break;
            case "Btn_DecColorR":
                this.ColorRStep--;
                RefreshPallet();
                break;
            case "Btn_AddColorG":
                this.ColorGStep++;
                RefreshPallet();
                break;
            case "Btn_DecColorG":
                this.ColorGStep--;
                RefreshPallet();
                break;
            case "Btn_AddColorB":
                this.ColorBStep++;
                RefreshPallet();
                break;
            case "Btn_DecColorB":
                this.ColorBStep--;
                RefreshPallet();
                break;
                #endregion
        }
    }

    void DoCharacterLogin(byte no)
    {
        // 傳 CharaLR server.
        m_rManualLoginInfo.eCharLR = (E_SelectLR)no;
        SelectCharLR = (E_SelectLR)no;
        SendSelectChar(no);
        DoEnterState(E_LoginUIState.Connecting);
    }

    // 傳 CharaLR server.
    void SendSelectChar(byte byLR)
    {
        // An empty slot returns to the select form. Otherwise message 63/2 with the slot byte is
        // sent, and the slot's data is copied into the in-game player. Auto-play keeps the
        // account, password and slot for later relogins.
        if (TempPlayerAry[byLR] == null)
        {
            if (WL.GameManager != null && WL.GameManager.NowLoadingPicMgr != null)
                WL.GameManager.NowLoadingPicMgr.NeedShowLoadRemove("PreNowLoading");
            DoEnterState(E_LoginUIState.SelectChara);
            return;
        }

        //傳接下來選擇人物的訊息
        m_rManualLoginInfo.eCharLR = (E_SelectLR)byLR;
        SelectCharLR = (E_SelectLR)byLR;

        WL.GameManager.FConnect.SedMessage((byte)63, (byte)2,
                  CBaseConnect.ByteToChar(byLR));

        //只有選擇使用請求角色查看訊息，創新角則沒有。
        SetTempPlayer(byLR);

        // 設定自動遊玩所需值.
        if (Flags.AutoPlay != null)
        {
            Flags.AutoPlay.mAccount = m_rManualLoginInfo.Account;
            Flags.AutoPlay.mPassword = m_rManualLoginInfo.Password;
            Flags.AutoPlay.mESelectLR = m_rManualLoginInfo.eCharLR;
        }
    }

    void DoCreateChara(byte no)
    {
        // Also sends message 63/2 with the slot, but keeps the slot in the creation record so
        // DoCreateRole can later store it as the login slot.
        m_rCreateRoleLoginInfo.eCharLR = (E_SelectLR)no;
        WL.GameManager.FConnect.SedMessage((byte)63, (byte)2,
                                   CBaseConnect.ByteToChar(no));

        DoEnterState(E_LoginUIState.Connecting);
    }

    void ClonePwToDark()
    {
        // Fills the third and fourth fields with the first password plus "1", cut to 9 characters
        // when that exceeds 10. "123456" gives "1234561", and "1234567890" gives "123456789".
        if (!this.InputPw1[1] || !this.InputPw1[3] || !this.InputPw1[4])
            return;

        string cloned = (this.InputPw1[1].text + "1");

        if (cloned.Length > 10)
            cloned = cloned.Substring(0, 9);

        this.InputPw1[3].text = cloned;
        this.InputPw1[4].text = cloned;
    }

    void DoCreateRole()//創角色-----3
    {
        // Packs slot 0's palette into the two ints and builds the role packet: sex, a zero byte,
        // head, body, both palette ints, element, then the attributes from labels 1, 5, 4, 3 and
        // 2. The packet is sent as message 9/1.
        CHumManage.CombinePattToInt(TempPlayerAry[0].PlayerPallet,
                                                ref TempPlayerAry[0].Patt1, 1);
        CHumManage.CombinePattToInt(TempPlayerAry[0].PlayerPallet,
                                                ref TempPlayerAry[0].Patt2, 5);

        string Pkt = CBaseConnect.ByteToChar(TempPlayerAry[0].Sex) +                    //性別
                     CBaseConnect.ByteToChar(0) +                                       //顏色表
                     CBaseConnect.ByteToChar(TempPlayerAry[0].HeadStyle) +              //頭型
                     CBaseConnect.ByteToChar(TempPlayerAry[0].BodyStyle) +              //身型
                     CBaseConnect.IntToChar(TempPlayerAry[0].Patt1) +                   //膚色
                     CBaseConnect.IntToChar(TempPlayerAry[0].Patt2) +                   //衣服
                     CBaseConnect.ByteToChar(TempPlayerAry[0].Element) +                //五行
                     CBaseConnect.ByteToChar(byte.Parse(m_LabelAttr[1].text)) +         //力
                     CBaseConnect.ByteToChar(byte.Parse(m_LabelAttr[5].text)) +         //敏
                     CBaseConnect.ByteToChar(byte.Parse(m_LabelAttr[4].text)) +         //智
                     CBaseConnect.ByteToChar(byte.Parse(m_LabelAttr[3].text)) +         //信
                     CBaseConnect.ByteToChar(byte.Parse(m_LabelAttr[2].text));          //體

        //人物名稱長度 + 人物名稱 = 動態字串
        if (bIsOldPlayer == 0) //新玩家
        {
            #region 密碼 & 確認密碼 & 暗碼 AvoidMessWords
            ClonePwToDark();
            // Checks run in order, and only the first failure is shown: both fields entered, both
            // 6 to 10 characters, both equal, and different from the derived third field. Any
            // failure sends nothing.
            if (this.InputPw1[1].text == string.Empty)
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("密码未输入", 1.0f);
            }
            else if (this.InputPw1[2].text == string.Empty)
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("确认密码未输入", 1.0f);
            }
            else if (this.InputPw1[1].text.Length < 6)
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("输入少于六个字", 1.0f);
            }
            else if (this.InputPw1[2].text.Length < 6)
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("输入少于六个字", 1.0f);
            }
            else if (this.InputPw1[1].text.Length > 10)
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("密码必须十个字以下", 1.0f);
            }
            else if (this.InputPw1[2].text.Length > 10)
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("密码必须十个字以下", 1.0f);
            }
            else if (this.InputPw1[1].text != this.InputPw1[2].text)
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("两组密码不相同", 1.0f);
            }
            else if (this.InputPw1[1].text == this.InputPw1[3].text)
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("暗码与密码不得相同", 1.0f);
            }
            else //All Right!
            {
                // On success the new password and account go into the login inputs and the
                // remembered list, then the passwords are appended length-prefixed and sent.
                m_rCreateRoleLoginInfo.Password = InputPw1[1].text;

                if(!string.IsNullOrEmpty(m_rCreateRoleLoginInfo.Account) && Input_Account)
                    Input_Account.value = m_rCreateRoleLoginInfo.Account;
                if (Input_Password != null)
                    Input_Password.value = InputPw1[1].text;

                RefreshUIAccountToClientSave();


                Pkt += CBaseConnect.ByteToChar((byte)this.InputPw1[1].text.Length) + this.InputPw1[1].text // 密碼
                + CBaseConnect.ByteToChar((byte)this.InputPw1[3].text.Length) + this.InputPw1[3].text; //暗碼
                WL.GameManager.FConnect.SedMessage((byte)9, (byte)1,
                    Pkt);

                DoEnterState(E_LoginUIState.Connecting);
            }
            #endregion
        }
        else
        {
            WL.GameManager.FConnect.SedMessage((byte)9, (byte)1, Pkt);
        }

        // A new account that failed validation records nothing. Otherwise the creation account,
        // password and slot become the manual record and the tmp values, so entering the game
        // saves them.
        if (bIsOldPlayer == 0 && string.IsNullOrEmpty(m_rCreateRoleLoginInfo.Password))
            return;

        if (!string.IsNullOrEmpty(m_rCreateRoleLoginInfo.Account))
            m_rManualLoginInfo.Account = m_rCreateRoleLoginInfo.Account;
        if (!string.IsNullOrEmpty(m_rCreateRoleLoginInfo.Password))
            m_rManualLoginInfo.Password = m_rCreateRoleLoginInfo.Password;
        m_rManualLoginInfo.DBNo = SelectedDBNo;

        tmpPass = m_rManualLoginInfo.Password;
        tmpAccount = m_rManualLoginInfo.Account;

        m_rManualLoginInfo.eCharLR = m_rCreateRoleLoginInfo.eCharLR;
        SelectCharLR = m_rCreateRoleLoginInfo.eCharLR;
        m_rCreateRoleLoginInfo.Clear();
    }

    void SetShowInfo(CBasePlayer[] Info)
    {
        // Writes each filled slot's stats, element and job icons, preview model, colors and
        // portrait. Slots that are null or whose widgets were not found are skipped.
        if (!this.Form_CharacterSelect)
            return;
        if (m_ShowInfo == null)
            return;

        for (int i = 1; i <= 2; i++)
        {
            // 基礎資料為 Account 相關.
            if (Info[i] == null)
            {
                continue;
            }
            //若介面尚未準備好則忽略動作
            if (!m_ShowInfo[i].g_InfoGot)
            {
                continue;
            }
            m_ShowInfo[i].Name.text = Info[i].Name;
            m_ShowInfo[i].Lv.text = Info[i].Lv.ToString();
            m_ShowInfo[i].Hp.text = Info[i].Hp + "/" + Info[i].MaxHp;
            m_ShowInfo[i].Sp.text = Info[i].Sp + "/" + Info[i].MaxSp;
            m_ShowInfo[i].Exp.text = Info[i].Exp.ToString();
            m_ShowInfo[i].Gold.text = Info[i].Gold.ToString();
            m_ShowInfo[i].Element.spriteName =
                string.Format("Icon_Element_{0:D}_1", Info[i].Element);

            if (m_ShowInfo[i].JobIcon != null)
                m_ShowInfo[i].JobIcon.spriteName = gGameRuleFunc.GetJobSpriteName2(Info[i].Job);

            m_ShowInfo[i].Role.SetShowDirection(Info[i].Direction);
            m_ShowInfo[i].Role.SetSex(Info[i].Sex);
            m_ShowInfo[i].Role.SetHair(Info[i].Sex, Info[i].HeadStyle);
            m_ShowInfo[i].Role.SrcPlayerInfo = Info[i];
            m_ShowInfo[i].Role.ClearEquip();

            for (int Temp = 1; Temp <= 6; Temp++)
            {
                m_ShowInfo[i].Role.SetEquip(Info[i].Sex, Info[i].Equip[Temp].ID);
            }

            m_ShowInfo[i].Role.SetPose(E_Pose.Stand);
            m_ShowInfo[i].Role.bUpdateDepth = false;
            m_ShowInfo[i].HeadPic.atlas = GetHeadPic(Info[i].Sex, Info[i].HeadStyle);
            m_ShowInfo[i].Role.SetMaterialChangeColor(Info[i].PlayerPallet);
            gGameRuleFunc.SetShowInfoHeadPic(
                m_ShowInfo[i].HeadPic, Info[i].PlayerPallet, true);
            m_ShowInfo[i].HeadPic.transform.Find("Blink").GetComponent<UISprite>().atlas = m_ShowInfo[i].HeadPic.atlas; // 眨眼請跟頭像一樣.
        }
    }

    public void DoPicBtnTagUp(UISprite uSprite)
    {
        // 先找這不是第幾個頭像.
        string strName = uSprite.spriteName;

        strName = strName.Substring(12);

        strName = (strName.Length == 3) ? strName.Substring(0, 1) :
            strName.Substring(0, 2);

        SelectedIdx = byte.Parse(strName);
        TempPlayerAry[0].BodyStyle = 0;
        // Portraits 1 to 14 all set a sex below. Head style stays 0 for portraits 1, 3, 6 and 10,
        // and body style is always 0.
        TempPlayerAry[0].HeadStyle = 0;

        g_Func.SetGOActive(tmpSprite, false);

        Transform findOb = uSprite.transform.FindChild("Sprite");
        tmpSprite = findOb.gameObject;
        g_Func.SetGOActive(tmpSprite, true);

        // 設定角色1性別
        if (SelectedIdx == 3)
            TempPlayerAry[0].Sex = 1;

        int[] IDAry = new int[] { 1,2 };
        if (IDAry.Contains(SelectedIdx)) TempPlayerAry[0].Sex = 2;

        IDAry = new int[] { 6,7,12,13 };
        if (IDAry.Contains(SelectedIdx)) TempPlayerAry[0].Sex = 3;

        IDAry = new int[] { 4,5,8,9,10,11,14 };
        if (IDAry.Contains(SelectedIdx)) TempPlayerAry[0].Sex = 4;

        IDAry = new int[] { 2,5,7 };
        if (IDAry.Contains(SelectedIdx)) TempPlayerAry[0].HeadStyle = 1;

        IDAry = new int[] { 4,12 };
        if (IDAry.Contains(SelectedIdx)) TempPlayerAry[0].HeadStyle = 2;

        if (SelectedIdx == 13) TempPlayerAry[0].HeadStyle = 3;
        if (SelectedIdx == 8) TempPlayerAry[0].HeadStyle = 4;
        if (SelectedIdx == 9) TempPlayerAry[0].HeadStyle = 5;
        if (SelectedIdx == 11) TempPlayerAry[0].HeadStyle = 6;
        if (SelectedIdx == 14) TempPlayerAry[0].HeadStyle = 7;

        CreateRole_Head[1].atlas = GetHeadPic(TempPlayerAry[0].Sex, TempPlayerAry[0].HeadStyle);
        gGameRuleFunc.SetShowInfoHeadPic(CreateRole_Head[1], new rPallet(4), false);
        CreateRole_Head[1].transform.Find("Blink").GetComponent<UISprite>().atlas = CreateRole_Head[1].atlas; // 眨眼請跟頭像一樣.

        // 設定角色1的外觀.
        CreateRole1_Role.SetSex(TempPlayerAry[0].Sex);
        CreateRole1_Role.SetHair(TempPlayerAry[0].Sex, TempPlayerAry[0].HeadStyle);

        // Portraits 13 and 14 use rows 14 and 15, skipping row 13; portraits 1 to 12 use their own
        // number.
        EquipIdx = (SelectedIdx >= 13) ? SelectedIdx + 1 : SelectedIdx;

        CreateRole1_Role.ClearEquip();
        // 因不同 UI, 故不能共用Role
        CreateRole2_Role.ClearEquip();
        CreateRole3_Role.ClearEquip();
        CreateRole4_Role.ClearEquip();

        RefreshPallet();
        
        CreateRole1_Role.SrcPlayerInfo = TempPlayerAry[0];
        for (int i = 1; i <= 6; i++)
        {
            TempPlayerAry[0].Equip[i].ID = gRoleConst.InitialEquip[EquipIdx, i];

            CreateRole1_Role.SetEquip(TempPlayerAry[0].Sex, TempPlayerAry[0].Equip[i].ID);
        }

        CreateRole1_Role.SetShowDirection(3);
        CreateRole1_Role.SetPose(E_Pose.Stand);
        ResetRoleMat(CreateRole1_Role);
        CreateRole1_Role.bUpdateDepth = false;
    }

    UIAtlas GetHeadPic(byte sex, byte head)
    {
        // Atlas ID is (sex + 1) * 1000 + 600 + head, so sex 2 with head 1 gives 3601.
        return WL.GameManager.AtlasManager.GetAtlas_Role((sex + 1) * 1000 + 600 + head);
    }

    void SetTempPlayer(byte no) // 把氚造出角色 复制到 內部 InGamePlayer
    {
        // The in-game player's ID is put on the slot first, so the copy carries the current ID.
        TempPlayerAry[no].ID = WL.InGamePlayer.ID;
        WL.InGamePlayer.CopyFromBase(TempPlayerAry[no]);
    }
    #endregion

    COneDBInfo GetSelectedDBInfo()
    {
        // Null while server data is not loaded; otherwise the entry for the selected number.
        if (DataMgrs.SerIPData == null ||
            DataMgrs.SerIPData.CurrentDBGSInfoMap == null)
        {
            return null;
        }
        return DataMgrs.SerIPData.FindOneByDBNo((ushort)SelectedDBNo);
    }

    bool FNeedShowSelectDBUI
    {
        get
        {
            // True only when server data exists and more than one server can be chosen.
            if (DataMgrs.SerIPData == null ||
                DataMgrs.SerIPData.CurrentDBGSInfoMap == null ||
                DataMgrs.SerIPData.CurrentDBGSInfoMap.Count <= 0)
            {
                return false;
            }

            return !DataMgrs.SerIPData.IsOnlyOneCanSelectDB;
        }
    }

    // 透過所存的 No 更新顯示文字..
    void RefreshCurrDBShow()
    {
        try
        {
            // Shows or hides the server button and restores a saved server number when none is
            // chosen. An unknown number falls back to the last selectable server, or to 0. The
            // server buttons are then relabelled without opening the form.
            g_Func.SetGOActive(FChooseSerBtn, FNeedShowSelectDBUI);

            if (SelectedDBNo <= 0 && m_rAutoLoginInfo.bCompleteLoad)
                SelectedDBNo = m_rAutoLoginInfo.DBNo;

            if(DataMgrs.SerIPData == null || DataMgrs.SerIPData.CurrentDBInfoList == null)
                return;
            
            try
            {
                if (GetSelectedDBInfo() == null)
                {
                    COneDBInfo tChckInfo = DataMgrs.SerIPData.GetLastCanSelect();
                    if (tChckInfo != null)
                    {
                        SelectedDBNo = tChckInfo.DBNo;
                    }
                    else
                    {
                        SelectedDBNo = 0;
                    }
                }
            }
            catch (Exception tEx)
            {
                WL.DebugLog.AddErrLog(this, tEx);
            }

            sub_RefreshChooseDBUI(false);

        }
        catch (Exception tEx)
        {
            WL.DebugLog.AddErrLog(this, tEx);
        }
    }
    
    // 把 DB 選項刷入階層圖.
    void sub_RefreshChooseDBUI(bool bOpenActive = false)
    {
        try
        {
            // Labels Btn_Server_1, Btn_Server_2 and so on in list order with the server names. It
            // skips null entries and server number 95 and stops at the first missing button. The
            // form is then set active only when bOpenActive is true.
            int iDBInfoCount = DataMgrs.SerIPData.CurrentDBInfoList.Count;
            if (iDBInfoCount <= 0)
                return;

            if (!FNeedShowSelectDBUI)
                return;

            if(!Form_ChangeDB)
                return;

            string strBtnName = null;
            UIButton tBtn = null;

            UILabel[] UnLabAry = new UILabel[iDBInfoCount + 1];
         
            int iBtnMakeNum = 0;
            COneDBInfo tOneInfo;

            for (int i = 0; i <= iDBInfoCount - 1; i++) // for each !
            {
                tOneInfo = DataMgrs.SerIPData.CurrentDBInfoList[i];
                if (tOneInfo == null)
                {
                    continue;
                }

                // 95 號 DB 不列出.
                if (tOneInfo.DBNo == 95)
                    continue;

                ++iBtnMakeNum;

                strBtnName = string.Format("Btn_Server_{0:D}", iBtnMakeNum);
                tBtn = g_Func.GetChildComponent<UIButton>(Form_ChangeDB, strBtnName);
                if (!tBtn)
                    break;

                UnLabAry[iBtnMakeNum] = g_Func.GetChildComponent<UILabel>(
                    tBtn.gameObject, "ServerID");
                if (UnLabAry[iBtnMakeNum] != null)
                {
                    // 把目前的 DB 名稱放上按鈕.
                    UnLabAry[iBtnMakeNum].text = tOneInfo.DBName;
                }

            }

            // 實際開啟物件.
            g_Func.SetGOActive(Form_ChangeDB, bOpenActive);
        }
        catch (Exception tEx)
        {
            WL.DebugLog.AddErrLog(this, tEx);
        }
    }


    void OnChangeColorRegion()
    {
        // Loads the checked region's stored steps into the three sliders. If several toggles are
        // checked, the last one in the order hair, skin, clothes, eye wins.
        if (TempPlayerAry[0] == null)
            return;

        if (Check_Hair != null && Check_Hair.value)
        {
            this.ColorRStep = TempPlayerAry[0].PlayerPallet.HairColorA;
            this.ColorGStep = TempPlayerAry[0].PlayerPallet.HairColorB;
            this.ColorBStep = TempPlayerAry[0].PlayerPallet.HairColorC;
        }
        if (Check_Skin != null && Check_Skin.value)
        {

            this.ColorRStep = TempPlayerAry[0].PlayerPallet.DermaColorA;
            this.ColorGStep = TempPlayerAry[0].PlayerPallet.DermaColorB;
            this.ColorBStep = TempPlayerAry[0].PlayerPallet.DermaColorC;
        }
        if (Check_Clothes != null && Check_Clothes.value)
        {

            this.ColorRStep = TempPlayerAry[0].PlayerPallet.ClothesColorA;
            this.ColorGStep = TempPlayerAry[0].PlayerPallet.ClothesColorB;
            this.ColorBStep = TempPlayerAry[0].PlayerPallet.ClothesColorC;
        }
        if (Check_Eye != null && Check_Eye.value)
        {
            this.ColorRStep = TempPlayerAry[0].PlayerPallet._Orna1ColorA;
            this.ColorGStep = TempPlayerAry[0].PlayerPallet._Orna1ColorB;
            this.ColorBStep = TempPlayerAry[0].PlayerPallet._Orna1ColorC;
        }


    }

    void RefreshPallet()
    {
        // Writes the slider steps into the palette of every checked region, then recolors the
        // step-4 preview and portrait.
        if (TempPlayerAry[0] == null)
            return;

        if (Check_Hair != null && Check_Hair.value)
        {
            TempPlayerAry[0].PlayerPallet.HairColorA = this.ColorRStep;
            TempPlayerAry[0].PlayerPallet.HairColorB = this.ColorGStep;
            TempPlayerAry[0].PlayerPallet.HairColorC = this.ColorBStep;
        }
        if (Check_Skin != null && Check_Skin.value)
        {
            
            TempPlayerAry[0].PlayerPallet.DermaColorA =  this.ColorRStep;
            TempPlayerAry[0].PlayerPallet.DermaColorB =  this.ColorGStep;
            TempPlayerAry[0].PlayerPallet.DermaColorC =  this.ColorBStep;
        }
        if (Check_Clothes != null && Check_Clothes.value)
        {

            TempPlayerAry[0].PlayerPallet.ClothesColorA = this.ColorRStep;
            TempPlayerAry[0].PlayerPallet.ClothesColorB = this.ColorGStep;
            TempPlayerAry[0].PlayerPallet.ClothesColorC = this.ColorBStep;
        }
        if (Check_Eye != null && Check_Eye.value)
        {
            TempPlayerAry[0].PlayerPallet._Orna1ColorA = this.ColorRStep;
            TempPlayerAry[0].PlayerPallet._Orna1ColorB = this.ColorGStep;
            TempPlayerAry[0].PlayerPallet._Orna1ColorC = this.ColorBStep;
        }

        if (CreateRole4_Role != null)
            CreateRole4_Role.SetMaterialChangeColor(TempPlayerAry[0].PlayerPallet);
        if (CreateRole_Head[4] != null)
            gGameRuleFunc.SetShowInfoHeadPic(
                CreateRole_Head[4], TempPlayerAry[0].PlayerPallet, false);
    }

    public void OnOpenPopAccount(GameObject go)
    {
        // Marks the popup as opened by the player; OnPopAccounTagUp ignores change events until
        // then.
        Pop_Account.isAnimated = true;
    }

    public void OnPopAccounTagUp(UIPopupList GO)
    {
        // Choosing a different account clears the password input before the account is copied.
        if (!Pop_Account.isAnimated)
            return;

        if (Input_Account.value != GO.value)
        {
            Input_Password.value = string.Empty;
        }
        Input_Account.value = GO.value;
    }

    void ResetRoleMat(CRoleAction Role)
    {
        // Resets a preview to rPallet(4), the same default palette the creation portraits use.
        if (Role == null)
            return;

        Role.SetMaterialChangeColor(new rPallet(4));
    }
    #region AutoLogin
    bool LoadAutoLoginInfo()
    {
        // Returns true only if the saved string parsed completely. Any non-empty string, parsable
        // or not, replaces m_rAutoLoginInfo.
        string strSave = PlayerPrefs.GetString(C_AutoLoginKey);
        if(string.IsNullOrEmpty(strSave))
            return false;

        m_rAutoLoginInfo = new RAutoLoginInfo(strSave);
        return m_rAutoLoginInfo.bCompleteLoad;
    }
    bool LoadLoginInfo(int DBNo)
    {
        // Prefers the global record when it belongs to DBNo, otherwise reads the per-server key.
        // With neither, the record is cleared and the automatic login stops. A global record for
        // server 2 with DBNo 3 leads to reading WLF_AutoLogin3.
        string strSave = PlayerPrefs.GetString(C_AutoLoginKey);
        if (!string.IsNullOrEmpty(strSave))
        { 
            m_rAutoLoginInfo = new RAutoLoginInfo(strSave);
            if(m_rAutoLoginInfo.DBNo == DBNo)
                return m_rAutoLoginInfo.bCompleteLoad;
        }
        
        strSave = PlayerPrefs.GetString(C_AutoLoginKey + DBNo.ToString());
        if (string.IsNullOrEmpty(strSave))
        {
            m_rAutoLoginInfo = new RAutoLoginInfo();
            m_eAutoLoginStep = E_AutoLoginStep.None;
            return false;
        }

        m_rAutoLoginInfo = new RAutoLoginInfo(strSave);
        return m_rAutoLoginInfo.bCompleteLoad;
    }

    public void SaveManualLoginInfo()
    {
        // Saves only a complete record that is not the placeholder password of a generated
        // account. It writes to both the global and the per-server key, then clears the record.
        if (!m_rManualLoginInfo.IsCompleteManual)
            return;

        if(FReqNewAccPass && string.Equals(m_rManualLoginInfo.Password, "TEMPPASSWD"))
            return;

        // 登入時此值 DBNo 被正確設定.
        PlayerPrefs.SetString(C_AutoLoginKey, m_rManualLoginInfo.ToSaveString());
        PlayerPrefs.SetString(C_AutoLoginKey + 
            m_rManualLoginInfo.DBNo.ToString(), m_rManualLoginInfo.ToSaveString());

        m_rManualLoginInfo.Clear();
    }

    public void AddAutoLoginStep(E_AutoLoginStep eCheckStep)
    {
        // Advances one step when passed None (forced) or the current step, and never past Finish.
        // Reaching Start resets the connect counter. At SedAccPass, AddAutoLoginStep(SedAccPass)
        // moves to RecvdChara, while AddAutoLoginStep(Connected) does nothing.
        if (CurrAutoLoginStepNum + 1 > C_MaxAutoLoginStepNum)
            return;

        // 確認目前的進度.
        if ((int)eCheckStep == C_MinAutoLoginStepNum ||
            m_eAutoLoginStep == eCheckStep)
            // 或者輸入 0 時, 安全因素可強迫設定值.
            m_eAutoLoginStep = (E_AutoLoginStep)((int)m_eAutoLoginStep + 1);

        if (CurrAutoLoginStepNum == C_AutoLoginStartNum)
        {
            m_iTryConnectCount = 0;
        }
    }

    void Next1AutoLoginStep()
    {
        AddAutoLoginStep(E_AutoLoginStep.None);
    }
    void Back1AutoLoginStep()
    {
        // Steps back one, never below None. From SeledSer this returns to Start, so a new address
        // is picked on the next frame.
        if (CurrAutoLoginStepNum - 1 < C_MinAutoLoginStepNum)
            return;

        m_eAutoLoginStep = (E_AutoLoginStep)CurrAutoLoginStepNum - 1;

    }

    void IntoLoginProcess()
    {
        // Start-button logic: SaveReady advances to Start so UpdateAutoLoginStepDo takes over, a
        // later step does nothing, and None requests a generated account.
        if (CurrAutoLoginStep == E_AutoLoginStep.SaveReady)
        {
            Next1AutoLoginStep();
            return;
        }

        if (CurrAutoLoginStepNum > (int)E_AutoLoginStep.SaveReady)
            return;

        if ((int)CurrAutoLoginStep == C_MinAutoLoginStepNum)
        {
            clickGetAccount();
        }
        else
            DoOpenLoginForm(false);
    }

    void UpdateAutoLoginStepDo()
    {
        // Runs the current step's action each frame between Start and Finish. Waiting steps do
        // nothing until a server reply advances them.
        if (CurrAutoLoginStepNum < (int)E_AutoLoginStep.Start ||
            CurrAutoLoginStepNum >= (int)E_AutoLoginStep.Finish)
            return;

        switch (CurrAutoLoginStep)
        {
            case E_AutoLoginStep.Start:
                OnAutoLoginDo_SelectServer();
                break;
            case E_AutoLoginStep.SeledSer:
                OnAutoLoginDo_ConnectToSer();
                break;
            case E_AutoLoginStep.Connected:
                OnAutoLoginDo_SendAccPass();
                break;
            case E_AutoLoginStep.SedAccPass:
                break;
            case E_AutoLoginStep.RecvdChara:
                OnAutoLoginDo_SelectLR();
                break;
            case E_AutoLoginStep.SeledLR:
                break;
        } // switch ..
    }
    bool IsOverTime(int DTime)
    {
        // True once more than DTime milliseconds, rounded, have passed since OverTime.
        if (Mathf.Round((float)(WL.RealTimeNow - OverTime).TotalMilliseconds) > DTime)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    bool IsOverTime2(int DTime)
    {
        // True once more than DTime milliseconds, rounded, have passed since OverTime2.
        if (Mathf.Round((float)(WL.RealTimeNow - OverTime2).TotalMilliseconds) > DTime)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    public void SetBasicCountTime()
    {
        // Prepares a reconnect: saves the typed login with the automatic record's server and slot,
        // disconnects, clears the chat and marquee buffers, hides all forms, shows the Reconnect
        // indicator and starts the C_ReConnectSecs wait that Update checks.
        m_rManualLoginInfo.DBNo = m_rAutoLoginInfo.DBNo;

        if (Input_Account)
            m_rManualLoginInfo.Account = Input_Account.value;
        if (Input_Password)
            m_rManualLoginInfo.Password = Input_Password.value;

        m_rManualLoginInfo.eCharLR = m_rAutoLoginInfo.eCharLR;
        SaveManualLoginInfo();

        WL.GameManager.FConnect.DoDisconnect();

        // 因為重登介面清空, 所有需要清掉緩存訊息.
        WL.GameManager.ChatListBuff.Clear();
        WL.GameManager.MarqueeMsgList.Clear();
        if (CMainForm.Instance != null)
        {
            CMainForm.Instance.m_MarqueeMsgForm.ResetData();
            CMainForm.Instance.m_MarqueeMsgFormForFight.ResetData();
        }

        DoEnterState(E_LoginUIState.None);
        if (WL.GameManager.NowLoadingPicMgr)
            WL.GameManager.NowLoadingPicMgr.NeedShowLoadAdd("Reconnect");

        bStartCal = true;
        OverTime = WL.RealTimeNow;
    }

    public void ChangeGSDoSave()
    {
        // Copies the current server, tmp account, password and slot into both records, writes both
        // keys and flushes PlayerPrefs to disk immediately.
        m_rManualLoginInfo.DBNo = SelectedDBNo;
        m_rManualLoginInfo.Account = tmpAccount;
        m_rManualLoginInfo.Password = tmpPass;
        m_rManualLoginInfo.eCharLR = SelectCharLR;

        m_rAutoLoginInfo.DBNo = SelectedDBNo;
        m_rAutoLoginInfo.Account = tmpAccount;
        m_rAutoLoginInfo.Password = tmpPass;
        m_rAutoLoginInfo.eCharLR = SelectCharLR;

        // 登入時此值 DBNo 被正確設定.
        PlayerPrefs.SetString(C_AutoLoginKey, m_rManualLoginInfo.ToSaveString());
        PlayerPrefs.SetString(C_AutoLoginKey +
            m_rManualLoginInfo.DBNo.ToString(), m_rManualLoginInfo.ToSaveString());

        PlayerPrefs.Save();
    }

    void ResetAutoLogin()
    {
        // Puts the automatic login back at SaveReady, so the next start press resumes it, and
        // discards the manual record.
        m_eAutoLoginStep = E_AutoLoginStep.SaveReady;
        m_rManualLoginInfo = new RAutoLoginInfo();
        m_iTryConnectCount = 0;
    }

    void OnAutoLoginDo_ErrorLeave()
    {
        // Resets the automatic login after a failure.
        ResetAutoLogin();
        DoOpenLoginForm(true);
    }

    void OnAutoLoginDo_SelectServer()
    {
        try
        {
            // With the last-IP flag set and a saved address, the first attempt uses that address.
            // Later attempts report the failure and pick a random address of the selected, or last
            // selectable, server. No server or no address ends the automatic login.
            if (WL.IsDeveAutoLoginLastIP)
            {
                sConnectIP = PlayerPrefs.GetString(C_LastLoginIPKey);
                if (!string.IsNullOrEmpty(sConnectIP))
                {
                    if (m_iTryConnectCount == 0) // 後面的次數要跑流程.
                    {
                        Next1AutoLoginStep();
                        return;
                    }
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg("与服务器连线失败.", 2f);
                }
            }

            COneDBInfo tOneInfo = GetSelectedDBInfo();

            if (tOneInfo == null)
                tOneInfo = DataMgrs.SerIPData.GetLastCanSelect();

            if (tOneInfo == null || !tOneInfo.GetOneRandomGSIp(out sConnectIP))
                OnAutoLoginDo_ErrorLeave();
            else
                Next1AutoLoginStep();
        }
        catch (Exception ex)
        {
            WL.DebugLog.AddErrLog(this, ex);
        }
    }

    void OnAutoLoginDo_ConnectToSer()
    {
        try
        {
            // Counts the attempt and connects on port 6414. Success saves the address, ends a line
            // change and advances the step. Failure disconnects: after more than 5 attempts a
            // warning ends the automatic login. During a line change the saved last address is
            // retried; otherwise the step goes back to Start for a new address.
            m_iTryConnectCount++;
            if (WL.GameManager.FConnect.DoConnect(sConnectIP, 6414))
            {
                if (WL.IsDebug)
                    WL.DebugLog.AddLog("Connect to " + sConnectIP +
                        ":" + 6414.ToString() + " Success!");

                PlayerPrefs.SetString(C_LastLoginIPKey, sConnectIP);
                //重設 關閉切換分流
                CChangeServerManager.Instance.isChange = false;


                Next1AutoLoginStep();
            }
            else
            {
                WL.GameManager.FConnect.DoDisconnect();
                //超過重試次數跳回登入選擇畫面，並顯示侍服器無法連線
                if (m_iTryConnectCount > 5)
                {
                    ResetAutoLogin();
                    Game.Logic.UIHandle.WarningMsgForm.showMsg(
                        OnAutoLoginDo_ErrorLeave, OnAutoLoginDo_ErrorLeave, "无法与Server取得连系");
                    if (WL.GameManager != null && WL.GameManager.NowLoadingPicMgr != null)
                        WL.GameManager.NowLoadingPicMgr.NeedShowLoadRemove("PreNowLoading");
                    return;
                }

                if (CChangeServerManager.Instance.isChange)
                {
                    sConnectIP = PlayerPrefs.GetString(C_LastLoginIPKey);
                    WL.GameManager.FlyMsgManager.AddMsg("切换分流失败，登入回原分流");
                }
                else
                {
                    Back1AutoLoginStep();
                }
            }
        }
        catch (Exception ex)
        {
            WL.DebugLog.AddErrLog(this, ex);
        }
    }

    void OnAutoLoginDo_SendAccPass()
    {
        try
        {
            // Sends the saved account and password and moves to SedAccPass, where the step waits
            // for the character list.
            m_eReconnectType = E_ReconnectType.AutoLogin;
            DoSendAccPass(m_rAutoLoginInfo.Account, m_rAutoLoginInfo.Password);
            // 全過程無法送 CharaLR server,
            // 除非 Chara 選項已經建立,
            // 伺服器回覆才行.
            Next1AutoLoginStep();
        }
        catch (Exception ex)
        {
            WL.DebugLog.AddErrLog(this, ex);
        }
    }

    void OnAutoLoginDo_SelectLR()
    {
        try
        {
            // Sends the saved slot and moves to SeledLR, where the step waits until RevLoginInGame
            // advances it.
            SendSelectChar((byte)m_rAutoLoginInfo.eCharLR);
            Next1AutoLoginStep();
        }
        catch (Exception ex)
        {
            WL.DebugLog.AddErrLog(this, ex);
        }
    }

    void clickGetAccount()
    {
        //按下按鈕後end now loading

        if (WL.GameManager != null && WL.GameManager.NowLoadingPicMgr != null)
            WL.GameManager.NowLoadingPicMgr.NeedShowLoadRemove("PreNowLoading");

        if (FReqNewAccPass)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg(
                "您已经取得过帐号，如欲重新取得帐号丶请重新登入游戏", 3.0f);
            return;
        }

        if (!DoConnectToSelectedDBGS(false))
            return;

        FReqNewAccPass = true;
        
        WL.GameManager.FConnect.SedMessage((byte)35, (byte)5,
            GetItemDataSizePacket());

    }

    #endregion
    #region RequestAccount
    public void RevRequestAccPassResult(string strPacket, ref int iPos)
    {
        // Result 1 carries a length-prefixed account, which is shown on the creation password form
        // and logged in with the placeholder password. Result 2 carries a reason byte, and reasons
        // 1 and 2 each show a message.
        byte byResult = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

        switch (byResult)
        {
            case 1: // success: 取得的帳號以暫時密碼登入, 之後在創角色時設定密碼
                byte byAccLen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
                string strAccount = GTransWordsFunc.GetString((byte[])CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, byAccLen), true);
                SetPwFormAccount(strAccount);
                DoSendAccPass(strAccount, "TEMPPASSWD");
                break;
            case 2: 
                byte byUseNo = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
                switch (byUseNo)
                {
                    case 1:
                        Game.Logic.UIHandle.AC_shortMsgForm.showMsg("帐号目前已申请完毕。",3.0f);
                        break;
                    case 2:
                        Game.Logic.UIHandle.AC_shortMsgForm.showMsg("指定帐号已被申请。", 3.0f);
                        break;
                }
                break;
        }
    }

    public void SetPwFormAccount(string strAccount)
    {
        // Keeps the account in the manual record and appends it to the label's original text.
        m_rManualLoginInfo.Account = strAccount;
        if (FPwFormAccountLab != null)
            FPwFormAccountLab.text = FDefaultYourAccLabStr + strAccount;
    }

    public void RevAccountNotExists()
    {
        // The warning names the last sent account, and its confirm button returns to the account
        // login. The generated-account flag and the loading indicators are cleared as well.
        string strShowMsg = "此帐号尚未申请注册";
        if (!string.IsNullOrEmpty(strTempSendAccount))
        {
            strShowMsg = strTempSendAccount + strShowMsg;
        }
        else if (WL.IsDebug)
        {
            strShowMsg = "(null)" + strShowMsg
                ;
        }
        Game.Logic.UIHandle.WarningMsgForm.showMsg(
            WL.GameManager.DisconnectToLoginOther, null, strShowMsg);
        SetLoginNowLoading(false);

        strTempSendAccount = null;

        if (FReqNewAccPass)
        {
            FReqNewAccPass = false;
        }

        if (!WL.GameManager.NowLoadingPicMgr)
            return;

        WL.GameManager.NowLoadingPicMgr.NeedShowLoadRemove("PreNowLoading");
    }

    public void SetLoginNowLoading(bool bAdd, string strWaitMsg = "WaitingCharacterSelect")
    {
        // Adds or removes a named loading request. Callers pair an add and a remove with the same
        // name, and the default name matches the one DoBeforeChangeState removes.
        if (!WL.GameManager)
            return;

        if (!WL.GameManager.NowLoadingPicMgr)
            return;

        if (bAdd)
            WL.GameManager.NowLoadingPicMgr.NeedShowLoadAdd(strWaitMsg);
        else
            WL.GameManager.NowLoadingPicMgr.NeedShowLoadRemove(strWaitMsg);
    }

    public void RevConfirmNoAccountExist()
    {
        // During the automatic login, a no-account confirmation resets it; the start screen opens
        // either way.
        if (m_eReconnectType == E_ReconnectType.AutoLogin)
        {
            OnAutoLoginDo_ErrorLeave();
        }

        DoEnterState(E_LoginUIState.StartUI);
    }

    #endregion

    void DelayChangeGS()
    {
        // Invoked one second after StartUI during a line change. Jumping to SeledSer makes the
        // next Update connect to sConnectIP, which DoAfterChangeState set from the change manager.
        m_eAutoLoginStep = E_AutoLoginStep.SeledSer;
    }

    // 下載登入背景圖清單, 隨機取一張顯示.
    public IEnumerator DownLoadTxtFile(string strUrl)
    {
        // Downloads the picture list and keeps the lines that start with http. One entry, picked
        // at random, is then downloaded and shown on LoginTexture with an unlit transparent
        // material at depth 1. A failed list download leaves the list empty, so no picture is
        // shown.
        WWW tListLoader = new WWW(strUrl);
        yield return tListLoader;

        string strLine = string.Empty;
        if (string.IsNullOrEmpty(tListLoader.error))
        {
            TextReader tReader = new StringReader(tListLoader.text);
            while (tReader.Peek() != -1)
            {
                strLine = tReader.ReadLine();
                // Ordinal comparison keeps the prefix check independent of culture.
                if (strLine.StartsWith("http", StringComparison.Ordinal))
                    LoginPicList.Add(strLine);
            }
        }

        if (LoginPicList.Count > 0)
        {
            WWW tPicLoader = new WWW(LoginPicList[UnityEngine.Random.Range(0, LoginPicList.Count)].ToString());
            yield return tPicLoader;

            Texture2D tTexture = tPicLoader.texture;
            Shader tShader = Shader.Find("Unlit/Transparent Colored");
            if (tTexture != null && tShader != null)
            {
                Material tMaterial = new Material(tShader);
                tMaterial.mainTexture = tTexture;
                LoginTexture.material = tMaterial;
                LoginTexture.color = Color.white;
                LoginTexture.depth = 1;
                LoginTexture.MakePixelPerfect();
            }
        }
    }
}
#endregion
