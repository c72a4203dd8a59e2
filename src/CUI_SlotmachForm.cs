/*
 * A three-reel slot-machine window. The prize list arrives first through RevSlotmachRewardID, and
 * OnCreateDo then binds the controls and builds one grid cell per prize. Each time the window
 * appears, OnAppearDo resets the spin state and lists the payment options from the machine's
 * costs. A rod click goes through CheckSlotm: the first click runs a payment dialog
 * (HandleConsume, DoSelectPayWay, then one of the Confirm methods, which set OkBtn and Choose),
 * and the next click sends the spin request. SlotmachAct takes the reply and starts the reels,
 * which Update animates and stops one by one before it shows the prize. The two subclasses only
 * change the machine number, names and form kinds before the shared setup runs.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Game.Data;
using Game.Type;
using Game.Connect;
using Game.Utility;

/// <summary>
/// 彩钻拉霸机
/// </summary>
public class CUI_SlotmachForm1 : CBaseForm
{
    #region ==== 变量定义 =================

    /// <summary>
    /// Rod sprite frames for the pull animation. Update advances m_byRodPicIndex before it draws,
    /// so entry 0 is never drawn: a pull shows frames 2, 3, 2, 1 and then stops.
    /// </summary>
    private byte[] RodPicIndexs = new byte[] { 1, 2, 3, 2, 1 };

    private const string BGMName = "BGM0019";

    private UIButton m_Btn_Close_s;
    private UISprite m_Rod; //桿子
    private UISprite[] m_01List; //拉霸捲軸
    private UISprite[] m_IconPicList; // 獎勵物品圖.
    private UIEventTrigger m_RodEveTrig;


    private const string RingPicName = "SlotmachRing{0:D2}";    //圖片名稱格式
    private const string RodPicName = "SlotmachBtnBG{0:D2}";    //圖片名稱格式

    private const byte C_RingPicNum = 16;   //捲軸上圖片總數.
    private const byte C_RingNum = 3;       //拉霸捲軸數量.
    /// <summary>
    /// Delay in milliseconds between the reply that starts a spin and the first moment a reel may
    /// stop; SlotmachAct adds it to the current time for FNextScanTime2.
    /// </summary>
    private float C_RingStopTimes = 3000;   //每個捲軸停止的時間差.
    /// <summary>
    /// Milliseconds between reel frame steps, so a reel cycles through all 16 pictures in about 800
    /// ms.
    /// </summary>
    private const float C_ChangeStepTick1 = 50f;   //每次捲軸滾動的時間差.

    /// <summary>
    /// Payment option labels, rebuilt in OnAppearDo: green diamonds when the machine has a cost,
    /// and both token kinds when it has a token price. The count (0 to 3) picks the dialog flow in
    /// HandleConsume and DoSelectPayWay.
    /// </summary>
    private System.Collections.Generic.List<string> PayChooseMsg = new System.Collections.Generic.List<string>();
    /// <summary>
    /// FNextScanTime1 paces the reel frame steps; FNextScanTime2 is the earliest time the next reel
    /// may stop.
    /// </summary>
    private DateTime FNextScanTime1 = WL.RealTimeNow;//捲軸檢查.
    private DateTime FNextScanTime2 = WL.RealTimeNow;//捲軸檢查.
    /// <summary>
    /// Paces the rod animation frames at 100 ms.
    /// </summary>
    private DateTime FNextScanTime3 = WL.RealTimeNow;// 桿子檢查.

    //拉霸機
    private byte[] RingIndex = new byte[4];     //捲軸下標
    /// <summary>
    /// RingIndex holds each reel's current picture (1 to 16) and RingPIndex holds the picture the
    /// server chose for it to stop on. Slot 0 of these arrays and of bIsStop is unused; the reels
    /// are 1 to 3.
    /// </summary>
    private byte[] RingPIndex = new byte[4];    //捲軸停止的下標
    /// <summary>
    /// Set per reel once it reaches its target. A spin ends when slots 1 to 3 are all true.
    /// </summary>
    private bool[] bIsStop = new bool[4];  //捲軸是否停止

    /// <summary>
    /// False until a Confirm method has checked the balance. The rod click then sends the spin
    /// request instead of opening the payment dialog, and the flag is cleared again when the reels
    /// finish.
    /// </summary>
    private bool OkBtn;
    /// <summary>
    /// Payment kind sent with the spin request: 1 green diamonds, 2 for item 34007 tokens, 3 for
    /// item 34008 tokens.
    /// </summary>
    private byte Choose;
    /// <summary>
    /// True while the reels animate. It blocks new rod clicks and drives the reel section of
    /// Update.
    /// </summary>
    private bool isShowRing = false;

    private System.Collections.Generic.List<ushort> SlotmachItemPT = new List<ushort>();//拉霸機物品編號
    /// <summary>
    /// Sent with the spin request. In this class it is only ever reset to 0.
    /// </summary>
    byte LuckyStarIdx = 0;

    /// <summary>
    /// Prize index into SlotmachItemPT and the quantity won, both read from the spin reply and used
    /// by ShowGetItemMsg.
    /// </summary>
    byte m_byItemIdx;
    byte m_byQuant;
 

    /// <summary>
    /// Set when a spin request is sent and cleared by any SlotmachAct reply, so repeated rod clicks
    /// cannot send a second request while one is pending.
    /// </summary>
    private bool m_bWaitGSReturn = false;

    private CTCY_EquipImage[] ItemImages;
    private Transform Items1;

    /// <summary>
    /// Background music saved when the window appears, and played again by DoDisappear after the
    /// machine's own music.
    /// </summary>
    string m_BeforeGameBGM = string.Empty;  //进拉霸前游戏中BGM

    /// <summary>
    /// Turns on the rod frame animation in Update; it turns itself off after the last frame.
    /// </summary>
    private bool m_bPlayRodEffect = false;
    private byte m_byRodPicIndex = 0;
    #endregion

    /// <summary>
    /// Cache used by mplayer. DoDisappear clears it so the next opening fetches the current player
    /// again.
    /// </summary>
    private Cplayer m_player = null;//退出清除
    #region==== 存取函數 ==================
    /// <summary>
    /// Per-machine settings. Subclasses overwrite them in OnCreateDo before the base setup reads
    /// them: the machine number goes into cost and token lookups and the spin request, and the
    /// group number and form kinds go into the prize grid cells.
    /// </summary>
    protected bool m_bCanUseToken = true;  // 预设能使用月光代币.
    protected int m_iMiniGameNum = 8;  // 1號拉霸機
    protected int m_iForm_GroupNo = 260;   // 方便讓toggle群組用.
    protected string m_MiniGameName = "彩钻拉霸机"; // 拉霸機名稱.
    protected E_FormType m_EFormType = E_FormType.Slotmach1;    // 拉霸機物品資訊的表單類別名稱.
    protected E_Itemkind m_EItemkind = E_Itemkind.Slotmach1;    // 呼叫拉霸機物品資訊的名稱.
    protected E_PopInfoShowkind m_EPopInfoShowkind = E_PopInfoShowkind.Slotmach1;// PopInfoForm 的控制用途方式.
    public override string MyObjName
    {
        get
        {
            return "Form_Slotmach";
        }
    }
    /// <summary>
    /// Fetched lazily from WL on first use and cached. mThingManage and mSportManage work the same
    /// way but stay null while WL.GameManager is null.
    /// </summary>
    private Cplayer mplayer
    {
        get
        {
            if (ReferenceEquals(m_player, null))
            {
                m_player = WL.InGamePlayer;
            }
            return m_player;
        }
    }

    private CThingManage m_ThingManage = null;
    private CThingManage mThingManage
    {
        get
        {
            if (ReferenceEquals(m_ThingManage, null) && !ReferenceEquals(WL.GameManager, null))
            {
                m_ThingManage = WL.GameManager.ThingManage;
            }
            return m_ThingManage;
        }
    }

    private CSportManage m_SportManage = null;
    private CSportManage mSportManage
    {
        get
        {
            if (ReferenceEquals(m_SportManage, null) && !ReferenceEquals(WL.GameManager, null))
            {
                m_SportManage = WL.GameManager.SportManage;
            }
            return m_SportManage;
        }
    }

    #endregion


    /// <summary>
    /// Runs the per-opening reset only when the window becomes visible; hiding it here does
    /// nothing.
    /// </summary>
    public override void OnShowStateChange()
    {
        if (ReferenceEquals(FShowObj, null))
        {
            return;
        }
        if (Visible)
        {
            OnAppearDo();
        }
    }
     
    /// <summary>
    /// Resets all spin and payment state so a new opening never resumes a half-finished pull.
    /// </summary>
    private void OnAppearDo()
    {
        Choose = 0;

        m_byRodPicIndex = 0;
        m_bPlayRodEffect = false;

        OkBtn = false;
        isShowRing = false;

        LuckyStarIdx = 0;
        FNextScanTime3 = WL.RealTimeNow;

        m_byItemIdx = 0;
        m_byQuant = 0;

        // RingIndex starts at 0, so the first reel step shows picture 1. It is not reset between
        // spins, so later spins start from where the reels last stopped.
        for (int i = 0; i < RingIndex.Length; i++)
        {
            RingIndex[i] = 0;
        }

        for (int i = 0; i < RingPIndex.Length; i++)
        {
            RingPIndex[i] = 0;
        }

        for (int i = 0; i < bIsStop.Length; i++)
        {
            bIsStop[i] = false;
        }

        // Both values are per machine number. With a cost of 5 and no token price, PayChooseMsg
        // holds only the green diamond entry and HandleConsume goes straight to its confirmation.
        ushort SportCost = mSportManage.GetCosts((byte)m_iMiniGameNum);
        ushort Tokens = mSportManage.GetTokens((byte)m_iMiniGameNum);
        PayChooseMsg.Clear();
        if (SportCost > 0)
        {
            PayChooseMsg.Add("绿钻");
        }

        if (Tokens > 0)
        {
            PayChooseMsg.Add("游乐代币");
            PayChooseMsg.Add("欢乐代币");
        }

        m_bWaitGSReturn = false;

        // Saved here so DoDisappear can switch back after PlayGameBGM has changed the music.
        if (!ReferenceEquals(WL.GameManager.AudioManage, null))
            m_BeforeGameBGM = WL.GameManager.AudioManage.CurrentBGM;
    }

    /// <summary>
    /// Close handler, bound to the close button by name in Link_Base.
    /// </summary>
    public void DoDisappear()
    {
        if (ReferenceEquals(FShowObj, null))
        {
            return;
        }
        // Drops the cached managers so the next opening looks them up again. mSportManage below
        // then fetches a fresh one.
        m_player = null;
        m_SportManage = null;
        m_ThingManage = null;
        // If the window closes mid-spin, the result is shown at once, because Update will no
        // longer finish the reel animation.
        if (isShowRing)
        {
            ShowGetItemMsg();
        }

        isShowRing = false;

        // Tells the sport manager the game is closing and clears its sport kind.
        if (!ReferenceEquals(mSportManage, null))
            mSportManage.SedCloseSport(0);

        mSportManage.Sport_Kind = 0;

        #region ----------------
        if(!ReferenceEquals(CMainForm.Instance, null))
        CMainForm.Instance.PopInfoClose();
        #endregion

        Disappear();

        // Puts back the music that was playing before the machine opened.
        if (!string.IsNullOrEmpty(m_BeforeGameBGM))
            WL.PlayBGM(m_BeforeGameBGM);

        m_BeforeGameBGM = string.Empty;

    }

    /// <summary>
    /// Shows the prize toast with its name and quantity. It shows nothing when the quantity is 0,
    /// the index is past the received prize list, or the prize id there is 0.
    /// </summary>
    private void ShowGetItemMsg()
    {
        if (m_byQuant == 0) return;
        if (m_byItemIdx >= SlotmachItemPT.Count) return;

        ushort itempt = SlotmachItemPT[m_byItemIdx];

        if (itempt == 0) return;

        string SMMsg = "得到 " + m_byQuant.ToString() + " 个 " + DataMgrs.ItemData.GetName(itempt);
        Game.Logic.UIHandle.AC_shortMsgForm.showMsg(SMMsg,2f);
        WL.PlaySEB("wav0152");
    }
     
    public bool GetVisible()
    {
        return Visible;
    }
     
    /// <summary>
    /// Two independent timed parts. The rod animation steps every 100 ms, and during a spin the
    /// reels step every 50 ms while the stop check ends reels one at a time.
    /// </summary>
    private void Update()
    {
        // Each pass shows the next frame. When the index reaches the table length (5), it wraps to
        // 0 and the animation stops without drawing again.
        if (m_bPlayRodEffect && WL.RealTimeNow >= FNextScanTime3)
        {
            FNextScanTime3 = WL.RealTimeNow.AddMilliseconds(100);

            m_byRodPicIndex++;
            if (m_byRodPicIndex >= RodPicIndexs.Length)
            {
                m_byRodPicIndex = 0;
                m_bPlayRodEffect = false;
            }
            else
            {
                g_Func.SetspriteNameAndNoSnap(m_Rod, string.Format(RodPicName, RodPicIndexs[m_byRodPicIndex]));

            }
        }

        // Reel animation for a running spin; isShowRing is set by SlotmachAct.
        if (isShowRing)
        {
            if (WL.RealTimeNow >= FNextScanTime1)
            {
                // Reels still spinning advance one picture and wrap after 16: 15 shows
                // SlotmachRing16, and the next step shows SlotmachRing01.
                FNextScanTime1 = WL.RealTimeNow.AddMilliseconds(C_ChangeStepTick1);

                for (int i = 1; i < m_01List.Length; i++)
                {
                    if (bIsStop[i])
                        continue;
                    if (i >= bIsStop.Length)
                        break;
                    if (i >= RingIndex.Length)
                        break;

                    RingIndex[i]++;

                    if (RingIndex[i] > C_RingPicNum)
                    {
                        RingIndex[i] = 1;
                    }
                    g_Func.SetspriteName(m_01List[i], string.Format(RingPicName, RingIndex[i]));

                }
            }

            // Stop check. Only the lowest-numbered reel still spinning is tested, because of the
            // break, so reels stop in order 1, 2, 3. A reel stops only when its current picture
            // equals the target from the server, so a target outside 1 to 16 keeps it turning.
            for (int i = 1; i < m_01List.Length; i++)
            {
                if (i >= bIsStop.Length)
                    break;
                if (i >= RingIndex.Length)
                    break;
                if (i >= RingPIndex.Length)
                    break;

                // The first reel may stop 3000 ms after the reply, and each later one at least 500
                // ms after the previous stop once its picture comes round.
                if (WL.RealTimeNow >= FNextScanTime2 && !bIsStop[i])
                {
                    if (RingIndex[i] == RingPIndex[i])
                    {
                        bIsStop[i] = true;
                        FNextScanTime2 = WL.RealTimeNow.AddMilliseconds(500);
                    }
                    break;
                }
            }

            // The spin counts as finished only when reels 1 to 3 are all stopped.
            var IsOK = true;
            for (int i = 1; i < bIsStop.Length; i++)
            {
                if (!bIsStop[i])
                {
                    IsOK = false;
                    break;
                }
            }

            // Shows the prize and clears OkBtn, so the next rod click asks for payment again. The
            // stop flags are reset for the next spin.
            if (IsOK)
            {
                ShowGetItemMsg();
                isShowRing = false;
                OkBtn = false;

                for (int i = 1; i < bIsStop.Length; i++)
                {
                    bIsStop[i] = false;
                }
            }
        }
    }

    //創立
    public override void OnCreateDo()//CUI_Open
    {
        if (ReferenceEquals(FShowObj, null))
        {
            return;
        }
        Link_Base();
    }
     
    //連接控制項
    private void Link_Base()
    {
        //按鈕.
        m_Btn_Close_s = g_Func.GetChildComponent<UIButton>(FShowObj, "Btn_Close_s");
        // Both button and rod use NGUI EventDelegate, which finds the handler by method name, so
        // renaming DoDisappear or CheckSlotm breaks these bindings silently.
        if (m_Btn_Close_s != null)
        {
            m_Btn_Close_s.onClick.Clear();
            m_Btn_Close_s.onClick.Add(new EventDelegate(this, "DoDisappear"));
        }

        //桿子
        m_Rod = g_Func.GetChildComponent<UISprite>(FShowObj, "Rod");

        if (m_Rod)
        {
            m_RodEveTrig = g_Func.GetComponent<UIEventTrigger>(m_Rod.gameObject);

            if (m_RodEveTrig)
            {
                m_RodEveTrig.onClick.Clear();
                m_RodEveTrig.onClick.Add(new EventDelegate(this, "CheckSlotm"));
            }
        }

        //圖片.
        string[] tmpNameList = new string[] { "", "Slotmach/Pet1/01", "Slotmach/Pet2/01", "Slotmach/Pet3/01" }; // 用來暫存各個UI的路徑
        //拉霸捲軸
        m_01List = new UISprite[4];
        // Index 0 is left null so reel sprites line up with the 1-based reel arrays.
        for (int i = 1; i < m_01List.Length; i++)
        {
            m_01List[i] = g_Func.GetChildComponent<UISprite>(FShowObj, tmpNameList[i]);
        }

        // 連接獎勵物品清單.
        tmpNameList = new string[] { "", "Background3/01", "Background3/02", "Background3/03", "Background3/04", "Background3/05", "Background3/06", "Background3/07", "Background3/08", "Background3/09", "Background3/10" }; // 用來暫存各個UI的路徑

        // Ten prize icon slots, 1 to 10. Each icon button passes its own index to DoShowItemInfo
        // as the delegate parameter.
        m_IconPicList = new UISprite[11];
        for (int i = 1; i < m_IconPicList.Length; i++)
        {
            m_IconPicList[i] = g_Func.GetChildComponent<UISprite>(FShowObj, tmpNameList[i]);
            if (m_IconPicList[i])
            {
                var trigger = g_Func.GetComponent<UIButton>(m_IconPicList[i].gameObject);
                if (trigger != null)
                {
                    trigger.onClick.Clear();
                    var spmovenn = new EventDelegate(this, "DoShowItemInfo");
                    spmovenn.parameters[0].value = i as object;
                    trigger.onClick.Add(spmovenn);
                }
            }
        }


        // Builds the prize cells after the icons, because each cell is placed at its icon's
        // position.
        Items1 = g_Func.GetChildComponent<Transform>(FShowObj, "Background3/Items");
        CreateRouteItemImage();
        UpdateAllItemImage();
    }
     
    /// <summary>
    /// Creates one item cell per received prize, so RevSlotmachRewardID must have filled
    /// SlotmachItemPT before the form is created.
    /// </summary>
    private void CreateRouteItemImage()//渲染物品
    {
        GameObject OldGameObject = null;
        GameObject AddGameObject = null;
        UIEventTrigger formEveTrig = null;
        // The array is sized from the prize list even when Items1 is missing. The cells then stay
        // null, and UpdateAllItemImage skips them through SetGridContents.
        ItemImages = new CTCY_EquipImage[SlotmachItemPT.Count];

        if (Items1 == null) return;

        // One ItemGrid instance is made and stripped of every trigger handler. Later cells are
        // cloned from the previous cell, so they carry no handlers either.
        OldGameObject = WL.InstanceGameObject("ItemGrid", Items1.gameObject);
        OldGameObject.transform.localScale = Vector3.one;

        formEveTrig = OldGameObject.GetComponent<UIEventTrigger>();
        if (!ReferenceEquals(formEveTrig, null))
        {
            formEveTrig.onClick.Clear();
            formEveTrig.onDeselect.Clear();
            formEveTrig.onDoubleClick.Clear();
            formEveTrig.onDrag.Clear();
            formEveTrig.onDragOut.Clear();
            formEveTrig.onDragOver.Clear();
            formEveTrig.onHoverOut.Clear();
            formEveTrig.onHoverOver.Clear();
            formEveTrig.onPress.Clear();
            formEveTrig.onRelease.Clear();
            formEveTrig.onSelect.Clear();
            formEveTrig.onDragEnd.Clear();
            formEveTrig.onDragStart.Clear();
        }


        for (int i = 1; i < SlotmachItemPT.Count; i++)//物品欄大小
        {
            if (i >= m_IconPicList.Length)
                break;

            // Cells start at index 1, so the prize at list index 0 gets no cell. Cells also stop
            // at index 10, the last icon slot.
            if (i == 1)
            {
                AddGameObject = OldGameObject;
            }
            else
            {
                AddGameObject = NGUITools.AddChild(Items1.gameObject, AddGameObject);
            }

            // Each cell sits at its icon's position, shifted 16 units left and 16 up.
            AddGameObject.transform.localPosition = m_IconPicList[i].transform.localPosition + new Vector3(-16, 16, 0);
            AddGameObject.name = i.ToString();

            CTCY_EquipImage.HandleCreate(ref ItemImages[i], m_EFormType, AddGameObject, i, m_EItemkind, false, false);

            // The cell's own collider is turned off, so clicks reach the icon button under it,
            // which opens DoShowItemInfo.
            if (ItemImages[i].CtrlCollider)
            {
                ItemImages[i].CtrlCollider.enabled = false;
            }
            if (ItemImages[i].Lab_Quant)
                ItemImages[i].Lab_Quant.transform.localPosition = new Vector3(0.4f, -17, 0);

            // All cells share one toggle group, per machine (260, 270, 280). OffCallClosePopInfo
            // closes the item popup when its cell is switched off.
            ItemImages[i].GroupedToggle.Set(false, true);
            ItemImages[i].GroupedToggle.group = m_iForm_GroupNo;
            ItemImages[i].GroupedToggle.onChange.Clear();
            ItemImages[i].AddToggleChangeFunc(this, "OffCallClosePopInfo", true);
        }

    }

    /// <summary>
    /// Refreshes every prize cell with its quantity label hidden.
    /// </summary>
    private void UpdateAllItemImage()
    {
        if (ItemImages == null) return;

        for (int i = 1; i < ItemImages.Length; i++)
        {
            SetGridContents(ItemImages[i],false);
        }
        
    }

    /// <summary>
    /// Redraws a cell's picture at unit scale. The quantity label is blank when the cell has no
    /// item (ID 0) or when bShowQuant is false.
    /// </summary>
    private void SetGridContents(CTCY_EquipImage cItemObj, bool bShowQuant = true)
    {
        if (cItemObj == null)
        {
            return;
        }
        cItemObj.DoCorrectShowItemPic();
        if (cItemObj.ItemPic)
            cItemObj.ItemPic.transform.localScale = Vector3.one;

        if (cItemObj.ID == 0 || !bShowQuant)
        {
            g_Func.SetLabelShow(cItemObj.Lab_Quant, string.Empty);
        }
        else
        {
            //數量.
            g_Func.SetLabelShow(cItemObj.Lab_Quant, cItemObj.number.ToString());
        }
    }


    /// <summary>
    /// Opens the item popup for icon iIdx. It ignores 0 and indexes past the created cells.
    /// </summary>
    private void DoShowItemInfo(int iIdx)
    {
        if (ItemImages == null)
        {
            return;
        }

        if (iIdx <= 0 || iIdx >= ItemImages.Length)
        {
            return;
        }

        // Cells 1 to 5 pass true and cells 6 to 10 pass false as the fourth popup argument.
        if(iIdx <= 5) //控制一列都显示 
            CMainForm.Instance.ShowPopItemInfo(true, ItemImages[iIdx], m_EPopInfoShowkind, true, true);
        else
            CMainForm.Instance.ShowPopItemInfo(true, ItemImages[iIdx], m_EPopInfoShowkind, false, true);
    }

    /// <summary>
    /// Toggle change handler for the prize cells. It acts only when a cell turns off.
    /// </summary>
    private void OffCallClosePopInfo(UIToggle cTog)//關閉popinfo
    {
        if (!cTog.value)
        {
            if (Game.Logic.UIHandle.MainForm != null)
            {
                Game.Logic.UIHandle.MainForm.ClosePopInfoIfToggle(cTog);
            }
        }
    }

    #region //==== 拉霸機取得物品編號
    /// <summary>
    /// Returns the prize id at list position iIdx, or 0 for position 0 or any position past the
    /// list.
    /// </summary>
    public ushort GetPrizeID(int iIdx)
    {
        ushort tmpPT = 0;
        if (iIdx <= 0 || iIdx >= SlotmachItemPT.Count)//物品欄大小
        {
            return tmpPT;
        }
        return SlotmachItemPT[iIdx];
    }
    #endregion

    /// <summary>
    /// 選擇連線方式 1.1 使用月光還是代幣
    /// </summary>
    protected virtual void CheckSlotm()
    {
        // A click is ignored while a request is pending or the reels are still turning.
        if (m_bWaitGSReturn)
            return;

        if (isShowRing)
            return;

        if (ReferenceEquals(mplayer, null)) return;
        if (ReferenceEquals(mThingManage, null)) return;
        

        // Needs at least two free bag slots when the player's isItemDouble flag is set, and one
        // otherwise.
        int iEmptyCountForBag = mThingManage.GetEmptyGridCount();//空的格子
        if (mplayer.isItemDouble)
        {
            if (iEmptyCountForBag < 2)
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("抱歉，你的物品栏已经满了！",2f);
                return;
            }
        }
        else
        {
            if (iEmptyCountForBag <= 0)
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("抱歉，你的物品栏已经满了！",2f);
                return;
            }
        }


        // Two-step flow. Without a confirmed payment the click opens the payment dialog. After a
        // Confirm method sets OkBtn, the next click sends the spin request with Choose and
        // LuckyStarIdx as payload.
        if (!OkBtn)
            HandleConsume();
        else
        {
            m_bWaitGSReturn = true;
            if (m_iMiniGameNum == 8 || m_iMiniGameNum == 19)
            {
                WL.GameManager.FConnect.SedMessage(71, (byte)m_iMiniGameNum, CBaseConnect.ByteToChar(Choose) + CBaseConnect.ByteToChar(LuckyStarIdx));
            }
            else
            {
                WL.GameManager.FConnect.SedMessage(71, (byte)m_iMiniGameNum, CBaseConnect.ByteToChar(Choose) + CBaseConnect.ByteToChar(LuckyStarIdx));
            }

            //播放桿子動畫
            m_byRodPicIndex = 0;
            // The rod animation starts at once, without waiting for the server reply.
            m_bPlayRodEffect = true;
            FNextScanTime3 = WL.RealTimeNow;
        }

        #region ----------------
        if( !ReferenceEquals(CMainForm.Instance, null))
        CMainForm.Instance.PopInfoClose();
        #endregion
    }

    /// <summary>
    /// Picks the payment dialog from the number of options. With 1 (diamonds only) it goes straight
    /// to the diamond confirmation, and with 2 (tokens only) it offers a choice. With 3 it offers a
    /// choice only if the player holds tokens and tokens are allowed, and otherwise goes to the
    /// diamond confirmation. With 0 nothing is shown.
    /// </summary>
    private void HandleConsume()
    {
        #region---------------
        // Total held of both token items. Only the three-option case uses it.
        var iTokenNum = mThingManage.GetAllQuant(34007, true, false) + mThingManage.GetAllQuant(34008, true, false);
        var Msg = "请选择消费方式？";
        if (PayChooseMsg.Count == 1)
        {
            var savePointMsg = string.Format("剩余绿钻:[FFFF00]{0}[FFFFFF]", GetSavePoint());
            ushort SportCost = mSportManage.GetCosts((byte)m_iMiniGameNum);
            Game.Logic.UIHandle.WarningMsgForm.showMsg(this.ConfirmPay, Game.Utility.g_Func.DoNothing(), savePointMsg + "\n" +
                                                                                        string.Format("{0}1次需要[FFFF00]{1}[FFFFFF]绿钻\n请问是否继续？",
                                                                                            m_MiniGameName,
                                                                                            SportCost));
        }
        else if (PayChooseMsg.Count == 2)
        {
            Game.Logic.UIHandle.Se_TalkMsgFormPlus.showMsg(this.DoSelectPayWay, Game.Utility.g_Func.DoNothing(),
                Msg, PayChooseMsg);
        }
        else if (PayChooseMsg.Count == 3)
        {
            if (iTokenNum > 0 && m_bCanUseToken)
            {
                Game.Logic.UIHandle.Se_TalkMsgFormPlus.showMsg(this.DoSelectPayWay, Game.Utility.g_Func.DoNothing(),
                    Msg, PayChooseMsg);
            }
            else
            {
                var savePointMsg = string.Format("剩余绿钻:[FFFF00]{0}[FFFFFF]", GetSavePoint());
                ushort SportCost = mSportManage.GetCosts((byte)m_iMiniGameNum);
                Game.Logic.UIHandle.WarningMsgForm.showMsg(this.ConfirmPay, Game.Utility.g_Func.DoNothing(), savePointMsg + "\n" +
                                                                                            string.Format("{0}1次需要[FFFF00]{1}[FFFFFF]绿钻\n请问是否继续？",
                                                                                                m_MiniGameName,
                                                                                                SportCost));
            }
        }
        #endregion
    }

    /// <summary>
    /// Handles the option picked in the choice dialog. iIdx follows PayChooseMsg order, so index 0
    /// means the first token kind when there are two options and diamonds when there are three.
    /// </summary>
    private void DoSelectPayWay(int iIdx)
    {
        if( iIdx < 0 || iIdx >= PayChooseMsg.Count)
        {
            return;
        }

        if (ReferenceEquals(mplayer, null)) return;
        if (ReferenceEquals(mThingManage, null)) return;
        if (ReferenceEquals(mSportManage, null)) return;


        string Msg = string.Empty;
        int itemGoldTokenNum = mThingManage.GetAllQuant(34007, true, false);
        int itemCoinTokenNum = mThingManage.GetAllQuant(34008, true, false);
        var savePointMsg = string.Format("剩余绿钻:[FFFF00]{0}[FFFFFF]", GetSavePoint());
        ushort SportCost = mSportManage.GetCosts((byte)m_iMiniGameNum);
        ushort Tokens = mSportManage.GetTokens((byte)m_iMiniGameNum);
        // Each case opens a confirmation showing the current balance and the price for one spin.
        // Confirming runs the matching Confirm method, which checks the balance again.
        if (PayChooseMsg.Count == 1)
        {
            switch (iIdx)
            {
                case 0://绿钻.
                    Game.Logic.UIHandle.WarningMsgForm.showMsg(this.ConfirmPay, Game.Utility.g_Func.DoNothing(), savePointMsg + "\n" +
                                                                                        string.Format("{0}1次需要[FFFF00]{1}[FFFFFF]绿钻\n请问是否继续？",
                                                                                            m_MiniGameName,
                                                                                            SportCost));
                    break;
            }
        }
        else if (PayChooseMsg.Count == 2)
        {
            switch (iIdx)
            {
                case 0://游乐券.
                    Msg = "剩馀代币数:[FFFF00]" + itemGoldTokenNum.ToString() + "[FFFFFF]个";
                    Game.Logic.UIHandle.WarningMsgForm.showMsg(this.ConfirmTicket, Game.Utility.g_Func.DoNothing(), Msg + "\n" +
                                                                                                    string.Format("{0}1次需要代币", m_MiniGameName) +
                                                                                                    "[FFFF00]" + Tokens.ToString() +
                                                                                                    "[FFFFFF]个" + "\n请问是否继续？");
                    break;
                case 1://欢乐券.
                    Msg = "剩馀代币数:[FFFF00]" + itemCoinTokenNum.ToString() + "[FFFFFF]个";
                    Game.Logic.UIHandle.WarningMsgForm.showMsg(this.ConfirmCoin, Game.Utility.g_Func.DoNothing(), Msg + "\n" +
                                                                                                  string.Format("{0}1次需要代币", m_MiniGameName) +
                                                                                                  "[FFFF00]" + Tokens.ToString() +
                                                                                                  "[FFFFFF]个" + "\n请问是否继续？");
                    break;
            }
        }
        else if (PayChooseMsg.Count == 3)
        {
            // Three options: 0 green diamonds, 1 item 34007 tokens, 2 item 34008 tokens.
            switch (iIdx)
            {
                case 0://绿钻.
                    Game.Logic.UIHandle.WarningMsgForm.showMsg(this.ConfirmPay, Game.Utility.g_Func.DoNothing(), savePointMsg + "\n" +
                                                                                        string.Format("{0}1次需要[FFFF00]{1}[FFFFFF]绿钻\n请问是否继续？",
                                                                                            m_MiniGameName,
                                                                                            SportCost));
                    break;
                case 1://游乐券.
                    Msg = "剩馀代币数:[FFFF00]" + itemGoldTokenNum.ToString() + "[FFFFFF]个";
                    Game.Logic.UIHandle.WarningMsgForm.showMsg(this.ConfirmTicket, Game.Utility.g_Func.DoNothing(), Msg + "\n" +
                                                                                                    string.Format("{0}1次需要代币", m_MiniGameName) +
                                                                                                    "[FFFF00]" + Tokens.ToString() +
                                                                                                    "[FFFFFF]个" + "\n请问是否继续？");
                    break;
                case 2://欢乐券.
                    Msg = "剩馀代币数:[FFFF00]" + itemCoinTokenNum.ToString() + "[FFFFFF]个";
                    Game.Logic.UIHandle.WarningMsgForm.showMsg(this.ConfirmCoin, Game.Utility.g_Func.DoNothing(), Msg + "\n" +
                                                                                                  string.Format("{0}1次需要代币", m_MiniGameName) +
                                                                                                  "[FFFF00]" + Tokens.ToString() +
                                                                                                  "[FFFFFF]个" + "\n请问是否继续？");
                    break;
            }
        }

    }

    #region------- 消费相关,
    /// <summary>
    /// 绿钻
    /// </summary>
    private void ConfirmPay()
    {
        // Confirms diamond payment only if the save point balance covers this machine's cost.
        // Otherwise it warns and leaves OkBtn false, so the next rod click asks again.
        if (ReferenceEquals(mSportManage, null)) return;
        if (ReferenceEquals(mplayer, null)) return;
        if (ReferenceEquals(mThingManage, null)) return;
        ushort SportCost = WL.GameManager.SportManage.GetCosts((byte)m_iMiniGameNum);
        if (GetSavePoint() < SportCost)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("绿钻不足，请补充！",2f);
            return;
        }
        // Arms the next rod click to send the request with payment kind 1, and switches to the
        // machine's music.
        OkBtn = true;
        Choose = 1;
        PlayGameBGM();
    }

    /// <summary>
    /// 游乐券
    /// </summary>
    private void ConfirmTicket()
    {
        // Same check as ConfirmPay, but against the count of item 34007 and the machine's token
        // price, with payment kind 2.
        if (ReferenceEquals(mSportManage, null)) return;
        if (ReferenceEquals(mThingManage, null)) return;
        ushort Tokens = WL.GameManager.SportManage.GetTokens((byte)m_iMiniGameNum);
        int itemGoldTokenNum = mThingManage.GetAllQuant(34007, true, false);
        if (itemGoldTokenNum < Tokens)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("代币数不足喔",2f);
            return;
        }
        OkBtn = true;
        Choose = 2;
        PlayGameBGM();
    }

    /// <summary>
    /// 欢乐券
    /// </summary>
    private void ConfirmCoin()
    {

        if (ReferenceEquals(mSportManage, null)) return;
        if (ReferenceEquals(mThingManage, null)) return;

        ushort Tokens = WL.GameManager.SportManage.GetTokens((byte)m_iMiniGameNum);
        int itemCoinTokenNum = mThingManage.GetAllQuant(34008, true, false);
        if (itemCoinTokenNum < Tokens)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("代币数不足喔",2f);
            return;
        }

        // Payment kind 3 for item 34008 tokens.
        OkBtn = true;
        Choose = 3;
        PlayGameBGM();
    }
    #endregion

    /// <summary>
    /// Starts the machine music only if it is not already playing, so a repeat spin does not
    /// restart it.
    /// </summary>
    private void PlayGameBGM()
    {
        if (WL.GameManager.AudioManage.CurrentBGM != BGMName)
            WL.PlayBGM(BGMName);
    }


    #region ==== 訊息偵測 ==================

    /// <summary>
    /// Green diamond balance. Returns 0 when the game or shopping manager is missing, so every cost
    /// above 0 then fails the ConfirmPay check.
    /// </summary>
    private uint GetSavePoint()
    {
        uint sp = 0;
        if (WL.GameManager == null || WL.GameManager.ShoppingManager == null)
        {
            return sp;//兌換可用點數
        }
        return WL.GameManager.ShoppingManager.SavePoint;//兌換可用點數
    }

    /// <summary>
    /// 兌換
    /// </summary>
    /// <param name="strPacket">數據資訊</param>
    /// <param name="byKind2">1返回結果2訊息提示</param>
    /// <param name="iPos">讀取位置</param>
    public void SlotmachAct(string strPacket, byte byKind2, ref int iPos)
    {
        // Any reply ends the pending wait, including the kind 2 failure, so the player can click
        // again.
        m_bWaitGSReturn = false;

        switch (byKind2)
        {
            case 1:
                //幾號物品
                m_byItemIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

                // The reads must stay in packet order: prize index, stop pictures for reels 1 to
                // 3, then quantity. Each read moves iPos forward.
                RingPIndex[1] = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                RingPIndex[2] = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                RingPIndex[3] = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);


                m_byQuant = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

                WL.PlaySEB("wav9916");
                WL.PlaySEB("wav9915");
                // Starts the reel animation now. The first reel may stop only after
                // C_RingStopTimes (3000 ms).
                isShowRing = true;
                FNextScanTime1 = WL.RealTimeNow;
                FNextScanTime2 = WL.RealTimeNow.AddMilliseconds(C_RingStopTimes);
                break;
            // Server refusal for too few diamonds. OkBtn stays true, so the next click sends the
            // request again.
            case 2:
                 
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("绿钻不足，请补充！",2f);
                break;
        }
    }

    /// <summary>
    /// Replaces the prize list with the ids in the packet: a count byte, then that many ushort ids.
    /// A count of 0 leaves the list empty.
    /// </summary>
    public void RevSlotmachRewardID(string strPacket, ref int iPos)
    {
        ushort tmpPT = 0;
        SlotmachItemPT.Clear(); //清除

        byte Count = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

        for (int i = 1; i <= Count; i++)
        {
            tmpPT = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
            SlotmachItemPT.Add(tmpPT);
        }
    }

    #endregion
}


/// <summary>
/// 药水拉霸机
/// </summary>
public class CUI_SlotmachForm2 : CUI_SlotmachForm1
{

    public override string MyObjName
    {
        get
        {
            return "Form_Slotmach2";
        }
    }

    /// <summary>
    /// Sets this machine's values before base.OnCreateDo, because the base setup and cell creation
    /// read the group number and form kinds right away.
    /// </summary>
    public override void OnCreateDo()//CUI_Open
    {
        if (ReferenceEquals(FShowObj, null))
        {
            return;
        }

        m_bCanUseToken = true;
        m_iMiniGameNum = 10;  // 2號拉霸機
        m_iForm_GroupNo = 270;   // toggle群組用.
        m_MiniGameName = "药水拉霸机"; // 拉霸機名稱.
        m_EFormType = E_FormType.Slotmach2;    // 拉霸機物品資訊的表單類別名稱.
        m_EItemkind = E_Itemkind.Slotmach2;    // 呼叫拉霸機物品資訊的名稱.
        m_EPopInfoShowkind = E_PopInfoShowkind.Slotmach2;// PopInfoForm 的控制用途方式.

        // Runs the shared control binding and prize cell creation with the values set above.
        base.OnCreateDo();
    }
}

/// <summary>
/// 爆击彩钻机
/// </summary>
public class CUI_SlotmachForm3 : CUI_SlotmachForm1
{

    public override string MyObjName
    {
        get
        {
            return "Form_Slotmach3";
        }
    }

    /// <summary>
    /// Same setup pattern as CUI_SlotmachForm2, with machine number 19, toggle group 280 and the
    /// Slotmach3 kinds.
    /// </summary>
    public override void OnCreateDo()//CUI_Open
    {
        if (ReferenceEquals(FShowObj, null))
        {
            return;
        }

        m_bCanUseToken = true;
        m_iMiniGameNum = 19;  // 3號拉霸機.
        m_iForm_GroupNo = 280;   // toggle群組用.
        m_MiniGameName = "爆击彩钻机"; // 拉霸機名稱.
        m_EFormType = E_FormType.Slotmach3;    // 拉霸機物品資訊的表單類別名稱.
        m_EItemkind = E_Itemkind.Slotmach3;    // 呼叫拉霸機物品資訊的名稱.
        m_EPopInfoShowkind = E_PopInfoShowkind.Slotmach3;// PopInfoForm 的控制用途方式.

        base.OnCreateDo();
    }

}
