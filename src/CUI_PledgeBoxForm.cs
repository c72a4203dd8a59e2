/*
 * Drives a 25-slot storage window for pledge items. Fixed property overrides give the shared
 * storage base its item kind, form type, slot count and description text, and three method
 * overrides handle the player's actions. A bag item can be selected only if it is non-empty,
 * passes the client lock check, is idle and is a pledge item. Putting in sends one server message
 * per selected pledge item to a free storage slot. Taking out sends one message per selected
 * storage slot, capped by the number of free bag slots. Both transfers read the inherited
 * selection lists and mwFurIdx.
 */
using System;
using Game.Type;
using Game.Connect;
using UnityEngine;
using Game.Data;

public class CUI_PledgeBoxForm : CUI_BaseUtensilStorageForm
{
    #region 屬性(UI_Properties)

    public CUI_PledgeBoxForm() : base() { }

    public override Game.Type.E_Itemkind EStorageItemkind
    {
        get { return Game.Type.E_Itemkind.PledgeItem; }
    }

    public override Game.Type.E_FormType EFormType
    {
        get { return Game.Type.E_FormType.PledgeBox; }
    }

    public override CUI_BaseUtensilStorageForm.E_FromKind EFromKind
    {
        get { return CUI_BaseUtensilStorageForm.E_FromKind._25Grid; }
    }

    public override E_PopInfoShowkind EPopInfoShowkind
    {
        get { return E_PopInfoShowkind.PledgeItem; }
    }

    public override byte SelectedKind
    {
        get { return 34; }
    }

    public override byte SaveSpaceCount
    {
        // Also bounds both take-out loops, which scan storage slots 1 through 25.
        get { return 25; }
    }

    public override int ToggleGroupNo
    {
        get { return 160; }
    }

    public override string StorageDesc
    {
        // The {0:D} placeholder needs an integral argument, because a non-integer value with the D
        // format makes string formatting throw.
        get { return "信物柜({0:D}格，仅限存取任务道具)"; }
    }

    #endregion 屬性(UI_Properties)

    #region 共用方法(UI_Methods)

    public override void OnAppearDoMethod()
    {

    }

    public override void OnDisAppearDoMethod()
    {

    }

    public override void DoPutInMethod()
    {
        Cplayer _player = WL.InGamePlayer;
        if (_player == null) { return; }
        if (_player.Thing == null) { return; }

        // 先求出玩家身上的栏位有多少格已经被选择存放置
        int _iSelectBodyCount = 1;
        // Stays 0 until a free slot is found; a result of 0 from FindEmpthStorage is treated as a
        // full storage.
        int _iEmptyStorageIdx = 0;
        string Cmd_string = string.Empty;
        // 寻找玩家身上栏位资料是否为所点选
        for (int idx = 1; idx <= 50; ++idx)
        {
            if (!mSelectItemList[idx]) { continue; }
            if (_player.Thing[idx].ID == 0) { continue; }
            // 判断物品类型 是否 可以 放入信物柜

            if (!DataMgrs.ItemData.IsPledgeItem(_player.Thing[idx].ID))
            { continue; }

            // This is called again for every qualifying item, with _iSelectBodyCount passed by
            // reference so the call can carry its value from one item to the next.
            _iEmptyStorageIdx = FindEmpthStorage(ref _iSelectBodyCount);
            // Returning here ends the loop, but messages already sent for earlier items are not
            // undone, so a full storage can leave a partial transfer.
            if (_iEmptyStorageIdx == 0) { Game.Logic.UIHandle.AC_shortMsgForm.showMsg("信物柜空间不足", 2f); return; }

            // The payload is four single-byte characters: action code 7, mwFurIdx, the target
            // storage slot and the source bag slot.
            Cmd_string = CBaseConnect.ByteToChar((byte)7); // 信物柜 存入 只传入 有勾选的 要存入的 身上物品栏 的栏位
            Cmd_string += CBaseConnect.ByteToChar((byte)mwFurIdx);
            Cmd_string += CBaseConnect.ByteToChar((byte)_iEmptyStorageIdx);
            Cmd_string += CBaseConnect.ByteToChar((byte)idx);

            // Each item goes out as its own message rather than as one batch.
            WL.GameManager.FConnect.SedMessage((byte)62, (byte)52, Cmd_string);
        }
    }

    public override void DoTakeOutMethod()
    {
        string Cmd_string = string.Empty;
        int _iSelectStorageCount = 0;
        int _iEmptyBodyCount = 0; //判断身上栏位是否足够额外放入物品

        Cplayer _player = WL.InGamePlayer;
        if (_player == null) { return; }
        if (_player.Thing == null) { return; }

        // Checked before counting the selection, so nothing is sent when the bag is full.
        _iEmptyBodyCount = WL.GameManager.ThingManage.GetEmptyGridCount();
        if (_iEmptyBodyCount <= 0) { Game.Logic.UIHandle.AC_shortMsgForm.showMsg("身上栏位空间不足", 4f); return; }

        // 先求出信物柜栏位有多少格已经被选择准备取出置
        for (int i = 1; i <= this.SaveSpaceCount; ++i)
        {
            if (mSelectStorageItemList[i])
            { _iSelectStorageCount++; }
        }
        if (_iSelectStorageCount == 0) { return; }
        // Example: with 5 slots selected and 3 free bag slots, the count drops to 3.
        if (_iSelectStorageCount > _iEmptyBodyCount) { _iSelectStorageCount = _iEmptyBodyCount; }

        for (int i = 1; i <= this.SaveSpaceCount; ++i)
        {
            if (!mSelectStorageItemList[i]) { continue; }

            // Once the cap is used up, the method returns. Selected slots are sent in ascending
            // index order, so in the example only the three lowest are taken out.
            if (_iSelectStorageCount <= 0) { return; }
            else { _iSelectStorageCount--; }
            // The payload is three single-byte characters: action code 8, mwFurIdx and the storage
            // slot to empty.
            Cmd_string = CBaseConnect.ByteToChar((byte)8); // 信物柜 取出 只传入 有勾选的 要取出的 信物柜 的栏位
            Cmd_string += CBaseConnect.ByteToChar((byte)mwFurIdx);
            Cmd_string += CBaseConnect.ByteToChar((byte)i);

            WL.GameManager.FConnect.SedMessage((byte)62, (byte)52, Cmd_string);
        }
    }

    public override bool DoSelectBodyItemMethod(int iThingGridIdx)
    {
        bool bIsChecked =false;

        // This is the same 1 to 50 range that DoPutInMethod scans.
        if (iThingGridIdx <= 0 
            || iThingGridIdx > 50)
        {
            return bIsChecked;
        }

        Cplayer _player = WL.InGamePlayer;
        if (_player == null) { return bIsChecked; }
        if (_player.Thing[iThingGridIdx].ID == 0) { return bIsChecked; }

        // 解决客户端与服务端锁定逻辑问题
        if ((WL.GameManager.ThingManage.IsClientLockCheck(iThingGridIdx,
            false, this.SelectedKind)) != 0)
        {
            // A nonzero lock result rejects the item with no message, unlike the idle check below.
            return bIsChecked;
        }

        if (!WL.GameManager.ThingManage.ThingIsIdle(iThingGridIdx))
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 4f);
            return bIsChecked;
        }

        // 判断物品类型 是否 可以 放入信物柜
        if (!(DataMgrs.ItemData.IsPledgeItem(_player.Thing[iThingGridIdx].ID)))
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此物品无法存放置", 4f);
            return bIsChecked;
        }

        // Reached only after every check above has passed.
        bIsChecked = true;
        return bIsChecked;
    }

    #endregion 共用方法(UI_Methods)
}
