/// <summary>
/// Four modes numbered from zero; the zero default is E_PillarWorkMode_None.
/// </summary>
public enum E_PillarWorkMode
{
	E_PillarWorkMode_None,
	E_PillarWorkMode_Add,
	E_PillarWorkMode_Del,
	E_PillarWorkMode_Move
}
