/// <summary>
/// Three causes numbered 0 to 2; Cause_TimeOut is zero and therefore the default.
/// </summary>
internal enum PrintCause
{
	Cause_TimeOut,
	Cause_SceneChange,
	Cause_Debug
}
