/*
 * Reads a merged event file. A header gives the entry count, and a directory maps each event
 * number to a position and size. The whole byte buffer is kept so that event bodies can be read
 * later by position. FindOne consults only the directory, so it returns data only after a
 * successful LoadDataFromBytes.
 */
using System;
using System.Collections.Generic;
using Game.Download;
using Game.Type.Events;
using Game.Utility.Data;

namespace Game.Data
{
    /// <summary>
    /// 讀入合併事件檔 Event.emg: 檔頭 rdEmgHead，其後 FileCount 筆目錄 rdEveMrgHead
    /// (事件號、地形號、資料位置、大小)，再後為各場景事件資料。
    /// 整份位元組保留於 EmgDataBytes，供 EveUtilityFuncs.ReadEve 依目錄位置讀取。
    /// </summary>
    public class CEveDataManager : CDataBehaviour_Bytes
    {
        public override string DataFileName { get { return "Event.emg"; } }
        protected override FuncAfterDownloadDo FKeepDnlRecMethod { get { return null; } }

        private byte[] m_aryEmgBytes;
        private Dictionary<UInt16, TBk_EveMrgInfo> m_dictEveInfo = new Dictionary<UInt16, TBk_EveMrgInfo>();

        /// <summary>整份合併事件檔內容，尚未讀入為 null</summary>
        public byte[] EmgDataBytes
        {
            get { return m_aryEmgBytes; }
        }

        void Start()
        {
            if (WL.IsDeveUseEditorData)
                LoadLocalData(false);
        }

        public override bool LoadDataFromBytes()
        {
            try
            {
                gDataFunc.InitReadDecrypt();
                int iPos = 0;
                // The header must be read first, because its FileCount bounds the directory loop
                // and iPos moves past it.
                rdEmgHead rHead = new rdEmgHead(sbAry_FCurrDataByte, ref iPos);
                m_dictEveInfo.Clear();
                // The loop stops at FileCount entries or at the end of the bytes, whichever comes
                // first, so a truncated directory yields fewer entries.
                for (int i = 0; i < rHead.FileCount && iPos < BytesSize; i++)
                {
                    rdEveMrgHead rOne = new rdEveMrgHead(sbAry_FCurrDataByte, ref iPos);
                    // For a duplicate event number the first directory entry is kept and the later
                    // one is only logged.
                    if (m_dictEveInfo.ContainsKey(rOne.EveNo))
                        gDataFunc.Log(DataFileName + " Same EveNo Exists! EveNo=" + rOne.EveNo.ToString(), true);
                    else
                        m_dictEveInfo.Add(rOne.EveNo, new TBk_EveMrgInfo(rOne));
                }
                // 共用的靜態緩衝區讀完即釋放，故保留本檔的參考
                m_aryEmgBytes = sbAry_FCurrDataByte;
                return true;
            }
            catch (Exception ex)
            {
                WL.DebugLog.AddErrLog(this, ex);
                // If an exception is thrown after the directory is cleared, the directory is left
                // partly filled and the previous byte reference is kept.
                return false;
            }
        }

        /// <summary>找事件檔目錄，找不到傳回 false</summary>
        public bool FindOne(UInt16 wEveNo, out TBk_EveMrgInfo cInfo)
        {
            // Only directory metadata is returned. The caller reads the event bytes from
            // EmgDataBytes using this info.
            return m_dictEveInfo.TryGetValue(wEveNo, out cInfo);
        }
    }
}
