/*
 * Drives a vehicle-repair window laid over the player's inventory grid. At creation it wires each
 * numbered grid slot to a selection handler and builds, for every slot, an icon sprite and a
 * quantity label next to that slot's focus frame. Selecting a slot checks that the item is an
 * eligible, free vehicle, then records its index on the shared repair manager, marks the inventory
 * image with the fix-traffic selected kind, and shows the cost, a damage bar and a preview icon.
 * The Repair button asks for confirmation; the confirmed step re-checks everything, sends the
 * repair request and sets the manager's waiting flag, which blocks further selection and repair
 * until that flag is cleared.
 */
using UnityEngine;
using Game.Type;
using Game.Utility;
using Game.Data;
using static Game.Logic.UIHandle;
using Game.Connect;

public class CUI_RepairVehicleForm : CBaseForm
{
	
	
	private const string C_Btn_Close = "Btn_Close";
	private const string C_Btn_Repair = "Btn_Repair";
	private const string C_Damaged = "Damaged";
	private const string C_RepairPicBG = "input";
	private const string C_Label_NeedGreenDiamonds = "Label_NeedGreenDiamonds";
	private const string C_parent_Items_UIGrid = "background/parent_Items";
	/// <summary>
	/// Filled with a slot number through string.Format, so slot 7 gives
	/// "background/parent_Items/parent_Item7/item_Empty"; the focus path below works the same way.
	/// </summary>
	private const string C_parent_Items_BG     = "background/parent_Items/parent_Item{0:D}/item_Empty";
	private const string C_parent_Items_FocusPic = "background/parent_Items/parent_Item{0:D}/item_Focus";
	private readonly Vector3 C_ItemQuantPos = new Vector3(-17, -15, 0);
	private readonly Vector3 C_PicSize      = Vector3.one*1.5f;
	private UISprite m_RepairPicBG;
	private UILabel m_Label_NeedGreenDiamonds;
	private UIProgressBar m_Damaged;
	/// <summary>
	/// Fallback cell size; OnCreateDo replaces it with the grid's real cell size when the grid
	/// exists, and ModifyItemPicPos offsets icons by half of it.
	/// </summary>
	private Vector2 m_v2UIGridCellSize = new Vector2(54, 54);
	/// <summary>
	/// Cost of the current selection; zero means nothing is selected, and both repair steps refuse
	/// to run while it is zero.
	/// </summary>
	private byte mbyRepairCost;
	private Cplayer m_Player;
	private CThingManage m_ThingManager;
	private CRepairVehicleManager m_RepairVehicleManager;
	
	/// <summary>
	/// Index 0 is never used, so slots 1 to 50 line up directly with inventory and player thing
	/// indices.
	/// </summary>
	private rItemObj[] m_ItemObjList = new rItemObj[51];
	public override string MyObjName
	{
		get { return "Form_RepairVehicle" ; }
	}

	/// <summary>
	/// Caches the in-game player on first access; DoDisappear clears the cache so the next opening
	/// reads it again.
	/// </summary>
	private Cplayer mPlayer
	{
		get
		{
			if(m_Player == null)
			{
				m_Player = WL.InGamePlayer;
			}
			return m_Player;
		}
	}
	
	private CThingManage mThingManager
	{
		get
		{
			// Returns null while no game manager exists, so callers must null-check before use.
			if (WL.GameManager != null && m_ThingManager == null)
			{
				m_ThingManager = WL.GameManager.ThingManage;
			}
			return m_ThingManager;
		}
	}
	
	private CRepairVehicleManager mRepairVehicleManager
	{
		get
		{
			if (WL.GameManager != null && m_RepairVehicleManager == null)
			{
				m_RepairVehicleManager = WL.GameManager.RepairVehicleManager;
			}
			return m_RepairVehicleManager;
		}
	}



	public override void OnCreateDo ()
	{
		if(FShowObj == null) return;
		
		UIButton curButton	 = null;
		UISprite 		curPic			= null;
		EventDelegate	curClick		= null;	
		
		// Listeners are cleared before adding so that creating the form more than once does not
		// stack duplicate handlers.
		curButton = g_Func.GetChildComponent<UIButton>(FShowObj , C_Btn_Close);
		if(curButton != null)
		{
			curButton.onClick.Clear();
			curButton.onClick.Add(new EventDelegate(this, "DoDisappear"));
		}
		 
		curButton = g_Func.GetChildComponent<UIButton>(FShowObj , C_Btn_Repair);
		if(curButton != null)
		{
			curButton.onClick.Clear();
			curButton.onClick.Add(new EventDelegate(this, "DoAskRepair"));
		}
		
		m_Label_NeedGreenDiamonds = g_Func.GetChildComponent<UILabel>(FShowObj , C_Label_NeedGreenDiamonds);
		SetRepairCost(0);
		
		curPic = g_Func.GetChildComponent<UISprite>(FShowObj , C_RepairPicBG);
		m_RepairPicBG = AddChild(curPic , false);
		SetSpriteObjActive(m_RepairPicBG, false);
		
		m_Damaged = g_Func.GetChildComponent<UIProgressBar>(FShowObj , C_Damaged);
		g_Func.SetGOActive(m_Damaged , false);
		
		UIGrid uiGrid = g_Func.GetChildComponent<UIGrid>(FShowObj , C_parent_Items_UIGrid);
		if (uiGrid != null)
		{
			m_v2UIGridCellSize = new Vector2(uiGrid.cellWidth , uiGrid.cellHeight);
		}
		
		// Starts at 1 to match the unused slot 0. Each slot's button gets its own delegate whose
		// first parameter is bound to i, so SetSelectItem receives the slot number.
		for(int i = 1 ; i < this.m_ItemObjList.Length ; i ++)
		{
			
			curPic = g_Func.GetChildComponent<UISprite>(FShowObj , string.Format(C_parent_Items_BG , i));
			if (curPic != null && curPic.transform.parent != null)
			{
				curButton = Game.Utility.g_Func.GetComponent<UIButton>(curPic.transform.parent.gameObject);
				if(curButton != null)
				{
					curButton.onClick.Clear();
					curClick = new EventDelegate(this, "SetSelectItem");
					curClick.parameters[0].value = i; 
					curButton.onClick.Add(curClick); 
				}
			}
			
			
			// Elements are written in place through the array index, so the struct fields are
			// stored rather than changed on a copy.
			this.m_ItemObjList[i].FocusPic = g_Func.GetChildComponent<UISprite>(FShowObj , string.Format(C_parent_Items_FocusPic , i)); 
			if (this.m_ItemObjList[i].FocusPic != null)
			{
				if (curPic != null)
				{
					// Layering: empty background, then focus frame one above it, then icon and
					// quantity label one above the frame.
					this.m_ItemObjList[i].FocusPic.depth = curPic.depth + 1;
				}
				
				this.m_ItemObjList[i].ItemPic = AddChild(this.m_ItemObjList[i].FocusPic, false);
				SetSpriteObjActive(this.m_ItemObjList[i].ItemPic , false);
				
				
				if(this.m_ItemObjList[i].FocusPic != null && this.m_ItemObjList[i].FocusPic.transform.parent != null)
				{
					this.m_ItemObjList[i].Quant = NGUITools.AddChild<UILabel>(this.m_ItemObjList[i].FocusPic.transform.parent.gameObject);
					if(WL.GameManager != null)
					{
						this.m_ItemObjList[i].Quant.trueTypeFont = WL.GameManager.DefaultFont;
					}
					this.m_ItemObjList[i].Quant.color = Color.black;
					this.m_ItemObjList[i].Quant.depth = this.m_ItemObjList[i].FocusPic.depth + 1;
					
					// The focus frame's position becomes the base from which ModifyItemPicPos
					// offsets multi-cell item icons.
					this.m_ItemObjList[i].InitPos = this.m_ItemObjList[i].FocusPic.transform.localPosition;
					this.m_ItemObjList[i].Quant.transform.localPosition = C_ItemQuantPos;
					g_Func.SetLabelShow(this.m_ItemObjList[i].Quant, string.Empty);
				}
				
				
				SetSpriteObjActive(m_ItemObjList[i].FocusPic, false);
			}
		}
	}
	
	public override void OnShowStateChange ()
	{
		// The window may only stay open while a game event is in progress; otherwise it hides
		// itself at once.
		if (!WL.GameManager.EventManage.DoingEvent)
		{
			if (Visible)  Visible = false;
			return;
		}
		
		if(FShowObj == null) return;
	
		if (Visible)
		{
			// Refreshes every slot, then drops any previous selection so each opening starts with
			// nothing chosen.
			OnAppearDo();
		}
		else
		{
		}
	}
	
	private void OnAppearDo()
	{
		FreshAllItemInfo();
		ClearItem();
	}
	
	private void DoDisappear()
	{
		if(CMainForm.Instance != null)
		{
			CMainForm.Instance.PopInfoClose();
		}

		ClearItem();
		
		// Only the player and thing manager caches are dropped; the repair manager keeps the
		// selection state.
		m_Player = null;
		m_ThingManager = null;
		Disappear();
	}
	
	/// <summary>
	/// Creates a sibling sprite under the same parent, copying position and sitting one depth above
	/// the source, so it draws over it. Returns null if the source or its parent is missing.
	/// </summary>
	private UISprite AddChild(UISprite uipic , bool bActive)
	{
		UISprite curPic = null;
		if(uipic != null && uipic.transform.parent != null)
		{
			curPic = NGUITools.AddChild<UISprite>(uipic.transform.parent.gameObject);
			if(curPic != null)
			{
				g_Func.SetGOActive(curPic.gameObject , bActive);
				curPic.transform.localScale = Vector3.one;
				curPic.depth = uipic.depth+1;
				curPic.transform.localPosition = uipic.transform.localPosition;
			}
		}
		return curPic;
	}


	/// <summary>
	/// Resets the cost display and hides the preview and damage bar. It also removes the slot
	/// highlight and, unless a repair request is pending, releases the fix-traffic mark on the
	/// inventory image. Finally it zeroes the selected index.
	/// </summary>
	public void ClearItem()
	{
		SetRepairCost(0);
		mbyRepairCost = 0;
		
		SetSpriteObjActive(m_RepairPicBG ,false);
		g_Func.SetGOActive(m_Damaged, false);
		if (mRepairVehicleManager != null)
		{
			SetGridFocusActive((byte)mRepairVehicleManager.mbyRepairItemIdx , false);
			
			//0210 等待修理中、不清除、反正以后會清除
			if (!mRepairVehicleManager.mIsSendFix)
			{
				//如果是在露背包中被选中的
				if (mRepairVehicleManager.mbyRepairItemIdx > 0 && UI_ItemForm.ItemImage[mRepairVehicleManager.mbyRepairItemIdx].SelectedKind == (byte)Game.Const.gLockConst.SelectedKind_FixTraffic)
				{
					UI_ItemForm.ItemImage[mRepairVehicleManager.mbyRepairItemIdx].SelectedKind = 0;
				}
			}
		}
		
		
		mRepairVehicleManager.mbyRepairItemIdx = 0;
		return;
	}
	
	/// <summary>
	/// First stage of a repair. It validates the selection, balance and durability, then shows a
	/// confirmation dialog whose accept action is DoRepair.
	/// </summary>
	private void DoAskRepair()
	{
		if (mbyRepairCost == 0)return;
		
		if (mRepairVehicleManager == null) return;
		if (mRepairVehicleManager.mbyRepairItemIdx == 0) return;
		if (mRepairVehicleManager.mIsSendFix)return;
		
		// SavePoint is compared as the player's currency balance; a cost above it stops the
		// request with a message.
		if (mbyRepairCost > WL.GameManager.ShoppingManager.SavePoint)
		{
			AC_shortMsgForm.showMsg("绿钻不足，请补充！" , (float)1);
			return;
		}
		
		byte idx = mRepairVehicleManager.mbyRepairItemIdx;
		int iDurable = UI_ItemForm.ItemImage[idx].Durable;
		if (iDurable <= 0)
		{
			AC_shortMsgForm.showMsg("此交通工具不需要修复" , (float)1);
			return;
		}
		
		string strName = DataMgrs.ItemData.GetName(UI_ItemForm.ItemImage[idx].ID);
		
		strName = "[[F9F900]" + strName + "[FFFFFF]]" + string.Format("修复所需绿钻：{0:D}", mbyRepairCost);
		WarningMsgForm.showMsg(DoRepair, g_Func.DoNothing(), strName);
		if(CMainForm.Instance != null)
		{
			CMainForm.Instance.PopInfoClose();
		}
	}
	
	
	/// <summary>
	/// Repeats every DoAskRepair check, because the selection or balance may have changed while the
	/// dialog was open.
	/// </summary>
	private void DoRepair()
	{
		if(mbyRepairCost == 0)return;
		
		if (mRepairVehicleManager == null) return;
		if (mRepairVehicleManager.mbyRepairItemIdx == 0) return;
		if (mRepairVehicleManager.mIsSendFix) return;
		
		if (mbyRepairCost > WL.GameManager.ShoppingManager.SavePoint)
		{
			AC_shortMsgForm.showMsg("绿钻不足，请补充！" , (float)1);
			return;
		}
		
		byte idx = mRepairVehicleManager.mbyRepairItemIdx;
		int iDurable = UI_ItemForm.ItemImage[idx].Durable;
		if (iDurable <= 0)
		{
			AC_shortMsgForm.showMsg("此交通工具不需要修复" , (float)1);
			return;
		}
		
		
		// Sends the slot index, encoded as a character, with message codes 23 and 95. Setting
		// mIsSendFix afterwards blocks a second send and stops SetSelectItem and ClearItem from
		// changing the selection until the flag is cleared.
		string strIdx = CBaseConnect.ByteToChar(mRepairVehicleManager.mbyRepairItemIdx);
		WL.GameManager.FConnect.SedMessage(23 , 95 , strIdx);
		mRepairVehicleManager.mIsSendFix = true;
	}
	
	private void FreshAllItemInfo()
	{
		if(mPlayer != null)
		{
			for(int i = 1 ; i < this.mPlayer.Thing.Length ; i ++)
			{
				FreshOneItemInfo((byte)i);
			}
		}
	}
	
	
	// more require about different kind
	public void FreshOneItemInfo(byte  byIdx)	
	{
		if(mPlayer == null)
		{
			return;
		}
		if(byIdx == 0 || byIdx >= mPlayer.Thing.Length)
		{
			return;
		}
		if (byIdx == 0 || byIdx >= m_ItemObjList.Length)
		{
			return;
		}
		
		// A slot counts as occupied only if both the ID and the quantity are positive; otherwise
		// the icon is hidden and the label is emptied.
		bool bHas =   mPlayer.Thing[byIdx].ID > 0 && mPlayer.Thing[byIdx].Quant > 0;
		
		if(this.m_ItemObjList[byIdx].ItemPic != null)
		{
			SetSpriteObjActive(m_ItemObjList[byIdx].ItemPic, bHas);
			if (bHas)
			{
				gGameRuleFunc.SetItemPic(this.m_ItemObjList[byIdx].ItemPic , this.mPlayer.Thing[byIdx] , C_PicSize);
				ModifyItemPicPos(m_ItemObjList[byIdx] , this.mPlayer.Thing[byIdx].ID);
			}
		}
		
		g_Func.SetLabelShow(this.m_ItemObjList[byIdx].Quant, bHas ? this.mPlayer.Thing[byIdx].Quant.ToString() : string.Empty);
	}

	public bool GetVisible()
	{
		return Visible;
	}
	
	
	/// <summary>
	/// Items spanning several cells are anchored at the focus frame, so the icon is shifted by half
	/// a cell to center it. With 54×54 cells, 1×2 moves y by -27, 2×1 moves x by +27, and 2×2 does
	/// both. Other sizes stay at InitPos.
	/// </summary>
	private void ModifyItemPicPos(rItemObj itemobj , ushort wItemID)
	{
		if(itemobj.ItemPic == null)
		{
			return;
		}
		if(wItemID == 0)
		{
			return;
		}
		
		TPoint pt = CTRE_ItemGrid.GetItemSize(wItemID);
		itemobj.ItemPic.transform.localPosition = itemobj.InitPos;
		
		Vector3 newPos = itemobj.InitPos;
		if (pt.Equals(TPoint._1X2))
		{
			newPos.y -= m_v2UIGridCellSize.y/2;
		}
		else if (pt.Equals(TPoint._2X1))
		{
			newPos.x += m_v2UIGridCellSize.x/2;
		}
		else if(pt.Equals(TPoint._2X2))
		{
			newPos.y -= m_v2UIGridCellSize.y/2;
			newPos.x += m_v2UIGridCellSize.x/2;
		}
		
		itemobj.ItemPic.transform.localPosition = newPos;
	}
	
	private void SetGridFocusActive(byte byIdx , bool bActive)
	{
		if(byIdx == 0 || byIdx >= m_ItemObjList.Length)
		{
			return;
		}
		
		SetSpriteObjActive(m_ItemObjList[byIdx].FocusPic, bActive);		
	}
	
	private void SetSpriteObjActive(UISprite uipic , bool bActive)
	{
		if(uipic != null)
		{
			g_Func.SetGOActive(uipic.gameObject , bActive);
		}
	}

	
	/// <summary>
	/// Accepts only slots 1 to 50, and ignores clicks while a repair is pending or when the slot is
	/// already selected.
	/// </summary>
	private void SetSelectItem(int iItemIdx)
	{
		if(mPlayer == null) return;
		if (mThingManager == null) return;
		if (mRepairVehicleManager == null) return;
		if (iItemIdx <= 0 || iItemIdx > 50) return;
		if (mRepairVehicleManager.mIsSendFix) return;
		CTCY_EquipImage curEquipImage = null;
		byte byOld = mRepairVehicleManager.mbyRepairItemIdx;
		if (byOld == iItemIdx) return;
		ushort wID = mPlayer.Thing[iItemIdx].ID;
		int iDurable =  UI_ItemForm.ItemImage[iItemIdx].Durable;
		
		curEquipImage = UI_ItemForm.ItemImage[iItemIdx];
		// The item info popup is shown before the eligibility checks, so it appears even for items
		// that are rejected. The fourth argument is true for slots 1 to 25 and false for 26 to 50.
		if (iItemIdx <= 25)
		{
			CMainForm.Instance.ShowPopItemInfo(true ,curEquipImage , E_PopInfoShowkind.Repair, true, true);
		}
		else
		{
			CMainForm.Instance.ShowPopItemInfo(true ,curEquipImage , E_PopInfoShowkind.Repair, false, true);
		}
		COneItemData curData = DataMgrs.ItemData.GetOneItem(wID);
		if (curData.ID == 0) return;
		byte trafficKind = (byte)E_TrafficKind.None;
		trafficKind =  (byte)gGameRuleFunc.GetTrafficKind(wID);
		// Requires item kind 39 or 57 and also a traffic kind other than None.
		if (!(curData.Kind == 39 || curData.Kind == 57 ) || trafficKind == (byte) E_TrafficKind.None)
		{
			AC_shortMsgForm.showMsg("交通工具才可以放置" , (float)1);
			return;
		}
		// Rejects items that are lock-checked for the fix-traffic kind or are not idle, and then
		// the vehicle the player is currently using.
		if (mThingManager.IsClientLockCheck(iItemIdx, false , (byte)Game.Const.gLockConst.SelectedKind_FixTraffic) != 0 || !mThingManager.ThingIsIdle(iItemIdx))
		{
			AC_shortMsgForm.showMsg("物品锁定中,无法执行操作" , (float)1);
			return;
		}
		if (mPlayer.Traffic != null && mPlayer.Traffic.ThingIdx == iItemIdx)
		{
			AC_shortMsgForm.showMsg("此交通工具正在使用中" , (float)1);
			return;
		}
		
		byte byCost = 0;
		if (DataMgrs.TrafficSettingDataMgr != null)
		{
			byCost =  DataMgrs.TrafficSettingDataMgr.GetFixTafficCost((E_TrafficKind)trafficKind);
		}
		
		if (byCost == 0)
		{
			AC_shortMsgForm.showMsg("此交通工具无法修复" , (float)1);
			return;
		}
		
		
		// Releases the previous slot's mark only if it still carries the fix-traffic kind, so
		// another feature's mark is left alone.
		if (byOld > 0 && UI_ItemForm.ItemImage[byOld].SelectedKind == (byte)Game.Const.gLockConst.SelectedKind_FixTraffic)
		{
			UI_ItemForm.ItemImage[byOld].SelectedKind = 0;
			
		}
		SetGridFocusActive(byOld, false);
		
		// Passes the cost directly because mbyRepairCost is only assigned on the next line.
		SetRepairCost(byCost);
		mbyRepairCost = byCost;
		
		
		mRepairVehicleManager.mbyRepairItemIdx = (byte)iItemIdx;
		UI_ItemForm.ItemImage[iItemIdx].SelectedKind = (byte)Game.Const.gLockConst.SelectedKind_FixTraffic;
		SetGridFocusActive(mRepairVehicleManager.mbyRepairItemIdx, true);
		
		SetDurable();
		SetSpriteObjActive(this.m_RepairPicBG , true);
		gGameRuleFunc.SetItemPic(m_RepairPicBG , mPlayer.Thing[iItemIdx] , C_PicSize);
	}
	
	public void SetRepairCost(int iCost)
	{
		if(m_Label_NeedGreenDiamonds == null)
		{
			return;
		}
		
		if(iCost < 0)
		{
			iCost = 0;
		}
	
		// The label shows the current balance on one line and the cost on the next.
		g_Func.SetLabelShow(m_Label_NeedGreenDiamonds , string.Format("剩馀绿钻：{0:D}\n修复所需绿钻：{1:D}" , WL.GameManager.ShoppingManager.SavePoint, iCost));
	}

	/// <summary>
	/// Redraws the label from the stored cost, for example after the balance changes.
	/// </summary>
	public void SetRepairCost()
	{
		if(m_Label_NeedGreenDiamonds == null)
		{
			return;
		}
		
		int iCost = mbyRepairCost;
		
		
		if(iCost < 0)
		{
			iCost = 0;
		}
		
		
		g_Func.SetLabelShow(m_Label_NeedGreenDiamonds , string.Format("剩馀绿钻：{0:D}\n修复所需绿钻：{1:D}" , WL.GameManager.ShoppingManager.SavePoint, iCost));
	}
	
	
	private void SetDurable()
	{
		if(m_Damaged == null)
		{
			return;
		}
		if(mRepairVehicleManager == null)
		{
			return;
		}
		
		if(mRepairVehicleManager.mbyRepairItemIdx == 0)
		{
			return;
		}
		
		byte byIdx = mRepairVehicleManager.mbyRepairItemIdx;
		if(mPlayer == null)
		{
			return;
		}
		if(mPlayer.Thing[byIdx].ID == 0)
		{
			return;
		}
		
		
		int iDuraMax = gGameRuleFunc.GetTrafficDurable(mPlayer.Thing[byIdx].ID);
		if(iDuraMax == 0)
		{
			return;
		}
		
		
		g_Func.SetGOActive(m_Damaged , true);
		int iCurrDurable = UI_ItemForm.ItemImage[byIdx].Durable;
		// The bar shows the fraction of durability that is lost: a maximum of 100 with 30
		// remaining gives 0.7. A zero maximum returns earlier and leaves the bar hidden.
		m_Damaged.value =  ((float)iDuraMax - (float)iCurrDurable) / iDuraMax;
	}

	
	/// <summary>
	/// Per-slot UI handles. InitPos is the base position for icon offsets, and ItemPic and Quant
	/// are created at run time beside FocusPic.
	/// </summary>
	public struct rItemObj
	{
		public Vector3 InitPos;
		
		public UISprite ItemPic;
		public UISprite FocusPic;
		
		public UILabel Quant;
	}
	
}
