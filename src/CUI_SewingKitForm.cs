/*
 * Runs a form for combining two bag items. The player opens it by using one of two kit items from
 * the bag. Slot 1 takes the modeling item and slot 2 takes the numerical item. Slot 3 previews the
 * result: the numerical item's stats carrying the modeling item's appearance. SetFormTypeThenOpen
 * picks the mode and marks the kit's bag cell. SetSewingKitItem validates each drop and copies the
 * bag item into SewingThing, and ClearSewingItem undoes a slot. OnConfirmDo leads to DoSewing,
 * which sends the bag indices and sets m_bIsSend, so most entry points do nothing until RevResult
 * applies the reply and resets the form.
 */
using System;
using UnityEngine;
using Game.Type;
using Game.Type.Thing;
using Game.Connect;
using Game.Logic;
using Game.Data;
using Game.Utility;


public class CUI_SewingKitForm : CUI_ItemGridForm
{
    #region 属性

    /// <summary>
    /// Shortcut to the in-game player whose Thing array holds the bag items. Bag indices used
    /// throughout this form run from 1 to 50.
    /// </summary>
    Cplayer Player
    {
        get { return WL.InGamePlayer; }
    }

    public override string MyObjName
    {
        get { return "Form_SewingKit"; }
    }

    /// <summary>
    /// Gives the base grid class the player's bag array, or null when there is no in-game player
    /// yet.
    /// </summary>
    protected override CBaseThing[] FRefThingAry
    {
        get
        {
            if (WL.InGamePlayer != null)
                return WL.InGamePlayer.Thing;
            else
                return null;
        }
    }



    #endregion


    #region 变量

    //为了不必了修改原来的道具栏，设定第二栏位置
    private const float C_SewingGridStartX = 207.5f;
    /// <summary>
    /// Slot i sits at y = C_SewingGridStartY - C_Grid_YGap * (i - 1). That puts slot 1 at y 101,
    /// slot 2 at y 23.5 and slot 3 at y -54, all at x 207.5.
    /// </summary>
    private const float C_SewingGridStartY = 101f;
    //一格高度
    private const float C_Grid_YGap = 77.5f;

    /// <summary>
    /// Sprites of slots 1 to 3, indexed by slot number. Element 0 is never filled, so slot numbers
    /// can be used directly as indices.
    /// </summary>
    UISprite[] ItemSprs = new UISprite[4];
    /// <summary>
    /// Bag index last put into slot 1 or 2. DoSettingSewingAsk reads it after the confirmation
    /// dialog, and OnConfirmDo reads it. A value of 0 means none.
    /// </summary>
    int[] m_iaTempIdx = new int[4];


    #endregion




    #region 控件汇总

    GameObject Go_Active;
    GameObject Go_ItemSample;


    UIButton Btn_Confirm;
    UIButton Btn_XClose;

    UILabel Lab_NumericalItem;
    UILabel Lab_ModelingItem;


    /// <summary>
    /// Start position of the shared bag grid inside this form, read by the base grid-building code.
    /// </summary>
    public override float C_GridStartX
    {
        get { return -367f; }
    }

    public override float C_GridStartY
    {
        get { return 130f; }
    }

    /// <summary>
    /// Drag/drop and info images for slots 1 to 3. Each one is bound in ModelingItems_CreateDo to
    /// the matching SewingThing entry; index 0 is unused.
    /// </summary>
    CTCY_EquipImage[] SewingThingItemImage;
    /// <summary>
    /// Per-slot item copies shown in the slots. They are created as ScriptableObjects, so OnDestroy
    /// must release them through g_Func.gDeleteThings.
    /// </summary>
    CThing[] SewingThing;

    #endregion


    /// <summary>
    /// Selects which validation rules SetSewingKitItem applies and which kit item OnConfirmDo
    /// names. With None, every drop is rejected and confirm does nothing.
    /// </summary>
    E_SewingKitFormType UseMode = E_SewingKitFormType.None;
    //reset on show
    bool m_bIsSend;
    /// <summary>
    /// Bag index of the kit item that opened the form; its cell is marked with SelectedKind 15. A
    /// value of 0 means none.
    /// </summary>
    int m_iUseIdx;
    /// <summary>
    /// Bag indices currently placed in the numerical slot (2) and the modeling slot (1). A value of
    /// 0 means the slot is empty. Both are sent to the server as single bytes.
    /// </summary>
    int m_iNumericalItemIdx;
    int m_iModelingItemIdx;



    /// <summary>
    /// LinkAllObjs must run first, because both create steps use Go_Active and Go_ItemSample found
    /// by it.
    /// </summary>
    public override void OnCreateDo()
    {
        LinkAllObjs();
        ModelingItems_CreateDo();
        ItemFormItems_CreateDo();
    }

    /// <summary>
    /// Destroys the three slot images, then frees the SewingThing copies, before the base class
    /// tears down the rest of the form.
    /// </summary>
    public override void OnDestroy()
    {
        if (SewingThingItemImage != null)
        {
            for (int i = 0; i < SewingThingItemImage.Length; i++)
            {
                g_Func.DestroyAndGC(SewingThingItemImage[i], false, false, false);
            }
            SewingThingItemImage = null;
        }
        g_Func.gDeleteThings(SewingThing);
        SewingThing = null;

        base.OnDestroy();
    }

    /// <summary>
    /// Re-applies the slot captions for the current mode and forgets any pending slot indices. It
    /// then asks the item form to redraw, so the SelectedKind marks set by this form show up.
    /// </summary>
    public override void OnShowStateChange()
    {
        if (UseMode == E_SewingKitFormType.Hussif)
        {
            if (Lab_ModelingItem != null)
            {
                Lab_ModelingItem.text = "造型装备";
            }

            if (Lab_NumericalItem != null)
            {
                Lab_NumericalItem.text = "数值装备";
            }
        }
        else if (UseMode == E_SewingKitFormType.Weapon)
        {
            if (Lab_ModelingItem != null)
            {
                Lab_ModelingItem.text = "造型武器";
            }

            if (Lab_NumericalItem != null)
            {
                Lab_NumericalItem.text = "数值武器";
            }
        }

        for (int i = 1; i < 3; i++)
        {
            m_iaTempIdx[i] = 0;
        }

        UIHandle.UI_ItemForm.UpdateItemImage();
        return;
    }

    #region 出现

    public override void Appear()
    {
        base.Appear();
    }
    #endregion

    /// <summary>
    /// Closes any item info popup. If no request is pending, Init also empties the slots and
    /// releases the kit cell. A pending send keeps all of that state until RevResult.
    /// </summary>
    public override void Disappear()
    {
        base.Disappear();
        if (UIHandle.MainForm != null)
        {
            UIHandle.MainForm.ShowPopItemInfo(false, null, E_PopInfoShowkind.None, true, true);
        }

        if (!m_bIsSend)
        {
            Init();
        }
    }

    #region   物品栏格子的创建和事件绑定

    /// <summary>
    /// Builds the bag grid through the base class and passes FirstItemGridInitDelg as the callback
    /// that binds click and drag events on the grid cell.
    /// </summary>
    void ItemFormItems_CreateDo()
    {
        DoCreateGrids(Go_Active,
                      new ProcOfVoid(FirstItemGridInitDelg),
                      E_FormType.SewingKit,
                      E_Itemkind.Body,
                      0f,
                      0f,
                      10,
                      5,
                      false,
                      true,
                      1f,
                      1f);
    }

    #endregion



    #region 造型物品和数值物品的创建及事件绑定


    /// <summary>
    /// Builds slots 1 to 3 from the one Go_ItemSample object. Slot 1 reuses the sample itself, and
    /// slots 2 and 3 are clones added under Go_Active. Each slot object is named after its number,
    /// which the click and drag handlers later parse back into a slot index.
    /// </summary>
    void ModelingItems_CreateDo()
    {
        SewingThingItemImage = new CTCY_EquipImage[4];
        SewingThing = new CThing[4];

        GameObject obj = null;
        for (int i = 1; i <= 3; i++)
        {
            CTCY_EquipImage.HandleCreate(ref SewingThingItemImage[i], i, E_Itemkind.SewingItem);
            if (SewingThing[i] == null)
            {
                SewingThing[i] = ScriptableObject.CreateInstance<CThing>();
            }

            if (i == 1)
            {
                obj = Go_ItemSample;
                // Events are bound on the sample here, at i == 1, before slots 2 and 3 are cloned
                // from it.
                FirstSewingGridInitDelg();
            }
            else
            {
                obj = NGUITools.AddChild(Go_Active, Go_ItemSample);
            }

            obj.name = i.ToString();
            obj.transform.localPosition = new Vector3(C_SewingGridStartX, C_SewingGridStartY - C_Grid_YGap * (i - 1), 0);

            ItemSprs[i] = obj.GetComponent<UISprite>();

            BoxCollider c = obj.GetComponent<BoxCollider>();
            if (c != null)
            {
                // The collider is a 36 by 36 box centered at (15, -15), so the clickable area is
                // offset from the object's origin.
                c.center = new Vector3(15, -15, 0);
                c.size = new Vector3(36, 36, 1);
            }

            SewingThingItemImage[i].CtrlDragDrop = obj.GetComponent<CustomDragDropItem>();
            if (SewingThingItemImage[i].CtrlDragDrop == null)
            {
                SewingThingItemImage[i].CtrlDragDrop = obj.AddComponent<CustomDragDropItem>();

            }
            // Dragging a slot moves a clone and leaves the slot object in place. The item info
            // tells the drop target that the drag came from slot i of the SewingKit form.
            SewingThingItemImage[i].CtrlDragDrop.cloneOnDrag = true;
            SewingThingItemImage[i].CtrlDragDrop.SetItemInfo(i, SewingThingItemImage[i], E_FormType.SewingKit);

            SewingThingItemImage[i].SetReferenceThing(SewingThing[i]);

            m_iaTempIdx[i] = 0;
        }
    }
    /// <summary>
    /// Looks up the controls under Go_SetActive by child name; any control that is missing stays
    /// null and is skipped. Close is wired to Disappear and Confirm to OnConfirmDo, with each
    /// handler named by a string.
    /// </summary>
    void LinkAllObjs()
    {
        if (!FShowObj)
        {
            return;
        }
        Transform t;
        t = FShowObj.transform.Find("Go_SetActive");
        if (t != null)
        {
            Go_Active = t.gameObject;

            t = Go_Active.transform.Find("Btn_Close");
            if (t != null)
            {
                Btn_XClose = t.GetComponent<UIButton>();
                if (Btn_XClose != null)
                {
                    Btn_XClose.onClick.Add(new EventDelegate(this, "Disappear"));
                }
            }

            t = Go_Active.transform.Find("Label_ModelingItem");
            if (t != null)
            {
                Lab_ModelingItem = t.GetComponent<UILabel>();
            }

            t = Go_Active.transform.Find("Label_NumericalItem");
            if (t != null)
            {
                Lab_NumericalItem = t.GetComponent<UILabel>();
            }

            t = Go_Active.transform.Find("Btn_Confirm");
            if (t != null)
            {
                Btn_Confirm = t.GetComponent<UIButton>();
                if (Btn_Confirm != null)
                {
                    Btn_Confirm.onClick.Add(new EventDelegate(this, "OnConfirmDo"));
                }
            }

            t = Go_Active.transform.Find("ItemSample");
            if (t != null)
            {
                Go_ItemSample = t.gameObject;
            }
        }
    }
    /// <summary>
    /// 从物品栏装入缝制套件
    /// </summary>
    /// <param name="ItemIdx"></param>
    /// <param name="SewingIdx">1造型，2数值</param>
    public void DropToSewingKitForm(int ItemIdx, int SewingIdx)
    {
        if (m_bIsSend)
        {
            return;
        }

        if (SewingIdx == 1)
        {
            SetSewingKitItem(ItemIdx, SewingIdx, true);
        }
        else
        {
            SetSewingKitItem(ItemIdx, SewingIdx, false);
        }
    }


    /// <summary>
    /// 设定缝制套件栏位的物品
    /// </summary>
    /// <param name="iItemIdx">物品栏位索引</param>
    /// <param name="iSewingSetIdx">缝制套件栏位索引</param>
    void SetSewingKitItem(int iItemIdx, int iSewingSetIdx, bool bAskSetOrNot = false)
    {
        if (m_bIsSend)
        {
            return;
        }
        COneItemData ItemData = DataMgrs.ItemData.GetOneItem(Player.Thing[iItemIdx].ID);

        int FormId = 0;
        string strFailMsg = string.Empty;

        if (iSewingSetIdx <= 0 || iSewingSetIdx > 2)
        {
            return;
        }

        if (iItemIdx <= 0 || iItemIdx > 50)
        {
            return;
        }


        // The target slot is emptied before any check. A rejected drop therefore still leaves that
        // slot empty, and an empty source cell simply clears it.
        ClearSewingItem(iSewingSetIdx);//缝制套箱子各格子物品先清空

        if (Player.Thing[iItemIdx].ID == 0)//原栏位没有物品，清空就好
        {
            return;
        }

        //缝制套箱,装备类别,装备部位,等级判断
        if (UseMode == E_SewingKitFormType.Hussif)
        {
            // Kit ID 34167 mode accepts FitType 1, 2, 4 or 5 unless the item is a marry item or an
            // equip bag. It also accepts FitType 6 when GetKind returns 16, and rejects every
            // other FitType.
            FormId = 34167;
            strFailMsg = "此物品无法使用" + DataMgrs.ItemData.GetName(FormId);
            if (ItemData.FitType == 1 ||
                ItemData.FitType == 2 ||
                ItemData.FitType == 4 ||
                ItemData.FitType == 5)
            {
                if (DataMgrs.ItemData.IsMarryThing(ItemData.ID))
                {
                    UIHandle.AC_shortMsgForm.showMsg("此物品无法使用");
                    return;
                }

                if (DataMgrs.ItemData.IsEquipBag(ItemData.ID))
                {
                    UIHandle.AC_shortMsgForm.showMsg(strFailMsg);
                    return;
                }
            }
            else if (ItemData.FitType == 6 && DataMgrs.ItemData.GetKind(ItemData.ID) == 16)
            {
                //胸饰(徽章没有镶嵌功能)才可使用
            }
            else
            {
                //不可缝制
                UIHandle.AC_shortMsgForm.showMsg(strFailMsg);
                return;
            }
        }
        else if (UseMode == E_SewingKitFormType.Weapon)
        {
            // Kit ID 34170 mode accepts only FitType 3 items whose Kind is not 11, and still
            // rejects marry items and equip bags.
            FormId = 34170;
            strFailMsg = "此物品无法使用" + DataMgrs.ItemData.GetName(FormId);
            if (ItemData.FitType != 3)
            {
                UIHandle.AC_shortMsgForm.showMsg(strFailMsg);
                return;
            }

            if (ItemData.Kind == 11)
            {
                UIHandle.AC_shortMsgForm.showMsg(strFailMsg);
                return;
            }

            // Items 18071 and 18089 may only go into slot 1.
            if (iSewingSetIdx == 2)
            {
                if (ItemData.ID == 18071 || ItemData.ID == 18089) //18071 18089东风谷专用武器
                {
                    strFailMsg = ItemData.Name.ToString() + "不可放入数值栏位!";
                    UIHandle.AC_shortMsgForm.showMsg(strFailMsg);
                    return;
                }
            }


            // The new item must share Kind with the item already in slot 1. The exception is when
            // slot 1 holds 18071 or 18089: then any Kind except 4 and 11 is accepted.
            if (m_iModelingItemIdx != 0)
            {
                if (Player.Thing[m_iModelingItemIdx].ID == 18071 || Player.Thing[m_iModelingItemIdx].ID == 18089)
                {
                    if (ItemData.Kind == 4 || ItemData.Kind == 11)
                    {
                        UIHandle.AC_shortMsgForm.showMsg("非同类型物品,无法搭配");
                        return;
                    }
                }
                else
                {
                    COneItemData OneItemData = DataMgrs.ItemData.GetOneItem(Player.Thing[m_iModelingItemIdx].ID);
                    if (ItemData.Kind != OneItemData.Kind)
                    {
                        UIHandle.AC_shortMsgForm.showMsg("非同类型物品,无法搭配");
                        return;
                    }
                }
            }

            // The same pairing rule, checked against slot 2. When the new item is 18071 or 18089,
            // the slot 2 item's Kind must not be 4 or 11; otherwise the Kinds must be equal.
            if (m_iNumericalItemIdx != 0)
            {
                COneItemData OneItemData = DataMgrs.ItemData.GetOneItem(Player.Thing[m_iNumericalItemIdx].ID);

                if (ItemData.ID == 18071 || ItemData.ID == 18089) //18071 18089东风谷专用武器
                {
                    if (OneItemData.Kind == 4 || OneItemData.Kind == 11)
                    {
                        UIHandle.AC_shortMsgForm.showMsg("非同类型物品,无法搭配");
                        return;
                    }
                }
                else if (ItemData.Kind != OneItemData.Kind)
                {
                    UIHandle.AC_shortMsgForm.showMsg("非同类型物品,无法搭配");
                    return;
                }
            }

            if (DataMgrs.ItemData.IsMarryThing(ItemData.ID))
            {
                UIHandle.AC_shortMsgForm.showMsg("此物品无法使用");
                return;
            }

            if (DataMgrs.ItemData.IsEquipBag(ItemData.ID))
            {
                UIHandle.AC_shortMsgForm.showMsg("此物品无法使用");
                return;
            }
        }
        else
        {
            //失败
            return;
        }

        //玩家性别判断
        switch (ItemData.Gender)
        {
            case 0:
                break;

            case 1:
                if (Player.Sex != 1 && Player.Sex != 3)
                {
                    UIHandle.AC_shortMsgForm.showMsg("非玩家适用装备,无法使用");
                    return;
                }
                break;

            case 2:
                if (Player.Sex != 2 && Player.Sex != 4)
                {
                    UIHandle.AC_shortMsgForm.showMsg("非玩家适用装备,无法使用");
                    return;
                }
                break;

            case 3:
                break;

            case 4:
                if (Player.Sex != 1)
                {
                    UIHandle.AC_shortMsgForm.showMsg("非玩家适用装备,无法使用");
                    return;
                }
                break;

            case 5:
                if (Player.Sex != 2)
                {
                    UIHandle.AC_shortMsgForm.showMsg("非玩家适用装备,无法使用");
                    return;
                }
                break;

            case 6:
                if (Player.Sex != 3)
                {
                    UIHandle.AC_shortMsgForm.showMsg("非玩家适用装备,无法使用");
                    return;
                }
                break;

            case 7:
                if (Player.Sex != 4)
                {
                    UIHandle.AC_shortMsgForm.showMsg("非玩家适用装备,无法使用");
                    return;
                }
                break;

            case 8:
                break;
            //新性别
            case 9:
                break;
            case 10:
                break;
            case 11:
                break;
            case 12:
                break;
            case 13:
                break;

            default:
                return;
        }
        // The message is rebuilt here because the weapon branch may have replaced it with the slot
        // 2 warning.
        strFailMsg = "此物品无法使用" + DataMgrs.ItemData.GetName(FormId);
        if (ItemData.Level == 0 || ItemData.Level == 1)
        {
            UIHandle.AC_shortMsgForm.showMsg(strFailMsg);
            return;
        }

        if (ItemData.AssignId != 0)
        {
            UIHandle.AC_shortMsgForm.showMsg(strFailMsg);
            return;
        }

        // Both slots must hold the same FitType. For example, if slot 1 holds a FitType 3 item, a
        // FitType 4 item is refused for slot 2.
        if (m_iModelingItemIdx != 0 &&
            ItemData.FitType != DataMgrs.ItemData.GetFitType(Player.Thing[m_iModelingItemIdx].ID))
        {
            UIHandle.AC_shortMsgForm.showMsg("非同类型物品,无法搭配");
            return;
        }

        if (m_iNumericalItemIdx != 0 &&
            ItemData.FitType != DataMgrs.ItemData.GetFitType(Player.Thing[m_iNumericalItemIdx].ID))
        {
            UIHandle.AC_shortMsgForm.showMsg("非同类型物品,无法搭配");
            return;
        }

        // The client lock check is skipped for an item that already sits in one of the slots, so
        // moving it between slots is not blocked by this form's own claim.
        if (iItemIdx != m_iNumericalItemIdx &&
           iItemIdx != m_iModelingItemIdx &&
           WL.GameManager.ThingManage.IsClientLockCheck(iItemIdx) != 0)
        {
            return;
        }

        if (!WL.GameManager.ThingManage.ThingIsIdle(iItemIdx))
        {
            UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作");
            return;
        }


        // One bag item cannot occupy both slots. Putting the slot 2 item into slot 1 empties slot
        // 2, and the reverse empties slot 1.
        switch (iSewingSetIdx)
        {
            case 1:
                m_iModelingItemIdx = iItemIdx;
                if (iItemIdx == m_iNumericalItemIdx)
                {
                    ClearSewingItem(2);
                }
                break;
            case 2:
                m_iNumericalItemIdx = iItemIdx;
                if (iItemIdx == m_iModelingItemIdx)
                {
                    ClearSewingItem(1);
                }
                break;
            default:
                return;
        }
        m_iaTempIdx[iSewingSetIdx] = iItemIdx;

        // Only the modeling slot (slot 1) asks first, because its forge values and attachments are
        // lost after use. On OK the method runs again with bAskSetOrNot false and does the real
        // fill. On cancel the pending index is dropped and the slot is emptied.
        if (bAskSetOrNot)
        {
            string strMsg = string.Format("[FFFF00FF]{0}{1}", "作为造型的装备,及锻造值与附加物,将在#R使用后消失/#R", "确定吗?");
            Action actOK = delegate()//确定设置
            {
                DoSettingSewingAsk();
            };

            Action actCancle = delegate()//取消
            {
                DoCancleSettingSewing(iSewingSetIdx);
            };

            UIHandle.WarningMsgForm.showMsg(actOK, actCancle, strMsg);
        }
        else
        {
            // Copies the bag cell's shown values into the slot's CThing, narrowing ID to ushort
            // and the count to byte. Then it marks the bag cell with SelectedKind 15.
            SewingThing[iSewingSetIdx].ID = (ushort)UIHandle.UI_ItemForm.ItemImage[iItemIdx].ID;
            SewingThing[iSewingSetIdx].Quant = (byte)UIHandle.UI_ItemForm.ItemImage[iItemIdx].number;
            SewingThing[iSewingSetIdx].Damage = UIHandle.UI_ItemForm.ItemImage[iItemIdx].Damage;
            SewingThing[iSewingSetIdx].Element = UIHandle.UI_ItemForm.ItemImage[iItemIdx].Element;
            SewingThing[iSewingSetIdx].ElementValue = UIHandle.UI_ItemForm.ItemImage[iItemIdx].ElementValue;
            SewingThing[iSewingSetIdx].MagicSparId = UIHandle.UI_ItemForm.ItemImage[iItemIdx].MagicSparId;
            SewingThing[iSewingSetIdx].AvailTime = UIHandle.UI_ItemForm.ItemImage[iItemIdx].AvailTime;
            SewingThing[iSewingSetIdx].BeatLv = UIHandle.UI_ItemForm.ItemImage[iItemIdx].BeatLv;
            SewingThing[iSewingSetIdx].SaddleBeatLv = UIHandle.UI_ItemForm.ItemImage[iItemIdx].SaddleBeatLv;
            SewingThing[iSewingSetIdx].EnhanceLv = UIHandle.UI_ItemForm.ItemImage[iItemIdx].EnhanceLv;
            SewingThing[iSewingSetIdx].Differ = UIHandle.UI_ItemForm.ItemImage[iItemIdx].Differ;
            SewingThing[iSewingSetIdx].Modeling = UIHandle.UI_ItemForm.ItemImage[iItemIdx].Modeling;

            UIHandle.UI_ItemForm.ItemImage[iItemIdx].SelectedKind = 15;

            WL.PlaySEB("wav0154");

            // When both slots are filled, slot 3 gets the numerical item's values plus an
            // appearance ID taken from the modeling item. That ID is the modeling item's own
            // Modeling when it is nonzero, otherwise its item ID. Example: a modeling item with ID
            // 500 and Modeling 0, paired with a numerical item with ID 700, gives slot 3 ID 700
            // with Modeling 500.
            if (m_iModelingItemIdx != 0 && m_iNumericalItemIdx != 0)
            {
                SewingThing[3].ID = (ushort)UIHandle.UI_ItemForm.ItemImage[m_iNumericalItemIdx].ID;
                SewingThing[3].Quant = (byte)UIHandle.UI_ItemForm.ItemImage[m_iNumericalItemIdx].number;
                SewingThing[3].Damage = UIHandle.UI_ItemForm.ItemImage[m_iNumericalItemIdx].Damage;
                SewingThing[3].Element = UIHandle.UI_ItemForm.ItemImage[m_iNumericalItemIdx].Element;
                SewingThing[3].ElementValue = UIHandle.UI_ItemForm.ItemImage[m_iNumericalItemIdx].ElementValue;
                SewingThing[3].MagicSparId = UIHandle.UI_ItemForm.ItemImage[m_iNumericalItemIdx].MagicSparId;
                SewingThing[3].AvailTime = UIHandle.UI_ItemForm.ItemImage[m_iNumericalItemIdx].AvailTime;
                SewingThing[3].BeatLv = UIHandle.UI_ItemForm.ItemImage[m_iNumericalItemIdx].BeatLv;
                SewingThing[3].SaddleBeatLv = UIHandle.UI_ItemForm.ItemImage[m_iNumericalItemIdx].SaddleBeatLv;
                SewingThing[3].EnhanceLv = UIHandle.UI_ItemForm.ItemImage[m_iNumericalItemIdx].EnhanceLv;
                SewingThing[3].Differ = UIHandle.UI_ItemForm.ItemImage[m_iNumericalItemIdx].Differ;
                if (UIHandle.UI_ItemForm.ItemImage[m_iModelingItemIdx].Modeling == 0)
                {
                    SewingThing[3].Modeling = (ushort)UIHandle.UI_ItemForm.ItemImage[m_iModelingItemIdx].ID;
                }
                else
                {
                    SewingThing[3].Modeling = UIHandle.UI_ItemForm.ItemImage[m_iModelingItemIdx].Modeling;
                }
            }

            UpdateSewingSprites();
            return;
        }
    }
    /// <summary>
    /// 刷新缝制物品图示
    /// </summary>
    void UpdateSewingSprites()
    {
        for (int i = 1; i <= 3; i++)
        {
            if (ItemSprs[i] != null)
            {
                ushort ItemPicId = 0;
                int iId = 0;
                if (SewingThing[i] != null)
                {
                    if (SewingThing[i].Modeling > 0)
                    {
                        iId = SewingThing[i].Modeling;
                    }
                    else
                    {
                        iId = SewingThing[i].ID;
                    }
                }

                ItemPicId = DataMgrs.ItemData.GetItemSmallPic(iId);

                ItemSprs[i].atlas = WL.GameManager.AtlasManager.GetAtlas_Item(ItemSprs[i], ItemPicId);
                ItemSprs[i].spriteName = ItemPicId.ToString();
                ItemSprs[i].MakePixelPerfect();

                ItemSprs[i].transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                ItemSprs[i].transform.localPosition = new Vector3(C_SewingGridStartX,
                                                              C_SewingGridStartY - C_Grid_YGap * (i - 1),
                                                              0);
            }
        }
    }

    /// <summary>
    /// OK handler of the slot 1 dialog. It reruns SetSewingKitItem with the saved index and no
    /// question, which repeats every check before filling the slot.
    /// </summary>
    void DoSettingSewingAsk()
    {
        SetSewingKitItem(m_iaTempIdx[1], 1, false);
    }

    /// <summary>
    /// Cancel handler. It forgets the pending index and empties the slot. The bag cell's mark is
    /// reset inside ClearSewingItem.
    /// </summary>
    void DoCancleSettingSewing(int iSewingIdx)
    {
        m_iaTempIdx[iSewingIdx] = 0;
        ClearSewingItem(iSewingIdx);
        return;
    }
    #endregion


    #region 各种grid事件绑定

    /// <summary>
    /// Binds click (item info) and drag end (clear slot) on the slot sample, passing the slot
    /// object itself as the handler's argument.
    /// </summary>
    void FirstSewingGridInitDelg()
    {
        UIEventTrigger ItemImage_evt = Go_ItemSample.GetComponent<UIEventTrigger>();
        if (ItemImage_evt != null)
        {
            //滑鼠点击东西时的显示内容
            EventDelegate ShowInfoDel = new EventDelegate(this, "ShowSewingItemInfo");
            ShowInfoDel.parameters[0] = new EventDelegate.Parameter(Go_ItemSample, "gameObject");
            ItemImage_evt.onClick.Add(ShowInfoDel);


            EventDelegate onDragEndMeDel = new EventDelegate(this, "DragOut_CancleSewingSet");
            onDragEndMeDel.parameters[0] = new EventDelegate.Parameter(Go_ItemSample, "gameObject");
            ItemImage_evt.onDragEnd.Add(onDragEndMeDel);
        }
    }

    /// <summary>
    /// Binds click, drag start and drag end on the bag grid cell template. It puts bag cell 1's
    /// toggle into the equip UI group.
    /// </summary>
    void FirstItemGridInitDelg()
    {
        UIEventTrigger ItemImage_evt = go_ItemGrid.GetComponent<UIEventTrigger>();
        if (ItemImage_evt != null)
        {
            //滑鼠点击东西时的显示内容
            EventDelegate ShowInfoDel = new EventDelegate(this, "ShowItemFormItemInfo");
            ShowInfoDel.parameters[0] = new EventDelegate.Parameter(go_ItemGrid, "gameObject");
            ItemImage_evt.onClick.Add(ShowInfoDel);

            EventDelegate onDragItemEndDel = new EventDelegate(this, "onDragEnd");
            onDragItemEndDel.parameters[0] = new EventDelegate.Parameter(go_ItemGrid, "gameObject");
            ItemImage_evt.onDragEnd.Add(onDragItemEndDel);

            EventDelegate onDragBeginDel = new EventDelegate(this, "onDragStart");
            onDragBeginDel.parameters[0] = new EventDelegate.Parameter(go_ItemGrid, "gameObject");
            ItemImage_evt.onDragStart.Add(onDragBeginDel);
        }

        ItemImage[1].GroupedToggle.group = Game.Const.gFormConst.C_UIGrp_Equip;
    }

    #endregion

    /// <summary>
    /// Empties slots 1 and 2 (and slot 3 through ClearSewingItem), releases the kit cell's mark and
    /// returns to mode None. Both callers in this file reach it only while m_bIsSend is false, so
    /// ClearSewingItem's send guard does not stop the clearing.
    /// </summary>
    private void Init()
    {
        for (int i = 1; i <= 2; i++)
        {
            ClearSewingItem(i);
        }

        if (m_iUseIdx != 0 && UIHandle.UI_ItemForm.ItemImage[m_iUseIdx].SelectedKind == 15)
        {
            UIHandle.UI_ItemForm.ItemImage[m_iUseIdx].SelectedKind = 0;
        }
        m_iUseIdx = 0;

        UseMode = E_SewingKitFormType.None;
        m_bIsSend = false;
    }

    /// <summary>
    /// 清空缝制套箱子内物品
    /// </summary>
    void ClearSewingItem(int no)
    {
        if (!FShowObj)
        {
            return;
        }
        if (m_bIsSend)
        {
            return;
        }

        SewingThing[no].ID = 0;
        SewingThing[no].Quant = 0;
        SewingThing[no].Damage = 0;
        SewingThing[no].Element = 0;
        SewingThing[no].ElementValue = 0;
        SewingThing[no].MagicSparId = 0;
        SewingThing[no].AvailTime = 0;
        SewingThing[no].BeatLv = 0;
        SewingThing[no].SaddleBeatLv = 0;
        SewingThing[no].EnhanceLv = 0;
        SewingThing[no].Differ = 0;
        SewingThing[no].Modeling = 0;

        switch (no)
        {
            case 1:
                if (m_iModelingItemIdx != 0 && UIHandle.UI_ItemForm.ItemImage[m_iModelingItemIdx].SelectedKind == 15)
                {
                    UIHandle.UI_ItemForm.ItemImage[m_iModelingItemIdx].SelectedKind = 0;
                }
                m_iModelingItemIdx = 0;
                break;
            case 2:
                if (m_iNumericalItemIdx != 0 && UIHandle.UI_ItemForm.ItemImage[m_iNumericalItemIdx].SelectedKind == 15)
                {
                    UIHandle.UI_ItemForm.ItemImage[m_iNumericalItemIdx].SelectedKind = 0;
                }
                m_iNumericalItemIdx = 0;
                break;
        }

        if (SewingThing[3].ID != 0)
        {
            SewingThing[3].ID = 0;
            SewingThing[3].Quant = 0;
            SewingThing[3].Damage = 0;
            SewingThing[3].Element = 0;
            SewingThing[3].ElementValue = 0;
            SewingThing[3].MagicSparId = 0;
            SewingThing[3].AvailTime = 0;
            SewingThing[3].BeatLv = 0;
            SewingThing[3].SaddleBeatLv = 0;
            SewingThing[3].EnhanceLv = 0;
            SewingThing[3].Differ = 0;
            SewingThing[3].Modeling = 0;
        }
        UpdateSewingSprites();
    }

    /// <summary>
    /// 设置游戏中各种用途的缝制套箱子
    /// </summary>
    /// <param name="byIdx">物品栏位索引</param>
    public void SetFormTypeThenOpen(byte byIdx)
    {
        if (m_bIsSend)
        {
            return;
        }

        if (byIdx < 1 || byIdx > 50)
        {
            return;
        }

        if (WL.InGamePlayer.Thing[byIdx].ID == 34167)//缝制套箱
        {
            Init();

            UseMode = E_SewingKitFormType.Hussif;

            if (Lab_ModelingItem != null)
            {
                Lab_ModelingItem.text = "造型装备";
            }

            if (Lab_NumericalItem != null)
            {
                Lab_NumericalItem.text = "数值装备";
            }
        }
        else if (WL.InGamePlayer.Thing[byIdx].ID == 34170)//专用武器用缝制 
        {
            Init();
            UseMode = E_SewingKitFormType.Weapon;

            if (Lab_ModelingItem != null)
            {
                Lab_ModelingItem.text = "造型武器";
            }

            if (Lab_NumericalItem != null)
            {
                Lab_NumericalItem.text = "数值武器";
            }
        }
        else
        {
            Disappear();
            return;
        }

        // Moves the SelectedKind 15 mark from the previously used kit cell to the new one.
        if (m_iUseIdx >= 1 && m_iUseIdx <= 50)
        {
            if (UIHandle.UI_ItemForm.ItemImage[m_iUseIdx].SelectedKind == 15)
            {
                UIHandle.UI_ItemForm.ItemImage[m_iUseIdx].SelectedKind = 0;
            }
        }

        m_iUseIdx = byIdx;

        UIHandle.UI_ItemForm.ItemImage[m_iUseIdx].SelectedKind = 15;

        Appear();
    }


    /// <summary>
    /// If either slot index passes CheckCanTradeThingToFirstUpSet, the player must confirm in a
    /// dialog naming the kit item; OK then calls DoSewing. Otherwise the request is sent at once.
    /// </summary>
    void OnConfirmDo()
    {
        COneItemData FormItemData;
        string strOutInfo = string.Empty;
        switch (UseMode)
        {
            case E_SewingKitFormType.Hussif:
                FormItemData = DataMgrs.ItemData.GetOneItem(34167);
                break;
            case E_SewingKitFormType.Weapon:
                FormItemData = DataMgrs.ItemData.GetOneItem(34170);
                break;
            default:
                return;
        }

        for (int i = 1; i < 3; i++)//判定使用后无法移转的物品是否存在
        {
            if (WL.GameManager.ThingManage.CheckCanTradeThingToFirstUpSet(m_iaTempIdx[i]))
            {
                UIHandle.MainForm.PopInfoClose();

                strOutInfo = "[FFFF00FF]赋予造型后\n将不能进行任何形式的移转" + '\n' + "[FFFF00FF]确定使用" + FormItemData.Name.ToString() + "?";

                Action actOK = delegate()
                {
                    DoSewing();
                };

                Action actCancle = delegate()
                {
                    CancleSewing();
                };

                UIHandle.WarningMsgForm.showMsg(actOK, actCancle, strOutInfo);
                return;
            }
        }

        DoSewing();
    }

    /// <summary>
    /// Packs four bytes in this order: operation 1, kit bag index, numerical bag index, modeling
    /// bag index. An empty slot sends 0. m_bIsSend is set before Disappear so that Disappear keeps
    /// the slots instead of running Init.
    /// </summary>
    void DoSewing()
    {
        if (m_bIsSend)
        {
            return;
        }

        string aAskcontent = CBaseConnect.ByteToChar(1) + //操作码
                             CBaseConnect.ByteToChar((byte)m_iUseIdx) + //缝制套箱子
                             CBaseConnect.ByteToChar((byte)m_iNumericalItemIdx) + //数值
                             CBaseConnect.ByteToChar((byte)m_iModelingItemIdx);//造型

        m_bIsSend = true;

        WL.GameManager.FConnect.SedMessage((byte)23,
                                           (byte)105,
                                           aAskcontent);
        Disappear();
    }

    void CancleSewing()
    {

    }

    /// <summary>
    /// 拖拉移出缝制套箱子，取消缝制栏位
    /// </summary>
    /// <param name="go_itemGridIdx">缝制套箱子栏位</param>
    void DragOut_CancleSewingSet(GameObject go_itemGridIdx)
    {
        GameObject obj = UICamera.hoveredObject;
        CustomDragDropItem drag = null;
        string str = go_itemGridIdx.name;
        g_Func.CutStrAfterKey(ref str, "(");
        str = str.Trim();
        if (string.IsNullOrEmpty(str))
        {
            return;
        }
        int itemIndex = 0;
        bool result = int.TryParse(str, out itemIndex);
        if (!result)
        {
            if (WL.IsDebug)
            {
                WL.DebugLog.AddLog("无效索引值");
            }
            return;
        }

        if (drag == null)
        {
            if (obj != null)
            {
                drag = obj.GetComponent<CustomDragDropItem>();
            }
            if (drag != null)
            {
                if (drag.WhichForm != E_FormType.SewingKit)
                {
                    ClearSewingItem(itemIndex);//缝制套箱子各格子物品先清空
                }
                return;
            }
            else
            {
                ClearSewingItem(itemIndex);//缝制套箱子各格子物品先清空
                return;
            }
        }
    }

    /// <summary>
    /// 显示物品UI物品信息
    /// </summary>
    /// <param name="go_itemGridIdx">物品按键对象</param>
    void ShowItemFormItemInfo(GameObject go_itemGridIdx)
    {
        if (!FShowObj)
        {
            return;
        }

        string str = go_itemGridIdx.name;
        int itemIndex = 0;
        bool result = int.TryParse(str, out itemIndex);
        if (!result)
        {
            WL.DebugLog.AddLog("无效索引值");
            return;
        }

        if (UIHandle.UI_ItemForm.ItemImage[itemIndex].ID == 0)
        {
            return;
        }

        if (itemIndex <= 25)
        {
            CMainForm.Instance.ShowPopItemInfo(true, ItemImage[itemIndex], E_PopInfoShowkind.SewingItem, true);
        }
        else
        {
            CMainForm.Instance.ShowPopItemInfo(true, ItemImage[itemIndex], E_PopInfoShowkind.SewingItem, false);
        }
    }

    /// <summary>
    /// 显示缝制栏位物品信息
    /// </summary>
    /// <param name="go_itemGridIdx">按键对象</param>
    void ShowSewingItemInfo(GameObject go_itemGridIdx)
    {
        if (!FShowObj)
        {
            return;
        }
        string str = go_itemGridIdx.name;
        int itemIndex = 0;
        bool result = int.TryParse(str, out itemIndex);
        if (!result)
        {
            if (WL.IsDebug)
            {
                WL.DebugLog.AddLog("无效索引值");
            }
            return;
        }

        if (SewingThingItemImage[itemIndex].ID > 0)
        {
            CMainForm.Instance.ShowPopItemInfo(true, SewingThingItemImage[itemIndex], E_PopInfoShowkind.SewingItem, true);
        }
    }

    /// <summary>
    /// Code 1 carries a bag index byte and a ushort appearance ID, which is written onto that bag
    /// item. Code 2 reports failure. In both cases m_bIsSend is cleared before Disappear, so Init
    /// can empty the slots and release the marks. Any other code leaves the form waiting.
    /// </summary>
    public void RevResult(string strPacket, ref int iPos)
    {
        byte ItemIdx = 0;
        ushort Modeling = 0;

        byte Code = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

        switch (Code)
        {
            case 1:
                ItemIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
                Modeling = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
                Player.Thing[ItemIdx].Modeling = Modeling;
                m_bIsSend = false;
                Disappear();
                WL.PlaySEB("wav0152");
                UIHandle.AC_shortMsgForm.showMsg("设定造型成功",2);
                break;
            case 2:
                m_bIsSend = false;
                Disappear();
                UIHandle.AC_shortMsgForm.showMsg("设定造型失败", 2);
                break;
            default:
                break;
        }
    }
}
