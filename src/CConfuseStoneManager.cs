/*
 * Tracks one item-enhancement session and applies the server's enhancement results to the local
 * player's items. RevPacketFromGS sends type 1 to RevResult for inventory items and type 5 to
 * ResultOnEquipedEquipment for equipment worn by the player or a following NPC. Both write the
 * returned SparID onto the item, compare the new level with m_byPreLv to play a success sound or
 * show a failure message, refresh the form's effect if it is visible, and then store the new level
 * as the next baseline. SetPreLv sets that baseline directly; Clear and ResetOnLogout reset the
 * whole session.
 */
using Game.Type;
using UnityEngine;


//---------------------------------------------------------------------------
public class CConfuseStoneManager : CBaseManage
{
    private const string C_SuccessSound = "SEB0300";
    private byte m_byEnhanceItemIdx;
    /// <summary>
    /// Level before the latest result; each result is compared with it and then replaces it.
    /// </summary>
    private byte m_byPreLv;
    public E_OpenItemStengthenKind OpenFormKind = E_OpenItemStengthenKind.None;
    private byte m_byEquipedGridIdx;        //玩家强化装备栏的列号
    private byte m_byEquipedFNpcIdx;        //玩家强化装备栏的跟随npc索引
    private byte m_byThingGridIdx;

    public byte mbyEnhanceItemIdx
    {
        get { return m_byEnhanceItemIdx; }
        set { m_byEnhanceItemIdx = value; }
    }

    public byte mbyEquipedGridIdx
    {
        get { return m_byEquipedGridIdx; }
        set { m_byEquipedGridIdx = value; }
    }

    public byte mbyEquipedFNpcIdx
    {
        get { return m_byEquipedFNpcIdx; }
        set { m_byEquipedFNpcIdx = value; }
    }

    public byte mbyThingGridIdx
    {
        get { return m_byThingGridIdx; }
        set { m_byThingGridIdx = value; }
    }


    //---------------------------------------------------------------------------
    public void RevPacketFromGS(string strPacket, ref int iPos)
    {
        // iPos is not reset here, so reading starts at the position the caller passes in.
        byte type = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        switch (type)
        {
            case 1:
                {
                    RevResult(strPacket, ref iPos);
                }
                break;
            case 5:
                {
                    ResultOnEquipedEquipment(strPacket, ref iPos);
                }
                break;
            default:
                break;
        }
    }

    //---------------------------------------------------------------------------
    public void Clear()
    {
        mbyEnhanceItemIdx = 0;
        m_byPreLv = 0;
        mbyThingGridIdx = 0;
        mbyEquipedGridIdx = 0;
        mbyEquipedFNpcIdx = 0;
        OpenFormKind = E_OpenItemStengthenKind.None;
    }

    //---------------------------------------------------------------------------
    public override void ResetOnLogout()
    {
        Clear();
    }

    //---------------------------------------------------------------------------
    //收到强化装备栏的物品
    //包格式：强化后等级,装备栏列号,跟随NPC索引,SparID
    private void ResultOnEquipedEquipment(string strPacket, ref int iPos)
    {
        Cplayer _Cplayer = WL.InGamePlayer;
        if (_Cplayer == null)
        {
            return;
        }
        //读取消息
        byte bLv = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        byte byGridIndex = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        byte byFNpcIndex = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        ushort SparID = Game.Connect.CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);

        //修改对应物品的SparID
        if (byFNpcIndex == 0)
        {
            // FNpc index 0 is the player's own equipment and 1 to 4 a following NPC's; any other
            // index skips the SparID update but still gives result feedback.
            _Cplayer.Equip[byGridIndex].MagicSparId = SparID;
        }
        else if (byFNpcIndex > 0 && byFNpcIndex <= 4)
        {
            _Cplayer.Npc[byFNpcIndex].Equips[byGridIndex].MagicSparId = SparID;
        }
        //强化结果提示
        if (bLv > m_byPreLv)
        {
            // For example, with a baseline of 3 a result of 4 plays the sound, and a result of 3
            // or lower shows the failure message.
            WL.PlaySEB(C_SuccessSound);
        }
        else
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("强化失败", 1);
        }
        if (Game.Logic.UIHandle.ConfuseStoneForm != null)
        {
            if (Game.Logic.UIHandle.ConfuseStoneForm.GetVisible())
            {
                Game.Logic.UIHandle.ConfuseStoneForm.FreshFireEffect(bLv, m_byPreLv);
            }
        }
        // Updated after the feedback, so the next result is compared with this level.
        m_byPreLv = bLv;
    }

    //---------------------------------------------------------------------------
    //收到强化的结果
    private void RevResult(string strPacket, ref int iPos)
    {
        Cplayer _Cplayer = WL.InGamePlayer;
        if (_Cplayer == null)
        {
            return;
        }

        byte byNowLevel = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);	//强化后等级
        byte byGridIndex = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);	//强化物品GridIdx
        ushort SparID = Game.Connect.CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);

        // The SparID is written for whatever slot the packet names, even if it is not the slot
        // being enhanced.
        _Cplayer.Thing[byGridIndex].MagicSparId = SparID;
        // Sound, message, effect and baseline change only when the packet's slot matches the
        // tracked enhance slot.
        if (mbyEnhanceItemIdx == byGridIndex)
        {
            if (byNowLevel > m_byPreLv)
            {
                WL.PlaySEB(C_SuccessSound);
            }
            else
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("强化失败", 1);
            }
            if (Game.Logic.UIHandle.ConfuseStoneForm != null)
            {
                if (Game.Logic.UIHandle.ConfuseStoneForm.GetVisible())
                {
                    Game.Logic.UIHandle.ConfuseStoneForm.FreshFireEffect(byNowLevel, m_byPreLv);
                }
            }
            m_byPreLv = byNowLevel;
        }
    }

    //---------------------------------------------------------------------------
    public void SetPreLv(byte byLv)
    {
        m_byPreLv = byLv;
    }

}
