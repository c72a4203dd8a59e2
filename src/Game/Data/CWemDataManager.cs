/*
 * Reads a binary directory of decoration entries: an int count, then records of a fixed-width
 * name, a position and a size. Each position and size is indexed by the name with trailing NULs
 * trimmed. The whole byte array is kept in WemDataBytes, so an entry can later be decoded at its
 * stored position with the stored size. Until LoadDataFromBytes has run, GetDataPos returns -1 and
 * GetDataSize returns 0 for every name.
 */
using System;
using System.Collections.Generic;
using Game.Download;
using Game.Utility.Data;

namespace Game.Data
{
    /// <summary>
    /// 讀入地圖裝飾物設定檔 Wem.dat: 開頭為筆數(int)，其後每筆目錄為 名稱(ROneWemData.C_NameLen)、
    /// 資料位置(int)、資料大小(int)；位置為自檔頭起算。整份位元組保留於 WemDataBytes，
    /// 由 CElmDataCtrl 依名稱取得位置與大小後以 ROneWemData 讀取。
    /// </summary>
    public class CWemDataManager : CDataBehaviour_Bytes
    {
        public override string DataFileName { get { return "Wem.dat"; } }
        protected override FuncAfterDownloadDo FKeepDnlRecMethod { get { return null; } }

        private byte[] m_aryWemBytes;
        private Dictionary<string, int> m_dictPos = new Dictionary<string, int>();
        private Dictionary<string, int> m_dictSize = new Dictionary<string, int>();

        /// <summary>整份裝飾物設定檔內容，尚未讀入為 null</summary>
        public byte[] WemDataBytes
        {
            get { return m_aryWemBytes; }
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
                // iPos is a single cursor shared by every ReadData call below. Each read moves it
                // forward, so the order of the reads must match the byte layout of the file.
                int iPos = 0;
                int iCount;
                gDataFunc.ReadData(sbAry_FCurrDataByte, ref iPos, out iCount);
                // Both dictionaries are cleared together and filled together, so they always hold
                // the same set of names.
                m_dictPos.Clear();
                m_dictSize.Clear();
                // The loop stops after iCount records or once the cursor reaches BytesSize. If the
                // count is larger than the data, no new record is started past the end.
                for (int i = 0; i < iCount && iPos < BytesSize; i++)
                {
                    string strName;
                    int iDataPos, iDataSize;
                    gDataFunc.ReadData(sbAry_FCurrDataByte, ref iPos, out strName, ROneWemData.C_NameLen, false);
                    gDataFunc.ReadData(sbAry_FCurrDataByte, ref iPos, out iDataPos);
                    gDataFunc.ReadData(sbAry_FCurrDataByte, ref iPos, out iDataSize);
                    // Names are stored NUL-padded to C_NameLen. Trimming lets a lookup with "abc"
                    // match a stored "abc\0\0…". A null read becomes an empty string.
                    strName = (strName ?? string.Empty).TrimEnd((char)0);
                    // All three fields are read before this check, so skipping an entry still
                    // advances past its record. For empty names and duplicates, the first
                    // occurrence of a name is the one that is kept.
                    if (strName.Length == 0 || m_dictPos.ContainsKey(strName))
                        continue;
                    m_dictPos.Add(strName, iDataPos);
                    m_dictSize.Add(strName, iDataSize);
                }
                // 共用的靜態緩衝區讀完即釋放，故保留本檔的參考
                m_aryWemBytes = sbAry_FCurrDataByte;
                return true;
            }
            catch (Exception ex)
            {
                // If an exception occurs, the dictionaries keep whatever records were added before
                // the failure, and m_aryWemBytes keeps its previous value.
                WL.DebugLog.AddErrLog(this, ex);
                return false;
            }
        }

        /// <summary>裝飾物資料位置，找不到為 -1</summary>
        public int GetDataPos(string strElmName)
        {
            int iPos;
            // The null check comes first because Dictionary.TryGetValue throws
            // ArgumentNullException on a null key.
            if (strElmName == null || !m_dictPos.TryGetValue(strElmName, out iPos))
                return -1;
            return iPos;
        }

        /// <summary>裝飾物資料大小，找不到為 0</summary>
        public int GetDataSize(string strElmName)
        {
            int iSize;
            // As in GetDataPos, a null name or a missing name gives the not-found value, which
            // here is 0.
            if (strElmName == null || !m_dictSize.TryGetValue(strElmName, out iSize))
                return 0;
            return iSize;
        }
    }
}
