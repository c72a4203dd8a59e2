using System;
using Game.Download;
using Game.Type;

// Use for the definedValuePackage and downloadobjs
namespace Game.Download
{
    /// <summary>
    /// 下載使用到的檔案物件參数
    /// </summary>
    public struct rOneDownloadInfo { 
        /// <summary>
        /// 檔名
        /// </summary>
        public string strFileName;
        /// <summary>
        /// 下載檔的類型
        /// </summary>
        public Game.Type.E_DownloadType eType;
        /// <summary>
        /// 只是用來註記此下載的類型用途
        /// </summary>
        public int iUseKind;
        /// <summary>
        /// 下載過程直存至快快
        /// </summary>
        public bool bDownInCache;
        /// <summary>
        /// U3D檔是否為打包的(會在檔名後面加上一個.unity3d的文字在url後面)
        /// </summary>
        public bool bIsPacked;
        /// <summary>
        /// 是否為完整指定路徑名稱(用來下載不在相對位置的檔案名)
        /// </summary>
        public bool bIsFullPath;
        /// <summary>
        /// 在附掛路徑前的子目錄名稱(限定單一層-e.g. 若要存取是 forDownload/Characters/xxx.unity3d 則此項只能填Characters) 
        /// </summary>
        public string strDirName;

        /// <summary>
        /// 歸零
        /// </summary>
        public void Init()
        {
            strFileName = null;
            eType = E_DownloadType.None;
            iUseKind = 0;
            bDownInCache = false;
            bIsPacked = false;
            // With bIsFullPath set, the name is used as the URL and no base path or subdirectory
            // is prepended. The .unity3d suffix can still be added.
            bIsFullPath = false;
            // The directory is null by default. The manager treats a null subdirectory as empty
            // when it builds the URL.
            strDirName = null;
        }
    }

    public class CBaseDownloadObj : Game.Type.CBaseClientObj
    {
        /// <summary>
        /// 下載紀錄
        /// </summary>
        public rOneDownloadInfo MyInfo;
        /// <summary>
        /// 初始值
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            // Info is reset on every enable, so a pooled or re-enabled object starts with no file
            // name, no type and all flags off.
            MyInfo = new rOneDownloadInfo();
            MyInfo.Init();
        }
    }
}
