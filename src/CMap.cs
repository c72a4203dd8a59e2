/*
 * Runs the player's scene map. It lays out a grid of 1024-unit ground tiles cloned from one
 * template and, as the camera moves, gives visible tiles their atlas and hides the rest. It also
 * draws doors and the debug block overlay and moves the player's role. A tile press or the
 * joystick enters PressDo, which checks game state and calls FindPathAndWalk. That method either
 * walks a clear straight line or runs a wave-fill search over the 20-unit block grid, sends the
 * role to the first waypoint and leaves the rest in FWalkPathList for WalkFinishDo. Map refreshes
 * are deferred: RefreshMap records a position and a load flag, and Update applies them once per
 * frame through UpdateDoRefreshMap. Block queries, camera adjustment and path searches need ground
 * data from LoadSceneGround or DoCompleteMapDataLoad first.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Game.Type;
using Game.Data;
using Game.Logic;
using Game.Utility;

public partial class CMap : MonoBehaviour
{
    /// <summary>
    /// Template tile found at "Ground/0000"; CreateGroundPicList clones every other tile from it,
    /// so it must exist before tiles are built.
    /// </summary>
    private GameObject m_FirstGroundPic;
    private GameObject mFirstGroundPic { get { return m_FirstGroundPic; } set { m_FirstGroundPic = value; } }

    /// <summary>
    /// Tile sprites. Slot 0 is never filled and every loop starts at 1, so a map of W by H tiles
    /// needs a length of W*H+1.
    /// </summary>
    private UISprite[] FAryGroundPics = new UISprite[0];
    private CRoleAction m_RoleAction;
    private CFollowNpc m_FollowNpc;

    /// <summary>
    /// Door sprites indexed like EventManage.DoorArray, with slot 0 unused; slots for hidden or
    /// missing doors stay null.
    /// </summary>
    private UISprite[] m_Door;
    /// <summary>
    /// Door templates indexed by door image kind. Start fills kinds 1 and 2, and slot 0 stays null
    /// because kind 0 means a hidden door.
    /// </summary>
    private UISprite[] m_DoorPoint = new UISprite[3];
    private UISprite SceneLight;

    // 地圖塊Ngui Texture
    private UIPanel m_Element;
    private UITexture m_Block;

    /// <summary>
    /// Frontier of the current wave in FindPath. SetPathBlockNum appends newly labelled cells, and
    /// FindPath drains the list before each next wave.
    /// </summary>
    private List<UnityEngine.Vector3> FBlockList = new List<UnityEngine.Vector3>();
    /// <summary>
    /// Remaining waypoints in block coordinates, consumed from the front by WalkFinishDo. The same
    /// instance is handed to the A* search, so DoWalkFromMiniMap can receive it as its own
    /// argument.
    /// </summary>
    private List<UnityEngine.Vector3> FWalkPathList = new List<UnityEngine.Vector3>();

    public List<UnityEngine.Vector3> WalkPathList { get { return FWalkPathList; } }

    private UISpriteAnimation WalkArrow;
    private UISpriteAnimation SceneLightAnim;

    private int m_DoorCount;
    /// <summary>
    /// Set by InMovieCheck once a movie is playing and the light has been looked for; while it is
    /// false, Update calls InMovieCheck every frame of a movie.
    /// </summary>
    private bool InMovieChecked = false;

    /// <summary>
    /// True while mini-map waypoints remain queued. WalkFinishDo then refreshes the map before each
    /// leg.
    /// </summary>
    private bool m_bWalkFromMiniMap = false;
    public bool mbWalkFromMiniMap { get { return m_bWalkFromMiniMap; } private set { m_bWalkFromMiniMap = value; } }

    /// <summary>
    /// Marks a mini-map walk that DoSearchPath_AfterInterrupt may re-plan; cleared whenever the
    /// walk stops or a new click walk starts.
    /// </summary>
    private bool m_bSearchPath_AfterInterrupt = false;
    public bool mbSearchPath_AfterInterrupt { get { return m_bSearchPath_AfterInterrupt; } private set { m_bSearchPath_AfterInterrupt = value; } }

    private bool m_bShowBlock;

    /// <summary>
    /// Search window for FindPath in block units. x and y hold the lowest column and row, while
    /// width and height hold the highest column and row (inclusive), not sizes.
    /// </summary>
    private Rect FPathFindRc;

    private const int CenterLeft = 0;
    private const int CenterTop = 0;

    private CCameraManager m_CameraManager;

    // 搖桿上次更新時間
    private float JoystickUpdateTime;

    /// <summary>
    /// 地圖可見範圍, 限制地圖重新Load地圖資源圖的次數, 避免相連兩地圖反覆Unload, Load地圖資圖
    /// </summary>
    public static Rect PlayerSeenRect = new Rect(0f, 0f, 0f, 0f);

    /// <summary>
    /// 取得&設定此地圖是否已完成由Server讀入資料
    /// </summary>
    public bool CheckGroundDataLoad
    {
        // AdjCamera returns early until this is true, and LoadSceneGround builds tiles only when
        // it holds.
        get { return (CurrentGround != null && CurrentGround.IsCompleteLoaded); }
    }

    /// <summary>
    /// Whole-map rectangle from (0,0) to the map size; AdjCamera passes it so the camera can be
    /// limited to the map.
    /// </summary>
    private Rect FrcGround = new Rect(0f, 0f, 0f, 0f);
    /// <summary>
    /// Tile counts per axis: width and height divided by 1024, rounded up.
    /// </summary>
    private TPoint FGroundPicNum = TPoint.zero;
    private const int C_MaxGroundPicNum = 10;
    /// <summary>
    /// Fallback map size when no ground is loaded. It gives Ceil(10240/1024) = 10 tiles per side.
    /// </summary>
    private const int C_MaxGroundWH = 10240;

    private int FGroundW
    {
        // With no ground data, both sizes fall back to C_MaxGroundWH instead of zero, so the tile
        // count can never be zero.
        get { return (CurrentGround == null) ? C_MaxGroundWH : CurrentGround.iMapWidth; }
    }

    private int FGroundH
    {
        get { return (CurrentGround == null) ? C_MaxGroundWH : CurrentGround.iMapHeight; }
    }

    /// <summary>
    /// 攝影機管理
    /// </summary>
    public CCameraManager CameraManager
    {
        get
        {
            if (m_CameraManager == null)
            {
                // Looked up lazily on first use and added to the object if absent, so callers get
                // a manager even when the prefab carries none.
                m_CameraManager = base.gameObject.GetComponent<CCameraManager>();

                if (!m_CameraManager)
                {
                    m_CameraManager = base.gameObject.AddComponent<CCameraManager>();
                }
            }

            return m_CameraManager;
        }

        set { m_CameraManager = value; }
    }

    /// <summary>
    /// 目前場景景資料
    /// </summary>
    public COneGroundData CurrentGround
    {
        get { return FCurrGround; }
        private set
        {
            // Assigning a new ground passes the previous one to g_Func.DestroyAndGC. The third
            // argument is true only when clearing to null, so nothing else should keep a reference
            // to a replaced ground.
            if (FCurrGround != null)
            {
                g_Func.DestroyAndGC(FCurrGround, false, (value == null), false);
                FCurrGround = null;
            }

            FCurrGround = value;
        }
    }
    /// <summary>
    /// Highest wave number FindPath expands. The destination is 2 and the last pass labels cells
    /// 41, so the search reaches at most 39 steps from the destination.
    /// </summary>
    private int m_iPathCheckMaxNum = 40;

    /// <summary>
    /// Scratch grid for FindPath, indexed [column, row]. 0 is free and not yet reached, 1 is
    /// blocked, and 2 or more is the distance from the destination plus 2. Only cells inside
    /// FPathFindRc hold values from the current search.
    /// </summary>
    byte[,] FBlockCheckAry = new byte[900, 900];

    /// <summary>
    /// Backing field of CurrentGround; writing it directly skips the destroy step in the setter.
    /// </summary>
    private COneGroundData FCurrGround;

    /// <summary>
    /// 記憶體只建立一個管理, 不做成SIngleton是為了考慮到未來有可能變成每個地圖一個管理會比較有彈性
    /// 目前不用此變數暫存殺光小怪, 因為怕讀取過程有其它人讀取, 故改為直接一次做完
    /// </summary>
    protected CGroundManager MyGroundMgr
    {
        get { return m_cMyGroundMgr; }
        private set { m_cMyGroundMgr = value; }
    }
    /// <summary>
    /// Created by LoadSceneGround only for maze kinds 1 and 2; null on plain maps, so every use
    /// checks it first.
    /// </summary>
    private CGroundManager m_cMyGroundMgr;

    /// <summary>
    /// Parallel lists for scene element animation. Index i in m_uiSprites, m_fGapTimes,
    /// m_fLastTimes, m_bFrames and UISpriteAni2 describes the same element, and AddUISpriteAni2
    /// appends to all of them together.
    /// </summary>
    private List<float> m_fGapTimes = new List<float>();
    private List<float> m_fLastTimes = new List<float>();
    private List<byte> m_bFrames = new List<byte>();
    private List<UISprite> m_uiSprites = new List<UISprite>();

    // 元素圖檔下載中的名稱
    private List<string> strDownloadElmPath = new List<string>();

    // 場景背景音樂名稱
    private string m_strSceneBGMName = string.Empty;

    private uint uiTemp;
    private TPoint tempPoint;

    // 地圖型態
    private E_LandType eLandType;

    /// <summary>
    /// Last ground offset computed by UpdateTransformMapPos. It keeps its value on frames where the
    /// camera is too close to the map edge for a new one.
    /// </summary>
    private float fGround_PosX;
    private float fGround_PosY;

    // 動畫用場景編號
    private ushort uUniqueMovieSceneNum;

    // 場景元素動畫計時
    private float m_fNowTime;
    /// <summary>
    /// Timing state shared between UpdateSpriteAni and CheckChangeFrame, kept in fields so no
    /// locals are made per element each frame.
    /// </summary>
    private float m_fLastTime;
    private float m_fGap;
    private int m_iuiSpriteIdx;
    private int m_iTempIdx;

    /// <summary>
    /// 顯示地圖格
    /// </summary>
    public bool isShowBlock
    {
        get { return m_bShowBlock; }

        set
        {
            m_bShowBlock = value;

            // Turning the overlay on queues a load refresh at the camera position; SetBlock draws
            // the squares on the next Update.
            if (m_bShowBlock)
            {
                RefreshMap(false);
            }
            else
            {
                // 刪除小紅藍格
                Transform parent = m_Block.transform.parent;
                // Child 0 is kept because the block template is taken to be the first child of
                // this parent; every later child is a square cloned by SetBlock.
                int Count = parent.childCount;

                for (int i = Count - 1; i >= 1; i--)
                {
                    g_Func.DestroyAndGC(parent.GetChild(i).gameObject, false, false, false);
                }
            }
        }
    }

    public UIPanel Elementzz
    {
        get
        {
            // Looked up lazily, so it still resolves when Start has not run yet; it stays null if
            // there is no "Element" child.
            if (m_Element == null)
            {
                Transform goTran = this.transform.FindChild("Element");

                if (goTran != null)
                {
                    m_Element = goTran.GetComponent<UIPanel>();
                }
            }

            return m_Element;
        }

        set { m_Element = value; }
    }

    /// <summary>
    /// 是否為系統日立方塊地圖
    /// </summary>
    public bool IsMazeGround
    {
        get { return CurrentGround != null && (CurrentGround.byMazeKind == 1); }
    }

    public GameObject GroundObj
    {
        get
        {
            if (m_GroundObj == null)
            {
                // FindChild returning null makes .gameObject throw, so the prefab must contain a
                // "Ground" child.
                m_GroundObj = this.transform.FindChild("Ground").gameObject;
            }

            return m_GroundObj;
        }
    }
    private GameObject m_GroundObj;

    private void Start()
    {
        // Caches child objects of the prefab. Door kind 1 uses "Door/Sprite" and kind 2 uses
        // "Door/Sprite2", and SetEvent indexes m_DoorPoint by those kinds.
        Transform trn = transform.FindChild("Door/Sprite");

        if (trn != null)
        {
            m_DoorPoint[1] = trn.gameObject.GetComponent<UISprite>();
        }

        trn = transform.FindChild("Door/Sprite2");

        if (trn != null)
        {
            m_DoorPoint[2] = trn.gameObject.GetComponent<UISprite>();
        }

        trn = transform.FindChild("Block/Sprite");

        if (trn != null)
        {
            m_Block = trn.gameObject.GetComponent<UITexture>();
        }

        trn = transform.FindChild("Door/WalkArrow");

        if (trn != null)
        {
            WalkArrow = trn.gameObject.GetComponent<UISpriteAnimation>();
        }

        trn = transform.FindChild("Element");
        // Unlike the lookups above, this one is not null-checked, so a prefab without "Element"
        // throws here.
        m_Element = trn.gameObject.GetComponent<UIPanel>();

        if (m_GroundObj == null)
        {
            m_GroundObj = this.transform.FindChild("Ground").gameObject;
        }
    }

    /// <summary>
    /// Margin in map units added to the view rectangle so tiles and objects just outside the screen
    /// edge are treated as visible.
    /// </summary>
    private float fSpace = 10f;

    /// <summary>
    /// 命名產生多個可共用圖檔的地圖圖檔物件
    /// </summary>
    /// <param name="iRowBlockNum"></param>
    /// <param name="iColumnBlockNum"></param>
    private void CreateGroundPicList(int iRowBlockNum, int iColumnBlockNum)
    {
        // Builds tile clones laid out so that Row steps along +x and Col along -y, 1024 units
        // apart. Both callers pass the width count first. Example: a 3000 by 2100 map gives 3 by 3
        // tiles, an array of 10, and tile Row 2, Col 3 named "0203" at local (1024, -2048).
        int i = 0;
        int iNewNum = 0;
        Transform newTran = null;
        int Count = 0;
        UIEventTrigger trigger;

        if (mFirstGroundPic == null)
        {
            mFirstGroundPic = base.transform.FindChild("Ground/0000").gameObject;
        }

        if (mFirstGroundPic == null)
        {
            return;
        }

        // 避免只有一塊的時候Do出錯
        if (iRowBlockNum <= 0)
        {
            iRowBlockNum = 1;
        }

        if (iColumnBlockNum <= 0)
        {
            iColumnBlockNum = 1;
        }

        // Tile count needed. Slot 0 is extra, so the array must reach Count + 1.
        Count = iRowBlockNum * iColumnBlockNum;

        // Building again after a previous build destroys every clone (slot 0 is never a clone) and
        // starts from an empty array.
        if (FAryGroundPics.Length > 1)
        {
            WL.DebugLog.AddWarningLog("拼接地圖已經建立過");

            for (int i2 = 1; i2 < FAryGroundPics.Length; i2++)
            {
                g_Func.DestroyAndGC(FAryGroundPics[i2].gameObject, false, false, true);
            }

            FAryGroundPics = new UISprite[0];
        }

        if (FAryGroundPics.Length < Count)
        {
            // With an empty array this is Count + 1 slots, leaving slot 0 empty and filling
            // 1..Count in the order of the loops below.
            iNewNum = Count - FAryGroundPics.Length + 1;
            Array.Resize<UISprite>(ref FAryGroundPics, FAryGroundPics.Length + iNewNum);
        }

        for (int Row = 1; Row <= iRowBlockNum; Row++)
        {
            for (int Col = 1; Col <= iColumnBlockNum; Col++)
            {
                i += 1;

                try
                {
                    // 機型低有問題需留意
                    if (FAryGroundPics.Length <= i)
                    {
                        // Only leaves the inner column loop; the outer loop goes on, but i keeps
                        // rising, so each later row hits the same check.
                        break;
                    }

                    if (FAryGroundPics[i] == null)
                    {
                        GameObject oneNewPic = (UnityEngine.Object.Instantiate(mFirstGroundPic)) as GameObject;
                        newTran = oneNewPic.transform;
                        FAryGroundPics[i] = newTran.gameObject.GetComponent<UISprite>();

                        trigger = FAryGroundPics[i].gameObject.AddComponent<UIEventTrigger>();
                        // Handlers are bound by method name, so ClickDo, PressDo and ReleaseDo
                        // must keep these exact names.
                        trigger.onClick.Add(new EventDelegate(this, "ClickDo"));
                        trigger.onPress.Add(new EventDelegate(this, "PressDo"));
                        trigger.onRelease.Add(new EventDelegate(this, "ReleaseDo"));

                        // The name "RRCC" is also the sprite name; UpdateDoRefreshMap and the
                        // movie loaders use it to ask the atlas manager for this tile's image.
                        FAryGroundPics[i].name = string.Format("{0:D2}{1:D2}", Row, Col);
                        FAryGroundPics[i].transform.parent = mFirstGroundPic.transform.parent;
                        FAryGroundPics[i].transform.localPosition = new UnityEngine.Vector3(((Row - 1) * 1024), (0 - ((Col - 1) * 1024)));
                        FAryGroundPics[i].transform.localScale = UnityEngine.Vector3.one;

                        FAryGroundPics[i].spriteName = FAryGroundPics[i].name;
                        if (!IsUniqueMovieMap)
                        {
                            // Normal maps start with tiles hidden; UpdateDoRefreshMap shows the
                            // ones in view. Movie maps leave them active.
                            g_Func.SetGOActive(FAryGroundPics[i], false);
                        }
                    }
                }
                catch (Exception e)
                {
                    WL.DebugLog.AddErrLog(this, e);
                }
            }
        }
    }

    private void OnDestroy()
    {
        try
        {
            // Drops references so destroyed Unity objects and large arrays can be collected even
            // if this component is still referenced somewhere.
            m_FirstGroundPic = null;
            mFirstGroundPic = null;
            m_RoleAction = null;
            m_FollowNpc = null;
            FAryGroundPics = null;
            m_Door = null;
            m_DoorPoint = null;
            SceneLight = null;
            m_Element = null;
            m_Block = null;
            WalkArrow = null;
            SceneLightAnim = null;
            FBlockCheckAry = null;
            FBlockList = null;
            FWalkPathList = null;
            m_CameraManager = null;
            m_strSceneBGMName = null;
            FCurrGround = null;
            m_cMyGroundMgr = null;
            m_GroundObj = null;
            mFDoAfterLoadMapData = null;
            // FCurrGround was cleared just above, so the setter finds no old ground to pass to
            // DestroyAndGC here.
            CurrentGround = null;

            if (strDownloadElmPath != null && strDownloadElmPath.Count > 0)
            {
                // Stops element downloads still listed by AddToCallDownloadNameList, so they do
                // not finish after the map is gone.
                for (int i = 0; i < strDownloadElmPath.Count; i++)
                {
                    WL.CancelDownload(strDownloadElmPath[i]);
                }
                strDownloadElmPath.Clear();
            }

            strDownloadElmPath = null;
        }
        catch (Exception e)
        {
            WL.DebugLog.AddErrLog(this, e);
        }
        // Outside the try block, so the on-screen debug messages are removed even when the cleanup
        // above throws.
        CGame.LeaveScreenPermentMsg(this);
    }

    private void Update()
    {
        // Per-frame order: camera follow, parallax ground, any pending tile refresh, end of light
        // and arrow animations, the movie light check, then element sprite frames.
        AdjCamera();

        // 更新修正地圖
        if (m_RoleAction != null)
        {
            // Only suspended land types move the ground; UpdateTransformMapPos does nothing for
            // other types.
            UpdateTransformMapPos(CameraManager.GoCamera.transform.localPosition);
        }

        // 每個Frame return function 初始化
        UpdateDoRefreshMap();

        // 場地燈光的終止動畫(Open), 時間到(或強制提前)後關掉, 避免多佔用(影響)記憶體
        if (SceneLightAnim != null)
        {
            // The light animation does not loop, so once it stops its object is hidden and not
            // left active.
            if (!SceneLightAnim.isPlaying)
            {
                g_Func.SetGOActive(SceneLightAnim.gameObject, false);
            }
            else if (SceneLight != null && SceneLight.atlas == null)
            {
                // A light sprite with no atlas is destroyed while its animation is still running.
                Destroy(SceneLight.gameObject);
            }
        }

        // 走路箭頭終止
        if ((WalkArrow != null) && (!WalkArrow.isPlaying))
        {
            g_Func.SetGOActive(WalkArrow.gameObject, false);
        }

        // 動畫單一場景時, 是否有燈光刪除檢查
        if ((WL.GameManager.MovieDataMgr.IsMoviePlaying) && (!InMovieChecked))
        {
            // InMovieCheck runs on each movie frame until InMovieChecked is set.
            InMovieCheck();
        }

        UpdateSpriteAni();
    }

    public void ShowModelingEquip()
    {
        // Called through Invoke one second after MainEveScenePrepare. It applies again only the
        // appearance codes (Modeling > 0) of equipment slots 1 to 6.
        ushort equipCode = 0;

        if (WL.InGamePlayer == null)
        {
            return;
        }

        if (m_RoleAction == null)
        {
            return;
        }

        for (int i = 1; i <= 6; i++)
        {
            if (WL.InGamePlayer.Equip[i].Modeling > 0)
            {
                equipCode = WL.InGamePlayer.Equip[i].Modeling;

                m_RoleAction.SetEquip(WL.InGamePlayer.Sex, equipCode);
            }
        }
    }
    
    public void MainEveScenePrepare()
    {
        // Registers this map as the scene's current map; the static block queries read through
        // NowScene.CurrMap, so this must come before any of them.
        NowScene.SetCurrMap(this);

        if (WL.GameManager.PreloadMapHnd)
        {
            WL.GameManager.PreloadMapHnd.OnPlayerChangeGameScene(this);
        }

        Transform transRole = base.transform.FindChild("Role");

        if (transRole == null)
        {
            // Creates the role object from the "Role" resource when the prefab does not already
            // contain one.
            GameObject instRole = WL.InstanceGameObject("Role", base.gameObject);
            transRole = instRole.transform;
        }

        m_RoleAction = transRole.gameObject.GetComponent<CRoleAction>();

        if (m_RoleAction != null)
        {
            // 新增 : 取消氣泡顯示
            m_RoleAction.SetEmotionActive(false);

            if (WL.InGamePlayer != null)
            {
                // Player coordinates count y downward while local y grows upward, hence the
                // negation; DestY 300 becomes local y -300.
                m_RoleAction.transform.localPosition = new UnityEngine.Vector3(((float)WL.InGamePlayer.DestX), ((float)WL.InGamePlayer.DestY * -1));
            }

            if (WL.InGamePlayer != null)
            {
                m_RoleAction.SetSex(WL.InGamePlayer.Sex);
            }

            if (WL.InGamePlayer != null)
            {
                m_RoleAction.SetHair(WL.InGamePlayer.Sex, WL.InGamePlayer.HeadStyle);
            }

            m_RoleAction.ClearEquip();

            if (WL.InGamePlayer != null)
            {
                WL.InGamePlayer.Role = m_RoleAction;

                ushort code = 0;

                // Slots 1 to 6 are applied in order. A slot with an appearance code uses it, and a
                // slot with Modeling 0 uses the item ID.
                for (int i = 1; i <= 6; i++)
                {
                    // 增加造型裝備 Modeling 編碼
                    if (WL.InGamePlayer.Equip[i].Modeling > 0)
                    {
                        code = WL.InGamePlayer.Equip[i].Modeling;
                    }
                    else if (WL.InGamePlayer.Equip[i].Modeling == 0)
                    {
                        code = WL.InGamePlayer.Equip[i].ID;
                    }

                    m_RoleAction.SetEquip(WL.InGamePlayer.Sex, code);
                }

                if (m_RoleAction != null)
                {
                    // The role starts standing in direction 4, with any forced pose cleared.
                    m_RoleAction.Direction = 4;
                    m_RoleAction.NowForcePose = E_Pose.None;
                    m_RoleAction.SetPose(E_Pose.Stand);
                }
            }


            m_RoleAction.SetShadowActive(true);
            // Binds by name: each time the role finishes a leg, WalkFinishDo sends it to the next
            // queued waypoint.
            m_RoleAction.SetOnWalkFinished(this, "WalkFinishDo");

            if (WL.InGamePlayer != null)
            {
                m_RoleAction.SetMaterialChangeColor(WL.InGamePlayer.PlayerPallet);
            }

            // 增加: 將自動跑關資料由此剔除
            if (Flags.AutoPlay.IsWorking)
            {
                Flags.AutoPlay.ModifyCheckFlag(E_AutoFlags.Walk, false);
            }

            // 20120814 增加【跟隨】功能
            if (WL.InGamePlayer != null)
            {
                m_FollowNpc = WL.InGamePlayer.GoFightNpc;
            }

            // A follow NPC with an ID and an item in equipment slot 3 gets that item fitted.
            if (m_FollowNpc != null && m_FollowNpc.ID > 0 && m_FollowNpc.Equips[3].ID > 0)
            {
                m_FollowNpc.FitEquip_FNpc(m_FollowNpc.Equips[3], false);
            }
        }

        if (WL.InGamePlayer != null)
        {
            WL.InGamePlayer.Role.SetRoleName(WL.InGamePlayer.Name, Game.Type.Role.E_HumKind.Player);
        }

        WL.GameManager.FConnect.SedMessage(12, 1, string.Empty);

        // 土灶專屬
        if (WL.InGamePlayer != null)
        {
            // Furniture-system scenes get the "House" object instead of the camp setup.
            if (gGameRuleFunc.IsFurSysSceneNum(WL.InGamePlayer.SceneNum))
            {
                // 土灶場景要設定不同的場景物件
                WL.InstanceGameObject("House", WL.GameRootObj);
            }
            else
            {
                // 修改增加總管理器AddAllCamp
                WL.GameManager.CampManager.AddAllCamp();
            }
        }

        // The appearance pass is repeated one second later through ShowModelingEquip, called by
        // name.
        base.Invoke("ShowModelingEquip", 1f);
    }

    public void AdjCamera(bool bForce = false)
    {
        // Does nothing until ground data is loaded and the role exists, so early calls from
        // OnEnable are harmless.
        if (!CheckGroundDataLoad || !m_RoleAction)
        {
            return;
        }

        CameraManager.AdjCamera(m_RoleAction.transform, FrcGround, bForce);
    }

    // function GetBlock
    public static E_Block GetBlock(int iBlockX, int iBlockY)
    {
        // Static query on the current scene map, not on this instance. Block coordinates are
        // 1-based and valid from 1 to 900 per axis. Anything outside that range, a missing map or
        // ground, or a zero cell returns E_Block.None. Other cell values are cast straight to
        // E_Block.
        try
        {
            E_Block enRet = E_Block.None;

            if ((NowScene.CurrMap == null) || (NowScene.CurrMap.CurrentGround == null))
            {
                return enRet;
            }

            if (iBlockX < 1 || iBlockY < 1)
            {
                return enRet;
            }

            if (iBlockX > 900)
            {
                return enRet;
            }

            if (iBlockY > 900)
            {
                return enRet;
            }

            if ((NowScene.CurrMap.CurrentGround.arybyTempBlock != null) && (NowScene.CurrMap.CurrentGround.arybyTempBlock[iBlockX, iBlockY] > 0))
            {
                enRet = (E_Block)NowScene.CurrMap.CurrentGround.arybyTempBlock[iBlockX, iBlockY];
            }

            return enRet;
        }
        catch (Exception e)
        {
            // An index beyond the ground's real block array lands here and also returns
            // E_Block.None.
            WL.DebugLog.AddErrLog("CMap.GetBlock Error: " + e.Message + ", TRACE: " + e.StackTrace);
            return E_Block.None;
        }
    }

    public static E_Block GetMapBlock(int PostionX, int PostionY)
    {
        // Y is made positive first, so local y -300 and map y 300 read the same row.
        if (PostionY < 0)
        {
            PostionY = -PostionY;
        }

        UnityEngine.Vector3 vBlockDest = gGameRuleFunc.MapToBlockPos(PostionX, PostionY);
        return GetBlock((int)vBlockDest.x, (int)vBlockDest.y);
    }

    public static bool CheckBlocked(float fBlockX, float fBlockY, E_TrafficWay eTrafWay)
    {
        // Block coordinates out of range count as blocked here, while GetBlock reports None for
        // them.
        if (fBlockX <= 0 || fBlockY <= 0)
        {
            return true;
        }

        if (fBlockX > 900)
        {
            return true;
        }

        if (fBlockY > 900)
        {
            return true;
        }

        // Reads NowScene.CurrMap without a null check, so a current map must be registered before
        // calling.
        if (NowScene.CurrMap.CurrentGround == null)
        {
            return true;
        }

        // Convert.ToInt32 rounds to the nearest integer with ties to even: 3.5 becomes 4, 2.5
        // becomes 2, 3.2 becomes 3. It does not truncate like an (int) cast.
        int ixBlock = Convert.ToInt32(fBlockX);
        int iyBlock = Convert.ToInt32(fBlockY);

        E_Block enBlock = (E_Block)NowScene.CurrMap.CurrentGround.arybyTempBlock[ixBlock, iyBlock];
        return (!gGameRuleFunc.CheckBlockPass(eTrafWay, enBlock));
    }

    public static bool CheckMapBlocked(float fMapX, float fMapY)
    {
        return CheckMapBlocked(fMapX, fMapY, E_TrafficWay.Land);
    }

    private static bool CheckMapBlocked(float fMapX, float fMapY, E_TrafficWay eTrafWay)
    {
        // Any exception, such as a missing ground, is reported as blocked so callers never walk
        // onto unknown ground.
        try
        {
            if (fMapY < 0)
            {
                fMapY = -fMapY;
            }

            E_Block enBlock = GetMapBlock(Convert.ToInt32(fMapX), Convert.ToInt32(fMapY));

            return !gGameRuleFunc.CheckBlockPass(eTrafWay, enBlock);
        }
        catch (Exception e)
        {
            WL.DebugLog.AddErrLog("CMap.CheckMapBlocked ERR" + e.Message + ", Trace: " + e.StackTrace);
            return true;
        }
    }

    public bool CheckLinePtsNoBlock(UnityEngine.Vector3 vMapSrc, UnityEngine.Vector3 vMapDest, out UnityEngine.Vector3 v3lastNoBlock)
    {
        return CheckLinePtsNoBlock(vMapSrc, vMapDest, E_TrafficWay.Land, out v3lastNoBlock);
    }

    private bool CheckLinePtsNoBlock(UnityEngine.Vector3 vMapSrc, UnityEngine.Vector3 vMapDest, E_TrafficWay eTrafWay)
    {
        UnityEngine.Vector3 vLastNoBlock = vMapSrc;
        return CheckLinePtsNoBlock(vMapSrc, vMapDest, eTrafWay, out vLastNoBlock);
    }

    /// <summary>
    /// 沿線段每半格 (10 地圖單位) 檢查阻擋. 無阻擋傳回 true, v3lastNoBlock 為終點;
    /// 有阻擋傳回 false, v3lastNoBlock 為阻擋前最後一個可走的點.
    /// </summary>
    private bool CheckLinePtsNoBlock(UnityEngine.Vector3 vMapSrc, UnityEngine.Vector3 vMapDest, E_TrafficWay eTrafWay, out UnityEngine.Vector3 v3lastNoBlock)
    {
        // Example: source (0,0) and destination (25,0) are 25 apart, giving Ceil(2.5) = 3 samples
        // at x 8.3, 16.7 and 25. The source itself is never checked, and equal points give 0
        // samples and return true.
        v3lastNoBlock = vMapSrc;
        int iSteps = Mathf.CeilToInt(UnityEngine.Vector3.Distance(vMapSrc, vMapDest) / 10f);
        for (int i = 1; i <= iSteps; i++)
        {
            UnityEngine.Vector3 vPt = UnityEngine.Vector3.Lerp(vMapSrc, vMapDest, (float)i / iSteps);
            if (CheckMapBlocked(vPt.x, vPt.y, eTrafWay))
            {
                return false;
            }
            v3lastNoBlock = vPt;
        }
        v3lastNoBlock = vMapDest;
        return true;
    }

    // 尋路
    public List<UnityEngine.Vector3> FindPath(UnityEngine.Vector3 vStartPos, UnityEngine.Vector3 vEndPos)
    {
        // Land is the traffic way used for public calls; the private overloads accept any way.
        return FindPath(vStartPos, vEndPos, E_TrafficWay.Land);
    }

    private List<UnityEngine.Vector3> FindPath(UnityEngine.Vector3 vStartPos, UnityEngine.Vector3 vEndPos, E_TrafficWay eTrafWay)
    {
        // Wave-fill search. The grid inside a window around the start is marked free or blocked.
        // Waves spread from the destination, labelling each free cell with its step count plus 2.
        // SetPath then walks downhill from the start. All state lives in fields, so one search
        // runs at a time and SetPath must follow the fill.
        List<UnityEngine.Vector3> vRetList = new List<UnityEngine.Vector3>();

        UnityEngine.Vector3 vBlockSrc = gGameRuleFunc.MapToBlockPos(vStartPos.x, vStartPos.y);
        UnityEngine.Vector3 vBlockDest = gGameRuleFunc.MapToBlockPos(vEndPos.x, vEndPos.y);

        UnityEngine.Vector3 vFindRange = new UnityEngine.Vector3(20f, 20f);

        // Window of 20 blocks around the start, clamped to 1 and the ground's block array size. x
        // and y are the lowest indices, width and height the highest.
        FPathFindRc = new Rect(
            vBlockSrc.x - vFindRange.x > 0 ? vBlockSrc.x - vFindRange.x : 1,
            vBlockSrc.y - vFindRange.y > 0 ? vBlockSrc.y - vFindRange.y : 1,
            vBlockSrc.x + vFindRange.x < CurrentGround.uBlockArrayWidth ? vBlockSrc.x + vFindRange.x : CurrentGround.uBlockArrayWidth,
            vBlockSrc.y + vFindRange.y < CurrentGround.uBlockArrayHeight ? vBlockSrc.y + vFindRange.y : CurrentGround.uBlockArrayHeight);

        float lX = vFindRange.x - vBlockSrc.x;
        float lY = vFindRange.y - vBlockSrc.y;

        // Near the low edge, the shortfall is added to the high side. Example: start column 5
        // gives 5 - 20 < 1, so the lowest is 1; the highest is 25 plus (20 - 5) = 40.
        FPathFindRc.width += lX > 0 ? lX : 0;
        FPathFindRc.height += lY > 0 ? lY : 0;

        for (int i = (int)FPathFindRc.x; i <= (int)FPathFindRc.width; i++)
        {
            for (int j = (int)FPathFindRc.y; j <= (int)FPathFindRc.height; j++)
            {
                // The start cell is forced free, so a role standing on a blocked cell can still be
                // reached by the wave.
                if ((i == (int)vBlockSrc.x && j == (int)vBlockSrc.y))
                {
                    FBlockCheckAry[i, j] = 0;
                    continue;
                }

                FBlockCheckAry[i, j] = (CheckBlocked(i, j, eTrafWay) == true) ? (byte)1 : (byte)0;
            }
        }

        byte iBlockNum = 2;
        FBlockList.Clear();
        // The destination is labelled 2 only when it is free. A blocked destination keeps 1 but
        // still seeds its neighbours below, so the traced path ends beside it.
        if (vBlockDest.x > 0 && vBlockDest.y > 0 && FBlockCheckAry[(int)vBlockDest.x, (int)vBlockDest.y] == 0) FBlockCheckAry[(int)vBlockDest.x, (int)vBlockDest.y] = iBlockNum;
        SetPathBlockNum(vBlockDest, iBlockNum);

        // Each pass moves the last wave into vRetList, raises the label and expands every cell of
        // that wave. vRetList is only scratch here and is emptied each pass.
        while (iBlockNum < m_iPathCheckMaxNum)
        {
            for (int i = 0; i < FBlockList.Count; i++)
            {
                vRetList.Add(FBlockList[i]);
            }

            FBlockList.Clear();
            iBlockNum += 1;

            for (int i = 0; i < vRetList.Count; i++)
            {
                SetPathBlockNum(vRetList[i], iBlockNum);
            }

            vRetList.Clear();
        }

        // A start left at 0 or 1 was not reached within the window and 39 steps; SetPath then
        // returns an empty list.
        return SetPath(vBlockSrc);
    }

    /// <summary>
    /// Labels each free, unvisited 4-neighbour of vBlock inside the search window with iNum + 1 and
    /// queues it for the next wave. Only cells still 0 are changed, so every cell keeps the shortest
    /// distance it first received; cells outside the window hold nothing of this search.
    /// </summary>
    private void SetPathBlockNum(UnityEngine.Vector3 vBlock, byte iNum)
    {
        // With the wave limit of 40, iNum + 1 always fits in a byte.
        if (iNum > m_iPathCheckMaxNum)
        {
            return;
        }

        // A block outside the search window (a destination beyond it) seeds nothing.
        if (vBlock.x < FPathFindRc.x || vBlock.y < FPathFindRc.y || vBlock.x > FPathFindRc.width || vBlock.y > FPathFindRc.height)
        {
            return;
        }

        // 右
        if ((vBlock.x + 1 <= CurrentGround.uBlockArrayWidth) && (vBlock.x + 1 <= FPathFindRc.width) && (FBlockCheckAry[(int)vBlock.x + 1, (int)vBlock.y] == 0))
        {
            FBlockCheckAry[(int)vBlock.x + 1, (int)vBlock.y] = (byte)(iNum + 1);
            FBlockList.Add(new UnityEngine.Vector3(((int)vBlock.x + 1), (int)vBlock.y));
        }

        // 左
        if ((vBlock.x - 1 >= FPathFindRc.x) && (FBlockCheckAry[(int)vBlock.x - 1, (int)vBlock.y] == 0))
        {
            FBlockCheckAry[(int)vBlock.x - 1, (int)vBlock.y] = (byte)(iNum + 1);
            FBlockList.Add(new UnityEngine.Vector3(((int)vBlock.x - 1), (int)vBlock.y));
        }

        // 下
        if ((vBlock.y + 1 <= CurrentGround.uBlockArrayHeight) && (vBlock.y + 1 <= FPathFindRc.height) && (FBlockCheckAry[(int)vBlock.x, (int)vBlock.y + 1] == 0))
        {
            FBlockCheckAry[(int)vBlock.x, (int)vBlock.y + 1] = (byte)(iNum + 1);
            FBlockList.Add(new UnityEngine.Vector3((int)vBlock.x, ((int)vBlock.y + 1)));
        }

        // 上
        if ((vBlock.y - 1 >= FPathFindRc.y) && (FBlockCheckAry[(int)vBlock.x, (int)vBlock.y - 1] == 0))
        {
            FBlockCheckAry[(int)vBlock.x, (int)vBlock.y - 1] = (byte)(iNum + 1);
            FBlockList.Add(new UnityEngine.Vector3((int)vBlock.x, ((int)vBlock.y - 1)));
        }
    }

    /// <summary>
    /// Follows decreasing wave numbers inside the search window from the start block to the
    /// destination (value 2). Each step, a point is dropped when it lies on a straight run with the
    /// two before it.
    /// </summary>
    private List<UnityEngine.Vector3> SetPath(UnityEngine.Vector3 vBlock)
    {
        // The start cell is not added, so the result begins with the first step away from it.
        List<UnityEngine.Vector3> vRetList = new List<UnityEngine.Vector3>();

        if (vBlock.x < 0 || vBlock.y < 0)
        {
            return vRetList;
        }

        // The start's label is its distance to the destination plus 2. Each accepted move lowers
        // it by one until the destination (2) is reached.
        byte iGetNum = FBlockCheckAry[(int)vBlock.x, (int)vBlock.y];
        byte loopCnt = 0;

        // Neighbours are tried in the order right, left, down, up, so equal-length routes are
        // chosen by that order.
        while (iGetNum > 2)
        {
            loopCnt++;

            // 右
            if ((vBlock.x + 1 <= CurrentGround.uBlockArrayWidth) && (vBlock.x + 1 <= FPathFindRc.width) && (FBlockCheckAry[(int)vBlock.x + 1, (int)vBlock.y] == iGetNum - 1))
            {
                vBlock = new UnityEngine.Vector3((int)vBlock.x + 1, (int)vBlock.y);
                vRetList.Add(vBlock);
                if (vRetList.Count > 2)
                {
                    // Example: the list (6,5),(7,5) plus (8,5) has the same y two back, so (7,5)
                    // is dropped. A straight run keeps only its first and latest point.
                    if (vRetList[vRetList.Count - 3].y == (int)vBlock.y)
                    {
                        vRetList.Remove(vRetList[vRetList.Count - 2]);
                    }
                }
                iGetNum--;
            }
            // 左
            else if ((vBlock.x - 1 >= FPathFindRc.x) && (FBlockCheckAry[(int)vBlock.x - 1, (int)vBlock.y] == iGetNum - 1))
            {
                vBlock = new UnityEngine.Vector3((int)vBlock.x - 1, (int)vBlock.y);
                vRetList.Add(vBlock);
                if (vRetList.Count > 2)
                {
                    if (vRetList[vRetList.Count - 3].y == (int)vBlock.y)
                    {
                        vRetList.Remove(vRetList[vRetList.Count - 2]);
                    }
                }
                iGetNum--;
            }
            // 下
            else if ((vBlock.y + 1 <= CurrentGround.uBlockArrayHeight) && (vBlock.y + 1 <= FPathFindRc.height) && (FBlockCheckAry[(int)vBlock.x, (int)vBlock.y + 1] == iGetNum - 1))
            {
                vBlock = new UnityEngine.Vector3((int)vBlock.x, (int)vBlock.y + 1);
                vRetList.Add(vBlock);
                if (vRetList.Count > 2)
                {
                    if (vRetList[vRetList.Count - 3].x == (int)vBlock.x)
                    {
                        vRetList.Remove(vRetList[vRetList.Count - 2]);
                    }
                }
                iGetNum--;
            }
            // 上
            else if ((vBlock.y - 1 >= FPathFindRc.y) && (FBlockCheckAry[(int)vBlock.x, (int)vBlock.y - 1] == iGetNum - 1))
            {
                vBlock = new UnityEngine.Vector3((int)vBlock.x, (int)vBlock.y - 1);
                vRetList.Add(vBlock);
                if (vRetList.Count > 2)
                {
                    if (vRetList[vRetList.Count - 3].x == (int)vBlock.x)
                    {
                        vRetList.Remove(vRetList[vRetList.Count - 2]);
                    }
                }
                iGetNum--;
            }
            // 前一步次數到了
            else if (loopCnt > 50)
            {
                break;
            }
        }

        // For exactly three points, the foot of the perpendicular from the middle point onto the
        // line from first to last is found. If that cell is not blocked, the corner is cut.
        // Example: (3,2),(3,4),(6,5) gives slope 1 and foot (4,3); if (4,3) is not 1, (3,4) is
        // removed.
        if (vRetList.Count == 3)
        {
            double checkdoubleMove;
            float cdmTop;
            float cdmBot;

            cdmTop = (vRetList[vRetList.Count - 1].y - vRetList[0].y);
            cdmBot = (vRetList[vRetList.Count - 1].x - vRetList[0].x);
            UnityEngine.Vector3 DP = new UnityEngine.Vector3();

            checkdoubleMove = cdmTop / cdmBot;
            DP.x = (float)((checkdoubleMove * vRetList[0].x + vRetList[1].x / checkdoubleMove + vRetList[1].y - vRetList[0].y) / (1 / checkdoubleMove + checkdoubleMove));
            DP.y = (float)((-1) / checkdoubleMove * (DP.x - vRetList[1].x) + vRetList[1].y);

            if (FBlockCheckAry[(int)DP.x, (int)DP.y] != 1)
            {
                vRetList.Remove(vRetList[1]);
            }
        }

        // Unless turned off globally, straight lines that skip intermediate points are tried next.
        if (!WL.IsNoShrinkPath)
        {
            DoShrinkSameLinePts(vRetList);
        }

        return vRetList;
    }

    private void DoShrinkSameLinePts(List<UnityEngine.Vector3> vList)
    {
        // Greedy line-of-sight. From an anchor point, the farthest later point reachable by a
        // clear straight line (sampled every 10 units) is found, and every point between them is
        // removed. The kept point becomes the next anchor. Lists of three or fewer points are left
        // as they are.
        int iMaxNum = vList.Count;

        // 不足3點無法縮減
        if (iMaxNum <= 3)
        {
            return;
        }

        // 使用行人 traff way
        E_TrafficWay eUseTrafWay = CTrafficManage.MainPPLTraffWay;

        List<UnityEngine.Vector3> vMapList = new List<UnityEngine.Vector3>();
        int iOriListCount = vList.Count;
        int iloop = 0;
        UnityEngine.Vector3 vDest;
        UnityEngine.Vector3 vFrom;
        UnityEngine.Vector3 vLast;
        int iShrinkedIdx = 0;
        int iForIdxOld = 0;

        // Bounded by the original count, since each pass either removes points or moves the anchor
        // forward.
        while (++iloop <= iOriListCount)
        {
            iMaxNum = vList.Count;

            vMapList.Clear();

            // 前一點不可超過最大長度
            if (iForIdxOld > iMaxNum)
            {
                break;
            }

            // 計算該行列內各點座標
            for (int i = 0; i < iMaxNum; i++)
            {
                // Converted again every pass because removals shift the indices.
                vMapList.Add(gGameRuleFunc.BlockToMapPos(vList[i].x, vList[i].y, true));
            }

            vFrom = vMapList[iForIdxOld];
            iShrinkedIdx = iForIdxOld;
            vLast = vList[iForIdxOld];

            // Scans from the last point back toward the anchor, so the first clear line found is
            // the longest one.
            for (int iForIdx = iMaxNum - 1; iForIdx > iForIdxOld; iForIdx--)
            {
                vDest = vMapList[iForIdx];

                // 點與點連線是否有阻擋
                if (CheckLinePtsNoBlock(vFrom, vDest, eUseTrafWay) == false)
                {
                    continue;
                }

                iShrinkedIdx = iForIdx;
                vLast = vList[iForIdx];
                break;
            }


            // 不需Shrink連線, 結束
            if (!((iShrinkedIdx > iForIdxOld) && (iShrinkedIdx > 0)))
            {
                // Stops when not even the point right after the anchor has a clear line.
                break;
            }

            // Example: six points, anchor 0, point 4 visible. Points 3, 2 and 1 are removed,
            // leaving p0, p4, p5, and the next anchor is index 1.
            for (int iShrinkRemove = iShrinkedIdx - 1; iShrinkRemove > iForIdxOld; iShrinkRemove--)
            {
                vList.RemoveAt(iShrinkRemove);
            }

            iForIdxOld = vList.IndexOf(vLast);
        }
    }

    private void DebugLogMsgOnScreen(int iIndex, string strMsg)
    {
        // On-screen path messages appear only when the developer flag is on and the block overlay
        // is shown.
        if (!WL.IsDeveShowPathFind)
        {
            return;
        }

        if (!isShowBlock)
        {
            return;
        }

        CGame.SetScreenPermentMsg(this, iIndex, strMsg);
    }

    /// <summary>
    /// Bound by name as the tile click handler; movement is handled on press instead.
    /// </summary>
    private void ClickDo()
    {
    }

    private void ReleaseDo()
    {
        // Cancels the delayed hold that PressDo scheduled. A release before 0.33 s never shows the
        // joystick.
        CancelInvoke("doJoystickHolding");
        if (Joystick.Instance.IsHolding)
        {
            Joystick.Instance.transform.position = UICamera.lastEventPosition;
            Joystick.Instance.IsHolding = false;
        }
    }

    private void PressDo(bool bHideArrowLight = false)
    {
        // Tile press handler, also called by the joystick with bHideArrowLight true. Each early
        // return below leaves the role where it is. Only after every check passes are panels
        // closed, a hold scheduled and the walk started.
        Cplayer Player = WL.InGamePlayer;

        if (WL.InGamePlayer.bIsBridal)
        {// 婚禮中
            return;
        }

        // 攤販無法移動
        if (Player != null)
        {
            if (Player.isVender || Player.isStallPet || Player.isStallUtensil)
            {
                UIHandle.AC_shortMsgForm.showMsg("摆摊中不可以移动", 2f);
                return;
            }
        }
        
        // 是否有引導中, 要停止
        if ((bool)WL.GameManager && (bool)WL.GameManager.MissionGuide)
        {
            WL.GameManager.MissionGuide.DoStopGuide(true);
        }

        // 包含WarEx走路不次經此
        // 8/4 土灶走路
        if ((WL.InGamePlayer != null) && gGameRuleFunc.IsFurSysSceneNum(WL.InGamePlayer.SceneNum))
        {
            // Furniture-system scenes use their own walk rules and never reach the door and path
            // code below.
            InHousePressOutSideDo();
            return;
        }

        if ((WL.GameManager != null) && (WL.GameManager.EventManage != null))
        {
            // 正在Do門接觸事件要讓事件Do完
            if (WL.GameManager.EventManage.C_MeetedDoor == true)
            {
                return;
            }

            if (WL.GameManager.EventManage.DoingEvent == true)
            {
                // While an event is running, a press advances it instead of moving the role.
                WL.GameManager.EventManage.RunEvent();
                return;
            }

            if (WL.GameManager.EventManage.C_Interacting)
            {
                return;
            }
        }

        // 正在戰鬥不能移動
        if (WL.IsFighting == true)
        {
            return;
        }

        // 自動跑關走路中不能移動
        if (Flags.AutoPlay.IsWorking && Flags.AutoPlay.IsAutoWalk)
        {
            return;
        }

        // 自動任務時不能按
        if (WL.InGamePlayer) 
        {
            if (WL.InGamePlayer.TeamStatus == Game.Type.Role.E_TeamStatus.Member)
            {
                return;
            }

            // 護送物內容正使用中不能移動
            if (!WL.InGamePlayer.UseTraOrg && WL.InGamePlayer.byTraOrgIdx != 0)
            {
                return;
            }
        }

        // 取消選擇
        if (WL.GameManager.JoinFightMnager != null)
        {
            WL.GameManager.JoinFightMnager.CancelSelect();
        }

        // 點下時, 關玩家的屬性視窗
        if (UIHandle.UI_ClickPlayerForm != null)
        {
            UIHandle.UI_ClickPlayerForm.Disappear();
        }

        // 植樹時再按下一核取消
        if (UIHandle.UI_HotKeyForm != null)
        {
            UIHandle.UI_HotKeyForm.ReturnHotState(true);
        }

        // 交通工具關閉
        if (UIHandle.UI_TransportationForm != null)
        {
            UIHandle.UI_TransportationForm.Disappear();
        }

        if (WL.InGamePlayer != null)
        {
            // If the finger is still down after 0.33 s, doJoystickHolding shows the joystick at
            // the press point.
            Invoke("doJoystickHolding", 0.33f);
        }
        else
        {
            return;
        }

        // 非單點位置 hide arrow
        if (!bHideArrowLight)
        {
            ShowWalkArrowLight(UICamera.lastWorldPosition);
        }

        // InverseTransformVector applies only the map's rotation and scale, not its position, so
        // the world point is converted into map units without subtracting the map's offset.
        UnityEngine.Vector3 vMapDest = transform.InverseTransformVector(UICamera.lastWorldPosition);
        
        // 教學時會判斷是否點中門
        if (!WL.GameManager.EventManage.ClickDoor(vMapDest))
        {
            // 尋路設定路徑 then  走路
            FindPathAndWalk(vMapDest);
        }
    }

    // 土灶 玩家走路
    private void InHousePressOutSideDo()
    {
        // House walk. It checks stalls and loading, may ask before interrupting crafting, snaps
        // the destination to a usable grid spot, walks, then ends bathing or sitting.
        bool isStopSitBath = true;
        
        if (!WL.GameManager.HouseManager)
        {
            return;
        }
        
        Cplayer Player = WL.InGamePlayer;
        
        if (!Player)
        {
            return;
        }

        if (Player.isVender || Player.isStallPet || Player.isStallUtensil)
        {
            UIHandle.AC_shortMsgForm.showMsg("摆摊中不可以移动", 2f);
            return;
        }
        
        // 換場讀取畫面顯示中不能移動
        if (WL.GameManager.NowLoadingPicMgr.IsShowing)
        {
            return;
        }

        // 8/4
        if (gGameRuleFunc.IsFurSysSceneNum(WL.InGamePlayer.SceneNum))
        {            
            // 暫停製作詢問
            if (CUtensilManage.Instance.isOwner() && WL.InGamePlayer != null && WL.InGamePlayer.MarkHuman == 0 && (CUtensilManage.Instance.FindMaker(0) != 0) && (CUtensilManage.Instance.MsgStep == 0))
            {
                // 確定移動
                Action doOk = () => {
                    CUtensilManage.Instance.DoPauseMaking();
                };

                // 取消移動
                Action doNo = Game.Utility.g_Func.DoNothing();

                // 中斷製作
                Action doAbort = () => {
                    CUtensilManage.Instance.DoAbortMaking();
                };

                UIHandle.AC_shortMsgForm.showMsg(doOk, doNo, doAbort, "移动会暂停制作, 确定吗? ", true);
                UIHandle.AC_shortMsgForm.setBtnPic(null, CHouseForm.Instance.strBtnOk, CHouseForm.Instance.strBtnCancel, CHouseForm.Instance.strBtnAbort);
                return;
            }

            // 確定移動才要停止泡澡坐下
            if (WL.InGamePlayer.isBathFuridx != 0)
            {
                // While bathing or sitting, the block check is relaxed so FindPathAndWalk can fall
                // back to a straight two-point path out of the furniture.
                isStopSitBath = false;
            }

            if (WL.InGamePlayer.SitHomeIdx != 0)
            {
                isStopSitBath = false;
            }
        }

        // 取得走路位置
        UnityEngine.Vector3 MapDest = transform.InverseTransformVector(UICamera.lastWorldPosition);
        // The house manager may move the clicked spot to a nearby usable grid position.
        MapDest = WL.GameManager.HouseManager.GetDestFarAvailableGridPos(Player.LocalPos, MapDest);

        // 畫箭頭時判斷有無到原位..
        if (Player.LocalPos.x != MapDest.x || Player.LocalPos.y != MapDest.y)
        {            
            // Bath and seat are left only when a walk actually started.
            if (FindPathAndWalk(MapDest, isStopSitBath))
            {
                if (gGameRuleFunc.IsFurSysSceneNum(WL.InGamePlayer.SceneNum))
                {
                    if (WL.InGamePlayer.isBathFuridx != 0	&& WL.InGamePlayer.isDoBathinHome)
                    {
                        WL.InGamePlayer.UnDoBathInHome(CUtensilManage.Instance.FurnitureAry[WL.InGamePlayer.isBathFuridx].ID, WL.InGamePlayer.isBathFuridx);
                    }

                    if (WL.InGamePlayer.SitHomeIdx != 0)
                    {
                        WL.InGamePlayer.UnsitInHome(WL.InGamePlayer.SitHomeIdx);
                    }
                }
            }
        }

        // 計算最後位置，走路箭頭
        ShowWalkArrowLight(UICamera.lastWorldPosition);
    }


    // 8/4 土灶走路
    private void InHousePressDo(bool bHideArrowLight = false)
    {
        // House press variant that also closes the piano panel when leaving a seat. It follows the
        // same order of checks as InHousePressOutSideDo but does not snap the destination.
        bool isStopSitBath = true;

        if ((WL.GameManager != null) && (WL.GameManager.EventManage != null))
        {
            // 正在Do門接觸事件要讓事件Do完
            if (WL.GameManager.EventManage.C_MeetedDoor == true)
            {
                return;
            }

            if (WL.GameManager.EventManage.DoingEvent == true)
            {
                WL.GameManager.EventManage.RunEvent();
                return;
            }

            if (WL.GameManager.EventManage.C_Interacting)
            {
                return;
            }
        }

        if (WL.InGamePlayer == null)
        {
            return;
        }

        // 攤販無法移動
        if (WL.InGamePlayer.isVender || WL.InGamePlayer.isStallPet || WL.InGamePlayer.isStallUtensil)
        {
            UIHandle.AC_shortMsgForm.showMsg("摆摊中不可以移动", 2f);
            return;
        }

        if (gGameRuleFunc.IsFurSysSceneNum(WL.InGamePlayer.SceneNum))
        {
            // 暫停製作詢問
            if (CUtensilManage.Instance.isOwner() && WL.InGamePlayer != null && WL.InGamePlayer.MarkHuman == 0 && (CUtensilManage.Instance.FindMaker(0) != 0) && (CUtensilManage.Instance.MsgStep == 0))
            {
                // 確定移動
                Action doOk = () =>
                {
                    CUtensilManage.Instance.DoPauseMaking();
                };

                // 取消移動
                Action doNo = Game.Utility.g_Func.DoNothing();

                // 中斷製作
                Action doAbort = () =>
                {
                    CUtensilManage.Instance.DoAbortMaking();
                };

                UIHandle.AC_shortMsgForm.showMsg(doOk, doNo, doAbort, "移动会暂停制作, 确定吗? ", true);
                UIHandle.AC_shortMsgForm.setBtnPic(null, CHouseForm.Instance.strBtnOk, CHouseForm.Instance.strBtnCancel, CHouseForm.Instance.strBtnAbort);
                return;
            }

            // 確定移動才要停止泡澡坐下
            if (WL.InGamePlayer.isBathFuridx != 0)
            {
                isStopSitBath = false;
            }

            if (WL.InGamePlayer.SitHomeIdx != 0)
            {
                isStopSitBath = false;
            }
        }

        // 畫箭頭
        if (!bHideArrowLight)
        {
            ShowWalkArrowLight(UICamera.lastWorldPosition);
        }

        UnityEngine.Vector3 MouseClick = base.transform.InverseTransformVector(UICamera.lastWorldPosition);

        if (FindPathAndWalk(MouseClick, isStopSitBath))
        {
            if (gGameRuleFunc.IsFurSysSceneNum(WL.InGamePlayer.SceneNum))
            {
                if (WL.InGamePlayer.isBathFuridx != 0 && WL.InGamePlayer.isDoBathinHome)
                {
                    WL.InGamePlayer.UnDoBathInHome(CUtensilManage.Instance.FurnitureAry[WL.InGamePlayer.isBathFuridx].ID, WL.InGamePlayer.isBathFuridx);
                }

                if (WL.InGamePlayer.SitHomeIdx != 0)
                {
                    WL.InGamePlayer.UnsitInHome(WL.InGamePlayer.SitHomeIdx);

                    if (WL.InGamePlayer.UsedPiano)
                    {
                        WL.InGamePlayer.UsedPiano = false;
                        UIHandle.UI_PianoForm.Disappear();
                    }
                }
            }
        }
    }

    public bool FindPathAndWalk(UnityEngine.Vector3 newPos, bool bCheckBlock = true)
    {
        // Returns true only when WalkTo was issued. Every refusal returns false with the role
        // unmoved.
        bool bRetFind = false;

        if ((WL.GameManager != null) && (WL.GameManager.PillarManage != null) && (WL.GameManager.PillarManage.mEWorkMode != E_PillarWorkMode.E_PillarWorkMode_None))
        {
            return bRetFind;
        }

        if (m_RoleAction == null)
        {
            return bRetFind;
        }

        // 隊員不允許移動
        if (WL.InGamePlayer.TeamStatus == Game.Type.Role.E_TeamStatus.Member)
        {
            return bRetFind;
        }

        // 護送物內容正使用中不能移動
        if (!WL.InGamePlayer.UseTraOrg && WL.InGamePlayer.byTraOrgIdx != 0)
        {
            return bRetFind;
        }

        // 攤販無法移動
        if (WL.InGamePlayer.isVender || WL.InGamePlayer.isStallPet || WL.InGamePlayer.isStallUtensil)
        {
            UIHandle.AC_shortMsgForm.showMsg("摆摊中不可以移动", 2f);
            return bRetFind;
        }

        if (WL.InGamePlayer.bIsBridal)
        {// 婚禮中
            return bRetFind;
        }

        E_TrafficWay eTrafWay = CTrafficManage.MainPPLTraffWay;

        // A new click walk drops any queued path and cancels a mini-map walk and its re-planning.
        FWalkPathList.Clear();
        mbWalkFromMiniMap = false;
        mbSearchPath_AfterInterrupt = false;

        // 取得目前位置
        UnityEngine.Vector3 v3Pos = m_RoleAction.transform.localPosition;
        UnityEngine.Vector3 v3PosOld = v3Pos;

        // 漁夫爪 角色移動
        Cplayer csPlayer = WL.InGamePlayer;

        // 如果掛在樹上先下來
        if ((csPlayer != null) && (WL.GameManager.HangingNetManager != null) && csPlayer.mbUseHangingNet)
        {
            // Leaving the hanging net makes the role stand, sends the pose and asks for the
            // release.
            m_RoleAction.NowForcePose = E_Pose.None;
            m_RoleAction.SetPose(E_Pose.Stand);
            csPlayer.C_GSSendChangePose(CBaseRoleAction.GetRj(E_Pose.Stand, csPlayer.Role.Direction));

            // 掛在樹上要求魚離開時送出
            WL.GameManager.HangingNetManager.C_GSSendReleaseHangingNet();
        }

        // 8/20 角色釣魚拿起時點擊的動作
        if ((csPlayer != null) && csPlayer.isDoFishing)
        {
            csPlayer.UnDoFishing();
        }

        // 馬上要取消姻緣燈--No, 需C_SendOnWalkWall才Do
        if ((csPlayer != null) && csPlayer.DoLoveBath)
        {
            csPlayer.SendUnMarryFur();
        }

        if (WL.IsDeveShowPathFind && isShowBlock)
        {
            DebugLogMsgOnScreen(1, "目前位置: " + v3Pos.ToString() + ", 目標位置: " + newPos.ToString());
        }
        
        // 判斷線段是否與地圖格有相交
        if (!CheckLinePtsNoBlock(v3Pos, newPos, eTrafWay, out v3PosOld))
        {
            // Only a blocked straight line pays for the grid search.
            FWalkPathList = FindPath(v3Pos, newPos, eTrafWay);

            if (WL.IsDeveShowPathFind && isShowBlock)
            {
                DebugLogMsgOnScreen(2, "達目標內有障礙格");
            }
        }
        else
        {
            // 只有點單一位置到單一位置時檢查有無修正
            if (v3PosOld.x != newPos.x || v3PosOld.y != newPos.y)
            {
                newPos = v3PosOld;

                // 原目標點修正後變同原位置
                if ((newPos.x == v3Pos.x) && (newPos.y == v3Pos.y))
                {
                    return bRetFind;
                }
            }

            // A clear line becomes a two-point path of start block and destination block.
            FWalkPathList.Add(gGameRuleFunc.MapToBlockPos(v3Pos.x, v3Pos.y));
            FWalkPathList.Add(gGameRuleFunc.MapToBlockPos(newPos.x, newPos.y));

            if (WL.IsDeveShowPathFind && isShowBlock)
            {
                DebugLogMsgOnScreen(2, "達目標內無障礙格");
            }
        }

        if (FWalkPathList.Count == 0)
        {
            // 8/4 土灶 例外處理
            if (!bCheckBlock)
            {
                // With the block check relaxed (house bath or seat), a search that finds nothing
                // still yields a straight two-point path.
                FWalkPathList.Add(gGameRuleFunc.MapToBlockPos(v3Pos.x, v3Pos.y));
                FWalkPathList.Add(gGameRuleFunc.MapToBlockPos(newPos.x, newPos.y));
            }
            else
            {
                if ((v3PosOld.x != v3Pos.x) || (v3PosOld.y != v3Pos.y))
                {
                    // Otherwise the role walks as far along the line as it was clear, when that
                    // point is itself passable. Example: a clear run from (100,-100) stopping at
                    // (160,-100) sends the role to (160,-100).
                    if (!CheckMapBlocked(v3PosOld.x, v3PosOld.y, eTrafWay))
                    {
                        FWalkPathList.Add(gGameRuleFunc.MapToBlockPos(v3Pos.x, v3Pos.y));
                        FWalkPathList.Add(gGameRuleFunc.MapToBlockPos(v3PosOld.x, v3PosOld.y));
                    }
                }
            }

            if (WL.IsDeveShowPathFind && isShowBlock)
            {
                DebugLogMsgOnScreen(3, "PathCnt= " + FWalkPathList.Count);
            }
        }
        else
        {
            if (WL.IsDeveShowPathFind && isShowBlock)
            {
                string strBlocks = "PathCnt= " + FWalkPathList.Count.ToString() + ", Path:";
                string strMapPos = "    MapPath:";
                UnityEngine.Vector3 v3Temp;

                for (int i = 0; i < FWalkPathList.Count; i++)
                {
                    strBlocks += " " + new UnityEngine.Vector2(FWalkPathList[i].x, FWalkPathList[i].y);
                    v3Temp = gGameRuleFunc.BlockToMapPos(FWalkPathList[i], true);
                    strMapPos += " " + new UnityEngine.Vector2(v3Temp.x, v3Temp.y);
                }

                DebugLogMsgOnScreen(3, strBlocks);
                DebugLogMsgOnScreen(4, strMapPos);
            }
        }

        // 設定路徑
        if (FWalkPathList.Count > 1)
        {
            // The first entry is dropped (for a straight path it is the start block). The map is
            // refreshed around the final waypoint, and the role is sent to the next entry, which
            // is removed too. What remains waits for WalkFinishDo.
            FWalkPathList.Remove(FWalkPathList[0]);
            newPos = gGameRuleFunc.BlockToMapPos(FWalkPathList[FWalkPathList.Count - 1].x, FWalkPathList[FWalkPathList.Count - 1].y, true);
            RefreshMap(newPos, true);
            newPos = gGameRuleFunc.BlockToMapPos(FWalkPathList[0].x, FWalkPathList[0].y, true);
            FWalkPathList.Remove(FWalkPathList[0]);
        }
        else if (gGameRuleFunc.IsFurSysSceneNum(WL.InGamePlayer.SceneNum))
        {
            // 檢查 8/4 G3.5土灶, 怪有可能卡騎出地圖外面
            if (GetMapBlock((int)v3Pos.x, (int)v3Pos.y * -1) != E_Block.None)
            {
                // 新點有阻檔
                if (GetMapBlock((int)newPos.x, (int)newPos.y * -1) != E_Block.None)
                {
                    return bRetFind;
                }
            }
            else
            {
                return bRetFind;
            }
        }
        else
        {
            // 回收載具
            if (MoveDoRecycleSeaTraffic(v3Pos, newPos))
            {
                return bRetFind;
            }

            // 無載具扔載具
            if (MoveDoSeaTrafficThrow(v3Pos, newPos))
            {
                return bRetFind;
            }

            // 檢查自已是在阻擋地檢內不能走--8/4
            if (GetMapBlock((int)v3Pos.x, (int)v3Pos.y *-1) != E_Block.None)
            {
                // 新點有阻檔
                if (GetMapBlock((int)newPos.x, (int)newPos.y * -1) != E_Block.None)
                {
                    return bRetFind;
                }
            }
            else
            {
                // 已在阻擋佔地格上除非點的位置不受阻擋
                if (CheckMapBlocked(v3Pos.x, v3Pos.y, eTrafWay) && CheckMapBlocked(newPos.x, newPos.y, eTrafWay))
                {
                    if (WL.IsDebug)
                    {
                        WL.DebugLog.AddLog("ERR.. 須檢查交通工具狀態");
                    }
                    return bRetFind;
                }

                return bRetFind;
            }
        }

        // When the line check could not get past the start, the walk is refused if the destination
        // itself is blocked.
        if (v3PosOld == v3Pos)
        {
            // 判斷目標是否在阻擋中
            if (CheckMapBlocked(newPos.x, newPos.y, eTrafWay))
            {
                return bRetFind;
            }
        }

        // Back from map units to a world vector, the reverse of the InverseTransformVector step in
        // PressDo.
        newPos = base.transform.TransformVector(newPos);
        m_RoleAction.WalkTo(newPos);

        bRetFind = true;

        return bRetFind;
    }

    public void DoWalkFromMiniMap(List<UnityEngine.Vector3> tList)
    {
        // Callback from the A* search, bound by name in UseAStarSearchPath. The list holds block
        // coordinates with the start first.
        Cplayer csPlayer = WL.InGamePlayer;

        if (csPlayer == null)
        {
            return;
        }

        if (tList == null)
        {
            return;
        }

        if (tList.Count == 0)
        {
            return;
        }

        // 物件已被銷毀
        if (this == null)
        {
            // Unity compares a destroyed component as equal to null, so this catches a search that
            // finishes after the map is gone.
            return;
        }

        // 非替換 list 自已
        if (tList != FWalkPathList)
        {
            FWalkPathList.Clear();

            for (int iIdx = 0; iIdx < tList.Count; iIdx += 1)
            {
                FWalkPathList.Add(tList[iIdx]);
            }
        }

        if (FWalkPathList.Count > 1)
        {
            // The role is sent to the first point after the start only when War_Style is 0. The
            // flags below are set either way.
            if ((int)csPlayer.War_Style == 0)
            {
                FWalkPathList.Remove(FWalkPathList[0]);
                UnityEngine.Vector3 LPos = gGameRuleFunc.BlockToMapPos(FWalkPathList[0].x, FWalkPathList[0].y, true);
                FWalkPathList.Remove(FWalkPathList[0]);
                RefreshMap(LPos, true);
                LPos = base.transform.TransformVector(LPos);
                m_RoleAction.WalkTo(LPos);
            }

            // The mini-map flag stays on while waypoints remain, so WalkFinishDo refreshes the map
            // on each leg.
            mbWalkFromMiniMap = (FWalkPathList.Count > 0);
            mbSearchPath_AfterInterrupt = true;
        }
    }

    public void DoSearchPath_AfterInterrupt()
    {
        // Re-plans a mini-map walk after an interruption. The target is the last queued waypoint,
        // or the role's current tween target when the queue is empty.
        if (!mbSearchPath_AfterInterrupt)
        {
            return;
        }

        if (m_RoleAction == null)
        {
            return;
        }

        // 取原來目的地, 如果已經停了就用目前的位置當做目的
        UnityEngine.Vector3 vMapPos = UnityEngine.Vector3.zero;

        if (FWalkPathList.Count > 0)
        {
            vMapPos = gGameRuleFunc.BlockToMapPos(FWalkPathList[FWalkPathList.Count - 1].x, FWalkPathList[FWalkPathList.Count - 1].y, true);
        }
        else
        {
            // 取目的地不合法退出
            if (m_RoleAction.SprTweenPos == null)
            {
                return;
            }

            vMapPos = m_RoleAction.SprTweenPos.to;
        }

        // 停止舞動
        RoleStopMove();

        // 搜尋走路的路徑
        UseAStarSearchPath(vMapPos);
    }

    public void UseAStarSearchPath(UnityEngine.Vector3 v3NewPos)
    {
        if (m_RoleAction == null)
        {
            return;
        }

        // 漁夫爪 角色移動
        Cplayer csPlayer = WL.InGamePlayer;

        // 如果掛在樹上先下來
        if ((csPlayer != null) && csPlayer.mbUseHangingNet)
        {
            m_RoleAction.SetPose(E_Pose.Stand);
            csPlayer.C_GSSendChangePose(CBaseRoleAction.GetRj(E_Pose.Stand, csPlayer.Role.Direction));
        }

        // 目前目標點
        UnityEngine.Vector3 vMapSrc = m_RoleAction.transform.localPosition;

        // 交通工具
        E_TrafficWay eUseTrafWay = CTrafficManage.MainPPLTraffWay;

        // 目的點被阻障
        UnityEngine.Vector3 vBlockPos = gGameRuleFunc.MapToBlockPos(v3NewPos);

        // The search starts only when the destination block is passable for the current traffic
        // way; otherwise nothing happens and no callback comes.
        if (!CheckBlocked(vBlockPos.x, vBlockPos.y, eUseTrafWay))
        {
            if ((WL.GameManager != null) && (WL.GameManager.AStarPathSearch != null))
            {
                // The callback's first parameter is set to WalkPathList, the same list GetPath
                // fills, so DoWalkFromMiniMap receives the finished path.
                EventDelegate evtCallBack = new EventDelegate(this, "DoWalkFromMiniMap");
                evtCallBack.parameters[0].value = WalkPathList;
                // Search window 20 by 20, the ground's block size and block array, and the block
                // kinds passable for this traffic way.
                WL.GameManager.AStarPathSearch.SetInfo(20, 20, NowScene.CurrMap.CurrentGround.uBlockArrayWidth, NowScene.CurrMap.CurrentGround.uBlockArrayHeight, NowScene.CurrMap.CurrentGround.arybyTempBlock, gGameRuleFunc.GetBlockPassList(eUseTrafWay), evtCallBack);
                WL.GameManager.AStarPathSearch.GetPath(vMapSrc, v3NewPos, WalkPathList);
            }
        }
    }

    public void RoleStopMove()
    {
        // Clears both walk flags and the queue before stopping, so WalkFinishDo and re-planning
        // find nothing left to do.
        mbWalkFromMiniMap = false;
        mbSearchPath_AfterInterrupt = false;
        WalkPathList.Clear();

        if (m_RoleAction != null)
        {
            m_RoleAction.StopMove();
        }

        OnWalkStopDo();
    }

    private bool MoveDoSeaTrafficThrow(UnityEngine.Vector3 v3From, UnityEngine.Vector3 v3Dest)
    {
        // Entering water on foot. A probe point is placed one block (20 units) from the role
        // toward the click on each axis, and its 3 by 3 neighbourhood is searched for sea. On a
        // hit, the first usable sea vehicle is thrown and true is returned so the press ends.
        Cplayer csPlayer = WL.InGamePlayer;

        if (csPlayer == null)
        {
            return false;
        }

        // 已在乘坐交通工具中-資料上交通工具的使用有是坐著和站著的分別.
        if (csPlayer.isTrafficTool != 0)
        {
            return false;
        }

        int iOneBlock = 20;
        int iOneBlock2 = 20;

        if (v3Dest.x < v3From.x)
        {
            iOneBlock *= -1;
        }

        if (v3Dest.y < v3From.y)
        {
            iOneBlock2 *= -1;
        }

        // Example: from (100,-200) toward (50,-300), both offsets are -20, giving (80,-220). The y
        // is then flipped to 220 for GetMapBlock.
        v3Dest.x = v3From.x + iOneBlock;
        v3Dest.y = v3From.y + iOneBlock2;

        v3Dest.y *= -1;

        bool bCanUseSeaTraffic = false;

        UnityEngine.Vector3 vXYChk = UnityEngine.Vector3.zero;

        for (int i = -1; i <= 1; i++)
        {
            for (int j = -1; j <= 1; j++)
            {
                // Neighbours are 20 units apart, one block. The first sea cell in scan order
                // becomes the throw position.
                vXYChk.x = v3Dest.x + i * 20;
                vXYChk.y = v3Dest.y + j * 20;

                bCanUseSeaTraffic = (GetMapBlock((int)vXYChk.x, (int)vXYChk.y) == E_Block.Sea);
                
                if (bCanUseSeaTraffic)
                {
                    if (WL.GameManager.TrafficMgr != null)
                    {
                        WL.GameManager.TrafficMgr.TempThrowPos = vXYChk;
                    }

                    break;
                }
            }

            if (bCanUseSeaTraffic)
            {
                break;
            }
        }

        // 目的地是水域
        if (bCanUseSeaTraffic)
        {
            // Inventory slots 1 to 50 are scanned in order. The first one passing every check is
            // thrown, so lower slots win.
            for (byte i = 1; i <= 50; i++)
            {
                ushort usId = csPlayer.Thing[i].ID;

                // 非海域交通工具
                if (gGameRuleFunc.GetTrafficWayKind(usId) != E_TrafficWay.Sea)
                {
                    continue;
                }

                // Skipped when its Durable value has reached the traffic durability value from the
                // game rules.
                if (csPlayer.Thing[i].Durable >= gGameRuleFunc.GetTrafficDurable(usId))
                {
                    continue;
                }
                
                if (csPlayer.Thing[i].isUsed != 0)
                {
                    continue;
                }
                
                // 場景有存在
                if (WL.GameManager.TrafficMgr.FindIndex(csPlayer.ID, usId, false) > 0)
                {
                    continue;
                }
                
                if (csPlayer.BodyOffId != 0)
                {
                    UIHandle.AC_shortMsgForm.showMsg("变身不可使用交通工具", 2f);
                    continue;
                }
                
                // 檢查可使用交通工具類別是否正確
                if (!CTrafficManage.CheckPlayerCanUseTraffic(usId, csPlayer, true))
                {
                    // 回傳 False, 模擬可動作中-避免重複傳送交通工具
                    return false;
                }
                
                CTrafficManage.SendSerThrowAndUseTraffic(i, usId);
                return true;
            }
        }

        return false;
    }

    // 行走中處理
    // false: 可能正行走中
    // true: 已回收
    private bool MoveDoRecycleSeaTraffic(UnityEngine.Vector3 v3From, UnityEngine.Vector3 v3Dest)
    {

        // Leaving water while riding a sea vehicle. When the probe point one block toward the
        // click has no block flags, a landing spot is picked and the vehicle is recycled.
        if ((WL.InGamePlayer != null) && (WL.InGamePlayer.isTrafficTool != E_TrafficUse.Use))
        {
            return false;
        }

        if ((WL.InGamePlayer != null) && (WL.InGamePlayer.TrafficWayKind != E_TrafficWay.Sea))
        {
            return false;
        }

        int iOneBlock = 20;
        int iOneBlock2 = 20;

        if (v3Dest.x < v3From.x)
        {
            iOneBlock *= -1;
        }

        if (v3Dest.y < v3From.y)
        {
            iOneBlock2 *= -1;
        }

        v3Dest.x = v3From.x + iOneBlock;
        v3Dest.y = v3From.y + iOneBlock2;

        // Both y values are flipped to positive map rows for GetMapBlock.
        v3From.y *= -1;
        v3Dest.y *= -1;

        if (GetMapBlock((int)v3Dest.x, (int)v3Dest.y) == E_Block.None)
        {
            bool bCanUseSeaTraffic = false;
            UnityEngine.Vector3 vXYChk = UnityEngine.Vector3.zero;

            // The probe cell is part of this scan and is already None, so a recycle always
            // follows. The scan only chooses the landing cell, starting at the (-20,-20) corner.
            for (int i = -1; i <= 1; i++)
            {
                for (int j = -1; j <= 1; j++)
                {
                    vXYChk.x = v3Dest.x + i * 20;
                    vXYChk.y = v3Dest.y + j * 20;

                    if (GetMapBlock((int)vXYChk.x, (int)vXYChk.y) == E_Block.None)
                    {
                        bCanUseSeaTraffic = true;

                        if (WL.GameManager.TrafficMgr != null)
                        {
                            WL.GameManager.TrafficMgr.TempThrowPos = vXYChk;
                        }

                        break;
                    }
                }

                if (bCanUseSeaTraffic)
                {
                    break;
                }
            }

            // 目的地非水域
            if (bCanUseSeaTraffic)
            {
                WL.GameManager.TrafficMgr.SedRecycleTraffic();
                return true;
            }
        }

        return false;
    }

    private void WalkFinishDo()
    {
        // Role walk-finished callback. Each call sends the role to the next waypoint and removes
        // it; an empty queue ends the walk.
        if (FWalkPathList.Count > 0)
        {
            // Block to map: x is the column's centre and y the row's lower edge, negated. Example:
            // block (3,5) gives (2*20+10, -(4*20+20)) = (50, -100).
            UnityEngine.Vector3 LPos = new UnityEngine.Vector3(((FWalkPathList[0].x - 1) * 20) + 10, ((((FWalkPathList[0].y - 1) * 20) + 20) * (-1)));

            if (mbWalkFromMiniMap)
            {
                // WalkRepeat => Did not pass refresh in scene player, I dont know why
                // but real state is walk repeat, so update refresh now, when repeat walk.
                RefreshMap(LPos, true);
            }

            LPos = base.transform.TransformVector(LPos);
            m_RoleAction.WalkTo(LPos);
            FWalkPathList.Remove(FWalkPathList[0]);
        }
        else
        {
            OnWalkStopDo();
        }
    }

    private void OnWalkStopDo()
    {
        // Runs when a walk ends or is stopped. It stands the role, fires its end callbacks, marks
        // the player as arrived, then queues a hide-only refresh at the camera.
        mbSearchPath_AfterInterrupt = false;

        if (m_RoleAction != null)
        {
            m_RoleAction.SetPose(E_Pose.Stand);

            if (m_RoleAction.OnEndWalkDo != null)
            {
                m_RoleAction.OnEndWalkDo();
            }

            if (m_RoleAction.SrcPlayerInfo != null)
            {
                m_RoleAction.SrcPlayerInfo.Arrive = true;
            }

            // 漁夫爪「堅硬度」換已走 1 step(s)==> 觸發剛走完時變化, 其餘觸發走中一直抖
            if (WL.GameManager.HangingNetManager != null)
            {
                WL.GameManager.HangingNetManager.CheckAndStartHangingNetPose(m_RoleAction.SrcPlayerInfo, false);
            }
        }

        if ((CameraManager != null) && (CameraManager.GoCamera != null))
        {
            // bLoad false only hides tiles and objects now out of view, after the load refreshes
            // made along the way.
            RefreshMap(CameraManager.GoCamera.transform.localPosition, false);
        }
    }

    public void RefreshMap(bool IsUniqueMovieMap = false) 
    {
        // Queues a load refresh at the camera. The argument is passed on as the movie flag, so
        // RefreshMap(false) is an ordinary map refresh.
        RefreshMap(CameraManager.GoCamera.transform.localPosition, true, IsUniqueMovieMap);
    }

    public void AfterMapAtlasDownload() 
    {
        // Re-runs the last requested refresh on the next frame so freshly downloaded atlases are
        // put on visible tiles.
        m_bFrameNeedMapRefresh = true;
    }

    private bool m_bFrameNeedMapRefresh = false;

    /// <summary>
    /// Last requested refresh position and mode. UpdateDoRefreshMap reads them, and a position of
    /// (0,0) means the role's position.
    /// </summary>
    private UnityEngine.Vector3 m_V3LastNeedRefresh = UnityEngine.Vector3.zero;
    private bool m_bRefreshNeedLoad = true;

    public bool IsUniqueMovieMap;
    public bool IsUniqMovieNeedRefresh;

    public void RefreshMap(UnityEngine.Vector3 localPos, bool bLoad = true, bool IsUniqueMovieGround = false)
    {
        // Normal maps only record the request, and a request identical to the last one sets
        // nothing. Movie maps refresh at once.
        if (!IsUniqueMovieGround)
        {
            if ((m_V3LastNeedRefresh != localPos) || (bLoad != m_bRefreshNeedLoad))
            {
                m_V3LastNeedRefresh = localPos;
                m_bRefreshNeedLoad = bLoad;
                m_bFrameNeedMapRefresh = true;
            }
          
        }
        else if (IsUniqMovieNeedRefresh || m_V3LastNeedRefresh != localPos)
        {
            RefreshUniqMovieGround(true);
            m_V3LastNeedRefresh = localPos;
            IsUniqMovieNeedRefresh = false;
        }
    }

    private int iElmNum;
    private Rect rChkElmRect;

    /// <summary>
    /// Applies at most one pending refresh per frame, using the position and mode recorded last.
    /// </summary>
    private void UpdateDoRefreshMap()
    {
        try
        {
            if (!m_bFrameNeedMapRefresh)
            {
                return;
            }

            m_bFrameNeedMapRefresh = false;
            UnityEngine.Vector3 localPos = m_V3LastNeedRefresh;
            bool bLoad = m_bRefreshNeedLoad;

            if ((m_RoleAction != null) && (localPos.x == 0) && (localPos.y == 0))
            {
                // A recorded position of (0,0) stands for the role's position.
                localPos = m_RoleAction.transform.localPosition;
            }

            // 取可示範圍
            int iGroundIdx = 0;
            Rect rLoadGroundAvailable;
            // View rectangle with margin. Example with HalfAdjW 640, HalfAdjH 360, AdjW 1280, AdjH
            // 720 and camera (1000,-500): x 350, y -850, width 1290, height 730.
            Rect localRect = new Rect(localPos.x - (CameraManager.HalfAdjW + fSpace), localPos.y + (CameraManager.HalfAdjH + fSpace) - CameraManager.AdjH, CameraManager.AdjW + fSpace, CameraManager.AdjH + fSpace);
            PlayerSeenRect = localRect;

            // atlas number
            ushort usGroundAtlas = 0;

            if (WL.InGamePlayer != null)
            {
                usGroundAtlas = WL.InGamePlayer.DataSceneNum;
            }

            // 對應土灶主背景圖場景檔案ID來做
            if (usGroundAtlas == 10000)
            {
                switch (CUtensilManage.Instance.HomeSceneSize)
                {
                    case 1:
                        usGroundAtlas = 10005;
                        break;
                    case 2:
                        usGroundAtlas = 10004;
                        break;
                    case 3:
                        usGroundAtlas = 10000;
                        break;
                }
            }
            else if (CurrentGround != null)
            {
                usGroundAtlas = CurrentGround.uNewID;
            }

            // Fallback atlas for tiles whose own map atlas is not available.
            UIAtlas defMapAtlas = Resources.Load("Atlas/Map/Atlas_M" + usGroundAtlas.ToString(), typeof(UIAtlas)) as UIAtlas;

            if (FAryGroundPics != null)
            {
                for (int iGroundPicidx = 1; iGroundPicidx < FAryGroundPics.Length; iGroundPicidx++)
                {
                    if (FAryGroundPics[iGroundPicidx] == null)
                    {
                        continue;
                    }

                    iGroundIdx = iGroundPicidx;

                    // Tile area in map space. Tiles are anchored at their top-left, so the bottom
                    // is 1024 lower. Example: tile "0203" at (1024,-2048) with ground at the
                    // origin covers x 1024..2048 and y -3072..-2048.
                    rLoadGroundAvailable = new Rect(
                        GroundObj.transform.localPosition.x + FAryGroundPics[iGroundIdx].transform.localPosition.x,
                        GroundObj.transform.localPosition.y + FAryGroundPics[iGroundIdx].transform.localPosition.y - 1024, 1024, 1024);

                    // Load mode gives atlases to tiles in view and shows them, leaving tiles out
                    // of view as they are. Hide mode only hides tiles out of view.
                    if (bLoad)
                    {
                        if (rLoadGroundAvailable.Overlaps(localRect))
                        {           
                            if (m_bMovieUseMap)
                            {
                                uUniqueMovieSceneNum = usGroundAtlas;
                                FAryGroundPics[iGroundIdx].atlas = WL.GameManager.AtlasManager.GetAtlas_MapForMovie(uUniqueMovieSceneNum, FAryGroundPics[iGroundIdx].name);
                            }
                            else
                            {
                                FAryGroundPics[iGroundIdx].atlas = WL.GameManager.AtlasManager.GetAtlas_Map(usGroundAtlas, FAryGroundPics[iGroundIdx].name);
                            }

                            // 無地圖則用預設圖
                            if (FAryGroundPics[iGroundIdx].atlas == null)
                            {
                                FAryGroundPics[iGroundIdx].atlas = defMapAtlas;
                            }

                            BoxCollider csBoxCollider = FAryGroundPics[iGroundIdx].gameObject.GetComponent<BoxCollider>();

                            if (csBoxCollider != null)
                            {
                                // The tile's collider is turned on so presses on it reach PressDo.
                                csBoxCollider.enabled = true;
                            }

                            g_Func.SetGOActive(FAryGroundPics[iGroundIdx].gameObject, true);
                        }
                    }
                    else
                    {
                        if (!rLoadGroundAvailable.Overlaps(localRect))
                        {
                            g_Func.SetGOActive(FAryGroundPics[iGroundIdx].gameObject, false);
                        }
                    }
                }
            }

            // After the tiles, the same view rectangle drives the block overlay, NPCs, players,
            // doors, scene elements and maze parts.
            SetBlock(localPos, bLoad);                        

            // 判斷NPC & Player & AdjustPlayerKuoShenTexture
            NowScene.RefreshInScreenNpc(localRect, bLoad);
            NowScene.RefreshInScreenPlayer(localRect, bLoad);

            // 顯示可用門
            DoCheckShowDoor(localRect, bLoad);

            // 判斷元素圖檔檢查載入
            CheckElmInScreenDownload(localRect);

            if (MyGroundMgr != null)
            {
                MyGroundMgr.CheckMazeInScreenDownload(localRect);
            }
        }
        catch (Exception e)
        {
            WL.DebugLog.AddErrLog(this, e);
        }
    }

    public void DoCheckShowDoor(Rect rScreenAvailable, bool bLoad = true)
    {
        // Shows doors inside the view rectangle. Hidden doors (image kind 0) and empty slots are
        // skipped.
        float fDoorHeight;
        float fDoorWidth;
        bool bDoorShow = false;

        if ((WL.GameManager == null) || (WL.GameManager.EventManage == null))
        {
            return;
        }

        for (int i = 1; i <= m_DoorCount; i++)
        {
            if (m_Door[i] == null)
            {
                continue;
            }

            // 此門為動態隱藏
            if (WL.GameManager.EventManage.DoorArray[i].DoorImg.ImgKind == 0)
            {
                continue;
            }
            
            fDoorWidth = WL.GameManager.EventManage.DoorArray[i].DoorGridWidth;
            fDoorHeight = WL.GameManager.EventManage.DoorArray[i].DoorGridHeight;

            // 門的可視範圍
            Rect DoorAvailable = new Rect(WL.GameManager.EventManage.DoorArray[i].DoorGridX,
                        ((WL.GameManager.EventManage.DoorArray[i].DoorGridY + fDoorHeight) * -1), fDoorWidth, fDoorHeight);

            bDoorShow = rScreenAvailable.Overlaps(DoorAvailable);

            // Load mode only turns doors on; hide mode sets each door to whether it is in view.
            if (bLoad && bDoorShow)
            {
                g_Func.SetGOActive(m_Door[i].gameObject, bDoorShow);
            }
            else if (!bLoad)
            {
                g_Func.SetGOActive(m_Door[i].gameObject, bDoorShow);
            }

            UpdateShowOneDoorSide(m_Door[i], i, bDoorShow, fDoorWidth, fDoorHeight);
        }
    }

    private void UpdateShowOneDoorSide(UISprite cDoor, int iDoorIdx, bool bShow, float fShowW, float fShowH)
    {
        if (!cDoor)
        {
            return;
        }

        try
        {
            // Cyan debug outline of the door area, shown only with the block overlay on and the
            // door in view; created once per door.
            bool bDebugShow = isShowBlock && bShow;
            Transform trSideSprite = cDoor.transform.FindChild("Cyan_SideLine");

            if (bDebugShow && !trSideSprite)
            {
                // Created under the door's parent so the grid position can be set in that space,
                // then moved under the door so it follows it.
                trSideSprite = WL.InstanceGameObject("Cyan_SideLine", cDoor.transform.parent.gameObject).transform;
                trSideSprite.parent = cDoor.transform.parent;
                trSideSprite.localPosition = new UnityEngine.Vector3(WL.GameManager.EventManage.DoorArray[iDoorIdx].DoorGridX, -WL.GameManager.EventManage.DoorArray[iDoorIdx].DoorGridY);
                trSideSprite.parent = cDoor.transform;
                trSideSprite.localScale = UnityEngine.Vector3.one;

                UISprite uiSprite = trSideSprite.GetComponent<UISprite>();

                if (uiSprite != null)
                {
                    uiSprite.width = Convert.ToInt32(fShowW);
                    uiSprite.height = Convert.ToInt32(fShowH);
                }
            }

            if (trSideSprite != null)
            {
                g_Func.SetGOActive(trSideSprite.gameObject, bDebugShow);
            }
        }
        catch (Exception e)
        {
            WL.DebugLog.AddErrLog(this, e);
        }
    }

    public void UniqueMovieGroundAfterDownloadDo(int index) 
    {
        // Download callback for a movie tile. It puts the movie atlas on one tile, and indices
        // outside 1 to Length-1 or empty slots are ignored.
        if (FAryGroundPics == null)
        {
            return;
        }

        if (index <= 0)
        {
            return;
        }

        if (index >= FAryGroundPics.Length)
        {
            return;
        }

        if (FAryGroundPics[index] == null)
        {
            return;
        }
        
        FAryGroundPics[index].atlas = WL.GameManager.AtlasManager.GetAtlas_MapForMovie(uUniqueMovieSceneNum, FAryGroundPics[index].name);
    }

    public void LoadUniqueMovieGround(ushort SceneNum)
    {
        // Loads a movie map. Maze parts and element animations are cleared, tiles are built and
        // refreshed at once, then a new ground is created and GroundData is asked to prepare the
        // scene.
        if (MyGroundMgr != null)
        {
            MyGroundMgr.ClearSet();
        }

        ClearSceneElm();
        uUniqueMovieSceneNum = SceneNum;

        // 地圖大小參數: constrictor-基底帶入, FrcGround-地圖長寬==> (uint)(point.X * 20)
        FrcGround = new Rect(0f, 0f, FGroundW, FGroundH);

        // 需要顯示地圖名稱 ( 底圖不支援拼接 )
        FGroundPicNum.W = Mathf.CeilToInt(FGroundW / 1024f);
        FGroundPicNum.H = Mathf.CeilToInt(FGroundH / 1024f);
        CreateGroundPicList(FGroundPicNum.W, FGroundPicNum.H);

        // 判斷地圖型態
        eLandType = DataMgrs.SceneData.GetLandType(SceneNum);
        RefreshUniqMovieGround(true);
        
        // 取得目前腳色背景資料
        if (WL.InGamePlayer && DataMgrs.GroundData)
        {
            // The setter destroys the previous ground before this new one is stored.
            CurrentGround = base.gameObject.AddComponent<COneGroundData>();
            DataMgrs.GroundData.PrepareNextGround(SceneNum, this);
        }
    }

    public void RefreshUniqMovieGround(bool bSetAtlas = false)
    {
        // Immediate tile pass for movie maps. Unlike UpdateDoRefreshMap, it shows tiles in view
        // and hides all others in one pass, and it sets atlases only when bSetAtlas is true.
        int iGroundIdx = 0;
        Rect rLoadGroundAvailable;
        UIAtlas defMapAtlasForMovie = null;

        // 取可示範圍
        UnityEngine.Vector3 localPos = CameraManager.GoCamera.transform.localPosition;
        Rect localRect = new Rect(localPos.x - (CameraManager.HalfAdjW + fSpace), localPos.y + (CameraManager.HalfAdjH + fSpace) - CameraManager.AdjH, CameraManager.AdjW + fSpace, CameraManager.AdjH + fSpace);

        // atlas number
        if (bSetAtlas)
        {
            defMapAtlasForMovie = Resources.Load("Atlas/Map/Atlas_M" + uUniqueMovieSceneNum.ToString(), typeof(UIAtlas)) as UIAtlas;
        }

        if (FAryGroundPics != null)
        {
            for (int iGroundPicidx = 1; iGroundPicidx < FAryGroundPics.Length; iGroundPicidx++)
            {
                iGroundIdx = iGroundPicidx;

                rLoadGroundAvailable = new Rect(
                    GroundObj.transform.localPosition.x + FAryGroundPics[iGroundIdx].transform.localPosition.x,
                    GroundObj.transform.localPosition.y + FAryGroundPics[iGroundIdx].transform.localPosition.y - 1024, 1024, 1024);

                if (rLoadGroundAvailable.Overlaps(localRect))
                {
                    if (bSetAtlas)
                    {
                        FAryGroundPics[iGroundIdx].atlas = WL.GameManager.AtlasManager.GetAtlas_MapForMovie(uUniqueMovieSceneNum, FAryGroundPics[iGroundIdx].name);

                        // 無地圖則用預設圖
                        if (FAryGroundPics[iGroundIdx].atlas == null)
                        {
                            FAryGroundPics[iGroundIdx].atlas = defMapAtlasForMovie;
                        }
                    }

                    g_Func.SetGOActive(FAryGroundPics[iGroundIdx].gameObject, true);
                }
                else
                {
                    g_Func.SetGOActive(FAryGroundPics[iGroundIdx].gameObject, false);
                }
            }
        }
    }

    /// <summary>
    /// One-shot callback run after map data loads, then cleared.
    /// </summary>
    private Game.Type.ProcOfVoid mFDoAfterLoadMapData;

    public void SetAfterMapDataDo(ProcOfVoid fFunc)
    {
        // Must be registered before the data arrives and again for each load, because
        // DoCompleteMapDataLoad clears it after one call.
        mFDoAfterLoadMapData = fFunc;
    }

    /// <summary>
    /// 收到GoCompleteGroundData後, 設定地圖後續資料處理
    /// </summary>
    /// <param name="aryBytes">地圖資料</param>
    /// <param name="iDataSize">地圖資料長度</param>
    public void DoCompleteMapDataLoad(byte[] aryBytes, int iDataSize)
    {
        if (!CurrentGround)
        {
            // Data can arrive before any ground component exists, so one is made here.
            CurrentGround = base.gameObject.AddComponent<COneGroundData>();
        }

        // The callback runs only after LoadGround returns.
        CurrentGround.LoadGround(aryBytes, iDataSize);

        if (mFDoAfterLoadMapData != null)
        {
            mFDoAfterLoadMapData();
            mFDoAfterLoadMapData = null;
        }
    }

    private bool m_bMovieUseMap = false;

    /// <summary>
    /// 讀入場景地圖, SceneNum 非 0 時為動畫用地圖
    /// </summary>
    public void LoadSceneGround(ushort SceneNum = 0)
    {
        // The CMW.ListLogMem calls log memory between the steps of the load.
        CMW.ListLogMem(true);

        if (MyGroundMgr != null)
        {
            MyGroundMgr.ClearSet();
        }

        CMW.ListLogMem(false);
        ClearSceneElm();
        CMW.ListLogMem(false);

        // A non-zero SceneNum marks a movie map; then the current ground is kept and no new one is
        // created.
        m_bMovieUseMap = (SceneNum != 0);

        if (!m_bMovieUseMap && WL.InGamePlayer != null)
        {
            if (SceneNum == 0)
            {
                SceneNum = WL.InGamePlayer.DataSceneNum;
            }

            // The setter destroys the old ground; the new one is filled from data GroundData
            // prepared earlier.
            CurrentGround = base.gameObject.AddComponent<COneGroundData>();

            if (DataMgrs.GroundData)
            {
                DataMgrs.GroundData.LoadPreparedToGround(CurrentGround);
            }
        }

        CMW.ListLogMem(false);

        // 地圖長寬
        FrcGround = new Rect(0f, 0f, FGroundW, FGroundH);
        FGroundPicNum.W = Mathf.CeilToInt(FGroundW / 1024f);
        FGroundPicNum.H = Mathf.CeilToInt(FGroundH / 1024f);
        CMW.ListLogMem(false);

        // Tiles are built only when ground data is complete.
        if (CheckGroundDataLoad)
        {
            CreateGroundPicList(FGroundPicNum.W, FGroundPicNum.H);
        }

        CMW.ListLogMem(false);

        // 判斷地圖型態
        if (SceneNum == 0)
        {
            eLandType = DataMgrs.SceneData.GetLandType(WL.GameManager.HumManage.Player.SceneNum);
        }
        else
        {
            eLandType = DataMgrs.SceneData.GetLandType(SceneNum);
        }

        CMW.ListLogMem(false);
        // Forced so the camera is placed inside the new map before the screen rectangle below is
        // taken from the main camera.
        AdjCamera(true);
        CMW.ListLogMem(false);

        Rect rScreenAvailable = new Rect(WL.MainCamera.transform.localPosition.x - (CameraManager.HalfAdjW + fSpace), WL.MainCamera.transform.localPosition.y + (CameraManager.HalfAdjH + fSpace) - CameraManager.AdjH, CameraManager.AdjW + fSpace, CameraManager.AdjH + fSpace);
        CMW.ListLogMem(false);

        // 迷宮或世界地圖
        if (CurrentGround != null)
        {
            // Maze kind 1 and world kind 2 get a ground manager, created once and reused on later
            // loads.
            if (CurrentGround.byMazeKind == 1 || CurrentGround.byMazeKind == 2)
            {
                if (!MyGroundMgr)
                {
                    MyGroundMgr = base.gameObject.AddComponent<CGroundManager>();
                }

                switch (CurrentGround.byMazeKind)
                {
                    case 1:
                        MyGroundMgr.SetMaze(rScreenAvailable);
                        break;
                    case 2:
                        MyGroundMgr.SetWorld(rScreenAvailable);
                        break;
                }
            }
        }

        CMW.ListLogMem(false);
        // Scene elements get their first visibility update against the same screen rectangle.
        SetElmAtlas(rScreenAvailable);
        CMW.OutLogMem("CMap.LoadSceneGround", 2);
    }

    /// <summary>
    /// 設定場景門, 地圖, 小地圖, 音樂及燈光
    /// </summary>
    public void SetEvent()
    {
        try
        {
            // Doors keep their source index, so the slots up to the last one are walked and the
            // empty ones skipped.
            m_DoorCount = WL.GameManager.EventManage.DoorCount > 0 ? WL.GameManager.EventManage.DoorArray.Length - 1 : 0;
            // Sized by the last DoorArray index, so door i keeps slot i.
            m_Door = new UISprite[m_DoorCount + 1];

            int iImgKind;

            for (int i = 1; i <= m_DoorCount; i++)
            {
                if (WL.GameManager.EventManage.DoorArray[i] == null)
                {
                    continue;
                }
                iImgKind = WL.GameManager.EventManage.DoorArray[i].DoorImg.ImgKind;

                // 此門為動態隱藏
                if (iImgKind == 0)
                {
                    continue;
                }

                // Each visible door is cloned from the template for its image kind and placed at
                // PosX, -PosY.
                m_Door[i] = CDupFunc.CloneGameObject<UISprite>(m_DoorPoint[iImgKind].gameObject, new UnityEngine.Vector3(WL.GameManager.EventManage.DoorArray[i].DoorImg.PosX, WL.GameManager.EventManage.DoorArray[i].DoorImg.PosY * -1));
            }

            // Remains default when there is no player, so its fields read as their defaults below.
            COneSceneData sceneData = default(COneSceneData);

            if (WL.InGamePlayer != null)
            {
                DataMgrs.SceneData.FindOne(WL.InGamePlayer.DataSceneNum, out sceneData);
            }

            // The ground loads after the doors are made, then the mini map, then ground items are
            // cleared.
            LoadSceneGround(0);
            LoadMiniMap();
            WL.GameManager.GoodManager.ClearGdThing();

            // Only the first seven characters of the music name are used. A shorter name throws
            // here, and the catch then skips the light and refresh steps below.
            m_strSceneBGMName = sceneData.MusicName.ToString().Substring(0, 7);

            // 土灶不播場景音樂
            if (!gGameRuleFunc.IsFurSysSceneNum(WL.InGamePlayer.SceneNum))
            {
                PlaySceneBGM();
            }

            LoadSceneLight();
            // Both requests are only recorded, so the second one, with bLoad false, replaces the
            // first's load flag. The next Update runs a hide-only refresh at the camera.
            RefreshMap(false);
            RefreshMap(CameraManager.GoCamera.transform.localPosition, false);
        }
        catch (Exception e)
        {
            WL.DebugLog.AddErrLog(this, e);
        }
    }

    public void PlaySceneBGM()
    {
        // Plays the name stored by SetEvent; empty until SetEvent has run.
        WL.PlayBGM(m_strSceneBGMName);
    }

    /// <summary>
    /// 下載場景燈光
    /// </summary>
    public void LoadSceneLight()
    {
        // Starts the light asset download. SetSceneLight builds the light once it is available,
        // and scenes with light ID 0 have none.
        COneSceneData sceneData = default(COneSceneData);

        if (WL.InGamePlayer != null)
        {
            DataMgrs.SceneData.FindOne(WL.InGamePlayer.SceneNum, out sceneData);
        }

        if (sceneData.SceneLightId != 0)
        {
            WL.CallDownload("Atlas_t" + sceneData.SceneLightId.ToString(), "Lights/", E_DownloadType.SinglePrefab, true, 25, true);
        }
    }

    /// <summary>
    /// 建立場景燈光動畫
    /// </summary>
    public void SetSceneLight()
    {
        // Builds the light under the form UI root as a non-looping 3 fps sprite animation. Update
        // hides it once it stops.
        COneSceneData sceneData = default(COneSceneData);

        if (WL.InGamePlayer != null)
        {
            DataMgrs.SceneData.FindOne(WL.InGamePlayer.SceneNum, out sceneData);
        }

        if (sceneData.SceneLightId != 0)
        {
            GameObject goLight = new GameObject("SceneLight");
            goLight.transform.parent = CameraManager.UIRoot_Form.transform;
            goLight.transform.localPosition = new UnityEngine.Vector3(0f, 0f, 0f);

            SceneLight = goLight.AddComponent<UISprite>();
            SceneLight.atlas = WL.GameManager.AtlasManager.GetAtlas_Light("t" + sceneData.SceneLightId.ToString());
            SceneLight.spriteName = "t" + sceneData.SceneLightId.ToString() + "-01";
            SceneLight.MakePixelPerfect();

            SceneLightAnim = goLight.AddComponent<UISpriteAnimation>();
            SceneLightAnim.framesPerSecond = 3;
            SceneLightAnim.loop = false;
            SceneLightAnim.Play();
        }
    }

    // 顯示走路箭頭
    private void ShowWalkArrowLight(UnityEngine.Vector3 WoldPos)
    {
        // Places the arrow at UICamera.lastWorldPosition and restarts its animation; every caller
        // shown passes that same position. Update hides it again when it finishes.
        if (!WalkArrow)
        {
            return;
        }

        g_Func.SetGOActive(WalkArrow.gameObject, true);
        WalkArrow.transform.position = UICamera.lastWorldPosition;
        WalkArrow.ResetToBeginning();
    }

    public void RefreshPlayerDestXY()
    {
        // Stores the role's local position as player coordinates. The float-to-ushort cast
        // truncates and y is negated: (350.7, -420.2) gives 350, 420.
        if (WL.InGamePlayer != null)
        {
            WL.InGamePlayer.DestX = (ushort)m_RoleAction.transform.localPosition.x;
            WL.InGamePlayer.DestY = (ushort)(m_RoleAction.transform.localPosition.y * -1f);
        }
    }

    // 顯示地圖阻擋格
    private void SetBlock(UnityEngine.Vector3 localPos, bool bLoad = true)
    {
        // Draws a coloured square for each non-zero block cell in view, but only while the overlay
        // is on and for a non-zero position.
        if (!m_bShowBlock)
        {
            return;
        }

        if (CurrentGround.uBlockArrayHeight == 0)
        {
            return;
        }

        if (localPos.x == 0 && localPos.y == 0)
        {
            return;
        }

        UITexture blockTex;
        Rect rcBlock = new Rect(localPos.x - (CameraManager.HalfAdjW + fSpace), localPos.y + (CameraManager.HalfAdjH + fSpace) - CameraManager.AdjH, CameraManager.AdjW + fSpace, CameraManager.AdjH + fSpace);

        // 轉成格子範圍: x~width 為左右, height~y 為上下
        rcBlock = new Rect(rcBlock.x / 20f + 1f, rcBlock.y / 20f * -1f + 1f, (rcBlock.x + rcBlock.width) / 20f + 1f, (rcBlock.y + rcBlock.height) / 20f * -1f + 1f);

        // 刪除小紅藍格
        Transform parent = m_Block.transform.parent;

        if (parent)
        {
            int Count = parent.childCount;

            // Hide mode first removes all earlier squares (child 0 is kept); load mode only adds
            // more.
            if (!bLoad && Count > 0)
            {
                for (int i = Count - 1; i >= 1; i--)
                {
                    g_Func.DestroyAndGC(parent.GetChild(i).gameObject, false, false, false);
                }
            }
        }

        // Clamped to 1 and to the ground's block array size.
        rcBlock.x = rcBlock.x < 1 ? 1 : rcBlock.x;
        rcBlock.height = rcBlock.height < 1 ? 1 : rcBlock.height;
        rcBlock.width = rcBlock.width <= CurrentGround.uBlockArrayWidth ? rcBlock.width : CurrentGround.uBlockArrayWidth;
        rcBlock.y = rcBlock.y <= CurrentGround.uBlockArrayHeight ? rcBlock.y : CurrentGround.uBlockArrayHeight;

        for (int x = (int)rcBlock.x; x <= rcBlock.width; x++)
        {
            for (int y = (int)rcBlock.height; y <= rcBlock.y; y++)
            {
                if (CurrentGround.arybyTempBlock[x, y] == 0)
                {
                    continue;
                }

                blockTex = CDupFunc.CloneGameObject<UITexture>(m_Block.gameObject, new UnityEngine.Vector3((x - 1) * 20, (y - 1) * 20 * -1));

                // Colour by block value: 1 red, 2 blue, 8 cyan, 16 gray, anything else yellow.
                switch (CurrentGround.arybyTempBlock[x, y])
                {
                    case 1:
                        blockTex.color = Color.red;
                        break;
                    case 2:
                        blockTex.color = Color.blue;
                        break;
                    case 8:
                        blockTex.color = Color.cyan;
                        break;
                    case 16:
                        blockTex.color = Color.gray;
                        break;
                    default:
                        blockTex.color = Color.yellow;
                        break;
                }
            }
        }
    }

    public void SetElmAtlas(Rect rScreenAvailable)
    {
        // Entry point for the first element pass after a ground load; there are no elements
        // without ground data.
        iElmNum = 0;

        if (CurrentGround && CurrentGround.ElmDataAry != null)
        {
            iElmNum = CurrentGround.ElmDataAry.Length;
        }

        if (iElmNum <= 0)
        {
            return;
        }

        CheckElmInScreenDownload(rScreenAvailable);
    }

    private void CheckElmInScreenDownload(Rect rScreenAvailable)
    {
        // Each scene element updates its own visibility against the view rectangle. The count is
        // kept in iElmNum and reused by DoSetActiveMovieElm.
        iElmNum = 0;

        if (CurrentGround != null && CurrentGround.ElmDataAry != null)
        {
            iElmNum = CurrentGround.ElmDataAry.Length;
        }

        if (iElmNum <= 0)
        {
            return;
        }

        for (int i = 0; i < iElmNum; i++)
        {
            CurrentGround.ElmDataAry[i].DoUpdateShowState(rScreenAvailable);
        }
    }

    public void DoSetActiveMovieElm(bool bActive)
    {
        // Uses the element count from the last visibility pass.
        for (int i = 0; i < iElmNum; i++)
        {
            g_Func.SetGOActive(CurrentGround.ElmDataAry[i].GetShowObj(), bActive);
        }
    }

    public void AddToCallDownloadNameList(string strDownFileName)
    {
        // Names are listed once each so OnDestroy cancels each download once.
        if (!strDownloadElmPath.Contains(strDownFileName))
        {
            strDownloadElmPath.Add(strDownFileName);
        }
    }

    // 更新角色外觀裝備
    public void UpdateRoleFace()
    {
        // Hides all equipment, applies slots 1 to 6 again (appearance code when set, otherwise
        // item ID), then sets the current pose again so the new look is drawn.
        m_RoleAction.SetEquipShowNone();

        if (WL.InGamePlayer != null)
        {
            ushort code = 0;

            for (int i = 1; i <= 6; i++)
            {
                if (WL.InGamePlayer.Equip[i].Modeling > 0)
                {
                    code = WL.InGamePlayer.Equip[i].Modeling;
                }
                else if (WL.InGamePlayer.Equip[i].Modeling == 0)
                {
                    code = WL.InGamePlayer.Equip[i].ID;
                }

                m_RoleAction.SetEquip(WL.InGamePlayer.Sex, code);
            }
        }

        m_RoleAction.SetPose(m_RoleAction.CurrPose);
    }

    private void OnEnable()
    {
        // Forced camera placement when the map is enabled. It returns early until ground data and
        // the role exist.
        AdjCamera(true);
        // The joystick events are static and keep this component reachable while subscribed, so
        // OnDisable removes the same three handlers.
        Joystick.On_JoystickHolding += Joystick_On_JoystickHolding;
        Joystick.On_JoystickMoveStart += Joystick_On_JoystickMoveStart;
        Joystick.On_JoystickMoveEnd += Joystick_On_JoystickMoveEnd;
    }

    private void OnDisable()
    {
        Joystick.On_JoystickHolding -= Joystick_On_JoystickHolding;
        Joystick.On_JoystickMoveStart -= Joystick_On_JoystickMoveStart;
        Joystick.On_JoystickMoveEnd -= Joystick_On_JoystickMoveEnd;
    }

    private void Joystick_On_JoystickMove(Joystick joystick)
    {
    }

    private void Joystick_On_JoystickMoveStart(Joystick joystick)
    {
        // Only the NGUI joystick is handled. The throttle interval is the axis sum divided by 5,
        // one fifth of the value used while holding.
        if (joystick.JoystickName == "NguiJoystick")
        {
            if (g_Func.IsOnTime(JoystickUpdateTime, (Mathf.Abs(joystick.JoystickAxis.x) + Mathf.Abs(joystick.JoystickAxis.y)) / 5f))
            {
                UICamera.Notify(Joystick.Instance.gameObject, "OnDragStart", null);
                // Axis values from -1 to 1 become a screen point around the centre. On 1920x1080,
                // axis (0.5,-0.5) gives pixel (1440, 270). Screen.width / 2 is integer division.
                UICamera.lastWorldPosition = UICamera.currentCamera.ScreenToWorldPoint(new UnityEngine.Vector3(joystick.JoystickAxis.x * Screen.width / 2f + Screen.width / 2, joystick.JoystickAxis.y * Screen.height / 2f + Screen.height / 2, 0f));
                PressDo(true);
                JoystickUpdateTime = Time.time;
            }
        }
    }

    private void Joystick_On_JoystickMoveEnd(Joystick joystick)
    {
    }

    private void Joystick_On_JoystickHolding(Joystick joystick)
    {
        // Sent on every hold event, before the joystick name and throttle are checked.
        UICamera.Notify(Joystick.Instance.gameObject, "OnPress", true);

        if (joystick.JoystickName == "NguiJoystick")
        {
            if (g_Func.IsOnTime(JoystickUpdateTime, Mathf.Abs(joystick.JoystickAxis.x) + Mathf.Abs(joystick.JoystickAxis.y)))
            {
                UICamera.lastWorldPosition = UICamera.currentCamera.ScreenToWorldPoint(new UnityEngine.Vector3(joystick.JoystickAxis.x * Screen.width / 2f + Screen.width / 2, joystick.JoystickAxis.y * Screen.height / 2f + Screen.height / 2, 0f));
                PressDo(true);
                JoystickUpdateTime = Time.time;
            }
        }
    }

    private void doJoystickHolding()
    {
        // Runs 0.33 s after a press unless ReleaseDo cancelled it. It places the joystick at the
        // press point and marks it as held.
        if (!Joystick.Instance.IsHolding)
        {
            Joystick.Instance.transform.position = UICamera.lastWorldPosition;
            Joystick.Instance.IsHolding = true;
        }
    }

    private void LoadMiniMap()
    {
        UIHandle.UI_MiniMapForm.LoadMiniMap();
    }

    public List<UISpriteAnimation2> UISpriteAni2 { get; set; }

    public void AddUISpriteAni2(UISpriteAnimation2 uiSpriteAni2, UISprite uiSprite, float fGapTime)
    {
        // Created on first use; AddUISpriteArray then appends the matching sprite and timing
        // entries at the same index.
        if (UISpriteAni2 == null)
        {
            UISpriteAni2 = new List<UISpriteAnimation2>();
        }

        UISpriteAni2.Add(uiSpriteAni2);
        AddUISpriteArray(uiSprite, fGapTime);
    }

    public void ClearSceneElm()
    {
        // Clears every parallel animation list together so the indices stay aligned, recreating
        // any list that is null.
        if (UISpriteAni2 == null)
        {
            UISpriteAni2 = new List<UISpriteAnimation2>();
        }

        UISpriteAni2.Clear();

        if (m_uiSprites == null)
        {
            m_uiSprites = new List<UISprite>();
        }

        m_uiSprites.Clear();

        if (m_fGapTimes == null)
        {
            m_fGapTimes = new List<float>();
        }

        m_fGapTimes.Clear();

        if (m_fLastTimes == null)
        {
            m_fLastTimes = new List<float>();
        }

        m_fLastTimes.Clear();

        if (m_bFrames == null)
        {
            m_bFrames = new List<byte>();
        }

        m_bFrames.Clear();
        m_iuiSpriteIdx = 0;
    }

    // 時間到則換下一格
    private bool CheckChangeFrame(int iIdx, float fGapTime, int iMaxFrame)
    {
        try
        {
            // Advances the element's frame once its gap has passed, wrapping at iMaxFrame.
            // Example: gap 0.2, last 10.0 and now 10.25 move the frame on and set last to 10.25;
            // with 4 names, frame 3 wraps to 0.
            m_fGap = m_fNowTime - m_fLastTimes[iIdx];

            if (m_fGap >= fGapTime)
            {
                m_fLastTimes[iIdx] = m_fNowTime;
                m_bFrames[iIdx]++;

                if (m_bFrames[iIdx] >= iMaxFrame)
                {
                    m_bFrames[iIdx] = 0;
                }

                return true;
            }

            return false;
        }
        catch (Exception e)
        {
            WL.DebugLog.AddErrLog(this, e);
            return false;
        }
    }

    private void AddUISpriteArray(UISprite uiSprite, float fGapTime)
    {
        try
        {
            // Stops adding once the count would reach int.MaxValue.
            if (m_iuiSpriteIdx + 1 == int.MaxValue)
            {
                return;
            }

            if (uiSprite != null)
            {
                m_uiSprites.Add(uiSprite);
                m_fGapTimes.Add(fGapTime);

                // 與第一個同步
                if (m_fLastTimes.Count == 0)
                {
                    m_fLastTimes.Add(0f);
                }
                else
                {
                    m_fLastTimes.Add(m_fLastTimes[0]);
                }

                if (m_bFrames.Count == 0)
                {
                    m_bFrames.Add(0);
                }
                else
                {
                    m_bFrames.Add(m_bFrames[0]);
                }

                m_iuiSpriteIdx++;
            }
        }
        catch (Exception e)
        {
            WL.DebugLog.AddErrLog(this, e);
        }
    }

    // 場景元素動畫
    private void UpdateSpriteAni()
    {
        if (m_uiSprites == null || m_uiSprites.Count == 0)
        {
            return;
        }

        // realtimeSinceStartup keeps counting when Time.timeScale is 0, so element animation keeps
        // running while the game is paused.
        m_fNowTime = Time.realtimeSinceStartup;

        for (m_iTempIdx = 0; m_iTempIdx < m_uiSprites.Count; m_iTempIdx++)
        {
            // Indices beyond any of the parallel lists are skipped, so a list that fell out of
            // step cannot throw here.
            if (m_iTempIdx >= UISpriteAni2.Count)
            {
                continue;
            }

            if (m_iTempIdx >= m_fGapTimes.Count)
            {
                continue;
            }

            if (m_iTempIdx >= m_bFrames.Count)
            {
                continue;
            }

            if (UISpriteAni2[m_iTempIdx].isPlaying && CheckChangeFrame(m_iTempIdx, m_fGapTimes[m_iTempIdx], UISpriteAni2[m_iTempIdx].SpriteNames.Count))
            {
                // The sprite name is set only for frames below the animation's frame count, though
                // the wrap uses the count of sprite names.
                if (m_bFrames[m_iTempIdx] < UISpriteAni2[m_iTempIdx].frames)
                {
                    m_uiSprites[m_iTempIdx].spriteName = UISpriteAni2[m_iTempIdx].SpriteNames[m_bFrames[m_iTempIdx]];
                }

                if (UISpriteAni2[m_iTempIdx].AutoSnap)
                {
                    m_uiSprites[m_iTempIdx].MakePixelPerfect();
                }
            }
        }
    }

    // 懸浮地形時底圖跟著鏡頭移動
    private void UpdateTransformMapPos(UnityEngine.Vector3 vPos)
    {
        // Parallax for suspended land: the ground object moves against the camera, each axis only
        // once the camera is past half a view from the map's edge. Example with HalfAdjW 640, AdjW
        // 1280 and map width 6000: camera x 1000 gives 360, x 2000 gives 1000, x 5000 gives
        // 5000+640-2912-88 = 2640.
        if (eLandType == E_LandType.Piece_SuspensionLava || eLandType == E_LandType.Piece_SuspensionWater)
        {
            if (vPos.x - CameraManager.HalfAdjW > 0)
            {
                fGround_PosX = vPos.x + CameraManager.AdjW;

                // This holds for camera x up to twice HalfAdjW; there the ground trails the camera
                // by half a view.
                if (vPos.x - vPos.x / 2f <= CameraManager.HalfAdjW)
                {
                    fGround_PosX = vPos.x - CameraManager.HalfAdjW;
                }
                else if (fGround_PosX <= CurrentGround.iMapWidth)
                {
                    // The middle range moves the ground at half the camera's speed.
                    fGround_PosX = vPos.x / 2f;
                }
                else if (CurrentGround.iMapWidth > CameraManager.AdjW)
                {
                    fGround_PosX = vPos.x + CameraManager.HalfAdjW - 2912f + (5824 - CurrentGround.iMapWidth) / 2f;
                }
                else
                {
                    fGround_PosX = 0f;
                }
            }

            if (-vPos.y - CameraManager.HalfAdjH > 0)
            {
                // The same steps for the vertical axis, using the camera's y made positive.
                fGround_PosY = -vPos.y + CameraManager.AdjH;

                if (-vPos.y - -vPos.y / 2f <= CameraManager.HalfAdjH)
                {
                    fGround_PosY = -vPos.y - CameraManager.HalfAdjH;
                }
                else if (fGround_PosY <= CurrentGround.iMapHeight)
                {
                    fGround_PosY = -vPos.y / 2f;
                }
                else if (CurrentGround.iMapHeight > CameraManager.AdjH)
                {
                    fGround_PosY = -vPos.y + CameraManager.HalfAdjH - 1600f + (3200 - CurrentGround.iMapHeight) / 2f;
                }
                else
                {
                    fGround_PosY = 0f;
                }
            }

            vPos.x = fGround_PosX;
            vPos.y = -fGround_PosY;
            // Only x and y come from the offsets computed here. z keeps the camera's own value,
            // and the offset y is negated back into local space.
            GroundObj.transform.localPosition = vPos;
        }
    }

    // 動畫中關閉場景燈光
    private void InMovieCheck()
    {
        // Looks for the light object by name and hides it while a movie plays; does nothing once
        // SceneLightAnim is known, since Update handles it then.
        if (SceneLightAnim == null)
        {
            COneSceneData sceneData = default(COneSceneData);

            if (WL.InGamePlayer != null)
            {
                DataMgrs.SceneData.FindOne(WL.InGamePlayer.SceneNum, out sceneData);
            }

            if (sceneData.SceneLightId != 0)
            {
                GameObject goLight = GameObject.Find("SceneLight");

                if (goLight != null)
                {
                    SceneLightAnim = goLight.GetComponent<UISpriteAnimation>();

                    if (SceneLightAnim != null)
                    {
                        g_Func.SetGOActive(SceneLightAnim.gameObject, false);
                    }
                }
            }

            InMovieChecked = true;
        }
    }

    public void StartingMovieSet()
    {
        // Hides the light when a movie starts, if the animation is known.
        if (SceneLightAnim != null)
        {
            g_Func.SetGOActive(SceneLightAnim.gameObject, false);
        }
    }

    private float GetDistance(UnityEngine.Vector3 vStart, UnityEngine.Vector3 vEnd)
    {
        // Euclidean distance in x and y only; (0,0) to (3,4) gives 5.
        return Mathf.Pow(Mathf.Pow(vEnd.x - vStart.x, 2f) + Mathf.Pow(vEnd.y - vStart.y, 2f), 0.5f);
    }

    public void DoMapRefresh()
    {
        // Forces a load refresh on the next frame at the last recorded position, even when that
        // request matches the previous one.
        m_bFrameNeedMapRefresh = true;
        m_bRefreshNeedLoad = true;
    }
}
