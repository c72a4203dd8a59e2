/*
 * Keeps the local player's inventory (Thing slots 1 to 50), worn equipment, follower equipment and
 * bank slots in step with the server, and checks item actions before they are sent. Rev* methods
 * read server packets field by field with CBaseConnect.PacketReadOne, which moves a read position
 * forward, then update WL.InGamePlayer and refresh whichever forms are visible. Sed* and Use*
 * methods check a slot first with IsClientLockCheck and ThingIsIdle, which read lock flags from
 * UIHandle.UI_ItemForm.ItemImage. They then either send a message through
 * WL.GameManager.FConnect.SedMessage or record the slot on a manager and open the form that
 * carries on the action. Dialogs with several steps, such as forgetting an attribute or upgrading
 * a GPS, keep the pending slot, quantity, follower and choices in public fields or in GPSManager.
 * Their confirm callbacks therefore depend on the earlier selection callbacks having filled those
 * values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Game.Connect;
using Game.Utility;
using Game.Const;
using static Game.Data.DataMgrs;
using Game.Logic;
using Game.Data;
using Game.Type;
using Game.Type.Role;
using Game.Type.Thing;

/// <remarks>
/// 1. 处理与物品,装备,且和NPC有关的交互
/// 2. Cplayer中关于物品的属性
/// </remarks>
public class CThingManage : MonoBehaviour
{
    /// <summary>
    /// Slot of the item waiting to be used. SedUseItem sets it just before it sends the use
    /// message, and UseIsForgetItem sets it for the forget dialog. The confirm callbacks read it,
    /// and OnCloseAndOpenItemForm resets it to 0.
    /// </summary>
    public byte UseIdx;
    /// <summary>
    /// Quantity that goes with UseIdx. UseIsForgetItem fixes it at 1, and OnCloseAndOpenItemForm
    /// resets it to 0.
    /// </summary>
    public byte UseQuant;
    /// <summary>
    /// Target of the pending use, as an order index from FindOrderFNpc. A value of 0 means the
    /// player. SedUseItem overwrites it at the start of each call, before any check runs, and
    /// UseTranPetItem and the forget callbacks read it back later.
    /// </summary>
    public byte FIdx;
    /// <summary>
    /// Type byte sent as the fourth field of the use message in SedUseItem.
    /// </summary>
    public byte UseType;
    public string PutFurMsg;

    public byte DestroyItemIdx;
    public byte DestroyItemQuant;

    public byte ThrowIdx;
    public ushort ThrowItemId;
    public byte ThrowQuant;

    public byte UseSpecKindType;

    public byte MouseUpToItemTag;   //MouseUp移入道具的目标处标记

    /// <summary>
    /// Attribute chosen in the first forget step, counted from 1 in list order (1 Str, 2 Con, 3
    /// Int, 4 Wis, 5 Agi). It is sent as the attribute to give up.
    /// </summary>
    public byte TempSelectListNo;
    /// <summary>
    /// Attribute chosen in the second, follower-only step, counted from 1 in the same order. It is
    /// sent as the attribute to raise.
    /// </summary>
    public byte TempSelectListNo2;
    /// <summary>
    /// The five attribute labels shown by both forget dialogs. The list is built on first use and
    /// then reused, and its position 0 to 4 is the iIdx the selection callbacks receive.
    /// </summary>
    private List<string> m_ForgetAttrKindList;
    /// <summary>
    /// The two upgrade choices offered by UseGPSUpgrade, built once. Position 0 and position 1
    /// match cases 0 and 1 in ChoiceGPSLvup.
    /// </summary>
    private List<string> m_GPSList;

    //----------------------------------------
    // 显示道具消失
    //----------------------------------------
    public void RevGetItem(string strPacket, ref int iPos)
    {
        // Reads one item record and adds it through Cplayer.AddItem. The fields must be read in
        // exactly this order because each read moves iPos forward. Any exception is logged, so a
        // packet that is too short adds nothing.
        try
        {
            // login中不process

            if (WL.GameManager.CurrGameStatus.SceneStatus == E_GameScene.LoginScreen)
            {
                // The login screen returns before any field is read, so iPos is left where the
                // caller passed it in.
                return;
            }

            // The starting value true is replaced by the flag read from the packet further down.
            bool bShowMsg = true;
            ushort itemType = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
            ushort itemQuant = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
            byte stmp1 = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            byte stmp2 = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            byte stmp3 = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            int skillBlend = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
            ushort magicSpark = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
            ushort modeling = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
            double appraisal = CBaseConnect.PacketReadOne<double>(strPacket, ref iPos, 0);
            byte enhanceLv = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            byte saddleBeatLv = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            ushort bodyColor = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
            ushort hairColor = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
            // When this flag is false, the item is still added, but the text and the sound are
            // skipped.
            bShowMsg = CBaseConnect.PacketReadOne<bool>(strPacket, ref iPos, 0);
            byte extraInfo = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

            // The brush level is an optional last byte, read only if characters remain. Shorter
            // packets therefore still parse, and the level defaults to 0.
            byte clientfricationBrushLv = 0;
            if (iPos < strPacket.Length)
            {
                clientfricationBrushLv = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            }
            // The arguments are not in the order they were read (modeling comes before appraisal,
            // skillBlend and magicSpark), so follow AddItem's parameter list when editing.
            WL.InGamePlayer.AddItem(
                itemType,
                itemQuant,
                stmp1,
                stmp2,
                stmp3,
                modeling,
                appraisal,
                skillBlend,
                magicSpark,
                enhanceLv,
                saddleBeatLv,
                bodyColor,
                extraInfo,
                hairColor,
                clientfricationBrushLv,
                0
                );

            if (bShowMsg)
            {
                string itemName = ItemData.GetName(itemType);
                // Fit types 1 to 5 that are not shop weapons show their enhance level. For
                // example, item name X with enhanceLv 3 is shown as "X+3".
                if (new byte[] { 1, 2, 3, 4, 5 }.Contains(ItemData.GetFitType(itemType)) && !ItemData.IsShopWeapon(itemType))
                {
                    itemName = itemName + "+" + enhanceLv.ToString();
                }

                // With itemQuant 2 and name "X+3", the message becomes "得到 2 个 X+3".
                string sMsg = string.Format("{0:G}{1:D}{2:G}{3:G}", "得到 ", itemQuant, " 个 ", itemName);
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg(sMsg, 1.3f);
                WL.PlaySEB("wav0152");
            }

            // The house form's item images are redrawn whenever it exists, visible or not.
            if (CHouseForm.Instance != null)
            {
                CHouseForm.Instance.UpdateItemImage(1);
            }

            if (UIHandle.DismantleForm != null && UIHandle.DismantleForm.GetVisible())
            {
                UIHandle.DismantleForm.FreshAllItemInfo();
            }
        }
        catch (Exception e)
        {
            WL.DebugLog.AddErrLog(this, e);
        }

    }//RevGetItem


    //----------------------------------------
    // 主角删除道具
    //----------------------------------------
    public void RevDelItem(string strPacket, ref int iPos)
    {
        // Removes by item type rather than by slot. The quantity here is one byte, unlike the
        // two-byte quantity in RevGetItem.
        try
        {
            ushort itemType = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
            byte itemQuant = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

            WL.InGamePlayer.DelItem((ushort)itemType, itemQuant);

            if (CHouseForm.Instance != null)
            {
                CHouseForm.Instance.UpdateItemImage(1);
            }
        }
        catch (Exception e)
        {
            WL.DebugLog.AddErrLog(this, e);
        }
    }//RevDelItem


    /// <summary>
    /// [处理通讯协议]收到重置装备耐久度(包含人物身上、NPC、仓库区、装备)
    /// </summary>
    public void RevSomeThingDamage(string strPacket, ref int iPos)
    {
        // Sets the durability of one slot in one of several containers, chosen by kind. Empty
        // slots and stackable items are left alone.
        Cplayer mCPlayer = WL.InGamePlayer;
        if (mCPlayer == null)
        {
            return;
        }

        byte kind = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);          // 1 = 背包栏位, 2 = 装备栏, 3 = NPC装备, 7 = 仓库区
        byte fIndex = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);        // 栏位索引值
        int iDamage = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
        byte Sidx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);          // NPC 索引值

        // Values above 250 are clamped before the byte cast so they do not wrap. For example, 300
        // is stored as 250, the level that RevDamageInfo and RevFNpcFightDamage treat as broken.
        if (iDamage > 250)
        {
            iDamage = 250;
        }

        // Kinds 4 and 9 are read and then ignored. Any kind not listed falls through without
        // changes, but all four fields have still been read, so iPos stays aligned.
        switch (kind)
        {
            // 道具
            case 1:

                // Only the inventory case below refreshes the repair, dismantle and gas storage
                // forms. The other containers are updated in data only.
                if (mCPlayer.Thing[fIndex].ID == 0)
                {
                    return;
                }

                // 可叠加
                if (ItemData.GetCanOverlap(mCPlayer.Thing[fIndex].ID))
                {
                    return;
                }

                mCPlayer.Thing[fIndex].Damage = (byte)iDamage;

                if (UIHandle.RepairForm != null && UIHandle.RepairForm.GetVisible())
                {
                    UIHandle.RepairForm.FreshOneItemInfo(fIndex);
                }
                if (UIHandle.DismantleForm != null && UIHandle.DismantleForm.GetVisible())
                {
                    UIHandle.DismantleForm.FreshOneItemInfo(fIndex);
                }
                if (UIHandle.GasStorageForm != null && UIHandle.GasStorageForm.GetVisible())
                {
                    UIHandle.GasStorageForm.FreshOneItemInfo(fIndex);
                }
                break;
            // 人物身上的装备
            case 2:

                if (mCPlayer.Equip[fIndex].ID == 0)
                {
                    return;
                }

                // 可叠加
                if (ItemData.GetCanOverlap(mCPlayer.Equip[fIndex].ID))
                {
                    return;
                }

                mCPlayer.Equip[fIndex].Damage = (byte)iDamage;
                break;

            // NPC身上的装备
            case 3:

                if (mCPlayer.Npc[Sidx].Equips[fIndex].ID == 0)
                {
                    return;
                }
                // 可叠加
                if (ItemData.GetCanOverlap(mCPlayer.Npc[Sidx].Equips[fIndex].ID))
                {
                    return;
                }
                mCPlayer.Npc[Sidx].Equips[fIndex].Damage = (byte)iDamage;
                break;

            // 魔物图画栏的魔物
            case 4:
                break;

            // 仓库区
            case 7:
                if (mCPlayer.BankThing[fIndex].ID == 0)
                {
                    return;
                }

                // 可叠加
                if (ItemData.GetCanOverlap(mCPlayer.BankThing[fIndex].ID))
                {
                    return;
                }

                mCPlayer.BankThing[fIndex].Damage = (byte)iDamage;
                break;

            // 装备筛选栏的装备
            case 9:
                break;
        }
    }

    public void RevDamageSomeThing(string strPacket, ref int iPos)
    {
        // Reads four fields but uses only kind and index. The other two are read so that iPos ends
        // after the whole record.
        Cplayer mCPlayer = WL.InGamePlayer;
        if (mCPlayer == null)
        {
            return;
        }

        byte kind = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);          // 1 = 背包栏位
        byte Sidx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);          // index
        CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);

        switch (kind)
        {
            // 道具
            case 1:
                {
                    if (mCPlayer.Thing[Sidx].ID == 0)
                    {
                        return;
                    }

                    // 可叠加
                    if (ItemData.GetCanOverlap(mCPlayer.Thing[Sidx].ID))
                    {
                        return;
                    }

                    // This is the same item ID that SedUseItem sends to UseTransfer as the
                    // MiniTransfer tool. It gets a message saying its use count ran out before it
                    // disappears.
                    if (mCPlayer.Thing[Sidx].ID == 34163)
                    {
                        UIHandle.AC_shortMsgForm.showMsg("身上携带的[" + mCPlayer.Thing[Sidx].Name + "]使用次数已达上限而消失", 2.0f);
                    }

                    // The whole stack in the slot is removed, using the slot's current Quant
                    // rather than a count from the packet.
                    mCPlayer.DelItemIdx(Sidx, mCPlayer.Thing[Sidx].Quant);

                    if (UIHandle.RepairForm != null && UIHandle.RepairForm.GetVisible())
                    {
                        UIHandle.RepairForm.FreshOneItemInfo(Sidx);
                    }
                    if (UIHandle.DismantleForm != null && UIHandle.DismantleForm.GetVisible())
                    {
                        UIHandle.DismantleForm.FreshOneItemInfo(Sidx);
                    }
                    if (UIHandle.GasStorageForm != null && UIHandle.GasStorageForm.GetVisible())
                    {
                        UIHandle.GasStorageForm.FreshOneItemInfo(Sidx);
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 交换物品
    /// </summary>
    private bool CheckAndSwap(byte bySIdx, byte byQuant, byte byDIdx)
    {
        // Returns true only after it has sent a swap request. False tells SedMoveItem to go on
        // with an ordinary move. The swap needs both items to exist, to differ, to take up the
        // same grid size, and the whole source stack to be moved.
        bool bIsSpecialCase = false;
        Cplayer mCPlayer = WL.InGamePlayer;
        byte bSTrueIDs = 0;
        byte bDTrueIDs = 0;
        TPoint PItemSize;
        TPoint SwItemSize;
        ushort wItemIDs = 0;
        ushort wItemIDd = 0;

        if (mCPlayer == null)
        {
            return bIsSpecialCase;
        }

        // Grid cells are turned into the head index of the item covering them, so a drop on any
        // cell of an item that spans several cells points at that item.
        bSTrueIDs = UIHandle.UI_ItemForm.ItemGrid.GetHeadIdx(bySIdx);
        bDTrueIDs = UIHandle.UI_ItemForm.ItemGrid.GetHeadIdx(byDIdx);
        // Head indices must be in 1 to 50. A return of 0 means the cell has no item.
        if (bSTrueIDs == 0 || bSTrueIDs > 50)
        {
            return bIsSpecialCase;
        }

        if (bDTrueIDs == 0 || bDTrueIDs > 50)
        {
            return bIsSpecialCase;
        }

        wItemIDs = mCPlayer.Thing[bSTrueIDs].ID;
        wItemIDd = mCPlayer.Thing[bDTrueIDs].ID;

        if (wItemIDs == 0)
        {
            return bIsSpecialCase;
        }
        if (wItemIDd == 0)
        {
            return bIsSpecialCase;
        }

        // Identical IDs are left to the normal move path, which can stack or move them instead of
        // swapping.
        if (wItemIDs == wItemIDd)
        {
            return bIsSpecialCase;
        }
        // A partial stack is never swapped. For example, dragging 3 of a stack of 5 returns false,
        // and the move path handles it.
        if (mCPlayer.Thing[bSTrueIDs].Quant != byQuant)
        {
            return bIsSpecialCase;
        }

        PItemSize = CTRE_ItemGrid.GetItemSize(wItemIDs);
        SwItemSize = CTRE_ItemGrid.GetItemSize(wItemIDd);

        // The sizes must match exactly so each item fits in the space the other one leaves.
        if (PItemSize != SwItemSize)
        {
            return bIsSpecialCase;
        }

        // Head indices are sent, not the raw cells passed in.
        WL.GameManager.FConnect.SedMessage((byte)E_Connect.CM_PlayerThing,
                                        (byte)E_Connect.CM_GridSwapGrid,
                                        CBaseConnect.ByteToChar(bSTrueIDs) +
                                        CBaseConnect.ByteToChar(bDTrueIDs));
        bIsSpecialCase = true;
        return bIsSpecialCase;
    } // CheckAndSwap

    /// <summary>
    /// 发送移动物品
    /// </summary>
    public void SedMoveItem(byte bySIdx, byte byQuant, byte byDIdx, bool bFindNearPos = false)
    {
        // Steps: lock and idle checks, magic bottle filling, a swap attempt, a fit check with an
        // optional search of nearby cells, then CM_MoveItem. The inventory itself changes only
        // when the server answers with RevMoveItem.
        byte byDsIdx;
        bool bDoMove = false;
        bool bMagicBottleFilling = false;
        Cplayer mCPlayer = WL.InGamePlayer;

        bMagicBottleFilling = false;

        // IsClientLockCheck shows its own message, so this return is silent.
        if (IsClientLockCheck(bySIdx, true, 0) != 0)
        {
            return;
        }

        if (!ThingIsIdle(bySIdx))
        {
            UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作");
            return;
        }

        // A bottle of type 1 dropped on type 3, or type 2 dropped on type 4, counts as filling.
        // Filling skips both the swap and the fit check and sends the move straight away.
        if (
            (ItemData.IsMagicBottle(mCPlayer.Thing[bySIdx].ID) == 1 && ItemData.IsMagicBottle(mCPlayer.Thing[byDIdx].ID) == 3) ||
            (ItemData.IsMagicBottle(mCPlayer.Thing[bySIdx].ID) == 2 && ItemData.IsMagicBottle(mCPlayer.Thing[byDIdx].ID) == 4)
            )
        {
            byte bMBType = ItemData.IsMagicBottle(mCPlayer.Thing[byDIdx].ID);
            int MagicBottleSaveNum = 0;
            // The stored amount is read from index 1 of EMagicBottleSaveNum for type 3 and from
            // index 2 for type 4.
            switch (bMBType)
            {
                case 3:
                    MagicBottleSaveNum = mCPlayer.EMagicBottleSaveNum[1];
                    break;
                case 4:
                    MagicBottleSaveNum = mCPlayer.EMagicBottleSaveNum[2];
                    break;
                default:
                    return;
            }

            // A target holding 2000000 or more refuses more filling. At 1999999 the fill is still
            // sent.
            if (MagicBottleSaveNum >= 2000000)
            {
                UIHandle.AC_shortMsgForm.showMsg("填充瓶已满");
                return;
            }
            else
            {
                bMagicBottleFilling = true;
            }
        }

        //交换物品
        if (!bMagicBottleFilling)
        {
            // When a swap was sent, the move message must not also be sent, so the method returns
            // here.
            if (CheckAndSwap(bySIdx, byQuant, byDIdx))
            {
                return;
            }
        }

        if (!bMagicBottleFilling)
        {
            // CanMoveItemTo returns how many units fit at the target. Anything less than byQuant
            // counts as not fitting.
            if (UIHandle.UI_ItemForm.ItemGrid.CanMoveItemTo(byDIdx, mCPlayer.Thing[bySIdx].ID, byQuant, bySIdx) != byQuant)
            {
                if (!bFindNearPos)
                {
                    return;
                }

                // Tries up to nine nearby cells from GetNearIdx in turn, and only when the caller
                // asked for a nearby position.
                for (int i = 1; i <= 9; ++i)
                {
                    // The 10 and 5 arguments are passed unchanged to GetNearIdx for every offset 1
                    // to 9.
                    byDsIdx = gGameRuleFunc.GetNearIdx(byDIdx, 10, 5, (byte)i);

                    // Cells outside 1 to 50, and the target that already failed, are skipped.
                    if (byDsIdx < 1 || byDsIdx > 50)
                    {
                        continue;
                    }

                    if (byDsIdx == byDIdx)
                    {
                        continue;
                    }

                    // The first nearby cell that takes the full quantity replaces the destination.
                    // If none does, nothing is sent.
                    if (UIHandle.UI_ItemForm.ItemGrid.CanMoveItemTo(byDsIdx, mCPlayer.Thing[bySIdx].ID, byQuant, bySIdx) == byQuant)
                    {
                        byDIdx = byDsIdx;
                        bDoMove = true;
                        break;
                    }
                }

                if (!bDoMove)
                {
                    return;
                }
            }
        }

        // Sends the source slot, the quantity and the destination as one character each.
        WL.GameManager.FConnect.SedMessage((byte)E_Connect.CM_PlayerThing,
                                        (byte)E_Connect.CM_MoveItem,
                                        CBaseConnect.ByteToChar(bySIdx) + CBaseConnect.ByteToChar(byQuant) + CBaseConnect.ByteToChar(byDIdx));

    } // SedMoveItem

    //----------------------------------------
    // 得到道具清单
    //----------------------------------------
    public void RevPlayerThing(string strPacket)
    {
        // Each record takes 32 characters (1+2+1+1+1+1+4+2+2+8+1+1+2+2+1+2), and character 0 is
        // skipped because pos starts at 1. A packet of length 65 therefore holds 2 records.
        int iMaxCount = (strPacket.Length - 1) / 32;
        byte Idx, SIdx, ForgeDegree, Set;
        ushort ID, IsUse, MagicSparId, Modeling;
        byte Result = 0, SaddleBeatLv, BodyColor, HairColor;
        ushort FocusWeapon;
        ushort ExtInfo;
        int SkillBlend;
        double Appraisal;

        Cplayer mCPlayer = WL.InGamePlayer;

        // Every slot is cleared first, so any slot missing from the packet ends up empty.
        for (int i = 0; i < mCPlayer.Thing.Length; ++i)
        {
            mCPlayer.Thing[i].Clear();
        }

        bool isError = false;
        // If the 32-character layout throws partway, the whole list is parsed again below with the
        // older 30-character layout, which has no ExtInfo.
        try
        {
            int pos = 1;
            for (int i = 0; i < iMaxCount; i++)
            {
                Idx = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref pos);
                ID = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref pos);
                Set = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref pos);
                SIdx = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref pos);
                ForgeDegree = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref pos);
                Result = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref pos);
                SkillBlend = (int)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref pos);
                IsUse = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref pos);
                MagicSparId = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref pos);
                Appraisal = (double)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eDouble, ref pos);
                BodyColor = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref pos);
                HairColor = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref pos);
                FocusWeapon = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref pos);
                Modeling = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref pos);
                SaddleBeatLv = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref pos);
                // ExtInfo is the last 2 characters of the 32, and it is the only field the
                // fallback layout leaves out.
                ExtInfo = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref pos);

                mCPlayer.Thing[Idx].AddOneItemInfo(
                    ID,
                    Set,
                    SIdx,
                    ForgeDegree,
                    Result,
                    MagicSparId,
                    Appraisal,
                    SkillBlend,
                    IsUse,
                    BodyColor,
                    HairColor,
                    FocusWeapon,
                    SaddleBeatLv,
                    Modeling,
                    ExtInfo
                    );
            }
        }
        catch
        {
            isError = true;
        }

        if (isError)
        {
            // A packet of length 61 gives 2 records here. The slots are cleared again so entries
            // half-written by the failed pass do not remain.
            iMaxCount = (strPacket.Length - 1) / 30;
            for (int i = 0; i < mCPlayer.Thing.Length; ++i)
            {
                mCPlayer.Thing[i].Clear();
            }
            // This second pass is not wrapped in try, so a failure here goes to the caller.
            int pos = 1;
            for (int i = 0; i < iMaxCount; i++)
            {
                Idx = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref pos);
                ID = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref pos);
                Set = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref pos);
                SIdx = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref pos);
                ForgeDegree = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref pos);
                Result = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref pos);
                SkillBlend = (int)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref pos);
                IsUse = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref pos);
                MagicSparId = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref pos);
                Appraisal = (double)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eDouble, ref pos);
                BodyColor = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref pos);
                HairColor = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref pos);
                FocusWeapon = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref pos);
                Modeling = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref pos);
                SaddleBeatLv = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref pos);
                // ExtInfo is passed as 0 because this layout does not carry it.
                mCPlayer.Thing[Idx].AddOneItemInfo(
                    ID,
                    Set,
                    SIdx,
                    ForgeDegree,
                    Result,
                    MagicSparId,
                    Appraisal,
                    SkillBlend,
                    IsUse,
                    BodyColor,
                    HairColor,
                    FocusWeapon,
                    SaddleBeatLv,
                    Modeling,
                    0
                    );
            }
        }

        // Tells the mission guide that the item list has arrived, for either layout.
        if (WL.GameManager && WL.GameManager.MissionGuide)
        {
            WL.GameManager.MissionGuide.OnCompleteRecvOne(E_PlayerInfoGot.Things);
        }

        // Hotkeys are redrawn because their icons may point at inventory slots that were just
        // rebuilt.
        UIHandle.UI_HotKeyForm.RefresHotImg();

    } // RevPlayerThing

    //----------------------------------------
    // 装备道具
    //----------------------------------------
    public void RevItemIdxToEquip(string strPacket)
    {
        // Reads the inventory slot and the fit position, moves the item into the equipment slot,
        // then refreshes the battle view, the item form, the sprite and the hotkeys.
        int iPos = 1;
        byte itemIdx;
        byte itemFit;
        Cplayer mCPlayer = WL.InGamePlayer;

        ushort preIdxItemID = 0;
        itemIdx = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        itemFit = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);

        // The incoming item's ID is captured before ItemIdxToEquip changes the slot, because both
        // cape checks need it.
        preIdxItemID = mCPlayer.Thing[itemIdx].ID;

        // When equipment slot 6 holds a show-body-cape item and the incoming item is not one,
        // DestroyNoNeedOtherPlayer runs before the equip.
        if (ItemData.isShowBodyCape(mCPlayer.Equip[6].ID) && !ItemData.isShowBodyCape(preIdxItemID))
        {
            WL.GameManager.HumManage.DestroyNoNeedOtherPlayer();
        }

        mCPlayer.ItemIdxToEquip(itemIdx, itemFit);

        // When the incoming item is a show-body-cape item, all other players are added back to the
        // scene after the equip.
        if (ItemData.isShowBodyCape(preIdxItemID))
        {
            WL.GameManager.HumManage.AddOtherPlayersAllToScene();
        }

        // Battle equipment for the player's own ID is refreshed after the data change.
        WL.GameManager.FightManage.RefreshEquip(mCPlayer.ID);

        UIHandle.UI_ItemForm.OnShowStateChange();

        // Marks the sprite animation for rebuilding, then updates the face on the map, so the new
        // equipment shows.
        mCPlayer.Role.IsFreshSpriteAni = true;
        WL.GameManager.MapManage.UpdateRoleFace();

        // Both auto-unfit flags are reset once a confirmed equip arrives.
        mCPlayer.isSendAutoUnFit = false;
        mCPlayer.isDetectedOver = false;

        UIHandle.UI_HotKeyForm.RefresHotImg();


    }

    /// <summary>
    /// 装备道具-NPC
    /// </summary>
    public void RevItemIdxToEquipFNpc(string strPacket)
    {
        // Equips an inventory item on a follower, using the same two-byte packet layout as the
        // player's own equip message.
        int iPos = 1;
        byte itemIdx;
        byte itemFit;
        Cplayer mCPlayer = WL.InGamePlayer;

        itemIdx = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        itemFit = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);

        // The follower's equipment arrays change in ItemIdxToEquipFNpc. The refreshes below only
        // redraw.
        mCPlayer.ItemIdxToEquipFNpc(itemIdx, itemFit);
        WL.GameManager.FightManage.RefreshEquip(mCPlayer.Npc[itemIdx].ID);

        UIHandle.UI_ItemForm.OnShowStateChange();

        mCPlayer.isSendAutoUnFit = false;
        mCPlayer.isDetectedOver = false;

        UIHandle.UI_HotKeyForm.RefresHotImg();
    } // RevItemIdxToEquipFNpc

    //----------------------------------------
    // 删掉主玩家thing缓冲区中的道具
    //----------------------------------------
    public void RevDelItemIdx(string strPacket)
    {
        // Removes a quantity from one slot given by the server, then refreshes each form that
        // lists slots.
        byte itemIdx, itemQuant;
        int iPos = 1;
        Cplayer mCPlayer = WL.InGamePlayer;

        itemIdx = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        itemQuant = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);

        // 重新设置传送物品
        if (UIHandle.TransportForm != null)
        {
            // A slot marked as a delivery item has every one of the transport form's four pending
            // entries (1 to 4) that point at it cleared. This runs before the deletion, while the
            // lock mark can still be read.
            if (UIHandle.UI_ItemForm.ItemImage[itemIdx].isLockKind == (byte)E_ItemMouseInfoKind.DeliveryIco)
            {
                for (int i = 1; i <= 4; ++i)
                {
                    if (UIHandle.TransportForm.TempExpress[i] == itemIdx)
                    {
                        UIHandle.TransportForm.ClearOneItem(i);
                    }
                }
            }
        }

        // The deletion happens after the transport cleanup and before the form refreshes, so those
        // forms read the new quantity.
        mCPlayer.DelItemIdx(itemIdx, itemQuant);

        if (CHouseForm.Instance != null)
        {
            CHouseForm.Instance.UpdateItemImage(1);
        }

        // 潜力果实
        if (UIHandle.PotentialEnergyForm != null && UIHandle.PotentialEnergyForm.GetVisible())
        {
            // Each form below is refreshed only while it is visible.
            UIHandle.PotentialEnergyForm.FreshItemQuant(itemIdx);
        }

        // 消宝石
        if (UIHandle.ConfuseStoneForm != null && UIHandle.ConfuseStoneForm.GetVisible())
        {
            UIHandle.ConfuseStoneForm.FreshStoneInfo(itemIdx);
        }

        // 修复
        if (UIHandle.RepairForm != null && UIHandle.RepairForm.GetVisible())
        {
            UIHandle.RepairForm.FreshOneItemInfo(itemIdx);
        }

        // 拆卸
        if (UIHandle.DismantleForm != null && UIHandle.DismantleForm.GetVisible())
        {
            UIHandle.DismantleForm.FreshOneItemInfo(itemIdx);
        }

        // 垃圾桶
        if (UIHandle.TrashCanForm != null && UIHandle.TrashCanForm.GetVisible())
        {
            UIHandle.TrashCanForm.FreshOneItemInfo(itemIdx);
        }

        // 油气储存
        if (UIHandle.GasStorageForm != null && UIHandle.GasStorageForm.GetVisible())
        {
            UIHandle.GasStorageForm.FreshOneItemInfo(itemIdx);
        }

    } // RevDelItemIdx

    //----------------------------------------
    // item格式转换
    //----------------------------------------
    public void RevMoveItem(string strPacket)
    {
        // Applies the move that SedMoveItem asked for. The three bytes come in the same order
        // SedMoveItem sends them.
        byte itemIdxMove, itemQuant, itemIdxTo;
        int iPos = 1;
        Cplayer mCPlayer = WL.InGamePlayer;
        itemIdxMove = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        itemQuant = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        itemIdxTo = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);

        // The player data moves here and nowhere earlier, so the grid shows the old layout until
        // this packet arrives.
        mCPlayer.MoveItem(itemIdxMove, itemQuant, itemIdxTo);

    } // RevMoveItem

    //----------------------------------------
    // 在主玩家的某idx的thing缓冲区中增加道具
    //----------------------------------------
    public void RevAddItemIdx(string strPacket)
    {
        // Adds an item at an exact slot given by the server, not at the first free one, by passing
        // Idx as AddItem's last argument.
        byte Idx, Set, SIdx, ForgeDegree, Result;
        ushort ItemType, IsUse, MagicSparId, Modeling;
        int iPos = 1;
        int SkillBlend;
        double Appraisal;
        byte SaddleBeatLv;
        byte BodyColor;
        byte ExtraInfo, BrushLv;
        bool bShowMsg;
        ushort FocusWeapon;

        bShowMsg = true;

        Cplayer mCPlayer = WL.InGamePlayer;

        // The read order here differs from both RevGetItem and RevPlayerThing (for example,
        // SaddleBeatLv comes before BodyColor), so each packet needs its own order.
        Idx = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        ItemType = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
        Set = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        SIdx = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        ForgeDegree = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        Result = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        SkillBlend = (int)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
        IsUse = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
        MagicSparId = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
        Appraisal = (double)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eDouble, ref iPos);
        SaddleBeatLv = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        BodyColor = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        Modeling = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
        FocusWeapon = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
        // This flag only controls the sound. No text message is shown, unlike RevGetItem.
        bShowMsg = CBaseConnect.PacketReadOne<bool>(strPacket, ref iPos);
        ExtraInfo = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        // BrushLv is always read here, unlike the optional trailing byte in RevGetItem.
        BrushLv = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);

        // The arguments follow AddItem's order, which is not the read order. Modeling comes after
        // BodyColor, and FocusWeapon comes after ExtraInfo.
        mCPlayer.AddItem(
            ItemType,
            Set, SIdx,
            ForgeDegree,
            Result,
            MagicSparId,
            Appraisal,
            SkillBlend,
            IsUse,
            SaddleBeatLv,
            BodyColor,
            Modeling,
            ExtraInfo,
            FocusWeapon,
            BrushLv,
            Idx);

        if (bShowMsg)
        {
            WL.PlaySEB("wav0152");
        }

        // Sets isDetectedGiveUpOver to 1 after every add, whatever bShowMsg says.
        mCPlayer.isDetectedGiveUpOver = 1;

        if (CHouseForm.Instance != null)
        {
            CHouseForm.Instance.UpdateItemImage(1);
        }
    } // RevAddItemIdx

    /// <summary>
    /// 处理SID_BeTakeOffOfEquip封包(装备瓦解提示)
    /// </summary>
    /// <param name="strPacket"></param>
    public void RevDamageInfo(string strPacket)
    {
        // Reads an equipment slot and its new durability for the player.
        int iPos = 1;
        byte itemIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        byte damage = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        // Only equipment slots 1 to 6 are handled. Slot 0 and anything above 6 are ignored.
        if (itemIdx == 0 || itemIdx > 6)
        {
            return;
        }
        Cplayer CPlayer = WL.InGamePlayer;
        // Durability is written only when the slot holds an item.
        if (CPlayer.Equip[itemIdx].ID > 0)
        {
            CPlayer.Equip[itemIdx].Damage = damage;
        }
        // 250 is the broken value, the same cap that RevSomeThingDamage clamps to.
        if (damage >= 250)
        {
            //道具毁壊提示
            UIHandle.AC_shortMsgForm.showMsg(CPlayer.Equip[itemIdx].Name + "毁坏", 2.0f);
        }
    } // RevDamageInfo

    public void RevFNpcFightDamage(string strPacket, ref int iPos)
    {
        // Sets the durability of one equipment slot on one follower. Followers that are missing or
        // have ID 0, and empty slots, are skipped.
        Cplayer mCPlayer = WL.InGamePlayer;
        if (mCPlayer == null)
        {
            return;
        }

        byte followerIndex = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        byte equipIndex = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        byte Durability = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

        // The follower is looked up by the raw index from the packet, with no range check before
        // this access.
        CFollowNpc follower = mCPlayer.Npc[followerIndex];
        if (follower == null || follower.ID == 0)
        {
            return;
        }
        if (follower.Equips[equipIndex].ID == 0)
        {
            return;
        }
        // The value is stored as sent, with no clamp to 250.
        follower.Equips[equipIndex].Damage = Durability;

        // 战斗中不提示
        if (Durability >= 250 && (int)mCPlayer.War_Style == 0)
        {
            // With durability 250 outside battle, the message reads follower name, a space, the
            // equipment name, then 毁坏.
            UIHandle.AC_shortMsgForm.showMsg(follower.Name + " " + follower.Equips[equipIndex].Name + "毁坏", 2.0f);
        }
    }

    public void RevDamageEquip(string strPacket)
    {
        // Replaces a broken piece of equipment with a copy of the same ID at durability 250, on
        // the player or on a follower.
        if (WL.InGamePlayer == null || WL.GameManager == null || WL.GameManager.HumManage == null || WL.InGamePlayer == null)
        {
            return;
        }

        Cplayer player = WL.InGamePlayer;
        TEquip[] equipList;
        ushort mSparID = 0;

        int iPos = 1;
        string det = string.Empty;
        // 目标Npc索引
        byte followerIndex = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        // 装备ID
        ushort equipID = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
        // The equipment slot comes from the item's fit type, not from the packet.
        byte fitType = ItemData.GetFitType(equipID);

        // Follower index 0 selects the player's own equipment. Any other value selects that
        // follower's array.
        equipList = player.Equip;
        if (followerIndex != 0)
        {
            equipList = player.Npc[followerIndex].Equips;
        }

        // In battle, the name is captured before Clear so the message can still show it, and the
        // magic spark is not kept.
        if ((int)player.War_Style != 0)
        {
            det = equipList[fitType].Name;
            equipList[fitType].Clear();

            if (followerIndex == 0)
            {
                UIHandle.AC_shortMsgForm.showMsg(det + "毁坏", 2.0f);
            }
            else
            {
                UIHandle.AC_shortMsgForm.showMsg(player.Npc[followerIndex].Name + " " + det + "毁坏", 2.0f);
            }
        }
        else
        {
            // Outside battle, no message is shown, but the magic spark ID is saved before Clear so
            // it can be put back on the new copy.
            mSparID = equipList[fitType].MagicSparId;
            equipList[fitType].Clear();
        }

        // The item is fitted again with durability 250. mSparID is still 0 in the battle case, so
        // the spark is kept only outside battle.
        if (followerIndex == 0)
        {
            player.FitEquip(
                equipID,
                250,                        // 散掉了
                0,                          // 
                0,                          //
                mSparID,                    // 魔力火花保留
                0.0,                        //
                0,                          //
                0,                          //
                0,                          //
                0,                          // 不染髪
                0,                          //
                false
                );
        }
        else
        {
            // The follower version takes the same arguments as the player's FitEquip.
            player.Npc[followerIndex].FitEquip_FNpc(
                equipID,
                250,                        // 散掉了
                0,                          // 
                0,                          //
                mSparID,                    // 魔力火花保留
                0.0,                        //
                0,                          //
                0,
                0,
                0,                          // 不染髪
                0,                          //
                false
                );
        }
    }

    /// <summary>
    /// 处理SID_SellItemReceiptMsg封包(贩卖道具的收据)
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    public void RevSellItemMsg(string strPacket, ref int iPos)
    {
        // Applies a shop sale: removes the sold count from the slot, adds the gold, then reports
        // both.
        Cplayer MainPlayer = WL.InGamePlayer;

        if (MainPlayer == null)
        {
            return;
        }
        int creditPoint = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
        byte boardIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        byte sellCount = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

        // The ID is captured before DelItemIdx, because after a full sale the slot may no longer
        // hold the item whose name goes in the message.
        ushort itemID = MainPlayer.Thing[boardIdx].ID;

        //贩卖道具至杂货店
        MainPlayer.DelItemIdx(boardIdx, sellCount);
        if (CHouseForm.Instance != null)
        {
            CHouseForm.Instance.UpdateItemImage(1);
        }
        // The credit comes from the server and is added as sent. For example, selling 3 of X for
        // 150 shows "贩卖X3个，获得150金币".
        MainPlayer.AddGold(creditPoint);
        WL.PlaySEB("wav0152");

        //直接秀出获得金钱量就好,现阶段不要秀警告

        string itemName = ItemData.GetName(itemID);
        // 出售XX个道具，获得X金币
        UIHandle.AC_shortMsgForm.showMsg(string.Format("贩卖{0:G}{1:D}个，获得{2:D}金币", itemName, sellCount, creditPoint), 1.0f);
    } // RevSellItemMsg

    //----------------------------------------
    // 使用道具
    //----------------------------------------
    public void SedUseItem(byte byThingIdx, byte byQuant, byte byFIdx, byte byType = 0, byte byKind = 0)
    {
        // Checks an item use and sends it. The item's SpecialAbility is checked first, which may
        // stop the use or pass it on. Then its ID, where the first branch that matches opens its
        // own form and returns. Then target, battle and gender rules, and finally one of two use
        // messages.
        Cplayer mCPlayer = WL.InGamePlayer;
        ushort wItemID = mCPlayer.Thing[byThingIdx].ID;
        byte bySpecialAbility;
        ushort wAttr;
        int[] iStatusArray;

        // The item's data is looked up by the slot's current ID, so an empty slot resolves to
        // whatever GetOneItem returns for 0.
        COneItemData item;
        item = ItemData.GetOneItem(wItemID);
        bySpecialAbility = item.SpecialAbility;

        // byFIdx is turned into a follower order index. 0 means the player. It is stored in the
        // field so later callbacks see the same target.
        FIdx = mCPlayer.FindOrderFNpc(byFIdx);

        // Cases that return have fully handled the item. Cases that break go on to the ID routing
        // and the shared checks below.
        switch (bySpecialAbility)
        {
            case 0:
                // Both of the item's Attribute entries are checked. A ForNPC attribute in either
                // entry refuses the player and mercenary followers.
                for (int i = 0; i < 2; ++i)
                {
                    item = ItemData.GetOneItem(wItemID);
                    wAttr = item.Attribute[i];
                    switch (wAttr)
                    {
                        case (ushort)E_UseItemAttr.ForNPC:
                            if (FIdx == 0)
                            {
                                UIHandle.AC_shortMsgForm.showMsg("此物品不得对玩家使用");
                                return;
                            }
                            else if (NpcData.IsMercenary(mCPlayer.Npc[FIdx].ID) != 0)
                            {
                                UIHandle.AC_shortMsgForm.showMsg("此人无法使用!", 1.5f);
                                return;
                            }
                            break;
                        default:
                            break;
                    }
                }
                // 使用温泉包,需使用者不是主角且也没有被其他使用者使用中
                if (ItemData.IsSpringItem(wItemID))
                {
                    if (FIdx != 0)
                    {
                        UIHandle.AC_shortMsgForm.showMsg("此物品不可使用");
                        return;
                    }
                    else
                    {
                        if (mCPlayer.isSIUse == 1)
                        {
                            UIHandle.AC_shortMsgForm.showMsg("已使用温泉包中！", 2.0f);
                            return;
                        }
                    }
                }
                // GPS items open the GPS form and send nothing here.
                if (ItemData.IsGPS(wItemID))
                {
                    UseGPS(byThingIdx);
                    return;
                }
                break;
            // Ability 25 is refused only when the target's HP is already at its maximum.
            case 25:
                if (FIdx == 0)
                {
                    if (mCPlayer.Hp >= mCPlayer.MaxHp)
                    {
                        UIHandle.AC_shortMsgForm.showMsg("目前不需要使用");
                        return;
                    }
                }
                else
                {
                    if (mCPlayer.Npc[FIdx].HP >= mCPlayer.Npc[FIdx].MaxHp)
                    {
                        UIHandle.AC_shortMsgForm.showMsg("目前不需要使用");
                        return;
                    }
                }

                break;
            // Ability 66 is handed to ChangeBodyManager and goes through none of the checks below.
            case 66:
                WL.GameManager.ChangeBodyManager.UseChangeTool(byThingIdx);
                return;
            // The experience cap comes from GetMaxExp for the target's Degree. Being at or above
            // it refuses the use.
            case 113:   // 经验果实
                if (FIdx == 0)
                {
                    if (mCPlayer.GetAttr(E_AttrKind.Exp) >= gGameRuleFunc.GetMaxExp(mCPlayer.GetAttr(E_AttrKind.Degree)))
                    {
                        UIHandle.AC_shortMsgForm.showMsg("经验值已达上限，无法使用");
                        return;
                    }
                }
                else
                {
                    if (mCPlayer.Npc[FIdx].GetAttr(E_AttrKind.Exp) >= gGameRuleFunc.GetMaxExp(mCPlayer.Npc[FIdx].GetAttr(E_AttrKind.Degree)))
                    {
                        UIHandle.AC_shortMsgForm.showMsg("经验值已达上限，无法使用");
                        return;
                    }
                }

                break;
            // Two item IDs here are limited to one kind of target each, then NeedLV works as an
            // upper limit on true level.
            case 114:
                if (FIdx == 0)
                {
                    if (ItemData.GetOneItem((ushort)wItemID).ID == 34420)
                    {
                        UIHandle.AC_shortMsgForm.showMsg("此物品只能对宠物使用");
                        return;
                    }

                    // NeedLV is a maximum here. For example, with NeedLV 30, a true level of 31 is
                    // refused and 30 is allowed.
                    if (ItemData.GetOneItem((ushort)wItemID).NeedLV < mCPlayer.GetAttr(E_AttrKind.TrueLv))
                    {
                        UIHandle.AC_shortMsgForm.showMsg("已超过物品使用等级上限");
                        return;
                    }
                }
                else
                {
                    if (ItemData.GetOneItem((ushort)wItemID).ID == 34419)
                    {
                        UIHandle.AC_shortMsgForm.showMsg("此物品只能对玩家使用");
                        return;
                    }

                    if (ItemData.GetOneItem((ushort)wItemID).NeedLV < mCPlayer.Npc[FIdx].GetAttr(E_AttrKind.TrueLv))
                    {
                        UIHandle.AC_shortMsgForm.showMsg("已超过物品使用等级上限");
                        return;
                    }
                }
                break;
            // Abilities 127 and 128 refuse any follower target.
            case 127:
                if (FIdx != 0)
                {
                    UIHandle.AC_shortMsgForm.showMsg("此物品不可使用");
                    return;
                }
                break;
            case 128:
                if (FIdx != 0)
                {
                    UIHandle.AC_shortMsgForm.showMsg("只有玩家可使用");
                    return;
                }
                break;
            // Ability 130 opens the repair form with this slot as the tool.
            case 130:
                UseRepair(byThingIdx);
                return;
            // Ability 146 sends the slot straight away with CM_UsePrivilegeTool, without the
            // shared checks.
            case 146:
                WL.GameManager.FConnect.SedMessage((byte)E_Connect.CM_PlayerThing, (byte)E_Connect.CM_UsePrivilegeTool,
                                           CBaseConnect.ByteToChar(byThingIdx));
                return;
            // Bottle types 1 and 3 are refused at full HP, and types 2 and 4 at full SP. Any other
            // type goes on without a check.
            case 151:
                switch (ItemData.IsMagicBottle(wItemID))
                {
                    case 1:
                    case 3:
                        if (FIdx == 0)
                        {
                            if (mCPlayer.Hp >= mCPlayer.MaxHp)
                            {
                                UIHandle.AC_shortMsgForm.showMsg("目前不需要使用");
                                return;
                            }
                        }
                        else
                        {
                            if (mCPlayer.Npc[FIdx].HP >= mCPlayer.Npc[FIdx].MaxHp)
                            {
                                UIHandle.AC_shortMsgForm.showMsg("目前不需要使用");
                                return;
                            }
                        }
                        break;
                    case 2:
                    case 4:
                        if (FIdx == 0)
                        {
                            if (mCPlayer.Sp >= mCPlayer.MaxSp)
                            {
                                UIHandle.AC_shortMsgForm.showMsg("目前不需要使用");
                                return;
                            }
                        }
                        else
                        {
                            if (mCPlayer.Npc[FIdx].SP >= mCPlayer.Npc[FIdx].MaxSp)
                            {
                                UIHandle.AC_shortMsgForm.showMsg("目前不需要使用");
                                return;
                            }
                        }
                        break;
                }
                break;
            // Abilities 152 and 173 both go to UseTranPetItem, which applies the pet career rules.
            case 152:
                UseTranPetItem(wItemID, byThingIdx, byQuant, byFIdx, byType, byKind);
                return;
            case 173:
                UseTranPetItem(wItemID, byThingIdx, byQuant, byFIdx, byType, byKind);
                return;
        }

        // Each branch below returns, so the first match decides. Moving a branch can send an item
        // to a different form. 34152 and 34155 both open the dismantle form, which picks the tool
        // kind by ID.
        if (wItemID == 34152)
        {
            UseDismantle(byThingIdx);
            return;
        }
        else if (wItemID == 34017)
        {
            // 圖鑑筆記本
            if (WL.IsDebug)
            {
                WL.DebugLog.AddLog("ForageForm.OnDbClick(byThingIdx);");
            }
            // This item only writes a debug log and returns without sending anything.
            return;
        }
        else if (wItemID == 34155)
        {
            UseDismantle(byThingIdx);
            return;
        }
        else if (wItemID == 34167 || wItemID == 34170)
        {
            // 缝制套箱 / 专用武器用缝制: 剪缝工作包依此格的套箱开启
            UIHandle.SewingKitForm.SetFormTypeThenOpen(byThingIdx);
            return;
        }
        else if (ItemData.IsReinforceItem(wItemID) > 0)
        {
            // 锻造素材: 打铁工具包以此格为锻造道具开启
            UIHandle.SmithingForm.ToolIdx = byThingIdx;
            UIHandle.SmithingForm.TriggerAppear();
            return;
        }
        else if (wItemID == 34481 || wItemID == 34485)
        {
            // 附魔卷 (手部 / 脚部装备): 装备强化以此卷开启
            UIHandle.UI_EquipStrong.EnhanceID = wItemID;
            // The enhance form keeps the scroll's item ID, not its slot.
            UIHandle.UI_EquipStrong.Appear();
            return;
        }
        else if (ItemData.EnhanceToolKind(wItemID) > 0)
        {
            // 砥石: 噬魂石介面以此格为镶嵌的石头开启
            UseConfuseStone(byThingIdx);
            return;
        }
        else if (ItemData.IsCanChangeCareer(wItemID))
        {
            if (WL.IsDebug)
            {
                WL.DebugLog.AddLog("Player.ClickChangeCareerItem;");
            }
            // Items that can change career only write a debug log and send nothing.
            return;
        }
        else if (ItemData.IsChangePetModel(wItemID))
        {
            // 寵物變身道具: 變身介面記下道具格再開啟
            UIHandle.PetvaryForm.mbyToolThingIdx = byThingIdx;
            UIHandle.PetvaryForm.Appear();
            return;
        }
        else if (ItemData.IsAutoTool(wItemID))
        {
            // 全自動工具 (gItemSpecialEffect.ItemSpec_AutoPlay): 自動設定表單記下道具格 (開始時標示這一格, 停止時清除) 再開啟
            Flags.AutoPlay.AutoPlayIdx = byThingIdx;
            UIHandle.UI_AutoPlayForm.Appear();
            return;
        }
        else if (wItemID == 34022 && byKind == 0)
        {
            // The three house-change IDs pass modes 1, 2 and 3, but only when byKind is 0. With
            // any other byKind they fall through to the shared checks and the assess-choice
            // message.
            UIHandle.UI_ChangeHouseForm.UseChangeItem(byThingIdx, (byte)1);
            return;
        }
        else if (wItemID == Game.Const.gSpecialIDConst.ExpBoxID)
        {
            // 经验腰包: 打开它的经验药水栏
            WL.GameManager.StorageManager.OpenExpBox(byThingIdx);
            return;
        }
        else if (wItemID == Game.Const.gSpecialIDConst.PicnicBoxID)
        {
            // 野炊箱子: 记下此格 (战斗中的野餐盒用它) 再打开野餐盒
            mCPlayer.PicnicBoxItemIdx = byThingIdx;
            UIHandle.PicnicBoxForm.Appear();
            return;
        }
        else if (ItemData.IsTrafficTool(wItemID))
        {
            CTrafficManage.CheckAndUseThingTraffic(byThingIdx);
            return;
        }
        else if (ItemData.IsTrafficOrgTool(wItemID))
        {
            CTrafficManage.CheckAndUseThingTrafficOrg(byThingIdx);
            return;
        }
        else if (wItemID == 34160 && byKind == 0)
        {
            UIHandle.UI_ChangeHouseForm.UseChangeItem(byThingIdx, 2);
            return;
        }
        else if (wItemID == 34455 && byKind == 0)
        {
            UIHandle.UI_ChangeHouseForm.UseChangeItem(byThingIdx, 3);
            return;
        }
        else if (wItemID == 34163)
        {
            // Three transfer tools share UseTransfer and differ only by the tool kind passed in.
            UseTransfer(byThingIdx, (byte)E_ToolKind.MiniTransfer);
            return;
        }
        else if (ItemData.IsAlderfly(wItemID))
        {
            UseTransfer(byThingIdx, (byte)E_ToolKind.AlderflyShell);
            return;
        }
        else if (wItemID == 34435)
        {
            UseTransfer(byThingIdx, (byte)E_ToolKind.DimensSeal);
            return;
        }
        else if (wItemID == 34269 || wItemID == 34289 || wItemID == 34350 || wItemID == 34476)
        {
            // These four IDs open the potential form.
            UsePotential(byThingIdx);
            return;
        }
        else if (ItemData.IsForgetItem(wItemID) > 0)
        {
            UseIsForgetItem(byThingIdx);
            return;
        }
        else if (ItemData.IsAbilityUpgradeItem(wItemID))
        {
            WL.GameManager.UpgradeAbilityManage.UseAbilityUpgradeItem(byThingIdx);
            return;
        }
        else if (ItemData.IsAutoGatherItem(wItemID))
        {
            WL.GameManager.AutoGatherManage.C_GSSendUseAutoGatherItem(byThingIdx);
            return;
        }
        else if (ItemData.IsKungDoll(wItemID))
        {
            // 木人樁玩偶: 開始自動練功
            WL.GameManager.HangingNetManager.C_GSSendUseWoodManItem(byThingIdx);
            return;
        }
        else if (wItemID == 34441)
        {
            UseTreasureMapTool();
            return;
        }
        else if (wItemID == 34165)
        {
            // Outside battle, a message is shown. In battle, the method still returns without
            // sending.
            if (!WL.IsFighting)
            {
                UIHandle.AC_shortMsgForm.showMsg("战斗中才可以使用", 2.0f);
                return;
            }

            // 收服怪物包
            return;
        }
        else if (wItemID == 34270)
        {
            // 封印小瓶
            if (WL.IsDebug)
            {
                WL.DebugLog.AddLog("CapsuleForm.OnDbClick(byThingIdx);");
            }
            return;
        }
        else if (wItemID == 34166)
        {
            // 杀戮肉球
            if (!WL.IsFighting)
            {
                UIHandle.AC_shortMsgForm.showMsg("战斗中才可以使用", 2.0f);
                return;
            }

            // As above, this item sends nothing from here, in battle or not.
            return;
        }
        else if (wItemID == 37257)
        {
            // GPS升级器
            UseGPSUpgrade(byThingIdx);
            return;
        }
        else if (ItemData.IsButiTool(wItemID) > 0)
        {
            if (UIHandle.UI_PlayerChangeColor != null)
            {
                UIHandle.UI_PlayerChangeColor.UseItemNo = byThingIdx;
                UIHandle.UI_PlayerChangeColor.ChangeColorKind = ItemData.IsButiTool(wItemID);
                UIHandle.UI_PlayerChangeColor.Appear();
            }

            return;
        }
        else if (FIdx != 0 && (byte)mCPlayer.Npc[FIdx].CanGrow == 0)
        {
            // This check runs only when no item branch above matched. A follower whose CanGrow is
            // 0 is refused.
            UIHandle.AC_shortMsgForm.showMsg("任务Npc无法使用该物品", 1.2f);
            return;
        }
        else
        {
            // Items with ability 32 are refused for team members and while riding a large vehicle
            // (byTraOrgIdx not 0).
            if (ItemData.GetOneItem(wItemID).SpecialAbility == 32)
            {
                if (mCPlayer.TeamStatus == E_TeamStatus.Member)
                {
                    UIHandle.AC_shortMsgForm.showMsg("组队时,队员无法使用该物品", 1.2f);
                    return;
                }

                if (mCPlayer.byTraOrgIdx != 0)
                {
                    UIHandle.AC_shortMsgForm.showMsg("请先离开大型交通工具", 1.2f);
                    return;
                }
            }
        }

        // 使用性质为
        // 113 经验果实
        // 114 治疗果实
        // 127 讲和大公
        // 144 回程烟火
        // 128 力量
        iStatusArray = new int[] { 113, 114, 127, 143, 144, 128 };

        // The array also holds 143, so 143 is blocked in battle as well, alongside the listed
        // abilities.
        if (iStatusArray.Contains(bySpecialAbility) && WL.IsFighting)
        {
            UIHandle.AC_shortMsgForm.showMsg("战斗中无法使用", 1.5f);
            return;
        }

        //检查此Npc是否为雇佣兵
        if (FIdx != 0)
        {
            // Mercenary followers cannot take abilities 113 or 114, even when earlier checks
            // passed.
            if (NpcData.IsMercenary(mCPlayer.Npc[FIdx].ID) != 0)
            {
                if (bySpecialAbility == 113 || bySpecialAbility == 114)
                {
                    UIHandle.AC_shortMsgForm.showMsg("此人无法使用!", 1.5f);
                    return;
                }
            }
        }

        // The item's Gender value limits the target here. 8 refuses the player, 13 needs a beast
        // follower (NpcKind 1), and 3 needs the player, with fireworks 143 and 144 blocked while
        // isUseBom is set.
        if (ItemData.GetOneItem(wItemID).Gender == 8 && FIdx == 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("此物品不得对玩家使用", 1.2f);
            return;
        }
        else if (ItemData.GetOneItem(wItemID).Gender == 13)
        {
            if (FIdx == 0)
            {
                UIHandle.AC_shortMsgForm.showMsg("此物品只能对兽类宠物使用", 1.2f);
                return;
            }

            if (NpcData.GetNpcKind(mCPlayer.Npc[FIdx].ID) != 1)
            {
                UIHandle.AC_shortMsgForm.showMsg("此物品只能对兽类宠物使用", 1.2f);
                return;
            }
        }
        else if (ItemData.GetOneItem(wItemID).Gender == 3)
        {
            if (FIdx != 0)
            {
                UIHandle.AC_shortMsgForm.showMsg("此物品只能对玩家使用", 1.2f);
                return;
            }
            else
            {
                if (bySpecialAbility == 143 || bySpecialAbility == 144)
                {
                    if (mCPlayer.isUseBom)
                    {
                        UIHandle.AC_shortMsgForm.showMsg("烟火使用中", 1.2f);
                        return;
                    }
                }
            }
        }

        // Stat-raising items work only on followers. Each item is matched to its follower either
        // through AssignId or through the public item table.
        if (ItemData.IsUpStatsItem(wItemID))
        {
            if (FIdx == 0)
            {
                UIHandle.AC_shortMsgForm.showMsg("此物品不得对玩家使用", 2.0f);
                return;
            }
            // A non-public item must name the follower in AssignId. The follower's old NPC ID is
            // compared, falling back to its current ID when NewNpcToOldNpc returns 0.
            if (!CheckIsPublicItem(wItemID))
            {
                ushort dfoldSayahID = NpcData.NewNpcToOldNpc((ushort)mCPlayer.Npc[FIdx].ID);
                if (dfoldSayahID == 0)
                {
                    dfoldSayahID = (ushort)(mCPlayer.Npc[FIdx].ID);
                }

                if (dfoldSayahID != (ushort)ItemData.GetOneItem(wItemID).AssignId)
                {
                    UIHandle.AC_shortMsgForm.showMsg("不适用此道具", 2.0f);
                    return;
                }
            }
            else
            {
                if (!CheckPublicItemToFNpc(wItemID, (ushort)mCPlayer.Npc[FIdx].ID))
                {
                    UIHandle.AC_shortMsgForm.showMsg("不适用此道具", 2.0f);
                    return;
                }
            }

            // The cap for each of the five stats is 602 plus the potential bonus that
            // CPotentialEnergyManager.PotentialAry gives for the pet's PotentialEnergy. The item is refused
            // only when all five stats are at or above that cap, so a pet capped in four stats can
            // still use it. Example: with a bonus of 20, every stat must be at least 622 before
            // the refusal message appears.
            if (mCPlayer.Npc[FIdx].Stg >=
                602 + CPotentialEnergyManager.PotentialAry[(int)mCPlayer.Npc[FIdx].PotentialEnergy] &&
                mCPlayer.Npc[FIdx].Con >=
                602 + CPotentialEnergyManager.PotentialAry[(int)mCPlayer.Npc[FIdx].PotentialEnergy] &&
                mCPlayer.Npc[FIdx].Int >=
                602 + CPotentialEnergyManager.PotentialAry[(int)mCPlayer.Npc[FIdx].PotentialEnergy] &&
                mCPlayer.Npc[FIdx].Wis >=
                602 + CPotentialEnergyManager.PotentialAry[(int)mCPlayer.Npc[FIdx].PotentialEnergy] &&
                mCPlayer.Npc[FIdx].Agi >=
                602 + CPotentialEnergyManager.PotentialAry[(int)mCPlayer.Npc[FIdx].PotentialEnergy])
            {
                UIHandle.AC_shortMsgForm.showMsg("宠物能力值已达上限", 2.0f);
                return;
            }
        }

        // 设置帐篷摄影机坐标点
        if (ItemData.IsCamp(wItemID))
        {
            // When a camp is already set (CampSceneNum or CampItemId not 0), the slot is sent as
            // CM_CampFunc instead of as a normal use.
            if (mCPlayer.CampSceneNum != 0 || mCPlayer.CampItemId != 0)
            {
                WL.GameManager.FConnect.SedMessage((byte)E_Connect.CM_Battle, (byte)E_Connect.CM_CampFunc,
                                                CBaseConnect.ByteToChar(byThingIdx));
                return;
            }
        }

        // Double-experience potions must pass the rate and time limits in
        // CheckCanUseWoodManExpDouble, which shows its own messages.
        if (ItemData.IsWoodManExpDouble(wItemID))
        {
            if (CheckCanUseWoodManExpDouble(wItemID) == false)
            {
                return;
            }
        }

        // The pending use is recorded only after every check has passed.
        UseIdx = byThingIdx;
        UseQuant = byQuant;
        UseType = byType;

        // Both messages carry slot, quantity, the resolved FIdx (not byFIdx) and type. A byKind
        // other than 0 selects the assess-choice message.
        if (byKind == 0)
        {
            WL.GameManager.FConnect.SedMessage((byte)E_Connect.CM_PlayerThing, (byte)E_Connect.CM_UseThing,
                                            CBaseConnect.ByteToChar(UseIdx) + CBaseConnect.ByteToChar(UseQuant) +
                                            CBaseConnect.ByteToChar(FIdx) + CBaseConnect.ByteToChar(UseType));
        }
        else
        {
            WL.GameManager.FConnect.SedMessage((byte)E_Connect.CM_PlayerThing, (byte)E_Connect.CM_UseItemByAssessChoice,
                                           CBaseConnect.ByteToChar(UseIdx) + CBaseConnect.ByteToChar(UseQuant) +
                                           CBaseConnect.ByteToChar(FIdx) + CBaseConnect.ByteToChar(UseType)
                                           );
        }

    } // SedUseItem

    // 处理某道具是否存在
    public byte SearchIDX(int iID, byte SearchIdx = 1)
    {
        // Returns the first idle slot holding iID with a positive quantity, starting at SearchIdx.
        // It returns 0 when none is found or there is no player.
        Cplayer mCPlayer = WL.InGamePlayer;

        byte IDx = 0;

        if (mCPlayer == null)
        {
            return IDx;
        }

        // A start below 1 becomes 1. Passing the last result plus one walks through every match;
        // for example, start 10 skips slots 1 to 9.
        int i = SearchIdx;

        if (i <= 0)
        {
            i = 1;
        }
        
        // Slots from the start up to 50 are checked. A start above 50 returns 0 at once.
        for (; i <= 50; i++)
        {
            if (mCPlayer.Thing[i].Quant <= 0 || mCPlayer.Thing[i].ID != (ushort)iID || !ThingIsIdle(i))
            {
                continue;
            }

            IDx = (byte)i;
            break;
        }

        return IDx;
    } // SearchIDX

    // 查空位//包含0个的道具
    public byte FindIDX(int iID, bool bCheckSpace = false)
    {
        // Returns the first idle slot holding iID. Slots with quantity 0 or less are skipped,
        // whatever the header says.
        Cplayer mCPlayer = WL.InGamePlayer;
        for (int i = 1; i <= 50; i++)
        {
            if (mCPlayer.Thing[i].Quant <= 0 || mCPlayer.Thing[i].ID != (ushort)iID || !ThingIsIdle(i))
            {
                continue;
            }

            // 需判定空间的东西
            if (bCheckSpace)
            {
                // With bCheckSpace, a stack needs fewer than 50 units to qualify. For example, a
                // slot with 50 is passed over, and one with 49 is returned.
                if (mCPlayer.Thing[i].Quant < 50)
                {
                    byte IDx = (byte)i;
                    return IDx;
                }

                continue;
            }

            {
                byte IDx = (byte)i;
                return IDx;
            }
        }
        byte empty = 0;
        return empty;
    } // FindIDX

    public int GetAllQuant(ushort wID, bool bIsIdle = false, bool isShowMsg = false)
    {
        // Adds up quantities of wID over slots 1 to 50. For example, with stacks of 5 and 3 where
        // the second is locked, bIsIdle true gives 5 and false gives 8.
        int iAllQuant = 0;
        Cplayer mCPlayer = WL.InGamePlayer;

        for (int i = 1; i <= 50; i++)
        {
            if (mCPlayer.Thing[i].Quant > 0)
            {
                if (mCPlayer.Thing[i].ID == wID)
                {
                    // When bIsIdle is set, a slot counts only if it passes both IsClientLockCheck
                    // and ThingIsIdle. isShowMsg is passed on, so each locked slot can show a
                    // message.
                    if (bIsIdle)
                    {
                        if (IsClientLockCheck(i, isShowMsg, 0) == 0)
                        {
                            if (ThingIsIdle(i))
                            {
                                iAllQuant += mCPlayer.Thing[i].Quant;
                            }
                        }
                    }
                    else
                    {
                        iAllQuant += mCPlayer.Thing[i].Quant;
                    }
                }
            }
        }

        return iAllQuant;
    } // GetAllQuant

    public byte FindEmpty(ushort uItemId)
    {
        // The item grid decides, so the item's size in cells is taken into account. 0 means there
        // is no room, which is how ChoiceGPSLvup reads it.
        return UIHandle.UI_ItemForm.ItemGrid.FindEmpty(uItemId);
    }

    public byte GetEmptyGridCount()
    {
        // Counts slots 1 to 50 with ID 0, ignoring item size, so the result is at most 50.
        byte iReturn = 0;
        Cplayer mCPlayer = WL.InGamePlayer;

        if (mCPlayer == null)
        {
            return iReturn;
        }

        // 人物栏位
        for (int i = 1; i <= 50; i++)
        {
            if (mCPlayer.Thing[i].ID == 0)
            {
                iReturn++;
            }
        }

        return iReturn;
    } // GetEmptyGridCount

    public byte GetEmptyGridIdx()
    {
        // Returns the lowest empty slot from 1 to 50, or 0 when all are filled or there is no
        // player.
        byte iReturn = 0;
        Cplayer mCPlayer = WL.InGamePlayer;

        if (mCPlayer == null)
        {
            return iReturn;
        }

        // 人物栏位
        for (int i = 1; i <= 50; i++)
        {
            if (mCPlayer.Thing[i].ID == 0)
            {
                return (byte)i;
            }
        }

        return iReturn;
    } // GetEmptyGridIdx

    public byte FindGoldenKey()
    {
        // Returns the first idle, non-empty slot holding either of the two IDs, or 0.
        Cplayer mCPlayer = WL.InGamePlayer;

        for (int i = 1; i <= 50; i++)
        {
            if (ThingIsIdle(i) && mCPlayer.Thing[i].Quant > 0)
            {
                if (mCPlayer.Thing[i].ID == 30334 || mCPlayer.Thing[i].ID == 30371)
                {
                    return (byte)i;
                }
            }
        }
        return 0;
    }

    public bool ThingIsIdle(int Index)
    {
        // Slots outside 1 to 50 are never idle.
        if (Index <= 0 || Index > 50)
        {
            return false;
        }

        // With no item form or image, every slot counts as busy, so callers also refuse when the
        // form is missing.
        if (UIHandle.UI_ItemForm == null ||
            UIHandle.UI_ItemForm.ItemImage == null ||
            UIHandle.UI_ItemForm.ItemImage[Index] == null)
        {
            return false;
        }

        // 摆摊器具
        if (UIHandle.UI_ItemForm.ItemImage[Index].isStallUtensil == true)
        {
            return false;
        }

        // 家园摆摊
        if (UIHandle.UI_ItemForm.ItemImage[Index].isStallInHome == true)
        {
            return false;
        }

        // 贩卖狀態
        if (UIHandle.UI_ItemForm.ItemImage[Index].isVender == true)
        {
            return false;
        }

        // 垂钓狀態
        if (UIHandle.UI_ItemForm.ItemImage[Index].isUseBone == true)
        {
            return false;
        }

        // Any lock kind other than Default makes the slot busy. This reads isLockKind, while
        // IsClientLockCheck reads SelectedKind, which is why callers check both.
        if (UIHandle.UI_ItemForm.ItemImage[Index].isLockKind != (byte)E_ItemMouseInfoKind.Default)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 检查物品是否不可操作
    /// </summary>
    /// <param name="iIndex"> 道具浏览位置 </param>
    /// <param name="isShowMsg"> 是否秀出讯息 </param>
    /// <param name="iOutCase"> 过滤讯息值</param>
    /// <returns></returns>
    public byte IsClientLockCheck(int iIndex, bool isShowMsg = true, int iOutCase = 0)
    {
        // Returns 0 when the slot can be used, 255 when the index is out of range, and otherwise a
        // code for the selection that holds it. Every caller in this class only compares the
        // result with 0.
        byte BoolResult = 255;

        // An out-of-range index returns 255 with no message.
        if (iIndex <= 0)
        {
            return BoolResult;
        }

        if (iIndex > 50)
        {
            return BoolResult;
        }

        // Each check is skipped when SelectedKind equals iOutCase, so a caller can exempt one
        // selection. For example, iOutCase 2 lets a slot selected for trade pass both this check
        // and the final catch-all, returning 0.
        if (UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind == 1 &&
            UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind != iOutCase)
        {
            BoolResult = 1;
            if (isShowMsg)
            {
                UIHandle.AC_shortMsgForm.showMsg("物品合成选取中，无法执行这个动作", 2.0f);
            }
            return BoolResult;
        }

        if (UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind == 2 &&
            UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind != iOutCase)
        {
            BoolResult = 2;
            if (isShowMsg)
            {
                UIHandle.AC_shortMsgForm.showMsg("物品交易选取中，无法执行这个动作", 2.0f);
            }
            return BoolResult;
        }

        if (UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind == 3 &&
            UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind != iOutCase)
        {
            BoolResult = 3;
            if (isShowMsg)
            {
                UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 2.0f);
            }
            return BoolResult;
        }

        // 摆摊栏位-摆摊器具
        if (UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind == 4 &&
            UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind != iOutCase)
        {
            BoolResult = 4;
            if (isShowMsg)
            {
                UIHandle.AC_shortMsgForm.showMsg("物品摆摊选取中，无法执行这个动作", 2.0f);
            }
            return BoolResult;
        }

        if (UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind == 5 &&
            UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind != iOutCase)
        {
            BoolResult = 5;
            if (isShowMsg)
            {
                // 物品银行选取中，无法执行这个动作
                UIHandle.AC_shortMsgForm.showMsg("物品银行选取中，无法执行这个动作", 2.0f);
            }
            return BoolResult;
        }

        if (UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind == 6 &&
            UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind != iOutCase)
        {
            BoolResult = 6;
            if (isShowMsg)
            {
                // 物品快递选取中，无法执行这个动作
                UIHandle.AC_shortMsgForm.showMsg("物品快递选取中，无法执行这个动作", 2.0f);
            }
            return BoolResult;
        }

        if (UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind == 7 &&
            UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind != iOutCase)
        {
            BoolResult = 7;
            if (isShowMsg)
            {
                UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 2.0f);
            }
            return BoolResult;
        }

        if (UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind == 8 &&
            UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind != iOutCase)
        {
            BoolResult = 8;
            if (isShowMsg)
            {
                UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 2.0f);
            }
            return BoolResult;
        }

        // 垂钓
        if (UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind == 9 &&
            UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind != iOutCase)
        {
            BoolResult = 8;
            if (isShowMsg)
            {
                UIHandle.AC_shortMsgForm.showMsg("钓杆使用中，无法执行这个动作", 2.0f);
            }
            return BoolResult;
        }

        // 自动遥控器使用中
        if (UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind == 10 &&
            UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind != iOutCase)
        {
            BoolResult = 8;
            if (isShowMsg)
            {
                UIHandle.AC_shortMsgForm.showMsg("自动遥控器使用中，无法执行这个动作", 2.0f);
            }
            return BoolResult;
        }

        // 物品修复选取中
        if (UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind == 11 &&
            UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind != iOutCase)
        {
            BoolResult = UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind;
            if (isShowMsg)
            {
                UIHandle.AC_shortMsgForm.showMsg("物品修复选取中，无法执行这个动作", 1.0f);
            }
            return BoolResult;
        }

        // 物品拆卸选取中
        if (UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind == 13 &&
            UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind != iOutCase)
        {
            BoolResult = UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind;
            if (isShowMsg)
            {
                UIHandle.AC_shortMsgForm.showMsg("物品拆卸选取中，无法执行这个动作", 1.0f);
            }
            return BoolResult;
        }

        // 物品锁定中,无法执行操作
        if (UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind == 14 &&
            UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind != iOutCase)
        {
            BoolResult = UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind;
            if (isShowMsg)
            {
                UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 1.0f);
            }
            return BoolResult;
        }

        // 物品锁定中,无法执行操作
        if (UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind == 16 &&
            UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind != iOutCase)
        {
            BoolResult = UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind;
            if (isShowMsg)
            {
                UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 1.0f);
            }
            return BoolResult;
        }

        // 其他选取状态
        if (UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind != (byte)E_SelectedKind.Default &&
            UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind != iOutCase)
        {
            // Any other selection that is not Default and not exempted is reported as its own
            // SelectedKind value.
            BoolResult = UIHandle.UI_ItemForm.ItemImage[iIndex].SelectedKind;
            if (isShowMsg)
            {
                UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 1.0f);
            }
            return BoolResult;
        }

        return 0;
    }

    /// <summary>
    /// Throw an item to the ground.
    /// </summary>
    public void SedThrowThing(int iSIdx, int iQuant)
    {
        // Checks run in order, and the first one that fails shows its message and stops. Only when
        // all pass is a throw of type Trash sent.
        Cplayer mPlayer = WL.GameManager.HumManage.GetInGamePlayer();

        // The item data is read before the checks, using the slot's current ID.
        COneItemData gItemData = ItemData.GetOneItem(mPlayer.Thing[iSIdx].ID);

        // Throwing is refused only when the player is both on spring ground and bathing.
        if(mPlayer.isSpringGround && mPlayer.isDoBathSpring)
        {
            UIHandle.AC_shortMsgForm.showMsg("维护温泉的清洁，请勿乱丢东西", 2.0f);
            return;
        }

        if (IsClientLockCheck(iSIdx, true, 0) != 0)
        {
            return;
        }

        if (!ThingIsIdle(iSIdx))
        {
            UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 2.0f);
            return;
        }

        // 大型交通工具启动状态
        if ((byte)UIHandle.UI_ItemForm.ItemImage[iSIdx].isUsed > (byte)E_TrafficUse.None)
        {
            // A large vehicle in use sets isUsed above None, and that blocks the throw.
            UIHandle.AC_shortMsgForm.showMsg("交通工具使用中，无法执行这个动作", 2.0f);
            return;
        }

        // 帐篷开启
        if (mPlayer.Thing[iSIdx].ID == mPlayer.CampItemId)
        {
            // The slot holding the current camp item cannot be thrown while the camp is open.
            UIHandle.AC_shortMsgForm.showMsg("帐棚开启中,无法丢弃", 1.5f);
            return;
        }

        // Special door furniture is refused before the general restrict flag is checked.
        if (ItemData.IsFurSpecDoor(mPlayer.Thing[iSIdx].ID) > 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("此物品不可丢弃", 1.5f);
            return;
        }

        // Flag: 不可丟棄時
        if ((gItemData.Restrict & (int)E_ItemRestrictKind.Unabandoned) == (int)E_ItemRestrictKind.Unabandoned)
        {
            // Only an exact match of every bit in Unabandoned counts as set.
            UIHandle.AC_shortMsgForm.showMsg("此物品不可丢弃", 1.5f);
            return;
        }

        // Fishing tools cannot be thrown while fishing. Other items can.
        if (mPlayer.isDoFishing && ItemData.IsFishingTool(gItemData.ID) != 0)
        {
            //钓鱼中，无法删除
            UIHandle.AC_shortMsgForm.showMsg("钓鱼中，无法删除", 1.5f);
            return;
        }

        // Sends slot, quantity and E_ThrowingType.Trash. ThrowSpecItemOK sends CM_ThrowItem2 with
        // a literal 2 instead.
        WL.GameManager.FConnect.SedMessage((byte)E_Connect.CM_PlayerThing,
                                        (byte)E_Connect.CM_ThrowItem,
                                        CBaseConnect.ByteToChar((byte)iSIdx) + CBaseConnect.ByteToChar((byte)iQuant) + CBaseConnect.ByteToChar((byte)E_ThrowingType.Trash));
    } // SedThrowThing


    /// <summary>
    /// 丟棄道具時的確認與否訊息
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    public void ThrowSpecItemCheck(string strPacket, ref int iPos)
    {
        // Builds a confirmation from a server packet about throwing an item. OK goes to
        // ThrowSpecItemOK, and cancel goes to CancleThrowItem.
        byte kind = 0;
        string warn = string.Empty;
        byte index = 0;
        ushort itemID = 0;

        Cplayer mCPlayer = WL.InGamePlayer;

        // Kinds 1, 2 and 3 pick a prefix. Any other kind builds a shorter text.
        kind = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        
        index = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        itemID = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
        
        // A trailing byte is read and dropped so that iPos ends after the record.
        CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);

        COneItemData item = ItemData.GetOneItem(itemID);

        // The quantity in the text is the slot's current local Quant, not a value from the packet.
        switch (kind)
        {
            case 1:
                warn = "玩家等级未满10级！" + '\n' + "[FF0000FF]" + item.Name.ToString() + " " + mCPlayer.Thing[index].Quant.ToString() + "个[FF0000FF]丢弃后立即消灭，";
                break;
            case 2:
                warn = "玩家上线时间不足！" + '\n' + "[FF0000FF]" + item.Name.ToString() + " " + mCPlayer.Thing[index].Quant.ToString() + "个[FF0000FF]丢弃后立即消灭，";
                break;
            case 3:
                warn = "造型装备[FF0000FF]" + item.Name.ToString() + " " + mCPlayer.Thing[index].Quant.ToString() + "个[FF0000FF]丢弃后立即消灭，";
                break;
            default:
                warn += "[FF0000FF]" + item.Name.ToString() + " " + mCPlayer.Thing[index].Quant.ToString() + "個" + '\n' + "[FFFF00FF]丢弃后立即消灭，";
                break;
        }
        // Items with no PurplePoint only get the question added.
        if (item.PurplePoint == 0)
        {
            warn += "是否确定? ";
        }
        else
        {
            // For example, PurplePoint 5 adds "可获得[FF0000]5紫钻[F9F900]", then a line break and
            // "是否确定? ".
            warn += string.Format("可获得[FF0000]{0}紫钻[F9F900]", item.PurplePoint) + '\n' + "是否确定? ";
        }

        // The lambdas call the methods only when the dialog button is pressed, so nothing is sent
        // at this point.
        System.Action FuncOk = () =>
        {
            ThrowSpecItemOK();
        };

        System.Action FuncCancel = () =>
        {
            CancleThrowItem();
        };

        UIHandle.WarningMsgForm.showMsg(FuncOk, FuncCancel, warn);

        // The item info popup is hidden so it does not stay over the warning.
        if (UIHandle.MainForm != null)
        {
            UIHandle.MainForm.ShowPopItemInfo(false, null, E_PopInfoShowkind.None, true, true);
        }
    } // ThrowSpecItemCheck

    /// <summary>
    /// 丟棄特定物品時的確認Ok
    /// </summary>
    public void ThrowSpecItemOK()
    {
        // Sends the throw for the slot the item form holds in m_byUseNo, with that slot's full
        // current quantity. m_byUseNo must still be set when OK is pressed.
        Cplayer mCPlayer = WL.GameManager.HumManage.GetInGamePlayer();

        // The last character is a literal 2, where SedThrowThing sends E_ThrowingType.Trash.
        WL.GameManager.FConnect.SedMessage(
            (byte)E_Connect.CM_PlayerThing,
            (byte)E_Connect.CM_ThrowItem2,
            CBaseConnect.ByteToChar(UIHandle.UI_ItemForm.m_byUseNo) + CBaseConnect.ByteToChar(mCPlayer.Thing[UIHandle.UI_ItemForm.m_byUseNo].Quant) + CBaseConnect.ByteToChar(2));

        UIHandle.MainForm.ShowPopItemInfo(false, null, E_PopInfoShowkind.None, true, true);

        // The item form's pending-use state is cleared after sending.
        UIHandle.UI_ItemForm.CleanUseItemInfo();
    } // ThrowSpecItemOK

    /// <summary>
    /// 取消丟棄特定物品時的確認
    /// </summary>
    public void CancleThrowItem()
    {
        // Cancelling resets the item form's pending slot and sends nothing.
        if (UIHandle.UI_ItemForm != null)
        {
            UIHandle.UI_ItemForm.SetUseNoZero();
        }

        return;
    } // CancleThrowItem

    /// <summary>
    /// 使用传送工具
    /// </summary>
    private void UseTransfer(byte ToolIdx, byte Toolkind)
    {
        // Checks the transfer tool, records it on the player, then swaps the item form for the
        // transfer form.
        Cplayer mCPlayer = WL.InGamePlayer;
        if (mCPlayer == null)
        {
            return;
        }

        // CheckAndUseTransfer shows its own messages, except for a failed lock check, which
        // returns silently.
        if (!CheckAndUseTransfer(ToolIdx, Toolkind))
        {
            return;
        }

        // Slot and tool kind are stored on the player before the transfer form opens.
        mCPlayer.ToolGridIdx = ToolIdx;
        mCPlayer.ToolsKind = Toolkind;

        if (UIHandle.UI_ItemForm != null)
        {
            UIHandle.UI_ItemForm.Disappear();
        }

        if (UIHandle.TransferForm != null)
        {
            UIHandle.TransferForm.Appear();
        }
    }

    /// <summary>
    /// 使用寶藏地圖道具
    /// </summary>
    private void UseTreasureMapTool()
    {
        // Hides the item form and opens the treasure map form. No slot is recorded.
        if (UIHandle.UI_ItemForm != null)
        {
            UIHandle.UI_ItemForm.Disappear();
        }

        if (UIHandle.TreasureMapForm != null)
        {
            UIHandle.TreasureMapForm.Appear();
        }
    }

    private void UsePotential(byte byThingIdx)
    {
        // Opens the potential form for a slot that holds an item with a non-zero quantity.
        Cplayer mCPlayer = WL.InGamePlayer;
        if (mCPlayer == null)
        {
            return;
        }

        if (mCPlayer.Thing[byThingIdx].ID == 0)
        {
            return;
        }

        if (mCPlayer.Thing[byThingIdx].Quant == 0)
        {
            return;
        }

        // Slot, item ID and quantity are copied to the manager before the form opens.
        if (WL.GameManager != null && WL.GameManager.PotentialEnergyManager != null)
        {
            WL.GameManager.PotentialEnergyManager.mbyThingGridIdx = byThingIdx;
            WL.GameManager.PotentialEnergyManager.mwItemID = mCPlayer.Thing[byThingIdx].ID;
            WL.GameManager.PotentialEnergyManager.mwQuant = mCPlayer.Thing[byThingIdx].Quant;
        }

        // The target comes from the item form's currentPlayer. The potential form opens before the
        // item form hides.
        if (UIHandle.PotentialEnergyForm != null)
        {
            if (UIHandle.UI_ItemForm != null)
            {
                UIHandle.PotentialEnergyForm.miWhoPotential = UIHandle.UI_ItemForm.currentPlayer;
            }//if

            UIHandle.PotentialEnergyForm.TriggerAppear();
        }

        if (UIHandle.UI_ItemForm != null)
        {
            UIHandle.UI_ItemForm.Disappear();
        }
    }

    /// <summary>
    /// 使用能力宝珠
    /// </summary>
    public void UseConfuseStone(byte byThingIdx)
    {
        // Records the slot as the stone and opens the stone form. The item form stays open here,
        // unlike the other Use* helpers.
        Cplayer mCPlayer = WL.InGamePlayer;
        if (mCPlayer == null)
        {
            return;
        }

        if (mCPlayer.Thing[byThingIdx].ID == 0)
        {
            return;
        }

        if (mCPlayer.Thing[byThingIdx].Quant == 0)
        {
            return;
        }

        // The slot goes into mbyThingGridIdx, the stone side of the form.
        if (WL.GameManager != null && WL.GameManager.ConfuseStoneManager != null)
        {
            WL.GameManager.ConfuseStoneManager.mbyThingGridIdx = byThingIdx;
        }

        if (UIHandle.ConfuseStoneForm != null)
        {
            UIHandle.ConfuseStoneForm.TriggerAppear();
        }
    }

    public void OpConfuseFormByEqps(byte byThingIdx)
    {
        // Same checks as UseConfuseStone, but the slot is recorded as the item to be enhanced.
        Cplayer mCPlayer = WL.InGamePlayer;
        if (mCPlayer == null)
        {
            return;
        }

        if (mCPlayer.Thing[byThingIdx].ID == 0)
        {
            return;
        }

        if (mCPlayer.Thing[byThingIdx].Quant == 0)
        {
            return;
        }

        // The slot goes into mbyEnhanceItemIdx, not into the stone index.
        if (WL.GameManager != null && WL.GameManager.ConfuseStoneManager != null)
        {
            WL.GameManager.ConfuseStoneManager.mbyEnhanceItemIdx = byThingIdx;
        }

        if (UIHandle.ConfuseStoneForm != null)
        {
            UIHandle.ConfuseStoneForm.TriggerAppear();
        }
    }

    private void UseRepair(byte byThingIdx)
    {
        // Records the slot as the repair tool, hides the item form and opens the repair form. The
        // slot itself is not checked.
        if (WL.GameManager != null && WL.GameManager.RepairManager != null)
        {
            WL.GameManager.RepairManager.mbyToolGridIdx = byThingIdx;
        }

        if (UIHandle.UI_ItemForm != null)
        {
            UIHandle.UI_ItemForm.Disappear();
        }

        if (UIHandle.RepairForm != null)
        {
            UIHandle.RepairForm.TriggerAppear();
        }
    }

    private void UseGPS(byte byThingIdx)
    {
        // Records the slot as the GPS tool, hides the item form and opens the GPS form. The slot
        // itself is not checked.
        if (WL.GameManager != null && WL.GameManager.GPSManager != null)
        {
            WL.GameManager.GPSManager.mbyToolGridIdx = byThingIdx;
        }

        if (UIHandle.UI_ItemForm != null)
        {
            UIHandle.UI_ItemForm.Disappear();
        }

        if (UIHandle.GPSForm != null)
        {
            UIHandle.GPSForm.TriggerAppear();
        }
    }

    private void UseGPSUpgrade(byte byThingIdx)
    {
        // First step of a three-step upgrade: this choice, then ChoiceGPSLvup, then a confirm that
        // calls GPSLvUpDo. DoCancel clears the state if any step is cancelled.
        Cplayer mCPlayer = WL.InGamePlayer;
        if (mCPlayer == null)
        {
            return;
        }

        if (WL.GameManager == null)
        {
            return;
        }

        if (WL.GameManager.GPSManager == null)
        {
            return;
        }

        // Any War_Style other than 0 returns silently.
        if ((int)mCPlayer.War_Style != 0)
        {
            return;
        }

        // Specialty
        if (byThingIdx == 0 || byThingIdx > 50)
        {
            return;
        }

        // Both lock checks run here and again in ChoiceGPSLvup, because the slot can change while
        // the dialog is open.
        if (IsClientLockCheck(byThingIdx, true, 0) != 0)
        {
            return;
        }

        if (!ThingIsIdle(byThingIdx))
        {
            UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 1.0f);
            return;
        }

        // The tool slot is kept in GPSManager so the later callbacks can find it.
        WL.GameManager.GPSManager.mbyToolGridIdx = byThingIdx;

        // The labels are built from item names once, and their order matches cases 0 and 1 in
        // ChoiceGPSLvup.
        if (m_GPSList == null)
        {
            m_GPSList = new List<string>();
            m_GPSList.Add(ItemData.GetName(34006).ToString() + "升级");
            m_GPSList.Add(ItemData.GetName(34195).ToString() + "升级");
        }

        string det = "使用" + ItemData.GetName(37257).ToString();
        // Choosing an option calls ChoiceGPSLvup with its index, and cancelling calls DoCancel.
        UIHandle.Se_TalkMsgFormPlus.showMsg(ChoiceGPSLvup, DoCancel, det, m_GPSList);

        if (UIHandle.UI_ItemForm != null)
        {
            UIHandle.UI_ItemForm.Disappear();
        }
    }

    private void ChoiceGPSLvup(int iIdx)
    {
        // Checks everything again, then finds the base GPS to upgrade and asks for confirmation.
        Cplayer mCPlayer = WL.InGamePlayer;
        ushort wBaseItemID = 0;
        ushort wUpgradeItemID = 0;
        byte byUpgradeGPSItemIdx = 0;

        if (mCPlayer == null)
        {
            return;
        }

        // Any War_Style other than 0 returns silently.
        if ((int)mCPlayer.War_Style != 0)
        {
            return;
        }

        if (WL.GameManager == null)
        {
            return;
        }

        if (WL.GameManager.GPSManager == null)
        {
            return;
        }

        // Specialty
        byte byThingIdx = WL.GameManager.GPSManager.mbyToolGridIdx;
        if (byThingIdx == 0 || byThingIdx > 50)
        {
            return;
        }

        if (IsClientLockCheck(byThingIdx, true, 0) != 0)
        {
            return;
        }

        if (!ThingIsIdle(byThingIdx))
        {
            UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 1.0f);
            return;
        }

        // The tool slot must still hold item 37257.
        if (mCPlayer.Thing[byThingIdx].ID != 37257)
        {
            return;
        }

        // Choice 0 upgrades 34006 to 34195, and choice 1 upgrades 34195 to 34373. Any other index
        // does nothing.
        switch (iIdx)
        {
            case 0:
                wBaseItemID = 34006;
                wUpgradeItemID = 34195;
                break;
            case 1:
                wBaseItemID = 34195;
                wUpgradeItemID = 34373;
                break;
            default:
                return;
        }

        // The lowest usable slot holding the base item is used. Locked or busy copies are skipped.
        for (int i = 1; i <= 50; i++)
        {
            if (mCPlayer.Thing[i].ID == wBaseItemID)
            {
                if (IsClientLockCheck(i, true, 0) == 0)
                {
                    if (ThingIsIdle(i))
                    {
                        byUpgradeGPSItemIdx = (byte)i;
                        break;
                    }
                }
            }
        }

        if (byUpgradeGPSItemIdx == 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("身上没有可供升级的" + ItemData.GetName(wBaseItemID).ToString(), 1.0f);
            return;
        }

        // There must be room for the upgraded item, measured by its grid size.
        if (FindEmpty(wUpgradeItemID) == 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("身上栏位空间不足", 1.0f);
            return;
        }

        // The base slot is stored next to the tool slot for GPSLvUpDo.
        WL.GameManager.GPSManager.mbyUpgradeGPSItemIdx = byUpgradeGPSItemIdx;

        string det = "将" + ItemData.GetName(mCPlayer.Thing[byThingIdx].ID).ToString();
        det += "装入" + ItemData.GetName(wBaseItemID).ToString();
        det += "升级为" + ItemData.GetName(wUpgradeItemID).ToString();

        // Confirming calls GPSLvUpDo, and cancelling clears both indices through DoCancel.
        UIHandle.WarningMsgForm.showMsg(GPSLvUpDo, DoCancel, det);
    }

    private void GPSLvUpDo()
    {
        // Sends the upgrade only when both stored indices are non-zero. The indices are left as
        // they are after sending.
        if (WL.GameManager == null)
        {
            return;
        }

        if (WL.GameManager.GPSManager == null)
        {
            return;
        }

        if (WL.GameManager.GPSManager.mbyToolGridIdx == 0)
        {
            return;
        }

        if (WL.GameManager.GPSManager.mbyUpgradeGPSItemIdx == 0)
        {
            return;
        }

        byte byGPSItemIdx = WL.GameManager.GPSManager.mbyToolGridIdx;
        byte byUpgradeGPSItemIdx = WL.GameManager.GPSManager.mbyUpgradeGPSItemIdx;

        // The tool slot comes first, then the base GPS slot.
        string strMsg = CBaseConnect.ByteToChar(byGPSItemIdx) + CBaseConnect.ByteToChar(byUpgradeGPSItemIdx);

        WL.GameManager.FConnect.SedMessage((byte)E_Connect.CM_Production, (byte)E_Connect.CM_RecipeMake_GPSLvup, strMsg);
    }

    private void DoCancel()
    {
        // Used as the cancel callback for both GPS dialogs. It clears the tool and base indices.
        if (WL.GameManager != null && WL.GameManager.GPSManager != null)
        {
            WL.GameManager.GPSManager.mbyToolGridIdx = 0;
            WL.GameManager.GPSManager.mbyUpgradeGPSItemIdx = 0;
        }
    }

    private void UseDismantle(byte byThingIdx)
    {
        // Opens the dismantle form with this slot as the tool. The tool kind is set from the item
        // ID.
        Cplayer mCPlayer = WL.InGamePlayer;
        if (mCPlayer == null)
        {
            return;
        }

        if (mCPlayer.Thing[byThingIdx].ID == 0)
        {
            return;
        }

        if (mCPlayer.Thing[byThingIdx].Quant == 0)
        {
            return;
        }

        // Plier is the default. ID 34155 switches it to SmallPlier.
        if (WL.GameManager != null && WL.GameManager.DismantleManager != null)
        {
            WL.GameManager.DismantleManager.mbyToolGridIdx = byThingIdx;
            WL.GameManager.DismantleManager.mEToolKind = CDismantleManager.E_ToolKind.Plier;
            if (mCPlayer.Thing[byThingIdx].ID == 34155)
            {
                WL.GameManager.DismantleManager.mEToolKind = CDismantleManager.E_ToolKind.SmallPlier;
            }
        }

        if (UIHandle.UI_ItemForm != null)
        {
            UIHandle.UI_ItemForm.Disappear();
        }

        if (UIHandle.DismantleForm != null)
        {
            UIHandle.DismantleForm.TriggerAppear();
        }
    }

    /// <summary>
    /// 玩家/宠物因驯兽失败而遗忘能力点的道具
    /// </summary>
    private void UseIsForgetItem(byte byThingIdx)
    {
        // Starts the forget-attribute dialog. Kind 1 is for the player and kind 101 for followers.
        // Any other kind returns without doing anything.
        Cplayer mCPlayer = WL.InGamePlayer;
        if (mCPlayer == null)
        {
            return;
        }

        // specialty
        if (mCPlayer.Thing[byThingIdx].ID == 0)
        {
            return;
        }

        if (mCPlayer.Thing[byThingIdx].Quant == 0)
        {
            return;
        }

        if (UIHandle.UI_ItemForm == null)
        {
            return;
        }
        
        byte relativeIdx = 0;
        // The kind comes from the slot's item. Only 1 and 101 are handled.
        byte itemSpec = ItemData.IsForgetItem(mCPlayer.Thing[byThingIdx].ID);
        string sVal = string.Empty;
        System.Action<int> FuncSel = null;

        // Kind 1 needs the item form to be showing the player (currentPlayer 0).
        if (itemSpec == 1)
        {
            if (UIHandle.UI_ItemForm.currentPlayer > 0)
            {
                UIHandle.AC_shortMsgForm.showMsg("此物品只能对玩家使用");
                return;
            }
            relativeIdx = UIHandle.UI_ItemForm.currentPlayer;
            sVal = "使用此物品, 副作用会遗忘掉已学会的技能, 请选择欲遗忘的能力: ";
            FuncSel = UseItemSelectList;
        }
        else if (itemSpec == 101)
        {
            if (UIHandle.UI_ItemForm.currentPlayer == 0)
            {
                UIHandle.AC_shortMsgForm.showMsg("此物品只能对宠物使用");
                return;
            }
            // Kind 101 turns the shown character into a follower order index. A result of 0
            // returns without a message.
            relativeIdx = mCPlayer.FindOrderFNpc(UIHandle.UI_ItemForm.currentPlayer);
            if (relativeIdx > 0)
            {
                // True level must be at least 20. For example, 19 is refused and 20 is allowed.
                if (gGameRuleFunc.CalcTrueLv(mCPlayer.Npc[relativeIdx].Lv, mCPlayer.Npc[relativeIdx].Degree) < 20)
                {
                    UIHandle.AC_shortMsgForm.showMsg("等级不足,无法使用");
                    return;
                }
                if (NpcData.IsMercenary(mCPlayer.Npc[relativeIdx].ID) != 0)
                {
                    UIHandle.AC_shortMsgForm.showMsg("此人无法使用!");
                    return;
                }
                sVal = "请选择要遗忘的能力";
                FuncSel = UseItemSelectList_FNpc;
            }
            else
            {
                return;
            }
        }
        else
        {
            return;
        }

        if (UIHandle.UI_ItemForm != null)
        {
            UIHandle.UI_ItemForm.Disappear();
        }

        // Quantity is fixed at 1. FIdx is 0 for the player and the follower index otherwise, and
        // the two selection callbacks check it.
        UseIdx = byThingIdx;
        UseQuant = 1;
        FIdx = relativeIdx;

        // The labels are built once and shared by both selection steps.
        if (m_ForgetAttrKindList == null)
        {
            m_ForgetAttrKindList = new List<string>();
            m_ForgetAttrKindList.Add("力量( Str )");
            m_ForgetAttrKindList.Add("体质( Con )");
            m_ForgetAttrKindList.Add("智力( Int )");
            m_ForgetAttrKindList.Add("智慧( Wis )");
            m_ForgetAttrKindList.Add("敏捷( Agi )");
        }

        // Cancelling any step resets the pending fields and reopens the item form through
        // OnCloseAndOpenItemForm.
        UIHandle.Se_TalkMsgFormPlus.showMsg(FuncSel, OnCloseAndOpenItemForm, sVal, m_ForgetAttrKindList);
    }

    private void UseItemSelectList(int iIdx)
    {
        // Player path: checks the chosen attribute has points to give up, stores the choice
        // counted from 1, then asks for confirmation.
        Cplayer mCPlayer = WL.InGamePlayer;

        // 竟然跑掉(ex> 戰鬥 or 切換地圖)，用此道具
        if (mCPlayer == null)
        {
            return;
        }

        // The player path needs FIdx to be 0. A non-zero value means the pending use targets a
        // follower, so nothing happens.
        if (FIdx > 0)
        {
            return;
        }

        if (UseIdx == 0 || UseIdx >= mCPlayer.Thing.Length)
        {
            return;
        }

        string strWarning = string.Empty;
        int[] iAttrs = new int[5];

        // Only list positions 0 to 4 are valid.
        if (iIdx < 0 || iIdx >= iAttrs.Length)
        {
            return;
        }

        // The position in the array matches the label order (Str, Con, Int, Wis, Agi), so iIdx
        // picks the same attribute.
        iAttrs[0] = CUI_PotentialEnergyForm.GetPlayerInitAttr(CUI_PotentialEnergyForm.E_AttrKind.STR);
        iAttrs[1] = CUI_PotentialEnergyForm.GetPlayerInitAttr(CUI_PotentialEnergyForm.E_AttrKind.CON);
        iAttrs[2] = CUI_PotentialEnergyForm.GetPlayerInitAttr(CUI_PotentialEnergyForm.E_AttrKind.INT);
        iAttrs[3] = CUI_PotentialEnergyForm.GetPlayerInitAttr(CUI_PotentialEnergyForm.E_AttrKind.WIS);
        iAttrs[4] = CUI_PotentialEnergyForm.GetPlayerInitAttr(CUI_PotentialEnergyForm.E_AttrKind.AGI);

        if (iAttrs[iIdx] <= 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("此能力没有点数可以遗忘", 2.0f);
            return;
        }

        // Stored counted from 1. For example, choosing Int (position 2) stores 3.
        TempSelectListNo = (byte)(iIdx + 1);

        strWarning = "将会退回能力点数1点, 确定吗? ";

        // Confirming sends through ConfirmUseItem. Declining calls DenyUseItem, which leaves the
        // fields as they are.
        UIHandle.WarningMsgForm.showMsg(ConfirmUseItem, DenyUseItem, strWarning);
    }

    private void UseItemSelectList_FNpc(int iIdx)
    {
        // Follower path, first step. The chosen attribute must be above half of the NPC's base
        // value. Then a second list asks which attribute to raise.
        Cplayer mCPlayer = WL.InGamePlayer;
        if (mCPlayer == null)
        {
            return;
        }

        if ((int)mCPlayer.War_Style != 0)
        {
            return;
        }

        if (FIdx == 0 || FIdx >= mCPlayer.Npc.Length)
        {
            return;
        }

        if (UseIdx == 0 || UseIdx >= mCPlayer.Thing.Length)
        {
            return;
        }

        int iVal = 0;
        string strWarning = string.Empty;

        CFollowNpc mCNpc = mCPlayer.Npc[FIdx];
        // The base stats come from the NPC table. An unknown NPC (ID 0) returns without a message.
        COneNpcData dataNpc = NpcData.FindOne(mCNpc.ID);
        if (dataNpc.ID == 0)
        {
            return;
        }

        int[] iAttrs = new int[5];

        if (iIdx < 0 || iIdx >= iAttrs.Length)
        {
            return;
        }

        iAttrs[0] = CUI_PotentialEnergyForm.GetNpcInitAttr(mCNpc, CUI_PotentialEnergyForm.E_AttrKind.STR);
        iAttrs[1] = CUI_PotentialEnergyForm.GetNpcInitAttr(mCNpc, CUI_PotentialEnergyForm.E_AttrKind.CON);
        iAttrs[2] = CUI_PotentialEnergyForm.GetNpcInitAttr(mCNpc, CUI_PotentialEnergyForm.E_AttrKind.INT);
        iAttrs[3] = CUI_PotentialEnergyForm.GetNpcInitAttr(mCNpc, CUI_PotentialEnergyForm.E_AttrKind.WIS);
        iAttrs[4] = CUI_PotentialEnergyForm.GetNpcInitAttr(mCNpc, CUI_PotentialEnergyForm.E_AttrKind.AGI);

        // The list index is cast straight to E_AttrKind, so the labels and these five branches
        // must stay in the same order.
        CUI_PotentialEnergyForm.E_AttrKind AttrKind = (CUI_PotentialEnergyForm.E_AttrKind)iIdx;

        // The floor is half the base stat, rounded down. For example, base Stg 41 gives a floor of
        // 20.
        if (AttrKind == CUI_PotentialEnergyForm.E_AttrKind.STR)
        {
            iVal = Mathf.FloorToInt((float)dataNpc.Stg * 0.5f);
        }
        else if (AttrKind == CUI_PotentialEnergyForm.E_AttrKind.CON)
        {
            iVal = Mathf.FloorToInt((float)dataNpc.Con * 0.5f);
        }
        else if (AttrKind == CUI_PotentialEnergyForm.E_AttrKind.INT)
        {
            iVal = Mathf.FloorToInt((float)dataNpc.Int * 0.5f);
        }
        else if (AttrKind == CUI_PotentialEnergyForm.E_AttrKind.WIS)
        {
            iVal = Mathf.FloorToInt((float)dataNpc.Wis * 0.5f);
        }
        else if (AttrKind == CUI_PotentialEnergyForm.E_AttrKind.AGI)
        {
            iVal = Mathf.FloorToInt((float)dataNpc.Agi * 0.5f);
        }

        if (iAttrs[iIdx] <= 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("此能力没有点数可以遗忘", 2.0f);
            return;
        }

        // Points at or below the floor cannot be forgotten. With a floor of 20, a value of 20 is
        // refused and 21 is allowed.
        if (iAttrs[iIdx] <= iVal)
        {
            UIHandle.AC_shortMsgForm.showMsg("无法遗忘基本能力", 2.0f);
            return;
        }

        TempSelectListNo = (byte)(iIdx + 1);

        strWarning = "请选择要增加的能力";
        // The same label list is reused for the attribute to raise.
        UIHandle.Se_TalkMsgFormPlus.showMsg(UseItemSelectList2_FNpc, OnCloseAndOpenItemForm, strWarning, m_ForgetAttrKindList);
    }

    //List to talk form
    private void UseItemSelectList2_FNpc(int iIdx)
    {
        // Follower path, second step. It checks the attribute to raise, then shows both changes
        // for confirmation. Exactly one point (byVal) moves from one attribute to the other.
        byte byVal = 1;
        int iVal = 0;
        string strWarning = string.Empty;
        string strNpcName = string.Empty;
        string strWarning2 = string.Empty;

        Cplayer mCPlayer = WL.InGamePlayer;
        if (mCPlayer == null)
        {
            return;
        }

        if ((int)mCPlayer.War_Style != 0)
        {
            return;
        }

        if (FIdx == 0 || FIdx >= mCPlayer.Npc.Length)
        {
            return;
        }

        if (UseIdx == 0 || UseIdx >= mCPlayer.Thing.Length)
        {
            return;
        }

        int[] iAttrs = new int[5];

        if (iIdx < 0 || iIdx >= iAttrs.Length)
        {
            return;
        }

        // Stored counted from 1, like TempSelectListNo, and both must be in 1 to 5.
        TempSelectListNo2 = (byte)(iIdx + 1);

        if (TempSelectListNo == 0 || TempSelectListNo > 5)
        {
            return;
        }

        if (TempSelectListNo2 == 0 || TempSelectListNo2 > 5)
        {
            return;
        }
        
        // Giving up and raising the same attribute is refused.
        if (TempSelectListNo == TempSelectListNo2)
        {
            UIHandle.AC_shortMsgForm.showMsg("遗忘的能力和新增的能力相同", 2.0f);
            return;
        }

        CFollowNpc mCNpc = mCPlayer.Npc[FIdx];
        iAttrs[0] = CUI_PotentialEnergyForm.GetNpcInitAttr(mCNpc, CUI_PotentialEnergyForm.E_AttrKind.STR);
        iAttrs[1] = CUI_PotentialEnergyForm.GetNpcInitAttr(mCNpc, CUI_PotentialEnergyForm.E_AttrKind.CON);
        iAttrs[2] = CUI_PotentialEnergyForm.GetNpcInitAttr(mCNpc, CUI_PotentialEnergyForm.E_AttrKind.INT);
        iAttrs[3] = CUI_PotentialEnergyForm.GetNpcInitAttr(mCNpc, CUI_PotentialEnergyForm.E_AttrKind.WIS);
        iAttrs[4] = CUI_PotentialEnergyForm.GetNpcInitAttr(mCNpc, CUI_PotentialEnergyForm.E_AttrKind.AGI);

        // The raised attribute may not go past 602. A value of 602 is refused, and 601 is allowed
        // and becomes 602.
        iVal = iAttrs[iIdx];
        if ((iVal + byVal) > 602)
        {
            UIHandle.AC_shortMsgForm.showMsg("选择增加的能力已达上限", 2.0f);
            return;
        }

        strNpcName = "角色: " + mCNpc.Name;

        // The preview uses the follower's current stats, not the allocated values checked above.
        // For example, Str 100 shows "Str(100->99)".
        switch (TempSelectListNo)
        {
            case 1:
                strWarning += "遗忘的能力: Str(" + (mCNpc.Stg).ToString() + "->" + (mCNpc.Stg - byVal).ToString() + ")";
                break;
            case 2:
                strWarning += "遗忘的能力: Con(" + (mCNpc.Con).ToString() + "->" + (mCNpc.Con - byVal).ToString() + ")";
                break;
            case 3:
                strWarning += "遗忘的能力: Int(" + (mCNpc.Int).ToString() + "->" + (mCNpc.Int - byVal).ToString() + ")";
                break;
            case 4:
                strWarning += "遗忘的能力: Wis(" + (mCNpc.Wis).ToString() + "->" + (mCNpc.Wis - byVal).ToString() + ")";
                break;
            case 5:
                strWarning += "遗忘的能力: Agi(" + (mCNpc.Agi).ToString() + "->" + (mCNpc.Agi - byVal).ToString() + ")";
                break;
        }

        switch (TempSelectListNo2)
        {
            case 1:
                strWarning2 += "增加的能力: Str(" + (mCNpc.Stg).ToString() + "->" + (mCNpc.Stg + byVal).ToString() + ")";
                break;
            case 2:
                strWarning2 += "增加的能力: Con(" + (mCNpc.Con).ToString() + "->" + (mCNpc.Con + byVal).ToString() + ")";
                break;
            case 3:
                strWarning2 += "增加的能力: Int(" + (mCNpc.Int).ToString() + "->" + (mCNpc.Int + byVal).ToString() + ")";
                break;
            case 4:
                strWarning2 += "增加的能力: Wis(" + (mCNpc.Wis).ToString() + "->" + (mCNpc.Wis + byVal).ToString() + ")";
                break;
            case 5:
                strWarning2 += "增加的能力: Agi(" + (mCNpc.Agi).ToString() + "->" + (mCNpc.Agi + byVal).ToString() + ")";
                break;
        }

        strWarning = strNpcName + "\n" + strWarning + "\n" + strWarning2 + "\n" + "确定要使用了吗?";

        // Confirming sends through ConfirmUseItem_FNpc.
        UIHandle.WarningMsgForm.showMsg(ConfirmUseItem_FNpc, DenyUseItem, strWarning);
    }

    private void ConfirmUseItem()
    {
        // Sends slot, quantity, FIdx and the attribute to forget (counted from 1). The pending
        // fields are not reset afterwards.
        WL.GameManager.FConnect.SedMessage((byte)E_Connect.CM_PlayerThing, (byte)E_Connect.CM_StatsHelperUse,
                                        CBaseConnect.ByteToChar(UseIdx) + CBaseConnect.ByteToChar(UseQuant) + CBaseConnect.ByteToChar(FIdx) + CBaseConnect.ByteToChar(TempSelectListNo));
    }

    private void ConfirmUseItem_FNpc()
    {
        // Same as ConfirmUseItem, with the attribute to raise added as a fifth byte.
        WL.GameManager.FConnect.SedMessage((byte)E_Connect.CM_PlayerThing, (byte)E_Connect.CM_StatsHelperUse_FNpc,
                                        CBaseConnect.ByteToChar(UseIdx) + CBaseConnect.ByteToChar(UseQuant) + CBaseConnect.ByteToChar(FIdx) + CBaseConnect.ByteToChar(TempSelectListNo) + CBaseConnect.ByteToChar(TempSelectListNo2));
    }

    private void DenyUseItem()
    {
        // Declining leaves UseIdx, FIdx and the choices as they are, and does not reopen the item
        // form, unlike OnCloseAndOpenItemForm.
        return;
    }

    private void OnCloseAndOpenItemForm()
    {
        // Cancel callback for the list dialogs. It resets the pending use and shows the item form
        // again.
        UseIdx = 0;
        UseQuant = 0;
        FIdx = 0;

        if (UIHandle.UI_ItemForm != null)
        {
            UIHandle.UI_ItemForm.Appear();
        }
    }

    private void UseTranPetItem(ushort uID, byte byThingIdx, byte byQuant, byte byFIdx, byte byType = 0, byte byKind = 0)
    {
        // The checks use the FIdx field that SedUseItem just set, while byFIdx is only passed in.
        // Each failure is reported through PetCareerManager.
        Cplayer mCPlayer = WL.InGamePlayer;
        if (mCPlayer == null)
        {
            return;
        }

        // Items with spec 173 must first pass CheckNoGrowNpcCondition for this slot and target.
        if (ItemData.GetSpec(mCPlayer.Thing[byThingIdx].ID) == 173)
        {
            if (WL.GameManager.PetCareerManager != null)
            {
                if (WL.GameManager.PetCareerManager.CheckNoGrowNpcCondition(byThingIdx, FIdx) == false)
                {
                    return;
                }
            }
        }

        // The player cannot be the target.
        if (FIdx == 0)
        {
            WL.GameManager.PetCareerManager.RevNotUse();
            return;
        }

        COneItemData data = ItemData.GetOneItem(uID);
        if (data.ID == 0)
        {
            return;
        }

        // AssignId must equal the follower's current ID exactly. No old-ID mapping is done here,
        // unlike SedUseItem.
        if (data.AssignId != mCPlayer.Npc[FIdx].ID)
        {
            WL.GameManager.PetCareerManager.RevNotUse();
            return;
        }

        // NeedLV is a minimum here. For example, with NeedLV 30, a true level of 29 is refused.
        if (data.NeedLV > mCPlayer.Npc[FIdx].GetAttr(E_AttrKind.TrueLv))
        {
            WL.GameManager.PetCareerManager.RevLvLow();
            return;
        }

        // The target must be the follower currently sent to fight.
        if (mCPlayer.GoFightNpc == null)
        {
            WL.GameManager.PetCareerManager.RevNotGoFight();
            return;
        }

        if (mCPlayer.GoFightNpc.Index != FIdx)
        {
            WL.GameManager.PetCareerManager.RevNotGoFight();
            return;
        }

        // Marking the slot TranPetItem makes IsClientLockCheck report it as in use until the mark
        // is cleared.
        UIHandle.UI_ItemForm.ItemImage[byThingIdx].SelectedKind = (byte)E_SelectedKind.TranPetItem;
        WL.GameManager.PetCareerManager.SetUseItemIdx(byThingIdx);
        WL.GameManager.PetCareerManager.UseQuant = byQuant;
        WL.GameManager.PetCareerManager.UseType = byType;
        // The follower byte is GoFightNpc.Index, which the check above has just shown to equal
        // FIdx.
        WL.GameManager.FConnect.SedMessage((byte)E_Connect.CM_PlayerThing, (byte)E_Connect.CM_UseTranPetItem, CBaseConnect.ByteToChar(byThingIdx) + CBaseConnect.ByteToChar(byQuant) + CBaseConnect.ByteToChar(WL.InGamePlayer.GoFightNpc.Index) + CBaseConnect.ByteToChar(byType));
    }

    //----------------------------------------
    // 检查是否可以使用交通工具
    //----------------------------------------
    public bool CheckAndUseTransfer(byte ToolIdx, byte Toolkind)
    {
        // Returns true only when every check passes. Each failure shows a message, except for the
        // lock check, which is silent.
        bool Result = false;
        Cplayer mCPlayer = WL.InGamePlayer;
        if (mCPlayer == null)
        {
            return Result;
        }

        if (ToolIdx == 0 || ToolIdx > 50)
        {
            return Result;
        }

        if (mCPlayer.TeamStatus != 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("组队中不可使用", 2.0f);
            return Result;
        }

        // isShowMsg is false here, so a locked tool slot fails without any text.
        if (IsClientLockCheck(ToolIdx, false, 0) != 0)
        {
            return Result;
        }

        if (!ThingIsIdle(ToolIdx))
        {
            UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 2.0f);
            return Result;
        }

        if (mCPlayer.isVender || mCPlayer.isStallPet || mCPlayer.isStallUtensil)
        {
            UIHandle.AC_shortMsgForm.showMsg("摆摊中不可使用", 2.0f);
            return Result;
        }

        if (WL.GameManager.EventManage.DoingEvent)
        {
            UIHandle.AC_shortMsgForm.showMsg("事件中不可使用", 2.0f);
            return Result;
        }

        // Crafting blocks the transfer only while MarkHuman is 0.
        if (mCPlayer.MakingThingIdx != 0 && mCPlayer.MarkHuman == 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("制作中不可使用", 2.0f);
            return Result;
        }

        if ((int)mCPlayer.War_Style != 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("战斗中不可使用", 2.0f);
            return Result;
        }

        if (mCPlayer.byTraOrgIdx != 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("请先离开大型交通工具", 2.0f);
            return Result;
        }

        if (gGameRuleFunc.IsFurSysSceneNum(mCPlayer.SceneNum) || gGameRuleFunc.IsFurSpecFloor(mCPlayer.NowFloorIdx) > 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("此场景不可使用", 2.0f);
            return Result;
        }

        if (gGameRuleFunc.IsSpecTransRestrainScene(mCPlayer.SceneNum))
        {
            UIHandle.AC_shortMsgForm.showMsg("此场景不可使用", 2.0f);
            return Result;
        }

        Result = true;
        return Result;
    } // CheckAndUseTransfer

    /// <summary>
    /// 是否为角色通用素材道具
    /// </summary>
    /// <param name="wItemID"></param>
    /// <returns></returns>
    public bool CheckIsPublicItem(ushort wItemID)
    {
        // An item is public when it appears in column 0 of rows 1 to 4 of PublicItemToFNpc.
        // Unknown items, and any exception, give false.
        bool bIsPubItem = false;
        try
        {
            COneItemData gItemData = ItemData.GetOneItem(wItemID);
            if (gItemData.ID == 0)
            {
                return bIsPubItem;
            }
            // Row 0 is not checked.
            for (int i = 1; i <= 4; i++)
            {
                if (wItemID != gRoleConst.PublicItemToFNpc[i, 0])
                {
                    continue;
                }

                bIsPubItem = true;
                break;
            }
        }
        catch
        {
        }

        return bIsPubItem;
    } // CheckIsPublicItem

    /// <summary>
    /// 检查该道具(wItemID)是否可以添加在该NPC(wNpcID)上
    /// </summary>
    /// <param name="wItemID"></param>
    /// <param name="wNpcID"></param>
    /// <returns></returns>
    public bool CheckPublicItemToFNpc(ushort wItemID, ushort wNpcID)
    {
        // For the row whose column 0 holds the item, columns 1 and 2 list the NPCs allowed. A
        // match on either the current or the old NPC ID passes.
        bool bIsPubItemToFNpc = false;
        try
        {
            COneItemData gItemData = ItemData.GetOneItem(wItemID);
            ushort wTempID = 0;

            if (gItemData.ID == 0)
            {
                return bIsPubItemToFNpc;
            }
            for (int i = 1; i <= 4; i++)
            {
                if (wItemID != gRoleConst.PublicItemToFNpc[i, 0])
                {
                    continue;
                }
                // Each column is compared with the current ID first, then with NewNpcToOldNpc's
                // result.
                for (int j = 1; j <= 2; j++)
                {
                    wTempID = wNpcID;
                    if (wTempID == gRoleConst.PublicItemToFNpc[i, j])
                    {
                        bIsPubItemToFNpc = true;
                        return bIsPubItemToFNpc;
                    }
                    wTempID = NpcData.NewNpcToOldNpc(wNpcID);
                    if (wTempID == gRoleConst.PublicItemToFNpc[i, j])
                    {
                        bIsPubItemToFNpc = true;
                        return bIsPubItemToFNpc;
                    }
                }
            }
        }
        catch
        {
        }

        return bIsPubItemToFNpc;
    } // CheckPublicItemToFNpc

    // 检查物件是否可以进行交易
    public bool CheckCanTradeThingToFirstUpSet(int iThingIdx)
    {

        // An item can be traded only when it lacks the Assets restrict flag and none of its five
        // added values is set.
        if (iThingIdx == 0 || iThingIdx > 50)
        {
            return false;
        }

        Cplayer mCPlayer = WL.InGamePlayer;

        // 不可交易旗標
        if ((ItemData.GetOneItem(mCPlayer.Thing[iThingIdx].ID).Restrict & (int)E_ItemRestrictKind.Assets) == (int)E_ItemRestrictKind.Assets)
        {
            // Any non-zero BeatLv, Modeling, MagicSparId, SaddleBeatLv or EnhanceLv below also
            // blocks trading.
            return false;
        }

        // 宠物吃饱饱
        if (mCPlayer.Thing[iThingIdx].BeatLv != 0)
        {
            return false;
        }

        // 宠物图画栏
        if (mCPlayer.Thing[iThingIdx].Modeling != 0)
        {
            return false;
        }

        // 魔力火花
        if (mCPlayer.Thing[iThingIdx].MagicSparId != 0)
        {
            return false;
        }

        // 骑乘高度等级
        if (mCPlayer.Thing[iThingIdx].SaddleBeatLv != 0)
        {
            return false;
        }

        // 强化宝石系统
        if (mCPlayer.Thing[iThingIdx].EnhanceLv != 0)
        {
            return false;
        }

        return true;
    } // CheckCanTradeThingToFirstUpSet

    public bool CheckCanUseWoodManExpDouble(ushort wID)
    {
        // Checks a double-experience potion against its rate and the time limit, and shows the
        // reason when refused.
        bool bCanUse = false;

        Cplayer mCPlayer = WL.InGamePlayer;
        if (mCPlayer == null)
        {
            return bCanUse;
        }

        COneItemData data = ItemData.GetOneItem(wID);
        if (data.ID == 0)
        {
            return bCanUse;
        }

        int iNowRate;
        // Integer division, so Value[0] 200 gives rate 2, and any value below 100 gives 0, which
        // is refused.
        iNowRate = data.Value[0] / 100;
        if (iNowRate <= 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("此药水不能使用", 2.0f);
            return bCanUse;
        }

        // While a potion is active, only the same rate can be added.
        if (mCPlayer.IsUseWoodManExpDouble)
        {
            if (mCPlayer.mbyWoodManExpDoubleRate != iNowRate)
            {
                UIHandle.AC_shortMsgForm.showMsg("无法使用不同倍数的药水", 2.0f);
                return bCanUse;
            }
        }

        // The total time may not go over 918000 seconds (255 hours). For example, 720000 seconds
        // left plus a 60-hour potion (216000) gives 936000, which is refused.
        int iSec = mCPlayer.miWoodManExpSecTime;
        iSec += data.ItemAvailTime * 3600;
        if (iSec > 918000)
        {
            UIHandle.AC_shortMsgForm.showMsg("超过累积时间上限", 2.0f);
            return bCanUse;
        }
       
        bCanUse = true;
        return bCanUse;
    } // CheckCanUseWoodManExpDouble
} // CThingManage
