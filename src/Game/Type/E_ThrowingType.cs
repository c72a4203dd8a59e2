namespace Game.Type
{
    /// <summary>
    /// 丟棄物品的方式
    /// </summary>
    public enum E_ThrowingType
    {
        Trash = 1,        // 丟進垃圾
    }
}
