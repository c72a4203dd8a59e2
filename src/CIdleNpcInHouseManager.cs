/*
 * Keeps up to six NPCs that rest on bed furniture in the player's home scene, one per slot from
 * EMFNpcInHouse.One_1 to One_6. Server packets arrive through RevGSPacket, which fills each slot's
 * saved data, last position, direction and show flag. CreateNpcObjInHouse, usually scheduled by
 * DelayCreateNpcObjInHouse, then builds a display object and attaches a CIdleFNpcAIInHouse for
 * each filled slot. The shared m_bSetFNpcAI flag, set by the start and stop walk packets, decides
 * whether newly built AI starts walking. Show, hide and position requests go back through the game
 * connection, and each player's show flags are saved in PlayerPrefs.
 */
using UnityEngine;

using Game.Data;
using Game.Utility;

using Game.Type;
using Game.Const;
using Game.Connect;

//new
using System;
using System.Collections.Generic;//泛型集合引用 List<> 需要加入
using System.Runtime.InteropServices;

/// <summary>
/// 檜漸
/// </summary>
public class CIdleNpcInHouseManager : CBaseManage
{
    /// <summary>
    /// Format string for the PlayerPrefs key; {0} is filled with the player ID, so player 1234
    /// reads and writes "1234_BedNpc".
    /// </summary>
    private string C_SaveKey = "{0}_BedNpc";

    /// <summary>
    /// True after the server sends pt_StartAllWalk and false after pt_StopAllWalk; NPCs built later
    /// start their AI only while this is true.
    /// </summary>
    private bool m_bSetFNpcAI = false;
    /// <summary>
    /// Makes C_SSendNpcRandomPos send only once per login; ResetOnLogout clears it.
    /// </summary>
    private bool m_bHasFirstOpenCamp = false;//銻贗и 跡醞 蹺陛腎萼
    private bool m_bRevMovePos = false;//檜むи 啗骯ん葬 o] ч渠晦

    /// <summary>
    /// Every per-slot array here is sized EMFNpcInHouse.Max and indexed by slot number, so the same
    /// index names the same NPC across all of them.
    /// </summary>
    private CFollowNpc[] m_NpcActions = new CFollowNpc[(int)EMFNpcInHouse.Max];
    //苞嬴 橦嬴朝 OnBed 嬴寰陛小熱啖 
    private Vector3[] m_NpcLastPos = new Vector3[(int)EMFNpcInHouse.Max];//厥蜇 嬪纂高
    private byte[] m_NpcLastDirection = new byte[(int)EMFNpcInHouse.Max];//厥蜇 寞⑸嬪纂高
    //啖永 寞滌蒂煎 And 啗骯陛棟 幗ぷ
    System.Random m_Rnd;
    /// <summary>
    /// Floor index of each slot's bed furniture; the NPC's object is active only while the player
    /// is on that floor.
    /// </summary>
    private byte[] m_Floor = new byte[(int)EMFNpcInHouse.Max];//厥方 蛐奩 ц朝瞳 多檜腎橫 陛雖堅 氈朝瞳
    //Npc 衛湖 鼻鷓嬴 睡練

    private CIdleFNpcAIInHouse[] m_IdleFNpcAIInHouses = new CIdleFNpcAIInHouse[(int)EMFNpcInHouse.Max];
    /// <summary>
    /// Per-slot show flags, set by server packets and persisted per player through
    /// SaveShowNpcStatus.
    /// </summary>
    private bool[] m_bIsShowList = new bool[(int)EMFNpcInHouse.Max];

    //1 4 9
    private byte HomeSceneSize = 2;

    Cplayer m_Player = null;
    public CIdleNpcInHouseManager()
    {
    }

    /// <summary>
    /// Saved data per slot: the NPC record plus the bed furniture index and the bed slot it belongs
    /// to.
    /// </summary>
    private rSaveInFurFNpcBuf[] m_SIFFNpcAry = new rSaveInFurFNpcBuf[(int)EMFNpcInHouse.Max];
    public rSaveInFurFNpcBuf[] SIFFNpcAry
    {
        get { return m_SIFFNpcAry; }
        private set { m_SIFFNpcAry = value; }
    }

    /// <summary>
    /// Lazily caches WL.InGamePlayer; while that is null it returns null and tries again on the
    /// next access, and ResetOnLogout clears the cache so the next login fetches the new player.
    /// </summary>
    Cplayer mPlayer
    {
        get
        {
            if (m_Player == null)
            {
                m_Player = WL.InGamePlayer;
            }

            return m_Player;
        }
    }

    #region Unity 滌機 API
    // Use this for initialization
    void Start()
    {
        // The generator is created only here, so C_SSendNpcRandomPos and RandomPos need Start to
        // have run first.
        m_Rnd = new System.Random();

        // Prepares every slot's record up to One_6 with initial() before any packet fills it.
        for (int i = 0; i <= (int)EMFNpcInHouse.One_6; i++)
        {
            m_SIFFNpcAry[i].initial();
        }
    }
    void OnDestroy()
    {
        m_SIFFNpcAry = null;
    }
    #endregion

    /// <summary>
    /// Invoke looks the method up by this name, so renaming CreateNpcObjInHouse without changing
    /// the string stops the delayed build without any error.
    /// </summary>
    private string C_CreateNpcObjInHouse = "CreateNpcObjInHouse";
    /// <summary>
    /// 雖輕 Npc奩橫遽晦
    /// </summary>
    public void DelayCreateNpcObjInHouse()
    {
        // Cancelling a pending call first collapses repeated requests into a single build two
        // seconds after the last one.
        if (IsInvoking(C_CreateNpcObjInHouse))
        {
            CancelInvoke(C_CreateNpcObjInHouse);
        }
        Invoke(C_CreateNpcObjInHouse, 2f);
    }

    /// <summary>
    /// 蝶嬋 4 6 9 Fnpc刪薯蹺陛,剪熱
    /// </summary>
    public void Clear()
    {
        // Resets each slot's saved data and drops its display object and AI component; positions,
        // directions, floors and show flags are kept, so a later rebuild reuses them.
        for (int i = (int)EMFNpcInHouse.One_1; i <= (int)EMFNpcInHouse.One_6; i++)
        {
            ClearOne(i);
        }
    }

    private void ClearOne(int iIdx)
    {
        // Rejects indices outside the slot range; most slot methods below use the same guard.
        if (iIdx <= (int)EMFNpcInHouse.None || iIdx > (int)EMFNpcInHouse.One_6)
        {
            return;
        }

        SIFFNpcAry[iIdx] = new rSaveInFurFNpcBuf();

        // The follow NPC is hidden and released rather than destroyed, while its AI component
        // lives on the display object and is destroyed separately.
        if (m_NpcActions[iIdx] != null)
        {
            m_NpcActions[iIdx].Visible = false;
            m_NpcActions[iIdx] = null;
        }

        if (m_IdleFNpcAIInHouses[iIdx] != null)
        {
            g_Func.DestroyAndGC(m_IdleFNpcAIInHouses[iIdx] as Component, false, false, false);
            m_IdleFNpcAIInHouses[iIdx] = null;
        }
    }

    /// <summary>
    /// Builds every slot only when a player with a role exists, the furniture manager is loaded and
    /// the current scene is a furniture scene; it then restarts AI on all slots if walking is
    /// enabled.
    /// </summary>
    private void CreateNpcObjInHouse()
    {
        if (mPlayer == null)
        {
            return;
        }
        if (mPlayer.Role == null)
        {
            return;
        }

        if (CUtensilManage.Instance == null)
        {
            return;
        }

        if (!gGameRuleFunc.IsFurSysSceneNum(mPlayer.SceneNum))
        {
            return;
        }

        // Slots with no saved NPC return early inside CreateOneNpcObjInHouse, so empty slots are
        // skipped.
        for (int i = 1; i <= 6; i++)
        {
            CreateOneNpcObjInHouse(i);
        }

        if (m_bSetFNpcAI)
        {
            StartpAllFnpcAIInHouse();
        }
    }

    /// <summary>
    /// Builds or refreshes one slot's display from its saved record; CreateNpcObjInHouse and
    /// RevIdleNpcInfoOnBed both call it.
    /// </summary>
    private void CreateOneNpcObjInHouse(int iIdx)
    {
        if (iIdx <= (int)EMFNpcInHouse.None || iIdx > (int)EMFNpcInHouse.One_6)
        {
            return;
        }
        if (mPlayer == null)
        {
            return;
        }
        if (mPlayer.Role == null)
        {
            return;
        }
        if (CUtensilManage.Instance == null)
        {
            return;
        }
        if (!gGameRuleFunc.IsFurSysSceneNum(mPlayer.SceneNum))
        {
            return;
        }

        UInt16 wFNpcId = 0;
        UInt16 wModelID = 0;
        UInt16 wWeapon = 0;
        UInt16 wFurIdx = 0;
        UInt16 wEquipPic = 0;
        string strEquipDye = string.Empty;
        string strCampName = string.Empty;
        Transform t;

        // An ID of 0 marks an empty slot.
        if (this.SIFFNpcAry[iIdx].saveFNpcData.ID == 0)
        {
            return;
        }

        wFNpcId = SIFFNpcAry[iIdx].saveFNpcData.ID;
        wModelID = SIFFNpcAry[iIdx].saveFNpcData.ModelingID;

        // The model is skipped only when it is neither the FNpc kind nor kind 1 by GetKind;
        // passing either test lets it through.
        if (DataMgrs.NpcData.GetNpcKind(wModelID) != (byte)NpcKind.FNpc
            && DataMgrs.NpcData.GetKind(wModelID) != 1)
        {
            return;
        }

        // The weapon shown defaults to the right-hand item ID and is replaced by that item's
        // Modeling value when it is above zero, so item 300 with Modeling 45 shows 45.
        wWeapon = SIFFNpcAry[iIdx].saveFNpcData.Equip[(int)EEquip.Right_Hand].ID;
        wFurIdx = SIFFNpcAry[iIdx].FurIdx;
        strCampName = SIFFNpcAry[iIdx].saveFNpcData.Name;

        if (SIFFNpcAry[iIdx].saveFNpcData.Equip[(int)EEquip.Right_Hand].Modeling > 0)
        {
            wWeapon = SIFFNpcAry[iIdx].saveFNpcData.Equip[(int)EEquip.Right_Hand].Modeling;
        }

        string strNpcObjName = "IdleFNpcInHouse_" + wFNpcId;
        // The CFollowNpc is created once per slot and reused on later rebuilds until ClearOne or
        // ResetOnLogout releases it.
        if (m_NpcActions[iIdx] == null)
        {
            m_NpcActions[iIdx] = ScriptableObject.CreateInstance<CFollowNpc>();
            m_NpcActions[iIdx].DoFNpcInit(0, null, 0);
        }

        if (m_NpcActions[iIdx] != null)
        {
            m_NpcActions[iIdx].ModelingID = wModelID;
            m_NpcActions[iIdx].LoadFromNpcID(wFNpcId);
            m_NpcActions[iIdx].Visible = true;
            
            if (strCampName != string.Empty)
            {
                m_NpcActions[iIdx].Name = strCampName;
            }
            // SetMakeNPC searches the slots by NPC ID, so during the build loop it can match only
            // slots already loaded.
            if (mPlayer.MarkHuman > 4 && mPlayer.MarkHumanID > 0)
            {
                SetMakeNPC((ushort)mPlayer.MarkHumanID);
            }
            

            if (m_NpcActions[iIdx].CurrentShowObj != null)
            {
                t = g_Func.GetChildComponent<Transform>(m_NpcActions[iIdx].CurrentShowObj.gameObject, "Parent_BubbleBox");
                g_Func.SetGOActive(t, true);
                m_NpcActions[iIdx].CurrentShowObj.HideBubbleMsg();

                // A new AI component is added on every spawn. Any old one is destroyed first.
                if (m_IdleFNpcAIInHouses[iIdx] != null)
                {
                    g_Func.DestroyAndGC(m_IdleFNpcAIInHouses[iIdx] as Component, false, false, false);
                }
                // Each AI component gets its slot index, bed furniture, bed slot and faith so that
                // its own requests can name this NPC.
                m_IdleFNpcAIInHouses[iIdx] = m_NpcActions[iIdx].CurrentShowObj.gameObject.AddComponent<CIdleFNpcAIInHouse>();
                m_IdleFNpcAIInHouses[iIdx].mwID = wFNpcId;
                m_IdleFNpcAIInHouses[iIdx].mbyAryIdx = (byte)iIdx;
                m_IdleFNpcAIInHouses[iIdx].mwFurIdx = SIFFNpcAry[iIdx].FurIdx;
                m_IdleFNpcAIInHouses[iIdx].mbyFurFnpcIdx = SIFFNpcAry[iIdx].FurFnpcIdx;
                m_IdleFNpcAIInHouses[iIdx].mbyFaith = SIFFNpcAry[iIdx].saveFNpcData.Faith;
                m_IdleFNpcAIInHouses[iIdx].SetClickFuncionName("ClickIdleNpc");

                // The floor comes from the bed furniture; RevIdleNpcInfoOnBed checks FurIdx
                // against FurnitureAry's length before storing it.
                m_Floor[iIdx] = CUtensilManage.Instance.FurnitureAry[SIFFNpcAry[iIdx].FurIdx].FloorIdx;
                m_NpcActions[iIdx].CurrentShowObj.gameObject.name = strNpcObjName;

                m_NpcActions[iIdx].CurrentShowObj.MoveSpeed = 0.1f;
                wEquipPic = DataMgrs.ItemData.GetFNpcEquipPic(wFNpcId, wModelID, wWeapon);
                strEquipDye = DataMgrs.ItemData.GetFNpcEquipColor(wWeapon, wFNpcId, wModelID);

                COneItemData wOneWeaponItemData = DataMgrs.ItemData.GetOneItem(wWeapon);
                // A nonzero SpareInt1 on the weapon item makes UpdateFNPCInfo receive an empty dye
                // string.
                if (wOneWeaponItemData.SpareInt1 != 0)
                {
                    strEquipDye = string.Empty;
                }

                //團滌
                m_NpcActions[iIdx].CurrentShowObj.NpcWeaponShowStatus(true);
                m_NpcActions[iIdx].CurrentShowObj.UpdateFNPCInfo(wFNpcId,
                                                                wModelID,
                                                                wEquipPic,
                                                                strEquipDye);

                // With no known position the NPC is put beside its bed and that spot is stored;
                // otherwise the last stored position is reused.
                if (m_NpcLastPos[iIdx] == Vector3.zero)
                {
                    Vector3 wMapPos = FindNearPosOnBed(wFurIdx);

                    m_NpcActions[iIdx].SetMapXY(wMapPos.x, wMapPos.y);
                    m_NpcLastPos[iIdx] = wMapPos;
                }
                else
                {
                    m_NpcActions[iIdx].SetMapXY(m_NpcLastPos[iIdx].x, m_NpcLastPos[iIdx].y);
                }

                // The last direction stays 0 until a server move, a position list or
                // C_SSendNpcRandomPos sets it.
                m_NpcActions[iIdx].CurrentShowObj.Direction = m_NpcLastDirection[iIdx];

                bool bActive = false;
                // The display is built even when hidden; only the game object's active state
                // depends on the show flag and the player's current floor.
                if (m_bIsShowList[iIdx] && m_Floor[iIdx] == mPlayer.NowFloorIdx)
                {
                    bActive = true;
                }
                g_Func.SetGOActive(m_NpcActions[iIdx].CurrentShowObj.gameObject, bActive);
            }
        }
    }

    /// <summary>
    /// Returns a map position next to the bed, or Vector3.zero when no utensil exists for the
    /// furniture index.
    /// </summary>
    private Vector3 FindNearPosOnBed(UInt16 wFurIdx)
    {
        Vector3 Pos = Vector3.zero;

        TGdUtensil wTGdUtensil = CUtensilManage.Instance.GetGdUtensilByFurIdx(wFurIdx);

        if ((bool)wTGdUtensil)
        {
            // Direction 0 offsets one tile in X and two in Y; any other direction swaps the two
            // offsets.
            if (wTGdUtensil.rdFur.Direction == 0)
            {
                Pos = new Vector3(wTGdUtensil.rdFur.X + 1, wTGdUtensil.rdFur.Y + 2);
            }
            else
            {
                Pos = new Vector3(wTGdUtensil.rdFur.X + 2, wTGdUtensil.rdFur.Y + 1);
            }

            // Tile-to-map conversion with 30 and 15 unit steps; for bed X=10, Y=20, Direction 0,
            // tile (11,22) gives x = -680+330+840-1 = 489 and y = -182+420-165-1 = 72.
            Pos = new Vector3(-680f + Pos.x * 30f
                            + (50f - Pos.y) * 30f - 1f,
                -182f + (50f - Pos.y) * 15f
                    - Pos.x * 15f - 1f);
            // Y is kept non-negative, the same as positions stored elsewhere in this class.
            if (Pos.y < 0)
            {
                Pos.y = -Pos.y;
            }
        }

        return Pos;
    }

    /// <summary>
    /// Picks a random unblocked tile in the valid rectangle for HomeSceneSize and returns its map
    /// position with y negated, or Vector3.zero when every tile is blocked.
    /// </summary>
    private Vector3 RandomPos()
    {
        Vector3 Pos = Vector3.zero;
        Vector3 wPos = Vector3.zero;
        Vector3 t = Vector3.zero;
        int wIdx = 0;

        List<Vector3> wAryPos = new List<Vector3>();

        // The rect's width and height fields serve as the inclusive right and bottom tile bounds,
        // not as sizes.
        int wCheckL = (int)gFurConst.SizeKindToValidRect[this.HomeSceneSize].x;
        int wCheckR = (int)gFurConst.SizeKindToValidRect[this.HomeSceneSize].width;

        int wCheckT = (int)gFurConst.SizeKindToValidRect[this.HomeSceneSize].y;
        int wCheckB = (int)gFurConst.SizeKindToValidRect[this.HomeSceneSize].height;

        for (int i = wCheckL; i <= wCheckR; i++)
        {
            for (int j = wCheckT; j <= wCheckB; j++)
            {
                wAryPos.Add(new Vector3(i, j));
            }
        }

        while (wAryPos.Count > 0)
        {
            // Removing each picked tile draws without repeats, so the loop checks each tile at
            // most once.
            wIdx = m_Rnd.Next(wAryPos.Count);
            wPos = wAryPos[wIdx];

            wAryPos.RemoveAt(wIdx);

            // Same tile-to-map conversion as FindNearPosOnBed; the blocked check uses y before it
            // is negated.
            t = new Vector3(-680f + wPos.x * 30f
                           + (50f - wPos.y) * 30f - 1f,
            -182f + (50f - wPos.y) * 15f
               - wPos.x * 15f - 1f);

            if (CMap.CheckMapBlocked(t.x, t.y))
            {
            }
            else
            {
                Pos = t;
                Pos.y = -Pos.y;
                break;
            }
        }

        wAryPos.Clear();
        wAryPos = null;

        return Pos;
    }

    /// <summary>
    /// Starts AI on every slot that has a component and returns true if at least one started.
    /// </summary>
    private bool StartpAllFnpcAIInHouse()
    {
        bool bResult = false;
        for (int i = 0; i < m_IdleFNpcAIInHouses.Length; i++)
        {
            if (m_IdleFNpcAIInHouses[i] != null)
            {
                m_IdleFNpcAIInHouses[i].StartAI();
                bResult = true;
            }
        }
        return bResult;
    }

    private void StopAllFnpcAIInHouse()
    {
        for (int i = 0; i < m_IdleFNpcAIInHouses.Length; i++)
        {
            if (m_IdleFNpcAIInHouses[i] != null)
            {
                m_IdleFNpcAIInHouses[i].StopAI();
            }
        }
    }

    /// <summary>
    /// Clears every slot's objects and state, the walking flag, the once-per-login guard and the
    /// player cache; the random generator and HomeSceneSize keep their values.
    /// </summary>
    public override void ResetOnLogout()
    {
        m_bSetFNpcAI = false;
        m_bHasFirstOpenCamp = false;
        m_Player = null;

        for (int i = 0; i <= (int)EMFNpcInHouse.One_6; i++)
        {
            if (m_NpcActions[i] != null)
            {
                m_NpcActions[i].Visible = false;
                m_NpcActions[i] = null;
            }

            if (m_IdleFNpcAIInHouses[i] != null)
            {
                g_Func.DestroyAndGC(m_IdleFNpcAIInHouses[i] as Component, false, false, false);
                m_IdleFNpcAIInHouses[i] = null;
            }

            m_NpcLastPos[i] = Vector3.zero;
            m_Floor[i] = 0;
            m_NpcLastDirection[i] = 0;

            m_SIFFNpcAry[i] = new rSaveInFurFNpcBuf();

            m_bIsShowList[i] = false;
        }
    }

    /// <summary>
    /// Stores a position with its y made non-negative, so (120,-75) is kept as (120,75);
    /// out-of-range indices are ignored.
    /// </summary>
    public void SetNpcLastPos(int iIdx, Vector3 v3Pos)
    {
        if (iIdx <= (int)EMFNpcInHouse.None || iIdx >= m_NpcLastPos.Length)
        {
            return;
        }

        if (v3Pos.y < 0)
        {
            v3Pos.y = -v3Pos.y;
        }

        m_NpcLastPos[iIdx] = v3Pos;
    }

    /// <summary>
    /// Runs once per login: reloads the saved show flags, picks a random direction from 0 to 7 for
    /// each shown slot and adds one entry per slot as index byte, direction byte, then x and y
    /// words.
    /// </summary>
    public void C_SSendNpcRandomPos()
    {
        string strText = string.Empty;
        byte Cnt = 0;
        Vector3 pos = Vector3.zero;

        if (m_bHasFirstOpenCamp)
            return;

        m_bHasFirstOpenCamp = true;
        LoadShowNpcStatus();

        for (int i = 1; i <= 6; i++)
        {
            if (m_bIsShowList[i])
            {
                m_NpcLastDirection[i] = (byte)m_Rnd.Next(8);
                Cnt += 1;
                strText += CBaseConnect.ByteToChar((byte)i) + CBaseConnect.ByteToChar(m_NpcLastDirection[i]) + CBaseConnect.WordToChar((UInt16)pos.x) + CBaseConnect.WordToChar((UInt16)pos.y);
            }
        }

        if (Cnt > 0)
        {
            // The header holds pt_DoLast_Pos and the entry count, at most 6, followed by the
            // entries; nothing is sent when no slot is shown.
            strText = CBaseConnect.ByteToChar((byte)EPacketType.pt_DoLast_Pos) + CBaseConnect.ByteToChar(Cnt) + strText;
            WL.GameManager.FConnect.SedMessage((byte)EGPacketType.gpt_CampUtensil, (byte)ECampUtensil.cu_MovePos, strText);
        }
    }

    /// <summary>
    /// Finds the first hidden slot tied to this bed furniture and bed slot and asks the server to
    /// show it; each call affects only one slot.
    /// </summary>
    public void C_SSendShowNpc(UInt16 wFurIdx, byte byFurNpcIdx)
    {
        if (wFurIdx == (int)EMFNpcInHouse.None)
        {
            return;
        }
        if (byFurNpcIdx == (int)EMFNpcInHouse.None)
        {
            return;
        }

        for (int i = 1; i <= 6; i++)
        {
            if (SIFFNpcAry[i].FurIdx == wFurIdx && SIFFNpcAry[i].FurFnpcIdx == byFurNpcIdx && !m_bIsShowList[i])
            {
                C_SSendShowNpc2(i);
                return;
            }
        }
    }

    private void C_SSendShowNpc2(int iIdx)
    {
        if (iIdx <= (int)EMFNpcInHouse.None || iIdx > (int)EMFNpcInHouse.One_6)
        {
            return;
        }

        if (m_NpcLastDirection == null)
        {
            return;
        }

        // Packet layout is type byte, slot byte and direction byte, then x and y as words; the
        // casts drop any fractional part of the stored position.
        string strPacket = CBaseConnect.ByteToChar(6)                                               //type
                            + CBaseConnect.ByteToChar((byte)iIdx)                                   //Idx
                            + CBaseConnect.ByteToChar(m_NpcLastDirection[iIdx])                     //dir
                            + CBaseConnect.WordToChar((UInt16)m_NpcLastPos[iIdx].x)                 //x
                            + CBaseConnect.WordToChar((UInt16)m_NpcLastPos[iIdx].y);                //y
        WL.GameManager.FConnect.SedMessage((byte)EGPacketType.gpt_CampUtensil, (byte)ECampUtensil.cu_MovePos, strPacket);
    }

    public void C_SSendHideNpc(UInt16 wFurIdx, byte byFurNpcIdx)
    {
        if (wFurIdx == (int)EMFNpcInHouse.None)
        {
            return;
        }
        if (byFurNpcIdx == (int)EMFNpcInHouse.None)
        {
            return;
        }

        for (int i = 1; i <= 6; i++)
        {
            // Only shown slots match here, the reverse of C_SSendShowNpc.
            if (SIFFNpcAry[i].FurIdx == wFurIdx && SIFFNpcAry[i].FurFnpcIdx == byFurNpcIdx && m_bIsShowList[i])
            {
                C_SSendHideNpc2(i);
                return;
            }
        }
    }

    private void C_SSendHideNpc2(int iIdx)
    {
        if (iIdx <= (int)EMFNpcInHouse.None || iIdx > (int)EMFNpcInHouse.One_6)
        {
            return;
        }

        // The hide request carries only the type byte and the slot byte.
        string strPacket = CBaseConnect.ByteToChar(5)//type
                            + CBaseConnect.ByteToChar((byte)iIdx);      //Idx
        WL.GameManager.FConnect.SedMessage((byte)EGPacketType.gpt_CampUtensil, (byte)ECampUtensil.cu_MovePos, strPacket);
    }

    /// <summary>
    /// Reads the sub-type byte and passes the same cursor to the matching handler, which reads its
    /// own fields; an unknown type uses up only that byte.
    /// </summary>
    public void RevGSPacket(string strPacket, ref int iPos)
    {
        byte byPacketType = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        switch (byPacketType)
        {
            // Both walk cases also update m_bSetFNpcAI, so NPCs built later follow the same
            // walking state.
            case (byte)EPacketType.pt_StopAllWalk:
                StopAllFnpcAIInHouse();
                m_bSetFNpcAI = false;
                break;
            case (byte)EPacketType.pt_StartAllWalk:
                StartpAllFnpcAIInHouse();
                m_bSetFNpcAI = true;
                break;
            case (byte)EPacketType.pt_FNpcMove:
                RevMove(strPacket, ref iPos);
                break;
            case (byte)EPacketType.pt_DoLast_Pos:
                RevSetLastPos(strPacket, ref iPos);
                break;
            case (byte)EPacketType.pt_OnBedInfo:
                RevIdleNpcInfoOnBed(strPacket, ref iPos);
                break;
            case (byte)EPacketType.pt_DoHideNpc:
                RevHideIdleNpc(strPacket, ref iPos);
                break;
            case (byte)EPacketType.pt_OpenCamp:
                RevCampSize(strPacket, ref iPos);
                break;
            case (byte)EPacketType.pt_ShowNpc:
                RevShowNpc(strPacket, ref iPos);
                break;
            case (byte)EPacketType.pt_HideNpc:
                RevHideNpc(strPacket, ref iPos);
                break;
            case (byte)EPacketType.pt_StopWalk:
                RevStopWalk(strPacket, ref iPos);
                break;
            case (byte)EPacketType.pt_MakingThing:
                RevMakingThing(strPacket, ref iPos);
                break;
            case (byte)EPacketType.pt_MakingThingOver:
                RevMakingThingOver(strPacket, ref iPos);
                break;
        }
    }

    private void RevMove(string strPacket, ref int iPos)
    {
        // Every field is read before any check, so the cursor always moves past the whole message,
        // even when the move is ignored.
        byte bFloor = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        byte bNpcAryIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        byte byDire = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        int wX = CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iPos);
        int wY = CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iPos);

        if (mPlayer == null)
        {
            return;
        }

        if (bNpcAryIdx >= m_NpcLastPos.Length || bNpcAryIdx >= m_IdleFNpcAIInHouses.Length)
        {
            return;
        }

        // Position and direction are stored before the AI, scene and floor checks, so an NPC built
        // later starts from the last server position even when this move was not shown.
        m_NpcLastPos[bNpcAryIdx] = new Vector3(wX, wY);
        m_NpcLastDirection[bNpcAryIdx] = byDire;
        // The stored y stays positive and MovePos gets it negated, so wY 300 is stored as 300 and
        // passed as -300.
        wY = -wY;//y铂啪

        if (m_IdleFNpcAIInHouses[bNpcAryIdx] == null)
            return;

        if (!gGameRuleFunc.IsFurSysSceneNum(mPlayer.SceneNum))
        {
            return;
        }

        if (mPlayer.NowFloorIdx != bFloor)
            return;

        //ヶ歜 飛 斜溼
        m_IdleFNpcAIInHouses[bNpcAryIdx].MovePos(byDire, wX, wY);
    }

    private void RevSetLastPos(string strPacket, ref int iPos)
    {
        // Every slot, index 0 included, is reset first, so a slot missing from the message ends up
        // hidden with no known position.
        for (int i = 0; i < m_NpcLastPos.Length; i++)
        {
            m_NpcLastPos[i] = Vector3.zero;
            m_NpcLastDirection[i] = 0;
            m_bIsShowList[i] = false;
        }

        byte pIdx = 0;
        byte pDirection = 0;
        UInt16 x = 0;
        UInt16 y = 0;

        byte byLen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        for (int i = 1; i <= byLen; i++)
        {
            pIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            pDirection = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            x = CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iPos);
            y = CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iPos);

            // Out-of-range indices are skipped only after their fields are read, which keeps the
            // cursor aligned.
            if (pIdx >= m_NpcLastPos.Length)
            {
                continue;
            }

            m_NpcLastPos[pIdx] = new Vector3(x, y);
            m_NpcLastDirection[pIdx] = pDirection;

            // Flags are set directly instead of through SetIsShowList, so nothing is written to
            // PlayerPrefs here.
            m_bIsShowList[pIdx] = true;
        }
    }

    private void RevIdleNpcInfoOnBed(string strPacket, ref int iPos)
    {
        UInt16 wFurIndex = 0;
        byte byFNpcIdx = 0;
        byte byAryIdx = 0;
        int iDataLen = 0;
        int iNameIdx = 0;
        byte byStrLen = 0;

        byte[] pAryFData = null;
        FNpcRdBuf StruFNpc;

        bool bActive = false;
        if (CUtensilManage.Instance == null)
            return;

        // Field order is active flag, bed furniture index, bed slot, array slot, name length, the
        // FNpcRdBuf bytes, then the name.
        bActive = CBaseConnect.PacketReadOne<bool>(strPacket, ref iPos);
        wFurIndex = CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iPos);

        if (CUtensilManage.Instance.FurnitureAry == null || wFurIndex >= CUtensilManage.Instance.FurnitureAry.Length)
            return;

        // Only furniture for which isBedFur returns more than zero is accepted, and the bed slot
        // may not exceed that returned value.
        if (DataMgrs.ItemData.isBedFur(CUtensilManage.Instance.FurnitureAry[wFurIndex].ID) <= 0)
            return;

        byFNpcIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);//ache1~2
        if (byFNpcIdx > DataMgrs.ItemData.isBedFur(CUtensilManage.Instance.FurnitureAry[wFurIndex].ID))
            return;

        byAryIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);//ache1~6
        if (byAryIdx > (byte)EMFNpcInHouse.One_6)
            return;

        // The struct byte count is its marshalled size, so a change to FNpcRdBuf's layout changes
        // how many bytes are read here.
        iDataLen = Marshal.SizeOf(typeof(FNpcRdBuf));
        byStrLen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

        // The name is read through a separate cursor starting three characters past the struct's
        // first byte, so the main cursor advances only by the struct read.
        iNameIdx = iPos + 3;
        pAryFData = CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, iDataLen);
        StruFNpc = g_Func.ByteAryToStruct<FNpcRdBuf>(pAryFData);
        StruFNpc.Name = GTransWordsFunc.GetString(CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iNameIdx, byStrLen), true); ;

        SIFFNpcAry[byAryIdx].FurIdx = wFurIndex;
        SIFFNpcAry[byAryIdx].FurFnpcIdx = byFNpcIdx;

        // An empty name falls back to the NPC table name for the record's ID.
        if (String.IsNullOrEmpty(StruFNpc.Name))
        {
            StruFNpc.Name = DataMgrs.NpcData.GetName(StruFNpc.ID);
        }

        SIFFNpcAry[byAryIdx].saveFNpcData = StruFNpc;

        // Only active entries are built now; inactive ones are just stored for a later
        // CreateNpcObjInHouse.
        if (bActive)
        {
            CreateOneNpcObjInHouse(byAryIdx);

            if (m_bSetFNpcAI && (m_IdleFNpcAIInHouses[byAryIdx] != null))
            {
                m_IdleFNpcAIInHouses[byAryIdx].StartAI();
            }
        }
    }

    private void RevHideIdleNpc(string strPacket, ref int iPos)
    {
        UInt16 wFurIndex = 0;
        byte byFNpcIdx = 0;
        byte byAryIdx = 0;
        int iAryIdx = 0;

        if (CUtensilManage.Instance == null)
            return;

        // Field order is player ID int, bed furniture index, bed slot, then array slot.
        int pPid = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
        wFurIndex = CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iPos);

        if (CUtensilManage.Instance.FurnitureAry == null || wFurIndex >= CUtensilManage.Instance.FurnitureAry.Length)
            return;

        if (DataMgrs.ItemData.isBedFur(CUtensilManage.Instance.FurnitureAry[wFurIndex].ID) <= 0)
            return;

        byFNpcIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);//ache1~2
        if (byFNpcIdx > DataMgrs.ItemData.isBedFur(CUtensilManage.Instance.FurnitureAry[wFurIndex].ID))
            return;

        byAryIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);//ache1~6
        
        if (byAryIdx > (byte)EMFNpcInHouse.One_6)
            return;

        // The slot is found by matching furniture and bed slot, not by the array slot read above,
        // and only the first match is reset.
        for (int i = 1; i <= 6; i++)
        {
            if (SIFFNpcAry[i].FurIdx == wFurIndex && SIFFNpcAry[i].FurFnpcIdx == byFNpcIdx)
            {
                // SetIsShowList saves to PlayerPrefs only when pPid is the local player's ID.
                SetIsShowList(pPid, i, false);
                m_NpcLastPos[i] = Vector3.zero;
                m_Floor[i] = 0;
                m_NpcLastDirection[i] = 0;

                iAryIdx = i;

                if (m_IdleFNpcAIInHouses[i] != null)
                {
                    m_IdleFNpcAIInHouses[i].StopWalk();
                }
                break;
            }
        }

        // Drops the matched slot's saved data, display object and AI component after its state is
        // reset above.
        ClearOne(iAryIdx);
    }

    private void RevCampSize(string strPacket, ref int iPos)
    {
        // This value indexes gFurConst.SizeKindToValidRect in RandomPos.
        HomeSceneSize = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
    }

    private void RevShowNpc(string strPacket, ref int iPos)
    {
        byte DogIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);//Idx
        int pPid = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);//Pid
        
        if (DogIdx >= m_IdleFNpcAIInHouses.Length)
        {
            return;
        }

        SetIsShowList(pPid, DogIdx, true);

        // The NPC is always put beside its bed here, whatever position was stored, and its AI then
        // walks it out.
        ushort wFurIdx = SIFFNpcAry[DogIdx].FurIdx;
        Vector3 wMapPos = FindNearPosOnBed(wFurIdx);

        if (m_NpcActions[DogIdx] != null)
        {
            m_NpcActions[DogIdx].SetMapXY(wMapPos.x, wMapPos.y);
        }
        m_NpcLastPos[DogIdx] = wMapPos;

        if (m_NpcActions[DogIdx] != null
            && m_NpcActions[DogIdx].CurrentShowObj != null)
        {
            g_Func.SetGOActive(m_NpcActions[DogIdx].CurrentShowObj.gameObject, true);
        }

        if (m_IdleFNpcAIInHouses[DogIdx] != null)
        {
            m_IdleFNpcAIInHouses[DogIdx].WalkOutFromBed();
        }
    }

    private void RevHideNpc(string strPacket, ref int iPos)
    {
        byte DogIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);     //Idx
        int pPid = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);//Pid

        if (DogIdx >= m_IdleFNpcAIInHouses.Length)
        {
            return;
        }

        SetIsShowList(pPid, DogIdx, false);
        // Zeroing the position makes the next build place the NPC beside its bed again.
        m_NpcLastPos[DogIdx] = Vector3.zero;

        if (m_IdleFNpcAIInHouses[DogIdx] != null)
        {
            m_IdleFNpcAIInHouses[DogIdx].StopWalk();
        }

        if (m_NpcActions[DogIdx] != null
            && m_NpcActions[DogIdx].CurrentShowObj != null)
        {
            g_Func.SetGOActive(m_NpcActions[DogIdx].CurrentShowObj.gameObject, false);
        }
    }

    private void RevStopWalk(string strPacket, ref int iPos)
    {
        byte DogIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);     //Idx

        if (DogIdx >= m_IdleFNpcAIInHouses.Length)
        {
            return;
        }

        // Only walking stops; the show flag and the stored position stay as they are.
        if (m_IdleFNpcAIInHouses[DogIdx] != null)
        {
            m_IdleFNpcAIInHouses[DogIdx].StopWalk();
        }
    }

    private void RevMakingThing(string strPacket, ref int iPos)
    {
        // DoMakingThing runs only if the slot has an AI component.
        byte DogIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        if (DogIdx >= m_IdleFNpcAIInHouses.Length)
        {
            return;
        }
        if (m_IdleFNpcAIInHouses[DogIdx] != null)
        {
            m_IdleFNpcAIInHouses[DogIdx].DoMakingThing();
        }
    }

    private void RevMakingThingOver(string strPacket, ref int iPos)
    {
        // Nothing follows the type byte; the making state is cleared on every slot that has AI.
        ClearMakeThingStatus();
    }

    public void ClearMakeThingStatus()
    {
        for (int i = (int)EMFNpcInHouse.One_1; i <= (int)EMFNpcInHouse.One_6; i++)
        {
            if (m_IdleFNpcAIInHouses[i] == null)
                continue;

            m_IdleFNpcAIInHouses[i].ClearMakeThingStatus();
        }
    }

    /// <summary>
    /// Hands the request to the slot's AI, which builds and sends its own packet; nothing is sent
    /// for empty or out-of-range slots.
    /// </summary>
    public void C_SSendMakeThing(int iIdx)
    {
        if (iIdx <= (int)EMFNpcInHouse.None || iIdx > (int)EMFNpcInHouse.One_6)
            return;

        if (m_IdleFNpcAIInHouses[iIdx] == null)
            return;

        m_IdleFNpcAIInHouses[iIdx].C_SSendMakeThing();
    }

    /// <summary>
    /// Marks the first slot whose NPC ID matches as the one making things and hands it to the house
    /// form; without a house form nothing changes.
    /// </summary>
    public void SetMakeNPC(ushort wNpcId)
    {
        if (wNpcId == 0)
        {
            return;
        }

        if (CHouseForm.Instance == null)
            return;

        for (int i = (int)EMFNpcInHouse.One_1; i <= (int)EMFNpcInHouse.One_6; i++)
        {
            if (m_NpcActions[i] == null)
                continue;

            if (m_NpcActions[i].ID == wNpcId)
            {
                if (m_IdleFNpcAIInHouses[i] != null)
                {
                    m_IdleFNpcAIInHouses[i].DoMakingThing();
                }

                CHouseForm.Instance.MakeNpc = m_NpcActions[i];
                return;
            }
        }
    }

    public bool GetIsShowList(int iIdx)
    {
        bool bValue = false;

        if (iIdx <= (int)EMFNpcInHouse.None || iIdx > (int)EMFNpcInHouse.One_6)
        {
            return bValue;
        }
        return m_bIsShowList[iIdx];
    }

    /// <summary>
    /// Returns the slot's display object, or null when the index is out of range or nothing is
    /// built.
    /// </summary>
    public CNpcAction GetNpc(int iIdx)
    {
        CNpcAction wAction = null;

        if (iIdx <= (int)EMFNpcInHouse.None || iIdx > (int)EMFNpcInHouse.One_6)
        {
            return wAction;
        }

        if (m_NpcActions[iIdx] == null)
        {
            return wAction;
        }
        else if (m_NpcActions[iIdx].CurrentShowObj == null)
        {
            return wAction;
        }
        else
        {
            return m_NpcActions[iIdx].CurrentShowObj;
        }
    }    

    /// <summary>
    /// 狩雖陬荌
    /// </summary>
    public void SetIsShowList(int iPID, int iIdx, Boolean bActive)
    {
        // The flag is set for any positive player ID but is persisted only for the local player;
        // IDs of zero or below are ignored.
        if (iIdx <= (int)EMFNpcInHouse.None || iIdx > (int)EMFNpcInHouse.One_6)
        return;

        if (iPID <= 0)
            return;

        m_bIsShowList[iIdx] = bActive;

        if (mPlayer != null && mPlayer.ID == iPID)
        {
            SaveShowNpcStatus(iPID);
        }
    }

    /// <summary>
    /// Reads the character at each position from None through One_6, where '1' means shown and any
    /// other character hidden; positions past the stored string keep their current flags, and a
    /// missing key changes nothing.
    /// </summary>
    public void LoadShowNpcStatus()
    {
        if (mPlayer == null)
            return;

        String wKey = string.Format(C_SaveKey, mPlayer.ID);

        String wDB = PlayerPrefs.GetString(wKey);

        if (String.IsNullOrEmpty(wDB))
            return;

        for (int i = (int)EMFNpcInHouse.None; i <= (int)EMFNpcInHouse.One_6; i++)
        {
            if (i < wDB.Length)
            {
                if (wDB[i] == '1')
                    m_bIsShowList[i] = true;
                else
                    m_bIsShowList[i] = false;
            }
        }
    }

    /// <summary>
    /// Writes one '0' or '1' per index from None through One_6, in the order LoadShowNpcStatus
    /// reads, and flushes with PlayerPrefs.Save; it refuses IDs other than the current player's.
    /// </summary>
    private void SaveShowNpcStatus(int iPID)
    {
        string wValue = string.Empty;
        string wDB = string.Empty;

        if (iPID <= 0)
            return;
        if (mPlayer == null || mPlayer.ID != iPID)
            return;

        for (int i = (int)EMFNpcInHouse.None; i <= (int)EMFNpcInHouse.One_6; i++)
        {
            if (m_bIsShowList[i])
                wDB += "1";
            else
                wDB += "0";
        }

        wValue = string.Format(C_SaveKey, iPID);

        PlayerPrefs.SetString(wValue, wDB);
        PlayerPrefs.Save();
    }
}
