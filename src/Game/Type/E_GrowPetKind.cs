namespace Game.Type
{
    /// <summary>
    /// gRoleConst.PetArray 可轉職宠物的列, 第 1 到 22 列 (row 0 unused)
    /// </summary>
    public enum E_GrowPetKind
    {
        GrowPet_1 = 1,
        GrowPet_22 = 22,
    }
}
