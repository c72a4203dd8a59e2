namespace Game.Type
{
    /// <summary>
    /// 遊戲伺服器協定的封包類別
    /// </summary>
    public enum ProtocolGS2C
    {
        NPCInfo1Runes = 1,  //宠物資訊: 符文(屬性加成)
    }
}
