/// <summary>
/// 主类型 CSProto.C2G_FurNiture 的子类型 (与 CUtensilManage 的 6, 70 ~ 72 不同)
/// </summary>
public enum CSProto_FurSub : byte
{
    rTownReturn = 1,    //回重生点 (+ FurSceneNormalType)
}
