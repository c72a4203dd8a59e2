/*
 * Keeps downloaded WWW objects keyed by a normalized file name. Callers can get the raw WWW or a
 * prefab loaded from its AssetBundle. Release happens in two steps: ReleaseStream unloads the
 * bundle while keeping objects already loaded from it, and queues the WWW; ClearNeedDeleteStreams
 * later disposes everything in the queue. Adding a different WWW under an existing key releases
 * the old one first. OnDestroy releases every stream and disposes them in the same call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Game.Type;

namespace Game.Download
{
    /// <summary>
    /// 保存下載完成 (存入快取) 的串流 (WWW), 依檔名查詢其中的 Prefab 或原始資料.
    /// 釋放的串流先卸載其 AssetBundle, 再於 ClearNeedDeleteStreams 時一起 Dispose.
    /// </summary>
    public class CStreamManager : MonoBehaviour
    {
        /// <summary>
        /// FileName keeps the caller's original spelling, while the dictionary uses the normalized
        /// key. Www is set to null once the entry has been released.
        /// </summary>
        class COneStream
        {
            public string FileName;
            public WWW Www;
            public E_DownloadType DataType;
        }

        /// <summary>key: 不分大小寫, 不含副檔名的檔名</summary>
        private readonly Dictionary<string, COneStream> m_tStreamMap = new Dictionary<string, COneStream>();
        /// <summary>
        /// This list holds WWW objects whose bundles are already unloaded and that are waiting for
        /// Dispose. Each WWW appears in it at most once.
        /// </summary>
        private readonly List<WWW> m_tNeedDeleteList = new List<WWW>();

        static string KeyOf(string strName)
        {
            if (string.IsNullOrEmpty(strName))
            {
                return string.Empty;
            }
            // Backslashes are turned into '/' so that folders are stripped on every platform. For
            // example, "Data\\Role.unity3d" becomes "role". As a result, "a/x.dat" and "b/X.png"
            // share the key "x".
            return Path.GetFileNameWithoutExtension(strName.Replace('\\', '/')).ToLowerInvariant();
        }

        COneStream Find(string strName)
        {
            COneStream cOne;
            // On a miss, TryGetValue leaves cOne null, and null is returned. A null or empty name
            // is looked up under the empty key.
            m_tStreamMap.TryGetValue(KeyOf(strName), out cOne);
            return cOne;
        }

        public void AddDownloadedStream(string strFileName, WWW cWww, E_DownloadType eType)
        {
            if (string.IsNullOrEmpty(strFileName) || cWww == null)
            {
                return;
            }
            string strKey = KeyOf(strFileName);
            COneStream cOld;
            // Adding the same WWW again under its own key just refreshes the entry. Adding a
            // different WWW releases the old one before it is overwritten.
            if (m_tStreamMap.TryGetValue(strKey, out cOld) && cOld.Www != cWww)
            {
                ReleaseStream(cOld);
            }
            COneStream cOne = new COneStream();
            cOne.FileName = strFileName;
            cOne.Www = cWww;
            cOne.DataType = eType;
            m_tStreamMap[strKey] = cOne;
        }

        public bool CheckIsContainStream(string strFileName)
        {
            return Find(strFileName) != null;
        }

        /// <summary>
        /// 是否已有單一物件 (Prefab) 的串流
        /// </summary>
        public bool ContainSingleObj(string strObjName)
        {
            COneStream cOne = Find(strObjName);
            // A stream that exists but was added with a different E_DownloadType gives false here.
            return cOne != null && cOne.DataType == E_DownloadType.SinglePrefab;
        }

        public WWW GetOneWWW(string strFileName)
        {
            COneStream cOne = Find(strFileName);
            return cOne != null ? cOne.Www : null;
        }

        /// <summary>
        /// 取出串流中的 Prefab. bInstantiate 為 true 時傳回複製出的實體 (名稱同 Prefab).
        /// </summary>
        public GameObject GetPrefabObj(string strObjName, bool bInstantiate)
        {
            COneStream cOne = Find(strObjName);
            // Released entries have Www set to null, so they return null here even while still in
            // the map.
            if (cOne == null || cOne.Www == null)
            {
                return null;
            }
            try
            {
                AssetBundle cBundle = cOne.Www.assetBundle;
                if (cBundle == null)
                {
                    return null;
                }
                // The bundle's mainAsset is tried first. If that is not a GameObject, an asset
                // named after strObjName without folder or extension is loaded instead.
                GameObject oPrefab = cBundle.mainAsset as GameObject;
                if (oPrefab == null)
                {
                    oPrefab = cBundle.Load(Path.GetFileNameWithoutExtension(strObjName), typeof(GameObject)) as GameObject;
                }
                // If bInstantiate is false, the shared prefab asset itself is returned rather than
                // a copy.
                if (oPrefab == null || !bInstantiate)
                {
                    return oPrefab;
                }
                GameObject oInst = UnityEngine.Object.Instantiate(oPrefab) as GameObject;
                if (oInst != null)
                {
                    // Unity appends "(Clone)" to instantiated names, so the name is reset to the
                    // prefab's name.
                    oInst.name = oPrefab.name;
                }
                return oInst;
            }
            catch (Exception ex)
            {
                WL.DebugLog.AddErrLog(this, ex);
                return null;
            }
        }

        /// <summary>
        /// 釋放一個串流; 有找到並釋放時傳回 true
        /// </summary>
        public bool FreeDownloadedStream(string strFileName)
        {
            string strKey = KeyOf(strFileName);
            COneStream cOne;
            if (!m_tStreamMap.TryGetValue(strKey, out cOne))
            {
                return false;
            }
            // The entry is removed before release, so a second FreeDownloadedStream for the same
            // name returns false.
            m_tStreamMap.Remove(strKey);
            ReleaseStream(cOne);
            return true;
        }

        void ReleaseStream(COneStream cOne)
        {
            if (cOne == null || cOne.Www == null)
            {
                return;
            }
            try
            {
                AssetBundle cBundle = cOne.Www.assetBundle;
                if (cBundle != null)
                {
                    // Unload(false) frees the bundle but leaves objects already loaded from it, so
                    // instances made by GetPrefabObj stay intact.
                    cBundle.Unload(false);
                }
            }
            catch (Exception ex)
            {
                WL.DebugLog.AddErrLog(this, ex);
            }
            if (!m_tNeedDeleteList.Contains(cOne.Www))
            {
                m_tNeedDeleteList.Add(cOne.Www);
            }
            // Clearing Www makes any later ReleaseStream on the same entry return early, and makes
            // GetOneWWW return null for it.
            cOne.Www = null;
        }

        /// <summary>
        /// Dispose 已釋放的串流
        /// </summary>
        public void ClearNeedDeleteStreams()
        {
            // Each Dispose runs in its own try block, so one failure is logged and the rest are
            // still disposed before the list is cleared.
            for (int i = 0; i < m_tNeedDeleteList.Count; i++)
            {
                try
                {
                    m_tNeedDeleteList[i].Dispose();
                }
                catch (Exception ex)
                {
                    WL.DebugLog.AddErrLog(this, ex);
                }
            }
            m_tNeedDeleteList.Clear();
        }

        void OnDestroy()
        {
            // Entries are released without being removed during enumeration, which would throw.
            // The map is cleared afterwards and the queued WWW objects are disposed in the same
            // call.
            foreach (COneStream cOne in m_tStreamMap.Values)
            {
                ReleaseStream(cOne);
            }
            m_tStreamMap.Clear();
            ClearNeedDeleteStreams();
        }
    }
}
