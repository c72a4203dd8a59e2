/*
 * Guides the player to a destination point that may lie in another scene. OnClickDo walks straight
 * there when the player is already in that scene; otherwise it plans a list of per-scene waypoints
 * with gGuideMethods.FindGuidePath and walks to the first one. DoUpdateNextScene must then be
 * polled, and the manager does this every frame. At most once every three seconds it moves the
 * waypoint index on as the player changes scene, re-issues walks and finally marks arrival, which
 * IsFinishGuide reports.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Game.Type;
using Game.Const;
using Game.Data;
using Game.Utility;
using Game.Logic;

namespace Game.Logic
{
    /// <summary>
    /// 引導玩家到指定地圖父類.
    /// 因為各種引導出來的場景值都是浮點數. 所以都將場景值做次偏移 +10000
    /// </summary>
    public class CGuideClickToMap : CGuideClickDo
    {
        /// <summary>
        /// 每三秒評估下一圖層.
        /// </summary>
        private const int C_UpdateGuideMoveInterval = 3;
        /// <summary>
        /// 抵達圖層取用範圍.
        /// </summary>
        private const int C_ArriveCheckRange = 10;

        /// <summary>
        /// 值: x = 圖素位置X, y = 圖素位置Y, z = 場景號 + 10000.
        /// </summary>
        private List<Vector3> m_tGuideNodes = null;
        /// <summary>
        /// 是否已經抵達目前圖層可行任務目標區域.
        /// </summary>
        private bool m_bArriveCurrent = false;

        /// <summary>
        /// 值: x = 圖素位置X, y = 圖素位置Y, z = 場景號 + 10000.
        /// </summary>
        private Vector3 m_v3Dest = Vector3.zero;
        /// <summary>
        /// -1為未啟動, 0 ~ Max-1 為是目前場景的圖層序列位置
        /// </summary>
        private int m_iCurrGuideNodeIdx = -1;
        /// <summary>
        /// 可再評估的時間.
        /// </summary>
        private DateTime m_tNextCheckTime = DateTime.Now;

        /// <summary>
        /// 目標場景ID
        /// </summary>
        private ushort TarSceneID { get { return (ushort)m_v3Dest.z; } }
        /// <summary>
        /// 目標位置
        /// </summary>
        private TPoint TarPos { get { return new TPoint(m_v3Dest.x, m_v3Dest.y); } }

        public override bool IsFinishGuide
        {
            // True only when a waypoint list exists, the index is on its last waypoint and
            // DoUpdateNextScene has seen the player inside the arrival box there. A guide started
            // inside the target scene builds no list, so it never reports finished through this
            // check.
            get { return (m_tGuideNodes != null && m_tGuideNodes.Count > 0 && m_iCurrGuideNodeIdx >= m_tGuideNodes.Count - 1 && m_bArriveCurrent); }
        }

        /// <summary>
        /// Instances come from CreateInstance followed by DoInit, which stores the destination and
        /// resets progress.
        /// </summary>
        public static CGuideClickToMap Create(RGuideResult rFrom)
        {
            CGuideClickToMap tReturn = ScriptableObject.CreateInstance<CGuideClickToMap>();
            tReturn.DoInit(rFrom);
            return tReturn;
        }
        protected void DoInit(RGuideResult rFrom)
        {
            m_v3Dest = gGuideMethods.GetResult_GuidePoint(rFrom);
            if (WL.IsDeveLogGuidePath)
                WL.DebugLog.AddLog("目標導航點 場景:" + TarSceneID.ToString() + ", 位置:" + TarPos.ToString());

            // Index -1 means no path has been planned yet, so DoUpdateNextScene does nothing until
            // OnClickDo runs.
            m_iCurrGuideNodeIdx = -1;
            m_bArriveCurrent = false;
            m_tGuideNodes = null;
        }
        protected override void OnDestroy()
        {
            if (m_tGuideNodes != null)
                m_tGuideNodes.Clear();
            m_tGuideNodes = null;

            base.OnDestroy();
        }

        /// <summary>
        /// Offset for one probe around a blocked destination. The direction sets the signs of x and
        /// y, and the distance is C_ArriveCheckRange times iPlus; for example, LeftDown with iPlus
        /// 2 gives (-20, 20).
        /// </summary>
        private Vector3 Sub_GetFaceLoopModify(E_Face eDir, int iPlus)
        {
            Vector3 tReturn = Vector3.zero;
            switch (eDir)
            {
                case E_Face.Up: tReturn.y = -C_ArriveCheckRange * iPlus; break;
                case E_Face.LeftUp: tReturn.x = tReturn.y = (-C_ArriveCheckRange * iPlus); break;
                case E_Face.Left: tReturn.x = (-C_ArriveCheckRange * iPlus); break;
                case E_Face.LeftDown: tReturn.x = (-C_ArriveCheckRange * iPlus); tReturn.y = (C_ArriveCheckRange * iPlus); break;
                case E_Face.Down: tReturn.y = (C_ArriveCheckRange * iPlus); break;
                case E_Face.RightDown: tReturn.x = tReturn.y = (C_ArriveCheckRange * iPlus); break;
                case E_Face.Right: tReturn.x = (C_ArriveCheckRange * iPlus); break;
                case E_Face.RightUp: tReturn.x = (C_ArriveCheckRange * iPlus); tReturn.y = (-C_ArriveCheckRange * iPlus); break;
                default: break;
            }
            return tReturn;
        }

        private void DoPlayerNowSceneWalkTo(TPoint ptDest)
        {
            Cplayer rPlayer = WL.InGamePlayer;
            if (!rPlayer || !rPlayer.Role)
                return;

            // Positive y is mirrored to negative before block lookup and pathing, so (40, 25)
            // becomes (40, -25).
            if (ptDest.y > 0)
                ptDest.y = -ptDest.y;

            Vector3 v3XFinalDest = new Vector3(ptDest.x, ptDest.y);
            Vector3 v3BPos = gGameRuleFunc.MapToBlockPos(v3XFinalDest);
            bool bIsBlocked = CMap.CheckBlocked(v3BPos.x, v3BPos.y, rPlayer.TrafficWayKind);
            if (bIsBlocked)
            {
                // A blocked destination is probed ring by ring: every direction from E_Face.Up up
                // to E_Face.Max at distance 10, then 20, and so on up to 50. The first free probe
                // replaces the destination. If every ring is blocked, the loop ends still blocked
                // and the original point is used.
                int iLoopPlus = 1;
                E_Face eCheckFace = E_Face.Up;
                while (bIsBlocked)
                {
                    Vector3 v3IdealPos = v3XFinalDest + Sub_GetFaceLoopModify(eCheckFace, iLoopPlus);
                    v3BPos = gGameRuleFunc.MapToBlockPos(v3IdealPos);
                    bIsBlocked = CMap.CheckBlocked(v3BPos.x, v3BPos.y, rPlayer.TrafficWayKind);
                    if (!bIsBlocked)
                    {
                        v3XFinalDest = v3IdealPos;
                        break;
                    }
                    eCheckFace++;
                    if (eCheckFace == E_Face.Max)
                    {
                        iLoopPlus++;
                        if (iLoopPlus > 5)
                            break;
                        eCheckFace = E_Face.Up;
                    }
                }
            }
            if (bIsBlocked && WL.IsDeveLogGuidePath)
                WL.DebugLog.AddWarningLog("目標導航點 場景:" + TarSceneID.ToString() + ", 位置:" + TarPos.ToString() + " 剛好在障礙點上且無法找到鄰近的可行走位置!");

            // Pathing covers only the current map; moving between scenes relies on the waypoints
            // handled by DoUpdateNextScene.
            NowScene.CurrMap.UseAStarSearchPath(v3XFinalDest);
        }
        private void DoPlayerNowSceneWalkTo(Vector3 v3Dest)
        {
            DoPlayerNowSceneWalkTo(new TPoint(v3Dest.x, v3Dest.y));
        }

        public override void OnClickDo()
        {
            Cplayer rPlayer = WL.InGamePlayer;
            if (!rPlayer || !rPlayer.Role)
                return;

            if (rPlayer.SceneNum == TarSceneID)
            {
                DoPlayerNowSceneWalkTo(TarPos);
                return;
            }

            // The start point uses the player's raw scene number as z. Each returned waypoint
            // carries in z the scene it lies in, and that value is compared directly with SceneNum
            // later.
            m_tGuideNodes = gGuideMethods.FindGuidePath(new Vector3(rPlayer.MapX, rPlayer.MapY, (float)rPlayer.SceneNum), m_v3Dest);
            if (m_tGuideNodes == null || m_tGuideNodes.Count <= 0)
            {
                // 找無資料??
                if (WL.IsDeveLogGuidePath)
                    WL.DebugLog.AddWarningLog("無法從目前場景" + rPlayer.SceneNum.ToString() + " 無法找到抵達" + TarSceneID.ToString() + TarPos.ToString() + "的路徑!");
                return;
            }
            if (WL.IsDeveLogGuidePath)
            {
                string strLog = "導航路徑: ";
                for (int i = 0; i < m_tGuideNodes.Count; i++)
                {
                    strLog += ("場景" + m_tGuideNodes[i].z.ToString() + " X:" + m_tGuideNodes[i].x.ToString() + " Y:" + m_tGuideNodes[i].y.ToString());
                    if (i < m_tGuideNodes.Count - 1)
                        strLog += " -> ";
                }
                WL.DebugLog.AddLog(strLog);
            }
            // The first progress check is allowed two seconds after the click, which gives the
            // first walk time to start.
            m_tNextCheckTime = WL.RealTimeNow.AddSeconds(2);

            m_iCurrGuideNodeIdx = 0;
            DoPlayerNowSceneWalkTo(m_tGuideNodes[m_iCurrGuideNodeIdx]);
        }

        /// <summary>
        /// Returns early until the guide passes its common check, a path exists with a valid index
        /// and the check time has passed. Each pass then takes the first matching case: the
        /// final-waypoint arrival test; the player still in the current waypoint's scene; the
        /// player in the next waypoint's scene; the player in the last waypoint's scene; or
        /// anywhere else, which re-plans through OnClickDo.
        /// </summary>
        public void DoUpdateNextScene()
        {
            // 尚未準備好
            Cplayer rPlayer = WL.InGamePlayer;
            if (!CommGuideDoCheck())
                return;

            if (m_tGuideNodes == null || m_tGuideNodes.Count <= 0)
                return;
            if (m_iCurrGuideNodeIdx < 0 || m_iCurrGuideNodeIdx > (m_tGuideNodes.Count - 1))
                return;
            if (WL.RealTimeNow < m_tNextCheckTime)
                return;

            ushort wNowMapSceneNo = WL.InGamePlayer.SceneNum;
            // Pushed three seconds ahead before any case runs; a re-plan through OnClickDo
            // replaces it with its own two-second delay.
            m_tNextCheckTime = WL.RealTimeNow.AddSeconds(C_UpdateGuideMoveInterval);

            if (m_iCurrGuideNodeIdx == (m_tGuideNodes.Count - 1) && !m_bArriveCurrent)
            {
                // 最後一個圖層
                Rect r;
                r = new Rect();
                r.width = C_ArriveCheckRange;
                r.height = C_ArriveCheckRange;
                // The arrival box is 10 by 10 and centred on the waypoint with y negated. For a
                // waypoint at (300, 150) the centre is (300, -150), so MapX 295..305 with MapY
                // -155..-145 counts as arrived. The method returns here whether or not the player
                // is inside.
                r.center = new Vector2(m_tGuideNodes[m_iCurrGuideNodeIdx].x, -m_tGuideNodes[m_iCurrGuideNodeIdx].y);
                if (r.Contains(new Vector2(WL.InGamePlayer.MapX, WL.InGamePlayer.MapY)))
                    m_bArriveCurrent = true;
                return;
            }
            if (wNowMapSceneNo == (int)m_tGuideNodes[m_iCurrGuideNodeIdx].z)
            {
                // 現有圖層, 未抵達最終目標位置

                // 如果人物是靜止狀態.
                if (rPlayer != null && (rPlayer.Arrive == true))
                {
                    // The player is in the expected scene but standing still before the waypoint,
                    // so the same walk is issued again.
                    DoPlayerNowSceneWalkTo(m_tGuideNodes[m_iCurrGuideNodeIdx]);
                    if (WL.IsDeveLogGuidePath)
                        WL.DebugLog.AddWarningLog("未知原因玩家不再導航了.重新算路徑");
                }
            }
            else if (m_iCurrGuideNodeIdx < (m_tGuideNodes.Count - 1) && wNowMapSceneNo == (int)m_tGuideNodes[m_iCurrGuideNodeIdx + 1].z)
            {
                // 下一個圖層
                if (WL.GameManager.InGame && wNowMapSceneNo == NowScene.GroundNo)
                {
                    // The index advances only while the game is running and the scene matches
                    // NowScene.GroundNo, so a scene change still in progress is waited out and
                    // retried on a later pass.
                    m_iCurrGuideNodeIdx++;
                    DoPlayerNowSceneWalkTo(m_tGuideNodes[m_iCurrGuideNodeIdx]);
                }
                else if (WL.IsDeveLogGuidePath)
                    WL.DebugLog.AddWarningLog("尚未進遊戲或還在換場景中");
            }
            else if (wNowMapSceneNo == (int)m_tGuideNodes[m_tGuideNodes.Count - 1].z)
            {
                // 已直接到達最後一個圖層
                m_iCurrGuideNodeIdx = m_tGuideNodes.Count - 1;
                // Intermediate waypoints are skipped; from here only the arrival test runs.
                DoPlayerNowSceneWalkTo(m_tGuideNodes[m_iCurrGuideNodeIdx]);
            }
            else
            {
                // 跑到不知道那裡去的圖層?
                OnClickDo();
            }
        }
    }
}
