namespace Game.Type
{
    /// <summary>
    /// 装备封包的主类型.
    /// </summary>
    public enum E_ClientToServerType
    {
        EquipCtsBigId = 84,
    }
}
