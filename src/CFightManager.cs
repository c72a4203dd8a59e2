/*
 * Holds the client-side state of one battle on a 4x4 field and turns server fight packets into
 * that state and into calls on CFightUI. RevStartFight empties every cell, starts the fight and
 * the round timer, fills cells through SetFighter and then loads the fight scene. RevFighterAction
 * and RevNewRound drive each round. Each action played raises a pending-skill counter and
 * RevSkillEnd lowers it. Update returns to the map only once RevFightEnd has set the result flag,
 * that counter is back to zero and the fight scene has finished loading. Outgoing commands all
 * pass through Send under the CS_FIGHTING main type with a subtype byte.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Type;
using Game.Type.Role;
using Game.Connect;

/// <summary>
/// 戰鬥管理: 戰場上 4x4 格 (Col, Row) 的參戰者資料, 戰鬥形式, 倒數時間,
/// 以及送出攻擊, 使用道具, 逃跑等指令.
/// </summary>
public class CFightManager : MonoBehaviour
{
    /// <summary>戰場格數 (Col, Row 各 1 ~ 4, 呼叫端的位置由 1 起算)</summary>
    public const int C_FightGridSize = 4;

    #region 戰鬥指令的子類型 (主類型為 COb.CLIENT_PACKAGE.CS_FIGHTING)
    /// <summary>
    /// Each value is the subtype byte that Send pairs with CS_FIGHTING; Flee and ChooseOver carry
    /// no data after it.
    /// </summary>
    public const byte C_FightKind_Attack = 1;
    public const byte C_FightKind_UseItem = 2;
    public const byte C_FightKind_Flee = 4;
    public const byte C_FightKind_ChooseOver = 5;
    public const byte C_FightKind_RefreshEquip = 6;
    #endregion

    /// <summary>主角的戰爭形式 (War_None 表示不在戰鬥中)</summary>
    public static E_WarType PlayerWarType = E_WarType.War_None;
    /// <summary>戰鬥的服務端形式 (世界PK, 協力戰 ...)</summary>
    public static E_FWSType FFWarType;
    /// <summary>上一場戰鬥的結果 (劇本回報伺服器用)</summary>
    public static byte FightResult;

    /// <summary>
    /// Sized 5x5 so a 1-based position indexes the array directly; index 0 is never written because
    /// every accessor checks InGrid first.
    /// </summary>
    private readonly COneFighterInfo[,] m_aryFighter = new COneFighterInfo[C_FightGridSize + 1, C_FightGridSize + 1];
    /// <summary>各寵物 (NPC ID) 記住的 1 ~ 3 號技能</summary>
    private readonly Dictionary<ushort, ushort[]> m_tFNpcMemSkill = new Dictionary<ushort, ushort[]>();
    /// <summary>主角記住的 1 ~ 3 號技能</summary>
    private readonly ushort[] m_aryMemSkill = new ushort[4];
    /// <summary>各格預設 (自動) 使用的技能</summary>
    private readonly ushort[,] m_aryAutoSkill = new ushort[C_FightGridSize + 1, C_FightGridSize + 1];
    /// <summary>各格寵物的武器</summary>
    private readonly ushort[,] m_aryFNpcWeapon = new ushort[C_FightGridSize + 1, C_FightGridSize + 1];

    /// <summary>
    /// Absolute Time.time at which choosing ends; it is 0 after ChooseOver or logout, which makes
    /// CountDownTime read 0.
    /// </summary>
    private float m_fCountDownEnd;
    /// <summary>
    /// Number of actions received this round whose playback has not ended; Update holds the return
    /// to the map while it is above 0.
    /// </summary>
    private int m_iSkillCount;

    /// <summary>本回合剩餘的選擇秒數</summary>
    public int CountDownTime
    {
        // Rounds the remaining time up and floors it at 0: if the round ends at 30.2 s and
        // Time.time is 25.5, then 4.7 becomes 5; once the end has passed it stays 0.
        get { return Mathf.Max(0, Mathf.CeilToInt(m_fCountDownEnd - Time.time)); }
    }

    /// <summary>戰場背景的場景號</summary>
    public ushort CurrentSceneID { get; private set; }

    /// <summary>已收到戰鬥結果 (等待演出結束)</summary>
    public bool IsRevFightResult;

    /// <summary>本回合已演完的技能數</summary>
    public int SkillCount { get { return m_iSkillCount; } }

    #region 戰場資料

    static bool InGrid(int iCol, int iRow)
    {
        // Positions 1 to 4 are valid on both axes; 0 and anything from 5 up are rejected by every
        // getter and setter that calls this.
        return iCol >= 1 && iCol <= C_FightGridSize && iRow >= 1 && iRow <= C_FightGridSize;
    }

    /// <summary>
    /// 開始一場戰鬥: 記下形式, 背景場景與回合秒數
    /// </summary>
    public void StartFight(E_WarType eWarType, E_FWSType eFWSType, ushort wSceneID, int iChooseSecs)
    {
        PlayerWarType = eWarType;
        FFWarType = eFWSType;
        CurrentSceneID = wSceneID;
        // Cleared so that a result left over from an earlier fight cannot make Update leave this
        // one at once.
        IsRevFightResult = false;
        StartRound(iChooseSecs);
    }

    /// <summary>
    /// 新回合: 重新倒數
    /// </summary>
    public void StartRound(int iChooseSecs)
    {
        m_fCountDownEnd = Time.time + iChooseSecs;
        // The pending-skill count restarts at 0 every round.
        m_iSkillCount = 0;
    }

    /// <summary>
    /// 放入 (或以 null 清除) 一格的參戰者
    /// </summary>
    public void SetFighter(byte byCol, byte byRow, COneFighterInfo cInfo)
    {
        if (!InGrid(byCol, byRow))
        {
            return;
        }
        // The old occupant is destroyed, and this cell's auto skill and weapon are reset to 0,
        // before the new one is placed, so a replacement never inherits them.
        ClearOneFighter(byCol, byRow);
        if (cInfo != null)
        {
            // The fighter records its own position so that SetFightNPC can read it from the
            // object.
            cInfo.Col = byCol;
            cInfo.Row = byRow;
        }
        m_aryFighter[byCol, byRow] = cInfo;
    }

    public COneFighterInfo GetFighterInfo(byte byCol, byte byRow)
    {
        return InGrid(byCol, byRow) ? m_aryFighter[byCol, byRow] : null;
    }

    /// <summary>
    /// 玩家 (或其替身) 的參戰資料
    /// </summary>
    public COneFighterInfo GetPlayerFighterInfo(int iPID)
    {
        // foreach over a 2D array walks each column index and, within it, each row, so if two
        // cells match, the lower column and then the lower row wins; Player and Players entries
        // qualify, pets and NPCs do not.
        foreach (COneFighterInfo cInfo in m_aryFighter)
        {
            if (cInfo != null && cInfo.PID == iPID
                && (cInfo.HumanKind == E_HumKind.Player || cInfo.HumanKind == E_HumKind.Players))
            {
                return cInfo;
            }
        }
        return null;
    }

    public E_HumKind GetFighterHumKind(byte byCol, byte byRow)
    {
        COneFighterInfo cInfo = GetFighterInfo(byCol, byRow);
        return cInfo != null ? cInfo.HumanKind : E_HumKind.None;
    }

    public void ClearOneFighter(byte byCol, byte byRow)
    {
        if (!InGrid(byCol, byRow))
        {
            return;
        }
        if (m_aryFighter[byCol, byRow] != null)
        {
            // The stored fighter is destroyed here, so a COneFighterInfo handed to SetFighter
            // belongs to this grid from then on.
            Game.Utility.g_Func.DestroyAndGC(m_aryFighter[byCol, byRow]);
            m_aryFighter[byCol, byRow] = null;
        }
        // These are reset even when the cell was already empty.
        m_aryAutoSkill[byCol, byRow] = 0;
        m_aryFNpcWeapon[byCol, byRow] = 0;
    }

    public int GetFighterAttr(byte byCol, byte byRow, E_AttrKind eKind)
    {
        COneFighterInfo cInfo = GetFighterInfo(byCol, byRow);
        if (cInfo == null)
        {
            // An empty or out-of-range cell reads as 0 for every attribute, and unlisted kinds
            // also give 0.
            return 0;
        }
        switch (eKind)
        {
            case E_AttrKind.Hp: return cInfo.HP;
            case E_AttrKind.MaxHp: return cInfo.MaxHP;
            case E_AttrKind.Sp: return cInfo.SP;
            case E_AttrKind.MaxSp: return cInfo.MaxSP;
            case E_AttrKind.Lv: return cInfo.LV;
        }
        return 0;
    }

    /// <summary>
    /// 設定參戰者屬性. iValue 為新值, iChange 為本次變化量 (顯示用).
    /// </summary>
    public void SetFighterAttr(byte byCol, byte byRow, E_AttrKind eKind, int iValue, int iChange = 0)
    {
        COneFighterInfo cInfo = GetFighterInfo(byCol, byRow);
        if (cInfo == null)
        {
            return;
        }
        switch (eKind)
        {
            case E_AttrKind.Hp: cInfo.SetHP(iValue); break;
            case E_AttrKind.MaxHp: cInfo.SetMaxHP(iValue); break;
            // SP and LV are clamped to their storage types: an SP of 70000 becomes 65535, -5
            // becomes 0, and an LV of 300 becomes 255; HP, MaxHP and MaxSP go to the fighter's own
            // setters without clamping here.
            case E_AttrKind.Sp: cInfo.SetSP((ushort)Mathf.Clamp(iValue, 0, ushort.MaxValue)); break;
            case E_AttrKind.MaxSp: cInfo.SetMaxSP(iValue); break;
            case E_AttrKind.Lv: cInfo.LV = (byte)Mathf.Clamp(iValue, 0, byte.MaxValue); break;
        }
    }

    public ushort GetAutoSkill(byte byCol, byte byRow)
    {
        return InGrid(byCol, byRow) ? m_aryAutoSkill[byCol, byRow] : (ushort)0;
    }

    public void SetAutoSkill(byte byCol, byte byRow, ushort wSkillID)
    {
        if (InGrid(byCol, byRow))
        {
            m_aryAutoSkill[byCol, byRow] = wSkillID;
        }
    }

    public ushort GetFNPCFighterWeapon(byte byCol, byte byRow)
    {
        return InGrid(byCol, byRow) ? m_aryFNpcWeapon[byCol, byRow] : (ushort)0;
    }

    public void SetFNPCFighterWeapon(byte byCol, byte byRow, ushort wItemID)
    {
        if (InGrid(byCol, byRow))
        {
            m_aryFNpcWeapon[byCol, byRow] = wItemID;
        }
    }

    /// <summary>主角記住的第 iIdx (1 ~ 3) 個技能</summary>
    public ushort GetMemSkill(int iIdx)
    {
        // Slots 1 to 3 are used; slot 0 and any index outside the array read as 0.
        return (iIdx > 0 && iIdx < m_aryMemSkill.Length) ? m_aryMemSkill[iIdx] : (ushort)0;
    }

    public void SetMemSkill(int iIdx, ushort wSkillID)
    {
        if (iIdx > 0 && iIdx < m_aryMemSkill.Length)
        {
            m_aryMemSkill[iIdx] = wSkillID;
        }
    }

    /// <summary>寵物記住的第 iIdx (1 ~ 3) 個技能</summary>
    public ushort GetFNPCMemSkill(ushort wNpcID, int iIdx)
    {
        ushort[] arySkill;
        // An NPC with no stored entry reads 0 for every slot.
        if (iIdx > 0 && iIdx < 4 && m_tFNpcMemSkill.TryGetValue(wNpcID, out arySkill))
        {
            return arySkill[iIdx];
        }
        return 0;
    }

    public void SetFNPCMemSkill(ushort wNpcID, int iIdx, ushort wSkillID)
    {
        if (iIdx <= 0 || iIdx >= 4)
        {
            return;
        }
        ushort[] arySkill;
        // The four-slot array is created on the first write for an NPC; slot 0 stays unused.
        if (!m_tFNpcMemSkill.TryGetValue(wNpcID, out arySkill))
        {
            arySkill = new ushort[4];
            m_tFNpcMemSkill.Add(wNpcID, arySkill);
        }
        arySkill[iIdx] = wSkillID;
    }

    /// <summary>
    /// 戰鬥介面開啟時: 把戰場上的替身 NPC 登記到人物管理, 讓名稱與頭像查得到
    /// </summary>
    public void SetFightNPC()
    {
        // Without the human manager nothing is registered, and the fight UI is not filled either.
        if (WL.GameManager == null || WL.GameManager.HumManage == null)
        {
            return;
        }
        // Earlier fight NPC entries are dropped first, so each call rebuilds the set from the
        // current grid.
        WL.GameManager.HumManage.ClearFightNPC();
        foreach (COneFighterInfo cInfo in m_aryFighter)
        {
            if (cInfo == null || cInfo.HumanKind != E_HumKind.Players)
            {
                continue;
            }
            if (WL.GameManager.HumManage.FindPlayer(cInfo.PID) != null)
            {
                continue;
            }
            COtherPlayer cNpc = ScriptableObject.CreateInstance<COtherPlayer>();
            cNpc.ID = cInfo.PID;
            cNpc.Lv = cInfo.LV;
            cNpc.MaxHp = cInfo.MaxHP;
            cNpc.Hp = cInfo.HP;
            cNpc.Job = cInfo.Job;
            cNpc.Degree = cInfo.Degree;
            WL.GameManager.HumManage.SetFightNPC(cInfo.PID, cNpc);
        }
        // 戰鬥介面上擺出各格參戰者: 先放人物 (主角的單位), 再放寵物與 NPC
        if (CFightUI.Instance == null)
        {
            return;
        }
        // Pass 0 places humans (Player and Players) and pass 1 everything else, so every human
        // unit is on the UI before any pet or NPC; humans are keyed by PID and the rest by NPCIdx.
        for (int iPass = 0; iPass < 2; iPass++)
        {
            foreach (COneFighterInfo cInfo in m_aryFighter)
            {
                bool bHuman = cInfo != null && (cInfo.HumanKind == E_HumKind.Player || cInfo.HumanKind == E_HumKind.Players);
                if (cInfo != null && bHuman == (iPass == 0))
                {
                    CFightUI.Instance.SetNPC(cInfo.MasterID, bHuman ? cInfo.PID : cInfo.NPCIdx, cInfo.PetModelingID,
                        cInfo.Col, cInfo.Row, cInfo.HumanKind);
                }
            }
        }
    }

    #endregion

    #region 回合流程

    public void AddSkillCount()
    {
        m_iSkillCount++;
    }

    public void RevSkillEnd()
    {
        if (m_iSkillCount > 0)
        {
            m_iSkillCount--;
        }
    }

    /// <summary>
    /// 所有參戰者都選完了: 通知伺服器並停止倒數
    /// </summary>
    public void ChooseOver()
    {
        m_fCountDownEnd = 0;
        Send(C_FightKind_ChooseOver, string.Empty);
    }

    #endregion

    #region 接收 (CConnect.Fight.cs 依主類型與子類型分派; iPos 在子類型之後)

    /// <summary>
    /// 戰鬥開始 (答覆 11/1 事件戰鬥, 11/2 觀戰或加入, 81/1 PK):
    /// 戰爭形式, 服務端形式, 背景場景, 回合秒數, 參戰者數, 每位 (Col, Row, 種類, PID, NPC 編號, 主人, MaxHP, HP, MaxSP, SP, LV);
    /// 之後載入戰鬥場景
    /// </summary>
    public void RevStartFight(string strPacket, ref int iPos)
    {
        // Fields must be read in exactly the order the server writes them, since each read
        // advances iPos; a mismatch shifts every later field.
        E_WarType eWarType = (E_WarType)CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        E_FWSType eFWSType = (E_FWSType)CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        ushort wSceneID = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
        byte bySecs = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        byte byCount = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        // Every cell is emptied before the new fighters arrive, so no fighter from a previous
        // battle remains.
        for (byte c = 1; c <= C_FightGridSize; c++)
        {
            for (byte r = 1; r <= C_FightGridSize; r++)
            {
                ClearOneFighter(c, r);
            }
        }
        // StartFight runs before any fighter is placed; the packet's byte of seconds becomes the
        // first round's countdown.
        StartFight(eWarType, eFWSType, wSceneID, bySecs);
        for (int i = 0; i < byCount; i++)
        {
            COneFighterInfo cInfo = ScriptableObject.CreateInstance<COneFighterInfo>();
            byte byCol = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            byte byRow = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            // Every fighter carries the battle's war type as a byte.
            cInfo.WarStyle = (byte)eWarType;
            cInfo.HumanKind = (E_HumKind)CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            cInfo.PID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            cInfo.NPCIdx = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
            cInfo.MasterID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            cInfo.MaxHP = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            cInfo.HP = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            cInfo.MaxSP = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
            cInfo.SP = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
            cInfo.LV = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            SetFighter(byCol, byRow, cInfo);
        }
        if (WL.InGamePlayer != null)
        {
            WL.InGamePlayer.War_Style = eWarType;
        }
        // Loading the fight scene starts only after every fighter in the packet has been placed.
        WL.GameManager.DoLoadLevel(E_GameScene.Fight);
    }

    /// <summary>
    /// 本回合一位參戰者的動作 (答覆 41/1 攻擊, 41/2 使用道具): Col, Row, 技能 (動作) ID, 目標數,
    /// 每個目標 (Col, Row, 攻擊結果, 受擊動作, 屬性數, 每個屬性 (種類, 值, 正負)); 隨即演出
    /// </summary>
    public void RevFighterAction(string strPacket, ref int iPos)
    {
        byte byCol = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        byte byRow = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        ushort wSkillID = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
        byte byTargets = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        // The acting unit can be missing, either because there is no fight UI or because the UI
        // has no unit at that cell.
        CFightUnit cUnit = CFightUI.Instance != null ? CFightUI.Instance.GetFighter(byCol, byRow) : null;
        if (cUnit != null)
        {
            cUnit.SetSkill(wSkillID);
        }
        // All targets are read even when there is no unit to give them to, because iPos must move
        // past the whole action for any data that follows.
        for (int i = 0; i < byTargets; i++)
        {
            TOneTargetInfo rTarget = new TOneTargetInfo();
            rTarget.Col = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            rTarget.Row = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            rTarget.AttackResult = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            rTarget.BeHitAct = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            // The attribute count byte sizes the array; a count of 0 leaves the target with no
            // attribute changes.
            rTarget.AttrInfo = new TOneAttrInfo[CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos)];
            for (int j = 0; j < rTarget.AttrInfo.Length; j++)
            {
                rTarget.AttrInfo[j].AttrKind = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
                rTarget.AttrInfo[j].FreeValue = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
                rTarget.AttrInfo[j].Sign = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            }
            if (cUnit != null)
            {
                cUnit.AddTargetInfo(rTarget);
            }
        }
        if (cUnit != null)
        {
            // Only a played action is counted, so a missing unit never holds up Update's return to
            // the map; OnRoundActInfoDone runs after all targets are attached.
            AddSkillCount();
            cUnit.OnRoundActInfoDone();
        }
    }

    /// <summary>
    /// 一方逃跑 (答覆 41/4): 逃跑者的 Col
    /// </summary>
    public void RevFlee(string strPacket, ref int iPos)
    {
        byte byCol = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        if (CFightUI.Instance != null)
        {
            CFightUI.Instance.RevFlee(byCol);
        }
    }

    /// <summary>
    /// 新回合 (答覆 41/5 選擇完畢): 回合秒數; 重新倒數並開啟選擇
    /// </summary>
    public void RevNewRound(string strPacket, ref int iPos)
    {
        // The byte of seconds restarts the timer and zeroes the pending-skill count before the
        // choice UI is reset.
        StartRound(CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos));
        if (CFightUI.Instance != null)
        {
            CFightUI.Instance.ResetChoose();
        }
    }

    /// <summary>
    /// 戰鬥中換裝 (答覆 41/6): Col, Row, 角色 ID
    /// </summary>
    public void RevRefreshEquip(string strPacket, ref int iPos)
    {
        byte byCol = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        byte byRow = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        int iID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
        CFightUnit cUnit = CFightUI.Instance != null ? CFightUI.Instance.GetFighter(byCol, byRow) : null;
        if (cUnit != null)
        {
            cUnit.RefreshEquip(iID);
        }
    }

    /// <summary>
    /// 戰鬥結束: 結果; 本回合演完後 (Update) 回到地圖
    /// </summary>
    public void RevFightEnd(string strPacket, ref int iPos)
    {
        // This only records the result; the scene change waits for Update.
        FightResult = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        IsRevFightResult = true;
    }

    void Update()
    {
        // All of these must hold: a result was received, no action is still playing, and the fight
        // scene is current and finished loading; otherwise the check repeats next frame.
        if (!IsRevFightResult || m_iSkillCount > 0 || WL.GameManager == null
            || WL.GameManager.CurrGameStatus.SceneStatus != E_GameScene.Fight
            || WL.GameManager.CurrGameStatus.LoadingStatus != E_LoadingStatus.Complete)
        {
            return;
        }
        // The flag is cleared first so the scene change starts only once.
        IsRevFightResult = false;
        PlayerWarType = E_WarType.War_None;
        if (WL.InGamePlayer != null)
        {
            WL.InGamePlayer.War_Style = E_WarType.War_None;
        }
        WL.GameManager.StartChangePlayerGameScene();
    }

    #endregion

    #region 送出

    void Send(byte byKind, string strData)
    {
        // With no game manager or connection, the command is dropped without notice.
        if (WL.GameManager != null && WL.GameManager.FConnect != null)
        {
            WL.GameManager.FConnect.SedMessage((byte)COb.CLIENT_PACKAGE.CS_FIGHTING, byKind, strData);
        }
    }

    public void SendAttack(byte byCol, byte byRow, int iTargetCol, int iTargetRow, int iSkillID)
    {
        // Layout: acting Col and Row, then target Col and Row as one char each, then the skill ID
        // as a word; target positions and skill ID are narrowed to byte and ushort.
        Send(C_FightKind_Attack,
            CBaseConnect.ByteToChar(byCol) + CBaseConnect.ByteToChar(byRow) +
            CBaseConnect.ByteToChar((byte)iTargetCol) + CBaseConnect.ByteToChar((byte)iTargetRow) +
            CBaseConnect.WordToChar((ushort)iSkillID));
    }

    public void SendUseItem(byte byCol, byte byRow, byte byTargetCol, byte byTargetRow, int iItemIdx, int iItemID, byte bySource)
    {
        // Layout: acting Col and Row, target Col and Row, the item index as a byte, the item ID as
        // a word, then the source byte.
        Send(C_FightKind_UseItem,
            CBaseConnect.ByteToChar(byCol) + CBaseConnect.ByteToChar(byRow) +
            CBaseConnect.ByteToChar(byTargetCol) + CBaseConnect.ByteToChar(byTargetRow) +
            CBaseConnect.ByteToChar((byte)iItemIdx) + CBaseConnect.WordToChar((ushort)iItemID) +
            CBaseConnect.ByteToChar(bySource));
    }

    public void SendFightFlee()
    {
        Send(C_FightKind_Flee, string.Empty);
    }

    /// <summary>
    /// 戰鬥中換裝: 請伺服器更新該角色 (主角或寵物) 的戰鬥屬性
    /// </summary>
    public void RefreshEquip(int iID)
    {
        // Outside a battle the request is not sent.
        if (PlayerWarType == E_WarType.War_None)
        {
            return;
        }
        Send(C_FightKind_RefreshEquip, CBaseConnect.IntToChar(iID));
    }

    #endregion

    /// <summary>
    /// 登出: 清空戰場
    /// </summary>
    public void LogOutClear()
    {
        // The same per-cell clear as at fight start, which also destroys every fighter object.
        for (byte c = 1; c <= C_FightGridSize; c++)
        {
            for (byte r = 1; r <= C_FightGridSize; r++)
            {
                ClearOneFighter(c, r);
            }
        }
        // Unlike a new fight, logout also forgets the remembered skills of the hero and of every
        // pet.
        m_tFNpcMemSkill.Clear();
        Array.Clear(m_aryMemSkill, 0, m_aryMemSkill.Length);
        PlayerWarType = E_WarType.War_None;
        FightResult = 0;
        IsRevFightResult = false;
        CurrentSceneID = 0;
        m_fCountDownEnd = 0;
        m_iSkillCount = 0;
    }

    void OnDestroy()
    {
        // Destroying the component releases every fighter it still holds.
        LogOutClear();
    }
}
