/*
 * Vehicle-team packet kinds; AskBoard follows InviteBoard and so takes the value 2.
 */
namespace Game.Type
{
    /// <summary>
    /// 交通工具组队封包的种类.
    /// </summary>
    public enum E_TrafficOrgType
    {
        InviteBoard = 1,
        AskBoard,
    }
}
