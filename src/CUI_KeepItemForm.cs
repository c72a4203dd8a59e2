/*
 * Shows the player's carried things in a 10 by 5 grid of draggable Body slots, built through the
 * shared grid code when the form is created. LinkAllObj holds Visible false while it links the
 * close button and builds the slots. It stops early without the form object or its "Go_SetActive"
 * child. Hiding the form also closes the item info popup.
 */
using UnityEngine;

using Game.Utility;


using Game.Data;

using Game.Logic;

using Game.Type;
using Game.Type.Thing;


public class CUI_KeepItemForm	: CUI_ItemGridForm
{
    public CUI_KeepItemForm() : base(){ }
	

	protected override CBaseThing[]	FRefThingAry{get {if (WL.InGamePlayer != null) return WL.InGamePlayer.Thing;else return null;}}
	public override float	C_GridStartX{get{return 0;}}
	public override float	C_GridStartY{get{return 0;}}
	public override string	MyObjName	{get{return "Form_KeepItem";}}
	
	
	public override void	OnCreateDo ()
    {
		LinkAllObj();
    }

    
	/// <summary>
	/// Each show-state change refreshes the main item form while the form object exists.
	/// </summary>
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
	
	
	
	private		void		FirstGridInitDelg()
	{
	}
    
    
	private		void		DoSelectOne		(GameObject oSele)
	{
	}
}
