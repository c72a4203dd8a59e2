//##Start
using UnityEngine;

using Game.Utility;


using Game.Data;

using Game.Logic;

using Game.Type;
using Game.Type.Thing;



/// <summary>
/// Base for forms that show numbered item slots. A subclass supplies the thing array and the grid
/// origin, and DoCreateGrids builds the slot objects. The drag handlers route drops through
/// CalCuDropItem, and SetGridContents redraws the slots from FRefThingAry. The slot number, the
/// object name and the array index are the same value, starting at 1.
/// </summary>
public abstract class CUI_ItemGridForm : CBaseForm
{
	/// <summary>
	/// One image per slot, indexed by slot number; entry 0 is created, but the loops here begin at
	/// 1.
	/// </summary>
	public CTCY_EquipImage[]		ItemImage = null;
	public bool						OnDropItem = false;
	public CTRE_ItemGrid		ItemGrid = null;
	protected GameObject		go_ItemGridParent = null;
	protected GameObject				go_ItemGrid;
	/// <summary>
	/// Drag component of the slot picked up in onDragStart; onDragEnd and the trash and sell
	/// handlers read it as the source of the drop.
	/// </summary>
	protected CustomDragDropItem	OriItem;
	/// <summary>
	/// Things shown in the slots, indexed like ItemImage; SetGridContents reads ID and Quant at the
	/// same index, so this array must be at least as long as ItemImage.
	/// </summary>
	protected abstract CBaseThing[]	FRefThingAry{get;}
	public abstract float			C_GridStartX{get;}
	public abstract float			C_GridStartY{get;}


	public GameObject ItemGridsParent
	{ get { return go_ItemGridParent; } }
	
	/// <summary>
	/// References are dropped before g_Func.DestroyAndGC receives the grid data.
	/// </summary>
	public virtual void OnDestroy()
	{
		OriItem				= null;
		go_ItemGridParent	= null;
		go_ItemGrid			= null;
		g_Func.DestroyAndGC(ItemGrid);
	}
	


	/// <summary>
	/// Each part is built only when it is missing, so the first call fixes the array length; later
	/// calls with another Num keep the old array.
	/// </summary>
	public virtual void OnBeforeAwake(E_Itemkind eItmKind, int Num=50)
	{
		if (!ItemGrid) 
		{
			ItemGrid = CTRE_ItemGrid.Create(50, 50);
		}
		
		if (ItemImage == null)
		{
			// Num+1 entries make indices 1 to Num valid: a 10 by 5 grid gives Num 50 and 51
			// entries.
			ItemImage = new CTCY_EquipImage[Num+1];
			for (int i=0 ; i <= Num ; i++)
			{
				if (ItemImage[i] == null)
				{
					CTCY_EquipImage.HandleCreate(ref ItemImage[i], i, eItmKind);
				}
			}
		}
	}




	/// <summary>
	/// Builds iMaxItemGridRow × iMaxItemGridCol slots under the "Items" child of Go_Active. The
	/// outer counter j moves slots along x, and the inner counter i moves them down along y. The
	/// pitch is 54 plus the fix, times the scale.
	/// </summary>
	public virtual void DoCreateGrids(GameObject Go_Active, ProcOfVoid OnCreateFirstGrid
	, E_FormType eFormType, E_Itemkind	eItmKind, 
	float xFix=0, float yFix=0, int iMaxItemGridRow=10, int iMaxItemGridCol=5,
	bool bSpec = false, bool bCanDrag=true, float fScaleGridX=1, float fScaleGridY=1)
	{
		// With bSpec the count grows by 10 to cover the shifted numbers: a 10 by 5 grid gives 60,
		// and the last slot gets number 60.
		OnBeforeAwake(eItmKind, iMaxItemGridRow * iMaxItemGridCol + (bSpec ? 10 : 0));
		
		var tr = Go_Active.transform.Find("Items");
		// Without an "Items" child no slot is built, although ItemImage and ItemGrid already
		// exist.
		if (!tr) return;
		
		go_ItemGridParent = tr.gameObject;
		//#1.Create ItemGrid0
		go_ItemGrid = WL.InstanceGameObject("ItemGrid", go_ItemGridParent);
		if (!go_ItemGrid) return;

		GameObject go_ItemGrid_Temp = null;;
		for (int j=1 ; j <= iMaxItemGridRow ; j++)
		{
			for (int i=1 ; i <= iMaxItemGridCol ; i++)
			{
				// Slot numbers run along the inner counter first: with 5 per inner run, j = 3 and
				// i = 4 give (3-1)*5+4 = 14.
				int iSort = (j-1)*iMaxItemGridCol + i;
				if (bSpec)
				{
					// bSpec shifts numbering by 10 so no slot is numbered 1; ItemImage is then
					// built with room for index Num+10.
					iSort += 10;
				}
				
				//#2.Create ItemGrids
				if (go_ItemGrid_Temp == null)
				{
					// The first slot reuses the prefab instance itself; every later slot clones the
					// previous one.
					go_ItemGrid_Temp = go_ItemGrid;
				}
				else
				{
					go_ItemGrid_Temp = NGUITools.AddChild(go_ItemGridParent, go_ItemGrid_Temp);
				}
				// The number set as the object name is what onDragStart parses back into an
				// ItemImage index.
				go_ItemGrid_Temp.name = iSort.ToString();
				
				//#3.Set Pos
				go_ItemGrid_Temp.transform.localPosition = new Vector3(
					C_GridStartX + (54 + xFix) * (j-1) * fScaleGridX,
					C_GridStartY - (54 + yFix) * (i-1) * fScaleGridY,
					0);

				// Scale is only written when it differs from 1; otherwise each slot keeps the
				// scale of the object it was cloned from.
				if (fScaleGridX != 1 || fScaleGridY != 1)
				{
					go_ItemGrid_Temp.transform.localScale = new Vector3(fScaleGridX, fScaleGridY, go_ItemGrid_Temp.transform.localScale.z);
				}
		
				//#4.Init
				ItemImage[iSort].DoLinkObj(eFormType, go_ItemGrid_Temp, true, bCanDrag);
				// Only draggable grids get the drag-start listener.
				if (bCanDrag)
				{
					UIEventListener cListener = UIEventListener.Get(go_ItemGrid_Temp);
					cListener.onDragStart = onDragStart;
				}
				// The callback runs once, right after slot 1 is linked and before any clone is
				// made, so go_ItemGrid is then the only slot built; with bSpec the callback is
				// skipped.
				if (iSort == 1 && OnCreateFirstGrid != null)
				{
					OnCreateFirstGrid();
				}
			}
		}
	}




	/// <summary>
	/// Toggles the form: a visible form goes through Disappear, and a hidden one only gets Visible
	/// set; the open button is disabled either way.
	/// </summary>
	public override void TriggerAppear()
	{
		if (BtnOpenThisForm)
		{
			BtnOpenThisForm.isEnabled = false;
		}
			
		if (Visible)
		{
			Disappear();
		}
		else
		{
			Visible = true;
		}
	}
	
	
	public override void Appear()
	{
		base.Appear();
		
		// Each time the form appears, the number form's check boxes are refreshed.
		UIHandle.UI_ThrowOrDropNumForm.TriggerAllCheckedBox();
	}
	
	
	public override void Disappear()
	{
		// Nothing happens when the form object was never set.
		if (!m_oShow) return;

		//#2.1 Close ThrowOrDropNumForm
		if (UIHandle.UI_ThrowOrDropNumForm != null)
		{
			UIHandle.UI_ThrowOrDropNumForm.Disappear();
		}
		
		//#2. Close Select
		if (ItemImage != null)
		{
			// The fixed bound 50 requires ItemImage to hold at least 51 entries.
			for (int i=1 ; i <= 50 ; i++) 
			{
				if (ItemImage[i] != null) 
				{
					ItemImage[i].DoSwitchSelectionShow(false);
				}
			}
		}

		base.Disappear();
	}

	
	/// <summary>
	/// The drop target is the argument if one is given, else the drag component on the hovered
	/// object. With both a target and a source, the move goes to CalCuDropItem. With no target, the
	/// hovered object's name picks the trash or sell handler. The slots are redrawn from
	/// FRefThingAry in every case.
	/// </summary>
	protected virtual void onDragEnd (GameObject go, CustomDragDropItem TargetItem = null)
	{
		GameObject CaptureObj = UICamera.hoveredObject;
            
		if (TargetItem == null && CaptureObj != null)
		{
			TargetItem = CaptureObj.GetComponent<CustomDragDropItem>();
		}

		if (TargetItem != null && OriItem != null)
		{
			CalCuDropItem(OriItem, TargetItem, go);
		}
		else if (OriItem != null && CaptureObj != null)
		{
			if (string.Equals(CaptureObj.name, "Btn_TrashCan")) 
			{
				ItemDragIntoTrashCan();
			}

			if (string.Equals(CaptureObj.name, "Btn_Sale")) 
			{
				ItemDragIntoSellBtn();
			}
		}

		SetGridContents();
	}



	/// <summary>
	/// Body slots 1 to 50 dragged from the Equip form are stored in m_byUseNo and passed to the
	/// item form's delete check. Hot key slots 1 to 6 are cleared locally and then sent with zero
	/// values. Other kinds and ranges are ignored.
	/// </summary>
	private void ItemDragIntoTrashCan()
	{
		if (OriItem.EquipImage.Item_Kind == E_Itemkind.Body)
		{
			if (OriItem.iTag > 0 && OriItem.iTag <= 50 && OriItem.WhichForm == E_FormType.Equip)
			{
				UIHandle.UI_ItemForm.m_byUseNo = (byte)OriItem.iTag;
				UIHandle.UI_ItemForm.B4DeleteItemCheck();
			}
		}
		else if (OriItem.EquipImage.Item_Kind == E_Itemkind.HotKey)
		{
			if (OriItem.iTag > 0 && OriItem.iTag <= 6 && OriItem.WhichForm == E_FormType.Equip)
			{
				if (UIHandle.UI_HotKeyForm != null)
				{
					UIHandle.UI_HotKeyForm.ClearHotKey((byte)OriItem.iTag, 1);
					UIHandle.UI_HotKeyForm.SendSetHotkey(0, 0, (byte)OriItem.iTag, 1);
				}
			}
		}
	}



	/// <summary>
	/// Only Body items can be sold this way; the slot number is cast to byte.
	/// </summary>
	private void ItemDragIntoSellBtn()
	{
		if (OriItem.EquipImage.Item_Kind == E_Itemkind.Body)
		{
			if (UIHandle.UI_ItemForm != null)
			{
				UIHandle.UI_ItemForm.DoSellItem((byte)OriItem.iTag);
			}
		}
	}

       

   
	/// <summary>
	/// Index stays 0 when the name is not a number, so ItemImage[0] is used only if the object
	/// carries no image of its own. OriItem is replaced only when the image has a drag control;
	/// otherwise the previous source stays.
	/// </summary>
	protected void onDragStart (GameObject go)
	{
		int Index;	
		// 格子的名稱是序號; 拖曳元件記著它的圖 (名稱不是序號的裝備格 "Equip1" 也是), 有就以它為準
		int.TryParse(go.name, out Index);
		CustomDragDropItem cDrag = go.GetComponent<CustomDragDropItem>();
		CTCY_EquipImage cImg = cDrag != null && cDrag.EquipImage != null ? cDrag.EquipImage : ItemImage[Index];

		if (cImg.CtrlDragDrop)
		{
			cImg.CtrlDragDrop.StartDragging();
			OriItem = cImg.CtrlDragDrop;
		}

		//#2.設置拖曳時的圖片屬性。
		//#2.1 Finding ClonObj
		var tmpObj	= GameObject.Find(go.name + "(Clone)");
		// The copy is matched by the slot name plus the "(Clone)" suffix Unity gives instantiated
		// objects. Its listener calls onDragEnd without a target, so the hovered object decides
		// the drop.
		if (tmpObj != null)
		{
			// 拖曳的是複製品: 放開時由它通知
			UIEventListener.Get(tmpObj).onDragEnd = oClone => onDragEnd(oClone);
			//#1.1 Hide the grid if need.
			var Tr		= tmpObj.transform.Find("BigItemBg");
			if (Tr != null)
			{
				g_Func.SetGOActive(Tr.gameObject, false);
			}
			//#1.2 Hide the quant label if need.
			Tr			= tmpObj.transform.Find("quant");
			if (Tr != null)
			{
				g_Func.SetGOActive(Tr.gameObject, false);
			}
          
            //#1.3 Get&Set UIPanel(To lit up the top)
            UIPanel panel = tmpObj.GetComponent<UIPanel>();
            if (panel == null)
            {
                panel = tmpObj.AddComponent<UIPanel>();
            }
            if (panel != null)
            {
                panel.depth = 40010;
            }
        }

        
        //#2.2 Disable Collider
        if (cImg.CtrlDragDrop)
		{
			cImg.CtrlDragDrop.EnableUIColl();
		}
	}




	//Comment This Flow, Use by the outside.
	public void		HandleDropItem		(CustomDragDropItem LinkedItem, 
	CustomDragDropItem DestItem, GameObject gogo)
	{
		// Public entry so other forms can run the same drop rules.
		CalCuDropItem(LinkedItem, DestItem, gogo);
	}
	
	/// <summary>
	/// Checks run in a fixed order: special states, the selected lock, the lock kind, the used flag
	/// and an idle destination, then the destination number. Only after these is the route chosen
	/// by the source and destination kinds. Each refusal returns before anything is sent.
	/// </summary>
	protected void	CalCuDropItem	(CustomDragDropItem LinkedItem, 
	CustomDragDropItem aDestItem, GameObject gogo)
	{
		int iEndPos;
		Vector3	v3;
		v3 = Vector3.zero;
		
		//#1.物品格位切换。
		CTCY_EquipImage	Linkeds		= LinkedItem.EquipImage;
		CTCY_EquipImage	Dests		= aDestItem.EquipImage;
		Cplayer			player		= WL.InGamePlayer;
		int				int_iStart	= LinkedItem.iTag;
		iEndPos						= aDestItem.iTag;	
			
		// A vendor, stall or bone state on either side cancels the drop without a message.
		if (Linkeds.isVender  || Dests.isVender  ||
		    Linkeds.isStallUtensil || Dests.isStallUtensil ||
		    Linkeds.isStallInHome|| Dests.isStallInHome||
		    Linkeds.isUseBone     || Dests.isUseBone) 
		{
			return;
		}
		
		//#A 四個鎖定
		//#1.Selected Lock
		if (Linkeds.SelectedKind > 0)
		{
			if (Linkeds.Item_Kind == E_Itemkind.Body)
			{
				if (WL.GameManager.ThingManage.IsClientLockCheck(int_iStart) == 0) 
				{
					UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 1.5f);
				}
			} 
			else
			{
				UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 1.5f);
			}
			return;
		}
		else if (Dests.SelectedKind > 0)
		{
			UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 1.5f);
			return;
		}

		//#2.LockKind Lock
		if (Linkeds.isLockKind > 0)
		{
			if (Linkeds.Item_Kind == E_Itemkind.Body)
			{
				if (!WL.GameManager.ThingManage.ThingIsIdle(int_iStart) )
				{
					UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 1.5f);
					return;
				}
			} 
			UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 1.5f);
			return;
		}
		else if (Dests.isLockKind > 0)
		{
			UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 1.5f);
			return;
		}

		//#3.isUsed Lock
		if (Linkeds.isUsed > 0) return;
		// The idle check uses the destination number for every kind of destination.
		if (!WL.GameManager.ThingManage.ThingIsIdle(aDestItem.iTag) )
		{
			UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 1.5f);
			return;
		}
		
		//#B 傳送
		if (iEndPos <= 0) return;		//傳送的目的位置不可為0(目前還沒用到的位置).
		if ((Linkeds.Item_Kind == E_Itemkind.Body && Dests.Item_Kind == E_Itemkind.Body)
		    || (Linkeds.Item_Kind == E_Itemkind.Bank && Dests.Item_Kind == E_Itemkind.Body)
		    || (Linkeds.Item_Kind == E_Itemkind.Body && Dests.Item_Kind == E_Itemkind.Bank)
		    || (Linkeds.Item_Kind == E_Itemkind.Body && Dests.Item_Kind == E_Itemkind.GarageSpace)
		    || (Linkeds.Item_Kind == E_Itemkind.GarageSpace && Dests.Item_Kind == E_Itemkind.Body)
		   )
		{
			// Both numbers must fit slots 1 to 50: a source of 0 or 51, or a destination of 51,
			// ends the move.
			if (int_iStart <= 0 || int_iStart > 50 || iEndPos > 50) return;
			if (Linkeds.Item_Kind == E_Itemkind.Body && Dests.Item_Kind == E_Itemkind.Body && int_iStart == iEndPos) return;
      
			//Item 與 Item2 傳送

			//身上 --> ##
			if (Linkeds.Item_Kind == E_Itemkind.Body)
			{
				//#1.物品減少
				if (player.Thing[int_iStart].Quant < 1) return;

				//#2.傳送至身上
				if (Dests.Item_Kind == E_Itemkind.Body)
				{
					//同格不傳送
					if (int_iStart == iEndPos) return;

					//單格物品傳送
					if (player.Thing[int_iStart].Quant == 1)
					{
						// A single item moves with quantity 1 and needs no number form.
						DropItem((byte)int_iStart, 1, (byte)iEndPos);
					}
					//物品堆傳送
					else
					{
						bool bOpenForm = false;
						// bOpenForm marks that the stack case was handled here. It is set only for
						// Equip-to-Equip or Compound-to-Compound drops while Flags.Systems exists;
						// every other stack drop opens the number form.
						if (aDestItem.WhichForm == E_FormType.Equip && LinkedItem.WhichForm == E_FormType.Equip
						    || aDestItem.WhichForm == E_FormType.Compound && LinkedItem.WhichForm == E_FormType.Compound)
						{
							if (Flags.Systems != null)
                            {
								// A destination holding a different item gets the whole stack: 5
								// of one item dropped on a different item sends DropItem(start, 5,
								// end).
								if (player.Thing[(int)(byte)iEndPos].ID > 0 && player.Thing[int_iStart].ID != player.Thing[(int)(byte)iEndPos].ID)
								{
									DropItem((byte)int_iStart, player.Thing[int_iStart].Quant, (byte)iEndPos);
								}
								else if (Flags.Systems.SwitchFlagAry[11] == 1)
                                {
									// With switch flag 11 equal to 1 the player picks the amount
									// in the number form; otherwise the whole stack moves.
									UIHandle.UI_ThrowOrDropNumForm.SetMoveToWhitchGrid(E_ThrowOrDropType.GridToGrid, (byte)int_iStart, (byte)iEndPos);
								}
								else
								{
									DropItem((byte)int_iStart, player.Thing[int_iStart].Quant, (byte)iEndPos);
								}
								bOpenForm = true;
							}
						}
                        if (!bOpenForm)
						{ 
                            UIHandle.UI_ThrowOrDropNumForm.SetMoveToWhitchGrid(E_ThrowOrDropType.GridToGrid, (byte)int_iStart, (byte)iEndPos);
						}
					}
				}
				//#3.傳送至錢莊
				else if (Dests.Item_Kind == E_Itemkind.Bank)
				{
					// Empty sources send nothing, and camp items are refused.
					if (Linkeds.ID != 0)
					{
						COneItemData Item = DataMgrs.ItemData.GetOneItem(Linkeds.ID);
						if (DataMgrs.ItemData.IsCampItem(Item.ID))
						{
							UIHandle.AC_shortMsgForm.showMsg("帐篷类的物品不得放入仓库中", 2.0f);
							return;
						}

						UIHandle.UI_BankForm.SendBagDropToBank((byte)int_iStart, (byte)iEndPos);
					}
				}
				//#4.傳送至家具庫
				else if (Dests.Item_Kind == E_Itemkind.GarageSpace)
				{
					// A furniture index from 1 to 130 on a floor other than the player's closes
					// the storage form and stops the move.
					if (UIHandle.UI_StorageGrid50Form.m_UseFurIdx > 0 && UIHandle.UI_StorageGrid50Form.m_UseFurIdx <= 130 
						&& CUtensilManage.Instance.FurnitureAry[UIHandle.UI_StorageGrid50Form.m_UseFurIdx].FloorIdx != player.NowFloorIdx)
					{
						UIHandle.UI_StorageForm.Disappear();
						return;
					}

                    // Camp items, item bags and one fixed item ID are refused before the whole
                    // stack is sent.
                    if (Linkeds.ID != 0)
                    {
                        COneItemData Item = DataMgrs.ItemData.GetOneItem(Linkeds.ID);
                        if (DataMgrs.ItemData.IsCampItem(Item.ID))
                        {
                            UIHandle.AC_shortMsgForm.showMsg("帐篷类的物品不得放入仓库中", 2.0f);
                            return;
                        }
                        if (DataMgrs.ItemData.IsItemBag(Item.ID))
                        {
                            UIHandle.AC_shortMsgForm.showMsg(Item.Name + "不得放入仓库中", 2.0f);
                            return;
                        }
                        if (Item.ID == 39111)
                        {
                            UIHandle.AC_shortMsgForm.showMsg(Item.Name + "不得放入仓库中", 2.0f);
                            return;
                        }
                        UIHandle.UI_StorageGrid50Form.SendMoveItemToGarage((byte)int_iStart, (byte)iEndPos, player.Thing[int_iStart].Quant, true);
                    }
				}
			}

			//錢莊 --> ##
			else if (Linkeds.Item_Kind == E_Itemkind.Bank)
			{
				//#1.
				if (player.BankThing[int_iStart].Quant < 1) return;
				
				//提出錢庄至身上
				UIHandle.UI_BankForm.BankGrid.SendBankDropToBag((byte)int_iStart, (byte)iEndPos);
			}

			//家具庫 --> ##
			else if (Linkeds.Item_Kind == E_Itemkind.GarageSpace)
			{
				//#1.
				if (player.Storage50Space[int_iStart].Quant < 1) return;
				
				//提出家具庫裡的物件
				UIHandle.UI_StorageGrid50Form.SendMoveGarageToItem((byte)int_iStart, (byte)iEndPos, player.Storage50Space[int_iStart].Quant, true);
			}
		

			// Every transfer pair ends here, so none falls through to the routes below.
			return;
		}
		
		//Equip And Bag --> Equip
		else if (Linkeds.Item_Kind == E_Itemkind.Body && Dests.Item_Kind == E_Itemkind.Equip)
		{
			// Only the source slot is sent, not the equip slot dropped on.
			WL.GameManager.EquipManage.SedFitEquip(int_iStart);
			return;
		}
		
		//Equip --> Bag
		else if (Linkeds.Item_Kind == E_Itemkind.Equip && Dests.Item_Kind == E_Itemkind.Body)
		{
			// The equip kind, not a slot number, names the source.
			WL.GameManager.EquipManage.SedUnFitEquip(LinkedItem.EquipImage.Equip_Kind, aDestItem.iTag);
			return;
		}
		
		//Item2 與 Item2 傳送
		else if (Linkeds.Item_Kind == E_Itemkind.Bank && Dests.Item_Kind == E_Itemkind.Bank)
		{
			if (int_iStart <= 0 || int_iStart > 50 || iEndPos > 50) return;
			if (int_iStart == iEndPos) return;
			if (player.BankThing[int_iStart].Quant < 1) return;
			
			// A drop on the BankDown form moves the dragged object under the bank grid's parent
			// before the move is sent.
			if (aDestItem.WhichForm == E_FormType.BankDown)
			{
				gogo.transform.parent = UIHandle.UI_BankForm.BankGrid.ItemGridsParent.transform;
				v3 = gogo.transform.localPosition;
				v3 -= new Vector3(UIHandle.UI_BankForm.BankGrid.C_GridStartX, UIHandle.UI_BankForm.BankGrid.C_GridStartY);
			}
			v3 += new Vector3(27,-27,0);
			
			if (int_iStart == iEndPos) return;
			if (player.BankThing[int_iStart].Quant > 0)
			{
				UIHandle.UI_BankForm.BankGrid.SendMoveBankItem((byte)int_iStart, (byte)iEndPos);
			}
			
			return;
		}

		//Bag --> HotKey
		else if (Linkeds.Item_Kind == E_Itemkind.Body && Dests.Item_Kind == E_Itemkind.HotKey)
		{
			// Only drops between Equip forms set a hot key, using the item ID in this form's image
			// for the source slot.
			if (LinkedItem.WhichForm == E_FormType.Equip && aDestItem.WhichForm == E_FormType.Equip)
			{
				UIHandle.UI_HotKeyForm.SetHotKey(E_HotKeyKind.HotKey_Item, ItemImage[int_iStart].ID, iEndPos);
			}
			return;
		}

		//Bag --> ShortcutThrow
		else if (Linkeds.Item_Kind == E_Itemkind.Body && Dests.Item_Kind == E_Itemkind.ThrowForm)
		{
			// The item ID is cast to ushort for the throw form.
			if (UIHandle.UI_AutoPlayForm != null)
			{
				if (UIHandle.UI_AutoPlayForm.mAutoThrowForm != null)
				{
					UIHandle.UI_AutoPlayForm.mAutoThrowForm.SetFormThrowID(iEndPos, 
					                                              (ushort)ItemImage[int_iStart].ID);
				}
			}
			return;
		}
		
		else if (Linkeds.Item_Kind == E_Itemkind.GarageSpace && Dests.Item_Kind == E_Itemkind.GarageSpace)
		{
			// Only Storage50-to-Storage50 moves of a real item go on, with the same floor check as
			// a move into storage.
			if (LinkedItem.WhichForm == E_FormType.Storage50 && aDestItem.WhichForm == E_FormType.Storage50 && Linkeds.ID != 0)
			{
                    // 处理家具仓库的维护状态。
                    if (UIHandle.UI_StorageGrid50Form.m_UseFurIdx > 0 && UIHandle.UI_StorageGrid50Form.m_UseFurIdx <= 130
                      && CUtensilManage.Instance.FurnitureAry[UIHandle.UI_StorageGrid50Form.m_UseFurIdx].FloorIdx != player.NowFloorIdx)
                    {
                        UIHandle.UI_StorageForm.Disappear();
                        return;
                    }
				UIHandle.UI_StorageGrid50Form.SendMoveGarageItem((byte)int_iStart, (byte)iEndPos, player.Storage50Space[int_iStart].Quant, true);
			}
			return;
		}

		//Cupboard
		else if (Dests.Item_Kind == E_Itemkind.BigCupboardSaveItem ||
		         Dests.Item_Kind == E_Itemkind.SmallCupboardSaveItem)
		{
			if (Linkeds.Item_Kind == E_Itemkind.Body)
			{
				// Size is 10 for the big cupboard and 5 for the small one, and FindEdmItem
				// returning 0 stops the save with a message. The item must then be 1 by 1, have
				// bit 32 of Restrict clear, and not be a camp item.
				byte Size	= 0;
				if (Dests.Item_Kind == E_Itemkind.BigCupboardSaveItem)
				{
					Size	= 10;
				}
				else if (Dests.Item_Kind == E_Itemkind.SmallCupboardSaveItem)
				{
					Size	= 5;
				}

				if (WL.GameManager.StorageManager.FindEdmItem(Size) == 0)
				{
					UIHandle.AC_shortMsgForm.showMsg("已经满了，无法再放入了", 2.0f);
					return;
				}
				
				COneItemData	Item = DataMgrs.ItemData.GetOneItem(Linkeds.ID);
				if (Item.ItemW != 1 || Item.ItemH != 1)
				{
					UIHandle.AC_shortMsgForm.showMsg("物品过大，无法摆放", 1.0f);
					return;
				}

				if ((Item.Restrict & 32) != 0)
				{
					UIHandle.AC_shortMsgForm.showMsg("此物品不能存放", 2.0f);
					return;
				}

			
				COneItemData Item2 = DataMgrs.ItemData.GetOneItem(Linkeds.ID);
				if (DataMgrs.ItemData.IsCampItem(Item2.ID))
				{
					UIHandle.AC_shortMsgForm.showMsg("帐篷类的物品不得放入仓库中", 2.0f);
					return;
				}
				
				WL.GameManager.StorageManager.SaveCupBoardItem(int_iStart, iEndPos);
			}
			else
			{
				// Only Body sources can be put into a cupboard.
				UIHandle.AC_shortMsgForm.showMsg("此功能仅支援身上的物品", 1.5f);
			}
		}

		//SewingKit
		else if (Dests.Item_Kind == E_Itemkind.SewingItem)
		{
			if (Linkeds.Item_Kind == E_Itemkind.Body)
			{
				UIHandle.SewingKitForm.DropToSewingKitForm(int_iStart, iEndPos);
			}
			else
			{
				UIHandle.AC_shortMsgForm.showMsg("此功能仅支援身上的物品", 1.5f);
			}
		}

		//DoctorBox
		else if (Dests.Item_Kind == E_Itemkind.StoreBox ||
		         Dests.Item_Kind == E_Itemkind.PotionBox ||
		         Dests.Item_Kind == E_Itemkind.MedicalBox)
		{
			if (Linkeds.Item_Kind == E_Itemkind.Body)
			{
				// Only Body sources are saved into these boxes.
				WL.GameManager.StorageManager.DoSaveItem(int_iStart, iEndPos);
			}
			else
			{
				UIHandle.AC_shortMsgForm.showMsg("此功能仅支援身上的物品", 1.5f);
			}
		}
	}



	/// <summary>
	/// Here Will Call SendBag2BagItemMove Function
	/// </summary>
	public virtual void DropItem (byte bySIdx, byte byQuant, byte byDIdx)
	{
		// Virtual so a subclass can route a slot move elsewhere; here the move goes straight to
		// SedMoveItem.
		WL.GameManager.ThingManage.SedMoveItem(bySIdx, byQuant, byDIdx);
	}


    public virtual void DoCheck()
    {
		if (Flags.Systems == null) return;
		
		Flags.Systems.SwitchUseQuantUIFlag();
	}
  

	/// <summary>
	/// Update Only. #1 
	/// </summary>
	public virtual void	UpdateItemImage()
	{
		if (!m_oShow) return;
		
		if (ItemImage != null)
		{
			for (int i=1 ; i <= 50 ; i++)
			{
				ItemImage[i].SelectedKind	 = UIHandle.UI_ItemForm.ItemImage[i].SelectedKind;
				ItemImage[i].isStallInHome	 = UIHandle.UI_ItemForm.ItemImage[i].isStallInHome;
				ItemImage[i].isUseBone		 = UIHandle.UI_ItemForm.ItemImage[i].isUseBone;
				ItemImage[i].isLockKind		 = UIHandle.UI_ItemForm.ItemImage[i].isLockKind;
				ItemImage[i].isUsed			 = UIHandle.UI_ItemForm.ItemImage[i].isUsed;
				ItemImage[i].canDrag		 = UIHandle.UI_ItemForm.ItemImage[i].canDrag;
				ItemGrid.ItemInfoAry[i]		 = UIHandle.UI_ItemForm.ItemGrid.ItemInfoAry[i];
			}
		}

		SetGridContents();
	}


	/// <summary>
	/// Enable item collider. Called By Form
	/// </summary>
	public void	EnableItemColl ()
    {
		// The loop stops at the first slot without an image or collider, leaving later slots as
		// they were.
		for (int i=1 ; i <= 50 ; i++)
		{
			if (ItemImage[i] == null || !ItemImage[i].CtrlCollider) return;
			ItemImage[i].CtrlCollider.enabled = true;
		}
	}


	/// <summary>
	/// Close Valid. Called By Form
	/// </summary>
	public void	ItemBgSprClose	(int iSIdx)
	{
		// Hides the selection and both overlay pictures of one slot, only while FShowObj is set
		// and the slot exists.
		if (!FShowObj) return;
		
		if (ItemImage == null || ItemImage[iSIdx] == null) return;

		ItemImage[iSIdx].DoSwitchSelectionShow(false);
		g_Func.SetGOActive(ItemImage[iSIdx].BlueBigBGPic, false);
        g_Func.SetGOActive(ItemImage[iSIdx].PinkLockPic, false);
	}


    /// <summary>
    /// The main item form is refreshed before each slot corrects its lock picture; the loop stops
    /// at the first missing slot.
    /// </summary>
    public void CheckLockItemShow()
    {
		if (!m_oShow) return;

		//#1.
        UIHandle.UI_ItemForm.UpdateItemImage();
        //#2.
		for (int i = 1; i < ItemImage.Length; i++)
        {
            if (ItemImage[i] == null) return;
            ItemImage[i].DoCorrectPinkLockShow();
        }
    }

	
	


	/// <summary>
	/// Update ItemImage Content. #2  ##sort9
	/// </summary>
	public virtual void	SetGridContents()
	{
		// Returns when there is no player or the thing array is empty.
		if (FRefThingAry == null || FRefThingAry.Length <= 0) return;
		
		if (ItemImage == null) return;

		//#1.Clear QuantLabel
		for (int i=1 ; i < ItemImage.Length ; i++)
		{
			// Clearing in a separate pass matters: the second pass writes a wide item's quantity
			// on a later slot, and clearing inside that pass would wipe it when the loop reaches
			// that slot.
			if (ItemImage[i] != null && ItemImage[i].Lab_Quant != null)
			{
				ItemImage[i].Lab_Quant.text = string.Empty;
			}
		}
		
        //#2.Set Quant Number.
		for (int i=1 ; i < ItemImage.Length ; i++)
		{
			if (ItemImage[i] == null) continue;
			ItemImage[i].DoCorrectShowItemPic();
			ItemImage[i].DoCorrectSelectionPic();
			ItemImage[i].DoCorrectBlueBGPic();
			ItemImage[i].DoCorrectPinkLockShow();
            ItemImage[i].DoCorrectBoxCollider();

			// The label goes on slot i + size.x - 1: an item 2 wide with its head at slot 12 gives
			// 12+(2-1) = 13, written only if slot 13 records 12 as its head.
			if (FRefThingAry[i].ID > 0 && ItemImage[i].Lab_Quant)
			{
                TPoint size = CTRE_ItemGrid.GetItemSize(FRefThingAry[i].ID);
                int topQuantPos = i + (size.x - 1);
                if (ItemImage[topQuantPos].Lab_Quant != null && ItemGrid.ItemInfoAry[topQuantPos].HeadIdx == (byte)i)
                {
                    ItemImage[topQuantPos].Lab_Quant.text = FRefThingAry[i].Quant.ToString();
                }
			}
		}
	}
}
//##End
