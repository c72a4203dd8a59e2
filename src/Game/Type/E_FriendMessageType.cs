namespace Game.Type
{
    /// <summary>
    /// 好友封包的种类.
    /// </summary>
    public enum E_FriendMessageType
    {
        AddFriend = 1,
    }
}
