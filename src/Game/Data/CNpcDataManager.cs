/*
 * Loads the Npc.dat byte table into DataMap, keyed by NPC ID, and answers per-field queries for
 * the rest of the game. Start creates the map and, when editor data is enabled, loads it at once;
 * otherwise the base class drives loading through LoadDataFromBytes. Every query goes through
 * FindOne, which returns a default record with ID 0 for unknown IDs, so the getters return zero or
 * empty values instead of throwing. The reverse lookups by old NPC ID and by grow key scan every
 * loaded record.
 */
using System;
using Game.Download;
using Game.Utility.Data;

namespace Game.Data
{
    /// <summary>
    /// 讀入 Npc.dat 至 DataMap (以 Npc ID 為鍵)，並提供各欄位查詢。
    /// 找不到的 ID 傳回 ID 為 0 的預設資料。
    /// </summary>
    public class CNpcDataManager : CDataBehaviour_Bytes
    {
        public override string DataFileName { get { return "Npc.dat"; } }
        protected override FuncAfterDownloadDo FKeepDnlRecMethod { get { return null; } }

        void Start()
        {
            // The map has to exist before any load, because LoadDataFromBytes adds to it without a
            // null check.
            DataMap = new DataDictionary<ushort, IGameDataStruct>();
            if (WL.IsDeveUseEditorData)
                LoadLocalData(false);
        }

        public override bool LoadDataFromBytes()
        {
            try
            {
                // Decoding is initialised before the first record, so each load starts decoding
                // from the start of the buffer.
                gDataFunc.InitReadDecrypt();
                int iPos = 0;
                while (iPos < BytesSize)
                {
                    // Each constructor call reads one whole record and moves iPos past it through
                    // the ref argument, and that is what advances this loop.
                    COneNpcData cNew = new COneNpcData(sbAry_FCurrDataByte, ref iPos);
                    // ID 0 is what FindOne's not-found result carries, so records with ID 0 are
                    // dropped.
                    if (cNew.ID == 0)
                        continue;
                    // When an ID repeats, the first record stays in the map and each later one is
                    // only logged.
                    if (DataMap.ContainsKey(cNew.ID))
                        gDataFunc.Log(DataFileName + " Same ID Exists! ID=" + cNew.ID.ToString(), true);
                    else
                        DataMap.Add(cNew.ID, cNew);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Records added before the exception stay in DataMap, and the false result marks
                // the load as failed.
                WL.DebugLog.AddErrLog(this, ex);
                return false;
            }
        }

        public COneNpcData FindOne(int iID)
        {
            // IDs outside 1..65535 cannot be UInt16 keys, so they get the default record without a
            // map lookup.
            if (iID <= 0 || iID > UInt16.MaxValue || DataMap == null)
                return new COneNpcData();
            IGameDataStruct cData;
            if (!DataMap.TryGetValue((UInt16)iID, out cData))
                return new COneNpcData();
            return (COneNpcData)cData;
        }

        /// <summary>
        /// The default record's Name is null, which is why this falls back to an empty string.
        /// </summary>
        public String GetName(int iID) { return FindOne(iID).Name ?? string.Empty; }
        public byte GetKind(int iID) { return FindOne(iID).Kind; }
        public byte GetNpcKind(int iID) { return FindOne(iID).NpcKind; }
        public byte GetGenusKind(int iID) { return FindOne(iID).GenusKind; }
        public byte GetElement(int iID) { return FindOne(iID).Element; }
        public byte GetShadowSize(int iID) { return FindOne(iID).ShadowSize; }
        public byte GetVisibleKind(int iID) { return FindOne(iID).VisibleKind; }
        public byte GetGrowKey(int iID) { return FindOne(iID).GrowKey; }
        public UInt16 GetBodyPicNum(int iID) { return FindOne(iID).GRole; }
        public UInt16 GetFacePicNum(int iID) { return FindOne(iID).GMask; }
        public int GetSmallHeadPicNum(int iID) { return FindOne(iID).SmallHeadPic; }
        public UInt16 GetWeaponPicNum(int iID) { return FindOne(iID).WeaponPic; }
        public UInt16 GetStepSound(int iID) { return FindOne(iID).StepSound; }
        public bool IsForceStep(int iID) { return FindOne(iID).ForceStep != 0; }
        /// <summary>傭兵時限，0 表示非傭兵</summary>
        public int IsMercenary(int iID) { return FindOne(iID).MercenaryTime; }
        public UInt16 RevDegreeFalg(int iID) { return FindOne(iID).RevDegreeFlag; }

        public Game.Type.Role.E_JmaPicSize GetBodySizeKind(int iID)
        {
            // An unknown ID gives SizeKind 0, cast to E_JmaPicSize.
            return (Game.Type.Role.E_JmaPicSize)FindOne(iID).SizeKind;
        }

        /// <summary>色碼表字串: 四組色碼各以9位數字串接 (同 CItemDataManager.GetEquipColorTable)</summary>
        public String GetColorTable(int iID)
        {
            COneNpcData cNpc = FindOne(iID);
            // An unknown NPC gives an empty string instead of four blocks of zeros.
            if (cNpc.ID == 0)
                return string.Empty;
            // Each colour is padded to nine digits, so TopColorNo 12345 becomes "000012345", and
            // four non-negative values make a 36-character string.
            return cNpc.TopColorNo.ToString("000000000") + cNpc.MiddleColorNo.ToString("000000000") + cNpc.BottomColorNo.ToString("000000000") + cNpc.WeaponColorNo.ToString("000000000");
        }

        /// <summary>技能在此Npc技能欄的位置 (1起算)，沒有則為0</summary>
        public byte FindNpcSkill(int iNpcID, int iSkillID)
        {
            COneNpcData cNpc = FindOne(iNpcID);
            // Skill is null on the default record returned for unknown IDs and after
            // LargeMemoryClear.
            if (cNpc.Skill == null || iSkillID <= 0)
                return 0;
            // Index 0 is the unused slot and is skipped. For example, if Skill[3] equals iSkillID,
            // the result is 3.
            for (int i = 1; i < cNpc.Skill.Length; i++)
            {
                if (cNpc.Skill[i] == iSkillID)
                    return (byte)i;
            }
            return 0;
        }

        /// <summary>轉生後(新)Npc 對應的轉生前(舊)Npc，沒有則為0</summary>
        public UInt16 NewNpcToOldNpc(UInt16 wNewID)
        {
            // An unknown new ID returns the default record, whose OldNpcID is 0.
            return FindOne(wNewID).OldNpcID;
        }

        /// <summary>由轉生前(舊)Npc 找轉生後(新)Npc，沒有則為0</summary>
        public UInt16 OldNpcToNewNpc(UInt16 wOldID)
        {
            if (wOldID == 0 || DataMap == null)
                return 0;
            // This is a linear scan over all records, and the first record in the map's
            // enumeration order whose OldNpcID matches is returned.
            foreach (IGameDataStruct cData in DataMap.Values)
            {
                COneNpcData cNpc = (COneNpcData)cData;
                if (cNpc.OldNpcID == wOldID)
                    return cNpc.ID;
            }
            return 0;
        }

        /// <summary>由成長編號找Npc ID，沒有則為0</summary>
        public UInt16 GetGrowKeyToId(int iGrowKey)
        {
            // GrowKey is a byte, so a value above 255 scans the whole map and returns 0.
            if (iGrowKey <= 0 || DataMap == null)
                return 0;
            foreach (IGameDataStruct cData in DataMap.Values)
            {
                COneNpcData cNpc = (COneNpcData)cData;
                if (cNpc.GrowKey == iGrowKey)
                    return cNpc.ID;
            }
            return 0;
        }
    }
}
