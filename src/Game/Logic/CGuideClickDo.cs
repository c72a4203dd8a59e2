/*
 * Base for clickable mission-guide actions, built on ScriptableObject: subclasses report when
 * their guidance is done and perform the action on click, and can call one shared gate that passes
 * only with a game running, a player present and no fight underway.
 */
using System;
using UnityEngine;

namespace Game.Logic
{
    /// <summary>
    /// 任務導航結果中可被點擊執行的動作(走到目標地圖、確認更換寵物...), 由 CMissionGuideManager 持有與釋放.
    /// </summary>
    public abstract class CGuideClickDo : ScriptableObject, IGuideClickDo
    {
        /// <summary>
        /// 導航已完成, 管理器可以釋放
        /// </summary>
        public abstract bool IsFinishGuide { get; }

        /// <summary>
        /// 點擊導航時執行
        /// </summary>
        public abstract void OnClickDo();

        /// <summary>
        /// 共同檢查: 已進入遊戲、有角色且不在戰鬥中才可執行導航
        /// </summary>
        protected bool CommGuideDoCheck()
        {
            // The null test comes first so that InGame is never read from a missing manager.
            if (WL.GameManager == null || !WL.GameManager.InGame)
                return false;
            if (WL.InGamePlayer == null)
                return false;
            if (WL.IsFighting)
                return false;
            return true;
        }

        protected virtual void OnDestroy()
        {
        }
    }
}
