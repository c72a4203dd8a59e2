/*
 * Shows the player's carried things in a 10 by 5 grid of draggable Body slots built through the
 * shared grid code, and a click on a slot opens the item info popup. LinkAllObj holds Visible
 * false while it links the close button and builds the slots. The first-slot callback adds the
 * click handler, and hiding the form closes the popup again.
 */
using UnityEngine;

using Game.Utility;


using Game.Data;

using Game.Logic;

using Game.Type;
using Game.Type.Thing;


public class CUI_KeepPetForm	: CUI_ItemGridForm
{
	public CUI_KeepPetForm() : base() { }	

	protected override CBaseThing[]	FRefThingAry{get {if (WL.InGamePlayer != null) return WL.InGamePlayer.Thing;else return null;}}
	public override float	C_GridStartX{get{return 0;}}
	public override float	C_GridStartY{get{return 0;}}
	public override string	MyObjName	{get{return "Form_KeepPet";}}
	
	
	public override void	OnCreateDo ()
    {
		LinkAllObj();
    }

    
	public override void	OnShowStateChange ()
	{
		if (m_oShow != null)
		{
			UIHandle.UI_ItemForm.UpdateItemImage();
		}
	}
	
	
	public		void		Appear			(E_NpcStoreKind	eKind)
	{
		base.Appear();
	}



	public override void	Disappear		()
    {
		base.Disappear();

		if (CMainForm.Instance != null)
		{
            CMainForm.Instance.ShowPopItemInfo(false, null, E_PopInfoShowkind.None);
		}
	}
	
	private		void		LinkAllObj		()
	{
		if (!m_oShow) return;

		Visible 		= false;
		var tmpObj		= m_oShow.transform.FindChild("Go_SetActive");
		if(!tmpObj) return;

		g_Func.UIBtnAddClickMethod(tmpObj.gameObject, "Btn_Close", this, "Disappear", true, false);
		DoCreateGrids(tmpObj.gameObject, FirstGridInitDelg, E_FormType.TradeItem, E_Itemkind.Body, 0, 0,10, 5, false, true, 1, 1);
		Visible 		= true;
	}
	
	
	
	// 格子建好後: 點一格選它 (同 CUI_SaleToNpcForm)
	private		void		FirstGridInitDelg()
	{
		// This runs when only slot 1 has been built, and that slot's object is passed to
		// DoSelectOne as the clicked object.
		UIEventTrigger trigger = go_ItemGrid != null ? go_ItemGrid.GetComponent<UIEventTrigger>() : null;
		if (trigger != null)
		{
			EventDelegate _NewDelg = new EventDelegate(this, "DoSelectOne");
			_NewDelg.parameters[0] = new EventDelegate.Parameter(go_ItemGrid, "gameObject");
			trigger.onClick.Add(_NewDelg);
		}
	}
    
    
	// 選了一格 (物件名稱為格子序號): 顯示該物品的資訊
	private		void		DoSelectOne		(UnityEngine.GameObject oSele)
	{
		int _pos = 0;
		// Names that are not numbers, numbers outside ItemImage and empty slots open nothing.
		if (!FShowObj || ItemImage == null || oSele == null || !int.TryParse(oSele.name, out _pos)) return;
		if (_pos <= 0 || _pos >= ItemImage.Length || ItemImage[_pos] == null || ItemImage[_pos].ID <= 0) return;
		CMainForm.Instance.ShowPopItemInfo(true, ItemImage[_pos], E_PopInfoShowkind.Body);
	}
}
