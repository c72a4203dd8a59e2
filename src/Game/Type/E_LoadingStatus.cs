namespace Game.Type
{
    /// <summary>
    /// Values follow declaration order from None at 0 to Complete at 3.
    /// </summary>
    public enum E_LoadingStatus
    {
        None,               //无
        LoadingLevel,       //加载场景
        LogicInitialize,    //逻辑初始化
        Complete            //加载完毕
    }
}
