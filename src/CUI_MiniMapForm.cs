/*
 * Drives the in-game mini map panel. It binds to a scene object already in place, finds its
 * widgets there, then takes the map atlas for the current ground from the cache or starts a
 * download for it; once the atlas is set, it shows the map and places icons on it. Scene positions
 * are scaled onto the map by RatioX and RatioY, which are refreshed as a side effect of reading
 * MapSize_X and MapSize_Y, and are measured from the map's right edge. Sign icons for NPCs, doors
 * and mines are cloned from the hidden Door sprite and tracked in shared collections keyed by
 * category and index; chosen NPC models, other dungeon players' heads and maze door arrows get
 * sprites of their own. Update_MiniMap is meant to run repeatedly to move heads and apply pending
 * sign changes, map clicks are turned back into scene coordinates for path finding, and LogoutDo
 * destroys everything that was built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Type;
using Game.Download;
using Game.Type.Role;
using Game.Utility;

/// <summary>
/// 小地圖 Form
/// </summary>
public class CUI_MiniMapForm : CBaseForm
{
    #region 常數欄

    /// <summary>
    /// Depth given to the own head sprite and to every other player's head sprite created in
    /// OtherPlayerIntoDup and ShowOtherPlayersHead.
    /// </summary>
    private const byte C_HeadDepth = 10;
    /// <summary>
    /// Also added back in MiniMapPos_To_MapPos so that a click is measured against the same shifted
    /// head position.
    /// </summary>
    private const int C_OffsetY = 32;	//人物頭像上移32

    private const string C_SpriteHeadName = "04-1";
    /// <summary>
    /// Prefix joined with an item's SignIcon number to pick its sign sprite; for example, SignIcon
    /// 3 gives "Icon_Sign_3".
    /// </summary>
    private const string C_SpriteDoor_Title = "Icon_Sign_";
    /// <summary>
    /// Sprite the Door template is reset to at the start of each ShowSignIcon pass, before each
    /// item swaps in its own sprite.
    /// </summary>
    private const string C_SpriteDoor5 = "Icon_Sign_5";
    /// <summary>
    /// Joined with the body to name the arrow sprite; the title alone is the name prefix for the
    /// arrow animation frames.
    /// </summary>
    private const string C_SpriteDoorImg_Title = "Btn_ArrowDn_2";
    private const string C_SpriteDoorImg_Body  = "-01";
    /// <summary>
    /// Name prefixes for cloned sign icons; with the index they form the names kept in
    /// strSignIconList, so NPC 7 becomes "MapNpc_7".
    /// </summary>
    private const string C_MapNpc = "MapNpc_";
    private const string C_Door = "Door_";
    private const string C_Mine = "Mine_";
    private const string C_Label_DupRemainTime = "Label_DupRemainTime";
    /// <summary>
    /// Passed as framesPerSecond to each door arrow animation and as the gap value to
    /// MapManage.AddUISpriteAni2.
    /// </summary>
    private const float C_GapTime = 0.5f;
    #endregion

    #region parameter
    private UISprite uisprite_MiniMap;		// 地圖本身
    private UISprite uisprite_Head;			// 人物頭像
    private UISprite uisprite_Door;			// 門
    private UISprite uisprite_Mission;		// 任務目標
    private UISprite msp_MazeFrame;         // 迷宮地圖註記底圖
    /// <summary>
    /// Collider on the map sprite; SetMiniMap resizes it to the full map so the whole image
    /// receives clicks.
    /// </summary>
    private BoxCollider boxcollider;

    /// <summary>
    /// Minimize and restore buttons; ShowState shows the minimize button in Normal mode and the
    /// restore button in Mini mode.
    /// </summary>
    private Transform traMinimize;
    private Transform traWindows;
    private UIButton Btn_Minimize;
    private UIButton Btn_Windows;

    private UILabel m_Label_DupRemainTime;

    private UIAtlas MiniMapAtlas;	//地圖圖集

    // 地圖實際大小
    private float m_fMapSizeX;
    /// <summary>
    /// Reading this also recomputes RatioX as the map sprite width divided by the ground width; for
    /// example, 256 / 2048 = 0.125 map pixels per scene unit. Expressions read MapSize_X before
    /// RatioX, so C#'s left-to-right evaluation refreshes the ratio first. With no map sprite, the
    /// cached width is returned and the ratio stays unchanged.
    /// </summary>
    public float MapSize_X {
        get {
            if (uisprite_MiniMap != null)
            {
                if (m_fMapSizeX != uisprite_MiniMap.localSize.x) {
                    m_fMapSizeX = uisprite_MiniMap.localSize.x;
                }

                if (WL.GameManager.MapManage.CurrentGround != null)
                {
                    float fRatio = ((float)m_fMapSizeX / WL.GameManager.MapManage.CurrentGround.iMapWidth);
                    if (RatioX != fRatio)
                    {
                        RatioX = fRatio;
                    }
                }
            } 

            return m_fMapSizeX;
        }
    }
    private float m_fMapSizeY;
    /// <summary>
    /// Works like MapSize_X for height and RatioY. RatioY is refreshed only when this getter is
    /// read, as SetMiniMap does when it sizes the collider.
    /// </summary>
    public float MapSize_Y {
        get {
            if (uisprite_MiniMap != null) {

                if (m_fMapSizeY != uisprite_MiniMap.localSize.y) {
                    m_fMapSizeY = uisprite_MiniMap.localSize.y;
                }

                if (WL.GameManager.MapManage.CurrentGround != null) {
                    float fRatio = ((float)m_fMapSizeY / (float)WL.GameManager.MapManage.CurrentGround.iMapHeight);
                    if (m_fRatioY != fRatio) {
                        RatioY = fRatio;
                    }
                }
            }

            return m_fMapSizeY;
        }
    }

    // 比例
    private float m_fRatioX;
    public float RatioX {
        get { return m_fRatioX; }
        private set { m_fRatioX = value; }
    }
    private float m_fRatioY;
    public float RatioY {
        get { return m_fRatioY; }
        private set { m_fRatioY = value; }
    }

    // 顯示控制
    private bool m_bIsShow;
    /// <summary>
    /// Switches only the whole FShowObj on or off; ShowState decides which parts inside it are
    /// visible.
    /// </summary>
    public bool IsShow {
        get { return m_bIsShow; }
        set {
            if (value)
            {
                if (FShowObj != null) FShowObj.SetActive(true);
            }
            else
            {
                if (FShowObj != null) FShowObj.SetActive(false);
            }
            m_bIsShow = value;
        }
    }

    // 是否需重建小地圖顯示
    private bool m_bUpdateSignIcon;
    /// <summary>
    /// While true, Update_MiniMap reruns ShowSignIcon on each call; ShowSignIcon clears it once
    /// NowScene.MiniMapInfoSave is empty.
    /// </summary>
    public bool UpdateIconSign {
        get { return m_bUpdateSignIcon; }
        set { m_bUpdateSignIcon = value; }
    }

    private bool m_bIsFight;	//是否戰鬥中？戰鬥中不顯示NPC名稱
    public bool IsFight
    {
        get { return m_bIsFight; }
        set { m_bIsFight = value; }
    }

    /// <summary>
    /// Normal shows the map and the minimize button; Mini hides the map and shows the restore
    /// button. Only the two button handlers change it.
    /// </summary>
    E_MiniMapFormKind m_MiniMapFormState = E_MiniMapFormKind.Normal;
    public E_MiniMapFormKind FormKind {
        get { return m_MiniMapFormState; }
        private set { m_MiniMapFormState = value; }
    }

    private Cplayer m_cIngamePlr = null;
    /// <summary>
    /// Lazily caches WL.InGamePlayer. Unity's bool test treats a destroyed player as missing, so a
    /// fresh one is fetched; DoReset drops the cache so the next read fetches again.
    /// </summary>
    private Cplayer MainPlayer {
        get {
            if (!m_cIngamePlr) { m_cIngamePlr = WL.InGamePlayer; }
            return m_cIngamePlr;
        }
    }

    public void DoReset() {
        m_cIngamePlr = null;
    }
    /// <summary>
    /// 當前需要下載地圖的路徑
    /// </summary>
    List<string> strDownloadMiniMapPath = new List<string>();
    /// <summary>
    /// 目前已下載顯示小地圖物件的名單
    /// </summary>
    List<string> strSignIconList = new List<string>();
    /// <summary>
    /// 目前地圖上NPC物件
    /// </summary>
    Dictionary<int, GameObject> dicSignIconGObj = new Dictionary<int, GameObject>();
    /// <summary>
    /// 目前地圖上NPC物件的Dictionary Key值
    /// </summary>
    List<int> iDicKey = new List<int>();

    //暫存物件
    GameObject tempObj = null;
    /// <summary>
    /// Scratch fields shared by ShowSignIcon, ShowDoorPoint and DestoryDicObj; each method
    /// overwrites them, so no value carries meaning between calls.
    /// </summary>
    UISpriteAnimation2 tempSprAni2 = null;
    float fTempX = 0;
    float fTempY = 0;
    int iTempMax = 0;
    /// <summary>
    /// Keys are laid out as (category &lt;&lt; 16) + index, with 1 for an NPC, 2 for a door, 3 for
    /// a mine and 4 for a door arrow; for example, door 5 is 131072 + 5 = 131077.
    /// NowScene.MiniMapInfoSave uses the same keys for its pending sign values.
    /// </summary>
    int iTempDicKey;
    byte byTempDicValue;
    string strTempName = string.Empty;
    #endregion

    #region 小地圖上NPC物件處理

    /// <summary>
    /// Pool of NPC model sprites grouped by the role atlas name they display, so one finished
    /// download can fill every sprite waiting on that atlas.
    /// </summary>
    private Dictionary<string, List<CMiniMapMNpcObj>> m_MNpcObjList = new Dictionary<string, List<CMiniMapMNpcObj>>();
    private Dictionary<string, List<CMiniMapMNpcObj>>.Enumerator m_tmplist;
    /// <summary>
    /// NPC ids allowed on the map; Awake fills it, and DownloadMNpcObj ignores any NPC whose id is
    /// not listed.
    /// </summary>
    private List<UInt16> m_MNpcIDList = new List<UInt16>();

    /// <summary>
    /// Pairs a pooled map sprite with its NPC's scene position, taken when the sprite was set up.
    /// SetMNpcObjSize maps that stored position onto the map, so the sprite does not follow the
    /// NPC's later movement.
    /// </summary>
    public class CMiniMapMNpcObj
    {
        /// <summary>
        /// 小地圖物件
        /// </summary>
        public UISprite m_Obj;
        /// <summary>
        /// 物件一開始的X值
        /// </summary>
        public float fObjInitPosX;
        /// <summary>
        /// 物件一開始的Y值
        /// </summary>
        public float fObjInitPosY;
        public CMiniMapMNpcObj()
        {
            m_Obj = null;
            fObjInitPosX = 0;
            fObjInitPosY = 0;
        }
    }
    #endregion

    #region override    
    //覆寫的成員, 有些是base中宣告 virtual, 有些是override, 皆為可覆寫類型.
    public override string MyObjName { get { return "Form_MiniMap"; } }

    /// <summary>
    /// Fills the allowed NPC id list. DownloadMNpcObj checks ids against it, so adding an id here
    /// is enough to let that NPC's model appear.
    /// </summary>
    void Awake()
    {
        #region 設定需要顯示的小地圖NPC物件
        //巴利惡
        m_MNpcIDList.Add(19052);
        //巨型水猽
        m_MNpcIDList.Add(19058);
        //暗黑火猽
        m_MNpcIDList.Add(19059);
        //暗黑魔猽
        m_MNpcIDList.Add(19060);
        //暗黑賤猽
        m_MNpcIDList.Add(19061);
        //信徒
        m_MNpcIDList.Add(19069);
        //夗魁
        m_MNpcIDList.Add(19070);
        //傭兵
        m_MNpcIDList.Add(19071);
        
        //銀盔男戰士
        m_MNpcIDList.Add(19312);
        //銀盔女戰士
        m_MNpcIDList.Add(19313);
        #endregion
    }
	/// <summary>
	/// 初始化
	/// </summary>
    public override	void	OnCreateDo(){
        //搞到初始化都會設為隱藏
        this.Visible = true;
        // Without FShowObj no widget can be looked up, so setup stops here and every widget field
        // stays null.
        if (FShowObj == null)
            return;

        //預設隱藏小地圖
        this.IsShow = false;
        //清除小地圖顯示物件下載完成名單
        strSignIconList.Clear();
        
        Transform traTemp;

        // The map sprite and everything under it start hidden; SetMiniMap and ShowState turn them
        // on once an atlas is assigned.
        traTemp = FShowObj.transform.Find("MiniMap");   //讀地圖抬頭
        if (traTemp != null) {
            uisprite_MiniMap = traTemp.GetComponent<UISprite>();
			boxcollider = traTemp.GetComponent<BoxCollider>();
            traTemp.gameObject.SetActive(false);
            //地圖加入 button
            UIButton MapPicButton = g_Func.AddComponent<UIButton>(uisprite_MiniMap.gameObject);
            // Old handlers are cleared before the new one is added, so a repeated OnCreateDo
            // leaves the map with a single click handler that routes to DoClickMapPic.
            MapPicButton.onClick.Clear();
            MapPicButton.onClick.Add(new EventDelegate(this, "DoClickMapPic"));

            traTemp = uisprite_MiniMap.transform.FindChild("Head");
            if (traTemp != null) {
                uisprite_Head = traTemp.GetComponent<UISprite>();
                if (uisprite_Head != null) {
                    //暫時預設在人物的上面
                    uisprite_Head.depth = C_HeadDepth;
                }
            }
            
            // The Door child stays hidden itself; it serves as the template that is cloned for
            // every sign icon and door arrow.
            traTemp = uisprite_MiniMap.transform.FindChild("Door");
            if (traTemp != null) {
                uisprite_Door = traTemp.GetComponent<UISprite>();
                uisprite_Door.gameObject.SetActive(false);
            }

            traTemp = uisprite_MiniMap.transform.FindChild("Mission");
            if (traTemp != null) {
                uisprite_Mission = traTemp.GetComponent<UISprite>();
                uisprite_Mission.gameObject.SetActive(false);
            }

            msp_MazeFrame = g_Func.GetChildComponent<UISprite>(uisprite_MiniMap.gameObject, "MazeFrame");
            g_Func.SetGOActive(msp_MazeFrame, false);

            if (uisprite_MiniMap)
            {
                m_Label_DupRemainTime = g_Func.GetChildComponent<UILabel>(uisprite_MiniMap.gameObject, C_Label_DupRemainTime);
            }

            g_Func.SetGOActive(m_Label_DupRemainTime, false);
        }

        traTemp = FShowObj.transform.Find("Btn_Minimize");  //讀Button抬頭
        if (traTemp != null) {
            traMinimize = traTemp;
            Btn_Minimize = traTemp.GetComponent<UIButton>();
            // Both button handlers only change FormKind and call ShowState.
            Btn_Minimize.onClick.Add(new EventDelegate(new EventDelegate.Callback(ClickMinimize)));
            traTemp.gameObject.SetActive(false);
        }
        traTemp = FShowObj.transform.Find("Btn_Windows");
        if (traTemp != null) {
            traWindows = traTemp;
            Btn_Windows = traTemp.GetComponent<UIButton>();
            Btn_Windows.onClick.Add(new EventDelegate(new EventDelegate.Callback(ClickOpenWindows)));
            traTemp.gameObject.SetActive(false);
        }

        // Sets the own head sprite from the current player; if no player is available yet, the
        // head keeps whatever sprite it already had.
        SetHeadPic(MainPlayer, uisprite_Head);  //傳送人物性別&人物頭像編號
    }
    public override void Disappear()
    {
        // The cached player is dropped first, so a later MainPlayer read picks up whichever player
        // is current at that time.
        DoReset();
        base.Disappear();
    }

    /// <summary>
    /// Binds to a scene object named Form_MiniMap that is already in place instead of downloading
    /// one; returns true even when none is found, which leaves FShowObj null.
    /// </summary>
    protected override bool TryLoadShowObj(COneDownloadRec cDown)
    {
        //預設
        GameObject go = null;
        go = GameObject.Find(MyObjName);
        //如果有該物件，就直接將它關聯到ShowObj。
        if (go != null)
        {
            FShowObj = go;
        }
        return true;
    }  

    public override void OnShowStateChange()
    {

    }

    void ClickMinimize() {
        FormKind = E_MiniMapFormKind.Mini;
        ShowState();
    }

    void ClickOpenWindows() {
        FormKind = E_MiniMapFormKind.Normal;
        ShowState();
    }

    #endregion
    #region 小地圖的下載設定
    /// <summary>
    /// Finishes the display once an atlas is available: it applies the sprite, sizes the collider,
    /// handles the maze frame and the dungeon timer, then turns the map on. IsShow must be true
    /// before Update_MiniMap runs, because that method returns at once otherwise; ShowState then
    /// rebuilds the icons when the form is in Normal mode.
    /// </summary>
    void SetMiniMap(UIAtlas uiAtlas,string strDownloadMiniMapName)
    {
        //如果未設定顯示小地圖
        if (uisprite_MiniMap == null)
        {
            return;
        }
        uisprite_MiniMap.atlas = uiAtlas;
        uisprite_MiniMap.spriteName = strDownloadMiniMapName;
        // MakePixelPerfect sizes the sprite to its image, so the MapSize reads below, and the
        // ratios they refresh, match this map.
        uisprite_MiniMap.MakePixelPerfect();
        //設定碰撞範圍
        if (boxcollider != null)
        {
            // The collider is centred at minus half the size on both axes, so the map extends left
            // and down from its pivot; a 256x192 map gets centre (-128, -96).
            boxcollider.center = new Vector3(-MapSize_X / 2, -MapSize_Y / 2);
            boxcollider.size = new Vector3(MapSize_X, MapSize_Y);
        }

        if (msp_MazeFrame)
        {
            bool bInMazeMap = Game.Logic.NowScene.CurrMap != null && Game.Logic.NowScene.CurrMap.IsMazeGround;

            if (bInMazeMap && uisprite_MiniMap)
            {
                // The maze frame is two pixels larger than the map in each dimension.
                msp_MazeFrame.width = uisprite_MiniMap.width + 2;
                msp_MazeFrame.height = uisprite_MiniMap.height + 2;

                if (m_Label_DupRemainTime)
                {
                    // Places the timer 12 units below the map's bottom edge; the label is shown
                    // only while the player's dungeon status is Playing.
                    m_Label_DupRemainTime.transform.localPosition = new Vector3(-10.0f, -(uisprite_MiniMap.height + 12.0f), m_Label_DupRemainTime.transform.localPosition.z);

                    Cplayer cPlayer = WL.InGamePlayer;
                    if (cPlayer != null)
                    {
                        if (cPlayer.DupStatus.Status == (byte)E_DmStatus.Playing)
                        {
                            g_Func.SetGOActive(m_Label_DupRemainTime, true);
                        }
                        else
                        {
                            g_Func.SetGOActive(m_Label_DupRemainTime, false);
                        }
                    }

                    // Reapplies the last stored minutes, so a remaining time set before the map
                    // loaded still appears on the label.
                    SetDupRemainTimeShow(m_iRemainMins);
                }
            }

            // The frame is visible only on maze grounds and hidden on every other map.
            g_Func.SetGOActive(msp_MazeFrame, bInMazeMap);
        }

        
        //開啟小地圖
        IsShow = true;
        Update_MiniMap();
        ShowState();
    }
    /// <summary>
    /// 開始下載小地圖
    /// </summary>
    public void LoadMiniMap()
    {
        // 顯示物件 (場景中的 Form_MiniMap) 在第一次載入地圖時取得, 物件與按鈕才設定好
        if (FShowObj == null) LoadShowObj(null);
        //預設不開啟小地圖
        IsShow = false;
        // Hides the panel first, so the previous map stays off while the new one loads, and stays
        // off if this ground gets no map.
        ShowState();
        if (MainPlayer == null) { return; }

        // Room and city land types return here with the panel still hidden.
        E_LandType byLandType = Game.Data.DataMgrs.SceneData.GetLandType(MainPlayer.SceneNum);
        //主城與安全區域不需要開啟小地圖
        if (byLandType == E_LandType.InRoom || byLandType == E_LandType.InCity)
        {
            return;
        }

        string strDownloadMiniMapName;
        string strAtlasMiniMapName;
        int iGroundValue = Game.Logic.NowScene.GroundNo;
        // The ground number serves as both the atlas cache key and the sprite name; ground 1203
        // looks up "1203" and downloads "Atlas_MiniMap_1203".
        strDownloadMiniMapName = iGroundValue.ToString();
        //查詢是否有效

        MiniMapAtlas = WL.GameManager.AtlasManager.GetAtlas_MiniMap(strDownloadMiniMapName);
        strAtlasMiniMapName = "Atlas_MiniMap_" + strDownloadMiniMapName;
        //如果已經有地圖
        if (MiniMapAtlas != null)
        {
            SetMiniMap(MiniMapAtlas, strDownloadMiniMapName);
        }
        else
        {
            // AfterAtlasDownloadDo expects a name in this "Atlas_MiniMap_" plus ground form to
            // recover the key.
            WL.CallDownload(strAtlasMiniMapName, "MiniMap/", (int)E_PrefabUseType.MiniMap);
            //如果名單中未曾下載過，則加入名單中
            if (!strDownloadMiniMapPath.Contains(strDownloadMiniMapName))
            {
                strDownloadMiniMapPath.Add(strDownloadMiniMapName);
            }
        }
    }
    /// <summary>
    /// 下載完小地圖後顯示物件
    /// </summary>
    /// <param name="strDownloadMiniMapName"></param>
    public void AfterAtlasDownloadDo(string strDownloadMiniMapName)
    {
        // Takes the text after the last occurrence of the prefix, so "Atlas_MiniMap_1203" gives
        // "1203", the same key LoadMiniMap used. If the atlas is still not in the cache, nothing
        // is shown.
        int iCutValue = strDownloadMiniMapName.LastIndexOf("Atlas_MiniMap_");
        string strCutValue = strDownloadMiniMapName.Substring(iCutValue + ("Atlas_MiniMap_").Length);
        MiniMapAtlas = WL.GameManager.AtlasManager.GetAtlas_MiniMap(strCutValue);
        if (MiniMapAtlas != null)
        {
            SetMiniMap(MiniMapAtlas, strCutValue);
        }
    }
    /// <summary>
    /// Applies IsShow and FormKind to the widgets. Only Normal mode rebuilds content, so icons that
    /// changed while the map was minimized appear when it is restored. Order matters here:
    /// ShowSignIcon and ShowDoorPoint each change the Door template's atlas and sprite before they
    /// clone it.
    /// </summary>
    void ShowState()
    {
        if (IsShow)
        {
            switch (FormKind)
            {
                case E_MiniMapFormKind.Normal:
                    if (traMinimize != null) traMinimize.gameObject.SetActive(true);
                    if (uisprite_MiniMap != null) uisprite_MiniMap.gameObject.SetActive(true);
                    if (traWindows != null) traWindows.gameObject.SetActive(false);
                    //顯示人物
                    ShowPlayer();
                    //重建小地圖所需顯示的NPC物件
                    ShowSignIcon();
                    //重建小地圖上的門點資訊
                    ShowDoorPoint();
                    //重建小地圖的NPC物件
                    ShowMNpcObjOnMiniMap();
                    break;
                case E_MiniMapFormKind.Mini:
                    if (traWindows != null) traWindows.gameObject.SetActive(true);
                    if (traMinimize != null) traMinimize.gameObject.SetActive(false);
                    if (uisprite_MiniMap != null) uisprite_MiniMap.gameObject.SetActive(false);
                    break;
            }
        }
        else
        {
            if (traWindows != null) traWindows.gameObject.SetActive(false);
            if (traMinimize != null) traMinimize.gameObject.SetActive(false);
            if (uisprite_MiniMap != null) uisprite_MiniMap.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Places the head at -MapSize_X + x * RatioX and y * RatioY + 32. With width 256, a ratio of
    /// 0.125 on both axes and the role at (1024, -800), the head lands at (-128, -68).
    /// </summary>
    void ShowPlayer()
    {
        //頭像活動
        if (MainPlayer != null && MainPlayer.Role != null && uisprite_Head)
            uisprite_Head.transform.localPosition = new Vector3(-MapSize_X + MainPlayer.Role.gameObject.transform.localPosition.x * RatioX,
                                                                                MainPlayer.Role.gameObject.transform.localPosition.y * RatioY + C_OffsetY);
    }
    /// <summary>
    /// Syncs sign icons for NPCs, doors and mines in three passes of the same shape. Each pass
    /// applies any pending value from MiniMapInfoSave, destroys the icon when the item is hidden or
    /// its SignIcon is 0, and otherwise creates the icon once or moves it. Indices run from 1 to
    /// each count, inclusive.
    /// </summary>
    void ShowSignIcon()
    {
        if (FShowObj == null)
            return;
        //標記圖示的圖集
        uisprite_Door.atlas = WL.GameManager.AtlasManager.GetAtlas_IconSign();
        uisprite_Door.spriteName = C_SpriteDoor5;
        uisprite_Door.MakePixelPerfect();
        //設定NPC是否要顯示
        iTempMax = WL.GameManager.EventManage.NPCCount;
        Game.Type.Role.TMapNpc npc = null;
        for (int i = 1; i <= iTempMax; i++)
        {
            //類別值為1
            iTempDicKey = 1;
            // NPCs are category 1, so NPC 7 has key 65536 + 7 = 65543.
            iTempDicKey = (iTempDicKey << 16) + i;
            npc = Game.Logic.NowScene.MapNpc(i);
            //讀出Dictionary的值
            if (Game.Logic.NowScene.MiniMapInfoSave.ContainsKey(iTempDicKey))
            {
                //取得值
                Game.Logic.NowScene.MiniMapInfoSave.TryGetValue(iTempDicKey, out byTempDicValue);
                //原有值可能為“-1”
                if (npc)
                {
                    // The pending value is removed below whether or not the NPC exists, so it is
                    // consumed in both cases.
                    npc.SignIcon = byTempDicValue;
                }
                //刪除Save list中的值
                Game.Logic.NowScene.MiniMapInfoSave.Remove(iTempDicKey);
            }
            if (npc)
            {
                // Hidden, time-hidden or a sign of 0 each remove the icon and its key, and nothing
                // is created for that index in this pass.
                if (npc.ShowStatus == E_ShowState.TimeHide || npc.ShowStatus == E_ShowState.Hide || npc.SignIcon == 0)
                {
                    if (dicSignIconGObj.ContainsKey(iTempDicKey))
                    {
                        dicSignIconGObj.TryGetValue(iTempDicKey, out tempObj);
                        if (tempObj != null)
                            g_Func.DestroyAndGC(tempObj, false, false, false);
                        dicSignIconGObj.Remove(iTempDicKey);
                        iDicKey.Remove(iTempDicKey);
                    }
                    continue;
                }
            }

            // When npc is null there is no icon to place, so this index is skipped.
            if (!npc)
            {
                continue;
            }
            // The template takes this NPC's sign sprite and its pixel-perfect size before cloning,
            // so both the clone and the centring below use that sprite's width and height.
            uisprite_Door.spriteName = C_SpriteDoor_Title + npc.SignIcon;
            uisprite_Door.MakePixelPerfect();
            //NPC
            strTempName = C_MapNpc + i.ToString();
            //如果未曾產生
            if (!strSignIconList.Contains(strTempName))
            {
                // The clone keeps the template's parent and sprite; its name goes into
                // strSignIconList, so later passes only move it.
                tempObj = Instantiate(uisprite_Door.gameObject) as GameObject;
                tempObj.transform.parent = uisprite_Door.transform.parent;
                tempObj.transform.localScale = Vector3.one;
                tempObj.name = strTempName;

                // Centres the icon on the NPC by subtracting half the sprite size, using integer
                // halves, and negates Y. For example, MapX 400, width 20, ratio 0.125 and a map
                // width of 256 give x = -256 + 390 * 0.125 = -207.25.
                fTempX = (npc.MapX - uisprite_Door.width / 2);
                fTempY = (npc.MapY - uisprite_Door.height / 2);
                tempObj.transform.localPosition = new Vector3(-MapSize_X + fTempX * RatioX, -(fTempY * RatioY) + uisprite_Door.height / 2);
                tempObj.SetActive(true);
                strSignIconList.Add(tempObj.name);
                //新增到索引的dictionary
                if (dicSignIconGObj.ContainsKey(iTempDicKey))
                {
                    dicSignIconGObj[iTempDicKey] = tempObj;
                }
                else
                {
                    dicSignIconGObj.Add(iTempDicKey, tempObj);
                    iDicKey.Add(iTempDicKey);
                }
            }
            else
            {
                // For a name already recorded, the icon is only repositioned, and only when the
                // dictionary still holds an object for the key.
                if (dicSignIconGObj.ContainsKey(iTempDicKey))
                {
                    //將物件位置改變
                    dicSignIconGObj.TryGetValue(iTempDicKey, out tempObj);
                    fTempX = (npc.MapX - uisprite_Door.width / 2);
                    fTempY = (npc.MapY - uisprite_Door.height / 2);
                    tempObj.transform.localPosition = new Vector3(-MapSize_X + fTempX * RatioX, -(fTempY * RatioY) + uisprite_Door.height / 2);
                    dicSignIconGObj[iTempDicKey] = tempObj;
                }
            }
        }                                                                   //NPC 設定完畢

        // Doors follow the NPC pattern, with category 2 and entries read from DoorArray; the Y
        // centring adds half the sprite height instead of subtracting it.
        iTempMax = WL.GameManager.EventManage.DoorCount;                        //門下顯示的提示
        for (int i = 1; i <= iTempMax; i++)
        {
            //類別值為2
            iTempDicKey = 2;
            iTempDicKey = (iTempDicKey << 16) + i;
            //讀出Dictionary的值
            if (Game.Logic.NowScene.MiniMapInfoSave.ContainsKey(iTempDicKey))
            {
                //取得值
                Game.Logic.NowScene.MiniMapInfoSave.TryGetValue(iTempDicKey, out byTempDicValue);
                //原有值可能為“-1”
                WL.GameManager.EventManage.DoorArray[i].SignIcon = byTempDicValue;
                //刪除Save list中的值
                Game.Logic.NowScene.MiniMapInfoSave.Remove(iTempDicKey);
            }
            // A door sign of 0 means no icon, so any existing one is destroyed and its key
            // dropped.
            if (WL.GameManager.EventManage.DoorArray[i].SignIcon == 0)
            {
                if (dicSignIconGObj.ContainsKey(iTempDicKey))
                {
                    dicSignIconGObj.TryGetValue(iTempDicKey, out tempObj);
                    if (tempObj != null)
                        g_Func.DestroyAndGC(tempObj, false, false, false);
                    dicSignIconGObj.Remove(iTempDicKey);
                    iDicKey.Remove(iTempDicKey);
                }
                continue;
            }
            uisprite_Door.spriteName = C_SpriteDoor_Title + WL.GameManager.EventManage.DoorArray[i].SignIcon;
            uisprite_Door.MakePixelPerfect();
            //門
            strTempName = C_Door + i.ToString();
            //如果未曾產生
            if (!strSignIconList.Contains(strTempName))
            {
                tempObj = Instantiate(uisprite_Door.gameObject) as GameObject;
                tempObj.transform.parent = uisprite_Door.transform.parent;
                tempObj.transform.localScale = Vector3.one;
                tempObj.name = strTempName;

                fTempX = (WL.GameManager.EventManage.DoorArray[i].DoorImg.PosX - uisprite_Door.width / 2);
                fTempY = (WL.GameManager.EventManage.DoorArray[i].DoorImg.PosY + uisprite_Door.height / 2);
                tempObj.transform.localPosition = new Vector3(-MapSize_X + fTempX * RatioX, -(fTempY * RatioY) + uisprite_Door.height / 2);
                tempObj.SetActive(true);
                strSignIconList.Add(tempObj.name);
                //新增到索引的dictionary
                if (dicSignIconGObj.ContainsKey(iTempDicKey))
                {
                    dicSignIconGObj[iTempDicKey] = tempObj;
                }
                else
                {
                    dicSignIconGObj.Add(iTempDicKey, tempObj);
                    iDicKey.Add(iTempDicKey);
                }
            }
            else
            {
                if (dicSignIconGObj.ContainsKey(iTempDicKey))
                {
                    //將物件位置改變
                    dicSignIconGObj.TryGetValue(iTempDicKey, out tempObj);
                    fTempX = (WL.GameManager.EventManage.DoorArray[i].DoorImg.PosX - uisprite_Door.width / 2);
                    fTempY = (WL.GameManager.EventManage.DoorArray[i].DoorImg.PosY + uisprite_Door.height / 2);
                    tempObj.transform.localPosition = new Vector3(-MapSize_X + fTempX * RatioX, -(fTempY * RatioY) + uisprite_Door.height / 2);
                    dicSignIconGObj[iTempDicKey] = tempObj;
                }
            }
        }

        // Mines use category 3 and are centred on their grid rectangle; DoorGridX 100,
        // DoorGridWidth 40 and a sprite width of 20 give 100 + 20 - 10 = 110 before scaling.
        iTempMax = WL.GameManager.EventManage.MineCount;
        for (int i = 1; i <= iTempMax; i++)
        {
            //類別值為3
            iTempDicKey = 3;
            iTempDicKey = (iTempDicKey << 16) + i;
            //讀出Dictionary的值
            if (Game.Logic.NowScene.MiniMapInfoSave.ContainsKey(iTempDicKey))
            {
                //取得值
                Game.Logic.NowScene.MiniMapInfoSave.TryGetValue(iTempDicKey, out byTempDicValue);
                //原有值可能為“-1”
                WL.GameManager.EventManage.MineArray[i].SignIcon = byTempDicValue;
                //刪除Save list中的值
                Game.Logic.NowScene.MiniMapInfoSave.Remove(iTempDicKey);
            }
            if (WL.GameManager.EventManage.MineArray[i].SignIcon == 0)
            {
                if (dicSignIconGObj.ContainsKey(iTempDicKey))
                {
                    dicSignIconGObj.TryGetValue(iTempDicKey, out tempObj);
                    if (tempObj != null)
                        g_Func.DestroyAndGC(tempObj, false, false, false);
                    dicSignIconGObj.Remove(iTempDicKey);
                    iDicKey.Remove(iTempDicKey);
                }
                continue;
            }
            uisprite_Door.spriteName = C_SpriteDoor_Title + WL.GameManager.EventManage.MineArray[i].SignIcon;
            uisprite_Door.MakePixelPerfect();
            //寶箱
            strTempName = C_Mine + i.ToString();
            //如果未曾產生
            if (!strSignIconList.Contains(strTempName))
            {
                tempObj = Instantiate(uisprite_Door.gameObject) as GameObject;
                tempObj.transform.parent = uisprite_Door.transform.parent;
                tempObj.transform.localScale = Vector3.one;
                tempObj.name = strTempName;

                fTempX = (WL.GameManager.EventManage.MineArray[i].DoorGridX + WL.GameManager.EventManage.MineArray[i].DoorGridWidth / 2 - uisprite_Door.width / 2);
                fTempY = (WL.GameManager.EventManage.MineArray[i].DoorGridY + WL.GameManager.EventManage.MineArray[i].DoorGridHeight / 2 - uisprite_Door.height / 2);
                tempObj.transform.localPosition = new Vector3(-MapSize_X + fTempX * RatioX,
                                                                                -(fTempY * RatioY) + uisprite_Door.height / 2);
                tempObj.SetActive(true);
                strSignIconList.Add(tempObj.name);
                //新增到索引的dictionary
                if (dicSignIconGObj.ContainsKey(iTempDicKey))
                {
                    dicSignIconGObj[iTempDicKey] = tempObj;
                }
                else
                {
                    dicSignIconGObj.Add(iTempDicKey, tempObj);
                    iDicKey.Add(iTempDicKey);
                }
            }
            else
            {
                if (dicSignIconGObj.ContainsKey(iTempDicKey))
                {
                    //將物件位置改變
                    dicSignIconGObj.TryGetValue(iTempDicKey, out tempObj);
                    fTempX = (WL.GameManager.EventManage.MineArray[i].DoorGridX + WL.GameManager.EventManage.MineArray[i].DoorGridWidth / 2 - uisprite_Door.width / 2);
                    fTempY = (WL.GameManager.EventManage.MineArray[i].DoorGridY + WL.GameManager.EventManage.MineArray[i].DoorGridHeight / 2 - uisprite_Door.height / 2);
                    tempObj.transform.localPosition = new Vector3(-MapSize_X + fTempX * RatioX,
                                                                                    -(fTempY * RatioY) + uisprite_Door.height / 2);
                    dicSignIconGObj[iTempDicKey] = tempObj;
                }
            }
        }
        //如果已經完成
        if (Game.Logic.NowScene.MiniMapInfoSave.Count == 0)
        {
            // Pending values are removed only for the indices visited above, so a key left over
            // keeps UpdateIconSign true, and Update_MiniMap calls this method again.
            UpdateIconSign = false;
        }
    }
    /// <summary>
    /// Per-update refresh: it does nothing while hidden, replays sign icons while UpdateIconSign is
    /// set, then moves the own head and other players' heads. FormKind is not checked, so heads
    /// keep moving while the map is minimized.
    /// </summary>
    public void Update_MiniMap()
    {
        // 目前是否開啟小地圖
        if (IsShow == false)
        {
            return;
        }
        //在尚未讀入小地圖的緩衝時間區重設小地圖
        if (UpdateIconSign)
        {
            ShowSignIcon();
        }
        ShowPlayer();
        ShowOtherPlayersHead();
    }
    /// <summary>
    /// 設定門上的箭頭圖檔
    /// </summary>
    void ShowDoorPoint()
    {
        //只有迷宮地圖才要
        if (WL.GameManager.MapManage.CurrentGround.byMazeKind == 0)
            return;

        // Door arrows appear only on maze grounds, where byMazeKind is not 0. The template is
        // switched to the arrow sprite here, which is why ShowSignIcon resets it on its next pass.
        uisprite_Door.atlas = WL.GameManager.AtlasManager.GetAtlas_IconSign();
        uisprite_Door.spriteName = C_SpriteDoorImg_Title + C_SpriteDoorImg_Body;
        uisprite_Door.MakePixelPerfect();

        iTempMax = WL.GameManager.EventManage.DoorCount;
        for (int i = 1; i <= iTempMax; i++)     //建立多個門圖案小物件
        {
            // Only doors whose ImgKind is 1 or 2 get an arrow, and every other kind is skipped;
            // the position uses the same door formula as the door sign.
            if (WL.GameManager.EventManage.DoorArray[i].DoorImg.ImgKind == 1 || WL.GameManager.EventManage.DoorArray[i].DoorImg.ImgKind == 2)           
            {
                //門
                strTempName = C_Door + i.ToString();
                //類別值為4: 門上的箭頭
                iTempDicKey = (4 << 16) + i;
                // Each door's arrow is made once and recorded in dicSignIconGObj, so DestoryDicObj
                // removes it; when ShowState runs again in Normal mode it is only placed again.
                if (!dicSignIconGObj.TryGetValue(iTempDicKey, out tempObj))
                {
                    tempObj = Instantiate(uisprite_Door.gameObject) as GameObject;
                    tempObj.transform.parent = uisprite_Door.transform.parent;
                    tempObj.transform.localScale = Vector3.one;
                    tempObj.name = strTempName;

                    //設定動態換圖
                    tempSprAni2 = tempObj.AddComponent<UISpriteAnimation2>();
                    tempSprAni2.framesPerSecond = C_GapTime;
                    //設定圖片名稱
                    tempSprAni2.namePrefix = C_SpriteDoorImg_Title;
                    //設定換圖時會調整圖片大小
                    tempSprAni2.AutoSnap = true;
                    //加到動態換圖的容器中
                    if (WL.GameManager != null && WL.GameManager.MapManage != null)
                    {
                        // Registered with MapManage together with the template sprite and the same
                        // gap value.
                        WL.GameManager.MapManage.AddUISpriteAni2(tempSprAni2, uisprite_Door, C_GapTime);
                    }
                    dicSignIconGObj.Add(iTempDicKey, tempObj);
                    iDicKey.Add(iTempDicKey);
                }

                // Runs for new and existing arrows alike, so every Normal-mode ShowState applies
                // the position again with the current ratios.
                fTempX = (WL.GameManager.EventManage.DoorArray[i].DoorImg.PosX - uisprite_Door.width / 2);
                fTempY = (WL.GameManager.EventManage.DoorArray[i].DoorImg.PosY + uisprite_Door.height / 2);

                tempObj.transform.localPosition = new Vector3(-MapSize_X + fTempX * RatioX,
                                                              -(fTempY * RatioY) + uisprite_Door.height / 2);
                tempObj.SetActive(true);
            }
        }
    }
    /// <summary>
    /// 滑鼠點選地圖產生的事件
    /// </summary>
    void DoClickMapPic()
    {
        Vector3 v3NewPos = Vector3.zero;
        // When the conversion fails, for example for a team member or when a widget is missing,
        // the click is ignored.
        if (!MiniMapPos_To_MapPos(ref v3NewPos))
        {
            return;
        }

        if (WL.GameManager)
        {
            //滑鼠有移動的時候要停止任務導航
            if (WL.GameManager.MissionGuide)
            {
                WL.GameManager.MissionGuide.DoStopGuide(true);
            }
            if (WL.GameManager.MapManage != null)
            {
                // Any running mission guidance is stopped before a new A* path is started toward
                // the clicked scene point.
                WL.GameManager.MapManage.UseAStarSearchPath(v3NewPos);
            }
        }
    }

    #endregion
    #region Private-Method
    /// <summary>
    /// 將地圖座標系統轉成遊戲場景的座標系統
    /// </summary>
    private bool MiniMapPos_To_MapPos(ref Vector3 v3NewPos)
    {
        // Returns false with v3NewPos at zero whenever a guard fails; the output means something
        // only when the result is true.
        bool bSucceeed = false;

        v3NewPos = Vector3.zero;

        Cplayer cPlayer = MainPlayer;
        if (cPlayer == null) { return bSucceeed; }
        if (cPlayer.Role == null) { return bSucceeed; }
        if (uisprite_Head == null) { return bSucceeed; }
        if (uisprite_MiniMap == null) { return bSucceeed; }
        if (uisprite_MiniMap.transform.parent == null) { return bSucceeed; }
        if (uisprite_MiniMap.transform.parent.parent == null) { return bSucceeed; }
        if (WL.GameManager == null) { return bSucceeed; }
        if (WL.GameManager.MapManage == null) { return bSucceeed; }
        // Team members, and players with a nonzero byTraOrgIdx while UseTraOrg is false, cannot
        // move by clicking the map.
        if (cPlayer.TeamStatus == E_TeamStatus.Member) { return bSucceeed; }
        if (!cPlayer.UseTraOrg && cPlayer.byTraOrgIdx != 0) { return bSucceeed; }

        //Head實際座標計算
        Transform traTemp = uisprite_MiniMap.transform.parent.parent;
        Vector3 v3TempHeadScale = Vector3.zero;
        // Builds the map origin in the grandparent's space: the grandparent's position divided by
        // its scale, plus the parent's and the map's local positions.
        v3TempHeadScale.x = traTemp.localPosition.x / traTemp.localScale.x;
        v3TempHeadScale.y = traTemp.localPosition.y / traTemp.localScale.y;
        v3TempHeadScale.z = traTemp.localPosition.z / traTemp.localScale.z;
        v3TempHeadScale += uisprite_MiniMap.transform.parent.localPosition + uisprite_MiniMap.transform.localPosition;

        //點選到的地圖區域
        Vector3 v3TempLocalPoint = traTemp.InverseTransformVector(UICamera.lastWorldPosition);
        //透過計算所得到實際對應到的遊戲場景座標
        v3TempLocalPoint = (v3TempHeadScale - v3TempLocalPoint);
        // The offset from the origin to the click is forced to be non-positive on both axes,
        // matching a map that lies left of and below its origin.
        v3TempLocalPoint.x = (v3TempLocalPoint.x > 0)?-v3TempLocalPoint.x : v3TempLocalPoint.x;
        v3TempLocalPoint.y = (v3TempLocalPoint.y > 0) ? -v3TempLocalPoint.y : v3TempLocalPoint.y;

        //之所以要加高度是因為人物頭像上移32單位
        v3TempLocalPoint.y += C_OffsetY;

        //計算該製圖座標往上增加幾個X
        int iIOAddHorizontal = Mathf.FloorToInt((v3TempLocalPoint.x - uisprite_Head.transform.localPosition.x) / RatioX);
        //計算該製圖座標往上增加幾個Y
        int iIOAddVertical = Mathf.FloorToInt((v3TempLocalPoint.y - uisprite_Head.transform.localPosition.y) / RatioY);

        // The map offset from the head is divided by the ratio and floored to whole scene units,
        // then added to the player's position. For a click at x -100, the head at x -128 and a
        // RatioX of 0.125, (28) / 0.125 = 224, so the target is the role's x + 224; a negative
        // value such as -3.5 floors to -4.
        v3TempLocalPoint.x = cPlayer.Role.transform.localPosition.x + iIOAddHorizontal;
        v3TempLocalPoint.y = cPlayer.Role.transform.localPosition.y + iIOAddVertical;
        //設定深度為0，才能做侵入點檢查
        v3TempLocalPoint.z = 0;
        v3NewPos = v3TempLocalPoint;
        bSucceeed = true;
        return bSucceeed;
    }
    #endregion

    /// <summary>
    /// Tears down everything built for the map: sign icons and arrows, the atlas reference, the
    /// cached player, NPC model sprites and other players' heads, so the next LoadMiniMap starts
    /// empty.
    /// </summary>
    public void LogoutDo()
    {
        //清除小地圖顯示物件下載完成名單
        strSignIconList.Clear();
        //清除dictionary值
        DestoryDicObj();
        MiniMapAtlas = null;
        DoReset();
        IsFight = false;
        ClearMNpcObjList();
        AllOtherPlayerLeaveDup();
    }

    /// <summary>
    /// 清除小地圖顯示物件所需的字典資料
    /// </summary>
    void DestoryDicObj()
    {
        // Walks iDicKey from the front and destroys each recorded object, then clears both
        // collections so any entry left in either one is dropped too.
        while (iDicKey.Count != 0)
        {
            iTempDicKey = iDicKey[0];
            //讀出Dictionary的值
            if (dicSignIconGObj.ContainsKey(iTempDicKey))
            {
                //取得物件
                dicSignIconGObj.TryGetValue(iTempDicKey, out tempObj);
                //有該物件就摧毀
                if (tempObj != null)
                {
                    Destroy(tempObj);
                }
                //刪除dictionary和key
                dicSignIconGObj.Remove(iTempDicKey);
            }
            iDicKey.RemoveAt(0);
        }
        dicSignIconGObj.Clear();
        iDicKey.Clear();
    }
    /// <summary>
    /// 清除小地圖上NPC物件的資料
    /// </summary>
    public void ClearMNpcObjList()
    {
        // Each pooled sprite has its atlas cleared and is destroyed immediately; then every list
        // and the pool itself are emptied, so later requests create new sprites.
        m_tmplist = m_MNpcObjList.GetEnumerator();
        while (m_tmplist.MoveNext())
        {
            List<CMiniMapMNpcObj> MNpcObjList = m_tmplist.Current.Value;
            if (MNpcObjList == null)
            {
                continue;
            }
            for (int i = 0; i < MNpcObjList.Count; ++i)
            {
                if (MNpcObjList[i] != null && MNpcObjList[i].m_Obj != null)
                {
                    if (MNpcObjList[i].m_Obj.atlas != null)
                    {
                        MNpcObjList[i].m_Obj.atlas = null;
                    }
                    DestroyImmediate(MNpcObjList[i].m_Obj.gameObject);
                }
            }
            MNpcObjList.Clear();
        }
        m_MNpcObjList.Clear();
        m_tmplist.Dispose();
    }

    /// <summary>
    /// Creates a new sprite under the map, one depth above it, and appends it to the list for this
    /// atlas, creating that list on first use. Returns null for an empty name.
    /// </summary>
    private CMiniMapMNpcObj AddMNpcObjToList(string atlasname)
    {
        CMiniMapMNpcObj MNpcObj = null;
        if (string.IsNullOrEmpty(atlasname))
        {
            return MNpcObj;
        }
        List<CMiniMapMNpcObj> MNpcObjList;
        m_MNpcObjList.TryGetValue(atlasname, out MNpcObjList);
        if (MNpcObjList == null)
        {
            MNpcObjList = new List<CMiniMapMNpcObj>();
            m_MNpcObjList.Add(atlasname, MNpcObjList);
        }
        MNpcObj = new CMiniMapMNpcObj();
        MNpcObj.m_Obj = NGUITools.AddChild<UISprite>(uisprite_MiniMap.gameObject);
        MNpcObj.m_Obj.depth = uisprite_MiniMap.depth + 1;
        MNpcObjList.Add(MNpcObj);
        return MNpcObj;
    }

    /// <summary>
    /// Returns the pooled list for an atlas name, or null when the name is empty or not known.
    /// </summary>
    private List<CMiniMapMNpcObj> GetIdleMNpcObjList(string atlasname)
    {
        List<CMiniMapMNpcObj> MNpcObjList = null;
        if (string.IsNullOrEmpty(atlasname))
        {
            return MNpcObjList;
        }
        if (!m_MNpcObjList.TryGetValue(atlasname, out MNpcObjList))
        {
            return MNpcObjList;
        }
        return MNpcObjList;
    }

    /// <summary>
    /// Reuses the first inactive sprite in the atlas's list by clearing its atlas and activating it
    /// again. Returns null when no inactive sprite exists, and the caller then adds a new one.
    /// </summary>
    private CMiniMapMNpcObj GetIdleMNpcObj(string atlasname)
    {
        CMiniMapMNpcObj MNpcObj = null;
        if (string.IsNullOrEmpty(atlasname))
        {
            return MNpcObj;
        }
        List<CMiniMapMNpcObj> MNpcObjList = GetIdleMNpcObjList(atlasname);
        if (MNpcObjList != null)
        {
            for (int i = 0; i < MNpcObjList.Count; ++i)
            {
                if (MNpcObjList[i] != null && MNpcObjList[i].m_Obj != null)
                {
                    if (MNpcObjList[i].m_Obj.gameObject.activeSelf == false)
                    {
                        MNpcObjList[i].m_Obj.atlas = null;
                        g_Func.SetGOActive(MNpcObjList[i].m_Obj.gameObject, true);
                        return MNpcObjList[i];
                    }
                }
            }
        }
        return MNpcObj;
    }
    /// <summary>
    /// 設定下載小地圖NPC物件
    /// </summary>
    /// <param name="cNpcAction"></param>
    public void DownloadMNpcObj(CNpcAction cNpcAction)
    {
        //如果未設定顯示小地圖
        if (uisprite_MiniMap == null)
        {
            return;
        }
        if (cNpcAction == null)
        {
            return;
        }
        if (cNpcAction.gameObject.activeSelf == false)
        {
            return;
        }
        // Only active NPC objects with a listed id and a positive body picture number get a
        // sprite.
        UInt16 NpcID = cNpcAction.NpcID;
        if(!m_MNpcIDList.Contains(NpcID))
        {
            return;
        }

        if (cNpcAction.BodyPicNum <= 0)
        {
            return;
        }

        string strAtlasNpcName = string.Empty;
        gGameRuleFunc.CombineNumAndColorToFileName(cNpcAction.BodyPicNum, cNpcAction.ColorTable, out strAtlasNpcName);
        // The pool key is "Atlas_Role_" plus the combined body and colour name;
        // AfterDownloadMiniMapMNpcObj reads the body number back out of this form.
        strAtlasNpcName = "Atlas_Role_" + strAtlasNpcName;

        CMiniMapMNpcObj MNpcObj = GetIdleMNpcObj(strAtlasNpcName);
        if (MNpcObj == null)
        {
            MNpcObj = AddMNpcObjToList(strAtlasNpcName);
        }
        MNpcObj.m_Obj.name = string.Format("MNpcID_{0:D}", NpcID);

        // The scene position is stored once, and the sprite is placed from this copy.
        MNpcObj.fObjInitPosX = cNpcAction.transform.localPosition.x;
        MNpcObj.fObjInitPosY = cNpcAction.transform.localPosition.y;

        MNpcObj.m_Obj.atlas = WL.GameManager.AtlasManager.GetAtlas_Npc(cNpcAction.BodyPicNum, cNpcAction.ColorTable);
        // With no cached atlas, the sprite stays without one and a download starts; SetMNpcObjSize
        // skips the sprite until an atlas is assigned.
        if (MNpcObj.m_Obj.atlas == null)
        {
            CBaseRoleAction.DoAtlasDownload(MNpcObj.m_Obj, (ushort)cNpcAction.BodyPicNum, cNpcAction.ColorTable, E_PrefabUseType.MiniMapObj, true);
        }
        else
        {
            SetMNpcObjSize(MNpcObj);
        }
    }
    /// <summary>
    /// 下載完小地圖NPC物件後再設定物件位置
    /// </summary>
    /// <param name="cDownload"></param>
    public void AfterDownloadMiniMapMNpcObj(COneDownloadRec cDownload)
    {
        if (cDownload == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(cDownload.DownloadFileName))
        {
            return;
        }
        string strDownloadFileName = cDownload.DownloadFileName;
        string strNpcColor = string.Empty;
        List<CMiniMapMNpcObj> MNpcObj;
        UIAtlas atlas;
        int BodyPicNum = 0;
        // Expects "Atlas_Role_" (11 characters), then four body digits, with a 36-character colour
        // part at the end; names of 36 characters or fewer are ignored.
        if (strDownloadFileName.Length > 36)
        {
            string BodyPicNumString = strDownloadFileName.Substring(11, 4);
            if (!Int32.TryParse(BodyPicNumString, out BodyPicNum))
            {
                return;
            }

            MNpcObj = GetIdleMNpcObjList(strDownloadFileName);
            if (MNpcObj == null)
            {
                return;
            }
            for (int i = 0; i < MNpcObj.Count; ++i)
            {
                if (MNpcObj[i] == null)
                {
                    continue;
                }
                if (MNpcObj[i].m_Obj == null)
                {
                    continue;
                }
                // Only active sprites that still have no atlas are filled, so sprites already
                // showing an atlas are left alone.
                if (MNpcObj[i].m_Obj.gameObject.activeSelf == false)
                {
                    continue;
                }
                if (MNpcObj[i].m_Obj.atlas != null)
                {
                    continue;
                }
                strNpcColor = strDownloadFileName.Substring(strDownloadFileName.Length - 36);
                atlas = WL.GameManager.AtlasManager.GetAtlas_Npc(BodyPicNum, strNpcColor);
                MNpcObj[i].m_Obj.atlas = atlas;
                SetMNpcObjSize(MNpcObj[i]);
            }
        }
    }
    /// <summary>
    /// 設定小地圖NPC物件位置
    /// </summary>
    /// <param name="cMiniMapMNpcObj"></param>
    public void SetMNpcObjSize(CMiniMapMNpcObj cMiniMapMNpcObj)
    {
        // Places the sprite at its stored scene position scaled onto the map and forces a 25x25
        // size after MakePixelPerfect; does nothing until an atlas is set. Unlike the sign icons,
        // Y is neither negated nor offset.
        if (cMiniMapMNpcObj == null)
        {
            return;
        }
        if (cMiniMapMNpcObj.m_Obj == null)
        {
            return;
        }
        if (cMiniMapMNpcObj.m_Obj.atlas == null)
        {
            return;
        }
        cMiniMapMNpcObj.m_Obj.transform.localPosition = new Vector3(-MapSize_X + cMiniMapMNpcObj.fObjInitPosX * RatioX,
                                                                    cMiniMapMNpcObj.fObjInitPosY * RatioY);
        cMiniMapMNpcObj.m_Obj.MakePixelPerfect();
        UIWidget com = g_Func.GetComponent<UIWidget>(cMiniMapMNpcObj.m_Obj.gameObject);
        if (com != null)
        {
            com.width = 25;
            com.height = 25;
        }
    }
    /// <summary>
    /// 將小地圖NPC物件顯示到小地圖上
    /// </summary>
    void ShowMNpcObjOnMiniMap()
    {
        // Repositions every pooled sprite, active or not; a sprite without an atlas is left where
        // it is.
        m_tmplist = m_MNpcObjList.GetEnumerator();
        while (m_tmplist.MoveNext())
        {
            List<CMiniMapMNpcObj> MNpcObjList = m_tmplist.Current.Value;
            if (MNpcObjList == null)
            {
                continue;
            }
            for (int i = 0; i < MNpcObjList.Count; ++i)
            {
                if (MNpcObjList[i] != null && MNpcObjList[i].m_Obj != null)
                {
                    SetMNpcObjSize(MNpcObjList[i]);
                }
            }
        }
    }
    /// <summary>
    /// 下載完小地圖NPC物件圖集後再設定物件位置
    /// </summary>
    /// <param name="strAtlasName"></param>
    /// <param name="uiatlas"></param>
    public void ShowMNpcObjOnMiniMap(string strAtlasName, UIAtlas uiatlas)
    {
        // Assigns the given atlas to every active sprite pooled under that name, replacing any
        // atlas already set, and positions each one.
        if (uiatlas == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(strAtlasName))
        {
            return;
        }
        List<CMiniMapMNpcObj> MNpcObjList = GetIdleMNpcObjList(strAtlasName);
        if (MNpcObjList == null)
        {
            return;
        }
        for (int i = 0; i < MNpcObjList.Count; ++i)
        {
            if (MNpcObjList[i] == null)
            {
                continue;
            }
            if (MNpcObjList[i].m_Obj == null)
            {
                continue;
            }
            if (MNpcObjList[i].m_Obj.gameObject.activeSelf == false)
            {
                continue;
            }
            MNpcObjList[i].m_Obj.atlas = uiatlas;
            SetMNpcObjSize(MNpcObjList[i]);
        }
    }

    /// <summary>
    /// Last minutes passed to SetDupRemainTimeShow, kept so SetMiniMap can redraw the label when a
    /// map loads.
    /// </summary>
    int m_iRemainMins;

    /// <summary>
    /// 設定副本剩餘時間顯示
    /// </summary>
    /// <param name="iRemainTime">剩餘分鐘</param>
    public void SetDupRemainTimeShow(int iRemainTime)
    {
        m_iRemainMins = iRemainTime;
        // A negative value is stored but leaves the label text unchanged.
        if (iRemainTime >= 0 && m_Label_DupRemainTime)
        {
            g_Func.SetLabelShow(m_Label_DupRemainTime, "剩馀时间:" + iRemainTime.ToString() + "分钟");
        }
    }

    Dictionary<Game.Type.Role.CBasePlayer, UISprite> m_OtherPlayersHead = new Dictionary<Game.Type.Role.CBasePlayer, UISprite>();    //附加於模型的Sprite
    Dictionary<Game.Type.Role.CBasePlayer, UISprite>.Enumerator m_tmplist2;

    /// <summary>
    /// 其他玩家進入副本
    /// </summary>
    /// <param name="iPID">其他玩家編號</param>
    public void OtherPlayerIntoDup(int iPID)
    {
        //必須存在小地圖，才需要顯示他人
        //尚未下載完成小地圖時該物件為NULL
        if (uisprite_Head == null)
        {
            return;
        }
        // A head is added only for a valid other player in the same dungeon scene and on the same
        // floor as the own player, and only once per player object.
        if (iPID <= 0)
        {
            return;
        }

        Cplayer cPlayer = WL.InGamePlayer;
        //該玩家無效
        if (cPlayer == null)
        {
            return;
        }
        //若非副本，不該發生此事件，不做其他後續動作
        if (!WL.GameManager.DuplicationManager.InDmSysScene(cPlayer.SceneNum))
        {
            return;
        }
        Game.Type.Role.CBasePlayer cBasePlayer = WL.GameManager.HumManage.FindPlayer(iPID);
        if (cBasePlayer == null)
        {
            return;
        }
        if (cPlayer.ID == cBasePlayer.ID)
        {
            return;
        }
        //如果不在同場景，不做處理
        if (cPlayer.SceneNum != cBasePlayer.SceneNum)
        {
            return;
        }
        //如果不在同一層，不做處理
        if (cPlayer.NowFloorIdx != cBasePlayer.NowFloorIdx)
        {
            return;
        }

        //玩家已存在
        if (m_OtherPlayersHead.ContainsKey(cBasePlayer))
        {
            return;
        }

        //在地圖上增加其他玩家名單
        UISprite m_uiHeadPic = NGUITools.AddChild<UISprite>(uisprite_Head.transform.parent.gameObject);
        //顯示加到地圖上人物與地圖不在同一物件容器，所以需要另外設定深度
        if (m_uiHeadPic == null)
        {
            return;
        }
        m_uiHeadPic.depth = C_HeadDepth;
        //設定玩家性別&頭像
        SetHeadPic(cBasePlayer, m_uiHeadPic);
        //將名單存入字典
        m_OtherPlayersHead.Add(cBasePlayer, m_uiHeadPic);
    }

    /// <summary>
    /// 其他玩家離開副本
    /// (若非自己,只有收到物件刪除時才呼叫)
    /// </summary>
    /// <param name="iPID">其他玩家編號</param>
    public void OtherPlayerLeaveDup(int iPID)
    {
        // The player is looked up by id; if HumManage no longer finds it, its head stays in the
        // dictionary until AllOtherPlayerLeaveDup runs.
        if (iPID <= 0)
        {
            return;
        }
        //名單中無其他玩家在同一場景
        if (m_OtherPlayersHead.Count == 0)
        {
            return;
        }
        Game.Type.Role.CBasePlayer cBasePlayer = WL.GameManager.HumManage.FindPlayer(iPID);
        if (cBasePlayer == null)
        {
            return;
        }
        UISprite m_uiHeadPic;
        if (!m_OtherPlayersHead.TryGetValue(cBasePlayer, out m_uiHeadPic))
        {
            return;
        }
        if (m_uiHeadPic)
        {
            // The atlas is cleared before the head is destroyed, as in the other teardown paths.
            m_uiHeadPic.atlas = null;
            g_Func.DestroyAndGC(m_uiHeadPic.gameObject, false, false, false);
        }        
        m_OtherPlayersHead.Remove(cBasePlayer);
    }
    /// <summary>
    /// 清除名單中所有玩家(離開副本或離開地圖時執行)
    /// </summary>
    public void AllOtherPlayerLeaveDup()
    {
        // Destroys every head sprite, then empties the dictionary after enumeration ends, because
        // removing entries inside the loop would invalidate the enumerator.
        m_tmplist2 = m_OtherPlayersHead.GetEnumerator();
        while (m_tmplist2.MoveNext())
        {
            UISprite m_uiHeadPic = m_tmplist2.Current.Value;
            if (m_uiHeadPic)
            {
                m_uiHeadPic.atlas = null;
                g_Func.DestroyAndGC(m_uiHeadPic.gameObject, false, false, false);
            }
        }
        m_tmplist2.Dispose();
        //名單清理完畢
        m_OtherPlayersHead.Clear();
    }
    /// <summary>
    /// 設定性別&人物頭像/取代當前人物頭像的Sprite圖檔
    /// </summary>
    /// <param name="uiHeadPic"></param>
    /// <param name="cBasePlayer"></param>
    void SetHeadPic(CBasePlayer cBasePlayer, UISprite uiHeadPic)
    {
        // Does nothing for a null player or sprite; otherwise it picks the head atlas by sex and
        // head style, sets the sprite name and applies the player's pallet before sizing.
        if (cBasePlayer != null && uiHeadPic)
        {
            if (cBasePlayer.BodyOffId > 0)
            {
                //用旧性别,因为变身NPC的性别数据无效(0)
                uiHeadPic.atlas = CRoleAction.GetHeadPic(cBasePlayer.OldSex, cBasePlayer.HeadStyle);
            }
            else
            {
                uiHeadPic.atlas = CRoleAction.GetHeadPic(cBasePlayer.Sex, cBasePlayer.HeadStyle);
            }
            uiHeadPic.spriteName = C_SpriteHeadName;
            gGameRuleFunc.SetShowInfoHeadPic(uiHeadPic, cBasePlayer.PlayerPallet, true);
            uiHeadPic.MakePixelPerfect();
        }
    }

    void ShowOtherPlayersHead()
    {
        // Moves each other player's head on every update, but only inside a dungeon scene and only
        // when there are heads to move.
        Cplayer cPlayer = WL.InGamePlayer;
        //該玩家無效
        if (cPlayer == null)
        {
            return;
        }
        //若非副本玩法，即不需呼
        if (!WL.GameManager.DuplicationManager.InDmSysScene(cPlayer.SceneNum))
        {
            return;
        }
        if (m_OtherPlayersHead == null)
        {
            return;
        }
        if (m_OtherPlayersHead.Count == 0)
        {
            return;
        }
        COtherPlayer cOtherTemp;
        UISprite m_uiHeadPic;
        Vector3 v3TempPos = Vector3.zero;
        try
        {
            // Any exception in the loop is logged, and the enumerator is still disposed afterward.
            m_tmplist2 = m_OtherPlayersHead.GetEnumerator();
            while (m_tmplist2.MoveNext())
            {
                cOtherTemp = (COtherPlayer)m_tmplist2.Current.Key;
                m_uiHeadPic = m_tmplist2.Current.Value;
                if (cOtherTemp == null && m_uiHeadPic == null)
                {
                    continue;
                }
                //當UISprite不存在，則會再建置一次
                if (cOtherTemp != null && m_uiHeadPic == null)
                {
                    // A destroyed or missing head is rebuilt here. Writing to the dictionary
                    // invalidates the enumerator, so the loop breaks, and the remaining heads move
                    // on the next call.
                    if (uisprite_Head)
                    {
                        m_uiHeadPic = NGUITools.AddChild<UISprite>(uisprite_Head.transform.parent.gameObject);
                        m_uiHeadPic.depth = C_HeadDepth;
                        SetHeadPic(cOtherTemp, m_uiHeadPic);
                        m_OtherPlayersHead[cOtherTemp] = m_uiHeadPic;
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }

                if (m_uiHeadPic != null)
                {
                    //活动部分
                    if (cOtherTemp.NamePanel != null)
                    {
                        //頭上有名稱
                        v3TempPos = cOtherTemp.NamePanel.transform.localPosition;
                    }
                    else if (cOtherTemp.Role)
                    {
                        //沒有名稱使用腳底位置
                        v3TempPos = cOtherTemp.Role.gameObject.transform.localPosition;
                    }
                    // Uses the name panel's position if there is one, otherwise the role's, mapped
                    // like the own head with the same 32-unit lift.
                    m_uiHeadPic.transform.localPosition = new Vector3(-MapSize_X + v3TempPos.x * RatioX,
                                                                                        v3TempPos.y * RatioY + C_OffsetY);
                }
            }
        }
        catch (Exception e)
        {
            WL.DebugLog.AddErrLog(e.Message + " In COtherPlayer.ShowOtherPlayersHead Procedure ");
        }
        m_tmplist2.Dispose();
    }

}
