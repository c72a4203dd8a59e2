/*
 * Encodes numbers, booleans and byte runs as strings in which each character carries one byte
 * (code 0–255), and decodes them back from a given offset. Integer types are written least
 * significant byte first using shifts, while float and double go through BitConverter as the 8
 * bytes of a double. The PacketReadOne overloads form a reader chain: the generic one maps T to an
 * E_PacketReadType, the length-taking one handles strings and byte arrays, and the basic one
 * dispatches to a decoder and advances the caller's ref position by the field width. The XOR
 * helpers flip bytes with a one-byte code, either per character or in place over a byte array.
 */
using System;
using Game.Utility;

namespace Game.Connect
{
    /// <summary>
    /// 封包公用常數
    /// </summary>
    public class CBaseConnect
    {
        /// <summary>
        /// 慢移位元組
        /// </summary>
        private const int C_ShiftBit_Byte1 = 0;

        /// <summary>
        /// 慢移位元組
        /// </summary>
        private const int C_ShiftBit_Byte2 = 8;

        /// <summary>
        /// 慢移位元組
        /// </summary>
        private const int C_ShiftBit_Byte3 = 16;

        /// <summary>
        /// 慢移位元組
        /// </summary>
        private const int C_ShiftBit_Byte4 = 24;

        /// <summary>
        /// 慢移位元組
        /// </summary>
        private const int C_ShiftBit_Byte5 = 32;

        /// <summary>
        /// 慢移位元組
        /// </summary>
        private const int C_ShiftBit_Byte6 = 40;

        /// <summary>
        /// 慢移位元組
        /// </summary>
        private const int C_ShiftBit_Byte7 = 48;

        /// <summary>
        /// 慢移位元組
        /// </summary>
        private const int C_ShiftBit_Byte8 = 56;

        /// <summary>
        /// 移動int位數
        /// </summary>
        private const byte C_IncPos_Int = 4;

        /// <summary>
        /// 移動word位數
        /// </summary>
        private const byte C_IncPos_Word = 2;

        /// <summary>
        /// 移動dward位數
        /// </summary>
        private const byte C_IncPos_DWord = 4;

        /// <summary>
        /// 移動byte位數
        /// </summary>
        private const byte C_IncPos_Byte = 1;

        /// <summary>
        /// 移動bool位數
        /// </summary>
        private const byte C_IncPos_Bool = 1;

        /// <summary>
        /// 移動foalt位數
        /// </summary>
        private const byte C_IncPos_Float = 8;

        // 預設封包資訊開始
        public const int C_DefaultPacketInfoStart = 2;

        /// <summary>
        /// 將int轉換成封包字串
        /// </summary>
        public static string IntToChar(Int32 iValue)
        {
            // Least significant byte comes first: for 0x01020304 the four bytes are 0x04, 0x03,
            // 0x02, 0x01. Masking with 0xFF keeps each shifted value in 0–255 even for negative
            // input, so -1 gives four 0xFF bytes.
            byte bHiByte = Convert.ToByte((iValue >> C_ShiftBit_Byte1) & 0xFF);
            byte bLoByte = Convert.ToByte((iValue >> C_ShiftBit_Byte2) & 0xFF);

            byte bByte3 = Convert.ToByte((iValue >> C_ShiftBit_Byte3) & 0xFF);
            byte bByte4 = Convert.ToByte((iValue >> C_ShiftBit_Byte4) & 0xFF);

            // Each byte becomes exactly one char, so the result is always 4 chars long.
            return ByteToChar(bHiByte) +
                ByteToChar(bLoByte) +
                ByteToChar(bByte3) +
                ByteToChar(bByte4);
        }

        /// <summary>
        /// 解開int封包
        /// </summary>
        public static Int32 CharToInt(string strValue, int iStartPos)
        {
            Int32 iResult = 0;
            try
            {
                // Strings shorter than 4 return 0 without reading. Any exception from indexing, or
                // from a char above 255 in Convert.ToByte, is caught below and also leaves 0.
                if (strValue.Length >= 4)
                {
                    var bHiByte = Convert.ToByte(strValue[iStartPos]);
                    var bByte2 = Convert.ToByte(strValue[iStartPos + 1]);

                    var bByte3 = Convert.ToByte(strValue[iStartPos + 2]);
                    var bLoByte = Convert.ToByte(strValue[iStartPos + 3]);

                    // Reassembles the little-endian layout: chars 0x04, 0x03, 0x02, 0x01 at
                    // iStartPos give 0x01020304. Building in uint and then casting lets a top byte
                    // of 0x80 or more come out negative, so four 0xFF chars give -1.
                    uint iVal = ((uint)bLoByte << C_ShiftBit_Byte4) |
                                ((uint)bByte3 << C_ShiftBit_Byte3) |
                                ((uint)bByte2 << C_ShiftBit_Byte2) |
                                ((uint)bHiByte << C_ShiftBit_Byte1);
                    iResult = (Int32)iVal;
                }
            }
            catch (Exception ex)
            {
                // The failure is logged only when WL.IsDebug is true; either way the caller just
                // receives 0.
                if (WL.IsDebug)
                {
                    WL.DebugLog.AddErrLog("! PacketReadOne [Error] " + ex.Message + " [TRACE] " + ex.StackTrace);
                }
            }
            return iResult;
        }

        /// <summary>
        /// 將dword轉換成封包字串
        /// </summary>
        public static string DWordToChar(UInt32 uiValue)
        {
            // Same byte layout as IntToChar; 0xFFFFFFFF becomes four chars of code 255.
            byte bHiByte = Convert.ToByte((uiValue >> C_ShiftBit_Byte1) & 0xFF);
            byte bLoByte = Convert.ToByte((uiValue >> C_ShiftBit_Byte2) & 0xFF);

            byte bByte3 = Convert.ToByte((uiValue >> C_ShiftBit_Byte3) & 0xFF);
            byte bByte4 = Convert.ToByte((uiValue >> C_ShiftBit_Byte4) & 0xFF);

            return ByteToChar(bHiByte) +
                ByteToChar(bLoByte) +
                ByteToChar(bByte3) +
                ByteToChar(bByte4);
        }

        /// <summary>
        /// 解開dword封包
        /// </summary>
        public static UInt32 CharToDWord(string strValue, int iStartPos)
        {
            UInt32 iResult = 0;
            // There is no catch here, unlike CharToInt: an index past the end or a char above 255
            // throws straight to the caller.
            if (strValue.Length >= 4)
            {
                var bHiByte = Convert.ToByte(strValue[iStartPos]);
                var bByte2 = Convert.ToByte(strValue[iStartPos + 1]);

                var bByte3 = Convert.ToByte(strValue[iStartPos + 2]);
                var bLoByte = Convert.ToByte(strValue[iStartPos + 3]);

                iResult = ((UInt32)bLoByte << C_ShiftBit_Byte4) |
                          ((UInt32)bByte3 << C_ShiftBit_Byte3) |
                          ((UInt32)bByte2 << C_ShiftBit_Byte2) |
                          ((UInt32)bHiByte << C_ShiftBit_Byte1);
            }

            return iResult;
        }

        /// <summary>
        /// 將word轉換成封包字串
        /// </summary>
        public static string WordToChar(ushort wValue)
        {
            // Two chars, low byte first: 0x1234 becomes 0x34 then 0x12.
            byte bHiByte = Convert.ToByte((wValue) & 0xFF);
            byte bLoByte = Convert.ToByte(wValue >> 8);

            return ByteToChar(bHiByte) +
                ByteToChar(bLoByte);
        }

        /// <summary>
        /// 解開word封包
        /// </summary>
        public static ushort CharToWord(string strValue, int iStartPos)
        {
            ushort iResult = 0;
            if (strValue.Length >= 2)
            {
                var bHiByte = Convert.ToByte(strValue[iStartPos]);
                var bLoByte = Convert.ToByte(strValue[iStartPos + 1]);
                // Reverses WordToChar: chars 0x34, 0x12 give (0x12 << 8) | 0x34 = 0x1234.
                iResult = (ushort)((bLoByte << C_ShiftBit_Byte2) | bHiByte);
            }

            return iResult;
        }

        /// <summary>
        /// byte轉成字串
        /// </summary>
        public static string ByteToChar(byte byValue)
        {
            // Convert.ToChar(byte) yields the char with the same code, so every value 0–255
            // round-trips through CharToByte.
            return (Convert.ToChar(byValue)).ToString();
        }

        /// <summary>
        /// byte轉成字元
        /// </summary>
        public static char ByteToAChar(byte byValue)
        {
            // Char-returning form of ByteToChar; XORChar uses it to get a single char back without
            // building a string.
            char result = Convert.ToChar(byValue);
            return result;
        }
        /// <summary>
        /// 解開字串,傳回byte
        /// </summary>
        public static byte CharToByte(string strValue, int iStartPos)
        {
            byte bResult = 0;
            if (strValue.Length >= 1)
            {
                // Convert.ToByte throws OverflowException for a char above 255, so a packet string
                // must hold one byte per char.
                bResult = Convert.ToByte(strValue[iStartPos]);
            }

            return bResult;
        }

        /// <summary>
        /// 解開字元,傳回byte
        /// </summary>
        public static byte CharToByte(char chValue)
        {
            byte byResult = 0;

            // Same rule as the string overload: a char code above 255 throws OverflowException.
            byResult = Convert.ToByte(chValue);
            return byResult;
        }

        /// <summary>
        /// bool轉成字串
        /// </summary>
        public static string BoolToChar(bool bValue)
        {
            byte nTemp = 0;
            // true is stored as code 1 and false as code 0.
            if (bValue)
            {
                nTemp = 1;
            }
            return ByteToChar(nTemp);
        }

        /// <summary>
        /// 解開bool字串,傳回bool
        /// </summary>
        public static bool CharToBool(string strValue, int iStartPos)
        {
            bool bResult = false;
            if (strValue.Length >= 1)
            {
                byte nTemp = Convert.ToByte(strValue[iStartPos]);
                // Only code exactly 1 decodes as true; 0, 2 or any other code gives false.
                if (nTemp == 1)
                {
                    bResult = true;
                }
            }

            return bResult;
        }

        /// <summary>
        /// 將foat轉換成封包字串
        /// </summary>
        public static string FloatToChar(float fValue)
        {
            // The float is widened to double so it takes 8 chars, like DoubleToChar. Widening is
            // exact, so CharToFloat narrows it back to the same float.
            double dTemp = fValue;
            // BitConverter uses the running machine's byte order (BitConverter.IsLittleEndian), so
            // writer and reader must share it.
            Byte[] bByte = BitConverter.GetBytes(dTemp);

            string strTemp;
            strTemp = (ByteToChar(bByte[0]) +
                ByteToChar(bByte[1]) +
                ByteToChar(bByte[2]) +
                ByteToChar(bByte[3]) +
                ByteToChar(bByte[4]) +
                ByteToChar(bByte[5]) +
                ByteToChar(bByte[6]) +
                ByteToChar(bByte[7]));

            return strTemp;
        }

        /// <summary>
        /// 解開foat封包
        /// </summary>
        public static float CharToFloat(string strValue, int iStartPos)
        {
            float fResult = 0;
            double dDouble = 0;
            // GetBytes of 0.0 only supplies an 8-byte buffer; every slot is overwritten once the
            // length check passes.
            byte[] byTemp = BitConverter.GetBytes(dDouble);

            // Strings shorter than 8 return 0 without reading; the check is against the total
            // length.
            if (strValue.Length >= 8)
            {
                byTemp[0] = Convert.ToByte(strValue[iStartPos]); ;
                byTemp[1] = Convert.ToByte(strValue[iStartPos + 1]); ;
                byTemp[2] = Convert.ToByte(strValue[iStartPos + 2]); ;
                byTemp[3] = Convert.ToByte(strValue[iStartPos + 3]); ;
                byTemp[4] = Convert.ToByte(strValue[iStartPos + 4]); ;
                byTemp[5] = Convert.ToByte(strValue[iStartPos + 5]); ;
                byTemp[6] = Convert.ToByte(strValue[iStartPos + 6]); ;
                byTemp[7] = Convert.ToByte(strValue[iStartPos + 7]); ;

                dDouble = BitConverter.ToDouble(byTemp, 0);
                // Narrowing rounds to the nearest float, and doubles beyond float range become
                // infinity.
                fResult = (float)dDouble;
            }

            return fResult;
        }

        /// <summary>
        /// 將double轉換成封包字串
        /// </summary>
        public static string DoubleToChar(Double dValue)
        {
            // Same 8-byte layout as FloatToChar, but with no narrowing on either side.
            byte[] bByte = BitConverter.GetBytes(dValue);

            string strTemp;
            strTemp = (ByteToChar(bByte[0]) +
                ByteToChar(bByte[1]) +
                ByteToChar(bByte[2]) +
                ByteToChar(bByte[3]) +
                ByteToChar(bByte[4]) +
                ByteToChar(bByte[5]) +
                ByteToChar(bByte[6]) +
                ByteToChar(bByte[7]));

            return strTemp;
        }

        /// <summary>
        /// 解開double封包
        /// </summary>
        public static double CharToDouble(string strValue, int iStartPos)
        {
            Double dResult = 0;
            Double dDouble = 0;
            byte[] byTemp = BitConverter.GetBytes(dDouble);

            // Same length rule and byte order as CharToFloat; shorter strings give 0.
            if (strValue.Length >= 8)
            {
                byTemp[0] = Convert.ToByte(strValue[iStartPos]); ;
                byTemp[1] = Convert.ToByte(strValue[iStartPos + 1]); ;
                byTemp[2] = Convert.ToByte(strValue[iStartPos + 2]); ;
                byTemp[3] = Convert.ToByte(strValue[iStartPos + 3]); ;
                byTemp[4] = Convert.ToByte(strValue[iStartPos + 4]); ;
                byTemp[5] = Convert.ToByte(strValue[iStartPos + 5]); ;
                byTemp[6] = Convert.ToByte(strValue[iStartPos + 6]); ;
                byTemp[7] = Convert.ToByte(strValue[iStartPos + 7]); ;

                dDouble = BitConverter.ToDouble(byTemp, 0);
                dResult = dDouble;
            }

            return dResult;
        }

        /// <summary>
        /// 讀取資料包中的一個數值
        /// </summary>
        /// <param name="strPacket">資料包</param>
        /// <param name="eType">型態</param>
        /// <param name="iStartPos">開始位置，傳回值為讀完後的下一個起始位置</param>
        /// <returns>結果值</returns>
        public static object PacketReadOne(string strPacket,
            E_PacketReadType eType, ref int iStartPos)
        {
            object temp = null;

            // Each case advances iStartPos by its field width even when the decoder returned 0 for
            // a too-short string, so consecutive reads stay aligned with the layout. For example,
            // reading eInt and then eWord from position 2 decodes chars 2–5 and 6–7 and leaves the
            // position at 8. Types without a case here, such as None, eString and eCharArray,
            // return null and leave iStartPos unchanged.
            switch (eType)
            {
                case E_PacketReadType.eInt:
                    {
                        temp = CharToInt(strPacket, iStartPos);
                        iStartPos += C_IncPos_Int;
                        break;
                    }
                case E_PacketReadType.eWord:
                    {
                        temp = CharToWord(strPacket, iStartPos);
                        iStartPos += C_IncPos_Word;
                        break;
                    }
                case E_PacketReadType.eDWord:
                    {
                        temp = CharToDWord(strPacket, iStartPos);
                        iStartPos += C_IncPos_DWord;
                        break;
                    }
                case E_PacketReadType.eByte:
                    {
                        temp = CharToByte(strPacket, iStartPos);
                        iStartPos += C_IncPos_Byte;
                        break;
                    }
                case E_PacketReadType.eBool:
                    {
                        temp = CharToBool(strPacket, iStartPos);
                        iStartPos += C_IncPos_Bool;
                        break;
                    }
                case E_PacketReadType.eFloat:
                    {
                        temp = CharToFloat(strPacket, iStartPos);
                        iStartPos += C_IncPos_Float;
                        break;
                    }
                case E_PacketReadType.eDouble:
                    {
                        temp = CharToDouble(strPacket, iStartPos);
                        // eDouble reuses the 8-char step because both float and double are written
                        // as the 8 bytes of a double.
                        iStartPos += C_IncPos_Float;
                        break;
                    }
            }
            return temp;
        }

        /// <summary>
        /// 讀取資料包中的一個Object
        /// </summary>
        /// <param name="strPacket">資料包</param>
        /// <param name="eType">型態</param>
        /// <param name="iStartPos">開始位置，傳回值為讀完後的下一個起始位置</param>
        /// <param name="iStrLength">字串長度，eString,eCharArray 需要填入此項長度</param>
        /// <returns>結果值</returns>
        public static object PacketReadOne(string strPacket,
            E_PacketReadType eType, ref int iStartPos,
            int iStrLength)
        {
            switch (eType)
            {
                case E_PacketReadType.eString:
                    {
                        // Copies iStrLength chars unchanged from iStartPos. A read past the end
                        // throws before the advance below, so the position is left where the
                        // string began. A negative length makes the StringBuilder constructor
                        // throw.
                        var strTemp = new System.Text.StringBuilder(iStrLength);
                        for (int iIndex = iStartPos; iIndex < iStartPos + iStrLength; ++iIndex)
                        {
                            strTemp.Append(strPacket[iIndex]);
                        }
                        iStartPos += iStrLength;
                        return strTemp.ToString();
                    }
                case E_PacketReadType.eCharArray:
                    {
                        byte[] byTemp = new byte[iStrLength];
                        for (int i = 0; i < iStrLength; i++)
                        {
                            // Each char goes through CharToByte, so a char above 255 throws
                            // OverflowException and the array is not returned.
                            byTemp[i] = CharToByte(strPacket, iStartPos + i);
                        }
                        iStartPos += iStrLength;
                        return byTemp;
                    }

                default:
                    {
                        // Numeric and bool types ignore iStrLength and fall through to the
                        // fixed-width overload.
                        return PacketReadOne(strPacket, eType, ref iStartPos);
                    }
            }
        }

        /// <summary>
        /// 讀取資料包中的一個Object
        /// </summary>
        /// <param name="strPacket">資料包</param>
        /// <param name="iStartPos">開始位置，傳回值為讀完後的下一個起始位置</param>
        /// <param name="iStrLen">字串長度，string,byte[] 需要填入此項長度</param>
        /// <returns>結果值</returns>
        public static T PacketReadOne<T>(string strPacket, ref int iStartPos, int iStrLen = 0)
        {
            T pResult = default(T);

            try
            {
                E_PacketReadType eType = E_PacketReadType.None;
                System.Type tParam = typeof(T);
                // Only these exact types map to a read type: Int32, UInt16, UInt32, Byte, bool,
                // float, string, byte[] and Double. Anything else, such as short or long, reaches
                // the else branch.
                if (tParam == typeof(Int32)) { eType = E_PacketReadType.eInt; }
                else if (tParam == typeof(UInt16)) { eType = E_PacketReadType.eWord; }
                else if (tParam == typeof(UInt32)) { eType = E_PacketReadType.eDWord; }
                else if (tParam == typeof(Byte)) { eType = E_PacketReadType.eByte; }
                else if (tParam == typeof(bool)) { eType = E_PacketReadType.eBool; }
                else if (tParam == typeof(float)) { eType = E_PacketReadType.eFloat; }
                else if (tParam == typeof(string)) { eType = E_PacketReadType.eString; }
                else if (tParam == typeof(byte[])) { eType = E_PacketReadType.eCharArray; }
                else if (tParam == typeof(Double)) { eType = E_PacketReadType.eDouble; }
                else
                {
                    if (WL.IsDebug)
                    {
                        WL.DebugLog.AddErrLog("PacketReadOne(strPacket,ref iStartPos,iStrLen) UNKNOW TYPE ! [TRACE] " + g_Func.GetTraceMethodName(5));
                    }
                    // An unsupported T returns default(T) without moving iStartPos.
                    return pResult;
                }

                // The decoder boxes a value of the type chosen by the mapping above, so the cast
                // to T matches. iStrLen only matters for string and byte[].
                pResult = (T)CBaseConnect.PacketReadOne(strPacket, eType, ref iStartPos, iStrLen);
                return pResult;

            }
            catch (Exception ex)
            {
                // Any exception yields default(T). The shown decoders throw before the position is
                // advanced, so iStartPos still points at the failed field.
                if (WL.IsDebug)
                {
                    WL.DebugLog.AddErrLog("! PacketReadOne [Error] " + ex.Message + " [TRACE] " + ex.StackTrace);
                }

                return pResult;
            }
        }

        /// <summary>
        /// XORs the char's byte code with byPacketCode, so applying it twice with the same code
        /// restores the char. For example, 'A' (0x41) with 0x20 gives 'a' (0x61) and back again. A
        /// char above 255 throws in CharToByte.
        /// </summary>
        public static char XORChar(char cVal, byte byPacketCode)
        {
            return ByteToAChar((byte)(CharToByte(cVal) ^ byPacketCode));
        }

        public static void XORByteArray(ref byte[] buf, byte code)
        {
            // A null buffer is left as is and nothing is thrown.
            if (buf == null)
            {
                return;
            }

            // XORs every byte in place; running it again with the same code restores the original
            // bytes.
            for (int i = 0; i < buf.Length; i++)
            {
                buf[i] = (byte)(buf[i] ^ code);
            }
        }

        public static void XORByteArray(ref byte[] buf, byte code, int iLastNum)
        {
            if (buf == null)
            {
                return;
            }

            // A count larger than the buffer throws IndexOutOfRangeException before any byte
            // changes.
            if (iLastNum > buf.Length)
            {
                iLastNum = buf.Length;
                throw new IndexOutOfRangeException();
            }
            // Only bytes 0 to iLastNum-1 change, so iLastNum 3 on a 5-byte buffer leaves the last
            // two bytes as they were. A count of zero or less changes nothing.
            for (int i = 0; i < iLastNum; i++)
            {
                buf[i] = (byte)(buf[i] ^ code);
            }
        }




    }
}
