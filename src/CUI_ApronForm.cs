/*
 * Shows four item slots backed by WL.GameManager.StorageManager.CarCaseItem, read at positions 1
 * to 4. UpdateItemImage rebuilds the grid from that array whenever visibility changes. Clicking a
 * slot calls SelectItem, which gets the slot number from the clicked object's name and sends an
 * NpcTalk message through FConnect. Exhibit holds the slot last sent, or 0 for none, and FormType
 * 1 locks slots 3 and 4.
 */
using System;
using Game.Type;
using Game.Utility;

/// <summary>
/// 道具欄窗体类
/// </summary>
public class CUI_ApronForm : CUI_ItemGridForm
{
    #region 成员变量
    private UnityEngine.GameObject Form_Apron;
    private UIButton Btn_Close;

    private UISprite SprShow;

    private int m_iNowChoosingIndex;

    private byte m_byFormType;
    #endregion


    #region 属性
    // Get the items infomation reference.
    protected override Game.Type.Thing.CBaseThing[] FRefThingAry
    {
        get
        {
            return WL.GameManager.StorageManager.CarCaseItem;
        }
    }

    // 子类物品格位起始点坐标
    public override float C_GridStartX
    {
        get
        {
            return -102.0f;
        }
    }

    // 子类物品格位起始点坐标
    public override float C_GridStartY
    {
        get
        {
            return 14.0f;
        }
    }

    // Override the masked form class's name.
    public override string MyObjName
    {
        get
        {
            return "Form_Apron";
        }
    }

    /// <summary>
    /// Slot number last sent by SelectItem, from 1 to 4, or 0 for none.
    /// </summary>
    public int Exhibit
    {
        get { return m_iNowChoosingIndex; }
        set { m_iNowChoosingIndex = value; }
    }

    /// <summary>
    /// Value 1 grays out slots 3 and 4 in UpdateItemImage and makes SelectItem ignore clicks on
    /// them; no other value is tested here.
    /// </summary>
    public byte FormType
    {
        get { return m_byFormType; }
        set { m_byFormType = value; }
    }
    #endregion


    public bool IsUse = false;
    /// <summary>
    /// Sent as the first word of the message when a slot is newly chosen.
    /// </summary>
    public UInt16 Furidx;

    #region 窗体方法

    /// <summary>
    /// 窗体创建后处理
    /// </summary>
    public override void OnCreateDo()
    {
        LinkAllObjs();
    }

    public override void OnShowStateChange()
    {
        UpdateItemImage();
    }


    /// <summary>
    /// 链接界面众多显示组件
    /// </summary>
    private void LinkAllObjs()
    {
        if (!FShowObj) { return; }

        Form_Apron = this.FShowObj;
        UnityEngine.Transform childTrans;
        UnityEngine.Transform tf = Form_Apron.transform;

        childTrans = tf.Find("Btn_Close");
        if (childTrans != null)
        {
            Btn_Close = childTrans.GetComponent<UIButton>();
            if (Btn_Close != null)
            {
                Btn_Close.onClick.Add(new EventDelegate(this, "Disappear"));
            }
        }

        childTrans = tf.Find("SprShow");
        if (childTrans != null)
        {
            SprShow = childTrans.GetComponent<UISprite>();
            if (SprShow != null)
            {
                SprShow.spriteName = string.Empty;
            }
        }


        DoCreateGrids(Form_Apron, FirstGridInitDelg, Game.Type.E_FormType.Apron, E_Itemkind.CarCaseSaveItem, 0, 0, 4, 1);
    }

    /// <summary>
    /// 关闭窗体计算处理
    /// </summary>
    public override void Disappear()
    {
        if (!m_oShow) { return; }

        //disable all status 
        if (ItemImage != null)
        {
            // ItemImage is used from index 1, one entry per slot, so this clears the selection
            // display on slots 1 to 4.
            for (int i = 1; i <= 4; i++)
            {
                if (ItemImage[i] != null)
                {
                    ItemImage[i].DoSwitchSelectionShow(false);
                }
            }
        }

        this.Visible = false;

        if (BtnOpenThisForm)
        {
            BtnOpenThisForm.isEnabled = true;
        }
    }

    public override void UpdateItemImage()
    {
        // The grid is created once with four slots and reset to four on later calls, so each call
        // rebuilds the contents from scratch.
        if (ItemGrid == null)
        {
            ItemGrid = CTRE_ItemGrid.Create(1, 4);
        }
        else
        {
            ItemGrid.DoReset(4);
        }

        for (int i = 1; i <= 4; i++)
        {
            // Null entries and entries with ID 0 leave their slot empty. Every other item goes in
            // at its own index, passed through a local copy so that AddItemInto can change it
            // without affecting i.
            if (FRefThingAry[i] != null)
            {
                if (FRefThingAry[i].ID != 0)
                {
                    byte gridIdx = (byte)i;
                    ItemGrid.AddItemInto(FRefThingAry[i].ID, FRefThingAry[i].Quant, ref gridIdx);
                }
            }
        }

        SetGridContents();

        if (ItemImage != null)
        {
            ItemImage[3].SetGrayLockPicActive(FormType == 1);
            ItemImage[4].SetGrayLockPicActive(FormType == 1);
        }
    }

    public void FirstGridInitDelg()
    {
        // Attaches SelectItem to the grid object's event trigger, with that grid object itself as
        // the argument, and puts the first slot's toggle in the apron group.
        UIEventTrigger UE_item = go_ItemGrid.GetComponent<UIEventTrigger>();
        if (UE_item != null)
        {
            EventDelegate item_te = new EventDelegate(this, "SelectItem");
            item_te.parameters[0] = new EventDelegate.Parameter(go_ItemGrid, "gameObject");

            UE_item.onClick.Add(item_te);
        }
        ItemImage[1].GroupedToggle.group = Game.Const.gFormConst.C_Apron_GroupNo;
    }

    private void SelectItem(UnityEngine.GameObject go_itemGridIdx)
    {
        if (!FShowObj) { return; }

        byte num;
        string gridObjectName = go_itemGridIdx.name;
        // Slot objects are named by their number; for example, an object named 3 gives slot 3. Any
        // other name is rejected, and the rejection is logged when WL.IsDebug is set.
        bool result = byte.TryParse(gridObjectName, out num);
        if (!result)
        {
            if (WL.IsDebug)
            {
                WL.DebugLog.AddLog("无效索引值");
            }

            return;
        }
        if (FormType==1)
        {
            if (num==3 || num==4)
            {
                return;
            }
        }
        if (num > 0 && num <= 4)
        {
            // Clicking the slot already on exhibit, while CUtensilManage reports a non-zero
            // exhibit idx, sends that idx with two zero ints, clears Exhibit and stops. Otherwise
            // the slot becomes Exhibit and is sent along with Furidx.
            if (Exhibit != 0 && num == Exhibit)
            {
                if (CUtensilManage.Instance.ExhibitFurItem.idx != 0)
                {
                    WL.GameManager.FConnect.SedMessage((byte)enMessageType.Me2Su, (byte)enOidType.NpcTalk, Game.Connect.CBaseConnect.WordToChar((UInt16)CUtensilManage.Instance.ExhibitFurItem.idx) + Game.Connect.CBaseConnect.IntToChar(0)+Game.Connect.CBaseConnect.IntToChar(0));
                    Exhibit = 0;
                    return;
                }
            }
            Exhibit=num;
            WL.GameManager.FConnect.SedMessage((byte)enMessageType.Me2Su, (byte)enOidType.NpcTalk, Game.Connect.CBaseConnect.WordToChar(Furidx) + Game.Connect.CBaseConnect.IntToChar(Exhibit));
        }
    }
    #endregion
}
