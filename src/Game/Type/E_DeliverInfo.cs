namespace Game.Type
{
    /// <summary>
    /// 快遞完成訊息的方向
    /// </summary>
    public enum E_DeliverInfo
    {
        eDelInfoToMe = 1,        // 別人寄給自己
        eDelInfoFromMe = 2,        // 送給別人
    }
}
