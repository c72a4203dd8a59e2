/*
 * Plain record of one shop entry: slot index, item ID, quantity and price.
 */
using UnityEngine;

public class COneShopItemInfo {

	public byte byThingIdx;
	public ushort wItemID;
	public byte byQuant;
	public int iPrice;

	public COneShopItemInfo()
	{
		Reset();
	}
	
	/// <summary>
	/// Zeroes all four fields; the constructor calls it too.
	/// </summary>
	public void Reset()
	{
		byThingIdx = 0;
		wItemID = 0;
		byQuant = 0;
		iPrice = 0;
	}
}
