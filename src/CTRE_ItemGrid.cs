/*
 * Keeps a client-side item grid where each item covers a rectangle of cells whose size comes from
 * the item data. Every covered cell holds the same head index, item id and quantity, and the head
 * index is the item's top-left cell. FindInsPos and FindEmpty scan cells in index order for a free
 * spot, and CanMoveItemTo works out how many units fit at a cell. AddItemInto, RemoveItem and
 * CloneTo change the cells, with SetItemGridAry doing the writes. DoInitq, or Create, must run
 * first, because it allocates the cell array and sets the grid bounds that every index calculation
 * depends on.
 */
using System;
using UnityEngine;

using Game.Type;
using Game.Data;

/// <summary>
/// Cell indexes are 1-based and laid out row by row: index = row * ThingGrid_Right + column, where
/// the column runs from 1 to ThingGrid_Right and the row from ThingGrid_Top to ThingGrid_Bottom.
/// </summary>
public class CTRE_ItemGrid : Game.Type.CBaseClientObj
{
	//------------------------------------------------------------
	//------------------------------------------------------------

	public byte ItemInfoArySize;
	/// <summary>
	/// Has ItemInfoArySize + 1 entries, so valid cell indexes run from 1 to ItemInfoArySize and
	/// slot 0 stays unused.
	/// </summary>
	public rdRe_ItemGridInfo[] ItemInfoAry;

	/// <summary>
	/// Stack limit for one cell; CanMoveItemTo checks it only for items whose overlap flag is set.
	/// </summary>
	public byte OneGridMaxQuant;

	/// <summary>
	/// ThingGrid_Right is both the last column and the row width used in every index calculation.
	/// </summary>
	public byte ThingGrid_Left;
	public byte ThingGrid_Right;
	public byte ThingGrid_Top;
	public byte ThingGrid_Bottom;

	//------------------------------------------------------------
	public static CTRE_ItemGrid Create(byte aOneGridMaxQuant, byte aItemInfoArySize = 50)
	{
		CTRE_ItemGrid rd = ScriptableObject.CreateInstance<CTRE_ItemGrid>();
		// CreateInstance is needed because the type derives from a ScriptableObject, so it is not
		// built with new.
		rd.DoInitq(aOneGridMaxQuant, aItemInfoArySize);
		return rd;
	}

	//------------------------------------------------------------
	public void DoInitq(byte aOneGridMaxQuant, byte aItemInfoArySize = 50)
	{
		OneGridMaxQuant = aOneGridMaxQuant;

		ItemInfoArySize = aItemInfoArySize;
		ItemInfoAry = new rdRe_ItemGridInfo[ItemInfoArySize + 1];

		// The size matches here, so DoReset clears the freshly allocated entries rather than
		// allocating again.
		DoReset(aItemInfoArySize);
	}

	//------------------------------------------------------------
	//------------------------------------------------------------
	public void DoReset(byte aItemInfoArySize = 50)
	{
		// A new size gives a fresh array of default entries; an unchanged size instead clears each
		// entry, slot 0 included.
		if (ItemInfoArySize != aItemInfoArySize)
		{
			ItemInfoArySize = aItemInfoArySize;
			ItemInfoAry = new rdRe_ItemGridInfo[ItemInfoArySize + 1];
		}
		else
		{
			for (int i = 0; i < ItemInfoAry.Length; i++)
			{
				ItemInfoAry[i].DoClear();
			}
		}

		// The default layout is 5 columns by 10 rows (rows 0-9), giving 50 cells.
		ThingGrid_Left = 1;
		ThingGrid_Right = 5;
		ThingGrid_Top = 0;
		ThingGrid_Bottom = 9;

		// A 25-cell grid keeps 5 columns but only rows 0-4.
		if (ItemInfoArySize == 25)
		{
			ThingGrid_Left = 1;
			ThingGrid_Right = 5;
			ThingGrid_Top = 0;
			ThingGrid_Bottom = 4;
		}
	}

	//------------------------------------------------------------
	public byte AddItemInto(ushort uItemID, byte byQuant, ref byte byInsPos)
	{
		TPoint ItemSize;
		Rect ItemArea = new Rect();

		byte can_ins_q;
		byte rslt_ins_q = 0;

		// A caller-supplied position of 0 asks for automatic placement, and the chosen cell is
		// written back through the ref.
		if (byInsPos == 0)
		{
			byInsPos = FindInsPos(uItemID, byQuant, 0);
		}
		if (byInsPos == 0)
		{
			return rslt_ins_q;
		}

		if (uItemID == 0)
		{
			return rslt_ins_q;
		}

		if (byQuant == 0)
		{
			return rslt_ins_q;
		}

		// The result may be smaller than byQuant when the target stack is partly full, so the
		// return value tells the caller how many units actually went in.
		can_ins_q = CanMoveItemTo(byInsPos, uItemID, byQuant);
		if (can_ins_q == 0)
		{
			return rslt_ins_q;
		}

		byQuant -= can_ins_q;
		rslt_ins_q += can_ins_q;

		ItemSize = GetItemSize(uItemID);
		ItemArea = GetItemGridArea(byInsPos, ItemSize);

		// Rewrites the whole covered area with the new total, so every cell keeps the same head,
		// id and quantity.
		SetItemGridAry(ItemArea, byInsPos, uItemID, (byte)(ItemInfoAry[byInsPos].Quant + can_ins_q));

		return rslt_ins_q;
	}

	//------------------------------------------------------------
	public byte FindInsPos(ushort uItemID, byte byQuant, byte byBeginIdx = 0)
	{
		int i, i_x, i_y;
		TPoint ItemSize;
		byte rtnInsPos = 0;

		if (uItemID == 0)
		{
			return rtnInsPos;
		}

		// Clamps the start index into the range 1 to ItemInfoArySize.
		if (byBeginIdx < 1)
		{
			byBeginIdx = 1;
		}

		if (byBeginIdx > ItemInfoArySize)
		{
			byBeginIdx = ItemInfoArySize;
		}

		ItemSize = GetItemSize(uItemID);

		for (i = byBeginIdx; i <= ItemInfoArySize; i++)
		{
			// Example with 5 columns: i = 7 gives row (6 / 5) = 1 and column 7 - 5 = 2.
			i_y = (i - 1) / ThingGrid_Right;
			i_x = i - i_y * ThingGrid_Right;
			// Skips heads where the item would run past the last column or the last row, so
			// CanMoveItemTo is not called for them.
			if ((i_x + (ItemSize.x - 1) > ThingGrid_Right) || (i_y + (ItemSize.y - 1) > ThingGrid_Bottom))
			{
				continue;
			}

			// A position is accepted only if the full quantity fits there, not just part of it.
			if (CanMoveItemTo((byte)i, uItemID, byQuant) == byQuant)
			{
				rtnInsPos = (byte)i;
				break;
			}
		}

		return rtnInsPos;
	}

	//------------------------------------------------------------
	//------------------------------------------------------------
	public byte FindEmpty(ushort uItemId)
	{
		int i;
		int i_x;
		int i_y;
		Rect GridAreaRc = new Rect();
		TPoint ItemSize;
		byte idx;
		bool isempty;

		byte rslt_idx = 0;

		ItemSize = GetItemSize(uItemId);
		for (i = 1; i <= ItemInfoArySize; i++)
		{
			GridAreaRc = GetItemGridArea((byte)i, ItemSize);
			isempty = true;

			// GridAreaRc.height and width hold the item's last row and last column, not its size.
			if (GridAreaRc.height > ThingGrid_Bottom)
			{
				continue;
			}
			if (GridAreaRc.width > ThingGrid_Right)
			{
				continue;
			}

			//info层
			for (i_y = (int)GridAreaRc.y; i_y <= (int)GridAreaRc.height; i_y++)
			{
				for (i_x = (int)GridAreaRc.x; i_x <= (int)GridAreaRc.width; i_x++)
				{
					// This is an occupancy-only test: any cell with a head counts as taken, even
					// if it holds a stack of the same item.
					idx = (byte)(i_y * ThingGrid_Right + i_x);
					if (ItemInfoAry[idx].HeadIdx != 0)
					{
						isempty = false;
						break;
					}
				}
				if (!isempty)
				{
					break;
				}
			}
			if (isempty)
			{
				rslt_idx = (byte)i;
				break;
			}
		}

		return rslt_idx;
	}

	//------------------------------------------------------------
	// SrcItemIdx : src item idx (init)
	//------------------------------------------------------------
	public byte CanMoveItemTo(byte DestItemIdx, ushort SrcItemID, byte aQuant, byte SrcItemIdx = 0)
	{
		int i;
		int j;
		Rect DistRect = new Rect();
		TPoint ItemSize;
		bool currItemCanOverlap;
		byte answer = 0;

		if (SrcItemID == 0)
		{
			return answer;
		}

		ItemSize = GetItemSize(SrcItemID);
		DistRect = GetItemGridArea(DestItemIdx, ItemSize);
		currItemCanOverlap = GetOverlap(SrcItemID);

		// Every covered cell must lie inside the bounds; the first failing cell returns 0.
		for (i = (int)DistRect.x; i <= (int)DistRect.width; i++)
		{
			for (j = (int)DistRect.y; j <= (int)DistRect.height; j++)
			{
				if (i > ThingGrid_Right || i < ThingGrid_Left)
				{
					return answer;
				}

				if (j > ThingGrid_Bottom || j < ThingGrid_Top)
				{
					return answer;
				}

				if (currItemCanOverlap)
				{
					if (SrcItemIdx == 0)
					{
						// For a stackable item placed fresh, a cell already holding the same item
						// id is allowed.
						if ((ItemInfoAry[j * ThingGrid_Right + i].HeadIdx != 0) && (ItemInfoAry[j * ThingGrid_Right + i].Id != SrcItemID))
						{
							return answer;
						}
					}
					else if ((ItemInfoAry[j * ThingGrid_Right + i].HeadIdx != 0) && (ItemInfoAry[j * ThingGrid_Right + i].HeadIdx != SrcItemIdx) && (ItemInfoAry[j * ThingGrid_Right + i].Id != SrcItemID))
					{
						return answer;
					}

					// A full stack in any covered cell rejects the whole placement.
					if (ItemInfoAry[j * ThingGrid_Right + i].Quant >= OneGridMaxQuant)
					{
						return answer;
					}
				}
				else
				{
					// For a non-stackable item, a cell is free only if it is empty or, when
					// moving, still holds the source item itself.
					if (SrcItemIdx == 0)
					{
						if (ItemInfoAry[j * ThingGrid_Right + i].HeadIdx != 0)
						{
							return answer;
						}
					}
					else if ((ItemInfoAry[j * ThingGrid_Right + i].HeadIdx != 0) && (ItemInfoAry[j * ThingGrid_Right + i].HeadIdx != SrcItemIdx))
					{
						return answer;
					}
				}
			}
		}

		// For stackable items, the quantity that fits is measured against the head cell only.
		if (currItemCanOverlap)
		{
			//count can overlap quant
			if ((ItemInfoAry[DestItemIdx].Quant + aQuant) <= OneGridMaxQuant)
			{
				answer = aQuant;
			}
			else
			{
				// Example: with a limit of 20, 15 units already there and aQuant 10, the result is
				// 5.
				answer = (byte)(OneGridMaxQuant - ItemInfoAry[DestItemIdx].Quant);
			}
		}
		else
		{
			// A non-stackable item always counts as one unit.
			answer = 1;
		}

		return answer;
	}

	//------------------------------------------------------------
	bool GetOverlap(ushort uItemId)
	{
		return DataMgrs.ItemData.GetCanOverlap(uItemId);
	}

	//------------------------------------------------------------
	// return ItemWidth/ItemHeight
	//------------------------------------------------------------
	public static TPoint GetItemSize(ushort uItemID)
	{
		TPoint ItemSize;
		ItemSize.x = 1;
		ItemSize.y = 1;

		// Reads the width and height from the item data, so the preceding 1 × 1 values are always
		// overwritten.
		ItemSize.x = DataMgrs.ItemData.GetOneItem(uItemID).ItemW;
		ItemSize.y = DataMgrs.ItemData.GetOneItem(uItemID).ItemH;

		// A zero width or height falls back to a 1 × 1 item.
		if (ItemSize.x == 0 || ItemSize.y == 0)
		{
			ItemSize = new TPoint(1, 1);
		}

		return ItemSize;
	}

	//------------------------------------------------------------
	public Rect GetItemGridArea(byte BeginIdx, TPoint ItemSize)
	{
		Rect byHeadAreaRc = new Rect();

		// Returns inclusive coordinates: x and y are the first column and row, and width and
		// height are the last column and row. Example: index 7 with a 2 × 2 item gives columns 2-3
		// and rows 1-2, which are cells 7, 8, 12 and 13.
		byHeadAreaRc.y = (float)((BeginIdx - 1) / ThingGrid_Right);
		byHeadAreaRc.height = byHeadAreaRc.y + (ItemSize.y - 1);
		byHeadAreaRc.x = BeginIdx - (byHeadAreaRc.y * ThingGrid_Right);
		byHeadAreaRc.width = byHeadAreaRc.x + (ItemSize.x - 1);

		return byHeadAreaRc;
	}

	//------------------------------------------------------------
	public byte GetHeadIdx(byte byGridIdx)
	{
		byte byHeadIdx = 0;

		// Returns 0 for index 0, for indexes above 50, and for cells with no id or zero quantity.
		if (byGridIdx == 0 || byGridIdx > 50) { return byHeadIdx; }
		if ((int)ItemInfoAry[byGridIdx].Id == 0) { return byHeadIdx; }
		if ((int)ItemInfoAry[byGridIdx].Quant == 0) { return byHeadIdx; }

		byHeadIdx = (byte)ItemInfoAry[byGridIdx].HeadIdx;

		return byHeadIdx;
	}

	//------------------------------------------------------------
	// Remove Quant
	//------------------------------------------------------------
	public bool RemoveItem(byte RemoveIdx, byte RemoveQuant)
	{
		TPoint ItemSize;
		Rect ItemArea = new Rect();

		bool result = false;

		if ((int)ItemInfoAry[RemoveIdx].Id == 0)
		{
			return result;
		}

		// Only acts when called on the item's head cell; any other covered cell returns false.
		if (ItemInfoAry[RemoveIdx].HeadIdx != RemoveIdx)
		{
			return result;
		}

		ItemSize = GetItemSize(ItemInfoAry[RemoveIdx].Id);
		ItemArea = GetItemGridArea(RemoveIdx, ItemSize);

		// A partial removal keeps the item and lowers the quantity in every covered cell; removing
		// the whole quantity or more clears the area.
		if (RemoveQuant < ItemInfoAry[RemoveIdx].Quant)
		{
			SetItemGridAry(ItemArea, ItemInfoAry[RemoveIdx].HeadIdx, ItemInfoAry[RemoveIdx].Id, (byte)(ItemInfoAry[RemoveIdx].Quant - RemoveQuant));
		}
		else
		{
			SetItemGridAry(ItemArea, 0, 0, 0);
		}

		return true;
	}

	//------------------------------------------------------------
	public bool SetItemGridAry(Rect AreaRc, byte byHeadIdx, ushort uItemID, byte byQuant)
	{
		int i, j;
		int idx = 0;

		// Uses the same row-major index as GetItemGridArea, so the rectangle must be inside the
		// grid or the writes land in other cells or out of range.
		for (i = (int)AreaRc.x; i <= (int)AreaRc.width; i++)
		{
			for (j = (int)AreaRc.y; j <= (int)AreaRc.height; j++)
			{
				idx = i + ThingGrid_Right * j;
				ItemInfoAry[idx].HeadIdx = byHeadIdx;
				ItemInfoAry[idx].Id = uItemID;
				ItemInfoAry[idx].Quant = byQuant;
			}
		}
		return true;
	}

	//------------------------------------------------------------
	public bool CloneTo(CTRE_ItemGrid aDestItemGrid)
	{
		bool rtnb = false;
		// Any exception, such as a destination array shorter than this grid's, ends in false;
		// entries copied before the failure stay in the destination.
		try
		{
			if (aDestItemGrid == null)
			{
				return rtnb;
			}

			// Copies entries 1 to ItemInfoArySize only; the destination's bounds and sizes are
			// left unchanged.
			for (int i = 1; i <= ItemInfoArySize; i++)
			{
				aDestItemGrid.ItemInfoAry[i] = this.ItemInfoAry[i];
			}

			rtnb = true;
		}
		catch
		{
		}

		return rtnb;
	}
}
