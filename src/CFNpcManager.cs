/// <summary>
/// Keeps the local player's follow NPCs, and those of other players found through HumManage, in
/// step with incoming packet strings, and sets up NPC stats from the NPC data table. Each Rev
/// method reads fields in a fixed order with PacketReadOne, advancing the shared iPos cursor, so a
/// field read out of order shifts every field after it. Most of them then find the player by ID and
/// add, delete, rename, mount or re-model a follow NPC in that player's Npc slot array. Most
/// handlers catch exceptions and hand them to DebugLog. The static helpers act on the in-game
/// player's slots by index and are chained so that table data is loaded before derived values are
/// recomputed. GoalFIdx is the only instance state: the slot of the last NPC added by
/// RevAddFollowNpc.
/// </summary>
public class CFNpcManager : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Slot index of the follow NPC most recently added through RevAddFollowNpc; Reset puts it back
	/// to 0.
	/// </summary>
	private byte m_byGoalFIdx;

	public byte GoalFIdx
	{
		get
		{
			return m_byGoalFIdx;
		}
		set
		{
			m_byGoalFIdx = value;
		}
	}

	/// <summary>
	/// Read again on every access, so a player that logs in or out mid-method is seen at once; it
	/// yields null while GameManager or its HumManage is missing.
	/// </summary>
	private static Cplayer MainPPL
	{
		get
		{
			if ((UnityEngine.Object)WL.GameManager == (UnityEngine.Object)null || (UnityEngine.Object)WL.GameManager.HumManage == (UnityEngine.Object)null)
			{
				return null;
			}
			return WL.GameManager.HumManage.GetInGamePlayer();
		}
	}

	/// <summary>
	/// Looks up the table row for the NPC in the in-game player's slot iIdx. It gives
	/// default(COneNpcData) when there is no player or the slot's ID is not positive, and callers
	/// then test the result's ID &gt; 0 before using it.
	/// </summary>
	private static Game.Data.COneNpcData PlayerNpcGetData(int iIdx)
	{
		if ((UnityEngine.Object)MainPPL == (UnityEngine.Object)null)
		{
			return default(Game.Data.COneNpcData);
		}
		int iNpcID = MainPPL.Npc[iIdx].ID;
		if (iNpcID <= 0)
		{
			return default(Game.Data.COneNpcData);
		}
		return Game.Data.DataMgrs.NpcData.FindOne(iNpcID);
	}

	/// <summary>
	/// Copies only the table Element into slot iIdx and clears SkillPot; RevInitFNpc calls it right
	/// after adding the slot, and the later packet read of SkillPot overwrites the 0.
	/// </summary>
	public static void SetFNpcDBParam(int iIdx)
	{
		if ((UnityEngine.Object)MainPPL == (UnityEngine.Object)null)
		{
			return;
		}
		Game.Data.COneNpcData oneNpcData = PlayerNpcGetData(iIdx);
		// Rows without a positive ID leave the slot unchanged.
		if (oneNpcData.ID > 0)
		{
			MainPPL.Npc[iIdx].Element = oneNpcData.Element;
			MainPPL.Npc[iIdx].SkillPot = 0;
		}
	}

	/// <summary>
	/// Resets slot iIdx to a fresh level-1 NPC built from the table row, with stats from the table,
	/// Die 0 and Faith 60. Skill and equipment arrays are handled from index 1, so index 0 is left
	/// as it was.
	/// </summary>
	public static void SetFNpcParam(int iIdx)
	{
		if ((UnityEngine.Object)MainPPL == (UnityEngine.Object)null)
		{
			return;
		}
		Game.Data.COneNpcData oneNpcData = PlayerNpcGetData(iIdx);
		if (oneNpcData.ID <= 0)
		{
			return;
		}
		MainPPL.Npc[iIdx].Lv = 1;
		// Exp is set to the amount GetUpExp returns for level 1 at the NPC's current Degree, so
		// Degree must already be set before this call.
		MainPPL.Npc[iIdx].Exp = Game.Utility.gGameRuleFunc.GetUpExp(1, MainPPL.Npc[iIdx].Degree);
		MainPPL.Npc[iIdx].Int = oneNpcData.Int;
		MainPPL.Npc[iIdx].Stg = oneNpcData.Stg;
		MainPPL.Npc[iIdx].Con = oneNpcData.Con;
		MainPPL.Npc[iIdx].Agi = oneNpcData.Agi;
		MainPPL.Npc[iIdx].Wis = oneNpcData.Wis;
		MainPPL.Npc[iIdx].Die = 0;
		MainPPL.Npc[iIdx].Faith = 60;
		// Skill slots 1 to 3 mirror the table: an entry above 0 gives rdSkillInfo(1, 0), otherwise
		// rdSkillInfo(0, 0).
		for (int i = 1; i <= 3; i++)
		{
			if (oneNpcData.Skill[i] > 0)
			{
				MainPPL.Npc[iIdx].Skills[i] = new Game.Type.rdSkillInfo(1, 0);
			}
			else
			{
				MainPPL.Npc[iIdx].Skills[i] = new Game.Type.rdSkillInfo(0, 0);
			}
		}
		// Clears the equipment IDs in slots 1 to 6, leaving each slot's other equipment fields as
		// they were.
		for (int j = 1; j <= 6; j++)
		{
			MainPPL.Npc[iIdx].Equips[j].ID = 0;
		}
	}

	/// <summary>
	/// Writes each of the five combat attributes back through SetAttr with its own current value
	/// and parameter 0, then has CalcMaxHpSp recompute maximum HP and SP. It is called after stats
	/// or equipment are loaded into slot iIdx.
	/// </summary>
	public static void SetFNpcCalParam(int iIdx)
	{
		if (!((UnityEngine.Object)MainPPL == (UnityEngine.Object)null))
		{
			MainPPL.Npc[iIdx].SetAttr(Game.Type.E_AttrKind.Atk, MainPPL.Npc[iIdx].GetAttr(Game.Type.E_AttrKind.Atk), 0);
			MainPPL.Npc[iIdx].SetAttr(Game.Type.E_AttrKind.Def, MainPPL.Npc[iIdx].GetAttr(Game.Type.E_AttrKind.Def), 0);
			MainPPL.Npc[iIdx].SetAttr(Game.Type.E_AttrKind.MAtk, MainPPL.Npc[iIdx].GetAttr(Game.Type.E_AttrKind.MAtk), 0);
			MainPPL.Npc[iIdx].SetAttr(Game.Type.E_AttrKind.MDef, MainPPL.Npc[iIdx].GetAttr(Game.Type.E_AttrKind.MDef), 0);
			MainPPL.Npc[iIdx].SetAttr(Game.Type.E_AttrKind.Spd, MainPPL.Npc[iIdx].GetAttr(Game.Type.E_AttrKind.Spd), 0);
			MainPPL.Npc[iIdx].CalcMaxHpSp();
		}
	}

	/// <summary>
	/// Only clears GoalFIdx; follow NPC slots are not touched.
	/// </summary>
	public void Reset()
	{
		GoalFIdx = 0;
	}

	/// <summary>
	/// Scans every slot of the in-game player, index 0 included, and returns the first non-null NPC
	/// whose ID equals iNpcID cast to ushort, or null if none matches.
	/// </summary>
	public static CFollowNpc GetPlayerFNpc(int iNpcID)
	{
		if ((UnityEngine.Object)MainPPL == (UnityEngine.Object)null)
		{
			return null;
		}
		for (int i = 0; i < MainPPL.Npc.Length; i++)
		{
			if (!((UnityEngine.Object)MainPPL.Npc[i] == (UnityEngine.Object)null) && MainPPL.Npc[i].ID == (ushort)iNpcID)
			{
				return MainPPL.Npc[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Packet layout: human kind byte, NPC id word, attribute kind byte, sign byte, value int,
	/// parameter int. Kind 4 targets a follow NPC of the in-game player and refreshes the item
	/// form; any other kind is ignored after the read.
	/// </summary>
	public void RevSetFNpcAttr(string strPacket, ref int iPos)
	{
		try
		{
			byte byHumKind = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
			ushort iNpcId = Game.Connect.CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
			byte byAttrKind = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
			byte bySign = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
			int iAttrValue = Game.Connect.CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
			int iAttrParam = Game.Connect.CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
			// A sign byte of 2 negates the value, so value 30 with sign 2 is applied as -30; any
			// other sign byte keeps it positive.
			int iSignedValue = (bySign != 2) ? iAttrValue : (-iAttrValue);
			Game.Type.E_AttrKind kind = (Game.Type.E_AttrKind)byAttrKind;
			// 種類 1 (E_HumKind.Player) 是主角自己的屬性
			if (byHumKind == (byte)Game.Type.Role.E_HumKind.Player && (UnityEngine.Object)MainPPL != (UnityEngine.Object)null)
			{
				MainPPL.SetAttr(kind, iSignedValue, iAttrParam);
				return;
			}
			// Also reached when the kind is Player but there is no in-game player, which then just
			// returns.
			if (byHumKind != 4 || (UnityEngine.Object)MainPPL == (UnityEngine.Object)null)
			{
				return;
			}
			// GetFollowNpc takes a byte, so the ushort id is passed through a byte cast.
			CFollowNpc fNpc = MainPPL.GetFollowNpc((byte)iNpcId);
			if ((bool)(UnityEngine.Object)fNpc)
			{
				fNpc.SetAttr(kind, iSignedValue, iAttrParam);
				Game.Logic.UIHandle.UI_ItemForm.RenewPlayerInfo();
			}
		}
		catch (System.Exception ex)
		{
			WL.DebugLog.AddErrLog(this, ex);
		}
	}

	/// <summary>
	/// Adds a follow NPC to any player found by ID. The extra fields after the NPC id are read only
	/// for the in-game player or for slot 1, and the full stat block only when the player is the
	/// in-game player.
	/// </summary>
	public void RevAddFollowNpc(string strPacket, ref int iPos)
	{
		try
		{
			if ((UnityEngine.Object)WL.GameManager.HumManage == (UnityEngine.Object)null)
			{
				return;
			}
			int iPlayerId = Game.Connect.CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
			int iNpcID = Game.Connect.CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
			Game.Type.Role.CBasePlayer player = WL.GameManager.HumManage.FindPlayer(iPlayerId);
			if ((UnityEngine.Object)player == (UnityEngine.Object)null)
			{
				return;
			}
			CFollowNpc fNpc = player.AddFollowNpc(iNpcID);
			if ((UnityEngine.Object)fNpc == (UnityEngine.Object)null)
			{
				return;
			}
			// GoalFIdx keeps the new slot so SetFNpcCalParam below can address it in the in-game
			// player's array.
			GoalFIdx = fNpc.Index;
			// Carries on when the new NPC sits in slot 1 or belongs to WL.InGamePlayer; for other
			// players' NPCs in other slots the packet holds no more fields to read.
			if ((int)GoalFIdx != 1 && (UnityEngine.Object)player != (UnityEngine.Object)WL.InGamePlayer)
			{
				return;
			}
			// CanGrow is read for both cases that got past the check above.
			fNpc.CanGrow = (Game.Type.E_FollowNpcType)Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
			// The stat block order is Stg, Con, Int, Wis, Agi, then Lv and Exp, three skill id/exp
			// pairs, Faith, an equipment ID, SportExp, Degree, PotentialEnergy and ModelingID, and
			// it must be read in exactly this order.
			if (iPlayerId == MainPPL.ID)
			{
				fNpc.Stg = Game.Connect.CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
				fNpc.Con = Game.Connect.CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
				fNpc.Int = Game.Connect.CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
				fNpc.Wis = Game.Connect.CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
				fNpc.Agi = Game.Connect.CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
				fNpc.Lv = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
				fNpc.Exp = Game.Connect.CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
				for (int i = 1; i <= 3; i++)
				{
					byte id = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
					int exp = Game.Connect.CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
					fNpc.Skills[i] = new Game.Type.rdSkillInfo(id, exp);
				}
				fNpc.Faith = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
				// The equipment ID is held until the later fields are read, and is fitted only
				// when non-zero.
				ushort iEquipID = Game.Connect.CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
				fNpc.SportExp = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
				fNpc.Degree = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
				fNpc.PotentialEnergy = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
				fNpc.ModelingID = Game.Connect.CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
				if (iEquipID > 0)
				{
					fNpc.FitEquip_FNpc(iEquipID);
				}
				// Recomputes attributes after stats and equipment are set, then fills HP and SP to
				// the new maxima so the NPC joins at full health.
				SetFNpcCalParam(GoalFIdx);
				fNpc.CalcMaxHpSp();
				fNpc.HP = fNpc.MaxHp;
				fNpc.SP = fNpc.MaxSp;
				// The join message takes its name from the first source that matches the NPC ID,
				// in this order: the utensil manager's saved slots 1 to 6, the inn list slots 1 to
				// 10, then the NPC's own Name. Within a source every matching slot shows a
				// message, since the loops do not stop at a match.
				bool bMsgShown = false;
				if ((UnityEngine.Object)CUtensilManage.Instance != (UnityEngine.Object)null)
				{
					for (int j = 1; j <= 6; j++)
					{
						if (CUtensilManage.Instance.SIFFNpcAry[j].saveFNpcData.ID == fNpc.ID)
						{
							bMsgShown = true;
							Game.Logic.UIHandle.AC_shortMsgForm.showMsg(CUtensilManage.Instance.SIFFNpcAry[j].saveFNpcData.Name + "加入你的队伍");
						}
					}
				}
				if (!bMsgShown)
				{
					for (int k = 1; k <= 10; k++)
					{
						if ((UnityEngine.Object)WL.GameManager.INNManager.INNFNpcList[k] != (UnityEngine.Object)null && WL.GameManager.INNManager.INNFNpcList[k].ID == fNpc.ID)
						{
							bMsgShown = true;
							Game.Logic.UIHandle.AC_shortMsgForm.showMsg(WL.GameManager.INNManager.INNFNpcList[k].Name + "加入你的队伍");
						}
					}
				}
				if (!bMsgShown)
				{
					Game.Logic.UIHandle.AC_shortMsgForm.showMsg(fNpc.Name + "加入你的队伍");
				}
				// A level-1 NPC is reported to the web endpoint with status 0.
				if (fNpc.Lv == 1)
				{
					SendWebFNpcData(iNpcID, 0);
				}
			}
		}
		catch (System.Exception ex)
		{
			WL.DebugLog.AddErrLog(this, ex);
		}
	}

	/// <summary>
	/// Removes the follow NPC in slot byFIdx from the player with the given ID. For the in-game
	/// player it also resets the item form's current human, refreshes the group form and, during a
	/// fight, shows a leave message.
	/// </summary>
	public void RevDelFollowNpc(string strPacket, ref int iPos)
	{
		try
		{
			if ((UnityEngine.Object)WL.GameManager.HumManage == (UnityEngine.Object)null)
			{
				return;
			}
			int iPlayerId = Game.Connect.CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
			byte byFIdx = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
			Game.Type.Role.CBasePlayer player = WL.GameManager.HumManage.FindPlayer(iPlayerId);
			if ((UnityEngine.Object)player == (UnityEngine.Object)null)
			{
				return;
			}
			// MainPPL is read without a null check here; a null player ends up in the catch below.
			bool bIsMainPlayer = player.ID == MainPPL.ID;
			string strNpcName = string.Empty;
			byte byGrowKey = 0;
			int iId = 0;
			// Name, ID and grow key are captured before DelFollowNpcFIdx so the message can still
			// use what the slot held.
			if ((UnityEngine.Object)player.Npc[byFIdx] != (UnityEngine.Object)null)
			{
				strNpcName = player.Npc[byFIdx].Name;
				iId = player.Npc[byFIdx].ID;
				byGrowKey = Game.Data.DataMgrs.NpcData.GetGrowKey(iId);
			}
			if (bIsMainPlayer && (UnityEngine.Object)Game.Logic.UIHandle.UI_ItemForm != (UnityEngine.Object)null)
			{
				Game.Logic.UIHandle.UI_ItemForm.SetCurrentHum(0);
			}
			player.DelFollowNpcFIdx(byFIdx);
			// True when the player is MainPPL or the removed slot is 1; only then is the skill
			// form reset to the player's state.
			if (!((UnityEngine.Object)player != (UnityEngine.Object)MainPPL) || byFIdx == 1)
			{
				if (bIsMainPlayer)
				{
					if ((UnityEngine.Object)Game.Logic.UIHandle.UI_GroupForm != (UnityEngine.Object)null)
					{
						Game.Logic.UIHandle.UI_GroupForm.RefreshNpcAbout();
					}
					if (!string.IsNullOrEmpty(strNpcName) && WL.IsFighting)
					{
						// A grow key of 0 gives the "betrayed and fled" message, any other value
						// the plain "left you" message, each shown for 2 seconds.
						if (byGrowKey == 0)
						{
							Game.Logic.UIHandle.AC_shortMsgForm.showMsg(strNpcName + "已经背叛逃走了", 2f);
						}
						else
						{
							Game.Logic.UIHandle.AC_shortMsgForm.showMsg(strNpcName + "离开你了", 2f);
						}
					}
				}
				if ((UnityEngine.Object)Game.Logic.UIHandle.UI_SkillForm != (UnityEngine.Object)null)
				{
					Game.Logic.UIHandle.UI_SkillForm.ResetToPlayerState();
				}
			}
		}
		catch (System.Exception ex)
		{
			WL.DebugLog.AddErrLog(this, ex);
		}
	}

	/// <summary>
	/// Reads records until iPos reaches the end of the packet, each for slot 1 of one player. A
	/// record is player ID, NPC ID, riding byte, CanGrow byte, name length, name bytes, equipment
	/// ID and modeling ID.
	/// </summary>
	public void RevLoginInitGoFightFNpc(string strPacket, ref int iPos)
	{
		try
		{
			int length = strPacket.Length;
			int iId = 0;
			Game.Type.Role.CBasePlayer cBasePlayer = null;
			CFollowNpc cFollowNpc = null;
			while (iPos < length)
			{
				iId = Game.Connect.CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
				cBasePlayer = WL.GameManager.HumManage.FindPlayer(iId);
				// Login records only describe slot 1, so the index is fixed.
				byte byFIdx = 1;
				int iNpcID = Game.Connect.CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
				byte byRiding = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
				byte byCanGrow = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
				byte protocolLen = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
				byte[] aryByte = Game.Connect.CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, protocolLen);
				ushort iEquipID = Game.Connect.CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
				ushort wModelingID = Game.Connect.CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
				// The whole record is read before this test, so skipping an unknown player still
				// leaves iPos at the start of the next record.
				if ((UnityEngine.Object)cBasePlayer == (UnityEngine.Object)null)
				{
					continue;
				}
				cFollowNpc = cBasePlayer.Npc[byFIdx];
				// A different NPC in slot 1 is deleted and replaced. ModelingID is set before
				// LoadFromNpcID so the model is loaded with the packet's modeling ID.
				if ((UnityEngine.Object)cBasePlayer.Npc[byFIdx] == (UnityEngine.Object)null || cBasePlayer.Npc[byFIdx].ID != iNpcID)
				{
					if ((UnityEngine.Object)cBasePlayer.Npc[byFIdx] != (UnityEngine.Object)null)
					{
						cBasePlayer.DelFollowNpcFIdx(byFIdx);
					}
					cFollowNpc = cBasePlayer.AddFollowNpcFIdx(byFIdx, (ushort)iNpcID);
					if ((UnityEngine.Object)cFollowNpc != (UnityEngine.Object)null)
					{
						cFollowNpc.ModelingID = wModelingID;
						cFollowNpc.LoadFromNpcID(iNpcID);
					}
				}
				else if (cFollowNpc.ModelingID != wModelingID)
				{
					cFollowNpc.ModelingID = wModelingID;
					cFollowNpc.LoadFromNpcID(iNpcID);
				}
				// Riding byte 1 mounts the NPC using the packet's modeling ID.
				if (byRiding == 1)
				{
					cBasePlayer.MountHorse(iNpcID, byFIdx, true, wModelingID);
				}
				cBasePlayer.Npc[byFIdx].CanGrow = (Game.Type.E_FollowNpcType)byCanGrow;
				// An empty name keeps the name the slot already had.
				if (protocolLen > 0 && aryByte != null)
				{
					cBasePlayer.Npc[byFIdx].Name = Game.Utility.GTransWordsFunc.GetString(aryByte);
				}
				cBasePlayer.SetGoFightNpc(iNpcID);
				cBasePlayer.Npc[byFIdx].FitEquip_FNpc(iEquipID);
			}
		}
		catch (System.Exception ex)
		{
			WL.DebugLog.AddErrLog(this, ex);
		}
	}

	/// <summary>
	/// Marks the in-game player's fighting NPC by ID and clears the two auto-unfit and detection
	/// flags. If auto-play exists, it also refreshes auto-play's eat check value.
	/// </summary>
	public void RevSetGoFightFNpc(string strPacket, ref int iPos)
	{
		try
		{
			int iID = Game.Connect.CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
			if ((UnityEngine.Object)MainPPL == (UnityEngine.Object)null)
			{
				return;
			}
			MainPPL.SetGoFightNpc(iID);
			MainPPL.isSendAutoUnFit = false;
			MainPPL.isDetectedOver = false;
			if ((UnityEngine.Object)Game.Logic.Flags.AutoPlay != (UnityEngine.Object)null)
			{
				Game.Logic.Flags.AutoPlay.RefreshEatCheckValue();
			}
		}
		catch (System.Exception ex)
		{
			WL.DebugLog.AddErrLog(this, ex);
		}
	}

	/// <summary>
	/// Clears the fighting NPC of any player found by ID. For players other than the in-game
	/// player, slot 1 is deleted as well.
	/// </summary>
	public void RevCancelGoFightNpc(string strPacket, ref int iPos)
	{
		try
		{
			int iPlayerId = Game.Connect.CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
			Game.Type.Role.CBasePlayer player = WL.GameManager.HumManage.FindPlayer(iPlayerId);
			if ((UnityEngine.Object)player == (UnityEngine.Object)null)
			{
				return;
			}
			player.SetGoFightNpc(0);
			if ((UnityEngine.Object)player != (UnityEngine.Object)MainPPL)
			{
				player.DelFollowNpcFIdx(1);
			}
		}
		catch (System.Exception ex)
		{
			WL.DebugLog.AddErrLog(this, ex);
		}
	}

	/// <summary>
	/// After the player ID, reads records of slot index, NPC ID, riding byte, CanGrow byte, name
	/// length and optional name, adding each NPC to its slot.
	/// </summary>
	public void RevIntoSceneFNpc(string strPacket, ref int iPos)
	{
		try
		{
			int iPlayerId = Game.Connect.CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
			Game.Type.Role.CBasePlayer player = WL.GameManager.HumManage.FindPlayer(iPlayerId);
			if ((UnityEngine.Object)player == (UnityEngine.Object)null)
			{
				return;
			}
			int length = strPacket.Length;
			string strNpcName = string.Empty;
			int iNpcCount = 0;
			while (iPos < length)
			{
				byte byFIdx = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
				int iNpcID = Game.Connect.CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
				byte byRiding = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
				byte byCanGrow = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
				byte byNameLen = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
				// Name bytes are present only when the length byte is non-zero, so the read is
				// skipped on 0 to keep iPos aligned.
				if (byNameLen > 0)
				{
					byte[] aryByte = Game.Connect.CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, byNameLen);
					strNpcName = Game.Utility.GTransWordsFunc.GetString(aryByte);
				}
				player.AddFollowNpcFIdx(byFIdx, (ushort)iNpcID);
				player.Npc[byFIdx].CanGrow = (Game.Type.E_FollowNpcType)byCanGrow;
				if (byNameLen > 0)
				{
					player.Npc[byFIdx].Name = strNpcName;
				}
				if (byRiding == 1)
				{
					player.MountHorse(iNpcID, byFIdx, true);
				}
				// The counter is raised after each record, and the loop stops once it passes 4, so
				// at most five records are handled even if more bytes remain.
				if (++iNpcCount > 4)
				{
					break;
				}
			}
		}
		catch (System.Exception ex)
		{
			WL.DebugLog.AddErrLog(this, ex);
		}
	}

	/// <summary>
	/// Rebuilds the in-game player's follow NPCs from full per-slot records, then hides them,
	/// refreshes the group form and tells the mission guide that follow NPC info has arrived.
	/// </summary>
	public void RevInitFNpc(string strPacket, ref int iPos)
	{
		if ((UnityEngine.Object)MainPPL == (UnityEngine.Object)null)
		{
			return;
		}
		bool bReadFailed = false;
		// Start position is kept so the whole packet can be read again with the second layout.
		int iStartPos = iPos;
		try
		{
			while (iPos < strPacket.Length)
			{
				byte byFIdx = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
				ushort id = (ushort)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
				// The slot must exist before SetFNpcDBParam, which reads the table row through
				// MainPPL.Npc[byFIdx].
				CFollowNpc cFollowNpc = MainPPL.AddFollowNpcFIdx(byFIdx, id);
				SetFNpcDBParam(byFIdx);
				cFollowNpc.Exp = (int)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
				cFollowNpc.Lv = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
				cFollowNpc.HP = (int)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
				cFollowNpc.SP = (ushort)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
				cFollowNpc.Int = (ushort)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
				cFollowNpc.Stg = (ushort)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
				cFollowNpc.Con = (ushort)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
				cFollowNpc.Agi = (ushort)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
				cFollowNpc.Wis = (ushort)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
				cFollowNpc.Die = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
				cFollowNpc.Faith = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
				cFollowNpc.CanGrow = (Game.Type.E_FollowNpcType)(byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
				cFollowNpc.SkillPot = (ushort)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
				// The name is a length byte followed by that many bytes, decoded by
				// GTransWordsFunc.GetString.
				byte byNameLen = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
				cFollowNpc.Name = Game.Utility.GTransWordsFunc.GetString((byte[])Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eCharArray, ref iPos, byNameLen));
				for (int i = 1; i <= 3; i++)
				{
					byte bySkillID = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
					int exp = (int)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
					cFollowNpc.Skills[i] = new Game.Type.rdSkillInfo(bySkillID, exp);
				}
				// Each of equipment slots 1 to 6 is eleven fields, ending with a word EnhanceLv. A
				// non-zero equipment ID also adds its equipment skill.
				for (int j = 1; j <= 6; j++)
				{
					cFollowNpc.Equips[j].ID = (ushort)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
					cFollowNpc.Equips[j].Damage = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
					cFollowNpc.Equips[j].Element = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
					cFollowNpc.Equips[j].ElementValue = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
					cFollowNpc.Equips[j].MagicSparId = (ushort)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
					cFollowNpc.Equips[j].AvailTime = (float)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eFloat, ref iPos);
					cFollowNpc.Equips[j].BeatLv = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
					cFollowNpc.Equips[j].Differ = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
					cFollowNpc.Equips[j].Modeling = (ushort)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
					cFollowNpc.Equips[j].SaddleBeatLv = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
					cFollowNpc.Equips[j].EnhanceLv = (ushort)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
					if (cFollowNpc.Equips[j].ID > 0)
					{
						cFollowNpc.AddEquipSkill(j);
					}
				}
				cFollowNpc.SublimeCount = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
				cFollowNpc.SportExp = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
				cFollowNpc.Degree = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
				cFollowNpc.PotentialEnergy = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
				cFollowNpc.ModelingID = (ushort)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
				// Attributes are recomputed after the record's stats and equipment are in place.
				SetFNpcCalParam(byFIdx);
			}
		}
		catch
		{
			// Any exception in the first pass sends control to the second layout below, with no
			// log entry.
			bReadFailed = true;
		}
		if (bReadFailed)
		{
			// The second pass restarts from the saved position and reads a layout where EnhanceLv
			// is one byte and there is no trailing ModelingID. It adds no equipment skills, and it
			// has no catch of its own.
			iPos = iStartPos;
			while (iPos < strPacket.Length)
			{
				byte byFIdx = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
				ushort wNpcID = (ushort)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
				CFollowNpc cFollowNpc = MainPPL.AddFollowNpcFIdx(byFIdx, wNpcID);
				SetFNpcDBParam(byFIdx);
				cFollowNpc.Exp = (int)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
				cFollowNpc.Lv = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
				cFollowNpc.HP = (int)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
				cFollowNpc.SP = (ushort)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
				cFollowNpc.Int = (ushort)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
				cFollowNpc.Stg = (ushort)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
				cFollowNpc.Con = (ushort)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
				cFollowNpc.Agi = (ushort)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
				cFollowNpc.Wis = (ushort)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
				cFollowNpc.Die = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
				cFollowNpc.Faith = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
				cFollowNpc.CanGrow = (Game.Type.E_FollowNpcType)(byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
				cFollowNpc.SkillPot = (ushort)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
				byte byNameLen = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
				cFollowNpc.Name = Game.Utility.GTransWordsFunc.GetString((byte[])Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eCharArray, ref iPos, byNameLen));
				for (int k = 1; k <= 3; k++)
				{
					byte bySkillID = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
					int iSkillExp = (int)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
					cFollowNpc.Skills[k] = new Game.Type.rdSkillInfo(bySkillID, iSkillExp);
				}
				for (int l = 1; l <= 6; l++)
				{
					cFollowNpc.Equips[l].ID = (ushort)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
					cFollowNpc.Equips[l].Damage = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
					cFollowNpc.Equips[l].Element = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
					cFollowNpc.Equips[l].ElementValue = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
					cFollowNpc.Equips[l].MagicSparId = (ushort)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
					cFollowNpc.Equips[l].AvailTime = (float)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eFloat, ref iPos);
					cFollowNpc.Equips[l].BeatLv = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
					cFollowNpc.Equips[l].Differ = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
					cFollowNpc.Equips[l].Modeling = (ushort)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
					cFollowNpc.Equips[l].SaddleBeatLv = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
					cFollowNpc.Equips[l].EnhanceLv = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
				}
				cFollowNpc.SublimeCount = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
				cFollowNpc.SportExp = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
				cFollowNpc.Degree = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
				cFollowNpc.PotentialEnergy = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
				SetFNpcCalParam(byFIdx);
			}
		}
		// This tail runs after either pass.
		MainPPL.SetFNpcUnVisible();
		if ((UnityEngine.Object)Game.Logic.UIHandle.UI_GroupForm != (UnityEngine.Object)null)
		{
			Game.Logic.UIHandle.UI_GroupForm.RefreshNpcAbout();
		}
		if ((bool)(UnityEngine.Object)WL.GameManager && (bool)(UnityEngine.Object)WL.GameManager.MissionGuide)
		{
			WL.GameManager.MissionGuide.OnCompleteRecvOne(Game.Type.E_PlayerInfoGot.FollowNpc);
		}
	}

	/// <summary>
	/// After the player ID and slot index, every remaining character of the packet is taken as the
	/// new name. An empty remainder leaves the name unchanged.
	/// </summary>
	public void RevChangeName(string strPacket, ref int iPos)
	{
		try
		{
			int iPlayerId = Game.Connect.CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
			Game.Type.Role.CBasePlayer player = WL.GameManager.HumManage.FindPlayer(iPlayerId);
			if (!((UnityEngine.Object)player == (UnityEngine.Object)null))
			{
				byte byFIdx = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
				if (!((UnityEngine.Object)player.Npc[byFIdx] == (UnityEngine.Object)null))
				{
					// The name length is whatever is left after iPos, so this must be the last
					// field read.
					int protocolLen = strPacket.Length - iPos;
					byte[] aryByte = Game.Connect.CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, protocolLen);
					if (aryByte.Length > 0)
					{
						player.Npc[byFIdx].Name = Game.Utility.GTransWordsFunc.GetString(aryByte);
					}
				}
			}
		}
		catch (System.Exception ex)
		{
			WL.DebugLog.AddErrLog(this, ex);
		}
	}

	/// <summary>
	/// Packet layout is slot index, player ID, pet ID, modeling ID; the mount uses all four values.
	/// </summary>
	public void RevRidePet(string strPacket, ref int iPos)
	{
		try
		{
			byte byFIdx = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
			int iPlayerId = Game.Connect.CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
			int iPetID = Game.Connect.CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
			ushort iFNpcModelingID = Game.Connect.CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
			Game.Type.Role.CBasePlayer player = WL.GameManager.HumManage.FindPlayer(iPlayerId);
			if (!((UnityEngine.Object)player == (UnityEngine.Object)null))
			{
				player.MountHorse(iPetID, byFIdx, true, iFNpcModelingID);
				// Only the in-game player's group form is refreshed.
				if ((UnityEngine.Object)player == (UnityEngine.Object)WL.InGamePlayer && (UnityEngine.Object)Game.Logic.UIHandle.UI_GroupForm != (UnityEngine.Object)null)
				{
					Game.Logic.UIHandle.UI_GroupForm.RefreshNpcAbout();
				}
				// After mounting, FHorse's ModelingID is corrected if it differs from the packet's
				// value.
				if ((UnityEngine.Object)player.FHorse != (UnityEngine.Object)null && player.FHorse.ModelingID != iFNpcModelingID)
				{
					player.FHorse.ModelingID = iFNpcModelingID;
				}
			}
		}
		catch (System.Exception ex)
		{
			WL.DebugLog.AddErrLog(this, ex);
		}
	}

	/// <summary>
	/// Dismounts the player found by ID; the packet holds nothing else.
	/// </summary>
	public void RevNotRidePet(string strPacket, ref int iPos)
	{
		try
		{
			int iPlayerId = Game.Connect.CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
			Game.Type.Role.CBasePlayer player = WL.GameManager.HumManage.FindPlayer(iPlayerId);
			if (!((UnityEngine.Object)player == (UnityEngine.Object)null))
			{
				player.DisMountHorse();
			}
		}
		catch (System.Exception ex)
		{
			WL.DebugLog.AddErrLog(this, ex);
		}
	}

	public void RevChangeNpcId(string strPacket, ref int iPos)
	{
		try
		{
		}
		catch (System.Exception ex)
		{
			WL.DebugLog.AddErrLog(this, ex);
		}
	}

	/// <summary>
	/// Reads fixed-size records of slot index, player ID, pet ID word and modeling word, and mounts
	/// each valid pet.
	/// </summary>
	public void RevRidePetToMe(string strPacket, ref int iPos)
	{
		ushort iFNpcModelingID = 0;
		byte byFIdx = 0;
		int iPlayerId = 0;
		ushort wPetID = 0;
		// The record count leaves out one leading unit of length and divides by 9, so a length of
		// 19 gives (19 - 1) / 9 = 2 records.
		int iRecordNum = (strPacket.Length - 1) / 9;
		for (int i = 0; i <= iRecordNum - 1; i++)
		{
			byFIdx = (byte)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos);
			iPlayerId = (int)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eInt, ref iPos);
			wPetID = (ushort)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
			iFNpcModelingID = (ushort)Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eWord, ref iPos);
			// Slot indices outside 1 to 4 are skipped, but only after the record's fields are
			// read, so iPos stays aligned.
			if (byFIdx <= 0 || byFIdx > 4)
			{
				continue;
			}
			Game.Type.Role.CBasePlayer cBasePlayer = null;
			// The in-game player is matched by ID directly; any other ID is looked up through
			// HumManage.
			cBasePlayer = ((iPlayerId != WL.InGamePlayer.ID) ? WL.GameManager.HumManage.FindPlayer(iPlayerId) : WL.InGamePlayer);
			if (!((UnityEngine.Object)cBasePlayer == (UnityEngine.Object)null))
			{
				cBasePlayer.MountHorse(wPetID, byFIdx, true, iFNpcModelingID);
				// While the player is in a war state, the ride is mounted and then recorded in the
				// spring fields and dismounted with false, so the player is not left riding.
				if (cBasePlayer.War_Style != Game.Type.E_WarType.War_None)
				{
					cBasePlayer.miRideIDOnSpring = wPetID;
					cBasePlayer.mwPetModelingID = iFNpcModelingID;
					cBasePlayer.mbyRideIndexOnSpring = byFIdx;
					cBasePlayer.DisMountHorse(false);
				}
			}
		}
	}

	/// <summary>
	/// Posts a pet record to a web endpoint. RoleID is 2 when the in-game player's ID is above
	/// 4500000, otherwise 1. ServerID is GameManager.ServerID divided by 100 with integer division,
	/// so 1203 is sent as 12.
	/// </summary>
	public void SendWebFNpcData(int NPCID, byte Statue)
	{
		int iRoleID = 1;
		if (WL.InGamePlayer.ID > 4500000)
		{
			iRoleID = 2;
		}
		string url = "http://member.portal.example/plm/Pet.aspx";
		System.Collections.Generic.Dictionary<string, string> dictParam = new System.Collections.Generic.Dictionary<string, string>();
		dictParam.Add("GameName", WL.InGamePlayer.Account);
		dictParam.Add("ServerID", (WL.GameManager.ServerID / 100).ToString());
		dictParam.Add("RoleID", iRoleID.ToString());
		dictParam.Add("PID", NPCID.ToString());
		dictParam.Add("PMark", Statue.ToString());
		// Sign is the MD5 of GameName, ServerID, PID and PMark joined in that order with a fixed
		// suffix; RoleID is left out of it. Sign must be added last, since it reads the entries
		// already in the dictionary.
		dictParam.Add("Sign", TMD5.ToMD5(dictParam["GameName"] + dictParam["ServerID"] + dictParam["PID"] + dictParam["PMark"] + "SIGN_SALT_PLACEHOLDER"));
		Game.Utility.g_Func.PostHttpWithParam(url, dictParam);
	}

	/// <summary>
	/// Sends sub-kind 1 to the modeling result reader; packets of any other kind are ignored and
	/// iPos is not moved.
	/// </summary>
	public void RevChangePetPacket(string strPacket, ref int iPos, byte byKind)
	{
		byte b = byKind;
		if (b != 1)
		{
			return;
		}
		RevChangePetModelingResult(strPacket, ref iPos);
	}

	/// <summary>
	/// Reads an NPC id and a modeling id, then updates the matching follow NPC of the in-game
	/// player. If no slot holds that NPC, nothing changes.
	/// </summary>
	private void RevChangePetModelingResult(string strPacket, ref int iPos)
	{
		ushort iNpcId = Game.Connect.CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
		ushort modelingID = Game.Connect.CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
		CFollowNpc playerFNpc = GetPlayerFNpc(iNpcId);
		if ((UnityEngine.Object)playerFNpc != (UnityEngine.Object)null)
		{
			playerFNpc.ModelingID = modelingID;
		}
	}
}
