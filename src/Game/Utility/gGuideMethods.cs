/*
 * Evaluates guide conditions against the live player and game managers, builds the data objects
 * that conditions and results carry, produces description text and click actions for results, and
 * searches scene links for a guide path. DoCreateConditionContain pairs each condition type with a
 * container class, and HandleCheckCondition later casts Contain back to that same class before
 * dispatching to a private Check helper. The path search stores the scene ID in each Vector3's z
 * and a position in x and y. FindGuidePath builds a CSceneLinkTree rooted at the destination
 * scene. The tree expands linked scenes recursively, registering each node in its map as it is
 * constructed, and OutputPathList then walks back from the source scene's node.
 */
namespace Game.Utility
{
    using System;
    using System.Collections.Generic;
    using Game.Type;
    using Game.Data;
    using Game.Logic;
    using UnityEngine;
    using static Game.Logic.UIHandle;

    public static class gGuideMethods
    {
        /// <summary>
        /// 判斷目前任務階段
        /// </summary>
        /// <param name="cCdn"></param>
        /// <returns></returns>
        private static bool CheckPlayerMission(CCond_Mark cCdn)
        {
            // A missing condition object counts as satisfied. A missing game or mission manager
            // counts as failed.
            if (cCdn == null)
                return true;

            if (!WL.GameManager ||
                !WL.GameManager.HumManage)
                return false;

            //檢查任務進度包括： 是否有該進度, 任務是否為完成
            ushort wMarkID = (ushort)cCdn.TargetID;
            // A record whose ID differs from the requested one is treated as an unknown mark, and
            // the check fails.
            COneMarkData cData = DataMgrs.MarkData.FindOne(wMarkID);
            if (!cData.ID.Equals(wMarkID))
            {
                if (WL.IsDebug)
                {
                    WL.DebugLog.AddWarningLog( "導航判斷標記[" +
                                                wMarkID.ToString() +
                                                "] 錯誤, 該標記ID不存在!");
                }
                return false;
            }

            //只要任務中 是搜尋開始的那個 (結束的那個沒有進度)
            ushort wMarkBeginID = wMarkID;
            // Progress is read from the even ID of the pair. For example, mark 7 reads progress
            // from 6, and mark 6 reads it from 6 as well.
            if ((wMarkBeginID % 2) != 0)
                wMarkBeginID--;
            int iMiss = WL.GameManager.HumManage.FindMission(wMarkBeginID);
            bool bStep = false; //任務是否為有效進度
            bool bFinish = false; //任務是否為完成
            // Stays -1 when FindMission returns 0 or less, and DoCheckMarkStep then judges that
            // -1.
            int iMissStep = -1; //任務進度
            //搜尋進度
            if (iMiss > 0)
                iMissStep = WL.InGamePlayer.Mission[iMiss].Quantity;
            //檢查該任務進度是否有效
            bStep = cCdn.DoCheckMarkStep(iMissStep);

            //只要任務中 是搜尋結束的那個 (開始的那個一直都是完成的)
            ushort wMarkEndID = wMarkID;
            // Finished state is read from the odd ID of the pair. Both mark 6 and mark 7 check 7.
            if ((wMarkEndID % 2) == 0)
                wMarkEndID++;
            // True when the actual finished state equals the one the condition asks for, so a
            // condition can require either a finished or an unfinished mission.
            bFinish = cCdn.MissionFinished ==
                       WL.GameManager.HumManage.CheckPlayerMissionFinished(wMarkEndID);

            return bStep && bFinish;
        }

        /// <summary>
        /// 判斷玩家背包中是否有某物品
        /// </summary>
        /// <param name="cCdn"></param>
        /// <returns></returns>
        private static bool CheckPlayerItem(CCond_Item cCdn)
        {
            // The player's carried quantity of the target item is passed to the condition's own
            // quantity judgement.
            ushort id = (ushort)cCdn.TargetID;
            int quan = WL.InGamePlayer.GetItemQuant(id);

            return cCdn.DoCheckItemQuant(quan);
        }

        /// <summary>
        /// 判斷數值是否符合某數值表達式
        /// </summary>
        /// <param name="eChkType"></param>
        /// <param name="rCdn"></param>
        /// <returns></returns>
        private static bool CheckPlayerVal(E_GuideConditionType eChkType, RIntValueJudge rCdn)
        {
            // Only Lv, Gold and Money are handled here. Any other type reaches the final return
            // false.
            switch (eChkType)
            {
                case E_GuideConditionType.Lv:
                    return rCdn.DoValueCheck(WL.InGamePlayer.GetAttr(E_AttrKind.TrueLv));

                case E_GuideConditionType.Gold:
                    return rCdn.DoValueCheck(WL.InGamePlayer.Gold);

                case E_GuideConditionType.Money:
                    return rCdn.DoValueCheck(Convert.ToInt32(WL.GameManager.ShoppingManager.SavePoint));

            }//switch (eChkType
            return false;
        }

        /// <summary>
        /// 判斷玩家是否擁有某指定船員
        /// </summary>
        /// <param name="iNpcID"></param>
        /// <returns></returns>
        private static bool CheckPlayerPetExists(int iNpcID)
        {
            return WL.InGamePlayer.IsFNpcExists((ushort)iNpcID);
        }

        /// <summary>
        /// 判斷旅社裡面有沒有含有某船員
        /// </summary>
        /// <param name="iNpcID"></param>
        /// <returns></returns>
        private static bool CheckInnPetExists(int iNpcID)
        {
            bool bObj = false;

            // Missing managers make the check report false. For NoInnPet, HandleCheckCondition
            // negates that into true.
            if (WL.GameManager == null) return bObj;
            if (WL.GameManager.INNManager == null) return bObj;

            return WL.GameManager.INNManager.CheckPetExist(iNpcID);
        }

        private static bool CheckCampPetExists(int iNpcID)
        {
            bool bObj = false;

            if (CUtensilManage.Instance == null) return bObj;
            return CUtensilManage.Instance.CheckCampPetExist(iNpcID);
        }

        /// <summary>
        /// 判斷玩家是否正在使用指定的交通工具
        /// </summary>
        /// <param name="iTrafficID"></param>
        /// <returns></returns>
        private static bool CheckPlayerTraffic(int iTrafficID)
        {
            return WL.InGamePlayer.TrafficID.Equals((ushort)iTrafficID);
        }

        /// <summary>
        /// 判斷玩家是否到訪過某個場景
        /// </summary>
        /// <param name="iSceneID"></param>
        /// <returns></returns>
        private static bool CheckPlayerBeenScene(int iSceneID)
        {
            // A scene counts as visited when its transfer-point mark is finished. A scene with no
            // mark (mapped to 0) fails, and logs a warning in debug builds.
            ushort wMarkID = DataMgrs.TransferPointData.SceneIDToMarkID((ushort)iSceneID);
            if (wMarkID <= 0)
            {
                if (WL.IsDebug)
                    WL.DebugLog.AddWarningLog("導航判斷場景[" + iSceneID.ToString() + "] 錯誤, 該場景ID不存在於傳送點資料內!");
                return false;
            }

            return WL.GameManager.HumManage.CheckPlayerMissionFinished(wMarkID);
        }

        /// <summary>
        /// 判斷玩家是否在指定場景
        /// </summary>
        /// <param name="iSceneID"></param>
        /// <returns></returns>
        private static bool CheckPlayerNowScene(int iSceneID)
        {
            return WL.InGamePlayer.SceneNum.Equals((ushort)iSceneID);
        }

        /// <summary>
        /// 判斷玩家有沒有家具
        /// </summary>
        /// <param name="iFurID"></param>
        /// <returns></returns>
        private static bool CheckPlayerFurExists(int iFurID)
        {
            return false;
        }

        
        
        /// <summary>
        /// 建立判斷條件所需的附加物件, 成功為True, 不支援建立則為False
        /// </summary>
        /// <param name="eType"></param>
        /// <returns></returns>
        public static bool DoCreateConditionContain(E_GuideConditionType eType, out IFmtStringTrans outContain)
        {
            // Every target-ID condition type shares CVender_TarID, while Lv, Gold and Money get an
            // RIntValueJudge starting at 0 with Bigger. For None or any unlisted type, outContain
            // stays null and the method returns false.
            outContain = null;

            switch (eType)
            {
                case E_GuideConditionType.Mark:
                    outContain = new CCond_Mark();
                    break;

                case E_GuideConditionType.Item:
                    outContain = new CCond_Item();
                    break;

                case E_GuideConditionType.Lv:
                    outContain = new RIntValueJudge(0, E_ValueCompareType.Bigger );
                    break;

                case E_GuideConditionType.NonePet:
                    outContain = new CVender_TarID();
                    break;

                case E_GuideConditionType.Pet:
                    outContain = new CVender_TarID();
                    break;

                case E_GuideConditionType.Traffic:
                    outContain = new CVender_TarID();
                    break;

                case E_GuideConditionType.Fur:
                    outContain = new CVender_TarID();
                    break;

                case E_GuideConditionType.Gold:
                    outContain = new RIntValueJudge(0, E_ValueCompareType.Bigger);
                    break;

                case E_GuideConditionType.Money:
                    outContain = new RIntValueJudge(0, E_ValueCompareType.Bigger);
                    break;

                case E_GuideConditionType.BeenScene:
                    outContain = new CVender_TarID();
                    break;

                case E_GuideConditionType.NotNowScene:
                    outContain = new CVender_TarID();
                    break;

                case E_GuideConditionType.NowScene:
                    outContain = new CVender_TarID();
                    break;

                case E_GuideConditionType.InnPet:
                    outContain = new CVender_TarID();
                    break;

                case E_GuideConditionType.CampPet:
                    outContain = new CVender_TarID();
                    break;

                case E_GuideConditionType.NoInnPet:
                    outContain = new CVender_TarID();
                    break;

                case E_GuideConditionType.NoCampPet:
                    outContain = new CVender_TarID();
                    break;

                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// 建立判斷結果所需的附加物件, 成功為True, 不支援建立則為False
        /// </summary>
        /// <param name="eType"></param>
        /// <param name="outContain"></param>
        /// <returns></returns>
        public static bool DoCreateResultContain(E_GuideResultType eType, out IFmtStringTrans outContain)
        {
            // Both string results start with default text, MarkDesc carries a target mark ID, and
            // GuidePoint and AskChangePet get their own container types. Unlisted types return
            // false with a null outContain.
            outContain = null;

            switch (eType)
            {
                case E_GuideResultType.ShowOnUI:
                    outContain = new RResu_Str( "新任務" );
                    break;

                case E_GuideResultType.MarkDesc:
                    outContain = new CVender_TarID();
                    break;

                case E_GuideResultType.ChangeUIDesc:
                    outContain = new RResu_Str("點擊導航");
                    break;

                case E_GuideResultType.GuidePoint:
                    outContain = new RResu_Guide();
                    break;

                case E_GuideResultType.AskChangePet:
                    outContain = new RResu_AskChangePet();
                    break;

                default:
                    return false;
            }

            return true;
        }



        /// <summary>
        /// 對導航的條件判斷
        /// </summary>
        /// <param name="rCdn"></param>
        /// <param name="eChkType"></param>
        /// <returns></returns>
        public static E_BOOL HandleCheckCondition( RGuideCondition rCdn, E_GuideConditionType eChkType = E_GuideConditionType.None )
        {
            // UNCHECK means "not evaluated": there is no in-game player, the condition is not of
            // the requested type, or the type is unknown. Callers such as
            // HandleCheckConditionGroup treat it differently from FALSE.
            if (!WL.InGamePlayer)
                return E_BOOL.UNCHECK;

            // With the default None, every condition type is evaluated. Any other value restricts
            // evaluation to that single type.
            if ( eChkType != E_GuideConditionType.None &&
                 rCdn.CondType != eChkType)
                return E_BOOL.UNCHECK;

            int iVar = 0;
            // Only CVender_TarID containers supply a target ID. Conditions using other containers
            // leave iVar at 0.
            if (rCdn.Contain is CVender_TarID)
                iVar = ((CVender_TarID)rCdn.Contain).TargetID;

            bool bRet = false;
            // The casts below rely on Contain being the class DoCreateConditionContain pairs with
            // each type. For example, a Mark condition must hold a CCond_Mark.
            switch (rCdn.CondType)
            {
                case E_GuideConditionType.Mark:
                    bRet = CheckPlayerMission((CCond_Mark)rCdn.Contain);
                    break;

                case E_GuideConditionType.Item:
                    bRet = CheckPlayerItem((CCond_Item)rCdn.Contain);
                    break;

                case E_GuideConditionType.Lv:
                    bRet = CheckPlayerVal(rCdn.CondType, (RIntValueJudge)rCdn.Contain );
                    break;

                // The negative types (NonePet, NotNowScene, NoInnPet, NoCampPet) invert the result
                // of the matching positive helper.
                case E_GuideConditionType.NonePet:
                    bRet = !CheckPlayerPetExists( iVar );
                    break;

                case E_GuideConditionType.Pet:
                    bRet = CheckPlayerPetExists( iVar );
                    break;

                case E_GuideConditionType.Traffic:
                    bRet = CheckPlayerTraffic( iVar );
                    break;

                case E_GuideConditionType.Fur:
                    bRet = CheckPlayerFurExists( iVar );
                    break;

                case E_GuideConditionType.Gold:
                    bRet = CheckPlayerVal(rCdn.CondType, (RIntValueJudge)rCdn.Contain);
                    break;

                case E_GuideConditionType.Money:
                    bRet = CheckPlayerVal(rCdn.CondType, (RIntValueJudge)rCdn.Contain);
                    break;

                case E_GuideConditionType.BeenScene:
                    bRet = CheckPlayerBeenScene(iVar);
                    break;

                case E_GuideConditionType.NotNowScene:
                    bRet = !CheckPlayerNowScene(iVar);
                    break;

                case E_GuideConditionType.NowScene:
                    bRet = CheckPlayerNowScene(iVar);
                    break;

                case E_GuideConditionType.InnPet:
                    bRet = CheckInnPetExists(iVar);
                    break;

                case E_GuideConditionType.CampPet:
                    bRet = CheckCampPetExists(iVar);
                    break;

                case E_GuideConditionType.NoInnPet:
                    bRet = !CheckInnPetExists(iVar);
                    break;

                case E_GuideConditionType.NoCampPet:
                    bRet = !CheckCampPetExists(iVar);
                    break;

                default:
                    return E_BOOL.UNCHECK;
            }

            return bRet ? E_BOOL.TRUE : E_BOOL.FALSE;
        }

        /// <summary>
        /// 對某結果群組之所有判斷符合與否與狀態
        /// </summary>
        /// <param name="cData"></param>
        /// <param name="iGroupIndex"></param>
        /// <returns></returns>
        public static bool HandleCheckConditionGroup(COneGuideData cData, int iGroupIndex)
        {
            // Only an explicit FALSE fails the group. UNCHECK counts as passing, every condition
            // is evaluated without stopping early, and a group without conditions passes.
            if (cData == null)
                return false;

            bool bResu = true;
            RGuideCondition[] arr = cData.GetGroupConditions(iGroupIndex);

            if (arr == null ||
                arr.Length <= 0) return true; //沒有條件

            for (int i = 0; i < arr.Length; ++i)
            {
                if (HandleCheckCondition(arr[i]) == E_BOOL.FALSE)
                    bResu = false;
            }

            return bResu;
        }


        


        /// <summary>
        /// 取得玩家的任務描述
        /// </summary>
        /// <param name="wMarkID"></param>
        /// <param name="bWithMinAvailableStep">任務描述不存在時, 帶出該ID最小可使用的描述内容</param>
        /// <returns></returns>
        public static string GetPlayerMissionDesc(ushort wMarkID, bool bWithMinAvailableStep = false )
        {
            // Returns null when the managers are missing or the player has no such mission.
            // Otherwise it looks up step descriptions starting from the player's current progress.
            if (!WL.GameManager ||
                !WL.GameManager.HumManage)
                return null;

            //檢查任務進度包括： 是否有該進度, 任務是否為完成
            int iMiss = WL.GameManager.HumManage.FindMission(wMarkID);
            if (iMiss <= 0)
                return null;

            int iMissStep = WL.InGamePlayer.Mission[iMiss].Quantity;
            int iCheckCount = 0;
            string strDesc = null;
            //依序由進度值遞減, 直到找到可用的描述文字(文字存在但不為空)
            for (; iMissStep > 0; iMissStep--)//依序由進度值遞減
            {
                // Without bWithMinAvailableStep, only the current step is tried. With it, lower
                // steps are tried one by one, at most 99 lookups. For example, if step 5 is empty
                // and step 4 has text, step 4's text is returned.
                if ((++iCheckCount) > 99) break;
                strDesc = DataMgrs.MarkData.GetMarkStepDesc(wMarkID, (byte)iMissStep);
                if (!string.IsNullOrEmpty(strDesc)) //文字存在但不為空
                    break;

                //到此代表 描述文字不存在 或為 空
                if (!bWithMinAvailableStep)
                    break;
            }

            //仍找不到描述時, 改取進度99的描述
            if (bWithMinAvailableStep && string.IsNullOrEmpty(strDesc))
            {
                // When no step from the current one down to 1 has text, step 99's description is
                // used as the last source.
                iMissStep = 99;
                strDesc = DataMgrs.MarkData.GetMarkStepDesc(wMarkID, (byte)iMissStep);
            }

            return strDesc;
        }

        /// <summary>
        /// 比對兩個結果的類型是否相同(也視為相同)
        /// </summary>
        /// <param name="cObj"></param>
        /// <param name="rResu"></param>
        /// <returns></returns>
        public static bool CompareDescResu(COneMissionGuideCtrl cObj, RGuideResult rResu)
        {
            // An empty current description accepts any result, and so does an identical type. A
            // current MarkDesc also accepts a ChangeUIDesc, but a current ChangeUIDesc does not
            // accept a MarkDesc.
            if (cObj.Curr_DescType == E_GuideResultType.None)
                return true;

            if (cObj.Curr_DescType == rResu.ResuType)
                return true;

            if (rResu.ResuType == E_GuideResultType.ChangeUIDesc &&
                cObj.Curr_DescType == E_GuideResultType.MarkDesc)
                return true;

            return false;
        }

        /// <summary>
        /// 取得導航描述
        /// </summary>
        /// <param name="rResu"></param>
        /// <returns></returns>
        public static string GetGuideDescription( RGuideResult rResu )
        {
            string strDesc = null;

            // Only ChangeUIDesc, simplified after reading, and MarkDesc, using the lowest-step
            // fallback, produce text. Every other type, and any empty lookup, ends with the fixed
            // default string.
            switch (rResu.ResuType)
            {
                case E_GuideResultType.ChangeUIDesc:
                    strDesc = ((RResu_Str)rResu.Contain).DoGetMainStr();
                    GBig5Fun.Instance.TryToSimplified(ref strDesc);
                    break;

                case E_GuideResultType.MarkDesc:
                    strDesc = GetPlayerMissionDesc((ushort)((CVender_TarID)rResu.Contain).TargetID, true);
                    break;
            }

            if (string.IsNullOrEmpty(strDesc) )
                strDesc = "点击导航";

            return strDesc;
        }

        /// <summary>
        /// 由 導航結果 建立可被點擊執行的物件
        /// </summary>
        /// <param name="rSrc"></param>
        /// <returns></returns>
        public static bool CreateGuideClickDo(RGuideResult rSrc, out CGuideClickDo cOut)
        {
            // Only GuidePoint and AskChangePet are supported, and every other type throws. The
            // method therefore never returns false, and COneMissionGuideCtrl.GetCurrentClickDo
            // filters its results by type before calling it.
            switch (rSrc.ResuType)
            {
                case E_GuideResultType.GuidePoint:
                    cOut = CGuideClickToMap.Create(rSrc); break;

                case E_GuideResultType.AskChangePet:
                    cOut = CGuideDoConfirmChangePet.Create(rSrc); break;

                default:
                    throw new System.Exception("建立點擊物件失敗! 尚未定義的點擊執行種類 " + rSrc.ResuType.ToString()  );
            }

            return true;
        }

        #region RGuideResult TO DO MEMBERS
        /// <summary>
        /// 由 導航結果 取得顯示標題
        /// 如果結果不為符合或不存在 則為 null
        /// </summary>
        /// <param name="rSrc"></param>
        /// <returns></returns>
        public static string GetResult_ShowTitle(RGuideResult rSrc)
        {
            // Reads the main string of a ShowOnUI result. Every other type gives null.
            if (rSrc.ResuType == E_GuideResultType.ShowOnUI)
                return ((RResu_Str)rSrc.Contain).DoGetMainStr();

            return null;
        }

        /// <summary>
        /// 由 導航結果 取得引導指南位置
        /// 如果結果不為符合或不存在 則為 Zero
        /// </summary>
        /// <param name="rSrc"></param>
        /// <returns></returns>
        public static Vector3 GetResult_GuidePoint(RGuideResult rSrc)
        {
            // Reads the target info of a GuidePoint result. Every other type gives Vector3.zero.
            if (rSrc.ResuType == E_GuideResultType.GuidePoint)
                return ((RResu_Guide)rSrc.Contain).DoGetTargetInfo();

            return Vector3.zero;
        }
        #endregion RGuideResult TO DO MEMBERS





        /// <summary>
        /// One scene in the link tree. LinkLv is its distance in links from the root, and Parent
        /// points one step closer to the root.
        /// </summary>
        private class CSceneNode
        {
            internal ushort MyID;
            internal int LinkLv;
            internal CSceneNode Parent;
            internal List<CSceneNode> Childs = new List<CSceneNode>();

            /// <summary>
            /// Registration with the tree happens inside the constructor. A node with ID 0, or one
            /// deeper than the tree's current AllowMaxLoop, returns early with MyID left at 0, is
            /// never registered, and is later rejected by Contain.
            /// </summary>
            internal CSceneNode(CSceneLinkTree cMng, ushort wMeID, CSceneNode cParent, int iLv)
            {
                if (wMeID <= 0)
                    return;
                if (iLv > cMng.AllowMaxLoop)
                    return;

                this.MyID = wMeID;
                this.Parent = cParent;
                this.LinkLv = iLv;

                cMng.DoAddNode(this);
            }
            ~CSceneNode()
            {
                this.Parent = null;
                this.Childs.Clear();
                this.Childs = null;
            }

            /// <summary>
            /// Creates every linked scene as a direct child first, then recurses into each kept
            /// child in order. Search is depth-first, and each deeper call sees the depth limit
            /// lowered by any earlier hit on the target.
            /// </summary>
            internal void BuildAllChilds( CSceneLinkTree cMng )
            {
                Cplayer cPlay = WL.InGamePlayer;

                List<ushort> wLinkIDs = DataMgrs.EveDoorLinkData.GetLinkSceneID( this.MyID );
                if (wLinkIDs != null &&
                    wLinkIDs.Count > 0)
                {
                    for (int i = 0; i < wLinkIDs.Count; ++i)
                    {
                        CSceneNode cNode = new CSceneNode(cMng, wLinkIDs[i], this, (this.LinkLv + 1) );

                        //如果玩家在陸地上..則不添加空島的ChildNode
                        if (cNode.MyID == 58001 ||
                            cNode.MyID == 58002)
                        {
                            // The two listed scene IDs are dropped as children only when a player
                            // exists, is not travelling by Sky, and is not already in either of
                            // those scenes.
                            if (cPlay != null &&
                                cPlay.TrafficWayKind != E_TrafficWay.Sky &&
                                cPlay.SceneNum != 58001 &&
                                cPlay.SceneNum != 58002)
                            {
                                cNode = null;
                                continue;
                            }
                        }

                        //只有鏈結樹中登記的就是此節點時才添加, 否則不執行添加
                        if (cMng.Contain(cNode))
                        {
                            // A child is kept only if it is the node the tree holds for its ID. A
                            // scene already reached at the same or a shallower level makes the new
                            // node unregistered, so it is dropped.
                            this.Childs.Add(cNode);
                        }
                        else
                        {
                            cNode = null;
                        }
                    }//for (int i
                }

                // Recursing after all siblings are created means siblings are registered before
                // any of their descendants.
                if (this.Childs.Count > 0)
                {
                    for (int i = 0; i < this.Childs.Count; ++i)
                    {
                        this.Childs[i].BuildAllChilds(cMng);
                    }
                }
            }

            /// <summary>
            /// Called by DoAddNode when a shallower path to the same scene replaces this child.
            /// </summary>
            internal void RemoveChild(CSceneNode cChild)
            {
                this.Childs.Remove(cChild);
                cChild = null;
            }
        }//CSceneNode



        /// <summary>
        /// Builds and holds the scene link tree between a start (root) scene and a stop scene. The
        /// constructor performs the whole build.
        /// </summary>
        private class CSceneLinkTree
        {
            private CSceneNode m_cFirst = null;
            private int m_iCurrMaxLv = 0;
            /// <summary>
            /// Stop-scene node with the lowest LinkLv seen so far. OutputPathList traces back from
            /// it.
            /// </summary>
            private CSceneNode m_cMinLvDestNode = null;

            /// <summary>
            /// Scene ID to the node currently registered for that scene, which is the shallowest
            /// one found.
            /// </summary>
            private Dictionary<ushort, CSceneNode> m_tTreeMap = new Dictionary<ushort, CSceneNode>();
            /// <summary>
            /// Depth limit for new nodes. It starts at 20 and drops to the stop scene's level as
            /// soon as that scene is reached, so deeper branches are not expanded.
            /// </summary>
            private int m_iAllowMaxLoop = 20;
            private Vector3 m_v3Start = Vector3.zero, m_v3Stop = Vector3.zero;

            internal CSceneLinkTree( Vector3 v3Start, Vector3 v3Stop )
            {
                if (DataMgrs.EveDoorLinkData == null ||
                    DataMgrs.EveDoorLinkData.DataMap.Count <= 0)
                    throw new System.Exception("場景連結資料尚未初始化!");

                // Scene ID 0 or below in the start vector's z is rejected, because it could never
                // be registered as the root.
                if (v3Start.z <= 0.0f)
                    throw new System.Exception("鏈結樹 起始場景ID錯誤!");

                this.m_tTreeMap.Clear();

                this.m_v3Start = v3Start;
                this.m_v3Stop = v3Stop;
                this.m_iCurrMaxLv = 0;
                // The root gets level 0 and no parent. Since later nodes have levels of 1 or more,
                // DoAddNode never replaces the root, so the Parent it dereferences is never null.
                this.m_cFirst = new CSceneNode( this, this.StartSceneID, null, 0 );

                //開始將符合有關的子節點全數建立
                //生成路徑會成為遞回呼叫
                this.m_cFirst.BuildAllChilds(this);
            }

            internal CSceneNode First { get { return this.m_cFirst; } }

            internal ushort StartSceneID { get { return (ushort)m_v3Start.z; } }
            internal ushort StopSceneID { get { return (ushort)m_v3Stop.z; } }

            internal int CurrMaxLv { get { return this.m_iCurrMaxLv; } }
            internal int AllowMaxLoop { get { return this.m_iAllowMaxLoop; } }

            internal int NodesCount
            {
                get { return this.m_tTreeMap == null ? 0 : this.m_tTreeMap.Count; }
            }

            ~CSceneLinkTree()
            {
                this.m_tTreeMap.Clear();
            }

            internal bool Contain( ushort wNodeID )
            {
                if (wNodeID <= 0)
                    return false;

                if (this.m_tTreeMap == null)
                    return false;

                return this.m_tTreeMap.ContainsKey(wNodeID);
            }

            /// <summary>
            /// Compares by reference, not just by ID. This lets BuildAllChilds tell the registered
            /// node for a scene apart from a duplicate built on another path.
            /// </summary>
            internal bool Contain(CSceneNode cNode)
            {
                if (cNode == null || cNode.MyID <= 0)
                    return false;

                if (this.m_tTreeMap == null)
                    return false;

                if ( this.m_tTreeMap.Count <= 0 ||
                     !this.m_tTreeMap.ContainsKey( cNode.MyID ) )
                    return false;

                return this.m_tTreeMap[ cNode.MyID ] == cNode;
            }

            internal void DoAddNode( CSceneNode cOne )
            {
                if (this.m_tTreeMap == null)
                    return;

                //如果比原本已經有的 LinkLv 還低 則取代之
                //原本的節點會從其父節點中移除
                if (!this.m_tTreeMap.ContainsKey( cOne.MyID ) )
                {
                    this.m_tTreeMap.Add(cOne.MyID, cOne);
                }
                else
                {
                    // Only a strictly lower level replaces a node. For example, an existing level
                    // 4 node is swapped for a new level 2 one and detached from its old parent,
                    // while a new level 4 node is ignored.
                    if (this.m_tTreeMap[cOne.MyID].LinkLv > cOne.LinkLv )
                    {
                        this.m_tTreeMap[cOne.MyID].Parent.RemoveChild( this.m_tTreeMap[cOne.MyID] );
                        this.m_tTreeMap[cOne.MyID] = cOne;
                    }
                }

                //記錄目前最大樹幹深度
                if (cOne.LinkLv > this.m_iCurrMaxLv)
                    this.m_iCurrMaxLv = cOne.LinkLv;

                //如果遇到目標 則紀錄其深度
                //並且設定好遞迴臨界層級
                if (cOne.MyID == this.StopSceneID)
                {
                    // For example, finding the stop scene at level 3 lowers the limit from 20 to
                    // 3, and nodes at level 4 or deeper are no longer registered.
                    if (cOne.LinkLv < this.m_iAllowMaxLoop)
                        this.m_iAllowMaxLoop = cOne.LinkLv;

                    if (this.m_cMinLvDestNode == null ||
                        this.m_cMinLvDestNode.LinkLv > cOne.LinkLv)
                        this.m_cMinLvDestNode = cOne;
                }
            }

            /// <summary>
            /// Returns null when the stop scene was never reached. Otherwise the list runs from the
            /// stop scene up to the root, one entry per scene, with the scene ID in z.
            /// </summary>
            internal List<Vector3> OutputPathList()
            {
                if (this.m_cMinLvDestNode == null)
                    return null;

                List<Vector3> tList = new List<Vector3>();

                CSceneNode cNode = this.m_cMinLvDestNode;
                int iCount = 0;
                // The walk ends at the root, which has no parent, or after AllowMaxLoop steps. The
                // node it stops on is appended after the loop.
                while ( cNode.Parent != null )
                {
                    tList.Add( new Vector3(0.0f, 0.0f, (float)cNode.MyID));
                    cNode = cNode.Parent;

                    if ((++iCount) > this.AllowMaxLoop )
                        break;
                }
                //添上最後一個節點為第一個資料
                tList.Add(new Vector3(0.0f, 0.0f, (float)cNode.MyID));

                //找出每一個使用場景連結
                //由源頭依序到結束
                TPoint tPosv, tPosSrc = new TPoint(m_v3Start.x, m_v3Start.y);
                ushort wDest, wSrc = 0;
                // Pairs are visited from the root end toward the stop end, with tPosSrc carried
                // between FindLinkPos calls by ref. Each found position is written into the entry
                // nearer the stop scene. In non-debug builds, an entry whose link is not found
                // keeps x and y at 0.
                for (int i = (tList.Count - 1); i > 0; --i)
                {
                    wDest = (ushort)tList[i - 1].z;
                    wSrc = (ushort)tList[i].z;

                    if (DataMgrs.EveDoorLinkData.FindLinkPos(wSrc, wDest, ref tPosSrc, out tPosv ) )
                    {
                        tList[i - 1] = new Vector3((float)tPosv.x, (float)tPosv.y, (float)wDest);
                    }
                    else
                    {
                        if (WL.IsDebug)
                            throw new System.Exception(string.Format("找不到從場景{0:D}到{1:D}的進出點位置!",
                                                                        wDest,
                                                                        wSrc));
                    }
                }//for (int i

                //最後一筆資料改用起始位置
                if (tList.Count > 0)
                {
                    // The root entry takes the x and y of the start vector given to the
                    // constructor.
                    tList[tList.Count - 1] = new Vector3(m_v3Start.x, m_v3Start.y, tList[tList.Count - 1].z);
                }

                return tList;
            }
        }//CSceneLinkTree
        /// <summary>
        /// 搜尋並取得導航場景清單
        /// </summary>
        /// <param name="v3Src"></param>
        /// <param name="v3Dest"></param>
        /// <returns></returns>
        public static List<Vector3> FindGuidePath( Vector3 v3Src, Vector3 v3Dest )
        {
            // The z of each argument is the scene ID, and x and y are a position.
            ushort wSrcID = (ushort)v3Src.z;

            try
            {
                // The roles are swapped here: the destination becomes the tree's root and the
                // source becomes its stop scene. The output list therefore begins at the source
                // scene and ends at the destination, carrying the destination's own x and y.
                CSceneLinkTree cLinkTree = new CSceneLinkTree(v3Dest, v3Src);

                if (WL.IsDeveLogGuidePath)
                {
                    WL.DebugLog.AddLog("鏈接樹總層次=" + cLinkTree.CurrMaxLv +
                                    ", 最佳遞回層次=" + cLinkTree.AllowMaxLoop +
                                    ", 總場景數=" + cLinkTree.NodesCount);
                }

                // A source scene not reached from the destination shows a short on-screen message
                // and yields no path.
                if (!cLinkTree.Contain(wSrcID))
                {
                    AC_shortMsgForm.showMsg("请先搭乘交通工具到航海大地图才能进行导引", 1.0f);
                    return null;
                }

                List<Vector3> tList = cLinkTree.OutputPathList();

                return tList;
            }
            catch (System.Exception err)
            {
                // Any exception, including missing link data or a destination scene ID of 0 or
                // below, is logged with its stack trace, and the method returns null.
                WL.DebugLog.AddErrLog("搜尋導航場景錯誤! 原因: " + err.Message + " ,來源: " + err.StackTrace );
            }

            return null;
        }
    }
}
