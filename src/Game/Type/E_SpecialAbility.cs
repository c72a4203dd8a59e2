using Game.Const;

namespace Game.Type
{
    /// <summary>
    /// 物品特殊能力 (COneItemData.SpecialAbility), 其他值見 gItemSpecialEffect
    /// </summary>
    public enum E_SpecialAbility
    {
        ChangeLookLook = gItemSpecialEffect.ItemSpec_ChangeBody,   // 变身
        ChangeSpecificThing = 181,  // 变成指定物品
        CopyPet = 182,              // 复制宠物
        Vender = 183,               // 摆摊
        eRopeSkill = 184,           // 烟火绳索 (宠物专用)
        eSceptreSkill = 185,        // 权杖 (宠物专用)
    }
}
