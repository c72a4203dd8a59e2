/*
 * Shows an advertisement form that hides itself as soon as it opens if the player has paid or has
 * chosen not to see it today. That choice is saved when the player closes the form through
 * DoDisappear.
 */
using System;
using UnityEngine;
using Game.Logic;
using Game.Utility;

/// <summary>
/// 廣告(離線掛機)介面: 可勾選今日不再顯示, 購買導向商城; 已付款則不顯示
/// </summary>
public class CAdvertisementForm : CBaseForm
{
    private UIToggle m_TogNoShow = null;

    public override string MyObjName { get { return "Form_Advertisement"; } }

    private CAdvertisementManager AdMgr
    {
        get { return WL.GameManager != null ? WL.GameManager.AdvertisementManager : null; }
    }

    public override void OnCreateDo()
    {
        if (!m_oShow) return;
        g_Func.UIBtnAddClickMethod(m_oShow, "Btn_Close", this, "DoDisappear", true, false);
        g_Func.UIBtnAddClickMethod(m_oShow, "Btn_Buy", this, "DoBuy", true, false);
        m_TogNoShow = g_Func.GetChildComponent<UIToggle>(m_oShow, "Tog_NoShow");
    }

    public override void OnShowStateChange()
    {
        if (!Visible) return;
        CAdvertisementManager cMgr = AdMgr;
        if (cMgr == null) return;
        // Settings are reloaded on every show so a choice saved earlier applies.
        cMgr.LoadSetting();
        // 已付款或今日不顯示
        if (cMgr.IsPayedMoney() || cMgr.mbTodayNoShow)
        {
            Disappear();
            return;
        }
        if (m_TogNoShow) m_TogNoShow.value = cMgr.mbTodayNoShow;
    }

    private void DoBuy()
    {
        if (UIHandle.UI_ShopForm != null) UIHandle.UI_ShopForm.TriggerAppear();
    }

    /// <summary>
    /// 關閉並保存今日不再顯示的選擇
    /// </summary>
    public void DoDisappear()
    {
        CAdvertisementManager cMgr = AdMgr;
        if (cMgr != null)
        {
            // The toggle value is written before saving; without a toggle, the stored choice is
            // saved unchanged.
            if (m_TogNoShow) cMgr.mbTodayNoShow = m_TogNoShow.value;
            cMgr.SaveSetting();
        }
        Disappear();
    }
}
