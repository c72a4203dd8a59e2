/// <summary>
/// 主类型 CSProto.C2G_Prop 的子类型
/// </summary>
public enum CSProto_PropSub : byte
{
    rCdkUse = 1,        //兑换序号 (+ 序号字串)
}
