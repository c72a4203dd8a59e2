namespace Game.Connect
{
    /// <summary>
    /// 家中寵物使用家具製作的廣播主類型, 同製作封包 (CUtensilManage.C_MT_Making)
    /// </summary>
    public enum E_BattleToClientType : byte
    {
        Broadcast = 64,     // 同 CUtensilManage.C_MT_Making; 子類型見 E_MsgType
    }
}
