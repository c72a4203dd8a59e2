/*
 * Parses furniture rows into per-item placement and seating data, with seat offsets for two
 * facings. Lookups by item ID return a default record with ID 0 for unknown items, so the count
 * helpers return 0 instead of failing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Utility.Data;

namespace Game.Data
{
    /// <summary>一件家具的擺放與座位設定，座位陣列以 1 起算</summary>
    public struct rOneFurnitureData
    {
        public UInt16 ID;           //家具道具ID
        public byte byPutPosition;  //擺放位置
        public byte byPose;         //坐上時的姿勢 (E_Pose)
        public byte bySeatCount;    //座位數
        /// <summary>
        /// Arrays have length seat count + 1, so index 0 stays unused and seats are 1..bySeatCount.
        /// </summary>
        public Vector2[] v2SitPos_LB;   //面向0 各座位位移
        public Vector2[] v2SitPos_RB;   //面向1 各座位位移
    }

    /// <summary>
    /// 家具設定表 FurnitureSetting，每行: 道具ID, 擺放位置, 姿勢, 座位數, 其後每座位 LBx, LBy, RBx, RBy。
    /// </summary>
    public class CFurnitureSettingDataMgr : CDataBehaviour_Text
    {
        public override string DataFileName { get { return "FurnitureSetting"; } }

        private Dictionary<int, rOneFurnitureData> m_dictFur = new Dictionary<int, rOneFurnitureData>();

        void Start()
        {
            if (WL.IsDeveUseEditorData)
                LoadLocalData(false);
        }

        public override bool LoadDataFromTextAsset(TextAsset cText)
        {
            if (!cText)
                return false;
            m_dictFur.Clear();
            foreach (string[] aryCols in gTextTableFunc.SplitRows(cText.text))
            {
                int iID = gTextTableFunc.ToInt(aryCols, 0);
                // Item IDs outside 1..65535 are skipped, and for a repeated ID the first row is
                // kept.
                if (iID <= 0 || iID > UInt16.MaxValue || m_dictFur.ContainsKey(iID))
                    continue;
                rOneFurnitureData rOne = new rOneFurnitureData();
                rOne.ID = (UInt16)iID;
                rOne.byPutPosition = (byte)gTextTableFunc.ToInt(aryCols, 1);
                rOne.byPose = (byte)gTextTableFunc.ToInt(aryCols, 2);
                rOne.bySeatCount = (byte)gTextTableFunc.ToInt(aryCols, 3);
                // Sized by the parsed count, so a row with count 0 still gets one-element arrays.
                rOne.v2SitPos_LB = new Vector2[rOne.bySeatCount + 1];
                rOne.v2SitPos_RB = new Vector2[rOne.bySeatCount + 1];
                for (int i = 1; i <= rOne.bySeatCount; i++)
                {
                    // Each seat uses four columns starting at column 4. Seat 1 reads columns 4..7,
                    // and seat 2 reads columns 8..11.
                    int iCol = 4 + (i - 1) * 4;
                    rOne.v2SitPos_LB[i] = new Vector2(gTextTableFunc.ToFloat(aryCols, iCol), gTextTableFunc.ToFloat(aryCols, iCol + 1));
                    rOne.v2SitPos_RB[i] = new Vector2(gTextTableFunc.ToFloat(aryCols, iCol + 2), gTextTableFunc.ToFloat(aryCols, iCol + 3));
                }
                m_dictFur.Add(iID, rOne);
            }
            return true;
        }

        /// <summary>找不到時 ID 為 0</summary>
        public rOneFurnitureData FindOne(int iItemID)
        {
            rOneFurnitureData rOne;
            if (!m_dictFur.TryGetValue(iItemID, out rOne))
                return new rOneFurnitureData();
            return rOne;
        }

        public int GetSeatCount(int iItemID)
        {
            return FindOne(iItemID).bySeatCount;
        }

        public byte GetPutPosition(int iItemID)
        {
            return FindOne(iItemID).byPutPosition;
        }
    }
}
