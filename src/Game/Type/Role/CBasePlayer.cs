/*
 * Holds one player's data on top of CPlayerInfo and keeps the player's on-map role object
 * (CRoleAction) in step with it. Many property setters push values into Role or show and hide the
 * fighting pet and the ridden mount as state changes. Follow NPCs sit in a five-entry array, of
 * which only slots 1 to 4 are used. MountHorse and SetGoFightNpc choose which follow NPC is ridden
 * or fighting, and a ride is saved in the m*OnSpring fields while bathing or in battle so it can
 * be remounted afterwards. DoUpdate re-resolves the follow target of team members, the
 * home-furniture methods place the role next to a piece of furniture, and OnClickPlayer turns a
 * click into a fight, watch or PK request sent through FConnect.
 */
using System;
using System.Collections.Generic;
using Game.Connect;
using Game.Data;
using Game.Logic;
using Game.Utility;
using UnityEngine;
namespace Game.Type.Role
{
	/// <summary>
	/// Most members tolerate a missing Role because this data object can exist while no role object
	/// is bound. Without a role, positions read from MapX, MapY and LocalPos fall back to fixed
	/// values.
	/// </summary>
	public class CBasePlayer : CPlayerInfo
	{
		public bool Used;

		public string NickName = string.Empty;

		public ushort FromDBID;

		public string orgName = string.Empty;

		public ushort BodyHeight;

		public E_HumKind Hum_Kind;

		public byte DBKind;

		public ushort WeaponID;

		public ushort FlyHight;

		public ushort HPHeight;

		public rPallet Pallet = default(rPallet);

		public rPallet OldPallet = default(rPallet);

		public byte PotentialEnergy;

		public ushort FlowerID;

		public int MasterID;

		/// <summary>
		/// A nonzero value is used as an NPC data ID for a replacement body. Pose_Kind remaps poses
		/// by that NPC's kind, DoRefreshBodyOff swaps the body to it, and sitInHome refuses to seat
		/// the player while it is set.
		/// </summary>
		public ushort BodyOffId;

		public byte OldSex;

		public byte OldBodyStyle;

		public string VenderName = string.Empty;

		public string doorplateString = string.Empty;

		public bool isDoFishing;

		/// <summary>
		/// Written only through SetAutoGather, so the pose and vacuum display change only when the
		/// value actually flips.
		/// </summary>
		private bool m_bisAutoGather;

		public bool isDoBathinHome;

		/// <summary>
		/// Derived by the SitHomeIdx setter and reset to 0 on every assignment to SitHomeIdx.
		/// </summary>
		public ushort wSportFurID;

		public ushort mSitHomeIdx;

		public bool isVender;

		public bool isStallPet;

		public bool isStallUtensil;

		public byte VenderBmpKind;

		private ushort mUseFurIdx;

		/// <summary>
		/// Furniture index of the current home bath. For the in-game player it is copied from
		/// NewBathFurIdx once the bath starts.
		/// </summary>
		public ushort isBathFuridx;

		public byte SitFurIdxPos;

		private E_TeamStatus m_TeamStatus;

		public TCY_Team Team;

		public bool UsedPiano;

		public bool UseOctopus;

		public bool m_bDoLoveBath;

		public bool bIsBridal;

		public bool bIsRibbon;

		public int EAtkEx;

		public int EDefEx;

		public int ESpdEx;

		public int EMAtkEx;

		public int EMDefEx;

		public int EMHpEx;

		public int EMSpEx;

		public E_OnState OnState_Kind;

		private E_WarType m_War_Style;

		/// <summary>
		/// Slots 1 to 4 hold follow NPCs and slot 0 is never filled by the slot methods. OnDestroy
		/// destroys each entry and then drops the array.
		/// </summary>
		private CFollowNpc[] aryFollowNpc = new CFollowNpc[5];

		/// <summary>
		/// Refers to one of the follow NPCs found by ID, so it is not a separate copy.
		/// DelGoFightNpc destroys its display object, while DisGoFightNpc only releases it.
		/// </summary>
		private CFollowNpc m_cGoFightNpc;

		private CH_TrafficTool m_cTraffic;

		public bool Fag_UseMakeFronm;

		private bool m_bUseHangingNet;

		private int m_iPkRankToday;

		private ushort m_uPKVictoryCount;

		private int m_uPKWinNum_Total;

		public bool isSpringGround;

		public bool isDoBathSpring;

		/// <summary>
		/// These three fields remember the mount that was taken off when entering spring water or a
		/// fight. UnDobathSpring and RefreshFightSmoke remount from them and then zero all three.
		/// </summary>
		private int m_iRideIDOnSpring;

		private byte m_byRideIndexOnSpring;

		private ushort m_wPetModelingID;

		private bool m_IsShowHum;

		private UISprite m_AutoGatherEffectObj;

		public bool Arrive = true;

		public int GeneralID;

		public string ArmyGroupName = string.Empty;

		public int EnsignIndex;

		public bool FHaveArmyGroup;

		public int OrgSerial;

		public double JoinOrganTime;

		/// <summary>
		/// Emptied whenever FollowNameObj is assigned, even when the same object is assigned again.
		/// </summary>
		public List<Vector3> FollowNamePos = new List<Vector3>();

		/// <summary>
		/// Smoke effect created by RefreshFightSmoke for a player in battle who has no role object
		/// to show the smoke itself.
		/// </summary>
		private GameObject m_NoRoleFightSmoke;

		public byte FishIdx;

		public byte FishKind;

		public byte SportExp;

		public bool HasGasCan;

		public ushort GasCount;

		public bool HasSmallGasCan;

		public byte SmallGasCount;

		private int m_iCooperateFightIdx;

		private byte m_byCooperateStatus;

		private byte m_byFightCount;

		private bool m_bCooperateFightAssignNpc;

		public bool isActPos;

		/// <summary>
		/// Index into TrafficOrgManager.TraOrgInfo, where 0 means no traffic organisation.
		/// RefreshFollowTarget only follows an organisation master for values 1 to 20.
		/// </summary>
		private byte m_byTraOrgIdx;

		private bool m_bUseTraOrg;

		private byte m_byWaittingFight;

		private GameObject m_FollowThisObj;

		/// <summary>
		/// The setter goes through SetAutoGather, so assigning the current value has no effect.
		/// </summary>
		public bool isAutoGather
		{
			get
			{
				return m_bisAutoGather;
			}
			set
			{
				SetAutoGather(value);
			}
		}

		/// <summary>
		/// The value is copied into Role only if a role exists at the moment of assignment.
		/// </summary>
		public ushort UseFurIdx
		{
			get
			{
				return mUseFurIdx;
			}
			set
			{
				mUseFurIdx = value;
				if (Role != null)
				{
					Role.UseFurIdx = value;
				}
			}
		}

		/// <summary>
		/// Each assignment first clears wSportFurID. For a nonzero index it then looks up the
		/// furniture slot and copies that furniture's ID into wSportFurID, but only when the ID is
		/// 39100 or 39105.
		/// </summary>
		public ushort SitHomeIdx
		{
			get
			{
				return mSitHomeIdx;
			}
			set
			{
				mSitHomeIdx = value;
				wSportFurID = 0;
				if (mSitHomeIdx > 0)
				{
					int iUtensilIdx = CUtensilManage.Instance.FindUtensilIdx(mSitHomeIdx);
					if (CUtensilManage.Instance.UtensilAry[iUtensilIdx].ID == 39100 || CUtensilManage.Instance.UtensilAry[iUtensilIdx].ID == 39105)
					{
						wSportFurID = CUtensilManage.Instance.UtensilAry[iUtensilIdx].ID;
					}
				}
			}
		}

		/// <summary>
		/// AddFollowNpcFIdx raises this count while it is below 4, whether or not the slot was
		/// already filled, and DelFollowNpcFIdx lowers it while it is above 0. The new value is
		/// passed as the initial order of a newly created follow NPC.
		/// </summary>
		public byte FollowNpcNum
		{
			get;
			private set;
		}

		/// <summary>
		/// Setting the status to None shows the fighting pet again, but only when there is no
		/// traffic organisation and no traffic tool. Other values do not hide the pet here.
		/// </summary>
		public E_TeamStatus TeamStatus
		{
			get
			{
				return m_TeamStatus;
			}
			set
			{
				m_TeamStatus = value;
				if (byTraOrgIdx == 0 && isTrafficTool == E_TrafficUse.None && m_TeamStatus == E_TeamStatus.None && GoFightNpc != null)
				{
					GoFightNpc.Visible = true;
				}
			}
		}

		/// <summary>
		/// The fighting pet is hidden while the flag is true and shown when it becomes false,
		/// without checking team or traffic state.
		/// </summary>
		public bool DoLoveBath
		{
			get
			{
				return m_bDoLoveBath;
			}
			set
			{
				m_bDoLoveBath = value;
				if (GoFightNpc != null)
				{
					if (m_bDoLoveBath)
					{
						GoFightNpc.Visible = false;
					}
					else
					{
						GoFightNpc.Visible = true;
					}
				}
			}
		}

		/// <summary>
		/// The follow NPC currently being ridden. isRiding only tests it for null.
		/// </summary>
		public CFollowNpc FHorse
		{
			get;
			private set;
		}

		public GameObject NoRoleFightSmoke
		{
			get
			{
				return m_NoRoleFightSmoke;
			}
		}

		/// <summary>
		/// Plain wrappers over the cooperative-fight fields. ClearCooperateInfo resets the index
		/// and the status but leaves the fight count and the assign flag alone.
		/// </summary>
		public int miCooperateFightIdx
		{
			get
			{
				return m_iCooperateFightIdx;
			}
			set
			{
				m_iCooperateFightIdx = value;
			}
		}

		public byte mbyCooperateStatus
		{
			get
			{
				return m_byCooperateStatus;
			}
			set
			{
				m_byCooperateStatus = value;
			}
		}

		public byte mbyFightCount
		{
			get
			{
				return m_byFightCount;
			}
			set
			{
				m_byFightCount = value;
			}
		}

		public bool mbCooperateFightAssignNpc
		{
			get
			{
				return m_bCooperateFightAssignNpc;
			}
			set
			{
				m_bCooperateFightAssignNpc = value;
			}
		}

		/// <summary>
		/// The assigned value must be non-null, because the setter calls into it at once. It binds
		/// this data as the role's source and updates smoke for the current War_Style on the role
		/// rather than the no-role effect. It then rewires the role's click handler.
		/// </summary>
		public override CRoleAction Role
		{
			get
			{
				return base.Role;
			}
			set
			{
				base.Role = value;
				base.Role.SetDataSource(this);
				RefreshFightSmoke();
				SetClickEvent();
			}
		}

		/// <summary>
		/// Reading returns None when there is no role. Writing is ignored without a role. With a
		/// replacement body, poses are remapped before being applied.
		/// </summary>
		public E_Pose Pose_Kind
		{
			get
			{
				if (Role == null)
				{
					return E_Pose.None;
				}
				return Role.CurrPose;
			}
			set
			{
				if (Role != null)
				{
					if (BodyOffId != 0)
					{
						// Pose remap for replacement bodies. For a body NPC of kind 1, poses 36,
						// 38 and 40 become 32, and poses 46, 54 and 64 become 8. For any other
						// kind, only 54 becomes 8. For example, setting pose 38 on a kind-1 body
						// applies pose 32.
						int iPose = (int)value;
						if (Game.Data.DataMgrs.NpcData.GetNpcKind(BodyOffId) == 1)
						{
							if (iPose == 36 || iPose == 38 || iPose == 40)
							{
								iPose = 32;
							}
							if (iPose == 46 || iPose == 54 || iPose == 64)
							{
								iPose = 8;
							}
						}
						else if (iPose == 54)
						{
							iPose = 8;
						}
						value = (E_Pose)iPose;
					}
					Role.SetPose(value);
				}
			}
		}

		/// <summary>
		/// Returns -65500 when there is no role or transform. Callers such as DisGoFightNpc and
		/// Direction2 use the value directly.
		/// </summary>
		public float MapX
		{
			get
			{
				if (!Role || !((Component)Role).transform)
				{
					return -65500f;
				}
				return ((Component)Role).transform.localPosition.x;
			}
		}

		public float MapY
		{
			get
			{
				if (!Role || !((Component)Role).transform)
				{
					return -65500f;
				}
				return ((Component)Role).transform.localPosition.y;
			}
		}

		/// <summary>
		/// Returns the zero vector when there is no role or transform.
		/// </summary>
		public Vector3 LocalPos
		{
			get
			{
				if (!Role || !((Component)Role).transform)
				{
					return Vector3.zero;
				}
				return ((Component)Role).transform.localPosition;
			}
		}

		public float Speed
		{
			get
			{
				if (Role != null)
				{
					return Role.MoveSpeed;
				}
				return 0f;
			}
			set
			{
				if (Role != null)
				{
					Role.MoveSpeed = value;
				}
			}
		}

		/// <summary>
		/// Every assignment refreshes the fight smoke and the mount and pet state. For the in-game
		/// player it also refreshes the guest-exit control when the new style is guest, and it
		/// hides the bottom fight bar only while watching as a guest.
		/// </summary>
		public E_WarType War_Style
		{
			get
			{
				return m_War_Style;
			}
			set
			{
				m_War_Style = value;
				RefreshFightSmoke();
				if (ID == WL.InGamePlayer.ID)
				{
					if (m_War_Style == E_WarType.War_Guest && CFightUI.Instance != null)
					{
						CFightUI.Instance.RefreshExitGuest();
					}
					if (UIHandle.UI_FightBottom != null)
					{
						UIHandle.UI_FightBottom.SetShow(m_War_Style != E_WarType.War_Guest);
					}
				}
			}
		}

		/// <summary>
		/// Reports None when no traffic tool is attached, so callers do not need to test Traffic
		/// for null first.
		/// </summary>
		public E_TrafficUse isTrafficTool
		{
			get
			{
				if (Traffic == null)
				{
					return E_TrafficUse.None;
				}
				return Traffic.UseStatus;
			}
		}

		public ushort TrafficID
		{
			get
			{
				if (Traffic == null)
				{
					return 0;
				}
				return Traffic.ItemID;
			}
		}

		public E_TrafficWay TrafficWayKind
		{
			get
			{
				if (Traffic == null)
				{
					return E_TrafficWay.None;
				}
				return Traffic.WayKind;
			}
		}

		public bool isRiding
		{
			get
			{
				return FHorse != null;
			}
		}

		/// <summary>
		/// Returns the live array, not a copy, so callers can change slots directly.
		/// </summary>
		public CFollowNpc[] Npc
		{
			get
			{
				return aryFollowNpc;
			}
		}

		public CFollowNpc GoFightNpc
		{
			get
			{
				return m_cGoFightNpc;
			}
			private set
			{
				m_cGoFightNpc = value;
			}
		}

		public CH_TrafficTool Traffic
		{
			get
			{
				return m_cTraffic;
			}
			set
			{
				m_cTraffic = value;
			}
		}

		public bool mbUseHangingNet
		{
			get
			{
				return m_bUseHangingNet;
			}
			set
			{
				m_bUseHangingNet = value;
			}
		}

		public ushort PKVictoryCount
		{
			get
			{
				return m_uPKVictoryCount;
			}
			set
			{
				m_uPKVictoryCount = value;
			}
		}

		public int PKWinNum_Total
		{
			get
			{
				return m_uPKWinNum_Total;
			}
			set
			{
				m_uPKWinNum_Total = value;
			}
		}

		public int PkRankTotal
		{
			get
			{
				return m_iPkRankToday;
			}
			set
			{
				m_iPkRankToday = value;
			}
		}

		public int miRideIDOnSpring
		{
			get
			{
				return m_iRideIDOnSpring;
			}
			set
			{
				m_iRideIDOnSpring = value;
			}
		}

		public byte mbyRideIndexOnSpring
		{
			get
			{
				return m_byRideIndexOnSpring;
			}
			set
			{
				m_byRideIndexOnSpring = value;
			}
		}

		public ushort mwPetModelingID
		{
			get
			{
				return m_wPetModelingID;
			}
			set
			{
				m_wPetModelingID = value;
			}
		}

		public bool IsShowHum
		{
			get
			{
				return m_IsShowHum;
			}
			set
			{
				m_IsShowHum = value;
			}
		}

		public UISprite AutoGatherEffectObj
		{
			get
			{
				return m_AutoGatherEffectObj;
			}
			set
			{
				m_AutoGatherEffectObj = value;
			}
		}

		public byte byTraOrgIdx
		{
			get
			{
				return m_byTraOrgIdx;
			}
			set
			{
				m_byTraOrgIdx = value;
			}
		}

		public bool UseTraOrg
		{
			get
			{
				return m_bUseTraOrg;
			}
			set
			{
				m_bUseTraOrg = value;
			}
		}

		/// <summary>
		/// For a role that is not a team member, a nonzero value adds the battle label above the
		/// head and zero removes it. In both cases the battle form's join button is refreshed if
		/// that form is visible.
		/// </summary>
		public byte mbyWaittingFight
		{
			get
			{
				return m_byWaittingFight;
			}
			set
			{
				m_byWaittingFight = value;
				if (Role != null && TeamStatus != E_TeamStatus.Member)
				{
					if (m_byWaittingFight > 0)
					{
						Role.AddOneTextOnHead("Lab_OrgOccupiedBattle", Role.gameObject);
						Role.ModifyLabelPosOnHead();
					}
					else
					{
						DelOneObjOnHead(Role);
					}
				}
				if (UIHandle.OrgOccupiedBattleForm != null && UIHandle.OrgOccupiedBattleForm.GetVisible())
				{
					UIHandle.OrgOccupiedBattleForm.ChangejoinBtnCaption();
				}
			}
		}

		/// <summary>
		/// Assigning this property always clears the stored follow positions, so a new target
		/// starts with an empty trail.
		/// </summary>
		public GameObject FollowNameObj
		{
			get
			{
				return m_FollowThisObj;
			}
			set
			{
				m_FollowThisObj = value;
				ClearFollowName();
			}
		}

		public void ClearFollowName()
		{
			FollowNamePos.Clear();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
		}

		/// <summary>
		/// Teardown order matters. References to the mount and the fighting pet are dropped before
		/// the follow NPCs are destroyed, and the traffic entry is removed before the role's
		/// GameObject. Some flags are then reset through their property setters, which can still
		/// run side effects.
		/// </summary>
		protected override void OnDestroy()
		{
			// Cleared directly instead of calling DisMountHorse, so no pose change or group-form
			// refresh happens during teardown.
			FHorse = null;
			DelGoFightNpc();
			if (aryFollowNpc != null && aryFollowNpc.Length > 0)
			{
				for (int i = 0; i < aryFollowNpc.Length; i++)
				{
					if (aryFollowNpc[i] != null)
					{
						g_Func.DestroyAndGC(aryFollowNpc[i]);
						aryFollowNpc[i] = null;
					}
				}
			}
			aryFollowNpc = null;
			// A status other than None implies that Traffic is set, so reading ThingIdx here does
			// not hit a null reference.
			if (isTrafficTool != E_TrafficUse.None)
			{
				WL.GameManager.TrafficMgr.DelTraffic(ID, TrafficID, Traffic.ThingIdx);
			}
			if ((bool)Role && (bool)((Component)Role).gameObject)
			{
				g_Func.DestroyAndGC(((Component)Role).gameObject);
			}
			isDoFishing = false;
			FishKind = 0;
			FishIdx = 0;
			SportExp = 0;
			HasGasCan = false;
			HasSmallGasCan = false;
			GasCount = 0;
			SmallGasCount = 0;
			// Goes through SetAutoGather, so the role pose is reset only if auto-gather was on.
			isAutoGather = false;
			Used = false;
			DoLoveBath = false;
			bIsBridal = false;
			bIsRibbon = false;
			mbCooperateFightAssignNpc = false;
			PKVictoryCount = 0;
			mbyWaittingFight = 0;
			ClearCooperateInfo();
			base.OnDestroy();
		}

		/// <summary>
		/// Unlike DisGoFightNpc, this destroys the pet's display object instead of letting it walk
		/// back.
		/// </summary>
		private void DelGoFightNpc()
		{
			if (GoFightNpc != null)
			{
				GoFightNpc.KillShowObj();
			}
			GoFightNpc = null;
		}

		/// <summary>
		/// A null or destroyed MainPPL falls back to WL.InGamePlayer, and the method does nothing
		/// if that is missing too. The spring bath check and the pet update run only for the main
		/// player or for players on the same scene and floor.
		/// </summary>
		public virtual void DoUpdate(Cplayer MainPPL)
		{
			if (!(bool)MainPPL)
			{
				MainPPL = WL.InGamePlayer;
				if (!(bool)MainPPL)
				{
					return;
				}
			}
			if (this == MainPPL || (SceneNum == MainPPL.SceneNum && NowFloorIdx == MainPPL.NowFloorIdx))
			{
				CheckDoBathSpring();
				if (GoFightNpc != null)
				{
					GoFightNpc.DoUpdate();
				}
			}
			// A team member whose follow link is missing re-resolves it. Without a role this
			// happens only when there is no FollowNameObj; with a role it happens when
			// FollowTarget is null.
			if (Team.LeaderID != 0 && ID != Team.LeaderID)
			{
				if (Role == null)
				{
					if (FollowNameObj == null)
					{
						RefreshFollowTarget();
					}
				}
				else if (Role.FollowTarget == null)
				{
					RefreshFollowTarget();
				}
			}
		}

		/// <summary>
		/// Copies identity, looks, and equipment IDs and modelling from another player, and returns
		/// without changes when the source is null or destroyed.
		/// </summary>
		public void CopyHuman(CBasePlayer Hum)
		{
			if (!(bool)Hum)
			{
				return;
			}
			Used = Hum.Used;
			ID = Hum.ID;
			Name = Hum.Name;
			FromDBID = Hum.FromDBID;
			Sex = Hum.Sex;
			BodyHeight = Hum.BodyHeight;
			Hum_Kind = Hum.Hum_Kind;
			DBKind = Hum.DBKind;
			WeaponID = Hum.WeaponID;
			BodyStyle = Hum.BodyStyle;
			HeadStyle = Hum.HeadStyle;
			Face = Hum.Face;
			Pallet = Hum.Pallet;
			Element = Hum.Element;
			FlyHight = Hum.FlyHight;
			HPHeight = Hum.HPHeight;
			// Equipment slots 1 to 6 are copied. An empty local slot is first set up with the
			// source slot's kind, and then only ID and Modeling are copied, leaving the other
			// equipment fields as they were.
			for (int i = 1; i <= 6; i++)
			{
				if (Equip[i].Equip_Kind == E_EquipPos.None)
				{
					Equip[i].DoEquipInit(Hum.Equip[i].Equip_Kind);
				}
				Equip[i].ID = Hum.Equip[i].ID;
				Equip[i].Modeling = Hum.Equip[i].Modeling;
			}
			Lv = Hum.Lv;
			Job = Hum.Job;
			Degree = Hum.Degree;
			PotentialEnergy = Hum.PotentialEnergy;
			FlowerID = Hum.FlowerID;
			MasterID = Hum.MasterID;
			BodyOffId = Hum.BodyOffId;
			OldSex = Hum.OldSex;
			OldBodyStyle = Hum.OldBodyStyle;
			OldPallet = Hum.OldPallet;
			PlayerPallet = Hum.PlayerPallet;
		}

		/// <summary>
		/// Copies the shared CPlayerInfo fields. Equipment is copied for every slot of the source,
		/// including slot 0, so this player's Equip array must be at least as long as the source's.
		/// </summary>
		public void CopyFromBase(CPlayerInfo cFrom)
		{
			if (!(bool)cFrom)
			{
				return;
			}
			BodyStyle = cFrom.BodyStyle;
			Degree = cFrom.Degree;
			DestX = cFrom.DestX;
			DestY = cFrom.DestY;
			Element = cFrom.Element;
			for (int i = 0; i < cFrom.Equip.Length; i++)
			{
				Equip[i].CopyFrom(cFrom.Equip[i]);
			}
			Exp = cFrom.Exp;
			Face = cFrom.Face;
			Gold = cFrom.Gold;
			HeadStyle = cFrom.HeadStyle;
			Hp = cFrom.Hp;
			ID = cFrom.ID;
			Job = cFrom.Job;
			Lv = cFrom.Lv;
			MaxHp = cFrom.MaxHp;
			MaxSp = cFrom.MaxSp;
			Name = cFrom.Name;
			Patt1 = cFrom.Patt1;
			Patt2 = cFrom.Patt2;
			PlayerPallet = cFrom.PlayerPallet;
			base.Direction = cFrom.Direction;
			// The base property is assigned directly, so the override's data-source binding, smoke
			// refresh and click wiring are skipped, and both objects then refer to the same role.
			base.Role = cFrom.Role;
			SceneNum = cFrom.SceneNum;
			Sex = cFrom.Sex;
			Sp = cFrom.Sp;
		}

		/// <summary>
		/// Only runs for a role on the in-game player's scene and floor that is not using a traffic
		/// tool. Entering water starts the bath and leaving water ends it. The fighting pet is then
		/// hidden or shown depending on the map block under the pet's own position.
		/// </summary>
		public void CheckDoBathSpring()
		{
			if (Role == null)
			{
				return;
			}
			Cplayer inGamePlayer = WL.InGamePlayer;
			if (inGamePlayer == null || SceneNum != inGamePlayer.SceneNum || NowFloorIdx != inGamePlayer.NowFloorIdx || (Traffic != null && Traffic.UseStatus == E_TrafficUse.Use))
			{
				return;
			}
			E_Pose eBathPose = E_Pose.Bath;
			Vector2 v2PetPos = Vector2.zero;
			// The map block is looked up at the floored local coordinates of the role.
			E_Block mapBlock = CMap.GetMapBlock(Mathf.FloorToInt(((Component)Role).transform.localPosition.x), Mathf.FloorToInt(((Component)Role).transform.localPosition.y));
			if (mapBlock == E_Block.Water)
			{
				// Before bathing, the current mount is stored in the spring fields and dismounted
				// without a group-form refresh, so that UnDobathSpring can remount it.
				if (isRiding && FHorse != null)
				{
					miRideIDOnSpring = FHorse.ID;
					mwPetModelingID = FHorse.ModelingID;
					mbyRideIndexOnSpring = FHorse.Index;
					DisMountHorse(false);
					Role.ChangeToSpringPic();
				}
				if (!isDoBathSpring)
				{
					isDoBathSpring = true;
					// A status of 1 is raised to 2 and message 23/114 is sent with value 4, so
					// this message goes out at most once per change of that status.
					if (WL.InGamePlayer.IsChangeStus == 1)
					{
						WL.InGamePlayer.IsChangeStus = 2;
						WL.GameManager.FConnect.SedMessage(23, 114, CBaseConnect.ByteToChar(4));
					}
					Role.ChangeToSpringPic();
					if (isSpringGround && inGamePlayer.IsMe(ID))
					{
						WL.GameManager.FConnect.SedMessage(23, 51, string.Empty);
					}
					// The pose byte combines the bath pose with the role's direction.
					// C_GSSendChangePose sends it only when this is the in-game player.
					C_GSSendChangePose(CBaseRoleAction.GetRj(eBathPose, Role.Direction));
				}
			}
			else if (isDoBathSpring)
			{
				UnDobathSpring();
			}
			if (GoFightNpc != null)
			{
				v2PetPos = GoFightNpc.GetFNpcPos();
				mapBlock = CMap.GetMapBlock(Mathf.FloorToInt(v2PetPos.x), Mathf.FloorToInt(v2PetPos.y));
				if (mapBlock == E_Block.Water)
				{
					GoFightNpc.DoChangeVisible(false);
				}
				else
				{
					GoFightNpc.DoChangeVisible(true);
				}
			}
		}

		/// <summary>
		/// Sends message 23/52 only for the in-game player, then restores the normal picture. A
		/// saved mount is remounted unless the fighting pet occupies that same slot. The saved
		/// fields are zeroed either way, and the resulting Walk or Riding pose is sent.
		/// </summary>
		public void UnDobathSpring()
		{
			E_Pose eNewPose = E_Pose.Walk;
			isDoBathSpring = false;
			if (WL.InGamePlayer.IsMe(ID))
			{
				WL.GameManager.FConnect.SedMessage(23, 52, string.Empty);
			}
			Role.ChangeToNormalPic(eNewPose);
			if (miRideIDOnSpring > 0)
			{
				if (GoFightNpc == null || GoFightNpc.Index != mbyRideIndexOnSpring)
				{
					MountHorse(miRideIDOnSpring, mbyRideIndexOnSpring, false, mwPetModelingID);
					Role.NowForcePose = E_Pose.Riding;
					eNewPose = E_Pose.Riding;
				}
				miRideIDOnSpring = 0;
				mwPetModelingID = 0;
				mbyRideIndexOnSpring = 0;
			}
			C_GSSendChangePose(CBaseRoleAction.GetRj(eNewPose, Role.Direction));
		}

		public void C_GSSendChangePose(byte byRj)
		{
			if (WL.InGamePlayer.IsMe(ID))
			{
				WL.GameManager.FConnect.SedMessage(32, 2, CBaseConnect.ByteToChar(byRj));
			}
		}

		/// <summary>
		/// Both overloads wrap the coordinates in a TPoint and defer to the TPoint version.
		/// </summary>
		public void SetMapXY(int iX, int iY, bool bWalk = true)
		{
			SetMapXY(new TPoint(iX, iY), bWalk);
		}

		public void SetMapXY(float iX, float iY, bool bWalk = true)
		{
			SetMapXY(new TPoint(iX, iY), bWalk);
		}

		/// <summary>
		/// Positive y values are negated before use, because role local positions are kept at y
		/// &lt;= 0. For example, (100, 50) places the role at local (100, -50), while (100, -50) is
		/// applied unchanged.
		/// </summary>
		public void SetMapXY(TPoint tXY, bool bWalk = true)
		{
			if (m_NoRoleFightSmoke != null)
			{
				// The y flip is done here for the smoke and again below for the role. A flipped
				// value is already non-positive, so the second flip leaves it as it is.
				tXY.y = ((tXY.y > 0) ? (0 - tXY.y) : tXY.y);
				m_NoRoleFightSmoke.transform.localPosition = new Vector3(tXY.x, tXY.y, ((Component)Role).transform.localPosition.z);
			}
			if (!Role || !((Component)Role).transform)
			{
				return;
			}
			tXY.y = ((tXY.y > 0) ? (0 - tXY.y) : tXY.y);
			((Component)Role).transform.localPosition = new Vector3(tXY.x, tXY.y, ((Component)Role).transform.localPosition.z);
			// Bridal players skip the walk step. Afterwards the fighting pet forgets its old
			// follow positions and walks out again from the new spot.
			if (bWalk && !bIsBridal)
			{
				Role.WalkTo_MapPt(tXY.x, tXY.y);
			}
			if (GoFightNpc != null)
			{
				GoFightNpc.ClearFollowTargetPos();
				GoFightNpc.WalkOutMasterBack();
			}
			if (this == WL.InGamePlayer && (bool)WL.GameManager && (bool)WL.GameManager.MapManage)
			{
				NowScene.CurrMap.RefreshMap(false);
			}
		}

		/// <summary>
		/// Shadows the base Direction. Writes go to both the stored value and the role, while
		/// RecShowDirection copies the role's direction back into the base without touching the
		/// role.
		/// </summary>
		public byte Direction
		{
			get
			{
				return base.Direction;
			}
			set
			{
				base.Direction = value;
				if (Role != null)
				{
					Role.Direction = value;
				}
			}
		}

		/// <summary>
		/// Turns the player to face map point (Ox, Oy) as seen from the current MapX and MapY.
		/// </summary>
		public void Direction2(float Ox, float Oy)
		{
			Direction = (byte)gGameRuleFunc.GetDirection((E_Face)Direction, MapX, MapY, Ox, Oy);
		}

		public void RecShowDirection()
		{
			if (Role != null)
			{
				base.Direction = Role.Direction;
			}
		}

		/// <summary>
		/// The target slot comes from the item's FitType and is not range-checked. Every passed
		/// field, including the saddle and enhance levels, is written to it.
		/// </summary>
		public virtual void FitEquip(ushort wItemID, byte byDamage = 0, byte byElm = 0, byte byElmValue = 0, ushort wMagicSparId = 0, double dAvailTime = 0.0, byte byBeatLv = 0, byte byDiffer = 0, ushort wModeling = 0, byte bySaddleBeatLv = 0, ushort wEnhanceLv = 0, bool bShowAtt = true)
		{
			COneItemData oneItem = DataMgrs.ItemData.GetOneItem(wItemID);
			byte fitType = oneItem.FitType;
			Equip[fitType].ID = oneItem.ID;
			Equip[fitType].Damage = byDamage;
			Equip[fitType].Element = byElm;
			Equip[fitType].ElementValue = byElmValue;
			Equip[fitType].MagicSparId = wMagicSparId;
			Equip[fitType].AvailTime = dAvailTime;
			Equip[fitType].BeatLv = byBeatLv;
			Equip[fitType].Differ = byDiffer;
			Equip[fitType].Modeling = wModeling;
			Equip[fitType].SaddleBeatLv = bySaddleBeatLv;
			Equip[fitType].EnhanceLv = wEnhanceLv;
			if (bShowAtt)
			{
				ShowFitEquipInfo(wItemID);
			}
		}

		/// <summary>
		/// Only slots 1 to 6 are accepted and other indexes are ignored. SaddleBeatLv and EnhanceLv
		/// are not copied here, and the item form is refreshed after each accepted call.
		/// </summary>
		public void SetEquip(int iIdx, rEquipBuf rEquip, bool bShowAtt = true)
		{
			if (iIdx > 0 && iIdx <= 6)
			{
				Equip[iIdx].ID = rEquip.ID;
				Equip[iIdx].Damage = rEquip.Damage;
				Equip[iIdx].Element = rEquip.Element;
				Equip[iIdx].ElementValue = rEquip.ElementValue;
				Equip[iIdx].MagicSparId = rEquip.MagicSparId;
				Equip[iIdx].AvailTime = rEquip.AvailTime;
				Equip[iIdx].BeatLv = rEquip.BeatLv;
				Equip[iIdx].Differ = rEquip.Differ;
				Equip[iIdx].Modeling = rEquip.Modeling;
				if (bShowAtt)
				{
					ShowFitEquipInfo(rEquip.ID);
				}
				UIHandle.UI_ItemForm.OnShowStateChange();
			}
		}

		/// <summary>
		/// Valid indexes are 1 up to one less than the array length. Index 0 and anything out of
		/// range return null.
		/// </summary>
		public CFollowNpc GetFollowNpc(byte byIdx)
		{
			if (byIdx <= 0 || byIdx >= Npc.Length)
			{
				return null;
			}
			return Npc[byIdx];
		}

		/// <summary>
		/// Returns the first slot from 1 to 4 that is null or marked unused, or 0 when all four are
		/// taken.
		/// </summary>
		public byte FindEmptyFNpc()
		{
			for (byte b = 1; b <= 4; b = (byte)(b + 1))
			{
				if (Npc[b] == null || !Npc[b].Used)
				{
					return b;
				}
			}
			return 0;
		}

		public bool IsFNpcExists(ushort wNpcID)
		{
			return FindIDFNpc(wNpcID) != null;
		}

		private CFollowNpc FindIDFNpc(ushort wNpcID)
		{
			for (byte b = 1; b <= 4; b = (byte)(b + 1))
			{
				if (Npc[b] != null && Npc[b].Used && Npc[b].ID == wNpcID)
				{
					return Npc[b];
				}
			}
			return null;
		}

		/// <summary>
		/// Convert.ToUInt16 throws for IDs outside 0 to 65535. An NPC that is already present
		/// yields null. Non-player humans may only use slot 1, so if a non-player's first free slot
		/// is 2, the call returns null. A newly added NPC starts hidden.
		/// </summary>
		public CFollowNpc AddFollowNpc(int iNpcID)
		{
			ushort wNpcID = Convert.ToUInt16(iNpcID);
			if (FindIDFNpc(wNpcID) != null)
			{
				return null;
			}
			byte byEmptyIdx = FindEmptyFNpc();
			if (byEmptyIdx != 1 && Hum_Kind != E_HumKind.Player)
			{
				return null;
			}
			if (byEmptyIdx <= 0)
			{
				return null;
			}
			CFollowNpc cFollowNpc = AddFollowNpcFIdx(byEmptyIdx, wNpcID);
			cFollowNpc.Visible = false;
			return cFollowNpc;
		}

		/// <summary>
		/// Slots outside 1 to 4 return null. An existing object in the slot is reused and only
		/// reloaded from the NPC ID. For players, stats are recalculated, HP and SP are filled to
		/// their maximum, and the NPC stays hidden while the player is in a team.
		/// </summary>
		public CFollowNpc AddFollowNpcFIdx(byte byIndex, ushort wNpcID)
		{
			if (byIndex <= 0 || byIndex > 4)
			{
				return null;
			}
			if (FollowNpcNum < 4)
			{
				FollowNpcNum++;
			}
			if (aryFollowNpc[byIndex] == null)
			{
				aryFollowNpc[byIndex] = ScriptableObject.CreateInstance<CFollowNpc>();
				aryFollowNpc[byIndex].DoFNpcInit(byIndex, this, FollowNpcNum);
			}
			aryFollowNpc[byIndex].LoadFromNpcID(wNpcID);
			if (Hum_Kind == E_HumKind.Player && WL.GameManager.FNpcManage != null)
			{
				CFNpcManager.SetFNpcDBParam(byIndex);
				CFNpcManager.SetFNpcParam(byIndex);
				CFNpcManager.SetFNpcCalParam(byIndex);
				aryFollowNpc[byIndex].HP = aryFollowNpc[byIndex].MaxHp;
				aryFollowNpc[byIndex].SP = aryFollowNpc[byIndex].MaxSp;
				if (TeamStatus != E_TeamStatus.None)
				{
					aryFollowNpc[byIndex].Visible = false;
				}
			}
			if (Hum_Kind == E_HumKind.Player && UIHandle.UI_GroupForm != null)
			{
				UIHandle.UI_GroupForm.RefreshNpcAbout();
			}
			if (this == WL.InGamePlayer && (bool)WL.GameManager && (bool)WL.GameManager.MissionGuide)
			{
				WL.GameManager.MissionGuide.OnPlayerInfoChangeCheck();
			}
			return aryFollowNpc[byIndex];
		}

		/// <summary>
		/// The slot must hold an NPC, because its PosOrder is read. The order of steps matters: the
		/// in-game player's fighting pet is released if it sits in this slot, a ridden NPC is
		/// dismounted, later orders move up, the count drops, and the NPC's name is shown before
		/// DelOneFollowNpc destroys it.
		/// </summary>
		public void DelFollowNpcFIdx(byte byIdx)
		{
			if (byIdx <= 0 || byIdx > 4 || (byIdx != 1 && Hum_Kind != E_HumKind.Player))
			{
				return;
			}
			if (Hum_Kind == E_HumKind.Player)
			{
				Cplayer inGamePlayer = WL.GameManager.HumManage.GetInGamePlayer();
				if (inGamePlayer != null && inGamePlayer.GoFightNpc != null && inGamePlayer.GoFightNpc.Index == byIdx)
				{
					inGamePlayer.DisGoFightNpc();
				}
			}
			if (FHorse != null && FHorse == aryFollowNpc[byIdx])
			{
				DisMountHorse();
			}
			UpdateFNpcOrder(Npc[byIdx].PosOrder);
			if (FollowNpcNum > 0)
			{
				FollowNpcNum--;
			}
			if (Hum_Kind == E_HumKind.Player)
			{
				UIHandle.AC_shortMsgForm.showMsg(aryFollowNpc[byIdx].Name + "离开你的队伍", 1.5f);
				WL.PlaySEB("wav0152");
			}
			DelOneFollowNpc(byIdx);
		}

		/// <summary>
		/// Destroys the NPC's display object and then the NPC itself, and empties the slot.
		/// </summary>
		private void DelOneFollowNpc(byte byIdx)
		{
			if (byIdx == 0 || byIdx > 4)
			{
				return;
			}
			if (aryFollowNpc[byIdx] != null)
			{
				if (aryFollowNpc[byIdx].CurrentShowObj != null)
				{
					g_Func.DestroyAndGC(((Component)aryFollowNpc[byIdx].CurrentShowObj).gameObject);
				}
				g_Func.DestroyAndGC(aryFollowNpc[byIdx]);
				aryFollowNpc[byIdx] = null;
			}
			if (this == WL.InGamePlayer && (bool)WL.GameManager && (bool)WL.GameManager.MissionGuide)
			{
				WL.GameManager.MissionGuide.OnPlayerInfoChangeCheck();
			}
		}

		/// <summary>
		/// Labels are only re-laid out when the battle label was actually found and removed.
		/// </summary>
		private void DelOneObjOnHead(CBaseRoleAction cBaseRoleAction)
		{
			if (cBaseRoleAction == null)
			{
				return;
			}
			bool bLabelRemoved = false;
			UILabel labelOnHead = cBaseRoleAction.GetLabelOnHead("Lab_OrgOccupiedBattle");
			if (labelOnHead != null)
			{
				g_Func.DestroyAndGC(((Component)labelOnHead).gameObject);
				cBaseRoleAction.DelOneTextOnHead("Lab_OrgOccupiedBattle");
				bLabelRemoved = true;
			}
			if (bLabelRemoved)
			{
				cBaseRoleAction.ModifyLabelPosOnHead();
			}
		}

		/// <summary>
		/// Closes the gap left by a removed order. With orders 1, 2 and 3, removing order 2 turns 3
		/// into 2 and leaves 1 as it is.
		/// </summary>
		private void UpdateFNpcOrder(int iOrder)
		{
			for (byte b = 1; b <= 4; b = (byte)(b + 1))
			{
				if (Npc[b] != null && Npc[b].Used && Npc[b].PosOrder > iOrder)
				{
					Npc[b].PosOrder--;
				}
			}
		}

		/// <summary>
		/// Does nothing during any fight or for ID 0. Every slot whose ID matches is shown sitting,
		/// and the last match becomes the house form's MakeNpc. The idle NPC manager is told even
		/// when no slot matched.
		/// </summary>
		public void SetMakeNPC(ushort aNpcId)
		{
			if (War_Style != E_WarType.War_None || aNpcId == 0)
			{
				return;
			}
			for (byte b = 1; b <= 4; b = (byte)(b + 1))
			{
				if (Npc[b] != null && Npc[b].ID == aNpcId)
				{
					Npc[b].Visible = true;
					Npc[b].Pose_Kind = E_Pose.Sit;
					CHouseForm.Instance.MakeNpc = Npc[b];
				}
			}
			WL.GameManager.IdleNpcInHouseManager.SetMakeNPC(aNpcId);
		}

		/// <summary>
		/// Hides every follow NPC, then shows the fighting pet and the mount again when not in a
		/// team and either not fighting or only watching as a guest.
		/// </summary>
		public void SetFNpcUnVisible()
		{
			for (byte b = 1; b <= 4; b = (byte)(b + 1))
			{
				if (Npc[b] != null)
				{
					Npc[b].Visible = false;
				}
			}
			if (TeamStatus == E_TeamStatus.None && (!WL.IsFighting || CFightManager.PlayerWarType == E_WarType.War_Guest))
			{
				if (GoFightNpc != null)
				{
					GoFightNpc.Visible = true;
				}
				if (FHorse != null)
				{
					FHorse.Visible = true;
				}
			}
		}

		/// <summary>
		/// Uses the follow NPC with that ID, or creates a separate one that is not stored in the
		/// slot array. The model is reloaded when the modelling ID differs. Any current mount is
		/// dismounted first, and the rider pose is set before FHorse is assigned.
		/// </summary>
		public void MountHorse(int iNpcID, byte byIdx, bool bFreshGroupForm = true, ushort wPetModelingID = 0)
		{
			CFollowNpc cFollowNpc = FindIDFNpc((ushort)iNpcID);
			if (cFollowNpc == null)
			{
				cFollowNpc = ScriptableObject.CreateInstance<CFollowNpc>();
				cFollowNpc.DoFNpcInit(byIdx, this, 1);
				cFollowNpc.ModelingID = wPetModelingID;
				cFollowNpc.LoadFromNpcID(iNpcID);
			}
			else if (cFollowNpc.ModelingID != wPetModelingID)
			{
				cFollowNpc.ModelingID = wPetModelingID;
				cFollowNpc.LoadFromNpcID(iNpcID);
			}
			if (cFollowNpc == null)
			{
				return;
			}
			if (isRiding)
			{
				DisMountHorse(true);
			}
			Pose_Kind = E_Pose.Riding;
			FHorse = cFollowNpc;
			// With the hanging net in use, the mount's forced pose is reset to Stand.
			if (mbUseHangingNet && FHorse.CurrentShowObj != null && FHorse.CurrentShowObj.NowForcePose != E_Pose.Stand)
			{
				FHorse.CurrentShowObj.NowForcePose = E_Pose.Stand;
			}
			FHorse.Pose_Kind = E_Pose.Stand;
			FHorse.CurrRidingMaster = this;
			FHorse.ExtraState = E_ExtraPetState.BeRiding;
			FHorse.Visible = true;
			if (bFreshGroupForm && Hum_Kind == E_HumKind.Player && UIHandle.UI_GroupForm != null)
			{
				UIHandle.UI_GroupForm.RefreshNpcAbout();
			}
			if (Role != null)
			{
				Role.AdjRoleNamePos(FHorse.bIsAdjPosHourse);
			}
		}

		/// <summary>
		/// Does nothing when not riding. Otherwise it hides the mount, clears its rider link and
		/// stands the player up.
		/// </summary>
		public void DisMountHorse(bool bFreshGroupForm = true)
		{
			if (isRiding)
			{
				FHorse.CurrRidingMaster = null;
				FHorse.ExtraState = E_ExtraPetState.None;
				FHorse.Pose_Kind = E_Pose.Walk;
				FHorse.Visible = false;
				FHorse = null;
				Pose_Kind = E_Pose.Stand;
				if (bFreshGroupForm && Hum_Kind == E_HumKind.Player && UIHandle.UI_GroupForm != null)
				{
					UIHandle.UI_GroupForm.RefreshNpcAbout();
				}
				if (Role != null)
				{
					Role.AdjRoleNamePos(false);
				}
			}
		}

		/// <summary>
		/// Always releases the current pet first, and an ID of 0 or less stops there. The new pet
		/// is searched for only among used follow NPCs, so an ID not present leaves no pet. The pet
		/// is shown and walked out only without a traffic organisation, traffic tool or team.
		/// </summary>
		public void SetGoFightNpc(int iNpcID)
		{
			DisGoFightNpc();
			if (iNpcID <= 0)
			{
				return;
			}
			GoFightNpc = FindIDFNpc((ushort)iNpcID);
			if (GoFightNpc != null)
			{
				GoFightNpc.ClearFollowTargetPos();
				if (byTraOrgIdx == 0 && isTrafficTool == E_TrafficUse.None && TeamStatus == E_TeamStatus.None)
				{
					GoFightNpc.Visible = true;
					GoFightNpc.WalkOutMasterBack();
				}
				if (Hum_Kind == E_HumKind.Player && UIHandle.UI_GroupForm != null)
				{
					UIHandle.UI_GroupForm.RefreshNpcAbout();
				}
				if (CMainForm.Instance != null)
				{
					CMainForm.Instance.RefreshFNPC();
				}
			}
		}

		/// <summary>
		/// Returns the point where the pet ends up. By default this is (MapX + 10, MapY - 20), for
		/// example (210, -320) for a player at (200, -300). In a real fight, not as a guest, the
		/// pet's display is destroyed. Otherwise the pet walks back unless it is the ridden mount,
		/// and its point is returned.
		/// </summary>
		public TPoint DisGoFightNpc()
		{
			TPoint result = new TPoint(MapX + 10f, MapY - 20f);
			if (WL.IsFighting && CFightManager.PlayerWarType != E_WarType.War_Guest)
			{
				DelGoFightNpc();
			}
			else if (GoFightNpc != null)
			{
				if (FHorse == null || FHorse != GoFightNpc)
				{
					result = GoFightNpc.WalkBackToMaster();
				}
				GoFightNpc.ClearFollowTargetPos();
				GoFightNpc = null;
			}
			if (Hum_Kind == E_HumKind.Player && UIHandle.UI_GroupForm != null)
			{
				UIHandle.UI_GroupForm.RefreshNpcAbout();
			}
			if (CMainForm.Instance != null)
			{
				CMainForm.Instance.RefreshFNPC();
			}
			return result;
		}

		/// <summary>
		/// Returns the slot index from 1 to 4 of a used NPC with this ID, or 0 when there is none.
		/// </summary>
		public byte FindIDFollowNPC(int iNPCID)
		{
			for (byte b = 1; b <= 4; b = (byte)(b + 1))
			{
				if (Npc[b] != null && Npc[b].Used && Npc[b].ID == iNPCID)
				{
					return b;
				}
			}
			return 0;
		}

		public byte FindOrderFNpc(int iOrder)
		{
			for (byte b = 1; b <= 4; b = (byte)(b + 1))
			{
				if (Npc[b] != null && Npc[b].Used && Npc[b].PosOrder == iOrder)
				{
					return b;
				}
			}
			return 0;
		}

		/// <summary>
		/// Fight styles other than none, guest and fake PK show smoke. With a role the role shows
		/// it; otherwise a prefab is created once under the map manager and bound to this player.
		/// The pet is hidden and a shown mount is saved and dismounted. Leaving a fight reverses
		/// this and remounts the saved ride.
		/// </summary>
		private void RefreshFightSmoke()
		{
			if (War_Style != E_WarType.War_None && War_Style != E_WarType.War_Guest && War_Style != E_WarType.War_SerPKFakePlayer)
			{
				if (Role != null)
				{
					Role.IsShowFightSmoke = true;
				}
				else if (WL.GameManager.MapManage != null && m_NoRoleFightSmoke == null)
				{
					m_NoRoleFightSmoke = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/FightSmoke"));
					if (m_NoRoleFightSmoke != null)
					{
						m_NoRoleFightSmoke.transform.parent = ((Component)WL.GameManager.MapManage).transform;
						m_NoRoleFightSmoke.transform.localScale = Vector3.one;
						CNoPlayerFightSmokeManage cNoPlayerFightSmokeManage = m_NoRoleFightSmoke.GetComponent<CNoPlayerFightSmokeManage>();
						if (cNoPlayerFightSmokeManage == null)
						{
							cNoPlayerFightSmokeManage = m_NoRoleFightSmoke.AddComponent<CNoPlayerFightSmokeManage>();
						}
						cNoPlayerFightSmokeManage.SetMainPlayer(this);
					}
				}
				if (GoFightNpc != null)
				{
					GoFightNpc.Visible = false;
				}
				if (isRiding && FHorse != null && FHorse.CurrentShowObj != null)
				{
					miRideIDOnSpring = FHorse.ID;
					mwPetModelingID = FHorse.ModelingID;
					mbyRideIndexOnSpring = FHorse.Index;
					DisMountHorse(false);
				}
			}
			else
			{
				if (Role != null)
				{
					Role.IsShowFightSmoke = false;
				}
				else if (m_NoRoleFightSmoke != null)
				{
					g_Func.DestroyAndGC(m_NoRoleFightSmoke);
				}
				if (GoFightNpc != null && TeamStatus == E_TeamStatus.None && byTraOrgIdx == 0 && isTrafficTool == E_TrafficUse.None)
				{
					GoFightNpc.Visible = true;
				}
				// The saved ride is remounted only without a traffic organisation or tool, and not
				// when the fighting pet occupies the saved slot. The saved fields are then cleared
				// in either case.
				if (byTraOrgIdx == 0 && isTrafficTool == E_TrafficUse.None && miRideIDOnSpring > 0)
				{
					if (GoFightNpc == null)
					{
						if (!isRiding)
						{
							MountHorse(miRideIDOnSpring, mbyRideIndexOnSpring, false, mwPetModelingID);
						}
						if (Role != null)
						{
							Role.NowForcePose = E_Pose.Riding;
						}
					}
					else if (GoFightNpc.Index != mbyRideIndexOnSpring)
					{
						if (!isRiding)
						{
							MountHorse(miRideIDOnSpring, mbyRideIndexOnSpring, false, mwPetModelingID);
						}
						if (Role != null)
						{
							Role.NowForcePose = E_Pose.Riding;
						}
					}
					miRideIDOnSpring = 0;
					mwPetModelingID = 0;
					mbyRideIndexOnSpring = 0;
				}
			}
		}

		/// <summary>
		/// EventDelegate.Set replaces the existing onClick handlers. A role without a
		/// UIEventTrigger gets no click handling.
		/// </summary>
		private void SetClickEvent()
		{
			UIEventTrigger cTrigger = ((Component)Role).GetComponent<UIEventTrigger>();
			if (cTrigger == null)
			{
				return;
			}
			EventDelegate.Set(cTrigger.onClick, delegate
			{
				OnClickPlayer();
			});
		}

		/// <summary>
		/// Hotkey targeting is handled first. The join-fight manager's mode then decides the
		/// action, and the watch, join and PK modes return. Only the clear-selection case and a
		/// missing manager go on to the traffic organisation form or the player info and transport
		/// forms.
		/// </summary>
		public void OnClickPlayer()
		{
			if (UIHandle.UI_HotKeyForm != null)
			{
				E_HotKeyState hotKeyState = UIHandle.UI_HotKeyForm.HotKeyState;
				int iHotKeyKind = UIHandle.UI_HotKeyForm.HotKey_Kind;
				if (hotKeyState == E_HotKeyState.Choosing && iHotKeyKind > 0)
				{
					UIHandle.UI_HotKeyForm.ClickPlayer();
				}
			}
			if (WL.GameManager.JoinFightMnager != null)
			{
				int iTargetID = 0;
				Cplayer inGamePlayer = WL.InGamePlayer;
				if (inGamePlayer == null)
				{
					return;
				}
				// Watching a fight: targets that are not in a fight or are only watching are
				// ignored, and bathing, fishing or gathering on either side cancels the request.
				if (WL.GameManager.JoinFightMnager.JoinType == E_WarType.War_Guest)
				{
					if (War_Style == E_WarType.War_None || War_Style == E_WarType.War_Guest)
					{
						return;
					}
					if (isDoBathinHome)
					{
						WL.GameManager.FlyMsgManager.AddMsg("对方洗澡中，取消动作");
						return;
					}
					if (inGamePlayer.isDoBathinHome)
					{
						WL.GameManager.FlyMsgManager.AddMsg("洗澡中，取消动作");
						return;
					}
					if (inGamePlayer.isDoFishing)
					{
						WL.GameManager.FlyMsgManager.AddMsg("正在钓鱼中，取消动作");
						return;
					}
					if (inGamePlayer.isAutoGather)
					{
						WL.GameManager.FlyMsgManager.AddMsg("自动采集中，取消动作");
						return;
					}
					if (TeamStatus == E_TeamStatus.None)
					{
						iTargetID = ID;
					}
					else
					{
						iTargetID = Team.LeaderID;
					}
					// A target in a team is addressed through its leader's ID. The payload is a
					// mode character, the target ID and a zero word.
					if (iTargetID != 0)
					{
						WL.GameManager.FConnect.SedMessage(11, 2, '\u0004' + CBaseConnect.IntToChar(iTargetID) + CBaseConnect.WordToChar(0));
					}
					return;
				}
				else if (WL.GameManager.JoinFightMnager.JoinType == E_WarType.War_Join)
				{
					if (inGamePlayer.isDoFishing)
					{
						WL.GameManager.FlyMsgManager.AddMsg("正在钓鱼中，取消动作");
					}
					else if (inGamePlayer.isAutoGather)
					{
						WL.GameManager.FlyMsgManager.AddMsg("自动采集中，取消动作");
					}
					else if (isDoBathinHome)
					{
						WL.GameManager.FlyMsgManager.AddMsg("对方洗澡中，取消动作");
					}
					else if (inGamePlayer.isDoBathinHome)
					{
						WL.GameManager.FlyMsgManager.AddMsg("洗澡中，取消动作");
					}
					else if (WL.GameManager.HumManage.IsInTrainScene(inGamePlayer.SceneNum))
					{
						UIHandle.AC_shortMsgForm.showMsg("练功区禁止参战", 1f);
					}
					else
					{
						if (War_Style == E_WarType.War_None || War_Style == E_WarType.War_Guest)
						{
							return;
						}
						// Joining is refused when the two roles are more than 170 local units
						// apart. The check runs only when this player has a role.
						if (Role != null && Vector3.Distance(((Component)Role).transform.localPosition, ((Component)inGamePlayer.Role).transform.localPosition) > 170f)
						{
							WL.GameManager.FlyMsgManager.AddMsg("距离太远");
							return;
						}
						if (TeamStatus == E_TeamStatus.None)
						{
							iTargetID = ID;
						}
						else
						{
							iTargetID = Team.LeaderID;
						}
						if (iTargetID != 0)
						{
							WL.GameManager.FConnect.SedMessage(11, 2, '\u0005' + CBaseConnect.IntToChar(iTargetID) + CBaseConnect.WordToChar(0));
						}
					}
					return;
				}
				else if (WL.GameManager.JoinFightMnager.JoinType == E_WarType.War_PkMapNPC)
				{
					if (WL.GameManager.HumManage.IsInTrainScene(inGamePlayer.SceneNum))
					{
						UIHandle.AC_shortMsgForm.showMsg("练功区禁止PK", 1f);
					}
					else
					{
						if (ID == WL.InGamePlayer.ID)
						{
							WL.GameManager.JoinFightMnager.CancelSelect();
							return;
						}
						// Bit 1 of the scene's limit flags blocks PK in that scene.
						if (CSceneDataManager.Instance != null && (CSceneDataManager.Instance.FindLimitType(WL.InGamePlayer.SceneNum) & 1) != 0)
						{
							WL.GameManager.FlyMsgManager.AddMsg("此场景不能PK");
						}
						else if (WL.InGamePlayer.isDoFishing)
						{
							WL.GameManager.FlyMsgManager.AddMsg("正在钓鱼中，取消动作");
						}
						else if (WL.InGamePlayer.isDoBathinHome)
						{
							WL.GameManager.FlyMsgManager.AddMsg("洗澡中，取消动作");
						}
						else if (WL.InGamePlayer.isAutoGather)
						{
							WL.GameManager.FlyMsgManager.AddMsg("自动采集中，取消动作");
						}
						else if (isDoBathinHome)
						{
							WL.GameManager.FlyMsgManager.AddMsg("对方洗澡中，取消动作");
						}
						else if (War_Style == E_WarType.War_Guest)
						{
							WL.GameManager.FlyMsgManager.AddMsg("对方在观战中,无法PK");
						}
						else
						{
							// PK is refused while entry 1 of the system switch flags equals 2.
							if (Flags.Systems != null && Flags.Systems.SwitchFlagAry[1] == 2)
							{
								WL.GameManager.FlyMsgManager.AddMsg("PK 开关关闭无法 PK 玩家");
								return;
							}
							// Clicking a member of your own team is refused; otherwise a team
							// member is targeted through the team leader.
							if (TeamStatus == E_TeamStatus.Member)
							{
								if (Team.LeaderID == WL.InGamePlayer.ID)
								{
									UIHandle.AC_shortMsgForm.showMsg("不能pk自己的队员", 1f);
									return;
								}
								iTargetID = Team.LeaderID;
							}
							else
							{
								iTargetID = ID;
							}
							WL.GameManager.FConnect.SedMessage(11, 2, '\u0002' + CBaseConnect.IntToChar(iTargetID) + CBaseConnect.WordToChar(0));
							if (CMainForm.Instance != null)
							{
								CMainForm.Instance.SetPKBtnStatus(UIButtonColor.State.Normal);
							}
						}
					}
					return;
				}
				else if (WL.GameManager.JoinFightMnager.JoinType == E_WarType.War_None && War_Style != E_WarType.War_Guest && War_Style != E_WarType.War_None && War_Style != E_WarType.War_SerPKFakePlayer)
				{
					List<string> strActionList = new List<string>();
					strActionList.Add("观战");
					strActionList.Add("参战");
					WL.GameManager.JoinFightMnager.SetClickPlayer(this);
					UIHandle.Se_TalkMsgFormPlus.showMsg(WL.GameManager.JoinFightMnager.ClickPlayerDo, WL.GameManager.JoinFightMnager.ClearSelectPlayer, "请选择要执行的动作", strActionList);
					return;
				}
				else
				{
					WL.GameManager.JoinFightMnager.ClearSelect();
				}
			}
			// The traffic organisation form opens only when both players share the same nonzero
			// organisation serial and traffic organisation index, and that organisation's item is
			// a traffic-organisation tool.
			if (UIHandle.UI_TrafficOrgForm != null && OrgSerial != 0 && byTraOrgIdx != 0 && OrgSerial == WL.InGamePlayer.OrgSerial && byTraOrgIdx == WL.InGamePlayer.byTraOrgIdx && DataMgrs.ItemData.IsTrafficOrgTool(WL.GameManager.TrafficOrgManager.TraOrgInfo[byTraOrgIdx].wTrafficID))
			{
				UIHandle.UI_TrafficOrgForm.TriggerAppear();
			}
			else
			{
				if (UIHandle.UI_ClickPlayerForm != null)
				{
					UIHandle.UI_ClickPlayerForm.ShowPlayer(this);
				}
				// After showing the player info, the transport form opens only for the in-game
				// player using a transmission-type traffic tool.
				if (!(UIHandle.UI_TransportationForm != null) || ID != WL.InGamePlayer.ID || gGameRuleFunc.IsTransmiTool(TrafficID) == E_TransmiKind.None)
				{
					return;
				}
				string strTrafficName = DataMgrs.ItemData.GetName(TrafficID);
				E_TransmiKind eTransmiKind = gGameRuleFunc.IsTransmiTool(TrafficID);
				UIHandle.UI_TransportationForm.ShowTransmi(strTrafficName, eTransmiKind);
			}
		}

		/// <summary>
		/// Each line shows the current E*Ex bonus minus the value in HumManage.TempAttr, so the
		/// lines describe the equip change only when TempAttr still holds the earlier values. For
		/// example, EAtkEx 30 against 25 adds an "up 5" attack line. State None and items with
		/// FitType 0 show nothing.
		/// </summary>
		public void ShowFitEquipInfo(ushort uItemId, E_EquipState State = E_EquipState.Equip)
		{
			string strMsg = string.Empty;
			string strState = string.Empty;
			rAttr rAttrDelta = default(rAttr);
			COneItemData oneItem = DataMgrs.ItemData.GetOneItem(uItemId);
			switch (State)
			{
			case E_EquipState.None:
				return;
			case E_EquipState.Equip:
				strState = "已装备";
				break;
			case E_EquipState.TakeOff:
				strState = "已卸下";
				break;
			}
			if (oneItem.FitType > 0)
			{
				strMsg = "[ " + oneItem.Name + " ] " + strState;
				rAttrDelta.EMAtkEx = EMAtkEx - WL.GameManager.HumManage.TempAttr.EMAtkEx;
				rAttrDelta.EMDefEx = EMDefEx - WL.GameManager.HumManage.TempAttr.EMDefEx;
				rAttrDelta.EAtkEx = EAtkEx - WL.GameManager.HumManage.TempAttr.EAtkEx;
				rAttrDelta.EDefEx = EDefEx - WL.GameManager.HumManage.TempAttr.EDefEx;
				rAttrDelta.ESpdEx = ESpdEx - WL.GameManager.HumManage.TempAttr.ESpdEx;
				rAttrDelta.EMHpEx = EMHpEx - WL.GameManager.HumManage.TempAttr.EMHpEx;
				rAttrDelta.EMSpEx = EMSpEx - WL.GameManager.HumManage.TempAttr.EMSpEx;
				if (rAttrDelta.EAtkEx > 0)
				{
					strMsg = strMsg + '\n' + "攻击力上升 " + rAttrDelta.EAtkEx.ToString();
				}
				else if (rAttrDelta.EAtkEx < 0)
				{
					strMsg = strMsg + '\n' + "攻击力下降 " + Mathf.Abs(rAttrDelta.EAtkEx);
				}
				if (rAttrDelta.EDefEx > 0)
				{
					strMsg = strMsg + '\n' + "防御力上升 " + rAttrDelta.EDefEx.ToString();
				}
				else if (rAttrDelta.EDefEx < 0)
				{
					strMsg = strMsg + '\n' + "防御力下降 " + Mathf.Abs(rAttrDelta.EDefEx);
				}
				if (rAttrDelta.ESpdEx > 0)
				{
					strMsg = strMsg + '\n' + "灵巧上升 " + rAttrDelta.ESpdEx.ToString();
				}
				else if (rAttrDelta.ESpdEx < 0)
				{
					strMsg = strMsg + '\n' + "灵巧下降 " + Mathf.Abs(rAttrDelta.ESpdEx);
				}
				if (rAttrDelta.EMAtkEx > 0)
				{
					strMsg = strMsg + '\n' + "魔法攻击力上升 " + rAttrDelta.EMAtkEx.ToString();
				}
				else if (rAttrDelta.EMAtkEx < 0)
				{
					strMsg = strMsg + '\n' + "魔法攻击力下降 " + Mathf.Abs(rAttrDelta.EMAtkEx);
				}
				if (rAttrDelta.EMDefEx > 0)
				{
					strMsg = strMsg + '\n' + "魔法防御力上升 " + rAttrDelta.EMDefEx.ToString();
				}
				else if (rAttrDelta.EMDefEx < 0)
				{
					strMsg = strMsg + '\n' + "魔法防御力下降 " + Mathf.Abs(rAttrDelta.EMDefEx);
				}
				if (rAttrDelta.EMHpEx > 0)
				{
					strMsg = strMsg + '\n' + "最大Hp 上升" + rAttrDelta.EMHpEx.ToString();
				}
				else if (rAttrDelta.EMHpEx < 0)
				{
					strMsg = strMsg + '\n' + "最大Hp 下降" + Mathf.Abs(rAttrDelta.EMHpEx);
				}
				if (rAttrDelta.EMSpEx > 0)
				{
					strMsg = strMsg + '\n' + "最大Sp 上升" + rAttrDelta.EMSpEx.ToString();
				}
				else if (rAttrDelta.EMSpEx < 0)
				{
					strMsg = strMsg + '\n' + "最大Sp 下降" + Mathf.Abs(rAttrDelta.EMSpEx);
				}
			}
			else
			{
				return;
			}
			UIHandle.AC_shortMsgForm.showMsg(strMsg, 3f);
		}

		/// <summary>
		/// Stands up from any seat first. A zero ID or index stops after that. When a team leader
		/// is given, roles are shown or hidden by the viewer's team and by aSign being within 0 to
		/// 2. The role is then placed by a per-furniture offset table whose x side mirrors with the
		/// furniture's direction.
		/// </summary>
		public void DoBathinHome(int aId, ushort aidx, byte aSign, int aLeader)
		{
			UnsitInHome(SitHomeIdx);
			if (aId != 0 && aidx != 0)
			{
				if (aLeader != 0)
				{
					if (WL.InGamePlayer.Team.LeaderID == aLeader)
					{
						if (WL.InGamePlayer.ID != aLeader && ID != WL.InGamePlayer.ID)
						{
							g_Func.SetGOActive(Role, false);
						}
						if (WL.InGamePlayer.ID == aLeader && (aSign < 0 || aSign > 2))
						{
							g_Func.SetGOActive(Role, false);
						}
					}
					else if (aSign >= 0 && aSign <= 2)
					{
						g_Func.SetGOActive(Role, true);
					}
					else
					{
						g_Func.SetGOActive(Role, false);
					}
				}
				if (this == WL.InGamePlayer)
				{
					WL.InGamePlayer.NewBathFurIdx = aidx;
				}
				else
				{
					isBathFuridx = aidx;
				}
				ushort wUtensilIdx = CUtensilManage.Instance.FindUtensilIdx(aidx);
				if (wUtensilIdx == 0)
				{
					return;
				}
				// For direction 1, sign 1 or an unlisted sign offsets by (+14, +25) and signs 2 to
				// 4 offset by (+24, +6). Furniture at local (300, -200) with sign 3 therefore puts
				// the role at (324, -194), which SetMapXY keeps as it is because y is already
				// negative.
				if (aId == 39005 || aId == 39022)
				{
					int iOffsetX;
					int iOffsetY;
					if (CUtensilManage.Instance.UtensilAry[wUtensilIdx].rdFur.Direction == 1)
					{
						iOffsetX = 14;
						iOffsetY = 25;
						switch (aSign)
						{
						case 1:
							iOffsetX = 14;
							iOffsetY = 25;
							break;
						case 2:
						case 3:
						case 4:
							iOffsetX = 24;
							iOffsetY = 6;
							break;
						}
						SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x + (float)iOffsetX, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y + (float)iOffsetY, false);
						Direction = 3;
					}
					else
					{
						iOffsetX = -14;
						iOffsetY = 25;
						switch (aSign)
						{
						case 1:
							iOffsetX = -14;
							iOffsetY = 25;
							break;
						case 2:
						case 3:
						case 4:
							iOffsetX = -24;
							iOffsetY = 6;
							break;
						}
						SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x + (float)iOffsetX, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y + (float)iOffsetY, false);
						Direction = 5;
					}
					isDoBathinHome = true;
					Role.bBathInHome = true;
					Role.ChangeToSpringPic();
					if (this == WL.InGamePlayer)
					{
						isBathFuridx = WL.InGamePlayer.NewBathFurIdx;
					}
				}
				// Offsets are (0, 0), or (-20, +6) for signs 2 to 4 when the direction is 1, with
				// the x side mirrored for the other direction.
				if (aId == 39024)
				{
					int iOffsetX;
					int iOffsetY;
					if (CUtensilManage.Instance.UtensilAry[wUtensilIdx].rdFur.Direction == 1)
					{
						iOffsetX = 0;
						iOffsetY = 0;
						switch (aSign)
						{
						case 1:
							iOffsetX = 0;
							iOffsetY = 0;
							break;
						case 2:
						case 3:
						case 4:
							iOffsetX = -20;
							iOffsetY = 6;
							break;
						}
						SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x + (float)iOffsetX, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y + (float)iOffsetY, false);
						Direction = 3;
					}
					else
					{
						iOffsetX = 0;
						iOffsetY = 0;
						switch (aSign)
						{
						case 1:
							iOffsetX = 0;
							iOffsetY = 0;
							break;
						case 2:
						case 3:
						case 4:
							iOffsetX = 20;
							iOffsetY = 6;
							break;
						}
						SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x + (float)iOffsetX, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y + (float)iOffsetY, false);
						Direction = 5;
					}
					isDoBathinHome = true;
					Role.bBathInHome = true;
					Role.ChangeToSpringPic();
					if (this == WL.InGamePlayer)
					{
						isBathFuridx = WL.InGamePlayer.NewBathFurIdx;
					}
				}
				// The shower variant uses offsets of ±12 for signs 2 to 4 and faces 7 or 1. The
				// role's draw depth is set one above the furniture panel.
				if (aId == 39025)
				{
					int iOffsetX;
					int iOffsetY;
					if (CUtensilManage.Instance.UtensilAry[wUtensilIdx].rdFur.Direction == 1)
					{
						iOffsetX = 0;
						iOffsetY = 0;
						switch (aSign)
						{
						case 1:
							iOffsetX = 0;
							iOffsetY = 0;
							break;
						case 2:
						case 3:
						case 4:
							iOffsetX = 12;
							iOffsetY = 0;
							break;
						}
						SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x + (float)iOffsetX, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y + (float)iOffsetY, false);
						Direction = 7;
					}
					else
					{
						iOffsetX = 0;
						iOffsetY = 0;
						switch (aSign)
						{
						case 1:
							iOffsetX = 0;
							iOffsetY = 0;
							break;
						case 2:
						case 3:
						case 4:
							iOffsetX = -12;
							iOffsetY = 0;
							break;
						}
						SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x + (float)iOffsetX, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y + (float)iOffsetY, false);
						Direction = 1;
					}
					isDoBathinHome = true;
					if (Role != null)
					{
						int depth = CUtensilManage.Instance.UtensilAry[wUtensilIdx].uiPanel.depth;
						Role.UseFurDepth = depth + 1;
					}
					Role.ChangeToShowerPic();
					if (this == WL.InGamePlayer)
					{
						isBathFuridx = WL.InGamePlayer.NewBathFurIdx;
					}
				}
				if (this == WL.InGamePlayer)
				{
					WL.GameManager.MapManage.RefreshMap(((Component)Role).transform.localPosition, true, false);
				}
			}
		}

		/// <summary>
		/// Always sends message 23/56 with the house owner and the in-game player's bath index, and
		/// resets the role's furniture depth. The bath flags, visibility and pose are reset only
		/// when this is the in-game player.
		/// </summary>
		public void UnDoBathInHome(int aId, ushort aidx)
		{
			WL.GameManager.FConnect.SedMessage(23, 56, CBaseConnect.IntToChar(CUtensilManage.Instance.OwnerId) + CBaseConnect.WordToChar(WL.InGamePlayer.isBathFuridx));
			if (Role != null)
			{
				Role.UseFurDepth = 0;
			}
			if (this == WL.InGamePlayer)
			{
				isDoBathinHome = false;
				isBathFuridx = 0;
				g_Func.SetGOActive(Role, true);
				Role.bBathInHome = false;
				WL.InGamePlayer.NewBathFurIdx = 0;
				WL.InGamePlayer.Pose_Kind = E_Pose.Stand;
				WL.InGamePlayer.Role.ChangeToNormalPic(E_Pose.Walk);
			}
		}

		/// <summary>
		/// Returns true when the role was placed on furniture. It refuses while a replacement body
		/// is set, while running a stall, or while leading a team with any partner on a replacement
		/// body. An index of 0 only stands the player up. Team members and leaders have their seat
		/// cleared.
		/// </summary>
		public bool sitInHome(ushort aIdx, byte aPos)
		{
			bool result = false;
			if (BodyOffId != 0)
			{
				return result;
			}
			if (isVender || isStallPet || isStallUtensil)
			{
				UIHandle.AC_shortMsgForm.showMsg("摆摊中，取消动作", 1f);
				return result;
			}
			if (TeamStatus == E_TeamStatus.Leader)
			{
				int iPartnerIdx = 1;
				bool bPartnerBodyOff = false;
				while (iPartnerIdx <= Team.PartnerNum)
				{
					if (WL.GameManager.HumManage.OtherPlayers[Team.Partner[iPartnerIdx].ID].BodyOffId != 0)
					{
						bPartnerBodyOff = true;
						break;
					}
					iPartnerIdx++;
				}
				if (bPartnerBodyOff)
				{
					return result;
				}
			}
			// The in-game player's home bath is ended before sitting, using the furniture ID at
			// the bath index.
			if (this == WL.InGamePlayer)
			{
				UnDoBathInHome(CUtensilManage.Instance.FurnitureAry[isBathFuridx].ID, isBathFuridx);
			}
			CUtensilManage.Instance.ReleaseUseSportFur();
			SitHomeIdx = aIdx;
			SitFurIdxPos = aPos;
			if (aIdx == 0)
			{
				return result;
			}
			if (TeamStatus != E_TeamStatus.None)
			{
				SitHomeIdx = 0;
				SitFurIdxPos = 0;
				return result;
			}
			ushort wUtensilIdx = CUtensilManage.Instance.FindUtensilIdx(aIdx);
			if (wUtensilIdx == 0)
			{
				return result;
			}
			UseFurIdx = wUtensilIdx;
			ushort wFurID = CUtensilManage.Instance.UtensilAry[wUtensilIdx].ID;
			// The furniture categories below are tested one after another, not as alternatives. An
			// ID that matches several categories is placed by each in turn, and the last placement
			// stays.
			if (DataMgrs.ItemData.isSofa(wFurID) != 0)
			{
				switch (DataMgrs.ItemData.isSofa(wFurID))
				{
				case 1:
				{
					// Sofa kind 1 sits 10 units above the furniture, or 20 for ID 39256. ID 39274
					// sits to the side instead, for example at +34, +5 when the direction is 1.
					int iSitOffsetY = 10;
					if (wFurID == 39256)
					{
						iSitOffsetY = 20;
					}
					if (CUtensilManage.Instance.UtensilAry[wUtensilIdx].rdFur.Direction == 1)
					{
						if (wFurID == 39274)
						{
							SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x + 34f, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y + 5f, false);
							Direction = 3;
							Pose_Kind = CBaseRoleAction.GetPose(49);
						}
						else
						{
							SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y + (float)iSitOffsetY, false);
							Direction = 5;
							Pose_Kind = CBaseRoleAction.GetPose(51);
						}
					}
					else if (wFurID == 39274)
					{
						SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x - 35f, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y + 6f, false);
						Direction = 5;
						Pose_Kind = CBaseRoleAction.GetPose(51);
					}
					else
					{
						SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y + (float)iSitOffsetY, false);
						Direction = 3;
						Pose_Kind = CBaseRoleAction.GetPose(49);
					}
					Pose_Kind = E_Pose.Sit;
					break;
				}
				// Two-seat sofa: seat 1 and seat 2 have their own offsets. Any other seat number
				// only gets the Sit pose without moving.
				case 2:
					if (CUtensilManage.Instance.UtensilAry[wUtensilIdx].rdFur.Direction == 1)
					{
						switch (SitFurIdxPos)
						{
						case 1:
							SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x - 14f, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y + 11f, false);
							Direction = 5;
							Pose_Kind = CBaseRoleAction.GetPose(51);
							break;
						case 2:
							SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x - 38f, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y - 3f, false);
							Direction = 5;
							Pose_Kind = CBaseRoleAction.GetPose(51);
							break;
						}
					}
					else
					{
						switch (SitFurIdxPos)
						{
						case 1:
							SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x + 14f, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y + 11f, false);
							Direction = 3;
							Pose_Kind = CBaseRoleAction.GetPose(49);
							break;
						case 2:
							SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x + 38f, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y - 3f, false);
							Direction = 3;
							Pose_Kind = CBaseRoleAction.GetPose(49);
							break;
						}
					}
					Pose_Kind = E_Pose.Sit;
					break;
				case 3:
					if (CUtensilManage.Instance.UtensilAry[wUtensilIdx].rdFur.Direction == 1)
					{
						SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x - 8f, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y + 8f, false);
						Direction = 5;
						Pose_Kind = CBaseRoleAction.GetPose(21);
					}
					else
					{
						SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x + 8f, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y + 8f, false);
						Direction = 3;
						Pose_Kind = CBaseRoleAction.GetPose(23);
					}
					Pose_Kind = E_Pose.Riding;
					break;
				// Data-driven seats: seat numbers 1 up to the data's seat count index into the LB
				// table for direction 0 and the RB table otherwise, and the pose comes from the
				// data. The sofa still reports success when this check fails.
				case 4:
					if (DataMgrs.FurnitureSettingDataMgr != null)
					{
						rOneFurnitureData rOneFurnitureData = DataMgrs.FurnitureSettingDataMgr.FindOne(wFurID);
						int seatCount = DataMgrs.FurnitureSettingDataMgr.GetSeatCount(wFurID);
						if (rOneFurnitureData.ID > 0 && SitFurIdxPos > 0 && SitFurIdxPos <= seatCount)
						{
							if (CUtensilManage.Instance.UtensilAry[wUtensilIdx].rdFur.Direction == 0)
							{
								SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x + rOneFurnitureData.v2SitPos_LB[SitFurIdxPos].x, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y + rOneFurnitureData.v2SitPos_LB[SitFurIdxPos].y, false);
								Direction = 3;
							}
							else
							{
								SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x + rOneFurnitureData.v2SitPos_RB[SitFurIdxPos].x, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y + rOneFurnitureData.v2SitPos_RB[SitFurIdxPos].y, false);
								Direction = 5;
							}
							Pose_Kind = (E_Pose)rOneFurnitureData.byPose;
						}
					}
					break;
				}
				result = true;
			}
			if (DataMgrs.ItemData.IsCushion(wFurID) != 0)
			{
				// Cushion kinds 1, 2 and 3 sit at y offsets of +10, +17 and -28 respectively.
				switch (DataMgrs.ItemData.IsCushion(wFurID))
				{
				case 1:
					if (CUtensilManage.Instance.UtensilAry[wUtensilIdx].rdFur.Direction == 1)
					{
						SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y + 10f, false);
						Direction = 5;
						Pose_Kind = CBaseRoleAction.GetPose(51);
					}
					else
					{
						SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y + 10f, false);
						Direction = 3;
						Pose_Kind = CBaseRoleAction.GetPose(49);
					}
					break;
				case 2:
					if (CUtensilManage.Instance.UtensilAry[wUtensilIdx].rdFur.Direction == 1)
					{
						SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y + 17f, false);
						Direction = 5;
						Pose_Kind = CBaseRoleAction.GetPose(51);
					}
					else
					{
						SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y + 17f, false);
						Direction = 3;
						Pose_Kind = CBaseRoleAction.GetPose(49);
					}
					break;
				case 3:
					if (CUtensilManage.Instance.UtensilAry[wUtensilIdx].rdFur.Direction == 1)
					{
						SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y - 28f, false);
						Direction = 5;
						Pose_Kind = CBaseRoleAction.GetPose(51);
					}
					else
					{
						SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y - 28f, false);
						Direction = 3;
						Pose_Kind = CBaseRoleAction.GetPose(49);
					}
					break;
				}
				Pose_Kind = E_Pose.Sit;
				result = true;
			}
			if (DataMgrs.ItemData.iscommode(wFurID) != 0)
			{
				if (CUtensilManage.Instance.UtensilAry[wUtensilIdx].rdFur.Direction == 1)
				{
					SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x + 5f, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y + 29f, false);
					Direction = 5;
					Pose_Kind = CBaseRoleAction.GetPose(49);
				}
				else
				{
					SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x - 5f, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y + 29f, false);
					Direction = 3;
					Pose_Kind = CBaseRoleAction.GetPose(51);
				}
				Pose_Kind = E_Pose.Sit;
				result = true;
			}
			if (DataMgrs.ItemData.IsPiano(wFurID) != 0)
			{
				if (CUtensilManage.Instance.UtensilAry[wUtensilIdx].rdFur.Direction == 1)
				{
					SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x + 45f, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y - 10f, false);
					Direction = 3;
					Pose_Kind = CBaseRoleAction.GetPose(21);
				}
				else
				{
					SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x - 45f, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y - 10f, false);
					Direction = 5;
					Pose_Kind = CBaseRoleAction.GetPose(23);
				}
				Pose_Kind = E_Pose.Sit;
				result = true;
			}
			// Running equipment trains the fighting pet. It needs a pet with a nonzero body kind
			// and no mercenary time. On the owner's own house, a pet with SportExp of 100 or more
			// is refused, and this refusal sends no 23/72 message.
			if (DataMgrs.ItemData.isSportRun(wFurID))
			{
				if (GoFightNpc == null)
				{
					WL.GameManager.FConnect.SedMessage(23, 72, string.Empty);
					UIHandle.AC_shortMsgForm.showMsg("无出战宠物可以训练", 2f);
					SitHomeIdx = 0;
					SitFurIdxPos = 0;
					return result;
				}
				COneNpcData cPetData = DataMgrs.NpcData.FindOne(GoFightNpc.ID);
				if (cPetData.BodyKind == 0 || cPetData.MercenaryTime > 0)
				{
					WL.GameManager.FConnect.SedMessage(23, 72, string.Empty);
					UIHandle.AC_shortMsgForm.showMsg("无可以训练的对象，不可使用运动器材", 2f);
					SitHomeIdx = 0;
					SitFurIdxPos = 0;
					return result;
				}
				if (CUtensilManage.Instance.OwnerId == WL.InGamePlayer.ID && GoFightNpc.SportExp >= 100)
				{
					SitHomeIdx = 0;
					SitFurIdxPos = 0;
					UIHandle.AC_shortMsgForm.showMsg("出战对象已达训练上限，待升级后才可以再行训练", 2f);
					return result;
				}
				if (CUtensilManage.Instance.UtensilAry[wUtensilIdx].rdFur.Direction == 0)
				{
					// The pet is placed 20 units beside the furniture with the furniture's local y
					// negated, while the player's own SetMapXY calls pass y unchanged.
					GoFightNpc.SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x - 20f, 0f - ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y);
					GoFightNpc.SetShowDirection(7);
					GoFightNpc.Pose_Kind = CBaseRoleAction.GetPose(7);
				}
				else
				{
					GoFightNpc.SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x + 20f, 0f - ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y);
					GoFightNpc.SetShowDirection(1);
					GoFightNpc.Pose_Kind = CBaseRoleAction.GetPose(1);
				}
				if (WL.InGamePlayer.isRiding && FHorse != null)
				{
					WL.GameManager.FConnect.SedMessage(15, 12, CBaseConnect.ByteToChar(FHorse.Index) + CBaseConnect.IntToChar(FHorse.ID));
				}
				Pose_Kind = E_Pose.Sit;
				Direction2(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y);
				CUtensilManage.Instance.SetSportExpBarPos();
				if (GoFightNpc != null && GoFightNpc.CurrentShowObj != null)
				{
					int iFurDepth = CUtensilManage.Instance.UtensilAry[wUtensilIdx].uiPanel.depth;
					if (DataMgrs.ItemData.isSportRun(wFurID))
					{
						GoFightNpc.CurrentShowObj.UseFurDepth = iFurDepth + 1;
					}
				}
				result = true;
			}
			// Weight equipment trains the player. On a house this player owns, a SportExp of 100
			// or more is refused.
			if (DataMgrs.ItemData.IsSportWeight(wFurID))
			{
				if (CUtensilManage.Instance.isOwner() && SportExp >= 100)
				{
					SitHomeIdx = 0;
					SitFurIdxPos = 0;
					UIHandle.AC_shortMsgForm.showMsg("已达训练上限，待升级后才可以再行训练", 2f);
					return result;
				}
				if (CUtensilManage.Instance.UtensilAry[wUtensilIdx].rdFur.Direction == 0)
				{
					SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x - 20f, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y - 10f, false);
					Direction = 7;
					if (GoFightNpc != null)
					{
						GoFightNpc.Pose_Kind = CBaseRoleAction.GetPose(25);
					}
					CUtensilManage.Instance.UtensilAry[wUtensilIdx].DoMoveSportWeightHandBar(CUtensilManage.C_SportWeightHandBarEndPos);
					CUtensilManage.Instance.UtensilAry[wUtensilIdx].DoMoveSportWeightItem(CUtensilManage.C_SportWeightItemEndPos);
				}
				else
				{
					SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x + 20f, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y - 10f, false);
					Direction = 1;
					if (GoFightNpc != null)
					{
						GoFightNpc.Pose_Kind = CBaseRoleAction.GetPose(19);
					}
					CUtensilManage.Instance.UtensilAry[wUtensilIdx].DoMoveSportWeightHandBar(CUtensilManage.C_SportWeightHandBarEndPos);
					CUtensilManage.Instance.UtensilAry[wUtensilIdx].DoMoveSportWeightItem(CUtensilManage.C_SportWeightItemEndPos);
				}
				if (WL.InGamePlayer.isRiding && FHorse != null)
				{
					WL.GameManager.FConnect.SedMessage(15, 12, CBaseConnect.ByteToChar(FHorse.Index) + CBaseConnect.IntToChar(FHorse.ID));
				}
				Pose_Kind = E_Pose.Riding;
				CUtensilManage.Instance.SetSportExpBarPos();
				result = true;
			}
			// Octopus kind 1 lifts the furniture sprite to y = 40 and sets UseOctopus so that
			// UnsitInHome puts the sprite back.
			if (DataMgrs.ItemData.IsOctopus(wFurID) != 0)
			{
				byte byOctopusKind = DataMgrs.ItemData.IsOctopus(wFurID);
				if (byOctopusKind == 1)
				{
					if (CUtensilManage.Instance.UtensilAry[wUtensilIdx].rdFur.Direction == 1)
					{
						SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y, false);
						Direction = 5;
						Pose_Kind = CBaseRoleAction.GetPose(49);
					}
					else
					{
						SetMapXY(((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.x, ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx]).transform.localPosition.y, false);
						Direction = 3;
						Pose_Kind = CBaseRoleAction.GetPose(51);
					}
					Transform transform = ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx].uiSprite).transform;
					transform.localPosition = new Vector3(transform.localPosition.x, 40f, transform.localPosition.z);
					UseOctopus = true;
				}
				Pose_Kind = E_Pose.Sit;
				result = true;
			}
			// bSitHome is set only on success, but the sitting depth is recalculated for any
			// present role.
			if (result && Role != null)
			{
				Role.bSitHome = true;
				if (this == WL.InGamePlayer)
				{
					WL.GameManager.MapManage.RefreshMap(((Component)Role).transform.localPosition, true, false);
				}
			}
			if (Role != null)
			{
				Role.CalcSitInHomeDepth(wUtensilIdx);
			}
			return result;
		}

		/// <summary>
		/// Always releases the sport furniture and sends message 23/72, even when nothing was
		/// occupied. The octopus sprite is reset through the slot looked up from aIdx.
		/// </summary>
		public void UnsitInHome(ushort aIdx)
		{
			ushort wUtensilIdx = CUtensilManage.Instance.FindUtensilIdx(aIdx);
			CUtensilManage.Instance.ReleaseUseSportFur();
			WL.GameManager.FConnect.SedMessage(23, 72, string.Empty);
			SitHomeIdx = 0;
			SitFurIdxPos = 0;
			UseFurIdx = 0;
			if (Role != null)
			{
				Role.UseFurDepth = 0;
			}
			if (GoFightNpc != null && GoFightNpc.CurrentShowObj != null)
			{
				GoFightNpc.CurrentShowObj.UseFurDepth = 0;
			}
			if (UseOctopus)
			{
				Transform transform = ((Component)CUtensilManage.Instance.UtensilAry[wUtensilIdx].uiSprite).transform;
				transform.localPosition = new Vector3(0f, 0f, 0f);
				UseOctopus = false;
			}
		}

		/// <summary>
		/// Solo players without a traffic organisation, and team leaders, follow nobody. Their
		/// target is cleared, or their FollowNameObj if they have no role. Otherwise the ID to
		/// follow is chosen first and then bound to a role or to a name panel.
		/// </summary>
		public void RefreshFollowTarget()
		{
			if ((TeamStatus == E_TeamStatus.None && !UseTraOrg && m_byTraOrgIdx == 0) || TeamStatus == E_TeamStatus.Leader)
			{
				if (Role == null)
				{
					FollowNameObj = null;
				}
				else
				{
					Role.FollowTarget = null;
				}
				return;
			}
			int iFollowID = 0;
			int iSelfPartnerIdx = 0;
			if (!UseTraOrg && m_byTraOrgIdx == 0)
			{
				// A missing partner array is created with four entries so the slot scan below can
				// index it.
				if (Team.Partner == null)
				{
					Team.Partner = new TCY_Partner[4];
				}
				// A member trails the nearest earlier partner in team order that can be followed.
				// Partners without a role, or not among the loaded players, are skipped only when
				// this player has a role. If none is found, the member falls back to the leader.
				for (int i = 1; i <= 3; i++)
				{
					if (Team.Partner[i].ID == ID)
					{
						iSelfPartnerIdx = i;
						break;
					}
				}
				if (iSelfPartnerIdx > 1)
				{
					for (int j = 1; j < iSelfPartnerIdx; j++)
					{
						if (Team.Partner[j].ID <= 0)
						{
							continue;
						}
						CBasePlayer cBasePlayer = WL.GameManager.HumManage.FindPlayer(Team.Partner[j].ID);
						if (!(Role != null) || !(cBasePlayer == null || cBasePlayer.Role == null))
						{
							iFollowID = Team.Partner[j].ID;
						}
					}
				}
				if (iFollowID == 0)
				{
					iFollowID = Team.LeaderID;
				}
			}
			else if (m_byTraOrgIdx > 0 && m_byTraOrgIdx <= 20 && ID != WL.GameManager.TrafficOrgManager.TraOrgInfo[m_byTraOrgIdx].iMasterID && iFollowID == 0)
			{
				iFollowID = WL.GameManager.TrafficOrgManager.TraOrgInfo[m_byTraOrgIdx].iMasterID;
			}
			COtherPlayer cFollowedOther = null;
			CBasePlayer cFollowedMe = null;
			// The followed player is the in-game player, so it is resolved through FindPlayer
			// instead of the OtherPlayers table.
			if (iFollowID == WL.InGamePlayer.ID)
			{
				cFollowedMe = WL.GameManager.HumManage.FindPlayer(iFollowID);
				if (cFollowedMe == null)
				{
					if (Role != null)
					{
						Role.FollowTarget = null;
					}
					return;
				}
				if (cFollowedMe.Role == null)
				{
					if (Role != null)
					{
						Role.FollowTarget = null;
					}
					return;
				}
				if (Role != null)
				{
					Role.FollowTarget = ((Component)cFollowedMe.Role).gameObject;
				}
			}
			else
			{
				WL.GameManager.HumManage.OtherPlayers.TryGetValue(iFollowID, out cFollowedOther);
				if (cFollowedOther == null)
				{
					if (Role == null)
					{
						FollowNameObj = null;
					}
					return;
				}
				// A followed player without a role can still be trailed by name panel, but only on
				// the in-game player's scene.
				if (cFollowedOther.Role == null)
				{
					if (cFollowedOther.SceneNum == WL.InGamePlayer.SceneNum && cFollowedOther.NamePanel != null)
					{
						FollowNameObj = ((Component)cFollowedOther.NamePanel).gameObject;
					}
					return;
				}
				if (Role != null)
				{
					Role.FollowTarget = ((Component)cFollowedOther.Role).gameObject;
				}
				else if (FollowNameObj == null && cFollowedOther.Role != null)
				{
					FollowNameObj = ((Component)cFollowedOther.Role).gameObject;
				}
			}
			// The followed player's traffic tool records this player as its passenger.
			if (!UseTraOrg && byTraOrgIdx != 0 && cFollowedOther != null && cFollowedOther.Traffic != null)
			{
				cFollowedOther.Traffic.SetBackUser(ID);
			}
		}

		/// <summary>
		/// Only the listed attributes are handled, and narrowing casts keep the low bits, so Lv 300
		/// becomes 44.
		/// </summary>
		public virtual void SetAttr(E_AttrKind Attr_Kind, int Num, int Attr_Param = 0)
		{
			switch (Attr_Kind)
			{
			case E_AttrKind.Lv:
				Lv = (byte)Num;
				break;
			case E_AttrKind.Hp:
				// HP is clamped to 0 to 65535, so -5 becomes 0 and 70000 becomes 65535.
				if (Num < 0)
				{
					Hp = 0;
				}
				else if (Num > 65535)
				{
					Hp = 65535;
				}
				else
				{
					Hp = Num;
				}
				break;
			case E_AttrKind.Sp:
				Sp = Num;
				break;
			case E_AttrKind.Con:
				Con = (ushort)Num;
				break;
			case E_AttrKind.Wis:
				Wis = (ushort)Num;
				break;
			case E_AttrKind.EMHp:
				EMHpEx = Num;
				break;
			case E_AttrKind.EMSp:
				EMSpEx = Num;
				break;
			case E_AttrKind.SpringHp:
				SpringHp = (ushort)Num;
				break;
			// MaxHp and MaxSp are recomputed only here, from the current Lv, Con, Wis, EMHpEx,
			// EMSpEx and spring values. Those inputs must be set before SpringSp for the maxima to
			// include them.
			case E_AttrKind.SpringSp:
				SpringSp = (ushort)Num;
				MaxHp = gGameRuleFunc.CalcMaxHp(Lv, Con, EMHpEx, SpringHp, 0);
				MaxSp = gGameRuleFunc.CalcMaxSp(Lv, Wis, EMSpEx, SpringSp, 0);
				break;
			case E_AttrKind.Degree:
				Degree = (byte)Num;
				break;
			case E_AttrKind.Job:
				Job = (E_CareerType)Num;
				break;
			}
		}

		/// <summary>
		/// Without a replacement body, the look is rebuilt from sex, hair and equipment slots 1 to
		/// 6. Each slot shows its Modeling when that is nonzero and its ID otherwise, and then the
		/// palette and the current pose are reapplied. With a replacement body, that body is shown
		/// with equipment and hair cleared.
		/// </summary>
		public void DoRefreshBodyOff()
		{
			if (Role == null)
			{
				return;
			}
			if (BodyOffId == 0)
			{
				ushort wEquipShowID = 0;
				Role.ClearBodyOff();
				Role.SetSex(Sex);
				Role.SetHair(Sex, HeadStyle);
				Role.ClearEquip();
				for (int i = 1; i <= 6; i++)
				{
					if (Equip[i].Modeling > 0)
					{
						wEquipShowID = Equip[i].Modeling;
					}
					else if (Equip[i].Modeling == 0)
					{
						wEquipShowID = Equip[i].ID;
					}
					Role.SetEquip(Sex, wEquipShowID);
				}
				Role.SetMaterialChangeColor(PlayerPallet);
				Role.SetPose(Role.CurrPose);
			}
			else
			{
				Role.SetBodyOff(BodyOffId);
				Role.ClearEquip();
				Role.ClearHair();
			}
		}

		/// <summary>
		/// Acts only on a real change. Gathering sets the Prepare pose and stopping sets Stand, and
		/// the vacuum display follows the flag.
		/// </summary>
		private void SetAutoGather(bool bVal)
		{
			if (m_bisAutoGather != bVal)
			{
				m_bisAutoGather = bVal;
				if ((bool)Role)
				{
					if (bVal)
					{
						Role.SetPose(E_Pose.Prepare);
					}
					else
					{
						Role.SetPose(E_Pose.Stand);
					}
					Role.UpdVacuumShow(bVal);
				}
			}
		}

		/// <summary>
		/// Checks each equipment slot from 1 to 6 by its OrgID, not its ID.
		/// </summary>
		public bool IsEquipedShowBodyCape()
		{
			for (int i = 1; i <= 6; i++)
			{
				if (DataMgrs.ItemData.isShowBodyCape(Equip[i].OrgID))
				{
					return true;
				}
			}
			return false;
		}

		public void ClearCooperateInfo()
		{
			miCooperateFightIdx = 0;
			mbyCooperateStatus = 0;
		}

		/// <summary>
		/// Hides the fighting pet and stands the role facing direction 3. The stall sign uses a
		/// different colour tag when the stall belongs to the in-game player.
		/// </summary>
		public void SetVender(string name, byte byVenderBmpKind)
		{
			isVender = true;
			VenderName = name;
			VenderBmpKind = byVenderBmpKind;
			if (GoFightNpc != null)
			{
				GoFightNpc.ShowStatus = E_ShowState.Hide;
			}
			if (Role != null)
			{
				Role.SetShowDirection(3, null);
				Role.NowForcePose = E_Pose.Stand;
				Role.SetPose(E_Pose.Stand);
				Role.AdjRoleNamePos(true);
				if (WL.InGamePlayer != null && Role.SrcPlayerInfo != null && WL.InGamePlayer.ID == Role.SrcPlayerInfo.ID)
				{
					Role.SetVenderPicActive(true, "[FFFF00FF]" + name);
				}
				else
				{
					Role.SetVenderPicActive(true, "[00FFFFFF]" + name);
				}
			}
		}

		/// <summary>
		/// Shows the fighting pet again and releases the forced pose, but leaves the current pose
		/// as it is.
		/// </summary>
		public void UnSetVender()
		{
			isVender = false;
			VenderName = string.Empty;
			VenderBmpKind = 0;
			if (GoFightNpc != null)
			{
				GoFightNpc.ShowStatus = E_ShowState.Visible;
			}
			if (Role != null)
			{
				Role.NowForcePose = E_Pose.None;
				Role.SetVenderPicActive(false, string.Empty);
			}
		}
	}
}
