/*
 * Manages a pet revival dialog driven by server events. A list packet turns grow keys into NPC IDs
 * kept in AllPetInfoList, and single IDs can later be removed from it. Opening the form works out
 * the page count and shows up to six names per page in a talk form whose callbacks page back and
 * forth or pick a pet. Picking shows a star cost for confirmation, and confirming recomputes that
 * cost, checks the player's item count and sends a reborn request with the NPC ID.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Data;
using Game.Type;
using Game.Connect;
using Game.Const;
using Game.Utility;
using Game.Logic;

public class CPetRebornManager : MonoBehaviour
{
    /// <summary>
    /// RevRebornList fills in only Id; the other fields keep their default values.
    /// </summary>
    public struct rRebornPetInfo
    {
        public ushort Id;
        public int MaxHp;
        public int MaxSp;
        public byte Lv;
        public byte Faith;
    }

    List<rRebornPetInfo> AllPetInfoList = new List<rRebornPetInfo>();
    private byte m_byRebornPetIdx = 0;
    private List<string> m_NpcName = new List<string>();
    private List<int> m_NpcNameIndex = new List<int>();
    private const byte C_NameCountPerPage = 6;//每一頁顯示的數量
    private int m_iCurrentPage = 1;//目前第幾頁
    private int m_iTotalPage = 1;//總共有幾頁
    public CPetRebornManager()
    {
    }

    /// <summary>
    /// 複活封包
    /// </summary>
    public void RevServerPacket(string Packet, ref int iPos, byte byKind)
    {
        // Open, SelectedNpc, DoReborn and ShowTalk are accepted but read nothing further from the
        // packet.
        switch (byKind)
        {
            case (byte)E_PetReborn_Event.Open:
                break;
            case (byte)E_PetReborn_Event.SelectedNpc:
                break;
            case (byte)E_PetReborn_Event.DoReborn:
                break;
            case (byte)E_PetReborn_Event.ShowTalk:
                break;
            case (byte)E_PetReborn_Event.DelNpcId:
                RevDelNpcId(Packet, ref iPos);
                break;
            case (byte)E_PetReborn_Event.RebornList:
                RevRebornList(Packet, ref iPos);
                break;
            case (byte)E_PetReborn_Event.OpenRebornForm:
                OpenRebornForm();
                break;
            case (byte)E_PetReborn_Event.PrintPriestTalk:
                ShowPriestTalk();
                break;
        }
    }
    /// <summary>
    /// 移除 "GrowPetRebornKey" 可以復活的npc
    /// </summary>
    /// <param name="Packet"></param>
    /// <param name="iPos"></param>
    private void RevDelNpcId(string Packet, ref int iPos)
    {
        // Removes only the first entry with this Id; an Id not in the list leaves it unchanged.
        ushort Id = CBaseConnect.PacketReadOne<ushort>(Packet, ref iPos);
        int RemoveNum = -1;
        for (int i = 0; i < AllPetInfoList.Count; i++)
        {
            if (AllPetInfoList[i].Id == Id)
            {
                RemoveNum = i;
                break;
            }
        }
        if (RemoveNum < 0)
        {
            return;
        }
        AllPetInfoList.RemoveAt(RemoveNum);   
    }

    /// <summary>
    /// 接收伺服器的 "GrowPetRebornKey" Bitmission
    /// </summary>
    /// <param name="Packet"></param>
    /// <param name="iPos"></param>
    private void RevRebornList(string Packet, ref int iPos)
    {
        // The list is replaced, not merged. Grow keys that map to ID 0 are skipped, so the list
        // can be shorter than ReceiveNum, and ReceiveNum 0 leaves it empty.
        ClearAllPetInfoList();
        byte ReceiveNum = CBaseConnect.PacketReadOne<byte>(Packet, ref iPos);
        byte iNpctId = 0;
        ushort Id = 0;
        for (int iIdx = 1; iIdx <= ReceiveNum; iIdx++)
        {
            iNpctId = CBaseConnect.PacketReadOne<byte>(Packet, ref iPos); //GrowKey ，0~n
            Id = DataMgrs.NpcData.GetGrowKeyToId(iNpctId);
            if (Id > 0)
            {
                rRebornPetInfo RebornPetInfo = new rRebornPetInfo();
                RebornPetInfo.Id = Id;
                AllPetInfoList.Add(RebornPetInfo);
            }
        }
    }

    private void ClearAllPetInfoList()
    {
        AllPetInfoList.Clear();
    }
    private void OpenRebornForm()
    {
        // Each open starts at page 1. For example, 13 entries give (13 - 1) / 6 + 1 = 3 pages, 6
        // give 1 and 7 give 2.
        m_iCurrentPage = 1;
        m_iTotalPage = 1;
        if (AllPetInfoList.Count > 0)
        {
            m_iTotalPage = (AllPetInfoList.Count - 1) / C_NameCountPerPage + 1;
        }

        if (AllPetInfoList.Count > 0)
        {
            SetReBornList();
        }
        else
        {
            UIHandle.Se_TalkMsgFormPlus.showMsg(g_Func.DoNothing(), "目前没有伙伴需要复活", null, false);
        }
    }
    /// <summary>
    /// 顯示可復活寵物列表
    /// </summary>
    private void SetReBornList()
    {
        m_NpcName.Clear();//先清空
        m_NpcNameIndex.Clear();
        // On page 3 of 13 entries, iStart is 12 and iEnd 18 is clamped to 13, so one name is
        // shown. m_NpcNameIndex records each shown name's list index so a selection maps back to
        // AllPetInfoList.
        int iStart = (m_iCurrentPage - 1) * C_NameCountPerPage;//目前第一頁 1-1 = 0,從0開始記
        int iEnd = m_iCurrentPage * C_NameCountPerPage;//目前第一頁 第1個到 1*6 = 第6個
        if (iEnd > AllPetInfoList.Count)
        {//判斷是否超過 數量
            iEnd = AllPetInfoList.Count;
        }
        for (int i = iStart; i < iEnd; i++)
        {
            if (AllPetInfoList[i].Id > 0)
            {
                m_NpcName.Add(DataMgrs.NpcData.GetName(AllPetInfoList[i].Id));
                m_NpcNameIndex.Add(i);
            }
        }
        // Six or fewer entries use the form without paging callbacks; more entries wire DoPrePage
        // and DoNextPage.
        if (AllPetInfoList.Count <= C_NameCountPerPage)
        {
            UIHandle.Se_TalkMsgFormPlus.showMsg(RebornSelectNpc, g_Func.DoNothing(), "请问想为那位伙伴祈祷让他复活？", m_NpcName);
        }
        else
        {
            UIHandle.Se_TalkMsgFormPlus.showMsg(RebornSelectNpc, DoPrePage, g_Func.DoNothing(), DoNextPage, "请问想为那位伙伴祈祷让他复活？", m_NpcName);
        }
    }

    /// <summary>
    /// 往前一個page
    /// </summary>
    private void DoPrePage()
    {
        // At the first or last page the page stays the same, but the list is still redrawn.
        if (m_iCurrentPage > 1)
        {
            m_iCurrentPage--;
        }
        SetReBornList();
    }

    /// <summary>
    /// 往下一個page
    /// </summary>
    private void DoNextPage()
    {
        if (m_iCurrentPage < m_iTotalPage)
        {
            m_iCurrentPage++;
        }
        SetReBornList();
    }
    /// <summary>
    /// 選擇復活的寵物
    /// </summary>
    /// <param name="iIdx"></param>
    private void RebornSelectNpc(int iIdx)
    {
        // iIdx is a position among the names shown on the current page, not a list index; it is
        // mapped back through m_NpcNameIndex and stored as a byte.
        if (iIdx < 0 || iIdx >= m_NpcNameIndex.Count)
        {
            return;
        }
        m_byRebornPetIdx = (byte)m_NpcNameIndex[iIdx];
        COneNpcData ONpcData = DataMgrs.NpcData.FindOne(AllPetInfoList[m_byRebornPetIdx].Id);
        if (ONpcData.ID == 0)
        {
            return;
        }
        if (ONpcData.GrowKey == 0)
        {
            return;
        }
        Cplayer cplayer = WL.InGamePlayer;
        if (!WL.IsObject(cplayer))
        {
            return;
        }
        // FindEmptyFNpc returning 0 means no free pet slot, so the dialog stops with a message.
        if (cplayer.FindEmptyFNpc() == 0) //空出寵物欄位
        {
            UIHandle.AC_shortMsgForm.showMsg("宠物NPC已满", 1);
            return;
        }
        // The cost comes from column 2 of GrowNpcRebornVal at the pet's GrowKey. When the linked
        // mark's bit mission reports 1, the cost is halved, for example 10 becomes 5.
        int iNeedStar = gGameSysConst.GrowNpcRebornVal[ONpcData.GrowKey, 2];
        ushort OldNpcId = DataMgrs.NpcData.OldNpcToNewNpc(ONpcData.ID);
        if (OldNpcId > 0)
        {
            ushort bitID = DataMgrs.MarkData.FindOne(DataMgrs.NpcData.RevDegreeFalg(OldNpcId)).BitID;
            if (bitID > 0)
            {
                byte canUse = (byte)WL.GameManager.HumManage.DetectBitMission(bitID);
                if (canUse == 1)
                {
                    iNeedStar = Mathf.CeilToInt((float)(iNeedStar / 2));
                }
            }
        }
        string strPromt = "为这位伙伴祈祷让他复活需要花费" + iNeedStar.ToString() + "颗星星，请问是否愿意？";
        UIHandle.WarningMsgForm.showMsg(DoChooseNpcReborn, g_Func.DoNothing(), strPromt);
    }

    private void DoChooseNpcReborn()
    {
        // Repeats the lookup and cost calculation from the stored index, so the check below uses
        // the same table and mission test as the prompt.
        COneNpcData ONpcData = DataMgrs.NpcData.FindOne(AllPetInfoList[m_byRebornPetIdx].Id);
        if (ONpcData.ID == 0)
        {
            return;
        }
        if (ONpcData.GrowKey == 0)
        {
            return;
        }
        if (ONpcData.GrowKey >= gGameSysConst.GrowNpcRebornVal.Length)
        {
            return;
        }
        int iNeedStar = gGameSysConst.GrowNpcRebornVal[ONpcData.GrowKey, 2];
        ushort OldNpcId = DataMgrs.NpcData.OldNpcToNewNpc(ONpcData.ID);
        if (OldNpcId > 0)
        {
            ushort bitID = DataMgrs.MarkData.FindOne(DataMgrs.NpcData.RevDegreeFalg(OldNpcId)).BitID;
            if (bitID > 0)
            {
                byte canUse = (byte)WL.GameManager.HumManage.DetectBitMission(bitID);
                if(canUse == 1)
                {
                    iNeedStar = Mathf.CeilToInt((float)(iNeedStar / 2));
                }
            }
        }
        if (iNeedStar <= 0)
        {
            return;
        }
        Cplayer player = WL.InGamePlayer;
        if (!WL.IsObject(player))
        {
            return;
        }
        // Compares the cost with the player's count of item 30025. On a shortfall the selection
        // index is reset to 0 and nothing is sent.
        int iItemQuant = player.GetItemQuant(30025);
        if (iNeedStar > iItemQuant)
        {
            UIHandle.AC_shortMsgForm.showMsg("抱歉，你的星星数不足", 1);
            m_byRebornPetIdx = 0;
            return;
        }
        // Only the NPC ID is packed and sent. AllPetInfoList is left as it is, and RevDelNpcId is
        // what removes an entry.
        string strNpcType = CBaseConnect.WordToChar(ONpcData.ID);
        WL.GameManager.FConnect.SedMessage((byte)E_Behave.NPC, (byte)E_NPC_Action.PetRebornByStar, strNpcType);
    }
    private void ShowPriestTalk()
    {
        // Shows a fixed line in the talk form with no callback action.
        UIHandle.Se_TalkMsgFormPlus.showMsg(g_Func.DoNothing(), "万能的父啊，在#n/#n的祈祷下，请展现神迹吧！", null, false);
    }
}
