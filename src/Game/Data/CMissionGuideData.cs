/*
 * Builds a table of guide records from the text asset "MissionList", keyed by a ushort ID.
 * LoadDataFromTextAsset strips "//" comments and blank lines, then hands each remaining line to
 * HandleOneLine. A "流水號=" line starts a new record, and any other line adds conditions and results
 * to the record being built. The pending record lives in m_cTempReadOne. DoAddAndCleanTmp moves it
 * into DataMap when the next ID line arrives and once more after the last line.
 */
using System;
using System.IO;

using Game.Const;
using Game.Type;
using Game.Utility;
using UnityEngine;

namespace Game.Data
{
    public class CMissionGuideData : CDataBehaviour_Text
    {
        /// <summary>
        /// Record being filled. It is null before the first ID line and after an ID line that
        /// failed to parse, so data lines in those stretches are ignored.
        /// </summary>
        private COneGuideData m_cTempReadOne;

        public CMissionGuideData()
            : base()
        {
        }

        public override string DataFileName { get { return "MissionList"; } }

        public void Start()
        {
            DataMap = new DataDictionary<ushort, IGameDataStruct>();

            if (WL.IsDeveUseEditorData)
            {
                LoadLocalData(true);
            }

        }


        /**
         * 清空暫存 資料加入或替换
         * */ 
        private void DoAddAndCleanTmp()
        {            
            if (m_cTempReadOne == null) return;

            // With a duplicate ID, the later record replaces the earlier one, and the warning is
            // logged only when debugging is on.
            if (DataMap.ContainsKey(m_cTempReadOne.ID))
            {
                DataMap[m_cTempReadOne.ID] = m_cTempReadOne;
                if (WL.IsDebug)
                {
                    WL.DebugLog.AddWarningLog("導航資料流水號" + m_cTempReadOne.ID.ToString() + "重複! 後者資料將取代前者!"); 
                }
            }
            else
            {
                DataMap.Add(m_cTempReadOne.ID, m_cTempReadOne);
            }

            // Cleared so the same record cannot be committed twice, for example by the final call
            // after the read loop.
            m_cTempReadOne = null;
        }


        /**
         * 處理一行資料
         * */ 
        private void HandleOneLine(string strLine,int iGroupIdx, int iLineNum)
        {
            try
            {
                // When the key is found, strLine is left holding the text that is then parsed as
                // the ID.
                int iFind = Game.Utility.g_Func.OutKeyInStr(ref strLine, "流水號=");
                if (iFind >= 0)
                {
                    // The previous record is committed before the new ID is checked, so a bad ID
                    // still closes out the record before it.
                    DoAddAndCleanTmp();
                    int iID = 0;
                    bool bHaveID = false;
                    // The accepted range is 1 to 65535. Values such as "0", "70000" or non-numeric
                    // text throw, and the catch below logs them with the line number.
                    if (int.TryParse(strLine, out iID) && iID > 0 && iID <= ushort.MaxValue)
                    {
                        bHaveID = true;
                        m_cTempReadOne = new COneGuideData((ushort)iID);
                    }

                    if (!bHaveID)
                    {
                        throw new Exception("流水號 " + strLine + " 號碼錯誤");
                    }                  
                    
                    return;
                }


                else
                {
                    if (m_cTempReadOne == null) return;

                    // Segments are separated by ";;". Each segment is matched against the
                    // condition keywords first and only then against the result keywords, and a
                    // segment matching neither is dropped. iFind is the index of the matched
                    // keyword in its array.
                    string[] aryBreakLine = strLine.Split(new string[] { ";;" }, System.StringSplitOptions.RemoveEmptyEntries);
                    if (aryBreakLine.Length <= 0) return;
                    for (int i = 0; i < aryBreakLine.Length; i++)
                    {
                        string strTemp = aryBreakLine[i].Trim();

                        iFind = Game.Utility.g_Func.OutKeyInStr(ref strTemp, Game.Const.gDataConst.C_KeyWords_Cond_Main);

                        if (iFind >= 0)
                        {
                            m_cTempReadOne.AddCondition(Game.Const.gDataConst.C_KeyWords_Cond_Main[iFind], strTemp, iGroupIdx);
                        }
                        else
                        {                            
                            iFind = Game.Utility.g_Func.OutKeyInStr(ref strTemp, Game.Const.gDataConst.C_KeyWords_Resu);
                            if (iFind >= 0)
                            {
                                m_cTempReadOne.AddResult(Game.Const.gDataConst.C_KeyWords_Resu[iFind], strTemp, iGroupIdx);
                            }
                        }
                    }

                } 
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so one bad line does not stop the rest of the
                // file from loading.
                WL.DebugLog.AddErrLog("讀取MissionList 第" + iLineNum.ToString() + "行 發生錯誤! 原因: " + ex.Message);
                
            }
        }

        /**
         * BEGIN 由Text Asset 載入資料
         * */
        public override bool LoadDataFromTextAsset(TextAsset cText)
        {
            if (!cText) return false;

            StringReader ReadFromTxt_myFile = new StringReader(cText.text);
            if (ReadFromTxt_myFile == null) return false;

            try
            {

                int iGroupId = 0;
                string strReadLine = string.Empty;
                int iLineNum = 0;

                while ((strReadLine = ReadFromTxt_myFile.ReadLine()) != null)
                {
                    // Every physical line is counted, including skipped ones, so logged line
                    // numbers match the file.
                    iLineNum += 1;
                    Game.Utility.g_Func.CutStrAfterKey(ref strReadLine, "//");
                    strReadLine = strReadLine.Trim();
                    if (string.IsNullOrEmpty(strReadLine)) continue;


                    // The group index grows once per non-empty line. Each data line is therefore
                    // its own group, and all conditions and results on it share that index; the
                    // third data line, for example, uses group 3.
                    iGroupId += 1;
                    HandleOneLine(strReadLine, iGroupId, iLineNum);                 

                }

                //外迴圈跑完 輸出DataMap

                DoAddAndCleanTmp();

                // The record still pending after the last line has just been committed, so the
                // guide is told the data is complete.
                if (WL.GameManager && WL.GameManager.MissionGuide)
                {
                    WL.GameManager.MissionGuide.OnCompleteRecvOne(E_PlayerInfoGot.GuideData);
                }

                return true;
            }
            catch (System.Exception ex)
            {
                WL.DebugLog.AddErrLog(this, ex);
                return false;            
            }
            finally
            {
                // The asset is unloaded on success and failure alike. The early return before the
                // try skips this.
                Resources.UnloadAsset(cText);
            }
        }

        /**
         * 取得單一資料內容
         * */ 
        public COneGuideData GetOneData(ushort wFlowID)
        {
            // Returns null for an unknown ID or when the stored entry is not a COneGuideData.
            if (!DataMap.ContainsKey(wFlowID)) return null;

            return DataMap[wFlowID] as COneGuideData;
        }

    }
}
