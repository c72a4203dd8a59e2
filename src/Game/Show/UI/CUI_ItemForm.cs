/*
 * Item form showing the player's fifty backpack cells, the seven equipment images of the character
 * being viewed (the player or one pet), and the hotkey images. The equipment images are created in
 * OnBeforeAwake so other forms can use them before this one is shown; OnCreateDo later links them
 * and the hotkeys to their scene objects. Clicking a cell stores its number in m_byUseNo, and the
 * delete, clean and sell paths work from that stored slot. SetCurrentHum picks the viewed
 * character and RenewPlayerInfo redraws the name and equipment for it. LogoutDo resets all of this
 * state.
 */
using System;
using UnityEngine;
using Game.Type;
using Game.Type.Thing;
using Game.Logic;
using Game.Utility;

namespace Game.Show.UI
{
    /// <summary>
    /// 物品欄: 主角背包 50 格與目前查看角色(主角或寵物)的 7 格裝備
    /// </summary>
    public class CUI_ItemForm : CUI_ItemGridForm
    {
        /// <summary>
        /// 物品格選取種類(CTCY_EquipImage.SelectedKind 的值)
        /// </summary>
        public struct RItemSelectKind
        {
            /// <summary>
            /// The properties return constants, so this struct acts as a set of named values and
            /// holds no data.
            /// </summary>
            public byte NULL { get { return 0; } }
            public byte Little_Yellow { get { return 1; } }  // 擺攤上架中
        }
        public RItemSelectKind ItemSelectKind = new RItemSelectKind();

        public CTCY_EquipImage[] BodyEquipImg = null;   // 裝備格 0..6
        /// <summary>
        /// Sized C_HotKeyNum + 1 so hotkeys can be indexed from 1; index 0 is never created.
        /// </summary>
        public CTCY_EquipImage[] HotKeyImg = new CTCY_EquipImage[CUI_HotKeyForm.C_HotKeyNum + 1];   // 快捷格 1..6 (拖入物品設定, 拖到垃圾桶清除)
        /// <summary>
        /// 0 means no slot is selected; valid backpack slots start at 1.
        /// </summary>
        public byte m_byUseNo = 0;                      // 目前操作的背包格
        public byte mbyPortableWarehouseIdx = 0;        // 使用中的隨身倉庫所在背包格
        public byte currentPlayer = 0;                  // 查看中的角色: 0 主角, >0 寵物排序
        public byte FightInfoPlayer = 0;                // 戰鬥中目前控制的角色
        public bool bUseFocusHum = false;               // 裝備格參照寵物
        public CFollowNpc FocusHum = null;              // 查看中的寵物
        private bool m_bRedHintShow = false;            // 屬性點可分配提示
        private GameObject m_RedHint = null;
        private UIToggle m_TogQuant = null;
        private UILabel m_LabName = null;

        protected override CBaseThing[] FRefThingAry { get { return WL.InGamePlayer != null ? WL.InGamePlayer.Thing : null; } }
        public override float C_GridStartX { get { return 0; } }
        public override float C_GridStartY { get { return 0; } }
        public override string MyObjName { get { return "Form_Equipment"; } }

        /// <summary>
        /// The setter keeps the hint object's active state matching the flag; it also works before
        /// the object is found, and OnCreateDo reapplies the flag afterwards.
        /// </summary>
        public bool RedHintShow
        {
            get { return m_bRedHintShow; }
            set
            {
                m_bRedHintShow = value;
                g_Func.SetGOActive(m_RedHint, value);
            }
        }

        /// <summary>
        /// 背包格之外也建立 7 格裝備圖(其他介面在物品欄開啟前就會參照)
        /// </summary>
        public override void OnBeforeAwake(E_Itemkind eItmKind, int Num = 50)
        {
            base.OnBeforeAwake(eItmKind, Num);
            // The null check keeps repeated calls from replacing equipment images that other forms
            // may already hold.
            if (BodyEquipImg != null) return;
            BodyEquipImg = new CTCY_EquipImage[Cplayer.C_EquipNum];
            for (int ii = 0; ii < BodyEquipImg.Length; ii++)
                CTCY_EquipImage.HandleCreate(ref BodyEquipImg[ii], ii, E_Itemkind.Equip);
        }

        public override void OnCreateDo()
        {
            if (!m_oShow) return;
            Transform tfActive = m_oShow.transform.Find("Go_SetActive");
            GameObject oActive = tfActive ? tfActive.gameObject : m_oShow;
            g_Func.UIBtnAddClickMethod(oActive, "Btn_Close", this, "Disappear", true, false);
            DoCreateGrids(oActive, FirstGridInitDelg, E_FormType.Equip, E_Itemkind.Body, 0, 0, 10, 5, false, true, 1, 1);

            // Relies on OnBeforeAwake having created BodyEquipImg first; if it has not, this loop
            // throws.
            for (int ii = 0; ii < BodyEquipImg.Length; ii++)
            {
                GameObject oEquip = null;
                Transform tf = oActive.transform.Find("Equips/Equip" + ii);
                if (tf) oEquip = tf.gameObject;
                // An equipment slot with no matching Equips/EquipN object stays created but
                // unlinked.
                if (!oEquip) continue;
                BodyEquipImg[ii].DoLinkObj(E_FormType.Equip, oEquip, false, true);
                UIEventListener.Get(oEquip).onDragStart = onDragStart;     // 拖回背包格: 卸下
            }
            // Starts at 1 to match HotKeyImg's 1-based indexing.
            for (int ii = 1; ii < HotKeyImg.Length; ii++)
            {
                Transform tf = oActive.transform.Find("HotKeys/HotKey" + ii);
                if (!tf) continue;
                CTCY_EquipImage.HandleCreate(ref HotKeyImg[ii], E_FormType.Equip, tf.gameObject, ii, E_Itemkind.HotKey, false, true);
                UIEventListener.Get(tf.gameObject).onDragStart = onDragStart;
            }
            Transform tfRedHint = oActive.transform.Find("Btn_Attr/RedHint");
            m_RedHint = tfRedHint ? tfRedHint.gameObject : null;
            m_LabName = g_Func.GetChildComponent<UILabel>(oActive, "Lab_Name");
            m_TogQuant = g_Func.GetChildComponent<UIToggle>(oActive, "Tog_Quant");
            if (m_TogQuant) EventDelegate.Add(m_TogQuant.onChange, DoCheck);
            // Applies a hint state that was set before the hint object existed.
            RedHintShow = m_bRedHintShow;
        }

        // 格子建好後: 點一格選它並顯示物品資訊 (同 CUI_KeepPetForm)
        private void FirstGridInitDelg()
        {
            UIEventTrigger trigger = go_ItemGrid != null ? go_ItemGrid.GetComponent<UIEventTrigger>() : null;
            if (trigger == null) return;
            EventDelegate cDelg = new EventDelegate(this, "DoSelectOne");
            // The delegate's one parameter reads go_ItemGrid's gameObject, whose name DoSelectOne
            // parses as a cell number.
            cDelg.parameters[0] = new EventDelegate.Parameter(go_ItemGrid, "gameObject");
            trigger.onClick.Add(cDelg);
        }

        // 選了一格 (物件名稱為格子序號): 記為操作格, 彈出該物品的資訊
        private void DoSelectOne(GameObject oSele)
        {
            int iPos = 0;
            if (!FShowObj || oSele == null || !int.TryParse(oSele.name, out iPos)) return;
            // Cell 0, out-of-range numbers and empty cells are ignored; for example, an object
            // named "12" with an item in cell 12 sets m_byUseNo to 12 and opens its info popup.
            if (iPos <= 0 || iPos >= ItemImage.Length || ItemImage[iPos] == null || ItemImage[iPos].ID <= 0) return;
            m_byUseNo = (byte)iPos;
            CMainForm.Instance.ShowPopItemInfo(true, ItemImage[iPos], E_PopInfoShowkind.Body);
        }

        public override void OnShowStateChange()
        {
            if (!Visible) return;
            UpdateItemImage();
            RenewPlayerInfo();
        }

        public bool IsVisible()
        {
            return Visible;
        }

        /// <summary>
        /// 依背包內容重建格子資訊
        /// </summary>
        public override void UpdateItemImage()
        {
            if (FRefThingAry == null) return;
            // The grid is created once and reset to fifty cells on every later refresh.
            if (!ItemGrid) ItemGrid = CTRE_ItemGrid.Create(50, 50);
            else ItemGrid.DoReset(50);
            // Walks slots 1..50 but stops at the end of the thing array; for example, an array of
            // length 30 fills only slots 1..29.
            for (int i = 1; i <= 50 && i < FRefThingAry.Length; i++)
            {
                if (FRefThingAry[i] != null && FRefThingAry[i].ID != 0)
                {
                    byte idx = (byte)i;
                    // Passes the backpack slot number as the grid index so each cell matches its
                    // backpack slot.
                    ItemGrid.AddItemInto(FRefThingAry[i].ID, FRefThingAry[i].Quant, ref idx);
                }
            }
            // The grid data is rebuilt even before the form object exists, but it is pushed to the
            // UI only once the object has been created.
            if (m_oShow) SetGridContents();
        }

        /// <summary>
        /// 更新查看中角色的名稱與裝備格
        /// </summary>
        public void RenewPlayerInfo()
        {
            Cplayer cPlayer = WL.InGamePlayer;
            if (cPlayer == null) return;
            // This may reset currentPlayer to 0 if the pet can no longer be found.
            SetCurrentHum(currentPlayer);
            if (m_LabName) m_LabName.text = FocusHum != null ? FocusHum.Name : cPlayer.Name;
            if (BodyEquipImg == null) return;
            for (int ii = 0; ii < BodyEquipImg.Length; ii++)
            {
                if (BodyEquipImg[ii] == null) continue;
                // The reference is cleared before the redraw, so each slot's picture comes from
                // DoCorrectShowItemPic alone.
                BodyEquipImg[ii].SetReferenceThing(null);
                BodyEquipImg[ii].DoCorrectShowItemPic();
            }
        }

        /// <summary>
        /// 切換查看的角色: 0 主角, 其他為寵物排序; 找不到寵物時回到主角
        /// </summary>
        public void SetCurrentHum(int iOrder)
        {
            Cplayer cPlayer = WL.InGamePlayer;
            FocusHum = null;
            if (iOrder > 0 && cPlayer != null)
                FocusHum = cPlayer.GetFollowNpc(cPlayer.FindOrderFNpc(iOrder));
            // Example: asking for order 2 when no such pet exists leaves FocusHum null and sets
            // currentPlayer to 0, so the player is shown.
            currentPlayer = (byte)(FocusHum != null ? iOrder : 0);
            bUseFocusHum = FocusHum != null;
        }

        public void SetQuantCheckBox(bool bQuant)
        {
            if (m_TogQuant) m_TogQuant.value = bQuant;
        }

        public void SetUseNoZero()
        {
            m_byUseNo = 0;
        }

        /// <summary>
        /// 使用完畢: 清除操作格與選取
        /// </summary>
        public void CleanUseItemInfo()
        {
            // Turns off the background highlight of the selected cell before the slot number is
            // cleared.
            if (m_byUseNo > 0) ItemBgSprClose(m_byUseNo);
            m_byUseNo = 0;
            mbyPortableWarehouseIdx = 0;
        }

        /// <summary>
        /// 擺攤、交易中或無角色時不可使用物品
        /// </summary>
        public bool CheckCanUse()
        {
            if (WL.InGamePlayer == null) return false;
            if (UIHandle.VenderForm != null && UIHandle.VenderForm.GetVisible()) return false;
            if (UIHandle.UI_TradeItemForm != null && UIHandle.UI_TradeItemForm.GetVisible()) return false;
            return true;
        }

        /// <summary>
        /// 丟棄前檢查: 鎖定中不可丟, 否則確認後丟棄整格
        /// </summary>
        public void B4DeleteItemCheck()
        {
            Cplayer cPlayer = WL.InGamePlayer;
            // Nothing happens when no slot is selected or the selected slot is empty.
            if (cPlayer == null || m_byUseNo == 0 || cPlayer.Thing[m_byUseNo].ID == 0) return;
            // Any nonzero result from the client lock check stops here, without the message shown
            // below.
            if (WL.GameManager.ThingManage.IsClientLockCheck(m_byUseNo, true, 0) != 0) return;
            if (!WL.GameManager.ThingManage.ThingIsIdle(m_byUseNo))
            {
                UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 2);
                return;
            }
            // Copies the slot so the confirm action uses the slot chosen now, even if m_byUseNo
            // changes before the answer; the cancel path zeroes m_byUseNo.
            byte byIdx = m_byUseNo;
            UIHandle.WarningMsgForm.showMsg(
                () => { WL.GameManager.ThingManage.SedThrowThing(byIdx, cPlayer.Thing[byIdx].Quant); CleanUseItemInfo(); },
                SetUseNoZero,
                "确定要丢弃" + Game.Data.DataMgrs.ItemData.GetName(cPlayer.Thing[byIdx].ID) + "吗? ");
        }

        /// <summary>
        /// 拖到出售鈕: 開著NPC商店時才出售; 打開依商店種類的出售介面並選取這一格
        /// </summary>
        public void DoSellItem(byte byIdx)
        {
            Cplayer cPlayer = WL.InGamePlayer;
            // Accepts only backpack slots 1..50 that hold an item.
            if (cPlayer == null || byIdx == 0 || byIdx > 50 || cPlayer.Thing[byIdx].ID == 0) return;
            if (UIHandle.NpcStoreForm == null || !UIHandle.NpcStoreForm.Visible)
            {
                UIHandle.AC_shortMsgForm.showMsg("请先与商店NPC对话", 2);
                return;
            }
            CUI_SaleToNpcForm cSale = UIHandle.SaleToNpcForm;
            // Opens the sale form with the open store's kind only if it is not already showing,
            // then preselects the dragged slot in it.
            if (!cSale.Visible) cSale.Appear(UIHandle.NpcStoreForm.StoreKind);
            if (cSale.ItemImage != null && cSale.ItemImage[byIdx] != null) cSale.DoSelectOne(cSale.ItemImage[byIdx].Go_Item);
        }

        /// <summary>
        /// 登出時清除狀態
        /// </summary>
        public void LogoutDo()
        {
            Disappear();
            CleanUseItemInfo();
            currentPlayer = 0;
            FightInfoPlayer = 0;
            FocusHum = null;
            bUseFocusHum = false;
            RedHintShow = false;
            // Leaves the grid empty so no items from the previous account remain.
            if (ItemGrid) ItemGrid.DoReset(50);
        }
    }
}
