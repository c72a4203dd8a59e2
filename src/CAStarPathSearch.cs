/*
 * Finds a route across a grid of block cells with A*. SetInfo stores the cell size, the block
 * array and an optional list of passable block kinds, and must be called before GetPath. GetPath
 * turns both map positions into cell coordinates and expands cells from a cost-ordered set until
 * the target cell gets a parent or the expansion cap is hit. It then walks parent links back to
 * fill the caller's list and runs the stored callback. CanPass is the one test for bounds and
 * blocking, used for each neighbour and for both sides of a diagonal step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.Type;
using Game.Utility;

/// <summary>
/// 地圖阻擋格上的 A* 路徑搜尋.
/// SetInfo 設定格子大小, 阻擋陣列與可通行的阻擋種類; GetPath 找出路徑 (格座標, 起點的格起, 目標的格止)
/// 填入呼叫者的串列, 找到後呼叫設定的回呼.
/// </summary>
public class CAStarPathSearch : MonoBehaviour
{
    /// <summary>搜尋的格數上限, 避免大地圖找不到路時卡住</summary>
    public const int C_MaxSearchNodes = 60000;

    private int m_iBlockW = 20;
    private int m_iBlockH = 20;
    private int m_iArrayW;
    private int m_iArrayH;
    private byte[,] m_aryBlock;
    private ArrayList m_tPassList;
    private EventDelegate m_evtOnFound;

    static readonly int[] sc_DX = { 1, -1, 0, 0, 1, 1, -1, -1 };
    static readonly int[] sc_DY = { 0, 0, 1, -1, 1, -1, 1, -1 };

    public void SetInfo(int iBlockW, int iBlockH, long lArrayW, long lArrayH, byte[,] aryBlock, ArrayList tPassList, EventDelegate evtOnFound)
    {
        // Sizes are kept at 1 or more because ToBlock divides map coordinates by them.
        m_iBlockW = Math.Max(1, iBlockW);
        m_iBlockH = Math.Max(1, iBlockH);
        m_aryBlock = aryBlock;
        // Cells are used from 1 to m_iArrayW, so the width is capped at the array's last index;
        // lArrayW 200 on an array 101 wide gives 100. A null array leaves both sizes 0.
        m_iArrayW = aryBlock == null ? 0 : (int)Math.Min(lArrayW, aryBlock.GetLength(0) - 1);
        m_iArrayH = aryBlock == null ? 0 : (int)Math.Min(lArrayH, aryBlock.GetLength(1) - 1);
        m_tPassList = tPassList;
        m_evtOnFound = evtOnFound;
    }

    bool CanPass(int iX, int iY)
    {
        // 格號自 1 起, 0 與超出範圍都視為阻擋
        if (iX <= 0 || iY <= 0 || iX > m_iArrayW || iY > m_iArrayH)
        {
            return false;
        }
        if (m_tPassList == null)
        {
            return m_aryBlock[iX, iY] == 0;
        }
        // The pass list compares boxed values with Equals, so it must hold E_Block values to
        // match. With a list set, even a cell value of 0 passes only if that kind is listed.
        return m_tPassList.Contains((E_Block)m_aryBlock[iX, iY]);
    }

    Vector3 ToBlock(Vector3 v3Map)
    {
        float fY = v3Map.y < 0 ? -v3Map.y : v3Map.y;
        // Cells are numbered by rounding up: with 20-unit cells, x 45 gives 3, x 40 gives 2 and x
        // 0 gives 0, which CanPass treats as blocked. Y is taken as its absolute value, so y -30
        // also gives cell 2.
        return new Vector3(Mathf.CeilToInt(v3Map.x / m_iBlockW), Mathf.CeilToInt(fY / m_iBlockH));
    }

    /// <summary>
    /// 找 v3Src 到 v3Dest (地圖座標) 的路徑, 結果 (格座標, 含起點的格, 終點為 v3Dest 的格) 填入 tResult.
    /// 找到時呼叫回呼並傳回 true.
    /// </summary>
    public bool GetPath(Vector3 v3Src, Vector3 v3Dest, List<Vector3> tResult)
    {
        if (tResult == null || m_aryBlock == null)
        {
            return false;
        }
        tResult.Clear();

        Vector3 v3S = ToBlock(v3Src), v3E = ToBlock(v3Dest);
        int iSX = (int)v3S.x, iSY = (int)v3S.y, iEX = (int)v3E.x, iEY = (int)v3E.y;
        // Only the target cell is tested here; the search starts from the start cell whatever its
        // block value.
        if (!CanPass(iEX, iEY))
        {
            return false;
        }

        // Cells are packed into one int as y * iW + x. With m_iArrayW 100, iW is 101 and cell
        // (3,2) becomes 205, which 205 % 101 and 205 / 101 turn back into (3,2).
        int iW = m_iArrayW + 1;
        Dictionary<int, int> tCameFrom = new Dictionary<int, int>();
        Dictionary<int, float> tCost = new Dictionary<int, float>();
        // The open set is ordered by estimated total cost, then by cell key, so Min is the
        // cheapest cell to expand next.
        SortedSet<(float, int)> tOpen = new SortedSet<(float, int)>();
        int iStart = iSY * iW + iSX, iEnd = iEY * iW + iEX;
        tCost[iStart] = 0f;
        tOpen.Add((Heuristic(iSX, iSY, iEX, iEY), iStart));

        bool bFound = iStart == iEnd;
        int iVisited = 0;
        // The loop stops once the target is reached, the open set empties, or C_MaxSearchNodes
        // cells have been expanded; the last two leave bFound false.
        while (!bFound && tOpen.Count > 0 && iVisited < C_MaxSearchNodes)
        {
            (float, int) rMin = tOpen.Min;
            tOpen.Remove(rMin);
            int iCur = rMin.Item2;
            iVisited++;
            int iCX = iCur % iW, iCY = iCur / iW;
            for (int d = 0; d < 8; d++)
            {
                int iNX = iCX + sc_DX[d], iNY = iCY + sc_DY[d];
                if (!CanPass(iNX, iNY))
                {
                    continue;
                }
                // 斜走時兩側都要能過, 不切牆角
                if (d >= 4 && (!CanPass(iCX + sc_DX[d], iCY) || !CanPass(iCX, iCY + sc_DY[d])))
                {
                    continue;
                }
                int iNext = iNY * iW + iNX;
                // Diagonal steps cost about the square root of 2, straight steps 1.
                float fNew = tCost[iCur] + (d >= 4 ? 1.4142f : 1f);
                float fOld;
                // A neighbour already reached at the same or lower cost is skipped. Otherwise its
                // cost and parent are replaced, so a cell can be reopened.
                if (tCost.TryGetValue(iNext, out fOld) && fOld <= fNew)
                {
                    continue;
                }
                if (tCost.ContainsKey(iNext))
                {
                    // The old open entry is removed by rebuilding its exact key, so the set keeps
                    // one entry per cell. If the cell was already expanded, Remove finds nothing.
                    tOpen.Remove((fOld + Heuristic(iNX, iNY, iEX, iEY), iNext));
                }
                tCost[iNext] = fNew;
                tCameFrom[iNext] = iCur;
                tOpen.Add((fNew + Heuristic(iNX, iNY, iEX, iEY), iNext));
                // The search ends as soon as the target is given a parent.
                if (iNext == iEnd)
                {
                    bFound = true;
                    break;
                }
            }
        }

        if (!bFound)
        {
            return false;
        }

        // CMap 的走路串列為格座標, 第一點是起點的格 (走路前移除)
        int iNode = iEnd;
        // Parent links lead from the target back to the start. For example, end 407 reached via
        // 306 from start 205 collects 407 and 306, then adds 205, and the reverse gives 205, 306,
        // 407.
        while (iNode != iStart)
        {
            tResult.Add(new Vector3(iNode % iW, iNode / iW));
            iNode = tCameFrom[iNode];
        }
        tResult.Add(new Vector3(iSX, iSY));
        tResult.Reverse();

        // The callback runs only after tResult is filled, including when start and target share a
        // cell.
        if (m_evtOnFound != null && m_evtOnFound.isValid)
        {
            m_evtOnFound.Execute();
        }
        return true;
    }

    static float Heuristic(int iX, int iY, int iEX, int iEY)
    {
        int dx = Math.Abs(iX - iEX), dy = Math.Abs(iY - iEY);
        // Octile estimate: dx 3 and dy 1 give 3 + 0.4142 = 3.4142, the same as two straight steps
        // and one diagonal.
        return Math.Max(dx, dy) + 0.4142f * Math.Min(dx, dy);
    }
}
