/*
 * Reads typed values out of a byte array at a moving cursor, optionally undoing an
 * XOR-then-subtract encoding, and maps guide keyword strings to enum values. ReadData maps T to an
 * E_DataType with GetDataType and pulls each element through DoPosConvert, which moves the cursor
 * by the element size. It then applies DoDataDecrypt using the static keys set by SetReadDecrypt
 * or cleared by InitReadDecrypt. Strings go through HandleDataString, which copies into the shared
 * FBytes buffer, may reverse it, then passes a slice to GTransWordsFunc.GetString. All state is
 * static, so keys and buffer are shared by every caller, and failures are logged through a lazily
 * created on-screen logger.
 */
using System;
using Game.Utility;
using Game.Const;
using Game.Data;
using Game.Type;
using UnityEngine;
using PrisaVio_DLL.DebugLog;

namespace Game.Utility.Data
{
    public static class gDataFunc
    {
        //解碼用
        public static byte FReadXorByte = 0;
        public static ushort FReadXorWord = 0;
        public static int FReadXorInt = 0;
        public static double FreadXorDouble = 0;
        /// <summary>
        /// Subtracted after the XOR step in every DoDataDecrypt overload; the XOR keys above pick
        /// the width-matching key for byte, ushort and int values.
        /// </summary>
        public static byte FDataBias = 0;
        /// <summary>
        /// Set by FreeDataBytes and never cleared here; once true, HandleDataString sizes a fresh
        /// FBytes to the exact string length instead of the initial 255.
        /// </summary>
        static bool bInitFreed = false;

        /// <summary>
        /// Scratch buffer reused by every HandleDataString call; it is only ever replaced by a
        /// larger one or dropped to null by FreeDataBytes, and stale bytes beyond the current read
        /// length are left in place.
        /// </summary>
        static byte[] FBytes = null;

        static CDebugLog m_cLog = null;

        /// <summary>
        /// Get and Initial the Default Logger for this class
        /// </summary>
        static CDebugLog Logger
        {
            get
            {
                // Created on first use only, so nothing is built when logging is switched off;
                // DontDestroyOnLoad keeps the logger object alive across Unity scene loads.
                if (!m_cLog)
                {
                    // if has custom gameobject, give the info of gameobject within the creation
                    G_ScreenLog.Initial(WL.IsDebug, WL.ShowDebugOnScreen);
                    m_cLog = G_ScreenLog.CreateOneDebugLog("DataManagerObj", 5, 10);
                    UnityEngine.Object.DontDestroyOnLoad(m_cLog.gameObject);
                }
                return m_cLog;
            }
        }

        public static CDebugLog CurrLogger
        {
            // Unlike Logger this does not create anything, so it stays null until the first Log
            // call that passes the FLogDataLoad gate.
            get
            {
                return m_cLog;
            }
        }

        public static void TraceLog(object o, bool bIsWarning = false)
        {
            // The object is turned into a string before reaching Log, so an Exception passed here
            // takes the plain or warning path, not the error path with its stack trace.
            Log(o.ToString() + " ; TRACE: " + g_Func.GetTraceMethodName(3), bIsWarning);
        }

        public static void Log(object o, bool bIsWarning = false)
        {
            // With DataMgrs.FLogDataLoad off, every message from this class, errors included, is
            // dropped and the logger is never created.
            if (!DataMgrs.FLogDataLoad) return;
            if (o is Exception)
            {
                Logger.AddErrLog((o as Exception).Message + " ,TRACE: " + (o as Exception).StackTrace);
                return;
            }
            if (bIsWarning) Logger.AddWarningLog(o.ToString());
            else Logger.AddLog(o.ToString());
        }

        /// <summary>
        /// Zero keys make decryption an identity: (x ^ 0) - 0 == x, so reads with bDecrypt true
        /// return raw values.
        /// </summary>
        public static void InitReadDecrypt()
        {
            FReadXorByte = 0;
            FReadXorWord = 0;
            FReadXorInt = 0;
            FDataBias = 0;
        }

        /// <summary>
        /// Keys must be set before ReadData is called with bDecrypt true; they stay in force for
        /// all later reads until changed again.
        /// </summary>
        public static void SetReadDecrypt(byte byXor, UInt16 wXor, Int32 iXor, byte byBias)
        {
            FReadXorByte = byXor;
            FReadXorWord = wXor;
            FReadXorInt = iXor;
            FDataBias = byBias;
        }

        /// <summary>
        /// Matches the exact runtime type only, so any type not listed, such as long, sbyte, an
        /// enum or a list, yields NONE, which ReadData treats as an unknown type.
        /// </summary>
        public static E_DataType GetDataType(System.Type T)
        {
            if (T == typeof(byte))
            {
                return E_DataType.BYTE;
            }
            else if (T == typeof(byte[]))
            {
                return E_DataType.ByteArray;
            }
            else if (T == typeof(bool))
            {
                return E_DataType.Boolean;
            }
            else if (T == typeof(UInt16))
            {
                return E_DataType.WORD;
            }
            else if (T == typeof(UInt16[]))
            {
                return E_DataType.WordArray;
            }
            else if (T == typeof(Int32))
            {
                return E_DataType.INT;
            }
            else if (T == typeof(Int32[]))
            {
                return E_DataType.IntArray;
            }
            else if (T == typeof(float))
            {
                return E_DataType.SINGLE;
            }
            else if (T == typeof(float[]))
            {
                return E_DataType.SingleArray;
            }
            else if (T == typeof(double))
            {
                return E_DataType.DOUBLE;
            }
            else if (T == typeof(double[]))
            {
                return E_DataType.DoubleArray;
            }
            else if (T == typeof(uint))
            {
                return E_DataType.UINT;
            }
            else if (T == typeof(uint[]))
            {
                return E_DataType.UIntArray;
            }
            else if (T == typeof(Int16))
            {
                return E_DataType.SMALLINT;
            }
            else if (T == typeof(Int16[]))
            {
                return E_DataType.SmallIntArray;
            }
            else if (T == typeof(string))
            {
                return E_DataType.STR;
            }

            return E_DataType.NONE;
        }

        public static void DoDataDecrypt(ref byte byVal)
        {
            // XOR is applied before the bias, so the inverse encoding adds the bias first, then
            // XORs. The int result goes through Convert.ToByte, which throws OverflowException
            // outside 0..255. Example: value 0x05, XOR 0x03 gives 0x06, bias 10 gives -4, which
            // throws; ReadData catches that and returns false.
            byVal = Convert.ToByte((byVal ^ FReadXorByte) - FDataBias);
        }

        public static void DoDataDecrypt(ref UInt16 wVal)
        {
            // The arithmetic is done in int, so a result below 0 or above 65535 makes
            // Convert.ToUInt16 throw OverflowException rather than wrap.
            wVal = Convert.ToUInt16((wVal ^ FReadXorWord) - FDataBias);
        }

        public static void DoDataDecrypt(ref Int32 iVal)
        {
            // Here the subtraction itself is int arithmetic, so in the default unchecked context a
            // result below Int32.MinValue wraps instead of throwing.
            iVal = Convert.ToInt32((iVal ^ FReadXorInt) - FDataBias);
        }

        public static void DoDataDecrypt(ref byte[] aryBytes)
        {
            // Elements are decoded in place; the array reference itself is never replaced, so the
            // ref is not needed for the result.
            if (aryBytes == null || aryBytes.Length <= 0) return;
            for (int a = 0; a < aryBytes.Length; ++a)
                DoDataDecrypt(ref aryBytes[a]);
        }

        public static void DoDataDecrypt(ref UInt16[] aryWords)
        {
            if (aryWords == null || aryWords.Length <= 0) return;
            for (int a = 0; a < aryWords.Length; ++a)
                DoDataDecrypt(ref aryWords[a]);
        }

        public static void DoDataDecrypt(ref Int32[] aryInts)
        {
            if (aryInts == null || aryInts.Length <= 0) return;
            for (int a = 0; a < aryInts.Length; ++a)
                DoDataDecrypt(ref aryInts[a]);
        }

        /// <summary>
        /// Swaps position a with iAvailableMaxLength - a for a below half of iAvailableMaxLength + 1,
        /// so bytes 0..iAvailableMaxLength are reversed whole. With iAvailableMaxLength 4 it swaps 0 with 4 and 1 with 3, and index 2
        /// stays put. An index past the array end is caught and logged rather than thrown.
        /// </summary>
        public static void DoDataStrReverse(int iAvailableMaxLength, ref byte[] aryStrBytes)
        {
            try
            {
                // HandleDataString passes length - 1 here, so the whole read range is reversed,
                // not just its first length - 1 bytes.
                int iHalfLength = Mathf.FloorToInt((iAvailableMaxLength + 1) / 2f);
                byte bySwap = 0;
                int iSwapedPos = 0;
                for (int a = 0; a < iHalfLength; ++a)
                {
                    iSwapedPos = iAvailableMaxLength + 1 - a - 1;
                    bySwap = aryStrBytes[iSwapedPos];
                    aryStrBytes[iSwapedPos] = aryStrBytes[a];
                    aryStrBytes[a] = bySwap;
                }
            }
            catch (Exception ex) { Log(ex); }
        }

        /// <summary>
        /// Only scalar types have a size; array, string and NONE return 0, which is why
        /// DoPosConvert advances the cursor only for scalars.
        /// </summary>
        private static int GetSize(E_DataType eType)
        {
            int iSize = 0;
            switch (eType)
            {
                case E_DataType.BYTE:
                    iSize = 1;
                    break;
                case E_DataType.Boolean:
                    iSize = 1;
                    break;
                case E_DataType.WORD:
                    iSize = 2;
                    break;
                case E_DataType.INT:
                    iSize = 4;
                    break;
                case E_DataType.SINGLE:
                    iSize = 4;
                    break;
                case E_DataType.DOUBLE:
                    iSize = 8;
                    break;
                case E_DataType.UINT:
                    iSize = 4;
                    break;
                case E_DataType.SMALLINT:
                    iSize = 2;
                    break;
            }

            return iSize;
        }

        /// <summary>
        /// 釋放掉 字串暫存用的陣列，這並不會影響資料的正確性
        /// (讀檔完畢之後及時的呼叫這個函式，來釋放記憶體)
        /// </summary>
        public static void FreeDataBytes()
        {
            FBytes = null;
            bInitFreed = true;
        }

        public static string HandleDataString(byte[] aryBytes, ref int iStartIndex, int iLength, bool bReverse = true, bool bIsBlockString = false)
        {
            string strResult = null;
            try
            {
                // The exception thrown here is caught below, so a zero or negative length yields
                // String.Empty rather than an error to the caller.
                if (iLength <= 0)
                {
                    Log("DataString 長度不可為 0 !", true);
                    throw new Exception("gDataFunc.HandleDataString() ERR! 長度不可為 0!");
                }

                int iAvailableMaxLength = iLength - 1;

                // The first allocation before FreeDataBytes is 255 bytes, so short strings reuse
                // one buffer. After a free, the buffer is sized to exactly iLength. In both states
                // it is regrown whenever a longer string arrives.
                if (FBytes == null)
                {
                    if (bInitFreed)
                    {
                        FBytes = new byte[iLength];
                    }
                    else
                    {
                        FBytes = new byte[255];
                    }
                }
                else if (FBytes.Length < iLength)
                {
                    FBytes = new byte[iLength];
                }

                // Every byte up to iLength is overwritten, so leftover bytes from an earlier,
                // longer string never leak into this one. Past the end of aryBytes, DoPosConvert
                // returns 0 without moving the cursor, so a short source pads with zeros.
                for (int a = 0; a < iLength; ++a)
                {
                    FBytes[a] = DoPosConvert<byte>(aryBytes, ref iStartIndex);
                }

                // In ReadData this flag receives bDecrypt, so for strings the only decoding step
                // is this reversal; no XOR or bias is applied.
                if (bReverse) DoDataStrReverse(iAvailableMaxLength, ref FBytes);

                //block string 前面會有長度 
                if (bIsBlockString)
                {
                    // The first byte, after any reversal, holds the text length; it is capped at
                    // iLength and the text starts at index 1. A zero length leaves strResult null.
                    byte byRealLength = Convert.ToByte(Math.Min(FBytes[0], iLength));
                    if (byRealLength > 0)
                        strResult = GTransWordsFunc.GetString(FBytes, 1, byRealLength);
                }
                else
                {
                    // Only iLength - 1 bytes are passed, so the last byte of the read range is
                    // left out. Example: iLength 4 reads 4 bytes, reverses indexes 0..3 and
                    // converts indexes 0..2.
                    strResult = GTransWordsFunc.GetString(FBytes, 0, iAvailableMaxLength);
                }
            }
            catch (Exception ex)
            {
                // Bytes already read stay consumed, so iStartIndex may have moved forward even
                // though an empty string is returned.
                WL.DebugLog.AddErrLog("new DataString ERR: " + ex.Message + ", Trace: " + g_Func.GetTraceMethodName(3));
                strResult = String.Empty;
            }
            
            return strResult;
        }

        public static string gBytesToString(byte[] aryData, bool bReverse = true, bool bIsBlockString = false)
        {
            // An empty or null array returns String.Empty directly, avoiding HandleDataString's
            // zero-length error log.
            if (aryData == null || aryData.Length <= 0) return string.Empty;
            int iStartIndex = 0;
            return HandleDataString(aryData, ref iStartIndex, aryData.Length, bReverse, bIsBlockString);
        }

        public static T DoPosConvert<T>(byte[] aryBytes, ref int iStartIdx)
        {
            // Only the start index is bounds-checked. Out of range, the default value comes back
            // and the cursor does not move; a multi-byte read that starts in range but runs past
            // the end makes BitConverter throw ArgumentException instead.
            if (iStartIdx < 0 || iStartIdx >= aryBytes.Length) return default(T);

            object AnyVal = null;
            E_DataType eDataType = gDataFunc.GetDataType(typeof(T));
            // BitConverter reads in the machine's byte order, so the data is assumed to match it.
            // Array and string types fall to the default branch and return default(T) without
            // advancing.
            switch (eDataType)
            {
                case E_DataType.BYTE:
                    AnyVal = aryBytes[iStartIdx];
                    break;
                case E_DataType.Boolean:
                    AnyVal = BitConverter.ToBoolean(aryBytes, iStartIdx);
                    break;
                case E_DataType.WORD:
                    AnyVal = BitConverter.ToUInt16(aryBytes, iStartIdx);
                    break;
                case E_DataType.INT:
                    AnyVal = BitConverter.ToInt32(aryBytes, iStartIdx);
                    break;
                case E_DataType.SINGLE:
                    AnyVal = BitConverter.ToSingle(aryBytes, iStartIdx);
                    break;
                case E_DataType.DOUBLE:
                    AnyVal = BitConverter.ToDouble(aryBytes, iStartIdx);
                    break;
                case E_DataType.UINT:
                    AnyVal = BitConverter.ToUInt32(aryBytes, iStartIdx);
                    break;
                case E_DataType.SMALLINT:
                    AnyVal = BitConverter.ToInt16(aryBytes, iStartIdx);
                    break;
                default:
                    return default(T);
            }
            // Example: reading an int at index 6 returns bytes 6..9 and leaves the cursor at 10,
            // so successive calls walk the buffer in order.
            iStartIdx += GetSize(eDataType);
            return (T)AnyVal;
        }

        /// <summary>
        /// iReadLen is the element count for array types and the byte count for strings; scalars
        /// ignore it. The result is false on an unknown type, a non-positive array length or any
        /// exception. On success the cursor sits just past the data read.
        /// </summary>
        public static bool ReadData<T>(byte[] aryData, ref int iReadPos, out T fVar, int iReadLen = 0, bool bDecrypt = true, bool bBlockReadString = false)
        {
            fVar = default(T);
            bool bSuccess = false;
            try
            {
                E_DataType eDataType = GetDataType(typeof(T));

                #region 根據型別分別轉換至 一般型別(byte, int, short...) 或者 陣列型別( byte[], int[], short[]...)
                switch (eDataType)
                {
                    // Only byte, ushort and int values and their arrays are passed through
                    // DoDataDecrypt; bool, float, double, uint and short are always returned raw,
                    // whatever bDecrypt says.
                    case E_DataType.BYTE:
                        {
                            byte byVal = DoPosConvert<byte>(aryData, ref iReadPos);
                            if (bDecrypt)
                                DoDataDecrypt(ref byVal);

                            fVar = (T)(object)byVal;
                        }
                        break;
                    case E_DataType.ByteArray:
                        {
                            // This return still runs the finally block, so a non-positive count is
                            // logged as an error even though nothing was read.
                            if (iReadLen <= 0) return false;
                            byte[] aryVal = new byte[iReadLen];
                            for (int a = 0; a < iReadLen; ++a)
                            {
                                aryVal[a] = DoPosConvert<byte>(aryData, ref iReadPos);
                            }
                            if (bDecrypt)
                                DoDataDecrypt(ref aryVal);
                            fVar = (T)(object)aryVal;
                        }
                        break;
                    case E_DataType.Boolean:
                        {
                            bool blVal = DoPosConvert<bool>(aryData, ref iReadPos);
                            fVar = (T)(object)blVal;
                        }
                        break;
                    case E_DataType.WORD:
                        {
                            UInt16 wVal = DoPosConvert<UInt16>(aryData, ref iReadPos);
                            if (bDecrypt)
                                DoDataDecrypt(ref wVal);

                            fVar = (T)(object)wVal;
                        }
                        break;
                    case E_DataType.WordArray:
                        {
                            if (iReadLen <= 0) return false;
                            UInt16[] aryVal = new UInt16[iReadLen];
                            for (int a = 0; a < iReadLen; ++a)
                            {
                                aryVal[a] = DoPosConvert<UInt16>(aryData, ref iReadPos);
                            }
                            if (bDecrypt)
                                DoDataDecrypt(ref aryVal);
                            fVar = (T)(object)aryVal;
                        }
                        break;
                    case E_DataType.INT:
                        {
                            Int32 iVal = DoPosConvert<Int32>(aryData, ref iReadPos);
                            if (bDecrypt)
                                DoDataDecrypt(ref iVal);

                            fVar = (T)(object)iVal;
                        }
                        break;
                    case E_DataType.IntArray:
                        {
                            if (iReadLen <= 0) return false;
                            Int32[] aryVal = new Int32[iReadLen];
                            for (int a = 0; a < iReadLen; ++a)
                            {
                                aryVal[a] = DoPosConvert<Int32>(aryData, ref iReadPos);
                            }
                            if (bDecrypt)
                                DoDataDecrypt(ref aryVal);
                            fVar = (T)(object)aryVal;
                        }
                        break;
                    case E_DataType.SINGLE:
                        {
                            float sVal = DoPosConvert<float>(aryData, ref iReadPos);
                            fVar = (T)(object)sVal;
                        }
                        break;
                    case E_DataType.SingleArray:
                        {
                            if (iReadLen <= 0) return false;
                            float[] aryVal = new float[iReadLen];
                            for (int a = 0; a < iReadLen; ++a)
                            {
                                aryVal[a] = DoPosConvert<float>(aryData, ref iReadPos);
                            }
                            fVar = (T)(object)aryVal;
                        }
                        break;
                    case E_DataType.DOUBLE:
                        {
                            double dVal = DoPosConvert<double>(aryData, ref iReadPos);
                            fVar = (T)(object)dVal;
                        }
                        break;
                    case E_DataType.DoubleArray:
                        {
                            if (iReadLen <= 0) return false;
                            double[] aryVal = new double[iReadLen];
                            for (int a = 0; a < iReadLen; ++a)
                            {
                                aryVal[a] = DoPosConvert<double>(aryData, ref iReadPos);
                            }
                            fVar = (T)(object)aryVal;
                        }
                        break;
                    case E_DataType.UINT:
                        {
                            UInt32 uiVal = DoPosConvert<UInt32>(aryData, ref iReadPos);
                            fVar = (T)(object)uiVal;
                        }
                        break;
                    case E_DataType.UIntArray:
                        {
                            if (iReadLen <= 0) return false;
                            UInt32[] aryVal = new UInt32[iReadLen];
                            for (int a = 0; a < iReadLen; ++a)
                            {
                                aryVal[a] = DoPosConvert<UInt32>(aryData, ref iReadPos);
                            }
                            fVar = (T)(object)aryVal;
                        }
                        break;
                    case E_DataType.SMALLINT:
                        {
                            Int16 siVal = DoPosConvert<Int16>(aryData, ref iReadPos);
                            fVar = (T)(object)siVal;
                        }
                        break;
                    case E_DataType.SmallIntArray:
                        {
                            if (iReadLen <= 0) return false;
                            Int16[] aryVal = new Int16[iReadLen];
                            for (int a = 0; a < iReadLen; ++a)
                            {
                                aryVal[a] = DoPosConvert<Int16>(aryData, ref iReadPos);
                            }
                            fVar = (T)(object)aryVal;
                        }
                        break;
                    case E_DataType.STR:
                        {
                            // Unlike the array cases, a zero iReadLen is not rejected here.
                            // HandleDataString logs it and returns an empty string, so ReadData
                            // still reports success.
                            string strVal = gDataFunc.HandleDataString(aryData, ref iReadPos, iReadLen, bDecrypt, bBlockReadString);
                            fVar = (T)(object)strVal;
                        }
                        break;
                    default:
                        // Both this log and the one in finally fire for an unknown type, because
                        // bSuccess is still false when the method returns.
                        gDataFunc.TraceLog(new Exception("讀取資料異常! 未知的資料型態!"), false);
                        return false;
                }
                #endregion

                bSuccess = true;
            }
            catch (Exception ex)
            {
                gDataFunc.Log(ex, false);
                return false;
            }
            finally
            {
                // Any path that leaves before bSuccess is set logs this second message, including
                // the catch branch above, which has already logged the exception itself.
                if (!bSuccess)
                {
                    gDataFunc.TraceLog(new Exception("讀取資料異常! 程式碼未知錯誤，請洽程式人員協助修正！"), false);
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// 取得此字串條件類別列舉
        /// </summary>
        /// <param name="strConditionName"></param>
        /// <returns></returns>
        public static E_GuideConditionType ConditionNameToType(string strConditionName)
        {
            // Only the first 16 keywords are searched, with an ordinal, case-sensitive match.
            // Keyword index a maps to enum value a + 1, so index 0 gives 1 and value 0 is left for
            // None when nothing matches.
            for (int a = 0; a < 16; ++a)
            {
                if (String.Equals(strConditionName, gDataConst.C_KeyWords_Cond_Main[a]))
                    return (E_GuideConditionType)(byte)((byte)a + 1);
            }

            return E_GuideConditionType.None;
        }

        /// <summary>
        /// 取得此字串結果類別列舉
        /// </summary>
        /// <param name="strResultName"></param>
        /// <returns></returns>
        public static E_GuideResultType ResultNameToType(string strResultName)
        {
            // Same scheme over the first 5 result keywords: index a becomes enum value a + 1, and
            // no match returns None.
            for (int a = 0; a < 5; ++a)
            {
                if (String.Equals(strResultName, gDataConst.C_KeyWords_Resu[a]))
                    return (E_GuideResultType)(byte)((byte)a + 1);
            }

            return E_GuideResultType.None;
        }

        /// <summary>
        /// 取得此運算符號列舉
        /// </summary>
        /// <param name="strOpr"></param>
        /// <returns></returns>
        public static E_ValueCompareType OprNameToType(string strOpr)
        {
            // Same scheme over the first 7 operator keywords: index a becomes enum value a + 1,
            // and no match returns None.
            for (int a = 0; a < 7; ++a)
            {
                if (String.Equals(strOpr, gDataConst.C_KeyWords_Opr[a]))
                    return (E_ValueCompareType)(byte)((byte)a + 1);
            }

            return E_ValueCompareType.None;
        }

        /// <summary>
        /// 切割資料並取得ID
        /// </summary>
        /// <param name="strSource"></param>
        /// <param name="strSplitKey"></param>
        /// <param name="iMainID"></param>
        /// <returns></returns>
        public static string[] DoSplitDataAndGetID(string strSource, string strSplitKey, out int iMainID)
        {
            iMainID = 0;

            // Empty pieces are dropped, so adjacent separators do not create blank fields.
            // Example: "12,a,,b" split on "," gives ["12","a","b"] and iMainID 12.
            string[] strData = strSource.Split(new string[] { strSplitKey }, StringSplitOptions.RemoveEmptyEntries);
            if (strData.Length <= 0) return null;

            // On a parse failure TryParse leaves iMainID at 0 and null is returned. On success the
            // ID stays in the returned array as element 0, so callers skip it when reading fields.
            if (!Int32.TryParse(strData[0], out iMainID)) return null;
            return strData;
        }
    }
}
