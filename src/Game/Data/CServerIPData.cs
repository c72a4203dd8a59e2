/*
 * Builds lists of database servers from a server text, keeping two separate sets: one parsed from
 * a bundled text asset when the object wakes, and one parsed from a downloaded file passed to
 * DoLoadFromDownload. Each set has a map keyed by the number in front of "[", a list in parse
 * order, and a count of entries whose DBNo is not 95. WL.IsDeveLocalGSIp chooses which set every
 * public lookup reads, so the same calls switch between local and downloaded data.
 * StartCallDownloadSerIp starts a download only while the downloaded map is empty, while
 * RevMsgOfReDownloadServerIP always starts one and sets the reconnect mark on sRecordInfo.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

using Game.Utility;
using Game.Download;
using Game.Type;

namespace Game.Data
{
  public class CServerIPData : CBaseBeforeGameStartDownloadObj
  {
    #region Private Data
    const String C_DefaultConnectIPAddress_Ofcl = "127.0.0.1";
    const String C_DefaultConnectIPAddress_Deve = "192.168.33.180";

    SManualConnetingServerInfo sRecordInfo = new SManualConnetingServerInfo();

    const Byte C_LineDataSplitNum = 4;
    const Byte C_Data_DBNum = 0;
    const Byte C_Data_DBNew = 1;
    const Byte C_Data_DBName = 2;
    const Byte C_Data_SerIP = 3;

    /// <summary>
    /// Resource set: the map key is the number parsed before "[" on an entry line, and the list
    /// holds the same COneDBInfo objects in the order they were parsed.
    /// </summary>
    Dictionary<int, COneDBInfo> m_tLocalDBGSMap;
    List<COneDBInfo> m_tLocalDBList;
    /// <summary>
    /// Counts resource entries whose DBNo is not 95. It only increases when a key is added for the
    /// first time, so a repeated key does not count twice.
    /// </summary>
    int m_iLoaclCanSeleDBNum;

    Dictionary<int, COneDBInfo> m_tDownloadDBGSMap;
    List<COneDBInfo> m_tDnlDBList;
    int m_iDownloadCanSeleDBNum;
    #endregion

    #region Override

    override public String MyDownloadFileName
    { get { return "SERVER.INI.txt"; } }

    override public E_TextKind DataUseKind
    { get { return E_TextKind.ServerIp; } }
    #endregion

    #region Properties

    /// <summary>
    /// Chosen on each read by WL.IsDebug, so the result can change at runtime if that flag changes.
    /// </summary>
    public static String C_DefaultConnectIPAddress
    {
      get
      {
        if (WL.IsDebug)
        {
          return C_DefaultConnectIPAddress_Deve;
        }
        return C_DefaultConnectIPAddress_Ofcl;
      }
    }

    /// <summary>
    /// Creates the map on first use if it is still null. Awake normally creates it first, so this
    /// path matters only before Awake has run.
    /// </summary>
    Dictionary<int, COneDBInfo> LocalMap
    {
      get 
      {
        if (m_tLocalDBGSMap == null)
        {
          m_tLocalDBGSMap = new Dictionary<int, COneDBInfo>();
          m_tLocalDBGSMap.Clear();
        }
        return m_tLocalDBGSMap; 
      }
    }

    Dictionary<int, COneDBInfo> DownloadedMap
    {
      get
      {
        if (m_tDownloadDBGSMap == null)
        {
          m_tDownloadDBGSMap = new Dictionary<int, COneDBInfo>();
          m_tDownloadDBGSMap.Clear();
        }
        return m_tDownloadDBGSMap;
      }
    }
    /// <summary>
    /// GetDBNo, FindOneByShowIdx, FindOneByDBNo, GetFirstCanSelect and GetLastCanSelect all read
    /// through this switch.
    /// </summary>
    public Dictionary<int, COneDBInfo> CurrentDBGSInfoMap
    {
      get
      {
        if (WL.IsDeveLocalGSIp)
        {
          return LocalMap;
        }
        return DownloadedMap;
      }
    }

    public List<COneDBInfo> CurrentDBInfoList
    { 
      get 
      {
        if (WL.IsDeveLocalGSIp)
        {
          return m_tLocalDBList;
        }
        return m_tDnlDBList;
      } 
    }

    /// <summary>
    /// True only when exactly one selectable entry was counted. Both zero and two or more give
    /// false.
    /// </summary>
    public bool IsOnlyOneCanSelectDB
    {
      get
      {
        if (WL.IsDeveLocalGSIp)
        {
          return m_iLoaclCanSeleDBNum == 1;
        }
        return m_iDownloadCanSeleDBNum == 1;
      }
    }
    #endregion
    #region Callbacks

    void Awake()
    {
      // The containers must exist before ReadResourcesServerIP runs, because RevServerIPList
      // clears the map and list it is given.
      m_tLocalDBGSMap = new Dictionary<int, COneDBInfo>();
      m_tLocalDBList = new List<COneDBInfo>();

      m_tDownloadDBGSMap = new Dictionary<int, COneDBInfo>();
      m_tDnlDBList = new List<COneDBInfo>();
      ReadResourcesServerIP();
    }
    #endregion
    #region 自訂
    void ReadResourcesServerIP()
    {
      // Does nothing without a game manager. A missing asset is logged, and the asset is unloaded
      // once its text has been parsed into the resource set.
      if (!WL.GameManager)
      {
        return;
      }
      TextAsset txtObj = WL.GameManager.defaultServerIpFile;
      if (!txtObj)
      { 
        WL.DebugLog.AddErrLog("Lost Server ip file!");
        return;
      }
      RevServerIPList(txtObj.text, true);
      Resources.UnloadAsset(txtObj);
    }
      
    /// <summary>
    /// Fail or Already Down dnl file in latest ver then not call
    /// True=Call downloading
    /// </summary>
    /// <returns></returns>
    public bool StartCallDownloadSerIp()
    {
      // A non-empty downloaded map means an earlier download was already parsed, so no new call is
      // made and false is returned.
      if (m_tDownloadDBGSMap.Count > 0)
      {
        return false;
      }
      Boolean bSucc = DoCallDownload();
      if (bSucc)
      {
        // The connection record is reset only when the download call reports success.
        sRecordInfo.InitData();
      }
      return bSucc;
    }

    public void RevMsgOfReDownloadServerIP()
    {
      // Unlike StartCallDownloadSerIp, this does not look at the downloaded map, so it always
      // requests the file again.
      DoCallDownload();
      sRecordInfo.MarkOfREConnectToDelphiServer = true;
    }

    /// <summary>
    /// A null record returns false. Errors inside single lines are caught and logged by
    /// RevServerIPList itself, so they do not turn this result into false.
    /// </summary>
    override public bool DoLoadFromDownload(COneDownloadRec cDnl)
    {
      bool bSucc = false;
      try
      {
        if (cDnl == null)
        {
          return bSucc;
        }

        RevServerIPList(cDnl.PureText, false);
        bSucc = true;
      }
      catch (Exception ex)
      {
        WL.DebugLog.AddErrLog(this, ex);
      }

      return bSucc;
    }

    /// <summary>
    /// Each line is trimmed and cut at "//". A line holding both "[" and "]" starts a new entry
    /// split by g_Func into key, DBNo and name, and a line holding "*" adds a game-server pair to
    /// the most recent entry. Any other line is ignored.
    /// </summary>
    public void RevServerIPList(String strServerData, bool bIsFromResource)
    {
      if (String.IsNullOrEmpty(strServerData))
      {
        return;
      }
      System.IO.StringReader strReader = new System.IO.StringReader(strServerData);
      if (strReader == null)
      {
        WL.DebugLog.AddErrLog("Create StringReader Failed!");
        return;
      }

      Dictionary<int, COneDBInfo> pDBGSMap = null;
      List<COneDBInfo> pDBList = null;
      if (bIsFromResource)
      {
        pDBGSMap = m_tLocalDBGSMap;
        pDBList = m_tLocalDBList;
        // The selectable count is reset along with the clear below, so it always describes only
        // this parse.
        m_iLoaclCanSeleDBNum = 0;
      }
      else
      {
        pDBGSMap = m_tDownloadDBGSMap;
        pDBList = m_tDnlDBList;
        m_iDownloadCanSeleDBNum = 0;
      }

      String strLine = string.Empty;
      String strTemp = string.Empty;
      String strGSIp = null;
      COneDBInfo DBInfo = null;

      // Both the map and the list are cleared, so entries from earlier parses do not remain.
      pDBGSMap.Clear();
      pDBList.Clear();

      int iLine = 0;
      while (strReader.Peek() != -1)
      {
        iLine++;
        // A parse error in one line is logged with its line number, and reading goes on with the
        // next line.
        try
        {
          strLine = strReader.ReadLine().Trim();

          g_Func.CutStrAfterKey(ref strLine, "//");
          if (String.IsNullOrEmpty(strLine))
          {
            continue;
          }

          int iKey = -1;
          if ((strLine.IndexOf("[") >= 0) && (strLine.IndexOf("]") >= 0))
          {//伺服器編號	表示顯示順序
            DBInfo = new COneDBInfo();
            strTemp = g_Func.CutStrBeforeKey(ref strLine, "[");
            iKey = Int32.Parse(strTemp);
            strTemp = g_Func.CutStrAfterKey(ref strLine, "]");
            DBInfo.DBNo = UInt16.Parse(strTemp);
            DBInfo.DBName = strLine.Trim();

            // A repeated key replaces the map value, but the count is not raised again.
            if (pDBGSMap.ContainsKey(iKey))
            {
              pDBGSMap[iKey] = DBInfo;
            }
            else
            {
              pDBGSMap.Add(iKey, DBInfo);
              // Entries with DBNo 95 are stored but not counted as selectable; GetFirstCanSelect
              // and GetLastCanSelect skip the same value.
              if (DBInfo.DBNo != 95)
              {
                if (bIsFromResource)
                {
                  m_iLoaclCanSeleDBNum++;
                }
                else
                {
                  m_iDownloadCanSeleDBNum++;
                }
              }
            }

            if (!pDBList.Contains(DBInfo))
            {
              pDBList.Add(DBInfo);
            }
          }
          else
            if (strLine.IndexOf("*")>=0)
            {
              // "*" lines that appear before any entry line have no owner and are dropped.
              if (DBInfo == null)
              {
                continue;
              }

              strGSIp = g_Func.CutStrAfterKey(ref strLine, "*");

              DBInfo.AddGSIp(strLine.Trim(), strGSIp.Trim());
            }
        }
        catch (Exception ex)
        {
          WL.DebugLog.AddErrLog("RevServerIPList Error! "+ ex.Message +" at line "+iLine.ToString());
        }
      }

      strReader.Dispose();
      strReader = null;
    }

    /// <summary>
    /// Returns the DBNo at position iIndex, counting only non-null values in the map's enumeration
    /// order, not in key order. For example, with values A (DBNo 3), null and B (DBNo 7), index 1
    /// skips the null and returns 7. An index outside 0..Count-1, or one that is never reached,
    /// returns 0.
    /// </summary>
    public int GetDBNo(int iIndex)
    {
      if (CurrentDBGSInfoMap == null)
      {
        return 0;
      }
      if (iIndex < 0 || iIndex >= CurrentDBGSInfoMap.Count)
      {
        return 0;
      }
      int iForIdx = 0, iDBno = 0;
      COneDBInfo DBInfo = null;

      foreach (var kv in CurrentDBGSInfoMap)
      {
        DBInfo = kv.Value;
        if (DBInfo == null)
        {
          continue;
        }
        if (iForIdx == iIndex)
        {
          iDBno = DBInfo.DBNo;
          break;
        }
        else
        if (iForIdx > iIndex)
        { break; }

        iForIdx++;
      }
      return iDBno;
    }

    /// <summary>
    /// The argument is the map key, meaning the number written before "[" in the file, not a
    /// position.
    /// </summary>
    public COneDBInfo FindOneByShowIdx(int iShowIdx)
    {
      if (CurrentDBGSInfoMap == null)
      {
        return null;
      }
      if (!CurrentDBGSInfoMap.ContainsKey(iShowIdx))
      {
        return null;
      }
      return CurrentDBGSInfoMap[iShowIdx];
    }

    /// <summary>
    /// Linear scan that skips negative keys and null values, and returns the first match in
    /// enumeration order or null.
    /// </summary>
    public COneDBInfo FindOneByDBNo(UInt16 DBNo)
    {
      if (CurrentDBGSInfoMap == null)
      {
        return null;
      }

      foreach (var map in CurrentDBGSInfoMap)
      {
        if (map.Key < 0)
        {
          continue;
        }
        if (map.Value == null)
        {
          continue;
        }

        if (map.Value.DBNo == DBNo)
        {
          return map.Value;
        }
      }

      return null;
    }

    /// <summary>
    /// Returns the first entry in enumeration order with a non-negative key, a non-null value and a
    /// DBNo other than 95.
    /// </summary>
    public COneDBInfo GetFirstCanSelect()
    {
      if (CurrentDBGSInfoMap == null)
      {
        return null;
      }
      foreach (var map in CurrentDBGSInfoMap)
      {
        if (map.Key < 0)
        {
          continue;
        }
        if (map.Value == null)
        {
          continue;
        }
        if (map.Value.DBNo == 95)
        {
          continue;
        }
        return map.Value;
      }
      return null;
    }

    /// <summary>
    /// DBNo 最大的可選伺服器
    /// </summary>
    /// <returns></returns>
    public COneDBInfo GetLastCanSelect()
    {
      // Uses the same filters as GetFirstCanSelect but keeps the largest DBNo found.
      if (CurrentDBGSInfoMap == null)
      {
        return null;
      }
      COneDBInfo tRtn = null;

      foreach (var map in CurrentDBGSInfoMap)
      {
        if (map.Key < 0)
        {
          continue;
        }
        if (map.Value == null)
        {
          continue;
        }
        if (map.Value.DBNo == 95)
        {
          continue;
        }

        // The comparison is strict, so on a tie the entry seen first is kept. For example, with
        // DBNo values 2, 5 and 5, the first 5 is returned.
        if ((tRtn == null) ||
            (map.Value.DBNo>tRtn.DBNo))
        { 
          tRtn = map.Value;
        }
      }
      return tRtn;
    }
    #endregion
  }
}
