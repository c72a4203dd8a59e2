namespace Game.Type
{
    /// <summary>
    /// 好友封包的种类.
    /// </summary>
    public enum E_FriendMessageType
    {
        /// <summary>以 ID 加好友 (推荐好友送出的也是 14/2)</summary>
        AddFriend = 2,
    }
}
