using UnityEngine;
using Game.Type;

namespace Game.Data
{
    /// <summary>
    /// 不於遊戲啟動時下載的文字設定表 (DataMgrs 的 FreeLoad 管理): 等啟動資料全部載入後 (此時下載網址已備妥)
    /// 向下載網址的 Data/ 要求一次純文字檔，完成後由 CGame 依 E_TextKind 交回各表的讀取方法。
    /// </summary>
    public abstract class CTextDataDownload : MonoBehaviour
    {
        /// <summary>下載的檔名 (位於下載網址 Data/ 下)</summary>
        public abstract string DataFileName { get; }
        /// <summary>下載種類，CGame 完成下載後以此分派</summary>
        public abstract E_TextKind DataUseKind { get; }

        private bool m_bRequested = false;

        void Update()
        {
            if (m_bRequested || DataMgrs.Handler == null || !DataMgrs.Handler.IsAllDataComplete)
                return;
            if (WL.GameManager == null || WL.GameManager.DownloadManager == null)
                return;
            m_bRequested = true;
            WL.CallDirectWWW(WL.GameManager.DownloadManager.DownloadUrlPath + "Data/" + DataFileName,
                E_DownloadType.PureTextFile, false, (int)DataUseKind);
        }
    }
}
