namespace Game.Type
{
    /// <summary>
    /// 格子索引範圍: 身上物品格 1 ~ 50 (Cplayer.Thing)
    /// </summary>
    public enum E_SuperID : byte
    {
        T_ItemMin = 1,
        T_ItemMax = WLConst.cthingMax,
    }
}
