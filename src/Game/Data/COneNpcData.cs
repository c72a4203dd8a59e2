/*
 * Holds one NPC record from Npc.dat, read field by field in declaration order, so that order is
 * the record layout. The name is read at a fixed length and converted through GBig5Fun's
 * TryToSimplified. Colours here are single ints, and the skill list is one array. A
 * default-constructed value has ID 0 and a null Name and Skill; CNpcDataManager returns it for
 * unknown IDs and guards against those nulls.
 */
using System;
using Game.Utility;
using Game.Utility.Data;

namespace Game.Data
{
    /// <summary>
    /// 一筆Npc資料 (Npc.dat). 建構式依宣告順序讀入，讀取順序即檔案中一筆資料的位元組排列。
    /// Skill 以 1 起算 (Skill[0] 不用)。
    /// </summary>
    public struct COneNpcData : IGameDataStruct
    {
        public const int C_NameLen = 21;
        /// <summary>
        /// Skill is read with C_SkillCount + 1 entries, so slot 0 takes up space in the record even
        /// though it is unused.
        /// </summary>
        public const int C_SkillCount = 10;

        public UInt16 ID;
        public String Name;             //Npc名稱
        public byte Kind;               //種類 (E_NPCKind)
        public byte NpcKind;            //Npc分類 (NpcKind)
        public byte GenusKind;          //族類
        public byte Element;            //屬性
        public byte BodyKind;           //體型 1~4
        public byte SizeKind;           //圖片尺寸 (E_JmaPicSize)
        public byte VisibleKind;        //顯示種類 1 巨大
        public byte ShadowSize;         //影子大小 2 無影
        public byte HangKind;           //掛載種類
        public byte HPTub;              //血條數
        public byte Weapon;             //武器種類
        public byte GrowKey;            //成長(轉生)編號 0 無
        public byte ForceStep;          //強制踏步
        public UInt16 StepSound;        //腳步音效
        /// <summary>
        /// These five stats are read back to back as UInt16 values, between StepSound and GRole.
        /// </summary>
        public UInt16 Int;
        public UInt16 Stg;
        public UInt16 Con;
        public UInt16 Agi;
        public UInt16 Wis;
        public UInt16 GRole;            //身體圖號
        public UInt16 GMask;            //臉圖號
        /// <summary>
        /// SmallHeadPic is an int while the other picture numbers are UInt16, so it is read with
        /// the int overload.
        /// </summary>
        public int SmallHeadPic;        //小頭像
        public UInt16 WeaponPic;        //武器圖號
        public UInt16 OldNpcID;         //轉生前(舊)Npc
        public UInt16 RevDegreeFlag;    //轉生開放Mark
        public int MercenaryTime;       //傭兵時限 0 非傭兵
        public int TopColorNo;
        public int MiddleColorNo;
        public int BottomColorNo;
        public int WeaponColorNo;
        public UInt16[] Skill;          //技能 [1..C_SkillCount]
        public int SpareInt1;

        public COneNpcData(byte[] aryBytes, ref int iPos)
        {
            gDataFunc.ReadData(aryBytes, ref iPos, out ID);
            gDataFunc.ReadData(aryBytes, ref iPos, out Name, C_NameLen, true);
            // Converted in place right after the read, so the stored name is already the converted
            // text.
            GBig5Fun.Instance.TryToSimplified(ref Name);
            gDataFunc.ReadData(aryBytes, ref iPos, out Kind);
            gDataFunc.ReadData(aryBytes, ref iPos, out NpcKind);
            gDataFunc.ReadData(aryBytes, ref iPos, out GenusKind);
            gDataFunc.ReadData(aryBytes, ref iPos, out Element);
            gDataFunc.ReadData(aryBytes, ref iPos, out BodyKind);
            gDataFunc.ReadData(aryBytes, ref iPos, out SizeKind);
            gDataFunc.ReadData(aryBytes, ref iPos, out VisibleKind);
            gDataFunc.ReadData(aryBytes, ref iPos, out ShadowSize);
            gDataFunc.ReadData(aryBytes, ref iPos, out HangKind);
            gDataFunc.ReadData(aryBytes, ref iPos, out HPTub);
            gDataFunc.ReadData(aryBytes, ref iPos, out Weapon);
            gDataFunc.ReadData(aryBytes, ref iPos, out GrowKey);
            gDataFunc.ReadData(aryBytes, ref iPos, out ForceStep);
            gDataFunc.ReadData(aryBytes, ref iPos, out StepSound);
            gDataFunc.ReadData(aryBytes, ref iPos, out Int);
            gDataFunc.ReadData(aryBytes, ref iPos, out Stg);
            gDataFunc.ReadData(aryBytes, ref iPos, out Con);
            gDataFunc.ReadData(aryBytes, ref iPos, out Agi);
            gDataFunc.ReadData(aryBytes, ref iPos, out Wis);
            gDataFunc.ReadData(aryBytes, ref iPos, out GRole);
            gDataFunc.ReadData(aryBytes, ref iPos, out GMask);
            gDataFunc.ReadData(aryBytes, ref iPos, out SmallHeadPic);
            gDataFunc.ReadData(aryBytes, ref iPos, out WeaponPic);
            gDataFunc.ReadData(aryBytes, ref iPos, out OldNpcID);
            gDataFunc.ReadData(aryBytes, ref iPos, out RevDegreeFlag);
            gDataFunc.ReadData(aryBytes, ref iPos, out MercenaryTime);
            gDataFunc.ReadData(aryBytes, ref iPos, out TopColorNo);
            gDataFunc.ReadData(aryBytes, ref iPos, out MiddleColorNo);
            gDataFunc.ReadData(aryBytes, ref iPos, out BottomColorNo);
            gDataFunc.ReadData(aryBytes, ref iPos, out WeaponColorNo);
            // The count includes slot 0, so C_SkillCount 10 reads 11 values, and lookups start at
            // index 1.
            gDataFunc.ReadData(aryBytes, ref iPos, out Skill, C_SkillCount + 1);
            // Read last, so iPos ends at the start of the next record.
            gDataFunc.ReadData(aryBytes, ref iPos, out SpareInt1);
        }

        public void LargeMemoryClear()
        {
            // After clearing, GetName gives an empty string and FindNpcSkill returns 0 for this
            // record, since both handle the nulls.
            Name = null;
            Skill = null;
        }
    }
}
