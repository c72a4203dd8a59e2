/*
 * Tracks the client side of a pet attribute-upgrade and rebirth flow. It remembers the chosen
 * inventory slot, quantity, attribute kind and follow-NPC slot, and keeps a five-entry table of
 * attribute upgrade values. RevServerPacket reads a sub-kind byte and passes the same packet
 * string and cursor to one handler. That handler reads its fields in a fixed order and then
 * updates the going-to-fight follow NPC, opens or refreshes the pet career form, or shows a short
 * message. CheckNoGrowNpcCondition validates an item slot and pet slot locally, and SetUseItemIdx
 * and ClearUseItemData keep the highlighted inventory grid in step with UseIdx.
 */
using UnityEngine;
using Game.Data;
using Game.Connect;
using Game.Logic;
using Game.Type;
using Game.Utility;
using Game.Const;

public class CPetCareerManager : CBaseManage 
{
    // =========================================================================
    //常數區
    // =========================================================================
    private const byte C_ArrtCount = 5; //有幾個屬性可以升級
    // =========================================================================
    //變數
    // =========================================================================
    /// <summary>
    /// 玩家Npc的第幾個欄位
    /// </summary>
    private byte bFNpcIdx;
    /// <summary>
    /// 使用道具的道具欄位索引值
    /// </summary>
    private byte bItemIdx;
    /// <summary>
    /// 使用道具的道具數量
    /// </summary>
    private byte bQuant;
    /// <summary>
    /// 1:攻，2:防，3:速，4:巫，5:神
    /// </summary>
    private byte bType;
    /// <summary>
    /// 使用過裝備開啓界面
    /// </summary>
    private bool bIsUseItem = false;
    /// <summary>
    ///玩家對象
    /// </summary>
    private Cplayer cplayer = null;
    /// <summary>
    /// 寵物屬性升級值
    /// 1~5，攻防速巫神
    /// </summary>
    private byte[] m_PetUp = new byte[C_ArrtCount];                          //寵物屬性升級值

    public CPetCareerManager()
        : base()
    {

    }

    private Cplayer Player
    {
        get
        {
            // While cplayer is null, each read retries WL.InGamePlayer; the first non-null value
            // is cached and returned on later reads.
            if(cplayer == null)
            {
                cplayer = WL.InGamePlayer;
            }

            return cplayer;
        }
    }
    /// <summary>
    /// 玩家Npc的第幾個欄位
    /// </summary>
    public byte FNpcIdx
    {
        get { return bFNpcIdx; }
        // Written only by RevEveData, RevUseItem and ClearUseItemData, which keeps the chosen pet
        // slot tied to server events.
        private set { bFNpcIdx = value; }
    }
    /// <summary>
    /// 使用道具的道具欄位索引值
    /// </summary>
    public byte UseIdx
    {
        get { return bItemIdx; }
        // Only SetUseItemIdx and ClearUseItemData change it, and both also update the grid
        // highlight, so the highlighted slot and UseIdx move together.
        private set { bItemIdx = value; }
    }
    /// <summary>
    /// 使用道具的道具數量
    /// </summary>
    public byte UseQuant
    {
        get { return bQuant; }
        set { bQuant = value; }
    }
    /// <summary>
    /// 1:攻，2:防，3:速，4:巫，5:神
    /// </summary>
    public byte UseType
    {
        get { return bType; }
        set { bType = value; }
    }
    /// <summary>
    /// 使用過裝備開啓界面
    /// </summary>
    public bool IsUseItem
    {
        get { return bIsUseItem; }
        set { bIsUseItem = value; }
    }

    /// <summary>
    /// 取得能力值
    /// </summary>
    /// <param name="iKind"></param>
    /// <returns></returns>
    public byte GetAttrVal(int iKind)
    {
        // The index is zero-based here, so only 0 to 4 read m_PetUp; for example 5 or -1 returns 0
        // instead of throwing.
        if (iKind < 0 || iKind >= C_ArrtCount) return 0;

        return m_PetUp[iKind];
    }

    /// <summary>
    /// 接收伺服器回傳封包
    /// </summary>
    /// <param name="Packet"></param>
    /// <param name="iPos"></param>
    public void RevServerPacket(string Packet, ref int iPos)
    {
        // The sub-kind byte is consumed first, and each handler continues reading from iPos; an
        // unmatched kind reads nothing further.
        byte byKind = CBaseConnect.PacketReadOne<byte>(Packet, ref iPos);

        switch (byKind)
        {
            case (byte)E_PetCareer_Kind.PetInfo:
                RevData(Packet, ref iPos);
                break;
            case (byte)E_PetCareer_Kind.Event:
                RevEveData(Packet, ref iPos);
                break;
            case (byte)E_PetCareer_Kind.UpdataNpc:
                UpdataNpc(Packet, ref iPos);
                break;
            case (byte)E_PetCareer_Kind.UseItem:
                RevUseItem(Packet, ref iPos);
                break;
            case (byte)E_PetCareer_Kind.NotUse:
                RevNotUse();
                // The rejection results put the selected inventory grid back to Normal; the 1 to
                // Packag_50 range skips slot 0, which ClearUseItemData treats as no selection.
                if (UseIdx > 0 && UseIdx <= (byte)E_PackageIndex.Packag_50)
                {
                    UIHandle.UI_ItemForm.ItemImage[UseIdx].SelectedKind = (byte)E_GridKind.Normal;
                }                
                break;
            case (byte)E_PetCareer_Kind.LvLow:
                RevLvLow();
                if (UseIdx > 0 && UseIdx <= (byte)E_PackageIndex.Packag_50)
                {
                    UIHandle.UI_ItemForm.ItemImage[UseIdx].SelectedKind = (byte)E_GridKind.Normal;
                }                
                break;
            case (byte)E_PetCareer_Kind.HasEqui:
                RevHasEqui();
                if (UseIdx > 0 && UseIdx <= (byte)E_PackageIndex.Packag_50)
                {
                    UIHandle.UI_ItemForm.ItemImage[UseIdx].SelectedKind = (byte)E_GridKind.Normal;
                }                
                break;
            case (byte)E_PetCareer_Kind.UpdataNoGrowNpc:
                UpdataNoGrowNpc(Packet, ref iPos);
                break;
            case (byte)E_PetCareer_Kind.NotGoFight:
                // This result only resets the highlight and shows no message.
                if (UseIdx > 0 && UseIdx <= (byte)E_PackageIndex.Packag_50)
                {
                    UIHandle.UI_ItemForm.ItemImage[UseIdx].SelectedKind = (byte)E_GridKind.Normal;
                } 
                break;
        }
    }
    /// <summary>
    /// 讀取npc升級數值表
    /// </summary>
    /// <param name="Packet"></param>
    /// <param name="iPos"></param>
    private void RevData(string Packet, ref int iPos)
    {
        try
        {
            // Reads exactly C_ArrtCount bytes in attribute order; because the catch block is
            // empty, a failing read leaves the entries read before it updated and the rest
            // unchanged.
            for (int iIdx = 0; iIdx < C_ArrtCount; iIdx++)
            {
                m_PetUp[iIdx] = CBaseConnect.PacketReadOne<byte>(Packet, ref iPos);
            }

            // The form is refreshed only while visible, so a hidden form picks up m_PetUp on its
            // own when shown.
            if (WL.IsObject(UIHandle.PetCareerForm) && UIHandle.PetCareerForm.GetVisible())
            {
                UIHandle.PetCareerForm.SetAttrInfo((byte)E_AttrForm_Kind.PetUpAttr, true);
            }
        }
        catch
        {

        }
    }
    /// <summary>
    /// 接收封包
    /// 不同事件
    /// </summary>
    /// <param name="Packet"></param>
    /// <param name="iPos"></param>
    private void RevEveData(string Packet, ref int iPos)
    {
        // Marks that the form was opened without an item, the opposite of RevUseItem, and points
        // FNpcIdx at the going-to-fight NPC, or 0 if there is none.
        IsUseItem = false;
        if (null == Player)
        {
            return;
        }

        FNpcIdx = WL.IsObject(Player.GoFightNpc) ? (byte)Player.GoFightNpc.Index : (byte)0;
        // Only Info and HasEquip are handled; any other event byte is read and ignored.
        byte byEveKind = CBaseConnect.PacketReadOne<byte>(Packet, ref iPos);

        switch (byEveKind)
        {
            case (byte)E_PetCareer_Event.Info:
                {
                    if (WL.IsObject(UIHandle.PetCareerForm))
                    {
                        UIHandle.PetCareerForm.Appear();
                    }
                }
                break;
            case (byte)E_PetCareer_Event.HasEquip:
                {
                    UIHandle.AC_shortMsgForm.showMsg("宠物装备尚未卸下无法进行转生", 1);
                }
                break;
        }
    }
    /// <summary>
    /// 更新寵物
    /// </summary>
    /// <param name="Packet"></param>
    /// <param name="iPos"></param>
    private void UpdataNpc(string Packet, ref int iPos)
    {
        int idx = 0;                                            //返回數組
        int iNpcFlodIdx = 0;
        string strMovie = string.Empty;                         //返回影片
        if (null == Player)
        {
            return;
        }
        if (!WL.IsObject(Player.GoFightNpc))
        {
            return;
        }
        // The layout is an old ID (int), a new ID (int), then the stat block. The old ID is read
        // only to move the cursor, and any return before the stat reads leaves those fields
        // unread.
        int iOldNpcID = CBaseConnect.PacketReadOne<int>(Packet, ref iPos);       //舊NPC
        int iID = CBaseConnect.PacketReadOne<int>(Packet, ref iPos);             //NPC ID
        // Scans PetArray rows GrowPet_1 to GrowPet_22 for the row whose NewID equals iID. That
        // row's OldID becomes idx, and its Movie number becomes strMovie when nonzero. If no row
        // matches, idx stays 0 and the method returns.
        for (int i = (int)E_GrowPetKind.GrowPet_1; i <= (int)E_GrowPetKind.GrowPet_22; i++)
        {
            if (iID != gRoleConst.PetArray[i, (int)E_PetArray.NewID])
            {
                continue;
            }
            idx = gRoleConst.PetArray[i, (int)E_PetArray.OldID];
            if ( 0 != gRoleConst.PetArray[i, (int)E_PetArray.Movie])
            {
                strMovie = gRoleConst.PetArray[i, (int)E_PetArray.Movie].ToString();
            }
            break;
        }
        if (idx <= 0)
        {
            return;
        }
        if (null == Player)
        {
            return;
        }
        // Both the going-to-fight NPC and the follow NPC in its slot must still carry the old ID,
        // so the update only lands on the pet being replaced.
        if (Player.GoFightNpc.ID != idx)
        {
            return;
        }
        iNpcFlodIdx = Player.GoFightNpc.Index;
        CFollowNpc flollwNpc = Player.GetFollowNpc((byte)iNpcFlodIdx);
        if (!WL.IsObject(flollwNpc))
        {
            return;
        }
        if (flollwNpc.ID != idx)
        {
            return;
        }
        // Loaded before the stat reads, so every field assigned below ends with the server's value
        // rather than whatever LoadFromNpcID set.
        flollwNpc.LoadFromNpcID(iID);
        // This faith byte is consumed so that the following reads line up; Faith itself is taken
        // from a later byte, and the read order must match the packet layout exactly.
        byte byFaith = CBaseConnect.PacketReadOne<byte>(Packet, ref iPos);                        //忠誠度
        flollwNpc.Stg = CBaseConnect.PacketReadOne<ushort>(Packet, ref iPos);
        flollwNpc.Con = CBaseConnect.PacketReadOne<ushort>(Packet, ref iPos);
        flollwNpc.Int = CBaseConnect.PacketReadOne<ushort>(Packet, ref iPos);
        flollwNpc.Wis = CBaseConnect.PacketReadOne<ushort>(Packet, ref iPos);
        flollwNpc.Agi = CBaseConnect.PacketReadOne<ushort>(Packet, ref iPos);
        flollwNpc.Lv = CBaseConnect.PacketReadOne<byte>(Packet, ref iPos);
        flollwNpc.Exp = CBaseConnect.PacketReadOne<int>(Packet, ref iPos);
        flollwNpc.Skills[(int)E_BaseSkill.Atk].Lv = CBaseConnect.PacketReadOne<byte>(Packet, ref iPos);
        flollwNpc.Skills[(int)E_BaseSkill.Atk].Exp = CBaseConnect.PacketReadOne<int>(Packet, ref iPos);
        flollwNpc.Skills[(int)E_BaseSkill.Def].Lv = CBaseConnect.PacketReadOne<byte>(Packet, ref iPos);
        flollwNpc.Skills[(int)E_BaseSkill.Def].Exp = CBaseConnect.PacketReadOne<int>(Packet, ref iPos);
        flollwNpc.Skills[(int)E_BaseSkill.Spd].Lv = CBaseConnect.PacketReadOne<byte>(Packet, ref iPos);
        flollwNpc.Skills[(int)E_BaseSkill.Spd].Exp = CBaseConnect.PacketReadOne<int>(Packet, ref iPos);
        flollwNpc.Faith = CBaseConnect.PacketReadOne<byte>(Packet, ref iPos);                     //忠诚度
        flollwNpc.Degree = CBaseConnect.PacketReadOne<byte>(Packet, ref iPos);                    //成就辉煌度
        flollwNpc.PotentialEnergy = CBaseConnect.PacketReadOne<byte>(Packet, ref iPos);           //潜力值
        // Read before ModelingID. If it is nonzero, the App slot is refitted with this ID and
        // keeps the slot's existing damage, element, time, level and modeling values.
        ushort useID = CBaseConnect.PacketReadOne<ushort>(Packet, ref iPos);
        flollwNpc.ModelingID = CBaseConnect.PacketReadOne<ushort>(Packet, ref iPos);              //模型
        if (useID > 0)
        {
            flollwNpc.FitEquip_FNpc(useID,
                flollwNpc.Equips[(byte)E_FNpcEquip.App].Damage,
                flollwNpc.Equips[(byte)E_FNpcEquip.App].Element,
                flollwNpc.Equips[(byte)E_FNpcEquip.App].ElementValue,
                flollwNpc.Equips[(byte)E_FNpcEquip.App].MagicSparId,
                flollwNpc.Equips[(byte)E_FNpcEquip.App].AvailTime,
                flollwNpc.Equips[(byte)E_FNpcEquip.App].BeatLv,
                flollwNpc.Equips[(byte)E_FNpcEquip.App].Differ,
                flollwNpc.Equips[(byte)E_FNpcEquip.App].Modeling,
                flollwNpc.Equips[(byte)E_FNpcEquip.App].SaddleBeatLv,
                flollwNpc.Equips[(byte)E_FNpcEquip.App].EnhanceLv,
                true);
        }
        // Runs after all fields are written so the slot's parameters use the new values;
        // SetGoFightNpc then switches the going-to-fight record to the new ID.
        CFNpcManager.SetFNpcCalParam(iNpcFlodIdx);
        if (null != Player)
        {
            Player.SetGoFightNpc(iID);
        }
        if (!string.IsNullOrEmpty(strMovie))
        {
            WL.GameManager.MovieDataMgr.CallPlayMovie(strMovie, E_MovieState.DebugPlaying);
        }
        // Closing the career form ends the flow once the pet has changed.
        if (WL.IsObject(UIHandle.PetCareerForm) && UIHandle.PetCareerForm.GetVisible())
        {
            UIHandle.PetCareerForm.DoDisappear();
        }
    }
    /// <summary>
    /// 更新寵物無成長鍵道具
    /// </summary>
    /// <param name="Packet"></param>
    /// <param name="iPos"></param>
    private void UpdataNoGrowNpc(string Packet, ref int iPos)
    {
        int idx = 0;                                            //返回數組
        int iNpcFlodIdx = 0;
        string strMovie = string.Empty;                         //返回影片
        if (null == Player)
        {
            return;
        }
        if (!WL.IsObject(Player.GoFightNpc))
        {
            return;
        }
        // The layout differs from UpdataNpc: an old ID (int, only skipped), the expected current
        // ID (ushort), the replacement ID (ushort), then the same stat block.
        int iOldNpcID = CBaseConnect.PacketReadOne<int>(Packet, ref iPos);       //舊NPC
        idx = CBaseConnect.PacketReadOne<ushort>(Packet, ref iPos);
        ushort useID = CBaseConnect.PacketReadOne<ushort>(Packet, ref iPos);
        // No PetArray lookup is done here; the server supplies both the current and replacement
        // IDs directly.
        if (idx <= 0)
        {
            return;
        }
        if (null == Player)
        {
            return;
        }
        if (Player.GoFightNpc.ID != idx)
        {
            return;
        }
        iNpcFlodIdx = Player.GoFightNpc.Index;
        CFollowNpc flollwNpc = Player.GetFollowNpc((byte)iNpcFlodIdx);
        if (!WL.IsObject(flollwNpc))
        {
            return;
        }
        if (flollwNpc.ID != idx)
        {
            return;
        }
        // Loads the replacement ID read above, and the stat fields that follow overwrite its
        // values as in UpdataNpc.
        flollwNpc.LoadFromNpcID(useID);
        byte byFaith = CBaseConnect.PacketReadOne<byte>(Packet, ref iPos);
        flollwNpc.Stg = CBaseConnect.PacketReadOne<ushort>(Packet, ref iPos);
        flollwNpc.Con = CBaseConnect.PacketReadOne<ushort>(Packet, ref iPos);
        flollwNpc.Int = CBaseConnect.PacketReadOne<ushort>(Packet, ref iPos);
        flollwNpc.Wis = CBaseConnect.PacketReadOne<ushort>(Packet, ref iPos);
        flollwNpc.Agi = CBaseConnect.PacketReadOne<ushort>(Packet, ref iPos);
        flollwNpc.Lv = CBaseConnect.PacketReadOne<byte>(Packet, ref iPos);
        flollwNpc.Exp = CBaseConnect.PacketReadOne<int>(Packet, ref iPos);
        flollwNpc.Skills[(int)E_BaseSkill.Atk].Lv = CBaseConnect.PacketReadOne<byte>(Packet, ref iPos);
        flollwNpc.Skills[(int)E_BaseSkill.Atk].Exp = CBaseConnect.PacketReadOne<int>(Packet, ref iPos);
        flollwNpc.Skills[(int)E_BaseSkill.Def].Lv = CBaseConnect.PacketReadOne<byte>(Packet, ref iPos);
        flollwNpc.Skills[(int)E_BaseSkill.Def].Exp = CBaseConnect.PacketReadOne<int>(Packet, ref iPos);
        flollwNpc.Skills[(int)E_BaseSkill.Spd].Lv = CBaseConnect.PacketReadOne<byte>(Packet, ref iPos);
        flollwNpc.Skills[(int)E_BaseSkill.Spd].Exp = CBaseConnect.PacketReadOne<int>(Packet, ref iPos);
        flollwNpc.Faith = CBaseConnect.PacketReadOne<byte>(Packet, ref iPos);
        flollwNpc.Degree = CBaseConnect.PacketReadOne<byte>(Packet, ref iPos);
        flollwNpc.PotentialEnergy = CBaseConnect.PacketReadOne<byte>(Packet, ref iPos);
        // Same refit rule as UpdataNpc: a nonzero ID refits only the App slot's item ID.
        ushort fitEquip = CBaseConnect.PacketReadOne<ushort>(Packet, ref iPos);
        flollwNpc.ModelingID = CBaseConnect.PacketReadOne<ushort>(Packet, ref iPos);
        if (fitEquip > 0)
        {
            flollwNpc.FitEquip_FNpc(fitEquip,
                flollwNpc.Equips[(byte)E_FNpcEquip.App].Damage,
                flollwNpc.Equips[(byte)E_FNpcEquip.App].Element,
                flollwNpc.Equips[(byte)E_FNpcEquip.App].ElementValue,
                flollwNpc.Equips[(byte)E_FNpcEquip.App].MagicSparId,
                flollwNpc.Equips[(byte)E_FNpcEquip.App].AvailTime,
                flollwNpc.Equips[(byte)E_FNpcEquip.App].BeatLv,
                flollwNpc.Equips[(byte)E_FNpcEquip.App].Differ,
                flollwNpc.Equips[(byte)E_FNpcEquip.App].Modeling,
                flollwNpc.Equips[(byte)E_FNpcEquip.App].SaddleBeatLv,
                flollwNpc.Equips[(byte)E_FNpcEquip.App].EnhanceLv,
                true);
        }
        CFNpcManager.SetFNpcCalParam(iNpcFlodIdx);
        if (null != Player)
        {
            // The going-to-fight record is switched to the replacement ID, not to idx.
            Player.SetGoFightNpc(useID);
        }
        if (!string.IsNullOrEmpty(strMovie))
        {
            WL.GameManager.MovieDataMgr.CallPlayMovie(strMovie, E_MovieState.DebugPlaying);
        }
        if (WL.IsObject(UIHandle.PetCareerForm) && UIHandle.PetCareerForm.GetVisible())
        {
            UIHandle.PetCareerForm.DoDisappear();
        }

        // The success message appears only when every check above passed; early returns show
        // nothing.
        string strMsg = "转生成功";
        UIHandle.AC_shortMsgForm.showMsg(strMsg, 1);
    }
    /// <summary>
    /// 道具使用結果
    /// </summary>
    /// <param name="Packet"></param>
    /// <param name="iPos"></param>
    private void RevUseItem(string Packet, ref int iPos)
    {
        // Both bytes are read before any check, so the cursor always advances by two even when the
        // method returns early.
        byte byNpcIndx = CBaseConnect.PacketReadOne<byte>(Packet, ref iPos);
        byte byEveKind = CBaseConnect.PacketReadOne<byte>(Packet, ref iPos);
        string strMsg = string.Empty;
        // Marks that the form was reached by using an item; RevEveData and ClearUseItemData clear
        // it.
        IsUseItem = true;
        if (null == Player)
        {
            return;
        }
        CFollowNpc flowNpc = Player.GetFollowNpc(byNpcIndx);
        if (null == flowNpc)
        {
            return;
        }
        // A slot with ID 0 is empty, so FNpcIdx is updated only after the slot is confirmed to
        // hold an NPC.
        if (flowNpc.ID == 0)
        {
            return;
        }
        FNpcIdx = byNpcIndx;
        switch (byEveKind)
        {
            case (byte)E_PetCareer_Event.Info:
                {
                    if (WL.IsObject(UIHandle.PetCareerForm))
                    {
                        // Info opens the form through the grow-NPC check, while Info_FNpcNoGrowKey
                        // uses the no-grow-key check.
                        UIHandle.PetCareerForm.CheckGrowNpcAndAppear();
                    }
                }
                break;
            case (byte)E_PetCareer_Event.HasEquip:
                {
                    UIHandle.AC_shortMsgForm.showMsg("宠物装备尚未卸下无法进行转生", 1);
                    // Besides the message, the selected item grid is returned to Normal because
                    // the item will not be consumed.
                    UIHandle.UI_ItemForm.ItemImage[UseIdx].SelectedKind = (byte)E_GridKind.Normal;
                }
                break;
            case (byte)E_PetCareer_Event.Info_FNpcNoGrowKey:
                {
                    if (WL.IsObject(UIHandle.PetCareerForm))
                    {
                        UIHandle.PetCareerForm.CheckNoGrowNpcAndAppear();
                    }
                }
                break;
        }
    }
    /// <summary>
    /// 不适用
    /// </summary>
    public void RevNotUse()
    {
        // These message helpers are public, and RevServerPacket and CheckNoGrowNpcCondition share
        // them so the same text appears for the same reason.
        UIHandle.AC_shortMsgForm.showMsg("不适用此道具", 1);
    }
    /// <summary>
    /// 等级不足
    /// </summary>
    public void RevLvLow()
    {
        UIHandle.AC_shortMsgForm.showMsg("等级不足,无法使用", 1);
    }
    /// <summary>
    /// 有装备
    /// </summary>
    public void RevHasEqui()
    {
        UIHandle.AC_shortMsgForm.showMsg("宠物装备尚未卸下无法进行转生", 1);
    }
    /// <summary>
    /// 不是出战的npc
    /// </summary>
    public void RevNotGoFight()
    {
        UIHandle.AC_shortMsgForm.showMsg("需设为出战", 1);
    }
    //清除道具資料
    public void ClearUseItemData()
    {
        // Slot 0 means nothing is highlighted, so only a real slot is reset before all selection
        // state returns to zero or false.
        if(UseIdx != 0)
        {
            UIHandle.UI_ItemForm.ItemImage[UseIdx].SelectedKind = (byte)E_GridKind.Normal;
        }
        UseIdx = 0;
        UseQuant = 0;
        FNpcIdx = 0;
        UseType = 0;
        IsUseItem = false;
    }
    /// <summary>
    /// 檢查npc無成長道具
    /// </summary>
    /// <param name="byUseIdx"></param>
    /// <param name="iNpcAryIdx"></param>
    /// <returns></returns>
    public bool CheckNoGrowNpcCondition(byte byUseIdx, int iNpcAryIdx)
    {
        // Returns true only when every check passes in order; some failures show a message and
        // others return false silently.
        bool check = false;
        if (null == Player)
        {
            return check;
        }
        // Any battle state other than War_None blocks use, and the message is shown at level 2.
        if (Player.War_Style != E_WarType.War_None)
        {
            UIHandle.AC_shortMsgForm.showMsg("战斗中无法使用", 2);
            return check;
        }
        // Valid item slots are 1 to Packag_50; 0 counts as no selection.
        if (byUseIdx == 0 || byUseIdx > (byte)E_PackageIndex.Packag_50)
        {
            RevNotUse();
            return check;
        }
        // The slot must hold an item with a nonzero quantity, be idle per ThingManage, and have
        // spec PetUpTrueLv.
        if (Player.Thing[byUseIdx].ID == 0)
        {
            return check;
        }
        if (Player.Thing[byUseIdx].Quant == 0)
        {
            return check;
        }
        if (!WL.GameManager.ThingManage.ThingIsIdle(byUseIdx))
        {
            return check;
        }
        if (DataMgrs.ItemData.GetSpec(Player.Thing[byUseIdx].ID) != (byte)E_ItemSpec.PetUpTrueLv)
        {
            return check;
        }
        // Pet slots 1 to Num_4 are accepted; for example 0 and 5 both give the not-applicable
        // message.
        if (iNpcAryIdx == 0)
        {
            RevNotUse();
            return check;
        }
        if (iNpcAryIdx > (int)E_FNpcNum.Num_4)
        {
            RevNotUse();
            return check;
        }
        COneItemData itemdata;
        CFollowNpc npcObj = Player.GetFollowNpc((byte)iNpcAryIdx);
        if (null == npcObj)
        {
            return check;
        }
        if (npcObj.ID <= 0)
        {
            return check;
        }
        // A pet whose ID equals the DeliverBado's ID is rejected silently.
        if (null != Player.DeliverBado && Player.DeliverBado.ID == npcObj.ID)
        {
            return check;
        }
        // The item record must exist and name a PresentID that is a known NPC, or the check fails
        // without a message.
        itemdata = DataMgrs.ItemData.GetOneItem(Player.Thing[byUseIdx].ID);
        if (itemdata.ID == 0)
        {
            return check;
        }
        if (itemdata.PresentID == 0)
        {
            return check;
        }
        if (DataMgrs.NpcData.FindOne(itemdata.PresentID).ID == 0)
        {
            return check;
        }
        // The item only works for the NPC ID it is assigned to.
        if (itemdata.AssignId != npcObj.ID)
        {
            RevNotUse();
            return check;
        }
        // Any NPC with a grow key greater than 0 fails here, so this check only passes pets
        // without one.
        if (DataMgrs.NpcData.GetGrowKey(npcObj.ID) > 0)
        {
            RevNotUse();
            return check;
        }
        // TrueLv 99 gets the level-too-low message, while 100 passes.
        if (npcObj.GetAttr(E_AttrKind.TrueLv) < 100)
        {
            RevLvLow();
            return check;
        }
        // Walks Equips across the HumEquip range, and any slot holding an item with ID above 0
        // blocks use.
        for (int i = (int)HumEquip.equBegin; i <= (int)HumEquip.equEnd; i++)
        {
            if (null != npcObj.Equips[i] && npcObj.Equips[i].ID > 0)
            {
                RevHasEqui();
                return check;
            }
        }

        return true;//可以繼續使用達人丹
    }
    /// <summary>
    /// 設定道具對象資料
    /// 有使用通知道具使用中
    /// </summary>
    /// <param name="byNewIdx"></param>
    public void SetUseItemIdx(byte byNewIdx)
    {
        //先取得原本是哪一個按鈕有被按有改動道具欄位的顏色
        byte byOldIdx = UseIdx;
        // The previous slot, even 0, is reset before the new one gets Work2, so the highlight
        // moves rather than accumulates; passing 0 just clears it.
        UIHandle.UI_ItemForm.ItemImage[byOldIdx].SelectedKind = (byte)E_GridKind.Normal;
        if (byNewIdx != 0)
        {
            UIHandle.UI_ItemForm.ItemImage[byNewIdx].SelectedKind = (byte)E_GridKind.Work2;
        }
        UseIdx = byNewIdx;//新道具對象資料
    }
    /// <summary>
    /// 登出
    /// </summary>
    public override void ResetOnLogout()
    {

    }
}
