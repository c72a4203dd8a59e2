/*
 * Drives the pre-game download sequence from Update. The status advances through
 * E_BeforeGameStartStatus one value at a time, and within each status E_CheckingStep tracks
 * whether its download is not started, running, waiting on the failure dialog, or complete.
 * DoCallStatusDownload starts the download for the current status. Completion arrives through
 * HndCompleteDownload or by polling IsComplete flags, and failure arrives through
 * HndFailedDownload, whose dialog retries the failed object on confirm. Reaching Done sets the
 * static IsComplete and hands this object to AddInvokeDelObj.
 */
using System;
using System.Collections;
using UnityEngine;
using Game.Type;
using Game.Download;
using static Game.Logic.UIHandle;

#pragma warning disable 0429

//  在遊戲開始前先做事的程序
//  1. 取正確IP, for 3rd Party Library ApsalarSDK, WWW CheckIP
//  2. 處理開遊戲前保證進入時需取得的下載資料, @PackagesVersion@
//  3. 已經是開過遊戲才能進來的, 所以需再分讀取完成後的不同行為, @IPAddress@,
//  4. 下載管理器, @DownloadServerPath@
//  5. PreLoad 處理, 依照開啟前的檔案清單, 若每次更動只要刪除下載管理器的這類檔案, 增加版本號(最低為 1), 讓本機端的檔案需重載即可, 基本上美術人員會是唯一需要執此項的人員
//  5.1 @CommonBgPreloadAssetBundle@
//  6. 遊戲資料正確不正確, 不觸發下載
//  7. **UI
//  8. *地圖場景*, 原則上這是動態觸發, 永遠都不會完成這一階段, 所以不會是每次都檢查

//  流程  BeforeCben_Start
public class UH_CBeforeGameStartDownloadsHandler : MonoBehaviour
{
  /// <summary>
  /// UpperOneStatus steps by numeric value, so declaration order is run order; GameData runs before
  /// the two preload stages.
  /// </summary>
  private enum E_BeforeGameStartStatus
  {
    None = 0,
    CheckManagersReady,
    SpecCheckRealIP,        //  3rd Party Library

    PackagesVersion,        //  1. 開遊戲前一定要下載的檔案時
    ServerIP,               //  2. 讀IP
    DownloadUrlPath,        //  3. 讀下載管理檔

    GameData,               //  (下載同時)4. 讀驗證網路檔案, 取遊戲資料下載

    Preload_UI,
    Preload_Map,

    Done,
  };

  // 每個狀態只允許"做一次"邏輯
  private enum E_CheckingStep
  {
    /// <summary>
    /// Steps are compared with &lt;= and &gt;=, so Downloading must follow NotStart and Complete
    /// must stay last.
    /// </summary>
    NotStart,
    Downloading,
    FailedUI,

    Complete,
  }

  private E_BeforeGameStartStatus m_eStatus;
  private E_CheckingStep m_eStep;

  public static bool IsComplete;

  public static bool FCanShowDebug = true;

  private E_BeforeGameStartStatus CurrentStatus
  {
    get { return m_eStatus; }
    set
    {
      // 狀態顯示
      if (!m_eStatus.Equals(value))
      {
        m_eStatus = value;

        if (WL.GameManager.NowLoadingPicMgr != null)
        {
          //  進入這行狀態時再告顯示(原本用 Awake, 但若有多個指令碼時執行方式不同)
          if (m_eStatus == E_BeforeGameStartStatus.CheckManagersReady)
          {
            WL.GameManager.NowLoadingPicMgr.NeedShowLoadAdd(this);
          }
          else if (m_eStatus == E_BeforeGameStartStatus.Done)
          {
            WL.GameManager.NowLoadingPicMgr.NeedShowLoadRemove(this);
          }
        }

        if (m_eStatus == E_BeforeGameStartStatus.Done)
        {
          IsComplete = true;
        }
      }
    }
  }

  private E_CheckingStep DownloadStep
  {
    get { return m_eStep; }
    set { m_eStep = value; }
  }

  //----------------

  private CBaseBeforeGameStartDownloadObj KindToMgr(int iTextUseKind)
  {
    CBaseBeforeGameStartDownloadObj cRet = null;

    // Maps a record's UseKind back to the object that requested it; any other kind gives null, and
    // the completion is ignored.
    switch ((E_TextKind)iTextUseKind)
    {
      case E_TextKind.PackageVer:
        cRet = WL.GameManager.PackageVersionManager;
        break;

      case E_TextKind.ServerIp:
        cRet = WL.GameManager.SerIPData;
        break;

      case E_TextKind.DownloadUrlPath:
        cRet = WL.GameManager.DownloadUrlPathData;
        break;

      case E_TextKind.PreloadMap:
        cRet = WL.GameManager.PreloadMapHnd.DataMng;
        break;

      case E_TextKind.PreloadUI:
        cRet = WL.GameManager.PreloadUI;
        break;
    }

    return cRet;
  }

  public void HndCompleteDownload(COneDownloadRec cDnl)
  {
    CBaseBeforeGameStartDownloadObj cMgr = KindToMgr(cDnl.UseKind);
    if (cMgr != null)
    {
      cMgr.CompleteDownloadDo(cDnl);
      // A completion that arrives during FailedUI or Complete leaves the step unchanged.
      if (DownloadStep <= E_CheckingStep.Downloading)
      {
        DownloadStep = E_CheckingStep.Complete;
      }
    }
  }

  //----------

  private CBaseBeforeGameStartDownloadObj FNeedRedownload;

  public void HndFailedDownload(COneDownloadRec cDnl)
  {
    if (cDnl != null)
    {
      // Remembers which object failed so the dialog's confirm can retry it.
      FNeedRedownload = KindToMgr(cDnl.UseKind);
      if (FNeedRedownload != null)
      {
        FNeedRedownload.FailureDownloadDo();
      }
    }

    // Only a failure during NotStart or Downloading opens the dialog, so repeated failures do not
    // stack dialogs.
    if (DownloadStep <= E_CheckingStep.Downloading)
    {
      WarningMsgForm.showMsg(OnClickQuestionConfirm, null, "游戏资料载入失败" + '\n' + "建议您确认在网路环境良好后进行重试");
      DownloadStep = E_CheckingStep.FailedUI;
    }
  }

  private void OnClickQuestionConfirm()
  {
    //  強制設為可下載
    if (DownloadStep == E_CheckingStep.FailedUI)
    {
      DownloadStep = E_CheckingStep.NotStart;
    }

    if (FNeedRedownload != null)
    {
      // On success the step becomes Downloading; otherwise the dialog is shown again with this
      // method as its callback, repeating until a call succeeds.
      if (FNeedRedownload.DoCallDownload())
      {
        DownloadStep = E_CheckingStep.Downloading;
        FNeedRedownload = null;
      }
      else
      {
        DownloadStep = E_CheckingStep.FailedUI;
        WarningMsgForm.showMsg(OnClickQuestionConfirm, null, "游戏资料载入失败" + '\n' + "建议您确认在网路环境良好后进行重试");
      }
    }
    else
    {
      // Reached when the failed record's UseKind mapped to no object, or when confirm runs after a
      // retry has already cleared it.
      throw new Exception("發生錯誤! 處理純文字下載檔的物件不存在!");
    }
  }

  //----------------

  // 升狀態, for Start()
  private void UpperOneStatus()
  {
    byte iTmp = (byte)CurrentStatus;
    // Caps the increment at Done; for example, PackagesVersion (3) becomes ServerIP (4).
    if ((iTmp + 1) <= (byte)E_BeforeGameStartStatus.Done)
    {
      iTmp++;
    }
    CurrentStatus = (E_BeforeGameStartStatus)iTmp;
    if (CurrentStatus == E_BeforeGameStartStatus.Done)
    {
      CGame.LeaveScreenPermentMsg(this);

      WL.GameManager.NowLoadingPicMgr.NeedShowLoadRemove(this);
      WL.GameManager.AddInvokeDelObj(this);
    }
  }

  //----------------

  private void UpdateCheckManagersReady()
  {
    // Waits until every manager the later statuses call exists. Any missing one makes this return,
    // and it is checked again on the next Update.
    if ((byte)CurrentStatus > (byte)E_BeforeGameStartStatus.CheckManagersReady)
    {
      return;
    }

    if (WL.GameManager.PackageVersionManager == null)
    {
      return;
    }

    if (WL.GameManager.SerIPData == null)
    {
      return;
    }

    if (WL.GameManager.DownloadUrlPathData == null)
    {
      return;
    }

    if (Game.Data.DataMgrs.Handler == null)
    {
      return;
    }

    if (WL.GameManager.PreloadMapHnd == null)
    {
      return;
    }

    if (WL.GameManager.PreloadUI == null)
    {
      return;
    }

    UpperOneStatus();
  }

  //----------------

  private IEnumerator CallCheckIPUrl()
  {
    WWW cDown = new WWW("http://checkip.dyndns.org");
    yield return cDown;

    DownloadStep = E_CheckingStep.Complete;
  }

  //----------------

  private void DoCallStatusDownload()
  {
    // Only NotStart proceeds to start a call; Downloading, FailedUI and Complete return here.
    if (DownloadStep >= E_CheckingStep.Downloading)
    {
      return;
    }

    System.GC.WaitForPendingFinalizers();

    // 每次叫下載時都要重置
    bool bCallOK = false;
    switch (CurrentStatus)
    {
      // SpecCheckRealIP advances straight to the next status without a download.
      case E_BeforeGameStartStatus.SpecCheckRealIP:
        UpperOneStatus();
        return;

      case E_BeforeGameStartStatus.PackagesVersion:
        bCallOK = WL.GameManager.PackageVersionManager.DoCallDownload();
        break;

      case E_BeforeGameStartStatus.ServerIP:
        bCallOK = WL.GameManager.SerIPData.StartCallDownloadSerIp();
        break;

      case E_BeforeGameStartStatus.DownloadUrlPath:
        bCallOK = WL.GameManager.DownloadUrlPathData.DoCallDownload();
        break;

      case E_BeforeGameStartStatus.Preload_UI:
        bCallOK = WL.GameManager.PreloadUI.DoCallDownload();
        break;

      case E_BeforeGameStartStatus.Preload_Map:
        bCallOK = WL.GameManager.PreloadMapHnd.StartAllDownload();
        break;

      case E_BeforeGameStartStatus.GameData:
        // With editor data the status advances at once. bCallOK stays false and the step stays
        // NotStart, so the next status starts its download on the following frame.
        if (WL.IsDeveUseEditorData)
        {
          // 只有目前開發端才會自動跳出, 若是釋出端要取快, 就是 Start() 前在 Handler 中設定
          UpperOneStatus();
        }
        else
        {
          bCallOK = Game.Data.DataMgrs.Handler.CallAllDataDownload();
        }
        break;
    }

    // A failed call leaves the step at NotStart, so the call is tried again on the next Update.
    if (bCallOK)
    {
      DownloadStep = E_CheckingStep.Downloading;
    }
  }

  private void UpdateCheckCurrentDownload()
  {
    if (CurrentStatus == E_BeforeGameStartStatus.Done)
    {
      return;
    }

    switch (DownloadStep)
    {
      case E_CheckingStep.NotStart:
        DoCallStatusDownload();

        break;

      case E_CheckingStep.Downloading:
        // Only GameData and the preload stages are polled here; other statuses leave Downloading
        // through HndCompleteDownload or HndFailedDownload.
        switch (CurrentStatus)
        {
          case E_BeforeGameStartStatus.GameData:
            if (Game.Data.DataMgrs.Handler.IsAllDataComplete)
            {
              DownloadStep = E_CheckingStep.Complete;
            }
            break;

          case E_BeforeGameStartStatus.Preload_UI:
            if (WL.GameManager.PreloadUI.IsComplete)
            {
              DownloadStep = E_CheckingStep.Complete;
            }
            break;

          case E_BeforeGameStartStatus.Preload_Map:
            if (WL.GameManager.PreloadMapHnd.IsComplete)
            {
              DownloadStep = E_CheckingStep.Complete;
            }
            break;
        }
        break;

      case E_CheckingStep.FailedUI:
        // 等使用者決定
        break;

      case E_CheckingStep.Complete:
        if (CurrentStatus == E_BeforeGameStartStatus.Preload_Map && !WL.GameManager.PreloadMapHnd.IsComplete)
        {
          //  若為 Preload_Map 但是地圖都還沒下載完成, 則繼續用 Preload_Map, 當然第一次一定是錯的...
        }
        else
        {
          UpperOneStatus();
          // Reset after advancing so the new status starts its own download on the next frame.
          DownloadStep = E_CheckingStep.NotStart;
        }
        break;
    }
  }

  //----------------

  private void DoUpdateStatusStep()
  {
    if (CurrentStatus == E_BeforeGameStartStatus.Done)
    {
      return;
    }

    if (CurrentStatus == E_BeforeGameStartStatus.CheckManagersReady)
    {
      UpdateCheckManagersReady();
    }
    else
    {
      UpdateCheckCurrentDownload();
    }
  }

  //------------------------------

  private void Start()
  {
    if (CurrentStatus == E_BeforeGameStartStatus.None)
    {
      CurrentStatus = E_BeforeGameStartStatus.CheckManagersReady;

      IsComplete = false;

      WL.GameManager.NowLoadingPicMgr.NeedShowLoadAdd(this);
    }
  }

  private void Update()
  {
    // Runs one step of the sequence per frame until Done.
    DoUpdateStatusStep();
  }

}
