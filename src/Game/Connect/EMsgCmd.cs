namespace Game.Connect
{
    /// <summary>
    /// 垃圾桶封包的主類別
    /// </summary>
    public enum EMsgCmd
    {
        TRASHCAN_CMD = 155,        // 垃圾桶
    }
}
