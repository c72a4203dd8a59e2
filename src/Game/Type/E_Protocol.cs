namespace Game.Type
{
    /// <summary>
    /// 封包主類型 (CTeamManager 送出的組隊訊息)
    /// 組隊與搭乘團同一主類型 15 (NetMessageType.TEAM, 子類型 21 起為搭乘團)
    /// </summary>
    public enum E_Protocol : byte
    {
        C_TeamRelated = 15,     // 組隊相關, 子類型見 E_RelatedOption
    }
}
