/*
 * Places a map NPC from a scene event record. It loads the NPC data, creates a named show object,
 * then sets position, facing, pose, speed, visibility and the motion path. Calls that arrive
 * without a show object are either dropped or, for pose and forced step, kept in pending fields.
 * GetSerMotion and GetSerForceStep hand those back and can clear them. Map coordinates are cached
 * here and mirrored to the show object, with Y stored negated there. OnHide and OnVisible switch
 * between untimed and timed show states and pass the wait time to the show object.
 */
namespace Game.Type.Role
{
    using System;
    using Game.Type.Events;
    using Game.Type;
    using Game.Utility;
    public class TMapNpc : TBaseNpc
    {
        /// <summary>
        /// Set by SetActPose: true when a step other than 0xff was given.
        /// </summary>
        private bool m_bUseAssignedStep;
        private const string C_MapNpcObjName = "MapNPC_{0}_{1}";
        /// <summary>
        /// Pose kept by SetActPose while no show object exists; None means nothing pending.
        /// </summary>
        private E_Pose m_eSerPose;
        private int m_iMapX;
        private int m_iMapY;
        /// <summary>
        /// Forced step kept the same way; 0xff means nothing pending.
        /// </summary>
        private byte m_bySerMotionStep;
        public byte SignIcon;
        public int ObjX;
        public int ObjY;
        public int OriginalMapX;
        public int OriginalMapY;
        public double BumpOldTime;
        public ushort TraceRadiusW;
        public ushort TraceRadiusH;

        public TMapNpc()
        {
            this.m_eSerPose = E_Pose.None;
            this.m_bySerMotionStep = 0xff;            
        }

        /// <summary>
        /// Destroys the show object before the base teardown runs.
        /// </summary>
        protected override void OnDestroy()
        {
            this.KillShowObj();
            base.OnDestroy();
        }
        protected override void OnEnable()
        {
            base.OnEnable();
            this.Hum_Kind = E_HumKind.MapNpc;
        }

        /// <summary>
        /// When the show object's target differs from MapX/MapY on both axes and it is not
        /// standing, it switches to Walk and turns toward the target. isStopMove is cleared
        /// whenever a show object exists.
        /// </summary>
        public void DistopMove()
        {
            if (this.FNpcShow)
            {
                if ((this.FNpcShow.ObjX != this.MapX) && (this.FNpcShow.ObjY != this.MapY))
                {
                    if (this.FNpcShow.CurrPose != E_Pose.Stand)
                    {
                        this.FNpcShow.SetPose(E_Pose.Walk);
                    }
                    this.SetShowDirection2((float)this.MapX, (float)this.MapY, (float)this.FNpcShow.ObjX, (float)this.FNpcShow.ObjY);
                }
                this.FNpcShow.isStopMove = false;
            }
        }

        public void EndEve()
        {
        }

        /// <summary>
        /// Returns the pending pose; with bClean it is reset to None so it is handed out once.
        /// </summary>
        public E_Pose GetSerMotion(bool bClean = false)
        {
            E_Pose eSerPose = this.m_eSerPose;
            if (bClean)
            {
                this.m_eSerPose = E_Pose.None;
            }
            return eSerPose;
        }

        /// <summary>
        /// Returns the pending forced step; with bClean it is reset to 0xff.
        /// </summary>
        public byte GetSerForceStep(bool bClean = false)
        {
            byte bySerMotionStep = this.m_bySerMotionStep;
            if (bClean)
            {
                this.m_bySerMotionStep = 0xff;
            }
            return bySerMotionStep;
        }

        public void LoadFromSceneEve(int iAryIndex, TRole cEveRole, CMap cCurrMapCtrl)
        {
            this.Hum_Kind = E_HumKind.MapNpc;
            base.LoadFromNpcID(cEveRole.NPCID);
            // ID comes from LoadFromNpcID just above, e.g. index 3 and ID 1201 give the name
            // MapNPC_3_1201.
            string str = string.Format("MapNPC_{0}_{1}", iAryIndex, this.ID);
            this.FNpcShow = CNpcAction.GetShowNpc(this, iAryIndex, this.ID,0, cCurrMapCtrl, true, str, null);
            // The MapX/MapY setters also push the position to the new show object; ObjX/ObjY start
            // at the same spot.
            this.MapX = cEveRole.RoleBasisX;
            this.MapY = cEveRole.RoleBasisY;
            this.ObjX = this.MapX;
            this.ObjY = this.MapY;
            this.SignIcon = cEveRole.SignIcon;
            if (this.FNpcShow != null)
            {
                this.FNpcShow.SetPosition((float)this.MapX, (float)this.MapY);
                // With no trace area (either radius zero) the recorded beginning direction is
                // used; otherwise facing is set to 4.
                if ((cEveRole.SVerTraceInfo.NPCTraceRadiusW == 0) || (cEveRole.SVerTraceInfo.NPCTraceRadiusH == 0))
                {
                    this.FNpcShow.FBeginDirection = cEveRole.BeginningDirection;
                    this.FNpcShow.Direction = cEveRole.BeginningDirection;
                }
                else
                {
                    this.FNpcShow.Direction = 4;
                }
                this.FNpcShow.SetPose(E_Pose.Stand);
                // Converts the record's speed level to a real move speed using factor 0.16.
                this.FNpcShow.MoveSpeed = (float)gGameRuleFunc.SpeedLevelToReal(cEveRole.MotionSpeedLevel, 0.1599999964237213);
                // Lie is applied after Stand, so a lying NPC ends in Lie.
                if (cEveRole.RoleStatus.ToLie)
                {
                    this.FNpcShow.SetPose(E_Pose.Lie);
                }
                this.FNpcShow.SetBaseOffSetY(cEveRole.BaseOffSetY);
            }
            // These lines run only when a show object was created.
            if (this.FNpcShow != null)
            {
                this.FNpcShow.PathMedIndex = 0;
                this.FNpcShow.MotionType = cEveRole.MotionType;
                this.FNpcShow.MotionBack = cEveRole.MotionBack;
                this.FNpcShow.MotionSuspendMs = cEveRole.MotionSuspendMs;
            }
            this.TraceRadiusW = cEveRole.SVerTraceInfo.NPCTraceRadiusW;
            this.TraceRadiusH = cEveRole.SVerTraceInfo.NPCTraceRadiusH;
            // Hide is checked first and wins when both flags are set; with neither, the show state
            // is left as it is.
            if (cEveRole.RoleStatus.ToHide)
            {
                this.ShowStatus = E_ShowState.Hide;
            }
            else if (cEveRole.RoleStatus.ToVisible)
            {
                this.ShowStatus = E_ShowState.Visible;
            }
            if (this.FNpcShow == null)
            {
                return;
            }
            // Only motion types 3 and 4 build a path; type 1 and every other type return with
            // PathMedIndex still 0.
            switch (this.FNpcShow.MotionType)
            {
                case 1:
                    if ((cEveRole.TraceInnerNode.NPCTraceWidth == 0) && (cEveRole.TraceOuterNode.NPCTraceWidth == 0))
                    {
                        return;
                    }
                    return;

                case 3:
                    // Node 0 gives the area origin and node 1 its width and height. The origin
                    // also becomes path point 1 before PathRandom runs, and PathMedIndex is set to
                    // 30.
                    this.FNpcShow.MotionX = cEveRole.MotionNode[0].NPCMotionX;
                    this.FNpcShow.MotionY = cEveRole.MotionNode[0].NPCMotionY;
                    this.FNpcShow.MotionWidth = cEveRole.MotionNode[1].NPCMotionX;
                    this.FNpcShow.MotionHeight = cEveRole.MotionNode[1].NPCMotionY;
                    this.FNpcShow.PathMed[1].x = this.FNpcShow.MotionX;
                    this.FNpcShow.PathMed[1].y = this.FNpcShow.MotionY;
                    this.FNpcShow.PathRandom();
                    this.FNpcShow.PathMedIndex = 30;
                    return;

                case 4:
                    {
                        // Clears every wait time, then copies node 0 as the start and nodes 1 to
                        // MotionNodeNum as waypoints with their wait times.
                        for (int j = 0; j < this.FNpcShow.PathWaitTime.Length; j++)
                        {
                            this.FNpcShow.PathWaitTime[j] = 0;
                        }
                        this.FNpcShow.PathMed[0].x = cEveRole.MotionNode[0].NPCMotionX;
                        this.FNpcShow.PathMed[0].y = cEveRole.MotionNode[0].NPCMotionY;
                        for (int i = 1; i <= cEveRole.MotionNodeNum; i++)
                        {
                            // Nodes past 30 are skipped, so PathMedIndex ends at
                            // min(MotionNodeNum, 30); e.g. 5 nodes give index 5 with points 0 to 5
                            // filled.
                            if (i <= 30)
                            {
                                this.FNpcShow.PathMedIndex++;
                                this.FNpcShow.PathMed[i].x = cEveRole.MotionNode[i].NPCMotionX;
                                this.FNpcShow.PathMed[i].y = cEveRole.MotionNode[i].NPCMotionY;
                                this.FNpcShow.PathWaitTime[i] = cEveRole.MotionWaitTime[i];
                            }
                        }
                        return;
                    }
            }
        }
        public void SetActPose(byte byPose, byte byAssignStep = 0xff, byte byOldRj = 0xff)
        {
            E_Pose target = (E_Pose)byPose;
            // An assigned step of 3 with Lie is lowered to 2.
            if ((target == E_Pose.Lie) && (byAssignStep == 3))
            {
                byAssignStep = 2;
            }
            // 0xff means no assigned step. Any other value goes to the show object, or is kept as
            // pending until one exists.
            this.UseAssignedStep = byAssignStep != 0xff;
            if (this.UseAssignedStep)
            {
                if (this.FNpcShow)
                {
                    this.FNpcShow.ForceStep = byAssignStep;
                }
                else
                {
                    this.m_bySerMotionStep = byAssignStep;
                }
            }
            // Pose_Kind applies its Sit rule and records the pose. The target is then also sent
            // straight to the show object, or stored as the pending pose.
            this.Pose_Kind = target;
            if (this.FNpcShow)
            {
                this.FNpcShow.SetPose(target);
            }
            else
            {
                this.m_eSerPose = target;
            }
        }

        public void SetEmotion(int iEmotionKind)
        {
            if (this.FNpcShow)
            {
                this.FNpcShow.SetEmotion(iEmotionKind);
            }
        }

        public bool SetEventMove(rd_ReParaNode rMoveInfo, byte byArriveEffectType)
        {
            // Returns false without a show object; otherwise starts the move and registers the
            // show object with the event manager as moving.
            if (this.FNpcShow == null)
            {
                return false;
            }
            this.FNpcShow.SetEventMove(rMoveInfo, byArriveEffectType);
            WL.GameManager.EventManage.SignEventMovingMapNpc(this.FNpcShow, true);
            return true;
        }

        public void SetPosition(ushort destX, ushort destY)
        {
            if (this.FNpcShow)
            {
                this.FNpcShow.SetPosition((float)destX, (float)destY);
            }
        }

        public void SetShowNpc(CNpcAction npc)
        {
            this.FNpcShow = npc;
        }

        public void StartEve()
        {
        }

        public void StopMove()
        {
            if (this.FNpcShow)
            {
                this.FNpcShow.isStopMove = true;
            }
        }

        /// <summary>
        /// Base moves the show object; the properties then store the rounded values and write them
        /// back, Y negated. Convert.ToInt32 rounds halves to even, e.g. 2.5 gives 2 and 3.5 gives
        /// 4.
        /// </summary>
        public override void SetMapXY(float fMapX, float fMapY)
        {
            base.SetMapXY(fMapX, fMapY);
            this.MapX = Convert.ToInt32(fMapX);
            this.MapY = Convert.ToInt32(fMapY);
        }

        public void Movement(ushort destX, ushort destY, byte byMoveSpeed)
        {
            if (this.FNpcShow)
            {
                this.FNpcShow.Movement(destX, destY, byMoveSpeed);
            }
        }

        /// <summary>
        /// true means used.
        /// </summary>
        public bool UseAssignedStep
        {
            get
            {
                return this.m_bUseAssignedStep;
            }
            private set
            {
                this.m_bUseAssignedStep = value;
            }
        }

        public int MapX
        {
            get
            {
                if (this.FNpcShow != null)
                {
                    // Refreshes the cached X from the show object whenever the two differ.
                    if (this.m_iMapX != this.FNpcShow.MapX)
                    {
                        this.m_iMapX = (int)this.FNpcShow.MapX;
                    }
                }
                return this.m_iMapX;
            }
            set
            {
                this.m_iMapX = value;
                if (this.FNpcShow != null)
                {
                    this.FNpcShow.MapX = this.m_iMapX;
                }
            }
        }

        public int MapY
        {
            get
            {
                if (this.FNpcShow != null)
                {
                    if (this.m_iMapY != this.FNpcShow.MapY)
                    {
                        // Reads the show object's Y negated, matching the setter, which stores it
                        // as minus the value.
                        this.m_iMapY = ((int)this.FNpcShow.MapY) * -1;
                    }
                }
                return this.m_iMapY;
            }
            set
            {
                this.m_iMapY = value;
                if (this.FNpcShow != null)
                {
                    // e.g. MapY 120 is stored as -120 on the show object.
                    this.FNpcShow.MapY = this.m_iMapY * -1;
                }
            }
        }

        public void OnHide(uint Tick)
        {
            // A Tick of exactly 65535000 sets plain Hide and leaves NeedWaitTime alone. Any other
            // value sets TimeHide and passes Tick on as the wait time.
            if (Tick == 65535000u)
            {
                this.ShowStatus = E_ShowState.Hide;
            }
            else
            {
                this.ShowStatus = E_ShowState.TimeHide;
                if (this.FNpcShow)
                {
                    this.FNpcShow.NeedWaitTime = (float)Tick;
                }
            }
        }

        public void OnVisible(uint Tick)
        {
            // Same split as OnHide: 65535000 gives plain Visible; any other Tick gives TimeVisible
            // with that wait time.
            if (Tick == 65535000u)
            {
                this.ShowStatus = E_ShowState.Visible;
            }
            else
            {
                this.ShowStatus = E_ShowState.TimeVisible;
                if (this.FNpcShow)
                {
                    this.FNpcShow.NeedWaitTime = (float)Tick;
                }
            }
        }
    }
}
