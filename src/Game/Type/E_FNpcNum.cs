namespace Game.Type
{
    /// <summary>
    /// 跟隨宠物序號, 1 起算, 0 為無
    /// </summary>
    public enum E_FNpcNum
    {
        Num_4 = 4,   //第4隻, 最後一隻
    }
}
