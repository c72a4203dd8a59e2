namespace Game.Type
{
	/// <summary>
	/// Empty is 0, so a zeroed field means bare hands.
	/// </summary>
	public enum E_WeaponKind
	{
        Empty, //空手
        Knife, //刀剑
        Sword, //大剑
        Spear, //枪戟
        Bow, //弓
        Cane, //杖
        Claw, //爪刃
        Fist, //拳套
		Axe, //斧头
		Stick, //棒子
		Magic, //魔法系(为了杖与头发分开)
		Gun, //枪
		WP_Double, //双持 (CUI_BattleSkill: 此值以下的武器有技能格)
		WP_Empty = 255, //无武器资料
		/// <summary>
		/// Pinned to 250, far from the other kinds.
		/// </summary>
		Bazooka = 250, //巴祖卡炮
	}
}
