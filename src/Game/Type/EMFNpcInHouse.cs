namespace Game.Type
{
    /// <summary>
    /// 营地里闲置宠物的格位: None 为 0 (不使用), One_1 ~ One_6 为 1 ~ 6, Max 为阵列长度.
    /// </summary>
    public enum EMFNpcInHouse
    {
        None = 0,
        One_1,
        One_2,
        One_3,
        One_4,
        One_5,
        One_6,
        Max,
    }
}
