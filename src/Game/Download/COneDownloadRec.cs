/*
 * Tracks one running download: it wraps a WWW request together with the request parameters kept in
 * the inherited MyInfo, and turns the request's state into an E_DownloadStatus each time
 * DoUpdateDownloadStatus is polled. Create builds the record, and RestartDownRec swaps in a new
 * request for a retry and counts retries. A 404 response increases FileNotFoundCount, and
 * DoForceClearCanRedownloadFlags resets both counters. When NextHandleManager is null, OnDestroy
 * unloads any bundle and disposes the request; otherwise it only drops the reference.
 */
using UnityEngine;
using Game.Type;
using System;

namespace Game.Download
{
  public class COneDownloadRec : CBaseDownloadObj
  {
    public bool Deleted;
    private WWW m_downloadFile;
    private byte m_byRedownloadCount;
    private byte m_byNotFoundCount;
    /// <summary>
    /// While non-null, OnDestroy leaves m_downloadFile undisposed; CancelDownloadDo and OnDestroy
    /// clear it.
    /// </summary>
    private object m_tNextHandleManager;
    private E_DownloadStatus m_eDownloadStatus;
    /// <summary>
    /// Text read from a PureTextFile download; set to null when that text is judged a failure, and
    /// in OnDestroy.
    /// </summary>
    private string m_strBundleText;
    /// <summary>
    /// Last progress copied from the WWW during DoUpdateDownloadStatus; DownloadProgress reports 0
    /// whenever no request is attached.
    /// </summary>
    private float m_DownloadProgress;

    public COneDownloadRec()
    {
    }

    public string DownloadFileName
    {
      get { return MyInfo.strFileName; }
      private set { MyInfo.strFileName = value; }
    }

    public string UrlSubDirName
    {
      get { return MyInfo.strDirName; }
      private set { MyInfo.strDirName = value; }
    }

    public E_DownloadType DataType
    {
      get { return MyInfo.eType; }
      private set { MyInfo.eType = value; }
    }

    public int UseKind
    {
      get { return MyInfo.iUseKind; }
      private set { MyInfo.iUseKind = value; }
    }

    public bool DownToCache
    {
      get { return MyInfo.bDownInCache; }
      set { MyInfo.bDownInCache = value; }
    }

    public bool IsPackedFile
    {
      get { return MyInfo.bIsPacked; }
      private set { MyInfo.bIsPacked = value; }
    }

    public bool IsFullPathName
    {
      get { return MyInfo.bIsFullPath; }
      set { MyInfo.bIsFullPath = value; }
    }

    public byte FileNotFoundCount
    {
      get { return m_byNotFoundCount; }
      private set { m_byNotFoundCount = value; }
    }

    //  只有完全確認載入才會回傳, 用 DoUpdateDownloadStatus 來處理中段
    public WWW CompleteWWW
    {
      get { return DownloadStatus == E_DownloadStatus.Complete ? m_downloadFile : null; }
    }

    public object NextHandleManager
    {
      get { return m_tNextHandleManager; }
      set { m_tNextHandleManager = value; }
    }

    public E_DownloadStatus DownloadStatus
    {
      get { return m_eDownloadStatus; }
      set { m_eDownloadStatus = value; }
    }

    public bool IsDownloadfailed
    {
      get { return DownloadStatus == E_DownloadStatus.Error; }
    }

    public byte RedownloadCount
    {
      get { return m_byRedownloadCount; }
      set { m_byRedownloadCount = value; }
    }

    public float DownloadProgress
    {
      get
      {
        if (m_downloadFile == null)
        {
          return 0f;
        }
        return m_DownloadProgress;
      }
    }

    public string PureText
    {
      get { return m_strBundleText; }
    }

    //---------------------------------------------------

    public static COneDownloadRec Create(string strMyName, string strSubDir, WWW downloading, E_DownloadType eType, int iUseKind, bool bUseCache, bool bIsPacked, bool bIsFullPath)
    {
      COneDownloadRec cRet = ScriptableObject.CreateInstance<COneDownloadRec>();
      cRet.OnCreateSet(strMyName, strSubDir, downloading, eType, iUseKind, bUseCache, bIsPacked, bIsFullPath);
      return cRet;
    }

    //---------------------------------------------------

    private void OnCreateSet(string strMyName, string strSubDir, WWW downloading, E_DownloadType eType, int iUseKind, bool bUseCache, bool bIsPacked, bool bIsFullPath)
    {
      m_downloadFile = downloading;

      MyInfo.Init();

      DownloadFileName = strMyName;
      UrlSubDirName = strSubDir;
      DataType = eType;
      UseKind = iUseKind;
      DownToCache = bUseCache;
      IsPackedFile = bIsPacked;
      IsFullPathName = bIsFullPath;
      Deleted = false;
      FileNotFoundCount = 0;
    }

    protected override void OnDestroy()
    {
      m_strBundleText = null;

      // Disposal happens only when NextHandleManager is null; with a handler assigned, the WWW is
      // just dropped from this record.
      if (m_downloadFile != null && m_tNextHandleManager == null)
      {
        DoUnloadAssetBundle();

        m_downloadFile.Dispose();
      }

      if (!Deleted)
      {
        Deleted = true;
      }
      m_downloadFile = null;
      m_tNextHandleManager = null;

      MyInfo.Init();

      base.OnDestroy();
    }

    private void DoUnloadAssetBundle()
    {
      try
      {
        // Only completed downloads of a bundle-carrying type can hold a bundle. Unload(true) also
        // unloads objects loaded from it.
        if (DownloadStatus != E_DownloadStatus.Complete)
        {
          return;
        }
        if (ThisDownloadHasNoBundle())
        {
          return;
        }

        if (m_downloadFile.assetBundle != null)
        {
          AssetBundle rrUnLoad = m_downloadFile.assetBundle;
          rrUnLoad.Unload(true);
          rrUnLoad = null;
        }
      }
      catch (Exception e)
      {
        // Exceptions here are swallowed; the stack trace is logged only when download logging is
        // on.
        if (WL.IsDeveLogDownload)
        {
          WL.DebugLog.AddErrLog(this, e.StackTrace);
        }
      }
    }

    public void RestartDownRec(WWW newDownloading, bool bIncCount)
    {
      if (m_downloadFile != null)
      {
        try
        {
          m_downloadFile.Dispose();
        }
        finally
        {
          m_downloadFile = null;
        }
      }

      Deleted = false;
      // Without this reset, DoUpdateDownloadStatus would keep returning early on an old Complete
      // or Error status.
      DownloadStatus = E_DownloadStatus.NotFinish;
      m_downloadFile = newDownloading;
      // Keeps the byte counter at 255 instead of letting it wrap to 0.
      if (bIncCount && (RedownloadCount + 1) <= byte.MaxValue)
      {
        RedownloadCount++;
      }
    }

    private bool ThisDownloadHasNoBundle()
    {
      // Text and plain-URL downloads carry no asset bundle, so bundle checks and unloading skip
      // them.
      if (DataType == E_DownloadType.PureTextFile || DataType == E_DownloadType._PureUrl)
      {
        return true;
      }

      //-----

      return false;
    }

    public void DoUpdateDownloadStatus()
    {
      // Complete and Error are final until RestartDownRec resets the status.
      if (DownloadStatus == E_DownloadStatus.Complete || DownloadStatus == E_DownloadStatus.Error)
      {
        return;
      }

      if (m_downloadFile == null)
      {
        // No request attached yet means NotStart, not an error.
        DownloadStatus = E_DownloadStatus.NotStart;
        return;
      }

      m_DownloadProgress = m_downloadFile.progress;
      try
      {
        if (!m_downloadFile.isDone)
        {
          DownloadStatus = E_DownloadStatus.NotFinish;
          return;
        }

        //----------

        try
        {
          if (m_downloadFile.error != null)
          {
            bool bIsFileNotFound = false;
            string strErrMsg = m_downloadFile.error;
            // A 404 adds to FileNotFoundCount, while other errors are only logged; either way the
            // status becomes Error.
            if (strErrMsg.IndexOf("404 Not Found") >= 0)
            {
              bIsFileNotFound = true;
              FileNotFoundCount++;
            }

            if (WL.IsDeveLogDownload)
            {
              if (strErrMsg.IndexOf("could not be loaded because it references scripts that are not compatible with the currently loaded ones.") > 0)
              {
                WL.DebugLog.AddErrLog(DownloadFileName + " 下載完畢但內容太舊，請Reimport後重新打包！");
              }
              else if (bIsFileNotFound)
              {
                WL.DebugLog.AddLog(m_downloadFile.url + " 遠端檔案不存在.");
              }
              else
              {
                WL.DebugLog.AddWarningLog(DownloadFileName + " 下載失敗 錯誤內容1:" + strErrMsg);
              }
            }

            DownloadStatus = E_DownloadStatus.Error;
            return;
          }

          //  沒下載到任何內容時, 也會被判定為成功
          if (!ThisDownloadHasNoBundle() && m_downloadFile.assetBundle != null)
          {
            // For bundle types, a non-null assetBundle completes at once; otherwise the code falls
            // through to the text branch or to the final Complete.
            DownloadStatus = E_DownloadStatus.Complete;
            return;
          }

          //----------

          if (DataType == E_DownloadType.PureTextFile)
          {
            CMW.ListLogMem(true);

            m_strBundleText = m_downloadFile.text;

            CMW.OutLogMem(DownloadFileName + " Get.text", 2);

            if (WL.IsDeveLogDownload)
            {
              WL.DebugLog.AddLog(DownloadFileName + " Get.text");
            }

            // Text containing "404 Not Found" is an error page that arrived as a success, so it
            // becomes Error and adds to FileNotFoundCount. Null text is also Error, while empty
            // text counts as Complete.
            if (m_strBundleText != null && !m_strBundleText.Contains("404 Not Found"))
            {
              DownloadStatus = E_DownloadStatus.Complete;
            }
            else
            {
              if (string.IsNullOrEmpty(m_strBundleText) == false)
              {
                if (WL.IsDeveLogDownload)
                {
                  WL.DebugLog.AddWarningLog("下載失敗 錯誤內容2:" + m_strBundleText);
                }

                if (m_strBundleText.Contains("404 Not Found"))
                {
                  FileNotFoundCount++;
                }

                m_strBundleText = null;
              }

              DownloadStatus = E_DownloadStatus.Error;
            }

            return;
          }

          // Reached by plain-URL downloads and by bundle types whose assetBundle is null; both are
          // treated as complete.
          DownloadStatus = E_DownloadStatus.Complete;
        }
        catch (Exception e1)
        {
          if (WL.IsDeveLogDownload)
          {
            WL.DebugLog.LogWarning(e1);
          }
          // Any exception while reading the request marks the download as Error instead of
          // propagating.
          DownloadStatus = E_DownloadStatus.Error;
        }
      }
      catch (Exception e)
      {
        if (WL.IsDeveLogDownload)
        {
          WL.DebugLog.LogWarning(e);
        }
        DownloadStatus = E_DownloadStatus.Error;
      }
    }

    //  重載或跳過
    public void DoForceClearCanRedownloadFlags()
    {
      // Clearing both counters lets retry and not-found limits start over for this record.
      RedownloadCount = 0;
      FileNotFoundCount = 0;
    }

    //  當Loading時按下ESC, 或者處理的總管被清除時, 無處理端, 所以需要清除狀態
    public void CancelDownloadDo()
    {
      UseKind = 0;
      NextHandleManager = null;
    }
  }
}
