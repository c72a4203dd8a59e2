/*
 * Asks the player to confirm before a house-change item is used. UseChangeItem records the
 * backpack slot and house kind, then either shows the form or refreshes its message if it is
 * already open. Confirm sends a use request for that slot, carrying the stored kind; both buttons
 * then reset the stored slot and kind and hide the form.
 */
using System;
using UnityEngine;
using Game.Type;
using Game.Logic;
using Game.Utility;

namespace Game.Show.UI
{
    /// <summary>
    /// 是否切屋: 使用換屋道具前確認, 確認後使用該道具(種類 1..3 為不同的屋型)
    /// </summary>
    public class CUI_ChangeHouseForm : CBaseForm
    {
        private UILabel m_LabMsg = null;
        /// <summary>
        /// Slot 0 means nothing is pending: the message shows no item name and DoConfirm sends no
        /// request.
        /// </summary>
        private byte m_byThingIdx = 0;
        private byte m_byKind = 0;

        public override string MyObjName { get { return "Form_ChangeHouse"; } }

        public override void OnCreateDo()
        {
            if (!m_oShow) return;
            m_LabMsg = g_Func.GetChildComponent<UILabel>(m_oShow, "Lab_Msg");
            g_Func.UIBtnAddClickMethod(m_oShow, "Btn_Confirm", this, "DoConfirm", true, false);
            g_Func.UIBtnAddClickMethod(m_oShow, "Btn_Cancel", this, "DoCancel", true, false);
        }

        public override void OnShowStateChange()
        {
            if (!Visible || !m_LabMsg) return;
            Cplayer cPlayer = WL.InGamePlayer;
            string strName = (cPlayer != null && m_byThingIdx > 0) ? Game.Data.DataMgrs.ItemData.GetName(cPlayer.Thing[m_byThingIdx].ID) : string.Empty;
            m_LabMsg.text = "确定使用" + strName + "更换房屋吗? ";
        }

        /// <summary>
        /// 使用換屋道具: 記下背包格與屋型後開啟確認
        /// </summary>
        public void UseChangeItem(byte byThingIdx, byte byKind)
        {
            m_byThingIdx = byThingIdx;
            m_byKind = byKind;
            // When the form is already open, only the message is rebuilt so it names the newly
            // given slot.
            if (Visible) OnShowStateChange();
            else Appear();
        }

        private void DoConfirm()
        {
            if (m_byThingIdx > 0 && WL.GameManager != null && WL.GameManager.ThingManage != null)
                WL.GameManager.ThingManage.SedUseItem(m_byThingIdx, 1, 0, 0, m_byKind);
            // Confirm finishes through DoCancel so the pending slot and kind are cleared before
            // the form hides.
            DoCancel();
        }

        private void DoCancel()
        {
            m_byThingIdx = 0;
            m_byKind = 0;
            Disappear();
        }
    }
}
