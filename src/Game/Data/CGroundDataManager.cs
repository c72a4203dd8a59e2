/*
 * Fetches a scene's ground data as an asset bundle and keeps the last downloaded bytes under their
 * file name. It hands those bytes to the map waiting on the most recent request. PrepareNextGround
 * records the requested scene and waiting map, then either reuses the cached bytes or starts a
 * download. On completion the bytes are stored and handed over only if they match the latest
 * request, and the scene-change need for map data is decremented.
 */
using System;
using UnityEngine;
using Game.Download;
using Game.Type;

namespace Game.Data
{
    /// <summary>
    /// 地形檔管理: 依場景號下載 Ground/Ground{場景號} (單一 Bundle，內含同名 TextAsset 的地形位元組)，
    /// 下載完成後交給等待中的地圖 (CMap.DoCompleteMapDataLoad)，並保留最後一份供 LoadPreparedToGround 使用。
    /// </summary>
    public class CGroundDataManager : MonoBehaviour
    {
        public const string C_SubDir = "Ground/";

        /// <summary>
        /// Scene of the latest request. A completed download is handed over only when it matches
        /// this scene.
        /// </summary>
        private UInt16 m_wPrepareScene = 0;
        private CMap m_cWaitMap = null;
        private string m_strPreparedName = string.Empty;
        /// <summary>
        /// Last successfully loaded ground bytes. They are kept after hand-off so that repeated
        /// requests and LoadPreparedToGround can reuse them.
        /// </summary>
        private byte[] m_aryPrepared = null;

        public static string GetGroundFileName(UInt16 wSceneNum)
        {
            return "Ground" + wSceneNum.ToString();
        }

        /// <summary>要求下一張地圖的地形檔；已備妥同一張則直接交給地圖</summary>
        public void PrepareNextGround(int iSceneNum, CMap cMap)
        {
            m_wPrepareScene = (UInt16)iSceneNum;
            m_cWaitMap = cMap;
            string strName = GetGroundFileName(m_wPrepareScene);
            // Cache hit: same file name with bytes present, so no download is started.
            if (m_aryPrepared != null && m_strPreparedName == strName)
            {
                HandToWaitMap();
                // 換場景的需求在本函式返回後才計入, 下一畫格再交回
                if (cMap == null)
                    Invoke("DecSceneNeed", 0f);
                return;
            }
            // Cache miss. OnCompleteDownloadDo expects the bundle to hold a TextAsset with the
            // same name as the file.
            WL.CallDownload(strName, C_SubDir, E_DownloadType.SinglePrefab, true, (int)E_PrefabUseType.OneMapData, true);
        }

        public void OnCompleteDownloadDo(COneDownloadRec cDownload)
        {
            try
            {
                if (cDownload == null || cDownload.CompleteWWW == null)
                    return;
                AssetBundle cBundle = cDownload.CompleteWWW.assetBundle;
                if (cBundle == null)
                    return;
                // The asset is looked up by the download's file name. If it is missing, the
                // previously prepared bytes stay.
                TextAsset cText = cBundle.Load(cDownload.DownloadFileName, typeof(TextAsset)) as TextAsset;
                if (cText != null)
                {
                    m_strPreparedName = cDownload.DownloadFileName;
                    m_aryPrepared = cText.bytes;
                }
                // The bytes are taken before the bundle and its loaded assets are unloaded.
                cBundle.Unload(true);
                // A download for an earlier scene is cached but not handed over. Only the scene
                // requested last releases the waiting map and the need.
                if (m_strPreparedName == GetGroundFileName(m_wPrepareScene))
                {
                    HandToWaitMap();
                    DecSceneNeed();
                }
            }
            catch (Exception ex)
            {
                WL.DebugLog.AddErrLog(this, ex);
            }
        }

        /// <summary>下載失敗: 放棄等待中的地圖 (地圖維持未完成讀取狀態)</summary>
        public void OnFailedDownloadDo()
        {
            WL.DebugLog.AddWarningLog("地形檔 " + GetGroundFileName(m_wPrepareScene) + " 下載失敗");
            m_cWaitMap = null;
            // The map is dropped without data, and the need is decremented with the extra true
            // argument.
            WL.GameManager.DecChangePlayerGameSceneNeed(E_ChangePlrSceneNeed.MapData, true);
        }

        /// <summary>將已備妥的地形資料讀入指定地形物件</summary>
        public void LoadPreparedToGround(COneGroundData cGround)
        {
            if (cGround == null || m_aryPrepared == null)
                return;
            // The whole array is passed with its length, so the ground reads the full file.
            cGround.LoadGround(m_aryPrepared, m_aryPrepared.Length);
        }

        private void DecSceneNeed()
        {
            WL.GameManager.DecChangePlayerGameSceneNeed(E_ChangePlrSceneNeed.MapData);
        }

        private void HandToWaitMap()
        {
            // The field is cleared before the call, so each waiting map receives the data at most
            // once.
            CMap cMap = m_cWaitMap;
            m_cWaitMap = null;
            if (cMap != null)
                cMap.DoCompleteMapDataLoad(m_aryPrepared, m_aryPrepared.Length);
        }
    }
}
