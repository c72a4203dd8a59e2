/// <summary>
/// A per-method timing record: begin and end times, hit count, and total, average and peak cost.
/// </summary>
internal struct TimeMonitor
{
	public string ClassName;

	public string MethodName;

	public string Param;

	public float BeginTime;

	public float EndTime;

	public uint HitCount;

	public float TotalCost;

	public float AvgTime;

	public float PeekTime;
}
