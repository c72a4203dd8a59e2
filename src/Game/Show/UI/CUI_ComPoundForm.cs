/*
 * Compound form that shows the player's backpack as fifty cells created with the Compound form
 * type, so dragging materials onto it is handled as compounding. A quantity toggle is wired to
 * DoCheck, and other code can set it through SetQuantCheckBox. The cells are refreshed each time
 * the form becomes visible, and closing it also closes the main form's item info popup.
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
    /// 合成: 顯示背包 50 格(與物品欄同步鎖定與選取), 拖放材料時依數量勾選決定是否開數量介面
    /// </summary>
    public class CUI_ComPoundForm : CUI_ItemGridForm
    {
        private UIToggle m_TogQuant = null;

        protected override CBaseThing[] FRefThingAry { get { return WL.InGamePlayer != null ? WL.InGamePlayer.Thing : null; } }
        public override float C_GridStartX { get { return 0; } }
        public override float C_GridStartY { get { return 0; } }
        public override string MyObjName { get { return "Form_Compound"; } }

        public override void OnCreateDo()
        {
            if (!m_oShow) return;
            Transform tfActive = m_oShow.transform.Find("Go_SetActive");
            GameObject oActive = tfActive ? tfActive.gameObject : m_oShow;
            g_Func.UIBtnAddClickMethod(oActive, "Btn_Close", this, "Disappear", true, false);
            DoCreateGrids(oActive, null, E_FormType.Compound, E_Itemkind.Body, 0, 0, 10, 5, false, true, 1, 1);
            m_TogQuant = g_Func.GetChildComponent<UIToggle>(oActive, "Tog_Quant");
            // DoCheck is not defined here, so it comes from the base grid form; it runs on every
            // change of the toggle.
            if (m_TogQuant) EventDelegate.Add(m_TogQuant.onChange, DoCheck);
        }

        public override void OnShowStateChange()
        {
            if (!Visible) return;
            UpdateItemImage();
        }

        public void SetQuantCheckBox(bool bQuant)
        {
            // Setting value through NGUI's UIToggle fires onChange when the value actually
            // changes, which runs DoCheck in the same way a click would.
            if (m_TogQuant) m_TogQuant.value = bQuant;
        }

        public override void Disappear()
        {
            base.Disappear();
            if (CMainForm.Instance != null) CMainForm.Instance.PopInfoClose();
        }
    }
}
