/*
 * Shows the player's 50-slot bank as an item grid and checks bank drag-and-drop moves before
 * sending them to the server. UpdateItemImage rebuilds the grid from the player's BankThing array.
 * Moves inside the bank go through SendMoveBankItem, which calls CheckBigSizeEmpty and CheckSpace.
 * Moves to the bag go through SendBankDropToBag, which calls CheckSpace2 against the bag form's
 * grid. FirstGridInitDelg must run before clicks and drags reach SelectItem, OnDragBegin and
 * onDragEnd.
 */
using UnityEngine;
using Game;
using Game.Connect;
using Game.Type;
using Game.Type.Thing;
using static Game.Logic.UIHandle;
using Game.Data;
using Game.Logic;
using System;

public class CUI_BankGridForm : CUI_ItemGridForm
{

    /// <summary>
    /// 倉庫物品取用
    /// </summary>
    public bool[] BankVal = new bool[51];

    protected override CBaseThing[] FRefThingAry
    {
        get
        {
            // Returns null while no in-game player exists.
            if (WL.InGamePlayer != null)
                return WL.InGamePlayer.BankThing;
            return null;
        }
    }
    public override float C_GridStartX
    {
        get { return -353.7f; }
    }
    public override float C_GridStartY
    {
        get { return -42; }
    }
    public override string MyObjName
    {
        get
        {
            return "Form_Bank";
        }
    }
    public override void TriggerAppear() { }
    public override void Appear()
    {
    }
    public override void Disappear()
    {
    }
    public override void OnCreateDo()
    {

    }
    public override void OnShowStateChange()
    {
    }

    /// <summary>
    /// 更新道具圖示
    /// </summary>
    public override void UpdateItemImage()
    {
        Cplayer player = WL.GameManager.HumManage.GetInGamePlayer();
        if (!ItemGrid)
        {
            // Creates a 50-cell grid on first use; later calls reset the existing grid to 50 cells
            // instead.
            ItemGrid = CTRE_ItemGrid.Create(50, 50);
        }
        else
        {
            ItemGrid.DoReset(50); 
        }

        // Slot 0 is skipped. Each slot holding a nonzero ID is placed at its own index, so the
        // grid layout matches the bank slot numbers.
        for (int i = 1; i <= 50; i++)
        {
            if ((player.BankThing[i] != null) && (player.BankThing[i].ID != 0))
            {
                byte item_grid_pos = (byte)i;
                ItemGrid.AddItemInto(
                    player.BankThing[i].ID,
                    player.BankThing[i].Quant, 
                    ref item_grid_pos);
            }
        }

        SetGridContents();
       
    }
            /// <summary>
    /// 倉庫與身上拖曳(to身上)
    /// </summary>
    public void SendBankDropToBag(byte bySIdx, byte byDIdx)
    {
        Cplayer player = WL.InGamePlayer;
        byte ItemQuantity = 0;
        if (bySIdx < 1 || bySIdx > 50) return;
        if (byDIdx < 1 || byDIdx > 50) return;

        // HeadIdx 0 marks an empty source slot. A slot covered by a multi-cell item reports that
        // item's head slot.
        if (player.BankThing[bySIdx].HeadIdx == 0) return;
        if (ItemImage[player.BankThing[bySIdx].HeadIdx].ID == 0) return;



        byte DHeadIdx;
        // The destination head comes from the bag form's grid. For an empty bag cell it is 0, and
        // the item ID read at index 0 is what the following checks compare.
        DHeadIdx = UI_ItemForm.ItemGrid.ItemInfoAry[byDIdx].HeadIdx;
        // A destination holding a different item is refused; items are not swapped into the bag.
        if (UI_ItemForm.ItemGrid.ItemInfoAry[DHeadIdx].Id > 0 &&
            UI_ItemForm.ItemGrid.ItemInfoAry[DHeadIdx].Id != ItemImage[player.BankThing[bySIdx].HeadIdx].ID)
        {
            return;
        }

        if (
            UI_ItemForm.ItemGrid.ItemInfoAry[DHeadIdx].Id == ItemImage[player.BankThing[bySIdx].HeadIdx].ID &&
            !DataMgrs.ItemData.GetCanOverlap((ushort)ItemImage[player.BankThing[bySIdx].HeadIdx].ID)
            ) 
        { return; }

        if (
            UI_ItemForm.ItemGrid.ItemInfoAry[DHeadIdx].Id == ItemImage[player.BankThing[bySIdx].HeadIdx].ID &&
            DataMgrs.ItemData.GetCanOverlap((ushort)ItemImage[player.BankThing[bySIdx].HeadIdx].ID))
        {
            // Stacks cap at 50, so a stack of 50 leaves no room and the drop is dropped. For
            // example, a quantity of 47 leaves 3.
            ItemQuantity = (byte)(50 - UI_ItemForm.ItemGrid.ItemInfoAry[DHeadIdx].Quant);
            if (ItemQuantity == 0)
                return;
        }
        else
        {
            // A different or empty destination needs the whole footprint of the bank item to be
            // free in the bag.
            if (!CheckSpace2(byDIdx, bySIdx)) return;
        }

        // Message 30/5 carries the bag slot first and the bank slot second.
        WL.GameManager.FConnect.SedMessage((byte)30, (byte)5,
           CBaseConnect.ByteToChar(byDIdx) + CBaseConnect.ByteToChar(bySIdx));
    }

    /// <summary>
    /// Checks that the bank item at bySIdx fits at bag slot byDIdx. The footprint must stay inside
    /// the bag grid's bounds, and every cell it covers must have HeadIdx 0; a cell of any item,
    /// including the dragged one, blocks it.
    /// </summary>
    public bool CheckSpace2(byte byDIdx, byte bySIdx)
    {
        ushort wId;
        byte ItemPos = 0;
        Cplayer player = WL.InGamePlayer;       
        wId = (ushort)ItemImage[player.BankThing[bySIdx].HeadIdx].ID;
        if (wId == 0) return false;
        if (byDIdx <= 0) return false;
        if (byDIdx > 50) return false;

        var size = CTRE_ItemGrid.GetItemSize(wId);
        var area = UI_ItemForm.ItemGrid.GetItemGridArea(byDIdx, size);
       
        if (area.x < UI_ItemForm.ItemGrid.ThingGrid_Left) return false;
        // width and height act as the last column and row covered, since the loops below include
        // them.
        if (area.width > UI_ItemForm.ItemGrid.ThingGrid_Right) return false;
        if (area.y < (UI_ItemForm.ItemGrid.ThingGrid_Top)) return false;
        if (area.height > (UI_ItemForm.ItemGrid.ThingGrid_Bottom)) return false;
        for (int j = (int)area.x; j <= (int)area.width; j++)
        {
            for (int i = (int)area.y; i <= (int)area.height; i++)
            {
                // Converts column and row to a slot index, using ThingGrid_Right as the row
                // length.
                ItemPos = (byte)(j + UI_ItemForm.ItemGrid.ThingGrid_Right * i);
                if (UI_ItemForm.ItemGrid.ItemInfoAry[ItemPos].HeadIdx != 0)
                {
                    return false;
                }
            }
        }

        return true;
    }

	public void SendMoveBankItem(byte bySIdx, byte byDIdx)
	{
        Cplayer player = WL.InGamePlayer;
        byte ItemQuantity = 0;

        // Both slots must pass CheckCanPut. When the source is empty, the remaining checks are
        // skipped and the move is sent as is.
        if (!CBankThingManage.CheckCanPut(bySIdx) || !CBankThingManage.CheckCanPut(byDIdx)) return;

        if (player.BankThing[bySIdx].ID > 0)
        {
            // Dropping onto the same stackable item merges the two stacks, so only stack room
            // matters and the footprint check is skipped.
            if (player.BankThing[byDIdx].ID == player.BankThing[bySIdx].ID && DataMgrs.ItemData.GetCanOverlap(player.BankThing[byDIdx].ID))
            {
                ItemQuantity = (byte)(50 - player.BankThing[byDIdx].Quant);
                if (ItemQuantity == 0)
                    return;
            }
            else
            {
                if (!CheckBigSizeEmpty(bySIdx, byDIdx))
                {
                    return;
                }
            }
        }     
        // Message 30/3 carries source then destination, the opposite order from the bag drop.
        WL.GameManager.FConnect.SedMessage((byte)30, (byte)3,
            CBaseConnect.ByteToChar(bySIdx) + CBaseConnect.ByteToChar(byDIdx));
	}

    /// <summary>
    /// Decides whether a bank item can move from SItemPos to DItemPos, possibly swapping with a
    /// destination item. Both positions are first turned into head slots. A swap where either item
    /// is big-size is refused. Otherwise each item must fit at the other's position, while the
    /// cells of the two items count as free. Exceptions are logged and give false.
    /// </summary>
    public bool CheckBigSizeEmpty(byte SItemPos, byte DItemPos)
    {
        Cplayer player = WL.InGamePlayer;
        if (!player) return false;
        COneItemData SItemData, DItemData;
        bool CanUse = false;
        if ((SItemPos < 1) || (SItemPos > 50)) return CanUse;
        if ((DItemPos < 1) || (DItemPos > 50)) return CanUse;


        if (player.BankThing[SItemPos].ID == 0)
            return CanUse;

        // Dragging from any cell of a multi-cell item is treated as dragging from its head.
        if (player.BankThing[SItemPos].HeadIdx != 0 && SItemPos != player.BankThing[SItemPos].HeadIdx)
        {
            SItemPos = player.BankThing[SItemPos].HeadIdx;
        }

        // The destination is moved to its head only when it belongs to another item. A cell of the
        // dragged item itself keeps its own position.
        if (player.BankThing[DItemPos].HeadIdx != 0 && player.BankThing[DItemPos].HeadIdx != player.BankThing[SItemPos].HeadIdx &&
               DItemPos != player.BankThing[DItemPos].HeadIdx)
        {
            DItemPos = player.BankThing[DItemPos].HeadIdx;
        }

        SItemData = DataMgrs.ItemData.GetOneItem(ItemImage[player.BankThing[SItemPos].HeadIdx].ID);
        DItemData = DataMgrs.ItemData.GetOneItem(ItemImage[player.BankThing[DItemPos].HeadIdx].ID);
        if (player.BankThing[DItemPos].HeadIdx != 0 && player.BankThing[SItemPos].HeadIdx != player.BankThing[DItemPos].HeadIdx)
        {
            if (DataMgrs.ItemData.IsBigSizeItem(SItemData.ID) || DataMgrs.ItemData.IsBigSizeItem(DItemData.ID))
            {
                return CanUse;
            }
        }

        try
        {
            // Checks that the source item fits at the destination, with the cells of both items
            // treated as free.
            if (!CheckSpace(DItemPos, player.BankThing[DItemPos].HeadIdx, player.BankThing[SItemPos].HeadIdx))
                return CanUse;

            // The swap-back check runs only when another item occupies the destination. It passes
            // the destination head as the item to place, so that item is checked at the source
            // position.
            if (player.BankThing[DItemPos].HeadIdx != 0 &&
                player.BankThing[DItemPos].HeadIdx != player.BankThing[SItemPos].HeadIdx &&
                !CheckSpace(SItemPos, player.BankThing[SItemPos].HeadIdx, player.BankThing[DItemPos].HeadIdx)
                )
                return CanUse;

            CanUse = true;
            return CanUse;

        } catch (Exception e) {
            
            WL.DebugLog.AddErrLog(this, e);
        }
        return CanUse;
    }


    /// <summary>
    /// Checks that the item at aSHeadIdx fits at bank slot ItemPos. The footprint area comes from
    /// the bank's own grid and must stay inside columns 1 to 5 and rows 0 to 9. Each covered cell
    /// must be empty or belong to aDHeadIdx or aSHeadIdx.
    /// </summary>
    public bool CheckSpace(byte ItemPos, byte aDHeadIdx, byte aSHeadIdx)
    {

        Cplayer player = WL.InGamePlayer;
        if (!player) return false;

        Rect Area;
        TPoint size;
        bool CanUse = false;
        byte tpos = 0;
        ushort wId;
        byte[] Pos = new byte[51];

        wId = player.BankThing[aSHeadIdx].ID;
        if (wId == 0) return CanUse;
        if (ItemPos <= 0) return CanUse;
        if (ItemPos > 50) return CanUse;

        size = CTRE_ItemGrid.GetItemSize(wId);
        Area = ItemGrid.GetItemGridArea(ItemPos, size);
        if (Area.x < 1)
        {
            return CanUse;
        }
        if (Area.width > 5)
        {
            return CanUse;
        }
        if (Area.y < 0)
        {
            return CanUse;
        }
        if (Area.height > 9)
        {
            return CanUse;
        }
        for (int j = (int)Area.x; j <= (int)Area.width; j++)
        {
            for (int i = (int)Area.y; i <= (int)Area.height; i++)
            {
                // Five columns per row with columns starting at 1, so column 3 of row 2 is 3 + 5 *
                // 2 = slot 13, and the range 1 to 50 covers all bank slots.
                tpos = (byte)(j + 5 * i);
                if ((player.BankThing[tpos].HeadIdx != 0 && player.BankThing[tpos].HeadIdx != aDHeadIdx && player.BankThing[tpos].HeadIdx != aSHeadIdx)
                    || (Pos[tpos] != 0 && Pos[tpos] != aSHeadIdx))
                {
                    return CanUse;
                }
                // Marks each cell as claimed by the placed item within this call.
                Pos[tpos] = aSHeadIdx;
            }

        }
        CanUse = true;
        return CanUse;
    }

    public void FirstGridInitDelg()
    {
        // EventDelegate binds handlers by method name, so renaming SelectItem, onDragEnd or
        // OnDragBegin silently breaks the binding. Each handler receives the grid's game object.
        UIEventTrigger g = go_ItemGrid.GetComponent<UIEventTrigger>();
        if (g != null)
        {
            EventDelegate eve = new EventDelegate(this, "SelectItem");
            eve.parameters[0] = new EventDelegate.Parameter(go_ItemGrid, "gameObject");
            g.onClick.Add(eve);
            eve = new EventDelegate(this, "onDragEnd");
            eve.parameters[0] = new EventDelegate.Parameter(go_ItemGrid, "gameObject");
            g.onDragEnd.Add(eve);
            eve = new EventDelegate(this, "OnDragBegin");
            eve.parameters[0] = new EventDelegate.Parameter(go_ItemGrid, "gameObject");
            g.onDragStart.Add(eve);
        }

        // Only the toggle of the first item image is put in the bank's toggle group.
        ItemImage[1].GroupedToggle.group = Game.Const.gFormConst.C_UIGrp_Bank;
    }

    private void OnDragBegin(GameObject go)
    {
        CustomDragDropItem drag_drop_item = go.GetComponent<CustomDragDropItem>();
        if (drag_drop_item != null)
        {
            // In small bank mode the dragged icon is drawn at 70% scale; otherwise it is drawn at
            // full size.
            if (UI_BankForm.BorS == E_BigOrSmall.small)
            {
                drag_drop_item.m_fScale = 0.7f;
            }
            else drag_drop_item.m_fScale = 1f;
        }
        this.onDragStart(go);
    }

	/// <summary>
	/// 選那裡
	/// </summary>
	private void SelectItem(GameObject go_itemGridIdx)
	{
        Cplayer player = WL.InGamePlayer;
        if (!player) return;
        if (!UI_BankForm.FShowObj) return;

        
		// The clicked cell's game object name must be its slot number. A name that is not a number
		// is logged and ignored.
		string name = go_itemGridIdx.name;
        int go_itemGridIdx_value;
		if(!int.TryParse(name, out go_itemGridIdx_value))
		{
			WL.DebugLog.AddLog("無效索引值");
			return;
		}

        if (ItemImage[go_itemGridIdx_value].ID == 0) return;

        if (UI_BankForm.BorS == E_BigOrSmall.small)
        {
            // Small mode shows the BankSmall popup. In big mode, slots 1 to 25 pass true as the
            // fourth argument and slots 26 to 50 pass false.
            CMainForm.Instance.ShowPopItemInfo(true, ItemImage[go_itemGridIdx_value], E_PopInfoShowkind.BankSmall, false, true);
        }
        else if (go_itemGridIdx_value <= 25)
        {
            CMainForm.Instance.ShowPopItemInfo(true, ItemImage[go_itemGridIdx_value], E_PopInfoShowkind.BankBig, true, true);
          
        }
        else
        {
            CMainForm.Instance.ShowPopItemInfo(true, ItemImage[go_itemGridIdx_value], E_PopInfoShowkind.BankBig, false, true);
        }

		// Clicking toggles SelectedKind between 0 and 5 and mirrors the result in BankVal. Any
		// other SelectedKind value is left unchanged.
		if (ItemImage[go_itemGridIdx_value].SelectedKind == 0)
		{
			ItemImage[go_itemGridIdx_value].SelectedKind = 5;
			BankVal[go_itemGridIdx_value] = true;
		}
		else if (ItemImage[go_itemGridIdx_value].SelectedKind == 5)
		{
			ItemImage[go_itemGridIdx_value].SelectedKind = 0;
			BankVal[go_itemGridIdx_value] = false;
		}
	}

    protected override void onDragEnd(GameObject go_itemGridIdx, CustomDragDropItem TargetItem = null)
    {
        // The base handler always runs without a target item. After it, the bank form is
        // refreshed.
        base.onDragEnd(go_itemGridIdx, null);

        UI_BankForm.OnShowStateChange();
    }
}
