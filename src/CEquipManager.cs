/*
 * Applies the server's equipment replies to the local player and sends equip and unequip requests
 * for the main character or for one of up to four follow NPCs selected in the item window. The Rev
 * methods parse a packet string with CBaseConnect.PacketReadOne, advancing a shared read position
 * that starts at index 1. They then move item data between the Equip or Npc Equips slots and the
 * Thing inventory and refresh fight data, the model and the UI. The Sed methods run client-side
 * checks and return with a short message on the first failure. Otherwise they copy seven equipment
 * bonus values into HumManage.TempAttr, call CFightUI.SendEquip when a fight UI exists, and send
 * the request. CheckIsPublicEquip and CheckPublicEquipToFNpc read the gRoleConst.PublicEquipToFNpc
 * table for the assigned-item rule in SedFitEquip.
 */
using UnityEngine;
using Game;
using Game.Const;
using Game.Data;
using Game.Logic;
using static Game.Logic.UIHandle;
using Game.Connect;
using Game.Type;
using Game.Utility;

public class CEquipManager : MonoBehaviour
{
    //主角装备 卸下东西到物品栏
    public void RevEquipToItem(string DDData)
    {
        // Handles a main-character unequip reply of two bytes: the equipment slot, then the
        // inventory slot the item went to. Reading starts at position 1 and PacketReadOne advances
        // iCount by ref, so the reads must stay in this order.
        int iCount = 1;

        ushort iItemID;
        int iModeling;
        byte bEquip, bThing;
        Cplayer obj;
        obj = WL.InGamePlayer;
        bEquip = (byte)CBaseConnect.PacketReadOne(DDData, E_PacketReadType.eByte, ref iCount);
        bThing = (byte)CBaseConnect.PacketReadOne(DDData, E_PacketReadType.eByte, ref iCount);
        // The ID is captured before the slot is cleared further down, so the cape check at the end
        // still sees the removed item.
        iItemID = obj.Equip[bEquip].ID;
        //将装备加在回包索引的位置上 
        obj.Thing[bThing].AddItem(iItemID, 1, obj.Equip[bEquip].Damage, obj.Equip[bEquip].Element, obj.Equip[bEquip].ElementValue, obj.Equip[bEquip].MagicSparId, obj.Equip[bEquip].AvailTime, 0, 0, obj.Equip[bEquip].BeatLv, obj.Equip[bEquip].Differ, obj.Equip[bEquip].Modeling, obj.Equip[bEquip].SaddleBeatLv, 0, obj.Equip[bEquip].EnhanceLv);
        //查看卸下的装备是否为需要变装的,如果为需要变装的装备ID,则换调色板
        byte bChangeShow = obj.IsChangeShow(obj.Equip[bEquip].ID);
        // IsChangeShow is given the removed item's ID. Only a result of 2 changes the palette; any
        // other value goes straight to the common steps below.
        switch (bChangeShow)
        {
            case 0x02:
                COneItemData pitem;
                // Here the returned value itself indexes Equip, so slot 2 is read. The switch runs
                // before Clear, so if slot 2 is the one being emptied, its old data is still
                // present. Modeling takes priority over the ID, and when both are 0 the palette is
                // left alone.
                if (obj.Equip[bChangeShow].Modeling != 0)
                {
                    iModeling = obj.Equip[bChangeShow].Modeling;
                }
                else
                {
                    iModeling = obj.Equip[bChangeShow].ID;
                }
                if (iModeling != 0)
                {
                    // The item record gives one color number per sex for each of four parts, which
                    // are passed to SeparatePatt as parts 1 to 4 of obj.Pallet.
                    pitem = DataMgrs.ItemData.GetOneItem(iModeling);
                    CHumManage.SeparatePatt(ref obj.Pallet, pitem.TopColorNo[obj.Sex], 1, bChangeShow);
                    CHumManage.SeparatePatt(ref obj.Pallet, pitem.MiddleColorNo[obj.Sex], 2, bChangeShow);
                    CHumManage.SeparatePatt(ref obj.Pallet, pitem.BottomColorNo[obj.Sex], 3, bChangeShow);
                    CHumManage.SeparatePatt(ref obj.Pallet, pitem.WeaponColorNo[obj.Sex], 4, bChangeShow);
                }
                break;
        }

        // ShowFitEquipInfo gets the slot's ID and RemoveEquipSkillID gets the slot index, both
        // before Clear empties the slot. RefreshEquip is called only after the slot is emptied.
        obj.ShowFitEquipInfo(obj.Equip[bEquip].ID, E_EquipState.TakeOff);
        obj.RemoveEquipSkillID(bEquip);
        obj.Equip[bEquip].Clear();
        WL.GameManager.FightManage.RefreshEquip(obj.ID);
        //人物界面
        UI_ItemForm.OnShowStateChange();

        WL.GameManager.MapManage.UpdateRoleFace();

        // Both flags are reset after every unequip reply, here and in the follow NPC version.
        obj.isSendAutoUnFit = false;
        obj.isDetectedOver = false;
        //拿掉翅膀..如果有卸下翅膀.那么取出所有的 主角玩家
        if (DataMgrs.ItemData.isShowBodyCape(iItemID))
        {
            // Runs only when isShowBodyCape accepts the removed item, using the iItemID saved
            // before Clear.
            WL.GameManager.HumManage.DestroyNoNeedOtherPlayer();
        }

        //热键图标刷新
        UI_HotKeyForm.RefresHotImg();
    }

    /// <summary>
    /// Follow NPC version of RevEquipToItem, reading three bytes: the NPC's index in Npc, its
    /// equipment slot and the inventory slot. Unlike the main-character path, it changes no
    /// palette, does not update the role face and does not check for a cape.
    /// </summary>
    public void RevEquipToItemFNpc(string DDData)
    {
        int iCount = 1;

        ushort iItemID;
        byte bNpcIdx;
        byte bEquip, bThing;
        Cplayer obj;
        obj = WL.InGamePlayer;
        bNpcIdx = (byte)CBaseConnect.PacketReadOne(DDData, E_PacketReadType.eByte, ref iCount);
        bEquip = (byte)CBaseConnect.PacketReadOne(DDData, E_PacketReadType.eByte, ref iCount);
        bThing = (byte)CBaseConnect.PacketReadOne(DDData, E_PacketReadType.eByte, ref iCount);
        // bNpcIdx indexes obj.Npc directly, not the 1 to 4 UI order that the send methods convert
        // with FindOrderFNpc.
        iItemID = obj.Npc[bNpcIdx].Equips[bEquip].ID;
        //将装备加在回包索引的位置上 
        obj.Thing[bThing].AddItem(iItemID, 1, obj.Npc[bNpcIdx].Equips[bEquip].Damage, obj.Npc[bNpcIdx].Equips[bEquip].Element, obj.Npc[bNpcIdx].Equips[bEquip].ElementValue, obj.Npc[bNpcIdx].Equips[bEquip].MagicSparId, obj.Npc[bNpcIdx].Equips[bEquip].AvailTime, 0, 0, obj.Npc[bNpcIdx].Equips[bEquip].BeatLv, obj.Npc[bNpcIdx].Equips[bEquip].Differ, obj.Npc[bNpcIdx].Equips[bEquip].Modeling, obj.Npc[bNpcIdx].Equips[bEquip].SaddleBeatLv, 0, obj.Npc[bNpcIdx].Equips[bEquip].EnhanceLv);

        obj.Npc[bNpcIdx].ShowFitEquipInfo(obj.Npc[bNpcIdx].Equips[bEquip].ID, E_EquipState.TakeOff);
        // The NPC slot is emptied by UnFitEquip_FNpc rather than Clear, after ShowFitEquipInfo has
        // read its ID.
        obj.Npc[bNpcIdx].UnFitEquip_FNpc(bEquip, iItemID);
        // Fight data is refreshed under the NPC's ID, not the main character's.
        WL.GameManager.FightManage.RefreshEquip(obj.Npc[bNpcIdx].ID);
        //人物界面
        UI_ItemForm.OnShowStateChange();
        obj.isSendAutoUnFit = false;
        obj.isDetectedOver = false;
        //热键图标刷新
        UI_HotKeyForm.RefresHotImg();
    }

    //回装备
    public void RevFitEquip(string strPacket)
    {
        // The fit reply holds any number of back-to-back records. Each record is a word item ID,
        // byte slot, byte inventory index, byte count, word object ID, float, two skill bytes,
        // word skill ID, one more byte and a trailing word. Parsing stops once iCount reaches the
        // string length.
        int iCount = 1;
        bool isReload = false;
        // FitEquip is called on the player for every record, so with no player the packet is
        // ignored.
        if (WL.InGamePlayer == null) return;
        bool isException = false;
        try
        {
            // Each record is handed to FitEquip as soon as it is read, so the records before a
            // failing one are already applied when the catch runs.
            while (iCount < strPacket.Length)
            {
                ushort iitemid = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iCount);
                byte bEquip = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iCount);
                byte bThing = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iCount);
                byte bNum = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iCount);
                ushort iObjID = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iCount);
                float fElementIDx = (float)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eFloat, ref iCount);
                byte bSkillIdx = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iCount);
                byte bSkillLv = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iCount);
                ushort iSkillID = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iCount);
                byte bBeat = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iCount);
                ushort iaDiffer = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iCount);
                // A single record with a nonzero skill ID is enough to reload the shown equipment
                // models after parsing.
                if (iSkillID > 0) isReload = true;
                WL.InGamePlayer.FitEquip(iitemid, bEquip, bThing, bNum, iObjID, fElementIDx, bSkillIdx, bSkillLv, iSkillID, bBeat, iaDiffer, false);
            }
        }
        catch
        {
            // Any exception from parsing or from FitEquip is caught here. The retry below reads
            // the same string with a shorter record layout.
            isException = true;
        }
        //异常处理////////////////////////////////////////////////////////////////////////////////
        if (isException)
        {
            // The second pass starts again at position 1 and reads records without the trailing
            // word, passing 0 in its place. It is outside the try, so an exception here reaches
            // the caller, and records applied in the first pass are passed to FitEquip again.
            iCount = 1;
            while (iCount < strPacket.Length)
            {
                ushort iitemid = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iCount);
                byte bEquip = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iCount);
                byte bThing = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iCount);
                byte bNum = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iCount);
                ushort iObjID = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iCount);
                float fElementIDx = (float)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eFloat, ref iCount);
                byte bSkillIdx = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iCount);
                byte bSkillLv = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iCount);
                ushort iSkillID = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iCount);
                byte bBeat = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iCount);
                if (iSkillID > 0) isReload = true;
                WL.InGamePlayer.FitEquip(iitemid, bEquip, bThing, bNum, iObjID, fElementIDx, bSkillIdx, bSkillLv, iSkillID, bBeat, (ushort)0, false);
            }
        }
        //异常处理////////////////////////////////////////////////////////////////////////////////
        if (isReload && WL.GameManager != null && WL.GameManager.MapManage != null)
        {

            // Runs only when a nonzero skill ID was seen in either pass and both managers exist.
            WL.GameManager.MapManage.ShowModelingEquip();
        }
    }

    //装备卸下
    public void SedUnFitEquip(int iEquIdx, int iThingIdx)
    {

        // Sends an unequip request for slot iEquIdx into inventory slot iThingIdx for whoever
        // UI_ItemForm.currentPlayer shows: 0 is the main character and 1 to 4 is a follow NPC.
        // Local slots are not changed here.
        Cplayer obj;
        obj = WL.InGamePlayer;
        // In a war other than None or Guest, only the character shown as FightInfoPlayer may be
        // edited. For example, with FightInfoPlayer 0 and currentPlayer 2, the request is refused.
        if (obj.War_Style != E_WarType.War_None && obj.War_Style != E_WarType.War_Guest && UI_ItemForm.FightInfoPlayer != UI_ItemForm.currentPlayer)
        {
            AC_shortMsgForm.showMsg("请针对目前控制的角色进行操作", 2.0f);
            return;
        }
        // A currentPlayer value outside 0 to 4 matches no case, so nothing is sent.
        switch (UI_ItemForm.currentPlayer)
        {
            case 0://主角装备栏位
                // An empty slot has ID 0 and returns without a message.
                if (obj.Equip[iEquIdx].ID == 0)//边框
                {
                    return;
                }
                // Slot 6 stays locked while isAutoGather is set.
                if (obj.isAutoGather && iEquIdx == 6)//边框
                {
                    AC_shortMsgForm.showMsg("自动采集中，不能取下吸尘器", 2.0f);
                    return;
                }

                // The seven bonus values are copied before the request is sent, so TempAttr holds
                // the values from before the change.
                WL.GameManager.HumManage.TempAttr.EMAtkEx = obj.EMAtkEx; //回加主角装备附加物攻击力 
                WL.GameManager.HumManage.TempAttr.EMDefEx = obj.EMDefEx; //回加主角装备附加物防卫力
                WL.GameManager.HumManage.TempAttr.EAtkEx = obj.EAtkEx;		//回加主角装备附加物攻击力 
                WL.GameManager.HumManage.TempAttr.EDefEx = obj.EDefEx;
                WL.GameManager.HumManage.TempAttr.ESpdEx = obj.ESpdEx;
                WL.GameManager.HumManage.TempAttr.EMHpEx = obj.EMHpEx;
                WL.GameManager.HumManage.TempAttr.EMSpEx = obj.EMSpEx;
                // The fight UI may not exist; the request is sent either way.
                if (CFightUI.Instance != null)
                {
                    CFightUI.Instance.SendEquip();
                }

                // The payload is one char per byte: the slot, then the inventory index. Each is
                // cast to byte, so both must be 0 to 255; 256 would be sent as 0.
                WL.GameManager.FConnect.SedMessage((byte)E_ClientToServerType.EquipCtsBigId, (byte)E_EquipCtsSmallId.UnFitEquip, CBaseConnect.ByteToChar((byte)iEquIdx) + CBaseConnect.ByteToChar((byte)iThingIdx));
                break;
            case 1://FNPC1装备栏位
            case 2://FNPC2装备栏位
            case 3://FNPC3装备栏位
            case 4://FNPC4装备栏位
                byte bIdx;
                // FindOrderFNpc turns the UI order 1 to 4 into the obj.Npc index used for the
                // checks and sent in the payload.
                bIdx = obj.FindOrderFNpc(UI_ItemForm.currentPlayer);
                if (obj.Npc[bIdx].Equips[iEquIdx].ID == 0)//边框
                {
                    return;
                }
                // An NPC that is stalling, or one for which IsMercenary returns nonzero, cannot be
                // unequipped.
                if (obj.Npc[bIdx].isStall)
                {
                    AC_shortMsgForm.showMsg("贩售中，不能更改装备", 2.0f);
                    return;
                }
                if (DataMgrs.NpcData.IsMercenary(obj.Npc[bIdx].ID) != 0)
                {
                    AC_shortMsgForm.showMsg("无法变更佣兵装备", 2.0f);
                    return;
                }

                WL.GameManager.HumManage.TempAttr.EMAtkEx = obj.Npc[bIdx].EMAtkEx; //回加主角装备附加物攻击力
                WL.GameManager.HumManage.TempAttr.EMDefEx = obj.Npc[bIdx].EMDefEx; //回加主角装备附加物防卫力
                WL.GameManager.HumManage.TempAttr.EAtkEx = obj.Npc[bIdx].EAtkEx;		//回加主角装备附加物攻击力
                WL.GameManager.HumManage.TempAttr.EDefEx = obj.Npc[bIdx].EDefEx;
                WL.GameManager.HumManage.TempAttr.ESpdEx = obj.Npc[bIdx].ESpdEx;
                WL.GameManager.HumManage.TempAttr.EMHpEx = obj.Npc[bIdx].EMHpEx;
                WL.GameManager.HumManage.TempAttr.EMSpEx = obj.Npc[bIdx].EMSpEx;

                //装备属性发生变化,宠物向服务器发消息请求 全属性 和 reborn攻击力
                if (CFightUI.Instance != null)
                {
                    CFightUI.Instance.SendEquip();
                }

                // The payload is the NPC index, the slot and the inventory index, one byte each.
                WL.GameManager.FConnect.SedMessage((byte)E_ClientToServerType.EquipCtsBigId, (byte)E_EquipCtsSmallId.UnFitEquipToNpcByIndex, CBaseConnect.ByteToChar(bIdx) + CBaseConnect.ByteToChar((byte)iEquIdx) + CBaseConnect.ByteToChar((byte)iThingIdx));
                break;
        }
    }

    //装备装上
    public void SedFitEquip(int iThingIdx)
    {

        // Sends a request to equip the item in inventory slot iThingIdx on the character that
        // currentPlayer selects. bError collects the verdict of the gender and assignment rules: 0
        // passes, 2 means mercenary and any other value means unsuitable.
        Cplayer obj;
        COneItemData pitem;
        COneNpcData npcitem;
        byte bFitType;
        byte bError = 0;
        byte bBodyIdx = 0;

        obj = WL.InGamePlayer;
        if (obj.War_Style != E_WarType.War_None && obj.War_Style != E_WarType.War_Guest && UI_ItemForm.FightInfoPlayer != UI_ItemForm.currentPlayer)
        {
            AC_shortMsgForm.showMsg("请针对目前控制的角色进行操作", 2.0f);
            return;
        }
        // The item record is looked up before the switch, so its FitType, NeedLV, Gender and
        // AssignId drive both branches.
        pitem = DataMgrs.ItemData.GetOneItem(obj.Thing[iThingIdx].ID);
        bFitType = pitem.FitType;
        switch (UI_ItemForm.currentPlayer)
        {
            case 0://主角装备栏位
                // On the main character, while auto gathering is on, an item for which
                // IsVacuumCleaner returns 0 is refused.
                if (obj.isAutoGather && DataMgrs.ItemData.IsVacuumCleaner(obj.Thing[iThingIdx].ID) == 0)
                {
                    AC_shortMsgForm.showMsg("自动采集中，不能取下吸尘器", 2.0f);
                    return;
                }
                if (obj.Lv < pitem.NeedLV)
                {
                    AC_shortMsgForm.showMsg("等级不足, 无法装备", 2.0f);
                    return;
                }
                // The body index comes from Sex, but when BodyOffId is nonzero and Sex is 0,
                // OldSex is used instead; for example, Sex 0 with OldSex 3 gives body 3.
                bBodyIdx = obj.Sex;
                if (obj.BodyOffId != 0 && bBodyIdx == 0)
                {
                    bBodyIdx = obj.OldSex;
                }
                // Gender 1 allows bodies 1 and 3, and Gender 2 allows 2 and 4. Genders 4 to 7 each
                // allow one body, 1 to 4 in turn, and 12 needs Element 4. Genders 8, 9 and 13
                // always fail here, while any other value, such as 0, passes. For example, Gender
                // 1 on body 2 sets bError.
                if (pitem.Gender == 1)//男性
                {
                    if (bBodyIdx != 1 && bBodyIdx != 3)
                    {
                        bError = 1;
                    }
                }
                else if (pitem.Gender == 2)//女角
                {
                    if (bBodyIdx != 2 && bBodyIdx != 4)
                    {
                        bError = 1;
                    }
                }
                else if (pitem.Gender == 4)//人男性
                {
                    if (bBodyIdx != 1)
                    {
                        bError = 1;
                    }
                }
                else if (pitem.Gender == 5)//人女性
                {
                    if (bBodyIdx != 2)
                    {
                        bError = 1;
                    }
                }
                else if (pitem.Gender == 6)//恶魔男性
                {
                    if (bBodyIdx != 3)
                    {
                        bError = 1;
                    }
                }
                else if (pitem.Gender == 7)//恶魔女性
                {
                    if (bBodyIdx != 4)
                    {
                        bError = 1;
                    }
                }
                else if (pitem.Gender == 12)//元素师
                {
                    if (obj.Element != 4)
                    {
                        bError = 1;
                    }
                }
                else if (pitem.Gender == 8 || pitem.Gender == 9 || pitem.Gender == 13)
                {
                    bError = 1;
                }
                // Any item with a nonzero AssignId is refused on the main character, whatever its
                // gender result.
                if (pitem.AssignId != 0)//专用装备
                {
                    bError = 1;
                }
                if (bError != 0)
                {
                    AC_shortMsgForm.showMsg("不适用此装备", 2.0f);
                    return;
                }

                // An item that IsEquipItemId rejects returns with no message and no request. The
                // level is checked a second time, through GetNeedLv, before sending.
                if (DataMgrs.ItemData.IsEquipItemId(obj.Thing[iThingIdx].ID) == true)
                {
                    if (obj.Lv < DataMgrs.ItemData.GetNeedLv(obj.Thing[iThingIdx].ID))
                    {
                        AC_shortMsgForm.showMsg("等级不够,无法装备", 1.5f);
                        return;
                    }
                    WL.GameManager.HumManage.TempAttr.EMAtkEx = obj.EMAtkEx; //回加主角装备附加物攻击力 
                    WL.GameManager.HumManage.TempAttr.EMDefEx = obj.EMDefEx; //回加主角装备附加物防卫力
                    WL.GameManager.HumManage.TempAttr.EAtkEx = obj.EAtkEx;		//回加主角装备附加物攻击力 
                    WL.GameManager.HumManage.TempAttr.EDefEx = obj.EDefEx;
                    WL.GameManager.HumManage.TempAttr.ESpdEx = obj.ESpdEx;
                    WL.GameManager.HumManage.TempAttr.EMHpEx = obj.EMHpEx;
                    WL.GameManager.HumManage.TempAttr.EMSpEx = obj.EMSpEx;

                    //装备属性发生变化,宠物向服务器发消息请求 全属性和  reborn攻击力
                    if (CFightUI.Instance != null)
                    {
                        CFightUI.Instance.SendEquip();
                    }

                    // The payload is only the inventory index; no target slot is chosen here.
                    WL.GameManager.FConnect.SedMessage((byte)E_ClientToServerType.EquipCtsBigId, (byte)E_EquipCtsSmallId.FitEquip, CBaseConnect.ByteToChar((byte)iThingIdx));
                }
                break;


            case 1://FNPC1装备栏位
            case 2://FNPC2装备栏位
            case 3://FNPC3装备栏位
            case 4://FNPC4装备栏位
                byte bIdx;
                // bIdx is the obj.Npc index for UI order 1 to 4, and npcitem is the NPC's data
                // record whose NpcKind the gender rules use.
                bIdx = obj.FindOrderFNpc(UI_ItemForm.currentPlayer);
                npcitem = DataMgrs.NpcData.FindOne(obj.Npc[bIdx].ID);
                // The level check and the gender rules apply only to items with AssignId 0. An
                // item whose AssignId equals this NPC's ID skips every rule in this block.
                if (pitem.AssignId == 0 && obj.Npc[bIdx].Lv < pitem.NeedLV)
                {
                    AC_shortMsgForm.showMsg("等级不足, 无法装备", 2.0f);
                    return;
                }
                bError = 0;
                if (pitem.AssignId == 0)
                {
                    // Genders 0 and 8 pass, 9 and 10 need NpcKind 0, 11 and 13 need NpcKind 1, 12
                    // needs Element 4, and any other value fails. For example, Gender 11 on an
                    // NpcKind 0 NPC sets bError to 1.
                    switch (pitem.Gender)
                    {
                        case 0://男女通用
                        case 8://新人种通用
                            break;
                        case 9://老人种通用
                        case 10://老人种通用
                            if (npcitem.NpcKind != 0)
                            {
                                bError = 1;
                            }
                            break;
                        case 11:
                        case 13:
                            if (npcitem.NpcKind != 1)
                            {
                                bError = 1;
                            }
                            break;
                        case 12:
                            if (obj.Npc[bIdx].Element != 4)
                            {
                                bError = 1;
                            }
                            break;
                        default:
                            bError = 1;
                            break;
                    }

                    // A saddle on an NPC whose NpcKind is not 0 clears any gender error set above.
                    if (DataMgrs.ItemData.IsSaddle(obj.Thing[iThingIdx].ID) != 0 && npcitem.NpcKind != 0)
                        bError = 0;

                    // The mercenary check comes last in this branch, so code 2 replaces any
                    // earlier result. It is not made for assigned items.
                    if (DataMgrs.NpcData.IsMercenary(obj.Npc[bIdx].ID) != 0)//佣兵
                    {
                        bError = 2;
                    }
                }
                else if (pitem.AssignId != obj.Npc[bIdx].ID)
                {
                    //烟火绳索有专用 代码加入到这里
                    if (CheckIsPublicEquip(pitem.ID) == true && CheckPublicEquipToFNpc(pitem.ID, (ushort)obj.Npc[bIdx].ID) == false)
                    {
                        // An item on the public list whose row lists neither this NPC's ID nor its
                        // NewNpcToOldNpc ID is marked unsuitable.
                        bError = 1;
                    }
                    // For an item assigned to another ID, only the rope or sceptre abilities can
                    // pass, and only when AssignId equals the NPC's NewNpcToOldNpc ID. The empty
                    // branch keeps any error from the public check.
                    if (pitem.SpecialAbility == (int)E_SpecialAbility.eRopeSkill || pitem.SpecialAbility == (int)E_SpecialAbility.eSceptreSkill)
                    {
                        if (pitem.AssignId == DataMgrs.NpcData.NewNpcToOldNpc((ushort)obj.Npc[bIdx].ID))
                        {
                            //不包含
                        }
                        else
                        {
                            bError = 1;
                        }
                    }
                    else
                    {
                        bError = 1;
                    }
                }
                if (bError == 2)
                {
                    AC_shortMsgForm.showMsg("无法变更佣兵装备", 2.0f);
                    return;
                }
                else if (bError != 0)
                {
                    AC_shortMsgForm.showMsg("不适用此装备", 2.0f);
                    return;

                }
                // An Elin NPC takes FitType 3 items only when IsNpcElinWeapon accepts them. The
                // new Elin check below works the same way with its own list, and other fit types
                // pass both checks.
                if (Game.Utility.gGameRuleFunc.IsNpcElin((ushort)(obj.Npc[bIdx].ID)))
                {
                    if (pitem.FitType == 3)
                    {
                        if (DataMgrs.ItemData.IsNpcElinWeapon(pitem.ID))
                        {
                            //武器无所谓是否为衷心的,反正将全部存储起来了
                        }
                        else
                        {
                            AC_shortMsgForm.showMsg("不适用此装备", 2.0f);
                            return;
                        }
                    }
                }
                if (Game.Utility.gGameRuleFunc.IsNewNpcElin((ushort)(obj.Npc[bIdx].ID)))
                {
                    if (pitem.FitType == 3)
                    {
                        if (DataMgrs.ItemData.IsNpcNewElinWeaPon(pitem.ID))
                        {
                            //武器无所谓是否为衷心的,反正将全部存储起来了
                        }
                        else
                        {
                            AC_shortMsgForm.showMsg("不适用此装备", 2.0f);
                            return;
                        }
                    }
                }

                // The stall check comes after the item checks, so an unsuitable item is reported
                // before the stall.
                if (obj.Npc[bIdx].isStall)
                {
                    AC_shortMsgForm.showMsg("贩售中，不能更改装备", 2.0f);
                    return;
                }
                // A request is sent only for fit types 1 to 6 and only when the focused
                // character's CanGrow is None; otherwise the method returns silently.
                if (bFitType >= 1 && bFitType <= 6 && UI_ItemForm.FocusHum.CanGrow == E_FollowNpcType.None)
                {
                    // GetRestrict returns a bit mask, and the item is refused when the Pet_Equip
                    // bit is set.
                    if ((DataMgrs.ItemData.GetRestrict(obj.Thing[iThingIdx].ID) & (int)E_ObjRestrictTypeExp.Pet_Equip) == (int)E_ObjRestrictTypeExp.Pet_Equip)
                    {
                        AC_shortMsgForm.showMsg("宠物不可装备", 1.5f);
                        return;
                    }

                    WL.GameManager.HumManage.TempAttr.EMAtkEx = obj.Npc[bIdx].EMAtkEx; //回加主角装备附加物攻击力 
                    WL.GameManager.HumManage.TempAttr.EMDefEx = obj.Npc[bIdx].EMDefEx; //回加主角装备附加物防卫力
                    WL.GameManager.HumManage.TempAttr.EAtkEx = obj.Npc[bIdx].EAtkEx;		//回加主角装备附加物攻击力 
                    WL.GameManager.HumManage.TempAttr.EDefEx = obj.Npc[bIdx].EDefEx;
                    WL.GameManager.HumManage.TempAttr.ESpdEx = obj.Npc[bIdx].ESpdEx;
                    WL.GameManager.HumManage.TempAttr.EMHpEx = obj.Npc[bIdx].EMHpEx;
                    WL.GameManager.HumManage.TempAttr.EMSpEx = obj.Npc[bIdx].EMSpEx;

                    //装备属性发生变化,宠物向服务器发消息请求 全属性和  reborn攻击力
                    if (CFightUI.Instance != null)
                    {
                        CFightUI.Instance.SendEquip();
                    }

                    // The payload is the NPC index, then the inventory index.
                    WL.GameManager.FConnect.SedMessage((byte)E_ClientToServerType.EquipCtsBigId, (byte)E_EquipCtsSmallId.FitEquipToNpcByIndex, CBaseConnect.ByteToChar(bIdx) + CBaseConnect.ByteToChar((byte)iThingIdx));
                }
                break;
        }
    }

    //检查是不是公用装备.这里暂时只写了烟火绳索
    public bool CheckIsPublicEquip(ushort wItemID)
    {
        // Only row 1 of gRoleConst.PublicEquipToFNpc is read, and its column 0 holds the item ID.
        // An item whose record has ID 0 gives false, and any exception is swallowed and also gives
        // false.
        bool Result = false;
        try
        {
            COneItemData pItem = DataMgrs.ItemData.GetOneItem(wItemID);
            if (pItem.ID == 0)
            {
                return Result;
            }
            // The loop runs once, with i equal to 1.
            for (int i = 1; i <= 1; ++i)
            {
                if (wItemID == gRoleConst.PublicEquipToFNpc[i, 0])
                {
                    Result = true;
                    return Result;
                }
            }
        }
        catch
        {

        }
        return Result;
    }

    //检查公用装备对于宠物的归属
    public bool CheckPublicEquipToFNpc(ushort wItemID, ushort wNpcID)
    {
        // Returns true when the item is the row 1 item and the NPC matches column 1 or 2 of that
        // row. For example, a new NPC ID that maps through NewNpcToOldNpc to the column 2 value
        // passes on the second comparison when j is 2. An item ID 0 record or any exception gives
        // false.
        bool Result = false;
        ushort iNewNPCID;
        try
        {
            COneItemData pItem = DataMgrs.ItemData.GetOneItem(wItemID);
            if (pItem.ID == 0)
            {
                return Result;
            }
            for (int i = 1; i <= 1; ++i)
            {
                if (wItemID == gRoleConst.PublicEquipToFNpc[i, 0])
                {
                    for (int j = 1; j <= 2; ++j)
                    {
                        // Each column is compared first with the ID as given, then with its old ID
                        // from NewNpcToOldNpc.
                        iNewNPCID = (ushort)(wNpcID);
                        if (iNewNPCID == gRoleConst.PublicEquipToFNpc[i, j])
                        {
                            Result = true;
                            return Result;
                        }
                        iNewNPCID = DataMgrs.NpcData.NewNpcToOldNpc((ushort)wNpcID);
                        if (iNewNPCID == gRoleConst.PublicEquipToFNpc[i, j])
                        {
                            Result = true;
                            return Result;
                        }
                    }
                }
            }
        }
        catch
        {

        }
        return Result;
    }
}
