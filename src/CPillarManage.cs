/*
 * Keeps a home's pillars on a 16 by 24 cell grid per floor and lets the house owner add, delete
 * and move them. Each cell is tracked three ways: a THomePillar in PillarAry with its ID and
 * visual, a bit in the floor's mask (floors 0 and 1 only) that is exchanged with the server, and a
 * byte in m_PillarBlock used for collision tests. SetMode snapshots masks and IDs when editing
 * starts, and on leaving the changes are sent by SendChange or undone by DenyChange. RevData and
 * RevAdjustPillar apply server packets through AddOne and DelOne.
 */
using Game.Connect;
using Game.Const;
using Game.Data;
using Game.Logic;
using static Game.Logic.UIHandle;
using Game.Type;
using Game.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CPillarManage : CBaseManage
{
    /// <summary>
    /// Current editing mode; None means not editing, and CreatePillar, GetIdlePillar and SetMode
    /// set collider states from it.
    /// </summary>
    private E_PillarWorkMode m_EWorkMode;

    private Cplayer m_Player;

    /// <summary>
    /// Semi-transparent ghost pillar that follows the cursor in Add mode and is the template
    /// CreatePillar clones; the mTempPillarObj getter builds it on first use.
    /// </summary>
    private CPillarUtensil m_TempPillarObj;
    private BoxCollider m_TempPillarBox;
    private UISprite uiSprite;

    /// <summary>
    /// Cells indexed [floor 0..4, x 0..16, y 0..24]; Awake fills every slot, but the methods only
    /// address x 1..16 and y 1..24, so index 0 is never reached.
    /// </summary>
    private THomePillar[,,] PillarAry = new THomePillar[5,17,25];
    /// <summary>
    /// Snapshot of the current floor's pillar IDs, taken by SetMode when editing starts; DenyChange
    /// compares PillarAry against it to undo edits.
    /// </summary>
    private int[,] TempPillarIdAry = new int[17, 25];
    /// <summary>
    /// Occupancy masks for floors 0 and 1 only; the temp list holds the snapshot copied in SetMode,
    /// and SetMode and SendChange count the differing bytes 1..48 between the two.
    /// </summary>
    private CPillarBitAryInfo[] m_PillarBitAryList = new CPillarBitAryInfo[2];
    private CPillarBitAryInfo[] m_TempPillarBitAryList = new CPillarBitAryInfo[2];

    /// <summary>
    /// Pillars that AddOne placed and DelOne has not yet removed; ChangePillarID and
    /// SetAllPillarBoxStatus walk this list instead of the whole array.
    /// </summary>
    private List<THomePillar> m_CurrentHomePillarList = new List<THomePillar>();

    private Vector3 m_v3PreFloorPos = Vector3.zero;
    /// <summary>
    /// Per-cell collision byte read by IsPillarDash: AddOne writes 1, DelOne writes 0, and
    /// FreshPillar and ClearData reallocate it, zeroing every floor.
    /// </summary>
    private byte[,,] m_PillarBlock = new byte[5, 17, 25];

    /// <summary>
    /// Pool that GetIdlePillar takes from the front of; DestroyObj destroys its objects and empties
    /// it.
    /// </summary>
    private List<CPillarUtensil> m_RecyclePillarPoll = new List<CPillarUtensil>();
    public List<CPillarUtensil> mRecyclePillarPoll
    {
        get { return m_RecyclePillarPoll; }
    }
    /// <summary>
    /// Caches WL.InGamePlayer on first use; ClearData drops the cache so the next access fetches
    /// the player again.
    /// </summary>
    private Cplayer mPlayer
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

    /// <summary>
    /// Destroys every pillar visual and pooled object. ResetOnLogout runs it before ClearData
    /// because THomePillar.Clear can null the GdUtensil references this loop reads.
    /// </summary>
    void DestroyObj()
    {
        for (int i = 0; i <= 4; i++)
        {
            for (int j = 0; j <= 16; j++)
            {
                for (int k = 0; k <= 24; k++)
                {
                    if (PillarAry[i, j, k].GdUtensil != null)
                    {
                        UnityEngine.Object.Destroy(PillarAry[i, j, k].GdUtensil.gameObject);
                    }
                }
            }
        }


        for (int m = 0; m < mRecyclePillarPoll.Count; m++)
        {
            if (mRecyclePillarPoll[m] != null)
            {
                UnityEngine.Object.Destroy(mRecyclePillarPoll[m].gameObject);
            }
        }
        mRecyclePillarPoll.Clear();

        // Destroy receives the component, not its GameObject, and the field is kept; Unity's null
        // comparison on the destroyed component lets the mTempPillarObj getter build a new ghost
        // later.
        UnityEngine.Object.Destroy(m_TempPillarObj);
        m_TempPillarBox = null;
    }

    /// <summary>
    /// Resets all logical state: cell IDs and visuals through THomePillar.Clear, the ID snapshot,
    /// both mask lists, the block array, the mode and the cached player. Pooled objects are not
    /// destroyed here; the list is only emptied.
    /// </summary>
    void ClearData()
    {
        m_CurrentHomePillarList.Clear();
        mRecyclePillarPoll.Clear();

        for (int i = 0; i <= 4; i++)
        {
            for (int j = 0; j <= 16; j++)
            {
                for (int k = 0; k <= 24; k++)
                {
                    PillarAry[i, j, k].Clear();
                }
            }
        }

        TempPillarIdAry = new int[17, 25];

        mEWorkMode = E_PillarWorkMode.E_PillarWorkMode_None;
        for (int i = 0; i < m_PillarBitAryList.Length; i++)
        {
            m_PillarBitAryList[i].Clear();
        }
        for (int i = 0; i < m_TempPillarBitAryList.Length; i++)
        {
            m_TempPillarBitAryList[i].Clear();
        }

        m_Player = null;
        m_PillarBlock = new byte[5, 17, 25];
    }

    public E_PillarWorkMode mEWorkMode
    {
        get { return m_EWorkMode; }
        set { m_EWorkMode = value; }
    }
    /// <summary>
    /// Builds the ghost on first use by cloning the UI node at the given path, or by adding the
    /// component to that node when cloning returns null. While that node does not exist it returns
    /// null, and several callers test it to mean the house editing UI is present, so reading this
    /// property can create the ghost as a side effect.
    /// </summary>
    public CPillarUtensil mTempPillarObj
    {
        get
        {
            if (m_TempPillarObj == null)
            {
                GameObject goTemp = GameObject.Find("UI Root/House/Furniture");
                if (goTemp)
                {
                    m_TempPillarObj = CDupFunc.CloneGameObject<CPillarUtensil>(goTemp, new Vector3(0, 0));
                    if (m_TempPillarObj == null)
                    {
                        m_TempPillarObj = goTemp.AddComponent<CPillarUtensil>();
                    }
                    m_TempPillarObj.name = "Pillar";

                    // The ghost starts with the configured pillar item ID from CUtensilManage, and
                    // its sprite comes from that item's left picture ID.
                    m_TempPillarObj.ID = CUtensilManage.Instance.wPillarId;
                    COneItemData tOneItemData = Game.Data.DataMgrs.ItemData.GetOneItem(m_TempPillarObj.ID);
                    m_TempPillarObj.SetSpriteName(tOneItemData.PicLeftId.ToString());
                    m_TempPillarObj.SetSprite(null);

                    m_TempPillarBox = m_TempPillarObj.GetComponent<BoxCollider>();
                    if (m_TempPillarBox == null)
                    {
                        m_TempPillarBox = m_TempPillarObj.gameObject.AddComponent<BoxCollider>();
                    }

                    if (m_TempPillarBox != null)
                    {
                        // With its collider off, the ghost is not hit by UI input.
                        m_TempPillarBox.enabled = false;
                    }

                    uiSprite = m_TempPillarObj.GetComponent<UISprite>();
                    if (uiSprite != null)
                    {
                        // Alpha 0.75 marks the ghost as a preview; AddOne sets placed clones back
                        // to 1.
                        uiSprite.alpha = 0.75f;
                    }
                    g_Func.SetGOActive(m_TempPillarObj, false);
                }
            }
            return m_TempPillarObj;
        }

    }
    /// <summary>
    /// Allocates a THomePillar for every index of every floor, each storing its own x and y, plus
    /// both pairs of mask holders; ClearData and the other methods dereference these without
    /// creating them.
    /// </summary>
    void Awake()
    {
        for (int i = 0; i <= 4; i++)
        {
            for (int j = 0; j <= 16; j++)
            {
                for (int k = 0; k <= 24; k++)
                {
                    PillarAry[i, j, k] = new THomePillar(j, k);
                }
            }
        }

        for (int i = 0; i < m_PillarBitAryList.Length; i++)
        {
            m_PillarBitAryList[i] = new CPillarBitAryInfo();
        }
        for (int i = 0; i < m_TempPillarBitAryList.Length; i++)
        {
            m_TempPillarBitAryList[i] = new CPillarBitAryInfo();
        }
    }

    /// <summary>
    /// Polls the cursor every frame; the called method does nothing outside Add mode.
    /// </summary>
    void Update()
    {
        AddPillarOnBtnUpForPC();
    }

    #region 添加柱子相关
    /// <summary>
    /// 添加柱子-for pc
    /// </summary>
    void AddPillarOnBtnUpForPC()
    {
        // Only when the owner has a ghost, a house form and a player: each frame it clears the
        // previous tile tint, moves the ghost to the hovered furniture-grid cell and tints that
        // cell.
        if (mEWorkMode == E_PillarWorkMode.E_PillarWorkMode_Add)
        {
            if (CUtensilManage.Instance.isOwner())
            {
                if (mTempPillarObj != null && CHouseForm.Instance != null && mPlayer != null)
                {
                    mTempPillarObj.RecoverFloorColor();

                    TPoint tPos = CHouseForm.Instance.GetHoveredGridPos();
                    // Screen position from furniture-grid (X,Y) is x = -680 + 30X + 30(50 - Y) and
                    // y = -182 + 15(50 - Y) - 15X. For (29,27): x = -680 + 870 + 690 = 880 and y =
                    // -182 + 345 - 435 = -272. AddOne, DelOne and CPillarUtensil use the same
                    // formula.
                    mTempPillarObj.transform.localPosition = new Vector3((-720 + 40) + tPos.x * 30 + (50 - tPos.y) * 30, -182 + (50 - tPos.y) * 15 - tPos.x * 15);
                    mTempPillarObj.ChangeTargetFloorColor(new Vector3(tPos.x, tPos.y));


                    if (Input.GetMouseButtonUp(0))//up
                    {
                        // Furniture grid converts to pillar cell by X - 28 and Y - 26, so hovered
                        // (29,27) becomes cell (1,1); bShowMsg true shows a message when the cell
                        // is blocked.
                        AddOne(tPos.x - 29 + 1, tPos.y - 27 + 1, mPlayer.NowFloorIdx, true);

                        mTempPillarObj.RecoverFloorColor();
                    }
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Order matters: DestroyObj reads the visuals that the THomePillar.Clear calls inside
    /// ClearData release.
    /// </summary>
    public override void ResetOnLogout()
    {
        DestroyObj();
        ClearData();
    }

    /// <summary>
    /// Clones the ghost, so a new pillar copies its sprite and 0.75 alpha until AddOne sets alpha
    /// to 1. Colliders stay off in None and Add and are on in other modes such as Del and Move,
    /// where pillars are pressed or dragged. Returns null when no ghost can be built.
    /// </summary>
    CPillarUtensil CreatePillar()
    {
        CPillarUtensil retObj = null;
        if (mTempPillarObj != null)
        {
            retObj = CDupFunc.CloneGameObject<CPillarUtensil>(mTempPillarObj.gameObject, new Vector3(0, 0));

            BoxCollider tBox = retObj.GetComponent<BoxCollider>();
            if (tBox != null)
            {
                if (mEWorkMode == E_PillarWorkMode.E_PillarWorkMode_None || mEWorkMode == E_PillarWorkMode.E_PillarWorkMode_Add)
                {
                    tBox.enabled = false;
                }
                else
                {
                    tBox.enabled = true;
                }
            }
        }
        return retObj;
    }

    /// <summary>
    /// Entering Add, Del or Move from None snapshots the player floor's IDs and mask. Leaving for
    /// None from an edit mode counts changed mask bytes and either shows a prompt with
    /// ConformChange and DenyChange as callbacks or closes the pillar form. Any other mode value
    /// returns before anything changes.
    /// </summary>
    public void SetMode(E_PillarWorkMode eMode)
    {
        if (mPlayer == null)
        {
            return;
        }

        int iResault = 0;
        byte byFloorIdx = mPlayer.NowFloorIdx;
        switch (eMode)
        {
            case E_PillarWorkMode.E_PillarWorkMode_None:
                {
                    if (mEWorkMode == E_PillarWorkMode.E_PillarWorkMode_Add
                        || mEWorkMode == E_PillarWorkMode.E_PillarWorkMode_Del
                        || mEWorkMode == E_PillarWorkMode.E_PillarWorkMode_Move)
                    {
                        // Only floors 0 and 1 have masks, so on other floors iResault stays 0 and
                        // the form closes without a prompt.
                        if (byFloorIdx == 0 || byFloorIdx == 1)
                        {
                            for (int i = 1; i <= 48; i++)
                            {
                                if (m_PillarBitAryList[byFloorIdx].mPillarBitAry[i] != m_TempPillarBitAryList[byFloorIdx].mPillarBitAry[i])
                                {
                                    iResault += 1;
                                }
                            }
                        }
                        if (iResault > 0)
                        {
                            //是否修改
                            WarningMsgForm.showMsg(ConformChange, DenyChange, "确定这次的修改吗? ");
                        }
                        else
                        {
                            if (CHouseForm.Instance != null)
                            {
                                CHouseForm.Instance.ClosePillarForm();
                            }
                        }
                    }
                    break;
                }
            case E_PillarWorkMode.E_PillarWorkMode_Add:
            case E_PillarWorkMode.E_PillarWorkMode_Del:
            case E_PillarWorkMode.E_PillarWorkMode_Move:
                {
                    if (mEWorkMode == E_PillarWorkMode.E_PillarWorkMode_None)
                    {
                        if (byFloorIdx == 0 || byFloorIdx == 1)
                        {
                            for (int i = 1; i <= 16; i++)
                            {
                                for (int j = 1; j <= 24; j++)
                                {
                                    // The snapshot covers only x 1..16 and y 1..24 of the player's
                                    // floor.
                                    TempPillarIdAry[i, j] = PillarAry[byFloorIdx, i, j].ID;
                                }
                            }
                            // CopyTo copies the bytes into the existing temp array, so later edits
                            // to the live mask do not alter the snapshot.
                            m_PillarBitAryList[byFloorIdx].mPillarBitAry.CopyTo(m_TempPillarBitAryList[byFloorIdx].mPillarBitAry, 0);
                        }
                    }
                    break;
                }
            default:
                return;
        }

        // The mode is assigned after the switch even when the None branch has just opened the
        // prompt, so the callbacks run with editing already set to None.
        mEWorkMode = eMode;

        // bActive drives every placed pillar's collider and bActive2 the ghost: Add shows the
        // ghost with pillar colliders off, None hides the ghost with colliders off, Del and Move
        // hide the ghost and turn colliders on.
        bool bActive = true;
        bool bActive2 = false;
        if (mEWorkMode == E_PillarWorkMode.E_PillarWorkMode_Add)
        {
            if (mTempPillarObj != null)
            {
                // The ghost is moved to the origin and its record ID reset to the configured
                // pillar item before it is shown.
                mTempPillarObj.transform.localPosition = UnityEngine.Vector3.zero;
                if (CUtensilManage.Instance != null)
                {
                    mTempPillarObj.rdFur.ID = CUtensilManage.Instance.wPillarId;
                }
            }
            bActive2 = true;
            bActive = false;
        }
        else if (mEWorkMode == E_PillarWorkMode.E_PillarWorkMode_None)
        {
            bActive = false;
        }

        g_Func.SetGOActive(mTempPillarObj, bActive2);
        SetAllPillarBoxStatus(bActive);
    }
    //确定修改
    public void ConformChange()
    {
        SendChange();
        if (CHouseForm.Instance != null)
        {
            CHouseForm.Instance.ClosePillarForm();
        }
    }
    //取消修改
    public void DenyChange()
    {
        if (mPlayer == null)
        {
            return;
        }
        byte byFloorIdx = mPlayer.NowFloorIdx;
        if (byFloorIdx > (byte)4)
        {
            return;
        }
        for (int i = 1; i <= 16; i++)
        {
            for (int j = 1; j <= 24; j++)
            {
                if (PillarAry[byFloorIdx, i, j].ID != TempPillarIdAry[i, j])
                {
                    if (PillarAry[byFloorIdx, i, j].ID == 0)//add
                    {
                        AddOne(i, j, byFloorIdx);
                    }
                    else//del
                    {
                        DelOne(i, j, byFloorIdx);
                    }
                }
            }
        }

        if (CHouseForm.Instance != null)
        {
            CHouseForm.Instance.ClosePillarForm();
        }
    }

    //发送修改
    public void SendChange()
    {
        if (mPlayer == null)
        {
            return;
        }

        ushort wStartIdx = 0;
        int iBitNum = 0;
        string strPacket = "";
        CPillarBitAryInfo cPillarAry, cPillarAryTemp;
        byte byFloorIdx = mPlayer.NowFloorIdx;
        if (byFloorIdx > (byte)1)
        {
            return;
        }
        else if (byFloorIdx == (byte)1)
        {
            // Floor 1 subtracts 22 from partial-entry indexes; RevData and RevAdjustPillar add 22
            // back on receipt.
            wStartIdx = 22;
        }
        cPillarAry = m_PillarBitAryList[byFloorIdx];
        cPillarAryTemp = m_TempPillarBitAryList[byFloorIdx];

        for (int i = 1; i <= 48; i++)
        {
            if (cPillarAry.mPillarBitAry[i] != cPillarAryTemp.mPillarBitAry[i])
            {
                iBitNum += 1;
            }
        }

        if (iBitNum <= 0)
        {
            return;
        }

        strPacket = CBaseConnect.WordToChar((ushort)CHouseManager.Instance.SelectFurniture.FurIdx);

        // Example: 30 changed bytes send type 1 plus 48 bytes after the word; 3 changed bytes send
        // type 2 plus 3 × 2 bytes. Full-table bytes carry no offset.
        if (iBitNum > 24)//全表
        {
            strPacket += CBaseConnect.ByteToChar((byte)1);
            for (int i = 1; i <= 48; i++)
            {
                strPacket += CBaseConnect.ByteToChar(cPillarAry.mPillarBitAry[i]);
            }
        }
        else//部分
        {
            strPacket += CBaseConnect.ByteToChar((byte)2);
            for (int i = 1; i <= 48; i++)
            {
                if (cPillarAry.mPillarBitAry[i] != cPillarAryTemp.mPillarBitAry[i])
                {
                    // On floor 1, mask byte 25 goes out with index 3; for an index below 22 the
                    // byte cast wraps, so 5 - 22 = -17 becomes 239.
                    strPacket += CBaseConnect.ByteToChar((byte)(i - wStartIdx)) + CBaseConnect.ByteToChar((byte)(cPillarAry.mPillarBitAry[i]));
                }
            }
        }

        WL.GameManager.FConnect.SedMessage((byte)65, (byte)11, strPacket);
    }

    //服务器初始化
    public void RevData(string strPacket, ref int iPos)
    {
        if (strPacket.Length == 1)
        {
            return;
        }

        // ClearData also resets the mode to None and forgets the cached player.
        ClearData();

        byte byFloorIdx = 0;
        byte byType = 0;
        byte byNum = 0;
        CPillarBitAryInfo cPillarAry;
        ushort wStartIdx = 0;
        byte byBitIdx = 0;
        byte byBitVal = 0;
        TPoint tPos;
        tPos = new TPoint();

        while (iPos < strPacket.Length)
        {
            byFloorIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            byType = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

            if (byFloorIdx > (byte)1)
            {
                return;
            }
            cPillarAry = m_PillarBitAryList[byFloorIdx];
            if (byFloorIdx == (byte)1)
            {
                wStartIdx = 22;
            }
            switch (byType)
            {
                case 0://空
                    break;
                case 1://全部
                    byNum = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
                    for (int i = 1; i <= byNum; i++)
                    {
                        // Type 1 entry i fills slot i plus the floor offset; slot s bit j maps to
                        // cell index (s - 1) × 8 + j, so slot 3 bit 2 is index 18, which
                        // TransIdxToAryPos turns into x 2, y 2.
                        byBitIdx = (byte)(i + wStartIdx);
                        byBitVal = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
                        if (byBitVal > 0)
                        {
                            for (int j = 1; j <= 8; j++)
                            {
                                if (g_Func.GetBitVal((byte)j, byBitVal) == 1)//有
                                {
                                    tPos = TransIdxToAryPos(((byBitIdx - 1) * 8) + j);

                                    // AddOne builds a visual only when the ghost exists and the
                                    // entry is for the player's current floor; SetPillarVal
                                    // records the bit and ID regardless, so a floor the player is
                                    // not on keeps its data.
                                    if (mTempPillarObj != null)//编辑模式
                                    {
                                        AddOne(tPos.x, tPos.y, byFloorIdx);
                                    }

                                    SetPillarVal(tPos.x, tPos.y, byFloorIdx, 1);
                                }
                            }
                        }
                    }
                    break;
                case 2://部分
                    byNum = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
                    for (int i = 1; i <= byNum; i++)
                    {
                        // Type 2 reads the slot from the packet and adds the floor offset, the
                        // reverse of SendChange.
                        byBitIdx = (byte)(CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos) + wStartIdx);
                        byBitVal = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

                        for (int j = 1; j <= 8; j++)
                        {
                            if (g_Func.GetBitVal((byte)j, byBitVal) == 1)//有
                            {
                                tPos = TransIdxToAryPos(((byBitIdx - 1) * 8) + j);
                                if (mTempPillarObj != null)//编辑模式
                                {
                                    AddOne(tPos.x, tPos.y, byFloorIdx);
                                }

                                SetPillarVal(tPos.x, tPos.y, byFloorIdx, 1);
                            }
                        }

                    }
                    break;
            }
        }
    }
    /// <summary>
    /// Applies an incremental server update to one floor. For each mask byte that differs from the
    /// stored one it compares bit by bit, calls AddOne for bits that became 1 and DelOne for bits
    /// that became 0, then stores the new byte. Type 1 treats every remaining character as a mask
    /// for consecutive slots; type 2 reads (slot, mask) pairs.
    /// </summary>
    public void RevAdjustPillar(string strPacket, ref int iPos)
    {
        byte byFloorIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        byte byType = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

        if (byFloorIdx > (byte)1)
        {
            return;
        }

        // The body length is everything after the two header reads, so this update must run to the
        // end of the packet.
        int iNowPacketLen = strPacket.Length - iPos;
        int iPosNum = 0;

        ushort wStartIdx = 0;
        byte byBitIdx = 0;
        byte byNewBitVal = 0;
        byte byNewBitSubVal = 0;
        byte byOldBitSubVal = 0;
        CPillarBitAryInfo cPillarAry = m_PillarBitAryList[byFloorIdx];
        TPoint tPos;
        tPos = new TPoint();

        if (byFloorIdx == (byte)1)
        {
            wStartIdx = 22;
        }

        switch (byType)
        {
            case 1://全部
                for (int i = 1; i <= iNowPacketLen; i++)
                {
                    byBitIdx = (byte)(i + wStartIdx);
                    byNewBitVal = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

                    if (cPillarAry.mPillarBitAry[byBitIdx] != byNewBitVal)
                    {
                        // Example: stored bits 1 and 3 set, new bits 2 and 3 set: bit 1 calls
                        // DelOne, bit 2 calls AddOne, bit 3 is left alone.
                        for (int j = 1; j <= 8; j++)
                        {
                            byNewBitSubVal = g_Func.GetBitVal((byte)j, byNewBitVal);
                            byOldBitSubVal = g_Func.GetBitVal((byte)j, cPillarAry.mPillarBitAry[byBitIdx]);

                            if (byNewBitSubVal != byOldBitSubVal)
                            {
                                tPos = TransIdxToAryPos(((byBitIdx - 1) * 8) + j);

                                if (byNewBitSubVal == 1)//添加
                                {
                                    AddOne(tPos.x, tPos.y, byFloorIdx);
                                }
                                else//删除
                                {
                                    DelOne(tPos.x, tPos.y, byFloorIdx);
                                }
                            }
                        }

                        // The byte is overwritten with the server's value even when AddOne or
                        // DelOne refused the cell, so the mask follows the server while the
                        // visuals may not.
                        cPillarAry.mPillarBitAry[byBitIdx] = byNewBitVal;
                    }
                }
                break;
            case 2://部分
                // Pairs are half the remaining length; an odd trailing character is dropped by the
                // integer division.
                iPosNum = iNowPacketLen / 2;
                for (int i = 1; i <= iPosNum; i++)
                {
                    byBitIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
                    byBitIdx = (byte)(byBitIdx + wStartIdx);
                    byNewBitVal = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

                    if (cPillarAry.mPillarBitAry[byBitIdx] != byNewBitVal)
                    {
                        for (int j = 1; j <= 8; j++)
                        {
                            byNewBitSubVal = g_Func.GetBitVal((byte)j, byNewBitVal);
                            byOldBitSubVal = g_Func.GetBitVal((byte)j, cPillarAry.mPillarBitAry[byBitIdx]);

                            if (byNewBitSubVal != byOldBitSubVal)
                            {
                                tPos = TransIdxToAryPos(((byBitIdx - 1) * 8) + j);

                                if (byNewBitSubVal == 1)//添加
                                {
                                    AddOne(tPos.x, tPos.y, byFloorIdx);
                                }
                                else//删除
                                {
                                    DelOne(tPos.x, tPos.y, byFloorIdx);
                                }
                            }
                        }

                        cPillarAry.mPillarBitAry[byBitIdx] = byNewBitVal;
                    }
                }
                break;
        }
    }

    #region 检查柱子是否打架，添加柱子

    /// <summary>
    /// 是否能添加-某个器具打柱子
    /// </summary>
    /// <param name="byFloorIdx"></param>
    /// <param name="iGridX"></param>
    /// <param name="iGridY"></param>
    /// <param name="cPillarUtensil"></param>
    /// <returns></returns>
    public bool CheckDash(byte byFloorIdx, int iGridX, int iGridY, CPillarUtensil cPillarUtensil)
    {
        bool bRet = true;

        if (cPillarUtensil == null)
        {
            return bRet;
        }
        if (mPlayer == null)
        {
            return bRet;
        }
        if (mPlayer.NowFloorIdx != byFloorIdx)
        {
            return bRet;
        }
        if (byFloorIdx > (byte)4)
        {
            return bRet;
        }

        if (!gFurConst.SizeKindToValidRect2[(int)CUtensilManage.Instance.HomeSceneSize].Overlaps(new Rect(iGridX, iGridY, 1, 1)))
        {
            return bRet;
        }

        if (cPillarUtensil.IsDash())//当前柱子不受影响
        {
            return bRet;
        }
        else
        {
            // Converts by X - 28 and Y - 26, so grid (30,30) tests pillar cell (2,4).
            if (IsPillarDash(byFloorIdx, iGridX - 29 + 1, iGridY - 27 + 1))
            {
                return bRet;
            }
        }

        bRet = false;
        return bRet;
    }

    /// <summary>
    /// 左边格子是否能放器具
    /// </summary>
    /// <param name="iGirdX"></param>
    /// <param name="iGridY"></param>
    /// <param name="wUtensilID"></param>
    /// <returns></returns>
    public bool CheckPillarLB(int iGirdX, int iGridY, ushort wUtensilID)
    {
        // True only when the item carries FurPutKind flag 4 and every cell of its SizeW × SizeH
        // footprint lies in the valid rect, holds no pillar, and has a placed pillar at y - 1 in
        // pillar coordinates; the first failing cell returns false.
        bool bRet = false;
        int iPillarPosX = 0;
        int iPillarPosY = 0;

        if (iGirdX <= 0 || iGridY <= 0)
        {
            return bRet;
        }

        if (mPlayer == null)
        {
            return bRet;
        }

        THomePillar tHomePillar;
        COneItemData tOneItemData = Game.Data.DataMgrs.ItemData.GetOneItem(wUtensilID);
        if (tOneItemData.ID == 0)
        {
            return bRet;
        }

        if ((tOneItemData.FurPutKind & 4) == 0)
        {
            return bRet;
        }

        // Example: a 2 × 1 item at grid (30,28) covers pillar cells (2,2) and (3,2), which need
        // pillars at (2,1) and (3,1).
        for (int i = iGirdX; i < iGirdX + tOneItemData.SizeW; i++)
        {
            for (int j = iGridY; j < iGridY + tOneItemData.SizeH; j++)
            {
                if (!gFurConst.SizeKindToValidRect2[(int)CUtensilManage.Instance.HomeSceneSize].Overlaps(new UnityEngine.Rect(i, j, 1, 1)))
                {
                    return bRet;
                }

                iPillarPosX = i - 29 + 1;
                iPillarPosY = j - 27 + 1;
                
                //是否碰撞到柱子
                if (IsPillarDash(mPlayer.NowFloorIdx, iPillarPosX, iPillarPosY))
                {
                    return bRet;
                }

                tHomePillar = GetHomePillar(mPlayer.NowFloorIdx, iPillarPosX, iPillarPosY - 1);
                if (tHomePillar == null || tHomePillar.ID == 0)
                {
                    return bRet;
                }
            }
        }

        bRet = true;
        return bRet;
    }
    /// <summary>
    /// 右边格子是否能放器具
    /// </summary>
    /// <param name="iGirdX"></param>
    /// <param name="iGridY"></param>
    /// <param name="wUtensilID"></param>
    /// <returns></returns>
    public bool CheckPillarRB(int iGirdX, int iGridY, ushort wUtensilID)
    {
        // Counterpart of CheckPillarLB for the other side: the footprint is SizeH wide and SizeW
        // high, and each cell needs a placed pillar at x - 1 instead of y - 1, the same cell
        // SetHangOnPillar uses for a turned item.
        bool bRet = false;
        int iPillarPosX = 0;
        int iPillarPosY = 0;

        if (iGirdX <= 0 || iGridY <= 0)
        {
            return bRet;
        }

        if (mPlayer == null)
        {
            return bRet;
        }

        THomePillar tHomePillar;
        COneItemData tOneItemData = Game.Data.DataMgrs.ItemData.GetOneItem(wUtensilID);
        if (tOneItemData.ID == 0)
        {
            return bRet;
        }

        if ((tOneItemData.FurPutKind & 4) == 0)
        {
            return bRet;
        }

        for (int i = iGirdX; i < iGirdX + tOneItemData.SizeH; i++)
        {
            for (int j = iGridY; j < iGridY + tOneItemData.SizeW; j++)
            {
                if (!gFurConst.SizeKindToValidRect2[(int)CUtensilManage.Instance.HomeSceneSize].Overlaps(new UnityEngine.Rect(i, j, 1, 1)))
                {
                    return bRet;
                }

                iPillarPosX = i - 29 + 1;
                iPillarPosY = j - 27 + 1;

                //是否碰撞到柱子
                if (IsPillarDash(mPlayer.NowFloorIdx, iPillarPosX, iPillarPosY))
                {
                    return bRet;
                }

                tHomePillar = GetHomePillar(mPlayer.NowFloorIdx, iPillarPosX - 1, iPillarPosY);
                if (tHomePillar == null || tHomePillar.ID == 0)
                {
                    return bRet;
                }
            }
        }

        bRet = true;
        return bRet;
    }


    /// <summary>
    /// 添加柱子
    /// </summary>
    /// <param name="ix"></param>
    /// <param name="iy"></param>
    /// <param name="byFloorIdx"></param>
    /// <returns></returns>
    public bool AddOne(int ix, int iy, byte byFloorIdx, bool bShowMsg = false)
    {
        // Places a pillar at cell (ix, iy), in 1..16 by 1..24, on the player's current floor. It
        // fills the ghost's record with the grid position, rejects blocked cells via CheckDash,
        // reuses or creates the cell's visual, copies record and sprite into it, then updates the
        // ID, mask bit, block byte, ground temp-block map and placed list. Any failed guard or
        // blocked cell returns false with no state changed.
        bool bRet = false;
        if (mPlayer == null)
        {
            return bRet;
        }

        if (mPlayer.NowFloorIdx != byFloorIdx)
        {
            return bRet;
        }

        if (mTempPillarObj == null)
        {
            return bRet;
        }

        if (CUtensilManage.Instance == null)
        {
            return bRet;
        }

        if (ix < 1 || ix > 16)
        {
            return bRet;
        }
        if (iy < 1 || iy > 24)
        {
            return bRet;
        }

        if (byFloorIdx > (byte)4)
        {
            return bRet;
        }

        if (byFloorIdx >= m_PillarBitAryList.Length)
        {
            return bRet;
        }

        if (PillarAry[byFloorIdx, ix, iy] == null)
        {
            return bRet;
        }
        CPillarBitAryInfo cPillarAry = m_PillarBitAryList[byFloorIdx];

        mTempPillarObj.rdFur = new rdRE_Furniture();
        mTempPillarObj.rdFur.ID = CUtensilManage.Instance.wPillarId;
        // Pillar cell to furniture grid is the inverse of the X - 28, Y - 26 conversion: cell
        // (1,1) gets X 29 and Y 27.
        mTempPillarObj.rdFur.X = ix + 29 - 1;
        mTempPillarObj.rdFur.Y = iy + 27 - 1;
        mTempPillarObj.rdFur.Z = 1;
        mTempPillarObj.rdFur.FloorIdx = byFloorIdx;
        mTempPillarObj.rdFur.Direction = 0;
        mTempPillarObj.transform.localPosition = new Vector3((-720 + 40) + mTempPillarObj.rdFur.X * 30 + (50 - mTempPillarObj.rdFur.Y) * 30, -182 + (50 - mTempPillarObj.rdFur.Y) * 15 - mTempPillarObj.rdFur.X * 15);

        // The ghost is passed as the utensil, so its own IsDash state also counts as blocking.
        if (CheckDash(byFloorIdx, mTempPillarObj.rdFur.X, mTempPillarObj.rdFur.Y, mTempPillarObj))
        {
            if (bShowMsg)
            {
                AC_shortMsgForm.showMsg("此位置已有家具", 2.5f);
            }
            return bRet;
        }

        THomePillar tHomePillar = PillarAry[byFloorIdx, ix, iy];
        if (tHomePillar == null)
        {
            return bRet;
        }

        // A visual already in the cell is reused; only a cell without one gets a new clone.
        if (tHomePillar.GdUtensil == null && tHomePillar.GdUtensil == null)//柱子如果存在管他冲对不冲突直接替换
        {
            tHomePillar.GdUtensil = CreatePillar();
        }

        if (tHomePillar.GdUtensil != null)
        {
            g_Func.SetGOActive(tHomePillar.GdUtensil, true);
            tHomePillar.GdUtensil.mHomePillar = tHomePillar;

            // AddOne gives the ghost a new record on every call, so successive placed visuals do
            // not share one.
            tHomePillar.GdUtensil.rdFur = mTempPillarObj.rdFur;
            tHomePillar.GdUtensil.ID = tHomePillar.GdUtensil.rdFur.ID;
            COneItemData tOneItemData = Game.Data.DataMgrs.ItemData.GetOneItem(tHomePillar.GdUtensil.ID);
            tHomePillar.GdUtensil.SetSpriteName(tOneItemData.PicLeftId.ToString());
            tHomePillar.GdUtensil.SetSprite(null);

            tHomePillar.GdUtensil.transform.localPosition = mTempPillarObj.transform.localPosition;
            tHomePillar.GdUtensil.uiSprite.alpha = 1f;

        }

        tHomePillar.ID = mTempPillarObj.rdFur.ID;

        SetPillarVal(ix, iy, byFloorIdx, 1);
        SetPillarBlock(byFloorIdx, ix, iy, 1);
        // Marks the pillar in the ground's temporary block map with 2: its block cell and the one
        // to the right, plus the one to the left when X + Y is odd. (29,27) sums to 56 and marks
        // two cells; (30,27) sums to 57 and marks three. DelOne clears the same cells to 0.
        Vector3 v3Block = gGameRuleFunc.MapToBlockPos(-720 + 40 + tHomePillar.GdUtensil.rdFur.X * 30 + (50 - tHomePillar.GdUtensil.rdFur.Y) * 30, -182 + (50 - tHomePillar.GdUtensil.rdFur.Y) * 15 - tHomePillar.GdUtensil.rdFur.X * 15);

        NowScene.CurrMap.CurrentGround.arybyTempBlock[(int)v3Block.x, (int)v3Block.y] = 2;
        NowScene.CurrMap.CurrentGround.arybyTempBlock[(int)v3Block.x + 1, (int)v3Block.y] = 2;
        if ((tHomePillar.GdUtensil.rdFur.X + tHomePillar.GdUtensil.rdFur.Y) % 2 != 0)
        {
            NowScene.CurrMap.CurrentGround.arybyTempBlock[(int)v3Block.x - 1, (int)v3Block.y] = 2;
        }

        if (!m_CurrentHomePillarList.Contains(tHomePillar))
        {
            m_CurrentHomePillarList.Add(tHomePillar);
        }

        bRet = true;

        return bRet;
    }
    /// <summary>
    /// 删除柱子
    /// </summary>
    /// <param name="ix"></param>
    /// <param name="iy"></param>
    /// <param name="byFloorIdx"></param>
    /// <returns></returns>
    public bool DelOne(int ix, int iy, byte byFloorIdx)
    {
        // Removes the pillar at cell (ix, iy) on the player's floor; floors above 1 are refused,
        // and so is a pillar with furniture hung on either side, with a message. Otherwise it
        // clears the bit, block byte and ground cells, resets the cell and releases its visual
        // through THomePillar.Clear, and drops the cell from the placed list.
        bool bRet = false;
        if (mPlayer == null)
        {
            return bRet;
        }

        if (mPlayer.NowFloorIdx != byFloorIdx)
        {
            return bRet;
        }

        if (CHouseManager.Instance == null)
        {
            return bRet;
        }

        if (CUtensilManage.Instance == null)
        {
            return bRet;
        }

        if (ix < 1 || ix > 16)
        {
            return bRet;
        }
        if (iy < 1 || iy > 24)
        {
            return bRet;
        }

        if (byFloorIdx > (byte)1)
        {
            return bRet;
        }

        if (PillarAry[byFloorIdx, ix, iy] == null)
        {
            return bRet;
        }

        CPillarBitAryInfo cPillarAry = m_PillarBitAryList[byFloorIdx];

        THomePillar tHomePillar = PillarAry[byFloorIdx, ix, iy];
        if (tHomePillar == null)
        {
            return bRet;
        }

        if (tHomePillar.FurIdx_LB > 0 || tHomePillar.FurIdx_RB > 0)
        {
            AC_shortMsgForm.showMsg("请先将柱子上的器具取下", 2.5f);
            return bRet;
        }

        SetPillarVal(ix, iy, byFloorIdx, 0);
        SetPillarBlock(byFloorIdx, ix, iy, 0);
        // The ground cells come from the visual's record, so a cell without a visual keeps its
        // ground marks.
        if (tHomePillar.GdUtensil != null)
        {
            Vector3 v3Block = gGameRuleFunc.MapToBlockPos(-720 + 40 + tHomePillar.GdUtensil.rdFur.X * 30 + (50 - tHomePillar.GdUtensil.rdFur.Y) * 30, -182 + (50 - tHomePillar.GdUtensil.rdFur.Y) * 15 - tHomePillar.GdUtensil.rdFur.X * 15);
            NowScene.CurrMap.CurrentGround.arybyTempBlock[(int)v3Block.x, (int)v3Block.y] = 0;
            NowScene.CurrMap.CurrentGround.arybyTempBlock[(int)v3Block.x + 1, (int)v3Block.y] = 0;
            if ((tHomePillar.GdUtensil.rdFur.X + tHomePillar.GdUtensil.rdFur.Y) % 2 != 0)
            {
                NowScene.CurrMap.CurrentGround.arybyTempBlock[(int)v3Block.x - 1, (int)v3Block.y] = 0;
            }
        }

        tHomePillar.Clear();

        if (m_CurrentHomePillarList.Contains(tHomePillar))
        {
            m_CurrentHomePillarList.Remove(tHomePillar);
        }

        bRet = true;
        return bRet;
    }
    /// <summary>
    /// 移动柱子
    /// </summary>
    /// <param name="iSrcX"></param>
    /// <param name="iSrcY"></param>
    /// <param name="iDestX"></param>
    /// <param name="iDestY"></param>
    public bool MoveOne(int iSrcX, int iSrcY, int iDestX, int iDestY, byte byFloorIdx)
    {
        // Moves a pillar from pillar cell (iSrcX, iSrcY) to furniture-grid (iDestX, iDestY) by
        // DelOne then AddOne; the two pairs use different coordinate systems. If DelOne succeeds
        // and AddOne then fails, the source pillar stays removed and false is returned.
        bool bRet = false;
        if (iSrcX == iDestX && iSrcY == iDestY)
        {
            return bRet;
        }

        if (iSrcX < 1 || iSrcX > 16)
        {
            return bRet;
        }
        if (iSrcY < 1 || iSrcY > 24)
        {
            return bRet;
        }

        if (CUtensilManage.Instance == null)
        {
            return bRet;
        }

        if (!gFurConst.SizeKindToValidRect2[(int)CUtensilManage.Instance.HomeSceneSize].Overlaps(new UnityEngine.Rect(iDestX, iDestY, 1, 1)))
        {
            return bRet;
        }

        if (mPlayer == null)
        {
            return bRet;
        }
        if (mPlayer.NowFloorIdx != byFloorIdx)
        {
            return bRet;
        }

        // Grid (31,30) becomes pillar cell (3,4).
        iDestX = iDestX - 29 + 1;
        iDestY = iDestY - 27 + 1;
        if (iDestX < 1 || iDestX > 16)
        {
            return bRet;
        }
        if (iDestY < 1 || iDestY > 24)
        {
            return bRet;
        }
        if (byFloorIdx > (byte)4)
        {
            return bRet;
        }

        if (PillarAry[byFloorIdx, iSrcX, iSrcY] == null)
        {
            return bRet;
        }

        if (PillarAry[byFloorIdx, iDestX, iDestY] == null)
        {
            return bRet;
        }

        THomePillar tHomePillar = PillarAry[byFloorIdx, iSrcX, iSrcY];
        if (tHomePillar == null || tHomePillar.GdUtensil == null)
        {
            return bRet;
        }

        //先删除柱子
        if (!DelOne(iSrcX, iSrcY, byFloorIdx))
        {
            return bRet;
        }

        //再添加柱子
        if (!AddOne(iDestX, iDestY, byFloorIdx))
        {
            return bRet;
        }

        bRet = true;
        return bRet;
    }

    /// <summary>
    /// Row-major cell index 1..384 as (iy - 1) × 16 + ix, so (1,1) is 1 and (16,24) is 384;
    /// out-of-range input returns 0.
    /// </summary>
    ushort TransAryPosToIdx(int ix, int iy)
    {
        ushort wIdx = 0;
        if (ix < 1 || ix > 16)
        {
            return wIdx;
        }
        if (iy < 1 || iy > 24)
        {
            return wIdx;
        }

        if (CUtensilManage.Instance == null)
        {
            return wIdx;
        }
        wIdx = (ushort)((iy - 1) * 16 + ix);
        return wIdx;
    }
    /// <summary>
    /// Inverse of TransAryPosToIdx: index 18 gives y = 17 / 16 + 1 = 2 and x = 18 - 16 = 2. There
    /// is no range check, so index 0 yields y 1, x 0.
    /// </summary>
    TPoint TransIdxToAryPos(int iIdx)
    {
        TPoint tPos;
        tPos = new TPoint();
        tPos.y = ((iIdx - 1) / 16) + 1;
        tPos.x = iIdx - (tPos.y - 1) * 16;
        return tPos;
    }

    #endregion

    #region 柱子编辑

    /// <summary>
    /// 该码所表示的坐标是否有柱子
    /// </summary>
    /// <param name="byFloorIdx"></param>
    /// <param name="ix"></param>
    /// <param name="iy"></param>
    /// <returns></returns>
    public bool IsPillarDash(byte byFloorIdx, int ix, int iy)
    {
        // True when m_PillarBlock marks the cell occupied; any invalid input (no player, another
        // floor, out-of-range floor or cell) also returns true.
        bool bRet = true;
        if (mPlayer == null)
        {
            return bRet;
        }
        if (mPlayer.NowFloorIdx != byFloorIdx)
        {
            return bRet;
        }
        if (byFloorIdx > (byte)4)
        {
            return bRet;
        }

        if (ix < 1 || ix > 16)
        {
            return bRet;
        }
        if (iy < 1 || iy > 24)
        {
            return bRet;
        }

        if (CUtensilManage.Instance == null)
        {
            return bRet;
        }

        if (m_PillarBlock[byFloorIdx, ix, iy] == 0)
        {
            bRet = false;
        }

        return bRet;
    }
    /// <summary>
    /// 设置柱子
    /// </summary>
    /// <param name="byFloorIdx"></param>
    /// <param name="ix"></param>
    /// <param name="iy"></param>
    /// <param name="byVal"></param>
    private void SetPillarBlock(byte byFloorIdx, int ix, int iy, byte byVal)
    {
        // Writes the collision byte IsPillarDash reads; invalid input is ignored.
        if (byFloorIdx > (byte)4)
        {
            return;
        }
        if (ix < 1 || ix > 16)
        {
            return;
        }
        if (iy < 1 || iy > 24)
        {
            return;
        }

        if (CUtensilManage.Instance == null)
        {
            return;
        }

        m_PillarBlock[byFloorIdx, ix, iy] = byVal;
    }

    /// <summary>
    /// Sets or clears the cell's bit in its floor's mask, using g_Func.GetBitIdx to map the
    /// TransAryPosToIdx index to a byte and bit, and sets the cell's ID to the configured pillar ID
    /// or 0. Floors without a mask (2 and up) return early, so their IDs are not touched.
    /// </summary>
    private void SetPillarVal(int ix, int iy, byte byFloorIdx, byte byVal)
    {
        if (ix < 1 || ix > 16)
        {
            return;
        }
        if (iy < 1 || iy > 24)
        {
            return;
        }

        if (CUtensilManage.Instance == null)
        {
            return;
        }

        if (byFloorIdx >= m_PillarBitAryList.Length)
        {
            return;
        }
        CPillarBitAryInfo cPillarAry = m_PillarBitAryList[byFloorIdx];

        ushort wIdx = TransAryPosToIdx(ix, iy);
        int byAryldx = 0;
        byte byBitIdx = 0;

        g_Func.GetBitIdx(wIdx, ref byAryldx, ref byBitIdx);
        g_Func.SetBitVal((byte)byBitIdx, (byte)byVal, ref cPillarAry.mPillarBitAry[byAryldx]);

        THomePillar tHomePillar = PillarAry[byFloorIdx, ix, iy];
        if (tHomePillar != null)
        {
            if (byVal > 0)
            {
                tHomePillar.ID = CUtensilManage.Instance.wPillarId;
            }
            else
            {
                tHomePillar.ID = 0;
            }
        }
    }
    
  
    #endregion

    #region 柱子上挂东西

    /// <summary>
    /// Undoes SetHangOnPillar for a hangable item (flag 4): walks its footprint, width and height
    /// swapped when Direction is above 0, and clears the matching side on each pillar behind it.
    /// bHangOnPillar becomes false only if at least one pillar is found.
    /// </summary>
    public void ClearHangOnPillar(TGdUtensil tGdUtensil)
    {
        if (tGdUtensil == null || tGdUtensil.rdFur.ID == 0)
        {
            return;
        }

        if (mPlayer == null)
        {
            return;
        }

        COneItemData tOneItemData = Game.Data.DataMgrs.ItemData.GetOneItem(tGdUtensil.rdFur.ID);
        if (tOneItemData.ID == 0)
        {
            return;
        }

        if ((tOneItemData.FurPutKind & 4) == 0)
        {
            return;
        }

        THomePillar tHomePillar = null;
        int iPillarPosX = 0;
        int iPillarPosY = 0;

        int iUtemsilW = tOneItemData.SizeW;
        int iUtemsilH = tOneItemData.SizeH;

        if (tGdUtensil.rdFur.Direction > 0)//需要转方向
        {
            iUtemsilW = tOneItemData.SizeH;
            iUtemsilH = tOneItemData.SizeW;
        }


        for (int i = tGdUtensil.rdFur.X; i < tGdUtensil.rdFur.X + iUtemsilW; i++)
        {
            for (int j = tGdUtensil.rdFur.Y; j < tGdUtensil.rdFur.Y + iUtemsilH; j++)
            {
                iPillarPosX = i - 29 + 1;
                iPillarPosY = j - 27 + 1;

                if (tGdUtensil.rdFur.Direction == 0)
                {
                    tHomePillar = GetHomePillar(mPlayer.NowFloorIdx, iPillarPosX, iPillarPosY - 1);
                }
                else
                {
                    tHomePillar = GetHomePillar(mPlayer.NowFloorIdx, iPillarPosX - 1, iPillarPosY);
                }


                if (tHomePillar == null || tHomePillar.ID == 0)
                {
                    continue;
                }

                if (tGdUtensil.rdFur.Direction == 0)
                {
                    tHomePillar.FurIdx_LB = 0;
                }
                else
                {
                    tHomePillar.FurIdx_RB = 0;
                }

                tGdUtensil.bHangOnPillar = false;
            }
        }
    }
    /// <summary>
    /// Records the item's Index on the pillar behind each footprint cell: the pillar at y - 1 on
    /// side LB for Direction 0, or at x - 1 on side RB otherwise. DelOne and CPillarUtensil refuse
    /// to remove or drag a pillar while either side is set; cells with no pillar are skipped.
    /// </summary>
    public void SetHangOnPillar(TGdUtensil tGdUtensil)
    {
        if (tGdUtensil == null || tGdUtensil.rdFur.ID == 0)
        {
            return;
        }

        if (mPlayer == null)
        {
            return;
        }

        COneItemData tOneItemData = Game.Data.DataMgrs.ItemData.GetOneItem(tGdUtensil.rdFur.ID);
        if (tOneItemData.ID == 0)
        {
            return;
        }

        if ((tOneItemData.FurPutKind & 4) == 0)
        {
            return;
        }

        THomePillar tHomePillar = null;
        int iPillarPosX = 0;
        int iPillarPosY = 0;

        int iUtemsilW = tOneItemData.SizeW;
        int iUtemsilH = tOneItemData.SizeH;

        if (tGdUtensil.rdFur.Direction > 0)//需要转方向
        {
            iUtemsilW = tOneItemData.SizeH;
            iUtemsilH = tOneItemData.SizeW;
        }


        for (int i = tGdUtensil.rdFur.X; i < tGdUtensil.rdFur.X + iUtemsilW; i++)
        {
            for (int j = tGdUtensil.rdFur.Y; j < tGdUtensil.rdFur.Y + iUtemsilH; j++)
            {
                iPillarPosX = i - 29 + 1;
                iPillarPosY = j - 27 + 1;

                if (tGdUtensil.rdFur.Direction == 0)
                {
                    tHomePillar = GetHomePillar(mPlayer.NowFloorIdx, iPillarPosX, iPillarPosY - 1);
                }
                else
                {
                    tHomePillar = GetHomePillar(mPlayer.NowFloorIdx, iPillarPosX - 1, iPillarPosY);
                    
                }


                if (tHomePillar == null || tHomePillar.ID == 0)
                {
                    continue;
                }

                if (tGdUtensil.rdFur.Direction == 0)
                {
                    tHomePillar.FurIdx_LB = (ushort)tGdUtensil.Index;
                }
                else
                {
                    tHomePillar.FurIdx_RB = (ushort)tGdUtensil.Index;
                }
                tGdUtensil.bHangOnPillar = true;
                if (tHomePillar.GdUtensil != null)
                {
                    // Depth is 1 plus the sprite's local y minus the pillar's local y; a pillar at
                    // y -272 with its sprite at 40 gives 272 + 40 + 1 = 313.
                    tGdUtensil.iHangOnPillarDepth = -(int)tHomePillar.GdUtensil.transform.localPosition.y + (int)tHomePillar.GdUtensil.uiSprite.transform.localPosition.y + 1;
                }
            }
        }
    }

    #endregion

    #region 刷新柱子

    /// <summary>
    /// Redraws one floor from its mask, only when it is the player's current floor and has a mask.
    /// For each set bit it calls AddOne when the ghost exists, then SetPillarVal.
    /// </summary>
    public void FreshPillar(byte byFloorIdx)
    {
        if (mPlayer == null)
        {
            return;
        }
        if (mPlayer.NowFloorIdx != byFloorIdx)
        {
            return;
        }

        if (byFloorIdx >= m_PillarBitAryList.Length)
        {
            return;
        }

        // This drops every floor's block bytes, not just this one; AddOne sets them again only for
        // the cells it places here.
        m_PillarBlock = new byte[5, 17, 25];
        CPillarBitAryInfo cPillarAry = m_PillarBitAryList[byFloorIdx];
        TPoint tPos;
        tPos = new TPoint();

        for (int i = 1; i <= 48; i++)
        {
            if (cPillarAry.mPillarBitAry[i] > 0)
            {
                for (int j = 1; j <= 8; j++)
                {
                    if (g_Func.GetBitVal((byte)j, cPillarAry.mPillarBitAry[i]) == 1)//有
                    {
                        tPos = TransIdxToAryPos(((i - 1) * 8) + j);

                        if (mTempPillarObj != null)//编辑模式
                        {
                            AddOne(tPos.x, tPos.y, byFloorIdx);
                        }

                        SetPillarVal(tPos.x, tPos.y, byFloorIdx, 1);
                    }
                }
            }
        }
    }

    #endregion
    
    #region 辅助函数

    /// <summary>
    /// Takes the first pooled pillar and sets its collider by mode as CreatePillar does; returns
    /// null when the pool is empty.
    /// </summary>
    CPillarUtensil GetIdlePillar()
    {
        CPillarUtensil gdRet = null;
        if (mRecyclePillarPoll != null && mRecyclePillarPoll.Count > 0)
        {
            gdRet = mRecyclePillarPoll[0];
            mRecyclePillarPoll.RemoveAt(0);
        }

        if (gdRet != null && gdRet.mBox != null)
        {
            if (mEWorkMode == E_PillarWorkMode.E_PillarWorkMode_None || mEWorkMode == E_PillarWorkMode.E_PillarWorkMode_Add)
            {
                gdRet.mBox.enabled = false;
            }
            else
            {
                gdRet.mBox.enabled = true;
            }
        }
        return gdRet;
    }

    /// <summary>
    /// 获取柱子
    /// </summary>
    /// <param name="byFloorIdx"></param>
    /// <param name="ix"></param>
    /// <param name="iy"></param>
    /// <returns></returns>
    THomePillar GetHomePillar(byte byFloorIdx, int ix, int iy)
    {
        // Null for another floor or an index outside 1..16 by 1..24; a non-null cell can still be
        // empty, so callers also test ID.
        THomePillar cRet = null;//默认没有柱子

        if (mPlayer == null)
        {
            return cRet;
        }
        if (mPlayer.NowFloorIdx != byFloorIdx)
        {
            return cRet;
        }

        if (byFloorIdx > (byte)4)
        {
            return cRet;
        }

        if (ix <= 0 || ix > 16)
        {
            return cRet;
        }

        if (iy <= 0 || iy > 24)
        {
            return cRet;
        }
              
        return PillarAry[byFloorIdx, ix, iy];
    }

    /// <summary>
    /// Switches the ghost and every placed pillar to another pillar item, updating IDs and sprites;
    /// 0 is ignored. A visual whose ID is 0 keeps its ID and sprite while its cell still takes the
    /// new ID.
    /// </summary>
    public void ChangePillarID(ushort wPillarID)
    {
        if (wPillarID == 0)
        {
            return;
        }

        if (mTempPillarObj != null)//有Temp柱子
        {
            mTempPillarObj.ID = wPillarID;
            mTempPillarObj.rdFur.ID = wPillarID;
            COneItemData tOneItemData = Game.Data.DataMgrs.ItemData.GetOneItem(mTempPillarObj.ID);
            mTempPillarObj.SetSpriteName(tOneItemData.PicLeftId.ToString());
            mTempPillarObj.SetSprite(null);
        }

        for (int i = 0; i < m_CurrentHomePillarList.Count; i++)
        {
            if (m_CurrentHomePillarList[i] != null)
            {
                m_CurrentHomePillarList[i].ID = wPillarID;

                if (m_CurrentHomePillarList[i].GdUtensil != null && m_CurrentHomePillarList[i].GdUtensil.ID > 0)
                {
                    //设置遗留柱子
                    m_CurrentHomePillarList[i].GdUtensil.ID = wPillarID;
                    COneItemData tOneItemData = Game.Data.DataMgrs.ItemData.GetOneItem(m_CurrentHomePillarList[i].GdUtensil.ID);
                    m_CurrentHomePillarList[i].GdUtensil.SetSpriteName(tOneItemData.PicLeftId.ToString());
                    m_CurrentHomePillarList[i].GdUtensil.SetSprite(null);
                }
            }
        }

    }

    /// <summary>
    /// Turns each placed pillar's collider on or off; SetMode turns them on only for Del and Move.
    /// </summary>
    void SetAllPillarBoxStatus(bool bActive)
    {
        for (int i = 0; i < m_CurrentHomePillarList.Count; i++)
        {
            if (m_CurrentHomePillarList[i] != null && m_CurrentHomePillarList[i].GdUtensil != null)
            {
                m_CurrentHomePillarList[i].GdUtensil.SetBoxStatus(bActive);
            }
        }
    }

    #endregion
   
}
