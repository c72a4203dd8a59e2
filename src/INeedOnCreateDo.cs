/// <summary>
/// A single parameterless OnCreateDo hook with no result.
/// </summary>
public interface INeedOnCreateDo
{
	void OnCreateDo();
}
