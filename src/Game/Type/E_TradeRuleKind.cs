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
		BetweenPlayers, //玩家之间 (RevTradeRules 从此种类起读取)
		Invalid = 0xFF, //无效
	}
}
