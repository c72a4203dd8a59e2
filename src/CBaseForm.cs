/*
 * Manages a form's display object: loading or downloading it, running OnCreateDo once per object,
 * and showing or hiding it through Visible. Showing before the object exists sets m_bWaitAppear
 * and starts LoadShowObj. When the object arrives, directly or through OnShowObjDownloaded,
 * OnGotShowObj runs OnCreateDo with the object active, hides it unless OnCreateDo asked to show
 * it, and then shows it if a show was waiting. Each real state change updates UIHandle's form
 * ordering, runs OnShowStateChange and AfterShowStateChange, and may destroy the object when
 * m_bCloseDestroyed is set.
 */
using System;
using UnityEngine;
using Game.Logic;
using Game.Download;
using Game.Type;

/// <summary>
/// 所有介面表單的基底.
/// 表單元件掛在 UIHandle 的代碼物件上, 顯示物件(prefab)以 MyObjName 為名:
/// 先從已下載/Resources 取得, 沒有就註冊 UIHandle 下載後方法再從 "Form/" 下載, 完成後產生並執行 OnCreateDo.
/// </summary>
public abstract class CBaseForm : MonoBehaviour
{
    private const string C_FormSubDir = "Form/";

    protected GameObject m_oShow = null;            // 顯示物件
    protected bool m_bCloseDestroyed = false;       // 關閉時銷毀顯示物件, 下次開啟重新產生
    protected bool mbShowOnTopOnTouch = true;       // 開啟時加入 UIHandle 的深度管理(點選可移到最上層)
    public UIButton BtnOpenThisForm = null;         // 開啟本表單的按鈕, 開啟中暫停使用
    private bool m_bWaitAppear = false;             // 顯示物件產生後要顯示
    private bool m_bLoading = false;                // 下載中
    private GameObject m_oCreatedFor = null;        // 已執行 OnCreateDo 的顯示物件
    private bool m_bInStateChange = false;          // OnShowStateChange 執行中
    private bool m_bShownInCreate = false;          // OnCreateDo 中要求了顯示
    private bool m_bInCreate = false;               // OnCreateDo 執行中 (顯示物件啟用, 但還不算顯示)

    /// <summary>
    /// 顯示物件(prefab)名稱, 也是下載檔名
    /// </summary>
    public abstract string MyObjName { get; }

    /// <summary>
    /// 顯示物件產生後執行一次
    /// </summary>
    public virtual void OnCreateDo() { }

    /// <summary>
    /// 顯示/隱藏切換後執行
    /// </summary>
    public virtual void OnShowStateChange() { }

    /// <summary>
    /// OnShowStateChange 之後執行
    /// </summary>
    public virtual void AfterShowStateChange() { }

    public GameObject FShowObj
    {
        get { return m_oShow; }
        protected set { m_oShow = value; }
    }

    /// <summary>
    /// 顯示/隱藏. 顯示時(含已顯示再次顯示)移到最上層並重新整理(OnShowStateChange); 沒有顯示物件時先取得再顯示.
    /// </summary>
    public bool Visible
    {
        // Reads false while OnCreateDo runs, even though the object is active then.
        get { return m_oShow != null && !m_bInCreate && m_oShow.activeSelf; }
        set
        {
            if (m_bInCreate && !value)
            {
                m_bShownInCreate = false;   // OnCreateDo 中的隱藏: 建立後本就隱藏, 等待中的顯示照舊
                return;
            }
            // The show is deferred; OnGotShowObj calls Appear once the object exists.
            if (value && m_oShow == null)
            {
                m_bWaitAppear = true;
                LoadShowObj(null);
                return;
            }
            m_bWaitAppear = false;
            if (m_oShow == null) return;
            // Inside OnCreateDo this records a show request, so OnGotShowObj does not hide the
            // object afterwards.
            m_bShownInCreate = value;
            // Hiding a hidden form does nothing and runs no callbacks. Showing a form that is
            // already shown goes on, moving it to the top and refreshing it.
            if (!value && !m_oShow.activeSelf) return;
            // A callback that asks again for the state being applied returns here, so the
            // callbacks do not run twice.
            if (m_bInStateChange && m_oShow.activeSelf == value) return;   // 狀態變更中再次要求相同狀態

            m_oShow.SetActive(value);
            if (value)
            {
                if (mbShowOnTopOnTouch)
                {
                    UIHandle.SetFormOnTop(m_oShow.name);    // 已開啟的表單再次開啟時移到最上層
                    UIHandle.AddOneAppearForm(m_oShow);
                }
            }
            else
            {
                UIHandle.DelOneDisappearForm(m_oShow);
            }
            // The previous flag is restored rather than cleared, so a nested change does not end
            // the outer one's guard. The finally block restores it even when a callback throws.
            bool bOldIn = m_bInStateChange;
            m_bInStateChange = true;
            try
            {
                OnShowStateChange();
                AfterShowStateChange();
            }
            finally
            {
                m_bInStateChange = bOldIn;
            }
            if (BtnOpenThisForm) BtnOpenThisForm.isEnabled = true;

            // The object is destroyed only if it ended up hidden; the next show loads it again and
            // reruns OnCreateDo.
            if (!value && m_bCloseDestroyed && m_oShow != null && !m_oShow.activeSelf)
            {
                GameObject.Destroy(m_oShow);
                m_oShow = null;
            }
        }
    }

    public virtual void Appear()
    {
        Visible = true;
    }

    public virtual void Disappear()
    {
        Visible = false;
    }

    /// <summary>
    /// 開關切換
    /// </summary>
    public virtual void TriggerAppear()
    {
        if (Visible) Disappear();
        else Appear();
    }

    /// <summary>
    /// 取得顯示物件: 已下載或 Resources 中有就產生, 否則註冊下載後方法並從 "Form/" 下載.
    /// </summary>
    protected virtual bool TryLoadShowObj(COneDownloadRec cDown = null)
    {
        if (m_oShow != null) return true;

        GameObject oShow = WL.InstanceGameObject(MyObjName);
        if (oShow == null)
        {
            // After a download (cDown set) or while one is running, nothing is registered or
            // requested again. m_bLoading is set only if the download call returns a record.
            if (cDown == null && !m_bLoading)
            {
                UIHandle.RegisterDownloadDo(MyObjName, OnShowObjDownloaded);
                m_bLoading = WL.CallDownload(MyObjName, C_FormSubDir, (int)E_PrefabUseType.UI) != null;
            }
            return false;
        }
        OnGotShowObj(oShow);
        return true;
    }

    /// <summary>
    /// 取得顯示物件並在取得後建立; 子類別覆寫的 TryLoadShowObj 只設定 FShowObj 時也在此建立
    /// </summary>
    protected bool LoadShowObj(COneDownloadRec cDown)
    {
        bool bRet = TryLoadShowObj(cDown);
        // Covers subclasses whose TryLoadShowObj only sets FShowObj: an object that has not been
        // through creation still gets OnCreateDo.
        if (m_oShow != null && m_oShow != m_oCreatedFor)
            OnGotShowObj(m_oShow);
        // With no object after a download, or with no download started, the waiting show is
        // dropped and the open button is enabled again.
        if (m_oShow == null && (cDown != null || !m_bLoading))
        {   // 取不到也無法下載
            m_bWaitAppear = false;
            if (BtnOpenThisForm) BtnOpenThisForm.isEnabled = true;
        }
        return bRet;
    }

    private bool OnShowObjDownloaded(COneDownloadRec cDown)
    {
        // Cleared first so a later show can request the download again.
        m_bLoading = false;
        LoadShowObj(cDown);
        return m_oShow != null;
    }

    private void OnGotShowObj(GameObject oShow)
    {
        m_oShow = oShow;
        m_oCreatedFor = oShow;
        m_oShow.name = MyObjName;
        // OnCreateDo 時顯示物件如產生時啟用 (其中建立的角色等元件才會 Awake), 之後隱藏, 除非 OnCreateDo 要求了顯示
        m_bShownInCreate = false;
        m_bInCreate = true;
        try
        {
            OnCreateDo();
        }
        finally
        {
            m_bInCreate = false;
        }
        if (m_oShow != null && !m_bShownInCreate) m_oShow.SetActive(false);
        // m_oShow is checked again because OnCreateDo can reset it through FShowObj.
        if (m_bWaitAppear && m_oShow != null)
        {
            m_bWaitAppear = false;
            Appear();
        }
    }
}
