/*
 * Shows a loading bar while at least one requester still needs it and removes the bar when none
 * remain. EasyAnimContainer keeps a list of requester objects and finds or instantiates the bar
 * object by name. It shows the bar while the list is non-empty and destroys it when the list
 * empties, so the next request creates a fresh one. CLoadingAnimManager owns one container for
 * ProgressBar_NowLoading and forwards add and remove requests. Each frame while the bar is
 * visible, it picks a progress mode, and it mirrors the requester list into on-screen debug
 * messages. Repeated NeedShowLoadAdd calls from one object are undone by a single
 * NeedShowLoadRemove, because duplicates are not stored.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 基礎載入畫面，透過NeedShowLoadAdd, NeedShowLoadRemove來控制
/// </summary>
internal class EasyAnimContainer
{
    /// <summary>
    /// 預製物物件名稱
    /// </summary>
    string m_strObjName;

    /// <summary>
    /// 畫面物件
    /// </summary>
    GameObject m_oAnim;

    /// <summary>
    /// 這是讀取落差進度條
    /// </summary>
    private UISlider m_LoadingProgressBar;

    /// <summary>
    /// 傳進來的物件，我要監控它，它何時作用我就需要close loading
    /// </summary>
    List<object> m_tNeedShowList;

    public EasyAnimContainer(string strObjName, string strPrefabPathName)
    {
        m_strObjName = strObjName;      
        // Reading ShowObj here locates or instantiates the bar object as soon as the container is
        // built.
        if (ShowObj != null)
        { //Prefab已經抓好了 
        }
    }

    /// <summary>
    /// 監控列表
    /// </summary>
    protected List<object> NeedShowList
    {
        get
        {
            if (m_tNeedShowList == null)
                m_tNeedShowList = new List<object>();
            return m_tNeedShowList;
        }
    }

    public int ListCount
    {
        get
        {
            return NeedShowList.Count;
        }
    }

    /// <summary>
    /// 畫面物件，多企圖找場景，找不到視情況開啟
    /// </summary>
    public GameObject ShowObj
    {
        get
        {
            // A scene object with the same name is reused before anything is instantiated under
            // the camera. Only an instantiated copy has its UISlider cached, so a found object
            // gets no progress updates.
            if (m_oAnim == null)
            {
                m_oAnim = GameObject.Find(m_strObjName);
                if (m_oAnim == null)
                {
                    m_oAnim = WL.InstanceGameObject(m_strObjName, WL.CameraObj);
                    if (m_oAnim != null)
                    {
                        m_LoadingProgressBar = m_oAnim.GetComponent<UISlider>();

                    }
                }
            }
            return m_oAnim;

        }
        private set
        {
            m_oAnim = value;
        }
    }

    public bool Visible
    {
        get
        {
            // Reads the field rather than ShowObj, so once the object has been destroyed it
            // reports false instead of creating a new one.
            if (m_oAnim != null)
                return m_oAnim.activeSelf;
            return false;

        }
        set
        {
            Game.Utility.g_Func.SetGOActive(m_oAnim, value);
        }
    }

    private void ShowUpdate()
    {
        if (ShowObj == null)
            return;

        bool bNeedShow = (ListCount) > 0;
        Game.Utility.g_Func.SetGOActive(ShowObj, bNeedShow);
        // Destroying the object and clearing the reference when the list is empty is what lets
        // ShowObj build a new object for the next request.
        if (!bNeedShow)
        {
            //請死吧
            Game.Utility.g_Func.DestroyAndGC(ShowObj, false);
            ShowObj = null;
        }
    }

    /// <summary>
    /// After a level load, turns the bar back on if requests are still pending; ShowObj may create
    /// a new object here.
    /// </summary>
    public void OnAfterLoadLevelCheckShow()
    {
        if (NeedShowList.Count <= 0)
            return;

        if (!ShowObj)
            return;

        Game.Utility.g_Func.SetGOActive(ShowObj, true);
    }

    public void UpdateShowProgress(E_ShowProgress eShowStatus)
    {
        float ProcessValue = 0f;
        float CheckNeedShow = 0f;

        if (m_LoadingProgressBar != null)
        {
            switch (eShowStatus)
            {
                case E_ShowProgress.Download:
                case E_ShowProgress.House:
                    // Download and House share the clamped download progress, so 99 becomes 95,
                    // and both modes always show the bar.
                    ProcessValue = Mathf.Min(95f, WL.GameManager.DownloadManager.DownloadProgress); //怕卡在95以上
                    CheckNeedShow = 1f;
                    break;
                case E_ShowProgress.LoadLevel:
                    if (WL.GameManager.LoadLevelAO != null)
                    {
                        // LoadLevel leaves the bar value at 0 and uses the async progress only to
                        // decide visibility. Once progress reaches 1, the operation is removed as
                        // a requester through NowLoadingPicMgr.
                        CheckNeedShow = WL.GameManager.LoadLevelAO.progress;
                        if (WL.GameManager.LoadLevelAO.progress >= 1.0f)
                            WL.GameManager.NowLoadingPicMgr.NeedShowLoadRemove(WL.GameManager.LoadLevelAO); //保險
                    }

                    break;
                default:
                    return;
            }


            m_LoadingProgressBar.value = ProcessValue;
            if (CheckNeedShow != 0f)
            {
                Game.Utility.g_Func.SetGOActive(m_LoadingProgressBar.gameObject, true);
            }
            else
            {
                Game.Utility.g_Func.SetGOActive(m_LoadingProgressBar.gameObject, false);
            }

        }
    }

    internal void AddNeed(object oNeedFrom)
    {
        if (oNeedFrom == null)
            return;

        if (!NeedShowList.Contains(oNeedFrom))
            NeedShowList.Add(oNeedFrom);

        // ShowUpdate runs even for a duplicate, reactivating or creating the object.
        ShowUpdate();
    }

    internal void RemoveNeed(object oNeedFrom)
    {
        if (oNeedFrom == null)
            return;

        if (!NeedShowList.Contains(oNeedFrom))
            return;

        int iIdx = NeedShowList.IndexOf(oNeedFrom);
        if (iIdx >= 0 && iIdx < NeedShowList.Count)
        {
            NeedShowList.RemoveAt(iIdx);
        }

        ShowUpdate();
    }

    public string OutNeedListString(int iIdx)
    {
        if (NeedShowList == null || NeedShowList.Count <= 0)
        {
            return string.Empty;
        }
        if (iIdx >= NeedShowList.Count || NeedShowList[iIdx] == null)
        {
            return string.Empty;
        }
        string strMsg = string.Empty;
        // Object resolves to UnityEngine.Object here, so Unity objects are listed by type name and
        // anything else by its ToString text.
        if (NeedShowList[iIdx] is Object)
        {
            strMsg += NeedShowList[iIdx].GetType().ToString();
        }
        else
        {
            strMsg += NeedShowList[iIdx].ToString();
        }
        return strMsg;
    }
}

/// <summary>
/// 載入畫面控制
/// </summary>
public class CLoadingAnimManager : MonoBehaviour//接收管理的onAfterLoadLevelDo
{
    private EasyAnimContainer m_tLoadingAnim;

    /// <summary>
    /// 即時的資料，訓練遊戲敨需
    /// </summary>
    private bool m_bIsShowing = false;

    private EasyAnimContainer LoadingAnim
    {
        get
        {
            if (m_tLoadingAnim == null)
                m_tLoadingAnim = new EasyAnimContainer("ProgressBar_NowLoading", "Prefabs/ProgressBar_NowLoading");
            return m_tLoadingAnim;
        }
    }

    public bool IsShowing
    {
        get { return m_bIsShowing; }
    }

    public bool IsLoadingShow
    {
        get
        {
            return LoadingAnim.Visible;
        }
    }

    private void UpdateIsShowing()
    {
        // Remembers the previous state, so the screen messages are cleared only on the change from
        // shown to hidden.
        bool bOldIsShowing = m_bIsShowing;

        m_bIsShowing = LoadingAnim.Visible;

        if (bOldIsShowing != m_bIsShowing && m_bIsShowing == false)
        {
            CGame.LeaveScreenPermentMsg(this);
        }
    }

    private void UpdateDebuglogOnScreen()
    {
        if (!WL.IsDeveShowLoadingPicNeed)
            return;
        if (LoadingAnim != null && LoadingAnim.ListCount > 0)
        {
            // One message slot per index is rewritten every frame while the developer flag is set;
            // stale slots are cleared by NeedShowLoadRemove.
            for (int i = 0; i < LoadingAnim.ListCount; i++)
            {
                CGame.SetScreenPermentMsg(this, i, LoadingAnim.OutNeedListString(i));
            }
        }
    }

    private int LoadingListCount
    {
        get
        {
            return LoadingAnim.ListCount;
        }
    }

    public void Update()
    { 
        if(LoadingAnim.Visible)
        {

            // Mode priority: a scene passing IsFurSysSceneNum uses House, then an async level load
            // uses LoadLevel, and anything else uses Download.
            if (WL.InGamePlayer != null && Game.Utility.gGameRuleFunc.IsFurSysSceneNum(WL.InGamePlayer.SceneNum))
            {
                LoadingAnim.UpdateShowProgress(E_ShowProgress.House);
            }
            else
            {
                if (WL.GameManager.IsAsyncLoadingLevel())
                {
                    LoadingAnim.UpdateShowProgress(E_ShowProgress.LoadLevel);
                }
                else
                {
                    LoadingAnim.UpdateShowProgress(E_ShowProgress.Download);
                }
            }

        }
        UpdateDebuglogOnScreen();
    }

    public void OnAfterLoadLevel()
    {
        if (LoadingAnim != null)
            LoadingAnim.OnAfterLoadLevelCheckShow();
    }

    /// <summary>
    /// 加入監控
    /// </summary>
    /// <param name="_oNeedFrom"></param>
    public void NeedShowLoadAdd(object _oNeedFrom)
    {
        if (LoadingAnim != null)
        {
            LoadingAnim.AddNeed(_oNeedFrom);
            // AddNeed has already activated the object through ShowUpdate; this sets it again from
            // the count. With a null requester, the count may be 0 and the bar is hidden.
            LoadingAnim.Visible = LoadingListCount > 0;
        }
        UpdateIsShowing();
    }

    /// <summary>
    /// 即可AddNeed判斷也可以直接Call
    /// </summary>
    /// <param name="oNeedFrom"></param>
    public void NeedShowLoadRemove(object oNeedFrom)
    {
        if (LoadingAnim != null)
        {
            LoadingAnim.RemoveNeed(oNeedFrom);
        }
        // All debug messages are dropped and then rewritten from the remaining list, so the
        // removed requester's line disappears.
        CGame.LeaveScreenPermentMsg(this);
        UpdateDebuglogOnScreen();
        // If the list emptied, the object was destroyed, Visible reads false, and the
        // shown-to-hidden change clears the messages again.
        UpdateIsShowing();
    }

}
