namespace Game.Type
{
    /// <summary>
    /// Default is 0, so a zeroed field selects the standard form.
    /// </summary>
    public enum E_ThrowOrDropNumFormType : int
    {
        Default,	//扔出或放下的介面(会依放置地点判断出售或放下)，确定、fix null(输入数字)取消、住+-(改变数值)
        BlackOne	//异界二级作物，确定、fix null取消(伙伴死掉捡死亡物)
    }
}
