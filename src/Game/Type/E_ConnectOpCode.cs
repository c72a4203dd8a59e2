namespace Game.Type
{
    /// <summary>
    /// 点选玩家後送出的封包主类型.
    /// </summary>
    public enum E_ConnectOpCode
    {
        Friend = 80,
        AttackBattleChange,
        Battlefield,
        TrafficOrg,
    }
}
