/*
 * Runs a two-grid bank window: the upper grid shows the player's carried items and the lower grid,
 * taken from the shared bank grid form, shows stored items. Clicks mark slots in selectVal or
 * BankVal, and the save and draw buttons pack the marked slot numbers one character each into
 * message 30 requests; a bag-to-bank drag is sent the same way after local stacking and space
 * checks. Clicking a lock overlay past the highest unlocked bank index opens a paid unlock prompt,
 * guarded by a shared pending flag. LinkAllObjs must run before SetFormScale, which uses
 * Form_Bank.
 */
namespace Game.Show.UI
{
    using Game.Connect;
    using DataMgrs = Game.Data.DataMgrs;
    using Game.Logic;
    using Game.Type;
    using Game.Utility;
    using System;
    using UnityEngine;

    public class CUI_BankForm : CUI_ItemGridForm
    {
        /// <summary>
        /// Starts in the small layout; SetFormScale, OnDragBegin and SelectItem all branch on it.
        /// </summary>
        public E_BigOrSmall BorS = E_BigOrSmall.small;
        private UIDragObject Compo_DragObj;
        private UIButton Btn_Btn_ReleaseLock;
        private UIButton Btn_Close1;
        private UIButton Btn_Close2;
        private UIButton Btn_ScalingUp;
        private UIButton Btn_ToBank;
        private UIButton Btn_ToBody;
        /// <summary>
        /// Set when a draw request is sent; DoDrawThing refuses to send while either this or
        /// SaveBtnAnimated is set.
        /// </summary>
        public bool DrawBtnAnimated;
        private GameObject Form_Bank;
        private bool m_bUseItemOpenFOrm;
        public bool SaveBtnAnimated;
        private Transform Tf_BankBg;
        /// <summary>
        /// Holds 0x33 entries so slots 1 to 50 can be indexed directly; entry 0 is never set. An
        /// entry is true when that bag slot is marked for saving.
        /// </summary>
        public bool[] selectVal = new bool[0x33];

        /// <summary>
        /// Wired to each bank lock overlay with that cell's index. Only cells past the highest
        /// unlocked index lead to the prompt: with a max valid index of 30, clicking 31 asks to
        /// unlock, clicking 12 does nothing. Index 0 and out-of-range values are ignored.
        /// </summary>
        private void AskReleaseLockGrid(int iNo)
        {
            if ((iNo > 0) && (iNo < this.BankGrid.ItemImage.Length))
            {
                int maxValidGridIdx = CBankThingManage.GetMaxValidGridIdx();
                if (iNo <= maxValidGridIdx)
                {
                    return;
                }
                this.CheckReleaseLock();
            }
        }

        public override void Appear()
        {
            // The clearing below runs only when the form object exists. It wipes kind-5 marks and
            // both selection arrays, so a reopened window starts with nothing queued.
            base.Appear();
            if (FShowObj)
            {
                for (int i = 1; i <= 50; i++)
                {
                    // Kind 5 is the mark SelectItem sets; other kinds on the same slot are left
                    // alone.
                    if (UIHandle.UI_ItemForm.ItemImage[i].SelectedKind == 5)
                    {
                        UIHandle.UI_ItemForm.ItemImage[i].SelectedKind = 0;
                    }
                    this.selectVal[i] = false;
                }
                for (int j = 1; j <= 50; j++)
                {
                    if (this.BankGrid.ItemImage[j].SelectedKind == 5)
                    {
                        this.BankGrid.ItemImage[j].SelectedKind = 0;
                    }
                    this.BankGrid.BankVal[j] = false;
                }
                this.SetFormScale();
            }
        }

        /// <summary>
        /// Three outcomes in order: a request is already pending, the unlock count has reached 9,
        /// or a confirm dialog shows the cost from CalcReleaseLockCost with DoReleaseLock on
        /// confirm and DoNothing on cancel.
        /// </summary>
        private void CheckReleaseLock()
        {
            if (CBankThingManage.mbCheckReleaseLockBankGrid)
            {
                UIHandle.AC_shortMsgForm.showMsg("请勿连续发送", 1f);
            }
            else if (CBankThingManage.mbyCurrentReleaseLockCount >= 9)
            {
                UIHandle.AC_shortMsgForm.showMsg("已经全部解锁完毕", 1f);
            }
            else
            {
                int iCost = CBankThingManage.CalcReleaseLockCost();
                UIHandle.WarningMsgForm.showMsg(new Action(this.DoReleaseLock), new Action(this.DoNothing), string.Format("消耗 {0:D} 绿钻\n扩充 5 道具寄存空间\n是否确定?", iCost));
            }
        }

        /// <summary>
        /// Reports whether the item heading bag slot bySIdx fits into empty bank cells starting at
        /// byDIdx. The id is read from the head cell, so any cell of a multi-cell item gives the
        /// same answer. An empty source or a target outside 1 to 50 fails at once.
        /// </summary>
        public bool CheckSpace3(byte byDIdx, byte bySIdx)
        {
            Cplayer inGamePlayer = WL.InGamePlayer;
            CTRE_ItemGrid itemGrid = UIHandle.UI_ItemForm.ItemGrid;
            ushort id = itemGrid.ItemInfoAry[itemGrid.ItemInfoAry[bySIdx].HeadIdx].Id;
            if ((id == 0) || (byDIdx <= 0) || (byDIdx > 50))
            {
                return false;
            }
            TPoint size = CTRE_ItemGrid.GetItemSize(id);
            // The rect's width and height fields are used as inclusive end column and end row, not
            // as sizes. The bounds test keeps columns within 1 to 5 and rows within 0 to 9.
            UnityEngine.Rect area = this.BankGrid.ItemGrid.GetItemGridArea(byDIdx, size);
            if ((area.x < 1f) || (area.width > 5f) || (area.y < 0f) || (area.height > 9f))
            {
                return false;
            }
            for (int col = (int) area.x; col <= (int) area.width; col++)
            {
                for (int row = (int) area.y; row <= (int) area.height; row++)
                {
                    // Five cells per row. For an area with columns 2 to 3 and rows 1 to 2 the
                    // cells checked are 7, 8, 12 and 13; any cell with a nonzero HeadIdx is
                    // occupied and fails the fit.
                    byte cellIdx = (byte) (col + (5 * row));
                    if (inGamePlayer.BankThing[cellIdx].HeadIdx != 0)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Gives every bank cell that has a lock picture a click trigger, adding the UIEventTrigger
        /// if missing, that calls AskReleaseLockGrid with the cell index. Each call appends another
        /// delegate, so it runs once, right after the bank grids are created.
        /// </summary>
        private void CreateAskReleaseLockGrid()
        {
            for (int i = 1; i < this.BankGrid.ItemImage.Length; i++)
            {
                if ((this.BankGrid.ItemImage[i] != null) && (this.BankGrid.ItemImage[i].mGrayLockPic != null))
                {
                    UIEventTrigger tLockTrigger = this.BankGrid.ItemImage[i].mGrayLockPic.GetComponent<UIEventTrigger>();
                    if (tLockTrigger == null)
                    {
                        tLockTrigger = this.BankGrid.ItemImage[i].mGrayLockPic.gameObject.AddComponent<UIEventTrigger>();
                    }
                    if (tLockTrigger != null)
                    {
                        EventDelegate cClickDelg = new EventDelegate(this, "AskReleaseLockGrid");
                        cClickDelg.parameters[0].value = i;
                        tLockTrigger.onClick.Add(cClickDelg);
                    }
                }
            }
        }

        public override void Disappear()
        {
            // Cleared before the shown check, so the open-by-item flag resets even when the form
            // is already hidden.
            this.mbUseItemOpenFOrm = false;
            if (!base.m_oShow)
            {
                return;
            }
            // Server-driven events may be asked for again once the bank closes outside combat.
            if (this.Visible && !WL.IsFighting)
            {
                WL.GameManager.EventManage.IsCanAskServerEvent = true;
            }
            if (this.BankGrid != null)
            {
                for (int i = 1; i <= 50; i++)
                {
                    if (this.BankGrid.ItemImage[i] != null)
                    {
                        // Selection highlights are turned off before base.Disappear runs; the
                        // selection marks and arrays are then reset after it.
                        this.BankGrid.ItemImage[i].DoSwitchSelectionShow(false);
                    }
                }
            }
            base.Disappear();
            for (int j = 1; j <= 50; j++)
            {
                if (UIHandle.UI_ItemForm.ItemImage[j].SelectedKind == 5)
                {
                    UIHandle.UI_ItemForm.ItemImage[j].SelectedKind = 0;
                }
                this.selectVal[j] = false;
            }
            if (this.BankGrid != null)
            {
                for (int k = 1; k <= 50; k++)
                {
                    if (this.BankGrid.ItemImage[k].SelectedKind == 5)
                    {
                        this.BankGrid.ItemImage[k].SelectedKind = 0;
                    }
                    this.BankGrid.BankVal[k] = false;
                }
            }
            // Closes any item info popup so it does not outlive the window.
            CMainForm.Instance.ShowPopItemInfo(false, null, E_PopInfoShowkind.None, true, true);
            for (int m = 1; m <= 50; m++)
            {
                // Kind 0x20 is the mark OnShowStateChange puts on the portable warehouse slot; it
                // is removed here on close.
                if (UIHandle.UI_ItemForm.ItemImage[m].SelectedKind == 0x20)
                {
                    UIHandle.UI_ItemForm.ItemImage[m].SelectedKind = 0;
                }
            }
        }

        /// <summary>
        /// Sends the marked bank slots to be moved to the body. With bank slots 3 and 7 marked, the
        /// payload is ByteToChar(3) followed by ByteToChar(7), sent as message 30 sub-code 1.
        /// </summary>
        private void DoDrawThing()
        {
            string strSlotList = string.Empty;
            // A request already in flight in either direction blocks a new one; this return also
            // skips the popup close at the end.
            if (this.DrawBtnAnimated || this.SaveBtnAnimated)
            {
                return;
            }
            for (int i = 1; i <= 50; i++)
            {
                if (this.BankGrid.BankVal[i])
                {
                    strSlotList = strSlotList + CBaseConnect.ByteToChar((byte) i);
                }
            }
            if (!string.IsNullOrEmpty(strSlotList))
            {
                this.DrawBtnAnimated = true;
                WL.GameManager.FConnect.SedMessage(30, 1, strSlotList);
            }
            else
            {
                UIHandle.AC_shortMsgForm.showMsg("请在下方选择想要提领的物品", 2f);
            }
            CMainForm.Instance.ShowPopItemInfo(false, null, E_PopInfoShowkind.None, true, true);
        }

        /// <summary>
        /// Cancel handler for the unlock confirm dialog.
        /// </summary>
        private void DoNothing()
        {
        }

        /// <summary>
        /// Runs on confirm, which can happen after another request started, so the pending flag is
        /// checked again. The cost is compared with SavePoint: too little opens the exchange link,
        /// otherwise the flag is set before sending sub-code 11 so repeat clicks hit the first
        /// branch of CheckReleaseLock.
        /// </summary>
        private void DoReleaseLock()
        {
            if (!CBankThingManage.mbCheckReleaseLockBankGrid)
            {
                int iCost = CBankThingManage.CalcReleaseLockCost();
                if (iCost > WL.GameManager.ShoppingManager.SavePoint)
                {
                    UIHandle.LinkToExchange.Appear();
                }
                else
                {
                    CBankThingManage.mbCheckReleaseLockBankGrid = true;
                    WL.GameManager.FConnect.SedMessage(30, 11, string.Empty);
                }
            }
        }

        /// <summary>
        /// Sends the bag slots marked in selectVal to the bank as message 30 sub-code 2, one
        /// character per slot as in DoDrawThing.
        /// </summary>
        private void DoSaveThing()
        {
            string strSlotList = string.Empty;
            int iSelectCount = 0;
            int iEmptyCount = 0;
            int maxValidGridIdx = 0;
            Cplayer inGamePlayer = WL.InGamePlayer;
            for (int i = 1; i <= 50; i++)
            {
                if (this.selectVal[i])
                {
                    strSlotList = strSlotList + CBaseConnect.ByteToChar((byte) i);
                    iSelectCount++;
                }
            }
            // Free space is counted only while fewer than 9 unlocks are done, over cells 1 to the
            // max valid index whose bank item ID is 0. With 2 empty cells and 3 marked slots, the
            // full-storage warning shows; the send below still runs, because this check does not
            // return.
            if (CBankThingManage.mbyCurrentReleaseLockCount < 9)
            {
                maxValidGridIdx = CBankThingManage.GetMaxValidGridIdx();
                for (int j = 1; j <= maxValidGridIdx; j++)
                {
                    if (((inGamePlayer != null) && (inGamePlayer.BankThing[j] != null)) && (inGamePlayer.BankThing[j].ID == 0))
                    {
                        iEmptyCount++;
                    }
                }
                if (iSelectCount > iEmptyCount)
                {
                    UIHandle.AC_shortMsgForm.showMsg("寄存空间已满，请扩充空间", 2f);
                }
            }
            if (!string.IsNullOrEmpty(strSlotList))
            {
                this.SaveBtnAnimated = true;
                WL.GameManager.FConnect.SedMessage(30, 2, strSlotList);
            }
            else
            {
                UIHandle.AC_shortMsgForm.showMsg("请在上方选择想要储存的物品", 2f);
            }
            CMainForm.Instance.ShowPopItemInfo(false, null, E_PopInfoShowkind.None, true, true);
        }

        /// <summary>
        /// Passed to DoCreateGrids as the init callback for the bag-side grid. It wires click, drag
        /// end and drag start on the grid object, each receiving that game object, and puts slot
        /// 1's toggle into the bank toggle group.
        /// </summary>
        private void FirstGridInitDelg()
        {
            UIEventTrigger tTrigger = base.go_ItemGrid.GetComponent<UIEventTrigger>();
            if (tTrigger != null)
            {
                EventDelegate cDelg = new EventDelegate(this, "SelectItem");
                cDelg.parameters[0] = new EventDelegate.Parameter(base.go_ItemGrid, "gameObject");
                tTrigger.onClick.Add(cDelg);
                cDelg = new EventDelegate(this, "onDragEnd");
                cDelg.parameters[0] = new EventDelegate.Parameter(base.go_ItemGrid, "gameObject");
                tTrigger.onDragEnd.Add(cDelg);
                cDelg = new EventDelegate(this, "OnDragBegin");
                cDelg.parameters[0] = new EventDelegate.Parameter(base.go_ItemGrid, "gameObject");
                tTrigger.onDragStart.Add(cDelg);
            }
            base.ItemImage[1].GroupedToggle.group = Game.Const.gFormConst.C_UIGrp_Bank;
        }

        public bool GetVisible()
        {
            return this.Visible;
        }

        /// <summary>
        /// Shows the lock overlay on every bank cell past the highest unlocked index: with a max of
        /// 25, cells 26 to 50 are locked and 1 to 25 are open. Missing images are skipped.
        /// </summary>
        public void FreshReleaseGrid()
        {
            if ((this.BankGrid != null) && (this.BankGrid.ItemImage != null))
            {
                int maxValidGridIdx = CBankThingManage.GetMaxValidGridIdx();
                bool bLocked = false;
                for (int i = 1; i <= 50; i++)
                {
                    if (this.BankGrid.ItemImage[i] != null)
                    {
                        bLocked = i > maxValidGridIdx;
                        this.BankGrid.ItemImage[i].SetGrayLockPicActive(bLocked);
                    }
                }
            }
        }

        private void LinkAllObjs()
        {
            if (FShowObj)
            {
                this.Form_Bank = FShowObj;
                // Reset to the origin here; SetFormScale at the end then moves it to the position
                // for the current size.
                this.Form_Bank.transform.localPosition = UnityEngine.Vector3.zero;
                this.Compo_DragObj = this.Form_Bank.GetComponent<UIDragObject>();
                this.Tf_BankBg = this.Form_Bank.transform.Find("Bg_Bank");
                if (this.Tf_BankBg != null)
                {
                    Transform trans = this.Tf_BankBg.Find("Btn_Close1");
                    if (trans != null)
                    {
                        this.Btn_Close1 = trans.GetComponent<UIButton>();
                        if (this.Btn_Close1 != null)
                        {
                            this.Btn_Close1.onClick.Add(new EventDelegate(this, "Disappear"));
                        }
                    }
                    trans = this.Tf_BankBg.Find("Btn_Close2");
                    if (trans != null)
                    {
                        this.Btn_Close2 = trans.GetComponent<UIButton>();
                        if (this.Btn_Close2 != null)
                        {
                            this.Btn_Close2.onClick.Add(new EventDelegate(this, "Disappear"));
                        }
                    }
                    trans = this.Tf_BankBg.Find("Btn_ToBank");
                    if (trans != null)
                    {
                        this.Btn_ToBank = trans.GetComponent<UIButton>();
                        if (this.Btn_ToBank != null)
                        {
                            this.Btn_ToBank.onClick.Add(new EventDelegate(this, "DoSaveThing"));
                        }
                    }
                    trans = this.Tf_BankBg.Find("Btn_ToBody");
                    if (trans != null)
                    {
                        this.Btn_ToBody = trans.GetComponent<UIButton>();
                        if (this.Btn_ToBody != null)
                        {
                            this.Btn_ToBody.onClick.Add(new EventDelegate(this, "DoDrawThing"));
                        }
                    }
                    // Looked up with a helper rather than Find; a missing button is skipped like
                    // the others.
                    this.Btn_Btn_ReleaseLock = g_Func.GetChildComponent<UIButton>(this.Tf_BankBg.gameObject, "Btn_ReleaseLock");
                    if (this.Btn_Btn_ReleaseLock != null)
                    {
                        this.Btn_Btn_ReleaseLock.onClick.Add(new EventDelegate(this, "CheckReleaseLock"));
                    }
                    trans = this.Tf_BankBg.Find("Btn_Scaling");
                    if (trans != null)
                    {
                        this.Btn_ScalingUp = trans.GetComponent<UIButton>();
                        if (this.Btn_ScalingUp != null)
                        {
                            this.Btn_ScalingUp.onClick.Add(new EventDelegate(this, "ChangeScale"));
                        }
                    }
                }
                // Both grids use 10 and 5 as their layout arguments: the upper one is the bag side
                // over body items, the lower one is the bank side over bank items.
                base.DoCreateGrids(this.Form_Bank, new ProcOfVoid(this.FirstGridInitDelg), E_FormType.BankAbove, E_Itemkind.Body, 0f, 0f, 10, 5, false, true, 1f, 1f);
                this.BankGrid.DoCreateGrids(this.Form_Bank, new ProcOfVoid(this.BankGrid.FirstGridInitDelg), E_FormType.BankDown, E_Itemkind.Bank, 0f, 0f, 10, 5, false, true, 1f, 1f);
                // Must follow the bank grid creation, because it reads the bank cells' lock
                // pictures.
                this.CreateAskReleaseLockGrid();
                this.SetFormScale();
            }
        }

        /// <summary>
        /// Matches the dragged icon's scale to the form's: 0.7 in the small layout, 1 in the big
        /// one.
        /// </summary>
        private void OnDragBegin(GameObject go)
        {
            CustomDragDropItem tDragItem = go.GetComponent<CustomDragDropItem>();
            if (tDragItem != null)
            {
                if (this.BorS == E_BigOrSmall.small)
                {
                    tDragItem.m_fScale = 0.7f;
                }
                else
                {
                    tDragItem.m_fScale = 1f;
                }
            }
            base.onDragStart(go);
        }

        protected override void onDragEnd(GameObject go_itemGridIdx, CustomDragDropItem TargetItem = null)
        {
            // The target item is always passed on as null; OnShowStateChange then refreshes both
            // grids after the drop.
            base.onDragEnd(go_itemGridIdx, null);
            this.OnShowStateChange();
        }

        public override void OnCreateDo()
        {
            this.LinkAllObjs();
        }

        /// <summary>
        /// When the bank was not opened through an item and no event is running, the form is forced
        /// hidden. Otherwise both grids are refilled, the form's visibility is applied, the
        /// portable warehouse slot gets mark 0x20 if it had no mark, and lock overlays are
        /// refreshed.
        /// </summary>
        public override void OnShowStateChange()
        {
            if (!this.mbUseItemOpenFOrm && !WL.GameManager.EventManage.DoingEvent)
            {
                if (this.Visible)
                {
                    this.Visible = false;
                }
            }
            else
            {
                UIHandle.UI_ItemForm.UpdateItemImage();
                // 銀行表單關閉即銷毀, 每次開啟的格子都是新的: 填入身上與銀行的物品
                this.UpdateItemImage();
                g_Func.SetGOActive(this.Form_Bank, this.Visible);
                byte byPortableWarehouseIdx = UIHandle.UI_ItemForm.mbyPortableWarehouseIdx;
                if ((byPortableWarehouseIdx > 0) && (UIHandle.UI_ItemForm.ItemImage[byPortableWarehouseIdx].SelectedKind == 0))
                {
                    UIHandle.UI_ItemForm.ItemImage[byPortableWarehouseIdx].SelectedKind = 0x20;
                }
                this.FreshReleaseGrid();
            }
        }

        /// <summary>
        /// The clicked grid object's name is parsed as the bag slot index. A non-numeric name only
        /// logs. Empty slots do nothing.
        /// </summary>
        private void SelectItem(GameObject go_itemGridIdx)
        {
            if (FShowObj)
            {
                Cplayer inGamePlayer = WL.InGamePlayer;
                string strGridName = go_itemGridIdx.name;
                int iSlotIdx = 0;
                if (!int.TryParse(strGridName, out iSlotIdx))
                {
                    WL.DebugLog.AddLog("無效索引值");
                }
                else
                {
                    if (UIHandle.UI_ItemForm.ItemImage[iSlotIdx].ID != 0)
                    {
                        // In the big layout, slots up to 0x19 and slots above it pass a different
                        // fourth argument to the popup; the small layout always uses BankSmall.
                        if (this.BorS == E_BigOrSmall.small)
                        {
                            CMainForm.Instance.ShowPopItemInfo(true, this.ItemImage[iSlotIdx], E_PopInfoShowkind.BankSmall, false, true);
                        }
                        else if (iSlotIdx <= 0x19)
                        {
                            CMainForm.Instance.ShowPopItemInfo(true, this.ItemImage[iSlotIdx], E_PopInfoShowkind.BankBig, true, true);
                        }
                        else
                        {
                            CMainForm.Instance.ShowPopItemInfo(true, this.ItemImage[iSlotIdx], E_PopInfoShowkind.BankBig, false, true);
                        }
                        // Checks run in order: restrict flag 0x20, an item in use, one specific
                        // item ID, then the client lock and idle checks. The first failure shows a
                        // message and leaves the mark unchanged.
                        if ((DataMgrs.ItemData.GetOneItem(UIHandle.UI_ItemForm.ItemImage[iSlotIdx].ID).Restrict & 0x20) == 0x20)
                        {
                            UIHandle.AC_shortMsgForm.showMsg("此物品不得存放", 2f);
                        }
                        else if (inGamePlayer.Thing[iSlotIdx].isUsed != 0)
                        {
                            UIHandle.AC_shortMsgForm.showMsg("请先将东西收起来，才可以存入！", 2f);
                        }
                        else if (inGamePlayer.Thing[iSlotIdx].ID == 39111)
                        {
                            UIHandle.AC_shortMsgForm.showMsg("此物品不得存放", 2f);
                        }
                        else if (WL.GameManager.ThingManage.IsClientLockCheck(iSlotIdx, true, 5) == 0)
                        {
                            if (!WL.GameManager.ThingManage.ThingIsIdle(iSlotIdx))
                            {
                                UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 2f);
                            }
                            else if (UIHandle.UI_ItemForm.ItemImage[iSlotIdx].SelectedKind == 0)
                            {
                                UIHandle.UI_ItemForm.ItemImage[iSlotIdx].SelectedKind = 5;
                                this.selectVal[iSlotIdx] = true;
                            }
                            else if (UIHandle.UI_ItemForm.ItemImage[iSlotIdx].SelectedKind == 5)
                            {
                                UIHandle.UI_ItemForm.ItemImage[iSlotIdx].SelectedKind = 0;
                                this.selectVal[iSlotIdx] = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends a bag-to-bank drag as sub-code 4 with the destination byte first, then the source.
        /// The source must be 1 to 50 and hold an item, and CheckCanPut must accept the target.
        /// </summary>
        public void SendBagDropToBank(byte bySIdx, byte byDIdx)
        {
            Cplayer inGamePlayer = WL.InGamePlayer;
            byte byRoomLeft = 0;
            CTRE_ItemGrid itemGrid = UIHandle.UI_ItemForm.ItemGrid;
            if (((bySIdx >= 1) && (bySIdx <= 50)) && (CBankThingManage.CheckCanPut(byDIdx) && ((itemGrid.ItemInfoAry[bySIdx].HeadIdx != 0) && (itemGrid.ItemInfoAry[itemGrid.ItemInfoAry[bySIdx].HeadIdx].Id != 0))))
            {
                // When the target cell's image is missing, all checks below are skipped and the
                // request is sent.
                if (this.BankGrid.ItemImage[inGamePlayer.BankThing[byDIdx].HeadIdx] != null)
                {
                    // A different item already in the cell aborts; the same item aborts when it
                    // cannot stack.
                    if ((this.BankGrid.ItemImage[inGamePlayer.BankThing[byDIdx].HeadIdx].ID > 0) && (this.BankGrid.ItemImage[inGamePlayer.BankThing[byDIdx].HeadIdx].ID != itemGrid.ItemInfoAry[itemGrid.ItemInfoAry[bySIdx].HeadIdx].Id))
                    {
                        return;
                    }
                    if ((this.BankGrid.ItemImage[inGamePlayer.BankThing[byDIdx].HeadIdx].ID == itemGrid.ItemInfoAry[itemGrid.ItemInfoAry[bySIdx].HeadIdx].Id) && !DataMgrs.ItemData.GetCanOverlap(itemGrid.ItemInfoAry[itemGrid.ItemInfoAry[bySIdx].HeadIdx].Id))
                    {
                        return;
                    }
                    if ((this.BankGrid.ItemImage[inGamePlayer.BankThing[byDIdx].HeadIdx].ID == itemGrid.ItemInfoAry[itemGrid.ItemInfoAry[bySIdx].HeadIdx].Id) && DataMgrs.ItemData.GetCanOverlap(itemGrid.ItemInfoAry[itemGrid.ItemInfoAry[bySIdx].HeadIdx].Id))
                    {
                        // A stack holds up to 50: with 47 stored, 3 is left; at exactly 50 the
                        // drop is refused.
                        byRoomLeft = (byte) (50 - this.BankGrid.ItemImage[inGamePlayer.BankThing[byDIdx].HeadIdx].number);
                        if (byRoomLeft == 0)
                        {
                            return;
                        }
                    }
                    else if (!this.CheckSpace3(byDIdx, bySIdx))
                    {
                        return;
                    }
                }
                WL.GameManager.FConnect.SedMessage(30, 4, CBaseConnect.ByteToChar(byDIdx) + CBaseConnect.ByteToChar(bySIdx));
            }
        }

        private void Start()
        {
            // The form is destroyed on close, which is why LinkAllObjs rebuilds the grids on each
            // creation.
            base.m_bCloseDestroyed = true;
        }

        private void ChangeScale()
        {
            if (this.BorS == E_BigOrSmall.small)
            {
                this.BorS = E_BigOrSmall.big;
            }
            else
            {
                this.BorS = E_BigOrSmall.small;
            }
            this.SetFormScale();
        }

        /// <summary>
        /// Small layout: 0.7 scale at x 130 with dragging disabled. Big layout: full scale at y -90
        /// with vertical-only spring dragging. The button sprite names the change a click would
        /// make.
        /// </summary>
        private void SetFormScale()
        {
            if (this.BorS == E_BigOrSmall.small)
            {
                this.Form_Bank.transform.localScale = new UnityEngine.Vector3(0.7f, 0.7f, 1f);
                this.Form_Bank.transform.localPosition = new UnityEngine.Vector3(130f, 0f, this.Form_Bank.transform.localPosition.z);
                if (this.Compo_DragObj != null)
                {
                    this.Compo_DragObj.dragEffect = UIDragObject.DragEffect.None;
                    this.Compo_DragObj.dragMovement = new UnityEngine.Vector3(0f, 0f, 0f);
                }
                if (this.Btn_ScalingUp != null)
                {
                    this.Btn_ScalingUp.normalSprite = "Btn_ScalingUp";
                }
            }
            else
            {
                this.Form_Bank.transform.localScale = UnityEngine.Vector3.one;
                this.Form_Bank.transform.localPosition = new UnityEngine.Vector3(0f, -90f, this.Form_Bank.transform.localPosition.z);
                if (this.Compo_DragObj != null)
                {
                    this.Compo_DragObj.dragEffect = UIDragObject.DragEffect.MomentumAndSpring;
                    this.Compo_DragObj.dragMovement = new UnityEngine.Vector3(0f, 1f, 0f);
                }
                if (this.Btn_ScalingUp != null)
                {
                    this.Btn_ScalingUp.normalSprite = "Btn_ScalingDown";
                }
            }
        }

        public override void UpdateItemImage()
        {
            base.UpdateItemImage();
            // The bank grid is refreshed only while this form is shown.
            if (base.m_oShow)
            {
                this.BankGrid.UpdateItemImage();
            }
        }

        public override float C_GridStartX
        {
            get
            {
                return -353.7f;
            }
        }

        public override float C_GridStartY
        {
            get
            {
                return 273.5f;
            }
        }

        /// <summary>
        /// Read through UIHandle each time, so it always reflects the current bank grid form.
        /// </summary>
        public CUI_BankGridForm BankGrid
        {
            get
            {
                return UIHandle.UI_BankGridForm;
            }
        }

        /// <summary>
        /// The bag-side grid reads the player's carried items; it is null before a player exists.
        /// </summary>
        protected override Game.Type.Thing.CBaseThing[] FRefThingAry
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

        public bool mbUseItemOpenFOrm
        {
            get
            {
                return this.m_bUseItemOpenFOrm;
            }
            set
            {
                this.m_bUseItemOpenFOrm = value;
            }
        }

        public override string MyObjName
        {
            get
            {
                return "Form_Bank";
            }
        }
    }
}
