/*
 * Keeps the set of item IDs listed as animated, parsed from the first column of each text row.
 * Each load replaces the set.
 */
using System.Collections.Generic;
using Game.Type;
using Game.Utility.Data;

namespace Game.Data
{
    /// <summary>會播放動畫底圖的道具表 ItemAni.txt，每行第一欄為道具ID</summary>
    public class CItemAniData : CTextDataDownload
    {
        private HashSet<int> m_setAniItem = new HashSet<int>();

        public override string DataFileName { get { return "ItemAni.txt"; } }
        public override E_TextKind DataUseKind { get { return E_TextKind.ItemAni; } }

        public bool LoadDataFromTextAsset(string strText)
        {
            m_setAniItem.Clear();
            foreach (string[] aryCols in gTextTableFunc.SplitRows(strText))
            {
                int iID = gTextTableFunc.ToInt(aryCols, 0);
                // IDs of zero or below are skipped, and repeated IDs collapse into one set entry.
                if (iID > 0)
                    m_setAniItem.Add(iID);
            }
            return true;
        }

        public bool IsAniItem(int iItemID)
        {
            // Unknown or unloaded items return false.
            return m_setAniItem.Contains(iItemID);
        }
    }
}
