namespace Game.Type
{
    /// <summary>
    /// 訊息封包的對象類別
    /// </summary>
    public enum enOidType
    {
        NpcTalk = 1,    //與 NPC(家具) 對話
    }
}
