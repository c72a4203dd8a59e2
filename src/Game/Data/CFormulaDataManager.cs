/*
 * Loads one or more formula coefficient sets from decrypted bytes into DataMap. The set with the
 * smallest nonzero ID becomes Current. A load that stores no valid set reports failure.
 */
using System;
using Game.Download;
using Game.Utility.Data;

namespace Game.Data
{
    /// <summary>
    /// 讀入 Formula.dat (能力計算公式係數)。檔內可有多組，以 ID 為鍵；
    /// Current 為 ID 最小的一組 (尚未讀入時為全 0 的預設值)。
    /// </summary>
    public class CFormulaDataManager : CDataBehaviour_Bytes
    {
        public override string DataFileName { get { return "Formula.dat"; } }
        protected override FuncAfterDownloadDo FKeepDnlRecMethod { get { return null; } }

        private COneFormulaData m_cCurrent;

        /// <summary>目前使用的公式係數</summary>
        public COneFormulaData Current
        {
            get { return m_cCurrent; }
        }

        void Start()
        {
            DataMap = new DataDictionary<ushort, IGameDataStruct>();
            if (WL.IsDeveUseEditorData)
                LoadLocalData(false);
        }

        public override bool LoadDataFromBytes()
        {
            try
            {
                gDataFunc.InitReadDecrypt();
                int iPos = 0;
                UInt16 wFirstID = 0;
                while (iPos < BytesSize)
                {
                    COneFormulaData cNew = new COneFormulaData(sbAry_FCurrDataByte, ref iPos);
                    // Records with ID 0 and duplicate IDs are skipped without a log, so the first
                    // record for an ID is kept.
                    if (cNew.ID == 0 || DataMap.ContainsKey(cNew.ID))
                        continue;
                    DataMap.Add(cNew.ID, cNew);
                    // Keeps the minimum as records arrive. IDs 5, 2, 9 leave Current at the record
                    // with ID 2.
                    if (wFirstID == 0 || cNew.ID < wFirstID)
                    {
                        wFirstID = cNew.ID;
                        m_cCurrent = cNew;
                    }
                }
                // Returns false when no nonzero ID was found, even though no exception occurred.
                return wFirstID != 0;
            }
            catch (Exception ex)
            {
                WL.DebugLog.AddErrLog(this, ex);
                // On an exception, Current may already point at a record from the part that was
                // read.
                return false;
            }
        }
    }
}
