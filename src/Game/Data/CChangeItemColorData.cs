/*
 * Builds a lookup from item ID and picture number to a preset tint color, parsed from text rows.
 * Each load replaces the previous contents, and rows that fail the checks are dropped without
 * notice.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Type;
using Game.Utility.Data;

namespace Game.Data
{
    /// <summary>
    /// 道具圖的預設染色表 ChangeItemColor.txt，每行: 道具ID, 圖號, R, G, B[, A] (0~255)。
    /// DataMap[道具ID][圖號] 為該圖的顏色。
    /// </summary>
    public class CChangeItemColorData : CTextDataDownload
    {
        private Dictionary<ushort, Dictionary<ushort, Color>> m_dictColor = new Dictionary<ushort, Dictionary<ushort, Color>>();

        public Dictionary<ushort, Dictionary<ushort, Color>> DataMap
        {
            get { return m_dictColor; }
        }

        public override string DataFileName { get { return "ChangeItemColor.txt"; } }
        public override E_TextKind DataUseKind { get { return E_TextKind.ChangeItemColor; } }

        public bool LoadDataFromTextAsset(string strText)
        {
            // Cleared first, so reloading gives exactly the rows of the new text and keeps nothing
            // from before.
            m_dictColor.Clear();
            foreach (string[] aryCols in gTextTableFunc.SplitRows(strText))
            {
                int iItemID = gTextTableFunc.ToInt(aryCols, 0);
                int iPic = gTextTableFunc.ToInt(aryCols, 1);
                // A row is skipped when it has fewer than five columns, when its item ID is
                // outside 1..65535, or when its picture number is outside 0..65535. This keeps the
                // ushort casts below from wrapping.
                if (aryCols.Length < 5 || iItemID <= 0 || iItemID > ushort.MaxValue || iPic < 0 || iPic > ushort.MaxValue)
                    continue;
                // Alpha is optional. A sixth column of 128 gives 128 / 255 ≈ 0.502, and with no
                // sixth column the color is fully opaque.
                float fA = aryCols.Length > 5 ? gTextTableFunc.ToInt(aryCols, 5) / 255f : 1f;
                Color cColor = new Color(gTextTableFunc.ToInt(aryCols, 2) / 255f, gTextTableFunc.ToInt(aryCols, 3) / 255f, gTextTableFunc.ToInt(aryCols, 4) / 255f, fA);
                Dictionary<ushort, Color> dictPic;
                if (!m_dictColor.TryGetValue((ushort)iItemID, out dictPic))
                {
                    dictPic = new Dictionary<ushort, Color>();
                    m_dictColor.Add((ushort)iItemID, dictPic);
                }
                // If the same item and picture pair appears twice, the later row overwrites the
                // earlier color.
                dictPic[(ushort)iPic] = cColor;
            }
            return true;
        }
    }
}
