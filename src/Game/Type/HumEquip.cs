namespace Game.Type
{
    /// <summary>
    /// 宠物/角色的裝備格範圍: 第 1 到 6 格, 第 0 格不用
    /// </summary>
    public enum HumEquip
    {
        equBegin = 1,
        equEnd = 6,
    }
}
