/// <summary>
/// 道具资料的种类 (COneItemData.Kind)
/// </summary>
public enum E_ItemKind : byte
{
    Skill = 30,     //使用时施放 SkillLink 特技的道具
}
