/*
 * Keeps a client-side table of exchange cards, each keyed by card ID and holding its data version
 * and the list of items it gives. RevServerPacket reads a one-byte sub-code and sends the rest of
 * the packet to one of three readers. The first fills the table, the second shows a success
 * message for a completed exchange, and the third opens the exchange form for a bag slot. The
 * table lasts until logout, when ResetOnLogout empties it.
 */
using System.Collections.Generic;

using static Game.Data.DataMgrs;
using Game.Logic;
using Game.Utility;
using Game.Connect;
using Game.Data;

public class CExchangeCardManager : CBaseManage
{
    /// <summary>
    /// Card ID → card info. Entries are reused when the server sends a card again.
    /// </summary>
    Dictionary<ushort, CExchangeCardInfo> ExchangeCardInfoList = new Dictionary<ushort, CExchangeCardInfo>();

    #region 兌換卡解析
    public class CExchangeCardInfo
    {
        /// <summary>
        /// （每顆寶石都會有不同的兌換顆）
        /// </summary>
        public ushort wCardID;	
        /// <summary>
        /// Data版本（若兌換顆有更動，版本會變動）
        /// </summary>
        public byte byDataVersion;
        /// <summary>
        /// 總數量
        /// </summary>
        public byte byItemNum;
        /// <summary>
        /// 兌換道具資訊
        /// </summary>
        public List<rItemRd> ItemRdList = new List<rItemRd>();
        public CExchangeCardInfo()
        {
            wCardID = 0;//（每顆寶石都會有不同的兌換顆）
            byDataVersion = 0;//Data版本（若兌換顆有更動，版本會變動）
            byItemNum = 0;//總數量
            if (ItemRdList == null)
                ItemRdList = new List<rItemRd>();
        }
        /// <summary>
        /// The finalizer empties and drops the item list.
        /// </summary>
        ~CExchangeCardInfo()
        {
            ItemRdList.Clear();
            ItemRdList = null;
        }
    }

    public struct rItemRd
    {
        public ushort wItemID;
        public byte byItemQuant;
    }
    #endregion

    void ClearAllExchangeCardInfo()
    {
        foreach (KeyValuePair<ushort, CExchangeCardInfo> kvp in ExchangeCardInfoList)
        {
            CExchangeCardInfo info = kvp.Value;
            info = null;
        }
        // Empties the dictionary; GetExchangeCardInfo then returns null for every ID.
        ExchangeCardInfoList.Clear();
    }

    /// <summary>
    /// Returns null when the card was never received or was cleared at logout.
    /// </summary>
    public CExchangeCardInfo GetExchangeCardInfo(ushort wCardID)
    {
        CExchangeCardInfo info = null;
        ExchangeCardInfoList.TryGetValue(wCardID, out info);
        return info;
    }

    #region C <--> S

    // 收封包
    public void RevServerPacket(string strPacket, ref int iPos)
    {
        // Every sub-packet starts with this code byte. An unknown code reads nothing more and
        // leaves iPos just after it.
        byte byCode = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        switch (byCode)
        {
            case (byte)S2CProto.SubFunc.SC_SendExchangeCardInfo:
                RevExchangeCardInfo(strPacket, ref iPos);
                break;
            case (byte)S2CProto.SubFunc.SendMsg:
                {
                    RevMsg(strPacket, ref iPos);
                    break;
                }
            case (byte)S2CProto.SubFunc.SC_OpenExchangeForm:
                {
                    RevOpenForm(strPacket, ref iPos);
                    break;
                }
        }
    }

    /// <summary>
    /// Packet layout: a ushort card count, then for each card a ushort ID, a byte version, a byte
    /// item count, and that many (ushort item ID, byte quantity) pairs. Each read advances iPos, so
    /// the fields must be read in exactly this order.
    /// </summary>
    void RevExchangeCardInfo(string strPacket, ref int iPos)
    {
        ushort wCardID = 0;//（每顆寶石都會有不同的兌換顆）
        ushort wItemID = 0;//道具代號
        byte byDataVersion = 0;	//Data版本（若兌換顆有更動，版本會變動）
        byte byItemNum = 0;//總數量
        byte byItemQuant =0;//道具數量

        CExchangeCardInfo ExchangeCardInfo;
        rItemRd ItemRd;

        ushort wCardNum = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);//兌換顆兌換表（包含您全部角色可兌換顆資訊）
        // Runs exactly wCardNum times (1..wCardNum), and a count of 0 reads no cards.
        for (int i = 1; i <= wCardNum; ++i)
        {
            wCardID = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
            byDataVersion = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            byItemNum = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

            // Cards already in the table are updated in place. Cards missing from this packet keep
            // their old data.
            if (!ExchangeCardInfoList.TryGetValue(wCardID, out ExchangeCardInfo))
            {
                ExchangeCardInfo = new CExchangeCardInfo();
                ExchangeCardInfoList.Add(wCardID, ExchangeCardInfo);
            }

            ExchangeCardInfo.wCardID = wCardID;
            ExchangeCardInfo.byDataVersion = byDataVersion;
            ExchangeCardInfo.byItemNum = byItemNum;
            // The item list is rebuilt from the packet rather than appended to, so a resent card
            // replaces its old items.
            ExchangeCardInfo.ItemRdList.Clear();
            // For example, byItemNum 2 reads two pairs, such as (item A, 3) and (item B, 1).
            for (int j = 1; j <= byItemNum; ++j)
            {
                wItemID = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
                byItemQuant = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

                ItemRd = new rItemRd();
                ItemRd.wItemID = wItemID;
                ItemRd.byItemQuant = byItemQuant;
                ExchangeCardInfo.ItemRdList.Add(ItemRd);
            }
        }
    }

    void RevMsg(string strPacket, ref int iPos)
    {
        ushort wRecordID = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
        byte byQuant = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        ushort wExcItemID = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
        byte byExcItemQuant = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);//兌換道具的數量
        // The gained amount is the exchanged count times the per-exchange quantity; exchanging 3
        // with a quantity of 5 shows 15. The byte product is computed as an int.
        string str = "成功兑换[" + ItemData.GetName(wRecordID) + "]" + byQuant + "个" + " 获得 " + ItemData.GetName(wExcItemID) + byQuant * byExcItemQuant + "个";
        UIHandle.AC_shortMsgForm.showMsg(str, 2.0f);
    }

    void RevOpenForm(string strPacket, ref int iPos)
    {
        Cplayer player = WL.InGamePlayer;
        // Returns before the slot byte is read, so iPos does not move past it in these cases.
        if (player == null) return;
        if (UIHandle.ExchangeCardForm == null) return;

        byte byPos = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        // The form gets both the bag slot index and the ID of the item in that slot.
        UIHandle.ExchangeCardForm.mThingIdx = byPos;
        UIHandle.ExchangeCardForm.mCardID = player.Thing[byPos].ID;
        UIHandle.ExchangeCardForm.Appear();
    }
    #endregion C <--> S

    public override void ResetOnLogout()
    {
        LogOutClear();
    }

    void LogOutClear()
    {
        ClearAllExchangeCardInfo();
    }
}
