/*
 * Binds one item slot of a UI grid to a game item and to the widgets that draw it. A slot is named
 * by an item kind and a grid index. The item behind it is looked up lazily from the matching
 * container and cached until it is reset or the PPL player changes. HandleCreate creates or reuses
 * an instance, registers it in a shared static list, sets its index and kind, and can link child
 * widgets of a grid GameObject. The DoCorrect methods then redraw the picture, selection frame,
 * lock overlay, background and collider from the current ID and the item's grid size.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Game.Type;
using Game.Type.Thing;
using Game.Data;
using Game.Logic;
using Game.Utility;

/// <summary>
/// Each instance stays in FImgList from HandleCreate until OnDestroy, so a player change can clear
/// every live slot's cached item at once.
/// </summary>
public class CTCY_EquipImage : CBaseClientObj
{
    private E_Itemkind mItemKind;
    protected int mIndex;
    /// <summary>
    /// Cache filled by GetReferenceThing on first successful lookup; emptied by DoReset, by
    /// SetReferenceThing(null) and by assigning a different PPL.
    /// </summary>
    private CBaseThing mThingReference = null;

    /// <summary>
    /// Shared registry of live slots, kept free of duplicates by DoGetImg and pruned in OnDestroy.
    /// </summary>
    private static List<CTCY_EquipImage> FImgList = new List<CTCY_EquipImage>();
    private static Cplayer mPPL = null;
    public int Index { get { return mIndex; } }
    /// <summary>
    /// The getter falls back to WL.InGamePlayer while no player is stored. Assigning a different
    /// player clears every registered slot's cache, so the next access looks items up against that
    /// player. Assigning the same player does nothing.
    /// </summary>
    public static Cplayer PPL
    {
        get
        {
            if(mPPL == null)
                mPPL = WL.InGamePlayer;

            return mPPL;
        }
        set
        {
            if(mPPL != value)
            {
                mPPL = value;
                for(int i=0; i<FImgList.Count; ++i)
                    FImgList[i].SetReferenceThing(null);
            }
        }
    }
    /// <summary>
    /// Every read goes through GetReferenceThing, so reading any forwarding property below can
    /// trigger a container lookup.
    /// </summary>
    protected CBaseThing Thing { get { return GetReferenceThing(); } }

    public E_Itemkind Item_Kind
    {
        get { return mItemKind; }
        protected set { mItemKind = value; }
    }
    public int ID { get { return GetItemDataID(); } }

    /// <summary>
    /// Returns 0xff when there is no item or the item is not a TEquip, e.g. a potion in the bag.
    /// </summary>
    public byte Equip_Kind { get { return Thing != null && Thing is TEquip ? (Thing as TEquip).Equip_Kind : (byte)0xff; } }
    /// <summary>
    /// These forwarding properties return zero when no item is bound, so empty slots read as
    /// all-zero stats.
    /// </summary>
    public int Durable { get { return Thing == null ? 0 : Thing.Durable; } }
    public UInt16 Firing { get { return Thing == null ? (UInt16)0 : Thing.Firing; } }
    public byte Damage { get { return Thing == null ? (byte)0 : Thing.Damage; } }
    public byte Element { get { return Thing == null ? (byte)0 : Thing.Element; } }
    public byte ElementValue { get { return Thing == null ? (byte)0 : Thing.ElementValue; } }
    public UInt16 MagicSparId { get { return Thing == null ? (UInt16)0 : Thing.MagicSparId; } }
    public double AvailTime { get { return Thing == null ? 0.0 : Thing.AvailTime; } }
    public byte BeatLv { get { return Thing == null ? (byte)0 : Thing.BeatLv; } }
    public byte SaddleBeatLv { get { return Thing == null ? (byte)0 : Thing.SaddleBeatLv; } }
    public UInt16 EnhanceLv { get { return Thing == null ? (UInt16)0 : Thing.EnhanceLv; } }
    public byte Differ { get { return Thing == null ? (byte)0 : Thing.Differ; } }
    public UInt16 Modeling { get { return Thing == null ? (UInt16)0 : Thing.Modeling; } }

    public UInt16 GetItemID { get { return Thing == null ? (UInt16)0 : Thing.GetItemID; } }

    public int number { get { return Thing == null?0:Thing.Quant; } }

    private GameObject m_goItem = null;
    public GameObject Go_Item { get { return m_goItem; } private set { m_goItem = value; } }
    private UISprite m_cItemSpr = null;
    public UISprite ItemPic { get { return m_cItemSpr; } private set { m_cItemSpr = value; } }
    private UILabel m_cQuantLab = null;
    public UILabel Lab_Quant { get { return m_cQuantLab; } private set { m_cQuantLab = value; } }
    private UIToggle m_cSeleTog = null;
    public UIToggle GroupedToggle { get { return m_cSeleTog; } private set { m_cSeleTog = value; } }
    private UISprite m_cSelectedSpr = null;
    public UISprite SelectedPic { get { return m_cSelectedSpr; } private set { m_cSelectedSpr = value; } }
    private UISprite m_cPinkLockSpr = null;
    public UISprite PinkLockPic { get { return m_cPinkLockSpr; } private set { m_cPinkLockSpr = value; } }
    private UISprite m_GrayLockPic = null;
    public UISprite mGrayLockPic { get { return m_GrayLockPic; } private set { m_GrayLockPic = value; } }
    private UISprite m_cBlueBigBgSpr = null;
    public UISprite BlueBigBGPic { get { return m_cBlueBigBgSpr; } private set { m_cBlueBigBgSpr = value; } }
    private BoxCollider m_cColl = null;
    public BoxCollider CtrlCollider { get { return m_cColl; } private set { m_cColl = value; } }

    private CustomDragDropItem m_uiDragDrop = null;
    public CustomDragDropItem CtrlDragDrop { get { return m_uiDragDrop; } set { m_uiDragDrop = value; } }

    public bool canDrag = false;
    public bool isVender
    {
        get { return Thing != null && (Thing is Game.Type.Thing.CThing) && (Thing as Game.Type.Thing.CThing).isVender; }
    }
    public bool isStallUtensil
    {
        get { return Thing != null && (Thing is Game.Type.Thing.CThing) && (Thing as Game.Type.Thing.CThing).isStallUtensil; }
    }
    /// <summary>
    /// Read by DoCorrectPinkLockShow as a second reason to show the lock overlay.
    /// </summary>
    public bool isStallInHome
    {
        get { return m_bisStallInHome; }
        set
        {
            m_bisStallInHome = value;
        }
    }
    private bool m_bisStallInHome = false;
    /// <summary>
    /// These flags are cleared only by ClearLock; DoReset leaves them as they are.
    /// </summary>
    public bool isUseBone = false;
    public E_TrafficUse isUsed = E_TrafficUse.None;
    public byte isLockKind = 0;

    private byte mSelectedKind = 0;
    /// <summary>
    /// The item form is notified only on a real change, so assigning the current value again does
    /// not refresh the form. DoReset and ClearLock also go through this setter, so resetting a
    /// selected slot notifies the form.
    /// </summary>
    public byte SelectedKind
    {
        get { return mSelectedKind; }
        set
        {
            if(mSelectedKind != value)
            {
                mSelectedKind = value;
                UIHandle.UI_ItemForm.OnShowStateChange();
            }
        }
    }

    /// <summary>
    /// Resolves the item for the slot's kind from the matching container, but only while the cache
    /// is empty. Indices are 1-based and each container has its own upper bound, such as 50 for the
    /// bag and bank, 6 for equipment and 10 for the boxes. For a Body slot, index 0 or 51 leaves
    /// the cache null and returns null.
    /// </summary>
    private CBaseThing GetReferenceThing()
    {
        switch(mItemKind)
        {
            case E_Itemkind.Body:
            {
                if(mThingReference == null && PPL != null && mIndex > 0 && mIndex <= 50)
                    mThingReference = PPL.Thing[mIndex];
            }
                break;
            case E_Itemkind.Equip:
            {
                if(mThingReference == null)
                {
                    // When the item form is focused on another character, equipment is read from
                    // that character's Equips. If FocusHum is null the cache stays empty.
                    if(UIHandle.UI_ItemForm.bUseFocusHum)
                    {
                        if(UIHandle.UI_ItemForm.FocusHum != null)
                            mThingReference = UIHandle.UI_ItemForm.FocusHum.Equips[mIndex];
                    }
                    else if(PPL != null && mIndex > 0 && mIndex <= 6)
                        mThingReference = PPL.Equip[mIndex];
                }
            }
                break;
            case E_Itemkind.Bank:
            {
                if(mThingReference == null && PPL != null && mIndex > 0 && mIndex <= 50)
                    mThingReference = PPL.BankThing[mIndex];
            }
                break;
            case E_Itemkind.GarageSpace:
            {
                if(mThingReference == null && PPL != null && mIndex > 0 && mIndex <= 50)
                    mThingReference = PPL.Storage50Space[mIndex];
            }
                break;
            case E_Itemkind.BigCupboardSaveItem:
            case E_Itemkind.SmallCupboardSaveItem:
            {
                // Both cupboard kinds read the same CupBoardItem array on the storage manager. A
                // non-null PPL is still required even though the lookup does not use it.
                if(mThingReference == null && PPL != null && mIndex > 0 && mIndex <= 50)
                    mThingReference = WL.GameManager.StorageManager.CupBoardItem[mIndex];
            }
                break;
            case E_Itemkind.RetainFurniture:
            {
                // Returns null without touching the cache. The ID of this kind comes from the
                // furniture array in GetItemDataID instead.
                return null;
            }
            case E_Itemkind.StoreBox:
            {
                if(mThingReference == null && PPL != null && mIndex > 0 && mIndex <= 10)
                    mThingReference = PPL.StoreBoxSpace[mIndex];
            }
                break;
            case E_Itemkind.PotionBox:
            {
                if(mThingReference == null && PPL != null && mIndex > 0 && mIndex <= 10)
                    mThingReference = PPL.PotionBoxSpace[mIndex];
            }
                break;
            case E_Itemkind.MedicalBox:
            {
                if(mThingReference == null && PPL != null && mIndex > 0 && mIndex <= 10)
                    mThingReference = PPL.MedicalBoxSpace[mIndex];
            }
                break;
            case E_Itemkind.BookCaseSaveItem:
            {
                if(mThingReference == null && PPL != null && mIndex > 0 && mIndex <= 10)
                    mThingReference = PPL.BookCaseSpace[mIndex];
            }
                break;
            case E_Itemkind.BookDeskSaveItem:
            {
                if(mThingReference == null && PPL != null && mIndex > 0 && mIndex <= 10)
                    mThingReference = PPL.BookDeskSpace[mIndex];
            }
                break;
            case E_Itemkind.PledgeItem:
            {
                if(mThingReference == null && PPL != null && mIndex > 0 && mIndex <= 25)
                    mThingReference = PPL.PledgeBoxSpace[mIndex];
            }
                break;
            case E_Itemkind.CarCaseSaveItem:
            {
                if(mThingReference == null && PPL != null && mIndex > 0 && mIndex <= 4)
                    mThingReference = WL.GameManager.StorageManager.CarCaseItem[mIndex];
            }
                break;
            case E_Itemkind.PicnicBoxItem:
            {
                if(mThingReference == null && PPL != null && mIndex > 0 && mIndex <= 15)
                    mThingReference = PPL.PicnicBoxSpace[mIndex];
            }
                break;
            case E_Itemkind.Express:
            {
                if(mThingReference == null && PPL != null && mIndex > 0 && mIndex <= 4)
                    mThingReference = PPL.ExpressSpace[mIndex];
            }
                break;
            case E_Itemkind.TradeOwnItem:
            {
                if(mThingReference == null && PPL != null && mIndex > 0 && mIndex <= 3)
                    mThingReference = PPL.TradeItemOwnSpace[mIndex];
            }
                break;
            case E_Itemkind.TradeOtherItem:
            {
                if(mThingReference == null && PPL != null && mIndex > 0 && mIndex <= 3)
                    mThingReference = PPL.TradeItemOtherSpace[mIndex];
            }
                break;

            case E_Itemkind.Vender:
            {
                // Vendor items come from the vender manager by index, with no PPL or range check
                // in this branch.
                if(mThingReference == null && WL.GameManager != null && WL.GameManager.VenderManager != null)
                    mThingReference = WL.GameManager.VenderManager.GetLookItem(mIndex);
            }
                break;
        }
        // Kinds not listed here just return the cache, which for them is set only through
        // SetReferenceThing.
        return mThingReference;
    }
    /// <summary>
    /// A bound item's own ID wins. Kinds with no backing item ask a manager or form for the ID.
    /// Anything else yields 0, which the DoCorrect methods treat as an empty slot.
    /// </summary>
    private int GetItemDataID()
    {
        if(Thing != null)
            return Thing.ID;
        else if(Item_Kind == E_Itemkind.RetainFurniture)
        {
            // Furniture slots accept indices 1 to 130 into the utensil manager's FurnitureAry.
            if(mIndex > 0 && mIndex <= 130 && WL.GameManager && WL.GameManager.UtensilManage)
                return WL.GameManager.UtensilManage.FurnitureAry[mIndex].ID;
        }
        else if(Item_Kind == E_Itemkind.StateMakingItem)
        {
            // Form-backed kinds answer only while their form is visible. With the form hidden, the
            // ID falls through to 0.
            if(UIHandle.OrgOccupiedBattleForm != null && UIHandle.OrgOccupiedBattleForm.GetVisible())
                return UIHandle.OrgOccupiedBattleForm.GetMakingID();
        }
        else if(Item_Kind == E_Itemkind.StateMaterialItem)
        {
            if(UIHandle.OrgOccupiedBattleForm != null && UIHandle.OrgOccupiedBattleForm.GetVisible())
                return UIHandle.OrgOccupiedBattleForm.GetMaterialID(mIndex);
        }
        else if(Item_Kind == E_Itemkind.ShelfItem)
        {
            if(WL.GameManager != null && WL.GameManager.ShelfManager != null)
                return WL.GameManager.ShelfManager.GetStallInFurItemID(mIndex);
        }
        else if(Item_Kind == E_Itemkind.TGPrize)
        {
            if(UIHandle.RouteHappyForm != null && UIHandle.RouteHappyForm.GetVisible())
                return UIHandle.RouteHappyForm.GetPrizeID(mIndex);
        }
        else if(Item_Kind == E_Itemkind.Slotmach1)
        {
            if(UIHandle.SlotmachForm1 != null && UIHandle.SlotmachForm1.GetVisible())
                return UIHandle.SlotmachForm1.GetPrizeID(mIndex);
        }
        else if(Item_Kind == E_Itemkind.Slotmach2)
        {
            if(UIHandle.SlotmachForm2 != null && UIHandle.SlotmachForm2.GetVisible())
                return UIHandle.SlotmachForm2.GetPrizeID(mIndex);
        }
        else if(Item_Kind == E_Itemkind.Slotmach3)
        {
            if(UIHandle.SlotmachForm3 != null && UIHandle.SlotmachForm3.GetVisible())
                return UIHandle.SlotmachForm3.GetPrizeID(mIndex);
        }
        else if(Item_Kind == E_Itemkind.PuzzleGame)
        {
            if(UIHandle.MarioThirdFrom != null && UIHandle.MarioThirdFrom.GetVisible())
                return UIHandle.MarioThirdFrom.GetPrizeID(mIndex);
        }
        return 0;
    }

    /// <summary>
    /// Creates a new instance when the reference is null or already destroyed, since Unity objects
    /// compare false then. Otherwise it resets the existing one for reuse. In both cases the
    /// instance is registered once.
    /// </summary>
    private static void DoGetImg(ref CTCY_EquipImage cImg)
    {
        if(!cImg)
            cImg = ScriptableObject.CreateInstance<CTCY_EquipImage>();
        else
            cImg.DoReset();
        if(!FImgList.Contains(cImg))
            FImgList.Add(cImg);
    }
    /// <summary>
    /// Binds index and kind only, with no widgets. Errors are logged and reported as false. The
    /// instance may already be created and registered when initialisation throws.
    /// </summary>
    public static bool HandleCreate(ref CTCY_EquipImage cImg, int iGridIdx, E_Itemkind kind)
    {
        try
        {
            DoGetImg(ref cImg);
            cImg.DoEquipImgInit(iGridIdx, kind);
            return true;
        }
        catch(System.Exception ex)
        {
            WL.DebugLog.AddErrLog(ex.Message + "Trace: " + ex.StackTrace);
            return false;
        }
    }
    /// <summary>
    /// Like the overload above, but also links the grid GameObject's child widgets through
    /// DoLinkObj.
    /// </summary>
    public static bool HandleCreate(
        ref CTCY_EquipImage cImg, E_FormType eFormType, GameObject oMyGrid, int iGridIdx, E_Itemkind kind, 
        bool bFixColPos = true, bool bCanDrag = true)
    {
        try
        {
            DoGetImg(ref cImg);
            cImg.DoEquipImgInit(eFormType, oMyGrid, iGridIdx, kind, bFixColPos, bCanDrag);
            return true;
        }
        catch(System.Exception ex)
        {
            WL.DebugLog.AddErrLog(ex.Message + "Trace: " + ex.StackTrace);
            return false;
        }
    }
    public void DoEquipImgInit(int iGridIdx, E_Itemkind kind)
    {
        mIndex = iGridIdx;
        Item_Kind = kind;
    }
    /// <summary>
    /// Index and kind are set before DoLinkObj, because the drag component receives mIndex during
    /// linking.
    /// </summary>
    public void DoEquipImgInit(E_FormType eFormType, GameObject oMyGrid, int iGridIdx, E_Itemkind kind, bool bFixColPos = true, bool bCanDrag = true)
    {
        mIndex = iGridIdx;
        Item_Kind = kind;
        DoLinkObj(eFormType, oMyGrid, bFixColPos, bCanDrag);
    }

    /// <summary>
    /// Detaches the slot from its item and widgets but keeps its index, kind and the lock flags
    /// that ClearLock handles.
    /// </summary>
    public void DoReset()
    {
        SelectedKind = 0;
        isStallInHome = false;
        mThingReference = null;
        m_goItem = null;
        m_cItemSpr = null;
        m_cQuantLab = null;
        m_cSeleTog = null;
        m_cSelectedSpr = null;
        m_cPinkLockSpr = null;
        m_cBlueBigBgSpr = null;
        m_cColl = null;
        m_uiDragDrop = null;
    }
    /// <summary>
    /// Unregisters the slot so a later player change no longer touches it.
    /// </summary>
    protected override void OnDestroy()
    {
        DoReset();
        FImgList.Remove(this);
        base.OnDestroy();
    }
    public void DoLinkObj(E_FormType eFormType, GameObject oMyGrid, bool bFixColPos = true, bool bCanDrag = true)
    {
        // A missing grid object is logged and the slot keeps whatever widget references it had.
        if(!oMyGrid)
        {
            WL.DebugLog.LogError(eFormType.ToString() + ", " + Item_Kind.ToString() + ", new EquipImage NULL reference GameObject!");
            return;
        }

        Go_Item = oMyGrid;
        ItemPic = g_Func.GetChildComponent<UISprite>(Go_Item, "ItemPic");
        Lab_Quant = g_Func.GetChildComponent<UILabel>(Go_Item, "quant");
        if(Lab_Quant)
            Lab_Quant.text = string.Empty;
        CtrlCollider = Go_Item.GetComponent<BoxCollider>();
        if(bFixColPos && CtrlCollider != null)
        {
            // Default one-cell hit box: 54 by 54 centred at (22, -22.5), the same values
            // DoCorrectBoxCollider gives for a 1x1 item.
            CtrlCollider.center = new UnityEngine.Vector3(22.0f, -22.5f, 0.0f);
            CtrlCollider.size = new UnityEngine.Vector3(54.0f, 54.0f, 1.0f);
        }

        SelectedPic = g_Func.GetChildComponent<UISprite>(Go_Item, "sprite");
        // Starts unselected: the frame is made fully transparent and the toggle is turned off.
        this.DoSwitchSelectionShow(false);

        PinkLockPic = g_Func.GetChildComponent<UISprite>(Go_Item, "Lock");
        g_Func.SetGOActive(PinkLockPic, false);
        mGrayLockPic = g_Func.GetChildComponent<UISprite>(Go_Item, "LockPic");
        SetGrayLockPicActive(false);
        BlueBigBGPic = g_Func.GetChildComponent<UISprite>(Go_Item, "BigItemBg");
        g_Func.SetGOActive(BlueBigBGPic, false);

        if(bCanDrag)
        {
            // An existing drag component is reused, and one is added only if absent. Drags act on
            // a clone and carry this slot's index and form type.
            CtrlDragDrop = Go_Item.GetComponent<CustomDragDropItem>();
            if(CtrlDragDrop == null)
                CtrlDragDrop = Go_Item.AddComponent<CustomDragDropItem>();
            CtrlDragDrop.cloneOnDrag = true;
            (CtrlDragDrop as CustomDragDropItem).SetItemInfo(mIndex, this, eFormType);
        }
            
        GroupedToggle = Go_Item.GetComponent<UIToggle>();
        if(GroupedToggle)
            GroupedToggle.onChange.Clear();
    }
    /// <summary>
    /// Empty slots (ID 0 or less) show the NoColor sprite. Otherwise a non-zero Modeling value
    /// picks the picture in place of the ID. The small-picture atlas ID serves as both atlas key
    /// and sprite name, and the sprite is drawn pixel-perfect, then scaled by 1.5.
    /// </summary>
    public void DoCorrectShowItemPic()
    {
        if(!ItemPic)
            return;

        if(ID <= 0)
        {
            ItemPic.spriteName = "NoColor";
            return;
        }

        int itemId = ID;
        if(Thing != null && Thing.Modeling > 0)
            itemId = Thing.Modeling;

        UInt16 uiAtlasID = Game.Data.DataMgrs.ItemData.GetItemSmallPic(itemId);
        ItemPic.atlas = WL.GameManager.AtlasManager.GetAtlas_Item(ItemPic, uiAtlasID);
        ItemPic.spriteName = uiAtlasID.ToString();
        ItemPic.MakePixelPerfect();
        ItemPic.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);       
    }
    /// <summary>
    /// The frame spans 54 units per grid cell, e.g. a 2x3 item gets a 108 by 162 frame.
    /// </summary>
    public void DoCorrectSelectionPic()
    {
        if(!SelectedPic)
            return;
        TPoint rItemSize = CTRE_ItemGrid.GetItemSize((UInt16)ID);
        SelectedPic.width = 54 * rItemSize.x;
        SelectedPic.height = 54 * rItemSize.y;
    }
    public void DoSwitchSelectionShow(bool bEnable)
    {
        if(SelectedPic)
        {
            Color tempColor = SelectedPic.color;
            if(bEnable)
                tempColor.a = 1.0f;
            else
                tempColor.a = 0.0f;
            SelectedPic.color = tempColor;
        }        
        if(GroupedToggle)
            GroupedToggle.Set(bEnable);
    }
    /// <summary>
    /// The overlay sprite is named after the item's cell size, e.g. 2x1Grid_2 for a two-wide item.
    /// It is shown when the slot is selected in any way or is marked as a stall item at home.
    /// </summary>
    public void DoCorrectPinkLockShow()
    {
        if(!PinkLockPic)
            return;

        TPoint rItemSize = CTRE_ItemGrid.GetItemSize((UInt16)ID);
        PinkLockPic.spriteName = string.Format("{0:D}x{1:D}Grid_2", rItemSize.x, rItemSize.y);
        PinkLockPic.MakePixelPerfect();

        bool bIslock = (SelectedKind != 0);
        if(!bIslock)
            bIslock = isStallInHome;
        g_Func.SetGOActive(PinkLockPic, bIslock);
    }
    /// <summary>
    /// Only multi-cell items get the large background; a 1x1 item hides it.
    /// </summary>
    public void DoCorrectBlueBGPic(TPoint ItemSize)
    {
        if(!BlueBigBGPic)
            return;
        if(ItemSize.x > 1 || ItemSize.y > 1)
        {
            BlueBigBGPic.spriteName = string.Format("{0:D}x{1:D}Grid", ItemSize.x, ItemSize.y);
            g_Func.SetGOActive(BlueBigBGPic, true);
            BlueBigBGPic.MakePixelPerfect();
        }
        else
            g_Func.SetGOActive(BlueBigBGPic, false);
    }
    public void DoCorrectBlueBGPic()
    {
        if(!BlueBigBGPic)
            return;
        TPoint rItemSize = CTRE_ItemGrid.GetItemSize((UInt16)ID);
        DoCorrectBlueBGPic(rItemSize);
    }
    /// <summary>
    /// Each extra cell widens the box by 54 and shifts its centre by half a cell (27). A 2x2 item
    /// gives centre (49, -49.5) and size 108 by 108. The collider is disabled while ID is 0 or
    /// less.
    /// </summary>
    public void DoCorrectBoxCollider(TPoint rSize)
    {
        if(!CtrlCollider)
            return;
        CtrlCollider.enabled = (ID > 0);
        CtrlCollider.center = new UnityEngine.Vector3(22.0f + (rSize.x - 1) * 27.0f, -22.5f - (rSize.y - 1) * 27.0f, 0.0f);
        CtrlCollider.size = new Vector3(54.0f * rSize.x, 54.0f * rSize.y, 1.0f);
    }
    /// <summary>
    /// Same as the overload above, using the grid size looked up from the current ID.
    /// </summary>
    public void DoCorrectBoxCollider()
    {
        if(!CtrlCollider)
            return;
        TPoint rItemSize = CTRE_ItemGrid.GetItemSize((UInt16)ID);
        DoCorrectBoxCollider(rItemSize);
    }
    /// <summary>
    /// Clears every selection and lock flag. SelectedKind goes through its setter, so the item form
    /// is notified if it was set.
    /// </summary>
    public void ClearLock()
    {
        SelectedKind = 0;
        isStallInHome = false;
        isUseBone = false;
        isLockKind = 0;
        isUsed = E_TrafficUse.None;
    }
    /// <summary>
    /// Replaces the cache directly. Passing null makes the next access look the item up again.
    /// </summary>
    public void SetReferenceThing(CBaseThing cThing)
    {
        mThingReference = cThing;
    }
    /// <summary>
    /// A null picture is ignored, so the current selection frame stays in place.
    /// </summary>
    public void FixSelectedPic(UISprite cPic)
    {
        if(cPic != null)
            SelectedPic = cPic;
    }
    /// <summary>
    /// Binds the named method on cMono to the toggle's change event. With bParam, the method's
    /// first parameter receives the toggle itself. Does nothing when the slot has no toggle.
    /// </summary>
    public void AddToggleChangeFunc(MonoBehaviour cMono, string strFuncName, bool bParam = false)
    {
        if(!GroupedToggle)
            return;
        EventDelegate rEvent = new EventDelegate(cMono, strFuncName);
        if(bParam)
        {
            rEvent.parameters[0] = new EventDelegate.Parameter(
                        GroupedToggle, typeof(UIToggle).Name);
        }
        GroupedToggle.onChange.Add(rEvent);
    }
    /// <summary>
    /// Only the kind changes; a cached item from the old kind stays until the cache is reset.
    /// </summary>
    public void ChangeItemKind(E_Itemkind kind)
    {
        Item_Kind = kind;
    }

    /// <summary>
    /// Does nothing when the slot has no gray lock picture.
    /// </summary>
    public void SetGrayLockPicActive(bool bActive)
    {
        if(mGrayLockPic != null)
        {
            g_Func.SetGOActive(mGrayLockPic, bActive);
        }
    }
    /// <summary>
    /// Writes the number as is, including 0. Does nothing when the slot has no quantity label.
    /// </summary>
    public void SetQuant(int iQuant)
    {
        if(Lab_Quant != null)
        {
            Lab_Quant.text = iQuant.ToString();
        }
    }
}

/// <summary>
/// Plain value describing one grid cell. DoClear sets all three fields to zero.
/// </summary>
public struct rdRe_ItemGridInfo
{
    public byte HeadIdx;
    public UInt16 Id;
    public byte Quant;
    public void DoClear()
    {
        HeadIdx = 0;
        Id = 0;
        Quant = 0;
    }
};
