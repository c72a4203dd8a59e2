/// <summary>
/// A single parameterless OnClickDo callback, with no result, for implementers to supply.
/// </summary>
public interface IGuideClickDo
{
	void OnClickDo();
}
