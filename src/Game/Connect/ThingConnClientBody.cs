namespace Game.Connect
{
    /// <summary>
    /// 仓库封包子類型 (主類型 ConstCmdHead.ThingConnClientHead), 接在 E_StorageSend 之後
    /// 資料: 家具索引 (word) + 選取的格子 (byte ...)
    /// </summary>
    public enum ThingConnClientBody : byte
    {
        ChangeStorage = 6,      // 存入仓库
        ReceiveStorage = 7,     // 自仓库提领
    }
}
