/// <summary>
/// Values start at 1, so a zero default matches no named member.
/// </summary>
public enum E_ShowProgress
{
	Download = 1,
	House,
	LoadLevel
}
