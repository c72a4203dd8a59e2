namespace Game.Type
{
    /// <summary>
    /// 包裹格序號: 1 起算, 0 為未選取
    /// </summary>
    public enum E_PackageIndex
    {
        Packag_50 = 50,   //第50格, 包裹最後一格
    }
}
