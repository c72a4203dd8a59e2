namespace Game.Type
{
    /// <summary>
    /// 快遞 (E_SendPackageSort.eServer_Deliver) 的子類別與伺服器回應
    /// </summary>
    public enum E_Deliver
    {
        eDelReqH = 1,        // 請求快遞
        eDelCancleReq = 2,        // 取消快遞
        eDelAccl = 3,        // 開始快遞
        eDelStop = 4,        // 快遞停止
    }
}
