/*
 * Keeps the map's player tents in slots 1 to 300 of two parallel arrays: CampAry holds the live
 * TRe_Camp clones and CampDataAry holds received tent records. Server packets drive it. RevOldCamp
 * fills CampDataAry with the map's tents, AddAllCamp then builds a tent for each record whose
 * owner is a known player, and RevNewCamp adds a single tent directly. AddCamp clones a shared
 * hidden template, labels it with the owner's name and doorplate, and sizes it. DelCamp and the
 * close packet remove tents, and CampNum counts live tents so FindId can stop early.
 */
using UnityEngine;
using Game.Logic;
using Game.Utility;
using Game.Connect;
using Game.Const;
using Game.Type.Role;
using static Game.Data.DataMgrs;
using static Game.Logic.UIHandle;

public class CCampManager : MonoBehaviour
{
    /// <summary>
    /// Slot 0 never holds a tent: indexes 1 to 300 are slots, and the lookup methods return 0 to
    /// mean "none".
    /// </summary>
    TRe_Camp[] CampAry = new TRe_Camp[301];
    /// <summary>
    /// Runs parallel to CampAry: slot i here holds the record that the tent in CampAry slot i was
    /// or will be built from. RevOldCamp replaces the whole array.
    /// </summary>
    TRe_CampData[] CampDataAry = new TRe_CampData[301];
    /// <summary>
    /// Number of live tents in CampAry. Only a successful AddCamp raises it, DelCamp lowers it, and
    /// ClearAll resets it.
    /// </summary>
    ushort CampNum = 0;
    int aSendId = 0;
    byte aByte1 = 0;

    UIAtlas m_Atlas_Camp;

    /// <summary>
    /// Template tent that every AddCamp clones. It is found or created once under the map manager
    /// and parked off screen at (10000, 10000).
    /// </summary>
    GameObject GOCamp;

    public UIAtlas Atlas_Camp
    {
        get
        {
            // Loaded from Resources on first access and cached after that.
            if (m_Atlas_Camp == null)
            {
                m_Atlas_Camp = Resources.Load("Atlas/Atlas_Camp", typeof(UIAtlas)) as UIAtlas;
            }
            return m_Atlas_Camp;
        }
    }

    void OnDestroy()
    {
        m_Atlas_Camp = null;
        CampAry = null;
        CampDataAry = null;
        GOCamp = null;
    }

    //添加一个帐篷
    public ushort AddCamp(int aMasterId, ushort aId, int aMapX, int aMapY, byte Kind, byte aKind, ushort aIdx = 0)
    {
        // Returns the slot the new tent went into, or 0 when nothing was added. With aIdx 0 the
        // first free slot is taken and its record is filled from the arguments. With aIdx 1 to 300
        // the record is expected to be stored already, as AddAllCamp does, and an occupied slot is
        // refused. Any other index is refused.
        ushort iBackStr = 0;
        try
        {
            if (aIdx == 0)
            {
                aIdx = FindEmpty();
                CampDataAry[aIdx].MasterID = aMasterId;
                CampDataAry[aIdx].ID = aId;
                CampDataAry[aIdx].MapX = aMapX;
                CampDataAry[aIdx].MapY = aMapY;
                CampDataAry[aIdx].CampKind = Kind;
                CampDataAry[aIdx].CampMake = aKind;
            }
            else if ((aIdx > 0) && (aIdx <= 300))
            {
                if (CampAry[aIdx] != null)
                {
                    return iBackStr;
                }
            }
            else return iBackStr;

            Transform IDotransform;

            // The template is looked up by name first, so a Camp_0 already under the map manager
            // is reused rather than created a second time.
            if (GOCamp == null)
            {
                IDotransform = WL.GameManager.MapManage.transform.Find("Camp_0");
                if (IDotransform == null)
                {
                    GOCamp = Instantiate(Resources.Load("Prefabs/Camp")) as GameObject;
                    GOCamp.name = "Camp_0";
                    GOCamp.transform.parent = WL.GameManager.MapManage.transform;
                    GOCamp.transform.localScale = Vector3.one;
                    GOCamp.AddComponent<TRe_Camp>();
                    GOCamp.transform.localPosition = new Vector3(10000, 10000, 0);
                }
                else
                {
                    GOCamp = IDotransform.gameObject;
                }
            }

            // Map Y grows downward while local Y grows upward, so Y is negated: map (100, 40)
            // becomes local (100, -40). The position is set again after resizing.
            CampAry[aIdx] = CDupFunc.CloneGameObject<TRe_Camp>(GOCamp, new Vector3(aMapX, (aMapY * (-1))));

            CampAry[aIdx].MasterID = aMasterId;
            CampAry[aIdx].ID = aId;
            CampAry[aIdx].MapX = aMapX;
            CampAry[aIdx].MapY = aMapY;
            CampAry[aIdx].CampKind = Kind;
            CampAry[aIdx].CampMake = aKind;

            // The children Sprite, Label and Label2 become the tent image, the owner name label
            // and the doorplate label. A prefab without them throws here, and the catch below
            // discards the tent.
            IDotransform = CampAry[aIdx].transform.Find("Sprite");
            CampAry[aIdx].Pic = IDotransform.GetComponent<UISprite>();
            IDotransform = CampAry[aIdx].transform.Find("Label");
            CampAry[aIdx].uiLabel = IDotransform.GetComponent<UILabel>();
            IDotransform = CampAry[aIdx].transform.Find("Label2");
            CampAry[aIdx].uiUponLabel = IDotransform.GetComponent<UILabel>();
           
            UIEventTrigger iTrigger = CampAry[aIdx].Pic.gameObject.AddComponent<UIEventTrigger>();
            // A click on the image calls SendClickCamp on this clone's own TRe_Camp.
            iTrigger.onClick.Add(new EventDelegate(CampAry[aIdx], "SendClickCamp"));

            // A nonzero CampMake picks the sprite from CampKindArray and takes priority. Only when
            // it is 0 does a nonzero CampKind pick from CampArray. With both 0, the sprite cloned
            // from the template stays.
            if (aKind == 0 && Kind != 0) CampAry[aIdx].Pic.spriteName = gFurConst.CampArray[Kind].ToString();
            else if (aKind != 0) CampAry[aIdx].Pic.spriteName = gFurConst.CampKindArray[aKind].ToString();

            CampAry[aIdx].gameObject.name = "Camp_" + aIdx.ToString();
            CampAry[aIdx].SetBoxCollider();

            // Must run after the sprite and collider are set, because label heights depend on the
            // sprite's atlas size.
            ChangeCampSize(aIdx);
            CampAry[aIdx].transform.localPosition = new Vector3(aMapX, (aMapY * (-1)));
            // For the local player's tent, the current scene and the tent item are remembered.
            // RevPlayersCloseCamp later uses them to find and name the tent when it is taken back.
            if (aMasterId == WL.InGamePlayer.ID)
            {
                WL.InGamePlayer.CampSceneNum = WL.InGamePlayer.SceneNum;
                WL.InGamePlayer.CampItemId = aId;
                UI_ItemForm.Disappear();

                CampAry[aIdx].uiLabel.text = WL.InGamePlayer.Name + "的家";

                if (CampAry[aIdx].uiUponLabel)
                {
                    CampAry[aIdx].uiUponLabel.text = WL.InGamePlayer.doorplateString;
                }
                
            }
            else
            {
                // Indexes OtherPlayers by ID directly; a missing owner throws, and the catch below
                // takes the tent out of its slot again and makes AddCamp return 0.
                CampAry[aIdx].uiLabel.text = WL.GameManager.HumManage.OtherPlayers[aMasterId].Name + "的家";

                if (CampAry[aIdx].uiUponLabel)
                {
                    CampAry[aIdx].uiUponLabel.text = WL.GameManager.HumManage.OtherPlayers[aMasterId].doorplateString;
                }
            }
            // Counted only after every step above succeeded, so a failed add never raises CampNum.
            CampNum++;
            iBackStr = aIdx;
        }
        catch
        {
            // A tent cloned before the failure leaves its slot: CampNum never counted it.
            if (CampAry[aIdx] != null)
            {
                CampAry[aIdx].gameObject.DestroyAndGC(false, false, false);
                CampAry[aIdx] = null;
            }
        }

        return iBackStr;
    }

    //清空帐篷列表
    public void ClearAll()
    {
        // Drops the reference to every tent and resets every record that has an owner, then zeroes
        // the count. Unlike DelCamp, no DestroyAndGC call is made here.
        for (int i = 1; i <= 300; ++i)
        {
            if (CampAry[i] != null)
            {
                CampAry[i] = null;
            }
            if (CampDataAry[i].MasterID != 0)
            {
                CampDataAry[i] = new TRe_CampData();
            }
        }

        CampNum = 0;
    }

    //删除一个帐篷
    public ushort DelCamp(ushort aIdx)
    {
        // Returns the number of tents left after removal, or 0 when the slot held no tent.
        // Removing the last tent also gives 0. The slot's record is reset in both cases.
        ushort iBackStr = 0;
        if (CampAry[aIdx] == null)
        {
            CampDataAry[aIdx] = new TRe_CampData();
            return iBackStr;
        }

        CampAry[aIdx].gameObject.DestroyAndGC(false, false, false);
        CampAry[aIdx] = null;
        CampDataAry[aIdx] = new TRe_CampData();
        CampNum--;
        iBackStr = CampNum;

        return iBackStr;
    }

    //寻找一个空的地方
    public ushort FindEmpty(ushort aBeginIdx)
    {
        // Returns the first slot at or after aBeginIdx that has no tent, or 0 when every slot up
        // to 300 is taken. A start of 0 is treated as 1. Only CampAry is checked, so a slot whose
        // record is still set counts as free.
        ushort iBackStr = 0;
        if (aBeginIdx == 0) aBeginIdx = 1;

        for (ushort i = aBeginIdx; i <= 300; ++i)
        {
            if (CampAry[i] == null)
            {
                iBackStr = i;
                break;
            }
        }
        return iBackStr;
    }
    public ushort FindEmpty()
    {
        ushort iBackStr = 0;
        iBackStr = FindEmpty(0);
        return iBackStr;
    }

    //寻找指定ID的位置
    public ushort FindId(int aId)
    {
        // Returns the first slot whose tent has owner aId, or 0. The scan stops once it has passed
        // CampNum live tents: with tents in slots 2 and 5 and CampNum 2, nothing after slot 5 is
        // examined.
        ushort iBackStr = 0;
        //因为发现大量空的ary
        //所以增加计数
        int tempFindCount = 0;
        for (ushort i = 1; i <= 300; i++)
        {
            if (CampAry[i] == null) continue;
            tempFindCount++;
            if (CampAry[i].MasterID == aId)
            {
                iBackStr = i;
                break;
            }

            if (tempFindCount >= CampNum)
            {
                break;
            }
        }
        return iBackStr;
    }

    //读取帐篷信息
    public void RevNewCamp(string Data, ref int iPos)
    {
        //接收格式:
        //int		aPlayerU32ID
        //word		aShopID
        //int		aMapX
        //int		aMapY
        //byte		Kind
        //byte		aKind
        int i_MasterID = (int)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eInt, ref iPos);
        // Each read advances iPos, so the fields must be read in exactly the order listed above.
        ushort i_BelID = (ushort)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eWord, ref iPos);
        int i_MapX = (int)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eInt, ref iPos);
        int i_MapY = (int)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eInt, ref iPos);
        byte Kind = (byte)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eByte, ref iPos);
        byte aKind = (byte)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eByte, ref iPos);
        ushort i_Idx = AddCamp(i_MasterID,
            i_BelID,
            i_MapX,
            i_MapY,
            Kind,
            aKind);
        // AddCamp returns 0 when it added nothing, for example when all slots are full or the
        // owner lookup failed.
        if (i_Idx == 0)
        {
            return;
        }

        //收到帐篷时寻找召唤兽安置点
        if (WL.InGamePlayer != null
            && WL.InGamePlayer.ID == i_MasterID
            && WL.GameManager != null
            && WL.GameManager.IdleNpcInHouseManager != null)
        {
            // Runs only for the local player's own new tent, and only when every object on this
            // path exists.
            WL.GameManager.IdleNpcInHouseManager.C_SSendNpcRandomPos();
        }
    }

    //返回的地图所有帐篷
    public void RevOldCamp(string Data, ref int iPos)
    {
        // The old records are discarded, and record i goes to slot i, so slot numbers follow
        // packet order. Tents already in CampAry are untouched here; AddAllCamp later refuses
        // occupied slots.
        CampDataAry = new TRe_CampData[301];
        // Each record is taken as 16 characters after one leading character: 33 characters give
        // (33 - 1) / 16 = 2 records.
        int iCampCount = (Data.Length - 1) / 16;
        int i_MasterID, i_MapX, i_MapY;
        ushort i_BelID;
        byte Kind = 0, aKind = 0;
        for (int i = 1; i <= iCampCount; i++)
        {
            i_MasterID = (int)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eInt, ref iPos);
            i_BelID = (ushort)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eWord, ref iPos);
            i_MapX = (int)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eInt, ref iPos);
            i_MapY = (int)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eInt, ref iPos);
            Kind = (byte)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eByte, ref iPos);
            aKind = (byte)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eByte, ref iPos);
            AddCampData(i_MasterID, i_BelID, i_MapX, i_MapY, Kind, aKind, (ushort)i);
        }
    }

    //收到帐篷收回
    public void RevPlayersCloseCamp(string Data, ref int iPos)
    {
        int i_MasterID = (int)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eInt, ref iPos);
        // For another player, only the first tent with that owner is deleted. For the local
        // player, the tent is searched for only if it was placed in the current scene, and the
        // player's tent state is then reset.
        if (i_MasterID != WL.InGamePlayer.ID)
        {
            for (ushort i_Idx = 1; i_Idx <= 300; ++i_Idx)
            {
                if (CampAry[i_Idx] != null
                    && CampAry[i_Idx].MasterID == i_MasterID)
                {
                    DelCamp(i_Idx);
                    break;
                }
            }
        }
        else
        {
            if (WL.InGamePlayer.CampSceneNum == WL.InGamePlayer.SceneNum)
            {
                ushort iIdx = FindId(WL.InGamePlayer.ID);
                // If the own tent is not found, the method returns before the message is shown and
                // before the tent state is cleared.
                if (iIdx == 0) return;
                DelCamp(iIdx);
            }

            // The item name is read from CampItemId before that field is reset to 0 below.
            AC_shortMsgForm.showMsg(ItemData.GetName(WL.InGamePlayer.CampItemId) + "顺利收回", 1.5f);
            WL.InGamePlayer.CampSceneNum = 0;
            WL.InGamePlayer.CampItemId = 0;
            CMainForm.Instance.ChangeUseBtnSprToRecover(false);
        }
    }

    //收到帐篷更改材质
    public void RevChangCamp(string Data, ref int iPos)
    {
        // Every tent of this owner gets the new style, using the same sprite rule as AddCamp. The
        // record in the same slot is updated only when it belongs to the same owner.
        int Masid = (int)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eInt, ref iPos);
        byte Kind = (byte)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eByte, ref iPos);
        byte aKind = (byte)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eByte, ref iPos);
        int i;
        for (i = 1; i <= 300; i++)
        {
            if (CampAry[i] != null && CampAry[i].MasterID == Masid)
            {
                CampAry[i].CampKind = Kind;
                CampAry[i].CampMake = aKind;
                if (aKind == 0 && Kind != 0) CampAry[i].Pic.spriteName = gFurConst.CampArray[Kind].ToString();
                else if (aKind != 0) CampAry[i].Pic.spriteName = gFurConst.CampKindArray[aKind].ToString();
                if (CampDataAry[i].MasterID == Masid)
                {
                    CampDataAry[i].CampKind = Kind;
                    CampDataAry[i].CampMake = aKind;
                }
            }
        }
        // The confirmation goes to the owner even when no tent of theirs is on this map.
        if (Masid == WL.InGamePlayer.ID)
        {
            AC_shortMsgForm.showMsg("帐篷样式更改成功", 1.5f);
        }
    }

    //添加一个帐篷数据
    void AddCampData(int aMasterId, ushort aId, int aMapX, int aMapY, byte Kind, byte aKind, ushort aIdx = 0)
    {
        // Only stores the record; no tent exists until AddAllCamp builds it.
        CampDataAry[aIdx].MasterID = aMasterId;
        CampDataAry[aIdx].ID = aId;
        CampDataAry[aIdx].MapX = aMapX;
        CampDataAry[aIdx].MapY = aMapY;
        CampDataAry[aIdx].CampKind = Kind;
        CampDataAry[aIdx].CampMake = aKind;
    }

    //添加收到的全部帐篷
    public void AddAllCamp()
    {
        CBasePlayer i_Player = null;
        if (CampDataAry == null)
        {
            return;
        }

        // Each tent is created in the slot its data came from; a slot that already holds a tent
        // refuses it.
        for (ushort i = 1; i <= 300; ++i)
        {
            if (CampDataAry[i].MasterID == 0)
            {
                continue;
            }

            i_Player = WL.GameManager.HumManage.FindPlayer(CampDataAry[i].MasterID);
            if (i_Player == null)
            {
                // Drops data for owners who are no longer known players; a tent in the slot stays.
                CampDataAry[i] = new TRe_CampData();
            }
            else
            {
                AddCamp(CampDataAry[i].MasterID,
                    (ushort)CampDataAry[i].ID,
                    CampDataAry[i].MapX,
                    CampDataAry[i].MapY,
                    CampDataAry[i].CampKind,
                    CampDataAry[i].CampMake,
                    i);
            }
        }

    }

    //修改帐篷大小
    public void ChangeCampSize()
    {
        // Passes every index including 0. The single-slot overload skips 0 and empty slots itself.
        if (Flags.Systems != null)
        {
            for (int i = 0; i < CampAry.Length; i++)
            {
                ChangeCampSize(i);
            }
        }
    }

    /// <summary>
    /// 修改指定序号帐篷的大小
    /// </summary>
    /// <param name="iIdx"></param>
    public void ChangeCampSize(int iIdx)
    {
        // Checks everything it touches, so it can be called with any index: out-of-range, empty,
        // spriteless or ownerless slots are ignored.
        if (Flags.Systems == null)
        {
            return;
        }

        if (iIdx <= 0 || iIdx > 300)
        { return; }

        if (null == CampAry[iIdx])
        { return; }

        if (null == CampAry[iIdx].Pic)
        { return; }

        if (CampAry[iIdx].MasterID <= 0)
        { return; }

        // The local player's own tent is never scaled; only its doorplate is placed relative to
        // the name label.
        if (CampAry[iIdx].MasterID == WL.InGamePlayer.ID)
        {
            CampAry[iIdx].SelfCampWordsPosSet();
            return;
        }

        //缩放倍率相关修改
        byte i_OptionValue = Flags.Systems.GetSwitchFlagStatus((int)EFlags.MiniMapStatus);
        // Minimap flag 1 shows other players' tents at full size. Any other value shrinks them to
        // 0.3, so a sprite 200 high becomes 60. The labels are then realigned to match.
        if (i_OptionValue == 1)
        {
            CampAry[iIdx].Pic.transform.localScale = Vector3.one;
        }
        else
        {
            CampAry[iIdx].Pic.transform.localScale = Vector3.one * 0.3f;
        }

        CampAry[iIdx].AdjRoleNamePos();
    }

    //刷新帐篷门牌....
    public void ChangeDoorplateDo(int aID)
    {
        // Every tent of owner aID gets the owner's current doorplate text, not just the first one
        // found.
        for (ushort i = 1; i <= 300; ++i)
        {
            if (CampAry[i] == null)
            {
                continue;
            }

            if (CampAry[i].MasterID != aID)
            {
                continue;
            }

            if (CampAry[i].uiUponLabel)
            {
                CampAry[i].uiUponLabel.text = WL.GameManager.HumManage.FindPlayer(aID).doorplateString;
            }
        }
    }

    //收到门牌: [长度][文字] (没有文字即清除), 设给该玩家并刷新他帐篷的门牌
    public void RevDoorplate(int aID, string Data, ref int iPos)
    {
        // Unknown players are ignored, and nothing is read from the packet for them.
        CBasePlayer i_Player = WL.GameManager.HumManage.FindPlayer(aID);
        if (i_Player == null)
        {
            return;
        }

        // When nothing is left to read, a length of 0 is used.
        byte byLen = (iPos < Data.Length) ? (byte)CBaseConnect.PacketReadOne(Data, E_PacketReadType.eByte, ref iPos) : (byte)0;
        i_Player.doorplateString = GTransWordsFunc.GetString((byte[])CBaseConnect.PacketReadOne(Data, E_PacketReadType.eCharArray, ref iPos, byLen));
        ChangeDoorplateDo(aID);
    }
}
