namespace Game.Type
{
	/// <summary>
	/// Default is 0, so an unset field reads as the default source.
	/// </summary>
	public enum E_MoneyPointFrom
	{
		Default,//预设
		Item,//点卡
		PayReward,//点卡方案展翅奖励
		MoneyExtraPoint,//Money系好雷姆作用
	}
}
