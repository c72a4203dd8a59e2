/// <summary>
/// 自行定义的 UIToggle group 编号 (须与其他介面所用的 100 ~ 220 不同)
/// </summary>
public enum E_GroupedToggleType : byte
{
    TGItemInfo = 121,
    TGItemInfo2 = 122,
}
