/*
 * Runs a claw-machine mini-game form. The player pays through one of up to three payment routes,
 * steers a claw sprite sideways, then drops it to grab a doll managed by a CDollManager component.
 * Button handlers only switch m_EMoveDirection, and Update then drives the claw through the Down,
 * Catch, Up, Return and Over phases; the timed phases advance one sprite frame every 200 ms. At
 * the end of the Catch phase the catch rectangle is tested against the dolls and the result goes
 * to the server, whose reply (RevChangeItem) fills the prize fields that ShowGetItemMsg later
 * reports and clears. OnAppearDo must run before play, because it creates the doll manager and
 * builds the payment list that HandleConsume and DoSelectPayWay index into.
 */
using Game.Connect;
using static Game.Data.DataMgrs;
using static Game.Logic.UIHandle;
using Game.Utility;
using UnityEngine;

/// <summary>
/// 夾娃娃form cs
/// </summary>
public class CUI_CatchDollsForm : CBaseForm
{
    #region 宣告

    /// <summary>
    /// Sprite names are these prefixes followed by a frame number, e.g. "Catching" plus 3 gives
    /// "Catching3"; the frame counts below bound those numbers.
    /// </summary>
    private const string C_Prefix_NormalCatch = "CatcherDroping"; // 夾子一般狀態 prefix
    private const string C_Prefix_MoveCatch = "CatcherMoving";    // 夾子移動 prefix
    private const string C_Prefix_Catching = "Catching";          //夾子夾生物 prefix

    /// <summary>
    /// Claw phases. A round runs None, optionally Left or Right, then Down, Catch, Up, Return, Over
    /// and back to None, and Update dispatches on the current value.
    /// </summary>
    private enum E_MoveDirection : int
    {
        None,
        Left,       // 左
        Right,      // 右
        Down,       // 下
        Catch,      // 夾
        Up,         // 上
        Return,     // 回
        Over,       // 結束一個動作
    }

    /// <summary>
    /// Milliseconds between sprite frames in the Down, Catch, Up and Over phases; Left, Right and
    /// Return instead move once per Update call.
    /// </summary>
    private const int ChangeStepTick1 = 200;

    /// <summary>
    /// 一般狀態夾子圖片張數
    /// </summary>
    private const int C_NormalCatchPicNum = 4;

    /// <summary>
    /// 左右移動夾子圖片張數
    /// </summary>
    private const int C_MoveCatchPicNum = 5;

    /// <summary>
    /// 夾子夾生物狀態圖片張數
    /// </summary>
    private const int C_CatchingPicNum = 6;

    /// <summary>
    /// 音樂名稱
    /// </summary>
    private const string CatchDollBGM = "BGM0019";

    /// <summary>
    /// Used as the claw's local scale and also multiplied into sprite sizes when measuring the
    /// claw, so changing it shifts the catch rectangle and the doll lift offsets as well.
    /// </summary>
    private readonly Vector3 C_CatchSize = new Vector3(1.2f, 1.2f, 1.0f);

    /// <summary>
    /// 夾子拉扯範圍
    /// </summary>
    private const int ClipBorderLeft = -207,
                      ClipBorderRight = 242;

    /// <summary>
    /// The claw starts each appearance at the left border, and the Return phase stops at the same
    /// x, so a round ends where the next one begins.
    /// </summary>
    private readonly Vector2 v2ClipStartPos = new Vector2(ClipBorderLeft, 204);

    /// <summary>
    /// 支付方式清單
    /// </summary>
    private System.Collections.Generic.List<string> PayChooseMsg = new System.Collections.Generic.List<string>();

    /// <summary>
    /// Payment route sent to the server with the catch result; ConfirmPay, ConfirmTicket or
    /// ConfirmCoin sets it to 1, 2 or 3.
    /// </summary>
    private byte m_byChoose = 1;             // 游戏选择支付的方式
    private UIButton m_Btn_Close,            // 關閉
                     m_Btn_Play,             // 扣消費
                     m_Btn_Down;             // 開始夾
    private UIEventTrigger m_Btn_Right,      // 右移動
                           m_Btn_Left;       // 左移動

    private UILabel
        m_Label_Cost,                               // 顯示單次費用，ex:20
        m_Label_Players;                             // 消費者
    private UISprite m_Catch;                       // 夾娃娃用的夾子

    private CDollManager m_DollManager;             // 娃娃管理員
    private bool m_bIsStart;                        // 是否開始遊戲
    private string m_BeforeGameBGM = string.Empty;  // 遊戲開始前BGM名稱
    private E_MoveDirection m_EMoveDirection;       // 夾子方向
    private int m_iPicIndex;                        // 圖片順序計時
    /// <summary>
    /// Earliest time the next timed frame may advance; phase starts set it to now so their first
    /// frame fires on the next Update.
    /// </summary>
    private System.DateTime FNextScanTime1 = WL.RealTimeNow;  // 下一次秒數計時

    /// <summary>
    /// Set only by a confirm method after its checks pass, and cleared at the end of a round in
    /// UpdateNormal or when the server reports a failed charge, so each payment allows one drop.
    /// </summary>
    private bool IsCheckOne;                        // 已確認付費，可開始夾

    private Vector3 tmpMovePos = Vector3.zero;

    /// <summary>
    /// Index returned by CDollManager.DoCatchCheck; 0 means no doll was hit, and the doll calls in
    /// the Up and Return phases are keyed by it.
    /// </summary>
    private byte m_byCatchIndex;                    //目標物件陣列編號，0:沒有接到，
    /// <summary>
    /// Also written by DoCatchCheck. When true the doll is dropped as soon as the claw finishes
    /// rising; when false it travels left with the claw and is handled when the Return phase ends.
    /// </summary>
    private bool m_bIsDrop;                         //是否有掉落生物
    private byte m_byItemAryIdx;                    //安慰獎陣列編號
    private bool m_bCatchOnce;                      //SendCatch一次幕

    /// <summary>
    /// Scaled height of the previous Up frame, so the held doll can be moved by the change in claw
    /// height from one frame to the next.
    /// </summary>
    private float m_fFirstPicH;                     //目前圖的大小

    private UISpriteData spData;
    private float m_fOldMoveX;
    /// <summary>
    /// Used as the new parent in the Return phase when present; if the panel is missing, the
    /// reparenting is skipped.
    /// </summary>
    private UIPanel m_Panel_MaskDoll;               //把夾到的生物換位置，才不會被UIClipping截到

    /// <summary>
    /// Prize id, quantity and caught flag are written together by RevChangeItem and reset together
    /// by ShowGetItemMsg, so a received prize is reported at most once.
    /// </summary>
    private int m_iGetItemID;                       //獲得物品ID DB
    private byte m_byGetItemQuant;                  //獲得物品數量
    private bool m_bIsCatch;                        //是否夾到獎品
    #endregion

    #region 取得使用物件
    public override string MyObjName
    {
        get
        {
            return "Form_Catch";
        }
    }

    private Cplayer m_player;

    /// <summary>
    /// Caches WL.InGamePlayer on the first non-null read; while it is null each access tries again,
    /// and DoDisappear clears the cache so the next session reads it afresh.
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

    private CThingManage m_ThingManage;

    /// <summary>
    /// Same lazy caching as mplayer, guarded against a missing WL.GameManager; callers still check
    /// for null because the getter can return it.
    /// </summary>
    private CThingManage mThingManage
    {
        get
        {
            if (m_ThingManage == null &&
                WL.GameManager != null)
            {
                m_ThingManage = WL.GameManager.ThingManage;
            }
            return m_ThingManage;
        }
    }

    private CSportManage m_SportManage;

    private CSportManage mSportManage
    {
        get
        {
            if (m_SportManage == null &&
                WL.GameManager != null)
            {
                m_SportManage = WL.GameManager.SportManage;
            }
            return m_SportManage;
        }
    }

    #endregion

    #region 遊戲核心

    #region 顯示與消失

    /// <summary>
    /// 直接執行顯示與消失
    /// </summary>
    public override void OnShowStateChange()
    {
        //基礎判斷檢查
        if (FShowObj == null)
        {
            return;
        }

        //檢查應不應該顯示於視窗上 ...(顯示)
        if (this.Visible)
        {
            // Only the showing transition is handled here; closing goes through DoDisappear.
            this.OnAppearDo();
        }
    }

    /// <summary>
    /// 設置夾子圖片
    /// </summary>
    private void SetCatchPic()
    {
        if (m_Catch == null)
            return;

        // Left, Right and Return reach default and return early, so the claw keeps its last sprite
        // and scale while moving sideways. Down and Up share the moving frames, so the Up phase
        // replays them in reverse order.
        switch (m_EMoveDirection)
        {
            case E_MoveDirection.None:
                //一般狀態
                Game.Utility.g_Func.SetspriteName(m_Catch, C_Prefix_NormalCatch + "1");
                break;
            case E_MoveDirection.Down:
            case E_MoveDirection.Up:
                Game.Utility.g_Func.SetspriteName(m_Catch, C_Prefix_MoveCatch + m_iPicIndex.ToString());
                break;
            case E_MoveDirection.Catch:
                Game.Utility.g_Func.SetspriteName(m_Catch, C_Prefix_Catching + m_iPicIndex.ToString());
                break;
            case E_MoveDirection.Over:
                //回到原位圖片
                Game.Utility.g_Func.SetspriteName(m_Catch, C_Prefix_NormalCatch + m_iPicIndex.ToString());
                break;
            default:
                return;
        }
        // The scale is written only when it differs, so most frame changes leave the transform
        // untouched.
        if (m_Catch.transform.localScale != C_CatchSize)
        {
            m_Catch.transform.localScale = C_CatchSize;
        }
    }

    /// <summary>
    /// Left, Right and Return move the claw a fixed step per call, so their speed follows the frame
    /// rate; the other phases wait on FNextScanTime1.
    /// </summary>
    private void Update()
    {
        //目前不需掃描
        if (m_EMoveDirection == E_MoveDirection.None)
            return;

        switch (m_EMoveDirection)
        {
            case E_MoveDirection.Left:
                DoMoveLeft();
                break;
            case E_MoveDirection.Right:
                DoMoveRight();
                break;
            case E_MoveDirection.Down:
                UpdateDown();
                break;
            case E_MoveDirection.Catch:
                UpdateCatch();
                break;
            case E_MoveDirection.Up:
                UpdateUp();
                break;
            case E_MoveDirection.Return:
                // DoMoveLeft returns true only once the claw already sits at the left border,
                // which ends the return trip. The Over phase then counts m_iPicIndex down from 4
                // through UpdateNormal.
                if (DoMoveLeft())
                {
                    //回到原位
                    FNextScanTime1 = WL.RealTimeNow;
                    m_iPicIndex = C_NormalCatchPicNum;
                    m_EMoveDirection = E_MoveDirection.Over;
                    // When the doll was not dropped mid-lift, it is finished here. The doll count
                    // goes down, the doll gets its drop position and drop call, and it moves under
                    // the mask panel when present. Only after the reparenting is it hidden and
                    // shown again, in that order.
                    if (!m_bIsDrop)
                    {
                        //有夾到生物掉落才是掉落區
                        m_DollManager.m_iCurrentDollCount--;
                        m_DollManager.SetDollDropPos(m_byCatchIndex);
                        m_DollManager.DoDorp(m_byCatchIndex);
                        if (m_Panel_MaskDoll)
                        {
                            m_DollManager.ChangeParent(m_byCatchIndex, m_Panel_MaskDoll.gameObject);
                        }
                        //把原本生物消滅
                        m_DollManager.SetDollVisible(m_byCatchIndex, false);
                        //把新生物出現在can中
                        m_DollManager.SetDollVisible(m_byCatchIndex, true);
                    }
                }
                break;
            case E_MoveDirection.Over:
                UpdateNormal();
                break;
        }
    }

    /// <summary>
    /// 掃描 -> 左右移
    /// </summary>
    private void UpdateDown()
    {
        // Each 200 ms tick raises m_iPicIndex and shows moving frames 1 to 5. The sixth tick shows
        // nothing new and switches to Catch, so the descent takes six ticks, about 1.2 s.
        if (WL.RealTimeNow >= FNextScanTime1)
        {
            //以下要做內容
            FNextScanTime1 = WL.RealTimeNow.AddMilliseconds(ChangeStepTick1);
            m_iPicIndex += 1;
            if (m_iPicIndex <= C_MoveCatchPicNum)
            {
                SetCatchPic();
            }
            else
            {
                //轉換
                m_iPicIndex = 0;
                // Reset to 0 so the first increment in UpdateCatch shows frame 1.
                m_EMoveDirection = E_MoveDirection.Catch;
            }
        }
    }

    /// <summary>
    /// 掃瞄 -> 閉合
    /// </summary>
    private void UpdateCatch()
    {
        if (WL.RealTimeNow >= FNextScanTime1)
        {
            //以下要做內容
            FNextScanTime1 = WL.RealTimeNow.AddMilliseconds(ChangeStepTick1);
            m_iPicIndex += 1;
            if (m_iPicIndex <= C_CatchingPicNum)
            {
                SetCatchPic();
            }
            else
            {
                //轉換
                m_iPicIndex = C_CatchingPicNum;
                m_EMoveDirection = E_MoveDirection.Up;
                //傳送夾到的結果，需在夾子上移之前，因為要傳送夾子位置來判斷肩否能夾
                SendCatchResult();
            }
        }
    }

    /// <summary>
    /// 掃描 -> 上
    /// </summary>
    private void UpdateUp()
    {
        if (WL.RealTimeNow >= FNextScanTime1)
        {
            //以下要做內容
            FNextScanTime1 = WL.RealTimeNow.AddMilliseconds(ChangeStepTick1);
            // Counts frames 5 down to 1, showing the moving sprites in reverse; at 0 the phase
            // switches to Return. Each frame after the first lifts the held doll.
            m_iPicIndex -= 1;
            if (m_iPicIndex > 0)
            {
                SetCatchPic();
                //取得圖片高度
                float fcatchSpritePicH = 0f;
                spData = m_Catch.GetAtlasSprite();
                if (spData != null)
                {
                    //圖片使用的高度
                    fcatchSpritePicH = spData.height * C_CatchSize.y;
                    //第一次的時候是原始大小
                    if (m_iPicIndex == C_CatchingPicNum - 1)
                    {
                        m_fFirstPicH = fcatchSpritePicH;
                    }
                    else
                    {
                        //計算圖片間差異
                        m_DollManager.DoUpMoveDoll(m_byCatchIndex, 0f, m_fFirstPicH - fcatchSpritePicH);
                        //取得目前的高度
                        m_fFirstPicH = fcatchSpritePicH;
                    }
                }
            }
            else
            {
                //轉換
                m_iPicIndex = 0;
                m_EMoveDirection = E_MoveDirection.Return;
                // Records the claw x at the start of the return trip.
                m_fOldMoveX = m_Catch.transform.localPosition.x;
                //夾到生物掉落
                if (m_byCatchIndex > 0 && m_bIsDrop)
                {
                    m_DollManager.DoDorp(m_byCatchIndex);
                    if (!m_bIsCatch)
                    {
                        ShowGetItemMsg();
                    }
                }
            }
        }
    }

    /// <summary>
    /// 掃描 -> 普通
    /// </summary>
    private void UpdateNormal()
    {
        // Counts the idle frames 3, 2, 1 down from the 4 set by the Return phase. At 0 the round
        // ends, and the player must pay again before the next drop.
        if (WL.RealTimeNow >= FNextScanTime1)
        {
            //以下要做內容
            FNextScanTime1 = WL.RealTimeNow.AddMilliseconds(ChangeStepTick1);
            m_iPicIndex -= 1;
            if (m_iPicIndex > 0)
            {
                SetCatchPic();
            }
            else
            {
                m_iPicIndex = 0;
                IsCheckOne = false;
                m_bCatchOnce = false;
                // Refreshes the balance label and reports any prize not already shown; with no
                // pending prize, ShowGetItemMsg only clears the fields.
                Game.Utility.g_Func.SetLabelShow(m_Label_Players, GetSavePoint().ToString());
                //顯示獲得
                ShowGetItemMsg();
                m_EMoveDirection = E_MoveDirection.None;
            }
        }
    }

    /// <summary>
    /// CUI_Form進入時執行
    /// </summary>
    private void OnAppearDo()
    {
        // Every round flag and prize field is reset so a previous session's state cannot carry
        // into this one; SetCatchPic with None shows the first idle frame.
        m_bIsDrop = false;
        m_bCatchOnce = false;
        m_byItemAryIdx = 0;
        m_byCatchIndex = 0;
        m_iGetItemID = 0;
        m_byGetItemQuant = 0;
        m_bIsCatch = false;
        IsCheckOne = false;
        m_EMoveDirection = E_MoveDirection.None;
        SetCatchPic();

        //儲存原本音樂
        if (WL.GameManager.AudioManage != null)
        {
            m_BeforeGameBGM = WL.GameManager.AudioManage.CurrentBGM;
        }

        //處理娃娃娃用 CDollManager
        m_DollManager = FShowObj.AddComponent<CDollManager>();
        m_DollManager.Clear();
        m_DollManager.OnCreate(FShowObj);

        // The list is rebuilt on each appearance: a nonzero cost adds one entry and nonzero tokens
        // add two. The count is therefore 0, 1, 2 or 3, and that count alone tells HandleConsume
        // and DoSelectPayWay which routes exist and what each index means. With both values at 0
        // the list is empty and Play does nothing.
        ushort CostGP = mSportManage.GetCosts(7);
        ushort CostCoin = mSportManage.GetTokens(7);
        PayChooseMsg.Clear();
        if (CostGP > 0)
        {
            PayChooseMsg.Add("绿钻");
        }
        if (CostCoin > 0)
        {
            PayChooseMsg.Add("游乐代币");
            PayChooseMsg.Add("欢乐代币");
        }

        if (m_Catch)
        {
            m_Catch.transform.localPosition = v2ClipStartPos;
        }
        if (mSportManage != null)
        {
            Game.Utility.g_Func.SetLabelShow(m_Label_Cost, mSportManage.GetCosts(7).ToString());
        }
        Game.Utility.g_Func.SetLabelShow(m_Label_Players, GetSavePoint().ToString());
    }

    public void DoDisappear()
    {
        //基礎判斷檢查
        if (FShowObj == null)
        {
            return;
        }

        // Closing is ignored until the claw is idle, so the doll manager is not destroyed
        // mid-round.
        if (m_EMoveDirection != E_MoveDirection.None)
        {
            // 讓夾子停止了動作了再關
            return;
        }

        // Any prize still pending is reported before the form goes away.
        ShowGetItemMsg();

        if (mSportManage != null)
        {
            mSportManage.SedCloseSport(0);
        }
      
        mSportManage.Sport_Kind = (byte)E_PayMiniGameCode.NONE;

        // 删除掉
        m_DollManager.DoDestroy();
        Game.Utility.g_Func.DestroyAndGC(m_DollManager);
        m_DollManager = null;

        m_EMoveDirection = E_MoveDirection.None;

        // The cached managers are dropped so the lazy getters fetch fresh ones on the next
        // appearance.
        m_player = null;

        m_SportManage = null;

        m_ThingManage = null;

        Disappear();

        //回復遊戲弄開始前音樂
        if (!string.IsNullOrEmpty(m_BeforeGameBGM))
        {
            // The music saved in OnAppearDo is replayed only when a name was saved. It is then
            // cleared so a later close without a new save does not replay it.
            WL.PlayBGM(m_BeforeGameBGM);
        }

        m_BeforeGameBGM = string.Empty;
    }

    public bool GetVisible()
    {
        return this.Visible;
    }

    /// <summary>
    /// 立即執行
    /// </summary>
    public override void OnCreateDo()
    {
        // 基礎的判斷
        if (FShowObj == null)
        {
            return;
        }
        //連結全部物件
        Link_Link_Base();
    }

    private void Link_Link_Base()
    {
        m_Panel_MaskDoll = g_Func.GetChildComponent<UIPanel>(FShowObj, "Panel_MaskDoll");
        m_Btn_Close = g_Func.GetChildComponent<UIButton>(FShowObj, "BTN/Btn_Close");
        if (m_Btn_Close != null)
        {
            m_Btn_Close.onClick.Clear();
            // NGUI's EventDelegate finds handlers by method name, so renaming DoDisappear,
            // HandleConsume, DoCatch or the move methods breaks these bindings without a compile
            // error. Each list is cleared first so relinking does not stack handlers.
            m_Btn_Close.onClick.Add(new EventDelegate(this, "DoDisappear"));
        }
        m_Btn_Play = g_Func.GetChildComponent<UIButton>(FShowObj, "BTN/Btn_Play");
        if (m_Btn_Play != null)
        {
            m_Btn_Play.onClick.Clear();
            m_Btn_Play.onClick.Add(new EventDelegate(this, "HandleConsume"));
        }
        m_Btn_Down = g_Func.GetChildComponent<UIButton>(FShowObj, "BTN/Btn_Down");
        if (m_Btn_Down != null)
        {
            m_Btn_Down.onClick.Clear();
            m_Btn_Down.onClick.Add(new EventDelegate(this, "DoCatch"));
        }
        m_Btn_Left = g_Func.GetChildComponent<UIEventTrigger>(FShowObj, "BTN/Btn_Left");
        if (m_Btn_Left)
        {
            m_Btn_Left.onPress.Clear();
            // Holding a side button starts continuous movement on press; release calls
            // DoCancelMove, which stops it.
            m_Btn_Left.onPress.Add(new EventDelegate(this, "DoContinueMoveLeft"));
            m_Btn_Left.onRelease.Clear();
            m_Btn_Left.onRelease.Add(new EventDelegate(this, "DoCancelMove"));
        }
        m_Btn_Right = g_Func.GetChildComponent<UIEventTrigger>(FShowObj, "BTN/Btn_Right");
        if (m_Btn_Right)
        {
            m_Btn_Right.onPress.Clear();
            m_Btn_Right.onPress.Add(new EventDelegate(this, "DoContinueMoveRight"));
            m_Btn_Right.onRelease.Clear();
            m_Btn_Right.onRelease.Add(new EventDelegate(this, "DoCancelMove"));
        }

        m_Label_Cost = g_Func.GetChildComponent<UILabel>(FShowObj, "Label_Cost");
        // Labels stay blank until OnAppearDo fills in the cost and balance.
        g_Func.SetLabelShow(m_Label_Cost, string.Empty);
        m_Label_Players = g_Func.GetChildComponent<UILabel>(FShowObj, "Label_Players");
        g_Func.SetLabelShow(m_Label_Players, string.Empty);
        m_Catch = g_Func.GetChildComponent<UISprite>(FShowObj, "Catch");
    }

    private void HandleConsume()
    {
        // Ignored while a paid drop is still pending, so the player cannot pay twice for one
        // round.
        if (IsCheckOne)
        {
            return;
        }
        if (mplayer == null)
        {
            return;
        }
        if ((mThingManage == null) || (mSportManage == null))
        {
            return;
        }
        //取得玩家手中代幣
        int CoinNum = mThingManage.GetAllQuant(34007, true) + mThingManage.GetAllQuant(34008, true);
        string msg1 = "请选择消费方式？";
        //取得1次所需資訊
        if (PayChooseMsg.Count == 1)
        {
            string Msg = string.Format("剩余绿钻:[FFFF00]{0}[FFFFFF]", GetSavePoint());
            ushort CostGP = mSportManage.GetCosts(7);
            WarningMsgForm.showMsg(ConfirmPay, g_Func.DoNothing(), Msg + "\n" + string.Format("夹娃娃1次需要[FFFF00]{0}[FFFFFF]绿钻\n请问是否继续？", CostGP));
        }
        else if (PayChooseMsg.Count == 2)
        {
            //僅代幣
            Se_TalkMsgFormPlus.showMsg(DoSelectPayWay, g_Func.DoNothing(), msg1, PayChooseMsg);
        }
        else if (PayChooseMsg.Count == 3)
        {
            //皆有
            if (CoinNum > 0)
            {
                //有代幣
                Se_TalkMsgFormPlus.showMsg(DoSelectPayWay, g_Func.DoNothing(), msg1, PayChooseMsg);
            }
            else
            {
                //無代幣
                string Msg = string.Format("剩余绿钻:[FFFF00]{0}[FFFFFF]", GetSavePoint());
                ushort CostGP = mSportManage.GetCosts(7);
                WarningMsgForm.showMsg(ConfirmPay, g_Func.DoNothing(), Msg + "\n" + string.Format("夹娃娃1次需要[FFFF00]{0}[FFFFFF]绿钻\n请问是否继续？", CostGP));
            }
        }
    }

    private void DoCatch()
    {
        // A drop needs a confirmed payment and an idle claw. It then starts the Down phase from
        // frame 0 with the timer due immediately.
        if (!IsCheckOne)
        {
            AC_shortMsgForm.showMsg("请先按Play再进行游戏", 2f);
            return;
        }
        //已經程序中
        if (m_EMoveDirection != E_MoveDirection.None)
            return;
        m_EMoveDirection = E_MoveDirection.Down;
        m_iPicIndex = 0;
        FNextScanTime1 = WL.RealTimeNow;
    }

    private void DoContinueMoveLeft()
    {
        if (!IsCheckOne)
        {
            AC_shortMsgForm.showMsg("请先按Play再进行游戏", 2f);
            return;
        }
        //當沒有移動時可移動
        if (m_EMoveDirection == E_MoveDirection.None)
        {
            m_EMoveDirection = E_MoveDirection.Left;
        }
    }

    private void DoCancelMove()
    {
        // Only a sideways move is cancelled, so releasing a button during a drop does not
        // interrupt it.
        if (m_EMoveDirection == E_MoveDirection.Left || m_EMoveDirection == E_MoveDirection.Right)
        {
            m_EMoveDirection = E_MoveDirection.None;
        }
    }

    private void DoContinueMoveRight()
    {
        if (!IsCheckOne)
        {
            AC_shortMsgForm.showMsg("请先按Play再进行游戏", 2f);
            return;
        }
        //當沒有移動時可移動
        if (m_EMoveDirection == E_MoveDirection.None)
        {
            m_EMoveDirection = E_MoveDirection.Right;
        }
    }

    private const byte
        C_MoveStepX = 3; //每次移動距離
    /// <summary>
    /// Returns true only when the claw is already at or past the left border on entry; a step that
    /// gets clamped onto the border still returns false. Example: x of -205 moves to -208, is
    /// clamped to -207 and returns false; the next call returns true.
    /// </summary>
    private bool DoMoveLeft()
    {
        bool bReturn = false;
        //到左界
        if (m_Catch == null)
        {
            return bReturn;
        }
        tmpMovePos = m_Catch.transform.localPosition;
        if (tmpMovePos.x <= ClipBorderLeft)
        {
            bReturn = true;
            return bReturn;
        }

        //回去時正常移動，而非回去時有生物
        if (m_EMoveDirection == E_MoveDirection.Return)
        {
            float fcatchSpritePosX = m_Catch.transform.localPosition.x;
            if (!m_bIsDrop)
            {
                m_DollManager.DoUpMoveDoll(m_byCatchIndex, -C_MoveStepX, 0);
            }
        }

        tmpMovePos.x -= C_MoveStepX;
        if (tmpMovePos.x < ClipBorderLeft)
        {
            tmpMovePos.x = ClipBorderLeft;
        }
        m_Catch.transform.localPosition = tmpMovePos;
        return bReturn;
    }

    /// <summary>
    /// Mirrors DoMoveLeft but returns nothing, and at the right border it does nothing. With a
    /// 3-unit step the claw needs about 150 calls to cross from -207 to 242.
    /// </summary>
    private void DoMoveRight()
    {
        if (m_Catch == null)
        {
            return;
        }
        tmpMovePos = m_Catch.transform.localPosition;
        //到右界
        if (m_Catch.transform.localPosition.x >= ClipBorderRight)
            return;

        tmpMovePos.x += C_MoveStepX;
        if (tmpMovePos.x > ClipBorderRight)
        {
            tmpMovePos.x = ClipBorderRight;
        }
        m_Catch.transform.localPosition = tmpMovePos;
    }

    /// <summary>
    /// 選擇的花費抽抽樂的方式
    /// </summary>
    /// <param name="iIdx">0:第一個欄位,1:第二個欄位</param>
    private void DoSelectPayWay(int iIdx)
    {
        //不正確的選擇
        if (iIdx < 0 || iIdx >= PayChooseMsg.Count)
        {
            return;
        }
        if (mplayer == null)
        {
            return;
        }
        if ((mThingManage == null) || (mSportManage == null))
        {
            return;
        }
        string msg1 = string.Empty;
        int iTicketNum = mThingManage.GetAllQuant(34007, true);
        int iCoinNum = mThingManage.GetAllQuant(34008, true);
        string Msg = string.Format("剩余绿钻:[FFFF00]{0}[FFFFFF]", GetSavePoint());
        ushort CostGP = mSportManage.GetCosts(7);
        ushort CostCoin = mSportManage.GetTokens(7);

        //代幣消費按鈕 , 需確認是否有空間可以容納
        if (IsPlayerHasSpace())
        {
            // Indexes map by list shape. With one entry, 0 is the cost route; with two, 0 and 1
            // are items 34007 and 34008; with three, 0 is the cost route and 1 and 2 are those two
            // items, matching the order OnAppearDo adds the labels.
            if (PayChooseMsg.Count == 1)
            {
                //只有綠鑽
                switch (iIdx)
                {
                    case 0:
                        WarningMsgForm.showMsg(ConfirmPay, g_Func.DoNothing(), Msg + "\n" + string.Format("夹娃娃1次需要[FFFF00]{0}[FFFFFF]绿钻\n请问是否继续？", CostGP));
                        break;
                }
            }
            else if (PayChooseMsg.Count == 2)
            {
                //有代幣
                switch (iIdx)
                {
                    case 0:
                        msg1 = "剩馀代币数:[FFFF00]" + iTicketNum.ToString() + "[FFFFFF]个";
                        WarningMsgForm.showMsg(ConfirmTicket, g_Func.DoNothing(), msg1 + "\n夹娃娃机1次需要代币[FFFF00]" + CostCoin.ToString() + "[FFFFFF]个\n请问是否继续？");
                        break;
                    case 1:
                        msg1 = "剩馀代币数:[FFFF00]" + iCoinNum.ToString() + "[FFFFFF]个";
                        WarningMsgForm.showMsg(ConfirmCoin, g_Func.DoNothing(), msg1 + "\n夹娃娃机1次需要代币[FFFF00]" + CostCoin.ToString() + "[FFFFFF]个\n请问是否继续？");
                        break;
                }
            }
            else if (PayChooseMsg.Count == 3)
            {
                //有綠鑽和代幣
                switch (iIdx)
                {
                    case 0:
                        WarningMsgForm.showMsg(ConfirmPay, g_Func.DoNothing(), Msg + "\n" + string.Format("夹娃娃1次需要[FFFF00]{0}[FFFFFF]绿钻\n请问是否继续？", CostGP));
                        break;
                    case 1:
                        msg1 = "剩馀代币数:[FFFF00]" + iTicketNum.ToString() + "[FFFFFF]个";
                        WarningMsgForm.showMsg(ConfirmTicket, g_Func.DoNothing(), msg1 + "\n夹娃娃机1次需要代币[FFFF00]" + CostCoin.ToString() + "[FFFFFF]个\n请问是否继续？");
                        break;
                    case 2:
                        msg1 = "剩馀代币数:[FFFF00]" + iCoinNum.ToString() + "[FFFFFF]个";
                        WarningMsgForm.showMsg(ConfirmCoin, g_Func.DoNothing(), msg1 + "\n夹娃娃机1次需要代币[FFFF00]" + CostCoin.ToString() + "[FFFFFF]个\n请问是否继续？");
                        break;
                }
            }
        }
        else
        {
            AC_shortMsgForm.showMsg("物品栏已满\n请先清出空间以获得奖品", 2f);
        }
    }

    /// <summary>
    /// Runs after the player accepts the cost dialog. It checks the balance, then free space, and
    /// only when all checks pass does it set route 1, start the game music and unlock a drop.
    /// </summary>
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
        //檢查點數數量是否足夠
        ushort CostGP = WL.GameManager.SportManage.GetCosts(7);
        if (GetSavePoint() < CostGP)
        {
            AC_shortMsgForm.showMsg("绿钻不足，请补充！", 2f);
            return;
        }
        // When the player's isItemDouble flag is set, at least two empty slots are required rather
        // than one.
        if (mplayer.isItemDouble && mThingManage.GetEmptyGridCount() < 2)
        {
            AC_shortMsgForm.showMsg("物品栏已满\n请先清出空间以获得奖品", 2f);
            return;
        }
        //檢查有沒有空間給玩家貨獲獎物品
        if (IsPlayerHasSpace())
        {
            m_byChoose = 1;
            m_bIsStart = true;
            PlayGameBGM();
        }
        else
        {
            AC_shortMsgForm.showMsg("物品栏已满\n请先清出空间以获得奖品", 2f);
            return;
        }
        IsCheckOne = true;
    }

    /// <summary>
    /// Same checks as ConfirmPay, but against the token cost and the held quantity of item 34007,
    /// setting route 2.
    /// </summary>
    private void ConfirmTicket()
    {
        if (mSportManage == null)
        {
            return;
        }
        if (mThingManage == null)
        {
            return;
        }
        //檢查玩家代幣是否足夠
        ushort CostValue = WL.GameManager.SportManage.GetTokens(7);
        int Num = mThingManage.GetAllQuant(34007, true);
        if (Num < CostValue)
        {
            AC_shortMsgForm.showMsg("代币数不足喔", 2f);
            return;
        }
        if (mplayer.isItemDouble && mThingManage.GetEmptyGridCount() < 2)
        {
            AC_shortMsgForm.showMsg("物品栏已满\n请先清出空间以获得奖品", 2f);
            return;
        }
        if (IsPlayerHasSpace())
        {
            m_byChoose = 2;
            m_bIsStart = true;
            PlayGameBGM();
        }
        else
        {
            AC_shortMsgForm.showMsg("物品栏已满\n请先清出空间以获得奖品", 2f);
            return;
        }
        IsCheckOne = true;
    }

    /// <summary>
    /// Same as ConfirmTicket but for item 34008, setting route 3.
    /// </summary>
    private void ConfirmCoin()
    {
        if (mSportManage == null)
        {
            return;
        }
        if (mThingManage == null)
        {
            return;
        }
        //檢查玩家代幣是否足夠
        ushort CostValue = WL.GameManager.SportManage.GetTokens(7);
        int Num = mThingManage.GetAllQuant(34008, true);
        if (Num < CostValue)
        {
            AC_shortMsgForm.showMsg("代币数不足喔", 2f);
            return;
        }
        if (mplayer.isItemDouble && mThingManage.GetEmptyGridCount() < 2)
        {
            AC_shortMsgForm.showMsg("物品栏已满\n请先清出空间以获得奖品", 2f);
            return;
        }
        if (IsPlayerHasSpace())
        {
            m_byChoose = 3;
            m_bIsStart = true;
            PlayGameBGM();
        }
        else
        {
            AC_shortMsgForm.showMsg("物品栏已满\n请先清出空间以获得奖品", 2f);
            return;
        }
        IsCheckOne = true;
    }

    /// <summary>
    /// 播放遊戲音樂
    /// </summary>
    private void PlayGameBGM()
    {
        // Restarts the game track only when it is not already playing, so a second paid round
        // keeps the music going.
        if (WL.GameManager.AudioManage.CurrentBGM != CatchDollBGM)
        {
            WL.PlayBGM(CatchDollBGM);
        }
    }

    private bool IsPlayerHasSpace()
    {
        bool bReturn = false;
        if (mThingManage == null)
        {
            return bReturn;
        }
        // Treats an empty-slot index of 0 or below as no space.
        return mThingManage.GetEmptyGridIdx() > 0;
    }

    /// <summary>
    /// 取得目前擁有綠鑽數量
    /// </summary>
    private uint GetSavePoint()
    {
        // Returns 0 when the shopping manager is unavailable, so balance checks then fail and the
        // label shows 0.
        uint Tmp = 0;
        if (WL.GameManager == null || WL.GameManager.ShoppingManager == null)
        {
            return Tmp;
        }
        //取得目前用戶有幾個點數
        return WL.GameManager.ShoppingManager.SavePoint;
    }

    /// <summary>
    /// 傳送夾到什麼東西出來
    /// </summary>
    private void SendCatchResult()
    {
        // m_bCatchOnce limits the send to once per round; UpdateNormal resets it.
        if (!m_bCatchOnce)
        {
            m_bCatchOnce = true;
            m_byItemAryIdx = 0;
            // If the claw or its sprite is missing, this zero-size rectangle at the origin is
            // passed to DoCatchCheck.
            Rect CatchBorder = new Rect(0, 0, 0, 0);
            if (m_Catch != null)
            {
                //先取得夾子上圖的大小
                spData = m_Catch.GetAtlasSprite();
                if (spData != null)
                {
                    //上圖長寬
                    CatchBorder.width = spData.width * C_CatchSize.x - 40; //修正判斷範圍，細一點好判斷
                    CatchBorder.height = 57;
                    //上圖的位置，要等於最下面的圖
                    float fXPos = m_Catch.transform.localPosition.x;
                    // The rectangle sits at the bottom of the claw: its centre is the claw y,
                    // minus the scaled sprite height, plus half the rectangle height. For a sprite
                    // 150 high that is y − 180 + 28.5 = y − 151.5. Setting center keeps the width
                    // and height just set.
                    float fYPos = (m_Catch.transform.localPosition.y - (spData.height * C_CatchSize.y)) + (CatchBorder.height / 2);
                    CatchBorder.center = new Vector2(fXPos, fYPos);
                }
            }
            // DoCatchCheck returns the hit doll index and fills m_byItemAryIdx and m_bIsDrop
            // through the ref arguments.
            m_byCatchIndex = m_DollManager.DoCatchCheck(CatchBorder, ref m_byItemAryIdx, ref m_bIsDrop);
            //再送資訊給UI畫面
            WL.GameManager.FConnect.SedMessage(Header.OpenSports, (byte)E_PayMiniGameCode.CatchDolls, CBaseConnect.ByteToChar(m_byChoose) + CBaseConnect.ByteToChar(m_byItemAryIdx));
            //夾到改變圖片，不用管對玩家有沒有東西差別
            if (m_byCatchIndex > 0)
            {
                m_DollManager.DoBecatch(m_byCatchIndex);
            }
        }
    }

    /// <summary>
    /// 顯示獲得訊息
    /// </summary>
    private void ShowGetItemMsg()
    {
        string smsg = string.Empty;
        // Nothing is shown unless both id and quantity are positive; the caught flag picks between
        // the redeemed-prize and consolation labels.
        if (m_iGetItemID > 0 && m_byGetItemQuant > 0)
        {
            if (m_bIsCatch)
            {
                smsg = "得到兑换奖品：";
            }
            else
            {
                smsg = "得安慰奖：";
            }
            smsg += m_byGetItemQuant.ToString() + " 个 [ " + ItemData.GetName(m_iGetItemID) + " ]";
            AC_shortMsgForm.showMsg(smsg, 2f);
            WL.PlaySEB("wav0152");
        }
        // Cleared even when nothing was shown, so each received prize is reported once.
        m_iGetItemID = 0;
        m_byGetItemQuant = 0;
        m_bIsCatch = false;
    }

    #endregion 顯示與消失
    #endregion 遊戲核心

    #region 從Server收到的
    /// <summary>
    /// 收到被扣消費點數
    /// </summary>
    /// <param name="strPacket">Server收到Packet</param>
    /// <param name="byKind2">子Kind</param>
    public void RevSubPoint(string strPacket, byte byKind2)
    {
        // Kind 1 needs no action; kind 2 withdraws the paid drop and tells the player the balance
        // is too low.
        switch (byKind2)
        {
            case 1:
                break;
            case 2:
                IsCheckOne = false;
                AC_shortMsgForm.showMsg("绿钻不足，请补充！", 2f);
                break;
        }
    }

    public void RevChangeItem(string strPacket, ref int iPos)
    {
        // Reads an int, a byte and a bool in that order, advancing iPos past each, so the caller's
        // position ends after these fields.
        m_iGetItemID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
        m_byGetItemQuant = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        m_bIsCatch = CBaseConnect.PacketReadOne<bool>(strPacket, ref iPos);
        //夾到的結果是沒有夾到... 直接顯示
        if (!m_bIsCatch && m_byCatchIndex == 0)
        {
            ShowGetItemMsg();
        }
    }

    #endregion
}
