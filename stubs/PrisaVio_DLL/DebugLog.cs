// Stand-in of the PrisaVio_DLL debug-log library (outside DLL, namespace PrisaVio_DLL.DebugLog): written for this
// project's build from what src/ calls, not the library itself. Every line goes to the engine's Debug log; while
// G_ScreenLog.isShowOnScreen is set, the line is also kept in its logger's on-screen list (there is no renderer).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PrisaVio_DLL.DebugLog
{
    public static class G_ScreenLog
    {
        // 是否為除錯模式 (由 Initial 設定, 僅保存)
        public static bool isDebug { get; private set; }

        // 是否把記錄也顯示在畫面上
        public static bool isShowOnScreen = false;

        public static void Initial(bool bIsDebug, bool bShowOnScreen)
        {
            isDebug = bIsDebug;
            isShowOnScreen = bShowOnScreen;
        }

        /// <summary>
        /// 建立一個掛著 CDebugLog 的物件. iShowLines: 畫面上顯示的行數, iKeepLines: 保留的行數.
        /// </summary>
        public static CDebugLog CreateOneDebugLog(string strObjName, int iShowLines, int iKeepLines)
        {
            GameObject oLog = new GameObject(strObjName);
            CDebugLog cLog = oLog.AddComponent<CDebugLog>();
            cLog.ShowLines = iShowLines;
            cLog.KeepLines = Math.Max(iShowLines, iKeepLines);
            return cLog;
        }
    }

    public class CDebugLog : MonoBehaviour
    {
        public int ShowLines = 5;
        public int KeepLines = 10;

        List<string> m_listScreenLines = new List<string>();

        /// <summary>
        /// 畫面上要顯示的行 (最後 ShowLines 行)
        /// </summary>
        public string[] ScreenLines
        {
            get
            {
                lock (m_listScreenLines)
                {
                    int iFrom = Math.Max(0, m_listScreenLines.Count - ShowLines);
                    return m_listScreenLines.GetRange(iFrom, m_listScreenLines.Count - iFrom).ToArray();
                }
            }
        }

        public void AddLog(object oMsg)
        {
            Debug.Log(oMsg);
            ToScreen(oMsg);
        }

        public void AddWarningLog(object oMsg)
        {
            Debug.LogWarning(oMsg);
            ToScreen("[Warning] " + oMsg);
        }

        public void AddErrLog(object oMsg)
        {
            Debug.LogError(oMsg);
            ToScreen("[Error] " + oMsg);
        }

        // oSender: 發生錯誤的物件, oErr: 例外或訊息
        public void AddErrLog(object oSender, object oErr)
        {
            Exception ex = oErr as Exception;
            string strMsg = (oSender == null ? "" : oSender.GetType().Name + ": ") + (ex != null ? ex.Message + "\n" + ex.StackTrace : "" + oErr);
            AddErrLog(strMsg);
        }

        public void LogWarning(object oMsg)
        {
            AddWarningLog(oMsg);
        }

        public void LogError(object oMsg)
        {
            AddErrLog(oMsg);
        }

        void ToScreen(object oMsg)
        {
            if (!G_ScreenLog.isShowOnScreen)
                return;

            lock (m_listScreenLines)
            {
                m_listScreenLines.Add("" + oMsg);
                if (m_listScreenLines.Count > KeepLines)
                    m_listScreenLines.RemoveRange(0, m_listScreenLines.Count - KeepLines);
            }
        }
    }
}
