namespace Game.Connect
{
    /// <summary>
    /// 玩家物品封包子類型 (主類型 EGameProcessID.EGPID_ITEM)
    /// </summary>
    public enum EGMTItemID : byte
    {
        EGM_ItemBeat = 100,     // 锻造 (+ 工具格, 物品格)
    }
}
