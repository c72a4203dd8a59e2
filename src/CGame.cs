/*
 * Runs as a persistent MonoBehaviour that starts the client, holds its manager components, drives
 * scene changes and routes download results and some server packets. Awake keeps the GameObject
 * alive across scene loads and adds the loading, download, version, server-IP and stream managers.
 * Start creates the shared data object and the gameplay managers, then loads the login scene. Each
 * manager is added to this same GameObject through CreateMonoMgr and recorded in m_tMgrList;
 * OnDestroy tears them down in reverse order. DoLoadLevel cleans up and starts an async scene
 * load, Update polls until it finishes, and OnCompleteLoadLevelDo then prepares the new scene for
 * its target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Hotfix;
using Game.Type;
using Game.Logic;
using Game.Data;
using Game.Download;
using Game.Connect;

public class CGame : MonoBehaviour {

    #region 變數宣告

    /// <summary>
    /// Inspector toggles. In this class the shown code reads deveDbgLogOnScreen in
    /// OnAwakeInitialize and fShowDebugLogOnScreen. RevFunctionSwitch overwrites UseCooperatePage,
    /// and RevServerID overwrites DBShowAllOtherPlayers and deveShowAllOtherPlayers, so values set
    /// in the inspector for those three do not survive login.
    /// </summary>
    public bool fLogDataLoad = false;
    public bool LogConnect = false;
    public bool LogAllPacket = false;
    public bool LogDownload = false;
    public bool logDeepDownload = false;
    public bool LogVoiceDownload = false;
    public bool LogFightDebug = false;
    public bool LogMemoryState = false;
    public bool logGuidePath = false;
    public bool useLocalGSIp = false;

    public bool devDownloadUrl = false;

    public bool loadEditorData = false;
    public bool loadEditorPrefabs = false;
    public bool loadEditorFightLightData = false;
    public bool load3dFightlight = false;

    public bool UseCooperatePage = false;
    public bool UseDuplicationForm = true;
    public bool deveShowAllOtherPlayers = false;
    public bool deveAutoLoginSameIP = true;
    //------------------------------------vvvvv for Debug
    public bool DBShowAllOtherPlayers = false;
    public bool deveDbgLogOnScreen = false;
    public bool deveShowEventStatus = false;
    public bool deveShowPathFindInfo = false;
    public bool deveShowPlayerPos = false;
	public bool deveShowMapNpcMoveInfo = false;
	public bool deveShowFNpcInfo = false;
    public bool deveShowTrafficInfo = false;
    public bool deveShowLoadingPicNeedSrc = false;
    public bool deveShowLoginState = false;
    public bool deveShowFPS = false;
    public bool deveShowGSIp = false;
    public bool isNoShrinkPath = false;
    public bool isShowUseItem = false;

    public UnityEngine.TextAsset defaultServerIpFile;
    public UnityEngine.TextAsset txtDownloadurlPathFile;

    /// <summary>
    /// Scene reference set in the inspector; it is not created or looked up here.
    /// </summary>
    public GameObject sysMsgForm;

    //------------------------------------^^^^^ for Debug

    #region AtlasManager-share

    #endregion

    #region GameDatas

    #endregion

    //------------------GameManager------------------vvvvv
    private CHumManage m_HumManage;
    /// <summary>
    /// Filled by CreateGameLogicManager during Start, so each field is still null during any Awake
    /// that runs before it. The read-only properties further down simply return these fields, and
    /// callers in this class null-check them for that reason.
    /// </summary>
    private CThingManage m_ThingManage;
    private CFightManager m_FightManage;
    private CFNpcManager m_FNpcManage;
    private CUtensilManage m_UtensilManage;
    private CHouseManager m_HouseManager;
    private CTrafficManage m_cTrafficManager;
    private CCampManager m_CampManager;
    private CGroundGoodManager m_GoodManager;
    private CEquipManager m_EquipManage;
    private CAudioManager m_AudioManage;
    private CINNManager m_InnManager;
    private CJoinFightManager m_JoinFightManager;
    private CSystemFlagManager m_SystemFlagManger;
    private CShoppingManager m_ShoppingManager;
    private CSmithingManager m_SmithingManager;
    private CLuckyBagManager m_LuckyBagManager;
    private CFlyMsgManager m_FlyMsgManager;
    private CEffectManager m_EffectManager;
    private CTeamManager m_TeamManagter;
    private CFriendManager m_FriendManager;
    private CStorageManager m_StorageManager;
    private CBlackNameListManager m_BlackNameListManager;
    private CChangeBodyManager m_ChangeBodyManager;
    private CActivityManage m_cActivityManage;
    private CActivityListManage m_cActivityListManage;
    private COrganManager m_OrganManager;
    private CMissionGuideManager m_cMissionGuideMgr;
    private CMemoryManager m_MemoryManager;
    private CPkManager m_PkManager;
    private CAdvertisementManager m_AdvertisementManager;
    private CHangingNetManager m_HangingNetManager;
    private CLostPropertyManager m_LostPropertyManager;
    private CExchangeCardManager m_ExchangeCardManager;
    private CAutoGatherManage m_AutoGatherManage;
    private COnlineLotteryManager m_OnlineLotteryManager;
    private CUpgradeAbilityManage m_UpgradeAbilityManage;
    private CPotentialEnergyManager m_PotentialEnergyManager;
    private CPetCareerManager m_PetCareerManager;
    private CPetRebornManager m_PetRebornManager;
    private CConfuseStoneManager m_ConfuseStoneManager;
    private CAStarPathSearch m_AStarPathSearch;
    private CRepairManager m_RepairManager;
    private CGPSManager m_GPSManager;
    private CDismantleManager m_DismantleManager;
    private CEmotiomActionManager m_EmotiomActionManager;
    private CChangeServerManager m_ChangeServerManager;
    private CRepairVehicleManager m_RepairVehicleManager;
    private CDuplicationManager m_DuplicationManager;
    private CCooperateFightManager m_CooperateFightManager;
    private CItemAniManager m_ItemAniManager;
    private CStarSystemManager m_StarSystemManager;
    private CTradeItemManager m_TradeItemManager;
    private CTrafficOrgManager m_TrafficOrgManager;
    private CPillarManage m_PillarManage;
    private CFireWorksManager m_FireWorksManager;
    private CWeddingManager m_WeddingManager;
    private COrgOccupiedBattleMgr m_OrgOccupiedBattleMgr;
    private CConundrumGameMgr m_ConundrumGameMgr;
    private CVenderManager m_VenderManager;
    private CShelfManager m_ShelfManager;
    private CIdleNpcInHouseManager m_IdleNpcInHouseManager;
    private CSportManage m_SportManage;
    //------------------GameManager------------------^^^^^
    #region 基本功能
    #endregion

    #region 道具格子
    public CTRE_ItemGrid PubTestItemGrid1;
    #endregion

    // 正在審查中
    public bool isReview = false;

    /// <summary>
    /// Backing field for FConnect. OnConfirmLogout, the disconnect methods and OpenUpgradePage all
    /// call DoDisconnect on this same instance rather than replacing it.
    /// </summary>
    CConnect m_FConnect = null;
    /// <summary>
    /// Creates the connection component on first read unless WL.GameClosed is set. Update reads
    /// this every frame, so the connection exists by the first frame at the latest. After shutdown
    /// starts it returns whatever is cached, which can be null.
    /// </summary>
    public CConnect FConnect {
        get {
            if ( m_FConnect == null && !WL.GameClosed ) {
                m_FConnect = this.CreateMonoMgr<CConnect>();
            }

            return m_FConnect;
        }
    }

    /// <summary>
    /// Set once in OnAwakeInitialize. ProcessCompleteDownload hands cache-bound downloads to it,
    /// and CheckCanDownload asks it whether a file is already held.
    /// </summary>
    public CStreamManager StreamManager { get; private set; }

    /// <summary>
    /// Unity's Invoke, IsInvoking and CancelInvoke look methods up by name, so this string must
    /// match DoStartAutoPlayWork exactly or the delayed start silently never runs.
    /// </summary>
    private const string C_DelayDoStartWork = "DoStartAutoPlayWork";

    #endregion

	/// <summary>
	/// Awake runs before any Start, so the managers it creates are ready when Start builds the data
	/// and logic managers.
	/// </summary>
	void Awake()
	{
        // Keeps this GameObject and every manager component on it alive across LoadLevelAsync.
        // Without this, each scene change would destroy all managers and trigger OnDestroy.
        DontDestroyOnLoad(gameObject);
        // Keeps Update, and with it the connection's DoUpdate, running while the application is
        // unfocused.
        UnityEngine.Application.runInBackground = true;
        UnityEngine.Application.targetFrameRate = 60;
        // -1 is Unity's SleepTimeout.NeverSleep, which stops the device screen from dimming during
        // play.
        UnityEngine.Screen.sleepTimeout = -1;
        // Cleared here because OnDestroy and OnApplicationQuit set it. The lazy getters FConnect
        // and AtlasManager refuse to create objects while it is set.
        WL.GameClosed = false;

        OnAwakeInitialize();
    }

    /// <summary>
    /// Each creation is guarded by a null check, so calling this again reuses existing components
    /// instead of adding duplicates.
    /// </summary>
    private void OnAwakeInitialize() {
        // The loading manager is created first because the next line registers this component with
        // it before any other work starts.
        if ( !NowLoadingPicMgr ) {
            NowLoadingPicMgr = this.CreateMonoMgr<CLoadingAnimManager>();
        }

        // Registers this component as a reason to show the loading picture. Start removes it after
        // the login scene load has begun, so the picture covers the whole bootstrap.
        NowLoadingPicMgr.NeedShowLoadAdd( this );

        //////////////////////////////////////////////////////////////////////////
        // 以下為「一定要初始化」的功能
        PrisaVio_DLL.DebugLog.G_ScreenLog.Initial( false, deveDbgLogOnScreen );
        // Loads the local word table. OnDestroy calls Free_LocalStringWordsTable to release it.
        Game.Utility.GTransWordsFunc.Load_LocalStringWordsTable();

        if ( m_cDownloadUrlPathData == null ) {
            m_cDownloadUrlPathData = this.CreateMonoMgr<CDownloadUrlPathData>();
        }

        if ( !DownloadManager ) {
            DownloadManager = this.CreateMonoMgr<CDownloadManager>();
            // The completion and failure callbacks passed here are the entry points for every
            // finished download. They dispatch by download type and use kind to the owning
            // manager.
            DownloadManager.Initialize( 3, ProcessCompleteDownload, ProcessFailDownload );
            DownloadManager.SetMaxDownloadPerOnceUpdate( 20 );
        }

        if ( PackageVersionManager == null ) {
            PackageVersionManager = this.CreateMonoMgr<CPackageVersionManager>();
        }

        if ( !BeforeGameStartDownloadHandler ) {
            BeforeGameStartDownloadHandler = this.CreateMonoMgr<UH_CBeforeGameStartDownloadsHandler>();
        }

        if ( !SerIPData ) {
            SerIPData = this.CreateMonoMgr<CServerIPData>();
        }

        if ( !StreamManager ) {
            StreamManager = this.CreateMonoMgr<CStreamManager>();
        }

        // Created with fixed dimensions at startup. OnDestroy destroys it explicitly because it is
        // not tracked in m_tMgrList.
        PubTestItemGrid1 = CTRE_ItemGrid.Create( 50, 50 );
    }

	// Use this for initialization
	void Start () 
	{
        // The data manager is created before the logic managers, so data handlers exist when those
        // managers' Awake runs inside AddComponent.
        CreateGameDataManager();
        CreateGameLogicManager();

        // Starts the first async scene load. Its completion is handled later by
        // UpdateCompleteLoadingLevel and OnCompleteLoadLevelDo under the LoginScreen case.
        DoLoadLevel( E_GameScene.LoginScreen );

        // Pairs with NeedShowLoadAdd in OnAwakeInitialize. DoLoadLevel does not register a login
        // load with the loading picture, so after this the picture is no longer held by the
        // bootstrap.
        NowLoadingPicMgr.NeedShowLoadRemove( this );

        // Both word-table loads run as coroutines, so they may finish after the login scene
        // appears.
        CoroutineManager.StartCoroutineEx( Game.Utility.GBig5Fun.LoadExtraTWword() );
        CoroutineManager.StartCoroutineEx( Game.Utility.GBig5Fun.LoadExtraCNword() );
	}

    /// <summary>
    /// Reuses a "DataManagerObj" that is already in the scene, for example one that survived
    /// through DontDestroyOnLoad. Otherwise it creates and persists a new one. In both cases
    /// DataMgrs.Handler ends up holding a single DataMgrs component on that object.
    /// DisconnectTo0_Game destroys the object by name, so this method would build a fresh one on
    /// the next call.
    /// </summary>
    private void CreateGameDataManager() {
        GameObject oDataObj = UnityEngine.GameObject.Find( "DataManagerObj" );
        if( oDataObj == null ) {
            oDataObj = new GameObject( "DataManagerObj" );
            DontDestroyOnLoad( oDataObj );
        }

        Game.Data.DataMgrs.Handler = oDataObj.GetComponent<Game.Data.DataMgrs>();
        if( Game.Data.DataMgrs.Handler == null ) {
            Game.Data.DataMgrs.Handler = oDataObj.AddComponent<Game.Data.DataMgrs>();
        }
    }

    /// <summary>
    /// Returns the existing component of type T on this GameObject, or adds one. Repeated calls for
    /// the same T therefore return the same instance. Any exception is swallowed and gives null,
    /// which is why the fields and properties that hold managers are null-checked by callers.
    /// </summary>
    private T CreateMonoMgr<T>() where T : MonoBehaviour {
        T cTemp = null;
        try {
            cTemp = this.gameObject.GetComponent<T>();
            if( !cTemp ) {
                // Only new components are bracketed by CMW.Start and CMW.Stop with OnCreate.
                // OnDestroy uses the matching OnFinalize bracket.
                CMW.Start( typeof( T ).ToString(), E_MemWatchKind.OnCreate );
                cTemp = this.gameObject.AddComponent<T>();
                CMW.Stop();
            }

            // The list is created lazily because Awake can add managers before any field
            // initialiser order matters. OnDestroy sets it back to null.
            if ( m_tMgrList == null ) {
                m_tMgrList = new List<MonoBehaviour>();
            }

            // The Contains check keeps each manager in the list once. OnDestroy then finalizes
            // each one exactly once.
            if ( !m_tMgrList.Contains( cTemp ) ) {
                m_tMgrList.Add( cTemp );
            }

            return cTemp;
        }
        catch( System.Exception ) {
            // default(T) is null for these component types. The caller's field stays null, and
            // Update and the other users skip that manager.
            return default( T );
        }
    }

    // 存放進遊戲後的常駐Mgr的清單
    private List<MonoBehaviour> m_tMgrList;

    /// <summary>
    /// Creation order here is the order the components are added, and the order they get their
    /// Awake. Because OnDestroy walks m_tMgrList backwards, managers created later are finalized
    /// first. Managers from OnAwakeInitialize come earlier in the list and are finalized after all
    /// of these. Calling this again only re-reads the existing components.
    /// </summary>
    public void CreateGameLogicManager() {
        #region 初始化遊戲後的常駐Mgr
        
        // The preload UI and event managers are the first managers created in this method.
        m_cPreloadUI = this.CreateMonoMgr<CSpecPreloadUI>();
        m_cEventManage = this.CreateMonoMgr<CEventManage>();
        m_SystemFlagManger = this.CreateMonoMgr<CSystemFlagManager>();
        m_HumManage = this.CreateMonoMgr<CHumManage>();
        m_ThingManage = this.CreateMonoMgr<CThingManage>();
        m_MovieDataMgr = this.CreateMonoMgr<Game.Data.CMovieObjDataManager>();
        m_FightManage = this.CreateMonoMgr<CFightManager>();
        m_cCastleManage = this.CreateMonoMgr<CCastleManage>();
        m_FNpcManage = this.CreateMonoMgr<CFNpcManager>();
        
        m_cTrafficManager = this.CreateMonoMgr<CTrafficManage>();
        m_UtensilManage = this.CreateMonoMgr<CUtensilManage>();
        m_CampManager = this.CreateMonoMgr<CCampManager>();
        m_GoodManager = this.CreateMonoMgr<CGroundGoodManager>();
        

        m_EquipManage = this.CreateMonoMgr<CEquipManager>();
        m_AudioManage = this.CreateMonoMgr<CAudioManager>();

        m_InnManager = this.CreateMonoMgr<CINNManager>();
        m_JoinFightManager = this.CreateMonoMgr<CJoinFightManager>();

        m_ShoppingManager = this.CreateMonoMgr<CShoppingManager>();
        m_SmithingManager = this.CreateMonoMgr<CSmithingManager>();
        m_LuckyBagManager = this.CreateMonoMgr<CLuckyBagManager>();
        m_FlyMsgManager = this.CreateMonoMgr<CFlyMsgManager>();
        m_EffectManager = this.CreateMonoMgr<CEffectManager>();
        m_TeamManagter = this.CreateMonoMgr<CTeamManager>();
        m_FriendManager = this.CreateMonoMgr<CFriendManager>();
        m_StorageManager = this.CreateMonoMgr<CStorageManager>();
        m_BlackNameListManager = this.CreateMonoMgr<CBlackNameListManager>();
        m_ChangeBodyManager = this.CreateMonoMgr<CChangeBodyManager>();

        m_cActivityManage = this.CreateMonoMgr<CActivityManage>();
        m_cActivityListManage = this.CreateMonoMgr<CActivityListManage>();
        
        
        // spec managers
        m_cPreloadMapHnd = this.CreateMonoMgr<CSpecPreloadMap>();
        // The PreloadMap handler, created just above, is what ProcessCompleteDownload and
        // ProcessFailDownload notify for Preload_MapAtlas downloads.
        m_OrganManager = this.CreateMonoMgr<COrganManager>();
        m_cMissionGuideMgr = this.CreateMonoMgr<CMissionGuideManager>();

        m_MemoryManager = this.CreateMonoMgr<CMemoryManager>();
        m_PkManager = this.CreateMonoMgr<CPkManager>();

        m_AdvertisementManager = this.CreateMonoMgr<CAdvertisementManager>();

        m_HangingNetManager = this.CreateMonoMgr<CHangingNetManager>();

        m_LostPropertyManager = this.CreateMonoMgr<CLostPropertyManager>();

        m_ExchangeCardManager = this.CreateMonoMgr<CExchangeCardManager>();

        m_AutoGatherManage = this.CreateMonoMgr<CAutoGatherManage>();

        m_OnlineLotteryManager = this.CreateMonoMgr<COnlineLotteryManager>();

        m_UpgradeAbilityManage = this.CreateMonoMgr<CUpgradeAbilityManage>();

        m_PotentialEnergyManager = this.CreateMonoMgr<CPotentialEnergyManager>();

        m_PetCareerManager = this.CreateMonoMgr<CPetCareerManager>();

        m_PetRebornManager = this.CreateMonoMgr<CPetRebornManager>();

        m_ConfuseStoneManager = this.CreateMonoMgr<CConfuseStoneManager>();

        m_AStarPathSearch = this.CreateMonoMgr<CAStarPathSearch>();

        m_RepairManager = this.CreateMonoMgr<CRepairManager>();

        m_GPSManager = this.CreateMonoMgr<CGPSManager>();

        m_DismantleManager = this.CreateMonoMgr<CDismantleManager>();

        m_EmotiomActionManager = this.CreateMonoMgr<CEmotiomActionManager>();

        m_ChangeServerManager = this.CreateMonoMgr<CChangeServerManager>();

        m_RepairVehicleManager = this.CreateMonoMgr<CRepairVehicleManager>();

        m_DuplicationManager = this.CreateMonoMgr<CDuplicationManager>();

        m_CooperateFightManager = this.CreateMonoMgr<CCooperateFightManager>();

        m_ItemAniManager = this.CreateMonoMgr<CItemAniManager>();

        m_StarSystemManager = this.CreateMonoMgr<CStarSystemManager>();

        m_TradeItemManager = this.CreateMonoMgr<CTradeItemManager>();

        m_TrafficOrgManager = this.CreateMonoMgr<CTrafficOrgManager>();

        m_PillarManage = this.CreateMonoMgr<CPillarManage>();

        m_FireWorksManager = this.CreateMonoMgr<CFireWorksManager>();

        m_WeddingManager = this.CreateMonoMgr<CWeddingManager>();

        m_OrgOccupiedBattleMgr = this.CreateMonoMgr<COrgOccupiedBattleMgr>();

        m_ConundrumGameMgr = this.CreateMonoMgr<CConundrumGameMgr>();

        m_VenderManager = this.CreateMonoMgr<CVenderManager>();

        m_ShelfManager = this.CreateMonoMgr<CShelfManager>();

        m_IdleNpcInHouseManager = this.CreateMonoMgr<CIdleNpcInHouseManager>();

        // This is the last manager created here, so OnDestroy finalizes it before every other
        // manager in this method.
        m_SportManage  = this.CreateMonoMgr<CSportManage>();

        #endregion
    }


    /// <summary>
    /// Unlike the other managers, this one lives on the "UI Root" GameObject, not on this object.
    /// It is not in m_tMgrList, so OnDestroy does not finalize it.
    /// </summary>
    public CAtlasManager AtlasManager {
        get {
            // Returns null, and tries again on the next read, while shutting down or while no "UI
            // Root" exists. It is never cached as missing.
            if ( m_AtlasManager == null ) {
                if ( WL.GameClosed ) {
                    return null;
                }
                GameObject obj = GameObject.Find( "UI Root" );
                if ( obj == null ) {
                    return null;
                }
                m_AtlasManager = obj.GetComponent<CAtlasManager>();
                if ( !m_AtlasManager ) {
                    m_AtlasManager = obj.AddComponent<CAtlasManager>();
                }
            }
            return m_AtlasManager;
        }
        set {
            // Replacing the manager with a different instance destroys the old one first.
            // Assigning the same instance keeps it, and assigning null destroys the current one.
            if ( m_AtlasManager != null
                && m_AtlasManager != value ) {
                Game.Utility.g_Func.DestroyAndGC( m_AtlasManager );
                m_AtlasManager = null;
            }
            m_AtlasManager = value;
        }
    }
    private CAtlasManager m_AtlasManager;

    // 進遊戲後的常駐Mgr
    public CUI_Login UILogin {
        get {
            // Searches for "UI_Login" by name only while the cache is null. Unity's == null is
            // also true for a destroyed object, so after the login scene unloads the next read
            // searches again. When the form is absent, every read pays for a GameObject.Find.
            if ( m_UILogin == null ) {
                GameObject obj = GameObject.Find( "UI_Login" );
                if ( obj ) {
                    m_UILogin = obj.GetComponent<CUI_Login>();
                }
            }

            return m_UILogin;
        }
    }
    private CUI_Login m_UILogin;

    /// <summary>
    /// Set in CreateGameLogicManager. ProcessCompleteDownload and ProcessFailDownload route
    /// PreloadUI downloads to it.
    /// </summary>
    public CSpecPreloadUI PreloadUI {
        get { return m_cPreloadUI; }
    }
    private CSpecPreloadUI m_cPreloadUI;

    /// <summary>
    /// Update calls DoUpdate on this every frame, and OnCompleteLoadLevelDo calls LoadEvent on it
    /// when a game scene finishes loading.
    /// </summary>
    public CEventManage EventManage {
        get { return m_cEventManage; }
    }
    private CEventManage m_cEventManage;
    public CEquipManager EquipManage {
        get { return m_EquipManage; }
    }
    public CStorageManager StorageManager {
        get { return m_StorageManager; }
    }
    public CAudioManager AudioManage {
        get { return m_AudioManage; }
    }
    public CHumManage HumManage {
        get { return m_HumManage; }
    }
    public CThingManage ThingManage {
        get { return m_ThingManage; }
    }

    /// <summary>
    /// Set in OnAwakeInitialize with this class's completion and failure handlers. CallUpgradeAPK
    /// reads its DownloadUrlPath.
    /// </summary>
    public CDownloadManager DownloadManager { get; private set; }

    /// <summary>
    /// A single status object shared for the whole session. DoLoadLevel writes BeforeScene,
    /// SceneStatus and LoadingStatus. UpdateCompleteLoadingLevel and OnCompleteLoadLevelDo then
    /// read and advance LoadingStatus.
    /// </summary>
    public Game.Type.RGameStatus CurrGameStatus {
        get {
            return m_rGameStatus;
        }
    }
    private Game.Type.RGameStatus m_rGameStatus = new Game.Type.RGameStatus();

    /// <summary>
    /// Created first in OnAwakeInitialize. It counts registered keys: this component, each
    /// LoadLevelAsync operation and mRemoveNowLoading_On_Login.
    /// </summary>
    public CLoadingAnimManager NowLoadingPicMgr { get; private set; }

    /// <summary>
    /// Receives both completion and failure of the pre-game text downloads: package version, URL
    /// path, server IP, preload map and preload UI.
    /// </summary>
    public UH_CBeforeGameStartDownloadsHandler BeforeGameStartDownloadHandler { get; private set; }

    public CSpecPreloadMap PreloadMapHnd { get { return m_cPreloadMapHnd; } }
    private CSpecPreloadMap m_cPreloadMapHnd;

    /// <summary>
    /// Finds the "Map" object lazily. OnBeforeLoadLevel sets the cache to null before each scene
    /// load, so the first read after a load finds the new scene's map. Before "Map" exists, each
    /// read returns null and searches again.
    /// </summary>
    public CMap MapManage {
        get {
            if ( m_MapManage == null ) {
                GameObject obj = GameObject.Find( "Map" );
                if ( obj == null ) {
                    return null;
                }
                Transform tObjTrans = obj.transform;
                if ( tObjTrans != null ) {
                    m_MapManage = tObjTrans.GetComponent<CMap>();
                }
                else {
                    WL.DebugLog.AddErrLog( "找不到地圖物件" );
                }
            }

            return m_MapManage;
        }
    }
    private CMap m_MapManage;

    /// <summary>
    /// Created in CreateGameLogicManager. OnBeforeLoadLevel resets its movie state, and several
    /// prefab download kinds feed atlases into it.
    /// </summary>
    public CMovieObjDataManager MovieDataMgr { get { return m_MovieDataMgr; } }
    private CMovieObjDataManager m_MovieDataMgr;

    public CFightManager FightManage {
        get { return m_FightManage; }
    }

    public CCastleManage CastleManage { get { return m_cCastleManage; } }
    private CCastleManage m_cCastleManage;
    public CFNpcManager FNpcManage {
        get { return m_FNpcManage; }
    }
    public CUtensilManage UtensilManage { get { return m_UtensilManage; } }
    /// <summary>
    /// Looks up a child named "House" under WL.GameRootObj and caches it. Unity's null check makes
    /// a destroyed house manager be looked up again on the next read.
    /// </summary>
    public CHouseManager HouseManager {
        get {
            if ( m_HouseManager == null && WL.GameRootObj != null ) {
                Transform child = WL.GameRootObj.transform.FindChild( "House" );
                if ( child != null ) {
                    m_HouseManager = child.GetComponent<CHouseManager>();
                }
            }

            return m_HouseManager;
        }
    }
    public CTrafficManage TrafficMgr { get { return m_cTrafficManager; } }
    public CCampManager CampManager { get { return m_CampManager; } }
    public CGroundGoodManager GoodManager { get { return m_GoodManager; } }

    public CINNManager INNManager { get { return m_InnManager; } }

    public CJoinFightManager JoinFightMnager { get { return m_JoinFightManager; } }

    public CSystemFlagManager SystemFlagManager { get { return m_SystemFlagManger; } }

    public CShoppingManager ShoppingManager { get { return m_ShoppingManager; } }
    public CSmithingManager SmithingManager { get { return m_SmithingManager; } }
    public CLuckyBagManager LuckyBagManager { get { return m_LuckyBagManager; } }
    public CFlyMsgManager FlyMsgManager { get { return m_FlyMsgManager; } }

    public CEffectManager EffectManager { get { return m_EffectManager; } }
    public CTeamManager TeamManager { get { return m_TeamManagter; } }
    public CFriendManager FriendManager { get { return m_FriendManager; } }

    public CBlackNameListManager BlackNameListManager { get { return m_BlackNameListManager; } }
    public CChangeBodyManager ChangeBodyManager { get { return m_ChangeBodyManager; } }
    public CActivityManage ActivityMng { get { return m_cActivityManage; } }
    public CActivityListManage ActivityListManage { get { return m_cActivityListManage; } }
    public COrganManager OrganManager { get { return m_OrganManager; } }
    public CMissionGuideManager MissionGuide { get { return m_cMissionGuideMgr; } }

    public CMemoryManager MemoryManager { get { return m_MemoryManager; } }
    public CPkManager PkManager { get { return m_PkManager; } }
    public CAdvertisementManager AdvertisementManager { get { return m_AdvertisementManager; } }

    public CHangingNetManager HangingNetManager { get { return m_HangingNetManager; } }
    public CLostPropertyManager LostPropertyManager { get { return m_LostPropertyManager; } }
    public CExchangeCardManager ExchangeCardManager { get { return m_ExchangeCardManager; } }

    public CAutoGatherManage AutoGatherManage { get { return m_AutoGatherManage; } }

    public COnlineLotteryManager OnlineLotteryManager { get { return m_OnlineLotteryManager; } }

    public CUpgradeAbilityManage UpgradeAbilityManage { get { return m_UpgradeAbilityManage; } }

    public CPotentialEnergyManager PotentialEnergyManager { get { return m_PotentialEnergyManager; } }

    public CPetCareerManager PetCareerManager { get { return m_PetCareerManager; } }

    public CPetRebornManager PetRebornManager { get { return m_PetRebornManager; } }

    public CConfuseStoneManager ConfuseStoneManager { get { return m_ConfuseStoneManager; } }

    public CAStarPathSearch AStarPathSearch { get { return m_AStarPathSearch; } }

    public CRepairManager RepairManager { get { return m_RepairManager; } }

    public CGPSManager GPSManager { get { return m_GPSManager; } }

    public CDismantleManager DismantleManager { get { return m_DismantleManager; } }

    public CEmotiomActionManager EmotiomActionManager { get { return m_EmotiomActionManager; } }

    public CChangeServerManager ChangeServerManager { get { return m_ChangeServerManager; } }

    /// <summary>
    /// Created in OnAwakeInitialize with the other bootstrap managers.
    /// </summary>
    public CPackageVersionManager PackageVersionManager { get; private set; }

    /// <summary>
    /// Created on first read rather than in CreateGameLogicManager, so it joins m_tMgrList only
    /// after something first asks for it.
    /// </summary>
    public GStoreKitManager StoreKitManager {
        get {
            if ( m_GStoreKitManager == null ) {
                m_GStoreKitManager = this.CreateMonoMgr<GStoreKitManager>();
            }
            return m_GStoreKitManager;
        }
    }
    private GStoreKitManager m_GStoreKitManager;

    public CRepairVehicleManager RepairVehicleManager { get { return m_RepairVehicleManager; } }

    //多人副本
    public CDuplicationManager DuplicationManager { get { return m_DuplicationManager; } }

    public CCooperateFightManager CooperateFightManager { get { return m_CooperateFightManager; } }

    public CItemAniManager ItemAniManager { get { return m_ItemAniManager; } }

    public CStarSystemManager StarSystemManager { get { return m_StarSystemManager; } }

    public CTradeItemManager TradeItemManager { get { return m_TradeItemManager; } }

    public CTrafficOrgManager TrafficOrgManager { get { return m_TrafficOrgManager; } }

    public CPillarManage PillarManage { get { return m_PillarManage; } }

    public CFireWorksManager FireWorksManager { get { return m_FireWorksManager; } }

    public CWeddingManager WeddingManager { get { return m_WeddingManager; } }

    public COrgOccupiedBattleMgr OrgOccupiedBattleMgr { get { return m_OrgOccupiedBattleMgr; } }

    public CConundrumGameMgr ConundrumGameMgr { get { return m_ConundrumGameMgr; } }

    public CVenderManager VenderManager { get { return m_VenderManager; } }

    public CShelfManager ShelfManager { get { return m_ShelfManager; } }

    /// <summary>
    /// Set in CreateGameLogicManager like the other resident managers.
    /// </summary>
    public CIdleNpcInHouseManager IdleNpcInHouseManager {
        get {
            return m_IdleNpcInHouseManager;
        }
    }

    public CSportManage SportManage { get { return m_SportManage; } }

    //以上為常駐Mgr

    private void OnDestroy() {
        // Set first so FConnect and AtlasManager stop creating new components while the rest of
        // the teardown runs.
        WL.GameClosed = true;
        UIHandle.OnGameFinalize();
        CDupFunc.ReleaseDupMaterials();
        
        if ( m_tMgrList != null ) {
            if ( m_tMgrList.Count > 0 ) {
                // Walks backwards so later-created managers are finalized first. Each slot is set
                // to null after it is destroyed, so nothing keeps a reference to the dead
                // component.
                for ( int i = m_tMgrList.Count - 1; i >= 0; --i ) {
                    if ( m_tMgrList[ i ] != null ) {
                        CMW.Start( m_tMgrList[ i ].GetType().ToString(), E_MemWatchKind.OnFinalize );
                        // Each destroy is bracketed by CMW.Start and CMW.Stop with OnFinalize,
                        // matching the OnCreate bracket in CreateMonoMgr.
                        Game.Utility.g_Func.DestroyAndGC( m_tMgrList[ i ], false, true, false );
                        m_tMgrList[ i ] = null;
                        CMW.Stop();
                    }
                }

                m_tMgrList.Clear();
            }

            m_tMgrList = null;
        }

        // The data manager object was persisted separately in CreateGameDataManager, so it has to
        // be destroyed here explicitly.
        if( Game.Data.DataMgrs.Handler != null ) {
            Game.Utility.g_Func.DestroyAndGC( Game.Data.DataMgrs.Handler.gameObject );
        }

        Game.Utility.g_Func.DestroyAndGC( PubTestItemGrid1 );
        
        // Releases the table loaded in OnAwakeInitialize.
        Game.Utility.GTransWordsFunc.Free_LocalStringWordsTable();
        Game.Type.CBaseClientObj.FreeAll();

        // The CMW summary is logged only when WL.LogMemoryMsg is set. CMW is reset afterwards in
        // every case.
        if ( WL.LogMemoryMsg ) UnityEngine.Debug.Log(CMW.OutputAllInfo());
        CMW.DoReset();
        WL.DestroyDebugLogObj();

        // Runs last, after every reference above has been released.
        Game.Utility.g_Func.DoOnceTryReleaseMem();
    }

    /// <summary>
    /// Unity calls this before OnDestroy on quit. Setting the flag early stops the lazy getters
    /// from building components during shutdown.
    /// </summary>
    public void OnApplicationQuit() {
        WL.GameClosed = true;
    }

    /// <summary>
    /// This is the confirm action of the dialog in DoAskQuit.
    /// </summary>
    public void OnQuit() {
        UnityEngine.Application.Quit();
    }

	// Update is called once per frame
	void Update () {
        // Captured once per frame so code that reads WL.RealTimeNow this frame sees one consistent
        // value. OnCompleteLoadLevelDo uses it for the login form's OverTime2.
        WL.RealTimeNow = System.DateTime.Now;
        UpdateFPSCounter();

        // The Escape key, which is also the Android back button in Unity, opens the quit
        // confirmation instead of closing the app at once.
        if ( UnityEngine.Input.GetKeyUp( KeyCode.Escape ) ) {
            DoAskQuit();
        }

        // Completion handling runs before UpdateToPlayerGameScene. A scene change that becomes
        // ready this frame therefore starts only after any finished load has been processed.
        UpdateCompleteLoadingLevel();

        UpdateToPlayerGameScene();
        
        // Reading FConnect creates the connection if it is still missing. After shutdown begins it
        // can return null, hence the check.
        if( FConnect != null ) {
            FConnect.DoUpdate();
        }
        

        if( EventManage != null ) {
            EventManage.DoUpdate();
        }

        if( HumManage != null ) {
            HumManage.Update();
        }

        // The font is taken from the FlyMsgLabel prefab in Resources. While it is missing, the
        // load is retried every frame.
        if( DefaultFont == null ) {
            GameObject oTemp = Resources.Load( "Prefabs/FlyMsgLabel" ) as GameObject;
            if( oTemp != null ) {
                UILabel l = oTemp.GetComponent<UILabel>();
                if( l != null ) {
                    DefaultFont = l.trueTypeFont;
                }
            }
        }

        // Polled every frame. It acts only on the frame the left mouse button is pressed.
        CheckAndSetFormOnTop();

        if (StorageManager != null)
        {
            StorageManager.UpdateCheck();
        }
  }

    /// <summary>
    /// The first deadline is three minutes after the component is created. Each time it passes,
    /// LateUpdate moves it two minutes ahead.
    /// </summary>
    DateTime m_tNextDoGCTime = DateTime.Now.AddMinutes( 3 );
    void LateUpdate() {
        if ( DateTime.Now < m_tNextDoGCTime ) {
            return;
        }
        m_tNextDoGCTime = DateTime.Now.AddMinutes( 2 );
    }

    private static void RegisterScreenPermentMsg( MonoBehaviour cMono ) {

    }

    public static void LeaveScreenPermentMsg( MonoBehaviour cMono ) {

    }

    public static void SetScreenPermentMsg( MonoBehaviour cMono, int iIndex, string strMsg ) {

    }

    private void UpdateFPSCounter() {

    }

    /// <summary>
    /// Static so it can be called without an instance. The confirm action goes through
    /// WL.GameManager.OnQuit, and cancel does nothing.
    /// </summary>
    public static void DoAskQuit() {
        UIHandle.WarningMsgForm.showMsg( new System.Action( WL.GameManager.OnQuit ), Game.Utility.g_Func.DoNothing(), "确定结束游戏?" );
    }

    /// <summary>
    /// Confirming calls OnConfirmLogout on WL.GameManager. The dialog itself does nothing until the
    /// player answers.
    /// </summary>
    public static void DoAskLogout() {
        UIHandle.WarningMsgForm.showMsg( new System.Action( WL.GameManager.OnConfirmLogout ), Game.Utility.g_Func.DoNothing(), "确定要登出游戏?" );
    }

    /// <summary>
    /// Scene numbers of zero or less are ignored, so the pending value stays as it was.
    /// StartChangePlayerGameScene relies on this: a zero scene leads straight to DoLoadLevel.
    /// </summary>
    public void AddChangePlayerGameSceneNeed( int iSceneNum ) {
        if ( iSceneNum <= 0 ) {
            return;
        }

        // Asks the ground data to prepare the target scene. Its download result feeds back through
        // the OneMapData cases of the download handlers.
        Game.Data.DataMgrs.GroundData.PrepareNextGround( iSceneNum, null );

        int iNeed = 1;
        // Bit 1 is added only if it is not already set. Repeated calls therefore leave the value
        // at 1 rather than counting up: 0 becomes 1, and a second call keeps 1.
        if ( ( m_iChangePlayerSceneVal & iNeed ) != iNeed ) {
            m_iChangePlayerSceneVal += iNeed;
        }
    }

    /// <summary>
    /// Does nothing unless a scene change is waiting. Cancel clears both the ready flag and the
    /// pending value, so no load follows.
    /// </summary>
    public void DecChangePlayerGameSceneNeed( E_ChangePlrSceneNeed eNeed, bool bCancel = false ) {
        if ( !m_bReadyChangePlayerScene ) {
            return;
        }

        if ( bCancel ) {
            m_bReadyChangePlayerScene = false;
            m_iChangePlayerSceneVal = 0;
        }
        else {
            // Subtracts the enum's numeric value. When the result is zero or below,
            // UpdateToPlayerGameScene starts the game-scene load on the next Update.
            m_iChangePlayerSceneVal -= ( int )eNeed;
        }
    }

    /// <summary>
    /// For MapData, the player's current scene is registered as pending; any other value registers
    /// nothing. If nothing is pending, the game scene loads at once. Otherwise the ready flag is
    /// set and Update waits for DecChangePlayerGameSceneNeed to bring the value down.
    /// </summary>
    public void StartChangePlayerGameScene( E_ChangePlrSceneNeed eNeed = default( E_ChangePlrSceneNeed ) ) {
        switch ( eNeed ) {
        case E_ChangePlrSceneNeed.MapData: {
                ushort wSceneNum = WL.InGamePlayer.SceneNum;
                // A scene that belongs to the duplication system is replaced by its mapped event
                // scene number before being prepared.
                if ( DuplicationManager != null && DuplicationManager.InDmSysScene( wSceneNum ) ) {
                    wSceneNum = DuplicationManager.GetDmSceneToEveNo( wSceneNum );
                }
                AddChangePlayerGameSceneNeed( wSceneNum );
            }
            break;
        default:
            break;
        }

        if ( m_iChangePlayerSceneVal == 0 ) {
            DoLoadLevel( E_GameScene.GameScene );
        }
        else {
            m_bReadyChangePlayerScene = true;
        }
    }

    /// <summary>
    /// Polled from Update. It loads only when a change is waiting and the pending value is zero or
    /// below, and it clears the flag first so the load starts once.
    /// </summary>
    private void UpdateToPlayerGameScene() {
        if ( !m_bReadyChangePlayerScene ) {
            return;
        }

        if ( m_iChangePlayerSceneVal > 0 ) {
            return;
        }

        m_bReadyChangePlayerScene = false;
        DoLoadLevel( E_GameScene.GameScene );
    }

    /// <summary>
    /// Scene name lookup comes first. An enum with no scene name only logs a warning in debug
    /// builds and returns, leaving status, InGame and the current load untouched.
    /// </summary>
    public void DoLoadLevel( E_GameScene eTarget ) {
        string strSceneName = Game.Utility.gGameRuleFunc.PlayStatusEnumToSceneName( eTarget );
        if ( string.IsNullOrEmpty( strSceneName ) ) {
            if ( WL.IsDebug ) {
                WL.DebugLog.AddWarningLog( "無效的Scene目標:" + eTarget.ToString() );
            }
            return;
        }

        // Cleanup runs before the status fields change. OnBeforeLoadLevel can therefore still see
        // the scene being left.
        OnBeforeLoadLevel( eTarget );

        InGame = false;
        // BeforeScene is what OnCompleteLoadLevelDo checks to tell a first entry from the login
        // screen apart from a map-to-map change.
        m_rGameStatus.BeforeScene = m_rGameStatus.SceneStatus;
        m_rGameStatus.SceneStatus = eTarget;

        // Removes the previous load's key from the loading manager. If a new load starts before
        // the old one completes, the old key would otherwise keep the loading picture shown.
        if ( m_LoadLevelAsync != null ) {
            NowLoadingPicMgr.NeedShowLoadRemove( m_LoadLevelAsync );
        }

        m_LoadLevelAsync = UnityEngine.Application.LoadLevelAsync( strSceneName );
        // Moving LoadingStatus off Complete is what makes UpdateCompleteLoadingLevel start polling
        // for this load.
        m_rGameStatus.LoadingStatus = E_LoadingStatus.LoadingLevel;

        // Login-screen loads never register with the loading picture. OnCompleteLoadLevelDo still
        // calls NeedShowLoadRemove for them.
        if ( m_rGameStatus.SceneStatus != E_GameScene.LoginScreen ) {
            NowLoadingPicMgr.NeedShowLoadAdd( m_LoadLevelAsync );
        }
    }

    /// <summary>
    /// Loads into the login screen always report false here, even while still loading, because they
    /// are excluded by the first condition.
    /// </summary>
    public bool IsAsyncLoadingLevel() {
        if ( m_rGameStatus.SceneStatus != E_GameScene.LoginScreen
            && m_rGameStatus.LoadingStatus != E_LoadingStatus.Complete ) {
            return true;
        }

        return false;
    }

    private void UpdateCompleteLoadingLevel() {
        // Returns while no load is active: either Complete, or the enum's default value before the
        // first DoLoadLevel.
        if ( CurrGameStatus.LoadingStatus == E_LoadingStatus.Complete
            || CurrGameStatus.LoadingStatus == default( E_LoadingStatus ) ) {
            return;
        }

        // Once Unity reports the load is done, status moves to LogicInitialize and the completion
        // work runs. That work ends by setting Complete, so it runs once per load.
        if ( !UnityEngine.Application.isLoadingLevel ) {
            m_rGameStatus.LoadingStatus = E_LoadingStatus.LogicInitialize;
            OnCompleteLoadLevelDo();
        }
    }

    private void OnBeforeLoadLevel( E_GameScene eNextScene ) {
        // Going to the login screen counts as logout. Every CBaseManage component resets before
        // the old scene is torn down.
        if ( eNextScene == E_GameScene.LoginScreen ) {
            OnLogoutClear();
        }

        if ( WL.InGamePlayer ) {
            WL.InGamePlayer.ClearSceenEffectDownloadRecord();
        }

        if ( UIHandle.AC_shortMsgForm != null ) {
            UIHandle.AC_shortMsgForm.BeforeLoadLevelDo();
        }

        if ( UIHandle.BlackMask != null ) {
            UIHandle.BlackMask.MoveToSafeParent();
        }

        if ( UIHandle.Se_TalkMsgFormPlus != null ) {
            UIHandle.Se_TalkMsgFormPlus.ChangeSceneDo();
        }

        // Closes every form that may be closed before the scene unloads, after the short-message,
        // black-mask and talk forms have been prepared for the change.
        UIHandle.DisappearAllCanCloseForm();

        if ( MovieDataMgr != null ) {
            MovieDataMgr.ResetMovieState();
        }

        if ( UIHandle.UI_MiniMapForm ) {
            UIHandle.UI_MiniMapForm.ClearMNpcObjList();
        }

        // The player's role object is deactivated, not destroyed, and other players are hidden.
        if ( WL.InGamePlayer && WL.InGamePlayer.Role ) {
            Game.Utility.g_Func.SetGOActive( WL.InGamePlayer.Role, false );
        }

        if ( HumManage ) {
            HumManage.HideAllOtherPlayer();
        }

        CDupFunc.ReleaseDupMaterials();
        // Clearing the cache makes MapManage look up the new scene's "Map" after loading.
        m_MapManage = null;

        if ( FireWorksManager ) {
            FireWorksManager.ChangeSceneDo();
        }

        // Called last, after the references above are dropped.
        WL.DoOnceGC( false );
    }

    private void OnCompleteLoadLevelDo() {
        // Runs once per finished load, with the target recorded by DoLoadLevel. Scene-specific
        // setup comes first, and the common UI and cleanup steps after the switch run for every
        // target.
        switch ( CurrGameStatus.SceneStatus ) {
        case E_GameScene.GameScene: {
                // Map preparation runs before LoadEvent, and SetEvent runs after it, so the map is
                // ready when events are loaded and events exist when they are attached.
                if ( MapManage != null ) {
                    MapManage.MainEveScenePrepare();
                }

                if ( EventManage != null ) {
                    EventManage.LoadEvent();
                }

                if ( MapManage != null ) {
                    MapManage.SetEvent();
                }

                if ( HumManage != null ) {
                    HumManage.AddOtherPlayersAllToScene();
                }

                OnlineLotteryManager.CheckAndSetLotteryBtnActive();

                // InGame turns true here, before the map refresh and the UI resets below. It stays
                // false for login and house scenes.
                InGame = true;

                Cplayer MySelf = WL.InGamePlayer;
                Game.Logic.NowScene.CurrMap.DoMapRefresh();

                if ( UIHandle.UI_PkForm != null ) {
                    UIHandle.UI_PkForm.DoReset();
                }

                if ( PkManager != null ) {
                    PkManager.ShowMainformPKBtnMsg();
                }

                if ( UIHandle.OrgOccupiedBattleForm != null ) {
                    UIHandle.OrgOccupiedBattleForm.DoReset();
                }

                if ( UIHandle.ConundrumGameForm != null ) {
                    UIHandle.ConundrumGameForm.DoReset();
                }

                // These steps run only on the first map entered after the login screen, not on
                // map-to-map changes.
                if ( m_rGameStatus.BeforeScene == E_GameScene.LoginScreen ) {
                    if ( MissionGuide ) {
                        MissionGuide.OnCompleteLoginInGame();
                    }

                    UIHandle.Se_TalkMsgFormPlus.GetNews();
                    WL.GameManager.WeddingManager.OnCreatDo();

                    // On a relogin with auto play, the relogin setting is cleared and the form is
                    // opened and closed once. Work then restarts through the one-second delayed
                    // invoke.
                    if ( Game.Logic.Flags.AutoPlay != null && Game.Logic.Flags.AutoPlay.mbIsRelogin ) {
                        Game.Logic.Flags.AutoPlay.ClearReloginSetting();
                        if ( UIHandle.UI_AutoPlayForm != null ) {
                            UIHandle.UI_AutoPlayForm.Appear();
                            UIHandle.UI_AutoPlayForm.Disappear();
                            DelayDoStartAutoPlayWork();
                        }
                    }
                }

                if ( UIHandle.UI_MiniMapForm ) {
                    UIHandle.UI_MiniMapForm.DoReset();
                }

                WL.GameManager.ActivityListManage.SendUpdateActionListInfo();

                // Removes a loading key that login code registered under this name, then empties
                // it so the removal happens once.
                if ( !string.IsNullOrEmpty( mRemoveNowLoading_On_Login ) ) {
                    WL.GameManager.NowLoadingPicMgr.NeedShowLoadRemove( mRemoveNowLoading_On_Login );
                    mRemoveNowLoading_On_Login = string.Empty;
                }

                if ( WL.GameManager != null && WL.GameManager.CampManager != null ) {
                    WL.GameManager.CampManager.ChangeCampSize();
                }

                if ( WL.GameManager.ActivityListManage != null ) {
                    WL.GameManager.ActivityListManage.SetActInfo();
                }

                // The marquee forms are reset before playing so messages queued in MarqueeMsgList
                // are shown in the new scene.
                if ( CMainForm.Instance != null ) {
                    if ( CMainForm.Instance.m_MarqueeMsgForm != null ) {
                        CMainForm.Instance.m_MarqueeMsgForm.ResetData();
                        CMainForm.Instance.m_MarqueeMsgFormForFight.ResetData();
                        CMainForm.Instance.m_MarqueeMsgForm.Play();
                    }

                    CMainForm.Instance.Appear();
                    CMainForm.Instance.SetBtnSiegeWarActive();
                    CMainForm.Instance.SetStateRewardHint();
                }

                // 快捷欄常駐: 登入畫面的快捷欄隨場景消失, 在地圖上再取得 (主角的快捷)
                UIHandle.UI_HotKeyForm.ShowHotImg(0);

                // Applies the effect type stored in the scene data for the player's current scene.
                // Floor index checks below can then override it.
                if ( MySelf != null && MySelf.Role != null ) {
                    Game.Data.COneSceneData cSceneData = Game.Data.DataMgrs.SceneData.FindOne( MySelf.SceneNum );
                    MySelf.SetSceneEffect( cSceneData.SpecialType );
                }

                if ( MySelf ) {
                    if ( MySelf.NowFloorIdx == 2 ) {
                        MySelf.SetSceneEffect( 1 );
                    }

                    if ( MySelf.NowFloorIdx == 3 || MySelf.NowFloorIdx == 2 ) {
                        WL.GameManager.GoodManager.CheckSpecDoorItem();
                    }

                    if ( MySelf.mbyWaittingFight > 0 ) {
                        MySelf.mbyWaittingFight = MySelf.mbyWaittingFight;
                    }
                }

                UIHandle.UI_NewChatMsgForm.Appear();
            }
            break;
        // A house scene only reopens the chat form. It does not set InGame.
        case E_GameScene.InHouse:
            UIHandle.UI_NewChatMsgForm.Appear();
            break;
        // Returning to the login screen resets players and field NPCs, restarts the login music
        // and stamps the login form's OverTime2 with this frame's time.
        case E_GameScene.LoginScreen:
            if ( HumManage != null ) {
                HumManage.DoReset();
            }

            if ( FNpcManage != null ) {
                FNpcManage.Reset();
            }

            WL.PlayBGM( "BGM0013" );

            if ( WL.GameManager != null && WL.GameManager.UILogin != null ) {
                WL.GameManager.UILogin.OverTime2 = WL.RealTimeNow;
            }
            break;
        }

        // Removes the key DoLoadLevel added for this load. For login loads, which were never
        // added, this removal still runs.
        if ( NowLoadingPicMgr ) {
            NowLoadingPicMgr.OnAfterLoadLevel();
            NowLoadingPicMgr.NeedShowLoadRemove( m_LoadLevelAsync );
        }

        if ( UIHandle.AC_shortMsgForm != null ) {
            UIHandle.AC_shortMsgForm.AfterLoadLevelDo();
        }

        if ( UIHandle.BlackMask != null ) {
            UIHandle.BlackMask.MoveBackToFormRoot();
        }

        if ( UIHandle.Se_TalkMsgFormPlus != null ) {
            UIHandle.Se_TalkMsgFormPlus.ChangeSceneDo();
        }

        if ( UIHandle.UI_FriendForm != null ) {
            UIHandle.UI_FriendForm.ChangeSceneDo();
        }

        if ( UIHandle.UI_GuildForm != null ) {
            UIHandle.UI_GuildForm.ChangeSceneDo();
        }

        if ( UIHandle.UI_PkForm != null ) {
            UIHandle.UI_PkForm.ChangeSceneDo();
        }

        if ( CMainForm.Instance != null ) {
            CMainForm.Instance.SetDupEnemynameinfo();
            CMainForm.Instance.SetDupBunActive( true );
        }

        if ( UIHandle.DuplicationForm != null ) {
            UIHandle.DuplicationForm.DestroyObjOnChangeScene();
        }

        // Fight light and fight background streams are cleared on every scene change, whatever the
        // target.
        CFightLight.ClearFightLightStream();
        CFightBGManager.ClearStream();

        // Outside debug mode, a "DebugForm" is searched for both as a root object and under
        // WL.FormRoot, and destroyed if found.
        if ( !WL.IsDebug ) {
            GameObject oDebugForm = GameObject.Find( "DebugForm" );
            if ( !oDebugForm && WL.FormRoot != null ) {
                Transform tDebugForm = WL.FormRoot.transform.FindChild( "DebugForm" );
                if ( tDebugForm ) {
                    oDebugForm = tDebugForm.gameObject;
                }
            }

            if ( oDebugForm ) {
                Game.Utility.g_Func.DestroyAndGC( oDebugForm );
            }
        }

        WL.OnCompleteLoadlevelFreeOld();
        WL.DoOnceGC( true );

        // Set last. An exception in any step above leaves the status short of Complete.
        m_rGameStatus.LoadingStatus = E_LoadingStatus.Complete;
    }

    /// <summary>
    /// Backing field for the loading key removed after entering the map. OnCompleteLoadLevelDo
    /// empties it after use.
    /// </summary>
    string m_RemoveNowLoading_On_Login = string.Empty;
    public string mRemoveNowLoading_On_Login {
        get { return m_RemoveNowLoading_On_Login; }
        set { m_RemoveNowLoading_On_Login = value; }
    }
    string m_ServerName = string.Empty;



    /// <summary>
    /// Set in OnAwakeInitialize. It has a private setter so only this class can replace it.
    /// </summary>
    private CDownloadUrlPathData m_cDownloadUrlPathData;
    public CDownloadUrlPathData DownloadUrlPathData {
        get { return m_cDownloadUrlPathData; }
        private set { m_cDownloadUrlPathData = value; }
    }

    /// <summary>
    /// Created in OnAwakeInitialize with the other bootstrap managers.
    /// </summary>
    public CServerIPData SerIPData { get; private set; }

    /// <summary>
    /// Filled by AddSys2Msg. DisconnectTo0_Game, DisconnectToLogin and OnLogoutClear all empty it
    /// together with ChatListBuff.
    /// </summary>
    public List<string> MarqueeMsgList = new List<string>();
    public List<string> ChatListBuff = new List<string>();
    public byte byNewChatFormChatMode = ( byte )E_ShowChatContentType.Current;
    public ushort ServerID {
        get { return m_wServerID; }
        set { m_wServerID = value; }
    }

    public string ServerName {
        get { return m_ServerName; }
        set { m_ServerName = value; }
    }

    /// <summary>
    /// The active async scene load. DoLoadLevel replaces it, and it is the key used with the
    /// loading manager.
    /// </summary>
    UnityEngine.AsyncOperation m_LoadLevelAsync;
    public UnityEngine.AsyncOperation LoadLevelAO { get { return m_LoadLevelAsync; } }

    /// <summary>
    /// False from each DoLoadLevel until a GameScene load completes. Other scene types leave it
    /// false.
    /// </summary>
    public bool InGame { get { return m_bInGame; } private set { m_bInGame = value; } }
    private bool m_bInGame = false;

    /// <summary>
    /// True while StartChangePlayerGameScene waits for pending needs to drop to zero or below.
    /// DecChangePlayerGameSceneNeed ignores calls while it is false.
    /// </summary>
    private bool m_bReadyChangePlayerScene = false;
    public bool IsPreparingNextScene { get { return m_bReadyChangePlayerScene; } }
    /// <summary>
    /// Pending-need value. AddChangePlayerGameSceneNeed sets bit 1, and
    /// DecChangePlayerGameSceneNeed subtracts from it.
    /// </summary>
    private int m_iChangePlayerSceneVal = 0;
    public double ServerTime = 0;
    public bool IsGetChatPack = false;
    public string strServerIni { get; set; }
    public Font DefaultFont = null;

    #region 功能開啟
	/// <summary>
	/// Starts with one entry, so before RevFunctionSwitch arrives every kind from 1 up is out of
	/// range and CheckFunctionSwitch reports it as open.
	/// </summary>
	private byte[] FunctionSwitchAry = new byte[ 1 ];
	#endregion

	/// <summary>
	/// Starts with one entry. GetTradeRuleData returns a default rule for any kind past the end.
	/// </summary>
	rTradeRules[] TradeRules = new rTradeRules[ 1 ];

	#region 關於時間
    /// <summary>
    /// The getter copies deveDbgLogOnScreen into the screen log when the two differ. Toggling the
    /// inspector flag therefore takes effect on the next read.
    /// </summary>
    public bool fShowDebugLogOnScreen {
        get {
            if( deveDbgLogOnScreen != PrisaVio_DLL.DebugLog.G_ScreenLog.isShowOnScreen ) {
                PrisaVio_DLL.DebugLog.G_ScreenLog.isShowOnScreen = deveDbgLogOnScreen;
            }
            return PrisaVio_DLL.DebugLog.G_ScreenLog.isShowOnScreen;
        }
        set {
            deveDbgLogOnScreen = value;
            PrisaVio_DLL.DebugLog.G_ScreenLog.isShowOnScreen = value;
        }
    }
	#endregion

	
    ushort m_wServerID = 0;

    /// <summary>
    /// Components queued by AddInvokeDelObj. DelListObj drains this list.
    /// </summary>
    List<Component> FNeedDelObj = new List<Component>();

    /// <summary>
    /// Null and already-queued components are ignored. Each new one schedules DelListObj one second
    /// later, and an earlier invoke may already have destroyed it. Example: A added at 0 s and B at
    /// 0.5 s are both destroyed at 1 s, and the 1.5 s invoke finds the list empty.
    /// </summary>
    public void AddInvokeDelObj( Component cComp ) {
        if ( cComp == null ) {
            return;
        }

        if ( FNeedDelObj.Contains( cComp ) ) {
            return;
        }

        FNeedDelObj.Add( cComp );

        base.Invoke( "DelListObj", 1f );
    }

    private void DelListObj() {
        if ( FNeedDelObj.Count <= 0 ) {
            return;
        }

        // Walks backwards because entries are removed as it goes. Entries already destroyed are
        // removed without another destroy call.
        for ( int i = FNeedDelObj.Count - 1; i >= 0; --i ) {
            if( FNeedDelObj[i] != null ) {
                Game.Utility.g_Func.DestroyAndGC( FNeedDelObj[i] );
            }

            FNeedDelObj.RemoveAt( i );
        }
    }

    //不用登出只換個GS
    public void DisconnectTo0_Game() {
        // Changes game server without a full logout: it disconnects, empties chat and marquee
        // buffers, leaves the scene through E_GameScene.None and destroys several persistent root
        // objects by name.
        FConnect.DoDisconnect();

        //Force clean the buffed chat message when logout game.
        Game.Logic.UIHandle.BlackMask.LeaveRegDisappear( FConnect );

        ChatListBuff.Clear();
        MarqueeMsgList.Clear();

        if ( CMainForm.Instance != null ) {
            CMainForm.Instance.m_MarqueeMsgForm.ResetData();
            CMainForm.Instance.m_MarqueeMsgFormForFight.ResetData();
        }

        DoLoadLevel( E_GameScene.None );

        GameObject m_AudioObj = GameObject.Find( "AudioSource" );
        if( m_AudioObj != null ) {
            Game.Utility.g_Func.DestroyAndGC( m_AudioObj );
        }

        GameObject m_GameObj = GameObject.Find( "Game" );
        if( m_GameObj != null ) {
            Game.Utility.g_Func.DestroyAndGC( m_GameObj );
        }

        GameObject temp = GameObject.Find( "WL_DebugLogObj" );
        if( temp != null ) {
            Game.Utility.g_Func.DestroyAndGC( temp );
        }

        // Destroying DataManagerObj means a later CreateGameDataManager builds a fresh data object
        // and Handler.
        temp = GameObject.Find( "DataManagerObj" );
        if( temp != null ) {
            Game.Utility.g_Func.DestroyAndGC( temp );
        }

        temp = GameObject.Find( "LogicUIHandle" );
        if( temp != null ) {
            Game.Utility.g_Func.DestroyAndGC( temp );
        }


		// Fly messages are cleared here as in DisconnectToLogin. OnLogoutClear itself does not
		// clear them.
		if( FlyMsgManager != null )
		{
			FlyMsgManager.OnLogoutClear();
		}
    }

    // 回到登入畫面
    public void DisconnectToLogin() {
        // Disconnects and empties the chat and marquee buffers before reloading the login scene.
        // That reload runs OnLogoutClear through OnBeforeLoadLevel.
        FConnect.DoDisconnect();

        //Force clean the buffed chat message when logout game.
        Game.Logic.UIHandle.BlackMask.LeaveRegDisappear( FConnect );

        ChatListBuff.Clear();
        MarqueeMsgList.Clear();

        if( CMainForm.Instance != null ) {
            CMainForm.Instance.m_MarqueeMsgForm.ResetData();
            CMainForm.Instance.m_MarqueeMsgFormForFight.ResetData();
        }

        // When already on the login screen, no scene reload happens and OnLogoutClear is not run;
        // the login form is notified instead.
        if( this.CurrGameStatus.SceneStatus != E_GameScene.LoginScreen )
        {
            DoLoadLevel(E_GameScene.LoginScreen);
        }
        else if ( this.UILogin != null )
        {
            this.UILogin.RevConfirmNoAccountExist();
        } 

		if( this.FlyMsgManager != null )
		{
			this.FlyMsgManager.OnLogoutClear();
		}
    }

    public void DisconnectToLoginOther() {
        DisconnectToLogin();

        // Set after DisconnectToLogin returns. The async login load only finishes in a later
        // frame, so the flag is in place when the login form sees it.
        CUI_Login.FStartAtLoginOther = true;
    }

    public void OnConfirmLogout() {
		// Clearing the relogin setting stops OnCompleteLoadLevelDo from restarting auto play after
		// the next login.
		if (Game.Logic.Flags.AutoPlay != null)
		{
			Game.Logic.Flags.AutoPlay.ClearReloginSetting();
		}

		if (Game.Logic.UIHandle.UI_AutoPlayForm != null)
		{
			Game.Logic.UIHandle.UI_AutoPlayForm.DoStopWork(true);
		}

		// Settings are saved before the connection drops, then the login screen load runs
		// OnLogoutClear.
		// The login form is gone in the map; it saved the same settings when the game was entered.
		if ( this.UILogin != null ) {
			this.UILogin.ChangeGSDoSave();
		}

		// Disconnects only after settings are saved and auto play is stopped. Then the login load
		// begins, which triggers OnLogoutClear.
		FConnect.DoDisconnect();

        DoLoadLevel(Game.Type.E_GameScene.LoginScreen);
    }



    private void OnLogoutClear() {
        // Every CBaseManage component on this GameObject is reset, so new managers deriving from
        // it are covered without being listed here.
        CBaseManage[] mgrs = gameObject.GetComponents<CBaseManage>();
        for( int i = 0; i < mgrs.Length; ++i ) {
            mgrs[ i ].ResetOnLogout();
        }
        ChatListBuff.Clear();
        MarqueeMsgList.Clear();

        if ( CMainForm.Instance != null ) {
            CMainForm.Instance.m_MarqueeMsgForm.ResetData();
            CMainForm.Instance.m_MarqueeMsgFormForFight.ResetData();
        }

		// A static reference on CTCY_EquipImage is dropped on logout so nothing from the old
		// session keeps it.
		CTCY_EquipImage.PPL = null;
        EventManage.LogoutDo();

		if( FightManage )
		{
			WL.GameManager.FightManage.LogOutClear();
		}

		if( TrafficMgr != null ) {
            TrafficMgr.ClearAllTraffics();
        }

		WL.StopBGM();

        if( Game.Logic.UIHandle.UI_MiniMapForm != null ) {
            Game.Logic.UIHandle.UI_MiniMapForm.LogoutDo();
        }

        // The hot-key form is reset without a null check, unlike most forms in this method.
        Game.Logic.UIHandle.UI_HotKeyForm.Reset();

        if( CUtensilManage.Instance ) {
            CUtensilManage.Instance.Clear();
        }

        if( Game.Logic.UIHandle.UI_StorageForm != null ) {
            Game.Logic.UIHandle.UI_StorageForm.bAutoUseExp = false;
        }

        if (Game.Logic.UIHandle.UI_StorageGrid50Form != null)
        {
            Game.Utility.g_Func.DestroyAndGC(Game.Logic.UIHandle.UI_StorageGrid50Form);
        }

        if ( OrganManager != null ) {
            OrganManager.LogoutDo();
        }

        if( FriendManager != null ) {
            FriendManager.LogoutDo();
        }

        if( WeddingManager != null ) {
            WeddingManager.LogoutDo();
        }

        if( Game.Logic.UIHandle.UI_ItemForm != null ) {
            Game.Logic.UIHandle.UI_ItemForm.LogoutDo();
        }
    }

    private void InvokeRenewPlayerInfo() {
        Game.Logic.UIHandle.UI_ItemForm.RenewPlayerInfo();
    }

    void CheckAndSetFormOnTop() {
        // Acts only on the frame the left mouse button goes down, when a UI object is selected and
        // more than one form is showing.
        if ( UnityEngine.Input.GetKeyDown( KeyCode.Mouse0 ) ) {
            if ( UICamera.selectedObject != null &&
                Game.Logic.UIHandle.GetCurrentAppearForm() > 1 ) {
                GameObject oTOpF = UICamera.selectedObject;
                GameObject oRoot = NGUITools.GetRoot( oTOpF );
                // Reduces the selected object's hierarchy path to the name of its top form.
                // Example: "UI Root\FormA\Panel\Button" becomes "FormA\Panel\Button" after the
                // root prefix is removed, then "FormA" after cutting at the first backslash.
                string strName = NGUITools.GetHierarchy( oTOpF );
                strName = strName.Replace( oRoot.name + "\\", string.Empty );

                int iTemp = strName.IndexOf( "\\" );
                if ( iTemp >= 0 ) {
                    strName = strName.Substring( 0, iTemp );
                }

                // The form found above is passed on to be raised to the top.
                Game.Logic.UIHandle.SetFormOnTop( strName );
            }
        }

    }

    /// <summary>
    /// Only requests the text file. The result comes back through ProcessCompleteDownload and
    /// HndAfterDownloadTxt to OpenUpgradePage. A failed download reaches ProcessFailDownload, which
    /// goes back to login.
    /// </summary>
    public void CallUpgradeAPK()
    {
        WL.CallDirectWWW(DownloadManager.DownloadUrlPath + "Data/UpgradeAPKUrl.txt", Game.Type.E_DownloadType.PureTextFile, false, (int)Game.Type.E_TextKind.UpgradeAPKFile);
    }

    void OpenUpgradePage( COneDownloadRec cDownload ) {
        // bRet records whether an upgrade page was opened. The finally block uses it to send the
        // player back to login in every other case.
        bool bRet = false;
        try {
            // These early returns still run the finally block, so a missing or empty file sends
            // the player back to login.
            if( cDownload == null || cDownload.CompleteWWW == null ) {
                return;
            }

            string strText = cDownload.CompleteWWW.text;
            if( string.IsNullOrEmpty( strText ) ) {
                return;
            }

            System.IO.StringReader reader = new System.IO.StringReader( strText );
            if( reader == null ) {
                return;
            }

            // iTemp counts accepted URL lines. It is incremented before use, so slot 0 is never
            // filled.
            int iTemp = 0;
            string[] strUrlAry = new string[3];
            string strLine = string.Empty;
            for( int i = 0; i < strUrlAry.Length; ++i ) {
                strUrlAry[ i ] = string.Empty;
            }

            while( reader.Peek() != -1 ) {
                strLine = reader.ReadLine();

                if( string.IsNullOrEmpty( strLine ) ) {
                    continue;
                }

                // Skipped lines are empty lines, lines starting with "//" and lines without "://".
                if( strLine.IndexOf( "//" ) == 0 ) {
                    continue;
                }

                if( strLine.Contains( "://" ) == false ) {
                    continue;
                }

                if( ( ++iTemp ) > 2 ) { break; }
                strUrlAry[ iTemp ] = strLine;
            }

            try {
                reader.Dispose();
                reader = null;
            }
            catch( System.Exception ex ) {
                WL.DebugLog.AddErrLog( this, ex );
            }

            // Only the first URL found is used.
            strLine = strUrlAry[ 1 ];

            if( string.IsNullOrEmpty( strLine ) == false ) {
                UnityEngine.Application.OpenURL( strLine );
                bRet = true;

                // After opening the page the client shows a notice, disconnects and quits, so the
                // player restarts after installing.
                UIHandle.AC_shortMsgForm.showMsg( "请于档案成功下载安装后，重新启动游戏", 3.0f );

                this.FConnect.DoDisconnect();
                
                UnityEngine.Application.Quit();
            }
        }
        catch( System.Exception ex ) {
            WL.DebugLog.AddErrLog( this, ex );
        }
        finally {
            // Runs on every path, including exceptions and early returns: without an opened page,
            // the player is returned to the login screen.
            if( bRet == false ) {
                DisconnectToLogin();
            }
        }
    }

    #region 副本隊員死亡
    #endregion

    public void DelayDoStartAutoPlayWork()
    {
	    // Cancelling first restarts the one-second timer. Several calls within a second end in a
	    // single DoStartAutoPlayWork.
	    if ( IsInvoking( C_DelayDoStartWork ) ) { 
		    CancelInvoke( C_DelayDoStartWork );
	    }

	    Invoke( C_DelayDoStartWork, 1.0f );
    }

    private void DoStartAutoPlayWork()
    {
	    if ( Game.Logic.Flags.AutoPlay != null )
	    {
		    // Sends the selected auto-play scheme index to the server as one byte. The form's work
		    // starts after that in every case, whether or not the flags object exists.
		    WL.GameManager.FConnect.SedMessage( (byte)E_MAINTYPE.MT_C_Action, (byte)M_C_ACTION.NA_AutoMaticActionSchemeSetSelect
                                            , Game.Connect.CBaseConnect.ByteToChar( (byte)Game.Logic.Flags.AutoPlay.AutoPlayIdx ) );
	    }
        Game.Logic.UIHandle.UI_AutoPlayForm.DoStartWork();
    }

    /// <summary>
    /// 檢查某檔案若由Download下來，是否可行。
    /// </summary>
    /// <param name="strFileName"></param>
    /// <returns></returns>
    public bool CheckCanDownload( string strFileName ) {
        // Starts from true and turns false when the download manager says no more attempts are
        // needed for the file, or when the stream manager already holds it.
        bool ret = true;

        if( DownloadManager == null ) {
            ret = false;
        }

        if( DownloadManager.CheckOneNoMoreDo( strFileName ) ) {
            ret = false;
        }

        if( StreamManager != null
            && StreamManager.CheckIsContainStream( strFileName ) ) {
            ret = false;
        }

        return ret;
    }

    
    /// <summary>
    /// 處理下載完畢後要做的事情
    /// </summary>
    /// <param name="cDownload"></param>
    /// <returns></returns>
    private bool ProcessCompleteDownload( COneDownloadRec cDownload ) {
        // A null record reports success and does nothing.
        if( cDownload == null ) { return true; }

        try {
            // Marked as deleted before any handler runs, so handling happens for this record only
            // once.
            cDownload.Deleted = true;

            // Cache-bound downloads other than plain text and data packages are stored in
            // StreamManager, and that manager is set as the record's next handler.
            if ( cDownload.DownToCache
                && cDownload.DataType != E_DownloadType.PureTextFile
                && cDownload.DataType != E_DownloadType.DataBytesPackage ) {
                StreamManager.AddDownloadedStream( cDownload.DownloadFileName, cDownload.CompleteWWW, cDownload.DataType );
                cDownload.NextHandleManager = StreamManager;
            }
        }
        catch( System.Exception ex ) {
            WL.DebugLog.AddErrLog( "ProcessCompleteDownload 1 " + cDownload.DownloadFileName + " Err: " + ex.StackTrace );
        }

        // Runs even if the caching step threw; that error is only logged.
        try {
            // The handler result is returned to the download manager. Types with no handler, or
            // audio types when AudioManage is missing, fall through to true.
            switch( cDownload.DataType ) {
            case E_DownloadType.SinglePrefab:
                return HndAfterPrefabDownloadDo( cDownload );

            case E_DownloadType.PureTextFile:
                return HndAfterDownloadTxt( cDownload );

            case E_DownloadType.DataBytesPackage:
                return Game.Data.DataMgrs.Handler.DoLoadFromDownload( cDownload );

            case E_DownloadType.MultiSound:
                if ( AudioManage != null ) { return AudioManage.AfterAudioSourceDownload( cDownload ); }
                break;
            case E_DownloadType.SingleAudioClip:
                if ( AudioManage != null ) { return AudioManage.AfterSingleAudioDownload( cDownload ); }
                break;
            default:
                break;
            }

            return true;
        }
        catch( System.Exception ex ) {
            WL.DebugLog.AddErrLog( "ProcessCompleteDownload 2 " + cDownload.DownloadFileName + " Err: " + ex.StackTrace );
        }
        // Reached only when a handler throws.
        return false;
    }

    /// <summary>
    /// 處理下載失敗時要做的事情
    /// </summary>
    /// <param name="cDownload"></param>
    /// <returns></returns>
    private bool ProcessFailDownload( COneDownloadRec cDownload ) {
        // Mirrors the completion dispatch for failures. It returns true on every path that does
        // not throw.
        switch( cDownload.DataType ) {
        case E_DownloadType.SinglePrefab:
            switch( ( E_PrefabUseType )cDownload.UseKind ) {
            case E_PrefabUseType.Background:
                break;
            case E_PrefabUseType.FightBGAtlas:
                if ( CFightBGManager.Instance != null ) { CFightBGManager.Instance.AfterAtlasDownloadFail( cDownload.DownloadFileName ); }
                break;
            case E_PrefabUseType.FightLightAtlas:
                CFightLight.OnFailDownloadDo( cDownload );
                break;
            case E_PrefabUseType.Preload_MapAtlas:
                if ( PreloadMapHnd ) {
                    PreloadMapHnd.OnReturnOneDownload();
                }
                break;
            case E_PrefabUseType.FightLight3D:
                CFightLight.OnFailDownloadDo( cDownload );
                break;
            case E_PrefabUseType.LoginForms:
                if ( UILogin ) {
                    UILogin.OnFailedOneDownload( cDownload.DownloadFileName );
                }
                break;
            case E_PrefabUseType.FightBGPrefab:
                if ( CFightBGManager.Instance != null ) { CFightBGManager.Instance.BGPrefabFailDownload( cDownload.DownloadFileName ); }
                break;
            case E_PrefabUseType.OneMapData:
                if( Game.Data.DataMgrs.GroundData != null ) { Game.Data.DataMgrs.GroundData.OnFailedDownloadDo(); }
                break;
            case E_PrefabUseType.PreloadUI:
                if( PreloadUI ) { PreloadUI.FailDownloadUI( cDownload.DownloadFileName ); }
                break;
            case E_PrefabUseType.ItemAtlas:
                if( AtlasManager ) { AtlasManager.FailDonwloadItemAtlas( cDownload.DownloadFileName ); }
                break;
            case E_PrefabUseType.ItemAni:
                if( ItemAniManager ) { ItemAniManager.FailDownloadDo( cDownload.DownloadFileName ); }
                break;

            case E_PrefabUseType.FireWorks:
                if( FireWorksManager ) { FireWorksManager.FailPrefabDownload( cDownload.DownloadFileName ); }
                break;

            //場景特效改自己處理
            case E_PrefabUseType.SceneEffect:
                if ( WL.InGamePlayer ) { WL.InGamePlayer.FailDownloadEffect( cDownload.DownloadFileName ); }
                break;
            case E_PrefabUseType.RouteHappy:
                if( UIHandle.RouteHappyForm != null ) { UIHandle.RouteHappyForm.FailPrefabDownload( cDownload.DownloadFileName ); }
                break;

            // The bundle is unloaded while already-loaded assets are kept (the false argument).
            // The stream copy is freed and the name is queued for deletion, the same as on
            // success.
            case E_PrefabUseType.DownloadAll:
                //請求記憶體釋放
                if ( cDownload.CompleteWWW != null && cDownload.CompleteWWW.assetBundle ) {
                    cDownload.CompleteWWW.assetBundle.Unload( false );
                }
                StreamManager.FreeDownloadedStream( cDownload.DownloadFileName );

                DownloadManager.AddDelNameList( cDownload.DownloadFileName );
                break;
            default:
                break;
            }
            break;

        case E_DownloadType.PureTextFile:
            // Failures of pre-game text files go to the same handler that receives their
            // successes. A failed upgrade file sends the player back to login.
            switch( ( E_TextKind )cDownload.UseKind ) {
            case E_TextKind.PackageVer:
            case E_TextKind.DownloadUrlPath:
            case E_TextKind.ServerIp:
            case E_TextKind.PreloadMap:
            case E_TextKind.PreloadUI:
                if ( BeforeGameStartDownloadHandler != null ) {
                    BeforeGameStartDownloadHandler.HndFailedDownload( cDownload );
                }
                break;
            case E_TextKind.UpgradeAPKFile:
                this.DisconnectToLogin();
                break;

            default:
                break;
            }
            break;
        // Data package failures go to the data handler set up in CreateGameDataManager.
        case E_DownloadType.DataBytesPackage:
            Game.Data.DataMgrs.Handler.OnFailedOneDownload( cDownload );
            break;
        default:
            break;
        }

        return true;
    }

    /// <summary>
    /// 檔案下載完成後的處理
    /// </summary>
    /// <param name="cDownload"></param>
    private bool HndAfterPrefabDownloadDo( COneDownloadRec cDownload ) {
        // Returns true once the use kind is dispatched, including kinds with no handler. It
        // returns false only if a handler throws.
        try {
            switch( ( E_PrefabUseType )cDownload.UseKind ) {
            case E_PrefabUseType.Background:
                break;
            // All of these atlas kinds share one completion handler.
            case E_PrefabUseType.RoleAtlas:
            case E_PrefabUseType.NpcAtlas:
            case E_PrefabUseType.FightAtlas:
            case E_PrefabUseType.TrafficAtlas:
            case E_PrefabUseType.NpcHeadAtlas:
            case E_PrefabUseType.NpcWeapon:
            case E_PrefabUseType.MiniMapObj:
            case E_PrefabUseType.TrafficDesignDraw:
            case E_PrefabUseType.TrafficAtlasForHomeApron:
                CBaseRoleAction.OnCompleteDownloadAtlas( cDownload );
                break;
            case E_PrefabUseType.MapAtlas:
                if( MapManage != null ) { MapManage.AfterMapAtlasDownload(); }
                break;
            case E_PrefabUseType.MovieLight:
                if( MovieDataMgr != null ) { MovieDataMgr.SetLightAtlas( cDownload ); }
                break;
            case E_PrefabUseType.MovieMap:
                if( MovieDataMgr != null ) { MovieDataMgr.SetMapAtlas( cDownload ); }
                break;
            case E_PrefabUseType.MovieSty:
                if( MovieDataMgr != null ) { MovieDataMgr.AfterDownloadReadSty( cDownload ); }
                break;
            case E_PrefabUseType.FightBGAtlas:
                if ( CFightBGManager.Instance != null ) { CFightBGManager.Instance.AfterAtlasDownloadDo( cDownload ); }
                break;
            case E_PrefabUseType.UI:
                UIHandle.DoOnComplete( cDownload );
                break;
            case E_PrefabUseType.Element:
                CWemShow.AfterElmAtlasDownloadDo( cDownload.DownloadFileName );
                break;
            case E_PrefabUseType.FightLightAtlas:
                CFightLight.OnSuccDownloadDo( cDownload );
                break;
            case E_PrefabUseType.MazeAtlas:
            case E_PrefabUseType.MazeBlockAtlas:
            case E_PrefabUseType.MazeWorld:
                Game.Logic.CGroundManager.CompleteDownloadDo( cDownload.DownloadFileName, ( E_PrefabUseType )cDownload.UseKind );
                break;
            case E_PrefabUseType.MiniMap:
                Game.Logic.UIHandle.UI_MiniMapForm.AfterAtlasDownloadDo( cDownload.DownloadFileName );
                break;
            case E_PrefabUseType.MovieCG:
                if( MovieDataMgr != null ) { MovieDataMgr.SetCGAtlas(); }
                break;
            case E_PrefabUseType.Preload_MapAtlas:
                if ( PreloadMapHnd ) {
                    PreloadMapHnd.OnReturnOneDownload();
                }
                break;
            case E_PrefabUseType.FightLight3D:
                CFightLight.OnSuccDownload3DDo( cDownload );
                break;
            case E_PrefabUseType.VacuumAtlas:
                CRoleAction.OnVacuumAtlasDownloadDo();
                break;
            case E_PrefabUseType.MovieBathPic:
                if( MovieDataMgr != null ) { MovieDataMgr.SetBathPicAtlas( cDownload ); }
                break;
            case E_PrefabUseType.SceneLight:
                if( Game.Logic.NowScene.CurrMap ) {
                    Game.Logic.NowScene.CurrMap.SetSceneLight();
                }
                break;
            case E_PrefabUseType.LoginForms:
                if ( UILogin ) {
                    UILogin.OnCompleteDownloadOne( cDownload.DownloadFileName );
                }
                break;
            case E_PrefabUseType.FightBGPrefab:
                if( CFightBGManager.Instance != null ) { CFightBGManager.Instance.AfterBGPrefabDownloadDo( cDownload ); }
                break;
            case E_PrefabUseType.OneMapData:
                if( Game.Data.DataMgrs.GroundData != null ) { Game.Data.DataMgrs.GroundData.OnCompleteDownloadDo( cDownload ); }
                break;
            case E_PrefabUseType.PreloadUI:
                if( PreloadUI ) { PreloadUI.AfterDownloadUI( cDownload.DownloadFileName ); }
                break;
            case E_PrefabUseType.ItemAtlas:
                if( AtlasManager ) { AtlasManager.AfterItemAtlasDownload( cDownload.DownloadFileName ); }
                break;
            case E_PrefabUseType.ItemAni:
                if( ItemAniManager ) { ItemAniManager.AfterDownloadDo( cDownload.DownloadFileName ); }
                break;
            case E_PrefabUseType.Star:
                if( StarSystemManager ) { StarSystemManager.SetStar( cDownload ); }
                break;
            case E_PrefabUseType.PlayerTitle:
                if( WL.GameManager.HumManage ) { WL.GameManager.HumManage.RefreshAllTitle(); }
                break;

            case E_PrefabUseType.FireWorks:
                if( FireWorksManager ) { FireWorksManager.AfterPrefabDownload( cDownload.DownloadFileName ); }
                break;
            //場景特效改自己處理
            case E_PrefabUseType.SceneEffect:
                if ( WL.InGamePlayer ) { WL.InGamePlayer.AfterSceneEffectDownloadDo( cDownload.DownloadFileName ); }
                break;
            case E_PrefabUseType.Wedding:
                if( WeddingManager ) { WeddingManager.AfterDownloadDo(); }
                break;
            case E_PrefabUseType.RouteHappy:
                if( UIHandle.RouteHappyForm != null ) { UIHandle.RouteHappyForm.AfterPrefabDownload( cDownload.DownloadFileName ); }
                break;

            // Same release steps as the DownloadAll failure case: unload the bundle, free the
            // stream and queue the name for deletion.
            case E_PrefabUseType.DownloadAll:
                //請求記憶體釋放
                if ( cDownload.CompleteWWW != null && cDownload.CompleteWWW.assetBundle ) {
                    cDownload.CompleteWWW.assetBundle.Unload( false );
                }
                StreamManager.FreeDownloadedStream( cDownload.DownloadFileName );

                DownloadManager.AddDelNameList( cDownload.DownloadFileName );
                break;
            

            default:
                break;
            }

            return true;
        }
        catch( System.Exception ex ) {
            WL.DebugLog.AddErrLog( this, ex );
        }

        return false;
    }

    private bool HndAfterDownloadTxt( COneDownloadRec cDownload ) {
        // Returns true after dispatch and false only on an exception. Kinds with no case are
        // accepted silently.
        try {
            switch( ( E_TextKind )cDownload.UseKind ) {
            // Package version, URL path, server IP, preload map and preload UI texts are all
            // handed to the before-game handler.
            case E_TextKind.PackageVer:
            case E_TextKind.DownloadUrlPath:
            case E_TextKind.ServerIp:
            case E_TextKind.PreloadMap:
            case E_TextKind.PreloadUI:
                if ( BeforeGameStartDownloadHandler != null ) {
                    BeforeGameStartDownloadHandler.HndCompleteDownload( cDownload );
                }
                break;
            case E_TextKind.UpgradeAPKFile:
                OpenUpgradePage( cDownload );
                break;
            case E_TextKind.FightLight:
                if( Game.Data.DataMgrs.FightLightData != null ) { Game.Data.DataMgrs.FightLightData.AfterDownloadData( cDownload ); }
                break;
            // Data texts are parsed from the record's PureText when the matching data manager
            // exists.
            case E_TextKind.ChangeItemColor:
                if( Game.Data.DataMgrs.ChangeItemColorData != null ) { Game.Data.DataMgrs.ChangeItemColorData.LoadDataFromTextAsset( cDownload.PureText ); }
                break;
            case E_TextKind.ItemAni:
                if( Game.Data.DataMgrs.ItemAniData != null ) { Game.Data.DataMgrs.ItemAniData.LoadDataFromTextAsset( cDownload.PureText ); }
                break;
            case E_TextKind.PlayerTitle:
                if( Game.Data.DataMgrs.PlayerTitleData != null ) { Game.Data.DataMgrs.PlayerTitleData.LoadDataFromTextAsset( cDownload.PureText ); }
                break;

            default:
                break;
            }
            return true;
        }
        catch( System.Exception ex ) {
            WL.DebugLog.AddErrLog( this, ex );
        }

        return false;
    }



    ///////////////////////登入後使用的function/////////////////////////

    public void RevServerID( string Data ) {
        // Reading starts at offset 1, so the first character of Data is not read here.
        int pos = 1;

        ServerID = ( ushort )( Game.Connect.CBaseConnect.PacketReadOne( Data, Game.Connect.E_PacketReadType.eWord, ref pos ) );
        // The server's show-all flag is read, and the local flag is reset so it is recomputed
        // below.
        DBShowAllOtherPlayers = ( bool )( Game.Connect.CBaseConnect.PacketReadOne( Data, Game.Connect.E_PacketReadType.eBool, ref pos ) );
        deveShowAllOtherPlayers = false;

        // With the server flag on, a saved "WLOthersPlayerFlag" enables show-all only when it
        // equals ShowAll. No saved key enables it. Example: server true and saved ShowF8 gives
        // false.
        if ( DBShowAllOtherPlayers ) {
            if ( PlayerPrefs.HasKey( "WLOthersPlayerFlag" ) ) {
                if ( ( byte )PlayerPrefs.GetInt( "WLOthersPlayerFlag" ) == (byte)E_DbgShowType.ShowAll )
                {
                    deveShowAllOtherPlayers = true;
                }
            }
            else {
                deveShowAllOtherPlayers = true;
            }
        }

        // The server name is read as a character array with length Data.Length - 4, then converted
        // to a string.
        byte[] tmp = ( byte[] )( Game.Connect.CBaseConnect.PacketReadOne( Data, Game.Connect.E_PacketReadType.eCharArray, ref pos, Data.Length - 4 ) );
        ServerName = Game.Utility.GTransWordsFunc.GetString( tmp, false );
    }

    // 這邊Flag要記得存
    public void RevFunctionSwitch( string strPacket, ref int iPos ) {
        // The first byte is the entry count. Reading starts at index 1, so entry 0 stays zero and
        // num - 1 bytes are read. Example: num 4 reads three bytes into slots 1 to 3.
        byte tmp = 0;
        byte num = Game.Connect.CBaseConnect.PacketReadOne<byte>( strPacket, ref iPos, 0 );
        FunctionSwitchAry = new byte[ num ];
        for ( int i = 1; i < num; ++i ) {
            tmp = Game.Connect.CBaseConnect.PacketReadOne<byte>( strPacket, ref iPos, 0 );
            FunctionSwitchAry[ i ] = tmp;
        }

        // UseCooperatePage follows the cooperate switch each time the switches arrive.
        if ( WL.GameManager != null ) {
            WL.GameManager.UseCooperatePage = CheckFunctionSwitch( ( byte )E_FunctionSwitchValue.Cooperare );
        }
    }

    /// <summary>
    /// Reports open for None and for any kind past the array end, so unknown features default to
    /// enabled. Otherwise it compares the stored byte with Open.
    /// </summary>
    public bool CheckFunctionSwitch( byte byFunctionKind ) {
        bool ret = true;

        if ( byFunctionKind == (byte)E_FunctionSwitchValue.None || byFunctionKind >= FunctionSwitchAry.Length  ) {
            return ret;
        }

        return ( E_OpenClose)FunctionSwitchAry[ byFunctionKind ] == E_OpenClose.Open;
    }

	// 這邊Flag要記得存
	public void RevTradeRules( string strPacket, ref int iPos )
	{
		// Without a local player it returns before reading anything, leaving iPos where the caller
		// passed it.
		Cplayer MySelf = WL.InGamePlayer;
		if(MySelf == null)
		{
			return;
		}

		// The table is rebuilt with the received count. Entries below BetweenPlayers keep default
		// values because the loop starts there.
		byte num = Game.Connect.CBaseConnect.PacketReadOne<byte>( strPacket, ref iPos, 0 );
		TradeRules = new rTradeRules[ num ];

		for (int i = (int)E_TradeRuleKind.BetweenPlayers; i < num; ++i ) 
		{
			TradeRules[ i ].Income = Game.Connect.CBaseConnect.PacketReadOne<uint>( strPacket, ref iPos, 0 );
			TradeRules[ i ].Expenditure = Game.Connect.CBaseConnect.PacketReadOne<uint>( strPacket, ref iPos, 0 );
		}

		//現實交易規則、貨架交易規則
		MySelf.InterchangeableTradeRule.Income		 = Game.Connect.CBaseConnect.PacketReadOne<uint>( strPacket, ref iPos, 0 );
		// After the table, two more uint values fill the shared interchangeable rule, and a third
		// sets the sell-to-NPC rule.
		MySelf.InterchangeableTradeRule.Expenditure	 = Game.Connect.CBaseConnect.PacketReadOne<uint>( strPacket, ref iPos, 0 );

		MySelf.SellToNpcTradeRule					 = Game.Connect.CBaseConnect.PacketReadOne<uint>( strPacket, ref iPos, 0 );
	}

	/// <summary>
	/// <para>貨架交易規則</para>
	/// </summary>
	/// <param name="strPacket"></param>
	/// <param name="iPos"></param>
	public void RevShelfTradeRule( string strPacket, ref int iPos )
	{
		// Shelf, vender and player-trade packets all write the same InterchangeableTradeRule. The
		// latest packet wins, and only the matching form is refreshed if visible.
		Cplayer MySelf = WL.InGamePlayer;
		if( MySelf == null )
		{
			return;
		}
		MySelf.InterchangeableTradeRule.Income = Game.Connect.CBaseConnect.PacketReadOne<uint>( strPacket, ref iPos, 0 );
		MySelf.InterchangeableTradeRule.Expenditure = Game.Connect.CBaseConnect.PacketReadOne<uint>( strPacket, ref iPos, 0 );

		if( UIHandle.ShelfForm != null && UIHandle.ShelfForm.GetVisible())
		{
			UIHandle.ShelfForm.FreshTradeRuleInfo();
		}
	}

	/// <summary>
	/// <para>攤販交易規則</para>
	/// </summary>
	/// <param name="strPacket"></param>
	/// <param name="iPos"></param>
	public void RevVenderTradeRule( string strPacket, ref int iPos )
	{
		Cplayer MySelf = WL.InGamePlayer;
		if( MySelf == null )
		{
			return;
		}
		MySelf.InterchangeableTradeRule.Income = Game.Connect.CBaseConnect.PacketReadOne<uint>( strPacket, ref iPos, 0 );
		MySelf.InterchangeableTradeRule.Expenditure = Game.Connect.CBaseConnect.PacketReadOne<uint>( strPacket, ref iPos, 0 );

		if( UIHandle.VenderForm != null && UIHandle.VenderForm.GetVisible())
		{
			UIHandle.VenderForm.FreshTradeRuleInfo();
		}
	}

	/// <summary>
	/// <para>玩家交易規則</para>
	/// </summary>
	/// <param name="strPacket"></param>
	/// <param name="iPos"></param>
	public void RevPlayersTradeRule( string strPacket , ref int iPos )
	{
		Cplayer MySelf = WL.InGamePlayer;
		if( MySelf == null )
		{
			return;
		}
		MySelf.InterchangeableTradeRule.Income = Game.Connect.CBaseConnect.PacketReadOne<uint>( strPacket, ref iPos, 0 );
		MySelf.InterchangeableTradeRule.Expenditure = Game.Connect.CBaseConnect.PacketReadOne<uint>( strPacket, ref iPos, 0 );

		if( UIHandle.UI_TradeItemForm != null && UIHandle.UI_TradeItemForm.GetVisible())
		{
			UIHandle.UI_TradeItemForm.FreshTradeRuleInfo();
		}
	}

	/// <summary>
	/// npc商店交易規則
	/// </summary>
	public void RevSellToNpcTradeRule( string strPacket , ref int iPos )
	{
		Cplayer MySelf = WL.InGamePlayer;
		if( MySelf == null )
		{
			return;
		}
		MySelf.SellToNpcTradeRule = Game.Connect.CBaseConnect.PacketReadOne<uint>( strPacket, ref iPos, 0 );
	}

	// 根據Kind取得TradeRule資料
	public rTradeRules GetTradeRuleData( E_TradeRuleKind eKind )
	{
		// Invalid or out-of-range kinds get a freshly constructed default rule instead of an
		// exception.
		rTradeRules TradeRule = new rTradeRules();
		if ( Game.Type.E_TradeRuleKind.Invalid == eKind || (byte)eKind >= TradeRules.Length ) 
		{
			return TradeRule;
		}

		TradeRule = TradeRules[ (int)eKind ];
		return TradeRule;
	}



	/*----------------------------------------*/
	/*--------------個人總收入的功能--------------*/
	/*----------------------------------------*/
	public uint GetRemainSellValue( uint dwIncome )
	{
		// Subtracts the player's remaining sell value from the income and clamps at zero. Example:
		// income 500 with remaining 200 gives 300, and remaining 800 gives 0. Without a player,
		// the income is returned unchanged.
		uint tmp = dwIncome;
		Cplayer MySelf = WL.InGamePlayer;
		if( MySelf == null )
		{
			return tmp;
		}
		uint Value = MySelf.m_dwRemainSellValue;

		if( Value >= tmp )
		{
			tmp = 0;
		}
		else
		{
			tmp -= Value;
		}

		return tmp;
	}

	// 叫GS送當天的剩餘收入
	public void C_SSendGetRemainSellValue( E_WhoGetRemainSellValue eType )
	{
		// The requester kind is sent as a single byte.
		string Data = Game.Connect.CBaseConnect.ByteToChar( (byte)eType );
		FConnect.SedMessage( (byte)E_MAINTYPE.MT_S, (byte)E_SSender.GetRemainSellValue, Data );
	}

	// 送金額
	public void SendCardAddMoney( string strAccount, ushort wCardType, string strCardSerial, string strCardPassword, int ToID = 0 )
	{
		// Returns without sending when the account or card serial is empty.
		if ( string.IsNullOrEmpty( strAccount ) ||
			 string.IsNullOrEmpty( strCardSerial ) )
		{
			return;
		}

		string Data = string.Empty;

		// Packet layout: card type as a word, serial length byte, serial, password length byte,
		// password, then ToID as an int. Each length is cast to byte, so only the low 8 bits are
		// sent.
		Data += Game.Connect.CBaseConnect.WordToChar( wCardType );
		Data += Game.Connect.CBaseConnect.ByteToChar( (byte)( strCardSerial.Length ) );
		Data += strCardSerial;
		Data += Game.Connect.CBaseConnect.ByteToChar( (byte)( strCardPassword.Length ) );
		Data += strCardPassword;
		Data += Game.Connect.CBaseConnect.IntToChar( ToID );

		FConnect.SedMessage( (byte)E_MAINTYPE.MT_ACCOUNT, (byte)E_AccountSender.AddCard, Data );
	}

	public void AddSys2Msg( string strPacket , ref int iPos )
	{
		string MsgStr			= string.Empty;
		ushort MethodNPC		= 0;
		ushort NpcType			= 0;
		string MethodNPCstr		= string.Empty;
		string NpcStr			= string.Empty;
		string UsefulPlayerStr	= string.Empty;
		byte ItemCount			= 0;
		byte FunDoorType        = 0;

		int LstLen				= 0;
		// The first byte selects the message layout. Every layout ends with the remaining
		// characters read as one string.
		byte ShowType			= Game.Connect.CBaseConnect.PacketReadOne<byte>( strPacket, ref iPos, 0 );

		switch ( (Game.Type.E_SysMsg2Condi)ShowType )
		{
		// GetItem uses the whole remaining text as the message.
		case E_SysMsg2Condi.GetItem: 
			LstLen				= strPacket.Length - iPos;
			MsgStr				= Game.Utility.GTransWordsFunc.GetString( (byte[])( Game.Connect.CBaseConnect.PacketReadOne( strPacket, Game.Connect.E_PacketReadType.eCharArray, ref iPos, LstLen ) ), true );
			break;
		// Reads the used item id and the gained item id, both resolved through ItemData, then a
		// count and the player name. Example: a count of 3 appends "X3", and a count of 1 appends
		// nothing.
		case E_SysMsg2Condi.KeyAndTreasure: 
			MethodNPC			= Game.Connect.CBaseConnect.PacketReadOne<ushort>( strPacket, ref iPos, 0 );
			MethodNPCstr		= Game.Data.DataMgrs.ItemData.GetName( MethodNPC );

			NpcType				= Game.Connect.CBaseConnect.PacketReadOne<ushort>( strPacket, ref iPos, 0 );
			NpcStr				= Game.Data.DataMgrs.ItemData.GetName( NpcType );

			ItemCount			= Game.Connect.CBaseConnect.PacketReadOne<byte>( strPacket, ref iPos, 0 );
			LstLen				= strPacket.Length - iPos;
			UsefulPlayerStr		= Game.Utility.GTransWordsFunc.GetString( (byte[])( Game.Connect.CBaseConnect.PacketReadOne( strPacket, Game.Connect.E_PacketReadType.eCharArray, ref iPos, LstLen ) ), true );

			MsgStr				= "恭喜玩家「" + UsefulPlayerStr + "」使用" + MethodNPCstr + " 获得 " + NpcStr;
			if ( ItemCount > 1 )
			{
				MsgStr += "X" + ItemCount.ToString();
			}

			break;
		// Same as KeyAndTreasure, except the second id is resolved through NpcData and no count is
		// read.
		case E_SysMsg2Condi.NpcAndTreasure: 
			MethodNPC			= Game.Connect.CBaseConnect.PacketReadOne<ushort>( strPacket, ref iPos, 0 );
			MethodNPCstr		= Game.Data.DataMgrs.ItemData.GetName( MethodNPC );

			NpcType				= Game.Connect.CBaseConnect.PacketReadOne<ushort>( strPacket, ref iPos, 0 );
			NpcStr				= Game.Data.DataMgrs.NpcData.GetName( NpcType );

			LstLen				= strPacket.Length - iPos;
			UsefulPlayerStr		= Game.Utility.GTransWordsFunc.GetString( (byte[])( Game.Connect.CBaseConnect.PacketReadOne( strPacket, Game.Connect.E_PacketReadType.eCharArray, ref iPos, LstLen ) ), true );

			MsgStr				= "恭喜玩家「" + UsefulPlayerStr + "」使用" + MethodNPCstr + " 获得 " + NpcStr;

			break;
		// The machine kind selects the name shown. An unknown kind returns before anything is
		// queued, after its fields have already been read.
		case E_SysMsg2Condi.FunDoor: 
			FunDoorType         = Game.Connect.CBaseConnect.PacketReadOne<byte>( strPacket, ref iPos, 0 );
			NpcType				= Game.Connect.CBaseConnect.PacketReadOne<ushort>( strPacket, ref iPos, 0 );
			NpcStr				= Game.Data.DataMgrs.ItemData.GetName( NpcType );
			ItemCount			= Game.Connect.CBaseConnect.PacketReadOne<byte>( strPacket, ref iPos, 0 );

			LstLen				= strPacket.Length - iPos;
			UsefulPlayerStr		= Game.Utility.GTransWordsFunc.GetString( (byte[])( Game.Connect.CBaseConnect.PacketReadOne( strPacket, Game.Connect.E_PacketReadType.eCharArray, ref iPos, LstLen ) ), true );

            switch (FunDoorType)
            {
                case (byte)E_SysMsg2FunDoorKind.RouletteMachine:
                    MethodNPCstr = "转蛋机";
                    break;
                case (byte)E_SysMsg2FunDoorKind.CatchDollsMachine:
                    MethodNPCstr = "夹娃娃机";
                    break;
                case (byte)E_SysMsg2FunDoorKind.ColorfulMachine:
                    MethodNPCstr = "彩钻拉霸机";
                    break;
                case (byte)E_SysMsg2FunDoorKind.PunchingMachine:
                    MethodNPCstr = "拳击机";
                    break;
                case (byte)E_SysMsg2FunDoorKind.Shufflemachine:
                    MethodNPCstr = "药水拉霸机";
                    break;
                case (byte)E_SysMsg2FunDoorKind.FruitMachine:
                    MethodNPCstr = "药水拉霸机";
                    break;
                case (byte)E_SysMsg2FunDoorKind.GoldMachine:
                    MethodNPCstr = "彩钻拉霸机";
                    break;
                case (byte)E_SysMsg2FunDoorKind.PuzzleMachine:
                    MethodNPCstr = "拼拼乐";
                    break;
                case (byte)E_SysMsg2FunDoorKind.HitCardMachine:
                    MethodNPCstr = "翻翻乐";
                    break;
                case (byte)E_SysMsg2FunDoorKind.SlotMachine:
                    MethodNPCstr = "爆击彩钻机";
                    break;
                case (byte)E_SysMsg2FunDoorKind.Ticketmachine:
                    MethodNPCstr = "转转乐";
                    break;
                default:
                return;
            }
            

			MsgStr				= "恭喜玩家「" + UsefulPlayerStr + "」使用游戏机:" + MethodNPCstr + " 获得 " + NpcStr;
			if ( ItemCount > 1 )
			{
				MsgStr += "X" + ItemCount.ToString();
			}

			break;
		// Reads the gained item id and count, then the player name.
		case E_SysMsg2Condi.OnlineLottery: 
			NpcType				= Game.Connect.CBaseConnect.PacketReadOne<ushort>( strPacket, ref iPos, 0 );
			NpcStr				= Game.Data.DataMgrs.ItemData.GetName( NpcType );
			ItemCount			= Game.Connect.CBaseConnect.PacketReadOne<byte>( strPacket, ref iPos, 0 );

			LstLen				= strPacket.Length - iPos;
			UsefulPlayerStr		= Game.Utility.GTransWordsFunc.GetString( (byte[])( Game.Connect.CBaseConnect.PacketReadOne( strPacket, Game.Connect.E_PacketReadType.eCharArray, ref iPos, LstLen ) ), true );

			MsgStr				= "恭喜玩家「" + UsefulPlayerStr + "]进行线上抽奖 获得 " + NpcStr;
			if ( ItemCount > 1 )
			{
				MsgStr += "X" + ItemCount.ToString();
			}

			break;
		default:
			{
				return;
			}
		}

		// Each built message is queued in MarqueeMsgList. The form that plays it depends on
		// whether the local player is in a war; with no player or main form, it is queued without
		// being played.
		if ( !string.IsNullOrEmpty( MsgStr ) )
		{
			WL.GameManager.MarqueeMsgList.Add( MsgStr ); 
			Cplayer MySelf = WL.InGamePlayer;
			if ( MySelf != null && CMainForm.Instance != null )
			{
				if ( MySelf.War_Style == E_WarType.War_None ) 
				{
					if ( CMainForm.Instance.m_MarqueeMsgForm != null )
					{
						CMainForm.Instance.m_MarqueeMsgForm.Play();
					}
				}
				else    
				{
					if ( CMainForm.Instance.m_MarqueeMsgFormForFight != null )
					{
						CMainForm.Instance.m_MarqueeMsgFormForFight.Play();
					}
				}
			}
		}
	}

    /// <summary>
    /// Values stored under the "WLOthersPlayerFlag" player pref. RevServerID compares only against
    /// ShowAll.
    /// </summary>
    private enum E_DbgShowType : byte {
        None = 0,
        ShowAll = 1,
        ShowF8 = 2,
    }


}
