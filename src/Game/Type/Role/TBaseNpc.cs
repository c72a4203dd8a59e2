/*
 * Gives an NPC role its appearance from the NPC data table and one optional show object that
 * visual calls are forwarded to. LoadFromNpcID fills name, kinds, face, body, head picture and a
 * four-slot palette, taking the look from the modeling record rather than the NPC record. Each
 * setter and getter checks the show object first. Without one, setters do nothing and getters
 * return fixed defaults or table data. KillShowObj destroys the show object and clears the
 * reference, so later calls fall back to those defaults.
 */
namespace Game.Type.Role
{
    using Game.Data;
    using Game.Logic;
    using Game.Type;
    using Game.Utility;
    using System;

    public abstract class TBaseNpc : CHuman
    {
        public byte DBKind;
        public byte NpcShowKind;
        public ushort Face;
        public byte HeadStyle;
        public ushort BodyStyle;
        public ushort HeadPicNum;
        /// <summary>
        /// Zero means unset, and ModelingID then falls back to ID.
        /// </summary>
        private ushort m_wModelingID;
        public static byte C_DBKind_10 = 10;
		private CNpcAction m_cNpcShow;

        protected TBaseNpc()
        {
        }

        /// <summary>
        /// Turns off the position tween first, then destroys the show object and nulls the
        /// reference, so every later call takes its no-show branch.
        /// </summary>
        public void KillShowObj()
        {
            if (this.FNpcShow != null)
            {
                if (this.FNpcShow.SprTweenPos != null)
                {
                    this.FNpcShow.SprTweenPos.enabled = false;
                }
                g_Func.DestroyAndGC(this.FNpcShow.gameObject, false, false, false);
                this.FNpcShow = null;
            }
        }

        public void LoadFromNpcID(int NpcID)
        {
            try
            {
                COneNpcData data = Game.Data.DataMgrs.NpcData.FindOne(NpcID);
                // Only a record with a positive ID is applied; otherwise no field changes.
                if (data.ID > 0)
                {
                    this.Used = true;
                    this.ID = data.ID;
                    // ID must already be set above, because ModelingID falls back to it when no
                    // modeling ID was given. data2 supplies the look, while data supplies name and
                    // kinds.
                    COneNpcData data2 = Game.Data.DataMgrs.NpcData.FindOne(this.ModelingID);
                    this.Name = data.Name.ToString();
                    this.DBKind = data.Kind;
                    this.NpcShowKind = data.NpcKind;
                    // Keeps the last three decimal digits, e.g. a GMask of 12045 gives face 45;
                    // GRole is reduced the same way for body style.
                    this.Face = Convert.ToUInt16((int)(data2.GMask % 0x3e8));
                    this.HeadStyle = 0;
                    this.BodyStyle = Convert.ToUInt16((int)(data2.GRole % 0x3e8));
                    this.HeadPicNum = Game.Data.DataMgrs.NpcData.GetFacePicNum(this.ID);
                    // A fresh four-slot palette; top, middle, bottom and weapon colors go into
                    // slots 1 to 4 in that order.
                    this.Pallet = new rPallet(4);
                    Game.Logic.CHumManage.SeparatePatt(ref this.Pallet, data2.TopColorNo, 1, 0xff);
                    Game.Logic.CHumManage.SeparatePatt(ref this.Pallet, data2.MiddleColorNo, 2, 0xff);
                    Game.Logic.CHumManage.SeparatePatt(ref this.Pallet, data2.BottomColorNo, 3, 0xff);
                    Game.Logic.CHumManage.SeparatePatt(ref this.Pallet, data2.WeaponColorNo, 4, 0xff);
                }
            }
            catch (Exception exception)
            {
                // Any failure is logged and swallowed, so fields assigned before it keep their new
                // values.
                WL.DebugLog.AddErrLog(this, exception);
            }
        }

        public void SetForceStep(byte byForceStep)
        {
            if (this.FNpcShow != null)
            {
                this.FNpcShow.ForceStep = byForceStep;
            }
        }

        public virtual void SetMapXY(float fMapX, float fMapY)
        {
            if (this.FNpcShow)
            {
                this.FNpcShow.SetPosition(fMapX, fMapY);
            }
        }

        public void SetShowDirection(byte byDirection)
        {
            if (this.FNpcShow)
            {
                if (this.FNpcShow is CNpcAction)
                {
                    this.FNpcShow.SetShowDirection(byDirection, null);
                }
                else
                {
                    this.FNpcShow.SetShowDirection(byDirection, null);
                }
            }
        }

        /// <summary>
        /// Uses the show object's current map position as the source point.
        /// </summary>
        public void SetShowDirection2(float fTarX, float fTarY)
        {
            if (this.FNpcShow)
            {
                this.SetShowDirection2(this.FNpcShow.MapX, this.FNpcShow.MapY, fTarX, fTarY);
            }
        }

        public void SetShowDirection2(float fSrcX, float fSrcY, float fTarX, float fTarY)
        {
            if (this.FNpcShow)
            {
                // Source and target are rounded to int and passed with the current facing to pick
                // the new direction.
                E_Face face = gGameRuleFunc.GetDirection((E_Face)this.FNpcShow.Direction, Convert.ToInt32(fSrcX), Convert.ToInt32(fSrcY), Convert.ToInt32(fTarX), Convert.ToInt32(fTarY));
                this.SetShowDirection((byte)face);
            }
        }

        public void SetSpeed(float fVal)
        {
            if (this.FNpcShow != null)
            {
                this.FNpcShow.MoveSpeed = fVal;
            }
        }

        public byte GetForceStep()
        {
            // Returns 0 when there is no show object.
            byte forceStep = 0;
            if (this.FNpcShow != null)
            {
                forceStep = this.FNpcShow.ForceStep;
            }
            return forceStep;
        }

        protected CNpcAction FNpcShow
        {
            get
            {
                return this.m_cNpcShow;
            }
            set
            {
                this.m_cNpcShow = value;
            }
        }

        public CNpcAction CurrentShowObj
        {
            get
            {
                return this.FNpcShow;
            }
        }

        /// <summary>
        /// 这个是真实图档的ID，而ID是NPC表里面的ID
        /// </summary>
        public ushort ModelingID
        {
            get
            {
                // e.g. m_wModelingID 0 and ID 205 gives 205; a non-zero modeling ID always wins.
                return ((this.m_wModelingID > 0) ? this.m_wModelingID : ((ushort)this.ID));
            }
            set
            {
                this.m_wModelingID = value;
            }
        }

        /// <summary>
        /// 该怪的朝向
        /// </summary>
        public byte Direction
        {
            get
            {
                if (this.FNpcShow == null)
                {
                    // Fixed default facing when nothing is shown.
                    return 5;
                }
                return (byte)this.FNpcShow.Direction;
            }
        }

        public E_ShowState ShowStatus
        {
            get
            {
                if (this.FNpcShow)
                {
                    return this.FNpcShow.ShowStatus;
                }
                return E_ShowState.Hide;
            }
            set
            {
                // Writes only when a show object exists and the state actually changes; without
                // one the request is dropped.
                if (this.FNpcShow && this.FNpcShow.ShowStatus != value)
                {
                    this.FNpcShow.ShowStatus = value;
                }
            }
        }

        private E_Pose m_Pose = E_Pose.Stand;
        public E_Pose Pose_Kind
        {
            get
            {
                return m_Pose;
            }
            set
            {
                // NPCs with a non-zero show kind never take Sit: the request is ignored and m_Pose
                // keeps its value.
                if (this.NpcShowKind != 0 && value == E_Pose.Sit)
                    return;
                if (this.FNpcShow != null)
                {
                    this.FNpcShow.SetPose(value);
                    // Takes the pose the show object ended in, which can differ from the requested
                    // value.
                    this.m_Pose = this.FNpcShow.CurrPose;
                }
                else
                {
                    this.m_Pose = value;
                }
            }
        }

        public string ColorTable
        {
            get
            {
                if (this.FNpcShow != null)
                {
                    return this.FNpcShow.ColorTable;
                }
                // Without a show object, the color table comes from the NPC data for the modeling
                // ID.
                return Game.Data.DataMgrs.NpcData.GetColorTable(this.ModelingID);
            }
        }
    }
}
