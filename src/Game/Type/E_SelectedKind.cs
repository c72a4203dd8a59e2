using Game.Const;

namespace Game.Type
{
    /// <summary>
    /// 物品格被哪個視窗選取 (ItemImage.SelectedKind), 值同 gLockConst.SelectedKind_*
    /// </summary>
    public enum E_SelectedKind : byte
    {
        Initial = gLockConst.SelectedKind_None,         // 未選取
        Default = gLockConst.SelectedKind_None,
        Storage = gLockConst.SelectedKind_Storage,      // 仓库
        CarCase = gLockConst.SelectedKind_Carcase,      // 车箱
        TranPetItem = gLockConst.SelectedKind_TranPetForm,
    }
}
