namespace Game.Type
{
	/// <summary>
	/// 交易规则
	/// </summary>
	public struct rTradeRules
	{
		/// <summary>
		/// Both fields are unsigned, so neither can hold a negative amount.
		/// </summary>
		public uint Income;		//收入
		public uint Expenditure;	//支出
	}
}
