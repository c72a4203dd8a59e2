/// <summary>
/// 战斗中状态栏 (StateRSkillID 阵列长度 3, 0 不使用).
/// </summary>
public enum E_StateField
{
    ManaTwoTurns = 1,
    TwiceAtkOneTurn,
}
