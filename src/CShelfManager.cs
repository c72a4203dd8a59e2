/// <summary>
/// Keeps the client copy of items placed for sale on shelf furniture and applies server packets
/// that put items up, take them back or sell them. CShelfManager owns an array of CStallInFurItem
/// with one entry per stall number 1..50; each entry records the item, its quantity and price, the
/// furniture, and its position on that furniture. Placing an item writes the stall number into the
/// furniture's FurStallItemary and redraws the furniture's picture at that position. Removing an
/// item writes 0 there, clears the entry and redraws. The shelf form switches to its sell or buy
/// view depending on whether the local player owns the shelf.
/// </summary>
public class CStallInFurItem
{
    public Game.Type.TPoint DnptGapLeftTop = new Game.Type.TPoint(0, 0);

    public int ID;
    public ushort FurIdx;
    public byte ItemInFurIdx;
    public int ItemInStallaryIdx;
    public byte ItemQuant;
    public int StallPrice;
    public byte BagIdx;
    public bool Visible;
    public int ShowX;
    public int ShowY;
    public int MapX;
    public int MapY;

    public Game.Type.rThingBuf TheThing = new Game.Type.rThingBuf();

    /// <summary>
    /// Clear resets ItemInStallaryIdx and hides the entry, so both are set after it; a new entry is
    /// visible while a cleared one is not.
    /// </summary>
    public CStallInFurItem(int iIdx)
    {
        Clear();

        ItemInStallaryIdx = iIdx;
        Visible = true;
    }

    /// <summary>
    /// Resets every field, including ItemInStallaryIdx and Visible, so a cleared entry counts as
    /// unoccupied (ID 0) and is hidden.
    /// </summary>
    public void Clear()
    {
        this.ID = 0;
        this.FurIdx = 0;
        this.ItemInFurIdx = 0;
        this.ItemInStallaryIdx = 0;
        this.ItemQuant = 0;
        this.StallPrice = 0;
        this.BagIdx = 0;
        this.DnptGapLeftTop = new Game.Type.TPoint(0, 0);
        this.Visible = false;
        this.ShowX = 0;
        this.ShowY = 0;
        this.MapX = 0;
        this.MapY = 0;
        this.TheThing = new Game.Type.rThingBuf();
    }
}

public class CShelfManager : CBaseManage
{
    private Cplayer m_Player;
    /// <summary>
    /// Index 0 is not filled; slots 1..50 are created in Awake, so Clear and the packet handlers
    /// rely on Awake having run.
    /// </summary>
    private CStallInFurItem[] m_StallInFurItemList = new CStallInFurItem[51];

    /// <summary>
    /// Caches the in-game player on first use; Clear drops the cache so the next access picks up
    /// the current player.
    /// </summary>
    private Cplayer mPlayer
    {
        get
        {
            if (m_Player == null)
            {
                m_Player = WL.InGamePlayer;
            }

            return m_Player;
        }
    }

    void Awake()
    {
        for (int i = 1; i <= 50; ++i)
        {
            m_StallInFurItemList[i] = new CStallInFurItem(i);
        }
    }

    public void Clear()
    {
        m_Player = null;

        for (int i = 1; i <= 50; ++i)
        {
            m_StallInFurItemList[i].Clear();
        }
    }

    public override void ResetOnLogout()
    {
        Clear();
    }

    /// <summary>
    /// Places every occupied slot (ID above 0) again on its furniture, using the slot's own index
    /// as the stall number.
    /// </summary>
    public void AddAllItemToStall()
    {
        for (int i = 1; i <= 50; ++i)
        {
            if (m_StallInFurItemList[i] == null)
            {
                continue;
            }

            if (m_StallInFurItemList[i].ID <= 0)
            {
                continue;
            }

            AddItemToStall(m_StallInFurItemList[i].FurIdx, m_StallInFurItemList[i].ItemInFurIdx, (ushort)i);
        }
    }

    //加入摆放柜进行出售模式
    public void AddItemToStall(ushort wFuridx, byte byFurItemIdx, ushort wStallNum)
    {
        if (CUtensilManage.Instance == null)
        {
            return;
        }

        // A found index of 0 skips placement, but the shelf form is still refreshed below.
        ushort wFurIdx = CUtensilManage.Instance.FindFurIdx(wFuridx);
        TGdUtensil pItem = CUtensilManage.Instance.UtensilAry[wFurIdx];

        if (wFurIdx != 0 && pItem != null)
        {
            // Position 1 sits at (MapX, MapY+35); each later position adds 30 to X and subtracts
            // 15 from Y, so position 3 gives (MapX+60, MapY+5).
            m_StallInFurItemList[wStallNum].MapX = pItem.MapX + 30 * (byFurItemIdx - 1);
            m_StallInFurItemList[wStallNum].MapY = pItem.MapY + 35 - 15 * (byFurItemIdx - 1);

            // The furniture records which stall number occupies each of its positions; removal
            // writes 0 back here.
            pItem.FurStallItemary[byFurItemIdx] = (byte)wStallNum;

            pItem.SetShelfSellItemPic(byFurItemIdx, m_StallInFurItemList[wStallNum]);
        }

        if (Game.Logic.UIHandle.ShelfForm != null)
        {
            if (Game.Logic.UIHandle.ShelfForm.GetVisible() == true)
            {
                Game.Logic.UIHandle.ShelfForm.FreshSellFormItem();
            }
        }
    }

    /// <summary>
    /// Collects the occupied slots on this furniture and places each again at its recorded position
    /// and stall number.
    /// </summary>
    public void AddItemToStall(ushort wFuridx)
    {
        CStallInFurItem label;
		System.Collections.Generic.List<CStallInFurItem> itemList = new System.Collections.Generic.List<CStallInFurItem>();

        GetStallInFurItemList(wFuridx, itemList);
		for(int i = 0; i < itemList.Count; i ++)
		{
			label = itemList[i];
			AddItemToStall( wFuridx, label.ItemInFurIdx, (ushort)label.ItemInStallaryIdx );			
		}
		
		itemList.Clear();
		itemList = null;
    }

    /// <summary>
    /// Redraws one furniture position from the slot's current entry; callers clear the entry first
    /// when the item is gone. It does nothing if the furniture is missing or has ID 0.
    /// </summary>
    private void CancelStallItem(ushort wFuridx, byte byFurItemIdx, ushort wStallNum)
    {
        if (CUtensilManage.Instance == null)
        {
            return;
        }

        ushort wFurIdx = CUtensilManage.Instance.FindFurIdx(wFuridx);
        TGdUtensil pItem = CUtensilManage.Instance.UtensilAry[wFurIdx];
        if (pItem == null || pItem.ID == 0)
        {
            return;
        }

        pItem.SetShelfSellItemPic(byFurItemIdx, m_StallInFurItemList[wStallNum]);
    }

    /// <summary>
    /// Sums quantity times price over occupied slots whose furniture is found and is shelf
    /// furniture (IsShelfFur returns 1); for example, 3 items at 200 plus 1 at 50 give 650. Returns
    /// 0 when there is no utensil manager.
    /// </summary>
    public uint GetTotalSellPrice()
    {
        uint wTotalSellPrice = 0;
        ushort wFurIdx = 0;

        if (CUtensilManage.Instance == null)
        {
            return wTotalSellPrice;
        }

        for (int i = 1; i <= 50; ++i)
        {
            if (m_StallInFurItemList[i].ID <= 0)
            {
                continue;
            }

            wFurIdx = CUtensilManage.Instance.FindFurIdx(m_StallInFurItemList[i].FurIdx);
            TGdUtensil pItem = CUtensilManage.Instance.UtensilAry[wFurIdx];
            if (pItem == null)
            {
                continue;
            }

            if (Game.Data.DataMgrs.ItemData.IsShelfFur(pItem.ID) != 1)
            {
                continue;
            }

            wTotalSellPrice += (uint)m_StallInFurItemList[i].ItemQuant * (uint)m_StallInFurItemList[i].StallPrice;
        }

        return wTotalSellPrice;
    }

    /// <summary>
    /// Returns null for indexes outside 1..50, which the packet handlers use to reject bad stall
    /// numbers.
    /// </summary>
    public CStallInFurItem GetStallInFurItem(int iIdx)
    {
        CStallInFurItem pStallInFurItem = null;
        if (iIdx <= 0 || iIdx > 50)
        {
            return pStallInFurItem;
        }

        return m_StallInFurItemList[iIdx];
    }

    /// <summary>
    /// Empties a non-null list first; furniture indexes of 0 or above 130 leave it empty. Matching
    /// uses the FurIdx stored from packets, not the index that FindFurIdx returns.
    /// </summary>
    public void GetStallInFurItemList(ushort wFurIdx, System.Collections.Generic.List<CStallInFurItem> tmplist)
    {
		if(tmplist == null){return;}
        tmplist.Clear();
        if (wFurIdx <= 0 || wFurIdx > 130)
        {
            return;
        }


        for (int i = 1; i <= 50; ++i)
        {
            if (m_StallInFurItemList[i] == null)
            {
                continue;
            }

            if (m_StallInFurItemList[i].ID <= 0)
            {
                continue;
            }

            if (m_StallInFurItemList[i].FurIdx == wFurIdx)
            {
                tmplist.Add(m_StallInFurItemList[i]);
            }
        }
    }

    public ushort GetStallInFurItemID(int iIdx)
    {
        ushort wRtn = 0;
        if (iIdx <= 0 || iIdx > 50)
        {
            return wRtn;
        }

        return (ushort)m_StallInFurItemList[iIdx].ID;
    }


    /// <summary>
    /// Reads the whole record before checking the stall number, so iPos moves past it even when the
    /// record is dropped. The field order is owner ID, stall number, furniture, position on the
    /// furniture, bag slot, quantity, price, then a raw block of rThingBuf's marshalled size that
    /// is turned into the item.
    /// </summary>
    public void RevShelfSellItem(string StrPacket, ref int iPos)
    {
        if (mPlayer == null)
        {
            return;
        }

        byte[] rtnBuffer = null;
        Game.Type.rThingBuf rtnCThing = new Game.Type.rThingBuf();
        int rItemSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(Game.Type.rThingBuf));
        int iShelfOwner = Game.Connect.CBaseConnect.PacketReadOne<int>(StrPacket, ref iPos);
        ushort wStallNum = Game.Connect.CBaseConnect.PacketReadOne<ushort>(StrPacket, ref iPos);
        ushort wFuridx = Game.Connect.CBaseConnect.PacketReadOne<ushort>(StrPacket, ref iPos);
        byte byFurItemIdx = Game.Connect.CBaseConnect.PacketReadOne<byte>(StrPacket, ref iPos);
        byte byBagIdx = Game.Connect.CBaseConnect.PacketReadOne<byte>(StrPacket, ref iPos);
        byte quant = Game.Connect.CBaseConnect.PacketReadOne<byte>(StrPacket, ref iPos);
        int price = Game.Connect.CBaseConnect.PacketReadOne<int>(StrPacket, ref iPos);
        rtnBuffer = Game.Connect.CBaseConnect.PacketReadOne<byte[]>(StrPacket, ref iPos, rItemSize);
        rtnCThing = Game.Utility.g_Func.ByteAryToStruct<Game.Type.rThingBuf>(rtnBuffer);

        if (GetStallInFurItem(wStallNum) == null)
        {
            return;
        }

        m_StallInFurItemList[wStallNum].ID = rtnCThing.ID;
        m_StallInFurItemList[wStallNum].StallPrice = price;
        m_StallInFurItemList[wStallNum].ItemQuant = quant;
        m_StallInFurItemList[wStallNum].TheThing = rtnCThing;
        m_StallInFurItemList[wStallNum].FurIdx = wFuridx;
        m_StallInFurItemList[wStallNum].ItemInStallaryIdx = wStallNum;
        m_StallInFurItemList[wStallNum].ItemInFurIdx = byFurItemIdx;

        // Only the owner's client ties the slot to a bag slot and marks that bag image as placed
        // in the home stall.
        if (mPlayer.ID == iShelfOwner)
        {
            m_StallInFurItemList[wStallNum].BagIdx = byBagIdx;
            Game.Logic.UIHandle.UI_ItemForm.ItemImage[byBagIdx].isStallInHome = true;
        }

        AddItemToStall(wFuridx, byFurItemIdx, wStallNum);
    }

    /// <summary>
    /// Handles an item taken back from a shelf: it reads owner ID, stall number and furniture ID,
    /// and acts only when the furniture exists and is shelf furniture.
    /// </summary>
    public void RevShelfRetrieveSellItem(string StrPacket, ref int iPos)
    {
        if (CUtensilManage.Instance == null)
        {
            return;
        }

        if (mPlayer == null)
        {
            return;
        }

        byte byFurItemIdx = 0;

        int iShelfOwnerID = Game.Connect.CBaseConnect.PacketReadOne<int>(StrPacket, ref iPos);
        ushort wStallNum = Game.Connect.CBaseConnect.PacketReadOne<ushort>(StrPacket, ref iPos);
        ushort wFuridx = Game.Connect.CBaseConnect.PacketReadOne<ushort>(StrPacket, ref iPos);

        if (GetStallInFurItem(wStallNum) == null)
        {
            return;
        }

        ushort wFurIdx = CUtensilManage.Instance.FindFurIdx(wFuridx);
        TGdUtensil pItem = CUtensilManage.Instance.UtensilAry[wFurIdx];
        if (pItem == null || pItem.ID == 0)
        {
            return;
        }

        if (Game.Data.DataMgrs.ItemData.IsShelfFur(pItem.ID) == 1)
        {
            // The owner's bag image loses its stall mark here, before the entry is cleared,
            // because Clear zeroes BagIdx.
            if (mPlayer.ID == iShelfOwnerID)
            {
                Game.Logic.UIHandle.UI_ItemForm.ItemImage[m_StallInFurItemList[wStallNum].BagIdx].isStallInHome = false;
                m_StallInFurItemList[wStallNum].BagIdx = 0;

                if (Game.Logic.UIHandle.ShelfForm != null)
                {
                    if (Game.Logic.UIHandle.ShelfForm.GetVisible() == true)
                    {
                        Game.Logic.UIHandle.ShelfForm.OpenSellForm();
                    }
                }
            }

            // The furniture is looked up again from the slot's stored FurIdx, the one that was
            // used when FurStallItemary was set at placement.
            wFurIdx = CUtensilManage.Instance.FindFurIdx(m_StallInFurItemList[wStallNum].FurIdx);
            pItem = CUtensilManage.Instance.UtensilAry[wFurIdx];
            if (pItem == null || pItem.ID == 0)
            {
                return;
            }

            // Saved before Clear zeroes ItemInFurIdx, so CancelStallItem still redraws the right
            // position.
            byFurItemIdx = m_StallInFurItemList[wStallNum].ItemInFurIdx;
            pItem.FurStallItemary[m_StallInFurItemList[wStallNum].ItemInFurIdx] = 0;
            m_StallInFurItemList[wStallNum].Clear();

            CancelStallItem(wFuridx, byFurItemIdx, wStallNum);

            // Other viewers get a notice that the item was taken back and are switched to the buy
            // view.
            if (mPlayer.ID != iShelfOwnerID)
            {
                if (Game.Logic.UIHandle.ShelfForm != null)
                {
                    if (Game.Logic.UIHandle.ShelfForm.GetVisible() == true)
                    {
                        Game.Logic.UIHandle.AC_shortMsgForm.showMsg("玩家已将物品回收了", 1.0f);
                        Game.Logic.UIHandle.ShelfForm.OpenBuyForm();
                    }
                }
            }
            else
            {
                if (Game.Logic.UIHandle.ShelfForm != null)
                {
                    if (Game.Logic.UIHandle.ShelfForm.GetVisible() == true)
                    {
                        Game.Logic.UIHandle.ShelfForm.OpenSellForm();
                    }
                }
            }

        }
    }

    /// <summary>
    /// Handles a purchase from a shelf; here the packet order is owner ID, stall number, bought
    /// quantity, then furniture ID.
    /// </summary>
    public void RevBuyShelfItem(string StrPacket, ref int iPos)
    {
        if (CUtensilManage.Instance == null)
        {
            return;
        }
        if (mPlayer == null)
        {
            return;
        }

        byte byFurItemIdx = 0;
        int iShelfOwnerID = Game.Connect.CBaseConnect.PacketReadOne<int>(StrPacket, ref iPos);
        ushort wStallNum = Game.Connect.CBaseConnect.PacketReadOne<ushort>(StrPacket, ref iPos);
        byte byQuant = Game.Connect.CBaseConnect.PacketReadOne<byte>(StrPacket, ref iPos);
        ushort wFuridx = Game.Connect.CBaseConnect.PacketReadOne<ushort>(StrPacket, ref iPos);

        ushort wFurIdx = CUtensilManage.Instance.FindFurIdx(wFuridx);
        if (wFurIdx == 0)
        {
            return;
        }

        TGdUtensil pItem = CUtensilManage.Instance.UtensilAry[wFurIdx];
        if (pItem == null || pItem.ID == 0)
        {
            return;
        }

        if (Game.Data.DataMgrs.ItemData.IsShelfFur(pItem.ID) == 1)
        {
            CStallInFurItem pStallInFurItem = GetStallInFurItem(wStallNum);
            if (pStallInFurItem == null || pStallInFurItem.ID == 0)
            {
                return;
            }

            byFurItemIdx = m_StallInFurItemList[wStallNum].ItemInFurIdx;

            // Buying the remaining quantity or more removes the entry, while buying fewer only
            // decrements it; with 5 on the shelf, buying 2 leaves 3 and buying 5 clears the slot.
            if (pStallInFurItem.ItemQuant <= byQuant)
            {
                if (mPlayer.ID == iShelfOwnerID)
                {
                    Game.Logic.UIHandle.UI_ItemForm.ItemImage[m_StallInFurItemList[wStallNum].BagIdx].isStallInHome = false;
                    m_StallInFurItemList[wStallNum].BagIdx = 0;
                }

                pItem.FurStallItemary[m_StallInFurItemList[wStallNum].ItemInFurIdx] = 0;
                m_StallInFurItemList[wStallNum].Clear();
            }
            else
            {
                pStallInFurItem.ItemQuant -= byQuant;
            }

            if (mPlayer.ID == iShelfOwnerID)
            {
                if (Game.Logic.UIHandle.ShelfForm != null)
                {
                    if (Game.Logic.UIHandle.ShelfForm.GetVisible() == true)
                    {
                        Game.Logic.UIHandle.ShelfForm.OpenSellForm();
                    }
                }
            }
            else
            {
                if (Game.Logic.UIHandle.ShelfForm != null)
                {
                    if (Game.Logic.UIHandle.ShelfForm.GetVisible() == true)
                    {
                        Game.Logic.UIHandle.ShelfForm.OpenBuyForm();
                    }
                }
            }

            // Redraws the position in both cases, from the cleared entry or from the updated one.
            CancelStallItem(wFuridx, byFurItemIdx, wStallNum);
            
        }
    }

}
