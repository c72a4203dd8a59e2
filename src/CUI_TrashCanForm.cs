/*
 * Shows the player's item slots in a trash-can window and lets one stack be picked, sized and sent
 * to the server for recycling. OnCreateDo must run first: it binds the buttons and, for slots 1 to
 * 50 whose focus sprite exists, builds an item picture and a count label and stores them in
 * m_ItemObjList. Each time the window becomes visible, OnAppearDo redraws the slots from
 * mPlayer.Thing and clears the recycle pool. Clicking a slot runs SetSelectItem, which checks the
 * item and records it in m_byRecycleThingIdx and m_byRecycleThingQuant; stacks above one open the
 * quantity form, whose buttons settle or clear that count. The recycle button asks for
 * confirmation, and DoRecycle2 sends slot, count and mwTrashCanFurIdx, then resets the selection.
 */
using UnityEngine;
using Game.Type;
using Game.Data;
using Game.Logic;
using Game.Utility;
using Game.Connect;
using System;

public class CUI_TrashCanForm : CBaseForm
{
	private const string C_Btn_Close1 = "Btn_Close1";                    //< 关闭背包按钮
	private const string C_Btn_Recycle = "Btn_Recycle";                  //< 回收按钮

	private const string C_RecycleQuant = "RecycleQuant";                //< 回收品数量
	private const string C_Recycle_input = "main_input";               //< 回收池位置

	private const string C_parent_Items_UIGrid = "background/parent_Items";             //< 物品格子UIgrid
	/// <summary>
	/// Format pattern filled with the slot number in OnCreateDo, e.g. slot 7 gives
	/// "background/parent_Items/parent_Item7/item_Empty".
	/// </summary>
	private const string C_parent_Items_BG = "background/parent_Items/parent_Item{0:D}/item_Empty";    //< 物品格子
	private const string C_parent_Items_FocusPic = "background/parent_Items/parent_Item{0:D}/item_Focus";   //< 物品格子焦点

	private const string C_parent_Items_ICON = "background/ICON";   //< 垃圾桶图标

	private const string C_EnterQuantForm = "Form_ThrowOrDropNum";            //< 分批回收表格
	private const string C_Lab_Quant = "Bg_ThrowOrDropNum/Input_Quant/Label";
	private const string C_Btn_Arrow_L = "Bg_ThrowOrDropNum/Go_ChangeQuant/Btn_Increase";
	private const string C_Btn_Arrow_R = "Bg_ThrowOrDropNum/Go_ChangeQuant/Btn_Decrease";
	private const string C_Btn_Confirm = "Bg_ThrowOrDropNum/Btn_Confirm";     //< 数量确认按钮
	private const string C_Btn_XClose = "Bg_ThrowOrDropNum/Btn_XClose";     //< 取消
	private const string C_Btn_MoveOne = "Bg_ThrowOrDropNum/Btn_MoveOne";     //< 单个移动

	private UISprite m_RecyclePic;                              //< 回收池物品图片
	private UILabel m_Lab_RecycleQuant;                         //< 回收池物品数量

	private UIGrid m_parent_Items_UIGrid;

	private Transform m_EnterQuantForm;                         //< 输入数量表格
	private UILabel m_Lab_Quant;                                //< 数量Lab
	private UIButton m_Btn_Arrow_L;                             //< 递增数量按钮
	private UIButton m_Btn_Arrow_R;                             //< 递减数量按钮
	private UIButton m_Btn_Confirm;                             //< 数量确定
	private UIButton m_Btn_XClose;                              //< 数量取消
	private UIButton m_Btn_MoveOne;                             //< 单个移动

	/// <summary>
	/// Scale passed to gGameRuleFunc.SetItemPic for both the slot pictures and the recycle pool
	/// picture.
	/// </summary>
	private readonly Vector3 C_PicSize = Vector3.one * 1.5f;        //< 回收池物品图片标准大小

	/// <summary>
	/// Offset of a count label from its picture, so the number sits toward the lower left of the
	/// icon.
	/// </summary>
	private readonly Vector3 C_ItemQuantPos = new Vector3(-17, -15, 0);     //< 物品数量坐标

	/// <summary>
	/// Defaults only; OnCreateDo replaces both with the real grid's cell size and position when the
	/// grid is found.
	/// </summary>
	private Vector2 m_v2UIGridCellSize = new Vector2(54, 54);
	private Vector3 m_v3UIGridPosition = new Vector3(-343, 108, 0);
	/// <summary>
	/// Slot whose focus sprite is lit; 0 means none, since slots are numbered from 1.
	/// </summary>
	private byte m_byPreChooseItemIdx;                                //< 之前选定位置,用于切换
	public struct rItemObj
	{

		public Vector3 InitPos;  //物品初始位置               

		public UISprite ItemPic;    //物品图片

		public UISprite FocusPic;    //物品图片遮盖

		public UILabel Quant;    //物品数量
	}
	/// <summary>
	/// Indexed by slot number 1 to 50; element 0 is never filled, which lets 0 mean "no slot"
	/// throughout.
	/// </summary>
	private rItemObj[] m_ItemObjList = new rItemObj[51];

	public override string MyObjName
	{
		get { return "Form_TrashCan"; }
	}
	public UISprite uiSprite
    {
        get
        {
            // Looked up once on first use and cached.
            if (m_Sprite == null)
            {
                m_Sprite = Game.Utility.g_Func.GetChildComponent<UISprite>(FShowObj, C_parent_Items_ICON);
            }
            return m_Sprite;
        }

        set 
        {
            m_Sprite = value;
        }
    }

    private UISprite m_Sprite;                              //< 垃圾桶图标
    private Cplayer m_Player;
	private Cplayer mPlayer
	{
		get
		{
			// Cached on first use; DoDisappear clears it so the next opening reads the current
			// player again.
			if (m_Player == null) m_Player = WL.InGamePlayer;
			return m_Player;
		}
	}
	private CThingManage m_ThingManager;
	private CThingManage mThingManager
	{
		get
		{
			// Stays null until WL.GameManager exists; once found it is kept for the life of the
			// form.
			if (WL.GameManager != null)
			{
				if (m_ThingManager == null) m_ThingManager = WL.GameManager.ThingManage;
			}
			return m_ThingManager;
		}
	}
	public byte mbyPreChooseItemIdx
	{
		get { return m_byPreChooseItemIdx; }
		set { m_byPreChooseItemIdx = value; }
	}

	/// <summary>
	/// Slot chosen for recycling; 0 means nothing chosen, and DoChangeQuant, DoRecycle and
	/// DoRecycle2 all stop on 0.
	/// </summary>
	private byte m_byRecycleThingIdx;                           //< 回收池物品索引
	private byte m_byRecycleThingQuant;                        //< 回收池物品数量

	/// <summary>
	/// Must be set by the code that opens the window; DoRecycle2 sends nothing while it is 0, and
	/// DoDisappear resets it.
	/// </summary>
	private ushort m_wTrashCanFurIdx;                          //< 打开垃圾桶家园物品索引
	public ushort mwTrashCanFurIdx
	{
		get { return m_wTrashCanFurIdx; }
		set { m_wTrashCanFurIdx = value; }
	}

	/// <summary>
	/// Working value parsed from the quantity label by DoChangeQuant and DoConfirmQuant.
	/// </summary>
	private byte m_byEnterQuant;                                //< 输入数量
	public override void OnCreateDo()
	{

        if (FShowObj == null)
        {
            return;
        }
        //处理窗口项-----------------------------------------------------------------------------------------
        UIButton targetButton = null;
		// Reused for each slot button below, each with its own slot number as the parameter.
		EventDelegate myCallBack = null;

		//关闭
		targetButton = FShowObj.GetChildComponent<UIButton>(C_Btn_Close1);
		if (targetButton != null)
		{

			targetButton.onClick.Clear();
			targetButton.onClick.Add(new EventDelegate(this, "DoDisappear"));
		}
		//回收
		targetButton = FShowObj.GetChildComponent<UIButton>(C_Btn_Recycle);
		if (targetButton != null)
		{
            targetButton.onClick.Clear();
			targetButton.onClick.Add(new EventDelegate(this, "DoRecycle"));
		}
		//输入数量表格
		m_EnterQuantForm = FShowObj.GetChildComponent<Transform>(C_EnterQuantForm);
		// The quantity form's controls are looked up under the form, not under the whole window.
		m_Lab_Quant = m_EnterQuantForm.GetChildComponent<UILabel>(C_Lab_Quant);
		m_Btn_Arrow_L = m_EnterQuantForm.GetChildComponent<UIButton>(C_Btn_Arrow_L);
		if (m_Btn_Arrow_L != null)
		{
			m_Btn_Arrow_L.onClick.Clear();
			m_Btn_Arrow_L.onClick.Add(new EventDelegate(this, "DoAddOne"));
		}
		m_Btn_Arrow_R = m_EnterQuantForm.GetChildComponent<UIButton>(C_Btn_Arrow_R);
		if (m_Btn_Arrow_R != null)
		{
			m_Btn_Arrow_R.onClick.Clear();
			m_Btn_Arrow_R.onClick.Add(new EventDelegate(this, "DoDecOne"));
		}
		m_Btn_Confirm = m_EnterQuantForm.GetChildComponent<UIButton>(C_Btn_Confirm);
		if (m_Btn_Confirm != null)
		{
			m_Btn_Confirm.onClick.Clear();
			m_Btn_Confirm.onClick.Add(new EventDelegate(this, "DoConfirmQuant"));
		}
		m_Btn_XClose = m_EnterQuantForm.GetChildComponent<UIButton>(C_Btn_XClose);
		if (m_Btn_XClose != null)
		{
			m_Btn_XClose.onClick.Clear();
			m_Btn_XClose.onClick.Add(new EventDelegate(this, "DoCloseEnterQuantForm"));
		}
		m_Btn_MoveOne = m_EnterQuantForm.GetChildComponent<UIButton>(C_Btn_MoveOne);
		if (m_Btn_MoveOne != null)
		{
			m_Btn_MoveOne.onClick.Clear();
			m_Btn_MoveOne.onClick.Add(new EventDelegate(this, "DoMoveOne"));
		}

		//回收池物品图片---------------------------------------
        UISprite mSprite;
        mSprite = FShowObj.GetChildComponent<UISprite>(C_Recycle_input);

        // The recycle picture and its count label are created as siblings of the pool sprite,
        // drawn above it and hidden until a slot is chosen.
        m_RecyclePic = AddChild(mSprite, false);
        Game.Utility.g_Func.SetGOActive(m_RecyclePic, false);
		//回收池物品数量
		m_Lab_RecycleQuant = AddChild<UILabel>(mSprite, false);
		if (m_Lab_RecycleQuant)
		{
			Game.Utility.g_Func.SetGOActive(m_Lab_RecycleQuant, true);
			m_Lab_RecycleQuant.SetLabelShow(string.Empty);
			if (WL.GameManager != null) m_Lab_RecycleQuant.trueTypeFont = WL.GameManager.DefaultFont;
			m_Lab_RecycleQuant.color = Color.black;
			if (m_RecyclePic) m_Lab_RecycleQuant.depth = m_RecyclePic.depth + 1;
			// Places the count label at the picture's position plus C_ItemQuantPos, the same
			// offset the slot labels use.
			if (m_RecyclePic) m_Lab_RecycleQuant.transform.localPosition = m_RecyclePic.transform.localPosition + C_ItemQuantPos;
		}
		//----------------------------------------
		m_parent_Items_UIGrid = FShowObj.GetChildComponent<UIGrid>(C_parent_Items_UIGrid);
		if (m_parent_Items_UIGrid != null)
		{
			m_v2UIGridCellSize = new Vector2(m_parent_Items_UIGrid.cellWidth, m_parent_Items_UIGrid.cellHeight);
			// Remembered so Update can hold the grid at this position.
			m_v3UIGridPosition = m_parent_Items_UIGrid.transform.localPosition;
		}

		for (int i = 1; i < m_ItemObjList.Length; i++)
		{
            mSprite = FShowObj.GetChildComponent<UISprite>(string.Format(C_parent_Items_BG, i));
			if (mSprite != null && mSprite.transform.parent != null)
			{
                targetButton = Game.Utility.g_Func.GetComponent<UIButton>(mSprite.transform.parent.gameObject);
				if (targetButton != null)
				{
					targetButton.onClick.Clear();
					myCallBack = new EventDelegate(this, "SetSelectItem");
					// The slot number travels as the delegate's parameter, so every slot calls the
					// same SetSelectItem with its own index.
					myCallBack.parameters[0].value = i;
					targetButton.onClick.Add(myCallBack);
				}
			}
			m_ItemObjList[i].FocusPic = FShowObj.GetChildComponent<UISprite>(string.Format(C_parent_Items_FocusPic, i));
			if (m_ItemObjList[i].FocusPic != null)
			{
                // Layering inside a slot: background, then focus sprite one above, then the item
                // picture one above that, then the count label one above the picture.
                if (mSprite != null) m_ItemObjList[i].FocusPic.depth = mSprite.depth + 1;
                //物品图片
                m_ItemObjList[i].ItemPic = AddChild(m_ItemObjList[i].FocusPic, false);
                Game.Utility.g_Func.SetGOActive(m_ItemObjList[i].ItemPic, false);
                //物品数量
                if (m_ItemObjList[i].FocusPic != null && m_ItemObjList[i].FocusPic.transform.parent!=null)
                {
                    m_ItemObjList[i].Quant = NGUITools.AddChild<UILabel>(m_ItemObjList[i].FocusPic.transform.parent.gameObject);
                   
                    if (WL.GameManager != null) m_ItemObjList[i].Quant.trueTypeFont = WL.GameManager.DefaultFont;
                    m_ItemObjList[i].Quant.color = Color.black;
                    m_ItemObjList[i].Quant.depth = m_ItemObjList[i].ItemPic.depth + 1;
                    // InitPos is the cell's anchor that ModifyItemPicPos offsets from for items
                    // larger than one cell.
                    m_ItemObjList[i].InitPos = m_ItemObjList[i].FocusPic.transform.localPosition;
                    // Label is a child of the slot object, so this offset is relative to the slot,
                    // not to the picture.
                    m_ItemObjList[i].Quant.transform.localPosition = C_ItemQuantPos;
                    m_ItemObjList[i].Quant.SetLabelShow(string.Empty);
                }

				Game.Utility.g_Func.SetGOActive(m_ItemObjList[i].FocusPic, false);
			}
		}
	}
	/// <summary>
	/// 刷新界面
	/// </summary>
	void Update()
	{
		if (FShowObj == null)
		{
			return;
		}

		// Every frame, any move of the item grid is undone by putting it back at the position
		// captured in OnCreateDo.
		if (m_parent_Items_UIGrid && m_v3UIGridPosition != m_parent_Items_UIGrid.transform.localPosition)
		{
			m_parent_Items_UIGrid.transform.localPosition = m_v3UIGridPosition;
		}
    }

	public override void OnShowStateChange()
	{
		if (FShowObj == null)
		{
			return;
		}
		//窗口显示
		if ((bool)Visible == true)
		{
			OnAppearDo();
		}
		//窗口关闭
		else
		{          
		}
	}
	/// <summary>
	/// 窗口显示后做事情
	/// </summary>
	private void OnAppearDo()
	{
        //打开界面时，显示所有的物品
		FreshAllItemInfo();
		// Any stack left in the recycle pool, the quantity form and its count are cleared on each
		// opening.
		Game.Utility.g_Func.SetGOActive(m_RecyclePic, false);
		m_Lab_RecycleQuant.SetLabelShow(string.Empty);
		Game.Utility.g_Func.SetGOActive(m_EnterQuantForm, false);

       // The trash can icon copies the atlas and sprite of the furniture currently selected in
       // CHouseManager.
       uiSprite.atlas = CHouseManager.Instance.SelectFurniture.uiSprite.atlas;
       uiSprite.spriteName = CHouseManager.Instance.SelectFurniture.uiSprite.spriteName;
       uiSprite.transform.localScale = new Vector3(1.25f, 1.25f);
       uiSprite.MakePixelPerfect();
	}
	/// <summary>
	/// 窗口消失
	/// </summary>
	private void DoDisappear()
	{
		//物品格子
		SetGridFocusActive(mbyPreChooseItemIdx, false);
		if (CMainForm.Instance != null)
		{
			CMainForm.Instance.PopInfoClose();
		}

		m_Player = null;
		m_byPreChooseItemIdx = 0;
		m_byRecycleThingIdx = 0;
		m_byRecycleThingQuant = 0;
		// Clearing the furniture index means a reopened window needs it set again before recycling
		// can be sent.
		mwTrashCanFurIdx = 0;

		Disappear();
	}
	//＋1
	private void DoAddOne()
	{
		DoChangeQuant(true);
	}
	//-1
	private void DoDecOne()
	{
		DoChangeQuant(false);
	}
	/*\
	* +1 or -1
	\*/
	private void DoChangeQuant(bool bAdd)
	{
		if (mPlayer == null)
		{
			return;
		}
		if (m_byRecycleThingIdx == 0)
		{
			return;
		}
		if (m_byRecycleThingIdx > 50)
		{
			return;
		}
		if (mPlayer.Thing[m_byRecycleThingIdx] == null)
		{
			return;
		}
		if (mPlayer.Thing[m_byRecycleThingIdx].ID == 0)
		{
			return;
		}
		if (mPlayer.Thing[m_byRecycleThingIdx].Quant == 0)
		{
			return;
		}
		if (m_Lab_Quant == null)
		{
			return;
		}
		// A label that does not parse as a byte is treated as 1.
		if (!byte.TryParse(m_Lab_Quant.text, out m_byEnterQuant))
		{
			m_byEnterQuant = 1;
		}
		if (bAdd)
		{
			m_byEnterQuant++;
		}
		else if (m_byEnterQuant > 1)
		{
			m_byEnterQuant--;
		}
		// Clamps to the stack size; with a stack of 5, a label of "5" plus one gives 6, which is
		// cut back to 5, while minus one from 1 stays at 1.
		if (m_byEnterQuant > mPlayer.Thing[m_byRecycleThingIdx].Quant)
		{
			m_byEnterQuant = mPlayer.Thing[m_byRecycleThingIdx].Quant;
		}

		//更新数量
		m_Lab_Quant.SetLabelShow(m_byEnterQuant.ToString());
	}
	//确定数量
	private void DoConfirmQuant()
	{
		if (!byte.TryParse(m_Lab_Quant.text, out m_byEnterQuant))
		{
			m_byEnterQuant = 1;
		}
		// The confirmed count becomes the recycle amount and is shown in the pool; an unparseable
		// label confirms 1.
		m_byRecycleThingQuant = m_byEnterQuant;
		Game.Utility.g_Func.SetGOActive(m_EnterQuantForm, false);

		//更新回收池数量
		m_Lab_RecycleQuant.SetLabelShow(m_byRecycleThingQuant.ToString());
	}
	//取消
	private void DoCloseEnterQuantForm()
	{
		//物品格子
		SetGridFocusActive(m_byPreChooseItemIdx, false);

		Game.Utility.g_Func.SetGOActive(m_RecyclePic, false);
		Game.Utility.g_Func.SetGOActive(m_EnterQuantForm, false);

		m_Lab_RecycleQuant.SetLabelShow( string.Empty);

		// Cancelling the quantity form drops the whole selection, not only the count.
		m_byRecycleThingIdx = 0;
		m_byRecycleThingQuant = 0;
	}
	//单个移动
	private void DoMoveOne()
	{
		// Sets the amount to one regardless of the quantity label.
		m_byRecycleThingQuant = 1;
		Game.Utility.g_Func.SetGOActive(m_EnterQuantForm, false);
		//更新回收池数量
		m_Lab_RecycleQuant.SetLabelShow( m_byRecycleThingQuant.ToString());
	}
    /// <summary>
    /// Creates a new sprite as a sibling of uipic, at the same local position, unit scale and one
    /// depth higher so it draws on top; returns null when uipic or its parent is missing.
    /// </summary>
    private UISprite AddChild(UISprite uipic, bool bActive)
    {
        UISprite newUISprite = null;

        if (uipic != null && uipic.transform.parent != null)
        {
            newUISprite = NGUITools.AddChild<UISprite>(uipic.transform.parent.gameObject);
            if (newUISprite != null)
            {
                Game.Utility.g_Func.SetGOActive(newUISprite.gameObject, bActive);
                newUISprite.transform.localScale = Vector3.one;
                newUISprite.depth = uipic.depth + 1;
                newUISprite.transform.localPosition = uipic.transform.localPosition;
            }
        }
        return newUISprite;
    }
    /// <summary>
    /// Same as AddChild above for any component type, but only a UISprite gets its depth raised;
    /// callers set the depth of other types, as done for the recycle count label.
    /// </summary>
    private T AddChild<T>(UISprite uipic, bool bActive)  where T:Component
	{
        Component newcomponent = null;

		if (uipic != null && uipic.transform.parent != null)
		{
            newcomponent = NGUITools.AddChild<T>(uipic.transform.parent.gameObject);
            if (newcomponent != null)
			{
				 Game.Utility.g_Func.SetGOActive(newcomponent.gameObject, bActive);
				newcomponent.transform.localScale = Vector3.one;
                if (newcomponent is UISprite)
                {
                    (newcomponent as UISprite).depth = uipic.depth + 1;
                }
				newcomponent.transform.localPosition = uipic.transform.localPosition;
			}
		}
        return (T)newcomponent;
	}
	private void DoNoTransfer()
	{

	}
	//回收
	private void DoRecycle()
	{
		if (mPlayer == null)
		{
			return;
		}
		if (m_byRecycleThingIdx == 0)
		{
			return;
		}
		if (mPlayer.Thing[m_byRecycleThingIdx] == null)
		{
			return;
		}
		if (mPlayer.Thing[m_byRecycleThingIdx].ID == 0)
		{
			return;
		}
		if (mPlayer.Thing[m_byRecycleThingIdx].Quant == 0)
		{
			return;
		}

        // An item ID that the item data does not know ends the recycle without a prompt.
        COneItemData item = DataMgrs.ItemData.GetOneItem(mPlayer.Thing[m_byRecycleThingIdx].ID);
		if (item.ID == 0)
		{
			return;
		}

        string sText = string.Empty;
        // Picks one of three confirmation texts: items above level 1 with a non-zero Spare1, then
        // furniture special doors, then all others.
        if (item.Level > 1 && item.Spare1 != 0)
        {
            sText = "此物品将被#R#B回收再生/#R/#B, 确定吗? ";
        }
        else if(DataMgrs.ItemData.IsFurSpecDoor(item.ID)!=0)
        {
            sText = "此物品将被#R#B直接销毁/#R/#B, 且视为放弃租用期限, 确定吗? ";
        }
        else
        {
            sText = "此物品将被#R#B直接销毁/#R/#B, 且无法再生, 确定吗? ";
        }
		Game.Logic.UIHandle.MainForm.PopInfoClose();
        // DoRecycle2 runs on confirm and DoNoTransfer on cancel, so the send waits for the
        // player's answer.
        Game.Logic.UIHandle.WarningMsgForm.showMsg(DoRecycle2, DoNoTransfer, string.Format(sText));
	}

	private void DoRecycle2()
	{
		// Checked again because the selection can be cleared by other buttons while the
		// confirmation is open.
		if (m_byRecycleThingIdx == 0)
		{
			return;
		}
		if (m_byRecycleThingQuant == 0)
		{
			return;
		}
		if (mwTrashCanFurIdx == 0)
		{
			return;
		}
		// While the quantity form is visible nothing is sent; the count must first be confirmed,
		// set to one or cancelled.
		if (m_EnterQuantForm && m_EnterQuantForm.gameObject.activeSelf)	
		{
			return;
		}

		// Payload is slot index and count as single bytes followed by the furniture index as a
		// word.
		string sData = CBaseConnect.ByteToChar(m_byRecycleThingIdx) + 
						CBaseConnect.ByteToChar(m_byRecycleThingQuant) + 
						CBaseConnect.WordToChar(mwTrashCanFurIdx);

		WL.GameManager.FConnect.SedMessage((byte)EMsgCmd.TRASHCAN_CMD, (byte)ETRAHSCAN_CMD_Kind.ET_TRASHCAN_RECYCLE_CMD, sData);

		// The selection is reset right after sending; the slot contents are only redrawn by
		// FreshAllItemInfo or FreshOneItemInfo.
		SetGridFocusActive(mbyPreChooseItemIdx, false);
		if (CMainForm.Instance != null)
		{
			CMainForm.Instance.PopInfoClose();
		}
		mbyPreChooseItemIdx = 0;
		m_byRecycleThingIdx = 0;
		m_byRecycleThingQuant = 0;

		Game.Utility.g_Func.SetGOActive(m_RecyclePic, false);
		m_Lab_RecycleQuant.SetLabelShow(string.Empty);
	}

	/// <summary>
	/// 把所有物品信息显示出来
	/// </summary>
	public void FreshAllItemInfo()
	{
		if (mPlayer != null)
		{
			// Starts at 1 to match the slot numbering; FreshOneItemInfo ignores indexes beyond
			// either array.
			for (int i = 1; i < mPlayer.Thing.Length; i++)
			{
				FreshOneItemInfo((byte)i);
			}
		}
	}

	/// <summary>
	/// 显示某个物品信息
	/// </summary>
	/// <param name="byIdx"></param>
	public void FreshOneItemInfo(byte byIdx)
	{
		if (mPlayer == null)
		{
			return;
		}
		if ((byIdx == 0) || (byIdx >= mPlayer.Thing.Length))
		{
			return;
		}
		if ((byIdx == 0) || (byIdx >= m_ItemObjList.Length))
		{
			return;
		}
		// A slot counts as filled only with both a non-zero ID and a non-zero quantity; otherwise
		// its picture is hidden and its count blanked.
		bool bIfExistThing = ((mPlayer.Thing[byIdx].ID > 0) && (mPlayer.Thing[byIdx].Quant > 0));

		//物品图片
		if (m_ItemObjList[byIdx].ItemPic != null)
		{
			Game.Utility.g_Func.SetGOActive(m_ItemObjList[byIdx].ItemPic, bIfExistThing);
			if (bIfExistThing)
			{
				gGameRuleFunc.SetItemPic(m_ItemObjList[byIdx].ItemPic, mPlayer.Thing[byIdx], C_PicSize);
				
				ModifyItemPicPos(m_ItemObjList[byIdx], mPlayer.Thing[byIdx].ID);
			}
		}
		m_ItemObjList[byIdx].Quant.SetLabelShow(bIfExistThing ? mPlayer.Thing[byIdx].Quant.ToString() : string.Empty);
	}

    public bool GetVisible()
    {
        return this.Visible;
    }
	/// <summary>
	/// 调整物品在物品格子中的位置
	/// </summary>
	/// <param name="itemobj"></param>
	/// <param name="wItemID"></param>
	private void ModifyItemPicPos(rItemObj itemobj, UInt16 wItemID)
	{
		if (itemobj.ItemPic == null)
		{
			return;
		}
		if (wItemID == 0)
		{
			return;
		}

		// Multi-cell items are shifted half a cell from the anchor; with 54 by 54 cells a 2X2 item
		// moves 27 right and 27 down, a 1X2 only down, a 2X1 only right.
		TPoint size = CTRE_ItemGrid.GetItemSize(wItemID);
		// Reset to the anchor first, so a 1X1 item, or any size not listed below, stays at
		// InitPos.
		itemobj.ItemPic.transform.localPosition = itemobj.InitPos;

		Vector3 v3Pos = itemobj.InitPos;
		if (size.Equals(TPoint._1X2))
		{
			v3Pos.y -= m_v2UIGridCellSize.y / 2;
		}
		else if (size.Equals(TPoint._2X1))
		{
			v3Pos.x += m_v2UIGridCellSize.x / 2;
		}
		else if (size.Equals(TPoint._2X2))
		{
			v3Pos.y -= m_v2UIGridCellSize.y / 2;
			v3Pos.x += m_v2UIGridCellSize.x / 2;
		}
		itemobj.ItemPic.transform.localPosition = v3Pos;
	}
	/// <summary>
	/// 设置当前选定物品格子
	/// </summary>
	/// <param name="iItemIdx"></param>
	private void SetSelectItem(int iItemIdx)
	{
		if (mPlayer == null)
		{
			return;
		}
		if (mThingManager == null)
		{
			return;
		}
		// Only slots 1 to 50 exist in m_ItemObjList.
		if ((iItemIdx <= 0) || iItemIdx > 50)
		{
			return;
		}

		CTCY_EquipImage equipImage = null;
		UInt16 v_Wid = mPlayer.Thing[iItemIdx].ID;
		equipImage = Game.Logic.UIHandle.UI_ItemForm.ItemImage[iItemIdx];

		if (CMainForm.Instance != null)
		{
            // The item popup opens for any clicked slot before any check; the empty-slot branch
            // below closes it again.
            CMainForm.Instance.ShowPopItemInfo(true, equipImage, E_PopInfoShowkind.TrashCan, true, true);
		}
		//非法物品格子
		if (v_Wid == 0 || mPlayer.Thing[iItemIdx].Quant == 0)
		{
			Game.Utility.g_Func.SetGOActive(m_RecyclePic, false);
			m_Lab_RecycleQuant.SetLabelShow( string.Empty);
			SetGridFocusActive(mbyPreChooseItemIdx, false);
			m_byRecycleThingIdx = 0;
			m_byRecycleThingQuant = 0;
			if (CMainForm.Instance != null)
			{
				CMainForm.Instance.PopInfoClose();
			}
			return;
		}
        COneItemData item = DataMgrs.ItemData.GetOneItem(v_Wid);
		if (item.ID == 0)
		{
			// An unknown item returns here before the previous selection is cleared, so it stays
			// as it was.
			return;
		}
		Game.Utility.g_Func.SetGOActive(m_RecyclePic, false);
		m_Lab_RecycleQuant.SetLabelShow( string.Empty);
		SetGridFocusActive(mbyPreChooseItemIdx, false);
		m_byRecycleThingIdx = 0;
		m_byRecycleThingQuant = 0;

		//无法回收的物品：
		//锁定物品
		//特殊物品、职业披风
		//特殊门（时间门、密码门……）
		if (mThingManager.IsClientLockCheck(iItemIdx, false) != 0 || !mThingManager.ThingIsIdle(iItemIdx))
		{
			Game.Logic.UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 1);
			return;
		}

        // Item 38049, career capes, special doors and items whose IsBeRecycle result is non-zero
        // are refused with a message naming the item.
        if (v_Wid == 38049 || DataMgrs.ItemData.IsCareerCape(v_Wid) ||
            DataMgrs.ItemData.GetKind(v_Wid) == (UInt16)EThingKind.TK_SPECDOOR ||
            DataMgrs.ItemData.IsBeRecycle(v_Wid) != 0)
		{
			Game.Logic.UIHandle.AC_shortMsgForm.showMsg(item.Name + "不可以回收", 1);
			return;
		}

		m_byRecycleThingIdx = (byte)iItemIdx;
		// Recycle amount defaults to one; for a larger stack the quantity form below can change
		// it.
		m_byRecycleThingQuant = 1;
		mbyPreChooseItemIdx = m_byRecycleThingIdx;

		SetGridFocusActive(mbyPreChooseItemIdx, true);
		//回收池中的物品
		Game.Utility.g_Func.SetGOActive(m_RecyclePic, true);
		gGameRuleFunc.SetItemPic(m_RecyclePic, mPlayer.Thing[iItemIdx], C_PicSize);

		if (mPlayer.Thing[iItemIdx].Quant > 1)
		{
			Game.Utility.g_Func.SetGOActive(m_EnterQuantForm, true);
			// The quantity form starts at the full stack size, e.g. a stack of 12 shows "12".
			m_Lab_Quant.SetLabelShow(mPlayer.Thing[iItemIdx].Quant.ToString());
		}
		// The pool count stays blank until the amount is confirmed or set to one.
		m_Lab_RecycleQuant.SetLabelShow( string.Empty);
	}

	private void SetGridFocusActive(byte byIdx, bool bActive)
	{
		// Index 0 and indexes past the array are ignored, so clearing an unset selection does
		// nothing.
		if ((byIdx == 0) || (byIdx >= m_ItemObjList.Length))
		{
			return;
		}
		Game.Utility.g_Func.SetGOActive(m_ItemObjList[byIdx].FocusPic, bActive);
	}

}
