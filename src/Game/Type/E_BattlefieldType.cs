namespace Game.Type
{
    /// <summary>
    /// 战场封包的种类.
    /// </summary>
    public enum E_BattlefieldType
    {
        /// <summary>邀請加入組織: COrganManager 的 "9/8/02 邀請加入組織" (9/08/nn 收到時為 100 + nn, 同 9/08/00 = NewOrg 100)</summary>
        Invite = 102,
    }
}
