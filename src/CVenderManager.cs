/*
 * Keeps the client-side state for player stalls: up to five items the local player has picked to
 * sell, the items shown while browsing another player's stall, and whose stall is being browsed.
 * UI code fills the sell slots through SetShopItem and ClearOne and reads totals through the
 * accessors. The Rev* handlers parse server packets by advancing the shared position iPos and
 * update players, these lists, VenderForm and the bag highlights. Both lists use slots 1 to 5 and
 * bag indices run 1 to 50, and the Little_Yellow selection kind on UI_ItemForm.ItemImage marks bag
 * items placed in a sell slot. The accessors and handlers index the slots without creating them,
 * so they rely on Awake having run first.
 */
using System;
using UnityEngine;
using Game.Type.Role;
using Game.Type.Thing;
using Game;
using Game.Connect;
using Game.Logic;
using Game.Utility;
using static Game.Logic.UIHandle;

/// <summary>
/// 购买物品管理类
/// </summary>
public class CVenderManager : CBaseManage
{
    #region 1.数据成员

    // 玩家ID
    private int m_iUserID;

    #endregion

    #region 2.属性成员

    // 玩家ID
    public int miUserID
    {
        get
        {
            return m_iUserID;
        }
        set
        {
            m_iUserID = value;
        }
    }

    // 对方姓名
    private string m_BossName = string.Empty;
    /// <summary>
    /// Set by RevLookOtherVenderInfo only when the stall owner is among the known players, so
    /// otherwise it keeps the previous value.
    /// </summary>
    public string mBossName 
    {
        get
        {
            return m_BossName;
        }
        set
        {
            m_BossName = value;
        }
    }
    // 对方摊位名称
    private string m_BossVenderName = string.Empty;
    public string mBossVenderName
    {
        get
        {
            return m_BossVenderName;
        }
        set
        {
            m_BossVenderName = value;
        }
    }
    #endregion

    #region 2.数据成员-临时数据

    // 用于临时存放即将摆摊的商品信息
    public string TempStallName = string.Empty; // 摊位名称
    /// <summary>
    /// Together with TempStallName this holds the stall name and kind chosen before a stall is
    /// opened; Clear sets both back to their defaults.
    /// </summary>
    public byte TempStallKind = 0;              // 默认类型

    // 可出售物品列表
    private COneShopItemInfo[] ShopItemList = new COneShopItemInfo[6];

    // 浏览其他玩家的摊位的商品列表
    private CThing[] LookItemList = new CThing[6];

    #endregion

    #region 3.属性成员-临时数据
    // 自己
    private Cplayer m_Player = null;
    /// <summary>
    /// Caches WL.InGamePlayer on first read. Clear resets the cache to null so the next read
    /// fetches the current player again. The result can still be null, which is why SetShopItem,
    /// RevSetVender and RevMsg return early in that case.
    /// </summary>
    private Cplayer mPlayer
    {
        get
        {
            if(m_Player == null)
            {
                m_Player = WL.InGamePlayer;
            }
            return m_Player;
        }
    }

    #endregion

    #region 4.构造方法

    void Awake()
    {
        // Only slots 1 to 5 get objects and index 0 stays null, so every caller uses 1-based slot
        // indices.
        for (int xx = 1; xx <= 5; xx++)
            ShopItemList[xx] = new COneShopItemInfo();


        //---------------------------------------------
        // 道具随便的属性，用于购买物品列表
        //---------------------------------------------
        LookItemList = Cplayer.CreateAndInitThingAry<CThing>(5);

        // Indices 0 to 5 are walked with a null check, so an entry the factory left empty is
        // skipped instead of initialised.
        for (int xx = 0; xx <= 5; xx++)
        {
            if(LookItemList[xx]!= null)
            {
                LookItemList[xx].DoBaseThingInit(null);
            }
        }
    }

    // 清空数据
    public void Clear()
    {
        // Returns the manager to its post-Awake state: the cached player is dropped, the temporary
        // stall info is blanked, the sell slots are reset and the browse entries are cleared and
        // reinitialised. Every Little_Yellow highlight among bag indices 1 to 50 is removed, while
        // other selection kinds are left untouched.
        m_Player = null;
        TempStallName = string.Empty;
        TempStallKind = 0;

        for (int i = 0; i <= 5; i++)
        {
            if (ShopItemList[i] != null)
            {
                ShopItemList[i].Reset();
            }
        }
        for (int i = 0; i <= 5; i++)
        {
            if (LookItemList[i] != null)
            {
                LookItemList[i].Clear();
                LookItemList[i].DoBaseThingInit(null);
            }
        }

        for (int i = 1; i <= 50; i++)
        {
            if (UIHandle.UI_ItemForm.ItemImage[i].SelectedKind == UI_ItemForm.ItemSelectKind.Little_Yellow)
                UIHandle.UI_ItemForm.ItemImage[i].SelectedKind = UI_ItemForm.ItemSelectKind.NULL;
        }

    }

    // 删除某一个要出售的商品信息
    public void ClearOne(byte bySellGridIdx)
    {
        // A slot index outside 1 to 5, or a slot whose bag index is 0 (empty) or above 50, leaves
        // everything unchanged. Otherwise the highlight is found through the slot's stored bag
        // index before the slot is reset.
        if (bySellGridIdx <= 0 || bySellGridIdx > 5)
        {
            return;
        }

        if (ShopItemList[bySellGridIdx].byThingIdx == 0 || ShopItemList[bySellGridIdx].byThingIdx > 50)
        {
            return;
        }

        UIHandle.UI_ItemForm.ItemImage[ShopItemList[bySellGridIdx].byThingIdx].SelectedKind = UI_ItemForm.ItemSelectKind.NULL;

        ShopItemList[bySellGridIdx]. Reset();
    }

    /// <summary>
    /// 异常之后重置以避免UI_ItemForm.ItemImage无清空状态下继续保持橙/白颜色
    /// 例如 当施法过程中 异常退出
    /// </summary>
    public override void ResetOnLogout()
    {
        // Because Clear also drops the cached player, the next session reads WL.InGamePlayer
        // afresh.
        Clear();
    }

    #endregion


    #region 5.访问器

    // 对方拟出售的信息
    public COneShopItemInfo GetShopItem(int iIdx)
    {
        // Returns null for indices outside 1 to 5, so the unused null slot 0 is never handed out.
        // A valid index returns the live slot object, and changes made by the caller change the
        // list.
        COneShopItemInfo res = null;
        if (iIdx <= 0 || iIdx > 5)
        {
            return res;
        }

        return ShopItemList[iIdx];
    }

    /// <summary>
    /// Uses the same 1 to 5 range rule and returns the live browse entry that
    /// RevLookOtherVenderInfo fills and RevMsg reduces.
    /// </summary>
    public CThing GetLookItem(int iIdx)
    {
        CThing res = null;
        if (iIdx <= 0 || iIdx > 5)
        {
            return res;
        }

        return LookItemList[iIdx];
    }

    // 待出售的物品总价格
    public uint GetTotalSellPrice(byte byNotIncludeIdx)
    {
        // Adds price times quantity for each of slots 1 to 5 that holds an item, skipping the slot
        // named by byNotIncludeIdx; passing 0 includes all five. Example: slot 1 at 100 with 3
        // items and slot 2 at 50 with 2 items give 400, or 300 when byNotIncludeIdx is 2.
        uint res = 0;

        for (int i = 1; i <= 5; i++)
        {
            if (ShopItemList[i].wItemID == 0) continue;

            if (byNotIncludeIdx == i) continue;

            res += (uint)(ShopItemList[i].iPrice * ShopItemList[i].byQuant);
        }

        return res;
    }
    #endregion

    #region 6.设置器
    /// <summary>
    /// Puts bag item byThingIdx into sell slot iIdx at unit price iPrice, but only while the player
    /// runs no kind of stall. Any failed check returns silently with nothing changed. The whole
    /// stack quantity is recorded, so GetTotalSellPrice counts the full stack.
    /// </summary>
    public void SetShopItem(int iIdx, byte byThingIdx, int iPrice)
    {
        if (mPlayer == null)
        {
            return;
        }

        if (mPlayer.isVender || mPlayer.isStallPet || mPlayer.isStallUtensil)
        {
            return;
        }

        if (iIdx <= 0 || iIdx > 5)
        {
            return;
        }

        if (byThingIdx == 0 || byThingIdx > 50)
        {
            return;
        }

        if (iPrice <= 0)
        {
            return;
        }

        if (ShopItemList[iIdx] == null)
        {
            return;
        }

        if (mPlayer.Thing[byThingIdx] == null)
        {
            return;
        }

        if (mPlayer.Thing[byThingIdx].ID == 0)
        {
            return;
        }

        if (mPlayer.Thing[byThingIdx].Quant == 0)
        {
            return;
        }

        // If the slot already held a bag item, that item's highlight is removed first, so
        // replacing a slot's item does not leave the old bag item marked.
        if (ShopItemList[iIdx].byThingIdx > 0)
        {
            UIHandle.UI_ItemForm.ItemImage[ShopItemList[iIdx].byThingIdx].SelectedKind = UI_ItemForm.ItemSelectKind.NULL;
        }

        // 暂时存储摆摊信息
        ShopItemList[iIdx].byThingIdx = byThingIdx;
        ShopItemList[iIdx].wItemID = mPlayer.Thing[byThingIdx].ID;
        ShopItemList[iIdx].byQuant = mPlayer.Thing[byThingIdx].Quant;
        ShopItemList[iIdx].iPrice = iPrice;

        // 道具已选择标记
        UIHandle.UI_ItemForm.ItemImage[byThingIdx].SelectedKind = UI_ItemForm.ItemSelectKind.Little_Yellow;
    }
    #endregion
    #region 7.数据消息
    // 接收自己摆摊信息
    public void RevSetVender(string strPacket, ref int iPos)
    {
        // Confirms the local player's own stall. The packet carries the name length, the name, the
        // stall kind, then grid/price pairs; each listed bag item is given its price before the
        // player is flagged as a vendor and the setup form is closed. With no local player it
        // returns before reading, leaving iPos unchanged.
        if (mPlayer == null)
        {
            return;
        }
        byte byNameLen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        string temp1 = (string)CBaseConnect.PacketReadOne<string>(strPacket, ref iPos, byNameLen);
        string venderName = GTransWordsFunc.Unicode_CharToStr(temp1);

        byte byStallKind = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

        byte byGridIdx = 0;
        int iPrice = 0;

        int iNum = 0;
        // At most five grid/price pairs are read even if more bytes remain.
        while (iPos < strPacket.Length)
        {
            iNum++;
            if (iNum > 5)
            {
                break;
            }
            byGridIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            iPrice = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
            mPlayer.Thing[byGridIdx].SetVender(iPrice);
        }

        // 设置摊位信息
        mPlayer.SetVender(venderName, byStallKind);

        // 通知摆摊窗体消失
        if (UIHandle.VenderForm != null && UIHandle.VenderForm.GetVisible())
        {
            UIHandle.VenderForm.DoDisappear();
        }

    }

    // 接收其他玩家摆摊信息
    public void RevOtherSetVender(string strPacket, ref int iPos)
    {
        // Reads records back to back until the packet is used up, each one being user id, name
        // length, name and stall kind. Every record is read in full even when FindPlayer finds no
        // one, so iPos stays on a record boundary and later records still parse.
        while (iPos < strPacket.Length)
        {
            int iUserId = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);

            byte byNameLen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            string temp1 = (string)CBaseConnect.PacketReadOne<string>(strPacket, ref iPos, byNameLen);
            string venderName = GTransWordsFunc.Unicode_CharToStr(temp1);

            byte byStallKind = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

            CBasePlayer p = WL.GameManager.HumManage.FindPlayer(iUserId);
            if (p != null)
            {
                p.SetVender(venderName, byStallKind);
            }
        }


    }

    /// <summary>
    /// Handles a stall closing for iUserId. For the local player, each bag item 1 to 50 loses its
    /// vendor price and yellow highlight, the five sell slots are reset and the form closes. For
    /// anyone else, the form closes with a notice only if it is open on that user's stall, matched
    /// through miUserID. An id with no known player changes nothing.
    /// </summary>
    public void RevUnSetVender(string strPacket, ref int iPos)
    {
        int iUserId = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
        CBasePlayer p = WL.GameManager.HumManage.FindPlayer(iUserId);

        if (p != null)
        {
            if (mPlayer != null && p.ID == mPlayer.ID)
            {
                for (int i = 1; i <= 50; i++)
                {
                    mPlayer.Thing[i].UnSetVender();
                    if (UIHandle.UI_ItemForm.ItemImage[i].SelectedKind == UI_ItemForm.ItemSelectKind.Little_Yellow)
                        UIHandle.UI_ItemForm.ItemImage[i].SelectedKind = UI_ItemForm.ItemSelectKind.NULL;
                }
                for (int i = 1; i <= 5; i++)
                {
                    ShopItemList[i].Reset();
                }

                if(UIHandle.VenderForm !=null && UIHandle.VenderForm.GetVisible())
                {
                    UIHandle.VenderForm.DoDisappear();
                }

            }
            else
            {
                // 摆摊界面是打开的，并且是我正在操作的这个人的摊位，那么主动关闭，并且提示对方已经收摊了
                if (UIHandle.VenderForm != null
                   && WL.GameManager != null
                   && WL.GameManager.VenderManager != null
                    && UIHandle.VenderForm.GetVisible()
                    && WL.GameManager.VenderManager.miUserID == iUserId)
                {
                    UIHandle.VenderForm.DoDisappear();
                    UIHandle.AC_shortMsgForm.showMsg("对方已经收摊",1);
                }

            }

            p.UnSetVender();
        }
    }

    // 服务器确认购买
    public void RevMsg(string strPacket, ref int iPos)
    {
        // Reports one trade: type 1 is a sale from the local stall and type 3 a purchase from the
        // browsed stall. The header is item id, quantity and price, and a chat line naming item
        // and quantity is built for these two types.
        if (mPlayer == null)
        {
            return;
        }
        byte type = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        UInt16 wItemID = CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iPos, 0);
        byte byQuant = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        int iPrice = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);

        byte byGridIdx = 0;

        // The trailing grid byte is read only for types 1 and 3, which are also the only types
        // that use it below.
        if (type == 1 || type == 3)
            byGridIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

        string str = string.Empty;

        switch (type)
        {
            case 1:
                str = "卖出 " + Game.Data.DataMgrs.ItemData.GetName(wItemID) + byQuant.ToString() + "个";
                break;
            case 2:
                break;
            case 3:
                str = "购买" + Game.Data.DataMgrs.ItemData.GetName(wItemID) + byQuant.ToString() + "个";
                break;
            default:
                break;
        }
        UIHandle.ChatMsgFormAdd(0, str, 0);


        if (type == 1)
        {

            for (int i = 1; i <= 5; i++)
            {
                // Every sell slot pointing at the sold bag index is updated from the bag stack's
                // current Quant. Zero empties the slot and clears its highlight; otherwise the
                // slot takes the count left, e.g. a stack showing 3 sets byQuant to 3.
                if (ShopItemList[i].byThingIdx == byGridIdx)
                {
                    if (mPlayer.Thing[byGridIdx].Quant == 0)
                    {
                        ShopItemList[i].Reset();
                        UIHandle.UI_ItemForm.ItemImage[byGridIdx].SelectedKind = UI_ItemForm.ItemSelectKind.NULL;
                    }
                    else
                    {
                        ShopItemList[i].byQuant = mPlayer.Thing[byGridIdx].Quant;
                    }

                }
            }

            if (UIHandle.VenderForm != null && UIHandle.VenderForm.GetVisible())
            {
                UIHandle.VenderForm.FreshAllSellItem();
            }
        }
        else if (type == 3) // 3客户端购买
        {
            for (int i = 1; i <= 5; i++)
            {
                // Browse entries are matched on ItemIdx, the seller's grid index stored by
                // RevLookOtherVenderInfo. Buying at least the listed quantity clears the entry;
                // otherwise it is reduced, e.g. 4 listed and 3 bought leaves 1.
                if (LookItemList[i].ItemIdx == byGridIdx)
                {
                    if (byQuant >= LookItemList[i].Quant)
                    {
                        LookItemList[i].Clear();
                    }
                    else
                    {
                        LookItemList[i].Quant -= byQuant;
                    }

                }
            }
            if (UIHandle.VenderForm != null && UIHandle.VenderForm.GetVisible())
            {
                UIHandle.VenderForm.FreshOtherAllSellItem();
            }

        }
    }

    // 浏览其他玩家的商品
    public void RevLookOtherVenderInfo(string strPacket, ref int iPos)
    {
        // Loads another player's stall for browsing. The header gives the target id, three ints,
        // an icon byte and the stall name, then up to five item records fill browse slots 1 to 5
        // in order. The owner's name comes from the known player list, and the id goes into
        // miUserID so RevUnSetVender can tell when this stall closes.
        int lenth = 0;
        int iTargetID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);      // 玩家ID
        int iHp = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);            // 玩家HP 
        int iMaxHp = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);         // 玩家MP
        int iMaxMp = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);         // 金钱
        byte byIcon = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);      // 玩家头像.
        byte bNameLen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);// 玩家名称长度
        string temp1 = (string)CBaseConnect.PacketReadOne<string>(strPacket, ref iPos, bNameLen); // 玩家名称	STRING
        string bossVenderName = GTransWordsFunc.Unicode_CharToStr(temp1);

        // 对方姓名
        CBasePlayer p = WL.GameManager.HumManage.FindPlayer(iTargetID);
        if(p!=null)
        {
            mBossName =  p.Name;
        }

        // 摊位名称
        mBossVenderName = bossVenderName;


        // userId
        WL.GameManager.VenderManager.miUserID = iTargetID;



        // Old entries are cleared first so slots past the new record count do not keep the
        // previous stall's items.
        for (int i = 0; i <= 5; i++)
        {
            if (LookItemList[i] != null)
            {
                LookItemList[i].Clear();
            }
        }
        //******************************************** 1个商品36个数据
        for (int i = 1, iLookTemMax = Mathf.FloorToInt((strPacket.Length - 18) / 40); i <= iLookTemMax; i++)
        {
            // The loop bound is (packet length - 18) / 40 in integer division, already whole
            // before FloorToInt, and this break caps it at five. Example: length 138 gives 120 /
            // 40 = 3 records, while length 57 gives 0 and leads to the sold-out notice.
            if (i > 5)
            {
                break;
            }
            // Every field of a record is read in order so iPos lands on the next record. Slot i
            // receives the i-th record whatever grid index it carries.
            byte bThingIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);				// 1-5个商品位置
            ushort nThingID = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);			// 商品编号
            byte byQuantity = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);			// 商品数量
            byte byDamage = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);				// 耐久度
            int iItemMoney = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);		// 商品价格
            byte byElement = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);			// 宝石属性
            byte byElementVal = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);	    	// 宝石值
            ushort nMagicSparID = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);		// 装备宝石ID
            float fAvailTime = CBaseConnect.PacketReadOne<float>(strPacket, ref iPos, 0);			// 可使用时间
            byte byBeatLv = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);				// 打造等级
            byte byDiff = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);	// 不同属性攻防标记
            ushort nModeling = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);			// 装备，坐骑的MapType
            uint nSerialNo = CBaseConnect.PacketReadOne<uint>(strPacket, ref iPos, 0);			//按类型顺序出现的序号
            ushort wMaxDurable = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);		//生命力
            int iConfain = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);		      // 忠诚度
            ushort wfiring = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);		//receivebox的窗口号码（物品是子开关，坐骑是父开关）
            byte byToughValue = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);		    // 甲钢值
            ushort byEnhanceLv = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);		// 淬火等级  int包括其他值，为了保值用ushort类型


            // The packet's grid index is kept in ItemIdx so a later type 3 RevMsg can find this
            // entry.
            LookItemList[i].ItemIdx = bThingIdx;
            LookItemList[i].ID = nThingID;
            LookItemList[i].Quant = byQuantity;
            LookItemList[i].Damage = byDamage;
            LookItemList[i].Price = iItemMoney;
            LookItemList[i].Element = byElement;
            LookItemList[i].ElementValue = byElementVal;
            LookItemList[i].MagicSparId = nMagicSparID;
            LookItemList[i].AvailTime = fAvailTime;
            LookItemList[i].BeatLv = byBeatLv;
            LookItemList[i].Differ = byDiff;
            LookItemList[i].Modeling = nModeling;
            LookItemList[i].SerialNo = nSerialNo;
            LookItemList[i].Durable = iConfain;
            LookItemList[i].Firing = wfiring;
            LookItemList[i].SaddleBeatLv = byToughValue;
            LookItemList[i].EnhanceLv = byEnhanceLv;


            lenth++;
        }


        // lenth counts the records stored; zero shows the sold-out notice and returns before the
        // form is opened.
        if (lenth <= 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("此玩家商品已卖光",1.5f);
            return;
        }

        if (UIHandle.VenderForm != null)
        {
            UIHandle.VenderForm.Appear();
        }
    }
    #endregion
}
