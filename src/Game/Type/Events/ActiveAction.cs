namespace Game.Type.Events
{
    /// <summary>
    /// CMDActive.Active 之下的子類別
    /// </summary>
    public enum ActiveAction
    {
        SerfaceBtnOK = 1,        // 介面選項確認
        EveScanTheDetermining = 2,        // 事件掃描判定
        TouchDoorOrEvent = 3,        // 碰到門或事件點
        TouchDialog = 4,        // 對話結束
        MeetRolePoint = 5,        // 碰到角色點
    }
}
