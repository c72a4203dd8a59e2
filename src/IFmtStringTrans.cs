/// <summary>
/// Implementers parse from a data string; the inherited object.ToString already satisfies the
/// ToString member.
/// </summary>
public interface IFmtStringTrans
{
	bool SettingFromDataStr(string strData);

	string ToString();
}
