/// <summary>
/// Five independent permission flags; a default value grants none of them.
/// </summary>
public struct TTH_authority
{
	public bool organize;

	public bool InviteJoin;

	public bool WarehouseView;

	public bool WarehouseUse;

	public bool EditEmblem;
}
