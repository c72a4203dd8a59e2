/*
 * Downloads and parses the package version list before the game starts, then answers version and
 * CRC lookups by package name. Each line holds a name and a version split by ";", with optional
 * CRC text after "//"; lines starting with "//" are skipped. DoLoadFromDownload clears the version
 * map, feeds each line to AddOneLineStringToData, and sets IsComplete. Lookups for unknown names
 * fall back to C_StartVersionNum for the version and 0 for the CRC.
 */
using UnityEngine;
using Game.Type;
using System;
using System.IO;
using System.Collections.Generic;
using Game.Utility;
using System.Runtime.CompilerServices;

namespace Game.Download
{
  // 下載這個檔案時不加密
  public class CPackageVersionManager : CBaseBeforeGameStartDownloadObj
  {
    //  註解中都用 @PackagesVersion@ 命名, 要換檔案名字時有辦法整批取代
    public const int C_StartVersionNum = 1;       //  遊戲開始時每個封包的初始版本號
    private const string C_PackagesVerSplitKey = ";";
    private const string C_CommitStr = "//";
    private const int C_MaxFileLine = 40000;      //  避免錯誤檔案導致迴圈讀取不出來, 所以最多就這些
    private Dictionary<string, int> mFDataMap;    //  @PackagesVersion@ 檔案的內容
    /// <summary>
    /// CRC per package; only nonzero CRCs are stored, so 0 means none is recorded.
    /// </summary>
    private Dictionary<string, uint> mFCRCMap;
    private bool m_bComplete;

    public override string MyDownloadFileName
    {
      get
      {
        return "PackagesVersion.txt";
      }
    }

    public override E_TextKind DataUseKind
    {
      get
      {
        return E_TextKind.PackageVer;
      }
    }

    public bool IsComplete
    {
      get { return m_bComplete; }
      private set { m_bComplete = value; }
    }

    private void Awake()
    {
      if (mFDataMap == null)
      {
        mFDataMap = new Dictionary<string, int>();
        mFDataMap.Clear();
      }

      if (mFCRCMap == null)
      {
        mFCRCMap = new Dictionary<string, uint>();
        mFCRCMap.Clear();
      }
    }

    private void OnDestroy()
    {
      if (mFDataMap != null)
      {
        mFDataMap.Clear();
      }
      mFDataMap = null;

      if (mFCRCMap != null)
      {
        mFCRCMap.Clear();
      }
      mFCRCMap = null;

      IsComplete = false;
    }

    public override bool DoLoadFromDownload(COneDownloadRec cDnl)
    {
      StringReader cRes = null;
      try
      {
        if (cDnl == null)
        {
          return false;
        }

        cRes = new StringReader(cDnl.PureText);
        if (cRes == null)
        {
          return false;
        }

        //-------------------

        InfoAryReset();

        int iLoopNo = 0;        //  防止錯誤讀取導致不知停在哪, 所以最多就這些
        // Peek returns -1 at the end of the text, so reading stops there or after C_MaxFileLine
        // lines.
        while (cRes.Peek() > 0)
        {
          string strPSData = cRes.ReadLine();
          iLoopNo++;
          if (iLoopNo > C_MaxFileLine)
          {
            break;
          }

          AddOneLineStringToData(ref strPSData, iLoopNo);

        } // 每筆讀取

        if (WL.GameManager != null && WL.GameManager.NowLoadingPicMgr != null)
        {
          // Removes this object from the loading display once the lines have been parsed.
          WL.GameManager.NowLoadingPicMgr.NeedShowLoadRemove(this);
        }

        IsComplete = true;
      }
      catch (Exception e)
      {
        WL.DebugLog.AddErrLog(this, e);
      }
      finally
      {
        if (cRes != null)
        {
          cRes.Dispose();
        }
        cRes = null;
      }

      return IsComplete;
    }

    //  每行字串解釋, 並且取註記後的 CRC
    private void AddOneLineStringToData(ref string strLine, int iLine)
    {
      int iPos = strLine.IndexOf(C_CommitStr);
      if (iPos == 0)
      {
        return;
      }

      //  先解出註解後的CRC
      string strCRC = g_Func.CutStrAfterKey(ref strLine, C_CommitStr);
      strLine = strLine.Trim();
      if (string.IsNullOrEmpty(strLine))
      {
        return;
      }

      string strFileName = null;
      int iVer = -1;
      uint uiCRC = 0;

      strFileName = g_Func.CutStrBeforeKey(ref strLine, C_PackagesVerSplitKey);
      strFileName = strFileName.Trim();
      // After the cuts, strLine must hold only the version digits. A non-numeric remainder drops
      // the whole line, while unparsable CRC text just becomes 0.
      if (!int.TryParse(strLine, out iVer))
      {
        return;
      }

      if (!uint.TryParse(strCRC, out uiCRC))
      {
        uiCRC = 0;
      }
      AddOneFileRec(strFileName, iVer, uiCRC);
    }

    public bool AddOneFileRec(string strFileName, int iVersion, uint uiCRC)
    {
      if (string.IsNullOrEmpty(strFileName))
      {
        return false;
      }

      // A duplicate name overwrites the earlier version, so the last line in the file wins.
      if (mFDataMap.ContainsKey(strFileName))
      {
        mFDataMap[strFileName] = iVersion;
      }
      else
      {
        mFDataMap.Add(strFileName, iVersion);
      }

      // A zero CRC neither adds nor overwrites, leaving any earlier CRC for that name in place.
      if (uiCRC > 0)
      {
        if (mFCRCMap.ContainsKey(strFileName))
        {
          mFCRCMap[strFileName] = uiCRC;
        }
        else
        {
          mFCRCMap.Add(strFileName, uiCRC);
        }
      }

      return true;
    }

    private void InfoAryReset()
    {
      if (mFDataMap != null)
      {
        mFDataMap.Clear();
      }
    }

    public int GetPackageVersion(string strPackageName)
    {
      if (mFDataMap == null || !mFDataMap.ContainsKey(strPackageName))
      {
        // Unknown names get C_StartVersionNum, which is 1.
        return C_StartVersionNum;
      }

      return mFDataMap[strPackageName];
    }

    //  0為非檢查錯誤值, 1~ 有數字為正常
    public uint GetPackageCRC(string strPackageName)
    {
      if (mFCRCMap == null || !mFCRCMap.ContainsKey(strPackageName))
      {
        return 0;
      }

      return mFCRCMap[strPackageName];
    }

  }
}
