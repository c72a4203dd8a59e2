/*
 * Drives a player stall window that works in two modes, chosen by the vender manager's miUserID.
 * When miUserID is zero, the local player fills five sale slots with items from a 50-cell bag
 * panel, prices them, and opens or closes the stall by sending messages to the server. When
 * miUserID is nonzero, the window shows another player's stall goods with buy buttons. OnCreateDo
 * binds every control once, and each time the form is shown OnAppearDo resets it, then refreshes
 * the slots and the trade limits. The chosen slot (m_bySellGridIdx) and bag cell (m_byThingIdx)
 * are set by the slot and bag handlers and read by DoConfirmItem and DoBuy. All UI arrays are
 * indexed from 1, and index 0 is left empty.
 */
using System;
using Game;
using Game.Type;
using Game.Type.Thing;
using Game.Data;
using static Game.Data.DataMgrs;
using Game.Logic;
using Game.Utility;
using Game.Connect;

public class CUI_VenderForm : CBaseForm
{
    /// <summary>
    /// Minimum TrueLv for both opening a stall (DoSetShop) and buying (DoBuy); a lower level is
    /// refused with a message.
    /// </summary>
    private const byte C_LvLimit = 100;

    /// <summary>
    /// Object name handed to the base form.
    /// </summary>
    public override string MyObjName
    {
        get 
        {
            return "Form_PlayerSell"; 
        }
    }

    //主要控件
    private UIButton m_Btn_CloseForm;   //关闭窗口按钮
    private UIButton m_Btn_Startsell;   //开始贩卖按钮
    private UIButton m_Btn_Cancelsell;  //取消贩卖按钮
    /// <summary>
    /// Each slot array below has six entries so slot number i (1..5) indexes it directly; entry 0
    /// stays unset.
    /// </summary>
    private UnityEngine.Transform[] m_Parent_Item_case;     
    private UIButton[] m_Btn_Sell1List;
    private UIButton[] m_Btn_Modify1List;
    private UIButton[] m_Btn_Buy1List;
    private UIInput m_Input_name;       //输入店名
    private UILabel m_Label_StoreName;  //店名
    private UILabel m_Lab_Gold2;        //可购买金额
    private UILabel m_Lab_Gold;         //可販賣金额

    private UILabel[] m_Label_ItemName1List;
    private UILabel[] m_Label_ItemDesc1List;
    private UILabel[] m_Label_Price1List;
    private UISprite[] m_Item_Pic1List;
    private UIButton[] m_Item_BtnPic1List;
    private UIGrid m_Grid_Item_case;

    /// <summary>
    /// Local position of the first bag cell; CreateItemImage offsets every other cell from here in
    /// 55-unit steps.
    /// </summary>
    private UnityEngine.Vector2 m_GridStartPos = new UnityEngine.Vector2(-268, 172);
    private UnityEngine.Transform m_SelectItemForm; //物品配置界面
    private UIButton m_Btn_CloseSelectForm; //关闭道具窗口按钮
    private UIButton m_Btn_DoConfirmItem;   //确定道具按钮
    private UILabel m_Label_SetSell;
    /// <summary>
    /// 51 entries so bag cells 1..50 match indexes directly; entry 0 is never created.
    /// </summary>
    private CTCY_EquipImage[] ItemImage = new CTCY_EquipImage[51];
    /// <summary>
    /// Reused image used to show the info popup for a slot of another player's stall.
    /// </summary>
    private CTCY_EquipImage ShowThingInfo = new CTCY_EquipImage();
    /// <summary>
    /// Drag source recorded in OnItemDragBegin and handed to the drop handler in onItemDragEnd.
    /// </summary>
    private CustomDragDropItem OriItem;

    /// <summary>
    /// 1..5 once a slot is chosen, 0 when none; cleared by CloseSelectForm.
    /// </summary>
    private byte m_bySellGridIdx;   //摊位栏位
    /// <summary>
    /// 1..50 once a bag cell passes DoSelectBodyItem's checks, 0 when none.
    /// </summary>
    private byte m_byThingIdx;      //背包栏位
    private int m_iPrice;

    Cplayer m_Player;
    /// <summary>
    /// Lazily fetches the in-game player; a null result is retried on the next access, and
    /// DoDisappear drops the cached value.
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

    private CVenderManager m_VenderManager;
    /// <summary>
    /// Lazily fetches the vender manager only once a game manager exists, so it can be null early
    /// on; DoDisappear drops the cache.
    /// </summary>
    private CVenderManager mVenderManager
    {
        get
        {
            if (m_VenderManager == null && WL.GameManager != null)
            {
                m_VenderManager = WL.GameManager.VenderManager;
            }
            return m_VenderManager;
        }
    }

    /// <summary>
    /// Only the show transition does work here; closing goes through DoDisappear.
    /// </summary>
    public override void OnShowStateChange()
    {
        if (FShowObj == null)
            return;

        if (Visible)
        {
            OnAppearDo();
        }
    }

    private void OnAppearDo()
    {
        // With the stall function switched off server-side, the opener button is re-enabled and
        // the form closes before any state is touched.
        if (!WL.GameManager.CheckFunctionSwitch((byte)E_FunctionSwitch_Ser.Vender))
        {
            UIHandle.AC_shortMsgForm.showMsg("本功能目前不开放", 1.5f);
            if (BtnOpenThisForm != null)
            {
                BtnOpenThisForm.isEnabled = true;
            }
            DoDisappear();
            return;
        }
        
        if (mPlayer == null)
            return;

        if (mVenderManager == null)
            return;

        // Reset first so slot contents from an earlier view (own or another player's) never
        // remain.
        Reset();

        // Zero selects the local player's own stall; DoDisappear sets it back to zero on every
        // close.
        if (mVenderManager.miUserID == 0)
        {
            // While not vending, a stall name kept from an earlier session is put back into the
            // name label.
            if (!mPlayer.isVender && mVenderManager.TempStallName != string.Empty)
            {
                m_Label_StoreName.SetLabelShow(mVenderManager.TempStallName);
            }
            FreshAllSellItem();
        }
        else
        {
            FreshOtherAllSellItem();
        }

        // Limits are refreshed in both modes after the slots are drawn.
        FreshTradeRuleInfo();
    }

    /// <summary>
    /// Closes the form and clears the viewed-stall data so the next open starts in own-stall mode.
    /// When the player is not vending, it also clears the manager's draft slots, the yellow marks
    /// on the main item form and this form's slots. While vending, the draft is kept as it stands.
    /// </summary>
    public void DoDisappear() 
    {
        if (mVenderManager != null)
        {
            mVenderManager.miUserID = 0;
            mVenderManager.mBossName = string.Empty;
            mVenderManager.mBossVenderName = string.Empty;

            if (mPlayer != null && !mPlayer.isVender)
            {
                // Only a player who is not vending loses the draft; an open stall keeps its slot
                // data.
                mVenderManager.Clear();
            }
        }
        
        if (CMainForm.Instance != null)
        {
            CMainForm.Instance.PopInfoClose();
        }

        if (mPlayer != null && !mPlayer.isVender)
        {
            // Only cells marked Little_Yellow are reset; any other selection kind on the main item
            // form is left alone.
            for (int i = 1; i <= 50; i++)
            {
                if (UIHandle.UI_ItemForm.ItemImage[i].SelectedKind == UIHandle.UI_ItemForm.ItemSelectKind.Little_Yellow)
                {
                    UIHandle.UI_ItemForm.ItemImage[i].SelectedKind = UIHandle.UI_ItemForm.ItemSelectKind.NULL;
                }
            }

            Reset();
        }

        Disappear();

        // 强制回收此面板内存
        m_Player = null;
        m_VenderManager = null;
    }

    /// <summary>
    /// Runs the two binding steps only once the form's root object exists; both look up children
    /// under FShowObj.
    /// </summary>
    public override void OnCreateDo() 
    {
        if (FShowObj == null)
            return;

        Link_MainForm();
        Link_SelectForm();
    }

    /// <summary>
    /// Finds the main controls by child path and wires their click handlers. Each per-slot button
    /// gets its slot number as the delegate's first parameter, so a handler such as
    /// DoChooseItem(int) receives 1..5.
    /// </summary>
    private void Link_MainForm() 
    {
        m_Btn_CloseForm = g_Func.GetChildComponent<UIButton>(FShowObj, "Btn_CloseForm");
        if (m_Btn_CloseForm != null)
        {
            // Clearing before adding keeps one handler per button even if binding runs again.
            m_Btn_CloseForm.onClick.Clear();
            m_Btn_CloseForm.onClick.Add(new EventDelegate(this, "DoDisappear"));
        }

        m_Btn_Startsell = g_Func.GetChildComponent<UIButton>(FShowObj, "Btn_Startsell");
        if (m_Btn_Startsell != null)
        {
            m_Btn_Startsell.onClick.Clear();
            m_Btn_Startsell.onClick.Add(new EventDelegate(this, "DoSetShop"));
        }

        m_Btn_Cancelsell = g_Func.GetChildComponent<UIButton>(FShowObj, "Btn_Cancelsell");
        if (m_Btn_Cancelsell != null)
        {
            m_Btn_Cancelsell.onClick.Clear();
            m_Btn_Cancelsell.onClick.Add(new EventDelegate(this, "DoUnSetShop"));
        }

        m_Lab_Gold2 = g_Func.GetChildComponent<UILabel>(FShowObj, "Lab_Gold2");
        // Gold labels stay blank until FreshTradeRuleInfo fills them.
        m_Lab_Gold2.SetLabelShow(string.Empty);

        m_Lab_Gold = g_Func.GetChildComponent<UILabel>(FShowObj, "Lab_Gold");
        m_Lab_Gold.SetLabelShow(string.Empty);

        string[] strList = new string[6] { string.Empty, 
                                          "Grid_Item_case/Item_case1", 
                                          "Grid_Item_case/Item_case2", 
                                          "Grid_Item_case/Item_case3", 
                                          "Grid_Item_case/Item_case4", 
                                          "Grid_Item_case/Item_case5" };

        m_Parent_Item_case = new UnityEngine.Transform[6];
        for (int i = 1; i < m_Parent_Item_case.Length; i++)
        {
            m_Parent_Item_case[i] = g_Func.GetChildComponent<UnityEngine.Transform>(FShowObj, strList[i]);
            // Every slot case starts hidden; Reset or one of the Fresh methods shows them.
            m_Parent_Item_case[i].SetGOActive(false);
        }


        strList = new string[6] { string.Empty, 
                                  "Grid_Item_case/Item_case1/Btn_Sell1", 
                                  "Grid_Item_case/Item_case2/Btn_Sell2", 
                                  "Grid_Item_case/Item_case3/Btn_Sell3", 
                                  "Grid_Item_case/Item_case4/Btn_Sell4", 
                                  "Grid_Item_case/Item_case5/Btn_Sell5" };

        m_Btn_Sell1List = new UIButton[6];
        for (int i = 1; i < m_Btn_Sell1List.Length; i++)
        {
            m_Btn_Sell1List[i] = g_Func.GetChildComponent<UIButton>(FShowObj, strList[i]);
            if (!(m_Btn_Sell1List[i]))
                continue;
            
            m_Btn_Sell1List[i].onClick.Clear();
            EventDelegate tEvent = new EventDelegate(this, "DoChooseItem");
            // The stored value i becomes the iIdx argument of DoChooseItem when clicked.
            tEvent.parameters[0].value = i;
            m_Btn_Sell1List[i].onClick.Add(tEvent);
        }


        strList = new string[6] { string.Empty, 
                                  "Grid_Item_case/Item_case1/Btn_Modify1", 
                                  "Grid_Item_case/Item_case2/Btn_Modify2", 
                                  "Grid_Item_case/Item_case3/Btn_Modify3", 
                                  "Grid_Item_case/Item_case4/Btn_Modify4", 
                                  "Grid_Item_case/Item_case5/Btn_Modify5" };

        m_Btn_Modify1List = new UIButton[6];
        for (int i = 1; i < m_Btn_Modify1List.Length; i++)
        {
            m_Btn_Modify1List[i] = g_Func.GetChildComponent<UIButton>(FShowObj, strList[i]);
            if (!(m_Btn_Modify1List[i]))
                continue;
            
            m_Btn_Modify1List[i].onClick.Clear();
            EventDelegate tEvent = new EventDelegate(this, "DoMidify");
            // Same pattern: the Modify button of slot i calls DoMidify(i).
            tEvent.parameters[0].value = i;
            m_Btn_Modify1List[i].onClick.Add(tEvent);
        }


        strList = new string[6] { string.Empty, 
                                  "Grid_Item_case/Item_case1/Btn_Buy1", 
                                  "Grid_Item_case/Item_case2/Btn_Buy2", 
                                  "Grid_Item_case/Item_case3/Btn_Buy3", 
                                  "Grid_Item_case/Item_case4/Btn_Buy4", 
                                  "Grid_Item_case/Item_case5/Btn_Buy5" };

        m_Btn_Buy1List = new UIButton[6];
        for (int i = 1; i < m_Btn_Buy1List.Length; i++)
        {
            m_Btn_Buy1List[i] = g_Func.GetChildComponent<UIButton>(FShowObj, strList[i]);
            if (!(m_Btn_Buy1List[i]))
                continue;
            
            m_Btn_Buy1List[i].onClick.Clear();
            EventDelegate tEvent = new EventDelegate(this, "AskBuy");
            // The Buy button of slot i calls AskBuy(i).
            tEvent.parameters[0].value = i;
            m_Btn_Buy1List[i].onClick.Add(tEvent);
        }


        m_Input_name = g_Func.GetChildComponent<UIInput>(FShowObj, "Input_name");

        m_Label_StoreName = g_Func.GetChildComponent<UILabel>(FShowObj, "Label_StoreName");
        // Reset later writes the default store name here.
        m_Label_StoreName.SetLabelShow(string.Empty);


        strList = new string[6] { string.Empty, 
                                  "Grid_Item_case/Item_case1/Item/Label_ItemName1", 
                                  "Grid_Item_case/Item_case2/Item/Label_ItemName2", 
                                  "Grid_Item_case/Item_case3/Item/Label_ItemName3", 
                                  "Grid_Item_case/Item_case4/Item/Label_ItemName4", 
                                  "Grid_Item_case/Item_case5/Item/Label_ItemName5" };

        m_Label_ItemName1List = new UILabel[6];
        for (int i = 1; i < m_Label_ItemName1List.Length; i++)
        {
            m_Label_ItemName1List[i] = g_Func.GetChildComponent<UILabel>(FShowObj, strList[i]);
        }


        strList = new string[6] { string.Empty, 
                                  "Grid_Item_case/Item_case1/Detail/Label_ItemDesc1", 
                                  "Grid_Item_case/Item_case2/Detail/Label_ItemDesc2", 
                                  "Grid_Item_case/Item_case3/Detail/Label_ItemDesc3", 
                                  "Grid_Item_case/Item_case4/Detail/Label_ItemDesc4", 
                                  "Grid_Item_case/Item_case5/Detail/Label_ItemDesc5" };

        m_Label_ItemDesc1List = new UILabel[6];
        for (int i = 1; i < m_Label_ItemDesc1List.Length; i++)
        {
            m_Label_ItemDesc1List[i] = g_Func.GetChildComponent<UILabel>(FShowObj, strList[i]);
        }


        strList = new string[6] { string.Empty, 
                                  "Grid_Item_case/Item_case1/Prize/Label_Price1", 
                                  "Grid_Item_case/Item_case2/Prize/Label_Price2", 
                                  "Grid_Item_case/Item_case3/Prize/Label_Price3", 
                                  "Grid_Item_case/Item_case4/Prize/Label_Price4", 
                                  "Grid_Item_case/Item_case5/Prize/Label_Price5" };

        m_Label_Price1List = new UILabel[6];
        for (int i = 1; i < m_Label_Price1List.Length; i++)
        {
            m_Label_Price1List[i] = g_Func.GetChildComponent<UILabel>(FShowObj, strList[i]);
        }



        strList = new string[6] { string.Empty, 
                                  "Grid_Item_case/Item_case1/Item_Pic1", 
                                  "Grid_Item_case/Item_case2/Item_Pic2", 
                                  "Grid_Item_case/Item_case3/Item_Pic3", 
                                  "Grid_Item_case/Item_case4/Item_Pic4", 
                                  "Grid_Item_case/Item_case5/Item_Pic5" };

        m_Item_Pic1List = new UISprite[6];
        m_Item_BtnPic1List = new UIButton[6];
        for (int i = 1; i < m_Item_Pic1List.Length; i++)
        {
            m_Item_Pic1List[i] = g_Func.GetChildComponent<UISprite>(FShowObj, strList[i]);
            if (!(m_Item_Pic1List[i]))
                continue;

            // The click button sits on the same GameObject as the slot picture, so clicking the
            // picture opens that slot's item popup.
            m_Item_BtnPic1List[i] = g_Func.GetComponent<UIButton>(m_Item_Pic1List[i].gameObject);
            if (m_Item_BtnPic1List[i] == null)
                continue;

            m_Item_BtnPic1List[i].onClick.Clear();
            EventDelegate tEvent = new EventDelegate(this, "DoShowItemInfo");
            tEvent.parameters[0].value = i;
            m_Item_BtnPic1List[i].onClick.Add(tEvent);
        }


        // Kept so the Fresh methods can re-enable the grid after showing or hiding cases.
        m_Grid_Item_case = g_Func.GetChildComponent<UIGrid>(FShowObj, "Grid_Item_case");
    }

    /// <summary>
    /// Binds the bag selection panel: builds its 50 cells, then the close and confirm buttons and
    /// the price label.
    /// </summary>
    private void Link_SelectForm()
    {
        m_SelectItemForm = g_Func.GetChildComponent<UnityEngine.Transform>(FShowObj, "Select_Panel");
        // Cells are only built when the panel exists; CreateItemImage also checks this itself.
        if (m_SelectItemForm != null)
            CreateItemImage();

        m_Btn_CloseSelectForm = g_Func.GetChildComponent<UIButton>(FShowObj, "Select_Panel/Btn_CloseSelectForm");
        if (m_Btn_CloseSelectForm != null)
        {
            m_Btn_CloseSelectForm.onClick.Clear();
            m_Btn_CloseSelectForm.onClick.Add(new EventDelegate(this, "CloseSelectForm"));
        }

        m_Btn_DoConfirmItem = g_Func.GetChildComponent<UIButton>(FShowObj, "Select_Panel/Btn_DoConfirmItem");
        if (m_Btn_DoConfirmItem != null)
        {
            m_Btn_DoConfirmItem.onClick.Clear();
            m_Btn_DoConfirmItem.onClick.Add(new EventDelegate(this, "DoConfirmItem"));
        }

        m_Label_SetSell = g_Func.GetChildComponent<UILabel>(FShowObj, "Select_Panel/Input_Money/Label_SetSell");
        // The price label starts at "0", which DoConfirmItem rejects until a price is entered.
        m_Label_SetSell.SetLabelShow("0");
    }

    /// <summary>
    /// Builds the 50 bag cells of the selection panel from a single ItemGrid instance. Cell 1 is
    /// that instance and every later cell is a child copy of the cell before it. Each cell is named
    /// by its index, and OnItemDragBegin parses that name back into an index.
    /// </summary>
    private void CreateItemImage()
    {
        //----------------------------------------------------
        // 建立可以拖拉的按鍵
        //----------------------------------------------------
        UnityEngine.GameObject Load_Container = null;
        UnityEngine.GameObject tempbt1 = null;
        EventDelegate tempEvent;
        UIEventTrigger tempET = null;
        UnityEngine.GameObject itemgrid = null;

        if (m_SelectItemForm == null)
            return;

        UnityEngine.Transform tItems = g_Func.GetChildComponent<UnityEngine.Transform>(m_SelectItemForm.gameObject, "Items");
        if (tItems)
            Load_Container = tItems.gameObject;
        
        if (Load_Container && itemgrid == null)
        {
            // Drag start and end handlers are attached to the first instance, and each receives
            // the cell's GameObject.
            itemgrid = WL.InstanceGameObject("ItemGrid", Load_Container);
            tempET = itemgrid.GetComponent<UIEventTrigger>();
            if (tempET != null)
            {
                tempEvent = new EventDelegate(this, "onItemDragEnd");
                tempEvent.parameters[0] = new EventDelegate.Parameter(itemgrid, "gameObject");
                tempET.onDragEnd.Add(tempEvent);

                tempEvent = new EventDelegate(this, "OnItemDragBegin");
                tempEvent.parameters[0] = new EventDelegate.Parameter(itemgrid, "gameObject");
                tempET.onDragStart.Add(tempEvent);
            }
        }
        
        int iIdxCount = 0;
        int Y = 0, X = 0;

        UnityEngine.Vector2 tContentPos = m_GridStartPos;
        for (int i = 1; i <= 50; i++)
        {
            if (itemgrid && Load_Container)
            {
                if (i == 1)
                {
                    tempbt1 = itemgrid;
                }
                else
                {
                    tempbt1 = NGUITools.AddChild(Load_Container, tempbt1);
                }

                // Cells fill a column of five and then move one column right. For cell 7:
                // iIdxCount 7, Y = 6/5 = 1, X = 6%5 = 1, so the position is (-268+55, 172-55) =
                // (-213, 117).
                iIdxCount++;
                Y = (iIdxCount - 1) / 5;	// 目前一行有 5欄
                X = (iIdxCount - 1) % 5;	// 目前一行有 5欄

                tempbt1.transform.localPosition = new UnityEngine.Vector3(tContentPos.x + 55 * Y, tContentPos.y - 55 * X, 0);
                tempbt1.name = i.ToString();
                // Binds cell i to bag slot i of the VenderForm kind, so ItemImage[i] shows the
                // player's item in that slot.
                CTCY_EquipImage.HandleCreate(ref ItemImage[i], E_FormType.VenderForm, tempbt1, i,
                    E_Itemkind.Body, false, true);

                ItemImage[i].GroupedToggle.Set(false);
                // All cells share one toggle group, so at most one cell shows as selected at a
                // time.
                ItemImage[i].GroupedToggle.group = Game.Const.gFormConst.C_VenderForm_GroupNo;
                ItemImage[i].GroupedToggle.onChange.Clear();
                // When a cell's toggle turns off, OffCallClosePopInfo closes its popup.
                ItemImage[i].AddToggleChangeFunc(this, "OffCallClosePopInfo", true);

                tempET = tempbt1.GetComponent<UIEventTrigger>();
                if (tempET != null)
                {
                    tempET.onClick.Clear();
                    tempEvent = new EventDelegate(this, "DoSelectBodyItem");
                    // Clicking cell i calls DoSelectBodyItem(i).
                    tempEvent.parameters[0].value = i;
                    tempET.onClick.Add(tempEvent);
                }
            }
        }
    }

    /// <summary>
    /// Returns every slot to an empty state: visible, no picture, blank labels, and only the Sell
    /// button shown. Start or Cancel is chosen by whether the player is vending. OnAppearDo calls
    /// it before drawing; DoDisappear calls it on close when the player is not vending.
    /// </summary>
    private void Reset()
    {
        m_Label_StoreName.SetLabelShow("个人商店");

        for (int i = 1; i <= 5; i++)
        {
            m_Parent_Item_case[i].SetGOActive(true);

            SetSellPic(m_Item_Pic1List[i], 0);
            if (m_Item_BtnPic1List[i])
            {
                if (m_Item_Pic1List[i])
                {
                    // Copies the sprite name just set into the button's normal sprite so the
                    // button shows the same, now empty, picture.
                    m_Item_BtnPic1List[i].normalSprite = m_Item_Pic1List[i].spriteName;
                }
                else
                {
                    m_Item_BtnPic1List[i].normalSprite = string.Empty;
                }
            }

            m_Label_ItemName1List[i].SetLabelShow(string.Empty);

            m_Label_ItemDesc1List[i].SetLabelShow(string.Empty);

            m_Label_Price1List[i].SetLabelShow(string.Empty);

            m_Btn_Sell1List[i].SetGOActive(true);
            m_Btn_Modify1List[i].SetGOActive(false);
            m_Btn_Buy1List[i].SetGOActive(false);
        }


        if (mPlayer != null && mPlayer.isVender)
        {
            m_Btn_Startsell.SetGOActive(false);
            m_Btn_Cancelsell.SetGOActive(true);
        }
        else
        {
            m_Btn_Startsell.SetGOActive(true);
            m_Btn_Cancelsell.SetGOActive(false);
        }
    }

    /// <summary>
    /// Shows the item popup for slot iIdx. For the own stall it uses the bag image of the slot's
    /// stored bag index. For another player's stall it rebuilds ShowThingInfo from the slot index
    /// with the Vender kind. Indexes outside 1..5 and empty own slots do nothing.
    /// </summary>
    private void DoShowItemInfo(int iIdx)
    {
        if (mVenderManager == null)
            return;

        if (iIdx <= 0 || iIdx > 5)
            return;

        if (mVenderManager.miUserID == 0)//自己點的
        {
            COneShopItemInfo info = mVenderManager.GetShopItem(iIdx);
            if (info == null || info.wItemID == 0)
                return;

            CMainForm.Instance.ShowPopItemInfo(true, ItemImage[info.byThingIdx],
                E_PopInfoShowkind.VenderBody, true, true);
        }
        else//別人點的
        {
            // The shared image is reset before each use so data from the previous slot does not
            // carry over.
            ShowThingInfo.DoReset();
            ShowThingInfo.DoEquipImgInit(iIdx, E_Itemkind.Vender);
            CMainForm.Instance.ShowPopItemInfo(true, ShowThingInfo, E_PopInfoShowkind.VenderBody, true, true);
        }
    }

    //物品-----------------------------------------------------------start
    //擺攤物品圖
    private void SetSellPic(UISprite uipic, ushort wID)
    {
        // Sets a slot picture: item ID 0 clears both atlas and sprite, and any other ID loads the
        // item's picture at 1.5x scale. Either way the picture object ends up active.
        if (uipic == null)
            return;

        if (wID == 0)
        {
            uipic.atlas = null;
            uipic.spriteName = string.Empty;
        }
        else
        {
            ItemData.SetSkillPic(wID, uipic);

            if (uipic != null)
            {
                uipic.transform.localScale = UnityEngine.Vector3.one * 1.5f;    //X2+50%
            }
        }

        SetObjVisible(uipic.gameObject, true);
    }

    /// <summary>
    /// Only calls SetActive when the state actually changes.
    /// </summary>
    private void SetObjVisible(UnityEngine.GameObject tobj, bool bActive)
    {
        if (!tobj)
            return;

        if (tobj.activeSelf != bActive)
            tobj.SetActive(bActive);
    }

    //-----------------------------------------------------------物品end


    //外人購買物品外觀
    public void FreshOtherAllSellItem()
    {
        if (mVenderManager == null)
            return;

        string tInfo = string.Empty;
        CThing tempThing;
        int price = 0;
        // The name input is hidden, and the label shows the owner's stall name held by the
        // manager.
        m_Input_name.SetGOActive(false);
        m_Label_StoreName.SetLabelShow(mVenderManager.mBossVenderName);

        for (int i = 1; i <= 5; i++)
        {
            tempThing = mVenderManager.GetLookItem(i);
            price = tempThing.Price;
            if (tempThing.ID > 0)
            {
                m_Parent_Item_case[i].SetGOActive(true);
                SetSellPic(m_Item_Pic1List[i], tempThing.ID);

                if (m_Item_BtnPic1List[i])
                {
                    if (m_Item_Pic1List[i])
                    {
                        m_Item_BtnPic1List[i].normalSprite = m_Item_Pic1List[i].spriteName;
                    }
                    else
                    {
                        m_Item_BtnPic1List[i].normalSprite = string.Empty;
                    }
                }

                m_Label_ItemName1List[i].SetLabelShow(ItemData.GetName(tempThing.ID));

                tInfo = GetItemInfo(tempThing.ID);
                m_Label_ItemDesc1List[i].SetLabelShow(tInfo);

                // The label shows the slot's Price; AskBuy multiplies it by the quantity for the
                // total.
                m_Label_Price1List[i].SetLabelShow(price.ToString());

                m_Btn_Sell1List[i].SetGOActive(false);

                m_Btn_Modify1List[i].SetGOActive(false);

                m_Btn_Buy1List[i].SetGOActive(true);
            }
            else
            {
                m_Parent_Item_case[i].SetGOActive(false);
            }
        }

        m_Btn_Startsell.SetGOActive(false);

        m_Btn_Cancelsell.SetGOActive(false);

        if (m_Grid_Item_case)
        {
            // Enabling the grid again makes NGUI lay out the cases, some of which may have just
            // been hidden.
            m_Grid_Item_case.enabled = true;
        }
    }

    //本人擺攤物品外觀
    public void FreshAllSellItem()
    {
        if (mPlayer == null)
            return;
        
        if (mVenderManager == null)
            return;
       
        COneShopItemInfo tempInfo;
        string tInfo = string.Empty;

        // The name can only be typed while not vending.
        m_Input_name.SetGOActive(!mPlayer.isVender);

        if (!string.IsNullOrEmpty(mVenderManager.TempStallName))
        {
            m_Label_StoreName.SetLabelShow(mVenderManager.TempStallName);
        }

        for (int i = 1; i <= 5; i++)
        {
            m_Parent_Item_case[i].SetGOActive(true);

            m_Btn_Sell1List[i].SetGOActive(false);
            m_Btn_Modify1List[i].SetGOActive(false);
            m_Btn_Buy1List[i].SetGOActive(false);

            tempInfo = mVenderManager.GetShopItem(i);
            if (tempInfo == null)
                continue;
            
            SetSellPic(m_Item_Pic1List[i], tempInfo.wItemID);

            if (m_Item_BtnPic1List[i])
            {
                if (m_Item_Pic1List[i])
                {
                    m_Item_BtnPic1List[i].normalSprite = m_Item_Pic1List[i].spriteName;
                }
                else
                {
                    m_Item_BtnPic1List[i].normalSprite = string.Empty;
                }
            }

            if (tempInfo.wItemID > 0)
            {
                m_Label_ItemName1List[i].SetLabelShow(ItemData.GetName(tempInfo.wItemID));

                tInfo = GetItemInfo(tempInfo.wItemID);
                m_Label_ItemDesc1List[i].SetLabelShow(tInfo);

                // The price shown is the one stored by SetShopItem in DoConfirmItem.
                m_Label_Price1List[i].SetLabelShow(tempInfo.iPrice.ToString());

                //本人不可修改、不可購買
                if (!mPlayer.isVender)
                {
                    m_Btn_Modify1List[i].SetGOActive(true);
                }
            }
            else
            {
                m_Label_ItemName1List[i].SetLabelShow(string.Empty);

                m_Label_ItemDesc1List[i].SetLabelShow(string.Empty);

                m_Label_Price1List[i].SetLabelShow(string.Empty);

                //本人不須購買
                if (!mPlayer.isVender)
                {
                    m_Btn_Sell1List[i].SetGOActive(true);
                }
            }
        }

        if (m_Grid_Item_case)
        {
            m_Grid_Item_case.enabled = true;
        }
    }

    //稅收限制部分
    public void FreshTradeRuleInfo()
    {
        if (mPlayer == null)
            return;

        rTradeRules tmpData = WL.GameManager.GetTradeRuleData(E_TradeRuleKind.Interchangeable);
        uint remanValue = 0;
        uint finalValue = 0;

        //可购买金额
        if (tmpData.Expenditure == 0)
        {
            m_Lab_Gold2.SetLabelShow("无限制");
        }
        else
        {
            if (mPlayer.InterchangeableTradeRule.Expenditure < tmpData.Expenditure)
            {
                // Example: limit 1000 with 300 already spent shows 700; with 1200 spent the guard
                // skips this and 0 is shown.
                remanValue = tmpData.Expenditure - mPlayer.InterchangeableTradeRule.Expenditure;
            }

            m_Lab_Gold2.SetLabelShow(remanValue.ToString());
        }

        //可販賣金额
        if (tmpData.Income == 0)
        {
            m_Lab_Gold.SetLabelShow("无限制");
        }
        else
        {
            // The sell limit is first adjusted by the game manager, and the adjusted value is used
            // for the comparison below.
            tmpData.Income = WL.GameManager.GetRemainSellValue(tmpData.Income);

            // Counts income already earned plus the total price of everything in the stall draft.
            // Example: adjusted limit 5000, earned 1000, draft 1500 gives 2500 remaining.
            finalValue = mPlayer.InterchangeableTradeRule.Income + mVenderManager.GetTotalSellPrice(0);
            if (finalValue < tmpData.Income)
            {
                finalValue = tmpData.Income - finalValue;
            }
            else
            {
                finalValue = 0;
            }

            m_Lab_Gold.SetLabelShow(finalValue.ToString());
        }
    }

    /// <summary>
    /// Reacts only when a toggle turns off; turning on does not touch the popup.
    /// </summary>
    private void OffCallClosePopInfo(UIToggle cTog)
    {
        if (cTog.value == false)
        {
            if ((Game.Logic.UIHandle.MainForm) != null)
            {
                Game.Logic.UIHandle.MainForm.ClosePopInfoIfToggle(cTog);
            }
        }
    }

    /// <summary>
    /// Prepares a bag cell for dragging. The index comes from the cell's name, and the cell's drag
    /// control is started and remembered as OriItem. The dragged clone found by name has its
    /// background ring and quantity hidden and gets a UIPanel at depth 40010, so it draws above the
    /// other panels. Finally the drag control's UI collider is enabled.
    /// </summary>
    private void OnItemDragBegin(UnityEngine.GameObject go)
    {
        int tvalue;
        int.TryParse(go.name, out tvalue);

        if (ItemImage[tvalue].CtrlDragDrop)
        {
            ItemImage[tvalue].CtrlDragDrop.StartDragging();
            OriItem = ItemImage[tvalue].CtrlDragDrop;
        }

        // The dragged copy is looked up globally by the cell name plus "(Clone)".
        UnityEngine.GameObject mObjToDrag = UnityEngine.GameObject.Find(go.name + "(Clone)");
        if (mObjToDrag != null)
        {
            //道具圈圈關掉
            UnityEngine.Transform tChild = mObjToDrag.transform.Find("BigItemBg");
            if (tChild != null)
            {
                tChild.gameObject.SetGOActive(false);
            }

            //道具數量關掉
            tChild = mObjToDrag.transform.Find("quant");
            if (tChild != null)
            {
                tChild.gameObject.SetGOActive(false);
            }

            UIPanel mPanel = mObjToDrag.GetComponent<UIPanel>();
            if (mPanel == null)
            {
                mPanel = mObjToDrag.AddComponent<UIPanel>();
            }
            if (mPanel != null)
            {
                mPanel.depth = 40010;
            }
        }

        if (ItemImage[tvalue].CtrlDragDrop)
        {
            ItemImage[tvalue].CtrlDragDrop.EnableUIColl();
        }
    }

    /// <summary>
    /// Ends a drag. The drop target is whatever UI object is hovered at release. When that object
    /// has a CustomDragDropItem and a source was recorded, the drop is handed to the main item
    /// form's HandleDropItem. Every cell is redrawn afterwards, whether or not a drop happened.
    /// </summary>
    private void onItemDragEnd(UnityEngine.GameObject go)
    {
        CustomDragDropItem tempDD = null;
        Cplayer tempPlayer = WL.InGamePlayer;
        if (tempPlayer == null)
            return;

        UnityEngine.GameObject DropObj = UICamera.hoveredObject;

        if (DropObj == null)
            return;

        if (tempDD == null)
        {
            tempDD = DropObj.GetComponent<CustomDragDropItem>();
        }

        if (tempDD != null && OriItem != null)
        {
            UIHandle.UI_ItemForm.HandleDropItem(OriItem, tempDD, go);
        }

        UpdateAllItemImage();
    }

    /// <summary>
    /// Redraws all 50 bag cells so their state matches the main item form.
    /// </summary>
    public void UpdateAllItemImage()
    {
        if (ItemImage == null)
        {
            return;
        }

        for (int i = 1; i <= 50; i++)
        {
            UpdateItemImage(i);
        }
    }

    /// <summary>
    /// Copies the selection, lock and usage flags of the matching cell on the main item form into
    /// this panel's cell, then redraws it. Indexes outside 1..50 and missing cells are ignored.
    /// </summary>
    private void UpdateItemImage(int iIdx)
    {
        if (ItemImage == null)
        {
            return;
        }

        if (iIdx <= 0 || iIdx > 50)
        {
            return;
        }

        if (ItemImage[iIdx] == null)
        {
            return;
        }

        ItemImage[iIdx].SelectedKind = UIHandle.UI_ItemForm.ItemImage[iIdx].SelectedKind;
        ItemImage[iIdx].isStallInHome = UIHandle.UI_ItemForm.ItemImage[iIdx].isStallInHome;
        ItemImage[iIdx].isUseBone = UIHandle.UI_ItemForm.ItemImage[iIdx].isUseBone;
        ItemImage[iIdx].isLockKind = UIHandle.UI_ItemForm.ItemImage[iIdx].isLockKind;
        ItemImage[iIdx].isUsed = UIHandle.UI_ItemForm.ItemImage[iIdx].isUsed;
        ItemImage[iIdx].canDrag = UIHandle.UI_ItemForm.ItemImage[iIdx].canDrag;

        SetGridContents(iIdx);
    }

    // 設定物品顯示
    private void SetGridContents(int iIdx)
    {
        if (ItemImage == null)
        {
            return;
        }

        if (iIdx <= 0 || iIdx > 50)
        {
            return;
        }

        if (ItemImage[iIdx] == null)
        {
            return;
        }

        ItemImage[iIdx].DoCorrectShowItemPic();
        ItemImage[iIdx].DoCorrectSelectionPic();
        ItemImage[iIdx].DoCorrectBlueBGPic();
        ItemImage[iIdx].DoCorrectPinkLockShow();
        ItemImage[iIdx].DoCorrectBoxCollider();//解決 拍賣道具點到異常並無法刪除記數
        if (ItemImage[iIdx].ID == 0)
        {
            ItemImage[iIdx].Lab_Quant.SetLabelShow(string.Empty);
        }
        else
        {
            ItemImage[iIdx].Lab_Quant.SetLabelShow(ItemImage[iIdx].number.ToString());
        }
    }

    /// <summary>
    /// Turns the collider back on for cells 1..50 in order, and returns at the first cell that has
    /// no image or no collider, so later cells keep their current state.
    /// </summary>
    public void EnableItemColl()
    {
        for (int i = 1; i <= 50; i++)
        {
            if (ItemImage[i] == null || ItemImage[i].CtrlCollider == null)
            {
                return;
            }
            else
            {
                ItemImage[i].CtrlCollider.enabled = true;
            }
        }
    }

    /// <summary>
    /// Hides the selection, blue background and pink lock pictures of one cell.
    /// </summary>
    public void ItemBgSprClose(int iSIdx)
    {
        if (ItemImage == null || ItemImage[iSIdx] == null)
        {
            return;
        }

        ItemImage[iSIdx].DoSwitchSelectionShow(false);

        //BlueBigBGPic SelectKind改屬性
        ItemImage[iSIdx].BlueBigBGPic.SetGOActive(false);

        //PinkLockPic SelectKind改屬性
        ItemImage[iSIdx].PinkLockPic.SetGOActive(false);
        
    }

    public bool GetVisible()
    {
        return Visible;
    }

    //-----------------------------------------------------------道具資訊get
    private string GetItemInfo(ushort wItemID)
    {
        string tInfo = string.Empty;
        string tempStr = string.Empty;

        if (wItemID == 0)
        {
            return tInfo;
        }

        COneItemData tOneItem = Game.Data.DataMgrs.ItemData.GetOneItem((ushort)(wItemID));
        if (tOneItem.ID == 0)
        {
            return tInfo;
        }

        for (int i = 0; i <= 1; i++)
        {
            switch (tOneItem.Attribute[i])
            {
                case 25:
                    tempStr = "Hp";
                    break;
                case 26:
                    tempStr = "Sp";
                    break;
                case 207:
                    tempStr = "MaxHp";
                    break;
                case 208:
                    tempStr = "MaxSp";
                    break;
                case 210:
                    tempStr = "ATK";
                    break;
                case 211:
                    tempStr = "DEF";
                    break;
                case 215:
                    tempStr = "MATK";
                    break;
                case 216:
                    tempStr = "MDEF";
                    break;
                case 214:
                    tempStr = "SPD";
                    break;
                case 64:
                    tempStr = "友好度";
                    break;
                case 36:
                    tempStr = "经验值";
                    break;
                case 100:
                    tempStr = "抗射击力";
                    break;
                case 250:
                    continue;
                default:
                    tempStr = string.Empty;
                    break;
            }

            // The colon is added before the value checks, but a skipped value never reaches the
            // join below, so a label never appears on its own.
            if (tempStr != string.Empty)
            {
                tempStr = tempStr + ": ";
            }

            if (tOneItem.Value[i] == 0)
            {
                continue;
            }
            else if (tOneItem.Value[i] == 100)
            {
                continue;
            }
            else if (tOneItem.Value[i] - 100 > 0)
            {
                tempStr = tempStr + '+' + (tOneItem.Value[i] - 100);
            }
            else if (tOneItem.Value[i] - 100 < 0)
            {
                tempStr = tempStr + (tOneItem.Value[i] - 100);
            }

            // The percent sign is added only for this specific ability and attribute combination.
            if (tOneItem.SpecialAbility == 119 && tOneItem.Attribute[i] == 100)
            {
                tempStr = tempStr + '%';
            }

            //組前後字串
            if (tInfo == string.Empty)
            {
                tInfo = tempStr;
            }
            else
            {
                tInfo = tInfo + "，" + tempStr;
            }
        }

        return tInfo;
    }

    //-----------------------------------------------------------off
    #region 擺攤請求
    //---------------------------------------------------------OnOpenSetSellShopForm
    //開始販賣
    private void DoSetShop()
    {
        COneShopItemInfo tInfo;
        byte tCount = 0;
        string tSendStr1 = string.Empty;
        string tSendStr2 = string.Empty;

        if (mPlayer == null)
            return;

        if (mPlayer.mbyWaittingFight > 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("请先退出据点战", 1.5f);
            return;
        }
        if (WL.GameManager.PkManager.IsInPkQueue)
        {
            UIHandle.AC_shortMsgForm.showMsg("请先离开对战", 1.5f);
            return;
        }
        if (mPlayer.DupStatus.Status != 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("请先离开副本", 1.5f);
            return;
        }
        if (mPlayer.miCooperateFightIdx > 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("请先离开协力战", 1.5f);
            return;
        }

        if (mPlayer.War_Style != E_WarType.War_None)
        {
            UIHandle.AC_shortMsgForm.showMsg("战斗或观战中，不可摆摊", 1f);
            return;
        }

        if (mPlayer.isEnoughPlayTime == false)
        {
            UIHandle.AC_shortMsgForm.showMsg("游戏时间小於6小时，不可摆摊", 1f);
            return;
        }

        if (mPlayer.GetAttr(E_AttrKind.TrueLv) < C_LvLimit)
        {
            UIHandle.AC_shortMsgForm.showMsg("角色等级不到150级，不可摆摊", 1f);
            return;
        }
        else if ((Game.Data.DataMgrs.SceneData.FindLimitType(mPlayer.SceneNum) & 2) > 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("此场景不能摆摊", 1f);
            return;
        }
        else if (mPlayer.SceneNum == 12064 || mPlayer.SceneNum == 11073)
        {
            UIHandle.AC_shortMsgForm.showMsg("团P场，不可摆摊", 1f);
            return;
        }
        else if (gGameRuleFunc.IsDrifterScene(mPlayer.SceneNum))
        {
            UIHandle.AC_shortMsgForm.showMsg("本场景无法使用此功能", 1f);
            return;
        }
        else if (gGameRuleFunc.IsQGameScene(mPlayer.SceneNum))
        {
            UIHandle.AC_shortMsgForm.showMsg("本场景无法使用此功能", 1f);
            return;
        }
        else if (WL.GameManager != null && WL.GameManager.CastleManage != null && WL.GameManager.CastleManage.isRestricVender())
        {
            return;
        }

        if (mPlayer.isDoBathinHome == true)
        {
            UIHandle.AC_shortMsgForm.showMsg("洗澡中，无法摆摊", 1f);
            return;
        }

        if (mPlayer.SitHomeIdx > 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("使用家俱中，无法摆摊", 1f);
            return;
        }

        // 自動遙控器使用中不能執行的動作
        if (Game.Logic.Flags.AutoPlay.IsWorking)
        {
            UIHandle.AC_shortMsgForm.showMsg("自动遥控器使用中，无法执行这个动作", 1f);
            return;
        }

        if (mPlayer.isDoFishing == true)
        {
            UIHandle.AC_shortMsgForm.showMsg("钓鱼中，无法摆摊", 1f);
            return;
        }

        if (mPlayer.isAutoGather == true)
        {
            UIHandle.AC_shortMsgForm.showMsg("自动采集中，无法摆摊", 1f);
            return;
        }
        if (mPlayer.TeamStatus != Game.Type.Role.E_TeamStatus.None)
        {
            UIHandle.AC_shortMsgForm.showMsg("组队中不能摆摊", 1f);
            return;
        }

        if (mPlayer.isVender == true || mPlayer.isStallPet == true || mPlayer.isStallUtensil == true)
        {
            UIHandle.AC_shortMsgForm.showMsg("你无法一次摆两种以上的摊位", 1f);
            return;
        }

        if (mPlayer.isRiding == true)
        {
            UIHandle.AC_shortMsgForm.showMsg("骑乘中，取消动作", 1f);
            return;
        }

        if (mPlayer.isTrafficTool != 0 || mPlayer.UseTraOrg == true)
        {
            UIHandle.AC_shortMsgForm.showMsg("交通工具请先收起来才可以摆摊！", 1f);
            return;
        }

        if (mPlayer.byTraOrgIdx > 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("请先离开大型交通工具才可摆摊", 1f);
            return;
        }

        // The stall name is read from the store-name label's text, not from the input control.
        if (m_Label_StoreName)
        {
            tSendStr2 = m_Label_StoreName.text;
        }

        if (tSendStr2 == string.Empty)
        {
            UIHandle.AC_shortMsgForm.showMsg("请输入店名", 1f);
            return;
        }
        else if (!gGameRuleFunc.IsValidStr(tSendStr2))
        {
            UIHandle.AC_shortMsgForm.showMsg("请勿使用不合法的字眼", 1f);
            return;
        }

        //限制變身者無法摆摊
        if (mPlayer.IsChangeStus == 1)
        {
            UIHandle.AC_shortMsgForm.showMsg("变身中，不可摆摊", 1f);
            return;
        }

        if (!CheckCanKeepStall())
            return;

        if (mVenderManager != null)
        {
            mVenderManager.TempStallName = tSendStr2;
            mVenderManager.TempStallKind = 1;   //系統攤位

            for (int i = 1; i <= 5; i++)
            {
                tInfo = mVenderManager.GetShopItem(i);
                if (tInfo == null)
                    continue;
                
                // Only slots holding both an item and a bag index go into the message, each as a
                // byte bag index followed by an int price.
                if (tInfo.wItemID > 0 && tInfo.byThingIdx > 0)
                {
                    tCount++;
                    tSendStr1 = tSendStr1 + CBaseConnect.ByteToChar(tInfo.byThingIdx) + CBaseConnect.IntToChar(tInfo.iPrice);
                }
            }

            tSendStr2 = GTransWordsFunc.Unicode_StrToChar(tSendStr2);
            // Payload layout: byte length of the converted name, the converted name, byte stall
            // kind, then the slot entries. The length is taken after conversion, so it counts the
            // converted characters.
            tSendStr1 = CBaseConnect.ByteToChar((byte)tSendStr2.Length) + tSendStr2 + CBaseConnect.ByteToChar(mVenderManager.TempStallKind) + tSendStr1;
            WL.GameManager.FConnect.SedMessage(23, 30, tSendStr1);

            m_Btn_Startsell.SetGOActive(false);

            m_Btn_Cancelsell.SetGOActive(true);

            // All per-slot buttons are hidden once the request is sent, so the draft cannot be
            // edited while the stall is up.
            for (int i = 1; i <= 5; i++)
            {
                m_Btn_Sell1List[i].SetGOActive(false);
                m_Btn_Modify1List[i].SetGOActive(false);
                m_Btn_Buy1List[i].SetGOActive(false);
            }
        }
    }

    //---------------------------------------------------------OnConfirmKeepShop
    //檢查是否能夠完成所擺攤商品
    private bool CheckCanKeepStall()
    {
        bool tFlg = false;
        Byte tCount = 0;
        COneShopItemInfo tInfo;
        String tName = string.Empty;

        if (mVenderManager != null)
        {
            for (int i = 1; i <= 5; i++)
            {
                tInfo = mVenderManager.GetShopItem(i);
                if (tInfo != null)
                {
                    if (tInfo.wItemID == 0)
                    {
                        continue;
                    }

                    if (tInfo.byThingIdx == 0 || tInfo.byThingIdx > 50)
                    {
                        continue;
                    }

                    // The bag may have changed since the slot was set, so the cell is checked
                    // again here.
                    if (mPlayer.Thing[tInfo.byThingIdx].ID == 0)
                    {
                        return tFlg;
                    }
                    if (mPlayer.Thing[tInfo.byThingIdx].Quant == 0)
                    {
                        return tFlg;
                    }

                    if (tInfo.iPrice == 0)
                    {
                        UIHandle.AC_shortMsgForm.showMsg("物品价格不可以为零", 1f);
                        return tFlg;
                    }
                    if (tInfo.iPrice < 0)
                    {
                        UIHandle.AC_shortMsgForm.showMsg("物品价格不可以小于零", 1f);
                        return tFlg;
                    }

                    tCount++;
                }
            }
        }

        // A draft with no sellable slot fails without a message.
        if (tCount == 0)
        {
            return tFlg;
        }

        if (m_Label_StoreName)
        {
            tName = m_Label_StoreName.text;
        }

        if (tName == string.Empty)
        {
            UIHandle.AC_shortMsgForm.showMsg("请输入店名", 1f);
            return tFlg;
        }
        else if (!gGameRuleFunc.IsValidStr(tName))
        {
            UIHandle.AC_shortMsgForm.showMsg("请勿使用不合法的字眼", 1f);
            return tFlg;
        }
        else if (GTransWordsFunc.GetLength(tName) > 14)
        {
            UIHandle.AC_shortMsgForm.showMsg("店名长度过长", 2f);
            return tFlg;
        }

        tFlg = true;
        return tFlg;
    }
    #endregion

    #region 收摊请求
    //---------------------------------------------------------OnCancelKeepShop
    private void DoUnSetShop()
    {
        if (mPlayer == null)
            return;

        if (!mPlayer.isVender)
            return;

        WL.GameManager.FConnect.SedMessage(23, 31, string.Empty);

        if (m_Label_StoreName)
        {
            mVenderManager.TempStallName = m_Label_StoreName.text;
        }
        mVenderManager.TempStallKind = 1;   //系統攤位

        DoDisappear();
    }
    #endregion

    //選擇貨物格
    private void DoChooseItem(int iIdx)
    {
        if (iIdx <= 0 || iIdx > 5)
            return;

        m_bySellGridIdx = (Byte)iIdx;

        OpenSelectForm();
        m_Label_SetSell.SetLabelShow("0");
    }

    //進入修改道具
    private void DoMidify(int iIdx)
    {
        if (iIdx <= 0 || iIdx > 5)
            return;

        m_bySellGridIdx = (Byte)iIdx;

        OpenSelectForm();
        m_Label_SetSell.SetLabelShow("0");

        COneShopItemInfo tInfo = mVenderManager.GetShopItem(m_bySellGridIdx);
        if (tInfo != null)
        {
            if (tInfo.wItemID > 0)
            {
                ItemImage[tInfo.byThingIdx].DoSwitchSelectionShow(true);

                m_Label_SetSell.SetLabelShow(tInfo.iPrice.ToString());

                m_byThingIdx = tInfo.byThingIdx;
            }
        }
    }

    #region 购买物对话框
    //試著詢問購入
    private void AskBuy(int iIdx)
    {
        if (mVenderManager == null)
            return;

        if (mVenderManager.miUserID <= 0)
            return;

        if (iIdx <= 0 || iIdx > 5)
            return;
        m_bySellGridIdx = (byte)iIdx;

        CThing tThing = mVenderManager.GetLookItem(iIdx);
        // The whole quantity in the slot is offered, so an empty slot or a zero quantity is
        // ignored.
        if ((tThing.ID == 0) || (tThing.Quant == 0))
            return;

        string tInfo = string.Format("购买{0}{1}个\n需要{2}金币，是否确定？",
            ItemData.GetName(tThing.ID),
            tThing.Quant,
            tThing.Quant * tThing.Price);
        UIHandle.WarningMsgForm.showMsg(new Action(DoBuy), Game.Utility.g_Func.DoNothing(), tInfo);
    }
    #endregion

    //確認購買
    private void DoBuy()
    {
        string SendMsg = string.Empty;

        if (mPlayer == null)
            return;

        if (mPlayer.GetAttr(E_AttrKind.TrueLv) < C_LvLimit)
        {
            UIHandle.AC_shortMsgForm.showMsg("角色等级不到150，不可购买", 1f);
            return;
        }

        if (mVenderManager == null)
            return;

        if (mVenderManager.miUserID <= 0)
            return;

        if (m_bySellGridIdx <= 0 || m_bySellGridIdx > 5)
            return;

        CThing tThing = mVenderManager.GetLookItem(m_bySellGridIdx);
        if (tThing == null)
            return;

        if (tThing.ID == 0)
            return;

        if (tThing.Quant == 0)
            return;

        if (tThing.Price <= 0)
            return;

        int tempCount = WL.GameManager.ThingManage.GetEmptyGridCount();

        if (tempCount <= 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("物品栏已满", 1f);
            return;
        }

        if (tThing.Price * tThing.Quant > mPlayer.Gold)
        {
            UIHandle.AC_shortMsgForm.showMsg("身上金钱不足够", 1f);
            return;
        }

        rTradeRules tmpData = WL.GameManager.GetTradeRuleData(E_TradeRuleKind.Interchangeable);

        if (tmpData.Expenditure > 0)
        {
            // Example: price 200 x 3 = 600 with 9500 already spent and a limit of 10000 gives
            // 10100, so the purchase is refused.
            if (((tThing.Price * tThing.Quant) + mPlayer.InterchangeableTradeRule.Expenditure) > tmpData.Expenditure)
            {
                UIHandle.AC_shortMsgForm.showMsg("无法购买此价格商品", 1f);
                return;
            }
        }

        // Payload: int seller id, byte item index, byte quantity, word item ID, dword serial
        // number.
        SendMsg = CBaseConnect.IntToChar(mVenderManager.miUserID) +
                  CBaseConnect.ByteToChar(tThing.ItemIdx) +
                  CBaseConnect.ByteToChar(tThing.Quant) +
                  CBaseConnect.WordToChar(tThing.ID) +
                  CBaseConnect.DWordToChar(tThing.SerialNo);
        WL.GameManager.FConnect.SedMessage(23, 33,
                                    SendMsg);

        DoDisappear();
    }

    #region 物品使用
    //---------------------------------------------------------OnEnterSellForm
    private void OpenSelectForm()
    {
        if (mPlayer != null)
        {
            if (mPlayer.isVender == true || mPlayer.isStallPet == true || mPlayer.isStallUtensil == true)
            {
                return;
            }
        }

        m_SelectItemForm.SetGOActive(true);

        UpdateAllItemImage();

        FreshTradeRuleInfo();
    }

    //---------------------------------------------------------CancelSellFormfunctions
    private void CloseSelectForm()
    {
        if (CMainForm.Instance != null)
        {
            CMainForm.Instance.PopInfoClose();
        }

        m_bySellGridIdx = 0;
        m_byThingIdx = 0;
        m_Label_SetSell.SetLabelShow("0");

        m_SelectItemForm.SetGOActive(false);
    }

    // 選擇要賣身上哪個的那個格子  並暫存格子號碼到m_byThingIdx
    private void DoSelectBodyItem(int iThingGridIdx)
    {
        if (m_bySellGridIdx == 0 || m_bySellGridIdx > 5)
            return;

        if (iThingGridIdx <= 0 || iThingGridIdx > 50)
            return;

        if (ItemImage == null)
            return;

        if (ItemImage[iThingGridIdx] == null)
            return;

        //固定物品位置  暫先1~25
        bool isTopArea = iThingGridIdx <= 25;

        CMainForm.Instance.ShowPopItemInfo(true, ItemImage[iThingGridIdx],
            E_PopInfoShowkind.VenderBody, isTopArea, true);

        if (mPlayer == null)
            return;

        if (mPlayer.Thing[iThingGridIdx].ID == 0)
        {
            return;
        }
        if (mPlayer.Thing[iThingGridIdx].Quant == 0)
        {
            return;
        }
        if (mPlayer.isVender || mPlayer.isStallPet || mPlayer.isStallUtensil)
        {
            return;
        }

        // Lock states other than 0 and 4 stop the selection without a message.
        int tempbyThingIdxLockState = WL.GameManager.ThingManage.IsClientLockCheck(iThingGridIdx, true, 0);

        //檢查有沒有上鎖的狀態
        if (tempbyThingIdxLockState != 0 &&
            tempbyThingIdxLockState != 4)
            return;
        //判斷裝備使用狀態
        if (!WL.GameManager.ThingManage.ThingIsIdle(iThingGridIdx))
        {
            UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 1f);
            return;
        }

        // Results 1 and 255 refuse with different messages; any other result lets the item through
        // to the checks below.
        switch (Game.Data.DataMgrs.ItemData.IsCanPutInItemStall(mPlayer.Thing[iThingGridIdx].ID))
        {
            case 1:
                UIHandle.AC_shortMsgForm.showMsg("此物品不得转让", 1f);
                return;
            case 255:
                UIHandle.AC_shortMsgForm.showMsg("物品摊位不得贩售此物品", 1f);
                return;
        }

        // Items with any of these upgrade or attachment values set cannot be put on sale.
        if (mPlayer.Thing[iThingGridIdx].BeatLv != 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("此物品不得转让", 2f);
            return;
        }
        if (mPlayer.Thing[iThingGridIdx].Modeling > 0)//物品造型不能上架
        {
            UIHandle.AC_shortMsgForm.showMsg("此物品不得转让", 1f);
            return;            
        }

        if (mPlayer.Thing[iThingGridIdx].MagicSparId != 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("此物品不得转让", 1f);
            return;
        }
        if (mPlayer.Thing[iThingGridIdx].SaddleBeatLv != 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("此物品不得转让", 2f);
            return;
        }
        if (mPlayer.Thing[iThingGridIdx].EnhanceLv != 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("此物品不得转让", 2f);
            return;
        }

        m_byThingIdx = (Byte)iThingGridIdx;
    }

    //確認消耗品
    private void DoConfirmItem()
    {
        int tPrice = 0;

        if (m_bySellGridIdx == 0 || m_bySellGridIdx > 5)
            return;

        if (mPlayer == null)
            return;

        if (mVenderManager == null)
            return;

        if (mPlayer.isVender || mPlayer.isStallPet || mPlayer.isStallUtensil)
            return;

        if (m_byThingIdx == 0 || m_byThingIdx > 50)
        {
            m_byThingIdx = 0;
            UIHandle.AC_shortMsgForm.showMsg("请选择想贩卖的物品", 1f);
            return;
        }

        if (mPlayer.Thing[m_byThingIdx].ID == 0)
        {
            m_byThingIdx = 0;
            return;
        }

        if (m_Label_SetSell)
        {
            int.TryParse(m_Label_SetSell.text, out tPrice);
        }

        if (tPrice == 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("物品价格不可以为零", 1f);
            return;
        }
        else if (tPrice < 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("物品价格不可以小于零", 1f);
            return;
        }

        rTradeRules tmpData = WL.GameManager.GetTradeRuleData(E_TradeRuleKind.Interchangeable);

        if (tmpData.Income > 0)
        {
            // Sell-limit check, using the same adjusted limit as FreshTradeRuleInfo. Example:
            // limit 5000, earned 2000, manager total 2500, new price 600 gives 5100, so the price
            // is refused.
            tmpData.Income = WL.GameManager.GetRemainSellValue(tmpData.Income);

            // The manager total is requested with the slot index being set, then the new price is
            // added.
            uint tcheckSellPrice = mVenderManager.GetTotalSellPrice(m_bySellGridIdx) + (uint)tPrice;
            if ((mPlayer.InterchangeableTradeRule.Income + tcheckSellPrice) > tmpData.Income)
            {
                UIHandle.AC_shortMsgForm.showMsg("无法上架此价格商品", 1f);
                return;
            }
        }

        // Both indexes are used here before CloseSelectForm sets them to 0.
        mVenderManager.SetShopItem(m_bySellGridIdx, m_byThingIdx, tPrice);

        // 下面兩個順序不能換
        FreshAllSellItem();
        CloseSelectForm();
    }
    #endregion
}
