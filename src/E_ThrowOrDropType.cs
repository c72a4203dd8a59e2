/// <summary>
/// Sixteen values numbered from zero: None is the default and EightTwelve is fifteen.
/// </summary>
public enum E_ThrowOrDropType
{
	None,
	GridToGrid,
	GridToGround,
	UseItem,
	Compound,
	Delivery,
	NpcStore,
	BuyItemStall,
	Recycle,
	GarageToItem,
	ItemToGarage,
	MoveGarage,
	MiniThingToItem,
	ItemToMiniThing,
	MoveMiniThing,
	EightTwelve
}
