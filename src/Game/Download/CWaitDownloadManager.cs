/*
 * Keeps queued downloads keyed by file name, with one CDownloadWaitingObj per name. AddOneWaiting
 * returns the existing entry for a name, or creates and stores a new one. DoRemove destroys an
 * entry and drops it, and GetZeroWait hands out the first live entry in enumeration order.
 * OnDestroy destroys every remaining entry before releasing the map.
 */
using UnityEngine;
using Game.Type;
using System;
using System.Collections.Generic;
using Game.Utility;

namespace Game.Download
{
  public class CWaitDownloadManager : MonoBehaviour
  {
    private Dictionary<string, CDownloadWaitingObj> m_tWaitingListMap;

    public CWaitDownloadManager()
    {
    }

    public int WaitingCount
    {
      get
      {
        if (m_tWaitingListMap == null)
        {
          return 0;
        }
        return m_tWaitingListMap.Count;
      }
    }

    //----------------------------

    private void Awake()
    {
      if (m_tWaitingListMap == null)
      {
        m_tWaitingListMap = new Dictionary<string, CDownloadWaitingObj>();
      }
    }

    private void OnDestroy()
    {
      //-- Add For Leak --
      if (m_tWaitingListMap != null)
      {
        if (m_tWaitingListMap.Count > 0)
        {
          Dictionary<string, CDownloadWaitingObj>.Enumerator rKey = m_tWaitingListMap.GetEnumerator();
          while (rKey.MoveNext())
          {
            g_Func.DestroyAndGC(rKey.Current.Value);
          }
          rKey.Dispose();

          m_tWaitingListMap.Clear();
        }

        m_tWaitingListMap = null;
      }
    }

    //----------------------------

    public CDownloadWaitingObj FindOne(string strFileName)
    {
      if (m_tWaitingListMap != null && m_tWaitingListMap.ContainsKey(strFileName))
      {
        return m_tWaitingListMap[strFileName];
      }
      return null;
    }

    public CDownloadWaitingObj AddOneWaiting(string strFileName, string strSubDir, E_DownloadType eDType, bool bPacked, int iUseType, bool bUseCache, bool bIsFullPath)
    {
      CDownloadWaitingObj cFind = FindOne(strFileName);
      // Unity's bool test also treats a destroyed entry as missing, so such an entry is replaced.
      // When a live entry already exists, the new parameters are ignored.
      if (!cFind)
      {
        cFind = CDownloadWaitingObj.Create(strFileName, strSubDir, eDType, bPacked, iUseType, bUseCache, bIsFullPath);
        m_tWaitingListMap[strFileName] = cFind;
      }

      return cFind;
    }

    public bool DoRemove(string strFileName)
    {
      if (!m_tWaitingListMap.ContainsKey(strFileName))
      {
        // Removing an unknown name still reports success.
        return true;
      }
      CDownloadWaitingObj cObj = m_tWaitingListMap[strFileName];
      g_Func.DestroyAndGC(cObj);
      cObj = null;
      m_tWaitingListMap.Remove(strFileName);
      return true;
    }

    public CDownloadWaitingObj GetZeroWait()
    {
      if (m_tWaitingListMap == null || m_tWaitingListMap.Count <= 0)
      {
        return null;
      }

      CDownloadWaitingObj cRet = null;
      Dictionary<string, CDownloadWaitingObj>.Enumerator rTryFind = m_tWaitingListMap.GetEnumerator();
      while (rTryFind.MoveNext())
      {
        // Entries whose object is already destroyed are skipped. Dictionary enumeration order is
        // not defined, so which live entry comes back is not fixed.
        if (!rTryFind.Current.Value)
        {
          continue;
        }

        cRet = rTryFind.Current.Value;
        break;
      }
      rTryFind.Dispose();

      return cRet;
    }
  }
}
