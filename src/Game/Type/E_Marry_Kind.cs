namespace Game.Type
{
	/// <summary>
	/// None is 0, so the default value means neither marriage nor divorce.
	/// </summary>
	public enum E_Marry_Kind
	{
		None,
		Marry,   //结婚
		Divorce, //离婚
	}
}
