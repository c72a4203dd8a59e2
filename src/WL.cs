using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Utility;
using Game.Type;
using Game.Download;

using PrisaVio_DLL.DebugLog;

public static class WL
{
    public static bool GameClosed = false;

    static DateTime m_tNowTime = DateTime.Now;

    public static Rect MainCamRC = new Rect(0, 0, 0, 0);

    static CGame m_cGame = null;
    static CDebugLog m_cDbgLog = null;

    static Dictionary<string, int> dj;

    // 物件是否存在(已銷毀的物件視為不存在)
    public static bool IsObject(UnityEngine.Object oObj)
    {
        return oObj != null;
    }

    public static bool IsDebug
    {
        get
        {
            return false;
        }
    }

    //是否使用本機GSIP(Edit期時設為TRUE)
    public static bool IsDeveLocalGSIp
    {
        get
        {
            if (GameManager == null)
                return false;

            return GameManager.useLocalGSIp;
        }
    }

    //是否使用本機下載PATH(Edit期時設為TRUE)
    public static bool IsDeveDownloadUrl
    {
        get
        {
            if (GameManager == null)
                return false;

            return GameManager.devDownloadUrl;
        }
    }

    //是否使用本機EditorData，可讀取到正在修改中但還沒有推上Server的資料(Edit期時設為TRUE)
    public static bool IsDeveUseEditorData
    {
        get
        {
            if (GameManager == null)
                return false;

            return GameManager.loadEditorData;
        }
    }

    public static bool IsDeveUseEditorPrefabs
    {
        get
        {
            if (GameManager == null)
                return false;

            return GameManager.loadEditorPrefabs;
        }
    }

    public static bool IsDeveUseResourceFightLightData
    {
        get
        {
            if (GameManager == null)
                return false;

            return GameManager.loadEditorFightLightData;
        }
    }

    public static bool IsDeveUse3DFightLight
    {
        get
        {
            if (GameManager == null)
                return false;

            return GameManager.load3dFightlight;
        }
    }

    public static bool IsDeveAutoLoginLastIP
    {
        get
        {
            if (GameManager == null)
                return false;

            return GameManager.deveAutoLoginSameIP;
        }
    }

    public static bool AlwaysShowOtherPlayer
    {
        get
        {
            if (GameManager == null)
                return false;

            return GameManager.deveShowAllOtherPlayers;
        }
    }

    //是否要顯示Log訊息在螢幕上
    public static bool ShowDebugOnScreen
    {
        get
        {
            if (GameManager == null)
                return IsDebug;

            return GameManager.fShowDebugLogOnScreen;
        }
    }

    //是否要記Data LoadInLog
    public static bool LogDataLoad
    {
        get
        {
            if (GameManager == null)
                return false;

            return GameManager.fLogDataLoad;
        }
    }

    public static bool LogMemoryMsg
    {
        get
        {
            if (GameManager == null)
                return false;

            return GameManager.LogMemoryState;
        }
    }

    //是否要記ConnectLog
    public static bool IsDeveLogConnect
    {
        get
        {
            if (GameManager == null)
                return false;

            return GameManager.LogConnect;
        }
    }

    //是否要記PacketsLog
    public static bool IsDeveLogPackets
    {
        get
        {
            if (GameManager == null)
                return false;

            return GameManager.LogAllPacket;
        }
    }

    //是否要記DownloadLog
    public static bool IsDeveLogDownload
    {
        get
        {
            if (GameManager == null)
                return false;

            return GameManager.LogDownload;
        }
    }


    //是否要記DownloadLog(細節)
    public static bool IsDeveLogDownDetail
    {
        get
        {
            if (GameManager == null)
                return false;

            return GameManager.logDeepDownload;
        }
    }

    //是否要記Guide走路的LOG
    public static bool IsDeveLogGuidePath
    {
        get
        {
            if (GameManager == null)
                return false;

            return GameManager.logGuidePath;
        }
    }

    //是否要顯示事件狀態
    public static bool isDeveShowEventFlags
    {
        get
        {
            if (GameManager == null)
                return false;

            return GameManager.deveShowEventStatus;
        }
    }

    //是否要顯示PATHFIND狀態
    public static bool IsDeveShowPathFind
    {
        get
        {
            if (GameManager == null)
                return false;

            return GameManager.deveShowPathFindInfo;
        }
    }

    public static bool IsDeveShowPPLPos
    {
        get
        {
            if (GameManager == null)
                return false;

            return GameManager.deveShowPlayerPos;
        }
    }

    public static bool IsDeveShowFollowNpcInfo
    {
        get
        {
            if (GameManager == null)
                return false;

            return GameManager.deveShowFNpcInfo;
        }
    }

    public static bool IsDeveShowMapNpcMoveInfo
    {
        get
        {
            if (GameManager == null)
                return false;

            return GameManager.deveShowMapNpcMoveInfo;
        }
    }

    public static bool IsDeveLogFight
    {
        get
        {
            if (GameManager == null)
                return false;

            return GameManager.LogFightDebug;
        }
    }

    public static bool IsDeveShowTrafficInfo
    {
        get
        {
            if (GameManager == null)
                return false;

            return GameManager.deveShowTrafficInfo;
        }
    }

    public static bool IsDeveShowLoadingPicNeed
    {
        get
        {
            if (GameManager == null)
                return false;

            return GameManager.deveShowLoadingPicNeedSrc;
        }
    }

    public static bool IsDeveShowLoginState
    {
        get
        {
            if (GameManager == null)
                return false;

            return GameManager.deveShowLoginState;
        }
    }

    public static bool IsDeveShowFPS
    {
        get
        {
            if (GameManager == null)
                return false;

            return GameManager.deveShowFPS;
        }
    }

    public static bool IsDeveShowGSIp
    {
        get
        {
            if (GameManager == null)
                return false;

            return GameManager.deveShowGSIp;
        }
    }


    public static bool IsNoShrinkPath
    {
        get
        {
            if (GameManager == null)
                return false;

            return GameManager.isNoShrinkPath;
        }
    }


    public static DateTime RealTimeNow
    {
        set
        {
            m_tNowTime = value;
        }
        get
        {
            return m_tNowTime;
        }
    }


    public static CGame GameManager
    {
        get
        {
            if (m_cGame == null)
            {
                if (GameClosed == true)
                {
                    return null;
                }
                //取得Game物件
                GameObject oGme = GameObject.Find("Game");

                if (oGme != null)
                {
                    m_cGame = oGme.GetComponent<CGame>();

                    if (m_cGame == null)
                        m_cGame = oGme.AddComponent<CGame>();
                }
            }

            return m_cGame;
        }
    }
    //簡易判斷是否已經登入到GAME中
    public static bool IsInGame
    {
        get
        {
            return GameManager != null ? GameManager.InGame : false;
        }
    }

    public static Cplayer InGamePlayer
    {
        get
        {
            return GameManager != null && GameManager.HumManage != null ? GameManager.HumManage.GetInGamePlayer() : null;
        }
    }

    public static CDebugLog DebugLog
    {
        get
        {
            if (m_cDbgLog == null && GameClosed == false)
            {
                m_cDbgLog = G_ScreenLog.CreateOneDebugLog("WL_DebugLogObj", 5, 10);
                GameObject.DontDestroyOnLoad(m_cDbgLog.gameObject);
            }

            return m_cDbgLog;
        }
    }

    public static void DestroyDebugLogObj()
    {
        if (m_cDbgLog != null)
        {
            g_Func.DestroyAndGC(m_cDbgLog.gameObject, false, false, false);
        }
    }

    /// <summary>
    /// 呼叫下載，如果已經在Downloading中的話會return目前的物件,,var..因為可能HttpDownload或ResUrlDownload
    /// </summary>
    /// <param name="strDownloadFileName">要下載的檔名</param>
    /// <param name="strUrlSubDir">要在URL下載的路徑(ex:http://Domain/strUrlSubDir</param>
    /// <param name="bUseCache">是否使用CACHE的方式下載</param>
    /// <param name="bPacked">是否要以READBYTE方式讀出剛下載下來的物件</param>
    /// <param name="iUseType">呼叫的原因(看記錄表的USETYPE欄位)，用於做進度標記用</param>
    public static CBaseDownloadObj CallDownload(string strDownloadFileName, string strUrlSubDir, E_DownloadType eDType, bool bPacked, int iUseType, bool bUseCache)
    {
        if (string.IsNullOrEmpty(strDownloadFileName))
            return null;

        strDownloadFileName = strDownloadFileName.Trim();

        //檢查...
        if (CommDownloadAboutCheck(strDownloadFileName) == false)
            return null;


        if (GameManager.CheckCanDownload(strDownloadFileName) == false)
            return null;

        //起始下載
        if (IsDeveLogDownDetail)
        {
            WL.DebugLog.AddLog(g_Func.GetTraceMethodName(6));
        }
        //使用Dowload模組下載
        CBaseDownloadObj rBaseDObj = GameManager.DownloadManager.gGetDownloadingObj(strDownloadFileName);
        if (rBaseDObj != null)
        {
            return rBaseDObj;
        }

        return GameManager.DownloadManager.StartNewDownload(strDownloadFileName, strUrlSubDir, eDType, bPacked, iUseType, bUseCache, false);
    }

    public static CBaseDownloadObj CallDownload(string strDownloadFileName, string strUrlSubDir, int iUseType = 0)
    {
        return CallDownload(strDownloadFileName, strUrlSubDir, E_DownloadType.SinglePrefab, true, iUseType, true);
    }

    /// <summary>
    /// 取消下載中，如果目前EVENT有做下載，請在EVENT離開時執行此方法中止
    /// </summary>
    /// <param name="strDownloadFileName">下載的資料</param>
    public static bool CancelDownload(string strDownloadFileName)
    {
        if (CommDownloadAboutCheck(strDownloadFileName) == false)
            return false;

        bool result = GameManager.DownloadManager.CancelOneDownload(strDownloadFileName);

        if (result)
        {
            //如果有檢查到已經放棄下載則作記錄
            if (WL.IsDeveLogDownload)
            {
                DebugLog.AddLog(strDownloadFileName + "取消下載");
            }
        }

        return result;
    }


    /// <summary>
    /// 呼叫直接使用WWW的GETWWW方法下載物件，不會下載後存到快取中
    /// </summary>
    /// <param name="strFullPathFileName">全路徑</param>
    /// <param name="eDType">物件類型</param>
    /// <param name="bPacked">是否以PACKED的WWW方法讀出物件</param>
    /// <param name="iUseType"> 使用類別</param>
    public static CBaseDownloadObj CallDirectWWW(string strFullPathFileName, E_DownloadType eDType, bool bPacked, int iUseType)
    {
        //檢查...
        if (CommDownloadAboutCheck(strFullPathFileName) == false)
            return null;

        //起始下載
        return GameManager.DownloadManager.StartNewDownload(strFullPathFileName, string.Empty, eDType, bPacked, iUseType, false, true);
    }

    //檢查是否正常
    private static bool CommDownloadAboutCheck(string strFileName)
    {
        if (strFileName == "0")
            return false;

        if (string.IsNullOrEmpty(strFileName))
            return false;

        if (GameManager == null)
            return false;


        if (GameManager.DownloadManager == null)
            return false;


        return true;
    }

    //判斷是否為要打鬥中
    public static bool IsFighting
    {
        get { return CFightManager.PlayerWarType != E_WarType.War_None; }
    }

    //取的CAM物件
    static GameObject m_oCamera = null;
    public static GameObject CameraObj
    {
        get
        {
            if (!m_oCamera)
            {
                //取得CameraObj
                Transform r = null;
                if (GameRootObj != null)
                {
                    r = GameRootObj.transform.FindChild("Camera");
                    if (r != null)
                    {
                        m_oCamera = r.gameObject;
                    }
                }

                if (!m_oCamera && FormRoot != null)
                {
                    r = FormRoot.transform.FindChild("Camera");
                    if (r)
                    {
                        m_oCamera = r.gameObject;
                    }
                }
            }
            return m_oCamera;
        }
        set
        {
            m_oCamera = value;
        }
    }

    static Camera m_cCam = null;
    public static Camera MainCamera
    {
        get
        {
            //取得Camera物件
            if (!m_cCam && CameraObj != null)
            {
                m_cCam = CameraObj.GetComponent<Camera>();
            }
            return m_cCam;
        }
    }

    public static GameObject GameRootObj
    {
        get
        {
            return GameObject.Find("UI Root");
        }
    }

    public static GameObject FormRoot
    {
        get
        {
            return GameObject.Find("UI Root_Form");
        }
    }

    public static GameObject InstanceGameObject(string strObjName, GameObject oParent = null)
    {
        GameObject oInst = null;
        GameObject oNoLightInst = null;

        if (GameManager != null)
        {
            if (string.Equals(strObjName, "se_TalkMsgFormPlus"))
                oInst = GameManager.sysMsgForm;
        }

        E_SrcFrom eSrcFrom = E_SrcFrom.None;

        //嘗試載入Downloaded
        if (!oInst && GameManager && GameManager.StreamManager)
        {
            oInst = GameManager.StreamManager.GetPrefabObj(strObjName, true);
            if (oInst != null)
            {
                AddNeedFreeOnLoadLevelName(oInst.name);
                eSrcFrom = E_SrcFrom._Download;
            }
        }

        //如果沒有再自己載入...
        if (!oInst)
        {
            oInst = (GameObject)UnityEngine.Resources.Load("Prefabs/" + strObjName);

            if (oInst)
            {
                eSrcFrom = E_SrcFrom._Download;
            }
        }

        try
        {
            if (oInst != null)
            {
                if (!oParent)
                {
                    oParent = CameraObj;
                }

                //UI Root可吃到外面的分辨率了, 所以設為400(因為scale vertical為9)~~
                RGameStatus r = GameManager.CurrGameStatus;

                if (r.SceneStatus == E_GameScene.Fight)
                {
                    switch (strObjName)
                    {
                    case "Form_Equipment":
                    case "Form_Skills":
                    case "Form_Compound":
                    case "Form_Group":
                    case "Form_System":
                    case "Form_BattleSkill":
                    case "Form_AutoPlay":
                        {
                            oParent = UICamera.currentCamera.gameObject;
                            oNoLightInst = NGUITools.AddChild(oParent, oInst);
                            oNoLightInst.name = strObjName;
                            oNoLightInst.transform.localPosition = new Vector3(oInst.transform.localPosition.x, oInst.transform.localPosition.y, 400f);
                                
                            return oNoLightInst;
                        }
                    }
                }

                oNoLightInst = NGUITools.AddChild(oParent, oInst);
                oNoLightInst.name = strObjName;
                oNoLightInst.transform.localPosition = oInst.transform.localPosition;
                oNoLightInst.transform.localRotation = oInst.transform.localRotation;
                return oNoLightInst;
            }

            return null;
        }
        finally
        {
            //若為resource記得將其釋放, 開發期間不做
#if !LINEZSYNCAPK
            if (oInst && eSrcFrom == E_SrcFrom._Resource)
            {
                Resources.UnloadAsset(oInst);
            }
#endif
        }
    }

    //需要特別釋放的ON LOAD LEVEL物件
    private static List<string> FNeedFreeOnLoadlevelNameList = new List<string>();
    private static void AddNeedFreeOnLoadLevelName(string strObjName)
    {
        if (FNeedFreeOnLoadlevelNameList == null)
            FNeedFreeOnLoadlevelNameList = new List<string>();

        if (FNeedFreeOnLoadlevelNameList.Contains(strObjName) == false)
            FNeedFreeOnLoadlevelNameList.Add(strObjName);
    }

    public static void OnCompleteLoadlevelFreeOld()
    {
        if (FNeedFreeOnLoadlevelNameList == null)
            return;

        if (GameManager == null || GameManager.StreamManager == null)
            return;

        int p = FNeedFreeOnLoadlevelNameList.Count;

        if (p <= 0)
            return;

        for (int i = 0; i < p; i++)
        {
            GameManager.StreamManager.FreeDownloadedStream(FNeedFreeOnLoadlevelNameList[i]);
        }
        FNeedFreeOnLoadlevelNameList.Clear();
    }

    public static void DoOnceGC(bool bUnload)
    {
        if (GameManager.StreamManager != null)
        {
            GameManager.StreamManager.ClearNeedDeleteStreams();
        }

        g_Func.DoOnceTryReleaseMem(bUnload);
    }

    //短效果音
    public static void PlaySEB(string strSEBName)
    {
        if (GameManager.AudioManage != null)
        {
            GameManager.AudioManage.PlaySEB(strSEBName);
        }
    }

    //背景音效
    public static void PlayBGM(string strBGMName)
    {
        if (GameManager.AudioManage != null)
        {
            GameManager.AudioManage.PlayBGM(strBGMName);
        }
    }

    public static void StopBGM()
    {
        if (GameManager.AudioManage != null)
        {
            GameManager.AudioManage.StopBGM();
        }
    }

    public static bool isInScreen(Rect rChkRect)
    {
        return MainCamRC.Overlaps(rChkRect);
    }
}
