/// <summary>
/// Pairs an integer ID with an integer Index; both default to zero.
/// </summary>
public struct TCY_Partner
{
	public int ID;

	public int Index;
}
