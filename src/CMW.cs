/*
 * Tracks managed heap size with GC.GetTotalMemory(false), which does not force a collection, so
 * readings include garbage not yet collected. Start pushes a measurement and Stop pops the most
 * recent one, so nested pairs must close in reverse order. Each difference is summed per name and
 * kind and reported by OutputAllInfo. ListLogMem appends samples to the current series, and
 * OutLogMem prints their step changes and then drops that series. All state is static and shared;
 * DoReset empties it.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 記憶體監看 (Memory Watch).
/// Start/Stop 量測一段動作前後的受管記憶體差, 依名稱與種類累計;
/// ListLogMem/OutLogMem 記錄一串記憶體取樣並輸出其變化.
/// </summary>
public static class CMW
{
    class COneWatch
    {
        public string Name;
        public E_MemWatchKind Kind;
        public long StartMem;
    }

    /// <summary>進行中的量測 (可巢狀)</summary>
    static readonly Stack<COneWatch> m_tRunning = new Stack<COneWatch>();
    /// <summary>各名稱在各種類下累計的記憶體變化與次數</summary>
    static readonly Dictionary<string, long[]> m_tTotalMem = new Dictionary<string, long[]>();
    static readonly Dictionary<string, int[]> m_tTotalCount = new Dictionary<string, int[]>();
    /// <summary>取樣串列 (每串為一次 ListLogMem(true) 開始的取樣)</summary>
    static readonly List<List<long>> m_tLogLists = new List<List<long>>();

    static long NowMem()
    {
        return GC.GetTotalMemory(false);
    }

    public static void Start(string strName, E_MemWatchKind eKind)
    {
        COneWatch cWatch = new COneWatch();
        // A null name is stored as empty, so such measurements share the entry of the empty name.
        cWatch.Name = strName ?? string.Empty;
        cWatch.Kind = eKind;
        cWatch.StartMem = NowMem();
        m_tRunning.Push(cWatch);
    }

    public static void Stop()
    {
        if (m_tRunning.Count <= 0)
        {
            return;
        }
        COneWatch cWatch = m_tRunning.Pop();
        // Measurements whose kind is not strictly between None and Max are popped but not
        // recorded.
        if (cWatch.Kind <= E_MemWatchKind.None || cWatch.Kind >= E_MemWatchKind.Max)
        {
            return;
        }
        long[] aryMem;
        int[] aryCount;
        // Both tables get an entry for a name together, so the count lookup below always finds
        // one.
        if (!m_tTotalMem.TryGetValue(cWatch.Name, out aryMem))
        {
            aryMem = new long[(int)E_MemWatchKind.Max];
            aryCount = new int[(int)E_MemWatchKind.Max];
            m_tTotalMem.Add(cWatch.Name, aryMem);
            m_tTotalCount.Add(cWatch.Name, aryCount);
        }
        aryCount = m_tTotalCount[cWatch.Name];
        // Adds the change since Start: 1000 at Start and 1500 now adds 500, and a collection in
        // between can add a negative value.
        aryMem[(int)cWatch.Kind] += NowMem() - cWatch.StartMem;
        aryCount[(int)cWatch.Kind]++;
    }

    /// <summary>
    /// 記錄一筆記憶體取樣. bNewList 為 true 時開始一串新的取樣.
    /// </summary>
    public static void ListLogMem(bool bNewList)
    {
        // With no series yet, the first sample starts one even when bNewList is false.
        if (bNewList || m_tLogLists.Count <= 0)
        {
            m_tLogLists.Add(new List<long>());
        }
        m_tLogLists[m_tLogLists.Count - 1].Add(NowMem());
    }

    /// <summary>
    /// 丟棄最後一串取樣
    /// </summary>
    public static void DeleteLast()
    {
        if (m_tLogLists.Count > 0)
        {
            m_tLogLists.RemoveAt(m_tLogLists.Count - 1);
        }
    }

    /// <summary>
    /// 輸出最後一串取樣的變化 (需開啟記憶體訊息), 輸出後丟棄該串.
    /// iIndent 為輸出縮排層級.
    /// </summary>
    public static void OutLogMem(string strTitle, int iIndent)
    {
        if (m_tLogLists.Count <= 0)
        {
            return;
        }
        List<long> tList = m_tLogLists[m_tLogLists.Count - 1];
        // The series is removed before the flag check, so it is used up even when memory messages
        // are off.
        DeleteLast();
        if (!WL.LogMemoryMsg)
        {
            return;
        }
        StringBuilder sb = new StringBuilder();
        sb.Append(' ', Math.Max(0, iIndent) * 2);
        sb.Append("[MEM] ").Append(strTitle);
        // Each step is printed after " +" and the total comes last, indented two spaces per level:
        // samples 100, 150, 130 give " +50 +-20 = 30".
        for (int i = 1; i < tList.Count; i++)
        {
            sb.Append(" +").Append(tList[i] - tList[i - 1]);
        }
        if (tList.Count > 0)
        {
            sb.Append(" = ").Append(tList[tList.Count - 1] - tList[0]);
        }
        UnityEngine.Debug.Log(sb.ToString());
    }

    public static string OutputAllInfo()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("Memory watch:");
        foreach (KeyValuePair<string, long[]> kv in m_tTotalMem)
        {
            int[] aryCount = m_tTotalCount[kv.Key];
            sb.Append(kv.Key);
            for (int i = 0; i < (int)E_MemWatchKind.Max; i++)
            {
                // Kinds never measured for this name are left out.
                if (aryCount[i] > 0)
                {
                    sb.Append("  ").Append(((E_MemWatchKind)i).ToString()).Append(": ")
                      .Append(kv.Value[i]).Append(" (").Append(aryCount[i]).Append(")");
                }
            }
            sb.AppendLine();
        }
        return sb.ToString();
    }

    public static void DoReset()
    {
        m_tRunning.Clear();
        m_tTotalMem.Clear();
        m_tTotalCount.Clear();
        m_tLogLists.Clear();
    }
}
