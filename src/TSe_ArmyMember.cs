/// <summary>
/// Member entry with profile, palette and status fields. Its TTH_authority permission set is copied
/// by value, while copies share one DutyFlag array by reference.
/// </summary>
public struct TSe_ArmyMember
{
	public int ID;

	public bool IncomingMsg;

	public byte Face;

	public string Name;

	public byte Lv;

	public byte Job;

	public byte Degree;

	public byte Element;

	public byte Sex;

	public byte HeadStyle;

	public int Palette1;

	public int Palette5;

	public TTH_authority authority;

	public int DonateValue;

	public bool[] DutyFlag;

	public string Nickname;

	public bool isCheck;

	public byte OnState_Kind;

	public bool IsShow;
}
