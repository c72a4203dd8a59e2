/*
 * Decodes one decoration record from a byte array at a caller-owned cursor. Fields are read in
 * declaration order, and NUL padding is trimmed from the name. When a positive size is given, the
 * cursor is then set to the record's end, whatever the fields consumed.
 */
using System;
using Game.Utility.Data;

namespace Game.Data
{
    /// <summary>
    /// 一個地圖裝飾物(Elm)的設定 (Wem.dat 中一筆). 建構式依宣告順序讀入，讀取順序即檔案中的位元組排列；
    /// iSize 為本筆在檔中的長度，讀完後 iPos 移到本筆結尾。
    /// </summary>
    public struct ROneWemData
    {
        public const int C_NameLen = 32;

        public String ElmName;      //裝飾物名稱 (圖集 Atlas_Elm_名稱)
        public byte Level;          //圖層 0,1 地面之下 2 以上與角色排序
        public byte Frame;          //動畫格數
        public UInt16 GapTime;      //每格時間(毫秒)
        public int Width;           //寬
        public int OneFrameHeight;  //單格高
        public int indexY;          //排序深度修正

        public ROneWemData(byte[] aryBytes, ref int iPos, int iSize)
        {
            // The end position is computed before any read, because every ReadData call moves
            // iPos.
            int iEnd = iPos + iSize;
            gDataFunc.ReadData(aryBytes, ref iPos, out ElmName, C_NameLen, false);
            ElmName = (ElmName ?? string.Empty).TrimEnd((char)0);
            gDataFunc.ReadData(aryBytes, ref iPos, out Level);
            gDataFunc.ReadData(aryBytes, ref iPos, out Frame);
            gDataFunc.ReadData(aryBytes, ref iPos, out GapTime);
            gDataFunc.ReadData(aryBytes, ref iPos, out Width);
            gDataFunc.ReadData(aryBytes, ref iPos, out OneFrameHeight);
            gDataFunc.ReadData(aryBytes, ref iPos, out indexY);
            // With iPos 100 and iSize 64, iPos ends at 164 even if the fields used fewer bytes.
            // With iSize 0, iPos stays right after indexY.
            if (iSize > 0)
                iPos = iEnd;
        }
    }
}
