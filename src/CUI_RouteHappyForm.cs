/*
 * Runs a twenty-cell prize wheel form. The player picks a payment kind, the server sends the board
 * contents, and a start request returns the winning cell; a red frame then steps around the cells,
 * speeding up and then slowing down until it stops there. Link_Link_Base wires the buttons and
 * cell clicks by method name when the form is created, and OnAppearDo resets all run and payment
 * state each time the form is shown. The first press of refresh, double or start only opens the
 * payment choice; the Confirm methods record the kind, set IsCheckOne and request the board, and
 * only later presses send their own requests. Server replies arrive through RevPacket, RevSubPoint
 * and RevChangeItem, while Update animates the frame from StartRun and two scan timers, with grid
 * and prize arrays indexed from 1 and index 0 left unused.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Game.Utility;
using Game.Type;

public class CUI_RouteHappyForm : CBaseForm
{
    //========================================
    //常數
    private const string C_BangerName = "FireWorks_Banger";
    //煙火要顯示的數量
    private const byte C_FireworksNum = 3;


    //========================================
    //最大抽獎格子數
    public const byte C_MaxTGItemGrid = 20;
    //最大抽獎道具數
    public const byte C_MaxPrizeNum = 6;
    //輪詢間隔
    public const byte TGIntervalValue = 30;
    //轉轉樂要撥放的背景音
    private const string TurnGameBGM = "BGM0019";
    //轉轉樂掃瞄要撥的音
    private const string Runningwav = "wav1603";
    //得到1-3星物品的音效
    private const string GetPrize1_3Wav = "wav0150";
    //得到一般物品的音效
    private const string GetPrizeNormalWav = "wav0152";

    //================================================
    //需要去即時更新的畫面
    private UIPanel FShowPanel;
    //關閉button
    private UIButton m_Btn_Close_s;

    //刷新button
    private UIButton m_btn_Change;
    //加倍button
    private UIButton m_btn_Double;
    //開始button
    private UIButton m_btn_Start;

    //左上數字
    private UILabel m_Lab_Gold;
    //加倍貼圖
    private UISprite m_DoublePic;
    //下面顯示很多問號
    private Transform m_UnknowParent;

    //第一排的格子
    private UISprite[] m_item1List;
    //配對的文字
    private UILabel[] m_Lab_DescList;
    //配對的貼圖
    private UISprite[] m_IconPicList;
    //物件顯示的父物件
    private Transform Items1;
    //框紅色的貼圖
    private UISprite RedFramePic;
    //六個可抽框框的貼圖
    private UISprite[] PrizeFramePics = new UISprite[7];
    //六個框的位置控制   
    private CMaskFrame[] MaskFrameShaderControls = new CMaskFrame[7];

    //== == == == == == == == == == == == == == == == == == == == == == == == == == ==
    //道具轉轉樂
    private CTCY_EquipImage[] ItemImages = new CTCY_EquipImage[21];
    //儲存父物件要抽出的物品ID
    private rPrizeInfo[] PrizeInfos = new rPrizeInfo[C_MaxTGItemGrid + 1];
    //== == == == == == == == == == == == == == == == == == == == == == == == == == ==
    //最高獎格子
    private CTCY_EquipImage[] ItemImages2 = new CTCY_EquipImage[C_MaxPrizeNum + 1];


    /// <summary>
    /// Firework offsets read by SetFireworks as its countdown goes 3, 2, 1, so index 0 is never
    /// read.
    /// </summary>
    private Vector3[] fPosList = new Vector3[C_FireworksNum + 1] 
    {
        new Vector3(0,0,0), 
        new Vector3(135,-88,0),
        new Vector3(0,0,0),
        new Vector3(-267,-120,0),
    };

    //========================================
    //抽獎開始前原本正在撥的BGM
    private string m_BeforeGameBGM = string.Empty;

    /// <summary>
    /// The seed is fixed, so every form instance draws the same sequence of random starting cells.
    /// </summary>
    private System.Random m_Rnd = new System.Random(10000);

    /// <summary>
    /// 輪詢步驟
    /// </summary>
    private byte CountStep;
    /// <summary>
    /// 輪詢目前長度
    /// </summary>
    private byte CurrentStep;
    //= = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =
    //OnchangedTick1目前值
    private int ChangeStepTick1 = 500;
    //OnchangedTick2目前值
    private int ChangeStepTick2 = 300;
    //下個掃到TG的時間
    private DateTime FNextScanTime1 = WL.RealTimeNow;
    //下個換Unknow的時間
    private DateTime FNextScanTime2 = WL.RealTimeNow;
    //還剩幾步
    private int RunStep;
    //執行狀態
    private byte m_StartRun;
    //目前選中的格子
    private byte CurrentPos;
    //中獎是伺服器回傳的位置
    private byte m_byGetItemIdx;
    //中獎數量
    private byte m_byQuant;

    //是否是撥好級的獎項
    private bool m_bIsHintGoodPrize;
    //新獎获得暗示
    private byte NewPrizeIdx;

    /// <summary>
    /// 是否已確認付費方式
    /// </summary>
    private bool IsCheckOne;

    /// <summary>
    /// Records whether the server accepted doubling for the current draw. Set it only through
    /// mbIsDoubleItem so the double sprite stays in step with it.
    /// </summary>
    private bool m_bIsDoubleItem;
    /// <summary>
    /// Set once the double confirmation dialog has been accepted. After that DoTGDouble skips the
    /// dialog until OnAppearDo clears the flag on the next showing.
    /// </summary>
    private bool m_biSDoCheckDouble;

    /// <summary>
    /// The exact payment kind sent with the start request (BD, Ticket or Coin). It is reset to
    /// NotCheck when a spin begins or when the server rejects a charge.
    /// </summary>
    private byte m_byChoose = 1;
    /// <summary>
    /// The payment kind that DoTGDouble uses for its fund checks and dialog text. Ticket and Coin
    /// both record Ticket here, so only m_byChoose tells them apart.
    /// </summary>
    private byte m_byPayKind;

    /// <summary>
    /// The sound played when the frame stops; RevChangeItem chooses it.
    /// </summary>
    private string GetPrizeSound = string.Empty;

    /// <summary>
    /// Firework instances that SetFireworks creates and keeps for reuse. They are destroyed
    /// whenever the form appears or closes.
    /// </summary>
    private List<COneFireWorks> m_PlayFireworksList = new List<COneFireWorks>();

    /// <summary>
    /// Template firework object instantiated under the form. SetFireworks clones it, and clones
    /// nothing while it is still null.
    /// </summary>
    private GameObject m_Fireworks;
    /// <summary>
    /// Prefab names already requested during this showing, so CallDownloadFireworks asks for each
    /// name only once.
    /// </summary>
    private List<string> m_DownLoadLsit = new List<string>();

    /// <summary>
    /// Cached managers that the lazy properties below fill in and that DoDisappear clears.
    /// </summary>
    private Cplayer m_player;
    private CSportManage m_SportManage;
    private CThingManage m_ThingManage;

    /// <summary>
    /// Labels for the payment choice dialog. Their order fixes what each index means in
    /// DoSelectPayWay.
    /// </summary>
    private List<string> PayChooseMsg = new List<string>();

    //已送出抽獎要求，等待伺服器回應
    private bool m_bWaitStartReply;

    public override string MyObjName
    {
        get { return "Form_RouteHappy"; }
    }

    /// <summary>
    /// Caches WL.InGamePlayer on first read; a null result is read again on the next access.
    /// </summary>
    private Cplayer mplayer
    {
        get
        {
            if (m_player == null)
            {
                m_player = WL.InGamePlayer;
            }

            return m_player;
        }
    }

    /// <summary>
    /// Returns null without caching while WL.GameManager is null, so a later access can still pick
    /// up the manager.
    /// </summary>
    private CSportManage mSportManage
    {
        get
        {
            if (m_SportManage == null && WL.GameManager != null)
            {
                m_SportManage = WL.GameManager.SportManage;
            }

            return m_SportManage;
        }
    }

    private CThingManage mThingManage
    {
        get
        {
            if (m_ThingManage == null && WL.GameManager != null)
            {
                m_ThingManage = WL.GameManager.ThingManage;
            }

            return m_ThingManage;
        }
    }

    /// <summary>
    /// Setting this also shows or hides the double-reward sprite, so the picture always matches the
    /// flag.
    /// </summary>
    private bool mbIsDoubleItem
    {
        set
        {
            m_bIsDoubleItem = value;
            Game.Utility.g_Func.SetGOActive(m_DoublePic, m_bIsDoubleItem);
        }
        get { return m_bIsDoubleItem; }
    }

    /// <summary>
    /// Any value above C_RunDoNothing shows the red frame; during C_RunEnding, ShowRunEffect then
    /// makes it blink.
    /// </summary>
    private byte StartRun
    {
        set
        {
            m_StartRun = value;
            Game.Utility.g_Func.SetGOActive(RedFramePic, m_StartRun > 0);
        }
        get { return m_StartRun; }
    }

    /// <summary>
    /// Per-frame driver. Nothing animates while the form is hidden or before the board has arrived,
    /// which is state C_RunDoNothing.
    /// </summary>
    void Update()
    {
        if (Visible == false)
        {
            return;
        }

        if (StartRun == C_RunDoNothing)
        {
            return;
        }

        ShowRunEffect();
    }

    //Run效果
    private void ShowRunEffect()
    {
        // During a run each scan moves the frame one cell. The next delay is taken before the tick
        // changes, so the gaps run 500, 500, 400, 300, 200, 100 ms and then 0 ms, one step per
        // frame. When five steps remain, the tick grows by 100 ms per step, so the last gaps are
        // 100 to 400 ms.
        if (StartRun == C_RunBegin)
        {
            //掃到時間
            if (WL.RealTimeNow >= FNextScanTime1)
            {
                FNextScanTime1 = WL.RealTimeNow.AddMilliseconds(ChangeStepTick1);

                WL.PlaySEB(Runningwav);
                //如果還沒跑滿
                if (CountStep <= C_MaxCountStep)
                {
                    ChangeStepTick1 -= 100;
                    if (ChangeStepTick1 < 0)
                    {
                        ChangeStepTick1 = 0;
                    }

                    CountStep++;
                }
                else
                {
                    //還沒跑結束
                    if (RunStep != 0 && RunStep <= C_MaxSlowRun)
                    {
                        ChangeStepTick1 += 100;
                    }
                }

                // Advances the cell and wraps from 20 back to 1, matching the lap arithmetic
                // RevChangeItem uses for RunStep.
                CurrentPos++;
                if (CurrentPos > C_MaxTGItemGrid)
                {
                    CurrentPos = 1;
                }

                // The frame only follows cells whose image object exists.
                if (ItemImages[CurrentPos].Go_Item)
                {
                    RedFramePic.transform.localPosition = m_item1List[CurrentPos].transform.localPosition;
                }

                if (RunStep > 0)
                {
                    RunStep--;
                    // Last step, with the frame now on m_byGetItemIdx. Clearing IsCheckOne means
                    // the next press asks for payment again, and doubling lasts for one spin only.
                    if (RunStep == 0)
                    {
                        Game.Utility.g_Func.SetLabelShow(m_Lab_Gold, GetSavePoint().ToString());

                        StartRun = C_RunEnding;

                        IsCheckOne = false;
                        mbIsDoubleItem = false;

                        // Announces the win only when the server reported a real cell and a
                        // positive quantity. The item name comes from the image bound to that
                        // cell.
                        if (m_byGetItemIdx > 0 && m_byQuant > 0)
                        {
                            string MsgStr = "恭喜您获得" + m_byQuant + " 个 " + "[" + Game.Data.DataMgrs.ItemData.GetName(ItemImages[m_byGetItemIdx].ID) + "]";
                            Game.Logic.UIHandle.AC_shortMsgForm.showMsg(MsgStr, 2);
                        }

                        WL.PlaySEB(GetPrizeSound);

                        // Fireworks play only when RevChangeItem found the won item among the six
                        // top prizes.
                        if (m_bIsHintGoodPrize)
                        {
                            m_bIsHintGoodPrize = false;
                            SetFireworks();
                        }
                    }
                }
            }
        }
        else if (StartRun == C_RunEnding)
        {
            // In the ending state the frame blinks: it shows while CurrentStep is 0 and hides
            // while it is 1.
            Game.Utility.g_Func.SetGOActive(RedFramePic, CurrentStep == (byte)0);
        }

        //長度時間
        if (WL.RealTimeNow >= FNextScanTime2)
        {
            // This timer runs in both the running and ending states. It flips CurrentStep between
            // 0 and 1 every ChangeStepTick2 ms, which is 300 after RevChangeItem.
            FNextScanTime2 = WL.RealTimeNow.AddMilliseconds(ChangeStepTick2);
            CurrentStep++;
            if (CurrentStep >= 2)
            {
                CurrentStep = 0;
            }
        }
    }

    /// <summary>
    /// Only a change to shown triggers setup; closing goes through DoDisappear instead.
    /// </summary>
    public override void OnShowStateChange()
    {
        if (FShowObj == null)
        {
            return;
        }

        if (Visible)
        {
            OnAppearDo();
        }
    }

    //出現時執行
    void OnAppearDo()
    {
        // Resets everything for a fresh session. It drops fireworks from the last showing and
        // requests the template again, remembers the playing BGM for DoDisappear to restore, and
        // rebuilds the payment choices.
        m_DownLoadLsit.Clear();
        for (int i = 0; i < m_PlayFireworksList.Count; i++)
        {
            Game.Utility.g_Func.DestroyAndGC(m_PlayFireworksList[i], false, false, false);
        }
        
        m_PlayFireworksList.Clear();
        Game.Utility.g_Func.DestroyAndGC(m_Fireworks, false, false, false);

        CallDownloadFireworks();

        if (WL.GameManager.AudioManage != null)
        {
            m_BeforeGameBGM = WL.GameManager.AudioManage.CurrentBGM;
        }
        // Both prices come from the sport manager for the gacha kind, and a zero price leaves that
        // payment route out.
        ushort First_Card_Cost = mSportManage.GetCosts((byte)Game.Type.E_Sport_Kind.Sport_Gacha_Certificate);
        ushort Second_Card_Cost = mSportManage.GetTokens((byte)Game.Type.E_Sport_Kind.Sport_Gacha_Certificate);

        PayChooseMsg.Clear();
        // PayChooseMsg ends up with 1 entry (points only), 2 (the two token kinds), 3 (points,
        // then the two token kinds) or 0. With 0 entries HandleConsume shows nothing.
        if (First_Card_Cost > 0)
        {
            PayChooseMsg.Add("绿钻");
        }

        if (Second_Card_Cost > 0)
        {
            PayChooseMsg.Add("游乐代币");
            PayChooseMsg.Add("欢乐代币");
        }

        Game.Utility.g_Func.SetGOActive(m_UnknowParent, true);

        //生成在隨機格子裡起始
        CurrentPos = (byte)(m_Rnd.Next(20) + 1);

        //要點兩次確認才能開始撥
        IsCheckOne = false;
        // Clearing payment and doubling state here forces the payment choice again on the first
        // button press.
        mbIsDoubleItem = false;
        m_biSDoCheckDouble = false;
        //紀錄是用那種付費方式
        m_byPayKind = (byte)C_PayKind.NotCheck;
        //一開始為沒要抽
        m_byChoose = (byte)C_PayKind.NotCheck;
        // C_RunDoNothing keeps Update idle until board data arrives in RevSerPrizeData.
        StartRun = C_RunDoNothing;
        m_bWaitStartReply = false;
        Game.Utility.g_Func.SetGOActive(RedFramePic, false);
        for (int i = 1; i <= C_MaxPrizeNum; i++)
        {
            Game.Utility.g_Func.SetGOActive(PrizeFramePics[i], false);
        }
        Game.Utility.g_Func.SetLabelShow(m_Lab_Gold, GetSavePoint().ToString());

        // Blanks the prize names and per-cell records, then redraws every image.
        ClearAll();
    }

    //消失時執行
    public void DoDisappear()
    {
        // Close handler wired to the close button. It tears down fireworks, calls SedCloseSport
        // and zeroes Sport_Kind. If the spin is still running, it announces the win and plays the
        // prize sound at once rather than waiting for the frame to stop.
        if (FShowObj == null)
        {
            return;
        }

        m_DownLoadLsit.Clear();
        for (int i = 0; i < m_PlayFireworksList.Count; i++)
        {
            Game.Utility.g_Func.DestroyAndGC(m_PlayFireworksList[i], false, false, false);
        }
        
        m_PlayFireworksList.Clear();
        Game.Utility.g_Func.DestroyAndGC(m_Fireworks, false, false, false);

        if (mSportManage != null)
        {
            mSportManage.SedCloseSport((byte)0);
        }
        mSportManage.Sport_Kind = 0;

        if (StartRun == C_RunBegin)
        {
            // Announces only when a win has been reported. Errors while building the message are
            // logged, so closing still goes on.
            try
            {
                //如果是已經中獎的狀態
                if (m_byGetItemIdx > 0 && m_byQuant > 0)
                {
                    string MsgStr = "恭喜您获得" + m_byQuant + " 个 " + "[" + Game.Data.DataMgrs.ItemData.GetName(ItemImages[m_byGetItemIdx].ID) + "]";
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg(MsgStr, 2);
                }
            }
            catch (Exception e)
            {
                WL.DebugLog.AddErrLog(this, e);
            }

            WL.PlaySEB(GetPrizeSound);
            StartRun = C_RunEnding;
        }

        // Dropping the cached managers makes the lazy properties read them again from WL on the
        // next showing.
        m_player = null;
        m_SportManage = null;
        m_ThingManage = null;

        Disappear();

        //把之前在玩的BGM還原
        if (string.IsNullOrEmpty(m_BeforeGameBGM) == false)
        {
            // Restores the BGM only if one was recorded. The name is cleared afterwards so a stale
            // one is not reused.
            WL.PlayBGM(m_BeforeGameBGM);
        }

        m_BeforeGameBGM = string.Empty;
    }

    public bool GetVisible()
    {
        return Visible;
    }

    /// <summary>
    /// Runs when the form object exists; all lookups and wiring live in Link_Link_Base.
    /// </summary>
    public override void OnCreateDo()
    {
        if (FShowObj == null)
        {
            return;
        }

        Link_Link_Base();
    }

    /// <summary>
    /// Finds child widgets by fixed hierarchy paths and wires NGUI buttons by method name through
    /// EventDelegate. Renaming DoDisappear, DoTGFresh, DoTGDouble, DoStart, DoShowItemInfo or
    /// DoShowItemInfo2 therefore breaks the buttons without any compile error. Later methods index
    /// the arrays filled here, so this must run before the form is used.
    /// </summary>
    private void Link_Link_Base()
    {
        EventDelegate ed;
        string[] strPartNames;
        UIButton tempButton = null;

        //連接屬性顯示
        FShowPanel = FShowObj.GetComponent<UIPanel>();
        Items1 = g_Func.GetChildComponent<Transform>(FShowObj, "Background/BG/Items");

        RedFramePic = g_Func.GetChildComponent<UISprite>(FShowObj, "Background/BG/FramesParent/RedFrame");
        // Gives each prize frame a CMaskFrame, adding one when the sprite lacks it.
        // MaskFrameShaderControls is filled for every frame sprite that exists.
        for (int i = 1; i <= C_MaxPrizeNum; i++)
        {
            PrizeFramePics[i] = g_Func.GetChildComponent<UISprite>(FShowObj, "Background/BG/FramesParent/PrizeFrame"+i);
            if (PrizeFramePics[i] != null)
            {
                MaskFrameShaderControls[i] = PrizeFramePics[i].GetComponent<CMaskFrame>();
                if (MaskFrameShaderControls[i] == null)
                {
                    MaskFrameShaderControls[i] = PrizeFramePics[i].gameObject.AddComponent<CMaskFrame>();
                }
            }
        }

        m_Btn_Close_s = Game.Utility.g_Func.GetChildComponent<UIButton>(FShowObj, "Btn_Close_s");
        if (m_Btn_Close_s != null)
        {
            // Clearing before adding keeps handlers from doubling up if wiring runs again.
            m_Btn_Close_s.onClick.Clear();
            m_Btn_Close_s.onClick.Add(new EventDelegate(this, "DoDisappear"));
        }

        m_btn_Change = Game.Utility.g_Func.GetChildComponent<UIButton>(FShowObj, "btn_Change");
        
        if (m_btn_Change != null)
        {
            m_btn_Change.onClick.Clear();
            m_btn_Change.onClick.Add(new EventDelegate(this, "DoTGFresh"));
        }

        m_btn_Double = Game.Utility.g_Func.GetChildComponent<UIButton>(FShowObj, "btn_Double");

        if (m_btn_Double != null)
        {
            m_btn_Double.onClick.Clear();
            m_btn_Double.onClick.Add(new EventDelegate(this, "DoTGDouble"));
        }

        m_btn_Start = Game.Utility.g_Func.GetChildComponent<UIButton>(FShowObj, "btn_Start");
        
        if (m_btn_Start != null)
        {
            m_btn_Start.onClick.Clear();
            m_btn_Start.onClick.Add(new EventDelegate(this, "DoStart"));
        }

        m_Lab_Gold = g_Func.GetChildComponent<UILabel>(FShowObj, "Background2/Lab_Gold");
        g_Func.SetLabelShow(m_Lab_Gold, string.Empty);
        m_DoublePic = g_Func.GetChildComponent<UISprite>(FShowObj, "Background/CG/title");
        g_Func.SetGOActive(m_DoublePic, false);
        m_UnknowParent = g_Func.GetChildComponent<Transform>(FShowObj, "Background/UnknowParent");

//== == == == == == == == == == == == == == == == == == == == == == == == == == ==
        strPartNames = new string[C_MaxTGItemGrid1 + 1];
        strPartNames[1] = "Background/BG/item1";
        strPartNames[2] = "Background/BG/item2";
        strPartNames[3] = "Background/BG/item3";
        strPartNames[4] = "Background/BG/item4";
        strPartNames[5] = "Background/BG/item5";
        strPartNames[6] = "Background/BG/item6";
        strPartNames[7] = "Background/BG/item7";
        strPartNames[8] = "Background/BG/item8";
        strPartNames[9] = "Background/BG/item9";
        strPartNames[10] = "Background/BG/item10";
        strPartNames[11] = "Background/BG/item11";
        strPartNames[12] = "Background/BG/item12";
        strPartNames[13] = "Background/BG/item13";
        strPartNames[14] = "Background/BG/item14";
        strPartNames[15] = "Background/BG/item15";
        strPartNames[16] = "Background/BG/item16";
        strPartNames[17] = "Background/BG/item17";
        strPartNames[18] = "Background/BG/item18";
        strPartNames[19] = "Background/BG/item19";
        strPartNames[20] = "Background/BG/item20";
        // m_item1List has 21 entries, and index 0 stays null.
        m_item1List = new UISprite[C_MaxTGItemGrid1 + 1];
        for (int i = 1; i < m_item1List.Length; i++)
        {
            m_item1List[i] = g_Func.GetChildComponent<UISprite>(FShowObj, strPartNames[i]);
            if (m_item1List[i])
            {
                tempButton = g_Func.GetComponent<UIButton>(m_item1List[i].gameObject);
                if (tempButton != null)
                {
                    tempButton.onClick.Clear();
                    ed = new EventDelegate(this, "DoShowItemInfo");
                    // Stores the cell number as the delegate's first parameter, so DoShowItemInfo
                    // receives 1 to 20.
                    ed.parameters[0].value = i;
                    tempButton.onClick.Add(ed);
                }
            }
        }
        
        //== == == == == == == == == == == == == == == == == == == == == == == == == == ==
        strPartNames = new string[C_MaxPrizeNum + 1];
        strPartNames[1] = "Background2/01/SaleThing/Lab_Desc";
        strPartNames[2] = "Background2/02/SaleThing/Lab_Desc";
        strPartNames[3] = "Background2/03/SaleThing/Lab_Desc";
        strPartNames[4] = "Background2/04/SaleThing/Lab_Desc";
        strPartNames[5] = "Background2/05/SaleThing/Lab_Desc";
        strPartNames[6] = "Background2/06/SaleThing/Lab_Desc";
        m_Lab_DescList = new UILabel[C_MaxPrizeNum + 1];
        for (int i = 1; i < m_Lab_DescList.Length; i++)
        {
            m_Lab_DescList[i] = g_Func.GetChildComponent<UILabel>(FShowObj, strPartNames[i]);
        }

        //== == == == == == == == == == == == == == == == == == == == == == == == == == ==
        strPartNames = new string[C_MaxPrizeNum + 1];
        strPartNames[1] = "Background2/01/SaleThing/IconPic";
        strPartNames[2] = "Background2/02/SaleThing/IconPic";
        strPartNames[3] = "Background2/03/SaleThing/IconPic";
        strPartNames[4] = "Background2/04/SaleThing/IconPic";
        strPartNames[5] = "Background2/05/SaleThing/IconPic";
        strPartNames[6] = "Background2/06/SaleThing/IconPic";
        m_IconPicList = new UISprite[C_MaxPrizeNum + 1];
        for (int i = 1; i < m_IconPicList.Length; i++)
        {
            m_IconPicList[i] = g_Func.GetChildComponent<UISprite>(FShowObj, strPartNames[i]);
            if (m_IconPicList[i])
            {
                tempButton = g_Func.GetComponent<UIButton>(m_IconPicList[i].gameObject);
                if (tempButton != null)
                {
                    tempButton.onClick.Clear();
                    ed = new EventDelegate(this, "DoShowItemInfo2");
                    // Same wiring for the six prize icons, passing 1 to 6 to DoShowItemInfo2.
                    ed.parameters[0].value = i;
                    tempButton.onClick.Add(ed);
                }
            }
        }

        // Both builders read positions from m_item1List and m_IconPicList, so they must run after
        // the lookups above.
        CreateRouteItemImage();
        CreatePrizeItemImage();
    }

    //建立一組格子圖
    private void CreateRouteItemImage()
    {
        // Builds the overlay images for the 20 cells. One ItemGrid prefab is instantiated under
        // Items1 with its event triggers cleared, and each later cell is cloned from the previous
        // cell's object. Does nothing when Items1 was not found.
        GameObject tempItemGrid = null;
        GameObject tempChild = null;
        UIEventTrigger tempTrigger = null;

        if (Items1 == null)
        {
            return;
        }
        tempItemGrid = WL.InstanceGameObject("ItemGrid", Items1.gameObject);
        tempItemGrid.transform.localScale = Vector3.one;
        tempTrigger = tempItemGrid.GetComponent<UIEventTrigger>();
        if (tempTrigger != null)
        {
            tempTrigger.onClick.Clear();
            tempTrigger.onDeselect.Clear();
            tempTrigger.onDoubleClick.Clear();
            tempTrigger.onDrag.Clear();
            tempTrigger.onDragOut.Clear();
            tempTrigger.onDragOver.Clear();
            tempTrigger.onHoverOut.Clear();
            tempTrigger.onHoverOver.Clear();
            tempTrigger.onPress.Clear();
            tempTrigger.onRelease.Clear();
            tempTrigger.onSelect.Clear();
            tempTrigger.onDragEnd.Clear();
            tempTrigger.onDragStart.Clear();
        }

        for (int i = 1; i <= C_MaxTGItemGrid; i++)
        {
            if (i == 1)
            {
                tempChild = tempItemGrid;
            }
            else
            {
                tempChild = NGUITools.AddChild(Items1.gameObject, tempChild);
            }
            // Each image sits at its cell sprite's position, shifted by (-14, 15) in local units.
            tempChild.transform.localPosition = m_item1List[i].transform.localPosition + new Vector3(-14, 14.999999f, 0);
            tempChild.name = i.ToString();

            // Binds the image to cell i and turns its own collider off, so the image takes no
            // input. Its toggle joins the TGItemInfo group with OffCallClosePopInfo as the change
            // handler.
            CTCY_EquipImage.HandleCreate(ref ItemImages[i], E_FormType.RouteHappyForm, tempChild, i, E_Itemkind.TGPrize, false,false);
            if (ItemImages[i].CtrlCollider)
            {
                ItemImages[i].CtrlCollider.enabled = false;
            }

            if (ItemImages[i].Lab_Quant)
            {
                ItemImages[i].Lab_Quant.transform.localPosition = new Vector3(0.4f, -17, 0);
            }

            ItemImages[i].GroupedToggle.Set(false);
            ItemImages[i].GroupedToggle.group = (byte)E_GroupedToggleType.TGItemInfo;

            ItemImages[i].GroupedToggle.onChange.Clear();
            ItemImages[i].AddToggleChangeFunc(this, "OffCallClosePopInfo", true);
        }
    }

    //建立道具轉轉樂
    private void CreatePrizeItemImage()
    {
        // Creates one instance per prize slot, parented to the icon's parent rather than cloned,
        // offset by (-18, 16.3) from the icon. These use a separate toggle group, so prize toggles
        // and cell toggles switch independently.
        GameObject tempItemGrid = null;
        GameObject tempChild = null;
        UIEventTrigger tempTrigger = null;
        Transform tempParent = null;

        for (int i = 1; i <= C_MaxPrizeNum; i++)
        {
            tempParent = m_IconPicList[i].transform.parent;
            tempItemGrid = WL.InstanceGameObject("ItemGrid", tempParent.gameObject);
            tempItemGrid.transform.localScale = Vector3.one;
            tempTrigger = tempItemGrid.GetComponent<UIEventTrigger>();
            if (tempTrigger != null)
            {
                tempTrigger.onClick.Clear();
                tempTrigger.onDeselect.Clear();
                tempTrigger.onDoubleClick.Clear();
                tempTrigger.onDrag.Clear();
                tempTrigger.onDragOut.Clear();
                tempTrigger.onDragOver.Clear();
                tempTrigger.onHoverOut.Clear();
                tempTrigger.onHoverOver.Clear();
                tempTrigger.onPress.Clear();
                tempTrigger.onRelease.Clear();
                tempTrigger.onSelect.Clear();
                tempTrigger.onDragEnd.Clear();
                tempTrigger.onDragStart.Clear();
            }

            tempChild = tempItemGrid;
            tempChild.transform.localPosition = m_IconPicList[i].transform.localPosition + new Vector3(-18, 16.3f, 0);
            tempChild.name = i.ToString();

            CTCY_EquipImage.HandleCreate(ref ItemImages2[i], E_FormType.RouteHappyForm2, tempChild, i, E_Itemkind.TGPrize, false,false);
            if (ItemImages2[i].CtrlCollider)
            {
                ItemImages2[i].CtrlCollider.enabled = false;
            }

            ItemImages2[i].GroupedToggle.Set(false);
            ItemImages2[i].GroupedToggle.group = (byte)E_GroupedToggleType.TGItemInfo2;
            ItemImages2[i].GroupedToggle.onChange.Clear();
            ItemImages2[i].AddToggleChangeFunc(this, "OffCallClosePopInfo", true);
        }
    }

    //清除所有東西
    private void ClearAll()
    {
        // The label loop starts at 0 over the whole array. Prize records are then replaced with
        // default structs (item 0, quantity 0) before the redraw.
        for (int i = 0; i < m_Lab_DescList.Length; i++)
        {
            g_Func.SetLabelShow(m_Lab_DescList[i], string.Empty);
        }

        for (int i = 1; i <= C_MaxTGItemGrid; i++)
        {
            PrizeInfos[i] = new rPrizeInfo();
        }

        UpdateAllItemImage();
    }

    //更新顯示所有下面道具圖
    public void UpdateAllItemImage()
    {
        // After SetGridContents, each cell's quantity label is overwritten from PrizeInfos, so the
        // board quantity shows and a quantity of 0 leaves it blank. Prize slots show no quantity.
        for (int i = 1; i <= C_MaxTGItemGrid; i++)
        {
            SetGridContents(ItemImages[i]);

            if (PrizeInfos[i].byQuant > 0) 
            {
                g_Func.SetLabelShow(ItemImages[i].Lab_Quant, PrizeInfos[i].byQuant.ToString());
            }
            else
            {
                g_Func.SetLabelShow(ItemImages[i].Lab_Quant, string.Empty);
            }
        }

        for (int i = 1; i <= C_MaxPrizeNum; i++) 
        {
            SetGridContents(ItemImages2[i],false);
        }
    }

    //設定格子內容
    private void SetGridContents(CTCY_EquipImage cItemObj, bool bShowQuant = true)
    {
        // Skips null images and resets the picture to unit scale. The quantity label is left blank
        // for C_NoItem or when bShowQuant is false.
        if (cItemObj == null)
        {
            return;
        }

        cItemObj.DoCorrectShowItemPic();

        if (cItemObj.ItemPic)
        {
            cItemObj.ItemPic.transform.localScale = Vector3.one;
        }

        if (cItemObj.ID == C_NoItem || bShowQuant == false)
        {
            g_Func.SetLabelShow(cItemObj.Lab_Quant, string.Empty);
        }
        else
        {
            g_Func.SetLabelShow(cItemObj.Lab_Quant, cItemObj.number.ToString());
        }
    }

    /// <summary>
    /// Acts only when a toggle turns off, asking the main form to close an info popup tied to that
    /// toggle.
    /// </summary>
    private void OffCallClosePopInfo(UIToggle cTog)
    {
        if (cTog.value)
        {
            return;
        }

        if (Game.Logic.UIHandle.MainForm != null)
        {
            Game.Logic.UIHandle.MainForm.ClosePopInfoIfToggle(cTog);
        }
    }

    //點選看道具資訊
    private void DoShowItemInfo(int iIdx)
    {
        // Ignores indices outside 1 to 20; otherwise opens the item popup for that cell's image.
        if (iIdx < 1 || iIdx > C_MaxTGItemGrid)
        {
            return;
        }

        CMainForm.Instance.ShowPopItemInfo(true, ItemImages[iIdx], E_PopInfoShowkind.TGPrize);
    }

    //點選看道具資訊
    private void DoShowItemInfo2(int iIdx)
    {
        // Same as DoShowItemInfo for the six prize slots, using the second popup kind.
        if (iIdx < 1 || iIdx > C_MaxPrizeNum)
        {
            return;
        }

        CMainForm.Instance.ShowPopItemInfo(true, ItemImages2[iIdx], E_PopInfoShowkind.TGPrize2);
    }

    //根據位置取得道具ID
    public ushort GetPrizeID(int iIdx)
    {
        // Returns 0 for indices outside 1 to 20; otherwise the item id that RevSerPrizeData
        // recorded for that cell.
        ushort wID = 0;

        if (iIdx <= 0 || iIdx > C_MaxTGItemGrid)
        {
            return wID;
        }

        return PrizeInfos[iIdx].wItemID;
    }

    //取得最新紅利點數
    private uint GetSavePoint()
    {
        // Returns 0 when the game manager or shopping manager is missing.
        uint uiPoint = 0;
        if (WL.GameManager == null || WL.GameManager.ShoppingManager == null)
        {
            return uiPoint;
        }

        return WL.GameManager.ShoppingManager.SavePoint;
    }

    //刷新紀錄
    private void DoTGFresh()
    {
        // Needs an active sport. Before payment is confirmed this only opens the payment choice.
        // After PreCheck passes it sends the C_DoFresh sub-command on the same category and header
        // as the board and double requests, which the sub-command byte tells apart.
        if (mSportManage == null)
        {
            return;
        }
        if (mSportManage.Sport_Kind == 0)
        {
            return;
        }


        if (IsCheckOne == false)
        {
            HandleConsume();
            return;
        }

        if (PreCheck() == false)
        {
            return;
        }

        WL.GameManager.FConnect.SedMessage(C_MsgCategory,
            C_MsgHeader,
            Game.Connect.CBaseConnect.ByteToChar((byte)C_DoFresh));
    }

    //加倍
    private void DoTGDouble()
    {
        // Requests doubling for the next spin. It returns early when doubling is already on, when
        // no sport is active, or when payment is unconfirmed, in which case it opens the payment
        // choice. Funds are checked against twice the single price for the recorded pay kind; for
        // example, a price of 30 needs at least 60 points.
        ushort First_Card_Cost = 0;
        int AllTokens = 0;

        if (mbIsDoubleItem == true)
        {
            return;
        }

        if (mSportManage == null)
        {
            return;
        }
        if (mSportManage.Sport_Kind == 0)
        {
            return;
        }


        if (IsCheckOne == false)
        {
            HandleConsume();
            return;
        }

        //檢查付費點數夠不夠
        if (m_byPayKind == (byte)C_PayKind.BD)
        {
            First_Card_Cost = mSportManage.GetCosts((byte)Game.Type.E_Sport_Kind.Sport_Gacha_Certificate);
            if (GetSavePoint() < First_Card_Cost*2)
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("绿钻不足，请补充！", 2);

                return;
            }
        }
        else if (m_byPayKind == (byte)C_PayKind.Ticket)
        {
            //在原本的基礎上乘2
            AllTokens = mSportManage.GetTokens((byte)Game.Type.E_Sport_Kind.Sport_Gacha_Certificate)*2;

            // A Ticket choice is checked against the Coupon item and a Coin choice against the
            // Ticket item, the same pairing PreCheck and the Confirm methods use. Any other choice
            // stops here.
            if (m_byChoose == (byte)C_PayKind.Ticket)
            {
                int AllCoinCost = mThingManage.GetAllQuant((ushort)E_HardCodeItem.Coupon, true);

                if (AllCoinCost < AllTokens)
                {
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg("代币数不足喔", 2);

                    return;
                }
            }
            else if (m_byChoose == (byte)C_PayKind.Coin)
            {
                int AllTickCost = mThingManage.GetAllQuant((ushort)E_HardCodeItem.Ticket, true);
                if (AllTickCost < AllTokens)
                {
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg("代币数不足喔", 2);

                    return;
                }
            }
            else
            {
                return;
            }
        }
        else
        {
            return;
        }

        // The confirmation dialog appears once per showing; after it is accepted, later requests
        // go straight to DoConfirmDouble.
        if (m_biSDoCheckDouble == false)
        {
            if (m_byPayKind == (byte)C_PayKind.BD)
            {
                Game.Logic.UIHandle.WarningMsgForm.showMsg(DoConfirmDouble, Game.Utility.g_Func.DoNothing(), "绿钻加倍，奖励加倍\n确定使用吗?");
            }
            else if (m_byPayKind == (byte)C_PayKind.Ticket)
            {
                Game.Logic.UIHandle.WarningMsgForm.showMsg(DoConfirmDouble, Game.Utility.g_Func.DoNothing(), "代币加倍，奖励加倍\n确定使用吗?");
            }
        }
        else
        {
            DoConfirmDouble();
        }
    }

    //執行抽獎
    private void DoStart()
    {
        // Blocked while a spin runs or while a start request awaits its reply. m_bWaitStartReply
        // is set before sending and cleared by RevSubPoint or RevChangeItem, so repeated taps
        // cannot send a second start.
        if (StartRun == C_RunBegin || m_bWaitStartReply)
        {
            return;
        }

        if (mSportManage == null)
        {
            return;
        }
        if (mSportManage.Sport_Kind == 0)
        {
            return;
        }

        if (IsCheckOne == false)
        {
            HandleConsume();
            return;
        }

        if (PreCheck() == false)
        {
            return;
        }

        m_bWaitStartReply = true;
        // The payload is the exact pay kind from m_byChoose.
        WL.GameManager.FConnect.SedMessage(C_StartMsgCategory,
            C_StartMsgHeader,
            Game.Connect.CBaseConnect.ByteToChar(m_byChoose));
    }

    //確定加倍
    private void DoConfirmDouble()
    {
        // PreCheck runs while mbIsDoubleItem is still false, so it checks funds and space for a
        // single draw. The flag is set only when RevSetDoubleResult reports success.
        if (PreCheck() == false)
        {
            mbIsDoubleItem = false;
            return;
        }

        WL.GameManager.FConnect.SedMessage(C_MsgCategory,
            C_MsgHeader,
            Game.Connect.CBaseConnect.ByteToChar((byte)C_DoDouble));

        m_biSDoCheckDouble = true;
    }

    //執行消費指令
    private void HandleConsume()
    {
        // Opens the payment path that matches PayChooseMsg. With one entry it goes straight to the
        // points confirmation and with two it shows the choice dialog. With three it shows the
        // dialog only when the player holds any Coupon or Ticket item, otherwise falling back to
        // points. Each points route checks for a free bag slot first and records BD in
        // m_byPayKind.
        int AllCouponCost = 0;
        string MsgStr = string.Empty;

        if (mplayer == null)
        {
            return;
        }

        if (mThingManage == null)
        {
            return;
        }

        if (mSportManage == null)
        {
            return;
        }

        // The sum of both token items; only whether it is positive matters, and only in the
        // three-choice case.
        AllCouponCost = mThingManage.GetAllQuant((ushort)E_HardCodeItem.Coupon, true) + mThingManage.GetAllQuant((ushort)E_HardCodeItem.Ticket, true);
        MsgStr = "请选择消费方式？";

        if (PayChooseMsg.Count == 1)
        {
            string strMsg = string.Format("剩余绿钻:[FFFF00]{0}[FFFFFF]", GetSavePoint());
            if (IsPlayerHasSpace())
            {
                ushort First_Card_Cost2 = mSportManage.GetCosts((byte)Game.Type.E_Sport_Kind.Sport_Gacha_Certificate);
                m_byPayKind = (byte)C_PayKind.BD;
                Game.Logic.UIHandle.WarningMsgForm.showMsg(ConfirmPay, Game.Utility.g_Func.DoNothing(), strMsg + "\n"
                    + string.Format("转转乐1次需要[FFFF00]{0}[FFFFFF]绿钻\n请问是否继续？",First_Card_Cost2));
            }
            else
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("物品栏已满\n请先清出空间以获得奖品", 2);
            }
        }
        else if (PayChooseMsg.Count == 2)
        {
            Game.Logic.UIHandle.Se_TalkMsgFormPlus.showMsg(DoSelectPayWay, Game.Utility.g_Func.DoNothing(), MsgStr, PayChooseMsg);
        }
        else if (PayChooseMsg.Count == 3)
        {
            if (AllCouponCost > 0)
            {
                Game.Logic.UIHandle.Se_TalkMsgFormPlus.showMsg(DoSelectPayWay, Game.Utility.g_Func.DoNothing(), MsgStr, PayChooseMsg);
            }
            else
            {
                string strMsg = string.Format("剩余绿钻:[FFFF00]{0}[FFFFFF]", GetSavePoint());
                if (IsPlayerHasSpace())
                {
                    ushort First_Card_Cost2 = mSportManage.GetCosts((byte)Game.Type.E_Sport_Kind.Sport_Gacha_Certificate);
                    m_byPayKind = (byte)C_PayKind.BD;
                    Game.Logic.UIHandle.WarningMsgForm.showMsg(ConfirmPay, Game.Utility.g_Func.DoNothing(), strMsg + "\n"
                        + string.Format("转转乐1次需要[FFFF00]{0}[FFFFFF]绿钻\n请问是否继续？", First_Card_Cost2));
                }
                else
                {
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg("物品栏已满\n请先清出空间以获得奖品", 2);
                }
            }
        }
        
    }

    //選擇付費方式
    private void DoSelectPayWay(int iIdx)
    {
        // The index comes from the choice dialog and is range-checked against PayChooseMsg. Its
        // meaning depends on the list size set in OnAppearDo. With two entries, 0 is Coupon and 1
        // is Ticket; with three, 0 is points, 1 is Coupon and 2 is Ticket.
        if (iIdx < 0 || iIdx >= PayChooseMsg.Count)
        {
            return;
        }

        if (mplayer == null)
        {
            return;
        }

        if (mThingManage == null)
        {
            return;
        }

        if (mSportManage == null)
        {
            return;
        }

        string Msg = string.Empty;
        int icounpon = mThingManage.GetAllQuant((ushort)E_HardCodeItem.Coupon, true);
        int iticket = mThingManage.GetAllQuant((ushort)E_HardCodeItem.Ticket, true);
        string strMsg = string.Format("剩余绿钻:[FFFF00]{0}[FFFFFF]", GetSavePoint());
        ushort First_Card_Cost = mSportManage.GetCosts((byte)Game.Type.E_Sport_Kind.Sport_Gacha_Certificate);
        ushort Second_Card_Cost = mSportManage.GetTokens((byte)Game.Type.E_Sport_Kind.Sport_Gacha_Certificate);

        // One bag-space check guards every case. Each case opens a confirmation showing the
        // current balance and price, wired to ConfirmPay, ConfirmTicket or ConfirmCoin.
        if (IsPlayerHasSpace())
        {
            if (PayChooseMsg.Count == 1)
            {
                switch (iIdx)
                {
                    case 0:////BD抽獎
                        Game.Logic.UIHandle.WarningMsgForm.showMsg(ConfirmPay, Game.Utility.g_Func.DoNothing(), strMsg + "\n"
                            + string.Format("转转乐1次需要[FFFF00]{0}[FFFFFF]绿钻\n请问是否继续？",First_Card_Cost));
                        break;
                }
            }
            else if (PayChooseMsg.Count == 2)
            {
                switch (iIdx)
                {
                    case 0://紀念幣抽獎
                        Msg = "剩馀代币数:[FFFF00]" + icounpon.ToString() + "[FFFFFF]个";
                        Game.Logic.UIHandle.WarningMsgForm.showMsg(ConfirmTicket, Game.Utility.g_Func.DoNothing(), Msg + "\n转转乐1次需要代币[FFFF00]" + Second_Card_Cost.ToString() + "[FFFFFF]个\n请问是否继续？");
                        break;
                    case 1://代幣券抽獎
                        Msg = "剩馀代币数:[FFFF00]" + iticket.ToString() + "[FFFFFF]个";
                        Game.Logic.UIHandle.WarningMsgForm.showMsg(ConfirmCoin, Game.Utility.g_Func.DoNothing(), Msg + "\n转转乐1次需要代币[FFFF00]" + Second_Card_Cost.ToString() + "[FFFFFF]个\n请问是否继续？");
                        break;
                }
            }
            else if (PayChooseMsg.Count == 3)
            {
                switch (iIdx)
                {
                    case 0://BD抽獎
                        Game.Logic.UIHandle.WarningMsgForm.showMsg(ConfirmPay, Game.Utility.g_Func.DoNothing(), strMsg + "\n"
                            + string.Format("转转乐1次需要[FFFF00]{0}[FFFFFF]绿钻\n请问是否继续？", First_Card_Cost));
                        break;
                    case 1://紀念幣抽獎
                        Msg = "剩馀代币数:[FFFF00]" + icounpon.ToString() + "[FFFFFF]个";
                        Game.Logic.UIHandle.WarningMsgForm.showMsg(ConfirmTicket, Game.Utility.g_Func.DoNothing(), Msg + "\n转转乐1次需要代币[FFFF00]" + Second_Card_Cost.ToString() + "[FFFFFF]个\n请问是否继续？");
                        break;
                    case 2://代幣券抽獎
                        Msg = "剩馀代币数:[FFFF00]" + iticket.ToString() + "[FFFFFF]个";
                        Game.Logic.UIHandle.WarningMsgForm.showMsg(ConfirmCoin, Game.Utility.g_Func.DoNothing(), Msg + "\n转转乐1次需要代币[FFFF00]" + Second_Card_Cost.ToString() + "[FFFFFF]个\n请问是否继续？");
                        break;
                }
            }
        }
        else
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("物品栏已满\n请先清出空间以获得奖品", 2);
        }
    }

    //確定使用BD
    private void ConfirmPay()
    {
        //判斷有無此活動
        if (mSportManage == null)
        {
            return;
        }

        // Points confirmation. It refuses unless the gacha event is active, the balance covers one
        // draw, and the bag has a free slot, or two free slots when the player's isItemDouble is
        // set. On success it records BD in both m_byChoose and m_byPayKind, switches the music,
        // marks payment as confirmed and asks for the board with C_ShowInfo.
        if (mSportManage.Sport_Kind != (byte)E_Sport_Kind.Sport_Gacha_Certificate)
        {
            return;
        }

        if (mplayer == null)
        {
            return;
        }
        if (mThingManage == null)
        {
            return;
        }



        ushort First_Card_Cost = mSportManage.GetCosts((byte)Game.Type.E_Sport_Kind.Sport_Gacha_Certificate);
        if (GetSavePoint() < First_Card_Cost)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("绿钻不足，请补充！", 2);
            return;
        }

        if (mplayer.isItemDouble && mThingManage.GetEmptyGridCount()<2)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("物品栏已满\n请先清出空间以获得奖品", 2);
            return;
        }

        if (IsPlayerHasSpace())
        {
            m_byChoose = (byte)C_PayKind.BD;
            PlayGameBGM();
            IsCheckOne = true;
        }
        else
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("物品栏已满\n请先清出空间以获得奖品",2);
            return;
        }

        //可以開始抽獎了
        if (m_byChoose > 0)
        {
            WL.GameManager.FConnect.SedMessage(C_MsgCategory,
                C_MsgHeader,
                Game.Connect.CBaseConnect.ByteToChar((byte)C_ShowInfo));
        }

        m_byPayKind = (byte)C_PayKind.BD;

    }

    //確定使用憑證
    private void ConfirmTicket()
    {
        // Token confirmation for the Coupon item. It runs the same checks as ConfirmPay against
        // the token price, records Ticket, and asks for the board with C_ShowInfoDouble.
        if (mSportManage == null)
        {
            return;
        }
        if (mSportManage.Sport_Kind != (byte)E_Sport_Kind.Sport_Gacha_Certificate)
        {
            return;
        }

        if (mThingManage == null)
        {
            return;
        }



        ushort Second_Card_Cost = mSportManage.GetTokens((byte)Game.Type.E_Sport_Kind.Sport_Gacha_Certificate);
        int MaxGetGiftGoldTickNumber = mThingManage.GetAllQuant((ushort)E_HardCodeItem.Coupon, true);

        if (MaxGetGiftGoldTickNumber < Second_Card_Cost)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("代币数不足喔",2);
            return;
        }

        if (mplayer.isItemDouble && mThingManage.GetEmptyGridCount()<2)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("物品栏已满\n请先清出空间以获得奖品", 2);
            return;
        }

        if (IsPlayerHasSpace())
        {
            m_byChoose = (byte)C_PayKind.Ticket;
            PlayGameBGM();
            IsCheckOne = true;
        }
        else
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("物品栏已满\n请先清出空间以获得奖品", 2);
            return;
        }

        //可以開始抽獎了
        if (m_byChoose > 0)
        {
            WL.GameManager.FConnect.SedMessage(C_MsgCategory,
                C_MsgHeader,
                Game.Connect.CBaseConnect.ByteToChar((byte)C_ShowInfoDouble));
        }

        m_byPayKind = (byte)C_PayKind.Ticket;

    }

    //確認使用代幣券
    private void ConfirmCoin()
    {
        // Same as ConfirmTicket, but it checks the Ticket item and records Coin in m_byChoose.
        // m_byPayKind still becomes Ticket, so DoTGDouble tells the two token kinds apart only
        // through m_byChoose.
        if (mSportManage == null)
        {
            return;
        }
        if (mSportManage.Sport_Kind != (byte)E_Sport_Kind.Sport_Gacha_Certificate)
        {
            return;
        }

        if (mThingManage == null)
        {
            return;
        }

        ushort Second_Card_Cost = mSportManage.GetTokens((byte)Game.Type.E_Sport_Kind.Sport_Gacha_Certificate);
        int Token = mThingManage.GetAllQuant((ushort)E_HardCodeItem.Ticket, true);
        if (Token < Second_Card_Cost)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("代币数不足喔", 2);
            return;
        }

        if (mplayer.isItemDouble && mThingManage.GetEmptyGridCount() < 2)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("物品栏已满\n请先清出空间以获得奖品", 2);
            return;
        }

        if (IsPlayerHasSpace())
        {
            m_byChoose = (byte)C_PayKind.Coin;
            PlayGameBGM();
            IsCheckOne = true;
        }
        else
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("物品栏已满\n请先清出空间以获得奖品", 2);
            return;
        }

        //可以開始抽獎了
        if (m_byChoose > 0)
        {
            WL.GameManager.FConnect.SedMessage(C_MsgCategory,
                C_MsgHeader,
                Game.Connect.CBaseConnect.ByteToChar((byte)C_ShowInfoDouble));
        }

        m_byPayKind = (byte)C_PayKind.Ticket;
    }

    /// <summary>
    /// Tries to instantiate the firework template at once. When that gives null it requests a
    /// download from "Particle/", and AfterPrefabDownload instantiates the template later.
    /// </summary>
    private void CallDownloadFireworks()
    {
        if (m_DownLoadLsit.Contains(C_BangerName) == false)
        {
            m_DownLoadLsit.Add(C_BangerName);

            m_Fireworks = WL.InstanceGameObject(C_BangerName, FShowObj);
            if (m_Fireworks == null)
            {
                WL.CallDownload(C_BangerName, "Particle/", 40);
            }
        }
    }

    //下載失敗
    public void FailPrefabDownload(string strDownloadName)
    {
        // Removing the name lets the next CallDownloadFireworks call request it again.
        if (m_DownLoadLsit.Count > 0)
        {
            m_DownLoadLsit.Remove(strDownloadName);
        }
    }

    //下載成功
    public void AfterPrefabDownload(string strDownloadName)
    {
        // Only the firework template is handled; other names are ignored.
        if (strDownloadName == C_BangerName)
        {
            m_Fireworks = WL.InstanceGameObject(C_BangerName, FShowObj);
        }
    }

    /// <summary>
    /// Plays three fireworks after a top-prize win. Finished instances from earlier wins are
    /// counted first so only the shortfall is cloned; with one finished instance, for example, two
    /// clones are made. Clones draw one panel depth above the form, and a clone without
    /// COneFireWorks gets one marked as finished so the play loop picks it up.
    /// </summary>
    private void SetFireworks()
    {
        GameObject newFireworks = null;
        int iFireworksNum = C_FireworksNum;
        COneFireWorks cFireWorks = null;
        //先搜尋是否還有足夠數量的煙火可繼續使用
        for (int i = 0; i < m_PlayFireworksList.Count; i++)
        {
            cFireWorks = m_PlayFireworksList[i];
            if (cFireWorks != null && cFireWorks.IsFinished)
            {
                iFireworksNum--;
                if (iFireworksNum <= 0)
                {
                    break;
                }
            }
        }

        cFireWorks = null;
        //補足缺少的煙火
        UIPanel uiPanel = null;
        if (m_Fireworks != null)
        {
            for (int i = 1; i <= iFireworksNum; i++)
            {
                newFireworks = NGUITools.AddChild(FShowObj, m_Fireworks);
                uiPanel = newFireworks.GetComponent<UIPanel>();
                if (uiPanel && FShowPanel)
                {
                    uiPanel.depth = FShowPanel.depth + 1;
                }
                cFireWorks = newFireworks.GetComponent<COneFireWorks>();
                if (cFireWorks == null)
                {
                    cFireWorks = newFireworks.AddComponent<COneFireWorks>();
                    cFireWorks.IsFinished = true;
                }
                m_PlayFireworksList.Add(cFireWorks);
            }            
        }



        //煙火開始撥放
        iFireworksNum = C_FireworksNum;
        // Starts up to three finished fireworks, giving them offsets fPosList[3], [2] and [1] in
        // that order.
        for (int i = 0; i < m_PlayFireworksList.Count; i++)
        {
            cFireWorks = m_PlayFireworksList[i];
            if (cFireWorks != null && cFireWorks.IsFinished == true)
            {
                Game.Utility.g_Func.SetGOActive(cFireWorks, true);
                cFireWorks.IsFinished = false;
                cFireWorks.BombKind = C_NorBomb;
                cFireWorks.BombIdx = 0;
                cFireWorks.ShowFireWork(fPosList[iFireworksNum]);
                iFireworksNum--;
                if (iFireworksNum <= 0)
                {
                    break;
                }
            }
        }
    }

    //確認玩家背包還有沒有空格
    private bool IsPlayerHasSpace()
    {
        // True when the thing manager reports a positive empty-slot index; false when the manager
        // is missing.
        bool bOk = false;

        if (mThingManage == null)
        {
            return bOk;
        }

        return mThingManage.GetEmptyGridIdx() > 0;
    }

    //抽獎前的最後確認
    private bool PreCheck()
    {
        // Final gate before a start, refresh or double request. Funds for m_byChoose are checked
        // at the single price, doubled when mbIsDoubleItem is set, and NotCheck skips the funds
        // check. Required free slots start at 1 and double for the player's isItemDouble and again
        // for mbIsDoubleItem, so with both set, 4 empty slots are needed.
        bool bOk = false;
        if (mThingManage == null)
        {
            return bOk;
        }
        if (mplayer == null)
        {
            return bOk;
        }

        if (mSportManage == null)
        {
            return bOk;
        }


        byte fillNumber = 0;
        int chackPoint = 0;
        ushort First_Card_Cost = mSportManage.GetCosts((byte)Game.Type.E_Sport_Kind.Sport_Gacha_Certificate);
        ushort Second_Card_Cost = mSportManage.GetTokens((byte)Game.Type.E_Sport_Kind.Sport_Gacha_Certificate);

        //判斷金額夠不夠
        if (m_byChoose == (byte)C_PayKind.BD)
        {
            chackPoint = First_Card_Cost;
            if (mbIsDoubleItem)
            {
                chackPoint = chackPoint + chackPoint;
            }
            if (GetSavePoint() < chackPoint)
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("绿钻不足，请补充！", 2);
                return bOk;
            }

        }
        else if (m_byChoose == (byte)C_PayKind.Ticket)
        {
            chackPoint = Second_Card_Cost;
            if (mbIsDoubleItem)
            {
                chackPoint = chackPoint + chackPoint;
            }
            if (mThingManage.GetAllQuant((ushort)E_HardCodeItem.Coupon, true) < chackPoint)
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("代币数不足喔",2);
                return bOk;
            }
        }
        else if (m_byChoose == (byte)C_PayKind.Coin)
        {
            chackPoint = Second_Card_Cost;

            if (mbIsDoubleItem)
            {
                chackPoint = chackPoint + chackPoint;
            }
            if (mThingManage.GetAllQuant((ushort)E_HardCodeItem.Ticket, true) < chackPoint)
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("代币数不足喔",2);
                return bOk;
            }
        }


        fillNumber = 1;
        if (mplayer.isItemDouble)
        {
            fillNumber = (byte)(fillNumber * 2);
        }

        if (mbIsDoubleItem)
        {
            fillNumber = (byte)(fillNumber * 2);
        }

        if (mThingManage.GetEmptyGridCount() < fillNumber)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("物品栏已满\n请先清出空间以获得奖品",2);
            return bOk;
        }

        bOk = true;
        return bOk;
    }

    //換抽獎歌
    private void PlayGameBGM()
    {
        // Switches only when the gacha BGM is not already playing, so repeated confirmations do
        // not restart it.
        if (WL.GameManager.AudioManage.CurrentBGM != TurnGameBGM)
        {
            WL.PlayBGM(TurnGameBGM);
        }
    }

    //設定框框位置
    private void SetFramePos()
    {
        // Clamps CurrentPos into 1 to 20 and shows the red frame on that cell. Each of the six
        // prize frames is then placed on the cell given by its prize image's Index.
        if (CurrentPos <= 0)
        {
            CurrentPos = 1;
        }
        else if (CurrentPos > C_MaxTGItemGrid)
        {
            CurrentPos = C_MaxTGItemGrid;
        }

        Game.Utility.g_Func.SetGOActive(RedFramePic, true);

        if (m_item1List[CurrentPos])
        {
            RedFramePic.transform.localPosition = m_item1List[CurrentPos].transform.localPosition;
        }

        int iIdx = 0;
        for (int i = 1; i <= C_MaxPrizeNum; i++)
        {
            Game.Utility.g_Func.SetGOActive(PrizeFramePics[i], true);
            iIdx = ItemImages2[i].Index;

            if (m_item1List[iIdx])
            {
                PrizeFramePics[i].transform.localPosition = m_item1List[iIdx].transform.localPosition;
            }
        }

    }

    //設定物品資訊
    private void SetPrizeInfo()
    {
        // Shows each prize slot's item name next to its icon.
        for (int i = 1; i <= C_MaxPrizeNum; i++)
        {
            g_Func.SetLabelShow(m_Lab_DescList[i], Game.Data.DataMgrs.ItemData.GetName(ItemImages2[i].ID));
        }
    }


    //接封包
    public void RevPacket(string strPacket, ref int iPos)
    {
        //子功能
        byte SubHeader = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos,0);
        // The first byte selects the sub-message. The lottery sub-header reads nothing further,
        // and unknown sub-headers are ignored, leaving iPos just past the sub-header byte.
        switch (SubHeader)
        {
            case (byte)E_GLSubHeaderSingle.TreasureHuntPlate:
                RevSetDoubleResult(strPacket, ref iPos);
                break;

            case (byte)E_GLSubHeaderSingle.SP_Treasure_Hunt_Lottery:
                break;

            case (byte)E_GLSubHeaderSingle.SP_Treasure_Hunt_Item_Instance_Information:
                //收到抽獎道具排序
                RevSerPrizeData(strPacket, ref iPos);
                break;
        }
    }

    //收到是否正確加倍了
    private void RevSetDoubleResult(string strPacket, ref int iPos)
    {
        //結果
        byte iResult = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos,0);
        //加倍失敗
        switch (iResult)
        {
            // Reads one result byte. C_SetDoubleFalse clears doubling and shows the bag-full
            // notice, C_SetDoubleTrue turns doubling on along with its sprite, and other values
            // change nothing.
            case (byte)C_SetDoubleFalse:
                mbIsDoubleItem = false;
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("物品栏不够，不能使用加倍", 1300);

                break;
            case (byte)C_SetDoubleTrue:
                mbIsDoubleItem = true;
                break;
        }
    }

    //初始化每個道具
    private void RevSerPrizeData(string strPacket, ref int iPos)
    {
        // Reads 20 records, each a slot byte, an item id (ushort) and a count byte, into
        // PrizeInfos[1..20]. A slot of 1 to 30 re-creates ItemImages2[1] with this cell number, 31
        // to 60 fills prize slots from 2 upward, 61 to 90 fills from 4 upward, and any other slot
        // (C_DefFill1_3) binds no prize slot. For example, slots 45 and 50 on cells 3 and 9 bind
        // prize slots 2 and 3 to cells 3 and 9.
        byte byBoardSlot = 0;
        ushort wCfgID = 0;
        byte byCnt = 0;
        byte byKind = 0;
        byte iFill2 = 2;
        byte iFill1_2 = 4;
        for (int i = 1; i <= C_MaxTGItemGrid; i++)
        {
            byBoardSlot = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos,0);
            wCfgID = Game.Connect.CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos,0);
            byCnt = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos,0);

            //填入並紀錄物品資料
            PrizeInfos[i].wItemID = wCfgID;
            PrizeInfos[i].byQuant = byCnt;

            byKind = (byte)C_DefFill1_3;
            if (byBoardSlot >= 1 && byBoardSlot <= 30)
            {
                byKind = (byte)C_Fill1;
            }
            else if (byBoardSlot >= 31 && byBoardSlot <= 60)
            {
                byKind = (byte)C_Fill2;
            }
            else if (byBoardSlot >= 61 && byBoardSlot <= 90)
            {
                byKind = (byte)C_Fill3;
            }

            if (byKind >= (byte)C_Fill1 && byKind <= (byte)C_Fill3)
            {
                if (byKind == (byte)C_Fill1)
                {
                    //只存頭一個
                    if (ItemImages2[(byte)C_Fill1].Go_Item)
                    {
                        CTCY_EquipImage.HandleCreate(ref ItemImages2[(byte)C_Fill1],
                            E_FormType.RouteHappyForm2, ItemImages2[(byte)C_Fill1].Go_Item, i, E_Itemkind.TGPrize,false,false);
                    }
                }

                if (byKind == (byte)C_Fill2)
                {
                    if (ItemImages2[iFill2].Go_Item)
                    {
                        CTCY_EquipImage.HandleCreate(ref ItemImages2[iFill2],
                            E_FormType.RouteHappyForm2, ItemImages2[iFill2].Go_Item, i, E_Itemkind.TGPrize,false,false);
                    }


                    iFill2++;
                }

                if (byKind == (byte)C_Fill3)
                {
                    if (ItemImages2[iFill1_2].Go_Item)
                    {
                        CTCY_EquipImage.HandleCreate(ref ItemImages2[iFill1_2],
                            E_FormType.RouteHappyForm2, ItemImages2[iFill1_2].Go_Item, i, E_Itemkind.TGPrize,false,false);
                    }


                    iFill1_2++;
                }

            }
        }

        // The state becomes C_RunEnding so Update starts blinking the frame. Images, the
        // question-mark cover, the frames and the names are then refreshed, and SetFramePos relies
        // on the prize bindings made above.
        StartRun = C_RunEnding;

        UpdateAllItemImage();
        Game.Utility.g_Func.SetGOActive(m_UnknowParent, false);
        SetFramePos();
        SetPrizeInfo();
    }

    //輪扣
    public void RevSubPoint(string strPacket,byte byKind)
    {
        // Clears the pending-start flag first so DoStart works again; C_DoubleNotEnough does
        // nothing more. C_NotEnough also shows the shortfall message for the chosen kind and drops
        // payment and doubling, so the next press asks for payment again.
        m_bWaitStartReply = false;
        switch (byKind)
        {
            case (byte)C_DoubleNotEnough:
                break;
            case (byte)C_NotEnough:

                //绿钻不足，请补充

                if (m_byChoose == (byte)C_PayKind.BD)
                {
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg("绿钻不足，请补充！", 2);
                }
                else
                {
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg("代币数不足喔", 2);

                }
                IsCheckOne = false;
                m_byChoose = (byte)C_PayKind.NotCheck;
                StartRun = C_RunEnding;
                mbIsDoubleItem = false;
                break;
        }
    }

    /// <summary>
    /// Handles the start reply. It reads the winning cell and quantity, resets the timers to 500
    /// and 300 ms, and sets RunStep so the frame lands on the winning cell after 50 to 70 steps.
    /// </summary>
    public void RevChangeItem(string strPacket,ref int iPos)
    {
        m_bWaitStartReply = false;
        try
        {
            m_byGetItemIdx = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos,0);
            m_byQuant = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos,0);

            //初始化
            ChangeStepTick1 = 500;
            ChangeStepTick2 = 300;

            FNextScanTime1 = WL.RealTimeNow.AddMilliseconds(ChangeStepTick1);
            FNextScanTime2 = WL.RealTimeNow.AddMilliseconds(ChangeStepTick2);

            CountStep = 0;
            byte iMultiple = 3;
            // tempMultList is round(20 × 3.5) = 70 and tempMultCurr is round(20 × 2.5) = 50.
            // RunStep starts at target − current + 60, and one lap of 20 is taken off above 70 or
            // added below 50. From cell 18 to cell 5: 5 − 18 + 60 = 47, raised to 67, and 67 steps
            // from 18 with the wrap at 20 end on cell 5.
            int tempMultList = Mathf.RoundToInt(C_MaxTGItemGrid * (iMultiple + 0.5f));
            int tempMultCurr = Mathf.RoundToInt(C_MaxTGItemGrid * (iMultiple - 1 + 0.5f));
            RunStep = m_byGetItemIdx - CurrentPos + C_MaxTGItemGrid * iMultiple;
            if (RunStep > tempMultList)
            {
                RunStep -= C_MaxTGItemGrid;
            }
            if (RunStep < tempMultCurr)
            {
                RunStep += C_MaxTGItemGrid;
            }

            StartRun = C_RunBegin;
            // This spin uses up the payment choice.
            m_byChoose = (byte)C_PayKind.NotCheck;

            GetPrizeSound = GetPrizeNormalWav;
            m_bIsHintGoodPrize = false;
            // If the won item matches any of the six prize slots, the special sound and the
            // fireworks are used. NewPrizeIdx keeps the last matching slot.
            for (int i = 1; i <= C_MaxPrizeNum; i++)
            {
                //表示有配對
                if (ItemImages2[i].ID == ItemImages[m_byGetItemIdx].ID)
                {
                    m_bIsHintGoodPrize = true;
                    GetPrizeSound = GetPrize1_3Wav;
                    NewPrizeIdx = (byte)i;
                }
            }

        }
        catch (Exception e)
        {
            WL.DebugLog.AddErrLog(e.Message + "Trace: " + e.StackTrace );
        }
    }


    /// <summary>
    /// Per-cell board record. Being a struct, it is stored inline in PrizeInfos, so assigning
    /// PrizeInfos[i].wItemID updates the array element itself.
    /// </summary>
    public struct rPrizeInfo
    {
        public ushort wItemID;
        public byte byQuant;
    }

    //========================================

    //最大輪序狀態
    private const byte C_MaxCountStep = 4;
    //慢速輪序
    private const byte C_MaxSlowRun = 5;
    //輪的格子數量
    private const byte C_MaxTGItemGrid1 = 20;

    //沒有物品
    private const ushort C_NoItem = 0;

    //收到封包都狀態
    private const byte C_NotEnough = 2;
    /// <summary>
    /// Result codes compared against RevSubPoint's byKind.
    /// </summary>
    private const byte C_DoubleNotEnough = 1;

    //輪抽狀態
    private const byte C_RunDoNothing = 0;
    //抽獎結束
    private const byte C_RunEnding = 1;
    //行抽獎
    private const byte C_RunBegin = 2;

    /// <summary>
    /// Result codes read by RevSetDoubleResult.
    /// </summary>
    private const byte C_SetDoubleFalse = 0;
    private const byte C_SetDoubleTrue = 1;

    //封包類別與標頭
    private const byte C_MsgCategory = 57;
    /// <summary>
    /// The first category/header pair carries board, refresh and double requests; the second
    /// carries the start request.
    /// </summary>
    private const byte C_MsgHeader = 12;
    private const byte C_StartMsgCategory = 71;
    private const byte C_StartMsgHeader = 21;

    /// <summary>
    /// Sub-command bytes sent with C_MsgCategory and C_MsgHeader, alongside C_ShowInfo and
    /// C_ShowInfoDouble below.
    /// </summary>
    public const byte C_DoFresh = 1;
    public const byte C_DoDouble = 2;

    //付費與BD狀態
    private enum C_PayKind
    {
        /// <summary>
        /// NotCheck means no payment has been chosen; BD is the points route, and Ticket and Coin
        /// are the two token items.
        /// </summary>
        NotCheck = 0,
        BD = 1,
        Ticket = 2,
        Coin = 3
    };

    /// <summary>
    /// C_ShowInfo is sent after the points confirmation and C_ShowInfoDouble after either token
    /// confirmation.
    /// </summary>
    public const byte C_ShowInfo = 3;
    public const byte C_ShowInfoDouble = 4;

    //獎項格子分類
    private const byte C_Fill1 = 1;
    private const byte C_Fill2 = 2;
    private const byte C_Fill3 = 3;
    /// <summary>
    /// Outside the C_Fill1 to C_Fill3 range, so records of this kind bind no prize slot.
    /// </summary>
    private const byte C_DefFill1_3 = 4;

    //一般煙火
    private const byte C_NorBomb = 1;
}
