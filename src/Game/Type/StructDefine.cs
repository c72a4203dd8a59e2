using System;

namespace Game.Type
{
    #region enumeration
    /// <summary>
    /// These are the wire data type tags; their numeric values are part of the protocol, so don't
    /// renumber them.
    /// </summary>
    public enum E_DataType
    {
        NONE = 0,
        Boolean = 1,
        BYTE = 2,
        ByteArray = 3,
        WORD = 4,
        WordArray = 5,
        INT = 6,
        IntArray = 7,
        SINGLE = 8,
        SingleArray = 9,
        DOUBLE = 10,
        DoubleArray = 11,
        UINT = 12,
        UIntArray = 13,
        SMALLINT = 14,
        SmallIntArray = 15,
        STR = 16
    }

    /// <summary>
    /// These values are byte attribute codes sent on the wire, and the gaps (32, 34, 50, 56...) are
    /// deliberate.
    /// </summary>
    public enum E_AttrKind : byte
    {
        None = 0,
        Element = 24,		//属性
        Hp = 25,				//现在HP
        Sp = 26,				//现在SP
        Int = 27,				//智
        Str = 28,				//力
        Con = 29,				//体
        Agi = 30,				//速
        Job = 31,				//职
        Wis = 33,				//魔
        Lv = 35,				//等级
        Exp = 36,				//经验
        SkillPot = 37,				//技能点数
        AttrPot = 38,				//能力点数
        Degree = 39,				//进度
        TrueLv = 40,				//真实等级
        Atk = 41,				//攻击力
        Def = 42,				//防御力
        MAtk = 43,				//魔攻
        MDef = 44,				//魔防
        Spd = 45,				//速度
        MHp = 46,				//最大HP
        MSp = 47,				//最大SP
        SpringHp = 48,				//恢复HP
        SpringSp = 49,				//恢复SP
        PetAidDef = 51,				//辅助防御
        PetAidMAtk = 52,				//辅助魔攻
        PetAidMDef = 53,				//辅助魔防
        PetAidSpd = 54,				//辅助速度
        PetAidMHp = 55,				//辅助HP
        PetAidAtk = 57,				//辅助攻击
        Honor = 62,				//荣誉值
        KillNum = 63,				//Pvp的系统（攻方杀害守方数）
        /// <summary>
        /// The comment on Faith duplicates the one on KillNum, so go by the name here.
        /// </summary>
        Faith = 64,				//Pvp的系统（攻方杀害守方数）
        DefShoot = 100,				//预买物品的个数（Vender)
        Skill = 110,				//技能状态:0未习得 1习得
        SkillExp = 111,				//开放世界技能经验
        MaxHp = 205,				//最大HP（含最新状态）
        MaxSp = 206,				//大SP（含最新状态）
        EMHp = 207,				//敌方最大HP
        EMSp = 208,				//敌方最大SP
        EAtk = 210,				//敌方攻击力
        EDef = 211,				//敌方防御力
        ESpd = 214,				//敌方速度
        EMAtk = 215,				//敌方魔攻
        EMDef = 216,       //敌方魔防

        #region 状态
        Status = 220,			//目前异常状态
        Seal = 221,				//「封印」状态
        Vary = 222,				//「变化」状态
        Faint = 223,				//「昏迷」状态，含「吃人/绝命/睡眠/石化/混乱/中毒」等等
        Spec = 224,				//状态：先制攻击
        StgUp = 225,				//攻击力上升
        ConUp = 226,				//防御力上升
        IntUp = 227,				//魔攻上升
        WisUp = 228,				//魔防上升
        AgiUp = 229,				//速度上升
        AttUp = 230,				//攻击提升
        AllRec = 231,				//全体恢复
        HealUp = 232,				//治疗量上升
        RHealState = 233,		//回复状态
        RState = 234,				//回复状态
        RState2 = 235,			//回复状态
        Faint2 = 236,				//２回合昏迷
        #endregion //状态					


        //--------------以下客户端用

        Special = 250,		//现在异常状态
        Perc = 251		//百分比
    }

    /// <summary>
    /// The values are powers of two except for 0, so they can be combined as bit masks; 4 is not
    /// used.
    /// </summary>
    public enum E_Block : byte
    {
        None = 0,
        /// <summary> 陸路</summary>
        Land = 1,
        /// <summary> 海路</summary>
        Sea = 2,
        /// <summary> 水路</summary>
        Water = 8,//特定的某種交通工具專用
        /// <summary> 天空路線</summary>
        Sky = 16,
    }

    public enum E_ExpNpc_Kind
    {
        None = 0,
        /// <summary> 和人沒有關係，玩家走開之後NPC也消失不見－只會亂跑亂碰,被撞之後消失</summary>
        ExpNpc_OutMe = 1,
        /// <summary> 玩家走的路線會決定NPC追跟碰撞否－正負５格</summary>
        ExpNpc_InOutMe = 2,
        /// <summary> 只會往玩家靠近的路徑走</summary>
        ExpNpc_InMe = 3,
        /// <summary> 玩家走的路線會決定NPC追跟碰撞否－正負３格</summary>
        ExpNpc_InOutOther = 4,
    }

    public enum E_AdvSettingKind
    {
        /// <summary> 人物身上已有＋人物已做過設定<para/>
        /// 一定要先檢查Error code的92號，否則全部的廣告看板我都會顯示<para/>
        /// 先得到看板類型，拿看板類型去找自己的廣告設定，有就製作。
        /// </summary>
        Player = 1,     
        /// <summary> 財神有把能力外掛來 </summary>
        Pet = 2         
    }

    public enum E_ElementType : byte
    {
        None = 0,
        /// <summary> 地属性</summary>
        Earth = 1,
        /// <summary> 水属性</summary>
        Water = 2,
        /// <summary> 火属性</summary>
        Fire = 3,
        /// <summary> 风属性</summary>
        Wind = 4,
        /// <summary>
        /// Max is the same as Wind (4), so it acts as an inclusive upper bound and is not a
        /// separate element.
        /// </summary>
        Max = 4
    }

    /// <summary>
    /// 玩家操作遊戲旗幟
    /// </summary>
    public enum E_AutoFlags
    {
        None = 0,
        /// <summary>
        /// 遇敵後自動戰鬥
        /// </summary>
        Fight = 1,
        /// <summary>
        /// 自動走路
        /// </summary>
        Walk = 2,
        /// <summary>
        /// 戰鬥結束後繼續補
        /// </summary>
        EndFightEat = 3,
        /// <summary>
        /// 自動走路：設定，玩家或財神死亡後離開遊戲
        /// </summary>
        PlayerDieLimit = 4,
        /// <summary>
        /// 自動走路：設定，財神死亡後換財神
        /// </summary>
        FNpcDieLimit = 5,
        /// <summary>
        /// 自動走路：去除損壞武器
        /// </summary>
        RemBrokenEquip = 6,
        /// <summary>
        /// 自動走路：沒有食物時離開遊戲
        /// </summary>
        NoneFoodLeave = 7,
        /// <summary>
        /// 自動走路：重新登入
        /// </summary>
        Relogin = 8,
        /// <summary> 自動修裝備武器 </summary>
        AutoRepair = 9,
        /// <summary>辦公室可拿的實體道具（不是樂捐品）用完自動丟 </summary>
        AutoThrow = 10,
        /// <summary> 最大值 </summary>
        Max = AutoThrow
    }

    /// <summary>
    /// Implicit numbering starts at 0 for none, so adding or reordering members shifts every later
    /// code.
    /// </summary>
    public enum E_AtkM : byte
    {
        none,
        ja,
        am,
        sm,
        add,
        dis,
        addSp,
        addhp,
        life,
        divide,
        def,
        Catch,
        Esc,
        Item,
        AddHPSP,
        EmyAdd,
        EmyDis,
        Spec,
        Water,
        AttUp,
        RState,
        RState2,
        EmyAdd2,
        /// <summary>
        /// The ways below are named only by COnceAttackMng; they start at 25, after the values 23 and 24
        /// that ConstValue_PayOffer and E_FightWay give to other ways.
        /// </summary>
        magic = 25,
        recovyPow,
        healRescu,
        healPow,
        spDistinc,
        dePow,
        upPow,
        boThr,
        boSim,
        boCnt,
        spComps,
        boSpt,
        J1,         //CFightUI: 出招后记住目标格
        Cus1,
    }

    public enum E_AbilityKind
    {
        /// <summary>
        /// 0x006 equals 6, and the hex width has no meaning.
        /// </summary>
        E_AbilityKind_None = 0x0000,
        /// <summary>
        /// 精力
        /// </summary>
        E_AbilityKind_ATK = 0x0001,
        /// <summary>
        /// 體力
        /// </summary>
        E_AbilityKind_DEF = 0x0002,
        /// <summary>
        /// 睿智
        /// </summary>
        E_AbilityKind_MATK = 0x0003,
        /// <summary>
        /// 魔力
        /// </summary>
        E_AbilityKind_MDEF = 0x0004,
        /// <summary>
        /// 速度
        /// </summary>
        E_AbilityKind_SPD = 0x0005,
        /// <summary>
        /// 任意
        /// </summary>
        E_AbilityKind_Random = 0x006

    }

    public enum E_CareerType : byte
    {
        None = 0,
        /// <summary>
        /// 暗殺者
        /// </summary>
        Asn = 1,
        /// <summary>
        /// 奧拓
        /// </summary>
        Samurai = 2,
        /// <summary>    
        /// 冒險者
        /// </summary>
        Knight = 3,
        /// <summary>
        /// 賢者
        /// </summary>
        Sage = 4,
        /// <summary>
        /// 神官
        /// </summary>
        Clergyman = 5,
        /// <summary>
        /// 流氓 
        /// </summary>
        Prophet = 6
    }

    public enum E_CareerFormType
    {
        None = 0,
        /// <summary>    
        /// 均衡型
        /// </summary>
        Balance = 1,
        /// <summary>   
        /// 格斗型
        /// </summary>
        Fight = 2,
        /// <summary>
        /// 魔法型
        /// </summary>
        Magic = 3

    }

    public enum E_ChangePlrSceneNeed
    {
        None = 0,
        /// <summary>
        /// 有改過「寶箱」之類的資訊
        /// </summary>
        MapData = 1
    }

    public enum E_ColorRegion
    {
        None = 0,
        Hat = 1,
        Hair = 2,
        Skin = 3,
        Clothes = 4,
        Misc1 = 5,
        Misc2 = 6,
        Misc3 = 7,
        Misc4 = 8,
        Shoes = 9,
        Weapon = 10,
        WeaponMisc = 11,
        Wrist = 12,
        Eye = 13,
        Max = 14
    }

    public enum E_HorseType
    {
        None = 0,
        Walk = 1,
        Bike = 2,
        Beetle = 3,
        Raft = 4,
        SailBoat = 5,
        Aircraft = 6,
        AirPlane = 7,
        SteamBoat = 8,
        Convertible = 9,
        Yacht = 10,
        Submarine = 11,
        LandingCraft = 12,
        Girldream = 13,
        RainbowCity = 14,
        JusticeSuperman = 15,
        /// <summary>
        /// 載具-交通加速
        /// </summary>
        TrafficAdd = 16,
        /// <summary>
        /// 載具-行走o態
        /// </summary>
        TrafficOrg = 17,
        /// <summary>
        /// These values match E_FollowType one for one; keep the two enums in step.
        /// </summary>
        Max = 18,
    }
    public enum E_ShopItemBackType
    {
        None,
        All,
        One,
        Leaving,
    }

    public enum E_CanApplyOrg : byte
    {
        None = 0,
        Cant = 1,
        Can = 2,
    }

    /// <summary>
    /// Implicit values run from 0 (Fail) to 4 (AllReady), in this order.
    /// </summary>
    public enum E_ApplyAddOrgAns : byte
    {
        E_ApplyAddOrg_Fail,
        E_ApplyAddOrg_Succes,
        E_ApplyAddOrg_MemberMax,
        E_ApplyAddOrg_ApplyMax,
        E_ApplyAddOrg_AllReady,
    }

    /// <summary>
    /// These values match gTeamConst.Org_*, and 3 and 4 (warehouse) have no member here.
    /// </summary>
    public enum E_Authority : byte
    {
        /// <summary>
        /// 任命族員
        /// </summary>
        Organize = 1,
        /// <summary>
        /// 招募成員
        /// </summary>
        InviteJoin = 2,
        /// <summary>
        /// 資料編輯
        /// </summary>
        EditEmblem = 5,
    }
    public enum E_EffectState
    {
        None = 0,
        Sleep = 1,
    }
    public enum E_FWSType : byte
    {
        /// <summary> 在开放世界真是的地圖上</summary>
        FWS_None = 0,
        FWS_Normal = 1,
        // 防御战
        FWS_BEQ = 2,
        // 开放世界竞技场PK 战
        FWS_ArenaPK = 3,
        // PK5 对5
        FWS_5to5 = 4,
        // 部族PK战
        FWS_CityPK = 5,
        // 开放世界竞技场部族PK
        FWS_CityArenaPK = 6,
        // GM防御战
        FWS_GMBeQ = 7,
        // PK5 混乱模式
        FWS_Chaos5to5 = 8,
        // PK5 选择模式
        FWS_Mix5to5 = 9,
        // 特别防御战
        FWS_Br = 11,
        //区域世界竞技场
        FWS_SerWorldPK = 12,
        /// <summary>
        /// Value 10 is not used.
        /// </summary>
        FWS_SerPKFakePlayer = 13,
        //合作开拓战
        FWS_CooperatePK = 14,
        FWS_CooperatePKNpc = 15,
        // 開拓共鬥戦
        FWS_CooperateEventFight = 16,
        // 战国战斗
        FWS_StateBattle = 17
    }
    /// <summary>
    /// Zero means not checked, so a default-initialised value is neither true nor false.
    /// </summary>
    public enum E_BOOL : byte
    {
        UNCHECK = 0,
        FALSE = 1,
        TRUE = 2
    }
    public enum E_BigOrSmall : byte
    {
        big = 1,
        small = 2
    }
    public enum E_FollowNpcType : byte
    {
        /// <summary>
        /// None is 1 and Follow is 0, so a default-initialised value reads as Follow.
        /// </summary>
        None = 1,
        Follow = 0, //正常
        Eve = 2 //召唤
    }
    public enum E_BeHitLightStatus : int
    {
        NotBeHit = 0,
        NotStart = 1,
        Start = 2,
    }
    public enum E_AudioUseKind : int
    {
        BG = 0,
        SEB = 1,
        Voice = 2,
    }

    public enum E_Effect_Kind : int
    {
        None = 0,
        StarToSky = 1
    }
    public enum E_ElmShowState : byte
    {
        /// <summary> 未定义 </summary>
        Undefined = 0,
        /// <summary> 已有资料 </summary>
        HasData = 1,
        /// <summary> 开启中 </summary>
        OnShow = 2,
        /// <summary> 关闭中 </summary>
        OnHide = 3
    }
    /// <summary>
    /// 装备状态
    /// </summary>
    public enum E_EquipState : int
    {
        /// <summary>
        /// 无更改
        /// </summary>
        None = 0,
        /// <summary>
        /// 装上
        /// </summary>
        Equip = 1,
        /// <summary>
        /// 卸下
        /// </summary>
        TakeOff = 2,
    }
    /// <summary>
    /// 资料下载的状态
    /// </summary>
    public enum E_DownloadStatus
    {
        NotStart = 0,
        NotFinish = 1,
        Error = 2,
        Complete = 3
    }
    /// <summary>
    /// 动态载入获得的资料类型
    /// </summary>
    public enum E_DownloadType
    {
        /// <summary>
        /// Max is one past the last type (12), which makes it a count or exclusive bound.
        /// </summary>
        None = 0,
        /// <summary> Texture2D 讀取圖片型態 </summary>
        SinglePicture = 1,
        /// <summary>多張圖片，一個用_加數字來表示</summary>
        MultiPictures = 2,
        /// <summary>包含必要文件的資料包</summary>
        TextFilePackage = 3,
        /// <summary>單個Audio，語音或KJ音效</summary>
        SingleAudioClip = 4,
        /// <summary>Prefab包</summary>
        SinglePrefab = 5,
        /// <summary>單個動作包</summary>
        SingleAnimationClip = 6,
        /// <summary>單個影片</summary>
        SingleMovieTexture = 7,
        /// <summary>多個侦语音音效檔</summary>
        MultiSound = 8,
        /// <summary>將單純的Text File下載下來，但不保存</summary>
        PureTextFile = 9,
        /// <summary>單純取得Url</summary>
        _PureUrl = 10,
        /// <summary>單個DLL檔，以Byte格式下載下來但不保存</summary>
        DLLBytes = 11,
        DataBytesPackage = 12,
        Max = 13
    }

    public enum E_FundsType : int
    {
        None = 0,
        // 組隊美食處義賣
        PartyCook = 1,
        // 組隊客棧義賣
        PartyInn = 2
    }

    public enum E_ExtraPetState
    {
        None = 0,
        /// <summary>
        /// 正在家帮玩家打扫
        /// </summary>
        HouseWork = 1,
        /// <summary>
        /// 送信
        /// </summary>
        Express = 2,
        /// <summary>
        /// 搜寻可拿得物品
        /// </summary>
        SearchItem = 3,
        /// <summary>
        /// 寵物擺攤
        /// </summary>
        BeSelling = 4,
        /// <summary>
        /// 寵物擊球樂
        /// </summary>
        BeRiding = 5
    }
    /// <summary>
    /// 战斗方敌我属性
    /// </summary>
    public enum E_FightPartyKind : byte
    {
        None = 0,
        Right = 1,
        Left = 2,
        Defense = 3,    // 初始值, 尚未指定左右
    }

    public enum E_CompareKind : int
    {
        MoreThan = 0,
        LessThan = 1
    }

    public enum E_FadeInOut_Step
    {
        None = 0,
        In = 1,
        Out = 2
    }
    public enum E_Face
    {
        /// <summary>
        /// Directions go clockwise from Up in steps of 45 degrees; Max (8) is the count, so (face +
        /// 4) % Max gives the opposite direction.
        /// </summary>
        Up = 0,
        LeftUp = 1,
        Left = 2,
        LeftDown = 3,
        Down = 4,
        RightDown = 5,
        Right = 6,
        RightUp = 7,
        Max = 8,
    }
    /// <summary>
    /// 行进移动模式的ID，这个资料在Excel的FollowType
    /// </summary>
    public enum E_FollowType
    {
        None = 0,
        Walk = 1,           //走路
        Bike = 2,           //自行车
        Beetle = 3,           //金龟车 载具用
        Raft = 4,           //木筏      载具用
        SailBoat = 5,           //沙艇      载具用
        Aircraft = 6,           //航空挺  载具用
        AirPlane = 7,           //飞机      载具用
        SteamBoat = 8,           //汽艇      载具用
        Convertible = 9,           //敞篷车  载具用  
        Yacht = 10,          //游艇      载具用
        Submarine = 11,          //潜水艇  载具用
        LandingCraft = 12,          //登陆艇  载具用
        Girldream = 13,          //女孩梦载具用
        RainbowCity = 14,          //彩虹城载具用
        JusticeSuperman = 15,          //正义超人载具用
        TrafficAdd = 16,                    //特殊路径，交通增益
        TrafficOrg = 17,                    //交通工具的原始状态
        Max = 18
    }

    /// <summary>
    /// 地图判断种类
    /// </summary>
    public enum E_DoorLinkKeyToIdx : byte
    {
        /// <summary>
        /// These are index positions within a door link record, and Max (5) is its length.
        /// </summary>
        FromPosX = 0,
        FromPosY = 1,
        TarScene = 2,
        TarPosX = 3,
        TarPosY = 4,
        Max = 5
    }

    /// <summary>
    /// 活動狀態
    /// </summary>
    public enum E_ActInfoStatus
    {
        None = 0,
        /// <summary> 活動預備 </summary>
        Ready = 1,
        /// <summary> 活動開始 </summary>
        Start = 2
    }

    public enum E_ActInfoDay
    {
        None = 0,
        /// <summary>
        /// Monday is 1 and Sunday is 7, unlike System.DayOfWeek, where Sunday is 0.
        /// </summary>
        Mon = 1,
        Tue = 2,
        Wed = 3,
        Thu = 4,
        Fri = 5,
        Sat = 6,
        Sun = 7
    }
    #endregion
}
