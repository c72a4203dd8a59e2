namespace Game.Type
{
    /// <summary>
    /// 裝備部位 (ItemData.FitType 1 到 6); CLOTHES + FitType gives the sprite slot
    /// </summary>
    public enum E_FitType
    {
        SPECIAL = 6,    //特殊裝備
    }
}
