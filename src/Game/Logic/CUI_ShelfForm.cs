/*
 * Shows the player's fifty backpack cells and, in a text list, the items stalled on the currently
 * selected shelf, switching between a sell panel and a buy panel. The chosen mode is kept in
 * m_bSellMode, so each time the form becomes visible it refreshes the grid, reopens whichever mode
 * was last used, and refreshes the income and expenditure labels. Both modes fill the same item
 * labels through FreshItemList. Sell mode also shows the shelf manager's total sell price. Every
 * label is looked up once in OnCreateDo, and the refresh methods skip any label that was not
 * found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Type;
using Game.Type.Thing;
using Game.Utility;

namespace Game.Logic
{
    /// <summary>
    /// 架子(家具擺售): 背包 50 格 + 選中架子的擺售清單.
    /// 出售模式(自己的架子)列出上架物品與總價; 購買模式(別人的架子)列出可買物品. 並顯示收入/支出.
    /// </summary>
    public class CUI_ShelfForm : CUI_ItemGridForm
    {
        /// <summary>
        /// Only the first ten entries returned by the shelf manager are displayed; any further
        /// entries get no row.
        /// </summary>
        private const int C_ShowNum = 10;
        /// <summary>
        /// Starts true, so the first show opens sell mode; afterwards it holds whichever of
        /// OpenSellForm or OpenBuyForm ran last.
        /// </summary>
        private bool m_bSellMode = true;
        /// <summary>
        /// Reused buffer: FreshItemList clears it and lets the shelf manager fill it on every
        /// refresh.
        /// </summary>
        private List<CStallInFurItem> m_ShowItems = new List<CStallInFurItem>();
        private GameObject m_SellPanel = null;
        private GameObject m_BuyPanel = null;
        private UILabel[] m_LabItems = new UILabel[C_ShowNum];
        private UILabel m_LabTotal = null;
        private UILabel m_LabIncome = null;
        private UILabel m_LabExpenditure = null;

        protected override CBaseThing[] FRefThingAry { get { return WL.InGamePlayer != null ? WL.InGamePlayer.Thing : null; } }
        public override float C_GridStartX { get { return 0; } }
        public override float C_GridStartY { get { return 0; } }
        public override string MyObjName { get { return "Form_Shelf"; } }

        private CShelfManager ShelfMgr
        {
            get { return WL.GameManager != null ? WL.GameManager.ShelfManager : null; }
        }

        public override void OnCreateDo()
        {
            if (!m_oShow) return;
            Transform tfActive = m_oShow.transform.Find("Go_SetActive");
            // If there is no Go_SetActive child, the grids and close button are attached under the
            // form root instead.
            GameObject oActive = tfActive ? tfActive.gameObject : m_oShow;
            g_Func.UIBtnAddClickMethod(oActive, "Btn_Close", this, "Disappear", true, false);
            // The 10 and 5 give the same fifty cells that the backpack uses.
            DoCreateGrids(oActive, null, E_FormType.Equip, E_Itemkind.Body, 0, 0, 10, 5, false, true, 1, 1);
            Transform tf = m_oShow.transform.Find("SellPanel");
            m_SellPanel = tf ? tf.gameObject : null;
            tf = m_oShow.transform.Find("BuyPanel");
            m_BuyPanel = tf ? tf.gameObject : null;
            for (int ii = 0; ii < C_ShowNum; ii++)
                m_LabItems[ii] = g_Func.GetChildComponent<UILabel>(m_oShow, "List/Item" + (ii + 1));
            m_LabTotal = g_Func.GetChildComponent<UILabel>(m_oShow, "SellPanel/Lab_Total");
            m_LabIncome = g_Func.GetChildComponent<UILabel>(m_oShow, "TradeRule/Lab_Income");
            m_LabExpenditure = g_Func.GetChildComponent<UILabel>(m_oShow, "TradeRule/Lab_Expenditure");
        }

        public override void OnShowStateChange()
        {
            if (!Visible) return;
            UpdateAllItemImage();
            // Reopens the mode that was last used, not always sell mode.
            if (m_bSellMode) OpenSellForm();
            else OpenBuyForm();
            FreshTradeRuleInfo();
        }

        public bool GetVisible()
        {
            return Visible;
        }

        public void UpdateAllItemImage()
        {
            UpdateItemImage();
        }

        /// <summary>
        /// 出售模式: 自己架子上的物品與總價
        /// </summary>
        public void OpenSellForm()
        {
            m_bSellMode = true;
            g_Func.SetGOActive(m_SellPanel, true);
            g_Func.SetGOActive(m_BuyPanel, false);
            FreshSellFormItem();
        }

        /// <summary>
        /// 購買模式: 選中架子上的物品
        /// </summary>
        public void OpenBuyForm()
        {
            m_bSellMode = false;
            g_Func.SetGOActive(m_SellPanel, false);
            g_Func.SetGOActive(m_BuyPanel, true);
            FreshItemList();
        }

        public void FreshSellFormItem()
        {
            FreshItemList();
            // The total is asked from the shelf manager rather than summed from m_ShowItems.
            if (m_LabTotal && ShelfMgr != null) m_LabTotal.text = ShelfMgr.GetTotalSellPrice().ToString();
        }

        /// <summary>
        /// 列出選中架子(Cplayer.SelectFurIdx)的擺售物品: 名稱 x數量 單價
        /// </summary>
        private void FreshItemList()
        {
            m_ShowItems.Clear();
            Cplayer cPlayer = WL.InGamePlayer;
            // Without a shelf manager or a player the list stays empty, so the loop below blanks
            // every row.
            if (ShelfMgr != null && cPlayer != null) ShelfMgr.GetStallInFurItemList(cPlayer.SelectFurIdx, m_ShowItems);
            for (int ii = 0; ii < C_ShowNum; ii++)
            {
                if (!m_LabItems[ii]) continue;
                // A row is blanked when it lies past the end of the list or holds a null or
                // non-positive ID; for example, with 3 entries rows 3..9 are cleared.
                if (ii >= m_ShowItems.Count || m_ShowItems[ii] == null || m_ShowItems[ii].ID <= 0)
                {
                    m_LabItems[ii].text = string.Empty;
                    continue;
                }
                CStallInFurItem cItem = m_ShowItems[ii];
                // Row text is the item name, " x" plus quantity, two spaces, then the stall price,
                // e.g. "name x5  120".
                m_LabItems[ii].text = Game.Data.DataMgrs.ItemData.GetName((ushort)cItem.ID) + " x" + cItem.ItemQuant + "  " + cItem.StallPrice;
            }
        }

        /// <summary>
        /// 收入與支出
        /// </summary>
        public void FreshTradeRuleInfo()
        {
            Cplayer cPlayer = WL.InGamePlayer;
            if (cPlayer == null) return;
            if (m_LabIncome) m_LabIncome.text = cPlayer.InterchangeableTradeRule.Income.ToString();
            if (m_LabExpenditure) m_LabExpenditure.text = cPlayer.InterchangeableTradeRule.Expenditure.ToString();
        }

        public override void Disappear()
        {
            base.Disappear();
            // Closing the shelf also closes the main form's item info popup.
            if (CMainForm.Instance != null) CMainForm.Instance.PopInfoClose();
        }
    }
}
