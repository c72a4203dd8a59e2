/*
 * Configures the shared utensil storage form as a 10-slot book desk. It follows the same rules as
 * the book case, differing in item kind, form type, toggle group 140 and message codes. Blueprints
 * are checked on selection and again on storing. Each stored item is sent as its own (5, 11)
 * message with the bag slot and storage slot bytes. Each item taken out is sent as (5, 12) with
 * its storage slot byte, limited by the free bag grids.
 */
using Game.Type;
using System;
using Game.Type.Role;
using UnityEngine;
using static Game.Data.DataMgrs;
using System.Net.Sockets;
using Game.Connect;
using Game.Utility;
using Game.Logic;
using static WL;

public class CUI_BookDeskStorageForm : CUI_BaseUtensilStorageForm {
    //Constructor
    public CUI_BookDeskStorageForm()
        : base() {
    }

    public override Game.Type.E_Itemkind EStorageItemkind {
        get { return Game.Type.E_Itemkind.BookDeskSaveItem; }
    }

    public override Game.Type.E_FormType EFormType {
        get { return Game.Type.E_FormType.BookDesk; }
    }

    public override CUI_BaseUtensilStorageForm.E_FromKind EFromKind {
        get { return CUI_BaseUtensilStorageForm.E_FromKind._10Grid; }
    }

    public override Game.Type.E_PopInfoShowkind EPopInfoShowkind {
        get { return Game.Type.E_PopInfoShowkind.BookDeskSaveItem; }
    }

    //选取的物 → 横轴
    public override byte SelectedKind {
        get { return 34; }
    }
    //储物箱格子数
    public override byte SaveSpaceCount {
        get { return 10; }
    }

    //储物箱ToggleGroup编码
    public override int ToggleGroupNo {
        get { return 140; }
    }

    public override string StorageDesc {
        get { return "书桌({0:D}格，仅限存取交通工具设计图)"; }
    }

    //执行存物的方法
    public override void DoPutInMethod() {
        Cplayer rPlayer = InGamePlayer;
        if (rPlayer == null)
            return;
        if (rPlayer.Thing == null)
            return;

        // Passed by ref to FindEmpthStorage, so the next item's lookup starts from whatever value
        // the previous lookup left.
        int iEmptyStorageIndex = 1;
        int iStorageIndex = 0;
        string strPacket = string.Empty;

        // Only bag slots 1 to 50 that are selected, hold an item and are blueprints produce a
        // message.
        for (int Count = 1; Count <= 50; Count++) {
            if (!mSelectItemList[Count])
                continue;
            if (rPlayer.Thing[Count].ID == 0)
                continue;

            //只有设计图可存入书桌
            if (ItemData.IsBluePrint(rPlayer.Thing[Count].ID) == 0) {
                continue;
            }

            iStorageIndex = this.FindEmpthStorage(ref iEmptyStorageIndex);
            // A result of 0 ends the loop with a notice; messages already sent for earlier items
            // are not undone.
            if (iStorageIndex == 0) {
                UIHandle.AC_shortMsgForm.showMsg("书桌空间不足", 2.0f);
                return;
            }
            strPacket = CBaseConnect.ByteToChar((byte)Count) + CBaseConnect.ByteToChar((byte)iStorageIndex);
            GameManager.FConnect.SedMessage(5, 11, strPacket);
        }
    }

    //执行拿出物的方法
    public override void DoTakeOutMethod() {
        string strPacket = string.Empty;
        int SelectCount = 0;
        int EmptyCount = 0;

        Cplayer rPlayer = InGamePlayer;
        if (rPlayer == null)
            return;
        if (rPlayer.Thing == null)
            return;

        EmptyCount = GameManager.ThingManage.GetEmptyGridCount();
        if (EmptyCount <= 0) {
            UIHandle.AC_shortMsgForm.showMsg("身上物品栏不足", 4.0f);
            return;
        }

        for (int Count = 1; Count <= SaveSpaceCount; Count++) {
            if (mSelectStorageItemList[Count]) ++SelectCount;
        }
        if (SelectCount == 0)
            return;

        // Caps the sends at the free bag grids. Example: 3 selected with 1 free grid sends only
        // the first selected slot, then returns at the second.
        if (SelectCount > EmptyCount)
            SelectCount = EmptyCount;
        for (int Count = 1; Count <= SaveSpaceCount; Count++) {
            if (mSelectStorageItemList[Count]) {
                if (SelectCount <= 0)
                    return;
                --SelectCount;
                strPacket = CBaseConnect.ByteToChar((byte)Count);
                GameManager.FConnect.SedMessage(5, 12, strPacket);
            }
        }
    }

    public override void OnAppearDoMethod() {
    }

    public override void OnDisAppearDoMethod() {
    }

    public override bool DoSelectBodyItemMethod(int iThingGridIdx) {
        bool IsCanSelect = false;

        // Accepts only bag indexes 1 to 50. Empty slots are refused silently, while non-blueprints
        // and locked items are refused with a notice.
        if (iThingGridIdx <= 0 || iThingGridIdx > 50)
            return IsCanSelect;

        Cplayer rPlayer = InGamePlayer;

        if (rPlayer == null)
            return IsCanSelect;

        if (rPlayer.Thing[iThingGridIdx].ID == 0)
            return IsCanSelect;

        if (ItemData.IsBluePrint(rPlayer.Thing[iThingGridIdx].ID) == 0) {
            UIHandle.AC_shortMsgForm.showMsg("非设计图不得存入", 4.0f);
            return IsCanSelect;
        }

        if (!GameManager.ThingManage.ThingIsIdle(iThingGridIdx)) {
            UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 4.0f);
            return IsCanSelect;
        }

        IsCanSelect = true;
        return IsCanSelect;
    }

}
