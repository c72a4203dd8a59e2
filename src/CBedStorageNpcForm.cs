/*
 * Drives a house storage window for one piece of furniture. The left column lists NPCs stored in
 * that furniture's slots, and the right column lists the player's follow NPCs. Appear records the
 * furniture index and slot count, then Refresh rebuilds both columns from CUtensilManage and the
 * player's follow NPCs. The take-out and put-in buttons scan the ticked rows, send one network
 * request per accepted row, and refresh when at least one was sent. Each left checkbox is wired by
 * Refresh to ChangeCheckBoxDo, which sends show or hide requests through IdleNpcInHouseManager.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Connect;
using Game.Utility;
using Game.Data;
using static Game.Logic.UIHandle;
using Game.Logic;
using Game.Type;

public class CBedStorageNpcForm : MonoBehaviour
{

    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it is null before the form has started and after
    /// it is destroyed.
    /// </summary>
    public static CBedStorageNpcForm Instance = null;

    /// <summary>
    /// Number of rows built in each column. Every per-row array below is one element larger because
    /// slot numbers run from 1 to this value and index 0 is left unused.
    /// </summary>
    private const int iTotalStorage = 4;

    /// <summary>
    /// Count of storage slots shown on the left for the current furniture, set by Appear. Refresh
    /// and OnArrowRUp read slots 1 to SizeKind, so it is expected to stay within 0 to
    /// iTotalStorage.
    /// </summary>
    private byte SizeKind;
    /// <summary>
    /// Index into CUtensilManage.Instance.FurnitureAry of the furniture being viewed. It is also
    /// the furniture key sent with every put-in, take-out, show and hide request, and
    /// ChangeCheckBoxDo ignores events while it is 0.
    /// </summary>
    private ushort furidx;

    private UIGrid uigrid_L;
    private UIGrid uigrid_R;

    private UIToggle[] RightToggle = new UIToggle[1 + iTotalStorage];
    private UILabel[] RightName = new UILabel[1 + iTotalStorage];
    private UILabel[] RightLV = new UILabel[1 + iTotalStorage];
    private UISprite[] RightElement = new UISprite[1 + iTotalStorage];
    private UISprite[] RightHead = new UISprite[1 + iTotalStorage];
    private UIScrollBar[] RightHPBar = new UIScrollBar[1 + iTotalStorage];
    private UIScrollBar[] RightSPBar = new UIScrollBar[1 + iTotalStorage];

    private UIToggle[] LeftToggle = new UIToggle[1 + iTotalStorage];
    private UILabel[] LeftName = new UILabel[1 + iTotalStorage];
    private UILabel[] LeftLV = new UILabel[1 + iTotalStorage];
    private UISprite[] LeftElement = new UISprite[1 + iTotalStorage];
    private UISprite[] LeftHead = new UISprite[1 + iTotalStorage];
    private UIScrollBar[] LeftHPBar = new UIScrollBar[1 + iTotalStorage];
    private UIScrollBar[] LeftSPBar = new UIScrollBar[1 + iTotalStorage];

    private UIToggle[] LeftCheckBox = new UIToggle[1 + iTotalStorage];
    private UISprite[] LeftCheckBoxPic = new UISprite[1 + iTotalStorage];
    /// <summary>
    /// For each left slot, this holds the slot number when Refresh found a stored NPC record on the
    /// current floor, and 0 otherwise. ChangeCheckBoxDo uses 0 here to ignore checkbox events for
    /// empty slots.
    /// </summary>
    private byte[] LeftCheckBoxValue = new byte[1 + iTotalStorage];

    /// <summary>
    /// Background sprites whose depth Refresh sets to 10 for empty rows and 2 for filled ones.
    /// </summary>
    private UISprite[] LeftBG = new UISprite[1 + iTotalStorage];

    /// <summary>
    /// Maps a right-column row to a follow-NPC index: row r (1-based) holds the NPC at NpcIdxList[r
    /// - 1]. With follow NPCs only at indices 1 and 3, the list is [1, 3] and row 2 refers to NPC
    /// 3.
    /// </summary>
    private List<byte> NpcIdxList = new List<byte>();

    /// <summary>
    /// Builds both columns from the first child of each container. Slot 1 is that child and slots 2
    /// to iTotalStorage are clones of it, so all rows share its layout. Widgets are found by child
    /// name and stay null when missing. It ends with a Refresh and hides the form, which stays
    /// hidden until Appear.
    /// </summary>
    private void Start()
    {
        Instance = this;

        // 通用按鈕
        g_Func.CreateBtnClick(this.gameObject, "Btn_Close_s", "Btn_Close_s", CHouseForm.Instance, "FormDisAppear", true);

        // 取出，放入
        g_Func.CreateBtnClick(this.gameObject, "Btn_TakeOut", "Btn_TakeOut", this, "TakeOut", true);
        g_Func.CreateBtnClick(this.gameObject, "Btn_PutIn", "Btn_PutIn", this, "PutIn", true);

        // 左邊
        GameObject infoS = this.transform.Find("Info_Storage").gameObject;
        uigrid_L = infoS.GetComponent<UIGrid>();
        LeftToggle[1] = infoS.transform.GetChild(0).GetComponent<UIToggle>();
        for (int index = 1; index <= iTotalStorage; index++)
        {
            if (index > 1)
                LeftToggle[index] = CDupFunc.CloneGameObject<UIToggle>(LeftToggle[1].gameObject, new Vector3(0f, 0f));

            Transform name = LeftToggle[index].transform.Find("Label_Name");
            if (name != null)
                LeftName[index] = name.GetComponent<UILabel>();

            Transform LV = LeftToggle[index].transform.Find("Label_Lv");
            if (LV != null)
                LeftLV[index] = LV.GetComponent<UILabel>();

            Transform BG = LeftToggle[index].transform.Find("BG");
            if (BG != null)
                LeftBG[index] = BG.GetComponent<UISprite>();

            Transform Element = LeftToggle[index].transform.Find("Icon_Element");
            if (Element != null)
                LeftElement[index] = Element.GetComponent<UISprite>();

            Transform Head = LeftToggle[index].transform.Find("Icon_Head");
            if (Head != null)
                LeftHead[index] = Head.GetComponent<UISprite>();
            // The head sprite name is reset on every row before any data is loaded.
            LeftHead[index].spriteName = "00-1";

            Transform hpbar = LeftToggle[index].transform.Find("HPBar");
            if (hpbar != null)
                LeftHPBar[index] = hpbar.GetComponent<UIScrollBar>();

            Transform spbar = LeftToggle[index].transform.Find("SPBar");
            if (spbar != null)
                LeftSPBar[index] = spbar.GetComponent<UIScrollBar>();

            Transform checkbox = LeftToggle[index].transform.Find("CheckBox");
            
            if (checkbox != null)
            {
                LeftCheckBox[index] = checkbox.GetComponent<UIToggle>();                
                LeftCheckBoxPic[index] = checkbox.GetComponent<UISprite>();
            }
            LeftCheckBoxValue[index] = 0;                
        }

        // 右邊
        GameObject infopl = this.transform.Find("Info_player").gameObject;
        uigrid_R = infopl.GetComponent<UIGrid>();
        RightToggle[1] = infopl.transform.GetChild(0).GetComponent<UIToggle>();
        for (int index = 1; index <= iTotalStorage; index++)
        {
            if (index > 1)
                RightToggle[index] = CDupFunc.CloneGameObject<UIToggle>(RightToggle[1].gameObject, new Vector3(0f, 0f));
            
            Transform name = RightToggle[index].transform.Find("Label_Name");
            if (name != null)
                RightName[index] = name.GetComponent<UILabel>();

            Transform LV = RightToggle[index].transform.Find("Label_Lv");
            if (LV != null)
                RightLV[index] = LV.GetComponent<UILabel>();

            Transform Element = RightToggle[index].transform.Find("Icon_Element");
            if (Element != null)
                RightElement[index] = Element.GetComponent<UISprite>();

            Transform Head = RightToggle[index].transform.Find("Icon_Head");
            if (Head != null)
                RightHead[index] = Head.GetComponent<UISprite>();
            RightHead[index].spriteName = "00-1";

            Transform hpbar = RightToggle[index].transform.Find("HPBar");
            if (hpbar != null)
                RightHPBar[index] = hpbar.GetComponent<UIScrollBar>();

            Transform spbar = RightToggle[index].transform.Find("SPBar");
            if (spbar != null)
                RightSPBar[index] = spbar.GetComponent<UIScrollBar>();
        }

        Refresh();

        g_Func.SetGOActive(this.gameObject, false);
    }

    /// <summary>
    /// Clears the static Instance and releases the cached widget arrays and lists.
    /// </summary>
    private void OnDestroy()
    {
        Instance = null;

        this.uigrid_L = null;
        this.uigrid_R = null;
        this.RightToggle = null;
        this.RightName = null;
        this.RightLV = null;
        this.RightElement = null;
        this.RightHead = null;
        this.RightHPBar = null;
        this.RightSPBar = null;

        this.LeftToggle = null;
        this.LeftName = null;
        this.LeftLV = null;
        this.LeftElement = null;
        this.LeftHead = null;
        this.LeftHPBar = null;
        this.LeftSPBar = null;
        this.LeftBG = null;

        NpcIdxList = null;

        LeftCheckBox = null;
        LeftCheckBoxPic = null;
        LeftCheckBoxValue = null;
    }

    /// <summary>
    /// Stores the slot count and furniture index that Refresh and both transfer methods read,
    /// rebuilds the columns, then shows the form.
    /// </summary>
    public void Appear(byte aSizeKind, ushort aFurIdx)
    {
        SizeKind = aSizeKind;
        furidx = aFurIdx;
        Refresh();

        g_Func.SetGOActive(this.gameObject, true);
    }

    /// <summary>
    /// Take-out button handler. It moves ticked left slots out of storage through OnArrowRUp and
    /// redraws only when at least one request was sent.
    /// </summary>
    public void TakeOut(GameObject go)
    {
        if (OnArrowRUp())
            Refresh();
    }

    /// <summary>
    /// Put-in button handler. It sends ticked right-column follow NPCs into storage through
    /// OnArrowLUp and redraws only when at least one request was sent.
    /// </summary>
    public void PutIn(GameObject go)
    {
        if (OnArrowLUp())
            Refresh();
    }

    /// <summary>
    /// Rebuilds both columns from current game data, and returns without touching anything when
    /// there is no in-game player. It first resets every row to hidden and unticked. It then fills
    /// left slots 1 to SizeKind and packs non-empty follow NPCs into the top right rows.
    /// </summary>
    public void Refresh()
    {
        int ContentIdx = 0;
        int SaveIdx = 0;

        FNpcRdBuf saveFNpc;
        int maxhp;
        int maxsp;
        int head;
        string ctable;
        bool bIsShow = false;
                
        Cplayer MainPlay = WL.InGamePlayer;
        if (MainPlay == null)
            return;
        
        // Reset pass: every row is hidden and unticked, and every left checkbox graphic is
        // disabled with its slot value cleared, so rows not filled below stay blank.
        for (int i = 1; i <= iTotalStorage; i++)
        {
            LeftToggle[i].value = false;
            g_Func.SetGOActive(LeftToggle[i], false);
            RightToggle[i].value = false;
            g_Func.SetGOActive(RightToggle[i], false);
            LeftBG[i].depth = 10;
            
            if (null != LeftCheckBox[i])
            {
                if (null != LeftCheckBoxPic[i])
                    LeftCheckBoxPic[i].enabled = false;

                if (null != LeftCheckBox[i].activeSprite)
                    LeftCheckBox[i].activeSprite.enabled = false;
            }
            LeftCheckBoxValue[i] = 0;
        }

        // Each of the first SizeKind slots is made visible even when empty. The checks below skip
        // filling it when the furniture slot has no content, no matching stored record exists, or
        // the furniture is on another floor than the player.
        for (int index = 1; index <= SizeKind; index++)
        {
            g_Func.SetGOActive(LeftToggle[index], true);

            ContentIdx = CUtensilManage.Instance.FurnitureAry[furidx].ContentIdxAry[index];
            if (ContentIdx == 0)
                continue;

            SaveIdx = 0;

            // Finds the stored-NPC record for this slot by scanning entries 1 to 6 for the same
            // furniture index and slot number. SaveIdx stays 0 when none matches, which skips the
            // slot.
            for (int ii = 1; ii <= 6; ii++)
            {
                if (CUtensilManage.Instance.SIFFNpcAry[ii].FurIdx == furidx
                    && CUtensilManage.Instance.SIFFNpcAry[ii].FurFnpcIdx == index)
                {
                    SaveIdx = ii;
                    break;
                }
            }

            if (SaveIdx == 0)
                continue;
            
            // Slots of furniture on another floor stay visible but get no data or checkbox.
            // LeftCheckBoxValue keeps 0 for them, so ChangeCheckBoxDo ignores them.
            if (CUtensilManage.Instance.FurnitureAry[furidx].FloorIdx != MainPlay.NowFloorIdx )
                continue;

            LeftCheckBoxValue[index] = (byte)index;
            
            if (null != LeftCheckBox[index])
            {
                // The checkbox state comes from IdleNpcInHouseManager's show list, keyed by
                // SaveIdx (the record index) rather than by slot number.
                bIsShow = WL.GameManager.IdleNpcInHouseManager.GetIsShowList(SaveIdx);
                
                if (null != LeftCheckBoxPic[index])
                    LeftCheckBoxPic[index].enabled = true;                
                
                if (null != LeftCheckBox[index].activeSprite)
                    LeftCheckBox[index].activeSprite.enabled = true;

                // Notification is off and the handler is not yet attached, so setting the state
                // here does not send a show or hide request.
                LeftCheckBox[index].Set(bIsShow, false);
            
                // Clearing first keeps repeated refreshes from stacking handlers. The delegate's
                // two parameters bind to ChangeCheckBoxDo's int and UIToggle arguments, so a click
                // reports the slot number and its checkbox.
                LeftCheckBox[index].onChange.Clear(); 
                EventDelegate cED = new EventDelegate(this, "ChangeCheckBoxDo");
                cED.parameters[0].value = index;
                cED.parameters[1].value = LeftCheckBox[index];
                LeftCheckBox[index].onChange.Add(cED);
            }
            
            saveFNpc = CUtensilManage.Instance.SIFFNpcAry[SaveIdx].saveFNpcData;
            // A record with ID 0 keeps its checkbox but leaves name, level, bars and head unset,
            // and its background stays at depth 10.
            if (saveFNpc.ID == 0)
                continue;
            // A stored custom name takes precedence; otherwise the name is looked up in NPC data
            // by ID.
            if (saveFNpc.Name != null)
                LeftName[index].text = saveFNpc.Name;
            else
                LeftName[index].text = DataMgrs.NpcData.GetName(saveFNpc.ID);
            LeftLV[index].text = saveFNpc.Lv.ToString();
            LeftElement[index].spriteName = "Icon_Element_" + DataMgrs.NpcData.GetElement(saveFNpc.ID).ToString() + "_1";

            // Stored records carry no maximum values, so max HP is computed here. It uses the true
            // level derived from Lv and Degree, plus Con, with the other three bonus arguments at
            // 0. Max SP below is computed the same way with Wis.
            maxhp = gGameRuleFunc.CalcMaxHp(gGameRuleFunc.CalcTrueLv(saveFNpc.Lv, saveFNpc.Degree),
                    saveFNpc.Con, 0, 0, 0);
            // The division is done in float, so the bar shows the fraction of maxhp. For
            // example, 50/100 gives 0.5 and 100/100 gives 1.
            LeftHPBar[index].barSize = (float)saveFNpc.HP / maxhp;
            maxsp = gGameRuleFunc.CalcMaxSp(gGameRuleFunc.CalcTrueLv(saveFNpc.Lv, saveFNpc.Degree),
                    saveFNpc.Wis, 0, 0, 0);
            LeftSPBar[index].barSize = (float)saveFNpc.SP / maxsp;

            head = DataMgrs.NpcData.GetSmallHeadPicNum(saveFNpc.ModelingID);
            ctable = DataMgrs.NpcData.GetColorTable(saveFNpc.ModelingID);
            // When the head atlas is not loaded yet, a download is started for this sprite. The
            // size is set to 30 by 30 either way.
            LeftHead[index].atlas = WL.GameManager.AtlasManager.GetAtlas_Npc(head, ctable);
            if (null == LeftHead[index].atlas)
                CBaseRoleAction.DoAtlasDownload(LeftHead[index], (ushort)head, ctable, E_PrefabUseType.NpcHeadAtlas, true);
            LeftHead[index].width = 30;
            LeftHead[index].height = 30;

            // Depth 2, against 10 for empty rows, marks the background of a filled slot.
            LeftBG[index].depth = 2;
        }

        // Right column: follow-NPC indices 1 to iTotalStorage are checked in order. Each non-empty
        // one takes the next free row, which is NpcIdxList.Count after the Add, so rows stay
        // packed with no gaps.
        NpcIdxList.Clear();
        for (byte i = 1; i <= iTotalStorage; i++)
        {
            CFollowNpc Npc = WL.InGamePlayer.GetFollowNpc(i);
            if (Npc == null)
                continue;
            if (Npc.ID == 0)
                continue;

            NpcIdxList.Add(i);
            
            if (Npc.Name != null)
                RightName[NpcIdxList.Count].text = Npc.Name;
            else
                RightName[NpcIdxList.Count].text = DataMgrs.NpcData.GetName(Npc.ID);
            RightLV[NpcIdxList.Count].text = Npc.Lv.ToString();
            RightElement[NpcIdxList.Count].spriteName = "Icon_Element_" +
                DataMgrs.NpcData.GetElement(Npc.ID).ToString() + "_1";
            // This is also float division, so the bar shows the fraction of the maximum.
            RightHPBar[NpcIdxList.Count].barSize = (float)Npc.HP / Npc.MaxHp;
            RightSPBar[NpcIdxList.Count].barSize = (float)Npc.SP / Npc.MaxSp;

            head = DataMgrs.NpcData.GetSmallHeadPicNum(Npc.ModelingID);
            ctable = DataMgrs.NpcData.GetColorTable(Npc.ModelingID);
            RightHead[NpcIdxList.Count].atlas = WL.GameManager.AtlasManager.GetAtlas_Npc(head, ctable);
            if (null == RightHead[NpcIdxList.Count].atlas)
                CBaseRoleAction.DoAtlasDownload(RightHead[NpcIdxList.Count], (ushort)head, ctable, E_PrefabUseType.NpcHeadAtlas, true);
            RightHead[NpcIdxList.Count].width = 30;
            RightHead[NpcIdxList.Count].height = 30;

            g_Func.SetGOActive(RightToggle[NpcIdxList.Count], true);
        }

        this.uigrid_L.enabled = true;
        this.uigrid_R.enabled = true;
    }

    /// <summary>
    /// For each ticked right row, translates the row to its follow-NPC index and sends one put-in
    /// request per NPC that passes the checks. A rejected NPC gets a short message and the loop
    /// moves on. Returns true when any request was sent.
    /// </summary>
    private bool OnArrowLUp() // 入
    {
        bool bTrue = false;

        for (int i = 1; i <= NpcIdxList.Count; i++)
        {
            if (RightToggle[i].value)
            {
                byte idx = NpcIdxList[i-1];
                if (idx == 0)
                    continue;

                CFollowNpc tNpc = WL.InGamePlayer.Npc[idx];
                // 騎乘中的Npc不能被放入
                if (WL.InGamePlayer.isRiding && tNpc.PosOrder == WL.InGamePlayer.FHorse.PosOrder)
                {
                    AC_shortMsgForm.showMsg("骑乘中的宠物不得存放", 2.0f);
                    continue;
                }
                
                if (tNpc.isStall)
                {
                    AC_shortMsgForm.showMsg("宠物摆摊贩卖中,无法操作", 2.0f);
                    continue;
                }
                
                // Only NPCs whose CanGrow is None may be stored. Mercenaries, checked next by
                // their ID, are rejected as well.
                if (tNpc.CanGrow != E_FollowNpcType.None)
                {
                    AC_shortMsgForm.showMsg("该Npc不得寄放", 2.0f);
                    continue;
                }
                
                //佣兵
                if (DataMgrs.NpcData.IsMercenary(tNpc.ID) > 0)
                {
                    AC_shortMsgForm.showMsg("佣兵无法储存", 2.0f);
                    continue;
                }
                
                bTrue = true;

                // The payload is the furniture index as a word, followed by the follow-NPC index
                // as a byte.
                WL.GameManager.FConnect.SedMessage((byte)PacketDefine.C2RNpc, (byte)NpcNetCmdDef.cPutOutOfNpcHouse,
                    CBaseConnect.WordToChar(furidx) + CBaseConnect.ByteToChar(idx));
            }
        }
        return bTrue;
    }

    /// <summary>
    /// For each ticked left slot up to SizeKind that has content and a stored record with a
    /// non-zero ID, sends one take-out request by slot number. If a record's ID matches the
    /// player's MarkHumanID, a message is shown and the method returns at once. Later slots are
    /// then skipped, but requests already sent still count in the result.
    /// </summary>
    private bool OnArrowRUp()
    {
        bool bTrue = false;

        int ContentIdx = 0;
        int SaveIdx = 0;

        Cplayer MainPlay = WL.InGamePlayer;
        if (MainPlay == null)
            return bTrue;

        for (int i = 1; i <= SizeKind; i++)
        {
            if (!LeftToggle[i].value)
                continue;
                
            ContentIdx = CUtensilManage.Instance.FurnitureAry[furidx].ContentIdxAry[i];
            if (ContentIdx == 0)
                continue;

            // Same record lookup as Refresh: the first entry of 1 to 6 matching this furniture and
            // slot.
            for (int ii = 1; ii <= 6; ii++)
            {
                if (CUtensilManage.Instance.SIFFNpcAry[ii].FurIdx == furidx
                    && CUtensilManage.Instance.SIFFNpcAry[ii].FurFnpcIdx == i)
                {
                    SaveIdx = ii;
                    break;
                }
            }

            if (CUtensilManage.Instance.SIFFNpcAry[SaveIdx].saveFNpcData.ID == 0)
                continue;

            //Npc制作中(公會徽章按照角色計算,不然無法發展下去.)
            if (MainPlay.MarkHumanID == CUtensilManage.Instance.SIFFNpcAry[SaveIdx].saveFNpcData.ID)
            {
                AC_shortMsgForm.showMsg("此宠物正在制作中", 2.5f);
                return bTrue;
            }

            bTrue = true;
            
            // Before the take-out request, the slot's checkbox is cleared without notification and
            // the record's show flag is set to false for the player.
            if (null != LeftCheckBox[i])
                LeftCheckBox[i].Set(false, false);

            if (null != WL.GameManager && null != WL.GameManager.IdleNpcInHouseManager)
                WL.GameManager.IdleNpcInHouseManager.SetIsShowList(MainPlay.ID, SaveIdx, false);            

            // The payload is the furniture index as a word, followed by the slot number as a byte.
            WL.GameManager.FConnect.SedMessage((byte)PacketDefine.C2RNpc, (byte)NpcNetCmdDef.cTakeOutOfNpcHouse,
                    CBaseConnect.WordToChar(furidx) + CBaseConnect.ByteToChar((byte)i));
        }

        return bTrue;
    }
    
    // 可以成為蛋和蛋成為Npc時,開啟/關閉選項
    private void ChangeCheckBoxDo(int iIdx, UIToggle uiToggle)
    {
        // Valid slot numbers are 1 to iTotalStorage, since index 0 is unused in the per-slot
        // arrays.
        if (iIdx <= 0 || iIdx >= LeftCheckBoxValue.Length)
            return;
        
        if (null == uiToggle)
            return;
                
        if (LeftCheckBoxValue[iIdx] == 0)
            return;

        if (null == WL.GameManager)
            return;
        if (null == WL.GameManager.IdleNpcInHouseManager)
            return;
        
        if (furidx == 0)
            return;

        Cplayer MainPlay = WL.InGamePlayer;
        // The toggle already holds the new value here, so its negation is the previous state, used
        // to undo a rejected change.
        bool bReturnBool = !uiToggle.value;

        // 兽宠不可
        for (int index = 1; index <= 6; index++)
        {
            if (CUtensilManage.Instance.SIFFNpcAry[index].FurIdx == furidx &&
                CUtensilManage.Instance.SIFFNpcAry[index].FurFnpcIdx == LeftCheckBoxValue[iIdx])
            {
                // On either rejection below, the toggle is put back to its previous state, a short
                // message is shown, and nothing is sent.
                if (DataMgrs.NpcData.GetNpcKind(CUtensilManage.Instance.SIFFNpcAry[index].saveFNpcData.ModelingID) != 0 &&
                    DataMgrs.NpcData.GetKind(CUtensilManage.Instance.SIFFNpcAry[index].saveFNpcData.ModelingID) != 1)
                {
                    uiToggle.value = bReturnBool;
                    AC_shortMsgForm.showMsg("兽宠不适用", 2.0f);
                    return;
                }
                //Npc造蛋中只有Npc和new Npc(公會徽章按照角色計算,不然無法發展下去.)
                if (MainPlay.MarkHumanID > 0 && MainPlay.MarkHumanID == CUtensilManage.Instance.SIFFNpcAry[index].saveFNpcData.ID)
                {
                    uiToggle.value = bReturnBool;
                    AC_shortMsgForm.showMsg("宠物制作中", 2.0f);
                    return;
                }
                // Only the first record matching the furniture and slot is checked.
                break;
            }
        }

        // The new toggle value chooses show or hide. The request is keyed by furniture index and
        // slot number, not by the record index used for the show list in Refresh.
        if (uiToggle.value == true)
            WL.GameManager.IdleNpcInHouseManager.C_SSendShowNpc(furidx, LeftCheckBoxValue[iIdx]);
        else
            WL.GameManager.IdleNpcInHouseManager.C_SSendHideNpc(furidx, LeftCheckBoxValue[iIdx]);
    }
}
