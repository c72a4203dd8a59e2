/// <summary>
/// 一種騎乘寵物 (RolePic) 的乘坐設定，由 CRidePetSettingDataMgr 讀入。
/// 座位陣列以 1 起算，各 rSeat.SitPosition 為 [體型, 方向]。
/// </summary>
public class COneRidePetData
{
    public ushort m_wRolePicNo;
    public byte m_byPose;           //乘坐姿勢 (C_Sit / C_Riding)
    public rSeat[] m_Seats;         //乘坐位移
    public rSeat[] m_ModifyStand;   //站立時 Y 修正
    public rSeat[] m_ModifyWalk;    //行走時 Y 修正
}
