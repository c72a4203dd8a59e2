namespace Game.Type
{
    /// <summary>
    /// 角色顯示裝備的部位 (Equip 格 1 到 6); gRoleConst.InitialEquip has EnumEnd+1 columns
    /// </summary>
    public enum EquipShowParts
    {
        Cloth = 2,      //衣服
        EnumEnd = 6,    //最後一格
    }
}
