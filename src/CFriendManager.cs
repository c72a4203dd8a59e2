/*
 * Keeps the local player's friend list and handles friend requests, driven by server packets read
 * with CBaseConnect.PacketReadOne. Handlers such as RevAllFriend, RevOneFriendInfo,
 * RevUpdateFriend, RevAddFriendResponse and GetFriendDeleted read fields in a fixed order, each
 * advancing the shared iPos. They write into FriendList, where slots 1 to m_iCurrentFriendNum hold
 * friends and slot 0 takes only the IDs 100–102 from RevAllFriend, and most then ask UI_FriendForm
 * to resync. An incoming request is held in iNewFriendID while a yes/no dialog is shown, and
 * Update answers it with code 3 after 10 seconds. Up to four recommended strangers in RecommandID
 * are drawn at random from HumManage.OtherPlayersID.
 */
using System;
using UnityEngine;

public class CFriendManager : MonoBehaviour
{
	private const float C_AutoResonseTime = 10f;

	private const int TryGetRecommandTime = 20;

	/// <summary>
	/// ID of the player whose incoming friend request awaits an answer; 0 means none, and a nonzero
	/// value makes NewFriendRequest refuse further requests as busy.
	/// </summary>
	private int iNewFriendID;

	/// <summary>
	/// Number of friends; slots 1 to this value of FriendList are in use, capped at
	/// FriendList.Length - 1, which is 51 after Reset.
	/// </summary>
	private int m_iCurrentFriendNum;

	/// <summary>
	/// Friends fill from index 1, so index 0 can mean "not found" in lookups such as
	/// RevOneFriendInfo's search.
	/// </summary>
	public TOneFriend[] FriendList;

	/// <summary>
	/// Seconds the pending request has waited; Update only advances it while iNewFriendID is
	/// nonzero.
	/// </summary>
	private float m_fWaitTime;

	/// <summary>
	/// Set true once RevAllFriend has read a full list; Reset and AddMarryToTop set it false.
	/// </summary>
	private bool bIsRevAllFriend;

	/// <summary>
	/// Only slots 1 to 4 are used, and 0 marks an empty slot.
	/// </summary>
	public int[] RecommandID = new int[5];

	public int RequestID
	{
		get
		{
			return iNewFriendID;
		}
	}

	public int CurrentFriendNum
	{
		get
		{
			return m_iCurrentFriendNum;
		}
	}

	public bool IsRevAllFriend
	{
		get
		{
			return bIsRevAllFriend;
		}
		private set
		{
			bIsRevAllFriend = value;
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
		if (iNewFriendID != 0)
		{
			m_fWaitTime += Time.deltaTime;
			if (m_fWaitTime >= 10f)
			{
				DoTimeUp();
				// The timer resets on timeout and whenever a new request is stored, so each
				// request gets the full wait time.
				m_fWaitTime = 0f;
			}
		}
	}

	/// <summary>
	/// Reads the requester ID and either refuses at once or opens the dialog. Reply codes on
	/// message 14/3 throughout this class: 1 accept, 2 decline, 3 busy or timed out.
	/// </summary>
	public void NewFriendRequest(string strPacket, ref int iPos)
	{
		int iRequesterID = (int)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
		// A pending team, organ or friend request, a fight or a playing movie counts as busy; the
		// reply goes out and nothing is stored.
		if (WL.GameManager.TeamManager.RequestID > 0 || WL.GameManager.OrganManager.RequestID > 0 || iNewFriendID != 0 || WL.IsFighting || WL.GameManager.MovieDataMgr.IsMoviePlaying)
		{
			WL.GameManager.FConnect.SedMessage(14, 3, Game.Connect.CBaseConnect.IntToChar(iRequesterID) + Game.Connect.CBaseConnect.ByteToChar(3));
			return;
		}
		Game.Type.Role.CBasePlayer cBasePlayer = WL.GameManager.HumManage.FindPlayer(iRequesterID);
		// If the requester is not a known player, no reply is sent and nothing is stored, so the
		// next request is not blocked.
		if (!(cBasePlayer == null))
		{
			iNewFriendID = iRequesterID;
			m_fWaitTime = 0f;
			Game.Logic.UIHandle.Se_TalkMsgFormPlus.SetTalkingHuman(cBasePlayer, true);
			Game.Logic.UIHandle.Se_TalkMsgFormPlus.showMsg(DoYesButtonDown, DoNOButtonDown, "我有这个荣幸,可以与你结交好友吗?", true);
		}
	}

	private void DoYesButtonDown()
	{
		// 51 is the slot capacity after Reset; at the cap the accept turns into a decline with
		// code 2.
		if (m_iCurrentFriendNum >= 51)
		{
			Game.Logic.UIHandle.AC_shortMsgForm.showMsg("好友太多，无法再加入", 2f);
			DoNOButtonDown();
			return;
		}
		// Accepting only replies to the server; no slot is added here. Clearing the ID stops the
		// timer in Update and lets NewFriendRequest take new requests.
		WL.GameManager.FConnect.SedMessage(14, 3, Game.Connect.CBaseConnect.IntToChar(iNewFriendID) + Game.Connect.CBaseConnect.ByteToChar(1));
		iNewFriendID = 0;
	}

	private void DoNOButtonDown()
	{
		WL.GameManager.FConnect.SedMessage(14, 3, Game.Connect.CBaseConnect.IntToChar(iNewFriendID) + Game.Connect.CBaseConnect.ByteToChar(2));
		iNewFriendID = 0;
	}

	/// <summary>
	/// Called from Update after 10 seconds; replies with code 3, the same as a busy refusal, and
	/// closes the dialog.
	/// </summary>
	private void DoTimeUp()
	{
		WL.GameManager.FConnect.SedMessage(14, 3, Game.Connect.CBaseConnect.IntToChar(iNewFriendID) + Game.Connect.CBaseConnect.ByteToChar(3));
		Game.Logic.UIHandle.Se_TalkMsgFormPlus.OnClickBtn_Close();
		iNewFriendID = 0;
	}

	/// <summary>
	/// Answer to a request this player sent. Only code 1 changes the list; the other codes just
	/// show a message, and only when the other player is still found in HumManage.
	/// </summary>
	public void RevAddFriendResponse(string strPacket, ref int iPos)
	{
		int iPID = (int)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
		byte byResult = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
		Game.Type.Role.CBasePlayer cBasePlayer = WL.GameManager.HumManage.FindPlayer(iPID);
		switch (byResult)
		{
		case 1:
			AddFriend(iPID);
			if (cBasePlayer != null)
			{
				Game.Logic.UIHandle.AC_shortMsgForm.showMsg("玩家 " + cBasePlayer.Name + " 接受好友的邀请", 2f);
			}
			break;
		case 2:
			if (cBasePlayer != null)
			{
				Game.Logic.UIHandle.AC_shortMsgForm.showMsg("玩家 " + cBasePlayer.Name + " 拒绝加入好友", 2f);
			}
			break;
		case 3:
			if (cBasePlayer != null)
			{
				Game.Logic.UIHandle.AC_shortMsgForm.showMsg("玩家 " + cBasePlayer.Name + "忙碌中", 2f);
			}
			break;
		default:
			if (cBasePlayer != null)
			{
				Game.Logic.UIHandle.AC_shortMsgForm.showMsg("玩家 " + cBasePlayer.Name + "对方忙碌中", 2f);
			}
			break;
		}
	}

	public void GetFriendDeleted(string strPacket, ref int iPos)
	{
		int iPID = (int)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
		DeleteFriend(iPID);
	}

	/// <summary>
	/// Replaces the whole list: Reset empties it, then records are read until iPos reaches the
	/// packet end. Each record is, in order: int ID, byte-length name, six bytes (LV, Job, Degree,
	/// Element, Sex, HeadStyle), two int palettes, byte-length nickname, byte-length org name, int
	/// PK wins. Every read advances iPos, so this order must match the packet exactly.
	/// </summary>
	public void RevAllFriend(string strPacket, ref int iPos)
	{
		Reset();
		while (iPos < strPacket.Length)
		{
			int iPID = (int)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
			byte byStrLen = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
			byte[] aryStrBytes = (byte[])Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eCharArray, ref iPos, byStrLen);
			string tWord = Game.Utility.GTransWordsFunc.GetString(aryStrBytes, true);
			// IDs 100, 101 and 102 go to slot 0 and set the count back to 0, so they are not
			// counted as friends, and the next ordinary record starts again at slot 1.
			if (iPID == 100 || iPID == 101 || iPID == 102)
			{
				m_iCurrentFriendNum = 0;
			}
			else
			{
				// With 51 friends already stored the loop stops; the extra record's name has been
				// read, but the rest of the packet is left unread.
				if (m_iCurrentFriendNum >= FriendList.Length - 1)
				{
					break;
				}
				m_iCurrentFriendNum++;
			}
			FriendList[m_iCurrentFriendNum].ID = iPID;
			FriendList[m_iCurrentFriendNum].Name = tWord;
			FriendList[m_iCurrentFriendNum].LV = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
			FriendList[m_iCurrentFriendNum].Job = (Game.Type.E_CareerType)(byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
			FriendList[m_iCurrentFriendNum].Degree = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
			FriendList[m_iCurrentFriendNum].Element = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
			FriendList[m_iCurrentFriendNum].Sex = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
			FriendList[m_iCurrentFriendNum].HeadStyle = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
			FriendList[m_iCurrentFriendNum].Palette1 = (int)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
			FriendList[m_iCurrentFriendNum].Palette5 = (int)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
			byStrLen = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
			aryStrBytes = (byte[])Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eCharArray, ref iPos, byStrLen);
			FriendList[m_iCurrentFriendNum].Nickname = Game.Utility.GTransWordsFunc.GetString(aryStrBytes, false);
			byStrLen = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
			aryStrBytes = (byte[])Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eCharArray, ref iPos, byStrLen);
			FriendList[m_iCurrentFriendNum].OrgName = Game.Utility.GTransWordsFunc.GetString(aryStrBytes, false);
			FriendList[m_iCurrentFriendNum].PKWinNum = (int)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
			// Passes each friend's PK win total to PkManager as it is read.
			WL.GameManager.PkManager.RefreshTotalWinNum(FriendList[m_iCurrentFriendNum].ID, FriendList[m_iCurrentFriendNum].PKWinNum);
			// The two SeparatePatt calls fill PlayerPallet from the two packed palette ints, one
			// for index 1 and one for index 5.
			Game.Logic.CHumManage.SeparatePatt(ref FriendList[m_iCurrentFriendNum].PlayerPallet, FriendList[m_iCurrentFriendNum].Palette1, 1, 255);
			Game.Logic.CHumManage.SeparatePatt(ref FriendList[m_iCurrentFriendNum].PlayerPallet, FriendList[m_iCurrentFriendNum].Palette5, 5, 255);
			// Every friend starts at status 3; IsOnline counts only 0 as online, so all read as
			// offline until RevUpdateConnectStatus reports them.
			FriendList[m_iCurrentFriendNum].ConnectStatus = 3;
		}
		if (Game.Logic.UIHandle.UI_FriendForm != null && Game.Logic.UIHandle.UI_FriendForm.FShowObj != null)
		{
			Game.Logic.UIHandle.UI_FriendForm.SyncAllFriendInfo();
		}
		WL.GameManager.HumManage.AddOtherPlayersAllToScene();
		IsRevAllFriend = true;
		// Only when the player is married and the marry card form holds the spouse's data is the
		// spouse moved to slot 1.
		if (WL.InGamePlayer.MarryId != 0 && Game.Logic.UIHandle.UI_MarryCardForm != null && Game.Logic.UIHandle.UI_MarryCardForm.cMarryInfoForFriendUI != null)
		{
			AddMarryToTop(Game.Logic.UIHandle.UI_MarryCardForm.cMarryInfoForFriendUI);
		}
	}

	/// <summary>
	/// Refreshes one existing friend, using the RevAllFriend record layout without the PK win
	/// count. If the ID is not in slots 1 to 51, only the ID is read and iPos stops there.
	/// </summary>
	public void RevUpdateFriend(string strPacket, ref int iPos)
	{
		int iPID = (int)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
		for (int i = 1; i <= 51; i++)
		{
			if (FriendList[i].ID == iPID)
			{
				byte byStrLen = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
				byte[] aryStrBytes = (byte[])Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eCharArray, ref iPos, byStrLen);
				FriendList[i].Name = Game.Utility.GTransWordsFunc.GetString(aryStrBytes, true);
				FriendList[i].LV = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
				FriendList[i].Job = (Game.Type.E_CareerType)(byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
				FriendList[i].Degree = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
				FriendList[i].Element = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
				FriendList[i].Sex = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
				FriendList[i].HeadStyle = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
				FriendList[i].Palette1 = (int)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
				FriendList[i].Palette5 = (int)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
				byStrLen = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
				aryStrBytes = (byte[])Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eCharArray, ref iPos, byStrLen);
				FriendList[i].Nickname = Game.Utility.GTransWordsFunc.GetString(aryStrBytes, false);
				byStrLen = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
				aryStrBytes = (byte[])Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eCharArray, ref iPos, byStrLen);
				FriendList[i].OrgName = Game.Utility.GTransWordsFunc.GetString(aryStrBytes, false);
				Game.Logic.CHumManage.SeparatePatt(ref FriendList[i].PlayerPallet, FriendList[i].Palette1, 1, 255);
				Game.Logic.CHumManage.SeparatePatt(ref FriendList[i].PlayerPallet, FriendList[i].Palette5, 5, 255);
				if (Game.Logic.UIHandle.UI_FriendForm != null && Game.Logic.UIHandle.UI_FriendForm.FShowObj != null)
				{
					Game.Logic.UIHandle.UI_FriendForm.SyncOneFriendInfo(i);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Updates a friend in place or appends it. The record ends after the nickname, so no org name
	/// or PK wins are read.
	/// </summary>
	public void RevOneFriendInfo(string strPacket, ref int iPos)
	{
		int iPID = (int)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
		// iFriendIdx is 0 before the search, so the 101/102 branch changes nothing. Those IDs go through
		// the same search as any other.
		int iFriendIdx = 0;
		if (iPID == 101 || iPID == 102)
		{
			iFriendIdx = 0;
		}
		for (int i = 1; i <= 51; i++)
		{
			if (FriendList[i].ID == iPID)
			{
				iFriendIdx = i;
				break;
			}
		}
		// Not found: the record is appended at the next slot; with 51 stored, the method returns
		// after reading only the ID.
		if (iFriendIdx == 0)
		{
			if (m_iCurrentFriendNum >= FriendList.Length - 1)
			{
				return;
			}
			m_iCurrentFriendNum++;
			iFriendIdx = m_iCurrentFriendNum;
		}
		FriendList[iFriendIdx].ID = iPID;
		byte byStrLen = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
		byte[] aryStrBytes = (byte[])Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eCharArray, ref iPos, byStrLen);
		FriendList[iFriendIdx].Name = Game.Utility.GTransWordsFunc.GetString(aryStrBytes, true);
		FriendList[iFriendIdx].LV = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
		FriendList[iFriendIdx].Job = (Game.Type.E_CareerType)(byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
		FriendList[iFriendIdx].Degree = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
		FriendList[iFriendIdx].Element = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
		FriendList[iFriendIdx].Sex = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
		FriendList[iFriendIdx].HeadStyle = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
		FriendList[iFriendIdx].Palette1 = (int)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
		FriendList[iFriendIdx].Palette5 = (int)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
		byStrLen = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
		aryStrBytes = (byte[])Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eCharArray, ref iPos, byStrLen);
		FriendList[iFriendIdx].Nickname = Game.Utility.GTransWordsFunc.GetString(aryStrBytes, false);
		Game.Logic.CHumManage.SeparatePatt(ref FriendList[iFriendIdx].PlayerPallet, FriendList[iFriendIdx].Palette1, 1, 255);
		Game.Logic.CHumManage.SeparatePatt(ref FriendList[iFriendIdx].PlayerPallet, FriendList[iFriendIdx].Palette5, 5, 255);
		if (Game.Logic.UIHandle.UI_FriendForm != null && Game.Logic.UIHandle.UI_FriendForm.FShowObj != null)
		{
			Game.Logic.UIHandle.UI_FriendForm.SyncOneFriendInfo(iFriendIdx);
		}
	}

	/// <summary>
	/// Runs when the other player accepts. IDs 101 and 102 are skipped, but 100 is not. The slot is
	/// claimed and its ID set before the player lookup, so a player missing from HumManage still
	/// counts as a friend, with only the ID filled and no UI refresh.
	/// </summary>
	private void AddFriend(int iPID)
	{
		if (iPID == 101 || iPID == 102)
		{
			return;
		}
		if (m_iCurrentFriendNum >= FriendList.Length - 1)
		{
			return;
		}
		m_iCurrentFriendNum++;
		FriendList[m_iCurrentFriendNum].ID = iPID;
		Game.Type.Role.CBasePlayer cBasePlayer = WL.GameManager.HumManage.FindPlayer(iPID);
		if (cBasePlayer == null)
		{
			return;
		}
		// Patt1 and Patt2 fill Palette1 and Palette5.
		FriendList[m_iCurrentFriendNum].Face = cBasePlayer.Face;
		FriendList[m_iCurrentFriendNum].Sex = cBasePlayer.Sex;
		FriendList[m_iCurrentFriendNum].HeadStyle = cBasePlayer.HeadStyle;
		FriendList[m_iCurrentFriendNum].Name = cBasePlayer.Name;
		FriendList[m_iCurrentFriendNum].Nickname = cBasePlayer.NickName;
		FriendList[m_iCurrentFriendNum].LV = cBasePlayer.Lv;
		FriendList[m_iCurrentFriendNum].Job = cBasePlayer.Job;
		FriendList[m_iCurrentFriendNum].Degree = cBasePlayer.Degree;
		FriendList[m_iCurrentFriendNum].Element = cBasePlayer.Element;
		FriendList[m_iCurrentFriendNum].OrgName = cBasePlayer.orgName;
		FriendList[m_iCurrentFriendNum].Palette1 = cBasePlayer.Patt1;
		FriendList[m_iCurrentFriendNum].Palette5 = cBasePlayer.Patt2;
		Game.Logic.CHumManage.SeparatePatt(ref FriendList[m_iCurrentFriendNum].PlayerPallet, FriendList[m_iCurrentFriendNum].Palette1, 1, 255);
		Game.Logic.CHumManage.SeparatePatt(ref FriendList[m_iCurrentFriendNum].PlayerPallet, FriendList[m_iCurrentFriendNum].Palette5, 5, 255);
		if (Game.Logic.UIHandle.UI_FriendForm != null && Game.Logic.UIHandle.UI_FriendForm.FShowObj != null)
		{
			Game.Logic.UIHandle.UI_FriendForm.SyncOneFriendInfo(m_iCurrentFriendNum);
		}
		WL.GameManager.HumManage.AddOtherPlayersAllToScene();
		// A new friend can't stay recommended, so that recommendation slot is redrawn.
		if (IsInRecommandID(iPID))
		{
			RefreshOneRecommandID(iPID);
		}
	}

	/// <summary>
	/// Puts the spouse in slot 1 and moves earlier entries down one slot. Example: with the spouse
	/// found at slot 3, old slots 1 and 2 move to 2 and 3, and slot 4 onward stays as it was.
	/// </summary>
	public void AddMarryToTop(Game.Type.Role.CBasePlayer cMHum)
	{
		if (cMHum == null)
		{
			return;
		}
		if (cMHum.ID == 101 || cMHum.ID == 102)
		{
			return;
		}
		// Snapshot of slots 1 to count. The shift reads from it because writing slot j+1 would
		// otherwise overwrite the entry read on the next pass.
		TOneFriend[] aryOldFriendList = new TOneFriend[52];
		for (int i = 1; i <= m_iCurrentFriendNum; i++)
		{
			aryOldFriendList[i] = FriendList[i];
		}
		int friendIdx = GetFriendIdx(cMHum.ID);
		bool bSpouseListed = friendIdx > 0;
		// friendIdx becomes the number of entries to move down. Not listed: 50, so slots 1 to 50
		// all move to 2 to 51 and old slot 51 drops off. Listed at slot 51: also 50, and the shift
		// overwrites the spouse's old copy there. Listed at slot 1: 0, so nothing moves and slot 1
		// is rewritten.
		if (friendIdx == -1 || friendIdx > 50)
		{
			friendIdx = 50;
		}
		else
		{
			friendIdx--;
		}
		// The count grows only for a spouse not yet listed, and only while there is room. At 51
		// it stays 51 even though an entry was inserted.
		if (!bSpouseListed && m_iCurrentFriendNum < FriendList.Length - 1)
		{
			m_iCurrentFriendNum++;
		}
		FriendList[1].ID = cMHum.ID;
		FriendList[1].Face = cMHum.Face;
		FriendList[1].Sex = cMHum.Sex;
		FriendList[1].HeadStyle = cMHum.HeadStyle;
		FriendList[1].Name = cMHum.Name;
		FriendList[1].Nickname = cMHum.NickName;
		FriendList[1].LV = cMHum.Lv;
		FriendList[1].Job = cMHum.Job;
		FriendList[1].Degree = cMHum.Degree;
		FriendList[1].Element = cMHum.Element;
		FriendList[1].OrgName = cMHum.orgName;
		FriendList[1].Palette1 = cMHum.Patt1;
		FriendList[1].Palette5 = cMHum.Patt2;
		Game.Logic.CHumManage.SeparatePatt(ref FriendList[1].PlayerPallet, FriendList[1].Palette1, 1, 255);
		Game.Logic.CHumManage.SeparatePatt(ref FriendList[1].PlayerPallet, FriendList[1].Palette5, 5, 255);
		// The spouse's status comes from the marry card form, not from a packet.
		FriendList[1].ConnectStatus = Game.Logic.UIHandle.UI_MarryCardForm.LineType;
		for (int j = 1; j <= friendIdx; j++)
		{
			FriendList[j + 1].ID = aryOldFriendList[j].ID;
			FriendList[j + 1].Face = aryOldFriendList[j].Face;
			FriendList[j + 1].Sex = aryOldFriendList[j].Sex;
			FriendList[j + 1].HeadStyle = aryOldFriendList[j].HeadStyle;
			FriendList[j + 1].Name = aryOldFriendList[j].Name;
			FriendList[j + 1].Nickname = aryOldFriendList[j].Nickname;
			FriendList[j + 1].LV = aryOldFriendList[j].LV;
			FriendList[j + 1].Job = aryOldFriendList[j].Job;
			FriendList[j + 1].Degree = aryOldFriendList[j].Degree;
			FriendList[j + 1].Element = aryOldFriendList[j].Element;
			FriendList[j + 1].OrgName = aryOldFriendList[j].OrgName;
			FriendList[j + 1].Palette1 = aryOldFriendList[j].Palette1;
			FriendList[j + 1].Palette5 = aryOldFriendList[j].Palette5;
			Game.Logic.CHumManage.SeparatePatt(ref FriendList[j + 1].PlayerPallet, FriendList[j + 1].Palette1, 1, 255);
			Game.Logic.CHumManage.SeparatePatt(ref FriendList[j + 1].PlayerPallet, FriendList[j + 1].Palette5, 5, 255);
		}
		if (Game.Logic.UIHandle.UI_FriendForm != null && Game.Logic.UIHandle.UI_FriendForm.FShowObj != null)
		{
			Game.Logic.UIHandle.UI_FriendForm.SyncAllFriendInfo();
		}
		WL.GameManager.HumManage.AddOtherPlayersAllToScene();
		if (IsInRecommandID(cMHum.ID))
		{
			RefreshOneRecommandID(cMHum.ID);
		}
		// Cleared here even when RevAllFriend has just set it, so after a list that shows a spouse
		// at the top the flag ends false.
		IsRevAllFriend = false;
	}

	/// <summary>
	/// Removes the first match in slots 1 to 51 and closes the gap by moving every later slot up
	/// one. Example: a friend at slot 2 with a count of 4 has slots 3 to 51 moved to 2 to 50, and
	/// the count drops to 3.
	/// </summary>
	private void DeleteFriend(int iPID)
	{
		for (int i = 1; i <= 51; i++)
		{
			// The spouse kept at slot 1 by AddMarryToTop is not removed here; a copy of the same
			// ID further down still can be.
			if (i == 1 && iPID == WL.InGamePlayer.MarryId)
			{
				continue;
			}
			if (FriendList[i].ID == iPID)
			{
				Game.Type.Role.CBasePlayer cBasePlayer = WL.GameManager.HumManage.FindPlayer(iPID);
				if (cBasePlayer != null)
				{
					Game.Logic.UIHandle.AC_shortMsgForm.showMsg("玩家 " + cBasePlayer.Name + " 退出好友名单", 2f);
				}
				// Clearing matters only for a match at slot 51, where the shift loop doesn't run;
				// elsewhere slot i is overwritten by slot i+1.
				FriendList[i] = default(TOneFriend);
				for (int j = i; j <= 50; j++)
				{
					FriendList[j] = FriendList[j + 1];
				}
				m_iCurrentFriendNum--;
				break;
			}
		}
		// The UI resyncs even when no friend matched.
		if (Game.Logic.UIHandle.UI_FriendForm != null && Game.Logic.UIHandle.UI_FriendForm.FShowObj != null)
		{
			Game.Logic.UIHandle.UI_FriendForm.SyncAllFriendInfo();
		}
	}

	/// <summary>
	/// Sends message 14/5 with the given ID and changes nothing in the local list.
	/// </summary>
	public void CheckDeletMarryNotFriend(int iPID)
	{
		WL.GameManager.FConnect.SedMessage(14, 5, Game.Connect.CBaseConnect.IntToChar(iPID));
	}

	/// <summary>
	/// The packet is a run of (int ID, byte status) pairs up to its end; IDs not found in slots 1
	/// to 51 are skipped but still consumed.
	/// </summary>
	public void RevUpdateConnectStatus(string strPacket, ref int iPos)
	{
		int iPID = 0;
		byte byConnectStatus = 0;
		while (iPos < strPacket.Length)
		{
			iPID = (int)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
			byConnectStatus = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
			for (int i = 1; i <= 51; i++)
			{
				if (FriendList[i].ID == iPID)
				{
					FriendList[i].ConnectStatus = byConnectStatus;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Searches only slots 1 to CurrentFriendNum, so slot 0 and leftovers past the count never
	/// match; it returns -1 when not found and never returns 0.
	/// </summary>
	private int GetFriendIdx(int iPID)
	{
		for (int i = 1; i <= CurrentFriendNum; i++)
		{
			if (FriendList[i].ID == iPID)
			{
				return i;
			}
		}
		return -1;
	}

	public bool IsFriend(int iPID)
	{
		int friendIdx = GetFriendIdx(iPID);
		return friendIdx > 0;
	}

	public string GetFriendName(int iPID)
	{
		string result = string.Empty;
		int friendIdx = GetFriendIdx(iPID);
		if (friendIdx > 0)
		{
			result = FriendList[friendIdx].Name;
		}
		return result;
	}

	/// <summary>
	/// Each pass checks the same player and no friend slot is read. The result is true only if
	/// CurrentFriendNum is at least 1 and player iPID is a team Member whose team's LeaderID equals
	/// iPID.
	/// </summary>
	public bool IsFriendLeader(int iPID)
	{
		for (int i = 1; i <= CurrentFriendNum; i++)
		{
			Game.Type.Role.CBasePlayer cBasePlayer = WL.GameManager.HumManage.FindPlayer(iPID);
			if (cBasePlayer == null || cBasePlayer.TeamStatus != Game.Type.Role.E_TeamStatus.Member)
			{
				continue;
			}
			if (cBasePlayer.Team.LeaderID == iPID)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// ConnectStatus 0 counts as online; anyone not in the list is offline.
	/// </summary>
	public bool IsOnline(int iPID)
	{
		int friendIdx = GetFriendIdx(iPID);
		if (friendIdx < 0)
		{
			return false;
		}
		return FriendList[friendIdx].ConnectStatus == 0;
	}

	public void RefreshGuildName(int iPID, string strGuildName)
	{
		int friendIdx = GetFriendIdx(iPID);
		// GetFriendIdx gives -1 for a miss and never 0, so this accepts only listed friends.
		if (friendIdx >= 0)
		{
			FriendList[friendIdx].OrgName = strGuildName;
			if (Game.Logic.UIHandle.UI_FriendForm != null && (bool)Game.Logic.UIHandle.UI_FriendForm.FShowObj)
			{
				Game.Logic.UIHandle.UI_FriendForm.RefreshGuildName(iPID, friendIdx);
			}
		}
	}

	/// <summary>
	/// Refills recommendations in three passes of up to four draws each, loosening the filter per
	/// pass: pass 1 wants the same scene and level 30 or more, pass 2 only the same scene, pass 3
	/// anyone. It stops once slots 1 to 4 are full or a draw gives up with -1.
	/// </summary>
	public void RefreshRecommandID()
	{
		ClearRecommandID();
		if (WL.GameManager.HumManage.OtherPlayersID.Count <= 0)
		{
			return;
		}
		int iCandidateID = 0;
		int iRecommandIdx = 1;
		for (int i = 1; i <= 3; i++)
		{
			for (int j = 1; j <= 4; j++)
			{
				if (iRecommandIdx > 4)
				{
					return;
				}
				iCandidateID = GetRecommandID();
				if (iCandidateID == -1)
				{
					return;
				}
				// A drawn ID missing from OtherPlayers is skipped, but it still uses up one of the
				// pass's four draws.
				if (!WL.GameManager.HumManage.OtherPlayers.ContainsKey(iCandidateID))
				{
					continue;
				}
				COtherPlayer cOtherPlayer = WL.GameManager.HumManage.OtherPlayers[iCandidateID];
				switch (i)
				{
				case 1:
					if (cOtherPlayer.SceneNum == WL.InGamePlayer.SceneNum && cOtherPlayer.Lv >= 30)
					{
						RecommandID[iRecommandIdx] = iCandidateID;
						iRecommandIdx++;
					}
					break;
				case 2:
					if (cOtherPlayer.SceneNum == WL.InGamePlayer.SceneNum)
					{
						RecommandID[iRecommandIdx] = iCandidateID;
						iRecommandIdx++;
					}
					break;
				default:
					RecommandID[iRecommandIdx] = iCandidateID;
					iRecommandIdx++;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Picks random IDs from OtherPlayersID, rejecting friends and current recommendations. At most
	/// 20 candidates are checked; the 21st pick returns -1 without being checked. Returns 0 when
	/// the ID list is empty.
	/// </summary>
	private int GetRecommandID()
	{
		int index = 0;
		int result = 0;
		int iTryCount = 0;
		if (WL.GameManager.HumManage.OtherPlayersID.Count == 0)
		{
			return result;
		}
		do
		{
			// Random.Range with int arguments excludes the upper bound, so the index stays inside
			// the list.
			index = UnityEngine.Random.Range(0, WL.GameManager.HumManage.OtherPlayersID.Count);
			result = WL.GameManager.HumManage.OtherPlayersID[index];
			iTryCount++;
			if (iTryCount > 20)
			{
				return -1;
			}
		}
		while (IsFriend(result) || IsInRecommandID(result));
		return result;
	}

	private void ClearRecommandID()
	{
		for (int i = 1; i <= 4; i++)
		{
			RecommandID[i] = 0;
		}
	}

	public bool IsInRecommandID(int iPlayerID)
	{
		for (int i = 1; i <= 4; i++)
		{
			if (RecommandID[i] == iPlayerID)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Replaces one recommended player. The loop has no break, so if the ID sits in several slots
	/// the last one is used.
	/// </summary>
	public void RefreshOneRecommandID(int iOldPlayerID)
	{
		int iRecommandIdx = 0;
		for (int i = 1; i <= 4; i++)
		{
			if (RecommandID[i] == iOldPlayerID)
			{
				iRecommandIdx = i;
			}
		}
		if (iRecommandIdx == 0)
		{
			return;
		}
		RecommandID[iRecommandIdx] = 0;
		int iNewPlayerID = 0;
		// Three draws with the same loosening filters as RefreshRecommandID. There is no break
		// after a hit, so a later accepted draw replaces an earlier one; the slot ends with the
		// last accepted ID, or 0 if none passed.
		for (int j = 1; j <= 3; j++)
		{
			iNewPlayerID = GetRecommandID();
			if (!WL.GameManager.HumManage.OtherPlayers.ContainsKey(iNewPlayerID))
			{
				continue;
			}
			COtherPlayer cOtherPlayer = WL.GameManager.HumManage.OtherPlayers[iNewPlayerID];
			switch (j)
			{
			case 1:
				if (cOtherPlayer.SceneNum == WL.InGamePlayer.SceneNum && cOtherPlayer.Lv >= 30)
				{
					RecommandID[iRecommandIdx] = iNewPlayerID;
				}
				break;
			case 2:
				if (cOtherPlayer.SceneNum == WL.InGamePlayer.SceneNum)
				{
					RecommandID[iRecommandIdx] = iNewPlayerID;
				}
				break;
			default:
				RecommandID[iRecommandIdx] = iNewPlayerID;
				break;
			}
		}
		if (Game.Logic.UIHandle.UI_FriendForm != null)
		{
			Game.Logic.UIHandle.UI_FriendForm.RefreshOneRecommand(iRecommandIdx);
		}
	}

	/// <summary>
	/// A fresh 52-slot array (slot 0 plus 51 friend slots) replaces the old one, discarding every
	/// entry at once.
	/// </summary>
	public void Reset()
	{
		FriendList = new TOneFriend[52];
		m_iCurrentFriendNum = 0;
		IsRevAllFriend = false;
	}

	/// <summary>
	/// Logout clears the list the same way Reset does.
	/// </summary>
	public void LogoutDo()
	{
		Reset();
	}
}
