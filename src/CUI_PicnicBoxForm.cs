/*
 * Manages the picnic-box storage window. It moves the player's selected carried items into the
 * box's 15 grids and takes selected grids back out, sending one network request per item instead
 * of changing local data. Every operation first confirms that PicnicBoxItemIdx points to a carried
 * slot from 1 to 50 that holds item ID 34376. Placing applies a fixed item filter, and
 * DoSelectBodyItemMethod applies the same filter when a slot is picked. OnAppearDoMethod and
 * OnDisAppearDoMethod set and clear the value 30 on that carried slot's image; closing also clears
 * PicnicBoxItemIdx, so later calls return early.
 */
using System;
using UnityEngine;
using Game.Data;
using Game.Connect;
using Game.Type;
using Game.Utility;

/// <summary>
/// 描述:定义战斗野餐盒窗口操作
/// </summary>
public class CUI_PicnicBoxForm : CUI_BaseUtensilStorageForm
{

    #region 构造函数
    public CUI_PicnicBoxForm()
        : base()
    {
    }
    #endregion

    #region 属性
    /// <summary>
    /// 储存物品种类
    /// </summary>
    public override E_Itemkind EStorageItemkind
    {
        get
        {
            return E_Itemkind.PicnicBoxItem;
        }
    }

    /// <summary>
    /// 窗口类型
    /// </summary>
    public override E_FormType EFormType
    {
        get
        {
            return E_FormType.PicnicBox;
        }
    }

    /// <summary>
    /// 窗格来源
    /// </summary>
    public override CUI_BaseUtensilStorageForm.E_FromKind EFromKind
    {
        get
        {
            return E_FromKind._15Grid;
        }
    }

    /// <summary>
    /// 弹窗显示模式
    /// </summary>
    public override E_PopInfoShowkind EPopInfoShowkind
    {
        get
        {
            return E_PopInfoShowkind.PicnicBoxItem;
        }
    }

    /// <summary>
    /// 选择的储存物品类别
    /// </summary>
    public override byte SelectedKind
    {
        get
        {
            // The same value 30 is written to the carried box slot's image in OnAppearDoMethod,
            // checked in OnDisAppearDoMethod, and passed to IsClientLockCheck for each item
            // placed.
            return 30;
        }
    }

    /// <summary>
    /// 储存空间数量
    /// </summary>
    public override byte SaveSpaceCount
    {
        get
        {
            // Upper bound of the 1-based storage loops in DoTakeOutMethod, so grids run from 1 to
            // 15.
            return 15;
        }
    }

    /// <summary>
    /// 互斥组号码
    /// </summary>
    public override int ToggleGroupNo
    {
        get
        {
            return 190;
        }
    }

    /// <summary>
    /// 储存描述
    /// </summary>
    public override string StorageDesc
    {
        get
        {
            // The {0:D} placeholder takes an integer formatted as a plain decimal number.
            return "战斗野餐盒({0:D}格，仅限存取补品与战斗类道具)";
        }
    }
    #endregion

    #region 方法
    /// <summary>
    /// 放入物品方法
    /// </summary>
    public override void DoPutInMethod()
    {
        Cplayer fmPlayer;
        int iFindEmptyBeginIdx;
        int iStorageGridIdx;
        string sValue;
        COneItemData fmItemData;

        fmPlayer = WL.InGamePlayer;
        if (fmPlayer == null)
        {
            return;
        }

        if (fmPlayer.Thing == null)
        {
            return;
        }
        
        // Carried slots are numbered 1 to 50; a zero or out-of-range index means no box is open,
        // so nothing is sent.
        if (fmPlayer.PicnicBoxItemIdx <= 0 || fmPlayer.PicnicBoxItemIdx > 50)
        {
            return;
        }

        // The box slot must still hold item ID 34376; if that item has been moved or replaced,
        // placing is abandoned.
        if (fmPlayer.Thing[fmPlayer.PicnicBoxItemIdx].ID != 34376)
        {
            return;
        }

        // The empty-grid search starts at grid 1, and its start index is kept for the whole loop
        // instead of being reset per item.
        iFindEmptyBeginIdx = 1;
        iStorageGridIdx = 0;
        sValue = string.Empty;
        fmItemData = new COneItemData();
        // Walks every carried slot from 1 to 50; each selected slot that passes all the checks
        // below produces its own put-in request, and a failed check only skips that slot.
        for (int i = 1; i <= 50; i++)
        {
            if (mSelectItemList[i] == false)
            {
                continue;
            }
            if (fmPlayer.Thing[i].ID == 0)
            {
                continue;
            }
            if (fmPlayer.Thing[i].Quant == 0)
            {
                continue;
            }
            // Looks up the item definition by ID; a result whose ID is 0 is treated as having no
            // definition.
            fmItemData = DataMgrs.ItemData.GetOneItem(fmPlayer.Thing[i].ID);
            if (fmItemData.ID == 0)
            {
                continue;
            }
            if (fmItemData.OpenUsed != 0)
            { // 预留改变物件属性使用否 0 为否,1为是
                continue;
            }
            // Kind 24 passes unless both attributes are 0; any other kind must be 23 or 32 and
            // have 25 or 26 in Attribute[0] or Attribute[1]. For example, kind 23 with attributes
            // {0, 26} passes, while kind 32 with {3, 4} is rejected with a message.
            if (fmItemData.Kind == 24)
            {  //物品种类,24:怪物掉落道具,其子种类0和1都为0,就是其它怪物掉落道具
                if (fmItemData.Attribute[0] == 0 && fmItemData.Attribute[1] == 0)
                {
                    // 物品种类错误
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此物品无法存放置", 2f);
                    continue;
                }
            }
            else
            {
                if (fmItemData.Kind != 23 && fmItemData.Kind != 32)
                {
                    //物品种类,23:补品  32:合成材料
                    // 物品种类错误
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此物品无法存放置", 2f);
                    continue;
                }

                if (fmItemData.Attribute[0] != 25 && fmItemData.Attribute[0] != 26
                     && fmItemData.Attribute[1] != 25 && fmItemData.Attribute[1] != 26)
                {
                    //不用与战斗
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此物品无法存放置", 2f);
                    continue;
                }
            }
            // A non-zero result from the client lock check skips the slot silently, unlike the
            // idle check below, which shows a message.
            if (WL.GameManager.ThingManage.IsClientLockCheck(i, true, SelectedKind) != 0)
            {
                continue;
            }

            if (!WL.GameManager.ThingManage.ThingIsIdle(i))
            {
                // 身上物品操作正在锁定中
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 2f);
                continue;
            }
            // The start index is passed by ref, so whatever the search leaves in
            // iFindEmptyBeginIdx is where the next selected item's search begins; a result of 0
            // means no free grid.
            iStorageGridIdx = FindEmpthStorage(ref iFindEmptyBeginIdx);
            if (iStorageGridIdx == 0)
            {
                //储存空间没有空位了
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("储存空间已满", 2f);
                // Returns instead of continuing, so no later selected item is tried once the box
                // is full; requests already sent for earlier items stay sent.
                return;
            }
            // Put-in payload of five bytes: operation 1, the source carried slot, the target grid,
            // a 0 byte, and the box's own carried slot.
            sValue = CBaseConnect.ByteToChar(1) +
                CBaseConnect.ByteToChar((byte)i) +
                CBaseConnect.ByteToChar((byte)iStorageGridIdx) +
                CBaseConnect.ByteToChar(0) +
                CBaseConnect.ByteToChar((byte)fmPlayer.PicnicBoxItemIdx);
            // Sent with codes 23 and 131, the same pair used for taking out; the local Thing array
            // is not changed here.
            WL.GameManager.FConnect.SedMessage((byte)23, (byte)131, sValue);
        }
    }

    /// <summary>
    /// 取出物品方法
    /// </summary>
    public override void DoTakeOutMethod()
    {
        string sValue;
        int iChangerCount;
        int iEmptyGridCount;
        Cplayer fmPlayer;

        sValue = string.Empty;
        iChangerCount = 0;
        iEmptyGridCount = 0;

        fmPlayer = WL.InGamePlayer;
        if (fmPlayer == null)
        {
            return;
        }

        if (fmPlayer.Thing == null)
        {
            return;
        }

        if (fmPlayer.PicnicBoxItemIdx <= 0 || fmPlayer.PicnicBoxItemIdx > 50)
        {
            return;
        }

        if (fmPlayer.Thing[fmPlayer.PicnicBoxItemIdx].ID != 34376)
        {
            return;
        }

        // Taking out needs at least one free carried slot; with none, a message shows for 4
        // seconds and nothing is sent.
        iEmptyGridCount = WL.GameManager.ThingManage.GetEmptyGridCount();
        if (iEmptyGridCount <= 0)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("身上物品栏不足", 4f);
            return;
        }

        // Counts every selected grid, including grids that turn out to be empty.
        for (int i = 1; i <= this.SaveSpaceCount; i++)
        {
            if (mSelectStorageItemList[i] == true)
            {
                iChangerCount += 1;
            }
        }
        if (iChangerCount == 0)
        {
            return;
        }
        // For example, 4 selected grids and 2 free carried slots reduce the count to 2.
        if (iChangerCount > iEmptyGridCount)
        {
            //当前选择数量太多，减去到小于或等于物品栏的空闲空间
            iChangerCount = iEmptyGridCount;
        }

        // Sends requests in grid order until the clamped count is used up. Empty selected grids
        // are skipped without using up the count, so with grids 1 (empty), 3 and 5 selected and a
        // count of 2, grids 3 and 5 are requested.
        for (int i = 1; i <= this.SaveSpaceCount; i++)
        {
            if (iChangerCount <= 0)
            {
                return;
            }
            if (mSelectStorageItemList[i] == false)
            {
                continue;
            }
            if (fmPlayer.PicnicBoxSpace[i].ID == 0)
            {
                continue;
            }
            if (fmPlayer.PicnicBoxSpace[i].Quant == 0)
            {
                continue;
            }
            iChangerCount -= 1;

            // Take-out payload of four bytes: operation 2, the storage grid, a 0 byte, and the
            // box's carried slot.
            sValue = CBaseConnect.ByteToChar(2) +
                CBaseConnect.ByteToChar((byte)i) + CBaseConnect.ByteToChar(0) +
                CBaseConnect.ByteToChar((byte)fmPlayer.PicnicBoxItemIdx);
            WL.GameManager.FConnect.SedMessage((byte)23, (byte)131, sValue);
        }
    }

    /// <summary>
    /// 界面被创建触发时方法
    /// </summary>
    public override void OnAppearDoMethod()
    {
        Cplayer fmPlayer;

        fmPlayer = WL.InGamePlayer;
        if (fmPlayer == null)
        {
            return;
        }

        if (fmPlayer.PicnicBoxItemIdx <= 0 || fmPlayer.PicnicBoxItemIdx > 50)
        {
            return;
        }

        if (fmPlayer.Thing[fmPlayer.PicnicBoxItemIdx].ID != 34376)
        {
            return;
        }

        byte fmBodyIdx = ((byte)fmPlayer.PicnicBoxItemIdx);

        // The carried box slot's image changes from 0 to 30 and is redrawn only if it is currently
        // 0; any other value is left as it is.
        if (Game.Logic.UIHandle.UI_ItemForm.ItemImage[fmBodyIdx].SelectedKind == 0)
        {
            //战斗野餐盒当前处于打开状态
            Game.Logic.UIHandle.UI_ItemForm.ItemImage[fmBodyIdx].SelectedKind = ((byte)30);
            //刷新背包格子显示情况
            UpdateItemImage(fmBodyIdx);
        }
    }

    /// <summary>
    /// 界面被销毁触发时方法
    /// </summary>
    public override void OnDisAppearDoMethod()
    {
        Cplayer fmPlayer;

        fmPlayer = WL.InGamePlayer;
        if (fmPlayer == null)
        {
            return;
        }

        if (fmPlayer.PicnicBoxItemIdx <= 0 || fmPlayer.PicnicBoxItemIdx > 50)
        {
            return;
        }

        if (fmPlayer.Thing[fmPlayer.PicnicBoxItemIdx].ID != 34376)
        {
            return;
        }

        byte fmBodyIdx = ((byte)fmPlayer.PicnicBoxItemIdx);

        // Only a slot still marked 30 is reset. Clearing PicnicBoxItemIdx here makes every other
        // method in this class return early until a box index is set again.
        if (Game.Logic.UIHandle.UI_ItemForm.ItemImage[fmBodyIdx].SelectedKind == 30)
        {
            //战斗野餐盒当前处于打开状态
            Game.Logic.UIHandle.UI_ItemForm.ItemImage[fmBodyIdx].SelectedKind = ((byte)0);
            fmPlayer.PicnicBoxItemIdx = 0;
        }
    }


    /// <summary>
    /// 选中的身上物品处理是否允许
    /// </summary>
    public override bool DoSelectBodyItemMethod(int iThingGridIdx)
    {
        bool result = false;
        COneItemData fmItemData;

        // Returns false for a slot outside 1 to 50, an empty or zero-quantity slot, or when no
        // valid box is open, all before the item definition is looked up.
        if (iThingGridIdx <= 0 || iThingGridIdx > 50)
        {
            return result;
        }

        Cplayer fmPlayer;

        fmPlayer = WL.InGamePlayer;
        if (fmPlayer == null)
        {
            return result;
        }

        if (fmPlayer.Thing[iThingGridIdx].ID == 0)
        {
            return result;
        }

        if (fmPlayer.Thing[iThingGridIdx].Quant == 0)
        {
            return result;
        }

        if (fmPlayer.PicnicBoxItemIdx <= 0 || fmPlayer.PicnicBoxItemIdx > 50)
        {
            return result;
        }

        if (fmPlayer.Thing[fmPlayer.PicnicBoxItemIdx].ID != 34376)
        {
            return result;
        }

        // The checks below repeat DoPutInMethod's filter in the same order, messages included, so
        // a slot accepted here passes the same tests at put-in time unless state changes in
        // between.
        fmItemData = DataMgrs.ItemData.GetOneItem(fmPlayer.Thing[iThingGridIdx].ID);
        if (fmItemData.ID == 0)
        {
            return result;
        }

        if (fmItemData.OpenUsed != 0)
        { // 预留改变物件属性使用否 0 为否,1为是
            return result;
        }

        if (fmItemData.Kind == 24)
        {  //物品种类,24:怪物掉落道具,其子种类0和1都为0,就是其它怪物掉落道具
            if (fmItemData.Attribute[0] == 0 && fmItemData.Attribute[1] == 0)
            {
                // 物品种类错误
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此物品无法存放置", 2f);
                return result;
            }
        }
        else
        {
            if (fmItemData.Kind != 23 && fmItemData.Kind != 32)
            {
                //物品种类,23:补品  32:合成材料
                // 物品种类错误
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此物品无法存放置", 2f);
                return result;
            }

            if (fmItemData.Attribute[0] != 25 && fmItemData.Attribute[0] != 26
                 && fmItemData.Attribute[1] != 25 && fmItemData.Attribute[1] != 26)
            {
                //不用与战斗
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此物品无法存放置", 2f);
                return result;
            }
        }

        if (WL.GameManager.ThingManage.IsClientLockCheck(iThingGridIdx, true, SelectedKind) != 0)
        {
            return result;
        }

        if (!WL.GameManager.ThingManage.ThingIsIdle(iThingGridIdx))
        {
            // 身上物品操作正在锁定中
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 2f);
            return result;
        }

        // Reached only when every check above has passed.
        result = true;

        return result;
    }

    /// <summary>
    /// 刷新表单
    /// </summary>
    public void FreshForm()
    {
        // Redraws both the storage grids and the carried item grids, but only while the window
        // object exists and is visible.
        if (FShowObj == null)
        {
            return;
        }
        if (GetVisible() == false)
        {
            return;
        }
        UpdateAllStorageItemImage();
        UpdateAllItemImage();
    }
    #endregion
}
