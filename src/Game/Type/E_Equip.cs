namespace Game.Type
{
    /// <summary>
    /// 自動修理用的修理工具格 (CAutoPlayManager, 1 ~ Ring, 共 gAutoPlayConst.C_RepairToolsCount 個)
    /// </summary>
    public enum E_Equip : byte
    {
        Weapon = 1,     // 武器
        Ring = 2,       // 戒指
    }
}
