/*
 * Shows the player's item grid next to one storage grid, and the storage grid's layout depends on
 * StorageManager.m_eStorageKind: a 50-slot storeroom, 10- or 5-slot cupboards, several 10-slot
 * boxes, or a 4-slot garage. OnCreateDo runs LinkAllObjs. It finds the child widgets, binds the
 * buttons, and builds the item grid plus the four storage grid forms reached through UIHandle.
 * Clicking item cells marks them in selectVal; the save and draw buttons turn those marks, or a
 * storage grid's StorageVal marks, into a server message or a StorageManager call, then clear
 * them. Appear and Disappear re-pick the layout and reset the marks. A separate region can
 * automatically request an item from the experience box.
 */
using System;
using Game.Logic;
using Game.Connect;
using UnityEngine;
using Game.Data;
using static Game.Data.DataMgrs;
using Game.Type;
using Game.Type.Thing;
using Game.Utility;

namespace Game.Show.UI
{
    /// <summary>
    /// 仓库表單，這項物件會隨著玩家的要求開啟關閉仓库的畫面
    /// </summary>
    public class CUI_StorageForm : CUI_ItemGridForm
    {


        //窗體界限
        private readonly Vector3 v_s50 = new Vector3(748, 640, 1);
        /// <summary>
        /// Collider sizes and centers that SetColliderScale picks per storage kind. The 5-slot,
        /// 10-slot and box kinds use v_s5_10 with its center moved by v_s5_10Height. S15 and S20
        /// use v_s15_20 with v_s15_20Height. S50 uses v_s50 centered at zero.
        /// </summary>
        private readonly Vector3 v_s5_10 = new Vector3(748, 415, 1);
        private readonly Vector3 v_s5_10Height = new Vector3(0, 110, 0);
        private readonly Vector3 v_s15_20 = new Vector3(748, 480, 1);
        private readonly Vector3 v_s15_20Height = new Vector3(0, 80, 0);

        //各种物件选择及物件实体
        private GameObject Form_Storage;										            //物品一頁欄位容器
        /// <summary>
        /// Drag behaviour that SetFormScale switches: no drag effect in small mode, and
        /// vertical-only momentum drag in big mode.
        /// </summary>
        private UIDragObject Compo_DragObj;
        /// <summary>
        /// Resized per storage kind by SetColliderScale. If this component is missing, that method
        /// does nothing.
        /// </summary>
        private BoxCollider FormBoxCol;

        /// <summary>
        /// Frame used by both the 5-slot and 10-slot layouts. Its child Form_S10 is shown only for
        /// the 10-slot layout, so the 5-slot view is this frame without that child.
        /// </summary>
        private Transform Tf_S5To10;
        private Transform Tf_S5To10_F10;

        /// <summary>
        /// Frame for the S15/S20 layouts. FormSizeKindShow only ever sets it inactive.
        /// </summary>
        private Transform Tf_S15To20;

        /// <summary>
        /// Frame for the 50-slot storeroom layout.
        /// </summary>
        private Transform Tf_S50;

        /// <summary>
        /// Frame for the garage (CarCase) layout.
        /// </summary>
        private Transform Tf_S4;

        /// <summary>
        /// Grid containers found under StorageItems. For each kind it handles, FormSizeKindShow
        /// activates exactly one of them. Grid15 and Grid20 are only ever set inactive.
        /// </summary>
        private GameObject Go_Grid4;
        private GameObject Go_Grid5;
        private GameObject Go_Grid10;
        private GameObject Go_Grid15;
        private GameObject Go_Grid20;
        private GameObject Go_Grid50;

        //按钮
        private UIButton Btn_Close;                     //关闭窗口
        /// <summary>
        /// Bound to DoSaveThing, which moves the marked item cells into the current storage.
        /// </summary>
        private UIButton Btn_ToStorage;					//物品存入仓库
        /// <summary>
        /// Bound to DoDrawThing, which takes the marked storage cells back out.
        /// </summary>
        private UIButton Btn_ToBody;					//物品从仓库移出
        /// <summary>
        /// Hidden when linked. SetFormScale then shows only the one scaling button that switches to
        /// the other size.
        /// </summary>
        private UIButton Btn_ScalingUp;					//放大窗体
        private UIButton Btn_ScalingDown;				//缩小窗体

        //文本
        private UILabel Lab_Name;					//窗体名称
        /// <summary>
        /// Shown together with Tf_CkBox only when the storage kind is ExpBox (see SetShowObj).
        /// </summary>
        private UILabel Lab_Checked;                    //自动使用经验加倍物品功能附属文本
        //Checkbox
        private Transform Tf_CkBox;                   //自动使用经验加倍物品功能CheckBox
        /// <summary>
        /// Its active state mirrors m_bRealAutoUseExp, so the box looks checked exactly when auto
        /// use is in effect.
        /// </summary>
        private UISprite Spr_CheckBg;                   //自动使用经验加倍物品功能CheckBox内部显示背景


        /// <summary>
        /// 表單類型 0-->仓库 1-->体力 2-->經驗
        /// </summary>
        public byte byFormType = 0;

        /// <summary>
        /// Checkbox state that DoCheckAutoUse flips. It takes effect only after
        /// SetRealAutoUseExpValue copies it into m_bRealAutoUseExp.
        /// </summary>
        private Boolean m_bAutoUseExp_Cbox = false;
        /// <summary>
        /// Public view of the checkbox state. The setter writes only when the value changes.
        /// </summary>
        public Boolean bAutoUseExp
        {
            get
            {
                return m_bAutoUseExp_Cbox;
            }
            set
            {
                if (m_bAutoUseExp_Cbox != value)
                {
                    m_bAutoUseExp_Cbox = value;
                }
            }
        }

        /// <summary>
        /// m_bRealAutoUseExp is the flag DoAutoUseExpP actually checks. m_bIsExpBoxEmpty is set
        /// after a scan finds no usable slot, and it stops further scans. m_bHasSendUseExpP latches
        /// after one request is sent, so only one goes out until DoCheckAutoUse, DoReSetExpBox or
        /// an ExpBox Disappear clears it.
        /// </summary>
        private Boolean m_bRealAutoUseExp = false;
        private Boolean m_bIsExpBoxEmpty = false;
        private Boolean m_bHasSendUseExpP = false;

        /// <summary>
        /// Set by SetLockIdx. DoUseExpP reads it through UIHandle.UI_StorageForm and sends it as
        /// the last field of its request.
        /// </summary>
        private int m_iExpBoxIdx = 0;
        public int ExpBoxIdx
        {
            get
            {
                return m_iExpBoxIdx;
            }
            set
            {
                if (m_iExpBoxIdx != value)
                {
                    m_iExpBoxIdx = value;
                }
            }
        }

        /// <summary>
        /// Each accessor fetches the grid form from UIHandle on every read, so this form builds
        /// these grids but does not hold them. ResetSelectedKind and Disappear null-check these
        /// properties before using them.
        /// </summary>
        public CUI_Storage5in1Form.CUI_StorageGrid50Form StorageGrid
        {
            get { return UIHandle.UI_StorageGrid50Form; }
        }

        public CUI_Storage5in1Form.CUI_StorageGrid10Form BigCupboardGrid
        {
            get { return UIHandle.UI_StorageGrid10Form; }
        }

        public CUI_Storage5in1Form.CUI_StorageGrid5Form SmallCupboardGrid
        {
            get { return UIHandle.UI_StorageGrid5Form; }
        }

        public CUI_Storage5in1Form.CUI_StorageGrid4Form CarCaseGrid
        {
            get { return UIHandle.UI_CarcaseGrid4Form; }
        }

        /// <summary>
        /// Starts small. SetFormScale maps small to scale 0.7 and big to scale 1, and OnDragBegin
        /// copies the same factor to dragged items.
        /// </summary>
        public E_BigOrSmall BorS = E_BigOrSmall.small;					//窗体大小

        /// <summary>
        /// Indexed 1 to 50 by item slot number, so index 0 is never used and the array needs 51
        /// entries. SelectItem sets a slot's entry. DoSaveThing, ResetSelectedKind and Disappear
        /// clear all entries.
        /// </summary>
        public Boolean[] selectVal = new Boolean[51];					//查看物品是否被选中

        /// <summary>
        /// The base grid reads item data from the in-game player's Thing array. This returns null
        /// when no player is in game.
        /// </summary>
        protected override CBaseThing[] FRefThingAry
        {
            get
            {
                if (WL.InGamePlayer != null)
                {
                    return WL.InGamePlayer.Thing;
                }
                return null;
            }
        }

        public override float C_GridStartX
        {
            get { return -354; }
        }

        public override float C_GridStartY
        {
            get { return 272; }
        }

        public override string MyObjName
        {
            get { return "Form_Storage"; }
        }

        /// <summary>
        /// All wiring and grid building happens here, once the base has created the show object.
        /// </summary>
        public override void OnCreateDo()
        {
            LinkAllObjs();
        }

        /// <summary>
        /// Refreshes the item form's images, which in turn reach this form's storage grid through
        /// the UpdateItemImage override below.
        /// </summary>
        public override void OnShowStateChange()
        {
            UIHandle.UI_ItemForm.UpdateItemImage();
        }


        /// <summary>
        /// Refreshes the item grid through the base, then, only while shown, refreshes the single
        /// storage grid that matches the current kind. StoreBox, PotionBox, MedicalBox and ExpBox
        /// share BigCupboardGrid with S10. S15 and S20 refresh no storage grid.
        /// </summary>
        public override void UpdateItemImage()
        {
            base.UpdateItemImage();
            if (!m_oShow)
                return;
            switch (WL.GameManager.StorageManager.m_eStorageKind)
            {
                case E_StorageKind.S50:
                    StorageGrid.UpdateItemImage();
                    break;
                case E_StorageKind.S10:
                case E_StorageKind.StoreBox:
                case E_StorageKind.PotionBox:
                case E_StorageKind.MedicalBox:
                case E_StorageKind.ExpBox:
                    BigCupboardGrid.UpdateItemImage();
                    break;
                case E_StorageKind.S5:
                    SmallCupboardGrid.UpdateItemImage();
                    break;
                case E_StorageKind.CarCase:
                    CarCaseGrid.UpdateItemImage();
                    break;
            }
        }

        void Start()
        {
            // Sets the base flag m_bCloseDestroyed on Unity's Start.
            m_bCloseDestroyed = true;
        }

        /// <summary>
        /// Returns early when no show object exists. Each child lookup is optional, so a missing
        /// child leaves its field null. Buttons are bound by method name through NGUI
        /// EventDelegate, so renaming Disappear, DoDrawThing, DoSaveThing, EnlargeScale,
        /// NarrowScale or DoCheckAutoUse would break the binding without a compile error.
        /// </summary>
        private void LinkAllObjs()
        {
            if (!FShowObj){return;}
            Form_Storage = FShowObj;
            // Centers the form first; SetFormScale at the end replaces this position with the one
            // for the current size.
            Form_Storage.transform.localPosition = Vector3.zero;

            Transform childTf;

            var Form_Storage_Trans = Form_Storage.transform;

            Compo_DragObj = Form_Storage.GetComponent<UIDragObject>();
            FormBoxCol = Form_Storage.GetComponent<BoxCollider>();

            childTf = Form_Storage_Trans.Find("Btn_Close");
            if (childTf != null)
            {
                Btn_Close = childTf.GetComponent<UIButton>();
                if (Btn_Close != null)
                {
                    Btn_Close.onClick.Add(new EventDelegate(this, "Disappear"));
                }
            }

            childTf = Form_Storage_Trans.Find("Btn_ToBody");
            if (childTf != null)
            {
                Btn_ToBody = childTf.GetComponent<UIButton>();
                if (Btn_ToBody != null)
                {
                    Btn_ToBody.onClick.Add(new EventDelegate(this, "DoDrawThing"));
                }
            }

            childTf = Form_Storage_Trans.Find("Btn_ToStorage");
            if (childTf != null)
            {
                Btn_ToStorage = childTf.GetComponent<UIButton>();
                if (Btn_ToStorage != null)
                {
                    Btn_ToStorage.onClick.Add(new EventDelegate(this, "DoSaveThing"));
                }
            }

            childTf = Form_Storage_Trans.Find("Btn_Enlarge");
            if (childTf != null)
            {
                Btn_ScalingUp = childTf.GetComponent<UIButton>();
                if (Btn_ScalingUp != null)
                {
                    Btn_ScalingUp.onClick.Add(new EventDelegate(this, "EnlargeScale"));
                    // The enlarge button starts hidden; SetFormScale decides which scaling button
                    // stays visible.
                    g_Func.SetGOActive(Btn_ScalingUp, false);
                }
            }
            childTf = Form_Storage_Trans.Find("Btn_Narrow");
            if (childTf != null)
            {
                Btn_ScalingDown = childTf.GetComponent<UIButton>();
                if (Btn_ScalingDown != null)
                {
                    Btn_ScalingDown.onClick.Add(new EventDelegate(this, "NarrowScale"));
                }
            }

            childTf = Form_Storage_Trans.Find("Label_Name");
            if (childTf != null)
            {
                Lab_Name = childTf.GetComponent<UILabel>();
                if (Lab_Name != null)
                {
                    // Cleared here; SetFormNameShow fills it from the storage kind at the end of
                    // linking.
                    Lab_Name.text = string.Empty;
                }
                
            }

            childTf = Form_Storage_Trans.Find("Label_Checked");
            if (childTf != null)
            {
                Lab_Checked = childTf.GetComponent<UILabel>();
                if (Lab_Checked != null)
                {
                    g_Func.SetGOActive(Lab_Checked, false);
                }

            }

            childTf = Form_Storage_Trans.Find("Btn_CheckBox");
            if (childTf != null)
            {
                Tf_CkBox = childTf;
                var _UIETrigger = childTf.GetComponent<UIEventTrigger>();
                if (_UIETrigger != null)
                {
                    _UIETrigger.onClick.Add(new EventDelegate(this, "DoCheckAutoUse"));
                    // Bg is searched under the checkbox. SetRealAutoUseExpValue runs only when Bg
                    // is found, so the sprite matches the current flag from the start.
                    childTf = childTf.transform.Find("Bg");
                    if (childTf != null)
                    {
                        Spr_CheckBg = childTf.GetComponent<UISprite>();
                        SetRealAutoUseExpValue();
                    }
                }

            }

            childTf = Form_Storage_Trans.Find("Storage_5_10");
            if (childTf != null)
            {
                Tf_S5To10 = childTf;
                // Form_S10 lives inside the 5/10 frame, and FormSizeKindShow toggles it to tell
                // the 5-slot layout from the 10-slot one.
                childTf = Tf_S5To10.Find("Form_S10");
                if (childTf != null)
                {
                    Tf_S5To10_F10 = childTf;
                }
            }
            childTf = Form_Storage_Trans.Find("Storage_15_20");
            if (childTf != null)
            {
                Tf_S15To20 = childTf;
            }
            childTf = Form_Storage_Trans.Find("Storage_50");
            if (childTf != null)
            {
                Tf_S50 = childTf;
            }
            childTf = Form_Storage_Trans.Find("Storage_Garage");
            if (childTf != null)
            {
                Tf_S4 = childTf;
            }
            // The six storage grid containers are looked up by path under StorageItems. Any that
            // are missing stay null, and their grid is not built below.
            childTf = Form_Storage_Trans.Find("StorageItems/Grid5");
            if (childTf != null)
            {
                Go_Grid5 = childTf.gameObject;
            }
            childTf = Form_Storage_Trans.Find("StorageItems/Grid10");
            if (childTf != null)
            {
                Go_Grid10 = childTf.gameObject;
            }
            childTf = Form_Storage_Trans.Find("StorageItems/Grid15");
            if (childTf != null)
            {
                Go_Grid15 = childTf.gameObject;
            }
            childTf = Form_Storage_Trans.Find("StorageItems/Grid20");
            if (childTf != null)
            {
                Go_Grid20 = childTf.gameObject;
            }
            childTf = Form_Storage_Trans.Find("StorageItems/Grid50");
            if (childTf != null)
            {
                Go_Grid50 = childTf.gameObject;
            }
            childTf = Form_Storage_Trans.Find("StorageItems/Grid4");
            if (childTf != null)
            {
                Go_Grid4 = childTf.gameObject;
            }

            // Builds the item grid on the form itself, using FirstGridInitDelg to bind cell events
            // to SelectItem and the drag handlers. Its two count arguments, 10 and 5, multiply to
            // the 50 slots that selectVal and the loops here cover.
            DoCreateGrids(Form_Storage, FirstGridInitDelg, E_FormType.StorageAbove, E_Itemkind.Body, 0F, 0F, 10, 5, false, true, 1F, 1F);

            // Each storage grid is built only when its container exists, with its own init
            // delegate and item kind. The count pairs 10×5, 10×1, 5×1 and 4×1 give 50, 10, 5 and 4
            // cells, the same ranges the selection loops in this class walk for each grid.
            if (Go_Grid50 != null)
            {
                StorageGrid.DoCreateGrids(Go_Grid50, StorageGrid.FirstGridInitDelg, E_FormType.Storage50, E_Itemkind.GarageSpace, 0F, 0F, 10, 5, false, true, 1F, 1F);
            }
            if (Go_Grid10 != null)
            {
                BigCupboardGrid.DoCreateGrids(Go_Grid10, BigCupboardGrid.FirstGridInitDelg, E_FormType.Storage10, E_Itemkind.BigCupboardSaveItem, 0F, 0F, 10, 1, false, false, 1F, 1F);
            }
            if (Go_Grid5 != null)
            {
                SmallCupboardGrid.DoCreateGrids(Go_Grid5, SmallCupboardGrid.FirstGridInitDelg, E_FormType.Storage5, E_Itemkind.SmallCupboardSaveItem, 0F, 0F, 5, 1, false, false, 1F, 1F);
            }
            if (Go_Grid4 != null)
            {
                CarCaseGrid.DoCreateGrids(Go_Grid4, CarCaseGrid.FirstGridInitDelg, E_FormType.Carcase, E_Itemkind.CarCaseSaveItem, 0F, 0F, 4, 1, false, false, 1F, 1F);
            }

            // These four calls all read the current m_eStorageKind. They choose the visible
            // frames, size the collider, apply the small or big scale, and set the title.
            SetShowObj();
            SetColliderScale();
            SetFormScale();
            SetFormNameShow();
        }


        /// <summary>
        /// 当点击窗口存入物品的时候
        /// </summary>
		void DoSaveThing()
        {
            // For S50, builds one ByteToChar character per marked slot and sends ChangeStorage
            // with the furniture index first. Example: with slots 3 and 7 marked, the payload is
            // WordToChar(m_UseFurIdx) followed by ByteToChar(3) and ByteToChar(7). With nothing
            // marked, only a hint is shown. Other kinds hand selectVal and their slot count to
            // StorageManager. S15 and S20 do nothing.
            switch (WL.GameManager.StorageManager.m_eStorageKind)
            {
                case E_StorageKind.S50:
                    string sItemSlot = string.Empty;
                    // 寻找物品所在索引
                    for (int i = 1; i <= 50; i++)
                    {
                        if (selectVal[i])
                        {
                            sItemSlot += CBaseConnect.ByteToChar(Convert.ToByte(i));
                        }
                    }
                    if (!string.IsNullOrEmpty(sItemSlot))
                    {
                        WL.GameManager.FConnect.SedMessage((byte)ConstCmdHead.ThingConnClientHead, (byte)ThingConnClientBody.ChangeStorage, CBaseConnect.WordToChar(StorageGrid.m_UseFurIdx) + sItemSlot); 
                    }
                    else if (string.IsNullOrEmpty(sItemSlot))
                    {
                        UIHandle.AC_shortMsgForm.showMsg("请在上方选择想要储存的物品", 2f);
                    }
                    break;
                case E_StorageKind.S20:
                    break;
                case E_StorageKind.S15:
                    break;
                case E_StorageKind.S10:
                    // The cupboards (S10, S5) go through SaveCupBoardItemMulti. The boxes and the
                    // garage go through DoSaveItemMulti with 10 or 4.
                    WL.GameManager.StorageManager.SaveCupBoardItemMulti(selectVal,10);
                    break;
                case E_StorageKind.S5:
                    WL.GameManager.StorageManager.SaveCupBoardItemMulti(selectVal,5);
                    break;
                case E_StorageKind.StoreBox:
                case E_StorageKind.PotionBox:
                case E_StorageKind.MedicalBox:
                case E_StorageKind.ExpBox:
                    WL.GameManager.StorageManager.DoSaveItemMulti(selectVal,10);
                    break;
                case E_StorageKind.CarCase:
                    WL.GameManager.StorageManager.DoSaveItemMulti(selectVal, 4);
                    break;
            }

            // Runs for every kind. It hides the item popup, then clears all 50 marks and puts
            // Storage-marked cells back to Initial, so a repeated click finds nothing selected.
            CMainForm.Instance.ShowPopItemInfo(false, null, E_PopInfoShowkind.None, true, true);
            for (int i = 1; i <= 50; i++)
            {
                this.selectVal[i] = false;
                if (UIHandle.UI_ItemForm.ItemImage[i].SelectedKind == (int)E_SelectedKind.Storage)
                {
                    UIHandle.UI_ItemForm.ItemImage[i].SelectedKind = (int)E_SelectedKind.Initial;
                }
            }
        }

        /// <summary>
        /// 当点击仓库物品要领取的时候
        /// </summary>
        void DoDrawThing()
        {
            // Reads the storage-side marks (StorageVal of the visible grid), not selectVal. S50
            // sends ReceiveStorage with the same payload layout as DoSaveThing and then clears its
            // 50 marks. S10 and S5 call DoRvItemMulti. The box kinds and the garage call
            // DoGetItemMulti and then clear their grid through the UnLock helpers.
            switch (WL.GameManager.StorageManager.m_eStorageKind)
            {
                case E_StorageKind.S50:
                    string sItemSlot = string.Empty;
                    // 寻找物品所在索引
                    for (int i = 1; i <= 50; i++)
                    {
                        if (StorageGrid.StorageVal[i])
                        {
                            sItemSlot = sItemSlot + CBaseConnect.ByteToChar(Convert.ToByte(i));
                        }
                    }
                    if (sItemSlot != string.Empty)
                    {
                        WL.GameManager.FConnect.SedMessage((byte)ConstCmdHead.ThingConnClientHead, (byte)ThingConnClientBody.ReceiveStorage, CBaseConnect.WordToChar(StorageGrid.m_UseFurIdx) + sItemSlot); 
                    }
                    else if (string.IsNullOrEmpty(sItemSlot))
                    {
                        UIHandle.AC_shortMsgForm.showMsg("请在下方选择想要提领的物品", 2f);
                    }
                    for (int i = 1; i <= 50; i++)
                    {
                        StorageGrid.StorageVal[i] = false;
                        if (StorageGrid.ItemImage[i].SelectedKind == (int)E_SelectedKind.Storage)
                        {
                            StorageGrid.ItemImage[i].SelectedKind = (int)E_SelectedKind.Initial;
                        }
                    }
                    break;
                case E_StorageKind.S20:
                    break;
                case E_StorageKind.S15:
                    break;
                case E_StorageKind.S10:
                    WL.GameManager.StorageManager.DoRvItemMulti(BigCupboardGrid.StorageVal, 10);
                    // Clears after the StorageManager call, so that call still sees the marks the
                    // player made.
                    for (int i = 1; i <= 10; i++)
                    {
                        BigCupboardGrid.StorageVal[i] = false;
                        if (BigCupboardGrid.ItemImage[i].SelectedKind == (int)E_SelectedKind.Storage)
                        {
                            BigCupboardGrid.ItemImage[i].SelectedKind = (int)E_SelectedKind.Initial;
                        }
                    }
                    break;
                case E_StorageKind.S5:
                    WL.GameManager.StorageManager.DoRvItemMulti(SmallCupboardGrid.StorageVal, 5);
                    for (int i = 1; i <= 5; i++)
                    {
                        SmallCupboardGrid.StorageVal[i] = false;
                        if (SmallCupboardGrid.ItemImage[i].SelectedKind == (int)E_SelectedKind.Storage)
                        {
                            SmallCupboardGrid.ItemImage[i].SelectedKind = (int)E_SelectedKind.Initial;
                        }
                    }
                    break;
                case E_StorageKind.StoreBox:
                    WL.GameManager.StorageManager.DoGetItemMulti(BigCupboardGrid.StorageVal,10);
                    UnLockStorageGrid();
                    break;
                case E_StorageKind.PotionBox:
                    WL.GameManager.StorageManager.DoGetItemMulti(BigCupboardGrid.StorageVal, 10);
                    UnLockStorageGrid();
                    break;
                case E_StorageKind.MedicalBox:
                    WL.GameManager.StorageManager.DoGetItemMulti(BigCupboardGrid.StorageVal, 10);
                    UnLockStorageGrid();
                    break;
                case E_StorageKind.CarCase:
                    WL.GameManager.StorageManager.DoGetItemMulti(CarCaseGrid.StorageVal, 4);
                    UnLockCarcaseGrid();
                    break;
                case E_StorageKind.ExpBox:
                    WL.GameManager.StorageManager.DoGetItemMulti(BigCupboardGrid.StorageVal, 10);
                    UnLockStorageGrid();
                    break;
            }
            // Hides the item popup for every kind, including S15 and S20, which otherwise do
            // nothing here.
            CMainForm.Instance.ShowPopItemInfo(false, null, E_PopInfoShowkind.None, true, true);
        }

        /// <summary>
        /// 解鎖StorageGrid的SelectedKind
        /// </summary>
        void UnLockStorageGrid()
        {
            // Clears marks 1 to 10 of BigCupboardGrid, the grid shared by S10 and the box kinds.
            // Only cells marked Storage go back to Initial, and other selection kinds stay.
            for (int i = 1; i <= 10; i++)
            {
                BigCupboardGrid.StorageVal[i] = false;
                if (BigCupboardGrid.ItemImage[i].SelectedKind == (int)E_SelectedKind.Storage)
                {
                    BigCupboardGrid.ItemImage[i].SelectedKind = (int)E_SelectedKind.Initial;
                }
            }
        }

        /// <summary>
        /// 解鎖CarcaseGrid的SelectedKind
        /// </summary>
        void UnLockCarcaseGrid()
        {
            // Clears the four garage marks. Cells are reset when they carry the CarCase selection
            // kind, the same test ResetSelectedKind and Disappear use for this grid.
            for (int i = 1; i <= 4; i++)
            {
                CarCaseGrid.StorageVal[i] = false;
                if (CarCaseGrid.ItemImage[i].SelectedKind == (int)E_SelectedKind.CarCase)
                {
                    CarCaseGrid.ItemImage[i].SelectedKind = (int)E_SelectedKind.Initial;
                }
            }
        }

        /// <summary>
        /// 当放大物品窗口
        /// </summary>
        void EnlargeScale()
        {
            // Switches only from small. Calling it while already big just applies the big layout
            // again.
            if (BorS == E_BigOrSmall.small)
            {
                BorS = E_BigOrSmall.big;
            }
            SetFormScale();
        }

        /// <summary>
        /// 缩小物品窗口
        /// </summary>
        void NarrowScale()
        {
            // Switches only from big. Calling it while already small just applies the small layout
            // again.
            if (BorS == E_BigOrSmall.big)
            {
                BorS = E_BigOrSmall.small;
            }
            SetFormScale();
        }

        /// <summary>
        /// 以大小变量去设物件Scale
        /// </summary>
        void SetFormScale()
        {
            // Small mode: scale 0.7, position x 130, drag turned off, and the enlarge button
            // shown. Big mode: scale 1, position (0, -90), momentum-and-spring drag limited to the
            // y axis by dragMovement (0,1,0), and the narrow button shown. Both keep the current
            // z. Form_Storage must already be linked.
            if (BorS == E_BigOrSmall.small)
            {

                Form_Storage.transform.localScale = new Vector3(0.7F, 0.7F, 1F);
                Form_Storage.transform.localPosition = new Vector3(130, 0F, Form_Storage.transform.localPosition.z);
                if (Compo_DragObj != null)
                {
                    Compo_DragObj.dragEffect = UIDragObject.DragEffect.None;
                    Compo_DragObj.dragMovement = new Vector3(0, 0, 0);
                }
                g_Func.SetGOActive(Btn_ScalingUp, true);
                g_Func.SetGOActive(Btn_ScalingDown, false);
            }
            else
            {

                Form_Storage.transform.localScale = Vector3.one;
                Form_Storage.transform.localPosition = new Vector3(0F, -90F, Form_Storage.transform.localPosition.z);
				
				if (Compo_DragObj != null)
				{
					Compo_DragObj.dragEffect = UIDragObject.DragEffect.MomentumAndSpring;
					Compo_DragObj.dragMovement = new Vector3(0,1,0);
				}
                g_Func.SetGOActive(Btn_ScalingUp, false);
                g_Func.SetGOActive(Btn_ScalingDown, true);
            }

        }

        void OnDragBegin(GameObject go)
        {
            // Gives the dragged cell's CustomDragDropItem the form's current scale factor, 0.7 or
            // 1, before the base drag start runs.
            CustomDragDropItem custdrag = go.GetComponent<CustomDragDropItem>();
            if (custdrag != null)
            {
                if (BorS == E_BigOrSmall.small)
                    custdrag.m_fScale = 0.7f;
                else
                    custdrag.m_fScale = 1f;
            }
            onDragStart(go);
        }

        /// <summary>
        /// After the base shows the form, and only if the show object exists, this re-picks the
        /// layout and collider for the current kind, clears all marks, resets the title and resets
        /// the experience box flags. SetFormScale is not called here, so the small or big size
        /// carries over between openings.
        /// </summary>
        public override void Appear()
        {
            base.Appear();
            if (FShowObj)
            {
                SetShowObj();
                SetColliderScale();

                ResetSelectedKind();
                SetFormNameShow();

                DoReSetExpBox();
            }
        }

        /// <summary>
        /// The 50 item-side marks are always cleared. Storage-side marks are cleared only for the
        /// grid of the current kind. Kinds with no case here leave their grid marks as they are.
        /// </summary>
        void ResetSelectedKind()
        {
            for (int i = 1; i <= 50; i++)
            {
                selectVal[i] = false;
                if (UIHandle.UI_ItemForm.ItemImage[i].SelectedKind == (int)E_SelectedKind.Storage)
                {
                    UIHandle.UI_ItemForm.ItemImage[i].SelectedKind = (int)E_SelectedKind.Initial;
                }
            }

            switch (WL.GameManager.StorageManager.m_eStorageKind)
            {
                case E_StorageKind.S50:
                    if (StorageGrid != null)
                    {
                        for (int i = 1; i <= 50; i++)
                        {
                            StorageGrid.StorageVal[i] = false;
                            if (StorageGrid.ItemImage[i].SelectedKind == (int)E_SelectedKind.Storage)
                            {
                                StorageGrid.ItemImage[i].SelectedKind = (int)E_SelectedKind.Initial;
                            }
                        }
                    }
                    break;
                case E_StorageKind.S20:
                    break;
                case E_StorageKind.S15:
                    break;
                case E_StorageKind.S10:
                    if (BigCupboardGrid != null)
                    {
                        for (int i = 1; i <= 10; i++)
                        {
                            BigCupboardGrid.StorageVal[i] = false;
                            if (BigCupboardGrid.ItemImage[i].SelectedKind == (int)E_SelectedKind.Storage)
                            {
                                BigCupboardGrid.ItemImage[i].SelectedKind = (int)E_SelectedKind.Initial;
                            }
                        }
                    }
                    break;
                case E_StorageKind.S5:
                    if (SmallCupboardGrid != null)
                    {
                        for (int i = 1; i <= 5; i++)
                        {
                            SmallCupboardGrid.StorageVal[i] = false;
                            if (SmallCupboardGrid.ItemImage[i].SelectedKind == (int)E_SelectedKind.Storage)
                            {
                                SmallCupboardGrid.ItemImage[i].SelectedKind = (int)E_SelectedKind.Initial;
                            }
                        }
                    }
                    break;
                case E_StorageKind.CarCase:
                    if (CarCaseGrid != null)
                    {
                        for (int i = 1; i <= 4; i++)
                        {
                            CarCaseGrid.StorageVal[i] = false;
                            if (CarCaseGrid.ItemImage[i].SelectedKind == (int)E_SelectedKind.CarCase)
                            {
                                CarCaseGrid.ItemImage[i].SelectedKind = (int)E_SelectedKind.Initial;
                            }
                        }
                    }
                    break;
                case E_StorageKind.ExpBox:
                    if (BigCupboardGrid != null)
                    {
                        for (int i = 1; i <= 10; i++)
                        {
                            BigCupboardGrid.StorageVal[i] = false;
                            if (BigCupboardGrid.ItemImage[i].SelectedKind == (int)E_SelectedKind.Storage)
                            {
                                BigCupboardGrid.ItemImage[i].SelectedKind = (int)E_SelectedKind.Initial;
                            }
                        }
                    }
                    break;
            }
        }

        void SetShowObj()
        {
            // Maps the kind to a layout. StoreBox, PotionBox and MedicalBox reuse the S10 layout,
            // and ExpBox gets the same frames through its own case. S10 and S5 also ask
            // StorageManager to fill item contents.
            switch (WL.GameManager.StorageManager.m_eStorageKind)
            {
                case E_StorageKind.S50:
                    FormSizeKindShow(E_StorageKind.S50);
                    break;
                case E_StorageKind.S10:
                    FormSizeKindShow(E_StorageKind.S10);
                    WL.GameManager.StorageManager.SetItemContents();
                    break;
                case E_StorageKind.S5:
                    FormSizeKindShow(E_StorageKind.S5);
                    WL.GameManager.StorageManager.SetItemContents();
                    break;
                case E_StorageKind.StoreBox:
                case E_StorageKind.PotionBox:
                case E_StorageKind.MedicalBox:
                    FormSizeKindShow(E_StorageKind.S10);
                    break;
                case E_StorageKind.CarCase:
                    FormSizeKindShow(E_StorageKind.CarCase);
                    break;
                case E_StorageKind.ExpBox:
                    FormSizeKindShow(E_StorageKind.ExpBox);
                    break;
            }

            // Runs after FormSizeKindShow, which may have hidden these for some kinds. This final
            // call decides their visibility: shown only for ExpBox.
            g_Func.SetGOActive(Lab_Checked, WL.GameManager.StorageManager.m_eStorageKind == E_StorageKind.ExpBox);
            g_Func.SetGOActive(Tf_CkBox, WL.GameManager.StorageManager.m_eStorageKind == E_StorageKind.ExpBox);
        }
        void FormSizeKindShow(E_StorageKind SizeKind)
        {
            // S10 and ExpBox share one case. S15 and S20 change nothing, so whatever was visible
            // before stays visible.
            switch (SizeKind)
            {
                case E_StorageKind.S5:
                    g_Func.SetGOActive(Tf_S5To10, true);
                    g_Func.SetGOActive(Tf_S5To10_F10, false);
                    g_Func.SetGOActive(Tf_S15To20, false);
                    g_Func.SetGOActive(Tf_S50, false);
                    g_Func.SetGOActive(Tf_S4, false);

                    g_Func.SetGOActive(Go_Grid4, false);
                    g_Func.SetGOActive(Go_Grid5, true);
                    g_Func.SetGOActive(Go_Grid10, false);
                    g_Func.SetGOActive(Go_Grid15, false);
                    g_Func.SetGOActive(Go_Grid20, false);
                    g_Func.SetGOActive(Go_Grid50, false);

                    g_Func.SetGOActive(Lab_Checked, false);
                    g_Func.SetGOActive(Tf_CkBox, false);
                    break;
                case E_StorageKind.S10:
                case E_StorageKind.ExpBox:
                    g_Func.SetGOActive(Tf_S5To10, true);
                    g_Func.SetGOActive(Tf_S5To10_F10, true);
                    g_Func.SetGOActive(Tf_S15To20, false);
                    g_Func.SetGOActive(Tf_S50, false);
                    g_Func.SetGOActive(Tf_S4, false);

                    g_Func.SetGOActive(Go_Grid4, false);
                    g_Func.SetGOActive(Go_Grid5, false);
                    g_Func.SetGOActive(Go_Grid10, true);
                    g_Func.SetGOActive(Go_Grid15, false);
                    g_Func.SetGOActive(Go_Grid20, false);
                    g_Func.SetGOActive(Go_Grid50, false);
                    break;
                case E_StorageKind.S15:
                    break;
                case E_StorageKind.S20:
                    break;
                case E_StorageKind.S50:
                    g_Func.SetGOActive(Tf_S5To10, false);
                    g_Func.SetGOActive(Tf_S15To20, false);
                    g_Func.SetGOActive(Tf_S50, true);
                    g_Func.SetGOActive(Tf_S4, false);


                    g_Func.SetGOActive(Go_Grid4, false);
                    g_Func.SetGOActive(Go_Grid5, false);
                    g_Func.SetGOActive(Go_Grid10, false);
                    g_Func.SetGOActive(Go_Grid15, false);
                    g_Func.SetGOActive(Go_Grid20, false);
                    g_Func.SetGOActive(Go_Grid50, true);

                    g_Func.SetGOActive(Lab_Checked, false);
                    g_Func.SetGOActive(Tf_CkBox, false);
                    break;
                case E_StorageKind.CarCase:
                    g_Func.SetGOActive(Tf_S5To10, false);
                    g_Func.SetGOActive(Tf_S5To10_F10, false);
                    g_Func.SetGOActive(Tf_S15To20, false);
                    g_Func.SetGOActive(Tf_S50, false);
                    g_Func.SetGOActive(Tf_S4, true);


                    g_Func.SetGOActive(Go_Grid4, true);
                    g_Func.SetGOActive(Go_Grid5, false);
                    g_Func.SetGOActive(Go_Grid10, false);
                    g_Func.SetGOActive(Go_Grid15, false);
                    g_Func.SetGOActive(Go_Grid20, false);
                    g_Func.SetGOActive(Go_Grid50, false);

                    g_Func.SetGOActive(Lab_Checked, false);
                    g_Func.SetGOActive(Tf_CkBox, false);
                    break;
            }
        }


        /// <summary>
        /// 当点击某个物品格子的时候做的事情
        /// </summary>
        private void SelectItem(GameObject go_itemGridIdx)
        {
            // The clicked cell's GameObject name is parsed as the slot index. Example: a cell
            // named "12" selects slot 12. A name that is not a number is logged and ignored. An
            // empty slot (ID 0) returns before any popup.
            if (FShowObj == null)
            {
                return;
            }
            Cplayer player = WL.InGamePlayer;
            string strIdx = go_itemGridIdx.name;
            int itemGridIdx;
            Boolean isAccess = Int32.TryParse(strIdx, out itemGridIdx);
            if (!isAccess)
            {
                WL.DebugLog.AddLog("无效索引值");
                return;
            }

            if (UIHandle.UI_ItemForm.ItemImage[itemGridIdx].ID == 0)
            {
                return;
            }

            // The popup is shown before the checks below, so a refused item still shows its info.
            // In big mode, the boolean passed is true for slots 1 to 25 and false for slots 26 to
            // 50, splitting the 50 slots in half as the inline comments describe.
            if (BorS == E_BigOrSmall.small)
            {
                CMainForm.Instance.ShowPopItemInfo(true, ItemImage[itemGridIdx], E_PopInfoShowkind.BankSmall, false, true);
            }
            else
            {
                if (itemGridIdx <= 25)                   //此格子在左边 
                {
                    CMainForm.Instance.ShowPopItemInfo(true, ItemImage[itemGridIdx], E_PopInfoShowkind.BankBig, true, true);
                }
                else                                    //此格子在右边
                {
                    CMainForm.Instance.ShowPopItemInfo(true, ItemImage[itemGridIdx], E_PopInfoShowkind.BankBig, false, true);
                }
            }

            // These checks refuse, in order: an item that is in use, one specific item ID, camp
            // items, a nonzero client lock check, and an item that is not idle. Each returns
            // without changing the mark.
            if (player.Thing[itemGridIdx].isUsed != 0)
            {
                UIHandle.AC_shortMsgForm.showMsg("请先将东西收起来，才可以存入！", 2F);
                return;
            }

            if (player.Thing[itemGridIdx].ID == 39111)
            {
                UIHandle.AC_shortMsgForm.showMsg("此物品不得存放", 2F);
                return;
            }

            if (ItemData.IsCampItem(player.Thing[itemGridIdx].ID))
            {
                UIHandle.AC_shortMsgForm.showMsg("帐篷类的物品不得放入仓库中", 2F);
                return;
            }

			if (WL.GameManager.ThingManage.IsClientLockCheck(itemGridIdx, true, Game.Const.gLockConst.SelectedKind_Storage) != 0)
			{
				return;
			}

			if (!WL.GameManager.ThingManage.ThingIsIdle(itemGridIdx))
			{
				UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 2F);
				return;
			}

            // Toggles only between Initial and Storage, keeping selectVal in step. A cell with any
            // other SelectedKind, such as the one SetLockIdx sets, is left unchanged.
            if (UIHandle.UI_ItemForm.ItemImage[itemGridIdx].SelectedKind == (int)E_SelectedKind.Initial)
            {
                UIHandle.UI_ItemForm.ItemImage[itemGridIdx].SelectedKind = (int)E_SelectedKind.Storage;
                selectVal[itemGridIdx] = true;
            }
            else if (UIHandle.UI_ItemForm.ItemImage[itemGridIdx].SelectedKind == (int)E_SelectedKind.Storage)
            {
                UIHandle.UI_ItemForm.ItemImage[itemGridIdx].SelectedKind = (int)E_SelectedKind.Initial;
                selectVal[itemGridIdx] = false;
            }
            
        }

        /// <summary>
        /// 建立第一個格子時進行的動作
        /// </summary>
        void FirstGridInitDelg()
        {
            // go_ItemGrid is the cell the base is creating. Its click, drag-end and drag-start
            // events go to SelectItem, onDragEnd and OnDragBegin. Each receives the cell through
            // the parameter named "gameObject", so the handler parameter names must match.
            UIEventTrigger myUIET = go_ItemGrid.GetComponent<UIEventTrigger>();

            if (myUIET != null)
            {
                EventDelegate onClickEDel = new EventDelegate(this, "SelectItem");
                onClickEDel.parameters[0] = new EventDelegate.Parameter(go_ItemGrid, "gameObject");
                myUIET.onClick.Add(onClickEDel);


                onClickEDel = new EventDelegate(this, "onDragEnd");
                onClickEDel.parameters[0] = new EventDelegate.Parameter(go_ItemGrid, "gameObject");
                myUIET.onDragEnd.Add(onClickEDel);

                onClickEDel = new EventDelegate(this, "OnDragBegin");
                onClickEDel.parameters[0] = new EventDelegate.Parameter(go_ItemGrid, "gameObject");
                myUIET.onDragStart.Add(onClickEDel);
            }

            // Puts ItemImage[1]'s toggle into the storage toggle group.
            ItemImage[1].GroupedToggle.group = Game.Const.gFormConst.C_UIGrp_Storage;
        }

        public override void Disappear()
        {
            // Does nothing when the form is not shown, so a repeated close is harmless.
            if (!m_oShow)
            {
                return;
            }
            // Turns off the selection display on every StorageGrid cell before the base hides the
            // form, whatever the current kind.
            if (StorageGrid != null && StorageGrid.ItemImage != null)
            {
                for (int i = 1; i <= 50; i++)
                {
					if(StorageGrid.ItemImage[i] != null)
					{
		                StorageGrid.ItemImage[i].DoSwitchSelectionShow(false);
					}
                }
            }
            base.Disappear();

            #region 清除選取的狀態

            // Clears the item-side marks and then the current kind's storage-side marks, so the
            // next Appear starts without old selections.
            for (int i = 1; i <= 50; i++)
            {
                if (UIHandle.UI_ItemForm.ItemImage[i].SelectedKind == (int)E_SelectedKind.Storage)
                {
                    UIHandle.UI_ItemForm.ItemImage[i].SelectedKind = (int)E_SelectedKind.Initial;
                }
                selectVal[i] = false;
            }

            switch (WL.GameManager.StorageManager.m_eStorageKind)
            {
                case E_StorageKind.S50:
                    if (StorageGrid != null && StorageGrid.ItemImage != null)
                    {
                        for (int i = 1; i <= 50; i++)
                        {
                            if (StorageGrid.ItemImage[i].SelectedKind == (int)E_SelectedKind.Storage)
                            {
                                StorageGrid.ItemImage[i].SelectedKind = (int)E_SelectedKind.Initial;
                            }
                            StorageGrid.StorageVal[i] = false;
                        }
                    }
                    break;
                case E_StorageKind.S10:
                case E_StorageKind.ExpBox:
                    if (BigCupboardGrid != null)
                    {
                        for (int i = 1; i <= 10; i++)
                        {
                            BigCupboardGrid.StorageVal[i] = false;
                            if (BigCupboardGrid.ItemImage[i].SelectedKind == (int)E_SelectedKind.Storage)
                            {
                                BigCupboardGrid.ItemImage[i].SelectedKind = (int)E_SelectedKind.Initial;
                            }
                        }
                    }

                    // Only for ExpBox, clears the sent latch so that auto use may send again once
                    // the box is opened later.
                    if (WL.GameManager.StorageManager.m_eStorageKind == E_StorageKind.ExpBox)
                    {
                        m_bHasSendUseExpP = false;
                    }

                    break;
                case E_StorageKind.S5:
                    if (SmallCupboardGrid != null)
                    {
                        for (int i = 1; i <= 5; i++)
                        {
                            SmallCupboardGrid.StorageVal[i] = false;
                            if (SmallCupboardGrid.ItemImage[i].SelectedKind == (int)E_SelectedKind.Storage)
                            {
                                SmallCupboardGrid.ItemImage[i].SelectedKind = (int)E_SelectedKind.Initial;
                            }
                        }
                    }
                    break;
                case E_StorageKind.CarCase:
                    if (CarCaseGrid != null)
                    {
                        for (int i = 1; i <= 4; i++)
                        {
                            CarCaseGrid.StorageVal[i] = false;
                            if (CarCaseGrid.ItemImage[i].SelectedKind == (int)E_SelectedKind.CarCase)
                            {
                                CarCaseGrid.ItemImage[i].SelectedKind = (int)E_SelectedKind.Initial;
                            }
                        }
                    }
                    break;
            }

            #endregion
            // Hides the item popup last, after every mark has been cleared.
            CMainForm.Instance.ShowPopItemInfo(false, null, E_PopInfoShowkind.None, true, true);
        }

        public void SetFormNameShow()
        {
            // Each kind gets a fixed title. For CarCase, the slot count in the title comes from
            // byFormType: 1 gives 2 and 2 gives 4. Any other value leaves the title empty. The
            // CarCase label is also widened to 500.
            if (Lab_Name != null)
            {
                switch (WL.GameManager.StorageManager.m_eStorageKind)
                {
                    case E_StorageKind.S50:
                        Lab_Name.text = "储藏室(50格)";
                        break;
                    case E_StorageKind.S10:
                        Lab_Name.text = "大橱柜(10格)";
                        break;
                    case E_StorageKind.S5:
                        Lab_Name.text = "小橱柜(5格)";
                        break;
                    case E_StorageKind.StoreBox:
                        Lab_Name.text = "材料柜(10格)";
                        break;
                    case E_StorageKind.PotionBox:
						Lab_Name.text = "药水收纳柜(10格)";
                        break;
                    case E_StorageKind.MedicalBox:
						Lab_Name.text = "医药箱(10格)";
                        break;
                    case E_StorageKind.ExpBox:
						Lab_Name.text = "经验腰包(10格 , 仅限存取经验药水)";
                        break;
                    case E_StorageKind.CarCase:
						string format = "车库({0}格 , 仅限存取交通工具)";

                        string strADV = string.Empty;

                        if (byFormType == 1)
                        {
                            strADV = string.Format(format, 2);
                        }
                        else if (byFormType == 2)
                        {
                            strADV = string.Format(format, 4);
                        }

                        Lab_Name.text = strADV;
                        UIWidget UIW = g_Func.GetComponent<UIWidget>(Lab_Name.gameObject);
                        if (UIW != null)
                        {
                            UIW.width = 500;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// 依據不同格子大小去進行顯示區塊
        /// </summary>
        void SetColliderScale()
        {
            // Kinds with no case here, such as CarCase, keep whatever collider size and center
            // were set last.
            if (FormBoxCol == null)
            {
                return;
            }
            switch (WL.GameManager.StorageManager.m_eStorageKind)
            {
                case E_StorageKind.S50:
                    FormBoxCol.size = v_s50;
                    FormBoxCol.center = Vector3.zero;
                    break;
                case E_StorageKind.S5:
                case E_StorageKind.S10:
                case E_StorageKind.StoreBox:
                case E_StorageKind.PotionBox:
                case E_StorageKind.MedicalBox:
                case E_StorageKind.ExpBox:
                    FormBoxCol.center = v_s5_10Height;
                    FormBoxCol.size = v_s5_10;
                    break;
                case E_StorageKind.S15:
                case E_StorageKind.S20:
                    FormBoxCol.center = v_s15_20Height;
                    FormBoxCol.size = v_s15_20;
                    break;
                
            }
        }
        public void SetLockIdx(int iidx)
        {   
            // An index of 0 is ignored. A nonzero index is stored as ExpBoxIdx, and that item cell
            // gets SelectedKind 31. SelectItem neither sets nor toggles that value, so the cell
            // cannot be marked for storage.
            if (iidx != 0)
            {
                ExpBoxIdx = iidx;
                UIHandle.UI_ItemForm.ItemImage[iidx].SelectedKind = 31;
            }
        }


        #region 自動使用功能

        public void DoCheckAutoUse()
        {
            // Besides flipping the checkbox and showing a message, this syncs the effective flag
            // and sprite and clears the sent latch so the next DoAutoUseExpP may send. It does not
            // clear m_bIsExpBoxEmpty.
            bAutoUseExp = !bAutoUseExp;

            if (bAutoUseExp)
            {
                UIHandle.AC_shortMsgForm.showMsg("自动使用经验加倍物品功能开启", 2F);
            }
            else
            {
                UIHandle.AC_shortMsgForm.showMsg("自动使用经验加倍物品功能关闭", 2F);
            }

            SetRealAutoUseExpValue();
            m_bHasSendUseExpP = false;
        }

        void SetRealAutoUseExpValue()
        {
            // Copies the checkbox state into the flag that DoAutoUseExpP reads, and shows or hides
            // the check sprite to match.
            m_bRealAutoUseExp = bAutoUseExp;
            g_Func.SetGOActive(Spr_CheckBg, m_bRealAutoUseExp);
        }

        public void DoAutoUseExpP()
        {
            // Gated in turn on auto use, being in game and not fighting. It then also needs: the
            // box not already found empty, a present player with isExpDBUse equal to 2, and
            // nothing sent yet.
            if (!m_bRealAutoUseExp)
            {
                return;
            }

            if (!WL.IsInGame)
            {
                return;
            }

            if (WL.IsFighting)
            {
                return;
            }

            if (!m_bIsExpBoxEmpty && WL.InGamePlayer != null && WL.InGamePlayer.isExpDBUse == 2 && !m_bHasSendUseExpP)
            {
                // Sends for the first slot from 1 to 10 that has an ID and a positive quantity,
                // then latches. Example: slots 1 and 2 empty and slot 3 holding 5 items sends for
                // slot 3. If no slot qualifies, the box is marked empty and later calls skip the
                // scan until DoReSetExpBox.
                for (int i = 1; i <= 10; i++)
                {
                    if (WL.InGamePlayer.ExpBoxSpace != null && WL.InGamePlayer.ExpBoxSpace[i] != null && WL.InGamePlayer.ExpBoxSpace[i].ID != 0 && WL.InGamePlayer.ExpBoxSpace[i].Quant > 0)
                    {
                        DoUseExpP(i);
                        m_bHasSendUseExpP = true;
                        return;
                    }
                }

                m_bIsExpBoxEmpty = true;
            }
        }

        /// <summary>
        /// 经验加倍道具MsgID = 132
        /// </summary>
        /// <param name="idxx">道具栏索引</param>
        void DoUseExpP(int idxx)
        {
            // Refuses with a message while fighting, then checks that the player and the slot
            // exist.
            if (WL.IsFighting)
            {
                UIHandle.AC_shortMsgForm.showMsg("战斗中不可使用", 2F);
                return;
            }

            if (WL.InGamePlayer != null && WL.InGamePlayer.ExpBoxSpace != null && WL.InGamePlayer.ExpBoxSpace[idxx] != null)
            {
                // Only slots 1 to 10, with a nonzero ID and quantity, go on to the request.
                if (idxx <= 0 || idxx > 10)
                {
                    return;
                }
                if (WL.InGamePlayer.ExpBoxSpace[idxx].ID == 0 || WL.InGamePlayer.ExpBoxSpace[idxx].Quant == 0)
                {
                    return;
                }

                // The request body is four ByteToChar fields: a leading 3, the slot index, a 1,
                // and ExpBoxIdx read through UIHandle.UI_StorageForm.
                WL.GameManager.FConnect.SedMessage((byte)E_Sendtype.fmTYPE_SoulLeaves, 
                    (byte)E_SPSend.SPBOX_REQUEST, 
                    CBaseConnect.ByteToChar(3) + 
                    CBaseConnect.ByteToChar((byte)idxx) + 
                    CBaseConnect.ByteToChar(1) + 
                    CBaseConnect.ByteToChar((byte)UIHandle.UI_StorageForm.ExpBoxIdx));
            }
        }

        #endregion


        /// <summary>
        /// Called from Appear. It clears both the box-empty and sent latches and syncs the
        /// effective flag from the checkbox, so each opening allows one new auto-use scan.
        /// </summary>
        public void DoReSetExpBox()
        {
            m_bIsExpBoxEmpty = false;
            m_bHasSendUseExpP = false;
            SetRealAutoUseExpValue();
        }
    }
}
