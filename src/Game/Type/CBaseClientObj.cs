/*
 * Keeps a static list of live client objects: OnEnable adds an instance once, OnDestroy removes
 * it, and FreeAll destroys every listed instance immediately and empties the list. Subclasses that
 * override OnEnable or OnDestroy must call the base method to stay tracked correctly.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Type
{
    /// <summary>
    /// 客戶端資料物件的基底 (ScriptableObject).
    /// 每個啟用中的物件都登記在清單內, 遊戲結束時由 FreeAll 一次釋放.
    /// </summary>
    public class CBaseClientObj : ScriptableObject
    {
        /// <summary>
        /// 目前存活的物件
        /// </summary>
        private static readonly List<CBaseClientObj> m_tLiveList = new List<CBaseClientObj>();

        protected virtual void OnEnable()
        {
            // OnEnable runs again each time the object is re-enabled, so the check keeps one list
            // entry per object.
            if (!m_tLiveList.Contains(this))
            {
                m_tLiveList.Add(this);
            }
        }

        protected virtual void OnDestroy()
        {
            m_tLiveList.Remove(this);
        }

        /// <summary>
        /// 釋放所有尚未釋放的物件 (由後往前, 釋放時會把自己從清單移除)
        /// </summary>
        public static void FreeAll()
        {
            for (int i = m_tLiveList.Count - 1; i >= 0; --i)
            {
                // Destroying an object runs OnDestroy code that can shrink the list, so the index
                // is rechecked before it is used.
                if (i >= m_tLiveList.Count)
                {
                    continue;
                }
                CBaseClientObj cObj = m_tLiveList[i];
                // Removed before destroying, so the Remove in OnDestroy finds nothing to do and
                // the loop index stays valid.
                m_tLiveList.RemoveAt(i);
                if (cObj)
                {
                    Object.DestroyImmediate(cObj);
                }
            }
            // Drops any entries added while objects were being destroyed.
            m_tLiveList.Clear();
        }
    }
}
