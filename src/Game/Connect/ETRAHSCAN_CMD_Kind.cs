namespace Game.Connect
{
    /// <summary>
    /// EMsgCmd.TRASHCAN_CMD 之下的子類別
    /// </summary>
    public enum ETRAHSCAN_CMD_Kind
    {
        ET_TRASHCAN_RECYCLE_CMD = 1,        // 回收物品
    }
}
