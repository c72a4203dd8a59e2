/// <summary>
/// None is -1, so OnCreate takes zero; Max, 4, equals the count of real kinds.
/// </summary>
public enum E_MemWatchKind
{
	None = -1,
	OnCreate = 0,
	OnLoadLocal = 1,
	OnLoadBundle = 2,
	OnFinalize = 3,
	Max = 4
}
