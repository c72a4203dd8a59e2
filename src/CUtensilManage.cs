/*
 * Keeps the home-scene state for the current house: the owner, the floor, wall and pillar IDs,
 * furniture records in FurnitureAry, their scene objects in UtensilAry at the same index, item
 * storage, and a ten-slot making queue. Server packets fill these arrays through the Rev methods,
 * after which AddAllUtensil creates objects for records that lack one. Drag-drop requests go out
 * only for the owner and only while bWaitRespond is false; the flag is set on send and cleared
 * when a furniture or making list arrives. Update advances the first active queue entry each
 * frame, and Clear, also run on destroy, resets everything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Type;
using Game.Connect;
using Game.Utility;

/// <summary>
/// 家園的家具管理: 房子主人, 地板/牆/柱子, 家具資料 (FurnitureAry) 與場景上的家具物件 (UtensilAry),
/// 家具內存放的道具與寵物, 工作檯的製作佇列, 運動器具的砝碼位置.
/// </summary>
public class CUtensilManage : MonoBehaviour
{
    /// <summary>
    /// Points at the most recently awakened component. OnDestroy clears it only if it still refers
    /// to that one, so a newer instance is kept.
    /// </summary>
    public static CUtensilManage Instance { get; private set; }

    /// <summary>家具物件的 Prefab 名稱 (Resources/Prefabs/Utensil)</summary>
    public const string C_UtensilPrefabName = "Utensil";
    /// <summary>家具數上限 (索引 1 起)</summary>
    public const int C_MaxFurniture = 300;
    /// <summary>家具內存放道具數上限 (索引 1 起)</summary>
    public const int C_MaxSaveInFurItem = 500;
    /// <summary>製作佇列長度 (索引 1 起)</summary>
    public const int C_MaxMaking = 10;

    #region 封包類型: 64 製作 (1 開始, 5 立即完成), 62 家具操作 (6 繼續製作)
    public const byte C_MT_Making = 64;
    public const byte C_Kind_PauseMaking = 3;
    public const byte C_Kind_AbortMaking = 4;
    public const byte C_MT_House = 62;
    public const byte C_Kind_ItemToFloor = 70;
    public const byte C_Kind_ItemToUtensil = 71;
    public const byte C_Kind_UtensilToUtensil = 72;
    #endregion

    #region 運動器具砝碼的位置
    /// <summary>
    /// The hand bar and the weight item each move between a start and an end local position;
    /// ReleaseUseSportFur puts both back at their start.
    /// </summary>
    public static readonly Vector3 C_SportWeightHandBarStartPos = new Vector3(0f, 20f, 0f);
    public static readonly Vector3 C_SportWeightHandBarEndPos = new Vector3(0f, 50f, 0f);
    public static readonly Vector3 C_SportWeightItemStartPos = new Vector3(0f, 10f, 0f);
    public static readonly Vector3 C_SportWeightItemEndPos = new Vector3(0f, 40f, 0f);
    #endregion

    /// <summary>製作中的一項</summary>
    public struct rMakingThing
    {
        public ushort Id;
        public byte Quant;
        /// <summary>已經過的毫秒</summary>
        public uint PassTime;
        /// <summary>製作一個需要的秒數 (伺服器送來)</summary>
        public int NeedSecs;
        /// <summary>
        /// Only the first entry with this flag set advances in Update and becomes the player's
        /// current making slot.
        /// </summary>
        public bool bMaking;
    }

    /// <summary>展示中的家具道具</summary>
    public struct rExhibitFurItem
    {
        public ushort idx;
        public ushort ID;
    }

    /// <summary>房子主人</summary>
    public int OwnerId;
    public ushort wFloorID;
    public ushort wWallID;
    public ushort wPillarId;
    /// <summary>家園場景大小種類</summary>
    public byte HomeSceneSize;
    /// <summary>等待伺服器回應中 (避免重複送出)</summary>
    public bool bWaitRespond;
    /// <summary>藍圖 (製作配方) 索引與種類</summary>
    public byte BluePrintIdx;
    public byte BluePrintKind;
    /// <summary>製作訊息的進行步驟 (0 = 沒有) 與對象</summary>
    public byte MsgStep;
    public ushort MsgIdx2;

    /// <summary>
    /// Both arrays are indexed 1..C_MaxFurniture and share indexes, since AddAllUtensil stores the
    /// object for FurnitureAry[i] in UtensilAry[i]; lookups skip index 0.
    /// </summary>
    public rdRE_Furniture[] FurnitureAry = new rdRE_Furniture[C_MaxFurniture + 1];
    public TGdUtensil[] UtensilAry = new TGdUtensil[C_MaxFurniture + 1];
    public rSaveInFurItem[] SIFItemary = new rSaveInFurItem[C_MaxSaveInFurItem + 1];
    /// <summary>
    /// Slots run 1..C_MaxMaking, and an Id of 0 marks a free slot.
    /// </summary>
    public rMakingThing[] MakingThingAry = new rMakingThing[C_MaxMaking + 1];
    public rExhibitFurItem ExhibitFurItem;

    /// <summary>家具內休息的寵物 (由床鋪寵物管理保存)</summary>
    public rSaveInFurFNpcBuf[] SIFFNpcAry
    {
        // Returns an empty array when the manager is missing, so callers can loop without null
        // checks.
        get
        {
            if (WL.GameManager != null && WL.GameManager.IdleNpcInHouseManager)
            {
                return WL.GameManager.IdleNpcInHouseManager.SIFFNpcAry;
            }
            return m_aryEmptyFNpc;
        }
    }
    /// <summary>
    /// One shared empty array, so the fallback allocates nothing per call.
    /// </summary>
    private readonly rSaveInFurFNpcBuf[] m_aryEmptyFNpc = new rSaveInFurFNpcBuf[0];

    /// <summary>家具圖集與圍裙 (展示道具) 圖集的名稱, 換場景時釋放用</summary>
    private readonly HashSet<string> m_tFurAtlasSet = new HashSet<string>();
    private readonly HashSet<string> m_tApronAtlasSet = new HashSet<string>();
    /// <summary>佔用中的運動器具</summary>
    private int m_iUseSportFurIdx;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        // Destroys the furniture objects and drops all data before the static reference is
        // released.
        Clear();
        if (Instance == this)
        {
            Instance = null;
        }
    }

    #region 主人與查詢

    public bool isOwner()
    {
        // OwnerId 0 means no house is loaded, so nobody counts as the owner then.
        return WL.InGamePlayer != null && OwnerId != 0 && WL.InGamePlayer.ID == OwnerId;
    }

    /// <summary>該 ID 的家具在 FurnitureAry 的索引, 沒有時傳回 0</summary>
    public ushort FindFurIdx(ushort wFurID)
    {
        // Index 0 is skipped, which lets a return of 0 mean not found.
        for (int i = 1; i < FurnitureAry.Length; i++)
        {
            if (FurnitureAry[i].ID == wFurID)
            {
                return (ushort)i;
            }
        }
        return 0;
    }

    public ushort FindFurnitureIdx(ushort wFurID)
    {
        return FindFurIdx(wFurID);
    }

    /// <summary>該 ID 的工作檯 (放在地板上而非疊在其他家具上) 的索引</summary>
    public ushort FindFurnitureIdxFromWorkPlatform(ushort wFurID)
    {
        for (int i = 1; i < UtensilAry.Length; i++)
        {
            TGdUtensil cUt = UtensilAry[i];
            // DnFurID 0 means the piece stands on the floor rather than on another piece.
            if (cUt && cUt.ID == wFurID && cUt.DnFurID == 0)
            {
                return (ushort)i;
            }
        }
        return 0;
    }

    /// <summary>該 ID 的家具物件在 UtensilAry 的索引, 沒有時傳回 0</summary>
    public ushort FindUtensilIdx(ushort wFurID)
    {
        for (int i = 1; i < UtensilAry.Length; i++)
        {
            if (UtensilAry[i] && UtensilAry[i].ID == wFurID)
            {
                return (ushort)i;
            }
        }
        return 0;
    }

    public TGdUtensil GetGdUtensilByFurIdx(ushort wFurIdx)
    {
        for (int i = 1; i < UtensilAry.Length; i++)
        {
            if (UtensilAry[i] && UtensilAry[i].FurIdx == wFurIdx)
            {
                return UtensilAry[i];
            }
        }
        return null;
    }

    public TGdUtensil GetTmpGdUtensil(ushort wFurID)
    {
        // FindUtensilIdx returns 0 on a miss, which is mapped to null here.
        int iIdx = FindUtensilIdx(wFurID);
        return iIdx > 0 ? UtensilAry[iIdx] : null;
    }

    /// <summary>該家具上面是否疊著其他家具</summary>
    public bool CheckHaveAboveFur(ushort wFurIdx)
    {
        for (int i = 1; i < UtensilAry.Length; i++)
        {
            // DnFurID holds the index of the piece underneath; the != 0 test means an index of 0
            // never matches.
            if (UtensilAry[i] && UtensilAry[i].DnFurID != 0 && UtensilAry[i].DnFurID == wFurIdx)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>家中是否有電腦 (製作用的家具)</summary>
    public bool isPCinHouse()
    {
        for (int i = 1; i < FurnitureAry.Length; i++)
        {
            // Occupied records are checked with the item data's computer test; with no item data,
            // nothing counts.
            if (FurnitureAry[i].ID != 0
                && Game.Data.DataMgrs.ItemData != null && Game.Data.DataMgrs.ItemData.isComputer(FurnitureAry[i].ID))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 製作佇列中第 iSkip 項之後, 正在製作的項目索引, 沒有時傳回 0
    /// </summary>
    public int FindMaker(int iSkip)
    {
        // The search starts right after iSkip, e.g. FindMaker(2) checks slots 3..10, and
        // FindMaker(0) returns the first active slot.
        for (int i = iSkip + 1; i < MakingThingAry.Length; i++)
        {
            if (MakingThingAry[i].Id != 0 && MakingThingAry[i].bMaking)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>寵物是否在營地 (家中床鋪)</summary>
    public bool CheckCampPetExist(int iNpcID)
    {
        rSaveInFurFNpcBuf[] aryFNpc = SIFFNpcAry;
        for (int i = 0; i < aryFNpc.Length; i++)
        {
            // An ID of 0 never matches, even against empty pet entries.
            if (aryFNpc[i].saveFNpcData.ID == iNpcID && iNpcID != 0)
            {
                return true;
            }
        }
        return false;
    }

    #endregion

    #region 製作佇列

    /// <summary>製作佇列的空位, 滿了傳回 0</summary>
    public int FindMakingThingAryEmpty()
    {
        for (int i = 1; i < MakingThingAry.Length; i++)
        {
            if (MakingThingAry[i].Id == 0)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>佇列中的項數, 空的傳回 0</summary>
    public int CheckEmpty()
    {
        // Returns the number of occupied slots, so 0 means the queue is empty; e.g. three queued
        // items give 3.
        int iCount = 0;
        for (int i = 1; i < MakingThingAry.Length; i++)
        {
            if (MakingThingAry[i].Id != 0)
            {
                iCount++;
            }
        }
        return iCount;
    }

    /// <summary>配方需要的數量是否超過建議 (佇列已滿)</summary>
    public bool CheckOverSuggest(Game.Data.COneCompoundItemRdData rCompound)
    {
        // True when the recipe has no item or when FindMakingThingAryEmpty finds no free slot.
        return rCompound.ItemId == 0 || FindMakingThingAryEmpty() == 0;
    }

    /// <summary>製作 iQuant 個道具需要的秒數</summary>
    public int GetMakeRequireTime(int iItemID, int iQuant)
    {
        for (int i = 1; i < MakingThingAry.Length; i++)
        {
            if (iItemID != 0 && MakingThingAry[i].Id == iItemID)
            {
                // The first slot holding this item supplies the per-item seconds, and quantities
                // below 1 count as 1; e.g. NeedSecs 30 with Quant 4 gives 120, and with Quant 0
                // gives 30.
                return MakingThingAry[i].NeedSecs * Math.Max(1, iQuant);
            }
        }
        return 0;
    }

    void SendMaking(byte byKind)
    {
        if (WL.GameManager != null && WL.GameManager.FConnect != null)
        {
            // Sends the owner ID as the payload of a C_MT_Making message of the given kind.
            WL.GameManager.FConnect.SedMessage(C_MT_Making, byKind, CBaseConnect.IntToChar(OwnerId));
        }
    }

    public void DoPauseMaking()
    {
        for (int i = 1; i < MakingThingAry.Length; i++)
        {
            // The flags are cleared locally first, so Update stops counting before any server
            // reply.
            MakingThingAry[i].bMaking = false;
        }
        SendMaking(C_Kind_PauseMaking);
    }

    public void DoAbortMaking()
    {
        // Clears the whole queue, slot 0 included, before asking the server to abort.
        Array.Clear(MakingThingAry, 0, MakingThingAry.Length);
        SendMaking(C_Kind_AbortMaking);
    }

    /// <summary>繼續製作 (要求已由電腦介面送出); bFromStart 為 true 時第一項重新計時</summary>
    public void DoContinueMaking(bool bFromStart)
    {
        for (int i = 1; i < MakingThingAry.Length; i++)
        {
            // Only the first occupied slot is restarted; with bFromStart, its elapsed time drops
            // back to 0.
            if (MakingThingAry[i].Id != 0)
            {
                if (bFromStart)
                {
                    MakingThingAry[i].PassTime = 0;
                }
                MakingThingAry[i].bMaking = true;
                break;
            }
        }
    }

    void Update()
    {
        for (int i = 1; i < MakingThingAry.Length; i++)
        {
            if (MakingThingAry[i].Id != 0 && MakingThingAry[i].bMaking)
            {
                // Seconds become whole milliseconds, e.g. a 0.0167 s frame adds 16; only the first
                // active slot advances per frame.
                MakingThingAry[i].PassTime += (uint)(Time.deltaTime * 1000f);
                break;
            }
        }
    }

    #endregion

    #region 伺服器送來 (CConnect.Social 分派)

    /// <summary>家園資訊: 主人 ID (int), 場景大小 (byte), 地板, 牆, 柱子的 ID (word)</summary>
    public void RevHouseInfo(string strPacket, ref int iPos)
    {
        // Fields are read in packet order and iPos advances by ref, so the caller continues after
        // this record.
        OwnerId = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
        HomeSceneSize = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        wFloorID = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
        wWallID = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
        SetPillarID(CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos));
    }

    /// <summary>
    /// 家具 (全部或拖放的結果): 每筆 索引 (word), ID (word, 0 = 移除), X, Y, Z (int), 方位, 所在地板 (byte).
    /// 換掉的家具物件重建; 等待中的拖放要求就此完成.
    /// </summary>
    public void RevFurniture(string strPacket, ref int iPos)
    {
        // Any furniture reply ends the wait, so drag-drop requests can be sent again.
        bWaitRespond = false;
        while (iPos + 17 <= strPacket.Length)
        {
            ushort wIdx = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
            rdRE_Furniture rFur = new rdRE_Furniture();
            rFur.initial();
            rFur.ID = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
            rFur.X = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            rFur.Y = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            rFur.Z = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            rFur.Direction = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            rFur.FloorIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            // Out-of-range indexes are still read in full to keep iPos in step, and are then
            // discarded.
            if (wIdx == 0 || wIdx > C_MaxFurniture)
            {
                continue;
            }
            // The old object at this index is destroyed so AddAllUtensil rebuilds it from the new
            // record; a record with ID 0 leaves the slot without an object.
            if (UtensilAry[wIdx])
            {
                g_Func.DestroyAndGC(UtensilAry[wIdx].gameObject);
                UtensilAry[wIdx] = null;
            }
            FurnitureAry[wIdx] = rFur;
        }
        AddAllUtensil();
    }

    /// <summary>製作佇列: 每筆 位置 (byte 1 ~ 10), 道具 ID (word), 數量 (byte), 一個的秒數 (int), 製作中 (byte); 沒有的位置清空; 玩家的製作狀態隨之更新</summary>
    public void RevMakingList(string strPacket, ref int iPos)
    {
        bWaitRespond = false;
        // The queue is wiped first, so positions missing from the packet end up empty.
        Array.Clear(MakingThingAry, 0, MakingThingAry.Length);
        while (iPos + 9 <= strPacket.Length)
        {
            byte byIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            rMakingThing rMake = new rMakingThing();
            rMake.Id = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
            rMake.Quant = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            rMake.NeedSecs = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            rMake.bMaking = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos) != 0;
            // Positions outside 1..C_MaxMaking are read but dropped.
            if (byIdx > 0 && byIdx <= C_MaxMaking)
            {
                MakingThingAry[byIdx] = rMake;
            }
        }
        // 玩家的製作狀態 (電腦介面與家園介面讀取): 佇列中的位置, 製作中的位置與預計完成時間
        Cplayer player = WL.InGamePlayer;
        if (player == null)
        {
            return;
        }
        player.MakingIdxList.Clear();
        player.MakingThingIdx = 0;
        player.MakeEndTime = DateTime.MinValue;
        for (byte i = 1; i < MakingThingAry.Length; i++)
        {
            if (MakingThingAry[i].Id == 0)
            {
                continue;
            }
            player.MakingIdxList.Add(i);
            // Only the first slot flagged as making sets the player's current slot and end time;
            // with none, MakingThingIdx stays 0 and MakeEndTime stays DateTime.MinValue.
            if (MakingThingAry[i].bMaking && player.MakingThingIdx == 0)
            {
                player.MakingThingIdx = i;
                player.MakeRequireTime = GetMakeRequireTime(MakingThingAry[i].Id, MakingThingAry[i].Quant);
                player.MakeEndTime = DateTime.Now.AddSeconds(player.MakeRequireTime);
            }
        }
        if (CHouseForm.Instance)
        {
            CHouseForm.Instance.RefreshBtnComputer();
        }
        // 製作中: 電腦只能暫停, 中止, 立即完成, 佇列不可拖動 (同電腦介面開啟時的設定)
        if (CComputerForm.Instance && player.MakingThingIdx != 0)
        {
            CComputerForm.Instance.BtnMakeUp.isEnabled = false;
            CComputerForm.Instance.BtnPause.isEnabled = true;
            CComputerForm.Instance.BtnAbortMaking.isEnabled = true;
            CComputerForm.Instance.BtnCompleteMake.isEnabled = true;
            CComputerForm.Instance.SetBtnDrag(false);
        }
    }

    #endregion

    #region 家具擺放

    /// <summary>在場景上建立所有家具物件</summary>
    public void AddAllUtensil()
    {
        for (int i = 1; i < FurnitureAry.Length; i++)
        {
            // Empty records and records that already have an object are skipped, so a second call
            // creates nothing new.
            if (FurnitureAry[i].ID == 0 || UtensilAry[i])
            {
                continue;
            }
            GameObject oParent = CHouseManager.Instance ? CHouseManager.Instance.gameObject : null;
            GameObject oFur = WL.InstanceGameObject(C_UtensilPrefabName, oParent);
            // If the prefab yields nothing, an empty object with that name is created under the
            // same parent instead.
            if (oFur == null)
            {
                oFur = new GameObject(C_UtensilPrefabName);
                if (oParent != null)
                {
                    oFur.transform.SetParent(oParent.transform, false);
                }
            }
            // Reuses a TGdUtensil already on the object or adds one.
            TGdUtensil cUt = oFur.GetComponent<TGdUtensil>() ?? oFur.AddComponent<TGdUtensil>();
            cUt.rdFur = FurnitureAry[i];
            cUt.ID = FurnitureAry[i].ID;
            cUt.Index = i;
            // Index and FurIdx both equal the array position, which GetGdUtensilByFurIdx and
            // DropUtensilToUtensil rely on.
            cUt.FurIdx = (ushort)i;
            UtensilAry[i] = cUt;
        }
    }

    public void SetPillarID(ushort wID)
    {
        wPillarId = wID;
    }

    /// <summary>把背包道具放到地板格 (iGridX, iGridY)</summary>
    public void DropItemToFloor(CustomDragDropItem cItem, int iGridX, int iGridY)
    {
        // Only the owner may move things, and only one request may be pending at a time.
        if (cItem == null || !isOwner() || bWaitRespond)
        {
            return;
        }
        // Set before sending; RevFurniture, RevMakingList or Clear resets it.
        bWaitRespond = true;
        // The bag slot and grid coordinates are cast to single bytes, so the values must lie in
        // 0..255.
        WL.GameManager.FConnect.SedMessage(C_MT_House, C_Kind_ItemToFloor,
            CBaseConnect.ByteToChar((byte)cItem.iTag) + CBaseConnect.ByteToChar((byte)iGridX) + CBaseConnect.ByteToChar((byte)iGridY));
    }

    /// <summary>把背包道具放到家具 iUtensilIdx 上</summary>
    public void DropItemToUtensil(CustomDragDropItem cItem, int iUtensilIdx)
    {
        if (cItem == null || !isOwner() || bWaitRespond)
        {
            return;
        }
        bWaitRespond = true;
        // The target furniture index is sent as a word, which covers 1..C_MaxFurniture.
        WL.GameManager.FConnect.SedMessage(C_MT_House, C_Kind_ItemToUtensil,
            CBaseConnect.ByteToChar((byte)cItem.iTag) + CBaseConnect.WordToChar((ushort)iUtensilIdx));
    }

    /// <summary>把家具疊到另一個家具上</summary>
    public void DropUtensilToUtensil(TGdUtensil cUtensil, int iTargetIdx)
    {
        if (cUtensil == null || !isOwner() || bWaitRespond)
        {
            return;
        }
        bWaitRespond = true;
        WL.GameManager.FConnect.SedMessage(C_MT_House, C_Kind_UtensilToUtensil,
            CBaseConnect.WordToChar((ushort)cUtensil.Index) + CBaseConnect.WordToChar((ushort)iTargetIdx));
    }

    /// <summary>離開運動器具: 砝碼回到起始位置</summary>
    public void ReleaseUseSportFur()
    {
        // The index is checked against the array, and the object is checked to exist, before the
        // weights move; the index resets to 0 either way.
        if (m_iUseSportFurIdx > 0 && m_iUseSportFurIdx < UtensilAry.Length && UtensilAry[m_iUseSportFurIdx])
        {
            UtensilAry[m_iUseSportFurIdx].DoMoveSportWeightHandBar(C_SportWeightHandBarStartPos);
            UtensilAry[m_iUseSportFurIdx].DoMoveSportWeightItem(C_SportWeightItemStartPos);
        }
        m_iUseSportFurIdx = 0;
    }

    /// <summary>主角使用中的運動器具的經驗條放到器具上方</summary>
    public void SetSportExpBarPos()
    {
        if (WL.InGamePlayer == null)
        {
            return;
        }
        // The player's SitFurIdxPos is looked up as a furniture ID; a miss returns 0 and leaves
        // the stored index unchanged.
        int iIdx = FindUtensilIdx((ushort)WL.InGamePlayer.SitFurIdxPos);
        if (iIdx <= 0)
        {
            return;
        }
        // Remembered so ReleaseUseSportFur can return this piece's weights to their start.
        m_iUseSportFurIdx = iIdx;
        TGdUtensil cUt = UtensilAry[iIdx];
        if (cUt.SportExpBar != null)
        {
            // Places the bar 60 units above the furniture's local position.
            cUt.SportExpBar.transform.localPosition = cUt.transform.localPosition + new Vector3(0f, 60f, 0f);
        }
    }

    /// <summary>家具 (由下往上) 的調整點: 疊在其上的家具的位移</summary>
    public static Vector2 GetFurAdjPointUp(ushort wFurID)
    {
        if (Game.Data.DataMgrs.ItemData == null || wFurID == 0)
        {
            return Vector2.zero;
        }
        // The offset is the item's height in grid cells times the vertical grid spacing, e.g.
        // ItemH 2 gives twice C_GridSpace_Y upward.
        return new Vector2(0f, Game.Data.DataMgrs.ItemData.GetOneItem(wFurID).ItemH * CHouseManager.C_GridSpace_Y);
    }

    #endregion

    #region 圖集

    public bool IsFurAtlas(string strAtlasName)
    {
        // Null or empty names report false; the sets are filled by AddFurAtlas and
        // AddAtlasInApronAtlasList.
        return !string.IsNullOrEmpty(strAtlasName) && m_tFurAtlasSet.Contains(strAtlasName);
    }

    public bool IsInApronThingAtlas(string strAtlasName)
    {
        return !string.IsNullOrEmpty(strAtlasName) && m_tApronAtlasSet.Contains(strAtlasName);
    }

    public void AddAtlasInApronAtlasList(string strAtlasName)
    {
        if (!string.IsNullOrEmpty(strAtlasName))
        {
            // A HashSet keeps each name once, so repeated adds have no extra effect and one Del
            // removes the name.
            m_tApronAtlasSet.Add(strAtlasName);
        }
    }

    public void DelAtlasInApronAtlasList(string strAtlasName)
    {
        if (!string.IsNullOrEmpty(strAtlasName))
        {
            m_tApronAtlasSet.Remove(strAtlasName);
        }
    }

    public void AddFurAtlas(string strAtlasName)
    {
        if (!string.IsNullOrEmpty(strAtlasName))
        {
            m_tFurAtlasSet.Add(strAtlasName);
        }
    }

    #endregion

    /// <summary>
    /// 登出/離開家園: 清掉所有家具資料與物件
    /// </summary>
    public void Clear()
    {
        // Starts at 0 so the unused slot is reset too; FurnitureAry has the same length, so one
        // loop covers both arrays.
        for (int i = 0; i < UtensilAry.Length; i++)
        {
            if (UtensilAry[i])
            {
                g_Func.DestroyAndGC(UtensilAry[i].gameObject);
            }
            UtensilAry[i] = null;
            FurnitureAry[i] = new rdRE_Furniture();
        }
        Array.Clear(SIFItemary, 0, SIFItemary.Length);
        Array.Clear(MakingThingAry, 0, MakingThingAry.Length);
        ExhibitFurItem = new rExhibitFurItem();
        m_tFurAtlasSet.Clear();
        m_tApronAtlasSet.Clear();
        OwnerId = 0;
        wFloorID = 0;
        wWallID = 0;
        wPillarId = 0;
        BluePrintIdx = 0;
        BluePrintKind = 0;
        MsgStep = 0;
        MsgIdx2 = 0;
        // Clearing the flag lets the next house accept drag-drop requests.
        bWaitRespond = false;
        m_iUseSportFurIdx = 0;
    }
}
