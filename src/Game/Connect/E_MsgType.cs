namespace Game.Connect
{
    /// <summary>
    /// 家中寵物訊息的子類型 (主類型 E_ClientToBattleUnicastType / E_BattleToClientType)
    /// </summary>
    public enum E_MsgType : byte
    {
        /// <summary> 狀態 (第一個 byte 為狀態種類, 7 為停止) + 寵物資料與位置; 與 ECampUtensil.cu_MovePos (1) 不同 </summary>
        Clt2BtlNotify_SingleCast_UpdateAvatarStatus = 2,
        /// <summary> 使用家具製作 (家具索引, 訊息, 藍圖種類, 藍圖索引, 標記, 標記 ID); 與製作封包的其他子類型 (1, 3, 4, 5) 不同 </summary>
        Btl2CltNotify_MultiCast_MakeSthUseFurniture = 7,
    }
}
