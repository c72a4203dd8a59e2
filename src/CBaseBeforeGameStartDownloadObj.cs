/*
 * Base for text files that must be downloaded before the game starts. A subclass supplies the file
 * name and the text kind. DoCallDownload then requests the file under "Data/" as plain text tagged
 * with that kind, and the download manager later reports back through CompleteDownloadDo or
 * FailureDownloadDo. The private mbDownloading flag links these calls, so a second request made
 * while one is in flight returns true without calling again.
 */
using System;
using UnityEngine;
using Game.Type;
using Game.Download;
  
  public abstract class CBaseBeforeGameStartDownloadObj : MonoBehaviour, IBeforeGameStartDownload
  {
    public abstract string MyDownloadFileName { get; }

    public abstract E_TextKind DataUseKind { get; }
    private bool mbDownloading;

    protected CBaseBeforeGameStartDownloadObj()
    {
    }

    public abstract bool DoLoadFromDownload(COneDownloadRec cDnl);

    public bool CheckBeforeCallDownload()
    {
      if (string.IsNullOrEmpty(MyDownloadFileName))
      {
        return false;
      }

      if (WL.GameManager.DownloadManager != null)
      {
        WL.GameManager.DownloadManager.SignToAlwaysDownload(MyDownloadFileName);
      }

      return true;
    }

    public bool DoCallDownload()
    {
      bool bRet = false;
      try
      {
        if (!CheckBeforeCallDownload())
        { return false; }

        if (mbDownloading)
        {
          return true;
        }

        // The use kind is passed as an int so a completion handler can map the record back to this
        // object. A null return from CallDownload counts as failure and leaves the flag clear.
        bRet = WL.CallDownload(MyDownloadFileName, "Data/", E_DownloadType.PureTextFile, false, (int)DataUseKind, false) != null;
        mbDownloading = bRet;

        return bRet;
      }
      catch (Exception e)
      {
        WL.DebugLog.AddErrLog(this, e);
      }

      return bRet;
    }

    public void CompleteDownloadDo(COneDownloadRec cDnl)
    {
      try
      {
        CMW.ListLogMem(true);

        try
        {
          DoLoadFromDownload(cDnl);
        }
        finally
        {
          // Cleared in finally so that a subclass loader that throws still allows a later retry.
          mbDownloading = false;
        }

        CMW.OutLogMem(MyDownloadFileName + ".CompleteDownloadDo", 2);
      }
      catch (Exception e)
      {
        WL.DebugLog.AddErrLog(this, e);
      }
    }

    public void FailureDownloadDo()
    {
      try
      {
        mbDownloading = false;
      }
      catch (Exception e)
      {
        WL.DebugLog.AddErrLog(this, e);
      }
    }

  }
