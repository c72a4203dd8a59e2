/*
 * Keeps a full-screen mask form that moves under this persistent component before a scene load and
 * back under the form root afterwards. Hiding it clears the connection recorded by
 * LeaveRegDisappear.
 */
using System;
using UnityEngine;
using Game.Logic;
using Game.Utility;
using Game.Connect;

/// <summary>
/// 黑幕: 換場景/斷線時蓋住畫面的全螢幕遮罩.
/// 讀取新場景前先移到不會被銷毀的代碼物件下, 讀完再回到表單根物件.
/// </summary>
public class CBlackMask : CBaseForm
{
    private CConnect m_cLeaveConn = null;       // 離開時登記的連線

    public override string MyObjName { get { return "Form_BlackMask"; } }

    public override void OnCreateDo()
    {
        if (!m_oShow) return;
        // Set in OnCreateDo, which runs before the first show, so the mask never joins the form
        // ordering.
        mbShowOnTopOnTouch = false;     // 遮罩不參與表單排序
        MoveBackToFormRoot();
    }

    public override void OnShowStateChange()
    {
        if (!Visible) m_cLeaveConn = null;
    }

    /// <summary>
    /// 讀取場景前: 掛到常駐的代碼物件下, 場景切換時不被銷毀
    /// </summary>
    public void MoveToSafeParent()
    {
        if (!m_oShow) return;
        m_oShow.transform.parent = this.transform;
    }

    /// <summary>
    /// 場景讀取完: 回到表單根物件
    /// </summary>
    public void MoveBackToFormRoot()
    {
        if (!m_oShow) return;
        GameObject oRoot = WL.FormRoot;
        // The camera object serves as parent when there is no form root.
        if (oRoot == null) oRoot = WL.CameraObj;
        if (oRoot == null) return;
        m_oShow.transform.parent = oRoot.transform;
        // Scale and position are reset after reparenting so the mask sits at the new parent's
        // origin at unit scale.
        m_oShow.transform.localScale = Vector3.one;
        m_oShow.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// 離開遊戲(斷線): 登記此連線並收起黑幕, 不再等待此連線的回應
    /// </summary>
    public void LeaveRegDisappear(CConnect cConn)
    {
        m_cLeaveConn = cConn;
        Disappear();
    }
}
