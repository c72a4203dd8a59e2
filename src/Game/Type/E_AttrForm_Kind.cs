namespace Game.Type
{
    /// <summary>
    /// 宠物轉職面板的對比欄 (0 為原宠物, 1 為轉職後)
    /// </summary>
    public enum E_AttrForm_Kind
    {
        PetUpAttr = 1,   //轉職後屬性
    }
}
