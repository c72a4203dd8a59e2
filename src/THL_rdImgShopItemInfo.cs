/// <summary>
/// A shop entry whose original and current prices are ushort values, each at most 65535.
/// </summary>
public struct THL_rdImgShopItemInfo
{
	public ushort SIdx;

	public ushort Id;

	public byte Item_Kind;

	public bool bVisible;

	public byte Quant;

	public ushort OriMoney;

	public ushort Money;

	public byte Rebate;

	public byte LogKind;
}
