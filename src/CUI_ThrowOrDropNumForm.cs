/*
 * Runs a quantity dialog where the player picks how many of an item to move, drop, use or buy; it
 * then sends the matching request and closes. OnCreateDo binds two panels once. The default panel
 * has a text input, ±1 buttons, confirm and move-one. The second panel has a number label, ±1 and
 * ±10 buttons and a running gold cost. SetMoveToWhitchGrid stores the kind and the source and
 * destination slots, checks locks, computes the largest movable count in OnShowStateChange and
 * calls Appear, which picks the panel from FormKind. LinkAppearBlackOne stores price, name and
 * starting count before Appear. DoConfirmSetQuant reads the chosen count, dispatches on the stored
 * kind and calls Disappear, which resets the shared fields for the next use.
 */
using UnityEngine;
using Game.Type;
using Game.Utility;
using Game.Data;
using Game.Logic;
using static Game.Logic.UIHandle;
using System;


/// <summary>
/// 玩家丢弃物品
/// </summary>

public class CUI_ThrowOrDropNumForm : CBaseForm
{
    #region private Define

    private GameObject Form_ThrowOrDropQuant;
    /// <summary>
    /// Child Go_SetActive; every other control is looked up under it, and OnShowStateChange sets
    /// its active state from Visible.
    /// </summary>
    private GameObject Go_Active;
    /// <summary>
    /// Default panel: the count is typed into Input_Quant, stepped by ±1 and checked against
    /// i_byMoveNum on confirm.
    /// </summary>
    private Transform Tf_Bg_ThrowOrDropNum;
    private Transform Tf_Go_ChangeQuant;
    private UIInput Input_Quant;
    private UIButton Btn_MoveOne;
    private UIButton Btn_XClose;
    private UIButton Btn_Confirm;
    private UIButton Btn_Increase;
    private UIButton Btn_Decrease;

    /// <summary>
    /// Second panel, shown when FormKind is BlackOne or SetKind is NpcStore: the count lives in
    /// Label_Number's text, stepped by ±1 and ±10, with the total gold cost in Label_priceunit.
    /// </summary>
    private Transform Tf_Bg_ThrowOrDropNum2;
    private UIButton Btn_BlackFormClose;
    private UIButton Btn_BlackFormConfirm;
    private UIButton Btn_Cancel;
    private UIButton Btn_Plus;
    private UIButton Btn_Less;
    private UIButton Btn_Plus10;
    private UIButton Btn_Less10;
    private UILabel Label_Number;
    private UILabel Label_priceunit;
    private UILabel Label_Title;

    private int m_iItemCost = 0; //购买的道具价格
    private byte m_byteItemIniQuant = 0;//起始数量
    private string m_strItemName;

    /// <summary>
    /// Which operation the dialog performs; it picks both the inventory arrays read in
    /// OnShowStateChange and the request sent in DoConfirmSetQuant. Disappear resets it to None.
    /// </summary>
    private E_ThrowOrDropType SetKind;
    /// <summary>
    /// Which panel Appear shows; only LinkAppearBlackOne sets it to BlackOne, and Disappear sets it
    /// back to Default.
    /// </summary>
    private E_ThrowOrDropNumFormType FormKind = E_ThrowOrDropNumFormType.Default;

    /// <summary>
    /// First holds the largest count allowed, set by SetInputQuantAndMoveNum, then the count the
    /// player confirmed; typed values above it are rejected in DoConfirmSetQuant.
    /// </summary>
    private int i_byMoveNum = 0;
    /// <summary>
    /// Depending on SetKind, these indexes point into Thing or Storage50Space; 0 is the cleared
    /// value and makes the bag-to-bag branch of OnShowStateChange return early.
    /// </summary>
    private byte m_bySIdx = 0; //来源格子
    private byte m_byDIdx = 0; //目的格子

    private Transform m_Tf_DropItemParents;
    /// <summary>
    /// On first read it is found lazily under Go_Active if OnCreateDo did not already set it; a set
    /// replaces the cached transform.
    /// </summary>
    public Transform Tf_DropItemParents
    {
        get
        {
            if (this.m_Tf_DropItemParents == null)
            {
                this.m_Tf_DropItemParents = this.Go_Active.transform.Find("DropItemParents");
            }
            return this.m_Tf_DropItemParents;
        }
        set { this.m_Tf_DropItemParents = value; }
    }
   

    #endregion private Define

    /// <summary>
    /// 获取窗体名称：Form_ThrowOrDropNum
    /// </summary>
    public override string MyObjName
    {
        get { return "Form_ThrowOrDropNum"; }
    }

    /// <summary>
    /// Looks up each control by child name and binds buttons by handler-method name strings, so
    /// renaming a child in the prefab or one of the handler methods leaves that control unbound; a
    /// missing child is skipped rather than reported.
    /// </summary>
    public override void OnCreateDo()
    {
        // Without a shown object nothing is bound and every control field stays null.
        if (!FShowObj) return;

        Form_ThrowOrDropQuant = FShowObj;

        Transform tfTemp = Form_ThrowOrDropQuant.transform.Find("Go_SetActive");
        // If Go_SetActive is absent the method stops here, leaving both panels unbound.
        if (tfTemp == null) return;
        Go_Active = tfTemp.gameObject;
        // A UIPanel with a higher depth is drawn above those with lower depth, so this fixed value
        // decides what the dialog overlaps.
        UIPanel panel = tfTemp.GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.depth = 20004;
        }

        tfTemp = Go_Active.transform.Find("Bg_ThrowOrDropNum");
        if (tfTemp != null)
        {
            Tf_Bg_ThrowOrDropNum = tfTemp;
        }

        tfTemp = Go_Active.transform.Find("DropItemParents");
        if (tfTemp != null)
        {
            Tf_DropItemParents = tfTemp;
        }

        // Increase and Decrease sit under Go_ChangeQuant; if that child is missing, neither
        // stepper is bound.
        tfTemp = Tf_Bg_ThrowOrDropNum.Find("Go_ChangeQuant");
        if (tfTemp != null)
        {
            Tf_Go_ChangeQuant = tfTemp;
            tfTemp = Tf_Go_ChangeQuant.Find("Btn_Increase");
            if (tfTemp != null)
            {
                Btn_Increase = tfTemp.GetComponent<UIButton>();
                if (Btn_Increase != null)
                {
                    Btn_Increase.onClick.Add(new EventDelegate(this, "IncreaseNum"));
                }
            }

            tfTemp = Tf_Go_ChangeQuant.Find("Btn_Decrease");
            if (tfTemp != null)
            {
                Btn_Decrease = tfTemp.GetComponent<UIButton>();
                if (Btn_Decrease != null)
                {
                    Btn_Decrease.onClick.Add(new EventDelegate(this, "DecreaseNum"));
                }
            }
        }


        tfTemp = Tf_Bg_ThrowOrDropNum.Find("Btn_Confirm");
        if (tfTemp != null)
        {
            Btn_Confirm = tfTemp.GetComponent<UIButton>();
            if (Btn_Confirm != null)
            {
                // Both panels' confirm buttons call the same DoConfirmSetQuant, which branches on
                // FormKind.
                Btn_Confirm.onClick.Add(new EventDelegate(this, "DoConfirmSetQuant"));
            }
        }

        tfTemp = Tf_Bg_ThrowOrDropNum.Find("Btn_MoveOne");
        if (tfTemp != null)
        {
            Btn_MoveOne = tfTemp.GetComponent<UIButton>();
            if (Btn_MoveOne != null)
            {
                // Move-one sends exactly one item, whatever count is typed.
                Btn_MoveOne.onClick.Add(new EventDelegate(this, "MoveOne"));
            }
        }

        tfTemp = Tf_Bg_ThrowOrDropNum.Find("Btn_XClose");
        if (tfTemp != null)
        {
            Btn_XClose = tfTemp.GetComponent<UIButton>();
            if (Btn_XClose != null)
            {
                // Closing goes through Disappear, which also clears the stored slots and kind, so
                // no request is sent.
                Btn_XClose.onClick.Add(new EventDelegate(this, "Disappear"));
            }
        }

        // Input_Quant gets no listener; its text is read only when a confirm button is pressed.
        tfTemp = Tf_Bg_ThrowOrDropNum.Find("Input_Quant");
        if (tfTemp != null)
        {
            Input_Quant = tfTemp.GetComponent<UIInput>();
        }


        tfTemp = Go_Active.transform.Find("Bg_ThrowOrDropNum2");
        if (tfTemp != null)
        {
            Tf_Bg_ThrowOrDropNum2 = tfTemp;
            // All of the second panel's controls sit under its Background child; without it only
            // Tf_Bg_ThrowOrDropNum2 is set.
            Transform tf_Background = Tf_Bg_ThrowOrDropNum2.Find("Background");
            if (tf_Background != null)
            {
                Transform tfTemp2 = tf_Background;

                tfTemp = tfTemp2.Find("Btn_less");
                if (tfTemp != null)
                {
                    Btn_Less = tfTemp.GetComponent<UIButton>();
                    if (Btn_Less != null)
                    {
                        Btn_Less.onClick.Add(new EventDelegate(this, "LessNum1"));
                    }
                }
                tfTemp = tfTemp2.Find("Label_Title");
                if (tfTemp != null)
                {
                    Label_Title = tfTemp.GetComponent<UILabel>();
                }

                tfTemp = tfTemp2.Find("Btn_plus");
                if(tfTemp!=null)
                {
                    Btn_Plus = tfTemp.GetComponent<UIButton>();
                    if (Btn_Plus != null)
                    {
                        Btn_Plus.onClick.Add(new EventDelegate(this, "PlusNum1"));
                    }
                }

                tfTemp = tfTemp2.Find("Label_priceunit");
                if (tfTemp != null)
                {
                    Label_priceunit = tfTemp.GetComponent<UILabel>();
                }

                tfTemp = tfTemp2.Find("Btn_Confirm");
                if(tfTemp!=null)
                {
                    Btn_BlackFormConfirm = tfTemp.GetComponent<UIButton>();
                    if(Btn_BlackFormConfirm!=null)
                    {
                        // When FormKind is BlackOne, this confirm takes the path in
                        // DoConfirmSetQuant that reads Label_Number instead of the input field.
                        Btn_BlackFormConfirm.onClick.Add(new EventDelegate(this, "DoConfirmSetQuant"));
                    }
                }

                tfTemp = tfTemp2.Find("Btn_Cancel");
                if(tfTemp!=null)
                {
                    Btn_Cancel = tfTemp.GetComponent<UIButton>();
                    if(Btn_Cancel!=null)
                    {
                        Btn_Cancel.onClick.Add(new EventDelegate(this, "Disappear"));
                    }
                }

                tfTemp = tfTemp2.Find("Btn_Close");
                if(tfTemp!=null)
                {
                    Btn_BlackFormClose = tfTemp.GetComponent<UIButton>();
                    if(Btn_BlackFormClose!=null)
                    {
                        Btn_BlackFormClose.onClick.Add(new EventDelegate(this, "Disappear"));
                    }
                }

                tfTemp = tfTemp2.Find("Label_Number");
                if(tfTemp!=null)
                {
                    Label_Number = tfTemp.GetComponent<UILabel>();
                }

                tfTemp = tfTemp2.Find("Btn_plus10");
                if(tfTemp!=null)
                {
                    Btn_Plus10 = tfTemp.GetComponent<UIButton>();
                    if(Btn_Plus10!=null)
                    {
                        Btn_Plus10.onClick.Add(new EventDelegate(this, "PlusNum10"));
                    }
                }

                tfTemp = tfTemp2.Find("Btn_less10");
                if (tfTemp != null)
                {
                    Btn_Less10 = tfTemp.GetComponent<UIButton>();
                    if (Btn_Less10 != null)
                    {
                        Btn_Less10.onClick.Add(new EventDelegate(this, "LessNum10"));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills the panel for the stored SetKind and, for moves, computes the largest count that fits
    /// the destination slot, where a stack holds at most 50. The result goes to the input field and
    /// to i_byMoveNum through SetInputQuantAndMoveNum.
    /// </summary>
    public override void OnShowStateChange()
    {
        // Does nothing unless m_oShow is set.
        if (!m_oShow) return;

        // Slot contents below are read from the player's bag array Thing and storage array
        // Storage50Space at the stored indexes.
        Cplayer pMyPlayer = WL.InGamePlayer;

        switch (SetKind)
        {
            // Buying from an NPC store uses the second panel: the count label starts at the
            // initial quantity and the cost is recomputed for it.
            case E_ThrowOrDropType.NpcStore:
                {
                    g_Func.SetGOActive(Tf_Bg_ThrowOrDropNum, false);
                    g_Func.SetGOActive(Tf_Bg_ThrowOrDropNum2, true);

                    if(Label_Number!=null)
                    {
                        Label_Number.text = m_byteItemIniQuant.ToString();
                    }

                    if(Label_Title!=null)
                    {
                        Label_Title.text = string.Format("请选择购买 [FFFF37]{0:G}[FFFFFF] 数量", m_strItemName);
                    }

                    CountTempOneItemCost(m_byteItemIniQuant);
                }
                break;
            // These kinds set nothing here, so the input field and i_byMoveNum keep whatever
            // values they last held.
            case E_ThrowOrDropType.BuyItemStall:
                break;
            case E_ThrowOrDropType.EightTwelve:
                break;
            case E_ThrowOrDropType.ItemToGarage:                //个人背包物品移动到DEPOT仓库

                // With an empty destination, the whole source stack may move. Otherwise equipment
                // gets 0 and other items are capped so the destination reaches at most 50. For
                // example, 30 in the bag slot onto 35 in storage gives 65, which is not below 50,
                // so the count is 50 − 35 = 15. Item IDs are not compared in this case.
                if (pMyPlayer.Storage50Space[m_byDIdx].Quant == 0)
                {
                    SetInputQuantAndMoveNum(pMyPlayer.Thing[m_bySIdx].Quant);
                }
                else
                {
                    if (DataMgrs.ItemData.IsEquipItemId(pMyPlayer.Thing[m_bySIdx].ID))
                    {
                        SetInputQuantAndMoveNum(0);
                    }
                    else
                    {
                        if (pMyPlayer.Thing[m_bySIdx].Quant + pMyPlayer.Storage50Space[m_byDIdx].Quant < 50)
                        {
                            SetInputQuantAndMoveNum(pMyPlayer.Thing[m_bySIdx].Quant);
                        }
                        else
                        {
                            SetInputQuantAndMoveNum(50 - pMyPlayer.Storage50Space[m_byDIdx].Quant);
                        }
                    }
                }

                break;
            // Same rule with the direction reversed: storage slot m_bySIdx into bag slot m_byDIdx.
            case E_ThrowOrDropType.GarageToItem:                 //DEPOT仓库移动到背包
                if (pMyPlayer.Thing[m_byDIdx].Quant == 0)
                {
                    SetInputQuantAndMoveNum(pMyPlayer.Storage50Space[m_bySIdx].Quant);
                }
                else
                {
                    if (DataMgrs.ItemData.IsEquipItemId(pMyPlayer.Storage50Space[m_bySIdx].ID))
                    {
                        SetInputQuantAndMoveNum(0);
                    }
                    else
                    {
                        if (pMyPlayer.Storage50Space[m_bySIdx].Quant + pMyPlayer.Thing[m_byDIdx].Quant < 50)
                        {
                            SetInputQuantAndMoveNum(pMyPlayer.Storage50Space[m_bySIdx].Quant);
                        }
                        else
                        {
                            SetInputQuantAndMoveNum(50 - pMyPlayer.Thing[m_byDIdx].Quant);
                        }
                    }
                }
                break;
            // Move inside storage: both indexes point into Storage50Space.
            case E_ThrowOrDropType.MoveGarage:
                if (pMyPlayer.Storage50Space[m_byDIdx].Quant == 0)
                {
                    SetInputQuantAndMoveNum(pMyPlayer.Storage50Space[m_bySIdx].Quant);
                }
                else
                {
                    if (DataMgrs.ItemData.IsEquipItemId(pMyPlayer.Storage50Space[m_bySIdx].ID))
                    {
                        SetInputQuantAndMoveNum(0);
                    }
                    else
                    {
                        if (pMyPlayer.Storage50Space[m_bySIdx].Quant + pMyPlayer.Storage50Space[m_byDIdx].Quant < 50)
                        {
                            SetInputQuantAndMoveNum(pMyPlayer.Storage50Space[m_bySIdx].Quant);
                        }
                        else
                        {
                            SetInputQuantAndMoveNum(50 - pMyPlayer.Storage50Space[m_byDIdx].Quant);
                        }
                    }
                }
                break;

            // Only the bag-to-bag kinds listed below get a count here; any other kind leaves the
            // input and i_byMoveNum unchanged.
            default:
                {
                    if (SetKind == E_ThrowOrDropType.GridToGrid || SetKind == E_ThrowOrDropType.GridToGround
                    || SetKind == E_ThrowOrDropType.UseItem || SetKind == E_ThrowOrDropType.Compound
                    || SetKind == E_ThrowOrDropType.Delivery)
                    {
                        // A byte is never negative, so this returns only for a slot index of 0;
                        // the return also skips setting Go_Active's state at the end.
                        if (m_bySIdx <= 0 || m_byDIdx <= 0)
                        {
                            return;
                        }

                        if (pMyPlayer.Thing[m_byDIdx].Quant == 0)
                        {
                            SetInputQuantAndMoveNum(pMyPlayer.Thing[m_bySIdx].Quant);
                        }
                        else
                        {
                            if (DataMgrs.ItemData.IsEquipItemId(pMyPlayer.Thing[m_bySIdx].ID))
                            {
                                SetInputQuantAndMoveNum(0);
                            }
                            else
                            {
                                // Unlike the storage cases, the stack cap applies only when both
                                // slots hold the same item ID. Moving 20 onto 40 of the same ID
                                // gives 60, capped to 10; onto a different item, all 20 are
                                // offered.
                                if (pMyPlayer.Thing[m_bySIdx].ID == pMyPlayer.Thing[m_byDIdx].ID)
                                {
                                    if (pMyPlayer.Thing[m_bySIdx].Quant + pMyPlayer.Thing[m_byDIdx].Quant < 50)
                                    {
                                        SetInputQuantAndMoveNum(pMyPlayer.Thing[m_bySIdx].Quant);
                                    }
                                    else
                                    {
                                        SetInputQuantAndMoveNum(50 - pMyPlayer.Thing[m_byDIdx].Quant);
                                    }
                                }
                                else
                                {
                                    SetInputQuantAndMoveNum(pMyPlayer.Thing[m_bySIdx].Quant);
                                }
                            }
                        }
                        break;
                    }
                }
                break;
        }

        // Every path that reaches here makes Go_Active follow Visible.
        g_Func.SetGOActive(Go_Active, Visible);
    }

    /// <summary>
    /// 设置输入数量和移动数量
    /// </summary>
    /// <param name="iQuant"></param>
    private void SetInputQuantAndMoveNum(int iQuant)
    {
        // Writes the same count to the visible field and to i_byMoveNum; a later confirm treats
        // the latter as the maximum.
        Input_Quant.value = iQuant.ToString();
        i_byMoveNum = iQuant;
    }

    #region Logic Function

    /// <summary>
    /// 设置层次，打开窗口
    /// </summary>
    /// <param name="EType"></param>
    /// <param name="bySIdx"></param>
    /// <param name="byDIdx"></param>
    public void SetMoveToWhitchGrid(E_ThrowOrDropType EType, byte bySIdx, byte byDIdx)
    {
        // Kind and slots are stored before the checks, so a refused open still leaves them set
        // until the next Disappear.
        SetKind = EType;
        m_bySIdx = bySIdx;
        m_byDIdx = byDIdx;

        Cplayer pMyPlayer = WL.InGamePlayer;
        switch (EType)
        {
            case E_ThrowOrDropType.GridToGrid:
            case E_ThrowOrDropType.Compound:                //合成
            case E_ThrowOrDropType.ItemToGarage:
            case E_ThrowOrDropType.ItemToMiniThing:
                {
                    // A nonzero lock-check result refuses without a message; the idle and in-use
                    // checks below show one.
                    if (WL.GameManager.ThingManage.IsClientLockCheck(bySIdx, true, 0) != 0)
                    {
                        return;
                    }

                    if (!WL.GameManager.ThingManage.ThingIsIdle(bySIdx))
                    {
                        AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 2);
                        return;
                    }

                    // The item in the source bag slot must not be in use, meaning isUsed must be
                    // None.
                    if (pMyPlayer.Thing[m_bySIdx].isUsed != E_TrafficUse.None)
                    {
                        AC_shortMsgForm.showMsg("请先将东西收起来，才可以存入！", 2);
                        return;
                    }
                }
                break;
            case E_ThrowOrDropType.MoveGarage:
                {
                    // For storage moves, the lock state comes from UI_StorageGrid50Form's per-slot
                    // image: a selected slot refuses silently, a locked one with a message.
                    if (UI_StorageGrid50Form.ItemImage[bySIdx].SelectedKind != Game.Const.gLockConst.SelectedKind_None)
                    {
                        return;
                    }

                    if (UI_StorageGrid50Form.ItemImage[bySIdx].isLockKind != Game.Const.gLockConst.Lock_None)
                    {
                        AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 2);
                        return;
                    }
                }
                break;
            default:
                break;
        }

        // The count is computed before Appear; Appear then shows the panel for FormKind, which is
        // Default after any Disappear.
        OnShowStateChange();
        Appear();
    }

    /// <summary>
    /// 窗体显示
    /// </summary>
    public override void Appear()
    {
        // Nothing is shown on the login screen or with no scene, and the panel switching below is
        // skipped as well.
        if (WL.GameManager.CurrGameStatus.SceneStatus != E_GameScene.LoginScreen
            && WL.GameManager.CurrGameStatus.SceneStatus != E_GameScene.None)
        {
            base.Appear();
            // Only Default and BlackOne switch panels; any other FormKind value shows the form
            // without touching either panel.
            switch (FormKind)
            {
                case E_ThrowOrDropNumFormType.Default:
                    {
                        g_Func.SetGOActive(Tf_Bg_ThrowOrDropNum, true);
                        g_Func.SetGOActive(Tf_Bg_ThrowOrDropNum2, false);
                    }
                    break;
                // Each time it appears, BlackOne resets the count label to the starting quantity
                // and recomputes the cost.
                case E_ThrowOrDropNumFormType.BlackOne:
                    {
                        g_Func.SetGOActive(Tf_Bg_ThrowOrDropNum, false);
                        g_Func.SetGOActive(Tf_Bg_ThrowOrDropNum2, true);

                        if (Label_Number != null)
                        {
                            Label_Number.text = m_byteItemIniQuant.ToString();
                        }

                        CountTempOneItemCost(m_byteItemIniQuant);
                    }
                    break;

            }
        }
    }

    /// <summary>
    /// Clears all per-use state so the next opening starts fresh: slots, price, starting count,
    /// item name, kind and panel type.
    /// </summary>
    public override void Disappear()
    {
        base.Disappear();
        m_byDIdx = 0;
        m_bySIdx = 0;
        m_iItemCost = 0;
        m_byteItemIniQuant = 0;
        // The name falls back to 道具, which the title below then shows.
        m_strItemName = "道具";

        // This is checked before FormKind is reset below, so the cost and title of the second
        // panel are reset only after a BlackOne use.
        if (FormKind == E_ThrowOrDropNumFormType.BlackOne)
        {
            if (Label_priceunit != null)
            {
                Label_priceunit.text = string.Format("[FFFF37]{0:D}[FFFFFF]金币", 0);
            }

            if (Label_Title != null)
            {
                Label_Title.text = string.Format("请选择购买 [FFFF37]{0:G}[FFFFFF] 数量", m_strItemName);
            }
        }
        FormKind = E_ThrowOrDropNumFormType.Default;
        SetKind = E_ThrowOrDropType.None;

    }

    /// <summary>
    /// Opens the second panel for buying. It stores the unit price, name and starting count and
    /// sets the title; Appear then shows the panel and computes price × starting count.
    /// OnShowStateChange is not called, so i_byMoveNum is set only when the player confirms.
    /// </summary>
    public void LinkAppearBlackOne(E_ThrowOrDropType eType, COneItemData OneItemInfo, byte byQuant)
    {
        SetKind = eType;
        FormKind = E_ThrowOrDropNumFormType.BlackOne;
        m_iItemCost = OneItemInfo.Price;
        m_strItemName = OneItemInfo.Name.ToString();
        m_byteItemIniQuant = byQuant;
        if (Label_Title != null)
        {
            Label_Title.text = string.Format("请选择购买 [FFFF37]{0:G}[FFFFFF] 数量", m_strItemName);
        }
        
        //把数值加载到输入数量
        Appear();
    }


    /// <summary>
    /// The four step handlers only fix the step size; LessNum and PlusNum do the work.
    /// </summary>
    private void LessNum1()
    {
        LessNum(1);
    }

    private void LessNum10()
    {
        LessNum(10);
    }

    private void PlusNum1()
    {
        PlusNum(1);
    }

    private void PlusNum10()
    {
        PlusNum(10);
    }

    /// <summary>
    /// Parses the count label as an int, subtracts, and clamps the result to no less than 3, so 7 −
    /// 10 = −3 becomes 3. If the label does not parse, nothing changes.
    /// </summary>
    private void LessNum(byte byNum)
    {
        if(Label_Number!=null)
        {
            string strQuant=Label_Number.text;
            bool flag = false;
            int iQuant;
            flag = int.TryParse(strQuant, out iQuant);
            if(flag)
            {
                iQuant -= byNum;

                if(iQuant<=3)
                {
                    iQuant = 3;
                }

                Label_Number.text = iQuant.ToString();
                // The cost is recomputed on every step so the price label matches Label_Number.
                CountTempOneItemCost((byte)iQuant);
            }
        }

    }

    /// <summary>
    /// Parses the count as a byte, adds, and caps at 50 with a message, so 45 + 10 = 55 becomes 50.
    /// From 50, every press stays at 50 and shows the message again. If the label does not parse as
    /// a byte, nothing changes.
    /// </summary>
    private void PlusNum(byte byNum)
    {
        if (Label_Number != null)
        {
            string strQuant = Label_Number.text;
            bool flag = false;
            byte byQuant;
            flag = byte.TryParse(strQuant, out byQuant);
            if (flag)
            {
                byQuant += byNum;

                if (byQuant >= 50)
                {
                    AC_shortMsgForm.showMsg("已达最大数量", 2);
                    byQuant = 50;
                }

                Label_Number.text = byQuant.ToString();
                CountTempOneItemCost(byQuant);
            }
        }
    }

    private void CountTempOneItemCost(byte byQuant)
    {
        // Total cost is unit price times count; a price of 120 and a count of 5 show 600.
        int finalcost = m_iItemCost*byQuant;

        if(Label_priceunit!=null)
        {
            Label_priceunit.text =string.Format("[FFFF37]{0:D}[FFFFFF]金币", finalcost);
        }
    }

    /// <summary>
    /// Confirms with a fixed count of 1, skipping the typed-value check of the default panel.
    /// </summary>
    private void MoveOne()
    {
        DoConfirmSetQuant(true);
    }

    /// <summary>
    /// 减一个
    /// </summary>
    private void DecreaseNum()
    {
        // Steps the typed value down without changing i_byMoveNum, so the limit stays the one
        // OnShowStateChange set.
        if (Input_Quant != null)
        {
            string strQuant = Input_Quant.value;
            bool flag = false;
            byte byQuant;
            flag = byte.TryParse(strQuant, out byQuant);
            if (flag)
            {
                // At 1 or 0 the value is set to 1 with a message, so a 0 offered for equipment
                // becomes 1 here.
                if (byQuant <= 1)
                {
                    AC_shortMsgForm.showMsg("已达最小数量", 2);
                    byQuant = 1;
                }
                else
                {
                    byQuant--;
                }

                Input_Quant.value = byQuant.ToString();
            }
        }
    }

    /// <summary>
    /// 加一个
    /// </summary>
    private void IncreaseNum()
    {
        if (Input_Quant != null)
        {
            string strQuant = Input_Quant.value;
            bool flag = false;
            byte byQuant;
            flag = byte.TryParse(strQuant, out byQuant);
            if (flag)
            {
                byQuant++;

                // The cap here is the stack size, not i_byMoveNum, so a value above the computed
                // maximum is only caught on confirm.
                if (byQuant >= 50)
                {
                    AC_shortMsgForm.showMsg("已达最大数量", 2);
                    byQuant = 50;
                }

                Input_Quant.value = byQuant.ToString();
            }
        }
    }

    /// <summary>
    /// 确定设置
    /// </summary>
    private void DoConfirmSetQuant(bool bMoveOne = false)
    {
        // Settles the count, sends the request for SetKind, then closes. The count comes from
        // Label_Number for BlackOne, from Input_Quant for Default, or is fixed at 1 when bMoveOne
        // is set.
        Cplayer pMyPlayer = WL.InGamePlayer;

        string strQuant = Input_Quant.value;
        bool flag = false;
        byte byQuant;

        if (FormKind == E_ThrowOrDropNumFormType.BlackOne)
        {
            strQuant = Label_Number.text;
            // If the label does not parse, i_byMoveNum keeps its previous value.
            flag = byte.TryParse(strQuant, out byQuant);
            if (flag)
            {
                i_byMoveNum = byQuant;
            }
        }
        else if (FormKind == E_ThrowOrDropNumFormType.Default)
        {
            if (bMoveOne == false)
            {
                flag = byte.TryParse(strQuant, out byQuant);
                if (flag) //input right num
                {
                    // Typed values above the computed maximum are not sent: the field is reset to
                    // the maximum and the dialog stays open. With a maximum of 15, typing 20 shows
                    // 15 again and sends nothing, while typing 12 sends 12.
                    if (byQuant <= i_byMoveNum)         //小于最大数量
                    {
                        i_byMoveNum = byQuant;
                    }
                    else //大于最大数量
                    {
                        Input_Quant.value = i_byMoveNum.ToString();
                        return;
                    }
                }
                else                    //输入错误
                {
                    // Empty or non-numeric text, or a value outside 0–255, also resets the field
                    // and keeps the dialog open.
                    Input_Quant.value = i_byMoveNum.ToString();
                    return ;
                }
            }
        }

        switch (SetKind)
        {
            case E_ThrowOrDropType.NpcStore:
                {
                    if (Game.Logic.UIHandle.NpcStoreForm != null)
                    {
                        // The store receives the change from the starting count, not the total, so
                        // starting at 3 and confirming 8 passes 5.
                        Game.Logic.UIHandle.NpcStoreForm.DoSelectMultiNum(i_byMoveNum - m_byteItemIniQuant);
                    }
                }
                break;
            // These kinds send nothing and only close the dialog.
            case E_ThrowOrDropType.BuyItemStall:
                break;
            case E_ThrowOrDropType.EightTwelve:
                break;
            default:
                {
                    // Move-one sends 1 for the kinds that have a sender here; the rest close
                    // without a request.
                    if (bMoveOne)
                    {
                        switch (SetKind)
                        {
                            case E_ThrowOrDropType.GridToGrid:                           //BAG->BAG
                                WL.GameManager.ThingManage.SedMoveItem(m_bySIdx, (byte)1, m_byDIdx, true);
                                break;
                            case E_ThrowOrDropType.GridToGround:                        //丢在地上
                                WL.GameManager.ThingManage.SedThrowThing(m_bySIdx, (byte)1);
                                break;
                            case E_ThrowOrDropType.UseItem:                             //USE
                                WL.GameManager.ThingManage.SedUseItem(m_bySIdx, (byte)1, 0);
                                break;
                            case E_ThrowOrDropType.Compound:
                                break;
                            case E_ThrowOrDropType.Delivery:
                                break;
                            case E_ThrowOrDropType.Recycle:
                                break;
                            case E_ThrowOrDropType.GarageToItem:                        //DEPOT->BAG
                                UI_StorageGrid50Form.SendMoveGarageToItem(m_bySIdx, m_byDIdx, (byte)1, true);
                                break;
                            case E_ThrowOrDropType.ItemToGarage:                     //BAG->DEPOT
                                UI_StorageGrid50Form.SendMoveItemToGarage(m_bySIdx, m_byDIdx, (byte)1, true);
                                break;
                            case E_ThrowOrDropType.MoveGarage:
                                UI_StorageGrid50Form.SendMoveGarageItem(m_bySIdx, m_byDIdx, (byte)1, true);
                                break;
                            case E_ThrowOrDropType.MiniThingToItem:                  //小包裹里面拿到背包里面
                                break;
                            case E_ThrowOrDropType.ItemToMiniThing:                  //背包放到小包裹里面
                                break;
                            case E_ThrowOrDropType.MoveMiniThing:                    //小包裹内部移动
                                break;
                        }
                    }
                    else
                    {
                        //检查  背包--->背包物品合成
                        if (SetKind == E_ThrowOrDropType.GridToGrid || SetKind == E_ThrowOrDropType.GridToGround
                        || SetKind == E_ThrowOrDropType.UseItem  || SetKind == E_ThrowOrDropType.Compound
                        || SetKind == E_ThrowOrDropType.Delivery)
                        {
                            // For bag-source kinds the count is cut to what the source slot holds
                            // now, so the sent count never exceeds the slot's current quantity.
                            if (pMyPlayer.Thing[m_bySIdx].Quant < i_byMoveNum)
                            {
                                i_byMoveNum = pMyPlayer.Thing[m_bySIdx].Quant;
                            }
                        }

                        // A count of 0, as set for equipment onto an occupied slot, sends nothing
                        // but still closes.
                        if (i_byMoveNum > 0)
                        {
                            switch (SetKind)
                            {
                                case E_ThrowOrDropType.GridToGrid:                           //BAG->BAG
                                    WL.GameManager.ThingManage.SedMoveItem(m_bySIdx, (byte)i_byMoveNum, m_byDIdx,true);
                                    break;
                                case E_ThrowOrDropType.GridToGround:                        //丢在地上
                                    WL.GameManager.ThingManage.SedThrowThing(m_bySIdx, (byte)i_byMoveNum);
                                    break;
                                case E_ThrowOrDropType.UseItem:                             //USE
                                    WL.GameManager.ThingManage.SedUseItem(m_bySIdx, (byte)i_byMoveNum, 0);
                                    break;
                                case E_ThrowOrDropType.Compound:
                                    break;
                                case E_ThrowOrDropType.Delivery:
                                    break;
                                case E_ThrowOrDropType.Recycle:
                                    break;
                                case E_ThrowOrDropType.GarageToItem:                        //DEPOT->BAG
                                    UI_StorageGrid50Form.SendMoveGarageToItem(m_bySIdx, m_byDIdx, (byte)i_byMoveNum, true);
                                    break;
                                case E_ThrowOrDropType.ItemToGarage:                     //BAG->DEPOT
                                    UI_StorageGrid50Form.SendMoveItemToGarage(m_bySIdx, m_byDIdx, (byte)i_byMoveNum, true);
                                    break;
                                case E_ThrowOrDropType.MoveGarage:
                                    UI_StorageGrid50Form.SendMoveGarageItem(m_bySIdx, m_byDIdx, (byte)i_byMoveNum, true);
                                    break;
                                case E_ThrowOrDropType.MiniThingToItem:                  //小包裹里面拿到背包里面
                                    break;
                                case E_ThrowOrDropType.ItemToMiniThing:                  //背包放到小包裹里面
                                    break;
                                case E_ThrowOrDropType.MoveMiniThing:                    //小包裹内部移动
                                    break;
                            }
                        }
                    }
                }
                break;
        }

        // Every path that gets past the count checks closes the dialog and clears its state.
        Disappear();
    }

    /// <summary>
    /// 退出时，触发已经勾选的 UIToggle
    /// </summary>
    public void TriggerAllCheckedBox()
    {
        // Closes the dialog if it is showing, then passes one system switch flag to the quantity
        // check boxes of the item and compound forms. If Flags.Systems is null, it returns before
        // closing anything.
        if (Game.Logic.Flags.Systems == null) return;
        // The flag counts as on only when entry 11 of SwitchFlagAry equals 1.
        bool bQuantFlag = (Game.Logic.Flags.Systems.SwitchFlagAry[11] == 1);

        if (FShowObj && Visible)
        {
            Disappear();
        }

        // Each form is updated only if it exists; either may be null without affecting the other.
        if(Game.Logic.UIHandle.UI_ItemForm!=null)
        {
            Game.Logic.UIHandle.UI_ItemForm.SetQuantCheckBox(bQuantFlag);
        }

        if(Game.Logic.UIHandle.UI_ComPoundForm!=null)
        {
            Game.Logic.UIHandle.UI_ComPoundForm.SetQuantCheckBox(bQuantFlag);
        }
    }

    #endregion Logic Function
}
