/*
 * Holds one guide record: conditions and results parsed from text and grouped by an integer group
 * index. AddCondition and AddResult build typed entries from a keyword and its data string, and
 * discard unknown types or data that fail to parse. Accepted entries are appended to the list for
 * their group, and results also go into a flat list in insertion order. Lookups work per group,
 * per result type across all groups, or for the first result of a type within a group.
 */
using System;
using System.Collections.Generic;

using Game.Type;

namespace Game.Data
{
    /**
     * 單一導航資料 
     * */ 
    public class COneGuideData : IGameDataStruct
    {

        public COneGuideData(ushort wID)
        {
            ID = wID;

            FGrpCdnMap = new Dictionary<int,List<RGuideCondition>>();
            FGrpRsuMap = new Dictionary<int, List<RGuideResult>>();

            m_tResultList = new List<RGuideResult>();
        }


        /// <summary>
        /// Conditions keyed by group index; each list keeps insertion order.
        /// </summary>
        private Dictionary<int, List<RGuideCondition>> FGrpCdnMap; 
        /**
         * 分組置放的條件 群組index + List
         * */ 


        private Dictionary<int, List<RGuideResult>> FGrpRsuMap;
        /**
         * 分組置放的效果 群組index + List
         * */ 


        private List<RGuideResult> m_tResultList;

        /**
         * 每種效果 有幾個
         * */ 
        public List<RGuideResult> ResultList { get { return m_tResultList; } }
        

        #region IGameDataStruct
        public override bool Equals(object obj) { return base.Equals(obj); }

        public override int GetHashCode() { return base.GetHashCode(); }
        
        public bool Equals(IGameDataStruct dataA, IGameDataStruct dataB) { return object.Equals(dataA, dataB); }
        
        public int GetHashCode(IGameDataStruct data) { return data.GetHashCode(); }
        #endregion

        public ushort ID { get; private set; }

        ~COneGuideData()
        {
            FGrpCdnMap.Clear();
            FGrpRsuMap.Clear();
            FGrpCdnMap = null;
            FGrpRsuMap = null;
            m_tResultList = null;
        }

        /// <summary>
        /// Empties all three collections but keeps them allocated, so adding entries afterwards
        /// still works.
        /// </summary>
        public void LargeMemoryClear()
        {
            FGrpCdnMap.Clear();
            FGrpRsuMap.Clear();
            m_tResultList.Clear();
        }


        private void HandleAddCondition(RGuideCondition rData)
        {
            List<RGuideCondition> aryCond = null;
            // Gets or creates the group's list, so the first condition for a group index creates
            // its list.
            if (!FGrpCdnMap.ContainsKey(rData.GrpIdx))
            {
                aryCond = new List<RGuideCondition>();
                aryCond.Clear();

                FGrpCdnMap.Add(rData.GrpIdx, aryCond);
            }
            else
            {
                aryCond = FGrpCdnMap[rData.GrpIdx];
            }
            aryCond.Add(rData);
            
        }

        private void HandleAddResult(RGuideResult rData)
        {
            List<RGuideResult> aryResult = null;
            if (!FGrpRsuMap.ContainsKey(rData.GrpIdx))
            {
                aryResult = new List<RGuideResult>();
                aryResult.Clear();

                FGrpRsuMap.Add(rData.GrpIdx, aryResult);
            }
            else
            {
                aryResult = FGrpRsuMap[rData.GrpIdx];
            }
            aryResult.Add(rData);

            // Also appended to the flat list, so a result added to any group is found by
            // GetTypeResults.
            m_tResultList.Add(rData);
        }

        /**
         * 新增條件
         * strTypeKey 條件類型KeyWord
         * strElseConditionData 其它條件資料
         * iGroupIdx 群組idx
         * */
        internal void AddCondition(string strTypeKey, string strElseConditionData, int iGroupIdx)
        {
            RGuideCondition tConditionData = new RGuideCondition(strTypeKey, iGroupIdx);
            // A keyword that maps to None or Max is dropped silently, with no error.
            if (tConditionData.CondType == Game.Type.E_GuideConditionType.None || tConditionData.CondType == Type.E_GuideConditionType.Max) return;

            

            try
            {
                // The condition is stored only if its data string parses. A parse failure that
                // throws is rethrown with the keyword prefixed, so the line-level handler can log
                // it.
                if (tConditionData.Contain.SettingFromDataStr(strElseConditionData))
                {
                    HandleAddCondition(tConditionData);
                }
                
            }
            catch (System.Exception ex)
            {
                throw new Exception("新增條件 " + strTypeKey + " " + ex.Message);
            }
        }

        /**
         * 新增效果
         * strTypeKey 效果類型KeyWord
         * strElseResultData 其它效果資料
         * iGroupIdx 群組idx
         * */
        internal void AddResult(string strTypeKey, string strElseResultData, int iGroupIdx)
        {
            RGuideResult tResultData = new RGuideResult(strTypeKey, iGroupIdx);
            // Result types None and Max are dropped the same way as in AddCondition.
            if (tResultData.ResuType == Game.Type.E_GuideResultType.None || tResultData.ResuType == Type.E_GuideResultType.Max) return;

            

            try
            {
                if (tResultData.Contain.SettingFromDataStr(strElseResultData))
                {
                    HandleAddResult(tResultData);
                }
                
            }
            catch (System.Exception ex)
            {
                throw new Exception("新增效果 " + strTypeKey + " " + ex.Message);
            }
        }
        
        /**
         * 取得 指定群組idx 的條件列表 
         * */ 
        public RGuideCondition[] GetGroupConditions(int iGroupIdx)
        {
            // Returns null both for an unknown group and for an empty one, otherwise a new array
            // that callers may modify without affecting the stored list.
            if (!FGrpCdnMap.ContainsKey(iGroupIdx)) return null;
            List<RGuideCondition> tCdnList = FGrpCdnMap[iGroupIdx];
            if (tCdnList == null || tCdnList.Count <= 0) return null;

            return tCdnList.ToArray();
        }


        /**
         * 取得 指定群組idx 的效果列表 
         * */
        public RGuideResult[] GetGroupResults(int iGroupIdx)
        {
            if (!FGrpRsuMap.ContainsKey(iGroupIdx)) return null;
            List<RGuideResult> tRsuList = FGrpRsuMap[iGroupIdx];
            if (tRsuList == null || tRsuList.Count <= 0) return null;

            return tRsuList.ToArray();
        }

       

        /**
         * 取的指定效果形式
         * */ 
        public RGuideResult[] GetTypeResults(Game.Type.E_GuideResultType[] eTypes)
        {
            // Returns null when there are no results at all, but an empty array when results exist
            // and none match the requested types.
            if (ResultList == null || ResultList.Count <= 0) return null;

            // Contains compares the boxed enum values by value. A null eTypes throws from the
            // ArrayList constructor.
            System.Collections.ArrayList aryTypeList = new System.Collections.ArrayList(eTypes);

            List<RGuideResult> tFindResu = new List<RGuideResult>();
            for (int i = 0; i < ResultList.Count; i++)
            {
                if (aryTypeList.Contains(ResultList[i].ResuType))
                {
                    tFindResu.Add(ResultList[i]);
                }
            }

            return tFindResu.ToArray();
        }

       
        /**
         * 在指定群組中 尋找指定效果
         * */ 
        public RGuideResult GrpFindResult(int iGroupIndex, Game.Type.E_GuideResultType eFind)
        {
            // Returns the first matching result in insertion order within the group.
            if (FGrpRsuMap.ContainsKey(iGroupIndex))
            {
                List<RGuideResult> aryResu = FGrpRsuMap[iGroupIndex];
                if(aryResu!=null && aryResu.Count > 0)
                {
                    for(int i = 0; i < aryResu.Count; i++)
                    {
                        if(aryResu[i].ResuType == eFind)
                        {
                            return aryResu[i];
                        }
                    }
                }
            }
            // When nothing matches, a newly constructed RGuideResult is returned rather than null.
            return new RGuideResult();
        }
       

    }



}
