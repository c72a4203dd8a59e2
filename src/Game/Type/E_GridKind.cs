namespace Game.Type
{
    /// <summary>
    /// 道具格的選取狀態 (ItemImage.SelectedKind)
    /// </summary>
    public enum E_GridKind
    {
        Normal = 0,  //未選取
        Work2 = 2,   //使用中(宠物轉職)
    }
}
