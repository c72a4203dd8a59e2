namespace Game.Type
{
    /// <summary>
    /// 宠物装备格 (1 ~ 6); 右手 (武器) 在第 3 格, 与 Equip[3] 为武器相同.
    /// </summary>
    public enum EEquip
    {
        Right_Hand = 3,
    }
}
