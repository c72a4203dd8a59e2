/// <summary>
/// 仓库封包的种类.
/// </summary>
public enum E_StorageSend
{
    SiCupBoardItem = 1,
    SeRvItem,
    GetBoxItem,
    CarCaseCon,
    ReCarCaseCon,
}
