namespace Game.Type.Events
{
    /// <summary>
    /// 事件發生種類; 與 ActiveAction 同樣作為 CMDActive.Active 的子類別送出
    /// </summary>
    public enum N_ServerEvent
    {
        EG_Click_Event = 6,        // 點擊門/事件點
    }
}
