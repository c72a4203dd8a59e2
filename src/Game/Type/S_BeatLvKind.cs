namespace Game.Type
{
    /// <summary>
    /// 物品打造等級 (BeatLv, SaddleBeatLv)
    /// </summary>
    public enum S_BeatLvKind
    {
        BeatLvKindNull = 0,        // 未打造
    }
}
