/// <summary>
/// 仓库封包中娱乐设定的种类.
/// </summary>
public enum E_FriendRelationship
{
    ReClientSetEntertainment = 20,
}
