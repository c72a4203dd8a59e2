namespace Game.Connect
{
    /// <summary>
    /// 與功能 NPC 溝通的封包主類別
    /// </summary>
    public enum NonPlayerChar
    {
        ALLIANCE_SECRETARY = 153,        // 聯盟秘書 (副本)
    }
}
