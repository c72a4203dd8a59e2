/*
 * Builds and runs the picnic-box popup shown during a fight. It creates 15 non-draggable item
 * cells in a grid 5 wide, places the window according to the player's party side, and opens item
 * details when a cell is clicked. A click stores the cell index in miUseIdx. DoUseFood later reads
 * that index to pass the item to CFightUI and then closes the window, which resets both the index
 * and the cached player. OnCreateDo must run first, because the redraw and click methods read the
 * cell list it fills.
 */
using System;
using UnityEngine;
using Game.Data;
using Game.Type;
using Game.Utility;

/// <summary>
/// 战斗界面野餐盒弹出窗口
/// </summary>
public class CUI_PicnicBoxFormForFight : CBaseForm
{
    #region 常量
    /// <summary>
    /// 关闭按钮名字
    /// </summary>
    private const string C_Btn_XClose = "Btn_Close";
    #endregion

    #region 定义变量
    /// <summary>
    /// 储存容器界面对象
    /// </summary>
    private UIGrid m_parent_Storages = null;

    /// <summary>
    /// 关闭按钮
    /// </summary>
    private UIButton m_Btn_XClose = null;

    /// <summary>
    /// 储存物件格子列表
    /// </summary>
    private CTCY_EquipImage[] m_StorageItemObjList = null;

    /// <summary>
    /// 使用格子编号索引
    /// </summary>
    private int m_iUseIdx = 0;

    /// <summary>
    /// 出战玩家
    /// </summary>
    private Game.Data.Cplayer m_Player = null;

    /// <summary>
    /// 战斗队伍种类
    /// </summary>
    private Game.Type.E_FightPartyKind m_EFightPartyKind = E_FightPartyKind.Right;
    #endregion

    #region 属性
    public override string MyObjName
    {
        get { return "PicnicBoxFormForFight"; }
    }

    /// <summary>
    /// Cell chosen by the last CallShowPopInfo; 0 means none, and DoUseFood does nothing until it
    /// holds a value from 1 to 15.
    /// </summary>
    private int miUseIdx
    {
        get { return m_iUseIdx; }
        set { m_iUseIdx = value; }
    }

    /// <summary>
    /// Reads WL.InGamePlayer once and caches it; DoDisappear clears the cache so the next use reads
    /// it again.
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
    #endregion

    #region 方法

    /// <summary>
    /// 创建时执行
    /// </summary>
    public override void OnCreateDo()
    {
        if (FShowObj == null)
        {
            return;
        }
        // The click handler is given by name as a string, so DoDisappear must keep that exact
        // name.
        m_Btn_XClose = Game.Utility.g_Func.UIBtnAddClickMethod(FShowObj, CUI_PicnicBoxFormForFight.C_Btn_XClose, this,
            "DoDisappear", true, false);

        CreateStorageItemObj();
    }

    /// <summary>
    /// 创建格子物件
    /// </summary>
    private void CreateStorageItemObj()
    {
        GameObject fmObject = null;
        GameObject fmGridObject = null;
        EventDelegate fmE = null;
        bool CanDrag = false; //战斗中物件不可拉动
        UIEventTrigger fmUIEventTrigger = null;

        if (FShowObj == null)
        {
            return;
        }

        GameObject fmItemGridObj = null;

        // The grid container is a new child of the window; with 54-pixel cells and 5 per line, the
        // 15 cells form 3 rows of 5, starting at local position (-131, 77).
        fmObject = NGUITools.AddChild(FShowObj);
        if (fmObject)
        {
            this.m_parent_Storages = fmObject.AddComponent<UIGrid>();
            this.m_parent_Storages.name = "parent_Storages";
            this.m_parent_Storages.arrangement = UIGrid.Arrangement.Horizontal;
            this.m_parent_Storages.cellWidth = 54f;
            this.m_parent_Storages.cellHeight = 54f;
            this.m_parent_Storages.maxPerLine = 5;
            this.m_parent_Storages.transform.localPosition = new UnityEngine.Vector3(-131f, 77f);

            fmItemGridObj = WL.InstanceGameObject("ItemGrid", fmObject);
        }

        // Sized 16 so cells are indexed 1 to 15, matching the storage grids; index 0 stays null.
        this.m_StorageItemObjList = new CTCY_EquipImage[15 + 1];
        for (int i = 1; i <= 15; i++)
        {
            if (this.m_StorageItemObjList[i] == null)
            {
                CTCY_EquipImage.HandleCreate(ref this.m_StorageItemObjList[i], i, Game.Type.E_Itemkind.PicnicBoxItem);

            }
            // If either the container or the first cell object is missing, the cell data is still
            // created but is not linked to any scene object.
            if ((fmItemGridObj) && (fmObject))
            {
                // Cell 1 uses the instantiated ItemGrid object; each later cell is cloned from the
                // previous one under the same container and then named by its index.
                if (i == 1)
                {
                    fmGridObject = fmItemGridObj;
                }
                else
                {
                    fmGridObject = NGUITools.AddChild(fmObject, fmGridObject);
                }

                fmGridObject.name = i.ToString();
                // Drag is always off here; toggles start unset and share one group, so selecting
                // one cell unselects the others.
                this.m_StorageItemObjList[i].DoLinkObj(E_FormType.PicnicBox, fmGridObject, true, CanDrag);
                this.m_StorageItemObjList[i].GroupedToggle.Set(false, true);
                this.m_StorageItemObjList[i].GroupedToggle.group = Game.Const.gFormConst.C_PicnicBox_GroupNo;
                this.m_StorageItemObjList[i].AddToggleChangeFunc(this, "OffCallClosePopInfo", true);
                // 加载格子的鼠标点击事件
                fmUIEventTrigger = fmGridObject.GetComponent<UIEventTrigger>();
                if (fmUIEventTrigger != null)
                {
                    // Clearing first removes any click handlers copied with the cloned cell, then
                    // adds one that passes this cell's index to CallShowPopInfo.
                    fmUIEventTrigger.onClick.Clear();
                    fmE = new EventDelegate(this, "CallShowPopInfo");
                    fmE.parameters[0].value = i;
                    fmUIEventTrigger.onClick.Add(fmE);
                }
            }
        }
        this.m_parent_Storages.enabled = true;
    }

    /// <summary>
    /// 窗口显示状态变更处理
    /// </summary>
    public override void OnShowStateChange()
    {
        if (FShowObj == null)
        {
            return;
        }

        // Only becoming visible triggers a refresh; hiding does nothing here.
        if (Visible)
        {
            OnAppearDo();
        }
    }

    /// <summary>
    /// 被显示时
    /// </summary>
    private void OnAppearDo()
    {

        // Each showing starts with no cell chosen.
        miUseIdx = 0;

        // Defaults to Right when no fight UI exists. A Right party moves the window to x = -214
        // and any other side to x = 214, keeping y and z.
        this.m_EFightPartyKind = Game.Type.E_FightPartyKind.Right;
        if (CFightUI.Instance != null)
        {
            this.m_EFightPartyKind = CFightUI.Instance.PlayerPartyKind;
        }
        if (this.m_EFightPartyKind == Game.Type.E_FightPartyKind.Right)
        {
            this.FShowObj.transform.localPosition = new UnityEngine.Vector3(-214f,
                this.FShowObj.transform.localPosition.y, this.FShowObj.transform.localPosition.z);

        }
        else
        {
            this.FShowObj.transform.localPosition = new UnityEngine.Vector3(214f,
                this.FShowObj.transform.localPosition.y, this.FShowObj.transform.localPosition.z);
        }

        //处理储存包物品
        UpdateAllStorageItemImage();
    }

    /// <summary>
    /// 关闭按钮触发事件
    /// </summary>
    private void DoDisappear()
    {
        // Clearing the cached player makes mPlayer read WL.InGamePlayer again on next use.
        miUseIdx = 0;

        this.m_Player = null;

        Disappear();
    }

    /// <summary>
    /// 获得是否显示
    /// </summary>
    /// <returns></returns>
    public bool GetVisible()
    {
        return Visible;
    }

    // 离开界面关闭右键详细栏处理
    // 参数:
    //		cTog:右键互动开关,Value不为false的话是触发状态
    private void OffCallClosePopInfo(UIToggle cTog)
    {
        // Acts only when a toggle turns off, asking the main form to close the details tied to
        // that toggle.
        if (cTog.value == false)
        {
            if (Game.Logic.UIHandle.MainForm != null)
            {
                Game.Logic.UIHandle.MainForm.ClosePopInfoIfToggle(cTog);
            }
        }
    }

    /// <summary>
    /// 显示详细窗口
    /// </summary>
    /// <param name="iIdx"></param>
    private void CallShowPopInfo(int iIdx)
    {
        if (CMainForm.Instance == null)
        {
            return;
        }
        // Ignores indexes outside 1 to 15 and cells with no item, so empty cells open nothing and
        // leave the chosen index unchanged.
        if (iIdx <= 0 || iIdx > 15)
        {
            return;
        }
        if (this.m_StorageItemObjList[iIdx] == null)
        {
            return;
        }
        if (this.m_StorageItemObjList[iIdx].ID <= 0)
        {
            return;
        }

        //保存当前选中的索引
        miUseIdx = iIdx;

        // A Left party gets the details view with removal not allowed; Right or any other kind
        // allows it.
        bool CanRemove = true;
        if (this.m_EFightPartyKind == Game.Type.E_FightPartyKind.Left)
        {
            CanRemove = false;
        }
        CMainForm.Instance.ShowPopItemInfo(true,this.m_StorageItemObjList[iIdx], 
            Game.Type.E_PopInfoShowkind.PicnicBoxForFight, CanRemove, true);
    }

    /// <summary>
    /// 战斗中使用野餐盒物品
    /// </summary>
    public void DoUseFood()
    {
        if (this.mPlayer == null)
        {
            return;
        }

        if (this.mPlayer.PicnicBoxItemIdx <= 0 || this.mPlayer.PicnicBoxItemIdx > 50)
        {
            return;
        }

        if (this.mPlayer.Thing[this.mPlayer.PicnicBoxItemIdx].ID != 34376)
        {
            return;
        }

        // miUseIdx must come from an earlier CallShowPopInfo; if no cell has been clicked since
        // the window opened, it is 0 and nothing happens.
        if (miUseIdx <= 0 || miUseIdx > 15)
        {
            return;
        }
        if (this.m_StorageItemObjList[miUseIdx] == null)
        {
            return;
        }
        if (this.m_StorageItemObjList[miUseIdx].ID <= 0)
        {
            return;
        }

        // A cell that has an item but a count of 0 or less is not used.
        if (this.m_StorageItemObjList[miUseIdx].number <= 0)
        {
            return;
        }

        // Goods type 1 is passed along with the cell index and item ID; the window then closes,
        // which also resets the chosen index.
        byte hGoodsType = 1;

        CFightUI.Instance.SetCurrentUseItem(miUseIdx, this.m_StorageItemObjList[miUseIdx].ID, hGoodsType);


        DoDisappear();

    }

    /// <summary>
    /// 重绘存储的物品
    /// </summary>
    public void UpdateAllStorageItemImage()
    {
        if (FShowObj == null)
        {
            return;
        }
        if (this.m_StorageItemObjList == null)
        {
            return;
        }

        for (int i = 1; i <= 15; i++)
        {
            UpdateStorageItemImage(i);
        }
    }

    /// <summary>
    /// 重绘单个储存物品
    /// </summary>
    /// <param name="iIdx"></param>
    public void UpdateStorageItemImage(int iIdx)
    {
        if (FShowObj == null)
        {
            return;
        }
        if (this.m_StorageItemObjList == null)
        {
            return;
        }
        if (iIdx <= 0 || iIdx > 15)
        {
            return;
        }
        if (this.m_StorageItemObjList[iIdx] == null)
        {
            return;
        }

        // Resets every display flag to the plain, non-draggable state before the cell content is
        // redrawn.
        this.m_StorageItemObjList[iIdx].SelectedKind = 0;
        this.m_StorageItemObjList[iIdx].isStallInHome = false;
        this.m_StorageItemObjList[iIdx].isUseBone = false;
        this.m_StorageItemObjList[iIdx].isLockKind = 0;
        this.m_StorageItemObjList[iIdx].isUsed = E_TrafficUse.None;
        this.m_StorageItemObjList[iIdx].canDrag = false;
        SetStorageItemContent(iIdx);
    }

    /// <summary>
    /// 设置物件格子内容
    /// </summary>
    /// <param name="iIdx"></param>
    public void SetStorageItemContent(int iIdx)
    {
        if (this.m_StorageItemObjList == null)
        {
            return;
        }
        if (iIdx <= 0 || iIdx > 15)
        {
            return;
        }
        if (this.m_StorageItemObjList[iIdx] == null)
        {
            return;
        }

        // Refreshes the picture, selection, background, lock mark and collider in this order, then
        // writes the quantity label, which is left blank when the cell has no item.
        this.m_StorageItemObjList[iIdx].DoCorrectShowItemPic();
        this.m_StorageItemObjList[iIdx].DoCorrectSelectionPic();
        this.m_StorageItemObjList[iIdx].DoCorrectBlueBGPic();
        this.m_StorageItemObjList[iIdx].DoCorrectPinkLockShow();

        this.m_StorageItemObjList[iIdx].DoCorrectBoxCollider();

        if (this.m_StorageItemObjList[iIdx].ID == 0)
        {
            g_Func.SetLabelShow(this.m_StorageItemObjList[iIdx].Lab_Quant, string.Empty);
        }
        else
        {
            g_Func.SetLabelShow(this.m_StorageItemObjList[iIdx].Lab_Quant,
                this.m_StorageItemObjList[iIdx].number.ToString());
        }

    }

    #endregion
}
