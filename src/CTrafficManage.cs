/*
 * Manages the client-side vehicle objects that players throw out and ride, and keeps the main
 * form's vehicle status panel in step with the local player's vehicle. Vehicle slots
 * (CH_TrafficTool) live in a reusable list in which index 0 is a placeholder and real slots start
 * at 1. The static check-and-send methods validate an inventory item, store the grid index, item
 * ID and throw position, and send throw or recycle messages. The Rev* handlers parse incoming
 * packets, then find or allocate a slot and call UseOneTraffic, EnableTraffic or DelTraffic.
 * DoLinkToMainFormStatus selects the inventory item the panel shows, and OnGUI redraws its
 * durability and firing bars on each Repaint.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Type;
using Game.Type.Role;
using Game.Type.Thing;
using Game.Utility;
using Game.Connect;
using Game.Logic;
using Game.Const;
using Game.Data;

public class CTrafficManage : CBaseManage
{
	#region Static Fields and Instance

	/// <summary>
	/// Filled lazily from WL.GameManager.TrafficMgr the first time instance is read while the game
	/// manager and HumManage both exist.
	/// </summary>
	private static CTrafficManage m_cInstance = null;
	/// <summary>
	/// Gives the local player's TrafficWayKind, or E_TrafficWay.None when the game manager,
	/// HumManage or the in-game player is missing.
	/// </summary>
	public static Game.Type.E_TrafficWay MainPPLTraffWay
	{
		get
		{
			if (WL.GameManager != null)
			if (WL.GameManager.HumManage != null)
			if (WL.GameManager.HumManage.GetInGamePlayer() != null)
				return WL.GameManager.HumManage.GetInGamePlayer().TrafficWayKind;

			return E_TrafficWay.None;
		}
	}
	/// <summary>
	/// Gives the atlas name of the status picture. It is empty until TryLocateMainFormStatusObjs
	/// finds the picture, and again after DoLinkToMainFormStatus(false) clears the atlas.
	/// </summary>
	public string PlayerTrafficName
	{
		get
		{
			if (m_cMainFormStatusPic != null)
			if (m_cMainFormStatusPic.atlas != null)
				return m_cMainFormStatusPic.atlas.name;
			return string.Empty;
		}
	}

	/// <summary>
	/// Returns null whenever the game manager or HumManage is missing, even if an instance is
	/// already cached. The static methods test it with !instance, so they do nothing in that case.
	/// </summary>
	public static CTrafficManage instance
	{
		get
		{
			if (WL.GameManager == null || WL.GameManager.HumManage == null)
				return null;
			if (m_cInstance == null)
			{
				m_cInstance = WL.GameManager.TrafficMgr;
			}
			return m_cInstance;
		}
	}

	#endregion // Static Fields and Instance

	#region DataFields

	
	/// <summary>
	/// Inventory grid index and item ID of the last throw request. SetThrowTraffic sets both
	/// together just before a throw message is sent.
	/// </summary>
	private byte m_byThrowIdx = 0;
	private ushort m_wThrowID = 0;
	/// <summary>
	/// [TempData] Throw Pos
	/// [0]	int mapX ;[1]	mapY
	/// </summary>
	private Vector3 m_v3ThrowPos = Vector3.zero;

	#endregion // DataFields

	#region Props

	public byte ThrowIdx
	{
		get { return m_byThrowIdx; }
	}
	public ushort ThrowID
	{
		get { return m_wThrowID; }
	}
	/// <summary>
	/// Set to the local player's map position plus 20 on each axis before a throw or recycle is
	/// sent. RevThrowTraffic reads it for the local player and resets it to zero after a successful
	/// throw.
	/// </summary>
	public Vector3 TempThrowPos
	{
		get { return m_v3ThrowPos; }
		set { m_v3ThrowPos = value; }
	}
	private List<CH_TrafficTool> Traffics
	{
		get { return m_tTrafficList; }
	}

	#endregion // Props

	#region Methods

	/// <summary>
	/// Records which grid slot and item the next throw message refers to. Called from the two
	/// SendSerThrowAndUse methods before they send.
	/// </summary>
	public void SetThrowTraffic(byte byItemGridIdx, ushort wTrafficItemID)
	{
		m_byThrowIdx = byItemGridIdx;
		m_wThrowID = wTrafficItemID;
	}

	#endregion // Methods

	#region Main List
	
	/// <summary>
	/// Slot pool. Index 0 is skipped by every search. FindEmpty inserts an uninitialised
	/// placeholder there when the list is empty, and it calls DoInit on each new slot with its
	/// future list position, so a slot's Index matches its place in the list.
	/// </summary>
	private List<CH_TrafficTool> m_tTrafficList;

	/// <summary>
	/// Creates the list only if it does not exist yet. The clear that follows destroys any slots
	/// that are already present.
	/// </summary>
	void Awake()
	{
		if (m_tTrafficList == null)
			m_tTrafficList = new List<CH_TrafficTool>();

		ClearAllTraffics();
	}

	public override void ResetOnLogout()
	{
		ClearAllTraffics();
	}

	/// <summary>
	/// After this the list is null, so Traffics returns null from then on.
	/// </summary>
	void OnDestroy()
	{
		ClearAllTraffics();
		m_tTrafficList = null;
	}

	/// <summary>
	/// Destroys every entry, including the placeholder at index 0, and nulls each element before
	/// clearing the list. An empty or missing list is left as it is.
	/// </summary>
	public void ClearAllTraffics()
	{
		if (m_tTrafficList == null || m_tTrafficList.Count <= 0)
			return;
		
		for (int iIdx = 0; iIdx < m_tTrafficList.Count; iIdx++)
		{
			g_Func.DestroyAndGC(m_tTrafficList[iIdx]);
			m_tTrafficList[iIdx] = null;
		}
		m_tTrafficList.Clear();
	}

	/// <summary>
	/// Returns a free slot. It takes the first slot from index 1 whose ItemID and UserID are both
	/// zero or less, which is the state DelTraffic leaves through DoInit; otherwise it appends a
	/// new slot. Example: with an empty list it adds the placeholder, then a slot set up with
	/// DoInit(1) at index 1. With [placeholder, slot in use] it appends a slot set up with
	/// DoInit(2).
	/// </summary>
	private CH_TrafficTool FindEmpty()
	{
		CH_TrafficTool ciFindOne = null;
		// A count of 1 means only the placeholder exists, so there is nothing to reuse.
		if (Traffics.Count > 1)
		{
			for (int iIdx = 1; iIdx < Traffics.Count; iIdx++)
			{
				if (Traffics[iIdx] == null)
					continue;
				
				if (Traffics[iIdx].ItemID <= 0 && Traffics[iIdx].UserID <= 0)
				{
					ciFindOne = Traffics[iIdx];
					break;
				}
			}
		}

		if (ciFindOne == null)
		{
			if (Traffics.Count <= 0)
				Traffics.Add(ScriptableObject.CreateInstance<CH_TrafficTool>());

			ciFindOne = ScriptableObject.CreateInstance<CH_TrafficTool>();
			// DoInit gets the count before Add, which is exactly the index the slot lands on.
			ciFindOne.DoInit(Traffics.Count);
			Traffics.Add(ciFindOne);
		}
		
		return ciFindOne;
	}

	/// <summary>
	/// Starts the riding state on the slot that pairs this user with this vehicle. Every ID must be
	/// positive, a local player must exist, the slot must already exist, and the item must be a
	/// normal or org vehicle. byTraIdx is only checked for being positive.
	/// </summary>
	private void EnableTraffic(int iUserID, ushort wTrafficID, byte byTraIdx)
	{
		if (iUserID <= 0)
			return;
		if (wTrafficID <= 0)
			return;
		if (byTraIdx <= 0)
			return;


		if (WL.GameManager == null ||
			WL.GameManager.HumManage == null ||
			WL.GameManager.HumManage.GetInGamePlayer() == null)
			return;

		// FindIndex returns 0 for "not found", so 0 and negative values both stop here.
		int iIdx = FindIndex(iUserID, wTrafficID);
		if (iIdx <= 0)
			return;		

		if (!DataMgrs.ItemData.IsTrafficTool(wTrafficID) && !DataMgrs.ItemData.IsTrafficOrgTool(wTrafficID))
			return;

		Traffics[iIdx].StartRiding();
	}
	/// <summary>
	/// Binds a slot to a player and returns it, or returns null. The index must lie between 1 and
	/// Count-1. The player is refused, without any message, while auto-play is on (local Cplayer
	/// only), while riding a pet, in scene 10085 or a furniture-system scene, or while any fight is
	/// running. Only when SetTraffic succeeds does the player get the slot and the role, fight NPC
	/// and status panel updates.
	/// </summary>
	public CH_TrafficTool UseOneTraffic(int iTrafficIdx, int iPlayerID, ushort wTrafficID, byte byItemGridIdx,
        E_TrafficUse eUseKind, TPoint tMapXY)
	{
		if (iTrafficIdx <= 0 || iTrafficIdx >= Traffics.Count)
			return null;

		CBasePlayer cbPPL = WL.GameManager.HumManage.FindPlayer(iPlayerID);
		if (cbPPL == null)
			return null;

		// These checks repeat part of CheckPlayerCanUseTraffic, so packets from the server are
		// filtered by the same rules as the local request.
		if (((cbPPL as Cplayer) && Game.Logic.Flags.AutoPlay.IsWorking) || cbPPL.isRiding || (cbPPL.SceneNum == 10085) || gGameRuleFunc.IsFurSysSceneNum(cbPPL.SceneNum) || WL.IsFighting)
			return null;

		if (Traffics[iTrafficIdx].SetTraffic(iPlayerID, byItemGridIdx, wTrafficID, eUseKind, tMapXY, cbPPL))
		{
			cbPPL.Traffic = Traffics[iTrafficIdx];

			if (cbPPL.Role != null)
			{
                //飞行器特殊处理：顶层
                if (Traffics[iTrafficIdx].WayKind == E_TrafficWay.Sky)
				{
                    //顶层
                    cbPPL.Role.SetFlyTrafficDepth();
                    //位置校正
                    cbPPL.Role.FShowContainer.localPosition = gRoleConst.C_V3Pos_Height;
                }
                // Runs for every vehicle kind, after any sky-depth change, so the weapon and item
                // animations follow the current container position.
                cbPPL.Role.SetWeaponActive();
				cbPPL.Role.UpdateItemAniPos();
			}

			// The fight NPC is hidden while the player rides. DelTraffic shows it again only for a
			// player who is not in a team and has byTraOrgIdx 0.
			if (cbPPL.GoFightNpc != null){
				cbPPL.GoFightNpc.Visible = false;
			}

			// Only the local player's vehicle drives the main form status panel.
			if (cbPPL == WL.InGamePlayer)
			{
				DoLinkToMainFormStatus(true);
			}

			return cbPPL.Traffic;
		}

		return null;
	}

	/// <summary>
	/// Looks up the children "TrafficPic", "Bar_Duration" and "Bar_Firing" under the status
	/// container. Each widget is searched for only while its cache field is null. Returns true when
	/// the picture and the duration bar are found; the firing bar is optional, and its null case is
	/// handled where it is used.
	/// </summary>
	private bool TryLocateMainFormStatusObjs()
	{
		if (UIHandle.MainForm == null)			
			return false;
		if (UIHandle.MainForm.TrafficStatusContainer == null)
			return false;


		Transform mapChild = null;
		if (m_cMainFormStatusPic == null)
		{
			mapChild = UIHandle.MainForm.TrafficStatusContainer.transform.FindChild("TrafficPic");
			if (mapChild != null)
				m_cMainFormStatusPic = mapChild.GetComponent<UISprite>();
		}

		if (m_cDurationBar == null)
		{
			mapChild = UIHandle.MainForm.TrafficStatusContainer.transform.FindChild("Bar_Duration");
			if (mapChild != null)
				m_cDurationBar = mapChild.GetComponent<UISlider>();
		}

        
        if (m_cFiringBar == null)
        {
            mapChild = UIHandle.MainForm.TrafficStatusContainer.transform.FindChild("Bar_Firing");
            if (mapChild != null)
                m_cFiringBar = mapChild.GetComponent<UISlider>();
		}

		return m_cMainFormStatusPic != null && m_cDurationBar != null;
	}
	/// <summary>
	/// Cached status widgets. Once found they are kept for later calls.
	/// </summary>
	private UISprite m_cMainFormStatusPic = null;
	private UISlider m_cDurationBar = null;
    private UISlider m_cFiringBar = null;

	/// <summary>
	/// Shows or hides the local player's vehicle status panel. It first sets m_cPPLThing to the
	/// inventory item at the vehicle's ThingIdx, then sets m_iCurrMaxDurable to the max durability
	/// for that item, or for ID 0 when there is no item. It does nothing without a local player, a
	/// vehicle and the located widgets.
	/// </summary>
	private void DoLinkToMainFormStatus(bool bEnable)
	{
		if (WL.GameManager == null)
			return;
		if (WL.GameManager.HumManage == null)
			return;
		Cplayer cbPPL = WL.InGamePlayer;
		if (cbPPL == null)
			return;
		if (cbPPL.Traffic == null)
			return;

		if (!TryLocateMainFormStatusObjs())
			return;

		// When the player's Thing array is null, the item from the previous call is kept.
		if (cbPPL.Thing != null) 
			m_cPPLThing = cbPPL.Thing[cbPPL.Traffic.ThingIdx];
        // An item with ID 0 or less is treated as no item, so the bars stop updating and the max
        // durability is looked up for ID 0.
        if (m_cPPLThing != null && m_cPPLThing.ID <= 0)
            m_cPPLThing = null;
        ushort trafficID = Convert.ToUInt16(m_cPPLThing == null ? 0 : m_cPPLThing.ID);
        m_iCurrMaxDurable = gGameRuleFunc.GetTrafficDurable(trafficID);

		// Work happens only when the visible state changes. A second enable while the panel is
		// already shown leaves the old sprite in place.
		if (UIHandle.MainForm.TrafficStatusContainer.activeSelf != bEnable)
		{
			
			g_Func.SetGOActive(UIHandle.MainForm.TrafficStatusContainer, bEnable);
            if (bEnable)
            {
                // An atlas is fetched only when none is set; the sprite name is then taken from
                // the item's small-picture value.
                if (m_cMainFormStatusPic.atlas == null)
                    m_cMainFormStatusPic.atlas = WL.GameManager.AtlasManager.GetAtlas_Item(m_cMainFormStatusPic, DataMgrs.ItemData.GetItemSmallPic(trafficID));
                m_cMainFormStatusPic.spriteName = DataMgrs.ItemData.GetItemSmallPic(trafficID).ToString();
                m_cMainFormStatusPic.MakePixelPerfect();

                DoUpdateMainPlayerTrafficStatusShow();
			}
			else
			{
				// Clearing the atlas here is what makes PlayerTrafficName return an empty string
				// after the panel is hidden.
				if (m_cMainFormStatusPic.atlas != null)
					m_cMainFormStatusPic.atlas = null;
			}
		}
	}

	/// <summary>
	/// Updates the bars from m_cPPLThing and m_iCurrMaxDurable, but only during a Repaint event.
	/// When it is called outside an OnGUI pass, Event.current is null, and the bars change on the
	/// next Repaint.
	/// </summary>
	private void DoUpdateMainPlayerTrafficStatusShow()
	{
		if (m_cPPLThing == null)
			return;
		if (Event.current == null || Event.current.type != EventType.Repaint)
			return;

		if (m_cDurationBar != null)
		{
            // Durable counts wear, so the bar shows the fraction that remains. Example: max 1000
            // and Durable 250 give (1000-250)/1000 = 0.75.
            m_cDurationBar.value = ((m_iCurrMaxDurable - m_cPPLThing.Durable)) / (float)m_iCurrMaxDurable;
		}
        if (m_cFiringBar != null)
        {
            // The firing bar is shown only while Firing is above zero, and it uses the same max
            // durability as its scale. Example: Firing 200 with max 1000 gives 0.2.
            bool bShow = m_cPPLThing.Firing > 0;
            g_Func.SetGOActive(m_cFiringBar.gameObject, bShow);
            if (bShow)
            {
                m_cFiringBar.value = m_cPPLThing.Firing / (float)m_iCurrMaxDurable;
            }
        }
		
	}
	/// <summary>
	/// Inventory item shown on the status panel. It is set by DoLinkToMainFormStatus and read on
	/// every Repaint.
	/// </summary>
	private CThing m_cPPLThing = null;
	private int m_iCurrMaxDurable = 0;

	/// <summary>
	/// Returns the first slot from index 1 whose UserID and ItemID match, or 0. With
	/// bCheckShowGone, a matching slot that has lost its show object is freed through DelTraffic
	/// and 0 is returned, so callers set the vehicle up again as if it were new.
	/// </summary>
	public int FindIndex(int iPlayerID, ushort wTrafficItemID, bool bCheckShowGone = false)
	{
		if (iPlayerID <= 0 || wTrafficItemID <= 0) return 0;

		if (Traffics == null) return 0;
		if (Traffics.Count <= 1) return 0;
		int iFindIdx = 0;
		for (int iIdx = 1; iIdx < Traffics.Count; iIdx++)
		{
			if (Traffics[iIdx].UserID == iPlayerID
				&& Traffics[iIdx].ItemID == wTrafficItemID)
			{
				iFindIdx = iIdx;
				break;
			}		
		}


		if (bCheckShowGone)//檢查show物件是否已經被刪掉
		if (iFindIdx > 0)
		if (!Traffics[iFindIdx].IsGotShowObj)
		{
			DelTraffic(Traffics[iFindIdx].UserID, Traffics[iFindIdx].ItemID, Traffics[iFindIdx].ThingIdx);
			iFindIdx = 0;
		}

		return iFindIdx;
	}
	/// <summary>
	/// Like FindIndex, but the slot's ThingIdx must also match the grid index.
	/// CheckAndUseThingTraffic uses it to tell "use the same item again" apart from a new use.
	/// </summary>
	public bool CheckCurrentUsing(int iPlayerID, ushort wTrafficItemID, byte byItemGridIdx)
	{
		if (iPlayerID <= 0 || wTrafficItemID <= 0 || byItemGridIdx <= 0) return false;

		if (Traffics == null) return false;
		if (Traffics.Count <= 1) return false;
		for (int iIdx = 1; iIdx < Traffics.Count; iIdx++)
		{
			if (Traffics[iIdx].UserID == iPlayerID 
				&& Traffics[iIdx].ItemID == wTrafficItemID 
				&& Traffics[iIdx].ThingIdx == byItemGridIdx)
				return true;	
		}

		return false;
	}

	/// <summary>
	/// Frees every slot owned by the player, whatever its item. The item ID and byIdxChk only
	/// decide whether the local status panel closes. For each freed slot of a loaded player, the
	/// pose, weapon, fight NPC, team riders, depth, container position and shadow are restored, so
	/// a player with several slots goes through these steps once per slot. Returns true if any slot
	/// matched.
	/// </summary>
	public bool DelTraffic(int iPlayerID, ushort wTrafficItemID, byte byIdxChk)
	{
		if (iPlayerID <= 0 || wTrafficItemID <= 0 || byIdxChk <= 0) return false;

		if (Traffics == null) return false;
		if (Traffics.Count <= 1) return false;
		bool bDelOneAtLeast = false;
		// The player may not be loaded; the slots are still reset, and only the player-side
		// restore is skipped.
		CBasePlayer cbPPL = WL.GameManager.HumManage.FindPlayer(iPlayerID);
		for (int iIdx = Traffics.Count - 1; iIdx > 0; iIdx--)
		{
			if (Traffics[iIdx].UserID == iPlayerID)
			{
				if (cbPPL != null)
				{
					if (cbPPL == WL.InGamePlayer)
					if (Traffics[iIdx].ItemID == wTrafficItemID
						&& Traffics[iIdx].ThingIdx == byIdxChk){
						DoLinkToMainFormStatus(false);	// close showing
						CGame.LeaveScreenPermentMsg(this);
					}

					if (cbPPL.Role != null)
					{
						//---------------------------------移除交通工具時候動作判定
						float x, y;
						// Same +20 offset that CheckAndUseThingTraffic uses for throw and recycle
						// positions. Water at that block puts the player into the forced bath
						// pose; any other block gives a normal standing pose.
						x = cbPPL.MapX + 20;
						y = cbPPL.MapY + 20;
						E_Block m_eBlock = CMap.GetMapBlock((int)x, (int)y);
						//顯示遮住物件
						cbPPL.Role.UnHideAllHidedSprite();
						if (m_eBlock == E_Block.Water)
						{
							cbPPL.Role.NowForcePose = E_Pose.Bath;
							cbPPL.Role.SetPose(E_Pose.Bath);
						}
						else
						{
							cbPPL.Role.NowForcePose = E_Pose.None;
							cbPPL.Role.SetPose(E_Pose.Stand);
						}
						
						cbPPL.Role.SetWeaponActive();

						if (cbPPL.TeamStatus == E_TeamStatus.None && cbPPL.byTraOrgIdx == 0 && cbPPL.GoFightNpc != null){
							cbPPL.GoFightNpc.Visible = true;
						}


						// off riding
						if (cbPPL.TeamStatus == E_TeamStatus.Leader)
						{
							// Partners are indexed from 1 to PartnerNum. This loop reads
							// cbPPL.Traffic, so it has to run before Traffic is set to null below.
							for (int i = 1; i <= cbPPL.Team.PartnerNum; i++)
							{
								if (cbPPL.Traffic != null){
									cbPPL.Traffic.OffBackUser(cbPPL.Team.Partner[i].ID);
								}
							}
						}


						if (cbPPL.TrafficWayKind == E_TrafficWay.Sky){
							cbPPL.Role.DisFlyTrafficDepth();
						}


						//位置校正
						if (cbPPL.Role.FShowContainer != null){
							cbPPL.Role.FShowContainer.localPosition = Vector3.zero;
						}
						cbPPL.Role.SetShadowActive(true);
						cbPPL.Role.SetShadowKind(false);
						cbPPL.Role.UpdateItemAniPos();
					}
					cbPPL.Traffic = null;
					cbPPL.Speed = 0;
				}
				// DoInit with the slot's own Index resets it in place, which is the state
				// FindEmpty looks for when it reuses a slot.
				Traffics[iIdx].DoInit(Traffics[iIdx].Index);
				Traffics[iIdx].KillShowObj();
				bDelOneAtLeast = true;
			}			
		}
		return bDelOneAtLeast;
	}

	/// <summary>
	/// Asks the server to take back the local player's vehicle. The grid index comes from the
	/// current slot and the item ID from the player's TrafficID. Nothing is sent when the player
	/// has no vehicle.
	/// </summary>
	public void SedRecycleTraffic()
	{
		if (WL.InGamePlayer.Traffic == null)
			return;
		byte byGridIdx = WL.InGamePlayer.Traffic.ThingIdx;
		ushort wTrafficID = WL.InGamePlayer.TrafficID;
		WL.GameManager.FConnect.SedMessage(
			(byte)E_Connect.CM_PlayerThing,
			(byte)E_SubThingMsg.Traffic_RecycleBeforePlayer,			// 玩家主動回收交通工具
			CBaseConnect.ByteToChar(byGridIdx) + 
			CBaseConnect.WordToChar(wTrafficID)
		);
	}
    /// <summary>
    /// OnGUI runs for every GUI event. The Repaint guard in the update method limits the bar
    /// changes to one per frame.
    /// </summary>
    void OnGUI()
    {
        DoUpdateMainPlayerTrafficStatusShow();
    }
	#endregion // Main List



	#region Static Methods

	/// <summary>
	/// Checks whether a player may use an item as a normal vehicle. The checks run in this order:
	/// item kind, auto-play, pet riding, blocked scenes, bathing, fishing or auto-gathering, then
	/// team rules. Messages appear only for a Cplayer with bShowMsg set.
	/// </summary>
	public static bool CheckPlayerCanUseTraffic(ushort wTrafficID, CBasePlayer cPPL, bool bShowMsg = false)
	{
		if (cPPL == null)
			return false;

		if (!DataMgrs.ItemData.IsTrafficTool(wTrafficID)){
			return false;
		}

		E_TrafficKind eTrafficKind = gGameRuleFunc.GetTrafficKind(wTrafficID);
		if (eTrafficKind == E_TrafficKind.None)
			return false;

		// Messages are switched off for players who are not the controllable Cplayer type.
		if (!(cPPL as Cplayer))
			bShowMsg = false;

		// 檢查玩家是否在搭乘中
		if ((cPPL as Cplayer) && Game.Logic.Flags.AutoPlay.IsWorking)	// 使用遙控器
        {
			if (bShowMsg)
				(Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("使用遥控器，不可使用交通工具中", 1.5f);
			return false;
		}

		if (cPPL.isRiding)
		{
			(Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("骑乘宠物无法使用交通工具", 1.5f);
			return false;
		}


		if (cPPL.SceneNum == 10085)	// 特殊場景
		{
			if (bShowMsg)
				(Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("此场景不可使用交通工具", 2f);
			return false;
		}

		if (gGameRuleFunc.IsFurSysSceneNum(cPPL.SceneNum))	// 住宅場景
		{
			if (bShowMsg)
				(Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("住宅场景内不得使用交通工具", 2f);
			return false;
		}


		if (cPPL.isDoBathinHome)
		{
			if (bShowMsg)
				(Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("洗澡中，无法使用交通工具", 2f);
			return false;
		}

		if (cPPL as Cplayer)	// 正在釣魚判斷
		{
			if ((cPPL as Cplayer).isDoFishing)
			{
				if (bShowMsg)
					(Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("正在钓鱼中，取消动作", 2f);
				return false;
			}
			if ((cPPL as Cplayer).isAutoGather)
			{
				if (bShowMsg)
					(Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("自动采集中，取消动作", 2f);
				return false;
			}
		}


		// 組隊情況下檢查

		if (cPPL.TeamStatus == E_TeamStatus.Member)	// 隊員
		{
			// A team member can never start a vehicle.
			return false;
        }
		else if (cPPL.TeamStatus == E_TeamStatus.Leader)	// 隊長，檢查場上隊伍是否已有交通工具
		{
			// C_Carrying
			byte bCarrying = 1;
			if (DataMgrs.TrafficSettingDataMgr != null)
				bCarrying = DataMgrs.TrafficSettingDataMgr.GetTrafficCapacity(eTrafficKind);
			// The leader and all partners must fit. Example: capacity 3 with 2 partners gives 3 <
			// 3, which is false, so the check passes; with 3 partners it gives 3 < 4 and is
			// refused.
			if (bCarrying < cPPL.Team.PartnerNum + 1)
			{
				if (bShowMsg)
					(Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("乘载人数已达上限", 1.5f);
				return false;
			}
			for (int iIdx = 1; iIdx <= cPPL.Team.PartnerNum; iIdx++)
			{
				// Empty partner entries (ID 0) and partners not present on the client are skipped;
				// a present partner who is riding a pet blocks the whole team.
				if (cPPL.Team.Partner[iIdx].ID != 0)
				{
					CBasePlayer cbPPL = WL.GameManager.HumManage.FindPlayer(cPPL.Team.Partner[iIdx].ID);
					if (cbPPL == null)
						continue;

					if (cbPPL.isRiding)
					{
						if (bShowMsg)
							(Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("骑乘宠物无法使用交通工具", 1.5f);
						return false;
					}
				}
			}
		}

		return true;
	}


	/// <summary>
	/// Org (large) vehicle version of the check. The item must be an org vehicle and the player
	/// must belong to an organisation; that message is shown even for non-Cplayer or with bShowMsg
	/// off. The rest matches the normal check, except that any team status, leader included, is
	/// refused.
	/// </summary>
	public static bool CheckPlayerCanUseTrafficOrg(ushort wTrafficID, CBasePlayer cPPL, bool bShowMsg = false)
	{
		if (cPPL == null)
			return false;

        if (!DataMgrs.ItemData.IsTrafficOrgTool(wTrafficID)){
			return false;
		}

		E_TrafficKind eTrafficKind = gGameRuleFunc.GetTrafficKind(wTrafficID);
		if (eTrafficKind == E_TrafficKind.None)
			return false;

		if (!(cPPL as Cplayer))
			bShowMsg = false;
			
		#region OrgBoat limit

		if (cPPL.OrgSerial == 0){
			(Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("有组织才能使用大型交通工具", 1.5f);
			return false;
		}

		#endregion OrgBoat limit


		// 檢查玩家是否在搭乘中
		if ((cPPL as Cplayer) && Game.Logic.Flags.AutoPlay.IsWorking)	// 使用遙控器
		{
			if (bShowMsg)
				(Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("使用遥控器，不可使用交通工具中", 1.5f);
			return false;
		}

		if (cPPL.isRiding)
		{
			(Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("骑乘宠物无法使用交通工具", 1.5f);
			return false;
		}


		if (cPPL.SceneNum == 10085)	// 特殊場景
		{
			if (bShowMsg)
                (Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("此场景不可使用交通工具", 2f);
			return false;
		}

		if (gGameRuleFunc.IsFurSysSceneNum(cPPL.SceneNum))	// 住宅場景
		{
			if (bShowMsg)
                (Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("住宅场景内不得使用交通工具", 2f);
			return false;
		}


		if (cPPL.isDoBathinHome)
		{
			if (bShowMsg)
				(Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("洗澡中，无法使用交通工具", 2f);
			return false;
		}

		if (cPPL as Cplayer)	// 正在釣魚判斷
		{
			if ((cPPL as Cplayer).isDoFishing)
			{
				if (bShowMsg)
					(Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("正在钓鱼中，取消动作", 2f);
				return false;
			}
			if ((cPPL as Cplayer).isAutoGather)
			{
				if (bShowMsg)
					(Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("自动采集中，取消动作", 2f);
				return false;
			}
		}


		if (cPPL.TeamStatus != E_TeamStatus.None)	// 大交通工具不可組隊使用
		{
			if (bShowMsg)
                (Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("组队中，不可使用大型交通工具", 2f);
			return false;
		}

		return true;
	}


	/// <summary>
	/// Entry point for using an inventory vehicle at a grid index. It returns true only after a
	/// throw-and-use message is sent. Using an item that is already active in that grid sends a
	/// recycle request instead and returns false. Any other vehicle the player is using is recycled
	/// just before the new throw is sent.
	/// </summary>
	public static bool CheckAndUseThingTraffic(byte byItemGridIdx)
	{
		if (!instance)
			return false;
		if (WL.IsFighting)
			return false;
		
		Cplayer cbPPL = WL.InGamePlayer;
		if (cbPPL == null)
			return false;


		if (cbPPL.isVender
			|| cbPPL.isStallPet
			|| cbPPL.isStallUtensil
			){
			WL.GameManager.FlyMsgManager.AddMsg("摆摊中，不能乘坐交通工具");
			return false;
		}


		// The inventory is indexed directly by the grid index; an empty or zero-ID entry means
		// there is nothing to use.
		CThing cThing = cbPPL.Thing[byItemGridIdx];
		if (cThing == null || cThing.ID <= 0)
			return false;


		if (!CheckPlayerCanUseTraffic(cThing.ID, cbPPL, true))
			return false;


        // The two switches combine. On suspension lava or water every item ends up refused,
        // because the second switch rejects these types as well. InRoom and Cave let through only
        // the two special item kinds named below.
        E_LandType eCurSceneLandType = DataMgrs.SceneData.GetLandType(cbPPL.SceneNum);
        switch (eCurSceneLandType)
        {
            case E_LandType.Piece_SuspensionLava:
            case E_LandType.Piece_SuspensionWater:
            case E_LandType.InRoom:
			case E_LandType.Cave:
	            { 
	                if (!DataMgrs.ItemData.IsGundamBeta(cThing.ID) && !DataMgrs.ItemData.IsMagicBlanket(cThing.ID))
	                {
                        (Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("此场景不可使用交通工具", 2f);
	                    return false;
	                }
				
				} break;
        }
		switch(eCurSceneLandType)
		{
		case E_LandType.Ship:
		case E_LandType.FightBG:
		case E_LandType.WorldMap:		// WorldMap
		case E_LandType.Piece_SuspensionLava:	// 漂浮岩漿
        case E_LandType.Piece_SuspensionWater:	// 漂浮湖泊
		case E_LandType.InWater:
			{
                (Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("此场景不可使用交通工具", 2f);
				return false;
			}
			break;
		default:
			{
	// A sea vehicle needs a Sea or Water block inside the 13×13 block square (±6) around the
	// player's block. The break leaves only the inner loop, but the flag is already set, so the
	// result is the same.
	if (gGameRuleFunc.GetTrafficWayKind(cThing.ID) == E_TrafficWay.Sea)
	{
	Vector3 tMapBlock = gGameRuleFunc.MapToBlockPos(cbPPL.MapX, cbPPL.MapY);
						bool bCheckNearToSea = false;
						for(int iX = (int)tMapBlock.x - 6; iX <= (int)tMapBlock.x + 6; iX++)
						for(int iY = (int)tMapBlock.y - 6; iY <= (int)tMapBlock.y + 6; iY++)
				{
					E_Block eBlock = CMap.GetBlock(iX, iY);
							if ( eBlock == E_Block.Sea || 
								 eBlock == E_Block.Water){
						bCheckNearToSea = true;
						break;
					}
				}

			if (!bCheckNearToSea)
			{
				(Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("离水面过远，无法丢出", 2f);
				return false;
			}
		}

				// Thing
				if (cThing.Durable >= gGameRuleFunc.GetTrafficDurable(cThing.ID))
				{
					(Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("此交通工具已损坏", 2f);
					// Durable at or above the max durability means the item is worn out.
					return false;
				}


        #region If Can Use The Same Traffic To Recycle
                // True when this exact item in this grid is already the player's active vehicle.
                // Using it again then recycles it, but only where the block at the offset position
                // is None or Water, and the method still returns false.
                bool ableMultyUse = instance.CheckCurrentUsing(cbPPL.ID, cThing.ID, byItemGridIdx);
                
                if (ableMultyUse) {
			        float x, y;
			        x = cbPPL.MapX + 20;
			        y = cbPPL.MapY + 20;
			        E_Block m_eBlock = CMap.GetMapBlock((int)x, (int)y);
					if (m_eBlock != E_Block.None && m_eBlock != E_Block.Water)
					{
						(Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("此地无法取消交通工具", 2f);
						return false;
					}
			        instance.TempThrowPos = new Vector3(x, y);
					
					instance.SedRecycleTraffic();
					return false;
		        }

        #endregion

				
				if (cbPPL.TrafficID == cThing.ID || cThing.isUsed != E_TrafficUse.None)
				{
					(Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("此交通工具已使用", 2f);
					return false;
				}

				//---------相印
				int PresentID = DataMgrs.ItemData.GetPresentID(cThing.ID);
				if (PresentID > 0)
				{
					if (cThing.isUsed != E_TrafficUse.None || cbPPL.TrafficID == PresentID)
					{
						(Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("此交通工具已使用", 2f);
						return false;
					}
				}
				//---------

				// 已存在
				if (instance.FindIndex(cbPPL.ID, cThing.ID) > 0)
				{
					(Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("已使用了相同的交通工具", 2f);
					// Reached when a slot already pairs this player with this item ID, even under
					// another grid index.
					return false;
				}

				// 回收前次交通工具；
				if (cbPPL.TrafficID != 0)
				{
					// The previous vehicle is recycled first under the same block rule. The flow
					// then goes on to throw the new one without waiting for a reply.
					float x, y;
					x = cbPPL.MapX + 20;
					y = cbPPL.MapY + 20;
					E_Block m_eBlock = CMap.GetMapBlock((int)x, (int)y);
					if (m_eBlock != E_Block.None && m_eBlock != E_Block.Water)
					{
						(Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("此地无法取消交通工具", 2f);
						return false;
					}
			        instance.TempThrowPos = new Vector3(x, y);
					instance.SedRecycleTraffic();
					UIHandle.UI_ItemForm.Disappear();
				}


				// Throw
				instance.TempThrowPos = new Vector3(WL.InGamePlayer.MapX + 20, WL.InGamePlayer.MapY + 20);
				// TempThrowPos was just set to the local player's position plus 20 on each axis;
				// RevThrowTraffic uses it when the throw packet names the local player.
				SendSerThrowAndUseTraffic(byItemGridIdx, cThing.ID);
                return true;
			} break;
		}

		return false;
	}


	/// <summary>
	/// Org-vehicle counterpart of CheckAndUseThingTraffic. It adds three refusals: the dungeon
	/// status is not INIT, the player is waiting in a PK queue, or a cooperate status is set. The
	/// first switch rejects six land types outright, with no item exceptions. A successful pass
	/// sends Traffic_ThrowAndUseOrg.
	/// </summary>
	public static bool CheckAndUseThingTrafficOrg(byte byItemGridIdx)
	{
		if (!instance)
			return false;
		if (WL.IsFighting)
			return false;
		
		Cplayer cbPPL = WL.InGamePlayer;
		if (cbPPL == null)
			return false;

		if (cbPPL.isVender
			|| cbPPL.isStallPet
			|| cbPPL.isStallUtensil
			){
			WL.GameManager.FlyMsgManager.AddMsg("摆摊中，不能乘坐交通工具");
			return false;
		}

		CThing cThing = cbPPL.Thing[byItemGridIdx];
		if (cThing == null || cThing.ID <= 0)
			return false;

		if (!CheckPlayerCanUseTrafficOrg(cThing.ID, cbPPL, true))
			return false;

        if (cbPPL.DupStatus.Status != E_PlayerDupStatus.PlayerDupStatus_INIT)
        {
            UIHandle.AC_shortMsgForm.showMsg("请先离开已加入的副本", 2f);
            return false;
        }

        if (WL.GameManager != null && WL.GameManager.PkManager != null && WL.GameManager.PkManager.IsInPkQueue)
        {
            UIHandle.AC_shortMsgForm.showMsg("等待PK不能使用大型交通工具", 2f);
            return false;
        }

        if (cbPPL.mbyCooperateStatus != 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("等待协力战不能使用大型交通工具", 2f);
            return false;
        }

        E_LandType eCurSceneLandType = DataMgrs.SceneData.GetLandType(cbPPL.SceneNum);
        switch (eCurSceneLandType)
        {
            case E_LandType.Piece_SuspensionLava:
            case E_LandType.Piece_SuspensionWater:
            case E_LandType.InRoom:
			case E_LandType.Cave:
            case E_LandType.FightBG:
            case E_LandType.WorldMap:
                UIHandle.AC_shortMsgForm.showMsg("此场景不可使用交通工具", 2f);
                return false;
        }
		switch(eCurSceneLandType)
		{
		case E_LandType.Ship:
		case E_LandType.FightBG:
		case E_LandType.WorldMap:		// WorldMap
		case E_LandType.Piece_SuspensionLava:	// 漂浮岩漿
        case E_LandType.Piece_SuspensionWater:	// 漂浮湖泊
		case E_LandType.InWater:
			{
                (Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("此场景不可使用交通工具", 2f);
				return false;
			}
			break;
		default:
			{
	if (gGameRuleFunc.GetTrafficWayKind(cThing.ID) == E_TrafficWay.Sea)
	{
	Vector3 tMapBlock = gGameRuleFunc.MapToBlockPos(cbPPL.MapX, cbPPL.MapY);
						bool bCheckNearToSea = false;
						for(int iX = (int)tMapBlock.x - 6; iX <= (int)tMapBlock.x + 6; iX++)
						for(int iY = (int)tMapBlock.y - 6; iY <= (int)tMapBlock.y + 6; iY++)
				{
					E_Block eBlock = CMap.GetBlock(iX, iY);
							if ( eBlock == E_Block.Sea || 
								 eBlock == E_Block.Water){
						bCheckNearToSea = true;
						break;
					}
				}

			if (!bCheckNearToSea)
			{
				(Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("离水面过远，无法丢出", 2f);
				return false;
			}
		}

				// Thing
				if (cThing.Durable >= gGameRuleFunc.GetTrafficDurable(cThing.ID))
				{
					(Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("此交通工具已损坏", 2f);
					return false;
				}


        #region If Can Use The Same Traffic To Recycle
                bool ableMultyUse = instance.CheckCurrentUsing(cbPPL.ID, cThing.ID, byItemGridIdx);
                
                if (ableMultyUse) {
			        float x, y;
			        x = cbPPL.MapX + 20;
			        y = cbPPL.MapY + 20;
			        E_Block m_eBlock = CMap.GetMapBlock((int)x, (int)y);
					if (m_eBlock != E_Block.None && m_eBlock != E_Block.Water)
					{
						(Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("此地无法取消交通工具", 2f);
						return false;
					}
			        instance.TempThrowPos = new Vector3(x, y);
					
					instance.SedRecycleTraffic();
					return false;
		        }

        #endregion

				
				if (cbPPL.TrafficID == cThing.ID || cThing.isUsed != E_TrafficUse.None)
				{
					(Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("此交通工具已使用", 2f);
					return false;
				}

				//---------相印
				int PresentID = DataMgrs.ItemData.GetPresentID(cThing.ID);
				if (PresentID > 0)
				{
					if (cThing.isUsed != E_TrafficUse.None || cbPPL.TrafficID == PresentID)
					{
						(Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("此交通工具已使用", 2f);
						return false;
					}
				}
				//---------

				// 已存在
				if (instance.FindIndex(cbPPL.ID, cThing.ID) > 0)
				{
					(Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("已使用了相同的交通工具", 2f);
					return false;
				}

				// 回收前次交通工具；
				if (cbPPL.TrafficID != 0)
				{
					float x, y;
					x = cbPPL.MapX + 20;
					y = cbPPL.MapY + 20;
					E_Block m_eBlock = CMap.GetMapBlock((int)x, (int)y);
					if (m_eBlock != E_Block.None && m_eBlock != E_Block.Water)
					{
						(Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("此地无法取消交通工具", 2f);
						return false;
					}
			        instance.TempThrowPos = new Vector3(x, y);
					instance.SedRecycleTraffic();
					UIHandle.UI_ItemForm.Disappear();
				}


				// Throw
				instance.TempThrowPos = new Vector3(WL.InGamePlayer.MapX + 20, WL.InGamePlayer.MapY + 20);
				SendSerThrowAndUseTrafficOrg(byItemGridIdx, cThing.ID);
                return true;
			} break;
		}

		return false;
	}


	/// <summary>
	/// Checks the stall state again, records the grid index and item ID, then sends
	/// Traffic_ThrowAndUse with a payload of one grid byte followed by the item word.
	/// </summary>
	public static void SendSerThrowAndUseTraffic(byte byItemGridIdx, ushort wItemID)
	{
		if (!instance)
			return;

		Cplayer cbPPL = WL.InGamePlayer;
		if (cbPPL != null)
		{
			if (cbPPL.isVender
				|| cbPPL.isStallPet
				|| cbPPL.isStallUtensil
				){
				WL.GameManager.FlyMsgManager.AddMsg("摆摊中，不能乘坐交通工具");
				return;
			}
		}

		instance.SetThrowTraffic(byItemGridIdx, wItemID);

		// Sed
		WL.GameManager.FConnect.SedMessage(
			(byte)E_Connect.CM_PlayerThing,
			(byte)E_SubThingMsg.Traffic_ThrowAndUse,
			CBaseConnect.ByteToChar(byItemGridIdx) + 
			CBaseConnect.WordToChar(wItemID)
		);
	}

	/// <summary>
	/// Same as SendSerThrowAndUseTraffic, but sends Traffic_ThrowAndUseOrg.
	/// </summary>
	public static void SendSerThrowAndUseTrafficOrg(byte byItemGridIdx, ushort wItemID)
	{
		if (!instance)
			return;

		Cplayer cbPPL = WL.InGamePlayer;
		if (cbPPL != null)
		{
			if (cbPPL.isVender
				|| cbPPL.isStallPet
				|| cbPPL.isStallUtensil
				){
				WL.GameManager.FlyMsgManager.AddMsg("摆摊中，不能乘坐交通工具");
				return;
			}
		}

		instance.SetThrowTraffic(byItemGridIdx, wItemID);

		// Sed
		WL.GameManager.FConnect.SedMessage(
			(byte)E_Connect.CM_PlayerThing,
			(byte)E_SubThingMsg.Traffic_ThrowAndUseOrg,
			CBaseConnect.ByteToChar(byItemGridIdx) + 
			CBaseConnect.WordToChar(wItemID)
		);
	}

	/// <summary>
	/// Packet order: grid byte, player Int32, vehicle UInt16. With no live slot, a slot is taken
	/// from FindEmpty and set up in Use mode at the player's position, with Y negated. With an
	/// existing slot, it is set up again in Throw mode. EnableTraffic then starts riding. Any
	/// exception is logged, and the rest of the packet is not read.
	/// </summary>
	public static void RevUseTraffic(string strPacket, ref int iReadPos)
	{
		if (!instance)
			return;
		
		try
		{
			byte byTraIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iReadPos);
			Int32 iPlayerID = CBaseConnect.PacketReadOne<Int32>(strPacket, ref iReadPos);
			UInt16 wTrafficID = CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iReadPos);

			CBasePlayer cbPPL = WL.GameManager.HumManage.FindPlayer(iPlayerID);

			// The show-gone check turns a slot whose display object was destroyed into "not
			// found", so it is rebuilt through the new-slot branch.
			int iFindIdx = instance.FindIndex(iPlayerID, wTrafficID, true);

			if (iFindIdx <= 0)	// 沒有找到 new
			{
				if (cbPPL == null)	// 沒有創建交通工具show物件，交通工具show物的位置表現需依賴創建時的位置，所以若此時才知道交通工具消失，此行為不執行
					return;

				// Insert New
				int iIndex = instance.FindEmpty().Index;
				instance.UseOneTraffic(	// 補上交通工具使用的顯示
					iIndex, 
					iPlayerID, wTrafficID, byTraIdx, E_TrafficUse.Use,
					new TPoint((int)cbPPL.MapX, (int)(-cbPPL.MapY))
					);
			}
			else
			{
				// If the player is not loaded, the default TPoint is passed as the position.
				TPoint tTargetMapPos = new TPoint();
				CBasePlayer cPPL = WL.GameManager.HumManage.FindPlayer(iPlayerID);
				if (cPPL != null)
					tTargetMapPos = new TPoint((int)cPPL.MapX, (int)(-cPPL.MapY));

				instance.UseOneTraffic(
					iFindIdx,
					iPlayerID, wTrafficID, byTraIdx, E_TrafficUse.Throw, 
					tTargetMapPos
				);
			}

			// EnableTraffic looks the slot up again, so it does nothing if UseOneTraffic refused
			// the player.
			instance.EnableTraffic(
				iPlayerID, wTrafficID, byTraIdx
				);

            //漁夫
            if (cbPPL != null && cbPPL.Role != null)
            {
                cbPPL.Role.SetFishingRodActive(cbPPL, cbPPL.FishKind > 0);
            }

		}
		catch(Exception e)
		{
			WL.DebugLog.AddErrLog(
				"RevUseTraffic [ERROR] " + e.Message +
				", [TRACE] " + e.StackTrace
			);
		}
	}

	/// <summary>
	/// Packet order: grid byte, player Int32. The handler acts only while the player's
	/// isTrafficTool is not None. An org vehicle's crew is kicked before DelTraffic clears the
	/// player's Traffic, and DelTraffic uses the player's current TrafficID. The local player also
	/// stops any minimap walk, gets a message and has the name position adjusted.
	/// </summary>
	public static void RevUnuseTraffic(string strPacket, ref int iReadPos)
	{
		if (!instance)
			return;
		
		try
		{
			byte byTraIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iReadPos);
			Int32 iPlayerID = CBaseConnect.PacketReadOne<Int32>(strPacket, ref iReadPos);
			
			CBasePlayer cbPPL = WL.GameManager.HumManage.FindPlayer(iPlayerID);

			if (cbPPL.isTrafficTool != E_TrafficUse.None)
			{
				if (cbPPL.UseTraOrg && WL.GameManager != null && cbPPL.Traffic != null && cbPPL.Traffic.FTrafficShow != null && WL.GameManager.TrafficOrgManager != null)
					WL.GameManager.TrafficOrgManager.KickllAllCrew(cbPPL.byTraOrgIdx, cbPPL.ID);
				
				if (instance.DelTraffic(
					iPlayerID, cbPPL.TrafficID, byTraIdx
					) && cbPPL == WL.InGamePlayer)
				{
					if (WL.GameManager.MapManage.mbWalkFromMiniMap)
					{
						WL.GameManager.MapManage.RoleStopMove();
					}
                    (Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("交通工具回收完毕", 2f);
					if (cbPPL.Role != null)
						cbPPL.Role.AdjRoleNamePos(false);
				}

				if (cbPPL != null && cbPPL.Role != null)
				{
					cbPPL.Role.SetFishingRodActive(cbPPL, cbPPL.FishKind > 0);
				}
			}
		}
		catch(Exception e)
		{
			WL.DebugLog.AddErrLog(
				"RevUnuseTraffic [ERROR] " + e.Message +
				", [TRACE] " + e.StackTrace
			);
		}
	}

	/// <summary>
	/// Packet order: grid byte, player int, vehicle ushort, then two ints. It returns for a grid
	/// index outside 1 to 50, a player ID outside 1 to 9000000, an item that is not a normal
	/// vehicle, or while the local player's isTrafficTool is not None. A fresh slot from FindEmpty
	/// is set up in Throw mode.
	/// </summary>
	public static void RevThrowTraffic(string strPacket, ref int iReadPos, bool bSendUse = false)
	{
		if (!instance)
			return;
		
		try
		{
			byte byTraIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iReadPos);

			int iPlayerID = CBaseConnect.PacketReadOne<int>(strPacket, ref iReadPos);
			ushort wTrafficID = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iReadPos);
			// These two reads only advance iReadPos. The position used below comes from
			// TempThrowPos or the player's current position.
			CBaseConnect.PacketReadOne<int>(strPacket, ref iReadPos);	// iMapX
			CBaseConnect.PacketReadOne<int>(strPacket, ref iReadPos);	// iMapY

			if (byTraIdx <= 0 || byTraIdx > 50)
				return;

			if (iPlayerID <= 0 || iPlayerID > 9000000)
				return;

			if (!DataMgrs.ItemData.IsTrafficTool(wTrafficID))
				return;

			if (WL.InGamePlayer.isTrafficTool != E_TrafficUse.None)
				return;


			TPoint tTargetMapPos = new TPoint();
			if (iPlayerID == WL.InGamePlayer.ID)	// from client.self
			{
				// The stored values are used as they are, while other players' positions are built
				// with MapY negated.
				tTargetMapPos = new TPoint((int)instance.TempThrowPos.x, (int)instance.TempThrowPos.y);
			}
			else	// from server.other player
			{
				CBasePlayer cPPL = WL.GameManager.HumManage.FindPlayer(iPlayerID);
				if (cPPL != null)
					tTargetMapPos = new TPoint((int)cPPL.MapX, (int)(-cPPL.MapY));
			}

			int iIndex = instance.FindEmpty().Index;
			// UseOneTraffic returns a Unity object, so it counts as true only when it is not null.
			// Only the local player's success resets the throw position and closes the item form.
			if (instance.UseOneTraffic(
				iIndex,
				iPlayerID, wTrafficID, byTraIdx, 
				E_TrafficUse.Throw, 
				tTargetMapPos
				) && iPlayerID == WL.InGamePlayer.ID)	// from client.self
			{
				// reset
				instance.TempThrowPos = Vector3.zero;

				// Close
				if (UIHandle.UI_ItemForm != null)
					UIHandle.UI_ItemForm.Disappear();


				// bSendUse is true only when this runs through RevTrafficThrowToUse; a successful
				// throw is then followed by a Traffic_Use request for the same grid and item.
				if (bSendUse)
				{
					WL.GameManager.FConnect.SedMessage(
						(byte)E_Connect.CM_PlayerThing,
						(byte)E_SubThingMsg.Traffic_Use,
						CBaseConnect.ByteToChar(byTraIdx) + 
						CBaseConnect.WordToChar(wTrafficID)
					);
				}
			}
		}
		catch(Exception e)
		{
			WL.DebugLog.AddErrLog(
				"RevThrowTraffic [ERROR] " + e.Message +
				", [TRACE] " + e.StackTrace
			);
		}
	}

	/// <summary>
	/// Org-vehicle copy of RevThrowTraffic. It requires an org vehicle item and sends
	/// Traffic_UseOrg when bSendUse is set.
	/// </summary>
	public static void RevThrowTrafficOrg(string strPacket, ref int iReadPos, bool bSendUse = false)
	{
		if (!instance)
			return;
		
		try
		{
			byte byTraIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iReadPos);

			int iPlayerID = CBaseConnect.PacketReadOne<int>(strPacket, ref iReadPos);
			ushort wTrafficID = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iReadPos);
			CBaseConnect.PacketReadOne<int>(strPacket, ref iReadPos);	// iMapX
			CBaseConnect.PacketReadOne<int>(strPacket, ref iReadPos);	// iMapY

			if (byTraIdx <= 0 || byTraIdx > 50)
				return;

			if (iPlayerID <= 0 || iPlayerID > 9000000)
				return;

			if (!DataMgrs.ItemData.IsTrafficOrgTool(wTrafficID))
				return;

			if (WL.InGamePlayer.isTrafficTool != E_TrafficUse.None)
				return;


			TPoint tTargetMapPos = new TPoint();
			if (iPlayerID == WL.InGamePlayer.ID)	// from client.self
			{
				tTargetMapPos = new TPoint((int)instance.TempThrowPos.x, (int)instance.TempThrowPos.y);
			}
			else	// from server.other player
			{
				CBasePlayer cPPL = WL.GameManager.HumManage.FindPlayer(iPlayerID);
				if (cPPL != null)
					tTargetMapPos = new TPoint((int)cPPL.MapX, (int)(-cPPL.MapY));
			}

			int iIndex = instance.FindEmpty().Index;
			if (instance.UseOneTraffic(
				iIndex,
				iPlayerID, wTrafficID, byTraIdx, 
				E_TrafficUse.Throw, 
				tTargetMapPos
				) && iPlayerID == WL.InGamePlayer.ID)	// from client.self
			{
				// reset
				instance.TempThrowPos = Vector3.zero;

				// Close
				if (UIHandle.UI_ItemForm != null)
					UIHandle.UI_ItemForm.Disappear();


				if (bSendUse)
				{
					WL.GameManager.FConnect.SedMessage(
						(byte)E_Connect.CM_PlayerThing,
						(byte)E_SubThingMsg.Traffic_UseOrg,
						CBaseConnect.ByteToChar(byTraIdx) + 
						CBaseConnect.WordToChar(wTrafficID)
					);
				}
			}
		}
		catch(Exception e)
		{
			WL.DebugLog.AddErrLog(
				"RevThrowTraffic [ERROR] " + e.Message +
				", [TRACE] " + e.StackTrace
			);
		}
	}

	/// <summary>
	/// Packet holds only a grid byte and always refers to the local player. The crew is kicked
	/// first when the local player uses an org vehicle with a show object; then the player's slots
	/// are freed, and a message is shown if any slot was freed.
	/// </summary>
	public static void RevRecycleTraffic(string strPacket, ref int iReadPos)
	{
		if (!instance)
			return;
		
		try
		{
			byte byTraIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iReadPos);

			if (WL.InGamePlayer.UseTraOrg && WL.GameManager != null && WL.InGamePlayer.Traffic != null && WL.InGamePlayer.Traffic.FTrafficShow != null && WL.GameManager.TrafficOrgManager != null)
				WL.GameManager.TrafficOrgManager.KickllAllCrew(WL.InGamePlayer.byTraOrgIdx, WL.InGamePlayer.ID);
			if (instance.DelTraffic(
				WL.InGamePlayer.ID, WL.InGamePlayer.TrafficID, byTraIdx
				))
			{
                (Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("交通工具回收完毕", 2f);
			}
		}
		catch(Exception e)
		{
			WL.DebugLog.AddErrLog(
				"RevRecycleTraffic [ERROR] " + e.Message +
				", [TRACE] " + e.StackTrace
			);
		}
	}

	/// <summary>
	/// Packet order: grid byte, player int, durability int, firing ushort. The item stored at the
	/// grid index is updated only for the local player while the player's state and the item's
	/// isUsed are both Use. Durability is capped at the max: a max of 1000 with 1200 received
	/// stores 1000. The panel bars take the new values on the next Repaint.
	/// </summary>
	public static void RevTrafficDurable(string strPacket, ref int iReadPos)
	{
		if (!instance)
			return;
		
		try
		{
			byte byTraIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iReadPos);
			int iPlayerID = CBaseConnect.PacketReadOne<int>(strPacket, ref iReadPos);
			int iDurable = CBaseConnect.PacketReadOne<int>(strPacket, ref iReadPos);
            ushort wFiring = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iReadPos);

			if (byTraIdx <= 0 || byTraIdx > 50)
				return;

			// 檢查 邊際
			if (iPlayerID != WL.InGamePlayer.ID)	// 只需要檢查自己的
				return;
			if (WL.InGamePlayer.isTrafficTool != E_TrafficUse.Use)
				return;

			CThing cThing = WL.InGamePlayer.Thing[byTraIdx];
			ushort wThingID = cThing.ID;
			if (DataMgrs.ItemData != null)
				if (!DataMgrs.ItemData.IsTrafficTool(wThingID) && !DataMgrs.ItemData.IsTrafficOrgTool(wThingID))	// 檢查是否為交通工具
					return;
			if (cThing.isUsed != E_TrafficUse.Use)	// 檢查是否使用
				return;

			int iMaxDurable = gGameRuleFunc.GetTrafficDurable(wThingID);
			cThing.Durable = Mathf.Min(iDurable, iMaxDurable);
            cThing.Firing = wFiring;
		}
		catch(Exception e)
		{
			WL.DebugLog.AddErrLog(
				"RevTrafficDurable [ERROR] " + e.Message +
				", [TRACE] " + e.StackTrace
			);
		}
	}

	/// <summary>
	/// Packet order: player Int32, vehicle ushort; the vehicle ID is read but not used. For the
	/// local player, path searching resumes and a message is shown. SendBack runs whatever player
	/// the packet names.
	/// </summary>
	public static void RevTrafficBroken(string strPacket, ref int iReadPos)
	{
		if (!instance)
			return;

		try
		{
			Int32 iPlayerID = CBaseConnect.PacketReadOne<Int32>(strPacket, ref iReadPos);
			ushort wTrafficID = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iReadPos);

			if (iPlayerID == WL.InGamePlayer.ID)
			{
				// Set Search Path Next
				WL.GameManager.MapManage.DoSearchPath_AfterInterrupt();

                (Game.Logic.UIHandle.AC_shortMsgForm as Game.Show.UI.CShortMsgForm).showMsg("此交通工具已损坏", 2f);
			}

			SendBack();
		}
		catch(Exception e)
		{
			WL.DebugLog.AddErrLog(
				"RevTrafficBroken [ERROR] " + e.Message +
				", [TRACE] " + e.StackTrace
			);
		}
	}

	

	/// <summary>
	/// Delegates to RevThrowTraffic with bSendUse set, so a successful local throw sends
	/// Traffic_Use straight away.
	/// </summary>
	public static void RevTrafficThrowToUse(string strPacket, ref int iReadPos)
	{
		if (!instance)
			return;

		try
		{
			RevThrowTraffic(strPacket, ref iReadPos, true);
		}
		catch(Exception e)
		{
			WL.DebugLog.AddErrLog(
				"RevTrafficThrowToUse [ERROR] " + e.Message +
				", [TRACE] " + e.StackTrace
			);
		}
	}

	/// <summary>
	/// Org counterpart: delegates to RevThrowTrafficOrg with bSendUse set.
	/// </summary>
	public static void RevTrafficOrgThrowToUse(string strPacket, ref int iReadPos)
	{
		if (!instance)
			return;

		try
		{
			RevThrowTrafficOrg(strPacket, ref iReadPos, true);
		}
		catch(Exception e)
		{
			WL.DebugLog.AddErrLog(
				"RevTrafficThrowToUse [ERROR] " + e.Message +
				", [TRACE] " + e.StackTrace
			);
		}
	}

	/// <summary>
	/// Sends a Back message carrying the local player's ID. Nothing is sent when the game manager
	/// or the connection is missing.
	/// </summary>
	public static void SendBack()
	{
		if (WL.GameManager != null)
		{
			Int32 iPlayerID = WL.InGamePlayer.ID;
			if (WL.GameManager.FConnect != null)
			{
				WL.GameManager.FConnect.SedMessage(
					(byte)E_Connect.CM_PlayerThing,
					(byte)E_SubThingMsg.Back,
					CBaseConnect.IntToChar(iPlayerID)
				);
			}
		}
	}

	/// <summary>
	/// The packet holds repeated records of an int player ID followed by a ushort vehicle ID, 6
	/// characters each. The count is (Length - 1) / 6, taken from the whole string rather than from
	/// iPos; a length of 13 gives 2 records. Unknown players are skipped. A slot is created only
	/// when none is live, and EnableTraffic runs in both cases.
	/// </summary>
	public static void RevUseTrafficToMe(string strPacket, ref int iPos)
	{
		if (!instance)
			return;
		
		try
		{
			// These records carry no grid index, so 1 is used for every slot made here.
			byte byTraIdx = 1;
			int iAmount = (strPacket.Length - 1) / 6; // Int32: +4, wTrafficID: +2

			int iPlayerID = 0;
			ushort wTrafficID = 0;

			for (int iIdx = 0; iIdx <= iAmount - 1; iIdx++)
			{
				iPlayerID = (int)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
				wTrafficID = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);


				CBasePlayer cbPPL = null;
				if (iPlayerID == WL.InGamePlayer.ID)
					cbPPL = WL.InGamePlayer;
				else
					cbPPL = WL.GameManager.HumManage.FindPlayer(iPlayerID);

				if (cbPPL == null)
					continue;


				// 交通工具使用
				int iFindIdx = instance.FindIndex(iPlayerID, wTrafficID, true);	//- 檢查是否已經騎上交通工具，分做默認或召回的情況，默認不用送此物件，召回才要

				if (iFindIdx <= 0)	// 沒有找到 new
				{
					// Insert New
					int iIndex = instance.FindEmpty().Index;
					instance.UseOneTraffic(	// 補上交通工具使用的顯示
						iIndex, 
						iPlayerID, wTrafficID, byTraIdx, E_TrafficUse.Use,
						new TPoint((int)cbPPL.MapX, (int)(-cbPPL.MapY))
						);
				}

				instance.EnableTraffic(
					iPlayerID, wTrafficID, byTraIdx
				);
				if (cbPPL != null && cbPPL.Role != null)
				{
					cbPPL.Role.SetFishingRodActive(cbPPL, cbPPL.FishKind > 0);
				}

			}
		}
		catch(Exception e)
		{
			WL.DebugLog.AddErrLog(
				"RevUseTraffic [ERROR] " + e.Message +
				", [TRACE] " + e.StackTrace
			);
		}
	}

	#endregion // Static Methods
}
