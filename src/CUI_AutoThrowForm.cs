/*
 * Lets the player pick up to five bag items for automatic discarding during auto-play. It uses a
 * 50-cell copy of the bag and a row of five discard slots. Link_BaseForm builds both grids once
 * and wires their clicks and drags. Before each display, cell states are copied from
 * UIHandle.UI_ItemForm's ItemImage. Picks live in TmpThrowIDS, which OnOpenSetData seeds from
 * Flags.AutoPlay; only SaveSetting writes them back, so closing the panel alone keeps edits in
 * memory. Most edits go through SetFormThrowID, which refuses restricted items, removes duplicates
 * and redraws the panel slot, then calls SetThrowID to redraw the matching current-setting
 * picture.
 */
using UnityEngine;
using System;
using Game;
using Game.Type;
using Game.Utility;
using Game.Logic;
using Game.Data;

public class CUI_AutoThrowForm : MonoBehaviour
{
    /// <summary>
    /// Slot objects are named C_ThrowItem plus their index, and GetHotIndex and onThrowDragEnd get
    /// the index back by stripping this prefix, so changing it breaks slot dragging.
    /// </summary>
    const string C_ThrowItemPic = "ThrowItemPic";
    const string C_ThrowItem = "ThrowItem";
    const string C_item_Empty2 = "item_Empty2";
    const string C_Discard_Panel = "Discard_Panel";

    /// <summary>
    /// Spacing in local units between neighbouring cells, shared by the 5-row bag grid and the
    /// discard row.
    /// </summary>
    public float C_HotGap { get { return 55f; } }
    /// <summary>
    /// Local position of bag cell 1; later cells step right by column and down by row.
    /// </summary>
    Vector2 m_GridStartPos = new Vector2(-268f, 172f);
    /// <summary>
    /// Local position of discard slot 1; slots 2 to 5 step right along a single row.
    /// </summary>
    Vector2 m_ThrowGridStartPos = new Vector2(-109f, -133f);

    /// <summary>
    /// Working copy of the chosen item ID for each discard slot, indexed 1 to 5 with element 0
    /// unused; 0 means the slot is empty.
    /// </summary>
    ushort[] TmpThrowIDS = new ushort[6];
    /// <summary>
    /// 當前設置中的
    /// </summary>
    UISprite[] m_CurThrowItemObjList = new UISprite[6];
    /// <summary>
    /// 選取畫面中的
    /// </summary>
    UISprite[] m_ThrowItemObjList = new UISprite[6];
    /// <summary>
    /// Bag cells indexed 1 to 50 to line up with UI_ItemForm.ItemImage; element 0 stays null.
    /// </summary>
    CTCY_EquipImage[] ItemImage = new CTCY_EquipImage[51];
    /// <summary>
    /// Discard-slot cells indexed 1 to 5; CreateThrowObjs replaces this array when it builds them.
    /// </summary>
    CTCY_EquipImage[] m_TmpThrowItemList = new CTCY_EquipImage[6];

    CUI_AutoPlayForm m_AutoPlayForm;
    /// <summary>
    /// Fetched from UIHandle on first read and cached, and fetched again for as long as it stays
    /// null.
    /// </summary>
    private CUI_AutoPlayForm AutoPlayForm
    {
        get
        {
            if (m_AutoPlayForm == null)
            {
                m_AutoPlayForm = Game.Logic.UIHandle.UI_AutoPlayForm;
            }
            return m_AutoPlayForm;
        }
    }

    Transform m_ThrowItemForm;
    /// <summary>
    /// Drag source recorded at the latest drag start; onItemDragEnd passes it on as the item being
    /// dropped.
    /// </summary>
    CustomDragDropItem OriItem;

    #region 基本功能
    void Awake()
    {

        Link_BaseForm();
    }

    /// <summary>
    /// The auto-discard toggle's button passes the toggle itself to OpenThrowItemForm, so the panel
    /// follows its checked state. Each of the five current-setting pictures gets a click trigger,
    /// added when missing, that opens the panel. Both grids are built only when Discard_Panel is
    /// found, and CloseThrowItemForm runs last so the panel starts hidden. That call is skipped
    /// when the panel is absent because it dereferences m_ThrowItemForm.
    /// </summary>
    public void Link_BaseForm()
    {
        GameObject tmpBtnObj = this.gameObject;

        UIButton tmpBtn;
        UIEventTrigger tmpData;
        EventDelegate aEventDelegate;

        UIToggle aToggle = tmpBtnObj.GetChildComponent<UIToggle>("CBox_AutoDiscard");
        if (aToggle != null)
        {
            tmpBtn = g_Func.GetComponent<UIButton>(aToggle.gameObject);
            if (tmpBtn != null)
            {
                tmpBtn.onClick.Clear();
                aEventDelegate = new EventDelegate(this, "OpenThrowItemForm");
                aEventDelegate.parameters[0].value = aToggle;
                tmpBtn.onClick.Add(aEventDelegate);
            }
        }
        //當前選取
        for (int i = 1; i <= 5; ++i)
        {
            // Pictures are found by the names ThrowItemPic1 to ThrowItemPic5 and stored at their
            // own index.
            m_CurThrowItemObjList[i] = tmpBtnObj.GetChildComponent<UISprite>(C_ThrowItemPic + i.ToString());
            if (m_CurThrowItemObjList[i])
            {
                tmpData = m_CurThrowItemObjList[i].GetComponent<UIEventTrigger>();
                if (tmpData == null)
                    tmpData = m_CurThrowItemObjList[i].gameObject.AddComponent<UIEventTrigger>();
                if (tmpData)
                {
                    tmpData.onClick.Clear();
                    aEventDelegate = new EventDelegate(this, "OpenThrowItemForm2");
                    tmpData.onClick.Add(aEventDelegate);
                }
            }
        }

        m_ThrowItemForm = tmpBtnObj.GetChildComponent<Transform>(C_Discard_Panel);
        if (m_ThrowItemForm != null)
        {
            CreateItemImage();
            CreateThrowObjs();

            tmpBtn = m_ThrowItemForm.gameObject.GetChildComponent<UIButton>("exit_form");
            if (tmpBtn != null)
            {
                tmpBtn.onClick.Clear();
                tmpBtn.onClick.Add(new EventDelegate(this, "CloseThrowItemForm"));
            }
            CloseThrowItemForm();
        }
    }

    //創建所有格子
    void CreateItemImage()
    {
        // Builds the 50 bag cells. The first cell is instantiated from the ItemGrid prefab under
        // Items and given the drag start and end handlers. Each later cell is cloned from the one
        // before it, so it carries the same trigger component. Nothing is built when the Items
        // child is missing.
        GameObject tGridObj = null;
        GameObject tmpObj = null;

        EventDelegate aEventDelegate = null;
        UIEventTrigger tmpData = null;

        GameObject go = null;
        Transform tBagTrans = null;

        int tTotalIdx = 0;

        int tmpX, tmpY;

        if (m_ThrowItemForm == null) return;
        tBagTrans = m_ThrowItemForm.gameObject.GetChildComponent<Transform>("Items");
        if (tBagTrans)
            tmpObj = tBagTrans.gameObject;

        if (tmpObj && go == null)
        {
            go = WL.InstanceGameObject("ItemGrid", tmpObj);
            tmpData = go.GetComponent<UIEventTrigger>();
            if (tmpData != null)
            {
                aEventDelegate = new EventDelegate(this, "onItemDragEnd");
                aEventDelegate.parameters[0] = new EventDelegate.Parameter(go, "gameObject");
                tmpData.onDragEnd.Add(aEventDelegate);

                aEventDelegate = new EventDelegate(this, "OnItemDragBegin");
                aEventDelegate.parameters[0] = new EventDelegate.Parameter(go, "gameObject");
                tmpData.onDragStart.Add(aEventDelegate);
            }
        }
        for (int i = 1; i <= 50; ++i)
        {
            if (go && tmpObj)
            {
                if (i == 1)
                    tGridObj = go;
                else
                    tGridObj = NGUITools.AddChild(tmpObj, tGridObj);
                ++tTotalIdx;
                // Cells fill columns of five, top to bottom. Cell 7 has index 6, which is column 1
                // and row 1, so it sits at (-268 + 55, 172 - 55) = (-213, 117); 50 cells make 10
                // columns.
                tmpX = (tTotalIdx - 1) / 5;
                tmpY = (tTotalIdx - 1) % 5;
                tGridObj.transform.localPosition = new Vector3(m_GridStartPos.x + C_HotGap * tmpX,
                                                    m_GridStartPos.y - C_HotGap * tmpY, 0f);
                // OnItemDragBegin parses this name back into the cell index.
                tGridObj.name = i.ToString();
                //屬性
                CTCY_EquipImage.HandleCreate(ref ItemImage[i], E_FormType.AutoPlayThrowForm, tGridObj, i, E_Itemkind.Body);
                //本身會被Trigger影響到
                ItemImage[i].GroupedToggle.Set(false, true);
                ItemImage[i].GroupedToggle.group = Game.Const.gFormConst.C_AutoPlayThrowForm_GroupNo;
                ItemImage[i].GroupedToggle.onChange.Clear();
                ItemImage[i].AddToggleChangeFunc(this, "OffCallClosePopInfo");
                //事件
                tmpData = tGridObj.GetComponent<UIEventTrigger>();
                if (tmpData != null)
                {
                    tmpData.onClick.Clear();
                    aEventDelegate = new EventDelegate(this, "DoSelectBodyItem");
                    // Each cell's click passes its own index to DoSelectBodyItem.
                    aEventDelegate.parameters[0].value = i;
                    tmpData.onClick.Add(aEventDelegate);
                }
            }
        }
    }

    //創建當選擇的物品
    void CreateThrowObjs()
    {
        // Builds the five discard slots from the ThrowItem child. That object becomes slot 1 and
        // receives the drag handlers, and slots 2 to 5 are clones of it added under the panel
        // root. Each slot's Pic sprite goes into m_ThrowItemObjList, which SetFormThrowID draws
        // into.
        if (m_ThrowItemForm)
        {
            m_TmpThrowItemList = new CTCY_EquipImage[6];
            UIEventTrigger tmpData; ;
            Transform tBagTrans = m_ThrowItemForm.gameObject.GetChildComponent<Transform>(C_ThrowItem);
            if (tBagTrans != null)
            {
                EventDelegate aEventDelegate;
                //說明用的
                GameObject tmpObj = tBagTrans.gameObject;
                GameObject tGridObj = null;

                //事件
                tmpData = tmpObj.GetComponent<UIEventTrigger>();
                if (tmpData == null)
                    tmpData = tmpObj.AddComponent<UIEventTrigger>();

                aEventDelegate = new EventDelegate(this, "onThrowDragEnd");
                aEventDelegate.parameters[0] = new EventDelegate.Parameter(tBagTrans.gameObject, "gameObject");
                tmpData.onDragEnd.Add(aEventDelegate);

                aEventDelegate = new EventDelegate(this, "onThrowDragStart");
                aEventDelegate.parameters[0] = new EventDelegate.Parameter(tBagTrans.gameObject, "gameObject");
                tmpData.onDragStart.Add(aEventDelegate);

                for (int i = 1; i <= 5; ++i)
                {
                    if (i == 1)
                        tGridObj = tmpObj;
                    else
                        tGridObj = NGUITools.AddChild(m_ThrowItemForm.gameObject, tmpObj);
                    // Each slot sits 55 units right of the previous one, so slot 5 is at x = -109
                    // + 55 * 4 = 111.
                    tGridObj.transform.localPosition = new Vector3(m_ThrowGridStartPos.x + C_HotGap * (i - 1),
                                                        m_ThrowGridStartPos.y, 0f);
                    // Renamed so GetHotIndex reads back i; for example, ThrowItem3 gives 3.
                    tGridObj.name = C_ThrowItem + i.ToString();

                    //屬性
                    CTCY_EquipImage.HandleCreate(ref m_TmpThrowItemList[i], E_FormType.AutoPlayThrowForm, tGridObj, i, E_Itemkind.ThrowForm);
                    
                    m_ThrowItemObjList[i] = tGridObj.GetChildComponent<UISprite>("Pic");
                }
            }
        }
    }

    //開啟選擇物部份
    void OpenThrowItemForm(UIToggle uiToggle)
    {
        // Called from the auto-discard toggle's click, it shows or hides the panel to match the
        // toggle. When showing, it first refreshes the bag copy, then replays every slot through
        // SetFormThrowID, which redraws both sprite rows from TmpThrowIDS.
        if (uiToggle == null) return;

        UpdateAllItemImage();

        m_ThrowItemForm.gameObject.SetGOActive(uiToggle.value);
        if (uiToggle.value)
        {
            for (int i = 1; i <= 5; ++i)
                SetFormThrowID(i, TmpThrowIDS[i]);
        }
    }
    void OpenThrowItemForm2()
    {
        // Opened by clicking any current-setting picture; unlike OpenThrowItemForm, it always
        // shows the panel.
        UpdateAllItemImage();

        m_ThrowItemForm.gameObject.SetGOActive(true);
        for (int i = 1; i <= 5; ++i)
            SetFormThrowID(i, TmpThrowIDS[i]);
    }

    //關閉選擇物部份
    void CloseThrowItemForm()
    {
        // Hides the panel and closes any item popup the main form is showing, so no popup outlives
        // the panel.
        m_ThrowItemForm.gameObject.SetGOActive(false);
        if (Game.Logic.UIHandle.MainForm != null)
            Game.Logic.UIHandle.MainForm.PopInfoClose();
    }



    //丟棄欄內部的拖拉
    void onThrowDragStart(GameObject go)
    {
        // Starts dragging a discard slot; the index comes from the object's name, and a name that
        // is not a slot gives 0 and stops here. The floating copy is found by its name with
        // (Clone) appended, then given a UIPanel at depth 40010 so it draws above the form.
        int iIdx = GetHotIndex(go);
        if (iIdx <= 0) return;

        if (m_TmpThrowItemList[iIdx].CtrlDragDrop)
        {
            m_TmpThrowItemList[iIdx].CtrlDragDrop.StartDragging();
            OriItem = m_TmpThrowItemList[iIdx].CtrlDragDrop;
        }

        //重上圖層
        GameObject cloneObj = GameObject.Find(go.name + "(Clone)");
        if (cloneObj != null)
        {
            UIPanel aPanel = cloneObj.GetComponent<UIPanel>();
            if (aPanel == null)
                aPanel = cloneObj.AddComponent<UIPanel>();
            if (aPanel != null)
                aPanel.depth = 40010;
        }
    }

    void onThrowDragEnd(GameObject oTrig)
    {
        // Dropping on another slot swaps the two; dropping anywhere else empties the source slot.
        int iIdx = GetHotIndex(oTrig);
        if (iIdx <= 0) return;

        // With nothing under the pointer, the drop is ignored and the slot keeps its item.
        GameObject hitTargetObj = UICamera.hoveredObject;
        if (!hitTargetObj) return;

        int iDestIdx = 0;
        //必須要為同一家長
        if (oTrig.transform.parent == hitTargetObj.transform.parent)
            int.TryParse(hitTargetObj.name.Replace(C_ThrowItem, string.Empty), out iDestIdx);

        if (iDestIdx <= 0)
            ClearThrowInfo(iIdx);
        else if (iIdx != iDestIdx)
            SwapThrowInfo(iIdx, iDestIdx);
    }
    //拖拉物品時被觸發
    void OnItemDragBegin(GameObject go)
    {
        // Starts dragging a bag cell and records it in OriItem, taking the cell index from the
        // object's name. On the floating copy, the large background and the quantity label are
        // hidden and the copy is raised to panel depth 40010. The cell's collider is then
        // re-enabled through EnableUIColl.
        GameObject cloneObj;
        Transform itemBG0Trans;

        int tmpInt;
        int.TryParse(go.name, out tmpInt);

        if (ItemImage[tmpInt].CtrlDragDrop)
        {
            ItemImage[tmpInt].CtrlDragDrop.StartDragging();
            OriItem = ItemImage[tmpInt].CtrlDragDrop;
        }
        //重上圖層
        cloneObj = GameObject.Find(go.name + "(Clone)");
        if (cloneObj != null)
        {
            //關掉大格子的底圖
            itemBG0Trans = cloneObj.transform.Find("BigItemBg");
            if (itemBG0Trans != null)
                itemBG0Trans.gameObject.SetGOActive(false);
            //要關掉數字
            itemBG0Trans = cloneObj.transform.Find("quant");
            if (itemBG0Trans != null)
                itemBG0Trans.gameObject.SetGOActive(false);

            UIPanel aPanel = cloneObj.GetComponent<UIPanel>();
            if (aPanel == null)
                aPanel = cloneObj.AddComponent<UIPanel>();
            if (aPanel != null)//改變圖層
                aPanel.depth = 40010;
        }

        if (ItemImage[tmpInt].CtrlDragDrop)
            ItemImage[tmpInt].CtrlDragDrop.EnableUIColl();
    }
    //拖拉物品結束
    void onItemDragEnd(GameObject go)
    {
        // Passes the drop to UI_ItemForm.HandleDropItem, with the source recorded at drag start
        // and the CustomDragDropItem under the pointer, so the item form decides what the move
        // does. Nothing happens without a player or a hovered object; otherwise the whole bag copy
        // is refreshed afterwards.
        CustomDragDropItem OutDarg = null;
        Cplayer iPlayer = WL.InGamePlayer;

        if (iPlayer == null) return;
        GameObject tmpObj = UICamera.hoveredObject;

        if (tmpObj == null)
        {
            return;
        }
        else
        {
            if (OutDarg == null)
            {
                OutDarg = tmpObj.GetComponent<CustomDragDropItem>();
            }
        }

        if (OutDarg != null && OriItem != null)
        {
            Game.Logic.UIHandle.UI_ItemForm.HandleDropItem(OriItem, OutDarg, go);
        }

        UpdateAllItemImage();
    }



    //給定位置，取得屬於Hot裡的哪個按鈕
    int GetHotIndex(GameObject oHot)
    {
        // Strips the ThrowItem prefix and any (Clone) suffix, then parses what is left.
        // ThrowItem4(Clone) gives 4, while a name with other text gives 0, which callers treat as
        // not a slot.
        int iIdx = 0;
        string strIdx = oHot.name.Replace(C_ThrowItem, string.Empty);
        strIdx = strIdx.Replace("(Clone)", string.Empty);
        if (int.TryParse(strIdx, out iIdx))
            return iIdx;
        return 0;
    }
    /// <summary>
    /// Empties a slot by calling SetFormThrowID with ID 0, which skips the restriction and
    /// duplicate checks.
    /// </summary>
    void ClearThrowInfo(int iNo)
    {
        if (iNo <= 0 || iNo > 5)
            return;

        if (m_TmpThrowItemList[iNo] == null)
            return;

        SetFormThrowID(iNo, 0);
    }
    /// <summary>
    /// Moves or swaps the source slot's item with the destination slot. The source must hold an
    /// item; the destination may be empty.
    /// </summary>
    void SwapThrowInfo(int iNo, int iDestIdx)
    {
        if (iNo <= 0 || iNo > 5)
            return;

        if (iDestIdx <= 0 || iDestIdx > 5)
            return;

        if (m_TmpThrowItemList[iNo] == null)
            return;

        if (TmpThrowIDS[iNo] <= 0)
            return;

        if (m_TmpThrowItemList[iDestIdx] == null)
            return;

        // Both IDs are read before any write because the first SetFormThrowID call clears the
        // source slot as a duplicate. For example, if slot 2 holds A and slot 4 holds B, setting
        // slot 4 to A clears slot 2, then slot 2 gets B. If slot 4 was empty, slot 2 ends empty.
        int tmpNo = TmpThrowIDS[iNo];
        int tmpDestNo = TmpThrowIDS[iDestIdx];

        SetFormThrowID(iDestIdx, (ushort)tmpNo);
        SetFormThrowID(iNo, (ushort)tmpDestNo);
    }






    /// <summary>
    /// Refreshes cells 1 to 50 from the main item form; this runs before the panel opens and after
    /// each bag drop.
    /// </summary>
    public void UpdateAllItemImage()
    {
        if (ItemImage == null)
            return;

        for (int i = 1; i <= 50; ++i)
            UpdateItemImage(i);

    }
    /// <summary>
    /// Copies the selection, stall, bone, lock, used and drag flags from UI_ItemForm.ItemImage at
    /// the same index, then redraws the cell.
    /// </summary>
    void UpdateItemImage(int iIdx)
    {
        if (ItemImage == null)
            return;

        if (iIdx <= 0 || iIdx > 50)
            return;

        if (ItemImage[iIdx] == null)
            return;

        ItemImage[iIdx].SelectedKind = Game.Logic.UIHandle.UI_ItemForm.ItemImage[iIdx].SelectedKind;
        ItemImage[iIdx].isStallInHome = Game.Logic.UIHandle.UI_ItemForm.ItemImage[iIdx].isStallInHome;
        ItemImage[iIdx].isUseBone = Game.Logic.UIHandle.UI_ItemForm.ItemImage[iIdx].isUseBone;
        ItemImage[iIdx].isLockKind = Game.Logic.UIHandle.UI_ItemForm.ItemImage[iIdx].isLockKind;
        ItemImage[iIdx].isUsed = Game.Logic.UIHandle.UI_ItemForm.ItemImage[iIdx].isUsed;
        ItemImage[iIdx].canDrag = Game.Logic.UIHandle.UI_ItemForm.ItemImage[iIdx].canDrag;
        SetGridContents(iIdx);
    }

    void SetGridContents(int iIdx)
    {
        if (ItemImage == null)
            return;

        if (iIdx <= 0 || iIdx > 50)
            return;

        if (ItemImage[iIdx] == null)
            return;

        ItemImage[iIdx].DoCorrectShowItemPic();
        ItemImage[iIdx].DoCorrectSelectionPic();
        ItemImage[iIdx].DoCorrectBlueBGPic();
        ItemImage[iIdx].DoCorrectPinkLockShow();
        ItemImage[iIdx].DoCorrectBoxCollider();

        // Empty cells (ID 0) show no quantity; all other cells show their number.
        if (ItemImage[iIdx].ID == 0)
            ItemImage[iIdx].Lab_Quant.SetLabelShow(string.Empty);
        else
            ItemImage[iIdx].Lab_Quant.SetLabelShow(ItemImage[iIdx].number.ToString());
    }

    //選取物品
    void DoSelectBodyItem(int iThingGridIdx)
    {
        // Shows the item popup for a clicked cell in the ThrowUnit style; cells that are out of
        // range or not built are ignored.
        if (iThingGridIdx <= 0 || iThingGridIdx > 50)
            return;

        if (ItemImage == null)
            return;

        if (ItemImage[iThingGridIdx] == null)
            return;

        // Cells 1 to 25 are the first five columns, since column = (index - 1) / 5; this flag is
        // passed to the popup.
        bool isLINE1 = iThingGridIdx <= 25;

        CMainForm.Instance.ShowPopItemInfo(true, ItemImage[iThingGridIdx], E_PopInfoShowkind.ThrowUnit, isLINE1);
    }

    public void EnableItemColl()
    {
        // Walks the cells in order and stops at the first missing cell or collider, so cells after
        // it are left unchanged.
        for (int i = 1; i <= 50; i++)
        {
            if (ItemImage[i] == null)
                return;
            if (!ItemImage[i].CtrlCollider)
                return;

            ItemImage[i].CtrlCollider.enabled = true;
        }
    }

    //關閉框框
    public void ItemBgSprClose(int iSIdx)
    {
        // Hides one cell's selection frame, blue background and pink lock picture.
        if (ItemImage == null)
            return;
        if (ItemImage[iSIdx] == null)
            return;

        ItemImage[iSIdx].DoSwitchSelectionShow(false);

        ItemImage[iSIdx].BlueBigBGPic.SetGOActive(false);
        ItemImage[iSIdx].PinkLockPic.SetGOActive(false);
    }

    #endregion

    /// <summary>
    /// 設置物品
    /// </summary>
    public void SetFormThrowID(int iThrowIdx, ushort wID, bool bShowMsg = false)
    {
        // Puts item wID into discard slot iThrowIdx (1 to 5). A nonzero ID whose restriction flags
        // have bit 128 set is refused, with an optional 1.5-second message. Any slot already
        // holding the same ID is emptied first, so this call leaves the item only in slot
        // iThrowIdx. For example, placing A in slot 3 while slot 1 holds A leaves slot 1 empty.
        // The panel sprite is then redrawn at 1.5 times scale, and SetThrowID updates the
        // current-setting picture.
        if (iThrowIdx <= 0 || iThrowIdx > 5)
            return;

        if (wID > 0)
        {
            //檢查是否為可丟棄物件
            if ((DataMgrs.ItemData.GetRestrict(wID) & 128) > 0)
            {
                if (bShowMsg)
                {
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此物品不可丢弃", 1.5f);
                }
                return;
            }

            // The loop also matches iThrowIdx itself, which is cleared and then set again below.
            // Clearing passes ID 0, so it does not recurse further.
            for (int i = 1; i <= 5; ++i)
            {
                if (TmpThrowIDS[i] == wID)
                {
                    ClearThrowInfo(i);
                }
            }
        }

        rAutoPlaySkillInfo rkillInfo = new rAutoPlaySkillInfo();
        rkillInfo.ID = wID;
        rkillInfo.EIDKind = E_IDKind.Item;
            
        TmpThrowIDS[iThrowIdx] = wID;
        SetSkillPic(m_ThrowItemObjList[iThrowIdx], rkillInfo);       
        if (m_ThrowItemObjList[iThrowIdx] != null)
        {
            m_ThrowItemObjList[iThrowIdx].transform.localScale = Vector3.one * 1.5f;
        }
        SetThrowID(iThrowIdx, wID);
    }

    //設置技能圖案
    void SetSkillPic(UISprite uipic, rAutoPlaySkillInfo autoPlaySkillInfo)
    {
        // ID 0 blanks the sprite by dropping its atlas and name; otherwise the skill or item data
        // fills it, depending on the kind. The sprite object is made active in every case,
        // including when blanked.
        if (uipic == null) return;

        if (autoPlaySkillInfo.ID == 0)
        {
            uipic.atlas = null;
            uipic.spriteName = string.Empty;
        }
        else if (autoPlaySkillInfo.EIDKind == E_IDKind.SKill) // 技能圖案
        {
            DataMgrs.SkillData.SetSkillPic(autoPlaySkillInfo.ID, uipic, true);
        }
        else if (autoPlaySkillInfo.EIDKind == E_IDKind.Item)//物品圖案
        {
            DataMgrs.ItemData.SetSkillPic(autoPlaySkillInfo.ID, uipic); 
        }

        SetObjVisible(uipic.gameObject, true);
    }

    

    //開關顯示使用
    void SetObjVisible(GameObject tobj, bool bActive)
    {
        // Calls SetActive only when the state actually changes.
        if (tobj && tobj.activeSelf != bActive)
        {
            tobj.SetActive(bActive);
        }
    }

    public void SetThrowID(int iThrowIdx, ushort wID)
    {
        // Sets only the working ID and the current-setting picture, without the duplicate check
        // SetFormThrowID makes. A restricted ID leaves both unchanged.
        if (iThrowIdx <= 0 || iThrowIdx > 5)
            return;

        //檢查是否為可丟棄物件
        if ((DataMgrs.ItemData.GetRestrict(wID) & 128) > 0)
            return;

        rAutoPlaySkillInfo rkillInfo = new rAutoPlaySkillInfo();
        rkillInfo.ID = wID;
        rkillInfo.EIDKind = E_IDKind.Item;

        TmpThrowIDS[iThrowIdx] = wID;

        SetSkillPic(m_CurThrowItemObjList[iThrowIdx], rkillInfo);
    }

    /// <summary>
    /// 進入時打開
    /// </summary>
    public void OnOpenSetData()
    {
        // Loads the five stored IDs from Flags.AutoPlay into the current-setting pictures.
        // TmpThrowIDS is assigned after SetThrowID, so it takes the stored ID even when SetThrowID
        // refused it as restricted.
        ushort wID = 0;
        for (int i = 1; i <= 5; ++i)
        {
            wID = Game.Logic.Flags.AutoPlay.GetThrowID(i);
            SetThrowID(i, wID);
            TmpThrowIDS[i] = wID;
        }
    }

    /// <summary>
    /// 最後確定時寫入
    /// </summary>
    public void SaveSetting()
    {
        // Writes the five working IDs back to Flags.AutoPlay; until this runs, edits exist only in
        // TmpThrowIDS. Nothing is saved when AutoPlay is null.
        if (Game.Logic.Flags.AutoPlay != null)
        {
            for (int i = 1; i <= 5; ++i)
                Game.Logic.Flags.AutoPlay.SetThrowID(i, TmpThrowIDS[i]);
        }
    }

    void OffCallClosePopInfo(UIToggle cTog)
    {
        // Only the off transition matters: the main form then closes its popup if that popup
        // belongs to this toggle.
        if (!cTog.value)
        {
            if (Game.Logic.UIHandle.MainForm != null)
            {
                Game.Logic.UIHandle.MainForm.ClosePopInfoIfToggle(cTog);
            }
        }
    }
}
