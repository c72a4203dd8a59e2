namespace Game.Type
{
    /// <summary>
    /// 送往伺服器的封包主類別
    /// </summary>
    public enum E_SendPackageSort
    {
        eServer_Deliver = 151,        // 快遞
    }
}
