/*
 * Registers data manager components on its own GameObject at Start and tracks, with one bit per
 * manager, which startup managers have finished loading. RegisterStartLoadManager gives each
 * startup manager a sequential index and adds that index's bit to the target mask
 * FMgrsCompleteLoad; free-load managers are only created and stored. CallAllDataDownload queues
 * the startup managers, and HandleOrderDownloadData requests only the head of the queue. Each
 * finished download comes back through DoLoadFromDownload, where UseKind is the manager's index; a
 * success sets the bit and requests the next queued manager. Each frame, Update compares the bit
 * masks to detect completion and prompts the player to retry managers whose loads failed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Game.Type;
using Game.Utility;
using Game.Utility.Data;
using static Game.Logic.UIHandle;
using System.IO;


/// <summary>
/// 客戶端遊戲資料檔案讀取與管理
/// </summary>
namespace Game.Data
{
    public class DataMgrs : CBaseBeforeGameStartDownloadObj
    {
        public static DataMgrs Handler = null;

        #region Type定義
        /// <summary>
        /// Start moves the state from None to Registering and then to Checking; only
        /// UpdateStatusCheck sets Complete.
        /// </summary>
        enum E_AllDataLoadStatus { None = 0, Registering = 1, Checking = 2, Complete = 3, };

        #endregion

        #region 私有資料區
        /// <summary>
        /// Startup managers keyed by their type. CallAllDataDownload walks its values to build the
        /// download queue.
        /// </summary>
        Dictionary<System.Type, CDataBehaviour> FStartLoadMgrsMap;
        /// <summary>只有要在遊戲啟動就下載載入資料，才需要自定義一個Index於此(所以有可能是鍵對應值是[0, 13, 2])</summary>
        Dictionary<CDataBehaviour, int> FMgrIdxMap;
        /// <summary>
        /// Managers created at Start but not loaded at startup; they get no index and no completion
        /// bit.
        /// </summary>
        Dictionary<System.Type, MonoBehaviour> FFreeLoadMgrsMap;
        /// <summary>
        /// Download queue. Its head stays in the list until it loads, so only one request from the
        /// queue is made at a time, and the list becomes null once it is empty.
        /// </summary>
        List<CDataBehaviour> FOrderDownloadList;
        E_AllDataLoadStatus FLoadState = E_AllDataLoadStatus.None;
        /// <summary>
        /// Target mask: one bit for each registered startup manager. With the 18 managers
        /// registered in Start, bits 0 to 17 are set, giving 262143.
        /// </summary>
        uint FMgrsCompleteLoad = 0;
        /// <summary>
        /// Bits set as managers finish; loading is complete when this equals FMgrsCompleteLoad.
        /// </summary>
        uint FMgrsLoadStatus = 0;

        //下載資料遇到異常無法載入需要重新下載者
        List<CDataBehaviour> FNeedRedownList;
        /// <summary>
        /// Keeps the retry prompt from opening again every frame while it is already showing.
        /// </summary>
        bool FShowingMsg;
        #endregion

        /// <summary>取得目前使用的本資料管理的是哪一個下載儲存檔名</summary>
        public override string MyDownloadFileName
        {
            get { return string.Empty; }
        }

        /// <summary>取得目前使用的本資料管理的屬於下載種類哪一種</summary>
        public override Game.Type.E_TextKind DataUseKind
        {
            get { return E_TextKind.None; }
        }

        #region 靜態資料區
        private static CServerIPData m_cSerIpData;

        /// <summary>寫入log訊息流</summary>
        private StreamWriter tSW;
        List<string> tPathList = new List<string>();

        string strWritePath = Application.persistentDataPath + "PathLog.txt";
        private void SubLog(string strLog)
        {
            gDataFunc.Log(strLog);
            tPathList.Add(strLog);
        }
        /// <summary>
        /// Logs the path, then each subdirectory one level down with its files, and copies the
        /// collected lines to tSW. Because the header line is always added first, this returns 1 on
        /// every call.
        /// </summary>
        int RecOnePath( string Name, string strPath)
        {
            tPathList.Clear();
            SubLog("========== [" + Name + "]:  " + strPath + " ==========");
            strPath = Path.Combine(strPath, string.Empty);
            if (Directory.Exists(strPath))
            {
                SubLog(strPath + " 目錄夾存在!");

                string[] dirAry = Directory.GetDirectories(strPath);
                for (int i = 0; i < dirAry.Length; i++)
                {
                    SubLog("    " + dirAry[i]);
                    var files = Directory.GetFiles(dirAry[i]);
                    for (int j = 0; j < files.Length; j++)
                    {
                        SubLog("        " + files[j]);
                    }
                }
            }
            else
            {
                SubLog(strPath + " CantFind!");
            }
            if (tPathList.Count > 0)
            {
                for (int i = 0; i < tPathList.Count; i++)
                {
                    tSW.WriteLine(tPathList[i]);
                }

                return 1;
            }
            return 0;
            
        }
        void TestDefaultPaths()
        {
            // The writer is created on first use and closed and disposed at the end of the method.
            if (tSW == null)
            {
                //set up A Logger
                tSW = new StreamWriter(strWritePath);
            }

            int Cnt = 0;

            Cnt += RecOnePath("dataPath", Application.dataPath);
            Cnt += RecOnePath("persistentDataPath", Application.persistentDataPath);
            Cnt += RecOnePath("streamingAssetsPath", Application.streamingAssetsPath);
            Cnt += RecOnePath("temporaryCachePath", Application.temporaryCachePath);

            if (Cnt > 0)
                gDataFunc.Log("寫入 " + strWritePath + " 完畢!");
            //Set Close File Stream
            tSW.Close();
            tSW.Dispose();
        }
        /// <summary>得到目前可連線到的伺服器IP設置值</summary>
        public static CServerIPData SerIPData
        {
            get
            {
                // Uses Unity's object bool test, so a value assigned through the setter is kept,
                // and the game manager's value is fetched only while the field is unset.
                if (!m_cSerIpData && WL.GameManager)
                    m_cSerIpData = WL.GameManager.SerIPData;
                return m_cSerIpData;
            }
            set { m_cSerIpData = value; }
        }

        /// <summary>場景文字檔</summary>
        public static CSceneDataManager SceneData { get; private set; }
        /// <summary>合成, M組出可用材料(供合供解限制條件)</summary>
        public static CCompound2DataManager Compound2Data { get; private set; }
        /// <summary>道具系統相關文字檔</summary>
        public static CItemDataManager ItemData { get; private set; }
        /// <summary>活動設定檔</summary>
        public static CEveDataManager EveData { get; private set; }
        /// <summary>傳送點設定檔</summary>
        public static CTransferPointData TransferPointData { get; private set; }
        /// <summary>設定檔</summary>
        public static CTrafficSettingDataMgr TrafficSettingDataMgr { get; private set; }
        /// <summary>家具相關設定檔</summary>
        public static CFurnitureSettingDataMgr FurnitureSettingDataMgr { get; private set; }
        /// <summary>寵物騎乘設定檔</summary>
        public static CRidePetSettingDataMgr RidePetSettingDataMgr { get; private set; }
        /// <summary>對抗戰資料</summary>
        public static COrgOccupiedBattleData OrgOccupiedBattleData { get; private set; }
        /// <summary>對話劇本文字檔</summary>
        public static CTalkDataManager TalkData { get; private set; }
        /// <summary>Ｍark系統相關文字檔</summary>
        public static CMarkDataManager MarkData { get; private set; }
        /// <summary>Npc檔</summary>
        public static CNpcDataManager NpcData { get; private set; }
        /// <summary>技能檔</summary>
        public static CSkillDataManager SkillData { get; private set; }
        /// <summary>配方檔</summary>
        public static CFormulaDataManager FormulaData { get; private set; }
        /// <summary>動作檔</summary>
        public static CMotionDataManager MotionData { get; private set; }
        /// <summary>區域地形檔</summary>
        public static CGroundDataManager GroundData { get; private set; }
        /// <summary>地圖內事件/設定檔</summary>
        public static CWemDataManager WemData { get; private set; }
        /// <summary>光的色彩動畫檔</summary>
        public static CFightLightData FightLightData { get; private set; }
        /// <summary>地圖光表</summary>
        public static CLightTable LightTable { get; private set; }
        /// <summary>任務指引表</summary>
        public static CMissionGuideData MissionGuideData { get; private set; }
        /// <summary>活動物件(門)使用狀態</summary>
        public static CEveDoorLinkData EveDoorLinkData { get; private set; }
        /// <summary>可變區 顏色表</summary>
        public static CChangeItemColorData ChangeItemColorData { get; private set; }
        /// <summary>物品播放動畫檔</summary>
        public static CItemAniData ItemAniData { get; private set; }
        /// <summary>玩家稱號相關設定檔</summary>
        public static CPlayerTitleData PlayerTitleData { get; private set; }
        #endregion
        
        #region 靜態通用資料區
        public static bool FLogDataLoad
        {
            get
            {
                if (!WL.GameManager) return false;
                return WL.GameManager.fLogDataLoad;
            }
        }
        #endregion

        /// <summary>全部的資料檔案都正常完整載入(設計前提下，讀入量會非常大，需要預估整體讀檔時間去設置合適的讀取畫面)</summary>
        public bool IsAllDataComplete { get { return FLoadState == E_AllDataLoadStatus.Complete; } }

        /// <summary>下載完成後，找到對應的資料管理物件並讀入下載的資料</summary>
        /// <param name="cDnl">代表一個下載行為結束所傳回的資訊結構</param>
        public override bool DoLoadFromDownload(Game.Download.COneDownloadRec cDnl)
        {
            //取到註冊的下載需求者資訊物件
            bool bSuccess = false;
            
            try
            {
                // UseKind carries the index given at registration, so only startup managers are
                // found here; free-load managers are never matched.
                CDataBehaviour DataMgr = IdxFindDataMgr(cDnl.UseKind);
                if (!DataMgr)
                {
                    WL.DebugLog.AddWarningLog(cDnl.DownloadFileName + "下載成功但沒有對應管理物件!?");
                    return bSuccess;
                }

                //檔案下載/讀取完畢(無論成功與否)，移除此檔名於呼叫讀取顯示正在讀取訊息中
                if (WL.GameManager.NowLoadingPicMgr != null)
                    WL.GameManager.NowLoadingPicMgr.NeedShowLoadRemove(DataMgr);

                // Without a finished WWW there is nothing to parse; this returns false without
                // adding the manager to the retry list.
                if (cDnl.CompleteWWW == null)
                    return bSuccess;

                //得到要讀取的下載檔路徑與檔名
                if (DataMgr.IsBundleKeeper)
                {
                    // Bundle keepers parse through their own method; every other manager goes
                    // through the standard LoadBundleData path in the else branch.
                    bSuccess = DataMgr.DoLoadBundleAsset(cDnl);
                }
                else
                {

                    //若沒有指定的實作方式，自動走標準路線

                    //以指定檔案下載，直接讀入資料
                    bSuccess = DataMgr.LoadBundleData(
                        cDnl.DownloadFileName, cDnl.CompleteWWW.assetBundle);
                }

                // On success the manager's bit is set and the queue advances; on failure the
                // manager is added to the list that the retry prompt works through.
                if (bSuccess)
                {
                    OnOneDataCompleteLoadDo(DataMgr);
                }
                else
                    OnFailedOneDownload(cDnl);
                
                //if the DataMgr do load data keeping (like GroundMgr)
                if (!DataMgr.IsBundleKeeper)
                {
                    // For non-bundle-keepers the stream is freed after parsing whether or not it
                    // succeeded; bundle keepers keep their stream because their data stays bound
                    // to the bundle.
                    if (WL.GameManager != null && WL.GameManager.StreamManager != null)
                    {
                        ////剩下Download但不是Bundle下載檔則在讀取完後取消下載方式取得資料，改為Local方式讀取本地端檔案時分析各檔
                        WL.GameManager.StreamManager.FreeDownloadedStream(cDnl.DownloadFileName);
                    }
                }
            }
            catch (System.Exception err)
            {
                WL.DebugLog.AddErrLog(this, err);
                // Cleanup and the retry entry run only when the exception came before any
                // successful load.
                if (!bSuccess)
                {
                    if (WL.GameManager != null && WL.GameManager.StreamManager != null)
                        WL.GameManager.StreamManager.FreeDownloadedStream(cDnl.DownloadFileName);
                    OnFailedOneDownload(cDnl);
                }
            }
            return bSuccess;
        }
        /// <summary>下載某檔案不成功時附從掛上記錄 (其實下載者記錄會是紀錄傳回來的下載描述結構)</summary>
        /// <param name="cDn">(其實是下載者記錄會是紀錄傳回來的下載描述結構)</param>
        public void OnFailedOneDownload(Game.Download.COneDownloadRec cDn)
        {
            // The list is created on demand, so it is null until the first failure.
            if (FNeedRedownList == null)
                FNeedRedownList = new List<CDataBehaviour>();

            CDataBehaviour DataMgr = IdxFindDataMgr(cDn.UseKind);
            if (!DataMgr)
                return;

            //檔案下載/讀取完畢(無論成功與否)，移除此檔名於呼叫讀取顯示正在讀取訊息中
            if (WL.GameManager.NowLoadingPicMgr != null)
                WL.GameManager.NowLoadingPicMgr.NeedShowLoadRemove(DataMgr);

            // Contains keeps each manager in the list at most once, however many times its
            // download fails.
            if (!FNeedRedownList.Contains(DataMgr))
                FNeedRedownList.Add(DataMgr);
        }
        void OnClickQuestionConfirm()
        {
            // Cleared first so that failures during these retries can open a new prompt.
            FShowingMsg = false;
            for (int i = 0; i < FNeedRedownList.Count; i++)
            {
                CDataBehaviour cMgr = FNeedRedownList[i];
                if (!cMgr)
                    continue;

                // True means the data loaded from a stream already held or a new download was
                // requested. The manager then leaves the list, and i steps back so the next entry,
                // which has shifted into this slot, is not skipped.
                if (DoCallDownload(cMgr))
                {
                    FNeedRedownList.Remove(cMgr);
                    i--;
                }
            }
        }
        void UpdateDoFailDataRedownload()
        {
            try
            {
                // Nothing to retry; the prompt opens only when at least one failed manager is
                // waiting.
                if (FNeedRedownList == null || FNeedRedownList.Count <= 0) return;

                if (!FShowingMsg)
                {
                    FShowingMsg = true;
                    Se_TalkMsgFormPlus.showMsg(OnClickQuestionConfirm, null, "游戏资料载入失败\n建议您确认在网路环境良好后进行重试", true);
                }
            }
            catch (Exception err) { WL.DebugLog.AddErrLog(this, err); }
        }
        
        #region SystemEvent區
        void OnOneDataCompleteLoadDo(CDataBehaviour cOneDataMgr)
        {
            // The queue advances only when the manager that finished is still queued, so a load
            // that completes through a retry also moves the queue on.
            if ((FOrderDownloadList != null) && (FOrderDownloadList.Contains(cOneDataMgr)))
            {
                FOrderDownloadList.Remove(cOneDataMgr);
                HandleOrderDownloadData();
            }

            // Managers without an index have no bit to set.
            if (!FMgrIdxMap.ContainsKey(cOneDataMgr))
            {
                gDataFunc.Log(cOneDataMgr.name + "載資料完畢但尚未註冊?");
                return;
            }
            //轉為2進制的Flag記錄，看看有沒有設置過，若沒有儲存過，則將對應的Flag置為啟用
            int iFlag = 1 << FMgrIdxMap[cOneDataMgr];
            if ((FMgrsLoadStatus & iFlag) == 0)
            {
                FMgrsLoadStatus += (uint)iFlag;
            }
        }
        #endregion
        void HandleOrderDownloadData()
        {
            if (FOrderDownloadList == null)
                return;
            // An empty queue is set to null, so later calls and OnOneDataCompleteLoadDo skip it.
            if (FOrderDownloadList.Count <= 0)
            {
                FOrderDownloadList = null;
                return;
            }
            // Only the head is requested; it is removed in OnOneDataCompleteLoadDo once it loads,
            // and the next head is requested then.
            DoCallDownload(FOrderDownloadList[0]);
        }

        /// <summary>狀態處理器區</summary>
        void UpdateStatusCheck()
        {
            // No comparison while registering, before Start has set the target mask, or after
            // completion.
            if (FLoadState != E_AllDataLoadStatus.Checking)
                return;
            //比較目前全部狀態是否與設定的一致
            if (FMgrsLoadStatus == FMgrsCompleteLoad)
            {
                FLoadState = E_AllDataLoadStatus.Complete;
                gDataFunc.Log("所有資料載入完畢!!");
                // After the last load, remaining buffers and unused assets are released once.
                gDataFunc.FreeDataBytes();
                Resources.UnloadUnusedAssets();
                g_Func.DoOnceTryReleaseMem(false);
            }
        }

        /// <summary>
        /// 系統Loop區
        /// </summary>
        void Update()
        {
            // The status check runs before the retry prompt, every frame.
            UpdateStatusCheck();
            UpdateDoFailDataRedownload();
        }

        /// <summary>
        /// 要於遊戲啟動中下載的檔案管理物件註冊
        /// </summary>
        T RegisterStartLoadManager<T>() where T : CDataBehaviour
        {
            // The maps are created on first registration so they exist before Start fills them.
            if (FStartLoadMgrsMap == null) FStartLoadMgrsMap = new Dictionary<System.Type, CDataBehaviour>();
            if (FMgrIdxMap == null) FMgrIdxMap = new Dictionary<CDataBehaviour, int>();

            System.Type cKey = typeof(T);
            T tOneMgr;
            if (!FStartLoadMgrsMap.ContainsKey(cKey))
            {
                // An existing component of this type on the same GameObject is reused, and a new
                // one is added only when none is found.
                tOneMgr = this.gameObject.GetComponent<T>();
                if (!tOneMgr)
                {
                    CMW.Start(cKey.ToString(), E_MemWatchKind.OnCreate);
                    tOneMgr = this.gameObject.AddComponent<T>();
                    CMW.Stop();
                }
                FStartLoadMgrsMap.Add(cKey, tOneMgr);
            }
            else
            {
                tOneMgr = (T)FStartLoadMgrsMap[cKey];
            }
            // A manager gets its index only once. The index is the map count, so the fourth
            // registration gets 3 and adds 8 to the target mask. The index must stay below 31,
            // because 1 << 31 is negative and Convert.ToUInt32 throws on negative values.
            if (!FMgrIdxMap.ContainsKey(tOneMgr))
            {
                int iOrderIdx = FMgrIdxMap.Count;
                FMgrIdxMap.Add(tOneMgr, iOrderIdx);
                FMgrsCompleteLoad += Convert.ToUInt32(1 << iOrderIdx);
            }
            return tOneMgr;
        }
        /// <summary>
        /// DataMgr中不需要於遊戲啟動中下載的檔案管理物件註冊
        /// </summary>
        T RegisterFreeLoadManager<T>() where T : MonoBehaviour
        {
            if (FFreeLoadMgrsMap == null) FFreeLoadMgrsMap = new Dictionary<System.Type, MonoBehaviour>();

            System.Type cKey = typeof(T);
            T tOneMgr;
            if (!FFreeLoadMgrsMap.ContainsKey(cKey))
            {
                tOneMgr = this.gameObject.GetComponent<T>();
                if (!tOneMgr)
                {
                    CMW.Start(cKey.ToString(), E_MemWatchKind.OnCreate);
                    tOneMgr = this.gameObject.AddComponent<T>();
                    CMW.Stop();
                }
                FFreeLoadMgrsMap.Add(cKey, tOneMgr);
            }
            else
            {
                tOneMgr = (T)FFreeLoadMgrsMap[cKey];
            }
            return tOneMgr;
        }
        /// <summary>透過下載的Index來找到下載後應該處理此檔案說明的是誰(誰當初註冊時是這個Index)</summary>
        CDataBehaviour IdxFindDataMgr(int iIndex)
        {
            // Reverse lookup by value with a linear scan; indexes are unique because each is the
            // map count at the time it was added.
            if (FMgrIdxMap.Count <= 0)
                return null;
            if (!FMgrIdxMap.ContainsValue(iIndex))
                return null;

            //找到屬於下載指派Index的資料管理處理員
            foreach(KeyValuePair<CDataBehaviour, int> cPair in FMgrIdxMap)
            {
                int iIdx = cPair.Value;
                if (iIdx == iIndex)
                    return cPair.Key;
            }

            return null;
        }
        /// <summary>
        /// The call order sets the indexes: SceneData gets 0 and OrgOccupiedBattleData gets 17.
        /// Changing the order changes which UseKind value each download carries.
        /// </summary>
        void Start()
        {
            gDataFunc.Log("建立資料檔案管理");
            FLoadState = E_AllDataLoadStatus.Registering;
            SceneData = RegisterStartLoadManager<CSceneDataManager>();      //場景文字檔
            EveData = RegisterStartLoadManager<CEveDataManager>();
            ItemData = RegisterStartLoadManager<CItemDataManager>();        //道具系統相關文字檔
            Compound2Data = RegisterStartLoadManager<CCompound2DataManager>();
            TalkData = RegisterStartLoadManager<CTalkDataManager>();        //對話劇本文字檔
            MarkData = RegisterStartLoadManager<CMarkDataManager>();        //Ｍark系統相關文字檔
            NpcData = RegisterStartLoadManager<CNpcDataManager>();          //Npc文字檔
            FormulaData = RegisterStartLoadManager<CFormulaDataManager>();  //配方文字檔
            SkillData = RegisterStartLoadManager<CSkillDataManager>();      //技能檔
            MotionData = RegisterStartLoadManager<CMotionDataManager>();    //動作檔
            WemData = RegisterStartLoadManager<CWemDataManager>();          //地圖事件/設定檔
            TransferPointData = RegisterStartLoadManager<CTransferPointData>();
            MissionGuideData = RegisterStartLoadManager<CMissionGuideData>();
            EveDoorLinkData = RegisterStartLoadManager<CEveDoorLinkData>();
            TrafficSettingDataMgr = RegisterStartLoadManager<CTrafficSettingDataMgr>();
            FurnitureSettingDataMgr = RegisterStartLoadManager<CFurnitureSettingDataMgr>();
            RidePetSettingDataMgr = RegisterStartLoadManager<CRidePetSettingDataMgr>();
            OrgOccupiedBattleData = RegisterStartLoadManager<COrgOccupiedBattleData>();
            // Checking is set before the free-load managers are created, and those add no bits to
            // the mask.
            FLoadState = E_AllDataLoadStatus.Checking;

            //生物動態光效
            FightLightData = RegisterFreeLoadManager<CFightLightData>();
            LightTable = RegisterFreeLoadManager<CLightTable>();
            GroundData = RegisterFreeLoadManager<CGroundDataManager>();     //區域地形檔
            ChangeItemColorData = RegisterFreeLoadManager<CChangeItemColorData>();
            ItemAniData = RegisterFreeLoadManager<CItemAniData>();
            PlayerTitleData = RegisterFreeLoadManager<CPlayerTitleData>();
        }

        /// <summary>
        /// Both overloads do the same teardown; the CDataBehaviour one is chosen for the startup
        /// map values.
        /// </summary>
        void DoDelOne(CDataBehaviour cMono)
        {
            CMW.Start(cMono.GetType().ToString(), E_MemWatchKind.OnFinalize);
            g_Func.DestroyAndGC(cMono, false, true, false);
            CMW.Stop();
        }
        void DoDelOne(MonoBehaviour cMono)
        {
            CMW.Start(cMono.GetType().ToString(), E_MemWatchKind.OnFinalize);
            g_Func.DestroyAndGC(cMono, false, true, false);
            CMW.Stop();
        }

        /// <summary>
        /// The lists and index map are cleared before the managers are destroyed, so no retry or
        /// index lookup refers to them during teardown.
        /// </summary>
        void OnDestroy()
        {
            if (FNeedRedownList != null)
                FNeedRedownList.Clear();
            FNeedRedownList = null;

            if (FMgrIdxMap != null)
                FMgrIdxMap.Clear();
            FMgrIdxMap = null;

            if (FStartLoadMgrsMap != null)
            {
                if (FStartLoadMgrsMap.Count > 0)
                {
                    // Unity's bool test skips components that were already destroyed.
                    foreach (CDataBehaviour cMono in FStartLoadMgrsMap.Values)
                    {
                        if (cMono)
                            DoDelOne(cMono);
                    }
                    FStartLoadMgrsMap.Clear();
                }
                FStartLoadMgrsMap = null;
            }

            if (FFreeLoadMgrsMap != null)
            {
                if (FFreeLoadMgrsMap.Count > 0)
                {
                    foreach (MonoBehaviour cMono in FFreeLoadMgrsMap.Values)
                    {
                        if (cMono)
                            DoDelOne(cMono);
                    }
                }
                FFreeLoadMgrsMap = null;
            }

            //管理物件已在上面DoDelOne()中刪除，但本類別有靜態宣告成員(存取類別實際物件)，故要由外面額外清除
            SceneData = null;           //場景文字檔
            EveData = null;
            ItemData = null;            //道具系統相關文字檔
            Compound2Data = null;
            TalkData = null;           //對話劇本文字檔
            MarkData = null;            //Ｍark系統相關文字檔
            NpcData = null;             //Npc文字檔
            FormulaData = null;         //配方文字檔
            SkillData = null;           //技能檔
            MotionData = null;          //動作檔
            GroundData = null;          //區域地形檔
            WemData = null;             //地圖事件/設定檔
            TransferPointData = null;
            MissionGuideData = null;
            EveDoorLinkData = null;
            TrafficSettingDataMgr = null;
            ChangeItemColorData = null;
            ItemAniData = null;
            FurnitureSettingDataMgr = null;
            RidePetSettingDataMgr = null;
            PlayerTitleData = null;
            OrgOccupiedBattleData = null;

            FightLightData = null;
            LightTable = null;

            //最後再搬移剩餘記憶體
            gDataFunc.FreeDataBytes();
            g_Func.DoOnceTryReleaseMem(false);
        }

        bool DoCallDownload(CDataBehaviour cMono)
        {
            // A stream that is already held is tried first. If it parses, the manager is marked
            // loaded right away and no new download is requested.
            if (WL.GameManager.StreamManager != null)
            {
                WWW www = WL.GameManager.StreamManager.GetOneWWW(cMono.DataFileName);
                if (www != null)
                {
                    if (cMono.LoadBundleData(
                        cMono.DataFileName, www.assetBundle))
                    {
                        OnOneDataCompleteLoadDo(cMono);
                        return true;
                    }

                    //讀取失敗則釋放舊的下載串流
                    WL.GameManager.StreamManager.FreeDownloadedStream(cMono.DataFileName);
                }
            }

            //一般情況下會由本Method通知請求下載檔案
            bool bQueued = WL.CallDownload(cMono.DataFileName, "Data/",
                E_DownloadType.DataBytesPackage, true, FMgrIdxMap[cMono], true) != null;
            // The loading display adds the manager only when the request was queued.
            if (bQueued && WL.GameManager.NowLoadingPicMgr != null)
                WL.GameManager.NowLoadingPicMgr.NeedShowLoadAdd(cMono);

            return bQueued;
        }

        /// <summary>
        /// 傳回指示Download完整的檔案
        /// </summary>
        public bool CallAllDataDownload()
        {
            // Returns false before Start has registered any startup manager.
            if ((FStartLoadMgrsMap == null) || (FStartLoadMgrsMap.Count <= 0))
                return false;

            if (FOrderDownloadList == null)
                FOrderDownloadList = new List<CDataBehaviour>();
            // Queue order follows the values of the startup map; destroyed managers are left out.
            foreach(var DataMgr in FStartLoadMgrsMap.Values)
            {
                if (!DataMgr)
                    continue;

                FOrderDownloadList.Add(DataMgr);
            }

            // Requests only the first manager; each later one is requested when the previous one
            // completes.
            HandleOrderDownloadData();
            return true;
        }
    }
}
