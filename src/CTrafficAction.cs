/*
 * Drives the sprite of a rideable vehicle that hangs under a master player's role. DoInitSet
 * builds a vehicle layer under the master's role and moves the body sprite onto it. For kinds with
 * a cover, it also clones a cover sprite drawn above the body. It then swaps the master's speed
 * and forced pose and hooks the master's walk start and end callbacks. After that, each Direction
 * assignment places the rider container from per-kind seat tables, schedules a debounced
 * cover-frame check and pushes the master's direction to team partners and crew. Speed and ride
 * state reach partners and crew on init and SetInTraffic, and are undone by SetOutTraffic and
 * OnDestroy.
 */
using UnityEngine;
using System;
using Game.Type;
using Game.Type.Role;
using Game.Utility;
using static WL;
using Game.Data;
using Game.Const;

/// <summary>
/// Most methods return early until DoInitSet has stored FMasterPlayer, so calling them before it
/// leaves the vehicle and the team untouched.
/// </summary>
public class CTrafficAction : CBaseRoleAction
{

    #region 交通載具 - 全部用法剛好
    public const string C_ShowBodyContainer = "ShowBodyContainer";              // 因為有立馬要刷新法的容器
    public const string C_TrafficSpriteBodyName = "Traffic_Body";
    public const string C_TrafficSpriteCoverName = "Traffic_Cover";
    /// <summary>
    /// Name given to the cloned cover object, and the child name looked for under this transform
    /// before cloning; DoInitSet later renames the clone to C_TrafficSpriteCoverName once it is
    /// placed.
    /// </summary>
    private const string C_BaseCoverSpriteObjName = "Cover";                    // 遮擋用 UI Sprite PartnerModel
    /// <summary>
    /// The body sprite is set to depth 0 in DoInitSet, so the cover at 10 draws above it on the
    /// same layer.
    /// </summary>
    private const int C_CoverDepth = 10;

    // 熱氣球類
    private const ushort C_Balloon = 48001;
    private const ushort C_BikeID = 48007;
    private const ushort C_Beetle = 48009;
    #endregion

    /// <summary>
    /// Atlas ID of the body; the cover atlas is always FPicID + 1, and a value of 0 makes DoInitSet
    /// stop before setting anything else.
    /// </summary>
    private ushort FPicID;
    private CBasePlayer FMasterPlayer;                                          // 這支交通工具的主人

    /// <summary>
    /// Null both when there is no master player and when that player has no role, so guards on
    /// FMaster also cover a player whose role is gone.
    /// </summary>
    private CRoleAction FMaster                                                 // 主人的架構(浮出物件用)
    {
         get 
         {
             return ( FMasterPlayer == null )?null:FMasterPlayer.Role;
         }
    }

    // 磨性別(交通工具的性別指定來自 Master 的性別)
    public Byte Sex
    {
        get
        {
            // Tests the role but reads the sex from the player; with no master or no role it gives
            // 0, which then selects row 0 of every seat table.
            if ( FMaster != null)
            {
                return FMasterPlayer.Sex;
            }
            return 0;
        }
    }
    private UISprite FCoverSprite  = null;                                      // 遮擋用遮色片
    private UISpriteAnimation FCoverSpAnim = null;                              // 遮蓋用的Sprite Animation


    /// <summary>
    /// Set only by DoInitSet; when false, the cover sprite is never built and the cover check and
    /// cover animation are skipped.
    /// </summary>
    private bool FHasCover = false;                                             // 是否有遮蓋功能
    /// <summary>
    /// Speed handed back to partners and crew when they leave; 0.7 is also the fallback when the
    /// master's speed was 0 at mount time.
    /// </summary>
    private float FMasterOrigSpeed = 0.7f;                                      // 原來的速度

    /// <summary>
    /// Derived from the kind in DoInitSet; here only Sea is tested, to hide the master's shadow.
    /// </summary>
    private E_TrafficWay m_eTrafficWay;                                         // 交通法相關
    private E_TrafficKind m_eTrafficKind;                                       // 交通法相關
    private Vector3 m_v3PosByWay;                                               // 座位位置
    private GameObject m_gObjTrafficParent;                                     // 載具層
    /// <summary>
    /// From the traffic settings: above 0 picks gTrafficConst.C_OrgPos for the layer, 0 picks
    /// C_HeightPos.
    /// </summary>
    private byte m_byAdjPosY;                                                   // 位置偏移
    /// <summary>
    /// 0 asks the master for the small shadow, 1 for the big one; any other value leaves the shadow
    /// kind as it was.
    /// </summary>
    private byte m_byIsBigShadow;                                               // 是否是大塊地下陰影
    private UIEventTrigger m_uiETClick = null;                                  // 按下載具事件
    /// <summary>
    /// Added by DoInitSet when the layer has none, so the layer can take clicks through
    /// m_uiETClick.
    /// </summary>
    private BoxCollider m_BoxCollider = null;                                   // 載具碰撞器

    #region 初始化加載處理
    protected override void Start()
    {
        base.Start();
        bUpdateDepth = false;                       // 不可進行 Depth 變更

        
        // The vehicle's own shadow object is removed; the visible shadow is the master's, which
        // ChangeShadowSize sets.
        if (ShadowSprite != null)
        {
            Game.Utility.g_Func.DestroyAndGC(ShadowSprite.gameObject);
        }
    }

    protected override void OnDestroy()
    {
        // Order matters: the speed sync first copies the master's current speed to members, then
        // OffAllTeamTraffic overwrites each found member's speed with FMasterOrigSpeed and makes
        // them visible again. The reference is cleared last because both helpers return at once
        // when FMasterPlayer is null.
        if (FMaster != null)
        {
            SyncLeaderSpeed();
            OffAllTeamTraffic();
            FMasterPlayer = null;
        }
        // The body and cover were moved under the master's vehicle layer, not kept under this
        // object, so they are destroyed here by hand.
        if (RoleSprite != null)
        {
            Game.Utility.g_Func.DestroyAndGC(RoleSprite.gameObject, false, true);
        }
        if (FCoverSprite != null)
        {
            Game.Utility.g_Func.DestroyAndGC(FCoverSprite.gameObject, false, true);
        }
        base.OnDestroy();
    }
    #endregion

    #region 顯示方向有關
    UISprite m_spTemp = null;

    /// <summary>
    /// True while a DoCheckCoverHide call is queued; stops repeated calls in the same 0.05 s window
    /// from queuing more than one.
    /// </summary>
    bool FWillUpdCoverHide = false;

    // 設定Check 隱藏狀態
    private void SetCheckCoverHide()
    {
        if (FWillUpdCoverHide)
        {
            return;
        }
        FWillUpdCoverHide = true;
        // Invoke looks the method up by its string name, so renaming DoCheckCoverHide without
        // changing this string silently stops the check.
        Invoke("DoCheckCoverHide", 0.05f);
    }
    // 依真正的大小進行隱藏判定
    private void DoCheckCoverHide()
    {
        // Cleared first so the reschedule below can queue a new check.
        FWillUpdCoverHide = false;
        if ( FHasCover && ( FCoverSprite != null ) && ( RoleSprite != null ) )
        {
            if (FCoverSprite.atlas != null)
            {
                // The cover atlas is expected to hold frames with the same names as the body
                // atlas, so the body's current frame name is looked up directly.
                var temp = FCoverSprite.atlas.GetSprite(RoleSprite.spriteName);
                if (temp == null)       // 找不到指定畫格
                {
                    // No matching cover frame: the name is reset and the cover hidden, so a stale
                    // frame from another pose or direction is not drawn over the body.
                    FCoverSprite.spriteName = "0";
                    Game.Utility.g_Func.SetGOActive(FCoverSprite.gameObject, false);
                }
                else
                {
                    Game.Utility.g_Func.SetGOActive(FCoverSprite.gameObject, true);
                    FCoverSprite.spriteName = RoleSprite.spriteName;
                }
            }
            else
            {
                // Cover atlas not there yet, for example while its download runs, so the check
                // polls again every 0.05 s until the atlas arrives.
                SetCheckCoverHide();
            }
        }
    }
    /// <summary>
    /// Stores the direction in the base, then places the master's rider container at the seat
    /// offset for this kind, sex and direction, and finally updates cover, team direction and the
    /// name label.
    /// </summary>
    private void MySetShowDirection(int iValue)
    {
        base.Direction = Convert.ToByte(iValue);

        if (FMaster == null)
        {
            return;
        }
        if (FMaster.FShowContainer == null)
        {
            return;
        }

        // Each table is indexed [Sex, 1 + Direction], and the Y entry is negated when applied.
        // Example: Sex 1, Direction 3 reads column 4 of both the X and Y tables.
        switch( m_eTrafficKind )
        {
            case E_TrafficKind.Motor:       // 機車
                FMaster.FShowContainer.localPosition = new Vector3(
                    gTrafficToolConst.MotorcycleX[Sex, 1 + Direction],
                    -gTrafficToolConst.MotorcycleY[Sex, 1 + Direction]);
                break;

            case E_TrafficKind.Blanket:     // 毯子
                FMaster.FShowContainer.localPosition = new Vector3(
                    gTrafficToolConst.BlanketX[Sex, 1 + Direction],
                   -gTrafficToolConst.BlanketY[Sex, 1 + Direction]);
                break;

            case E_TrafficKind.Car:         // 汽車
                FMaster.FShowContainer.localPosition = new Vector3(
                    gTrafficToolConst.CarX[Sex, 1 + Direction],
                    -gTrafficToolConst.CarY[Sex, 1 + Direction]);
                break;

            case E_TrafficKind.Raft:        // 木筏
                FMaster.FShowContainer.localPosition = new Vector3(
                    gTrafficToolConst.RaftX[Sex, 1 + Direction],
                    -gTrafficToolConst.RaftY[Sex, 1 + Direction]);
                break;

            case E_TrafficKind.Canoe:       // 皮筏
                FMaster.FShowContainer.localPosition = new Vector3(
                    gTrafficToolConst.CanoeX[Sex, 1 + Direction],
                    -gTrafficToolConst.CanoeY[Sex, 1 + Direction]);
                break;

            case E_TrafficKind.Balloon:     // 熱氣球
                FMaster.FShowContainer.localPosition = new Vector3(
                    gTrafficToolConst.BalloonX[Sex, 1 + Direction],
                    -gTrafficToolConst.BalloonY[Sex, 1 + Direction]);
                break;

            case E_TrafficKind.SailBoat:    // 帆船
                FMaster.FShowContainer.localPosition = new Vector3(
                    gTrafficToolConst.SailBoatX[Sex, 1 + Direction],
                    -gTrafficToolConst.SailBoatY[Sex, 1 + Direction]);
                break;

            case E_TrafficKind.Aircraft:    // 小飛機
                FMaster.FShowContainer.localPosition = new Vector3(
                    gTrafficToolConst.AircraftX[Sex, 1 + Direction],
                    -gTrafficToolConst.AircraftY[Sex, 1 + Direction]);
                break;

            case E_TrafficKind.AirPlane:    // 飛機
                FMaster.FShowContainer.localPosition = new Vector3(
                    gTrafficToolConst.AirplaneX[Sex, 1 + Direction],
                    -gTrafficToolConst.AirplaneY[Sex, 1 + Direction]);
                break;

            case E_TrafficKind.SteamBoat:   // 輪船
                FMaster.FShowContainer.localPosition = new Vector3(
                    gTrafficToolConst.SteamBoatX[Sex, 1 + Direction],
                    -gTrafficToolConst.SteamBoatY[Sex, 1 + Direction]);
                break;

            case E_TrafficKind.Convertible: // 敞篷車
                FMaster.FShowContainer.localPosition = new Vector3(
                    gTrafficToolConst.Convertiblex[Sex, 1 + Direction],
                    -gTrafficToolConst.ConvertibleY[Sex, 1 + Direction]);
                break;

            case E_TrafficKind.Yacht:       // 遊艇
                FMaster.FShowContainer.localPosition = new Vector3(
                    gTrafficToolConst.YachtX[Sex, 1 + Direction],
                    -gTrafficToolConst.YachtY[Sex, 1 + Direction]);
                break;

            case E_TrafficKind.UFO:         // 飛碟
                FMaster.FShowContainer.localPosition = new Vector3(
                    gTrafficToolConst.UFOX[Sex, 1 + Direction],
                    -gTrafficToolConst.UFOY[Sex, 1 + Direction]);
                break;

            case E_TrafficKind.Robot:       // 機器人
                FMaster.FShowContainer.localPosition = new Vector3(
                    gTrafficToolConst.RobotX[Sex, 1 + Direction],
                    -gTrafficToolConst.RobotY[Sex, 1 + Direction]);
                break;

            case E_TrafficKind.LifeBoat:    // 救生艇
                FMaster.FShowContainer.localPosition = new Vector3(
                    gTrafficToolConst.LifeBoatX[Sex, 1 + Direction],
                    -gTrafficToolConst.LifeBoatY[Sex, 1 + Direction]);
                break;

            case E_TrafficKind.Submarine:   // 潛水艇
                FMaster.FShowContainer.localPosition = new Vector3(
                    gTrafficToolConst.SubmarineX[Sex, 1 + Direction],
                    -gTrafficToolConst.SubmarineY[Sex, 1 + Direction]);
                break;

            case E_TrafficKind.LandingCraft:// 登陸艇
                FMaster.FShowContainer.localPosition = new Vector3(
                    gTrafficToolConst.LandingCraftX[Sex, 1 + Direction],
                    -gTrafficToolConst.LandingCraftY[Sex, 1 + Direction]);
                break;

            case E_TrafficKind.BalloonNY:
                FMaster.FShowContainer.localPosition = new Vector3(
                    gTrafficToolConst.BalloonNYX[Sex, 1 + Direction],
                    -gTrafficToolConst.BalloonNYY[Sex, 1 + Direction]);
                break;
            // Kinds without a case use the seat position from TrafficSettingDataMgr with the same
            // 1-based direction column. If the manager is missing or the kind is not valid, the
            // container keeps its previous position.
            default:
                if ((DataMgrs.TrafficSettingDataMgr != null)
                    && DataMgrs.TrafficSettingDataMgr.IsValidTraffickind(m_eTrafficKind))
                {
                    FMaster.FShowContainer.localPosition = DataMgrs.TrafficSettingDataMgr.GetSitPos(m_eTrafficKind, 1, Sex, (byte)(Direction + 1));
                }
                break;
        }

        // SyncLeaderDirection may itself call SetPose(Walk) on this vehicle; any repeated cover
        // checks collapse into one through FWillUpdCoverHide.
        SetCheckCoverHide();            // 進行遮蓋隱藏設定
        SyncLeaderDirection();          // 人偶與主體指向要統一致
        if (FMaster != null)
        {
            FMaster.AdjRoleNamePos(true);
        }
    }

    // 依方向設定顯示位置
    public override byte Direction
    { 
        get
        {
            return base.Direction;
        } 
        set   
        {
            // The vehicle layer is turned only once DoInitSet has created it, while
            // MySetShowDirection always runs. So any assignment to Direction, including from
            // TrafficStartWalk, does the full repositioning.
            if (m_gObjTrafficParent != null)
            {
                SetShowDirection(value, m_gObjTrafficParent.transform);
            }
            MySetShowDirection(value);

        } 
    }
    #endregion

    #region 動作切換 - 在需要遮蓋的時候調整
    public override void SetPose(E_Pose ePose)
    {
        // A landing craft always plays its Walk animation, so the Stand sent by TrafficEndWalk
        // still animates it.
        if (m_eTrafficKind == E_TrafficKind.LandingCraft)
        {
            ePose = E_Pose.Walk;
        }
        base.SetPose(ePose);
        // The cover animation is driven with the same pose and direction as the body so its frames
        // line up; the delayed check then hides the cover if the frame is missing.
        if (FHasCover && (FCoverSpAnim != null))
        {
            CBaseRoleAction.CommSetSpriteAnim(FCoverSpAnim, ePose, Direction);
        }
        SetCheckCoverHide();            // 進行遮蓋隱藏設定
    }
    #endregion

    #region 外界呼叫建置
    // 外界呼叫載入 - 1 Master 2 玩家人偶 3 交通工具Sprite 4 PinePai sprite 5 假的 Cover Sprite 6 真的 Cover Sprite
    public void DoInitSet(int iPicID, ushort wItemID, CBasePlayer cMyMaster, float fSpeedAdd,
        E_TrafficKind eTrafKind, bool bHasCover)
    {
        // Convert.ToUInt16 throws OverflowException for a negative value or one above 65535. A 0
        // returns before FMasterPlayer is set, leaving the vehicle inert.
        FPicID = Convert.ToUInt16( iPicID );

        if (FPicID <= 0)                            // UI 不予以處理
        {
            return;
        }
        FHasCover  = bHasCover;                     // 載入是否具備有遮蓋
        m_eTrafficKind = eTrafKind;
        m_eTrafficWay = gGameRuleFunc.GetTrafficWayKind(m_eTrafficKind);

        // Set when an atlas download had to be started; they make the later placement step skip
        // reparenting the body or cover.
        bool bWaitOne = false;
        bool bWaitTwo = false;

        // 建立交通工具所用的父層
        // ********************************************************
        m_gObjTrafficParent = g_Func.FindObjChild(cMyMaster.Role.gameObject, C_ShowTraffic);
        if (m_gObjTrafficParent == null)
        {
            m_gObjTrafficParent = new GameObject();
            m_gObjTrafficParent.transform.parent = cMyMaster.Role.transform;
            m_gObjTrafficParent.transform.localPosition = Vector3.zero;
            m_gObjTrafficParent.transform.localScale = Vector3.one;
            m_gObjTrafficParent.name = C_ShowTraffic;
        }
        // ********************************************************
        m_uiETClick = m_gObjTrafficParent.GetComponent<UIEventTrigger>();
        m_BoxCollider = m_gObjTrafficParent.GetComponent<BoxCollider>();
        if (m_BoxCollider == null)
        {
            m_BoxCollider = m_gObjTrafficParent.AddComponent<BoxCollider>();
        }
        // ********************************************************

        if (RoleSprite != null)
        {
            // The body is moved under the layer before its atlas is loaded, so a pending download
            // still targets the sprite in its final place.
            RoleSprite.transform.parent = m_gObjTrafficParent.transform;

            if (RoleSprite.atlas == null)
            {
                // Null means the atlas is not loaded, so a download is started and bWaitOne set;
                // otherwise the atlas-change handling is applied at once below.
                RoleSprite.atlas = GameManager.AtlasManager.GetAtlas_Role(FPicID);
                // 沒有的話現場下載
                if (RoleSprite.atlas == null)
                {
                    CBaseRoleAction.DoAtlasDownload(RoleSprite,
                        FPicID,
                        string.Empty,
                        E_PrefabUseType.TrafficAtlas,
                        true);
                    bWaitOne = true;
                }
                else
                {
                    OnRoleChangeAtlasDo(12, RoleSprite);
                }
            }
        }

        // 遮蔽層也要設定成相同模樣
        if ( FHasCover && (RoleSprite != null) && ( FCoverSprite == null ) )
        {
            var TempObj = transform.FindChild(C_BaseCoverSpriteObjName);
            if (!TempObj)
            {
                //複製 RoleSprite;
                GameObject newTrafficCoverRole = UnityEngine.Object
                    .Instantiate(RoleSprite.gameObject) as GameObject;
                newTrafficCoverRole.name = C_BaseCoverSpriteObjName;
                newTrafficCoverRole.transform.parent = RoleSprite.transform.parent;
                newTrafficCoverRole.transform.localPosition = RoleSprite.transform.localPosition;
                newTrafficCoverRole.transform.localScale = RoleSprite.transform.localScale;
                newTrafficCoverRole.transform.localRotation = RoleSprite.transform.localRotation;
                FCoverSprite = newTrafficCoverRole.GetComponent<UISprite>();
                if (!FCoverSprite)
                {
                    FCoverSprite = newTrafficCoverRole.AddComponent<UISprite>();
                }

                FCoverSpAnim = newTrafficCoverRole.GetComponent<UISpriteAnimation>();
                if (!FCoverSpAnim)
                {
                    FCoverSpAnim = newTrafficCoverRole.AddComponent<UISpriteAnimation>();
                }
                // The cover uses the next atlas ID: FPicID 100 gives "Atlas_Role_101". The copied
                // atlas is replaced unless it already has that name.
                string stAtlasName = "Atlas_Role_" + (FPicID + 1);
                if (FCoverSprite != null)
                {
                    if (FCoverSprite.atlas == null || FCoverSprite.atlas.name != stAtlasName)
                    {
                        FCoverSprite.atlas = GameManager.AtlasManager.GetAtlas_Role(FPicID + 1);

                        // 沒有的話現場下載
                        if (FCoverSprite.atlas == null)
                        {
                            CBaseRoleAction.DoAtlasDownload(FCoverSprite,
                                (ushort)(FPicID + 1),
                                string.Empty,
                                E_PrefabUseType.TrafficAtlas,
                                true);
                            bWaitTwo = true;
                        }
                        else
                        {
                            OnRoleChangeAtlasDo(12, FCoverSprite);
                        }
                    }
                }
            }
        }

        // 騎乘設定
        FMasterPlayer = cMyMaster;
        // The master's speed is saved before being overwritten, so members can get it back on
        // leaving; a saved 0 becomes 0.7.
        FMasterOrigSpeed = FMasterPlayer.Speed;                         // 暫時可接受 1.02.4.2 解
        if (FMasterOrigSpeed == 0)
        {
            FMasterOrigSpeed = 0.7f;
        }
        // With fSpeedAdd 0 the result is 0.16 × 4.375 = 0.7, the same as the fallback; with
        // fSpeedAdd 0.04 it is 0.2 × 4.375 = 0.875.
        FMasterPlayer.Speed = (0.16f + fSpeedAdd) * 4.375f;             // 不管如何，先將速度乘以係數 v2.0.1
        if (FMaster != null)
        {
            // UFO, Robot and Motor force the riding pose. Every other kind takes its pose from the
            // traffic settings, falling back to Sit when the manager is missing or gives None.
            switch (eTrafKind)
            {
                case E_TrafficKind.UFO:
                case E_TrafficKind.Robot:
                case E_TrafficKind.Motor:
                    FMaster.NowForcePose = E_Pose.Riding; break;
                default:
                    E_Pose eTemp = E_Pose.Sit;
                    if (DataMgrs.TrafficSettingDataMgr != null)
                    {
                        eTemp = DataMgrs.TrafficSettingDataMgr.GetPose(eTrafKind);
                        if (eTemp == E_Pose.None)
                        {
                            eTemp = E_Pose.Sit;
                        }
                    }
                    FMaster.NowForcePose = eTemp; break;
            }
            FMaster.SetPose(FMaster.NowForcePose);
            // Plain assignment, so these handlers replace whatever the master had hooked for walk
            // start and end before.
            FMaster.OnStartWalkDo = TrafficStartWalk;
            FMaster.OnEndWalkDo = TrafficEndWalk;
        }



        // 進行位置設定
        m_byAdjPosY = 0;
        if (DataMgrs.TrafficSettingDataMgr != null)
        {
            m_byAdjPosY = DataMgrs.TrafficSettingDataMgr.GetTrafficAdjust(eTrafKind);
        }

        if (FMaster != null)
        {
            // The layer offset is chosen once at mount; later direction changes move only the
            // rider container and the layer's facing.
            if (m_byAdjPosY > 0)
            {
                m_v3PosByWay = gTrafficConst.C_OrgPos;
                  
            }
            else
            {
                m_v3PosByWay = gTrafficConst.C_HeightPos;
            }

            m_gObjTrafficParent.transform.localPosition = m_v3PosByWay;
                   
            if (RoleSprite != null)
            {
                // When the body atlas is still downloading, the reparent is skipped; the body
                // already sits under the layer from the earlier step.
                if (!bWaitOne)
                {
                    RoleSprite.transform.parent = m_gObjTrafficParent.transform;
                }
                RoleSprite.name = C_TrafficSpriteBodyName;
                RoleSprite.depth = 0;
                RoleSprite.transform.localPosition = Vector3.zero;
                RoleSprite.transform.localScale = Vector3.one;
                // The master keeps references to the body and, below, the cover, so its own code
                // can reach the vehicle sprites.
                FMaster.TrafficSprite = RoleSprite;
            }

            if (FHasCover && (FCoverSprite != null))
            {
                // Same rule as the body: while the cover atlas downloads, the cover stays under
                // the parent it got when cloned.
                if (!bWaitTwo)
                {
                    FCoverSprite.transform.parent = m_gObjTrafficParent.transform;
                }

                FCoverSprite.name = C_TrafficSpriteCoverName;
                FCoverSprite.depth = C_CoverDepth;
                FCoverSprite.transform.localPosition = Vector3.zero;
                FCoverSprite.transform.localScale = Vector3.one;
                FMaster.TrafficCoverSprite = FCoverSprite;
            }
            if (m_uiETClick != null)
            {
                // EventDelegate.Set replaces whatever was in the onClick list, so clicking the
                // vehicle only forwards to the master's own click handling.
                EventDelegate.Set(m_uiETClick.onClick, () => 
                {
                    FMasterPlayer.OnClickPlayer();
                } );
            }
        }

        // Shadow first, then speed, then ride state for every member; SetAllTeamTraffic also syncs
        // direction and speed again at its end.
        ChangeShadowSize();

        // 與主體保持速度同步
        SyncLeaderSpeed();
        SetAllTeamTraffic();
    }
    #endregion

    #region 其他私有工具程式
    /// <summary>
    /// Moves a given sprite onto the vehicle layer; it does nothing without a sprite or without a
    /// master role.
    /// </summary>
    public void ChangParent(UISprite uipic)
    {
        if (uipic == null)
        {
            return;
        }
        if (FMaster == null)
        {
            return;
        }
        uipic.transform.parent = m_gObjTrafficParent.transform;
    }
    // 開始走路
    private void TrafficStartWalk()
    {
        if (FMaster == null)
        {
            return;
        }
        // Only acts while the master player still has a Traffic assigned.
        if (FMasterPlayer.Traffic == null)
        {
            return;
        }
        Direction = FMaster.Direction;
        SetPose(E_Pose.Walk);
    }

    // 結束行走
    private void TrafficEndWalk()
    {
        if (FMaster == null)
        {
            return;
        }
        if (FMasterPlayer.Traffic == null)
        {
            return;
        }
        Direction = FMaster.Direction;
        SetPose(E_Pose.Stand);
    }

    // 告知官方隊員們，本交通工具狀態有改變要調整速度
    private void SyncLeaderSpeed()
    {
        if (FMasterPlayer == null)
        {
            return;
        }

        // 轉換法給隊友用

        int iID;
        // Partners are 1-based: indices 1 through PartnerNum inclusive, so PartnerNum 0 runs no
        // iteration.
        for (int i = 1; i <= FMasterPlayer.Team.PartnerNum; i++)
        {
            // If Player NULL, go to next one.
            iID = FMasterPlayer.Team.Partner[i].ID;
            CBasePlayer fTheOther = GameManager.HumManage.FindPlayer(iID);
            if (fTheOther != null)
            {
                fTheOther.Speed = FMasterPlayer.Speed;
            }
        }

        // 轉換給會員們
        byte btIdx = FMasterPlayer.byTraOrgIdx;
        // byTraOrgIdx 0 means no crew group. Crew slots 2 through 20 are walked, so slot 1 is
        // never touched here.
        if (btIdx != 0)
        {
            for (int i = 2; i <= 20; i++)
            {
                // If Player NULL, go to next one.
                iID = GameManager.TrafficOrgManager.TraOrgInfo[btIdx].CrewInfo[i].iCrewID;
                CBasePlayer fTheOther = GameManager.HumManage.FindPlayer(iID);
                if (fTheOther != null)
                {
                    fTheOther.Speed = FMasterPlayer.Speed;
                }
            }
        }
    }

    // v2.3.0  這裡也要很多人共同修改
    // 當使用交通工具時(不分主隊/小隊/會員), 全部通通成為交通工具模式
    private void SetAllTeamTraffic()
    {
        if (FMasterPlayer == null)
        {
            return;
        }
        int iID;
        for (int i = 1; i <= FMasterPlayer.Team.PartnerNum; i++)
        {
            // If Player NULL, go to next one.
            iID = FMasterPlayer.Team.Partner[i].ID;
            CBasePlayer fTheOther = GameManager.HumManage.FindPlayer(iID);
            if (fTheOther != null)
            {
                fTheOther.Speed = FMasterPlayer.Speed;
                UpLeaderTrafficDo(fTheOther);
            }
        }

        // 轉換給會員們
        byte btIdx = FMasterPlayer.byTraOrgIdx;
        if (btIdx != 0)
        {
            for (int i = 2; i <= 20; i++)
            {
                // If Player NULL, go to next one.
                iID = GameManager.TrafficOrgManager.TraOrgInfo[(int)btIdx].CrewInfo[i].iCrewID;
                CBasePlayer fTheOther = GameManager.HumManage.FindPlayer(iID);
                if (fTheOther != null)
                {
                    fTheOther.Speed = FMasterPlayer.Speed;
                    UpLeaderTrafficDo(fTheOther);
                }
            }
        }

        SyncLeaderDirection();
        SyncLeaderSpeed();
    }

    /// <summary>
    /// Reverse of SetAllTeamTraffic. Each found member gets FMasterOrigSpeed, the master's speed
    /// saved at mount, rather than a speed of its own.
    /// </summary>
    private void OffAllTeamTraffic()
    {
        if (FMasterPlayer == null)
        {
            return;
        }
        int iID;
        for (int i = 1; i <= FMasterPlayer.Team.PartnerNum; i++)
        {
            // If Player NULL, go to next one.
            iID = FMasterPlayer.Team.Partner[i].ID;
            CBasePlayer fTheOther = GameManager.HumManage.FindPlayer(iID);
            if (fTheOther != null)
            {
                fTheOther.Speed = FMasterOrigSpeed;
                OffLeaderTrafficDo(fTheOther);  // 離開交通工具動作
            }
        }

        // 轉換給會員們
        byte btIdx = FMasterPlayer.byTraOrgIdx;
        if (btIdx != 0)
        {
            for (int i = 2; i <= 20; i++)
            {
                // If Player NULL, go to next one.
                iID = GameManager.TrafficOrgManager.TraOrgInfo[(int)btIdx].CrewInfo[i].iCrewID;
                CBasePlayer fTheOther = GameManager.HumManage.FindPlayer(iID);
                if (fTheOther != null)
                {
                    fTheOther.Speed = FMasterOrigSpeed;
                    OffLeaderTrafficDo(fTheOther);  // 離開交通工具動作
                }
            }
        }
    }

    // 當有人進入交通工具時
    public void SetInTraffic(int iPID)
    {
        if (FMasterPlayer == null)
        {
            return;
        }

        // 隊友處理
        if (FMasterPlayer.TeamStatus == E_TeamStatus.Leader)
        {
            CBasePlayer fTheOther = GameManager.HumManage.FindPlayer(iPID);
            if (fTheOther != null)
            {
                fTheOther.Speed = FMasterPlayer.Speed;
                UpLeaderTrafficDo(fTheOther);
            }
        }

        // 會員處理
        if (FMasterPlayer.byTraOrgIdx != 0)
        {
            CBasePlayer fTheOther = GameManager.HumManage.FindPlayer(iPID);
            if (fTheOther != null)
            {
                fTheOther.Speed = FMasterPlayer.Speed;
                UpLeaderTrafficDo(fTheOther);
            }
        }

        SyncLeaderDirection();          // 將主體是方向通知隊友們
        SyncLeaderSpeed();
    }
    // 當有人離開交通工具時
    public void SetOutTraffic(int iPID)
    {
        if (FMasterPlayer == null)
        {
            return;
        }

        // 隊友處理
        if (FMasterPlayer.TeamStatus == E_TeamStatus.Leader)
        {
            CBasePlayer fTheOther = GameManager.HumManage.FindPlayer(iPID);
            if (fTheOther != null)
            {
                fTheOther.Speed = FMasterOrigSpeed;
                OffLeaderTrafficDo(fTheOther);  // 離開交通工具動作

                fTheOther.Traffic = null;
            }
        }

        // 會員處理
        if (FMasterPlayer.byTraOrgIdx != 0)
        {
            CBasePlayer fTheOther = GameManager.HumManage.FindPlayer(iPID);
            if (fTheOther != null)
            {
                fTheOther.Speed = FMasterOrigSpeed;
                OffLeaderTrafficDo(fTheOther);  // 離開交通工具動作

                fTheOther.Traffic = null;
            }
        }
        else
        {
            // The speed sync runs only when the master has no crew group.
            SyncLeaderSpeed();
        }
    }
    // 當交通工具刷新時 v2.3.0(隊友/會員目前用法完全一樣)
    private void UpLeaderTrafficDo(CBasePlayer member)
    {
        if (FMasterPlayer == null)
        {
            return;
        }
        if (member == null)
        {
            return;
        }
        if (member.Role == null)
        {
            return;
        }
        switch (m_eTrafficKind)
        {
            case E_TrafficKind.Motor:
                // FMaster is read here without its own null check; only FMasterPlayer is tested
                // above.
                member.Role.NowForcePose = FMaster.NowForcePose;
                member.Role.FollowType = E_FollowType.Bike;
                member.Role.SetPose(member.Role.NowForcePose);
                break;
            case E_TrafficKind.Blanket:
                member.Role.FollowType = E_FollowType.Beetle;
                member.Role.PanelThisObj.alpha = 0.0f;           // 看不見自己
                member.Role.SetShadowActive(false);                   // 影子不用要了
                break;
            case E_TrafficKind.Raft:
                member.Role.FollowType = E_FollowType.Raft;
                member.Role.PanelThisObj.alpha = 0.0f;           // 看不見自己
                member.Role.SetShadowActive(false);                   // 影子不用要了
                break;
            case E_TrafficKind.SailBoat:
                member.Role.FollowType = E_FollowType.SailBoat;
                member.Role.PanelThisObj.alpha = 0.0f;           // 看不見自己
                member.Role.SetShadowActive(false);                   // 影子不用要了
                break;
            case E_TrafficKind.Aircraft:
                member.Role.FollowType = E_FollowType.Aircraft;
                member.Role.PanelThisObj.alpha = 0.0f;           // 看不見自己
                member.Role.SetShadowActive(false);                   // 影子不用要了
                break;
            case E_TrafficKind.AirPlane:
                member.Role.FollowType = E_FollowType.AirPlane;
                member.Role.PanelThisObj.alpha = 0.0f;           // 看不見自己
                member.Role.SetShadowActive(false);                   // 影子不用要了
                break;
            case E_TrafficKind.SteamBoat:
                member.Role.FollowType = E_FollowType.SteamBoat;
                member.Role.PanelThisObj.alpha = 0.0f;           // 看不見自己
                member.Role.SetShadowActive(false);                   // 影子不用要了
                break;
            case E_TrafficKind.Convertible:
                member.Role.FollowType = E_FollowType.Convertible;
                member.Role.PanelThisObj.alpha = 0.0f;           // 看不見自己
                member.Role.SetShadowActive(false);                   // 影子不用要了
                break;
            case E_TrafficKind.Yacht:
                member.Role.FollowType = E_FollowType.Yacht;
                member.Role.PanelThisObj.alpha = 0.0f;           // 看不見自己
                member.Role.SetShadowActive(false);                   // 影子不用要了
                break;
            case E_TrafficKind.Submarine:                           // 潛水艇
                member.Role.FollowType = E_FollowType.Submarine;
                member.Role.PanelThisObj.alpha = 0.0f;           // 看不見自己
                member.Role.SetShadowActive(false);                   // 影子不用要了
                break;
            case E_TrafficKind.LandingCraft:                        // 登陸艇
                member.Role.FollowType = E_FollowType.LandingCraft;
                member.Role.PanelThisObj.alpha = 0.0f;           // 看不見自己
                member.Role.SetShadowActive(false);                   // 影子不用要了
                break;
            default:
                // Kinds without a case of their own land here. A follow type is chosen only from
                // TrafficNext on and when the settings know the kind: TrafficAdd if the kind's
                // item ID is a traffic tool, TrafficOrg if not. The member is hidden in every
                // case.
                if ((int)m_eTrafficKind >= (int)E_TrafficKind.TrafficNext)
                {
                    if ((DataMgrs.TrafficSettingDataMgr != null) && 
                        (DataMgrs.TrafficSettingDataMgr.IsValidTraffickind(m_eTrafficKind)))
                    {
                        if(DataMgrs.ItemData.IsTrafficTool(DataMgrs.TrafficSettingDataMgr
                                        .GetTrafficData(m_eTrafficKind).wTrafficID))
                        {
                            member.Role.FollowType = E_FollowType.TrafficAdd;        // 使用附加道具
                        }
                        else
                        {
                            member.Role.FollowType = E_FollowType.TrafficOrg;        // 使用交通工具
                        }
                    }
                }
                member.Role.PanelThisObj.alpha = 0.0f;           // 看不見自己
                member.Role.SetShadowActive(false);                   // 影子不用要了
                break;
        }
    }

    // 當交通工具刷新時 v2.3.0 (隊友/會員目前沒有不同)
    private void OffLeaderTrafficDo(CBasePlayer member)
    {
        if (FMasterPlayer == null)
        {
            return;
        }
        if (member == null)
        {
            return;
        }
        if (member.Role == null)
        {
            return;
        }

        // 把該顯示的拿掉
        member.Role.TrafficSprite = null;
        member.Role.NowForcePose = E_Pose.None;
        member.Role.PanelThisObj.alpha = 1.0f;           // 看見自己
        member.Role.ClearFollowTarget();
        member.RefreshFollowTarget();
        member.Role.SetPose(E_Pose.Stand);
        member.Role.SetShadowActive(true);                    // 影子重新出現
    }

    // 將主體是方向通知隊員
    private void SyncLeaderDirection()
    {
        if (FMasterPlayer == null)
        {
            return;
        }

        // 轉換法給隊友用
        if (FMasterPlayer != null)
        {
            FMasterPlayer.RecShowDirection();          // 現在調整到 Player
            int iID;
            for (int i = 1; i <= FMasterPlayer.Team.PartnerNum; i++)
            {
                // If Player NULL, go to next one.
                iID = FMasterPlayer.Team.Partner[i].ID;
                CBasePlayer fTheOther = GameManager.HumManage.FindPlayer(iID);
                if (fTheOther != null)
                {
                    if (fTheOther.Role != null)
                    {
                        fTheOther.Role.Direction = FMaster.Direction;
                    }
                }
                // The vehicle's own pose is set to Walk once per loop step, whether or not that
                // partner was found.
                SetPose(E_Pose.Walk);
            }

            // 轉換給會員們
            byte btIdx = FMasterPlayer.byTraOrgIdx;
            if (btIdx != 0)
            {
                for (int i = 2; i <= 20; i++)
                {
                    // If Player NULL, go to next one.
                    iID = GameManager.TrafficOrgManager.TraOrgInfo[(int)btIdx].CrewInfo[i].iCrewID;
                    CBasePlayer fTheOther = GameManager.HumManage.FindPlayer(iID);
                    if (fTheOther != null)
                    {
                        if (fTheOther.Role != null)
                        {
                            fTheOther.Role.Direction = FMaster.Direction;
                        }
                    }
                    SetPose(E_Pose.Walk);
                }
            } 
        }
    }

    // 如果人數有變動應該要調整載具的父節點
    public void RefreshSpriteParent()
    {
        if (FMasterPlayer == null)
        {
            return;
        }
        if (RoleSprite == null)
        {
            return;
        }

        
        // The scale is read before reparenting and written back after it, so the body keeps the
        // same local scale.
        Vector3 v3Temp = RoleSprite.transform.localScale;

        if (FMasterPlayer.Team.PartnerNum == 0)
        {
            RoleSprite.transform.parent = m_gObjTrafficParent.transform;
            RoleSprite.transform.localScale = v3Temp;
            // The inactive-then-active toggle runs the object's OnDisable and OnEnable handling
            // again after the move.
            g_Func.SetGOActive(RoleSprite.gameObject, false);
            g_Func.SetGOActive(RoleSprite.gameObject, true);
        }
        else
        {
            // PartnerNum doubles as the 1-based index of the last partner, e.g. PartnerNum 3 reads
            // Partner[3].
            int iID = FMasterPlayer.Team.Partner[FMasterPlayer.Team.PartnerNum].ID;
            CBasePlayer fTheOther = GameManager.HumManage.FindPlayer(iID);

            if (fTheOther == null)
            {
                return;
            }

            if (fTheOther.Role == null)
            {
                return;
            }

            // Only Motor hands the body, the cover and the leader role to that partner; Car and
            // every other kind leave the partner unchanged.
            switch (m_eTrafficKind)
            {
                #region 機車(指向上一個隊友的TrafficSprite)
                case E_TrafficKind.Motor:
                    fTheOther.Role.TrafficSprite = RoleSprite;          // 指向各隊員的本體
                    fTheOther.Role.TrafficCoverSprite = FCoverSprite;   // 遮蔽層也要對應
                    fTheOther.Role.LeaderRoleAction = FMaster;          // 隊伍最上層(主角)的指向
                    break;
                #endregion
                case E_TrafficKind.Car:
                    break;

            }

        }
    }

    // 進行陰影大小刷新: 飛機陸地衝船
    public void ChangeShadowSize()
    {
        if (FMaster == null)
        {
            return;
        }
        if (m_eTrafficWay == E_TrafficWay.Sea)
        {
            FMaster.SetShadowActive(false);
            return;
        }
        m_byIsBigShadow = 0;
        if (DataMgrs.TrafficSettingDataMgr != null)
        {
            m_byIsBigShadow = DataMgrs.TrafficSettingDataMgr.GetTrafficShadow(m_eTrafficKind);
        }
        switch (m_byIsBigShadow)
        {
            case 0: FMaster.SetShadowKind(false); break;
            case 1: FMaster.SetShadowKind(true); break;
        }
    }
    #endregion


}
