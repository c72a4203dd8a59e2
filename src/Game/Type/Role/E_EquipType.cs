namespace Game.Type.Role
{
    /// <summary>
    /// 结婚卡片上人物装备与调色盘部位 (CHumManage.SeparatePatt 的 iKind: 1 上, 2 中, 3 下, 4 装饰)
    /// </summary>
    public enum E_EquipType
    {
        Head = 0,       //头 (CFightUnit 自 Head 至 Weapon 重建装备)
        Weapon = 1,     //武器
        Clothes = 2,    //衣服
        Hat = 3,        //帽子
    }
}
