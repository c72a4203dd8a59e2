/// <summary>
/// 物品栏格子被哪个介面选取 (UI_ItemForm.ItemImage[].SelectedKind; 0 为未选取,
/// 其他介面已用 1 ~ 16, 30, 31, 35)
/// </summary>
public enum UEI_ItemSelectedKind : byte
{
    SELECTED_NULL = 0,
    SELECTED_SmithMaterial = 20,    //锻造材料
}
