/*
 * Shows the rewards an exchange card can be traded for, four per page, and lets the player pick
 * one, enter how many times to use the card, confirm, and send the exchange request to the server.
 * TryOpenForm either opens the form from cached card data or asks the server for that data.
 * Opening runs OnAppearDo, which resets paging and selection and fills the four slots through
 * SetItemInfo. The toggles, arrows and count input update the shared selection, page and use
 * count. DoAskExchange then builds a confirmation prompt whose callback, DoExchange, checks the
 * inventory and sends the request.
 */
using System;
using UnityEngine;
using Game.Utility;
using Game;
using Game.Connect;
using static Game.Data.DataMgrs;
using static Game.Logic.UIHandle;

public class CUI_ExchangeCardForm : CBaseForm
{
	private const string	C_Label_Title		= "Label_Title" ;
	/// <summary>
	/// The input and its label are the same object and its child, so typed text is read through
	/// m_Label_Number.
	/// </summary>
	private const string	C_Input_Number		= "Label_Number" ;
	private const string	C_Label_Number		= "Label_Number/Label" ;
	private const string	C_Label_Page		= "Label_Page" ;

	private const string 	C_Btn_Close			= "Btn_Close" ;
	private const string 	C_Btn_Arrow_R		= "Btn_Arrow_R" ;
	private const string 	C_Btn_Arrow_L		= "Btn_Arrow_L" ;
	private const string 	C_Btn_OK			= "Btn_OK" ;
	
	/// <summary>
	/// Formats slot numbers 1 to 4 into child names such as "List_1".
	/// </summary>
	private const string 	C_List_Prefix		= "List_{0:D}" ;
	private const string	C_Icon_item			= "Icon_item" ;
	private const string	C_ItemPic			= "ItemPic" ;
	private const string	C_checkBOX			= "checkBOX" ;
	private const string	C_Label_Item		= "Label_Item" ;
	
	private UILabel			m_Label_Title		= null ;
	private UIInput			m_Input_Number		= null ;
	private UILabel			m_Label_Number		= null ;
	private UILabel			m_Label_Page		= null ;
		
	private UIButton		m_Btn_Close			= null ;
	private UIButton		m_Btn_Arrow_L		= null ;
	private UIButton		m_Btn_Arrow_R		= null ;
	private UIButton		m_Btn_OK			= null ;
	
    /// <summary>
    /// Pages are numbered from 1; miMaxPage stays 1 until card data with items is loaded.
    /// </summary>
    private int             miCurrentPage       = 1;
    private int             miMaxPage           = 1;

    /// <summary>
    /// Card data fetched from the exchange card manager; null after DoDisappear, which makes
    /// DoAskExchange and DoExchange return early.
    /// </summary>
    private CExchangeCardManager.CExchangeCardInfo	m_tmpExchangeCardInfo = null;

	private byte			m_ThingIdx			= 0 ;
	public byte mThingIdx
    {
        set { m_ThingIdx = value; }
        get { return m_ThingIdx; }
    }			
	
	/// <summary>
	/// Shared use count: OnKeyinExchangeDo clamps it, DoAskExchange parses it from the label, and
	/// DoExchange caps it and sends it.
	/// </summary>
	private byte			m_byUseQuant		= 0 ;
	
	private ushort			m_CardID			= 0 ;
	public ushort mCardID
    {
        set { m_CardID = value; }
        get { return m_CardID; }
    }		

	/// <summary>
	/// Counts across pages, so it is an index into ItemRdList plus one; 0 means nothing is
	/// selected.
	/// </summary>
	private byte 			m_bySelectIdx		= 0 ;	// 從 1 開始編號
	/// <summary>
	/// Set only by DoAskExchange and read by DoExchange, so the prompt must come before the
	/// request.
	/// </summary>
	private ushort 			m_SelectItemID		= 0 ;
		
	public struct rGecInfo
	{
		public	GameObject		ParentObj ;
		public	UISprite		ItemPic ;
		public	UIToggle		CheckBox ;
		public	UILabel			ItemName ;
	}
	/// <summary>
	/// Five entries, but only 1 to 4 are used, so a slot's index matches the number passed to
	/// DoChooseItem.
	/// </summary>
	private rGecInfo[]	m_GecInfoList	= new rGecInfo[5] ;

	public CUI_ExchangeCardForm()
	{
	
    }

    public override string MyObjName
    {
        get { return "Form_ExchangeCard"; }
    }

    public override void OnCreateDo()
    {
        if (FShowObj == null)
        {
            return;
        }

		Transform tmpTrans	= null ;
        EventDelegate tmpDelegate	= null;
		
        m_Label_Title = g_Func.GetChildComponent<UILabel>(FShowObj, C_Label_Title);
        g_Func.SetLabelShow(m_Label_Title, string.Empty);
		
		m_Label_Number = g_Func.GetChildComponent<UILabel>(FShowObj, C_Label_Number);
        g_Func.SetLabelShow(m_Label_Number, string.Empty);
		
		m_Input_Number = g_Func.GetChildComponent<UIInput>(FShowObj, C_Input_Number);
		if (m_Input_Number)
		{
            m_Input_Number.onChange.Clear();
            tmpDelegate = new EventDelegate(this, "OnKeyinExchangeDo");
            // The delegate's argument is the child label, so OnKeyinExchangeDo checks the text it
            // shows rather than the input object.
            tmpDelegate.parameters[0].value = m_Label_Number;
            m_Input_Number.onChange.Add(tmpDelegate);
        }
		
        m_Label_Page = g_Func.GetChildComponent<UILabel>(FShowObj, C_Label_Page);
        SetPageInfo(1) ;
		
        m_Btn_Close = g_Func.GetChildComponent<UIButton>(FShowObj, C_Btn_Close);
		if (m_Btn_Close != null)
		{
			m_Btn_Close.onClick.Clear();
			m_Btn_Close.onClick.Add(new EventDelegate(this, "DoDisappear")); 
		} 
		
        m_Btn_OK = g_Func.GetChildComponent<UIButton>(FShowObj, C_Btn_OK);
		if (m_Btn_OK != null)
		{
			m_Btn_OK.onClick.Clear();
			m_Btn_OK.onClick.Add(new EventDelegate(this, "DoAskExchange")); 
		}

        m_Btn_Arrow_L = g_Func.GetChildComponent<UIButton>(FShowObj, C_Btn_Arrow_L);
		if (m_Btn_Arrow_L != null)
		{
			m_Btn_Arrow_L.onClick.Clear();
			m_Btn_Arrow_L.onClick.Add(new EventDelegate(this, "DPrePage")); 
		}

        m_Btn_Arrow_R = g_Func.GetChildComponent<UIButton>(FShowObj, C_Btn_Arrow_R);
		if (m_Btn_Arrow_R != null)
		{
			m_Btn_Arrow_R.onClick.Clear();
			m_Btn_Arrow_R.onClick.Add(new EventDelegate(this, "DNextPage")); 
		}
				
		for (int i=1 ; i<=4 ; ++i)
		{
			// Slots whose "List_n" child is missing keep null members; later calls test each
			// member before use.
			m_GecInfoList[i] = new rGecInfo() ;
			tmpTrans = g_Func.GetChildComponent<Transform>(FShowObj, string.Format(C_List_Prefix, i)) ;
			if (tmpTrans)
			{
				m_GecInfoList[i].ParentObj	= tmpTrans.gameObject ;
				m_GecInfoList[i].ItemPic	= g_Func.GetChildComponent<UISprite>(tmpTrans.gameObject, C_ItemPic) ;
				m_GecInfoList[i].ItemName	= g_Func.GetChildComponent<UILabel>(tmpTrans.gameObject, C_Label_Item) ;
				g_Func.SetLabelShow(m_GecInfoList[i].ItemName , string.Empty) ;
				m_GecInfoList[i].CheckBox	= g_Func.GetChildComponent<UIToggle>(tmpTrans.gameObject, C_checkBOX) ;
				if (m_GecInfoList[i].CheckBox)
				{
					m_GecInfoList[i].CheckBox.optionCanBeNone = true ;
					
					m_GecInfoList[i].CheckBox.onChange.Clear() ;
					tmpDelegate = new EventDelegate(this, "DoChooseItem");
					tmpDelegate.parameters[0].value = m_GecInfoList[i].CheckBox;
					// The slot number 1 to 4 is passed so DoChooseItem can turn it into an index
					// across pages.
					tmpDelegate.parameters[1].value = i;
					
					m_GecInfoList[i].CheckBox.onChange.Add(tmpDelegate);
					m_GecInfoList[i].CheckBox.value		= false ;
					// Toggles in one group let only one slot be checked; optionCanBeNone allows
					// all of them to be unchecked.
					m_GecInfoList[i].CheckBox.group		= Game.Const.gFormConst.C_ExchangeCard_GroupNo ;
				}
			}
		}		
    }

    /// <summary>
    /// Hides each slot's checkbox and picture, unchecks it and empties its name, so a slot with no
    /// item on a page stays hidden.
    /// </summary>
    private void ClearAllGecInfo()
    {
		for (int i=1 ; i<=4 ; ++i)
		{
			if (m_GecInfoList[i].CheckBox)
			{
				g_Func.SetGOActive(m_GecInfoList[i].CheckBox, false) ;
				m_GecInfoList[i].CheckBox.value = false ;
			}

            if (m_GecInfoList[i].ItemPic)
            {
                g_Func.SetGOActive(m_GecInfoList[i].ItemPic, false);
            }

			g_Func.SetLabelShow(m_GecInfoList[i].ItemName , string.Empty) ;
		}		
    }
	
    public override void OnShowStateChange()
    {
        if (FShowObj == null)
        {
            return;
        }
		
        if (Visible)
        {
            OnAppearDo() ;
        }
    }
	
	public void TryOpenForm()
	{
		// A card ID above 0 marks cached data as usable; anything else sends a request to the
		// server instead of opening the form.
		m_tmpExchangeCardInfo = WL.GameManager.ExchangeCardManager.GetExchangeCardInfo(mCardID) ;
		if (m_tmpExchangeCardInfo != null && m_tmpExchangeCardInfo.wCardID > 0)
		{
			Appear() ;
		}
		else
		{
			WaitServerData() ;
		}
	}
	
	// 伺服器沒有資料，詢問伺服器
	private void WaitServerData()
	{
		// Subtype 1 requests the card's reward list, with the inventory slot, the card ID and a
		// trailing 0.
		string strByte = CBaseConnect.ByteToChar(1)
						+ CBaseConnect.ByteToChar(mThingIdx) + CBaseConnect.WordToChar(mCardID) 
						+ CBaseConnect.ByteToChar(0) ;
        WL.GameManager.FConnect.SedMessage(23, 133, strByte);		
	}

	private void OnAppearDo()
	{
		g_Func.SetLabelShow(m_Label_Number , "1");		
		m_bySelectIdx		= 0 ;
		m_SelectItemID		= 0 ;
		miCurrentPage		= 1 ;
		miMaxPage			= 1 ;
		m_Input_Number.value= "1" ;
		
		m_tmpExchangeCardInfo = WL.GameManager.ExchangeCardManager.GetExchangeCardInfo(mCardID) ;
		// With no items miMaxPage stays 1, and SetItemInfo returns without changing the slots.
		if (m_tmpExchangeCardInfo != null && m_tmpExchangeCardInfo.byItemNum > 0)
		{
			// Rounds up to whole pages: 9 items give (8 / 4) + 1 = 3 pages, and 8 items give 2.
			miMaxPage	= ((m_tmpExchangeCardInfo.byItemNum - 1) / 4) + 1 ;
		}
		
		SetFormTitle() ;
		SetPageInfo(miCurrentPage) ;
		SetItemInfo() ;
		
	}

    private void DoDisappear()
	{
		mThingIdx			= 0 ;
		mCardID				= 0 ;
		m_bySelectIdx		= 0 ;	 
		m_SelectItemID		= 0 ;
		m_tmpExchangeCardInfo = null ;
		
		ClearAllGecInfo() ;
		
        Disappear();
    }
	
	// 兌換詢問
	private void DoAskExchange()
	{
		if (m_tmpExchangeCardInfo == null)
		{
			return ;
		}
		
		if (m_tmpExchangeCardInfo.wCardID == 0)
		{
			return ;
		}
		
		if (m_bySelectIdx == 0)
		{
			return ;
		}
		
		if (m_bySelectIdx > m_tmpExchangeCardInfo.byItemNum)
		{
			return ;
		}
		
		if (m_Label_Number == null)
		{
			return ;
		}
		
		// Text that is not a number from 0 to 255, such as "" or "300", ends here with no message.
		if (System.Byte.TryParse(m_Label_Number.text, out m_byUseQuant) == false)		// 轉換失敗
		{
			return ;
		}
		
		if (m_byUseQuant == 0)
		{
			AC_shortMsgForm.showMsg("使用次数不可为0", 2.0f) ;
			return ;
		}
		
		// Counts above 50 are dropped with no message.
		if (m_byUseQuant > 50)
		{
			return ;
		}
		
		// m_bySelectIdx starts at 1, so one is subtracted to index the list.
		CExchangeCardManager.rItemRd tmpItemRd = m_tmpExchangeCardInfo.ItemRdList[m_bySelectIdx - 1] ;
		
		m_SelectItemID = tmpItemRd.wItemID;
		string strName = ItemData.GetName(tmpItemRd.wItemID);
		
		string strMsg = string.Empty ;
		if (tmpItemRd.byItemQuant > 1)
		{
			// The square-bracket codes color the item name red and then switch back to white.
			strMsg = "兑换 [[FF0000]" + strName + "[FFFFFF]] " + tmpItemRd.byItemQuant.ToString() + "个" ;
		}
		else
		{
			strMsg = "兑换 [[FF0000]" + strName + "[FFFFFF]]" ;
		}	
		
		// 如果兌換次數超過 1
		if (m_byUseQuant > 1)
		{
			strMsg = strMsg + "\n兑换 " + m_byUseQuant.ToString() + " 次" ;
		}
		
		strMsg = strMsg + "\n是否确定? " ;
		
		// DoExchange runs only if the player confirms; cancelling does nothing.
		WarningMsgForm.showMsg(new System.Action(DoExchange), g_Func.DoNothing(), strMsg);
	}
	
	// 確認兌換
	private void DoExchange()
	{
		Cplayer tmpPlayer = WL.InGamePlayer ;
		if (tmpPlayer == null)
		{
			return ;
		}
		
		if (m_tmpExchangeCardInfo == null)
		{
			return ;
		}
		
		if (m_tmpExchangeCardInfo.wCardID == 0)
		{
			return ;
		}
		
		if (m_bySelectIdx == 0)
		{
			return ;
		}
		
		if (m_bySelectIdx > m_tmpExchangeCardInfo.byItemNum)
		{
			return ;
		}
		
		// Inventory slots 1 to 50 are accepted; the checks above are repeated because the state
		// can change while the prompt is open.
		if (mThingIdx == 0 || mThingIdx > 50)
		{
			return ;
		}
		
		// 檢查物品是否還在
		if (tmpPlayer.Thing[mThingIdx].ID == 0)
		{
			return ;
		}

		// 物品已經用完了
		if (tmpPlayer.Thing[mThingIdx].Quant == 0)
		{
			return ;
		}
		
		if (WL.GameManager.ThingManage.ThingIsIdle(mThingIdx) == false)
		{
			return ;
		}
		
		// 物品的數量大於人物物品
		CExchangeCardManager.rItemRd tmpItemRd = m_tmpExchangeCardInfo.ItemRdList[m_bySelectIdx - 1] ;
		// Asking for more uses than cards held uses up all the cards held instead of failing.
		if (m_byUseQuant > tmpPlayer.Thing[mThingIdx].Quant)
		{
			m_byUseQuant = tmpPlayer.Thing[mThingIdx].Quant;
		}

		int iEmptyGridNum	= 0 ;		// 需要使用空間的格子數
		int iGiftTotalQuant	= tmpItemRd.byItemQuant * m_byUseQuant ;

		// Stackable rewards need one slot per 50: a quantity of 3 used 20 times gives 60, and
		// CeilToInt(1.2) = 2 slots. Other items that are not big need one slot each.
		if (ItemData.GetCanOverlap(tmpItemRd.wItemID))
		{
			iEmptyGridNum = Mathf.CeilToInt(iGiftTotalQuant / 50f);
		}
		else if (ItemData.IsBigSizeItem(tmpItemRd.wItemID) == false)
		{
			iEmptyGridNum = iGiftTotalQuant ;
		}

		// Big items that cannot stack leave the count at 0, and the request is dropped.
		if (iEmptyGridNum == 0)
		{
			return ;
		}
		
		// 預估獎勵數量，檢查身上是否有空位可以進行獎勵物件寄放
		if (iEmptyGridNum > WL.GameManager.ThingManage.GetEmptyGridCount())
		{
			AC_shortMsgForm.showMsg("身上栏位空间不足\n尚需物品栏位" + iEmptyGridNum.ToString() + "格", 2.0f);
			return ;
		}

		// Subtype 2 carries the inventory slot, use count, selected index and item ID, in that
		// order, on the same channel as the data request.
		string strByte = CBaseConnect.ByteToChar(2)
						+ CBaseConnect.ByteToChar(mThingIdx) + CBaseConnect.ByteToChar(m_byUseQuant) 
						+ CBaseConnect.ByteToChar(m_bySelectIdx) + CBaseConnect.WordToChar(m_SelectItemID) ;
        WL.GameManager.FConnect.SedMessage(23, 133, strByte);
		
		// Closes the form right after sending, without waiting for a server reply.
		DoDisappear() ;		// 關閉視窗
	}

    // 轉到上一頁
    private void DPrePage()
    {
        if (miCurrentPage > 1)
		{
            miCurrentPage-- ;
            SetPageInfo(miCurrentPage) ;
			m_bySelectIdx	= 0 ;
			m_SelectItemID	= 0 ;
            SetItemInfo();
        }
    }

    // 轉到下一頁
    private void DNextPage()
    {
        if (miCurrentPage < miMaxPage)
		{
            miCurrentPage++;
            SetPageInfo(miCurrentPage) ;
			m_bySelectIdx	= 0 ;
			m_SelectItemID	= 0 ;
            SetItemInfo();
        }
    }

    // 選擇物品
	private void DoChooseItem(UIToggle uiobj, int iIdx)
	{
		if (uiobj == null)
		{
			return ;
		}
		
		// Only slot numbers 1 to 4 are accepted, matching the toggles set up in OnCreateDo.
		if (iIdx == 0 || iIdx > 4)
		{
			return ;
		}

		// An unchecked toggle clears the selection; a checked one then records its absolute index.
		m_bySelectIdx = 0 ;
		if (uiobj.value)
		{
        	// Slot 3 on page 2 gives 3 + 1 * 4 = 7, which is ItemRdList[6].
        	m_bySelectIdx = (byte)(iIdx + (miCurrentPage - 1) * 4) ;
		}
	}

    public bool GetVisible()
    {
        return Visible;
    }
	
	// 限制輸入的數字不可以超過需要兌換的次數
	private void	OnKeyinExchangeDo(UILabel uilabel)
	{
		Cplayer tmpPlayer = WL.InGamePlayer ;
		if (tmpPlayer == null)
		{
			return ;
		}
		
		if (mThingIdx == 0 || mThingIdx > 50)
		{
			return ;
		}
		
		if (uilabel == null)
		{
			return ;
		}

		// A failed parse leaves 0, which is replaced by 1, so the input never shows 0 or
		// non-digits after this runs.
		byte.TryParse(uilabel.text, out m_byUseQuant) ;
		if (m_byUseQuant == 0)
		{
			m_byUseQuant		= 1 ;
			m_Input_Number.value= m_byUseQuant.ToString() ;
		}
		else if (m_byUseQuant > tmpPlayer.Thing[mThingIdx].Quant)
		{
			m_byUseQuant		= tmpPlayer.Thing[mThingIdx].Quant;
			m_Input_Number.value= m_byUseQuant.ToString() ;
		}		
	}
	
	//////////////////////////////////////////////////////////////////////////////
	// 畫面顯示更新
	//////////////////////////////////////////////////////////////////////////////
    // 設定頁碼資訊
    private void SetPageInfo(int iCurPage)
    {
		// A page of 0 leaves the label unchanged.
		if (iCurPage == 0)
		{
			return ;
		}
		
        g_Func.SetLabelShow(m_Label_Page, string.Format("{0:D}/{1:D}", iCurPage , miMaxPage));
    }

	// 設定表單的標題
	private void SetFormTitle()
	{
		if (m_tmpExchangeCardInfo == null)
		{
			return ;
		}
		
		if (m_tmpExchangeCardInfo.wCardID == 0)
		{
			return ;
		}
		
        g_Func.SetLabelShow(m_Label_Title, ItemData.GetName(m_tmpExchangeCardInfo.wCardID));
	}

	// 設定 Gec 物品資訊
	private void SetItemInfo()
	{
		if (m_tmpExchangeCardInfo == null || m_tmpExchangeCardInfo.byItemNum == 0)
		{
			return ;
		}
		
		ClearAllGecInfo() ;
		
		ushort wItemID		= 0 ;
		byte byItemQuant	= 0 ;
		byte byGecIdx		= 0 ;
		
		// With 6 items on page 2, iStart is 4 and iEnd drops from 8 to 6, so items 4 and 5 fill
		// slots 1 and 2.
		int iStart			= (miCurrentPage - 1) * 4 ;
		int iEnd			= miCurrentPage * 4 ;
		if (iEnd > m_tmpExchangeCardInfo.byItemNum)
		{
			iEnd = m_tmpExchangeCardInfo.byItemNum ;
		}
		
		for (int i=iStart ; i<iEnd ; ++i)
		{
			// Skips indexes beyond the stored list when byItemNum is larger than the list.
			if (i < m_tmpExchangeCardInfo.ItemRdList.Count)
			{
				wItemID			= m_tmpExchangeCardInfo.ItemRdList[i].wItemID ;
				byItemQuant		= m_tmpExchangeCardInfo.ItemRdList[i].byItemQuant ;
				// Incremented before use, so the first item goes into slot 1 and the unused entry
				// 0 is skipped.
				byGecIdx++ ;
					
				g_Func.SetGOActive(m_GecInfoList[byGecIdx].CheckBox, true) ;
				g_Func.SetGOActive(m_GecInfoList[byGecIdx].ItemPic, true) ;

				gGameRuleFunc.SetItemPic(m_GecInfoList[byGecIdx].ItemPic, wItemID, Vector3.one);
				
				if (byItemQuant > 1)
				{
					g_Func.SetLabelShow(m_GecInfoList[byGecIdx].ItemName, 
						                string.Format("{0:S}  ({1:D})个" , ItemData.GetName(wItemID), byItemQuant)) ;
				}
				else
				{
					g_Func.SetLabelShow(m_GecInfoList[byGecIdx].ItemName, 
						                string.Format("{0:S}" , ItemData.GetName(wItemID))) ;
				}
			}
		}
	}
}
