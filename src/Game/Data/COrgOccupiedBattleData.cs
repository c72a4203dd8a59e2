/*
 * Parses the OrgOccupiedBattle text table into lists of making entries grouped by stronghold
 * number, and keeps the highest number seen as the open count. Each load clears the earlier
 * results, so a reload replaces the data rather than adding to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Utility.Data;

namespace Game.Data
{
    /// <summary>
    /// 組織據點(對抗戰)製作表 OrgOccupiedBattle，每行:
    /// 據點編號(1 起), 製成品ID, 組織限定(0/1), 製作費, 製成數量, 成功率, 其後最多 4 組 材料ID, 材料數量。
    /// 開放的據點數為表中最大的據點編號。
    /// </summary>
    public class COrgOccupiedBattleData : CDataBehaviour_Text
    {
        public override string DataFileName { get { return "OrgOccupiedBattle"; } }

        /// <summary>開放的據點(大陸)數</summary>
        public int miOpenContinentsNum = 0;

        /// <summary>
        /// Keyed by stronghold number; each list keeps its rows in file order.
        /// </summary>
        private Dictionary<int, List<CMakingInfo>> m_dictState = new Dictionary<int, List<CMakingInfo>>();

        void Start()
        {
            if (WL.IsDeveUseEditorData)
                LoadLocalData(false);
        }

        public override bool LoadDataFromTextAsset(TextAsset cText)
        {
            if (!cText)
                return false;
            m_dictState.Clear();
            miOpenContinentsNum = 0;
            foreach (string[] aryCols in gTextTableFunc.SplitRows(cText.text))
            {
                int iState = gTextTableFunc.ToInt(aryCols, 0);
                int iItemID = gTextTableFunc.ToInt(aryCols, 1);
                // Rows without a positive stronghold number, or with an item ID outside 1..65535,
                // are skipped.
                if (iState <= 0 || iItemID <= 0 || iItemID > UInt16.MaxValue)
                    continue;
                CMakingInfo cInfo = new CMakingInfo();
                cInfo.MakingID = (UInt16)iItemID;
                cInfo.IsOrgItem = (byte)gTextTableFunc.ToInt(aryCols, 2);
                cInfo.MakingCost = gTextTableFunc.ToInt(aryCols, 3);
                cInfo.MakingQuant = gTextTableFunc.ToInt(aryCols, 4);
                cInfo.MakingRate = gTextTableFunc.ToInt(aryCols, 5);
                // Material i sits in columns 4+2i and 5+2i. For example, material 1 is in columns
                // 6 and 7, and material 4 is in columns 12 and 13.
                for (int i = 1; i <= CMakingInfo.C_MaxMaterial; i++)
                {
                    cInfo.MakingMaterials[i].MID = (UInt16)gTextTableFunc.ToInt(aryCols, 4 + i * 2);
                    cInfo.MakingMaterials[i].MQuant = gTextTableFunc.ToInt(aryCols, 5 + i * 2);
                }
                List<CMakingInfo> listInfo;
                if (!m_dictState.TryGetValue(iState, out listInfo))
                {
                    listInfo = new List<CMakingInfo>();
                    m_dictState.Add(iState, listInfo);
                }
                listInfo.Add(cInfo);
                // This is the largest number seen, not a count of distinct ones: numbers 1, 2 and
                // 5 give 5.
                if (iState > miOpenContinentsNum)
                    miOpenContinentsNum = iState;
            }
            return true;
        }

        /// <summary>據點可製作的物品，沒有則為 null</summary>
        public List<CMakingInfo> GetOne(int iStateIdx)
        {
            List<CMakingInfo> listInfo;
            // Returns the stored list itself, so callers share it and can change it.
            m_dictState.TryGetValue(iStateIdx, out listInfo);
            return listInfo;
        }
    }
}
