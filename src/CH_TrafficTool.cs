/*
 * Holds one player's traffic-tool item state and drives the CTrafficAction object that displays it
 * in the scene. SetTraffic checks the item and fills the fields. The PicID and UseStatus setters
 * run OnSetPicIDDo and OnChangeStatusDo only when the value changes, so assigning them creates,
 * initialises, shows, hides or destroys the display object under a shared "Traffic" container.
 * FTrafficShow creates that object lazily. When the tool belongs to the local player, status
 * changes are also copied into the inventory slots and the item UI. DoInit and DoClear reset all
 * state.
 */
using System;
using UnityEngine;
using Game.Type;
using Game.Type.Role;
using Game.Data;
using Game.Utility;
using Game.Logic;

/// <summary>
/// 人形场景上的当前交通工具对象
/// </summary>
/// 这个对象，功能上和持久化数据对象等作用的东西类似（使用其中的CWL_TrafficTool对象，赋值和它一样）
/// 不过它主要是动态对象的数据结构， 功能上以表现形象的实体对象为主
/// 
/// 这类显示对象以空BaseRole为父对象，基本利用BaseRole的属性来实现显示形象的功能所需思想。
/// 他们为空BaseRole的层级，方向，地形同步服务，不过一些特效表现就要复杂一些，主要为非4方向图形的形象效果。
public class CH_TrafficTool : CBaseClientObj
{
	// 场景里随时都可能增删的动态对象，容器为对方玩家的显示出来的这些动态对象！
	// 以比较安全的方式，不管要不要获取，都为短暂动态对象创建一个统一的容器。这样可保证特效能动态也不会变灰！
	private const string C_TrafficObjNameFmt =	"Traffic_{0:D}_{1:D}" ;
	// @索引		道具ID

	// 保存一些不隐藏的部件名字
	private static string[] C_NoHideSpNames = new string[] { "Traffic_Body", "Traffic_Cover", "Shadow", "EffectSprite" };

	// 用户交通工具的属性
	private	int					m_iUserID;			// 玩家ID
	/// <summary>
	/// Slot in the player's item bar; 0 means no slot, so OnChangeStatusDo skips syncing the
	/// inventory.
	/// </summary>
	private	byte				m_byItemIdx;		// 道具栏里的索引
	private	ushort				m_wItemID;			// 道具ID
	private	int					m_iMngIdx;			// 管理器里的索引！

	private	E_TrafficKind		m_eKind;			// 交通工具种类
	private	E_TrafficUse		m_eStatus;			// 交通工具当前使用状态
	private	E_TrafficWay		m_eWayKind;			// 交通工具的动态表现方式

	private	float				m_fSpeedAdd;		// 速度增量
	private	byte				m_byCapacity;		// 乘坐人数

	private	bool				m_bIsCover;			// 是否要BODY盖住全身
	/// <summary>
	/// 0 or less means nothing to display: OnSetPicIDDo destroys the display object, and
	/// FTrafficShow will not create one.
	/// </summary>
	private	int					m_iPicID;			// 动态表现ID

	private	CBasePlayer			FMainPlayer;		// 玩家对象
	/// <summary>
	/// Scene-space anchor: the map point with y negated, as built by SetTraffic and
	/// RefreshConstPos.
	/// </summary>
	private	TPoint				m_tConstXY = new TPoint();	// 常数坐标，提高速度

	// 动态对象
	private	CTrafficAction		m_cTrafAct;			// 对应的动态动画飞行器移动对象（最主要的动态对象）


	/// <summary>
	/// 索引
	/// </summary>
	public int Index { get { return m_iMngIdx; } }

	/// <summary>
	/// 物品ID标识
	/// </summary>
	public ushort ItemID { get { return m_wItemID; } }

	/// <summary>
	/// 玩家ID标识
	/// </summary>
	public int UserID { get { return m_iUserID; } }

	/// <summary>
	/// 道具在不在道具栏里的索引
	/// </summary>
	public byte ThingIdx { get { return m_byItemIdx; } }

	/// <summary>
	/// 乘坐人数
	/// </summary>
	public byte Capacity { get { return m_byCapacity; } }

	/// <summary>
	/// 交通工具的动态表现方式
	/// </summary>
	public E_TrafficWay WayKind { get { return m_eWayKind; } }

	/// <summary>
	/// 是否已经使用中或就绪中的交通工具
	/// </summary>
	public E_TrafficUse UseStatus
	{
		get { return m_eStatus; }
		// Assigning the current value does nothing, so OnChangeStatusDo runs only on a real
		// change.
		private set	{ if (m_eStatus != value) { m_eStatus = value; OnChangeStatusDo(); } }
	}

	/// <summary>
	/// 交通工具动画表现ID
	/// </summary>
	public int PicID
	{
		get { return m_iPicID; }
		set
		{
			if (m_iPicID != value)
			{
				m_iPicID = value;

				// If a Submarine's pic 6025 is set while the player's scene land type is InWater,
				// it becomes 6027. The nested assignment runs OnSetPicIDDo for 6027, and then the
				// outer call runs it again with m_iPicID already 6027.
				if (m_iPicID == 6025 && m_eKind == E_TrafficKind.Submarine && FMainPlayer != null
					&& DataMgrs.SceneData.GetLandType(FMainPlayer.SceneNum) == E_LandType.InWater)
					PicID = 6027;

				OnSetPicIDDo();
			}
		}
	}

	/// <summary>
	/// 交通工具对应的具体显示对象
	/// </summary>
	public CTrafficAction FTrafficShow
	{
		get
		{
			// Lazy creation needs a nonzero pic, a player with a Role, the scene container and a
			// successful GetShowAct; if any is missing it returns null and retries on the next
			// access.
			if (m_cTrafAct == null)
			{
				if (m_iPicID == 0)
					return null;

				if (FMainPlayer == null || FMainPlayer.Role == null)
					return null;

				Transform trCont = GetOrCreateSceneContainer();
				if (trCont == null)
					return null;

				if (!GetShowAct(trCont))
					return null;
			}

			return m_cTrafAct;
		}
	}

	/// <summary>
	/// 当前对象是否已获取到对应的动态对象（GotObj为动态对象）
	/// </summary>
	public bool IsGotShowObj { get { return m_cTrafAct != null; } }

	//-------------------------------------------------------------------------
	public void DoInit(int iMngIdx)
	{
		m_iMngIdx = iMngIdx;
		// DoClear keeps m_iMngIdx, so the index set here survives the reset and later names the
		// display object.
		DoClear();
	}

	protected override void OnDestroy()
	{
		// The display object is destroyed first, so the PicID = 0 step in DoClear finds nothing
		// left to kill.
		KillShowObj();
		DoClear();
		base.OnDestroy();
	}

	private void DoClear()
	{
		// Uses ItemID and FMainPlayer before they are cleared below; this order is what lets the
		// role's hidden sprites be restored.
		if (gGameRuleFunc.IsTrafficShowBody(ItemID) == false)
		{
			if (FMainPlayer != null && FMainPlayer.Role != null)
				FMainPlayer.Role.UnHideAllHidedSprite();
		}

		// PicID is zeroed before UseStatus, so the status handler's FTrafficShow access cannot
		// rebuild the object.
		PicID = 0;
		// UserID and m_byItemIdx are still set at this point, so the None status is written back
		// to the local player's slot before those fields are cleared.
		UseStatus = E_TrafficUse.None;
		m_fSpeedAdd = 0;
		m_byCapacity = 0;
		m_bIsCover = false;
		m_tConstXY = new TPoint();
		m_eKind = E_TrafficKind.None;
		m_eWayKind = E_TrafficWay.None;
		m_wItemID = 0;
		m_byItemIdx = 0;
		m_iUserID = 0;
		FMainPlayer = null;
	}

	/// <summary>
	/// 杀死动态对象
	/// </summary>
	public void KillShowObj()
	{
		if (m_cTrafAct != null)
		{
			// Only the GameObject is destroyed here; the field is then nulled, so IsGotShowObj
			// turns false and FTrafficShow may create a new object.
			g_Func.DestroyAndGC(m_cTrafAct.gameObject, false, false, false);
			m_cTrafAct = null;
		}
	}

	/// <summary>
	/// 当使用状态改变时，相应的动态表现对象要做响应改变
	/// </summary>
	private void OnChangeStatusDo()
	{
		if (FTrafficShow != null)
		{
			bool bShowIt = false;
			bool bReSetPos = false;

			// Throw shows the tool at the anchor point, Use shows it where it is, and every other
			// status hides it.
			switch (m_eStatus)
			{
				case E_TrafficUse.Throw:
					bShowIt = true;
					bReSetPos = true;
					break;
				case E_TrafficUse.Use:
					bShowIt = true;
					break;
				default:
					break;
			}

			if (bReSetPos == true)
				FTrafficShow.transform.localPosition = new Vector3(m_tConstXY.x, m_tConstXY.y, 0);

			FTrafficShow.RefreshSpriteParent();
			g_Func.SetGOActive(FTrafficShow.gameObject, bShowIt);
		}
		
		if (UserID > 0 && WL.GameManager != null && WL.GameManager.HumManage != null && WL.InGamePlayer != null)
		{
			if (UserID == WL.InGamePlayer.ID && WL.InGamePlayer.Thing != null && m_byItemIdx > 0)
			{
				// Mirrors the status into the local player's inventory slot and into its UI image.
				WL.InGamePlayer.Thing[m_byItemIdx].isUsed = m_eStatus;
				if (UIHandle.UI_ItemForm != null && UIHandle.UI_ItemForm.ItemImage[m_byItemIdx] != null)
					UIHandle.UI_ItemForm.ItemImage[m_byItemIdx].isUsed = m_eStatus;

				if (m_eStatus == E_TrafficUse.Use)
				{
					// Keeps at most one slot in 1..50 marked Use: any other slot with Use, in the
					// inventory or the UI, is reset to None.
					for (int i = 1; i <= 50; ++i)
					{
						if (i == m_byItemIdx) continue;

						if (WL.InGamePlayer.Thing[i].isUsed == E_TrafficUse.Use)
							WL.InGamePlayer.Thing[i].isUsed = E_TrafficUse.None;

						if (UIHandle.UI_ItemForm != null && UIHandle.UI_ItemForm.ItemImage[i] != null
						&& UIHandle.UI_ItemForm.ItemImage[i].isUsed == E_TrafficUse.Use)
							UIHandle.UI_ItemForm.ItemImage[i].isUsed = E_TrafficUse.None;
					}
				}
			}
		}
	}

	/// <summary>
	/// 获得场景动态交通工具的容器
	/// </summary>
	private Transform GetOrCreateSceneContainer()
	{
		if (WL.GameRootObj == null)
			return null;

		// Every tool shares one child named "Traffic" under the game root; it is made with
		// NGUITools.AddChild the first time it is missing.
		Transform trCont = WL.GameRootObj.transform.FindChild("Traffic");

		if (!trCont)
		{
			GameObject goCont = NGUITools.AddChild(WL.GameRootObj);
			goCont.name = "Traffic";
			trCont = goCont.transform;
		}

		return trCont;
	}

	/// <summary>
	/// 得到显示动态对象
	/// </summary>
	private bool GetShowAct(Transform	trContainer)
	{
		// Players who may not be shown get no display object, so FTrafficShow stays null for them.
		if(!FMainPlayer || !gGameRuleFunc.CanShowThisPlayer(FMainPlayer))
		{
			return false;
		}
		
		GameObject	goBase = null;
		// The name follows "Traffic_{Index}_{ItemID}", so a manager slot holding the same item
		// reuses an object already in the container.
		String sObjName = String.Format(C_TrafficObjNameFmt, Index, ItemID);
        Transform   trObj= trContainer.FindChild(sObjName);

        if (!trObj)
        {
			// A new object is built from the "BaseRole" prefab, so the display uses BaseRole's
			// layer, direction and terrain handling.
			goBase = WL.InstanceGameObject( "BaseRole" , trContainer.gameObject );
        	goBase.name	= sObjName;
        	trObj		= goBase.transform;
		}
		else
		{
			goBase = trObj.gameObject;
        }

        // The component is added if missing, so a reused object left without a CTrafficAction
        // still works.
        m_cTrafAct = trObj.GetComponent< CTrafficAction >();
        if (m_cTrafAct == null)
				m_cTrafAct = goBase.AddComponent<CTrafficAction>();
        return m_cTrafAct != null;
    }

	private void OnSetPicIDDo()
	{
		if (m_iPicID <= 0)
		{
			KillShowObj();
			return;
		}

		if (FTrafficShow == null)
			return;

		// The name is set again because ItemID may have changed since the object was found or
		// created.
		FTrafficShow.gameObject.name = string.Format( C_TrafficObjNameFmt, Index, ItemID);
		FTrafficShow.DoInitSet(PicID ,ItemID, FMainPlayer, m_fSpeedAdd, m_eKind, m_bIsCover );
		
		// Unless the item shows the rider's body, all role sprites are hidden except those in
		// C_NoHideSpNames; DoClear undoes this.
		if (gGameRuleFunc.IsTrafficShowBody(ItemID) == false)
		{
			if (FMainPlayer != null && FMainPlayer.Role != null)
				FMainPlayer.Role.HideAllSprite(C_NoHideSpNames);
		}
	}

	/// <summary>
	/// 设置交通工具的状态
	/// </summary>
	/// <param name="iPlayerID">玩家ID</param>
	/// <param name="byItemGridIdx">物品格子ID</param>
	/// <param name="wItemID">物品ID</param>
	/// <param name="eStatus">状态枚举</param>
	/// <param name="tMapXY">相对地图的坐标</param>
	/// <param name="cPPL">玩家基类对象</param>
	public bool SetTraffic(int iPlayerID, byte byItemGridIdx, ushort wItemID,
		E_TrafficUse eStatus, TPoint tMapXY, CBasePlayer cPPL)
    {
		try
		{
			if (cPPL == null)
				return false;

			E_TrafficKind eKind = gGameRuleFunc.GetTrafficKind(wItemID);

			// Kind 0 (None) means the item is not a traffic tool.
			if ((byte)eKind <= 0)
				return false;

			// Kinds 23 and above are accepted only if the setting data lists them, and only when
			// that manager exists.
			if ((byte)eKind >= 23 && DataMgrs.TrafficSettingDataMgr != null
			&& DataMgrs.TrafficSettingDataMgr.IsValidTraffickind(eKind) == false)
				return false;

			m_eKind		= eKind;
			m_iUserID	= iPlayerID;
			m_wItemID	= wItemID;
			m_eWayKind	= gGameRuleFunc.GetTrafficWayKind(wItemID);
			// Defaults of 0.02 speed and one rider apply when no setting data is loaded.
			m_fSpeedAdd	= 0.02f;
			m_byCapacity= 1;

			if (DataMgrs.TrafficSettingDataMgr != null)
			{
				m_fSpeedAdd		= DataMgrs.TrafficSettingDataMgr.GetTrafficSpeedAdd(eKind);
				m_byCapacity	= DataMgrs.TrafficSettingDataMgr.GetTrafficCapacity(eKind);
			}

			m_bIsCover		= gGameRuleFunc.GetHasCoverPic(m_eKind);
			m_tConstXY		= tMapXY;
			// Map y is negated into scene y; for example a map point (10, 20) becomes (10, -20),
			// and Throw later places the tool there.
			m_tConstXY.y	*= -1;
			// The player must be set before PicID, because creating the display object through
			// FTrafficShow needs FMainPlayer.
			FMainPlayer		= cPPL;

			PicID			= DataMgrs.ItemData.GetBoyGID(wItemID);
			m_byItemIdx		= byItemGridIdx;
			// Status is assigned last, so its handler sees the complete state, including the item
			// slot.
			UseStatus = eStatus;
			return true;
		}
		catch (Exception er)
		{
			// Fields assigned before the exception keep their new values; the caller only gets
			// false.
			WL.DebugLog.AddErrLog(this, er);
			return false;
		}
    }

	/// <summary>
	/// 坐上交通工具
	/// </summary>
	public void StartRiding()
    {
		UseStatus = E_TrafficUse.Use;

		if (FMainPlayer != null)
		{
			// Moves the player onto the stored anchor point and then aligns the tool with the
			// player's facing.
			FMainPlayer.SetMapXY(m_tConstXY, true);
			FMainPlayer.RecShowDirection();
			SetDirection(FMainPlayer.Direction);

			if (FMainPlayer.Role != null)
				FMainPlayer.Role.AdjRoleNamePos(false);
		}
	}

	/// <summary>
	/// 设置枚举方向
	/// </summary>
	/// <param name="byDirect"></param>
	public void SetDirection(byte byDirect)
    {
		 // Copies FMainPlayer.Direction; reading FTrafficShow may first create the display object.
		 if (FTrafficShow != null)
			 FTrafficShow.Direction = FMainPlayer.Direction;
    }

	/// <summary>
	/// 玩家下去
	/// </summary>
	public void OffBackUser(int iPID)
    {
		if (FTrafficShow != null)
			FTrafficShow.SetOutTraffic(iPID);
    }

	/// <summary>
	/// 玩家回来背上
	/// </summary>
	public void SetBackUser(int iPID)
    {
		if (FTrafficShow != null)
		{
		  FTrafficShow.SetInTraffic(iPID);
		}
    }

	/// <summary>
	/// 刷新交通工具及绑定的角色
	/// </summary>
	public void RefreshTraffic()
    {
		 // Uses the field directly, so it never creates a display object.
		 if (m_cTrafAct != null)
			 m_cTrafAct.RefreshSpriteParent();
	}

	/// <summary>
	/// 刷新恒定点坐标
	/// </summary>
	public void RefreshConstPos()
    {
		 if (FMainPlayer == null) return;
		 // Same y negation as SetTraffic, so the anchor matches the player's current map position.
		 m_tConstXY = new TPoint(FMainPlayer.MapX, -FMainPlayer.MapY);
	}
}
