/*
 * Shows an equipment forging window built on the item-grid form, with its grids filled from the
 * in-game player's Thing array. Clicking a grid cell reads the cell's name as a slot index and
 * shows that item's popup. The item then goes through a chain of eligibility checks. An item that
 * passes becomes the selected forging material: its forge level goes into the label and its icon
 * into the model sprite. The forge button needs both a selected item and a nonzero ToolIdx (set
 * through the public setter), then asks for confirmation before handing off to the smithing
 * manager. Closing the form clears the tool, the selection mark and the shown icon.
 */
using UnityEngine;
using Game.Type;
using Game.Logic;
using Game.Data;
using Game.Utility;

/// <summary>
/// 装备锻造
/// </summary>
public class CUI_SmithingForm : CUI_ItemGridForm
{
    

    /// <summary>
    /// Shows the selected item's icon, scaled to 1.5 by UpdateSmithingUI, and is emptied when
    /// nothing is selected.
    /// </summary>
    private UISprite m_SprSmithingModelItem = null;    //主界面显示当前模型
    /// <summary>
    /// The "background" child found by LinkAllObjs; it is also the parent handed to DoCreateGrids,
    /// so it must be linked before grids are built.
    /// </summary>
    private GameObject Go_Active;                       //Panel_AutoGenerate节点

    private GameObject Go_ItemSample;                   //原件样本

    private UIButton Btn_Confirm = null;                //确定按钮
    private UIButton Btn_XClose = null;                 //X按钮

    private UILabel m_Label_smithLv = null;                //等级名
    private UILabel m_Label_ItemName = null;               //装备名称
    
    /// <summary>
    /// Slot index of the selected equipment, where 0 means none. Slot 0 therefore can never be
    /// selected, and only 1..50 is ever stored.
    /// </summary>
    private byte m_TempSmithingItemIdx = 0;                //被选中要锻造的装备在背包中的Idx
    /// <summary>
    /// Index into the player's Thing array for the forging tool, where 0 means no tool. The tool's
    /// reinforce kind decides the level-100 gate in ShowItemFormItemInfo.
    /// </summary>
    private int m_iUseToolNo = 0;                          //用于锻造的道具

    /// <summary>
    /// 当前被选中要锻造的装备在背包中的Idx
    /// </summary>
    public byte TempSmithingItemIdx
    {
        get
        {
             return m_TempSmithingItemIdx;
        }
    }
    /// <summary>
    /// 当前用于锻造的道具，0代表没有选择
    /// </summary>
    public int ToolIdx
    {
        get
        {
            return m_iUseToolNo;
        }
        set
        {
            m_iUseToolNo = value;
        }
    }

    public override string MyObjName
    {
        get
        {
            return "Form_Smithing";
        }
    }

    /// <summary>
    /// Gives the grid base form the player's item array, or null when there is no in-game player.
    /// </summary>
    protected override Game.Type.Thing.CBaseThing[] FRefThingAry
    {
        get
        {
            return WL.InGamePlayer != null ? WL.InGamePlayer.Thing : null;
        }
    }

    public override float C_GridStartX
    {
        get
        {
            return -170.4f;
        }
    }

    public override float C_GridStartY
    {
        get
        {
            return 132.8f;
        }
    }
    /// <summary>
    /// OnCreateDo:创建时被调用
    /// </summary>
    public override void OnCreateDo()
    {
        // LinkAllObjs must run first because ItemFormItems_CreateDo uses Go_Active; if
        // "background" is missing, Go_Active stays null.
        LinkAllObjs();
        ItemFormItems_CreateDo();
    }
    /// <summary>
    /// OnShowStateChange:是否可见状态改变时被调用
    /// </summary>
    public override void OnShowStateChange()
    {
        UIHandle.UI_ItemForm.UpdateItemImage();
    }

    public override void TriggerAppear()
    {
        base.TriggerAppear();
        // Puts the tool's name (Thing[ToolIdx]) into the item-name label after the base appear
        // logic runs.
        ShowSmithingItemName();
    }

    private void ItemFormItems_CreateDo()
    {
        // Passes FirstItemGridInitDelg as the init callback, along with the SewingKit form type
        // and Body item kind.
        DoCreateGrids(Go_Active, FirstItemGridInitDelg, E_FormType.SewingKit,E_Itemkind.Body);
    }

    public override void Disappear()
    {
        //关闭二级菜单
        if (null != UIHandle.MainForm)
        {
            // Closes any open item popup before the form hides.
            UIHandle.MainForm.PopInfoClose();
        }
        base.Disappear();
        // Runs after base.Disappear, so the next opening starts with no tool and no selection.
        ResetInfos();
    }
    
    /// <summary>
    /// 重置锻造相关属性
    /// </summary>
    private void ResetInfos()
    {
        ToolIdx = 0;
        if (null != m_Label_smithLv)
        {
            m_Label_smithLv.text = "锻造等级：";
        }
        // Clears the selection mark only if it is still SELECTED_SmithMaterial; any other selected
        // kind on that slot is left as is.
        if (m_TempSmithingItemIdx != 0)
        {
            if (UIHandle.UI_ItemForm.ItemImage[m_TempSmithingItemIdx].SelectedKind == (byte)UEI_ItemSelectedKind.SELECTED_SmithMaterial)
            {
                UIHandle.UI_ItemForm.ItemImage[m_TempSmithingItemIdx].SelectedKind = 0;
            }
            m_TempSmithingItemIdx = 0;
        }
        // With the index now 0, this empties the model sprite's atlas and sprite name.
        UpdateSmithingUI();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// 关联s所有节点
    /// </summary>
    private void LinkAllObjs()
    {
        // Without a show object nothing is linked; every field stays null, and the later null
        // checks skip them.
        if (!FShowObj)
        {
            return;
        }
        Transform tf_background = FShowObj.transform.Find("background");
        if (null != tf_background)
        {
            Go_Active = tf_background.gameObject;

            tf_background = Go_Active.transform.Find("main_input");
            if (null != tf_background)
            {
                Go_ItemSample = tf_background.gameObject;
            }

            // The labels and sprite are looked up under "background", while the buttons below are
            // looked up under the form root.
            tf_background = Go_Active.transform.FindChild("Label_smithLv");
            if (null != tf_background)
			m_Label_smithLv = tf_background.gameObject.GetComponent<UILabel>();

            tf_background = Go_Active.transform.FindChild("Label_ItemName");
            if (null != tf_background)
			m_Label_ItemName = tf_background.gameObject.GetComponent<UILabel>();

            tf_background = Go_Active.transform.FindChild("SmithingModelItemSpr");
            if (null != tf_background)
			m_SprSmithingModelItem = tf_background.gameObject.GetComponent<UISprite>();

        }
        Transform tf_Btn_XClose = FShowObj.transform.Find("Btn_Close1");
        if(null != tf_Btn_XClose)
        {
            Btn_XClose = tf_Btn_XClose.GetComponent<UIButton>();
            if(null != Btn_XClose)
            {
                // NGUI binds this by method name, so renaming Disappear or OnClickSmithingDo
                // breaks the click without a compile error.
                Btn_XClose.onClick.Add(new EventDelegate(this, "Disappear"));
            }
        }
        
        Transform tf_Btn_Confirm = FShowObj.transform.Find("Btn_Smithing");
        if(null != tf_Btn_Confirm)
        {
            Btn_Confirm = tf_Btn_Confirm.GetComponent<UIButton>();
            if(null != Btn_Confirm)
            {
                Btn_Confirm.onClick.Add(new EventDelegate(this, "OnClickSmithingDo"));
            }
        }
    }

    //创建物品
    private void FirstItemGridInitDelg()
    {
        //常规的，为 物体添加事件触发器
        UIEventTrigger eT = go_ItemGrid.GetComponent<UIEventTrigger>();
        // Each click passes the clicked grid object itself, and ShowItemFormItemInfo reads the
        // slot index from its name.
        if (null != eT)
        {
            EventDelegate eD = new EventDelegate(this, "ShowItemFormItemInfo");
            eD.parameters[0] = new EventDelegate.Parameter((Object)go_ItemGrid, "gameObject");
            eT.onClick.Add(eD);
        }
        // Puts ItemImage[1]'s toggle into the equipment toggle group; the index is fixed at 1 on
        // every call.
        ItemImage[1].GroupedToggle.group = Game.Const.gFormConst.C_UIGrp_Equip;
    }
    //显示物品formItem浮动信息
    private void ShowItemFormItemInfo(GameObject go_itemGridIdx)
    {
        if (!FShowObj)
        {
            return;
        }
        // Grid objects must be named by slot number; for example "12" gives num 12, while a
        // non-numeric name is logged and ignored.
        string strAll = go_itemGridIdx.name;
        int num;
        bool b_isnumber = int.TryParse(strAll, out num);
        if (b_isnumber == false)
        {
            WL.DebugLog.AddLog("无效索引值");
            return;
        }
        // An empty slot shows nothing. A filled one shows its popup before any eligibility check,
        // so items that fail still get a popup.
        if (UIHandle.UI_ItemForm.ItemImage[num].ID == 0)
        {
            return;
        }

        // The popup call differs only in its fourth argument: true for slots up to 25, false
        // above.
        if (num <= 25)
        {
            CMainForm.Instance.ShowPopItemInfo(true, ItemImage[num], E_PopInfoShowkind.ReinforceItem, true, true);
        }
        else
        {
            CMainForm.Instance.ShowPopItemInfo(true, ItemImage[num], E_PopInfoShowkind.ReinforceItem, false, true);
        }
        
              
        if (WL.InGamePlayer.Thing[num].ID == 0)
        {
            return;
        }
        // Only slots 1..50 can become the forging material, which also keeps num within byte range
        // for m_TempSmithingItemIdx.
        if (num > 50 || num <= 0)
        {
            return;
        }
        COneItemData OneItemData = DataMgrs.ItemData.GetOneItem(WL.InGamePlayer.Thing[num].ID);
        //非装备类禁止锻造
        if (OneItemData.ID == 0)
        {
            return;
        }
        // FitType 1 to 5 counts as equipment; anything else is refused with a message.
        if (OneItemData.FitType < 1 || OneItemData.FitType > 5)
        {
            UIHandle.AC_shortMsgForm.showMsg("非装备类不可使用", 1f);
            return;
        }
        //商城装备禁止锻造
        if (DataMgrs.ItemData.IsShopWeapon(OneItemData.ID))
        {
            UIHandle.AC_shortMsgForm.showMsg("商城装备不可使用", 3f);
            return;
        }
        // Tool reinforce kind below 9 accepts only BeatLv under 100. Kind 9 or above needs BeatLv
        // of 100 or more, and kind 15 also needs BeatLv + 2 ≤ 200 (198 passes, 199 fails). With
        // ToolIdx 0, Thing[0]'s ID is tested.
        if (DataMgrs.ItemData.IsReinforceItem(WL.InGamePlayer.Thing[ToolIdx].ID) < 9)
        {
            if (WL.InGamePlayer.Thing[num].BeatLv >= 100)
            {
                UIHandle.AC_shortMsgForm.showMsg("装备锻造达100(含)以上，无法使用", 3f);
                return;
            }
        }
        else
        {
            if (WL.InGamePlayer.Thing[num].BeatLv < 100)
            {
                UIHandle.AC_shortMsgForm.showMsg("装备锻造未达100(含)以上，无法使用", 3f);
                return;
            }
            if(DataMgrs.ItemData.IsReinforceItem(WL.InGamePlayer.Thing[ToolIdx].ID)==15)
            {
                if (WL.InGamePlayer.Thing[num].BeatLv + 2 > 200)
                {
                    UIHandle.AC_shortMsgForm.showMsg("装备锻造已达199，无法使用", 3f);
                    return;
                }
            }
        }

        //专属装备不能被锻造
        if (OneItemData.AssignId != 0 && OneItemData.SpecialAbility != 157)
        {
            UIHandle.AC_shortMsgForm.showMsg("专属装备不可锻造",1f);
            return;
        }
        // Bit 512 of Restrict marks an item as not forgeable.
        if ((OneItemData.Restrict & 512) == 512)
        {
            UIHandle.AC_shortMsgForm.showMsg("此物品不可锻造", 1f);
            return;
        }
        //非基础属性禁止被锻造
        if (OneItemData.Attribute[0]==0 || OneItemData.Attribute[0] == 250)
        {
            if (OneItemData.Attribute[1]==0 || OneItemData.Attribute[1] == 250)
            {
                UIHandle.AC_shortMsgForm.showMsg("此物品不可锻造", 1f);
                return;
            }
        }
        // Level 200 is the cap: BeatLv 199 passes and 200 is refused.
        if (WL.InGamePlayer.Thing[num].BeatLv + 1 > 200)
        {
            UIHandle.AC_shortMsgForm.showMsg("已达锻造上限", 1f);
            return;
        }
        //时效性物品禁止被锻造
        if (DataMgrs.ItemData.IsTimeItem(OneItemData.ID) != 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("时效性物品无法锻造", 1f);
            return;
        }
        // Both the client lock check and the idle check must pass; each failure shows the same
        // message.
        if (WL.GameManager.ThingManage.IsClientLockCheck(num) != 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 1f);
            return;
        }
        if (!WL.GameManager.ThingManage.ThingIsIdle(num))
        {
            UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 1f);
            return;
        }

        //解除之前选中物品的锁定
        if (TempSmithingItemIdx != 0)
        {
            if (UIHandle.UI_ItemForm.ItemImage[TempSmithingItemIdx].isLockKind == (byte)LockedKind.SmithLock)
            {
                UIHandle.UI_ItemForm.ItemImage[TempSmithingItemIdx].isLockKind = (byte)LockedKind.NoLock;
            }
            UIHandle.UI_ItemForm.ItemImage[TempSmithingItemIdx].SelectedKind = (byte)UEI_ItemSelectedKind.SELECTED_NULL;
            ItemImage[TempSmithingItemIdx].DoSwitchSelectionShow(false);
        }

        UIHandle.UI_ItemForm.ItemImage[num].SelectedKind = (byte)UEI_ItemSelectedKind.SELECTED_SmithMaterial;

        if (null != m_Label_smithLv)
        {
            // The label shows the level as "+N"; for example BeatLv 37 gives "+37".
            m_Label_smithLv.text = "锻造等级：+" + WL.InGamePlayer.Thing[num].BeatLv;
        }

        // num is 1..50 here, so the byte cast keeps its value.
        m_TempSmithingItemIdx = (byte)num;

        //显示模型
        UpdateSmithingUI();
    }

    /// <summary>
    /// 点击锻造按钮
    /// </summary>
    private void OnClickSmithingDo()
    {
        if (TempSmithingItemIdx==0)
        {
            UIHandle.AC_shortMsgForm.showMsg("请先选择要锻造的装备", 1f);
            return;
        }
        string strContent = string.Empty;

        // With no tool chosen the click does nothing and shows no message.
        if (ToolIdx == 0)
            return;
        strContent = "确定使用" + DataMgrs.ItemData.GetName(WL.InGamePlayer.Thing[ToolIdx].ID)+"?";

        if (null != UIHandle.MainForm)
        {
            UIHandle.MainForm.PopInfoClose();
        }
        if (!string.IsNullOrEmpty(strContent))
        {
            // Reinforcement does not happen here; the warning form receives DoReinforce and
            // g_Func.Nothing as its two callbacks, together with the question text.
            UIHandle.WarningMsgForm.showMsg(WL.GameManager.SmithingManager.DoReinforce, g_Func.Nothing, strContent);
        }
    }
    /// <summary>
    /// 显示这件装备的名字
    /// </summary>
    private void ShowSmithingItemName()
    {
        // With no tool, the label keeps whatever text it had before.
        if (null != m_Label_ItemName && ToolIdx!=0)
        {
            m_Label_ItemName.text = DataMgrs.ItemData.GetName(WL.InGamePlayer.Thing[ToolIdx].ID);
        }
    }

    /// <summary>
    /// 根据当前选中的装备，重新加载界面
    /// </summary>
    private void UpdateSmithingUI()
    {
        if(null != m_SprSmithingModelItem)
        {
            if (TempSmithingItemIdx > 0 )
            {
                ushort modelId = 0;
                int iTempItemID = 0;
                if (WL.InGamePlayer.Thing[TempSmithingItemIdx].ID!=0)
                {
                    // A positive Modeling value replaces the item ID for the picture lookup. An
                    // empty slot passes ID 0 to GetItemSmallPic.
                    if (WL.InGamePlayer.Thing[TempSmithingItemIdx].Modeling > 0)
                    {
                        iTempItemID = WL.InGamePlayer.Thing[TempSmithingItemIdx].Modeling;
                    }
                    else
                    {
                        iTempItemID = WL.InGamePlayer.Thing[TempSmithingItemIdx].ID;
                    }
                }
                modelId = DataMgrs.ItemData.GetItemSmallPic(iTempItemID);
                m_SprSmithingModelItem.atlas = WL.GameManager.AtlasManager.GetAtlas_Item(m_SprSmithingModelItem, modelId);
                // The sprite name is the picture id as text, for example 1234 becomes "1234".
                // MakePixelPerfect sizes it, and the 1.5 scale is applied after.
                m_SprSmithingModelItem.spriteName = modelId.ToString();
                m_SprSmithingModelItem.MakePixelPerfect();
                m_SprSmithingModelItem.transform.localScale = new Vector3(1.5f,1.5f,1.5f);
            }
            else if (TempSmithingItemIdx == 0)
            {
                m_SprSmithingModelItem.atlas = null;
                m_SprSmithingModelItem.spriteName = string.Empty;
            }
        }
    }
}
