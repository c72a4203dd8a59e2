/*
 * Holds fixed item IDs as int constants, with no state or methods; each name is only an alias for
 * a number, and more than one name can hold the same number. Because they are const, each value is
 * copied at compile time into every assembly that reads it, so a changed value needs those
 * assemblies rebuilt. Most IDs are in the 34xxx range, with others in the 30xxx, 32xxx, 33xxx,
 * 37xxx, 38xxx and 39xxx ranges and one at 55007. Constants are grouped by topic, not sorted by
 * value.
 */
namespace Game.Const
{
    /// <summary>
    /// 物品的某些特殊的ID,
    /// 例如玩家点击这个物品，会执行某些特殊逻辑
    /// </summary>
    public static class gSpecialIDConst
    {
        public const int HappinessPackageId = 34078;      //福袋
        public const int WizardlyPeachId = 34080;			//奇幻桃汁
        /// <summary>
        /// Has the same value, 34082, as RedPouchId below, so a switch cannot list both as case
        /// labels, and a check against either name matches the same items.
        /// </summary>
        public const int BeatificPouchId = 34082;			//宝光囊
        public const int BigSecretEggId = 34141;			//大神蛋
        public const int SmallSecretEggId = 34142;			//小神蛋
        /// <summary>
        /// Resolves to 34082 like BeatificPouchId, while LightGuessId on the next line is 34083.
        /// </summary>
        public const int RedPouchId = 34082;			//红包
        public const int LightGuessId = 34083;		    //灯谜包

        /// <summary>
        /// Both TV IDs are in the 39xxx range with MaidID, IceBoxID and similar constants, and they
        /// are not consecutive (39051 and 39113).
        /// </summary>
        public const int TVId = 39051;			            //电视
        public const int LCDTVId = 39113;			            //液晶电视

        public const int FullZongZiId = 34118;               //上等粽子
        public const int NormalZongZiId = 34127;             //普通粽子

        /// <summary>
        /// The leading underscore is needed because a C# identifier cannot start with a digit; the
        /// other _2009 and _2010 names follow the same rule.
        /// </summary>
        public const int _2010ZongZiID = 34355;              //2010粽子

        public const int RedMoonCakeId = 34149;              //红豆
        public const int FruitMoonCakeId = 34150;            //果仁
        public const int IceMoonCakeId = 34151;              //冰皮

        public const int GiftItemID = 34159;                 //情人节礼包

        public const int MagicalZongZiId = 34162;            //魔力粽子

        public const int xiangBag = 34257;                   //香脂

        /// <summary>
        /// At 30265 this sits among 34xxx neighbours, so its position in the file says nothing
        /// about its range.
        /// </summary>
        public const int XMasStockingId = 30265;             //圣诞袜

        //辞典
        public const int CompoundBookId = 34016;             //合成辞典
        /// <summary>
        /// The dictionary-group IDs are close but not contiguous (34015, 34016, 34020, 34030); a
        /// range test from 34015 to 34030 would also catch MagnetID, GiftBoxID, PetEggID and
        /// TransmitTicket.
        /// </summary>
        public const int LazuriteBagId = 34015;              //宝石辞典
        public const int RockBagId = 34030;                  //岩石辞典
        public const int MysteryBoxId = 34020;               //奥秘箱子


        public const int StoolId = 37247;                    //小板凳

        public const int HeartCandy = 30179;               //心形糖果
        public const int cocoa_bean = 30178;               //可可豆

        /// <summary>
        /// GiftBag, PetBag and ExpBag are 34171, 34172 and 34174; 34173 is not named in this class.
        /// </summary>
        public const int GiftBag = 34171;                   //获得心形糖果随机礼包
        public const int PetBag = 34172;                    //获得宠物随机礼包
        public const int ExpBag = 34174;                    //获得Exp增加小包（99级以下使用为100Exp降正式服后删除，降服后测试专用）
        public const int FightBag = 34192;                  //1v1PK积分礼包
        public const int ExpBag2 = 34193;                   //获得经验增加小包（50级以下使用）加过经验条后出现
        public const int MoonCake = 34197;                  //月饼礼包
        public const int UpStatsBag = 34199;                //开能力卷

        /// <summary>
        /// The two cans are consecutive at 39122 and 39123, while StoreTankID is 34399, so one
        /// range check cannot cover all three.
        /// </summary>
        public const int GasCan = 39122;                    //油桶
        public const int SmallGasCan = 39123;               //小油桶
        public const int StoreTankID = 34399;               //储油桶

        public const int ChangeBodyBag = 34201;             //改体型卷

        public const int EquipBag = 34229;                  //装备蛋

        public const int ScrollBag = 34248;                 //万能碎片

        public const int DollarBag = 34296;                 //水晶 

        public const int InitEquipBag = 34260;              //幸运初始装备宝箱

        public const int SummerWaterBag = 34261;            //时空泡泡瓶（夏季）

        public const int SummerGift = 34262;            //夏日礼包

        public const int MoonGift = 34266;                  //圆梦中秋礼盒
        public const int GoldenChest = 34268;               //黄金宝箱

        public const int NewYearBag = 34288;                //新春礼盒
        public const int NewYear2010Bag = 34333;            // 马上有钱礼包
        public const int Love2010Bag = 34341;               // 玫瑰花束
        public const int SweetBag = 34293;                  //甜蜜相伴
        public const int WhiteLove2010Bag = 34343;          //情迷冰恋
        public const int HorseBag = 34297;                  //新马背上的宝箱

        public const int _2009MoonMeat = 30354;             //中秋月饼肉
        public const int _2009MoonJuice = 30355;            //中秋月饼汁
        public const int _2009MoonGift = 34308;             //中秋礼包
        public const int _2009PumpkinGift = 34310;          // 南瓜礼盒

        public const int DolphinBag = 34346;                // 海豚宝箱
        public const int GoodThingBag1 = 34349;         //好东西礼包

        public const int _2010SummerGift = 34357;           //2010夏日礼包
        public const int FestivalMoon2010Box = 34363;       // 2010中秋礼盒
        public const int PotentialGift = 34365;             // 大力果
        public const int ConfuseStoneGift = 34366;          // 迷魂石
        public const int CuteMonkeyGift = 34367;            // 2010玩物小精灵宇宙漫游礼盒
        public const int _2010PumpkinGift = 34369;          // 2010南瓜礼盒

        public const int Item_5thAnniversary = 34379;       // 五周年庆典礼包
        public const int Item_2010Xmas = 34380;             //2010圣诞礼包
        public const int Item_XmasModeling1 = 34381;        //圣诞新装备测试珍藏礼包 
        public const int Item_XmasModeling2 = 34382;        //风雪装甲
        public const int Item_XmasModeling3 = 34383;        //纯洁飘垂
        public const int Item_XmasModeling4 = 34384;        //风雪披风  
        public const int Item_MemoryLover = 34385;        //玩物小精灵新装备测试珍藏礼包
        public const int Item_MemoryCarapace = 34386;       // 闪光外壳
        public const int Item_MemoryCatEar = 34387;         // 闪光小猫耳
        public const int Item_MemoryRabbitEar = 34388;      // 闪光跳跳耳
        public const int Item_2011NewYearBag = 34400;       // 2011新年礼包
        public const int Item_2011LanternGift = 34401;      // 2011新春灯笼
        public const int Item_2011WhiteLoveBag = 34406;     // 2011情迷冰恋
        /// <summary>
        /// 55007 is the only 55xxx value; the Item_ IDs around it run from 34379 to 34456, so a
        /// check on the 34xxx range misses this one.
        /// </summary>
        public const int Item_FestivalMoon2011Box = 55007;  // 2011中秋礼盒
        public const int Item_EnergyDrinks = 34456;        // 能量饮料
        //宝物道具
        public const int GiftBoxID = 34023;                 //宝物盒
        public const int PetEggID = 34025;                     //宠物蛋
        public const int TransmitTicket = 34028;             //大陆传送券

        //樱花大陆/地球同步相关道具
        public const int ItemIDInSakura     = 32295;
        public const int ItemIDInBeach      = 32296;

        //紧急呼唤器
        public const int EmergencyID = 34164;
        //音响
        public const int MusicCenterID = 39115;
        /// <summary>
        /// Listed with the audio group, but its value, 34058, is in the 34xxx range, unlike
        /// MusicCenterID at 39115.
        /// </summary>
        public const int AutoPlayComId = 34058;
        //女仆装模型ID
        public const int MaidID = 39066;
        //女仆plus性感版
        public const int MaidPlusID = 39096;
        //女仆夏日款
        public const int MaidSummerID = 39117;

        //兔女郎和小惡魔模型ID
        public const int MaidRabbitID = 39118;
        public const int MaidCatID = 39119;

        //特殊1
        public const int MaidSpec1ID = 39223;
        //特殊2
        public const int MaidSpec2ID = 39224;
        //特殊3
        public const int MaidSpec3ID = 39243;
        /// <summary>
        /// MaidSpecR1ID and MaidSpecR2ID are consecutive, 20 and 21 above MaidSpec3ID (39243).
        /// </summary>
        public const int MaidSpecR1ID = 39263;
        public const int MaidSpecR2ID = 39264;
        //照片
        public const int PortraitID = 39153;
        public const int Portrait2ID = 39154;
        //圣诞装饰品
        public const int XMasTree = 39134;
        //磨刀DIY家具
        public const int MillID = 38052;
        //垃圾桶
        public const int TrashCan = 38055;
        /// <summary>
        /// The trash-can variants are 38059 and 38060, four and five above TrashCan (38055).
        /// </summary>
        public const int TrashCanCat = 38059;
        public const int TrashCanRabbit = 38060;
        //磁铁性格果
        public const int MagnetID = 34021;
        //冰柜
        public const int IceBoxID = 39023;
        //储物柜
        public const int StoreBoxID = 39132;
        //药剂柜
        public const int PotionBoxID = 39157;
        //宝物柜
        public const int PledgeBoxID = 39015;
        //新家具药柜
        public const int MedicalBoxID = 39188;

        //书桌
        public const int BookDeskID = 39020;
        //书柜
        public const int BookCaseID = 39054;
        //魔术箱
        public const int MagicBoxID = 34198;
        //烹饪小皿
        public const int HussifID = 34167;
        //升级材料道具
        public const int GrenadeID = 33052;
        /// <summary>
        /// GrenadeID, NiangaoID and LollyID run 33052 to 33054 and, with PBowlingID at 33055, make
        /// up the only 33xxx values in the class.
        /// </summary>
        public const int NiangaoID = 33053;
        public const int LollyID = 33054;
        /// <summary>
        /// Grouped with the upgrade materials, but at 34170 it falls outside their 33xxx run.
        /// </summary>
        public const int WeaponMoldID = 34170;
        //包裹扩展道具
        public const int PackingBoxID = 34194;
        //包裹扩展卷轴
        public const int PackingBox2ID = 34200;
        //保龄球
        public const int PBowlingID = 33055;
        //强化石头
        public const int ReinforceID = 34238;
        public const int ReinforceID2 = 34239;
        //潜力药水
        public const int PotentialItemID = 34269;
        /// <summary>
        /// The potential-item IDs are not sequential: 34269, 34289, 34350 and 34476.
        /// </summary>
        public const int PotentialItem2ID = 34289;
        public const int PotentialItem3ID = 34350;
        public const int PotentialItem4ID = 34476;
        /// <summary>
        /// The return item, 34351, is one above PotentialItem3ID (34350).
        /// </summary>
        public const int PotentialReturnItemID = 34351;
        //女仆装
        public const int Clothe_Maid = 34175;
        /// <summary>
        /// The Clothe_ IDs are 34xxx values and differ from the 39xxx Maid*ID values; this class
        /// defines no link between a Clothe_ constant and a Maid*ID constant.
        /// </summary>
        public const int Clothe_Rabbit = 34176;
        public const int Clothe_Cat = 34177;
        //2009圣诞节雪人装和母熊装
        public const int Clothe_Spec1 = 34411;
        public const int Clothe_Spec2 = 34412;
        //2010新年 驯鹿装
        public const int Clothe_Spec3 = 34417;
        /// <summary>
        /// Clothe_R1 and Clothe_R2 (34478 and 34479) have no remark; their names match MaidSpecR1ID
        /// and MaidSpecR2ID, but no mapping is defined here.
        /// </summary>
        public const int Clothe_R1 = 34478;
        public const int Clothe_R2 = 34479;
        //开放世界PK记忆卡
        public const int MemCardID = 34232;


        public const int vellumID = 34179;                      //塔罗牌卷轴
        /// <summary>
        /// The two keys are 30334 and 30371; only the trailing 2 in the names and the remarks in
        /// parentheses tell them apart.
        /// </summary>
        public const int GoldenKey = 30334;                     //金钥匙(渣注：紫叶国钥匙)
        public const int GoldenKey2 = 30371;                    //金钥匙 (渣注：魔法国钥匙)
        public const int PicnicBoxID = 34376;                //野炊箱子
        public const int ExpBoxID = 34377;                  //经验箱子

        /// <summary>
        /// FillBottleHp and FillBottleSp are consecutive at 34298 and 34299.
        /// </summary>
        public const int FillBottleHp = 34298;                //装满药水
        public const int FillBottleSp = 34299;                //装满魔法水
        /// <summary>
        /// At 30101 this is a different ID from ReinforceID and ReinforceID2 (34238 and 34239),
        /// although the remarks are similar.
        /// </summary>
        public const int EnhanceWeaponItem = 30101;            //武器强化石头

        /// <summary>
        /// This constant and EquipStrongShoe carry the same remark, so only their names and values
        /// (34481 and 34485) tell them apart.
        /// </summary>
        public const int EquipStrongHand = 34481;             //增加装备强度
        public const int EquipStrongShoe = 34485;             //增加装备强度
    }
}
