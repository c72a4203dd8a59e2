namespace Game.Connect
{
    /// <summary>
    /// 玩家物品封包 (主類別 E_Connect.CM_PlayerThing) 之下的交通工具子類別; 接在 E_Connect 的子類別 (1~10) 之後
    /// </summary>
    public enum E_SubThingMsg
    {
        Traffic_RecycleBeforePlayer = 11,   // 玩家主動回收交通工具
        Traffic_ThrowAndUse,                // 丟出並使用交通工具
        Traffic_ThrowAndUseOrg,             // 丟出並使用幫派交通工具
        Traffic_Use,                        // 使用交通工具
        Traffic_UseOrg,                     // 使用幫派交通工具
        Back,                               // 交通工具收回
    }
}
