/*
 * Builds and refreshes the mission-guide entries shown on the UI, and drives the single guide
 * action currently running. Readiness is a seven-bit mask that OnCompleteRecvOne fills bit by bit
 * or OnCompleteLoginInGame forces complete. Once it is complete, DoManageInit creates one
 * COneMissionGuideCtrl per guide data entry and maps each control to the groups that carry a show
 * title. DoOnceCtrlObjUpdate then evaluates group conditions to decide visibility, descriptions
 * and click actions. A UI click runs those actions through DoUIClickFun and keeps at most one as
 * the journey, which Update polls until it reports finished. Logout tears everything down.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Game.Data;
using Game.Type;
using Game.Type.Role;
using Game.Utility;
using Game.Const;

namespace Game.Logic
{
    [AddComponentMenu("ControlMgr/[MGR]CMissionGuideManager")]
    public class CMissionGuideManager : CBaseManage
    {
        /// <summary>
        /// A received value counts only if all of its bits lie inside this mask.
        /// </summary>
        private const int C_AllNeedInfoComplete = 0x7F;
        private int m_iPlayerReadyInfoVal = 0;

        private List<COneMissionGuideCtrl> m_tTotalDataToCtrlObjList = new List<COneMissionGuideCtrl>();
        private List<COneMissionGuideCtrl> m_tCurrGuideList = new List<COneMissionGuideCtrl>();
        /// <summary>
        /// Maps each control to the distinct result group indices that have a non-empty show title.
        /// PrepareShowBase fills it and DoOnceCtrlObjUpdate walks it.
        /// </summary>
        private Dictionary<COneMissionGuideCtrl, List<int>> m_tShowTitleMap = new Dictionary<COneMissionGuideCtrl, List<int>>();

        private CGuideClickDo m_cNowGuiding = null;

        private int FReadyInfoNum
        {
            get
            { return m_iPlayerReadyInfoVal; }
            set
            {
                // Only actual changes take effect. Under dev path logging, a persistent screen
                // message shows the mask until it reaches 0x7F and is then removed.
                if (m_iPlayerReadyInfoVal != value)
                {
                    m_iPlayerReadyInfoVal = value;
                    if (WL.IsDeveLogGuidePath)
                    {
                        if (m_iPlayerReadyInfoVal == C_AllNeedInfoComplete)
                        {
                            WL.DebugLog.AddLog("導航需求資訊全部接收完畢");
                            CGame.LeaveScreenPermentMsg(this);
                        }
                        else
                            CGame.SetScreenPermentMsg(this, 1, "準備資料=" + FReadyInfoNum.ToString() + "(" + IsReady.ToString() + ")");
                    }
                }
            }
        }
        private bool IsReady { get { return FReadyInfoNum == C_AllNeedInfoComplete; } }

        /// <summary>
        /// 所有引導資料控制列表.
        /// </summary>
        private List<COneMissionGuideCtrl> FGuideObjList { get { DoFirstGotData(); return m_tTotalDataToCtrlObjList; } }

        /// <summary>
        /// 控制物件與其目前准許啟用的標題展示對應.
        /// </summary>
        private Dictionary<COneMissionGuideCtrl, List<int>> FCtrlWithShowGrpMap { get { return m_tShowTitleMap; } }
        private CGuideClickDo CurrGuideJourney
        {
            get { return m_cNowGuiding; }
            set { m_cNowGuiding = value; }
        }
        private void DoClearShowGrpMap()
        {
            if (m_tShowTitleMap == null || m_tShowTitleMap.Count <= 0)
                return;
            foreach (KeyValuePair<COneMissionGuideCtrl, List<int>> kPair in m_tShowTitleMap)
            {
                if (kPair.Value == null)
                    continue;
                kPair.Value.Clear();
            }
            m_tShowTitleMap.Clear();
        }
        /// <summary>
        /// Destroys the running journey and every control, empties the lists and clears mbDataGot,
        /// so the next access to FGuideObjList rebuilds everything from data.
        /// </summary>
        private void ClearAll()
        {
            if (m_cNowGuiding)
            {
                g_Func.DestroyAndGC(m_cNowGuiding, false, false, false);
                m_cNowGuiding = null;
            }
            m_tCurrGuideList.Clear();
            DoClearShowGrpMap();
            if (m_tTotalDataToCtrlObjList != null && m_tTotalDataToCtrlObjList.Count > 0)
            {
                for (int i = 0; i < m_tTotalDataToCtrlObjList.Count; i++)
                {
                    if (m_tTotalDataToCtrlObjList[i] != null)
                    {
                        g_Func.DestroyAndGC(m_tTotalDataToCtrlObjList[i], false, false, false);
                        m_tTotalDataToCtrlObjList[i] = null;
                    }
                }
                m_tTotalDataToCtrlObjList.Clear();
            }
            mbDataGot = false;
        }

        private void OnDestroy()
        {
            // ClearAll runs first so that every created object is destroyed before the collections
            // are dropped.
            ClearAll();
            m_cNowGuiding = null;
            m_tShowTitleMap = null;
            m_tCurrGuideList = null;
            m_tTotalDataToCtrlObjList = null;
        }

        /// <summary>
        /// 第一次資料取得與配置.
        /// </summary>
        private void DoFirstGotData()
        {
            // Builds the control list once per ready session and is skipped when it is already
            // built, the mask is incomplete or the game is closing. If the data map is null or
            // empty, mbDataGot stays false and the build is tried again on the next call.
            if (mbDataGot)
                return;
            if (!IsReady)
                return;
            if (WL.GameClosed)
                return;
            ClearAll();

            m_tTotalDataToCtrlObjList.Clear();
            if (DataMgrs.MissionGuideData.DataMap == null)
                return;
            if (DataMgrs.MissionGuideData.DataMap.Count <= 0)
                return;

            int iCount = 0;
            using (Dictionary<ushort, IGameDataStruct>.Enumerator tIter = DataMgrs.MissionGuideData.DataMap.GetEnumerator())
            {
                while (tIter.MoveNext())
                {
                    try
                    {
                        // iCount is incremented before the null check, so the error log names the
                        // entry's position counting from 1. An exception skips only that entry.
                        iCount++;
                        if (tIter.Current.Value == null)
                            continue;
                        COneMissionGuideCtrl tCtrl = ScriptableObject.CreateInstance<COneMissionGuideCtrl>();
                        tCtrl.DoInit((COneGuideData)tIter.Current.Value);
                        // Controls whose DoInit left no data are destroyed at once instead of
                        // being kept.
                        if (tCtrl.HasData)
                            m_tTotalDataToCtrlObjList.Add(tCtrl);
                        else
                            g_Func.DestroyAndGC(tCtrl, false, false, false);
                    }
                    catch (System.Exception ex)
                    {
                        WL.DebugLog.AddErrLog(this, "CMissionGuideManager.DoFirstGotData() " + iCount.ToString() + " Err:" + ex.Message);
                    }
                }
            }

            mbDataGot = true;
        }

        /// <summary>
        /// 預備展示的資訊.
        /// </summary>
        private void PrepareShowBase()
        {
            // Reading FGuideObjList triggers DoFirstGotData, so the list is built here if it does
            // not exist yet.
            if (FGuideObjList.Count <= 0)
                return;
            // clear first.
            DoClearShowGrpMap();
            List<int> tTmpGrp = null;
            for (int i = 0; i < FGuideObjList.Count; i++)
            {
                if (FGuideObjList[i] == null)
                    continue;
                if (!FGuideObjList[i].HasData)
                    continue;
                COneGuideData tData = FGuideObjList[i].Data;
                if (tData == null || tData.ResultList == null || tData.ResultList.Count <= 0)
                    continue;
                // 逐項分析任務的執行效果.
                for (int j = 0; j < tData.ResultList.Count; j++)
                {
                    // Only results with a non-empty show title register their group, and the
                    // control's title ends up as the last such title. For example, titled results
                    // in groups 2, 2 and 5 give the list [2, 5].
                    string strTmp = gGuideMethods.GetResult_ShowTitle(tData.ResultList[j]);
                    if (!string.IsNullOrEmpty(strTmp))
                    {
                        FGuideObjList[i].SetShowTitle(strTmp);
                        tTmpGrp = null;
                        if (FCtrlWithShowGrpMap.ContainsKey(FGuideObjList[i]))
                            tTmpGrp = FCtrlWithShowGrpMap[FGuideObjList[i]];
                        if (tTmpGrp == null)
                        {
                            tTmpGrp = new List<int>();
                            if (!FCtrlWithShowGrpMap.ContainsKey(FGuideObjList[i]))
                                FCtrlWithShowGrpMap.Add(FGuideObjList[i], tTmpGrp);
                            else
                                FCtrlWithShowGrpMap[FGuideObjList[i]] = tTmpGrp;
                        }
                        if (!tTmpGrp.Contains(tData.ResultList[j].GrpIdx))
                            tTmpGrp.Add(tData.ResultList[j].GrpIdx);
                    }
                }
            }
        }

        /// <summary>
        /// Manage初始.
        /// </summary>
        private void DoManageInit()
        {
            // Order matters: controls must exist before the group map is built, and the map must
            // exist before visibility is evaluated.
            DoFirstGotData();
            PrepareShowBase();
            DoOnceCtrlObjUpdate();
        }

        /// <summary>
        /// 執行一次更新所有物件展示檢測.
        /// </summary>
        private void DoOnceCtrlObjUpdate()
        {
            if (!IsReady)
            {
                if (WL.IsDeveLogGuidePath)
                    WL.DebugLog.AddWarningLog("DoOnceCtrlObjUpdate IsReady is false");
                return;
            }

            if (FCtrlWithShowGrpMap.Count <= 0)
            {
                if (WL.IsDeveLogGuidePath)
                    WL.DebugLog.AddWarningLog("DoOnceCtrlObjUpdate FCtrlWithShowGrpMap.Count=0");
                return;
            }
            COneMissionGuideCtrl tCtrl = null;
            List<int> tShowGrps = null;
            // The visible list is rebuilt from scratch on every call.
            CurrGuideList.Clear();
            foreach (KeyValuePair<COneMissionGuideCtrl, List<int>> kPair in FCtrlWithShowGrpMap)
            {
                tCtrl = kPair.Key;
                if (tCtrl == null || !tCtrl.HasData)
                    continue;
                tShowGrps = kPair.Value;
                if (tShowGrps == null || tShowGrps.Count <= 0)
                    continue;
                tCtrl.ClearVisible();
                for (int i = 0; i < tShowGrps.Count; i++)
                {
                    int iGrp = tShowGrps[i];
                    if (!tCtrl.HasGroup(iGrp))
                        continue;
                    // Only a ShowOnUI result decides visibility; a group without one is skipped
                    // and SetVisible is not called for it.
                    RGuideResult rRe = tCtrl.Data.GrpFindResult(iGrp, E_GuideResultType.ShowOnUI);
                    // 如果條件判斷不通過,則保持原有狀態
                    if (rRe.ResuType != E_GuideResultType.ShowOnUI)
                        continue;
                    bool bCond = gGuideMethods.HandleCheckConditionGroup(tCtrl.Data, iGrp);
                    // Visible already being true means an earlier group of this control passed as
                    // well. Debug builds only warn about this, and the later group's title wins.
                    if (WL.IsDebug && bCond && tCtrl.Visible)
                        WL.DebugLog.AddWarningLog("警告! 導航物件" + tCtrl.FlowID.ToString() + "擁有1個以上通過判定的顯示條件");
                    tCtrl.SetVisible(iGrp, bCond);
                    if (bCond)
                    {
                        tCtrl.SetShowTitle(gGuideMethods.GetResult_ShowTitle(rRe));
                        if (!CurrGuideList.Contains(tCtrl))
                            CurrGuideList.Add(tCtrl);
                    }
                }
            }
            // The description and click updates read CurrGuideList, so they must run after it is
            // rebuilt; the UI refresh comes last.
            DoOnceShowDescUpdate();
            DoOnceClickFuncUpdate();
            if (UIHandle.MissionGuideForm != null)
            {
                UIHandle.MissionGuideForm.DoRefreshShowGrids();
                UIHandle.MissionGuideForm.DoRefreshMainFormBtn(E_BOOL.UNCHECK);
            }
        }

        /// <summary>
        /// 提示內容區任務敘述判定.
        /// </summary>
        private void DoOnceShowDescUpdate()
        {
            if (CurrGuideList == null || CurrGuideList.Count <= 0)
                return;
            RGuideResult[] rRe = null;
            COneMissionGuideCtrl tCtrl = null;
            for (int j = 0; j < CurrGuideList.Count; j++)
            {
                tCtrl = CurrGuideList[j];
                if (tCtrl == null || !tCtrl.HasData || !tCtrl.Visible)
                    continue;
                // A control with no description results keeps its previous descriptions. Otherwise
                // they are cleared, and each result whose group condition passes and which
                // CompareDescResu accepts is applied in order.
                rRe = tCtrl.Data.GetTypeResults(gGameSysConst.C_AllGuideDescTypes);
                if (rRe == null || rRe.Length <= 0)
                    continue;   // 沒有內容也將就吧.
                tCtrl.ClearShowDesc();
                for (int i = 0; i < rRe.Length; i++)
                {
                    bool bCond = gGuideMethods.HandleCheckConditionGroup(tCtrl.Data, rRe[i].GrpIdx);
                    if (bCond && gGuideMethods.CompareDescResu(tCtrl, rRe[i]))
                        tCtrl.SetShowDesc(rRe[i]);
                }
            }
        }

        /// <summary>
        /// 提示內容區點擊判定.
        /// </summary>
        private void DoOnceClickFuncUpdate()
        {
            if (CurrGuideList == null || CurrGuideList.Count <= 0)
                return;
            COneMissionGuideCtrl tCtrl = null;
            RGuideResult[] rRe = null;
            for (int j = 0; j < CurrGuideList.Count; j++)
            {
                tCtrl = CurrGuideList[j];
                if (tCtrl == null || !tCtrl.HasData || !tCtrl.Visible)
                    continue;
                rRe = tCtrl.Data.GetTypeResults(gGameSysConst.C_AllGuideClickTypes);
                if (rRe == null || rRe.Length <= 0)
                    continue;   // 沒有任何effect也將就吧.
                // A control with no click results keeps its previous actions. Otherwise the
                // actions are reset and refilled with the group index of each click result whose
                // condition passes.
                tCtrl.ResetClickDo();
                for (int i = 0; i < rRe.Length; i++)
                {
                    bool bCond = gGuideMethods.HandleCheckConditionGroup(tCtrl.Data, rRe[i].GrpIdx);
                    if (bCond)
                    {
                        tCtrl.AddClickDo(rRe[i].GrpIdx);
                        if (WL.IsDeveLogGuidePath)
                            WL.DebugLog.AddLog("點擊效果:" + rRe[i].Contain.ToString() + "已加入 ");
                    }
                }
            }
        }

        private void Update()
        {
            DoUpdateGuideJourney();
        }
        /// <summary>
        /// Map journeys advance here every frame. A journey that reports IsFinishGuide is destroyed
        /// and cleared; for the pet confirm this happens once the player confirms.
        /// </summary>
        private void DoUpdateGuideJourney()
        {
            if (CurrGuideJourney == null)
                return;
            if (CurrGuideJourney is CGuideClickToMap)
                (CurrGuideJourney as CGuideClickToMap).DoUpdateNextScene();
            if (CurrGuideJourney.IsFinishGuide)
            {
                g_Func.DestroyAndGC(CurrGuideJourney, false, false, false);
                CurrGuideJourney = null;
            }
        }

        /// <summary>
        /// 當下啟用中的引導資訊.
        /// </summary>
        public List<COneMissionGuideCtrl> CurrGuideList { get { return m_tCurrGuideList; } }

        /// <summary>
        /// 接收到資料的響應.
        /// </summary>
        public void OnCompleteRecvOne(E_PlayerInfoGot eGot)
        {
            // Example: with the current mask at 0x05, eGot 0x02 gives 0x07. Values with bits
            // outside 0x7F and values already fully recorded are ignored, so a repeat never adds
            // twice.
            int iThisVal = (int)eGot;
            if ((C_AllNeedInfoComplete & iThisVal) != iThisVal)
                return; // 不屬於我要的.
            if ((FReadyInfoNum & iThisVal) == iThisVal)
                return; // 筆錄不重複
            FReadyInfoNum += iThisVal;
            if (WL.IsDeveLogGuidePath)
                WL.DebugLog.AddLog("導航準備資料" + ((E_PlayerInfoGot)iThisVal).ToString() + "完成");

            // Initialization runs only on the message that completes the mask.
            if (IsReady)
                DoManageInit();
        }

        /// <summary>
        /// 登入遊戲完成.
        /// </summary>
        public void OnCompleteLoginInGame()
        {
            // 避免環境未建立成功就結束傳訊.
            if (IsReady)
                return;
            // Forces the mask complete after login so that initialization runs even if some
            // messages never arrived.
            FReadyInfoNum = C_AllNeedInfoComplete;
            DoManageInit();
        }

        /// <summary>
        /// 登出執行緒異動
        /// </summary>
        public void OnGameLogout()
        {
            // Keeps only bit 0x40 of the mask; the other six bits must arrive again before IsReady
            // becomes true.
            FReadyInfoNum = 64; // 清除HasFormDataRecv 此為常識公告資訊入場時取得.
            ClearAll();
        }
        public override void ResetOnLogout()
        {
            OnGameLogout();
        }

        /// <summary>
        /// 玩家資料異動引發過路判定式.
        /// </summary>
        public void OnPlayerInfoChangeCheck()
        {
            // Re-evaluates visibility, descriptions and click actions against the current player
            // data.
            DoOnceCtrlObjUpdate();
        }

        /// <summary>
        /// Searches the visible list linearly by FlowID and returns the first match, or null.
        /// </summary>
        public COneMissionGuideCtrl FindCurrShowControl(int iCtrlID)
        {
            if (CurrGuideList == null || CurrGuideList.Count <= 0)
                return null;
            for (int i = 0; i < CurrGuideList.Count; i++)
            {
                if (CurrGuideList[i].FlowID == iCtrlID)
                    return CurrGuideList[i];
            }
            return null;
        }

        /// <summary>
        /// Passing false lets DoUIClickFun stop the previous journey without clearing the form's
        /// guide ID.
        /// </summary>
        public void DoStopGuide(bool bClearUIID = true)
        {
            if (CurrGuideJourney)
                g_Func.DestroyAndGC(CurrGuideJourney, false, false, false);
            CurrGuideJourney = null;

            if (bClearUIID && UIHandle.MissionGuideForm)
                UIHandle.MissionGuideForm.ClearGuideID();
        }

        /// <summary>
        /// 當UI按鍵被按下
        /// </summary>
        /// <param name="iCtrlID"></param>
        public void DoUIClickFun(int iCtrlID)
        {
            try
            {
                // The click is ignored when there is no player, when the player is a team member,
                // and when UseTraOrg is off while byTraOrgIdx is non-zero.
                if (WL.InGamePlayer == null || WL.InGamePlayer.TeamStatus == E_TeamStatus.Member || (!WL.InGamePlayer.UseTraOrg && WL.InGamePlayer.byTraOrgIdx != 0))
                    return;
                DoStopGuide(false);
                COneMissionGuideCtrl tCtrl = FindCurrShowControl(iCtrlID);
                if (tCtrl == null)
                {
                    if (WL.IsDebug)
                        WL.DebugLog.AddWarningLog(iCtrlID.ToString() + "取不到對應控制資訊?");
                    return;
                }
                CGuideClickDo[] tDs = tCtrl.GetCurrentClickDo();
                if (tDs == null || tDs.Length <= 0)
                    return; // 沒有任何動作
                for (int i = 0; i < tDs.Length; i++)
                {
                    bool bJourneyGood = false;
                    // A map action becomes the journey only while none is set; later map actions
                    // are logged and then destroyed below.
                    if (tDs[i] is CGuideClickToMap)
                    {
                        if (CurrGuideJourney == null)
                        {
                            CurrGuideJourney = tDs[i];
                            bJourneyGood = true;
                        }
                        else if (WL.IsDebug)
                            WL.DebugLog.AddWarningLog("導航ID: " + tCtrl.FlowID.ToString() + "重複的導航執行效果! 僅取用第一項");
                    }
                    else if (tDs[i] is CGuideDoConfirmChangePet)
                    {
                        // A pet confirm always takes the journey slot, even over a map action
                        // started earlier in this loop; that map action is then destroyed below.
                        CurrGuideJourney = tDs[i];
                        bJourneyGood = true;
                    }
                    else if (WL.IsDebug)
                        WL.DebugLog.AddWarningLog("導航ID: " + tCtrl.FlowID.ToString() + "未知的點擊效果種類?");
                    if (bJourneyGood)
                        tDs[i].OnClickDo();
                }
                // 非執行中的功能. 則清掉手動刪除.
                for (int i = tDs.Length - 1; i >= 0; i--)
                {
                    // Every action not kept as the journey is destroyed, so each click leaves at
                    // most one live action.
                    if (tDs[i] != CurrGuideJourney)
                        g_Func.DestroyAndGC(tDs[i], false, false, false);
                }
            }
            catch (System.Exception ex)
            {
                WL.DebugLog.AddErrLog(this, ex);
            }
            finally
            {
                // The form's guide ID is cleared whether the click succeeded, returned early or
                // threw.
                if (UIHandle.MissionGuideForm)
                    UIHandle.MissionGuideForm.ClearGuideID();
            }
        }

        #region Fields
        private bool mbDataGot = false;
        #endregion Fields
    }
}
