/// <summary>
/// Ten choices numbered from zero: None is zero and LastChoose is nine.
/// </summary>
public enum E_FightChoose
{
	None,
	NormalAttack,
	SkillAttack,
	Guard,
	Grab,
	Esacape,
	Auto,
	Item,
	ChangeMemeber,
	LastChoose
}
