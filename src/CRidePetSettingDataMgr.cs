/*
 * Parses the text asset "RidePetSetting" into one record per RolePic number holding rider sit
 * offsets and per-pose Y adjustments, then answers lookups by seat, body kind and facing
 * direction. LoadDataFromTextAsset walks the text line by line as a small state machine: a RolePic
 * line opens a record, a SitOnPet or ModifyY line selects which table the following numeric rows
 * fill, and SetSitPos or SetModifyPos place each column of a row. The open record and the section
 * flags carry over from line to line, so a section must follow its RolePic line. GetRidePos and
 * GetModifyPos read the finished dictionary and return Vector2.zero for any out-of-range or
 * unknown request.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using Game.Download;
using Game.Type;
using Game.Utility.Data;
using Game.Utility;

public class CRidePetSettingDataMgr : CDataBehaviour_Text
{
    /// <summary>
    /// C_Walk keeps the default 0; m_byModifyYKind is compared with it to send ModifyY Walk rows to
    /// the walk table rather than the stand table.
    /// </summary>
    public static byte C_Walk;
    public static byte C_Stand = 8;
    public static byte C_Riding = 18;
    public static byte C_Sit = 46;
    /// <summary>
    /// C_SeatCount, C_BodyCount and C_DirectionCount bound the 1-based indexes accepted by the
    /// getters, and the setters drop any row whose computed seat exceeds C_SeatCount.
    /// </summary>
    public static byte C_SeatCount = 1;
    public static byte C_BodyCount = 4;
    public static byte C_DirectionCount = 8;

    public override string DataFileName
    {
        get
        {
            return "RidePetSetting";
        }
    }
    /// <summary>
    /// Records keyed by RolePic number; ClearData empties it at the start of each load, so a reload
    /// replaces the records rather than merging with them.
    /// </summary>
    Dictionary<ushort, COneRidePetData> m_RidePetDataList = new Dictionary<ushort, COneRidePetData>();
    Dictionary<ushort, COneRidePetData>.Enumerator FDataList;
    /// <summary>
    /// Parser section state: at most one of m_bSitOnPet and m_bModifyY is true, because every
    /// keyword line calls ClearAttr first. While a ModifyY section is active, m_byModifyYKind holds
    /// C_Stand or C_Walk.
    /// </summary>
    private bool m_bSitOnPet = false;
    private bool m_bModifyY = false;
    private byte m_byModifyYKind = 0;
    /// <summary>
    /// When WL.IsDeveUseEditorData is set, the local copy is loaded through LoadLocalData at
    /// startup; otherwise nothing is loaded here.
    /// </summary>
    void Start()
    {
        if (WL.IsDeveUseEditorData)
        {
            LoadLocalData(false);
        }      
    }
    public void DoReadLocalFile()
    {
        LoadLocalData(false);
    }
    /// <summary>
    /// Empties m_RidePetDataList so a new load starts with no records.
    /// </summary>
    void ClearData()
    {
        COneRidePetData cOneData = null;
        FDataList = m_RidePetDataList.GetEnumerator();
        while (FDataList.MoveNext())
        {
            if (FDataList.Current.Value != null)
            {
                cOneData = FDataList.Current.Value;
                cOneData = null;
            }
        }
        FDataList.Dispose();
        m_RidePetDataList.Clear();

    }
    /// <summary>
    /// Leaves any section, so data rows are ignored until the next SitOnPet or ModifyY line.
    /// </summary>
    void ClearAttr()
    {
        m_bSitOnPet = false;
        m_bModifyY = false;
        m_byModifyYKind = 0;
    }
    /// <summary>
    /// Returns false when cText is null. Otherwise the whole text is parsed, true is returned and
    /// the asset is released with Resources.UnloadAsset, so cText must not be used afterwards.
    /// </summary>
    public override bool LoadDataFromTextAsset(TextAsset cText)
    {
        bool bRet = false;
        String fRLine;
        string[] fRString;
        int nColonPos;

        // iReadLineCount counts data rows since the last SitOnPet or ModifyY line, starting at 1
        // for the first row; the setters derive seat and body from it.
        int iReadLineCount = 0;
        ushort wRolePicNo = 0;

        byte byDirIdx = 0;

        COneRidePetData oneRidePetData = null;
        if (cText != null)
        {
            ClearData();
            StringReader cReader = new StringReader(cText.text);
            if (cReader == null)
            {
                Debug.LogWarning("讀檔 " + cText.name + "失敗");
                return bRet;
            }
            while ((fRLine = cReader.ReadLine()) != null)
            {
                // A "//" at column 0 drops the whole line; a later "//" cuts off a trailing
                // comment before trimming.
                nColonPos = fRLine.IndexOf("//");
                if (nColonPos == 0)
                {
                    continue;
                }
                else if (nColonPos > 0)
                {
                    fRLine = fRLine.Substring(0, nColonPos);
                }
                fRLine = fRLine.Trim();
                if (string.IsNullOrEmpty(fRLine))
                {
                    continue;
                }
                // Splits on single spaces only, so two adjacent spaces yield an empty token, which
                // TryParse turns into 0, and the later columns shift by one.
                fRString = fRLine.Split(' ');

                if (fRString.Length <= 0)
                {
                    continue;
                }

                // Keywords match case-insensitively under the current culture.
                if (string.Equals(fRString[0], "RolePic", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Because of ClearAttr and the null reset, rows after an invalid or repeated
                    // RolePic (0, unparsable, or already loaded) are ignored until the next valid
                    // RolePic; the first definition of a number wins.
                    ClearAttr();
                    oneRidePetData = null;
                    if (fRString.Length > 1)
                    {
                        ushort.TryParse(fRString[1], out wRolePicNo);
                        if (wRolePicNo > 0 && !m_RidePetDataList.ContainsKey(wRolePicNo))
                        {
                            oneRidePetData = new COneRidePetData();
                            m_RidePetDataList.Add(wRolePicNo, oneRidePetData);
                            oneRidePetData.m_wRolePicNo = wRolePicNo;
                            // The pose defaults to C_Sit and changes to C_Riding only when the
                            // section line reads "SitOnPet Ride".
                            oneRidePetData.m_byPose = C_Sit;
                            // Each table gets C_SeatCount+1 seats, and each seat gets a
                            // [C_BodyCount+1, C_DirectionCount+1] grid, all sized from
                            // CTrafficSettingDataMgr. This lets seat, body and direction be
                            // addressed from 1 as the getters do; unset cells stay (0,0).
                            oneRidePetData.m_Seats = new rSeat[CTrafficSettingDataMgr.C_SeatCount+1];
                            for (int i =0;i<oneRidePetData.m_Seats.Length;i++)
                            {
                                oneRidePetData.m_Seats[i] = new rSeat();
                                oneRidePetData.m_Seats[i].SitPosition = new Vector2[CTrafficSettingDataMgr.C_BodyCount + 1, CTrafficSettingDataMgr.C_DirectionCount + 1];
                            }
                            oneRidePetData.m_ModifyStand = new rSeat[CTrafficSettingDataMgr.C_SeatCount + 1];
                            for (int i = 0; i < oneRidePetData.m_ModifyStand.Length; i++)
                            {
                                oneRidePetData.m_ModifyStand[i] = new rSeat();
                                oneRidePetData.m_ModifyStand[i].SitPosition = new Vector2[CTrafficSettingDataMgr.C_BodyCount + 1, CTrafficSettingDataMgr.C_DirectionCount + 1];
                            }
                            oneRidePetData.m_ModifyWalk = new rSeat[CTrafficSettingDataMgr.C_SeatCount + 1];
                            for (int i = 0; i < oneRidePetData.m_ModifyWalk.Length; i++)
                            {
                                oneRidePetData.m_ModifyWalk[i] = new rSeat();
                                oneRidePetData.m_ModifyWalk[i].SitPosition = new Vector2[CTrafficSettingDataMgr.C_BodyCount + 1, CTrafficSettingDataMgr.C_DirectionCount + 1];
                            }
                        }
                    }
                }
                else if (string.Equals(fRString[0], "SitOnPet", StringComparison.CurrentCultureIgnoreCase))
                {
                    ClearAttr();
                    m_bSitOnPet = true;
                    iReadLineCount = 0;
                    // The mode is set even when no record is open, but the null checks below then
                    // skip its rows.
                    if (fRString.Length > 1 && oneRidePetData != null && string.Equals(fRString[1], "Ride", StringComparison.CurrentCultureIgnoreCase))
                    {
                        oneRidePetData.m_byPose = C_Riding;
                    }
                }
                else if (string.Equals(fRString[0], "ModifyY", StringComparison.CurrentCultureIgnoreCase))
                {
                    ClearAttr();
                    m_bModifyY = true;
                    iReadLineCount = 0;
                    // ModifyY with no argument, or with anything other than Walk, fills the stand
                    // table.
                    m_byModifyYKind = C_Stand;
                    if (fRString.Length > 1 && oneRidePetData != null && string.Equals(fRString[1], "Walk", StringComparison.CurrentCultureIgnoreCase))
                    {
                        m_byModifyYKind = C_Walk;
                    }
                }
                else
                {
                    // Each data row supplies up to eight columns, and column c goes to direction
                    // c+1; the length check in the setters skips missing columns.
                    if (m_bSitOnPet && oneRidePetData!=null)
                    {
                        iReadLineCount++;
                        SetSitPos(fRString, iReadLineCount, 0, oneRidePetData);
                        SetSitPos(fRString, iReadLineCount, 1, oneRidePetData);
                        SetSitPos(fRString, iReadLineCount, 2, oneRidePetData);
                        SetSitPos(fRString, iReadLineCount, 3, oneRidePetData);
                        SetSitPos(fRString, iReadLineCount, 4, oneRidePetData);
                        SetSitPos(fRString, iReadLineCount, 5, oneRidePetData);
                        SetSitPos(fRString, iReadLineCount, 6, oneRidePetData);
                        SetSitPos(fRString, iReadLineCount, 7, oneRidePetData);
                    }
                    // Only one of the two branches can run because ClearAttr keeps the flags
                    // exclusive, so iReadLineCount advances once per row.
                    if (m_bModifyY && oneRidePetData != null)
                    {
                        iReadLineCount++;
                        SetModifyPos(fRString, iReadLineCount, 0, oneRidePetData);
                        SetModifyPos(fRString, iReadLineCount, 1, oneRidePetData);
                        SetModifyPos(fRString, iReadLineCount, 2, oneRidePetData);
                        SetModifyPos(fRString, iReadLineCount, 3, oneRidePetData);
                        SetModifyPos(fRString, iReadLineCount, 4, oneRidePetData);
                        SetModifyPos(fRString, iReadLineCount, 5, oneRidePetData);
                        SetModifyPos(fRString, iReadLineCount, 6, oneRidePetData);
                        SetModifyPos(fRString, iReadLineCount, 7, oneRidePetData);
                    }
                }
            }

            cReader = null;

            bRet = true;
            Resources.UnloadAsset(cText);
        }

        return bRet;
    }

    /// <summary>
    /// Rows come in x/y pairs per body kind: for row n, seat = (n-1)/8+1 and body = ((n-1)%8)/2+1;
    /// odd rows set x and even rows set y. Example: row 3 gives seat 1, iLine 2 and body 2, and
    /// writes x; row 4 writes y for the same cell. Row 9 gives seat 2, which exceeds the default
    /// C_SeatCount of 1, so it is dropped.
    /// </summary>
    void SetSitPos(string[] strInfos, int iReadLineCount, byte byDirIdx, COneRidePetData cOneRidePetData)
    {
        if (strInfos == null)
        {
            return;
        }
        if (strInfos.Length <= 0)
        {
            return;
        }
        if (cOneRidePetData == null)
        {
            return;
        }
        if (cOneRidePetData.m_wRolePicNo == 0)
        {
            return;
        }
        float iPosVal = 0;

        int iSeat = (iReadLineCount - 1) / 8 + 1;
        int iLine = (iReadLineCount - 1) % 8;
        byte byBodyIdx = 0;

        if (iSeat > C_SeatCount)
        {
            return;
        }

        if (iLine <= 1)
        {
            byBodyIdx = 1;
        }
        else if (iLine <= 3)
        {
            byBodyIdx = 2;
        }
        else if (iLine <= 5)
        {
            byBodyIdx = 3;
        }
        else
        {
            byBodyIdx = 4;
        }

        if (strInfos.Length > byDirIdx)
        {
            // Parsing follows the current culture's number format, and an unparsable token stores
            // 0 because TryParse outputs 0 on failure.
            float.TryParse(strInfos[byDirIdx], out iPosVal);
            // Testing n rather than iLine gives the same parity because each seat spans eight
            // rows.
            if (iReadLineCount % 2 != 0)
            {
                cOneRidePetData.m_Seats[iSeat].SitPosition[byBodyIdx,byDirIdx+1].x = iPosVal;
            }
            else
            {
                cOneRidePetData.m_Seats[iSeat].SitPosition[byBodyIdx,  byDirIdx + 1].y = iPosVal;
            }
        }

    }

    /// <summary>
    /// One row per body kind: seat = (n-1)/4+1 and body = (n-1)%4+1. Only y is written, into
    /// m_ModifyWalk or m_ModifyStand according to the kind chosen on the ModifyY line. Example: row
    /// 2 sets y for body 2 of seat 1; row 5 maps to seat 2 and is dropped under the default
    /// C_SeatCount.
    /// </summary>
    void SetModifyPos(string[] strInfos, int iReadLineCount, byte byDirIdx, COneRidePetData cOneRidePetData)
    {
        if (strInfos == null)
        {
            return;
        }
        if (strInfos.Length <= 0)
        {
            return;
        }
        if (cOneRidePetData == null)
        {
            return;
        }
        if (cOneRidePetData.m_wRolePicNo == 0)
        {
            return;
        }
        float iPosVal = 0;

        int iSeat = (iReadLineCount - 1) / 4 + 1;
        int iLine = (iReadLineCount - 1) % 4;
        byte byBodyIdx = 0;

        if (iSeat > C_SeatCount)
        {
            return;
        }

        if (iLine <= 0)
        {
            byBodyIdx = 1;
        }
        else if (iLine <= 1)
        {
            byBodyIdx = 2;
        }
        else if (iLine <= 2)
        {
            byBodyIdx = 3;
        }
        else
        {
            byBodyIdx = 4;
        }

        if (strInfos.Length > byDirIdx)
        {
            float.TryParse(strInfos[byDirIdx], out iPosVal);
            if (m_byModifyYKind == C_Walk)
            {
                cOneRidePetData.m_ModifyWalk[iSeat].SitPosition[byBodyIdx, byDirIdx + 1].y = iPosVal;
            }
            else
            {
                cOneRidePetData.m_ModifyStand[iSeat].SitPosition[byBodyIdx, byDirIdx + 1].y = iPosVal;
            }
        }
    }
    /// <summary>
    /// 取得乘坐座標
    /// </summary>
    /// <param name="wRolePic"></param>
    /// <param name="bySeatIdx">座位 01號,自 1 開始</param>
    /// <param name="byBodyKind">體型 1~4</param>
    /// <param name="byDirection">面向方向 1~8</param>
    /// <returns></returns>
    public Vector2 GetRidePos(ushort wRolePic, byte bySeatIdx, byte byBodyKind, byte byDirection)
    {
        // An index of 0, an index above its C_ constant, or a RolePic number without a record
        // yields Vector2.zero. Example: seat 1, body 2, direction 3 returns the cell filled by the
        // third column of SitOnPet rows 3 (x) and 4 (y).
        Vector2 iPos = Vector2.zero;
        COneRidePetData cDataTmp = null;

        if (bySeatIdx == 0 || bySeatIdx > C_SeatCount)
        {
            return iPos;
        }
        if (byBodyKind == 0 || byBodyKind > C_BodyCount)
        {
            return iPos;
        }
        if (byDirection == 0 || byDirection > C_DirectionCount)
        {
            return iPos;
        }
        if (!m_RidePetDataList.TryGetValue(wRolePic, out cDataTmp))
        {
            return iPos;
        }
        if (cDataTmp == null)
        {
            return iPos;
        }
        if (cDataTmp.m_wRolePicNo == 0)
        {
            return iPos;
        }

        return cDataTmp.m_Seats[bySeatIdx].SitPosition[byBodyKind, byDirection];
    }
    /// <summary>
    /// 取得修正Y坐標
    /// </summary>
    /// <param name="wRolePic"></param>
    /// <param name="bySeatIdx">座位 01號,自 1 開始</param>
    /// <param name="byBodyKind">體型 1~4</param>
    /// <param name="byDirection">面向方向 1~8</param>
    /// <returns></returns>
    public Vector2 GetModifyPos(byte bySeatIdx, ushort wRolePic, byte byBodyKind, byte byDirection, E_Pose ePose)
    {
        // The seat comes first here, unlike in GetRidePos. E_Pose.Run reads the walk table,
        // E_Pose.Stand reads the stand table, and any other pose returns Vector2.zero. The x of
        // the result is 0 because the parser here writes only y into these tables.
        Vector2 iPos = Vector2.zero;
        COneRidePetData cDataTmp = null;

        if (bySeatIdx == 0 || bySeatIdx > C_SeatCount)
        {
            return iPos;
        }
        if (byBodyKind == 0 || byBodyKind > C_BodyCount)
        {
            return iPos;
        }
        if (byDirection == 0 || byDirection > C_DirectionCount)
        {
            return iPos;
        }
        if (!m_RidePetDataList.TryGetValue(wRolePic, out cDataTmp))
        {
            return iPos;
        }
        if (cDataTmp == null)
        {
            return iPos;
        }
        if (cDataTmp.m_wRolePicNo == 0)
        {
            return iPos;
        }
        if (ePose == E_Pose.Run)
        {
            return cDataTmp.m_ModifyWalk[bySeatIdx].SitPosition[byBodyKind, byDirection];
        }
        else if (ePose == E_Pose.Stand)
        {
            return cDataTmp.m_ModifyStand[bySeatIdx].SitPosition[byBodyKind, byDirection];
        }
        return iPos;
    }

}
