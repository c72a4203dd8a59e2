/*
 * Converts text between .NET strings and a two-byte Big5-style byte form, and swaps characters
 * between two parallel character tables to turn simplified text into traditional and back. One
 * ScriptableObject instance, published in Instance when it is enabled, holds the decode table n2u
 * and the encode table u2n, both parsed from a resource in OnEnable. It also holds fixed 3060-slot
 * scratch buffers that GetBytes, GetLength, GetString, Substring and Remove reuse, so each call
 * overwrites what the previous one left there. Encoding runs GetBytes → GetBytesLen through u2n,
 * and decoding runs GetString or GetChars → GetCharsLen through n2u. Most methods record the
 * largest growth of GC.GetTotalMemory they cause into a static counter through hndGetMem.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Collections;

namespace Game.Utility
{
    public class GBig5Fun : Game.Type.CBaseClientObj
    {
        /// <summary>
        /// CutSysWord drops every char whose code is from 0 up to and including this value, so tab,
        /// newline and carriage return are removed while space (32) is kept.
        /// </summary>
        const int Max_KeyWord = 31;
        /// <summary>
        /// Size of every scratch buffer. An encoded string longer than this makes GetBytesLen throw
        /// inside its try, and the catch returns 0, so GetBytes returns an empty array. A decode
        /// that yields more chars than this makes GetCharsLen return 0, so GetString returns an
        /// empty string.
        /// </summary>
        const int C_MaxTempLen = 3060;

        /// <summary>
        /// Relative path that LoadExtraTWword appends either to the download base URL or, in editor
        /// mode, to the local forDownloads folder.
        /// </summary>
        private const string TWFileName = "Data/TWword.txt";
        private const string CNFileName = "Data/CNword.txt";

        #region 測試記憶體使用量
        /// <summary>
        /// Each counter keeps the largest memory growth hndGetMem has seen for one method. Nothing
        /// in this class resets them.
        /// </summary>
        public static Int64 lToBig5MemDiff = 0;
        public static Int64 lToStringMemDiff = 0;
        public static Int64 lCalcWarpPosMemDiff = 0;
        public static Int64 lGetBytesMemDiff = 0;
        public static Int64 lGetLenMemDiff = 0;
        public static Int64 lGetCharsMemDiff = 0;
        public static Int64 lGetStringMemDiff = 0;
        public static Int64 lSubStringMemDiff = 0;
        public static Int64 lRemoveMemDiff = 0;
        public static Int64 lCutSyswordMemDiff = 0;
        //舊函數
        public static Int64 lGetbyteslenMemDiff = 0;
        public static Int64 lGetcharslenMemDiff = 0;
        public static Int64 lGetsectionMemDiff = 0;
        public static Int64 lReadbytesMemDiff = 0;
        #endregion

        #region Class FIELDS

        /// <summary>
        /// Raw resource bytes. They are held only while OnEnable runs GetSection, then set to null.
        /// </summary>
        private Byte[] tempA = null;
        /// <summary>
        /// n2u maps a Big5 table position to a UTF-16 code stored as two little-endian bytes. u2n
        /// is indexed by char code times two, with the low byte at c*2 and the high byte at c*2+1.
        /// </summary>
        private Byte[] n2u = null;
        private Byte[] u2n = null;
        /// <summary>
        /// This field is only ever assigned 0, so every GetCharsLen call starts with no pending
        /// lead byte.
        /// </summary>
        int last_byte_conv = 0;

        /// <summary>
        /// Offset of the section header that GetSection is currently reading.
        /// </summary>
        Int64 Index; //For Section用.
        /// <summary>
        /// Decode output buffer that GetCharsLen fills for GetChars and GetString, which then copy
        /// out the first count chars.
        /// </summary>
        char[] tempChr;
        byte[] tempbyte1; //這個只給getstr用.
        byte[] tempbyte2; //這個只給substr用.
        byte[] tempbyte3; //substr和remove用.

        /// <summary>
        /// 簡體字表
        /// </summary>
        private string StringSimplified = "万与丑专业丛东丝丢两严丧个丬丰临为丽举么义乌乐乔习乡书买乱争于亏云亘亚产亩亲亵亸亿仅从仑仓仪们价众优伙会伛伞伟传伤伥伦伧伪伫体余佣佥侠侣侥侦侧侨侩侪侬俣俦俨俩俪俭债倾偬偻偾偿傥傧储傩儿兑兖党兰关兴兹养兽冁内冈册写军农冢冯冲决况冻净凄凉凌减凑凛几凤凫凭凯击凼凿刍划刘则刚创删别刬刭刽刿剀剂剐剑剥剧劝办务劢动励劲劳势勋勚匀匦匮区医华协单卖卢卤卧卫却卺厂厅历厉压厌厍厕厢厣厦厨厩厮县参叆叇双发变叙叠叶号叹叽吁后吓吕吗吣吨听启吴呒呓呕呖呗员呙呛呜咏咔咙咛咝咤咴咸哌响哑哒哓哔哕哗哙哜哝哟唛唝唠唡唢唣唤唿啧啬啭啮啰啴啸喷喽喾嗫呵嗳嘘嘤嘱噜噼嚣嚯团园囱围囵国图圆圣圹场坂坏块坚坛坜坝坞坟坠垄垅垆垒垦垧垩垫垭垯垱垲垴埘埙埚埝埯堑堕塆墙壮声壳壶壸处备复够头夸夹夺奁奂奋奖奥妆妇妈妩妪妫姗姜娄娅娆娇娈娱娲娴婳婴婵婶媪嫒嫔嫱嬷孙学孪宁宝实宠审宪宫宽宾寝对寻导寿将尔尘尧尴尸尽层屃屉届属屡屦屿岁岂岖岗岘岙岚岛岭岳岽岿峃峄峡峣峤峥峦崂崃崄崭嵘嵚嵛嵝嵴巅巩巯币帅师帏帐帘帜带帧帮帱帻帼幂幞干并广庄庆庐庑库应庙庞废庼廪开异弃张弥弪弯弹强归当录彟彦彻径徕御忆忏忧忾怀态怂怃怄怅怆怜总怼怿恋恳恶恸恹恺恻恼恽悦悫悬悭悯惊惧惨惩惫惬惭惮惯愍愠愤愦愿慑慭憷懑懒懔戆戋戏戗战戬户扎扑扦执扩扪扫扬扰抚抛抟抠抡抢护报担拟拢拣拥拦拧拨择挂挚挛挜挝挞挟挠挡挢挣挤挥挦捞损捡换捣据捻掳掴掷掸掺掼揸揽揿搀搁搂搅携摄摅摆摇摈摊撄撑撵撷撸撺擞攒敌敛数斋斓斗斩断无旧时旷旸昙昼昽显晋晒晓晔晕晖暂暧札术朴机杀杂权条来杨杩杰极构枞枢枣枥枧枨枪枫枭柜柠柽栀栅标栈栉栊栋栌栎栏树栖样栾桊桠桡桢档桤桥桦桧桨桩梦梼梾检棂椁椟椠椤椭楼榄榇榈榉槚槛槟槠横樯樱橥橱橹橼檐檩欢欤欧歼殁殇残殒殓殚殡殴毁毂毕毙毡毵氇气氢氩氲汇汉污汤汹沓沟没沣沤沥沦沧沨沩沪沵泞泪泶泷泸泺泻泼泽泾洁洒洼浃浅浆浇浈浉浊测浍济浏浐浑浒浓浔浕涂涌涛涝涞涟涠涡涢涣涤润涧涨涩淀渊渌渍渎渐渑渔渖渗温游湾湿溃溅溆溇滗滚滞滟滠满滢滤滥滦滨滩滪漤潆潇潋潍潜潴澜濑濒灏灭灯灵灾灿炀炉炖炜炝点炼炽烁烂烃烛烟烦烧烨烩烫烬热焕焖焘煅煳熘爱爷牍牦牵牺犊犟状犷犸犹狈狍狝狞独狭狮狯狰狱狲猃猎猕猡猪猫猬献獭玑玙玚玛玮环现玱玺珉珏珐珑珰珲琎琏琐琼瑶瑷璇璎瓒瓮瓯电画畅畲畴疖疗疟疠疡疬疮疯疱疴痈痉痒痖痨痪痫痴瘅瘆瘗瘘瘪瘫瘾瘿癞癣癫癯皑皱皲盏盐监盖盗盘眍眦眬着睁睐睑瞒瞩矫矶矾矿砀码砖砗砚砜砺砻砾础硁硅硕硖硗硙硚确硷碍碛碜碱碹磙礼祎祢祯祷祸禀禄禅离秃秆种积称秽秾稆税稣稳穑穷窃窍窑窜窝窥窦窭竖竞笃笋笔笕笺笼笾筑筚筛筜筝筹签简箓箦箧箨箩箪箫篑篓篮篱簖籁籴类籼粜粝粤粪粮糁糇紧絷纟纠纡红纣纤纥约级纨纩纪纫纬纭纮纯纰纱纲纳纴纵纶纷纸纹纺纻纼纽纾线绀绁绂练组绅细织终绉绊绋绌绍绎经绐绑绒结绔绕绖绗绘给绚绛络绝绞统绠绡绢绣绤绥绦继绨绩绪绫绬续绮绯绰绱绲绳维绵绶绷绸绹绺绻综绽绾绿缀缁缂缃缄缅缆缇缈缉缊缋缌缍缎缏缐缑缒缓缔缕编缗缘缙缚缛缜缝缞缟缠缡缢缣缤缥缦缧缨缩缪缫缬缭缮缯缰缱缲缳缴缵罂网罗罚罢罴羁羟羡翘翙翚耢耧耸耻聂聋职聍联聩聪肃肠肤肷肾肿胀胁胆胜胧胨胪胫胶脉脍脏脐脑脓脔脚脱脶脸腊腌腘腭腻腼腽腾膑臜舆舣舰舱舻艰艳艹艺节芈芗芜芦苁苇苈苋苌苍苎苏苘苹茎茏茑茔茕茧荆荐荙荚荛荜荞荟荠荡荣荤荥荦荧荨荩荪荫荬荭荮药莅莜莱莲莳莴莶获莸莹莺莼萚萝萤营萦萧萨葱蒇蒉蒋蒌蓝蓟蓠蓣蓥蓦蔷蔹蔺蔼蕲蕴薮藁藓虏虑虚虫虬虮虽虾虿蚀蚁蚂蚕蚝蚬蛊蛎蛏蛮蛰蛱蛲蛳蛴蜕蜗蜡蝇蝈蝉蝎蝼蝾螀螨蟏衅衔补衬衮袄袅袆袜袭袯装裆裈裢裣裤裥褛褴襁襕见观觃规觅视觇览觉觊觋觌觍觎觏觐觑觞触觯詟誉誊讠计订讣认讥讦讧讨让讪讫训议讯记讱讲讳讴讵讶讷许讹论讻讼讽设访诀证诂诃评诅识诇诈诉诊诋诌词诎诏诐译诒诓诔试诖诗诘诙诚诛诜话诞诟诠诡询诣诤该详诧诨诩诪诫诬语诮误诰诱诲诳说诵诶请诸诹诺读诼诽课诿谀谁谂调谄谅谆谇谈谊谋谌谍谎谏谐谑谒谓谔谕谖谗谘谙谚谛谜谝谞谟谠谡谢谣谤谥谦谧谨谩谪谫谬谭谮谯谰谱谲谳谴谵谶谷豮贝贞负贠贡财责贤败账货质贩贪贫贬购贮贯贰贱贲贳贴贵贶贷贸费贺贻贼贽贾贿赀赁赂赃资赅赆赇赈赉赊赋赌赍赎赏赐赑赒赓赔赕赖赗赘赙赚赛赜赝赞赟赠赡赢赣赪赵赶趋趱趸跃跄跖跞践跶跷跸跹跻踊踌踪踬踯蹑蹒蹰蹿躏躜躯车轧轨轩轪轫转轭轮软轰轱轲轳轴轵轶轷轸轹轺轻轼载轾轿辀辁辂较辄辅辆辇辈辉辊辋辌辍辎辏辐辑辒输辔辕辖辗辘辙辚辞辩辫边辽达迁过迈运还这进远违连迟迩迳迹适选逊递逦逻遗遥邓邝邬邮邹邺邻郁郄郏郐郑郓郦郧郸酝酦酱酽酾酿释里鉅鉴銮錾钆钇针钉钊钋钌钍钎钏钐钑钒钓钔钕钖钗钘钙钚钛钝钞钟钠钡钢钣钤钥钦钧钨钩钪钫钬钭钮钯钰钱钲钳钴钵钶钷钸钹钺钻钼钽钾钿铀铁铂铃铄铅铆铈铉铊铋铍铎铏铐铑铒铕铗铘铙铚铛铜铝铞铟铠铡铢铣铤铥铦铧铨铪铫铬铭铮铯铰铱铲铳铴铵银铷铸铹铺铻铼铽链铿销锁锂锃锄锅锆锇锈锉锊锋锌锍锎锏锐锑锒锓锔锕锖锗错锚锜锞锟锠锡锢锣锤锥锦锨锩锫锬锭键锯锰锱锲锳锴锵锶锷锸锹锺锻锼锽锾锿镀镁镂镃镆镇镈镉镊镌镍镎镏镐镑镒镕镖镗镙镚镛镜镝镞镟镠镡镢镣镤镥镦镧镨镩镪镫镬镭镮镯镰镱镲镳镴镶长门闩闪闫闬闭问闯闰闱闲闳间闵闶闷闸闹闺闻闼闽闾闿阀阁阂阃阄阅阆阇阈阉阊阋阌阍阎阏阐阑阒阓阔阕阖阗阘阙阚阛队阳阴阵阶际陆陇陈陉陕陧陨险随隐隶隽难雏雠雳雾霁霉霭靓静靥鞑鞒鞯鞴韦韧韨韩韪韫韬韵页顶顷顸项顺须顼顽顾顿颀颁颂颃预颅领颇颈颉颊颋颌颍颎颏颐频颒颓颔颕颖颗题颙颚颛颜额颞颟颠颡颢颣颤颥颦颧风飏飐飑飒飓飔飕飖飗飘飙飚飞飨餍饤饥饦饧饨饩饪饫饬饭饮饯饰饱饲饳饴饵饶饷饸饹饺饻饼饽饾饿馀馁馂馃馄馅馆馇馈馉馊馋馌馍馎馏馐馑馒馓馔馕马驭驮驯驰驱驲驳驴驵驶驷驸驹驺驻驼驽驾驿骀骁骂骃骄骅骆骇骈骉骊骋验骍骎骏骐骑骒骓骔骕骖骗骘骙骚骛骜骝骞骟骠骡骢骣骤骥骦骧髅髋髌鬓魇魉鱼鱽鱾鱿鲀鲁鲂鲄鲅鲆鲇鲈鲉鲊鲋鲌鲍鲎鲏鲐鲑鲒鲓鲔鲕鲖鲗鲘鲙鲚鲛鲜鲝鲞鲟鲠鲡鲢鲣鲤鲥鲦鲧鲨鲩鲪鲫鲬鲭鲮鲯鲰鲱鲲鲳鲴鲵鲶鲷鲸鲹鲺鲻鲼鲽鲾鲿鳀鳁鳂鳃鳄鳅鳆鳇鳈鳉鳊鳋鳌鳍鳎鳏鳐鳑鳒鳓鳔鳕鳖鳗鳘鳙鳛鳜鳝鳞鳟鳠鳡鳢鳣鸟鸠鸡鸢鸣鸤鸥鸦鸧鸨鸩鸪鸫鸬鸭鸮鸯鸰鸱鸲鸳鸴鸵鸶鸷鸸鸹鸺鸻鸼鸽鸾鸿鹀鹁鹂鹃鹄鹅鹆鹇鹈鹉鹊鹋鹌鹍鹎鹏鹐鹑鹒鹓鹔鹕鹖鹗鹘鹚鹛鹜鹝鹞鹟鹠鹡鹢鹣鹤鹥鹦鹧鹨鹩鹪鹫鹬鹭鹯鹰鹱鹲鹳鹴鹾麦麸黄黉黡黩黪黾鼋鼌鼍鼗鼹齄齐齑齿龀龁龂龃龄龅龆龇龈龉龊龋龌龙龚龛龟志制咨只里系范松没尝尝闹面准钟别闲干尽脏拼仆升征刨卜";

        /// <summary>
        /// 繁體字表
        /// </summary>
        private string StrTraditional = "萬與醜專業叢東絲丟兩嚴喪個爿豐臨為麗舉麼義烏樂喬習鄉書買亂爭於虧雲亙亞產畝親褻嚲億僅從侖倉儀們價眾優夥會傴傘偉傳傷倀倫傖偽佇體餘傭僉俠侶僥偵側僑儈儕儂俁儔儼倆儷儉債傾傯僂僨償儻儐儲儺兒兌兗黨蘭關興茲養獸囅內岡冊寫軍農塚馮衝決況凍淨淒涼淩減湊凜幾鳳鳧憑凱擊氹鑿芻劃劉則剛創刪別剗剄劊劌剴劑剮劍剝劇勸辦務勱動勵勁勞勢勳勩勻匭匱區醫華協單賣盧鹵臥衛卻巹廠廳曆厲壓厭厙廁廂厴廈廚廄廝縣參靉靆雙發變敘疊葉號歎嘰籲後嚇呂嗎唚噸聽啟吳嘸囈嘔嚦唄員咼嗆嗚詠哢嚨嚀噝吒噅鹹呱響啞噠嘵嗶噦嘩噲嚌噥喲嘜嗊嘮啢嗩唕喚呼嘖嗇囀齧囉嘽嘯噴嘍嚳囁嗬噯噓嚶囑嚕劈囂謔團園囪圍圇國圖圓聖壙場阪壞塊堅壇壢壩塢墳墜壟壟壚壘墾坰堊墊埡墶壋塏堖塒塤堝墊垵塹墮壪牆壯聲殼壺壼處備複夠頭誇夾奪奩奐奮獎奧妝婦媽嫵嫗媯姍薑婁婭嬈嬌孌娛媧嫻嫿嬰嬋嬸媼嬡嬪嬙嬤孫學孿寧寶實寵審憲宮寬賓寢對尋導壽將爾塵堯尷屍盡層屭屜屆屬屢屨嶼歲豈嶇崗峴嶴嵐島嶺嶽崠巋嶨嶧峽嶢嶠崢巒嶗崍嶮嶄嶸嶔崳嶁脊巔鞏巰幣帥師幃帳簾幟帶幀幫幬幘幗冪襆幹並廣莊慶廬廡庫應廟龐廢廎廩開異棄張彌弳彎彈強歸當錄彠彥徹徑徠禦憶懺憂愾懷態慫憮慪悵愴憐總懟懌戀懇惡慟懨愷惻惱惲悅愨懸慳憫驚懼慘懲憊愜慚憚慣湣慍憤憒願懾憖怵懣懶懍戇戔戲戧戰戩戶紮撲扡執擴捫掃揚擾撫拋摶摳掄搶護報擔擬攏揀擁攔擰撥擇掛摯攣掗撾撻挾撓擋撟掙擠揮撏撈損撿換搗據撚擄摑擲撣摻摜摣攬撳攙擱摟攪攜攝攄擺搖擯攤攖撐攆擷擼攛擻攢敵斂數齋斕鬥斬斷無舊時曠暘曇晝曨顯晉曬曉曄暈暉暫曖劄術樸機殺雜權條來楊榪傑極構樅樞棗櫪梘棖槍楓梟櫃檸檉梔柵標棧櫛櫳棟櫨櫟欄樹棲樣欒棬椏橈楨檔榿橋樺檜槳樁夢檮棶檢欞槨櫝槧欏橢樓欖櫬櫚櫸檟檻檳櫧橫檣櫻櫫櫥櫓櫞簷檁歡歟歐殲歿殤殘殞殮殫殯毆毀轂畢斃氈毿氌氣氫氬氳彙漢汙湯洶遝溝沒灃漚瀝淪滄渢溈滬濔濘淚澩瀧瀘濼瀉潑澤涇潔灑窪浹淺漿澆湞溮濁測澮濟瀏滻渾滸濃潯濜塗湧濤澇淶漣潿渦溳渙滌潤澗漲澀澱淵淥漬瀆漸澠漁瀋滲溫遊灣濕潰濺漵漊潷滾滯灩灄滿瀅濾濫灤濱灘澦濫瀠瀟瀲濰潛瀦瀾瀨瀕灝滅燈靈災燦煬爐燉煒熗點煉熾爍爛烴燭煙煩燒燁燴燙燼熱煥燜燾煆糊溜愛爺牘犛牽犧犢強狀獷獁猶狽麅獮獰獨狹獅獪猙獄猻獫獵獼玀豬貓蝟獻獺璣璵瑒瑪瑋環現瑲璽瑉玨琺瓏璫琿璡璉瑣瓊瑤璦璿瓔瓚甕甌電畫暢佘疇癤療瘧癘瘍鬁瘡瘋皰屙癰痙癢瘂癆瘓癇癡癉瘮瘞瘺癟癱癮癭癩癬癲臒皚皺皸盞鹽監蓋盜盤瞘眥矓著睜睞瞼瞞矚矯磯礬礦碭碼磚硨硯碸礪礱礫礎硜矽碩硤磽磑礄確鹼礙磧磣堿镟滾禮禕禰禎禱禍稟祿禪離禿稈種積稱穢穠穭稅穌穩穡窮竊竅窯竄窩窺竇窶豎競篤筍筆筧箋籠籩築篳篩簹箏籌簽簡籙簀篋籜籮簞簫簣簍籃籬籪籟糴類秈糶糲粵糞糧糝餱緊縶糸糾紆紅紂纖紇約級紈纊紀紉緯紜紘純紕紗綱納紝縱綸紛紙紋紡紵紖紐紓線紺絏紱練組紳細織終縐絆紼絀紹繹經紿綁絨結絝繞絰絎繪給絢絳絡絕絞統綆綃絹繡綌綏絛繼綈績緒綾緓續綺緋綽緔緄繩維綿綬繃綢綯綹綣綜綻綰綠綴緇緙緗緘緬纜緹緲緝縕繢緦綞緞緶線緱縋緩締縷編緡緣縉縛縟縝縫縗縞纏縭縊縑繽縹縵縲纓縮繆繅纈繚繕繒韁繾繰繯繳纘罌網羅罰罷羆羈羥羨翹翽翬耮耬聳恥聶聾職聹聯聵聰肅腸膚膁腎腫脹脅膽勝朧腖臚脛膠脈膾髒臍腦膿臠腳脫腡臉臘醃膕齶膩靦膃騰臏臢輿艤艦艙艫艱豔艸藝節羋薌蕪蘆蓯葦藶莧萇蒼苧蘇檾蘋莖蘢蔦塋煢繭荊薦薘莢蕘蓽蕎薈薺蕩榮葷滎犖熒蕁藎蓀蔭蕒葒葤藥蒞蓧萊蓮蒔萵薟獲蕕瑩鶯蓴蘀蘿螢營縈蕭薩蔥蕆蕢蔣蔞藍薊蘺蕷鎣驀薔蘞藺藹蘄蘊藪槁蘚虜慮虛蟲虯蟣雖蝦蠆蝕蟻螞蠶蠔蜆蠱蠣蟶蠻蟄蛺蟯螄蠐蛻蝸蠟蠅蟈蟬蠍螻蠑螿蟎蠨釁銜補襯袞襖嫋褘襪襲襏裝襠褌褳襝褲襇褸襤繈襴見觀覎規覓視覘覽覺覬覡覿覥覦覯覲覷觴觸觶讋譽謄訁計訂訃認譏訐訌討讓訕訖訓議訊記訒講諱謳詎訝訥許訛論訩訟諷設訪訣證詁訶評詛識詗詐訴診詆謅詞詘詔詖譯詒誆誄試詿詩詰詼誠誅詵話誕詬詮詭詢詣諍該詳詫諢詡譸誡誣語誚誤誥誘誨誑說誦誒請諸諏諾讀諑誹課諉諛誰諗調諂諒諄誶談誼謀諶諜謊諫諧謔謁謂諤諭諼讒諮諳諺諦謎諞諝謨讜謖謝謠謗諡謙謐謹謾謫譾謬譚譖譙讕譜譎讞譴譫讖穀豶貝貞負貟貢財責賢敗賬貨質販貪貧貶購貯貫貳賤賁貰貼貴貺貸貿費賀貽賊贄賈賄貲賃賂贓資賅贐賕賑賚賒賦賭齎贖賞賜贔賙賡賠賧賴賵贅賻賺賽賾贗讚贇贈贍贏贛赬趙趕趨趲躉躍蹌蹠躒踐躂蹺蹕躚躋踴躊蹤躓躑躡蹣躕躥躪躦軀車軋軌軒軑軔轉軛輪軟轟軲軻轤軸軹軼軤軫轢軺輕軾載輊轎輈輇輅較輒輔輛輦輩輝輥輞輬輟輜輳輻輯轀輸轡轅轄輾轆轍轔辭辯辮邊遼達遷過邁運還這進遠違連遲邇逕跡適選遜遞邐邏遺遙鄧鄺鄔郵鄒鄴鄰鬱郤郟鄶鄭鄆酈鄖鄲醞醱醬釅釃釀釋裏钜鑒鑾鏨釓釔針釘釗釙釕釷釺釧釤鈒釩釣鍆釹鍚釵鈃鈣鈈鈦鈍鈔鍾鈉鋇鋼鈑鈐鑰欽鈞鎢鉤鈧鈁鈥鈄鈕鈀鈺錢鉦鉗鈷缽鈳鉕鈽鈸鉞鑽鉬鉭鉀鈿鈾鐵鉑鈴鑠鉛鉚鈰鉉鉈鉍鈹鐸鉶銬銠鉺銪鋏鋣鐃銍鐺銅鋁銱銦鎧鍘銖銑鋌銩銛鏵銓鉿銚鉻銘錚銫鉸銥鏟銃鐋銨銀銣鑄鐒鋪鋙錸鋱鏈鏗銷鎖鋰鋥鋤鍋鋯鋨鏽銼鋝鋒鋅鋶鐦鐧銳銻鋃鋟鋦錒錆鍺錯錨錡錁錕錩錫錮鑼錘錐錦鍁錈錇錟錠鍵鋸錳錙鍥鍈鍇鏘鍶鍔鍤鍬鍾鍛鎪鍠鍰鎄鍍鎂鏤鎡鏌鎮鎛鎘鑷鐫鎳鎿鎦鎬鎊鎰鎔鏢鏜鏍鏰鏞鏡鏑鏃鏇鏐鐔钁鐐鏷鑥鐓鑭鐠鑹鏹鐙鑊鐳鐶鐲鐮鐿鑔鑣鑞鑲長門閂閃閆閈閉問闖閏闈閑閎間閔閌悶閘鬧閨聞闥閩閭闓閥閣閡閫鬮閱閬闍閾閹閶鬩閿閽閻閼闡闌闃闠闊闋闔闐闒闕闞闤隊陽陰陣階際陸隴陳陘陝隉隕險隨隱隸雋難雛讎靂霧霽黴靄靚靜靨韃鞽韉韝韋韌韍韓韙韞韜韻頁頂頃頇項順須頊頑顧頓頎頒頌頏預顱領頗頸頡頰頲頜潁熲頦頤頻頮頹頷頴穎顆題顒顎顓顏額顳顢顛顙顥纇顫顬顰顴風颺颭颮颯颶颸颼颻飀飄飆飆飛饗饜飣饑飥餳飩餼飪飫飭飯飲餞飾飽飼飿飴餌饒餉餄餎餃餏餅餑餖餓餘餒餕餜餛餡館餷饋餶餿饞饁饃餺餾饈饉饅饊饌饢馬馭馱馴馳驅馹駁驢駔駛駟駙駒騶駐駝駑駕驛駘驍罵駰驕驊駱駭駢驫驪騁驗騂駸駿騏騎騍騅騌驌驂騙騭騤騷騖驁騮騫騸驃騾驄驏驟驥驦驤髏髖髕鬢魘魎魚魛魢魷魨魯魴魺鮁鮃鯰鱸鮋鮓鮒鮊鮑鱟鮍鮐鮭鮚鮳鮪鮞鮦鰂鮜鱠鱭鮫鮮鮺鯗鱘鯁鱺鰱鰹鯉鰣鰷鯀鯊鯇鮶鯽鯒鯖鯪鯕鯫鯡鯤鯧鯝鯢鯰鯛鯨鯵鯴鯔鱝鰈鰏鱨鯷鰮鰃鰓鱷鰍鰒鰉鰁鱂鯿鰠鼇鰭鰨鰥鰩鰟鰜鰳鰾鱈鱉鰻鰵鱅鰼鱖鱔鱗鱒鱯鱤鱧鱣鳥鳩雞鳶鳴鳲鷗鴉鶬鴇鴆鴣鶇鸕鴨鴞鴦鴒鴟鴝鴛鴬鴕鷥鷙鴯鴰鵂鴴鵃鴿鸞鴻鵐鵓鸝鵑鵠鵝鵒鷳鵜鵡鵲鶓鵪鶤鵯鵬鵮鶉鶊鵷鷫鶘鶡鶚鶻鶿鶥鶩鷊鷂鶲鶹鶺鷁鶼鶴鷖鸚鷓鷚鷯鷦鷲鷸鷺鸇鷹鸌鸏鸛鸘鹺麥麩黃黌黶黷黲黽黿鼂鼉鞀鼴齇齊齏齒齔齕齗齟齡齙齠齜齦齬齪齲齷龍龔龕龜誌製谘隻裡係範鬆冇嚐嘗鬨麵準鐘彆閒乾儘臟拚僕昇徵鉋蔔";
        #endregion Class FIELDS

        /// <summary>
        /// Set by OnEnable. OnDestroy clears it only when it still points at the object being
        /// destroyed.
        /// </summary>
        public static GBig5Fun Instance = null;
        /// <summary>
        /// Relies on Unity's object-to-bool conversion, so a destroyed instance counts as missing.
        /// CreateInstance runs OnEnable, and that is what fills the tables.
        /// </summary>
        public static void Load_Big5Table()
        {
            if (!Instance)
            {
                Instance = ScriptableObject.CreateInstance<GBig5Fun>();
            }
        }
        /// <summary>
        /// Destroying the instance leads to OnDestroy, which drops the tables and clears Instance.
        /// </summary>
        public static void DoFreeTable()
        {
            if (Instance)
            {
                g_Func.DestroyAndGC(Instance, false, false, false);
            }
        }

        /// <summary>
        /// The order matters: the scratch buffers come first, then tempA is loaded, then both
        /// sections are parsed while tempA is set, and only then is tempA released. If the resource
        /// is missing, tempA stays null and both tables end up null.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            Instance = this;
            //將table資料讀起來.            
            tempChr = new char[C_MaxTempLen];
            tempbyte1 = new byte[C_MaxTempLen];
            tempbyte2 = new byte[C_MaxTempLen];
            tempbyte3 = new byte[C_MaxTempLen];

            TextAsset txt = Resources.Load("Font/big5") as TextAsset;

            if (txt != null)
            {
                tempA = txt.bytes;
            }

            // Section 1 becomes the decode table and section 2 the encode table. GetSection copies
            // each into a newly allocated array, so the tables keep no reference to the asset's
            // byte array.
            n2u = GetSection(1);
            u2n = GetSection(2);

            //實際讀取中文檔..
            tempA = null;
            // The tables are already separate arrays by now, so the text asset can be unloaded and
            // the memory collected.
            Resources.UnloadAsset(txt);
            GC.Collect();
        }

        /// <summary>
        /// Coroutine that appends the downloaded text to the traditional table. Instance must exist
        /// by the time the download finishes. The table conversion pairs index k of one table with
        /// index k of the other, so this file and the CN file must line up character for character.
        /// </summary>
        public static IEnumerator LoadExtraTWword()
        {
            string strFullDownloadUrlName = WL.GameManager.DownloadManager.DownloadUrlPath + TWFileName;
            if (WL.IsDeveUseEditorPrefabs)
            {
                strFullDownloadUrlName = "file://" + Application.dataPath + "/forDownloads/" + TWFileName;
            }
            WWW www = new WWW(strFullDownloadUrlName);

            yield return www;

            // The table is extended only when there is no error and the text is not empty, so a
            // failed download leaves the built-in table as it is.
            if ((string.IsNullOrEmpty(www.error)) && (!string.IsNullOrEmpty(www.text)))
            {
                Instance.StrTraditional += www.text;
            }
        }
        /// <summary>
        /// Appends to the simplified table and needs the same position pairing as LoadExtraTWword.
        /// </summary>
        public static IEnumerator LoadExtraCNword()
        {
            string strFullDownloadUrlName = WL.GameManager.DownloadManager.DownloadUrlPath + CNFileName;
            if (WL.IsDeveUseEditorPrefabs)
            {
                strFullDownloadUrlName = "file://" + Application.dataPath + "/forDownloads/" + CNFileName;
            }
            WWW www = new WWW(strFullDownloadUrlName);

            yield return www;

            if ((string.IsNullOrEmpty(www.error)) && (!string.IsNullOrEmpty(www.text)))
            {
                Instance.StringSimplified += www.text;
            }
        }

        /// <summary>
        /// Drops every buffer and table. The instance can no longer encode or decode after this.
        /// </summary>
        protected override void OnDestroy()
        {
            tempA = null;
            n2u = null;
            u2n = null;

            tempChr = null;
            tempbyte1 = null;
            tempbyte2 = null;
            tempbyte3 = null;
            if (Instance == this)
            {
                Instance = null;
            }
            base.OnDestroy();
        }

        /// <summary>
        /// Encodes the string to bytes, then turns those bytes into a string through the byte
        /// overload below.
        /// </summary>
        public string ToBig5Str(string strSrc)
        {
            byte[] btSrc1 = this.GetBytes(strSrc);
            return ToBig5Str(btSrc1);
        }
        /// <summary>
        /// lstart is passed by value and reused to hold the difference. lRec is raised only when
        /// this difference is larger than its current value, so it keeps a running maximum.
        /// </summary>
        void hndGetMem(Int64 lstart, ref Int64 lRec)
        {
            lstart = GC.GetTotalMemory(false) - lstart;
            if (lstart > lRec)
            {
                lRec = lstart;
            }
        }

        /// <summary>
        /// Appends what ByteToAChar returns for each byte, in order. The StringBuilder is sized to
        /// the byte count.
        /// </summary>
        public string ToBig5Str(byte[] bySrc)
        {
            Int64 lStart = GC.GetTotalMemory(false);
            try
            {
                StringBuilder strbuf = new StringBuilder(bySrc.Length);
                //如果需要轉回正的GB2312.
                for (int i = 0; i < bySrc.Length; i++)
                {
                    strbuf.Append(Game.Connect.CBaseConnect.ByteToAChar(bySrc[i]));
                }
                return strbuf.ToString();
            }
            finally
            {
                hndGetMem(lStart, ref lToBig5MemDiff);
            }
        }

        /// <summary>
        /// Reverses ToBig5Str: each char becomes one byte through CharToByte, and the byte array is
        /// then decoded through the tables. This is an overload taking a parameter, not an override
        /// of object.ToString.
        /// </summary>
        public string ToString(string strSrcBig5)
        {
            Int64 lStart = GC.GetTotalMemory(false);
            string StrDes = null;
            try
            {
                int iLen = strSrcBig5.Length;
                byte[] tempbuf = new byte[iLen];
                for (int i = 0; i < iLen; i++)
                {
                    tempbuf[i] = (Byte)Game.Connect.CBaseConnect.CharToByte(strSrcBig5, i);
                }
                StrDes = GetString(tempbuf);
                return StrDes;
            }
            finally
            {
                hndGetMem(lStart, ref lToStringMemDiff);
            }
        }
        /// <summary>
        /// Uses the same split as GetBytesLen: codes 0 to 128 and 255 are single-byte, and anything
        /// else counts as a lead of a two-unit character.
        /// </summary>
        public static bool IsChineseChar(char ch)
        {
            return (ch > 128) && (ch != 255);
        }

        /// <summary>
        /// Expects a string where each char stands for one byte, such as ToBig5Str output, so
        /// iHardLen is both the char index and the byte width. It returns the largest cut point up
        /// to iMaxCharLen that does not split a two-unit pair. For example, with four chars lead,
        /// trail, lead, trail and max 3, the steps are 0→2 (last=2) and then 2→4 (not ≤3), so it
        /// returns 2. A max greater than the length is returned unchanged, and a max of 0 or less
        /// returns -1.
        /// </summary>
        public int CalcWarpPos(string strBig5, int iMaxCharLen)
        {
            Int64 lStart = GC.GetTotalMemory(false);
            int iRetLastIndex = 0;
            try
            {
                if (iMaxCharLen > strBig5.Length)
                {
                    iRetLastIndex = iMaxCharLen;
                }
                else
                {
                    char chrOne = ' ';
                    int iHardLen = 0;
                    int istrRetLast = -1;
                    while (iHardLen < iMaxCharLen)
                    {
                        chrOne = strBig5[iHardLen];
                        if (IsChineseChar(chrOne))
                        {
                            iHardLen++;
                        }
                        iHardLen++;
                        // A pair that would end past the limit still advances iHardLen and ends
                        // the loop, but it is not recorded, so the cut lands before that pair.
                        if (iHardLen <= iMaxCharLen)
                        {
                            istrRetLast = iHardLen;
                        }
                    }
                    iRetLastIndex = istrRetLast;
                }
                return iRetLastIndex;
            }
            finally
            {
                hndGetMem(lStart, ref lCalcWarpPosMemDiff);
            }
        }

        /// <summary>
        /// Clears the shared buffer, encodes into it and copies out exactly the encoded length.
        /// Chars that have no table entry add no bytes. If an exception escapes GetBytesLen, for
        /// example on a null string, the catch leaves bRet null and null is returned.
        /// </summary>
        public byte[] GetBytes(string str)
        {
            Int64 lStart = GC.GetTotalMemory(false);
            byte[] bRet = null;
            try
            {
                Array.Clear(tempbyte1, 0, C_MaxTempLen);
                int len = this.GetBytesLen(str, str.Length, tempbyte1);
                bRet = new byte[len];
                Array.Copy(tempbyte1, bRet, len);
            }
            catch (Exception e)
            {
                //無法取return string
                Debug.LogError(e);
            }
            finally
            {
                hndGetMem(lStart, ref lGetBytesMemDiff);
            }
            return bRet;
        }

        /// <summary>
        /// Encoded byte count: 1 for each single-byte char, 2 for each mapped char and 0 for each
        /// unmapped char. For example, "a" followed by one mapped character gives 3.
        /// </summary>
        public int GetLength(string str)
        {
            Int64 lStart = GC.GetTotalMemory(false);
            int iRet = 0;
            try
            {
                Array.Clear(tempbyte1, 0, C_MaxTempLen);
                iRet = this.GetBytesLen(str, str.Length, tempbyte1);
            }
            catch (Exception e)
            {
                //無法取return string
                Debug.LogError(e);
            }
            finally
            {
                hndGetMem(lStart, ref lGetLenMemDiff);
            }
            return iRet;
        }

        /// <summary>
        /// A null input or any failure returns a one-element array holding '\0' instead of null.
        /// </summary>
        public char[] GetChars(byte[] src)
        {
            Int64 lStart = GC.GetTotalMemory(false);
            char[] cRet = null;
            try
            {
                if (src == null)
                {
                    return new char[1];
                }

                int icnt = this.GetCharsLen(src, 0, src.Length, tempChr, 0);
                cRet = new char[icnt];
                Array.Copy(tempChr, cRet, icnt);
            }
            catch (Exception e)
            {
                //無法取return string
                Debug.LogError(e);
                cRet = new char[1];
            }
            finally
            {
                hndGetMem(lStart, ref lGetCharsMemDiff);
            }
            return cRet;
        }

        public string GetString(byte[] src)
        {
            return GetString(src, 0, src.Length);
        }
        /// <summary>
        /// Decoding also stops at the first zero byte, so Size is only an upper bound. An empty
        /// array gives string.Empty, and any exception is logged and also gives string.Empty.
        /// </summary>
        public string GetString(byte[] src, int StartIndex, int Size)
        {
            Int64 lStart = GC.GetTotalMemory(false);
            try
            {
                if (src == null || src.Length <= 0)
                {
                    return string.Empty;
                }
                int icnt = GetCharsLen(src, StartIndex, Size, tempChr, 0);
                StringBuilder strbuf = new StringBuilder(icnt);
                for (int i = 0; i < icnt; i++)
                {
                    strbuf.Append(tempChr[i]);
                }
                return strbuf.ToString();
            }
            catch (Exception e)
            {
                //無法取return string
                Debug.LogError(e);
                return string.Empty;
            }
            finally
            {
                hndGetMem(lStart, ref lGetStringMemDiff);
            }
        }

        #region String同等函數
        //參數;傳入1.有CN 2.欲取的第一個字 3.長度(是中文得算兩個字)
        //返回被取走的string不刪掉.for Big5. copy Section
        public string Substring(string str, int CopyStartIndex, int CopyCount)
        {
            Int64 lStart = GC.GetTotalMemory(false);
            string StrRet = null;
            try
            {
                // Indices and counts here are in encoded bytes, not chars. tempbyte3 is cleared
                // because GetString(tempbyte3) decodes the whole buffer up to its first zero byte,
                // and stale bytes would otherwise show up after the copied slice.
                Array.Clear(tempbyte2, 0, tempbyte2.Length);
                Array.Clear(tempbyte3, 0, tempbyte3.Length);

                tempbyte2 = this.GetBytes(str);
                int StrLong = this.GetLength(str);
                // Clamps the count to the end of the encoded string. For example, "ab" plus one
                // mapped character is 4 bytes, so start 1 with count 5 becomes count 3, and bytes
                // 1..3 decode to "b" plus that character. A negative start makes Array.Copy throw,
                // and the catch returns the input unchanged.
                if (CopyStartIndex + CopyCount >= StrLong)
                {
                    CopyCount = StrLong - CopyStartIndex;
                }
                Array.Copy(tempbyte2, CopyStartIndex, tempbyte3, 0, CopyCount); //搬移(來源,初始位置,目標,初始位置,長度)
                StrRet = this.GetString(tempbyte3);
            }
            catch (Exception e)
            {
                //無法取return string
                Debug.LogError(e);
                StrRet = str;
            }
            finally
            {
                hndGetMem(lStart, ref lSubStringMemDiff);
            }
            return StrRet;
        }

        //Remove多組.由指定位置到haChar.
        public string Remove(string str, int RemoveStartIndex, int RemoveCount)
        {
            Int64 lStart = GC.GetTotalMemory(false);
            string StrRet = null;
            try
            {
                int Longcnt = 0;
                Array.Clear(tempbyte2, 0, tempbyte2.Length);
                Array.Clear(tempbyte3, 0, tempbyte3.Length);

                tempbyte2 = this.GetBytes(str);
                int StrLong = this.GetLength(str);
                //實際上下面兩行應該是不需要的.
                if (RemoveStartIndex + RemoveCount >= StrLong)
                {
                    RemoveCount = StrLong - RemoveStartIndex;
                }
                // The copy keeps the bytes before RemoveStartIndex, then goes on from
                // RemoveStartIndex + RemoveCount, and stops at the first zero byte.
                for (int iRemoveCounter = 0; iRemoveCounter < tempbyte2.Length; iRemoveCounter++)
                {
                    int iSrc = (iRemoveCounter < RemoveStartIndex) ? iRemoveCounter : RemoveCount + iRemoveCounter;
                    if (iSrc >= 0
                        && iSrc < tempbyte2.Length
                        && tempbyte2[iSrc] != 0x00)
                    {
                        tempbyte3[iRemoveCounter] = tempbyte2[iSrc];
                        Longcnt++;
                    }
                    else
                    {
                        break;
                    }
                }
                // Passing Longcnt limits decoding to the bytes actually copied.
                StrRet = this.GetString(tempbyte3, 0, Longcnt);
                return StrRet;
            }
            catch (Exception e)
            {
                //無法取return string
                Debug.LogError(e);
                StrRet = str;
            }
            finally
            {
                hndGetMem(lStart, ref lRemoveMemDiff);
            }
            return StrRet;
        }
        #endregion String同等函數

        #region opp.同等函數
        /// <summary>
        /// Rewrites the ref string with every char from 0 to Max_KeyWord removed. For example,
        /// "a\tb" becomes "ab". Other characters, including 127 and all non-ASCII ones, are kept.
        /// </summary>
        public void CutSysWord(ref string Str)
        {
            Int64 lStart = GC.GetTotalMemory(false);
            try
            {
                bool bIsKeyWord = false;
                StringBuilder strbuf = new StringBuilder(Str.Length);
                for (int i = 0; i < Str.Length; i++)
                {
                    bIsKeyWord = false;
                    for (int j = 0; j <= Max_KeyWord; j++)
                    {
                        if (Str[i] == (char)j)
                        {
                            bIsKeyWord = true;
                            break;
                        }
                    }
                    if (!bIsKeyWord)
                    {
                        strbuf.Append(Str[i]);
                    }
                }
                Str = strbuf.ToString();
            }
            finally
            {
                hndGetMem(lStart, ref lCutSyswordMemDiff);
            }
        }
        #endregion opp.同等函數

        //##舊函數..以下是處理big5碼的函數,參考自網絡大大們.一樣省記憶體的.
        //##新增string轉碼部分.全部由輸入string改為輸入byte[]來反應.
        //##但是substr等做法還是要參考我的byte[]陣列當做輸入參數.再到這裡轉碼.
        private int GetBytesLen(string chars, int charCount, byte[] bytes)
        {
            // Encodes charCount chars from index 0 into bytes, writing from offset 0, and returns
            // the number of bytes written. If writing passes the end of bytes, or a char code lies
            // past the end of u2n, the exception is caught, the output is cleared and 0 is
            // returned for the whole string.
            Int64 lStart = GC.GetTotalMemory(false);
            int iRet = 0;
            try
            {
                int charIndex = 0;
                int byteIndex = 0;
                int byteStart = byteIndex;
                char c;

                while (charCount-- > 0)
                {
                    c = chars[charIndex++];
                    // Codes 0 to 128, and 255, are written as one byte with the same value. For
                    // example, 'A' becomes 65.
                    if ((c <= 128) || (c == 255))
                    {
                        bytes[byteIndex++] = (byte)c;
                        continue;
                    }
                    else
                    {
                        byte highByte;
                        byte lowByte;

                        //高位.                
                        highByte = this.u2n[(c * 2) + 1];
                        lowByte = this.u2n[c * 2];
                        // An all-zero table entry means the char has no mapping, so it is skipped
                        // and produces no bytes.
                        if (highByte == 0 && lowByte == 0)
                        {
                            continue;
                        }
                        else
                        {
                            // The high byte is written first, so the lead byte comes before the
                            // trail byte in the output.
                            bytes[byteIndex++] = highByte;
                            bytes[byteIndex++] = lowByte;
                            continue;
                        }
                    }
                }
                iRet = byteIndex - byteStart;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                Array.Clear(bytes, 0, bytes.Length);
                iRet = 0;
            }
            finally
            {
                hndGetMem(lStart, ref lGetbyteslenMemDiff);
            }
            return iRet;
        }

        /// <summary>
        /// A two-state decoder. With no pending lead, bytes 0 to 128 and 255 become chars directly,
        /// 129 to 160 and 250 to 254 become '?', and 161 to 249 are held as a lead byte. The next
        /// byte is then the trail byte, and the pair is looked up in n2u.
        /// </summary>
        private int GetCharsLen(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
        {
            Int64 lStart = GC.GetTotalMemory(false);
            int iRet = 0;
            try
            {
                int charStart = charIndex;
                int lead_byte_conv = last_byte_conv;
                last_byte_conv = 0;

                int bytes_value;

                {
                    while (byteCount-- > 0)
                    {
                        // The zero check happens before the byte is consumed, so a zero ends
                        // decoding even right after a lead byte. The pending lead is then emitted
                        // as '?' below.
                        if (bytes[byteIndex] == 0x00)
                        {
                            break; //可能是遇到s.Fill(' '):
                        }
                        bytes_value = bytes[byteIndex++];

                        if (lead_byte_conv == 0)
                        {
                            if (bytes_value <= 128 || bytes_value == 255)
                            {
                                chars[charIndex++] = (char)bytes_value;
                            }
                            else if (bytes_value < 161 || bytes_value >= 250)
                            {
                                chars[charIndex++] = '?';
                                byteCount -= 1;
                            }
                            else
                            {
                                lead_byte_conv = bytes_value;
                            }
                            continue;
                        }

                        // Each lead byte owns 191 entries of two bytes each, covering trail bytes
                        // 64 to 254. Lead 161 with trail 64 gives position 0, and lead 162 with
                        // trail 64 gives (191+0)*2 = 382. A trail byte below 64 gives a negative
                        // position and falls through to the '?' path.
                        int pos = ((lead_byte_conv - 161) * 191 + (bytes_value - 64)) * 2;
                        if (this.n2u == null)
                        {
                            Load_Big5Table();
                        }
                        //修正任務NPC亂碼.
                        ushort usIdx;
                        if (pos >= 0 && pos <= this.n2u.Length)
                        {
                            // Little-endian: the code is the low byte plus the high byte times
                            // 256.
                            usIdx = (ushort)(this.n2u[pos] + this.n2u[pos + 1] * 256);
                        }
                        else
                        {
                            usIdx = (ushort)0;
                        }

                        char chr = (char)(usIdx);
                        // A table entry of zero means the pair has no mapping, so '?' is emitted.
                        if (chr == '\0')
                        {
                            chars[charIndex++] = '?';
                        }
                        else
                        {
                            chars[charIndex++] = chr;
                        }
                        lead_byte_conv = 0;
                    }
                    // A lead byte left at the end of the input, with no trail byte, is emitted as
                    // '?'.
                    if (lead_byte_conv != 0)
                    {
                        chars[charIndex++] = '?';
                    }
                }

                iRet = charIndex - charStart;
            }
            catch (Exception e)
            {
                Debug.LogError(e);

                // Failures such as writing past the 3060-slot output are logged, the output is
                // cleared and 0 is returned, so callers decode to an empty result.
                Array.Clear(chars, 0, chars.Length);
                iRet = 0;
            }
            finally
            {
                //如果bytes分割字段正好在中文字的一邊(曾測試會出現在尾巴)則下部會白出,因為當錯誤字出才多給一個buffer.
                hndGetMem(lStart, ref lGetcharslenMemDiff);
            }
            return iRet;
        }

        /// <summary>
        /// The resource is a series of records. Each has an 8-byte header made of two little-endian
        /// int32 values, the section id and the body length, followed by the body. The scan skips 8
        /// + length bytes per record until the id matches. For example, a record with id 1 and
        /// length 10 puts the next header at offset 18. It returns null when tempA is null, when no
        /// record matches, or when the body cannot be read in full.
        /// </summary>
        private Byte[] GetSection(int num)
        {
            Int64 lStart = GC.GetTotalMemory(false);
            Byte[] RetCode = null;
            try
            {
                if (this.tempA != null)
                {
                    Int64 Total_size = 0;
                    Int64 File_size = tempA.Length;
                    Byte[] temp = new Byte[8];

                    // A header is read only when at least nine bytes remain from its offset.
                    while (Total_size + 8 < File_size)
                    {
                        this.Index = Total_size;
                        if (8 != readbyes(tempA, (int)this.Index, 8, ref temp))
                        {
                            break;
                        }
                        int section = temp[0] | (temp[1] << 8) | (temp[2] << 16) | (temp[3] << 24);
                        int length = temp[4] | (temp[5] << 8) | (temp[6] << 16) | (temp[7] << 24);

                        if (section == num)
                        {
                            Byte[] buffer = new Byte[length];
                            if (length == readbyes(tempA, (int)this.Index + 8, length, ref buffer))
                            {
                                //仍然是得到一個byte[]但以自訂大小為主.size=85614.
                                RetCode = buffer;
                            }
                            break;
                        }
                        Total_size += 8 + length;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                RetCode = null;
            }
            finally
            {
                hndGetMem(lStart, ref lGetsectionMemDiff);
            }
            return RetCode;
        }

        /// <summary>
        /// Copies readsize bytes into the start of des. It returns readsize on success, or 0 after
        /// logging when the copy throws, such as on a short source or destination.
        /// </summary>
        private int readbyes(byte[] src, int StarIndex, int readsize, ref Byte[] des)
        {
            Int64 lStart = GC.GetTotalMemory(false);
            int iRet = 0;
            try
            {
                System.Array.Copy(src, StarIndex, des, 0, readsize);                
                iRet = readsize;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                iRet = 0;
            }
            finally
            {
                hndGetMem(lStart, ref lReadbytesMemDiff);
            }
            return iRet;
        }

        //繁轉簡
        public string TryToSimplified(ref string StrValue)
        {
            StrValue = ToStringSimplified(StrValue);
            return StrValue;
        }

        //簡轉繁
        public string TryToTraditional(ref string StrValue)
        {
            StrValue = ToStringTraditional(StrValue);
            return StrValue;
        }

        //簡轉繁
        public string ToStringTraditional(string StrValue)
        {
            string StrReturn = string.Empty;
            string NewStr = string.Empty;
            int i = 0;
            int k = 0;
            byte[] bytY = System.Text.Encoding.Unicode.GetBytes(StrValue);
            for (int j = 0; j < bytY.Length; j++)
            {
                if (i >= bytY.Length) break;
                NewStr = ((System.Text.Encoding.Unicode.GetString(bytY, i, 2)));
                if ((int)bytY[i + 1] > 0)
                {
                    k = StringSimplified.IndexOf(NewStr);
                    if (k >= 0)
                    {
                        // This assumes StrTraditional is at least as long as the index found.
                        // Otherwise Substring throws out of this method.
                        NewStr = StrTraditional.Substring(k, 1);
                    }
                }
                StrReturn = StrReturn + NewStr;
                i = i + 2;
            }
            return StrReturn;
        }

        //繁轉簡
        public string ToStringSimplified(string StrValue)
        {
            // The order of these calls matters: each longer phrase is replaced before any shorter
            // phrase it contains. For example, "占卜婆婆" and "替人占卜" come before the bare "占卜", and
            // the longer 異教徒 phrases come before the bare "異教徒". Moving a shorter one earlier
            // would stop the longer ones from matching.
            StrValue = StrValue.Replace("伺服器", "服務器");
            StrValue = StrValue.Replace("藝伎", "藝人");
            StrValue = StrValue.Replace("神父", "修道者");
            StrValue = StrValue.Replace("基督", "克理斯");
            StrValue = StrValue.Replace("蔘", "參");
            StrValue = StrValue.Replace("占卜婆婆", "毛利婆婆");
            StrValue = StrValue.Replace("媽媽桑", "老板娘");
            StrValue = StrValue.Replace("咚咚", "東東");
            StrValue = StrValue.Replace("大逃殺", "生存遊戲");
            StrValue = StrValue.Replace("祐", "佑");
            StrValue = StrValue.Replace("乾", "干");
            StrValue = StrValue.Replace("刺蝟", "刺鼠");
            StrValue = StrValue.Replace("貍", "狸");
            StrValue = StrValue.Replace("逃殺", "生存");
            StrValue = StrValue.Replace("飲用", "煮沸");
            StrValue = StrValue.Replace("線上", "在線");
            StrValue = StrValue.Replace("妳", "你");
            StrValue = StrValue.Replace("祂", "它");
            StrValue = StrValue.Replace("齁", "(豬叫聲)");
            StrValue = StrValue.Replace("三個星星", "一個星星");
            StrValue = StrValue.Replace("兩個星星", "五個星星");
            StrValue = StrValue.Replace("異教徒，都是上帝的敵人、", "邪惡的人，都是");
            StrValue = StrValue.Replace("並不是信仰我們唯一的主，所以被視為異教徒", "信仰和我們不同，所以被視為邪惡之徒");
            StrValue = StrValue.Replace("異教徒、惡魔的化身", "惡魔的手下");
            StrValue = StrValue.Replace("可惡的異教徒，", " ");
            StrValue = StrValue.Replace("異教徒關起來", "惡魔關起來");
            StrValue = StrValue.Replace("如果需要占卜我倒是可以幫得上忙，要占卜嗎", "如果需要忠告我倒是可以幫得上忙，要聽我的忠告嗎");
            StrValue = StrValue.Replace("這點不用算也看得出來吧", "這點誰都看得出來吧");
            StrValue = StrValue.Replace("替人占卜", "給人忠告");
            StrValue = StrValue.Replace("占卜", "預言");
            StrValue = StrValue.Replace("異教徒", "邪惡之徒");

            // This is the same code-unit walk as ToStringTraditional, with the two tables swapped.
            string StrReturn = string.Empty;
            string NewStr = string.Empty;
            int i = 0;
            int k = 0;
            byte[] bytY = System.Text.Encoding.Unicode.GetBytes(StrValue);
            for (int j = 0; j < bytY.Length; j++)
            {
                if (i >= bytY.Length) break;
                NewStr = ((System.Text.Encoding.Unicode.GetString(bytY, i, 2)));
                if ((int)bytY[i + 1] > 0)
                {
                    k = StrTraditional.IndexOf(NewStr);
                    if (k >= 0)
                    {
                        NewStr = StringSimplified.Substring(k, 1);
                    }
                }
                StrReturn = StrReturn + NewStr;
                i = i + 2;
            }
            return StrReturn;
        }

        //是否使用Big5字串判斷
        public bool isBIG5(string StrValue)
        {
            bool iReturn;
            byte[] bytY = this.GetBytes(StrValue);
            if (bytY.Length >= 2)
            {
                if (bytY[0] < (byte)161)
                {
                    iReturn = false;
                }
                else
                {
                    if ((bytY[1] >= (byte)64 && bytY[1] <= (byte)126) || (bytY[1] >= (byte)161 && bytY[1] <= (byte)254))
                    {
                        iReturn = true;
                    }
                    else
                    {
                        iReturn = false;
                    }
                }
            }
            else
            {
                iReturn = false;
            }
            return iReturn;
        }

        //BIG5轉譯
        public int BIG5Offset(string StrValue)
        {
            int iReturn = -1;
            byte[] bytY = this.GetBytes(StrValue);
            if (bytY.Length >= 2)
            {
                if (bytY[1] >= (byte)64 && bytY[1] <= (byte)126) iReturn = (int)(bytY[0] - 161) * 157 + (int)(bytY[1] - 64);
                if (bytY[1] >= (byte)161 && bytY[1] <= (byte)254) iReturn = (int)(bytY[0] - 161) * 157 + 63 + (int)(bytY[1] - 161);
            }
            return iReturn;
        }
    }
}
