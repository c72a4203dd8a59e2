/*
 * Motion, timing and record-parsing types for scripted scene objects, plus a manager that tracks
 * which organization holds the organization-fight scenes. Picture, ground and role objects move
 * X/Y toward desX/desY by a step sized from the milliseconds since OldTime and a speed table.
 * Talk, crunode and efficacy records are read field by field from a byte buffer through a shared
 * ref position, so constructors must run in the record's layout order. Each type's IsOverTime
 * compares WL.RealTimeNow with its own stored timestamp. Talk entries build a temporary speaker
 * object and hand it to the talk form. Roles add equipment, owned-player lifetime, facing and
 * palette unpacking.
 */
using System;
using UnityEngine;
using Game.Utility;
using Game.Utility.Data;
using Game.Data;
using Game.Connect;
using Game.Type;
using Game.Type.Role;
using Game.Type.Thing;
using Game.Logic;

namespace Game.Data
{
    /// <summary>
    /// Value type holding a drawable's current position, its target and its timers; GetPosition is
    /// the only shown member that reads Move_speed and OldTime.
    /// </summary>
    public struct CTft_Picture
    {
        public String Name;
        public int BmpIndex;
        public int X;
        public int Y;
        public int Width;
        public int Height;
        public int h;
        public int w;
        public int desX;
        public int desY;
        public RGround_Tcoordinates[] desXY;
        public int start_point;
        public int start_x;
        public int start_y;
        public int now_step;
        public int total_step;
        public bool alive;
        public int Move_speed;
        public int fq;
        public int TransparentColor;
        public int pic_step;
        public int alpha;
        public int LoopTime;
        public DateTime OldTime;
        public DateTime OverTime;
        public int DexY;
        /// <summary>
        /// Places the object at (iSrcX, iSrcY) and sets its target to (iObjX, iObjY); GetPosition
        /// then walks X/Y toward that target.
        /// </summary>
        public void SetPosition(int iSrcX, int iSrcY, int iObjX, int iObjY)
        {
            X = iSrcX;
            Y = iSrcY;
            
            desX = iObjX;
            desY = iObjY;
        }
        /// <summary>
        /// Acts as a repeating timer: it returns true when more than DTime ms have passed since
        /// OverTime, and restarts the interval on success. For example, with DTime 500, a call 620
        /// ms after OverTime returns true and resets it, and a call 20 ms later returns false.
        /// </summary>
        public Boolean IsOverTime(int DTime)
        {
            if (Mathf.Round((float)(WL.RealTimeNow - OverTime).TotalMilliseconds) > DTime)
            {
                OverTime = WL.RealTimeNow;
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Advances X/Y one step toward desX/desY, with a step length that grows with the time
        /// since the last call. OldTime must hold a recent time before the first call, because the
        /// elapsed time since OldTime sets the step size. The longer axis moves the full step and
        /// the shorter axis moves a proportional part, so the path stays close to a straight line.
        /// </summary>
        public void GetPosition()
        {
            int Ax = 0, Ay = 0;
            int Daxy = 0;
            // Speed table in units per millisecond, indexed by Move_speed 1..7. Index 0 is the
            // default for any other Move_speed, including 0. Entries 8..10 are zero and no case
            // selects them.
            double[] DPoses = new double[11] {
                0.1200,0.0008, 0.008, 0.08, 0.12, 
				0.4000, 4.0000, 40.0000, 
				0, 0, 0};

            double k = 0, DeltaTime, DeltaX, DeltaY;

            double __DeltaXY_K = 0;
            double __DeltaXY_All = 0;
            double __DeltaXY_K2 = 0;
            double __DeltaXY_All2 = 0;

            k = DPoses[0];

            // Elapsed whole milliseconds since the previous call. It must be read before OldTime
            // is overwritten on the next line.
            DeltaTime = Mathf.Round((float)(WL.RealTimeNow - OldTime).TotalMilliseconds);

            // Restarting the clock here makes the next call measure only its own interval. When
            // the step rounds to zero, no movement happens, but the interval is still consumed.
            OldTime = WL.RealTimeNow;

            switch (Move_speed)
            {
                case 1:
                    k = DPoses[1];
                    break;
                case 2:
                    k = DPoses[2];
                    break;
                case 3:
                    k = DPoses[3];
                    break;
                case 4:
                    k = DPoses[4];
                    break;
                case 5:
                    k = DPoses[5];
                    break;
                case 6:
                    k = DPoses[6];
                    break;
                case 7:
                    k = DPoses[7];
                    break;
            }

            // Step length for this call. Example: Move_speed 5 gives k = 0.4, so 50 ms elapsed
            // gives a step of 20 units.
            Daxy = (int)Mathf.Round((float)(DeltaTime * k));

            DeltaX = Mathf.Abs(desX - X);
            DeltaY = Mathf.Abs(desY - Y);

            // When both remaining distances are shorter than one step, the object snaps onto the
            // target so it cannot overshoot. A step of 0 never snaps.
            if (DeltaX < Daxy && DeltaY < Daxy)
            {
                X = desX;
                Y = desY;
                return;
            }

            // Only one of the two ratios is set; the other stays 0. The 0.001 term keeps the
            // division finite when the smaller distance is 0.
            if (DeltaY > DeltaX)
            {
                __DeltaXY_K = DeltaY / (DeltaX + 0.001);
            }
            else
            {
                __DeltaXY_All = DeltaX / (DeltaY + 0.001);
            }
            // The axis whose ratio stayed 0 divides by 0.001 and is clamped to the full step
            // below. The other axis gets step/ratio. Example: 30 to go in X and 10 in Y with step
            // 12: the X ratio is about 3.0, so Y moves 4 and X moves 12.
            __DeltaXY_K2 = Daxy / (__DeltaXY_K + 0.001);
            __DeltaXY_All2 = Daxy / (__DeltaXY_All + 0.001);
            // Clamping keeps neither axis above the step length.
            if (__DeltaXY_K2 > Daxy)
            {
                __DeltaXY_K2 = Daxy;
            }
            if (__DeltaXY_All2 > Daxy)
            {
                __DeltaXY_All2 = Daxy;
            }
            // The sign follows the side the target lies on. When X equals desX, DeltaX is 0, which
            // makes the X ratio huge and the X step about 0.
            if (X <= desX)
            {
                Ax = (int)Mathf.Round((float)__DeltaXY_K2);

            }
            else
                if (X >= desX)
                {
                    Ax = -(int)Mathf.Round((float)__DeltaXY_K2);
                }
            if (Y <= desY)
            {
                Ay = (int)Mathf.Round((float)__DeltaXY_All2);

            }
            else
                if (Y >= desY)
                {
                    Ay = -(int)Mathf.Round((float)__DeltaXY_All2);
                }

            X = X + Ax;
            Y = Y + Ay;


        }
    }
    /// <summary>
    /// Background tile with the same position, target and timer fields as the picture struct, minus
    /// the drawing attributes.
    /// </summary>
    public struct CTft_Ground
    {
        public String Name;
        public int JpgIndex;
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public int desX;
        public int desY;
        public RGround_Tcoordinates[] desXY;
        public int start_point;
        public int start_x;
        public int start_y;
        public int now_step;
        public int total_step;
        public int Move_speed;
        public Boolean alive;
        public DateTime OldTime;
        public DateTime OverTime;
        /// <summary>
        /// Uses the same time-scaled, major-axis stepping as the picture struct's GetPosition, with
        /// the same speed table. It also snaps to the target once both distances fall below one
        /// step.
        /// </summary>
        public void GetPosition()
        {
            int Ax = 0, Ay = 0;
            int Daxy = 0;
            double[] DPoses = new double[11] {
                0.1200,0.0008, 0.008, 0.08, 0.12, 
				0.4000, 4.0000, 40.0000, 
				0, 0, 0};

            double k = 0, DeltaTime, DeltaX, DeltaY;

            double __DeltaXY_K = 0;
            double __DeltaXY_All = 0;
            double __DeltaXY_K2 = 0;
            double __DeltaXY_All2 = 0;

            k = DPoses[0];

            DeltaTime = Mathf.Round((float)(WL.RealTimeNow - OldTime).TotalMilliseconds);

            OldTime = WL.RealTimeNow;

            switch (Move_speed)
            {
                case 1:
                    k = DPoses[1];
                    break;
                case 2:
                    k = DPoses[2];
                    break;
                case 3:
                    k = DPoses[3];
                    break;
                case 4:
                    k = DPoses[4];
                    break;
                case 5:
                    k = DPoses[5];
                    break;
                case 6:
                    k = DPoses[6];
                    break;
                case 7:
                    k = DPoses[7];
                    break;
            }
            Daxy = (int)Mathf.Round((float)(DeltaTime * k));
            DeltaX = Mathf.Abs(desX - X);
            DeltaY = Mathf.Abs(desY - Y);

            if (DeltaX < Daxy && DeltaY < Daxy)
            {
                X = desX;
                Y = desY;
                return;
            }

            if (DeltaY > DeltaX)
            {
                __DeltaXY_K = DeltaY / (DeltaX + 0.001);
            }
            else
            {
                __DeltaXY_All = DeltaX / (DeltaY + 0.001);
            }
            __DeltaXY_K2 = Daxy / (__DeltaXY_K + 0.001);
            __DeltaXY_All2 = Daxy / (__DeltaXY_All + 0.001);
            if (__DeltaXY_K2 > Daxy)
            {
                __DeltaXY_K2 = Daxy;
            }
            if (__DeltaXY_All2 > Daxy)
            {
                __DeltaXY_All2 = Daxy;
            }

            if (X <= desX)
            {
                Ax = (int)Mathf.Round((float)__DeltaXY_K2);

            }
            else
                if (X >= desX)
                {
                    Ax = -(int)Mathf.Round((float)__DeltaXY_K2);
                }


            if (Y <= desY)
            {
                Ay = (int)Mathf.Round((float)__DeltaXY_All2);

            }
            else
                if (Y >= desY)
                {
                    Ay = -(int)Mathf.Round((float)__DeltaXY_All2);
                }

            X = X + Ax;
            Y = Y + Ay;
        }
    }
    /// <summary>
    /// One scripted dialogue line: NID selects the speaker and TID selects the text. IsOver and
    /// OverTime record whether it could be shown and when.
    /// </summary>
    public struct CTft_Talk
    {
        public int NID;
        public int TID;
        public int point;
        public int time;
        public Boolean IsOver;
        public DateTime OldTime;
        public DateTime OverTime;
        /// <summary>
        /// Resolves NID into a temporary speaker object, opens the talk form with the text for TID,
        /// and then destroys the temporaries. AKind records which path was taken: 1 for a player
        /// copy, 2 for an NPC. If the resolved speaker has no positive ID, the entry is marked over
        /// and nothing is shown.
        /// </summary>
        public void Show(Transform trans)
        {
            int ID = 0;

            string Msg;
            // HandPlayer is the live in-game player and is only read here. Player2 and HandNpc are
            // fresh instances that receive the speaker's data for display.
            Cplayer HandPlayer = WL.InGamePlayer;
            Cplayer Player2 = ScriptableObject.CreateInstance<Cplayer>();
            TMapNpc HandNpc = ScriptableObject.CreateInstance<TMapNpc>();
            byte AKind = 0;
            // NID values in the listed ranges refer to party members, follow NPCs or the player.
            // Any other NID is treated as an NPC id and loaded directly.
            switch (NID)
            {
                case 99901:
                case 99902:
                case 99903:
                case 99904:
                    // The first code of each block of four means the team leader when the player
                    // is in a team, or the player otherwise. The next three index Team.Partner by
                    // their offset from the block's first code.
                    if (NID - 99901 <= 0)
                    {
                        if (HandPlayer.TeamStatus > 0)
                            ID = HandPlayer.Team.LeaderID;
                        else
                            ID = HandPlayer.ID;
                    }
                    else
                        ID = HandPlayer.Team.Partner[NID - 99901].ID;
                    // When the resolved ID is the local player, the copy comes from the in-game
                    // player. Otherwise the player is looked up by ID through the human manager.
                    if (ID == HandPlayer.ID)
                    {
                        Player2.CopyHuman(HandPlayer);
                        Player2.Hum_Kind = E_HumKind.Player;
                    }
                    else
                    {
                        Player2.CopyHuman(WL.GameManager.HumManage.FindPlayer(ID));
                        Player2.Hum_Kind = E_HumKind.Player;
                    }
                    AKind = 1;
                    break;
                case 99905:
                case 99906:
                case 99907:
                case 99908:
                    // NID 99905..99908 map to follow-NPC slots 1..4 (NID - 99904). Name, ID and
                    // BodyStyle set from NpcData here are overwritten below by the loaded Npc's
                    // values, while ModelingID and Sex stay 0.
                    HandNpc.ID = HandPlayer.GetFollowNpc((byte)(NID - 99904)).ID;
                    HandNpc.ModelingID = 0;
                    HandNpc.Sex = 0;
                    HandNpc.Name = DataMgrs.NpcData.FindOne(HandPlayer.GetFollowNpc((byte)(NID - 99904)).ID).Name.ToString();
                    HandNpc.BodyStyle = (byte)(DataMgrs.NpcData.FindOne(HandPlayer.GetFollowNpc((byte)(NID - 99904)).ID).GRole % 1000);
                    TMapNpc Npc = ScriptableObject.CreateInstance<TMapNpc>();
                    Npc.LoadFromNpcID(HandPlayer.GetFollowNpc((byte)(NID - 99904)).ID);
                    HandNpc.Used = Npc.Used;
                    HandNpc.ID = Npc.ID;
                    HandNpc.Name = Npc.Name;
                    HandNpc.DBKind = Npc.DBKind;
                    HandNpc.Face = (byte)Npc.Face;
                    HandNpc.HeadStyle = Npc.HeadStyle;
                    HandNpc.BodyStyle = (byte)Npc.BodyStyle;
                    HandNpc.Pallet = Npc.Pallet;
                    HandNpc.Hum_Kind = E_HumKind.FollowNpc;
                    AKind = 2;
                    break;
                case 99913:
                    // Same field filling as the follow-NPC cases, but the source is the player's
                    // GoFightNpc.
                    HandNpc.ID = HandPlayer.GoFightNpc.ID;
                    HandNpc.ModelingID = 0;
                    HandNpc.Sex = 0;
                    HandNpc.Name = DataMgrs.NpcData.FindOne(HandPlayer.GoFightNpc.ID).Name.ToString();
                    HandNpc.BodyStyle = (byte)(DataMgrs.NpcData.FindOne(HandPlayer.GoFightNpc.ID).GRole % 1000);
                    TMapNpc Npc5 = ScriptableObject.CreateInstance<TMapNpc>();
                    Npc5.LoadFromNpcID(HandPlayer.GoFightNpc.ID);
                    HandNpc.Used = Npc5.Used;
                    HandNpc.ID = Npc5.ID;
                    HandNpc.Name = Npc5.Name;
                    HandNpc.DBKind = Npc5.DBKind;
                    HandNpc.Face = (byte)Npc5.Face;
                    HandNpc.HeadStyle = Npc5.HeadStyle;
                    HandNpc.BodyStyle = (byte)Npc5.BodyStyle;
                    HandNpc.Pallet = Npc5.Pallet;
                    HandNpc.Hum_Kind = E_HumKind.FollowNpc;
                    AKind = 2;
                    break;
                case 99909:
                case 99910:
                case 99911:
                case 99912:
                    if (NID - 99909 <= 0)
                    {
                        if (HandPlayer.TeamStatus > 0)
                            ID = HandPlayer.Team.LeaderID;
                        else
                            ID = HandPlayer.ID;
                    }
                    else
                        ID = HandPlayer.Team.Partner[NID - 99909].ID;
                    if (ID == HandPlayer.ID)
                    {
                        Player2.CopyHuman(HandPlayer);
                        Player2.Hum_Kind = E_HumKind.Player;
                    }
                    else
                    {
                        Player2.CopyHuman(WL.GameManager.HumManage.FindPlayer(ID));
                        Player2.Hum_Kind = E_HumKind.Player;
                    }
                    AKind = 1;
                    break;
                // 65535 always shows the local player as the speaker, with no team lookup.
                case 65535:
                    Player2.CopyHuman(HandPlayer);
                    Player2.Hum_Kind = E_HumKind.Player;
                    AKind = 1;
                    break;
                case 99914:
                case 99915:
                case 99916:
                case 99917:
                    if (NID - 99914 <= 0)
                    {
                        if (HandPlayer.TeamStatus > 0)
                            ID = HandPlayer.Team.LeaderID;
                        else
                            ID = HandPlayer.ID;
                    }
                    else
                        ID = HandPlayer.Team.Partner[NID - 99914].ID;
                    if (ID == HandPlayer.ID)
                    {
                        Player2.CopyHuman(HandPlayer);
                        Player2.Hum_Kind = E_HumKind.Player;
                    }
                    else
                    {
                        Player2.CopyHuman(WL.GameManager.HumManage.FindPlayer(ID));
                        Player2.Hum_Kind = E_HumKind.Player;
                    }
                    AKind = 1;
                    break;
                // For an NPC id, a show object is also created under trans. It faces direction 3
                // in the prepare pose, without name, shadow or depth updates.
                default:
                    TMapNpc Npc2 = ScriptableObject.CreateInstance<TMapNpc>();
                    Npc2.LoadFromNpcID(NID);
                    HandNpc.Used = Npc2.Used;
                    HandNpc.ID = Npc2.ID;
                    HandNpc.Name = Npc2.Name;
                    HandNpc.DBKind = Npc2.DBKind;
                    HandNpc.Face = (byte)Npc2.Face;
                    HandNpc.HeadStyle = Npc2.HeadStyle;
                    HandNpc.BodyStyle = (byte)Npc2.BodyStyle;
                    HandNpc.Pallet = Npc2.Pallet;
                    CNpcAction CurSCnpc2 = CNpcAction.GetShowNpc(null, 1, Npc2.ID, 0, trans, false, "TalkNpc");
                    HandNpc.SetShowNpc(CurSCnpc2);
                    HandNpc.CurrentShowObj.SetColorTable(Npc2.ID);
                    HandNpc.CurrentShowObj.FollowNpcCheckShow();
                    HandNpc.CurrentShowObj.bUpdateDepth = false;
                    HandNpc.CurrentShowObj.Direction = 3;
                    HandNpc.CurrentShowObj.SetPose(Game.Type.E_Pose.Prepare);
                    HandNpc.CurrentShowObj.SetNameShow(false);
                    HandNpc.CurrentShowObj.SetShadowActive(false);
                    AKind = 2;
                    break;
            }
            if (AKind == 1)
            {
                // A copied player with no positive ID means the slot was empty. Marking the entry
                // over lets the caller move past it without showing anything.
                if (Player2.ID <= 0)
                {
                    OverTime = WL.RealTimeNow;

                    IsOver = true;
                    return;
                }
                if (Player2.Hum_Kind == E_HumKind.Players || Player2.Hum_Kind == E_HumKind.Player)
                {
                    // When BodyOffId is nonzero, the copy gets its Old* sex, body style and pallet
                    // back before display. Only Player2 is changed, not HandPlayer.
                    if (Player2.BodyOffId != 0)
                    {
                        Player2.Sex = Player2.OldSex;
                        Player2.BodyStyle = Player2.OldBodyStyle;
                        Player2.Pallet = Player2.OldPallet;
                    }
                }

                // TID is narrowed to ushort for the talk table lookup, so values above 65535 wrap.
                Msg = DataMgrs.TalkData.GetTalkMemo((ushort)TID);
                Logic.UIHandle.Se_TalkMsgFormPlus.showMsg(g_Func.DoNothing(), Msg, (object)Player2, true);
                OverTime = WL.RealTimeNow;
                IsOver = false;
            }
            else if (AKind == 2)
            {

                if (HandNpc.ID <= 0)
                {
                    OverTime = WL.RealTimeNow;
                    IsOver = true;
                    return;

                }
                Msg = DataMgrs.TalkData.GetTalkMemo((ushort)TID);
                // The head picture number is fetched by NPC id just before display, so the form
                // can draw the NPC's face.
                HandNpc.HeadPicNum = DataMgrs.NpcData.GetFacePicNum(HandNpc.ID);                
                Logic.UIHandle.Se_TalkMsgFormPlus.showMsg(g_Func.DoNothing(), Msg, (object)HandNpc, true);
                OverTime = WL.RealTimeNow;
                IsOver = false;
            }
            // These checks use Unity's object test, which is false for null or already-destroyed
            // instances. Both temporaries are released once the form has been given them.
            if (Player2)
            {
                g_Func.DestroyAndGC(Player2);
                Player2 = null;
            }
            if (HandNpc)
            {
                g_Func.DestroyAndGC(HandNpc);
                HandNpc = null;
            }
        }
        /// <summary>
        /// Repeating timer on OverTime, reset on each true result. Show also sets OverTime, so the
        /// interval is measured from when the line was shown.
        /// </summary>
        public Boolean IsOverTime(int DTime)
        {
            if (Mathf.Round((float)(WL.RealTimeNow - OverTime).TotalMilliseconds) > DTime)
            {
                OverTime = WL.RealTimeNow;
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Reads NID, TID, point and time in that order from FDataBytes at iPos. iPos is passed by
        /// ref, so the caller continues reading after this record. Both timestamps start at the
        /// current time.
        /// </summary>
        public CTft_Talk(Byte[] FDataBytes, ref int iPos)
        {
            gDataFunc.ReadData<int>(FDataBytes, ref iPos, out NID);
            gDataFunc.ReadData<int>(FDataBytes, ref iPos, out TID);
            gDataFunc.ReadData<int>(FDataBytes, ref iPos, out point);
            gDataFunc.ReadData<int>(FDataBytes, ref iPos, out time);
            IsOver = false;
            OldTime = WL.RealTimeNow;
            OverTime = WL.RealTimeNow;
        }
    }
    /// <summary>
    /// Per-point integer time values read from the record buffer, with one shared deadline
    /// timestamp.
    /// </summary>
    public struct CTft_Crunode
    {
        public int[] time;
        public DateTime OverTime;
        /// <summary>
        /// Unlike the other IsOverTime methods, this one never resets OverTime. Once the interval
        /// has passed, every later call returns true until OverTime is set elsewhere.
        /// </summary>
        public Boolean IsOverTime(int DTime)
        {
            if (Mathf.Round((float)(WL.RealTimeNow - OverTime).TotalMilliseconds) > DTime)
            {
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Allocates iTotalPoint + 1 entries and fills indices 0..iTotalPoint inclusive. For
        /// example, iTotalPoint 3 reads four ints.
        /// </summary>
        public CTft_Crunode(int iTotalPoint, Byte[] FDataBytes, ref int iPos)
        {
            time = new int[iTotalPoint + 1];
            for (int i = 0; i <= iTotalPoint; i++)
            {
                gDataFunc.ReadData<int>(FDataBytes, ref iPos, out time[i]);
            }
            OverTime = WL.RealTimeNow;
        }
    }
    /// <summary>
    /// Per-point effect values and ARGB color bytes, stored as parallel arrays. Each of the four
    /// effect channels has its own timer.
    /// </summary>
    public struct CTft_Efficacy
    {
        public Byte[] Eff1;
        public Byte[] Eff2;
        public Byte[] Eff3;
        public int[] Eff4;
        public Byte[] ColorA;
        public Byte[] ColorR;
        public Byte[] ColorG;
        public Byte[] ColorB;
        public DateTime OverTime1;
        public DateTime OverTime2;
        public DateTime OverTime3;
        public DateTime OverTime4;

        /// <summary>
        /// aKind 1..4 picks which of OverTime1..OverTime4 to test and, on success, reset. Each
        /// channel can therefore run on its own interval.
        /// </summary>
        public Boolean IsOverTime(int DTime, Byte aKind)
        {
            switch (aKind)
            {
                case 1:
                    if (Mathf.Round((float)(WL.RealTimeNow - OverTime1).TotalMilliseconds) > DTime)
                    {
                        OverTime1 = WL.RealTimeNow;
                        return true;
                    }
                    else
                        return false;
                case 2:
                    if (Mathf.Round((float)(WL.RealTimeNow - OverTime2).TotalMilliseconds) > DTime)
                    {
                        OverTime2 = WL.RealTimeNow;
                        return true;
                    }
                    else
                        return false;
                case 3:
                    if (Mathf.Round((float)(WL.RealTimeNow - OverTime3).TotalMilliseconds) > DTime)
                    {
                        OverTime3 = WL.RealTimeNow;
                        return true;
                    }
                    else
                        return false;
                case 4:
                    if (Mathf.Round((float)(WL.RealTimeNow - OverTime4).TotalMilliseconds) > DTime)
                    {
                        OverTime4 = WL.RealTimeNow;
                        return true;
                    }
                    else
                        return false;
            }
            // Any aKind outside 1..4 returns false and leaves all timers untouched.
            return false;
        }
        /// <summary>
        /// All eight arrays get iTotalPoint + 1 slots, one per point from 0 to iTotalPoint
        /// inclusive.
        /// </summary>
        public CTft_Efficacy(int iTotalPoint, Byte[] FDataBytes, ref int iPos)
        {
            Eff1 = new Byte[iTotalPoint + 1];
            Eff2 = new Byte[iTotalPoint + 1];
            Eff3 = new Byte[iTotalPoint + 1];
            Eff4 = new int[iTotalPoint + 1];
            ColorA = new Byte[iTotalPoint + 1];
            ColorR = new Byte[iTotalPoint + 1];
            ColorG = new Byte[iTotalPoint + 1];
            ColorB = new Byte[iTotalPoint + 1];
            // Each point is stored interleaved as three bytes, one int, then A, R, G, B bytes. The
            // read order must match that layout, or every later value shifts.
            for (int i = 0; i <= iTotalPoint; i++)
            {
                gDataFunc.ReadData<Byte>(FDataBytes, ref iPos, out Eff1[i]);
                gDataFunc.ReadData<Byte>(FDataBytes, ref iPos, out Eff2[i]);
                gDataFunc.ReadData<Byte>(FDataBytes, ref iPos, out Eff3[i]);
                gDataFunc.ReadData<int>(FDataBytes, ref iPos, out Eff4[i]);
                gDataFunc.ReadData<Byte>(FDataBytes, ref iPos, out ColorA[i]);
                gDataFunc.ReadData<Byte>(FDataBytes, ref iPos, out ColorR[i]);
                gDataFunc.ReadData<Byte>(FDataBytes, ref iPos, out ColorG[i]);
                gDataFunc.ReadData<Byte>(FDataBytes, ref iPos, out ColorB[i]);
            }
            OverTime1 = WL.RealTimeNow;
            OverTime2 = WL.RealTimeNow;
            OverTime3 = WL.RealTimeNow;
            OverTime4 = WL.RealTimeNow;
        }
    }
    /// <summary>
    /// Scene character created as a ScriptableObject, never with new. It holds an appearance
    /// palette, seven equipment slots, a movement state like the picture struct, a trail of recent
    /// positions and an optional Cplayer.
    /// </summary>
    public class CTft_Role : CBaseClientObj
    {

        /// <summary>
        /// True only while Hum was created by this role through CreateSelfHum. OnDestroy and
        /// DoReset destroy Hum only in that case, so a Hum assigned from outside is left alive.
        /// </summary>
        private Boolean FNeedDestroyHum;
        public int PicID;
        public Byte Sex;

        public String Name;
        public rPallet Pallet;
        public TEquip[] Equip;
        public int Rj;
        public int Step;
        public Byte Pose_Kind;

        public Byte LastPose_Kind;
        public Byte Beh_Kind;
        public Byte HeadStyle;
        public Byte BodyStyle;

        public Cplayer Hum;
        public int ID;
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public int desX;
        public int desY;
        public RRole_Tcoordinates[] desXY;
        public int[] Residual_X;
        public int[] Residual_Y;
        public int start_point;
        public int start_x;
        public int start_y;
        public int now_step;
        public int total_step;

        public int direction;
        public int Lastdirection;
        public Boolean alive;
        public Boolean arrive;
        public int Move_speed;
        public DateTime OldTime;
        public DateTime OverTime;
        public DateTime ResidualTime;
        public int bathStep;

        public int bathDr;

        /// <summary>
        /// Factory that goes through ScriptableObject.CreateInstance, so OnEnable runs and the
        /// equipment slots exist before the role is returned. With bCreateHum, the role also
        /// creates and owns its own player.
        /// </summary>
        public static CTft_Role Create(bool bCreateHum = false)
        {
            CTft_Role As_Instance = ScriptableObject.CreateInstance<CTft_Role>();
            if (bCreateHum)
            {
                As_Instance.CreateSelfHum();
            }
            return As_Instance;
        }
        /// <summary>
        /// Fills all seven equipment slots with new TEquip instances. Later code indexes Equip
        /// assuming it is non-null.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            Equip = new TEquip[7];
            for (int i = 0; i < Equip.Length; i++)
            {
                Equip[i] = ScriptableObject.CreateInstance<TEquip>();
            }
        }
        /// <summary>
        /// Destroys the equipment instances created in OnEnable. Hum is destroyed only when this
        /// role owns it; otherwise the reference is simply dropped.
        /// </summary>
        protected override void OnDestroy()
        {
            for (int i = 0; i < Equip.Length; i++)
            {
                UnityEngine.Object.Destroy(Equip[i]);
            }
            Equip = null;
            if (FNeedDestroyHum)
            {
                g_Func.DestroyAndGC(Hum);
            }
            Hum = null;
            base.OnDestroy();
        }
        /// <summary>
        /// Returns the role to a blank state so it can be reused. The equipment instances are
        /// cleared in place rather than recreated.
        /// </summary>
        public void DoReset()
        {
            for (int i = 0; i < Equip.Length; i++)
            {
                Equip[i].Clear();
            }
            // An owned Hum is destroyed, and ownership is cleared before Hum is nulled. A later
            // CreateSelfHum will therefore create a new instance.
            if (FNeedDestroyHum)
            {
                g_Func.DestroyAndGC(Hum);
            }
            FNeedDestroyHum = false;
            Hum = null;
            PicID = 0;
            Sex = 0;

            Name = null;
            Pallet = new rPallet();
            Rj = 0;
            Step = 0;
            Pose_Kind = 0;
            LastPose_Kind = 0;
            Beh_Kind = 0;
            HeadStyle = 0;
            BodyStyle = 0;
            ID = 0;
            X = 0;
            Y = 0;
            Width = 0;
            Height = 0;
            desX = 0;
            desY = 0;
            desXY = null;
            Residual_X = null;
            Residual_Y = null;
            start_point = 0;
            start_x = 0;
            start_y = 0;
            now_step = 0;
            total_step = 0;
            direction = 0;
            Lastdirection = 0;
            alive = false;
            arrive = false;
            Move_speed = 0;
            // The timestamps are reset from System.DateTime.Now, while the movement and timer
            // methods measure against WL.RealTimeNow.
            OldTime = System.DateTime.Now;
            OverTime = System.DateTime.Now;
            ResidualTime = System.DateTime.Now;
            bathStep = 0;
            bathDr = 0;
            DexY = 0;
        }
        /// <summary>
        /// Makes sure Hum exists. It creates and takes ownership when Hum is missing, and resets
        /// Hum only when this role owns it. A Hum supplied from outside is left unchanged and
        /// FNeedDestroyHum stays false.
        /// </summary>
        public void CreateSelfHum()
        {
            if (!Hum)
            {
                Hum = ScriptableObject.CreateInstance<Cplayer>();
                FNeedDestroyHum = true;
            }
            else
            {
                if (FNeedDestroyHum)
                {
                    Hum.Reset();
                }
            }
        }
        /// <summary>
        /// Returns a facing 0..7 from point M toward point O, but only when iadir is 255; any other
        /// iadir is returned as given. Example: M(100,100) and O(80,110) give X 20, Y 10 and Px
        /// about 0.5. O has the smaller x and larger y, so the result is 3.
        /// </summary>
        public Byte Direction2(int iMx, int iMy, int iOx, int iOy, int iadir)
        {
            int TempInt, X, Y;
            double Px;
            Byte __result__;
            Y = Mathf.Abs(iOy - iMy);
            X = Mathf.Abs(iOx - iMx);
            // Px is the y-to-x distance ratio; the 0.001 keeps it finite for a purely vertical
            // offset. A Px between 0.25 and 2 selects one of the four diagonals (1, 3, 5, 7).
            Px = Y / (X + 0.001f);
            if (iadir == 255)
            {
                if (iOx < iMx && iOy > iMy && Px > 0.25 && Px < 2)
                {
                    TempInt = 3;
                }
                else
                    if (iOx < iMx && iOy < iMy && Px > 0.25 && Px < 2)
                    {
                        TempInt = 1;
                    }
                    else
                        if (iOx > iMx && iOy > iMy && Px > 0.25 && Px < 2)
                        {
                            TempInt = 5;
                        }
                        else
                            if (iOx > iMx && iOy < iMy && Px > 0.25 && Px < 2)
                            {
                                TempInt = 7;
                            }
                            else
                                if (iOx > iMx && Px <= 0.25)
                                {
                                    // A Px of 0.25 or less counts as horizontal: 6 when O lies at
                                    // larger x, 2 when it lies at smaller x.
                                    TempInt = 6;
                                }
                                else
                                    if (iOx < iMx && Px <= 0.25)
                                    {
                                        TempInt = 2;
                                    }
                                    else
                                        if (iOy > iMy)
                                        {
                                            // The remaining cases count as vertical: 4 when O has
                                            // larger y, 0 when it has smaller y. Example:
                                            // M(100,100) and O(99,120) give Px about 20, so the
                                            // result is 4.
                                            TempInt = 4;
                                        }
                                        else
                                            if (iOy < iMy)
                                            {
                                                TempInt = 0;
                                            }
                                            else
                                            {
                                                // Identical points fall through every test and
                                                // return iadir, which is 255 on this path.
                                                TempInt = iadir;
                                            }
            }
            else
                TempInt = iadir;

            __result__ = (byte)TempInt;
            return __result__;
        }
        /// <summary>
        /// For the listed Pose_Kind values, the eight facings collapse to two: 0..3 become 0 and
        /// 4..7 become 1. For any other pose, aRj is returned unchanged.
        /// </summary>
        private Byte ReCheck_Direction(Byte aRj)
        {
            Byte __result__ = aRj;
            switch (Pose_Kind)
            {
                case 26:
                case 28:
                case 30:
                case 32:
                case 34:
                case 36:
                case 38:
                case 40:
                case 42:
                case 44:
                case 62:
                case 64:
                case 16:
                    if (aRj == 0 || aRj == 1 || aRj == 2 || aRj == 3)
                    {
                        __result__ = 0;

                    }
                    else
                    {
                        __result__ = 1;
                    }
                    break;
            }
            return __result__;
        }
        /// <summary>
        /// Keeps a short trail of earlier positions in slots 1..5. Slot 1 is the newest and slot 0
        /// is never written here. The arrays are created on first use.
        /// </summary>
        public void GetResidualXY()
        {
            if (Residual_X == null)
                Residual_X = new int[6];
            if (Residual_Y == null)
                Residual_Y = new int[6];
            // The trail advances at most once per 100 ms, so slots stay about that far apart in
            // time however often the method is called.
            if (Mathf.Round((float)(WL.RealTimeNow - ResidualTime).TotalMilliseconds) > 100)
            {
                // Shifts from the high end down so no entry is overwritten before it is copied.
                // Example: after positions A, B and C are recorded, slots 1..5 hold C, B, A, 0, 0.
                for (int i = 5; i >= 2; i--)
                {
                    Residual_X[i] = Residual_X[i - 1];
                    Residual_Y[i] = Residual_Y[i - 1];
                }
                Residual_X[1] = X;
                Residual_Y[1] = Y;
                ResidualTime = WL.RealTimeNow;
            }
        }
        /// <summary>
        /// Same time-scaled stepping and snapping as the picture struct's GetPosition. It also
        /// records a trail point before moving, and uses strict comparisons, so an axis already at
        /// its target gets no step.
        /// </summary>
        public void GetPosition()
        {


            int Ax = 0, Ay = 0;
            int Daxy = 0;
            double[] DPoses = new double[11] {
                0.1200,0.0008, 0.008, 0.08, 0.12, 
				0.4000, 4.0000, 40.0000, 
				0, 0, 0};

            double k = 0, DeltaTime, DeltaX, DeltaY;

            double __DeltaXY_K = 0;
            double __DeltaXY_All = 0;
            double __DeltaXY_K2 = 0;
            double __DeltaXY_All2 = 0;

            k = DPoses[0];


            DeltaTime = Mathf.Round((float)(WL.RealTimeNow - OldTime).TotalMilliseconds);
            // Runs before X/Y change, so the trail stores the position from before this call's
            // step.
            GetResidualXY();
            OldTime = WL.RealTimeNow;

            switch (Move_speed)
            {
                case 1:
                    k = DPoses[1];
                    break;
                case 2:
                    k = DPoses[2];
                    break;
                case 3:
                    k = DPoses[3];
                    break;
                case 4:
                    k = DPoses[4];
                    break;
                case 5:
                    k = DPoses[5];
                    break;
                case 6:
                    k = DPoses[6];
                    break;
                case 7:
                    k = DPoses[7];
                    break;
            }
            Daxy = (int)Mathf.Round((float)(DeltaTime * k));
            DeltaX = Mathf.Abs(desX - X);
            DeltaY = Mathf.Abs(desY - Y);

            if (DeltaX < Daxy && DeltaY < Daxy)
            {
                X = desX;
                Y = desY;
                return;
            }

            if (DeltaY > DeltaX)
            {
                __DeltaXY_K = DeltaY / (DeltaX + 0.001);
            }
            else
            {
                __DeltaXY_All = DeltaX / (DeltaY + 0.001);
            }
            __DeltaXY_K2 = Daxy / (__DeltaXY_K + 0.001);
            __DeltaXY_All2 = Daxy / (__DeltaXY_All + 0.001);
            if (__DeltaXY_K2 > Daxy)
            {
                __DeltaXY_K2 = Daxy;
            }
            if (__DeltaXY_All2 > Daxy)
            {
                __DeltaXY_All2 = Daxy;
            }

            // Strict < and > leave Ax or Ay at 0 when that coordinate already equals its target.
            if (X < desX)
            {
                Ax = (int)Mathf.Round((float)__DeltaXY_K2);

            }
            else
                if (X > desX)
                {
                    Ax = -(int)Mathf.Round((float)__DeltaXY_K2);
                }


            if (Y < desY)
            {
                Ay = (int)Mathf.Round((float)__DeltaXY_All2);

            }
            else
                if (Y > desY)
                {
                    Ay = -(int)Mathf.Round((float)__DeltaXY_All2);
                }



            X = X + Ax;
            Y = Y + Ay;
        }
        public void SetPosition(int iSrcX, int iSrcY, int iObjX, int iObjY)
        {
            X = iSrcX;
            Y = iSrcY;

            desX = iObjX;
            desY = iObjY;
        }
        /// <summary>
        /// Unpacks a decimal-packed color code into three pallet parts chosen by Kind. Each part
        /// takes three digits of Patt, and each digit becomes one of its A/B/C components. Example:
        /// Kind 1 with Patt 123456789 sets hat to 1,2,3, hair to 4,5,6 and derma to 7,8,9. A Kind
        /// outside 1..5 changes nothing.
        /// </summary>
        public void SeparatePatt(int Patt, int Kind)
        {
            switch (Kind)
            {
                case 1:
                    // The top group is Patt / 1000000. For a Patt above 999999999, this group has
                    // more than three digits, and its A value exceeds 9.
                    int TempInt = Patt / 1000000;
                    Pallet.HatColorA = (byte)(TempInt / 100);
                    Pallet.HatColorB = (byte)(TempInt / 10 % 10);
                    Pallet.HatColorC = (byte)(TempInt % 10);
                    TempInt = Patt / 1000 % 1000;
                    Pallet.HairColorA = (byte)(TempInt / 100);
                    Pallet.HairColorB = (byte)(TempInt / 10 % 10);
                    Pallet.HairColorC = (byte)(TempInt % 10);
                    TempInt = Patt % 1000;
                    Pallet.DermaColorA = (byte)(TempInt / 100);
                    Pallet.DermaColorB = (byte)(TempInt / 10 % 10);
                    Pallet.DermaColorC = (byte)(TempInt % 10);
                    break;
                case 2:
                    TempInt = Patt / 1000000;
                    Pallet.ClothesColorA = (byte)(TempInt / 100);
                    Pallet.ClothesColorB = (byte)(TempInt / 10 % 10);
                    Pallet.ClothesColorC = (byte)(TempInt % 10);
                    TempInt = Patt / 1000 % 1000;
                    Pallet.Orna1ColorA = (byte)(TempInt / 100);
                    Pallet.Orna1ColorB = (byte)(TempInt / 10 % 10);
                    Pallet.Orna1ColorC = (byte)(TempInt % 10);
                    TempInt = Patt % 1000;
                    Pallet.Orna2ColorA = (byte)(TempInt / 100);
                    Pallet.Orna2ColorB = (byte)(TempInt / 10 % 10);
                    Pallet.Orna2ColorC = (byte)(TempInt % 10);
                    break;
                case 3:
                    TempInt = Patt / 1000000;
                    Pallet.Orna3ColorA = (byte)(TempInt / 100);
                    Pallet.Orna3ColorB = (byte)(TempInt / 10 % 10);
                    Pallet.Orna3ColorC = (byte)(TempInt % 10);
                    TempInt = Patt / 1000 % 1000;
                    Pallet.Orna4ColorA = (byte)(TempInt / 100);
                    Pallet.Orna4ColorB = (byte)(TempInt / 10 % 10);
                    Pallet.Orna4ColorC = (byte)(TempInt % 10);
                    TempInt = Patt % 1000;
                    Pallet.ShoeColorA = (byte)(TempInt / 100);
                    Pallet.ShoeColorB = (byte)(TempInt / 10 % 10);
                    Pallet.ShoeColorC = (byte)(TempInt % 10);
                    break;
                case 4:
                    TempInt = Patt / 1000000;
                    Pallet.WeaponBaseColorA = (byte)(TempInt / 100);
                    Pallet.WeaponBaseColorB = (byte)(TempInt / 10 % 10);
                    Pallet.WeaponBaseColorC = (byte)(TempInt % 10);
                    TempInt = Patt / 1000 % 1000;
                    Pallet.WeaponOrna1ColorA = (byte)(TempInt / 100);
                    Pallet.WeaponOrna1ColorB = (byte)(TempInt / 10 % 10);
                    Pallet.WeaponOrna1ColorC = (byte)(TempInt % 10);
                    TempInt = Patt % 1000;
                    Pallet.HandRingColorA = (byte)(TempInt / 100);
                    Pallet.HandRingColorB = (byte)(TempInt / 10 % 10);
                    Pallet.HandRingColorC = (byte)(TempInt % 10);
                    break;
                // Kind 5 fills clothes and orna1 like Kind 2, but sends the third group to shoe
                // instead of orna2.
                case 5:
                    TempInt = Patt / 1000000;
                    Pallet.ClothesColorA = (byte)(TempInt / 100);
                    Pallet.ClothesColorB = (byte)(TempInt / 10 % 10);
                    Pallet.ClothesColorC = (byte)(TempInt % 10);
                    TempInt = Patt / 1000 % 1000;
                    Pallet.Orna1ColorA = (byte)(TempInt / 100);
                    Pallet.Orna1ColorB = (byte)(TempInt / 10 % 10);
                    Pallet.Orna1ColorC = (byte)(TempInt % 10);
                    TempInt = Patt % 1000;
                    Pallet.ShoeColorA = (byte)(TempInt / 100);
                    Pallet.ShoeColorB = (byte)(TempInt / 10 % 10);
                    Pallet.ShoeColorC = (byte)(TempInt % 10);
                    break;
            }
        }
        /// <summary>
        /// Position value cleared by DoReset together with the other coordinates.
        /// </summary>
        public int DexY;
    }
}

namespace Game.Logic
{
    /// <summary>
    /// Keeps the owning organization's serial, ensign and name as read from server packets, and
    /// classifies scene numbers as organization-fight scenes. Its scene checks also decide whether
    /// setting up a stall is refused.
    /// </summary>
    public class CCastleManage : MonoBehaviour
    {
        /// <summary>
        /// Scene numbers 1..3 count for both checks, while 4..6 count only in IsInOrgAllScene.
        /// </summary>
        private const ushort C_OrgFightScene_1 = 10065;
        private const ushort C_OrgFightScene_2 = 10066;
        private const ushort C_OrgFightScene_3 = 10068;
        private const ushort C_OrgFightScene_4 = 11128;
        private const ushort C_OrgFightScene_5 = 11129;
        private const ushort C_OrgFightScene_6 = 11130;
        //攻城战场景
        // 占领方公会编号
        public uint OwnerOrgSerial = 0;
        //占领占用的旗帜编号
        public int OwnerEnsignIndex = 0;

        // 占领方公会名称
        public string OwnerOrgName = string.Empty;

        public void RevMsgs(string strPacket)
        {
            int iPos = 1;
            byte FMsgKind = (byte)CBaseConnect.PacketReadOne(strPacket, Connect.E_PacketReadType.eByte, ref iPos);
        }
        /// <summary>
        /// Reads a length byte, then that many characters, then the serial as a DWord and the
        /// ensign index as an int; the order must match the packet. iPos is passed by value, so the
        /// caller's position does not advance.
        /// </summary>
        public void RevOwnerOrgName(string strPacket, int iPos)
        {
            // The length is one byte, so the name occupies at most 255 bytes before conversion to
            // a string.
            byte nLen = (byte)CBaseConnect.PacketReadOne(strPacket, Connect.E_PacketReadType.eByte, ref iPos);
            byte[] szTemp = (byte[])CBaseConnect.PacketReadOne(strPacket, Connect.E_PacketReadType.eCharArray, ref iPos, (int)nLen);
            OwnerOrgSerial = (uint)CBaseConnect.PacketReadOne(strPacket, Connect.E_PacketReadType.eDWord, ref iPos);
            OwnerEnsignIndex = (int)CBaseConnect.PacketReadOne(strPacket, Connect.E_PacketReadType.eInt, ref iPos);
            OwnerOrgName = GTransWordsFunc.GetString(szTemp);
        }


        /// <summary>
        /// Static check on the in-game player's current scene. It returns false when there is no
        /// player yet.
        /// </summary>
        public static bool IsInWarScene()
        {
            Cplayer player = WL.InGamePlayer;
            if (player == null)
            {
                return false;
            }

            // Only the first three fight-scene constants count here.
            switch (player.SceneNum)
            {
                case C_OrgFightScene_1:
                case C_OrgFightScene_2:
                case C_OrgFightScene_3:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Accepts all six organization-fight scene numbers. Unlike IsInWarScene, it takes the
        /// scene as an argument instead of reading the player's.
        /// </summary>
        public bool IsInOrgAllScene(ushort wSceneID)
        {
            bool bRet = false;
            switch (wSceneID)
            {
                case C_OrgFightScene_1:
                case C_OrgFightScene_2:
                case C_OrgFightScene_3:
                case C_OrgFightScene_4:
                case C_OrgFightScene_5:
                case C_OrgFightScene_6:
                    return true;
                default:
                    return bRet;
            }
        }

        /// <summary>
        /// Returns true when stall setup is refused, showing a short message for one second first.
        /// That happens only inside the three scenes that IsInWarScene accepts.
        /// </summary>
        public bool isRestricVender()
        {
            bool bRet = false;
            if (IsInWarScene())
            {
                UIHandle.AC_shortMsgForm.showMsg("攻城战场景不可摆摊", 1f);
                bRet = true;
            }
            return bRet;
        }
    }
}
