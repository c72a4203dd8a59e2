/// <summary>
/// Two sort orders; SortbySize is zero, so it is the default.
/// </summary>
internal enum SortKind
{
	SortbySize,
	SortbyName
}
