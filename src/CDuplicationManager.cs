/*
 * Keeps the client's state for instanced dungeons and turns the server's dungeon packets into that
 * state and into UI updates. AddDmScene builds a local table of dungeon entries that reserves a
 * block of ten scene numbers per entry, and InDmSysScene and GetDmSceneToEveNo map a scene number
 * back into that table. RevServerPacket routes each packet by kind to a reader that consumes
 * fields from strPacket in order through the shared iPos cursor, so each reader has to match the
 * server's field layout exactly. The readers fill two parallel detail records: DupDetail for the
 * dungeon the player belongs to and DupDetailFromInfo for the one being previewed. They also fill
 * the paged list of open dungeons and the member id list. Forms are refreshed only when they
 * exist, and two refreshes are deferred through Unity's name-based Invoke so that a burst of
 * packets collapses into one call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Connect;
using Game.Type;
using Game.Utility;
using Game.Type.Role;
using Game.Logic;
using Game.Data;

/// <summary>
/// Awake has to run before any packet handler, because ClearDetail, RevDupDetail and the member
/// handlers use the MemberList dictionaries and the KillNum and DupMark arrays that it creates.
/// </summary>
public class CDuplicationManager : CBaseManage
{

	/// <summary>
	/// Detail of the dungeon the player belongs to (DupDetail) or is previewing
	/// (DupDetailFromInfo). KillNum and DupMark are sized in Awake. ClearDetail replaces DupDetail
	/// with a fresh value and sizes both arrays again.
	/// </summary>
	public struct rDupDetail
	{
		public int openId;				// 副本DB ID
		public ushort SceneNum;			// 场景编号
		public byte joinCnt;			// 加入人数
		public ushort[,] KillNum;			// 目标击破数 [n][1] 怪物ID/Npc ID, [n][2] 目标数, [n][3] 已讨伐
		public string missionName;		// 任务名称
		public string missionDesc;		// 任务描述
		public string LvLimit;			// 等级限制
		public string NeedNum;			// 完成任务次数需求
		public string TimeLimit;		// 时间限制
		public string PlayerDesc;		// 玩家描述
		public ushort[] DupMark;			// 副本标记
		public int RemainMins;			// 剩余时间(分)
		public string RemainStr;		// 剩余时间提示语
		public string IsOrg;			//是否限制组织 
	}

	/// <summary>
	/// Pairs a scene number with a map from player id to name. DupDetail2 is filled one member at a
	/// time through SetShowMemberList, and DupDetailFromInfo2 is rebuilt whole by RevDupDetail.
	/// </summary>
	public struct rDupDetail2
	{
		public ushort wSceneNo;
		public Dictionary<int, string> MemberList;		// mem.Player_Id, spl.RoleName
	}

	/// <summary>
	/// Filled by SetDupInnerInfo from status packets. Member add and remove packets also change its
	/// joinCnt and openId, and RevDupKillNum writes the kill progress into its arrays.
	/// </summary>
	public rDupDetail DupDetail = new rDupDetail();

	public rDupDetail2 DupDetail2 = new rDupDetail2();

	/// <summary>
	/// Filled by SetDetailFormInfo when a detail packet arrives. RevMemberAddOne and
	/// RevMemberDelOne keep its joinCnt current while the same scene is being previewed.
	/// </summary>
	public rDupDetail DupDetailFromInfo = new rDupDetail();

	public rDupDetail2 DupDetailFromInfo2 = new rDupDetail2();

	/// <summary>
	/// Holds ten scene numbers per table entry, recomputed after each AddDmScene. InDmSysScene uses
	/// it as the upper bound of the accepted range.
	/// </summary>
	private ushort RealDmSceneSum = 0;

	public List<rOwnDmScene> OwnDmScene = new List<rOwnDmScene>();	// Account 拥有的各类副本案例
	public ushort dmCnt
	{
		get
		{
			return (ushort)OwnDmScene.Count;
		}
	}
	/// <summary>
	/// Holds indexes into OwnDmScene, ordered by wDupLimitLv from low to high. The entries
	/// themselves stay in creation order.
	/// </summary>
	public List<int> SortDmSceneList = new List<int>();	// for precreat

	/// <summary>
	/// Holds one page of the server's open-dungeon list. RevInitList and RevListAddOne each keep at
	/// most four entries.
	/// </summary>
	public rDuplicationInfo DuplicationInfo = new rDuplicationInfo();
	/// <summary>
	/// Holds positive, unique player ids. RevMemberList rebuilds it and RevMemberAddOne appends to
	/// it. RevMemberDelOne only reads it to decide whether the leaving player belongs to the
	/// player's own dungeon.
	/// </summary>
	public List<int> DupMemberIDList = new List<int>();//存放副本成员的歸檔号

	/// <summary>
	/// 初始化
	/// </summary>
	void Awake ()
	{
		// These creations make the list-based handlers usable before the first RevInitList runs.
		DuplicationInfo.DuplicationInfoList = new List<rOneDuplicationInfo>();

		// KillNum has 12 rows of 4 columns, and the shown handlers use columns 1 to 3. DupMark
		// uses slots 1 and 3. RevDupKillNum indexes rows directly from the packet.
		DupDetail.KillNum = new ushort[12, 4];
		DupDetail.DupMark = new ushort[4];
		DupDetail2.MemberList = new Dictionary<int, string>();

		DupDetailFromInfo.KillNum = new ushort[12, 4];
		DupDetailFromInfo.DupMark = new ushort[4];
		DupDetailFromInfo2.MemberList = new Dictionary<int, string>();
	}

	#region demoFunc

	/// <summary>
	/// 創造可用副本
	/// </summary>
	/// <param name="wSceneNo"></param>
	/// <param name="wDupLimitLv"></param>
	public void AddDmScene(ushort wSceneNo , ushort wDupLimitLv)
	{
		// The count is checked before the add, so the table never holds more than 25 entries, and
		// later calls are dropped silently.
		if (dmCnt+1 > 25)
		{
			return;
		}

		// Scene 0 is rejected, so dmId is never 0 for a stored entry. GetDmSceneToEveNo uses 0 as
		// its "not found" result.
		if (wSceneNo == 0)
		{
			return;
		}

		bool doAdd = false;
		rOwnDmScene addDmScene = new rOwnDmScene();
		addDmScene.dmId = wSceneNo;
		addDmScene.wDupLimitLv = wDupLimitLv;
		addDmScene.isLoad = false;
		addDmScene.IsUsed = 1;
	
		// Slot 0 stays 0, and slots 1 to 10 get consecutive numbers based on the count before the
		// add. For example, the first entry gets 61501 to 61510 and the second gets 61511 to
		// 61520.
		addDmScene.RealSceneNum = new ushort[11];
		for (int iMainIndex = 1; iMainIndex < addDmScene.RealSceneNum.Length; iMainIndex++)
		{ 
			addDmScene.RealSceneNum[iMainIndex] = (ushort)(61501 + (ushort) (dmCnt) *10 + ((ushort) (iMainIndex-1)));
		}

		// The new entry's index in OwnDmScene after the Add that follows.
		int iCreateIndex = OwnDmScene.Count;
		int iSortIndex = 0;

		OwnDmScene.Add(addDmScene);

		// sort dmLv
		if (SortDmSceneList.Count == 0)
		{
			SortDmSceneList.Add(iCreateIndex);
		}
		else
		{
			doAdd = true;
			// The new index goes in front of the first entry with a strictly higher level, so
			// equal levels keep their creation order. For example, with levels [10, 30] an entry
			// of level 20 goes to position 1, and a second entry of level 10 goes after the first
			// one.
			for (int iMainIndex = 0; iMainIndex < SortDmSceneList.Count; iMainIndex++)
			{
				iSortIndex = SortDmSceneList[iMainIndex];
				if (OwnDmScene[iSortIndex].wDupLimitLv > OwnDmScene[iCreateIndex].wDupLimitLv)
				{
					doAdd = false;
					SortDmSceneList.Insert(iMainIndex, iCreateIndex);
					break;
				}
			}

			if (doAdd)
			{
				SortDmSceneList.Add(iCreateIndex);
			}
		}

		// dmCnt already includes the new entry, so after one add the value is 10 and after two
		// adds it is 20.
		RealDmSceneSum = (ushort)(dmCnt * 10); 
	}

	/// <summary>
	/// 是否在可用場景內
	/// </summary>
	/// <param name="wSceneNo"></param>
	/// <returns></returns>
	public bool InDmSysScene(ushort wSceneNo)
	{
		bool isInSys = false;
		// Both bounds are inclusive. With one entry, RealDmSceneSum is 10, so 61501 through 61511
		// return true and 61500 or 61512 return false.
		if (wSceneNo < 61501)
		{
			return isInSys;
		}

		if (wSceneNo > (61501 + RealDmSceneSum))
		{
			return isInSys;
		}

		return true;
	}

	/// <summary>
	/// 由副本實做群派發的案例R121到案例群中的真實案例編號
	/// </summary>
	/// <param name="wSceneNo"></param>
	/// <returns></returns>
	public ushort GetDmSceneToEveNo(ushort wSceneNo)
	{
		ushort iDmSceneNo = 0;
		int iDmIndex = 0;
		if (!InDmSysScene(wSceneNo))
		{
			return iDmSceneNo;
		}

		// The ushort is promoted to int and divided as an integer, so every ten scene numbers map
		// to one entry. For example, 61515 gives 14 / 10 = 1, then 1 + 1 = 2, which is the second
		// entry.
		iDmIndex = 1 + Mathf.FloorToInt((wSceneNo-61501)/10);
		if (iDmIndex <= 0 || iDmIndex > dmCnt)
		{
			return iDmSceneNo;
		}
		// Converts the one-based entry number to a zero-based index into OwnDmScene.
		iDmIndex -= 1;

		return OwnDmScene[iDmIndex].dmId;
	}
	#endregion

	/// <summary>
	/// byNowPage is sent back to the server when the list has to be fetched again. RevListAddOne
	/// compares it with byTotalPage.
	/// </summary>
	public struct rDuplicationInfo
	{
		public byte byTotalPage;
		public byte byNowPage;
		public List<rOneDuplicationInfo> DuplicationInfoList;
	}

	/// <summary>
	/// byJoinCount is kept current by DoFreshDuplicationInfoList when members join or leave.
	/// </summary>
	public struct rOneDuplicationInfo
	{
		public ushort wSceneNo;
		public string OpenName;
		public string MsgDesc;
		public byte byJoinCount;
		public string strOrg;
	}

	/// <summary>
	/// RealSceneNum has 11 slots, and only slots 1 to 10 are filled by AddDmScene. IsUsed is set to
	/// 1 on creation.
	/// </summary>
	public struct rOwnDmScene
	{
		public ushort dmId;
		public ushort wDupLimitLv;
		public ushort[] RealSceneNum;
		public bool isLoad;	// unused
		public byte IsUsed;
	}

	//清除資料
	public void Clear()
	{
	}

	/// <summary>
	/// The old list is emptied before the struct is replaced, so any code still holding the old
	/// list sees it empty. The page counters drop back to 0 with the new struct.
	/// </summary>
	private void ClearDuplicationInfo()
	{
		if (this.DuplicationInfo.DuplicationInfoList != null)
		{
			this.DuplicationInfo.DuplicationInfoList.Clear();
		}
		this.DuplicationInfo = new rDuplicationInfo();
		this.DuplicationInfo.DuplicationInfoList = new List<rOneDuplicationInfo>();
	}

	/// <summary>
	/// Stops showing other players and resets the player's dungeon status before the detail is
	/// rebuilt. It does nothing more when no player is in game. DupDetail2 keeps its dictionary
	/// instance and is only emptied.
	/// </summary>
	private void ClearDetail()
	{
		if (WL.GameManager != null)
		{
			WL.GameManager.deveShowAllOtherPlayers = false;
		}

		Cplayer gamer = WL.InGamePlayer;
		if (gamer == null)
		{
			return;
		}
		// The struct is replaced as a whole, so KillNum and DupMark are sized again here with the
		// same sizes as in Awake.
		gamer.DupStatus = new Cplayer.rDupStatus();
		this.DupDetail = new rDupDetail();
		this.DupDetail.KillNum = new ushort[12, 4];
		this.DupDetail.DupMark = new ushort[4];
		this.DupDetail2.wSceneNo = 0;
		this.DupDetail2.MemberList.Clear();
	}

	/// <summary>
	/// Updates the join count of a listed dungeon in place. Scenes outside the dungeon range, a
	/// count of 0 and scenes that are not listed are ignored.
	/// </summary>
	private void DoFreshDuplicationInfoList(ushort wSceneNum, byte byJoinCount)
	{
		if (!InDmSysScene(wSceneNum))
		{
			return;
		}
		if (byJoinCount == 0)
		{
			return;
		}
		rOneDuplicationInfo data = new rOneDuplicationInfo();
		for (int iMainIndex = 0; iMainIndex < DuplicationInfo.DuplicationInfoList.Count ; iMainIndex++)
		{
			if (DuplicationInfo.DuplicationInfoList[iMainIndex].wSceneNo == wSceneNum)
			{
				// The list holds structs, so the element is copied, changed and written back.
				// Changing the copy alone would leave the list unchanged.
				data = DuplicationInfo.DuplicationInfoList[iMainIndex];
				data.byJoinCount = byJoinCount;
				DuplicationInfo.DuplicationInfoList[iMainIndex] = data;
				break;
			}
		}
	}

	/// <summary>
	/// Sets the timer to the full time limit from scene data, which is used when a dungeon starts.
	/// Later RevDupRemainTime and RevMsg packets overwrite it.
	/// </summary>
	private void SetDupRemainTime()
	{
		if (DupDetail.SceneNum == 0)
		{
			return;
		}
		COneSceneData data = DataMgrs.SceneData.FindOne(DupDetail.SceneNum);
		// A looked-up record with ID 0 is treated as a missing scene.
		if (data.ID == 0)
		{
			return;
		}

		DupDetail.RemainMins = (int)data.DupLimitTime;

		if (UIHandle.UI_MiniMapForm != null)
		{
			UIHandle.UI_MiniMapForm.SetDupRemainTimeShow(DupDetail.RemainMins);
		}
	}


	/// <summary>
	/// Fills DupDetail, the player's own dungeon, from the packet values and the scene data table.
	/// Scenes outside the dungeon range or missing from the table leave DupDetail unchanged.
	/// </summary>
	private void SetDupInnerInfo(ushort wSceneNum, byte byCount, string msg, int iOpenPID, bool bShowDetailForm)
	{
		if (!InDmSysScene(wSceneNum))
		{
			return;
		}
		COneSceneData data = DataMgrs.SceneData.FindOne(wSceneNum);
		if (data.ID == 0)
		{
			return;
		}

		DupDetail.SceneNum = wSceneNum;
		DupDetail.joinCnt = byCount;
		DupDetail.openId = iOpenPID;

		// Each limit field starts as a "none" text and is replaced only when the scene data gives
		// a positive value.
		DupDetail.LvLimit = "无";
		DupDetail.TimeLimit = "无";
		DupDetail.NeedNum = "无";
		DupDetail.IsOrg = "无";

		if (data.DupLimitLv > 0)
		{
			DupDetail.LvLimit = data.DupLimitLv.ToString();
		}
		if (data.DupLimitTime > 0)
		{
			DupDetail.TimeLimit = g_Func.GetTrainRemainTimeMsg(data.DupLimitTime);
		}
		if (data.IsDupMis > 0)
		{
			DupDetail.NeedNum = data.IsDupMis.ToString();
		}
		if (data.IsOrg > 0)
		{
			DupDetail.IsOrg = "有";//原台湾为是
		}

		// A positive DupMark selects mark data, and its name and the text of step 1 become the
		// mission text. Otherwise the scene's own name is used for both the mission name and the
		// description.
		if (data.DupMark > 0)
		{
			// The stored value is offset by one, so 0 means "no mark". For example, a DupMark of 5
			// looks up mark id 4.
			ushort usNpcid = (ushort)(data.DupMark - 1);
			COneMarkData data2 = DataMgrs.MarkData.FindOne(usNpcid);
			DupDetail.missionName = data2.Name;
			DupDetail.missionDesc = data2.GetStepDesc(1);
		}
		else
		{
			DupDetail.missionName = data.Name;
			DupDetail.missionDesc = data.Name;
		}

		DupDetail.PlayerDesc = msg;

		if (bShowDetailForm)
		{
			if (Game.Logic.UIHandle.DuplicationForm != null)
			{
				Game.Logic.UIHandle.DuplicationForm.SetDunjoininfo();
			}
		}
	}

	/// <summary>
	/// Same rules as SetDupInnerInfo, but it writes DupDetailFromInfo, the record for the dungeon
	/// being previewed, so viewing another dungeon never changes the player's own detail.
	/// </summary>
	private void SetDetailFormInfo(ushort wSceneNum, byte byCount, string msg, int iOpenPID, bool bShowDetailForm)
	{
		if (!InDmSysScene(wSceneNum))
		{
			return;
		}
		COneSceneData data = DataMgrs.SceneData.FindOne(wSceneNum);
		if (data.ID == 0)
		{
			return;
		}

		DupDetailFromInfo.SceneNum = wSceneNum;
		DupDetailFromInfo.joinCnt = byCount;
		DupDetailFromInfo.openId = iOpenPID;
		
		DupDetailFromInfo.LvLimit = "无";
		DupDetailFromInfo.TimeLimit = "无";
		DupDetailFromInfo.NeedNum = "无";
		DupDetailFromInfo.IsOrg = "无";
		
		if (data.DupLimitLv > 0)
		{
			DupDetailFromInfo.LvLimit = data.DupLimitLv.ToString();
		}
		if (data.DupLimitTime > 0)
		{
			DupDetailFromInfo.TimeLimit = g_Func.GetTrainRemainTimeMsg(data.DupLimitTime);
		}
		if (data.IsDupMis > 0)
		{
			DupDetailFromInfo.NeedNum = data.IsDupMis.ToString();
		}
		if (data.IsOrg > 0)
		{
			DupDetailFromInfo.IsOrg = "有";//原台湾为是
		}
		
		if (data.DupMark > 0)
		{
			ushort usNpcid = (ushort)(data.DupMark - 1);
			COneMarkData data2 = DataMgrs.MarkData.FindOne(usNpcid);
			DupDetailFromInfo.missionName = data2.Name;
			DupDetailFromInfo.missionDesc = data2.GetStepDesc(1);
		}
		else
		{
			DupDetailFromInfo.missionName = data.Name;
			DupDetailFromInfo.missionDesc = data.Name;
		}
		
		DupDetailFromInfo.PlayerDesc = msg;
		
		if (bShowDetailForm)
		{
			if (Game.Logic.UIHandle.DuplicationForm != null)
			{
				Game.Logic.UIHandle.DuplicationForm.SetDunjoininfo();
			}
		}
	}

	/// <summary>
	/// only for detail 使用, 要核对ID, 不能被动刷新
	/// </summary>
	/// <param name="iPID"></param>
	/// <param name="name"></param>
	private void SetShowMemberList(int iPID, string name)
	{
		// Ids of 0 or below are ignored. A repeated id keeps the name that was stored first.
		if (iPID <= 0)
		{
			return;
		}

		if (!DupDetail2.MemberList.ContainsKey(iPID))
		{
			DupDetail2.MemberList.Add(iPID, name);
		}
	}

	public override void ResetOnLogout()
	{
		Clear();
	}

	void DelaySetUpdateIconSign()
	{
		if (UIHandle.UI_MiniMapForm != null)
		{
			UIHandle.UI_MiniMapForm.UpdateIconSign = true;
		}
	}

	/// <summary>
	/// Each case reads its own fields starting at iPos. An unknown kind, or kind 14, consumes
	/// nothing past the kind byte.
	/// </summary>
	public void RevServerPacket(string strPacket, ref int iPos, byte byKind)
	{
		switch (byKind)
		{
		case 1:
			RevInitList(strPacket, ref iPos);
			break;
		case 2:
			RevMsg(strPacket, ref iPos);
			break;
		case 3:
			DupDetailRevMsg(strPacket, ref iPos);
			break;
		case 4:
			RevDupDetail(strPacket, ref iPos);
			break;
		case 5:
			RevPlayerDupStatus(strPacket, ref iPos);
			break;
		case 6:
			RevMemberList(strPacket, ref iPos);
			break;
		case 7:
			RevMemberAddOne(strPacket, ref iPos);
			break;
		case 8:
			RevListAddOne(strPacket, ref iPos);
			break;
		case 9:
			RevDupRemainTime(strPacket, ref iPos);
			break;
		case 10:
			RevDupKillNum(strPacket, ref iPos);
			break;
		case 11:
			RevListDelOne(strPacket, ref iPos);
			break;
		case 12:
			RevMemberDelOne(strPacket, ref iPos);
			break;
		case 13:
			RevDupStartNum(strPacket, ref iPos);
			break;
		case 14:
			break;
		}
	}

	/// <summary>
	/// Replaces the shown page of open dungeons. Each entry has the scene number, the opener name
	/// (length byte plus bytes), the message (length byte plus Unicode string), the join count and
	/// the organisation text (length byte plus bytes).
	/// </summary>
	private void RevInitList(string strPacket, ref int iPos)
	{
		ClearDuplicationInfo();
		byte len = 0;
		DuplicationInfo.byTotalPage = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
		DuplicationInfo.byNowPage = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
		byte[] array;

		byte byIndex = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
		rOneDuplicationInfo data;
		for (int iMainIndex = 0; iMainIndex < byIndex; iMainIndex++)
		{
			// Only four entries are kept. From the fifth entry on the loop stops without reading
			// the rest of the packet.
			if (iMainIndex >= 4)
			{
				break;
			}

			data = new rOneDuplicationInfo();
			data.wSceneNo = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
			len = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
			array = CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, len);
			data.OpenName = GTransWordsFunc.GetString(array, false);
			len = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
			string UnicodestrMsg = CBaseConnect.PacketReadOne<string>(strPacket, ref iPos, len);
			data.MsgDesc = GTransWordsFunc.Unicode_CharToStr(UnicodestrMsg);
			data.byJoinCount = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
			
			len = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
			array = CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, len);
			data.strOrg = GTransWordsFunc.GetString(array, false);

			DuplicationInfo.DuplicationInfoList.Add(data);

			// The hint is switched off and then checked again for each listed scene, so a red hint
			// shows again when any listed scene qualifies.
			if (CMainForm.Instance != null)
			{
				CMainForm.Instance.SetDupHintActive(false);
				CMainForm.Instance.CheckDupAndShowRedHint(data.wSceneNo);
			}
		}

		if (Game.Logic.UIHandle.DuplicationForm != null)
		{
			Game.Logic.UIHandle.DuplicationForm.SetCurrentCreateDunList();
		}
	}

	/// <summary>
	/// Turns a result code into a short on-screen message. Codes that are not listed show nothing.
	/// </summary>
	private void RevMsg(string strPacket, ref int iPos)
	{
		byte MsgType = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
		switch (MsgType)
		{
		case 0:	 // 創造副本成功
			// After a successful creation the client asks for the creation list again instead of
			// adding the entry locally.
			WL.GameManager.FConnect.SedMessage((byte)NonPlayerChar.ALLIANCE_SECRETARY, (byte)ECommunicateType.AS_CALL_DUNGEON_CREAT_LIST, string.Empty);
			UIHandle.AC_shortMsgForm.showMsg("创造副本成功", 2f);
			break;
		case 1:  // 該副本數量已達上限
			UIHandle.AC_shortMsgForm.showMsg("该副本数量已达上限", 2f);
			break;
		case 2:  // 等級不足
			UIHandle.AC_shortMsgForm.showMsg("等级不足", 2f);
			break;
		case 3:
			UIHandle.AC_shortMsgForm.showMsg("今日已解过此副本", 2f);
			break;
		case 4:	  // 副本完成(變) - 通知
			// The warning shows only while the player stands in a dungeon scene, but the
			// ten-minute countdown below is set in every case.
			if (WL.InGamePlayer != null)
			{
				if (InDmSysScene(WL.InGamePlayer.SceneNum))
				{
					UIHandle.AC_shortMsgForm.showMsg("此副本已完成请赶快领取奖励喔", 2f);
					UIHandle.AC_shortMsgForm.showMsg("系统将在10分钟后清除副本", 2f);
				}
			}
			this.DupDetail.RemainMins = 10;
			this.DupDetail.RemainStr = "还有";
			if (UIHandle.UI_MiniMapForm != null)
			{
				UIHandle.UI_MiniMapForm.SetDupRemainTimeShow(DupDetail.RemainMins);
			}
			break;
		case 5: // 逾時(變) - 通知
			if (WL.InGamePlayer != null)
			{
				if (InDmSysScene(WL.InGamePlayer.SceneNum))
				{
					UIHandle.AC_shortMsgForm.showMsg("系统将在5分钟后清除副本", 2f);
					UIHandle.AC_shortMsgForm.showMsg("请还在副本的玩家尽快离开喔", 2f);
				}
			}
			this.DupDetail.RemainMins = 5;
			this.DupDetail.RemainStr = "还有";
			if (UIHandle.UI_MiniMapForm != null)
			{
				UIHandle.UI_MiniMapForm.SetDupRemainTimeShow(DupDetail.RemainMins);
			}
			break;
		case 6:
			UIHandle.AC_shortMsgForm.showMsg("此副本已进行清除，无法传送", 2f);
			break;
		case 7: //(變) - 通知
			if (WL.InGamePlayer != null)
			{
				if (InDmSysScene(WL.InGamePlayer.SceneNum))
				{
					UIHandle.AC_shortMsgForm.showMsg("此副本已超过完成时限", 2f);
				}
			}
			this.DupDetail.RemainMins = 10;
			this.DupDetail.RemainStr = "还有";
			if (UIHandle.UI_MiniMapForm != null)
			{
				UIHandle.UI_MiniMapForm.SetDupRemainTimeShow(DupDetail.RemainMins);
			}
			break;
		case 8:// 不支援 進入副本 - 顯示
			UIHandle.AC_shortMsgForm.showMsg("该场景系统无法传送至副本", 2f);
			UIHandle.AC_shortMsgForm.showMsg("请由副本接口进入副本", 2f);
			// Cases 8 and 9 schedule a page refresh, so the dungeon form goes back to the page
			// that matches the player's status.
			this.DoDelaySetChoosePageByDupStatus();
			break;
		case 9:// 忙碌/交易中 無法進入(變) - 顯示
			UIHandle.AC_shortMsgForm.showMsg("玩家忙碌中无法传送至副本", 2f);
      	    UIHandle.AC_shortMsgForm.showMsg("请由副本接口进入副本", 2f);
			this.DoDelaySetChoosePageByDupStatus();
			break;
		case 10:
			UIHandle.AC_shortMsgForm.showMsg("系统清除副本场景", 2f);
			break;
		case 11:
			UIHandle.AC_shortMsgForm.showMsg("此副本暂不开放", 2f);
			break;
		case 12:
			UIHandle.AC_shortMsgForm.showMsg("请稍候再建立副本", 2f);
			break;
		case 13:
			UIHandle.AC_shortMsgForm.showMsg("输入的字符中含有不合法的字符", 2f);
			break;
		case 14:
			UIHandle.AC_shortMsgForm.showMsg("请先离开协力队伍", 2f);
			break;
		case 15:
			UIHandle.AC_shortMsgForm.showMsg("请先离开大型交通工具", 2f);
			break;
		case 255:	  // 創造副本失敗
			UIHandle.AC_shortMsgForm.showMsg("创造副本失败", 2f);
			break;
		}
	}

	/// <summary>
	/// Handles the replies to a join request. The codes for started, cancelled and ended dungeons
	/// ask the server again for the current list page, because that dungeon leaves the list.
	/// </summary>
	private void DupDetailRevMsg(string strPacket, ref int iPos)
	{
		string strMsg = string.Empty;
		byte MsgType = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
		switch (MsgType)
		{
		case 0:	// 加入副本成功(變) ClientToPlayer
			UIHandle.AC_shortMsgForm.showMsg("加入副本成功", 2f);

			if (Game.Logic.UIHandle.DuplicationForm != null)
			{
				Game.Logic.UIHandle.DuplicationForm.DoCloseDunjoininfoForm();
			}
			break;
		case 1: // 該副本人數已達上限(變) ClientToPlayer
			UIHandle.AC_shortMsgForm.showMsg("该副本人数已达上限", 2f);
			break;
		case 2: // 等級不足(變) ClientToPlayer
			UIHandle.AC_shortMsgForm.showMsg("等级不足", 2f);
			break;
		case 3: // 該副本已開始(變) ClientToPlayer + AllPlayer
			 // The current page number is packed as a single character to become the request body.
			 strMsg = CBaseConnect.ByteToChar(DuplicationInfo.byNowPage);
            WL.GameManager.FConnect.SedMessage((byte)NonPlayerChar.ALLIANCE_SECRETARY, (byte)ECommunicateType.AS_CALL_DUNGEON_CHANGE, strMsg);
			UIHandle.AC_shortMsgForm.showMsg("该副本已开始", 2f);
			if (Game.Logic.UIHandle.DuplicationForm != null)
			{
				Game.Logic.UIHandle.DuplicationForm.DoCloseDunjoininfoForm();
			}
			break;
		case 4:// 該副本已取消(變) ClientToPlayer + AllPlayer
			strMsg = CBaseConnect.ByteToChar(DuplicationInfo.byNowPage);
			WL.GameManager.FConnect.SedMessage((byte)NonPlayerChar.ALLIANCE_SECRETARY, (byte)ECommunicateType.AS_CALL_DUNGEON_CHANGE, strMsg);
            UIHandle.AC_shortMsgForm.showMsg("该副本已取消", 2f);
			if (Game.Logic.UIHandle.DuplicationForm != null)
			{
				Game.Logic.UIHandle.DuplicationForm.DoCloseDunjoininfoForm();
			}
			break;
		case 5: // 今日已解過任務 ClientToPlayer
			UIHandle.AC_shortMsgForm.showMsg("今日已解过此副本", 2f);
			break;
		case 6:// 該副本已結束(變) ClientToPlayer + AllPlayer
			strMsg = CBaseConnect.ByteToChar(DuplicationInfo.byNowPage);
			WL.GameManager.FConnect.SedMessage((byte)NonPlayerChar.ALLIANCE_SECRETARY, (byte)ECommunicateType.AS_CALL_DUNGEON_CHANGE, strMsg);
			UIHandle.AC_shortMsgForm.showMsg("该副本已结束", 2f);
			if (Game.Logic.UIHandle.DuplicationForm != null)
			{
				Game.Logic.UIHandle.DuplicationForm.DoCloseDunjoininfoForm();
			}
			break;
		case 7:// 參加副本組織不符(變)
					UIHandle.AC_shortMsgForm.showMsg("加入副本的组织不符", 2f);
			if (Game.Logic.UIHandle.DuplicationForm != null)
			{
				Game.Logic.UIHandle.DuplicationForm.DoCloseDunjoininfoForm();
			}
			break;
		case 14:
			UIHandle.AC_shortMsgForm.showMsg("请先离开协力队伍", 2f);
			if (Game.Logic.UIHandle.DuplicationForm != null)
			{
				Game.Logic.UIHandle.DuplicationForm.DoCloseDunjoininfoForm();
			}
			break;
		case 15:
			UIHandle.AC_shortMsgForm.showMsg("请先离开大型交通工具", 2f);
			break;
		case 255:	 // 參加副本失敗(變) ClientToPlayer
			UIHandle.AC_shortMsgForm.showMsg("加入副本失败", 2f);
			break;
		}
	}

	/// <summary>
	/// Rebuilds the preview member map from byCount entries, each a length byte, name bytes and an
	/// int player id. A repeated id keeps its first name.
	/// </summary>
	private void RevDupDetail(string strPacket, ref int iPos)
	{
		string strMsg = string.Empty;
		DupDetailFromInfo2.wSceneNo = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
		byte byCount = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
		int iPID = 0;
		string name = string.Empty;

		byte len = 0;

		DupDetailFromInfo2.MemberList.Clear();
		{
			byte[] array;
			for (int iMainIndex = 1; iMainIndex <= byCount; iMainIndex++)
			{
				len = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
				array = CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, len);
				name = GTransWordsFunc.GetString(array, false);
				iPID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
				if (!DupDetailFromInfo2.MemberList.ContainsKey(iPID))
				{
					DupDetailFromInfo2.MemberList.Add(iPID, name);
				}
			}
		}

		// The packet carries no message or opener id, so the message is passed as empty and the
		// earlier openId is kept. byCount becomes joinCnt, including any repeated ids.
		SetDetailFormInfo(DupDetailFromInfo2.wSceneNo, byCount, strMsg, DupDetailFromInfo.openId, true);
	}

	/// <summary>
	/// Updates the player's own dungeon status. Nothing is read when no player is in game, so the
	/// packet's remaining fields are left unread in that case.
	/// </summary>
	private void RevPlayerDupStatus(string strPacket, ref int iPos)
	{
		Cplayer gamer = WL.InGamePlayer;
		if (gamer == null)
		{
			return;
		}
		byte ByType = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
		switch (ByType)
		{
		case 1:
			{
				// Type 1 carries the status, scene, member count, length-prefixed message and
				// opener id, in that order.
				byte st = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
				ushort scene = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
				byte wmm = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
				byte len = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
				byte[] array = CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, (int)len);
				string strMsg = GTransWordsFunc.GetString(array, false);
				int OpenId = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);

				gamer.DupStatus.Status = st;
				gamer.DupStatus.Scene = scene;
				// false keeps the detail form closed while the player's own detail is refreshed in
				// the background.
				SetDupInnerInfo(scene, wmm, strMsg, OpenId, false);

				this.DoDelaySetChoosePageByDupStatus();

				// Kill progress and timer are reset after the detail is filled, so a status of 1
				// leaves fresh zeroed arrays.
				if (st == 1) // 離開副本
				{
					this.DupDetail.KillNum = new ushort[12, 4];
					this.DupDetail.DupMark = new ushort[4];
					this.DupDetail.RemainMins = 0;
					this.DupDetail.RemainStr = string.Empty;
				}
			}
			break;
		case 2: // 離開副本
			// Leaving clears the whole detail, including the member map, before the page refresh
			// runs.
			ClearDetail();
			this.DoDelaySetChoosePageByDupStatus();
			UIHandle.AC_shortMsgForm.showMsg("已离开目前的副本", 2f);

			if (CMainForm.Instance != null)
			{
				CMainForm.Instance.SetDupBunActive(true);
			}
			break;
		case 3:// 副本開始(變)
			if (WL.GameManager != null)
			{
				WL.GameManager.deveShowAllOtherPlayers = true;
			}
			 // Status 2 marks the dungeon as started. The timer is then reset from the scene's
			 // time limit.
			 gamer.DupStatus.Status = 2;
			SetDupRemainTime();
			UIHandle.AC_shortMsgForm.showMsg("副本开始罗", 2f);

			if (CMainForm.Instance != null)
			{
				CMainForm.Instance.SetDupBunActive(true);
			}
			break;
		case 4:
			// Rejection by the creator is handled the same way as leaving, with an extra message.
			ClearDetail();
			this.DoDelaySetChoosePageByDupStatus();
			UIHandle.AC_shortMsgForm.showMsg("创造者婉拒你加入此副本", 2f);
			UIHandle.AC_shortMsgForm.showMsg("已离开目前的副本", 2f);
			break;
		}
	}

	/// <summary>
	/// Rebuilds DupMemberIDList. The first four bytes are read only to advance iPos.
	/// </summary>
	private void RevMemberList(string strPacket, ref int iPos)
	{
		byte usIndex = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
		byte nowPage = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
		byte joinCnt = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
		byte byMaxCnt = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
		DupMemberIDList.Clear();
		int iPID = 0;
		// All byMaxCnt ids are read, even empty slots, so that iPos stays aligned. Ids of 0 or
		// below and repeated ids are skipped.
		for (int iMainIndex = 1; iMainIndex <= byMaxCnt; iMainIndex++)
		{
			iPID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
			if (iPID > 0)
			{
				if (DupMemberIDList.IndexOf(iPID) == -1)
				{
					DupMemberIDList.Add(iPID);
				}
			}
		}

		// The member page is redrawn only when it is the page being shown.
		if (Game.Logic.UIHandle.DuplicationForm != null)
		{
			if (Game.Logic.UIHandle.DuplicationForm.GetNowChoosePage() == CUI_DuplicationForm.E_Page.Member)
			{
				Game.Logic.UIHandle.DuplicationForm.DoOpenDupMemberInfoForm(false);
			}
		}
	}

	/// <summary>
	/// Handles one member joining scene SceneNo. Ids or scene numbers of 0 cause no change.
	/// </summary>
	private void RevMemberAddOne(string strPacket, ref int iPos)
	{
		byte usIndex = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
		byte joinCnt = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
		int iPID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
		ushort SceneNo = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);

		string name = string.Empty;
		
		if (iPID > 0 && SceneNo > 0)
		{
			this.DoFreshDuplicationInfoList(SceneNo, joinCnt);

			// The previewed dungeon gets the new count. Its name map only gains the member when
			// the player can be found by HumManage.
			if (DupDetailFromInfo.SceneNum == SceneNo)
			{
				DupDetailFromInfo.joinCnt = joinCnt;
				
				if (DupDetailFromInfo2.MemberList.ContainsKey(iPID))
				{
				}
				else
				{
					// Names come from players the client already knows. When the player cannot be
					// found, no name is added, but the count still changes.
					CBasePlayer player = WL.GameManager.HumManage.FindPlayer(iPID);
					if (player != null)
					{
						name = player.Name;
						if (!DupDetailFromInfo2.MemberList.ContainsKey(iPID))
						{
							DupDetailFromInfo2.MemberList.Add(iPID, name);
						}
					}
				}
			}


			// For the player's own dungeon the id always goes into DupMemberIDList, even when no
			// name can be found for the member map.
			if (DupDetail.SceneNum == SceneNo)
			{
				DupDetail.joinCnt = joinCnt;
				if (DupMemberIDList.IndexOf(iPID) == -1)
				{
					DupMemberIDList.Add(iPID);
				}
				{
					if (DupDetail2.MemberList.ContainsKey(iPID))
					{
					}
					else
					{
						CBasePlayer player = WL.GameManager.HumManage.FindPlayer(iPID);
						if (player != null)
						{
							name = player.Name;
							SetShowMemberList(iPID, name);
						}
					}
				}

				// An open preview form is redrawn from DupDetailFromInfo, even when it is showing
				// a different scene.
				if (Game.Logic.UIHandle.DuplicationForm != null)
				{
					if (Game.Logic.UIHandle.DuplicationForm.GetDunjoininfoActive())
					{
						SetDetailFormInfo(this.DupDetailFromInfo.SceneNum, this.DupDetailFromInfo.joinCnt, this.DupDetailFromInfo.PlayerDesc, this.DupDetailFromInfo.openId, true);
					}
				}

				// Only the page being shown is redrawn.
				if (Game.Logic.UIHandle.DuplicationForm != null)
				{
					if (Game.Logic.UIHandle.DuplicationForm.GetNowChoosePage() == CUI_DuplicationForm.E_Page.Member)
					{
						Game.Logic.UIHandle.DuplicationForm.DoOpenDupMemberInfoForm(false);
					}
					else if (Game.Logic.UIHandle.DuplicationForm.GetNowChoosePage() == CUI_DuplicationForm.E_Page.Info)
					{
						Game.Logic.UIHandle.DuplicationForm.DoOpenDuninformationForm();
					}
					else if (Game.Logic.UIHandle.DuplicationForm.GetNowChoosePage() == CUI_DuplicationForm.E_Page.Choose)
					{
						Game.Logic.UIHandle.DuplicationForm.DoOpenChooseDupForm();
					}
				}
			}
		}
	}

	/// <summary>
	/// The first byte is the server's total page count. A new entry only belongs on the last page,
	/// so it is added only while that page is the one shown.
	/// </summary>
	private void RevListAddOne(string strPacket, ref int iPos)
	{
		DuplicationInfo.byTotalPage = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
		if (DuplicationInfo.byTotalPage != DuplicationInfo.byNowPage)
		{
			return;
		}

		// The four-entry page limit matches the cap in RevInitList.
		if (DuplicationInfo.DuplicationInfoList.Count >= 4)
		{
			return;
		}
		byte len = 0;
		rOneDuplicationInfo data = new rOneDuplicationInfo();
		data.wSceneNo = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
		len = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
		byte[] array = CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, len);
		data.OpenName = GTransWordsFunc.GetString(array, false);
		len = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
		string UnicodestrMsg = CBaseConnect.PacketReadOne<string>(strPacket, ref iPos, len);
		data.MsgDesc = GTransWordsFunc.Unicode_CharToStr(UnicodestrMsg);
		data.byJoinCount = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
		len = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
		array = CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, len);
		data.strOrg = GTransWordsFunc.GetString(array, false);

		// A scene that is already listed is dropped, so repeated packets do not duplicate rows.
		for (int iMainIndex = 0; iMainIndex < DuplicationInfo.DuplicationInfoList.Count; iMainIndex++)
		{
			if (DuplicationInfo.DuplicationInfoList[iMainIndex].wSceneNo == data.wSceneNo)
			{
				return;
			}
		}
		DuplicationInfo.DuplicationInfoList.Add(data);

		if (CMainForm.Instance != null)
		{
			CMainForm.Instance.SetDupHintActive(false);
			CMainForm.Instance.CheckDupAndShowRedHint(data.wSceneNo);
		}

		if (Game.Logic.UIHandle.DuplicationForm != null)
		{
			Game.Logic.UIHandle.DuplicationForm.SetCurrentCreateDunList();
		}
	}

	/// <summary>
	/// Record 1 carries the remaining minutes as an int. Record 2 only shows a message. Other
	/// values are ignored.
	/// </summary>
	private void RevDupRemainTime(string strPacket, ref int iPos)
	{
		byte byRecord = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
		if (byRecord == 1)
		{
			int Time = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
			DupDetail.RemainMins = Time;

			if (UIHandle.UI_MiniMapForm != null)
			{
				UIHandle.UI_MiniMapForm.SetDupRemainTimeShow(DupDetail.RemainMins);
			}

		}
		else if (byRecord == 2)
		{
			UIHandle.AC_shortMsgForm.showMsg("副本等待清除中", 2f);
		}
	}

	/// <summary>
	/// Updates kill progress. Types 1 and 3 address a KillNum row by a byte from the packet, and
	/// types 2 and 4 use DupMark slots 1 and 3.
	/// </summary>
	private void RevDupKillNum(string strPacket, ref int iPos)
	{
		ushort Index = 0;
		byte ByIndex = 0;
		byte bp = 0;
		byte byNameLens = 0;
		byte[] araryName;
		string strKillDupRealName = string.Empty;
		string strAddName = string.Empty;
		string sh = string.Empty;
		Cplayer gamer = WL.InGamePlayer;
		if (gamer == null)
		{
			return;
		}

		byte iTypeIndex = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
		switch (iTypeIndex)
		{
		case 1:
			ByIndex = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
			bp = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
			byNameLens = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
			araryName = CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, byNameLens);
			strKillDupRealName = GTransWordsFunc.GetString(araryName, false);

			// Announces a kill only for a single-target row that is not yet done. For example,
			// with target 1, done 0, a nonzero id and bp 1, the message shows and done becomes 1.
			// A repeat of bp 1 then fails done < target, and rows with targets of 2 or more never
			// announce.
			if (this.InDmSysScene(gamer.SceneNum) && bp >= this.DupDetail.KillNum[ByIndex, 2] && this.DupDetail.KillNum[ByIndex, 3] < this.DupDetail.KillNum[ByIndex, 2] && this.DupDetail.KillNum[ByIndex, 1] > 0 && this.DupDetail.KillNum[ByIndex, 2] == 1)
			{
				strAddName = DataMgrs.NpcData.GetName(this.DupDetail.KillNum[ByIndex, 1]);
				sh = "敌人" + strAddName + "已被" + strKillDupRealName + "等人给击败!";
				UIHandle.AC_shortMsgForm.showMsg(sh, 2f);
			}

			// The kill count is stored whether or not a message was shown.
			this.DupDetail.KillNum[ByIndex, 3] = bp;

			if (CMainForm.Instance != null)
			{
				CMainForm.Instance.SetDupEnemynameinfo();
			}

			// Cancelling the pending call and scheduling a new one means a burst of kill packets
			// triggers a single icon update one second after the last packet. The call is made by
			// method name, so renaming DelaySetUpdateIconSign breaks this without a compile error.
			if (this.IsInvoking("DelaySetUpdateIconSign"))
			{
				this.CancelInvoke("DelaySetUpdateIconSign");
			}
			this.Invoke("DelaySetUpdateIconSign", 1f);
			break;
		case 2:
			bp = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
			byNameLens = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
			araryName = CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, byNameLens);
			strKillDupRealName = GTransWordsFunc.GetString(araryName, false);

			// Slot 1 holds the mark target id and slot 3 its defeated flag. The message shows only
			// on the change from 0 to 1.
			if (this.InDmSysScene(gamer.SceneNum) && this.DupDetail.DupMark[3] == 0 && this.DupDetail.DupMark[1] > 0 && bp == 1)
			{
				strAddName = DataMgrs.NpcData.GetName(this.DupDetail.DupMark[1]);
				sh = "敌人" + strAddName + "已被" + strKillDupRealName + "等人给击败!";
				UIHandle.AC_shortMsgForm.showMsg(sh, 2f);
			}
			this.DupDetail.DupMark[3] = bp;

			if (CMainForm.Instance != null)
			{
				CMainForm.Instance.SetDupEnemynameinfo();
			}

			if (this.IsInvoking("DelaySetUpdateIconSign"))
			{
				this.CancelInvoke("DelaySetUpdateIconSign");
			}
			this.Invoke("DelaySetUpdateIconSign", 1f);
			break;
		case 3:
			if (this.DupDetail.KillNum == null)
			{
				return;
			}
			ByIndex = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
			bp = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
			Index = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
			// Type 3 defines the row's target count and target id, which type 1 later compares
			// against.
			this.DupDetail.KillNum[ByIndex, 2] = bp;
			this.DupDetail.KillNum[ByIndex, 1] = Index;

			if (CMainForm.Instance != null)
			{
				CMainForm.Instance.SetDupEnemynameinfo();
			}
			break;
		case 4:
			if (this.DupDetail.DupMark == null)
			{
				return;
			}
			Index = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
			// Type 4 sets the mark target id that type 2 checks.
			this.DupDetail.DupMark[1] = Index;

			if (CMainForm.Instance != null)
			{
				CMainForm.Instance.SetDupEnemynameinfo();
			}
			break;
		}
	}

	/// <summary>
	/// Handles a dungeon leaving the open list. Type 1 means it started and type 2 means it was
	/// cancelled, and the preview form closes when it shows that scene.
	/// </summary>
	private void RevListDelOne(string strPacket, ref int iPos)
	{
		string strMsg = string.Empty;
		byte Type = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
		ushort wSceneNum = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);

		if (Game.Logic.UIHandle.DuplicationForm != null)
		{
			if (Game.Logic.UIHandle.DuplicationForm.GetDunjoininfoActive())
			{
				if (DupDetailFromInfo.SceneNum == wSceneNum)
				{
					if (Type == 1) // 已開始
					{
						UIHandle.AC_shortMsgForm.showMsg("该副本已开始", 2f);
					}
					else if (Type == 2) // 已取消
					{
						UIHandle.AC_shortMsgForm.showMsg("该副本已取消", 2f);
					}

					Game.Logic.UIHandle.DuplicationForm.DoCloseDunjoininfoForm();
				}
			}
		}

		// The entry is not removed locally. When it is on the shown page, the page is requested
		// again, and the request is sent at most once.
		for (int iMainIndex = 0; iMainIndex < DuplicationInfo.DuplicationInfoList.Count; iMainIndex++)
		{
			if (DuplicationInfo.DuplicationInfoList[iMainIndex].wSceneNo == wSceneNum)
			{
				strMsg = CBaseConnect.ByteToChar(DuplicationInfo.byNowPage);
				WL.GameManager.FConnect.SedMessage((byte)NonPlayerChar.ALLIANCE_SECRETARY, (byte)ECommunicateType.AS_CALL_DUNGEON_CHANGE, strMsg);
				break;
			}
		}
	}

	private void RevMemberDelOne(string strPacket, ref int iPos)
	{
		string strMsg = string.Empty;
		byte usIndex = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
		int updPlayerDbId = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
		ushort wSceneNum = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
		byte byLeader = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

		// Only a member of the player's own dungeon changes DupDetail and sends the member-change
		// request. DupMemberIDList itself keeps the id.
		for (int iMainIndex = 0; iMainIndex < DupMemberIDList.Count; iMainIndex++)
		{
			if (updPlayerDbId == DupMemberIDList[iMainIndex])
			{
				DupDetail.joinCnt = usIndex;
				if (byLeader == 1) 			// 副本隊長離開
				{
					DupDetail.openId = 0;
				}

				// The request body is the value 1 packed as a single character.
				strMsg = CBaseConnect.ByteToChar(1);
				WL.GameManager.FConnect.SedMessage((byte)NonPlayerChar.ALLIANCE_SECRETARY, (byte)ECommunicateType.AS_DUNGEON_MEMBER_CHANGE, strMsg);
				break;
			}
		}


		// The preview and own member maps each drop the player only when the scene matches. Remove
		// does nothing for an id that is not present.
		if (DupDetailFromInfo.SceneNum == wSceneNum)
		{
			DupDetailFromInfo.joinCnt = usIndex;
			DupDetailFromInfo2.MemberList.Remove(updPlayerDbId);
		}

		if (DupDetail.SceneNum == wSceneNum)
		{
			DupDetail2.MemberList.Remove(updPlayerDbId);
		}

		// The list's join count follows usIndex, which this packet uses as the new member count.
		this.DoFreshDuplicationInfoList(wSceneNum, usIndex);

		if (Game.Logic.UIHandle.DuplicationForm != null)
		{
			if (Game.Logic.UIHandle.DuplicationForm.GetDunjoininfoActive())
			{
				SetDetailFormInfo(this.DupDetailFromInfo.SceneNum, this.DupDetailFromInfo.joinCnt, this.DupDetailFromInfo.PlayerDesc, this.DupDetailFromInfo.openId, true);
			}
		}

		if (Game.Logic.UIHandle.DuplicationForm != null)
		{
			if (Game.Logic.UIHandle.DuplicationForm.GetNowChoosePage() == CUI_DuplicationForm.E_Page.Info)
			{
				Game.Logic.UIHandle.DuplicationForm.DoOpenDuninformationForm();
			}
			else if (Game.Logic.UIHandle.DuplicationForm.GetNowChoosePage() == CUI_DuplicationForm.E_Page.Choose)
			{
				Game.Logic.UIHandle.DuplicationForm.DoOpenChooseDupForm();
			}
		}
	}

	/// <summary>
	/// Passes the started scene number to the dungeon form. Without the form the packet is dropped.
	/// </summary>
	private void RevDupStartNum(string strPacket, ref int iPos)
	{
		ushort SceneNum = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
		
		if (Game.Logic.UIHandle.DuplicationForm != null)
		{
			Game.Logic.UIHandle.DuplicationForm.SetDupStartInfo(SceneNum);
		}
	}

	/// <summary>
	/// Coalesces page refreshes: a pending call is cancelled and a new one is scheduled 0.01 s
	/// later, so several status packets in the same frame cause one refresh. Invoke finds
	/// SetChoosePageByDupStatus by name, so the two names have to stay in step.
	/// </summary>
	private void DoDelaySetChoosePageByDupStatus()
	{
		if (IsInvoking("SetChoosePageByDupStatus"))
		{
			CancelInvoke("SetChoosePageByDupStatus");
		}
		Invoke("SetChoosePageByDupStatus", 0.01f);
	}

	/// <summary>
	/// Runs through Invoke, so the form may have been created or destroyed since the call was
	/// scheduled, which is why it is checked again here.
	/// </summary>
	private void SetChoosePageByDupStatus()
	{
		if (Game.Logic.UIHandle.DuplicationForm != null)
		{
			Game.Logic.UIHandle.DuplicationForm.SetChoosePageByDupStatus();
		}
	}
}
