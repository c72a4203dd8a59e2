/*
 * Parses the downloaded PlayerTitle table into a map from title number to text and an optional
 * colour, and can wrap a title in NGUI colour tags on request.
 */
using System.Collections.Generic;
using Game.Type;
using Game.Utility.Data;

namespace Game.Data
{
    /// <summary>玩家稱號表 PlayerTitle.txt，每行: 稱號編號, 稱號文字[, 顏色 RRGGBB]</summary>
    public class CPlayerTitleData : CTextDataDownload
    {
        struct rOneTitle
        {
            public string Title;
            public string Color;
        }

        private Dictionary<int, rOneTitle> m_dictTitle = new Dictionary<int, rOneTitle>();

        public override string DataFileName { get { return "PlayerTitle.txt"; } }
        public override E_TextKind DataUseKind { get { return E_TextKind.PlayerTitle; } }

        public bool LoadDataFromTextAsset(string strText)
        {
            m_dictTitle.Clear();
            foreach (string[] aryCols in gTextTableFunc.SplitRows(strText))
            {
                // A row needs at least a number and a text; the colour column is optional.
                if (aryCols.Length < 2)
                    continue;
                rOneTitle rOne;
                rOne.Title = aryCols[1];
                rOne.Color = gTextTableFunc.ToStr(aryCols, 2);
                // This assigns through the indexer, so a later row with the same number replaces
                // the earlier one.
                m_dictTitle[gTextTableFunc.ToInt(aryCols, 0)] = rOne;
            }
            return true;
        }

        /// <summary>稱號文字；bWithColor 時以 NGUI 色碼 [RRGGBB]..[-] 包住。沒有此稱號為空字串</summary>
        public string GetTitle(int iTitleIdx, bool bWithColor)
        {
            rOneTitle rOne;
            if (!m_dictTitle.TryGetValue(iTitleIdx, out rOne))
                return string.Empty;
            if (bWithColor && !string.IsNullOrEmpty(rOne.Color))
                return "[" + rOne.Color + "]" + rOne.Title + "[-]";
            return rOne.Title;
        }
    }
}
