/*
 * Holds one item record from Item.Dat. The constructor reads every field in declaration order and
 * advances iPos, so the declaration order is the record layout: fixed-length name and description,
 * byte flags, prices, picture and link IDs, then six fixed-size arrays and a trailing spare int.
 * Name and Desc each go through GBig5Fun's TryToSimplified right after they are read.
 * LargeMemoryClear drops only the reference fields and leaves the IDs and numbers readable.
 */
using System;
using Game.Utility;
using Game.Utility.Data;

namespace Game.Data
{
    /// <summary>
    /// 一筆道具資料 (Item.Dat). 建構式依宣告順序讀入各欄位，讀取順序即檔案中一筆資料的位元組排列；
    /// 解碼參數由 CItemDataManager 於讀檔前以 gDataFunc.SetReadDecrypt 設定。
    /// 陣列欄位: Attribute/Value 為道具附加屬性與其數值 (各 C_AttrCount 組)，
    /// 各色碼陣列以體型 1~4 區分 ([體型-1])。
    /// </summary>
    public struct COneItemData : IGameDataStruct
    {
        /// <summary>
        /// Fixed read lengths for Name and Desc. Changing either one shifts every field read after
        /// the strings.
        /// </summary>
        public const int C_NameLen = 21;
        public const int C_DescLen = 101;
        /// <summary>
        /// Attribute and Value each read C_AttrCount entries, so Attribute[i] pairs with Value[i].
        /// The four colour arrays each read C_SexCount entries.
        /// </summary>
        public const int C_AttrCount = 4;
        public const int C_SexCount = 4;

        public UInt16 ID;
        public String Name;             //道具名稱
        public String Desc;             //道具說明
        public byte Kind;               //道具種類
        public byte Level;              //等級
        public byte FitType;            //裝備部位
        public byte SpecialAbility;     //特殊功能
        public byte NeedLV;             //限制等級
        public byte Gender;             //限制性別 0 不限 1 男 2 女
        public byte Evolution;          //可否進化
        public byte OpenUsed;           //可否開啟使用
        public byte ItemW;              //背包格寬
        public byte ItemH;              //背包格高
        public byte SizeW;              //家具佔地寬
        public byte SizeH;              //家具佔地高
        public byte SizeL;              //家具佔地層數
        /// <summary>
        /// Spare1 and SpareInt1 have no use in this code, but they still have to be read so that
        /// later offsets stay aligned.
        /// </summary>
        public byte Spare1;
        public int Price;               //售價
        public int SellPrice;           //賣給NPC價
        public int PurplePoint;         //紫點
        public UInt16 PresentID;        //代表ID(例: 寵物蛋對應Npc)
        public UInt16 UseCount;         //可使用次數 0 不限
        public UInt16 Restrict;         //限制旗標
        public UInt16 ItemAvailTime;    //時效(小時) 0 無時效
        public UInt16 FurPutKind;       //家具擺放種類旗標
        public UInt16 AssignId;         //指定使用ID
        public UInt16 SkillLink;        //連結技能
        public UInt16 BoyGID;           //男裝圖號
        public UInt16 GirlGID;          //女裝圖號
        public UInt16 BoyGID2;          //男裝圖號2
        public UInt16 GirlGID2;         //女裝圖號2
        public UInt16 BoySGID;          //男小圖
        public UInt16 GirlSGID;         //女小圖
        public UInt16 PicLeftId;        //左圖
        public UInt16 PicRightId;       //右圖
        public UInt16[] Attribute;      //附加屬性種類
        public int[] Value;             //附加屬性數值
        public int[] TopColorNo;        //色碼(武器) [性別]
        public int[] MiddleColorNo;     //色碼(衣服) [性別]
        public int[] BottomColorNo;     //色碼(帽子) [性別]
        public int[] WeaponColorNo;     //色碼(裝飾) [性別]
        public int SpareInt1;

        /// <summary>iPos 讀完本筆後指向下一筆開頭</summary>
        public COneItemData(byte[] aryBytes, ref int iPos)
        {
            gDataFunc.ReadData(aryBytes, ref iPos, out ID);
            gDataFunc.ReadData(aryBytes, ref iPos, out Name, C_NameLen, true);
            // The conversion works in place on the string just read, so Name holds the converted
            // text from construction on.
            GBig5Fun.Instance.TryToSimplified(ref Name);
            gDataFunc.ReadData(aryBytes, ref iPos, out Desc, C_DescLen, true);
            GBig5Fun.Instance.TryToSimplified(ref Desc);
            gDataFunc.ReadData(aryBytes, ref iPos, out Kind);
            gDataFunc.ReadData(aryBytes, ref iPos, out Level);
            gDataFunc.ReadData(aryBytes, ref iPos, out FitType);
            gDataFunc.ReadData(aryBytes, ref iPos, out SpecialAbility);
            gDataFunc.ReadData(aryBytes, ref iPos, out NeedLV);
            gDataFunc.ReadData(aryBytes, ref iPos, out Gender);
            gDataFunc.ReadData(aryBytes, ref iPos, out Evolution);
            gDataFunc.ReadData(aryBytes, ref iPos, out OpenUsed);
            gDataFunc.ReadData(aryBytes, ref iPos, out ItemW);
            gDataFunc.ReadData(aryBytes, ref iPos, out ItemH);
            gDataFunc.ReadData(aryBytes, ref iPos, out SizeW);
            gDataFunc.ReadData(aryBytes, ref iPos, out SizeH);
            gDataFunc.ReadData(aryBytes, ref iPos, out SizeL);
            gDataFunc.ReadData(aryBytes, ref iPos, out Spare1);
            gDataFunc.ReadData(aryBytes, ref iPos, out Price);
            gDataFunc.ReadData(aryBytes, ref iPos, out SellPrice);
            gDataFunc.ReadData(aryBytes, ref iPos, out PurplePoint);
            gDataFunc.ReadData(aryBytes, ref iPos, out PresentID);
            gDataFunc.ReadData(aryBytes, ref iPos, out UseCount);
            gDataFunc.ReadData(aryBytes, ref iPos, out Restrict);
            gDataFunc.ReadData(aryBytes, ref iPos, out ItemAvailTime);
            gDataFunc.ReadData(aryBytes, ref iPos, out FurPutKind);
            gDataFunc.ReadData(aryBytes, ref iPos, out AssignId);
            gDataFunc.ReadData(aryBytes, ref iPos, out SkillLink);
            gDataFunc.ReadData(aryBytes, ref iPos, out BoyGID);
            gDataFunc.ReadData(aryBytes, ref iPos, out GirlGID);
            gDataFunc.ReadData(aryBytes, ref iPos, out BoyGID2);
            gDataFunc.ReadData(aryBytes, ref iPos, out GirlGID2);
            gDataFunc.ReadData(aryBytes, ref iPos, out BoySGID);
            gDataFunc.ReadData(aryBytes, ref iPos, out GirlSGID);
            gDataFunc.ReadData(aryBytes, ref iPos, out PicLeftId);
            gDataFunc.ReadData(aryBytes, ref iPos, out PicRightId);
            // Value is read as its own block after all the attributes; the two are not interleaved
            // in the record.
            gDataFunc.ReadData(aryBytes, ref iPos, out Attribute, C_AttrCount);
            gDataFunc.ReadData(aryBytes, ref iPos, out Value, C_AttrCount);
            // The colour arrays are read as four blocks in a row: all top colours, then middle,
            // bottom and weapon.
            gDataFunc.ReadData(aryBytes, ref iPos, out TopColorNo, C_SexCount);
            gDataFunc.ReadData(aryBytes, ref iPos, out MiddleColorNo, C_SexCount);
            gDataFunc.ReadData(aryBytes, ref iPos, out BottomColorNo, C_SexCount);
            gDataFunc.ReadData(aryBytes, ref iPos, out WeaponColorNo, C_SexCount);
            // This is the last read. Leaving it out would stop iPos short of the next record.
            gDataFunc.ReadData(aryBytes, ref iPos, out SpareInt1);
        }

        public void LargeMemoryClear()
        {
            // Only references are set to null, so ID, Kind, the prices and the other value fields
            // stay valid after clearing.
            Name = null;
            Desc = null;
            Attribute = null;
            Value = null;
            TopColorNo = null;
            MiddleColorNo = null;
            BottomColorNo = null;
            WeaponColorNo = null;
        }
    }
}
