/*
 * Runs WWW downloads keyed by file name. It caps how many run at once and sends extra requests to
 * a CWaitDownloadManager component on the same GameObject. Each Update frame polls active records,
 * averages their progress, and runs the success or failure callback for records whose status
 * changed. It then destroys finished records in one batch, moves waiting entries into free slots
 * and feeds one line from a background file list. Failed downloads are retried from the cache or
 * the remote server up to TryReDownloadLimit, and StartNewDownload refuses names on the
 * failed-names list. Initialize is expected to run before StartNewDownload, since it creates the
 * lists and the waiting component those paths read.
 */
using System.Collections.Generic;
using System.IO;
using System;
using System.Collections;
using Game.Type;
using Game.Utility;
using Game.Data;
using UnityEngine;
namespace Game.Download
{
    /// <summary>
    /// 下載管理物件
    /// </summary>
    public class CDownloadManager : MonoBehaviour
    {
        #region Define Value
        /// <summary>
        /// 預設下載路徑
        /// </summary>
        private const string C_Default_DownloadPath = "http://192.168.36.56/forDownloads/";

        /// <summary>
        /// 預設Android下載目錄
        /// </summary>
        private const string C_DownPathAdd_ANDROID = "Android/";
        /// <summary>
        /// 預設Android-MP4下載目錄
        /// </summary>
        public const string C_DownPathAdd_ANDROID_mp4 = "mp4/";

        /// <summary>
        /// 預設iOS下載目錄
        /// </summary>
        private const string C_DownPathAdd_IPHONE = "iPhone/";
        /// <summary>
        /// 預設PC下載目錄
        /// </summary>
        private const string C_DownPathAdd_PC = "PC/";
        

        /// <summary>
        /// 預設Unity下載檔案附檔名(.unity3d)
        /// </summary>
        private const string C_Default_UnityDownNameTail = ".unity3d";

        /// <summary>
        /// 0-版號檔下載失敗後的重新下載次數
        /// </summary>
        private const byte C_ZeroVerFileRetryNum = 1;
        /// <summary>
        /// 顯示下載過程最大進度值
        /// </summary>
		private const float C_MaxShowDownloadProgress = 99f;
        /// <summary>
        /// 管理物件最大可同時下載的檔案數
        /// </summary>
        private const int C_MaxDownloadPerManager = 50;
        /// <summary>
		/// 大於30次檔案無法下載的話就不下載了
        /// </summary>
        private const int C_MaxNotFileExistsRedownload = 30;
        /// <summary>
		/// 正在下載的檔案數超過此值時,暫不從全部檔案清單取出檔案下載
        /// </summary>
        private const float C_MaxAllFileWait = 5;
		#endregion
        #region Local Value
        /// <summary>
        /// 正在下載的紀錄
        /// </summary>
        private Dictionary<string, COneDownloadRec> m_tDownloadingMap;
        /// <summary>
        /// 等待下載的管理物件
        /// </summary>
        private CWaitDownloadManager m_cWaitingDownloadMgr;
        /// <summary>
        /// 每次更新暫時對狀態有更改或下載完成的檔名紀錄
        /// </summary>
        private List<string> m_tTempRecList;
        /// <summary>
        /// 紀錄檔用的列舉器
        /// </summary>
        private Dictionary<string, COneDownloadRec>.Enumerator FEnuList;
        /// <summary>
        /// 下載失敗且重試後仍然無法下載的檔名清單
        /// </summary>
        private List<string> m_aryFailedNames;
        /// <summary>
        /// 不管重試幾次都要執行下載的檔名清單
        /// </summary>
        private List<string> m_aryAlwaysDownloadNames;
        /// <summary>
        /// 開發版本URL檔名路徑
        /// </summary>
        private string m_strDevelopUrlPath;
        /// <summary>
        /// 正式版本URL檔名路徑
        /// </summary>
        private string m_strOfficialUrlPath;
        /// <summary>
        /// 允許的重試次數(若為0就不重新下載)
        /// </summary>
        private byte m_byRedownloadAllowTimes;
        /// <summary>
        /// 暫停將下載等待檔案更新載入物件
        /// </summary>
        private bool m_bPauseUpWaitToDownload;
        /// <summary>
        /// 本步驟要清除的下載檔名清單
        /// </summary>
        private List<string> m_tDelNameList;
        /// <summary>
        /// 下載進度快取
        /// </summary>
        private float m_fDownloadProgress;
        /// <summary>
        /// 當物件下載並放入快取後的執行處理方法
        /// </summary>
        private FuncAfterDownloadDo m_tHandleAfterDownload;
        /// <summary>
        /// 當物件全部下載並重試失敗後執行的方法
        /// </summary>
        private FuncAfterDownloadDo m_tHandleAfterFailureDownload;
        /// <summary>
        /// Client端使用的下載路徑紀錄物件
        /// </summary>
        private CDownloadUrlPathData m_cDataScript;
        /// <summary>
        /// 可以同時下載物件的最大值,理論上網路頻寬要足夠才會有效果(一般不同時處理超過20個檔案下載)
        /// </summary>
        private ushort m_wMaxDownloadPerOnceUpdate = C_MaxDownloadPerManager;
        /// <summary>
        /// 預載檔案總數, 由遊戲控制端需要下載的檔案清單
        /// </summary>
        public int DownloadAllFileCount;

        /// <summary>
        /// 預載檔案清單, 由遊戲控制端需要下載的檔案清單
        /// </summary>
        public ArrayList DownloadAllFileList = new ArrayList();
        /// <summary>
        /// 未完成下載檔案數達閥值, 則不再做下載.
        /// </summary>
        private int m_iDoCompletePerOnceUpd = 1;
        #endregion
        #region Property
        /// <summary>
        /// 目前同時下載數量限制值
        /// </summary>
        public ushort MaxDownloadPerOnceUpdate
        {
            get { return m_wMaxDownloadPerOnceUpdate; }
            // Only SetMaxDownloadPerOnceUpdate writes this, and it clamps the value to
            // 1..C_MaxDownloadPerManager first.
            private set
            {
                if (m_wMaxDownloadPerOnceUpdate == value)
                    return;
                m_wMaxDownloadPerOnceUpdate = value;
            }
        }
        /// <summary>
        /// 下載URL管理物件
        /// </summary>
        private CDownloadUrlPathData UsedURLData
        {
            // Caches WL.GameManager.DownloadUrlPathData on first success. While GameManager or
            // that data is null the lookup is repeated on each access and the result is null.
            get
            {
                if (m_cDataScript == null && WL.GameManager != null)
                    m_cDataScript = WL.GameManager.DownloadUrlPathData;
                return m_cDataScript;
            }
        }
        /// <summary>
        /// 取得或設定目前使用下載路徑
        /// </summary>
        public string DownloadUrlPath
        {
            // Rebuilt on every read. It picks the develop or official base path by
            // WL.IsDeveDownloadUrl, makes sure it ends with a slash, then appends the platform
            // folder, so a base ending in "dl" becomes "dl/PC/". The chosen path must be non-null,
            // or the LastIndexOf call throws; it stays null until LoadUrlPathFromFile or
            // SetInUseUrlPath assigns it.
            get
            {
				string strResult = null;
				if(WL.IsDeveDownloadUrl)
					strResult = m_strDevelopUrlPath;
				else
					strResult = m_strOfficialUrlPath;

                if(strResult.LastIndexOf("/") != strResult.Length - 1)
                {
                    strResult += "/";
                }
				
                strResult += DefineHackedSubDir;
                return strResult;
            }
        }
        /// <summary>
        /// 依平台回傳下載的附加路徑
        /// </summary>
        private string DefineHackedSubDir
        {
            // Returns the PC folder on every platform; this is always the last segment of
            // DownloadUrlPath.
            get
            {
                return C_DownPathAdd_PC;
            }
        }
        /// <summary>
        /// 正在下載的物件紀錄
        /// </summary>
        private Dictionary<string, COneDownloadRec> DownloadingMap
        {
            // Creates the map on first access, so this property never returns null.
            get
            {
                if (m_tDownloadingMap == null)
                {
                    m_tDownloadingMap = new Dictionary<string, COneDownloadRec>();
                    m_tDownloadingMap.Clear();
                }
                return m_tDownloadingMap;
            }
        }
        /// <summary>
        /// 正在下載的紀錄數量
        /// </summary>
        public Int32 NowDownloadingCount
        {
            get
            {
                if (DownloadingMap == null)
                    return 0;
                return DownloadingMap.Count;
            }
        }
        /// <summary>
        /// 管理物件內所有的數量
        /// </summary>
        public int MgrTotalCount 
        {
            // Active records plus entries still in the waiting queue.
            get
            {
                int iResult = NowDownloadingCount;
                if (NowWaitingManager != null)
                    iResult += NowWaitingManager.WaitingCount;
                return iResult;
            }
        }
        /// <summary>
        /// 等待下載的管理物件
        /// </summary>
        public CWaitDownloadManager NowWaitingManager
        {
            // Falls back to a component lookup on this GameObject when the field is unset;
            // Initialize assigns a freshly added component instead.
            get
            {
                if (m_cWaitingDownloadMgr == null)
                    m_cWaitingDownloadMgr = gameObject.GetComponent<CWaitDownloadManager>();
                return m_cWaitingDownloadMgr;
            }
        }
        /// <summary>
        /// 所有物件在下載過程中的總進度值
        /// </summary>
		public float DownloadProgress
        {
            // Caps the reported value at C_MaxShowDownloadProgress; the stored value is the
            // average that UpdateAllObjStatus computes.
            get { return Mathf.Min(m_fDownloadProgress, C_MaxShowDownloadProgress); }
            private set { m_fDownloadProgress = value; }
        }
        /// <summary>
        /// 是否暫停將即將要下載的檔案(但已在等待佇列中的不影響要不要下載)
        /// </summary>
        public bool PauseNewDownload
        {
            // When true, StartNewDownload queues new requests instead of starting them, and
            // DoUpNowWaitingToDownload promotes nothing.
            get { return m_bPauseUpWaitToDownload; }
            set { m_bPauseUpWaitToDownload = value; }
        }
        /// <summary>
        /// 允許重新下載次數
        /// </summary>
        public Byte TryReDownloadLimit
        {
            get
            {
                return m_byRedownloadAllowTimes;
            }
            private set
            {
                m_byRedownloadAllowTimes = value;
            }
        }
        /// <summary>
        /// 刪除列表
        /// </summary>
        protected List<string> DelNameList 
        {
            get
            {
                if (m_tDelNameList == null)
                    m_tDelNameList = new List<string>();
                return m_tDelNameList;
            }
        }
        #endregion

        void Awake()
        {
            // Half the processor count, never below 1: 8 cores give 4, 1 core gives 1.
            m_iDoCompletePerOnceUpd = Mathf.Max(1, SystemInfo.processorCount / 2);
        }

        #region Public Do Method
        /// <summary>
        /// 設定初始值
        /// </summary>
        public void Initialize(byte byMaxRedownload, FuncAfterDownloadDo tAfterFunc, FuncAfterDownloadDo tFailureDownFunc)
        {
            // The order matters: the temp list must exist before ClearDownloadingObj, which clears
            // it.
            TryReDownloadLimit = byMaxRedownload;
            m_tHandleAfterDownload = tAfterFunc;
            m_tHandleAfterFailureDownload = tFailureDownFunc;
            // Each call adds another CWaitDownloadManager component, and the field points at the
            // newest one.
            m_cWaitingDownloadMgr = gameObject.AddComponent<CWaitDownloadManager>();
            m_aryFailedNames = new List<string>();
            m_aryAlwaysDownloadNames = new List<string>();
            m_tTempRecList = new List<string>();
            //設定URL
            LoadUrlPathFromFile();
            ClearDownloadingObj();
        }
        /// <summary>
        /// 當物件結束前將管理的資源全數釋放
        /// </summary>
        private void OnDestroy()
        {
            // Destroys the active records before the lists are released, because
            // ClearDownloadingObj also clears the temp list.
            ClearDownloadingObj();
            if (m_tDownloadingMap != null)
                m_tDownloadingMap = null;
            if (m_tTempRecList != null)
            {
                m_tTempRecList.Clear();
                m_tTempRecList = null;
            }
            if (m_aryFailedNames != null)
            {
                m_aryFailedNames.Clear();
                m_aryFailedNames = null;
            }
            if (m_aryAlwaysDownloadNames != null)
            {
                m_aryAlwaysDownloadNames.Clear();
                m_aryAlwaysDownloadNames = null;
            }
            CGame.LeaveScreenPermentMsg(this);
        }
        /// <summary>
        /// 全部的下載都一律歸零
        /// </summary>
        private void ClearDownloadingObj()
        {
            // Destroys every active record through g_Func.DestroyAndGC, then empties the map and
            // the changed-name list. The shared FEnuList enumerator is disposed before the map is
            // cleared.
            if (DownloadingMap == null || DownloadingMap.Count <= 0)
                return;
            FEnuList = DownloadingMap.GetEnumerator();
            COneDownloadRec cDelScrpit = null;
            while (FEnuList.MoveNext())
            {
                cDelScrpit = FEnuList.Current.Value;
                g_Func.DestroyAndGC(cDelScrpit, false, false, false);
                cDelScrpit = null;
            }
            FEnuList.Dispose();
            m_tTempRecList.Clear();
            DownloadingMap.Clear();
        }
        /// <summary>
        /// 取得要把指定檔名下載下來的資料
        /// </summary>
        private void LoadUrlPathFromFile()
        {
            // On a missing URL object, or when its Initialize returns false, both paths keep their
            // previous values.
            if (UsedURLData == null)
                return;
			else
			{
				if(!UsedURLData.Initialize())
					return;
			}
			m_strDevelopUrlPath = UsedURLData.GetDownloadUrlPath(E_UrlPathAreaType.DEVELOP);
			// The official path is the one for the HK area type.
			m_strOfficialUrlPath = UsedURLData.GetDownloadUrlPath(E_UrlPathAreaType.HK);
			DoLogMsg("Set Official path = "+m_strOfficialUrlPath);
        }
        
        #endregion
        
        #region Private Do Method
        /// <summary>
        /// 取得完整的下載資料
        /// </summary>
        /// <param name="strFileName"></param>
        /// <param name="strUrlSubDir"></param>
        /// <param name="bIsFullPath"></param>
        /// <param name="bPacked"></param>
        /// <returns></returns>
        private string GetFileFullUrlName(string strFileName, string strUrlSubDir, bool bIsFullPath, bool bPacked)
        {
            // Joins the base URL, the subfolder and the name. With the packed flag, ".unity3d" is
            // added, so "Sword" with subfolder "Weapons/" becomes DownloadUrlPath +
            // "Weapons/Sword.unity3d". A full-path name gets no prefix, and a name that already
            // contains the base URL is not prefixed twice. The tail is added only when it is not
            // already present.
            string strDownloadPath = strFileName;
            if (strUrlSubDir == null)
                strUrlSubDir = string.Empty;
            //將檔名作合併與判斷
            if (!bIsFullPath && strDownloadPath.IndexOf(DownloadUrlPath) < 0)
            {
                strDownloadPath = DownloadUrlPath + strUrlSubDir + strDownloadPath;
                if (WL.IsDeveLogDownload && WL.IsDebug)
                    WL.DebugLog.AddLog(strFileName + " 下載路徑=" + DownloadUrlPath + strUrlSubDir);
            }

            if (bPacked && strDownloadPath.IndexOf(C_Default_UnityDownNameTail) < 0)
                strDownloadPath += C_Default_UnityDownNameTail;
            
            return strDownloadPath;
        }
        /// <summary>
        /// 找尋下載的物件群中是否有同檔名的下載物件(無此檔名則會回傳空值)
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        private COneDownloadRec FindDownloading(string strFileName)
        {
            if (DownloadingMap == null)
                return null;
            if (!DownloadingMap.ContainsKey(strFileName))
                return null;
            return DownloadingMap[strFileName];
        }
        /// <summary>
        /// 依檔名en群組中尋找是否有對應的物件
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        private CBaseDownloadObj FindOneInDownloadSystem(string strFileName)
        {
            // Looks in the active map first, then in the waiting queue, so a name in either is
            // reported.
            CBaseDownloadObj cResult = FindDownloading(strFileName);
            if (cResult == null && NowWaitingManager != null)
                cResult = NowWaitingManager.FindOne(strFileName);
            return cResult;
        }
        /// <summary>
        /// 放入下載剃物件中
        /// </summary>
        /// <param name="tNewData"></param>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        private CBaseDownloadObj AddOneToWaitingRec(string strFileName, string strSubDir, E_DownloadType eType, bool bPacked, int iUseType, bool bUseCache, bool bIsFullPath)
        {
            // Needs NowWaitingManager to be non-null.
            return NowWaitingManager.AddOneWaiting(strFileName, strSubDir, eType, bPacked, iUseType, bUseCache, bIsFullPath);
        }
        /// <summary>
        /// 下載一個物件
        /// </summary>
        /// <param name="strFileName"></param>
        private COneDownloadRec DoDownloadOne(string strFileName, string strUrlSubDir, E_DownloadType eDType, bool bPacked, int iUseType, bool bUseCache, bool bIsFullPath)
        {
            // Returns the existing record when the name is already active, so one file never gets
            // two WWW requests.
            if (string.IsNullOrEmpty(strFileName))
                return null;
            //檢查此檔案有無下載過
            COneDownloadRec cResult = FindDownloading(strFileName);
            if (cResult != null)
                return cResult;
            WWW wwwResult = null;
            try
            {
                string strDownloadPath = GetFileFullUrlName(strFileName, strUrlSubDir, bIsFullPath, bPacked);
                if (eDType == E_DownloadType.SinglePrefab && WL.IsDeveUseEditorPrefabs)
                {
                    // Editor prefab mode reads a local ".prefab" under
                    // Application.dataPath/forDownloads, ignoring the base URL and the packed
                    // flag.
                    string strLocalPath = "file://" + Application.dataPath + "/forDownloads/" + strUrlSubDir + strFileName + ".prefab";
                    DoLogMsg("開始下載(本地): " + strFileName);
                    wwwResult = new WWW(strLocalPath);
                }   
                else if (!bUseCache)
                {
                    DoLogMsg("開始下載(遠端): " + strFileName);
                    wwwResult = new WWW(strDownloadPath);
                }   
                else
                {
                    // Version and CRC come from the package version manager; Unity's
                    // LoadFromCacheOrDownload reuses a cached copy whose version matches.
                    int iVersion = GetFileVersion(strFileName);
                    uint iCRC = GetFileCRC(strFileName);
                    DoLogMsg("開始下載(快取): " + strFileName + ", 版本號:" + iVersion);
                    wwwResult = WWW.LoadFromCacheOrDownload(strDownloadPath, iVersion, iCRC);
                }
            }
            catch (System.Exception e)
            {
                // Any exception during setup leaves nothing in the map and returns null to the
                // caller.
                DoLogMsg(e);
                if (wwwResult != null)
                {
                    wwwResult.Dispose();
                    wwwResult = null;
                }
                return null;
            }

            if (wwwResult != null)
            {
                cResult = COneDownloadRec.Create(strFileName, strUrlSubDir, wwwResult, eDType, iUseType, bUseCache, bPacked, bIsFullPath);
                // The key is the bare file name without its subfolder, so the same name in two
                // subfolders shares one slot.
                DownloadingMap.Add(strFileName, cResult);
            }
            return cResult;
        }
        /// <summary>
        /// 下載一個物件由預設的下載路徑下載
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        private COneDownloadRec DoDownloadOne(string strFileName, string strSubDir, E_DownloadType eDType, bool bPacked, int iUseType, bool bUseCache)
        {
            // Same as the main overload with the full-path flag off.
            return DoDownloadOne(strFileName, strSubDir, eDType, bPacked, iUseType, bUseCache, false);
        }
        /// <summary>
        /// 增加一筆檔名到永久不下載的清單中(超過可重新下載的數量後加入)
        /// </summary>
        /// <param name="cRec"></param>
        private void AddOneFileNameToNeverDownloadList(COneDownloadRec cRec)
        {
            // Names marked always-download get their redownload flags cleared instead of being
            // blacklisted. Other names are added only once FileNotFoundCount reaches
            // TryReDownloadLimit or RedownloadCount reaches C_MaxNotFileExistsRedownload. With a
            // limit of 3, counts of 2 and 5 return early, while a FileNotFoundCount of 3 lists the
            // name.
            if (cRec == null)
                return;
            string strDownloadFileName = cRec.DownloadFileName;
            //增加永不下載的檔案(因為固定在配置版號檔清單中,要及時更新遊戲版本號. 因不能更新故清空)
            if (m_aryAlwaysDownloadNames.IndexOf(strDownloadFileName) >= 0)
            {
                cRec.DoForceClearCanRedownloadFlags();
                return;
            }
            //檔案不存在的檔名才加入無法下載清單
            if (cRec.FileNotFoundCount < TryReDownloadLimit && cRec.RedownloadCount < C_MaxNotFileExistsRedownload)
                return;
            //不是已經存在的才加入黑名單
            if (m_aryFailedNames.IndexOf(strDownloadFileName) < 0)
            {
                m_aryFailedNames.Add(strDownloadFileName);
                DoLogMsg("檔案" + strDownloadFileName + "已經列入本次遊戲永不下載清單");
            }
        }
        /// <summary>
        /// 依設定值決定是否要用log記錄對應字串資訊
        /// </summary>
        /// <param name="message"></param>
        private void DoLogMsg(object message)
        {
            // Logs only when download logging and debug mode are both on.
            if (!WL.IsDeveLogDownload)
                return;
            if (WL.IsDebug)
                WL.DebugLog.AddLog(message.ToString());
        }
        /// <summary>
        /// 取得系統設定檔中指定名稱的版號
        /// </summary>
        /// <param name="strDownloadFileName"></param>
        /// <returns></returns>
        private int GetFileVersion(string strDownloadFileName)
        {
            // Strips ".unity3d" from the name before the lookup, so "Hero.unity3d" is looked up as
            // "Hero". Without a version manager the version is 1.
            if (WL.GameManager.PackageVersionManager == null)
                return 1;
            return WL.GameManager.PackageVersionManager.GetPackageVersion(strDownloadFileName.Replace(C_Default_UnityDownNameTail, string.Empty));
        }
        /// <summary>
        /// 取得系統設定檔中指定名稱的CRC碼
        /// </summary>
        /// <param name="strDownloadFileName"></param>
        /// <returns></returns>
        private uint GetFileCRC(string strDownloadFileName)
        {
            // Without a version manager the CRC is 0, which tells Unity's cache loader to skip the
            // CRC check.
            if (WL.GameManager.PackageVersionManager == null)
                return 0;
            return WL.GameManager.PackageVersionManager.GetPackageCRC(strDownloadFileName.Replace(C_Default_UnityDownNameTail, string.Empty));
        }
        #endregion
        
        #region MonoBehaviour Methods
        /// <summary>
        /// 每單位時間更新一遍所有的狀態與操作
        /// </summary>
        void Update()
        {
            // Each step relies on the one before it. The status pass fills m_tTempRecList, the
            // finish pass reads it and fills DelNameList, and ClearFinished empties DelNameList.
            // This frees slots that the waiting queue can fill in the same frame.
            UpdateAllObjStatus();
            //向每個下載物件做確認是否已經下載完成功
            DownloadFinishFuncCall();
            //找出是否有下載成功的物件做刪除
            ClearFinished();
            //檢查還有沒有下載物件尚未下載,若有就下載它(若下載筆數已超過上限值則暫緩此步驟)
            DoUpNowWaitingToDownload();

            //Control Client Update Download All File
            UpdateDownloadAllFile();
        }
        /// <summary>
        /// 做物件狀態的傾倒
        /// </summary>
        /// <returns></returns>
        private bool UpdateAllObjStatus()
        {
            // With no active records it returns at once, so DownloadProgress keeps its last value.
            if (NowDownloadingCount <= 0)
                return false;
            m_tTempRecList.Clear();
            // Deleted or complete records count as 1 and errored ones add 0 but stay in the count.
            // Others are polled and add their own progress unless they are _PureUrl. Four records,
            // one complete, one errored and two at 0.5, give (1+0+0.5+0.5)/4 = 0.5.
            DownloadProgress = 0;
            float fTotalProgress = 0;
            
            //對下載群組中的物件做下載進度的讀取
            FEnuList = DownloadingMap.GetEnumerator();
            while (FEnuList.MoveNext())
            {
                if (string.IsNullOrEmpty(FEnuList.Current.Key))
                    continue;
                if (FEnuList.Current.Value.Deleted)
                    fTotalProgress += 1;
                else if ((FEnuList.Current.Value as COneDownloadRec).DownloadStatus == E_DownloadStatus.Complete)
                    fTotalProgress += 1;
                else if ((FEnuList.Current.Value as COneDownloadRec).DownloadStatus == E_DownloadStatus.Error)
                    continue;
                else
                {   
                    E_DownloadStatus eOld = (FEnuList.Current.Value as COneDownloadRec).DownloadStatus;
                    // The CMW call made before the first collected record is paired with
                    // DeleteLast below while nothing has been collected yet.
                    if (m_tTempRecList.Count <= 0)
                        CMW.ListLogMem(true);
                    (FEnuList.Current.Value as COneDownloadRec).DoUpdateDownloadStatus();
                    // Collects a key only when polling moved it to a state other than NotStart or
                    // NotFinish, for example NotFinish to Complete or to Error.
                    if ((FEnuList.Current.Value as COneDownloadRec).DownloadStatus != eOld &&
                        (FEnuList.Current.Value as COneDownloadRec).DownloadStatus != E_DownloadStatus.NotFinish &&
                        (FEnuList.Current.Value as COneDownloadRec).DownloadStatus != E_DownloadStatus.NotStart)
                        m_tTempRecList.Add(FEnuList.Current.Key);
                    if (m_tTempRecList.Count <= 0)
                        CMW.DeleteLast();
                    // A record that errors during this poll adds nothing to the total.
                    if ((FEnuList.Current.Value as COneDownloadRec).DownloadStatus == E_DownloadStatus.Error)
                        continue;
                    if ((FEnuList.Current.Value as COneDownloadRec).DataType != E_DownloadType._PureUrl)
                        fTotalProgress += (FEnuList.Current.Value as COneDownloadRec).DownloadProgress;
                }
            }
            FEnuList.Dispose();
            //計算總比例
            if (DownloadingMap.Count != 0 && fTotalProgress > 0)
                DownloadProgress = fTotalProgress / DownloadingMap.Count;
            // True when at least one record changed state this frame; Update does not read the
            // result.
            return m_tTempRecList.Count > 0;
        }
        /// <summary>
        /// 當物件下載完成後的處理方法
        /// </summary>
        /// <returns></returns>
        private void DownloadFinishFuncCall()
        {
            // Handles only the names the status pass collected. A complete record gets the success
            // callback, if one is set, and is always marked deleted. An errored record is retried,
            // or else marked deleted and handed to the failure callback.
            if (DownloadingMap == null)
                return;
            //沒有正在下載的檔案
            if (NowDownloadingCount <= 0)
                return;
            //沒有檔案需要完成
            if (m_tTempRecList == null || m_tTempRecList.Count <= 0)
                return;

            COneDownloadRec cRec = null;
            try
            {
                int iDoComplete = 0;
                for (int iLoop = 0, iLoopMax = m_tTempRecList.Count; iLoop < iLoopMax; iLoop++)
                {
                    // The dictionary indexer throws on a missing key; the catch below only logs
                    // the error.
                    cRec = DownloadingMap[m_tTempRecList[iLoop]];
                    if (cRec == null || cRec.Deleted)
                        continue;
                    switch (cRec.DownloadStatus)
                    {
                        case E_DownloadStatus.Complete:
                            #region 下載成功 
                            DoLogMsg(cRec.DownloadFileName + "下載成功!");
                            if (m_tHandleAfterDownload != null)
                            {
                                iDoComplete ++;
                                m_tHandleAfterDownload(cRec);
                            }
                            cRec.Deleted = true;
                            break;
                            #endregion
                        case E_DownloadStatus.Error:
                            #region 下載失敗 
                            DoLogMsg(cRec.DownloadFileName + "下載失敗!");
                            if (cRec.CompleteWWW != null)
                                DoLogMsg("錯誤訊息:" + cRec.CompleteWWW.error);
                            //檢查能不能重抓
                            if (!TryRedownloadFailed(cRec))
                            {
                                iDoComplete ++;
                                // Deleted is set before the failure callback runs, so the callback
                                // sees the record as already released.
                                cRec.Deleted = true;
                                if (m_tHandleAfterFailureDownload != null)
                                    m_tHandleAfterFailureDownload(cRec);
                            }
                            break;
                            #endregion
                    }
                    //通知刪除此筆記錄
                    if (cRec.Deleted && !string.IsNullOrEmpty(cRec.DownloadFileName))
                        DelNameList.Add(cRec.DownloadFileName);
                }
                // Clearing stops the same names from being handled again next frame.
                m_tTempRecList.Clear();
            }
            catch (Exception ee)
            {
                WL.DebugLog.LogError("DownloadFinishFuncCall Err: " + ee); 
            }
        }
        /// <summary>
        /// 做所有完成下載後的清理動作(目前發現統一做可提高畫面流暢性)
        /// </summary>
        private void ClearFinished()
        {
            // Walks DelNameList from the end, destroys each named record that is still in the map
            // and removes it. Every name is dropped from the list, including names with no
            // matching record.
            int iCount = DelNameList.Count;
            if (iCount <= 0)
                return;
            string strKey = null;
            COneDownloadRec cDelScrpit = null;
            for (int iLoop = iCount - 1; iLoop >= 0; iLoop--)
            {
                strKey = DelNameList[iLoop];
                if (!string.IsNullOrEmpty(strKey) && DownloadingMap.ContainsKey(strKey))
                {
                    cDelScrpit = DownloadingMap[strKey];
                    g_Func.DestroyAndGC(cDelScrpit, false, false, false);
                    DownloadingMap.Remove(strKey);
                }
                DelNameList.Remove(strKey);
            }
        }
        /// <summary>
        /// 驗證此筆紀錄是否需要並可重試下載一次
        /// </summary>
        /// <param name="cRec"></param>
        /// <returns></returns>
        private bool TryRedownloadFailed(COneDownloadRec cRec)
        {
            // Returns false when retries are disabled, the name is on the failed list or the
            // counts exceed the limit. A version of 0 or less lowers the limit to
            // C_ZeroVerFileRetryNum. With a limit of 3 and a cached file, RedownloadCount 0 to 2
            // reloads from the cache, 3 uses a plain remote WWW, and 4 returns false.
            if (TryReDownloadLimit <= 0)
                return false;
            if (cRec == null)
                return false;
            //1.是否已經列入永不下載清單中
            if (m_aryFailedNames != null && m_aryFailedNames.IndexOf(cRec.DownloadFileName) >= 0)
            {
                DoLogMsg(cRec.DownloadFileName + "下載失敗,但已超過次數故取消重新下載");
                return false;
            }
            string strDownloadPath = null;
            int iVersion = GetFileVersion(cRec.DownloadFileName);
            uint iCRC = GetFileCRC(cRec.DownloadFileName);
            byte iTryLimit = TryReDownloadLimit;
            if (iVersion <= 0)
                iTryLimit = C_ZeroVerFileRetryNum;
            if (cRec.RedownloadCount > iTryLimit || cRec.FileNotFoundCount > iTryLimit)
                return false;
            strDownloadPath = GetFileFullUrlName(cRec.DownloadFileName, cRec.UrlSubDirName, cRec.IsFullPathName, cRec.IsPackedFile);
            WWW tDownRec = null;
            string strDes = string.Empty;
            // The else-if below only runs for cached records whose count is under the limit, so
            // one of the two branches always creates a request.
            if (!cRec.DownToCache || cRec.RedownloadCount >= iTryLimit)
            {
                tDownRec = new WWW(strDownloadPath);
                strDes = "從遠端重新下載" + strDownloadPath;
            }
            else if (cRec.RedownloadCount < iTryLimit)
            {
                tDownRec = WWW.LoadFromCacheOrDownload(strDownloadPath, iVersion, iCRC);
                strDes = "從快取重新下載" + cRec.DownloadFileName;
            }
            // The record is reused with a new request and is not recreated, so it keeps its map
            // key and counters.
            cRec.RestartDownRec(tDownRec, true);
            DoLogMsg(strDes + ",次數:" + cRec.RedownloadCount);
            return true;
        }
        /// <summary>
        /// 依規則判斷是否要將等待佇列中的檔案取出下載
        /// </summary>
        private void DoUpNowWaitingToDownload()
        {
            //暫停不將要下載的檔案更新到下載佇列中
            if (PauseNewDownload)
                return;
            //下載佇列已至最人
            if (MaxDownloadPerOnceUpdate > 0 && NowDownloadingCount >= MaxDownloadPerOnceUpdate)
                return;
            if (NowWaitingManager == null || NowWaitingManager.WaitingCount <= 0)
                return;
            // iLoop rises while WaitingCount falls, so one frame promotes about half the queue.
            // With 6 waiting and free slots, the pairs (0,6), (1,5) and (2,4) run and (3,3) stops,
            // promoting 3.
            for (int iLoop = 0; iLoop < NowWaitingManager.WaitingCount; iLoop++)
            {
                //暫停不將要下載的檔案更新到下載佇列中
                if (MaxDownloadPerOnceUpdate > 0 && NowDownloadingCount >= MaxDownloadPerOnceUpdate)
                    break;

                // Entries are always taken from the head of the wait queue. An entry is removed
                // after its start attempt, so one that fails to start does not hold the head.
                CDownloadWaitingObj cWaiting = NowWaitingManager.GetZeroWait();
                if (cWaiting == null)
                    continue;
                // An entry whose name is already active just returns the existing record, and the
                // duplicate waiting entry is removed below.
                DoDownloadOne(cWaiting.MainFileName, cWaiting.UrlSubDirName, cWaiting.DownType, cWaiting.IsDownPacked, cWaiting.OutsideUseType, cWaiting.IsUseCacheSave, cWaiting.IsFullPath);
                NowWaitingManager.DoRemove(cWaiting.MainFileName);
            }
        }
        #endregion
        
        #region Public Method
        /// <summary>
        /// 增加一筆永遠都要下載的檔案至永遠都要下載清單
        /// </summary>
        /// <param name="strDownloadFileName"></param>
        public void SignToAlwaysDownload(string strDownloadFileName)
        {
            try
            {
                // Ignored before Initialize, because the list is still null. This list only
                // matters to AddOneFileNameToNeverDownloadList.
                if (m_aryAlwaysDownloadNames != null && m_aryAlwaysDownloadNames.IndexOf(strDownloadFileName) < 0)
                    m_aryAlwaysDownloadNames.Add(strDownloadFileName);
            }
            catch (System.Exception ex) { WL.DebugLog.AddErrLog(this, ex); }
        }
        /// <summary>
        /// 下載網址路徑指定服務路徑
        /// </summary>
        public void SetInUseUrlPath(bool bIsDevelop, string strURLPath)
        {
            // Overrides the paths loaded from the URL data; it takes effect on the next
            // DownloadUrlPath read, because that getter rebuilds the URL each time.
            if (bIsDevelop)
			{
				m_strDevelopUrlPath = strURLPath;
			}
			else
			{
				if(m_strOfficialUrlPath != strURLPath)
				{
					DoLogMsg("Set Official path = "+strURLPath);
					m_strOfficialUrlPath = strURLPath;
				}
			}
        }
        /// <summary>
        /// 設定同時間可下載的資料總數
        /// </summary>
        /// <param name="wVal"></param>
        public void SetMaxDownloadPerOnceUpdate(ushort wVal)
        {
            // 0 or anything above 50 becomes 50: 80 gives 50, 10 stays 10.
            if (wVal <= 0 || wVal > C_MaxDownloadPerManager)
                wVal = C_MaxDownloadPerManager;
            MaxDownloadPerOnceUpdate = wVal;
        }
        /// <summary>
        /// 查檢指定的檔名是否已被檔入無法下載的檔名清單(舊版未清理版號引用紀錄的檔案將無法下載)
        /// </summary>
        public bool CheckOneNoMoreDo(string strCheckFileName)
        {
            // Reads the failed-names list, so it needs Initialize to have run.
            if (m_aryFailedNames.IndexOf(strCheckFileName) >= 0)
                return true;
            return false;
        }
        /// <summary>
        /// 取得指定檔名的下載記錄
        /// </summary>
        /// <param name="strCheckFileName"></param>
        /// <returns></returns>
        public CBaseDownloadObj gGetDownloadingObj(string strCheckFileName)
        {
            // Same lookup order as FindOneInDownloadSystem: active records, then the waiting
            // queue.
            CBaseDownloadObj cResult = FindDownloading(strCheckFileName);
            if (cResult != null)
                return cResult;
            if (NowWaitingManager != null)
                cResult = NowWaitingManager.FindOne(strCheckFileName);
            return cResult;
        }
        /// <summary>
        /// 取消一筆下載(若已待在等待佇列中會優先刪除此筆資料,若還沒下載完成就會把下載中斷)
        /// </summary>
        /// <param name="strDownFileName"></param>
        /// <returns></returns>
        public bool CancelOneDownload(string strDownFileName)
        {
            // A waiting entry is simply removed. An active record is cancelled, marked deleted and
            // queued for ClearFinished to destroy on the next Update. An unknown or
            // already-deleted name returns false.
            if (NowWaitingManager != null && NowWaitingManager.WaitingCount > 0 && NowWaitingManager.DoRemove(strDownFileName))
                return true;

            COneDownloadRec cRec = FindDownloading(strDownFileName);
            if (cRec == null)
                return false;
            if (cRec.Deleted)
                return false;
            cRec.CancelDownloadDo();
            cRec.Deleted = true;
            DelNameList.Add(cRec.DownloadFileName);
            if (cRec.NextHandleManager != null)
                cRec.NextHandleManager = null;
            return true;
        }
        /// <summary>
        /// 新增一個下載指定內容物件(若內容物件已待在等待佇列中會優先確認是否可下載)
        /// </summary>
        /// <param name="strFileName"></param>
        /// <param name="tType"></param>
        /// <param name="iUseType"></param>
        public CBaseDownloadObj StartNewDownload(string strFileName, string strSubDir, E_DownloadType eDType, bool bPacked, int iUseType, bool bUseCache, bool bIsFullPath)
        {
            try
            {
                // An already known name returns its existing object, which may be a waiting entry
                // and not an active record. A name on the failed list returns null. Otherwise the
                // request is queued when paused or at capacity, or started at once. Exceptions are
                // logged and give null.
                CBaseDownloadObj cResult = FindOneInDownloadSystem(strFileName);
                //判定是否已在下載佇列或等待下載佇列中
                if (cResult != null)
                    return cResult;

                //檢查下載此檔名的結果
                if (CheckOneNoMoreDo(strFileName))
                    return null;
                bool bSaveToWaitingMap = false;
                //檢查檔案下載佇列是否有可下載的數量
                if (PauseNewDownload)
                {
                    bSaveToWaitingMap = true;
                }
                else if (NowDownloadingCount >= MaxDownloadPerOnceUpdate)
                {
                    bSaveToWaitingMap = true;
                }
                //若下載佇輛已滿則放入等待下載管理員中
                if (bSaveToWaitingMap)
                    return AddOneToWaitingRec(strFileName, strSubDir, eDType, bPacked, iUseType, bUseCache, bIsFullPath);
                //立即下載
                return DoDownloadOne(strFileName, strSubDir, eDType, bPacked, iUseType, bUseCache, bIsFullPath);
            }
            catch (System.Exception ex) { WL.DebugLog.AddErrLog(this, ex); return null; }
        }

		public void DownloadAllFiles()
		{
			// Does nothing while the list still has entries, so a new fetch only starts once the
			// earlier list is empty.
			if( DownloadAllFileList.Count>0 )
				return;
			CoroutineManager.StartCoroutineEx(LoadDownloadAllFiles());
		}

        private IEnumerator LoadDownloadAllFiles()
        {
            int iSaveCount = 0;
            // Fetches AllFileList.txt from the current DownloadUrlPath of
            // WL.GameManager.DownloadManager.
            string strFullDownloadUrlName = WL.GameManager.DownloadManager.DownloadUrlPath+"AllFileList.txt";

            WWW aWWW = new WWW(strFullDownloadUrlName);

            yield return aWWW;

            // On a request error or empty text the list stays unchanged.
            if (string.IsNullOrEmpty(aWWW.error) && !string.IsNullOrEmpty(aWWW.text))
            {
                StringReader cReader = new StringReader(aWWW.text);
                while (cReader.Peek() > 0)
                {
                    string strLine = cReader.ReadLine();
                    iSaveCount++;
                    if (iSaveCount > 50000)
                        break;
                    DownloadAllFileList.Add(strLine);
                }
                // Stores the loaded total; the list shrinks in UpdateDownloadAllFile, but this
                // count is not updated there.
                DownloadAllFileCount = DownloadAllFileList.Count;
            }
        }

        /// <summary>
        /// Update Download All Files
        /// </summary>
        private void UpdateDownloadAllFile()
        {
            // Consumes at most one list line per frame. It is skipped on the login and
            // character-select scenes, during level loads, until loading completes, and while more
            // than C_MaxAllFileWait downloads are active.
            if(WL.GameManager.CurrGameStatus.SceneStatus == E_GameScene.LoginScreen)
                return;

            if(WL.GameManager.CurrGameStatus.SceneStatus == E_GameScene.SelectCharacter)
                return;

            if (Application.isLoadingLevel)
                return;

            if (WL.GameManager.CurrGameStatus.LoadingStatus != E_LoadingStatus.Complete)
                return;

            if (DownloadAllFileList.Count == 0)
                return;

            if (NowDownloadingCount > C_MaxAllFileWait)
                return;
            string strFullFileName = DownloadAllFileList[0].ToString();

            // The line is removed before parsing, so a line without a slash is dropped for good.
            DownloadAllFileList.RemoveAt(0);
            //解析並下載檔案
            int iSubDirIndex = strFullFileName.IndexOf("/");
            if (iSubDirIndex == -1)
                return;
            string strSubDir = strFullFileName.Substring(0, iSubDirIndex + 1);
            strSubDir = strSubDir.Trim();
            if (strSubDir == "/")
                strSubDir = string.Empty;

            string strFileName = strFullFileName.Substring(iSubDirIndex + 1);

            //已經存在的檔案就不再啟動下載。
            if (!WL.GameManager.StreamManager.ContainSingleObj(strFileName))
            {
                StartNewDownload(strFileName, strSubDir, E_DownloadType.SinglePrefab, true, 41, true, false);
            }
        }

        #endregion

        /// <summary>
        /// Destroys the named record at once instead of waiting for ClearFinished. It also removes
        /// the first matching entry from DelNameList so ClearFinished does not handle it again.
        /// </summary>
        public void AddDelNameList(string DownloadFileName)
        {
            string strKey = null;
            COneDownloadRec cDelScrpit = null;

			strKey = DownloadFileName;
			if (!string.IsNullOrEmpty(strKey) && DownloadingMap.ContainsKey(strKey))
			{
				cDelScrpit = DownloadingMap[strKey];
				g_Func.DestroyAndGC(cDelScrpit, false, false, false);
				DownloadingMap.Remove(strKey);
			}

			DelNameList.Remove(strKey);
        }
    }
}
