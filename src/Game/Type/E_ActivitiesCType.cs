namespace Game.Type
{
    /// <summary>
    /// 活動(副本)封包的子類, 客戶端送出
    /// </summary>
    public enum E_ActivitiesCType
    {
        /// <summary>
        /// Later members number themselves in this order, so reordering changes the codes sent.
        /// </summary>
        DunList = 1,    //要求副本列表
        DunMemList,     //要求成員列表
        DunKick,        //踢出成員
        DunAdd,         //加入副本
        DunApply,       //申請加入
        DunCreat,       //建立副本
        DunPageInfo,    //要求分頁資訊
        DunTrans,       //傳送進副本
        DunQuit,        //離開副本
    }
}
