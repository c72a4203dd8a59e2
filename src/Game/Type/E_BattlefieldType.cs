namespace Game.Type
{
    /// <summary>
    /// 战场封包的种类.
    /// </summary>
    public enum E_BattlefieldType
    {
        Invite = 1,
    }
}
