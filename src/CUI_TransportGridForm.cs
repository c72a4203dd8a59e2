/*
 * Runs the right-hand panel of the transport form, which shows up to four items staged for
 * delivery in slots 1 to 4 of the in-game player's ExpressSpace array; slot 0 is never used.
 * CUI_TransportForm drives it: its SetUseItem copies a bag item into a slot here, and its
 * UpdateItemImage calls this one to rebuild the grid. A click on a grid cell comes back through
 * CancelUseItem, which undoes the selection on both forms.
 */
using System;
using UnityEngine;

using Game;
using Game.Type;
using Game.Logic;
using Game.Type.Thing;

public class CUI_TransportGridForm : CUI_ItemGridForm
{

    /// <summary>
    /// Reads ExpressSpace instead of the bag, and yields null when no player is in game.
    /// </summary>
    protected override CBaseThing[] FRefThingAry
    {
        get
        {   return WL.InGamePlayer != null ? WL.InGamePlayer.ExpressSpace : null;
        }
    }

    public override float C_GridStartX
    {
        get { return 218f; }
    }

    public override float C_GridStartY
    {
        get { return 22f; }
    }

    public override void TriggerAppear()
    {
    }

    public override void Appear()
    {
    }
    /// <summary>
    /// Closing the form empties the staged slots, except while a delivery is running.
    /// </summary>
    public override void Disappear()
    {//关闭
        ClearUseItem();//物件回归原位
    }

    public override void OnCreateDo() { }

    public override void OnShowStateChange() { }


    public override string MyObjName
    {
        get { return "Form_Transport"; }
    }


    void Start()
    {
    }

    void Update()
    {
    }

    public bool GetVisible()
    {
        return Visible;
    }

    /// <summary>
    /// Creates the grid on first use and otherwise resets it to four cells. Each non-empty slot i
    /// is then added at index i, so a filled slot 3 still lands in cell 3 when slot 2 is empty.
    /// </summary>
    public override void UpdateItemImage()
    {
        if (!ItemGrid)
        {   ItemGrid = CTRE_ItemGrid.Create(50, 4);
        }
        else
        {   ItemGrid.DoReset(4);
        }
        Byte ItemIndex;
        for (UInt16 i = 1; i <= 4; i++)
        {
            if ((FRefThingAry[i] != null) && (FRefThingAry[i].ID != 0))
			{
				ItemIndex = (byte)i;
				ItemGrid.AddItemInto(FRefThingAry[i].ID, FRefThingAry[i].Quant, ref ItemIndex);
            }
        }
        SetGridContents();
    }

    public void FirstGridInitDelg()
    {
        UIEventTrigger ui_loatTrigger = go_ItemGrid.GetComponent<UIEventTrigger>();
        if (ui_loatTrigger != null)
        {
            EventDelegate tParmsDel = new EventDelegate(this, "CancelUseItem");
            tParmsDel.parameters[0] = new EventDelegate.Parameter(go_ItemGrid, "gameObject");
            ui_loatTrigger.onClick.Add(tParmsDel);

            ItemImage[1].GroupedToggle.group = Game.Const.gFormConst.C_TransportForm;
        }
    }

    /// <summary>
    /// The clicked cell's GameObject name is parsed as the slot number. TempExpress maps that slot
    /// back to the bag index, which the lock and idle checks work on.
    /// </summary>
    public void CancelUseItem(GameObject go_itemGridIdx)
    {
        string resultStr = go_itemGridIdx.name;
        int parseResult;
        System.Boolean parseSucceedYN = int.TryParse(resultStr, out parseResult);

        if (FRefThingAry[(int)parseResult].ID == 0)
        {   return;}

        if (WL.GameManager.ThingManage.IsClientLockCheck((Int32)UIHandle.TransportForm.TempExpress[(int)parseResult], true, 6) != (System.Byte)0)
        {
            UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 2f);
            return;
        }

        if (!WL.GameManager.ThingManage.ThingIsIdle((Int32)(UIHandle.TransportForm.TempExpress[(int)parseResult])))
        {
            UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 2f);
            return;
        }

        // The main form first releases the bag selection for this slot. The staged copy is then
        // cleared and both grids are redrawn.
        UIHandle.TransportForm.CancelUseItem((int)parseResult);
        FRefThingAry[(int)parseResult].Clear();
        UIHandle.TransportForm.UpdateItemImage();

    }

    public void SetUseItem(Int32 iBagIdx, Int32 iIdx)
    {
        // Only slots 1 to 4 are accepted; 0 and anything above 4 are ignored.
        if (iIdx == 0 || iIdx > 4)
        {
            return;
        }
        CBaseThing tThing = WL.InGamePlayer.Thing[iBagIdx];
        FRefThingAry[iIdx].CopyFrom(tThing);
        UpdateItemImage();
    }

    public void ClearOneItem(int iIdx)
    {
        if (iIdx == 0 || iIdx > 4)
        {
            return;
        }
        FRefThingAry[iIdx].Clear();
    }

    private void ClearUseItem()
    {
        if (WL.InGamePlayer == null)
        {   return;
        }
        // While a delivery is in progress, the staged items stay in place.
        if (WL.InGamePlayer.isDeliver)
        {   return;
        }
        for (UInt16 i = 1; i <= 4; i++)
        {   FRefThingAry[i].Clear();
        }
    }
}
