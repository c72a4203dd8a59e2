/// <summary>
/// Adds a read-only integer TargetID to the data-string contract of IFmtStringTrans.
/// </summary>
public interface IGuideToIDVerder : IFmtStringTrans
{
	int TargetID { get; }
}
