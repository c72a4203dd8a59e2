namespace Game.Type
{
    /// <summary>
    /// 自動丟棄的物品格 (CAutoPlayManager, Quest1 ~ Quest5, 共 gAutoPlayConst.C_ThrowIDCount 個)
    /// Max 為陣列長度 (0 不用)
    /// </summary>
    public enum E_AddiKind : byte
    {
        Quest1 = 1,
        Quest2,
        Quest3,
        Quest4,
        Quest5,
        Max,
    }
}
