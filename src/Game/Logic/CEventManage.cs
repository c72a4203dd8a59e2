/*
 * Loads one scene's event file into fixed-size, 1-based arrays and drives the client side of the
 * event exchange with the server. LoadEvent picks an event-file number for the player's scene,
 * then LoadEventFile copies NPCs, goods, doors, mines, interfaces, transfers, result groups,
 * events, fights and lead data from the parsed file into these arrays. Each frame DoUpdate runs
 * three checks: a server-driven event scan, a door hit test and an NPC bump test. Each check that
 * fires sends a request and sets C_SSessioning until a Rev* handler answers. RevNormalEventResult
 * fills SingleResultInfo and dispatches on ResultType to a RunResult_case_* handler. Most handlers
 * set IsCanAskServerEvent so the next frame asks the server for the next step, and RevSerEndEvent
 * clears all the flags.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Game.Data;
using Game.Type;
using Game.Type.Events;
using Game.Utility;
using Game.Type.Role;
using Game.Connect;
using Game.Logic;
using Game.Utility.Data;


namespace Game.Logic
{
	/// <summary>
	/// Scene event controller shared through the static Instanc, which Awake assigns. All arrays
	/// use slots from 1 upward, and slot 0 is never filled by the loaders. Flags such as
	/// DoingEvent, C_SSessioning, IsCanAskServerEvent and C_Interacting carry one event's progress
	/// between DoUpdate and the server reply handlers.
	/// </summary>
	public class CEventManage : MonoBehaviour
	{
		/// <summary>
		/// Name passed to Invoke/CancelInvoke/IsInvoking. It must stay equal to the
		/// DelayIntoCooperateEventFight method name, because Unity looks the method up by this
		/// string.
		/// </summary>
		const string	C_DelayIntoCooperateEventFight		= "DelayIntoCooperateEventFight";
		/// <summary>
		/// Delay in seconds before the scan request is sent after a cooperative fight victory.
		/// </summary>
		const float		C_DelayIntoCooperateEventFightTime	= 2f;

		//　Instace
		public static CEventManage		Instanc = null;

		/// <summary>
		/// The arrays below keep their length across scene loads, because FreeEvent(false) only
		/// destroys and nulls the elements from index 1 up. Index 0 is skipped by DelAry unless
		/// bDelZero is true.
		/// </summary>
		[SerializeField]
		public TRole[]	    NPCArray;//場景中Npc資料
		public TEvent[]	    NPCEventArray;//事件資料

		public TDoor[]		DoorArray;//場景中門資料

		public FC_TransScene[]	SceneInfoArray;//場景的傳送陣列

		public TResultGroup[]	RGroupArray;//事件結果集合
		public TMine[]			MineArray;//場景中礦資料

		public TFight[]			FightArray;//場景中戰鬥集合
		public TSurface[]		SurfaceArray;//介面

		public TGoods[] 		GoodsArray;//地圖上被採集的物品

		public TEvent[] 		LeadEveAry;//引導事件
		public TResultGroup[] 	LeadGroupAry;//引導事件組
		/// <summary>
		/// Maps a source event slot number to the packed index in NPCEventArray. NPC and door
		/// lookups read EventNo[j], then SceneEveInfoAry[EventNo[j]].EveAryIdx, then
		/// NPCEventArray[idx]. An EveAryIdx of 0 is treated as no event.
		/// </summary>
		public rd_ReSceneEveInfo[]  SceneEveInfoAry; // 事件檔中的事件組故事件是來自哪個場景檔

		//事件個數

		int		m_iNPCCount;

		/// <summary>
		/// The counts are written back by LoadEventFile only after every section has loaded.
		/// FreeEvent zeroes the NPC, door, mine, goods, scene-info, result-group and lead-event
		/// counts, but leaves EventCount, FightCount, SurfaceCount and LeadGroupCount as they were.
		/// </summary>
		ushort		m_wEventCount;

		ushort		m_wDoorCount;

		ushort		m_wSceneInfoCount;

		ushort		m_wRGroupCount;

		ushort		m_wMineCount;

		ushort		m_wFightCount;

		ushort		m_wSurfaceCount;

		ushort		m_wGoodsCount;

		ushort		m_wLeadEveCount;

		ushort		m_wLeadGroupCount;

		public int NPCCount
		{
			get { return m_iNPCCount;  }
			set { m_iNPCCount = value; }
		}

		public ushort EventCount
		{
			get { return m_wEventCount; }
			set { m_wEventCount = value; }
		}

		public ushort DoorCount
		{
			get { return m_wDoorCount; }
			set { m_wDoorCount = value; }
		}

		public ushort SceneInfoCount
		{
			get { return m_wSceneInfoCount; }
			set { m_wSceneInfoCount = value; }
		}

		public ushort RGroupCount
		{
			get { return m_wRGroupCount; }
			set { m_wRGroupCount = value; }
		}

		public ushort MineCount
		{
			get { return m_wMineCount; }
			set { m_wMineCount = value; }
		}

		public ushort FightCount
		{
			get { return m_wFightCount; }
			set { m_wFightCount = value; }
		}

		public ushort SurfaceCount
		{
			get { return m_wSurfaceCount; }
			set { m_wSurfaceCount = value; }
		}

		public ushort GoodsCount
		{
			get { return m_wGoodsCount; }
			set { m_wGoodsCount = value; }
		}

		public ushort LeadEveCount
		{
			get { return m_wLeadEveCount; }
			set { m_wLeadEveCount = value; }
		}

		public ushort LeadGroupCount
		{
			get { return m_wLeadGroupCount; }
			set { m_wLeadGroupCount = value; }
		}
		//

		public ushort 	NowRunningEve;//執行的事件檔號碼

		/// <summary>
		/// Index into NPCArray and NowScene.MapNpc of the NPC whose event is running. It is sent to
		/// the server as a word and reset to 0 by RevSerEndEvent and FreeEvent.
		/// </summary>
		public ushort	NPCMousedownNO;//觸發事件的Npc

		public ushort	NowWhoTalking;//現在正在說話的人, 0代表主角(動畫要用到)

		/// <summary>
		/// Map point that SetPlayerTalkGoal turns the player and followers toward. The talk and
		/// interface result handlers rebuild it for every result.
		/// </summary>
		public TPoint	NowTalkingPoint = new TPoint();

		int		FChgDoEveTrueCnt = 0;
		int		FChgDoEveFalseCnt = 0;
		bool	m_bIsDoingEvent;//正在做事件
		/// <summary>
		/// Besides storing the flag, the setter hides the player's GoFightNpc when an event ends
		/// (true to false) while a traffic vehicle is in use. On every real change it bumps a
		/// counter, and a change to true also closes the mission guide form. Assigning the current
		/// value does nothing.
		/// </summary>
		public bool		DoingEvent
		{
			get	{
				return m_bIsDoingEvent;
			}
			set
			{
				if( m_bIsDoingEvent && value == false )
				{
					Cplayer	player	= WL.InGamePlayer;
					if ( player != null && player.Traffic != null && player.Traffic.UseStatus == E_TrafficUse.Use && player.GoFightNpc != null )
					{
						player.GoFightNpc.Visible = false;
					}
				}

				if( m_bIsDoingEvent != value )
				{
					m_bIsDoingEvent = value;
					if( value ) 
					{
						FChgDoEveTrueCnt += 1;
						if (UIHandle.MissionGuideForm) UIHandle.MissionGuideForm.Disappear();
					}
					else 
					{
						FChgDoEveFalseCnt += 1;
					}
				}
			}
		}//正在做事件

		/// <summary>
		/// Set by the NPC_Style Trace result together with PursueIDx, which holds the NPC index
		/// taken from SingleResultInfo.Parameter.
		/// </summary>
		public bool PursueFlag = false;	//是否要追逐
		public int  PursueIDx = 0;		//要追逐的對象IDX

		public bool  BreakFlag = false;

		int		FChgSerCtrlTrueCnt = 0;
		int		FChgSerCtrlFalseCnt = 0;
		bool	m_bIsCanAskServerEvent;//Eve是否允許問server要求啟動事件
		/// <summary>
		/// Gate read by TheDeterminingEventCore: while it is true and nothing else is pending, the
		/// core sends one scan request and clears it. Most result handlers set it true to chain to
		/// the next server step. Talk results and M_Serface interfaces set it false, which holds
		/// the chain until a dialog callback.
		/// </summary>
		public bool		IsCanAskServerEvent
		{
			get	{
				return m_bIsCanAskServerEvent;
			}
			set
			{
				if (m_bIsCanAskServerEvent != value)
				{
					m_bIsCanAskServerEvent = value;
					if( value ) FChgSerCtrlTrueCnt += 1;
					else FChgSerCtrlFalseCnt += 1;
				}
			}
		}//Eve是否允許問server要求啟動事件

		bool 	mbSSessioning;	//正問server要求處理事件中
		/// <summary>
		/// True from the moment a request is sent until a reply handler clears it. While it is set,
		/// door scans, NPC bumps, RunEvent and new scan requests are all suppressed.
		/// </summary>
		public bool		C_SSessioning
		{
			get	{
				return mbSSessioning;
			}
			set
			{
				if( mbSSessioning!=value )
				{
					mbSSessioning = value;
				}
			}
		}

		/// <summary>
		/// Set by interface results and cleared by the interface button callbacks and
		/// RevSerEndEvent. While it is true the core sends no scan request.
		/// </summary>
		bool mbInteracting;	//與介面互動中

		public bool 	C_Interacting
		{
			get { return mbInteracting; }
			set { mbInteracting = value; }
		}

		/// <summary>
		/// Set by RevEveChangeScene. It stops ScanMeetDoor from firing again until RevSerEndEvent
		/// clears it.
		/// </summary>
		public bool 	C_MeetedDoor;				//遇到場景的傳送門了
		/// <summary>
		/// Two-stage hand-off. The core checks C_RunResultsGate before this flag, so a flag raised
		/// in one frame moves into the gate there and the results run on the next call.
		/// </summary>
		public bool				C_RevResultFlag;			//Server有傳回結果, Flag
		public bool				C_RunResultsGate;			//執行結果的Gat

		public int CdnNo;//目前正在執行事件的條件

		/// <summary>
		/// The core only asks the server for the next step while this is 0.
		/// </summary>
		public byte				C_Effect_Kind;				//目前執行事件的效果

		//遇到事件傳送門的元件號碼
		ushort		m_wClickDoorIndex = 0;

		/// <summary>
		/// Door the player currently stands in, so ScanMeetDoor sends one request per entry instead
		/// of one every scan. It returns to 0 once the player is outside all doors.
		/// </summary>
		ushort		FCurrDoorID = 0;//目前碰到的傳送門號碼

		/// <summary>
		/// Same role for NPC bumps: it holds the NPC index last triggered by contact, so standing
		/// next to the same NPC does not resend.
		/// </summary>
		ushort		m_wEnterEventMapIdx = 0;//當主角進入事件地點時觸發事件紀錄Npc索引

		/// <summary>
		/// Event NPCs still moving. C_MapNpcMoving is true while the list is non-empty, and its
		/// private setter can only clear the list.
		/// </summary>
		List<CNpcAction>	m_tMovingMapNpc = new List<CNpcAction>();
		public bool		C_MapNpcMoving
		{
			get{
				return m_tMovingMapNpc.Count > 0;
			}
			private set{
				if( false == value )
				{
					m_tMovingMapNpc.Clear();
				}
			}
		}		//場景Npc移動中

		public ushort	mwEnterEventMapIdx
		{
			get{ return m_wEnterEventMapIdx; }
			set{ m_wEnterEventMapIdx = value; }
		}

		/// <summary>
		/// Adds or removes cNpc so that its membership matches bAdd, and returns at once if it
		/// already does. On removal, an NPC whose ArriveEffectType is DestroyWhenArrive also has
		/// its GameObject destroyed.
		/// </summary>
		public void SignEventMovingMapNpc( CNpcAction cNpc , bool bAdd )
		{
			bool	bContain	= m_tMovingMapNpc.Contains(cNpc);
			if( bContain == bAdd )
			{
				return;
			}

			if( bContain )
			{
				m_tMovingMapNpc.Remove(cNpc);
				if( cNpc.ArriveEffectType == E_Npc_ArriveEffectType.DestroyWhenArrive && cNpc.gameObject )
				{
					g_Func.DestroyAndGC( cNpc.gameObject );
				}
			}
			else
			{
				m_tMovingMapNpc.Add(cNpc);
			}
		}

		TSurface	SurfaceMsg;

		/// <summary>
		/// Exists only during LoadEventFile and is destroyed once its data has been copied out.
		/// </summary>
		TRE_Scene	TempScene;				//存場景檔.evf的

		/// <summary>
		/// One shared instance, overwritten field by field by each RevNormalEventResult. Handlers
		/// may change it; for example, Hide/AppearEx clamp ResultValue in place.
		/// </summary>
		TSingleResultInfo	SingleResultInfo = new TSingleResultInfo();	//Server傳回的事件結果

		int		FInnRestNeedGold = 0;		//是否需要在旅館住宿休息 >0為休息需要花費, 0為免費, -1為不用休息

		bool		bIsLiving;
		public bool		IsLiving
		{
			get{ return bIsLiving; }
			set{ bIsLiving = value; }
		}	//是否真正的在生存狀態

		Game.Type.E_SleepState	e_SleepState;
		public Game.Type.E_SleepState		ESleepState
		{
			get{ return e_SleepState; }
			set{ e_SleepState = value; }
		}

		/// <summary>
		/// Time of the next allowed door scan. Field initialisation sets it to WL.RealTimeNow, so
		/// the first scan can run right away.
		/// </summary>
		DateTime 				FNextScanTime	= WL.RealTimeNow;
		
		/// <summary>
		/// The last instance to wake becomes Instanc, with a warning logged if one already existed.
		/// </summary>
		void Awake()
		{
			if (Instanc) WL.DebugLog.AddWarningLog("已經存在的CEventManage!");
			Instanc	= this;
		}

		/// <summary>
		/// Clears and drops the moving-NPC list, then FreeEvent(true) destroys every slot including
		/// index 0 and nulls the arrays.
		/// </summary>
		void OnDestroy()
		{
			if(m_tMovingMapNpc != null)m_tMovingMapNpc.Clear();m_tMovingMapNpc = null;
			FreeEvent(true);CGame.LeaveScreenPermentMsg(this);
		}

		/// <summary>
		/// Order matters. The core runs pending results first; then the door scan and NPC bump both
		/// return early once DoingEvent or C_SSessioning is set. A door hit in one frame therefore
		/// blocks any bump check in the same frame.
		/// </summary>
		public void DoUpdate()
		{
			//遇到不明身分武裝人士了沒
			TheDeterminingEventCore();

			//遇到傳送門了沒
			ScanMeetDoor();

			//遇到 Npc事件 了沒
			MapNpcBump();
		}

		/// <summary>
		/// Destroys each non-null element with g_Func.DestroyAndGC and nulls its slot. It starts at
		/// index 1 unless bDelZero is true. The array object itself is kept, so a later load can
		/// reuse it.
		/// </summary>
		void DelAry( CBaseClientObj[] aryObj , bool bDelZero )
		{
			if( null != aryObj )
			{
				int	iIdx	= (bDelZero?0:1);
				for( ; iIdx < aryObj.Length ; ++iIdx )
				{
					if( aryObj[iIdx] )
					{
						g_Func.DestroyAndGC( aryObj[iIdx] );
						aryObj[iIdx]	= null;
					}
				}
			}
		}

		/// <summary>
		/// With bDelZero false, element objects are destroyed but the arrays stay allocated for the
		/// next LoadEventFile. With true, the arrays are nulled, so the next load allocates fresh
		/// ones.
		/// </summary>
		public void FreeEvent( bool bDelZero = false )
		{
			CMW.Start( "CEventManage.FreeEvent" , E_MemWatchKind.OnFinalize );

			DelAry( NPCArray , bDelZero );
			DelAry( NPCEventArray , bDelZero );
			DelAry( DoorArray , bDelZero );
			// The transfer table and event-slot map hold plain objects. They are dropped rather
			// than destroyed and are reallocated on every load.
			SceneInfoArray = null;
			DelAry( RGroupArray , bDelZero );
			DelAry( MineArray , bDelZero );
			DelAry( FightArray , bDelZero );
			DelAry( SurfaceArray , bDelZero );
			DelAry( GoodsArray , bDelZero );
			DelAry( LeadEveAry , bDelZero );
			DelAry( LeadGroupAry , bDelZero );
			SceneEveInfoAry = null;

			if( true == bDelZero )
			{
				NPCArray            = null;
				NPCEventArray       = null;
				DoorArray           = null;
				RGroupArray         = null;
				MineArray           = null;
				FightArray          = null;
				SurfaceArray        = null;
				GoodsArray          = null;
				LeadEveAry			= null;
				LeadGroupAry		= null;
			
			}

			NPCCount				= 0;
			DoorCount				= 0;
			MineCount				= 0;
			GoodsCount				= 0;

			SceneInfoCount			= 0;
			RGroupCount				= 0;
			LeadEveCount			= 0;
			NPCMousedownNO			= 0;

			// Resetting NowRunningEve to 0 makes the early-return checks in LoadEvent and
			// LoadEventFile let the next load through.
			NowRunningEve			= 0; //場景相關事件//-----
			CMW.Stop();
		}

		/// <summary>
		/// Reloads the event file for the player's scene. It frees the old data, calls
		/// NowScene.DoBeforeLoadEvent, loads the chosen file, then calls DoAfterLoadEvent. It
		/// returns early without a player or a GameManager/DuplicationManager.
		/// </summary>
		public void LoadEvent()
		{
			Cplayer player = WL.InGamePlayer;
			if( !player )
			{
				return;
			}

			// Skips the reload when the loaded file number equals the scene number. When the file
			// number was remapped below, the two numbers differ and this check does not match.
			if( NowRunningEve==player.SceneNum )
			{
				return;
			}

			if( WL.GameManager == null )
			{
				return;
			}

			if( WL.GameManager.DuplicationManager == null )
			{
				return;
			}

			// Memory samples in MB, taken between steps and logged only when WL.LogMemoryMsg is
			// set. The calls with true force a garbage collection before measuring.
			long	MemUsed1		= System.GC.GetTotalMemory(false)/1024/1024;

			FreeEvent();

			long	MemUsed2		= System.GC.GetTotalMemory(true)/1024/1024;

			NowScene.DoBeforeLoadEvent( );

			long	MemUsed3		= System.GC.GetTotalMemory(false)/1024/1024;

			// NowRunningEve 還有用到 Before 而事件檔號碼是不一樣的而已
			{
				// Chooses the file number. A scene number that passes IsFurSysSceneNum uses 10000
				// on a normal floor, or the value IsFurSpecFloor returns when that is above 0. A
				// duplication scene is mapped through GetDmSceneToEveNo. Any other scene uses its
				// own number.
				ushort LoadEveId	= player.SceneNum;
				if( gGameRuleFunc.IsFurSysSceneNum( LoadEveId ) && gGameRuleFunc.IsFurNormalFloor( player.NowFloorIdx ) )
				{
					LoadEveId	= 10000;
				}
				else if( gGameRuleFunc.IsFurSysSceneNum( LoadEveId ) && gGameRuleFunc.IsFurSpecFloor( player.NowFloorIdx ) > 0 )
				{
					LoadEveId	= gGameRuleFunc.IsFurSpecFloor( player.NowFloorIdx );
				}
				else if( WL.GameManager.DuplicationManager.InDmSysScene( player.SceneNum ) )
				{//如果這場景是屬於玩家的動態場景的, 那就要轉成 擬似場景檔 的號碼.
					LoadEveId	= WL.GameManager.DuplicationManager.GetDmSceneToEveNo( player.SceneNum );
				}
				LoadEventFile( LoadEveId );
			}

			long	MemUsed4		= System.GC.GetTotalMemory(true)/1024/1024;

			NowScene.DoAfterLoadEvent( );

			long	MemUsed5		= System.GC.GetTotalMemory(true)/1024/1024;

			if( WL.LogMemoryMsg )
			WL.DebugLog.AddLog( "載事件檔["+player.SceneNum+"]記憶體變更狀態: 1="+MemUsed1+"MB, 2="+MemUsed2+"MB, 3="+MemUsed3+"MB, 4="+MemUsed4+"MB, 5="+MemUsed5+"MB" );
		}

		/// <summary>
		/// Copies one event file into the arrays. It returns quietly on number 0, on the file
		/// already loaded, or without EveData. Any exception is logged and swallowed, and in that
		/// case the counts are not committed.
		/// </summary>
		void LoadEventFile( ushort wTarEveNo )
		{
			try 
			{
				if( wTarEveNo==0 ) 
				{
					return;
				}

				if( NowRunningEve==wTarEveNo ) 
				{
					return;
				}

				if (DataMgrs.EveData == null) 
				{
					WL.DebugLog.AddWarningLog("EveDataManager不存在!");
					return;
				}

				CMW.Start( "CEventManage.LoadEventFile" , E_MemWatchKind.OnCreate );

				//配置場景配置空間--->事件集合-----------------
				if (NPCArray == null)
				{
					// Allocated only once, on first use. Each size is one more than the highest
					// slot the loops fill; for example, NPCs use slots 1 to 100 in a length of
					// 101, and goods use 1 to 255 in 256.
					NPCArray = new	TRole[101];
					NPCEventArray = new TEvent[101];
					DoorArray = new	TDoor[301];
					RGroupArray = new TResultGroup[151];
					MineArray = new TMine[31];
					FightArray = new TFight[101];
					SurfaceArray = new TSurface[51];
					GoodsArray	= new TGoods[256];
					LeadEveAry       = new TEvent[51];
					LeadGroupAry     = new TResultGroup[51];
				}
				// Recreated on every load, because FreeEvent nulls these two rather than emptying
				// them.
				SceneInfoArray = new FC_TransScene[301];

				SceneEveInfoAry = new rd_ReSceneEveInfo[101];

				// Working counts start from the current values, are replaced section by section,
				// and are written back together only after the whole file has been read.
				int LoadNpcCount		=	NPCCount;
				ushort LoadEventCount	=	EventCount;
				ushort LoadRGroupCount	=	RGroupCount;
				ushort LoadSceneInfoCnt	=	SceneInfoCount;
				ushort LoadDoorCount	=	DoorCount;
				ushort LoadMineCount	=	MineCount;
				ushort LoadFightCount	=	FightCount;
				ushort LoadSurfaceCnt	=	SurfaceCount;
				ushort LoadGoodsCount	=	GoodsCount;

				// Set before the lookup, so if FindOne fails this number still counts as loaded
				// and a repeated call returns early at the check above.
				NowRunningEve			=	wTarEveNo;
				TBk_EveMrgInfo	cEveMrgInfo;
				if( !DataMgrs.EveData.FindOne( wTarEveNo , out cEveMrgInfo) )
				{	//讀.eme的資料-------
					WL.DebugLog.AddWarningLog("Emg中找不到"+wTarEveNo.ToString()+".eve");
					return;
				}
				NowScene.GroundNo =	cEveMrgInfo.MapFileNo; //場景裡的Ground號碼
				// ReadEve takes the read offset by reference, starting from the position recorded
				// in the event index entry.
				int	LoadPos			=	cEveMrgInfo.position;

				if( EveUtilityFuncs.ReadEve( ref LoadPos , out TempScene) )
				{
					// DC_Num counts the filled source slots in each section, and each loop stops
					// once it reaches the section count. NPCs, goods, transfers, groups, events,
					// fights and lead data are packed by DC_Num; for example, source NPC slots 1
					// and 3 become NPCArray[1] and [2]. Doors, mines and surfaces keep the source
					// slot i.
					int  DC_Num	= 0;

					LoadNpcCount	= TempScene.NpcNum;
					if(LoadNpcCount>0)
					{
						for( int i = 1; i <= 100; i++)
						{
							if( null	== TempScene.NpcAry[i] )
							{
								continue;
							}
							++DC_Num;
							NPCArray[DC_Num]  =ScriptableObject.CreateInstance<TRole>();
							TRole		CurrRole = NPCArray[DC_Num];
							TRe_Npc		NewScTempScene = TempScene.NpcAry[i];

							EveUtilityFuncs.TransNewNpcToOld( NewScTempScene , CurrRole );;

							if(DC_Num>=LoadNpcCount) break;
						}
					}

					DC_Num			= 0;
					LoadGoodsCount	= TempScene.GoodsNum;
					if(LoadGoodsCount>0)
					{
						for( int i = 1; i <= 255; i++ )
						{
							if( null	== TempScene.GoodsAry[i] )
							{
								continue;
							}
							++DC_Num;
							GoodsArray[DC_Num] = ScriptableObject.CreateInstance<TGoods>();
							TGoods		CurrGoods2  = GoodsArray[DC_Num];
							TRE_Goods	NewScTempScene3 = TempScene.GoodsAry[i];

							// Convert.ToByte and ToUInt16 throw OverflowException for out-of-range
							// values. The outer catch then ends the load with the counts
							// unchanged.
							CurrGoods2.NO          = System.Convert.ToByte( NewScTempScene3.No );
							CurrGoods2.DBID        = System.Convert.ToUInt16(NewScTempScene3.ID);
							CurrGoods2.PosX        = (int)NewScTempScene3.Left;
							CurrGoods2.PosY        = (int)NewScTempScene3.Top;
							CurrGoods2.HideTime    =NewScTempScene3.RebornTime;                     
							CurrGoods2.BaseOffSetY = NewScTempScene3.BaseOffSetY;
							CurrGoods2.SignIcon    = NewScTempScene3.SignIcon;
							CurrGoods2.bEnableEve    = false;

							if(DC_Num>=LoadGoodsCount) break;
						}
					}

					DC_Num		= 0;
					LoadDoorCount	= TempScene.DoorNum;
					if(LoadDoorCount>0)
					{
						for( int i = 1; i <= 300; i++)
						{
							if( null	== TempScene.DoorAry[i] )
							{
								continue;
							}
							++DC_Num;
							// Doors keep their source slot number. That index is what ScanMeetDoor
							// and CheckAndSendTouchDoor send to the server.
							DoorArray[i] = ScriptableObject.CreateInstance<TDoor>();            
							TDoor		cCurrDoor	=DoorArray[i];
							TRE_Door	cNewScTempScene	= TempScene.DoorAry[i];

							cCurrDoor.NO   =cNewScTempScene.No;

							cCurrDoor.EventArrayNum = cNewScTempScene.EveNoNum;
							for( int j = 1; j <= cCurrDoor.EventArrayNum; j++ )
							{
								cCurrDoor.EventNo[j] = cNewScTempScene.EveNoAry[j];
							}

							// Converts 1-based grid cells to 20-unit map coordinates. For example,
							// Left 3 and Right 5 give X = 40 and width (2 + 1) * 20 = 60, covering
							// 40 up to but not including 100.
							cCurrDoor.DoorGridX        = ( cNewScTempScene.Left-1 )*20;
							cCurrDoor.DoorGridY        = ( cNewScTempScene.Top-1 )*20;
							cCurrDoor.DoorGridWidth    = ( Mathf.Abs(cNewScTempScene.Right-cNewScTempScene.Left)+1 )*20;
							cCurrDoor.DoorGridHeight   = ( Mathf.Abs(cNewScTempScene.Bottom-cNewScTempScene.Top)+1 )*20;

							// SignType 1, 2 and 3 map to ImgKind 0, 2 and 1; any other value
							// leaves ImgKind as it was.
							switch( cNewScTempScene.SignType )
							{
							case 1:   cCurrDoor.DoorImg.ImgKind = 0; break;
							case 2:   cCurrDoor.DoorImg.ImgKind = 2; break;
							case 3:   cCurrDoor.DoorImg.ImgKind = 1; break;
							}

							//...............初階段  做Info要用的
							cCurrDoor.DoorImg.PosX     = System.Convert.ToUInt16( cNewScTempScene.SignX + ( cNewScTempScene.Left-1 )*20 );
							// The sign position is the door's top-left corner in map units plus
							// SignX/SignY; for example, SignX 5 with Left 3 gives 45. A negative
							// sum makes ToUInt16 throw.
							cCurrDoor.DoorImg.PosY     = System.Convert.ToUInt16( cNewScTempScene.SignY + ( cNewScTempScene.Top-1 )*20 );
							//...............初階段


							cCurrDoor.DoorImg.PosX    -= cCurrDoor.DoorImg.DrawOffsetX;
							// The image draw offsets are applied after the base position:
							// subtracted on X and added on Y.
							cCurrDoor.DoorImg.PosY    += cCurrDoor.DoorImg.DrawOffsetY;

							cCurrDoor.SignIcon         = cNewScTempScene.SignIcon;

							if(DC_Num>=LoadDoorCount) break;
						}
					}

					DC_Num		= 0;
					LoadMineCount= TempScene.MineNum;
					if(LoadMineCount>0)
					{
						for( int i = 1; i <= 30; i++)
						{
							if( null	== TempScene.MineAry[i] )
							{
								continue;
							}
							++DC_Num;
							// Mines are stored at their source slot i, like doors.
							MineArray[i]	= ScriptableObject.CreateInstance<TMine>();
							TMine		cMineArray	= MineArray[i];
							TRE_Mine	cTempSceneMineAry	= TempScene.MineAry[i];

							cMineArray.NO      = cTempSceneMineAry.No;
							cMineArray.EventArrayNum     = cTempSceneMineAry.EveNoNum;
							if( cMineArray.EventArrayNum>0 )
							{
								for ( int j = 1; j <= cMineArray.EventArrayNum; j++ )
								{
									cMineArray.EventNo[j] = cTempSceneMineAry.EveNoAry[j];
								}
							}

							//..............礦顏色存放的時候(大的在上面)
							cMineArray.SizeKind        = System.Convert.ToByte(cTempSceneMineAry.MineSize_Type-1);
							cMineArray.OccurPercent    = cTempSceneMineAry.OccurPercent;
							//..............礦顏色存放的時候(大的在上面)

							cMineArray.DoorGridX       = ( cTempSceneMineAry.Left-1 )*20;
							cMineArray.DoorGridY       = ( cTempSceneMineAry.Top-1 )*20;
							cMineArray.DoorGridWidth   = ( Mathf.Abs(cTempSceneMineAry.Right-cTempSceneMineAry.Left)+1 )*20;
							cMineArray.DoorGridHeight  = ( Mathf.Abs(cTempSceneMineAry.Bottom-cTempSceneMineAry.Top)+1 )*20;
							cMineArray.SignIcon = cTempSceneMineAry.SignIcon;
							if(DC_Num>=LoadMineCount) break;
						}
					}

					DC_Num		= 0;
					LoadSurfaceCnt	= TempScene.ItrMng.ItrNum;
					if(LoadSurfaceCnt>0)
					{
						for(int i = 1; i <= 50; i++)
						{
							if( null	== TempScene.ItrMng.ItrAry[i] )
							{
								continue;
							}
							++DC_Num;
							// Surfaces are stored at their source slot, which is the index
							// RunResult_case_Surface reads through ResultMeanNo.
							SurfaceArray[i]= ScriptableObject.CreateInstance<TSurface>();
							TSurface					cSurArray = SurfaceArray[i];
							TInteract					cItrAry   = TempScene.ItrMng.ItrAry[i];

							cSurArray.SurfaceNO			=cItrAry.No;

							// FormKind 1, 2 and 3 become ListActMode 0, 1 and 3; other kinds leave
							// the default.
							switch( cItrAry.FormKind )
							{
							case 1:
								cSurArray.ListActMode	=0;
								break;
							case 2:
								cSurArray.ListActMode	=1;
								break;
							case 3:
								cSurArray.ListActMode	=3;
								break;
							}


							cSurArray.LinkNum	= cItrAry.LinkNum;
							cSurArray.SentenceNum		= cItrAry.SubItemNum;
							// Copies each sentence. Sentences of Kind 3 are counted in
							// ListItemNum, and the first one's position is kept in ListHeadPos;
							// for example, kinds [1, 3, 3] give head 2 and count 2.
							if(cSurArray.SentenceNum>0) 
							{
								for (int j = 1; j <= cSurArray.SentenceNum; j++) 
								{
									cSurArray.Sentence[j]  = new TSection(cItrAry.SubItemAry[j]);
									if (cItrAry.SubItemAry[j].Kind == 3) 
									{
										if(cSurArray.ListItemNum==0)
										{
											cSurArray.ListHeadPos = System.Convert.ToByte(j);
										}
										cSurArray.ListItemNum	+= 1;
									}
								}
							}
							if(DC_Num>=LoadSurfaceCnt) break;
						}
					}

					DC_Num		= 0;
					LoadSceneInfoCnt= TempScene.CvyMng.CvyNum;
					if(LoadSceneInfoCnt>0)
					{
						for(int i = 1; i <= 300; i++)
						{
							if( null	== TempScene.CvyMng.CvyAry[i] )
							{
								continue;
							}
							++DC_Num;
							// Transfer entries are packed from 1 and built from the source
							// records.
							SceneInfoArray[DC_Num] = new FC_TransScene( TempScene.CvyMng.CvyAry[i] );

							if(DC_Num>=LoadSceneInfoCnt) break;
						}
					}

					DC_Num		= 0;
					LoadRGroupCount= TempScene.GroupMng.GrpNum;
					// This loop is bounded by GrpNum instead of a fixed cap, and a result-group
					// object is created only when its packed slot is empty.
					for(int c = 1; c<=LoadRGroupCount; c++)
					{
						if( null	== TempScene.GroupMng.GrpAry[c] )
						{
							continue;
						}
						++DC_Num;
						TGroup		cTempGroup	= TempScene.GroupMng.GrpAry[c];

						if( null==RGroupArray[DC_Num] )
						{
							RGroupArray[DC_Num]= ScriptableObject.CreateInstance<TResultGroup>();
						}
						TResultGroup		cRGroupArray	= RGroupArray[DC_Num];

						cRGroupArray.EventNO      = cTempGroup.EveNo;
						cRGroupArray.ConditionNo  = cTempGroup.CdnNo;
						cRGroupArray.UseMode      = cTempGroup.Group_Mode;
						// Member number and probability are copied for members 1 through
						// MemberNum.
						cRGroupArray.MemberNum    = System.Convert.ToByte( cTempGroup.GroupItemNum );

						if( cRGroupArray.MemberNum > 0)
						{
							for( int i = 1; i <= cRGroupArray.MemberNum; i++ )
							{
								cRGroupArray.MemberNo[i]           = System.Convert.ToByte( cTempGroup.GroupItemAry[i].No );
								cRGroupArray.ProbabilityRate[i]    = cTempGroup.GroupItemAry[i].Percent;
							}
						}
						if(DC_Num>=LoadRGroupCount) break;
					}

					DC_Num		= 0;
					LoadEventCount= TempScene.EveNum;
					if(LoadEventCount>0)
					{
						for(int i=1; i<=100; i++)
						{
							if( null	== TempScene.EveAry[i] )
							{
								continue;
							}
							++DC_Num;
							// Events are packed, and SceneEveInfoAry[i] records the packed index
							// for source slot i. For example, filled slots 2 and 5 give
							// SceneEveInfoAry[2].EveAryIdx = 1 and SceneEveInfoAry[5].EveAryIdx =
							// 2. Unfilled slots stay null.
							NPCEventArray[DC_Num] = ScriptableObject.CreateInstance<TEvent>();

							TEvent		cCurrEvent2	= NPCEventArray[DC_Num];
							TEveData	cNewScTempScene = TempScene.EveAry[i];

							//建立scene暫存檔事件組最終編號對應到場景個別檔的事件組編號
							rd_ReSceneEveInfo xReSceneEve = new rd_ReSceneEveInfo();
							xReSceneEve.EveAryIdx = System.Convert.ToByte( DC_Num );
							SceneEveInfoAry[i]    = xReSceneEve;

							EveUtilityFuncs.TransNewEveToOld( cNewScTempScene , cCurrEvent2 );

							if(DC_Num>=LoadEventCount) break;
						}
					}

					DC_Num		= 0;
					LoadFightCount	= TempScene.BattleMng.BattleNum;
					if(LoadFightCount>0)
					{
						for(int i=1; i<=100; i++)
						{
							if( null	== TempScene.BattleMng.BattleAry[i] )
							{
								continue;
							}
							++DC_Num;
							// Each fight is marked FightType 1 and LinkToResult true, with its
							// music and join flag copied from the source.
							FightArray[DC_Num] = ScriptableObject.CreateInstance<TFight>();

							TFight		cCurrFightArray2	= FightArray[DC_Num];
							TBattle		cTempScenetBattAry	= TempScene.BattleMng.BattleAry[i];

							cCurrFightArray2.FightNO        = cTempScenetBattAry.No;
							cCurrFightArray2.LinkToResult   = true;
							cCurrFightArray2.BKMusic        = cTempScenetBattAry.MusicType;
							cCurrFightArray2.bCantJoin      = cTempScenetBattAry.bCantJoin;


							cCurrFightArray2.FightType      = 1;

							//左邊的戰鬥人員(sql)
							cCurrFightArray2.EnemyArrayNum  = cTempScenetBattAry.LeftMemberNum;

							// Row 1 of MemberAry fills the left side and row 2 fills the right
							// side. Each enemy gets AI 1 and NO equal to its 1-based position.
							if(cCurrFightArray2.EnemyArrayNum>0)
							{
								for( int j = 1; j <= cCurrFightArray2.EnemyArrayNum; j++ )
								{
									cCurrFightArray2.EnemyArray[j] = ScriptableObject.CreateInstance<TEnemy>();

									cCurrFightArray2.EnemyArray[j].AI            = 1;
									cCurrFightArray2.EnemyArray[j].NO            = System.Convert.ToByte( j );
									cCurrFightArray2.EnemyArray[j].LocationPos   = cTempScenetBattAry.MemberAry[1,j].Idx;
									cCurrFightArray2.EnemyArray[j].NPCID         = cTempScenetBattAry.MemberAry[1,j].ID;
								}
							}

							//右邊的戰鬥人員(sql)
							cCurrFightArray2.EnemyRightArrayNum = cTempScenetBattAry.RightMemberNum;
							if(cCurrFightArray2.EnemyRightArrayNum>0)
							{
								for( int j = 1; j <= cCurrFightArray2.EnemyRightArrayNum; j++ )
								{
									cCurrFightArray2.EnemyRightArray[j] = ScriptableObject.CreateInstance<TEnemy>();

									cCurrFightArray2.EnemyRightArray[j].AI            = 1;
									cCurrFightArray2.EnemyRightArray[j].NO            = System.Convert.ToByte( j );
									cCurrFightArray2.EnemyRightArray[j].LocationPos   = cTempScenetBattAry.MemberAry[2,j].Idx;
									cCurrFightArray2.EnemyRightArray[j].NPCID         = cTempScenetBattAry.MemberAry[2,j].ID;
								}
							}
							if(DC_Num>=LoadFightCount) break;
						}
					}

					DC_Num=0;
					// Lead counts are written straight to the properties, not staged like the
					// other counts, so they change even if a later step throws.
					LeadEveCount= TempScene.LeadEveNum;
					if (LeadEveCount > 0)
					{
						for(int i = 1; i <= LeadEveCount; i++)
						{
							if( null	== TempScene.LeadEveAry[i] )
							{
								continue;
							}
							++DC_Num;
							LeadEveAry[DC_Num] = ScriptableObject.CreateInstance<TEvent>();

							TEvent		cCurrEvent	= LeadEveAry[DC_Num];
							TEveData	cNewScTempScene = TempScene.LeadEveAry[i];

							EveUtilityFuncs.TransNewEveToOld(cNewScTempScene, cCurrEvent);

							if(DC_Num>=LeadEveCount) break;
						}
					}
	
					DC_Num		= 0;
					// Lead groups use the same copy rules as result groups, bounded by GrpNum.
					LeadGroupCount			= TempScene.LeadGroupMng.GrpNum;
					for(int i = 1; i<=LeadGroupCount; i++)
					{
						if( null	== TempScene.LeadGroupMng.GrpAry[i] )
						{
							continue;
						}
						++DC_Num;
						TGroup cTempNpcGroup = TempScene.LeadGroupMng.GrpAry[i];

						if(LeadGroupAry[DC_Num] == null)
						{
							LeadGroupAry[DC_Num]=ScriptableObject.CreateInstance<TResultGroup>();
						}
						TResultGroup		cLeadGroupArray	= LeadGroupAry[DC_Num];

						cLeadGroupArray.EventNO			= cTempNpcGroup.EveNo;
						cLeadGroupArray.ConditionNo		= cTempNpcGroup.CdnNo;
						cLeadGroupArray.UseMode			= cTempNpcGroup.Group_Mode;
						cLeadGroupArray.MemberNum		= System.Convert.ToByte( cTempNpcGroup.GroupItemNum );

						if(cLeadGroupArray.MemberNum>0)
						{
							for(int j = 1; j <= cLeadGroupArray.MemberNum; j++)
							{
								cLeadGroupArray.MemberNo[j]        = System.Convert.ToByte(cTempNpcGroup.GroupItemAry[j].No);
								cLeadGroupArray.ProbabilityRate[j] = cTempNpcGroup.GroupItemAry[j].Percent;
							}
						}

						if(DC_Num>=LeadGroupCount) break;
					}

					// Commit point: the counts change only after every section has loaded without
					// an exception.
					NPCCount            = LoadNpcCount;
					EventCount          = LoadEventCount;
					RGroupCount         = LoadRGroupCount;
					SceneInfoCount			= LoadSceneInfoCnt;
					DoorCount				= LoadDoorCount;
					MineCount			= LoadMineCount;
					FightCount          = LoadFightCount;
					SurfaceCount		= LoadSurfaceCnt;
					GoodsCount			= LoadGoodsCount;
				}
				else
				{
					// When ReadEve fails, the parsed scene is destroyed and the counts keep their
					// earlier values.
					WL.DebugLog.AddWarningLog("Open EveMrg Error!!");
					g_Func.DestroyAndGC( TempScene );
					TempScene = null;
					return;
				}

				// The parsed file is no longer needed after copying and is destroyed here.
				if( null != TempScene )
				{
					g_Func.DestroyAndGC( TempScene );
					TempScene = null;
				}

				if( WL.LogDataLoad )
				WL.DebugLog.AddLog("載入場景"+wTarEveNo.ToString()+"資料成功! 共計: Npc:"+NPCCount.ToString()+" Eve:"+EventCount.ToString()+" RGroup"+RGroupCount.ToString()+" SceneInfo:"+SceneInfoCount.ToString()
					+" Door:"+DoorCount.ToString()+" Mine:"+MineCount.ToString()+" Fight:"+FightCount.ToString()+" Surface:"+SurfaceCount.ToString()+" Goods"+GoodsCount.ToString());

				CMW.Stop();
			}
			catch ( Exception ex )
			{
				WL.DebugLog.AddErrLog( this , ex );
			}


		}


		//遇到不明身分武裝人士了沒
		void TheDeterminingEventCore()
		{
			// Runs only in GameScene or InHouse and pauses while a movie plays. It also waits for
			// moving event NPCs before asking the server.
			if( WL.GameManager.CurrGameStatus.SceneStatus != E_GameScene.GameScene )
			{
				if(WL.GameManager.CurrGameStatus.SceneStatus != E_GameScene.InHouse)
				{
					return;
				}
			}
			if (WL.GameManager.MovieDataMgr.IsMoviePlaying)
			{
				return;
			}
			//移動中
			if( IsCanAskServerEvent && C_MapNpcMoving )
			{
				return;
			}
			//事件可以使用並且沒有連線詢問中 沒有介面互動中
			//也沒有效果在使用中
			if( IsCanAskServerEvent && !C_SSessioning && !C_Interacting && C_Effect_Kind==0 )
			{
				IsCanAskServerEvent	= false;
				C_SSessioning			= true;
				if( WL.InGamePlayer.mbCooperateEventFightVictory )
				{
					WL.InGamePlayer.mbCooperateEventFightVictory = false;
					if (IsInvoking(C_DelayIntoCooperateEventFight))
					{
						CancelInvoke(C_DelayIntoCooperateEventFight);
					}
					Invoke(C_DelayIntoCooperateEventFight, C_DelayIntoCooperateEventFightTime);
				}
				else
				{
					WL.GameManager.FConnect.SedMessage( (byte)CMDActive.Active, (byte)ActiveAction.EveScanTheDetermining
					, "" );
				}
			}

			// Runs results staged on the previous call, then stages any result flagged since. This
			// gives one call of delay between C_RevResultFlag and Inter_RunResults.
			if( C_RunResultsGate )
			{
				C_RunResultsGate	= false;
				Inter_RunResults();
			}

			if( C_RevResultFlag )
			{
				C_RevResultFlag	= false;
				C_RunResultsGate	= true;
			}
		}

		//遇到傳送門了沒
		void ScanMeetDoor()
		{
			// Hit-tests the player against door rectangles. It is skipped outside the game, while
			// a scene is being prepared or loading, with no event file, while a door change is
			// pending, during an event, session or fight, and while a clicked door is active.
			if( !WL.IsInGame )
			{
				return;
			}

			if( !WL.GameManager )
			{
				return;
			}
			
			if( WL.GameManager.IsPreparingNextScene )
			{
				return;
			}

			if( NowRunningEve<=0 )
			{
				return;
			}

			//200毫秒掃一次就夠快了
			if( WL.RealTimeNow <= FNextScanTime )
			{
				return;
			}
			// Throttles the scan to once every 200 ms of real time.
			FNextScanTime	= WL.RealTimeNow.AddMilliseconds( 200 );

			if( Application.isLoadingLevel )
			{
				return;
			}

			if( C_MeetedDoor )
			{
				return;
			}

			if( DoingEvent || C_SSessioning || WL.IsFighting) 
			{
				return;
			}

			//場景裏沒有傳送門
			if( DoorArray ==null )
				return;
			if( DoorArray.Length <=0 )
				return;
			//已經觸發中的
			if( m_wClickDoorIndex > 0 )
			{
				return;
			}

			Cplayer cPlayer	= WL.InGamePlayer;
			if( !cPlayer )
			{
				return;
			}
			if( !cPlayer.UseTraOrg && cPlayer.byTraOrgIdx!=0 )
			{
				return;
			}

			//判斷被碰到的傳送點
			bool	bMeedEve	= false;
			// Door rectangles use a half-open test with the player's MapY negated. For a door with
			// X = 40 and width 60, MapX 40 to 99.9 hits and 100 misses. The door the player is
			// already in is skipped; the first other door sets DoingEvent, sends its index as
			// TouchDoorOrEvent and starts a session.
			for( ushort iTempDoorNo = 1; DoorCount > 0 && iTempDoorNo < DoorArray.Length; iTempDoorNo++ )
			{
				if( DoorArray[iTempDoorNo]==null)
				{
					continue;
				}
				if( DoorArray[iTempDoorNo].DoorGridX <= cPlayer.MapX && DoorArray[iTempDoorNo].DoorGridWidth+DoorArray[iTempDoorNo].DoorGridX > cPlayer.MapX 
				  && DoorArray[iTempDoorNo].DoorGridY <= -cPlayer.MapY && DoorArray[iTempDoorNo].DoorGridHeight+DoorArray[iTempDoorNo].DoorGridY > -cPlayer.MapY ) 
				{
					bMeedEve		= true;

					if( iTempDoorNo == FCurrDoorID )
					{
						continue;
					}
					DoingEvent = true;
					FCurrDoorID	= iTempDoorNo;

					WL.GameManager.FConnect.SedMessage( (byte)CMDActive.Active, (byte)ActiveAction.TouchDoorOrEvent, CBaseConnect.WordToChar((ushort)iTempDoorNo) );
					C_SSessioning = true;
					break;
				}
			}
			// Once the player is outside every door, re-entering any door triggers it again.
			if( !bMeedEve )
			{
				FCurrDoorID	= 0;
			}
		}

		//遇到 Npc事件 了沒
		void MapNpcBump()
		{
			// Checks every map NPC against the player and sends MeetRolePoint for the first NPC
			// within 40 units on both axes that has an OnStrokeObject event. NPCs that are hidden,
			// timed-hidden, have no events, or have both trace radii non-zero are skipped.
			TMapNpc		cCurrentNpcAction	= null;
			int			iBumpEveX			= 0;
			int			iBumpEveY			= 0;
			byte		byEveryIdx			= 0;
			bool		bClearNpcTrigEveIdx	= true;

			Cplayer cPlayer = WL.InGamePlayer;
			if ( cPlayer == null)
			{
				return;	// 沒有主角 不檢查
			}

			if ( !cPlayer.UseTraOrg && cPlayer.byTraOrgIdx!=0 )
			{
				return;
			}
			
			if( DoingEvent || C_SSessioning || WL.IsFighting ) 
			{
				return;
			}

			for( int i = 1; i <= NPCCount; i++ )
			{
				cCurrentNpcAction = NowScene.MapNpc(i);
				if( null==cCurrentNpcAction )
				{
					continue;
				}

				//正在切場景而被移除不顯示的
				if( cCurrentNpcAction.ShowStatus == E_ShowState.TimeHide )
				{
					continue;
				}
				if( cCurrentNpcAction.ShowStatus == E_ShowState.Hide )
				{
					continue;
				}
				if( NPCArray[i].SVerTraceInfo.NPCTraceRadiusW!=0 
					&& NPCArray[i].SVerTraceInfo.NPCTraceRadiusH!=0 )
				{
					continue;
				}

				if( NPCArray[i].EventArrayNum <= 0 )
				{
					continue;
				}

				// Distance on each axis, comparing the NPC's MapY with the negated player MapY.
				// For example, an NPC at (100, 200) and a player at MapX 130, MapY -230 give 30
				// and 30, which is inside; 41 on either axis is outside.
				iBumpEveX  = cCurrentNpcAction.MapX - (int)cPlayer.MapX;
				iBumpEveY  = cCurrentNpcAction.MapY - (int)(-cPlayer.MapY);
				iBumpEveX  = (iBumpEveX > 0)?iBumpEveX:-iBumpEveX;
				iBumpEveY  = (iBumpEveY > 0)?iBumpEveY:-iBumpEveY;
				if( iBumpEveX <= 40 && iBumpEveY <= 40 )
				{
					for( int j = 1; j <= NPCArray[i].EventArrayNum; j++ )
					{
						// Follows the event-slot map. Only events flagged OnStrokeObject start a
						// bump, and an EveAryIdx of 0 is skipped.
						byEveryIdx = SceneEveInfoAry[NPCArray[i].EventNo[j]].EveAryIdx;
						if( byEveryIdx > 0 && (true == NPCEventArray[byEveryIdx].EventWhenHappen.OnStrokeObject) )
						{
							// Still touching the NPC that already fired: keep the mark and stop
							// checking this NPC's events, but go on to the next NPC.
							if( mwEnterEventMapIdx == i )
							{//還是在先前觸發的目標身上啊
								bClearNpcTrigEveIdx	= false;
								break;
							}

							mwEnterEventMapIdx	= (ushort)i;

							NPCMousedownNO = mwEnterEventMapIdx;

							DoingEvent = true;
							if( null!=cPlayer.Role && !cPlayer.Arrive )
							{
								cPlayer.Role.StopMove();
							}

							WL.GameManager.FConnect.SedMessage( (byte)CMDActive.Active, (byte)ActiveAction.MeetRolePoint
							, CBaseConnect.WordToChar(NPCMousedownNO) );

							C_SSessioning  = true;

							bClearNpcTrigEveIdx	= false;
							return;
						}
					}
				}
			}

			// Nobody qualified this pass, so the next contact with the same NPC fires again.
			if( bClearNpcTrigEveIdx && mwEnterEventMapIdx>0 )
			{//沒人碰到了
				mwEnterEventMapIdx	= 0;
			}
		}
		
		//找出點到的元件門號碼
		int			GetMatchDoorIndex( Vector2 v2MouseUpPos )
		{
			// Returns the index of the first door whose rectangle holds the clicked point (y
			// negated, same half-open test as ScanMeetDoor), or 0 when none does.
			int	iTempDoorNo	= 0;
			//場景裏沒有傳送門
			if( DoorArray ==null )
				return iTempDoorNo;
			if( DoorArray.Length <=0 )
				return iTempDoorNo;
			//判斷被碰到的傳送點
			for( ushort i = 1; DoorCount > 0 && i < DoorArray.Length; i++ )
			{
				if( DoorArray[i]==null)
				{
					continue;
				}
				if( DoorArray[i].DoorGridX <= v2MouseUpPos.x && DoorArray[i].DoorGridWidth+DoorArray[i].DoorGridX > v2MouseUpPos.x 
				  && DoorArray[i].DoorGridY <= -v2MouseUpPos.y && DoorArray[i].DoorGridHeight+DoorArray[i].DoorGridY > -v2MouseUpPos.y)
				{
					iTempDoorNo = i;
					break;
				}
			}
			return iTempDoorNo;
		}
		
		//送判斷點到的元件間其否能觸發元件 回傳值為是否接要傳送給 server 
		bool		IsClickDoor(Vector2 v2MouseUpPos,out int iDoorIdx)
		{
			// A click counts only on a door that has at least one event flagged OnClickObject.
			// Otherwise iDoorIdx is reset to 0 and false is returned.
			bool bClickDoors=false;
			bool bMeedEve=false;
			int iTmpDoorNo=0;
			byte byEveryIdx	= 0;
			iDoorIdx = GetMatchDoorIndex( v2MouseUpPos );
			if( iDoorIdx <=0)
				return bClickDoors;
			TDoor		cCurrDoor = DoorArray[iDoorIdx];
			for( int j = 1; j <= cCurrDoor.EventArrayNum; j++ )
			{
				iTmpDoorNo= cCurrDoor.EventNo[j];
				byEveryIdx = SceneEveInfoAry[iTmpDoorNo].EveAryIdx;
				if( byEveryIdx > 0 && (true == NPCEventArray[byEveryIdx].EventWhenHappen.OnClickObject) )
				{
					bMeedEve = true;
					break;
				}
			}
			if(!bMeedEve)
			{
				iDoorIdx =0;
				return bClickDoors;
			}		
				
			bClickDoors = true;
			return bClickDoors;
		}
		
		//送點到的元件間其否能觸發元件 回傳值為是否接要傳送給 server 
		bool		CheckAndSendTouchDoor(Vector2 v2MouseUpPos,byte byEventHappenKind)
		{
			// Only the click kind is handled. A click on a door too far from the player clears the
			// stored index and still returns true without sending. A valid click stores the door
			// index, which blocks ScanMeetDoor while it is above 0, then sends the request and
			// starts a session.
			bool			bClickDoors=false;
			int iDoorIdx=0;

			Cplayer player = WL.InGamePlayer;
			if ( player == null)
			{
				return bClickDoors;
			}

			if ( !player.UseTraOrg && player.byTraOrgIdx != 0 )
			{
				return bClickDoors;
			}

			if( byEventHappenKind == ( byte ) N_ServerEvent.EG_Click_Event )
			{
				if ( !IsClickDoor( v2MouseUpPos , out iDoorIdx ) )
				{
					m_wClickDoorIndex = 0;	// 沒點到元件 清觸發元件索引
					return bClickDoors;
				}

				//如果離玩家太遠
				if( gGameRuleFunc.CheckPosIsFar( new Vector2( v2MouseUpPos.x , v2MouseUpPos.y ) , new Vector2( player.MapX , player.MapY ) ) )
				{
					m_wClickDoorIndex = 0;	// 清觸發元件索引
					bClickDoors = true;
					return bClickDoors;
				}

				DoingEvent = true;
				m_wClickDoorIndex = (ushort)iDoorIdx;	// 存目前觸發元件索引 清玩家離開後 有作用

				bClickDoors = true;


				WL.GameManager.FConnect.SedMessage( (byte)CMDActive.Active, byEventHappenKind, CBaseConnect.WordToChar(m_wClickDoorIndex) );

				C_SSessioning = true;
			}
			return bClickDoors;
		}

		/// <summary>
		/// Restores the triggering NPC after an event. It ends its event and movement, and turns it
		/// back to BeginningDirection only once it has arrived, so a moving NPC is not turned.
		/// Out-of-range indexes return quietly.
		/// </summary>
		void ChangeBackNpcDirection()
		{
			try 
			{
				if( null==NPCArray )
				{
					return;
				}

				if( NPCMousedownNO<=0 || NPCMousedownNO>=NPCArray.Length || NPCArray[NPCMousedownNO]==null )
				{
					return;
				}

				TMapNpc	NPCSElection	= NowScene.MapNpc((ushort)NPCMousedownNO);
				if( NPCSElection==null ) 
				{
					return;
				}
				NPCSElection.EndEve();
				NPCSElection.DistopMove();

				if( NPCSElection.CurrentShowObj == null || NPCSElection.CurrentShowObj.IsArrive == true )
				{//Npc已到達定點才轉回原本方向, 避免移動中轉向
					NPCSElection.SetShowDirection( NPCArray[NPCMousedownNO].BeginningDirection );
				}
			}
			catch ( Exception ex ) 
			{
				WL.DebugLog.AddErrLog( this , ex );
			}
		}

		/// <summary>
		/// Stands the player and up to four followers and faces them toward NowTalkingPoint. When
		/// bNpcChangeDir is set and NowWhoTalking is above 0, the talking NPC (unless it is an FNpc
		/// kind) stands and faces the player.
		/// </summary>
		public void SetPlayerTalkGoal( bool bNpcChangeDir = true )
		{
			Cplayer player = WL.InGamePlayer;
			if ( player == null || player.Role == null)
			{
				return;
			}

			player.Role.SetPose( E_Pose.Stand );
			player.Direction2( NowTalkingPoint.x , NowTalkingPoint.y );
			for ( byte i = 1; i <= 4; i ++ )
			{
				CFollowNpc cFollower = player.GetFollowNpc( i );
				if ( cFollower != null && cFollower.CurrentShowObj != null )
				{
					cFollower.CurrentShowObj.SetPose( E_Pose.Stand );
					cFollower.SetShowDirection2( ( float ) NowTalkingPoint.x , (float)NowTalkingPoint.y );
				}
			}
			if(bNpcChangeDir && NowWhoTalking > 0)
			{
				TMapNpc cActionNpc = NowScene.MapNpc((ushort)NowWhoTalking);
				if ( cActionNpc != null && cActionNpc.DBKind != (byte)Game.Type.NpcKind.FNpc )
				{
					cActionNpc.Pose_Kind = E_Pose.Stand;
					cActionNpc.SetShowDirection2( player.MapX , player.MapY );
				}
			}
		}

		//---------------------------------------------
		//MAIN執行點
		public void RunEvent( int iTrigNpcIdx )
		{
			// Main entry for starting or resuming an event. Stalls, fishing, auto-gather on
			// another target, vehicles and an open puzzle form refuse with a message. If a result
			// is already waiting, it returns. If an event is open and idle, it just sets
			// IsCanAskServerEvent so the core asks for the next step, which is how dialog
			// callbacks resume a chain.
			try 
			{
				Cplayer player = WL.InGamePlayer;
				if (player == null) return;// 沒有主角 不檢查

				if (player.isVender || player.isStallPet || player.isStallUtensil)
				{
					UIHandle.AC_shortMsgForm.showMsg("摆摊中,取消操作");
					return;
				}

				if (player.isDoFishing)
				{
					UIHandle.AC_shortMsgForm.showMsg("正在钓鱼中，取消动作");
					return;
				}

				if (player.isAutoGather && iTrigNpcIdx > 0 && iTrigNpcIdx != player.AutoGatherIdx)
				{
					UIHandle.AC_shortMsgForm.showMsg("自动采集中，取消动作");
					return;
				}

				if (player.byTraOrgIdx != 0)
				{
					UIHandle.AC_shortMsgForm.showMsg("请先离开大型交通工具");
					return;
				}

				//兌換對戰獎杯時不觸發其他事件
				if (UIHandle.ConundrumGameForm != null)
					if (UIHandle.ConundrumGameForm.GetVisible() == true)
						return;

				// 有事件要先執行
				if( IsCanAskServerEvent )
				{
					return;
				}

				if( DoingEvent && !WL.IsFighting && !C_SSessioning ) 
				{
					IsCanAskServerEvent = true;
					return;
				}

				if( C_SSessioning ) 
				{
					return;
				}

				if( WL.IsFighting ) 
				{
					return;
				}

				//參數異常
				if( (iTrigNpcIdx <= 0 || iTrigNpcIdx >= NPCArray.Length) )
				{
					return;
				}

				// Starts a new event only for an existing NPC that has at least one event.
				if( null==NPCArray[ (ushort)iTrigNpcIdx ] || NPCArray[ (ushort)iTrigNpcIdx ].EventArrayNum <= 0 )
				{
					return;
				}

				// Records the NPC, stops the player, sends TouchDialog with the NPC index, and
				// waits for the reply.
				NPCMousedownNO = (ushort)iTrigNpcIdx;

				DoingEvent= true;
				if( null!=player.Role && !player.Arrive )
				{
					player.Role.StopMove();
				}

				WL.GameManager.FConnect.SedMessage( (byte)CMDActive.Active, (byte)ActiveAction.TouchDialog
					, CBaseConnect.WordToChar(NPCMousedownNO) );

				C_SSessioning= true;
			} 
			catch(Exception ex) 
			{
				WL.DebugLog.AddErrLog( this , ex );
			}
		}

		/// <summary>
		/// Parameterless form passed to talk dialogs as their callback. It reuses NPCMousedownNO,
		/// so closing a dialog resumes the current event.
		/// </summary>
		public void RunEvent()
		{
			RunEvent( (int)NPCMousedownNO );
		}

		/// <summary>
		/// Marks the event as running and dispatches on ResultType; unknown types do nothing. The
		/// player is stopped after every handler. If a handler throws, IsCanAskServerEvent is set
		/// so the chain does not stall.
		/// </summary>
		void Inter_RunResults()
		{
			try 
			{
				DoingEvent = true;
				switch (SingleResultInfo.ResultType)
				{
				case (byte)E_RunResultType.ModifyValue:
					RunResult_case_ModifyValue(SingleResultInfo);
					break;
				case (byte)E_RunResultType.RoleTalk:
					RunResult_case_Talk(SingleResultInfo);
					break;
				case (byte)E_RunResultType.Fight:
					RunResult_case_Fight(SingleResultInfo);
					break;
				case (byte)E_RunResultType.RoleMove:
					RunResult_case_NpcMove(SingleResultInfo);
					break;
				case (byte)E_RunResultType.PlaySty:
					RunResult_case_Movie(SingleResultInfo);
					break;
				case (byte)E_RunResultType.MenuSelect:
					RunResult_case_Surface(SingleResultInfo);
					break;
				case (byte)E_RunResultType.NpcFaceTo:
					RunResult_case_MapNpcFaceTo(SingleResultInfo);
					break;
				case (byte)E_RunResultType.PlayerFaceTo:
					RunResult_case_PlayerFaceTo(SingleResultInfo);
					break;
				case (byte)E_RunResultType.ChangeBGM:
					RunResult_case_ChangeBGM(SingleResultInfo);
					break;
				default:
					break;
				}

				Cplayer player = WL.InGamePlayer;
				if( player!=null && !player.Arrive && player.Role!=null )
				{
					player.Role.StopMove();
				}
			}
			catch ( Exception ex )
			{
				WL.DebugLog.AddErrLog( this , ex );
				IsCanAskServerEvent = true;
			}
		}

		/// <summary>
		/// Opens the gate for the next step first, then applies the change.
		/// </summary>
		void RunResult_case_ModifyValue(TSingleResultInfo SingleResultInfo)
		{
			Cplayer	player	= WL.InGamePlayer;
			if( !player )
			{
				return;
			}
			IsCanAskServerEvent = true;
			string	AddWord		=	string.Empty;
			TMapNpc	NpcAction	=	null;
			switch (SingleResultInfo.ResultClass)
			{
			case (byte)E_ModifyValueClass.MoneyMount:
				{
					AddWord += DataMgrs.ItemData.GetName( SingleResultInfo.Parameter )+SingleResultInfo.ResultValue;
					UIHandle.AC_shortMsgForm.showMsg( AddWord ,1f );
				}
				break;
			case (byte)E_ModifyValueClass.MissionMount:
				{
					switch (SingleResultInfo.ParameterStyle)
					{
					case (byte)E_Modify_ValueStyle.Plus:
						// Mission quantities stay within 0 to 255. Plus applies only when 255 -
						// Quantity >= value (250 + 5 applies, 250 + 6 is skipped), and Minus only
						// when Quantity >= value.
						if( 255 - player.Mission[SingleResultInfo.Parameter].Quantity >= SingleResultInfo.ResultValue )
						{
							player.Mission[SingleResultInfo.Parameter].ModifyQuantity( SingleResultInfo.ResultValue );
						}
						break;
					case (byte)E_Modify_ValueStyle.Minus:
						if( player.Mission[SingleResultInfo.Parameter].Quantity >= SingleResultInfo.ResultValue )
						{
							player.Mission[SingleResultInfo.Parameter].ModifyQuantity( -SingleResultInfo.ResultValue );
						}
						break;
					}
				}
				break;
			case (byte)E_ModifyValueClass.NPC_Style:
				switch (SingleResultInfo.ParameterStyle)
				{
				case (byte)E_NpcModify.LetLeave:
					WL.GameManager.HumManage.DownFNpcTeam();
					break;
				case (byte)E_NpcModify.Trace:
					{
						PursueFlag = true;
						PursueIDx = SingleResultInfo.Parameter;
						NpcAction	=	NowScene.MapNpc( SingleResultInfo.Parameter);
						if( null!=NpcAction )
						{
							if(NpcAction.CurrentShowObj)
							{ 
								NpcAction.CurrentShowObj.PathMedIndex = 2; 
							}
							// Chase speed is player speed * 0.5 * TraceSpeedLevel; for example,
							// speed 4 at level 2 gives 4.
							float cNpcSpeed = player.Speed *0.5f * NPCArray[SingleResultInfo.Parameter].TraceSpeedLevel;
							NpcAction.SetSpeed( cNpcSpeed );
						}
					}
					break;
				case (byte)E_NpcModify.Hide:
					// ResultValue is clamped to 0..65535 seconds and passed on in milliseconds;
					// for example, 3 becomes 3000.
					if( SingleResultInfo.ResultValue < 0)
						SingleResultInfo.ResultValue =0;
					if( SingleResultInfo.ResultValue > 0xFFFF)
						SingleResultInfo.ResultValue =0xFFFF;
					NpcAction	=	NowScene.MapNpc( SingleResultInfo.Parameter);
					if(NpcAction)
					{
						NpcAction.OnHide( (uint)(SingleResultInfo.ResultValue*1000));
					}
					break;

				case (byte)E_NpcModify.AppearEx:
					if( SingleResultInfo.ResultValue < 0)
						SingleResultInfo.ResultValue =0;
					if( SingleResultInfo.ResultValue > 0xFFFF)
						SingleResultInfo.ResultValue =0xFFFF;
					NpcAction	=	NowScene.MapNpc( SingleResultInfo.Parameter);
					if(NpcAction)
					{
						NpcAction.OnVisible( (uint)(SingleResultInfo.ResultValue*1000));
					}
					break;
				case (byte)E_NpcModify.ForceStep:
					{
						NpcAction	=	NowScene.MapNpc( SingleResultInfo.Parameter);
						if( NpcAction )
						{
							// ForceStep passes ResultValue cast to byte, so only its low 8 bits
							// arrive.
							NpcAction.SetForceStep((byte)SingleResultInfo.ResultValue);
						}
					}
					break;
				}
				break;
			}
		}

		// 對話
		void	RunResult_case_Talk(TSingleResultInfo	SingleResultInfo)
		{
			// Closes the gate so the chain waits for the dialog, which calls RunEvent to resume.
			// The talk target is reset before each result.
			try 
			{
				IsCanAskServerEvent 	= false;
				NowWhoTalking		= 0;
				NowTalkingPoint		= new TPoint();

				Cplayer cPlayer 	= WL.InGamePlayer;	// 主角
				TMapNpc  cNpcAction = null;
				if ( cPlayer == null )
				{
					return;
				}

				bool	bFterTalk	= false;
				switch (SingleResultInfo.ResultClass)
				{
				case (byte)E_ResultWothTalk.SelfTalk:

					switch (SingleResultInfo.ParameterStyle)
					{
					case (byte)E_T_SelfType.Self:
						cNpcAction = NowScene.MapNpc(NPCMousedownNO);
						if( cNpcAction != null)
						{
							NowTalkingPoint.x = cNpcAction.MapX;
							NowTalkingPoint.y = cNpcAction.MapY;
						}
						break;
					case (byte)E_T_SelfType.Otrhers:
						cNpcAction = NowScene.MapNpc(SingleResultInfo.Parameter);
						if( cNpcAction != null)
						{
							NowTalkingPoint.x = cNpcAction.MapX;
							NowTalkingPoint.y = cNpcAction.MapY;
						}
						break;
					case (byte)E_T_SelfType.Location:
						switch (SingleResultInfo.Parameter)
						{
						// Location targets sit 10 units from the player; N adds 10 to MapY and S
						// subtracts 10, with the same pattern for the other directions.
						case (byte)E_NpcLocationType.N:
							NowTalkingPoint.x = System.Convert.ToInt32( cPlayer.MapX        );
							NowTalkingPoint.y = System.Convert.ToInt32( cPlayer.MapY + 10 );
							break;
						case (byte)E_NpcLocationType.NE:
							NowTalkingPoint.x = System.Convert.ToInt32( cPlayer.MapX + 10 );
							NowTalkingPoint.y = System.Convert.ToInt32( cPlayer.MapY + 10 );
							break;
						case (byte)E_NpcLocationType.E:
							NowTalkingPoint.x = System.Convert.ToInt32( cPlayer.MapX + 10 );
							NowTalkingPoint.y = System.Convert.ToInt32( cPlayer.MapY      );
							break;
						case (byte)E_NpcLocationType.SE:
							NowTalkingPoint.x = System.Convert.ToInt32( cPlayer.MapX + 10 );
							NowTalkingPoint.y = System.Convert.ToInt32( cPlayer.MapY - 10 );
							break;
						case (byte)E_NpcLocationType.S:
							NowTalkingPoint.x = System.Convert.ToInt32( cPlayer.MapX      );
							NowTalkingPoint.y = System.Convert.ToInt32( cPlayer.MapY - 10 );
							break;
						case (byte)E_NpcLocationType.SW:
							NowTalkingPoint.x = System.Convert.ToInt32( cPlayer.MapX - 10 );
							NowTalkingPoint.y = System.Convert.ToInt32( cPlayer.MapY - 10 );
							break;
						case (byte)E_NpcLocationType.W:
							NowTalkingPoint.x = System.Convert.ToInt32( cPlayer.MapX - 10 );
							NowTalkingPoint.y = System.Convert.ToInt32( cPlayer.MapY      );
							break;
						case (byte)E_NpcLocationType.NW:
							NowTalkingPoint.x = System.Convert.ToInt32( cPlayer.MapX - 10 );
							NowTalkingPoint.y = System.Convert.ToInt32( cPlayer.MapY + 10 );
							break;
						}
						break;
					}
					break;

				case (byte)E_ResultWothTalk.MustTalk:
					if(SingleResultInfo.Parameter != 0)
					{
						cNpcAction = NowScene.MapNpc(SingleResultInfo.Parameter);

						// 記錄對話相關
						if( cNpcAction != null)
						{
							NowTalkingPoint	= new TPoint( cNpcAction.MapX , cNpcAction.MapY );
						}
						NowWhoTalking	= SingleResultInfo.Parameter;

						// 強制要主角停止走動
						switch (SingleResultInfo.ParameterStyle)
						{
						case (byte)E_HeroStop.Stop:
							bFterTalk = true;
							break;
						case (byte)E_HeroStop.NoStop:
							bFterTalk = false;
							break;
						}

						// The NPC is stopped for the talk only when it is walking or standing.
						if( null!=cNpcAction && !new ArrayList(new E_Pose[] { E_Pose.Walk , E_Pose.Stand }).Contains(cNpcAction.Pose_Kind) )
						{
							bFterTalk	= false;
						}
					}
					break;
				}

				if( bFterTalk )
				{
					cNpcAction = NowScene.MapNpc(SingleResultInfo.Parameter);
					if( cNpcAction )
					{
						cNpcAction.StartEve();
						cNpcAction.StopMove();
					}
				}

				// Facing is skipped during auto-gather so collection is not interrupted.
				if( !cPlayer.isAutoGather )
				{
					SetPlayerTalkGoal( bFterTalk );
				}

				// ResultClass 3 shows the text attached to the NPC in Parameter and ResultClass 7
				// attaches it to the player. Both pass RunEvent as the continuation.
				if(SingleResultInfo.ResultClass == 3)
				{
					string strTempMeen	= DataMgrs.TalkData.GetTalkMemo(SingleResultInfo.ResultMeanNo);
					UIHandle.Se_TalkMsgFormPlus.showMsg( RunEvent , strTempMeen , NowScene.MapNpc( SingleResultInfo.Parameter ) , true );
				}
				else if(SingleResultInfo.ResultClass == 7)
				{
					string strTempMeen	= DataMgrs.TalkData.GetTalkMemo(SingleResultInfo.ResultMeanNo);
					UIHandle.Se_TalkMsgFormPlus.showMsg( RunEvent , strTempMeen , cPlayer , true );
				}
			}
			catch ( Exception ex )
			{
				WL.DebugLog.AddErrLog( this , ex );
			}
		}

		// 戰鬥
		void	RunResult_case_Fight( TSingleResultInfo SingleResultInfo )
		{
			// Reports CFightManager.FightResult and waits for the reply; the gate is left
			// untouched.
			WL.GameManager.FConnect.SedMessage( (byte)11, (byte)1
				, CBaseConnect.ByteToChar( CFightManager.FightResult )
			);
			C_SSessioning = true;
		}

		// 地圖物件穿梭
		void	RunResult_case_NpcMove( TSingleResultInfo SingleResultInfo )
		{
			// Only ExceptReason moves are acted on. Step and Trace move the NPC along
			// ParaNodeAry[ResultValue] of NPCArray[Parameter], and only when that node is marked
			// Used. Appointed does nothing.
			IsCanAskServerEvent =true;

			TMapNpc	cNpcAction	=	NowScene.MapNpc( SingleResultInfo.Parameter );
			ushort	wParaNodeIdx;
			int		iParaNodeIdx;
			switch (SingleResultInfo.ResultClass)
			{
			case (byte)E_MoveWhy.ExceptReason:
				if( cNpcAction == null )
				{
					return;
				}
				g_Func.SetGOActive( cNpcAction.CurrentShowObj , true );
				switch( SingleResultInfo.ParameterStyle )
				{
				case (byte)E_MoveType.Step:
				case (byte)E_MoveType.Trace:
					{
						wParaNodeIdx	= SingleResultInfo.Parameter;
						iParaNodeIdx	= SingleResultInfo.ResultValue;
						if( !NPCArray[wParaNodeIdx] ) return;
						if( !NPCArray[wParaNodeIdx].ParaNodeAry[iParaNodeIdx].Used ) return;

						cNpcAction.SetEventMove( NPCArray[wParaNodeIdx].ParaNodeAry[iParaNodeIdx] , SingleResultInfo.ParameterStyle );
						cNpcAction.DistopMove();
					}
					break;
				case (byte)E_MoveType.Appointed:
					break;
				}
				break;
			}
		}

		// 介面
		void	RunResult_case_Surface(TSingleResultInfo SingleResultInfo)
		{
			try 
			{
				byte[]		tagArrayType	= new byte[4];
				string		szTempMsg4	= string.Empty;
				string		szTempStrMsg	= string.Empty;
				string		szShowMesg	= string.Empty;
				List<string> 	AddWordList	= new List<string>();
				int				iLinkCount	= 0;	//有幾個LINK的物件

				// 介面處理留存值
				switch (SingleResultInfo.ParameterStyle)
				{
				// M_Only keeps the chain going while the interface is shown; M_Serface holds it
				// until a button callback clears C_Interacting and the server replies.
				case (byte)E_SurfaceActiveType.M_Only:
					IsCanAskServerEvent	=	true;
					C_Interacting	= true;
					break;
				case (byte)E_SurfaceActiveType.M_Serface:
					IsCanAskServerEvent	=	false;
					C_Interacting	= true;
					break;
				case (byte)E_SurfaceActiveType.M_Other:
					break;
				}

				bool bTalk		= false;
				TMapNpc	pNpcAction	=	null;
				switch (SingleResultInfo.ResultClass)
				{
				case (byte)E_ResultWothTalk.MustTalk:
					pNpcAction = NowScene.MapNpc(SingleResultInfo.Parameter);
					if ( pNpcAction == null )
					{
						return;
					}
					bTalk = true;
					// 強制要主角停止走動
					if( !new ArrayList(new object[] { E_Pose.Walk , E_Pose.Stand }).Contains(pNpcAction.Pose_Kind ) )
					{
						bTalk	= false;
					}

					NowWhoTalking		= SingleResultInfo.Parameter;
					NowTalkingPoint	= new TPoint( pNpcAction.MapX , pNpcAction.MapY );
					if( bTalk )
					{
						pNpcAction.StartEve();
						pNpcAction.StopMove();
					}
					break;

				case (byte)E_ResultWothTalk.SelfTalk:
					if( NPCMousedownNO>0 )
					{
						pNpcAction	=	NowScene.MapNpc( NPCMousedownNO );
					}
					if( null!=pNpcAction )
					{
						NowTalkingPoint	= new TPoint( pNpcAction.MapX , pNpcAction.MapY );
						NowWhoTalking	= NPCMousedownNO;
					}
					break;
				}

				if ( NowWhoTalking != 0 )
				{ 
					if( !EveUtilityFuncs.IsFurSysSceneNum( WL.InGamePlayer.SceneNum ) )
					{
						SetPlayerTalkGoal( bTalk );
					}
				}

				// ResultMeanNo indexes SurfaceArray directly, matching the source slot numbers
				// kept by LoadEventFile.
				SurfaceMsg	=	SurfaceArray[SingleResultInfo.ResultMeanNo];
				switch( SurfaceMsg.ListActMode )
				{
				case (byte)E_ListActMode.Purchase:
					UIHandle.NpcStoreForm.SetStoreKind( E_NpcStoreKind.Equip );
					break;
				case (byte)E_ListActMode.Sell:
					UIHandle.NpcStoreForm.SetStoreKind( E_NpcStoreKind.Thing );
					break;
				}

				// Builds the dialog from the sentences. W_Show text collects in szTempMsg4 and
				// moves into szShowMesg only on a CanCut sentence. NW_Show counts links. L_Buy
				// adds list rows or store items. Terminate text is discarded.
				for(int i = 1; i <= SurfaceMsg.SentenceNum;i++)
				{

					for (int j = 1; j <= tagArrayType.Length; j++)
					{
						if(SurfaceMsg.Sentence[i].ObjStyle == (int)E_ObjAtSerfaceAct.Terminate){break;}
						if(tagArrayType[j] == 0)
						{
							tagArrayType[j] = SurfaceMsg.Sentence[i].ObjStyle;
							break;
						}
						if(tagArrayType[j] == SurfaceMsg.Sentence[i].ObjStyle)	//除非有設定一樣的事件種類,否則都會break回for
						{
							break;
						}
					}

					switch(SurfaceMsg.Sentence[i].ObjStyle)
					{  
					case (byte) E_ObjAtSerfaceAct.W_Show:	// 一般顯示
						switch(SurfaceMsg.Sentence[i].DBStyle)
						{
						case (byte) E_ReferenceDBType.TalkData:				// 訪查對話語法
							szTempStrMsg	= DataMgrs.TalkData.GetTalkMemo(SurfaceMsg.Sentence[i].DBNo);
							szTempMsg4			+= szTempStrMsg;
							break;		
						case (byte) E_ReferenceDBType.ItemGrio:				// 訪查物品語法
							szTempMsg4			+= DataMgrs.ItemData.GetName(SurfaceMsg.Sentence[i].DBNo)+" $"+DataMgrs.ItemData.GetPrice(SurfaceMsg.Sentence[i].DBNo).ToString();
							break;
						}
						if(SurfaceMsg.Sentence[i].CanCut)
						{
							szShowMesg			+= szTempMsg4;
							szTempMsg4			= string.Empty;
						}
						break;

					case (byte) E_ObjAtSerfaceAct.NW_Show:	// LINK的物件
						switch(SurfaceMsg.Sentence[i].DBStyle)
						{
						case (byte) E_ReferenceDBType.TalkData:				// 訪查對話語法
							szTempStrMsg	= DataMgrs.TalkData.GetTalkMemo(SurfaceMsg.Sentence[i].DBNo);
							szTempMsg4			+= szTempStrMsg;
							break;
						case (byte) E_ReferenceDBType.ItemGrio:				// 訪查物品語法
							szTempMsg4	=	DataMgrs.ItemData.GetName(SurfaceMsg.Sentence[i].DBNo)+" $"+DataMgrs.ItemData.GetPrice(SurfaceMsg.Sentence[i].DBNo).ToString();
							break;
						}
						iLinkCount			+= 1;
						szTempMsg4			= string.Empty;
						break;

					case (byte) E_ObjAtSerfaceAct.L_Buy:					//顯示並加入 要用列表
						switch(SurfaceMsg.Sentence[i].DBStyle)
						{
						case (byte) E_ReferenceDBType.TalkData:				// 訪查對話語法
							szTempStrMsg	= DataMgrs.TalkData.GetTalkMemo(SurfaceMsg.Sentence[i].DBNo);
							szTempMsg4			+= szTempStrMsg;
							break;
						case (byte) E_ReferenceDBType.ItemGrio:				// 訪查物品語法
							switch(SurfaceMsg.ListActMode)
							{
							case (byte) E_ListActMode.Normal:
								szTempMsg4	= DataMgrs.ItemData.GetName(SurfaceMsg.Sentence[i].DBNo)+" $"+DataMgrs.ItemData.GetPrice(SurfaceMsg.Sentence[i].DBNo).ToString()+"      $"+DataMgrs.ItemData.GetLevel(SurfaceMsg.Sentence[i].DBNo).ToString();
								break;
							case (byte) E_ListActMode.Purchase:
								UIHandle.NpcStoreForm.AddItemToList( SurfaceMsg.Sentence[i].DBNo );
								break;
							case (byte) E_ListActMode.Sell:
								UIHandle.NpcStoreForm.AddItemToList( SurfaceMsg.Sentence[i].DBNo );
								break;
							}
							break;
						}
						AddWordList.Add(szTempMsg4);
						szTempMsg4			= string.Empty;
						break;

					case (byte) E_ObjAtSerfaceAct.Terminate:
						switch(SurfaceMsg.Sentence[i].DBStyle)
						{
						case (byte) E_ReferenceDBType.TalkData:				// 訪查對話語法
							szTempStrMsg	= DataMgrs.TalkData.GetTalkMemo(SurfaceMsg.Sentence[i].DBNo);
							szTempMsg4			+= szTempStrMsg;
							break;
						case (byte) E_ReferenceDBType.ItemGrio:				// 訪查物品語法
							szTempMsg4	=	DataMgrs.ItemData.GetName(SurfaceMsg.Sentence[i].DBNo)+" $"+DataMgrs.ItemData.GetPrice(SurfaceMsg.Sentence[i].DBNo).ToString();
							break;
						}
						szTempMsg4			= string.Empty;
						break;
					}

				}

				// Store modes show the NPC store, filled by the L_Buy sentences above.
				if( (byte) SurfaceMsg.ListActMode == ( byte) E_ListActMode.Purchase || (byte) SurfaceMsg.ListActMode == ( byte) E_ListActMode.Sell )
				{
					UIHandle.NpcStoreForm.Appear();
				}

				if ( (byte) SurfaceMsg.ListActMode == ( byte )E_ListActMode.Normal )
				{
					try 
					{
						if (SingleResultInfo.Parameter == 0)
						{
							//對象是主角
							UIHandle.Se_TalkMsgFormPlus.SetTalkingHuman( WL.InGamePlayer , true );
						}
						else
						{
							UIHandle.Se_TalkMsgFormPlus.SetTalkingHuman( NowScene.MapNpc( SingleResultInfo.Parameter ) , true );
						}
					}
					catch ( Exception ex )
					{
						WL.DebugLog.AddErrLog( this , ex );
					}

					// Without list rows, exactly two links give an OK/Cancel dialog and any other
					// link count adds Close. List rows produce an item selection instead.
					if( AddWordList.Count <= 0 )
					{
						if( iLinkCount == 2 )
						{
							UIHandle.Se_TalkMsgFormPlus.showMsg( OnSerfaceSelectOK , OnSerfaceSelectCancel , szShowMesg , true );
						}
						else
						{
							UIHandle.Se_TalkMsgFormPlus.showMsg( OnSerfaceSelectOK , OnSerfaceSelectCancel , OnSerfaceSelectClose , szShowMesg , true );
						}
					}
					else
					{
						UIHandle.Se_TalkMsgFormPlus.showMsg( OnSerfaceSelectItem , OnSerfaceSelectClose , szShowMesg , AddWordList );
					}
					szShowMesg	= string.Empty;
					AddWordList.Clear();
				}
			}
			catch ( Exception ex ) 
			{
				WL.DebugLog.AddErrLog( this , ex );
			}
		}

		// 動畫
		void	RunResult_case_Movie(TSingleResultInfo SingleResultInfo)
		{
			// Opens the gate and plays the movie whose id is ResultValue as text. Way1/Way3 use
			// OnEvent, Way2/Way4 use OnEvent2, and any other style plays with None.
			E_MovieState	eMovieId	= E_MovieState.None;
			switch (SingleResultInfo.ParameterStyle)
			{
			case (byte)E_MovieTypeParameter.Way1:
			case (byte)E_MovieTypeParameter.Way3:
				{
					IsCanAskServerEvent	=	true;
					eMovieId		=	 E_MovieState.OnEvent;//在事件中  呼叫的這個
				}
				break;
			case (byte)E_MovieTypeParameter.Way2:
			case (byte)E_MovieTypeParameter.Way4:
				{
					IsCanAskServerEvent = true;
					eMovieId		=	E_MovieState.OnEvent2;//在事件中 呼叫的另一個
				}
				break;
			}
			WL.GameManager.MovieDataMgr.CallPlayMovie(SingleResultInfo.ResultValue.ToString() , eMovieId);
		}

		// Npc 轉向Player
		void	RunResult_case_MapNpcFaceTo(TSingleResultInfo	SingleResultInfo)
		{
			IsCanAskServerEvent = true;

			// The NPC to turn comes from ResultClass, not Parameter.
			TMapNpc	cNpcAction		=	NowScene.MapNpc( (ushort)SingleResultInfo.ResultClass );
			if( null==cNpcAction || null==cNpcAction.CurrentShowObj )
			{
				return;
			}
			switch (SingleResultInfo.ParameterStyle)
			{
			case (byte)E_NpcFaceType.Player://和玩家
				if( (Cplayer)WL.InGamePlayer != null )
				{
					cNpcAction.SetShowDirection2( WL.InGamePlayer.MapX, WL.InGamePlayer.MapY );
				}
				break;
			case (byte)E_NpcFaceType.Npc://和其他Npc
				{
					TMapNpc	cNpcBack	= NowScene.MapNpc( (ushort)SingleResultInfo.ResultValue );
					if( null==cNpcBack )
					{
						return;
					}

					cNpcAction.SetShowDirection2( (float)cNpcBack.MapX , (float)cNpcBack.MapY );
				}
				break;
			case (byte)E_NpcFaceType.Dir://朝特定方位
				{
					// The target uses the absolute MapY with N at -10. For example, an NPC with
					// MapY -200 facing N targets y = 190, while the player direction code negates
					// its result instead.
					int iNegativeMapY	=	Mathf.Abs( (int)cNpcAction.MapY );
					switch (SingleResultInfo.ResultValue)
					{
					case (byte)E_NpcLocationType.N:
						cNpcAction.SetShowDirection2( (float)cNpcAction.MapX        	, (float)(iNegativeMapY - 10));
						break;
					case (byte)E_NpcLocationType.NE:
						cNpcAction.SetShowDirection2( (float)(cNpcAction.MapX + 10 )	, (float)(iNegativeMapY - 10));
						break;
					case (byte)E_NpcLocationType.E:
						cNpcAction.SetShowDirection2( (float)(cNpcAction.MapX + 10 )	, (float)(iNegativeMapY));
						break;
					case (byte)E_NpcLocationType.SE:
						cNpcAction.SetShowDirection2( (float)(cNpcAction.MapX + 10 )	, (float)(iNegativeMapY + 10));
						break;
					case (byte)E_NpcLocationType.S:
						cNpcAction.SetShowDirection2( (float)(cNpcAction.MapX)      	, (float)(iNegativeMapY + 10));
						break;
					case (byte)E_NpcLocationType.SW:
						cNpcAction.SetShowDirection2( (float)(cNpcAction.MapX - 10 )	, (float)(iNegativeMapY + 10));
						break;
					case (byte)E_NpcLocationType.W:
						cNpcAction.SetShowDirection2( (float)(cNpcAction.MapX - 10 )	, (float)(iNegativeMapY));
						break;
					case (byte)E_NpcLocationType.NW:
						cNpcAction.SetShowDirection2( (float)(cNpcAction.MapX - 10 )	, (float)(iNegativeMapY - 10));
						break;
					}
				}
				break;
			}
		}

		// Player 轉向Npc
		void	RunResult_case_PlayerFaceTo( TSingleResultInfo	SingleResultInfo )
		{
			IsCanAskServerEvent		=	true;

			Cplayer cPlayer				=	WL.InGamePlayer;
			if( null==cPlayer || null==cPlayer.Role )
			{
				return;
			}
			switch (SingleResultInfo.ResultClass)
			{
			case 1://由主角轉向Npc
				TMapNpc	NpcAction	=	NowScene.MapNpc(SingleResultInfo.Parameter);
				if (NpcAction == null || NpcAction.CurrentShowObj == null)
				{
					return;
				}
				cPlayer.Direction2( NpcAction.MapX , NpcAction.MapY );
				break;
			case 2://朝方位
				// Works on the absolute MapY and then negates it; for example, MapY -200 facing N
				// gives -(200 - 10) = -190.
				int iAbsMapP_YY	=	Mathf.Abs(System.Convert.ToInt32(cPlayer.MapY));
				switch (SingleResultInfo.Parameter)
				{
				case (byte)E_NpcLocationType.N:
					cPlayer.Direction2( cPlayer.MapX        	, -(iAbsMapP_YY - 10));
					break;
				case (byte)E_NpcLocationType.NE:
					cPlayer.Direction2( cPlayer.MapX + 10	, -(iAbsMapP_YY - 10));
					break;
				case (byte)E_NpcLocationType.E:
					cPlayer.Direction2( cPlayer.MapX + 10	, -(iAbsMapP_YY));
					break;
				case (byte)E_NpcLocationType.SE:
					cPlayer.Direction2( cPlayer.MapX + 10	, -(iAbsMapP_YY + 10));
					break;
				case (byte)E_NpcLocationType.S:
					cPlayer.Direction2( cPlayer.MapX       	, -(iAbsMapP_YY + 10));
					break;
				case (byte)E_NpcLocationType.SW:
					cPlayer.Direction2( cPlayer.MapX - 10	, -(iAbsMapP_YY + 10));
					break;
				case (byte)E_NpcLocationType.W:
					cPlayer.Direction2( cPlayer.MapX - 10	, -(iAbsMapP_YY));
					break;
				case (byte)E_NpcLocationType.NW:
					cPlayer.Direction2( cPlayer.MapX - 10	, -(iAbsMapP_YY - 10));
					break;
				}
				break;
			}
		}

		// 改變BGM
		void	RunResult_case_ChangeBGM(TSingleResultInfo	SingleResultInfo)
		{
			IsCanAskServerEvent = true;

			//播放背景音樂
			switch (SingleResultInfo.ResultClass)
			{
			case (byte)E_ChangeBgm.MusicId:
				{
					// Formats the music id as four digits; for example, ResultValue 7 gives
					// "BGM0007".
					string	szAction	= string.Format( "BGM{0:D4}" , SingleResultInfo.ResultValue );
					WL.PlayBGM( szAction );
				}
				break;
			case (byte)E_ChangeBgm.MapDefault:
				NowScene.CurrMap.PlaySceneBGM( );
				break;
			}
		}

		/// <summary>
		/// The interface buttons send SerfaceBtnOK with a button code byte (20, 21 or 40 below) and
		/// end the interaction.
		/// </summary>
		void OnSerfaceSelectOK()
		{
			WL.GameManager.FConnect.SedMessage( (byte)CMDActive.Active , (byte)ActiveAction.SerfaceBtnOK
				, CBaseConnect.ByteToChar( 20 )
			);
			C_Interacting	= false;
		}

		void OnSerfaceSelectCancel()
		{
			WL.GameManager.FConnect.SedMessage( (byte)CMDActive.Active , (byte)ActiveAction.SerfaceBtnOK
				, CBaseConnect.ByteToChar( 21 )
			);
			C_Interacting	= false;
		}

		void OnSerfaceSelectClose()
		{
			WL.GameManager.FConnect.SedMessage( (byte)CMDActive.Active , (byte)ActiveAction.SerfaceBtnOK
				, CBaseConnect.ByteToChar( 40 ) 
			);
			C_Interacting	= false;
		}

		void OnSerfaceSelectItem( int iItemIdx )
		{
			// The code is "3" followed by the index, parsed as a byte: index 2 sends 32, while
			// index 26 gives "326", which does not fit a byte, so nothing is sent. C_Interacting
			// is cleared in both cases.
			string szTempStrMsg	= "3" + iItemIdx.ToString();
			byte byChar	= 0;
			if( byte.TryParse( szTempStrMsg , out byChar ) )
			{ 
				WL.GameManager.FConnect.SedMessage( (byte)CMDActive.Active , (byte)ActiveAction.SerfaceBtnOK
					, CBaseConnect.ByteToChar( byChar ) 
				);
			}
			C_Interacting	= false;
		}

		void QuestionSelectItem( int iItemIdx )
		{
			// Sends a 1-based answer: index 0 becomes 1. An index that is not a byte sends 255,
			// the same code CancelQuestion sends. Index 255 wraps to 0 under default unchecked
			// arithmetic.
			byte byChar			= 0;
			if( !byte.TryParse( iItemIdx.ToString() , out byChar ) )
			{
				byChar	= 255;
			}
			else
			{
				byChar	+= 1;
			}
			WL.GameManager.FConnect.SedMessage( (byte)16 , (byte)1 , CBaseConnect.ByteToChar(1)+CBaseConnect.ByteToChar(byChar) );

			WL.InGamePlayer.IsBeQ = 0;
		}

		void CancelQuestion()
		{ 
			WL.GameManager.FConnect.SedMessage( (byte)16 , (byte)1 , CBaseConnect.ByteToChar(1)+CBaseConnect.ByteToChar(255) );

			UIHandle.AC_shortMsgForm.showMsg("玩家放弃回答问题");

			WL.InGamePlayer.IsBeQ = 0;
		}

		public void RevNormalEventResult(string strPacket)	
		{//主角要進行的eve事件效果
			// Fields are read in wire order from position 1: byte, word, byte, byte, byte, word,
			// byte, int, word, byte. The session then ends and results run right away instead of
			// through C_RevResultFlag.
			int iPos		= 1;
			try 
			{
				SingleResultInfo.ResultDiagnosis	= (byte)CBaseConnect.PacketReadOne( strPacket , E_PacketReadType.eByte , ref iPos );
				SingleResultInfo.ResultGroupNo		= (ushort)CBaseConnect.PacketReadOne( strPacket , E_PacketReadType.eWord , ref iPos );	// 此結果所歸屬的結果群號
				SingleResultInfo.ResultNo			= (byte)CBaseConnect.PacketReadOne( strPacket, E_PacketReadType.eByte , ref iPos ); // 此單次結果所屬的結果編號
				SingleResultInfo.ResultType			= (byte)CBaseConnect.PacketReadOne( strPacket , E_PacketReadType.eByte , ref iPos );	   // 結果的方式
				SingleResultInfo.ResultClass		= (byte)CBaseConnect.PacketReadOne( strPacket , E_PacketReadType.eByte , ref iPos );	   // 結果的類別
				SingleResultInfo.Parameter			= (ushort)CBaseConnect.PacketReadOne( strPacket , E_PacketReadType.eWord , ref iPos );  // 附帶的參數1
				SingleResultInfo.ParameterStyle		= (byte)CBaseConnect.PacketReadOne( strPacket , E_PacketReadType.eByte , ref iPos );	// 參數的組+
				SingleResultInfo.ResultValue		= (int)CBaseConnect.PacketReadOne( strPacket , E_PacketReadType.eInt , ref iPos);  // 要給的結果值
				SingleResultInfo.ResultMeanNo		= (ushort)CBaseConnect.PacketReadOne( strPacket , E_PacketReadType.eWord , ref iPos );	// 結果文字編號
				CdnNo								= (byte)CBaseConnect.PacketReadOne( strPacket , E_PacketReadType.eByte , ref iPos );	//目前正在處理的條件編號

				{	// Server已經處理完成 事件可執行
					C_SSessioning	= false;
					Inter_RunResults();
				}

			} 
			catch(Exception ex) 
			{
				WL.DebugLog.AddErrLog( this , ex );
			}
		}

		/// <summary>
		/// Marks the door change as handled so ScanMeetDoor stays quiet, reopens the gate, and
		/// clears other players that are no longer valid.
		/// </summary>
		public void RevEveChangeScene()
		{
			C_MeetedDoor			= true;
			C_SSessioning			= false;
			IsCanAskServerEvent	    = true;

			if( WL.GameManager != null && WL.GameManager.HumManage != null )
			{
				WL.GameManager.HumManage.ClearAllOtherPlayersNoValidOnChangeScene();
			}
		}

		/// <summary>
		/// Ends the event: clears every progress flag, restores the triggering NPC before
		/// NPCMousedownNO is zeroed (ChangeBackNpcDirection needs it), and refreshes the map.
		/// </summary>
		public void RevSerEndEvent()
		{//主角小事件結束了
			C_Interacting	= false;
			DoingEvent			= false;
			C_MeetedDoor			= false;
			IsCanAskServerEvent	= false;
			C_SSessioning			= false;

			//事件結束後 如果有走過去 要轉回來
			ChangeBackNpcDirection();
			NPCMousedownNO = 0;

			if( NowScene.CurrMap != null )
			{
				NowScene.CurrMap.RefreshMap(false);
			}
		}

		/// <summary>
		/// The server allows the next step: the core sends the next scan request on its next call.
		/// </summary>
		public void RevSerControlEveProcess()
		{//主角小事件可進行了
			IsCanAskServerEvent	= true;
			C_SSessioning			= false;
		}

		public void RevSetExceptKind( string strPacket , ref int iPos  )
		{//設定C_Exception、C_ExceptionReason
			// The word is read only to move iPos forward. A scan request is then sent and a
			// session started.
			CBaseConnect.PacketReadOne( strPacket , E_PacketReadType.eWord , ref iPos );//C_ExceptionReason
			C_SSessioning =	true;
			WL.GameManager.FConnect.SedMessage( (byte)CMDActive.Active , (byte)ActiveAction.EveScanTheDetermining
				, "" 
			);
		}

		public void RevShowActiveTipMsg()
		{ 
			// Chooses the tip first by the NPC's database ID and otherwise by its scene index in
			// NPCMousedownNO; other indexes show nothing.
			if (NowScene.MapNpc(NPCMousedownNO).ID == 15162)
			{
				UIHandle.AC_shortMsgForm.showMsg("每周日/周三/周五晚间7:00至9:00举办比武擂台哦!");
				return;
			}

			switch (NPCMousedownNO)
			{
			case 4:
				UIHandle.AC_shortMsgForm.showMsg("每周日晚间7:00至9:00进行团P擂台赛哦!");
				break;
			case 3:
				UIHandle.AC_shortMsgForm.showMsg("每周三晚间7:00至9:00进行乱斗擂台赛哦!");
				break;
			case 5:
				UIHandle.AC_shortMsgForm.showMsg("每周五晚间7:00至9:00进行挑战擂台赛哦!");
				break;
			case 14:
				UIHandle.AC_shortMsgForm.showMsg("周五挑战擂台赛结束后才可以兑换奖品喔!!");
				break;
			case 8:
				UIHandle.AC_shortMsgForm.showMsg("每周日/周三/周五晚间7:00至9:00举办比武擂台哦!");
				break;
			default:
				break;
			}
		}

		public void RevPlayerRestINN(string strPacket , ref int iPos)
		{//旅店的休息休需多少
			// The server's inn price: 0 or more asks for confirmation, -1 reports no need and
			// reopens the gate, and any other negative does nothing.
			FInnRestNeedGold = CBaseConnect.PacketReadOne<int>(strPacket , ref iPos);
			if(FInnRestNeedGold >= 0)
			{
				string strTempShow	=	string.Empty;
				if (FInnRestNeedGold == 0)
				{
					strTempShow = "你目前住宿免费, 要住宿吗? ";
				}
				else
				{
					strTempShow = "您休息需要 "
						              +FInnRestNeedGold.ToString()
						              +"金, 要住宿吗? ";
				}
	
				UIHandle.WarningMsgForm.showMsg( INNAskAns_YES , InnAskAns_No , strTempShow );
			}
			else if(FInnRestNeedGold == -1)
			{
				UIHandle.AC_shortMsgForm.showMsg( "你没有住宿的需要" , 2f );
				IsCanAskServerEvent = true;
			}		
		}

		void INNAskAns_YES()
		{
			// Gold is checked on the client before the request is sent; when it is short, only a
			// message is shown.
			if( WL.InGamePlayer == null || WL.InGamePlayer.Gold < FInnRestNeedGold )
			{//沒有主角 或是 金錢不夠
				UIHandle.AC_shortMsgForm.showMsg( "身上金钱不足够" ,2f );
				return;
			}
			WL.GameManager.FConnect.SedMessage( (byte)31 , (byte)1 , "" );
		}

		void InnAskAns_No()
		{
			IsCanAskServerEvent = true;
		}

		/// <summary>
		/// Click entry point. It refuses for team members, players in or near a vehicle who are not
		/// using it, and players in a war, and otherwise checks the clicked door.
		/// </summary>
		public bool ClickDoor( Vector2 v2Pos )
		{
			bool	bClickDoors	= false;

			Cplayer player = WL.InGamePlayer;
			if (player == null)
			{
				return bClickDoors ;	// 沒有主角 不檢查
			}

			// 隊員直接返回
			if( player.TeamStatus == E_TeamStatus.Member )
			{
				return bClickDoors;
			}

			if ( !player.UseTraOrg && player.byTraOrgIdx!=0 )
			{
				return bClickDoors;
			}

			if( player.War_Style != E_WarType.War_None )
			{
				return bClickDoors;
			}

			byte byEvenKind			= (byte)N_ServerEvent.EG_Click_Event;
			bClickDoors	= CheckAndSendTouchDoor( v2Pos , byEvenKind );

			return	bClickDoors;
		}

		public void RevLightGuessQuestion( string strPacket , ref int iPos )
		{//主角LightGuess出題中
			// Reads IsBeQ, then a question and four options, each as a byte length followed by
			// that many characters, and converts each through GTransWordsFunc.ToString. The four
			// options are listed in packet order.
			if( WL.InGamePlayer == null ) return;

			WL.InGamePlayer.IsBeQ	=(byte)CBaseConnect.PacketReadOne(
				strPacket , E_PacketReadType.eByte , ref iPos )		;

			List<string> LightGuessList =	new List<string>();
			byte byTmpLen = (byte)CBaseConnect.PacketReadOne(strPacket , E_PacketReadType.eByte , ref iPos);
			string m_strAppShowString11 = (string)CBaseConnect.PacketReadOne(
				strPacket , E_PacketReadType.eString , ref iPos ,(int)byTmpLen);
			m_strAppShowString11	= GTransWordsFunc.ToString( m_strAppShowString11 );

			byTmpLen = (byte)CBaseConnect.PacketReadOne(strPacket , E_PacketReadType.eByte , ref iPos);
			string m_strAppShowString12 = (string)CBaseConnect.PacketReadOne(
				strPacket , E_PacketReadType.eString , ref iPos , (int)byTmpLen );
			m_strAppShowString12	= GTransWordsFunc.ToString( m_strAppShowString12 );
			LightGuessList.Add(m_strAppShowString12);
			
			byTmpLen = (byte)CBaseConnect.PacketReadOne(strPacket , E_PacketReadType.eByte , ref iPos);
			m_strAppShowString12 = (string)CBaseConnect.PacketReadOne(
				strPacket , E_PacketReadType.eString , ref iPos , (int)byTmpLen );
			m_strAppShowString12	= GTransWordsFunc.ToString( m_strAppShowString12 );
			LightGuessList.Add(m_strAppShowString12);
			
			byTmpLen = (byte)CBaseConnect.PacketReadOne(strPacket , E_PacketReadType.eByte , ref iPos);
			m_strAppShowString12 = (string)CBaseConnect.PacketReadOne(
				strPacket , E_PacketReadType.eString , ref iPos , (int)byTmpLen );
			m_strAppShowString12	= GTransWordsFunc.ToString( m_strAppShowString12 );
			LightGuessList.Add(m_strAppShowString12);
			
			byTmpLen = (byte)CBaseConnect.PacketReadOne(strPacket , E_PacketReadType.eByte , ref iPos);
			m_strAppShowString12 = (string)CBaseConnect.PacketReadOne(
				strPacket , E_PacketReadType.eString , ref iPos , (int)byTmpLen );
			m_strAppShowString12	= GTransWordsFunc.ToString( m_strAppShowString12 );
			LightGuessList.Add(m_strAppShowString12);

			UIHandle.Se_TalkMsgFormPlus.showMsg( QuestionSelectItem , CancelQuestion , m_strAppShowString11 , LightGuessList );
		}
		public void RevLightGuessAns( string strPacket , ref int iPos )
		{
			// Both bytes are always read to advance iPos; only GameEnd shows a message, chosen by
			// the right/wrong byte.
			byte	byLight			= (byte)CBaseConnect.PacketReadOne(
				strPacket , E_PacketReadType.eByte , ref iPos )	;

			byte	byRight			= (byte)CBaseConnect.PacketReadOne(
				strPacket , E_PacketReadType.eByte , ref iPos )	;

			switch (byLight)
			{
			case (byte)E_HeroLightAnswer.GameEnd:
				if( byRight == (byte)E_HeroLightRightReason.Right )
				{
					UIHandle.AC_shortMsgForm.showMsg( "真聪明..恭喜你答对了!!", 2);
				}
				else
				{
					UIHandle.AC_shortMsgForm.showMsg( "喔喔~~你答错了喔" , 2 );
				}
				break;
			case (byte)E_HeroLightAnswer.Timeout:
				break;
			}
		}

		/// <summary>
		/// Frees the scene data but keeps the arrays and slot 0 for reuse.
		/// </summary>
		public void LogoutDo()
		{
			FreeEvent();
		}

		// 隔幾秒 進行 由condition 決定是否開始事件檔的組合動作 
		private void DelayIntoCooperateEventFight()
		{
			// Reached only through Invoke by name, after the cooperative fight delay.
			WL.GameManager.FConnect.SedMessage( (byte)CMDActive.Active , (byte)ActiveAction.EveScanTheDetermining , "" );
		}
		
		public void ResultMsg( string strPacket , ref int iPos )
		{
			// Only type 1 carries a further int (experience gained); other types consume just the
			// type byte.
			byte bytResultType	=  CBaseConnect.PacketReadOne<byte>(strPacket , ref iPos);  // 1. 經驗
			int	iMsgShow;
			switch(bytResultType)
			{
			case 1:	// 經驗
				iMsgShow	=	CBaseConnect.PacketReadOne<int>( strPacket , ref iPos );
				UIHandle.AC_shortMsgForm.showMsg( "经验值上升 " + iMsgShow.ToString() + "点" , 2);
				break;
			default:
				break;
			}
		}
	}
}
