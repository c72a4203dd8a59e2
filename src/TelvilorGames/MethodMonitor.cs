/*
 * Times marked sections of code and totals the results per caller and parameter in one
 * process-wide instance. BeginMonitor records the method two frames up and a start time.
 * EndMonitor, called from that same method, adds the elapsed time to the entry's hit count, total,
 * average and peak. It also tracks the slowest entry and the widest name and parameter texts.
 * PrintMethodCost writes the entries as padded text columns, one file per SortKind, under a
 * timestamped folder. Only one measurement is pending at a time.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Diagnostics;

namespace TelvilorGames {
	internal class MethodMonitor {
        internal struct DataLength
        {
            /// <summary>
            /// Lengths of the longest "Class.Method" text and the longest Param seen, used to size
            /// the report's columns.
            /// </summary>
            public int MethodName;
            public int Param;
        }
        internal enum SortKind
        {
            ByTotalCost,
            ByAvgTime,
            ByhitCount,
            ByMaxTime
        }
        #region 用于记载在此次监测周期内冲刺过的耗时方法
		TimeMonitor _CostTimeMonitor = new TimeMonitor();
        TimeMonitor _PeekCost = new TimeMonitor();
        DataLength _MaxLen = new DataLength();
        #endregion

        /// <summary>
        /// Entries are keyed by class, method and parameter, so calls with different Param texts
        /// are counted separately.
        /// </summary>
        Dictionary<string, TimeMonitor> _CostTimeMap = new Dictionary<string, TimeMonitor>();
        private MethodMonitor()
        {
        }

    	/// <summary>
    	/// Created when the type initialises. The private constructor leaves Instance as the only
    	/// way to reach it.
    	/// </summary>
    	private static MethodMonitor _Instance = new MethodMonitor();
        public static MethodMonitor Instance
        {
            get
            {
                return _Instance;
            }
        }
         
        /// <summary>
        /// 开始监测函数耗时
        /// </summary>
        internal void BeginMonitor(string Param)
        {
            // Frame 0 is this method and frame 1 its caller, so frame 2 is the method that called
            // that caller.
            StackTrace st = new StackTrace();
            // Replaces any pending measurement, so a BeginMonitor nested inside another discards
            // the outer one.
            _CostTimeMonitor = new TimeMonitor();
            _CostTimeMonitor.ClassName = st.GetFrame(2).GetMethod().DeclaringType.Name;
            _CostTimeMonitor.MethodName = st.GetFrame(2).GetMethod().Name;
            _CostTimeMonitor.Param = Param;
            // realtimeSinceStartup is in seconds and is not affected by Time.timeScale.
            _CostTimeMonitor.BeginTime = Time.realtimeSinceStartup;
        }

        internal void EndMonitor()
        {
            StackTrace st = new StackTrace();
            // An EndMonitor reached from a different method than the pending BeginMonitor is
            // ignored and records nothing.
            if (_CostTimeMonitor.ClassName != st.GetFrame(2).GetMethod().DeclaringType.Name)
            {
                return;
            }
            if (_CostTimeMonitor.MethodName != st.GetFrame(2).GetMethod().Name)
            {
                return;
            }
            _CostTimeMonitor.EndTime = Time.realtimeSinceStartup;
            // Keys take the form "Player .Move" followed by the Param text.
            string identify = _CostTimeMonitor.ClassName + " ." + _CostTimeMonitor.MethodName + _CostTimeMonitor.Param;
            float costTime = _CostTimeMonitor.EndTime - _CostTimeMonitor.BeginTime;

            TimeMonitor td;
            if (_CostTimeMap.TryGetValue(identify, out td))
            {
                // An entry with 2 hits totalling 0.03 s, plus a 0.01 s call, becomes 3 hits, 0.04
                // s total and about 0.0133 s average.
                td.HitCount++;
                td.TotalCost += costTime;
                td.AvgTime = td.TotalCost / td.HitCount;
                td.PeekTime = System.Math.Max(td.PeekTime, costTime);
                _CostTimeMap[identify] = td;
            }
            else
            {
                td = new TimeMonitor();
                _CostTimeMonitor.HitCount = 1;
                _CostTimeMonitor.TotalCost += costTime;
                _CostTimeMonitor.AvgTime = _CostTimeMonitor.TotalCost / _CostTimeMonitor.HitCount;
                td = _CostTimeMonitor;
                td.PeekTime = System.Math.Max(td.PeekTime, costTime);
                _CostTimeMap.Add(identify, td);
            }
            // A single call slower than the stored peak makes this entry the one GetSimpleInfo
            // reports.
            if (costTime > _PeekCost.PeekTime)
            {
                _PeekCost = td;
            }
            _MaxLen.MethodName = System.Math.Max(GetIdentify(td).Length, _MaxLen.MethodName);
            _MaxLen.Param = System.Math.Max(td.Param.Length, _MaxLen.Param);
        }

        internal string GetSimpleInfo()
        {
            string simple = " PeekCostMethod= " + _PeekCost.ClassName + "." + _PeekCost.MethodName + "  Param=" + _PeekCost.Param + " PeekTime=" + ConvertToMillSec(_PeekCost.PeekTime);
            return simple;
        }

        /// <summary>
        /// 打印所有函数的情况，写入文件
        /// </summary>
        internal void PrintMethodCost()
        {
            // With logging off, nothing is written.
            if (!GameProfile.EnableLog)
            {
                return;
            }
            string content = string.Empty;
            string dateFormat = @"yyyy/MM/dd";
            string date = System.DateTime.Now.ToString(dateFormat).Replace("/", string.Empty);
            string timeFormat = "HH_mm_ss";
            string time = System.DateTime.Now.ToString(timeFormat);
            // The folder sits under the working directory as
            // Profile\yyyyMMdd\MethodCost\HH_mm_ss\, built with backslashes.
            string targetDir = Directory.GetCurrentDirectory() + @"\Profile" + @"\" + date + @"\MethodCost" + @"\" + time + @"\";
            string targetFile = string.Empty;
            TimeMonitor[] array = new TimeMonitor[_CostTimeMap.Count];
            _CostTimeMap.Values.CopyTo(array, 0);
            foreach (SortKind kind in System.Enum.GetValues(typeof(SortKind)))
            {
                SortData(kind, ref array);
                // The name column is 3 wider than the longest "Class.Method" because the printed
                // name adds two leading spaces. "A.Run" (5 characters) prints as 7 characters in
                // an 8-wide column. The +6 on the parameter column covers the "Param=" prefix.
                int nameMaxLen = _MaxLen.MethodName + 3;
                int paramMaxLen = _MaxLen.Param + 6;
                for (int i = 0; i < array.Length; i++)
                {
                    content = content + string.Format("{0,-18} {1,-18} {2,-18} {3,-18} {4,-" + nameMaxLen + "} {5,-" + paramMaxLen + "}", "Total=" + ConvertToMillSec(array[i].TotalCost), "MaxTime=" + ConvertToMillSec(array[i].PeekTime), "HitCount=" + array[i].HitCount,
                              "AvgTime=" + ConvertToMillSec(array[i].AvgTime), "  " + array[i].ClassName + "." + array[i].MethodName, "Param=" + array[i].Param);
                    content = content + GameProfile.LineBreak;
                }
                // With an empty map, no folder or file is created.
                if (content != string.Empty)
                {
                    if (!Directory.Exists(targetDir))
                    {
                        Directory.CreateDirectory(targetDir);
                    }
                    targetFile = targetDir + kind.ToString() + ".txt";
                    File.WriteAllText(targetFile, content);
                }
                content = string.Empty;
            }
        }

        private void SortData(SortKind Kind, ref TimeMonitor[] Data)
        {
            switch (Kind)
            {
                case SortKind.ByTotalCost:
                    break;
                case SortKind.ByAvgTime:
                    break;
                case SortKind.ByhitCount:
                    break;
                case SortKind.ByMaxTime:
                    break;
            }
        }

        private string GetIdentify(TimeMonitor Data)
        {
            return Data.ClassName + "." + Data.MethodName;
        }

        private bool CostTimeMore(TimeMonitor Item1, TimeMonitor Item2)
        {
            return Item1.TotalCost > Item2.TotalCost;
        }

        private bool CostAvgTimeMore(TimeMonitor Item1, TimeMonitor Item2)
        {
            return Item1.AvgTime > Item2.AvgTime;
        }

        private bool CostMaxTimeMore(TimeMonitor Item1, TimeMonitor Item2)
        {
            return Item1.PeekTime > Item2.PeekTime;
        }

        private bool CostHitcountMore(TimeMonitor Item1, TimeMonitor Item2)
        {
            return Item1.HitCount > Item2.HitCount;
        }
        /// <summary>
        /// 转换时间
        /// </summary>
        /// <returns>毫秒.</returns>
        /// <param name="time">时间</param>
        private string ConvertToMillSec(float time)
        {
            // Converts seconds to milliseconds with three decimals, so 0.0123456 gives "12.346
            // ms".
            return (time * 1000f).ToString("0.000") + " ms";
        }
	}
}
