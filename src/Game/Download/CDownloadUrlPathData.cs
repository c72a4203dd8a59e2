/*
 * Keeps a map from area enum to base URL. It is filled first from a text asset held by the game
 * manager, and later lines from a downloaded file overwrite entries for the same area. Each line
 * has the form "AREA*url". Text after "//" is dropped, except where the "//" is part of "://". A
 * trailing slash is added to each stored URL. After a download is applied, the DEVELOP and HK URLs
 * are passed to the download manager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Game.Type;

namespace Game.Download
{
    /// <summary>
    /// 各地區的下載網址路徑.
    /// 先讀遊戲內附的 CGame.txtDownloadurlPathFile, 之後可由下載的同名檔案覆蓋.
    /// 檔案每行: 地區名稱 (E_UrlPathAreaType 的名稱, 如 HK, DEVELOP) * 網址, "//" 之後為註解.
    /// </summary>
    public class CDownloadUrlPathData : CBaseBeforeGameStartDownloadObj
    {
        /// <summary>
        /// Entries are only added or overwritten, never removed, so a downloaded file keeps any
        /// area it does not mention.
        /// </summary>
        private readonly Dictionary<E_UrlPathAreaType, string> m_tUrlMap = new Dictionary<E_UrlPathAreaType, string>();
        /// <summary>
        /// The flag is set before the asset is read, so a missing asset is logged once and not
        /// retried. It is only set when WL.GameManager exists, so a call made before the game
        /// manager exists will try again later.
        /// </summary>
        private bool m_bLoadedLocal;

        override public string MyDownloadFileName
        { get { return "DOWNLOADURLPATH.txt"; } }

        override public E_TextKind DataUseKind
        { get { return E_TextKind.DownloadUrlPath; } }

        /// <summary>
        /// 讀入內附的路徑檔 (只讀一次). 有任何路徑時傳回 true.
        /// </summary>
        public bool Initialize()
        {
            if (!m_bLoadedLocal && WL.GameManager != null)
            {
                m_bLoadedLocal = true;
                TextAsset txtObj = WL.GameManager.txtDownloadurlPathFile;
                if (txtObj)
                {
                    RevUrlPathList(txtObj.text);
                }
                else
                {
                    WL.DebugLog.AddErrLog("Lost download url path file!");
                }
            }
            // This returns true for any entry in the map, including entries kept from an earlier
            // download.
            return m_tUrlMap.Count > 0;
        }

        override public bool DoLoadFromDownload(COneDownloadRec cDnl)
        {
            if (cDnl == null)
            {
                return false;
            }
            try
            {
                RevUrlPathList(cDnl.PureText);
                if (WL.GameManager != null && WL.GameManager.DownloadManager != null)
                {
                    // DEVELOP goes with true and HK goes with false. If an area has no entry, an
                    // empty string is passed.
                    WL.GameManager.DownloadManager.SetInUseUrlPath(true, GetDownloadUrlPath(E_UrlPathAreaType.DEVELOP));
                    WL.GameManager.DownloadManager.SetInUseUrlPath(false, GetDownloadUrlPath(E_UrlPathAreaType.HK));
                }
                return true;
            }
            catch (Exception ex)
            {
                // When parsing throws, lines already parsed stay in the map while the method
                // returns false.
                WL.DebugLog.AddErrLog(this, ex);
            }
            return false;
        }

        public string GetDownloadUrlPath(E_UrlPathAreaType eArea)
        {
            string strUrl;
            if (m_tUrlMap.TryGetValue(eArea, out strUrl))
            {
                return strUrl;
            }
            // A missing area gives an empty string rather than null, so callers can concatenate
            // the result without a null check.
            return string.Empty;
        }

        void RevUrlPathList(string strData)
        {
            if (string.IsNullOrEmpty(strData))
            {
                return;
            }
            using (StringReader cReader = new StringReader(strData))
            {
                string strLine;
                while ((strLine = cReader.ReadLine()) != null)
                {
                    int iCmt = strLine.IndexOf("//", StringComparison.Ordinal);
                    // 網址內的 "://" 不是註解
                    while (iCmt > 0 && strLine[iCmt - 1] == ':')
                    {
                        iCmt = strLine.IndexOf("//", iCmt + 2, StringComparison.Ordinal);
                    }
                    if (iCmt >= 0)
                    {
                        strLine = strLine.Substring(0, iCmt);
                    }
                    int iSep = strLine.IndexOf('*');
                    // A line with no '*', or with '*' as its first character, has no area name and
                    // is skipped.
                    if (iSep <= 0)
                    {
                        continue;
                    }
                    E_UrlPathAreaType eArea;
                    // Parsing is case-insensitive, and Enum.TryParse also accepts numeric text.
                    // None, MAX and anything outside the range between them are rejected.
                    if (!Enum.TryParse(strLine.Substring(0, iSep).Trim(), true, out eArea)
                        || eArea <= E_UrlPathAreaType.None || eArea >= E_UrlPathAreaType.MAX)
                    {
                        continue;
                    }
                    string strUrl = strLine.Substring(iSep + 1).Trim();
                    if (strUrl.Length > 0 && !strUrl.EndsWith("/"))
                    {
                        strUrl += "/";
                    }
                    m_tUrlMap[eArea] = strUrl;
                }
            }
        }
    }
}
