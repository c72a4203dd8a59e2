/// <summary>
/// 回重生点的目的地 (CSProto_FurSub.rTownReturn 送出的 byte)
/// </summary>
public enum FurSceneNormalType : byte
{
    NoobBeach = 1,      //新手海滩
    RecordPoint,        //记录点
    FunPoint,           //游乐场
}
