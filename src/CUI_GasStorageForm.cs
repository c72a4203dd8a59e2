/*
 * Runs the gas storage window, where the player picks bag items to feed into either the big or the
 * small gas tank. On creation it builds a clickable cell for each of the 50 bag slots, each with a
 * focus frame, an item picture and a quantity label. It also builds one extra picture at the input
 * area that shows the current selection. Clicking a slot toggles its flag in m_bSelectVal, and the
 * store button sends the selected slot numbers with message 62 under the state that matches
 * mEGasFormKind. Each appearance redraws every slot, clears selections and refreshes the tank
 * gauge.
 */
using System;
using UnityEngine;

using Game.Connect;
using Game.Data;
using Game.Logic;
using Game.Utility;
using Game.Type;

public class CUI_GasStorageForm : CBaseForm
{
    /// <summary>
    /// Tank capacities: DoGasStorage refuses once the current amount reaches them, and
    /// SetGasCanCapAmount uses them as the gauge's full value.
    /// </summary>
    private const ushort C_BigGasAmount = 6000;
    private const ushort C_SmallGasAmount = 250;
    private const string C_SuccessSound = "wav0152";

    private const string C_Btn_Close = "Btn_Close";
    private const string C_Btn_GasStorage = "Btn_GasStorage";
    private const string C_Label_RCQuantity = "Label_RCQuantity";
    private const string C_GasCanCap = "GasCanCap";

    private const string C_parent_Items_UIGrid = "background/parent_Items";
    /// <summary>
    /// The per-slot paths take the 1-based slot number through {0:D}, so slot 7 resolves to
    /// parent_Item7.
    /// </summary>
    private const string C_parent_Items_BG = "background/parent_Items/parent_Item{0:D}/item_Empty";
    private const string C_parent_Items_FocusPic = "background/parent_Items/parent_Item{0:D}/item_Focus";

    private const string C_EquipPicBG = "input";

    public enum E_GasFormKind
    {
        SmallStorage = 0,           // 小瓦斯储存
        BigStorage,                 // 大瓦斯储存
    };

    /// <summary>
    /// Widgets of one slot cell. Fields are assigned through the array element or the field itself;
    /// a copy, as in ModifyItemPicPos, still reaches the same sprite objects, but any field it
    /// changes would not be kept.
    /// </summary>
    public struct rItemObj
    {
        public Vector3 InitPos;                 // 物品item相对偏移位置
        public UISprite ItemPic;                // 物品item
        public UISprite FocusPic;               // 物品框
        public UILabel Quant;                   // 物品数量
    };

    private UILabel m_Label_RCQuantity;

    private UISprite m_GasCanCap;                   // 瓦斯储存情况遮罩

    private Cplayer m_Player;
    private CThingManage m_ThingManager;

    /// <summary>
    /// Size handed to SetItemPic for every slot picture and for the selection picture.
    /// </summary>
    private readonly Vector3 C_PicSize = Vector3.one * 1.5f;
    private readonly Vector3 C_ItemQuantPos = new Vector3(-17f, -15f, 0f);

    /// <summary>
    /// Fallback cell size, replaced by the UIGrid's real cell size in OnCreateDo; ModifyItemPicPos
    /// shifts larger items by half of it.
    /// </summary>
    private Vector2 m_v2UIGridCellSize = new Vector2(54f, 54f);

    private rItemObj m_GasPicObj = new rItemObj();

    /// <summary>
    /// Indexed by bag slot 1 to 50; element 0 is never used, which is why every loop here starts at
    /// 1.
    /// </summary>
    private rItemObj[] m_ItemObjList = new rItemObj[51];
    private bool[] m_bSelectVal = new bool[51];

    /// <summary>
    /// Picks both the tank and the server state. The gauge reads it on appearance and DoGasStorage
    /// reads it when storing, so it needs to be set before the form is shown.
    /// </summary>
    private E_GasFormKind m_EGasFormKind = E_GasFormKind.BigStorage;

    public CUI_GasStorageForm() { }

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

    public override string MyObjName
    {
        get { return "Form_GasStorage"; }
    }

    public E_GasFormKind mEGasFormKind
    {
        get
        {
            return m_EGasFormKind;
        }
        set
        {
            m_EGasFormKind = value;
        }
    }

    public override void OnCreateDo()
    {
        if (FShowObj == null)
            return;

        UIButton uiBtn = null;
        UISprite uiPic = null;

        uiBtn = g_Func.GetChildComponent<UIButton>(FShowObj, C_Btn_Close);
        if (uiBtn != null)
        {
            uiBtn.onClick.Clear();
            uiBtn.onClick.Add(new EventDelegate(this, "DoDisappear"));
        }

        uiBtn = g_Func.GetChildComponent<UIButton>(FShowObj, C_Btn_GasStorage);
        if (uiBtn != null)
        {
            uiBtn.onClick.Clear();
            uiBtn.onClick.Add(new EventDelegate(this, "DoGasStorage"));
        }

        m_Label_RCQuantity = g_Func.GetChildComponent<UILabel>(FShowObj, C_Label_RCQuantity);

        m_GasCanCap = g_Func.GetChildComponent<UISprite>(FShowObj, C_GasCanCap);

        uiPic = g_Func.GetChildComponent<UISprite>(FShowObj, C_EquipPicBG);
        if (uiPic)
        {
            // The selection picture is a hidden sibling sprite over the input background, with a
            // small black left-pivoted count label one depth above it.
            m_GasPicObj.ItemPic = AddChild(uiPic, false);
            SetSpriteObjActive(m_GasPicObj.ItemPic, false);
            m_GasPicObj.Quant = NGUITools.AddChild<UILabel>(m_GasPicObj.ItemPic.gameObject);
            if (WL.GameManager != null)
            {
                m_GasPicObj.Quant.trueTypeFont = WL.GameManager.DefaultFont;
            }
            m_GasPicObj.Quant.fontSize = 12;
            m_GasPicObj.Quant.pivot = UIWidget.Pivot.Left;
            m_GasPicObj.Quant.color = Color.black;
            m_GasPicObj.Quant.depth = m_GasPicObj.ItemPic.depth + 1;
            m_GasPicObj.InitPos = m_GasPicObj.ItemPic.transform.localPosition;
            m_GasPicObj.Quant.transform.localPosition = C_ItemQuantPos;
            g_Func.SetLabelShow(m_GasPicObj.Quant, string.Empty);
        }

        UIGrid uiItemGrid = g_Func.GetChildComponent<UIGrid>(FShowObj, C_parent_Items_UIGrid);
        if (uiItemGrid != null)
        {
            m_v2UIGridCellSize = new Vector2(uiItemGrid.cellWidth, uiItemGrid.cellHeight);
        }

        for (int i = 1; i < m_ItemObjList.Length; ++i)
        {
            // The clickable button is the parent of the slot's empty background; its delegate gets
            // the slot number as its first parameter, so clicking slot i calls SetSelectItem(i).
            uiPic = g_Func.GetChildComponent<UISprite>(FShowObj, string.Format(C_parent_Items_BG, i));
            if (uiPic != null && uiPic.transform.parent != null)
            {
                uiBtn = g_Func.GetComponent<UIButton>(uiPic.transform.parent.gameObject);
                if (uiBtn != null)
                {
                    uiBtn.onClick.Clear();
                    EventDelegate eventDelegate = new EventDelegate(this, "SetSelectItem");
                    eventDelegate.parameters[0].value = i;
                    uiBtn.onClick.Add(eventDelegate);
                }
            }
            // 预备物品框集合
            m_ItemObjList[i].FocusPic = g_Func.GetChildComponent<UISprite>(FShowObj, string.Format(C_parent_Items_FocusPic, i));
            if (m_ItemObjList[i].FocusPic != null)
            {
                if (uiPic != null)
                {
                    // Layering runs upward: empty background, then the focus frame, then the item
                    // picture, then the quantity label, each one depth above the last.
                    m_ItemObjList[i].FocusPic.depth = uiPic.depth + 1;
                }
                // 预备物品图集合
                m_ItemObjList[i].ItemPic = AddChild(m_ItemObjList[i].FocusPic, false);
                SetSpriteObjActive(m_ItemObjList[i].ItemPic, false);
                // 预备数量集合
                if (m_ItemObjList[i].FocusPic != null && m_ItemObjList[i].FocusPic.transform.parent != null)
                {
                    m_ItemObjList[i].Quant = NGUITools.AddChild<UILabel>(m_ItemObjList[i].FocusPic.transform.parent.gameObject);
                    if (WL.GameManager != null)
                    {
                        m_ItemObjList[i].Quant.trueTypeFont = WL.GameManager.DefaultFont;
                    }
                    m_ItemObjList[i].Quant.color = Color.black;
                    m_ItemObjList[i].Quant.depth = m_ItemObjList[i].ItemPic.depth + 1;
                    m_ItemObjList[i].InitPos = m_ItemObjList[i].FocusPic.transform.localPosition;
                    m_ItemObjList[i].Quant.transform.localPosition = C_ItemQuantPos;
                    g_Func.SetLabelShow(m_ItemObjList[i].Quant, string.Empty);
                }
                // Focus frames start hidden and show only for selected slots.
                SetSpriteObjActive(m_ItemObjList[i].FocusPic, false);
            }
        }
    }

    public override void OnShowStateChange()
    {
        if (FShowObj == null)
            return;

        if (Visible)
        {
            OnAppearDo();
        }
        else
        {
            return;
        }
    }

    private void OnAppearDo()
    {
        // Slots are redrawn, then selections and frames are cleared and the selection picture
        // hidden, so a reopened form starts with nothing chosen.
        FreshAllItemInfo();

        UnLockItem();

        SetSpriteObjActive(m_GasPicObj.ItemPic, false);

        // The gauge reads the cached m_Player, which FreshAllItemInfo has just filled through
        // mPlayer.
        SetGasCanCapAmount();
    }

    private void DoDisappear()
    {
        UnLockItem();

        m_Player = null;
        m_ThingManager = null;

        Disappear();
    }

    /// <summary>
    /// Creates an unscaled sprite under the given sprite's parent, at the same local position and
    /// one depth higher; returns null when the sprite or its parent is missing.
    /// </summary>
    private UISprite AddChild(UISprite uipic, bool bActive)
    {
        UISprite uiChild = null;
        if (uipic != null && uipic.transform.parent != null)
        {
            uiChild = NGUITools.AddChild<UISprite>(uipic.transform.parent.gameObject);
            if (uiChild != null)
            {
                g_Func.SetGOActive(uiChild.gameObject, bActive);
                uiChild.transform.localScale = Vector3.one;
                uiChild.depth = uipic.depth + 1;
                uiChild.transform.localPosition = uipic.transform.localPosition;
            }
        }
        return uiChild;
    }

    private void ClearAllSelectVal()
    {
        for (int i = 1; i <= 50; ++i)
        {
            m_bSelectVal[i] = false;
        }
    }

    private void DoGasStorage()
    {
        string sIdx = string.Empty;
        if (mPlayer == null)
        {
            return;
        }
        bool isCan = true;
        // Storing is refused once the chosen tank is at or above capacity; a GasCount of 6000
        // blocks big storage, while 5999 still passes.
        if (mEGasFormKind == E_GasFormKind.BigStorage)
        {
            if (mPlayer.GasCount >= C_BigGasAmount)
            {
                isCan = false;
            }
        }
        else if (mEGasFormKind == E_GasFormKind.SmallStorage)
        {
            if (mPlayer.SmallGasCount >= C_SmallGasAmount)
            {
                isCan = false;
            }
        }
        if (!isCan)
        {
            UIHandle.AC_shortMsgForm.showMsg("瓦斯储存槽已满,无法再存入", 1f);
            return;
        }
        // The payload holds one character per selected slot that still has an item, in ascending
        // slot order; slots 3 and 8 give ByteToChar(3) + ByteToChar(8).
        for (int i = 1; i <= 50; ++i)
        {
            if (m_bSelectVal[i] && mPlayer.Thing[i].ID > 0)
            {
                sIdx += CBaseConnect.ByteToChar((byte)i);
            }
        }
        if (string.IsNullOrEmpty(sIdx))
        {
            UIHandle.AC_shortMsgForm.showMsg("请在左侧选择想要储存的物品", 1f);
            return;
        }
        else
        {
            // The same message 62 carries a different state byte for small and big storage; the
            // selections stay as they are after sending.
            if (mEGasFormKind == E_GasFormKind.SmallStorage)
            {
                WL.GameManager.FConnect.SedMessage(62, (byte)eClickFactGasStateType.Factory_120_SmallGas, sIdx);
            }
            else if (mEGasFormKind == E_GasFormKind.BigStorage)
            {
                WL.GameManager.FConnect.SedMessage(62, (byte)eClickFactGasStateType.Factory_120_BigGas, sIdx);
            }
        }
    }

    private void FreshAllItemInfo()
    {
        if (mPlayer != null)
        {
            // Walks every bag slot from 1; FreshOneItemInfo discards any index past the cell
            // array.
            for (byte i = 1; i < mPlayer.Thing.Length; ++i)
            {
                FreshOneItemInfo(i);
            }
        }
    }

    public void FreshOneItemInfo(byte byIdx)
    {
        if (mPlayer == null)
        {
            return;
        }

        // The index must fit both the bag and the cell array, and slot 0 is rejected.
        if (byIdx == 0 || byIdx >= mPlayer.Thing.Length)
        {
            return;
        }

        if (byIdx == 0 || byIdx >= m_ItemObjList.Length)
        {
            return;
        }

        // A slot counts as filled only with a nonzero ID and a positive quantity; otherwise its
        // picture is hidden and its count blanked.
        bool isActive = mPlayer.Thing[byIdx].ID > 0 && mPlayer.Thing[byIdx].Quant > 0;

        if (m_ItemObjList[byIdx].ItemPic != null)
        {
            SetSpriteObjActive(m_ItemObjList[byIdx].ItemPic, isActive);
            if (isActive)
            {
                gGameRuleFunc.SetItemPic(m_ItemObjList[byIdx].ItemPic, mPlayer.Thing[byIdx], C_PicSize);
                ModifyItemPicPos(m_ItemObjList[byIdx], mPlayer.Thing[byIdx].ID);
            }
        }
        g_Func.SetLabelShow(m_ItemObjList[byIdx].Quant, isActive ? mPlayer.Thing[byIdx].Quant.ToString() : string.Empty);
    }

    /// <summary>
    /// Repositions a slot picture, always starting again from InitPos, so repeated calls do not add
    /// up. With 54-pixel cells, a 1x2 item moves down 27, a 2x1 item moves right 27 and a 2x2 item
    /// moves both ways; any other size stays at InitPos.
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

        TPoint tpItemSize = CTRE_ItemGrid.GetItemSize(wItemID);

        itemobj.ItemPic.transform.localPosition = itemobj.InitPos;
        Vector3 v3Pos = itemobj.InitPos;

        if (tpItemSize.Equals(TPoint._1X2))
        {
            v3Pos.y -= m_v2UIGridCellSize.y / 2F;
        }
        else if (tpItemSize.Equals(TPoint._2X1))
        {
            v3Pos.x += m_v2UIGridCellSize.x / 2F;
        }
        else if (tpItemSize.Equals(TPoint._2X2))
        {
            v3Pos.y -= m_v2UIGridCellSize.y / 2F;
            v3Pos.x += m_v2UIGridCellSize.x / 2F;
        }

        itemobj.ItemPic.transform.localPosition = v3Pos;

    }

    public bool GetVisible()
    {
        return Visible;
    }

    /// <summary>
    /// Handler bound to each slot cell. Only item ID 47009 may be selected, and slots that are
    /// locked on the client or not idle are refused.
    /// </summary>
    private void SetSelectItem(int iItemIdx)
    {
        if (mPlayer == null)
        {
            return;
        }
        if(mThingManager == null)
        {
            return;
        }

        if(iItemIdx <= 0 || iItemIdx > 50)
        {
            return;
        }

        ushort wItemID = mPlayer.Thing[iItemIdx].ID;
        if(wItemID == 0)
        {
            return;
        }

        if(wItemID != 47009)
        {
            UIHandle.AC_shortMsgForm.showMsg("此物品不得存放", 1f);
            return;
        }

        if (mThingManager.IsClientLockCheck(iItemIdx, false, 0) != 0 || !mThingManager.ThingIsIdle(iItemIdx))
        {
            UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 1f);
            return;
        }

        // Clicking toggles the slot, so a second click deselects it and hides its frame.
        m_bSelectVal[iItemIdx] = !m_bSelectVal[iItemIdx];
        SetGridFocusActive((byte)iItemIdx, m_bSelectVal[iItemIdx]);
        // The sum covers all selected slots: 5 in slot 3 plus 2 in slot 7 shows 7 on the selection
        // picture, and a sum of 0 hides it.
        int iQuantSum = 0;
        for(int i = 1 ; i <= 50 ; ++i)
        {
            if (m_bSelectVal[i] && mPlayer.Thing[i].ID > 0)
            {
                iQuantSum += mPlayer.Thing[i].Quant;
            }
        }

        bool isActive = iQuantSum > 0;
        SetSpriteObjActive(m_GasPicObj.ItemPic, isActive);
        if (isActive)
        {
            // The picture shown is taken from the slot that was just clicked.
            gGameRuleFunc.SetItemPic(m_GasPicObj.ItemPic, mPlayer.Thing[iItemIdx], C_PicSize);
            g_Func.SetLabelShow(m_GasPicObj.Quant, iQuantSum.ToString());
        }

    }

    /// <summary>
    /// Reads m_Player directly rather than mPlayer, so it does nothing while that field is unset,
    /// as it is right after DoDisappear.
    /// </summary>
    public void SetGasCanCapAmount()
    {
        if(m_Player == null)
        {
            return;
        }

        ushort wAllGas = C_BigGasAmount;
        ushort wNowGas = m_Player.GasCount;

        if (mEGasFormKind == E_GasFormKind.SmallStorage)
        {
            wAllGas = C_SmallGasAmount;
            wNowGas = m_Player.SmallGasCount;
        }

        if(m_GasCanCap)
        {
            // The sprite is switched to the Filled type because fillAmount only shapes filled
            // sprites.
            if (m_GasCanCap.type != UIBasicSprite.Type.Filled)
            {
                m_GasCanCap.type = UIBasicSprite.Type.Filled;
            }
            // The fill fraction is current amount over capacity; 1500 of 6000 fills a quarter, and
            // the label reads 1500/6000.
            m_GasCanCap.fillAmount = (float)wNowGas / (float)wAllGas;
        }
        g_Func.SetLabelShow(m_Label_RCQuantity, string.Format("{0:D}/{1:D}", wNowGas, wAllGas));
    }


    private void SetGridFocusActive(byte byIdx, bool bActive)
    {
        // Slot 0 and indices past the cell array are ignored.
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

    /// <summary>
    /// Clears every selection flag and hides all 50 focus frames; the selection picture is hidden
    /// separately by CantShowGasPicObj or OnAppearDo.
    /// </summary>
    public void UnLockItem()
    {
        ClearAllSelectVal();
        for (byte i = 1; i <= 50; ++i)
        {
            SetGridFocusActive(i, false);
        }
    }

    public void CantShowGasPicObj()
    {
        SetSpriteObjActive(m_GasPicObj.ItemPic, false);
    }

}
