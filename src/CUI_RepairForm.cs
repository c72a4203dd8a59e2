/*
 * Runs an NGUI repair window over the player's 50 inventory slots, in which the player picks one
 * tool slot and one damaged item and asks the server to repair the item. OnCreateDo builds
 * per-slot widgets once. Each time the form becomes visible, OnAppearDo redraws them from the
 * player's Thing array. Slot clicks go to SetSelectItem, which writes the chosen slots and item ID
 * into the shared CRepairManager. DoUse checks those values again, sends the repair packet and
 * clears the item choice. DoDisappear clears the highlights and the manager before hiding the
 * form.
 */
using UnityEngine;
using Game.Connect;
using Game.Data;
using static Game.Logic.UIHandle;
using Game.Utility;
using Game.Type;
using Game.Const;

public class CUI_RepairForm : CBaseForm
{
    private const string C_SuccessSound = "wav0152";

    private const string C_Buttons_Close = "Btn_Close";
    private const string C_Buttons_Btn_Determine = "Btn_determine";

    private const string C_parent_Items_UIGrid = "background/parent_Items";
    /// <summary>
    /// Formatted with the slot number, so slot 7 resolves to
    /// "background/parent_Items/parent_Item7/item_Empty". The focus path below follows the same
    /// pattern.
    /// </summary>
    private const string C_parent_Items_BG = "background/parent_Items/parent_Item{0:D}/item_Empty";
    private const string C_parent_Items_FocusPic = "background/parent_Items/parent_Item{0:D}/item_Focus";

    private const string C_EquipPicBG = "input";

    private const string C_Label_Title = "Label_Title";
    private const string C_Label_explain = "Label_explain";

    private UISprite m_EquipPic = null;

    private Cplayer m_Player = null;
    private CThingManage m_ThingManager = null;
    private CRepairManager m_RepairManager = null;

    private UILabel m_Label_Title = null;
    private UILabel m_Label_explain = null;

    /// <summary>
    /// Scale passed to gGameRuleFunc.SetItemPic for both the slot icons and the large item picture.
    /// </summary>
    private readonly Vector3 C_PicSize = Vector3.one * 1.5f;
    /// <summary>
    /// Local offset of each slot's quantity label, relative to the parent of that slot's focus
    /// sprite.
    /// </summary>
    private readonly Vector3 C_ItemQuantPos = new Vector3(-17, -15, 0);

    /// <summary>
    /// Per-slot widget handles built in OnCreateDo. InitPos is the focus sprite's local position,
    /// which ModifyItemPicPos uses as the anchor for the icon.
    /// </summary>
    public struct rItemObj
    {
        public Vector3 InitPos;
        public UISprite ItemPic;
        //物品图标
        public UISprite FocusPic;
        //聚焦图标
        public UILabel Quant;
        //数量
    }


    /// <summary>
    /// Indexed directly by inventory slot number, so entry 0 stays empty and slots 1 to 50 are
    /// used. Every bounds check below rejects 0 and anything at or above the array length.
    /// </summary>
    private rItemObj[] m_ItemObjList = new rItemObj[51];

    /// <summary>
    /// Fallback cell size, replaced by the UIGrid's cell width and height when that grid is found.
    /// It is only used to offset icons of multi-cell items.
    /// </summary>
    private Vector2 m_v2UIGridCellSize = new Vector2(54f, 54f);

    public override string MyObjName
    {
        get { return "Form_Repair"; }
    }

    /// <summary>
    /// Lazily caches WL.InGamePlayer. While the player is null it keeps retrying, and DoDisappear
    /// resets the cache so the next opening reads it again.
    /// </summary>
    private Cplayer mPlayer
    {
        get
        {
            if (m_Player == null)
            {
                m_Player = WL.InGamePlayer;
            }
            return m_Player;
        }
    }

    /// <summary>
    /// Only caches once WL.GameManager exists, and returns null until then. Every caller checks for
    /// null and bails out.
    /// </summary>
    private CThingManage mThingManager
    {
        get
        {
            if (WL.GameManager != null && m_ThingManager == null)
            {
                m_ThingManager = WL.GameManager.ThingManage;
            }
            return m_ThingManager;
        }
    }

    private CRepairManager mRepairManager
    {
        get
        {
            if (WL.GameManager != null && m_RepairManager == null)
            {
                m_RepairManager = WL.GameManager.RepairManager;
            }
            return m_RepairManager;
        }
    }

    /// <summary>
    /// Builds all widgets once. It does nothing if the form's root object is missing.
    /// </summary>
    public override void OnCreateDo()
    {
        if (FShowObj == null)
        {
            return;
        }

        UIButton hUIButton = null;
        UISprite hUISprite = null;
        EventDelegate hUIDelegate;

        hUIButton = g_Func.GetChildComponent<UIButton>(FShowObj, C_Buttons_Close);
        if (hUIButton != null)
        {
            hUIButton.onClick.Clear();
            hUIButton.onClick.Add(new EventDelegate(this, "DoDisappear"));
        }

        hUIButton = g_Func.GetChildComponent<UIButton>(FShowObj, C_Buttons_Btn_Determine);
        if (hUIButton != null)
        {
            hUIButton.onClick.Clear();
            hUIButton.onClick.Add(new EventDelegate(this, "DoUse"));
        }

        hUISprite = g_Func.GetChildComponent<UISprite>(FShowObj, C_EquipPicBG);
        // The large item picture is a hidden sibling sprite added next to the "input" sprite, one
        // depth above it and at the same position.
        m_EquipPic = AddChild(hUISprite, false);
        SetSpriteObjActive(m_EquipPic, false);

        UIGrid hUIGrid = g_Func.GetChildComponent<UIGrid>(FShowObj, C_parent_Items_UIGrid);
        if (hUIGrid != null)
        {
            m_v2UIGridCellSize = new Vector2(hUIGrid.cellWidth, hUIGrid.cellHeight);
        }


        // Starts at 1 to match the slot numbering of m_ItemObjList.
        for (int i = 1; i < m_ItemObjList.Length; i++)
        {
            hUISprite = g_Func.GetChildComponent<UISprite>(FShowObj, string.Format(C_parent_Items_BG, i));
            if (hUISprite != null && hUISprite.transform.parent != null)
            {
                hUIButton = g_Func.GetComponent<UIButton>(hUISprite.transform.parent.gameObject);
                if (hUIButton != null)
                {
                    hUIButton.onClick.Clear();
                    // NGUI's EventDelegate finds the method by its name string and binds the slot
                    // number as its single argument. Renaming SetSelectItem or changing its
                    // parameter list silently breaks every slot click.
                    hUIDelegate = new EventDelegate(this, "SetSelectItem");
                    hUIDelegate.parameters[0].value = i;
                    hUIButton.onClick.Add(hUIDelegate);
                }
            }

            //聚焦sprite
            m_ItemObjList[i].FocusPic = g_Func.GetChildComponent<UISprite>(FShowObj, string.Format(C_parent_Items_FocusPic, i));
            if (m_ItemObjList[i].FocusPic != null)
            {
                //设置深度
                if (hUISprite != null)
                {
                    // Layers the widgets of each slot. With an empty-slot background at depth 3,
                    // the focus sprite gets 4, and the icon and quantity label both get 5, so they
                    // draw above the highlight.
                    m_ItemObjList[i].FocusPic.depth = hUISprite.depth + 1;
                }

                //实际图标
                m_ItemObjList[i].ItemPic = AddChild(m_ItemObjList[i].FocusPic, false);
                SetSpriteObjActive(m_ItemObjList[i].ItemPic, false);

                //数量
                if (m_ItemObjList[i].FocusPic != null && m_ItemObjList[i].FocusPic.transform.parent != null)
                {
                    // A label is created only when the focus sprite has a parent. Quant therefore
                    // stays null for a slot whose focus sprite is missing, and SetLabelShow later
                    // receives that null.
                    m_ItemObjList[i].Quant = NGUITools.AddChild<UILabel>(m_ItemObjList[i].FocusPic.transform.parent.gameObject);
                    if (WL.GameManager != null)
                    {
                        m_ItemObjList[i].Quant.trueTypeFont = WL.GameManager.DefaultFont;
                    }
                    m_ItemObjList[i].Quant.color = Color.black;
                    m_ItemObjList[i].Quant.depth = m_ItemObjList[i].FocusPic.depth + 1;
                    m_ItemObjList[i].InitPos = m_ItemObjList[i].FocusPic.transform.localPosition;
                    m_ItemObjList[i].Quant.transform.localPosition = C_ItemQuantPos;

                    g_Func.SetLabelShow(m_ItemObjList[i].Quant, string.Empty);
                }

                SetSpriteObjActive(m_ItemObjList[i].FocusPic, false);
            }


        }
        m_Label_Title = g_Func.GetChildComponent<UILabel>(FShowObj, C_Label_Title);
        m_Label_explain = g_Func.GetChildComponent<UILabel>(FShowObj, C_Label_explain);
    }

    /// <summary>
    /// Creates a sprite as a sibling of uipic, copying its position and placing it one depth higher
    /// with unit scale. It returns null when uipic or its parent is missing.
    /// </summary>
    private UISprite AddChild(UISprite uipic, bool bActive)
    {
        UISprite hUISprite = null;
        if (uipic != null && uipic.transform.parent != null)
        {
            hUISprite = NGUITools.AddChild<UISprite>(uipic.transform.parent.gameObject);
            if (hUISprite != null)
            {
                g_Func.SetGOActive(hUISprite.gameObject, bActive);
                hUISprite.transform.localScale = Vector3.one;
                hUISprite.depth = uipic.depth + 1;
                hUISprite.transform.localPosition = uipic.transform.localPosition;
            }
        }
        return hUISprite;
    }

    /// <summary>
    /// Only the transition to visible does work. Hiding is handled by DoDisappear.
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

    /// <summary>
    /// The slots are redrawn before the tool highlight is restored, so a tool slot that has since
    /// emptied can still be highlighted from the manager's stored index.
    /// </summary>
    private void OnAppearDo()
    {
        FreshAllItemInfo();

        if (mRepairManager != null)
        {
            SetGridFocusActive(mRepairManager.mbyToolGridIdx, true);
        }

        // The large picture starts hidden because DoDisappear cleared the repair item when the
        // form was last closed.
        SetSpriteObjActive(m_EquipPic, false);

        SetAndShowToolsInfo();
    }

    /// <summary>
    /// Bound by name to the close button. It turns off both highlights before Clear() wipes the
    /// indices needed to find them.
    /// </summary>
    private void DoDisappear()
    {
        if (mRepairManager != null)
        {
            byte byIdx = 0;
            byIdx = mRepairManager.mbyRepairItemIdx;
            if (byIdx > 0 && byIdx < m_ItemObjList.Length)
            {
                SetSpriteObjActive(m_ItemObjList[byIdx].FocusPic, false);
            }

            byIdx = mRepairManager.mbyToolGridIdx;
            if (byIdx > 0 && byIdx < m_ItemObjList.Length)
            {
                SetSpriteObjActive(m_ItemObjList[byIdx].FocusPic, false);
            }

            mRepairManager.Clear();
        }

        if(CMainForm.Instance != null)
        {
            CMainForm.Instance.PopInfoClose();
        }

        // Only the player and thing manager caches are dropped here. The repair manager reference
        // stays cached.
        m_Player = null;
        m_ThingManager = null;

        Disappear();
    }

    /// <summary>
    /// Bound by name to the confirm button. The checks run in order and any failed one returns
    /// silently, except the combat check, which shows a message.
    /// </summary>
    private void DoUse()
    {
        if (mPlayer == null)
        {
            return;
        }

        if (mRepairManager == null)
        {
            return;
        }

        string sErrorInfo = string.Empty;

        byte byToolIdx = mRepairManager.mbyToolGridIdx;
        // The lookup uses mwRepairID, the ID stored for the item being repaired, so the name shown
        // after sending is that item's name.
        COneItemData hToolItem = DataMgrs.ItemData.GetOneItem(mRepairManager.mwRepairID);

        if (hToolItem.ID == 0)
        {
            return;
        }

        if (mRepairManager.mbyRepairItemIdx == 0)
        {
            return;
        }

        if (byToolIdx == 0)
        {
            return;
        }

        if (mPlayer.Thing[byToolIdx].ID == 0)
        {
            return;
        }

        if (mPlayer.War_Style != E_WarType.War_None)
        {
            AC_shortMsgForm.showMsg("战斗中不可修复装备", 1f);
            return;
        }


        byte byIdx = mRepairManager.mbyRepairItemIdx;
        // Upper bound 50 matches the 50 usable slots. A value of 0 was already rejected above.
        if (byIdx == 0 || byIdx > 50)
        {
            return;
        }


        byte bDamage = mPlayer.Thing[byIdx].Damage;
        if (bDamage == 0)
        {
            return;
        }

        // Payload is the item ID as a word, followed by the item slot and the tool slot as one
        // byte each, in that order.
        string sData = CBaseConnect.WordToChar(mRepairManager.mwRepairID)+
                        CBaseConnect.ByteToChar(mRepairManager.mbyRepairItemIdx)+
                        CBaseConnect.ByteToChar(mRepairManager.mbyToolGridIdx);
        WL.GameManager.FConnect.SedMessage(Game.PacketType.PacketTypes.C_Type_Players, Game.PacketType.PacketTypes.C_Type_Players_RepairItem, sData);

        sErrorInfo = hToolItem.Name.ToString();

        //天降甘霖免掉提示
        if (mRepairManager.mwRepairID != 25746)
        {
            AC_shortMsgForm.showMsg(sErrorInfo + "已修复", 1f);

            WL.PlaySEB(C_SuccessSound);
        }

        // Only the item choice is reset. mbyToolGridIdx and its highlight stay, so the same tool
        // can be used on another item without picking it again.
        mRepairManager.mwRepairID = 0;
        mRepairManager.mbyRepairItemIdx = 0;
        SetSpriteObjActive(m_EquipPic, false);

        SetGridFocusActive(byIdx, false);
    }

    /// <summary>
    /// Iterates from 1 to Thing.Length - 1. FreshOneItemInfo then also drops any index beyond
    /// m_ItemObjList.
    /// </summary>
    private void FreshAllItemInfo()
    {
        if (mPlayer != null)
        {
            for (int i = 1; i < mPlayer.Thing.Length; i++)
            {
                FreshOneItemInfo((byte)i);
            }
        }
    }

    /// <summary>
    /// Public so other code can redraw one slot after it changes. It checks the index against both
    /// the Thing array and the widget array, since their lengths are not tied together.
    /// </summary>
    public void FreshOneItemInfo(byte byIdx)
    {
        if (mPlayer == null)
        {
            return;
        }
        if (byIdx == 0 || byIdx >= mPlayer.Thing.Length)
        {
            return;
        }

        if (byIdx == 0 || byIdx >= m_ItemObjList.Length)
        {
            return;
        }

        // A slot counts as filled only when both its ID and its quantity are above zero. Otherwise
        // the icon is hidden and the quantity text is emptied.
        bool bHaveItem = mPlayer.Thing[byIdx].ID > 0 && mPlayer.Thing[byIdx].Quant > 0;

        if (m_ItemObjList[byIdx].ItemPic != null)
        {
            SetSpriteObjActive(m_ItemObjList[byIdx].ItemPic, bHaveItem);
            if (bHaveItem)
            {
                gGameRuleFunc.SetItemPic(m_ItemObjList[byIdx].ItemPic, mPlayer.Thing[byIdx], C_PicSize);
                ModifyItemPicPos(m_ItemObjList[byIdx], mPlayer.Thing[byIdx].ID);
            }
        }

        g_Func.SetLabelShow(m_ItemObjList[byIdx].Quant, bHaveItem ? mPlayer.Thing[byIdx].Quant.ToString() : string.Empty);

        // When the tool slot empties, only its highlight is turned off. mbyToolGridIdx is left
        // unchanged.
        if (mRepairManager != null && !bHaveItem)
        {
            if (byIdx == mRepairManager.mbyToolGridIdx)
            {
                SetGridFocusActive(mRepairManager.mbyToolGridIdx, false);
            }
        }
    }

    /// <summary>
    /// Handles a click on slot iItemIdx, from 1 to 50. Tool items replace the tool choice and
    /// return early. Any other click first clears the previous repair item, then runs a chain of
    /// checks before storing the new one.
    /// </summary>
    private void SetSelectItem(int iItemIdx)
    {
        if (mPlayer == null)
        {
            return;
        }

        if (mThingManager == null)
        {
            return;
        }

        if (mRepairManager == null)
        {
            return;
        }

        if (iItemIdx <= 0 || iItemIdx > 50)
        {
            return;
        }

        CTCY_EquipImage hItemContainer = null;
        bool bError = false;
        // The previous indices are read before any changes so that their highlights can still be
        // turned off afterwards.
        byte byRepairItemIdx = mRepairManager.mbyRepairItemIdx;
        byte byToolItemIdx = mRepairManager.mbyToolGridIdx;
        ushort wItemID = mPlayer.Thing[iItemIdx].ID;
        // Damage here comes from UI_ItemForm.ItemImage, while DoUse reads it from mPlayer.Thing.
        byte byDamage = UI_ItemForm.ItemImage[iItemIdx].Damage;
        hItemContainer = UI_ItemForm.ItemImage[iItemIdx];

        // The popup opens for every click before any check. Slots 1 to 25 pass true as the fourth
        // argument and slots 26 to 50 pass false.
        if (iItemIdx <= 25)
        {
            CMainForm.Instance.ShowPopItemInfo(true, hItemContainer, E_PopInfoShowkind.Repair, true, true);
        }
        else
        {
            CMainForm.Instance.ShowPopItemInfo(true, hItemContainer, E_PopInfoShowkind.Repair, false, true);
        }


        // An empty slot clears the current repair highlight, the popup and mbyRepairItemIdx, so no
        // hidden item stays selected.
        if (wItemID == 0)
        {
            SetSpriteObjActive(m_EquipPic, false);

            SetGridFocusActive(byRepairItemIdx, false);
            mRepairManager.mbyRepairItemIdx = 0;

            if (CMainForm.Instance != null)
            {
                CMainForm.Instance.PopInfoClose();
            }

            return;
        }

        // When the lookup fails, bError is set but the SpecialAbility test below still reads the
        // returned data.
        COneItemData hItem = DataMgrs.ItemData.GetOneItem(wItemID);
        if (hItem.ID == 0)
        {
            bError = true;
        }

        //若是工具
        if (hItem.SpecialAbility == 130)
        {
            // This branch leaves mbyRepairItemIdx and mwRepairID untouched, so picking a tool
            // keeps the item already chosen.
            SetGridFocusActive(byToolItemIdx, false);
            mRepairManager.mbyToolGridIdx = (byte)iItemIdx;
            SetGridFocusActive((byte)iItemIdx, true);

            SetAndShowToolsInfo();
            return;
        }


        // From here the previous repair choice is cleared, so a click that fails any check below
        // leaves no item selected.
        SetSpriteObjActive(m_EquipPic, false);
        SetGridFocusActive(byRepairItemIdx, false);
        mRepairManager.mbyRepairItemIdx = 0;
        mRepairManager.mwRepairID = 0;

        if (!bError)
        {
            // Each following test runs only while bError is still false, so the first failure
            // decides the outcome. All failures share one message.
            if (mThingManager.IsClientLockCheck(iItemIdx, false, 0) != 0 || !mThingManager.ThingIsIdle(iItemIdx))
            {
                bError = true;
            }
        }
        

        if (!bError)
        {
            if (hItem.Kind < 1 || hItem.Kind > 16)
            {
                bError = true;
            }
        }

        if (!bError)
        {
            if (hItem.FitType < 1 || hItem.FitType > 6)
            {
                bError = true;
            }
        }
        
        //判断是否是消费物品
        if (!bError)
        {
            if (hItem.UseCount != 0)
            {
                bError = true;
            }
        }

        if (!bError)
        {
            if (DataMgrs.ItemData.IsEquipBag(wItemID))
            {
                bError = true;
            }
        }

        if (!bError)
        {
            if (gRoleConst.CBrokenEquipIDList.Contains(wItemID))
            {
                bError = true;
            }
        }

        if(bError)
        {
            AC_shortMsgForm.showMsg("此物无法放置", 1f);

            SetSpriteObjActive(m_EquipPic, false);
            return;
        }

        // This check runs after the others, so an item that is valid but undamaged gets its own
        // message and is not stored.
        if (byDamage == 0)
        {
            AC_shortMsgForm.showMsg("此物品不需要修复", 1f);
            return;
        }

        // Both the slot and the ID are stored. DoUse sends both and reads the damage through the
        // slot.
        mRepairManager.mbyRepairItemIdx = (byte)iItemIdx;
        mRepairManager.mwRepairID = wItemID;

        SetGridFocusActive((byte)iItemIdx, true);

        SetSpriteObjActive(m_EquipPic, true);
        gGameRuleFunc.SetItemPic(m_EquipPic, mPlayer.Thing[iItemIdx], C_PicSize);
    }

    /// <summary>
    /// itemobj is a struct copy, but ItemPic refers to the actual sprite, so the new position takes
    /// effect. The offsets are taken from InitPos each time, so repeated calls do not accumulate.
    /// </summary>
    private void ModifyItemPicPos(rItemObj itemobj, ushort wItemID)
    {
        if (itemobj.ItemPic == null)
        {
            return;
        }

        if (wItemID == 0)
        {
            return;
        }

        TPoint hTPoint = CTRE_ItemGrid.GetItemSize(wItemID);
        Vector3 v3Pos = itemobj.InitPos;

        itemobj.ItemPic.transform.localPosition = itemobj.InitPos;
        v3Pos = itemobj.InitPos;
        // With 54 by 54 cells, a 1x2 item moves 27 down, a 2x1 item moves 27 right, and a 2x2 item
        // moves both. Any other size stays at InitPos.
        if (hTPoint.Equals(TPoint._1X2))
        {
            v3Pos.y -= m_v2UIGridCellSize.y / 2;
        }
        else if (hTPoint.Equals(TPoint._2X1))
        {
            v3Pos.x += m_v2UIGridCellSize.x / 2;
        }
        else if (hTPoint.Equals(TPoint._2X2))
        {
            v3Pos.y -= m_v2UIGridCellSize.y / 2;
            v3Pos.x += m_v2UIGridCellSize.x / 2;
        }

        itemobj.ItemPic.transform.localPosition = v3Pos;
    }


    public bool GetVisible()
    {
        return Visible;
    }


    /// <summary>
    /// Ignores 0 and indices beyond the widget array, so callers can pass an unset manager index
    /// without checking it.
    /// </summary>
    private void SetGridFocusActive(byte byIdx, bool bActive)
    {
        if (byIdx == 0 || byIdx >= m_ItemObjList.Length)
        {
            return;
        }

        SetSpriteObjActive(m_ItemObjList[byIdx].FocusPic, bActive);
    }

    private void SetSpriteObjActive(UISprite uipic, bool bActive)
    {
        if (uipic != null)
        {
            g_Func.SetGOActive(uipic.gameObject, bActive);
        }
    }

    //设置工具对应的物品信息显示
    private void SetAndShowToolsInfo()
    {
        // Fills the title and description labels from the item in the tool slot. If the slot index
        // is out of range or the lookup fails, the labels keep their previous text.
        if (mRepairManager == null)
        {
            return;
        }

        if (mPlayer == null)
        {
            return;
        }

        if (mRepairManager.mbyToolGridIdx == 0 || mRepairManager.mbyToolGridIdx > 50)
        {
            return;
        }

        ushort wItemID = mPlayer.Thing[mRepairManager.mbyToolGridIdx].ID;

        COneItemData hItemData = DataMgrs.ItemData.GetOneItem(wItemID);

        if(hItemData.ID == 0)
        {
            return;
        }

        g_Func.SetLabelShow(m_Label_Title, hItemData.Name.ToString());
        g_Func.SetLabelShow(m_Label_explain, hItemData.Desc.ToString());
    }

}
