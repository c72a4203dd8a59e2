/*
 * Checks whether the local player may trade with a chosen player, sends the trade request, and
 * then handles the server's replies for that trade. ClickTradePlayers runs checks on the local
 * player, the scene, a global switch and the target, and only when all of them pass does it store
 * the target's ID and send it. RevStartTrade, RevFail and RevTradeInfo each read fields from a
 * packet string through a shared position that they advance by reference. They then drive the
 * trade forms: opening one, showing a reason and closing it, or filling in the other side's money
 * and item grid.
 */
using UnityEngine;
using System;
using Game;
using Game.Connect;
using static Game.Logic.UIHandle;
using Game.Utility;
using static Game.Logic.Flags;
using Game.Type;
using Game.Type.Role;

public class CTradeItemManager : MonoBehaviour
{
	/// <summary>
	/// Set only by ClickTradePlayers, just before the request is sent; the packet handlers below
	/// never write it.
	/// </summary>
	public int iTradeID;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Runs the checks in order and returns at the first one that fails, mostly after a short
    /// on-screen message; a null target or a target with ID 0 returns without any message. Level is
    /// judged by CalcTrueLv over both level and degree, so a player counts as level 100 only by the
    /// combined value.
    /// </summary>
    public void ClickTradePlayers(CBasePlayer cFocusPL)
    {
        if (gGameRuleFunc.CalcTrueLv(WL.InGamePlayer.Lv, WL.InGamePlayer.Degree) < 100)
        {
            AC_shortMsgForm.showMsg("等级未达100等无法进行交易", 2000);
            return;
        }

        if (!WL.InGamePlayer.isEnoughPlayTime)
        {
            AC_shortMsgForm.showMsg("玩家上线时间不足，功能暂不开放", 2000);
            return;
        }

        if (WL.InGamePlayer.SceneNum == 12064 || WL.InGamePlayer.SceneNum == 11073) // 团Ｐ、纯战斗场景
        {
            AC_shortMsgForm.showMsg("团P场，不可交易", 1200);
            return;
        }

        if (gGameRuleFunc.IsQGameScene(WL.InGamePlayer.SceneNum) || gGameRuleFunc.IsDrifterScene(WL.InGamePlayer.SceneNum))
        {
            AC_shortMsgForm.showMsg("本场景无法进行交易", 1200);
            return;
        }
        if (WL.InGamePlayer.SceneNum == 10701)
        {
            AC_shortMsgForm.showMsg("在此地本功能暂时无法使用", 1.2f);
            return;
        }

        if (WL.InGamePlayer.isVender || WL.InGamePlayer.isStallPet || WL.InGamePlayer.isStallUtensil)
        {
            AC_shortMsgForm.showMsg("摆摊中，取消动作", 1.2f);
            return;
        }

        // When entry 6 of the switch array equals 2, trading is treated as switched off, and any
        // open trade form is also closed.
        if (Systems.SwitchFlagAry[6] == 2)
        {
            AC_shortMsgForm.showMsg("交易开关关闭，无法交易", 2000);
            UI_TradeItemForm.DoDisappear();
            return;
        }

        // The target is checked only after the local player's checks, so a null target still gets
        // the messages above if one of those fails.
        if (cFocusPL == null)
            return;
        else
            if (cFocusPL.ID == 0)
                return;

        if (cFocusPL.isDoFishing)
        {
            AC_shortMsgForm.showMsg("对方钓鱼中", 2000);
            return;
        }

        if (WL.InGamePlayer.isVender || WL.InGamePlayer.isStallPet || WL.InGamePlayer.isStallUtensil)
        {
            AC_shortMsgForm.showMsg("摆摊中，取消动作", 2000);
            return;
        }

        if (cFocusPL.isVender || cFocusPL.isStallPet || cFocusPL.isStallUtensil)
        {
            AC_shortMsgForm.showMsg("对方摆摊中，取消动作", 2000);
            return;
		}

        if (cFocusPL.isAutoGather)
        {
            AC_shortMsgForm.showMsg("对方自动采集中", 2000);
            return;
        }
        
        if (cFocusPL.War_Style == E_WarType.War_Guest)
        {
            AC_shortMsgForm.showMsg("对方在观战中,无法交易", 1500);
            return;
        }

        // The same combined level rule, with the same threshold of 100, applies to the target.
        if(gGameRuleFunc.CalcTrueLv(cFocusPL.Lv,cFocusPL.Degree)<100)
        {
            AC_shortMsgForm.showMsg("交易对象未达100等无法进行交易", 1500);
            return;
        }
			

        // Stored before sending, so the field keeps this target even if the server later refuses.
        iTradeID = cFocusPL.ID;

        // The target ID is packed into characters with IntToChar to form the message body.
        WL.GameManager.FConnect.SedMessage(25, 1, CBaseConnect.IntToChar(iTradeID));
    }

    /// <summary>
    /// Reads the partner ID before the switch check, so iPos moves past it even when the form is
    /// then closed. The value goes into a local variable, so the iTradeID field is not changed
    /// here.
    /// </summary>
    public void RevStartTrade(string strPacket, ref int iPos)
    {
        int iTradeID = (int)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);

        if (Systems.SwitchFlagAry[6] == 2)
        {
            UI_TradeItemForm.DoDisappear();
            return;
        }
            
        UI_TradeItemForm.DoInTrade(iTradeID);

        return;
    }
    /// <summary>
    /// When the switch is off it returns before reading anything, which leaves iPos where it was.
    /// Otherwise it reads one byte code, shows the matching reason, and closes the trade form for
    /// every code, including 4, the completed trade.
    /// </summary>
    public void RevFail(string strPacket, ref int iPos)
    {
        if (Systems.SwitchFlagAry[6] == 2)
            return;

        byte bType = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        switch (bType)
        {
            case 0:
                AC_shortMsgForm.showMsg("系统忙碌中,请稍后交易", 3000);
                break;
            case 1:
                AC_shortMsgForm.showMsg("对方断线,无法交易", 3000);
                break;  
            case 2:
                AC_shortMsgForm.showMsg("对方忙碌中,无法交易", 3000);
                break;
            case 3:
                // Code 3 is worded as the other side cancelling while the form is still visible,
                // and as a plain cancel otherwise.
                if (UI_TradeItemForm.GetVisible())
                    AC_shortMsgForm.showMsg("对方取消交易", 3000);
                else
                AC_shortMsgForm.showMsg("取消交易", 3000);
                break;
            case 4:
                AC_shortMsgForm.showMsg("双方交易完成", 3000);
                break;
            case 5:
                AC_shortMsgForm.showMsg("双方不同场景,无法交易", 3000);
                break;
            case 6:
                AC_shortMsgForm.showMsg("某方金钱不足,取消交易", 3000);
                break;
            case 7:
                AC_shortMsgForm.showMsg("某方物品过多放置,取消交易", 3000);
                break;
            case 8:
                AC_shortMsgForm.showMsg("战斗中无法交易", 3000);
                break; 
            case 9:
                AC_shortMsgForm.showMsg("对方关闭交易开关，无法交易", 3000);
                break;
            case 10:
                AC_shortMsgForm.showMsg("摆摊中，无法交易", 3000);
                break;
            case 11:
                AC_shortMsgForm.showMsg("无法同时作二笔以上的交易", 3000);
                break;
            case 14:
                AC_shortMsgForm.showMsg("制作物品中的宠物不可交易！", 3000);  	
                break;
            // Codes not listed, such as 12, 13 or anything above 14, show a generic interruption
            // message.
            default:
                AC_shortMsgForm.showMsg("系统中断交易", 1000);
                break;
        }

        UI_TradeItemForm.DoDisappear();

    }
    /// <summary>
    /// Reads a count and the other side's money, then that many item records. Each record is read
    /// in a fixed field order, and every read advances iPos, so the order must match the packet
    /// layout.
    /// </summary>
    public void RevTradeInfo(string strPacket, ref int iPos)
    {
        int iCount = (int)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
        int iMoney = (int)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
        UI_TradeItemForm.SetOtherMoney(iMoney);

        ushort iBodyID;
        // Slots are numbered from 1, so a count of 3 fills slots 1, 2 and 3. A count of 0 or less
        // reads no items, but the money is still set.
        for (int i = 1; i <= iCount; i++)
        {
            //物品
            iBodyID = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
            byte bFunc = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            byte bKind = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            int iPic = (int)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
            UInt16 iType = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
            Byte bPileMax = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            Byte bPrcType = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            UInt16 iPrice = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
            double iEquip = (double)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eDouble, ref iPos);
            Byte bDur = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            Byte bMDur = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            UInt16 IsTaskItem = (UInt16)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
            UInt16 RuneId = (UInt16)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
            UI_TradeItemOtherGridForm.SetUseItem(iBodyID, bFunc, bKind, iPic, iType, bPileMax, bPrcType,iPrice, iEquip, bDur, bMDur, IsTaskItem, RuneId, i);            
        }

        // Set only after the money and every item record have been passed to the forms.
        UI_TradeItemForm.isRevMsg = true;
    }
}
