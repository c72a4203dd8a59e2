/*
 * Holds the lost equipment list sent by the server and shows the related messages. RevServerPacket
 * dispatches on a kind byte. Kind 1 rebuilds the list and opens LostPropertyForm, kind 2 shows a
 * success message naming the item and a fixed charge, and kind 3 shows an error text. The list and
 * the dictionary are rebuilt together, so each dictionary value is a valid list position, and
 * GetLostEquipInfo reads entries through that mapping.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Data;
using Game.Type;

/// <summary>挂在PlayerEntry上，专门用来处理失物相关数据</summary>
public class CLostPropertyManager : MonoBehaviour
{
    /// <summary>
    /// One lost equipment record; its fields are read from the packet in the order UpdateInfo uses,
    /// not in declaration order.
    /// </summary>
    public struct rLostEquipInfo
    {
	    public int iServerAryIdx;
	    public ushort wEquipID;
        public byte byDamage;
        public ushort wMagicSparId;
        public byte byBeatLv;
        public byte byDiffer;
        public ushort Modeling;
        public byte bySaddleBeatLv;
        public ushort wEnhanceLv;
    }

    /// <summary>
    /// Reads from strPacket starting at iPos and advances it; kinds other than 1 to 3 read nothing.
    /// </summary>
    public void RevServerPacket(string strPacket, ref int iPos, byte byKind)
    {
        switch (byKind)
        {
            case 1:
                UpdateInfo(strPacket, ref iPos);
                break;
            case 2:
                ShowBuyMsg(strPacket, ref iPos);
                break;
            case 3:
                ShowMsg(strPacket, ref iPos);
                break;
        }
    }


    /// <summary>
    /// The charge shown in the kind-2 message comes from this constant, not from the packet.
    /// </summary>
    public const int Waif_Point_20 = 20;
    #region 属性
    private Dictionary<int, int> m_LostEquipInfoIndexList = new Dictionary<int, int>();//服务器order对应m_LostEquipInfoList的下标
    public Dictionary<int, int> mLostEquipInfoIndexList
    {
        get { return m_LostEquipInfoIndexList; }
        private set { m_LostEquipInfoIndexList = value; }
    }

    private List<rLostEquipInfo> m_LostEquipInfoList = new List<rLostEquipInfo>();//失踪装备列表
    public List<rLostEquipInfo> mLostEquipInfoList
    {
        get { return m_LostEquipInfoList; }
        private set { m_LostEquipInfoList = value; }
    }
    #endregion

    /// <summary>
    /// Returns a zeroed struct (wEquipID 0) when the index is not positive, either collection is
    /// empty, the index is unknown, or the mapped position is out of range.
    /// </summary>
    public rLostEquipInfo GetLostEquipInfo(int iServerAryIdx)
    {
        rLostEquipInfo tInfo = new rLostEquipInfo();

        if (iServerAryIdx <= 0)
        {
            return tInfo;
        }

        if (mLostEquipInfoList.Count == 0)
        {
            return tInfo;
        }

        if (mLostEquipInfoIndexList.Count == 0)
        {
            return tInfo;
        }

        int tArrIdx = 0;
        if (!mLostEquipInfoIndexList.TryGetValue(iServerAryIdx, out tArrIdx))
        {
            return tInfo;
        }

        if (tArrIdx >= mLostEquipInfoList.Count)
        {
            return tInfo;
        }

        return mLostEquipInfoList[tArrIdx];
    }


    private void UpdateInfo(string strPacket, ref int iPos)
    {
        // Both are cleared first, so each kind-1 packet replaces the previous contents instead of
        // appending to them.
        mLostEquipInfoList.Clear();
        mLostEquipInfoIndexList.Clear();

        rLostEquipInfo tTempInfo;
        COneItemData tItemInfo;

        int i_List_Idx = 0;
        // A ushort count comes first, followed by that many fixed-layout records.
        ushort wCount = Game.Connect.CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
        for (int i = 1; i <= wCount; ++i)
        {
            tTempInfo = new rLostEquipInfo();//一定需要

            // Every field of a record is read before the item check below, so a skipped record
            // still leaves iPos at the start of the next one.
            tTempInfo.wEquipID = Game.Connect.CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
            tTempInfo.byDamage = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            tTempInfo.wMagicSparId = Game.Connect.CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
            tTempInfo.byBeatLv = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            tTempInfo.byDiffer = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            tTempInfo.Modeling = Game.Connect.CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
            tTempInfo.iServerAryIdx = Game.Connect.CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
            tTempInfo.bySaddleBeatLv = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            tTempInfo.wEnhanceLv = Game.Connect.CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);

            // Records whose item is missing from the item table (ID 0) are dropped. List positions
            // then drift from the record order: if the second of three records is skipped, the
            // third gets position 1.
            tItemInfo = DataMgrs.ItemData.GetOneItem(tTempInfo.wEquipID);
            if (tItemInfo.ID == 0)
            {
                continue;
            }

            i_List_Idx = mLostEquipInfoList.Count;

            mLostEquipInfoList.Add(tTempInfo);
            // Dictionary.Add throws if two records carry the same server index, which stops the
            // rebuild partway.
            mLostEquipInfoIndexList.Add(tTempInfo.iServerAryIdx, i_List_Idx);
        }

        if (Game.Logic.UIHandle.LostPropertyForm != null)
        {
            Game.Logic.UIHandle.LostPropertyForm.Appear();
        }
    }


    private void ShowBuyMsg(string strPacket, ref int iPos)
    {
        int tMoney = Waif_Point_20;
        ushort tItemId = Game.Connect.CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);

        Game.Logic.UIHandle.AC_shortMsgForm.showMsg("提领失物 " +
            "[FF0000]" + Game.Data.DataMgrs.ItemData.GetName(tItemId) + "[FFFFFF] 成功，扣除绿钻:" + tMoney.ToString(), 2);
    }
    private void ShowMsg(string strPacket, ref int iPos)
    {
        byte byErrCode = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

        // Error codes other than 1 and 2 show nothing.
        switch (byErrCode)
        {
            case 1:
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("身上空间不足，无法提领失物", 2);
                break;
            case 2:
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("目前没有失踪物品可领取", 2);
                break;
        }
    }
}
