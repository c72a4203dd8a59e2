namespace Game.Type.Events
{
    /// <summary>
    /// 介面語句的物件種類 (ObjStyle); 0 為空
    /// </summary>
    public enum E_ObjAtSerfaceAct
    {
        Terminate = 1,        // 結束
        W_Show = 2,        // 一般顯示
        NW_Show = 3,        // LINK的物件
        L_Buy = 4,        // 顯示並加入要用列表
    }
}
