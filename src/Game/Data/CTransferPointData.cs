/*
 * Loads the transfer-point text table into a list with one struct per row, kept in file order, and
 * answers lookups by 1-based position or by scene ID. LoadDataFromTextAsset clears the list and
 * rebuilds it, so GetCount, GetData and SceneIDToMarkID only see the table loaded most recently.
 * Start loads the local copy when WL.IsDeveUseEditorData is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Utility.Data;

namespace Game.Data
{
    /// <summary>
    /// 傳送點表 TransferPoint，每行: 序號, Mark, 場景ID, 地名, 區域, 顯示X, 顯示Y, 開放對象, 木人樁等級。
    /// 依檔中順序以 1 起算取用。
    /// </summary>
    public class CTransferPointData : CDataBehaviour_Text
    {
        public override string DataFileName { get { return "TransferPoint"; } }

        private List<rOneTransferPointData> m_listPoints = new List<rOneTransferPointData>();

        void Start()
        {
            if (WL.IsDeveUseEditorData)
                LoadLocalData(false);
        }

        public override bool LoadDataFromTextAsset(TextAsset cText)
        {
            if (!cText)
                return false;
            // The list is cleared first so that a reload replaces the old rows instead of
            // appending to them. This keeps GetData's 1-based positions matching the row order of
            // the current file.
            m_listPoints.Clear();
            foreach (string[] aryCols in gTextTableFunc.SplitRows(cText.text))
            {
                rOneTransferPointData rOne = new rOneTransferPointData();
                // Numeric columns are narrowed with casts in C#'s default unchecked context. A
                // byte column holding 300 therefore wraps to 44, and a UInt16 column holding 70000
                // wraps to 4464.
                rOne.OrderNum = (byte)gTextTableFunc.ToInt(aryCols, 0);
                rOne.MarkID = (UInt16)gTextTableFunc.ToInt(aryCols, 1);
                rOne.SceneID = (UInt16)gTextTableFunc.ToInt(aryCols, 2);
                rOne.MapName = gTextTableFunc.ToStr(aryCols, 3);
                rOne.Region = (byte)gTextTableFunc.ToInt(aryCols, 4);
                rOne.ShowMapX = gTextTableFunc.ToInt(aryCols, 5);
                rOne.ShowMapY = gTextTableFunc.ToInt(aryCols, 6);
                rOne.OpenToWho = (byte)gTextTableFunc.ToInt(aryCols, 7);
                rOne.TargetObjLv = (byte)gTextTableFunc.ToInt(aryCols, 8);
                m_listPoints.Add(rOne);
            }
            return true;
        }

        public int GetCount()
        {
            return m_listPoints.Count;
        }

        /// <summary>第 byIdx 個傳送點 (1 起算)，超出範圍為全 0 的預設值</summary>
        public rOneTransferPointData GetData(byte byIdx)
        {
            // Positions are 1-based. With three rows, GetData(3) returns m_listPoints[2], while
            // GetData(0) and GetData(4) return a default struct with numeric fields 0 and a null
            // MapName.
            if (byIdx < 1 || byIdx > m_listPoints.Count)
                return new rOneTransferPointData();
            return m_listPoints[byIdx - 1];
        }

        /// <summary>場景對應的傳送點 Mark，沒有則為 0</summary>
        public ushort SceneIDToMarkID(ushort wSceneID)
        {
            // This is a linear scan, and the first row with a matching scene wins. A matching row
            // whose MarkID is 0 also returns 0, so the caller cannot tell it apart from "no row".
            for (int i = 0; i < m_listPoints.Count; i++)
            {
                if (m_listPoints[i].SceneID == wSceneID)
                    return m_listPoints[i].MarkID;
            }
            return 0;
        }
    }
}
