/*
 * Runs the house crafting and furniture panels: Start binds buttons to handler methods by name,
 * and choosing a recipe row in OnList1TagUp finds a blueprint, counts materials through CheckStuff
 * and fills the material grid. OnBtnMakeUp runs its checks and then calls StartMaking, which sends
 * the packet that CheckStuff left in SedMsg, so CheckStuff must run right before each send. The
 * same component pages the player's placeable items, lets them be dragged onto floor tiles and
 * colours those tiles green or red. It also switches pillar edit modes and sends the chosen
 * background-music track to the server. CompoundIdx, SedMsg, OwnThingQuant, m_TargetFloor and
 * OriItem carry state between these calls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CHouseForm : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start rather than Awake, so it stays null until this component's first Start
    /// runs; OnDestroy resets it to null.
    /// </summary>
    public static CHouseForm Instance = null;
    public GameObject Form_MakeList;
    public GameObject Form_MakeList2;
    public GameObject Form_OwnFur;
    public GameObject Form_MusicCenter;
    public GameObject Form_Pillar;

    /// <summary>
    /// Recipes shown in the make list. The UI side is 1-based: row toggle names and CompoundIdx
    /// hold list position + 1, so every lookup reads CompoundList[idx - 1].
    /// </summary>
    public List<Game.Data.COneCompoundItemRdData> CompoundList = new List<Game.Data.COneCompoundItemRdData>();
    /// <summary>
    /// Material part of the make packet. CheckStuff clears it on entry and fills it only after its
    /// checks pass; StartMaking then overwrites it with a prefixed form, so it must be rebuilt
    /// before any later send.
    /// </summary>
    public string SedMsg = string.Empty;
    /// <summary>
    /// Owned amount of each recipe material, in slots 1..StuffNum with slot 0 unused; CheckStuff
    /// replaces it with a fresh array on each call, and the grid labels read it.
    /// </summary>
    private ushort[] OwnThingQuant = new ushort[6];
    public string strBtnOk = string.Empty;
    public string strBtnAbort = "Btn_Abort_1";
    public string strBtnCancel = string.Empty;

    /// <summary>
    /// Indexed by own-furniture cell number 1..10, with slot 0 unused.
    /// </summary>
    CTCY_EquipImage[] ItemImage = new CTCY_EquipImage[11];
    /// <summary>
    /// Floor cells highlighted during a drag, stored as (x, y, height); every refresh first paints
    /// the old cells back and then clears the list.
    /// </summary>
    private List<Vector3> m_TargetFloor = new List<Vector3>();
    /// <summary>
    /// Own-furniture entries: values 1..50 are backpack slots, and values above 50 are house
    /// furniture indices shifted up by 50.
    /// </summary>
    private List<int> m_tItemIdxList = new List<int>();
    private int m_OwnFurNowPage = 1;
    private int m_OwnFurTotalPage = 1;
    /// <summary>
    /// Rows visible in one page of the make list; DoScrollToTarget recomputes it from the clipped
    /// panel height and returns early if it is zero or less.
    /// </summary>
    private int m_iMaterialCountPerPage = 12; //单页数量

    private UIPanel m_Panel_ScrollView = null;
    /// <summary>
    /// Name of the recipe row that AutoClickMaking switches on; it matches the 1-based row names.
    /// </summary>
    private int m_iAutoSkipMaterialIdx = 0;
    /// <summary>
    /// Furniture index of the machine found by OpenMaterialMakeForm; AutoClickMaking copies it to
    /// player.SelectFurIdx.
    /// </summary>
    private ushort m_wSelectFurIdx = 0;
    /// <summary>
    /// Scroll position of the make list when it shows the top row; DoScrollToTarget adds an offset
    /// to its y.
    /// </summary>
    private Vector3 m_v3InitSpringPanelTargetPos = new Vector3(-8.0f, 164.0f, 0.0f);
    private SpringPanel m_MakeList_SpringPanel = null;
    private UIScrollView m_MakeList_ScrollView = null;
    private UIGrid m_MakeList_ScrollView_Grid = null;

    public UILabel Label_1 = null;
    public UILabel Label_2 = null;
    public UILabel Label_3 = null;
    public UILabel Label_OwnFur1 = null;
    public ushort CompoundIdx = 0;
    private UIInput MakeQuantField = null;
    private UILabel LabelMakeTime = null;
    public UIToggle List1Toggle = null;
    public UIScrollBar TimeBar = null;
    /// <summary>
    /// Top-left corner, with the xFix/yFix offsets below, of the 2×5 own-furniture cell layout in
    /// UpdateItemImage.
    /// </summary>
    private int C_GridStartX = -650;
    private int C_GridStartY = 300;
    private float xFix = 0.0f;
    private float yFix = 0.0f;
    /// <summary>
    /// Drag source set in onEpItemDragStart and read by onDrag, onDragEnd and bCheckPlace.
    /// </summary>
    protected CustomDragDropItem OriItem;
    private UIButton BtnOwnFur = null;
    public UIButton BtnCompleteMake = null;
    public UIButton BtnOpenComputerForm = null;
    public CFollowNpc MakeNpc = null;
    /// <summary>
    /// Finds child widgets by fixed path names and binds their buttons to handler methods given as
    /// strings, so renaming a child or a handler means updating these strings too. Each block runs
    /// only if its child exists.
    /// </summary>
    void Start()
    {
        Instance = this;

        GameObject house = GameObject.Find("UI Root/House");

        BtnOwnFur = Game.Utility.g_Func.CreateBtnClick(gameObject, "Btn_OwnFur", "Btn_OwnFur", this, "OpenOwnFur");
        BtnCompleteMake = Game.Utility.g_Func.CreateBtnClick(gameObject, "Btn_CompleteMake", "Btn_CompleteMake", this, "CompleteMake");
        BtnOpenComputerForm = Game.Utility.g_Func.CreateBtnClick(gameObject, "Btn_OpenComputerForm", "Btn_OpenComputerForm", this, "OpenComputerForm");


        Transform MainTran = this.transform.FindChild("Form_MakeList");
        if (MainTran != null)
        {
            Form_MakeList = MainTran.gameObject;
            Game.Utility.g_Func.CreateBtnClick(Form_MakeList, "Btn_Close_s", "Btn_Close_s", this, "FormDisAppear");
            Game.Utility.g_Func.CreateBtnClick(Form_MakeList, "Btn_Cancel", "Btn_Cancel", this, "FormDisAppear");

            m_MakeList_ScrollView = Game.Utility.g_Func.GetChildComponent<UIScrollView>(Form_MakeList, "Scroll View");
            if (m_MakeList_ScrollView != null)
            {

                m_MakeList_ScrollView_Grid = Game.Utility.g_Func.GetChildComponent<UIGrid>(m_MakeList_ScrollView.gameObject, "Grid");

                m_Panel_ScrollView = Game.Utility.g_Func.GetComponent<UIPanel>(m_MakeList_ScrollView.gameObject);
              

                // If the scroll view has no SpringPanel yet, NGUI's SpringPanel.Begin adds one
                // aimed at the initial position. The component is then fetched again so
                // DoScrollToTarget can reuse it.
                m_MakeList_SpringPanel = m_MakeList_ScrollView.GetComponent<SpringPanel>();
                if (m_MakeList_SpringPanel == null)
                {
                    SpringPanel.Begin(m_MakeList_ScrollView.gameObject, m_v3InitSpringPanelTargetPos, 8.0f);
                    m_MakeList_SpringPanel = m_MakeList_ScrollView.GetComponent<SpringPanel>();
                }
            }
        }

        Transform Label = this.transform.FindChild("Form_MakeList/Label");
        if (Label != null)
        {
            Label_1 = Label.GetComponent<UILabel>();
        }

        Transform MainTran2 = this.transform.FindChild("Form_MakeList2");
        if (MainTran2 != null)
        {
            Form_MakeList2 = MainTran2.gameObject;
                                               
            Game.Utility.g_Func.CreateBtnClick(Form_MakeList2, "Btn_Close_s", "Btn_Close_s", this, "FormDisAppear");
            Game.Utility.g_Func.CreateBtnClick(Form_MakeList2, "Btn_Cancel", "Btn_Cancel", this, "FormDisAppear");
            // The child named Btn_OK gets the registered name Btn_MakeUp and is routed to
            // OnBtnMakeUp.
            Game.Utility.g_Func.CreateBtnClick(Form_MakeList2, "Btn_OK", "Btn_MakeUp", this, "OnBtnMakeUp");
        }

        Transform ObjChange = this.transform.FindChild("Form_MakeList2/ContinueMake");
        if (ObjChange != null)
        {
            Game.Utility.g_Func.CreateBtnClick(ObjChange.gameObject, "Btn_Add", "Btn_Add", this, "QuantAdd");
            Game.Utility.g_Func.CreateBtnClick(ObjChange.gameObject, "Btn_Dec", "Btn_Dec", this, "QuantDec");
        }

        Transform Label2 = this.transform.FindChild("Form_MakeList2/Label");
        if (Label2 != null)
        {
            Label_2 = Label2.GetComponent<UILabel>();
        }

        Transform ObjChange2 = this.transform.Find("Form_MakeList2/ContinueMake/Input_Num");
        if (ObjChange2 != null)
        {
            MakeQuantField = ObjChange2.GetComponent<UIInput>();
            // Every edit of the quantity field reruns OnList1TagUp through OnChangeMakeQuantField,
            // so the required counts and the time label follow the new quantity.
            MakeQuantField.onChange.Add(new EventDelegate(this.OnChangeMakeQuantField));
        }

        Transform ObjChange3 = this.transform.Find("Form_MakeList2/ContinueMake/Label_QuantTime");
        if (ObjChange3 != null)
        {
            LabelMakeTime = ObjChange3.GetComponent<UILabel>();
        }

        Transform uiTran = this.transform.FindChild("TimeBar");
        if (uiTran != null)
        {
            TimeBar = uiTran.GetComponent<UIScrollBar>();
        }

        Transform MainTran3 = this.transform.FindChild("Form_OwnFur");
        if (MainTran3 != null)
        {
            Form_OwnFur = MainTran3.gameObject;
            Game.Utility.g_Func.CreateBtnClick(Form_OwnFur, "Btn_Close_s", "Btn_Close_s", this, "FormDisAppear");
            Game.Utility.g_Func.CreateBtnClick(Form_OwnFur, "Btn_ArrwR", "Btn_ArrwR", this, "DoClikArrw");
            Game.Utility.g_Func.CreateBtnClick(Form_OwnFur, "Btn_ArrwL", "Btn_ArrwL", this, "DoClikArrw");
        }

        Transform MainTran4 = this.transform.FindChild("Form_Pillar");
        if (MainTran4 != null)
        {
            Form_Pillar = MainTran4.gameObject;
            Game.Utility.g_Func.CreateBtnClick(Form_Pillar, "Btn_increase", "Btn_increase", this, "DoAddPillar");
            Game.Utility.g_Func.CreateBtnClick(Form_Pillar, "Btn_delete", "Btn_delete", this, "DoDelPillar");
            Game.Utility.g_Func.CreateBtnClick(Form_Pillar, "Btn_move", "Btn_move", this, "DoMovePillar");
            Game.Utility.g_Func.CreateBtnClick(Form_Pillar, "Btn_close", "Btn_close", this, "DoAskSavePillar");
        
            // The pillar panel starts hidden; OpenPillarForm shows it.
            Game.Utility.g_Func.SetGOActive(Form_Pillar, false);
        }


        Transform Label_OwnFur = this.transform.FindChild("Form_OwnFur/Label");
        if (Label_OwnFur != null)
        {
            Label_OwnFur1 = Label_OwnFur.GetComponent<UILabel>();
        }

        // The own-furniture button is shown only to the house owner.
        Game.Utility.g_Func.SetGOActive(BtnOwnFur.gameObject, CUtensilManage.Instance.isOwner());
        // In a furniture scene, an owner who has a marked human ID gets that ID set as the make
        // NPC.
        if (Game.Utility.gGameRuleFunc.IsFurSysSceneNum(WL.InGamePlayer.SceneNum) && CUtensilManage.Instance.isOwner() && WL.InGamePlayer.MarkHumanID != 0)
        {
            WL.InGamePlayer.SetMakeNPC((ushort)WL.InGamePlayer.MarkHumanID);
        }
        RefreshBtnComputer();

        //添加背景音樂中心界面
        Transform MainTran5 = this.transform.Find("Form_MusicCenter");
        if (MainTran5 != null)
        {
            Form_MusicCenter = MainTran5.gameObject;


            GameObject BGMGrid = Form_MusicCenter.transform.Find("Scroll View/Grid").gameObject;
            GameObject BGMItemTemp = Form_MusicCenter.transform.Find("Scroll View/Grid/BGM0011").gameObject;
            Game.Utility.g_Func.CreateBtnClick(Form_MusicCenter, "Btn_X", "Btn_X", this, "FormDisAppear");


            //生成背景音樂按鈕集
            for (int BgmIndex = 1; BgmIndex < 42; BgmIndex++)
            {
                switch (BgmIndex)
                {
                    case 16:
                    case 20:
                    case 21:
                    case 6:
                    case 11:
                    case 34:
                        continue;
                }
             
                UIButton BGMItem = CDupFunc.CloneGameObject<UIButton>(BGMItemTemp, new Vector3(0.0f, 0.0f));
                Transform BGMItemLabel = BGMItem.transform.Find("Lable");
                UILabel BGMItemLabelText = BGMItemLabel.GetComponent<UILabel>();
                BGMItem.name = string.Format("BGM{0:D4}", BgmIndex);
                BGMItemLabelText.text = BGMItem.name;

                // Binds the clone under the grid by its new name so its clicks go to
                // SelectBGMFunc.
                BGMItem = Game.Utility.g_Func.CreateBtnClick(BGMGrid, BGMItem.name, BGMItem.name, this, "SelectBGMFunc");
             
            }
            Game.Utility.g_Func.CreateBtnClick(BGMGrid, "BGM0011", "BGM0011", this, "SelectBGMFunc");       
        }
    }


    /// <summary>
    /// Destroys every cached item image and then drops the references, including the static
    /// Instance, so later lookups through Instance see null.
    /// </summary>
    private void OnDestroy()
    {
        for (int i = 0; i < ItemImage.Length; ++i)
        {
            Game.Utility.g_Func.DestroyAndGC(ItemImage[i], false, false, false);
        }

        ItemImage = null;
        m_TargetFloor = null;
        m_tItemIdxList = null;

        Instance = null;
        Form_MakeList = null;  
        Form_MakeList2 = null;
        Form_OwnFur = null;
        Form_Pillar = null;
        CompoundList = null;

        Label_1 = null;
        Label_2 = null;
        Label_3 = null;
        Label_OwnFur1 = null;
        SedMsg = null;
        OwnThingQuant = null;
        MakeQuantField = null;
        List1Toggle = null;
        TimeBar = null;
        strBtnOk = null;
        strBtnAbort = null;
        strBtnCancel = null;
        OriItem = null;
        BtnOwnFur = null;
        BtnCompleteMake = null;
        BtnOpenComputerForm = null;
        MakeNpc = null;
    }

    /// <summary>
    /// Each frame, shows a progress bar while the player has a make in progress and places it over
    /// whoever is doing the work.
    /// </summary>
    void Update()
    {
        Cplayer player = WL.InGamePlayer;
        if (player == null)
        {
            return;
        }

        // MakeEndTime equal to DateTime.MinValue marks that nothing is being made.
        if (player.MakeEndTime != DateTime.MinValue)
        {
            Game.Utility.g_Func.SetGOActive(TimeBar.gameObject, true);
            // The fill is 1 minus remaining time over total. With MakeRequireTime 600 and 150
            // seconds left, the bar size is 1 − 150/600 = 0.75.
            TimeBar.barSize = 1.0f - (float)((player.MakeEndTime - DateTime.Now).TotalSeconds / (double)player.MakeRequireTime);

            // The bar follows the make NPC's shown object when there is one. Otherwise it follows
            // the player's own role when MarkHuman is 0, and in any other case it is hidden.
            if (MakeNpc != null)
            {
                if (MakeNpc.CurrentShowObj != null)
                {
                    TimeBar.transform.position = MakeNpc.CurrentShowObj.transform.position;
                }
            }
            else if (player.MarkHuman == 0 && player.Role != null)
            {
                TimeBar.transform.position = player.Role.transform.position;
            }
            else
            {
                Game.Utility.g_Func.SetGOActive(TimeBar.gameObject, false);
            }
        }
        else if(TimeBar != null)
        {
            Game.Utility.g_Func.SetGOActive(TimeBar.gameObject, false);

        }
    }


    /// <summary>
    /// Opens the furniture action form with the selected furniture's name in red, and hides the
    /// own-furniture panel, the pillar panel and both make lists.
    /// </summary>
    public void Appear()
    {
        Game.Data.COneItemData oneitem = Game.Data.DataMgrs.ItemData.GetOneItem(CHouseManager.Instance.SelectFurniture.rdFur.ID);
        CFurnitureForm.Instance.Label_0.text = "所选取的器具为" + "[FF0000FF]" + oneitem.Name.ToString() + "[FFFFFFFF]" + ", 你想要? ";
        Game.Utility.g_Func.SetGOActive(CFurnitureForm.Instance.gameObject, true);
        Game.Utility.g_Func.SetGOActive(Form_OwnFur, false);
        Game.Utility.g_Func.SetGOActive(Form_Pillar, false);
        MakeFormDisAppear();
    }
    public void DisAppear()
    {
        Game.Utility.g_Func.SetGOActive(gameObject, false);
    }
    /// <summary>
    /// Hides both make lists, removes their generated rows and hides the item info popup.
    /// </summary>
    public void MakeFormDisAppear()
    {
        Game.Utility.g_Func.SetGOActive(Form_MakeList, false);
        Game.Utility.g_Func.SetGOActive(Form_MakeList2, false);
        ClearListGrid(Form_MakeList);
        ClearListGrid(Form_MakeList2);

        CMainForm.Instance.ShowPopMakeThingInfo(false, 0, new Vector3());
    }
    /// <summary>
    /// Shared close handler for many buttons, and other methods call it with Form_MakeList's first
    /// child to close the first list. A button of the first list also hides the second list, clears
    /// both grids and hides the popup. A button of the second list clears only its own rows. The
    /// button's parent is hidden in every case except null input.
    /// </summary>
    public void FormDisAppear(GameObject go)
    {
        if (go == null)
        {
            return;
        }

        if (go.transform.parent == Form_MakeList.transform)
        {
            Game.Utility.g_Func.SetGOActive(Form_MakeList2, false);
            ClearListGrid(Form_MakeList);
            ClearListGrid(Form_MakeList2);

            CMainForm.Instance.ShowPopMakeThingInfo(false, 0, new Vector3());
        }
        else if (go.transform.parent == Form_MakeList2.transform)
        {
            ClearListGrid(Form_MakeList2);
        }

        Game.Utility.g_Func.SetGOParentActive(go, false);
    }

    /// <summary>
    /// Destroys grid children from the last down to index 1, keeping child 0 as the template row
    /// that later rebuilds reuse or clone.
    /// </summary>
    void ClearListGrid(GameObject go)
    {
        GameObject destGO = go.transform.Find("Scroll View/Grid").gameObject;

        for (int i = destGO.transform.childCount - 1; i >= 1; --i)
        {
            Transform child = destGO.transform.GetChild(i);
            Game.Utility.g_Func.DestroyAndGC(child.gameObject, false, false, false);
        }
    }

    /// <summary>
    /// Handles a recipe row toggle, whose name is its 1-based list position. A null argument
    /// refreshes the current row and skips the redirect to an unfinished item; a toggle turning off
    /// is ignored. It finds the recipe's blueprint, may send the player to the computer form
    /// instead, and otherwise rebuilds and shows the material grid of Form_MakeList2.
    /// </summary>
    public void OnList1TagUp(UIToggle go = null)
    {
        bool AddUpDate = true;
        if (go == null)
        {
            AddUpDate = false;
            go = List1Toggle;
        }
        else
        {
            if (!go.value)
            {
                return;
            }
            if (List1Toggle != go)
            {
                // Choosing a different recipe resets the quantity to 1 before the counts are
                // rebuilt.
                MakeQuantField.value = "1";
                List1Toggle = go;
            }
        }

        if (go == null)
        {
            return;
        }

        Cplayer player = WL.InGamePlayer;

        // The toggle name is read as a number, so a row named "3" maps to CompoundList[2].
        ushort itemid = ushort.Parse(go.gameObject.name);

        if (itemid - 1 >= CompoundList.Count)
        {
            return;
        }
        CompoundIdx = itemid;



        CMainForm.Instance.ShowPopMakeThingInfo(true, CompoundList[itemid - 1].ItemId, new Vector3(-395.0f, 75.0f));

        // BluePrintKind records where the blueprint was found: 1 from player.FindItem, 2 from
        // CBankThingManage.FindID, 3 from the bookcase search and 4 from the desk search. The
        // first source that gives a hit wins, and its index is sent with the make packet.
        CUtensilManage.Instance.BluePrintKind = 0;
        CUtensilManage.Instance.BluePrintIdx = 0;
        if (CompoundList[itemid - 1].BluePrint != 0)
        {


            if (player != null)
            {
                CUtensilManage.Instance.BluePrintIdx = player.FindItem(CompoundList[itemid - 1].BluePrint, 0);
            }
            if (CUtensilManage.Instance.BluePrintIdx != 0)
            {
                CUtensilManage.Instance.BluePrintKind = 1;
            }

            if (CUtensilManage.Instance.BluePrintKind == 0)
            {
                CUtensilManage.Instance.BluePrintIdx = CBankThingManage.FindID(CompoundList[itemid - 1].BluePrint, false);
                if (CUtensilManage.Instance.BluePrintIdx != 0)
                {
                    CUtensilManage.Instance.BluePrintKind = 2;
                }
            }
           
            if (CUtensilManage.Instance.BluePrintKind == 0 && player != null)
            {
                CUtensilManage.Instance.BluePrintIdx = player.FindBluePrintFromBookCase(CompoundList[itemid - 1].BluePrint);
                if (CUtensilManage.Instance.BluePrintIdx > 0)
                {
                    CUtensilManage.Instance.BluePrintKind = 3;
                }
            }
           
            if (CUtensilManage.Instance.BluePrintKind == 0 && player != null)
            {
                CUtensilManage.Instance.BluePrintIdx = player.FindBluePrintFromBookDesk(CompoundList[itemid - 1].BluePrint);
                if (CUtensilManage.Instance.BluePrintIdx > 0)
                {
                    CUtensilManage.Instance.BluePrintKind = 4;
                }
            }

            // No source has the blueprint, so a message names the item and the blueprint it needs,
            // and the grid is not opened.
            if (CUtensilManage.Instance.BluePrintKind == 0)
            {
                Game.Data.COneItemData oneitem = Game.Data.DataMgrs.ItemData.GetOneItem(CompoundList[itemid - 1].ItemId);
                string StrToSay = "制作" + oneitem.Name;

                oneitem = Game.Data.DataMgrs.ItemData.GetOneItem(CompoundList[itemid - 1].BluePrint);
                StrToSay = StrToSay + "需要\" " + oneitem.Name + "\" ";
   
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg(StrToSay, 2.5f);
                return;
            }
        }

        // Only for UI clicks: when slots 1..5 of MakingThingAry hold this item and it is not
        // marked as being made, the player is sent to the computer form. That happens only if
        // MsgStep is 0, and MsgIdx2 is then set to the slot; in either case the method stops.
        if (AddUpDate)
        {
            for (int i = 1; i <= 5; ++i)
            {
                if (CUtensilManage.Instance.MakingThingAry[i].Id > 0 && !CUtensilManage.Instance.MakingThingAry[i].bMaking)
                {
                    if (CompoundList[itemid - 1].ItemId == CUtensilManage.Instance.MakingThingAry[i].Id)
                    {
                        if (CUtensilManage.Instance.MsgStep == 0)
                        {
                            CUtensilManage.Instance.MsgIdx2 = (ushort)i;
                            MakeFormDisAppear();
                            CComputerForm.Instance.FormAppear(null);
                        }
                        return;
                    }
                }
            }
        }
        string StrTemp;
        GameObject destGO = Form_MakeList2.transform.Find("Scroll View/Grid").gameObject;
        UIGrid DestGrid = destGO.GetComponent<UIGrid>();

        Transform uitran;
        Transform childGO = null;
        UILabel uilab;

        // Fills OwnThingQuant and SedMsg for the chosen recipe without any message; the row labels
        // below show these counts.
        CheckStuff(false, true);
        float xRatio;
        int Sumz;
        UIButton BTN;
        EventDelegate eveD;
        // One row per material 1..StuffNum. Existing grid children are reused by position, and
        // missing ones are cloned from the previous row.
        for (int stuffIndex = 1; stuffIndex <= CompoundList[itemid - 1].StuffNum; stuffIndex++)
        {
            if (destGO.transform.childCount >= stuffIndex)
            {
                childGO = destGO.transform.GetChild(stuffIndex - 1);
            }
            else
            {
                childGO = CDupFunc.CloneGameObject<Transform>(childGO.gameObject, new Vector3(0.0f, 0.0f));
            }

            // Each row is named after its material index.
            childGO.gameObject.name = stuffIndex.ToString();

            uitran = childGO.Find("Sprite");
            Game.Data.COneItemData oneitem = Game.Data.DataMgrs.ItemData.GetOneItem(CompoundList[itemid - 1].StuffAry[stuffIndex].StuffId);
            UISprite uisp = uitran.GetComponent<UISprite>();
            uisp.spriteName = oneitem.BoySGID.ToString();
            // The atlas may arrive later; AfterItmeAtlasDownloadDo then repeats the size fitting
            // below.
            uisp.atlas = WL.GameManager.AtlasManager.GetAtlas_Item(uisp, oneitem.BoySGID, AfterItmeAtlasDownloadDo);
            uisp.MakePixelPerfect();
            // Shrinks icons so their larger side fits 40 px. An 80×50 sprite gives a ratio of
            // 40/80 = 0.5.
            if (uisp.width > 40 || uisp.height > 40)
            {
                Sumz = uisp.width > uisp.height ? uisp.width : uisp.height;
                xRatio = 40.0f / Sumz;
                uisp.transform.localScale = new Vector3(xRatio, xRatio);
            }

            // A row click opens the make form for that material, with the material ID passed to
            // OpenMaterialMakeForm. Old delegates are cleared first so reused rows don't stack
            // handlers.
            BTN = childGO.GetComponent<UIButton>();
            if (BTN)
            {
                BTN.onClick.Clear();
                eveD = new EventDelegate(this, "OpenMaterialMakeForm");
                eveD.parameters[0].value = oneitem.ID;
                BTN.onClick.Add(eveD);
            }

            uitran = childGO.Find("Label");
            uilab = uitran.GetComponent<UILabel>();
            uilab.text = oneitem.Name.ToString();

            uitran = childGO.Find("Label2");
            uilab = uitran.GetComponent<UILabel>();

            // The count turns red when the owned amount is below the per-unit need times the
            // quantity. With a need of 3, quantity 2 and 5 owned, 5 < 6 gives red with the label
            // "5 /  6".
            StrTemp = (OwnThingQuant[stuffIndex] < CompoundList[itemid - 1].StuffAry[stuffIndex].Num * byte.Parse(MakeQuantField.value)) ? "[FF0000FF]" : "[00AA00FF]";
            uilab.text = StrTemp + OwnThingQuant[stuffIndex].ToString() + "[000000FF]"
                + string.Format(" /{0,3} ", CompoundList[itemid - 1].StuffAry[stuffIndex].Num * byte.Parse(MakeQuantField.value)) + "个";
        }

        // Removes rows left from a longer earlier recipe, keeping child 0.
        int ChiLDCNUM = destGO.transform.childCount;
        for (int i = ChiLDCNUM; i > 1; i--)
        {
            if (i <= CompoundList[itemid - 1].StuffNum)
            {
                continue;
            }

            childGO = destGO.transform.GetChild(i - 1);
            Game.Utility.g_Func.DestroyAndGC(childGO.gameObject, false, false, false);
        }

        DestGrid.enabled = true;

        Game.Data.COneItemData oneitem2 = Game.Data.DataMgrs.ItemData.GetOneItem(CompoundList[itemid - 1].ItemId);
        Label_2.text = "制作" + "[00AAFFFF]" + oneitem2.Name.ToString() + "[FFFFFFFF]" + "所需零件";
        Game.Utility.g_Func.SetGOActive(Form_MakeList2, true);
        Game.Utility.g_Func.SetGOActive(Form_OwnFur, false);
        // The quantity input stays hidden unless the house holds furniture with ID 38052; the scan
        // stops at the first match.
        Game.Utility.g_Func.SetGOParentActive(MakeQuantField.gameObject, false);
        for (int i = 1; i <= 130; ++i)
        {
            if (CUtensilManage.Instance.FurnitureAry[i].ID == 0)
            {
                continue;
            }

            if (CUtensilManage.Instance.FurnitureAry[i].ID == 38052)
            {
                Game.Utility.g_Func.SetGOParentActive(MakeQuantField.gameObject, true);
                break;
            }
        }

        // The make time shown is the recipe's Timez times the quantity.
        LabelMakeTime.text = ((Game.Data.DataMgrs.Compound2Data.FindOne(CompoundList[CompoundIdx - 1].ItemId).Timez * byte.Parse(MakeQuantField.value)).ToString() + "分");
    }

    /// <summary>
    /// Runs when a delayed item atlas arrives, and applies the same 40 px fitting as the row build.
    /// </summary>
    private void AfterItmeAtlasDownloadDo(UISprite uisp)
    {
        uisp.MakePixelPerfect();
        if (uisp.width > 40 || uisp.height > 40)
        {
            int Sumz = uisp.width > uisp.height ? uisp.width : uisp.height;
            float xRatio = 40.0f / Sumz;
            uisp.transform.localScale = new Vector3(xRatio, xRatio);
        }
    }

    /// <summary>
    /// Runs the checks before a make in order, and each failure stops, most with a short message.
    /// The checks cover a pending reply, open stalls, the recipe index, bathing, an item already
    /// being made, team membership, scene and floor, work-in-progress capacity, materials, quantity
    /// and storage space. A pass, or a confirmation, then leads to StartMaking.
    /// </summary>
    public void OnBtnMakeUp(GameObject go)
    {
        Cplayer player = WL.InGamePlayer;
        if (CUtensilManage.Instance.bWaitRespond)
        {
            return;
        }

        if (player != null)
        {
            if (player.isVender || player.isStallPet || player.isStallUtensil)
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("请先结束摆摊，才可以执行这个动作", 2.0f);
                return;
            }
        }

        if (CompoundIdx < 1 || CompoundIdx > this.CompoundList.Count)
        {
            return;
        }

        if (WL.InGamePlayer.isDoBathinHome)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("洗澡中，无法制作物品", 2.0f);
            return;
        }

        if (WL.InGamePlayer.MakingThingIdx != 0)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("一次只能做一个物品", 2.0f);
            return;
        }

        if (WL.InGamePlayer.Team.LeaderID != 0 && WL.InGamePlayer.Team.LeaderID != WL.InGamePlayer.ID)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("无法进行制作", 2.0f);
            return;
        }

        // MarkHuman is cleared here, so StartMaking sends 0 in that byte.
        WL.InGamePlayer.MarkHuman = 0;
        // Outside a furniture scene or normal floor, the make list is closed instead of making.
        if (!Game.Utility.gGameRuleFunc.IsFurSysSceneNum(WL.InGamePlayer.SceneNum) || !Game.Utility.gGameRuleFunc.IsFurNormalFloor(WL.InGamePlayer.NowFloorIdx))
        {
            FormDisAppear(Form_MakeList.transform.GetChild(0).gameObject);
            return;
        }

        if (CompoundIdx < 1 || CompoundIdx > this.CompoundList.Count)
        {
            return;
        }

        // Without a PC in the house, the limit is three items in MakingIdxList. With one, a free
        // slot in MakingThingAry is required, and FindMakingThingAryEmpty returning 0 means there
        // is none.
        if (!CUtensilManage.Instance.isPCinHouse())
        {
            if (WL.InGamePlayer.MakingIdxList.Count >= 3)
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("已经有 3个 半成品，无法再制作", 3.0f);
                return;
            }
        }
        else if(CUtensilManage.Instance.FindMakingThingAryEmpty() ==  0)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("已经有 5个 半成品，无法再制作", 3.0f);
            return;
        }

        // CheckStuff with messages on; a true result also leaves SedMsg ready for StartMaking.
        if (!CheckStuff())
        {
            return;
        }

        if (MakeQuantField.value == "0")
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("次数不可为零", 2.0f);
            return;
        }

        ushort wID = this.CompoundList[CompoundIdx - 1].ItemId;
        rdRE_Furniture rdFur = new rdRE_Furniture();

        Game.Data.COneItemData OneFurItem = Game.Data.DataMgrs.ItemData.GetOneItem(wID);
        if(OneFurItem.ID==0)
        {
            return;
        }
        // Items that land in the backpack need a free backpack slot from ThingManage.FindEmpty.
        // Items with IsCanPutInHome equal to 0 need a picture and free house space.
        if (Game.Data.DataMgrs.ItemData.IsCanPutInHome(wID) != 0 || OneFurItem.FurPutKind == 4 || Game.Data.DataMgrs.ItemData.IsSrickItem(wID) || Game.Data.DataMgrs.ItemData.IsWallpaperItem(wID))
        {
            if (WL.GameManager.ThingManage.FindEmpty(wID) == 0)
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("身上空间不足", 2.0f);
                return;
            }
        }
        else
        {
            if (Game.Data.DataMgrs.ItemData.IsCanPutInHome(this.CompoundList[CompoundIdx - 1].ItemId) == 0)
            {
                if (OneFurItem.PicLeftId == 0)
                {
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此物品无图", 2.0f);
                    return;
                }

                if (CUtensilManage.Instance.CheckEmpty() == 0)
                {
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg("住宅空间不足", 2.0f);
                    return;
                }
            }

            rdFur.ID = wID;
            rdFur.X = 1;
            rdFur.Y = 1;
            rdFur.Z = 1;
            rdFur.Direction = 0;
        }

        // When CheckOverSuggest reports enough of this item already, a confirm dialog appears.
        // StartMaking runs only on confirm, and cancel does nothing.
        if (CUtensilManage.Instance.CheckOverSuggest(CompoundList[CompoundIdx - 1]))
        {
            System.Action fun = () =>
            {
                StartMaking();
            };

            Game.Logic.UIHandle.AC_shortMsgForm.showMsg(
                fun,
                Game.Utility.g_Func.DoNothing(),
                "目前已有足够数量的" + "[FF0000FF]" + Game.Data.DataMgrs.ItemData.GetName(CompoundList[CompoundIdx - 1].ItemId) + "\n" + "[FFFFFFFF]" + "是否仍确定制作?",
                true);

            return;
        }

        StartMaking();
    }

    /// <summary>
    /// Sends message 64/1. It carries SelectFurIdx and the recipe's Compound2Data index as words,
    /// then the material data from CheckStuff, then bytes for blueprint kind, blueprint index and
    /// MarkHuman, and MarkHumanID as an int.
    /// </summary>
    private void StartMaking()
    {
        SedMsg = Game.Connect.CBaseConnect.WordToChar(WL.InGamePlayer.SelectFurIdx) + Game.Connect.CBaseConnect.WordToChar(Game.Data.DataMgrs.Compound2Data.FindOneIdx(CompoundList[CompoundIdx - 1].ItemId)) + SedMsg;
        WL.GameManager.FConnect.SedMessage(64, 1, SedMsg + Game.Connect.CBaseConnect.ByteToChar(CUtensilManage.Instance.BluePrintKind) + Game.Connect.CBaseConnect.ByteToChar(CUtensilManage.Instance.BluePrintIdx) + Game.Connect.CBaseConnect.ByteToChar((byte)WL.InGamePlayer.MarkHuman) + Game.Connect.CBaseConnect.IntToChar(WL.InGamePlayer.MarkHumanID));

        // Timed recipes just close the list. Other recipes set bWaitRespond, which makes
        // OnBtnMakeUp return at once while it stays set; item IDs 37002 and 38027 also get a
        // completed message, and the rest get a started message.
        if (CompoundList[CompoundIdx - 1].Timez > 0)
        {
            FormDisAppear(Form_MakeList.transform.GetChild(0).gameObject);
        }
        else if (CompoundList[CompoundIdx - 1].ItemId == 37002 || CompoundList[CompoundIdx - 1].ItemId == 38027)
        {
            FormDisAppear(Form_MakeList.transform.GetChild(0).gameObject);
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("制作" + Game.Data.DataMgrs.ItemData.GetName(CompoundList[CompoundIdx - 1].ItemId) + "完成", 1.5f);
            CUtensilManage.Instance.bWaitRespond = true;
        }
        else
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("开始制作" + Game.Data.DataMgrs.ItemData.GetName(CompoundList[CompoundIdx - 1].ItemId), 1.5f);
            CUtensilManage.Instance.bWaitRespond = true;
        }

        // CheckCoolair runs only while CoolairBeCheck is false.
        if (!WL.InGamePlayer.CoolairBeCheck)
        {
            WL.InGamePlayer.CheckCoolair();              
        }
    }

    /// <summary>
    /// Counts the material the player can use and builds the material part of the make packet.
    /// Sources are taken in order: small gas can, gas can, backpack slots 1..50, then idle house
    /// furniture 1..130. CompoundStuffNum tracks the amount still needed, and each source gives
    /// min(needed, available). Any exception ends in false.
    /// </summary>
    public bool CheckStuff(bool bShowMsg, bool bSelectList)
    {
        bool result = false;
        try
        {
            SedMsg = string.Empty;
            OwnThingQuant = new ushort[6];

            // Outside a furniture scene or normal floor, the make list is closed and the result is
            // false.
            if (!Game.Utility.gGameRuleFunc.IsFurSysSceneNum(WL.InGamePlayer.SceneNum) || !Game.Utility.gGameRuleFunc.IsFurNormalFloor(WL.InGamePlayer.NowFloorIdx))
            {
                FormDisAppear(Form_MakeList.transform.GetChild(0).gameObject);
                return result;
            }

            if (CompoundIdx <= 0 || CompoundIdx > this.CompoundList.Count)
            {
                return result;
            }

            // Items that don't overlap, or whose IsCanPutInHome is 0, are forced to quantity 1.
            if (!Game.Data.DataMgrs.ItemData.GetCanOverlap(CompoundList[CompoundIdx - 1].ItemId) || Game.Data.DataMgrs.ItemData.IsCanPutInHome(CompoundList[CompoundIdx - 1].ItemId) == 0)
            {
                MakeQuantField.value = "1";
            }

            int I = 0;
            int J = 0;

            int k = 0;
            ushort[] CompoundStuffNum = new ushort[this.CompoundList[CompoundIdx - 1].StuffNum + 1];
            if (MakeQuantField.value == string.Empty)
            {
                MakeQuantField.value = "1";
            }
            // Caps quantity × MakeNum at 50. With MakeNum 3, a quantity of 20 gives 60, so it
            // becomes 50 / 3 = 16.
            if (int.Parse(MakeQuantField.value) * this.CompoundList[CompoundIdx - 1].MakeNum > 50)
            {
                MakeQuantField.value = (50 / this.CompoundList[CompoundIdx - 1].MakeNum).ToString();
            }
            if (int.Parse(MakeQuantField.value) <= 0)
            {
                MakeQuantField.value = ("1");
            }
            for (I = 1; I <= this.CompoundList[CompoundIdx - 1].StuffNum; I++)
            {
                // Need per material is the recipe's per-unit Num times the quantity.
                CompoundStuffNum[I] = (ushort)(this.CompoundList[CompoundIdx - 1].StuffAry[I].Num * int.Parse(MakeQuantField.value));
            }

            ushort wQuant;
            string StrTemp = string.Empty;
            // The quantity becomes the first byte of SedMsg.
            byte bQ2 = byte.Parse(MakeQuantField.value);
            StrTemp = Game.Connect.CBaseConnect.ByteToChar(bQ2);
            // Default small-can entry is a zero byte and a zero word, sent when no small gas can
            // is drawn on.
            string fstr1 = Game.Connect.CBaseConnect.ByteToChar(0) + Game.Connect.CBaseConnect.WordToChar(0);
            // For material ID 47009, the small gas can count is added to the owned total. If some
            // is still needed, min(needed, count) is taken and fstr1 records the selected
            // furniture index and that amount, and the loop stops after this first draw.
            for (I = 1; I <= this.CompoundList[CompoundIdx - 1].StuffNum; I++)
            {
                if (this.CompoundList[CompoundIdx - 1].StuffAry[I].StuffId == 47009)
                {
                    if (WL.InGamePlayer.HasSmallGasCan && WL.InGamePlayer.SmallGasCount > 0)
                    {
                        OwnThingQuant[I] = (ushort)(OwnThingQuant[I] + WL.InGamePlayer.SmallGasCount);

                        if (CompoundStuffNum[I] > 0)
                        {
                            if (CompoundStuffNum[I] > WL.InGamePlayer.SmallGasCount)
                            {
                                wQuant = WL.InGamePlayer.SmallGasCount;
                            }
                            else
                            {
                                wQuant = CompoundStuffNum[I];
                            }
                            CompoundStuffNum[I] = (ushort)(CompoundStuffNum[I] - wQuant);
                            fstr1 = Game.Connect.CBaseConnect.ByteToChar((byte)CHouseManager.Instance.SelectFurniture.FurIdx) + Game.Connect.CBaseConnect.WordToChar(wQuant);
                            break;
                        }
                    }
                }
            }

            // Same step with the larger gas can, recorded in utensilFur and defaulting to a zero
            // byte and a zero word.
            string utensilFur = Game.Connect.CBaseConnect.ByteToChar(0) + Game.Connect.CBaseConnect.WordToChar(0);
            for (I = 1; I <= this.CompoundList[CompoundIdx - 1].StuffNum; I++)
            {
                if (this.CompoundList[CompoundIdx - 1].StuffAry[I].StuffId == 47009)
                {
                    if (WL.InGamePlayer.HasGasCan && WL.InGamePlayer.GasCount > 0)
                    {
                        OwnThingQuant[I] = (ushort)(OwnThingQuant[I] + WL.InGamePlayer.GasCount);

                        if (CompoundStuffNum[I] > 0)
                        {
                            if (CompoundStuffNum[I] > WL.InGamePlayer.GasCount)
                            {
                                wQuant = WL.InGamePlayer.GasCount;
                            }
                            else
                            {
                                wQuant = CompoundStuffNum[I];
                            }
                            CompoundStuffNum[I] = (ushort)(CompoundStuffNum[I] - wQuant);
                            utensilFur = Game.Connect.CBaseConnect.ByteToChar((byte)CHouseManager.Instance.SelectFurniture.FurIdx) + Game.Connect.CBaseConnect.WordToChar(wQuant);
                            break;
                        }
                    }
                }
            }

            //extract player's self thing
            //byte packet
            string fstr2 = string.Empty;
            // For each non-empty backpack slot matching a material, idle stock with quantity > 0
            // is added to the owned total. A slot-byte and amount-byte pair is appended while the
            // material is still needed. With a need of 5 and slot 7 holding 3, the pair (7, 3) is
            // appended and the need drops to 2.
            for (I = 1; I <= 50; I++)
            {
                if (WL.InGamePlayer.Thing[I].ID == 0)
                {
                    continue;
                }

                for (J = 1; J <= this.CompoundList[CompoundIdx - 1].StuffNum; J++)
                {
                    if (this.CompoundList[CompoundIdx - 1].StuffAry[J].StuffId == WL.InGamePlayer.Thing[I].ID)
                    {
                        if (WL.InGamePlayer.Thing[I].Quant > 0 && WL.GameManager.ThingManage.ThingIsIdle(I))
                        {
                            OwnThingQuant[J] = (ushort)(OwnThingQuant[J] + WL.InGamePlayer.Thing[I].Quant);
                            if (CompoundStuffNum[J] > 0)
                            {
                                if (CompoundStuffNum[J] > WL.InGamePlayer.Thing[I].Quant)
                                {
                                    wQuant = WL.InGamePlayer.Thing[I].Quant;
                                }
                                else
                                {
                                    wQuant = CompoundStuffNum[J];
                                }
                                CompoundStuffNum[J] = (ushort)(CompoundStuffNum[J] - wQuant);
                                fstr2 = fstr2 + Game.Connect.CBaseConnect.ByteToChar((byte)I) + Game.Connect.CBaseConnect.ByteToChar((byte)wQuant);
                            }
                        }
                    }
                }
            }
            // Prefixes the entry count, taken as length / 2 for the two ByteToChar parts of each
            // entry.
            fstr2 = Game.Connect.CBaseConnect.ByteToChar((byte)(fstr2.Length / 2)) + fstr2;


            //extract UtensilAry 
            k = 0;
            string utensilFurIdx = string.Empty;
            // House furniture counts one unit per usable piece. Empty, vendor-listed and in-use
            // entries are skipped; cupboards holding any content or having something on top are
            // skipped; ID 39012 is skipped if content slot 1 or 2 is filled. The index is appended
            // as a word while still needed.
            for (I = 1; I <= 130; I++)
            {
                if (CUtensilManage.Instance.FurnitureAry[I].ID == 0)
                {
                    continue;
                }

                if (CUtensilManage.Instance.FurnitureAry[I].VenderIdx != 0)
                {
                    continue;
                }

                if (CUtensilManage.Instance.FurnitureAry[I].UseStatus != 0)
                {
                    continue;
                }

                for (J = 1; J <= this.CompoundList[CompoundIdx - 1].StuffNum; J++)
                {
                    if (this.CompoundList[CompoundIdx - 1].StuffAry[J].StuffId == CUtensilManage.Instance.FurnitureAry[I].ID)
                    {
                        if (Game.Data.DataMgrs.ItemData.IscupboardFur(CUtensilManage.Instance.FurnitureAry[I].ID) == 1)
                        {
                            int inCount = 0;
                            for (k = 1; k <= 10; k++)
                            {
                                if (CUtensilManage.Instance.FurnitureAry[I].ContentIdxAry[k] != 0)
                                {
                                    inCount++;
                                    break;
                                }
                            }

                            if (inCount > 0) //已使用
                            {
                                continue;
                            }

                            if (CUtensilManage.Instance.CheckHaveAboveFur((ushort)I)) //上有其他物件時不允許使用
                            {
                                continue;
                            }
                        }


                        if (CUtensilManage.Instance.FurnitureAry[I].ID == 39012)
                        {
                            int inCount = 0;
                            for (k = 1; k <= 2; k++)
                            {
                                if (CUtensilManage.Instance.FurnitureAry[I].ContentIdxAry[k] != 0)
                                {
                                    inCount++;
                                    break;
                                }
                            }
                            if (inCount != 0) //已使用
                            {
                                continue;
                            }
                        }

                        wQuant = 1;
                        OwnThingQuant[J] = (ushort)(OwnThingQuant[J] + wQuant);
                        if (CompoundStuffNum[J] > 0)
                        {
                            CompoundStuffNum[J] = (ushort)(CompoundStuffNum[J] - wQuant);
                            utensilFurIdx = utensilFurIdx + Game.Connect.CBaseConnect.WordToChar((ushort)I);
                        }
                    }
                }
                k++;
            }

            // Prefixes the furniture entry count, taken as length / 2 for each WordToChar entry.
            utensilFurIdx = Game.Connect.CBaseConnect.ByteToChar((byte)(utensilFurIdx.Length / 2)) + utensilFurIdx;

            // Owned totals are capped at 9999 for display. With bShowMsg, the first material whose
            // need is not met shows a message and returns false.
            for (I = 1; I <= CompoundStuffNum.GetUpperBound(0); I++)
            {
                if (OwnThingQuant[I] > 9999)
                {
                    OwnThingQuant[I] = 9999;
                }

                if (CompoundStuffNum[I] != 0)
                {
                    result = false;

                    if (bShowMsg)
                    {
                        Game.Logic.UIHandle.AC_shortMsgForm.showMsg("原料不足", 2.0f);
                        return result;
                    }
                }
            }
            // Packet order: quantity byte, small gas can entry, gas can entry, backpack list,
            // furniture list.
            SedMsg = StrTemp + fstr1 + utensilFur + fstr2 + utensilFurIdx;
            result = true;
        }
        catch
        {

        }
        return result;
    }
    /// <summary>
    /// Overload chain: CheckStuff() turns messages on, and CheckStuff(bool) passes false as the
    /// second flag.
    /// </summary>
    public bool CheckStuff()
    {
        return CheckStuff(true);
    }
    public bool CheckStuff(bool bShowMsg)
    {
        return CheckStuff(bShowMsg, false);
    }
    public int getExtraCount(ushort aMakeId, byte aChoose)
    {
        int num = 0;
        return num;
    }
    public int getExtraCount(ushort aMakeId)
    {
        return getExtraCount(aMakeId, 0);
    }

    /// <summary>
    /// Page arrows wrap around: right on the last page goes to page 1, and left on page 1 goes to
    /// the last. With a single page nothing happens.
    /// </summary>
    private void DoClikArrw(GameObject go)
    {
        if (m_OwnFurTotalPage == 1)
        {
            return;
        }

        if (go.name == "Btn_ArrwR")
        {
            if (m_OwnFurNowPage == m_OwnFurTotalPage)
            {
                UpdateItemImage(1);
            }
            else
            {
                UpdateItemImage(m_OwnFurNowPage + 1);
            }
        }
        else
        {
            if (m_OwnFurNowPage == 1)
            {
                UpdateItemImage(m_OwnFurTotalPage);
            }
            else
            {
                UpdateItemImage(m_OwnFurNowPage - 1);
            }
        }
    }

    /// <summary>
    /// From a material row, finds the machine that makes this material, closes the list and opens
    /// that machine's make list. It then scrolls to the material and selects its row after a short
    /// delay. Any missing manager, unknown material or absent machine stops it, some cases with a
    /// message.
    /// </summary>
    private void OpenMaterialMakeForm(ushort wMaterialID)
    {
        if (wMaterialID == 0)
            return;
        if (CUtensilManage.Instance == null)
            return;
        if (CUtensilManage.Instance.UtensilAry == null)
            return;
        if (CHouseManager.Instance == null)
            return;
        if (CFurnitureForm.Instance == null)
            return;

        ushort wMakeID = 0;
        ushort wMaterialMachineID = 0;
        ushort wMaterialMachineIdx = 0;
        int iSelectIdx = -1;
        int iTotalPof = 0;
        Transform child = null;
        Cplayer player = WL.InGamePlayer;
        if (player == null)
            return;

        wMaterialMachineIdx = Game.Data.DataMgrs.Compound2Data.GetItemId(wMaterialID);
        wMaterialMachineID = Game.Data.DataMgrs.Compound2Data.GetMachineId(wMaterialID);

        if (wMaterialMachineIdx == 0 || wMaterialMachineID == 0)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此材料不可制作", 2.0f);
            return;
        }

        if (!Game.Data.DataMgrs.ItemData.IsHomeKind(wMaterialMachineID))
            return;

        // Big machines are searched among house furniture. Others are searched on a work platform,
        // and on a hit the machine ID used below becomes 38049.
        if (Game.Data.DataMgrs.ItemData.IsBigSizeItem(wMaterialMachineID))
        {
            wMakeID = CUtensilManage.Instance.FindFurnitureIdx(wMaterialMachineID);
        }
        else
        {
            wMakeID = CUtensilManage.Instance.FindFurnitureIdxFromWorkPlatform(wMaterialMachineID);
            if (wMakeID > 0)
            {
                wMaterialMachineID = 38049;
            }
        }

        if (wMakeID == 0)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg(
                string.Format("[FFFFFF]需要[FFFFFF][FF0000]{0:S}[FFFFFF]家具，才能进行制作", Game.Data.DataMgrs.ItemData.GetName(wMaterialMachineID))
                , 2.0f);
            return;
        }

        //找家具座標
        TGdUtensil utensil = CUtensilManage.Instance.GetTmpGdUtensil(wMaterialMachineID);
        if (utensil == null)
            return;


        if (Form_MakeList != null)
        {
            child = Form_MakeList.transform.GetChild(0);
            if (child != null)
            {
                FormDisAppear(child.gameObject);
            }
        }

        // Clicking the machine through CHouseManager and then UseFurniture2 opens its make list.
        CHouseManager.Instance.ClickFurniture(utensil);
        CFurnitureForm.Instance.UseFurniture2();

        iSelectIdx = -1;
        // iTotalPof counts IsOpenUsed recipes up to and including the target, giving its row
        // position for scrolling. iSelectIdx is the list position, and 1 is added to match the
        // 1-based row names.
        for (int i = 0; i < this.CompoundList.Count; ++i)
        {
            if (!Game.Data.DataMgrs.ItemData.IsOpenUsed(Instance.CompoundList[i].ItemId))
                continue;

            iTotalPof++;
            if (CompoundList[i].ItemId == wMaterialID)
            {
                iSelectIdx = i;
                break;
            }
        }

        if (iSelectIdx <= -1)
            return;

        iSelectIdx += 1;
        DoScrollToTarget(iTotalPof);
        // Selection is delayed 0.1 s through Invoke; any pending call is cancelled first so only
        // the latest target is selected.
        CancelInvoke("AutoClickMaking");
        Invoke("AutoClickMaking", 0.1f);

        // Set after Invoke is scheduled; AutoClickMaking reads them only when it fires.
        m_iAutoSkipMaterialIdx = iSelectIdx;
        m_wSelectFurIdx = wMakeID;
        return;
    }

    /// <summary>
    /// Scrolls the make list so a row sits near the middle of the view.
    /// </summary>
    private void DoScrollToTarget(int iPointIdx)
    {
        if (m_MakeList_ScrollView_Grid && m_Panel_ScrollView && m_Panel_ScrollView.clipping != UIDrawCall.Clipping.None)
        {
            // Rows per page is the floor of view height over cell height, and it is recomputed
            // only when the panel clips.
            m_iMaterialCountPerPage = Mathf.FloorToInt(m_Panel_ScrollView.GetViewSize().y / m_MakeList_ScrollView_Grid.cellHeight);
        }

        if (m_iMaterialCountPerPage <= 0)
            return;

        if (m_MakeList_SpringPanel != null && m_MakeList_ScrollView != null)
        {
            int iHalfPageCount = Mathf.CeilToInt(m_iMaterialCountPerPage / 2.0f);

            Vector3 v3TargetPos = m_v3InitSpringPanelTargetPos;
            // Rows within the first half page keep the initial position. With a 384 px view and 32
            // px cells, 12 rows fit and half is 6; row 10 adds (10 − 6) × 32 = 128 to y, so 164
            // becomes 292.
            if (iPointIdx > iHalfPageCount)
            {
                iHalfPageCount = iPointIdx - iHalfPageCount;

                if (m_MakeList_ScrollView_Grid != null)
                {
                    v3TargetPos.y += iHalfPageCount * m_MakeList_ScrollView_Grid.cellHeight;
                }
                else
                {
                    v3TargetPos.y += iHalfPageCount * 32;
                }
            }

            SpringPanel.Begin(m_MakeList_ScrollView.gameObject, v3TargetPos, 8.0f);
            m_MakeList_SpringPanel.enabled = true;
        }
    }

    private void DoAddPillar(GameObject go)
    {
        if (WL.GameManager !=null && WL.GameManager.PillarManage != null)
        {
            WL.GameManager.PillarManage.SetMode(E_PillarWorkMode.E_PillarWorkMode_Add);
        }
    }

    private void DoDelPillar(GameObject go)
    {
        if (WL.GameManager != null && WL.GameManager.PillarManage != null)
        {
            WL.GameManager.PillarManage.SetMode(E_PillarWorkMode.E_PillarWorkMode_Del);
        }
    }

    private void DoMovePillar(GameObject go)
    {
        if (WL.GameManager != null && WL.GameManager.PillarManage != null)
        {
            WL.GameManager.PillarManage.SetMode(E_PillarWorkMode.E_PillarWorkMode_Move);
        }
    }

    /// <summary>
    /// Turns pillar editing off and hides the pillar panel.
    /// </summary>
    private void DoAskSavePillar(GameObject go)
    {
        if (WL.GameManager != null && WL.GameManager.PillarManage != null)
        {
            WL.GameManager.PillarManage.SetMode(E_PillarWorkMode.E_PillarWorkMode_None);
        }

        Game.Utility.g_Func.SetGOActive(Form_Pillar, false);
    }

    //自動選擇材料項目
    private void AutoClickMaking()
    {
        Cplayer player = WL.InGamePlayer;
        if (player == null)
            return;

        if (m_MakeList_ScrollView_Grid)
        {
            Transform child = Game.Utility.g_Func.GetChildComponent<Transform>(m_MakeList_ScrollView_Grid.gameObject, m_iAutoSkipMaterialIdx.ToString());
            if (child)
            {
                UIToggle toggle = child.GetComponent<UIToggle>();
                if (toggle)
                {
                    toggle.value = true;
                    player.SelectFurIdx = m_wSelectFurIdx;
                }
            }
        }
    }


    /// <summary>
    /// Closes the make lists and the furniture and bed storage forms, then shows page 1 of owned
    /// furniture.
    /// </summary>
    public void OpenOwnFur(GameObject go)
    {
        MakeFormDisAppear();
        Game.Utility.g_Func.SetGOActive(CFurnitureForm.Instance.gameObject, false);
        Game.Utility.g_Func.SetGOActive(CBedStorageNpcForm.Instance.gameObject, false);
        Game.Utility.g_Func.SetGOActive(Form_OwnFur, true);
        UpdateItemImage(1);
    }

    /// <summary>
    /// Refused while the player sits on or bathes in furniture. Otherwise the pillar panel opens in
    /// Add mode.
    /// </summary>
    public void OpenPillarForm()
    {
        Cplayer player = WL.InGamePlayer;

        if (player == null)
        {
            return;
        }

        if (player.SitHomeIdx > 0 || player.isBathFuridx > 0)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("使用家俱中，不可使用", 2.0f);
            return;
        }


        Game.Utility.g_Func.SetGOActive(Form_Pillar, true);

        if (WL.GameManager != null && WL.GameManager.PillarManage != null)
        {
            WL.GameManager.PillarManage.SetMode(E_PillarWorkMode.E_PillarWorkMode_Add);
        }
    }

    public void ClosePillarForm()
    {
        Game.Utility.g_Func.SetGOActive(Form_Pillar, false);
    }


    /// <summary>
    /// Asks whether to finish the current make at once. The cost is one unit per started 180
    /// seconds left, so 400 s gives ceil(2.22) = 3. Confirm calls SedCompleteMake, and cancel does
    /// nothing.
    /// </summary>
    public void CompleteMake(GameObject go)
    {
        MakeFormDisAppear();
        Game.Utility.g_Func.SetGOActive(CFurnitureForm.Instance.gameObject, false);
        Game.Utility.g_Func.SetGOActive(CBedStorageNpcForm.Instance.gameObject, false);
        Game.Utility.g_Func.SetGOActive(Form_OwnFur, false);

        int Time = Mathf.CeilToInt((float)(WL.InGamePlayer.MakeEndTime - DateTime.Now).TotalSeconds / 180.0f);

        System.Action fun = () =>
        {
            SedCompleteMake();
        };

        Game.Logic.UIHandle.AC_shortMsgForm.showMsg(
            fun,
            Game.Utility.g_Func.DoNothing(),
            "[FF0000FF]" + Game.Data.DataMgrs.ItemData.GetName(CompoundList[CompoundIdx - 1].ItemId) + "[FFFFFFFF]" + "制作立即完成需消耗[FF0000FF]"
            + Time.ToString() + "绿钻[FFFFFFFF]" + "\n" + "是否确定?",
            true);
    }

    /// <summary>
    /// Message 64/5 carries the making slot index held in MsgIdx2.
    /// </summary>
    public void SedCompleteMake()
    {
        WL.GameManager.FConnect.SedMessage(64, 5, Game.Connect.CBaseConnect.ByteToChar((byte)CUtensilManage.Instance.MsgIdx2));
    }

    public void OpenComputerForm(GameObject go)
    {
        MakeFormDisAppear();
        Game.Utility.g_Func.SetGOActive(CFurnitureForm.Instance.gameObject, false);
        Game.Utility.g_Func.SetGOActive(CBedStorageNpcForm.Instance.gameObject, false);
        Game.Utility.g_Func.SetGOActive(Form_OwnFur, false);

        if (CComputerForm.Instance)
        {
            CComputerForm.Instance.FormAppear(null);
        }
    }

    #region Own Furniture

    // 刷新道具图片显示
    public void UpdateNowItemImage()
    {
        UpdateItemImage(m_OwnFurNowPage);
    }

    /// <summary>
    /// Rebuilds the own-furniture page. It does nothing while the panel is hidden, and it returns
    /// without change if the page is past the last one.
    /// </summary>
    public void UpdateItemImage(int iSelectPage = 1)
    {
        if (!Form_OwnFur.activeSelf)
            return;

        m_tItemIdxList.Clear();

        // Backpack slots whose item has IsCanPutInHome equal to 0, or is a utensil, are listed by
        // slot number.
        for (int i = 1; i <= 50; i++)
        {
            if (Game.Data.DataMgrs.ItemData.IsCanPutInHome(Game.Logic.UIHandle.UI_ItemForm.ItemImage[i].ID) == 0 || Game.Data.DataMgrs.ItemData.IsUtensilId(Game.Logic.UIHandle.UI_ItemForm.ItemImage[i].ID))
            {
                m_tItemIdxList.Add(i);
            }
        }

        // Furniture with UseStatus 1 is listed as index + 50 so both kinds share one list.
        for (int i = 1; i <= 130; i++)
        {
            rdRE_Furniture rdFur = WL.GameManager.UtensilManage.FurnitureAry[i];
            if (rdFur.ID > 0 && rdFur.UseStatus == 1)
            {
                m_tItemIdxList.Add(i + 50);
            }
        }

        // Ten cells per page: 0 items gives |−1| / 10 + 1 = 1 page, 10 items gives 1, and 11 items
        // gives 2.
        m_OwnFurTotalPage = Mathf.Abs(m_tItemIdxList.Count - 1) / 10 + 1;

        if (iSelectPage > m_OwnFurTotalPage)
            return;

        m_OwnFurNowPage = iSelectPage;
        Label_OwnFur1.text = m_OwnFurNowPage.ToString() + "/" + m_OwnFurTotalPage.ToString();

        Transform ftran = this.transform.FindChild("Form_OwnFur/Items");

        int tmpOwnID = (m_OwnFurNowPage - 1) * 10;

        if (ftran != null)
        {
            GameObject Group;
            // Cell 1 is the Group object that carries the drag triggers, and it is created from
            // the ItemGrid prefab if missing.
            if (this.transform.FindChild("Form_OwnFur/Items/1") != null)
            {
                Group = this.transform.FindChild("Form_OwnFur/Items/1").gameObject;
            }
            else
            {
                Group = WL.InstanceGameObject("ItemGrid", ftran.gameObject);
                Group.gameObject.name = "1";
            }

            UIEventTrigger cUIE = Group.GetComponent<UIEventTrigger>();
            EventDelegate eveD = null;
            // Each trigger is added only when its list is empty, so repeated refreshes don't stack
            // handlers; each one receives Group as its argument.
            if (cUIE.onDragEnd.Count == 0)
            {
                eveD = new EventDelegate(this, "onDragEnd");
                eveD.parameters[0] = new EventDelegate.Parameter(Group, "gameObject");
                cUIE.onDragEnd.Add(eveD);
            }
            if (cUIE.onDrag.Count == 0)
            {
                eveD = new EventDelegate(this, "onDrag");
                eveD.parameters[0] = new EventDelegate.Parameter(Group, "gameObject");
                cUIE.onDrag.Add(eveD);
            }
            if (cUIE.onDragStart.Count == 0)
            {
                eveD = new EventDelegate(this, "onEpItemDragStart");
                eveD.parameters[0] = new EventDelegate.Parameter(Group, "gameObject");
                cUIE.onDragStart.Add(eveD);
            }
            if (Group != null)
            {
                GameObject newGo = null;
                string tmpText;
                for (int i = 1; i <= 2; i++)
                {
                    for (int j = 1; j <= 5; j++)
                    {
                        // Cells are numbered 1..10 row by row and placed 54 px apart; cell 7 sits
                        // at row 2, column 2.
                        int ItemID = ((i - 1) * 5) + j;

                        tmpText = "Form_OwnFur/Items/" + ItemID.ToString();
                        Transform ItemGrid = this.transform.FindChild(tmpText);
                        // Cells past the end of the list are destroyed.
                        if (tmpOwnID >= m_tItemIdxList.Count)
                        {
                            if (ItemGrid)
                            {
                                Game.Utility.g_Func.DestroyAndGC(ItemGrid.gameObject, false, false, false);
                            }
                            continue;
                        }
                        int tmpIndex = m_tItemIdxList[tmpOwnID];
                        if (tmpIndex > 50)
                        {
                            CTCY_EquipImage.HandleCreate(ref ItemImage[ItemID], (tmpIndex - 50), Game.Type.E_Itemkind.RetainFurniture);
                        }
                        else
                        {
                            CTCY_EquipImage.HandleCreate(ref ItemImage[ItemID], tmpIndex, Game.Type.E_Itemkind.Body);
                        }

                        if (ItemID == 1)
                        {
                            newGo = Group;
                        }
                        else
                        {
                            if (ItemGrid != null)
                            {
                                newGo = ItemGrid.gameObject;
                            }
                            else
                            {
                                // A missing cell is added as a copy of the previous cell under the
                                // Items object.
                                newGo = NGUITools.AddChild(ftran.gameObject, newGo);
                            }
                        }

                        newGo.name = ItemID.ToString();
                        newGo.transform.localPosition = new Vector3(C_GridStartX + xFix + (54 * (j - 1)), C_GridStartY + yFix - (54 * (i - 1)), 0.0f);

                        tmpOwnID++;

                        // Retained furniture gets its flags reset. Backpack items copy their flags
                        // from the item form's image at the same index.
                        if (ItemImage[ItemID].Item_Kind == Game.Type.E_Itemkind.RetainFurniture)
                        {
                            ItemImage[ItemID].DoLinkObj(Game.Type.E_FormType.None, newGo);
                            ItemImage[ItemID].SelectedKind = 0;
                            ItemImage[ItemID].isStallInHome = false;
                            ItemImage[ItemID].isUseBone = false;
                            ItemImage[ItemID].isLockKind = 0;
                            ItemImage[ItemID].isUsed = Game.Type.E_TrafficUse.None;
                        }
                        else
                        {
                            int Temp2 = ItemImage[ItemID].Index;
                            ItemImage[ItemID].DoLinkObj(Game.Type.E_FormType.Equip, newGo);
                            ItemImage[ItemID].SelectedKind = Game.Logic.UIHandle.UI_ItemForm.ItemImage[Temp2].SelectedKind;
                            ItemImage[ItemID].isStallInHome = Game.Logic.UIHandle.UI_ItemForm.ItemImage[Temp2].isStallInHome;
                            ItemImage[ItemID].isUseBone = Game.Logic.UIHandle.UI_ItemForm.ItemImage[Temp2].isUseBone;
                            ItemImage[ItemID].isLockKind = Game.Logic.UIHandle.UI_ItemForm.ItemImage[Temp2].isLockKind;
                            ItemImage[ItemID].isUsed = Game.Logic.UIHandle.UI_ItemForm.ItemImage[Temp2].isUsed;
                        }

                        ItemImage[ItemID].DoCorrectShowItemPic();

                    }
                }

            }

        }

    }
    /// <summary>
    /// Starts a drag of an owned item and remembers it in OriItem. The dragged copy is found by the
    /// name Unity gives clones, and its panel depth is set to 40010 so it draws above the UI.
    /// </summary>
    void onEpItemDragStart(GameObject go)
    {
        CustomDragDropItem item = go.GetComponent<CustomDragDropItem>();
        if (item != null)
        {
            item.StartDragging();
            OriItem = item;
        }
        GameObject Temp = GameObject.Find(go.name + "(Clone)");
        if (Temp != null)
        {
            UIPanel Temp2 = Temp.GetComponent<UIPanel>();
            if (Temp2 == null)
            {
                Temp2 = Temp.AddComponent<UIPanel>();
            }
            if (Temp2 != null)
            {
                Temp2.depth = 40010;
            }
        }
        item.EnableUIColl();
    }

    /// <summary>
    /// While dragging, reads the hovered tile and highlights the footprint. Floor tiles are named
    /// "Floor_x,y", so "Floor_12,7" gives (12, 7); a non-floor object clears the highlight.
    /// </summary>
    protected void onDrag(GameObject go)
    {
        int iGridX = 0;
        int iGridY = 0;

        GameObject ObjTemp = UICamera.hoveredObject;
        if (ObjTemp)
        {
            string ObjName = ObjTemp.name;
            if (ObjName.IndexOf("Floor_") >= 0)
            {
                ObjName = Game.Utility.g_Func.CutStrAfterKey(ref ObjName, "Floor_");
            }
            else
            {
                if (m_TargetFloor.Count != 0)
                {
                    for (int i = 0; i < m_TargetFloor.Count; ++i)
                    {
                        WL.GameManager.HouseManager.Floor[(int)m_TargetFloor[i].x, (int)m_TargetFloor[i].y].color = new Color32(0, 0, 0, 1);
                    }
                }
                m_TargetFloor.Clear();
                return;
            }
            iGridX = int.Parse(Game.Utility.g_Func.CutStrBeforeKey(ref ObjName, ","));
            ObjName = ObjTemp.name;
            ObjName = Game.Utility.g_Func.CutStrAfterKey(ref ObjName, "Floor_");
            iGridY = int.Parse(Game.Utility.g_Func.CutStrAfterKey(ref ObjName, ","));
        }

        Game.Data.COneItemData item = Game.Data.DataMgrs.ItemData.GetOneItem(OriItem.EquipImage.ID);
        Vector2 vGrid = new Vector2(iGridX, iGridY);
        byte iUseWall = 0;

        // 如果是牆面用品
        if ((item.FurPutKind & 4) != 0)
        {
            // 如果已經到最外牆了, 只能放後牆
            if ((int)vGrid.y == (int)Game.Const.gFurConst.SizeKindToValidRect[(int)CUtensilManage.Instance.HomeSceneSize].y)
            {
                iUseWall = 0;
            }
            // 如果已經到最側牆了, 只能放側牆
            else if ((int)vGrid.x == (int)Game.Const.gFurConst.SizeKindToValidRect[(int)CUtensilManage.Instance.HomeSceneSize].x)
            {
                iUseWall = 1;
            }
            // 否則依柱子位置選擇放置的牆
            else if (WL.GameManager != null && WL.GameManager.PillarManage != null)
            {
                if (WL.GameManager.PillarManage.CheckPillarLB((int)vGrid.x, (int)vGrid.y, item.ID))
                {
                    iUseWall = 0;
                }
                else if (WL.GameManager.PillarManage.CheckPillarRB((int)vGrid.x, (int)vGrid.y, item.ID))
                {
                    iUseWall = 1;
                }
            }
        }
             
        ChangeTargetFloorColor(vGrid, iUseWall);
    }

    /// <summary>
    /// Ends a drag by clearing the highlight and placing the item.
    /// </summary>
    protected void onDragEnd(GameObject go)
    {
        GameObject ObjTemp = UICamera.hoveredObject;

        if (m_TargetFloor.Count != 0)
        {
            for (int i = 0; i < m_TargetFloor.Count; ++i)
            {
                WL.GameManager.HouseManager.Floor[(int)m_TargetFloor[i].x, (int)m_TargetFloor[i].y].color = new Color32(0, 0, 0, 1);
            }
        }
        m_TargetFloor.Clear();

        Game.Type.TPoint tp = GetHoveredGridPos();

        // Retained furniture is dropped on the hovered tile, and the method stops there.
        if (OriItem.EquipImage.Item_Kind == Game.Type.E_Itemkind.RetainFurniture)
        {
            CUtensilManage.Instance.DropItemToFloor(OriItem, tp.x, tp.y);
            return;
        }

        // Other items go to a utensil under the cursor and also to the hovered tile when that tile
        // is not zero.
        TGdUtensil utensil = ObjTemp != null ? ObjTemp.GetComponent<TGdUtensil>() : null;
        if (utensil != null && OriItem != null)
        {
            CUtensilManage.Instance.DropItemToUtensil(OriItem, utensil.Index);  //目标地板拖放目标有家具
        }

        if (OriItem != null && !tp.Equals(Game.Type.TPoint.zero))
        {
            CUtensilManage.Instance.DropItemToFloor(OriItem, tp.x, tp.y);       //目标地板拖放   
        }

    }

    /// <summary>
    /// Hovered floor tile parsed from its "Floor_x,y" name; nothing hovered or a non-floor object
    /// gives TPoint.zero.
    /// </summary>
    public Game.Type.TPoint GetHoveredGridPos()
    {
        GameObject ObjTemp = UICamera.hoveredObject;
        if (ObjTemp == null)
        {
            return Game.Type.TPoint.zero;
        }

        string ObjName = ObjTemp.name;
        if (ObjName.IndexOf("Floor_") < 0)
        {
            return Game.Type.TPoint.zero;
        }

        ObjName = Game.Utility.g_Func.CutStrAfterKey(ref ObjName, "Floor_");
        int iGridX = int.Parse(Game.Utility.g_Func.CutStrBeforeKey(ref ObjName, ","));

        ObjName = ObjTemp.name;
        ObjName = Game.Utility.g_Func.CutStrAfterKey(ref ObjName, "Floor_");
        int iGridY = int.Parse(Game.Utility.g_Func.CutStrAfterKey(ref ObjName, ","));

        return new Game.Type.TPoint(iGridX, iGridY);
    }

    /// <summary>
    /// Repaints the footprint: old cells go back to Color32(0, 0, 0, 1), bCheckPlace refills
    /// m_TargetFloor, and the new cells turn green if placement passes and red if not.
    /// </summary>
    private void ChangeTargetFloorColor(Vector2 vGrid, int iFurDir)
    {
        if (m_TargetFloor.Count != 0)
        {
            for (int i = 0; i < m_TargetFloor.Count; ++i)
            {
                WL.GameManager.HouseManager.Floor[(int)m_TargetFloor[i].x, (int)m_TargetFloor[i].y].color = new Color32(0, 0, 0, 1);
            }
        }
        m_TargetFloor.Clear();

        Color color;
        if (bCheckPlace(vGrid, iFurDir))
        {
            color = Color.green;
        }
        else
        {
            color = Color.red;
        }

        for (int i = 0; i < m_TargetFloor.Count; ++i)
        {
            WL.GameManager.HouseManager.Floor[(int)m_TargetFloor[i].x, (int)m_TargetFloor[i].y].color = color;
        }
    }


    /// <summary>
    /// Checks whether OriItem fits with its corner at vGrid, and collects the covered cells with
    /// their stacking height into m_TargetFloor. The footprint swaps width and height when iFurDir
    /// is 1: a 2×3 item at (10, 5) with direction 0 covers x 10–11 and y 5–7.
    /// </summary>
    private bool bCheckPlace(Vector3 vGrid, int iFurDir)
    {
        int furIdx = 0;
        int H = 1;

        bool bReturn = true;
        bool bUseList = false;

        m_TargetFloor.Clear();

        Game.Data.COneItemData item = Game.Data.DataMgrs.ItemData.GetOneItem(OriItem.EquipImage.ID);
        Game.Data.COneItemData itemu;

        Vector2 v2ItemSize = (iFurDir == 1) ? new Vector2((float)item.SizeH, (float)item.SizeW) : new Vector2((float)item.SizeW, (float)item.SizeH);

        for (byte i = (byte)vGrid.x; i <= (byte)vGrid.x + v2ItemSize.x - 1; ++i)
        {
            for (byte j = (byte)vGrid.y; j <= (byte)vGrid.y + v2ItemSize.y - 1; ++j)
            {
                furIdx = 0;
                H = 1;

                // Cells outside the valid house rectangle fail and are not added to m_TargetFloor.
                if (!Game.Const.gFurConst.SizeKindToValidRect2[(int)CUtensilManage.Instance.HomeSceneSize].Overlaps(new Rect((float)i, (float)j, 1, 1)))
                {
                    bReturn = false;
                }
                else if (WL.GameManager.HouseManager != null)
                {
                    // Wall items fail past the back edge when facing direction 0, and past the
                    // side edge when facing 1. Other items fail on a pillar cell, checked with the
                    // offsets shown.
                    if ((item.FurPutKind & 4) != 0) // 牆面擺設的特別判斷
                    {
                        // 如果在最外牆的位置, 確定不是横向擺設
                        if (iFurDir == 0)
                        {
                            if (j > (int)Game.Const.gFurConst.SizeKindToValidRect[(int)CUtensilManage.Instance.HomeSceneSize].y)
                            {
                                bReturn = false;
                            }
                        }
                        // 如果在最側牆的位置, 確定不是縱向擺設
                        else if (iFurDir == 1)
                        {
                            if (i > (int)Game.Const.gFurConst.SizeKindToValidRect[(int)CUtensilManage.Instance.HomeSceneSize].x)
                            {
                                bReturn = false;
                            }
                        }
                    }
                    else if (WL.GameManager.PillarManage.IsPillarDash(WL.InGamePlayer.NowFloorIdx, i - 29 + 1, j - 27 + 1))
                    {
                        bReturn = false;
                    }

                    // 取得重疊物品的 furIdx
                    for (byte k = 1; k <= 4; ++k)
                    {
                        if (WL.GameManager.HouseManager.FloorUtensilIdx[i, j, k] > 0)
                        {
                            furIdx = WL.GameManager.HouseManager.FloorUtensilIdx[i, j, k];
                        }
                    }

                    // Placing on another piece needs the item to have flag 2 and the base to have
                    // flag 1, and the stack top must stay within 4. With base Z 1, base height 2
                    // and item height 1, 1 + 2 + 1 − 1 = 4, so H = 3.
                    if (furIdx != 0)
                    {
                        bUseList = true;
                        if ((item.FurPutKind & 2) != 0)
                        {
                            itemu = Game.Data.DataMgrs.ItemData.GetOneItem(CUtensilManage.Instance.UtensilAry[furIdx].ID);

                            if ((itemu.FurPutKind & 1) != 0)
                            {
                                if (CUtensilManage.Instance.UtensilAry[furIdx].rdFur.Z + itemu.SizeL + item.SizeL - 1 <= 4)
                                {
                                    H = CUtensilManage.Instance.UtensilAry[furIdx].rdFur.Z + itemu.SizeL;
                                }
                                else
                                {
                                    bReturn = false;
                                }
                            }
                            else
                            {
                                bReturn = false;
                            }
                        }
                        else
                        {
                            bReturn = false;
                        }
                    }

                    m_TargetFloor.Add(new Vector3((float)i, (float)j, (float)H));
                }
            }
        }

        // A wall item that failed with no overlapping pieces still passes beside a pillar.
        if (!bReturn && !bUseList && ((item.FurPutKind & 4) != 0) && WL.GameManager != null && WL.GameManager.PillarManage != null)
        {
            if (WL.GameManager.PillarManage.CheckPillarLB((int)vGrid.x, (int)vGrid.y, item.ID) || WL.GameManager.PillarManage.CheckPillarRB((int)vGrid.x, (int)vGrid.y, item.ID))
            {
                bReturn = true;
            }
        }

        // 判斷擺設位置是否在同一層
        if (m_TargetFloor.Count > 1)
        {
            for (byte j = 0; j < m_TargetFloor.Count - 1; j++)
            {
                if (m_TargetFloor[j].z != m_TargetFloor[j + 1].z)
                {
                    bReturn = false;
                }
            }
        }



        return bReturn;
    }

    /// <summary>
    /// Shows the computer button only while one of making slots 1..5 holds an item.
    /// </summary>
    public void RefreshBtnComputer()
    {
        Game.Utility.g_Func.SetGOActive(BtnOpenComputerForm.gameObject, false);

        for (int i = 1; i <= 5; ++i)
        {
            if (CUtensilManage.Instance.MakingThingAry[i].Id > 0)
            {
                Game.Utility.g_Func.SetGOActive(BtnOpenComputerForm.gameObject, true);
                break;
            }
        }
    }

    /// <summary>
    /// Reruns OnList1TagUp for the current row so counts follow the new quantity.
    /// </summary>
    private void OnChangeMakeQuantField()
    {
        OnList1TagUp(List1Toggle);
    }

    /// <summary>
    /// Steps the quantity by one. The onChange hook rebuilds the grid, and CheckStuff clamps the
    /// value into 1..50 / MakeNum.
    /// </summary>
    public void QuantAdd(GameObject go)
    {
        MakeQuantField.value = (int.Parse(MakeQuantField.value) + 1).ToString();
    }

    public void QuantDec(GameObject go)
    {
        MakeQuantField.value = (int.Parse(MakeQuantField.value) - 1).ToString();
    }

    #endregion

    #region Background Music

    /// <summary>
    /// Buttons named from BGM send their own name; any other name sends BGM0011.
    /// </summary>
    public void SelectBGMFunc(GameObject go)
    {
        if (go.name.IndexOf("BGM") == 0)
        {
            SendToServer(go.name);
        }
        else
        {
            SendToServer("BGM0011");
        }
    }

    /// <summary>
    /// A name like "BGM0007" is sent as number 7 followed by the name in message 62/61; a name
    /// without the BGM prefix is sent as 10000. The name is then saved in PlayerPrefs under
    /// "&lt;player ID&gt;-Music".
    /// </summary>
    public void SendToServer(string sBGMName)
    {
        int sBGMNumber = 0;

        if (sBGMName.IndexOf("BGM") == 0)
        {
            sBGMNumber = int.Parse(sBGMName.Replace("BGM", string.Empty));
            WL.GameManager.FConnect.SedMessage((byte)62, (byte)61, Game.Connect.CBaseConnect.IntToChar(sBGMNumber) + sBGMName);
        }
        else
        {
            sBGMNumber = 10000;
            WL.GameManager.FConnect.SedMessage((byte)62, (byte)61, Game.Connect.CBaseConnect.IntToChar(sBGMNumber) + sBGMName);
        }

        PlayerPrefs.SetString(WL.InGamePlayer.ID.ToString() + "-Music", sBGMName);
    }
    #endregion
}
