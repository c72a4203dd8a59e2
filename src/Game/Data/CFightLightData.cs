/*
 * Maps 2D fight light names to 3D prefab settings: prefab name, position shift and playback speed.
 * Each row is stored twice, once by light name and once by prefab name. This lets GetShift and
 * GetSpeed accept either name, while Get3DPrefabName accepts only a light name.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Download;
using Game.Type;
using Game.Utility.Data;

namespace Game.Data
{
    /// <summary>
    /// 戰鬥光效的 3D 版本設定 FightLight.txt，每行: 光效名, 3D Prefab 名, 位移X, 位移Y, 位移Z, 播放速度。
    /// </summary>
    public class CFightLightData : CTextDataDownload
    {
        struct rOne3DLight
        {
            public string PrefabName;
            public Vector3 Shift;
            public float Speed;
        }

        private Dictionary<string, rOne3DLight> m_dictByLight = new Dictionary<string, rOne3DLight>();
        /// <summary>
        /// Holds the same records as m_dictByLight, keyed by prefab name instead.
        /// </summary>
        private Dictionary<string, rOne3DLight> m_dictByPrefab = new Dictionary<string, rOne3DLight>();

        public override string DataFileName { get { return "FightLight.txt"; } }
        public override E_TextKind DataUseKind { get { return E_TextKind.FightLight; } }

        public bool AfterDownloadData(COneDownloadRec cDownload)
        {
            if (cDownload == null)
                return false;
            // Both maps are cleared together so they always describe the same set of rows.
            m_dictByLight.Clear();
            m_dictByPrefab.Clear();
            foreach (string[] aryCols in gTextTableFunc.SplitRows(cDownload.PureText))
            {
                // A row needs a non-empty light name and a non-empty prefab name. The shift and
                // speed columns are optional.
                if (aryCols.Length < 2 || aryCols[0].Length == 0 || aryCols[1].Length == 0)
                    continue;
                rOne3DLight rOne;
                rOne.PrefabName = aryCols[1];
                rOne.Shift = new Vector3(gTextTableFunc.ToFloat(aryCols, 2), gTextTableFunc.ToFloat(aryCols, 3), gTextTableFunc.ToFloat(aryCols, 4));
                // Speed defaults to 1 only when the sixth column is absent, not when it is present
                // but zero.
                rOne.Speed = aryCols.Length > 5 ? gTextTableFunc.ToFloat(aryCols, 5) : 1f;
                m_dictByLight[aryCols[0]] = rOne;
                // If two lights share one prefab, the prefab-keyed entry keeps the later row's
                // shift and speed.
                m_dictByPrefab[rOne.PrefabName] = rOne;
            }
            return true;
        }

        /// <summary>光效對應的 3D Prefab 名，沒有則為空字串</summary>
        public string Get3DPrefabName(string strLightName)
        {
            rOne3DLight rOne;
            if (strLightName != null && m_dictByLight.TryGetValue(strLightName, out rOne))
                return rOne.PrefabName;
            return string.Empty;
        }

        /// <summary>3D Prefab 的位移 (可傳 Prefab 名或光效名)</summary>
        public Vector3 GetShift(string strName)
        {
            rOne3DLight rOne;
            if (Find(strName, out rOne))
                return rOne.Shift;
            return Vector3.zero;
        }

        /// <summary>3D Prefab 的播放速度 (可傳 Prefab 名或光效名)，沒有設定為 1</summary>
        public float GetSpeed(string strName)
        {
            rOne3DLight rOne;
            if (Find(strName, out rOne))
                return rOne.Speed;
            return 1f;
        }

        bool Find(string strName, out rOne3DLight rOne)
        {
            // Assigned first so the out value is defined even on the null early return.
            rOne = new rOne3DLight();
            if (strName == null)
                return false;
            // Prefab names are tried first, so a string that is both a prefab name and a light
            // name resolves to the prefab's record.
            return m_dictByPrefab.TryGetValue(strName, out rOne) || m_dictByLight.TryGetValue(strName, out rOne);
        }
    }
}
