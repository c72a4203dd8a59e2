/*
 * Friend entry holding ID, name strings, level, job, palette and status fields. In a default
 * instance the three strings are null and the bools are false.
 */
using Game.Type;
using Game.Type.Role;

public struct TOneFriend
{
	public int ID;

	public bool IncomingMsg;

	public byte Face;

	public string Name;

	public byte LV;

	public E_CareerType Job;

	public byte Degree;

	public byte Element;

	public byte Sex;

	public byte HeadStyle;

	public int Palette1;

	public int Palette5;

	public string Nickname;

	public string OrgName;

	public int PKWinNum;

	public bool IsChecked;

	public byte ConnectStatus;

	public rPallet PlayerPallet;
}
