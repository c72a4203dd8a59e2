/*
 * Runs a three-row picture-roll mini game with a paid start, a server-driven result and a reward
 * table. A first press of the play button opens a payment choice (green diamonds or one of two
 * token kinds); the confirm callbacks set isStart and Choose. A second press sends the start
 * request with Choose. The server answers through RevChangeItem or RevMissChangeItem, which store
 * the won item slot, the three target picture numbers and the quantity, then arm the roll. Update
 * then scrolls the top, middle and bottom rows, starting 300 ms apart, and stops them in order
 * once 5 seconds have passed and each row reaches its target. The last row to stop shows the prize
 * message. RevMarioGameThirdRewardID fills the prize ID list that backs the reward grid and that
 * message.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Game.Type;
using Game.Connect;
using Game.Logic;
using Game.Data;


public class CUI_PuzzleGameForm : CBaseForm
{
    const string BGMName = "BGM0019";           // 背景音樂-迷路

    // 圖片數量
    private const byte C_PicNum = 8;
    // 換圖的時間，判定是否顯示亂數換圖
    private const float C_ChangeStepTick1 = 300;  // 顯示2個換圖的時間（1 tick = 1/1000 second）
    private const float C_ChangeStepTick2 = 5000; // 換最後一個圖的時間（5秒）
    /// <summary>
    /// Pixels each sprite moves right per Update frame while a row rolls, so the roll speed follows
    /// the frame rate.
    /// </summary>
    private const byte C_PicMoveX = 20;           // 每次換圖前進格數
    private const byte C_RollNum = 3;
    /// <summary>
    /// Sprite name prefixes indexed by row number 1 to 3; index 0 is a placeholder so row numbers
    /// can be used directly.
    /// </summary>
    private readonly string[] C_Pics = { string.Empty, "top_", "mid_", "buttom_" };

    // 代幣物品編號
    private const int C_TicketItemID = 34007;     // 遊樂代幣
    private const int C_CoinItemID = 34008;       // 歡樂代幣

    /// <summary>
    /// Cast to byte whenever it is passed to the sport manager or the connection.
    /// </summary>
    private int m_iMiniGameNum = 14;               // 遊戲編號
    private string m_MiniGameName = "拼拼乐";  // 遊戲名稱

    private UIButton m_Btn_CloseForm;
    private UIButton m_Btn_reward;
    private UIButton m_Btn_play;
    private UILabel m_Label_Players;
    private UILabel m_Label_Cost;
    
    private Transform m_RewardForm;
    private UIButton m_Btn_CloseForm1;
    private UILabel[] m_Label_ItemNameList;
    private UIButton[] m_Item_boxList;
    private Transform Items1;
    private CTCY_EquipImage[] ItemImages;

    /// <summary>
    /// Set while a start request is waiting for the server; DoStart ignores presses until
    /// RevSubPoint or a roll result clears it.
    /// </summary>
    private bool m_bWaitGSReturn = false;

    // 閃爍圖片列表    
    private List<UISprite> m_TopPics = new List<UISprite>();
    private List<UISprite> m_MidPics = new List<UISprite>();
    private List<UISprite> m_BottomPics = new List<UISprite>();

    private bool isStart = false;
    /// <summary>
    /// Payment way picked by the confirm callbacks: 1 green diamonds, 2 ticket tokens, 3 coin
    /// tokens; sent to the server on the second play press.
    /// </summary>
    private byte Choose = 0;
    /// <summary>
    /// Right-hand limit for a row: once its rightmost sprite reaches this x, ShowRoll wraps that
    /// sprite to the left end of the row.
    /// </summary>
    private float m_fMoveOutX = 0f;

    // 乱数
    private int[] RollIdx = new int[4] { 0, 1, 1, 1 };

    /// <summary>
    /// Turns true 5 seconds after the roll starts; from then on ShowRoll tries to stop rows on
    /// their targets.
    /// </summary>
    private bool m_bRollTimeOver = false;
    // Time
    private DateTime FNextScanTime1 = WL.RealTimeNow;
    /// <summary>
    /// FNextScanTime1 paces the staggered start of rows 2 and 3; FNextScanTime2 marks the end of
    /// the free-roll time.
    /// </summary>
    private DateTime FNextScanTime2 = WL.RealTimeNow;

    // 是否停止播放閃爍圖片
    private bool[] m_bStop = new bool[4];
    /// <summary>
    /// Per row, the picture number last given to a wrapped sprite; it counts down cyclically 8, 7,
    /// ..., 1, 8 and is not reset between rounds.
    /// </summary>
    private byte[] m_byLastPicIndex = new byte[4] { 0, C_PicNum, C_PicNum, C_PicNum };
    /// <summary>
    /// Quantity and prize slot from the last result packet; ShowGetItemMsg uses them, and a
    /// quantity of 0 suppresses the message.
    /// </summary>
    private byte m_byQuant = 0;
    private byte m_byItemIdx = 0;                  // 玩家得到第N个物品

    // 原始X座標
    private float[] fPicX = new float[4];
    /// <summary>
    /// True while the roll animation runs; set by InitOnStart and cleared when all three rows have
    /// stopped or the form closes.
    /// </summary>
    private bool isShowRoll = false;
    /// <summary>
    /// How many extra rows are rolling besides the top row, from 0 to 2; rises by one every 300 ms.
    /// </summary>
    private int iShowIdx = 0;

    private string m_BeforeGameBGM = string.Empty;     // 記錄變更前的背景音樂
    // 消費提示訊息
    private List<string> PayChooseMsg = new List<string>();

    // 物品清單類變數
    private List<UInt16> MarioThirdItem = new List<UInt16>();

    private Cplayer m_player = null;
    /// <summary>
    /// Cached on the first read that finds a player; later reads reuse the same reference.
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

    private CSportManage m_SportManage = null;
    /// <summary>
    /// Filled lazily only when the game manager exists, so callers still check the result for null.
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

    private CThingManage m_ThingManage = null;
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

    public CUI_PuzzleGameForm()
    {
    }

    public override string MyObjName
    {
        get { return "Form_PuzzleGame"; }
    }

    /// <summary>
    /// Drives the roll each frame. Row 1 always rolls, row 2 joins once iShowIdx is 1, and row 3
    /// joins once it is 2. For example, rows start at about 0, 300 and 600 ms, and stopping is
    /// allowed from 5000 ms.
    /// </summary>
    void Update()
    {
        if (isShowRoll)
        {
            // The roll sound call is made on every frame while the roll is shown.
            WL.PlaySEB("wav9912");
            if (iShowIdx < 2 && WL.RealTimeNow >= FNextScanTime1)
            {
                FNextScanTime1 = WL.RealTimeNow.AddMilliseconds(C_ChangeStepTick1);
                iShowIdx += 1;
            }

            // Latches once; the flag is only cleared again by InitOnStart.
            if (!m_bRollTimeOver && WL.RealTimeNow >= FNextScanTime2)
            {
                m_bRollTimeOver = true;
            }
            // ShowRoll returns immediately for a row that has already stopped, so calling it every
            // frame is harmless.
            ShowRoll(1);
            if (iShowIdx >= 1) ShowRoll(2);
            if (iShowIdx >= 2) ShowRoll(3);

        }
    }

    /// <summary>
    /// Advances one row by one frame. The three sprites of the row sit left to right in list order.
    /// When the rightmost sprite passes m_fMoveOutX, it moves to the front of the list, gets the
    /// next lower picture number and is placed just left of the former first sprite. Then all
    /// sprites shift right. After time-out, the row stops when the picture number at list index 1
    /// matches its target and every row above has stopped.
    /// </summary>
    private void ShowRoll(byte byPicIndex)
    {
        if (m_bStop[byPicIndex]) return; // 停在定位置了

        int iSpriteIdx = 0;
        int iLastIdx = 0;
        List<UISprite> tmpList = null;
        string strPicBaseName = string.Empty;

        if (byPicIndex == (byte)1)
        {
            tmpList = m_TopPics;
        }
        else if (byPicIndex == (byte)2)
        {
            tmpList = m_MidPics;
        }
        else if (byPicIndex == (byte)3)
        {
            tmpList = m_BottomPics;
        }
        else
        {
            return;
        }

        // Wrapping needs at least two sprites, because the wrapped sprite is positioned against
        // tmpList[1].
        if (tmpList.Count <= 1) return;

        strPicBaseName = C_Pics[byPicIndex];
        iSpriteIdx = tmpList.Count - 1;
        iLastIdx = 0;
        UISprite spLast = null;
        UISprite spFirst = null;

        spLast = tmpList[iSpriteIdx];
        if (spLast != null)
        {
            // Only the rightmost sprite is tested; at most one sprite wraps per frame.
            if (spLast.transform.localPosition.x >= m_fMoveOutX)
            {
                tmpList.RemoveAt(iSpriteIdx);
                tmpList.Insert(0, spLast);

                // After the move to the front, index 1 holds the sprite that was leftmost before,
                // which is the reference for placing the wrapped one.
                spFirst = tmpList[1]; // 取出第1張圖給後面使用

                // Cyclic countdown, for example 2 becomes 1, and 1 becomes 8 (C_PicNum).
                if (m_byLastPicIndex[byPicIndex] > 1)
                {
                    m_byLastPicIndex[byPicIndex] -= 1;
                }
                else
                {
                    m_byLastPicIndex[byPicIndex] = C_PicNum;
                }

                Game.Utility.g_Func.SetspriteNameAndNoSnap(spLast, strPicBaseName + m_byLastPicIndex[byPicIndex].ToString());
                UIWidget ss = spLast.GetComponent<UISprite>();
                if (ss != null)
                {
                    // Placed one sprite width to the left of the former first sprite, keeping the
                    // row gapless before the shift below.
                    spLast.transform.localPosition = new Vector3(spFirst.transform.localPosition.x - ss.width, spFirst.transform.localPosition.y, spFirst.transform.localPosition.z);
                }
            }
        }

        // Moves the whole row, including the just-wrapped sprite, by C_PicMoveX this frame.
        for (iSpriteIdx = 0; iSpriteIdx < tmpList.Count; iSpriteIdx++)
        {
            tmpList[iSpriteIdx].transform.localPosition += new Vector3(C_PicMoveX, 0, 0);
        }

        // Rows stop strictly top to bottom: a row returns here while any row with a lower number
        // is still rolling.
        if (m_bRollTimeOver)
        {  // 換回原有順序            
            float CurPos = tmpList[1].transform.localPosition.x;
            // 前面的沒停下來前就不能停
            for (int i = byPicIndex - 1; i >= 1; i--)
            {
                if (!m_bStop[i])
                {
                    return;
                }
            }

            // Matches when the target equals the picture number one above the leftmost sprite,
            // wrapping 8 to 1. That is the number the sprite at index 1 received on its own wrap.
            // Example: the leftmost is now 5 and the target is 6. Or the leftmost is 8 and the
            // target is 1.
            if ((m_byLastPicIndex[byPicIndex] == C_PicNum && RollIdx[byPicIndex] == 1) ||
                (RollIdx[byPicIndex] == m_byLastPicIndex[byPicIndex] + 1))
            {
                m_bStop[byPicIndex] = true;
                for (iSpriteIdx = 0; iSpriteIdx < tmpList.Count; iSpriteIdx++)
                {
                    // Snaps the row to the resting x positions recorded from the top row's
                    // sprites, so index 1 lands at the second slot. The same positions are used
                    // for all three rows.
                    tmpList[iSpriteIdx].transform.localPosition = new Vector3(fPicX[iSpriteIdx + 1], tmpList[iSpriteIdx].transform.localPosition.y, tmpList[iSpriteIdx].transform.localPosition.z);
                }
            }
            bool tb = true;// 停下來了
            // Checks rows 1 to 3; slot 0 of m_bStop is never used.
            for (int i = 1; i < m_bStop.Length; i++)
            {
                if (!m_bStop[i])
                {
                    tb = false;
                    break;
                }
            }

            // Runs in the call that stops the last row: it ends the roll, announces the prize and
            // refreshes the green diamond balance.
            if (tb)
            {
                isShowRoll = false;
                ShowGetItemMsg();
                Game.Utility.g_Func.SetLabelShow(m_Label_Players, GetSavePoint().ToString());
            }
        }
    }

    /// <summary>
    /// Puts a row back at its resting positions without animation, renaming the sprite at list
    /// index i from RollIdx[i + 1]. DoDisappear calls it for all three rows.
    /// </summary>
    private void RollOver(byte byPicIndex)
    {
        List<UISprite> tmpList = null;
        if (byPicIndex == (byte)1)
        {
            tmpList = m_TopPics;
        }
        else if (byPicIndex == (byte)2)
        {
            tmpList = m_MidPics;
        }
        else if (byPicIndex == (byte)3)
        {
            tmpList = m_BottomPics;
        }
        else
        {
            return;
        }

        if (tmpList.Count <= 1) return;

        string strPicBaseName = C_Pics[byPicIndex];
        int iIdx = RollIdx[byPicIndex] - 1;

        if (iIdx <= 0)
        {
            iIdx = C_PicNum;
        }

        for (int i = 0; i < tmpList.Count; i++)
        {
            iIdx += i;
            if (iIdx > C_PicNum)
            {
                iIdx = 1;
            }
            // The picture number comes from RollIdx[i + 1]; the locally computed iIdx is not used
            // for the name.
            Game.Utility.g_Func.SetspriteNameAndNoSnap(tmpList[i], strPicBaseName + RollIdx[i + 1].ToString());
            tmpList[i].transform.localPosition = new Vector3(fPicX[i + 1], tmpList[i].transform.localPosition.y, tmpList[i].transform.localPosition.z);
        }
    }

    /// <summary>
    /// Only a change to visible triggers a reset; hiding is handled by DoDisappear.
    /// </summary>
    public override void OnShowStateChange()
    {
        if (FShowObj == null)
            return;
        if (Visible)
        {
            OnAppearDo();
        }
    }

    // 介面一瞬間出現
    private void OnAppearDo()
    {
        // Resets per-visit state: hides the reward panel, shows the cost and balance, clears the
        // start and wait flags, and rebuilds the payment options from the current costs.
        CloseRewardForm();

        // 遊戲花費的元素
        UInt16 c1 = mSportManage.GetCosts((byte)m_iMiniGameNum);
        // 消費的代幣數
        UInt16 c2 = mSportManage.GetTokens((byte)m_iMiniGameNum);

        Game.Utility.g_Func.SetLabelShow(m_Label_Cost, c1.ToString());
        Game.Utility.g_Func.SetLabelShow(m_Label_Players, GetSavePoint().ToString());

        isShowRoll = false;
        m_byItemIdx = 0;
        m_byQuant = 0;
        Choose = 0;
        isStart = false;
        m_bWaitGSReturn = false;

        PayChooseMsg.Clear();
        // The list order fixes the option index that DoSelectPayWay receives: green diamonds first
        // when present, then ticket, then coin. With both costs zero, the list stays empty and
        // HandleConsume shows nothing.
        if (c1 > 0) PayChooseMsg.Add("绿钻"); // 支付綠鑽
        if (c2 > 0)
        {
            PayChooseMsg.Add("游乐代币"); // 支付遊樂代幣
            PayChooseMsg.Add("欢乐代币"); // 支付歡樂代幣
        }

        // Remembered so DoDisappear can restore the music that was playing before PlayGameBGM
        // switched it.
        if (WL.GameManager.AudioManage != null)
        {
            m_BeforeGameBGM = WL.GameManager.AudioManage.CurrentBGM; // 記錄原本正在播放的背景音樂
        }        
    }

    /// <summary>
    /// Close-button handler. It tells the server the sport closed, and it shows the prize message
    /// now if a roll was cut short. It then resets the rows, hides the form and restores the
    /// earlier background music.
    /// </summary>
    public void DoDisappear()
    {
        if (FShowObj == null)
            return;

        if (mSportManage != null)
        {
            mSportManage.SedCloseSport((byte)ESport_StatusType.SSTAT_CLOSE); // 送離開運動訊號
        }

        // Reached even when mSportManage is null, since only the send above is guarded.
        mSportManage.Sport_Kind = 0;

        if (CMainForm.Instance != null) CMainForm.Instance.PopInfoClose();
        // Called before isShowRoll is cleared, so an interrupted roll still reports the prize.
        if (isShowRoll) ShowGetItemMsg();
        isShowRoll = false;

        RollOver(1);
        RollOver(2);
        RollOver(3);

        Disappear();

        // 開啟原本的原本播放的背景音樂
        if (!String.IsNullOrEmpty(m_BeforeGameBGM))
        {
            WL.PlayBGM(m_BeforeGameBGM);
        }
        m_BeforeGameBGM = string.Empty;
    }

    public bool GetVisible()
    {
        return Visible;
    }

    public override void OnCreateDo()
    {
        if (FShowObj == null)
            return;
        // Main controls are linked before the reward panel, whose item boxes and grid rely on
        // FShowObj being set.
        Link_Link_Main();
        Link_Link_RewardForm();
    }

    // 主介面物件連結
    private void Link_Link_Main()
    {
        m_RewardForm = Game.Utility.g_Func.GetChildComponent<Transform>(FShowObj, "Form_GameReward");
        CloseRewardForm(); // 別忘了放在連結無誤時下

        m_Btn_CloseForm = Game.Utility.g_Func.GetChildComponent<UIButton>(FShowObj, "Btn_CloseForm");
        if (m_Btn_CloseForm != null)
        {
            m_Btn_CloseForm.onClick.Clear();
            m_Btn_CloseForm.onClick.Add(new EventDelegate(this, "DoDisappear"));
        }

        m_Btn_reward = Game.Utility.g_Func.GetChildComponent<UIButton>(FShowObj, "Btn_reward");
        if (m_Btn_reward != null)
        {
            m_Btn_reward.onClick.Clear();
            m_Btn_reward.onClick.Add(new EventDelegate(this, "OpenRewardForm"));
        }

        m_Btn_play = Game.Utility.g_Func.GetChildComponent<UIButton>(FShowObj, "Btn_play");
        if (m_Btn_play != null)
        {
            m_Btn_play.onClick.Clear();
            m_Btn_play.onClick.Add(new EventDelegate(this, "DoStart"));
        }

        m_Label_Players = Game.Utility.g_Func.GetChildComponent<UILabel>(FShowObj, "bg_Panel/Label_Players");
        Game.Utility.g_Func.SetLabelShow(m_Label_Players, string.Empty);

        m_Label_Cost = Game.Utility.g_Func.GetChildComponent<UILabel>(FShowObj, "bg_Panel/Label_Cost");
        Game.Utility.g_Func.SetLabelShow(m_Label_Cost, string.Empty);

        // 閃爍圖片集中設定
        m_TopPics.Clear();
        // Index 0 is a placeholder so loop index i matches fPicX[i] and the Sprite_i names.
        string[] pics = { string.Empty, "Panel/Panel_top/Sprite_1", "Panel/Panel_top/Sprite_2", "Panel/Panel_top/Sprite_3" };
        for (int i = 1; i < pics.Length; i++)
        {
            UISprite sp = Game.Utility.g_Func.GetChildComponent<UISprite>(FShowObj, pics[i]);
            m_TopPics.Add(sp);
            if (sp != null)
            {
                fPicX[i] = sp.transform.localPosition.x;
            }

            // For the last top sprite (Sprite_3), the move-out limit is its x plus half its width,
            // using integer division. Example: x 150 and width 100 give 200.
            if (i == pics.GetUpperBound(0))
            {
                UIWidget ss = sp.GetComponent<UIWidget>();
                m_fMoveOutX = fPicX[i];
                if (ss != null)
                {
                    m_fMoveOutX += ss.width / 2;
                }
            }
        }

        m_MidPics.Clear();
        // Middle and bottom rows record no x positions; they reuse the top row's fPicX values when
        // they stop.
        pics = new string[] { string.Empty, "Panel/Panel_mid/Sprite_1", "Panel/Panel_mid/Sprite_2", "Panel/Panel_mid/Sprite_3" };
        for (int i = 1; i < pics.Length; i++)
        {
            UISprite sp = Game.Utility.g_Func.GetChildComponent<UISprite>(FShowObj, pics[i]);
            m_MidPics.Add(sp);
        }

        m_BottomPics.Clear();
        pics = new string[] { string.Empty, "Panel/Panel_bottom/Sprite_1", "Panel/Panel_bottom/Sprite_2", "Panel/Panel_bottom/Sprite_3" };
        for (int i = 1; i < pics.Length; i++)
        {
            UISprite sp = Game.Utility.g_Func.GetChildComponent<UISprite>(FShowObj, pics[i]);
            m_BottomPics.Add(sp);
        }
    }



    // 獎品類介面物件連結
    private void Link_Link_RewardForm()
    {
        Items1 = Game.Utility.g_Func.GetChildComponent<Transform>(FShowObj, "Form_GameReward/RewardParent/Items");

        m_Btn_CloseForm1 = Game.Utility.g_Func.GetChildComponent<UIButton>(FShowObj, "Form_GameReward/Btn_CloseForm");
        if (m_Btn_CloseForm1 != null)
        {
            m_Btn_CloseForm1.onClick.Clear();
            m_Btn_CloseForm1.onClick.Add(new EventDelegate(this, "CloseRewardForm"));
        }

        string[] strLinkArr = null;

        // Index 0 is empty so slots 1 to 10 line up with Item_case1 to Item_case10 and with the
        // item image indices.
        strLinkArr = new string[]{
            string.Empty,
	        "Form_GameReward/RewardParent/Item_case1/Label_ItemName",
	        "Form_GameReward/RewardParent/Item_case2/Label_ItemName",
	        "Form_GameReward/RewardParent/Item_case3/Label_ItemName",
	        "Form_GameReward/RewardParent/Item_case4/Label_ItemName",
	        "Form_GameReward/RewardParent/Item_case5/Label_ItemName",
            "Form_GameReward/RewardParent/Item_case6/Label_ItemName",
	        "Form_GameReward/RewardParent/Item_case7/Label_ItemName",
	        "Form_GameReward/RewardParent/Item_case8/Label_ItemName",
	        "Form_GameReward/RewardParent/Item_case9/Label_ItemName",
	        "Form_GameReward/RewardParent/Item_case10/Label_ItemName" 
        };

        m_Label_ItemNameList = new UILabel[strLinkArr.Length];
        for (int i = 1; i < m_Label_ItemNameList.Length; i++)
        {
            m_Label_ItemNameList[i] = Game.Utility.g_Func.GetChildComponent<UILabel>(FShowObj, strLinkArr[i]);
        }

        strLinkArr = new string[]
        {
            string.Empty,
	        "Form_GameReward/RewardParent/Item_case1/Item_box",
	        "Form_GameReward/RewardParent/Item_case2/Item_box",
	        "Form_GameReward/RewardParent/Item_case3/Item_box",
	        "Form_GameReward/RewardParent/Item_case4/Item_box",
	        "Form_GameReward/RewardParent/Item_case5/Item_box",
            "Form_GameReward/RewardParent/Item_case6/Item_box",
	        "Form_GameReward/RewardParent/Item_case7/Item_box",
	        "Form_GameReward/RewardParent/Item_case8/Item_box",
	        "Form_GameReward/RewardParent/Item_case9/Item_box",
	        "Form_GameReward/RewardParent/Item_case10/Item_box" 
        };

        m_Item_boxList = new UIButton[strLinkArr.Length];
        for (int i = 1; i < m_Item_boxList.Length; i++)
        {
            m_Item_boxList[i] = Game.Utility.g_Func.GetChildComponent<UIButton>(FShowObj, strLinkArr[i]);
            if(m_Item_boxList[i] != null)
            {
                m_Item_boxList[i].onClick.Clear();
                EventDelegate eventDel = new EventDelegate(this, "DoShowItemInfo");
                // Binds the slot number to the click, so DoShowItemInfo receives i for this box.
                eventDel.parameters[0].value = i;
                m_Item_boxList[i].onClick.Add(eventDel);

            }
        }
        // The grid is built from MarioThirdItem as it stands at link time.
        CreateItemImage();
        UpdateAllItemImage();
    }

    // create物件
    private void CreateItemImage()
    {
        GameObject ItemGridObj = null;
        GameObject _GridObj = null;
        UIEventTrigger _GridTrigger = null;

        // Sized by the prize list count before the null check, so ItemImages is non-null even if
        // Items1 is missing; slots start at 1.
        ItemImages = new CTCY_EquipImage[MarioThirdItem.Count];  // 設定物品的空間
        if (Items1 == null) return;

        // The first grid cell comes from the ItemGrid prefab with all its event lists cleared;
        // each later cell is cloned from the previous one.
        ItemGridObj = WL.InstanceGameObject("ItemGrid", Items1.gameObject);
        ItemGridObj.transform.localScale = Vector3.one;
        _GridTrigger = ItemGridObj.GetComponent<UIEventTrigger>();
        if (_GridTrigger != null)
        {
            _GridTrigger.onClick.Clear();
            _GridTrigger.onDeselect.Clear();
            _GridTrigger.onDoubleClick.Clear();
            _GridTrigger.onDrag.Clear();
            _GridTrigger.onDragOut.Clear();
            _GridTrigger.onDragOver.Clear();
            _GridTrigger.onHoverOut.Clear();
            _GridTrigger.onHoverOver.Clear();
            _GridTrigger.onPress.Clear();
            _GridTrigger.onRelease.Clear();
            _GridTrigger.onSelect.Clear();
            _GridTrigger.onDragEnd.Clear();
            _GridTrigger.onDragStart.Clear();
        }

        for (int i = 1; i < MarioThirdItem.Count; i++)
        {
            if (i == 1)
            {
                _GridObj = ItemGridObj;
            }
            else
            {
                // AddChild copies the previous cell, including its cleared triggers, under Items1.
                _GridObj = NGUITools.AddChild(Items1.gameObject, _GridObj);
            }
            // Each cell is moved under the matching item box's parent and offset (-24, 25) from
            // the box. This uses m_Item_boxList[i], which has slots 1 to 10.
            _GridObj.transform.parent = m_Item_boxList[i].transform.parent;
            _GridObj.transform.localPosition = m_Item_boxList[i].transform.localPosition + new Vector3(-24.0f, 25.0f, 0);
            _GridObj.name = i.ToString();

            // Creates or fills the item image for slot i; its collider is then disabled, so clicks
            // go to the item box button instead.
            CTCY_EquipImage.HandleCreate(ref ItemImages[i], E_FormType.PuzzleGameForm, _GridObj, i, E_Itemkind.PuzzleGame, false, false);
            if (ItemImages[i].CtrlCollider)
                ItemImages[i].CtrlCollider.enabled = false;

            if (ItemImages[i].Lab_Quant)
                ItemImages[i].Lab_Quant.transform.localPosition = new Vector3(0.4f, -17, 0f);

            UIWidget _uiWidth = m_Item_boxList[i].GetComponent<UIWidget>();
            if (_uiWidth != null)
            {
                ItemImages[i].ItemPic.depth = _uiWidth.depth + 1;
            }

            ItemImages[i].GroupedToggle.Set(false);
            ItemImages[i].GroupedToggle.group = (int)E_ToggleGroupKind.RewardForm;
            // 為了減少 ItemCase_tog-Open 透過 inspector 面板傳參數設定，因此在此直接設定 Onchange的函數
            ItemImages[i].GroupedToggle.onChange.Clear();
            ItemImages[i].AddToggleChangeFunc(this, "OffCallClosePopInfo", true);
        }
    }

    /// <summary>
    /// Toggle callback for the grid images: when a toggle turns off, asks the main form to close
    /// the item popup tied to it.
    /// </summary>
    private void OffCallClosePopInfo(UIToggle cTog)
    {
        if (!cTog.value && UIHandle.MainForm != null)
        {
            UIHandle.MainForm.ClosePopInfoIfToggle(cTog);
        }
    }

    // 獎品譜製
    private void UpdateAllItemImage()
    {
        if (ItemImages == null) return;

        // Fills slots from 1 with quantities hidden, and sets each name label from the item data
        // by the slot's item ID.
        for (int i = 1; i < ItemImages.Length; i++)
        {
            SetGridContents(ItemImages[i], false);
            Game.Utility.g_Func.SetLabelShow(m_Label_ItemNameList[i], DataMgrs.ItemData.GetName(ItemImages[i].ID));
        }
    }
    // 獎品譜製
    private void SetGridContents(CTCY_EquipImage cItemObj, bool bShowQuant = true)
    {
        if (cItemObj == null) return;

        cItemObj.DoCorrectShowItemPic();

        // An empty slot (ID 0) or a caller that asks for no quantity gets a blank label instead of
        // the number.
        if (cItemObj.ID == 0 || !bShowQuant)
        {
            Game.Utility.g_Func.SetLabelShow(cItemObj.Lab_Quant, string.Empty);
        }
        else
        {
            Game.Utility.g_Func.SetLabelShow(cItemObj.Lab_Quant, cItemObj.number.ToString());
        }
    }

    // 開啟獎品表
    private void OpenRewardForm()
    {
        Game.Utility.g_Func.SetGOActive(m_RewardForm, true);
    }

    // 開始遊戲
    void DoStart()
    {
        // Ignored while a request is pending or a roll is running, so one payment cannot start two
        // rolls.
        if (m_bWaitGSReturn) return;

        if (isShowRoll) return;

        if (mplayer == null)
        {
            return;
        }

        if (mThingManage == null) return;

        int iEmptyGridCnt = mThingManage.GetEmptyGridCount();
        // A player with isItemDouble needs two free inventory slots; everyone else needs at least
        // one.
        if (mplayer.isItemDouble && iEmptyGridCnt < 2)
        {
            UIHandle.AC_shortMsgForm.showMsg("抱歉，你的物品栏已经满了！", 2.0f);
            return;
        }

        if (iEmptyGridCnt <= 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("抱歉，你的物品栏已经满了！", 2.0f);
            return;
        }

        // Two-step flow: the first press only gathers and confirms payment. The press after a
        // confirm callback has set isStart sends the start request with Choose.
        if (!isStart)
        {
            // 處理消費和開始遊戲要求
            HandleConsume();
        }
        else
        {
            // 開始遊戲(要求遊戲正式開始)
            m_bWaitGSReturn = true;
            // Sends the game number and the chosen payment way; the reply arrives through
            // RevSubPoint and the roll result handlers.
            WL.GameManager.FConnect.SedMessage((byte)CmdType.STATUS_SPORT,
                                               (byte)m_iMiniGameNum,
                                               CBaseConnect.ByteToChar(Choose));  // 選擇用哪一種方式支付(綠鑽or遊樂幣or歡樂幣
        }
        if (CMainForm.Instance != null) CMainForm.Instance.PopInfoClose();
    }

    // 處理消費
    private void HandleConsume()
    {
        // Combined count of both token kinds, used only to decide whether the three-option menu is
        // worth showing.
        int iAllQuant = mThingManage.GetAllQuant(C_TicketItemID, true, false)
                       + mThingManage.GetAllQuant(C_CoinItemID, true, false);  // 擁有的代幣總數

        string fieldConsumeTitle = "请选择消费方式？";

        // 支付方式只有 1 項時不取選項
        if (PayChooseMsg.Count == 1)
        {
            string refPointMsg = string.Format("剩余绿钻:[FFFF00]{0}[FFFFFF]", GetSavePoint());
            UInt16 costPoint = mSportManage.GetCosts((byte)m_iMiniGameNum);
            UIHandle.WarningMsgForm.showMsg(ConfirmPay, Game.Utility.g_Func.DoNothing(), refPointMsg + "\n" +
                                     string.Format("{0}1次需要[FFFF00]{1}[FFFFFF]绿钻\n请问是否继续？", m_MiniGameName, costPoint));
            return;
        }

        // 支付方式有 2 項時讓玩家選擇
        if (PayChooseMsg.Count == 2)
        {
            UIHandle.Se_TalkMsgFormPlus.showMsg(DoSelectPayWay, Game.Utility.g_Func.DoNothing(), fieldConsumeTitle, PayChooseMsg);
            return;
        }

        // With all three options present but no tokens at all, the menu is skipped and the green
        // diamond confirm is shown directly.
        if (PayChooseMsg.Count == 3)
        {
            // 如果代幣數為 0 時，跳綠鑽確認
            if (iAllQuant > 0)
            {
                UIHandle.Se_TalkMsgFormPlus.showMsg(DoSelectPayWay, Game.Utility.g_Func.DoNothing(), fieldConsumeTitle, PayChooseMsg);
            }
            else
            {
                string refPointMsg = string.Format("剩余绿钻:[FFFF00]{0}[FFFFFF]", GetSavePoint());
                UInt16 costPoint = mSportManage.GetCosts((byte)m_iMiniGameNum);
                UIHandle.WarningMsgForm.showMsg(ConfirmPay, Game.Utility.g_Func.DoNothing(), refPointMsg + "\n" +
                                         string.Format("{0}1次需要[FFFF00]{1}[FFFFFF]绿钻\n请问是否继续？", m_MiniGameName, costPoint));
            }
            return;
        }
    }

    /// <summary>
    /// Callback from the option menu; iIdx is the position in PayChooseMsg, so its meaning depends
    /// on the list length. With 2 options, 0 is ticket and 1 is coin. With 3 options, 0 is green
    /// diamonds, 1 ticket and 2 coin.
    /// </summary>
    private void DoSelectPayWay(int iIdx)
    {
        if (iIdx < 0 || iIdx >= PayChooseMsg.Count) return;

        if (mplayer == null)
        {
            return;
        }
        if (mThingManage == null) return;
        if (mSportManage == null) return;

        string a = string.Empty;
        int iTicketQuant = mThingManage.GetAllQuant(C_TicketItemID, true, false);   // 擁有的遊樂代幣數
        int iCoinQuant = mThingManage.GetAllQuant(C_CoinItemID, true, false);       // 擁有的歡樂代幣數

        string fieldPointMsg = string.Format("剩余绿钻:[FFFF00]{0}[FFFFFF]", GetSavePoint());

        UInt16 costPoint = mSportManage.GetCosts((byte)m_iMiniGameNum);                            // 遊戲花費的元素
        UInt16 costTicket = mSportManage.GetTokens((byte)m_iMiniGameNum);                            // 消費的代幣數

        // 如果支付方式只有 1 項 {綠鑽}
        if (PayChooseMsg.Count == 1)
        {
            switch (iIdx)
            {
                case 0:  // 綠鑽
                    UIHandle.WarningMsgForm.showMsg(ConfirmPay, Game.Utility.g_Func.DoNothing(), fieldPointMsg + "\n" +
                                             string.Format("{0}1次需要[FFFF00]{1}[FFFFFF]绿钻\n请问是否继续？", m_MiniGameName, costPoint));
                    break;
            }
        }

        // 如果支付方式有 2 項 {游樂代幣 歡樂代幣}
        else if (PayChooseMsg.Count == 2)
        {
            switch (iIdx)
            {
                case 0:  // 遊樂代幣
                    a = "剩馀代币数:[FFFF00]" + iTicketQuant.ToString() + "[FFFFFF]个";
                    UIHandle.WarningMsgForm.showMsg(ConfirmTicket, Game.Utility.g_Func.DoNothing(), a + "\n" +
                                             string.Format("{0}1次需要代币", m_MiniGameName) + "[FFFF00]" + costTicket + "[FFFFFF]个\n请问是否继续？");
                    break;
                case 1: // 歡樂代幣
                    a = "剩馀代币数:[FFFF00]" + iCoinQuant.ToString() + "[FFFFFF]个";
                    UIHandle.WarningMsgForm.showMsg(ConfirmCoin, Game.Utility.g_Func.DoNothing(), a + "\n" +
                                             string.Format("{0}1次需要代币", m_MiniGameName) + "[FFFF00]" + costTicket + "[FFFFFF]个\n请问是否继续？");
                    break;
            }
        }

        // 支付方式有 3 項 {綠鑽 游樂代幣 歡樂代幣}
        else if (PayChooseMsg.Count == 3)
        {
            switch (iIdx)
            {
                case 0:  // 綠鑽
                    UIHandle.WarningMsgForm.showMsg(ConfirmPay, Game.Utility.g_Func.DoNothing(), fieldPointMsg + "\n" +
                                             string.Format("{0}1次需要[FFFF00]{1}[FFFFFF]绿钻\n请问是否继续？", m_MiniGameName, costPoint));
                    break;
                case 1:  // 遊樂代幣
                    a = "剩馀代币数:[FFFF00]" + iTicketQuant.ToString() + "[FFFFFF]个";
                    UIHandle.WarningMsgForm.showMsg(ConfirmTicket, Game.Utility.g_Func.DoNothing(), a + "\n" +
                                             string.Format("{0}1次需要代币", m_MiniGameName) + "[FFFF00]" + costTicket + "[FFFFFF]个\n请问是否继续？");
                    break;
                case 2: // 歡樂代幣
                    a = "剩馀代币数:[FFFF00]" + iCoinQuant.ToString() + "[FFFFFF]个";
                    UIHandle.WarningMsgForm.showMsg(ConfirmCoin, Game.Utility.g_Func.DoNothing(), a + "\n" +
                                             string.Format("{0}1次需要代币", m_MiniGameName) + "[FFFF00]" + costTicket + "[FFFFFF]个\n请问是否继续？");
                    break;
            }
        }
    }

    // 選擇綠鑽
    private void ConfirmPay()
    {
        if (mSportManage == null)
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

        UInt16 a = WL.GameManager.SportManage.GetCosts((byte)m_iMiniGameNum); // 遊戲花費的元素

        // Only a local balance check; the server can still refuse with ACK_SUBPOINT_FAIL.
        if (GetSavePoint() < a)
        {
            UIHandle.AC_shortMsgForm.showMsg("绿钻不足，请补充！", 2.0f);
            return;
        }

        // 已經確定支付了，因此改其它函式呼叫的方式以及開始玩遊戲設定為 true
        isStart = true;
        // isStart plus Choose make the next play press send the start request instead of asking
        // again.
        Choose = 1; // 表示綠鑽
        PlayGameBGM();
    }

    // 選擇遊樂代幣
    private void ConfirmTicket()
    {
        if (mSportManage == null)
        {
            return;
        }

        if (mThingManage == null) return;

        ushort costTicket = WL.GameManager.SportManage.GetTokens((byte)m_iMiniGameNum);                            // 消費的代幣數
        int iAllQuant = mThingManage.GetAllQuant(C_TicketItemID, true, false);     // 擁有的代幣總數

        if (iAllQuant < (int)costTicket)
        {
            UIHandle.AC_shortMsgForm.showMsg("代币数不足喔", 2.0f);
            return;
        }

        // 已經確定支付了，因此改其它函式呼叫的方式以及開始玩遊戲設定為 true
        isStart = true;
        Choose = 2; // 表示遊樂幣
        PlayGameBGM();
    }

    private void ConfirmCoin()
    {
        if (mSportManage == null)
        {
            return;
        }

        if (mThingManage == null) return;


        UInt16 costTicket = WL.GameManager.SportManage.GetTokens((byte)m_iMiniGameNum);                            // 消費的代幣數

        int iAllQuant = mThingManage.GetAllQuant(C_CoinItemID, true, false);

        if (iAllQuant < (int)costTicket)
        {
            UIHandle.AC_shortMsgForm.showMsg("代币数不足喔", 2.0f);
            return;
        }

        // 已經確定支付了，因此改其它函式呼叫的方式以及開始玩遊戲設定為 true
        isStart = true;
        Choose = 3; // 表示歡樂幣
        PlayGameBGM();
    }

    // 播放遊戲背曉樂
    private void PlayGameBGM()
    {
        // Switches music only if the game track is not already playing, so a repeated confirm does
        // not restart it.
        if (WL.GameManager.AudioManage.CurrentBGM != BGMName)
        {
            WL.PlayBGM(BGMName);
        }
    }

    // 關閉獎品表
    private void CloseRewardForm()
    {
        Game.Utility.g_Func.SetGOActive(m_RewardForm, false);
        if (CMainForm.Instance != null) CMainForm.Instance.PopInfoClose();
    }

    // 顯示物品資訊
    private void DoShowItemInfo(int iIdx)
    {
        if (ItemImages == null) return;
        if (iIdx <= 0 || iIdx >= ItemImages.Length) return;
        // Slots 1 to 5 pass true as the fourth popup argument and later slots pass false.
        if (iIdx <= 5)
        {
            CMainForm.Instance.ShowPopItemInfo(true, ItemImages[iIdx], E_PopInfoShowkind.MarioThird, true, true);
        }
        else
        {
            CMainForm.Instance.ShowPopItemInfo(true, ItemImages[iIdx], E_PopInfoShowkind.MarioThird, false, true);
        }
    }

    // 取得獎品編號
    public UInt16 GetPrizeID(int iIdx)
    {
        UInt16 id = 0;
        // Slot 0 and any index past the list give 0, so index 0 of MarioThirdItem is never
        // returned here.
        if (iIdx <= 0 || iIdx >= MarioThirdItem.Count)
            return id;

        id = MarioThirdItem[iIdx];
        return id;
    }

    // 取得剩餘點數
    private UInt32 GetSavePoint()
    {
        UInt32 savePoint = 0;
        if (WL.GameManager == null || WL.GameManager.ShoppingManager == null)
        {
            return savePoint;
        }

        savePoint = WL.GameManager.ShoppingManager.SavePoint;
        return savePoint;
    }

    // 顯示得多物品訊息
    private void ShowGetItemMsg()
    {
        if (m_byQuant == 0) return;
        // Here m_byItemIdx indexes MarioThirdItem directly, starting at 0; an out-of-range index
        // or an ID of 0 shows nothing.
        if (m_byItemIdx >= MarioThirdItem.Count) return;

        UInt16 uiItemID = MarioThirdItem[m_byItemIdx];
        if (uiItemID == 0) return;
        string strMsg = "得到 " + m_byQuant.ToString() + " 个 " + DataMgrs.ItemData.GetName(uiItemID);
        UIHandle.AC_shortMsgForm.showMsg(strMsg, 2.0f);
        WL.PlaySEB("wav0152");
    }

    // 收到減點訊息
    public void RevSubPoint(string strPacket, byte byKind2, ref int iPos)
    {
        // Acknowledgement of the start request; any other byKind2 value leaves the flags
        // unchanged.
        switch (byKind2)
        {
            case (byte)EAck.ACK_SUCCESS:
                m_bWaitGSReturn = false;
                break;
            case (byte)EAck.ACK_SUBPOINT_FAIL:
                // Dropping isStart means the player must choose and confirm payment again before
                // the next start.
                isStart = false;
                m_bWaitGSReturn = false;
                UIHandle.AC_shortMsgForm.showMsg("绿钻不足，请补充！", 2.0f);
                break;
        }
    }

    private void InitOnStart()
    {
        // Unfreezes rows 1 to 3, clears isStart so every round needs a fresh payment, and starts
        // the roll with both timers measured from now.
        for (int i = 1; i <= 3; i++)
        {
            m_bStop[i] = false;
        }
        isStart = false;
        isShowRoll = true;
        m_bWaitGSReturn = false;
        // Row 2 may start 300 ms from now and row 3 300 ms after that; stopping is allowed from
        // 5000 ms.
        FNextScanTime1 = WL.RealTimeNow.AddMilliseconds(C_ChangeStepTick1);
        FNextScanTime2 = WL.RealTimeNow.AddMilliseconds(C_ChangeStepTick2);
        iShowIdx = 0;
        m_bRollTimeOver = false;
    }

    // 收到換物品
    public void RevChangeItem(string strPacket, ref int iPos)
    {
        // Packet layout: prize slot, top, middle and bottom target picture numbers, then quantity,
        // each one byte read in that order.
        m_byItemIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        RollIdx[(byte)1] = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        RollIdx[(byte)2] = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        RollIdx[(byte)3] = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        m_byQuant = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

        InitOnStart();
    }

    public void RevMissChangeItem(string strPacket, ref int iPos)
    {
        m_byItemIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        RollIdx[(byte)1] = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        RollIdx[(byte)2] = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        RollIdx[(byte)3] = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        // This variant carries one extra byte before the quantity; it is read so the position
        // advances, and then it is discarded.
        byte byWhite = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        m_byQuant = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

        InitOnStart();
    }
    // 收到獎品表ID
    public void RevMarioGameThirdRewardID(string strPacket, ref int iPos)
    {
        UInt16 rid = 0;
        MarioThirdItem.Clear();
        // Packet layout: a one-byte count, then that many 16-bit item IDs. The list is rebuilt
        // from index 0, and a count of 0 leaves it empty.
        byte num = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

        for (int i = 1; i <= (int)num; i++)
        {
            rid = CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iPos, 0);
            MarioThirdItem.Add(rid);
        }
    }
}
