/*
 * Base for storage forms that show 50 body slots mirrored from the main item form and
 * SaveSpaceCount storage slots, and let the player select slots for a subclass to move between the
 * two. OnCreateDo picks one background panel from EFromKind, wires the buttons by method name,
 * builds both slot grids and starts in the shrunk size. Each time the form becomes visible, the
 * selections are cleared and every slot is redrawn. Slot clicks go through DoSelectBodyItem or
 * DoSelectStorageItem, which stamp the form's SelectedKind into the slot and record the choice in
 * mSelectItemList or mSelectStorageItemList. Those arrays are exposed for the subclass hooks
 * DoPutInMethod and DoTakeOutMethod, which run before the base clears them; the base leaves index
 * 0 of every slot array unused.
 */
using UnityEngine;
using System;
using Game.Utility;
using Game.Logic;
using Game.Download;
using Game.Type;



//实现部分物件图片UI及点击选中的流程
public abstract class CUI_BaseUtensilStorageForm : CBaseForm
{
    // UI物件名称常数定义
    private const string C_Btn_XClose = "Btn_Close";
    /// <summary>
    /// Child object names looked up under FShowObj in OnCreateDo. Each button is paired there with
    /// a handler method of this class that is found by its name string.
    /// </summary>
    private const string C_Btn_Shrink = "Btn_Narrow";
    private const string C_Btn_Enlarge = "Btn_Enlarge";
    private const string C_Btn_PutIn = "Btn_ToStorage";
    private const string C_Btn_TakeOut = "Btn_ToBody";

    private const string C_Label_Name = "Label_Name";

    /// <summary>
    /// Background panels; OnCreateDo activates one of them according to EFromKind, and the 15-slot
    /// kind reuses the Storage_15_20 panel.
    /// </summary>
    private const string C_Storage_10 = "Storage_5_10";
    private const string C_Storage_20 = "Storage_15_20";
    private const string C_Storage_25= "Storage_25";
    private const string C_Storage_50 = "Storage_50";

    /// <summary>
    /// Chooses the storage background panel in OnCreateDo; any value outside these falls back to
    /// the 10-slot panel.
    /// </summary>
    public enum E_FromKind
    {
        _10Grid = 0,
        _15Grid = 1,
        _20Grid = 2,
        _25Grid = 3,
        _50Grid = 4,
    }

    /// <summary>
    /// Current display size, set by DoShrink (Normal) and DoEnlarge (Enlarge).
    /// </summary>
    public enum E_SizeKind
    {
        Normal = 0,
        Enlarge = 1,
    }

    /// <summary>
    /// Subclass hook run by the put-in button while the body selections in mSelectItemList are
    /// still set; DoPutIn clears them right after this returns.
    /// </summary>
    public abstract void DoPutInMethod();

    /// <summary>
    /// Subclass hook run by the take-out button while mSelectStorageItemList still holds the
    /// storage selections; DoTakeOut clears them afterwards.
    /// </summary>
    public abstract void DoTakeOutMethod();


    /// <summary>
    /// Runs last in OnAppearDo, after the selections are cleared and all slots are redrawn; the
    /// disappear hook runs in Disappear after the grids are hidden and before the base teardown.
    /// </summary>
    public abstract void OnAppearDoMethod();

    public abstract void OnDisAppearDoMethod();

    /// <summary>
    /// Veto for body slot clicks: DoSelectBodyItem toggles the slot only when this returns true,
    /// but the item info popup is shown either way.
    /// </summary>
    public abstract bool DoSelectBodyItemMethod(int iThingGridIdx);


    /// <summary>
    /// Item kind passed to CTCY_EquipImage.HandleCreate for storage slots; body slots use
    /// E_Itemkind.Body instead.
    /// </summary>
    public abstract Game.Type.E_Itemkind EStorageItemkind { get; }

    public abstract Game.Type.E_FormType EFormType { get; }

    public abstract E_FromKind EFromKind { get; }

    public abstract Game.Type.E_PopInfoShowkind EPopInfoShowkind { get; }

    /// <summary>
    /// Marker this form writes into a slot's SelectedKind while the slot is selected here; a slot
    /// holding a different nonzero marker cannot be clicked in this form.
    /// </summary>
    public abstract byte SelectedKind { get; }

    /// <summary>
    /// Number of storage slots. It sizes the storage arrays as SaveSpaceCount + 1 and bounds every
    /// storage loop and index check; as a byte it is at most 255.
    /// </summary>
    public abstract byte SaveSpaceCount { get; }

    /// <summary>
    /// Toggle group assigned to every body and storage slot toggle built by this form.
    /// </summary>
    public abstract int ToggleGroupNo { get; }

    /// <summary>
    /// Format string for the title label; any {0} placeholder in it receives SaveSpaceCount.
    /// </summary>
    public abstract string StorageDesc { get; }

    UIButton m_Btn_XClose = null;
    UIButton m_Btn_Shrink = null;
    UIButton m_Btn_Enlarge = null;
    UIButton m_Btn_PutIn = null;
    UIButton m_Btn_TakeOut = null;

    UILabel m_Label_Name = null;

    Transform m_Storage_10 = null;
    Transform m_Storage_20 = null;
    Transform m_Storage_25 = null;
    Transform m_Storage_50 = null;

    UIGrid m_parent_Items = null;
    UIGrid m_parent_Storages = null;

    /// <summary>
    /// Body slot views and their selection flags, indexed 1 to 50; the extra element lets slot
    /// numbers serve directly as indexes.
    /// </summary>
    private CTCY_EquipImage[] m_ItemObjList = new CTCY_EquipImage[51];
    private bool[] m_SelectItemList = new bool[51];

    
    
    BoxCollider m_BGBoxCollider = null;
    UIDragObject m_FormDragObject = null;
    E_SizeKind m_ESizeKind;
    public E_SizeKind mESizeKind
    {
        get { return m_ESizeKind; }
        set { m_ESizeKind = value; }
    }

    /// <summary>
    /// Storage slot views and flags, allocated in CreateStorageItemObj with SaveSpaceCount + 1
    /// elements. They stay null until then, which the storage methods check for.
    /// </summary>
    CTCY_EquipImage[] m_StorageItemObjList;
    bool[] m_SelectStorageItemList;

    /// <summary>
    /// Exposed through mwFurIdx for callers; the base itself only resets it to 0 in Disappear.
    /// </summary>
    ushort m_wFurIdx;

    /// <summary>
    /// Also the key whose registered download callbacks are cleared before loading and again in
    /// Disappear.
    /// </summary>
    public override string MyObjName
    {
        get { return "Form_Storage"; }
    }

    public bool[] mSelectItemList
    {
        get { return m_SelectItemList; }
    }

    public bool[] mSelectStorageItemList
    {
        get { return m_SelectStorageItemList; }
    }

    protected CUI_BaseUtensilStorageForm()
    {
    }

    public ushort mwFurIdx
    {
        get { return this.m_wFurIdx; }
        set { m_wFurIdx = value; }
    }

    /// <summary>
    /// Drops any download callback still registered under MyObjName before loading, and reports
    /// success whatever the base call does.
    /// </summary>
    protected override bool TryLoadShowObj(COneDownloadRec cDown)
    {
        UIHandle.ClearRegisterDownloadFunc(MyObjName);
        base.TryLoadShowObj(cDown);
        return true;
    }

    public override void OnCreateDo()
    {
        // Without FShowObj nothing is looked up or built, so every later method that checks
        // FShowObj or the slot lists stays inert.
        if (FShowObj == null)
        {
            return;
        }

        m_bCloseDestroyed = true;

        UIWidget cWidget = null;

        // All four panels are hidden first so that only the one chosen below ends up shown.
        m_Storage_10 = g_Func.GetChildComponent<Transform>(FShowObj, C_Storage_10);
        g_Func.SetGOActive(m_Storage_10, false);

        m_Storage_20 = g_Func.GetChildComponent<Transform>(FShowObj, C_Storage_20);
        g_Func.SetGOActive(m_Storage_20, false);

        m_Storage_25 = g_Func.GetChildComponent<Transform>(FShowObj, C_Storage_25);
        g_Func.SetGOActive(m_Storage_25, false);

        m_Storage_50 = g_Func.GetChildComponent<Transform>(FShowObj, C_Storage_50);
        g_Func.SetGOActive(m_Storage_50, false);

        switch (EFromKind)
        {
            case E_FromKind._10Grid:
                {
                    g_Func.SetGOActive(m_Storage_10, true);
                    cWidget = g_Func.GetComponent<UIWidget>(m_Storage_10.gameObject);
                }
                break;

            case E_FromKind._15Grid:
                {
                    // The 15-slot layout shows the 20-slot panel but hides its Form_S20 child.
                    if (m_Storage_20)
                    {
                        g_Func.SetGOActive(m_Storage_20, true);
                        Transform cTran = g_Func.GetChildComponent<Transform>(m_Storage_20.gameObject, "Form_S20");
                        g_Func.SetGOActive(cTran, false);
                        cWidget = g_Func.GetComponent<UIWidget>(m_Storage_20.gameObject);
                    }
                }
                break;

            case E_FromKind._20Grid:
                {
                    g_Func.SetGOActive(m_Storage_20, true);
                    cWidget = g_Func.GetComponent<UIWidget>(m_Storage_20.gameObject);
                }
                break;

            case E_FromKind._25Grid:
                {
                    g_Func.SetGOActive(m_Storage_25, true);
                    cWidget = g_Func.GetComponent<UIWidget>(m_Storage_25.gameObject);
                }
                break;

            case E_FromKind._50Grid:
                {
                    g_Func.SetGOActive(m_Storage_50, true);
                    cWidget = g_Func.GetComponent<UIWidget>(m_Storage_50.gameObject);
                }
                break;
            default:
                {
                    g_Func.SetGOActive(m_Storage_10, true);
                    cWidget = g_Func.GetComponent<UIWidget>(m_Storage_10.gameObject);
                }
                break;
        }

        // Fit the form's background collider to the active panel: centred at the panel's vertical
        // offset and given the panel's width and height.
        m_BGBoxCollider = g_Func.GetComponent<BoxCollider>(FShowObj);
        if (m_BGBoxCollider && cWidget != null)
        {
            m_BGBoxCollider.center = new Vector3(0f, cWidget.transform.localPosition.y, 0f);
            m_BGBoxCollider.size = new Vector3(cWidget.width, cWidget.height, 1f);
        }

        // Dragging is allowed only in the enlarged size; DoEnlarge turns it back on.
        m_FormDragObject = g_Func.GetComponent<UIDragObject>(FShowObj);
        if (m_FormDragObject)
        {
            m_FormDragObject.enabled = false;
        }

        // Handlers are bound by method name, so renaming Disappear, DoShrink, DoEnlarge, DoPutIn
        // or DoTakeOut breaks these buttons.
        m_Btn_XClose = g_Func.UIBtnAddClickMethod(FShowObj, C_Btn_XClose, this, "Disappear", true, false);
        m_Btn_Shrink = g_Func.UIBtnAddClickMethod(FShowObj, C_Btn_Shrink, this, "DoShrink", true, false);
        m_Btn_Enlarge = g_Func.UIBtnAddClickMethod(FShowObj, C_Btn_Enlarge, this, "DoEnlarge", true, false);
        m_Btn_PutIn = g_Func.UIBtnAddClickMethod(FShowObj, C_Btn_PutIn, this, "DoPutIn", true, false);
        m_Btn_TakeOut = g_Func.UIBtnAddClickMethod(FShowObj, C_Btn_TakeOut, this, "DoTakeOut", true, false);
        // Start shrunk; this has to run after the buttons are found, because it hides the shrink
        // button and shows the enlarge one.
        DoShrink();

        m_Label_Name = g_Func.GetChildComponent<UILabel>(FShowObj, C_Label_Name);
        g_Func.SetLabelShow(m_Label_Name, string.Format(this.StorageDesc, this.SaveSpaceCount));
        if (m_Label_Name)
        {
            cWidget = g_Func.GetComponent<UIWidget>(m_Label_Name.gameObject);
            cWidget.width = 700;
        }

        // The slot grids are built last, parented to FShowObj and configured from EFormType,
        // ToggleGroupNo and the subclass properties.
        CreateBodyItemObj();
        CreateStorageItemObj();
    }

    /// <summary>
    /// Builds the 50 body slots in a vertical NGUI grid of 54-unit cells, five per line. Slot 1 is
    /// an ItemGrid instance, and each later slot is cloned from the one before it, so all of them
    /// share its layout.
    /// </summary>
    void CreateBodyItemObj()
    {
        GameObject goParent = null;
        GameObject gTempObj = null;
        EventDelegate cEventDeleTemp = null;

        bool bFormOtherItem = false;

        UIEventTrigger cUIEventTrigger = null;

        GameObject goSource = null;

        goParent = NGUITools.AddChild(FShowObj);
        if (goParent)
        {
            m_parent_Items = goParent.AddComponent<UIGrid>();
            m_parent_Items.name = "parent_Items";
            m_parent_Items.arrangement = UIGrid.Arrangement.Vertical;
            m_parent_Items.cellWidth = 54;
            m_parent_Items.cellHeight = 54;
            m_parent_Items.maxPerLine = 5;
            m_parent_Items.transform.localPosition = new Vector3(-354, 274);

            if (goSource == null)
            {
                goSource = WL.InstanceGameObject("ItemGrid", goParent);
            }
        }

        for (int i = 1; i <= 50; i++)
        {
            // A view is created only for a slot that has none yet; an existing one is kept and
            // relinked.
            if (m_ItemObjList[i] == null)
            {
                CTCY_EquipImage.HandleCreate(ref m_ItemObjList[i], (int)i, Game.Type.E_Itemkind.Body);
            }

            if (goSource && goParent)
            {
                if (i == 1)
                {
                    gTempObj = goSource;
                }
                else
                {
                    // NGUITools.AddChild with a prefab argument instantiates a copy of the
                    // previous slot under the grid parent.
                    gTempObj = NGUITools.AddChild(goParent, gTempObj);
                }
                gTempObj.name = i.ToString();

                m_ItemObjList[i].DoLinkObj(this.EFormType, gTempObj, true, bFormOtherItem);
                // Each slot starts unchecked.
                m_ItemObjList[i].GroupedToggle.Set(false, true);
                m_ItemObjList[i].GroupedToggle.group = this.ToggleGroupNo;
                // When a slot's toggle turns off, OffCallClosePopInfo closes the popup that
                // belongs to it.
                m_ItemObjList[i].AddToggleChangeFunc(this, "OffCallClosePopInfo", true);

                cUIEventTrigger = gTempObj.GetComponent<UIEventTrigger>();
                if (cUIEventTrigger != null)
                {
                    // Clear whatever click handlers the copied template carried and add a
                    // DoSelectBodyItem call carrying this slot number; that method is also bound
                    // by name.
                    cUIEventTrigger.onClick.Clear();
                    cEventDeleTemp = new EventDelegate(this, "DoSelectBodyItem");

                    //傳一個物品格號碼, 格號碼用來查是那一格中的物品
                    cEventDeleTemp.parameters[0].value = (int)i;
                    cUIEventTrigger.onClick.Add(cEventDeleTemp);

                }
            }
        }

        m_parent_Items.enabled = true;
    }

    /// <summary>
    /// Same construction as CreateBodyItemObj, but in a horizontal grid of ten per line, with
    /// SaveSpaceCount slots of EStorageItemkind whose clicks go to DoSelectStorageItem.
    /// </summary>
    void CreateStorageItemObj()
    {
        GameObject goParent = null;
        GameObject gTempObj = null;
        EventDelegate cEventDeleTemp = null;

        bool bFormOtherItem = false;
        UIEventTrigger cUIEventTrigger = null;

        GameObject goSource = null;

        goParent = NGUITools.AddChild(FShowObj);
        if (goParent)
        {
            m_parent_Storages = goParent.AddComponent<UIGrid>();
            m_parent_Storages.name = "parent_Storages";
            m_parent_Storages.arrangement = UIGrid.Arrangement.Horizontal;
            m_parent_Storages.cellWidth = 54;
            m_parent_Storages.cellHeight = 54;
            m_parent_Storages.maxPerLine = 10;
            m_parent_Storages.transform.localPosition = new Vector3(-355, -35);

            if (goSource == null)
            {
                goSource = WL.InstanceGameObject("ItemGrid", goParent);
            }
        }

        // Fresh arrays are made on each call with index 0 unused; for example, SaveSpaceCount 25
        // gives 26 elements for slots 1 to 25.
        m_SelectStorageItemList = new bool[this.SaveSpaceCount + 1];
        m_StorageItemObjList = new CTCY_EquipImage[this.SaveSpaceCount + 1];
        for (int i = 1; i <= this.SaveSpaceCount; i++)
        {
            if (m_StorageItemObjList[i] == null)
            {
                CTCY_EquipImage.HandleCreate(ref m_StorageItemObjList[i], (int)i, this.EStorageItemkind);
            }

            if (goSource && goParent)
            {
                if (i == 1)
                {
                    gTempObj = goSource;
                }
                else
                {
                    gTempObj = NGUITools.AddChild(goParent, gTempObj);
                }
                gTempObj.name = i.ToString();

                m_StorageItemObjList[i].DoLinkObj(this.EFormType, gTempObj, true, bFormOtherItem);
                m_StorageItemObjList[i].GroupedToggle.Set(false, true);
                m_StorageItemObjList[i].GroupedToggle.group = this.ToggleGroupNo;
                m_StorageItemObjList[i].AddToggleChangeFunc(this, "OffCallClosePopInfo", true);

                cUIEventTrigger = gTempObj.GetComponent<UIEventTrigger>();
                if (cUIEventTrigger != null)
                {
                    cUIEventTrigger.onClick.Clear();
                    cEventDeleTemp = new EventDelegate(this, "DoSelectStorageItem");

                    //傳一個物品格號碼, 格號碼用來查是那一格中的物品
                    cEventDeleTemp.parameters[0].value = (int)i;
                    cUIEventTrigger.onClick.Add(cEventDeleTemp);
                }

            }
        }

        m_parent_Storages.enabled = true;
    }

    /// <summary>
    /// Only the change to visible is handled here.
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
        else
        {
        }

    }

    /// <summary>
    /// Order matters: the grids are reactivated, stale selections are cleared, and every slot is
    /// redrawn from current data before the subclass hook runs.
    /// </summary>
    void OnAppearDo()
    {
        g_Func.SetGOActive(m_parent_Items, true);
        g_Func.SetGOActive(m_parent_Storages, true);

        ClearAllSelectItem();
        ClearAllSelectStorageItem();

        UpdateAllItemImage();
        UpdateAllStorageItemImage();

        OnAppearDoMethod();
    }

    /// <summary>
    /// Acts only when the toggle has just turned off, asking the main form to close the popup tied
    /// to that toggle.
    /// </summary>
    void OffCallClosePopInfo(UIToggle cTog)
    {
        if (!cTog.value && UIHandle.MainForm != null)
        {
            UIHandle.MainForm.ClosePopInfoIfToggle(cTog);
        }
    }

    /// <summary>
    /// Resets mwFurIdx, closes the popup, clears both selections and hides the grids before the
    /// subclass hook and the base teardown.
    /// </summary>
    public override void Disappear()
    {
        mwFurIdx = 0;

        if (CMainForm.Instance != null)
        {
            CMainForm.Instance.PopInfoClose();
        }

        ClearAllSelectItem();
        ClearAllSelectStorageItem();

        g_Func.SetGOActive(m_parent_Items, false);
        g_Func.SetGOActive(m_parent_Storages, false);
        OnDisAppearDoMethod();
        UIHandle.ClearRegisterDownloadFunc(MyObjName);
        base.Disappear();
    }

    /// <summary>
    /// Normal size: 0.7 scale at (130, 0, 0) with dragging off, and only the enlarge button shown.
    /// </summary>
    void DoShrink()
    {
        mESizeKind = E_SizeKind.Normal;

        if (m_FormDragObject)
        {
            m_FormDragObject.enabled = false;
        }

        if (FShowObj)
        {
            FShowObj.transform.localPosition = new Vector3(130, 0, 0);
            FShowObj.transform.localScale = Vector3.one * 0.7f;
        }

        g_Func.SetGOActive(m_Btn_Shrink, false);
        g_Func.SetGOActive(m_Btn_Enlarge, true);
    }

    /// <summary>
    /// Full scale at (0, -90, 0) with dragging on, and only the shrink button shown.
    /// </summary>
    void DoEnlarge()
    {
        mESizeKind = E_SizeKind.Enlarge;

        if (m_FormDragObject)
        {
            m_FormDragObject.enabled = true;
        }

        if (FShowObj)
        {
            FShowObj.transform.localPosition = new Vector3(0, -90, 0);
            FShowObj.transform.localScale = Vector3.one;
        }

        g_Func.SetGOActive(m_Btn_Shrink, true);
        g_Func.SetGOActive(m_Btn_Enlarge, false);
    }

    void DoPutIn()
    {
        // The subclass acts first, since it reads the selection that ClearAllSelectItem then
        // wipes.
        DoPutInMethod();
        ClearAllSelectItem();
        if (CMainForm.Instance != null)
        {
            CMainForm.Instance.PopInfoClose();
        }
    }

    void DoTakeOut()
    {
        DoTakeOutMethod();
        ClearAllSelectStorageItem();

        if (CMainForm.Instance != null)
        {
            CMainForm.Instance.PopInfoClose();
        }
    }


    /// <summary>
    /// Resets only the slots still flagged: the flag, the selection highlight and the pink lock
    /// picture. The slot's SelectedKind is rewritten by the next UpdateItemImage.
    /// </summary>
    void ClearAllSelectItem()
    {
        if (mSelectItemList == null)
        {
            return;
        }

        for (int i = 1; i <= 50; i++)
        {
            if (mSelectItemList[i])
            {
                mSelectItemList[i] = false;

                m_ItemObjList[i].DoSwitchSelectionShow(false);
                g_Func.SetGOActive(m_ItemObjList[i].PinkLockPic, false);
            }
        }
    }

    /// <summary>
    /// Storage counterpart of ClearAllSelectItem; it returns early until CreateStorageItemObj has
    /// allocated the storage arrays.
    /// </summary>
    void ClearAllSelectStorageItem()
    {
        if (mSelectStorageItemList == null)
        {
            return;
        }

        if (m_StorageItemObjList == null)
        {
            return;
        }

        for (int i = 1; i <= this.SaveSpaceCount; i++)
        {
            if (mSelectStorageItemList[i])
            {
                mSelectStorageItemList[i] = false;

                m_StorageItemObjList[i].DoSwitchSelectionShow(false);
                g_Func.SetGOActive(m_StorageItemObjList[i].PinkLockPic, false);
            }
        }
    }

    /// <summary>
    /// Ignores slot numbers outside 1 to 50, missing slots, and slots marked by a different
    /// SelectedKind. For example, with this form's SelectedKind 3, a slot marked 0 or 3 is accepted
    /// and one marked 5 is ignored.
    /// </summary>
    void DoSelectBodyItem(int iThingGridIdx)
    {
        if (iThingGridIdx <= 0 || iThingGridIdx > 50)
        {
            return;
        }

        if (m_ItemObjList == null)
        {
            return;
        }

        if (m_ItemObjList[iThingGridIdx] == null)
        {
            return;
        }

        if (m_ItemObjList[iThingGridIdx].SelectedKind != 0 && m_ItemObjList[iThingGridIdx].SelectedKind != this.SelectedKind)
        {
            return;
        }

        // Slots 1 to 25 pass true as the popup's bFormOtherItem flag; slots 26 to 50 pass false.
        bool bFormOtherItem = iThingGridIdx <= 25;
        CMainForm.Instance.ShowPopItemInfo(true,
                                            m_ItemObjList[iThingGridIdx],
                                            this.EPopInfoShowkind,
                                            bFormOtherItem,
                                            true);

        // When the subclass approves, the first click sets the flag and marker (true, 3 in the
        // example above) and a second click returns them to false and 0.
        if (DoSelectBodyItemMethod(iThingGridIdx))
        {
            m_SelectItemList[iThingGridIdx] = !m_SelectItemList[iThingGridIdx];
            m_ItemObjList[iThingGridIdx].DoSwitchSelectionShow(m_SelectItemList[iThingGridIdx]);
            byte bySelectedKind = 0;
            if (m_SelectItemList[iThingGridIdx])
            {
                bySelectedKind = this.SelectedKind;
            }
            m_ItemObjList[iThingGridIdx].SelectedKind = bySelectedKind;
            m_ItemObjList[iThingGridIdx].DoCorrectPinkLockShow();
        }
    }

    /// <summary>
    /// Same checks as DoSelectBodyItem, against 1 to SaveSpaceCount, but with no subclass veto:
    /// every accepted click toggles the slot.
    /// </summary>
    void DoSelectStorageItem(int iThingGridIdx)
    {
        if (iThingGridIdx <= 0 || iThingGridIdx > this.SaveSpaceCount)
        {
            return;
        }

        if (m_StorageItemObjList == null)
        {
            return;
        }

        if (m_StorageItemObjList[iThingGridIdx] == null)
        {
            return;
        }

        if (m_StorageItemObjList[iThingGridIdx].SelectedKind != 0 && m_StorageItemObjList[iThingGridIdx].SelectedKind != this.SelectedKind)
        {
            return;
        }

        // Integer division sets the split: with SaveSpaceCount 25, slots 1 to 12 pass true and
        // slots 13 to 25 pass false.
        bool bFormOtherItem = iThingGridIdx <= (this.SaveSpaceCount / 2);
        CMainForm.Instance.ShowPopItemInfo(true,
                                            m_StorageItemObjList[iThingGridIdx],
                                            this.EPopInfoShowkind,
                                            bFormOtherItem,
                                            true);

        m_SelectStorageItemList[iThingGridIdx] = !m_SelectStorageItemList[iThingGridIdx];
        m_StorageItemObjList[iThingGridIdx].DoSwitchSelectionShow(m_SelectStorageItemList[iThingGridIdx]);
        byte bySelectedKind = 0;
        if (m_SelectStorageItemList[iThingGridIdx])
        {
            bySelectedKind = this.SelectedKind;
        }
        m_StorageItemObjList[iThingGridIdx].SelectedKind = bySelectedKind;
        m_StorageItemObjList[iThingGridIdx].DoCorrectPinkLockShow();
    }

    public bool GetVisible()
    {
        return this.Visible;
    }

    /// <summary>
    /// Redraws all 50 body slots; it does nothing before FShowObj exists.
    /// </summary>
    public void UpdateAllItemImage()
    {
        if (!FShowObj)
        {
            return;
        }

        if (m_ItemObjList == null)
        {
            return;
        }

        for (int i = 1; i <= 50; i++)
        {
            this.UpdateItemImage(i);
        }
    }

    /// <summary>
    /// Mirrors slot iIdx of the main item form by copying its marker and state flags, except that a
    /// slot selected here keeps this form's SelectedKind; then it redraws the slot.
    /// </summary>
    public void UpdateItemImage(int iIdx)
    {
        if (!FShowObj)
        {
            return;
        }

        if (m_ItemObjList == null)
        {
            return;
        }

        if (iIdx <= 0 || iIdx > 50)
        {
            return;
        }

        if (m_ItemObjList[iIdx] == null)
        {
            return;
        }

        m_ItemObjList[iIdx].SelectedKind = UIHandle.UI_ItemForm.ItemImage[iIdx].SelectedKind;

        if (mSelectItemList[iIdx])
        {
            m_ItemObjList[iIdx].SelectedKind = this.SelectedKind;
        }

        m_ItemObjList[iIdx].isStallInHome = UIHandle.UI_ItemForm.ItemImage[iIdx].isStallInHome;
        m_ItemObjList[iIdx].isUseBone = UIHandle.UI_ItemForm.ItemImage[iIdx].isUseBone;
        m_ItemObjList[iIdx].isLockKind = UIHandle.UI_ItemForm.ItemImage[iIdx].isLockKind;
        m_ItemObjList[iIdx].isUsed = UIHandle.UI_ItemForm.ItemImage[iIdx].isUsed;
        m_ItemObjList[iIdx].canDrag = UIHandle.UI_ItemForm.ItemImage[iIdx].canDrag;

        SetGridContents(iIdx);
    }

    // 指定物件設定圖片與數量，並刷新屬性
    public void SetGridContents(int iIdx)
    {
        if (m_ItemObjList == null)
        {
            return;
        }

        if (iIdx <= 0 || iIdx > 50)
        {
            return;
        }

        if (m_ItemObjList[iIdx] == null)
        {
            return;
        }

        m_ItemObjList[iIdx].DoCorrectShowItemPic();
        m_ItemObjList[iIdx].DoCorrectSelectionPic();
        m_ItemObjList[iIdx].DoCorrectBlueBGPic();
        m_ItemObjList[iIdx].DoCorrectPinkLockShow();
        m_ItemObjList[iIdx].DoCorrectBoxCollider();

        // An empty slot (ID 0) shows no quantity; any other slot shows its number.
        if (m_ItemObjList[iIdx].ID == 0)
        {
            g_Func.SetLabelShow(m_ItemObjList[iIdx].Lab_Quant, string.Empty);
        }
        else
        {
            g_Func.SetLabelShow(m_ItemObjList[iIdx].Lab_Quant, m_ItemObjList[iIdx].number.ToString());
        }
    }

    /// <summary>
    /// Redraws storage slots 1 to SaveSpaceCount; it does nothing before the storage list exists.
    /// </summary>
    public void UpdateAllStorageItemImage()
    {
        if (!FShowObj)
        {
            return;
        }

        if (m_StorageItemObjList == null)
        {
            return;
        }

        for (int i = 1; i <= this.SaveSpaceCount; i++)
        {
            this.UpdateStorageItemImage(i);
        }
    }

    /// <summary>
    /// Storage slots have no source form to copy from, so their flags reset to neutral values: not
    /// locked, not in use and not draggable. Their marker is 0 unless the slot is selected in this
    /// form.
    /// </summary>
    public void UpdateStorageItemImage(int iIdx)
    {
        if (!FShowObj)
        {
            return;
        }

        if (m_StorageItemObjList == null)
        {
            return;
        }

        if (iIdx <= 0 || iIdx > this.SaveSpaceCount)
        {
            return;
        }

        if (m_StorageItemObjList[iIdx] == null)
        {
            return;
        }

        m_StorageItemObjList[iIdx].SelectedKind = 0;
        if (mSelectStorageItemList[iIdx])
        {
            m_StorageItemObjList[iIdx].SelectedKind = this.SelectedKind;
        }

        m_StorageItemObjList[iIdx].isStallInHome = false;
        m_StorageItemObjList[iIdx].isUseBone = false;
        m_StorageItemObjList[iIdx].isLockKind = 0;
        m_StorageItemObjList[iIdx].isUsed = E_TrafficUse.None;
        m_StorageItemObjList[iIdx].canDrag = false;

        SetStorageItemContent(iIdx);
    }

    // 指定物件設定圖片與數量，並刷新屬性
    public void SetStorageItemContent(int iIdx)
    {
        if (m_StorageItemObjList == null)
        {
            return;
        }

        if (iIdx <= 0 || iIdx > this.SaveSpaceCount)
        {
            return;
        }

        if (m_StorageItemObjList[iIdx] == null)
        {
            return;
        }

        m_StorageItemObjList[iIdx].DoCorrectShowItemPic();
        m_StorageItemObjList[iIdx].DoCorrectSelectionPic();
        m_StorageItemObjList[iIdx].DoCorrectBlueBGPic();
        m_StorageItemObjList[iIdx].DoCorrectPinkLockShow();
        m_StorageItemObjList[iIdx].DoCorrectBoxCollider();

        // Same quantity rule as for body slots.
        if (m_StorageItemObjList[iIdx].ID == 0)
        {
            g_Func.SetLabelShow(m_StorageItemObjList[iIdx].Lab_Quant, string.Empty);
        }
        else
        {
            g_Func.SetLabelShow(m_StorageItemObjList[iIdx].Lab_Quant, m_StorageItemObjList[iIdx].number.ToString());
        }
    }

    /// <summary>
    /// 從指定idx開始往大搜索空格 (可以指定最大尋找idx)
    /// iStartIdx範圍=1~Max， 若找不到則iStartIdx=Max+1， 下一次的起始idx會是空格idx+1
    /// , default:0
    /// </summary>
    public int FindEmpthStorage(ref int iStartIdx)
    {
        // Returns the first slot from iStartIdx that has a view and no ID above 0. It returns 0
        // when none is found, when the storage list is missing, or when iStartIdx is already past
        // SaveSpaceCount; in those last two cases iStartIdx is left unchanged.
        int iResault = 0;

        if (m_StorageItemObjList == null)
        {
            return iResault;
        }

        if (iStartIdx > this.SaveSpaceCount)
        {
            return iResault;
        }

        // A zero or negative start position begins the search at slot 1.
        if (iStartIdx <= 0)
        {
            iStartIdx = 1;
        }

        for (int i = iStartIdx; i <= this.SaveSpaceCount; i++)
        {
            // Slots without a view are skipped and never reported as empty.
            if (m_StorageItemObjList[i] == null)
            {
                continue;
            }
            else if (m_StorageItemObjList[i].ID > 0)
            {
                continue;
            }
            else
            {
                iResault = i;
                break;
            }
        }

        // 從這之後開始搜索
        if (iResault > 0)
        {
            // For example, with SaveSpaceCount 10 and slots 1 to 3 filled, a start of 0 returns 4
            // and leaves iStartIdx at 5. Repeated calls therefore walk through successive empty
            // slots; once none remain, iStartIdx becomes 11 and later calls return 0 at once.
            iStartIdx = iResault + 1;
        }
        else
        {
            iStartIdx = this.SaveSpaceCount + 1;
        }

        return iResault;
    }

}
