/// <summary>
/// 竞技场 PK (主类型 183): 客户端送出的子类型
/// </summary>
public enum E_CL_PkTcpType : byte
{
    /// <summary>
    /// Sub-types number from 1 by position; append new requests so CL_OFFLINEFIGHT_FLAG stays 12.
    /// </summary>
    CL_REQPKREGP = 1,                       //报名排队
    CL_GD,                                  //绿钻恢复活力
    CL_QRP,                                 //退出排队
    CL_REPLIST,                             //排队名单
    CL_PK_TODAY_10RANK_REWARD_ACQUIRE,      //领取今日前十名奖励
    CL_GAS_K,
    CL_SEND_K,
    CL_HIST_WIN,
    CL_PERSON_RANK_INFO,
    CL_CLAN_RANK_INFO,
    CL_GDR,                                 //重置宝箱
    CL_OFFLINEFIGHT_FLAG,                   //离线战斗开关
}
