/*
 * Runs the equipment enchanting window. It finds its labels, buttons and two item slots under the
 * "background" child, builds an inventory grid from the player's things, and loads the grid cells
 * from the player's slots. Clicking a cell runs SetUseItemInfo, which checks that the item can be
 * enchanted, stores its slot in m_iUseNo and fills the target slot and labels. The use buttons may
 * ask for confirmation first, then send a request and set bIsSend. RevEnhanceResult clears bIsSend
 * and redraws, so a new request is blocked until it runs.
 */
using System;

namespace Game.Logic
{
    /// <summary>
    /// 附魔
    /// </summary>
    public class CUI_EquipStrong : CUI_ItemGridForm
    {
        #region 成員
        /// <summary>
        /// Root of the form's controls; also the parent passed to DoCreateGrids for the inventory
        /// grid.
        /// </summary>
        UnityEngine.GameObject m_BG;
        UIButton m_Btn_Close;
        UISprite m_Bar_EnhanceLv;
        UILabel m_Label_EnhanceLv;
        UILabel m_Label_StrongLv;
        UILabel m_Label_Increase;
        UIButton m_Btn_Use;
        UIButton m_Btn_UseAll;
        UnityEngine.GameObject m_ItemParent;
        UnityEngine.GameObject m_TargetSlot;
        /// <summary>
        /// Shows the selected equipment. SetUseItemInfo only selects an item when this is not null.
        /// </summary>
        CTCY_EquipImage m_TargetItem;
        UnityEngine.GameObject m_EnhanceSlot;
        /// <summary>
        /// Shows the enchant scroll whose ID is EnhanceID, with the total count the player holds of
        /// it.
        /// </summary>
        CTCY_EquipImage m_EnhanceItem;
        UISpriteAnimation m_Ani_EnhanceLight;
        /// <summary>
        /// Inventory slot of the selected equipment. 0 means nothing is selected, and both use
        /// handlers return at once on 0.
        /// </summary>
        int m_iUseNo;
        /// <summary>
        /// Item ID of the scroll shown in the scroll slot. SetUseItemInfo compares it with 34481
        /// and 34485 to limit which FitType can be chosen.
        /// </summary>
        ushort m_iEnhanceID;
        /// <summary>
        /// Set after a request is sent and cleared by RevEnhanceResult or OnCreateDo, so repeated
        /// clicks cannot send a second request before the reply.
        /// </summary>
        bool bIsSend;
        #endregion
        #region 方法
        public CUI_EquipStrong()
        {
        }
        /// <summary>
        /// Setting the ID redraws the scroll slot at once, so the count and picture follow the new
        /// ID.
        /// </summary>
        public ushort EnhanceID { get { return m_iEnhanceID; } set { m_iEnhanceID = value; RefreshEnhanceItem(); } }
        /// <summary>
        /// Gives the base grid the player's thing array, or null when no player is in game.
        /// </summary>
        protected override Game.Type.Thing.CBaseThing[] FRefThingAry { get { if (WL.InGamePlayer != null) return WL.InGamePlayer.Thing; else return null; } }
        /// <summary>
        /// 格子開始位置X
        /// </summary>
        public override float C_GridStartX { get { return -262f; } }
        /// <summary>
        /// 格子開始位置Y
        /// </summary>
        public override float C_GridStartY { get { return 275f; } }
        public override string MyObjName { get { return "EquipStrong"; } }
        #endregion
        #region MonoBehaviour
        /// <summary>
        /// Each control is looked up by child name. A control that is not found stays null, and
        /// later code checks most of them before use.
        /// </summary>
        public override void OnCreateDo()
        {
            if (m_oShow == null) return;
            var t = m_oShow.transform.FindChild("background");
            if (t != null)
            {
                var go = t.gameObject;
                m_BG = go;
                t = go.transform.FindChild("Btn_Close");//文字右邊的叉叉
                if (t != null)
                {
                    m_Btn_Close = t.gameObject.GetComponent<UIButton>();
                    if (m_Btn_Close != null) EventDelegate.Add(m_Btn_Close.onClick, this.Disappear);
                }
                t = go.transform.FindChild("BAR_MARK");//綠色長條圖
                if (t != null)
                {
                    m_Bar_EnhanceLv = t.gameObject.GetComponent<UISprite>();
                    if (m_Bar_EnhanceLv != null)
                    {
                        // The bar's fill is its x scale: 0 here means empty, and RefrshItemInfo
                        // later sets it to the progress ratio.
                        m_Bar_EnhanceLv.transform.localScale = new UnityEngine.Vector3(0f, 1f, 1f);
                    }
                }
                t = go.transform.FindChild("Label_BAR");//綠色長條圖上的數字(附魔當前階段)
                if (t != null)
                {
                    m_Label_EnhanceLv = t.gameObject.GetComponent<UILabel>();
                    if (m_Label_EnhanceLv != null)
                    {
                        m_Label_EnhanceLv.text = string.Empty;
                    }
                }
                t = go.transform.FindChild("Label_StrongLV");//顯示"XXXX附魔強化"(xxxx是裝備名稱)
                if (t != null)
                {
                    m_Label_StrongLv = t.gameObject.GetComponent<UILabel>();
                    if (m_Label_StrongLv != null)
                    {
                        m_Label_StrongLv.text = string.Empty;
                    }
                }
                t = go.transform.FindChild("Label_Increased");//裝備增幅
                if (t != null)
                {
                    m_Label_Increase = t.gameObject.GetComponent<UILabel>();
                    if (m_Label_Increase != null)
                    {
                        m_Label_Increase.text = string.Empty;
                    }
                }
                t = go.transform.FindChild("Btn_USE");//使用單張
                if (t != null)
                {
                    m_Btn_Use = t.gameObject.GetComponent<UIButton>();
                    if (m_Btn_Use != null) EventDelegate.Add(m_Btn_Use.onClick, CheckClickUse);
                }
                t = go.transform.FindChild("Btn_USEAll");//使用全部
                if (t != null)
                {
                    m_Btn_UseAll = t.gameObject.GetComponent<UIButton>();
                    if (m_Btn_UseAll != null) EventDelegate.Add(m_Btn_UseAll.onClick, CheckClickUseAll);
                }
                t = go.transform.FindChild("Item_Equip");
                if (t != null)
                {
                    m_TargetSlot = t.gameObject;
                    // Builds the image in the target slot before searching for its "Light" child,
                    // which sits under the same slot.
                    CTCY_EquipImage.HandleCreate(ref m_TargetItem, Game.Type.E_FormType.EquipStrong, m_TargetSlot, 1, Game.Type.E_Itemkind.EnhaceItem, false, false);
                    t = m_TargetSlot.transform.FindChild("Light");
                    if (t != null)
                    {
                        m_Ani_EnhanceLight = t.gameObject.GetComponent<UISpriteAnimation>();
                        if (m_Ani_EnhanceLight != null)
                        {
                            // Not looping, so the animation stops by itself and Update can hide it
                            // once isPlaying turns false.
                            m_Ani_EnhanceLight.loop = false;
                            Game.Utility.g_Func.SetGOActive(m_Ani_EnhanceLight, false);
                        }
                    }
                }
                t = go.transform.FindChild("Item_EquipStrong");
                if (t != null)
                {
                    m_EnhanceSlot = t.gameObject;
                    CTCY_EquipImage.HandleCreate(ref m_EnhanceItem, Game.Type.E_FormType.EquipStrong, m_EnhanceSlot, 1, Game.Type.E_Itemkind.EnhaceItem, false, false);
                }
            }
            //這裡是在右邊顯示出道具欄的
            DoCreateGrids(m_BG, FirstGridInitDelg, Game.Type.E_FormType.Equip, Game.Type.E_Itemkind.Body, 0f, 0f, 10, 5, false, false);
            // The grid is filled before the scroll slot is refreshed. The send flag starts clear
            // so the first request is allowed.
            SetGridContents();
            RefreshEnhanceItem();
            bIsSend = false;
        }
        /// <summary>
        /// 狀態改變時的回應
        /// </summary>
        public override void OnShowStateChange()
        {
            if (!Visible)
            {
                // When the form hides, the selection mark on the shared item form slot is cleared
                // and the selection is dropped, so reopening starts with nothing chosen.
                Game.Logic.UIHandle.UI_ItemForm.ItemImage[m_iUseNo].SelectedKind = 0;
                m_iUseNo = 0;
                Game.Logic.UIHandle.MainForm.PopInfoClose();
            }
        }
        /// <summary>
        /// 開始
        /// </summary>
        private void Start()
        {
            m_bCloseDestroyed = true;
        }
        /// <summary>
        /// 每次更新
        /// </summary>
        private void Update()
        {
            // Hides the light object the frame after its one-shot animation ends. ShowEnhanceLight
            // starts it again from the first frame.
            if (m_Ani_EnhanceLight != null)
            {
                if (m_Ani_EnhanceLight.gameObject.activeSelf && m_Ani_EnhanceLight.isPlaying == false)
                {
                    Game.Utility.g_Func.SetGOActive(m_Ani_EnhanceLight, false);
                }
            }
        }
        /// <summary>
        /// 判斷是否為重要物件
        /// </summary>
        private void CheckClickUse()
        {
            // When this check returns true for the selected slot, the player must confirm a
            // warning that the item becomes non-transferable. OnClickUse runs only from the OK
            // action; otherwise it runs directly.
            if (WL.GameManager.ThingManage.CheckCanTradeThingToFirstUpSet(m_iUseNo))
            {
                Game.Logic.UIHandle.MainForm.PopInfoClose();
                Action actionOK = new Action(() => { OnClickUse(); });
                Logic.UIHandle.WarningMsgForm.showMsg(
                    actionOK,
                    Utility.g_Func.DoNothing(),
                    "[FFFFFF]执行后该物品将变成[FFF000]不能转移[FFFFFF]，是否确定使用？");
            }
            else
                OnClickUse();
        }
        /// <summary>
        /// 判斷是否為重要物件全部
        /// </summary>
        private void CheckClickUseAll()
        {
            // Same confirmation path as CheckClickUse, ending in OnClickUseAll.
            if (WL.GameManager.ThingManage.CheckCanTradeThingToFirstUpSet(m_iUseNo))
            {
                Game.Logic.UIHandle.MainForm.PopInfoClose();
                Action actionOK = new Action(() => { OnClickUseAll(); });
                Logic.UIHandle.WarningMsgForm.showMsg(
                    actionOK,
                    Utility.g_Func.DoNothing(),
                    "[FFFFFF]执行后该物品将变成[FFF000]不能转移[FFFFFF]，是否确定使用？");
            }
            else
                OnClickUseAll();
        }
        /// <summary>
        /// 使用單張
        /// </summary>
        private void OnClickUse()
        {
            // Blocks a second request while one is pending, and does nothing when no equipment is
            // selected.
            if (bIsSend) return;
            if (m_iUseNo == 0) return;

            Game.Type.Thing.CThing thing = WL.InGamePlayer.Thing[m_iUseNo];
            if (thing == null) { Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此物品不可附魔", 1f); return; }
            // 1275 is the cap on the raw EnhanceLv value; the same limit is checked when an item
            // is selected.
            if (thing.EnhanceLv >= 1275) { Game.Logic.UIHandle.AC_shortMsgForm.showMsg("已达附魔强化上限", 1f); return; }

            ItemImage[m_iUseNo].DoSwitchSelectionShow(true);
            int tmpNO = 0;
            Data.COneItemData OneItemData = Data.DataMgrs.ItemData.GetOneItem(WL.InGamePlayer.Thing[m_iUseNo].ID);
            // The scroll is chosen from the equipment's FitType, not from EnhanceID. FindIDX gives
            // the slot of a matching scroll, and 0 here means none was found.
            if (OneItemData.FitType == 4)
            {
                tmpNO = WL.GameManager.ThingManage.FindIDX(34481, false);
            }
            else if (OneItemData.FitType == 5)
            {
                tmpNO = WL.GameManager.ThingManage.FindIDX(34485, false);
            }
            if (tmpNO == 0) { Game.Logic.UIHandle.AC_shortMsgForm.showMsg("附魔卷不足", 1f); return; }

            // The payload is two characters: mode 1 for a single use, then the equipment slot
            // number cast to a byte.
            WL.GameManager.FConnect.SedMessage((byte)23, (byte)137, Connect.CBaseConnect.ByteToChar(1) + Connect.CBaseConnect.ByteToChar((byte)m_iUseNo));
            // Stays set until RevEnhanceResult, so every use button ignores clicks until the
            // result arrives.
            bIsSend = true;
        }
        /// <summary>
        /// 使用全部
        /// </summary>
        private void OnClickUseAll()
        {
            if (bIsSend) return;
            if (m_iUseNo == 0) return;

            Game.Type.Thing.CThing thing = WL.InGamePlayer.Thing[m_iUseNo];
            if (thing == null) { Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此物品不可附魔", 1f); return; }
            if (thing.EnhanceLv >= 1275) { Game.Logic.UIHandle.AC_shortMsgForm.showMsg("已达附魔强化上限", 1f); return; }

            int tmpNO = 0;
            Data.COneItemData OneItemData = Data.DataMgrs.ItemData.GetOneItem(WL.InGamePlayer.Thing[m_iUseNo].ID);
            if (OneItemData.FitType == 4)
            {
                tmpNO = WL.GameManager.ThingManage.FindIDX(34481, false);
            }
            else if (OneItemData.FitType == 5)
            {
                tmpNO = WL.GameManager.ThingManage.FindIDX(34485, false);
            }
            if (tmpNO == 0) { Game.Logic.UIHandle.AC_shortMsgForm.showMsg("附魔卷不足", 1f); return; }


            // Same request as OnClickUse but with mode 2, the use-all variant. Unlike OnClickUse,
            // it does not highlight the grid cell.
            WL.GameManager.FConnect.SedMessage((byte)23, (byte)137, Connect.CBaseConnect.ByteToChar(2) + Connect.CBaseConnect.ByteToChar((byte)m_iUseNo));
            bIsSend = true;
        }
        //綁定格子事件
        private void FirstGridInitDelg()
        {
            // Handlers are bound by method name strings, so renaming SetUseItemInfo, onDragEnd or
            // onDragStart silently breaks these bindings. Each receives the grid cell's
            // gameObject.
            UIEventTrigger cET = go_ItemGrid.GetComponent<UIEventTrigger>();
            if (cET != null)
            {
                EventDelegate ED = new EventDelegate(this, "SetUseItemInfo");
                ED.parameters[0] = new EventDelegate.Parameter(go_ItemGrid, "gameObject");
                cET.onClick.Add(ED);
                ED = new EventDelegate(this, "onDragEnd");
                ED.parameters[0] = new EventDelegate.Parameter(go_ItemGrid, "gameObject");
                cET.onDragEnd.Add(ED);
                ED = new EventDelegate(this, "onDragStart");
                ED.parameters[0] = new EventDelegate.Parameter(go_ItemGrid, "gameObject");
                cET.onDragStart.Add(ED);
                // Puts cell 1's toggle in the equipment group and replaces its change handlers
                // with OffCallClosePopInfo.
                ItemImage[1].GroupedToggle.group = Game.Const.gFormConst.C_UIGrp_Equip;
                ItemImage[1].GroupedToggle.onChange.Clear();
                ItemImage[1].AddToggleChangeFunc(this, "OffCallClosePopInfo", true);
            }
        }
        /// <summary>
        /// 點選物品後顯示的訊息
        /// </summary>
        /// <param name="go_itemGridIdx">物品格子</param>
        private void SetUseItemInfo(UnityEngine.GameObject go_itemGridIdx)
        {
            if (!m_oShow) return;
            // Ignores taps made with more than one finger down.
            if (UICamera.activeTouches.Count > 1) return;
            string tmpStr = go_itemGridIdx.name;
            int tmpI;
            // Grid cells are named with their slot index; a name that is not a number is logged in
            // debug builds and ignored.
            bool bRet = int.TryParse(tmpStr, out tmpI);
            if (!bRet)
            {
                if (WL.IsDebug) WL.DebugLog.AddLog("無效索引值");
                return;
            }
            // The info popup and highlight are shown before the checks below, so a rejected item
            // still shows its info.
            CMainForm.Instance.ShowPopItemInfo(true, ItemImage[tmpI], Game.Type.E_PopInfoShowkind.EquipStrong, tmpI > 25, true);
            ItemImage[tmpI].DoSwitchSelectionShow(true);
            if (m_TargetItem != null)
            {
                if (WL.InGamePlayer.Thing[tmpI].ID == 0)
                {
                    return;
                }
                // Only a single, unstacked item (Quant exactly 1) can be selected.
                if (WL.InGamePlayer.Thing[tmpI].Quant != 1)
                {
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此物品不可附魔", 1f);
                    return;
                }
                Data.COneItemData OneItemData = Data.DataMgrs.ItemData.GetOneItem(WL.InGamePlayer.Thing[tmpI].ID);
                if (OneItemData.ID == 0)
                {
                    return;
                }
                if (OneItemData.ID == 18071 || OneItemData.ID == 18089)
                {
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg(OneItemData.Name.ToString() + "此物品不可附魔", 3f);
                    return;
                }

                if (Data.DataMgrs.ItemData.IsShopWeapon(OneItemData.ID) && OneItemData.FitType == 3)
                {
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此物品不可附魔", 1f);
                    return;
                }
                // Only FitType 4 and 5 pass. The next two checks also match the type to the loaded
                // scroll: 34481 needs 4 and 34485 needs 5.
                if (OneItemData.FitType != 4 && OneItemData.FitType != 5)
                {
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此物品不可附魔", 1f);
                    return;
                }
                if (EnhanceID == 34481 && OneItemData.FitType != 4)
                {
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg("只能用在手部装备", 1f);
                    return;
                }
                if (EnhanceID == 34485 && OneItemData.FitType != 5)
                {
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg("只能用在脚部装备", 1f);
                    return;
                }
                // Rejected only when both attribute entries are 0 or 250. One other attribute is
                // enough to continue.
                if (OneItemData.Attribute[0] == 0 || OneItemData.Attribute[0] == 250)
                {
                    if (OneItemData.Attribute[1] == 0 || OneItemData.Attribute[1] == 250)
                    {
                        Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此物品不可附魔", 1f);
                        return;
                    }
                }

                if (WL.InGamePlayer.Thing[tmpI].EnhanceLv >= 1275)
                {
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg("已达附魔强化上限", 1f);
                }
                if (Data.DataMgrs.ItemData.IsTimeItem(OneItemData.ID) != 0)
                {
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此物品不可附魔", 1f);
                    return;
                }
                // A nonzero lock result ends the selection without a message here.
                if (WL.GameManager.ThingManage.IsClientLockCheck(tmpI, true, 0) != 0)
                {
                    return;
                }
                if (!WL.GameManager.ThingManage.ThingIsIdle(tmpI))
                {
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 1f);
                    return;
                }
                // Clears the previous selection's marks before the new slot is taken. A lock kind
                // of 4 on that slot is reset to 0.
                if (m_iUseNo != 0)
                {
                    if (Game.Logic.UIHandle.UI_ItemForm.ItemImage[m_iUseNo].isLockKind == 4) Game.Logic.UIHandle.UI_ItemForm.ItemImage[m_iUseNo].isLockKind = 0;
                    Game.Logic.UIHandle.UI_ItemForm.ItemImage[m_iUseNo].SelectedKind = 0;
                    ItemImage[m_iUseNo].DoSwitchSelectionShow(false);
                }
                // Marks the new slot with selected kind 8 on the shared item form.
                Game.Logic.UIHandle.UI_ItemForm.ItemImage[tmpI].SelectedKind = 8;
                m_TargetItem.SetReferenceThing(WL.InGamePlayer.Thing[tmpI]);
                m_TargetItem.DoCorrectShowItemPic();
                // Stored before RefrshItemInfo, which reads the selected slot from m_iUseNo.
                m_iUseNo = tmpI;
                RefrshItemInfo();
                RefreshEnhanceItem();
            }
        }
        public override void UpdateItemImage()
        {
            Cplayer cP = WL.InGamePlayer;
            if (!cP) return;
            // The grid is created once with 50 cells and reset to 50 on later calls. Slots 1 to 50
            // are copied and empty slots (ID 0) are skipped.
            if (!ItemGrid) ItemGrid = CTRE_ItemGrid.Create(50, 50);
            else ItemGrid.DoReset(50);
            byte tmpNo;
            for (int i = 1; i <= 50; ++i)
            {
                if (cP.Thing[i] != null && cP.Thing[i].ID != 0)
                {
                    tmpNo = (byte)i;
                    // tmpNo is passed by reference so AddItemInto can change it. It is reset to i
                    // on each pass.
                    ItemGrid.AddItemInto(cP.Thing[i].ID, cP.Thing[i].Quant, ref tmpNo);
                }
            }

            base.UpdateItemImage();
        }
        /// <summary>
        /// 拖放結束
        /// </summary>
        /// <param name="go"></param>
        protected override void onDragEnd(UnityEngine.GameObject go, CustomDragDropItem TargetItem = null)
        {
            base.onDragEnd(go, TargetItem);
            // After the base drag handling, the grid contents are reloaded so the cells match the
            // player's slots.
            SetItemFormContents();
        }
        /// <summary>
        /// 設定物品上方的副標題
        /// </summary>
        public void SetItemFormContents()
        {
            Cplayer cP = WL.InGamePlayer;
            if (!cP) return;

            // Skips the reload when there is no player or the form object does not exist.
            if (!m_oShow) return;
            SetGridContents();
        }
        private void OffCallClosePopInfo(UIToggle cTog)
        {
            // Only when a toggle turns off does the main form close a popup that belongs to that
            // toggle.
            if (!cTog.value)
            {
                if (Game.Logic.UIHandle.MainForm != null) Game.Logic.UIHandle.MainForm.ClosePopInfoIfToggle(cTog);
            }
        }
        #endregion
        #region COMMON
        public void ShowEnhanceLight()
        {
            if (m_Ani_EnhanceLight == null) return;
            // Rewinds before activating so each successful enchant replays the full animation.
            m_Ani_EnhanceLight.ResetToBeginning();
            Game.Utility.g_Func.SetGOActive(m_Ani_EnhanceLight, true);
        }
        private void RefreshEnhanceItem()
        {
            if (m_oShow == null) return;
            if (m_EnhanceItem == null) return;
            // A result of 0 means the player holds no scroll with EnhanceID; the slot then shows
            // quantity 0 and keeps its old picture.
            int EquipStrongIdx = WL.GameManager.ThingManage.FindIDX(m_iEnhanceID, false);
            if (EquipStrongIdx == 0)
            {
                m_EnhanceItem.SetQuant(0);
                return;
            }
            m_EnhanceItem.SetReferenceThing(WL.InGamePlayer.Thing[EquipStrongIdx]);
            m_EnhanceItem.DoCorrectShowItemPic();
            // The quantity is the sum over all stacks of that scroll ID, not just the first stack
            // found.
            m_EnhanceItem.SetQuant(WL.GameManager.ThingManage.GetAllQuant((ushort)m_EnhanceItem.ID, false, false));
        }
        public void RevEnhanceResult()
        {
            // Clears the pending flag first so another request can be sent, then redraws the
            // equipment labels, the scroll count and closes the popup.
            bIsSend = false;
            RefrshItemInfo();
            RefreshEnhanceItem();
            Game.Logic.UIHandle.MainForm.PopInfoClose();
        }
        public void RefrshItemInfo()
        {
            // Reads the selected slot; with no selection, m_iUseNo is 0 and slot 0 is read.
            Game.Type.Thing.CThing Item = WL.InGamePlayer.Thing[m_iUseNo];
            if (Item == null) return;
            Data.COneItemData tmpItemData = Data.DataMgrs.ItemData.GetOneItem(Item.ID);

            string tmpStr = string.Empty;
            // The raw value is split into an enchant level and the progress inside that level,
            // both computed by the game rule helpers.
            int EnhanceLv = Utility.gGameRuleFunc.GetEnhanceLevel(Item.EnhanceLv);
            int LevelEnhanceLv = Utility.gGameRuleFunc.GetCurrentLevelEnhahceLv(Item.EnhanceLv);

            if (m_Label_EnhanceLv != null)
            {
                // Below level 50 the label shows progress over the level plus one. For example,
                // level 4 with progress 3 shows "3/5" and scales the bar to 3/5 = 0.6. From level
                // 50 on it shows "50/50" with a full bar.
                if (EnhanceLv < 50)
                {
                    m_Label_EnhanceLv.text = LevelEnhanceLv + "/" + (EnhanceLv + 1);
                }
                else
                {
                    m_Label_EnhanceLv.text = 50 + "/" + 50;
                }
            }
            if (m_Bar_EnhanceLv != null)
            {
                if (EnhanceLv < 50)
                {
                    m_Bar_EnhanceLv.transform.localScale = new UnityEngine.Vector3((float)LevelEnhanceLv / (EnhanceLv + 1), 1f, 1f);
                }
                else
                {
                    m_Bar_EnhanceLv.transform.localScale = UnityEngine.Vector3.one;
                }
            }
            byte tmpI = 0;
            m_Label_Increase.text = string.Empty;
            string AttStr1 = string.Empty;
            string AttStr2 = string.Empty;
            // Only attribute entries whose value is above 100 are shown. tmpI counts how many of
            // the two matched a known stat name.
            for (int i = 0; i <= 1; ++i)
            {
                if (tmpItemData.Value[i] > 100)
                {
                    switch (tmpItemData.Attribute[i])
                    {
                        case 25: tmpStr = "Hp"; tmpI++; break;
                        case 26: tmpStr = "Sp"; tmpI++; break;
                        case 207: tmpStr = "MaxHp"; tmpI++; break;
                        case 208: tmpStr = "MaxSp"; tmpI++; break;
                        case 210: tmpStr = "ATK"; tmpI++; break;
                        case 211: tmpStr = "DEF"; tmpI++; break;
                        case 215: tmpStr = "MATK"; tmpI++; break;
                        case 216: tmpStr = "MDEF"; tmpI++; break;
                        case 214: tmpStr = "SPD"; tmpI++; break;
                    }
                    if (i == 0) { AttStr1 = tmpStr; }
                    else { AttStr2 = tmpStr; }
                }
            }

            if (m_Label_StrongLv != null) m_Label_StrongLv.text = string.Format("装备附魔+{0:D}", EnhanceLv);
            // With one shown stat, the bonus shown is twice the level. For example, level 7 with
            // only ATK shows "ATK+14". With two stats, each shows the plain level.
            if (tmpI == 1)//一樣的字幕只要是單一行就乘以2
                EnhanceLv *= 2;

            if (m_Label_Increase != null)
            {
                if (!string.IsNullOrEmpty(AttStr1))
                {
                    m_Label_Increase.text = AttStr1 + "+" + EnhanceLv;
                }
                // The separator is added only when both stats are shown, placing it between the
                // first and second entries.
                if (tmpI == 2)
                {
                    m_Label_Increase.text += "丶";
                }
                if (!string.IsNullOrEmpty(AttStr2))
                {
                    m_Label_Increase.text += AttStr2 + "+ " + EnhanceLv;
                }
            }
        }
        #endregion
    }
}
