/// <summary>
/// Exposes a get-only int GrpIdx; the interface sets no range for it.
/// </summary>
public interface IGroupAble
{
	int GrpIdx { get; }
}
