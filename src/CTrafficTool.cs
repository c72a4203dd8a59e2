using UnityEngine;
using Game.Utility;

public struct rTrafficSettingDataAry
{
  [SerializeField]
  public ushort wTrafficID; // 代步器編號
  public byte byTrafficWayKind; // 交通工具類型
  public ushort wFixTafficCost; // 本次交通工具費用
  public byte byTrafficCapacity; // 交通工具可搭載位置數量
  public float fTrafficSpeedAdd; // 交通工具移動速度加成
  public ushort wTrafficAdjust; // 交通工具偏移調整
  public byte byTrafficShadow; // 使用交通工具陰影模式
  public bool bCoverPic; // 加蓋圖檔
  public bool bShowHum; // 顯示ＨＵＭ
  public byte byPoseKind; // 動作種類

  /// <summary>
  /// InitData sets this to null, so callers must allocate it before use.
  /// </summary>
  public rSeat[] Seats; // Seat array

  public void InitData()
  {
    wTrafficID = 0; // 代步器編號
    byTrafficWayKind = 0; // 交通工具類型
    wFixTafficCost = 0; // 本次交通工具費用
    byTrafficCapacity = 0; // 交通工具可搭載位置數量
    fTrafficSpeedAdd = 0; // 交通工具移動速度加成
    wTrafficAdjust = 0; // 交通工具偏移調整
    byTrafficShadow = 0; // 使用交通工具陰影模式
    bCoverPic = false; // 加蓋圖檔
    bShowHum = false; // 顯示ＨＵＭ
    byPoseKind = 0; // 動作種類
    Seats = null; // Seat array
  }
}

public struct rTrafficSettingData
{
  [SerializeField]
  public ushort wMaxTrafficTool; //---交通工具總數量
  /// <summary>
  /// InitData leaves this array null and sets wMaxTrafficTool to 0; nothing here keeps the two in
  /// sync.
  /// </summary>
  public rTrafficSettingDataAry[] TrafficSettingDataAry; // 交通工具設定資料

  public void InitData()
  {
    wMaxTrafficTool = 0; //---交通工具總數量
    TrafficSettingDataAry = null; // 交通工具設定資料
  }
}
