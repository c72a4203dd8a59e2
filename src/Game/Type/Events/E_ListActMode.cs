namespace Game.Type.Events
{
    /// <summary>
    /// 介面列表模式; 事件檔 FormKind 1,2,3 對應 0,1,3
    /// </summary>
    public enum E_ListActMode
    {
        Normal = 0,        // 一般
        Purchase = 1,        // 購買
        Sell = 3,        // 賣出
    }
}
