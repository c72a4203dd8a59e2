/*
 * Equipment-dismantling form. It shows inventory slots 1–50 in a grid and lets the player pick a
 * tool (item 34152 or 34155) and an item holding a magic spar, then sends the dismantle request to
 * the server. The selection lives in the shared CDismantleManager (mbyToolGridIdx,
 * mbyDismantleIdx, mEToolKind); the form reads and writes those fields and mirrors them with
 * per-slot focus sprites. OnCreateDo builds an icon, focus mark and quantity label for each slot
 * and routes each slot's click to SetSelectItem with its slot number. Appearing refreshes all
 * slots and restores tool focus and tool text. DoUse checks and sends the request; DoDisappear
 * clears the focus marks and the manager.
 */
using System;
using UnityEngine;
using Game;

public class CUI_DismantleForm : CBaseForm
{
    #region ConstData

    const string C_SuccessSound = "wav0152";//成功音效

    //Button 路径
    const string C_Buttons_Close = "Btn_Close";//关闭按钮
    const string C_Buttons_Btn_Determine = "Btn_determine";//确认按钮

    const string C_parent_Items_UIGrid = "background/parent_Items";//包裹物品UIGrid
    /// <summary>
    /// {0:D} writes the slot number as plain decimal, so slot 7 becomes parent_Item7/item_Empty.
    /// </summary>
    const string C_parent_Items_BG = "background/parent_Items/parent_Item{0:D}/item_Empty";//包裹物品
    const string C_parent_Items_FocusPic = "background/parent_Items/parent_Item{0:D}/item_Focus";//包裹物品Focus

    //EquipPic背景图
    const string C_EquipPicBG = "input";//修复装备图显示

    //Label
    const string C_Label_Title = "Label_Title";//标题
    const string C_Label_explain = "Label_explain";//说明

    #endregion

    #region PrivateData

    private UISprite m_EquipPic = null;//装备修复图显示

    /// <summary>
    /// Scale handed to SetItemPic for both the slot icons and the dismantle preview.
    /// </summary>
    private readonly Vector3 C_PicSize = Vector3.one * 1.5f;
    /// <summary>
    /// Local offset of each quantity label inside its slot's parent object.
    /// </summary>
    private readonly Vector3 C_ItemQuantPos = new Vector3(-17, -15, 0);

    private Cplayer m_Player = null;
    private CThingManage m_ThingManager = null;
    private CDismantleManager m_DismantleManager = null;

    private UILabel m_Label_Title;
    private UILabel m_Label_explain;

    /*UI grid物品索引数据*/
    public struct rItemObj
    {
        /// <summary>
        /// Local position of the slot's focus sprite, captured in OnCreateDo; ModifyItemPicPos
        /// offsets icons from this point.
        /// </summary>
        public Vector3 InitPos;//位置

        public UISprite ItemPic;//物品图
        public UISprite FocusPic;//聚焦图
        public UILabel Quant;//数量标签
    }
    /// <summary>
    /// Default 54×54 cell; OnCreateDo replaces it with the UIGrid's cell size when the grid is
    /// found. Used to shift multi-cell item icons.
    /// </summary>
    private Vector2 m_v2UIGridCellSize = new Vector2(54, 54);
    /// <summary>
    /// 51 entries so slot numbers 1–50 index directly; entry 0 is never filled and index 0 means
    /// "nothing selected".
    /// </summary>
    private rItemObj[] m_ItemObjList = new rItemObj[51];

    #endregion

    public CUI_DismantleForm()
    {
    }

    public override string MyObjName
    {
        get { return "Form_Dismantle"; }
    }

    /// <summary>
    /// The player is cached on first access; DoDisappear nulls m_Player so the next access re-reads
    /// WL.InGamePlayer.
    /// </summary>
    private Cplayer mPlayer
    {
        get
        {
            if (null == m_Player)
            {
                m_Player = WL.InGamePlayer;
            }

            return m_Player;
        }
    }

    private CThingManage mThingManager
    {
        get
        {
            // Caches only once WL.GameManager exists; before that it returns null and retries on
            // the next access.
            if ((null != WL.GameManager) && (null == m_ThingManager))
            {
                m_ThingManager = WL.GameManager.ThingManage;
            }

            return m_ThingManager;
        }
    }

    private CDismantleManager mDismantleManager
    { 
        get
        {
            if ((null != WL.GameManager) && (null == m_DismantleManager))
            {
                m_DismantleManager = WL.GameManager.DismantleManager;
            }

            return m_DismantleManager;
        }
    }

    #region Form Opertaion
    public override void OnCreateDo()
    {
        // Returning here leaves every slot entry empty; the later helpers check each sprite for
        // null.
        if (null == FShowObj)
        {
            return;
        }


        UIButton btn = null;
        UISprite _uipic = null;
        btn = Game.Utility.g_Func.GetChildComponent<UIButton>(FShowObj, C_Buttons_Close);
        if( null != btn )
        {
            btn.onClick.Clear();
            // The handler is bound by method name, and the list is cleared first so a repeated
            // create does not stack duplicate handlers.
            btn.onClick.Add(new EventDelegate(this, "DoDisappear"));
        }
        btn = Game.Utility.g_Func.GetChildComponent<UIButton>(FShowObj, C_Buttons_Btn_Determine);
        if( null != btn )
        {
            btn.onClick.Clear();
            btn.onClick.Add(new EventDelegate(this, "DoUse"));
        }

        _uipic = Game.Utility.g_Func.GetChildComponent<UISprite>(FShowObj, C_EquipPicBG);
        // The preview sprite is a new sibling of the "input" sprite, one depth above it, kept
        // hidden until a dismantle target is chosen.
        m_EquipPic = AddChild(_uipic, false);
        SetSpriteObjActive(m_EquipPic, false);

        EventDelegate ed;
        UIGrid item_grid = Game.Utility.g_Func.GetChildComponent<UIGrid>(FShowObj, C_parent_Items_UIGrid);
        if(null!=item_grid)
        {
            m_v2UIGridCellSize = new Vector2(item_grid.cellWidth, item_grid.cellHeight);
        }
        for (int i = 1; i < m_ItemObjList.Length; ++i )
        {
            // Slot i's empty-background sprite; its parent object carries the slot's UIButton.
            _uipic = Game.Utility.g_Func.GetChildComponent<UISprite>(FShowObj, string.Format(C_parent_Items_BG, i));
            if (null != _uipic && null != _uipic.transform.parent)
            {
                btn = Game.Utility.g_Func.GetComponent<UIButton>(_uipic.transform.parent.gameObject);
                if(null != btn)
                {
                    btn.onClick.Clear();
                    ed = new EventDelegate(this, "SetSelectItem");
                    // Storing i in the delegate's first parameter makes a click on slot i call
                    // SetSelectItem(i).
                    ed.parameters[0].value = i;
                    btn.onClick.Add(ed);
                }
            }

            m_ItemObjList[i].FocusPic = Game.Utility.g_Func.GetChildComponent<UISprite>(FShowObj, string.Format(C_parent_Items_FocusPic, i));

            if (null != m_ItemObjList[i].FocusPic)
            {
                if (null != _uipic)
                {
                    // Puts the focus mark one depth above the empty-slot background.
                    m_ItemObjList[i].FocusPic.depth = _uipic.depth + 1;//设置厚度
                }

                // The icon is created as a sibling of the focus mark at its position and one depth
                // above it, so the icon covers the mark.
                m_ItemObjList[i].ItemPic = AddChild(m_ItemObjList[i].FocusPic, false);
                SetSpriteObjActive(m_ItemObjList[i].ItemPic, false);//隐藏


                if ((null != m_ItemObjList[i].FocusPic) && (null != m_ItemObjList[i].FocusPic.transform.parent))
                {
                    // The quantity label sits under the slot's parent, one depth above the focus
                    // mark, drawn in black with the default font when a game manager exists.
                    m_ItemObjList[i].Quant = NGUITools.AddChild<UILabel>(m_ItemObjList[i].FocusPic.transform.parent.gameObject);
                    
                    if (null != WL.GameManager)
                    {
                        m_ItemObjList[i].Quant.trueTypeFont = WL.GameManager.DefaultFont;//设置为用默认字体
                    }
                    m_ItemObjList[i].Quant.color = Color.black;
                    m_ItemObjList[i].Quant.depth = m_ItemObjList[i].FocusPic.depth + 1;
                    // InitPos equals the icon's starting position because AddChild copied the
                    // focus mark's local position.
                    m_ItemObjList[i].InitPos = m_ItemObjList[i].FocusPic.transform.localPosition;

                    m_ItemObjList[i].Quant.transform.localPosition = C_ItemQuantPos;
                    Game.Utility.g_Func.SetLabelShow(m_ItemObjList[i].Quant, string.Empty);//初始化为空
                }

                // Focus marks start hidden; only the chosen tool and target slots show theirs.
                SetSpriteObjActive(m_ItemObjList[i].FocusPic, false);//隐藏
            }
        }

        

        //label标题说明
        m_Label_Title = Game.Utility.g_Func.GetChildComponent<UILabel>(FShowObj, C_Label_Title);
        m_Label_explain = Game.Utility.g_Func.GetChildComponent<UILabel>(FShowObj, C_Label_explain);

    }
    public override void OnShowStateChange()
    {
        if (null == FShowObj)
        {
            return;
        }

        // Only appearing triggers work here; the cleanup on closing happens in DoDisappear.
        if (Visible)
        {
            OnAppearDo();
        }
           else
           {
                
           }
    }

    //add child
    private UISprite AddChild(UISprite uipic , bool bActive)
    {
        // Creates a sprite under the same parent as uipic, with unit scale, depth one higher and
        // the same local position. It returns null when uipic or its parent is missing.
        UISprite _uipic = null;
        if (null != uipic && null != uipic.transform.parent)
        {
            _uipic = NGUITools.AddChild<UISprite>(uipic.transform.parent.gameObject);
            if (null != _uipic)
            {
                Game.Utility.g_Func.SetGOActive(_uipic.gameObject, bActive);
                _uipic.transform.localScale = Vector3.one;
                _uipic.depth = uipic.depth + 1;

                _uipic.transform.localPosition = uipic.transform.localPosition;
            }
        }

        return _uipic;
    }

    void OnAppearDo()
    {
        // Slots are refreshed first, then the tool's focus is switched on. The preview is hidden
        // because no target is shown on opening.
        FreshAllItemInfo();
        if (null != mDismantleManager)
        {
            SetGridFocusActive(mDismantleManager.mbyToolGridIdx, true);
        }

        SetSpriteObjActive(m_EquipPic, false);
        SetAndShowToolsInfo();
    }

    void DoDisappear()
    {
        //关闭选中的物品
        if (null != mDismantleManager)
        {
            // Both marks are turned off using the indexes read before Clear is called on the
            // manager.
            SetGridFocusActive(mDismantleManager.mbyDismantleIdx, false);//关闭即将拆除物体的Focus标记
            SetGridFocusActive(mDismantleManager.mbyToolGridIdx, false);//关闭即将拆除工具的Focus标记
            mDismantleManager.Clear();
        }
        if (null != CMainForm.Instance)
        {
            CMainForm.Instance.PopInfoClose();
        }
        // Forces mPlayer to fetch the player again next time.
        m_Player = null;
        Disappear();
    }

    void DoUse()
    {
        if (null == mPlayer)
        {
            return;
        }

        if (null == mThingManager)
        {
            return;
        }

        // Both indexes come from the manager, where SetSelectItem stores them.
        byte byIdx = mDismantleManager.mbyDismantleIdx;
        byte byToolIdx = mDismantleManager.mbyToolGridIdx;

        // A tool index of 0 means none chosen. A tool slot that has since emptied (ID 0) is
        // treated the same way.
        if (byToolIdx == 0 || mPlayer.Thing[byToolIdx].ID == 0)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("请选择拆卸工具", 1f);
            return;
        }

        // The target must be a slot from 1 to 50; 0 means no target is selected, and the method
        // returns without a message.
        if (byIdx == 0 || byIdx > 50)
        {
            return;
        }

        //取得物品和魔晶石资料
        if (Game.Logic.UIHandle.UI_ItemForm.ItemImage[byIdx].ID <= 0)//物品
        {
            return;
        }

        // Only an item carrying a magic spar can be dismantled; otherwise it returns silently.
        if (Game.Logic.UIHandle.UI_ItemForm.ItemImage[byIdx].MagicSparId == 0)
        {
            return;
        }

        ushort wItemID = (ushort)Game.Logic.UIHandle.UI_ItemForm.ItemImage[byIdx].ID;
        ushort wMagicStoneID = Game.Logic.UIHandle.UI_ItemForm.ItemImage[byIdx].MagicSparId;
        // FindEmpty is asked for room for the spar's ID; 0 means there is nowhere to put the
        // removed spar.
        byte byblank = mThingManager.FindEmpty(wMagicStoneID);//获取拆除后放置的空白处,这个位置必须有
        if (byblank == 0)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("最少要空出一格物品栏才可以使用", 1f);
            return;
        }

        // Any non-zero War_Style blocks the request with a message.
        if (mPlayer.War_Style != 0)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("战斗中不可修复装备", 1f);
            return;
        }

        //限时物品不可拆卸
        if (Game.Data.DataMgrs.ItemData.IsTimeItem(wItemID) != 0)
        {
            // A non-zero result from IsTimeItem refuses the item.
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此物品不可拆卸", 1f);
            return;
        }

        // Three characters, in order: target slot, tool slot, tool kind, each converted by
        // ByteToChar.
        string strParam = Game.Connect.CBaseConnect.ByteToChar(mDismantleManager.mbyDismantleIdx) +
                            Game.Connect.CBaseConnect.ByteToChar(mDismantleManager.mbyToolGridIdx) +
                            Game.Connect.CBaseConnect.ByteToChar((byte)mDismantleManager.mEToolKind);

        // Message 23/86 carries the request. The success sound plays right after sending, not on a
        // server reply.
        WL.GameManager.FConnect.SedMessage((byte)23, (byte)86, strParam);
        WL.PlaySEB(C_SuccessSound);

        //SetFocus
        SetSpriteObjActive(m_EquipPic, false);//隐藏拆卸物
        SetGridFocusActive(mDismantleManager.mbyDismantleIdx, false);//关闭即将拆除物体的Focus标记
        // Only the target is cleared; the tool stays selected, so another item can be dismantled
        // with it.
        mDismantleManager.mbyDismantleIdx = 0;
    }
    #endregion

    #region OtherMenthod
    /// <summary>
    /// Handles a click on any slot. An empty slot clears the target; a tool item becomes the tool;
    /// any other item is checked as a dismantle target.
    /// </summary>
    void SetSelectItem(int iItemIdx)
    {
        if (null == mPlayer)
        {
            return;
        }

        if (null == mThingManager)
        {
            return;
        }

        if (null == mDismantleManager)
        {
            return;
        }

        // Slots outside 1–50 are ignored.
        if (iItemIdx <= 0 || iItemIdx > 50)
        {
            return;
        }

        Game.Data.COneItemData soltData;
        bool bError = false;

        // The item ID is read from the player's Thing array, but the spar ID from
        // UI_ItemForm.ItemImage at the same slot.
        ushort wItemID = mPlayer.Thing[iItemIdx].ID;
        ushort wMagicStoneID = Game.Logic.UIHandle.UI_ItemForm.ItemImage[iItemIdx].MagicSparId;
        // The previous indexes are kept so their focus marks can be switched off before new ones
        // are set.
        byte byOldSolutionIdx = mDismantleManager.mbyDismantleIdx;
        byte byOldToolIdx = mDismantleManager.mbyToolGridIdx;
        CDismantleManager.E_ToolKind eOldToolKind = mDismantleManager.mEToolKind;

        if (wItemID == 0)
        {
            SetSpriteObjActive(m_EquipPic, false);//隐藏拆除物体的预览

            SetGridFocusActive(byOldSolutionIdx, false);//关闭选中即将拆除物体的Focus标记
            mDismantleManager.mbyDismantleIdx = 0;

            if (null != CMainForm.Instance)
            {
                CMainForm.Instance.PopInfoClose();
            }
            return;
        }
        CTCY_EquipImage _item_equipimage = Game.Logic.UIHandle.UI_ItemForm.ItemImage[iItemIdx];

        // The item popup opens before any check. Its fourth argument is true for slots 1–25 and
        // false for 26–50.
        CMainForm.Instance.ShowPopItemInfo(true, _item_equipimage, Game.Type.E_PopInfoShowkind.Dismantle, (iItemIdx <= 25), true);


        Game.Data.COneItemData _itemdata = Game.Data.DataMgrs.ItemData.GetOneItem(wItemID);
        // Unknown item data is only flagged here; it is reported after the tool and battle checks.
        if (_itemdata.ID == 0)
        {
            bError = true;
        }

        //拆卸工具选择
        if (_itemdata.ID == 34152 || _itemdata.ID == 34155)
        {
            // Choosing a tool moves focus from the old tool slot: 34152 gives Plier, 34155 gives
            // SmallPlier. Any existing target is kept.
            SetGridFocusActive(byOldToolIdx, false);//关闭选中即将拆除物体的Focus标记
            mDismantleManager.mbyToolGridIdx = (byte)iItemIdx;
            mDismantleManager.mEToolKind = CDismantleManager.E_ToolKind.Plier;
            if (_itemdata.ID == 34155)
            {
                mDismantleManager.mEToolKind = CDismantleManager.E_ToolKind.SmallPlier;
            }

            SetGridFocusActive((byte)iItemIdx, true);//设置选中即将拆除物体的Focus标记

            SetAndShowToolsInfo();//显示工具的名称和介绍
            return;
        }

        // Every non-tool click first drops the previous target, so a click that fails a later
        // check leaves no target selected.
        SetSpriteObjActive(m_EquipPic, false);//隐藏拆除物体的预览
        SetGridFocusActive(byOldSolutionIdx, false);//关闭选中即将拆除物体的Focus标记
        mDismantleManager.mbyDismantleIdx = 0;

        if (mPlayer.War_Style != 0)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("战斗中不可修复装备", 1f);
            return;
        }

        // Any positive IsConfuseStoneID result for the spar refuses the item.
        if (Game.Data.DataMgrs.ItemData.IsConfuseStoneID(wMagicStoneID) > 0)
        {
            //幻彩魔晶石不可拆除
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此物品不可拆卸", 1f);

            return;
        }
        
        //魔晶石干扰问题
        //检查是否被其他子玩法锁定
        if (!bError)
        {
            // An item locked by another client feature or not idle is flagged as an error.
            if ((mThingManager.IsClientLockCheck((ushort)iItemIdx, false, 0) != 0) || (!mThingManager.ThingIsIdle((ushort)iItemIdx)))//非空闲物品
            {
                bError = true;
            }
        }

        //检查是否能进行此种操作
        if (!bError)
        {
            // Kind must lie in 1–16 and FitType in 1–6; every flagged case shares the single
            // "cannot be placed" message.
            if (_itemdata.Kind < 1 || _itemdata.Kind > 16)
            {
                bError = true;
            }
        }

        if (!bError)
        {
            if (_itemdata.FitType < 1 || _itemdata.FitType > 6)
            {
                bError = true;
            }
        }

        if (bError)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此物无法放置", 1f);
            return;
        }

        // The spar check runs after the kind checks, so ordinary equipment without a spar gets its
        // own message.
        if (wMagicStoneID == 0)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此物品不需拆卸", 1f);
            return ;
        }

        //如果是用标准拆卸工具拆卸, 判断魔晶石等级
        if (mDismantleManager.mEToolKind == CDismantleManager.E_ToolKind.SmallPlier)
        {
            // Only the SmallPlier checks spar level: a spar above level 25 is refused. Plier
            // selections skip this limit.
            soltData = Game.Data.DataMgrs.ItemData.GetOneItem(wMagicStoneID);
            if(soltData.Level > 25)
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("无法拆卸高等魔晶石", 1f);
                return;
            }
        }

        // The target is recorded, focused and previewed only after every check has passed.
        mDismantleManager.mbyDismantleIdx = (byte)iItemIdx;
        //设置Focus
        SetGridFocusActive((byte)iItemIdx, true);


        SetSpriteObjActive(m_EquipPic, true);

        Game.Utility.gGameRuleFunc.SetItemPic(m_EquipPic, mPlayer.Thing[iItemIdx], C_PicSize);
    }


    /// <summary>
    /// 刷新包裹物品信息
    /// </summary>
    public void FreshAllItemInfo()
    {
        if (null != mPlayer)
        {
            // Walks slots 1 up to Thing.Length-1; FreshOneItemInfo drops any index beyond the
            // 51-entry slot list.
            for (int i = 1; i < mPlayer.Thing.Length; ++i )
            {
                FreshOneItemInfo((byte)i);
            }
        }
    }

    public void FreshOneItemInfo(byte byIdx)
    {
        if (null == mPlayer)
        {
            return;
        }

        // The index must fit both the player's Thing array and m_ItemObjList.
        if (byIdx == 0 || byIdx >= mPlayer.Thing.Length)
        {
            return;
        }

        if (byIdx == 0 || byIdx >= m_ItemObjList.Length)
        {
            return;
        }

        // A slot counts as occupied only when both ID and Quant are above zero.
        bool bValid = mPlayer.Thing[byIdx].ID > 0 && mPlayer.Thing[byIdx].Quant > 0;

        if (null != m_ItemObjList[byIdx].ItemPic)
        {
            SetSpriteObjActive(m_ItemObjList[byIdx].ItemPic, bValid);
            if (bValid)
            {
                Game.Utility.gGameRuleFunc.SetItemPic(m_ItemObjList[byIdx].ItemPic, mPlayer.Thing[byIdx], C_PicSize);

                // The struct is passed by value, but ItemPic is a reference, so the position
                // change reaches the sprite.
                ModifyItemPicPos(m_ItemObjList[byIdx],mPlayer.Thing[byIdx].ID);//设置localPosition
            }
        }

        // The quantity text shows only for occupied slots; empty slots get an empty label.
        Game.Utility.g_Func.SetLabelShow(m_ItemObjList[byIdx].Quant, 
                                        bValid ? mPlayer.Thing[byIdx].Quant.ToString() : string.Empty);

        // When the tool slot has emptied, its focus mark goes off. The manager keeps the index,
        // and DoUse later rejects it through the ID check.
        if ((null != mDismantleManager) && (!bValid ) 
            && byIdx == mDismantleManager.mbyToolGridIdx)
        {
            SetGridFocusActive(mDismantleManager.mbyToolGridIdx, false);//关闭即将拆除工具的Focus标记
        }
    }
    #region Help Method

    /// <summary>
    /// Moves a multi-cell item's icon by half a cell. A 1x2 item moves down, a 2x1 item moves
    /// right, and a 2x2 item moves both ways. With 54×54 cells, a 2x2 item at (0,0) lands at
    /// (27,-27); other sizes stay at InitPos.
    /// </summary>
    private void ModifyItemPicPos(rItemObj itemobj , ushort wItemID)
    {
        if (null == itemobj.ItemPic)
        {
            return;
        }

        if (wItemID == 0)
        {
            return;
        }

        Game.Type.TPoint item_size = CTRE_ItemGrid.GetItemSize(wItemID);
        itemobj.ItemPic.transform.localPosition = itemobj.InitPos;

        Vector3 new_lcoal_pos = itemobj.InitPos;
        if (item_size.Equals(Game.Type.TPoint._1X2))
        {
            new_lcoal_pos.y = new_lcoal_pos.y - (m_v2UIGridCellSize.y / 2);
        }
        else if (item_size.Equals(Game.Type.TPoint._2X1))
        {
            new_lcoal_pos.x = new_lcoal_pos.x + (m_v2UIGridCellSize.x / 2);
        }
        else if (item_size.Equals(Game.Type.TPoint._2X2))
        {
            new_lcoal_pos.y = new_lcoal_pos.y - (m_v2UIGridCellSize.y / 2);
            new_lcoal_pos.x = new_lcoal_pos.x + (m_v2UIGridCellSize.x / 2);
        }

        itemobj.ItemPic.transform.localPosition = new_lcoal_pos;
    }


    /// <summary>
    /// 判断此界面是否可见
    /// </summary>
    /// <returns></returns>
    public bool GetVisible()
    {
        return Visible;
    }

    private void SetGridFocusActive(byte byIdx , bool bActive)
    {
        // Index 0 and out-of-range values are ignored, so an unset selection can be passed in
        // freely.
        if (byIdx == 0 || byIdx >= m_ItemObjList.Length)
        {
            return;
        }

        SetSpriteObjActive(m_ItemObjList[byIdx].FocusPic, bActive);
    }

    private void SetSpriteObjActive(UISprite uipic, bool bActive)
    {
        if (null != uipic)
        {
            Game.Utility.g_Func.SetGOActive(uipic.gameObject, bActive);
        }
    }

    /// <summary>
    /// 设置工具说明
    /// </summary>
    private void SetAndShowToolsInfo()
    {
        if (null == mDismantleManager)
        {
            return;
        }

        if (null == mPlayer)
        {
            return;
        }

        // Returns unless the tool slot is 1–50. When this or another check fails, the labels keep
        // their previous text.
        if (mDismantleManager.mbyToolGridIdx == 0 || mDismantleManager.mbyToolGridIdx > 50)
        {
            return;
        }

        ushort wItemID = mPlayer.Thing[mDismantleManager.mbyToolGridIdx].ID;

        Game.Data.COneItemData _itemdata = Game.Data.DataMgrs.ItemData.GetOneItem(wItemID);
        if (_itemdata.ID == 0)
        {
            return;
        }

        // The title and explanation labels show the tool item's name and description.
        Game.Utility.g_Func.SetLabelShow(m_Label_Title, _itemdata.Name.ToString());
        Game.Utility.g_Func.SetLabelShow(m_Label_explain, _itemdata.Desc.ToString());
    }
    #endregion
    #endregion
}
