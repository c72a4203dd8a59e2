namespace Game.Type
{
    /// <summary>
    /// 对战邀请封包的种类.
    /// </summary>
    public enum E_AttackBattleChangeType
    {
        AskBattle = 1,
    }
}
