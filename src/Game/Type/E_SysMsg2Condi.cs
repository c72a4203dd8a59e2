namespace Game.Type
{
    /// <summary>
    /// 系统公告 2 的讯息格式 (封包第一个位元组).
    /// </summary>
    public enum E_SysMsg2Condi
    {
        GetItem = 1,
        KeyAndTreasure,
        NpcAndTreasure,
        FunDoor,
        OnlineLottery,
    }
}
