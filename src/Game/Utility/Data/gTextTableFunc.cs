/*
 * Parses comma-separated text tables into rows of trimmed fields, then reads fields by index.
 * SplitRows produces the rows, and ToInt, ToFloat and ToStr pick single columns from one row,
 * giving 0 or an empty string for missing or unparsable cells.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Game.Utility.Data
{
    /// <summary>
    /// 文字設定表共用切割: 一行一筆，欄位以逗號分隔，"//" 之後為註解，空行略過 (同 CLightTable 的格式)。
    /// </summary>
    public static class gTextTableFunc
    {
        public static List<string[]> SplitRows(string strText)
        {
            List<string[]> listRows = new List<string[]>();
            if (string.IsNullOrEmpty(strText))
                return listRows;
            using (StringReader cReader = new StringReader(strText))
            {
                string strLine;
                while ((strLine = cReader.ReadLine()) != null)
                {
                    // Everything from the first "//" on is dropped, even inside a field: "a,b//c"
                    // keeps only "a,b".
                    int iCut = strLine.IndexOf("//");
                    if (iCut >= 0)
                        strLine = strLine.Substring(0, iCut);
                    strLine = strLine.Trim();
                    if (strLine.Length == 0)
                        continue;
                    // Split keeps empty fields: "1,,3" yields three columns with "" in the middle,
                    // which ToInt reads as 0.
                    string[] aryCols = strLine.Split(',');
                    for (int i = 0; i < aryCols.Length; i++)
                        aryCols[i] = aryCols[i].Trim();
                    listRows.Add(aryCols);
                }
            }
            return listRows;
        }

        /// <summary>取第 iIdx 欄的整數，缺欄或非數字為 0</summary>
        public static int ToInt(string[] aryCols, int iIdx)
        {
            int iVal = 0;
            // On failure TryParse leaves iVal at 0, so "abc" yields 0.
            if (aryCols != null && iIdx < aryCols.Length)
                int.TryParse(aryCols[iIdx], out iVal);
            return iVal;
        }

        /// <summary>取第 iIdx 欄的浮點數，缺欄或非數字為 0</summary>
        public static float ToFloat(string[] aryCols, int iIdx)
        {
            float fVal = 0;
            if (aryCols != null && iIdx < aryCols.Length)
                float.TryParse(aryCols[iIdx], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out fVal);
            return fVal;
        }

        /// <summary>取第 iIdx 欄字串，缺欄為空字串</summary>
        public static string ToStr(string[] aryCols, int iIdx)
        {
            if (aryCols != null && iIdx < aryCols.Length)
                return aryCols[iIdx];
            return string.Empty;
        }
    }
}
