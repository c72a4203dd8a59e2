/*
 * Keeps the client-side list of pets held at the inn and the messages that move pets between the
 * inn and the player's follower slots. CINNFNpc is one inn pet record, and CINNManager holds two
 * arrays of 11 records: the live inn list and a backup list. Server packets fill the live list
 * (RevInitINNFNpc), remove entries from it (DelINNFNpc, which copies to the backup first) or fill
 * it from a follower (SaveINNFNpc). Other packets write inn data back into a follower in
 * WL.InGamePlayer.Npc. GetPet, SavePet and SwapPet check slot space and pet eligibility locally
 * before sending the request.
 */
using System;
using UnityEngine;

/// <summary>
/// Holds a flat copy of a pet's stats, name, three skills and equipment IDs while the pet is at the
/// inn. It is created with ScriptableObject.CreateInstance, so Unity runs OnEnable and builds the
/// equipment objects before any field is written.
/// </summary>
public class CINNFNpc : Game.Type.CBaseClientObj
{
    public UInt16 ID;
    public string Name;
    public int HP;
    public UInt16 SP;
    public UInt16 Stg;
    public UInt16 Con;
    public UInt16 Int;
    public UInt16 Wis;
    public UInt16 Agi;
    public Byte Lv;
    public Int32 TExp;
    public UInt16 SkillPot;
    public Byte Died;
    public Byte Faith;
    public Byte CanGrow;
    public Byte SportExp;
    public Byte Degree;
    public Byte PotentialEnergy;
    public UInt16 ModelingID;
    /// <summary>
    /// Skills and equipment are read and copied only at indexes 1..3 and 1..6 everywhere in this
    /// document, so index 0 of each array never carries packet or follower data.
    /// </summary>
    public Game.Type.rdSkillInfo[] Skills = new Game.Type.rdSkillInfo[4];
    public Game.Type.Thing.TEquip[] Equips = new Game.Type.Thing.TEquip[7];

    /// <summary>輸入lv和等階就會根據遊戲中計算Hp漲幅的公式算出該npc擁有的最大hp</summary>
    public int MaxHp { get { return GetMaxHP(); } }
    /// <summary>輸入lv和等階就會根據遊戲中計算Sp漲幅的公式算出該npc擁有的最大Sp</summary>
    public UInt16 MaxSp { get { return GetMaxSP(); } }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Fills all 7 equipment slots, 0..6, with a fresh TEquip initialised for its own slot
        // index. RevInitINNFNpc and CopyData write Equips[i].ID straight away, and they depend on
        // these objects already existing.
        for (int i = 0; i <= 6; i++)
        {
            Equips[i] = ScriptableObject.CreateInstance<Game.Type.Thing.TEquip>();
            Equips[i].DoEquipInit(i);
        }
    }
    
    protected override void OnDestroy()
    {
        // Releases the equipment objects created in OnEnable, then drops the array before the base
        // teardown runs.
        Game.Utility.g_Func.gDeleteThings(Equips);
        Equips = null;
        base.OnDestroy();
    }

    /// <summary>
    /// 把npc欄位清除功能放這邊，可以減少被清掉或是抓錯欄位數的機率
    /// </summary>
    public void Clear()
    {
        // Resets the record to an empty slot rather than destroying it. Callers treat ID 0 as
        // "slot free", so CheckInnNPCEmpty counts the slot as free again once this runs.
        ID = 0;
        Name = String.Empty;
        HP = 0;
        SP = 0;
        Stg = 0;
        Con = 0;
        Int = 0;
        Wis = 0;
        Agi = 0;
        Lv = 0;
        TExp = 0;
        SkillPot = 0;
        Died = 0;
        Faith = 0;
        CanGrow = 0;
        SportExp = 0;
        Degree = 0;
        PotentialEnergy = 0;
        ModelingID = 0;

        // Clears all skill and equipment entries, including index 0, although the copy and parse
        // loops never fill that index.
        for (int i = 0; i < Skills.Length; i++)
        {
            Skills[i].Clear();
        }

        for (int i = 0; i < Equips.Length; i++)
        {
            Equips[i].Clear();
        }
    }
    /// <summary>
    /// Copies every scalar field from another record, then the skills at 1..3 as new rdSkillInfo
    /// values. For equipment it copies eight properties of the existing TEquip objects at slots
    /// 1..6 instead of replacing the objects, so this record keeps owning its own equipment.
    /// </summary>
    public void CopyData(CINNFNpc innFnpc)
    {
        ID = innFnpc.ID;
        Name = innFnpc.Name;
        HP = innFnpc.HP;
        SP = innFnpc.SP;
        Stg = innFnpc.Stg;
        Con = innFnpc.Con;
        Int = innFnpc.Int;
        Wis = innFnpc.Wis;
        Agi = innFnpc.Agi;
        Lv = innFnpc.Lv;
        TExp = innFnpc.TExp;
        SkillPot = innFnpc.SkillPot;
        Died = innFnpc.Died;
        Faith = innFnpc.Faith;
        CanGrow = innFnpc.CanGrow;
        SportExp = innFnpc.SportExp;
        Degree = innFnpc.Degree;
        PotentialEnergy = innFnpc.PotentialEnergy;
        ModelingID = innFnpc.ModelingID;

        for (int i = 1; i <= 3; i++)
        {
            Skills[i] = new Game.Type.rdSkillInfo(innFnpc.Skills[i].Lv, innFnpc.Skills[i].Exp);
        }
        for (int i = 1; i <= 6; i++)
        {
            Equips[i].ID = innFnpc.Equips[i].ID;
            Equips[i].Damage = innFnpc.Equips[i].Damage;
            Equips[i].BeatLv = innFnpc.Equips[i].BeatLv;
            Equips[i].Modeling = innFnpc.Equips[i].Modeling;
            Equips[i].SaddleBeatLv = innFnpc.Equips[i].SaddleBeatLv;
            Equips[i].EnhanceLv = innFnpc.Equips[i].EnhanceLv;
            Equips[i].MagicSparId = innFnpc.Equips[i].MagicSparId;
            Equips[i].Durable = innFnpc.Equips[i].Durable;
        }
    }

    /// <summary>
    /// 輸入宠物等級Lv和等階degree算出當前Hp最大值
    /// </summary>
    /// <returns></returns>
    private int GetMaxHP()
    {
        // Both maxima first turn level and degree into an effective level with CalcTrueLv, then
        // apply the game formula to Con for HP and to Wis for SP. The last three arguments are
        // passed as zero. Neither value is stored, so each read of MaxHp or MaxSp recalculates it.
        int trueLv = Game.Utility.gGameRuleFunc.CalcTrueLv(Lv, Degree);
        return Game.Utility.gGameRuleFunc.CalcMaxHp(trueLv, Con, 0, 0, 0);
    }

    /// <summary>
    /// 輸入宠物等級Lv和等階degree算出當前Sp最大值
    /// </summary>
    /// <returns></returns>
    private UInt16 GetMaxSP()
    {
        int trueLv = Game.Utility.gGameRuleFunc.CalcTrueLv(Lv, Degree);
        // The SP result is cast to UInt16 to match the SP field type.
        return (UInt16)Game.Utility.gGameRuleFunc.CalcMaxSp(trueLv, Wis, 0, 0, 0);
    }
}
public class CINNManager : CBaseManage
{
    /// <summary>
    /// The backup slot at an index keeps a copy of the inn pet that DelINNFNpc last removed from
    /// that index. SavePlayerNpcWithBackUPInnFNpc reads it after the live slot has been cleared.
    /// </summary>
    private CINNFNpc[] m_BackUPInnFNpcList = new CINNFNpc[11];
    /// <summary>
    /// Indexed by the inn slot number that the server sends. Capacity checks count only slots
    /// 1..10, and slots are created lazily, so an entry may be null.
    /// </summary>
    private CINNFNpc[] m_InnFNpcList = new CINNFNpc[11];
    public CINNFNpc[] INNFNpcList { get { return m_InnFNpcList; } }
    void OnDestroy()
    {
        // The null checks use Unity's object truth test, so slots that were never created or are
        // already destroyed are skipped.
        for (int i = 0; i < m_BackUPInnFNpcList.Length; i++)
        {
            if (m_BackUPInnFNpcList[i])
            {
                Game.Utility.g_Func.DestroyAndGC(m_BackUPInnFNpcList[i]);
            }
        }
        for (int i = 0; i < m_InnFNpcList.Length; i++)
        {
            if (m_InnFNpcList[i])
            {
                Game.Utility.g_Func.DestroyAndGC(m_InnFNpcList[i]);
            }
        }
    }
    /// <summary>
    /// Reads inn pet records one after another until the packet position reaches the end of the
    /// string. Each record starts with its slot index byte, and the slot object is created on first
    /// use. The field order here has to match the server exactly: ID, TExp, Lv, HP, SP, Int, Stg,
    /// Con, Agi, Wis, Died, Faith, CanGrow, SkillPot, a length-prefixed name, three skills of level
    /// byte plus exp int, six equipment IDs, then Degree, PotentialEnergy and ModelingID. SportExp
    /// is not in the record, so it keeps its previous value.
    /// </summary>
    public void RevInitINNFNpc(String strPacket, ref int iPos)
    {
        while (iPos < strPacket.Length)
        {
            byte idx = (Byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);

            if (m_InnFNpcList[idx] == null)
            {
                m_InnFNpcList[idx] = ScriptableObject.CreateInstance<CINNFNpc>();
            }
            m_InnFNpcList[idx].ID = (UInt16)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
            m_InnFNpcList[idx].TExp = (Int32)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
            m_InnFNpcList[idx].Lv = (Byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
            m_InnFNpcList[idx].HP = (Int32)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
            m_InnFNpcList[idx].SP = (UInt16)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
            m_InnFNpcList[idx].Int = (UInt16)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
            m_InnFNpcList[idx].Stg = (UInt16)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
            m_InnFNpcList[idx].Con = (UInt16)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
            m_InnFNpcList[idx].Agi = (UInt16)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
            m_InnFNpcList[idx].Wis = (UInt16)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
            m_InnFNpcList[idx].Died = (Byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
            m_InnFNpcList[idx].Faith = (Byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
            m_InnFNpcList[idx].CanGrow = (Byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
            m_InnFNpcList[idx].SkillPot = (UInt16)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);

            // The name is sent as a one-byte length followed by that many bytes, so a name is at
            // most 255 bytes.
            byte len = (Byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
            byte[] NameTemp = Game.Connect.CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, len);
            m_InnFNpcList[idx].Name = Game.Utility.GTransWordsFunc.GetString(NameTemp, true);

            for (int i = 1; i <= 3; i++)
            {
                byte tmpLv = (Byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
                Int32 tmpExp = (Int32)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
                m_InnFNpcList[idx].Skills[i] = new Game.Type.rdSkillInfo(tmpLv, tmpExp);
            }
            for (int i = 1; i <= 6; i++)
            {
                m_InnFNpcList[idx].Equips[i].ID = (UInt16)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
            }
            m_InnFNpcList[idx].Degree = (Byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
            m_InnFNpcList[idx].PotentialEnergy = (Byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
            m_InnFNpcList[idx].ModelingID = (UInt16)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
        }

    }
    /// <summary>
    /// Asks the server to move the inn pets at the given indexes onto the player. It sends nothing
    /// unless follower slots 1..4 have at least as many free places as there are indexes. The
    /// message is one character per index, sent under 31/2.
    /// </summary>
    public void GetPet(byte[] byidx)
    {
        if (byidx == null || byidx.Length == 0)
            return;

        if (!CheckFNpcEmpty(byidx))
            return;

        String SendMessage = String.Empty;

        for (int i = 0; i < byidx.Length; i++)
            SendMessage += Game.Connect.CBaseConnect.ByteToChar(byidx[i]);


        WL.GameManager.FConnect.SedMessage(31, 2, SendMessage);
    }
    /// <summary>
    /// Asks the server to store the given follower pets at the inn under 31/3. The inn must have
    /// enough free slots, and every listed follower must pass CheckFNPC, before anything is sent.
    /// </summary>
    public void SavePet(byte[] byidx)
    {
        if (byidx == null || byidx.Length == 0)
            return;

        if (!CheckInnNPCEmpty(byidx))
            return;
        if (!CheckFNPC(byidx))
            return;
        String SendMessage = String.Empty;

        for (int i = 0; i < byidx.Length; i++)
            SendMessage += Game.Connect.CBaseConnect.ByteToChar(byidx[i]);

        WL.GameManager.FConnect.SedMessage(31, 3, SendMessage);

    }
    /// <summary>
    /// Builds a length-prefixed list of follower indexes followed by a length-prefixed list of inn
    /// indexes. For example, playerIdx {2} and innIdx {5,7} produce the characters for 1, 2, 2, 5,
    /// 7. It is sent under 31/4 only after the listed followers pass CheckFNPC.
    /// </summary>
    public void SwapPet(byte[] innIdx, byte[] playerIdx)
    {
        if (innIdx.Length != playerIdx.Length && !CheckSwapEmpty(innIdx, playerIdx))
            return;

        if (!CheckFNPC(playerIdx))
            return;

        String SendMessage_Player = String.Empty;
        String SendMessage_Inn = String.Empty;
        for (int i = 0; i < playerIdx.Length; i++)
            SendMessage_Player += Game.Connect.CBaseConnect.ByteToChar(playerIdx[i]);

        for (int i = 0; i < innIdx.Length; i++)
            SendMessage_Inn += Game.Connect.CBaseConnect.ByteToChar(innIdx[i]);

        WL.GameManager.FConnect.SedMessage(31, 4, Game.Connect.CBaseConnect.ByteToChar((byte)playerIdx.Length) + SendMessage_Player + Game.Connect.CBaseConnect.ByteToChar((byte)innIdx.Length) + SendMessage_Inn);
    }
    /// <summary>
    /// Server reply that writes the live inn record at the given inn index into the given follower
    /// slot.
    /// </summary>
    public void SavePlayerFNpc(string strPacket, ref int iPos)
    {
        byte innIdx = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
        byte playerIdx = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);

        SavePlayerNpcWithInnFNPCStruct(m_InnFNpcList[innIdx], playerIdx);
    }

    /// <summary>
    /// 備份後刪掉酒吧裡的寵物，因為此指令是由server通知client要將某隻寵物要從旅舍列表中刪除
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    public void DelINNFNpc(string strPacket, ref int iPos)
    {
        byte innFIdx = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
        // An inn slot whose ID is already 0 holds no pet, so it is not backed up and the existing
        // backup stays as it is.
        if (m_InnFNpcList[innFIdx].ID == 0) return;

        if (m_BackUPInnFNpcList[innFIdx] == null)
            m_BackUPInnFNpcList[innFIdx] = ScriptableObject.CreateInstance<CINNFNpc>();

        // The copy has to happen before Clear. If the order were reversed, the backup would hold
        // an empty record and the later restore into a follower would silently do nothing.
        m_BackUPInnFNpcList[innFIdx].CopyData(m_InnFNpcList[innFIdx]);
        m_InnFNpcList[innFIdx].Clear();
    }

    /// <summary>
    /// 收到指令後直接save酒吧裡的某隻寵物
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    public void SaveINNFNpc(string strPacket, ref int iPos)
    {
        byte innFIdx = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
        byte playerNpcIdx = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);

        // A follower slot that is missing or empty is not copied, and the inn slot is left
        // unchanged.
        if (WL.InGamePlayer.Npc[playerNpcIdx] == null) return;
        if (WL.InGamePlayer.Npc[playerNpcIdx].ID == 0) return;

        if (m_InnFNpcList[innFIdx] == null)
            m_InnFNpcList[innFIdx] = ScriptableObject.CreateInstance<CINNFNpc>();

        // Copies the follower's fields into the inn record, narrowing several of them to the inn
        // record's smaller types. Skills at 1..3 are copied as new values, but only the IDs of
        // equipment 1..6 are copied, not the other equipment properties.
        m_InnFNpcList[innFIdx].ID = (UInt16)WL.InGamePlayer.Npc[playerNpcIdx].ID;
        m_InnFNpcList[innFIdx].Name = WL.InGamePlayer.Npc[playerNpcIdx].Name;
        m_InnFNpcList[innFIdx].HP = WL.InGamePlayer.Npc[playerNpcIdx].HP;
        m_InnFNpcList[innFIdx].SP = (UInt16)WL.InGamePlayer.Npc[playerNpcIdx].SP;
        m_InnFNpcList[innFIdx].Int = WL.InGamePlayer.Npc[playerNpcIdx].Int;
        m_InnFNpcList[innFIdx].Stg = WL.InGamePlayer.Npc[playerNpcIdx].Stg;
        m_InnFNpcList[innFIdx].Con = WL.InGamePlayer.Npc[playerNpcIdx].Con;
        m_InnFNpcList[innFIdx].Agi = WL.InGamePlayer.Npc[playerNpcIdx].Agi;
        m_InnFNpcList[innFIdx].Wis = WL.InGamePlayer.Npc[playerNpcIdx].Wis;
        m_InnFNpcList[innFIdx].Lv = WL.InGamePlayer.Npc[playerNpcIdx].Lv;
        m_InnFNpcList[innFIdx].TExp = WL.InGamePlayer.Npc[playerNpcIdx].Exp;
        m_InnFNpcList[innFIdx].Died = WL.InGamePlayer.Npc[playerNpcIdx].Die;
        m_InnFNpcList[innFIdx].Faith = WL.InGamePlayer.Npc[playerNpcIdx].Faith;
        m_InnFNpcList[innFIdx].CanGrow = (Byte)WL.InGamePlayer.Npc[playerNpcIdx].CanGrow;
        m_InnFNpcList[innFIdx].SkillPot = WL.InGamePlayer.Npc[playerNpcIdx].SkillPot;
        m_InnFNpcList[innFIdx].SportExp = WL.InGamePlayer.Npc[playerNpcIdx].SportExp;
        m_InnFNpcList[innFIdx].Degree = (Byte)WL.InGamePlayer.Npc[playerNpcIdx].Degree;
        m_InnFNpcList[innFIdx].PotentialEnergy = (Byte)WL.InGamePlayer.Npc[playerNpcIdx].PotentialEnergy;
        m_InnFNpcList[innFIdx].ModelingID = WL.InGamePlayer.Npc[playerNpcIdx].ModelingID;

        for (int i = 1; i <= 3; i++)
        {
            m_InnFNpcList[innFIdx].Skills[i] = new Game.Type.rdSkillInfo(WL.InGamePlayer.Npc[playerNpcIdx].Skills[i].Lv, WL.InGamePlayer.Npc[playerNpcIdx].Skills[i].Exp);
        }
        for (int i = 1; i <= 6; i++)
        {
            m_InnFNpcList[innFIdx].Equips[i].ID = WL.InGamePlayer.Npc[playerNpcIdx].Equips[i].ID;
        }
    }
    /// <summary>
    /// Restores from the backup list instead of the live list. It relies on DelINNFNpc having
    /// stored that inn index earlier; if the backup slot is still null, nothing is written.
    /// </summary>
    public void SavePlayerNpcWithBackUPInnFNpc(string strPacket, ref int iPos)
    {
        byte innFIdx = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
        byte playerNpcIdx = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);

        SavePlayerNpcWithInnFNPCStruct(m_BackUPInnFNpcList[innFIdx], playerNpcIdx);
    }
    /// <summary>
    /// Overwrites an existing follower with an inn record. It stops if the record is null or has ID
    /// 0, if NpcData has no entry for that ID, or if the follower slot is empty. The follower's own
    /// ID is not changed. Skills are not copied, and from the equipment only IDs 1..6 are copied.
    /// </summary>
    private void SavePlayerNpcWithInnFNPCStruct(CINNFNpc innFnpc, byte byFidx)
    {
        if (innFnpc == null)
            return;
        if (innFnpc.ID == 0)
            return;

        var npcData = Game.Data.DataMgrs.NpcData.FindOne(innFnpc.ID);

        if (npcData.ID == 0)
            return;

        CFollowNpc NPC = WL.InGamePlayer.Npc[byFidx];
        if (NPC == null || NPC.ID == 0)
            return;

        NPC.Name = innFnpc.Name;
        NPC.HP = innFnpc.HP;
        NPC.SP = innFnpc.SP;
        NPC.Int = innFnpc.Int;
        NPC.Stg = innFnpc.Stg;
        NPC.Con = innFnpc.Con;
        NPC.Agi = innFnpc.Agi;
        NPC.Wis = innFnpc.Wis;
        NPC.Lv = innFnpc.Lv;
        NPC.Exp = innFnpc.TExp;
        NPC.Die = innFnpc.Died;
        NPC.Faith = innFnpc.Faith;
        NPC.CanGrow = (Game.Type.E_FollowNpcType)innFnpc.CanGrow;
        NPC.SkillPot = innFnpc.SkillPot;
        NPC.SportExp = innFnpc.SportExp;
        NPC.Degree = innFnpc.Degree;
        NPC.PotentialEnergy = innFnpc.PotentialEnergy;
        // This runs after Lv, Con, Wis and Degree have all been assigned, so the recalculated
        // maxima use the restored stats. Moving it earlier would compute them from the follower's
        // old values.
        NPC.CalcMaxHpSp();
        NPC.ModelingID = innFnpc.ModelingID;

        for (int i = 1; i <= 6; i++)
        {
            NPC.Equips[i].ID = innFnpc.Equips[i].ID;
        }
    }
    /// <summary>
    /// Returns false at the first listed follower that cannot be stored: the slot is missing or has
    /// ID 0, it is the pet being ridden, it is on a stall, its CanGrow type is not None, or it is a
    /// mercenary. In the last four cases a short message is shown for 2 seconds before returning.
    /// </summary>
    private bool CheckFNPC(byte[] byidx)
    {
        for (int i = 0; i < byidx.Length; i++)
        {
            CFollowNpc PlayerNpc = WL.InGamePlayer.Npc[byidx[i]];

            if (PlayerNpc == null)
                return false;

            if (PlayerNpc.ID == 0)
                return false;

            if (WL.InGamePlayer.isRiding && PlayerNpc.ID == WL.InGamePlayer.FHorse.ID)
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("骑乘中的宠物不得存放", 2.0f);
                return false;
            }
            if (PlayerNpc.isStall)
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("宠物摆摊贩卖中,无法操作", 2.0f);
                return false;
            }
            if (PlayerNpc.CanGrow != Game.Type.E_FollowNpcType.None)
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("该Npc不得寄放", 2.0f);
                return false;
            }

            if (Game.Data.DataMgrs.NpcData.IsMercenary(PlayerNpc.ID) > 0)
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("佣兵无法储存", 2.0f);
                return false;
            }
        }

        return true;
    }
    /// <summary>
    /// Counts free inn slots 1..10, treating null or ID 0 as free, and checks that the net number
    /// of incoming pets fits. For example, with 8 slots occupied, Empty is 2; a request for 3 pets
    /// with iSwapCount 0 gives 3 &gt; 2, so the message is shown and the check fails.
    /// </summary>
    private bool CheckInnNPCEmpty(byte[] byidx, int iSwapCount = 0)
    {
        int Empty = 0;
        for (int i = 1; i <= 10; i++)
        {
            if (m_InnFNpcList[i] == null || m_InnFNpcList[i].ID == 0)
                Empty++;
        }


        if (byidx.Length - iSwapCount > Empty)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("存放空间不够", 2.0f);
            return false;
        }

        return true;
    }
    /// <summary>
    /// Works like CheckInnNPCEmpty, but counts free follower slots 1..4 on the player.
    /// </summary>
    private bool CheckFNpcEmpty(byte[] byidx, int iSwapCount = 0)
    {
        int Empty = 0;
        for (int i = 1; i <= 4; i++)
        {
            if (WL.InGamePlayer.Npc[i] == null || WL.InGamePlayer.Npc[i].ID == 0)
                Empty++;
        }


        if (byidx.Length - iSwapCount > Empty)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("身上空间不够", 2.0f);
            return false;
        }

        return true;
    }
    /// <summary>
    /// In a swap, only the surplus side needs free space, because the other side's departures free
    /// slots. For example, sending 3 followers for 1 inn pet needs 3 - 1 = 2 free inn slots. Equal
    /// counts pass without any space check.
    /// </summary>
    private bool CheckSwapEmpty(byte[] byInnidx, byte[] byFidx)
    {
        if (byFidx.Length > byInnidx.Length && !CheckInnNPCEmpty(byFidx, byInnidx.Length))
            return false;

        if (byFidx.Length < byInnidx.Length && !CheckFNpcEmpty(byInnidx, byFidx.Length))
            return false;

        return true;
    }
    /// <summary>
    /// 輸入寵物ID，搜尋旅店的寵物欄位，找到ID相同的寵物時會回傳True
    /// </summary>
    /// <param name="iNpcID"></param>
    /// <returns>True=旅店"有"該寵物 / False=旅店"無"該寵物</returns>
    public bool CheckPetExist(int iNpcID)
    {
        bool flag = false;

        if (iNpcID <= 0)
            return flag;

        if (m_InnFNpcList == null)
            return flag;

        // Scans every slot, including 0, and returns true at the first pet whose ID matches.
        // Inputs of zero or below return false straight away, so empty slots with ID 0 can never
        // match.
        for (int i = 0; i < m_InnFNpcList.Length; i++)
        {
            if (m_InnFNpcList[i] != null)
            {
                if (m_InnFNpcList[i].ID == iNpcID)
                    return true;
            }
        }

        return flag;
    }
    public override void ResetOnLogout()
    {
        OnLogOutDo();
    }
    /// <summary>
    /// Empties every existing record in both lists but keeps the objects, so they are reused in the
    /// next session. The objects are destroyed only in OnDestroy.
    /// </summary>
    public void OnLogOutDo()
    {
        for (int i = 0; i < m_BackUPInnFNpcList.Length; i++)
        {
            if (m_BackUPInnFNpcList[i])
            {
                m_BackUPInnFNpcList[i].Clear();
            }
        }
        for (int i = 0; i < m_InnFNpcList.Length; i++)
        {
            if (m_InnFNpcList[i])
            {
                m_InnFNpcList[i].Clear();
            }
        }
    }
}
