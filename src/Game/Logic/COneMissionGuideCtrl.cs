/*
 * Tracks the display state of one guide task built from a COneGuideData record. DoInit has to run
 * first: it stores the record, sets the default title, creates the per-group visibility map and
 * the click-group list, and seeds one false flag for each result group. After that, SetShowDesc,
 * SetVisible and ClearVisible switch those flags, and the Visible, Curr_Desc and Curr_DescType
 * properties read them back. AddClickDo collects group indices, and GetCurrentClickDo turns the
 * clickable results of those groups into CGuideClickDo objects through gGuideMethods. OnDestroy
 * empties the containers and drops the data.
 */
namespace Game.Logic
{
    using System.Collections;
    using System.Collections.Generic;
    using Game.Type;
    using Game.Data;
    using Game.Utility;
    using Game.Const;
    using UnityEngine;

    public class COneMissionGuideCtrl : CBaseClientObj
    {
        /// <summary>
        /// Null until DoInit runs. HasData also requires the record's ID to be above 0, so a record
        /// with ID 0 counts as no data.
        /// </summary>
        private COneGuideData m_cData = null;

        /// <summary>
        /// Index of the group currently shown through SetVisible. 0 means none, since every
        /// accepted group index is greater than 0.
        /// </summary>
        private int m_iShowGrpIdx = 0;
        /// <summary>
        /// Group indices whose results GetCurrentClickDo collects. AddClickDo keeps each index at
        /// most once, in insertion order.
        /// </summary>
        private List<int> m_tClickGrpList = null;
        /// <summary>
        /// One visibility flag per result group of the data. The keys are fixed by InitGroupResult,
        /// and every setter ignores group indices that are not already keys.
        /// </summary>
        private Dictionary<int, bool> m_tGrpResuMap = null;

        private string m_strTitle = string.Empty;

        public COneMissionGuideCtrl() : base()
        {
        }

        #region PROPERTYS
        /// <summary>
        /// 取得此導航任務ID
        /// </summary>
        public int FlowID
        {
            get
            {
                if (this.HasData == true)
                    return this.m_cData.ID;
                else
                    return 0;
            }
        }

        private Dictionary<int, bool> FGrpResult
        {
            get { return this.m_tGrpResuMap; }
        }

        /// <summary>
        /// 展示狀態中 表示是什麼原因而有此展示狀態的 結果/全ID (ChangeUI,MarkDesc)
        /// </summary>
        private RGuideResult FrdDescFrom
        { get; set; }

        public string Title { get { return m_strTitle; } }

        /// <summary>
        /// 目前顯示中的群組是否為可見狀態
        /// </summary>
        public bool Visible
        {
            get { return GetVisible(); }
        }

        /// <summary>
        /// Gathers the results of every registered click group, in list order and then result
        /// order, and keeps only those whose ResuType appears in
        /// gGameSysConst.C_AllGuideClickTypes. It returns null when there is no data, no click
        /// group, or no matching result. Otherwise it returns one CGuideClickDo per kept result.
        /// </summary>
        public CGuideClickDo[] GetCurrentClickDo()
        {
            if (!this.HasData)
                return null;

            if (this.FClickResuGrpList == null ||
                this.FClickResuGrpList.Count <= 0)
                return null;

            List<RGuideResult> tResuList = new List<RGuideResult>();

            RGuideResult[] arrResuOfGrp = null;
            ArrayList tCheckTypeList = new ArrayList(gGameSysConst.C_AllGuideClickTypes);

            for (int i = 0; i < this.FClickResuGrpList.Count; ++i)
            {
                arrResuOfGrp = this.m_cData.GetGroupResults(this.FClickResuGrpList[i]);
                if (arrResuOfGrp == null ||
                    arrResuOfGrp.Length <= 0)
                    continue;

                for (int r = 0; r < arrResuOfGrp.Length; ++r)
                {
                    if (tCheckTypeList.Contains(arrResuOfGrp[r].ResuType))
                    {
                        tResuList.Add(arrResuOfGrp[r]);
                    }
                }//for (int r
            }

            if (tResuList.Count <= 0)
                return null;

            List<CGuideClickDo> tOutList = new List<CGuideClickDo>();
            CGuideClickDo cOneDo = null;

            for (int i = 0; i < tResuList.Count; ++i)
            {
                // CreateGuideClickDo either returns true or throws, so every result kept by the
                // type filter must be of a type it can build.
                if (gGuideMethods.CreateGuideClickDo(tResuList[i], out cOneDo) == true)
                {
                    tOutList.Add(cOneDo);
                }
            }//for (int i

            return tOutList.ToArray();
        }

        /// <summary>
        /// 取得是否為有效資料
        /// </summary>
        internal bool HasData
        {
            get
            {
                return this.m_cData != null &&
                       this.m_cData.ID > 0;
            }
        }

        /// <summary>
        /// 取得任務資料
        /// </summary>
        internal COneGuideData Data
        {
            get
            {
                if (!this.HasData)
                    return null;

                return this.m_cData;
            }
        }

        /// <summary>
        /// 取得目前顯示用的 描述
        /// </summary>
        public string Curr_Desc
        {
            get { return gGuideMethods.GetGuideDescription(this.FrdDescFrom); }
        }

        /// <summary>
        /// 取得目前顯示描述的類型, 當結果為空時 ==> None
        /// </summary>
        public E_GuideResultType Curr_DescType
        {
            get { return FrdDescFrom.ResuType; }
        }
        #endregion//PROPERTYS

        /// <summary>
        /// Throws on a null record. Calling it again replaces both containers, which discards
        /// earlier visibility flags and click groups. When the record's ID is 0 or less,
        /// InitGroupResult adds nothing and the map stays empty.
        /// </summary>
        internal void DoInit(COneGuideData cData)
        {
            if (cData == null)
                throw new System.Exception("導航載入了無效的資料(COneGuideData)?");

            this.m_cData = cData;
            // The hard-coded default title goes through the same simplification step as titles set
            // later with SetShowTitle.
            this.m_strTitle = "新任务";
            GBig5Fun.Instance.TryToSimplified(ref this.m_strTitle);
            this.m_tGrpResuMap = new Dictionary<int, bool>();
            this.m_tClickGrpList = new List<int>();
            this.InitGroupResult();
        }

        /// <summary>
        /// 當此物件將要被刪除時, 會自動觸發
        /// </summary>
        protected override void OnDestroy()
        {
            // Containers are cleared before their references are dropped, so any other holder of
            // the same instances also sees them empty.
            if (this.m_tGrpResuMap != null) this.m_tGrpResuMap.Clear();
            if (this.m_tClickGrpList != null) this.m_tClickGrpList.Clear();
            this.m_cData = null;
            this.m_tGrpResuMap = null;
            this.m_tClickGrpList = null;
        }


        /// <summary>
        /// 初始化群組結果字典, 將所有的 Visible 設置為 false
        /// </summary>
        private void InitGroupResult()
        {
            // Several results can share a GrpIdx. They collapse into a single key, so the map
            // holds one entry per distinct group, all false.
            if (!this.HasData)
                return;

            for (int i = 0; i < this.Data.ResultList.Count; ++i)
            {
                if (!this.FGrpResult.ContainsKey(this.Data.ResultList[i].GrpIdx))
                {
                    this.FGrpResult.Add(this.Data.ResultList[i].GrpIdx, false);
                }
                else
                {
                    this.FGrpResult[this.Data.ResultList[i].GrpIdx] = false;
                }
            }
        }

        /// <summary>
        /// 取得導航資料 在目前回合是否為可見狀態
        /// </summary>
        /// <returns></returns>
        private bool GetVisible()
        {
            // Only the group chosen through SetVisible is consulted. For example, with
            // m_iShowGrpIdx at 0, or at an index with no key, Visible is false even when
            // SetShowDesc has set another group's flag to true.
            if (this.m_iShowGrpIdx <= 0)
                return false;

            if (!this.FGrpResult.ContainsKey(this.m_iShowGrpIdx))
                return false;

            return this.FGrpResult[this.m_iShowGrpIdx];
        }

        /// <summary>
        /// 確定目前導航中, 是否含有指定的結果群組
        /// </summary>
        /// <param name="iGroupIdx"></param>
        /// <returns></returns>
        internal bool HasGroup(int iGroupIdx)
        {
            // Returns false on an empty or missing map and for indices 0 or below, which are never
            // keys.
            if (this.FGrpResult == null ||
                this.FGrpResult.Count <= 0)
                return false;

            if (iGroupIdx <= 0)
                return false;

            return this.FGrpResult.ContainsKey(iGroupIdx);
        }

        /// <summary>
        /// 設定任務導航 標題 (描述, 自動轉為簡體)
        /// </summary>
        /// <param name="strTitle"></param>
        internal void SetShowTitle(string strTitle)
        {
            this.m_strTitle = strTitle;
            GBig5Fun.Instance.TryToSimplified(ref this.m_strTitle);
        }

        internal void ClearShowDesc()
        {
            // Resets the source to a default RGuideResult. Curr_Desc then falls back to
            // gGuideMethods' default text, because GetGuideDescription handles only ChangeUIDesc
            // and MarkDesc.
            this.FrdDescFrom = new RGuideResult();
        }

        /// <summary>
        /// 設定任務導航 目前是該導航群組顯示 描述 的時候
        /// </summary>
        /// <param name="rResu"></param>
        internal void SetShowDesc(RGuideResult rResu)
        {
            // Results whose group has no key are ignored entirely, and FrdDescFrom is left
            // unchanged. Example: the current description comes from group 2 and a different
            // result from group 3 arrives, so group 2 becomes false, group 3 becomes true, and
            // FrdDescFrom becomes the new result.
            if (!this.FGrpResult.ContainsKey(rResu.GrpIdx))
                return;

            // The new group is marked visible after the previous description's group is cleared,
            // so a result in the same group stays visible.

            //當此結果不是之前的時候...代表資訊更新了...重置
            if (!this.FrdDescFrom.Equals(rResu))
            {
                if (this.FrdDescFrom.GrpIdx > 0)
                {
                    if (this.FGrpResult.ContainsKey(this.FrdDescFrom.GrpIdx))
                        this.FGrpResult[this.FrdDescFrom.GrpIdx] = false;//把之前資訊結果顯現給清除!!
                }
                this.FrdDescFrom = rResu;
            }
            this.FGrpResult[rResu.GrpIdx] = true;
        }

        internal void ClearVisible()
        {
            // Only the flag of the group chosen through SetVisible is cleared. Flags set to true
            // by SetShowDesc for other groups stay as they are.
            if (this.m_iShowGrpIdx != 0 &&
                this.FGrpResult.ContainsKey(this.m_iShowGrpIdx))
                this.FGrpResult[m_iShowGrpIdx] = false;

            this.m_iShowGrpIdx = 0;
        }
        internal void SetVisible(int iGroupIndex, bool bVal)
        {
            if (iGroupIndex <= 0)
                return;

            if (!this.FGrpResult.ContainsKey(iGroupIndex))
                return;

            // Passing false clears the flag but leaves m_iShowGrpIdx pointing at that group, so
            // Visible then reports false until another group is set.
            if (bVal) this.m_iShowGrpIdx = iGroupIndex;

            this.FGrpResult[iGroupIndex] = bVal;
        }



        #region ClickDo MEMBERS_
        private List<int> FClickResuGrpList
        {
            get { return this.m_tClickGrpList; }
        }

        internal void ResetClickDo()
        {
            // ResetClickDo and AddClickDo do nothing before DoInit and after OnDestroy, because
            // the list is null then.
            if (this.FClickResuGrpList == null) return;

            this.FClickResuGrpList.Clear();
        }

        internal void AddClickDo(int iGroupIndex)
        {
            if (this.FClickResuGrpList == null) return;

            if (this.FClickResuGrpList.Contains(iGroupIndex))
                return;

            this.FClickResuGrpList.Add(iGroupIndex);
        }
        #endregion//ClickDo MEMBERS_
    }
}
