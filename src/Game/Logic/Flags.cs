/*
 * Names the slots of CSystemFlagManager.SwitchFlagAry and gives static, lazily cached access to
 * two managers found through WL.GameManager.
 */
using System;
using UnityEngine;

namespace Game.Logic
{
    /// <summary>
    /// Each value is an index into SwitchFlagAry; 4 and 5 have no name, and the highest, 14, is the
    /// last index of the 15-byte array.
    /// </summary>
    public enum EFlags
    {
        None = 0,
        PKFlag = 1,
        JoinFightFlag = 2,
        MiniMapStatus = 3,  // 迷你地圖顯示方式: 1 原尺寸, 2 縮小
        TradeFlag = 6,
        BGMFlag = 7,
        UISound = 8,
        VoiceSound = 9,
        TeamFlag = 10,
        UseQuantnUI = 11,
        CampActive = 12,
        OthersName = 13,
        OthersPlayer = 14
    }

    public static class Flags
    {
        public static CSystemFlagManager Systems
        {
            get
            {
                // Fetches again whenever the cache is null or a destroyed Unity object, and
                // returns null while no GameManager exists.
                if (!m_cSystemFlagsMgr && WL.GameManager != null)
                {
                    m_cSystemFlagsMgr = WL.GameManager.SystemFlagManager;
                }
                return Flags.m_cSystemFlagsMgr;
            }
        }

        public static CAutoPlayManager AutoPlay
        {
            get
            {
                if (null == m_cAutoPlayMgr && null != WL.GameManager)
                {
                    m_cAutoPlayMgr = WL.GameManager.gameObject.GetComponent<CAutoPlayManager>();
                    if (null == m_cAutoPlayMgr)
                    {
                        // The auto-play component is created on the GameManager object the first
                        // time it is asked for but not found.
                        m_cAutoPlayMgr = WL.GameManager.gameObject.AddComponent<CAutoPlayManager>();
                    }
                }
                return m_cAutoPlayMgr;
            }
        }

        static private CAutoPlayManager m_cAutoPlayMgr = null;
        static private CSystemFlagManager m_cSystemFlagsMgr = null;
    }
}
