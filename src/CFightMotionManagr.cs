/*
 * Drives a fight unit's on-screen movement for its main attack or hit motion and for a separate
 * status motion. SetMovePath turns the current motion's per-frame path data into positions around
 * a start point, mirrors them by side, and scales them to the target distance and the motion's
 * UseTime. The tween callbacks then re-enter MoveUpdate and UpdateStatusMove: these tween to each
 * point, wait its interval, advance the round action's frame counter and, after the last frame,
 * send the unit home and call FinishMotion. The status path only moves while no main path is set,
 * and FinishMotion resumes it. Init must run first, since every property reads the parent unit.
 */
using Game.Data;
using Game.Type;
using Game.Type.Role;
using Game.Utility;
using UnityEngine;
using static WL;

/// <summary>
/// The three iTween callbacks below are the only re-entry points that keep both state machines
/// stepping after a tween starts, updates or ends.
/// </summary>
public class CFightMotionManagr : MonoBehaviour, iTweenVector3ToInterface
{
	public CFightMotionManagr()
	{
	}

	public CFightUnit Parent
	{
		get
		{
			return this.m_ParentUnit;
		}
	}

	private COnceAttackMng RoundAction
	{
		get
		{
			return this.m_ParentUnit.RoundAction;
		}
	}

	/// <summary>
	/// Per-frame arrays of this motion (MotionPath, MotionInterval, MotionSpeed) are read from
	/// index 1 up to MotionTotalPic.
	/// </summary>
	private CH_TMotionInfo_RunTime CurrentMotion
	{
		get
		{
			return this.m_ParentUnit.CurrentMotion;
		}
	}

	public void Init(CFightUnit parent)
	{
		this.m_ParentUnit = parent;
	}

	/// <summary>
	/// Builds m_MovePath for the current motion and resets the dwell timer. It returns early,
	/// leaving any previous path in place, when the motion has no path data. It also sets the
	/// ratios later used by FirstMotion and MoveUpdate, and picks the opening pose.
	/// </summary>
	public void SetMovePath(int iAdjX, int iAdjY, CFightUnit target, bool bIsBeHit = false)
	{
		if (this.CurrentMotion.MotionPath == null)
		{
			return;
		}
		// The array is sized so that frame i lands at index i; index 0 stays Vector3.zero.
		this.m_MovePath = new Vector3[this.CurrentMotion.MotionTotalPic + 1];
		Vector3 startPos = this.Parent.StartPos;
		float offsetX = 0f;
		float offsetZ = 0f;
		// This applies to an acting unit whose skill has TargetKind 0 (other than 10015/10016) and
		// whose first path point is non-zero. Its path is pushed 570 along x and, when there is a
		// target, anchored at the target's start with z lowered by 1.
		if (!this.Parent.IsBeHit && this.Parent.CurrentSkill.TargetKind == 0 && this.Parent.CurrentSkillID != 10015 && this.Parent.CurrentSkillID != 10016 && (this.CurrentMotion.MotionPath[1].x != 0 || this.CurrentMotion.MotionPath[1].y != 0))
		{
			offsetX = 570f;
			if (target != null)
			{
				startPos = target.StartPos;
				offsetZ = -1f;
			}
		}
		if (target == null)
		{
			target = this.Parent;
		}
		bool isRightSide = target.FightPartyKind == E_FightPartyKind.Right;
		// Being hit or one of these skills flips the mirroring. For example, with path x 100,
		// offset 570 and start x 0, the left branch gives 470 and the right branch gives -470.
		// Path y is negated and added to the target's start y, so y 30 with target y 10 gives -20.
		if (bIsBeHit || this.Parent.CurrentSkillID == 60046 || this.Parent.CurrentSkillID == 60041 || this.Parent.CurrentSkillID == 10015 || this.Parent.CurrentSkillID == 10016)
		{
			isRightSide = !isRightSide;
		}
		for (int i = 1; i <= this.CurrentMotion.MotionTotalPic; i++)
		{
			if (isRightSide)
			{
				this.m_MovePath[i] = new Vector3((float)this.CurrentMotion.MotionPath[i].x - offsetX + startPos.x, (float)(-(float)this.CurrentMotion.MotionPath[i].y) + target.StartPos.y, startPos.z + offsetZ);
			}
			else
			{
				this.m_MovePath[i] = new Vector3(offsetX - (float)this.CurrentMotion.MotionPath[i].x + startPos.x, (float)(-(float)this.CurrentMotion.MotionPath[i].y) + target.StartPos.y, startPos.z + offsetZ);
			}
		}
		// A path starting at zero is relative to the unit itself. If its farthest point overshoots
		// the gap to the target, only x is compressed: a farthest point of 400 against a gap of
		// 300 gives ratio 0.75, so a point 400 out becomes 300.
		if (target != this.Parent && this.CurrentMotion.MotionPath[1].x == 0 && this.CurrentMotion.MotionPath[1].y == 0)
		{
			float maxDistance = 0f;
			for (int j = 1; j <= this.CurrentMotion.MotionTotalPic; j++)
			{
				if (maxDistance < Mathf.Abs(Vector3.Distance(this.Parent.StartPos, this.m_MovePath[j])))
				{
					maxDistance = Mathf.Abs(Vector3.Distance(this.Parent.StartPos, this.m_MovePath[j]));
				}
			}
			float ratio = 1f;
			if (maxDistance > Mathf.Abs(Vector3.Distance(this.Parent.StartPos, target.StartPos)))
			{
				ratio = Mathf.Abs(Vector3.Distance(this.Parent.StartPos, target.StartPos)) / maxDistance;
				this.RoundAction.DecreaseRatio = ratio;
				for (int k = 1; k <= this.CurrentMotion.MotionTotalPic; k++)
				{
					this.m_MovePath[k].x = (this.m_MovePath[k].x - startPos.x) * ratio + startPos.x;
				}
			}
		}
		// Adds a fixed 1500 to the summed frame intervals. If that exceeds a non-zero UseTime, the
		// waits are scaled down. For example, 500 + 1500 against a UseTime of 1000 gives 0.5,
		// which also multiplies RoundAction.DecreaseRatio.
		int totalInterval = 0;
		for (int l = 1; l <= this.CurrentMotion.MotionTotalPic; l++)
		{
			totalInterval += this.CurrentMotion.MotionInterval[l];
		}
		totalInterval += 1500;
		if (totalInterval > this.CurrentMotion.UseTime && this.CurrentMotion.UseTime != 0)
		{
			this.m_fWaitDecreaseRation = (float)this.CurrentMotion.UseTime / (float)totalInterval;
			this.RoundAction.DecreaseRatio *= this.m_fWaitDecreaseRation;
		}
		else
		{
			this.m_fWaitDecreaseRation = 1f;
		}
		// Holds the actual first-leg distance over the raw first path vector, which FirstMotion
		// uses to scale speed. A raw vector of (300,400) has length 500, so an actual leg of 250
		// gives 0.5. A zero raw vector gives 1.
		float pathLength = Vector3.Distance(Vector3.zero, new Vector3((float)this.CurrentMotion.MotionPath[1].x, (float)this.CurrentMotion.MotionPath[1].y, 0f));
		float moveLength = Vector3.Distance(this.Parent.StartPos, this.m_MovePath[1]);
		if (pathLength > 0f)
		{
			this.m_fFirstDecreaseRatio = moveLength / pathLength;
		}
		else
		{
			this.m_fFirstDecreaseRatio = 1f;
		}
		// Picks the roll poses unless the NPC's kind is outside 2–4, or the player's body-off NPC
		// kind is outside 3–4. Players with no body-off keep the roll poses. The FindOne results
		// are used without a null check.
		if (!bIsBeHit && this.Parent.CurrentSkillID != 60041 && this.Parent.CurrentSkillID != 60046 && this.Parent.CurrentSkillID != 60031 && this.Parent.CurrentSkillID != 60021)
		{
			bool isRollAttack = true;
			if (this.Parent.NPCID > 0)
			{
				COneNpcData npcData = DataMgrs.NpcData.FindOne(this.Parent.PetModelingID);
				byte kind = npcData.Kind;
				if (kind != 4 && kind != 2 && kind != 3)
				{
					isRollAttack = false;
				}
			}
			else
			{
				COneFighterInfo fighterInfo = GameManager.FightManage.GetFighterInfo(this.Parent.Col, this.Parent.Row);
				CBasePlayer player = (fighterInfo != null) ? GameManager.HumManage.FindPlayer(fighterInfo.PID) : null;
				if (player != null && player.BodyOffId > 0)
				{
					COneNpcData bodyOffNpc = DataMgrs.NpcData.FindOne(player.BodyOffId);
					byte bodyOffKind = bodyOffNpc.Kind;
					if (bodyOffKind != 4 && bodyOffKind != 3)
					{
						isRollAttack = false;
					}
				}
			}
			// FirstKind 1 marks a jump start, which also sets the pose step to 1.
			if (this.CurrentMotion.FirstKind == 1)
			{
				this.Parent.SetPose(isRollAttack ? E_Pose.SI_RunJump : E_Pose.C_JumpMove);
				this.Parent.SetPoseStep(1);
			}
			else
			{
				this.Parent.SetPose(isRollAttack ? E_Pose.M_Attack : E_Pose.A_RunAttack);
			}
		}
		this.m_fMotionIntervalTime = 0f;
	}

	/// <summary>
	/// Builds the status path from StatusMotion around the unit's own start, with both offsets
	/// zero, mirrored by the unit's own side. It starts tweening at once only if no main path is
	/// active; otherwise FinishMotion starts it later.
	/// </summary>
	public void SetStatusMove()
	{
		this.m_StatusMovePath = new Vector3[this.Parent.StatusMotion.MotionTotalPic + 1];
		Vector3 startPos = this.Parent.StartPos;
		float offsetX = 0f;
		float offsetZ = 0f;
		CFightUnit parent = this.Parent;
		bool isLeftSide = parent.FightPartyKind != E_FightPartyKind.Right;
		for (int i = 1; i <= this.Parent.StatusMotion.MotionTotalPic; i++)
		{
			if (isLeftSide)
			{
				this.m_StatusMovePath[i] = new Vector3((float)this.Parent.StatusMotion.MotionPath[i].x - offsetX + startPos.x, (float)(-(float)this.Parent.StatusMotion.MotionPath[i].y) + parent.StartPos.y, startPos.z + offsetZ);
			}
			else
			{
				this.m_StatusMovePath[i] = new Vector3(offsetX - (float)this.Parent.StatusMotion.MotionPath[i].x + startPos.x, (float)(-(float)this.Parent.StatusMotion.MotionPath[i].y) + parent.StartPos.y, startPos.z + offsetZ);
			}
		}
		this.m_fStatusMotionIntervalTime = 0f;
		if (this.m_MovePath == null)
		{
			this.StartStatusiTweenMove();
		}
	}

	/// <summary>
	/// Drops the status path and snaps the unit home, except during a counter-attack.
	/// </summary>
	public void CleatStatusMotion()
	{
		this.m_StatusMovePath = null;
		this.m_fStatusMotionIntervalTime = 0f;
		if (!this.Parent.IsCounterAtk)
		{
			base.gameObject.transform.localPosition = this.Parent.StartPos;
		}
	}

	/// <summary>
	/// Steps the main motion each time a tween callback fires. If the unit is not yet at the
	/// current frame's point, it waits for the tween. Once there, it dwells for the scaled interval
	/// and then advances the frame and tweens to the next point. After the last frame it returns
	/// home and finishes.
	/// </summary>
	public void MoveUpdate()
	{
		// A unit being hit only moves while the round action reports an active hit motion.
		if (this.Parent.IsBeHit && !this.RoundAction.IsActinbBeHit)
		{
			return;
		}
		if (this.m_MovePath != null)
		{
			if (this.Parent.FightRoleAct != null)
			{
				this.Parent.FightRoleAct.SetDepth();
			}
			if (this.RoundAction.CurrentMotionCount <= this.CurrentMotion.MotionTotalPic)
			{
				int interval = this.CurrentMotion.MotionInterval[(int)this.RoundAction.CurrentMotionCount];
				// Frame 1's arrival is driven by FirstMotion's arc. The m_bIsUsingMoveitween guard
				// stops repeated calls from restarting that arc.
				if (base.gameObject.transform.localPosition != this.m_MovePath[(int)this.RoundAction.CurrentMotionCount])
				{
					if (this.RoundAction.CurrentMotionCount == 1)
					{
						this.FirstMotion();
					}
					this.MoveCamera();
					return;
				}
				// The dwell time is the frame interval times m_fWaitDecreaseRation, counted in
				// DeltaTicks. On the first dwell tick the unit calls ChangeRJ(false), and frame 1
				// plays its sound.
				if ((float)interval * this.m_fWaitDecreaseRation >= this.m_fMotionIntervalTime)
				{
					if (this.m_fMotionIntervalTime == 0f)
					{
						this.Parent.ChangeRJ(false);
						if (this.RoundAction.CurrentMotionCount == 1)
						{
							this.RoundAction.PlaySound(this.RoundAction.CurrentMotionCount);
						}
					}
					// A zero-interval frame that repeats the previous point holds for three calls
					// before its timer advances. m_iTicketFlag counts the calls and resets on the
					// fourth.
					if (this.RoundAction.CurrentMotionCount < this.CurrentMotion.MotionTotalPic && this.m_MovePath[(int)this.RoundAction.CurrentMotionCount] == this.m_MovePath[this.RoundAction.CurrentMotionCount - 1] && interval == 0)
					{
						this.m_iTicketFlag++;
						if (this.m_iTicketFlag <= 3)
						{
							return;
						}
						this.m_iTicketFlag = 0;
					}
					this.m_fMotionIntervalTime += this.RoundAction.DeltaTicks;
					return;
				}
				this.RoundAction.AddMotionProgress();
				this.RoundAction.PlaySound(this.RoundAction.CurrentMotionCount);
				this.m_fMotionIntervalTime = 0f;
				// After the last frame, the unit takes a return pose if it is more than 1 unit
				// from home and the skill is not 60031/60021. Otherwise it goes to Prepare, but
				// only when no status motion is set.
				if (this.RoundAction.CurrentMotionCount > this.CurrentMotion.MotionTotalPic)
				{
					bool isRollAttack = true;
					if (this.Parent.NPCID > 0)
					{
						COneNpcData npcData = DataMgrs.NpcData.FindOne(this.Parent.PetModelingID);
						byte kind = npcData.Kind;
						if (kind != 4 && kind != 2 && kind != 3)
						{
							isRollAttack = false;
						}
					}
					else
					{
						COneFighterInfo fighterInfo = GameManager.FightManage.GetFighterInfo(this.Parent.Col, this.Parent.Row);
						if (fighterInfo != null)
						{
							CBasePlayer player = GameManager.HumManage.FindPlayer(fighterInfo.PID);
							if (player != null && player.BodyOffId > 0)
							{
								COneNpcData bodyOffNpc = DataMgrs.NpcData.FindOne(player.BodyOffId);
								byte bodyOffKind = bodyOffNpc.Kind;
								if (bodyOffKind != 4 && bodyOffKind != 3)
								{
									isRollAttack = false;
								}
							}
						}
					}
					float distance = Vector3.Distance(base.transform.localPosition, this.Parent.StartPos);
					if (this.Parent.CurrentSkillID != 60031 && this.Parent.CurrentSkillID != 60021 && distance > 1f)
					{
						if (this.CurrentMotion.LastKind == 1)
						{
							this.Parent.SetPose(isRollAttack ? E_Pose.SI_RunJump : E_Pose.C_JumpMove);
						}
						else
						{
							this.Parent.SetPose(isRollAttack ? E_Pose.M_Attack : E_Pose.A_RunAttack);
						}
					}
					else if (this.Parent.StatusMotionID == 0)
					{
						this.Parent.SetPose(E_Pose.Prepare);
					}
				}
				else if (this.RoundAction.CurrentMotionCount <= this.CurrentMotion.MotionTotalPic)
				{
					// The tween speed is MotionSpeed (200 when zero) times 4.375, divided by the
					// root's x scale. For example, 200 at root scale 2 gives 437.5.
					float scale = 1f / GameRootObj.transform.localScale.x;
					float speed = (float)this.CurrentMotion.MotionSpeed[(int)this.RoundAction.CurrentMotionCount];
					if (speed == 0f)
					{
						speed = 200f;
					}
					gGameRuleFunc.ValueToWithItween<Vector3>(base.gameObject.transform.localPosition, this.m_MovePath[(int)this.RoundAction.CurrentMotionCount], speed * 4.375f * scale, base.gameObject);
				}
			}
			else if (base.gameObject.transform.localPosition != this.Parent.StartPos && this.Parent.CurrentSkillID != 60041)
			{
				// With all frames done, the unit snaps home if it is within 20 units; otherwise it
				// arcs back through LastMotion. Reaching home leads to FinishMotion on a later
				// call.
				if (Vector3.Distance(base.gameObject.transform.localPosition, this.Parent.StartPos) < 20f)
				{
					base.gameObject.transform.localPosition = this.Parent.StartPos;
				}
				else
				{
					this.LastMotion();
					this.MoveCamera();
				}
			}
			else
			{
				this.FinishMotion();
			}
		}
		else if (this.Parent.IsBeHit)
		{
			this.FinishMotion();
		}
		else if (base.gameObject.transform.localPosition != this.Parent.StartPos)
		{
			// Without a main path, a displaced unit is snapped home unless the fight result has
			// been received; its HP is synced either way.
			if (!GameManager.FightManage.IsRevFightResult)
			{
				base.gameObject.transform.localPosition = this.Parent.StartPos;
			}
			this.Parent.SyncHP();
		}
	}

	/// <summary>
	/// Tweens toward the status point at StatusMotionProgress when it exists and differs from the
	/// current position. It sets m_bIsUsingMoveitween, so UpdateStatusMove stays idle until
	/// OniTweenComplete clears the flag.
	/// </summary>
	public void StartStatusiTweenMove()
	{
		if (this.m_StatusMovePath == null)
		{
			return;
		}
		if (this.m_StatusMovePath.Length <= (int)this.RoundAction.StatusMotionProgress)
		{
			return;
		}
		if (base.gameObject.transform.localPosition == this.m_StatusMovePath[(int)this.RoundAction.StatusMotionProgress])
		{
			return;
		}
		float scale = 1f / GameRootObj.transform.localScale.x;
		float speed = (float)this.Parent.StatusMotion.MotionSpeed[(int)this.RoundAction.StatusMotionProgress];
		if (speed == 0f)
		{
			speed = 200f;
		}
		this.m_bIsUsingMoveitween = true;
		gGameRuleFunc.ValueToWithItween<Vector3>(base.gameObject.transform.localPosition, this.m_StatusMovePath[(int)this.RoundAction.StatusMotionProgress], speed * 4.375f * scale, base.gameObject);
	}

	/// <summary>
	/// Runs only while no main path is set and no tween is flagged. The unit dwells the unscaled
	/// MotionInterval at each status point, calling ChangeRJ(true) when the dwell starts. It then
	/// advances and tweens to the next point if that point differs; otherwise it just clears the
	/// flag.
	/// </summary>
	public void UpdateStatusMove()
	{
		if (this.m_MovePath == null && this.m_StatusMovePath != null && this.RoundAction.StatusMotionProgress <= this.Parent.StatusMotion.MotionTotalPic && !this.m_bIsUsingMoveitween)
		{
			if (this.m_fStatusMotionIntervalTime <= (float)this.Parent.StatusMotion.MotionInterval[(int)this.RoundAction.StatusMotionProgress])
			{
				if (this.m_fStatusMotionIntervalTime == 0f)
				{
					this.Parent.ChangeRJ(true);
				}
				this.m_fStatusMotionIntervalTime += this.RoundAction.DeltaTicks;
				return;
			}
			this.RoundAction.AddStatusMotionProgress();
			this.m_fStatusMotionIntervalTime = 0f;
			if ((int)this.RoundAction.StatusMotionProgress < this.m_StatusMovePath.Length && base.gameObject.transform.localPosition != this.m_StatusMovePath[(int)this.RoundAction.StatusMotionProgress])
			{
				this.StartStatusiTweenMove();
			}
			else
			{
				this.m_bIsUsingMoveitween = false;
			}
		}
	}

	/// <summary>
	/// Clearing m_MovePath first stops MoveUpdate from stepping frames and lets the status path
	/// move. The pose is reset only when there is no status motion.
	/// </summary>
	public void FinishMotion()
	{
		this.m_MovePath = null;
		this.RoundAction.FinishMotion();
		if (this.m_StatusMovePath == null)
		{
			if (this.Parent.IsDef)
			{
				this.Parent.SetPose(E_Pose.Defend);
			}
			else if (!this.Parent.IsDead)
			{
				this.Parent.SetPose(E_Pose.Prepare);
			}
		}
		if (this.Parent.CurrentSkillID != 60041)
		{
			base.gameObject.transform.localPosition = this.Parent.StartPos;
		}
		if (this.m_StatusMovePath != null)
		{
			this.StartStatusiTweenMove();
		}
	}

	/// <summary>
	/// The camera is not moved for units being hit or for skills 60046/60041.
	/// </summary>
	private void MoveCamera()
	{
		if (!this.Parent.IsBeHit && this.Parent.CurrentSkillID != 60046 && this.Parent.CurrentSkillID != 60041 && CFightUI.Instance != null)
		{
			Vector3 focusPos = this.RoundAction.GetFocusPos();
			CFightUI.Instance.MoveCameraToTarget(focusPos);
		}
	}

	public void OniTweenStart()
	{
		this.MoveUpdate();
		this.UpdateStatusMove();
	}

	/// <summary>
	/// MoveUpdate runs while the tween flag is still set, so it cannot start a new arc in this
	/// call. UpdateStatusMove runs after the flag is cleared and can start the next status tween.
	/// </summary>
	public void OniTweenComplete()
	{
		this.MoveUpdate();
		this.m_bIsUsingMoveitween = false;
		this.UpdateStatusMove();
	}

	/// <summary>
	/// The tweened position is applied before stepping, so the position checks in MoveUpdate see
	/// it.
	/// </summary>
	public void OniTweenUpdate(Vector3 v3Parameter)
	{
		base.gameObject.transform.localPosition = v3Parameter;
		this.MoveUpdate();
		this.UpdateStatusMove();
	}

	/// <summary>
	/// Arcs from the start to the first path point through a midpoint raised by FirstJumpHeight×50
	/// when FirstKind is 1. For example, start (0,0), target (400,100) and height 2 give a midpoint
	/// of (200,150). The speed is 0.6 for a run or 0.8 for a jump, times 4.375, the inverse root
	/// scale, the first-leg ratio and the curve ratio. Completion calls OniTweenComplete.
	/// </summary>
	private void FirstMotion()
	{
		if (this.m_bIsUsingMoveitween)
		{
			return;
		}
		this.m_bIsUsingMoveitween = true;
		float speed;
		if (this.CurrentMotion.FirstKind == 0)
		{
			speed = 0.6f;
		}
		else
		{
			speed = 0.8f;
		}
		float jumpHeight = 0f;
		if (this.CurrentMotion.FirstKind == 1)
		{
			jumpHeight = (float)(this.CurrentMotion.FirstJumpHeight * 50);
		}
		Vector3 midPoint = new Vector3((this.Parent.StartPos.x + this.m_MovePath[1].x) / 2f, (this.Parent.StartPos.y + this.m_MovePath[1].y) / 2f + jumpHeight, this.m_MovePath[1].z);
		Vector3[] path = new Vector3[3];
		path[0] = this.Parent.StartPos;
		path[1] = midPoint;
		path[2] = this.m_MovePath[1];
		float curveRatio = gGameRuleFunc.GetiTweenCurveSpeedRationV3(path);
		float speedRatio = this.m_fFirstDecreaseRatio * curveRatio;
		// A root x scale of zero falls back to 1 here.
		float scale = 1f;
		if (GameRootObj.transform.localScale.x != 0f)
		{
			scale = 1f / GameRootObj.transform.localScale.x;
		}
		gGameRuleFunc.MovePathWithItween(path, speed * 4.375f * scale * speedRatio, string.Empty, string.Empty, "OniTweenComplete", base.gameObject);
		this.Parent.ShadowTargetPos = this.m_MovePath[1];
		this.Parent.FightRoleAct.ResetShadow();
	}

	/// <summary>
	/// Arcs from the current position back to the start, raised by LastJumpHeight×50 when LastKind
	/// is 1. On a run back (LastKind 0), skills 10009/10008 and hit units face toward home. Other
	/// skills, except 60046/60041, face right when Col is above 2.
	/// </summary>
	public void LastMotion()
	{
		if (this.m_bIsUsingMoveitween)
		{
			return;
		}
		this.m_bIsUsingMoveitween = true;
		float speed;
		if (this.CurrentMotion.LastKind == 0)
		{
			speed = 0.6f;
			if (this.Parent.CurrentSkillID == 10009 || this.Parent.CurrentSkillID == 10008 || this.Parent.IsBeHit)
			{
				this.Parent.FightRoleAct.FaceTurnRight(base.gameObject.transform.localPosition.x - this.Parent.StartPos.x < 0f);
			}
			else if (this.Parent.CurrentSkillID != 60046 && this.Parent.CurrentSkillID != 60041)
			{
				this.Parent.FightRoleAct.FaceTurnRight(this.Parent.Col > 2);
			}
		}
		else
		{
			speed = 0.8f;
		}
		float jumpHeight = 0f;
		if (this.CurrentMotion.LastKind == 1)
		{
			jumpHeight = (float)(this.CurrentMotion.LastJumpHeight * 50);
		}
		Vector3 midPoint = new Vector3((base.gameObject.transform.localPosition.x + this.Parent.StartPos.x) / 2f, (base.gameObject.transform.localPosition.y + this.Parent.StartPos.y) / 2f + jumpHeight, this.Parent.StartPos.z);
		Vector3[] path = new Vector3[3];
		path[0] = base.gameObject.transform.localPosition;
		path[1] = midPoint;
		path[2] = this.Parent.StartPos;
		float curveRatio = gGameRuleFunc.GetiTweenCurveSpeedRationV3(path);
		float scale = 1f / GameRootObj.transform.localScale.x;
		gGameRuleFunc.MovePathWithItween(path, speed * 4.375f * scale * curveRatio, string.Empty, string.Empty, "OniTweenComplete", base.gameObject);
		this.Parent.ShadowTargetPos = base.gameObject.transform.localPosition;
		this.Parent.FightRoleAct.ResetShadow();
	}

	/// <summary>
	/// Places the unit at (282,-150) and arcs it to its start at speed 0.4, with the midpoint
	/// raised by 75. For example, a start of (0,0) gives a midpoint of (141,0).
	/// </summary>
	public void JumpIn()
	{
		float speed = 0.4f;
		base.gameObject.transform.localPosition = new Vector3(282f, -150f, base.gameObject.transform.localPosition.z);
		Vector3 midPoint = new Vector3((base.gameObject.transform.localPosition.x + this.Parent.StartPos.x) / 2f, (base.gameObject.transform.localPosition.y + this.Parent.StartPos.y) / 2f + 75f, this.Parent.StartPos.z);
		Vector3[] path = new Vector3[3];
		path[0] = base.gameObject.transform.localPosition;
		path[1] = midPoint;
		path[2] = this.Parent.StartPos;
		float curveRatio = gGameRuleFunc.GetiTweenCurveSpeedRationV3(path);
		float scale = 1f / GameRootObj.transform.localScale.x;
		gGameRuleFunc.MovePathWithItween(path, speed * 4.375f * scale * curveRatio, string.Empty, string.Empty, "OniTweenComplete", base.gameObject);
	}

	private CFightUnit m_ParentUnit;

	private const float C_SpeedRate = 18f;

	private const float FirstRunSpeed = 0.6f;

	private const float FirstJumpSpeed = 0.8f;

	private Vector3 m_v3OriPos;

	/// <summary>
	/// Null means no main motion is running, which lets the status path move.
	/// </summary>
	private Vector3[] m_MovePath;

	private float m_fFirstDecreaseRatio = 1f;

	/// <summary>
	/// Scales every frame's dwell time so the total motion fits UseTime.
	/// </summary>
	private float m_fWaitDecreaseRation = 1f;

	private float m_fMotionIntervalTime;

	private Vector3[] m_StatusMovePath;

	private float m_fStatusMotionIntervalTime;

	private const float JumpInSpeed = 0.4f;

	private const float JumpInX = 282f;

	private const float JumpInY = -150f;

	private const float JumpInHeight = 75f;

	private const float C_MinMoveDistance = 20f;

	/// <summary>
	/// Set while a path tween started by this class is running, and cleared in OniTweenComplete.
	/// </summary>
	private bool m_bIsUsingMoveitween;

	/// <summary>
	/// Counts the calls spent holding on a repeated zero-interval frame.
	/// </summary>
	private int m_iTicketFlag;
}
