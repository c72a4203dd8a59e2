namespace Game.PacketType
{
    /// <summary>
    /// Packet type and subtype byte codes; they must match the server exactly, and the same small
    /// numbers are reused across different main types.
    /// </summary>
    public static class PacketTypes
    {
        //View Model
        //Move
        public const byte C_Type_005 = 0x05;
        public const byte C_Type_015 = 0x0F;
        public const byte C_Type_016 = 0x10;
        //Other Player
        public const byte C_Type_Players = 0x17;

        //EMOTION ( 情緒系統 )
        public const byte C_Type_027 = 0x1B;		//Server To Client (對客戶馬扣上玩家目前身分定義)

        //玩家離開(清掉玩家)
        public const byte C_Type_030 = 0x1E;

        //Chat
        public const byte C_Type_032 = 0x20;

        //物件消失
        public const byte C_Type_062 = 0x3E;

        /// <summary>
        /// The comment lists 74 for devel and 76 for beta, but only 74 is defined here.
        /// </summary>
        public const byte C_Type_GPS = 74;              //74--devel  76--beta send GPS

        public const byte C_Type_85 = 0x55;
        public const byte C_Type_HangingNet = 105;        //自動掛網
        //2011暑期大陸移動-活動廣告看板功能需求(504版)
        public const byte C_Type_Advertisement = 106;

        /// <summary>
        /// 線上玩家彩票
        /// </summary>
        public const byte C_Type_OnlineLottery = 122;
        //pk服务器部分
        public const byte C_Type_PK = 0xB7;  //错误号183(开放世界竞技场PK)

        /// <summary>
        /// 0xB8 to 0xBC are 184 to 188 in decimal, and they match the C_Type_184 to C_Type_188
        /// subtype groups below.
        /// </summary>
        public const byte C_Type_184 = 0xB8;
        public const byte C_Type_185 = 0xB9;
        public const byte C_Type_186 = 0xBA;
        public const byte C_Type_187 = 0xBB;
        public const byte C_Type_188 = 0xBC;
        //Player Type
        public const byte C_Type_Players_30 = 30;

        public const byte C_Type_Players_31 = 31;
        public const byte C_Type_Players_32 = 32;
        public const byte C_Type_Players_33 = 33;
        public const byte C_Type_Players_131 = 0x83;
        public const byte C_Players_SwapItem = 0x87;
        public const byte C_Players_UseSaddleUpgradeBall = 0x88;
        public const byte C_Players_UseFriendbroochEnhanceBall = 0x8A;
        public const byte C_Players_UseDespairBroochEnhanceBall = 0x8C;
        public const byte C_Type_Players_UseSportWeight = 0x47;//使用扛鐵環的技能
        public const byte C_Type_Players_UseSportRun = 0x48;//使用掙跑的技能

        //武将系统 （Dismantle）
        public const byte C_Type_Players_Dismantle = 0x8F;
        //Player ATTR
        public const byte C_Type_Players_162 = 0xA2;

        public const byte C_Type_Players_PotentialEnergy = 0xD5;
        public const byte C_Type_Players_ConfuseStone = 0xD6;
        public const byte C_Type_Players_WoodManExpTime = 0xD7;//木头人登出成收益
        /// <summary>
        /// 217 is written in decimal, and it comes straight after 0xD7 (215), with 216 left unused.
        /// </summary>
        public const byte C_Type_Players_217 = 217;
        public const byte C_Type_Players_221 = 0xDD; //开放世界传送门
        //脚本功能 检测属性  检测人物是否使用某物品
        public const byte C_Type_005_Kind_9 = 0X09;
        public const byte C_Type_005_Kind_10 = 0X0A;
        //脚本功能 给予物品类型
        public const byte C_Type_005_Kind_11 = 0X0B;
        //脚本功能 跳转事件
        public const byte C_Type_005_Kind_12 = 0X0C;

        public const byte C_Type_005_SendMsg = 25;
        /// <summary>
        /// HangingNet subtypes run from 1 to 10 under main type 105.
        /// </summary>
        public const byte C_Type_HangingNet_GetInfo = 1;//送角色资料
        public const byte C_Type_HangingNet_Start = 2;//送开启自动掛机
        public const byte C_Type_HangingNet_End = 3;//送结束自动掛机
        public const byte C_Type_HangingNet_EventOpenFormMsg = 4;//送表单讯息
        public const byte C_Type_HangingNet_Status = 5;//送掛机状态与时间
        public const byte C_Type_HangingNet_ErrorMsg = 6;//送错误讯息
        public const byte C_Type_HangingNet_AddExpMsg = 7;//送获得经验值讯息
        public const byte C_Type_HangingNet_Debug_FastHangNet = 8;
        public const byte C_Type_HangingNet_UseTransfer = 9;	    //使用传送卷
        public const byte C_Type_HangingNet_UseWoodManItem = 10;  //使用木头人药水

        //广告看板的线上购买自动掛机功能需求(504版)
        public const byte C_Type_Advertisement_BuyNangingNet = 1;	//送角色线上购买自动掛机卷资料

        //表情的人物发言
        public const byte C_Type_032_Emotion = 1;
        public const byte C_Type_032_Pose = 2;

        //线上彩票
        public const byte C_Type_OnlineLottery_Remain = 1;  // 送剩余领取次数
        public const byte C_Type_OnlineLottery_Use = 2;     // 请求领取
        public const byte C_Type_OnlineLottery_AllItemInfo = 3;// 送全部物品资料

        //潜化系统
        public const byte C_Type_Players_PotentialResult = 1;
        // PktComPotentialOperate -- 潜化核心, 变更潜化模式
        // 传送资讯给服务器, 切换潜化开/关闭 与 Hit Si Ok
        public const byte C_Type_Players_Potential = 126;
        //迷魂石系统
        public const byte C_Type_Players_ConfuseStone_Result = 1;  //迷魂核心，變更迷魂模式
        public const byte C_Type_ConfuseStoneOnEquipedEquipment_Result = 5;//收到服務器傳來的根據玩家對迷魂石位子的决定是否开启使用迷魂石的状态
        //傳送資訊給 Server, 切換 迷魂石 開/关 与 Hit Si Ok
        public const byte C_Type_Players_ConfuseStone_Use = 127;
        public const byte C_Type_Players_ForgetItem = 83;
        public const byte C_Type_Players_RepairItem = 84;  // CltS 请求清除耐久度日期

        public const byte C_Type_FNpc_ForgetItem = 85;	    // CltS 解除物品绑定

        public const byte C_Type_Players_DismantleItem = 86; // CltS 分解物品

        // CltS 请求修理交通工具
        public const byte C_Type_Players_FixTraffic = 95;


        //GPSMove
        public const byte C_Type_GPS_SendLocate = 1;
        public const byte C_Type_GPS_SendTransmit = 2;
        public const byte C_Type_GPS_Upgrade = 4;

        //开放世界竞技场PK
        #region c183
        public const byte C_Type_PK_JoinPk = 1;         //请求加入或退出开放世界竞技场PK战
        public const byte C_Type_PK_QuitPk = 2;         //退出开放世界竞技场PK战
        public const byte C_Type_PK_RequireQueueInfo = 3;   //请求开放世界竞技场PK战排队队伍数据
        public const byte C_Type_PK_ChangePKStatus = 4; //请求更改开放世界竞技场PK战的状态
        public const byte C_Type_PK_MyVictoryCount = 5; //请求更新个人开放世界竞技场PK战的连胜次数
        public const byte C_Type_PK_InPkFightingQueueInfo = 6;//请求进入战斗状态开放世竞技场PK战排队队伍数据
        public const byte C_Type_PK_PkFightRankTop100Info = 7;//请求开放世界竞技场PK战排行榜前100名的信息
        public const byte C_Type_PK_PkFightRankNearByMe = 8;//请求开放世界竞技场PK战地图上最近排行榜玩家信息
        public const byte C_Type_PK_FirstTimeRequireWinNum = 9;//告诉开放世界竞技场PK战客户端首次进入开放世界竞技场PK场景请求连胜次数及是否领过对战奖励
        public const byte C_Type_PK_NotInRank = 10; //没有进入排行榜
        public const byte C_Type_PK_DaliyReward = 11; //領取獎勵回傳
        /// <summary> 解除PK對戰體力限制</summary>
        public const byte C_Type_PK_Energy = 12;
        public const byte C_Type_PK_Today_10Rank = 13;
        /// <summary> 更改[离线战斗模式]开关状态 </summary>
        public const byte C_Type_PK_OffLineFightFlag = 17;
        public const byte C_Type_PK_TotalWinNum = 18; // 本赛季总胜利场数更新送达角色
        /// <summary> 战绩回顾-查看开放世界PK战个人排名</summary>
        public const byte C_Type_PK_ReviewPersonal = 26;
        /// <summary> 战绩回顾-查看开放世界PK战部族排名</summary>
        public const byte C_Type_PK_ReviewGuild = 27;

        #region 开放世界pk活动相关功能
        //活动第12组Kind
        //Kind 12 活动与Player相关的功能ex: checkPlayerStatus
        public const byte C_T183_K12_Energy = 0x01;	    //传送挑战次数资讯到C
        public const byte C_T183_K12_UseItemAddEnergyQuant = 0x02;//使用道具后送挑战次数资讯到C
        public const byte C_T183_K12_RevRegainEnergyTime = 0x03;//接收回復能量时间 
        public const byte C_T183_K12_SendUseGreenDimondRegainEnergy = 0x04;
        //活动第11组Kind
        //Kind 11 开放世界pk活动宝箱相关功能
        public const byte C_T183_K11_AllRewardsGetProcess = 0x01;	    //所有宝箱的状态
        public const byte C_T183_K11_OneRewardGetProcess = 0x02;   //單個宝箱的状态
        public const byte C_T183_K11_ResetGetRewardOrResetTreasureFlag = 0x03;//重置能否领取宝箱状态标志
        public const byte C_T183_K11_RevNewTreasure = 0x04;//收到一个新的宝箱时间
        public const byte C_T183_K11_RevTreasuresInfo = 0x05;//接收场景中宝箱的相关资料
        public const byte C_T183_K11_GetRewardsPlayAni = 0x06;//传送获得宝箱的奖品请求到S
        public const byte C_T183_K11_ResetTreasureFail = 0x07;
        public const byte C_T183_K11_SendShowNoTreasureSpaceUI = 0x08;//送Client显示宝箱已满的UI
        public const byte C_T183_K11_TreasureResetTime = 0x09;//下次宝箱重置时间

        //活动第13组Kind
        //Kind 13 开放世界pk活动领取每日奖励功能
        public const byte C_T183_K13_PlayersInfo = 0x01;//取得角色活动状态信息
        public const byte C_T183_K13_SetPlayersWinnumToday = 0x02;//设定玩家所有胜利场数 For Test
        public const byte C_T183_K13_RequireOneDayPkReward = 0x03;//请求领取每日对战次数奖励
        public const byte C_T183_K13_GetOneDayPkReward_Answer = 0x04;//取得每日对战次数奖励請求
        public const byte C_T183_K13_ResetGroupInfo = 0x05;//活动后重置段位目标集合信息
        #endregion
        #endregion

        /// <summary>
        /// These subtype values, such as 3 and 6, have meaning only together with main type 0x1B.
        /// </summary>
        public const byte C_Type_027_003 = 0x03;
        public const byte C_Type_027_006 = 6;
        public const byte C_Type_184_UseUpdateItem = 1;  // Request Server to Use Update Item
        public const byte C_Type_184_AbilityValue = 2;   // Request Server Send Current.. Ability Value
        public const byte C_Type_184_Msg = 3;

        public const byte C_Type_185_StartAutoGather = 1; // Request Server to Start Auto Gather.
        public const byte C_Type_185_CloseAutoGather = 2; // Request Server to Close Auto Gather.
        public const byte C_Type_185_Debug_FastGather = 3; // 迅速大量开出能量种子
        public const byte C_Type_185_ErrorMsg = 4;

        //銀行功能相關
        public const byte C_Type_030_ReleaseLockBankGrid = 11;
        //烏龜出的道具要回收
        public const byte C_Type_RecycleItem = 5;


        // 遊戲圖層完全顯示化完成事件
        public const byte C_Type_062_21 = 21;
        // 顯示完了開始執行那時的劇本事件
        public const byte C_Type_062_22 = 22;
        public const byte C_Type_062_23 = 23;

        public const byte C_Type_062_52 = 52;							//玩家PK功能
        /// <summary>
        /// These are sub-subtypes under C_Type_062_52.
        /// </summary>
        public const byte C_Type_062_52_7 = 7;							//妳傑客PK抽獎game 7
        public const byte C_Type_062_52_8 = 8;							//妳傑客PK轉轆mini game 8

        //玩家對話
        public const byte C_Type_062_62 = 62;
        public const byte C_Type_062_63 = 63;

        public const byte C_Type_062_67 = 67;							//請求刷新現場Npc的坐標

        /// <summary>
        /// 器械开通副本，退出副本的请求
        /// </summary>
        public const byte C_Type_85_1 = 0x01;
        public const byte C_Type_85_2 = 0x02;
        /// <summary>
        /// 当玩家离开敏捷test field器械开通副本，都要发回的Client;
        /// </summary>
        public const byte C_Type_85_3 = 0x03;
        public const byte C_Type_85_4 = 0x04;
        public const byte C_Type_85_5 = 0x05;
        public const byte C_Type_85_6 = 0x06;
        public const byte C_Type_85_7 = 0x07;
        public const byte C_Type_85_8 = 0x08;
        public const byte C_Type_85_9 = 0x09;
        public const byte C_Type_85_10 = 0x0A;
        public const byte C_Type_85_11 = 0x0B;
        public const byte C_Type_85_12 = 0x0C;
        public const byte C_Type_85_13 = 0x0D;
        public const byte C_Type_85_14 = 0x0E;

        /// <summary>
        /// 查詢使用标签(不计任务)的玩家的资料：
        /// </summary>
        public const byte C_Type_015_12 = 12;

        //組織戰相關
        /// <summary>
        /// 假设為團隊隊長，可以進行團隊創立
        /// </summary>
        public const byte C_Type_186_Create = 0x01;
        /// <summary>
        /// 團隊訊息
        /// </summary>
        public const byte C_Type_186_Msg = 0x02;
        /// <summary>
        /// 要求團隊成員資料（for左邊的成員資料）
        /// </summary>
        public const byte C_Type_186_MemberInfo = 0x03;
        /// <summary>
       /// 結果：A角色加入了一個部隊，才編到那個部隊
        /// </summary>
        public const byte C_Type_186_JoinOne = 0x04;
        /// <summary>
        /// 玩家A離開了一個部落
        /// </summary>
        public const byte C_Type_186_LeaveOne = 0x05;
        /// <summary>
        /// 掀開菜單
        /// </summary>
        public const byte C_Type_186_AskFreshMemberInfo = 0x06;
        /// <summary>
        /// 要求改狀況(ok?cancel)
        /// </summary>
        public const byte C_Type_186_SetStatus = 0x07;
        /// <summary>
        /// 要求得到你的隊員的詳細的資訊
        /// </summary>
        public const byte C_Type_186_GetMemberInfo = 0x08;
        /// <summary>
        /// 要求打開menu
        /// </summary>
        public const byte C_Type_186_GetList = 0x09;
        /// <summary>
        /// 要求要求得到獎品
        /// </summary>
        public const byte C_Type_186_GetReward = 0x0A;
        /// <summary>
        /// 結果：他要求得到的獎品
        /// </summary>
        public const byte C_Type_186_RewardStatus = 0x0B;
        /// <summary>
        /// （已經不在使用）
        /// </summary>
        public const byte C_Type_186_AskFreshListInfo = 0x0C;
        /// <summary>
        /// 要求，以便留下它
        /// </summary>
        public const byte C_Type_186_LeaveTeam = 0x0D;
        /// <summary>
        /// 结果送out活動的team data到Client
        /// </summary>
        public const byte C_Type_186_CooperateEventFightData = 0x0E;
        public const byte C_Type_186_FightCountInfo = 0x0F;
        /// <summary>
        /// 无法切换出战宠物
        /// </summary>
        public const byte C_Type_186_CantChangePet = 0x10;

        /// <summary>
        /// 战国相关
        /// </summary>
        public const byte C_Type_187_StateInfo = 0x01;
        public const byte C_Type_187_StateAllOrgScoreInfo = 0x2;
        /// <summary>
        /// 制作部份
        /// </summary>
        public const byte C_Type_187_MakingItem = 0x03;
        public const byte C_Type_187_JoinFight = 0x04;
        public const byte C_Type_187_LeaveTeam = 0x05;
        public const byte C_Type_187_ActivityStatus = 0x06;
        /// <summary>
        /// 要求要求得到獎品
        /// </summary>
        public const byte C_Type_187_GetReward = 0x07;
        /// <summary>
        /// 结果：give me the details (win/lose)
        /// </summary>
        public const byte C_Type_187_FightResult = 0x08;
        /// <summary>
        /// 我的队伍战斗中
        /// </summary>
        public const byte C_Type_187_InFight = 0x09;
        /// <summary>
        /// 要求显示活动排名奖励窗口信息
        /// </summary>
        public const byte C_Type_187_ShowMsg = 0x0A;
        /// <summary>
        /// 战国活动结束的结果
        /// </summary>
        public const byte C_Type_187_ActivityResult = 0x0B;
        /// <summary>
        /// 开服活动状态
        /// </summary>
        public const byte C_Type_187_ActivityOpenStatue = 0x0C;
        /// <summary>
        /// 嵌套会卡戰國
        /// </summary>
        public const byte C_Type_187_SendMd5Check = 0x0D;
        /// <summary>
        /// 服务器传送角色模型
        /// </summary>
        public const byte C_Type_188_ChangeModeling = 0x01;


    }
}
