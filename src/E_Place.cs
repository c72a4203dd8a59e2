/// <summary>
/// 装备栏 (Equip / Equips) 的位置
/// </summary>
public enum E_Place
{
    weapon = 3,     //武器
}
