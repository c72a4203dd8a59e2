/// <summary>
/// Supplies the first hot position and the gap as floats, plus a method that creates the hot grids.
/// </summary>
public interface IHotKeySetter
{
	float C_FirstHotPosX { get; }

	float C_FirstHotPosY { get; }

	float C_HotGap { get; }

	void CreateHotGrids();
}
