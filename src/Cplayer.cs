/*
 * Client-side model of the logged-in player character. It extends CBasePlayer with stats,
 * item-slot arrays for the bag, bank and several storages, mission records and bit flags,
 * timed-buff state, and the handlers that decode server packets into those fields. Slot arrays are
 * built in OnEnable with one spare element so that indices start at 1, emptied in place by Reset
 * between sessions and released in OnDestroy. DoUpdate drives the per-tick behaviour: the idle
 * auto-sit timer, the auto-gather timer and the delivery NPC's return walk. Packet handlers named
 * Rev* read fields in a fixed order through a shared ref position, store them, then refresh
 * whichever UI forms exist and notify the mission guide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.Type;
using Game.Type.Role;
using Game.Type.Thing;
using Game.Utility;
using Game.Connect;
using Game.Logic;
using static Game.Logic.Flags;
using Game.Const;
using Game.Data;
namespace Game.Data;

public class Cplayer : CBasePlayer
{
    #region 变数宣告
    /// <summary>
    /// Packed enhancement state. RevAttrAddPlusResult reads five 4-bit levels from it with
    /// g_Func.AnalyseBit(AttrAddPlusKind, 4, 3..7), one for each of ATK, DEF, MATK, MDEF and SPD.
    /// It is replaced as a whole when a type-2 packet arrives.
    /// </summary>
    public int AttrAddPlusKind = 0;
    /// <summary>
    /// 人物技能点数
    /// </summary>
    public ushort Point = 0;
    /// <summary>
    /// 人物攻击力
    /// </summary>
    public ushort Atk = 0;
    /// <summary>
    /// 人物防御力
    /// </summary>
    public ushort Def = 0;
    /// <summary>
    /// 人物灵攻
    /// </summary>
    public ushort MAtk = 0;
    /// <summary>
    /// 人物灵防
    /// </summary>
    public ushort MDef = 0;
    /// <summary>
    /// 人物速度
    /// </summary>
    public ushort Spd = 0;
    /// <summary>
    /// 技能点数
    /// </summary>
    public ushort SkillPot = 0;
    /// <summary>
    /// 人物潜能点数
    /// </summary>
    public ushort AttrPot = 0;
    /// <summary>
    /// 击败数（kill NPC)
    /// </summary>
	public int KillNum = 0;
    /// <summary>
    /// 名声
    /// </summary>
    public byte Honor = 0;
    /// <summary>
    /// 装备附加攻击
    /// </summary>
    public int RideAtkEx = 0;
    /// <summary>
    /// 装备附加防御
    /// </summary>
    public int RideDefEx = 0;
    /// <summary>
    /// 装备附加灵攻
    /// </summary>
    public int RideMAtkEx = 0;
    /// <summary>
    /// 装备附加灵防
    /// </summary>
    public int RideMDefEx = 0;
    /// <summary>
    /// 装备附加速度
    /// </summary>
    public int RideSpdEx = 0;
    /// <summary>
    /// 装备附加血上限
    /// </summary>
    public int RideMHpEx = 0;
    /// <summary>
    /// 物品
    /// </summary>
    public CThing[] Thing = null;
    /// <summary>
    /// 钱庄
    /// </summary>
    public CBankThing[] BankThing = null;
    /// <summary>
    /// 仓储
    /// </summary>
    public CThing[] Storage50Space = null;
    /// <summary>
    /// 装备库
    /// </summary>
    public CThing[] StoreBoxSpace = null;
    /// <summary>
    /// 药品库
    /// </summary>
    public CThing[] PotionBoxSpace = null;
    /// <summary>
    /// 医疗箱
    /// </summary>
    public CThing[] MedicalBoxSpace = null;
    /// <summary>
    /// 书本槽 
    /// </summary>
    public CThing[] BookCaseSpace = null;
    /// <summary>
    /// 书桌
    /// </summary>
    public CThing[] BookDeskSpace = null;
    /// <summary>
    /// 当铺质押品
    /// </summary>
    public CThing[] PledgeBoxSpace = null;
    /// <summary>
    /// 超强仓库(野餐盒) --物品
    /// </summary>
    public CThing[] PicnicBoxSpace = null;
    /// <summary>
    /// 经验药水库 --物品
    /// </summary>
    public CThing[] ExpBoxSpace = null;
    /// <summary>
    /// 传送屋临时仓库
    /// </summary>
    public CThing[] ExpressSpace = null;
    /// <summary>
    /// Own side of a trade. OnEnable allocates it with CreateAndInitThingAry(3), giving 4 elements
    /// with slots 1 to 3 in use. Reset clears it and OnDestroy releases it.
    /// </summary>
    public CThing[] TradeItemOwnSpace = null;
    /// <summary>
    /// Other party's side of a trade, sized and managed exactly like TradeItemOwnSpace.
    /// </summary>
    public CThing[] TradeItemOtherSpace = null;
    /// <summary>
    /// 人物技能   
    /// </summary>
    public rdSkillInfo[] Skill = null;
    /// <summary>
    /// 主角技能拥有ID排序方式
    /// </summary>
    public List<ushort> SkillIDList = new List<ushort>();
    /// <summary>
    /// 装备附加技能所在的装备位置
    /// </summary>
    public List<int> EquipSkillIDList = new List<int>();

    /// <summary>
    /// 任务次数            
    /// </summary>
    public ushort MissionCount = 0;
    /// <summary>
    /// 任务
    /// </summary>
    public TMission[] Mission = new TMission[201];
    /// <summary>
    /// bit型任务          
    /// </summary>
    public byte[] BitMission = new byte[501];
    //==============================================================================
    bool BolChgMsn1 = false;
    /// <summary>
    /// Backing field for BolChgBitMsn. SetBitMission and RevInitBitMission raise it through the
    /// property, and no code in this class lowers it again.
    /// </summary>
    bool BolChgBitMsn1 = false;
    //========================================================================
    /// <summary>      
    /// 自动吃东西开关
    /// </summary>
    public byte AutoEatCount = 0;
    /// <summary>
    /// 随身加油包次数
    /// </summary>
    public byte isSIUse = 0;
    /// <summary>
    /// 经验加倍药水使用次数
    /// </summary>
    public byte isExpDBUse = 0;
    /// <summary>
    /// 经验药水经验倍率乘以十的值
    /// </summary>
    public byte GetExpPotionMul = 0;
    /// <summary>
    /// 梦守丹(预约经验丹)
    /// </summary>
    public bool isReserveExp = false;
    /// <summary>
    /// 佣兵时效中
    /// </summary>
    public bool isMercenary = false;

    /// <summary>
    /// 人物养成系统改变外形
    /// </summary>
    public byte IsChangeStus = 0;
    //==========================================================================
    /// <summary>
    /// 浪漫元宝是否在拍卖  
    /// </summary>
    public bool IsBeatOnSale = false;
    /// <summary>
    /// Three counters that ClearAutoProcCount zeroes on enable and on every Reset. OnDestroy sets
    /// the array to null, so ClearAutoProcCount must not run after destruction.
    /// </summary>
    public int[] AutoProcCount = new int[3];
    //==========================================================================
    /// <summary>
    /// 是否使用不超强炸弹
    /// </summary>
    public bool isUseBom = false;
    //==========================================================================
    /// <summary>
    /// 自动采集的ID
    /// </summary>
    public int AutoGatherIdx = 0;
    /// <summary>
    /// Timestamp of the last auto-gather sample. UpdateDoAutoGather adds the time elapsed since
    /// this moment to m_dAccSecond and then moves it forward. DoStartAutoGather and DisAutoGather
    /// reset it together with the accumulator so that a new gathering run starts from zero.
    /// </summary>
    private DateTime m_AutoGatherCheckTime = DateTime.Now;
    /// <summary>
    /// 龙柱类场景特效
    /// </summary>
    public GameObject[] SceneEffect = new GameObject[15];
    /// <summary>
    /// Names of scene-effect prefabs already requested for download. SetSceneEffect checks this
    /// list so a missing effect is requested only once until ClearSceenEffectDownloadRecord or
    /// Reset empties it.
    /// </summary>
    List<string> m_DownloadEffect = new List<string>();
    /// <summary>
    /// Names whose download failed, filled by FailDownloadEffect. SetSceneEffect will not request
    /// these again until the list is cleared.
    /// </summary>
    List<string> m_FailDownloadEffect = new List<string>();
    /// <summary>
    /// 魔法瓶储存量
    /// </summary>
    public int[] EMagicBottleSaveNum = new int[3];
    /// <summary>
    /// 靠近服务端实际计时 - 秒
    /// </summary>
    private double m_dAccSecond = 0.0f;
    /// <summary>
    /// 是否入浴中：为了防走动
    /// </summary>
    public bool IsBath;
    public byte IsBeQ = 0;
    public byte InsteadEcis = 0;
    public int MakingThingIdx = 0;
    //=================================================================
    private System.DateTime m_tNextCheckTime = System.DateTime.Now;
    /// <summary>
    /// Number of distinct wall-clock seconds that AutoSitdownOnNoAction has counted since the last
    /// reset. When it reaches 60 the character sits, and ClearCDTime sets it back to 0.
    /// </summary>
    private int m_iSeconds = 0;
    public bool IsUseStopExp;
    /// <summary>
    /// Chain slot waiting to be sent. UseEmergency sends it only when it is in 1 to 50 and then
    /// zeroes it, and notUseEmergency discards it without sending.
    /// </summary>
    public byte UseEmergencyNo = 0;

    /// <summary>
    /// 当前正在制作中的装备(未完成制作、不含员工)
    /// </summary>
    public List<byte> MakingIdxList = new List<byte>();
    /// <summary>
    /// 音乐中心信息
    /// </summary>
    public int MusicCenterInfo = 0;

    public byte UseStopExp;

    public byte TrainingKind;

    /// <summary>
    /// Slot number waiting to be sent by UseSigil. Only values 1 to 50 are sent, and it is zeroed
    /// afterwards or by NotUseSigil.
    /// </summary>
    public byte UseSigin;

    public bool PlaySound;

    public double PlaySoundTime;

    /// <summary>
    /// 是否正在淘宝
    /// </summary>
    public bool isDeliver = false;
    /// <summary>
    /// 前往客人npc的来源固定4个的坐标数据索引
    /// </summary>
    public byte DeliverFNpcIdx = 0;

    public DateTime StartTime;

    public DateTime EndTime;

    public TimeSpan TotalTime;

    /// <summary>
    /// 淘宝当前的包子物件
    /// </summary>
    public CFollowNpc DeliverBado = null;

    /// <summary>
    /// Movement mode of the delivery NPC, read from the packet in ReBadoDeliver as an
    /// E_ExpNpc_Kind. ShowDeliverBado sets it back to 0 once the in-and-out walk has turned around,
    /// so the return walk is started only once.
    /// </summary>
    public byte DeliverBadoMode = 0;

    /// <summary>
    /// 对方愿不愿意结婚
    /// </summary>
    public int SpouseTempID;
    /// <summary>
    /// 你愿不愿意结婚
    /// </summary>
    public byte MarryAns;
    /// <summary>
    /// 现在配偶物件
    /// </summary>
    public int MarryId;

    public byte PlayerIdxByGoFight;

    /// <summary>
    /// AddItem sets this to 1 on WL.InGamePlayer at the end of every call, whether or not any item
    /// was placed.
    /// </summary>
    public byte isDetectedGiveUpOver;
    public bool isDetectedOver;

    public bool isSendAutoUnFit = false;

    public bool isUseLuckyGrass = false;

    public byte mVictorItemidx = 0;

    //DB用
    public ushort CampSceneNum = 0;
    public ushort CampItemId = 0;

    public byte TimeMarkNum;
    public double[] TimeMarkBegin;
    public double TimeMarkUpdateBegin;

    public int MarkHuman = 0;
    public int MarkHumanID = 0;

    /// <summary>
    /// 制作地板的索引
    /// </summary>
    public byte MakeFloorIdx = 0;

    /// <summary>
    /// 当前选中的家具位置
    /// </summary>
    public ushort SelectFurIdx = 0;

    /// <summary>
    /// 制作的位置
    /// </summary>
    public int MakeX = 0;
    public int MakeY = 0;

    /// <summary>
    /// Cache guard for CheckCoolair. Once true, CheckCoolair returns at once with the old
    /// HaveCoolair, so a fresh scan of the furniture requires setting this back to false first.
    /// </summary>
    public bool CoolairBeCheck = false;
    /// <summary>
    /// 制冷器类型(1.一般药师的/2.装备药师的)
    /// </summary>
    public byte HaveCoolair = 0;

    /// <summary>
    /// 开始制作的时间
    /// </summary>
    public DateTime MakeStartTime;

    /// <summary>
    /// 制作预计完成的时间
    /// </summary>
    public DateTime MakeEndTime;

    /// <summary>
    /// 制作经过的时间
    /// </summary>
    public int MakeProcessingTime = 0;
    /// <summary>
    /// 制作预计所需时间
    /// </summary>
    public int MakeRequireTime = 0;

    /// <summary>
    /// 控制台序号
    /// </summary>
    public byte UseComputer = 0;

    /// <summary>
    /// 更换的浴室家具序号
    /// </summary>
    public ushort NewBathFurIdx = 0;

    /// <summary>
    /// 活力
    /// </summary>
    public byte Energy;
    /// <summary>
    /// 再生完成时间
    /// </summary>
    public byte MinutesTilEnergyRegain = 0;

    /// <summary>
    /// 昨日名声排名奖励值
    /// </summary>
    public byte Pk_RewardRank_Today = 0;

    public byte HomeOpenKind;

    #region 训练道场
    /// <summary>
    /// Seconds per its property doc, exposed through mwTrainRemainTime. No other code in this class
    /// reads it.
    /// </summary>
    private ushort m_wTrainRemainTime;
    #endregion

    #region 木人
    /// <summary>
    /// 木人两倍经验时效
    /// </summary>
    int m_iWoodManExpSecTime;
    /// <summary>
    /// 木人经验倍率
    /// </summary>
    byte m_byWoodManExpDoubleRate;
    #endregion

    /// <summary>
    /// 钱庄金
    /// </summary>
    int m_iBankGold = 0;
    //==========================================================
    public int SaleGold = 0;
    //==========================================================
    /// <summary>
    /// ATM夹金
    /// </summary>
    public int ATMGold;
    //==========================================================================
    /// <summary>
    /// 是否持有住宿客房
    /// </summary>
    public bool HasInnScene = false;
    /// <summary>
    /// 额外而外支付费用购买银行空间
    /// </summary>
    public bool ExtraPayToGetBank = false;
    /// <summary>
    /// 额外而外支付费用购买住宿空间
    /// </summary>
    public bool ExtraPayToGetInn = false;
    /// <summary>
    /// 是否使用加值空间契约
    /// </summary>
    public bool isUseRoomCompact = false;

    /// <summary>
    /// 是否满足在线经验
    /// </summary>
    public bool isEnoughPlayTime;
    //==========================================================================
    /// <summary>
    /// 使用中道具格子序号
    /// </summary>
    private byte m_byToolGridIdx;      
    private byte m_byToolsKind;        
    //======================================================    
    public uint SellToNpcTradeRule = 0;
    public uint m_dwRemainSellValue = 0;
    public bool isItemDouble;
    /// <summary>
    /// 彩卷
    /// </summary>
    public bool isLucky7;
    public byte LuckyCount = 0;

    /// <summary>
    /// Backing field for mbCooperateEventFightVictory, which Reset sets to false.
    /// </summary>
    private bool m_bCooperateEventFightVictory;

    /// <summary>
    /// Backing field for PicnicBoxItemIdx, which Reset sets to 0.
    /// </summary>
    private int m_iPicnicBoxItemIdx;

    public rTradeRules InterchangeableTradeRule = new rTradeRules();

    /// <summary>
    /// Scratch buffer used by RevSpaceFlag to assemble the room list and the final chat line. Being
    /// a field, it keeps its text between packets until a case overwrites it.
    /// </summary>
    private string tempString = string.Empty;
    /// <summary>
    /// Second scratch buffer used by RevSpaceFlag for the remaining-time part of the message in
    /// case 5.
    /// </summary>
    private string tempString2 = string.Empty;
    #endregion

    #region 游标
    /// <summary>
    /// Pair of a status byte and a scene number. Reset replaces DupStatus with a default instance,
    /// which sets both fields to zero.
    /// </summary>
    public struct rDupStatus
    {
        public byte Status;
        public ushort Scene;
    }
    public rDupStatus DupStatus = new rDupStatus();
    #endregion
    #region read / write属性
    /// <summary>
    /// 人物GID
    /// </summary>
    public override int ID
    {
        // The reload runs only when the value actually differs, so assigning the same ID again
        // does not reload the auto-play settings.
        set
        {
            // 头像
            if (base.ID != value)
            {
                base.ID = value;
                // Runs after base.ID holds the new value, so anything AutoPlay.Load reads about
                // the player already sees the new ID.
                OnIDChangeDo();
            }
        }

        get
        {
            return base.ID;
        }
    }
    /// <summary>
    /// 血上限
    /// </summary>
    public override int MaxHp
    {
        // Every assignment, including the recalculations in SetAttr, ends with
        // AutoPlay.RefreshEatCheckValue, so auto-play's eat thresholds follow the new maximum.
        set
        {
            base.MaxHp = value;
            AutoPlay.RefreshEatCheckValue();
        }

        get
        {
            return base.MaxHp;
        }
    }
    /// <summary>
    /// 蓝上限
    /// </summary>
    public override int MaxSp
    {
        // Same pattern as MaxHp: store the value, then refresh the auto-play eat thresholds.
        set
        {
            base.MaxSp = value;
            AutoPlay.RefreshEatCheckValue();
        }

        get
        {
            return base.MaxSp;
        }
    }
  
    private string m_strAccount = string.Empty;
    /// <summary>
    /// 帐号
    /// </summary>
    public string Account
    {
        set { m_strAccount = value; }
        get { return m_strAccount; }
    }

    /// <summary>
    /// 记录上一个地图
    /// </summary>
    public ushort BeforeSceneNum { get; set; }

    /// <summary>
    /// 人物所在场景号
    /// </summary>
    public override ushort SceneNum
    {
        set
        {
            // BeforeSceneNum is overwritten on every assignment, even when the scene does not
            // change. Assigning the current scene twice therefore leaves BeforeSceneNum equal to
            // SceneNum.
            BeforeSceneNum = base.SceneNum;
            if (base.SceneNum != value)
            {                
                base.SceneNum = value;
                // The mission guide is told only about a real scene change, and only when both
                // GameManager and MissionGuide exist.
                if (null != WL.GameManager && null != WL.GameManager.MissionGuide)
                {
                    WL.GameManager.MissionGuide.OnPlayerInfoChangeCheck();
                }
            }
        }

        get
        {
            return base.SceneNum;
        }
    }

    #region 训练道场
    /// <summary>
    /// 道场开启剩余时间（秒）
    /// </summary>
    public ushort mwTrainRemainTime
    {
        get { return m_wTrainRemainTime; }
        set { m_wTrainRemainTime = value; }
    }
    #endregion

    #region 木人
    /// <summary>
    /// 木人经验
    /// </summary>
    public bool IsUseWoodManExpDouble
    {
        // Double wood-man experience counts as active while any remaining seconds are left. A
        // value of 0 or a negative value means inactive.
        get { return m_iWoodManExpSecTime > 0; }
    }

    public int miWoodManExpSecTime
    {
        set { m_iWoodManExpSecTime = value; }
        get { return m_iWoodManExpSecTime; }
    }

    public byte mbyWoodManExpDoubleRate
    {
        set { m_byWoodManExpDoubleRate = value; }
        get { return m_byWoodManExpDoubleRate; }
    }
    #endregion

    /// <summary>
    /// 钱
    /// </summary>
    public int Gold
    {
        get
        {
            return base.Gold;
        }
        // This property is declared without override, so the UI refreshes below run only when Gold
        // is written through a Cplayer-typed reference. Writes through a CBasePlayer reference go
        // straight to the base value. AddGold and DelGold use this setter.
        set
        {
            base.Gold = value;
            // Each form is null-checked and refreshed only if it currently exists, so gold can
            // change before any UI has been created.
            if (UIHandle.MainForm != null)
            {
                UIHandle.MainForm.SetShowGold(base.Gold);
            }
            if (null != UIHandle.SaleToNpcForm)
            {
                UIHandle.SaleToNpcForm.OnShowStateChange();
            }
            if (null != UIHandle.NpcStoreForm)
            {
                UIHandle.NpcStoreForm.OnShowStateChange();
            }
            if (null != UIHandle.UI_ItemForm)
            {
                UIHandle.UI_ItemForm.OnShowStateChange();
            }
            if (null != UIHandle.MoneyBankForm)
            {
                UIHandle.MoneyBankForm.OnShowStateChange();
            }
            if (null != WL.GameManager && null != WL.GameManager.MissionGuide)
            {
                WL.GameManager.MissionGuide.OnPlayerInfoChangeCheck();
            }
        }

    }
    /// <summary>
    /// 钱庄金
    /// </summary>
    public int BankGold
    {
        get { return m_iBankGold; }
        // The bank form is the only view of bank gold refreshed here. AddBankGold and DelBankGold
        // go through this setter.
        set
        {
            m_iBankGold = value;
            if (null != UIHandle.MoneyBankForm)
            {
                UIHandle.MoneyBankForm.OnShowStateChange();
            }
        }
    }
    /// <summary>
    /// 道具格子
    /// </summary>
    public byte ToolGridIdx
    {
        get { return m_byToolGridIdx; }
        set { m_byToolGridIdx = value; }
    }
    /// <summary>
    /// 道具类型
    /// </summary>
    public byte ToolsKind
    {
        get { return m_byToolsKind; }
        set { m_byToolsKind = value; }
    }

    /// <summary>
    /// 临时用来给活动NPC开启活动宝库使用的
    /// </summary>
	public bool mbCooperateEventFightVictory
	{
		get { return m_bCooperateEventFightVictory; }
		set { m_bCooperateEventFightVictory = value; }
	}

    public int PicnicBoxItemIdx
    {
        set { m_iPicnicBoxItemIdx = value; }
        get { return m_iPicnicBoxItemIdx; }
    }
    #endregion

    #region 共用
    /// <summary>
    /// Builds a 1-based slot array. The array has iMax + 1 elements, so CreateAndInitThingAry(50)
    /// returns 51 elements where slots 1 to 50 are used and slot 0 is also created but left out of
    /// the searches in this class. Each element is a new ScriptableObject instance. A CThing gets
    /// the bag image-update callback, a CBankThing gets the bank callback, and any other T is
    /// created without that initialisation.
    /// </summary>
    public static T[] CreateAndInitThingAry<T>( int iMax ) where T : CBaseThing
    {
        T[] thingAry = new T[ iMax + 1 ];
        for( int i = 0; i < thingAry.Length; i ++ )
        {
            thingAry[i] = ScriptableObject.CreateInstance<T>();
            // The checks are on the runtime instance, so a subclass of CThing also receives the
            // bag image callback.
            if( thingAry[i] is CThing )
            {
                thingAry[i].DoBaseThingInit( UIHandle.DoUpdateThingsItemImage );
            }
            else if( thingAry[i] is CBankThing )
            {
                thingAry[i].DoBaseThingInit( UIHandle.DoUpdateBankThingsItemImage );
            }
        }

        return thingAry;
    }
    #endregion
    #region 每次连线进来＆出去，初始化

    #region ScriptableObject生命周期
    /// <summary>
    /// Runs when Unity enables the object. It calls the base first, then replaces every slot array
    /// with freshly created instances. The sizes are 50 for bag, bank and storage, 10 for the
    /// furniture boxes and the exp box, 25 for the pledge box, 15 for the picnic box, 4 for express
    /// and 3 for each trade side. Each array gets one extra element for index 0.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
                        
        // The kind is set to Player before any array is built, so base behaviour that depends on
        // Hum_Kind already sees a player.
        Hum_Kind = E_HumKind.Player;
        
        Thing = CreateAndInitThingAry<CThing>( 50 );

        BankThing = CreateAndInitThingAry<CBankThing>( 50 );
        Storage50Space = CreateAndInitThingAry<CThing>( 50 );
        
        StoreBoxSpace = CreateAndInitThingAry<CThing>( 10 );
        PotionBoxSpace = CreateAndInitThingAry<CThing>( 10 );
        MedicalBoxSpace = CreateAndInitThingAry<CThing>( 10 );
        BookCaseSpace = CreateAndInitThingAry<CThing>( 10 );
        BookDeskSpace = CreateAndInitThingAry<CThing>( 10 );
        PledgeBoxSpace = CreateAndInitThingAry<CThing>( 25 );

        //超强仓库(野餐盒)
        PicnicBoxSpace = CreateAndInitThingAry<CThing>( 15 );

        //经验药水库
        ExpBoxSpace = CreateAndInitThingAry<CThing>( 10 );

        //传送屋临时仓库
        ExpressSpace = CreateAndInitThingAry<CThing>( 4 );
        //交易物品
        TradeItemOwnSpace = CreateAndInitThingAry<CThing>( 3 );
        //交易物品
        TradeItemOtherSpace = CreateAndInitThingAry<CThing>( 3 );
        // create cupboard items.
        if (WL.GameManager.StorageManager != null)
        {
            // Cupboard item objects belong to StorageManager and survive this player instance.
            // Existing ones are only cleared and missing ones are created, so other code holding
            // references to them keeps valid objects.
            for (int i = 0; i < WL.GameManager.StorageManager.CupBoardItem.Length; i++)
            {
                if (WL.GameManager.StorageManager.CupBoardItem[i] == null)
                    WL.GameManager.StorageManager.CupBoardItem[i] = ScriptableObject.CreateInstance<CThing>();
                else
                    WL.GameManager.StorageManager.CupBoardItem[i].Clear();
            }
        }       
                        
        // 501 skill records indexed by the skill data's Key. SetAttr and GetSkillLv read
        // Skill[Key] directly, so every Key must be below 501.
        Skill = new rdSkillInfo[501]; /*主人翁技能属性*/
        
        // A new team object with room for 4 partners is created on every enable, discarding any
        // previous team.
        Team = new TCY_Team();
        Team.Partner = new TCY_Partner[ 4 ];
        // The auto counters and the idle-sit timer start from zero for the new instance.
        ClearAutoProcCount();
        ClearCDTime();
        
    }

    /// <summary>
    /// Releases the storage arrays through g_Func.gDeleteThings and nulls each field afterwards, so
    /// later Reset or lookup calls must not run on a destroyed player.
    /// </summary>
    protected override void OnDestroy()
    {
        Skill = null;
        SkillIDList = null;
        EquipSkillIDList = null;

        Mission = null;
        BitMission = null;
        AutoProcCount = null;

        g_Func.gDeleteThings( BankThing );
        BankThing = null;
        g_Func.gDeleteThings( Storage50Space );
        Storage50Space = null;
        g_Func.gDeleteThings( StoreBoxSpace );
        StoreBoxSpace = null;
        g_Func.gDeleteThings( PotionBoxSpace );
        PotionBoxSpace = null;
        g_Func.gDeleteThings( MedicalBoxSpace );
        MedicalBoxSpace = null;
        g_Func.gDeleteThings( BookCaseSpace );
        BookCaseSpace = null;
        g_Func.gDeleteThings( BookDeskSpace );
        BookDeskSpace = null;
        g_Func.gDeleteThings( PledgeBoxSpace );
        PledgeBoxSpace = null;

        g_Func.gDeleteThings( PicnicBoxSpace );
        PicnicBoxSpace = null;
        g_Func.gDeleteThings( ExpressSpace );
        ExpressSpace = null;
        g_Func.gDeleteThings( TradeItemOwnSpace );
        TradeItemOwnSpace = null;
        g_Func.gDeleteThings( TradeItemOtherSpace );
        TradeItemOtherSpace = null;

        // The bag array is released only after base.OnDestroy has finished, so it is still present
        // during the base teardown.
        base.OnDestroy();

        g_Func.gDeleteThings( Thing );
        Thing = null;
        
    }

    #endregion
    /// <summary>
    /// 清除人物物件
    /// </summary>
    public void Reset()
    {
        // Empties the player's data in place without reallocating, for reuse when a connection
        // ends or restarts. It needs the arrays built by OnEnable and dereferences Thing,
        // BankThing, Skill, Mission, BitMission and the express and trade arrays without null
        // checks. Only the equipment, bag, bank, express and trade slots are cleared.
        // Storage50Space and the furniture, pledge, picnic and exp boxes keep their contents.
        int iIndex;

        for (iIndex = 0; iIndex < Equip.Length; iIndex++)
        {
            if (Equip[iIndex] != null)
                Equip[iIndex].Clear();
        }
        for (iIndex = 0; iIndex < Thing.Length; iIndex++)
        {
            if (Thing[iIndex] != null)
                Thing[iIndex].Clear();
        }
        for (iIndex = 0; iIndex < BankThing.Length; iIndex++)
        {
            if (BankThing[iIndex] != null)
                BankThing[iIndex].Clear();
        }

        // Each skill record is cleared in place. Together with clearing SkillIDList below, this
        // leaves no learned skill for CheckOwnSkill to find.
        for (iIndex = 0; iIndex < Skill.Length; iIndex++)
        {
            Skill[iIndex].Clear();
        }
        if (SkillIDList != null)
            SkillIDList.Clear();
        if (EquipSkillIDList != null)
            EquipSkillIDList.Clear();
        // MissionCount is zeroed here because RevInitMission only adds to it. Without this, a
        // second login would count the same missions twice.
        MissionCount = 0;
        for (iIndex = 0; iIndex < Mission.Length; iIndex++)
        {
            Mission[iIndex].Clear();
        }

        for (iIndex = 0; iIndex < BitMission.Length; ++iIndex)
        {
            BitMission[iIndex] = 0;
        }
        for (iIndex = 0; iIndex < ExpressSpace.Length; iIndex++)
        {
            if (ExpressSpace[iIndex] != null)
                ExpressSpace[iIndex].Clear();
        }
        for (iIndex = 0; iIndex < TradeItemOwnSpace.Length; iIndex++)
        {
            if (TradeItemOwnSpace[iIndex] != null)
                TradeItemOwnSpace[iIndex].Clear();
        }

        for (iIndex = 0; iIndex < TradeItemOtherSpace.Length; iIndex++)
        {
            if (TradeItemOtherSpace[iIndex] != null)
                TradeItemOtherSpace[iIndex].Clear();
        }
        
        ToolGridIdx = 0;
        ToolsKind = 0;
        AutoGatherIdx = 0;
        // A new default struct replaces DupStatus, so both Status and Scene become 0.
        DupStatus = new rDupStatus();

        mbCooperateEventFightVictory = false;
        mVictorItemidx = 0;
        PicnicBoxItemIdx = 0;
        // The five state-box status values are zeroed. The fields below clear the effect download
        // history, so effects that failed earlier may be requested again in the next session.
        ClearAllStateBoxStatus();

        //清除特效
        m_DownloadEffect.Clear();
        // After this, an effect that failed to download earlier can trigger a new download request
        // from SetSceneEffect.
        m_FailDownloadEffect.Clear();

        // Same timer reset as OnEnable, so idle-sit counting restarts from zero.
        ClearAutoProcCount();
        ClearCDTime();        
    }
    #endregion
    /// <summary>
    /// Zeroes every element of AutoProcCount. The array must not be null, so this cannot run after
    /// OnDestroy.
    /// </summary>
    public void ClearAutoProcCount()
    {
        for ( int i = 0; i < AutoProcCount.Length ; i++ )
        {
            AutoProcCount[i] = 0;
        }
    }
    /// <summary>
    /// Per-tick entry point. The idle-sit check runs before the base update, and auto-gather and
    /// the delivery NPC are updated after it.
    /// </summary>
    public override void DoUpdate(Cplayer MainPPL)
    {
        AutoSitdownOnNoAction();
        base.DoUpdate(MainPPL);
        UpdateDoAutoGather();
        ShowDeliverBado();
    }

    #region 挂机坐下部分
    /// <summary>
    /// Puts an idle character into the sitting pose after 60 counted seconds without walking.
    /// Walking resets the count through ClearCDTime, which this method installs as Role.OnWalkToDo.
    /// Sitting is skipped while bridal, vending, stalling, fighting, in an event, bathing,
    /// gathering or when the role cannot change pose. On success the new pose is sent to the
    /// server.
    /// </summary>
    void AutoSitdownOnNoAction()
    {
        // No role object means nothing on screen to pose yet, so no counting happens either.
        if (null == Role)
            return;

        // 幻侣中禁止坐下
        if( bIsBridal )
            return;

        // Any of the three stall or vendor states blocks the idle sit and also stops the counter
        // from advancing.
        if( isVender || isStallPet || isStallUtensil )
            return;

        Vector2 Obj1;
        Vector2 Obj2;
        E_Pose setPose = E_Pose.Sit;

        // ClearCDTime is installed only when no walk callback is set, so an existing callback is
        // never replaced. Once installed, every walk restarts the 60-second count.
        if (null == Role.OnWalkToDo)
            Role.OnWalkToDo = ClearCDTime;

        // Only the seconds component is compared, so repeated calls within the same wall-clock
        // second count once. For example, calls at 10:00:05.1 and 10:00:05.9 add a single tick.
        // Two calls exactly one minute apart also share a seconds value and the later one is
        // skipped.
        if (DateTime.Now.Second == m_tNextCheckTime.Second) return;
        m_tNextCheckTime = DateTime.Now;
        m_iSeconds++;
        // For example, after the 59th counted second this still returns, and the 60th passes
        // through.
        if (m_iSeconds < 60) return;
        // The count is reset before the conditions are checked, so a blocked attempt waits another
        // full 60 counted seconds before trying again.
        m_iSeconds = 0;
        //判断挂机条件
        if (Role.CurrPose != E_Pose.Stand
            || WL.GameManager.EventManage.DoingEvent
            || WL.IsFighting
            || this.isDoBathSpring   //泡温泉
            || this.isAutoGather     //采集
            || !Role.CheckCanChangePose(setPose, 0) //不可找状态
            || this.isDoBathinHome      //泡家里澡盆
            )
        {
            return;
        }

        // Reached only when standing and free. The direction is reapplied so the sitting sprite
        // faces the way the character already faced.
        Role.SetPose(setPose);
        Role.SetShowDirection((int)Role.Direction, null);
        //给闯关怪物进行朝向改变
        if (null != GoFightNpc)
        {
            // The companion that fights alongside the player also sits. Its facing is computed
            // from its own position toward the player's position, converted to integers.
            Obj1 = GoFightNpc.GetFNpcPos();
            Obj2 = (Vector2)Role.GetPos();
            E_Face MixFace = gGameRuleFunc.GetDirection((E_Face)GoFightNpc.Direction, System.Convert.ToInt32(Obj1.x), System.Convert.ToInt32(Obj1.y), System.Convert.ToInt32(Obj2.x), System.Convert.ToInt32(Obj2.y));
            // Facings 0, Left, Down and Right are replaced by the enum value one above, so the
            // sitting NPC is never shown with one of those four values.
            if (MixFace == 0 || MixFace == E_Face.Left || MixFace == E_Face.Down || MixFace == E_Face.Right)
            {
                MixFace = (E_Face)((byte)MixFace + 1);
            }
            GoFightNpc.Pose_Kind = setPose;
            GoFightNpc.SetShowDirection((byte)MixFace);
        }

        // The server is told the new pose as a code built by CBaseRoleAction.GetRj from the pose
        // and current direction.
        C_GSSendChangePose( CBaseRoleAction.GetRj( setPose, Role.Direction ) );
    }
    #endregion
    #region 人物ID改变时载入自动设定
    /// <summary>
    /// Called by the ID setter after a real change. It loads the auto-play settings with the
    /// argument true.
    /// </summary>
    private void OnIDChangeDo()
    {
        AutoPlay.Load(true);
    }
    #endregion

    #region 清除挂机计时
    /// <summary>
    /// Restarts the idle-sit count. It is installed as the walk callback and is also called on
    /// enable and on Reset.
    /// </summary>
    void ClearCDTime()
    {
        m_tNextCheckTime = System.DateTime.Now;
        m_iSeconds = 0;
    }
    #endregion
    #region 寻找任务
    /// <summary>
    /// Linear search of mission slots 1 to 200 for the given ID. It returns the first matching
    /// slot, or 0 when the ID is 0 or not found. Slot 0 is never checked or returned, which is why
    /// 0 can mean "none".
    /// </summary>
    public int FindMission(ushort wMissionID)
    {
        int i;
        // ID 0 marks an empty slot in the Mission array, so it is rejected here instead of
        // matching the first free slot.
        if (wMissionID == 0)
        {
            return 0;
        }
        for (i = 1; i <= 200; i++)
        {
            if (Mission[i].ID == wMissionID)
            {
                return i;
            }
        }

        return 0;
    }//fun end

    #endregion
    #region 取得任务空位
    /// <summary>
    /// Returns the first slot whose ID is 0, or 0 when MissionCount already reached 200 or no free
    /// slot is found.
    /// </summary>
    public int GetMissionSpace()
    {
        int fun_result = 0;

        if (MissionCount < 200)
        {
            // The loop ends before 200, so slot 200 is never handed out by this method, while
            // FindMission does look there.
            for (int i = 1; i < 200; i++)
            {
                if (Mission[i].ID == 0)
                {
                    fun_result = i;
                    break;
                }
            }
        }


        return fun_result;
    }//fun end
    #endregion
    #region 增加任务（任务ID,任务数量）
    /// <summary>
    /// Adds byQuant to an existing mission, or claims a free slot for a new one. It returns the
    /// slot index, or 0 when the ID is 0 or no space is left. The task view, the cooperative-fight
    /// form and the mission guide are refreshed only when something changed.
    /// </summary>
    public int AddMission(ushort wMissionID, byte byQuant)
    {
        int iIdx;
        bool bIsUpdate = false;

        if (0 == wMissionID)
        {
            return 0;
        }

        // Looking up first makes a repeated add change the quantity instead of creating a
        // duplicate slot for the same mission.
        iIdx = FindMission(wMissionID);

        if (iIdx <= 0)
        {
            if (byQuant <= 255)
            {
                // A new mission depends on GetMissionSpace. When all slots are taken, iIdx stays
                // 0, nothing is written and no UI refresh happens.
                iIdx = GetMissionSpace();

                if (iIdx > 0)
                {
                    // The ID is set before the quantity, so the slot is already recognised as
                    // occupied by later lookups.
                    Mission[iIdx].SetID(wMissionID);
                    Mission[iIdx].ModifyQuantity(byQuant, false);

                    // MissionCount grows only for newly claimed slots. Quantity changes on
                    // existing missions leave it alone.
                    MissionCount++;

                    BolChgMsn = true;
                    bIsUpdate = true;
                }
            }
        }
        else
        {
            // The call form (amount, false) is the same one DelMission uses with a negative amount
            // to subtract, so here the quantity grows by byQuant.
            Mission[iIdx].ModifyQuantity(byQuant, false);
            bIsUpdate = true; ;
        }
        // bIsUpdate 是只有在任務有增加或數量改變時才會,但是在BaseClass CountMark2Line 還是可能直接刪除任務,造成視窗還是的顯示任務的問題
        // 當有任務改變時,就把任務window 更新好了. 可以直接從buffer拿到資料.
        if (bIsUpdate)
        {
            // The reward count is refreshed only while that form is open, and it is keyed by
            // mission ID, not slot index.
            if (UIHandle.CooperateFightForm != null
                && UIHandle.CooperateFightForm.mbFormIsOpen)
            {
                //  event mark quantity changed, to refresh showing info.
                UIHandle.CooperateFightForm.SetEventFightRewardCount(wMissionID);
            }

            // The form reference is tested with Unity's object truthiness, so a destroyed form
            // counts as absent.
            if (UIHandle.UI_TaskViewForm)
                UIHandle.UI_TaskViewForm.RefreshShowObj();
            if (null != WL.GameManager && null != WL.GameManager.MissionGuide)
                WL.GameManager.MissionGuide.OnPlayerInfoChangeCheck();
        }
        // For example, adding ID 300 when it sits in slot 12 returns 12. Adding a new ID with
        // every slot full returns 0.
        return iIdx;
    }//fun end
    #endregion

    /// <summary>
    /// 设定位元任务的开关
    /// </summary>
    #region 设定BIT任务
    public void SetBitMission(ushort wMissionIdx, byte byVal)
    {
        // Sets or clears one bit of the BitMission table, where wMissionIdx is a 1-based bit
        // number. For the PK-matching marks, a raised value starts matching and a lowered value
        // cancels it, with different handling in and out of battle. After storing the bit it
        // refreshes the task view, cancels matching when neither single nor team mark is set, and
        // informs the lottery manager and mission guide.
        ushort wCol, wRow;
        byte byMissionVal;
        bool bIsCancelOnlotto = false;
        // The mark is looked up by bit index with FindOne2, while the cancel check further down
        // looks marks up by mark ID with FindOne and uses their BitID.
        COneMarkData aMark = DataMgrs.MarkData.FindOne2(wMissionIdx);

        // Only these six mark IDs take part in the matching logic. All other marks go straight to
        // the bit update.
        if( aMark.ID == 50015 ||
            aMark.ID == 50017 ||
            aMark.ID == 50013 ||
            aMark.ID == 10753 ||
            aMark.ID == 10755 ||
            aMark.ID == 50127 )
        {
            // The current stored bit is read before this call changes it, so byVal can be compared
            // against the old value to see whether the bit is being raised or lowered.
            byMissionVal = ( byte )WL.GameManager.HumManage.DetectBitMission( wMissionIdx );
            // A rise from 0 to 1 starts matching. Marks 50013 and 50017 set the single or team PK
            // sign, while 50015 and 50127 only show their message.
            if( byVal > byMissionVal )
            {
                if( aMark.ID == 50015 )
                {
                    UIHandle.AC_shortMsgForm.showMsg( "现在不用P自动配对撮合中.....", 0 );
                }

                // 单P
                if( aMark.ID == 50013 )
                {
                    CActivityManage.OnSetBitMissionSetPKSign( E_PKSign.Single );
                    UIHandle.AC_shortMsgForm.showMsg( "单P自动配对撮合中.....", 0 );
                }
                // 团P
                if( aMark.ID == 50017 )
                {
                    CActivityManage.OnSetBitMissionSetPKSign( E_PKSign.Team );
                    UIHandle.AC_shortMsgForm.showMsg( "团p自动配对撮合中.....", 0 );
                }

                if( aMark.ID == 50127 )
                {
                    UIHandle.AC_shortMsgForm.showMsg( "4P挑战赛自动撮合中", 0 );
                }
                
            }
            else if( byVal < byMissionVal )
            {
                // 非战斗中才在下面统一取消撮合
                if( CFightManager.PlayerWarType == E_WarType.War_None )
                {
                    // Outside battle the cancel is only remembered here. It is applied after the
                    // bit has been written, and only if neither single nor team mark remains set.
                    if( aMark.ID == 50015 )
                    {
                        bIsCancelOnlotto = true;
                    }

                    if( aMark.ID == 50013 )
                    {
                        bIsCancelOnlotto = true;
                    }

                    if( aMark.ID == 50017 )
                    {
                        bIsCancelOnlotto = true;
                    }

                    if( aMark.ID == 50127 )
                    {
                        bIsCancelOnlotto = true;
                    }

                }
                else
                {
                    // In battle the four matching marks cancel right away by clearing the PK sign,
                    // without waiting for the bit update below.
                    if( ( aMark.ID == 50015 ) ||
                        ( aMark.ID == 50013 ) ||
                        ( aMark.ID == 50017 ) ||
                        ( aMark.ID == 50127 ) )
                    {
                        // 如果是戰斗狀態那就直接取消
                        CActivityManage.OnSetBitMissionSetPKSign( E_PKSign.None );
                        UIHandle.AC_shortMsgForm.showMsg( "取消撮合", 1 );
                    }
                }
            }
        }
        // Converts the bit number to a 1-based byte column and a 1-based bit row. For example,
        // index 10 gives column ceil(10/8) = 2 and row 10 - 8 = 2, which is bit 1 of
        // BitMission[2]. Index 8 gives column 1 and row 8, which is bit 7 of BitMission[1].
        wCol = ( ushort )Mathf.Ceil( wMissionIdx / 8f );
        wRow = ( ushort )( wMissionIdx - ( ( wCol - 1 ) * 8 ) );

        // Any value above 1 is treated as 0, so only exactly 1 sets the bit. A value of 2 clears
        // it.
        if( byVal > 1 )
        {
            byVal = 0;
        }

        if (byVal == 1)
        {
            // Sets bit (row - 1) and leaves the other seven bits of that byte unchanged.
            BitMission[wCol] = (byte)(BitMission[wCol] | (1 << (wRow - 1)));
        }
        else if (byVal == 0)
        {
            // Clears bit (row - 1) by masking with its complement, leaving the other seven bits
            // unchanged.
            BitMission[wCol] = (byte)(BitMission[wCol] & ~(1 << (wRow - 1)));
        }

        // Raised on every call, even when the stored byte did not change.
        BolChgBitMsn = true;
        if (UIHandle.UI_TaskViewForm != null)
        {
            UIHandle.UI_TaskViewForm.RefreshShowObj();
        }
        // 如果所有的團或單的任務都没選擇 就取消撮合
        if( WL.GameManager.HumManage.DetectBitMission( DataMgrs.MarkData.FindOne( (ushort)50013 ).BitID ) == 0 )
        {
            // Both the single and the team mark bits must read 0 after the write for a cancel to
            // happen. The 50015 and 50127 bits are not consulted here.
            if( WL.GameManager.HumManage.DetectBitMission( DataMgrs.MarkData.FindOne( (ushort)50017 ).BitID ) == 0 )
            {
                // This is where the cancel remembered outside battle takes effect. Running it
                // after the bit write means the checks above already see the new bit.
                if( bIsCancelOnlotto )
                {
                    CActivityManage.OnSetBitMissionSetPKSign( E_PKSign.None );
                    UIHandle.AC_shortMsgForm.showMsg( "取消撮合", 0 );

                }
            }
        }
        if( UIHandle.UI_TaskViewForm != null )
        {
            UIHandle.UI_TaskViewForm.RefreshShowObj();
        }

        if( null != WL.GameManager
            && null != WL.GameManager.OnlineLotteryManager )
        {
            // The lottery manager receives the bit index and the normalised value of 0 or 1, not
            // the caller's raw byVal.
            WL.GameManager.OnlineLotteryManager.CheckAndSetLotteryBtnActive( wMissionIdx, byVal );
        }

        if( null != WL.GameManager && null != WL.GameManager.MissionGuide )
            WL.GameManager.MissionGuide.OnPlayerInfoChangeCheck();
    }
    #endregion
    #region 删除任务（任务ID,删除数量）
    /// <summary>
    /// Subtracts byQuant from a mission's quantity. It returns the slot index on success, or 0 when
    /// the ID is 0, the mission is absent, or the quantity is too small. Reaching zero frees the
    /// slot, lowers MissionCount and refreshes the UI.
    /// </summary>
    public int DelMission(ushort wMissionID, byte byQuant)
    {
        int iIdx;

        if (0 == wMissionID)
        {
            return 0;
        }

        #region 寻找任务
        // Without a matching slot there is nothing to subtract, so the method leaves everything
        // untouched.
        iIdx = FindMission(wMissionID);

        if (0 >= iIdx)
        {
            return 0;
        }
        #endregion

        // A request larger than the current quantity is refused entirely. For example, quantity 3
        // and byQuant 5 returns 0 with no change, while byQuant 3 empties the slot.
        if (Mission[iIdx].Quantity >= byQuant)
        {
            Mission[iIdx].ModifyQuantity(-byQuant, false);

            // The slot is released only when the quantity hits exactly zero. A partial removal
            // keeps the mission and skips the UI refresh.
            if (Mission[iIdx].Quantity == 0)
            {
                // MissionCount is unsigned, so the guard keeps it from wrapping below zero.
                if (MissionCount > 0)
                {
                    MissionCount--;
                }
                // Setting the ID to 0 is what marks the slot free for GetMissionSpace and
                // invisible to FindMission.
                Mission[iIdx].SetID(0);
                BolChgMsn = true;
                         
                if (UIHandle.UI_TaskViewForm != null)
                {
                    UIHandle.UI_TaskViewForm.RefreshShowObj();
                }
                if (null != WL.GameManager && null != WL.GameManager.MissionGuide)
                    WL.GameManager.MissionGuide.OnPlayerInfoChangeCheck();
            }
            return iIdx;
        }

        return 0;
    }
    #endregion
    #region 释放任务
    /// <summary>
    /// Clears a mission slot whatever its quantity. It returns the slot index, or 0 when the
    /// mission is absent. Unlike DelMission, it leaves MissionCount unchanged.
    /// </summary>
    public int FreeMission(ushort wMissionID)
    {
        int iIdx;
        iIdx = FindMission(wMissionID);

        if (iIdx > 0)
        {

            Mission[iIdx].SetID(0);
            // The call form (0, true) is used here, unlike the (amount, false) form used for
            // adding and subtracting, to zero the quantity.
            Mission[iIdx].ModifyQuantity(0, true);

            BolChgMsn = true;

            if (UIHandle.UI_TaskViewForm != null)
            {
                UIHandle.UI_TaskViewForm.RefreshShowObj();
            }
            if (null != WL.GameManager && null != WL.GameManager.MissionGuide)
                WL.GameManager.MissionGuide.OnPlayerInfoChangeCheck();
            return iIdx;
        }

        return 0;
    }
    #endregion
    /// <summary>
    /// 0~200
    /// </summary>
    #region 取得任务步骤
    public byte GetMissionStep(ushort wMissionID)
    {
        // Returns the stored quantity as the mission's step, or 0 when the mission is absent. A
        // present mission at step 0 and a missing one therefore give the same result.
        int iIdx;

        iIdx = FindMission(wMissionID);

        if (iIdx > 0)
        {
            return Mission[iIdx].Quantity;
        }

        return 0;
    }
    #endregion
    #region 接收初始任务

    /// <summary>
    /// Decodes the full mission list sent at login and raises the MarksSetp stage with the mission
    /// guide. Each record is 4 characters: a byte slot index, a 2-character mission ID and a byte
    /// quantity. Records start after the first character, so a 9-character packet holds (9 - 1) / 4
    /// = 2 records.
    /// </summary>
    public void RevInitMission(string Data)
    {
        // Position 1 skips the packet's first character. The record count below is computed from
        // the same offset.
        int iPos = 1;
        byte byIdx;
        ushort wMissionID;
        byte byAccQuant;
        int iMax;
        iMax = (Data.Length - 1) / 4;

        for (int i = 1; i <= iMax; i++)
        {
            byIdx = CBaseConnect.PacketReadOne<byte>(Data, ref iPos, 0);
            wMissionID = CBaseConnect.PacketReadOne<ushort>(Data, ref iPos, 0);
            byAccQuant = CBaseConnect.PacketReadOne<byte>(Data, ref iPos, 0);
            // The slot index comes straight from the packet. Records are written where the server
            // puts them, and an existing mission in that slot is replaced.
            Mission[byIdx] = new TMission(wMissionID, byAccQuant);
            // MissionCount is only ever increased here. It relies on Reset having zeroed it
            // beforehand.
            MissionCount++;
        }

        // Raised once for the whole batch, not once for each record.
        BolChgMsn = true;

        if (UIHandle.UI_TaskViewForm != null)
        {
            UIHandle.UI_TaskViewForm.RefreshShowObj();
        }
        // After refreshing the task view, the guide is told that the mission-step part of the
        // login data has arrived.
        if (null != WL.GameManager && null != WL.GameManager.MissionGuide)
            WL.GameManager.MissionGuide.OnCompleteRecvOne(E_PlayerInfoGot.MarksSetp);
    }
    #endregion
    #region 接收初始BIT任务
    /// <summary>
    /// Decodes the initial bit-mission table as pairs of characters, each a column index and the
    /// full byte for that column. Whole bytes are overwritten, so eight bits are restored at a
    /// time. For example, a 7-character packet gives (7 - 1) / 2 = 3 pairs after the first
    /// character.
    /// </summary>
    public void RevInitBitMission(string Data)
    {
        int iPos = 1;
        byte byCol;
        byte byVal;
        int iMax;
        iMax = (Data.Length - 1) / 2;


        for (int i = 1; i <= iMax; i++)
        {
            byCol = CBaseConnect.PacketReadOne<byte>(Data, ref iPos, 0);
            byVal = CBaseConnect.PacketReadOne<byte>(Data, ref iPos, 0);
            // The column index is used as is, so the server must send values within BitMission's
            // 501 entries.
            BitMission[byCol] = byVal;
        }

        // Raised once for the whole batch. The guide then receives the MarksBit stage signal.
        BolChgBitMsn = true;

        if (UIHandle.UI_TaskViewForm != null)
        {
            UIHandle.UI_TaskViewForm.RefreshShowObj();
        }

        if (null != WL.GameManager && null != WL.GameManager.MissionGuide)
            WL.GameManager.MissionGuide.OnCompleteRecvOne(E_PlayerInfoGot.MarksBit);

       
    }
    #endregion
    #region 删除指定格子的物品
    /// <summary>
    /// Removes byQuant items from one bag slot and updates the item grid, the lock and drag state,
    /// and highlights. It dereferences UI_ItemForm, UI_ComPoundForm and UI_BankForm without null
    /// checks, so those forms must exist when it runs.
    /// </summary>
    public void DelItemIdx(byte byIdx, byte byQuant)
    {
        // The data slot changes first so that the grid update and the lock check below see the
        // reduced quantity.
        Thing[byIdx].DelItem(byQuant);
        UIHandle.UI_ItemForm.ItemGrid.RemoveItem(byIdx, byQuant);
        // Only an emptied slot is unlocked and made draggable again. A partial removal leaves the
        // lock as it was.
        if (Thing[byIdx].Quant == 0)
        {
            UIHandle.UI_ItemForm.ItemImage[byIdx].ClearLock();
            UIHandle.UI_ItemForm.ItemImage[byIdx].canDrag = true;
        }

        // The whole item image set is redrawn, then the highlight on this slot is closed in every
        // form that shows bag slots.
        UIHandle.UI_ItemForm.UpdateItemImage();
        UIHandle.UI_ItemForm.ItemBgSprClose(byIdx);
        UIHandle.UI_ComPoundForm.ItemBgSprClose(byIdx);
        UIHandle.UI_BankForm.ItemBgSprClose(byIdx);
        UIHandle.UI_BankForm.BankGrid.ItemBgSprClose(byIdx);

        if (null != WL.GameManager && null != WL.GameManager.MissionGuide)
            WL.GameManager.MissionGuide.OnPlayerInfoChangeCheck();
    }
    #endregion
    #region 删除物品
    /// <summary>
    /// Removes byItemQuant items with the given ID from the bag, taking from as many slots as
    /// needed. Each pass asks ThingManage.FindIDX for a slot and subtracts the amount that slot's
    /// DelItem reports. The loop stops when the request is satisfied or no slot with that ID
    /// remains, and any shortfall is silently dropped.
    /// </summary>
    public void DelItem(ushort uItemID, byte byItemQuant)
    {
        byte byRest;
        byte byIdx = 0;
        byte byCnt = 0;
        byRest = byItemQuant;
        // For example, asking for 7 when one slot holds 5 and another holds 4 removes all 5 from
        // the first (7 left becomes 2) and then 2 from the second.
        while (byRest != 0)
        {
            // Search with false, the opposite of the true AddItem uses when looking for a stack.
            // The result is a slot number, and 0 means none.
            byIdx = WL.GameManager.ThingManage.FindIDX(uItemID, false);
            if (byIdx == 0)
            {
                break;
            }
            byCnt = Thing[byIdx].DelItem(byRest);
            byRest -= byCnt;
            // As in DelItemIdx, a slot is unlocked only when it has been emptied.
            if (Thing[byIdx].Quant == 0)
            {
                UIHandle.UI_ItemForm.ItemImage[byIdx].ClearLock();
                UIHandle.UI_ItemForm.ItemImage[byIdx].canDrag = true;
            }
        }
        // byIdx here is the last slot touched, or 0 when the search ran out. The highlight and
        // form refreshes below therefore target only that one slot.
        UIHandle.UI_ItemForm.ItemBgSprClose(byIdx);
        UIHandle.UI_ComPoundForm.ItemBgSprClose(byIdx);
        UIHandle.UI_BankForm.ItemBgSprClose(byIdx);
        UIHandle.UI_BankForm.BankGrid.ItemBgSprClose(byIdx);

        // Each secondary form is refreshed only when it exists and is visible.
        if ((null != UIHandle.PotentialEnergyForm) && UIHandle.PotentialEnergyForm.GetVisible())
        {
            UIHandle.PotentialEnergyForm.FreshItemQuant(byIdx);
        }
        if ((null != UIHandle.ConfuseStoneForm) && UIHandle.ConfuseStoneForm.GetVisible())
        {
            UIHandle.ConfuseStoneForm.FreshStoneInfo(byIdx);
        }
        if ((null != UIHandle.RepairForm) && UIHandle.RepairForm.GetVisible())
        {
            UIHandle.RepairForm.FreshOneItemInfo(byIdx);
        }
        if ((null != UIHandle.DismantleForm) && UIHandle.DismantleForm.GetVisible())
        {
            UIHandle.DismantleForm.FreshOneItemInfo(byIdx);
        }
        if ((null != UIHandle.TrashCanForm) && UIHandle.TrashCanForm.GetVisible())
        {
            UIHandle.TrashCanForm.FreshOneItemInfo(byIdx);
        }
        if ((null != UIHandle.GasStorageForm) && UIHandle.GasStorageForm.GetVisible())
        {
            UIHandle.GasStorageForm.FreshOneItemInfo(byIdx);
        }
        
        if (null != WL.GameManager && null != WL.GameManager.MissionGuide)
            WL.GameManager.MissionGuide.OnPlayerInfoChangeCheck();
    }//fun end
    #endregion
    #region 增加钱庄物品
    /// <summary>
    /// Adds items to the bank grid. Stackable items first go onto an existing stack, and the rest
    /// goes into empty cells. The bank is a 5-column grid where an item can span several cells, and
    /// every covered cell stores the index of its top-left cell in HeadIdx. The loop is capped at
    /// 2501 passes and stops with a message when no cell is free.
    /// </summary>
    public void AddBankItem(int aid, int aQuant, byte aDamage, byte aElm, byte aElmValue,
     ushort aMagicSparId, double aAvailTime, byte aBeatLv, byte aDiffer, ushort aModeling,
     byte bySaddleBeatLv, ushort aGetItemID, int aDurable, ushort aFiring, ushort wEnhanceLv)
    {
        int idx;
        int quant;
        int t_Quant = 0;
        int i = 0;
        quant = aQuant;
        // The pass cap ends the loop even if an AddItem call keeps returning 0.
        while (quant != 0 && i < 2501)
        {
            i++;
            // Only overlappable items look for an existing stack. Other items always take an empty
            // cell.
            if (DataMgrs.ItemData.GetCanOverlap((ushort)aid))
            {
                idx = CBankThingManage.FindID(aid, true);
            }
            else
            {
                idx = 0;
            }
            if (idx == 0)
            {
                // FindEmpty receives the item ID, so the bank manager can check whether the item's
                // footprint fits.
                idx = CBankThingManage.FindEmpty(aid);
            }
            if (idx != 0)
            {
                // The return value is how many items this cell accepted. It is subtracted below,
                // so a full stack pushes the rest into another cell on the next pass.
                t_Quant = BankThing[idx].AddItem(aid, quant, aDamage, aElm, aElmValue, aMagicSparId, aAvailTime, aDurable, aFiring, aBeatLv, 
                    aDiffer, aModeling, bySaddleBeatLv, aGetItemID, wEnhanceLv);
                // The head cell points to itself, which marks it as the anchor of the item.
                BankThing[idx].HeadIdx = (byte)idx;

                int w = DataMgrs.ItemData.GetOneItem(aid).ItemW;
                int h = DataMgrs.ItemData.GetOneItem(aid).ItemH;
                // A 1x1 item needs no extra cells marked. Larger items cover w columns and h rows.
                if (w != 1 || h != 1)
                {
                    // Column from idx % 5, row from idx / 5. For example, idx 7 with w = 2 and h =
                    // 2 gives columns 2 and 3 and rows 2 and 3, so cells 7, 8, 12 and 13 all get
                    // HeadIdx 7.
                    for (int xx = idx % 5; xx <= idx % 5 + w - 1; xx++)
                    {
                        for (int yy = idx / 5 + 1; yy <= idx / 5 + h; yy++)
                        {
                            BankThing[(yy - 1) * 5 + xx].HeadIdx = (byte)idx;
                        }
                    }
                }

                quant -= t_Quant;
            }
            else
            {
                // A full bank stops the loop at once. Whatever quantity is left is not stored.
                UIHandle.AC_shortMsgForm.showMsg("钱庄物品己达上限,无法再新增", 2);
                break;
            }
        }
    }
    /// <summary>
    /// Stores a copy of an existing bank thing, trying cell BItemIdx first when it is nonzero.
    /// Every later pass resets idx to 0 and so uses FindEmpty. Overflow therefore goes to empty
    /// cells and never merges with an existing stack. The footprint marking is the same as in
    /// AddBankItem.
    /// </summary>
    public void AddBankItem2(CBankThing aThing, byte BItemIdx)
    {
        int idx;
        int quant;
        int t_Quant;
        int i = 0;
        quant = aThing.Quant;
        // A requested start cell of 0 means "find one", the same as every later pass.
        idx = BItemIdx;
        while (quant != 0 && i < 2501)
        {
            i++;
            if (idx == 0)
            {
                idx = CBankThingManage.FindEmpty(aThing.ID);
            }
            if (idx != 0)
            {
                t_Quant = BankThing[idx].AddItem(aThing.ID, quant, aThing.Damage, aThing.Element, aThing.ElementValue, aThing.MagicSparId, aThing.AvailTime,
                    aThing.Durable, aThing.Firing, aThing.BeatLv, aThing.Differ, aThing.Modeling, aThing.SaddleBeatLv, aThing.GetItemID, aThing.EnhanceLv);
                BankThing[idx].HeadIdx = (byte)idx;

                int w = DataMgrs.ItemData.GetOneItem(aThing.ID).ItemW;
                int h = DataMgrs.ItemData.GetOneItem(aThing.ID).ItemH;
                if (w != 1 || h != 1)
                {
                    for (int xx = idx % 5; xx <= idx % 5 + w - 1; xx++)
                    {
                        for (int yy = idx / 5 + 1; yy <= idx / 5 + h; yy++)
                        {
                            BankThing[(yy - 1) * 5 + xx].HeadIdx = (byte)idx;
                        }
                    }
                }
                quant -= t_Quant;
                // Cleared after each placement so the next pass searches for an empty cell instead
                // of reusing the one just filled.
                idx = 0;
            }
            else
            {
                UIHandle.AC_shortMsgForm.showMsg("钱庄物品己达上限,无法再新增", 2);
                break;
            }
        }
    }
    #endregion
    #region 删除钱庄物品
    /// <summary>
    /// Removes aQuant items with the given ID from the bank, one cell per pass. After each removal
    /// the whole footprint's HeadIdx is reset to 0. It returns early when no cell with the ID
    /// remains, and in that case the highlight below is not closed.
    /// </summary>
    public void DelBankItem(int aid, int aQuant)
    {
        int idx = 0;
        int quant = aQuant;
        int t_Quant;
        int i = 0;
        while (quant != 0 && i < 2501)
        {
            i++;
            // Search with false here, the same as the bag removal in DelItem.
            idx = CBankThingManage.FindID(aid, false);

            if (idx == 0)
            {
                return;
            }

            t_Quant = BankThing[idx].DelItem(quant);
            // The anchor link is cleared even if the cell still holds part of a stack. The
            // footprint loop below uses the same geometry as AddBankItem.
            BankThing[idx].HeadIdx = 0;

            int w = DataMgrs.ItemData.GetOneItem(aid).ItemW;
            int h = DataMgrs.ItemData.GetOneItem(aid).ItemH;
            if (w != 1 || h != 1)
            {
                for (int xx = idx % 5; xx <= idx % 5 + w - 1; xx++)
                {
                    for (int yy = idx / 5 + 1; yy <= idx / 5 + h; yy++)
                    {
                        BankThing[(yy - 1) * 5 + xx].HeadIdx = 0;
                    }
                }
            }

            // The removed amount comes from the cell's DelItem. For example, asking for 10 from
            // cells holding 6 and 8 takes 6 and then 4.
            quant -= t_Quant;
        }
        // idx is the last cell processed when the loop ends because the quantity was reached.
        UIHandle.UI_BankForm.BankGrid.ItemBgSprClose(idx);
    }
    #endregion
    #region 移动物品
    /// <summary>
    /// Moves byQuant items from bag slot bySIdx to byDIdx, copying every attribute of the source
    /// onto the destination. Slot numbers above 50 are rejected, and so are an empty source or too
    /// small a quantity. Afterwards the highlights are closed for the source slot and the
    /// auto-throw, vendor and shelf forms are redrawn when visible.
    /// </summary>
    public void MoveItem(byte bySIdx, byte byQuant, byte byDIdx)
    {
        ushort uItemID;

        // Both indices are checked against the bag's last slot 50, which keeps them inside the
        // 51-element array.
        if (bySIdx > 50 || byDIdx > 50)
        {
            return;
        }

        if (Thing[bySIdx].ID == 0)
        {
            return;
        }

        // A partial request larger than the stack is refused instead of being clamped.
        if (Thing[bySIdx].Quant < byQuant)
        {
            return;
        }

        uItemID = Thing[bySIdx].ID;

        // The destination is filled before the source is reduced, and the item ID was saved first
        // because emptying the source may clear it.
        Thing[byDIdx].AddItem(uItemID, byQuant, Thing[bySIdx].Damage, Thing[bySIdx].Element, Thing[bySIdx].ElementValue, Thing[bySIdx].MagicSparId,
                              Thing[bySIdx].AvailTime, Thing[bySIdx].Durable, Thing[bySIdx].Firing, Thing[bySIdx].BeatLv, Thing[bySIdx].Differ, Thing[bySIdx].Modeling,
                              Thing[bySIdx].SaddleBeatLv, Thing[bySIdx].GetItemID, Thing[bySIdx].EnhanceLv);
        // The source loses exactly byQuant, whatever AddItem returned above.
        Thing[bySIdx].DelItem(byQuant);

        // Only the source slot's highlight is closed here. The destination's highlight is left as
        // it was.
        UIHandle.UI_ItemForm.ItemBgSprClose(bySIdx);
        UIHandle.UI_ComPoundForm.ItemBgSprClose(bySIdx);
        UIHandle.UI_BankForm.ItemBgSprClose(bySIdx);
        UIHandle.UI_BankForm.BankGrid.ItemBgSprClose(bySIdx); 

        // The auto-throw form is redrawn only when it exists and the auto-play form around it is
        // visible.
        if ((null != UIHandle.UI_AutoPlayForm) && (null != UIHandle.UI_AutoPlayForm.mAutoThrowForm) && UIHandle.UI_AutoPlayForm.GetVisible())
        {
            UIHandle.UI_AutoPlayForm.mAutoThrowForm.UpdateAllItemImage();
            UIHandle.UI_AutoPlayForm.mAutoThrowForm.ItemBgSprClose(bySIdx);
        }
        if ((null != UIHandle.VenderForm) && UIHandle.VenderForm.GetVisible())
        {
            UIHandle.VenderForm.UpdateAllItemImage();
            UIHandle.VenderForm.ItemBgSprClose(bySIdx);
        }
        if ((null != UIHandle.ShelfForm) && UIHandle.ShelfForm.GetVisible())
        {
            UIHandle.ShelfForm.UpdateAllItemImage();
            UIHandle.ShelfForm.ItemBgSprClose(bySIdx);
        }

    }
    #endregion
    #region 增加物品
    /// <summary>
    /// byInsPos:指定放入的格子,0为自动寻找
    /// </summary>
    public void AddItem(int iId, int iQuant, byte byDamage, byte byElm, byte byElmValue, ushort uMagicSparId, double dAvailTime, int iDurable,  ushort uFiring, byte byBeatLv, byte byDiffer, ushort uModeling, byte bySaddleBeatLv, ushort uGetItemID,ushort wEnhanceLv, byte byInsPos = 0)
    {
        // Places iQuant items into the bag. With byInsPos 0 it stacks onto a matching slot when
        // the item can overlap, otherwise it uses an empty slot, and it repeats until everything
        // is placed or the bag is full. With byInsPos set it makes exactly one attempt at that
        // slot. It then marks isDetectedGiveUpOver on the in-game player, notifies the mission
        // guide and refreshes the trash-can form if it is visible.
        int iIdx = 0;
        int iQuant1, iQuant2;
        byte byInsIdx = 0;
        bool bolAdd = false;
        Cplayer m_MainPPL;
        // The flag at the end is set on WL.InGamePlayer, not on this instance.
        m_MainPPL = WL.InGamePlayer;
        iQuant1 = iQuant;
        
        while (iQuant1 != 0)
        {
            // With a fixed slot, bolAdd becomes true on the first pass, and a second pass breaks.
            // Any remainder the slot could not take is not placed anywhere else.
            if (byInsPos != 0)
            {
                if (bolAdd)
                {
                    break;
                }
                bolAdd = true;
                iIdx = byInsPos;
            }
            else 
            {
                // Stack search uses FindIDX with true, and falls back to an empty slot when no
                // stack is found or the item cannot overlap.
                if (DataMgrs.ItemData.GetCanOverlap((ushort)iId))
                {
                    iIdx = WL.GameManager.ThingManage.FindIDX(iId, true);
                }
                else
                {
                    iIdx = 0;
                }
                if (iIdx == 0)
                {
                    iIdx = WL.GameManager.ThingManage.FindEmpty((ushort)iId);
                }
            }
            if (iIdx != 0)
            {
                     // Thing.AddItem returns how many it accepted. For example, 30 arrows with 20
                     // free on a stack leaves 10 for the next pass.
                     iQuant2 = Thing[iIdx].AddItem(iId, iQuant1, byDamage, byElm, byElmValue, uMagicSparId, dAvailTime, iDurable, uFiring, byBeatLv, 
                         byDiffer, uModeling, bySaddleBeatLv, uGetItemID, wEnhanceLv);
                     byInsIdx = (byte)(iIdx);
                     iQuant1 = iQuant1 - iQuant2;
            }
            else
            {
                    // Full bag: the message is shown and the loop ends, so the remaining quantity
                    // is dropped on the client side.
                    UIHandle.AC_shortMsgForm.showMsg("身上物品己达上限,无法再新增", 2);
                break;
            }
        }
        m_MainPPL.isDetectedGiveUpOver = 1;
     
        if (null != WL.GameManager && null != WL.GameManager.MissionGuide)
            WL.GameManager.MissionGuide.OnPlayerInfoChangeCheck();
        if ((UIHandle.TrashCanForm != null) && UIHandle.TrashCanForm.GetVisible())
        {
            UIHandle.TrashCanForm.FreshAllItemInfo();
        }
    }
    #endregion

    #region 取得属性
    /// <summary>
    /// Returns one attribute value. Stored stats are returned directly, and the five combat stats
    /// are computed from the current formula weights. Each combat stat adds a weighted base stat,
    /// weighted true level, weighted equipment bonus, an element bonus when the player's element
    /// matches, and the ride bonus while riding. One class for each stat gets an extra 10 percent
    /// on the non-equipment parts. Negative combat values are clamped to 0.
    /// </summary>
    public int GetAttr(E_AttrKind Attr_Kind)
    {
        int iNum = 0;
        byte Ele = 0;
        byte Ride = 0;
        float fAdvJob = 0;
        COneFormulaData mFormulaData;
        // The formula data is fetched for every call, including the simple cases that never use
        // it.
        mFormulaData = DataMgrs.FormulaData.Current;
        byte byAvLv = 0;  

        switch (Attr_Kind)
        {
            case E_AttrKind.MaxHp:
                iNum = MaxHp;
                break;
            case E_AttrKind.MaxSp:
                iNum = MaxSp;
                break;
            case E_AttrKind.Element:
                iNum = Element;
                break;
            case E_AttrKind.Hp:
                iNum = Hp;
                break;
            case E_AttrKind.Sp:
                iNum = Sp;
                break;
            case E_AttrKind.Int:
                iNum = Int;
                break;
            case E_AttrKind.Wis:
                iNum = Wis;
                break;
            case E_AttrKind.Str:
                iNum = Stg;
                break;
            case E_AttrKind.Con:
                iNum = Con;
                break;
            case E_AttrKind.Agi:
                iNum = Agi;
                break;
            case E_AttrKind.Lv:
                iNum = Lv;
                break;
            case E_AttrKind.Exp:
                iNum = Exp;
                break;
            case E_AttrKind.SkillPot:
                iNum = SkillPot;
                break;
            case E_AttrKind.AttrPot:
                iNum = AttrPot;
                break;
            case E_AttrKind.KillNum:
                iNum = KillNum;
                break;            
            case E_AttrKind.Honor:
                iNum = Honor;
                break;
            
            // Fire element gives the ATK element bonus, riding adds RideAtkEx unweighted, and the
            // Asn class gets the 10 percent extra.
            case E_AttrKind.Atk:
                if (Element == (byte)E_ElementType.Fire)
                {
                    Ele = 1;
                }
                if (isRiding)
                {
                    Ride = 1;
                }
                if (Job == E_CareerType.Asn)
                {
                    fAdvJob = 0.1f;
                }
                // The true level goes through Convert.ToByte, so it must be between 0 and 255 or
                // an OverflowException is thrown.
                byAvLv = Convert.ToByte(GetAttr(Game.Type.E_AttrKind.TrueLv));
                // For example, with aW1 = 2, Stg = 10, aW2 = 1, true level 20, aW3 = 1, EAtkEx =
                // 5, no element match and not riding, this is round(20 + 20 + 5) = 45.
                iNum = Mathf.RoundToInt(mFormulaData.aW1 * (float)Stg + (float)mFormulaData.aW2 * byAvLv + (float)mFormulaData.aW3 * (float)EAtkEx + (float)mFormulaData.aW4 * Ele * byAvLv + Ride * RideAtkEx); ;
                // The extra covers the base stat, level and element parts but not the equipment or
                // ride parts. In the example above an Asn gets round(0.1 * 40) = 4 more, for 49.
                iNum = iNum + Mathf.RoundToInt(fAdvJob * (mFormulaData.aW1 * (float)Stg + (float)mFormulaData.aW2 * byAvLv + (float)mFormulaData.aW4 * Ele * byAvLv));
                break;
            // DEF follows the ATK pattern with Con, the aW5 to aW8 weights, Earth element,
            // RideDefEx and the Samurai class.
            case E_AttrKind.Def:
                if (Element == (byte)E_ElementType.Earth)
                {
                    Ele = 1;
                }
                if (isRiding)
                {
                    Ride = 1;
                }
                if (Job == E_CareerType.Samurai)
                {
                    fAdvJob = 0.1f;
                }
                byAvLv = Convert.ToByte(GetAttr(Game.Type.E_AttrKind.TrueLv));
                iNum = Mathf.RoundToInt(mFormulaData.aW5 * (float)Con + (float)mFormulaData.aW6 * byAvLv + (float)mFormulaData.aW7 * (float)EDefEx + (float)mFormulaData.aW8 * Ele * byAvLv + Ride * RideDefEx);
                iNum = iNum + Mathf.RoundToInt(fAdvJob * (mFormulaData.aW5 * (float)Con + (float)mFormulaData.aW6 * byAvLv + (float)mFormulaData.aW8 * Ele * byAvLv));
                break;
            // MATK uses Int, the aW9 to aW12 weights, Fire element, RideMAtkEx and the Sage class.
            case E_AttrKind.MAtk:
                if (Element == (byte)E_ElementType.Fire)
                {
                    Ele = 1;
                }
                if (isRiding)
                {
                    Ride = 1;
                }
                if (Job == E_CareerType.Sage)
                {
                    fAdvJob = 0.1f;
                }
                byAvLv = Convert.ToByte(GetAttr(Game.Type.E_AttrKind.TrueLv));

                iNum = Mathf.RoundToInt(mFormulaData.aW9 * (float)Int + (float)mFormulaData.aW10 * byAvLv + (float)mFormulaData.aW11 * (float)EMAtkEx + (float)mFormulaData.aW12 * Ele * byAvLv + Ride * RideMAtkEx);
                iNum = iNum + Mathf.RoundToInt(fAdvJob * (mFormulaData.aW9 * (float)Int + (float)mFormulaData.aW10 * byAvLv + (float)mFormulaData.aW12 * Ele * byAvLv));
                break;
            // MDEF uses Wis, the aW13 to aW16 weights, Earth element, RideMDefEx and the Clergyman
            // class.
            case E_AttrKind.MDef:
                if (Element == (byte)E_ElementType.Earth)
                {
                    Ele = 1;
                }
                if (isRiding)
                {
                    Ride = 1;
                }
                if (Job == E_CareerType.Clergyman)
                {
                    fAdvJob = 0.1f;
                }
                byAvLv = Convert.ToByte(GetAttr(Game.Type.E_AttrKind.TrueLv));
                
                iNum =Mathf.RoundToInt( mFormulaData.aW13 * (float)Wis + (float)mFormulaData.aW14 * byAvLv + (float)mFormulaData.aW15 * (float)EMDefEx + (float)mFormulaData.aW16 * Ele * byAvLv + Ride * RideMDefEx);
                iNum = iNum + Mathf.RoundToInt(fAdvJob * (mFormulaData.aW13 * (float)Wis + (float)mFormulaData.aW14 * byAvLv + (float)mFormulaData.aW16 * Ele * byAvLv));
                break;
            // SPD uses Agi, the aW17 to aW20 weights, Wind element and RideSpdEx. Two classes,
            // Knight and Prophet, share the 10 percent extra.
            case E_AttrKind.Spd://速度要符合才取得到加成
                if (Element == (byte)E_ElementType.Wind)
                {
                    Ele = 1;
                }
                if (isRiding)
                {
                    Ride = 1;
                }
                // The list is built on every call just to test membership, using boxed enum
                // values.
                ArrayList mySkill = new ArrayList { E_CareerType.Knight, E_CareerType.Prophet };
                if (mySkill.Contains(Job))
                {
                    fAdvJob = 0.1f;
                }
                byAvLv = Convert.ToByte(GetAttr(Game.Type.E_AttrKind.TrueLv));
                iNum = Mathf.RoundToInt(mFormulaData.aW17 * (float)Agi + (float)mFormulaData.aW18 * byAvLv + (float)mFormulaData.aW19 * (float)ESpdEx + (float)mFormulaData.aW20 * Ele * byAvLv + Ride * RideSpdEx);
                iNum = iNum + Mathf.RoundToInt(fAdvJob * (mFormulaData.aW17 * (float)Agi + (float)mFormulaData.aW18 * byAvLv + (float)mFormulaData.aW20 * Ele * byAvLv));
                break;
            case E_AttrKind.Degree:
                iNum = Degree;
                break;
            // True level is derived from Lv and Degree by gGameRuleFunc.CalcTrueLv. The combat
            // cases above reach this case through a recursive call.
            case E_AttrKind.TrueLv:
                iNum = gGameRuleFunc.CalcTrueLv(Lv, Degree);
                break;
            case E_AttrKind.Job:
                iNum = (byte)Job;
                break;
            default:
                iNum = 0;
                break;
        }
        // The clamp applies only to these five computed stats. Values such as Hp or Exp are
        // returned even if negative.
        ArrayList MyAryList = new ArrayList { E_AttrKind.Atk, E_AttrKind.Def, E_AttrKind.MAtk, E_AttrKind.MDef, E_AttrKind.Spd };
        if (MyAryList.Contains(Attr_Kind))
        {
            if (iNum < 0)
            {
                iNum = 0;
            }
        }

        return iNum;
    }
    #endregion
    #region 设定属性
    public override void SetAttr(E_AttrKind Attr_Kind, int Num, int Attr_Param = 0)
    {
        // Every case runs inside one try block. An exception, such as an out-of-range
        // Convert.ToByte in the Lv case, is logged and swallowed, and the fields written before
        // the throw keep their new values.
        try
        {
            // The level is read once before the switch. Every MaxHp and MaxSp recalculation below
            // uses that true level, except the Lv case, which reads it again after the change.
            int Level = GetAttr(Game.Type.E_AttrKind.TrueLv);
            COneSkillData OneSkillTemp;
            int iSkillKey;
            // Derived maxima are recomputed whenever one of their inputs changes: Wis, EMSp and
            // SpringSp for MaxSp, and EMHp, SpringHp, PetAidMHp and Lv for MaxHp. Changing Con
            // does not recompute MaxHp here.
            switch (Attr_Kind)
            {
                case E_AttrKind.MaxHp:
                    // The MaxHp setter also refreshes the auto-play eat thresholds. Current HP is
                    // then lowered if it now exceeds the maximum.
                    MaxHp = Num;
                    if (Hp > MaxHp)
                    {
                        Hp = MaxHp;
                    }
                    if (CMainForm.Instance != null)
                    {
                        CMainForm.Instance.RefreshHpBar();
                    }
                    break;
                case E_AttrKind.MaxSp:
                    // Num is cast to ushort first, so values above 65535 wrap. For example, 70000
                    // becomes 4464.
                    MaxSp = (ushort)Num;
                    if (Sp > MaxSp)
                    {
                        Sp = MaxSp;
                    }
                    if (CMainForm.Instance != null)
                    {
                        CMainForm.Instance.RefreshSpBar();
                    }
                    break;
                case E_AttrKind.Element:
                    Element = (byte)Num;
                    break;
                case E_AttrKind.Hp:
                    // HP is clamped to the range 0 to MaxHp. For example, with MaxHp 500 a value
                    // of 620 is stored as 500 and -3 as 0.
                    if (Num < 0)
                    {
                        Num = 0;
                    }
                    if (Num > MaxHp)
                    {
                        Num = MaxHp;
                    }
                    Hp = Num;
                    if (CMainForm.Instance != null)
                    {
                        CMainForm.Instance.RefreshHpBar();
                    }
                    // Every HP or SP update clears AutoPlay.IsSendEat.
                    AutoPlay.IsSendEat = false;
                    break;
                case E_AttrKind.Sp:
                    if (Num < 0)
                    {
                        Num = 0;
                    }
                    if (Num > MaxSp)
                    {
                        Num = MaxSp;
                    }
                    Sp = Num;
                    if (CMainForm.Instance != null)
                    {
                        CMainForm.Instance.RefreshSpBar();
                    }
                    AutoPlay.IsSendEat = false;
                    break;
                // Plain stat writes truncate through the ushort cast in the same way as MaxSp.
                case E_AttrKind.Int:
                    Int = (ushort)Num;
                    break;
                case E_AttrKind.Wis:
                    Wis = (ushort)Num;
                    // Uses the Level read before the switch, which is unaffected by Wis.
                    MaxSp = gGameRuleFunc.CalcMaxSp(Level, Wis, EMSpEx, SpringSp, 0);
                    break;
                case E_AttrKind.Str:
                    Stg = (ushort)Num;
                    break;
                case E_AttrKind.Con:
                    Con = (ushort)Num;
                    break;
                case E_AttrKind.Agi:
                    Agi = (ushort)Num;
                    break;
                case E_AttrKind.Lv:
                    // Convert.ToByte throws for values outside 0 to 255, which ends this case in
                    // the catch block before Lv changes.
                    byte diffRec = Convert.ToByte(Num);
                    // Only a rise of exactly one level turns the red hint on. For example, Lv 9 to
                    // 10 sets it, while 9 to 11 does not.
                    if ((diffRec - Lv) == 1)
                    {
                        UIHandle.UI_ItemForm.RedHintShow = true;
                    }
                    byte oldLvRec = Lv;
                    Lv = Convert.ToByte(Num);
                    // The level is read again because Lv just changed. Both maxima are recomputed
                    // from it, while current HP and SP are left as they are.
                    Level = GetAttr(Game.Type.E_AttrKind.TrueLv);
                    MaxHp = gGameRuleFunc.CalcMaxHp(Level, Con, EMHpEx, SpringHp, RideMHpEx);
                    MaxSp = gGameRuleFunc.CalcMaxSp(Level, Wis, EMSpEx, SpringSp, 0);
                    // The full info refresh is limited to the in-game player, identified by ID.
                    if (CMainForm.Instance != null && ID == WL.InGamePlayer.ID)
                    {
                        CMainForm.Instance.RefreshAllPlayerInfo();
                    }
                    // Check Mission
                    if (null != WL.GameManager && null != WL.GameManager.MissionGuide)
                        WL.GameManager.MissionGuide.OnPlayerInfoChangeCheck();

                    // Level-up effects and the SportExp reset happen only on an increase. A
                    // lowered or unchanged level skips them.
                    if (Lv > oldLvRec)
                    {
                        SportExp = 0;
                        // 升級特效 (原大小)
                        UIHandle.LevelUPAni.SetSize(1f);
                        UIHandle.LevelUPAni.Appear();
                    }
                    break;
                case E_AttrKind.Exp:
                    Exp = Num;
                    if (CMainForm.Instance != null)
                    {
                        CMainForm.Instance.RefreshExpBar();
                    }
                    break;
                case E_AttrKind.SkillPot:
                    SkillPot = (ushort)Num;
                    break;
                case E_AttrKind.AttrPot:
                    // The hint turns off when the new point count is not above the old one,
                    // meaning points were spent or nothing changed. For example, 5 to 3 clears it,
                    // while 5 to 8 keeps it.
                    ushort attrPotRec = (ushort)Num;
                    if ((UIHandle.UI_ItemForm.RedHintShow) && (attrPotRec <= AttrPot))
                    {
                        UIHandle.UI_ItemForm.RedHintShow = false;
                    }
                    AttrPot = (ushort)Num;
                    break;
                case E_AttrKind.KillNum:
                    KillNum = Num;
                    break;
                case E_AttrKind.Honor:
                    Honor = (byte)Num;
                    break;
                case E_AttrKind.EAtk:
                    EAtkEx = Num;
                    break;
                case E_AttrKind.EDef:
                    EDefEx = Num;
                    break;
                case E_AttrKind.EMAtk:
                    EMAtkEx = Num;
                    break;
                case E_AttrKind.ESpd:
                    ESpdEx = Num;
                    break;
                case E_AttrKind.EMHp:
                    EMHpEx = Num;
                    MaxHp = gGameRuleFunc.CalcMaxHp(Level, Con, EMHpEx, SpringHp, RideMHpEx);
                    break;
                case E_AttrKind.EMSp:
                    EMSpEx = Num;
                    MaxSp = gGameRuleFunc.CalcMaxSp(Level, Wis, EMSpEx, SpringSp, 0);
                    break;
                case E_AttrKind.EMDef:
                    EMDefEx = Num;
                    break;
                case E_AttrKind.Skill:
                    // Attr_Param carries the skill ID, and the skill data's Key selects the entry
                    // in Skill.
                    OneSkillTemp = DataMgrs.SkillData.FindOne((ushort)Attr_Param);
                    iSkillKey = OneSkillTemp.Key;

                    Byte SkillOldLv = Skill[iSkillKey].Lv;

                    Skill[iSkillKey].Lv = (byte)Num;
                    if (Skill[iSkillKey].Lv > SkillOldLv)
                    {
                        // Going from level 0 to above 0 counts as learning the skill. The ID is
                        // added to SkillIDList, which CheckOwnSkill and DebugGetPlayerRandomSkill
                        // read.
                        if (SkillOldLv == 0)
                        {
                            UIHandle.AC_shortMsgForm.showMsg("学会技能: " + OneSkillTemp.Name, 3);
                            SkillIDList.Add((ushort)Attr_Param);
                        }
                        else
                        {
                            // Later increases only announce the new level. A decrease, including
                            // one down to 0, shows nothing and leaves SkillIDList unchanged.
                            UIHandle.AC_shortMsgForm.showMsg("技能[ " + OneSkillTemp.Name + " ]等级上升为: " + Skill[iSkillKey].Lv.ToString(), 3);
                        }
                        WL.PlaySEB("wav0150");
                    }
                    break;
                // Skill experience is stored without any message or level check.
                case E_AttrKind.SkillExp:
                    OneSkillTemp = DataMgrs.SkillData.FindOne((ushort)Attr_Param);
                    iSkillKey = OneSkillTemp.Key;
                    Skill[iSkillKey].Exp = Num;
                    break;
                // The spring bonuses feed CalcMaxHp and CalcMaxSp, so each one recomputes its
                // maximum at once.
                case E_AttrKind.SpringHp:
                    SpringHp = (ushort)Num;
                    MaxHp = gGameRuleFunc.CalcMaxHp(Level, Con, EMHpEx, SpringHp, RideMHpEx);
                    break;
                case E_AttrKind.SpringSp:
                    SpringSp = (ushort)Num;
                    MaxSp = gGameRuleFunc.CalcMaxSp(Level, Wis, EMSpEx, SpringSp, 0);
                    break;
                case E_AttrKind.Atk:
                    Atk = (ushort)Num;
                    break;
                case E_AttrKind.Def:
                    Def = (ushort)Num;
                    break;
                case E_AttrKind.MAtk:
                    MAtk = (ushort)Num;
                    break;
                case E_AttrKind.MDef:
                    MDef = (ushort)Num;
                    break;
                case E_AttrKind.Spd:
                    Spd = (ushort)Num;
                    break;
                case E_AttrKind.PetAidAtk:
                    RideAtkEx = Num;
                    break;
                case E_AttrKind.PetAidDef:
                    RideDefEx = Num;
                    break;
                case E_AttrKind.PetAidMAtk:
                    RideMAtkEx = Num;
                    break;
                case E_AttrKind.PetAidMDef:
                    RideMDefEx = Num;
                    break;
                case E_AttrKind.PetAidSpd:
                    RideSpdEx = Num;
                    break;
                // The ride HP bonus is the fifth argument of CalcMaxHp, so the maximum is
                // recomputed and the HP bars are refreshed, including the fight status bars while
                // fighting.
                case E_AttrKind.PetAidMHp:
                    RideMHpEx = Num;
                    MaxHp = gGameRuleFunc.CalcMaxHp(Level, Con, EMHpEx, SpringHp, RideMHpEx);
                    if (null != UIHandle.MainForm)
                    {
                        UIHandle.MainForm.RefreshHpBar();
                    }
                    if (WL.IsFighting && CFightUI.Instance != null && CFightUI.Instance.FightStausUI != null)
                    {
                        CFightUI.Instance.FightStausUI.RefreshMaxHP(ID, MaxHp);
                        CFightUI.Instance.FightStausUI.RefreshHP(ID);
                    }
                    break;
                case E_AttrKind.Degree:
                    Degree = (byte)Num;
                    break;
                case E_AttrKind.Job:
                    // The byte cast keeps only the low 8 bits before the value becomes an
                    // E_CareerType.
                    Job = (E_CareerType)(byte)Num;
                    break;
            }
        }
        catch (Exception ex)
        {
            // Errors are logged through WL.DebugLog with this instance as the source and are not
            // rethrown.
            WL.DebugLog.AddErrLog(this, ex);
        }
    }
    #endregion
    #region read/write
    /// <summary>
    /// Mission-change flag. The setter writes only on a change, which gives the same result as a
    /// plain assignment.
    /// </summary>
    public bool BolChgMsn
    {
        get
        {
            return BolChgMsn1;
        }
        set
        {
            if (BolChgMsn1 != value)
            {
                BolChgMsn1 = value;
            }
        }
    }
    public bool BolChgBitMsn
    {
        get
        {
            return BolChgBitMsn1;
        }
        set
        {
            if (BolChgBitMsn1 != value)
            {
                BolChgBitMsn1 = value;
            }
        }
    }
    #endregion
    #region 是否改变外形
    /// <summary>
    /// Classifies how an item changes the character's look. It picks the item's graphic ID for the
    /// current Sex (1 to 4; any other value leaves it 0) and maps the listed graphic IDs to kind 2,
    /// 1 or 6. Everything else, including item 0, gives 0. UnFitEquip uses the result to decide
    /// whether palette colours must be split again.
    /// </summary>
    public byte IsChangeShow(int Gid)
    {
        byte KindId = 0;
        if (Gid == 0)
        {
            return KindId;
        }
        int Bgid = 0;
        switch (Sex)
        {
            case 1:
                Bgid = DataMgrs.ItemData.GetOneItem(Gid).BoyGID;
                break;
            case 2:
                Bgid = DataMgrs.ItemData.GetOneItem(Gid).GirlGID;
                break;
            case 3:
                Bgid = DataMgrs.ItemData.GetOneItem(Gid).BoyGID2;
                break;
            case 4:
                Bgid = DataMgrs.ItemData.GetOneItem(Gid).GirlGID2;
                break;
        }

        // Only exact matches with the listed graphic IDs produce a nonzero kind.
        switch (Bgid)
        {
            case 2331:
            case 3331:
            case 4331:
            case 5331:
                KindId = 2;
                return KindId;
            case 2232:
            case 3232:
            case 4232:
            case 5232:
                KindId = 1;
                return KindId;
            case 2332:
            case 2333:
            case 2334:
            case 2335:
            case 2375:
            case 2376:
            case 2377:
            case 2378:
            case 2379:
            case 3332:
            case 3333:
            case 3334:
            case 3335:
            case 3375:
            case 3376:
            case 3377:
            case 3378:
            case 3379:
            case 4332:
            case 4333:
            case 4334:
            case 4335:
            case 4375:
            case 4376:
            case 4377:
            case 4378:
            case 4379:
            case 5332:
            case 5333:
            case 5334:
            case 5335:
            case 5375:
            case 5376:
            case 5377:
            case 5378:
            case 5379:
                KindId = 6; 
                return KindId;
        }
        
        return KindId;
    }
    #endregion
    /// <summary>
    /// byThingIdx:0~50
    /// byThingInsIdx:51~100
    /// </summary>
    #region 物品穿上装备
    public void ItemIdxToEquip(byte byThingIdx, byte byThingInsIdx)
    {
        // Equips the item in bag slot byThingIdx. Its fit type is the equipment slot, and any item
        // already there goes back into bag slot byThingInsIdx. The attributes are copied out
        // before the bag slot is reduced, because DelItemIdx may empty it.
        byte byFitType;
        ushort uThingID, uMagicSparId;
        byte byDamage, byElm, byElmValue;
        double dAvailTime;
        byte byBeatLv, bySaddleBeatLv;
        ushort wEnhanceLv;
        byte byDiffer;
        ushort uModeling;
        COneItemData aOne;
        // Attributes are read from WL.InGamePlayer's bag while the ID comes from this instance's
        // bag, so the method is meant to run on the in-game player.
        Cplayer m_MainPPL = WL.InGamePlayer;
        uThingID = Thing[byThingIdx].ID;
        aOne = DataMgrs.ItemData.GetOneItem(uThingID);
        byFitType = aOne.FitType;

        // Non-equipment items stop the method here, before anything is removed from the bag.
        if (!DataMgrs.ItemData.IsEquipItemId(uThingID))
        {
            return;
        }

        byDamage = m_MainPPL.Thing[byThingIdx].Damage;
        byElm = m_MainPPL.Thing[byThingIdx].Element;
        byElmValue = m_MainPPL.Thing[byThingIdx].ElementValue;
        uMagicSparId = m_MainPPL.Thing[byThingIdx].MagicSparId;
        dAvailTime = m_MainPPL.Thing[byThingIdx].AvailTime;
        byBeatLv = m_MainPPL.Thing[byThingIdx].BeatLv;
        bySaddleBeatLv = m_MainPPL.Thing[byThingIdx].SaddleBeatLv;
        wEnhanceLv = m_MainPPL.Thing[byThingIdx].EnhanceLv;
        byDiffer = m_MainPPL.Thing[byThingIdx].Differ;
        uModeling = m_MainPPL.Thing[byThingIdx].Modeling;

        // Exactly one item leaves the bag, even from a stack.
        DelItemIdx(byThingIdx, 1);

        // The fit type doubles as the equipment index, so the old item in that slot is taken off
        // before the new one is fitted.
        UnFitEquip(byFitType, byThingInsIdx);

        // FitEquip also registers the item's linked skill in EquipSkillIDList.
        FitEquip(uThingID, byDamage, byElm, byElmValue, uMagicSparId, dAvailTime, byBeatLv, byDiffer, uModeling, bySaddleBeatLv, wEnhanceLv);
    }
    #endregion
    /// <summary>
    /// byEquIdx:0~6
    /// byThingIdx:0~50
    /// </summary>
    #region 裝備脫下來
    public void UnFitEquip(byte byEquIdx, byte byThingIdx)
    {
        // Moves the item in equipment slot byEquIdx (0 to 6) into bag slot byThingIdx, then clears
        // the slot. An empty slot or an index above 6 does nothing. Durable, Firing and GetItemID
        // are passed as 0 to the bag copy, so those values are not carried over.
        int iRetIdx;
        COneItemData aOne;

        if (byEquIdx > 6)
        {
            return;
        }

        if (Equip[byEquIdx].ID == 0)
        {
            return;
        }

        Thing[byThingIdx].AddItem(Equip[byEquIdx].ID, 1, Equip[byEquIdx].Damage, Equip[byEquIdx].Element, Equip[byEquIdx].ElementValue, Equip[byEquIdx].MagicSparId,
                                  Equip[byEquIdx].AvailTime, 0, 0, Equip[byEquIdx].BeatLv, Equip[byEquIdx].Differ, Equip[byEquIdx].Modeling, Equip[byEquIdx].SaddleBeatLv, 0, Equip[byEquIdx].EnhanceLv);

        // The look classification is taken from the item before the slot is cleared.
        iRetIdx = IsChangeShow(Equip[byEquIdx].ID);
        switch (iRetIdx)
        {
            case 2:
                // For kind 2 the palette is rebuilt from the item currently in equipment slot 2,
                // whatever slot is being removed.
                if (Equip[iRetIdx].ID != 0)
                {
                    aOne = DataMgrs.ItemData.GetOneItem(Equip[iRetIdx].ID);

                    // Four colour groups (top, middle, bottom and weapon), indexed by Sex, are
                    // split into the player's palette in positions 1 to 4.
                    CHumManage.SeparatePatt(ref this.Pallet, aOne.TopColorNo[Sex], 1, (byte)iRetIdx);
                    CHumManage.SeparatePatt(ref this.Pallet, aOne.MiddleColorNo[Sex], 2, (byte)iRetIdx); ;
                    CHumManage.SeparatePatt(ref this.Pallet, aOne.BottomColorNo[Sex], 3, (byte)iRetIdx); ;
                    CHumManage.SeparatePatt(ref this.Pallet, aOne.WeaponColorNo[Sex], 4, (byte)iRetIdx); ;
                }
                break;
            case 6:
                break;
        }

        // This must run before Equip[byEquIdx].Clear(), because RemoveEquipSkillID reads the item
        // ID still stored in that slot.
        RemoveEquipSkillID(byEquIdx);

        Equip[byEquIdx].Clear();
    }
    #endregion
    #region 移除裝備的技能id
    public void RemoveEquipSkillID(int iFitType)
    {
        // The slot index is removed from EquipSkillIDList only when the item links a skill.
        // List.Remove drops just the first matching entry.
        if (DataMgrs.ItemData.GetOneItem(Equip[iFitType].ID).SkillLink > 0)
        {
            EquipSkillIDList.Remove(iFitType);
        }

        // The skill form is refreshed on every call and must exist, since it is not null-checked.
        UIHandle.UI_SkillForm.UpdateUIShowingInfo();
    }
    #endregion

    #region 穿上装备
    public override void FitEquip(ushort wItemID, byte byDamage = 0, byte byElm = 0, byte byElmValue = 0, ushort wMagicSparId = 0, double dAvailTime = 0, byte byBeatLv = 0, byte byDiffer = 0, ushort wModeling = 0, byte bySaddleBeatLv = 0, ushort wEnhanceLv = 0, bool bShowAtt = true)
    {
        // The base class performs the fit. This override only adds the linked-skill bookkeeping.
        base.FitEquip(wItemID, byDamage, byElm, byElmValue, wMagicSparId, dAvailTime, byBeatLv, byDiffer, wModeling, bySaddleBeatLv, wEnhanceLv, bShowAtt);

        // 額外技能
        COneItemData OFDItem = DataMgrs.ItemData.GetOneItem(wItemID);            
        // Items with a linked skill record their fit type, which is the equipment index, so the
        // skill can later be found through Equip[index].
        if (OFDItem.SkillLink > 0)
        {
            // Check if there is any existings
            for (int i = 0; i < EquipSkillIDList.Count; i++)
            {
                // An index that is already listed causes an early return, which avoids duplicates
                // and also skips the skill-form refresh.
                if (EquipSkillIDList[i] == OFDItem.FitType)
                    return;
            }
                            
            EquipSkillIDList.Add(OFDItem.FitType);
            UIHandle.UI_SkillForm.UpdateUIShowingInfo();
        }
        
    }
    #endregion
    #region DebugGetPlayerRandomSkill
    /// <summary>
    /// Returns a random learned skill ID from SkillIDList, or 0 when the list is empty.
    /// </summary>
    public ushort DebugGetPlayerRandomSkill()
    {
        int iSkillCnt = SkillIDList.Count;
        if (iSkillCnt == 0)
            return 0;

        // Random.Range with integers excludes the upper bound, so the index is always between 0
        // and Count - 1.
        int iIdx = UnityEngine.Random.Range(0,iSkillCnt);
        return SkillIDList[iIdx];
    }
    #endregion
    #region HaveExtraSkill
    public bool HaveExtraSkill(ushort wSkillID)
    {
        // Reports whether any listed equipment slot holds an item whose SkillLink equals wSkillID.
        // Unlike CheckOwnSkill, it does not skip items with Damage 250 or more.
        if (EquipSkillIDList.Count > 0)
        {
            COneItemData aOne;
            for (int i = 0; i < EquipSkillIDList.Count; i++)
            {
                // Empty or missing equipment entries in the list are skipped instead of being
                // looked up as item 0.
                if (Equip[EquipSkillIDList[i]] == null)
                    continue;
                if (Equip[EquipSkillIDList[i]].ID == 0)
                    continue;

                aOne = DataMgrs.ItemData.GetOneItem(Equip[EquipSkillIDList[i]].ID);
                if (aOne.SkillLink == wSkillID)
                {
                    return true;
                }
            }
        }
        return false;
    }
    #endregion
    #region 有冷藏柜嗎
    /// <summary>
    /// 有冷藏柜嗎？
    /// </summary>
    public void CheckCoolair()
    {
        // Scans furniture slots 1 to 130 once and stores the combined cooler types in HaveCoolair.
        // Later calls return immediately until CoolairBeCheck is reset.
        if (CoolairBeCheck)
        {
            return;
        }
        int i;
        byte Total = 0;
        for (i = 1; i <= 130; i++)
        {
            // isCoolAirTool returns 0 for ordinary furniture and a type value otherwise.
            byte blcK = DataMgrs.ItemData.isCoolAirTool(CUtensilManage.Instance.FurnitureAry[i].ID);
            if (blcK != 0)
            {
                // Types are combined as flags. Two type-1 coolers give 1, while a type-1 and a
                // type-2 give 3.
                if (Total != blcK)
                {
                    Total = (byte)(Total | blcK);
                }
            }
        }
        // The result is stored together with the guard flag, so an empty house caches HaveCoolair
        // = 0.
        HaveCoolair = Total;
        CoolairBeCheck = true;
    }
    #endregion
    #region 服用者檢查
    /// <summary>
    /// 服用者檢查
    /// </summary>
    /// \returns 結果
    public bool ServantMakeFlag()
    {
        bool Mark = true;

        return Mark;
    }
    #endregion

    #region 跟隨npc穿裝備
    public void ItemIdxToEquipFNpc(byte byFIdx, byte byThingIdx)
    {
        // Same flow as ItemIdxToEquip for a follow NPC selected by byFIdx. Fit types outside 1 to
        // 6 are rejected.
        byte byFitType;
        ushort uThingID, uMagicSparId;
        byte byDamage, byElm, byElmValue;
        double dAvailTime;
        byte byBeatLv, bySaddleBeatLv;
        ushort wEnhanceLv;
        byte byDiffer;
        ushort uModeling;

        // Here every attribute is read from this instance's own bag.
        uThingID = Thing[byThingIdx].ID;
        byFitType = DataMgrs.ItemData.GetFitType(uThingID);

        // Fit type 0 is excluded here, unlike UnFitEquip, which accepts index 0.
        if (byFitType < 1 || byFitType > 6)
        {
            return;
        }

        byDamage = Thing[byThingIdx].Damage;
        byElm = Thing[byThingIdx].Element;
        byElmValue = Thing[byThingIdx].ElementValue;
        uMagicSparId = Thing[byThingIdx].MagicSparId;
        dAvailTime = Thing[byThingIdx].AvailTime;
        byBeatLv = Thing[byThingIdx].BeatLv;
        bySaddleBeatLv = Thing[byThingIdx].SaddleBeatLv;
        wEnhanceLv = Thing[byThingIdx].EnhanceLv;
        byDiffer = Thing[byThingIdx].Differ;
        uModeling = Thing[byThingIdx].Modeling;

        // One item leaves the bag before the NPC's old item is taken off.
        DelItemIdx(byThingIdx, 1);

        // The NPC's previous item goes back into the same bag slot the new item came from.
        UnFitEquipFNpc(byFIdx, byFitType, byThingIdx);

        Npc[byFIdx].FitEquip_FNpc(uThingID, byDamage, byElm, byElmValue, uMagicSparId, dAvailTime, byBeatLv, byDiffer, uModeling, bySaddleBeatLv, wEnhanceLv);
        // The equipment notice uses the ID now fitted in that slot.
        Npc[byFIdx].ShowFitEquipInfo(Npc[byFIdx].Equips[byFitType].ID, E_EquipState.Equip);
    }

    public void ItemIdxToEquipFNpc(byte byFIdx, ushort wThingID, byte byDamage, byte byElm, byte byElmValue, ushort wMagicSpareID, double dAvailTime, byte byBeatLv, byte byDiffer, ushort wModeling, byte bySaddleBeatLv, ushort wEnhanceLv)
    {
        // Fits an item described only by its attributes. The bag is not touched and the NPC's
        // current item is not returned first.
        byte byFitType = DataMgrs.ItemData.GetFitType(wThingID);
        if (byFitType < 1 || byFitType > 6)
        {
            return;
        }

        Npc[byFIdx].FitEquip_FNpc(wThingID, byDamage, byElm, byElmValue, wMagicSpareID, dAvailTime, byBeatLv, byDiffer, wModeling, bySaddleBeatLv, wEnhanceLv);
        
    }

    public void UnFitEquipFNpc(byte byFIdx, byte byEquIdx, byte byThingIdx)
    {
        // Returns a follow NPC's equipment item to the bag and clears the slot, without the
        // palette or skill handling that UnFitEquip does for the player. Durable, Firing and
        // GetItemID are passed as 0.
        if (byEquIdx > 6)
        {
            return;
        }

        if (Npc[byFIdx].Equips[byEquIdx].ID == 0)
        {
            return;
        }

        Thing[byThingIdx].AddItem(Npc[byFIdx].Equips[byEquIdx].ID, 1, Npc[byFIdx].Equips[byEquIdx].Damage, Npc[byFIdx].Equips[byEquIdx].Element, Npc[byFIdx].Equips[byEquIdx].ElementValue, Npc[byFIdx].Equips[byEquIdx].MagicSparId, 
            Npc[byFIdx].Equips[byEquIdx].AvailTime, 0, 0, Npc[byFIdx].Equips[byEquIdx].BeatLv, Npc[byFIdx].Equips[byEquIdx].Differ, Npc[byFIdx].Equips[byEquIdx].Modeling, 
            Npc[byFIdx].Equips[byEquIdx].SaddleBeatLv, 0, Npc[byFIdx].Equips[byEquIdx].EnhanceLv);

        Npc[byFIdx].Equips[byEquIdx].Clear();
    }
    #endregion

    #region 釣魚（開始）
    public void DoFishing()
    {
        // Starts fishing for the in-game player. After checks on role, current state, battle,
        // team, movement, stall, bath and riding, it either fishes from a sea vehicle standing on
        // sea, or searches land around the player for sea. On success it sets isDoFishing and
        // sends message 23/53 with the fish index and kind.
        string szMsg = string.Empty;
        // Every check and write uses WL.InGamePlayer, not this instance.
        Cplayer m_MainPPL = WL.InGamePlayer;

        if (m_MainPPL == null)
            return;

        if (m_MainPPL.Role == null)
            return;

        //是否已正在釣魚
        if (m_MainPPL.isDoFishing)
        {
            UIHandle.AC_shortMsgForm.showMsg("你(妳)已正在钓鱼了", 2);
            return;
        }
        //戰斗中無法釣魚
        if (m_MainPPL.War_Style != E_WarType.War_None)
        {
            UIHandle.AC_shortMsgForm.showMsg("战斗中，无法钓鱼", 2);
            return;
        }
        //小隊沒解散無法釣魚
        if (m_MainPPL.TeamStatus != E_TeamStatus.None)
        {
            UIHandle.AC_shortMsgForm.showMsg("请先离开组队，才可以钓鱼", 2);
            return;
        }
        //行走中
        if (!m_MainPPL.Arrive)
        {
            UIHandle.AC_shortMsgForm.showMsg("请先停下来，才可以钓鱼", 2);
            return;
        }
        // 摆摊状态下
        if (m_MainPPL.isVender || m_MainPPL.isStallPet || m_MainPPL.isStallUtensil)
        {
            UIHandle.AC_shortMsgForm.showMsg("请先结束摆摊，才可以钓鱼", 2);
            return;
        }
        //泡浴中
        if (m_MainPPL.IsBath)
        {
            // Bathing blocks fishing without any message.
            return;
        }
        if (m_MainPPL.isRiding)
        {
            UIHandle.AC_shortMsgForm.showMsg("骑乘时不可使用!", 2);
            return;
        }

        // Payload: fish index then fish kind, one character each.
        szMsg = CBaseConnect.ByteToChar(m_MainPPL.FishIdx) + CBaseConnect.ByteToChar(m_MainPPL.FishKind);

        // Map position is converted to block coordinates and rounded up to integers for the CMap
        // lookups.
        Vector3 vec3Player = gGameRuleFunc.MapToBlockPos(m_MainPPL.Role.transform.localPosition.x, m_MainPPL.Role.transform.localPosition.y);
        int intW = Mathf.CeilToInt(vec3Player.x);
        int intH = Mathf.CeilToInt(vec3Player.y);

        //是否在交通工具中
        if (m_MainPPL.isTrafficTool != 0 && m_MainPPL.Traffic != null)
        {
            // In a vehicle, fishing needs both a sea-going vehicle and a sea block under the
            // player. Otherwise the player is asked to put the vehicle away.
            if ((m_MainPPL.Traffic.WayKind == E_TrafficWay.Sea) && (CMap.GetBlock(intW, intH) == E_Block.Sea))
            {
                m_MainPPL.isDoFishing = true;
                WL.GameManager.FConnect.SedMessage((byte)23, (byte)53, szMsg);
            }
            else
            {
                UIHandle.AC_shortMsgForm.showMsg("请先收起交通工具，才可以钓鱼", 2);
            }
        }
        else
        {
            //當前在陸地上，往四周找海
            if (CMap.GetBlock(intW, intH) == E_Block.Land)
            {
                // Scans a 14 by 14 block window from -6 to +7 around the player, column by column,
                // and uses the first sea block found.
                for (int iX = intW - 6; iX <= intW + 7; iX++)
                {
                    for (int iY = intH - 6; iY <= intH + 7; iY++)
                    {
                        if (CMap.GetBlock(iX, iY) == E_Block.Sea)
                        {
                            m_MainPPL.Role.SetPose(E_Pose.Sit);
                            // Turns toward that block converted back to map units. For example,
                            // block (10, 5) becomes (180, 80).
                            m_MainPPL.Direction2((iX - 1) * 20, (iY - 1) * 20);       //移到选定位置
                            m_MainPPL.isDoFishing = true;
                            WL.GameManager.FConnect.SedMessage((byte)23, (byte)53, szMsg);
                            return;
                        }
                    }
                }
                // No sea nearby: the message is shown and the selected fish kind and index are
                // cleared. Standing on a non-land, non-sea block outside a vehicle does nothing
                // and shows no message.
                UIHandle.AC_shortMsgForm.showMsg("四周无可钓鱼的地方，无法钓鱼", 2);
                m_MainPPL.FishKind = 0;
                m_MainPPL.FishIdx = 0;
            }
        }

    }
    #endregion
    #region 釣魚（結束）
    public void UnDoFishing()
    {
        // The server is told first with message 23/54, then local state is cleared and the rod is
        // hidden if the role exists.
        WL.GameManager.FConnect.SedMessage((byte)23, (byte)54, string.Empty);
        FishKind = 0;
        FishIdx  = 0;
        isDoFishing = false;
        if (this.Role != null)
        {
            this.Role.SetFishingRodActive(null, false);
        }
    }
    #endregion
    #region 金錢
    public bool AddGold(int iVal)
    {
        // Gold is capped at 9,999,999. For example, with 9,999,000 gold an add of 1,500 fails
        // because only 999 fits, and gold is unchanged. The comparison is written as a subtraction
        // so no sum can overflow.
        if ((9999999 - Gold) < iVal)
        {
            return false;
        }

        // Written through the Cplayer Gold property, so the gold display and shop forms refresh.
        Gold += iVal;
        return true;
    }
    public bool DelGold(int iVal)
    {
        // Refuses to go negative. Exactly enough gold is allowed and leaves 0.
        if (Gold < iVal)
        {
            return false;
        }
        Gold -= iVal;
        return true;
    }
    public bool IsOverMaxGold(int iVal)
    {
        // Same test as AddGold without changing anything. It is true when iVal exceeds the space
        // left under 9,999,999.
        return (iVal > (9999999 - Gold));
    }//fun end
    #endregion
    #region 擺攤金錢
    public bool AddSaleGold(int iVal)
    {
        // Stall earnings are capped at 2,000,000,000, below int.MaxValue, so a successful add
        // cannot overflow.
        if ((2000000000 - SaleGold) < iVal)
        {
            return false;
        }

        SaleGold += iVal;
        return true;
    }
    public bool DelSaleGold(int iVal)
    {
        if (SaleGold < iVal)
        {
            return false;
        }
        SaleGold -= iVal;
        return true;
    }
    #endregion
    #region 钱庄金钱
    public bool AddBankGold(int iVal)
    {
        // Bank gold uses the same 9,999,999 cap as carried gold and goes through the BankGold
        // setter, so the bank form refreshes.
        if ((9999999 - BankGold) < iVal)
        {
            return false;
        }

        BankGold += iVal;
        return true;

    }
    public bool DelBankGold(int iVal)
    {
        if (BankGold < iVal)
        {
            return false;
        }
        BankGold -= iVal;
        return true;
    }
    #endregion
    #region 是否持有客房
    public void RevHaveInnScene(string strPacket, ref int iPos)
    {
        byte byHaveInnScene;
        // An optional trailing byte: when the packet has ended, the current flag is kept.
        if (iPos >= strPacket.Length)
        {
            return;
        }

        byHaveInnScene = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

        // A 0 byte returns without clearing HasInnScene, so an earlier true value stays set.
        if (0 == byHaveInnScene)//未持有客房场景
        {
            return;
        }

        // Only the value 1 means owned. Any value of 2 or more sets the flag to false.
        HasInnScene = (byHaveInnScene == 1);
    }
    #endregion
    #region 檢查是否在溫泉場景
    public void CheckSpring()
    {
        if (WL.GameManager == null)
        {
            return;   //數據未載入
        }

        // The spring-ground flag is recalculated from the current scene number, and the character
        // is made visible.
        isSpringGround = gGameRuleFunc.CheckIsSpringGround(SceneNum);

        IsShowHum = true;
    }
    #endregion
    #region IsMe由ID判斷
    public bool IsMe(int iPID)
    {
        return ID == iPID;
    }
    #endregion
    #region 物品檢查(指定位置開始找,尋找不包含指定位置)
    public byte FindItem(ushort aItemId, byte aSeekIdx = 0)
    {
        // Valid starting points are 0 to 49. Since aSeekIdx is a byte, the negative test never
        // applies.
        if (aSeekIdx < 0 || aSeekIdx > 49) return 0;
        // The search starts after aSeekIdx. For example, aSeekIdx 3 checks slots 4 to 50.
        // Returning 0 means nothing was found.
        for (int i = aSeekIdx + 1; i <= 50; i++)
        {
            if (Thing[i].ID == aItemId && Thing[i].Quant > 0)
            {
                // One specific item ID is skipped while ThingManage reports its slot as not idle,
                // and the search moves on to the next slot.
                if (Thing[i].ID == 34164 && !WL.GameManager.ThingManage.ThingIsIdle(i))
                    continue;
                else
                    return (byte)i;
            }
        }
        return 0;
    }
    #endregion
    /// <summary>
    /// Sums Quant over bag slots 1 to 50 for the given ID. It returns 0 when none is held.
    /// </summary>
    public int GetItemQuant(ushort wItemID)
    {
        int iCnt = 0;
        for (int i = 1; i <= 50; i++)
        {
            if (Thing[i].ID.Equals(wItemID))
            {
                iCnt += Thing[i].Quant;
            }
        }
        return iCnt;
    }
    #region 使用魔法瓶
    public void RevUseMagicBottle(string strPacket, ref int iPos)
    {
        // The fields are written on WL.InGamePlayer. Payload: type byte, location byte, then a
        // 4-byte value.
        Cplayer m_MainPPL = WL.InGamePlayer;
        if (m_MainPPL == null)
        {
            return;
        }

        byte byType      = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        byte byLocation  = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        int iDurable     = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
        switch (byType)
        {
            // Type 1 adds the value to the durability of a bag slot, plays the sound and lets
            // auto-eat send again.
            case 1:
                m_MainPPL.Thing[byLocation].Durable += iDurable;
                WL.PlaySEB("wav0152");
                AutoPlay.IsSendEat = false;
                break;
            case 2:
                switch (byLocation)
                {
                    // Type 2 stores a saved amount. Locations 1 and 3 share index 1 and locations
                    // 2 and 4 share index 2. Any other location stores nothing.
                    case 1:
                    case 3:
                        m_MainPPL.EMagicBottleSaveNum[1] = iDurable;
                        break;
                    case 2:
                    case 4:
                        m_MainPPL.EMagicBottleSaveNum[2] = iDurable;
                        break;
                }

                // The sound plays only for locations 1 and 2, not for 3 or 4.
                if ((byLocation == 1) || (byLocation == 2))
                {
                    WL.PlaySEB("wav0152");
                }
                AutoPlay.IsSendEat = false;
                break;
            case 3:
                // Type 3 replaces the durability instead of adding to it.
                m_MainPPL.Thing[byLocation].Durable = iDurable;
                break;
        }
    }
    #endregion
    #region 顯示獲得的經驗值
    public void RevExpItemMsg(string strPacket, ref int iPos)
    {
        int iPID = (int)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
        // The rest of the packet is read only when the ID is this player's. For any other ID, iPos
        // stays just after the ID.
        if (iPID == ID)
        {
            byte byNpc = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            int ExpTotal = (int)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
            // NPC index 0 means the player. Other indexes name a pet in Npc[], announced only when
            // that pet entry has a nonzero ID.
            switch (byNpc)
            {
                case 0:
                    WL.GameManager.FlyMsgManager.AddMsg(Name + "增加经验值" + ExpTotal.ToString());
                    break;
                default:
                    if (Npc[byNpc].ID > 0)
                        WL.GameManager.FlyMsgManager.AddMsg(Npc[byNpc].Name + "增加经验值" + ExpTotal.ToString());
                    break;
            }
                
        }
    }
    #endregion
    #region 空間契約狀態回復
    public void RevSpaceFlag(string strPacket, ref int iPos)
    {
        int iDay, iHour, iMin;
        // Handles the value-added space contract states by type. Types 1 to 4 toggle the bank and
        // inn space flags, 5 and 7 report an active contract with its remaining time, 6 reports
        // expiry, and 10 reports the cap. Types 8 and 9 do nothing.
        byte byType = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        switch (byType)
        {
            case 1:
                ExtraPayToGetBank = true;
                break;
            case 2:
                ExtraPayToGetBank = false;
                break;
            case 3://加值空間取得
                // The inn's grey covers are lifted only on the transition from no extra space to
                // extra space.
                if ((!ExtraPayToGetInn) && (UIHandle.INNForm != null))
                {
                    UIHandle.INNForm.ShowAllGreyCover(false);
                }
                ExtraPayToGetInn = true;
                break;
            case 4://加值空間被盡用
                // Likewise, the covers come back only when the extra inn space was active.
                if (ExtraPayToGetInn && (UIHandle.INNForm != null))
                {
                    UIHandle.INNForm.ShowAllGreyCover(true);    
                }
                ExtraPayToGetInn = false;
                break;
            case 5://有用契約空間
                // The flag is cleared first and set again once the message is built.
                isUseRoomCompact = false;
                tempString = string.Empty;
                tempString2 = string.Empty;
                // The room flag is decoded by subtracting 4 (tent), 2 (inn) and 1 (storage) in
                // turn, and any remainder means garage. For example, 6 gives tent and inn, and 7
                // gives tent, inn and storage.
                byte t_RoomFlag = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                // The subtraction is done in int, so a byte below 4 does not wrap and simply fails
                // the test.
                if (t_RoomFlag - 4 >= 0) //帐蓬
                {
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        tempString += ",";
                    }
                    tempString = "帐蓬";
                    t_RoomFlag -= 4;
                }
                if (t_RoomFlag - 2 >= 0)//旅店
                {
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        tempString += ",";
                    }
                    tempString += "旅店";
                    t_RoomFlag -= 2;
                }
                if (t_RoomFlag - 1 >= 0)//仓储
                {
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        tempString += ",";
                    }
                    tempString += "仓储员";
                    t_RoomFlag -= 1;
                }
                if (t_RoomFlag != 0)//車庫
                {
                    if (!string.IsNullOrEmpty(tempString))
                    {
                        tempString += ",";
                    }
                    tempString += "车库";
                }
                // The 4-byte value is split by 24: iHour receives the quotient and is shown with
                // the day unit, and iMin receives the remainder and is shown with the hour unit.
                // For example, 50 gives 2 and 2.
                iDay = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
                iHour = iDay / 24;
                iMin = iDay % 24;
                if (iHour > 0)
                {
                    tempString2 = iHour + "天";
                }
                if (iMin > 0)
                {
                    tempString2 = tempString2 + iMin + "时";
                }
                // When both parts are 0, the text says "within 1 hour" instead of an empty time.
                if ((iHour <= 0) && (iMin <= 0))
                {
                    tempString2 = "1小时内";
                }

                // An empty room list means only the duration was extended, which gets a different
                // chat line.
                if (!string.IsNullOrEmpty(tempString))
                {
                    tempString = "额外空间: (" + tempString + ") 已开启, 有效时间:" + tempString2;
                    UIHandle.ChatMsgFormAdd(0, tempString, 0);
                    isUseRoomCompact = true;
                }
                else
                {
                    tempString = "提高空间契约使用时效, 有效时间:" + tempString2;
                    UIHandle.ChatMsgFormAdd(0, tempString, 0);
                    isUseRoomCompact = true;
                }
                break;
            case 6://空間契約到時
                UIHandle.ChatMsgFormAdd(0, "加值空间使用期限已到,空间收回", 0);
                isUseRoomCompact = false;
                break;
            case 7://詢問空間契約時間
                tempString = string.Empty;
                // Type 7 uses the same 24-based split, with the text built in tempString.
                iDay = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
                iHour = iDay / 24;
                iMin = iDay % 24;
                if (iHour > 0)
                {
                    tempString = iHour + "天";
                }
                if (iMin > 0)
                {
                    tempString = tempString + iMin + "时";
                }
                if ((iHour <= 0) && (iMin <= 0))
                {
                    tempString = "1小时内";
                }
                tempString = "加值空间剩馀使用时间: \n" + tempString;
                UIHandle.ChatMsgFormAdd(0, tempString, 0);
                isUseRoomCompact = true;
                break;
            case 8://買加值空間
                break;
            case 9://主動退回加值空間
                break;
            case 10://已達上限
                UIHandle.ChatMsgFormAdd(0, "已达空间契约有效时间的上限,无法使用", 0);
                break;

        }
    }
    #endregion

    #region 转场景

    /// <summary>
    /// 伺服器把主角送到场景的位置 (进入游戏, 传送, GPS 传送, 传送道具): 场景号 Word, X Word, Y Word; 接着转入该场景
    /// </summary>
    public void RevChangeScene(string strPacket, ref int iPos)
    {
        // Reading in the order scene, X, Y. The SceneNum setter records the previous scene in
        // BeforeSceneNum and notifies the mission guide on a change.
        SceneNum = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
        DestX = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
        DestY = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
        // Other players are cleared before the scene change starts, so none from the old scene
        // remain.
        WL.GameManager.HumManage.ClearAllOtherPlayersNoValidOnChangeScene();
        // The change begins with MapData as its first requirement.
        WL.GameManager.StartChangePlayerGameScene(E_ChangePlrSceneNeed.MapData);
    }
    #endregion

    #region 总钱庄金钱上新

    public void RevInitBankGold(string strPacket, ref int iPos)
    {
        BankGold = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
    }
    #endregion

    #region 技能检查

    public bool CheckOwnSkill(Game.Type.E_AdvSettingKind eAdvSettingKind, ushort wID, bool bShowMsg = true)
    {
        // Index 0 means that, for pet checks, every pet is searched.
        int iNpcIdx = 0;
        return CheckOwnSkill(eAdvSettingKind, wID, iNpcIdx, bShowMsg);
    }

    /// <summary>
    /// 检查角色是否拥有某技能
    /// </summary>
    /// <param name="eAdvSettingKind"></param>
    /// <param name="wID"></param>
    /// <param name="iNpcIdx"></param>
    /// <param name="bShowMsg"></param>
    /// <returns></returns>
    public bool CheckOwnSkill(Game.Type.E_AdvSettingKind eAdvSettingKind, ushort wID, int iNpcIdx, bool bShowMsg = true)
    {
        // Reports whether the player (eAdvSettingKind Player) or a pet owns a skill. For the
        // player it checks, in order, the normal-attack IDs 0 and 10001, SkillIDList and linked
        // skills of equipment with Damage below 250. For pets, 10001 on a specific pet always
        // counts as owned, and otherwise the NPC skill table and pet equipment are searched, for
        // every pet when iNpcIdx is 0 or one pet for 1 to 4. bOwnDead is the returned result, and
        // on failure a message is shown when bShowMsg is set.
        ushort wMatchID = 0;
        bool bOwnDead = false;
        bool bIsFind = false;

        bool bFindDefBY = false;

        wMatchID = wID;
        if (eAdvSettingKind == Game.Type.E_AdvSettingKind.Player)// 先看主角
        {
            // The character's first skill for this sex and head style is checked as ID 15003
            // instead.
            if (DataMgrs.SkillData.FindRoleFirstSkill(Sex, HeadStyle) == wID)
            {
                wID = 15003;
            }

            // 普通攻击依武器决定
            if (wID == 0 || wID == 10001)
            {
                // The normal attack is always owned. The matching skill is derived from the kind
                // of the weapon in equipment slot 3.
                ushort wWeaponID = Equip[3].ID;
                COneItemData aWeapon = DataMgrs.ItemData.GetOneItem(wWeaponID);
                wMatchID = gGameRuleFunc.GetNormalSkill(aWeapon.Kind, 0);
                bIsFind = true;
                bOwnDead = true;
            }

            // 循主角已拥有技能序去取检查
            if( !bIsFind )
            {
                // A learned skill is found through SkillIDList, which SetAttr fills when a skill
                // reaches level 1.
                for (int iIdx = 0; iIdx < SkillIDList.Count; iIdx++)
                {
                    if (SkillIDList[iIdx] == wID)
                    {
                        bIsFind = true;
                        bOwnDead = true;
                        break;
                    }
                }
            }

            // 由主角道具的额外附加技能拥有技能去检查
            if( !bIsFind )
            {
                if (EquipSkillIDList.Count > 0)
                {
                    COneItemData aOne;
                    for (int i = 0; i < EquipSkillIDList.Count; i++)
                    {
                        if (Equip[EquipSkillIDList[i]] == null)
                            continue;
                        if (Equip[EquipSkillIDList[i]].ID == 0)
                            continue;
                        // Equipment with Damage 250 or more does not grant its linked skill here.
                        if (Equip[EquipSkillIDList[i]].Damage >= 250)
                            continue;

                        aOne = DataMgrs.ItemData.GetOneItem(Equip[EquipSkillIDList[i]].ID);
                        if (aOne.SkillLink == wID)
                        {
                            bIsFind = true;
                            bOwnDead = true;
                            break;
                        }
                    }
                }
            }

            if (!bIsFind)
            {
                if (bShowMsg)
                {   // 请选择玩家所拥有的技能
                    UIHandle.AC_shortMsgForm.showMsg("请选择玩家所拥有的技能", 2);
                }
                return bOwnDead;
            }
            else
            {
                // wID is reassigned here but not read afterwards, so the result depends only on
                // bOwnDead.
                wID = wMatchID;
            }

        }
        else
        {// 再看宠物

            // 普通防御技能依装备或宠物种类决定
            if (iNpcIdx > 0 && iNpcIdx <= 4)
            {
                // For a specific pet, the normal-defence ID 10001 is always treated as owned. The
                // branch only works out which concrete skill it maps to, from the pet's weapon
                // slot 3 or from its NPC data.
                if (wID == 10001)
                {
                    ushort wEQNO = Npc[iNpcIdx].Equips[3].ID;

                    if (wEQNO > 0)
                    {
                        COneItemData OFDItem = DataMgrs.ItemData.GetOneItem(wEQNO);
                        wID = gGameRuleFunc.GetNormalSkill(OFDItem.Kind, 1);
                    }
                    else
                    {
                        COneNpcData aNpc = DataMgrs.NpcData.FindOne(Npc[iNpcIdx].ID);
                        
                        // NpcKind 1 picks a fixed skill by HangKind (0, or 1 and 2). NpcKind 0
                        // derives it from the NPC's weapon and body kind.
                        if (aNpc.NpcKind == 1)
                        {
                            if (aNpc.HangKind == 0)
                            {
                                wID = 10023;
                            }
                            else if (aNpc.HangKind == 1 || aNpc.HangKind == 2)
                            {
                                wID = 10010;
                            }
                        }
                        else if (aNpc.NpcKind == 0)
                        {
                            wID = gGameRuleFunc.GetNormalSkill(aNpc.Weapon, aNpc.BodyKind);
                        }
                    }

                    bFindDefBY = true;
                    bOwnDead = true;
                }
            }

            if (!bFindDefBY)
            {
                if (iNpcIdx == 0)// 找全部宠物
                {
                    // The break inside the equipment loop only leaves that inner loop. The outer
                    // loop goes on through later pets, but the result is already true.
                    for (int cnt = 1; cnt <= 4; cnt++)
                    {
                        if (Npc[cnt] == null)
                        {
                            continue;
                        }

                        if (DataMgrs.NpcData.FindNpcSkill(Npc[cnt].ID, wID) > 0)
                        {
                            bFindDefBY = true;
                            bOwnDead = true;
                            break;
                        }

                        if( Npc[cnt].EquipSkillIDList.Count > 0 )
                        {
                            COneItemData aEquip;
                            for (int i = 0; i < Npc[cnt].EquipSkillIDList.Count; i++)
                            {
                                if (Npc[cnt].Equips[Npc[cnt].EquipSkillIDList[i]] == null)
                                    continue;
                                if (Npc[cnt].Equips[Npc[cnt].EquipSkillIDList[i]].ID == 0)
                                    continue;
                                if (Npc[cnt].Equips[Npc[cnt].EquipSkillIDList[i]].Damage >= 250)
                                    continue;

                                aEquip = DataMgrs.ItemData.GetOneItem(Npc[cnt].Equips[Npc[cnt].EquipSkillIDList[i]].ID);
                                if (aEquip.SkillLink == wID)
                                {
                                    bFindDefBY = true;
                                    bOwnDead = true;

                                    break;
                                }
                            }
                        }
                    }
                }
                else if (iNpcIdx > 0 && iNpcIdx <= 4)// 找指定宠物
                {
                    
                    // A missing pet at that index fails without showing the message.
                    if (Npc[iNpcIdx] == null)
                    {
                        return bOwnDead;
                    }

                    if (DataMgrs.NpcData.FindNpcSkill(Npc[iNpcIdx].ID, wID) > 0)
                    {
                        bFindDefBY = true;
                        bOwnDead = true;
                    }

                    if( Npc[iNpcIdx].EquipSkillIDList.Count > 0 )
                    {
                        COneItemData aEquip;
                        for (int i = 0; i < Npc[iNpcIdx].EquipSkillIDList.Count; i++)
                        {
                            if (Npc[iNpcIdx].Equips[Npc[iNpcIdx].EquipSkillIDList[i]] == null)
                                continue;
                            if (Npc[iNpcIdx].Equips[Npc[iNpcIdx].EquipSkillIDList[i]].ID == 0)
                                continue;
                            if (Npc[iNpcIdx].Equips[Npc[iNpcIdx].EquipSkillIDList[i]].Damage >= 250)
                                continue;

                            aEquip = DataMgrs.ItemData.GetOneItem(Npc[iNpcIdx].Equips[Npc[iNpcIdx].EquipSkillIDList[i]].ID);
                            if (aEquip.SkillLink == wID)
                            {
                                bFindDefBY = true;
                                bOwnDead = true;
                                break;
                            }
                        }
                    }

                }
            }

            // The failure message is shown only for pet lookups that found nothing, and only when
            // bShowMsg is set.
            if (!bFindDefBY)
            {
                if(bShowMsg)
                {
                    UIHandle.AC_shortMsgForm.showMsg("请选择宠物所拥有的技能", 2);
                }

                return bOwnDead;
            }
        }

        return bOwnDead;
    }

    #endregion

    #region 回应消息
    /// <summary>
    /// 回应消息
    /// </summary>
    public void RevMsg(string strPacket, ref int iPos)
    {
        // Shows server notices selected by a kind byte. Kinds without a case read nothing more
        // from the packet. Kinds 6 and 7 also set the advertisement manager's open flag when the
        // ID is the in-game player's.
        byte byMsgKind;
        int iPID;
        byte byNameLen;
        string szName = string.Empty;
        ushort wItemId = 0;
        byte byStrengthenLv = 0;
        Cplayer m_MainPPL = WL.InGamePlayer;

        byMsgKind = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

        #region 回应讯息种类
        switch (byMsgKind)
        {
            #region 使用传送作业者无法重新定位该场景
            case 5:
                UIHandle.AC_shortMsgForm.showMsg("使用传送功能进入游乐场者无法定位", 4);
                break;
            #endregion

            #region 创造角色成功
            case 6:
                // Payload: player ID, a name length byte, then that many bytes decoded by
                // GTransWordsFunc.
                iPID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
                byNameLen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                szName = GTransWordsFunc.GetString((byte[])CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, byNameLen), true);
                UIHandle.AC_shortMsgForm.showMsg(string.Format("「{0:S}」创造角色成功", szName), 4);

                if( null != m_MainPPL && m_MainPPL.ID == iPID )
                {
                    if( null != WL.GameManager
                        && null != WL.GameManager.AdvertisementManager )
                    {
                        WL.GameManager.AdvertisementManager.mbOpenForm = true;
                    }
                }
                break;
            #endregion

            #region 玩家进入游戏
            case 7:
                iPID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
                byNameLen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                szName = GTransWordsFunc.GetString((byte[])CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, byNameLen), true);
                UIHandle.AC_shortMsgForm.showMsg(string.Format("玩家「{0:S}」进入游戏", szName), 4);

                if( null != m_MainPPL && m_MainPPL.ID == iPID )
                {
                    if( null != WL.GameManager
                        && null != WL.GameManager.AdvertisementManager )
                    {
                        WL.GameManager.AdvertisementManager.mbOpenForm = true;
                    }
                }
                break;
            #endregion

            #region 道具强化成功
            case 8:
                // Kinds 8 and 11 share the layout of item ID then level, and the message is shown
                // only when the item has a name.
                wItemId = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
                byStrengthenLv = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                szName = DataMgrs.ItemData.GetName(wItemId);

                if (!string.IsNullOrEmpty(szName))
                {
                    szName = szName + "强化到+" + byStrengthenLv.ToString();
                    UIHandle.AC_shortMsgForm.showMsg(szName, 1.0f);
                }
                break;
            #endregion

            #region 道场有效时间
            // Payload: a single word passed to g_Func.GetTrainRemainTimeMsg. A value of 0 shows
            // nothing.
            case 9:
                wItemId = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
                if (wItemId > 0)
                {
                    string szTempName = DataMgrs.ItemData.GetName(34181);
                    string szTempContext = g_Func.GetTrainRemainTimeMsg(wItemId);
                    szTempContext = szTempName + "有效时间为：" + szTempContext;

                    UIHandle.AC_shortMsgForm.showMsg(szTempContext, 2.0f);
                }
                break;
            #endregion

            #region 维修时
            // The length and text are read only when MaintainForm exists. Without it the packet's
            // remaining bytes stay unread.
            case 10:
                if (UIHandle.MaintainForm != null)
                {
                    byte Leng = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                    szName = GTransWordsFunc.GetString((byte[])CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, Leng), false);
                    // Literal backslash-n sequences in the server text become real line breaks,
                    // and the text is then converted to simplified form.
                    szName = szName.Replace("\\n", "\n");
                    UIHandle.MaintainForm.mbShowMSMsg = true;
                    GBig5Fun.Instance.TryToSimplified(ref szName);
                    UIHandle.MaintainForm.mMsg = szName;
                    UIHandle.MaintainForm.Appear();
                }
                break;
            #endregion

            #region 精錬成功
            case 11:
                wItemId = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
                byStrengthenLv = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
                szName = DataMgrs.ItemData.GetName(wItemId);
                if (!string.IsNullOrEmpty(szName))
                {
                    szName = szName + "强化到+" + byStrengthenLv.ToString();
                    UIHandle.AC_shortMsgForm.showMsg(szName, 1.0f);
                }
                break;
            #endregion

            #region 已達精煉上限
            case 12:
                UIHandle.AC_shortMsgForm.showMsg("绝望胸针达强化上限", 1.0f);
                break;
            #endregion

            #region 强化成功
            case 13:
                wItemId = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
                szName = DataMgrs.ItemData.GetName(wItemId);
                UIHandle.AC_shortMsgForm.showMsg(szName + "强化成功", 1.0f);
                break;
            #endregion

            #region 不可修复
            case 14:
                UIHandle.AC_shortMsgForm.showMsg("此装备不可修复", 1.0f);
                break;
            #endregion
        }
        #endregion
    }
    /// <summary>
    /// Updates the double-experience state. The type byte is stored in isExpDBUse. A packet shorter
    /// than 3 characters stops after that. Otherwise a value follows, read as an int when the
    /// packet is longer than 4 characters and as a byte if not.
    /// </summary>
    public void UpdateExpDBUse(string strPacket, ref int iPos)
    {
        byte byType = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);

        isExpDBUse = byType;


        // For example, a 2-character packet only refreshes the power-up button.
        if (strPacket.Length < 3)
        {
            //旧版用法
            if (UIHandle.MainForm != null)
            {
                UIHandle.MainForm.RefreshPowerUpListBtn();
            }

            return;
        }

        int iValue = 0;
        if (strPacket.Length > 4)
        {
            iValue = (int)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
        }
        else
        {
            iValue = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        }

        switch (byType)
        {
            // Type 1 value is minutes left: 135 shows as 2 hours 15 minutes, 45 shows as 45
            // minutes, and 0 means the accumulated time hit its cap.
            case 1://通知可使用經驗加倍藥水
                if (iValue == 0)
                {
                    UIHandle.AC_shortMsgForm.showMsg("经验值加倍状态累计时间达到上限！", 1.5f);

                }
                else
                {
                    int iHour = iValue / 60;
                    int iMinute = iValue - (iHour * 60);

                    string szTimeDesc = string.Empty;

                    if (iHour != 0)
                    {
                        szTimeDesc = "经验值加倍状态剩馀时间：" + iHour + "时" + iMinute + "分";
                    }
                    else
                    {
                        szTimeDesc = "经验值加倍状态剩馀时间：" + iMinute + "分";
                    }
                    // The text goes into the power-up list when that list is shown, and into a
                    // short message if not.
                    if (null != UIHandle.MainForm && UIHandle.MainForm.IsShowPowerList)
                    {
                        UIHandle.MainForm.AddPowerUpList(Game.Type.E_PowerType.PuSa, szTimeDesc);
                    }
                    else
                    {
                        UIHandle.AC_shortMsgForm.showMsg(szTimeDesc, 1.5f);
                    }

                }
                break;
            case 2://通知無法再使用經驗加倍藥水
                // Type 2 announces the end only when the value is 1.
                if (iValue == 1)
                {

                    UIHandle.AC_shortMsgForm.showMsg("经验值加倍状态消失！", 1.5f);

                }
                break;
        }

        if (UIHandle.MainForm != null)
        {
            UIHandle.MainForm.RefreshPowerUpListBtn();
        }
    }

    #region 幸運草效果
    public void RevLuckyGrassData(string strPacket, ref int iPos)
    {
        // Lucky-grass timer: type 0 or 2 clears isUseLuckyGrass, types 1 and 4 read minutes and
        // show the time left, and type 3 reports the cap.
        byte byType = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        int iTime = 0;
        int iMinute = 0;
        int iHour = 0;

        switch (byType)
        {
            case 0://幸運草倒數效果消失
                isUseLuckyGrass = false;
                break;

            case 1:
                // Only type 1 sets isUseLuckyGrass. Type 4 shows the same text without changing
                // the flag.
                iTime = (int)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
                // Minutes are split into hours and minutes. For example, 125 shows as 2 hours 5
                // minutes.
                iMinute = iTime % 60;
                iHour = iTime / 60;
                isUseLuckyGrass = true;
                string szMsg = string.Empty;
                if (iHour != 0)
                {
                    szMsg = "幸运草时效剩馀时间：" + iHour + "时" + iMinute + "分";
                }
                else
                {
                    szMsg = "幸运草时效剩馀时间：" + iMinute + "分";
                }
                if (null != UIHandle.MainForm && UIHandle.MainForm.IsShowPowerList)
                {
                    UIHandle.MainForm.AddPowerUpList(Game.Type.E_PowerType.LuckyGrass, szMsg);
                }
                else
                {
                    UIHandle.AC_shortMsgForm.showMsg(szMsg, 1.3f);
                }
                break;
            case 2:
                isUseLuckyGrass = false;
                UIHandle.AC_shortMsgForm.showMsg("幸运草时效过了" + iMinute + "分", 1.3f);
                break;
            case 3:
                UIHandle.AC_shortMsgForm.showMsg("超过幸运草可累积时数" + iMinute + "分", 1.3f);
                break;
            case 4:
                iTime = (int)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
                iMinute = iTime % 60;
                iHour = iTime / 60;
                szMsg = string.Empty;
                if (iHour != 0)
                {
                    szMsg = "幸运草时效剩馀时间：" + iHour + "时" + iMinute + "分";
                }
                else
                {
                    szMsg = "幸运草时效剩馀时间：" + iMinute + "分";
                }
                if (null != UIHandle.MainForm && UIHandle.MainForm.IsShowPowerList)
                {
                    UIHandle.MainForm.AddPowerUpList(Game.Type.E_PowerType.LuckyGrass, szMsg);
                }
                else
                {
                    UIHandle.AC_shortMsgForm.showMsg(szMsg, 1.3f);
                }
                break;
        }

        if (UIHandle.MainForm != null)
        {
            UIHandle.MainForm.RefreshPowerUpListBtn();
        }
    }
    #endregion
    #endregion

    #region 温泉包
    public void UpdateSIUse(string strPacket, ref int iPos)
    {
        // Hot-spring pack state: the type byte goes into isSIUse, with the same length rules as
        // UpdateExpDBUse.
        byte byType = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);

        isSIUse = byType;

        if (strPacket.Length < 3)
        {
            return;
        }

        int iValue = 0;
        if (strPacket.Length > 4)
        {
            iValue = (int)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
            // After an int value, up to two more bytes are consumed if present and discarded,
            // which moves iPos past them.
            if (iPos < strPacket.Length)
            {
                CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            }
            if (iPos < strPacket.Length)
            {
                CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            }
        }
        else
        {
            iValue = (int)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        }

        switch (byType)
        {
            case 1://温泉包效果剩馀时间
                if (null != UIHandle.MainForm && UIHandle.MainForm.IsShowPowerList)
                {
                    UIHandle.MainForm.AddPowerUpList(Game.Type.E_PowerType.Spring, "温泉包效果剩馀时间：" + iValue + "分");
                }
                else
                {
                    UIHandle.AC_shortMsgForm.showMsg("温泉包效果剩馀时间：" + iValue + "分", 1.5f);
                }
                break;
            case 2:
                // Type 2 with value 0 means the use cap was reached. Any other value means the
                // effect ended.
                if (iValue == 0)
                {
                    UIHandle.AC_shortMsgForm.showMsg("温泉包使用已达上限！", 1.5f);
                }
                else
                {
                    UIHandle.AC_shortMsgForm.showMsg("温泉包效用消失！", 1.5f);
                }
                break;
        }

        if (UIHandle.MainForm != null)
        {
            UIHandle.MainForm.RefreshPowerUpListBtn();
        }
    }
    #endregion

    #region 经验药水
    public void RevExpPotionData(string strPacket, ref int iPos)
    {
        // Experience-potion state: type 1 stores use and multiplier, 2 shows an error, 3 stores
        // use, time and multiplier and shows the time left, and 4 ends the effect.
        byte byType = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        int iTime, iHour, iMinute;

        switch (byType)
        {
            case 1:
                isExpDBUse = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
                // The multiplier is stored as ten times its value.
                GetExpPotionMul = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
                break;
            case 2:
                byte byErrKind = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
                switch (byErrKind)
                {
                    case 1:
                        UIHandle.AC_shortMsgForm.showMsg("此物品时效不可重复使用喔", 1.5f);
                        break;
                    case 2:
                        UIHandle.AC_shortMsgForm.showMsg("使用经验药水不可使用菩萨卷喔", 1.5f);
                        break;
                }
                break;
            case 3:
                // The type-3 read and display is wrapped in its own try block, and errors are
                // logged.
                try
                {
                    isExpDBUse = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
                    iTime = (int)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
                    GetExpPotionMul = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
                    iMinute = iTime % 60;
                    iHour = iTime / 60;
                    string szMsg = string.Empty;
                    if (iHour != 0)
                    {
                        // The stored multiplier is divided by 10 for display. For example, 15
                        // shows as 1.5.
                        szMsg = (GetExpPotionMul / 10f).ToString() + "倍经验药水剩馀时间：" + iHour + "时" + iMinute + "分";
                    }
                    else
                    {
                        szMsg = (GetExpPotionMul / 10f).ToString() + "倍经验药水剩馀时间：" + iMinute + "分";
                    }
                    if (null != UIHandle.MainForm && UIHandle.MainForm.IsShowPowerList)
                    {
                        UIHandle.MainForm.AddPowerUpList(Game.Type.E_PowerType.ExpUp, szMsg);
                    }
                    else
                    {
                        UIHandle.AC_shortMsgForm.showMsg(szMsg, 1.5f);
                    }
                }
                catch (Exception ex)
                {
                    WL.DebugLog.AddErrLog(this, ex);
                }
                break;
            case 4:
                isExpDBUse = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
                GetExpPotionMul = 0;
                UIHandle.AC_shortMsgForm.showMsg("经验药水时效过了", 1.5f);
                break;
        }

        if (UIHandle.MainForm != null)
        {
            UIHandle.MainForm.RefreshPowerUpListBtn();
        }
    }
    #endregion

    #region 学习装备效果
    public void RevAttrAddPlusResult(string strPacket, ref int iPos)
    {
        // Enhancement results. Type 1 lists remaining times for each active level packed in
        // AttrAddPlusKind. Type 2 replaces the packed value and announces expiries when the new
        // value is smaller.
        byte byType = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        string szMsg = string.Empty;
        int iLv;
        ushort wTime;
        int iDay, iHour, iMinute;
        string szTime = string.Empty;
        string szTitle = string.Empty;

        switch (byType)
        {
            case 1:
                szMsg = string.Empty;
                // Five word fields always follow the type byte, one for each stat in the order
                // ATK, DEF, MATK, MDEF, SPD.
                for (int i = 1; i <= 5; i++)
                {
                    iLv = g_Func.AnalyseBit(AttrAddPlusKind, 4, (byte)(2 + i));
                    // The time is read before the level check so that skipping an inactive stat
                    // still consumes its field and keeps iPos aligned.
                    wTime = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
                    // Only levels 1 to 5 are shown. They index gRoleConst.AttrAddPlusAry together
                    // with row 2 + i.
                    if (iLv <= 0 || iLv > 5)
                    {
                        continue;
                    }
                    szTime = string.Empty;
                    szTitle = string.Empty;
                    switch (i)
                    {
                        case 1:
                            szTitle = "强化ATK+" + gRoleConst.AttrAddPlusAry[2 + i, iLv] + ": ";
                            break;
                        case 2:
                            szTitle = "强化DEF+" + gRoleConst.AttrAddPlusAry[2 + i, iLv] + ": ";
                            break;
                        case 3:
                            szTitle = "强化MATK+" + gRoleConst.AttrAddPlusAry[2 + i, iLv] + ": ";
                            break;
                        case 4:
                            szTitle = "强化MDEF+" + gRoleConst.AttrAddPlusAry[2 + i, iLv] + ": ";
                            break;
                        case 5:
                            szTitle = "强化SPD+" + gRoleConst.AttrAddPlusAry[2 + i, iLv] + ": ";
                            break;
                    }
                    if (wTime > 0)
                    {
                        // Minutes are split into days, hours and minutes. For example, 1570 gives
                        // 26 hours, which is 1 day and 2 hours, plus 10 minutes.
                        iHour = wTime / 60;
                        iDay = iHour / 24;
                        iHour %= 24;
                        iMinute = wTime % 60;
                        if (iDay != 0)
                        {
                            szTime = szTime + iDay + "天";
                        }
                        if (iHour != 0)
                        {
                            szTime = szTime + iHour + "小时";
                        }
                        if (iMinute != 0)
                        {
                            if (!string.IsNullOrEmpty(szTime))
                            {
                                szTime = szTime + iMinute + "分";
                            }
                            else
                            {
                                szTime = iMinute.ToString() + "分";
                            }
                        }
                        if (!string.IsNullOrEmpty(szTime))
                        {
                            szMsg = szMsg + "\n" + szTitle + szTime;
                            E_PowerType ePowerType = E_PowerType.None;
                            // UIHandle.MainForm is dereferenced without a null check here and
                            // after the loop, so the main form must exist for type 1.
                            if (UIHandle.MainForm.IsShowPowerList)
                            {
                                switch (i)
                                {
                                    case 1:
                                        ePowerType = E_PowerType.AtkUp;
                                        break;
                                    case 2:
                                        ePowerType = E_PowerType.DefUp;
                                        break;
                                    case 3:
                                        ePowerType = E_PowerType.MAtkUp;
                                        break;
                                    case 4:
                                        ePowerType = E_PowerType.MDefUp;
                                        break;
                                    case 5:
                                        ePowerType = E_PowerType.SpdUp;
                                        break;
                                }
                                if (null != UIHandle.MainForm && UIHandle.MainForm.IsShowPowerList)
                                {
                                    UIHandle.MainForm.AddPowerUpList(ePowerType, szTitle + szTime);
                                }
                            }
                        }
                    }
                }
                // With the power list hidden, all lines are shown together in one short message.
                if (!string.IsNullOrEmpty(szMsg) && !UIHandle.MainForm.IsShowPowerList)
                {
                    UIHandle.AC_shortMsgForm.showMsg(szMsg, 2f);
                }
                break;
            case 2:
                // Payload: the new packed int, then a sound flag byte.
                int iNewKind = (int)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
                byte byPlaySound = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
                // A numerically smaller value announces expiry for every nonzero level in the old
                // value, not only the levels that changed.
                if (iNewKind < AttrAddPlusKind)
                {
                    szMsg = string.Empty;
                    for (int i = 1; i <= 5; i++)
                    {
                        iLv = g_Func.AnalyseBit(AttrAddPlusKind, 4, (byte)(2 + i));
                        szTitle = string.Empty;
                        if (iLv == 0)
                        {
                            continue;
                        }
                        switch (i)
                        {
                            case 1:
                                szTitle = "强化ATK";
                                break;
                            case 2:
                                szTitle = "强化DEF";
                                break;
                            case 3:
                                szTitle = "强化MATK";
                                break;
                            case 4:
                                szTitle = "强化MDEF";
                                break;
                            case 5:
                                szTitle = "强化SPD";
                                break;
                        }
                        UIHandle.AC_shortMsgForm.showMsg(szTitle + " 时效已过", 2f);
                    }
                }
                // The new value is stored after the expiry check, which had to read the old one.
                AttrAddPlusKind = iNewKind;
                if (byPlaySound == 1)
                {
                    WL.PlaySEB("wav0152");
                }
                if (UIHandle.MainForm != null)
                {
                    UIHandle.MainForm.RefreshPowerUpListBtn();
                }
                break;
        }
    }
    #endregion

    #region 梦守丹
    public void RevReserveExpData(string strPacket, ref int iPos)
    {
        // Reserve-experience state: type 1 sets it and shows the minutes left, 2 sets it silently,
        // 3 clears it with a notice, and 4 reports that it is already active.
        byte byType = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        switch (byType)
        {
            case 1:
                isReserveExp = true;
                // For example, 95 minutes shows as 1 hour 35 minutes.
                ushort wTime = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
                int iHour = wTime / 60;
                int iMinute = wTime % 60;
                string szMsg = string.Empty;
                if (iHour != 0)
                {
                    szMsg = "梦守丹剩馀时间：" + iHour + "时" + iMinute + "分";
                }
                else
                {
                    szMsg = "梦守丹剩馀时间：" + iMinute + "分";
                }
                if (null != UIHandle.MainForm && UIHandle.MainForm.IsShowPowerList)
                {
                    UIHandle.MainForm.AddPowerUpList(Game.Type.E_PowerType.ReserveExp, szMsg);
                }
                else
                {
                    UIHandle.AC_shortMsgForm.showMsg(szMsg, 1.5f);
                }
                break;
            case 2:
                isReserveExp = true;
                break;
            case 3:
                isReserveExp = false;
                UIHandle.AC_shortMsgForm.showMsg("梦守丹时效过了", 1.5f);
                break;
            case 4:
                UIHandle.AC_shortMsgForm.showMsg("已有此效果使用中", 1.5f);
                break;
        }

        if (UIHandle.MainForm != null)
        {
            UIHandle.MainForm.RefreshPowerUpListBtn();
        }
    }
    #endregion

    #region 佣兵
    public void RevMercenaryMsg(string strPacket, ref int iPos)
    {
        // Mercenary time in minutes, split into days, hours and minutes. For example, 90 gives 1
        // hour and 30 minutes joined by the connecting word.
        ushort wTime = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
        int iDay;
        int iHour = wTime / 60;
        iDay = iHour / 24;
        iHour %= 24;
        int iMinute = wTime % 60;
        string szTime = string.Empty;
        if (iDay != 0)
        {
            szTime = szTime + iDay + "天";
        }
        if (iHour != 0)
        {
            szTime = szTime + iHour + "小时";
        }
        if (iMinute != 0)
        {
            if (!string.IsNullOrEmpty(szTime))
            {
                szTime = szTime + "又" + iMinute + "分";
            }
            else
            {
                szTime = iMinute.ToString() + "分";
            }
        }
        // A non-empty time marks the mercenary as active. A value of 0 gives empty text and clears
        // isMercenary.
        if (!string.IsNullOrEmpty(szTime))
        {
            if (null != UIHandle.MainForm && UIHandle.MainForm.IsShowPowerList)
            {
                UIHandle.MainForm.AddPowerUpList(Game.Type.E_PowerType.Mercenary, "佣兵有效时间: " + szTime);
            }
            else
            {
                UIHandle.AC_shortMsgForm.showMsg("佣兵有效时间: " + szTime, 2f);
            }
            isMercenary = true;
        }
        else
        {
            isMercenary = false;
        }

        if (UIHandle.MainForm != null)
        {
            UIHandle.MainForm.RefreshPowerUpListBtn();
        }
    }
    #endregion

    #region 木人
    public void RevWoodManExpTime(string strPacket, ref int iPos)
    {
        // Payload: remaining seconds as an int, a show-message flag, then the rate byte.
        miWoodManExpSecTime = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
        bool bShowMsg = CBaseConnect.PacketReadOne<bool>(strPacket, ref iPos, 0);
        mbyWoodManExpDoubleRate = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

        string szMsg = string.Empty;
        // Seconds become whole minutes rounded up, so 61 seconds gives 2. Anything under 60,
        // including 0, is shown as 1 minute.
        if (miWoodManExpSecTime >= 60)
        {
            szMsg = g_Func.GetTrainRemainTimeMsg(Mathf.CeilToInt(miWoodManExpSecTime / 60f));
        }
        else
        {
            szMsg = g_Func.GetTrainRemainTimeMsg(1);
        }
        // The rate is inserted at {0}, with the time text appended to the format string.
        szMsg = string.Format("自动练功经验{0}倍：剩馀 " + szMsg, mbyWoodManExpDoubleRate);

        // The power list and its button are updated only when the main form exists. The short
        // message depends only on the flag.
        if (UIHandle.MainForm != null)
        {
            if (UIHandle.MainForm.IsShowPowerList)
            {
                UIHandle.MainForm.AddPowerUpList(Game.Type.E_PowerType.WoodManExp, szMsg);
            }
            UIHandle.MainForm.RefreshPowerUpListBtn();
        }

        if (bShowMsg)
        {
            UIHandle.AC_shortMsgForm.showMsg(szMsg, 2f);
        }
    }
    #endregion

    /// <summary>
    /// 自動收集開始
    /// </summary>
    #region 自動收集
    public void DoStartAutoGather(int iMapNpcIndex)
    {
        // Starts auto-gathering from the map NPC at iMapNpcIndex. It is refused while already
        // gathering, auto-playing, fishing, stalling, vending or riding, and when the item in
        // equipment slot 6 is not a vacuum-cleaner type. On start it faces the NPC, sends 23/73
        // with the index and restarts the gather timer.
        if (isAutoGather || AutoPlay.IsWorking || isDoFishing || isStallPet || isVender || isStallUtensil || isRiding)
        {
            return;
        }

        if( DataMgrs.ItemData.IsVacuumCleaner( Equip[6].ID ) == 0 )
        {
            return;
        }

        AutoGatherIdx = iMapNpcIndex;
        isAutoGather = true;

        // Facing happens only when the scene returns that map NPC, but the gather state and server
        // message are set regardless.
        Game.Type.Role.TMapNpc mapNpc = NowScene.MapNpc(iMapNpcIndex);
        if( mapNpc )
        {
            Direction2(mapNpc.MapX, mapNpc.MapY);
        }
        
        WL.GameManager.FConnect.SedMessage((byte)23, (byte)73, CBaseConnect.IntToChar(AutoGatherIdx));

        // The timer restarts here, so the first automatic click comes 185 seconds after starting.
        m_AutoGatherCheckTime = System.DateTime.Now;
        m_dAccSecond = 0;
    }
    /// <summary>
    /// 自動收集停止
    /// </summary>
    public void DisAutoGather()
    {
        // Stops gathering locally and sends 23/73 with index 0. The timer is reset too.
        isAutoGather = false;
        AutoGatherIdx = 0;

        WL.GameManager.FConnect.SedMessage((byte)23, (byte)73, CBaseConnect.IntToChar(0));
        m_AutoGatherCheckTime = System.DateTime.Now;
        m_dAccSecond = 0;
    }

    /// <summary>
    /// 執行自動收集
    /// </summary>
    void UpdateDoAutoGather()
    {
        // Called from DoUpdate. While gathering, it adds the real time elapsed since the last
        // call, and every 185 accumulated seconds it clicks the target NPC's shown object. An
        // index of 0 or below turns gathering off.
        if (!isAutoGather)
            return;

        if (AutoGatherIdx <= 0)
        {
            isAutoGather = false;
            return;
        }

        // Wall-clock time is accumulated, so the interval does not depend on how often this runs.
        // At 60 calls per second, about 11,100 calls make 185 seconds.
        m_dAccSecond += (DateTime.Now - m_AutoGatherCheckTime).TotalSeconds;
        m_AutoGatherCheckTime = DateTime.Now;

        if (m_dAccSecond < 185.0f)
        {
            return;
        }

        // The accumulator is reset to 0, not reduced by 185, so any overshoot is dropped.
        m_dAccSecond = 0.0f;

        Game.Type.Role.TMapNpc mapNpc = NowScene.MapNpc(AutoGatherIdx);
        // The click is sent only when the NPC and its shown object exist. Otherwise the timer
        // simply starts again.
        if( mapNpc && mapNpc.CurrentShowObj )
        {
            mapNpc.CurrentShowObj.OutCallClickDo();
        }
    }
    #endregion

    public byte GetSkillLv(ushort wSkillID)
    {
        // Returns 0 for skills whose data has Key 0, and otherwise the level stored in Skill[Key].
        COneSkillData aSkill = DataMgrs.SkillData.FindOne(wSkillID);
        if (aSkill.Key == 0)
        {
            return 0;
        }
        return Skill[aSkill.Key].Lv;
    }
    #region 檢查是不是房子設置者
    public bool Checktransceiver1()
    {
        // Only the house owner can match. The first of the 130 furniture slots holding a
        // transceiver type 1 returns true.
        if (WL.InGamePlayer.ID != CUtensilManage.Instance.OwnerId)
        {
            return false;
        }
        int i;
        for (i = 1; i <= 130; i++)
        {
            if (DataMgrs.ItemData.istransceiver(CUtensilManage.Instance.FurnitureAry[i].ID) == 1)
            {
                return true;
            }
            else
            {
                continue;
            }
        }
        return false;
    }
    #endregion
    #region 檢查身上物品為收發器
    public byte Checktransceiver2()
    {
        byte rest = 0;
        // Reports the transceiver type of the item in equipment slot 6, or 0 when the slot is
        // empty.
        if (Equip[6].ID > 0)
        {
            rest = DataMgrs.ItemData.istransceiver(Equip[6].ID);
        }
        return rest;
    }
    #endregion
    #region 尋找房間中的圖樣
    public byte FindBluePrintFromBookCase(ushort wID)
    {
        byte rest = 0;
        if (wID == 0)
        {
            return rest;
        }
        // Searches shelf slots 1 to 10 for the ID and returns the first slot, or 0 when absent or
        // when the ID is 0.
        for (int i = 1; i <= 10; i++)
        {
            if (BookCaseSpace[i].ID == wID)
            {
                rest = (byte)i;
                break;
            }
        }
        return rest;
    }
    /// <summary>
    /// Same search as FindBluePrintFromBookCase over the desk's slots 1 to 10.
    /// </summary>
    public byte FindBluePrintFromBookDesk(ushort wID)
    {
        byte rest = 0;
        if (wID == 0)
        {
            return rest;
        }
        for (int i = 1; i <= 10; i++)
        {
            if (BookDeskSpace[i].ID == wID)
            {
                rest = (byte)i;
                break;
            }
        }
        return rest;
    }
    #endregion

    #region 音乐中心设置全局背景音乐
    public void RevMusicCenterInfo(string Data, ref int iPos)
    {
        // Type 1 stores the music centre value and, for values 1 to 9999, reads the rest of the
        // packet as a track name and plays it. Any other type reports the music saved in
        // PlayerPrefs for this player back to the server.
        byte MusicType = (byte)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eByte, ref iPos);
        if (MusicType == 1)
        {
            WL.InGamePlayer.MusicCenterInfo = (int)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eInt, ref iPos);
            if (WL.InGamePlayer.MusicCenterInfo > 0 && WL.InGamePlayer.MusicCenterInfo < 10000)
            {
                // The string takes everything left in the packet, so it must be the last field.
                string str = (string)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eString, ref iPos, Data.Length - iPos);
                WL.PlayBGM(str);
            }
        }
        else
        {
            // The saved key is the player's ID followed by "-Music". Without that key nothing is
            // sent.
            if (PlayerPrefs.HasKey(WL.InGamePlayer.ID.ToString() + "-Music"))
            {
                string MusicName = PlayerPrefs.GetString(WL.InGamePlayer.ID.ToString() + "-Music");
                if ((MusicName.IndexOf("BGM") == 0))
                {
                    // A name starting with "BGM" sends its number then the name. For example,
                    // "BGM12" sends 12 followed by "BGM12". The rest after removing "BGM" must
                    // parse as an integer, or int.Parse throws.
                    WL.GameManager.FConnect.SedMessage((byte)62, (byte)61, CBaseConnect.IntToChar(int.Parse(MusicName.Replace("BGM", string.Empty))) + MusicName);
                }
                else
                {
                    // Other names are sent with the fixed number 10000.
                    WL.GameManager.FConnect.SedMessage((byte)62, (byte)61, CBaseConnect.IntToChar(10000) + MusicName);
                }
            }
        }

    }
    #endregion
    /// <summary>
    /// 超強倉庫存入資料
    /// </summary>
    #region 超強倉庫
    public void RevSaveToPicnicBox(string strPacket, ref int iPos)
    {
        // Payload: box slot, item ID, quantity and mode, all read before any check so iPos always
        // advances past them.
        byte byStoreIdx     = CBaseConnect.PacketReadOne<byte>(strPacket,  ref iPos, 0);
        ushort wItemID      = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
        byte byQuant        = CBaseConnect.PacketReadOne<byte>(strPacket,  ref iPos, 0);
        byte byMode         = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

        // Valid box slots are 1 to Length - 1, which is 1 to 15 with the array built in OnEnable.
        if (byStoreIdx == 0 || byStoreIdx > PicnicBoxSpace.Length - 1)
        {
            return;
        }
        COneItemData aOne = DataMgrs.ItemData.GetOneItem(wItemID);
        if (aOne.ID == 0)
        {
            return;
        }

        //不可放入自動打野出來的恢復藥水
        if (aOne.OpenUsed != 0 ) return;

        // Only item kinds 23, 24 and 32 are accepted, and items with OpenUsed set are refused
        // before that.
        if (aOne.Kind != 24 && aOne.Kind != 23 && aOne.Kind != 32 )
        {
            return;
        }

        // ID and quantity are written directly, bypassing CThing.AddItem and its attribute
        // handling.
        PicnicBoxSpace[byStoreIdx].ID = wItemID;
        PicnicBoxSpace[byStoreIdx].Quant = byQuant;

        if (UIHandle.PicnicBoxForm != null)
        {
            UIHandle.PicnicBoxForm.FreshForm();
        }
        if (UIHandle.PicnicBoxFormForFight != null)
        {
            UIHandle.PicnicBoxFormForFight.UpdateAllStorageItemImage();
        }
        // A nonzero mode adds the success message and sound. Mode 0 updates silently.
        if (byMode != 0)//原通知訊息作業
        {
            UIHandle.AC_shortMsgForm.showMsg(byQuant.ToString() + "个" + aOne.Name + "成功存入" + DataMgrs.ItemData.GetName(34376), 2.0f);
            WL.PlaySEB("wav0152");
        }
    }
    public void RevClearFood(string strPacket, ref int iPos)
    {
        // Empties one box slot in the range 1 to Length - 1 and refreshes both box views.
        byte byCastIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        if (byCastIdx == 0 || byCastIdx > PicnicBoxSpace.Length - 1)
        {
            return;
        }
        PicnicBoxSpace[byCastIdx].ID = 0;
        PicnicBoxSpace[byCastIdx].Quant = 0;
        if (UIHandle.PicnicBoxForm != null)
        {
            UIHandle.PicnicBoxForm.FreshForm();
        }
        if (UIHandle.PicnicBoxFormForFight != null)
        {
            UIHandle.PicnicBoxFormForFight.UpdateAllStorageItemImage();
        }
    }
    public void RevEatFood(string strPacket, ref int iPos)
    {
        // Payload: slot, mode, then two words that are shown as the HP and SP amounts recovered.
        byte byCastIdx  = CBaseConnect.PacketReadOne<byte>(strPacket,   ref iPos, 0);
        byte byCastMode = CBaseConnect.PacketReadOne<byte>(strPacket,   ref iPos, 0);
        ushort wHpItemID= CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
        ushort wSpItemID= CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);

        if (byCastIdx == 0 || byCastIdx > PicnicBoxSpace.Length - 1)
        {
            return;
        }

        // Messages appear only outside battle. Mode 0 reports the player's own recovery, and other
        // modes report recovery of GoFightNpc when it exists.
        if (War_Style == E_WarType.War_None)
        {
            if (byCastMode == 0)
            {
                if (wHpItemID > 0)
                {
                    UIHandle.AC_shortMsgForm.showMsg(Name + "回复HP:" + wHpItemID.ToString(), 2);
                }
                if (wSpItemID > 0)
                {
                    UIHandle.AC_shortMsgForm.showMsg(Name + "回复SP:" + wSpItemID.ToString(), 2);
                }
            }
            else
            {
                if (wHpItemID > 0 && GoFightNpc != null)
                {
                    UIHandle.AC_shortMsgForm.showMsg(Name + "帮" + GoFightNpc.Name + "回复HP:" + wHpItemID.ToString(), 2);
                }
                if (wSpItemID > 0 && GoFightNpc != null)
                {
                    UIHandle.AC_shortMsgForm.showMsg(Name + "帮" + GoFightNpc.Name + "回复SP:" + wSpItemID.ToString(), 2);
                }
            }
        }

        // The slot loses one item, and a slot holding 1 or fewer becomes empty instead of going to
        // 0 or below.
        if (PicnicBoxSpace[byCastIdx].Quant <= 1)
        {
            PicnicBoxSpace[byCastIdx].ID = 0;
            PicnicBoxSpace[byCastIdx].Quant = 0;
        }
        else
        {
            PicnicBoxSpace[byCastIdx].Quant--;
        }

        if (UIHandle.PicnicBoxForm != null)
        {
            UIHandle.PicnicBoxForm.FreshForm();
        }
        if (UIHandle.PicnicBoxFormForFight != null)
        {
            UIHandle.PicnicBoxFormForFight.UpdateAllStorageItemImage();
        }
    }
    #endregion

    public void ReBadoDeliver(string strPacket, ref int iPos)
    {
        // Payload: NPC ID, modelling ID, then the mode byte read after the object is set up.
        int iID = (int)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
        ushort wModeling = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);


        // A single follow NPC is created once and reused for later deliveries.
        if (DeliverBado == null)
            DeliverBado = new CFollowNpc();
        DeliverBado.ModelingID = wModeling;
        DeliverBado.LoadFromNpcID(iID);
        DeliverBado.Visible = true;
        // MapX + iMapPosXDiff equals the camera's x, so the off-screen point is the camera x plus
        // half the screen width. For example, camera 1000, MapX 900 and width 1280 give 1640.
        int iMapPosXDiff = (int)(WL.MainCamera.transform.localPosition.x - this.MapX);
        // Arrive effect 3 is the default. The in-and-out modes switch it to 1.
        DeliverBado.CurrentShowObj.ArriveEffectType = 3;
        DeliverBadoMode = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        switch ((E_ExpNpc_Kind)DeliverBadoMode)
        {
            // OutMe starts on the player and walks off to the right edge at speed 36.
            case E_ExpNpc_Kind.ExpNpc_OutMe:
                DeliverBado.CurrentShowObj.transform.localPosition = new Vector3(this.MapX, this.MapY, DeliverBado.CurrentShowObj.transform.localPosition.z);
                DeliverBado.CurrentShowObj.Movement(this.MapX + iMapPosXDiff + Screen.width / 2f, this.MapY, 36);
                break;
            // InMe starts at the right edge and walks to the player.
            case E_ExpNpc_Kind.ExpNpc_InMe:
                DeliverBado.CurrentShowObj.transform.localPosition = new Vector3(this.MapX + iMapPosXDiff + Screen.width / 2f, this.MapY, DeliverBado.CurrentShowObj.transform.localPosition.z);
                DeliverBado.CurrentShowObj.Movement(this.MapX, this.MapY, 36);
                break;
            // The in-and-out modes walk in like InMe. ShowDeliverBado then sends the NPC back out
            // after it arrives.
            case E_ExpNpc_Kind.ExpNpc_InOutMe:
            case E_ExpNpc_Kind.ExpNpc_InOutOther:
                DeliverBado.CurrentShowObj.ArriveEffectType = 1;
                DeliverBado.CurrentShowObj.transform.localPosition = new Vector3(this.MapX + iMapPosXDiff + Screen.width / 2f, this.MapY, DeliverBado.CurrentShowObj.transform.localPosition.z);
                DeliverBado.CurrentShowObj.Movement(this.MapX, this.MapY, 36);
                break;
        }
    }

    public void ShowDeliverBado()
    {
        // Runs every update through DoUpdate. It acts only when the delivery NPC and its shown
        // object exist and the object has arrived.
        if (this.DeliverBado == null)
            return;
        if (this.DeliverBado.CurrentShowObj == null)
            return;
        if (this.DeliverBado.CurrentShowObj.IsArrive)
        {
            switch ((E_ExpNpc_Kind)this.DeliverBadoMode)
            {
                case E_ExpNpc_Kind.ExpNpc_InOutMe:
                case E_ExpNpc_Kind.ExpNpc_InOutOther:
                    // The mode is zeroed before the walk out starts, so later updates do not start
                    // it again.
                    this.DeliverBadoMode = 0;// set to none
                    // The exit point is recomputed from the current camera, the same way as in
                    // ReBadoDeliver.
                    int iMapPosXDiff = (int)(WL.MainCamera.transform.localPosition.x - this.MapX);
                    DeliverBado.CurrentShowObj.ArriveEffectType = 3;
                    this.DeliverBado.CurrentShowObj.transform.localPosition = new Vector3(this.MapX, this.MapY, this.DeliverBado.CurrentShowObj.transform.localPosition.z);
                    this.DeliverBado.CurrentShowObj.Movement(this.MapX + iMapPosXDiff + Screen.width / 2f, this.MapY, 36);
                    break;
            }
        }
    }


    /// <summary>
    /// 使用印記
    /// </summary>
    #region 印記
    public void UseSigil()
    {
        // Only slots 1 to 50 are sent, as message 23/113. The pending value is cleared after
        // sending.
        if (UseSigin> 50 || UseSigin == 0)
        {
            return;
        }
        WL.GameManager.FConnect.SedMessage((byte)23, (byte)113, CBaseConnect.ByteToChar(UseSigin));
        UseSigin = 0;
    }

    public void NotUseSigil()
    {
        UseSigin = 0;
    }
    #endregion

    /// <summary>
    /// use of Emergency Chain
    /// </summary>
    #region 緊急鏈
    public void UseEmergency()
    {
        // Same rule as UseSigil, sent as message 77 with the single slot byte.
        if (UseEmergencyNo > 50 || UseEmergencyNo == 0)
        {
            return;
        }
        WL.GameManager.FConnect.SedMessage((byte)77, CBaseConnect.ByteToChar(UseEmergencyNo));
        UseEmergencyNo = 0;
    }

    public void notUseEmergency()
    {
        UseEmergencyNo = 0;
    }
    #endregion

    #region 场景特效
    /// <summary>
    /// Shows scene effect iEffectType, loaded from the prefab "Scenes" plus two digits, for example
    /// 3 gives "Scenes03". The object is cached in SceneEffect, so the type must be below 15. When
    /// the prefab is not available locally, a download is requested once, and
    /// AfterSceneEffectDownloadDo calls this again after it completes.
    /// </summary>
    public void SetSceneEffect(int iEffectType)
    {
        if (iEffectType == 0)
            return;

        if (this.Role == null)
            return;

        // Type 7 is shown only while bIsRibbon is set.
        if (iEffectType == 7 && !this.bIsRibbon)
            return;

        string szFileName = "Scenes" + iEffectType.ToString("00");
        // Instantiation is attempted only when nothing is cached. The object is created under the
        // role's panel.
        if (SceneEffect[iEffectType] == null)
        {
            SceneEffect[iEffectType] = WL.InstanceGameObject(szFileName, Role.PanelThisObj.gameObject);
        }

        // A failed instantiation requests a download only if that name has neither failed before
        // nor already been requested.
        if ((SceneEffect[iEffectType] == null)
            && !m_FailDownloadEffect.Contains(szFileName)
            && !m_DownloadEffect.Contains(szFileName))
        {
            // Downloads go to "Particle/" with the code 38.
            WL.CallDownload(szFileName, "Particle/", 38);
            m_DownloadEffect.Add(szFileName);
        }
    }

    public void StopSceneEffect(int iEffectType)
    {
        if (iEffectType == 0)
            return;
        
        if (SceneEffect[iEffectType] == null)
            return;
      
        // The object is deactivated, not destroyed, and stays cached in SceneEffect.
        g_Func.SetGOActive(SceneEffect[iEffectType], false);
    }

    /// <summary>
    /// 下载场景特效完毕后处理
    /// </summary>
    /// <param name="strDownloadName">下载场景特效的名字</param>
    public void AfterSceneEffectDownloadDo(string strDownloadName)
    {
        // The type is recovered from the name, for example "Scenes03" gives 3. Names that do not
        // parse, or give 0, are ignored.
        string szNum = strDownloadName.Replace("Scenes", string.Empty);
        int iEffectType = 0;
        Int32.TryParse(szNum, out iEffectType);
        if (0 == iEffectType)
            return;
        
        // Retrying through SetSceneEffect instantiates the now-available prefab. A second failure
        // does not request again, because the name is still in m_DownloadEffect.
        SetSceneEffect(iEffectType);
    }

    /// <summary>
    /// 下载场景特效失败处理
    /// </summary>
    /// <param name="strDownloadName"></param>
    public void FailDownloadEffect(string strDownloadName)
    {
        // Records each failed name once, and SetSceneEffect stops requesting it from then on.
        if (!m_FailDownloadEffect.Contains(strDownloadName))
        {
            m_FailDownloadEffect.Add(strDownloadName);
        }
    }

    /// <summary>
    /// 清除场景特效下载纪录（清除下载了，但从未成功的特效）
    /// </summary>
    public void ClearSceenEffectDownloadRecord()
    {
        // Forgets both requested and failed downloads, so every missing effect can be requested
        // again.
        m_DownloadEffect.Clear();
        m_FailDownloadEffect.Clear();
    }
    #endregion

    public void SendUnMarryFur()
    {
        // Love-bath state is cleared locally for everyone. Message 45/8 with this player's ID is
        // sent only when a spouse ID is set.
        this.DoLoveBath = false;
        if (MarryId != 0)
        {
            WL.GameManager.FConnect.SedMessage((byte)45, (byte)8, CBaseConnect.IntToChar(this.ID));
        }
    }

    #region 物件状态盒
    /// <summary>
    /// 清除所有状态盒的状态
    /// </summary>
    public void ClearAllStateBoxStatus()
    {
        // Zeroes all six entries, including index 0, which the accessors never use.
        for( int i = 0; i < m_GetStateBoxStatusList.Length; i ++ )
        {
            m_GetStateBoxStatusList[i] = 0;
        }
    }
    /// <summary>
    /// Six entries with indexes 1 to 5 used through the accessors below.
    /// </summary>
    byte[] m_GetStateBoxStatusList = new byte[ 6 ];
    public byte GetMyGetStateBoxStatusList( int iIdx )
    {
        byte byValue = 0;
        // Indexes outside 1 to 5 read as 0, and the setter ignores them.
        if( iIdx >= 1 && iIdx <= 5 )
        {
            byValue = m_GetStateBoxStatusList[iIdx];
        }
        return byValue;
    }
    public void SetMyGetStateBoxStatusList( int iIdx, byte byVal )
    {
        if( iIdx >= 1 && iIdx <= 5 )
        {
            m_GetStateBoxStatusList[iIdx] = byVal;
        }
    }
    #endregion
}
