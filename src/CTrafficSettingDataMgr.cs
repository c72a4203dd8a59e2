/*
 * Loads the TrafficSetting text table into a dictionary of settings for each vehicle kind and
 * answers lookups on it. A T row creates the entry for its kind, with an empty 1-based seat offset
 * array. Later S rows fill single cells of that array through a copy of the struct; this works
 * because the array is a reference shared with the stored value. Lookups for a missing kind return
 * the struct's default values, and GetTrafficKind finds a kind from an item ID by scanning every
 * entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Type;
using Game.Utility.Data;

/// <summary>一種乘坐物的設定 (TrafficSetting 表的 T 行)</summary>
public struct rOneTrafficSetting
{
    public E_TrafficKind eKind;
    public UInt16 wTrafficID;       //乘坐物道具ID
    public E_TrafficWay eWay;       //行走路面
    public byte byCapacity;         //可乘坐人數
    public float fSpeedAdd;         //速度加成
    public E_Pose ePose;            //乘坐姿勢
    public byte byAdjust;           //位置偏移
    public byte byShadow;           //大塊地下陰影
    public bool bHasCoverPic;       //有前景遮蓋圖
    public bool bShowHum;           //顯示乘坐者身體
    public byte byFixCost;          //修理費
    /// <summary>座位位移 [座位, 體型, 方向]，皆以 1 起算</summary>
    public Vector2[,,] SitPos;
}

/// <summary>
/// 乘坐物設定表 TrafficSetting。逗號分隔，每行第一欄為行別:
/// T, 種類, 道具ID, 路面, 人數, 速度加成, 姿勢, 位置偏移, 陰影, 遮蓋圖(0/1), 顯示身體(0/1), 修理費
/// S, 種類, 座位, 體型, 方向, X, Y  (座位位移，須在該種類的 T 行之後)
/// </summary>
public class CTrafficSettingDataMgr : CDataBehaviour_Text
{
    /// <summary>
    /// Each array dimension is allocated one larger than its count, so indexes 1..count are used
    /// and index 0 is left empty; CheckSitIdx reads these same values.
    /// </summary>
    public static byte C_SeatCount = 4;
    public static byte C_BodyCount = 4;
    public static byte C_DirectionCount = 8;

    public override string DataFileName { get { return "TrafficSetting"; } }

    private Dictionary<E_TrafficKind, rOneTrafficSetting> m_dictTraffic = new Dictionary<E_TrafficKind, rOneTrafficSetting>();

    void Start()
    {
        // Local data is loaded at start only when this flag is set.
        if (WL.IsDeveUseEditorData)
            LoadLocalData(false);
    }

    public override bool LoadDataFromTextAsset(TextAsset cText)
    {
        // A missing asset returns false without clearing the data that is already loaded.
        if (!cText)
            return false;
        // Cleared first, so a reload replaces the earlier table completely.
        m_dictTraffic.Clear();
        foreach (string[] aryCols in gTextTableFunc.SplitRows(cText.text))
        {
            // Column 1 is read as the kind for every row before the row type is checked; rows that
            // are neither T nor S are ignored.
            E_TrafficKind eKind = (E_TrafficKind)(byte)gTextTableFunc.ToInt(aryCols, 1);
            if (string.Equals(aryCols[0], "T", StringComparison.OrdinalIgnoreCase))
            {
                // Kind None and repeated T rows are skipped, so the first T row for a kind wins.
                if (eKind == E_TrafficKind.None || m_dictTraffic.ContainsKey(eKind))
                    continue;
                rOneTrafficSetting rOne = new rOneTrafficSetting();
                rOne.eKind = eKind;
                rOne.wTrafficID = (UInt16)gTextTableFunc.ToInt(aryCols, 2);
                rOne.eWay = (E_TrafficWay)(byte)gTextTableFunc.ToInt(aryCols, 3);
                rOne.byCapacity = (byte)gTextTableFunc.ToInt(aryCols, 4);
                rOne.fSpeedAdd = gTextTableFunc.ToFloat(aryCols, 5);
                rOne.ePose = (E_Pose)gTextTableFunc.ToInt(aryCols, 6);
                rOne.byAdjust = (byte)gTextTableFunc.ToInt(aryCols, 7);
                rOne.byShadow = (byte)gTextTableFunc.ToInt(aryCols, 8);
                rOne.bHasCoverPic = gTextTableFunc.ToInt(aryCols, 9) != 0;
                rOne.bShowHum = gTextTableFunc.ToInt(aryCols, 10) != 0;
                rOne.byFixCost = (byte)gTextTableFunc.ToInt(aryCols, 11);
                // A 5×5×9 array with index 0 unused, filled only by the S rows that follow.
                rOne.SitPos = new Vector2[C_SeatCount + 1, C_BodyCount + 1, C_DirectionCount + 1];
                m_dictTraffic.Add(eKind, rOne);
            }
            else if (string.Equals(aryCols[0], "S", StringComparison.OrdinalIgnoreCase))
            {
                rOneTrafficSetting rOne;
                int iSeat = gTextTableFunc.ToInt(aryCols, 2), iBody = gTextTableFunc.ToInt(aryCols, 3), iDir = gTextTableFunc.ToInt(aryCols, 4);
                // S rows that come before their kind's T row, or that have out-of-range indexes,
                // are dropped.
                if (!m_dictTraffic.TryGetValue(eKind, out rOne) || !CheckSitIdx(iSeat, iBody, iDir))
                    continue;
                // rOne is a struct copy, but SitPos points to the same array as the stored entry,
                // so this write reaches the dictionary without storing rOne back.
                rOne.SitPos[iSeat, iBody, iDir] = new Vector2(gTextTableFunc.ToFloat(aryCols, 5), gTextTableFunc.ToFloat(aryCols, 6));
            }
        }
        return true;
    }

    static bool CheckSitIdx(int iSeat, int iBody, int iDir)
    {
        // Example: (1,4,8) passes, while (0,1,1) or (1,1,9) fails.
        return iSeat >= 1 && iSeat <= C_SeatCount && iBody >= 1 && iBody <= C_BodyCount && iDir >= 1 && iDir <= C_DirectionCount;
    }

    public bool IsValidTraffickind(E_TrafficKind eKind)
    {
        return m_dictTraffic.ContainsKey(eKind);
    }

    /// <summary>找不到時為全 0 的預設值</summary>
    public rOneTrafficSetting GetTrafficData(E_TrafficKind eKind)
    {
        rOneTrafficSetting rOne;
        // On a miss, rOne stays at its default: numeric fields are 0, flags are false, and SitPos
        // is null.
        m_dictTraffic.TryGetValue(eKind, out rOne);
        return rOne;
    }

    /// <summary>道具對應的乘坐物種類，沒有為 None</summary>
    public E_TrafficKind GetTrafficKind(int iItemID)
    {
        // Linear scan returning the first match; if two kinds share an item ID, which one is found
        // depends on dictionary order.
        foreach (rOneTrafficSetting rOne in m_dictTraffic.Values)
        {
            if (rOne.wTrafficID == iItemID)
                return rOne.eKind;
        }
        return E_TrafficKind.None;
    }

    public bool GetShowHum(int iItemID)
    {
        // An unknown item gives None, which is never stored, so the default false is returned.
        return GetTrafficData(GetTrafficKind(iItemID)).bShowHum;
    }

    /// <summary>
    /// Like every getter below, an unknown kind returns the default of its field.
    /// </summary>
    public E_TrafficWay GetTrafficWayKind(E_TrafficKind eKind) { return GetTrafficData(eKind).eWay; }
    public bool GetHasCoverPic(E_TrafficKind eKind) { return GetTrafficData(eKind).bHasCoverPic; }
    public byte GetTrafficCapacity(E_TrafficKind eKind) { return GetTrafficData(eKind).byCapacity; }
    public float GetTrafficSpeedAdd(E_TrafficKind eKind) { return GetTrafficData(eKind).fSpeedAdd; }
    public E_Pose GetPose(E_TrafficKind eKind) { return GetTrafficData(eKind).ePose; }
    public byte GetTrafficAdjust(E_TrafficKind eKind) { return GetTrafficData(eKind).byAdjust; }
    public byte GetTrafficShadow(E_TrafficKind eKind) { return GetTrafficData(eKind).byShadow; }
    public byte GetFixTafficCost(E_TrafficKind eKind) { return GetTrafficData(eKind).byFixCost; }

    /// <summary>座位位移 (座位、體型、方向皆 1 起算)，超出範圍或未設定為 0</summary>
    public Vector3 GetSitPos(E_TrafficKind eKind, byte bySeat, byte byBody, byte byDirection)
    {
        rOneTrafficSetting rOne;
        // A missing kind or out-of-range index gives zero; cells never filled by an S row are also
        // zero.
        if (!m_dictTraffic.TryGetValue(eKind, out rOne) || !CheckSitIdx(bySeat, byBody, byDirection))
            return Vector3.zero;
        Vector2 v2Pos = rOne.SitPos[bySeat, byBody, byDirection];
        // The table's offset becomes x and y, with z set to 0.
        return new Vector3(v2Pos.x, v2Pos.y, 0f);
    }
}
