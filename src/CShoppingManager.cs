/*
 * Keeps the client's copy of the in-game shop and handles the server packets that feed it. Each
 * receive handler reads fields in a fixed order from the packet string through
 * CBaseConnect.PacketReadOne, moving the shared iPos cursor forward. It then updates one of three
 * things: the catalogue lists, the basket, or the limit tables and point balances, and asks the
 * UIHandle forms to redraw. Catalogue packets clear and refill ItemMenu1–5 and AllShopInfo.
 * Float-price packets then move entries between those lists, so they rely on a catalogue that is
 * already loaded. Outgoing buy, exchange and forge requests go through
 * WL.GameManager.FConnect.SedMessage, and IsSendBeat blocks a second forge request until a forge
 * result clears it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Game.Logic;
using Game.Type;
using Game.Data;
using Game.Connect;

public class CShoppingManager : MonoBehaviour 
{
    /// <summary>
    /// Bit flags for purple-diamond pack purchases, written by RevPurpleBuyInfo and read by
    /// GetPurpleBuyInfo. Byte 0 is never filled; each byte from index 1 holds eight flags.
    /// </summary>
    byte[] m_PurpleShopBuyInfo;

    THL_rdImgShopItemInfo BonusThing;
    
    /*購物車物件列表*/
    public THL_rdImgShopItemInfo[] CarList = new THL_rdImgShopItemInfo[6];

    /*購物車物件數量*/
    public byte[] ItemCount = new byte[6];

    //購物車物件數量
    int m_iInCarNum = 0;
    /// <summary>
    /// Number of filled basket slots. The handlers here keep basket entries in CarList and
    /// ItemCount at indexes 1..InCarNum and leave index 0 empty, so the six-element arrays hold at
    /// most five items. The setter is private, and the value is reassigned together with both
    /// arrays whenever the basket is rebuilt.
    /// </summary>
    public int InCarNum
    {
        get
        {
            return m_iInCarNum;
        }
        private set
        {
            m_iInCarNum = value;
        }
    }

    /*商店物件列表1*/
    public List<THL_rdImgShopItemInfo> ItemMenu1 = new List<THL_rdImgShopItemInfo>();

    /*商店物件列表2 道具*/
    public List<THL_rdImgShopItemInfo> ItemMenu2 = new List<THL_rdImgShopItemInfo>();

    /*商店物件列表3 裝備*/
    public List<THL_rdImgShopItemInfo> ItemMenu3 = new List<THL_rdImgShopItemInfo>();

    /*商店物件列表4 時裝*/
    public List<THL_rdImgShopItemInfo> ItemMenu4 = new List<THL_rdImgShopItemInfo>();

    /*商店物件列表5 家具 */
    public List<THL_rdImgShopItemInfo> ItemMenu5 = new List<THL_rdImgShopItemInfo>();

    /*目錄B物件列表1*/
    public List<THL_rdImgShopItemInfo> ItemMenuB1 = new List<THL_rdImgShopItemInfo>();

    /*目錄B物件列表2 道具*/
    public List<THL_rdImgShopItemInfo> ItemMenuB2 = new List<THL_rdImgShopItemInfo>();

    /*目錄B物件列表3 裝備*/
    public List<THL_rdImgShopItemInfo> ItemMenuB3 = new List<THL_rdImgShopItemInfo>();

    /*目錄B物件列表4 時裝*/
    public List<THL_rdImgShopItemInfo> ItemMenuB4 = new List<THL_rdImgShopItemInfo>();

    /*目錄B物件列表5 家具 */
    public List<THL_rdImgShopItemInfo> ItemMenuB5 = new List<THL_rdImgShopItemInfo>();

    /*商店物件列表7 紫鑽 */
    public List<THL_rdImgShopItemInfo> ItemMenu7 = new List<THL_rdImgShopItemInfo>();

    /*此次存檔時玩家剩餘的點數*/
    uint m_uSavePoint = 0;

    /*此次存檔時玩家獲得的紅利點數*/
    public int SaveShopBonus = 0;

    /*玩家的紫鑽*/
    uint m_uPurplePoint = 0;

    /*玩家的绿钻增加来源*/
    E_MoneyPointFrom m_EMoneyPointFrom;

    /*所有物件列表*/
    public Dictionary<ushort, THL_rdImgShopItemInfo> AllShopInfo = new Dictionary<ushort, THL_rdImgShopItemInfo>();

    /*可浮動販售之物件列表*/
    public Dictionary<ushort, THL_rdImgShopItemInfo> FloatItem = new Dictionary<ushort, THL_rdImgShopItemInfo>();

    /*可限量販售之物件列表*/
    public Dictionary<ushort, THL_AllLimitItemInfo> AllLimitItem = new Dictionary<ushort, THL_AllLimitItemInfo>();

    /// <summary>
    /// Shop indexes whose limit record came with kind 3. RevAllLimitInfo empties and refills it,
    /// while RevOneLimitInfo only adds to it. The Contains checks keep each index in it at most
    /// once.
    /// </summary>
    public List<ushort> DailyLimit = new List<ushort>();

    /*所有玩家可購買數量*/
    public Dictionary<ushort, byte> LimitList = new Dictionary<ushort, byte>();

    /*玩家限購物品存檔*/
    public Dictionary<ushort, byte> PlayerLimitSaveList = new Dictionary<ushort, byte>();

    /*是否送過打造訊息 防止連續送包*/
    public Boolean IsSendBeat = false;

    /*是否需要從新刷新UI*/
    bool m_bIsNeedFreshUI = false;

    /*顯示DB限量物品時間*/
    public byte ShowDBLimitDay=0;

    /// <summary>
    /// 玩家紫钻
    /// </summary>
    public uint PurplePoint
    {
        get
        {
            return m_uPurplePoint;
        }
        set
        {
            // An equal value skips both the store and the main-form refresh, so a repeated packet
            // with the same balance causes no UI work.
            if (m_uPurplePoint != value)
            {
                m_uPurplePoint = value;
                // The balance is stored even when the main form doesn't exist yet; the form only
                // reads it through SetPGPValue when present.
                if (UIHandle.MainForm != null)
                {
                    UIHandle.MainForm.SetPGPValue();
                }

            }
        }
    }

    /// <summary>
    /// 此次存檔時玩家剩餘的紅鑽點數
    /// </summary>
    public uint SavePoint
    {
        get
        {
            return m_uSavePoint;
        }
        set
        {
            // Only a real change fans out, to three places: the main form's point display, the
            // mission guide's player-info check, and the repair form's cost.
            if (m_uSavePoint != value)
            {
                m_uSavePoint = value;

                if (UIHandle.MainForm != null)
                {
                    UIHandle.MainForm.RefreshPoint();
                }

                // Both the manager and its guide must be present; otherwise the change is stored
                // without notifying the guide.
                if (WL.GameManager && WL.GameManager.MissionGuide)
                {
                    WL.GameManager.MissionGuide.OnPlayerInfoChangeCheck();
                }

                // The repair cost is recomputed only while that form is showing, so a hidden form
                // gets no update from this setter.
                if (UIHandle.RepairVehicleForm != null && UIHandle.RepairVehicleForm.GetVisible())
                {
                    UIHandle.RepairVehicleForm.SetRepairCost();
                }

            }
        }
    }

    /// <summary>
    /// 接受登入商店目錄
    /// </summary>
    public void DoGetMenuInLogin(string strPacket, ref int iPos)
    {
        // Clearing the pending-forge flag on login lets DoBeating send again, even if no forge
        // result arrived before.
        IsSendBeat = false;

        // The menus are rebuilt first. The float and DB-limit tables are then emptied because they
        // hold records keyed by shop index from the previous catalogue. Unlike DoGetNewMenuBySer,
        // the basket is left untouched on login.
        DoGetNewMenu(strPacket, ref iPos);
        /*刪除浮動商品紀錄*/
        if (FloatItem != null)
        {
            FloatItem.Clear();
        }
        if (AllLimitItem != null)
        {
            AllLimitItem.Clear();
        }
    }

    /// <summary>
    /// 接受新商店目錄
    /// </summary>
    public void DoGetNewMenuBySer(string strPacket, ref int iPos)
    {
        // Same catalogue rebuild as at login, followed by a basket check against the new
        // catalogue.
        DoGetNewMenu(strPacket, ref iPos);

        UIHandle.AC_shortMsgForm.showMsg("物品清单更新了", 1.5f);
        /*比對購物車*/
        THL_rdImgShopItemInfo[] tempCarList = new THL_rdImgShopItemInfo[6];
        // A basket slot survives only if the new catalogue has an entry with the same Id,
        // Item_Kind, Money and Rebate, so a price or rebate change drops it. Survivors keep their
        // counts, are packed from index 1 in their old order, and now refer to the new catalogue
        // objects. Example: a basket of 3 whose second item changed price gives tempNum 2, with
        // old slots 1 and 3 moving to 1 and 2.
        byte[] tempCarCount = new byte[6];
        int tempNum = 0;
        THL_rdImgShopItemInfo oneItem;
        // Only ItemMenu2 to ItemMenu5 are searched. A basket item is copied once, from the first
        // of these lists that has its catalogue entry.
        for (int i = 1; i <= InCarNum; i++)
        {
            bool bFound = false;
            for (int j = 0; j < ItemMenu3.Count && !bFound; j++)
            {
                oneItem = ItemMenu3[j];
                if (oneItem.Id == CarList[i].Id && oneItem.Item_Kind == CarList[i].Item_Kind && oneItem.Money == CarList[i].Money && oneItem.Rebate == CarList[i].Rebate)
                {
                    tempNum += 1;
                    tempCarList[tempNum] = oneItem;
                    tempCarCount[tempNum] = ItemCount[i];
                    bFound = true;
                }
            }
            for (int j = 0; j < ItemMenu2.Count && !bFound; j++)
            {
                oneItem = ItemMenu2[j];
                if (oneItem.Id == CarList[i].Id && oneItem.Item_Kind == CarList[i].Item_Kind && oneItem.Money == CarList[i].Money && oneItem.Rebate == CarList[i].Rebate)
                {
                    tempNum += 1;
                    tempCarList[tempNum] = oneItem;
                    tempCarCount[tempNum] = ItemCount[i];
                    bFound = true;
                }
            }
            for (int j = 0; j < ItemMenu4.Count && !bFound; j++)
            {
                oneItem = ItemMenu4[j];
                if (oneItem.Id == CarList[i].Id && oneItem.Item_Kind == CarList[i].Item_Kind && oneItem.Money == CarList[i].Money && oneItem.Rebate == CarList[i].Rebate)
                {
                    tempNum += 1;
                    tempCarList[tempNum] = oneItem;
                    tempCarCount[tempNum] = ItemCount[i];
                    bFound = true;
                }
            }
            for (int j = 0; j < ItemMenu5.Count && !bFound; j++)
            {
                oneItem = ItemMenu5[j];
                if (oneItem.Id == CarList[i].Id && oneItem.Item_Kind == CarList[i].Item_Kind && oneItem.Money == CarList[i].Money && oneItem.Rebate == CarList[i].Rebate)
                {
                    tempNum += 1;
                    tempCarList[tempNum] = oneItem;
                    tempCarCount[tempNum] = ItemCount[i];
                    bFound = true;
                }
            }
        }
        // The basket changes size when an item was dropped; the player is told only in that case.
        if (InCarNum != tempNum)
        {
            UIHandle.AC_shortMsgForm.showMsg("购物车已经重新整理了", 1.5f);
        }

        // Whole new arrays replace the old ones, so every slot past tempNum is null or zero rather
        // than a leftover entry.
        CarList = tempCarList;
        ItemCount = tempCarCount;
        InCarNum = tempNum;

        /*刪除浮動商品紀錄*/
        if (FloatItem != null)
        {
            // Float and DB-limit records refer to the old catalogue by shop index, so they are
            // dropped here just as at login.
            FloatItem.Clear();
        }
        if (AllLimitItem != null)
        {
            AllLimitItem.Clear();
        }
        /* 刷新商店 */
        if (UIHandle.UI_ShopForm != null)
        {
            // The shop form is redrawn only after the basket and tables are consistent with the
            // new catalogue.
            UIHandle.UI_ShopForm.RefreshShop();
        }
    }

    /// <summary>
    /// 接收一般結算結果
    /// </summary>
    public void RevSavePoint(string strPacket, ref int iPos)
    {
        // The old balance is kept so that an item-sourced gain can be shown as a difference.
        // Assigning SavePoint on the next line already runs the setter's main-form, guide and
        // repair-form refresh.
        uint m_uTemp = SavePoint;
        SavePoint = CBaseConnect.PacketReadOne<uint>(strPacket, ref iPos);
        m_EMoneyPointFrom = (E_MoneyPointFrom)CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

        int m_iAddMoney = 0;

        // The added amount is optional on the wire: it is read only if characters remain after the
        // source byte, and otherwise stays 0.
        if (iPos < strPacket.Length)
        {
            m_iAddMoney = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
        }

        // The three sources each display differently. Item shows the balance difference, for
        // example 120 to 150 shows 30. PayReward and MoneyExtraPoint show the amount from the
        // packet instead. Any other source shows no message.
        if (m_EMoneyPointFrom == E_MoneyPointFrom.Item)
        {
            // This guard also keeps the unsigned subtraction from wrapping around when the balance
            // went down or stayed the same.
            if (SavePoint > m_uTemp)
            {
                UIHandle.AC_shortMsgForm.showMsg(string.Format("获得{0:D}绿钻", SavePoint - m_uTemp), 1.0f);
            }
        }
        else if (m_EMoneyPointFrom == E_MoneyPointFrom.PayReward)
        {
            UIHandle.AC_shortMsgForm.showMsg(string.Format("获得{0:D}绿钻", m_iAddMoney), 1.0f);
        }
        else if (m_EMoneyPointFrom == E_MoneyPointFrom.MoneyExtraPoint)
        {
            UIHandle.AC_shortMsgForm.showMsg(string.Format("获得{0:D}绿钻", m_iAddMoney), 1.0f);
        }

        if (UIHandle.UI_ShopForm != null)
        {
            UIHandle.UI_ShopForm.RefreshPoint();
        }

        if (WL.GameManager && WL.GameManager.MissionGuide)
        {
            // The guide is told that the money field arrived, whatever the source was and whether
            // or not a message was shown.
            WL.GameManager.MissionGuide.OnCompleteRecvOne(E_PlayerInfoGot.Money);
        }
    }

    /// <summary>
    /// 接受購買結果(送到帐箱)
    /// </summary>
    public void GetResultToSet2(String strPacket, ref int iPos)
    {
        // Fields arrive in this order: new balance, deducted amount, item id, received count.
        // Assigning SavePoint first runs its refresh chain before the chat lines print the new
        // balance.
        SavePoint = CBaseConnect.PacketReadOne<uint>(strPacket, ref iPos);
        int iReduce = (int)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
        ushort wItemID = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
        byte byReceiveCount = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);

        string m_strCount = string.Empty;
        // The count suffix appears only when something was deducted and the count is positive.
        // Example: iReduce 50 and count 3 put "3" and the counter word after the item name.
        if (iReduce != 0 && byReceiveCount > 0)
        {
            m_strCount = byReceiveCount + "个";
        }
        // When IsCanPutInHome returns 0, a sound plays and an extra chat line is added about where
        // the furniture was stored. Any other value gives just the purchase and balance lines.
        if (DataMgrs.ItemData.IsCanPutInHome(wItemID) == 0)
        {
            WL.PlaySEB("wav0152");

            if (UIHandle.MainForm != null && UIHandle.MainForm.ChatMsgForm != null)
            {
                UIHandle.ChatMsgFormAdd(WL.InGamePlayer.ID, "购买 " + DataMgrs.ItemData.GetName(wItemID) + m_strCount + " 成功，扣除绿钻:" + iReduce, 0);
                UIHandle.ChatMsgFormAdd(WL.InGamePlayer.ID, "家俱已存放至帐棚提领区中", 0);
                UIHandle.ChatMsgFormAdd(WL.InGamePlayer.ID, "剩馀绿钻:" + SavePoint, 0);
            }
        }
        else
        {
            if (UIHandle.MainForm != null && UIHandle.MainForm.ChatMsgForm != null)
            {
                UIHandle.ChatMsgFormAdd(WL.InGamePlayer.ID, "购买 " + DataMgrs.ItemData.GetName(wItemID) + m_strCount + " 成功，扣除绿钻:" + iReduce, 0);
                UIHandle.ChatMsgFormAdd(WL.InGamePlayer.ID, "剩馀绿钻:" + SavePoint, 0);
            }

        }
        // The shop form's point display is refreshed after the chat lines, whichever branch ran.
        UIHandle.UI_ShopForm.RefreshPoint();
    }

    /// <summary>
    /// 接受購買結果(送到購物車裡面)
    /// </summary>
    public void GetResultToSet(String strPacket, ref int iPos)
    {
        // Drops one basket entry that the server reports as bought. The first slot whose Id,
        // Item_Kind, SIdx and count all equal the packet's fields is removed, and the remaining
        // slots are packed from index 1 into fresh arrays.
        THL_rdImgShopItemInfo[] tempCarList = new THL_rdImgShopItemInfo[6];
        byte[] tempCarCount = new byte[6];

        bool tempCar = false;

        ushort wItemID = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
        byte itemKind = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        byte buyCount = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        ushort sIdx = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
        byte result = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);

        // All five fields are read before this check, so the cursor moves past the whole record
        // even when the handler returns. A zero id, count or shop index leaves the basket
        // untouched.
        if (wItemID == 0 || buyCount == 0 || sIdx == 0)
        {
            return;
        }

        // A failed purchase shows the item name in a message and also leaves the basket as it was.
        if (result == 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("购买 [" + DataMgrs.ItemData.GetName(wItemID) + "] 失败", 1.5f);
            return;
        }

        int tempNum = 0;
        for (int i = 1; i <= InCarNum; i++)
        {
            if (CarList[i].Id != wItemID || CarList[i].Item_Kind != itemKind || CarList[i].SIdx != sIdx || ItemCount[i] != buyCount)
            {
                tempNum += 1;
                tempCarList[tempNum] = CarList[i];
                tempCarCount[tempNum] = ItemCount[i];
            }
            else
            {
                // tempCar records that one match was already removed; a second identical slot is
                // then copied like any other. Example: slots A, B, A with A matching leaves B, A
                // and InCarNum 2.
                if (tempCar == true)
                {
                    tempNum += 1;
                    tempCarList[tempNum] = CarList[i];
                    tempCarCount[tempNum] = ItemCount[i];
                }
                tempCar = true;
            }
        }
        CarList = tempCarList;
        ItemCount = tempCarCount;
        InCarNum = tempNum;
    }

    /// <summary>
    /// 接受商店訊息
    /// </summary>
    public void GetServerShopMsg(String strPacket, ref int iPos)
    {
        byte num = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        // Codes 1 and 2 show a message. Code 3 and any other value show nothing and change no
        // state.
        switch (num)
        {
            case 1:
                UIHandle.AC_shortMsgForm.showMsg("服务器忙碌中", 1.5f);
                break;
            case 2:
                UIHandle.AC_shortMsgForm.showMsg("跨年限定,目前无法购买", 1.5f);
                break;
            case 3:
                break;
        }
    }

    /// <summary>
    /// 收到打造回傳值
    /// </summary>
    public void RevBeatResult(String strPacket, ref int iPos)
    {
        // The first byte selects the result kind, and the kind decides how many more bytes follow.
        // Kind 1 reads a slot and a new level, kind 3 reads a slot, and the other kinds read
        // nothing more.
        byte PacketKind = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        byte idx = 0;
        byte count = 0;
        switch (PacketKind)
        {
            case 1:
                idx = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
                count = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
                // The message uses the level held before this packet and the new level is stored
                // afterwards. Example: BeatLv 2 and count 3 shows the name with +2, then sets
                // BeatLv to 3.
                if (WL.InGamePlayer.Thing[idx].BeatLv == 0)
                {
                    UIHandle.AC_shortMsgForm.showMsg("[" + DataMgrs.ItemData.GetName(WL.InGamePlayer.Thing[idx].ID) + "]锻造成功", 3f);
                }
                else
                {
                    UIHandle.AC_shortMsgForm.showMsg("[" + DataMgrs.ItemData.GetName(WL.InGamePlayer.Thing[idx].ID) + "+" + WL.InGamePlayer.Thing[idx].BeatLv.ToString() + "]锻造成功", 3f);
                }
                WL.InGamePlayer.Thing[idx].BeatLv = count;
                WL.PlaySEB("SEB0300");
                // A successful forge re-enables DoBeating and redraws the item contents and the
                // smith panel.
                IsSendBeat = false;

                if (UIHandle.UI_ShopForm != null)
                {
                    UIHandle.UI_ShopForm.SetItemFormContents();
                    UIHandle.UI_ShopForm.RefreshSmith();
                }
                break;
            case 2:
                if (UIHandle.UI_ShopForm != null)
                {
                    // Kinds 2 and 9 carry no slot in the packet, so the slot comes from the shop
                    // form's BeatIdx. Without that form, idx stays 0.
                    idx = (byte)UIHandle.UI_ShopForm.BeatIdx;
                }

                if (WL.InGamePlayer.Thing[idx].BeatLv == 0)
                {
                    UIHandle.AC_shortMsgForm.showMsg("[" + DataMgrs.ItemData.GetName(WL.InGamePlayer.Thing[idx].ID) + "]锻造失败", 3f);
                }
                else
                {
                    UIHandle.AC_shortMsgForm.showMsg("[" + DataMgrs.ItemData.GetName(WL.InGamePlayer.Thing[idx].ID) + "+" + WL.InGamePlayer.Thing[idx].BeatLv.ToString() + "]锻造失败", 3f);
                }
                IsSendBeat = false;
                break;
            case 3:
                idx = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
                // The slot image gets lock kind 4 only when the thing manager reports 8 for the
                // slot and the image has no lock kind yet. This kind does not touch IsSendBeat.
                if (WL.GameManager.ThingManage.IsClientLockCheck(idx) == 8 && UIHandle.UI_ItemForm.ItemImage[idx].isLockKind == 0)
                {
                    UIHandle.UI_ItemForm.ItemImage[idx].isLockKind = 4;
                }
                break;
            case 4:
                IsSendBeat = false;
                if (UIHandle.MainForm != null)
                {
                    UIHandle.MainForm.PopInfoClose();
                }
                // Kind 4 clears the pending flag, closes any main-form popup and shows the
                // exchange link.
                UIHandle.LinkToExchange.Appear();
                break;
            case 5:
                UIHandle.AC_shortMsgForm.showMsg("拥有强化卷不足,无法进行强化", 3f);
                IsSendBeat = false;
                break;
            case 6:
                UIHandle.AC_shortMsgForm.showMsg("强化成功", 3f);
                IsSendBeat = false;
                WL.PlaySEB("SEB0300");

                if (UIHandle.UI_ShopForm != null)
                {
                    // The forged slot's image is given selection kind 8 before the item form and
                    // smith panel are redrawn.
                    UIHandle.UI_ItemForm.ItemImage[UIHandle.UI_ShopForm.BeatIdx].SelectedKind = 8;
                    UIHandle.UI_ShopForm.SetItemFormContents();
                    UIHandle.UI_ShopForm.RefreshSmith();
                }
                break;
            case 7:
                UIHandle.AC_shortMsgForm.showMsg("强化失败", 3f);
                IsSendBeat = false;
                break;
            // Kinds 7 and 8 show the same message and both clear the pending flag.
            case 8:
                UIHandle.AC_shortMsgForm.showMsg("强化失败", 3f);
                IsSendBeat = false;
                break;
            case 9:
                if (UIHandle.UI_ShopForm != null)
                {
                    idx = (byte)UIHandle.UI_ShopForm.BeatIdx;
                }
                if (WL.InGamePlayer.Thing[idx].BeatLv == 0)
                {
                    // The bracketed name, with its level when above 0, is formatted into the
                    // ten-time forge message.
                    UIHandle.AC_shortMsgForm.showMsg(string.Format("锻造10次{0:G}失败", "[" + DataMgrs.ItemData.GetName(WL.InGamePlayer.Thing[idx].ID) + "]"), 3f);
                }
                else
                {
                    UIHandle.AC_shortMsgForm.showMsg(string.Format("锻造10次{0:G}失败", "[" + DataMgrs.ItemData.GetName(WL.InGamePlayer.Thing[idx].ID) + "+" + WL.InGamePlayer.Thing[idx].BeatLv.ToString() + "]"), 3f);
                }
                IsSendBeat = false;
                break;

        }
    }

    /// <summary>
    /// 發送打造訊息
    /// </summary>
    public void DoBeating()
    {
        // While a forge request is pending, further calls send nothing.
        if (IsSendBeat)
        {
            return;
        }

        // A BeatIdx of 0 means no slot is chosen, so no request is sent.
        if (UIHandle.UI_ShopForm != null && UIHandle.UI_ShopForm.BeatIdx == 0)
        {
            return;
        }
        // The ten-time option selects sub-code 7, otherwise sub-code 3, both under code 75 with
        // the slot as a single byte. The option is reset after one send and the confirmation is
        // closed.
        if (UIHandle.UI_ShopForm.IsSmith10Times)
        {
            WL.GameManager.FConnect.SedMessage(75, 7, CBaseConnect.ByteToChar((byte)UIHandle.UI_ShopForm.BeatIdx));
        }
        else
        {
            WL.GameManager.FConnect.SedMessage(75, 3, CBaseConnect.ByteToChar((byte)UIHandle.UI_ShopForm.BeatIdx));
        }
        UIHandle.UI_ShopForm.IsSmith10Times = false;
        UIHandle.UI_ShopForm.CloseSmithCheck();
        // The flag is set only after the send and is cleared again by most RevBeatResult kinds or
        // by a login menu.
        IsSendBeat = true;
    }

    /// <summary>
    /// 取得開啟強化設定值
    /// </summary>
    public void RevSerOpenSet(String strPacket, ref int iPos)
    {
    }

    /// <summary>
    /// 收到紅利值
    /// </summary>
    public void GetShopBonus(String strPacket, ref int iPos)
    {
        // The bonus arrives here as a word, so this path only yields 0–65535, while
        // GetResultToSet3 reads the same field as an int.
        SaveShopBonus = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
        if (UIHandle.UI_ShopForm != null)
        {
            UIHandle.UI_ShopForm.RefreshBonus();
        }
    }


    /// <summary>
    /// 接受購買結果(直接購買)
    /// </summary>
    public void GetResultToSet3(String strPacket, ref int iPos)
    {

        // The layout matches GetResultToSet2 except that the first field is the new bonus balance.
        // SaveShopBonus is a plain field with no setter side effects, so the bonus display is
        // refreshed explicitly at the end.
        SaveShopBonus = (int)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
        int iReduce = (int)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
        ushort wItemID = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
        byte byReceiveCount = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);

        // With nothing deducted, no chat line is written at all; inside this branch the count
        // suffix needs only a positive count.
        if (iReduce != 0)
        {
            string m_strCount = string.Empty;
            if (byReceiveCount > 0)
            {
                m_strCount = byReceiveCount + "个";
            }
            if (DataMgrs.ItemData.IsCanPutInHome(wItemID) == 0)
            {
                WL.PlaySEB("wav0152");

                if (UIHandle.MainForm != null && UIHandle.MainForm.ChatMsgForm != null)
                {
                    UIHandle.ChatMsgFormAdd(WL.InGamePlayer.ID, "购买 " + DataMgrs.ItemData.GetName(wItemID) + m_strCount + " 成功，扣除红利点数:" + iReduce, 0);
                    UIHandle.ChatMsgFormAdd(WL.InGamePlayer.ID, "家俱已存放至帐棚提领区中", 0);
                    UIHandle.ChatMsgFormAdd(WL.InGamePlayer.ID, "剩馀红利点数:" + SaveShopBonus, 0);
                }
            }
            else
            {
                if (UIHandle.MainForm != null && UIHandle.MainForm.ChatMsgForm != null)
                {
                    UIHandle.ChatMsgFormAdd(WL.InGamePlayer.ID, "购买 " + DataMgrs.ItemData.GetName(wItemID) + m_strCount + " 成功，扣除红利点数:" + iReduce, 0);
                    UIHandle.ChatMsgFormAdd(WL.InGamePlayer.ID, "剩馀红利点数:" + SaveShopBonus, 0);
                }

            }
        }
        if (UIHandle.UI_ShopForm != null)
        {
            UIHandle.UI_ShopForm.RefreshBonus();
        }
    }







    /// <summary>
    /// 接受登入商店目錄
    /// </summary>
    public void DoGetMenuInLogin2(string strPacket, ref int iPos)
    {
        // Login only rebuilds catalogue B, with no message and no redraw.
        GetNewMenu2(strPacket, ref iPos);
    }


    /// <summary>
    /// 接受新商店目錄
    /// </summary>
    public void DoGetNewMenuBySer2(string strPacket, ref int iPos)
    {
        // A server push rebuilds catalogue B, then shows the update message and redraws the bonus
        // shop.
        GetNewMenu2(strPacket, ref iPos);

        UIHandle.AC_shortMsgForm.showMsg("物品清单更新了", 1.5f);
        /* 刷新商店 */
        if (UIHandle.UI_ShopForm != null)
        {
            UIHandle.UI_ShopForm.RefresBonusShop();
        }
    }

    /// <summary>
    /// 接受目錄
    /// </summary>
    void DoGetNewMenu(string strPacket, ref int iPos)
    {
        // ItemMenu1 is emptied here and nothing in this method adds to it; RevDayFloatShop later
        // moves float-priced entries into it.
        ItemMenu1.Clear();
        ItemMenu2.Clear();
        ItemMenu3.Clear();
        ItemMenu4.Clear();
        ItemMenu5.Clear();
        AllShopInfo.Clear();
        // Every record is read in full before any filter is applied, so skipped records still move
        // iPos and the next record stays aligned.
        ushort num = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
        for (int i = 1; i <= num; i++)
        {
            THL_rdImgShopItemInfo itemInfo = new THL_rdImgShopItemInfo();
            itemInfo.Id = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
            itemInfo.Quant = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            itemInfo.Money = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
            itemInfo.Rebate = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            itemInfo.LogKind = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            itemInfo.Item_Kind = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            itemInfo.SIdx = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
            COneItemData itemData = DataMgrs.ItemData.GetOneItem(itemInfo.Id);
            // A record is dropped when the item data lookup returns ID 0, when that item's
            // OpenUsed is nonzero, or when its shop index is 0.
            if (itemData.ID == 0)
            {
                continue;
            }
            if (itemData.OpenUsed != 0)
            {
                continue;
            }
            if (itemInfo.SIdx == 0)
            {
                continue;
            }
            itemInfo.bVisible = true;
            // With duplicate shop indexes the first record stays in AllShopInfo, while every kept
            // record still goes into a menu list.
            if (AllShopInfo.ContainsKey(itemInfo.SIdx) == false)
            {
                AllShopInfo.Add(itemInfo.SIdx, itemInfo);
            }
            // Item_Kind 1 goes to ItemMenu3, 2 to ItemMenu2, 3 and 4 both to ItemMenu4, and 5 to
            // ItemMenu5. Any other kind is kept only in AllShopInfo.
            switch (itemInfo.Item_Kind)
            {
                case 2:
                    ItemMenu2.Add(itemInfo);
                    break;
                case 1:
                    ItemMenu3.Add(itemInfo);
                    break;
                case 3:
                    ItemMenu4.Add(itemInfo);
                    break;
                case 4:
                    ItemMenu4.Add(itemInfo);
                    break;
                case 5:
                    ItemMenu5.Add(itemInfo);
                    break;
            }
        }
    }

    /// <summary>
    /// 接受目錄B
    /// </summary>
    void GetNewMenu2(string strPacket, ref int iPos)
    {
        // Uses the same record layout and filters as DoGetNewMenu but fills the B lists, and
        // leaves AllShopInfo, the float table and the basket alone.
        ItemMenuB1.Clear();
        ItemMenuB2.Clear();
        ItemMenuB3.Clear();
        ItemMenuB4.Clear();
        ItemMenuB5.Clear();
        ushort num = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
        for (int i = 1; i <= num; i++)
        {
            THL_rdImgShopItemInfo itemInfo = new THL_rdImgShopItemInfo();
            itemInfo.Id = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
            itemInfo.Quant = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            itemInfo.Money = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
            itemInfo.Rebate = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            itemInfo.LogKind = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            itemInfo.Item_Kind = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            itemInfo.SIdx = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
            COneItemData itemData = DataMgrs.ItemData.GetOneItem(itemInfo.Id);

            if (itemData.ID == 0)
            {
                continue;
            }
            if (itemData.OpenUsed != 0)
            {
                continue;
            }

            if (itemInfo.SIdx == 0)
            {
                continue;
            }
            itemInfo.bVisible = true;
            switch (itemInfo.Item_Kind)
            {
                case 2:
                    ItemMenuB2.Add(itemInfo);
                    break;
                case 1:
                    ItemMenuB3.Add(itemInfo);
                    break;
                case 3:
                    ItemMenuB4.Add(itemInfo);
                    break;
                case 4:
                    ItemMenuB4.Add(itemInfo);
                    break;
                case 5:
                    ItemMenuB5.Add(itemInfo);
                    break;
            }
        }
        // ItemMenuB1 is built afterwards from the other B lists. It takes LogKind 1–4 from B4 and
        // LogKind 1–3 from B2, B3 and B5, in that order. These are shared references, not moves,
        // so an entry shows in both B1 and its own list.
        for (int i = 0; i < ItemMenuB4.Count; i++)
        {
            if (ItemMenuB4[i].LogKind >= 1 && ItemMenuB4[i].LogKind <= 4)
            {
                ItemMenuB1.Add(ItemMenuB4[i]);
            }
        }
        for (int i = 0; i < ItemMenuB2.Count; i++)
        {
            if (ItemMenuB2[i].LogKind >= 1 && ItemMenuB2[i].LogKind <= 3)
            {
                ItemMenuB1.Add(ItemMenuB2[i]);
            }
        }
        for (int i = 0; i < ItemMenuB3.Count; i++)
        {
            if (ItemMenuB3[i].LogKind >= 1 && ItemMenuB3[i].LogKind <= 3)
            {
                ItemMenuB1.Add(ItemMenuB3[i]);
            }
        }
        for (int i = 0; i < ItemMenuB5.Count; i++)
        {
            if (ItemMenuB5[i].LogKind >= 1 && ItemMenuB5[i].LogKind <= 3)
            {
                ItemMenuB1.Add(ItemMenuB5[i]);
            }
        }
    }

    /// <summary>
    /// 發送購買訊息(到帐箱)
    /// </summary>
    public void SendBuyOneItem(THL_rdImgShopItemInfo shopInfo, byte byCount = 1)
    {
        // An item id of 0 sends nothing.
        if (shopInfo.Id == 0)
        {
            return;
        }
        // The payload is, in order: a byte 1, the item id word, the kind byte, the count byte and
        // the shop index word, under code 75 sub-code 1. SendBuyBonusOneItem sends the same
        // payload with sub-code 5.
        WL.GameManager.FConnect.SedMessage(75, 1, CBaseConnect.ByteToChar(1) + CBaseConnect.WordToChar(shopInfo.Id) + CBaseConnect.ByteToChar(shopInfo.Item_Kind) + CBaseConnect.ByteToChar(byCount) + CBaseConnect.WordToChar(shopInfo.SIdx));
    }

    /// <summary>
    /// 發送購買訊息(直接購買)
    /// </summary>
    public void SendBuyBonusOneItem(THL_rdImgShopItemInfo shopInfo, byte byCount = 1)
    {
        if (shopInfo.Id == 0)
        {
            return;
        }
        WL.GameManager.FConnect.SedMessage(75, 5, CBaseConnect.ByteToChar(1) + CBaseConnect.WordToChar(shopInfo.Id) + CBaseConnect.ByteToChar(shopInfo.Item_Kind) + CBaseConnect.ByteToChar(byCount) + CBaseConnect.WordToChar(shopInfo.SIdx));
    }

    /// <summary>
    /// 發送兌換訊息
    /// </summary>
    public void SendExchangeOneItem(THL_rdImgShopItemInfo shopInfo)
    {
        if (shopInfo.Id == 0)
        {
            return;
        }
        // Only the shop index word is sent, although the guard checks the item id.
        WL.GameManager.FConnect.SedMessage(75, 8, CBaseConnect.WordToChar(shopInfo.SIdx));
    }

    /// <summary>
    /// 接受儲值結果
    /// </summary>
    public void RecvCardAddPointResult(String strPacket, ref int iPos)
    {
        // The result and the amount are both read before the switch, so the cursor moves past the
        // amount even on failure.
        byte byResult = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        int dwAddPoint = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);

        switch (byResult)
        {
            case 0://成功
                // Success with a zero or negative amount shows nothing, and result codes above 5
                // also show nothing.
                if (dwAddPoint > 0)
                {
                    UIHandle.AC_shortMsgForm.showMsg(string.Format("储值成功，获得 {0:D}绿钻", dwAddPoint), 2.0f);
                }
                break;
            case 1://密碼錯誤
                UIHandle.AC_shortMsgForm.showMsg("密码错误", 2f);
                break;
            case 2://卡號或密碼錯誤
                UIHandle.AC_shortMsgForm.showMsg("卡号或密码错误", 2f);
                break;
            case 3://已用過的卡
                UIHandle.AC_shortMsgForm.showMsg("卡已用过", 2f);
                break;
            case 4://卡號失效
                UIHandle.AC_shortMsgForm.showMsg("卡号失效", 2f);
                break;
            case 5:
                UIHandle.AC_shortMsgForm.showMsg("储值服务器维护中，请稍候再尝试", 2f);
                break;
        }
    }

    /// <summary>
    /// 接受某日浮動價格物品
    /// </summary>
    public void RevDayFloatShop(String strPacket, ref int iPos)
    {
        // Without the float table, the handler returns before reading the count, so the rest of
        // the packet is not consumed.
        if (FloatItem == null)
        {
            return;
        }


        int iNum = (int)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);

        // The flag is reset here and may be set below, but this handler only calls CheckFloatItem.
        // The flag carries over to RevDBLimitItemInfo, which decides between a full redraw and
        // that check.
        m_bIsNeedFreshUI = false;

        ushort wID;
        ushort wOriginalGold;
        ushort wGoldCost;
        byte byShopType;
        byte byLogType;
        ushort wSIdx;
        for (int i = 1; i <= iNum; i++)
        {
            wID = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
            wOriginalGold = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
            wGoldCost = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
            byShopType = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            byLogType = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            wSIdx = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);

            // An existing record for the shop index is replaced. When the new cost equals the
            // original cost, the old record has the same item id, and the old price was below its
            // original, the discount has ended and the flag asks for a full redraw.
            if (FloatItem.ContainsKey(wSIdx))
            {
                if (wGoldCost == wOriginalGold && FloatItem[wSIdx].Id == wID)
                {
                    //折扣结束
                    if (FloatItem[wSIdx].Money < FloatItem[wSIdx].OriMoney)
                    {
                        m_bIsNeedFreshUI = true;
                    }
                }
                FloatItem.Remove(wSIdx);
            }

            // The float record is a separate object that holds both prices; the catalogue entry
            // itself keeps its own Money.
            THL_rdImgShopItemInfo oneFloat = new THL_rdImgShopItemInfo();
            oneFloat.Id = wID;
            oneFloat.OriMoney = wOriginalGold;
            oneFloat.Money = wGoldCost;
            oneFloat.Item_Kind = byShopType;
            oneFloat.LogKind = byLogType;
            oneFloat.SIdx = wSIdx;
            FloatItem.Add(wSIdx, oneFloat);

            // The catalogue entry with this shop index is moved from its kind list into ItemMenu1,
            // and only the first match moves. If an earlier packet already moved it, nothing
            // matches and the lists stay as they are.
            switch (byShopType)
            {
                case 2:
                    for (int j = 0; j < ItemMenu2.Count; j++)
                    {
                        if (ItemMenu2[j].SIdx == wSIdx)
                        {
                            ItemMenu1.Add(ItemMenu2[j]);
                            ItemMenu2.RemoveAt(j);
                            break;
                        }
                    }
                    break;
                case 1:
                    for (int j = 0; j < ItemMenu3.Count; j++)
                    {
                        if (ItemMenu3[j].SIdx == wSIdx)
                        {
                            ItemMenu1.Add(ItemMenu3[j]);
                            ItemMenu3.RemoveAt(j);
                            break;
                        }
                    }
                    break;
                case 3:
                case 4:
                    for (int j = 0; j < ItemMenu4.Count; j++)
                    {
                        if (ItemMenu4[j].SIdx == wSIdx)
                        {
                            ItemMenu1.Add(ItemMenu4[j]);
                            ItemMenu4.RemoveAt(j);
                            break;
                        }
                    }
                    break;
                case 5:
                    for (int j = 0; j < ItemMenu5.Count; j++)
                    {
                        if (ItemMenu5[j].SIdx == wSIdx)
                        {
                            ItemMenu1.Add(ItemMenu5[j]);
                            ItemMenu5.RemoveAt(j);
                            break;
                        }
                    }
                    break;
            }
        }

        //刷新目前正选的分类
        if (UIHandle.UI_ShopForm && UIHandle.UI_ShopForm.FShowObj &&
            UIHandle.UI_ShopForm.FShowObj.activeSelf)
        {
            // The check runs only while the shop's display object is active in the scene.
            UIHandle.UI_ShopForm.CheckFloatItem();
        }
    }

    /// <summary>
    /// 接受玩家限制商品
    /// </summary>
    public void RevAllLimitInfo(String strPacket, ref int iPos)
    {
        // The packet is a full snapshot: each of the three limit tables is recreated if null and
        // emptied before the records are read.
        if (LimitList == null)
        {
            LimitList = new Dictionary<ushort, byte>();
        }


        LimitList.Clear();

        if (PlayerLimitSaveList == null)
        {
            PlayerLimitSaveList = new Dictionary<ushort, byte>();
        }


        PlayerLimitSaveList.Clear();

        if (DailyLimit == null)
        {
            DailyLimit = new List<ushort>();
        }


        DailyLimit.Clear();

        int iNum = (int)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
        for (int i = 0; i < iNum; i++)
        {
            ushort wShopIdx = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
            byte Kind = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            byte LimitCount = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            byte SaveCount = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);

            // A repeated shop index overwrites the earlier value, so the last record in the packet
            // wins for both the limit and the saved count.
            if (!LimitList.ContainsKey(wShopIdx))
            {
                LimitList.Add(wShopIdx, LimitCount);
            }
            else
            {
                LimitList[wShopIdx] = LimitCount;
            }
            if (!PlayerLimitSaveList.ContainsKey(wShopIdx))
            {
                PlayerLimitSaveList.Add(wShopIdx, SaveCount);
            }
            else
            {
                PlayerLimitSaveList[wShopIdx] = SaveCount;
            }

            // Only kind 3 adds to the daily list; other kinds never remove an index from it.
            if (Kind == 3)
            {
                if (DailyLimit.Contains(wShopIdx) == false)
                {
                    DailyLimit.Add(wShopIdx);
                }
            }

            // The buy button is refreshed once for each record, inside the loop.
            if (UIHandle.UI_ShopForm != null)
            {
                UIHandle.UI_ShopForm.RefreshBuyBtn(wShopIdx);
            }
        }
    }

    /// <summary>
    /// 接受一件玩家限制商品
    /// </summary>
    public void RevOneLimitInfo(String strPacket, ref int iPos)
    {
        ushort wShopIdx = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
        byte Kind = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        byte LimitCount = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        byte SaveCount = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);

        // Uses the same record layout as one entry of RevAllLimitInfo, merged into the existing
        // tables without clearing them.
        if (!LimitList.ContainsKey(wShopIdx))
        {
            LimitList.Add(wShopIdx, LimitCount);
        }
        else
        {
            LimitList[wShopIdx] = LimitCount;
        }
        if (!PlayerLimitSaveList.ContainsKey(wShopIdx))
        {
            PlayerLimitSaveList.Add(wShopIdx, SaveCount);
        }
        else
        {
            PlayerLimitSaveList[wShopIdx] = SaveCount;
        }

        if (Kind == 3)
        {
            if (DailyLimit.Contains(wShopIdx) == false)
            {
                DailyLimit.Add(wShopIdx);
            }
        }

        if (UIHandle.UI_ShopForm != null)
        {
            UIHandle.UI_ShopForm.RefreshBuyBtn(wShopIdx);
        }
    }






    /// <summary>
    /// 接受DB限量物品資料
    /// </summary>
    public void RevDBLimitItemInfo(String strPacket, ref int iPos)
    {
        if (AllLimitItem == null)
        {
            return;
        }
        // The flag becomes true if the old table had entries or the new packet has any, so a
        // redraw follows when limit items appear or disappear. With both empty it keeps whatever
        // RevDayFloatShop left.
        if (AllLimitItem.Count > 0)
        {
            m_bIsNeedFreshUI = true;
        }
        AllLimitItem.Clear();

        int iNum = (int)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
        if (iNum > 0)
        {
            m_bIsNeedFreshUI = true;
        }
        ushort wSIdx;
        byte AllLimitKind;
        byte byTemp1;
        byte byTemp2;
        byte byTemp3;
        byte byTemp4;
        THL_AllLimitItemInfo limitinfo;
        for (int i = 1; i <= iNum; i++)
        {
            wSIdx = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
            // Wire order is shop index, log kind, limit kind, limit count, per-player count, day.
            // The temporaries are mapped to the struct fields by position below.
            byTemp1 = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            AllLimitKind = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            byTemp2 = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            byTemp3 = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            byTemp4 = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);

            limitinfo = new THL_AllLimitItemInfo();
            limitinfo.SIdx = wSIdx;
            limitinfo.LogKind = byTemp1;
            limitinfo.AllLimitKind = AllLimitKind;
            limitinfo.AllLimitNum = byTemp2;
            limitinfo.AllLimitPlayerNum = byTemp3;
            limitinfo.AllLimitDay = byTemp4;

            // The table was cleared just before, so a shop index repeated within one packet makes
            // Dictionary.Add throw.
            AllLimitItem.Add(wSIdx, limitinfo);
        }
        // The day byte comes after all the records, so it is read last.
        ShowDBLimitDay = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);

        if (UIHandle.UI_ShopForm != null)
        {
            if (m_bIsNeedFreshUI)
            {
                // A needed redraw rebuilds the current menu; otherwise only the float items are
                // checked. The flag is cleared only when the shop form exists, so without the form
                // the redraw request carries over to the next call.
                UIHandle.UI_ShopForm.SetShowMenu(UIHandle.UI_ShopForm.CurrentShopType);
            }
            else
            {
                UIHandle.UI_ShopForm.CheckFloatItem();
            }
            m_bIsNeedFreshUI = false;
        }
    }


    /// <summary>
    /// 接受DB限量物品訊息
    /// </summary>
    public void DBLimitMessage(String strPacket, ref int iPos)
    {
        byte iMessageType = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);

        // Codes 1 to 4 each show a message; any other value shows nothing.
        switch (iMessageType)
        {
            case 1:
                UIHandle.AC_shortMsgForm.showMsg("限量商品已贩售完毕。", 1.0f);
                break;


            case 2:
                UIHandle.AC_shortMsgForm.showMsg("已达购买限量商品次数上限。", 1.0f);
                break;

            case 3:
                UIHandle.AC_shortMsgForm.showMsg("请至分流一购买限量商品。", 1.0f);
                break;
            case 4:
                UIHandle.AC_shortMsgForm.showMsg("因购买限定商品的角色不在线，故下次维护後补发。", 1.0f);
                break;
        }
    }

    /// <summary>
    /// 檢查是否達到限購量
    /// </summary>
    public bool CheckIsReachLimit(ushort wSidx)
    {
        // A shop index missing from either table counts as not limited.
        if (!LimitList.ContainsKey(wSidx))
        {
            return false;
        }
        if (!PlayerLimitSaveList.ContainsKey(wSidx))
        {
            return false;
        }
        // Example: limit 2 with 2 saved gives true; 1 saved gives false.
        return PlayerLimitSaveList[wSidx] >= LimitList[wSidx];
    }

    /// <summary>
    /// 取得紫钻
    /// </summary>
    public void RevPurpleDiamond(String strPacket, ref int iPos)
    {
        // Setting PurplePoint refreshes the main form only if the balance changed, while the shop
        // form below is refreshed either way.
        PurplePoint = CBaseConnect.PacketReadOne<uint>(strPacket, ref iPos);
        int dwModifyValue = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
        bool bShow = CBaseConnect.PacketReadOne<bool>(strPacket, ref iPos);

        if (UIHandle.UI_ShopForm != null)
        {
            UIHandle.UI_ShopForm.RefreshPoint();

        }

        // Sound and message appear only when the packet's flag is set. A zero change plays the
        // sound but shows no message.
        if (bShow)
        {
            WL.PlaySEB("wav0152");
            if (dwModifyValue > 0)
            {
                UIHandle.AC_shortMsgForm.showMsg(string.Format("获得{0}紫钻", dwModifyValue), 1.5f);
            }
            else if (dwModifyValue < 0)
            {
                UIHandle.AC_shortMsgForm.showMsg(string.Format("扣除{0}紫钻", Mathf.Abs(dwModifyValue)), 1.5f);
            }
        }
    }

    /// <summary>
    /// 取得禮包購買狀況
    /// </summary>
    public void RevPurpleBuyInfo(String strPacket, ref int iPos)
    {
        // The length byte counts the flag bytes. The array gets one extra slot so that they sit at
        // indexes 1..btLen.
        byte btLen = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        if (m_PurpleShopBuyInfo == null || m_PurpleShopBuyInfo.Length != btLen)
        {
            m_PurpleShopBuyInfo = new byte[btLen + 1];
        }
        // With btLen 0 nothing more is read and a one-byte array is kept, for which
        // GetPurpleBuyInfo returns 1 at every index.
        for (int i = 1; i <= btLen; ++i)
        {
            m_PurpleShopBuyInfo[i] = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        }


        if (UIHandle.UI_ShopForm != null)
        {
            UIHandle.UI_ShopForm.RefreshPurpleBuyBtn();
        }
    }

    /// <summary>
    /// 檢查是否可以購買禮包
    /// </summary>
    public int GetPurpleBuyInfo(int iBuyIdx)
    {
        // Returns 1 when there is no data or the index is 0; past the last flag it also returns 1.
        // Otherwise it returns the masked bit, so a set flag gives a power of two from 1 to 128
        // and a clear flag gives 0.
        if (m_PurpleShopBuyInfo == null)
        {
            return 1;
        }
        if (iBuyIdx == 0)
        {
            return 1;
        }
        // With n flag bytes stored, the highest valid index is n*8.
        if (iBuyIdx > (m_PurpleShopBuyInfo.Length - 1) * 8)
        {
            return 1;
        }
        // Indexes are 1-based, eight per byte starting at byte 1. Example: index 10 uses byte
        // ceil(10/8) = 2 and bit (10-1)%8 = 1, mask 2; index 8 uses byte 1, bit 7, mask 128.
        int iSearchPos = Mathf.CeilToInt(iBuyIdx / 8f);
        int iBitPos = (iBuyIdx - 1) % 8;
        byte btSearchValue = m_PurpleShopBuyInfo[iSearchPos];
        return btSearchValue & (1 << iBitPos);
    }

    /// <summary>
    /// 接收紫鑽商店清單
    /// </summary>
    public void RevPurpleShopInfo(String strPacket, ref int iPos)
    {
        // The list is rebuilt from scratch each time. Unlike the main catalogue, its entries are
        // not checked against item data.
        ItemMenu7.Clear();

        int iNum = (int)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
        for (int i = 1; i <= iNum; i++)
        {
            ushort wItemID = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
            ushort wPrice = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
            byte byCount = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            // The shop index arrives as an int but is narrowed to ushort below, keeping only its
            // low 16 bits.
            int iSIdx = (int)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);

            THL_rdImgShopItemInfo itemInfo = new THL_rdImgShopItemInfo();
            itemInfo.SIdx = (ushort)iSIdx;
            itemInfo.Id = wItemID;
            // Every entry gets kind 4, visibility off, equal original and current price, rebate
            // 100 and log kind 0.
            itemInfo.Item_Kind = 4;
            itemInfo.bVisible = false;
            itemInfo.Quant = byCount;
            itemInfo.OriMoney = wPrice;
            itemInfo.Money = wPrice;
            itemInfo.Rebate = 100;
            itemInfo.LogKind = 0;
            ItemMenu7.Add(itemInfo);
        }
    }


}
