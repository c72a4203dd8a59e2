/*
 * Builds a door graph between scenes from text rows, grouping every door by its source scene.
 * GetLinkSceneID lists the neighbours of a scene. FindLinkPos picks the nearest door toward a
 * chosen neighbour and moves the caller's position to the arrival point, so repeated calls along a
 * scene path trace a route hop by hop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Type;
using Game.Utility.Data;

namespace Game.Data
{
    /// <summary>一個場景通往其他場景的門</summary>
    public class COneSceneDoorLinks : IGameDataStruct
    {
        /// <summary>
        /// One door. A source scene can have several doors to the same destination, each with its
        /// own positions.
        /// </summary>
        public struct rOneLink
        {
            public UInt16 DestScene;
            public TPoint DoorPos;      //門在本場景的位置
            public TPoint ArrivePos;    //到達目的場景的位置
        }

        public UInt16 SceneID;
        public List<rOneLink> Links = new List<rOneLink>();

        /// <summary>
        /// Empties the door list but keeps SceneID.
        /// </summary>
        public void LargeMemoryClear()
        {
            Links.Clear();
        }
    }

    /// <summary>
    /// 活動物件(門)場景連結表 EveDoorLink，每行: 來源場景, 門X, 門Y, 目的場景, 到達X, 到達Y。
    /// DataMap 以來源場景為鍵 (COneSceneDoorLinks)。
    /// </summary>
    public class CEveDoorLinkData : CDataBehaviour_Text
    {
        public override string DataFileName { get { return "EveDoorLink"; } }

        void Start()
        {
            // Created here, but LoadDataFromTextAsset also creates it when missing, so loading
            // before Start still works.
            DataMap = new DataDictionary<ushort, IGameDataStruct>();
            if (WL.IsDeveUseEditorData)
                LoadLocalData(false);
        }

        public override bool LoadDataFromTextAsset(TextAsset cText)
        {
            if (!cText)
                return false;
            if (DataMap == null)
                DataMap = new DataDictionary<ushort, IGameDataStruct>();
            DataMap.Clear();
            foreach (string[] aryCols in gTextTableFunc.SplitRows(cText.text))
            {
                int iSrc = gTextTableFunc.ToInt(aryCols, 0);
                int iDest = gTextTableFunc.ToInt(aryCols, 3);
                // Rows with fewer than six columns, or with a source or destination scene outside
                // 1..65535, are skipped.
                if (aryCols.Length < 6 || iSrc <= 0 || iSrc > UInt16.MaxValue || iDest <= 0 || iDest > UInt16.MaxValue)
                    continue;
                COneSceneDoorLinks.rOneLink rLink;
                rLink.DestScene = (UInt16)iDest;
                rLink.DoorPos = new TPoint(gTextTableFunc.ToInt(aryCols, 1), gTextTableFunc.ToInt(aryCols, 2));
                rLink.ArrivePos = new TPoint(gTextTableFunc.ToInt(aryCols, 4), gTextTableFunc.ToInt(aryCols, 5));
                IGameDataStruct cData;
                // The first row for a source scene creates its entry, and later rows for that
                // scene append in file order.
                if (!DataMap.TryGetValue((UInt16)iSrc, out cData))
                {
                    COneSceneDoorLinks cNew = new COneSceneDoorLinks();
                    cNew.SceneID = (UInt16)iSrc;
                    cData = cNew;
                    DataMap.Add(cNew.SceneID, cNew);
                }
                ((COneSceneDoorLinks)cData).Links.Add(rLink);
            }
            return true;
        }

        /// <summary>由本場景可直接到達的場景 (不重複)，沒有則為 null</summary>
        public List<ushort> GetLinkSceneID(ushort wSceneID)
        {
            IGameDataStruct cData;
            if (DataMap == null || !DataMap.TryGetValue(wSceneID, out cData))
                return null;
            // Duplicates are removed in order of first appearance. Doors to scenes 5, 7, 5 give
            // [5, 7].
            List<ushort> listIDs = new List<ushort>();
            foreach (COneSceneDoorLinks.rOneLink rLink in ((COneSceneDoorLinks)cData).Links)
            {
                if (!listIDs.Contains(rLink.DestScene))
                    listIDs.Add(rLink.DestScene);
            }
            return listIDs;
        }

        /// <summary>
        /// 找 wSrc 場景通往 wDest 的門 (多道時取離 tPosSrc 最近者)。找到時 tPosv 為門的位置，
        /// tPosSrc 改為到達 wDest 後的位置，供下一段接著找。
        /// </summary>
        public bool FindLinkPos(ushort wSrc, ushort wDest, ref TPoint tPosSrc, out TPoint tPosv)
        {
            // Set before any early return, so tPosv is zero whenever false is returned.
            tPosv = TPoint.zero;
            IGameDataStruct cData;
            if (DataMap == null || !DataMap.TryGetValue(wSrc, out cData))
                return false;
            bool bFound = false;
            long lMinDist = long.MaxValue;
            TPoint tArrive = TPoint.zero;
            foreach (COneSceneDoorLinks.rOneLink rLink in ((COneSceneDoorLinks)cData).Links)
            {
                if (rLink.DestScene != wDest)
                    continue;
                long lDx = rLink.DoorPos.x - tPosSrc.x, lDy = rLink.DoorPos.y - tPosSrc.y;
                // Squared distance in long avoids int overflow and needs no square root for
                // comparing. A door at (3,4) seen from (0,0) gives 25.
                long lDist = lDx * lDx + lDy * lDy;
                // Strict less-than, so among doors at equal distance the earliest row in the file
                // wins.
                if (lDist < lMinDist)
                {
                    lMinDist = lDist;
                    tPosv = rLink.DoorPos;
                    tArrive = rLink.ArrivePos;
                    bFound = true;
                }
            }
            // tPosSrc moves only on success. For a route A→B→C, call (A,B) and then (B,C) with the
            // same tPosSrc, and the second search measures from the arrival point in B.
            if (bFound)
                tPosSrc = tArrive;
            return bFound;
        }
    }
}
