/*
 * Holds the parameters of a download that is queued but not yet started, kept in the inherited
 * MyInfo record and exposed through read-only properties. Create builds the instance as a
 * ScriptableObject and fills every field through DoCreateInit.
 */
using UnityEngine;
using Game.Type;
using Game.Utility;

namespace Game.Download
{
  //  之後要考慮DownloadManage中的WaitingList仍然顯示時的辨識度, 目前是改用清單Map方式
  public class CDownloadWaitingObj : CBaseDownloadObj
  {
    public CDownloadWaitingObj()
    {
    }

    public string MainFileName
    {
      get { return MyInfo.strFileName; }  
    }

    public string UrlSubDirName
    {
      get { return MyInfo.strDirName; }  
    }

    public E_DownloadType DownType
    {
      get { return MyInfo.eType; }  
    }

    public bool IsDownPacked
    {
      get { return MyInfo.bIsPacked; }  
    }

    public int OutsideUseType
    {
      get { return MyInfo.iUseKind; }  
    }

    public bool IsUseCacheSave
    {
      get { return MyInfo.bDownInCache; }  
    }

    public bool IsFullPath
    {
      get { return MyInfo.bIsFullPath; }  
    }

    //--------------------------------

    public static CDownloadWaitingObj Create(string strFileName, string strSubDir, E_DownloadType eDType, bool bPacked, int iUseType, bool bUseCache, bool bIsFullPath)
    {
      CDownloadWaitingObj cRet = ScriptableObject.CreateInstance<CDownloadWaitingObj>();
      cRet.DoCreateInit(strFileName, strSubDir, eDType, bPacked, iUseType, bUseCache, bIsFullPath);
      return cRet;
    }

    //--------------------------------

    private void DoCreateInit(string strFileName, string strSubDir, E_DownloadType eDType, bool bPacked, int iUseType, bool bUseCache, bool bIsFullPath)
    {
      MyInfo.strFileName = strFileName;
      MyInfo.strDirName = strSubDir; 
      MyInfo.eType = eDType;
      MyInfo.bIsPacked = bPacked;
      MyInfo.iUseKind = iUseType;
      MyInfo.bDownInCache = bUseCache;
      MyInfo.bIsFullPath = bIsFullPath;

      // 是用原生ScriptableObject方式, 沒辦法存取 MrgPic, 只好此類檔案都不暫存, 全部用 WWW 的 Cache 管理
      if (DownType == E_DownloadType.MultiPictures)
      {
        // Whatever the caller asked for, MultiPictures entries end with caching off. This check
        // reads DownType, so it must stay after eType is assigned above.
        MyInfo.bDownInCache = false;
      }
    }

  }
}
