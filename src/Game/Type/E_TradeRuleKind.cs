namespace Game.Type
{
	/// <summary>
	/// 交易规则类型
	/// </summary>
	public enum E_TradeRuleKind
	{
		/// <summary>
		/// None is 0.
		/// </summary>
		None,
		Interchangeable,    //可交换的
		SellToNpc,  //卖给NPC
	}
}
