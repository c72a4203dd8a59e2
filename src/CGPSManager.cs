/*
 * Tracks GPS state for the player. It stores up to three target points (scene and map X/Y) sent by
 * the server, and it decides how many point slots are open from the GPS item in a chosen tool-grid
 * slot. Setting mbyToolGridIdx recomputes mEGPSKind and, when the GPS form is visible, calls
 * Appear on it again. Logout resets the indexes and the kind, but leaves the stored points
 * unchanged.
 */
using UnityEngine;
using Game.Data;
using static Game.Data.DataMgrs;
using Game.Connect;
using Game.Logic;

/// <summary>
/// GPS地圖管理
/// </summary>
public class CGPSManager : CBaseManage
{
    public const byte C_MaxGpsPt = 3;

    /// <summary>
    /// GPS指向定位點
    /// </summary>
    public struct rMapPoint
    {
        /// <summary>
        /// 目標場景代碼（0：非有效場景）
        /// </summary>
        public ushort SceneNum;
        /// <summary>
        /// 定位點場景X座標
        /// </summary>
        public ushort MapX;
        /// <summary>
        /// 定位點場景Y座標
        /// </summary>
        public ushort MapY;
    }
    /// <summary>
    /// Sized C_MaxGpsPt + 1 = 4, so points are indexed directly by 1..3; element 0 is never
    /// written.
    /// </summary>
    rMapPoint[] GPSPoint = new rMapPoint[C_MaxGpsPt + 1];

    /// <summary>
    /// 水晶開啟位置
    /// </summary>
    byte m_byToolGridIdx;
    /// <summary>
    /// Order matters: the index is stored first, then SetGPSKind reads the item in that slot, then
    /// a visible form is shown again with the new kind.
    /// </summary>
    public byte mbyToolGridIdx { get { return m_byToolGridIdx; } set {m_byToolGridIdx = value; SetGPSKind(m_byToolGridIdx); 
    
    if (UIHandle.GPSForm != null && UIHandle.GPSForm.GetVisible())
    {
        UIHandle.GPSForm.Appear();
    }    
    } }

    byte m_byUpgradeGPSItemIdx;
    public byte mbyUpgradeGPSItemIdx { get { return m_byUpgradeGPSItemIdx; } set { m_byUpgradeGPSItemIdx = value; } }

    /// <summary>
    /// 已開啟指向定位點編號
    /// 1：開啟 Slot1
    /// 2：開啟 Slot1, Slot2
    /// 3：開啟 Slot1, Slot2, Slot3
    /// </summary>
    public enum E_GPSKind
    {
        Slot_1 = 1,
        Slot_2 = 2,
        Slot_3 = 3,
    }
    E_GPSKind m_EGPSKind = E_GPSKind.Slot_1;
    public E_GPSKind mEGPSKind { get { return m_EGPSKind; } private set { m_EGPSKind = value; } }

    public CGPSManager()
    {
    }

    public void Clear()
    {
        // Index 0 makes SetGPSKind return early, so the next line is what sets the kind.
        mbyToolGridIdx = 0;
        mbyUpgradeGPSItemIdx = 0;
        mEGPSKind = E_GPSKind.Slot_1;
    }

    public override void ResetOnLogout()
    {
        Clear();
    }

    #region

    void SetGPSKind(byte byToolGridIdx)
    {
        Cplayer player = WL.InGamePlayer;
        if (player == null)
            return;
        // Accepts only slots 1..50 of player.Thing; 0 means no slot was chosen.
        if (byToolGridIdx == 0 || byToolGridIdx > 50)
            return;
        ushort wItemID = player.Thing[byToolGridIdx].ID;
        if (!ItemData.IsGPS(wItemID))
            return;

        COneItemData OneItemData = ItemData.GetOneItem(wItemID);
        if (OneItemData.ID == 0)
            return;

        #region 寶石指向
        // Each of these three item IDs opens a fixed number of slots. Any other GPS item leaves
        // mEGPSKind unchanged.
        switch (OneItemData.ID)
        {
            case 34006:
                mEGPSKind = E_GPSKind.Slot_1;
                break;
            case 34195:
                mEGPSKind = E_GPSKind.Slot_2;
                break;
            case 34373:
                mEGPSKind = E_GPSKind.Slot_3;
                break;
        }
        #endregion
    }
   
    #endregion

    public rMapPoint GetMapPoint(byte byPointIdx)
    {
        rMapPoint cp;
        cp = new rMapPoint();

        // An index outside 1..3 returns a zeroed point, whose SceneNum 0 marks it as not a valid
        // scene.
        if (byPointIdx == 0 || byPointIdx > C_MaxGpsPt)
            return cp;

        cp = GPSPoint[byPointIdx];
        return cp;
    }

    #region C <--> S

    public void RevGPSLocateResult(string strPacket, ref int iPos)
    {

        // All four fields are read even for an out-of-range index, so iPos always advances past
        // the whole record.
        byte byLocIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        ushort wSceneNum = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
        ushort wGoalX = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
        ushort wGoalY = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
        // Only indexes 1..3 are stored; any other index is read and ignored.
        if (byLocIdx > 0 && byLocIdx <= C_MaxGpsPt)
        {
            GPSPoint[byLocIdx].SceneNum = wSceneNum;
            GPSPoint[byLocIdx].MapX = wGoalX;
            GPSPoint[byLocIdx].MapY = wGoalY;
        }

        // A visible form is asked to show the goal for byLocIdx even when that index was out of
        // range and nothing was stored.
        if (UIHandle.GPSForm != null && UIHandle.GPSForm.GetVisible())
        {
            UIHandle.GPSForm.SetAndShowGoalInfo(byLocIdx);
        }
    }
    #endregion C <--> S
}
