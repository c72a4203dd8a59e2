/*
 * Values count up from 1 in declaration order, so pt_HideNpc is 5, pt_ShowNpc is 6 and
 * pt_MakingThingOver is 12; inserting a member shifts every later code.
 */
namespace Game.Type
{
    /// <summary>
    /// 营地闲置宠物封包的子类型. 隐藏 5 与显示 6 与客户端送出的类型码相同.
    /// </summary>
    public enum EPacketType
    {
        pt_StopAllWalk = 1,
        pt_StartAllWalk,
        pt_FNpcMove,
        pt_DoLast_Pos,
        pt_HideNpc,
        pt_ShowNpc,
        pt_OnBedInfo,
        pt_DoHideNpc,
        pt_OpenCamp,
        pt_StopWalk,
        pt_MakingThing,
        pt_MakingThingOver,
    }
}
