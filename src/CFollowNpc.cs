/*
 * Models a follow NPC bound to a master player: it holds the NPC's stats, four skill slots and
 * seven equipment slots, keeps an on-screen show object in step with the Visible flag, and makes
 * that object trail the master on the map. Each frame, MoveFollowNpc (through DoUpdate) compares
 * the master's current local position with a remembered point. Once the master is more than 40
 * units away, it walks to that remembered point. DoUpdate_MainPlayer and DoUpdate_OtherPlayer
 * create the show object on demand and sample the master's map coordinates on timers. DoFNpcInit
 * must run first, because it creates the TEquip instances that Clear and the equipment methods
 * write into. Setting CurrRidingMaster reparents the show object under the rider's role and
 * applies per-mount pose and offset adjustments, which are undone before another rider is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.Const;
using Game.Type;
using Game.Type.Role;
using Game.Type.Thing;
using Game.Data;
using Game.Utility;
using Game.Logic;
using static Game.Logic.Flags;

public class CFollowNpc : TBaseNpc
{
    //[ fnpc_playerid, fnpcIndex, fnpc_mobid ]
    private const string C_FNpcObjNameFmt = "{0:D}_FNpc_{1:D}_{2:D}";
    /// <summary>
    /// Milliseconds between samples of the master's map coordinates in UpdateRecMasterXY; each
    /// accepted sample pushes FNextRecTime this far ahead.
    /// </summary>
    private const int C_UpGetMasterPosInterval = 500;
    /// <summary>
    /// Milliseconds between dequeues in UpdateWalkToTargetList. With sampling every 500 ms and
    /// draining every 700 ms, at most one point is added per sample and at most one is removed per
    /// drain.
    /// </summary>
    private const int C_UpWalkNewPosInterval = 700;

    #region Public 变量
    /// <summary>
    /// Four skill slots, addressed by the slot number DataMgrs.NpcData.FindNpcSkill returns for a
    /// skill ID; Clear resets indices 0 to 3.
    /// </summary>
    public rdSkillInfo[] Skills = new rdSkillInfo[4];
    /// <summary>
    /// Seven equipment slots, addressed by an item's FitType. DoFNpcInit creates every entry; slot
    /// 3 is the one that drives the weapon picture on the show object.
    /// </summary>
    public TEquip[] Equips = new TEquip[7];
    /// <summary>
    /// Set from the byFollowNpcNum argument of DoFNpcInit.
    /// </summary>
    public byte PosOrder;
    /// <summary>
    /// Holds equipment slot numbers, not item IDs, whose current item has a SkillLink.
    /// HaveExtraSkill reads the items back through these slots, and both adding methods refuse a
    /// slot that is already listed.
    /// </summary>
    public List<int> EquipSkillIDList = new List<int>();
    public bool isStall = false;
    /// <summary>
    /// True while AdjRidingMasterHeight has applied a non-zero per-mount offset to the rider;
    /// BeforeDisRidingBy clears it.
    /// </summary>
    public bool bIsAdjPosHourse = false;
    public byte Element;
    public int Exp;
    public byte Lv;

    /// <summary>
    /// Backing fields for MaxHp and MaxSp. Clear writes them directly, which skips the setter's
    /// AutoPlay refresh.
    /// </summary>
    private int m_iMaxHP = 0;
    private int m_iMaxSP = 0;
    /// <summary>
    /// Current HP and SP. SetAttr clamps them into 0..maximum for the Hp and Sp kinds, and lowers
    /// them when a new MaxHp or MaxSp falls below them.
    /// </summary>
    public int HP;
    public int SP;
    public ushort Int;
    public ushort Stg;
    public ushort Con;
    public ushort Agi;
    public ushort Wis;
    public byte Die;
    public byte Faith;
    /// <summary>
    /// Clear resets this to E_FollowNpcType.Follow.
    /// </summary>
    public E_FollowNpcType CanGrow;
    public ushort SkillPot;
    public byte SublimeCount;
    public byte SportExp;
    public byte Degree;
    public byte PotentialEnergy;
    public ushort Atk;
    public ushort Def;
    public ushort MAtk;
    public ushort MDef;
    public ushort Spd;
    /// <summary>
    /// Equipment bonus values. Each feeds one GetAttr formula, and EMHpEx and EMSpEx feed max HP
    /// and SP. ShowFitEquipInfo reports each one's difference from a snapshot.
    /// </summary>
    public int EAtkEx;
    public int EDefEx;
    public int ESpdEx;
    public int EMAtkEx;
    public int EMDefEx;
    public int EMHpEx;
    public int EMSpEx;

    /// <summary>
    /// Gives one derived stat a 10% bonus in GetAttr: Asn for Atk, Samurai for Def, Sage for MAtk,
    /// Clergyman for MDef, and Knight or Prophet for Spd.
    /// </summary>
    public E_CareerType Job;
    #endregion // Public 变量

    #region Private 变量
    private E_ExtraPetState m_eExtraState;
    private CBasePlayer m_cMaster = null;
    /// <summary>
    /// Cached game object of the master's role. FollowingObj fills it lazily and OnDestroy drops
    /// it.
    /// </summary>
    private GameObject m_FollowThisObj;
    /// <summary>
    /// Only MoveFollowNpc adds to this list, and only when it is empty, so it never holds more than
    /// one entry. Index 0 is the master position that the next walk will head for.
    /// </summary>
    private List<Vector3> m_FollowTargetPos = new List<Vector3>();
    private byte m_byIndex;
    private bool m_bVisible = false;
    /// <summary>
    /// Earliest real time for the next master sample. It starts at construction time, so the first
    /// update samples at once.
    /// </summary>
    private DateTime FNextRecTime = WL.RealTimeNow;
    private DateTime FNextWalkTime = WL.RealTimeNow;
    /// <summary>
    /// Queue of the master's map points. UpdateRecMasterXY appends at the back only when a point
    /// differs from the last one, UpdateWalkToTargetList removes from the front, and GoToMaster
    /// empties it.
    /// </summary>
    private List<TPoint> FMoveList = new List<TPoint>();
    /// <summary>
    /// Player currently riding this NPC as a mount, or null. Apart from OnDestroy, it is written
    /// only through CurrRidingMaster, so the attach and detach steps stay paired.
    /// </summary>
    private CBasePlayer m_cBeRidingBy;
    #endregion // Private 变量

    #region Public 属性
    public int MaxHp
    {
        get
        {
            return m_iMaxHP;
        }
        // Besides storing the value, makes AutoPlay recompute its eat check value whenever the
        // maximum changes. SetAttr and CalcMaxHpSp both go through here.
        private set
        {
            m_iMaxHP = value;
            AutoPlay.RefreshEatCheckValue();
        }
    }

    public int MaxSp
    {
        get
        {
            return m_iMaxSP;
        }
        // Same AutoPlay refresh as MaxHp, for the SP maximum.
        private set
        {
            m_iMaxSP = value;
            AutoPlay.RefreshEatCheckValue();
        }
    }

    public E_ExtraPetState ExtraState
    {
        get { return m_eExtraState; }
        set { m_eExtraState = value; }
    }

    /// <summary>
    /// 主人
    /// </summary>
    public CBasePlayer MyMaster
    {
        get
        {
            if (null == m_cMaster)
            {
                return null;
            }
            return m_cMaster;
        }
        set
        {
            m_cMaster = value;
        }
    }

    /// <summary>
    /// 主人的ID
    /// </summary>
    public int MasterID
    {
        get
        {
            // Gives 0 when there is no master, so a show object created then gets a name starting
            // with "0_".
            return null == MyMaster ? 0 : MyMaster.ID;
        }
    }

    public byte Index
    {
        get
        {
            return (byte)m_byIndex;
        }
        private set
        {
            m_byIndex = value;
        }
    }

    public bool Visible
    {
        get
        {
            return m_bVisible;
        }
        // Setting true creates the show object if it is missing, subject to the checks in
        // CheckAndCreateShowObj. Setting false destroys it through KillShowObj. Assigning the same
        // value again repeats that action.
        set
        {
            m_bVisible = value;
            if (m_bVisible)
            {
                CheckAndCreateShowObj();
            }
            else
            {
                KillShowObj();
            }
        }
    }

    /// <summary>
    /// Hides the base Name, so a rename also updates the show object's label and the group form's
    /// NPC panel. Writes to base.Name, as Clear makes, skip both refreshes.
    /// </summary>
    public new string Name
    {
        get
        {
            return base.Name;
        }
        set
        {
            base.Name = value;
            if (null != CurrentShowObj)
            {
                CurrentShowObj.SetRoleName(value, Hum_Kind);
            }
            if (null != UIHandle.UI_GroupForm)
            {
                UIHandle.UI_GroupForm.RefreshNpcAbout();
            }
        }
    }

    public CBasePlayer CurrRidingMaster
    {
        get
        {
            return m_cBeRidingBy;
        }
        set
        {
            // Assigning the current rider again does nothing. Assigning null detaches the old
            // rider without attaching a new one.
            if (m_cBeRidingBy != value)
            {
                if (null != m_cBeRidingBy)
                {
                    // Runs before the field changes, because BeforeDisRidingBy reads
                    // CurrRidingMaster to undo that rider's offsets, forced pose and hidden
                    // shadow.
                    BeforeDisRidingBy();
                }
                m_cBeRidingBy = value;
                if (null != m_cBeRidingBy)
                {
                    // OnSetRidingBy reparents the show object under the new rider's role and
                    // applies the pose and height adjustments.
                    OnSetRidingBy();
                }
            }
        }
    }
    #endregion // Public 属性

    #region Private 属性
    /// <summary>
    /// Lazily resolves the master's role object. Once cached, it is returned without repeating any
    /// of the scene checks below.
    /// </summary>
    protected GameObject FollowingObj
    {
        get
        {
            if (null == m_FollowThisObj)
            {
				// Returns null while the game is closed, so nothing gets cached during shutdown.
				if( WL.GameClosed ) return null;
				
				if ( WL.GameManager )
				{
					// Scene and loading state are checked only when a GameManager exists. Outside
					// a fully loaded game scene the getter returns null and MoveFollowNpc skips
					// the frame.
					if (WL.GameManager.CurrGameStatus.SceneStatus != E_GameScene.GameScene ||
						WL.GameManager.CurrGameStatus.LoadingStatus != E_LoadingStatus.Complete)
					{
						return null;
					}
				}

                if (MyMaster  && MyMaster.Role )
                {
                    m_FollowThisObj = MyMaster.Role.gameObject;
                    // Clearing the remembered point when the master's object is first cached makes
                    // MoveFollowNpc reseed from the master's current spot instead of a stale one.
                    ClearFollowPos();
                }
            }
            
            return m_FollowThisObj;
        }
    }
    #endregion // Private 属性

    #region Protected 函式
    protected override void OnEnable()
    {
        base.OnEnable();
        // Marks the entity kind each time the component is enabled, after the base setup.
        Hum_Kind = E_HumKind.FollowNpc;
    }

    protected override void OnDestroy()
    {
        m_cMaster = null;
        m_cBeRidingBy = null;
        // Equipment instances are deleted through gDeleteThings before the array reference is
        // dropped.
        g_Func.gDeleteThings(Equips);
        Equips = null;
        Skills = null;
        m_FollowThisObj = null;
        // Runs before the list is set to null, since ClearFollowPos skips a null list.
        ClearFollowPos();
        m_FollowTargetPos = null;
        // The show object is destroyed before base teardown.
        KillShowObj();
        base.OnDestroy();
    }
    #endregion // Protected 函式

    #region Private 函式
    private void ClearFollowPos()
    {
        // The null check covers the list after OnDestroy has dropped it.
        if (null != m_FollowTargetPos)
        {
            m_FollowTargetPos.Clear();
        }
    }
    #endregion // Private 函式

    #region Public 函式
    /// <summary>
    /// Npc初始化
    /// </summary>
    public void DoFNpcInit(byte byIdx, CBasePlayer cMaster, byte byFollowNpcNum)
    {
        MyMaster = cMaster;
        Index = byIdx;
        PosOrder = byFollowNpcNum;
        // Creates any missing TEquip as a ScriptableObject and reinitialises every slot with its
        // slot number. Calling DoFNpcInit again reuses the existing instances.
        for (int i = 0; i <= 6; i++)
        {
            if (null == Equips[i])
            {
                Equips[i] = ScriptableObject.CreateInstance<TEquip>();
            }
            Equips[i].DoEquipInit(i);
        }
        // Clear runs after the master, index and order are set, so those survive while stats,
        // skills and equipment are reset and ID drops to 0.
        Clear();
    }

    /// <summary>
    /// 清除FNpc数据
    /// </summary>
    private void Clear()
    {
        // ID resets to 0 and the name is written through base.Name, which skips the Name
        // override's UI refresh. Element, Job, Atk through Spd and the EAtkEx to EMDefEx bonuses
        // are left unchanged.
        ID = 0;
        base.Name = string.Empty;
        Lv = 0;
        Exp = 0;
        m_iMaxHP = 0;
        HP = 0;
        m_iMaxSP = 0;
        SP = 0;
        Int = 0;
        Stg = 0;
        Con = 0;
        Agi = 0;
        Wis = 0;
        Die = 0;
        Faith = 0;
        CanGrow = E_FollowNpcType.Follow;
        SkillPot = 0;

        for (int i = 0; i <= 3; i++)
        {
            Skills[i].Clear();
        }

        // Every Equips entry exists here because DoFNpcInit created them just before calling
        // Clear.
        for (int i = 0; i <= 6; i++)
        {
            Equips[i].Clear();
        }

        SublimeCount = 0;
        SportExp = 0;
        Degree = 0;
        PotentialEnergy = 0;
        ModelingID = 0;
        EMHpEx = 0;
        EMSpEx = 0;
        EquipSkillIDList.Clear();
    }

    private void CheckAndCreateShowObj()
    {
        // An existing show object is kept, so repeated calls from Visible or the update methods
        // create at most one.
        if (null != FNpcShow)
        {
            return;
        }
        
        if( WL.GameClosed ) return;

		// Another player's follower is not shown when gGameRuleFunc.CanShowThisPlayer rejects its
		// master. The local player's own follower, or an NPC with no master, skips this rule.
		if( MyMaster && MyMaster.ID != WL.InGamePlayer.ID && !gGameRuleFunc.CanShowThisPlayer( MyMaster ) )
		{
			return;
		}
		
        string strNospShowObjName = string.Format(C_FNpcObjNameFmt, MasterID, Index, ID);
        
        if (null == FNpcShow)
        {
            // Builds the show object from this NPC's index, ID and ModelingID on the current map,
            // named by the format above and labelled with Name.
            FNpcShow = CNpcAction.GetShowNpc(this, Index, ID, ModelingID, NowScene.CurrMap, true, strNospShowObjName, Name);
        }
        // A newly created object is placed at the master and starts its walk out.
        GoToMaster();
    }

    public void GoToMaster()
    {
        if (null != FNpcShow)
        {
            // Sets the walking speed and drops any running tween before repositioning.
            FNpcShow.MoveSpeed = 0.7f;
            FNpcShow.SprTweenPos = null;
            if (null != MyMaster)
            {
                // Map Y is negated when placed, the same convention WalkOutMaster and
                // WalkOutMasterBack use with SetPosition.
                SetMapXY(MyMaster.MapX, -MyMaster.MapY);
                // When the master is riding and this NPC's show object is the mount's show object,
                // it only gets the FinishDo2 walk-finished callback. Otherwise it walks out from
                // the master.
                if (MyMaster.isRiding &&
                    null != MyMaster.FHorse &&
                    null != MyMaster.FHorse.FNpcShow &&
                    MyMaster.FHorse.FNpcShow == FNpcShow )
                {
                    FNpcShow.SetOnWalkFinished(FNpcShow, "FinishDo2");
                }
                else
                {
                    WalkOutMasterBack();
                }
            }
            FNpcShow.FollowNpcCheckShow();

            // Reapplies slot 3 without the stat pop-up, so a freshly created object shows the
            // weapon picture.
            FitEquip_FNpc(Equips[3], false);
        }

        // Stand is the default pose. Otherwise the current pose is assigned to itself, which runs
        // the Pose_Kind setter again with the same value.
        if (Pose_Kind == E_Pose.None )
        {
            Pose_Kind = E_Pose.Stand;
        }
        else
        {
            Pose_Kind = Pose_Kind;
        }
        // Reattaches to a rider if one is set; OnSetRidingBy returns early when there is none or
        // no show object.
        OnSetRidingBy();
        // Drops queued master points so a relocated NPC does not replay old positions.
        FMoveList.Clear();
    }

    private void UpdateRecMasterXY()
    {
        if (MyMaster == null)
        {
            return;
        }
        if (WL.RealTimeNow < FNextRecTime)
        {
            return;
        }
        if (FNpcShow == null)
        {
            return;
        }
        // The timer advances only after every guard passes, so a sample happens as soon as a
        // master and a show object both exist.
        FNextRecTime = WL.RealTimeNow.AddMilliseconds(C_UpGetMasterPosInterval);
        TPoint Pt = new TPoint(MyMaster.MapX, MyMaster.MapY);
        // Consecutive duplicates are skipped: if the master stays at (10, 20) for several samples,
        // only one entry is queued.
        if (FMoveList.Count > 0)
        {
            TPoint oldPt = (TPoint)FMoveList[FMoveList.Count - 1];
            if (oldPt.x != Pt.x || oldPt.y != Pt.y)
            {
                FMoveList.Add(Pt);
            }
        }
        else
        {
            FMoveList.Add(Pt);
        }
    }

    public void DoUpdate()
    {
        MoveFollowNpc();
    }

    private void MoveFollowNpc()
    {
        // Uses the FollowingObj getter, which may resolve and cache the master's role and clear
        // the remembered point on this same call.
        if (null == FollowingObj)
        {
            return;
        }

		if( null == WL.GameManager )
		{
			return;
		}
		
		if( null == WL.GameManager.MapManage )
		{
			return;
		}

        if(WL.GameManager.CurrGameStatus.LoadingStatus != E_LoadingStatus.Complete)
        {
             return;
        }

        Vector3 v3WalkTargetPos = Vector3.zero;

        // Seeds the remembered point with the master's current local position on the first frame
        // or after a reset, so the first walk waits until the master moves away.
        if (m_FollowTargetPos.Count == 0)
        {
            m_FollowTargetPos.Add(FollowingObj.transform.localPosition);
        }

        Vector3 v3MyMasterPos = FollowingObj.transform.localPosition;
        Vector3 v3DestPos = m_FollowTargetPos[0];
        // Distance is measured in the XY plane only; z is zeroed on both points.
        v3MyMasterPos.z = 0;
        v3DestPos.z = 0;

        float fDist = Vector3.Distance(v3DestPos, v3MyMasterPos);

        // Threshold of 40 units: with the remembered point at (0, 0), a master at (30, 30) is
        // about 42.4 away and triggers a walk, while a master at (20, 30) is about 36.1 away and
        // does not.
        if (fDist <= 40f)
        {
            return;
        }

        // The walk goes to the old remembered point, not to the master's current spot. The
        // remembered point then moves to the master's current position, so the NPC trails one step
        // behind.
        v3MyMasterPos = m_FollowTargetPos[0];
        m_FollowTargetPos[0] = FollowingObj.transform.localPosition;

        // The int casts truncate toward zero, so 35.8 becomes 35 and -2.6 becomes -2.
        // TransformVector then applies the map's rotation and scale but not its translation.
        v3WalkTargetPos = WL.GameManager.MapManage.transform.TransformVector(new Vector3((float)(int)v3MyMasterPos.x,(float)(int)v3MyMasterPos.y,(float)(int)v3MyMasterPos.z ));

        FollowTargetWalkTo(v3WalkTargetPos);
    }

    public void ClearFollowTargetPos()
    {
        // Emptying the list makes the next MoveFollowNpc reseed from the master's current
        // position.
        m_FollowTargetPos.Clear();
    }

    private void WalkTo(Vector3 v3TargetPos)
    {
        // The walk pose is set even when there is no show object to move.
        Pose_Kind = E_Pose.Walk;
        if (null != FNpcShow)
        {
            FNpcShow.WalkTo(v3TargetPos);
        }
    }

    private void FollowTargetWalkTo(Vector3 v3TargetPos)
    {
        // Same as WalkTo, but drives the show object's follow-specific walk, which MoveFollowNpc
        // uses.
        Pose_Kind = E_Pose.Walk;	
        if( FNpcShow )
        {
            FNpcShow.FollowTargetWalkTo( v3TargetPos );
		}			
    }

	
	
    private void UpdateWalkToTargetList()
    {
        if (WL.RealTimeNow < FNextWalkTime)
        {
            return;
        }
        // The timer advances before the empty check, so a tick with nothing queued still waits
        // another 700 ms.
        FNextWalkTime = WL.RealTimeNow.AddMilliseconds(C_UpWalkNewPosInterval);
        if (FMoveList.Count <= 0)
        {
            return;
        }
        // Takes the oldest point from the front. It is removed even when the show object or its
        // parent is missing.
        TPoint ptDest = (TPoint)FMoveList[0];
        FMoveList.RemoveAt(0);
        if (FNpcShow == null || FNpcShow.transform.parent == null)
        {
            return;
        }
        // Compares the show object's local position with the dequeued point, allowing 3 units on
        // each axis.
        if (Mathf.Abs(FNpcShow.transform.localPosition.x - ptDest.x) <= 3)
        {
            if (Mathf.Abs(FNpcShow.transform.localPosition.y - ptDest.y) <= 3)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Per-frame tick for the local player's follower. It recreates the show object if the NPC
    /// should be visible, refreshes its visibility, then drains one queued master point before
    /// sampling a new one.
    /// </summary>
    public void DoUpdate_MainPlayer()
    {
        if (Visible && null == FNpcShow )
        {
            CheckAndCreateShowObj();
        }
        
        if (null != FNpcShow)
        {
            FNpcShow.FollowNpcCheckShow();
        }
        UpdateWalkToTargetList();
        UpdateRecMasterXY();
    }

    /// <summary>
    /// Same sequence for another player's follower, except visibility is checked against the given
    /// screen rectangle through DoCheckShow.
    /// </summary>
    public void DoUpdate_OtherPlayer(Rect rScreenAvailable)
    {
        if (FNpcShow == null && Visible)
        {
            CheckAndCreateShowObj();
        }
        if (FNpcShow != null)
        {
            FNpcShow.DoCheckShow(rScreenAvailable, false);
        }
        UpdateWalkToTargetList();
        UpdateRecMasterXY();
    }

    /// <summary>
    /// 用屬性點計算最大hp sp
    /// </summary>
    public void CalcMaxHpSp()
    {
        // True level combines Lv and Degree. Con with EMHpEx gives max HP, and Wis with EMSpEx
        // gives max SP. Convert.ToUInt16 throws OverflowException for results outside 0 to 65535.
        int wTruelv = gGameRuleFunc.CalcTrueLv(Lv, Degree);
        MaxHp = Convert.ToUInt16(gGameRuleFunc.CalcMaxHp(wTruelv, Con, EMHpEx, 0, 0));
        MaxSp = Convert.ToUInt16(gGameRuleFunc.CalcMaxSp(wTruelv, Wis, EMSpEx, 0, 0));
    }

	
    /// <summary>
    /// 獲取FnpcAttr的值
    /// </summary>
    public int GetAttr( E_AttrKind Attr_Kind)
    {
        // b becomes 1 when Element matches the stat's element bonus, and fAddRate becomes 0.1 for
        // the job that favours the stat.
        int num = 0;
        byte b = 0;
        float fAddRate = 0;
        // Formula weights come from the current formula data. Each combat stat uses four weights:
        // base attribute, true level, equipment bonus, and element bonus times true level.
        COneFormulaData cFormulaData = DataMgrs.FormulaData.Current;
        int r;
        switch (Attr_Kind)
        {
        case E_AttrKind.MaxHp:
            num = MaxHp;
            break;
        case E_AttrKind.MaxSp:
            num = MaxSp;
            break;
        case E_AttrKind.Element:
            num = Element;
            break;
        case E_AttrKind.Hp:
            num = HP;
            break;
        case E_AttrKind.Sp:
            num = SP;
            break;
        case E_AttrKind.Int:
            num = Int;
            break;
        case E_AttrKind.Wis:
            num = Wis;
            break;
        case E_AttrKind.Str:
            num = Stg;
            break;
        case E_AttrKind.Con:
            num = Con;
            break;
        case E_AttrKind.Agi:
            num = Agi;
            break;
        case E_AttrKind.Lv:
            num = Lv;
            break;
        case E_AttrKind.Exp:
            num = Exp;
            break;
        case E_AttrKind.Atk:
            // For Atk, only an Element value of 3 sets b; MAtk tests the same value.
            if (Element == 3)
            {
                b = 1;
            }
            if (Job == E_CareerType.Asn)
            {
                fAddRate = 0.1f;
            }
            // This recursive call hits the plain TrueLv case, so it ends after one level.
            r = GetAttr(E_AttrKind.TrueLv);   
            // Example with weights 2, 1, 1 and 0.5, Stg 50, true level 40, EAtkEx 10 and b 1:
            // round(100 + 40 + 10 + 20) = 170.
            num = Mathf.RoundToInt((float)cFormulaData.aW1 * Stg + (float)cFormulaData.aW2 * r + (float)cFormulaData.aW3 * EAtkEx + (float)cFormulaData.aW4 * b * r);
            // The job bonus leaves out the equipment term and is rounded separately. In the
            // example above it adds round(0.1 × 160) = 16, for an Atk of 186.
            num += Mathf.RoundToInt(fAddRate * ((float)cFormulaData.aW1 * Stg + (float)cFormulaData.aW2 * r + (float)cFormulaData.aW4 * b * r));
            break;
        case E_AttrKind.Def:
            // Def follows the Atk pattern with Element 1, Con and weights aW5 to aW8. MAtk, MDef
            // and Spd repeat it with their own element, attribute and weights.
            if (Element == 1)
            {
                b = 1;
            }
            if (Job == E_CareerType.Samurai)
            {
                fAddRate = 0.1f;
            }
            r = GetAttr(E_AttrKind.TrueLv);
            num = Mathf.RoundToInt((float)cFormulaData.aW5 * Con + (float)cFormulaData.aW6 * r + (float)cFormulaData.aW7 * EDefEx + (float)cFormulaData.aW8 * b * r);
            num += Mathf.RoundToInt(fAddRate * ((float)cFormulaData.aW5 * Con + (float)cFormulaData.aW6 * r + (float)cFormulaData.aW8 * b * r));
            break;
        case E_AttrKind.MAtk:
            if (Element == 3)
            {
                b = 1;
            }
            if (Job == E_CareerType.Sage)
            {
                fAddRate = 0.1f;
            }
            r = GetAttr(E_AttrKind.TrueLv);
            num = Mathf.RoundToInt((float)cFormulaData.aW9 * Int + (float)cFormulaData.aW10 * r + (float)cFormulaData.aW11 * EMAtkEx + (float)cFormulaData.aW12 * b * r);
            num += Mathf.RoundToInt(fAddRate * ((float)cFormulaData.aW9 * Int + (float)cFormulaData.aW10 * r + (float)cFormulaData.aW12 * b * r));
            break;
        case E_AttrKind.MDef:
            if (Element == 1)
            {
                b = 1;
            }
            if (Job == E_CareerType.Clergyman)
            {
                fAddRate = 0.1f;
            }
            r = GetAttr(E_AttrKind.TrueLv);
            num = Mathf.RoundToInt((float)cFormulaData.aW13 * Wis + (float)cFormulaData.aW14 * r + (float)cFormulaData.aW15 * EMDefEx + (float)cFormulaData.aW16 * b * r);
            num += Mathf.RoundToInt(fAddRate * ((float)cFormulaData.aW13 * Wis + (float)cFormulaData.aW14 * r + (float)cFormulaData.aW16 * b * r));
            break;
        case E_AttrKind.Spd:
            if (Element == 4)
            {
                b = 1;
            }
            // Knight and Prophet share the Spd bonus.
            if (new ArrayList { E_CareerType.Knight, E_CareerType.Prophet }.Contains(Job))
            {
                fAddRate = 0.1f;
            }
            r = GetAttr(E_AttrKind.TrueLv);
            num = Mathf.RoundToInt((float)cFormulaData.aW17 * Agi + (float)cFormulaData.aW18 * r + (float)cFormulaData.aW19 * ESpdEx + (float)cFormulaData.aW20 * b * r);
            num += Mathf.RoundToInt(fAddRate * ((float)cFormulaData.aW17 * Agi + (float)cFormulaData.aW18 * r + (float)cFormulaData.aW20 * b * r));
            break;
        case E_AttrKind.Degree:
            num = Degree;
            break;
        case E_AttrKind.TrueLv:
            num = gGameRuleFunc.CalcTrueLv(Lv, Degree);
            break;
        case E_AttrKind.Job:
            num = (byte)Job; break;
        // Kinds not listed here, such as Faith or Skill, read as 0.
        default:
            num = 0;
            break;
        }
        // Derived combat stats are floored at 0, so a large negative bonus that drives Atk to -15
        // returns 0. Plain stats such as Exp are returned as stored.
        if (new ArrayList { E_AttrKind.Atk, E_AttrKind.Def, E_AttrKind.MAtk, E_AttrKind.MDef, E_AttrKind.Spd }.Contains(Attr_Kind) && num < 0)
        {
            num = 0;
        }
        return num;
    }

    /// <summary>
    /// 設置FnpcAttr的值
    /// </summary>
	public void SetAttr(E_AttrKind Attr_Kind, int Num, int iAttrParam = 0 )
	{
        // Any exception inside is logged through WL.DebugLog and swallowed. Assignments already
        // made by the call stay, and the group form refresh at the end is skipped.
        try
        {
            // True level is read before the switch. The Wis, EMHp and EMSp cases use this value
            // from before the change, while the Lv case recomputes it after setting the new level.
            int iTrueLv = GetAttr(E_AttrKind.TrueLv);
            // This local Index shadows the Index property inside the method.
            byte Index = 0;
		
            switch (Attr_Kind)
            {
            case E_AttrKind.MaxHp:
                // Lowering MaxHp clamps HP down to it; raising it leaves HP unchanged.
                MaxHp = Num;
                if (HP > MaxHp)
                {
                    HP = MaxHp;
                }
                break;
            case E_AttrKind.MaxSp:
                // The ushort cast wraps values outside 0 to 65535 before the int setter stores
                // them, so 70000 becomes 4464.
                MaxSp =(ushort) Num;
                if (SP > MaxSp)
                {
                    SP = MaxSp;
                }
                break;
            case E_AttrKind.Element:
                Element = (byte)Num;
                break;
            case E_AttrKind.Hp:
                // Clamps into 0..MaxHp: with MaxHp 500, -20 stores 0 and 620 stores 500.
                if (Num < 0) Num = 0;
                if (Num > MaxHp) Num = MaxHp;
                HP = Num;
                // Main form bars are refreshed only when this NPC's ID matches the local player's
                // ID, or the ID of the player's out-fighting NPC.
                if (CMainForm.Instance != null)
                {
                    if (ID == WL.InGamePlayer.ID)
                    {
                        CMainForm.Instance.RefreshHpBar();
                    }
                    if (WL.InGamePlayer.GoFightNpc != null && ID == WL.InGamePlayer.GoFightNpc.ID)
                    {
                        CMainForm.Instance.RefreshFNpcHpBar();
                    }
                }
                // Resets AutoPlay.IsSendEat after every HP change; the Sp case does the same.
                AutoPlay.IsSendEat = false;

                break;
            case E_AttrKind.Sp:
                if (Num < 0) Num = 0;
                if (Num > MaxSp ) Num = MaxSp;
                SP = Num;
                if (CMainForm.Instance != null)
                {
                    if (ID == WL.InGamePlayer.ID)
                    {
                        CMainForm.Instance.RefreshSpBar();
                    }
                    if (WL.InGamePlayer.GoFightNpc != null && ID == WL.InGamePlayer.GoFightNpc.ID)
                    {
                        CMainForm.Instance.RefreshFNpcSpBar();
                    }
                }
                AutoPlay.IsSendEat = false;
                break;
            case E_AttrKind.Int:
                Int =(ushort) Num;
                break;
            case E_AttrKind.Wis:
                Wis =(ushort) Num;
                // A Wis change recomputes MaxSp at once without clamping SP. A Con change leaves
                // MaxHp as it is until CalcMaxHpSp or a later Lv or EMHp update.
                MaxSp = gGameRuleFunc.CalcMaxSp(iTrueLv, Wis, EMSpEx, 0, 0);
                break;
            case E_AttrKind.Str:
                Stg =(ushort) Num;
                break;
            case E_AttrKind.Con:
                Con = (ushort)Num;
                break;
            case E_AttrKind.Agi:
                Agi = (ushort)Num;
                break;
            case E_AttrKind.Lv:
                byte OldLv = Lv;
                // The byte cast wraps levels above 255.
                Lv = (byte)Num;
                iTrueLv = GetAttr(E_AttrKind.TrueLv);
                // Both maxima are rebuilt from the new true level; HP and SP are not clamped here.
                MaxHp = gGameRuleFunc.CalcMaxHp(iTrueLv, Con, EMHpEx, 0, 0);
                MaxSp = gGameRuleFunc.CalcMaxSp(iTrueLv, Wis, EMSpEx, 0, 0);
                //FNpcAttr用屬性點計算最大hp sp
                if (CMainForm.Instance != null)
                {
                    if (ID == WL.InGamePlayer.ID)
                    {
                        CMainForm.Instance.RefreshAllPlayerInfo();
                    }
                    if (WL.InGamePlayer.GoFightNpc != null && ID == WL.InGamePlayer.GoFightNpc.ID)
                    {
                        CMainForm.Instance.RefreshFNpcInfo();
                        // When the level rises on the local player's out-fighting NPC, its
                        // SportExp resets to 0.
                        if (Lv > OldLv && WL.InGamePlayer.GoFightNpc != null)
                        {
                            WL.InGamePlayer.GoFightNpc.SportExp = 0;
                        }
                    }
                }
                break;
            case E_AttrKind.Exp:
                // Experience is stored as given, with no clamp.
                Exp = Num;
                if (ID == WL.InGamePlayer.ID)
                {
                    CMainForm.Instance.RefreshExpBar();
                }
                if (WL.InGamePlayer.GoFightNpc != null && CMainForm.Instance != null && ID == WL.InGamePlayer.GoFightNpc.ID)
                {
                    CMainForm.Instance.RefreshFNpcExp();
                }
                break;
            case E_AttrKind.Faith:
                // Outside combat, a change of Faith shows a short message with the difference, so
                // 60 to 55 reports a drop of 5. In combat it updates silently.
                if (!WL.IsFighting)
                {
                    if (Faith > Num)
                    {
                        UIHandle.AC_shortMsgForm.showMsg(Name + " 友好度 下降 " + (Faith - Num), 1f);
                    }
                    else if (Faith < Num)
                    {
                        UIHandle.AC_shortMsgForm.showMsg(Name + " 友好度 上升 " + (Num - Faith), 1f);
                    }
                }
                Faith = (byte)Num;
                break;
            case E_AttrKind.EAtk:
                EAtkEx = Num;
                break;
            case E_AttrKind.EDef:
                EDefEx = Num;
                break;
            case E_AttrKind.EMAtk:
                EMAtkEx = Num;
                break;
            case E_AttrKind.ESpd:
                ESpdEx = Num;
                break;
            case E_AttrKind.EMHp:
                EMHpEx = Num;
                MaxHp = gGameRuleFunc.CalcMaxHp(iTrueLv, Con, EMHpEx, 0, 0);
                break;
            case E_AttrKind.EMSp:
                EMSpEx = Num;
                MaxSp = gGameRuleFunc.CalcMaxSp(iTrueLv, Wis, EMSpEx, 0, 0);
                break;
            case E_AttrKind.EMDef:
                EMDefEx = Num;
                break;
            case E_AttrKind.Skill:
                // For this kind, iAttrParam is the skill ID and Num the new level. FindNpcSkill
                // maps the skill ID to this NPC's slot in Skills.
                COneSkillData cData = DataMgrs.SkillData.FindOne((ushort)iAttrParam); 
                Index = DataMgrs.NpcData.FindNpcSkill(ID, iAttrParam);
                int iOldSkillLv = Skills[Index].Lv;
                Skills[Index].SetLv(Num);
                // Only an increase notifies. From level 0 it announces a learned skill, otherwise
                // the new level, and in both cases plays the sound effect.
                if (Skills[Index].Lv > iOldSkillLv)
                {
                    if (iOldSkillLv == 0)
                    {
                        UIHandle.AC_shortMsgForm.showMsg("学会技能: " + cData.Name, 3);
                    }
                    else
                    {
                        UIHandle.AC_shortMsgForm.showMsg("技能[ " + cData.Name + " ]等级上升为: " + Skills[Index].Lv, 3);
                    }
                    WL.PlaySEB("wav0150");
                }
                break;
            case E_AttrKind.SkillExp:
                Index = DataMgrs.NpcData.FindNpcSkill(ID, iAttrParam);
                // Slot 0 is skipped for skill experience; GetSkillLv likewise treats slot 0 as not
                // found.
                if (Index > 0)
                {
                    Skills[Index].SetExp(Num, false);
                }
                break;
            case E_AttrKind.Atk:
                Atk = (ushort)Num;
                break;
            case E_AttrKind.Def:
                Def = (ushort)Num;
                break;
            case E_AttrKind.MAtk:
                MAtk = (ushort)Num;
                break;
            case E_AttrKind.MDef:
                MDef = (ushort)Num;
                break;
            case E_AttrKind.Spd:
                Spd = (ushort)Num;
                break;
            case E_AttrKind.Degree:
                Degree = (byte)Num;
                break;
            case E_AttrKind.Job:
                // Narrowed to byte before the enum cast, so only the low eight bits of Num count.
                Job = (E_CareerType)(byte)Num;
                break;
		    
            }


            // After any change, a player's follower refreshes the group form's NPC panel.
            if (MyMaster != null && MyMaster.Hum_Kind == E_HumKind.Player)
            {
                if (UIHandle.UI_GroupForm != null)
                {
                    UIHandle.UI_GroupForm.RefreshNpcAbout();
                }
            }
        }
        catch (Exception ex)
        {
          WL.DebugLog.AddErrLog( this, ex);
        }
    }

	
    /// <summary>
    /// 穿雙FNPC的裝備
    /// </summary>
    public void FitEquip_FNpc(CBaseThing cBaseThing, bool bShowAtt = true)
    {
        // Null is ignored. Otherwise every field of the item is forwarded to the overload that
        // takes them one by one.
        if (null == cBaseThing)
        {
            return;
        }
        FitEquip_FNpc(cBaseThing.ID, cBaseThing.Damage, cBaseThing.Element, cBaseThing.ElementValue,
                      cBaseThing.MagicSparId, cBaseThing.AvailTime, cBaseThing.BeatLv, cBaseThing.Differ, cBaseThing.Modeling,
                      cBaseThing.SaddleBeatLv, cBaseThing.EnhanceLv,bShowAtt);
    }

    /// <summary>
    /// 穿雙FNPC的裝備
    /// </summary>
    public void FitEquip_FNpc(ushort wItemID, byte byDamage = 0, byte byElm = 0, byte byElmValue = 0, ushort wMagicSparId = 0, double dAvailTime = 0,
                              byte byBeatLv = 0, byte byDiffer = 0, ushort wModeling = 0, byte bySaddleBeatLv = 0, ushort wEnhanceLv = 0, bool bShowAtt = true)
    {
        
        // The slot index is the item's FitType from item data, so placement follows the data
        // rather than the caller.
        COneItemData cItemInfo = DataMgrs.ItemData.GetOneItem(wItemID);
        byte byEquipIdx = cItemInfo.FitType;
        // ID comes from the item data record and the other fields from the arguments. The slot's
        // previous values are overwritten.
        Equips[byEquipIdx].ID = cItemInfo.ID;
        Equips[byEquipIdx].Damage = byDamage;
        Equips[byEquipIdx].Element = byElm;
        Equips[byEquipIdx].ElementValue = byElmValue;
        Equips[byEquipIdx].MagicSparId = wMagicSparId;
        Equips[byEquipIdx].AvailTime = dAvailTime;
        Equips[byEquipIdx].BeatLv = byBeatLv;
        Equips[byEquipIdx].Differ = byDiffer;
        Equips[byEquipIdx].Modeling = wModeling;
        Equips[byEquipIdx].SaddleBeatLv = bySaddleBeatLv;
        Equips[byEquipIdx].EnhanceLv = wEnhanceLv;

        #region 更新界面
        if (MyMaster != null && MyMaster.Hum_Kind == E_HumKind.Player)
        {
            if (UIHandle.UI_GroupForm != null)
            {
                UIHandle.UI_GroupForm.RefreshNpcAbout();
            }
        }

        #endregion

        #region 穿上以后的处理
        // Only an item in slot 3 changes the show object's look. The picture uses the Modeling
        // override when it is non-zero, otherwise the item ID.
        if (null != FNpcShow && byEquipIdx == 3)
        {
            ushort sEquipID = 0;
            ushort sPic = 0;
            if (Equips[byEquipIdx].Modeling == 0)
            {
                sEquipID = Equips[3].ID;
            }
            else if (Equips[byEquipIdx].Modeling > 0)
            {
                sEquipID = Equips[3].Modeling;
            }
            // Picture and colour are looked up by NPC ID, ModelingID and the chosen equip ID. An
            // item whose SpareInt1 is non-zero drops the colour.
            sPic = DataMgrs.ItemData.GetFNpcEquipPic((ushort)ID, ModelingID, sEquipID);
            string strColor = DataMgrs.ItemData.GetFNpcEquipColor(sEquipID, (ushort)ID, ModelingID);
            if (DataMgrs.ItemData.GetOneItem(sEquipID).SpareInt1 != 0)
            {
                strColor = string.Empty;
            }
            FNpcShow.NpcWeaponShowStatus(true);
            FNpcShow.UpdateFNPCInfo(ID, ModelingID, sPic, strColor);

            // Weapon tint resets to white. An entry in ChangeItemColorData, keyed by the worn item
            // ID (not the Modeling ID) and the picture, then overrides it.
            FNpcShow.SetDefaultWeaponColor(Color.white);
            if (DataMgrs.ChangeItemColorData.DataMap.ContainsKey(wItemID)
                && DataMgrs.ChangeItemColorData.DataMap[wItemID].ContainsKey(sPic))
            {
                FNpcShow.SetDefaultWeaponColor(DataMgrs.ChangeItemColorData.DataMap[wItemID][sPic]);
            }

        }

        // A skill-granting item records its slot once. If the slot is already listed, the method
        // returns without refreshing the skill form.
        if (cItemInfo.SkillLink > 0)
        {
            for (int i = 0; i < EquipSkillIDList.Count; i++)
            {
                if(EquipSkillIDList[i] == byEquipIdx)
                {
                    return;
                }
            }
            
            EquipSkillIDList.Add(byEquipIdx);
            UIHandle.UI_SkillForm.UpdateUIShowingInfo();
        }
        #endregion
    }

	/// <summary>
    /// 穿戴宠物装备
	/// </summary>
    public void AddEquipSkill(int iFitType)
    {
        // Registers the slot of an item already sitting in slot iFitType, the same way the end of
        // FitEquip_FNpc does, and refreshes the skill form on a new entry.
        COneItemData cItemInfo = DataMgrs.ItemData.GetOneItem(Equips[iFitType].ID);
        if (cItemInfo.SkillLink > 0)
        {
            for (int i = 0 ; i < EquipSkillIDList.Count; ++i )
            {
                if (EquipSkillIDList[i] == iFitType)
                {
                    return;
                }
            }

            EquipSkillIDList.Add(iFitType);
            UIHandle.UI_SkillForm.UpdateUIShowingInfo();
        }
    }

    /// <summary>
    /// 摘掉FNPC的裝備
    /// </summary>
    public void UnFitEquip_FNpc(byte byEquIdx, ushort wEquipID)
    {
        // Slot 0 and slots above 6 are refused, so only slots 1 to 6 can be cleared here.
        if (byEquIdx <= 0 || byEquIdx > 6)
        {
            return;
        }

        Equips[byEquIdx].Clear();

        //清除显示的宠物武器
        byte byFitType = DataMgrs.ItemData.GetFitType(wEquipID);
        if (byFitType == 3 )
        {			
			if( null != FNpcShow )
			{
            	FNpcShow.NpcWeaponShowStatus(false);
			}
		}

        #region 解除技能关联
        COneItemData cItemInfo = DataMgrs.ItemData.GetOneItem(wEquipID);
        if (cItemInfo.SkillLink > 0)
        {
            // Remove drops the first matching slot entry and does nothing if the slot was not
            // listed; the skill form is refreshed either way.
            EquipSkillIDList.Remove(byEquIdx );
            UIHandle.UI_SkillForm.UpdateUIShowingInfo();
        }
        #endregion
    }

    /// <summary>
    /// 判斷是否額外賦予的技能
    /// </summary>
    public bool HaveExtraSkill(ushort wSkillID)
    {
        COneItemData cItemInfo;
        // Walks the listed slots, skipping empty ones (null or ID 0), and matches each item's
        // SkillLink. For example, slot 3 holding an item with SkillLink 120 makes
        // HaveExtraSkill(120) true.
        for (int i = 0; i < EquipSkillIDList.Count; i++)
        {
            if (Equips[EquipSkillIDList[i]] == null)
            {
                continue;
            }
            if (Equips[EquipSkillIDList[i]].ID == 0)
            {
                continue;
            }
            cItemInfo = DataMgrs.ItemData.GetOneItem(Equips[EquipSkillIDList[i]].ID);
            if (cItemInfo.SkillLink == wSkillID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 返回主人
    /// </summary>
    public TPoint WalkBackToMaster()
    {
        // Without a master or a show object, it only hides the NPC and returns TPoint.zero.
        if (null == MyMaster || null == CurrentShowObj )
        {
            Visible = false;
            return TPoint.zero;
        }
        
        // The returned point is the show object's map position before the walk starts.
        TPoint Dest = new TPoint(CurrentShowObj.MapX, CurrentShowObj.MapY);

        // The tween is reset and given EndBackMasterWalk as its finish callback, then the walk
        // heads to the master's map point.
        CurrentShowObj.SprTweenPos = null;
        CurrentShowObj.SprTweenPos.SetOnFinished(EndBackMasterWalk);
        CurrentShowObj.SprTweenPos.worldSpace = true;
        CurrentShowObj.SprTweenPos.enabled = false;
        CurrentShowObj.WalkTo_MapPt(MyMaster.MapX, MyMaster.MapY);
		
        return Dest;
    }

    private  void  EndBackMasterWalk()
    {
        // A ridden NPC stays shown after the return walk; otherwise it is hidden.
        if (null != CurrRidingMaster)
        {
            return;
        }
        Visible = false;
    }

    /// <summary>
    /// 先到指定地点
    /// </summary>
    public 	void WalkOutMaster(TPoint ptDest)
    {
        if (null == MyMaster || null == CurrentShowObj )
        {
            return;
        }

        // Starts at the master's position with Y negated, whether or not a walk follows.
        CurrentShowObj.SetPosition((int)MyMaster.MapX, (int)(-MyMaster.MapY));
        // A destination with either coordinate at 0 counts as none, so the NPC stays at the
        // master; (0, 15) does not walk.
        if (ptDest.x != 0 && ptDest.y != 0)
        {
            CurrentShowObj.SprTweenPos = null;
            CurrentShowObj.SetOnWalkFinished(CurrentShowObj, "FinishDo2");
            CurrentShowObj.WalkTo_MapPt(ptDest.x, ptDest.y);

        }
        
    }

    /// <summary>
    /// 先走到主人身处, 再走回原地
    /// </summary>
	public void WalkOutMasterBack()
    {
		
        if(null == MyMaster)
        {
			return;
		}
		
		if( null == MyMaster.Role )
		{
			return;
		}
		
		if( null == CurrentShowObj )
		{
			return;
		}
		
        // The target is offset by +25 on both axes. A master at (100, 60) sends the NPC to (125,
        // 85) after placing it on the master.
        Vector2 v2Dest = new Vector2(MyMaster.MapX, MyMaster.MapY);        
        float fOffsetX = 25.0f;
        float fOffsetY = 25.0f;
        v2Dest.x += fOffsetX;
        v2Dest.y += fOffsetY;
		

        CurrentShowObj.SetPosition(MyMaster.MapX, -MyMaster.MapY);

        // The zero guard only skips the walk when an offset coordinate is exactly 0, which happens
        // when the master coordinate is -25.
        if (v2Dest.x != 0 && v2Dest.y != 0)
        {
            CurrentShowObj.SprTweenPos = null;
            CurrentShowObj.SetOnWalkFinished(CurrentShowObj, "FinishDo2");
            CurrentShowObj.WalkTo_MapPt(v2Dest.x, v2Dest.y);
        }


        // UseFurDepth resets to 0 after the walk starts.
        CurrentShowObj.UseFurDepth = 0;
    }

	/// <summary>
    /// 更改主人姿態以配合坐騎
	/// </summary>
    public void AdjRidingMasterPose(ushort wPosKind)
    {
        if (null == CurrRidingMaster)
        {
            return;
        }
        if(null == CurrRidingMaster.Role)
        {
            return;
        }
        // wPosKind is the mount's GRole. Listed values make the rider sit and every other value
        // makes them ride; both NowForcePose and the current pose are set.
        switch(wPosKind)
        {
        case 1307:
        case 1310:
        case 1311:
        case 1312:
        case 1316:
        case 1043:
        case 1046:
        case 1122:
        case 1128:
        case 1192:
        case 1210:
        case 1324:
        case 1342:
        case 1562:
        case 1657:
                CurrRidingMaster.Role.NowForcePose = E_Pose.Sit;
                CurrRidingMaster.Role.SetPose(E_Pose.Sit);
                break;
            default:
                CurrRidingMaster.Role.NowForcePose = E_Pose.Riding;
                CurrRidingMaster.Role.SetPose(E_Pose.Riding);
                break;
		}
    }

    /// <summary>
    /// 坐骑相应调整
    /// </summary>
    public void AdjRidingMasterHeight( COneNpcData cOneNpcData)
    {
        if (cOneNpcData.ID == 0)
        {
            return;
        }
        if (null == CurrRidingMaster)
        {
            return;
        }
        if (null == CurrRidingMaster.Role)
        {
            return;
        }


        // Removes the offsets applied last time, so repeated calls do not stack. The new offsets
        // are added back at the end.
        CurrRidingMaster.Role.ModifyHumShowOffset(-FNpcShow.FRidWidth, -FNpcShow.FRidHeight);

        // Riding height is body sprite y plus the mount's foot height minus 30, with foot height
        // doubled for VisibleKind 1. With body y 10 and foot height 40, VisibleKind 0 gives 20 and
        // VisibleKind 1 gives 60.
        switch (cOneNpcData.VisibleKind)
        {
        case 0:
            switch (cOneNpcData.SizeKind)
            {
            case 0:
                FNpcShow.FRidHeight = FNpcShow.BodySprite.transform.localPosition.y + FNpcShow.FeeLocalHeight + -30;
                break;
            case 1:
                FNpcShow.FRidHeight = FNpcShow.BodySprite.transform.localPosition.y + FNpcShow.FeeLocalHeight + -30;
                break;
            }
            break;
        case 1:
            switch (cOneNpcData.SizeKind)
            {
            case 0:
                FNpcShow.FRidHeight = FNpcShow.BodySprite.transform.localPosition.y + FNpcShow.FeeLocalHeight * 2 + -30;
                break;
            case 1:
                FNpcShow.FRidHeight = FNpcShow.BodySprite.transform.localPosition.y + FNpcShow.FeeLocalHeight * 2 + -30;
                break;
            }
            break;
        default:
            // Other values below 100 use a multiplier of 1 + VisibleKind / 100. VisibleKind of 100
            // or more, or a SizeKind other than 0 or 1, keep the previous FRidHeight.
            if (cOneNpcData.VisibleKind < 100)
            {
                switch (cOneNpcData.SizeKind)
                {
                case 0:
                    FNpcShow.FRidHeight = FNpcShow.BodySprite.transform.localPosition.y + FNpcShow.FeeLocalHeight * (1 + cOneNpcData.VisibleKind / 100) + -30;
                    break;
                case 1:
                    FNpcShow.FRidHeight = FNpcShow.BodySprite.transform.localPosition.y + FNpcShow.FeeLocalHeight * (1 + cOneNpcData.VisibleKind / 100) + -30;
                    break;
                }
            }
            break;
        }

        // The hard-coded per-mount offset from GetAdjXY depends on the rider's sex, direction and
        // forced pose, so AdjRidingMasterPose must run first.
        Vector2 v2NpcAdjPos = GetAdjXY(cOneNpcData.GRole, CurrRidingMaster.Sex, CurrRidingMaster.Role.Direction, CurrRidingMaster.Role.NowForcePose);

        //根据频道还有人物适应的坐骑位置来判断
        //从PositionAdjustment表加载0频道的人物坐骑适应位置
        Vector2 v2NpcModifyPos = Vector2.zero;
        if (DataMgrs.RidePetSettingDataMgr != null)
        {
            //判断人物是否在移动
            E_Pose ePosKind = E_Pose.Stand;
            if(CurrRidingMaster.Role.IsWalking)
            {
                ePosKind = E_Pose.Walk;
            }
            // The table offset uses first argument 1, the rider's direction plus 1, and Walk while
            // the rider is walking, Stand otherwise.
            v2NpcModifyPos = DataMgrs.RidePetSettingDataMgr.GetModifyPos(1, cOneNpcData.GRole, CurrRidingMaster.Sex, (byte)(CurrRidingMaster.Role.Direction+1), ePosKind );
        }
		
        v2NpcAdjPos += v2NpcModifyPos;
        
        // A zero total clears the width and the flag. Otherwise x becomes the width and y is
        // subtracted from the height, so height 20 with offset (6, 8) gives width 6 and height 12.
        if (v2NpcAdjPos.x == 0 && v2NpcAdjPos.y == 0)
        {
            FNpcShow.FRidWidth = 0;
            bIsAdjPosHourse = false;
        }
        else
        {
            FNpcShow.FRidWidth = v2NpcAdjPos.x;
            FNpcShow.FRidHeight = FNpcShow.FRidHeight + -v2NpcAdjPos.y;
            bIsAdjPosHourse = true;
        }
        CurrRidingMaster.Role.ModifyHumShowOffset(FNpcShow.FRidWidth, FNpcShow.FRidHeight);

    }

    private void OnSetRidingBy()
    {
        if (null == CurrRidingMaster || null == CurrRidingMaster.Role || null == FNpcShow)
        {
            return;
        }
        
        // The rider's walk start and end callbacks now drive the mount's HorseStartWalk and
        // HorseStopWalk animations.
        CurrRidingMaster.Role.OnStartWalkDo = FNpcShow.HorseStartWalk;
        CurrRidingMaster.Role.OnEndWalkDo = FNpcShow.HorseStopWalk;

        // Reparented under the rider's role at the local origin with unit scale, so the mount
        // moves with the rider; its name label is hidden.
        FNpcShow.transform.parent = CurrRidingMaster.Role.transform;
        FNpcShow.transform.localPosition = Vector3.zero;
        FNpcShow.transform.localScale = Vector3.one;
        
        FNpcShow.SetNameShow(false);

        COneNpcData cData = DataMgrs.NpcData.FindOne(ModelingID);

        // Without NPC data for ModelingID, the reparenting stays but no pose or height adjustment
        // happens.
        if (cData.ID == 0)
        {
            return;
        }

        // Pose is set before height because AdjRidingMasterHeight passes NowForcePose into
        // GetAdjXY.
        AdjRidingMasterPose(cData.GRole);
        CurrRidingMaster.Role.SetWeaponActive();
        AdjRidingMasterHeight(cData);
        // The mount takes the rider's facing, stops updating its own depth, and the rider's shadow
        // is hidden while mounted.
        FNpcShow.Direction = CurrRidingMaster.Role.Direction;
        FNpcShow.bUpdateDepth = false;

        CurrRidingMaster.Role.SetShadowActive(false);
    }


    private void BeforeDisRidingBy()
    {
        if (null == CurrRidingMaster || null == CurrRidingMaster.Role || null == FNpcShow )
        {
            return;
        }

        // Subtracts the offsets added in AdjRidingMasterHeight and releases the forced pose and
        // hidden shadow. The show object stays parented where it was.
        bIsAdjPosHourse = false;

        CurrRidingMaster.Role.ModifyHumShowOffset(-FNpcShow.FRidWidth, -FNpcShow.FRidHeight);

        CurrRidingMaster.Role.NowForcePose = E_Pose.None;

        CurrRidingMaster.Role.SetShadowActive(true);
    }

    /// <summary>
    /// 獲取Npc的座標
    /// </summary>
    public Vector2 GetFNpcPos()
    {
        Vector2 v2Point = Vector2.zero;
        if (null == FNpcShow)
        {
            return v2Point;
        }
        // This is the local position, which is relative to the rider's role while the NPC is
        // mounted.
        v2Point = new Vector2(FNpcShow.transform.localPosition.x, FNpcShow.transform.localPosition.y);
        return v2Point;
    }

    /// <summary>
    /// 修改随动npc、剑气门角色的透明度
    /// </summary>
    public void DoChangeVisible(bool bVisible)
    {
        if (FNpcShow == null)
        {
            return;
        }

        //uipanel 用于评率渲染 修改parent会带来重新批处理渲染 导致巨大开销
        float alpha = 1f;
        UIPanel cUI = Game.Utility.g_Func.GetComponent<UIPanel>(FNpcShow.gameObject);
        if (cUI == null)
        {
            return;
        }
        // Visibility here changes alpha only, 1 or 0 on the show object's UIPanel; the object
        // stays active, and nothing changes without a panel.
        if (bVisible == false)
        {
            alpha = 0;
        }
        cUI.alpha = alpha;
    }

    /// <summary>
    /// 穿脱装备时弹出提示
    /// </summary>
	public void ShowFitEquipInfo( UInt16 uItemId,E_EquipState State = 0)
	{
        string strName = string.Empty;
        string strEquipState = string.Empty;

        rAttr Attr = new rAttr();

        //装备
        COneItemData cItemInfo = DataMgrs.ItemData.GetOneItem(uItemId);

        // None shows nothing. Any state besides Equip and TakeOff leaves the state text empty.
        switch (State)
		{
            case E_EquipState.None :
                return;
            case E_EquipState.Equip :
                strEquipState = "已装备";
                break;
            case E_EquipState.TakeOff :
                strEquipState = "已卸下";
                break;
		}

        //拼合属性附加文本
        if (cItemInfo.FitType > 0)
        {
            strName = "[ " + cItemInfo.Name + " ] " + strEquipState;
            //差值
            Attr.EMAtkEx = EMAtkEx - WL.GameManager.HumManage.TempAttr.EMAtkEx;
            Attr.EMDefEx = EMDefEx - WL.GameManager.HumManage.TempAttr.EMDefEx;
            Attr.EAtkEx = EAtkEx - WL.GameManager.HumManage.TempAttr.EAtkEx;
            Attr.EDefEx = EDefEx - WL.GameManager.HumManage.TempAttr.EDefEx;
            Attr.ESpdEx = ESpdEx - WL.GameManager.HumManage.TempAttr.ESpdEx;
            Attr.EMHpEx = EMHpEx - WL.GameManager.HumManage.TempAttr.EMHpEx; 
            Attr.EMSpEx = EMSpEx - WL.GameManager.HumManage.TempAttr.EMSpEx;
            
            #region 数值变化时弹出提示
            if (Attr.EAtkEx > 0)
            {
                strName = strName + "\n" + "攻击力上升 " + Attr.EAtkEx;
            }
            else if (Attr.EAtkEx < 0)
            {
                strName = strName + "\n" + "攻击力下降 " + Mathf.Abs(Attr.EAtkEx); 
            }
            if (Attr.EDefEx > 0)
            {
                strName = strName + "\n" + "防御力上升 " + Attr.EDefEx; 
            }
            else if (Attr.EDefEx < 0)
            {
                strName = strName + "\n" + "防御力下降 " + Mathf.Abs(Attr.EDefEx); 
            }
            if (Attr.ESpdEx > 0)
            {
                strName = strName + "\n" + "灵巧上升 " + Attr.ESpdEx; 
            }
            else if (Attr.ESpdEx < 0)
            {
                strName = strName + "\n" + "灵巧下降 " + Mathf.Abs(Attr.ESpdEx); 
            }
            if (Attr.EMAtkEx > 0)
            {
                strName = strName + "\n" + "魔法攻击力上升 " + Attr.EMAtkEx;
            }
            else if (Attr.EMAtkEx < 0)
            {
                strName = strName + "\n" + "魔法攻击力下降 " + Mathf.Abs(Attr.EMAtkEx);
            }
            if (Attr.EMDefEx > 0)
            {
                strName = strName + "\n" + "魔法防御力上升 " + Attr.EMDefEx;
            }
            else if (Attr.EMDefEx < 0)
            {
                strName = strName + "\n" + "魔法防御力下降 " + Mathf.Abs(Attr.EMDefEx);
            }
            if (Attr.EMHpEx > 0)
            {
                strName = strName + "\n" + "最大Hp 上升" + Attr.EMHpEx; 
            }
            else if (Attr.EMHpEx < 0)
            {
                strName = strName + "\n" + "最大Hp 下降" + Mathf.Abs(Attr.EMHpEx); 
            }
            if (Attr.EMSpEx > 0)
            {
                strName = strName + "\n" + "最大Sp 上升" + Attr.EMSpEx; 
            }
            else if (Attr.EMSpEx < 0)
            {
                strName = strName + "\n" + "最大Sp 下降" + Mathf.Abs(Attr.EMSpEx); 
            }
            #endregion
        }
        else
        {
            // Items with FitType 0 return without a message.
            return;
        }

        UIHandle.AC_shortMsgForm.showMsg(strName, 3f);
    }

    #region 获取技能等级
    /// <summary>
    /// 获取技能等级 包括额外技能
    /// </summary>
    public byte GetSkillLv(ushort wSkillID)
    {
        // Slot 0 from FindNpcSkill is read as not found and gives level 0.
        byte Index = DataMgrs.NpcData.FindNpcSkill(ID, wSkillID);
        if (Index == 0)
        {
            return 0;
        }
        return Skills[Index].Lv;
    }
    #endregion

    #region 某些特定坐骑在某一方向的修改坐标 调整长得奇形怪状的坐骑与主人的位置
    /// <summary>
    /// 修改宠物与人物间的坐标
    /// </summary>
    private Vector2 GetAdjXY(ushort wKind, byte bySex, byte byRj, E_Pose ePosKind)
    {
        Vector2 v2Pos = Vector2.zero;

        //人物朝向是从0开始的，需要+1使其与坐骑朝向匹配
        byte byDir = (byte)(byRj + 1);

        // Each listed mount kind reads per-sex, per-direction offsets from gRidePetConst arrays
        // indexed [bySex, byDir]. Other kinds fall back to the RidePetSettingDataMgr table, and
        // stay zero if that manager is null.
        switch (wKind)
        {
        case 1022://大蛇
            v2Pos.x = gRidePetConst.Pet_SnakeX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_SnakeY[bySex, byDir];
            break;
        case 1023://大黄蜂
            v2Pos.x = gRidePetConst.Pet_BeeX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_BeeY[bySex, byDir];
            break;
        case 1024://野麽菇
            v2Pos.x = gRidePetConst.Pet_MushroomX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_MushroomY[bySex, byDir];
            break;
        case 1025://土地公
            v2Pos.x = gRidePetConst.Pet_EarthWormX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_EarthWormY[bySex, byDir];
            break;
        case 1026://小鸡
            v2Pos.x = gRidePetConst.Pet_ChikenX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_ChikenY[bySex, byDir];
            break;
        case 1028://大便
            v2Pos.x = gRidePetConst.Pet_ShitX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_ShitY[bySex, byDir];
            break;
        case 1030://咖啡狗
            v2Pos.x = gRidePetConst.Pet_Dog1X[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_Dog1Y[bySex, byDir];
            break;
        case 1032://自闭猪
            v2Pos.x = gRidePetConst.Pet_MtPigX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_MtPigY[bySex, byDir];
            break;
        case 1033://小花猫
            v2Pos.x = gRidePetConst.Pet_Cat1X[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_Cat1Y[bySex, byDir];
            break;
        case 1034://圆岗岗
            v2Pos.x = gRidePetConst.Pet_Dog2X[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_Dog2Y[bySex, byDir];
            break;
        case 1035://小白猫
            v2Pos.x = gRidePetConst.Pet_Cat2X[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_Cat2Y[bySex, byDir];
            break;
        case 1042://变色龙
            v2Pos.x = gRidePetConst.Pet_AnoleX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_AnoleY[bySex, byDir];
            break;
        case 1043://哈米虫
            v2Pos.x = gRidePetConst.Pet_ScorpionX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_ScorpionY[bySex, byDir];
            break;
        case 1044://树妖
            v2Pos.x = gRidePetConst.Pet_RattanX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_RattanY[bySex, byDir];
            break;
        case 1045://月牙蜗
            v2Pos.x = gRidePetConst.Pet_ConchX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_ConchY[bySex, byDir];
            break;
        case 1046://海圣星
            v2Pos.x = gRidePetConst.Pet_SeaStarX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_SeaStarY[bySex, byDir];
            break;
        case 1047://螃蟹
            v2Pos.x = gRidePetConst.Pet_CrabX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_CrabY[bySex, byDir];
            break;
        case 1048://吸花妖
            v2Pos.x = gRidePetConst.Pet_EatFlowerX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_EatFlowerY[bySex, byDir];
            break;
        case 1049://蜘蛛
            v2Pos.x = gRidePetConst.Pet_SpiderX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_SpiderY[bySex, byDir];
            break;
        case 1054://呆骆驼
            v2Pos.x = gRidePetConst.Pet_DeadX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_DeadY[bySex, byDir];
            break;
        case 1055://小骆驼
            v2Pos.x = gRidePetConst.Pet_GhostX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_GhostY[bySex, byDir];
            break;
        case 1064://绿青蛙
            v2Pos.x = gRidePetConst.Pet_FrogX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_FrogY[bySex, byDir];
            break;
        case 1082://布丁狗
            v2Pos.x = gRidePetConst.Pet_RabitX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_RabitY[bySex, byDir];
            break;
        case 1087://牛奶猪
            v2Pos.x = gRidePetConst.Pet_SquirrelX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_SquirrelY[bySex, byDir];
            break;
        case 1090://巧克力狗
            v2Pos.x = gRidePetConst.Pet_BeerX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_BeerY[bySex, byDir];
            break;
        case 1094://哈米鱼
            v2Pos.x = gRidePetConst.Pet_HumFishX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_HumFishY[bySex, byDir];
            break;
        case 1103://金丝猴
            v2Pos.x = gRidePetConst.Pet_MonkeyX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_MonkeyY[bySex, byDir];
            break;
        case 1107://小羊
            v2Pos.x = gRidePetConst.Pet_SheepX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_SheepY[bySex, byDir];
            break;
        case 1108://小牛
            v2Pos.x = gRidePetConst.Pet_CowX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_CowY[bySex, byDir];
            break;
        case 1109://蓝蜻蜓
            v2Pos.x = gRidePetConst.Pet_DragonflyX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_DragonflyY[bySex, byDir];
            break;
        case 1110://九尾狼
            v2Pos.x = gRidePetConst.Pet_WolfX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_WolfY[bySex, byDir];
            break;
        case 1112://兽人
            v2Pos.x = gRidePetConst.Pet_OrkX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_OrkY[bySex, byDir];
            break;
        case 1119://胖石头
            v2Pos.x = gRidePetConst.Pet_RockX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_RockY[bySex, byDir];
            break;
        case 1122://石头人
            v2Pos.x = gRidePetConst.Pet_MoraiX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_MoraiY[bySex, byDir];
            break;
        case 1123://旋涡星
            v2Pos.x = gRidePetConst.Pet_SnailX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_SnailY[bySex, byDir];
            break;
        case 1128://瘦石头
            v2Pos.x = gRidePetConst.Pet_PillarX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_PillarY[bySex, byDir];
            break;
        case 1133://蚁虫
            v2Pos.x = gRidePetConst.Pet_AntX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_AntY[bySex, byDir];
            break;
        case 1139://水精灵
            v2Pos.x = gRidePetConst.Pet_WaterMotherX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_WaterMotherY[bySex, byDir];
            break;
        case 1140://白狐
            v2Pos.x = gRidePetConst.Pet_FoxX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_FoxY[bySex, byDir];
            break;
        case 1146://秃鹰
            v2Pos.x = gRidePetConst.Pet_VultureX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_VultureY[bySex, byDir];
            break;
        case 1149://大海龟
            v2Pos.x = gRidePetConst.Pet_BeetleX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_BeetleY[bySex, byDir];
            break;
        case 1153://小霸王龙
            v2Pos.x = gRidePetConst.Pet_DinosaurX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_DinosaurY[bySex, byDir];
            break;
        case 1164://月兔
            v2Pos.x = gRidePetConst.Pet_MoonRabitX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_MoonRabitY[bySex, byDir];
            break;
        case 1166://超级机器人
            v2Pos.x = gRidePetConst.Pet_ETX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_ETY[bySex, byDir];
            break;
        case 1167://雪虎
            v2Pos.x = gRidePetConst.Pet_TigerX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_TigerY[bySex, byDir];
            break;
        case 1171://火箭人
            v2Pos.x = gRidePetConst.Pet_RocketManX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_RocketManY[bySex, byDir];
            break;
        case 1172://高岭土人
            v2Pos.x = gRidePetConst.Pet_KaolinX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_KaolinY[bySex, byDir];
            break;
        case 1176://绿小猪
            v2Pos.x = gRidePetConst.Pet_PigX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_PigY[bySex, byDir];
            break;
        case 1177://竹子熊猫
            v2Pos.x = gRidePetConst.Pet_PandaX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_PandaY[bySex, byDir];
            break;
        case 1178://仙王霸
            v2Pos.x = gRidePetConst.Pet_RexX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_RexY[bySex, byDir];
            break;
        case 1181://暴力鼠
            v2Pos.x = gRidePetConst.Pet_ViolentX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_ViolentY[bySex, byDir];
            break;
        case 1185://中国龙
            v2Pos.x = gRidePetConst.Pet_DragonX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_DragonY[bySex, byDir];
            break;
        case 1187://小金字塔
            v2Pos.x = gRidePetConst.Pet_TriangleX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_TriangleY[bySex, byDir];
            break;
        case 1031://长脚步仙
            v2Pos.x = gRidePetConst.Pet_TreeX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_TreeY[bySex, byDir];
            break;
        case 1056://剑气门弟子
            v2Pos.x = gRidePetConst.Pet_MayaFighterX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_MayaFighterY[bySex, byDir];
            break;
        case 1073://魔法门弟子
            v2Pos.x = gRidePetConst.Pet_MagicerX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_MagicerY[bySex, byDir];
            break;
        case 1000://无影杰克
            v2Pos.x = gRidePetConst.Pet_MayaOldX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_MayaOldY[bySex, byDir];
            break;
        case 1189://大小佛塔
            v2Pos.x = gRidePetConst.Pet_KabaX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_KabaY[bySex, byDir];
            break;
        case 1190://圣洁猩猩
            v2Pos.x = gRidePetConst.Pet_OrangutanX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_OrangutanY[bySex, byDir];
            break;
        case 1192://蓝晶怪兽
            v2Pos.x = gRidePetConst.Pet_PterodactylX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_PterodactylY[bySex, byDir];
            break;
        case 1322://日本狐狸
            v2Pos.x = gRidePetConst.Pet_ErucaX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_ErucaY[bySex, byDir];
            break;
        case 1325://石镇兽
            v2Pos.x = gRidePetConst.Pet_WildHorseX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_WildHorseY[bySex, byDir];
            break;
        case 1342://沙漠狮王
            v2Pos.x = gRidePetConst.Pet_HumLionX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_HumLionY[bySex, byDir];
            break;
        case 1310://礁河马
            v2Pos.x = gRidePetConst.Pet_RriverHorseX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_RriverHorseY[bySex, byDir];
            break;
        case 1312://不丹牛
            v2Pos.x = gRidePetConst.Pet_SeladangX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_SeladangY[bySex, byDir];
            break;
        case 1311://维京猛犸
            v2Pos.x = gRidePetConst.Pet_MammothX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_MammothY[bySex, byDir];
            break;
        case 1315://黑山羊
            v2Pos.x = gRidePetConst.Pet_RearHorseX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_RearHorseY[bySex, byDir];
            break;
        case 1313://草原雄狮
            v2Pos.x = gRidePetConst.Pet_LionX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_LionY[bySex, byDir];
            break;
        case 1318://野驴
            v2Pos.x = gRidePetConst.Pet_NativeWulaX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_NativeWulaY[bySex, byDir];
            break;
        case 1307://大象
            v2Pos.x = gRidePetConst.Pet_ElephantX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_ElephantY[bySex, byDir];
            break;
        case 1309://牛妖
            v2Pos.x = gRidePetConst.Pet_CattleManX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_CattleManY[bySex, byDir];
            break;
        case 1317://吸血蝙蝠
            v2Pos.x = gRidePetConst.Pet_BatX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_BatY[bySex, byDir];
            break;
        case 1316://凯门鳄鱼
            v2Pos.x = gRidePetConst.Pet_CrocodileX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_CrocodileY[bySex, byDir];
            break;
        case 1210://钢伽马
            v2Pos.x = gRidePetConst.Pet_StegosaurX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_StegosaurY[bySex, byDir];
            break;
        case 1324://沙漠海龟
            v2Pos.x = gRidePetConst.Pet_SeaTurtleX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_SeaTurtleY[bySex, byDir];
            break;
        case 1442://狂暴犀牛
            v2Pos.x = gRidePetConst.Pet_RhinoX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_RhinoY[bySex, byDir];
            break;
        case 1447://珍稀蝴蝶
            v2Pos.x = gRidePetConst.Pet_ButterflyX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_ButterflyY[bySex, byDir];
            break;
        case 1448://沙漠禽鸟
            v2Pos.x = gRidePetConst.Pet_TroopsX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_TroopsY[bySex, byDir];
            break;
        case 1454://斑马兽兽
            v2Pos.x = gRidePetConst.Pet_ZebraX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_ZebraY[bySex, byDir];
            break;
        case 1456://格里芬狮鹫
            v2Pos.x = gRidePetConst.Pet_GriffonX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_GriffonY[bySex, byDir];
            break;
        case 1457://喜鹊
            v2Pos.x = gRidePetConst.Pet_CraneX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_CraneY[bySex, byDir];
            break;
        case 1481://野牛
            v2Pos.x = gRidePetConst.Pet_BuffaloX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_BuffaloY[bySex, byDir];
            break;
        case 1562://冰滑板虫
            v2Pos.x = gRidePetConst.Pet_SkateX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_SkateY[bySex, byDir];
            break;
        case 1563://灯笼鱼
            v2Pos.x = gRidePetConst.Pet_LanternfishX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_LanternfishY[bySex, byDir];
            break;
        case 1567://水系魔灵
            v2Pos.x = gRidePetConst.Pet_WaterSpriteX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_WaterSpriteY[bySex, byDir];
            break;
        case 1568://水系魔灵
            v2Pos.x = gRidePetConst.Pet_HammerheadX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_HammerheadY[bySex, byDir];
            break;
        case 1569://鲨鱼
            v2Pos.x = gRidePetConst.Pet_SharkX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_SharkY[bySex, byDir];
            break;
        case 1572://沙漠驼鸟
            v2Pos.x = gRidePetConst.Pet_CamelX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_CamelY[bySex, byDir];
            break;
        case 1573://苍鹰
            v2Pos.x = gRidePetConst.Pet_HawkX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_HawkY[bySex, byDir];
            break;
        case 1575://鹦鹉
            v2Pos.x = gRidePetConst.Pet_ParrotX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_ParrotY[bySex, byDir];
            break;
        case 1577://玉藻前
            v2Pos.x = gRidePetConst.Pet_TamamoX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_TamamoY[bySex, byDir];
            break;
        case 1578://彩虹独角兽
            v2Pos.x = gRidePetConst.Pet_UnicornX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_UnicornY[bySex, byDir];
            break;
        case 1579://黑豹
            v2Pos.x = gRidePetConst.Pet_LeopardX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_LeopardY[bySex, byDir];
            break;
        case 1587://冥界神兽
            v2Pos.x = gRidePetConst.Pet_CerberusX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_CerberusY[bySex, byDir];
            break;
        case 1588://猫头鹰
            v2Pos.x = gRidePetConst.Pet_HooterX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_HooterY[bySex, byDir];
            break;
        case 1589://海狮
            v2Pos.x = gRidePetConst.Pet_SealionX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_SealionY[bySex, byDir];
            break;
        case 1590://麒麟
            v2Pos.x = gRidePetConst.Pet_KylinX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_KylinY[bySex, byDir];
            break;
        case 1656://喷气机
            v2Pos.x = gRidePetConst.Pet_SheduX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_SheduY[bySex, byDir];
            break;
        case 1657://三叶虫
            v2Pos.x = gRidePetConst.Pet_TrilobiteX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_TrilobiteY[bySex, byDir];
            break;
        case 1658://暴龙兽
            v2Pos.x = gRidePetConst.Pet_FlyHorseX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_FlyHorseY[bySex, byDir];
            break;
        case 1659://伊图皮拉拉
            v2Pos.x = gRidePetConst.Pet_IpupiaraX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_IpupiaraY[bySex, byDir];
            break;
        case 1660://大海龟龙
            v2Pos.x = gRidePetConst.Pet_DraTurtleX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_DraTurtleY[bySex, byDir];
            break;
        case 1661://白虎
            v2Pos.x = gRidePetConst.Pet_WhiteTigerX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_WhiteTigerY[bySex, byDir];
            break;
        case 1662://沙虫
            v2Pos.x = gRidePetConst.Pet_SandWormX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_SandWormY[bySex, byDir];
            break;
        case 1663://幽灵怪兽
            v2Pos.x = gRidePetConst.Pet_GhostCaptionX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_GhostCaptionY[bySex, byDir];
            break;
        case 1664://穿山甲
            v2Pos.x = gRidePetConst.Pet_ScalyAnteaterX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_ScalyAnteaterY[bySex, byDir];
            break;
        case 1665://陆地人
            v2Pos.x = gRidePetConst.Pet_LandBindX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_LandBindY[bySex, byDir];
            break;
        case 1666://海豚
            v2Pos.x = gRidePetConst.Pet_DolphinX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_DolphinY[bySex, byDir];
            break;
        case 1668://可爱企鹅
            v2Pos.x = gRidePetConst.Pet_CuteyX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_CuteyY[bySex, byDir];
            break;
        case 1669://红海滩蜥蜴
            v2Pos.x = gRidePetConst.Pet_agamaX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_agamaY[bySex, byDir];
            break;
        case 1670://百鸟之王
            v2Pos.x = gRidePetConst.Pet_FengHuangX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_FengHuangY[bySex, byDir];
            break;
        case 1671://三眼红蜥
            v2Pos.x = gRidePetConst.Pet_DanYanX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_DanYanY[bySex, byDir];
            break;
        case 1672://黑背水鸭
            v2Pos.x = gRidePetConst.Pet_DuckX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_DuckY[bySex, byDir];
            break;
        case 1673://小鸭嘴兽
            v2Pos.x = gRidePetConst.Pet_DuckbillX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_DuckbillY[bySex, byDir];
            break;
        case 1674://双头花蜥
            v2Pos.x = gRidePetConst.Pet_amphisbaenaX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_amphisbaenaY[bySex, byDir];
            break;
        case 1760://北境战驹
            v2Pos.x = gRidePetConst.Pet_FighterHorseX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_FighterHorseY[bySex, byDir];
            break;
        case 1761://火焰鬼
            v2Pos.x = gRidePetConst.Pet_FireEvilX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_FireEvilY[bySex, byDir];
            break;
        case 1764://祖先龙
            v2Pos.x = gRidePetConst.Pet_AncestorsDragonX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_AncestorsDragonY[bySex, byDir];
            break;
        case 1777://盔甲虎
            v2Pos.x = gRidePetConst.Pet_ArmorTigerX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_ArmorTigerY[bySex, byDir];
            break;
        case 1197://子哈马甘
            v2Pos.x = gRidePetConst.Pet_DraganX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_DraganY[bySex, byDir];
            break;
        case 1586://八岐大蛇
            v2Pos.x = gRidePetConst.Pet_orochiX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_orochiY[bySex, byDir];
            break;
        case 1346:
            v2Pos.x = gRidePetConst.Pet_EvilScorpionX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_EvilScorpionY[bySex, byDir];
            break;
        case 1314://雪地雄鹿
            v2Pos.x = gRidePetConst.Pet_GoldhornX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_GoldhornY[bySex, byDir];
            break;
        case 1453://哥鲁达
            v2Pos.x = gRidePetConst.Pet_GeLuDaX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_GeLuDaY[bySex, byDir];
            break;
        case 1450://印第安
            v2Pos.x = gRidePetConst.Pet_IndianGodX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_IndianGodY[bySex, byDir];
            break;
        case 1809://孔雀
            v2Pos.x = gRidePetConst.Pet_PeacockX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_PeacockY[bySex, byDir];
            break;
        case 1812://无限境·艾芬尼护卫
            v2Pos.x = gRidePetConst.Pet_UnicornExX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_UnicornExY[bySex, byDir];
            break;
        case 1778://彩虹独角兽_盔甲
            v2Pos.x = gRidePetConst.Pet_UnicornArmorX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_UnicornArmorY[bySex, byDir];
            break;
        case 1774://地狱小鬼
            v2Pos.x = gRidePetConst.Pet_HellBoyX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_HellBoyY[bySex, byDir];
            break;
        case 1811://大狮子
            v2Pos.x = gRidePetConst.Pet_SilverLionX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_SilverLionY[bySex, byDir];
            break;
        case 1795://马鹿
            v2Pos.x = gRidePetConst.Pet_reindeerX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_reindeerY[bySex, byDir];
            break;
        case 1816://机械庞然
            v2Pos.x = gRidePetConst.Pet_mechanicalREXX[bySex, byDir];
            v2Pos.y = gRidePetConst.Pet_mechanicalREXY[bySex, byDir];
            break;
        default:
            #region 已经按客户端需求进行了调整
            //从PositionAdjustment表加载0频道的人物坐骑适应位置
            if (DataMgrs.RidePetSettingDataMgr != null)
            {
                // The table lookup passes 1 as its second argument, matching the first argument of
                // the GetModifyPos lookup in AdjRidingMasterHeight.
                v2Pos = DataMgrs.RidePetSettingDataMgr.GetRidePos(wKind, 1, bySex, byDir);
            }

            #endregion
            break;
        }
        return v2Pos;
    }
    #endregion

    #endregion // Public 函式
}
