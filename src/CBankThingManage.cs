/*
 * Keeps the client's copy of the player's bank storage in step with server packets. Each Rev
 * method reads its fields in a fixed order with CBaseConnect.PacketReadOne, moving the shared iPos
 * cursor forward, and then writes into Player.BankThing or calls the player's bank add and delete
 * helpers. The bank is a grid of slots 1 to 50, five to a row; an item larger than 1x1 sits in its
 * head slot, and every slot it covers stores that head index in HeadIdx. FindID and FindEmpty
 * search the same grid, and the unlock count from the server sets the usable slot range and the
 * next unlock cost.
 */
using UnityEngine;
using System;
using Game.Data;
using Game.Connect;
using Game.Utility;
using Game.Type;
using Game.Type.Thing;
using Game.Logic;

public static class CBankThingManage
{
    #region get/set

    /// <summary>
    /// Every member reads and writes the current in-game player through this property, so each call
    /// acts on whichever player WL.InGamePlayer holds at that moment.
    /// </summary>
    private static Cplayer Player { get { return WL.InGamePlayer; } }

    /// <summary>
    /// Upper bound for the unlock count: with 9 extra unlocks GetMaxValidGridIdx gives 5 + 5 * 9 =
    /// 50, the full grid.
    /// </summary>
    public const byte C_MaxReleaseLockCount = 9;  //额外增加9次后,即10次解锁.
    public static byte mbyCurrentReleaseLockCount { get { return m_byCurrentReleaseLockCount; } }
    /// <summary>
    /// Number of extra unlocks, set only from the server reply in RevReleaseBankGridResult; it
    /// starts at 0, which leaves slots 1 to 5 usable.
    /// </summary>
    private static byte m_byCurrentReleaseLockCount;
    public static bool mbCheckReleaseLockBankGrid { get { return m_bCheckReleaseLockBankGrid; } set { m_bCheckReleaseLockBankGrid = value; } }
    /// <summary>
    /// Public flag that the unlock reply resets to false whether or not the unlock succeeded.
    /// </summary>
    private static bool m_bCheckReleaseLockBankGrid = false;
    #endregion

    #region Thing

    /// <summary>
    /// Loads a packet of fixed-size bank records; the field reads below must stay in this order
    /// because each one moves iPos past the previous field.
    /// </summary>
    public static void RevInitThing(string strPacket, ref int iPos)
    {
        byte type;
        ushort id;
        byte quant;
        byte damage;
        byte element;
        byte element_value;
        ushort spar_id;
        Double availTime;
        byte beat;
        byte differ;
        ushort modeling;
        ushort getId;
        int durable = 0;
        ushort firing;
        byte saddle;
        ushort EnhanceLv;

        // The record count comes from the packet length: one character is left out and the rest is
        // split into 32-character records, so a length of 65 gives 2 records. The 16 fields read
        // per record add up to 32 if bytes, words, ints and doubles take 1, 2, 4 and 8 characters.
        int count = strPacket.Length - 1;
        count = count / 32;
        for (int i = 1; i <= count; i++)
        {
            type = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            id = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
            quant = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            damage = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            element = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            element_value = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            spar_id = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
            availTime = (Double)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eDouble, ref iPos);
            beat = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            differ = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            modeling = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
            getId = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
            durable = (int)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
            firing = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
            saddle = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            EnhanceLv = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
            
            // The argument order differs from the read order (durable comes right after availTime
            // here), so a change to either side has to keep each value in its matching position.
            Player.BankThing[type].AddItem(id, quant, damage, element, element_value, spar_id, availTime, durable, firing, beat, differ, modeling, saddle, getId, EnhanceLv);
            // The head slot points at itself, so FindEmpty, which tests HeadIdx as well as ID,
            // sees the slot as taken even for a 1x1 item.
            Player.BankThing[type].HeadIdx = type;

            COneItemData oneitem = DataMgrs.ItemData.GetOneItem(id);
            int itemW = oneitem.ItemW;
            int itemH = oneitem.ItemH;
            // Multi-cell items mark their whole footprint: columns run from type % 5 for itemW
            // cells, rows run from type / 5 + 1 for itemH rows, and each pair maps back to slot
            // (row - 1) * 5 + column. For type 7 and a 2x2 item this marks slots 7, 8, 12 and 13
            // with HeadIdx 7.
            if (itemW != 1 || itemH != 1)
            {
                for (int k = type % 5; k <= (type %5) + itemW - 1 ; k++)
                {
                    for (int t = type / 5 + 1; t <= (type / 5 + itemH); t++)
                    {
                        Player.BankThing[(t - 1) * 5 + k].HeadIdx = type;
                    }
                }
            }
        }
    }

    //增加寄存栏解锁格子数.
    public static void RevReleaseBankGridResult(string strPacket, ref int iPos)
    {
        mbCheckReleaseLockBankGrid = false;
        // The count is taken from the server on both success and failure, so GetMaxValidGridIdx
        // and CalcReleaseLockCost use the server's figure after every reply.
        m_byCurrentReleaseLockCount = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        bool bSuccess = CBaseConnect.PacketReadOne<bool>(strPacket, ref iPos);
        if (bSuccess)
        {
            UIHandle.AC_shortMsgForm.showMsg("道具寄存间增加5", 1.0f);
        }

        // The bank form is redrawn only when it exists and is visible; a hidden form is left as it
        // is.
        if (UIHandle.UI_BankForm != null && UIHandle.UI_BankForm.GetVisible())
            UIHandle.UI_BankForm.FreshReleaseGrid();
    }

    /// <summary>
    /// Reads one item record with no slot index and leaves placement to Player.AddBankItem; the
    /// field order matches the RevInitThing record without its leading type byte.
    /// </summary>
    public static void RevGetItem(string strPacket, ref int iPos)
    {
        ushort id;
        byte quant;
        byte damage;
        byte element;
        byte element_value;
        ushort spar_id;
        Double availTime;
        byte beat;
        byte differ;
        ushort modeling;
        ushort getId;
        int durable = 0;
        ushort firing;
        byte saddle;
        ushort EnhanceLv;

        id = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
        quant = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        damage = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        element = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        element_value = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        spar_id = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
        availTime = (Double)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eDouble, ref iPos);
        beat = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        differ = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        modeling = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
        getId = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
        durable = (int)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
        firing = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
        saddle = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        EnhanceLv = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);

        Player.AddBankItem(id, quant, damage, element, element_value, spar_id, availTime, beat, differ, modeling, saddle, getId, durable, firing, EnhanceLv);
    }

    /// <summary>
    /// Removes quant units from bank entry idx through Player.DelBankItem; idx is read as a word
    /// here, while RevDelItemIdx reads its slot as a byte.
    /// </summary>
    public static void RevDelItem(string strPacket, ref int iPos)
    {
        ushort idx;
        byte quant;
        idx = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
        quant = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);

        Player.DelBankItem(idx, quant);
    }

    /// <summary>
    /// Places an item at the slot given in the packet and returns true only when AddItem reports
    /// that the whole quant was added. This packet carries no durable or firing field, so both go
    /// to AddItem as 0, and saddle follows getId directly.
    /// </summary>
    public static bool RevGetItemIdx(string strPacket, ref int iPos)
    {
        byte type;
        ushort id;
        byte quant;
        byte damage;
        byte element;
        byte element_value;
        ushort spar_id;
        Double availTime;
        byte beat;
        byte differ;
        ushort modeling;
        ushort getId;
        int durable = 0;
        ushort firing = 0;
        byte saddle;

        ushort EnhanceLv;
        int itemW, itemH;
        bool result = false;

        type = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        id = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
        quant = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        damage = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        element = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        element_value = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        spar_id = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
        availTime = (Double)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eDouble, ref iPos);
        beat = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        differ = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        modeling = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
        getId = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
        saddle = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        EnhanceLv = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);

        // On a partial add no HeadIdx is set and false is returned, so the caller learns that the
        // slot was not fully filled.
        if (quant == Player.BankThing[type].AddItem(id, quant, damage, element, element_value, spar_id, availTime, durable, firing, beat, differ, modeling, saddle, getId, EnhanceLv))
        {
            Player.BankThing[type].HeadIdx = type;

            // The size is looked up from the ID stored in the slot after the add, and then the
            // same footprint marking as in RevInitThing is applied.
            itemW = DataMgrs.ItemData.GetOneItem(Player.BankThing[type].ID).ItemW;
            itemH = DataMgrs.ItemData.GetOneItem(Player.BankThing[type].ID).ItemH;
            if (itemW != 1 || itemH != 1)
            {
                for (int i = type % 5; i <= (type % 5) + itemW - 1; i++)
                {
                    for (int j = type / 5 + 1; j <= (type / 5 + itemH); j++)
                    {
                        Player.BankThing[(j - 1) * 5 + i].HeadIdx = type;
                    }
                }
            }
            result = true;

            return result;
        }

        return result;
    }

    /// <summary>
    /// Removes quant from slot idx and returns true only when exactly that many were removed and
    /// the slot is left empty; only then is its footprint released.
    /// </summary>
    public static bool RevDelItemIdx(string strPacket, ref int iPos)
    {
        byte idx;
        byte quant;
        int itemW, itemH;

        bool result = false;

        idx = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        quant = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);

        // The size is read before DelItem runs, from the ID the slot holds at that moment, so the
        // footprint cleared below belongs to the item being removed.
        itemW = DataMgrs.ItemData.GetOneItem(Player.BankThing[idx].ID).ItemW;
        itemH = DataMgrs.ItemData.GetOneItem(Player.BankThing[idx].ID).ItemH;

        if (quant == Player.BankThing[idx].DelItem(quant) && Player.BankThing[idx].Quant == 0)
        {
            Player.BankThing[idx].HeadIdx = 0;
            // Clearing walks the same cells that were marked when the item was placed and sets
            // their HeadIdx to 0 so FindEmpty can reuse them; a slot that still holds some
            // quantity keeps its marks.
            if (itemW != 1 || itemH != 1)
            {
                for (int i = idx % 5; i <= (idx % 5) + itemW - 1; i++)
                {
                    for (int j = idx / 5 + 1; j <= (idx / 5 + itemH); j++)
                    {
                        Player.BankThing[(j - 1) * 5 + i].HeadIdx = 0;
                    }
                }
            }
            result = true;
            return result;
        }

        return result;
    }

    /// <summary>
    /// Empties the bank by asking each of slots 1 to 50 to drop 50 units; HeadIdx values are not
    /// reset here.
    /// </summary>
    public static void ClearAllThing()
    {
        for (int i = 1; i <= 50; i++)
        {
            Player.BankThing[i].DelItem(50);
        }
    }

    /// <summary>
    /// Reads an item record into a temporary CBankThing and hands it to Player.AddBankItem2
    /// together with the saddle byte, which is read into its own local just before SaddleBeatLv.
    /// </summary>
    public static void RevMoveItem(string strPacket, ref int iPos)
    {
        CBankThing TmpThing = ScriptableObject.CreateInstance<CBankThing>();
        TmpThing.ID = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
        TmpThing.Quant = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        TmpThing.Damage = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        TmpThing.Element = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        TmpThing.ElementValue = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        TmpThing.MagicSparId = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
        TmpThing.AvailTime = (double)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eDouble, ref iPos);
        TmpThing.BeatLv = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        TmpThing.Differ = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        TmpThing.Modeling = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
        TmpThing.GetItemID = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
        TmpThing.Durable = (int)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
        TmpThing.Firing = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
        byte saddle = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        TmpThing.SaddleBeatLv = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        TmpThing.EnhanceLv = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);

        Player.AddBankItem2(TmpThing, saddle);

        // The temporary is destroyed right after the call, so anything that must outlive this
        // method has to be taken from it inside AddBankItem2.
        g_Func.DestroyAndGC(TmpThing);
    }

    /// <summary>
    /// Turns off DrawBtnAnimated and clears the highlight on every bank slot; the BankGrid null
    /// check runs for each slot, so when there is no grid only the flag changes.
    /// </summary>
    public static void RevBankFormStopDrawAnimated()
    {
        UIHandle.UI_BankForm.DrawBtnAnimated = false;
        for (int i = 1; i <= 50; i++)
        {
            //使道具取消高亮
            if (UIHandle.UI_BankForm.BankGrid != null)
            {
                UIHandle.UI_BankForm.BankGrid.BankVal[i] = false;
                if (UIHandle.UI_BankForm.BankGrid.ItemImage[i] != null)
                {
                    // Only a bank selection is reset to none, so other selection kinds are kept,
                    // while the selection display is switched off for every image.
                    if (UIHandle.UI_BankForm.BankGrid.ItemImage[i].SelectedKind == (byte)EItemSelectedKind.EISM_Bank)
                    {
                        UIHandle.UI_BankForm.BankGrid.ItemImage[i].SelectedKind = (byte)EItemSelectedKind.EISM_None;
                    }
                    UIHandle.UI_BankForm.BankGrid.ItemImage[i].DoSwitchSelectionShow(false);
                }
            }
        }
    }

    /// <summary>
    /// Turns off SaveBtnAnimated and, for slots 1 to 50 of the item form, clears the selection
    /// flags; images selected for some other purpose keep their kind.
    /// </summary>
    public static void RevBankFormStopSaveAnimated()
    {
        UIHandle.UI_BankForm.SaveBtnAnimated = false;
        for (int i = 1; i <= 50; i++)
        {
            UIHandle.UI_BankForm.selectVal[i] = false;
            if (UIHandle.UI_ItemForm.ItemImage[i].SelectedKind == (byte)EItemSelectedKind.EISM_Bank)
            {
                UIHandle.UI_ItemForm.ItemImage[i].SelectedKind = (byte)EItemSelectedKind.EISM_None; ;
            }
        }
    }

    /// <summary>
    /// Returns the first slot from 1 to 50 that holds a non-empty stack of aID. With CheckSpace the
    /// stack must also be under 50, so a full stack is skipped and the search goes on. 0 means no
    /// match, since slot numbers start at 1.
    /// </summary>
    public static byte FindID(int aID, bool CheckSpace = false)
    {
        byte Result = 0;
        for (int i = 1; i <= 50; i++)
        {
            if (Player.BankThing[i].Quant > 0 && Player.BankThing[i].ID == aID)
            {
                if (CheckSpace)
                {
                    if (Player.BankThing[i].Quant < 50)
                    {
                        Result = (byte)i;
                        return Result;
                    }
                }
                else
                {
                    Result = (byte)i;
                    return Result;
                }
            }
        }
        Result = 0;
        return Result;
    }

    /// <summary>
    /// Returns the first slot from 1 to 50 where an itemid item fits, or 0 if none does. For each
    /// start slot i it walks the same footprint as the marking code and rejects i if any covered
    /// cell has a nonzero ID or HeadIdx.
    /// </summary>
    public static byte FindEmpty(int itemid)
    {
        int itemW, itemH, tmp;
        bool tf;
        byte Result = 0;
        itemW = DataMgrs.ItemData.GetOneItem(itemid).ItemW;
        itemH = DataMgrs.ItemData.GetOneItem(itemid).ItemH;
        for (int i = 1; i <= 50; i++)
        {
            tf = true;
            for (int j = i % 5; j <= (i % 5) + itemW - 1; j++)
            {
                for (int k = i / 5 + 1; k <= (i / 5 + itemH); k++)
                {
                    tmp = (k - 1) * 5 + j;
                    if (j > 5 || k > 10 || j < 0 || k < 0) { tf = false; }
                    // Slots with i % 5 == 0 are in the fifth column, so a wider item cannot start
                    // there; slots 45 to 49 give i / 5 == 9, which turns away any item taller than
                    // one row.
                    if (i % 5 == 0 && itemW > 1) { tf = false; }
                    if (i / 5 == 9 && itemH > 1) { tf = false; }
                    // Slot 50 needs this override: for i = 50 the row loop gives k = 11, which
                    // trips k > 10, yet tmp = (11 - 1) * 5 + 0 = 50 is the slot itself, so a 1x1
                    // item is still checked there.
                    if (i == 50 && itemH == 1 && itemW == 1) { tf = true; }
                    if (tf)
                    {
                        if ((Player.BankThing[tmp].ID != 0) || Player.BankThing[tmp].HeadIdx != 0) { tf = false; }
                    }
                }
            }
            if (tf)
            {
                Result = (byte)i;
                return Result;
            }
        }

        return Result;
    }

    //计算下次解锁需要消耗多少元宝.
    public static int CalcReleaseLockCost()
    {
        // The cost doubles with each unlock from a base of 5: count 0 costs 5 and count 3 costs 5
        // * 8 = 40; the float power is floored to an int.
        return Mathf.FloorToInt(5 * Mathf.Pow(2, (float)(mbyCurrentReleaseLockCount)));
    }

    /// <summary>
    /// Accepts slot indices from 1 up to the smaller of 50 and GetMaxValidGridIdx; with 2 unlocks
    /// the limit is 15, so index 16 returns false.
    /// </summary>
    public static bool CheckCanPut(byte byGridIdx)
    {
        bool bIsValid = false;
        int iMaxValidGridIdx = GetMaxValidGridIdx();

        if (byGridIdx == 0 || byGridIdx > 50 || byGridIdx > iMaxValidGridIdx)
        {
            //返回无效----因为索引从1开始,所以0也是无效.
            return bIsValid;
        }

        //返回有效.
        return true;
    }

    /// <summary>
    /// Five slots are open from the start and each unlock adds five more: count 0 gives 5 and count
    /// 9 gives 50.
    /// </summary>
    public static int GetMaxValidGridIdx()
    {
        return 5 * 1 + 5 * mbyCurrentReleaseLockCount;
    }
    #endregion
}
