namespace Game.Type
{
    /// <summary>
    /// 宠物裝備格 (CFollowNpc.Equips, 7 格); CMap refits slot 3 as the appearance
    /// </summary>
    public enum E_FNpcEquip
    {
        App = 3,     //外觀
    }
}
