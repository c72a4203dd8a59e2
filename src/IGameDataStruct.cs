/// <summary>
/// One parameterless clear method; what it releases is left to each implementer.
/// </summary>
public interface IGameDataStruct
{
	void LargeMemoryClear();
}
