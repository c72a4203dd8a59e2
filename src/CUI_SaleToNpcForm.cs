/*
 * Shows a window for selling the player's items to an NPC, in which clicked grid slots are marked
 * for sale and confirm sends them to the server. OnCreateDo runs LinkAllObj, which finds the
 * labels, wires the buttons and builds the item grids with a click handler that routes to
 * DoSelectOne. Each accepted click toggles a slot's SelectedKind between 0 and 3 and calls
 * OnShowStateChange, which recomputes the total through CalcTotalSaleGold. That method also
 * refreshes mTotalSaleGridNum, the count OnClickConfirm checks before it builds the sale message.
 * mStoreKind defaults to Thing and changes only through Appear(E_NpcStoreKind).
 */
using Game.Connect;
using Game.Data;
using static Game.Data.DataMgrs;
using Game.Logic;
using static Game.Logic.UIHandle;
using Game.Type;
using Game.Utility;
using UnityEngine;

/// <summary>
/// Npc贩卖道具物品窗口类
/// </summary>
public class CUI_SaleToNpcForm : CUI_ItemGridForm
{
    #region Fields
    [SerializeField, Tooltip("提示文字标签")]
    private UISprite mPicWordSaleKind;
    [SerializeField, Tooltip("持有金钱数字标签")]
    private UILabel mLabCurrentGold;
    [SerializeField, Tooltip("出售总金额数字标签")]
    private UILabel mLabSumSaleGold;
    [SerializeField, Tooltip("贩卖的上限金币")]
    private UILabel mLab_Gold;
    //------------------------------------------------------
    private int mTotalSaleGridNum = 0;
    private E_NpcStoreKind mStoreKind = E_NpcStoreKind.Thing;
    #endregion

    #region Properties
    /// <summary>
    /// Grid source is the current player's thing array, or null when no player is in game.
    /// </summary>
    protected override Game.Type.Thing.CBaseThing[] FRefThingAry
    {
        get
        {
            if (WL.InGamePlayer != null)
            {
                return WL.InGamePlayer.Thing;
            }
            else
            {
                return null;
            }
        }
    }
    public override float C_GridStartX
    {
        get
        {
            return 0;
        }
    }

    public override float C_GridStartY
    {
        get
        {
            return 0;
        }
    }

    public override string MyObjName
    {
        get { return "Form_SaleToNpc"; }
    }
    #endregion

    #region Core Methods
    /// <summary>
    /// Finds the labels, wires the buttons and creates the grids once, when the form is created.
    /// </summary>
    public override void OnCreateDo()
    {
        LinkAllObj();
    }

    public override void OnShowStateChange()
    {
        //在Npc关闭时关闭本窗口
        if (WL.GameManager.EventManage.DoingEvent == false)
        {
            // The early return also skips every label refresh below.
            if (Visible)
            {
                Visible = false;
            }
            return;
        }

        if (mPicWordSaleKind != null)
        {
            //更新提示文字
            mPicWordSaleKind.spriteName = "Word_" + this.mStoreKind.ToString();
        }
        //--------------------------
        if (mLabCurrentGold != null)
        {
            if (WL.InGamePlayer != null)
            {
                mLabCurrentGold.text = WL.InGamePlayer.Gold.ToString();
            }
            else
            {
                mLabCurrentGold.text = "0";
            }
        }
        //----------------------------
        if (mLabSumSaleGold != null)
        {
            //刷新出售金额
            mLabSumSaleGold.text = CalcTotalSaleGold().ToString();
        }
        //--卖给Npc上限的额度
        Cplayer _Char = WL.InGamePlayer;
        // The remaining allowance shown is Income minus what the player has already sold plus the
        // current selection. For example, 10000 − (7000 + 4000) gives −1000, which is clamped and
        // shown as 0.
        if (_Char != null && mLab_Gold != null)
        {
            string strTxt = string.Empty;
            rTradeRules _TradeRule = WL.GameManager.GetTradeRuleData(E_TradeRuleKind.SellToNpc);
            // An Income of zero or less means no cap, so the label reads the unlimited text
            // instead.
            if (_TradeRule.Income > 0)
            {
                float _f = 0;
                try
                {
                    _f = (_TradeRule.Income - (_Char.SellToNpcTradeRule + CalcTotalSaleGold()));
                    if (_f < 0)
                    {
                        _f = 0;
                    }
                }
                catch
                {
                    _f = 0;
                }
                // Whole gold only: the float is floored before display.
                strTxt = ((int)(Mathf.FloorToInt(_f))).ToString();
            }
            else
            {
                strTxt = "无限制";
            }

            g_Func.SetLabelShow(mLab_Gold, strTxt);
        }
        // Redraws slot images so selection marks match the new state.
        if (m_oShow != null)
        {
            UI_ItemForm.UpdateItemImage();
        }
    }

    /// <summary>
    /// Sets the store kind first, because the selling check in DoSelectOne and the last byte of the
    /// sale message both depend on it.
    /// </summary>
    public void Appear(E_NpcStoreKind eKind)
    {
        mStoreKind = eKind;
        base.Appear();
    }

    public override void Disappear()
    {
        // Runs only for a visible form. It re-enables server event requests and unmarks every
        // selected slot, so no marks carry over to the next opening.
        if (Visible == true)
        {
            WL.GameManager.EventManage.IsCanAskServerEvent = true;
            ClearSelected();
        }

        base.Disappear();

        if (CMainForm.Instance != null)
        {
            CMainForm.Instance.ShowPopItemInfo(false, null, E_PopInfoShowkind.None, true, true);
        }
    }
    #endregion

    #region Protected Methods
    void Start()
    {
        m_bCloseDestroyed = true;
    }
    #endregion

    #region Private Methods
    void FirstGridInitDelg()
    {
        UIEventTrigger trigger = go_ItemGrid.GetComponent<UIEventTrigger>();
        if (trigger != null)
        {
            // Each clicked grid passes its own GameObject, whose name DoSelectOne parses as the
            // slot number.
            EventDelegate _NewDelg = new EventDelegate(this, "DoSelectOne");
            //--加入序号入参
            _NewDelg.parameters[0] = new EventDelegate.Parameter(go_ItemGrid, "gameObject");
            //--
            trigger.onClick.Add(_NewDelg);
        }
        ItemImage[1].GroupedToggle.group = Game.Const.gFormConst.C_UIGrp_SaleNpc;
    }

    void Sub_BtnAddFunc(GameObject oParent, string strBtnName, string strMethodName)
    {
        UIButton _Button = g_Func.GetChildComponent<UIButton>(oParent, strBtnName);
        if (_Button != null)
        {
            // Clears the existing handlers before adding, so repeated calls don't stack duplicate
            // callbacks.
            _Button.onClick.Clear();
            _Button.onClick.Add(new EventDelegate(this, strMethodName));
        }
    }

    void LinkAllObj()
    {
        if (!m_oShow)
        {
            return;
        }
        Transform tf = m_oShow.transform.FindChild("Go_SetActive");
        if (!tf) { return; }
        mPicWordSaleKind = g_Func.GetChildComponent<UISprite>(tf.gameObject, "Pic_SaleKind");
        mLabCurrentGold = g_Func.GetChildComponent<UILabel>(tf.gameObject, "Lab_CurrentGold");
        mLabSumSaleGold = g_Func.GetChildComponent<UILabel>(tf.gameObject, "Lab_TotalSaleGold");
        mLab_Gold = g_Func.GetChildComponent<UILabel>(tf.gameObject, "Lab_Gold");

        g_Func.UIBtnAddClickMethod(tf.gameObject, "Btn_OK", this, "OnClickConfirm");
        g_Func.UIBtnAddClickMethod(tf.gameObject, "Btn_Close", this, "Disappear");
        g_Func.UIBtnAddClickMethod(tf.gameObject, "Btn_Close_s", this, "Disappear");

        // DoSelectOne, CalcTotalSaleGold, ClearSelected and OnClickConfirm all index ItemImage
        // from 1 to 50.
        DoCreateGrids(tf.gameObject, FirstGridInitDelg, E_FormType.SaleToNpc, E_Itemkind.Body, 0, 0, 10, 5);
    }

    /// <summary>
    /// 选择某一格
    /// </summary>
    /// <param name="oSele"></param>
    public void DoSelectOne(GameObject oSele)
    {
        if (!FShowObj) { return; }

        if (ItemImage == null)
        {
            return;
        }
        int _pos = 0;
        // Grid objects whose names aren't numbers are ignored.
        if (!int.TryParse(oSele.name, out _pos)) { return; }

        // Slots 1–25 and 26–50 open the item popup with different final arguments. Either way the
        // popup opens before the checks below, so even rejected items show their info.
        if (_pos > 0 && _pos < 26)
        {
            CMainForm.Instance.ShowPopItemInfo(true, ItemImage[_pos], E_PopInfoShowkind.SaleToNpc);
        }
        else if (_pos <= 50 && _pos > 25)
        {
            CMainForm.Instance.ShowPopItemInfo(true, ItemImage[_pos], E_PopInfoShowkind.SaleToNpc, false);
        }
        // A slot busy with another use is refused before its sellability is checked.
        if (!WL.GameManager.ThingManage.ThingIsIdle(_pos))
        {
            AC_shortMsgForm.showMsg("此物品已经被选做其他用途, 无法交易");
            return;
        }
        //无物品
        if (ItemImage[_pos] == null || ItemImage[_pos].ID <= 0)
        {
            return;
        }
        int _iRet = 0;
        // For any store kind other than Equip or Thing, _iRet stays 0 and the item counts as
        // sellable.
        switch (mStoreKind)
        {
            case E_NpcStoreKind.Equip:
                //可不可以卖给Npc
                _iRet = ItemData.IsCanSellEquipToNpc(ItemImage[_pos].ID);
                break;
            case E_NpcStoreKind.Thing:
                _iRet = ItemData.IsCanSellItemToNpc(ItemImage[_pos].ID);
                break;
        }
        // 0 means sellable. 1 and 255 each show their own message, and any other nonzero value is
        // rejected silently.
        switch (_iRet)
        {
            case 1:
                AC_shortMsgForm.showMsg("此物品不可卖给Npc");
                break;
            case byte.MaxValue:
                AC_shortMsgForm.showMsg("此Npc不收受此物品");
                break;
        }
        if (_iRet != 0)
        {
            return;
        }
        //处于选中状态
        switch (ItemImage[_pos].SelectedKind)
        {
            case 0:
                UI_ItemForm.ItemImage[_pos].SelectedKind = 3;
                UI_ItemForm.ItemImage[_pos].canDrag = false;
                break;
            case 3://选中的状态, 只有撤销了, 才可以点
                UI_ItemForm.ItemImage[_pos].SelectedKind = 0;
                UI_ItemForm.ItemImage[_pos].canDrag = true;
                break;
            default:
                return;
        }
        //刷新金额
        this.OnShowStateChange();
    }
    /// <summary>
    /// 刷新卖出金额
    /// </summary>
    /// <returns></returns>
    int CalcTotalSaleGold()
    {
        int iRet = 0;
        //卖出格子数
        mTotalSaleGridNum = 0;
        // Adds SellPrice × stack count for each marked slot that has a valid item. For example, a
        // stack of 3 at 50 and a single item at 200 give 350, with mTotalSaleGridNum at 2.
        for (int i = 1; i <= 50; i++)
        {
            if (ItemImage[i] == null || ItemImage[i].ID <= 0)
            {
                continue;
            }
            if (ItemImage[i].SelectedKind != 3)
            {
                continue;
            }
            COneItemData _data = ItemData.GetOneItem(ItemImage[i].ID);
            // Slots whose ID has no valid item data are neither counted nor priced.
            if (_data.ID <= 0)
            {
                continue;
            }
            mTotalSaleGridNum++;
            iRet += _data.SellPrice * ItemImage[i].number;
        }
        return iRet;
    }

    /// <summary>
    /// 清除选中
    /// </summary>
    void ClearSelected()
    {
        for (int i = 1; i <= 50; i++)
        {
            // Skips slots that aren't marked. Null slots fall through the first check but are
            // guarded by the second.
            if (UI_ItemForm.ItemImage[i] != null && UI_ItemForm.ItemImage[i].SelectedKind != 3)
            {
                continue;
            }
            if (UI_ItemForm.ItemImage[i] != null)
            {
                UI_ItemForm.ItemImage[i].SelectedKind = 0;
                UI_ItemForm.ItemImage[i].canDrag = true;
            }
        }
        UI_ItemForm.UpdateItemImage();
    }

    /// <summary>
    /// Message kind and command bytes passed to SedMessage for the sell request.
    /// </summary>
    const byte C_TradeKindByte = 27;
    const byte C_TradeCommandByte = 2;
    /// <summary>
    /// 点击确认按钮后
    /// </summary>
    void OnClickConfirm()
    {
        //选择至少选择一个
        if (mTotalSaleGridNum <= 0)
        {
            return;
        }
        //判断是否有剩余交易额度可用
        Cplayer _Char = WL.InGamePlayer;
        if (_Char == null)
        {
            return;
        }
        rTradeRules _TradeRule = WL.GameManager.GetTradeRuleData(E_TradeRuleKind.SellToNpc);
        // With a positive cap, the total is recomputed here, so the limit check uses current
        // selections rather than the last shown label.
        if (_TradeRule.Income > 0)
        {
            int iTotalCount = CalcTotalSaleGold();
            if ((_Char.SellToNpcTradeRule + iTotalCount) > _TradeRule.Income)
            {
                AC_shortMsgForm.showMsg("已超过今日贩卖金额", 1f);
                return;
            }
        }

        //----------发出贩卖命令
        string strSaleCommand = string.Empty;
        // The payload has one char per marked slot index in ascending order, then the store kind.
        // For example, slots 3 and 17 in an Equip store send ByteToChar(3), ByteToChar(17),
        // ByteToChar((byte)Equip).
        for (byte i = 1; i <= 50; i++)
        {
            if (UI_ItemForm.ItemImage[i] != null && UI_ItemForm.ItemImage[i].SelectedKind == 3)
            {
                strSaleCommand += CBaseConnect.ByteToChar(i);
            }
        }
        strSaleCommand += CBaseConnect.ByteToChar((byte)this.mStoreKind);
        WL.GameManager.FConnect.SedMessage(C_TradeKindByte,
            C_TradeCommandByte,
            strSaleCommand);

        //清除选中状态
        ClearSelected();
        //关闭详细TIP
        CMainForm.Instance.ShowPopItemInfo(false, null, E_PopInfoShowkind.None, true, true);
    }
    #endregion
}
