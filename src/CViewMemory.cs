/*
 * Draws an on-screen readout of Mono heap and allocator memory on each OnGUI call, converting
 * Profiler byte counts to megabytes. The heap line is always drawn. The allocator line and a
 * column of GBig5Fun counters appear only while their flags are set. Awake keeps the object across
 * scene loads, so the overlay stays up from one scene to the next.
 */
using Game.Utility;

using UnityEngine;
using TelvilorGames;

public class CViewMemory : MonoBehaviour
{
	/// <summary>
	/// Equals 1024 * 1024, so 5242880 bytes from the Profiler shows as 5.00.
	/// </summary>
	private const float C_MemDivBase = 1048576.0f;

    public bool bShowAlloc = false;
    public bool bShowBig5Mem = false;
    
	private float fAllocMem = 0;
	private float fMonoMem = 0;
    private float fHeapMem = 0;
    private float fRsvMem = 0;
    private float fUnRsvMem = 0;
    /// <summary>
    /// Largest heap size seen so far. 0 means no reading yet, so the first reading is stored as it
    /// is.
    /// </summary>
    private float fLastHeapLarge = 0;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

	void OnGUI()
	{
        // OnGUI can run several times per frame for layout and repaint events, and each run
        // queries the Profiler again.
        fMonoMem = Profiler.GetMonoUsedSize() / C_MemDivBase;
		fHeapMem = Profiler.GetMonoHeapSize() / C_MemDivBase;

        if (fLastHeapLarge == 0)
        { fLastHeapLarge = fHeapMem; }
        else
        {
            if( fHeapMem > fLastHeapLarge )
                fLastHeapLarge = fHeapMem;
        }

        int w = Screen.width;
        int h = Screen.height;

        int nH = 20;
        // UnusedHeap is heap size minus used size. This row is placed two rows of nH pixels above
        // the bottom edge, and the allocator row one row above it.
        CDrawFunc.DrawText_withBG("Heap Total:" + string.Format("{0:F2}", fHeapMem) + ", Used:" + string.Format("{0:F2}", fMonoMem)
                                    + " / UnusedHeap:" + string.Format("{0:F2}", fHeapMem - fMonoMem),
                                    5, h - 2 * nH, 1, nH);

        if(bShowAlloc)
        {
            // These three Profiler queries run only while bShowAlloc is set.
            fAllocMem = Profiler.GetTotalAllocatedMemory() / C_MemDivBase;
            fRsvMem = Profiler.GetTotalReservedMemory() / C_MemDivBase;
            fUnRsvMem = Profiler.GetTotalUnusedReservedMemory() / C_MemDivBase;
            CDrawFunc.DrawText_withBG("Alloc:" + string.Format("{0:F2}", fAllocMem) + ", Rsv:" + string.Format("{0:F2}", fRsvMem)
                                       + ", UnRsv:" + string.Format("{0:F2}", fUnRsvMem),
                                      w / 3, h - nH, 1, nH);
        }
        
        if(bShowBig5Mem)
        {
            // The counter column starts a quarter of the screen width from the right edge, so x is
            // 960 on a 1280-wide screen. Rows are 16 pixels apart, starting at y 30.
            int x_pos = w - w / 4;
            int y_pos = 30;
            int y_step = 16;
            CDrawFunc.DrawText_withBG("ToBig " + string.Format("{0:G}", GBig5Fun.lToBig5MemDiff), x_pos, y_pos, 1, y_step);
            CDrawFunc.DrawText_withBG("ToStr " + string.Format("{0:G}", GBig5Fun.lToStringMemDiff), x_pos, y_pos + y_step, 1, y_step);
            CDrawFunc.DrawText_withBG("CalWa " + string.Format("{0:G}", GBig5Fun.lCalcWarpPosMemDiff), x_pos, y_pos + y_step * 2, 1, y_step);
            CDrawFunc.DrawText_withBG("GetBy " + string.Format("{0:G}", GBig5Fun.lGetBytesMemDiff), x_pos, y_pos + y_step * 3, 1, y_step);
            CDrawFunc.DrawText_withBG("GetLe " + string.Format("{0:G}", GBig5Fun.lGetLenMemDiff), x_pos, y_pos + y_step * 4, 1, y_step);
            CDrawFunc.DrawText_withBG("GetCh " + string.Format("{0:G}", GBig5Fun.lGetCharsMemDiff), x_pos, y_pos + y_step * 5, 1, y_step);
            CDrawFunc.DrawText_withBG("GetSt " + string.Format("{0:G}", GBig5Fun.lGetStringMemDiff), x_pos, y_pos + y_step * 6, 1, y_step);
            CDrawFunc.DrawText_withBG("SubSt " + string.Format("{0:G}", GBig5Fun.lSubStringMemDiff), x_pos, y_pos + y_step * 7, 1, y_step);
            CDrawFunc.DrawText_withBG("Remov " + string.Format("{0:G}", GBig5Fun.lRemoveMemDiff), x_pos, y_pos + y_step * 8, 1, y_step);
            CDrawFunc.DrawText_withBG("CutSy " + string.Format("{0:G}", GBig5Fun.lCutSyswordMemDiff), x_pos, y_pos + y_step * 9, 1, y_step);
            CDrawFunc.DrawText_withBG("Getby " + string.Format("{0:G}", GBig5Fun.lGetbyteslenMemDiff), x_pos, y_pos + y_step * 10, 1, y_step);
            CDrawFunc.DrawText_withBG("GetCl " + string.Format("{0:G}", GBig5Fun.lGetcharslenMemDiff), x_pos, y_pos + y_step * 11, 1, y_step);
            CDrawFunc.DrawText_withBG("GetSe " + string.Format("{0:G}", GBig5Fun.lGetsectionMemDiff), x_pos, y_pos + y_step * 12, 1, y_step);
            CDrawFunc.DrawText_withBG("Readb " + string.Format("{0:G}", GBig5Fun.lReadbytesMemDiff), x_pos, y_pos + y_step * 13, 1, y_step);
        }
	}
}
