/*
 * Parses recipe records from a decrypted byte buffer into DataMap, keyed by recipe ID. The lookups
 * by product, design item or material then scan those records. Start must run before
 * LoadDataFromBytes, because the loader adds to DataMap without creating it. Failed lookups return
 * ID 0 or a default record instead of null.
 */
using System;
using Game.Download;
using Game.Utility.Data;

namespace Game.Data
{
    /// <summary>
    /// 讀入 Compound2.dat (合成配方) 至 DataMap，以配方流水號為鍵。
    /// 提供由製成品、設計圖、材料反查配方。
    /// </summary>
    public class CCompound2DataManager : CDataBehaviour_Bytes
    {
        public override string DataFileName { get { return "Compound2.dat"; } }
        protected override FuncAfterDownloadDo FKeepDnlRecMethod { get { return null; } }

        void Start()
        {
            // DataMap is created here, before any local load, because LoadDataFromBytes only adds
            // to it.
            DataMap = new DataDictionary<ushort, IGameDataStruct>();
            if (WL.IsDeveUseEditorData)
                LoadLocalData(false);
        }

        public override bool LoadDataFromBytes()
        {
            try
            {
                // Called once before the first record is read.
                gDataFunc.InitReadDecrypt();
                int iPos = 0;
                // Each record constructor advances iPos past its own bytes. The loop ends only
                // when iPos reaches BytesSize.
                while (iPos < BytesSize)
                {
                    COneCompoundItemRdData cNew = new COneCompoundItemRdData(sbAry_FCurrDataByte, ref iPos);
                    // Records with ID 0 still use up their bytes but are not stored. This is why 0
                    // can mean "none" in the lookups below.
                    if (cNew.ID == 0)
                        continue;
                    // On a duplicate ID the first record is kept and the later one is only logged.
                    if (DataMap.ContainsKey(cNew.ID))
                        gDataFunc.Log(DataFileName + " Same ID Exists! ID=" + cNew.ID.ToString(), true);
                    else
                        DataMap.Add(cNew.ID, cNew);
                }
                return true;
            }
            catch (Exception ex)
            {
                WL.DebugLog.AddErrLog(this, ex);
                // Records added before the exception stay in DataMap even though false is
                // returned.
                return false;
            }
        }

        /// <summary>依配方流水號取配方，找不到傳回 ItemId 為0的預設值</summary>
        public COneCompoundItemRdData FindOne2(int iCompoundID)
        {
            IGameDataStruct cData;
            // The range check runs before the cast, so an ID such as 70000 is rejected instead of
            // wrapping to 4464.
            if (DataMap == null || iCompoundID <= 0 || iCompoundID > UInt16.MaxValue || !DataMap.TryGetValue((UInt16)iCompoundID, out cData))
                return new COneCompoundItemRdData();
            return (COneCompoundItemRdData)cData;
        }

        /// <summary>依製成品取配方</summary>
        public COneCompoundItemRdData FindOne(int iItemID)
        {
            return FindOne2(FindOneIdx(iItemID));
        }

        /// <summary>製成品的配方流水號，沒有則為0</summary>
        public UInt16 FindOneIdx(int iItemID)
        {
            if (DataMap == null || iItemID <= 0)
                return 0;
            // Linear scan over every recipe. If more than one recipe makes the same item, the
            // first one in dictionary enumeration order wins.
            foreach (IGameDataStruct cData in DataMap.Values)
            {
                COneCompoundItemRdData cOne = (COneCompoundItemRdData)cData;
                if (cOne.ItemId == iItemID)
                    return cOne.ID;
            }
            return 0;
        }

        /// <summary>設計圖道具對應的配方流水號，沒有則為0</summary>
        public UInt16 DesingID_To_CompoundID(int iDesignID)
        {
            if (DataMap == null || iDesignID <= 0)
                return 0;
            foreach (IGameDataStruct cData in DataMap.Values)
            {
                COneCompoundItemRdData cOne = (COneCompoundItemRdData)cData;
                if (cOne.DesignId == iDesignID)
                    return cOne.ID;
            }
            return 0;
        }

        /// <summary>材料(製成品)的配方流水號，沒有則為0</summary>
        public UInt16 GetItemId(int iMaterialID)
        {
            // Same lookup as FindOneIdx: a material is looked up as the product of a recipe.
            return FindOneIdx(iMaterialID);
        }

        /// <summary>製作此材料(製成品)的機台道具，沒有則為0</summary>
        public UInt16 GetMachineId(int iMaterialID)
        {
            // When no recipe exists, FindOneIdx returns 0 and FindOne2(0) returns a default
            // record, so this reads MachineId from that default.
            return FindOne(iMaterialID).MachineId;
        }
    }
}
