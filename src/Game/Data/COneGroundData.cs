/*
 * Loads one map's terrain from a byte buffer and keeps it on the map's game object: header sizes,
 * a block grid, a maze cell grid and a list of decoration controllers. LoadGround reads all of it
 * in one pass and sets IsCompleteLoaded only when every step, the decoration list included,
 * finished without an exception. Decorations are ScriptableObject instances made on each load and
 * destroyed on the next load or when this component is destroyed. Grids start at index 1, and
 * index 0 is left unused.
 */
using System;
using UnityEngine;
using Game.Utility.Data;

namespace Game.Data
{
    /// <summary>迷宮/世界地圖一格的地表與阻擋圖設定</summary>
    public struct rMazeElmInfo
    {
        public byte GroundKind;     //地表種類 0 無
        public UInt16 GroundID;     //地表圖號
        public byte BlockKind;      //阻擋物種類
        public int BlockID;         //阻擋物圖號(基底)
        public byte BlockIndex;     //阻擋物圖號(序號)
        public short BaseY;         //Y 位移
    }

    /// <summary>
    /// 一張地圖的地形資料 (掛在 CMap 物件上)。LoadGround 讀入的位元組依序為:
    /// 地圖集號 uNewID, 地圖寬高 iMapWidth/iMapHeight, 阻擋陣列寬高 uBlockArrayWidth/uBlockArrayHeight,
    /// 迷宮種類 byMazeKind(0 一般 1 迷宮 2 世界), 迷宮欄列數, 阻擋值 (x 1~寬, y 1~高, 依 y 逐列),
    /// 迷宮格 (欄 1~欄數, 列 1~列數), 裝飾物筆數與各筆 (Left, Top, 名稱)。
    /// 陣列皆以 1 起算。
    /// </summary>
    public class COneGroundData : MonoBehaviour
    {
        public UInt16 uNewID;
        public int iMapWidth;
        public int iMapHeight;
        public UInt16 uBlockArrayWidth;
        public UInt16 uBlockArrayHeight;
        public byte byMazeKind;
        public byte byMazeColmCount;
        public byte byMazeRowCount;
        /// <summary>阻擋值 [x, y] (E_Block)</summary>
        public byte[,] arybyTempBlock;
        public rMazeElmInfo[,] aryMazeElmInfo;
        /// <summary>地圖裝飾物</summary>
        public CElmDataCtrl[] ElmDataAry;

        /// <summary>
        /// Stays false until a LoadGround call finishes, so it tells callers whether the arrays
        /// hold a full load.
        /// </summary>
        private bool m_bCompleteLoaded = false;
        public bool IsCompleteLoaded
        {
            get { return m_bCompleteLoaded; }
        }

        public void LoadGround(byte[] aryBytes, int iDataSize)
        {
            // Cleared first so that a rejected or failed load reports incomplete. Fields from an
            // earlier load are not cleared here.
            m_bCompleteLoaded = false;
            if (aryBytes == null || iDataSize <= 0)
                return;
            try
            {
                // Decoding is initialised before the first read, so the header is decoded from the
                // start of the buffer.
                gDataFunc.InitReadDecrypt();
                int iPos = 0;
                gDataFunc.ReadData(aryBytes, ref iPos, out uNewID);
                gDataFunc.ReadData(aryBytes, ref iPos, out iMapWidth);
                gDataFunc.ReadData(aryBytes, ref iPos, out iMapHeight);
                gDataFunc.ReadData(aryBytes, ref iPos, out uBlockArrayWidth);
                gDataFunc.ReadData(aryBytes, ref iPos, out uBlockArrayHeight);
                gDataFunc.ReadData(aryBytes, ref iPos, out byMazeKind);
                gDataFunc.ReadData(aryBytes, ref iPos, out byMazeColmCount);
                gDataFunc.ReadData(aryBytes, ref iPos, out byMazeRowCount);

                // CMap 讀阻擋到 900 格 (CheckBlocked 的界限, 尋路範圍可超出地圖寬高)
                arybyTempBlock = new byte[Math.Max(uBlockArrayWidth + 2, 901), Math.Max(uBlockArrayHeight + 2, 901)];
                // The grid allocated above is at least 901 in each dimension. For example, a
                // 120x80 block array still gets 901x901, and width 1000 gives 1002. Only 1..width
                // by 1..height is filled, row by row because y is the outer loop, while the array
                // is indexed [x, y].
                for (int y = 1; y <= uBlockArrayHeight; y++)
                    for (int x = 1; x <= uBlockArrayWidth; x++)
                        gDataFunc.ReadData(aryBytes, ref iPos, out arybyTempBlock[x, y]);

                // Sized count+1 so cells can be addressed 1..count. For example, 3 columns give a
                // length of 4 in that dimension.
                aryMazeElmInfo = new rMazeElmInfo[byMazeColmCount + 1, byMazeRowCount + 1];
                for (int c = 1; c <= byMazeColmCount; c++)
                {
                    for (int r = 1; r <= byMazeRowCount; r++)
                    {
                        gDataFunc.ReadData(aryBytes, ref iPos, out aryMazeElmInfo[c, r].GroundKind);
                        gDataFunc.ReadData(aryBytes, ref iPos, out aryMazeElmInfo[c, r].GroundID);
                        gDataFunc.ReadData(aryBytes, ref iPos, out aryMazeElmInfo[c, r].BlockKind);
                        gDataFunc.ReadData(aryBytes, ref iPos, out aryMazeElmInfo[c, r].BlockID);
                        gDataFunc.ReadData(aryBytes, ref iPos, out aryMazeElmInfo[c, r].BlockIndex);
                        gDataFunc.ReadData(aryBytes, ref iPos, out aryMazeElmInfo[c, r].BaseY);
                    }
                }

                // Decorations come last in the buffer, so they are read only after both grids.
                LoadElms(aryBytes, ref iPos, iDataSize);
                m_bCompleteLoaded = true;
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown. IsCompleteLoaded stays false, and any
                // fields already filled keep their values.
                WL.DebugLog.AddErrLog(this, ex);
            }
        }

        /// <summary>讀裝飾物表，並建立各裝飾物控制 (CElmDataCtrl)</summary>
        private void LoadElms(byte[] aryBytes, ref int iPos, int iDataSize)
        {
            // Controllers from an earlier load are destroyed before the array is replaced.
            FreeElms();
            UInt16 wCount = 0;
            // If the buffer ends right after the maze grid, the count stays 0 and an empty array
            // is made.
            if (iPos < iDataSize)
                gDataFunc.ReadData(aryBytes, ref iPos, out wCount);
            CMap cMap = GetComponent<CMap>();
            ElmDataAry = new CElmDataCtrl[wCount];
            for (int i = 0; i < wCount; i++)
            {
                short shLeft, shTop;
                string strName;
                gDataFunc.ReadData(aryBytes, ref iPos, out shLeft);
                gDataFunc.ReadData(aryBytes, ref iPos, out shTop);
                // Each name is read at the fixed length ROneWemData.C_NameLen, and the next line
                // strips trailing NUL characters from it.
                gDataFunc.ReadData(aryBytes, ref iPos, out strName, ROneWemData.C_NameLen, false);
                strName = (strName ?? string.Empty).TrimEnd((char)0);

                // Each controller is given the map, its index and its position. FreeElms destroys
                // these instances later.
                ElmDataAry[i] = ScriptableObject.CreateInstance<CElmDataCtrl>();
                ElmDataAry[i].DoInit(cMap, i, shLeft, shTop, strName);
            }
        }

        private void FreeElms()
        {
            if (ElmDataAry == null)
                return;
            for (int i = 0; i < ElmDataAry.Length; i++)
            {
                // Unity's bool conversion skips entries that are null or already destroyed.
                if (ElmDataAry[i])
                    Destroy(ElmDataAry[i]);
            }
            ElmDataAry = null;
        }

        void OnDestroy()
        {
            FreeElms();
            arybyTempBlock = null;
            aryMazeElmInfo = null;
        }
    }
}
