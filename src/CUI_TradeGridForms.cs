/*
 * Defines the item-grid forms of a trade window and a blueprint viewer. Two trade grids map slots
 * 1 to 3 onto the player's own and other trade spaces. The own grid fills a slot from a bag entry.
 * When clicked, it either just shows the item after the trade is confirmed or takes the item back.
 * The other grid gets each item field one by one and only shows info. Two more grid forms over the
 * bag wire a close button and grid creation when created. The blueprint form clones a template six
 * times, draws a design's recipe into those slots on a background picked by material count, and
 * lays them out from the background size.
 */
using System;
using Game.Logic;
using Game.Type;
using Game.Type.Thing;
using Game.Data;
using Game.Utility;
using UnityEngine;

/// <summary>
/// 商店舖介面
/// </summary>
public class CUI_TradeItemOtherGridForm : CUI_ItemGridForm
{
    /// <summary>
    /// Slot index (1–3) of the item last clicked for info, or 0 for none. ShowItemInfo sets it,
    /// OnShowStateChange and ClearUseItem reset it, and CloseChoseItem reads it to remove the
    /// highlight.
    /// </summary>
    private byte m_byUseNo;
    /// <summary>
    /// 物品格數【陣列單位數量，數字位置，不使用0】
    /// </summary>
    protected override CBaseThing[] FRefThingAry
    {
        // Returns null when no player is in game, so the slot loops below expect a player to
        // exist; ClearUseItem checks for one first.
        get { return WL.InGamePlayer == null ? null : WL.InGamePlayer.TradeItemOtherSpace; }
    }
    /// <summary>
    /// 格子第一個起始位置X
    /// </summary>
    public override float C_GridStartX
    {
        get { return -78f; }
    }
    /// <summary>
    /// 格子第一個起始位置Y
    /// </summary>
    public override float C_GridStartY
    {
        get { return 22f; }
    }
    /// <summary>
    /// 進行顯示的檢查
    /// </summary>
    public override void TriggerAppear()
    {
    }

    public override void Appear()
    {
    }

    public override void Disappear()
    {
        // Hiding the form empties all three slots of the other trade space.
        ClearUseItem();
    }
    public override void OnCreateDo()
    {

    }
    public override void OnShowStateChange()
    {
        // Any show or hide forgets the selection, so CloseChoseItem does nothing until the next
        // click.
        m_byUseNo = 0;
    }
    public override string MyObjName
    {
        get { return "Form_TradeItem"; }
    }

    void Start()
    {

    }

    void Update()
    {
    }

    public bool GetVisible()
    {
        return Visible;
    }
    public override void UpdateItemImage()
    {
        // Creates the grid on first use, otherwise resets it to three slots before refilling, so
        // items no longer in a slot do not stay drawn.
        if (!ItemGrid)
        {
            ItemGrid = CTRE_ItemGrid.Create(50, 3);
        }
        else
        {
            ItemGrid.DoReset(3);
        }
        // Only slots 1 to 3 are walked and slot 0 is never shown. Each slot with a non-zero ID is
        // added at its own index, so items in slots 1 and 3 leave slot 2 blank.
        for (int i = 1; i <= 3; i++)
        {
            if (FRefThingAry[i] != null)
            {
                if (FRefThingAry[i].ID != 0)
                {
                    byte byBI = (byte)i;
                    ItemGrid.AddItemInto(FRefThingAry[i].ID, FRefThingAry[i].Quant, ref byBI);
                }
            }
        }
        // Pushes the rebuilt grid contents to the slot images.
        SetGridContents();
    }

    public void FirstGridInitDelg()
    {
        // Adds a click handler that calls ShowItemInfo by name and passes the grid object's
        // gameObject property as its argument.
        UIEventTrigger theET = go_ItemGrid.GetComponent<UIEventTrigger>();

        if (theET != null)
        {
            EventDelegate aED = new EventDelegate(this, "ShowItemInfo");
            aED.parameters[0] = new EventDelegate.Parameter(go_ItemGrid, "gameObject");
            theET.onClick.Add(aED);
            // Puts slot 1's toggle into the trade form's group.
            ItemImage[1].GroupedToggle.group = Game.Const.gFormConst.C_TradeItemForm;
        }
    }
    public void ShowItemInfo(GameObject go_itemGridIdx)
    {
        // The clicked object's name is read as the slot number; when it does not parse, iIdx stays
        // 0.
        string strObj = go_itemGridIdx.name;
        int iIdx;
        Cplayer MainPlayer = WL.InGamePlayer;
        bool IsParse = Int32.TryParse(strObj, out iIdx);
        // Clicks on empty slots are ignored and keep the previous selection.
        if (FRefThingAry[iIdx].ID == 0) return;
        m_byUseNo = (byte)iIdx;
        // Shows the popup for this slot, highlights it, then clears the selection on the main
        // trade form, so only this grid keeps a highlight.
        UIHandle.MainForm.ShowPopItemInfo(true, ItemImage[iIdx], E_PopInfoShowkind.TradeOtherItem, true);

        ItemImage[iIdx].DoSwitchSelectionShow(true);
        UIHandle.UI_TradeItemForm.CloseChoseItem();
    }

    /// <summary>
    /// 設定使用欄物品
    /// </summary>
    public void SetUseItem(ushort ID, byte Quant, byte Damage, int Durable, ushort Firing, byte Element, byte ElementValue, ushort MagicSparId, double AvailTime, byte BeatLv, byte Differ, ushort Modeling, ushort GetItemID, int iIdx)
    {
        // Index 0 and anything above 3 are ignored.
        if (iIdx == 0 || iIdx > 3) return;
        // Fields are written into the existing slot object rather than replacing it, and the grid
        // is rebuilt from them afterwards.
        FRefThingAry[iIdx].ID = ID;
        FRefThingAry[iIdx].Quant = Quant;
        FRefThingAry[iIdx].Damage = Damage;
        FRefThingAry[iIdx].Durable = Durable;
        FRefThingAry[iIdx].Firing = Firing;
        FRefThingAry[iIdx].Element = Element;
        FRefThingAry[iIdx].ElementValue = ElementValue;
        FRefThingAry[iIdx].MagicSparId = MagicSparId;
        FRefThingAry[iIdx].AvailTime = AvailTime;
        FRefThingAry[iIdx].BeatLv = BeatLv;
        FRefThingAry[iIdx].Differ = Differ;
        FRefThingAry[iIdx].Modeling = Modeling;
        FRefThingAry[iIdx].GetItemID = GetItemID;
        UpdateItemImage();
    }
    public void ClearOneItem(int iIdx)
    {
        if (iIdx == 0 || iIdx > 3) return;
        // Only the slot data is cleared; the images are not rebuilt here.
        FRefThingAry[iIdx].Clear();
    }
    public void ClearUseItem()
    {
        // Without a player FRefThingAry is null, so nothing is cleared and the selection is kept.
        if (WL.InGamePlayer == null) return;
        for (int i = 1; i <= 3; i++)
        {
            FRefThingAry[i].Clear();
        }
        m_byUseNo = 0;
    }
    /// <summary>
    /// Removes the highlight from the stored slot if it lies between 1 and 50; the stored index
    /// itself is not reset.
    /// </summary>
    public void CloseChoseItem()
    {
        //取消外觀key樣式
        if (m_byUseNo > 0 && m_byUseNo <= 50)
            ItemImage[m_byUseNo].DoSwitchSelectionShow(false);
    }
}

/// <summary>
/// 商店舖介面
/// </summary>
public class CUI_TradeItemOwnGridForm : CUI_ItemGridForm
{
    /// <summary>
    /// Slot index last clicked in the own grid, or 0 for none; set on every click on a filled slot,
    /// confirmed or not.
    /// </summary>
    private byte m_byUseNo;

    /// <summary>
    /// 物品格數【陣列單位數量，數字位置，不使用0】
    /// </summary>
    protected override CBaseThing[] FRefThingAry
    {
        // The player's own trade space, or null with no player.
        get { return WL.InGamePlayer == null ? null : WL.InGamePlayer.TradeItemOwnSpace; }
    }
    /// <summary>
    /// 格子第一個起始位置X
    /// </summary>
    public override float C_GridStartX
    {
        get { return -78f; }
    }
    /// <summary>
    /// 格子第一個起始位置Y
    /// </summary>
    public override float C_GridStartY
    {
        get { return 22f; }
    }
    /// <summary>
    /// 進行顯示的檢查
    /// </summary>
    public override void TriggerAppear()
    {        
    }

    public override void Appear()
    {
    }

    public override void Disappear()
    {
        // Hiding the form empties the three own trade slots.
        ClearUseItem();
    }
    public override void OnCreateDo()
    {
        
    }
    public override void OnShowStateChange()
    {
        m_byUseNo = 0;
    }
    public override string MyObjName
    {
        get { return "Form_TradeItem"; }
    }

    void Start()
    {

    }

    void Update()
    {
    }

    public bool GetVisible()
    {
        return Visible;
    }
    /// <summary>
    /// Same rebuild as the other grid: reset to three slots, add each slot 1–3 with a non-zero ID
    /// at its own index, then refresh the images.
    /// </summary>
    public override void UpdateItemImage()
    {
        if (!ItemGrid)
        {
            ItemGrid = CTRE_ItemGrid.Create(50, 3);
        }
        else
        {
            ItemGrid.DoReset(3);
        }
        for (int i = 1; i <= 3; i++)
        {
            if (FRefThingAry[i] != null)
            {
                if (FRefThingAry[i].ID != 0)
                {
                    byte byBI = (byte)i;
                    ItemGrid.AddItemInto(FRefThingAry[i].ID, FRefThingAry[i].Quant, ref byBI);
                }
            }
        }
        SetGridContents();
    }
    
    public void FirstGridInitDelg()
    {
        UIEventTrigger theET = go_ItemGrid.GetComponent<UIEventTrigger>();
        if (theET != null)
        {
            // Clicks on the grid go to CancelUseItem, with the clicked object as argument.
            EventDelegate aED = new EventDelegate(this, "CancelUseItem");
            aED.parameters[0] = new EventDelegate.Parameter(go_ItemGrid, "gameObject");
            theET.onClick.Add(aED);
            ItemImage[1].GroupedToggle.group = Game.Const.gFormConst.C_TradeItemForm;
        }
    }
    public void CancelUseItem(GameObject go_itemGridIdx)
    {
        string strObj = go_itemGridIdx.name;
        int iIdx;
        Cplayer MainPlayer = WL.InGamePlayer;
        // The clicked object's name is read as the slot number, 0 if it does not parse.
        bool IsParse = Int32.TryParse(strObj, out iIdx);
        if (FRefThingAry[iIdx].ID == 0) return;
        m_byUseNo = (byte)iIdx;
        // After the trade is confirmed, a click only shows the item and moves the highlight here,
        // clearing the highlights on the trade form and on the other grid.
        if (UIHandle.UI_TradeItemForm.isConfirm)
        {            
            CMainForm.Instance.ShowPopItemInfo(true, ItemImage[iIdx], E_PopInfoShowkind.TradeOtherItem, true, false);
            ItemImage[iIdx].DoSwitchSelectionShow(true);

            UIHandle.UI_TradeItemForm.CloseChoseItem();
            UIHandle.UI_TradeItemOtherGridForm.CloseChoseItem();
        }
        else
        {
            // Before confirmation, a click takes the item back. The trade form's CancelUseItem
            // runs while the slot still holds the item, then the slot is cleared and the trade
            // form redraws.
            UIHandle.UI_TradeItemForm.CancelUseItem(iIdx);

            FRefThingAry[iIdx].Clear();
            UIHandle.UI_TradeItemForm.UpdateItemImage();
        }
        
    }

    /// <summary>
    ///之後包背包的最後的數字(索引) 過來, 設定要交易的物件
    /// </summary>
    public void SetUseItem(int iBagIdx, int iIdx)
    {
        // Only slots 1–3 take an item.
        if (iIdx == 0 || iIdx > 3) return;

        // The slot is filled from the bag entry at iBagIdx through CopyFrom, then the grid is
        // rebuilt.
        CBaseThing aThing = WL.InGamePlayer.Thing[iBagIdx];
        FRefThingAry[iIdx].CopyFrom(aThing);
        UpdateItemImage();
    }
    public void ClearOneItem(int iIdx)
    {
        if (iIdx == 0 || iIdx > 3) return;
        FRefThingAry[iIdx].Clear();
    }
    public void ClearUseItem()
    {
        // Without a player there is no slot array, so nothing is cleared.
        if (WL.InGamePlayer == null) return;
        for (int i = 1; i <= 3; i++)
        {
            FRefThingAry[i].Clear();
        }
        m_byUseNo = 0;
    }
    /// <summary>
    /// Removes the highlight from the stored slot when it lies in 1–50.
    /// </summary>
    public void CloseChoseItem()
    {
        //取消外觀key樣式
        if (m_byUseNo > 0 && m_byUseNo <= 50)
            ItemImage[m_byUseNo].DoSwitchSelectionShow(false);
    }
}


/// <summary>
/// 未使用到的
/// </summary>
public class CUI_TradePetForm : CUI_ItemGridForm
{
    /// <summary>
    /// Reads the player's bag array, or null without a player.
    /// </summary>
    protected override CBaseThing[] FRefThingAry
    {
        get { return WL.InGamePlayer == null ? null : WL.InGamePlayer.Thing; }
    }
    /// <summary>
    /// 格子第一個起始位置X
    /// </summary>
    public override float C_GridStartX
    {
        get { return 0f; }
    }
    /// <summary>
    /// 格子第一個起始位置Y
    /// </summary>
    public override float C_GridStartY
    {
        get { return 0f; }
    }

    public override string MyObjName
    {
        get { return "Form_TradePet"; }
    }
    public override void OnCreateDo()
    {
        // Wiring is done once, when the form object is created.
        LinkAllObj();
    }
    public override void OnShowStateChange()
    {
        // While the form object exists, any show or hide refreshes the main item form's images.
        if (m_oShow != null)
        {
            UIHandle.UI_ItemForm.UpdateItemImage();
        }
    }

    public void Appear(E_NpcStoreKind eKind)
    {
        // eKind is not used; this just shows the form.
        base.Appear();
    }
    public override void Disappear()
    {
        // After hiding, ShowPopItemInfo is called with false and no item, if the main form exists.
        base.Disappear();
        if (CMainForm.Instance != null)
        {
            CMainForm.Instance.ShowPopItemInfo(false, null, E_PopInfoShowkind.None,true,true);
        }
    }

    private void LinkAllObj()
    {
        if (!m_oShow)
        {
            return;
        }
        // The form stays hidden while wiring. If Go_SetActive is missing, it returns still hidden.
        Visible = false;
        Transform goBtnShop = m_oShow.transform.FindChild("Go_SetActive");
        if (!goBtnShop)
        {
            return;
        }
        // The close button hides the form. Grids are created under Go_SetActive as trade-item
        // grids of the body kind, and then the form is shown.
        g_Func.UIBtnAddClickMethod(goBtnShop.gameObject, "Btn_Close", this, "Disappear");
        DoCreateGrids(goBtnShop.gameObject, FirstGridInitDelg, E_FormType.TradeItem, E_Itemkind.Body);
        Visible = true;
    }

    private void FirstGridInitDelg()
    {
    }

    private void DoSelectOne(GameObject oSele)
    {
    }
    
}
/// <summary>
/// 未使用到的
/// </summary>
public class CUI_TradeUtensilForm : CUI_ItemGridForm
{
    protected override CBaseThing[] FRefThingAry
    {
        // Same wiring as the pet form: the player's bag array, or null without a player.
        get { return WL.InGamePlayer == null ? null : WL.InGamePlayer.Thing; }
    }
    /// <summary>
    /// 格子第一個起始位置X
    /// </summary>
    public override float C_GridStartX
    {
        get { return 0f; }
    }
    /// <summary>
    /// 格子第一個起始位置Y
    /// </summary>
    public override float C_GridStartY
    {
        get { return 0f; }
    }
    public override string MyObjName
    {
        get { return "Form_TradeUtensil"; }
    }
    public override void OnCreateDo()
    {
        // Wiring is done once, when the form object is created.
        LinkAllObj();
    }
    public override void OnShowStateChange()
    {
        if (m_oShow != null)
        {
            UIHandle.UI_ItemForm.UpdateItemImage();
        }
    }

    public void Appear(E_NpcStoreKind eKind)
    {
        base.Appear();
    }
    public override void Disappear()
    {
        base.Disappear();
        if (CMainForm.Instance != null)
        {
            CMainForm.Instance.ShowPopItemInfo(false, null, E_PopInfoShowkind.None,true,true);
        }
    }

    private void LinkAllObj()
    {
        if (!m_oShow)
        {
            return;
        }
        // Hidden while wiring; a missing Go_SetActive leaves the form hidden and without grids.
        Visible = false;
        Transform goBtnShop = m_oShow.transform.FindChild("Go_SetActive");
        if (!goBtnShop)
        {
            return;
        }
        g_Func.UIBtnAddClickMethod(goBtnShop.gameObject, "Btn_Close", this, "Disappear");
        DoCreateGrids(goBtnShop.gameObject, FirstGridInitDelg, E_FormType.TradeItem, E_Itemkind.Body);
        Visible = true;
    }

    private void FirstGridInitDelg()
    {
    }

    private void DoSelectOne(GameObject oSele)
    {
    }

}
/// <summary>
/// 系統訊息盒【藍圖】
/// </summary>
public class CUI_TrafficDesignDrawingForm : CBaseForm
{
    /// <summary>
    /// Background layout picked by ChangeBGPic from the material count: one, two, or any other
    /// count.
    /// </summary>
    public enum E_BGKind
    {
        Pic1,
        Pic2,
        Pic3
    }
    /// <summary>
    /// Widgets of one material slot: the cloned root, its picture and its caption.
    /// </summary>
    public struct rMaterialInfo
    {
        public GameObject ParentObj;
        public UISprite ItemPic;
        public UILabel ItemDesc;
    }

    /// <summary>
    /// Six material slots, laid out by SetObjPosition as two rows of three.
    /// </summary>
    private const byte C_MaxItemInfo = 6;
    /// <summary>
    /// Scale applied to item pictures after their atlas is ready.
    /// </summary>
    private const float C_MaterialScale = 1.5f;
    /// <summary>
    /// Scale applied to the background transform; SetObjPosition multiplies the widget size by the
    /// same factor.
    /// </summary>
    private const float C_BGScale = 2f;

    private const string C_Sprite_BG = "Sprite_BG";
    private const string C_Btn_Close = "Btn_Close";
    private const string C_Btn_MiniClose = "Btn_MiniClose";
    private const string C_Label_ItemName = "Label_ItemName";
    private const string C_Parent_ItemInfo = "Parent_ItemInfo";
    private const string C_ItemInfo_ItemPic = "ItemPic";
    private const string C_ItemInfo_Label_Desc = "Label_Desc";

    private UIAtlas m_FurnitureAtlas;
    /// <summary>
    /// Sprite names tried in order on a role atlas for a vehicle picture.
    /// </summary>
    private readonly string[] C_TrafficPicName = new string[] { "11-1", "03-1" };
    private UnityEngine.GameObject m_Parent_ItemInfo;
    private UISprite m_Sprite_BG;
    private UIWidget m_BG_Widget;
    private UIButton m_Btn_Close;
    private UIButton m_Btn_MiniClose;
    private UILabel m_Label_ItemName;

    /// <summary>
    /// Filled in OnCreateDo from clones of the Parent_ItemInfo template.
    /// </summary>
    private rMaterialInfo[] m_MaterialInfoList = new rMaterialInfo[C_MaxItemInfo];

    public override string MyObjName
    {
        get { return "TrafficDesignDrawingForm"; }
    }
    private E_BGKind m_EBGKind;
    /// <summary>
    /// Design item to show; LinkObj draws nothing while it is 0, and DoDisappear resets it.
    /// </summary>
    private ushort m_ViewItemID;
    public ushort mViewItemID
    {
        get { return m_ViewItemID; }
        set { m_ViewItemID = value; }
    }
    public E_BGKind mEBGKind
    {
        get { return m_EBGKind; }
        private set { m_EBGKind = value; }
    }
    /// <summary>
    /// 家具圖集
    /// </summary>
    public UIAtlas mFurnitureAtlas
    {
        get
        {
            // Loaded lazily from the template's ItemPic sprite. OnCreateDo clears the atlas only
            // on the clones, so the hidden template still holds the atlas borrowed here.
            if (m_FurnitureAtlas == null && m_Parent_ItemInfo != null)
            {
                UISprite uiPic = g_Func.GetChildComponent<UISprite>(m_Parent_ItemInfo, C_ItemInfo_ItemPic);
                if (uiPic)
                {
                    m_FurnitureAtlas = uiPic.atlas;
                }
            }

            return m_FurnitureAtlas;
        }
    }
    public override void OnCreateDo()
    {
        // Without the shown object it returns at once, and every slot keeps empty widget
        // references.
        if (!FShowObj) return;
        Transform uiChild = null;
        GameObject goShowInfo = null;

        for (int i = 0; i < C_MaxItemInfo; i++)
            m_MaterialInfoList[i] = new rMaterialInfo();

        m_Sprite_BG = g_Func.GetChildComponent<UISprite>(FShowObj, C_Sprite_BG);
        if (m_Sprite_BG)
        {
            m_BG_Widget = m_Sprite_BG.GetComponent<UIWidget>();
        }
        m_Label_ItemName = g_Func.GetChildComponent<UILabel>(FShowObj, C_Label_ItemName);
        m_Btn_Close = g_Func.GetChildComponent<UIButton>(FShowObj, C_Btn_Close);
        if (m_Btn_Close != null)
        {
            m_Btn_Close.onClick.Clear();
            m_Btn_Close.onClick.Add(new EventDelegate(this, "DoDisappear"));
        }
        m_Btn_MiniClose = g_Func.GetChildComponent<UIButton>(FShowObj, C_Btn_MiniClose);
        if (m_Btn_MiniClose != null)
        {
            m_Btn_MiniClose.onClick.Clear();
            m_Btn_MiniClose.onClick.Add(new EventDelegate(this, "DoDisappear"));
        }

        uiChild = g_Func.GetChildComponent<Transform>(FShowObj, C_Parent_ItemInfo);
        if (uiChild != null)
        {
            m_Parent_ItemInfo = uiChild.gameObject;
            for (int i = 0; i < C_MaxItemInfo; i++)
            {
                // Each clone is made as a sibling of the template under the same parent and named
                // Material1 to Material6. Its picture's atlas is cleared so it starts blank.
                goShowInfo = NGUITools.AddChild(m_Parent_ItemInfo.transform.parent.gameObject, m_Parent_ItemInfo);
                goShowInfo.name = string.Format("Material{0:D}", (i + 1));
                m_MaterialInfoList[i].ParentObj = goShowInfo;
                m_MaterialInfoList[i].ItemPic = g_Func.GetChildComponent<UISprite>(goShowInfo, C_ItemInfo_ItemPic);
                if(m_MaterialInfoList[i].ItemPic != null && m_MaterialInfoList[i].ItemPic.atlas != null)
                    m_MaterialInfoList[i].ItemPic.atlas = null;
                m_MaterialInfoList[i].ItemDesc = g_Func.GetChildComponent<UILabel>(goShowInfo, C_ItemInfo_Label_Desc);
                g_Func.SetGOActive(m_MaterialInfoList[i].ParentObj, true);
            }
            // The template itself is hidden; only the clones are shown.
            g_Func.SetGOActive(m_Parent_ItemInfo, false);
        }
    }
    /// <summary>
    /// 當顯示狀態已經改變
    /// </summary>
    public override void OnShowStateChange()
    {
        if (FShowObj == null) return;
        // Showing runs OnAppearDo, which clears and then refills the slots; hiding does nothing
        // here.
        if (Visible)
        {
            //行為要一次ㄌㄟ完成
            this.OnAppearDo();
        }
        else
        {

        }
    }
    private void OnAppearDo()
    {
        ClearAllShowInfo();
        LinkObj();
    }
    public void DoDisappear()
    {
        // Clears the viewed design and the slots before hiding, so the next show draws nothing
        // unless mViewItemID is set again.
        mViewItemID = 0;
        ClearAllShowInfo();
        Disappear();
    }
    private void ClearAllShowInfo()
    {
        // Blanks every slot's picture and caption; the slot objects stay active.
        for (int i = 0; i < C_MaxItemInfo; i++)
        {
            if (m_MaterialInfoList[i].ItemPic != null)
                m_MaterialInfoList[i].ItemPic.atlas = null;
            g_Func.SetLabelShow(m_MaterialInfoList[i].ItemDesc, string.Empty);
        }
    }
    public bool GetVisible()
    {
        return Visible;
    }
    private void LinkObj()
    {
        string stDesc = string.Empty;
        string strMsg = string.Empty;
        byte[] byBGList;
        byte byIndex = 0;
        ushort wItemID = 0;

        //取得要顯示的角色id
        if (mViewItemID == 0) return;
        // Maps the design ID to a compound ID; 0 means no recipe, and nothing is drawn.
        ushort wCompID = DataMgrs.Compound2Data.DesingID_To_CompoundID(mViewItemID);
        if (wCompID == 0) return;//找不到的

        COneCompoundItemRdData oneData = DataMgrs.Compound2Data.FindOne2(wCompID);
        // A recipe with no result item or no materials is skipped, and the slots stay cleared.
        if (oneData.ItemId == 0) return;
        if (oneData.StuffNum == 0) return;////沒有材料

        // Sets the background and mEBGKind from the material count; the switch below reads
        // mEBGKind, so this must come first.
        ChangeBGPic(oneData.StuffNum);
        g_Func.SetLabelShow(m_Label_ItemName, DataMgrs.ItemData.GetName(oneData.ItemId));

        // byBGList maps loop position to slot. Position 0 is always slot 1, the middle of the top
        // row, which holds the finished item; later positions hold materials.
        switch (mEBGKind)
        {
            case E_BGKind.Pic1:
                byBGList = new byte[] { 1, 4 };
                break;
            case E_BGKind.Pic2:
                byBGList = new byte[] { 1, 3, 5 };
                break;
            case E_BGKind.Pic3:
            default:
                byBGList = new byte[] { 1, 0, 2, 3, 4, 5 };
                break;
        }

        // Runs from 0 to StuffNum inclusive. For StuffNum 2 the list is {1,3,5}: the result goes
        // to slot 1, and StuffAry[1] and StuffAry[2] go to slots 3 and 5. Positions past the list
        // are skipped, so StuffNum 7 stops after six.
        for (int i = 0; i <= oneData.StuffNum; i++)// 0~5物品,6.動作
        {
            if (i >= byBGList.Length) continue;
            byIndex = byBGList[i];
            g_Func.SetGOActive(m_MaterialInfoList[byIndex].ParentObj, true);

            // Slot 1 shows the result item with a fixed caption; the other slots show the material
            // name and count, as "Name X 3".
            wItemID = (byIndex == 1) ? oneData.ItemId : oneData.StuffAry[i].StuffId;
            stDesc = (byIndex == 1) ? "完成图" : (DataMgrs.ItemData.GetName(oneData.StuffAry[i].StuffId) + " X " + oneData.StuffAry[i].Num.ToString());

            SetItemPic(m_MaterialInfoList[byIndex].ItemPic, wItemID);
            g_Func.SetLabelShow(m_MaterialInfoList[byIndex].ItemDesc, stDesc);
        }
        // Layout runs after every picture has been set.
        SetObjPosition();
    }
    private void SetObjPosition()
    {
        float fBGWidth = 0f;
        float fBGHeight = 0f;
        float fParentIntervalOffset = 0f;
        float fParentVerticalOffset = 0f;

        //100*2
        if (m_BG_Widget != null)
        {
            // Half the widget size times C_BGScale gives the half-extents. For a size of 200×150
            // that is 200 and 150, with a column step of 100 and a row offset of 75.
            fBGWidth = m_BG_Widget.localSize.x / 2f * C_BGScale;
            fBGHeight = m_BG_Widget.localSize.y / 2f * C_BGScale;
            fParentIntervalOffset = fBGWidth / 2;
            fParentVerticalOffset = fBGHeight / 2;
        }
        // 材料
        for (int i = 0; i < C_MaxItemInfo; i++)
        {
            // In that example slots 0–2 get x = -100, 0 and 100 with y = 75, and slots 3–5 get the
            // same x values with y = -75. Mathf.FloorToInt receives an i/3 that is already an
            // integer.
            m_MaterialInfoList[i].ParentObj.transform.localPosition = new Vector3(-fParentIntervalOffset + (i % 3) * fParentIntervalOffset, fParentVerticalOffset - Mathf.FloorToInt(i / 3) * fParentVerticalOffset * 2, 0);
            // The top row is lowered by another 60, which gives y = 15 in the example.
            if (i <= 2)
            {
                m_MaterialInfoList[i].ParentObj.transform.localPosition = new Vector3(m_MaterialInfoList[i].ParentObj.transform.localPosition.x,
                    m_MaterialInfoList[i].ParentObj.transform.localPosition.y - 60);
            }
            // Each picture is then placed under its slot from its sprite padding.
            ModifyObjPosition(m_MaterialInfoList[i].ItemPic);
        }
        if (m_Label_ItemName)
        {
            // The name sits near the top-left corner, at x = -190 and y = 150 minus the font size
            // in the example. The close button sits 16 above the bottom centre, and the small
            // close button 20 in from the top right.
            m_Label_ItemName.transform.localPosition = new Vector3(-fBGWidth + 10, fBGHeight - m_Label_ItemName.fontSize);
        }
        if (m_Btn_Close)
        {
            m_Btn_Close.transform.localPosition = new Vector3(0, -fBGHeight + 16);
        }
        if (m_Btn_MiniClose)
        {
            m_Btn_MiniClose.transform.localPosition = new Vector3(fBGWidth - 20, fBGHeight - 20);
        }
    }
    private void SetItemPic(UISprite uipic, ushort wItemID)
    {
        // Nothing is drawn for item 0 or a missing sprite.
        if (wItemID == 0) return;
        if (uipic == null) return;
        COneItemData oneData = DataMgrs.ItemData.GetOneItem(wItemID);
        ushort wPicSpriteID = 0;
        // Sources are tried in order. Furniture pictures come first, using the left picture ID or
        // else the right one. Vehicle items with a BoyGID use role atlases, and anything else uses
        // the item atlas.
        if (oneData.PicLeftId > 0 || oneData.PicRightId > 0)
        {
            wPicSpriteID = oneData.PicLeftId;
            if (oneData.PicLeftId == 0) { wPicSpriteID = oneData.PicRightId; }
            uipic.atlas = mFurnitureAtlas;
            uipic.spriteName = wPicSpriteID.ToString();
            uipic.MakePixelPerfect();
        }
        else if (DataMgrs.ItemData.IsTrafficTool(wItemID) && oneData.BoyGID > 0)
        {
            //交通工具
            wPicSpriteID = oneData.BoyGID; //動作最後編號
            // One specific item ID gets a fixed sprite ID instead of its BoyGID.
            if (wItemID == 48017)
            {
                wPicSpriteID = 6027;
            }
            // A cached role atlas is used at once. Otherwise the sprite goes to DoAtlasDownload
            // with the design-drawing use type.
            uipic.atlas = WL.GameManager.AtlasManager.GetAtlas_Role(wPicSpriteID);
            if (uipic.atlas == null)
            {
                CBaseRoleAction.DoAtlasDownload(uipic, wPicSpriteID, String.Empty, E_PrefabUseType.TrafficDesignDraw, true);
            }
            else
            {
                AfterRoleAtlasDownloadDo(uipic);
            }
        }
        else
        {
            uipic.spriteName = oneData.BoySGID.ToString();
            // GetAtlas_Item is given AfterItmeAtlasDownloadDo as its callback. When it returns an
            // atlas straight away, the same steps run here directly.
            uipic.atlas = WL.GameManager.AtlasManager.GetAtlas_Item(uipic, oneData.BoySGID, AfterItmeAtlasDownloadDo);
            if (uipic.atlas != null)
            {
                AfterItmeAtlasDownloadDo(uipic);
            }
        }
    }
    private void AfterItmeAtlasDownloadDo(UISprite uipic)
    {
        if (uipic)
        {
            uipic.MakePixelPerfect();
            // After being sized pixel perfect, item pictures are enlarged by C_MaterialScale and
            // repositioned; vehicle pictures are not scaled.
            uipic.transform.localScale = Vector3.one * C_MaterialScale;
            ModifyObjPosition(uipic);
        }
    }
    public void AfterRoleAtlasDownloadDo(UISprite uipic)
    {
        if (uipic && uipic.atlas)
        {
            // Uses the first of the two vehicle sprite names found in the atlas. If neither
            // exists, it logs a warning in debug mode and keeps the current sprite name.
            if (uipic.atlas.GetSprite(C_TrafficPicName[0]) != null)
            {
                uipic.spriteName = C_TrafficPicName[0];
            }
            else if (uipic.atlas.GetSprite(C_TrafficPicName[1]) != null)
            {
                uipic.spriteName = C_TrafficPicName[1];
            }
            else if (WL.IsDebug)
            {
                WL.DebugLog.AddWarningLog("atlas=" + uipic.atlas.name + " 沒有" + C_TrafficPicName[0] + "或" + C_TrafficPicName[1] + "的圖");
            }

            uipic.MakePixelPerfect();
            ModifyObjPosition(uipic);
        }
    }


    private void ModifyObjPosition(UISprite uipic)
    {
        if (uipic != null && uipic.atlas != null)
        {
            // Moves the picture down by its sprite's bottom padding plus 30; a padding of 10 gives
            // a local y of -40.
            UISpriteData aSD = uipic.GetAtlasSprite();
            if (aSD != null)
                uipic.transform.localPosition = Vector3.down * (aSD.paddingBottom + 30);
        }
    }
    private void ChangeBGPic(ushort wStuffNum)
    {
        // A count of 0 leaves the background and mEBGKind unchanged.
        if (wStuffNum == 0) return;

#region 圖名稱有0-3三種做法 
        string stPicName = string.Empty;
        // A count of 1 gives blueprint 1 and Pic1, 2 gives blueprint 2 and Pic2, and any other
        // count gives blueprint 3 and Pic3.
        if (wStuffNum == 1)
        {
            stPicName = "Form_blueprint_1";
            mEBGKind = E_BGKind.Pic1;
        }
        else if (wStuffNum == 2)
        {
            stPicName = "Form_blueprint_2";
            mEBGKind = E_BGKind.Pic2;
        }
        else
        {
            stPicName = "Form_blueprint_3";
            mEBGKind = E_BGKind.Pic3;
        }
#endregion
        // The sprite is resized and scaled only when its name changes, so showing the same layout
        // again does not scale it twice.
        if (m_Sprite_BG && m_Sprite_BG.spriteName != stPicName)
        {
            m_Sprite_BG.spriteName = stPicName;
            m_Sprite_BG.MakePixelPerfect();
            m_Sprite_BG.transform.localScale *= C_BGScale;
        }
    }
}
