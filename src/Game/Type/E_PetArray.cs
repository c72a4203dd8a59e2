namespace Game.Type
{
    /// <summary>
    /// gRoleConst.PetArray 的欄位: 舊ID, 新ID, 動畫編號 (CUI_PetCareerForm reads column 0 as the current ID and column 1 as the new one)
    /// </summary>
    public enum E_PetArray
    {
        OldID = 0,     //舊宠物ID
        NewID = 1,     //轉職後的宠物ID
        Movie = 2,     //轉職動畫編號, 0 為無
    }
}
