/*
 * Shows a small panel when a piece of furniture is picked and, when Use is pressed, opens whatever
 * the selected furniture (CHouseManager.SelectFurniture) leads to. UseFurniture first tests item
 * data (doorplate, blackboard, piano, money box), then special IDs in a switch, then storage
 * furniture. Anything left is treated as a crafting machine, and UseFurniture2 lists its recipes
 * in the house form's make list. Awake registers the singleton, binds both buttons and hides the
 * panel, so it stays hidden until shown from outside.
 */
using UnityEngine;
using Game.Utility;

/// <summary>
/// 家具面板: 點選家具後詢問要做什麼 (CHouseForm.Appear 設定 Label_0 並顯示).
/// 使用: 門牌, 黑板, 鋼琴, 寶物櫃, 書桌, 書櫃, 垃圾桶開各自的表單, 儲藏類家具打開儲藏面板, 製作機台打開製作清單 (CHouseForm.Form_MakeList).
/// </summary>
public class CFurnitureForm : MonoBehaviour
{
    public static CFurnitureForm Instance = null;

    public UILabel Label_0 = null;

    void Awake()
    {
        Instance = this;

        Label_0 = g_Func.GetChildComponent<UILabel>(gameObject, "Label_0");
        // Handlers are bound by method-name strings, so renaming OnClickUse or OnClickClose means
        // changing these strings too.
        g_Func.CreateBtnClick(gameObject, "Btn_Use", "Btn_Use", this, "OnClickUse");
        g_Func.CreateBtnClick(gameObject, "Btn_Close_s", "Btn_Close_s", this, "OnClickClose");
        // 點選家具時才顯示 (CHouseForm.Appear)
        DisAppear();
    }

    void OnDestroy()
    {
        // The static reference is cleared only if it still points to this object, so a newer
        // panel's registration survives.
        if (Instance == this)
        {
            Instance = null;
        }
    }

    void DisAppear()
    {
        g_Func.SetGOActive(gameObject, false);
    }

    // 按鈕 (CreateBtnClick 傳入按下的按鈕)
    void OnClickUse(GameObject oBtn) { UseFurniture(); }

    void OnClickClose(GameObject oBtn) { DisAppear(); }

    /// <summary>
    /// 使用所選的家具 (CHouseManager.SelectFurniture)
    /// </summary>
    public void UseFurniture()
    {
        // The panel closes before dispatch, whether or not something opens afterwards.
        DisAppear();
        TGdUtensil cFur = CHouseManager.Instance.SelectFurniture;
        if (cFur == null)
        {
            return;
        }

        // 家中的小物各開自己的表單: 門牌, 黑板, 鋼琴, 存錢箱 (道具資料判斷), 寶物櫃, 書桌, 書櫃
        Game.Data.CItemDataManager cItem = Game.Data.DataMgrs.ItemData;
        // The item-data checks run before the ID switch, so an ID matching both goes to these
        // forms; a null item manager skips straight to the switch.
        if (cItem != null && cItem.IsDoorplate(cFur.rdFur.ID) != 0)
        {
            Game.Logic.UIHandle.UI_DoorplateForm.Appear();
            return;
        }
        if (cItem != null && cItem.IsBlackBoard(cFur.rdFur.ID) != 0)
        {
            Game.Logic.UIHandle.UI_BlackBoardForm.Appear();
            return;
        }
        if (cItem != null && cItem.IsPiano(cFur.rdFur.ID) != 0)
        {
            Game.Logic.UIHandle.UI_PianoForm.Appear();
            return;
        }
        if (cItem != null && cItem.IsPiggyCase(cFur.rdFur.ID))
        {
            Game.Logic.UIHandle.MoneyBankForm.Appear();
            return;
        }
        switch (cFur.rdFur.ID)
        {
            case Game.Const.gSpecialIDConst.PledgeBoxID:
                // 信物柜: 存入/取出時送出的家具索引
                Game.Logic.UIHandle.PledgeBoxForm.mwFurIdx = cFur.FurIdx;
                Game.Logic.UIHandle.PledgeBoxForm.Appear();
                return;
            case Game.Const.gSpecialIDConst.BookDeskID:
                Game.Logic.UIHandle.BookDeskStorageForm.Appear();
                return;
            case Game.Const.gSpecialIDConst.BookCaseID:
                Game.Logic.UIHandle.BookCaseStorageForm.Appear();
                return;
            case Game.Const.gSpecialIDConst.TrashCan:
            case Game.Const.gSpecialIDConst.TrashCanCat:
            case Game.Const.gSpecialIDConst.TrashCanRabbit:
                // 垃圾桶: 回收時送出的家具索引
                Game.Logic.UIHandle.TrashCanForm.mwTrashCanFurIdx = cFur.FurIdx;
                Game.Logic.UIHandle.TrashCanForm.Appear();
                return;
            case 39023://大冰箱
            case 39132://方舟儲藏箱
            case 39157://藥水保管箱
            case 39188://醫療用具箱
                // The furniture index is stored on the storage manager before SetOpenFormType is
                // called.
                WL.GameManager.StorageManager.FurIdx = cFur.FurIdx;
                WL.GameManager.StorageManager.SetOpenFormType();
                return;
        }

        // Any furniture not matched above is treated as a crafting machine.
        UseFurniture2();
    }

    /// <summary>
    /// 打開所選家具的製作清單: 以這台機器製作的配方填入 CHouseForm.CompoundList,
    /// 每個開放的配方一列, 列名為配方在 CompoundList 的序號 (1 起).
    /// </summary>
    public void UseFurniture2()
    {
        DisAppear();
        CHouseForm cHouse = CHouseForm.Instance;
        TGdUtensil cFur = CHouseManager.Instance.SelectFurniture;
        if (cHouse == null || cFur == null || cHouse.Form_MakeList == null)
        {
            return;
        }

        // Any open make form is hidden, and the recipe list is rebuilt from scratch on every use.
        cHouse.MakeFormDisAppear();
        cHouse.CompoundList.Clear();
        if (Game.Data.DataMgrs.Compound2Data.DataMap != null)
        {
            foreach (IGameDataStruct cData in Game.Data.DataMgrs.Compound2Data.DataMap.Values)
            {
                Game.Data.COneCompoundItemRdData cOne = (Game.Data.COneCompoundItemRdData)cData;
                // A recipe belongs to this machine when its MachineId equals the furniture's item
                // ID.
                if (cOne.MachineId == cFur.rdFur.ID)
                {
                    cHouse.CompoundList.Add(cOne);
                }
            }
        }
        if (cHouse.CompoundList.Count == 0)
        {
            // With no recipes the list is not opened; a short message shows for 2 seconds instead.
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此器具没有可制作的物品", 2.0f);
            return;
        }

        // 第 0 個子物件是樣板, 不顯示
        Transform tGrid = cHouse.Form_MakeList.transform.Find("Scroll View/Grid");
        Transform tTemplate = tGrid.GetChild(0);
        for (int i = 0; i < cHouse.CompoundList.Count; ++i)
        {
            ushort wItemID = cHouse.CompoundList[i].ItemId;
            // Recipes whose product is not open for use get no row but keep their place in
            // CompoundList.
            if (!Game.Data.DataMgrs.ItemData.IsOpenUsed(wItemID))
            {
                continue;
            }
            UIToggle cRow = CDupFunc.CloneGameObject<UIToggle>(tTemplate.gameObject, new Vector3(0.0f, 0.0f));
            // The row name is the recipe's position plus one, so skipped recipes leave gaps: with
            // recipe 2 closed, the rows are named 1 and 3.
            cRow.gameObject.name = (i + 1).ToString();
            cRow.value = false;
            g_Func.SetGOActive(cRow.gameObject, true);
            UILabel uilab = g_Func.GetChildComponent<UILabel>(cRow.gameObject, "Label");
            if (uilab != null)
            {
                uilab.text = Game.Data.DataMgrs.ItemData.GetName(wItemID);
            }
            EventDelegate eveD = new EventDelegate(cHouse, "OnList1TagUp");
            // The row itself is passed to OnList1TagUp, so the handler receives the row whose name
            // identifies the recipe.
            eveD.parameters[0] = new EventDelegate.Parameter(cRow, string.Empty);
            cRow.onChange.Clear();
            cRow.onChange.Add(eveD);
        }
        // The template is hidden only after cloning; each clone was made active explicitly above.
        g_Func.SetGOActive(tTemplate.gameObject, false);
        // Asks the grid to lay out the new rows.
        tGrid.GetComponent<UIGrid>().repositionNow = true;
        g_Func.SetGOActive(cHouse.Form_MakeList, true);
    }
}
