/*
 * Client side of furniture storage. It keeps local copies of cupboard and car case slots, checks
 * the take and store choices made against those slots and the player's box slots, and sends them
 * to the server through FConnect.SedMessage. The Rev methods parse server replies from a packet
 * string and write the results into the player's box arrays. FurIdx names the furniture in every
 * request. m_eStorageKind, set by SetOpenFormType or OpenExpBox, picks the branch taken by
 * DoGetItem, DoSaveItem, DoSaveItemMulti and FindSaveEmpty, so one of those two must run first.
 * Slots throughout are 1-based, and 0 means none or empty.
 */
using UnityEngine;
using Game;
using Game.Type.Thing;
using Game.Data;
using static Game.Logic.UIHandle;
using Game.Connect;
using Game.Utility;

/// <summary>
/// Because this is a MonoBehaviour, its slot arrays live as long as the component, and OnDestroy
/// releases them.
/// </summary>
public class CStorageManager : MonoBehaviour
{
    /// <summary>
    /// Backing field for FurIdx: the furniture index put into every storage request and used to
    /// look up furniture entries in CUtensilManage.
    /// </summary>
    private ushort m_UseFurIdx;
    public Game.Type.E_StorageKind m_eStorageKind;//目前操作倉庫的種類。
    /// <summary>
    /// Cupboard slot copies, used 1-based: indices 1 to 10 hold slots and index 0 is never written
    /// here. Entries are created lazily by SetCupBoardItem and SetContentsInSideDo.
    /// </summary>
    public CThing[] CupBoardItem = new CThing[11];
    /// <summary>
    /// Car case slot copies at indices 1 to 4, as used by DoGetItem and DoSaveItemMulti; entries
    /// are created lazily by SetCarCaseItemContents.
    /// </summary>
    public CThing[] CarCaseItem = new CThing[5];
    public ushort FurIdx
    {
        get
        {
            return m_UseFurIdx;
        }
        set
        {
            m_UseFurIdx = value;
        }
    }
    /// <summary>
    /// Resolved through WL.InGamePlayer on every access rather than cached, which is why the packet
    /// handlers below test it for null before writing.
    /// </summary>
    private Cplayer Player
    {
        get { return WL.InGamePlayer; }
    }
    /// <summary>
    /// Releases the CThing objects and nulls both arrays; any method that indexes CupBoardItem or
    /// CarCaseItem after this finds a null array.
    /// </summary>
    void OnDestroy()
    {
        g_Func.gDeleteThings(CupBoardItem);
        CupBoardItem = null;

        g_Func.gDeleteThings(CarCaseItem);
        CarCaseItem = null;
    }
    /// <summary>
    /// Returns the first empty stall slot (value 0) among slots 1..iCheckQuant of the utensil found
    /// through FindFurIdx(FurIdx), or 0 when all are taken, so 0 always means full and never a
    /// slot. Example: slots 1 to 3 filled and slot 4 empty gives 4.
    /// </summary>
    public byte FindEdmItem(int iCheckQuant=10)
    {
        byte rNo = 0;
        int iIdx = 0;

        iIdx = CUtensilManage.Instance.FindFurIdx(FurIdx);

        for (int ii = 1; ii <= iCheckQuant; ii++)
        {
            if (CUtensilManage.Instance.UtensilAry[iIdx].FurStallItemary[ii] == 0)
            {
                rNo = (byte)ii;
                return rNo;
            }
        }

        return rNo;
    }
    /// <summary>
    /// Like FindEdmItem, but scans FurnitureAry[FurIdx].ContentIdxAry from iBeginIndex to
    /// iCheckQuant inclusive, indexing FurnitureAry by FurIdx directly instead of through
    /// FindFurIdx. Returns 0 when no empty slot lies in that range, including when iBeginIndex is
    /// past iCheckQuant.
    /// </summary>
    public byte FindEdmItem2(int iBeginIndex, int iCheckQuant)
    {
        byte rNo = 0;

        for (int ii = iBeginIndex; ii <= iCheckQuant; ii++)
        {
            if (CUtensilManage.Instance.FurnitureAry[FurIdx].ContentIdxAry[ii] == 0)
            {
                rNo = (byte)ii;
                return rNo;
            }
        }

        return rNo;
    }
    /// <summary>
    /// Requests moving backpack slot iSitemTag into cupboard slot iDitemTag. An occupied target is
    /// replaced by the first free slot, and a free target is kept. In both branches a full cupboard
    /// stops the request with a message, so nothing is sent.
    /// </summary>
    public void SaveCupBoardItem(int iSitemTag, int iDitemTag)
    {
        int iIdx = 0;
        byte btNo = 0;

        iIdx = CUtensilManage.Instance.FindFurIdx(FurIdx);
        if (CUtensilManage.Instance.UtensilAry[iIdx].FurStallItemary[iDitemTag] != 0)
        {
            btNo = FindEdmItem();
            if (btNo == 0)
            {
                AC_shortMsgForm.showMsg("已经满了，无法再放入了", 2.0f);
                return;
            }
        }
        else
        {
            btNo = FindEdmItem();
            if (btNo == 0)
            {
                AC_shortMsgForm.showMsg("已经满了，无法再放入了", 2.0f);
                return;
            }
            // The search above only proved that the cupboard has room; the requested slot is
            // itself empty, so it is the one used.
            btNo = (byte)iDitemTag;
        }
        // Payload: FurIdx as a word, then the source backpack slot and the target cupboard slot as
        // bytes.
        WL.GameManager.FConnect.SedMessage((byte)E_Sendtype.fmTYPE__Storage, (byte)E_StorageSend.SiCupBoardItem, CBaseConnect.WordToChar(FurIdx) + CBaseConnect.ByteToChar((byte)(iSitemTag)) + CBaseConnect.ByteToChar((byte)btNo));
    }
    /// <summary>
    /// Sends one placement request per selected backpack slot. SelectedVal is read at indices
    /// 1..50, so it needs at least 51 entries; Size is the last cupboard slot searched.
    /// </summary>
    public void SaveCupBoardItemMulti(bool[] SelectedVal,int Size)
    {
        byte btNo = 0;
        int iStart = 1;
        for (int ii = 1; ii <= 50; ii++)//這裡使用50,是因為玩家的背包總共有50格。
        {
            // Only 1×1 items that are not big furniture may go in. The first selected item that
            // fails either check ends the whole loop, and requests already sent for earlier items
            // stand.
            if (SelectedVal[ii] == true)
            {
                if (Game.Data.DataMgrs.ItemData.GetOneItem(Player.Thing[ii].ID).ItemW != 1 ||
                    Game.Data.DataMgrs.ItemData.GetOneItem(Player.Thing[ii].ID).ItemH != 1)
                {
                    AC_shortMsgForm.showMsg("物品过大，无法摆放", 1.0f);
                    return;
                }
                if(Game.Data.DataMgrs.ItemData.IsBigSizeItem(Player.Thing[ii].ID))
                {
                    AC_shortMsgForm.showMsg("大型家俱，无法摆放", 1.0f);
                    return;
                }
                btNo = FindEdmItem2(iStart, Size);
                if (btNo == 0)
                {
                    AC_shortMsgForm.showMsg("已经满了，无法再放入了", 2.0f);
                    return;
                }
                // ContentIdxAry is not changed here, so without moving iStart past the chosen slot
                // the next selected item would get the same slot. Example: Size 5, slots 2 and 4
                // empty, backpack 7 and 9 selected: 7 goes to 2, the search resumes at 3, and 9
                // goes to 4.
                iStart = btNo + 1;
                WL.GameManager.FConnect.SedMessage((byte)E_Sendtype.fmTYPE__Storage, (byte)E_StorageSend.SiCupBoardItem, CBaseConnect.WordToChar(FurIdx) + CBaseConnect.ByteToChar((byte)ii) + CBaseConnect.ByteToChar((byte)btNo));
            }
        }
    }
    /// <summary>
    /// Requests taking cupboard slot No back to the backpack. The slot's stored box index selects
    /// the SIFItemary entry. An empty slot or an empty entry is ignored silently, and a backpack
    /// with no room for that item ID shows a message instead of sending.
    /// </summary>
    public void DoRvItem(int No)
    {
        byte btItemBoxIdx = 0;
        ushort rFurIdx = 0;
        string SdData = string.Empty;

        rFurIdx = CUtensilManage.Instance.FindFurIdx(FurIdx);
        btItemBoxIdx = CUtensilManage.Instance.UtensilAry[rFurIdx].FurStallItemary[No];

        if (btItemBoxIdx <= 0)
            return;

        if (CUtensilManage.Instance.SIFItemary[btItemBoxIdx].SaveThingData.ID == 0)
            return;
        if (UI_ItemForm.ItemGrid.FindEmpty(CUtensilManage.Instance.SIFItemary[btItemBoxIdx].SaveThingData.ID) == 0)
        {
            AC_shortMsgForm.showMsg("物品栏已满", 2.0f);
            return;
        }

        // The request names the box index read from FurStallItemary, not the slot number No.
        SdData = CBaseConnect.WordToChar(FurIdx) + CBaseConnect.ByteToChar(btItemBoxIdx);
        WL.GameManager.FConnect.SedMessage((byte)E_Sendtype.fmTYPE__Storage, (byte)E_StorageSend.SeRvItem, SdData);
    }
    /// <summary>
    /// Multi version that reads FurnitureAry[FurIdx].ContentIdxAry for each ticked slot
    /// 1..iCheckNum. Empty slots are skipped and the loop goes on, but a full backpack ends the
    /// loop, so later ticked slots are not requested.
    /// </summary>
    public void DoRvItemMulti(bool[] TakeVal,int iCheckNum)
    {
        byte btItemBoxIdx = 0;
        string SdData = string.Empty;

        int iAddPos=0;
        for (int ii = 1; ii <= iCheckNum; ii++)
        {
            if (TakeVal[ii])
            {
                iAddPos=ii;
                btItemBoxIdx = (byte)CUtensilManage.Instance.FurnitureAry[FurIdx].ContentIdxAry[iAddPos];

                if (btItemBoxIdx <= 0)
                    continue;

                if (CUtensilManage.Instance.SIFItemary[btItemBoxIdx].SaveThingData.ID == 0)
                    continue;
                if (UI_ItemForm.ItemGrid.FindEmpty(CUtensilManage.Instance.SIFItemary[btItemBoxIdx].SaveThingData.ID) == 0)
                {
                    AC_shortMsgForm.showMsg("物品栏已满", 2.0f);
                    return;
                }

                // The message carries the slot number ii; btItemBoxIdx serves only for the checks
                // above.
                SdData = CBaseConnect.WordToChar(FurIdx) + CBaseConnect.ByteToChar((byte)ii);
                WL.GameManager.FConnect.SedMessage((byte)E_Sendtype.fmTYPE__Storage, (byte)E_StorageSend.SeRvItem, SdData);
            }
        }
    }
    /// <summary>
    /// Refreshes the local copy CupBoardItem[i] from the furniture content. An occupied slot copies
    /// its SIFItemary entry through SetCupBoardItem, and an empty slot gets a zeroed CThing.
    /// Nothing happens while FurnitureAry is null.
    /// </summary>
    private void SetContentsInSideDo(int i)
    {
        if (CUtensilManage.Instance.FurnitureAry != null)
        {
            if (CUtensilManage.Instance.FurnitureAry[FurIdx].ContentIdxAry[i] != 0)
            {
                ushort uFurItemIdx = CUtensilManage.Instance.FurnitureAry[FurIdx].ContentIdxAry[i];
                if (CUtensilManage.Instance.SIFItemary != null)
                {
                    SetCupBoardItem((ushort)i, CUtensilManage.Instance.SIFItemary[uFurItemIdx].SaveThingData);
                }
            }
            else
            {
                // ClearEmptyCBoardItem dereferences the entry, so it has to exist first.
                if (CupBoardItem[i] == null)
                    CupBoardItem[i] = ScriptableObject.CreateInstance<CThing>();
                ClearEmptyCBoardItem(i);
            }
        }
    }
    /// <summary>
    /// Rebuilds every cupboard slot for the current furniture. An IscupboardFur result of 1 means
    /// slots 1 to 5 and the 5-slot form, and 2 means slots 1 to 10 and the 10-slot form. A 0
    /// result, any other value, or FurIdx 0 leaves everything untouched.
    /// </summary>
    public void SetItemContents()
    {
        byte btWhat = 0;
        if (FurIdx != 0)
        {
            btWhat = Game.Data.DataMgrs.ItemData.IscupboardFur(CUtensilManage.Instance.FurnitureAry[FurIdx].ID);
            if (btWhat == 0)
                return;
        }

        if (btWhat == 1)
        {
            for (int ii = 1; ii <= 5; ii++)
            {
                SetContentsInSideDo(ii);
            }
            UI_StorageGrid5Form.UpdateItemImage();
        }
        else if (btWhat == 2)
        {
            for (int ii = 1; ii <= 10; ii++)
            {
                SetContentsInSideDo(ii);
            }
            UI_StorageGrid10Form.UpdateItemImage();
        }
    }
    /// <summary>
    /// Copies one item record into CupBoardItem[uFuritemidx], creating the CThing if needed, then
    /// refreshes the grid form that matches IscupboardFur's result. With FurIdx 0 it returns
    /// without storing anything.
    /// </summary>
    public void SetCupBoardItem(ushort uFuritemidx, Game.Type.rThingBuf rThing)
    {
        byte btWhat = 0;
        if (FurIdx != 0)
        {
            btWhat = Game.Data.DataMgrs.ItemData.IscupboardFur(CUtensilManage.Instance.FurnitureAry[FurIdx].ID);
            if (btWhat == 0)
                return;
        }
        else if (btWhat == 1)
        {
            if (uFuritemidx < 1 || uFuritemidx > 5)
                return;
        }
        else if (btWhat == 2)
        {
            if (uFuritemidx < 1 || uFuritemidx > 10)
                return;
        }
        else
        {
            return;
        }


        // An existing CThing is reused and its fields are overwritten one by one rather than the
        // object being replaced.
        if (CupBoardItem[uFuritemidx] == null)
            CupBoardItem[uFuritemidx] = ScriptableObject.CreateInstance<CThing>();

        CupBoardItem[uFuritemidx].ID = rThing.ID;
        CupBoardItem[uFuritemidx].Quant = rThing.Quant;
        CupBoardItem[uFuritemidx].Damage = rThing.Damage;
        CupBoardItem[uFuritemidx].MagicSparId = rThing.MagicSparId;
        CupBoardItem[uFuritemidx].AvailTime = rThing.AvailTime;
        CupBoardItem[uFuritemidx].BeatLv = rThing.BeatLv;
        CupBoardItem[uFuritemidx].SaddleBeatLv = rThing.SaddleBeatLv;
        CupBoardItem[uFuritemidx].EnhanceLv = rThing.EnhanceLv;
        CupBoardItem[uFuritemidx].Differ = rThing.Differ;
        CupBoardItem[uFuritemidx].Modeling = rThing.Modeling;
        CupBoardItem[uFuritemidx].GetItemID = rThing.GetItemID;
        CupBoardItem[uFuritemidx].Durable = rThing.Durable;
        CupBoardItem[uFuritemidx].Firing = rThing.Firing;

        // When called from SetContentsInSideDo, this refreshes the form once per filled slot, and
        // SetItemContents refreshes it once more after its loop.
        if (btWhat == 2)
        {
            UI_StorageGrid10Form.UpdateItemImage();
        }
        else if (btWhat == 1)
        {
            UI_StorageGrid5Form.UpdateItemImage();
        }

    }
    /// <summary>
    /// Resets slot ii to empty; the entry must already be non-null. Clear() runs first, then the
    /// fields are zeroed explicitly.
    /// </summary>
    public void ClearEmptyCBoardItem(int ii)
    {
        CupBoardItem[ii].Clear();
        CupBoardItem[ii].ID = 0;
        CupBoardItem[ii].Quant = 0;
        CupBoardItem[ii].Damage = 0;
        CupBoardItem[ii].MagicSparId = 0;
        CupBoardItem[ii].AvailTime = 0;
        CupBoardItem[ii].BeatLv = 0;
        CupBoardItem[ii].SaddleBeatLv = 0;
        CupBoardItem[ii].Differ = 0;
        CupBoardItem[ii].Modeling = 0;
        CupBoardItem[ii].GetItemID = 0;
        CupBoardItem[ii].Durable = 0;
        CupBoardItem[ii].Firing = 0;
    }
    /// <summary>
    /// Stores a received car case record in slot idx, creating the entry on first use. The array
    /// holds indices 0 to 4, so idx above 4 falls outside it.
    /// </summary>
    public void SetCarCaseItemContents(ushort idx, Game.Type.rThingBuf rThing)
    {
        if (CarCaseItem[idx] == null)
            CarCaseItem[idx] = ScriptableObject.CreateInstance<CThing>();

        CarCaseItem[idx].ID = rThing.ID;
        CarCaseItem[idx].Quant = rThing.Quant;
        CarCaseItem[idx].Damage = rThing.Damage;
        CarCaseItem[idx].MagicSparId = rThing.MagicSparId;
        CarCaseItem[idx].AvailTime = rThing.AvailTime;
        CarCaseItem[idx].BeatLv = rThing.BeatLv;
        CarCaseItem[idx].SaddleBeatLv = rThing.SaddleBeatLv;
        CarCaseItem[idx].EnhanceLv = rThing.EnhanceLv;
        CarCaseItem[idx].Differ = rThing.Differ;
        CarCaseItem[idx].Modeling = rThing.Modeling;
        CarCaseItem[idx].GetItemID = rThing.GetItemID;
        CarCaseItem[idx].Durable = rThing.Durable;
        CarCaseItem[idx].Firing = rThing.Firing;
    }
    /// <summary>
    /// Empties car case slot idx. It does not create the entry, so SetCarCaseItemContents must have
    /// run for this idx first.
    /// </summary>
    public void ReSetCarCaseItemContents(ushort idx)
    {
        CarCaseItem[idx].ID = 0;
        CarCaseItem[idx].Quant = 0;
        CarCaseItem[idx].Damage = 0;
        CarCaseItem[idx].MagicSparId = 0;
        CarCaseItem[idx].AvailTime = 0;
        CarCaseItem[idx].BeatLv = 0;
        CarCaseItem[idx].SaddleBeatLv = 0;
        CarCaseItem[idx].EnhanceLv = 0;
        CarCaseItem[idx].Differ = 0;
        CarCaseItem[idx].Modeling = 0;
        CarCaseItem[idx].GetItemID = 0;
        CarCaseItem[idx].Durable = 0;
        CarCaseItem[idx].Firing = 0;
    }
    /// <summary>
    /// 使用经验腰包 (gSpecialIDConst.ExpBoxID): 10 格的栏位显示身上的经验药水栏, 腰包所在的背包格锁定 (SetLockIdx), 存取时送出它
    /// </summary>
    public void OpenExpBox(byte byThingIdx)
    {
        // The form is hidden before its grid is reconfigured and shown again only after the slots
        // and the lock are set.
        UI_StorageForm.Disappear();
        m_eStorageKind = Game.Type.E_StorageKind.ExpBox;
        // OnBeforeAwake builds the grid images only once; later opens reuse them, and the loop
        // below re-kinds and rebinds all ten slots every time.
        if (UI_StorageGrid10Form.ItemImage == null)
        {
            UI_StorageGrid10Form.OnBeforeAwake(Game.Type.E_Itemkind.ExpBoxItem, 10);
        }
        for (int ii = 1; ii <= 10; ii++)
        {
            UI_StorageGrid10Form.ItemImage[ii].ChangeItemKind(Game.Type.E_Itemkind.ExpBoxItem);
            UI_StorageGrid10Form.ItemImage[ii].SetReferenceThing(Player.ExpBoxSpace[ii]);
        }
        UI_StorageForm.SetLockIdx(byThingIdx);
        UI_StorageForm.Appear();
    }
    /// <summary>
    /// Chooses the storage kind from the selected furniture's item ID and prepares the shared
    /// 10-slot grid for it, binding grid slot ii to the player's matching space array. An unhandled
    /// ID returns with the form still hidden and m_eStorageKind unchanged. The ice box case sets
    /// only the kind and leaves the grid as it was.
    /// </summary>
    public void SetOpenFormType()
    {
        UI_StorageForm.Disappear();
        switch (CHouseManager.Instance.SelectFurniture.rdFur.ID)
        {
            case 39023://大冰箱
                m_eStorageKind = Game.Type.E_StorageKind.IceBox;
                break;
            case 39132://方舟儲藏箱
                m_eStorageKind = Game.Type.E_StorageKind.StoreBox;
                // The same grid serves several boxes. The first use builds the images with this
                // box's kind, and later uses only switch the kind of the existing images.
                if (UI_StorageGrid10Form.ItemImage == null)
                {
                    UI_StorageGrid10Form.OnBeforeAwake(Game.Type.E_Itemkind.StoreBox, 10);
                }
                else
                {
                    for (int ii = 1; ii <= 10; ii++)
                    {
                        UI_StorageGrid10Form.ItemImage[ii].ChangeItemKind(Game.Type.E_Itemkind.StoreBox);
                    }
                }
                // Binding runs after the branch above, so the images exist whichever path was
                // taken.
                for (int ii = 1; ii <= 10; ii++)
                {
                    UI_StorageGrid10Form.ItemImage[ii].SetReferenceThing(Player.StoreBoxSpace[ii]);
                }
                break;
            case 39157://藥水保管箱
                m_eStorageKind = Game.Type.E_StorageKind.PotionBox;
                if (UI_StorageGrid10Form.ItemImage == null)
                {
                    UI_StorageGrid10Form.OnBeforeAwake(Game.Type.E_Itemkind.PotionBox, 10);
                }
                else
                {
                    for (int ii = 1; ii <= 10; ii++)
                    {
                        UI_StorageGrid10Form.ItemImage[ii].ChangeItemKind(Game.Type.E_Itemkind.PotionBox);
                    }
                }
                for (int ii = 1; ii <= 10; ii++)
                {
                    UI_StorageGrid10Form.ItemImage[ii].SetReferenceThing(Player.PotionBoxSpace[ii]);
                }
                break;
            case 39188://醫療用具箱
                m_eStorageKind = Game.Type.E_StorageKind.MedicalBox;
                if (UI_StorageGrid10Form.ItemImage == null)
                {
                    UI_StorageGrid10Form.OnBeforeAwake(Game.Type.E_Itemkind.MedicalBox, 10);
                }
                else
                {
                    for (int ii = 1; ii <= 10; ii++)
                    {
                        UI_StorageGrid10Form.ItemImage[ii].ChangeItemKind(Game.Type.E_Itemkind.MedicalBox);
                    }
                }
                for (int ii = 1; ii <= 10; ii++)
                {
                    UI_StorageGrid10Form.ItemImage[ii].SetReferenceThing(Player.MedicalBoxSpace[ii]);
                }
                break;
            default:
                return;
        }
        UI_StorageForm.Appear();
    }
    /// <summary>
    /// Handles a server reply about one slot of a player box. After the kind and slot bytes, kinds
    /// 3, 5, 7 and 9 carry an item ID (word) and a quantity (byte) to store, and kinds 4, 6, 8 and
    /// 10 empty the slot. These match the codes that DoSaveItem (3, 5, 9) and DoGetItem (4, 6, 10)
    /// send for the store, potion and medical boxes. iPos ends past whatever was read.
    /// </summary>
    public void RevMutiBoxResult(string Data, ref int iPos)
    {
        byte btWhat = 0;
        byte btNo = 0;

        btWhat = (byte)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eByte, ref iPos);
        btNo = (byte)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eByte, ref iPos);

        switch (btWhat)
        {
            // Kinds 1 and 2, and any unlisted kind, consume only the two header bytes.
            case 1: break;
            case 2: break;
            case 3:
                Player.StoreBoxSpace[btNo].ID = (ushort)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eWord, ref iPos);
                Player.StoreBoxSpace[btNo].Quant = (byte)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eByte, ref iPos);
                break;
            case 4:
                Player.StoreBoxSpace[btNo].ID = 0;
                Player.StoreBoxSpace[btNo].Quant = 0;
                break;
            case 5:
                Player.PotionBoxSpace[btNo].ID = (ushort)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eWord, ref iPos);
                Player.PotionBoxSpace[btNo].Quant = (byte)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eByte, ref iPos);
                break;
            case 6:
                Player.PotionBoxSpace[btNo].ID = 0;
                Player.PotionBoxSpace[btNo].Quant = 0;
                break;
            case 7:
                Player.PledgeBoxSpace[btNo].ID = CBaseConnect.PacketReadOne<ushort>(Data, ref iPos);
                Player.PledgeBoxSpace[btNo].Quant = CBaseConnect.PacketReadOne<byte>(Data, ref iPos);
                // Only the pledge box form is refreshed from here, and only while it exists and is
                // visible.
                if (PledgeBoxForm != null && PledgeBoxForm.GetVisible())
                {
                    PledgeBoxForm.UpdateAllStorageItemImage();
                    PledgeBoxForm.UpdateAllItemImage();
                }
                break;
            case 8:
                Player.PledgeBoxSpace[btNo].ID = 0;
                Player.PledgeBoxSpace[btNo].Quant = 0;
                if (PledgeBoxForm != null && PledgeBoxForm.GetVisible())
                {
                    PledgeBoxForm.UpdateAllStorageItemImage();
                    PledgeBoxForm.UpdateAllItemImage();
                }
                break;
            case 9:
                Player.MedicalBoxSpace[btNo].ID = (ushort)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eWord, ref iPos);
                Player.MedicalBoxSpace[btNo].Quant = (byte)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eByte, ref iPos);
                break;
            case 10:
                Player.MedicalBoxSpace[btNo].ID = 0;
                Player.MedicalBoxSpace[btNo].Quant = 0;
                break;
        }
    }
    /// <summary>
    /// Requests taking slot No out of the storage selected by m_eStorageKind; No of 0 or less is
    /// ignored. Every branch checks backpack space locally before anything is sent.
    /// </summary>
    public void DoGetItem(int No)
    {
        int iSpaceSite = 0;

        if (No <= 0)
            return;

        switch (m_eStorageKind)
        {
            case Game.Type.E_StorageKind.IceBox:
                if (No > 10) return;
                // The space check uses a fixed item ID, whereas the car case branch checks with
                // the stored item's own ID.
                iSpaceSite = WL.GameManager.ThingManage.FindEmpty(10001);
                if (iSpaceSite == 0)
                {
                    AC_shortMsgForm.showMsg("身上栏位空间不足", 1.0f);
                    return;
                }
                // Payload: request code (2 here, and 4, 6 and 10 in the branches below), FurIdx
                // cast to a byte so only its low byte goes out, then the slot.
                WL.GameManager.FConnect.SedMessage((byte)E_Sendtype.fmTYPE__Storage, (byte)E_StorageSend.GetBoxItem, CBaseConnect.ByteToChar(2) + CBaseConnect.ByteToChar((byte)FurIdx) + CBaseConnect.ByteToChar((byte)No));
                break;
            case Game.Type.E_StorageKind.StoreBox:
                if (No > 10) return;
                iSpaceSite = WL.GameManager.ThingManage.FindEmpty(10001);
                if (iSpaceSite == 0)
                {
                    AC_shortMsgForm.showMsg("身上栏位空间不足", 1.0f);
                    return;
                }
                WL.GameManager.FConnect.SedMessage((byte)E_Sendtype.fmTYPE__Storage, (byte)E_StorageSend.GetBoxItem, CBaseConnect.ByteToChar(4) + CBaseConnect.ByteToChar((byte)FurIdx) + CBaseConnect.ByteToChar((byte)No));
                break;
            case Game.Type.E_StorageKind.PotionBox:
                if (No > 10) return;
                iSpaceSite = WL.GameManager.ThingManage.FindEmpty(10001);
                if (iSpaceSite == 0)
                {
                    AC_shortMsgForm.showMsg("身上栏位空间不足", 1.0f);
                    return;
                }
                WL.GameManager.FConnect.SedMessage((byte)E_Sendtype.fmTYPE__Storage, (byte)E_StorageSend.GetBoxItem, CBaseConnect.ByteToChar(6) + CBaseConnect.ByteToChar((byte)FurIdx) + CBaseConnect.ByteToChar((byte)No));
                break;
            case Game.Type.E_StorageKind.MedicalBox:
                if (No > 10) return;
                iSpaceSite = WL.GameManager.ThingManage.FindEmpty(10001);
                if (iSpaceSite == 0)
                {
                    AC_shortMsgForm.showMsg("身上栏位空间不足", 1.0f);
                    return;
                }
                WL.GameManager.FConnect.SedMessage((byte)E_Sendtype.fmTYPE__Storage, (byte)E_StorageSend.GetBoxItem, CBaseConnect.ByteToChar(10) + CBaseConnect.ByteToChar((byte)FurIdx) + CBaseConnect.ByteToChar((byte)No));
                break;
            case Game.Type.E_StorageKind.CarCase:
                // Car case slots run from 1 to 4, and an empty slot is ignored without a message.
                if (No > 4) return;
                if (CarCaseItem[No].ID == 0)
                {
                    return;
                }
                iSpaceSite = WL.GameManager.ThingManage.FindEmpty(CarCaseItem[No].ID);
                if (iSpaceSite == 0)
                {
                    AC_shortMsgForm.showMsg("物品栏已满", 2.0f);
                    return;
                }
                // If the withdrawn slot is the one on exhibit, the exhibit is cleared locally and
                // a reset message with two zero ints goes out before the withdrawal request.
                if (No == UI_ApronForm.Exhibit)
                {
                    UI_ApronForm.Exhibit = 0;
                    WL.GameManager.FConnect.SedMessage((byte)E_Sendtype.fmTYPE__Storage, (byte)E_FriendRelationship.ReClientSetEntertainment, CBaseConnect.WordToChar((ushort)No) + CBaseConnect.IntToChar(0) + CBaseConnect.IntToChar(0));
                }
                WL.GameManager.FConnect.SedMessage((byte)E_Sendtype.fmTYPE__Storage, (byte)E_StorageSend.ReCarCaseCon, CBaseConnect.WordToChar(FurIdx) + CBaseConnect.ByteToChar((byte)No));
                break;
            case Game.Type.E_StorageKind.ExpBox:
                if (No > 10) return;

                // Both the ID and the quantity must be nonzero before an exp box slot is
                // withdrawn.
                if (Player.ExpBoxSpace[No].ID == 0)
                {
                    return;
                }
                if (Player.ExpBoxSpace[No].Quant == 0)
                {
                    return;
                }

                iSpaceSite = WL.GameManager.ThingManage.FindEmpty(10001);
                if (iSpaceSite == 0)
                {
                    AC_shortMsgForm.showMsg("身上栏位空间不足", 1.0f);
                    return;
                }
                if(UI_StorageForm != null)
                {
                    // Request code 2, the slot, a zero byte and UI_StorageForm.ExpBoxIdx, sent on
                    // the SoulLeaves channel rather than the storage one.
                    WL.GameManager.FConnect.SedMessage((byte)E_Sendtype.fmTYPE_SoulLeaves, (byte)E_SPSend.SPBOX_REQUEST, CBaseConnect.ByteToChar(2) + CBaseConnect.ByteToChar((byte)No) + CBaseConnect.ByteToChar(0) + CBaseConnect.ByteToChar((byte)UI_StorageForm.ExpBoxIdx));
                }
                break;
        }
    }
    /// <summary>
    /// Calls DoGetItem for each ticked slot 1..iCheckNum. A refusal returns only from that one
    /// call, so the loop goes on with the next slot and each refusal may show its own message.
    /// </summary>
    public void DoGetItemMulti(bool[] TakeVal, int iCheckNum)
    {
        for (int ii = 1; ii <= iCheckNum; ii++)
        {
            if (TakeVal[ii])
            {
                DoGetItem(ii);
            }
        }
    }
    /// <summary>
    /// Stores each selected backpack slot (1..50) into the next free slot of the current storage.
    /// ZeroIdx[jj] true marks slot jj as occupied. It is built from local state and then updated
    /// here as requests go out, because DoSaveItem does not change the local arrays.
    /// </summary>
    public void DoSaveItemMulti(bool[] SelectedVal, int iCheckNum)
    {
        // ZeroIdx has iCheckNum+1 entries, and the filling loops write up to index 10 (4 for
        // CarCase), so iCheckNum must be at least that large.
        bool[] ZeroIdx = new bool[iCheckNum + 1];
        int iSaveIdx = 1;
        int iChecNoStart = 1;

        for (int ii = 0; ii < ZeroIdx.Length; ii++)
        {
            ZeroIdx[ii] = false;
        }

        switch (m_eStorageKind)
        {
            // IceBox marks nothing as occupied, and DoSaveItem then refuses its first item.
            case Game.Type.E_StorageKind.IceBox:
                break;
            case Game.Type.E_StorageKind.StoreBox:
                for (int ii = 1; ii <= 10; ii++)
                {
                    if (Player.StoreBoxSpace[ii].ID != 0)
                    {
                        ZeroIdx[ii] = true;
                    }
                }
                break;
            case Game.Type.E_StorageKind.PotionBox:
                for (int ii = 1; ii <= 10; ii++)
                {
                    if (Player.PotionBoxSpace[ii].ID != 0)
                    {
                        ZeroIdx[ii] = true;
                    }
                }
                break;
            case Game.Type.E_StorageKind.MedicalBox:
                for (int ii = 1; ii <= 10; ii++)
                {
                    if (Player.MedicalBoxSpace[ii].ID != 0)
                    {
                        ZeroIdx[ii] = true;
                    }
                }
                break;
            case Game.Type.E_StorageKind.CarCase:
                for (int ii = 1; ii <= 4; ii++)
                {
                    if (CarCaseItem[ii].ID != 0)
                    {
                        ZeroIdx[ii] = true;
                    }
                }
                break;
            case Game.Type.E_StorageKind.ExpBox:
                for (int ii = 1; ii <= 10; ii++)
                {
                    if (Player.ExpBoxSpace[ii].ID != 0)
                    {
                        ZeroIdx[ii] = true;
                    }
                }
                break;
        }

        for (int ii = 1; ii <= 50; ii++)//這裡使用50,是因為玩家的背包總共有50格。
        {
            if (SelectedVal[ii] == true)
            {
                iSaveIdx = 0;
                // Picks the first unoccupied slot at or after iChecNoStart; if there is none, the
                // rest of the selection is dropped.
                for (int jj = iChecNoStart; jj <= iCheckNum; jj++)
                {
                    if (ZeroIdx[jj] == false)
                    {
                        iSaveIdx = jj;
                        break;
                    }
                }
                if (iSaveIdx == 0)
                    return;
                // A refused save ends the whole loop. On success the slot is marked and the search
                // resumes after it. Example: iCheckNum 10, slots 1 and 2 occupied, backpack 5 and
                // 8 selected: 5 goes to slot 3 and 8 to slot 4. Once slot iCheckNum is used, the
                // remaining selections are dropped.
                if (DoSaveItem(ii, iSaveIdx) == false)
                {
                    return;
                }
                else
                {
                    ZeroIdx[iSaveIdx] = true;
                    iChecNoStart = iSaveIdx + 1;
                    if (iChecNoStart > iCheckNum)
                    {
                        return;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Checks one save from backpack slot iIdxFrom (1..50) to storage slot iIdxTo and sends it.
    /// True means a request was sent, not that the server accepted it; false means nothing was
    /// sent. IceBox and unhandled kinds return false.
    /// </summary>
    public bool DoSaveItem(int iIdxFrom, int iIdxTo)
    {
        COneItemData rIDat = Game.Data.DataMgrs.ItemData.GetOneItem(Player.Thing[iIdxFrom].ID);
        if (iIdxFrom <= 0)
            return false;
        if (iIdxFrom > 50)
            return false;

        if (Player.Thing[iIdxFrom].ID == 0)
            return false;
        if (Player.Thing[iIdxFrom].Quant == 0)
            return false;
        switch (m_eStorageKind)
        {
            case Game.Type.E_StorageKind.IceBox:
                break;
            case Game.Type.E_StorageKind.StoreBox:
                // StoreBox accepts only the listed item kinds, and kind 28 only when GetCanOverlap
                // is true.
                if (rIDat.Kind != 28 && rIDat.Kind != 31 && rIDat.Kind != 33 && rIDat.Kind != 34 && rIDat.Kind != 35 && rIDat.Kind != 36 && rIDat.Kind != 37 && rIDat.Kind != 38 && rIDat.Kind != 51)
                {
                    AC_shortMsgForm.showMsg("此物品无法存放置", 1.0f);
                    return false;
                }
                if ((rIDat.Kind == 28) && (Game.Data.DataMgrs.ItemData.GetCanOverlap(rIDat.ID) == false))
                {
                    AC_shortMsgForm.showMsg("此物品无法存放置", 1.0f);
                    return false;
                }
                if (iIdxTo > 10)
                    return false;
                // If the chosen slot is taken locally, the first empty slot from FindSaveEmpty is
                // used instead, and nothing is sent when there is none. Example: target 2 occupied
                // and slot 5 the first empty: the request goes to 5.
                if (Player.StoreBoxSpace[iIdxTo].ID != 0)
                {
                    iIdxTo = FindSaveEmpty();
                    if (iIdxTo == 0)
                        return false;
                }
                // Payload: code 3, FurIdx's low byte, the target slot, then the source backpack
                // slot; the potion box uses code 5 and the medical box code 9.
                WL.GameManager.FConnect.SedMessage((byte)E_Sendtype.fmTYPE__Storage, (byte)E_StorageSend.GetBoxItem, CBaseConnect.ByteToChar(3) + CBaseConnect.ByteToChar((byte)FurIdx) + CBaseConnect.ByteToChar((byte)iIdxTo) + CBaseConnect.ByteToChar((byte)iIdxFrom));
                return true;
            case Game.Type.E_StorageKind.PotionBox:
                if (Game.Data.DataMgrs.ItemData.IsPotionItem(rIDat.ID) == 0)
                {
                    AC_shortMsgForm.showMsg("此物品无法存放置", 1.0f);
                    return false;
                }
                if (iIdxTo > 10)
                    return false;
                if (Player.PotionBoxSpace[iIdxTo].ID != 0)
                {
                    iIdxTo = FindSaveEmpty();
                    if (iIdxTo == 0)
                        return false;
                }
                WL.GameManager.FConnect.SedMessage((byte)E_Sendtype.fmTYPE__Storage, (byte)E_StorageSend.GetBoxItem, CBaseConnect.ByteToChar(5) + CBaseConnect.ByteToChar((byte)FurIdx) + CBaseConnect.ByteToChar((byte)iIdxTo) + CBaseConnect.ByteToChar((byte)iIdxFrom));
                return true;
            case Game.Type.E_StorageKind.MedicalBox:
                if (Game.Data.DataMgrs.ItemData.IsMedicalItem(rIDat.ID) == 0)
                {
                    AC_shortMsgForm.showMsg("此物品无法存放置", 1.0f);
                    return false;
                }
                if (iIdxTo > 10)
                    return false;
                if (Player.MedicalBoxSpace[iIdxTo].ID != 0)
                {
                    iIdxTo = FindSaveEmpty();
                    if (iIdxTo == 0)
                        return false;
                }
                WL.GameManager.FConnect.SedMessage((byte)E_Sendtype.fmTYPE__Storage, (byte)E_StorageSend.GetBoxItem, CBaseConnect.ByteToChar(9) + CBaseConnect.ByteToChar((byte)FurIdx) + CBaseConnect.ByteToChar((byte)iIdxTo) + CBaseConnect.ByteToChar((byte)iIdxFrom));
                return true;
            case Game.Type.E_StorageKind.CarCase:
                // When byFormType is 1, car case slots 3 and 4 refuse deposits with a message.
                // This branch has no other check on iIdxTo.
                if (UI_StorageForm.byFormType == 1)
                {
                    if (iIdxTo == 3 || iIdxTo == 4)
                    {
                        AC_shortMsgForm.showMsg("该空间只具备提领功能",2);
                        return false;
                    }
                }
                // FurIdx goes out as a full word here, followed by the source slot and then the
                // target slot.
                WL.GameManager.FConnect.SedMessage((byte)E_Sendtype.fmTYPE__Storage, (byte)E_StorageSend.CarCaseCon, CBaseConnect.WordToChar(FurIdx) + CBaseConnect.ByteToChar((byte)iIdxFrom) + CBaseConnect.ByteToChar((byte)iIdxTo));
                return true;
            case Game.Type.E_StorageKind.ExpBox:
                // Exp box items with a nonzero OpenUsed are refused without a message; any other
                // item must have FitType 8 and SpecialAbility 127.
                if (rIDat.OpenUsed != 0)
                {
                    return false;
                }
                if (rIDat.FitType != 8 || rIDat.SpecialAbility != 127)
                {
                    AC_shortMsgForm.showMsg("此物品无法存放置", 1.5f);
                    return false;
                }
                if (iIdxTo > 10)
                    return false;
                // Code 1, the source, the target, a zero byte and ExpBoxIdx, on the same channel
                // and request as the exp box withdrawal in DoGetItem.
                WL.GameManager.FConnect.SedMessage((byte)E_Sendtype.fmTYPE_SoulLeaves, (byte)E_SPSend.SPBOX_REQUEST, CBaseConnect.ByteToChar(1) + CBaseConnect.ByteToChar((byte)iIdxFrom) + CBaseConnect.ByteToChar((byte)iIdxTo) + CBaseConnect.ByteToChar(0) + CBaseConnect.ByteToChar((byte)UI_StorageForm.ExpBoxIdx));
                return true;
        }

        return false;
    }
    /// <summary>
    /// 依使用的倉庫存放類型搜尋倉庫內裡是否有空間可存放物品,如果沒有會傳回0，有的話會傳回位置。
    /// </summary>
    /// <returns></returns>
    int FindSaveEmpty()
    {
        // Only the store, potion and medical boxes are searched; every other kind gives 0.
        switch (m_eStorageKind)
        {
            case Game.Type.E_StorageKind.IceBox:
                break;
            case Game.Type.E_StorageKind.StoreBox:
                for (int ii = 1; ii <= 10; ii++)
                {
                    if (Player.StoreBoxSpace[ii].ID == 0)
                    {
                        return ii;
                    }
                }
                break;
            case Game.Type.E_StorageKind.PotionBox:
                for (int ii = 1; ii <= 10; ii++)
                {
                    if (Player.PotionBoxSpace[ii].ID == 0)
                    {
                        return ii;
                    }
                }
                break;
            case Game.Type.E_StorageKind.MedicalBox:
                for (int ii = 1; ii <= 10; ii++)
                {
                    if (Player.MedicalBoxSpace[ii].ID == 0)
                    {
                        return ii;
                    }
                }
                break;
        }

        return 0;
    }



    /// <summary>
    /// Server reply that an exp box slot received items. All four fields are read before any check,
    /// so iPos moves past the whole record even when it is discarded. The slot must lie in 1..10.
    /// </summary>
    public void RevStoreExpP(string Data, ref int iPos)
    {
        byte btIdx = (byte)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eByte, ref iPos);
        ushort uExpItemId = (ushort)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eWord, ref iPos);
        byte btItemQuant = (byte)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eByte, ref iPos);
        var iback = (byte)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eByte, ref iPos);

        if (btIdx <= 0 || btIdx > 10)
        {
            return;
        }

        COneItemData rIDat = Game.Data.DataMgrs.ItemData.GetOneItem(uExpItemId);
        if (rIDat.OpenUsed != 0)
        {
            return;
        }
        if (rIDat.FitType != 8 && rIDat.SpecialAbility == 127)
        {
            return;
        }

        if (Player != null && Player.ExpBoxSpace != null && Player.ExpBoxSpace[btIdx] != null)
        {
            Player.ExpBoxSpace[btIdx].ID = uExpItemId;
            // The quantity is added rather than set, so a deposit stacks onto what the slot holds:
            // Quant 3 plus btItemQuant 2 gives 5. The ID is overwritten.
            Player.ExpBoxSpace[btIdx].Quant += btItemQuant;
        }

        //聽到你存的時候才顯示
        if (iback == 1)
        {
            // The message gives the quantity, the item name and the name of a fixed item ID, then
            // a sound plays.
            AC_shortMsgForm.showMsg(btItemQuant.ToString() + "个" + rIDat.Name + "成功存入" + Game.Data.DataMgrs.ItemData.GetName(34377), 2);
            WL.PlaySEB("wav0152");
        }
    }
    /// <summary>
    /// Empties exp box slot btIdx. A slot outside 1..10 is ignored after its byte has been read.
    /// </summary>
    public void RevClearExpP(string Data, ref int iPos)
    {
        byte btIdx = (byte)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eByte, ref iPos);

        if (btIdx <= 0 || btIdx > 10)
        {
            return;
        }

        if (Player != null && Player.ExpBoxSpace != null && Player.ExpBoxSpace[btIdx] != null)
        {
            Player.ExpBoxSpace[btIdx].ID = 0;
            Player.ExpBoxSpace[btIdx].Quant = 0;
        }
    }
    /// <summary>
    /// Uses up one item from exp box slot btIdx. When Quant would fall to 0 or below, both ID and
    /// Quant are zeroed: Quant 1 empties the slot and Quant 3 becomes 2. The sound plays in both
    /// cases, but not when the slot is rejected or missing.
    /// </summary>
    public void RevUseExpP(string Data, ref int iPos)
    {
        byte btIdx = (byte)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eByte, ref iPos);

        if (btIdx <= 0 || btIdx > 10)
        {
            return;
        }

        if (Player != null && Player.ExpBoxSpace != null && Player.ExpBoxSpace[btIdx] != null)
        {
            if (Player.ExpBoxSpace[btIdx].Quant - 1 <= 0)
            {
                Player.ExpBoxSpace[btIdx].ID = 0;
                Player.ExpBoxSpace[btIdx].Quant = 0;
            }
            else
            {
                Player.ExpBoxSpace[btIdx].Quant -= 1;
            }

            WL.PlaySEB("wav0152");
        }
    }

    /// <summary>
    /// Forwards to UI_StorageForm.DoAutoUseExpP with no checks of its own.
    /// </summary>
    public void UpdateCheck()
    {
        UI_StorageForm.DoAutoUseExpP();
    }
}
