/*
 * Loads the item table from a byte buffer and answers most of the game's questions about an item
 * ID. LoadDataFromBytes sets the read-decrypt parameters, parses records one after another and
 * stores each COneItemData in DataMap keyed by its ID. Most accessors and Is... tests go through
 * GetOneItem, which keeps the two most recent results in a small cache that they all share, and
 * then read one field of the record such as Kind, FitType, SpecialAbility, Level or a bit of
 * Restrict. Many other tests only compare the raw ID with fixed ID lists and work before any data
 * is loaded. Start also builds two hand-made tables describing shop-weapon upgrade chains, which
 * ShopWeaponBeatLv and HasNextBeatLv read.
 */
using System;
using System.Linq;
using Game.Utility.Data;
using Game.Const;
using Game.Type;
using Game.Download;
using System.Collections.Generic;

namespace Game.Data
{
    public class CItemDataManager : CDataBehaviour_Bytes
    {
        /// <summary>
        /// These three values and ItemDataBias are passed together to gDataFunc.SetReadDecrypt at
        /// the start of every LoadDataFromBytes call; nothing else in the class reads them.
        /// </summary>
        const byte ByteCRC = 0x9A;         // 检验码: 154
        const ushort WordCRC = 0xEFC3;    // 检验码: 61379
        const int IntegerCRC = 0xB80FE34;  // 检验码: 193000628
        /// <summary>
        /// Fourth argument to SetReadDecrypt, after the three check values above.
        /// </summary>
        const byte ItemDataBias = 9;

        public override string DataFileName { get { return "Item.Dat"; } }
        protected override FuncAfterDownloadDo FKeepDnlRecMethod { get { return null; } }

        /// <summary>
        /// Two-slot cache for GetOneItem: LastUsedItem2 holds the most recent hit and LastUsedItem1
        /// the one before it. A slot whose ID is 0 never counts as a hit, so the cache acts as
        /// empty until real lookups fill it.
        /// </summary>
        private COneItemData LastUsedItem1;
        private COneItemData LastUsedItem2;

        /// <summary>
        /// This dictionary was created manually for shopweapon only.
        /// </summary>
        private Dictionary<int, byte> m_ShopWeaponBeatLvList = new Dictionary<int, byte>();
        /// <summary>
        /// Partner of m_ShopWeaponBeatLvList. It maps a chain member's ID to the ID of the next
        /// weapon in the same chain. The last weapon of each chain is not a key here, and that
        /// absence is exactly what HasNextBeatLv reports.
        /// </summary>
        private Dictionary<int, int> m_ShopWwaponNextLvID = new Dictionary<int, int>();
        #region 道具使用者
        /// <summary>
        /// Values returned by IsForgetItem. A result of 0 there means the ID belongs to neither
        /// group.
        /// </summary>
        public const byte C_PlayerUseForgetItem=1; //玩家使用及忘技道具
        public const byte C_FNpcUseForgetItem=101;//一般NPC 使用 知识道具
        #endregion

        /// <summary>
        /// Does no setup of its own; the upgrade tables and a fresh DataMap are only created in
        /// Start.
        /// </summary>
        public CItemDataManager()
        {
        }

        /// <summary>
        /// Builds both shop-weapon tables, then replaces DataMap with a new empty dictionary, so
        /// any records stored before this point are dropped. Data is loaded here only when
        /// WL.IsDeveUseEditorData is set; otherwise DataMap stays empty until LoadDataFromBytes
        /// runs.
        /// </summary>
        void Start()
        {
            /*
             * Attack
             */

            //One-Handed Melee
            m_ShopWeaponBeatLvList.Clear();
            // Both tables are cleared first because Dictionary.Add throws ArgumentException for a
            // key that is already present. Without the clears, a second run of Start would fail at
            // its first Add.
            m_ShopWwaponNextLvID.Clear();

            // Each block describes one weapon chain. The tier dictionary gives every member its
            // level, starting at 0, and the next-ID dictionary links each member to the one after
            // it. Chain order comes from these entries, not from numeric ID order: 11110 at tier 4
            // is followed by 11048 at tier 5.
            m_ShopWeaponBeatLvList.Add(11101, 0);
            m_ShopWeaponBeatLvList.Add(11103, 1);
            m_ShopWeaponBeatLvList.Add(11105, 2);
            m_ShopWeaponBeatLvList.Add(11107, 3);
            m_ShopWeaponBeatLvList.Add(11110, 4);
            m_ShopWeaponBeatLvList.Add(11048, 5);
            m_ShopWeaponBeatLvList.Add(11117, 6);
            m_ShopWeaponBeatLvList.Add(11130, 7);
            m_ShopWeaponBeatLvList.Add(11133, 8);
            m_ShopWeaponBeatLvList.Add(11138, 9);
            m_ShopWeaponBeatLvList.Add(11146, 10);

            // Ten links for eleven tiers. 11146 at tier 10 is not a key, so HasNextBeatLv(11146)
            // is false while ShopWeaponBeatLv(11146) returns 10.
            m_ShopWwaponNextLvID.Add(11101, 11103);   // galehook
            m_ShopWwaponNextLvID.Add(11103, 11105);   // ironstangpear
            m_ShopWwaponNextLvID.Add(11105, 11107);   // railstang
            m_ShopWwaponNextLvID.Add(11107, 11110);   // kiserubaton
            m_ShopWwaponNextLvID.Add(11110, 11048);   // kiserubatonN
            m_ShopWwaponNextLvID.Add(11048, 11117);   // divingkiserubaton
            m_ShopWwaponNextLvID.Add(11117, 11130);   // rockkiseruhook
            m_ShopWwaponNextLvID.Add(11130, 11133);   // burstkiseruhook
            m_ShopWwaponNextLvID.Add(11133, 11138);   // sweepkiseruhook
            m_ShopWwaponNextLvID.Add(11138, 11146);   // austriaketer

            // Second chain with the same layout, running from 11102 at tier 0 to 11147 at tier 10,
            // with 11050 placed at tier 5 between 11111 and 11118.
            m_ShopWeaponBeatLvList.Add(11102, 0);
            m_ShopWeaponBeatLvList.Add(11104, 1);
            m_ShopWeaponBeatLvList.Add(11106, 2);
            m_ShopWeaponBeatLvList.Add(11108, 3);
            m_ShopWeaponBeatLvList.Add(11111, 4);
            m_ShopWeaponBeatLvList.Add(11050, 5);
            m_ShopWeaponBeatLvList.Add(11118, 6);
            m_ShopWeaponBeatLvList.Add(11131, 7);
            m_ShopWeaponBeatLvList.Add(11134, 8);
            m_ShopWeaponBeatLvList.Add(11139, 9);
            m_ShopWeaponBeatLvList.Add(11147, 10);

            m_ShopWwaponNextLvID.Add(11102, 11104);   // vistaloke
            m_ShopWwaponNextLvID.Add(11104, 11106);   // charcoalloke
            m_ShopWwaponNextLvID.Add(11106, 11108);   // redoakloke
            m_ShopWwaponNextLvID.Add(11108, 11111);   // sevandonavine
            m_ShopWwaponNextLvID.Add(11111, 11050);   // sevandonavineN
            m_ShopWwaponNextLvID.Add(11050, 11118);   // gloamingnavine
            m_ShopWwaponNextLvID.Add(11118, 11131);   // teethloke
            m_ShopWwaponNextLvID.Add(11131, 11134);   // spikedloke
            m_ShopWwaponNextLvID.Add(11134, 11139);   // skullloke
            m_ShopWwaponNextLvID.Add(11139, 11147);   // boaconstrictor

            // Tier 6 of this chain is 12504, outside the numeric run of its neighbours. The links
            // below therefore go 12082 → 12504 → 12093.
            m_ShopWeaponBeatLvList.Add(12072, 0);
            m_ShopWeaponBeatLvList.Add(12074, 1);
            m_ShopWeaponBeatLvList.Add(12076, 2);
            m_ShopWeaponBeatLvList.Add(12078, 3);
            m_ShopWeaponBeatLvList.Add(12080, 4);
            m_ShopWeaponBeatLvList.Add(12082, 5);
            m_ShopWeaponBeatLvList.Add(12504, 6);
            m_ShopWeaponBeatLvList.Add(12093, 7);
            m_ShopWeaponBeatLvList.Add(12096, 8);
            m_ShopWeaponBeatLvList.Add(12099, 9);
            m_ShopWeaponBeatLvList.Add(12116, 10);

            m_ShopWwaponNextLvID.Add(12072, 12074);   // woodpeckerspearhead
            m_ShopWwaponNextLvID.Add(12074, 12076);   // goldloopresonite
            m_ShopWwaponNextLvID.Add(12076, 12078);   // redoakhalbred
            m_ShopWwaponNextLvID.Add(12078, 12080);   // partizandhalbert
            m_ShopWwaponNextLvID.Add(12080, 12082);   // victoriahalbert
            m_ShopWwaponNextLvID.Add(12082, 12504);   // mystbolpalberd
            m_ShopWwaponNextLvID.Add(12504, 12093);   // ironsharpperpalberd
            m_ShopWwaponNextLvID.Add(12093, 12096);   // deftpolearm
            m_ShopWwaponNextLvID.Add(12096, 12099);   // doubletwiceaxepolearm
            m_ShopWwaponNextLvID.Add(12099, 12116);   // bigpolearm

            m_ShopWeaponBeatLvList.Add(12073, 0);
            m_ShopWeaponBeatLvList.Add(12075, 1);
            m_ShopWeaponBeatLvList.Add(12077, 2);
            m_ShopWeaponBeatLvList.Add(12079, 3);
            m_ShopWeaponBeatLvList.Add(12081, 4);
            m_ShopWeaponBeatLvList.Add(12083, 5);
            m_ShopWeaponBeatLvList.Add(12505, 6);
            m_ShopWeaponBeatLvList.Add(12094, 7);
            m_ShopWeaponBeatLvList.Add(12097, 8);
            m_ShopWeaponBeatLvList.Add(12100, 9);
            m_ShopWeaponBeatLvList.Add(12117, 10);

            m_ShopWwaponNextLvID.Add(12073, 12075);   // steelknotcop
            m_ShopWwaponNextLvID.Add(12075, 12077);   // busterresonite
            m_ShopWwaponNextLvID.Add(12077, 12079);   // firecracker
            m_ShopWwaponNextLvID.Add(12079, 12081);   // soniccascade
            m_ShopWwaponNextLvID.Add(12081, 12083);   // frigidglacer
            m_ShopWwaponNextLvID.Add(12083, 12505);   // lunaprism
            m_ShopWwaponNextLvID.Add(12505, 12094);   // deepruby
            m_ShopWwaponNextLvID.Add(12094, 12097);   // unstoppableruby
            m_ShopWwaponNextLvID.Add(12097, 12100);   // surpassingruby
            m_ShopWwaponNextLvID.Add(12100, 12117);   // abandoningrubylancecop

            // Same eleven-tier layout; 14085 at tier 4 links to 14120 at tier 5, and 14161 at tier
            // 10 ends the chain.
            m_ShopWeaponBeatLvList.Add(14076, 0);
            m_ShopWeaponBeatLvList.Add(14079, 1);
            m_ShopWeaponBeatLvList.Add(14081, 2);
            m_ShopWeaponBeatLvList.Add(14083, 3);
            m_ShopWeaponBeatLvList.Add(14085, 4);
            m_ShopWeaponBeatLvList.Add(14120, 5);
            m_ShopWeaponBeatLvList.Add(14122, 6);
            m_ShopWeaponBeatLvList.Add(14131, 7);
            m_ShopWeaponBeatLvList.Add(14136, 8);
            m_ShopWeaponBeatLvList.Add(14144, 9);
            m_ShopWeaponBeatLvList.Add(14161, 10);

            m_ShopWwaponNextLvID.Add(14076, 14079);    // lightpole
            m_ShopWwaponNextLvID.Add(14079, 14081);    // resonitespear
            m_ShopWwaponNextLvID.Add(14081, 14083);    // scarletcascade
            m_ShopWwaponNextLvID.Add(14083, 14085);    // vioroseprime
            m_ShopWwaponNextLvID.Add(14085, 14120);    // vioroseprimeN
            m_ShopWwaponNextLvID.Add(14120, 14122);    // matafeather
            m_ShopWwaponNextLvID.Add(14122, 14131);    // darkfeather
            m_ShopWwaponNextLvID.Add(14131, 14136);    // beeslance
            m_ShopWwaponNextLvID.Add(14136, 14144);    // hornetslance
            m_ShopWwaponNextLvID.Add(14144, 14161);    // firecracklance

            m_ShopWeaponBeatLvList.Add(14078, 0);
            m_ShopWeaponBeatLvList.Add(14080, 1);
            m_ShopWeaponBeatLvList.Add(14082, 2);
            m_ShopWeaponBeatLvList.Add(14084, 3);
            m_ShopWeaponBeatLvList.Add(14086, 4);
            m_ShopWeaponBeatLvList.Add(14121, 5);
            m_ShopWeaponBeatLvList.Add(14123, 6);
            m_ShopWeaponBeatLvList.Add(14132, 7);
            m_ShopWeaponBeatLvList.Add(14137, 8);
            m_ShopWeaponBeatLvList.Add(14145, 9);
            m_ShopWeaponBeatLvList.Add(14162, 10);

            m_ShopWwaponNextLvID.Add(14078, 14080);    // spikedblocklance
            m_ShopWwaponNextLvID.Add(14080, 14082);    // bloodkillercrimsonlance
            m_ShopWwaponNextLvID.Add(14082, 14084);    // doubletwicepearllance
            m_ShopWwaponNextLvID.Add(14084, 14086);    // crimsonbowmorelance
            m_ShopWwaponNextLvID.Add(14086, 14121);    // crimsonbowmorelanceN
            m_ShopWwaponNextLvID.Add(14121, 14123);    // curvethorn
            m_ShopWwaponNextLvID.Add(14123, 14132);    // jaggedthorn
            m_ShopWwaponNextLvID.Add(14132, 14137);    // penetratingthorn
            m_ShopWwaponNextLvID.Add(14137, 14145);    // puredistrust
            m_ShopWwaponNextLvID.Add(14145, 14162);    // extremedistrustlance

            // A shorter chain of five tiers, 18063 at 0 to 18069 at 4, so its highest level is 4
            // rather than 10 and 18069 has no link.
            m_ShopWeaponBeatLvList.Add(18063, 0);
            m_ShopWeaponBeatLvList.Add(18066, 1);
            m_ShopWeaponBeatLvList.Add(18067, 2);
            m_ShopWeaponBeatLvList.Add(18068, 3);
            m_ShopWeaponBeatLvList.Add(18069, 4);

            m_ShopWwaponNextLvID.Add(18063, 18066); // tabaxi
            m_ShopWwaponNextLvID.Add(18066, 18067); // tomtom
            m_ShopWwaponNextLvID.Add(18067, 18068); // teppotishigenaga
            m_ShopWwaponNextLvID.Add(18068, 18069); // bozu

            // Seven tiers whose IDs do not rise: 13063 at tier 2 is followed by 13060, then 13068
            // and 13059. Code walking this chain has to follow m_ShopWwaponNextLvID and must not
            // sort the IDs.
            m_ShopWeaponBeatLvList.Add(13061, 0);
            m_ShopWeaponBeatLvList.Add(13062, 1);
            m_ShopWeaponBeatLvList.Add(13063, 2);
            m_ShopWeaponBeatLvList.Add(13060, 3);
            m_ShopWeaponBeatLvList.Add(13068, 4);
            m_ShopWeaponBeatLvList.Add(13059, 5);
            m_ShopWeaponBeatLvList.Add(13069, 6);

            m_ShopWwaponNextLvID.Add(13061, 13062);   // cooperprayerena
            m_ShopWwaponNextLvID.Add(13062, 13063);   // prayermaceroseena
            m_ShopWwaponNextLvID.Add(13063, 13060);   // prayermacerubyena
            m_ShopWwaponNextLvID.Add(13060, 13068);   // awlprayeremoena
            m_ShopWwaponNextLvID.Add(13068, 13059);   // clubena
            m_ShopWwaponNextLvID.Add(13059, 13069);   // sapena

            /*
             * Bow
             */

            m_ShopWeaponBeatLvList.Add(22135, 0);
            m_ShopWeaponBeatLvList.Add(22163, 1);
            m_ShopWeaponBeatLvList.Add(22171, 2);
            m_ShopWeaponBeatLvList.Add(22175, 3);
            m_ShopWeaponBeatLvList.Add(22210, 4);
            m_ShopWeaponBeatLvList.Add(22216, 5);
            m_ShopWeaponBeatLvList.Add(22223, 6);
            m_ShopWeaponBeatLvList.Add(22240, 7);
            m_ShopWeaponBeatLvList.Add(22246, 8);
            m_ShopWeaponBeatLvList.Add(22250, 9);
            m_ShopWeaponBeatLvList.Add(22507, 10);

            m_ShopWwaponNextLvID.Add(22135, 22163);    // ashyarch
            m_ShopWwaponNextLvID.Add(22163, 22171);    // whitearch
            m_ShopWwaponNextLvID.Add(22171, 22175);    // kiserutatearch
            m_ShopWwaponNextLvID.Add(22175, 22210);    // branchatearch
            m_ShopWwaponNextLvID.Add(22210, 22216);    // larcharch
            m_ShopWwaponNextLvID.Add(22216, 22223);    // haloarch
            m_ShopWwaponNextLvID.Add(22223, 22240);    // goodmemoryarch
            m_ShopWwaponNextLvID.Add(22240, 22246);    // needlerearch
            m_ShopWwaponNextLvID.Add(22246, 22250);    // mysteriousarch
            m_ShopWwaponNextLvID.Add(22250, 22507);    // illusorybowgun

            // Seven-tier chain from 22157 to 22220; its top tier is 6 and 22220 has no next link.
            m_ShopWeaponBeatLvList.Add(22157, 0);
            m_ShopWeaponBeatLvList.Add(22160, 1);
            m_ShopWeaponBeatLvList.Add(22168, 2);
            m_ShopWeaponBeatLvList.Add(22172, 3);
            m_ShopWeaponBeatLvList.Add(22207, 4);
            m_ShopWeaponBeatLvList.Add(22213, 5);
            m_ShopWeaponBeatLvList.Add(22220, 6);

            m_ShopWwaponNextLvID.Add(22157, 22160);    // ashygun
            m_ShopWwaponNextLvID.Add(22160, 22168);    // whitegun
            m_ShopWwaponNextLvID.Add(22168, 22172);    // kiserutategun
            m_ShopWwaponNextLvID.Add(22172, 22207);    // branchategun
            m_ShopWwaponNextLvID.Add(22207, 22213);    // largun
            m_ShopWwaponNextLvID.Add(22213, 22220);    // halogun

            m_ShopWeaponBeatLvList.Add(22158, 0);
            m_ShopWeaponBeatLvList.Add(22161, 1);
            m_ShopWeaponBeatLvList.Add(22169, 2);
            m_ShopWeaponBeatLvList.Add(22173, 3);
            m_ShopWeaponBeatLvList.Add(22208, 4);
            m_ShopWeaponBeatLvList.Add(22214, 5);
            m_ShopWeaponBeatLvList.Add(22221, 6);
            m_ShopWeaponBeatLvList.Add(22238, 7);
            m_ShopWeaponBeatLvList.Add(22244, 8);
            m_ShopWeaponBeatLvList.Add(22248, 9);
            m_ShopWeaponBeatLvList.Add(22505, 10);

            m_ShopWwaponNextLvID.Add(22158, 22161);    // ashylance
            m_ShopWwaponNextLvID.Add(22161, 22169);    // whitelance
            m_ShopWwaponNextLvID.Add(22169, 22173);    // kiserutatelance
            m_ShopWwaponNextLvID.Add(22173, 22208);    // branchatelance
            m_ShopWwaponNextLvID.Add(22208, 22214);    // largelance
            m_ShopWwaponNextLvID.Add(22214, 22221);    // haloance
            m_ShopWwaponNextLvID.Add(22221, 22238);    // goodmemorylance
            m_ShopWwaponNextLvID.Add(22238, 22244);    // needlerlance
            m_ShopWwaponNextLvID.Add(22244, 22248);    // mysteriouslance
            m_ShopWwaponNextLvID.Add(22248, 22505);    // illusorylancebow

            m_ShopWeaponBeatLvList.Add(22159, 0);
            m_ShopWeaponBeatLvList.Add(22162, 1);
            m_ShopWeaponBeatLvList.Add(22170, 2);
            m_ShopWeaponBeatLvList.Add(22174, 3);
            m_ShopWeaponBeatLvList.Add(22209, 4);
            m_ShopWeaponBeatLvList.Add(22215, 5);
            m_ShopWeaponBeatLvList.Add(22222, 6);
            m_ShopWeaponBeatLvList.Add(22239, 7);
            m_ShopWeaponBeatLvList.Add(22245, 8);
            m_ShopWeaponBeatLvList.Add(22249, 9);
            m_ShopWeaponBeatLvList.Add(22506, 10);

            m_ShopWwaponNextLvID.Add(22159, 22162);    // ashybow
            m_ShopWwaponNextLvID.Add(22162, 22170);    // whitebow
            m_ShopWwaponNextLvID.Add(22170, 22174);    // kiserutatebow
            m_ShopWwaponNextLvID.Add(22174, 22209);    // branchatebow
            m_ShopWwaponNextLvID.Add(22209, 22215);    // largebow
            m_ShopWwaponNextLvID.Add(22215, 22222);    // halobow
            m_ShopWwaponNextLvID.Add(22222, 22239);    // goodmemorybow
            m_ShopWwaponNextLvID.Add(22239, 22245);    // needlerbow
            m_ShopWwaponNextLvID.Add(22245, 22249);    // mysteriousbow
            m_ShopWwaponNextLvID.Add(22249, 22506);    // illusorybow

            // After 25222 at tier 3 the IDs jump to 25589 at tier 4, and the links keep stepping
            // one tier at a time up to 25633 at tier 10.
            m_ShopWeaponBeatLvList.Add(25191, 0);
            m_ShopWeaponBeatLvList.Add(25204, 1);
            m_ShopWeaponBeatLvList.Add(25212, 2);
            m_ShopWeaponBeatLvList.Add(25222, 3);
            m_ShopWeaponBeatLvList.Add(25589, 4);
            m_ShopWeaponBeatLvList.Add(25592, 5);
            m_ShopWeaponBeatLvList.Add(25605, 6);
            m_ShopWeaponBeatLvList.Add(25611, 7);
            m_ShopWeaponBeatLvList.Add(25614, 8);
            m_ShopWeaponBeatLvList.Add(25621, 9);
            m_ShopWeaponBeatLvList.Add(25633, 10);

            m_ShopWwaponNextLvID.Add(25191, 25204);      // geminiduoarch
            m_ShopWwaponNextLvID.Add(25204, 25212);      // dizzieyesarch
            m_ShopWwaponNextLvID.Add(25212, 25222);      // sparklestararch
            m_ShopWwaponNextLvID.Add(25222, 25589);      // supernovaarch
            m_ShopWwaponNextLvID.Add(25589, 25592);
            m_ShopWwaponNextLvID.Add(25592, 25605);
            m_ShopWwaponNextLvID.Add(25605, 25611);
            m_ShopWwaponNextLvID.Add(25611, 25614);
            m_ShopWwaponNextLvID.Add(25614, 25621);
            m_ShopWwaponNextLvID.Add(25621, 25633);

            m_ShopWeaponBeatLvList.Add(25192, 0);
            m_ShopWeaponBeatLvList.Add(25205, 1);
            m_ShopWeaponBeatLvList.Add(25213, 2);
            m_ShopWeaponBeatLvList.Add(25223, 3);
            m_ShopWeaponBeatLvList.Add(25590, 4);
            m_ShopWeaponBeatLvList.Add(25593, 5);
            m_ShopWeaponBeatLvList.Add(25606, 6);
            m_ShopWeaponBeatLvList.Add(25612, 7);
            m_ShopWeaponBeatLvList.Add(25615, 8);
            m_ShopWeaponBeatLvList.Add(25622, 9);
            m_ShopWeaponBeatLvList.Add(25634, 10);

            m_ShopWwaponNextLvID.Add(25192, 25205);      // geminiduogun
            m_ShopWwaponNextLvID.Add(25205, 25213);      // dizzieyesgun
            m_ShopWwaponNextLvID.Add(25213, 25223);      // sparklestargun
            m_ShopWwaponNextLvID.Add(25223, 25590);      // supernovagun
            m_ShopWwaponNextLvID.Add(25590, 25593);
            m_ShopWwaponNextLvID.Add(25593, 25606);
            m_ShopWwaponNextLvID.Add(25606, 25612);
            m_ShopWwaponNextLvID.Add(25612, 25615);
            m_ShopWwaponNextLvID.Add(25615, 25622);
            m_ShopWwaponNextLvID.Add(25622, 25634);

            // Seven-tier chain from 25215 to 25607; its top tier is 6.
            m_ShopWeaponBeatLvList.Add(25215, 0);
            m_ShopWeaponBeatLvList.Add(25216, 1);
            m_ShopWeaponBeatLvList.Add(25217, 2);
            m_ShopWeaponBeatLvList.Add(25224, 3);
            m_ShopWeaponBeatLvList.Add(25591, 4);
            m_ShopWeaponBeatLvList.Add(25595, 5);
            m_ShopWeaponBeatLvList.Add(25607, 6);

            m_ShopWwaponNextLvID.Add(25215, 25216);      // geminiduolance
            m_ShopWwaponNextLvID.Add(25216, 25217);      // dizzieyeslance
            m_ShopWwaponNextLvID.Add(25217, 25224);      // sparklestarlance
            m_ShopWwaponNextLvID.Add(25224, 25591);      // supernovalance
            m_ShopWwaponNextLvID.Add(25591, 25595);
            m_ShopWwaponNextLvID.Add(25595, 25607);

            /*
             * Shuriken
             */

            m_ShopWeaponBeatLvList.Add(15050, 0);
            m_ShopWeaponBeatLvList.Add(15053, 1);
            m_ShopWeaponBeatLvList.Add(15054, 2);
            m_ShopWeaponBeatLvList.Add(15055, 3);
            m_ShopWeaponBeatLvList.Add(15056, 4);
            m_ShopWeaponBeatLvList.Add(15057, 5);
            m_ShopWeaponBeatLvList.Add(15058, 6);
            m_ShopWeaponBeatLvList.Add(15060, 7);
            m_ShopWeaponBeatLvList.Add(15061, 8);
            m_ShopWeaponBeatLvList.Add(15063, 9);
            m_ShopWeaponBeatLvList.Add(15066, 10);

            // Every key sits one tier below its value. For example, 15058 at tier 6 links to 15060
            // at tier 7, and 15066 at tier 10 has no link.
            m_ShopWwaponNextLvID.Add(15050, 15053);     // delicateannulus
            m_ShopWwaponNextLvID.Add(15053, 15054);     // dissectannulus
            m_ShopWwaponNextLvID.Add(15054, 15055);     // starannulus
            m_ShopWwaponNextLvID.Add(15055, 15056);     // moonannulus
            m_ShopWwaponNextLvID.Add(15056, 15057);     // purpleannulus
            m_ShopWwaponNextLvID.Add(15057, 15058);     // redannulus
            m_ShopWwaponNextLvID.Add(15058, 15060);     // blueannulus
            m_ShopWwaponNextLvID.Add(15060, 15061);     // yellowannulus
            m_ShopWwaponNextLvID.Add(15061, 15063);     // greenannulus
            m_ShopWwaponNextLvID.Add(15063, 15066);     // orangeannulus

            /*
             * Magic
             */
            m_ShopWeaponBeatLvList.Add(21174, 0);
            m_ShopWeaponBeatLvList.Add(21175, 1);
            m_ShopWeaponBeatLvList.Add(21209, 2);
            m_ShopWeaponBeatLvList.Add(21210, 3);
            m_ShopWeaponBeatLvList.Add(21211, 4);
            m_ShopWeaponBeatLvList.Add(21212, 5);
            m_ShopWeaponBeatLvList.Add(21223, 6);
            m_ShopWeaponBeatLvList.Add(21283, 7);

            // Eight tiers, 21174 at 0 to 21283 at 7; 21283 is the chain end.
            m_ShopWwaponNextLvID.Add(21174, 21175);     // staff
            m_ShopWwaponNextLvID.Add(21175, 21209);     // clubstaff
            m_ShopWwaponNextLvID.Add(21209, 21210);     // wickerstaff
            m_ShopWwaponNextLvID.Add(21210, 21211);     // guardianstaff
            m_ShopWwaponNextLvID.Add(21211, 21212);     // starstaff
            m_ShopWwaponNextLvID.Add(21212, 21223);     // mithrilstaff
            m_ShopWwaponNextLvID.Add(21223, 21283);     // intensorstaff

            // Eight tiers, 21213 at 0 to 21284 at 7, linked in the same one-step way.
            m_ShopWeaponBeatLvList.Add(21213, 0);
            m_ShopWeaponBeatLvList.Add(21214, 1);
            m_ShopWeaponBeatLvList.Add(21215, 2);
            m_ShopWeaponBeatLvList.Add(21216, 3);
            m_ShopWeaponBeatLvList.Add(21217, 4);
            m_ShopWeaponBeatLvList.Add(21218, 5);
            m_ShopWeaponBeatLvList.Add(21224, 6);
            m_ShopWeaponBeatLvList.Add(21284, 7);

            m_ShopWwaponNextLvID.Add(21213, 21214);     // mace
            m_ShopWwaponNextLvID.Add(21214, 21215);     // ballmace
            m_ShopWwaponNextLvID.Add(21215, 21216);     // woodmace
            m_ShopWwaponNextLvID.Add(21216, 21217);     // defendermace
            m_ShopWwaponNextLvID.Add(21217, 21218);     // starmace
            m_ShopWwaponNextLvID.Add(21218, 21224);     // mithrilmace
            m_ShopWwaponNextLvID.Add(21224, 21284);     // intensormace

            // 25207 at tier 0 links straight to 25599 at tier 1, and from there the chain climbs
            // to 25635 at tier 10.
            m_ShopWeaponBeatLvList.Add(25207, 0);
            m_ShopWeaponBeatLvList.Add(25599, 1);
            m_ShopWeaponBeatLvList.Add(25600, 2);
            m_ShopWeaponBeatLvList.Add(25601, 3);
            m_ShopWeaponBeatLvList.Add(25602, 4);
            m_ShopWeaponBeatLvList.Add(25603, 5);
            m_ShopWeaponBeatLvList.Add(25608, 6);
            m_ShopWeaponBeatLvList.Add(25613, 7);
            m_ShopWeaponBeatLvList.Add(25616, 8);
            m_ShopWeaponBeatLvList.Add(25623, 9);
            m_ShopWeaponBeatLvList.Add(25635, 10);

            m_ShopWwaponNextLvID.Add(25207, 25599);     // sunflowerstaff
            m_ShopWwaponNextLvID.Add(25599, 25600);
            m_ShopWwaponNextLvID.Add(25600, 25601);
            m_ShopWwaponNextLvID.Add(25601, 25602);
            m_ShopWwaponNextLvID.Add(25602, 25603);
            m_ShopWwaponNextLvID.Add(25603, 25608);
            m_ShopWwaponNextLvID.Add(25608, 25613);
            m_ShopWwaponNextLvID.Add(25613, 25616);
            m_ShopWwaponNextLvID.Add(25616, 25623);
            m_ShopWwaponNextLvID.Add(25623, 25635);

            // Eleven tiers with nearly consecutive IDs, 12101 to 12110 and then 12115 at tier 10.
            m_ShopWeaponBeatLvList.Add(12101, 0);
            m_ShopWeaponBeatLvList.Add(12102, 1);
            m_ShopWeaponBeatLvList.Add(12103, 2);
            m_ShopWeaponBeatLvList.Add(12104, 3);
            m_ShopWeaponBeatLvList.Add(12105, 4);
            m_ShopWeaponBeatLvList.Add(12106, 5);
            m_ShopWeaponBeatLvList.Add(12107, 6);
            m_ShopWeaponBeatLvList.Add(12108, 7);
            m_ShopWeaponBeatLvList.Add(12109, 8);
            m_ShopWeaponBeatLvList.Add(12110, 9);
            m_ShopWeaponBeatLvList.Add(12115, 10);

            m_ShopWwaponNextLvID.Add(12101, 12102);     // sapiawhet
            m_ShopWwaponNextLvID.Add(12102, 12103);     // babyring
            m_ShopWwaponNextLvID.Add(12103, 12104);     // prenial
            m_ShopWwaponNextLvID.Add(12104, 12105);     // grownring
            m_ShopWwaponNextLvID.Add(12105, 12106);     // prenialN
            m_ShopWwaponNextLvID.Add(12106, 12107);     // prismring
            m_ShopWwaponNextLvID.Add(12107, 12108);     // poxring
            m_ShopWwaponNextLvID.Add(12108, 12109);     // turquoisering
            m_ShopWwaponNextLvID.Add(12109, 12110);     // golddollar
            m_ShopWwaponNextLvID.Add(12110, 12115);     // blackgorsedollar

            // Tier 0 is 25658 and tier 1 jumps to 25662; the remaining tiers are consecutive up to
            // 25671.
            m_ShopWeaponBeatLvList.Add(25658, 0);
            m_ShopWeaponBeatLvList.Add(25662, 1);
            m_ShopWeaponBeatLvList.Add(25663, 2);
            m_ShopWeaponBeatLvList.Add(25664, 3);
            m_ShopWeaponBeatLvList.Add(25665, 4);
            m_ShopWeaponBeatLvList.Add(25666, 5);
            m_ShopWeaponBeatLvList.Add(25667, 6);
            m_ShopWeaponBeatLvList.Add(25668, 7);
            m_ShopWeaponBeatLvList.Add(25669, 8);
            m_ShopWeaponBeatLvList.Add(25670, 9);
            m_ShopWeaponBeatLvList.Add(25671, 10);

            m_ShopWwaponNextLvID.Add(25658, 25662);     // contract
            m_ShopWwaponNextLvID.Add(25662, 25663);     // letter1
            m_ShopWwaponNextLvID.Add(25663, 25664);     // letter2
            m_ShopWwaponNextLvID.Add(25664, 25665);     // letter3
            m_ShopWwaponNextLvID.Add(25665, 25666);     // letter4
            m_ShopWwaponNextLvID.Add(25666, 25667);     // letter5
            m_ShopWwaponNextLvID.Add(25667, 25668);     // letter6
            m_ShopWwaponNextLvID.Add(25668, 25669);     // letter7
            m_ShopWwaponNextLvID.Add(25669, 25670);     // letter8
            m_ShopWwaponNextLvID.Add(25670, 25671);     // letterm

            // 25659 at tier 0 links to 25672, followed by consecutive IDs up to 25681 at tier 10.
            m_ShopWeaponBeatLvList.Add(25659, 0);
            m_ShopWeaponBeatLvList.Add(25672, 1);
            m_ShopWeaponBeatLvList.Add(25673, 2);
            m_ShopWeaponBeatLvList.Add(25674, 3);
            m_ShopWeaponBeatLvList.Add(25675, 4);
            m_ShopWeaponBeatLvList.Add(25676, 5);
            m_ShopWeaponBeatLvList.Add(25677, 6);
            m_ShopWeaponBeatLvList.Add(25678, 7);
            m_ShopWeaponBeatLvList.Add(25679, 8);
            m_ShopWeaponBeatLvList.Add(25680, 9);
            m_ShopWeaponBeatLvList.Add(25681, 10);

            m_ShopWwaponNextLvID.Add(25659, 25672);     // pascal1
            m_ShopWwaponNextLvID.Add(25672, 25673);     // pascal2
            m_ShopWwaponNextLvID.Add(25673, 25674);     // pascal3
            m_ShopWwaponNextLvID.Add(25674, 25675);     // pascal4
            m_ShopWwaponNextLvID.Add(25675, 25676);     // pascal5
            m_ShopWwaponNextLvID.Add(25676, 25677);     // pascal6
            m_ShopWwaponNextLvID.Add(25677, 25678);     // pascal7
            m_ShopWwaponNextLvID.Add(25678, 25679);     // pascal8
            m_ShopWwaponNextLvID.Add(25679, 25680);     // pascal9
            m_ShopWwaponNextLvID.Add(25680, 25681);     // pascala

            // 25660 at tier 0 links to 25682, followed by consecutive IDs up to 25691 at tier 10.
            m_ShopWeaponBeatLvList.Add(25660, 0);
            m_ShopWeaponBeatLvList.Add(25682, 1);
            m_ShopWeaponBeatLvList.Add(25683, 2);
            m_ShopWeaponBeatLvList.Add(25684, 3);
            m_ShopWeaponBeatLvList.Add(25685, 4);
            m_ShopWeaponBeatLvList.Add(25686, 5);
            m_ShopWeaponBeatLvList.Add(25687, 6);
            m_ShopWeaponBeatLvList.Add(25688, 7);
            m_ShopWeaponBeatLvList.Add(25689, 8);
            m_ShopWeaponBeatLvList.Add(25690, 9);
            m_ShopWeaponBeatLvList.Add(25691, 10);

            m_ShopWwaponNextLvID.Add(25660, 25682);     // llivre1
            m_ShopWwaponNextLvID.Add(25682, 25683);     // llivre2
            m_ShopWwaponNextLvID.Add(25683, 25684);     // llivre3
            m_ShopWwaponNextLvID.Add(25684, 25685);     // llivre4
            m_ShopWwaponNextLvID.Add(25685, 25686);     // llivre5
            m_ShopWwaponNextLvID.Add(25686, 25687);     // llivre6
            m_ShopWwaponNextLvID.Add(25687, 25688);     // llivre7
            m_ShopWwaponNextLvID.Add(25688, 25689);     // llivre8
            m_ShopWwaponNextLvID.Add(25689, 25690);     // llivre9
            m_ShopWwaponNextLvID.Add(25690, 25691);     // llivrea

            // Records are keyed by ushort. HandleAddOne casts each ID to ushort, and GetOneItem
            // converts the requested int to UInt16 before it searches.
            DataMap = new DataDictionary<ushort, IGameDataStruct>();

            // This is the only place where Start loads data; in any other mode the dictionary
            // created above stays empty at this point.
            if (WL.IsDeveUseEditorData)
            {
                LoadLocalData(false);
            }
        }

        /// <summary>
        /// Adds one parsed record. A record with ID 0 is dropped silently. When the ID is already
        /// present, the stored record stays and the new one is only logged as a duplicate, so the
        /// first record in the buffer wins. With LogAllLoad set, each accepted record is logged
        /// together with its name.
        /// </summary>
        private void HandleAddOne(COneItemData cNew)
        {
            if (cNew.ID == 0)
                return;

            if (DataMap.ContainsKey(cNew.ID) == false)
            {
                DataMap.Add((ushort)cNew.ID, cNew);

                if (LogAllLoad)
                {
                    gDataFunc.Log(cNew.ID + " Name=" + cNew.Name.ToString(), false);
                }
            }
            else
            {
                gDataFunc.Log("Same ID Exists! ID=" + cNew.ID.ToString(), true);
            }
        }

        /// <summary>
        /// Sets the decryption parameters, then parses records back to back from
        /// sbAry_FCurrDataByte until position reaches BytesSize. Any exception is logged and turns
        /// the result into false, but records added before the failure remain in DataMap.
        /// </summary>
        public override bool LoadDataFromBytes()
        {
            try
            {
                gDataFunc.SetReadDecrypt(ByteCRC, WordCRC, IntegerCRC, ItemDataBias);

                int position = 0;
                while (position < BytesSize)
                {
                    // The COneItemData constructor reads one record and advances position through
                    // the ref argument. That advance is what moves the loop on: a record that left
                    // position unchanged would keep the loop from ending.
                    COneItemData cNew = new COneItemData(sbAry_FCurrDataByte, ref position);
                    HandleAddOne(cNew);
                }

                return true;
            }
            catch (Exception ex)
            {
                WL.DebugLog.AddErrLog(this, ex);
                return false;
            }
        }

        /// <summary>
        /// Looks up one record, checking the two cache slots before DataMap. Trace: a request for A
        /// that misses puts A in slot 2. A request for B moves A to slot 1 and B to slot 2. Asking
        /// for A again hits slot 1, the slots swap, and A is again the most recent. A miss returns
        /// default(COneItemData) and leaves the cache unchanged; callers test that result's ID
        /// against 0.
        /// </summary>
        public COneItemData GetOneItem(int iId)
        {
            // Convert.ToUInt16 throws OverflowException for an ID below 0 or above 65535, so such
            // IDs raise an exception here instead of returning the not-found record.
            UInt16 wey = Convert.ToUInt16(iId);
            // The ID != 0 test stops an unused slot from answering a request for ID 0.
            if (wey == LastUsedItem2.ID && LastUsedItem2.ID != 0)
            {
                return LastUsedItem2;
            }

            // A hit in the older slot is swapped forward, so both slots still hold distinct recent
            // items and the one just asked for becomes the newest.
            if (wey == LastUsedItem1.ID && LastUsedItem1.ID != 0)
            {
                COneItemData tmp = LastUsedItem2;
                LastUsedItem2 = LastUsedItem1;
                LastUsedItem1 = tmp;

                return LastUsedItem2;
            }

            // The null and Count tests let a lookup made before loading fall through to the
            // not-found result instead of throwing on a null dictionary.
            if (DataMap != null && DataMap.Count > 0 && DataMap.ContainsKey(wey))
            {
                LastUsedItem1 = LastUsedItem2;
                // The previous newest entry moves down to slot 1 and the old slot-1 entry is
                // discarded.
                LastUsedItem2 = (COneItemData)DataMap[wey];
                return (COneItemData)DataMap[wey];
            }

            return default(COneItemData);
        }

        /// <summary> 可能为0 所以通常用时需要检查前景BmpIndex是否可用 
        /// </summary>
        public int GetBmpIndex(int iID)
        {
            // Starts at 1000, which is what an ID missing from the table returns. A found item
            // returns its BoySGID, the same field that GetItemSmallPic reads.
            int iRtn = 1000;
            COneItemData cwey = GetOneItem(iID);

            if (cwey.ID != 0)
            {
                iRtn = cwey.BoySGID;
            }

            return iRtn;
        }

        /// <summary>
        /// 根据道具ID获得道具名称
        /// </summary>
        /// <param name="iID"></param>
        public String GetName(int iID)
        {
            // An unknown ID and a record with a null Name both produce an empty string, so callers
            // never receive null.
            return GetOneItem(iID).Name ?? string.Empty;
        }

        /// <summary>
        /// 根据npcmodeling 获得装备模组图片ID
        /// </summary>
        public UInt16 GetFNpcEquipPic(UInt16 uNpcID, UInt16 wPetModelingID, int iItemID)
        {
            // A non-zero pet modeling ID replaces the NPC ID, so the body kind comes from the
            // modeling entry. That NPC's BodyKind is then passed to GetEquipPic as its sex
            // argument and selects one of four picture fields.
            UInt16 wNpcPicID = 0;
            if (wPetModelingID > 0)
                uNpcID = wPetModelingID;

            COneNpcData nwwy = DataMgrs.NpcData.FindOne(uNpcID);
            wNpcPicID = GetEquipPic(nwwy.BodyKind, iItemID);

            return wNpcPicID;
        }

        /// <summary>
        /// 根据npcmodeling 获得装备染色代码
        /// </summary>
        public String GetFNpcEquipColor(UInt16 uItemID, UInt16 uNpcID, UInt16 wPetModelingID)
        {
            // Uses the same NPC-or-modeling choice as GetFNpcEquipPic, but here BodyKind selects
            // the colour column. The string comes from DataMgrs.ItemData.GetEquipColorTable, which
            // returns an empty string for a kind outside 1 to 4.
            Byte Kind;
            if (wPetModelingID > 0)
                uNpcID = wPetModelingID;
            COneNpcData nwwy = DataMgrs.NpcData.FindOne(uNpcID);
            String sColor = string.Empty;
            Kind = nwwy.BodyKind;
            sColor = DataMgrs.ItemData.GetEquipColorTable(uItemID, Kind);
            return sColor;
        }

        /// <summary> 图片资源
        /// </summary>
        /// <param name="sex"> 1..4</param>
        /// <returns>0</returns>
        public UInt16 GetEquipPic(Byte sex, int iItemID)
        {
            // Kinds 1 to 4 select BoyGID, GirlGID, BoyGID2 and GirlGID2 in that order. An unknown
            // item, or any other kind value such as 0 or 5, gives 0.
            COneItemData Item = GetOneItem(iItemID);

            if (Item.ID == 0)
                return 0;

            switch (sex)
            {
                case 1: //Kind 1..4
                    return Item.BoyGID;
                case 2:
                    return Item.GirlGID;
                case 3:
                    return Item.BoyGID2;
                case 4:
                    return Item.GirlGID2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// 根据iItemID本地数据表 获得图片ID
        /// </summary>
        public UInt16 GetBoyGID(int iItemID)
        {
            // Unlike GetEquipPic, this always reads the first picture field and ignores body kind;
            // an unknown ID gives 0.
            COneItemData Item = GetOneItem(iItemID);

            if (Item.ID == 0)
            {
                return 0;
            }

            return Item.BoyGID;
        }

        /// <summary>
        /// 根据iItemID本地数据表 获得图片ID
        /// </summary>
        public UInt16 GetLeftPicID(int iItemID)
        {
            // Returns PicLeftId, or 0 when the item is not in the table.
            COneItemData Item = GetOneItem(iItemID);

            if (Item.ID == 0)
            {
                return 0;
            }

            return Item.PicLeftId;
        }

        public UInt16 GetItemSmallPic(int iItemID)
        {
            // Returns BoySGID, or 0 for an unknown ID. SetSkillPic uses this value as both the
            // sprite name and the atlas key.
            COneItemData Item = GetOneItem(iItemID);

            if (Item.ID == 0)
                return 0;

            return Item.BoySGID;
        }

        public String GetEquipColorTable(int iItemID, Byte bySexKind)
        {
            // The kind must be 1 to 4 because it indexes the four colour arrays at kind - 1. Any
            // value outside that range returns an empty string before any lookup is made.
            if (bySexKind <= 0 || bySexKind > 4)
            {
                return string.Empty;
            }
            COneItemData Item = GetOneItem(iItemID);

            if (Item.ID <= 0)
                return string.Empty;
            else
            {
                // Each of the top, middle, bottom and weapon numbers is padded to nine digits and
                // the four are concatenated. For non-negative values the result is 36 characters:
                // 12, 0, 345 and 7 give 000000012000000000000000345000000007.
                return Item.TopColorNo[bySexKind - 1].ToString("000000000") + Item.MiddleColorNo[bySexKind - 1].ToString("000000000") + Item.BottomColorNo[bySexKind - 1].ToString("000000000") + Item.WeaponColorNo[bySexKind - 1].ToString("000000000");
            }
        }

        /// <summary> 单价 int
        /// </summary>
        /// <param name="iItemID">uint</param>
        public int GetPrice(int iItemID)
        {
            // This getter and the one-field getters after it make no not-found check. An unknown
            // ID yields the field read from the record that GetOneItem returns on a miss.
            return GetOneItem(iItemID).Price;
        }

        /// <summary> 等级 0..99
        /// </summary>
        /// <returns>0</returns>
        public Byte GetLevel(int iItemID)
        {
            return GetOneItem(iItemID).Level;
        }

        /// <summary>
        /// 装备位置 byte
        /// </summary>
        public Byte GetFitType(int iItemID)
        {
            return GetOneItem(iItemID).FitType;
        }

        /// <summary>
        ///  物品所属类型 _byte    
        /// </summary>
        /// <param name="iItemID"></param>
        /// <returns></returns>
        public Byte GetKind(int iItemID)
        {
            return GetOneItem(iItemID).Kind;
        }

        /// <summary> 特殊属性 ?
        /// </summary>
        /// <returns>0</returns>
        public Byte GetSpec(int iItemID)
        {
            return GetOneItem(iItemID).SpecialAbility;
        }
        public UInt16 GetPresentID(int iItemID)
        {
            return GetOneItem(iItemID).PresentID;
        }
        /// <summary>
        /// 道具可以使用的此数 _WORD
        /// </summary>
        /// <param name="iItemID"></param>
        /// <returns></returns>
        public UInt16 GetUseCount(int iItemID)
        {
            return GetOneItem(iItemID).UseCount;
        }

        /// <summary> 可以得到的紫色和黄金点数
        /// </summary>
        /// <returns>0</returns>
        public Int32 GetPurplePoint(int iItemID)
        {
            return GetOneItem(iItemID).PurplePoint;
        }

        /// <summary> 海闪光珠
        /// </summary>
        /// <param name="Id"></param>
        /// <returns>0</returns>
        public Byte IsFishingTool(UInt16 Id)
        {
            // Only SpecialAbility 107 counts, and the item's Level is the result, so a level-0
            // tool cannot be told apart from a non-tool. The second GetOneItem call for the same
            // ID is served from the cache.
            if (GetOneItem(Id).SpecialAbility == 107)
            {
                return GetOneItem(Id).Level;
            }
            return 0;
        }

        /// <summary>
        /// 戴拉之瞳
        /// </summary>
        /// <param name="ID"></param>
        public Boolean IsVictor(int ID)
        {

            // Pure ID comparison with no table lookup, so it gives the same answer before and
            // after loading.
            if (ID == 34165)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 返回商店道具的回收是否能改变状态，1给表示可入口能改变（不受经验影响）
        /// 0表示可入口不能改变，2表示不可入口
        /// </summary>
        /// <param name="uID"></param>
        public UInt16 GetRestrict(UInt16 uID)
        {
            // Restrict is also read as a bit field by IsCanCompound, IsBeRecycle,
            // IsCanSellEquipToNpc, IsCanSellItemToNpc, IsShopWeapon and IsCanPutInItemStall.
            return GetOneItem(uID).Restrict;
        }

        /// <summary> 表情道具：装载此道具后，就会产生说话的图片
        /// </summary>
        public Byte IsEmotionItem(UInt16 uID)
        {
            // Decided by ID alone; 34378 gives 1 and every other ID gives 0.
            if (uID == 34378)
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// 是否是紧急呼叫器
        /// </summary>
        public Boolean IsEmergency(UInt16 uID)
        {
            // Unlike the private int overload, this version returns false when 34164 is not in the
            // loaded table. Calls that pass a UInt16, as GetCanOverlap and IsShowUseCountItem do,
            // bind to this overload because it is an exact type match.
            Boolean bFlag = false;
            if (GetOneItem(uID).ID == 0)
                return bFlag;
            if (uID == 34164)
                bFlag = true;

            return bFlag;
        }

        public bool IsFillBottle(UInt16 uID)
        {
            // SpecialAbility 151 is the same value that IsMagicBottle tests, so every item this
            // accepts also gets a bottle check there.
            Boolean bFlag = false;
            COneItemData Item = GetOneItem(uID);
            if (Item.ID == 0)
                return bFlag;
            if (Item.SpecialAbility == 151)
                bFlag = true;

            return bFlag;
        }

        /// <summary>
        /// 是否是礼包
        /// </summary>
        /// <param name="uID"></param>
        public UInt16 IsPresentItem(UInt16 uID)
        {
            // A Kind 17 item returns its PresentID when that is non-zero. A Kind 26 item returns
            // its own ID. Every other item, including a Kind 17 item with PresentID 0, returns 0.
            UInt16 uPresentID = 0;
            COneItemData TItem = GetOneItem(uID);
            if (TItem.ID == 0)
                return uPresentID;
            if (TItem.Kind == 17 && TItem.PresentID != 0)
                uPresentID = TItem.PresentID;
            // Kind 26 is also what IsCellPhoneBag tests, so those items count as presents through
            // their own ID.
            if (TItem.Kind == 26)
                uPresentID = TItem.ID;

            return uPresentID;
        }

        /// <summary>
        /// 根据prefabID找对应的忘技道具id的其他信息
        /// </summary>
        /// <param name="uID">忘技道具的ID</param>
        public Byte IsForgetItem(UInt16 uID)
        {
            // The item must be in the table. 34089 and 34122 map to C_PlayerUseForgetItem (1),
            // 34137 and 34139 map to C_FNpcUseForgetItem (101), and any other loaded ID maps to 0.
            Byte byGuideKind = 0;
            if (GetOneItem(uID).ID == 0)
                return byGuideKind;
            switch (uID)
            {
                case 34089:
                case 34122:     //一般NPC使用忘技道具
                    byGuideKind = C_PlayerUseForgetItem;
                    break;
                case 34137:
                case 34139:
                    byGuideKind = C_FNpcUseForgetItem;
                    break;
            }
            return byGuideKind;
        }

        /// <summary>
        /// false表示不可叠加
        /// </summary>
        public Boolean GetCanOverlap(UInt16 Id)
        {
            // Returns false as soon as any rule matches and true only when none do. Every rule
            // gives the same answer, so their order only changes how many checks run. Most helpers
            // look the same ID up again, and the GetOneItem cache answers those repeats from its
            // newest slot.
            COneItemData Item = GetOneItem(Id);

            //面具不可重叠
            if (Item.FitType == 10)
                return false;
            // Equipment here means FitType 1 to 6 (see IsEquipItemId); the mask slot 10 is handled
            // by the test just above.
            if (IsEquipItemId(Id))
                return false;
            if (IsTrafficTool(Id) || IsTrafficOrgTool(Id))
                return false;
            if (IsBigSizeItem(Id))
                return false;
            if (IsEggItem(Id) > 0)
                return false;
            if (IsFurSandGlass(Id))
                return false;
            if (IsItemBag(Id))
                return false;
            if (IsTimeItem(Id) > 0)
                return false;
            // A repair tool (SpecialAbility 130) stacks only while its UseCount is 0 or 1; a count
            // of 2 or more makes it unstackable.
            if (Item.SpecialAbility == 130 && Item.UseCount > 1)
                return false;
            if (IsPliers(Id))
                return false;
            if (IsPincer(Id))
                return false;
            if (IsBone(Id))
                return false;
            if (IsMagicMap(Id))
                return false;
            if (IsEmergency(Id))    //紧急呼叫器
                return false;
            if (IsTimeCloak(Id))    //迷你时间
                return false;
            if (IsStopExp(Id))      //测试停止道具
                return false;
            if (IsMagicBottle(Id) > 0)  //魔法瓶
                return false;
            if (IsKungDoll(Id))     //功夫猫猫
                return false;
            return true;
        }

        /// <summary>
        /// 根据ID判断是否为装备
        /// </summary>
        public Boolean IsEquipItemId(int iID)
        {
            // Only FitType 1 through 6 counts as equipment, so masks (10), eggs (9) and FitType 7
            // or 8 items return false. An unknown ID has FitType 0 in its not-found record and
            // also gives false.
            if (GetOneItem(iID).FitType > 0)
            {
                if (GetOneItem(iID).FitType < 7)
                    return true;
            }
            return false;
        }

        /// <summary>
        ///  交通工具
        /// </summary>
        public Boolean IsTrafficTool(int iID)
        {
            // Kind 39 marks a vehicle. IsTrafficOrgTool checks Kind 58, and the compound, sell and
            // stall checks below usually test the two together.
            if (GetOneItem(iID).Kind == 39)
                return true;
            else
                return false;
        }

        /// <summary>
        ///  交通工具车载
        /// </summary>
        public Boolean IsTrafficOrgTool(int iID)
        {
            // Kind 58 marks the vehicle-mounted variant; it is excluded from stacking, selling and
            // item stalls alongside Kind 39.
            if (GetOneItem(iID).Kind == 58)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 是否可交換交通工具抽獎的東西？
        /// </summary>
        public bool IsTrafficExchangeItem(UInt16 uId)
        {
            // The ranges are inclusive: 30045–30052 and 30064–30067, plus 34075, 30465 and 30466.
            // This is a pure ID test, and TrafficExchangeItemToTrafficId maps exactly the same
            // set.
            if ((uId >= 30045 && uId <= 30052) || uId == 34075 || uId == 30465 || uId == 30466 || (uId >= 30064 && uId <= 30067))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 可交換交通工具抽獎的東西 轉車驗id表
        /// </summary>
        public UInt16 TrafficExchangeItemToTrafficId(UInt16 uId)
        {
            // Switches on the loaded record's ID, so an ID missing from DataMap gives 0 even if
            // IsTrafficExchangeItem accepts it. Several items share a target: 30050 and 30066 both
            // give 48007, and 30052 and 34075 both give 48010.
            switch (GetOneItem(uId).ID)
            {
                case 30045:
                    return 48003;
                case 30046:
                    return 48001;
                case 30047:
                    return 48002;
                case 30048:
                    return 48004;
                case 30049:
                    return 48006;
                case 30050:
                case 30066:
                    return 48007;
                case 30051:
                case 30065:
                    return 48009;
                case 30052:
                case 34075:
                    return 48010;
                case 30067:
                    return 48012;
                case 30064:
                    return 48013;
                case 30465:
                    return 48005;
                case 30466:
                    return 48017;
            }
            return 0;
        }

        /// <summary>
        /// 是否是地图 布局用
        /// </summary>
        public Boolean IsMapItem(UInt16 uID)
        {
            if (uID == 34004)
                return true;
            return false;
        }

        /// <summary> 装备袋物品
        /// </summary>
        public Boolean IsEquipBag(int iID)
        {
            // SpecialAbility 149 marks an equipment bag; an unknown ID gives false.
            if (GetOneItem(iID).SpecialAbility == 149)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 大尺寸道具
        /// </summary>
        public Boolean IsBigSizeItem(int iID)
        {
            // Any non-zero Evolution value marks the item as big. The home, sell, stall, stacking
            // and compound checks below all rely on this flag.
            if (GetOneItem(iID).Evolution == 0)
                return false;
            else
                return true;
        }
        /// <summary>
        /// 返回道具大小 （行*列）
        /// </summary>
        public TPoint GetItemSize(int iID)
        {
            // Height goes into the first TPoint argument and width into the second. The second
            // lookup for the same ID is answered by the cache.
            Byte byH = GetOneItem(iID).ItemH;
            Byte byW = GetOneItem(iID).ItemW;
            TPoint cWey = new TPoint(byH, byW);
            return cWey;
        }
        /// <summary>
        /// 福袋
        /// </summary>
        public Boolean IsLuckyBag(int iID)
        {
            // Kind 41 marks a lucky bag.
            if (GetOneItem(iID).Kind == 41)
                return true;
            else
                return false;
        }
        /// <summary>
        /// 0不是是蛋 1蛋类通用 2宠物蛋
        /// </summary>
        public Byte IsEggItem(int iID)
        {
            // Only FitType 9 items are eggs. 34059 gives 1, 34194 gives 2 and any other FitType 9
            // item gives 255, so callers that test the result against > 0, as GetCanOverlap does,
            // treat all three as eggs.
            if (GetOneItem(iID).FitType == 9)
            {
                switch (iID)
                {
                    case 34059:
                        return 1;
                    case 34194:
                        return 2;
                    default:
                        return 255;
                }
            }

            return 0;
        }

        /// <summary>
        /// 添加沙漏数值,家具和工具随时可以使用次数增2倍
        /// </summary>
        public Boolean IsFurSandGlass(int iID)
        {
            // Pure ID test for the two sand-glass sizes; no table lookup is made.
            switch (iID)
            {
                case 39074:    //普通尺寸沙漏
                case 39097:    //大尺寸沙漏
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 十字形的道具袋
        /// </summary>
        public Boolean IsItemBag(int iID)
        {
            // Pure ID test; the result does not depend on loaded data.
            if (iID == 34106)
                return true;

            return false;
        }

        /// <summary>
        /// 道具有短暂时间，时间靠FitType>0 && FitType<8 || FitType==10来判断 以便与卡片等道具区分
        /// </summary>
        public UInt16 IsTimeItem(int iID)
        {
            // Only equipment slots 1 to 7 and the mask slot 10 are checked. For those the
            // ItemAvailTime is returned, and every other item gives 0. For example, a FitType 10
            // item with ItemAvailTime 30 returns 30, which makes it unstackable in GetCanOverlap.
            COneItemData tmp = GetOneItem(iID);
            if ((tmp.FitType > 0 && tmp.FitType < 8) || tmp.FitType == 10)
            {
                if (tmp.ItemAvailTime > 0)
                    return tmp.ItemAvailTime;
                else
                    return 0;
            }
            return 0;
        }

        public Boolean IsGPS(int iID)
        {
            // Pure ID list of the three GPS items.
            switch (iID)
            {
                case 34006:  //普通GPS
                case 34195:  //高级GPS
                case 34373:  //vip號碼——高级GPS
                    return true;
            }
            return false;
        }

        public Boolean IsSpringItem(int iID)
        {
            if (iID == 34117)
                return true;
            return false;
        }

        /// <summary>
        /// 继续得到经验的药品
        /// </summary>
        /// <param name="iID"></param>
        public Boolean IsReserveExpItem(int iID)
        {
            // Compares the loaded record's ID, so both IDs must be present in the table.
            // IsMedicalItem also accepts these same two IDs.
            COneItemData ty = GetOneItem(iID);

            if (ty.ID == 34026 || ty.ID == 34029)
                return true;
            else
                return false;
        }

        #region 各种道具 ID 判断
        /// <summary> 萤光粉
        /// </summary>
        private Boolean IsPliers(int iID)
        {
            // This private ID test and the ones that follow make no table lookup and answer the
            // same with or without loaded data. IsPlier checks the same ID 34152 but also requires
            // the record to be loaded.
            if (iID == 34152)
                return true;

            return false;
        }

        /// <summary> 镊子
        /// </summary>
        private Boolean IsPincer(int iID)
        {
            if (iID == 34155)
                return true;

            return false;
        }

        /// <summary> 调色盘ID 34022 Bone ID 34017
        /// </summary>
        private Boolean IsPalette(int iID)
        {
            if (iID == 34022)
                return true;

            return false;
        }

        /// <summary>
        /// 美白素ID  34017 SpecialAbility==131
        /// </summary>
        private Boolean IsBone(int iID)
        {
            if (iID == 34017)
                return true;

            return false;
        }

        /// <summary>
        /// 魔法地图ID 34163
        /// </summary>
        private Boolean IsMagicMap(int iID)
        {
            if (iID == 34163)
                return true;

            return false;
        }

        /// <summary>
        /// 紧急呼叫器
        /// </summary>
        private Boolean IsEmergency(int iID)
        {
            // Takes an int and makes no lookup. A UInt16 argument selects the public overload
            // above instead, which also requires the record to be loaded.
            if (iID == 34164)
                return true;

            return false;
        }

        /// <summary> 迷你时间Kind==37 SpecialAbility==150
        /// </summary>
        public Boolean IsTimeCloak(int iID)
        {
            // Pure ID test; GetCanOverlap and IsShowUseCountItem both consult it.
            if (iID == 34168)
                return true;

            return false;
        }
        /// <summary>
        /// 道具合成卷轴
        /// </summary>
        public Byte IsMixScroll(int iID)
        {
            // SpecialAbility 141 marks a mix scroll, and the scroll's Level is returned, so a
            // level-0 scroll gives 0 just like a non-scroll.
            COneItemData gdbi = GetOneItem(iID);

            if (gdbi.SpecialAbility == 141)
            {
                return gdbi.Level;
            }
            return 0;
        }

        /// <summary>
        /// 测试停止道具
        /// </summary>
        private Boolean IsStopExp(int iID)
        {
            if (iID == 34180)
                return true;

            return false;
        }

        /// <summary> 野生的大蠢虫
        /// </summary>
        public Boolean IsAlderfly(int iID)
        {
            // Pure ID list of the two alderfly variants.
            switch (iID)
            {
                case 34169:         //野生的大蠢虫 - 高级
                case 34332:         //野生的大蠢虫 - 少主
                    return true;
            }
            return false;
        }

        /// <summary> 全自动工具
        /// </summary>
        /// <param name="iID"></param>
        /// <returns></returns>
        public Boolean IsAutoTool(int iID)
        {
            // SpecialAbility 105 marks an automatic tool.
            return (GetOneItem(iID).SpecialAbility == 105) ? true : false;
        }

        /// <summary> 游戏内换电卡道具
        /// </summary>
        public Boolean IsGECItem(int iID)
        {
            return (GetOneItem(iID).Kind == 40) ? true : false;
        }

        /// <summary> 是否是勇者小队Emblem
        /// </summary>
        public Boolean IsPledgeItem(int iID)
        {
            return (GetOneItem(iID).Kind == 21) ? true : false;
        }

        /// <summary> 戟刀流攻击增幅道具 
        /// </summary>
        /// <param name="iID">道具ID</param>
        /// <returns>0：不是 1：通常 2：解惑戏怒 3：冰灵</returns>
        public Byte IsButiTool(int iID)
        {
            // The four SpecialAbility values 56, 57, 102 and 148 map to 1 through 4 in that order;
            // anything else gives 0.
            COneItemData cwey = GetOneItem(iID);
            int[] gjre = new int[] { 56, 57, 102, 148 };
            byte bywry = 0;

            // The Contains test only filters. The switch alone would already leave 0 for other
            // values, so removing it would not change results.
            if (gjre.Contains<int>(cwey.SpecialAbility))
            {
                switch (cwey.SpecialAbility)
                {
                    case 56:
                        bywry = 1;
                        break;
                    case 57:
                        bywry = 2;
                        break;
                    case 102:
                        bywry = 3;
                        break;
                    case 148:
                        bywry = 4;
                        break;
                }
            }


            return bywry;
        }

        /// <summary> 身份之圣饰
        /// </summary>
        public Boolean IsCareerCape(int iID)
        {
            // SpecialAbility 142 marks a career cape. IsCanCompound exempts this value from its
            // Spare1 rule.
            if (GetOneItem(iID).SpecialAbility == 142)
                return true;
            return false;
        }

        /// <summary>35289特殊衣服 35290 野性之心 35336王者之肩甲
        /// </summary>
        public Boolean IsSpecialCape(int iID)
        {
            // SpecialAbility 162 or 163 qualifies. IsCanCompound exempts these two values,
            // together with 142, from its Spare1 rule.
            COneItemData gewe = GetOneItem(iID);
            if (gewe.SpecialAbility == 162 || gewe.SpecialAbility == 163)
                return true;
            return false;
        }

		/// <summary>
		/// 车箱装饰
		/// </summary>
		public Boolean IsCarCase(int iID)
		{
			if (iID == 39069)
				return true;
			return false;
		}

        /// <summary>
        /// 是不是围裙箱
        /// </summary>
        public Boolean IsApronCase(int iID)
        {
            if (iID == 39001)
                return true;
            return false;
        }
		
		/// <summary>
		/// 是否为智慧药
		/// </summary>
		/// <param name="iID"></param>
		/// <returns></returns>
		public Boolean IsCanChangeCareer(int iID)
		{
			// Pure ID test for the single career-change item 34018.
			if (iID == 34018)
				return true;
			return false;
		}

        /// <summary>
        /// 这个道具需要多少级才能使用
        /// </summary>
        /// <param name="iID"></param>
        /// <returns></returns>
        public Byte GetNeedLv(int iID)
        {
            // Returns the record's NeedLV field with no not-found check.
            return GetOneItem(iID).NeedLV;
        }

        /// <summary>
        /// 野萌葛猫准备的药
        /// </summary>
        /// <param name="uID"></param>
        public Byte IsMedicalItem(UInt16 uID)
        {
            // SpecialAbility 113 or 118 qualifies any loaded item. The four IDs in the switch
            // qualify by ID alone; the first two are also the IDs that IsReserveExpItem accepts.
            COneItemData gjey = GetOneItem(uID);
            if (gjey.SpecialAbility == 113 || gjey.SpecialAbility == 118)
            {
                return 1;
            }
            switch (uID)
            {
                case 34026:
                case 34029:
                case 34269:
                case 34289:
                    return 1;
            }
            return 0;

        }

        /// <summary>
        /// 药水
        /// </summary>
        /// <param name="uID"></param>
        public Byte IsPotionItem(UInt16 uID)
        {
            // Pure ID list; a listed ID gives 1 and every other ID gives 0, whether or not data is
            // loaded.
            switch (uID)
            {
                case 34107:
                case 34108:
                case 34109:
                case 34110:
                case 34111:
                case 34112:
                case 34113:
                case 34114:
                case 34115:
                case 34116:
                case 34123:
                case 34140:
                case 34143:
                case 34144:
                case 34146:
                case 34147:

                case 34457:
                case 34458:
                case 34459:
                case 34460:
                case 34461:
                case 34462:
                case 34463:
                case 34464:

                case 33017:
                case 33018:
                case 33019:
                case 33022:
                case 33023:
                case 34185:
                case 34186:
                case 34187:
                case 34188:
                case 34189:
                case 34190:

                case 32310:        //棕色小帆船
                case 33006:         //魔法風呂敷
                case 33046:         //壞壞的手袋
                case 34040:         //鑽石發射器
                case 34131:         //齊齊玩具
                case 34173:         //時尚食物盒
					return 1;
            }

            return 0;
        }

        /// <summary>
        /// 吸尘器 道具ID 34002 SpecialAbility==117
        /// </summary>
        public Byte IsVacuumCleaner(int iID)
        {
            // SpecialAbility 117 gives 1 and anything else gives 0.
            Byte bySign = 0;

            if (GetOneItem(iID).SpecialAbility == 117)
                bySign = 1;

            return bySign;
        }

        /// <summary>
        /// 是否能够合成
        /// </summary>
        /// <param name="iID"></param>
        /// <returns></returns>
        public Byte IsCanCompound(int iID)
        {
            // Checks run in a fixed order and the first match decides the code: 255 when OpenUsed
            // is non-zero, 1 when bit 2 of Restrict is set, 2 for a big item, 3 for a vehicle, 4
            // when Spare1 is 0 (with exceptions), 5 for a stone found by IsConfuseStoneID, 6 for
            // 61062, and 0 otherwise. Because of this order, a big vehicle gets 2 and never 3.
            Byte byCompoundCode = 255;
            COneItemData gdbi = GetOneItem(iID);
            if (gdbi.OpenUsed != 0)
            {
                return byCompoundCode;
            }

            // Shifting right by two and taking the remainder by 2 reads bit 2. Restrict 4 or 12
            // gives 1, while Restrict 8 gives 0.
            if (((gdbi.Restrict >> 2) % 2) == 1)
            {
                byCompoundCode = 1;
                return byCompoundCode;
            }

            if (IsBigSizeItem(gdbi.ID))
            {
                byCompoundCode = 2;
                return byCompoundCode;
            }

            if (IsTrafficTool(gdbi.ID) || IsTrafficOrgTool(gdbi.ID))
            {
                byCompoundCode = 3;
                return byCompoundCode;
            }

            // A Spare1 of 0 blocks compounding, except for the SpecialAbility 142, 162 and 163
            // items that IsCareerCape and IsSpecialCape recognise.
            if (gdbi.Spare1 == 0 && gdbi.SpecialAbility != 142 && gdbi.SpecialAbility != 162 && gdbi.SpecialAbility != 163)
            {
                byCompoundCode = 4;
                return byCompoundCode;
            }

            // Any non-zero row index from IsConfuseStoneID gives code 5, whichever of the 16 rows
            // matched.
            if (IsConfuseStoneID(gdbi.ID) > 0)
            {
                byCompoundCode = 5;
                return byCompoundCode;
            }
            if(gdbi.ID==61062)  //蓝色的砥石
            {
                byCompoundCode = 6;
                return byCompoundCode;
            }


            byCompoundCode = 0;
            return byCompoundCode;
        }

        /// <summary> 是否是装饰物 （家具和道具） false 则是
        /// </summary>
        public Boolean IsHomeKind(int iID)
        {
            // True for Kind 29 (utensil) or Kind 30 (furniture). IsCanSellItemToNpc and
            // IsCanPutInItemStall combine it with IsBigSizeItem.
            return IsUtensilId(iID) || IsFurniture(iID);
        }

        /// <summary>
        ///  属性药水ID?
        /// </summary>
        /// <returns>false=是属性药水</returns>
        public Byte IsConfuseStoneID(int MagicSparID)
        {
            // Searches column 1 of rows 1 to 16 in gRoleConst.EquipAttrValueAry and returns the
            // first row whose value equals the given ID. The result is 0 when nothing matches or
            // the input is 0, and row 0 is never searched.
            Byte bConfuseStoneID = 0;
            if (MagicSparID != 0)
            {
                for (int i = 1; i <= 16; i++)
                {
                    if (MagicSparID == gRoleConst.EquipAttrValueAry[i, 1])
                    {
                        bConfuseStoneID = (Byte)i;
                        return bConfuseStoneID;
                    }
                }
            }

            return bConfuseStoneID;
        }
        /// <summary>
        /// 部件
        /// </summary>
        public Boolean IsComponent(int iID)
        {
            // Kind 28 marks a component. IsCanPutInHome gives code 3 to a component that is not
            // big.
            if (GetOneItem(iID).Kind == 28)
            {
                return true;
            }
            return false;
        }
		
        /// <summary>
        /// 是否是手机收藏本
        /// </summary>
        public Boolean IsCellPhoneBag(int iID)
        {
            // Kind 26 is the same Kind for which IsPresentItem returns the item's own ID.
            if (GetOneItem(iID).Kind == 26)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否是可以用手机确认的图鉴指南
        /// </summary>
        public Boolean IsCellBook(int iID)
        {
            // SpecialAbility 101 marks a guide that can be checked from the phone.
            if (GetOneItem(iID).SpecialAbility == 101)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否是设计图纸
        /// </summary>
        public Byte IsBluePrint(int iID)
        {
            // Tests the same SpecialAbility 103 as IsDesign_Drawings but returns 1 or 0 instead of
            // a bool.
            if (GetOneItem(iID).SpecialAbility == 103)
                return 1;
            return 0;
        }

        /// <summary>
        /// 是否是调合アイテム
        /// </summary>
        public Boolean IsBattleItem(int iID)
        {
            // Kind 24. IsAttrAddItem excludes this kind from its attribute-boost test.
            if (GetOneItem(iID).Kind == 24)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        ///  是否为家用品
        /// </summary>
        public Boolean IsUtensilId(int iID)
        {
            // Kind 29 marks a utensil. IsCanPutInHome gives code 2 to one that is not big.
            if (GetOneItem(iID).Kind == 29)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        ///  是家具
        /// </summary>
        private Boolean IsFurniture(int iID)
        {
            // Kind 30 marks furniture, the only kind for which IsCanPutInHome applies the
            // wallpaper and strip tests.
            if (GetOneItem(iID).Kind == 30)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 強化工具類
        /// </summary>
        public Byte EnhanceToolKind(int iID)
        {
            // Pure ID mapping to 1, 2 or 3. 61062 is also the ID that gets code 6 in
            // IsCanCompound.
            switch (iID)
            {
                case 61062:          //ID通常砥石
                    return 1;
                case 61079:          //解惑怒膳石
                    return 2;
                case 61080:          //冰灵砥石
                    return 3;
            }
            return 0;
        }

        /// <summary>
        /// お皿補強強化素材
        /// </summary>
        public Boolean IsUpStatsItem(int iID)
        {
            // Kind 20 marks an upgrade material.
            if (GetOneItem(iID).Kind == 20)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 任務指南道具
        /// </summary>
        public Boolean IsMissionBook(int iID)
        {
            // SpecialAbility 100 marks a mission guide.
            if (GetOneItem(iID).SpecialAbility == 100)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 魔法石 5级柄和合成的魔法石
        /// </summary>
        public Boolean IsMagicSpar(int iID)
        {
            COneItemData gdti = GetOneItem(iID);
            // Either Kind 52 or Kind 54 counts as a magic spar.
            return (gdti.Kind == 52 || gdti.Kind == 54) ? true : false;
        }

        /// <summary>
        /// 魔法瓶 SpecialAbility == 151
        /// 0不是, 1戟刀
        /// </summary>
        public Byte IsMagicBottle(int iID)
        {
            // SpecialAbility 151 items are bottles. For them, Attribute[0] of 25 or 26 decides
            // first and returns 1 or 2.
            COneItemData gdti = GetOneItem(iID);
            if (gdti.SpecialAbility == 151)
            {
                switch (gdti.Attribute[0])
                {
                    case 25:
                        return 1;
                    case 26:
                        return 2;
                }
                // Only when Attribute[0] is neither 25 nor 26 do IDs 34298 and 34299 give 3 and 4.
                // So 34298 with Attribute[0] 25 returns 1, and any other bottle returns 0.
                switch (gdti.ID)
                {
                    case 34298:
                        return 3;
                    case 34299:
                        return 4;
                }
            }
            return 0;
        }
        #region 属性增幅道具
        /// <summary>
        /// Only the first two attribute slots are examined, and the first slot that satisfies every
        /// condition returns true at once.
        /// </summary>
        public Boolean IsAttrAddItem(int iID, E_AttrKind eAttr)
        {
            COneItemData cItem = GetOneItem(iID);
            if (cItem.ID == 0)
                return false;
            for (int i = 0; i < 2; i++) // 目前 设定属性道具只有1条属性
            {
                // A slot qualifies only when its Value is above 100, so exactly 100 does not
                // count. Its Attribute must equal the requested enum value, and the item must not
                // be Kind 24 and must have SpecialAbility 0.
                if (cItem.Value[i] > 100 && cItem.Attribute[i] == (Byte)eAttr && cItem.Kind != 24 && cItem.SpecialAbility == 0)    //增加属性道具
                {
                    if (cItem.FitType == 8 || cItem.FitType == 7)    //暂时只支持装备和面具类的属性道具
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        /// <summary>
        /// 女仆装配件
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public Byte IsMaidFur(UInt16 ID)
        {
            // The item must be in the table. The ten furniture IDs map to 1–5 and 26–30; every
            // other loaded ID maps to 0.
            Byte bySign = 0;
            COneItemData cItem = GetOneItem(ID);
            if (cItem.ID == 0)
                return bySign;

            //如果是长凳子,就变成一行
            try
            {
                switch (ID)
                {
                    case 39066:
                        bySign = 1;
                        break;
                    case 39096:
                        bySign = 2;
                        break;
                    case 39117:
                        bySign = 3;
                        break;
                    case 39118:
                        bySign = 4;
                        break;
                    case 39119:
                        bySign = 5;
                        break;
                    case 39223:
                        bySign = 26;
                        break;
                    case 39224:
                        bySign = 27;
                        break;
                    case 39243:
                        bySign = 28;
                        break;
                    case 39263:
                        bySign = 29;
                        break;
                    case 39264:
                        bySign = 30;
                        break;
                }
            }
            catch
            {
            }

            return bySign;
        }

        /// <summary>
        /// 结婚用道具
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public Boolean IsMarryThing(int ID)
        {
            // Pure ID list; the default branch returns false for anything not listed.
            switch (ID)
            {
                case 21207: //松露花三朵
                case 21208: //ユニークチョコ
                case 24164: //紐糖鈴（一般）和24165
                case 24165:
                case 25609://本命礼物：花瓶11束
                case 25610://カラオケ香蕉皮
                case 18070://銀の小指輪
                case 22211:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// 代表了道具可以放在家里的几种判断方法
        /// </summary>
        /// <returns>0 可以，255 不可以，1不是家具也不是装饰品 2是道具且不是大尺寸 3是部件且不是大尺寸</returns>
        /// <remarks>首先根据种类分为家具无行数占用、家具有行数占用和道具无行数占用这三种类型来做不同的处理，然后都要根据长宽高来判断</remarks>
        public Byte IsCanPutInHome(int iID)
        {
            // Starts from 255 and returns early: 255 for an unknown ID, 1 for anything that is not
            // furniture, utensil or component, 2 for a utensil that is not big, and 3 for a
            // component that is not big. An exception at any point returns 255.
            Byte byCase = 255;
            try
            {
                COneItemData cItem = GetOneItem(iID);
                if (cItem.ID == 0)
                    return byCase;

                // Kind 30, 29 and 28 are the only kinds that can go into a home; anything else is
                // rejected with code 1 before any size test.
                if (IsFurniture(iID) == false && IsUtensilId(iID) == false && IsComponent(iID) == false)// 代表可以放进家具的种类的物品
                {
                    byCase = 1;
                    return byCase;
                }
                else
                {
                    // Furniture that is wallpaper or a strip item is refused with 255. Other
                    // furniture falls through to the size checks.
                    if (IsFurniture(iID))    //家具
                    {
                        if (IsWallpaperItem(iID))   //墙纸类不可放？
                        {
                            return byCase;
                        }
                        if (IsSrickItem(iID))
                        {
                            return byCase;
                        }
                    }
                    else if (IsUtensilId(iID))//道具
                    {
                        if (IsBigSizeItem(iID) == false)
                        {
                            byCase = 2;
                            return byCase;
                        }
                    }
                    else if (IsComponent(iID) && IsBigSizeItem(iID) == false)//部件
                    {
                        byCase = 3;
                        return byCase;
                    }

                    // Remaining furniture and big utensils or components need non-zero SizeH,
                    // SizeW and SizeL to reach 0. A zero in any one of them keeps 255.
                    if (cItem.SizeH == 0)
                    {
                        return byCase;
                    }
                    if (cItem.SizeW == 0)
                    {
                        return byCase;
                    }
                    if (cItem.SizeL == 0)
                    {
                        return byCase;
                    }
                }
                byCase = 0;
            }
            catch { }
            return byCase;
        }
        /// <summary>
        /// 壁紙不可變更的地方
        /// </summary>
        public Boolean IsWallpaperItem(int iID)
        {
            // The item must be loaded. The listed IDs are wallpaper, and any other loaded item
            // counts as wallpaper when its SpecialAbility is 175.
            Boolean bWallpaper = false;
            try
            {
                COneItemData cItem = GetOneItem(iID);
                if (cItem.ID == 0)
                    return bWallpaper;
                switch (iID)
                {
                    case 39136:
                    case 39138:
                    case 39140:
                    case 39142:
                    case 39144:
                    case 39169:
                    case 39171:
                    case 39174:
                    case 39176:
                    case 39193:
                    case 39195:
                    case 39197:
                    case 39199:
                    case 39041:
                    case 39042:
                    case 39043:
                    case 39044:
                    case 39128:
                    case 39130:
                    case 39064:
                    case 39181:
                    case 39213:
                        bWallpaper = true;
                        break;
                    default:
                        // Catches wallpaper entries that are not in the ID list through their
                        // ability value.
                        if (cItem.SpecialAbility == 175)     //壁纸类——本身是无行数限制的
                            bWallpaper = true;
                        break;
                }
            }
            catch { }
            return bWallpaper;
        }
        /// <summary>
        /// 条形码的ID
        /// </summary>
        public Boolean IsSrickItem(int iID)
        {
            // Same pattern as IsWallpaperItem: a fixed ID list, then SpecialAbility 176 for any
            // other loaded item.
            Boolean bStrick = false;
            try
            {
                COneItemData cItem = GetOneItem(iID);
                if (cItem.ID == 0)
                    return bStrick;
                switch (iID)
                {
                    case 39033:
                    case 39034:
                    case 39035:
                    case 39036:
                    case 39131:
                    case 39133:
                    case 39189:
                    case 39190:
                    case 39191:
                    case 39067:
                    case 39068:
                    case 39177:
                    case 39178:
                    case 39062:
                    case 39151:
                    case 39214:
                        bStrick = true;
                        break;
                    default:
                        if (cItem.SpecialAbility == 176)     //条形码——本身是有行数限制的
                            bStrick = true;
                        break;
                }
            }
            catch { }
            return bStrick;
        }

        /// <summary>
        /// 强化的素材
        /// 1宿り石、2世界樹の葉、3楊桐の実、4旨味之素、5大蒜油、6麦芽糖、7焼肉のタレ、8永恒之垂泪、9红宿りの石、10大蒜末、11清水、12玉米汁、13鸡汤、14胡椒、0 非
        /// </summary>
        public Byte IsReinforceItem(UInt16 uID)
        {
            // Fifteen IDs map to 1–15 in the listed order. An unknown or unlisted ID gives 0.
            // Unlike most of its neighbours, this method logs the exceptions it catches.
            Byte byKind = 0;
            try
            {
                COneItemData cItem = GetOneItem(uID);
                if (cItem.ID == 0)
                    return byKind;

                switch (uID)
                {
                    case 34238:
                        byKind = 1;
                        break;
                    case 34239:
                        byKind = 2;
                        break;
                    case 34243:
                        byKind = 3;
                        break;
                    case 34244:
                        byKind = 4;
                        break;
                    case 34245:
                        byKind = 5;
                        break;
                    case 34246:
                        byKind = 6;
                        break;
                    case 34247:
                        byKind = 7;
                        break;
                    case 34255:
                        byKind = 8;
                        break;
                    case 34465:
                        byKind = 9;
                        break;
                    case 34466:
                        byKind = 10;
                        break;
                    case 34467:
                        byKind = 11;
                        break;
                    case 34468:
                        byKind = 12;
                        break;
                    case 34469:
                        byKind = 13;
                        break;
                    case 34470:
                        byKind = 14;
                        break;
                    case 34471:
                        byKind = 15;
                        break;
                }
            }
            catch (Exception ex)
            {
                WL.DebugLog.AddErrLog(this, ex);
            }
            return byKind;
        }

        /// <summary>
        /// 健忘家具清理——书橱
        /// </summary>
        public Byte IscupboardFur(UInt16 Id)
        {
            Byte bySign = 0;
            try
            {//도서관(책장가)
                // The item must be loaded and have SpecialAbility 109. Only then does 39018 give 1
                // and 39019 give 2; other IDs give 0 even with that ability.
                COneItemData cItem = GetOneItem(Id);
                if (cItem.ID == 0)
                    return bySign;
                if (cItem.SpecialAbility != 109)
                    return bySign;
                switch ((UInt16)Id)
                {
                    case 39018:
                        bySign = 1;
                        break;
                    case 39019:
                        bySign = 2;
                        break;
                }
            }
            catch { }

            return bySign;
        }

        public Boolean IsCarpet(int iID)
        {

            // The item must be loaded, then one of three fixed IDs gives true.
            Boolean carpet = false;
            try
            {
                COneItemData item = GetOneItem(iID);
                if (item.ID == 0)
                    return carpet;
                if (iID == 39052 || iID == 39083 || iID == 39260)
                    carpet = true;
            }
            catch { }
            return carpet;
        }

        /// <summary>
        /// 健忘中的环保空调家具——秋叶
        /// </summary>
        public Byte isCoolAirTool(UInt16 id)
        {
            // Each ID yields one of 1, 2, 4 or 8. The four IDs are distinct, so at most one of the
            // assignments takes effect and values are never combined.
            Byte byKind = 0;
            try
            {
                COneItemData cItem = GetOneItem(id);
                if (cItem.ID == 0)
                    return byKind;
                if (cItem.ID == 39053)
                    byKind = 1;
                if (cItem.ID == 39007)
                    byKind = 2;
                if (cItem.ID == 39045)
                    byKind = 4;
                if (cItem.ID == 37202)
                    byKind = 8;
            }
            catch { }
            return byKind;
        }

        /// <summary>
        /// Kind 27 marks a camp item; an unknown ID gives false.
        /// </summary>
        public Boolean IsCamp(int iID)
        {
            Boolean bFlag = false;

            try
            {
                COneItemData cItem = GetOneItem(iID);
                if (cItem.ID == 0)
                    return bFlag;

                bFlag = (cItem.Kind == 27) ? true : false;
            }
            catch { }

            return bFlag;
        }

        /// <summary>
        /// SpecialAbility 104 is tested here, separate from the Kind 27 test in IsCamp.
        /// </summary>
        public Boolean IsCampItem(int iID)
        {
            Boolean bFlag = false;

            try
            {
                COneItemData cItem = GetOneItem(iID);
                if (cItem.ID == 0)
                    return bFlag;

                bFlag = (cItem.SpecialAbility == 104) ? true : false;
            }
            catch { }

            return bFlag;
        }

        /// <summary>
        /// 道具独自动画的效果
        /// </summary>
        public Byte IsSpecEffectItem(UInt16 uID)
        {
            // Pure ID mapping to effect groups 1, 2 or 3. IDs 34273 and 34291 fall in different
            // groups.
            switch (uID)
            {
                case 34251://活水画
                case 34261://画（诗人吟唱）
                    return 1;
                case 34273://魔法铅笔
                case 34324://毛笔1支
                case 34393://深灰色发着光（灰）
                    return 2;
                case 34291://魔法铅笔
                    return 3;
            }
            return 0;
        }

        public UInt16 IsFurSpecDoor(int iID)
        {
            // The item must be loaded. 39107 and 39108 both give 1, and 39111 gives 2.
            UInt16 wDoorId = 0;
            try
            {
                COneItemData cItem = GetOneItem(iID);
                if (cItem.ID == 0)
                    return wDoorId;
                switch (iID)
                {
                    case 39107: //木目调室内门（普通门）
                    case 39108: //开放的木目调室内门（空门框）
                        wDoorId = 1;
                        break;
                    case 39111: //指挥所厚重大门
                        wDoorId = 2;
                        break;
                }
            }
            catch { }
            return wDoorId;
        }

        /// <summary>
        /// 道具是否显示剩余可使用次数
        /// </summary>
        public Boolean IsShowUseCountItem(UInt16 ID)
        {
            // An item with UseCount 0 never shows a count. Otherwise it shows one when its
            // SpecialAbility is 135, 140 or 130, or when any of the listed helpers matches.
            Boolean bFlag = false;

            if (GetOneItem(ID).UseCount == 0)//说明道具可使用次数不限，当然不显示了
                return bFlag;

            // istransceiver returns 3 only for 34132. IsEmergency here takes the UInt16 overload,
            // which also requires the item to be loaded.
            if (
                        GetOneItem(ID).SpecialAbility == 135 ||
                        GetOneItem(ID).SpecialAbility == 140 ||
                        GetOneItem(ID).SpecialAbility == 130 ||
                        IsCoffeeBag(ID) ||
                        istransceiver(ID) == 3 ||
                        IsPlier(ID) ||
                        IsFurSandGlass(ID) ||
                        IsEmergency(ID) ||
                        IsMagicMap(ID) ||
                        IsTimeCloak(ID) ||
                        IsSkate(ID) ||
                        IsStopExp(ID) ||
                        IsKungDoll(ID)
                    )
            {
                bFlag = true;
            }

            return bFlag;
        }

        /// <summary>
        /// 开启带萌葛猫咖啡厅的咖啡袋
        /// </summary>
        public Boolean IsCoffeeBag(UInt16 Id)
        {
            // The item must be loaded; 25221 and 25620 are the two coffee bags.
            Boolean Flag = false;

            COneItemData tmp = GetOneItem(Id);

            if (tmp.ID == 0)
                return Flag;

            switch (tmp.ID)
            {
                case 25221:
                case 25620:
                    Flag = true;
                    break;
                default:
                    break;
            }

            return Flag;
        }

        /// <summary>
        /// 判断是什么类型的通信机 0不是 1通常 2不运性 3别送这种
        /// </summary>
        public Byte istransceiver(UInt16 iD)
        {
            // Pure ID mapping: 39070 gives 1, 34076 gives 2 and 34132 gives 3; anything else gives
            // 0.
            Byte bySing = 0;
            switch (iD)
            {
                case 39070:
                    bySing = 1;
                    break;
                case 34076:
                    bySing = 2;
                    break;
                case 34132:
                    bySing = 3; //是否是别送这种道具
                    break;
                default:
                    break;
            }
            return bySing;
        }

        /// <summary>
        /// 是否为老虎钳
        /// </summary>
        public Boolean IsPlier(UInt16 ID)
        {
            // Checks the same ID as the private IsPliers, but returns false when 34152 is not in
            // the table.
            Boolean bFlag = false;

            COneItemData cItem = GetOneItem(ID);

            if (cItem.ID == 0)
                return bFlag;

            if (ID == 34152)
                bFlag = true;

            return bFlag;
        }

        /// <summary>
        /// 判断马鞍道具的帅气度 ?培育马的图标1 战斗时广角减少1 养殖奖励减少10%
        /// </summary>
        public Byte IsSaddle(UInt16 uID)
        {
            // Pure ID mapping to codes 1–8 in table order, not numeric order: 25625 gives 6 while
            // 25540 gives 7.
            Byte byFlag = 0;
            switch (uID)
            {
                case 25208:
                    byFlag = 1;
                    break;
                case 25214:
                    byFlag = 2;
                    break;
                case 25535:
                    byFlag = 3;
                    break;
                case 25536:
                    byFlag = 4;
                    break;
                case 25539:
                    byFlag = 5;
                    break;
                case 25625:
                    byFlag = 6;
                    break;
                case 25540:
                    byFlag = 7;
                    break;
                case 25641:
                    byFlag = 8;
                    break;
            }
            return byFlag;
        }

        /// <summary>
        /// 判断对话框提示道具 （术系）
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public Boolean IsWizardly(int ID)
        {

            // Pure ID test for the single item 34166.
            if (ID == 34166)    //三角比秘典
                return true;

            return false;
        }

        /// <summary>
        /// 这是NPC装备艾琳武器的检索判断
        /// </summary>
        public Boolean IsNpcElinWeapon(UInt16 uID)
        {
            // 20050 is accepted both here and by IsNpcNewElinWeaPon.
            Boolean bFlag = false;

            if ((uID == 20044 || uID == 20045 || uID == 20050))
            {
                bFlag = true;
            }

            return bFlag;
        }

        /// <summary>
        /// 是否是艾琳NPC装备冰之统率者的检索判断
        /// </summary>
        public Boolean IsNpcNewElinWeaPon(UInt16 uID)
        {
            // Accepts 20048 and 20050, a different set from IsNpcElinWeapon, which has 20044,
            // 20045 and 20050.
            Boolean bFlag = false;

            if ((uID == 20048 || uID == 20050))
            {
                bFlag = true;
            }

            return bFlag;
        }

        /// <summary>
        /// 滑板的道具id
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public Boolean IsSkate(Int32 ID)
        {
            Boolean bflag = false;
            if (ID == 25604)//滑板
            {
                bflag = true;
            }
            return bflag;
        }

        /// <summary>
        /// 0不是是蛋 1蛋类通用 2宠物蛋
        /// </summary>
        public Byte isEggItem(UInt16 aid)
        {
            // Same codes as IsEggItem, but takes a UInt16 ID and adds an explicit not-found check,
            // so an unknown ID gives 0.
            Byte byChk = 0;
            COneItemData cItem = GetOneItem(aid);
            try
            {
                if (cItem.ID == 0)
                    return byChk;
                if (cItem.FitType != 9)
                    return byChk;
                switch (aid)
                {
                    case 34059:
                        byChk = 1;
                        break;
                    case 34194:
                        byChk = 2;
                        break;
                    default:
                        byChk = 255;
                        break;
                }
            }
            catch { }
            return byChk;
        }

        /// <summary>
        /// 结构物品只能纵向放的判断 2013/9/3追加宠物饲养系统、宠物转职系统追加后说明“只可纵放”内容
        /// </summary>
        public Boolean IsStairItem(int iID)
        {
            // The item must be loaded; only 39014 and 39031 are stair items.
            Boolean bFlag = false;
            try
            {
                COneItemData cItem = GetOneItem(iID);
                if (cItem.ID == 0)
                    return bFlag;
                switch (iID)
                {
                    case 39014:
                    case 39031:
                        bFlag = true;
                        break;
                }
            }
            catch { }
            return bFlag;
        }

        /// <summary>
        /// 判断装备回收价格
        /// 返回1表示道具价格为半价可以立刻卖给NPC(其中1表示受经验影响，2表示不受经验影响)
        /// 0表示可出售可回收(其中0表示是道具,1表示装备,2表示家具而不是家具车其他家具有50%的素材蓝色MARK除蚤药有20%素材蓝色MARK都可正常回收)
        /// 255表示不可出售
        /// </summary>
        public Int32 IsCanSellEquipToNpc(int iID)
        {
            // Only equipment (FitType 1 to 6) is considered; every other item gives 255.
            if (IsEquipItemId(iID) == false)
                return 255;

            Int32 iflag = 255; //默认为不可出售

            // The ID comparison confirms that the record was found. For a found item, bit 4 of
            // Restrict (value 16) gives 1 and a clear bit gives 0: Restrict 18 has bit 4 set and
            // gives 1, while Restrict 2 gives 0.
            COneItemData gdti = GetOneItem(iID);

            //受经验影响
            if (gdti.ID == (UInt16)iID)
            {
                if ((gdti.Restrict & 16) == 16)
                {
                    iflag = 1; //可立即卖出
                }
                else
                {
                    iflag = 0; //可出售但不可立刻卖
                }
            }
            return iflag;
        }
        /// <summary>
        /// Gives 255 for equipment, big home items, vehicles and big components. Since &amp;&amp;
        /// binds tighter than ||, the last clause reads as IsComponent and IsBigSizeItem together.
        /// </summary>
        public Int32 IsCanSellItemToNpc(int iID)
        {
            // 如果是装备，则不可以卖
            if (IsEquipItemId(iID) || (IsHomeKind(iID) && IsBigSizeItem(iID)) || IsTrafficTool(iID) || IsTrafficOrgTool(iID) || IsComponent(iID) && IsBigSizeItem(iID))
                return 255;

            Int32 iflag = 255; //默认為不可出售

            COneItemData cItem = GetOneItem(iID);

            //受经验影响
            if (cItem.ID == (UInt16)iID)
            {
                // Same bit-4 rule as the equipment version, and an unknown ID stays at 255.
                if ((cItem.Restrict & 16) != 0)
                {
                    iflag = 1; //可立即卖出
                }
                else
                {
                    iflag = 0; //可出售但不可立刻卖
                }
            }

            return iflag;
        }

        #region 是否半價
        /// <summary>
        /// SpecialAbility 135 also makes IsShowUseCountItem display the remaining count.
        /// </summary>
        public bool IsHalfStorePriceItem(int iID)
        {
            if (GetOneItem(iID).SpecialAbility == 135)
                return true;
            return false;
        }
        #endregion

        /// <summary> 回收租可換裝備
        /// </summary>
        public Byte IsBeRecycle(UInt16 aId)
        {
            // Gives 255 for an unknown item or a non-zero OpenUsed. When bit 2 of Restrict is set
            // and bit 0 or bit 7 is also set, the result is 255. Restrict 5 (bits 0 and 2) gives
            // 255, Restrict 4 gives 0, and Restrict 1 gives 0 because bit 2 is clear.
            Byte byFlag = 255;

            COneItemData gdci = GetOneItem(aId);

            try
            {
                if (gdci.ID == 0)
                    return byFlag;

                if (gdci.OpenUsed != 0)
                    return byFlag;

                //让装备以另外一种方式被回收
                if ((gdci.Restrict & (1 << 2)) == (1 << 2))
                {
                    if ((gdci.Restrict & (1 << 0)) == (1 << 0) || (gdci.Restrict & (1 << 7)) == (1 << 7))//大小为2/3的才可以拖动回收道具 
                    {
                        return byFlag;
                    }
                }
                byFlag = 0;
            }
            catch { }

            return byFlag;
        }

        /// <summary>
        /// 长度数据1～4
        /// </summary>
        public Byte GetDefaultFurL(UInt16 aId)
        {
            // Fixed IDs get lengths 4, 3, 2 or 1. Any other loaded item takes the value from
            // FurnitureSettingDataMgr.GetPutPosition when that manager exists, and 0 otherwise. An
            // unknown ID gives 0.
            Byte byL = 0;

            COneItemData gcbe = GetOneItem(aId);

            try
            {
                if (gcbe.ID == 0)
                    return byL;

                switch (aId)
                {
                    //100用
                    case 39053:
                        byL = 4;
                        break;
                    //37用
                    case 39152:
                    case 39153:
                    case 39088:
                    case 39089:
                    case 39216:
                    case 39220:
                    case 39182:
                    case 39183:
                    case 39185:
                    case 39186:
                    case 39055:
                    case 39003:
                        byL = 3;
                        break;
                    //2
                    case 39146:
                    case 39147:
                    case 39148:
                    case 39149:
                    case 39093:
                    case 39221:
                    case 39125:
                    case 39257:
                    case 39267:
                        byL = 2;
                        break;
                    //1
                    case 39087:
                    case 39222:
                    case 39107:
                    case 39108:
                    case 39111:
                    case 39126:
                    case 39014:
                    case 39030:
                    case 39069:
                    case 39098:
                    case 39172:
                        byL = 1;
                        break;
                    default:
                        // Without a furniture-setting manager, unlisted furniture keeps length 0.
                        if (DataMgrs.FurnitureSettingDataMgr != null)
                            byL = DataMgrs.FurnitureSettingDataMgr.GetPutPosition(aId);
                        break;
                }
            }
            catch { }

            return byL;
        }

        /// <summary>
        /// 是否是洗澡工具
        /// </summary>
        public Byte isBathTool(Int32 aId)
        {
            // SpecialAbility 112 marks a bath tool, and the tool's Level is returned, so a level-0
            // tool gives 0.
            Byte byFlag;

            COneItemData cey = GetOneItem(aId);

            byFlag = 0;

            try
            {
                if (cey.ID == 0)
                    return byFlag;

                if (cey.SpecialAbility == 112)
                    byFlag = cey.Level;
            }
            catch { }

            return byFlag;
        }

        /// <summary>
        /// 马桶
        /// </summary>
        public Byte iscommode(UInt16 ID)
        {
            // The item must be loaded; only 39060 gives 1.
            Byte flag;

            COneItemData item = GetOneItem(ID);

            flag = 0;

            try
            {
                if (item.ID == 0)
                    return flag;
                if (item.ID == 39060)
                    flag = 1;
            }
            catch { }

            return flag;
        }

        /// <summary>
        /// 软垫子
        /// </summary>
        public Byte IsCushion(Int32 ID)
        {
            // Pure ID mapping: 39116 gives 1, 39155 gives 2, and 39079, 39080 and 39262 give 3.
            Byte bFlag = 0;

            switch (ID)
            {
                case 39116:
                    bFlag = 1;
                    break;
                case 39155:
                    bFlag = 2;
                    break;
                case 39079:
                case 39080:
                case 39262:
                    bFlag = 3;
                    break;
            }

            return bFlag;
        }

        /// <summary>
        /// 大凳子的ID
        /// </summary>
        public Byte isSofa(UInt16 ID)
        {
            // The item must be loaded. The listed IDs give 1, 2 or 3.
            Byte won;

            COneItemData item = GetOneItem(ID);

            won = 0;

            try
            {
                if (item.ID == 0)
                    return won;

                switch (item.ID)
                {
                    case 39256:
                    case 39046:
                    case 39274:
                        won = 1;
                        break;
                    case 39258:
                    case 39156:
                        won = 2;
                        break;
                    case 39219:
                        won = 3;
                        break;
                    default:
                        // Loaded IDs outside the list still count as sofa type 4 when their
                        // SpecialAbility is 174.
                        if (item.SpecialAbility == 174)
                            won = 4;
                        break;
                }
            }
            catch { }

            return won;
        }

        /// <summary>
        /// 设置道具小图标
        /// </summary>
        public void SetSkillPic(UInt16 wID, UISprite uipic)
        {
            // Returns without any change when the sprite, the ID, the game manager or its atlas
            // manager is missing.
            if (uipic == null)
                return;
            if (wID == 0)
                return;
            if (WL.GameManager == null)
                return;
            if (WL.GameManager.AtlasManager == null)
                return;

            UInt16 wSmallPicId = GetItemSmallPic(wID);

            // The sprite name is set to the decimal small-picture ID before the atlas lookup, so
            // it stays set even when no atlas is found. An unknown item ID gives picture 0 and the
            // name "0".
            uipic.spriteName = wSmallPicId.ToString();
            uipic.atlas = WL.GameManager.AtlasManager.GetAtlas_Item(uipic, wSmallPicId);

            // MakePixelPerfect runs only when an atlas was returned.
            if (uipic.atlas == null)
                return;

            uipic.MakePixelPerfect();
        }

        #region 床类家具种类 1 单人床，2 双人床，3 上下床（无），4 锻炼床（无）
        public Byte isBedFur(UInt16 Id)
        {
            // Only SpecialAbility 108 items are beds. The listed IDs map to 1, 2 or 4.
            Byte byBedFur = 0;

            COneItemData item = GetOneItem(Id);
            try
            {
                if (item.ID == 0)
                    return byBedFur;
                if (item.SpecialAbility != 108)
                    return byBedFur;

                switch (Id)
                {
                    case 39009:
                    case 39271:   //萌萌兔子床
                        byBedFur = 1;
                        break;
                    case 39012:
                    case 39255:  //双人床
                    case 39279:  //双人床 梦幻主题
                        byBedFur = 2;
                        break;
                    case 39124:  //锻炼车床
                        byBedFur = 4;
                        break;
                    default:
                        // Any other bed takes its UseCount cast to a byte as its type, so a
                        // UseCount of 2 gives 2.
                        byBedFur = (Byte)item.UseCount;
                        break;
                }
            }
            catch { }

            return byBedFur;
        }
        #endregion

        /// <summary>
        /// 属性增加道具id
        /// </summary>
        /// <param name="uID"></param>
        /// <returns></returns>
        public UInt16 IsAttrAddPlusItem(UInt16 uID)
        {
            // The item must be loaded. Each ID maps to a code whose hundreds digit groups the stat
            // (3 for HP, 4 for PN, 5 and 6 for the next two, following the case comments) and
            // whose units digit separates the two variants. For example, 34329 gives 302 and 34236
            // gives 301.
            UInt16 wPlusId = 0;
            COneItemData cItem = GetOneItem(uID);
            if (cItem.ID == 0)
                return wPlusId;
            switch (uID)
            {
                case 34236: //HP 增加
                    wPlusId = 301;
                    break;
                case 34329://HP 增幅
                    wPlusId = 302;
                    break;
                case 34264: //PN 增加
                    wPlusId = 401;
                    break;
                case 34327://PN 增幅
                    wPlusId = 402;
                    break;
                case 34249: //向心力 增加
                    wPlusId = 501;
                    break;
                case 34326://向心力 增幅
                    wPlusId = 502;
                    break;
                case 34265://EXP 增加
                    wPlusId = 601;
                    break;
                case 34328://EXP 增幅
                    wPlusId = 602;
                    break;
            }
            return wPlusId;
        }

        public bool IsGundamBeta(int iItemID)
        {            
            // Switches on the loaded record's ID, so 48014 and 48032 give false until they are in
            // the table.
            switch (GetOneItem(iItemID).ID)
            {
                case 48014:
                case 48032:
                    return true;
            }          
            return false;
        }

        public bool IsMagicBlanket(int iItemID)
        {
            COneItemData cItem = GetOneItem(iItemID);
            // Only 48008 gives true, and only when it is loaded.
            switch (cItem.ID)
            {
                case 48008:
                    return true;
            }           
            return false;
        }

        public bool IsShopWeapon(int iItemID)
        {
            // Decided entirely by record fields, independent of the hand-built chain tables built
            // in Start.
            COneItemData gdbi = GetOneItem(iItemID);
            if (gdbi.ID == 0)
                return false;
            // GirlSGID must be above 1000: 1001 passes and 1000 fails.
            if (gdbi.GirlSGID <= 1000)
                return false;
            // Bit 9 (value 512) of Restrict must be set, and FitType must be 1 to 6. So Restrict
            // 512 with GirlSGID 1001 and FitType 3 passes.
            if ((gdbi.Restrict & 512) != 512)
                return false;
            if (gdbi.FitType < 1 || gdbi.FitType > 6)
                return false;

            return true;
        }

        /// <summary>
        /// 临时储物品
        /// </summary>        
        public bool IsPortableWarehouse(int iItemID)
        {
            // Pure ID test.
            return iItemID == 34452 ? true : false;
        }

        /// <summary>
        /// 自动采集物品
        /// </summary>
        /// <param name="iItemID"></param>
        /// <returns></returns>
        public bool IsAutoGatherItem(int iItemID)
        {
            return iItemID == 34451 ? true : false;
        }

        /// <summary>
        /// 附加能力卡
        /// </summary>
        public bool IsAbilityUpgradeItem(int iItemID)
        {
            // Accepts the six consecutive IDs 34445 to 34450 without a table lookup;
            // GetAbilityKind maps the same six.
            if (iItemID == 34445 || iItemID == 34446 || iItemID == 34447 || iItemID == 34448 || iItemID == 34449 || iItemID == 34450)
                return true;
            return false;
        }

        /// <summary>
        /// 获得附加能力卡的种类
        /// </summary>
        /// <param name="iItemID"></param>
        /// <returns></returns>
        public E_AbilityKind GetAbilityKind(int iItemID)
        {
            // Pure ID mapping. 34445 to 34449 give the five fixed kinds, 34450 gives the random
            // kind, and any other ID gives E_AbilityKind_None.
            E_AbilityKind aKind = E_AbilityKind.E_AbilityKind_None;
            switch (iItemID)
            {
                case 34445:
                    aKind = E_AbilityKind.E_AbilityKind_ATK;
                    break;
                case 34446:
                    aKind = E_AbilityKind.E_AbilityKind_DEF;
                    break;
                case 34447:
                    aKind = E_AbilityKind.E_AbilityKind_MATK;
                    break;
                case 34448:
                    aKind = E_AbilityKind.E_AbilityKind_MDEF;
                    break;
                case 34449:
                    aKind = E_AbilityKind.E_AbilityKind_SPD;
                    break;
                case 34450:
                    aKind = E_AbilityKind.E_AbilityKind_Random;
                    break;
            }
            return aKind;
        }

        /// <summary>
        /// 获得该武器的通晓等级
        /// </summary>
        public Byte ShopWeaponBeatLv(int iItemID)
        {
            // An unlisted ID also gives 0, the same as a first-tier weapon, so 0 alone does not
            // show that an ID belongs to a chain. For example, 11105 gives 2.
            if (m_ShopWeaponBeatLvList == null)
                return 0;
            return m_ShopWeaponBeatLvList.ContainsKey(iItemID) ? m_ShopWeaponBeatLvList[iItemID] : (byte)0;
        }
        public bool HasNextBeatLv(int iItemID)
        {
            if (m_ShopWwaponNextLvID == null)
                return false;

            // True for every chain member except the last. For example, 11138 gives true and 11146
            // gives false, and IDs outside all chains give false.
            return m_ShopWwaponNextLvID.ContainsKey(iItemID);
        }
        public bool IsKungDoll(int iItemID)
        {
            // Compares the loaded record's ID, so 34442 counts only once it is in the table.
            COneItemData tyuiu = GetOneItem(iItemID);
            return tyuiu.ID == 34442 ? true : false;
        }

        public bool IsSaddleUpgradeBall(int iItemID)
        {
            // This and the next two tests each check one SpecialAbility value: 153, 156 and 180.
            return GetOneItem(iItemID).SpecialAbility == 153;
        }

        public bool IsFriendbroochEnhanceBall(int iItemID) 
        {
            return GetOneItem(iItemID).SpecialAbility == 156;
        }

        public bool IsDespairBroochEnhanceBall(int iItemID)
        {
            return GetOneItem(iItemID).SpecialAbility == 180;
        }

		public bool IsFriendbrooch(int iItemID)
		{
			// The item must be loaded; only 25706 gives true.
			COneItemData item =GetOneItem(iItemID);
			if(item.ID == 0)
				return false;
			if(item.ID == 25706)
				return true;
			return false;
		}

        public bool IsConcentricBrooch(int iItemID)
        {
            // This and the next two brooch tests require a loaded item and check SpecialAbility
            // 158, 178 and 179 respectively.
            COneItemData item = GetOneItem(iItemID);
            if (item.ID == 0)
                return false;
            if (item.SpecialAbility == 158)
                return true;
            return false;
        }

        public bool IsDarkBrooch(int iItemID)
        {
            COneItemData item = GetOneItem(iItemID);
            if (item.ID == 0)
                return false;
            if (item.SpecialAbility == 178)
                return true;
            return false;
        }

        public bool IsDespairBrooch(int iItemID)
        {
            COneItemData item = GetOneItem(iItemID);
            if (item.ID == 0)
                return false;
            if (item.SpecialAbility == 179)
                return true;
            return false;
        }

        public bool IsWLGoldItem(int iItemID)
        {
            COneItemData item = GetOneItem(iItemID);
            // Kind 55 gives true here and Kind 56 in IsWLMoneyPointItem. Neither test checks
            // whether the item was found.
            if (item.Kind == 55)
                return true;
            return false;
        }
		
        public bool IsWLMoneyPointItem(int iItemID) 
        {
            COneItemData item = GetOneItem(iItemID);
            if (item.Kind == 56)
                return true;
            return false;
        }

        public bool isComputer(UInt16 iItemID)
        {
            COneItemData item = GetOneItem(iItemID);
            switch (item.ID)
            {
                case 39050:
                    return true;
            }          
            return false;        
        }

        /// <summary> 解体図／設計図
        /// </summary>
        public Boolean IsDesign_Drawings(int iItemID)
        {
            // The same SpecialAbility 103 test as IsBluePrint, returning a bool.
            if (GetOneItem(iItemID).SpecialAbility == 103)
                return true;
            return false;
        }
        /// <summary> 非空填装卡片创造道具
        /// </summary>
        public bool IsOpenUsed(int iItemID)
        {
            // True exactly when OpenUsed is 0. IsCanCompound and IsBeRecycle treat a non-zero
            // OpenUsed as blocking.
            if (GetOneItem(iItemID).OpenUsed == 0)
                return true;
            return false;
        }

        /// <summary>
        /// 是否是个钢琴 返回值换算上用0表示不是钢琴，1表示钢琴
        /// </summary>
        public Byte IsPiano(UInt16 uID)
        {
            // Compares the loaded record's ID, so 39110 gives 1 only once it is in the table.
            if (GetOneItem(uID).ID == 39110)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 是否是个黑板道具 价格效果是不一样的 0表示不是黑板道具 价格已定1 黑板和白板 价格1级2 押型 3×4 3 押型 5×8 
        /// </summary>
        public Byte IsBlackBoard(UInt16 uID)
        {
            // Only 39073 qualifies, and its Level is the result, so a level-0 board gives the same
            // 0 as a non-board.
            COneItemData TemItem = GetOneItem(uID);
            if (TemItem.ID == 39073)
            {
                return TemItem.Level;
            }
            return 0;
        }

        #region 判断是否为存钱箱
        public bool IsPiggyCase(UInt16 uID)
        {
            // Pure ID test, unlike the neighbouring furniture tests that compare the loaded
            // record's ID.
            if (uID == 39121)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region 是否是置物板
        public Byte IsDoorplate(UInt16 uID)
        {
            if (GetOneItem(uID).ID == 39056)
            {
                return 1;
            }
            return 0;
        }
        #endregion

        #region 判断是否为跑步机
        public bool isSportRun(UInt16 wID)
        {
            if (GetOneItem(wID).ID == 39105)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region 判断是否为哑铃
        public bool IsSportWeight(UInt16 wID)
        {
            if (GetOneItem(wID).ID == 39100)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region 判断是否为煤气炉
        public bool IsGasStove(UInt16 wID)
        {
            if (GetOneItem(wID).ID == 39085)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region 判断是否为学习黄金step的道具消耗槽
        /// <summary>
        /// 学习黄金step的道具消耗槽
        /// </summary>
        public Boolean IsPurplePointItem(UInt16 wID)
        {
            // Kind 57 marks an item consumed for the purple-point step.
            if (GetOneItem(wID).Kind == 57)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region 判断是否为戟刀攻撃增幅道具
        /// <summary>
        /// 判断是否为戟刀攻撃增幅道具
        /// </summary>
        public Boolean IsBeatEnhaceCriWe(UInt16 wID)
        {
            if (GetOneItem(wID).SpecialAbility == 161)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region 是否是修理工具
        public Boolean IsRepairTool(UInt16 wID)
        {
            // The same SpecialAbility 130 test that GetCanOverlap uses to block stacking once
            // UseCount exceeds 1.
            if (GetOneItem(wID).SpecialAbility == 130)
                return true;
            return false;
        }
        #endregion


        #region 装备体力图标代码判断
        public Boolean isShowBodyCape(UInt16 aid)
        {
            // The item must be loaded. IDs 25703–25705, 25708–25714, 25731–25738 and 25740–25745
            // give true, which is 24 IDs in all.
            Boolean byCha = false;
            COneItemData cItem = GetOneItem(aid);
            try
            {
                if (cItem.ID == 0)
                    return byCha;
                switch (aid)
                {
                    case 25703:
                    case 25704:
                    case 25705:
                    case 25708:
                    case 25709:
                    case 25710:
                    case 25711:
                    case 25712:
                    case 25713:
                    case 25714:
                    case 25731:
                    case 25732:
                    case 25733:
                    case 25734:
                    case 25735:
                    case 25736:
                    case 25737:
                    case 25738:
                    case 25740:
                    case 25741:
                    case 25742:
                    case 25743:
                    case 25744:
                    case 25745:
                        byCha = true;
                        break;
                }
            }
            catch { }
            return byCha;
        }
        #endregion

        #region 判断是否为ioctupus料理
        public Byte IsOctopus(int aID)
        {
            // The item must be loaded; only 39218 gives 1.
            Byte byFlag = 0;
            COneItemData cItem = GetOneItem(aID);
            if (cItem.ID == 0)
                return byFlag;
            switch ((UInt16)cItem.ID)
            {
                case 39218: //百层樽章鱼烧
                    byFlag = 1;
                    break;
            }
            return byFlag;
        }
        #endregion

        //判断有没有换模型ID

        public bool IsChangePetModel(UInt16 wID)
        {
            // Compares the loaded record's ID with 34496.
            bool bFlag = false;
            if (GetOneItem(wID).ID == 34496)
            {
                return true;
            }
            return bFlag;
        }

        #region 是否能放在道具店铺
        /// <summary>
        /// 255 表示受交易影响不可拖放
        ///  0 表示不可拖放
        ///  1 表示可拖放
        /// </summary>
        public Byte IsCanPutInItemStall(UInt16 wID)
        {
            // Gives 255 for an unknown ID.
            Byte byFlag = 255;
            COneItemData item = GetOneItem(wID);
            if (item.ID == 0)
                return byFlag;
            // Bit 1 of Restrict (value 2) returns 1 at once, ahead of every exclusion, so even a
            // big home item with that bit gets 1. Without that bit, big home items, vehicles, Kind
            // 53 parts and big components keep 255, and everything else gets 0.
            if ((item.Restrict & (1 << 1)) == (1 << 1))
            {
                byFlag = 1;
                return byFlag;
            }
            if (IsHomeKind(wID) && IsBigSizeItem(wID))//如果是家具或道具并且是大小道具则是1大小为2或3的道具不可拖动出售的那个块
                return byFlag;
            if (IsTrafficTool(wID) || IsTrafficOrgTool(wID))
                return byFlag;
            if (IsOrgDefItem(wID))
                return byFlag;
            if (IsComponent(wID) && IsBigSizeItem(wID))//大小为2/3的为宠物饲料家具，也应排除在外
                return byFlag;
            byFlag = 0;
            return byFlag;
        }
        #endregion

        /// <summary>
        /// 是否为战车防御件
        /// </summary>
        public Boolean IsOrgDefItem(UInt16 wID)
        {
            // Kind 53 marks a vehicle defence part; an unknown ID gives false.
            Boolean bFlag = false;
            COneItemData item = GetOneItem(wID);
            if (item.ID == 0)
                return bFlag;
            if (item.Kind == 53)
            {
                return true;
            }
            return false;
        }

        #region 判断是否为货架
        public Byte IsShelfFur(UInt16 wID)
        {
            // The item must be loaded. 39059 gives 1 and 39086 gives 3; no ID produces 2.
            Byte byFlag = 0;
            COneItemData item = GetOneItem(wID);
            if (item.ID == 0)
                return byFlag;
            if (item.ID == 39059)   //移动货架
            {
                byFlag = 1;
            }
            else if (item.ID == 39086) //布料货架
            {
                byFlag = 3;
            }
            return byFlag;
        }
        #endregion

        #region 传入道具特殊类型值，返回家具id
        /// <summary>
        /// 传入道具特殊类型值，返回家具id
        /// </summary>
        public UInt16 getSpecDoorKindToItem(Byte byKind)
        {
            // Maps 1, 2 and 3 to 39107, 39108 and 39111; any other value gives 0. This is not the
            // reverse of IsFurSpecDoor, which gives 1 for both 39107 and 39108 and 2 for 39111.
            UInt16 wID = 0;
            switch(byKind)
            {
                case 1:
                    wID = 39107;
                    break;
                case 2:
                    wID = 39108;
                    break;
                case 3:
                    wID = 39111;
                    break;
            }
            return wID;
        }
        #endregion

        #region 判断是否为智慧草药、健忘蜈蚣、黑麻病菌节省经验药品
        public bool IsWoodManExpDouble(UInt16 wID)
        {
            // The item must be loaded and have SpecialAbility 154.
            bool bFlag = false;
            COneItemData item = GetOneItem(wID);
            if (item.ID == 0)
                return bFlag;

            return item.SpecialAbility == 154;
        }
        #endregion
        #endregion

        /// <summary>
        /// 获得装饰道具的“放置种类”
        /// </summary>
        public UInt16 GetFurPutKind(int iItemID)
        {
            // The zero test returns the same value as the final line would, so the result is
            // FurPutKind for every record.
            COneItemData gdbi = GetOneItem(iItemID);
            if (gdbi.FurPutKind == 0)
                return 0;
            return gdbi.FurPutKind;
        }
    }
}
