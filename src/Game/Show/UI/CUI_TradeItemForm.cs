/*
 * Runs the item-and-money trade window. It shows the player's bag grid beside two three-slot
 * grids, one for the player's own offer and one for the partner's offer, and it moves the buttons
 * through four states: confirm, wait for confirm, trade and wait for trade. DoInTrade stores the
 * partner ID and shows the form, and OnAppearDo then resets the slots, labels and flags. DoConfirm
 * sends the chosen bag indices and gold amount to the server, and DoTrade sends the final
 * acceptance. The flags isConfirm and isRevMsg together pick the button state, and TempTrade holds
 * the offered bag indices shared by selection, release, clearing and the confirm packet. Income
 * and expenditure limits from the server's trade rules are checked before confirming and trading,
 * and are also shown in the limit labels.
 */
using UnityEngine;
using System;

namespace Game.Show.UI
{
	/// <summary>
	/// 物品交易介面
	/// </summary>
	public class CUI_TradeItemForm : CUI_ItemGridForm
	{
		/// <summary>
		/// Bag index of the item last highlighted for its info popup, with 0 meaning none.
		/// CloseChoseItem only acts on it when it is between 1 and 50.
		/// </summary>
		public byte m_byUseNo;
		/// <summary>
		/// Slots 1 to 3 hold the bag indices of the offered items and index 0 is never used. A
		/// stored 0 marks an empty slot, which lets FindEmpty return 0 to mean that all three slots
		/// are full.
		/// </summary>
		public int[] TempTrade = new int[4];			//交易物品欄
        /// <summary>
        /// Text written into the money labels and the money input every time the form resets or
        /// returns to the confirm state.
        /// </summary>
        private const string C_SetStartMoney = "0";		//初始金錢設定
		/// <summary>
		/// Own background in the confirm state. BG_blue01 is the partner background until the
		/// partner confirms, and BG_Gray marks a side that has already confirmed.
		/// </summary>
		private const string C_BGblue01 = "BG_blue01";
		private const string C_BGblue02 = "BG_blue02";
		private const string C_BGGray = "BG_Gray";
		private GameObject gObj_BG;						//物裝父背景
		private GameObject gObj_My;						//自己的交易區
		private GameObject gObj_Other;					//對方的交易區
		private Transform tf_OtherBG;
		private Transform tf_MyBG;
		private Transform tf_MoneyNumber;
		private Transform tf_TradeOtherItems;
		private Transform tf_TradeOwnItems;
		private Transform tf_OtherName;
		private Transform tf_MyName;
		private Transform tf_OtherMoney;
		private Transform tf_MyMoneyInput;
		private Transform tf_MyMoney;
		private UIButton Btn_Close;						//關閉鈕
		private UIButton Btn_TradeItem;					//交易鈕
		private UIButton Btn_Confirm;					//確認鈕
		private UIButton Btn_TradeMask;					//交易遮罩鈕
		private UIButton Btn_ConfirmMask;				//確認遮罩鈕
		private UIInput uiInput_Money;					//輸入金額
		private UILabel uiLabel_MoneyNumber;			//金額
		private UILabel uiLabel_OtherName;				//對方名子
		private UILabel uiLabel_MyName;					//自己名子
		private UILabel uiLabel_OtherMoney;				//對方出價
		private UILabel uiLabel_MyMoney;				//自己出價
		private UISprite uiSprite_OtherBG;
		private UISprite uiSprite_MyBG;
		private UISprite uiSprite_OtherMpney;			//錢幣示意圖
		private UISprite uiSprite_MyMpney;
		private UISprite uiSprite_Money;
		private UILabel uiLabel_LimitIncomeTitle;		//交易限額(收入)標題
		private UILabel uiLabel_LimitIncome;			//交易限額(收入)
		private UILabel uiLabel_LimitExpenditureTitle;	//交易限額(支出)標題
		private UILabel uiLabel_LimitExpenditure;		//交易限額(支出)
		private UILabel uiLabel_MyMoney2;				//我的金錢
		private UILabel uiLabel_Money;					//已擁有金錢標題

		/// <summary>
		/// Colours SetOtherMoney gives the partner's offer, one per order of magnitude starting at
		/// 1000.
		/// </summary>
		private readonly Color C_1000_Green = new Color(0.2f, 171f / 255, 0, 1);
		private readonly Color C_10000_Blue = new Color(57f / 255, 0, 1, 1);
		private readonly Color C_100000_Pink = new Color(245f / 255, 0, 1, 1);
		private readonly Color C_1000000_Red = new Color(242f / 255, 0, 35f / 255, 1);
		/// <summary>
		/// Setting this to true picks Trade when the partner has already confirmed and WaitConfirm
		/// otherwise. Setting it to false leaves the buttons unchanged, so resets must call
		/// SetBtnState themselves.
		/// </summary>
		public bool isConfirm										//是否已確認
		{
			get
			{
				return this.m_isConfirm;
			}
			set
			{
				this.m_isConfirm = value;
				if (this.m_isConfirm)
				{
                    if (this.isRevMsg)
                        this.SetBtnState(Game.Type.E_TradeItem_Kind.TradeItem_Trade);
                    else
                        this.SetBtnState(Game.Type.E_TradeItem_Kind.TradeItem_WaitConfirm);
				}
			}
		}
        /// <summary>
        /// Partner-confirmed flag. Setting it to true greys the partner background and enables
        /// trading if the player has already confirmed, so the two confirmations may arrive in
        /// either order. Setting it to false only restores the blue background.
        /// </summary>
        public bool isRevMsg
        {
            get
            {
                return this.m_isRevMsg;
            }
            set
            {
                this.m_isRevMsg = value;
                if (this.m_isRevMsg)
                {
                    if (this.uiSprite_OtherBG != null)
                        this.uiSprite_OtherBG.spriteName = C_BGGray;

                    if (this.isConfirm)
                        this.SetBtnState(Game.Type.E_TradeItem_Kind.TradeItem_Trade);
                }
                else
                {
                    if (this.uiSprite_OtherBG != null)
                        this.uiSprite_OtherBG.spriteName = C_BGblue01;
                }
            }
        }
		private bool m_isConfirm;									//是否以確認
        private bool m_isRevMsg;                                    //是否以收到對方確認資訊
		/// <summary>
		/// Rebuilt from empty by every DoConfirm call, so it never carries slots over from an
		/// earlier confirmation.
		/// </summary>
		private string strSedInfo;									//要傳送的資訊
		/// <summary>
		/// 交易介面上其他交易物品介面屬性
		/// </summary>
		private CUI_TradeItemOtherGridForm UI_TradeItemOtherGridForm
		{
			get
			{
				return Game.Logic.UIHandle.UI_TradeItemOtherGridForm;
			}
		}
		/// <summary>
		/// 交易介面上自己的交易物品介面屬性
		/// </summary>
		private CUI_TradeItemOwnGridForm UI_TradeItemOwnGridForm
		{
			get
			{
				return Game.Logic.UIHandle.UI_TradeItemOwnGridForm;
			}
		}
		/// <summary>
		/// 交易當下按鈕狀態
		/// </summary>
		private Game.Type.E_TradeItem_Kind e_TradeItem_Kind;
		/// <summary>
		/// 血量識別ID
		/// </summary>
		private int iTradeID;
        /// <summary>
        /// Depth of the UIPanel on the shown object, or 20006 when there is no shown object or it
        /// has no panel.
        /// </summary>
        private int FGoActiveDepth { get { if (this.FShowObj) { UIPanel pPanel = this.FShowObj.GetComponent<UIPanel>(); if (pPanel) return pPanel.depth; } return 20006; } }
		private Cplayer cPlayer;													//角色屬性
		/// <summary>
		/// Recomputed by CheckSpace on each call and compared with iOtherThingNum.
		/// </summary>
		private int iThingEmptyNum;													//可交易物品欄數
		private int iOtherThingNum;													//對方交易物品數量
		/// <summary>
		/// Last partner amount passed to SetOtherMoney. CheckIncome adds it to the income already
		/// received.
		/// </summary>
		private int m_iOtherMoney;													//對方出價
		/// <summary>
		/// Falls back to WL.InGamePlayer whenever cPlayer is null and an in-game player exists.
		/// </summary>
		public Cplayer Player
		{
			get
			{
				if (this.cPlayer == null && WL.InGamePlayer != null)
					return WL.InGamePlayer;
                return cPlayer;
			}
		}
		public int TradeID
		{
			get
			{
				return this.iTradeID;
			}
			set
			{
                iTradeID = value;
			}
		}
        /// <summary>
        /// The bag grid reads the live thing array of the in-game player, or null when there is
        /// none. CheckSpace indexes this array without a null check.
        /// </summary>
        protected override Game.Type.Thing.CBaseThing[] FRefThingAry
        {
            get { return WL.InGamePlayer != null ? WL.InGamePlayer.Thing : null; }
        }
        /// <summary>
        /// Local position of the first cell of the bag grid.
        /// </summary>
        public override float C_GridStartX { get { return -367f; } }
        public override float C_GridStartY { get { return 130f; } }
        public override string MyObjName
        {
            get { return "Form_TradeItem"; }
        }
        /// <summary>
        /// cUIInitialization[通用場景屬性初始化]必要方法覆蓋OnCreateDo()
        /// </summary>
        public override void OnCreateDo()
        {
            if (this.FShowObj == null) return;
            this.LinkAllObjs();
            //按鈕狀態設定
            if (!WL.GameManager.CheckFunctionSwitch((int)Game.Type.E_FunctionSwitch_Ser.MoneyTrade))
                DisableMoney();
        }
        /// <summary>
        /// cUIInitialization[通用場景屬性初始化]必要方法覆蓋OnShowStateChange()
        /// </summary>
        public override void OnShowStateChange()
        {
            if (this.FShowObj == null) return;
            if (this.Visible)
            {
                OnAppearDo();
            }
        }
        /// <summary>
        /// cUIInitialization[通用場景屬性初始化]必要方法覆蓋AfterShowStateChange()
        /// </summary>
        public override void AfterShowStateChange()
        {
            //交易介面目前無需此方法
        }
		#region 外部func
		/// <summary>
		/// 使交易介面消失
		/// </summary>
		public void DoDisappear()
		{
			this.ClearUseItem();
			this.UI_TradeItemOtherGridForm.Disappear();
			this.UI_TradeItemOwnGridForm.Disappear();
			if (Game.Logic.UIHandle.MainForm != null)
				Game.Logic.UIHandle.MainForm.PopInfoClose();
			if (this.uiLabel_MoneyNumber != null)
				this.uiLabel_MoneyNumber.text = C_SetStartMoney;
			if (this.uiLabel_OtherName != null)
				this.uiLabel_OtherName.text = String.Empty;
			if (this.uiLabel_OtherMoney != null)
			{
				this.uiLabel_OtherMoney.color = Color.black;
				this.uiLabel_OtherMoney.text = C_SetStartMoney;
			}
			if (this.uiLabel_MyName != null)
				this.uiLabel_MyName.text = String.Empty;;
			if (this.uiLabel_MyMoney != null)
				this.uiLabel_MyMoney.text = C_SetStartMoney;
			this.TradeID = 0;
			this.isConfirm = false;
            isRevMsg = false;
			this.Disappear();
		}
		/// <summary>
		/// 執行取消交易
		/// </summary>
		public void DoCancel()
		{
			WL.GameManager.FConnect.SedMessage((Byte)Game.Connect.E_PacketIDType.TradeItem, (Byte)Game.Connect.E_TradeItem_ID.ReplyTradeItem,
				Game.Connect.CBaseConnect.ByteToChar((byte)Game.Type.E_ReplyTrade.TradeReplyFail));
			this.DoDisappear();
		}
		/// <summary> 
		/// 自介面出現時初始化
		/// </summary>
		private void OnAppearDo()
		{
			this.ClearUseItem();
			this.UI_TradeItemOtherGridForm.Disappear();
			this.UI_TradeItemOwnGridForm.Disappear();
			this.uiLabel_MoneyNumber.text = C_SetStartMoney;
			this.uiLabel_OtherName.text = String.Empty;
			this.uiLabel_OtherMoney.text = C_SetStartMoney;
			this.uiLabel_MyName.text = String.Empty;
			this.uiLabel_MyMoney.text = C_SetStartMoney;
			this.isConfirm = false;
            isRevMsg = false;
			this.SetTradeInfo();
			this.SetBtnState(Game.Type.E_TradeItem_Kind.TradeItem_Confirm);
			this.UpdateItemImage();
            FreshTradeRuleInfo();	//刷新目前交易限額面板資訊
		}
		/// <summary>
		/// 獲得交易物品是否顯示出來的屬性
		/// </summary>
		public bool GetVisible()
		{
			return this.Visible;
		}
		/// <summary>
		/// 覆蓋父類別按鈕更新圖片資訊
		/// </summary>
        public override void UpdateItemImage()
		{
            if (!this.FShowObj) return;
            //交易的道具更新
            base.UpdateItemImage();
            this.UI_TradeItemOtherGridForm.UpdateItemImage();
			this.UI_TradeItemOwnGridForm.UpdateItemImage();
		}
		/// <summary>
		/// 覆蓋父類別介面出現
		/// </summary>
		public override void Appear()
		{
			base.Appear();
            if (!this.FShowObj) return;
		}
		#endregion 
		#region 內部func
		/// <summary>
		/// 設置初始裝備的按鈕連結檢測事件
		/// </summary>
		private void FirstGridInitDelg()
		{
			UIEventTrigger uiEventTrigger = go_ItemGrid.GetComponent<UIEventTrigger>();
			if( uiEventTrigger != null)
			{
				EventDelegate uiEvent = new EventDelegate(this, "SetUseItem");
				uiEvent.parameters[0] = new EventDelegate.Parameter( go_ItemGrid, "gameObject" );
				uiEventTrigger.onClick.Add(uiEvent);

                ItemImage[1].GroupedToggle.group = Game.Const.gFormConst.C_UIGrp_Equip;
			}
		}
		// Use this for initialization
		private void Start()
		{
		}
		// Update is called once per frame
		private void Update()
		{
		}
		/// <summary>
		/// 連結所有需要連結的GameObject
		/// </summary>
		private void LinkAllObjs()
		{
			if (!this.FShowObj) return;
            Transform t = this.FShowObj.transform.Find("background");
			if (t != null)
			{
				this.gObj_BG = t.gameObject;
				this.tf_MoneyNumber = gObj_BG.transform.FindChild("Label_MoneyNumber");		//金額
				if (this.tf_MoneyNumber != null) this.uiLabel_MoneyNumber = this.tf_MoneyNumber.GetComponent<UILabel>();

                Transform tf;
                tf = gObj_BG.transform.FindChild("Label_LimitIncomeTitle");					//交易限額(收入)標題
                if (tf != null) this.uiLabel_LimitIncomeTitle = tf.GetComponent<UILabel>();
                tf = gObj_BG.transform.FindChild("Label_LimitIncome");						//交易限額(收入)
                if (tf != null) this.uiLabel_LimitIncome = tf.GetComponent<UILabel>();
                tf = gObj_BG.transform.FindChild("Label_LimitExpenditureTitle");			//交易限額(支出)標題
                if (tf != null) this.uiLabel_LimitExpenditureTitle = tf.GetComponent<UILabel>();
                tf = gObj_BG.transform.FindChild("Label_LimitExpenditure");					//交易限額(支出)
                if (tf != null) this.uiLabel_LimitExpenditure = tf.GetComponent<UILabel>();
                tf = gObj_BG.transform.FindChild("Icon_Money");								//已擁有金錢標記
                if (tf != null) this.uiSprite_Money = tf.GetComponent<UISprite>();
                tf = gObj_BG.transform.FindChild("Label_Money");							//已擁有金錢
                if (tf != null) this.uiLabel_Money = tf.GetComponent<UILabel>();

				t = gObj_BG.transform.FindChild("OtherSide");
				if (t != null)
				{
					this.gObj_Other = t.gameObject;
					this.tf_OtherBG = t.FindChild("BG");
					if (this.tf_OtherBG != null) this.uiSprite_OtherBG = this.tf_OtherBG.GetComponent<UISprite>();
					this.tf_OtherName = t.FindChild("Label_Name");							//物裝介面對方名子連結
					if (this.tf_OtherName != null) this.uiLabel_OtherName = this.tf_OtherName.GetComponent<UILabel>();
					this.tf_OtherMoney = t.FindChild("Label_Money");						//物裝介面對方交易金額
					if (this.tf_OtherMoney != null) this.uiLabel_OtherMoney = this.tf_OtherMoney.GetComponent<UILabel>();
					this.tf_TradeOtherItems = t.FindChild("Items");							//其他交易格子父物件
					if (this.tf_TradeOtherItems != null)
					{
						// The partner's offer grid is built under the OtherSide object with that
						// form's own init callback, so its clicks go to that form and not to
						// SetUseItem here.
						this.UI_TradeItemOtherGridForm.DoCreateGrids(this.gObj_Other, new Game.Type.ProcOfVoid(this.UI_TradeItemOtherGridForm.FirstGridInitDelg),
							Game.Type.E_FormType.TradeItem, Game.Type.E_Itemkind.TradeOtherItem, 0, 0, 3, 1, false, false, 1f, 1f);
					}
                    tf = t.FindChild("Icon_Mpney");											//對方交易物品錢幣示意
                    if (tf != null) this.uiSprite_OtherMpney = tf.GetComponent<UISprite>();
				}
				t = gObj_BG.transform.FindChild("MySide");
				if (t != null)
				{
					this.gObj_My = t.gameObject;
					this.tf_MyBG = t.FindChild("BG");
					if (this.tf_MyBG != null) this.uiSprite_MyBG = this.tf_MyBG.GetComponent<UISprite>();
					this.tf_MyName = t.FindChild("Label_Name");
					if (this.tf_MyName != null) this.uiLabel_MyName = this.tf_MyName.GetComponent<UILabel>();
					this.tf_MyMoneyInput = t.FindChild("Money_Input");						//物裝介面交易金額輸入連結
					if (this.tf_MyMoneyInput != null)
					{
						this.uiInput_Money = this.tf_MyMoneyInput.GetComponent<UIInput>();
						if (this.uiInput_Money != null)
							this.uiInput_Money.defaultText = C_SetStartMoney;
						this.tf_MyMoney = this.tf_MyMoneyInput.FindChild("Label");
						if (this.tf_MyMoney != null) this.uiLabel_MyMoney = this.tf_MyMoney.GetComponent<UILabel>();
					}
                    tf = t.FindChild("Icon_Mpney");											//自己交易物品錢幣示意
                    if (tf != null) this.uiSprite_MyMpney = tf.GetComponent<UISprite>();

                    tf = t.FindChild("Label_Money");										//我的交易金額
                    if (tf != null) this.uiLabel_MyMoney2 = tf.GetComponent<UILabel>();

					this.tf_TradeOwnItems = t.FindChild("Items");							//自已交易格子父物件
					if (this.tf_TradeOwnItems != null)
					{
						this.UI_TradeItemOwnGridForm.DoCreateGrids(this.gObj_My, new Game.Type.ProcOfVoid(this.UI_TradeItemOwnGridForm.FirstGridInitDelg),
							Game.Type.E_FormType.TradeItem, Game.Type.E_Itemkind.TradeOwnItem, 0, 0, 3, 1, false, false, 1f, 1f);
					}
				}
				// The bag grid is built last, under the background object, with this form's
				// FirstGridInitDelg, so clicks on bag cells route to SetUseItem.
				this.DoCreateGrids(this.gObj_BG, new Game.Type.ProcOfVoid(this.FirstGridInitDelg), Game.Type.E_FormType.TradeItem,
					Game.Type.E_Itemkind.Body, 0, 0, 10, 5, false, true, 1f, 1f);	//交易介面上的裝備介面格子更新
			}
            t = this.FShowObj.transform.FindChild("Btn_Close");						//關閉鈕連結
			if (t != null)
			{
				this.Btn_Close = t.GetComponent<UIButton>();
				if (this.Btn_Close != null)
				{
					this.Btn_Close.onClick.Add(new EventDelegate(this, "DoCancel"));
				}
			}
            t = this.FShowObj.transform.FindChild("Btn_TradeItem");					//交易鈕連結
			if (t != null)
			{
				this.Btn_TradeItem = t.GetComponent<UIButton>();
				if (this.Btn_TradeItem != null)
				{
					this.Btn_TradeItem.onClick.Add(new EventDelegate(this, "DoTrade"));
				}
			}
			t = this.FShowObj.transform.FindChild("Btn_Confirm");						//確認鈕連結
			if (t != null)
			{
				this.Btn_Confirm = t.GetComponent<UIButton>();
				if (this.Btn_Confirm != null)
				{
					this.Btn_Confirm.onClick.Add(new EventDelegate(this, "DoConfirm"));
				}
			}
            // Both masks call MaskMessage. SetBtnState enables a mask whenever the button beneath
            // it is disabled, so clicking a blocked button shows a hint instead of doing nothing.
            t = this.FShowObj.transform.FindChild("TradeMask");						//交易遮罩鈕連結
            if (t != null)
            {
                this.Btn_TradeMask = t.GetComponent<UIButton>();
                if (this.Btn_TradeMask != null)
                {
                    this.Btn_TradeMask.onClick.Add(new EventDelegate(this, "MaskMessage"));
                }
            }
            t = this.FShowObj.transform.FindChild("ConfirmMask");					//確認遮罩鈕連結
            if (t != null)
            {
                this.Btn_ConfirmMask = t.GetComponent<UIButton>();
                if (this.Btn_ConfirmMask != null)
                {
                    this.Btn_ConfirmMask.onClick.Add(new EventDelegate(this, "MaskMessage"));
                }
            }
		}
		/// <summary>
		/// 接受他人可交易時,執行交易資訊出現
		/// </summary>
		public void DoInTrade(int iID)
		{
			WL.GameManager.C_SSendGetRemainSellValue(Game.Type.E_WhoGetRemainSellValue.TradeForm); //取得此玩家的剩餘金額限額
			this.TradeID = iID;
			this.TriggerAppear();
		}
		/// <summary>
		/// 設置血量識別號碼從而顯示交易資訊
		/// </summary>
		private void SetTradeInfo()
		{
			if (this.TradeID == 0) return;
            if (WL.GameManager == null) return;
            if (WL.GameManager.HumManage == null) return;
			if (this.uiLabel_MoneyNumber != null)
				this.uiLabel_MoneyNumber.text = WL.InGamePlayer.Gold.ToString();
			Game.Type.Role.CBasePlayer pPlayer = WL.GameManager.HumManage.FindPlayer(this.TradeID);
			if (this.uiLabel_OtherName != null)
				this.uiLabel_OtherName.text = pPlayer.Name;
			if (this.uiLabel_MyName != null)
				this.uiLabel_MyName.text = WL.InGamePlayer.Name;
			this.SetBtnState(Game.Type.E_TradeItem_Kind.TradeItem_Confirm);
		}
		/// <summary>
		/// 使用交易道具背包設置連結事件
		/// </summary>
		private void SetUseItem(GameObject go_itemGridIdx)
		{
			String objName = go_itemGridIdx.name;
			int iIdx;
			bool success = int.TryParse(objName, out iIdx);
			if (Game.Logic.UIHandle.UI_ItemForm.ItemImage[iIdx].ID == 0)
			{
				m_byUseNo = 0;
				CMainForm.Instance.ShowPopItemInfo(false, null, Game.Type.E_PopInfoShowkind.None, true, true);
				return;
			}
			m_byUseNo = (byte)iIdx;
			this.ShowPopInfo(iIdx);
			this.UI_TradeItemOtherGridForm.CloseChoseItem();
			this.UI_TradeItemOwnGridForm.CloseChoseItem();
			if (this.isConfirm) return;
			//-----------------------------------
			//檢查交易道具
			//-----------------------------------
			//對象道具是否為交通工具，且交通工具非收起狀態
			if ((Game.Data.DataMgrs.ItemData.IsTrafficTool(this.ItemImage[iIdx].ID) || Game.Data.DataMgrs.ItemData.IsTrafficOrgTool(this.ItemImage[iIdx].ID)) &&
				(WL.InGamePlayer.isTrafficTool != Game.Type.E_TrafficUse.None || Game.Logic.UIHandle.UI_ItemForm.ItemImage[iIdx].isUsed == Game.Type.E_TrafficUse.Throw))
			{
				Game.Logic.UIHandle.AC_shortMsgForm.showMsg("交通工具请先收起来才可以交易！", 2);
				return;
			}
			if (Game.Logic.UIHandle.UI_ItemForm.ItemImage[iIdx].BeatLv != 0)
			{		//鑲嵌道具無法交易
				Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此物品不得转让", 2);
				return;
			}
			if (Game.Logic.UIHandle.UI_ItemForm.ItemImage[iIdx].Modeling != 0)
			{		//造型道具無法交易
				Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此物品不得转让", 2);
				return;
			}
			if (Game.Logic.UIHandle.UI_ItemForm.ItemImage[iIdx].MagicSparId != 0)
			{		//魔光碎片無法交易
				Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此物品不得转让", 2);
				return;
			}
			if (Game.Logic.UIHandle.UI_ItemForm.ItemImage[iIdx].SaddleBeatLv != 0)
			{		//馬匹鑲崁無法交易
				Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此物品不得转让", 2);
				return;
			}
			if (Game.Logic.UIHandle.UI_ItemForm.ItemImage[iIdx].EnhanceLv != 0)
			{		//強化道具無法交易
				Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此物品不得转让", 2);
				return;
			}
            // A nonzero result from the lock check aborts the selection without showing a message
            // here.
            if (WL.GameManager.ThingManage.IsClientLockCheck((byte)iIdx, true, (byte)Game.Const.gLockConst.SelectedKind_Trade) != 0)
                return;
            if (!WL.GameManager.ThingManage.ThingIsIdle((byte)iIdx))
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 2000);
                return;
            }
			Game.Data.COneItemData pItem = Game.Data.DataMgrs.ItemData.GetOneItem(Game.Logic.UIHandle.UI_ItemForm.ItemImage[iIdx].ID);
			// Items whose Restrict field has the Assets bit set cannot be offered.
			if ((pItem.Restrict & (Byte)Game.Type.E_ItemRestrictKind.Assets) != 0)
			{		//此物品不可變賣
				Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此物品不得转让", 2);
				return;
			}
			// For example, with TempTrade holding {0, 12, 0, 0}, clicking bag cell 7 gives nIdx 2,
			// so TempTrade[2] becomes 7, the bag item is marked SelectedKind 2 and isLockKind 6,
			// and the own grid shows it in slot 2. When all three slots are full, the click is
			// ignored without a message.
			int nIdx = this.FindEmpty();
			if (nIdx == 0) return;
			this.TempTrade[nIdx] = iIdx;
			Game.Logic.UIHandle.UI_ItemForm.ItemImage[iIdx].SelectedKind = 2;
			Game.Logic.UIHandle.UI_ItemForm.ItemImage[iIdx].isLockKind = 6;
			this.ItemImage[iIdx].DoSwitchSelectionShow(true);
			this.UI_TradeItemOwnGridForm.SetUseItem(iIdx, nIdx);
		}
		/// <summary>
		/// 排序至物品欄頓號
		/// </summary>
		private int FindEmpty()
		{
			for (int i = 1; i <= 3; i++)
			{
				if (this.TempTrade[i] == 0)
					return i;
			}
			return 0;
		}
		/// <summary>
		/// 釋放交易清單頓號
		/// </summary>
		public void CancelUseItem(int iNo)
		{
			if (iNo == 0 || iNo > 3) return;
			this.m_byUseNo = (byte)this.TempTrade[iNo];
			this.ShowPopInfo(this.TempTrade[iNo]);
			this.ItemImage[this.TempTrade[iNo]].DoSwitchSelectionShow(true);	//清除選擇框
			this.UI_TradeItemOtherGridForm.CloseChoseItem();				//清除對方欲交易物品選擇框
			this.UI_TradeItemOwnGridForm.CloseChoseItem();					//清除欲交易物品選擇框
			Game.Logic.UIHandle.UI_ItemForm.ItemImage[this.TempTrade[iNo]].SelectedKind = 0;
			Game.Logic.UIHandle.UI_ItemForm.ItemImage[this.TempTrade[iNo]].isLockKind = 0;
			this.TempTrade[iNo] = 0;
		}
		/// <summary>
		/// 清除所有交易清單頓號
		/// </summary>
		private void ClearUseItem()
		{
			for (int i = 1; i <= 3; i++)
			{
				if (this.TempTrade[i] == 0) continue;
				Game.Logic.UIHandle.UI_ItemForm.ItemImage[this.TempTrade[i]].SelectedKind = 0;
				Game.Logic.UIHandle.UI_ItemForm.ItemImage[this.TempTrade[i]].isLockKind = 0;
				this.TempTrade[i] = 0;
			}
			this.m_byUseNo = 0;
		}
		/// <summary>
		/// 確認使用或取消使用道具行為
		/// </summary>
		private void DoConfirm()
		{
            int iMoney = 0;
            byte byLen = 0;
            byte byChar = 0;
			if (this.uiLabel_MyMoney != null)
			{
				int.TryParse(this.uiLabel_MyMoney.text, out iMoney);
				if (WL.InGamePlayer.Gold < iMoney)
				{
					Game.Logic.UIHandle.AC_shortMsgForm.showMsg("身上金钱不足够", 2);
					return;
				}
                //金額不允許等級未達100等之角行進行交易
                int iCalcLevel = Game.Utility.gGameRuleFunc.CalcTrueLv(WL.InGamePlayer.Lv, WL.InGamePlayer.Degree); 
                if (iMoney != 0 && iCalcLevel < 100)
                {
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg("等级未达100等无法进行金錢交易", 2000);
                    return;
                }

                //交易支出檢測
                Game.Type.rTradeRules cTradeRules = WL.GameManager.GetTradeRuleData(Game.Type.E_TradeRuleKind.Interchangeable);
                if (cTradeRules.Expenditure > 0 && Player.InterchangeableTradeRule.Expenditure + iMoney > cTradeRules.Expenditure)
                {
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg("已超过交易给于金额上限", 1);
                    return;
                }
			}
            // Packet body is the gold amount, then a count byte, then one byte per occupied slot
            // in slot order. For example, slots {_, 12, 0, 7} give a count of 2 followed by 12 and
            // 7.
            strSedInfo = String.Empty;
			for (int i = 1; i <= 3; i++)
			{
				if (this.TempTrade[i] == 0) continue;
				byChar = (byte)this.TempTrade[i];
				strSedInfo = strSedInfo + Game.Connect.CBaseConnect.ByteToChar(byChar);
                byLen++;
			}
            strSedInfo = Game.Connect.CBaseConnect.ByteToChar(byLen) + strSedInfo;

			WL.GameManager.FConnect.SedMessage((Byte)Game.Connect.E_PacketIDType.TradeItem, (Byte)Game.Connect.E_TradeItem_ID.ConfirmTradeItem,
				Game.Connect.CBaseConnect.IntToChar(iMoney) + strSedInfo);
			// Set only after the packet is sent. The setter then chooses WaitConfirm or Trade
			// depending on whether the partner has already confirmed.
			this.isConfirm = true;
		}
		/// <summary>
		/// 執行交易
		/// </summary>
		private void DoTrade()
		{
			if (!this.CheckSpace())
			{
				Game.Logic.UIHandle.AC_shortMsgForm.showMsg("你的物品栏满了无法交易！", 2);
				return;
			}
			if(!this.CheckIncome())
			{
				Game.Logic.UIHandle.AC_shortMsgForm.showMsg("已超过交易获得金额上限", 2);
				return;
			}
			//對象道具是否為交通工具，且交通工具收起狀態
			if (WL.InGamePlayer.isTrafficTool != Game.Type.E_TrafficUse.None)
			{
				Game.Logic.UIHandle.AC_shortMsgForm.showMsg("交通工具请先收起来才可以交易！", 2);
				return;
			}
			WL.GameManager.FConnect.SedMessage((Byte)Game.Connect.E_PacketIDType.TradeItem, (Byte)Game.Connect.E_TradeItem_ID.ReplyTradeItem,
				Game.Connect.CBaseConnect.ByteToChar((byte)Game.Type.E_ReplyTrade.TradeReplyOk));
			// WaitTrade keeps the trade button looking pressed with its collider off, so the
			// acceptance cannot be clicked and sent a second time.
			this.SetBtnState(Game.Type.E_TradeItem_Kind.TradeItem_WaitTrade);
		}
		/// <summary>
		/// 設置交易按鈕狀態
		/// </summary>
		private void SetBtnState(Game.Type.E_TradeItem_Kind eState)
		{
			this.e_TradeItem_Kind = eState;
			switch (eState)
			{
				case Game.Type.E_TradeItem_Kind.TradeItem_Confirm:
					if (this.uiSprite_MyBG != null)
						this.uiSprite_MyBG.spriteName = C_BGblue02;
					if (this.Btn_TradeItem != null)
						this.Btn_TradeItem.isEnabled = false;
					if (this.Btn_Confirm != null)
						this.Btn_Confirm.isEnabled = true;
					if (this.Btn_TradeMask != null)
						this.Btn_TradeMask.isEnabled = true;
					if (this.Btn_ConfirmMask != null)
						this.Btn_ConfirmMask.isEnabled = false;
					if (this.uiInput_Money != null)
					{
						this.uiInput_Money.collider.enabled = true;
						this.uiInput_Money.label.text = C_SetStartMoney;
						this.uiInput_Money.value = C_SetStartMoney;
					}
					break;
				case Game.Type.E_TradeItem_Kind.TradeItem_WaitConfirm:
					if (this.uiSprite_MyBG != null)
						this.uiSprite_MyBG.spriteName = C_BGGray;
					if (this.Btn_TradeItem != null)
						this.Btn_TradeItem.isEnabled = false;
					if (this.Btn_Confirm != null)
						this.Btn_Confirm.isEnabled = false;
					if (this.Btn_TradeMask != null)
						this.Btn_TradeMask.isEnabled = true;
					if (this.Btn_ConfirmMask != null)
						this.Btn_ConfirmMask.isEnabled = true;
					if (this.uiInput_Money != null)
						this.uiInput_Money.collider.enabled = false;
					break;
				case Game.Type.E_TradeItem_Kind.TradeItem_Trade:
					if (this.uiSprite_MyBG != null)
						this.uiSprite_MyBG.spriteName = C_BGGray;
					if (this.Btn_TradeItem != null)
						this.Btn_TradeItem.isEnabled = true;
					if (this.Btn_Confirm != null)
						this.Btn_Confirm.isEnabled = false;
					if (this.Btn_TradeMask != null)
						this.Btn_TradeMask.isEnabled = false;
					if (this.Btn_ConfirmMask != null)
						this.Btn_ConfirmMask.isEnabled = true;
					if (this.uiInput_Money != null)
						this.uiInput_Money.collider.enabled = false;
					break;
				case Game.Type.E_TradeItem_Kind.TradeItem_WaitTrade:
					if (this.uiSprite_MyBG != null)
						this.uiSprite_MyBG.spriteName = C_BGGray;
					if (this.Btn_TradeItem != null)
					{
						this.Btn_TradeItem.isEnabled = true;
                        this.Btn_TradeItem.collider.enabled = false;
						this.Btn_TradeItem.SetState(UIButtonColor.State.Pressed, true);
					}
					if (this.Btn_Confirm != null)
						this.Btn_Confirm.isEnabled = false;
					if (this.Btn_TradeMask != null)
						this.Btn_TradeMask.isEnabled = true;
					if (this.Btn_ConfirmMask != null)
						this.Btn_ConfirmMask.isEnabled = true;
					if (this.uiInput_Money != null)
						this.uiInput_Money.collider.enabled = false;
					break;
			}
		}
		/// <summary>
		/// 確認對方可以交易的格子數是否足夠
		/// </summary>
		private bool CheckSpace()
		{
			this.iThingEmptyNum = 0;
			this.iOtherThingNum = 0;
			for (int i = (byte)Game.Type.E_SuperID.T_ItemMin; i <= (byte)Game.Type.E_SuperID.T_ItemMax; i++)
			{
				if (this.FRefThingAry[i].ID == 0)
					this.iThingEmptyNum++;
			}
			for (int i = 1; i <= 3; i++)
			{
				if (WL.InGamePlayer.TradeItemOtherSpace[i].ID != 0)
					this.iOtherThingNum++;
			}
			if (this.iThingEmptyNum >= this.iOtherThingNum) return true;
			return false;
		}
		/// <summary>
		/// 確認金額玩家交易活動最大收入限額
		/// </summary>
		private bool CheckIncome()
		{
			Game.Type.rTradeRules cTradeRules = WL.GameManager.GetTradeRuleData(Game.Type.E_TradeRuleKind.Interchangeable);
			if (cTradeRules.Income > 0)
			{
				cTradeRules.Income = WL.GameManager.GetRemainSellValue(cTradeRules.Income);		//可銷售最高遊戲幣剩餘金額
				//交易收入檢測(非儲值幣)
				if (Player.InterchangeableTradeRule.Income + m_iOtherMoney > cTradeRules.Income)//m_iOtherMoney是另一玩家加總的金額
				{
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// 設置對方欲交易金額
		/// </summary>
		public void SetOtherMoney(int iOtherMoney)
		{
			if (this.uiLabel_OtherMoney == null) return;
			if (iOtherMoney >= 1000000)
			{
				this.uiLabel_OtherMoney.color = C_1000000_Red;
			}
			else if (iOtherMoney >= 100000)
			{
				this.uiLabel_OtherMoney.color = C_100000_Pink;
			}
			else if (iOtherMoney >= 10000)
			{
				this.uiLabel_OtherMoney.color = C_10000_Blue;
			}
			else if (iOtherMoney >= 1000)
			{
				this.uiLabel_OtherMoney.color = C_1000_Green;
			}
			else
			{
				this.uiLabel_OtherMoney.color = Color.black;
			}
			m_iOtherMoney = iOtherMoney;
			this.uiLabel_OtherMoney.text = iOtherMoney.ToString();
		}
		/// <summary>
		/// 顯示個別交易道具的資訊(背包裡,對方交易欄,交易欄)
		/// </summary>
		public void ShowPopInfo(int iNo)
		{
			if (iNo > 0 && iNo <= 50)
				CMainForm.Instance.ShowPopItemInfo(true, Game.Logic.UIHandle.UI_ItemForm.ItemImage[iNo], Game.Type.E_PopInfoShowkind.TradeOwnItem, iNo < 25, false);
		}
        /// <summary>
        /// Turns off the selection frame of the highlighted bag item but keeps m_byUseNo.
        /// </summary>
        public void CloseChoseItem()
        {
            if (this.m_byUseNo > 0 && this.m_byUseNo <= 50)
            {
                this.ItemImage[this.m_byUseNo].DoSwitchSelectionShow(false);
            }
        }
        /// <summary>
        /// 顯示訊息弱化未達成條件選項按鈕
        /// </summary>
        private void MaskMessage()
        {
            switch (this.e_TradeItem_Kind)
            {
                case Game.Type.E_TradeItem_Kind.TradeItem_Confirm:
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg("请先确认交易内容再进行交易", 2);
                    break;
                case Game.Type.E_TradeItem_Kind.TradeItem_WaitConfirm:
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg("正在等待对方确认", 2);
                    break;
                case Game.Type.E_TradeItem_Kind.TradeItem_Trade:
                    break;
                case Game.Type.E_TradeItem_Kind.TradeItem_WaitTrade:
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg("正在等待对方完成", 2);
                    break;
            }
        }
        /// <summary>
        /// DisableMoney函式執行禁用金錢交易領域設定
        /// </summary>
        private void DisableMoney()
        {
            Game.Utility.g_Func.SetGOActive(uiInput_Money.gameObject, false);
            Game.Utility.g_Func.SetGOActive(uiLabel_MoneyNumber.gameObject, false);
            Game.Utility.g_Func.SetGOActive(uiLabel_OtherMoney.gameObject, false);
            Game.Utility.g_Func.SetGOActive(uiSprite_MyMpney.gameObject, false);
            Game.Utility.g_Func.SetGOActive(uiSprite_OtherMpney.gameObject, false);
            Game.Utility.g_Func.SetGOActive(uiLabel_LimitIncomeTitle.gameObject, false);
            Game.Utility.g_Func.SetGOActive(uiLabel_LimitIncome.gameObject, false);
            Game.Utility.g_Func.SetGOActive(uiLabel_LimitExpenditureTitle.gameObject, false);
            Game.Utility.g_Func.SetGOActive(uiLabel_LimitExpenditure.gameObject, false);
            Game.Utility.g_Func.SetGOActive(uiSprite_Money.gameObject, false);
            Game.Utility.g_Func.SetGOActive(uiLabel_Money.gameObject, false);
            Game.Utility.g_Func.SetGOActive(uiLabel_MyMoney2.gameObject, false);
        }
        /// <summary>
        /// 每次交易介面換色時,重新刷新玩家剩餘交易限額資訊
        /// </summary>
        public void FreshTradeRuleInfo()
        {
            if (Player == null) return;
            Game.Type.rTradeRules cTradeRules = WL.GameManager.GetTradeRuleData(Game.Type.E_TradeRuleKind.Interchangeable);
            uint uitempValue1 = 0;
            uint uitempValue2 = 0;
            if (cTradeRules.Income == 0)
            {
                Game.Utility.g_Func.SetLabelShow(uiLabel_LimitIncome, "无限制");
            }
            else
            {
                cTradeRules.Income = WL.GameManager.GetRemainSellValue(cTradeRules.Income);
                uitempValue2 = Player.InterchangeableTradeRule.Income;
                if (uitempValue2 < cTradeRules.Income)
                {
                    uitempValue2 = cTradeRules.Income - uitempValue2;
                }
                else
                {
                    uitempValue2 = 0;
                }
                Game.Utility.g_Func.SetLabelShow(uiLabel_LimitIncome, uitempValue2.ToString());
            }

            if (cTradeRules.Expenditure == 0)
            {
                Game.Utility.g_Func.SetLabelShow(uiLabel_LimitExpenditure, "无限制");
            }
            else
            {
                uitempValue1 = Player.InterchangeableTradeRule.Expenditure;
                if (uitempValue1 < cTradeRules.Expenditure)
                {
                    uitempValue1 = cTradeRules.Expenditure - uitempValue1;
                }
                else
                {
                    uitempValue1 = 0;
                }
                Game.Utility.g_Func.SetLabelShow(uiLabel_LimitExpenditure, uitempValue1.ToString());
            }
        }
        #endregion 
    }
}
