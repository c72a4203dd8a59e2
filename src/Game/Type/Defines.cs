/*
 * Holds the data types for scene event files. The structs fill their fields one after another from
 * a byte array through gDataFunc.ReadData, sharing a read position passed by ref, so the order of
 * reads in each constructor is the byte layout. The classes are ScriptableObject-based
 * (CBaseClientObj) and model a scene's NPCs, doors, mines, goods, events, groups, interactions,
 * conveys and battles. Each class allocates fixed-size arrays in OnEnable and, in OnDestroy, hands
 * the objects it holds to g_Func.DestroyAndGC. TRE_Scene owns one instance of each manager, made
 * with ScriptableObject.CreateInstance.
 */
using System;
using Game.Utility.Data;
using UnityEngine;

namespace Game.Type
{
    #region "Events"

    namespace Events
    {

        // '***************************
        // '* 以下是事件檔的接口類型 *
        // '***************************
        public struct rd_ReParaNode
        {
            [SerializeField]
            public byte No;
            public bool Used;

            public byte Speed;

            public byte PosNum;
            public TPoint[] Position;

            /// <summary>
            /// Reads No, Used, Speed and PosNum, then exactly 11 TPoint records (indices 0 to 10).
            /// The number of points read does not depend on PosNum, so this record always takes the
            /// same room in the stream.
            /// </summary>
            public rd_ReParaNode(byte[] aryDataBytes, ref int iReadPos)
            {
                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out No);
                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out Used);

                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out Speed);

                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out PosNum);
                Position = new TPoint[11];
                for (int i = 0; i <= 10; i++)
                {
                    Position[i] = new TPoint(aryDataBytes, ref iReadPos);
                }
            }

            public void SetNo(int iVal)
            {
                // Convert.ToByte throws OverflowException for values outside 0 to 255. The plain
                // cast in rdItrSubItem.SetNo wraps instead.
                No = Convert.ToByte(iVal);
            }

            public void SetUsed(bool bVal)
            {
                Used = bVal;
            }
        }

        public struct rRESceneInfo
        {
            [SerializeField]
            public ushort No;
            public byte Tag;
            public string Name;

            const int E_MaxName = 21;

            /// <summary>
            /// No, Tag and Name are read in that order with the extra arguments 0 and false. Name
            /// receives E_MaxName (21) as its string length argument.
            /// </summary>
            public rRESceneInfo(byte[] aryBytes, ref int iReadPos)
            {
                gDataFunc.ReadData(aryBytes, ref iReadPos, out No, 0, false);
                gDataFunc.ReadData(aryBytes, ref iReadPos, out Tag, 0, false);
                gDataFunc.ReadData(aryBytes, ref iReadPos, out Name, E_MaxName, false);
            }
        };

        public struct rdItrSubItem
        {
            [SerializeField]
            public byte No;
            public ushort DbNo;
            public byte DbKind;
            public byte Kind;

            public rdItrSubItem(byte[] aryBytes, ref int iReadPos)
            {
                gDataFunc.ReadData(aryBytes, ref iReadPos, out No);
                gDataFunc.ReadData(aryBytes, ref iReadPos, out DbNo);
                gDataFunc.ReadData(aryBytes, ref iReadPos, out DbKind);       //貨物學習資料的種類
                gDataFunc.ReadData(aryBytes, ref iReadPos, out Kind);
            }

            public void SetNo(int iVal)
            {
                // The cast keeps only the low 8 bits, so 300 is stored as 44.
                this.No = (byte)iVal;
            }

            public override string ToString()
            {
                // Gives text such as "[rdItrSubItem] No: 3 DbNo: 120 DbKind: 1 Kind: 2".
                return string.Format("[rdItrSubItem] No: " + No.ToString() + " DbNo: " + DbNo.ToString() + " DbKind: " + DbKind.ToString() + " Kind: " + Kind.ToString());
            }
        }

        public struct rdEmgHead
        {
            [SerializeField]
            public double MakeTime;
            public int FileCount;

            public rdEmgHead(byte[] aryBytes, ref int iReadPos)
            {
                // The double MakeTime comes before the int FileCount. Swapping these reads would
                // shift every later field read from the same position.
                gDataFunc.ReadData(aryBytes, ref iReadPos, out MakeTime, 0, false);
                gDataFunc.ReadData(aryBytes, ref iReadPos, out FileCount, 0, false);
            }
        };

        public struct rdEveMrgHead
        {
            [SerializeField]
            public ushort EveNo;
            public ushort BGroundNo;
            public int Pos;
            public ushort Size;

            public rdEveMrgHead(byte[] aryBytes, ref int iReadPos)
            {
                // The four header fields are read in the order EveNo, BGroundNo, Pos, Size, each
                // continuing from the shared iReadPos.
                gDataFunc.ReadData(aryBytes, ref iReadPos, out this.EveNo, 0, false);
                gDataFunc.ReadData(aryBytes, ref iReadPos, out BGroundNo, 0, false);
                gDataFunc.ReadData(aryBytes, ref iReadPos, out Pos, 0, false);
                gDataFunc.ReadData(aryBytes, ref iReadPos, out Size, 0, false);
            }
        };

        public struct rdResult
        {
            [SerializeField]
            public byte No;

            public byte ParaMain;
            public ushort ParaKind;
            public ushort ParaStyle;

            public ushort ParaType;
            public byte ParaOpt;
            public int ParaVal;
            public byte GroupNo;
            public int ParaClass1;
            public int ParaClass2;

            /// <summary>
            /// Field types in read order: byte, byte, ushort, ushort, ushort, byte, int, byte, int,
            /// int.
            /// </summary>
            public rdResult(byte[] aryDataBytes, ref int iReadPos)
            {
                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out No);
                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out ParaMain);
                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out ParaKind);

                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out ParaStyle);

                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out ParaType);
                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out ParaOpt);
                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out ParaVal);
                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out GroupNo);
                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out ParaClass1);
                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out ParaClass2);
            }
        };

        public struct rdCdn
        {
            [SerializeField]
            public byte No;
            public byte ParaMain;

            public ushort ParaKind;

            public ushort ParaStyle;
            public ushort ParaType;

            public byte ParaOpt;

            public int ParaVal;

            public byte GroupNum;
            public int ParaClass1;

            public int ParaClass2;

            /// <summary>
            /// Uses the same sequence of field types as rdResult; only the tenth-field name differs
            /// (GroupNum here, GroupNo there).
            /// </summary>
            public rdCdn(byte[] aryDataBytes, ref int iReadPos)
            {
                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out No);
                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out ParaMain);
                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out ParaKind);

                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out ParaStyle);
                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out ParaType);

                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out ParaOpt);
                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out ParaVal);

                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out GroupNum);
                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out ParaClass1);

                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out ParaClass2);
            }

        };

        public struct rdSceneHead
        {
            [SerializeField]
            public ushort MapNo;
            public ushort VerEveFmt;

            public rdSceneHead(byte[] aryBytes, ref int iReadPos)
            {
                // Uses the ReadData overload without the 0 and false arguments that the other
                // header structs pass.
                gDataFunc.ReadData(aryBytes, ref iReadPos, out MapNo);
                gDataFunc.ReadData(aryBytes, ref iReadPos, out VerEveFmt);
            }
        };

        /// <summary>
        /// Holds one condition record (Data) together with up to 31 owned TResultData objects.
        /// </summary>
        public class TCdnData : CBaseClientObj
        {
            public byte ResultNum;
            public TResultData[] ResultAry;

            [SerializeField]
            public rdCdn Data = new rdCdn();

            public TCdnData()
            {
            }

            protected override void OnEnable()
            {
                base.OnEnable();
                ResultNum = 0;
                // A new 31-slot array is created on each enable, and ResultNum goes back to 0.
                ResultAry = new TResultData[31];
            }

            protected override void OnDestroy()
            {
                if (ResultAry != null)
                {
                    for (int i = 0; i < ResultAry.Length; i++)
                    {
                        // The UnityEngine.Object bool conversion is false both for null and for
                        // already-destroyed objects, so only live results are passed to
                        // DestroyAndGC.
                        if (ResultAry[i])
                        {
                            Utility.g_Func.DestroyAndGC(ResultAry[i]);
                            ResultAry[i] = null;
                        }
                    }
                }
                ResultAry = null;
                ResultNum = 0;
                base.OnDestroy();
            }
        }

        public class TEveData : CBaseClientObj
        {
            [SerializeField]
            public ushort No;
            public byte OccurType;
            public string Name;
            public byte CdnNum;
            public TCdnData[] CdnAry;
            public byte EveType;        //0:一般 1:領北用

            public TEveData()
            {
            }

            protected override void OnEnable()
            {
                base.OnEnable();
                Name = string.Empty;
                CdnNum = 0;
                // Up to 31 condition slots; EveType starts at 0, meaning ordinary by the field's
                // comment.
                CdnAry = new TCdnData[31];
                EveType = 0;
            }

            protected override void OnDestroy()
            {
                Name = null;
                if (CdnAry != null)
                {
                    for (int i = 0; i < CdnAry.Length; i++)
                    {
                        // Unlike TCdnData, every slot is passed to DestroyAndGC whether it is null
                        // or not.
                        Utility.g_Func.DestroyAndGC(CdnAry[i]);
                        CdnAry[i] = null;
                    }

                    CdnAry = null;
                }

                CdnNum = 0;
                base.OnDestroy();
            }
        }

        public class TEveVender : CBaseClientObj
        {
            [SerializeField]
            public ushort No;
            public string Name;
            public byte BaseDefine;     //=5
            public int Left;

            public int Top;

            public byte EveNoNum;
            public byte[] EveNoAry;

            public byte LeadEveNoNum;
            public byte[] LeadEveNoAry;

            public byte SignIcon;   // 0 沒有 1 商 2 傳 3 學

            public TEveVender()
            {
            }


            protected override void OnEnable()
            {
                // Both event-number arrays get 11 byte slots, and BaseDefine and SignIcon are
                // reset. No, Name, Left and Top keep their current values.
                base.OnEnable();
                EveNoAry = new byte[11];
                LeadEveNoAry = new byte[11];
                BaseDefine = 5;
                SignIcon = 0;
            }

            protected override void OnDestroy()
            {
                EveNoAry = null;
                LeadEveNoAry = null;
                base.OnDestroy();
            }
        }

        public class TRe_Npc : TEveVender
        {
            [SerializeField]
            public int ID;
            public byte Dir;

            public byte MoveMode;      // MOVE
            public byte MoveSpeed;

            public byte NodeNum;

            // 當 NodeNum > 0 後才有效
            public TPoint[] NodeAry;
            public int[] NodeWaitTime;

            // 當 NodeNum = 0 時，以下的成員變數才有效
            public byte GoBackMode;
            public byte TraceMode;
            public int TraceRangeW;
            public int TraceRangeH;
            public ushort TraceGapTime;

            // 當 Npc 賣的是貨物時，則以下兩個值有效
            public byte BuyKind;
            public byte ParaNodeNum;
            public rd_ReParaNode[] ParaNodeAry;

            // '【記住】在將 cls_re_Npc 寫成單一檔時，
            // '          -> 只有下列兩值會寫出！
            public ushort AssignPose;       //怪物动画用
            public ushort AssignStep;       //怪物动画用
            public int BaseOffSetY;

            public TRe_Npc()
            {
            }

            protected override void OnEnable()
            {
                base.OnEnable();
                // Capacity is 51 path nodes with matching wait times and 11 goods parameter nodes.
                // ParaNodeAry holds structs, so each slot starts with a null Position array until
                // it is read.
                NodeAry = new TPoint[51];
                NodeWaitTime = new int[51];
                ParaNodeAry = new rd_ReParaNode[11];
                Dir = 5;
                MoveMode = 1;
                MoveSpeed = 2;
                NodeNum = 0;
                GoBackMode = 1;
                TraceMode = 1;
                TraceRangeW = 0;
                TraceRangeH = 0;
                TraceGapTime = 10;
                BuyKind = 0;
                ParaNodeNum = 0;
                AssignPose = 0;
                AssignStep = 255;
                BaseOffSetY = 0;
            }

            protected override void OnDestroy()
            {
                NodeAry = null;
                NodeWaitTime = null;
                ParaNodeAry = null;
                // base.OnDestroy then clears the event-number arrays held by TEveVender.
                base.OnDestroy();
            }
        }

        // '-->  : RE_Door

        public class TRE_Door : TEveVender
        {
            [SerializeField]
            public int Right;
            public int Bottom;
            public byte SignType;
            public int SignX;
            public int SignY;

            public TRE_Door()
            {
            }

            protected override void OnEnable()
            {
                // TRE_Door does not override OnDestroy, so TEveVender's clears the inherited
                // arrays.
                base.OnEnable();
                Right = 0;
                Bottom = 0;
                SignType = 3;
                SignX = 0;
                SignY = 0;
            }
        }

        // Message : RE_Mine

        public class TRE_Mine : TEveVender
        {
            [SerializeField]
            public int Right;
            public int Bottom;
            public byte MineSize_Type;   // 礦區的種類 大中小
            public byte OccurPercent;   // 礦區的出現機率 - 0 ~ 100

            public TRE_Mine()
            {
            }

            protected override void OnEnable()
            {
                base.OnEnable();
                Right = 0;
                Bottom = 0;
                MineSize_Type = 1;
                // Defaults a mine to type 1 with a 33 percent chance, within the 0 to 100 range
                // given on the field.
                OccurPercent = 33;
            }
        }

        // Message:TRE_Goods
        public class TRE_Goods : TEveVender
        {
            [SerializeField]
            public int ID;
            public ushort RebornTime;
            public bool bEnableEve;
            public int BaseOffSetY;
            /// <summary>
            /// Has no OnEnable override, so only TEveVender's defaults apply. RebornTime,
            /// bEnableEve and BaseOffSetY stay at zero or false until set.
            /// </summary>
            public TRE_Goods()
            {
            }
        }

        public class TResultData : CBaseClientObj
        {
            [SerializeField]
            public rdResult Data = new rdResult();

            public TResultData()
            {
            }

            public void ReadFromBytes(byte[] aryDataBytes, ref int iReadPos)
            {
                // Replaces Data as a whole and leaves iReadPos just past the result record.
                this.Data = new rdResult(aryDataBytes, ref iReadPos);
            }

        }

        public abstract class TBasePart : CBaseClientObj
        {
            [SerializeField]
            public ushort No;
            public ushort LinkNum;

            /// <summary>
            /// Abstract with a protected constructor, so only subclasses such as TConvey and
            /// TInteract are created.
            /// </summary>
            protected TBasePart()
            {
            }
        }

        public class TRE_Scene : CBaseClientObj
        {
            public int No; //场景号

            public ushort NpcNum; //npc数量
            public TRe_Npc[] NpcAry; //npc陣列，由NpcNum指定長度

            public ushort DoorNum; //传送门数量
            public TRE_Door[] DoorAry;

            public ushort MineNum; //场景中的矿点数量
            public TRE_Mine[] MineAry;

            public ushort GoodsNum; //场景中的物品数量
            public TRE_Goods[] GoodsAry;

            public ushort EveNum; //自己做事件的数量
            public TEveData[] EveAry;

            public ushort LeadEveNum; //领北用事件数量
            public TEveData[] LeadEveAry;

            public TItrMng ItrMng; //协谈库

            public TGroupMng GroupMng;

            public TCvyMng CvyMng; //传送点

            public TBattleMng BattleMng; //战区

            public TGroupMng LeadGroupMng; //领北用副程式

            [SerializeField]
            public rdSceneHead Data = new rdSceneHead();

            public TRE_Scene()
            {
            }

            protected override void OnEnable()
            {
                base.OnEnable();
                // Fixed capacities: 101 NPCs, 301 doors, 31 mines, 256 goods, 101 events and 51
                // lead events. Fresh manager instances are created on every enable.
                NpcAry = new TRe_Npc[101];
                DoorAry = new TRE_Door[301];

                MineAry = new TRE_Mine[31];
                GoodsAry = new TRE_Goods[256];
                EveAry = new TEveData[101];
                LeadEveAry = new TEveData[51];
                ItrMng = ScriptableObject.CreateInstance<TItrMng>();
                GroupMng = ScriptableObject.CreateInstance<TGroupMng>();
                CvyMng = ScriptableObject.CreateInstance<TCvyMng>();
                BattleMng = ScriptableObject.CreateInstance<TBattleMng>();
                LeadGroupMng = ScriptableObject.CreateInstance<TGroupMng>();
            }

            /// <summary>
            /// Typed arrays such as TRe_Npc[] are accepted through array covariance. Storing null
            /// into a slot is allowed under covariance, so clearing cannot throw
            /// ArrayTypeMismatchException.
            /// </summary>
            private void DelAryObjs(CBaseClientObj[] aryObj)
            {
                if (aryObj == null)
                {
                    return;
                }

                for (int i = 0; i < aryObj.Length; i++)
                {
                    Utility.g_Func.DestroyAndGC(aryObj[i]);
                    aryObj[i] = null;
                }
            }

            protected override void OnDestroy()
            {
                // Elements of each array are destroyed before the arrays and managers are
                // released, and base.OnDestroy runs last.
                DelAryObjs(NpcAry);
                DelAryObjs(DoorAry);
                DelAryObjs(MineAry);
                DelAryObjs(GoodsAry);
                DelAryObjs(EveAry);
                DelAryObjs(LeadEveAry);

                Utility.g_Func.DestroyAndGC(ItrMng);
                Utility.g_Func.DestroyAndGC(GroupMng);
                Utility.g_Func.DestroyAndGC(CvyMng);
                Utility.g_Func.DestroyAndGC(BattleMng);
                Utility.g_Func.DestroyAndGC(LeadGroupMng);

                NpcAry = null;
                DoorAry = null;
                MineAry = null;
                GoodsAry = null;
                EveAry = null;
                LeadEveAry = null;
                ItrMng = null;
                GroupMng = null;
                CvyMng = null;
                BattleMng = null;
                LeadGroupMng = null;
                base.OnDestroy();
            }
        }

        public class TConvey : TBasePart
        {
            [SerializeField]
            public string Name;                                //strName 如城内传送点
            public ushort DestNo;
            public int AppearX;
            public int AppearY;
            public byte AppearDir;                               //出去这張後的朝向

            public TConvey()
            {
            }

            protected override void OnEnable()
            {
                base.OnEnable();
                DestNo = 0;
                AppearX = 0;
                AppearY = 0;
                // A convey exit defaults to direction 5, the same default TRe_Npc gives Dir.
                AppearDir = 5;
            }
        }

        public class TCvyMng : CBaseClientObj
        {
            [SerializeField]
            public ushort CvyNum;
            public TConvey[] CvyAry;

            public TCvyMng()
            {
            }

            protected override void OnEnable()
            {
                base.OnEnable();
                CvyNum = 0;
                // Room for 301 conveys; CvyNum starts at 0.
                CvyAry = new TConvey[301];
            }

            protected override void OnDestroy()
            {
                if (CvyAry != null)
                {
                    for (int i = 0; i < CvyAry.Length; i++)
                    {
                        Utility.g_Func.DestroyAndGC(CvyAry[i]);
                        CvyAry[i] = null;
                    }

                    CvyAry = null;
                }

                base.OnDestroy();
            }
        }

        public struct rdBattleMember
        {
            [SerializeField]
            public ushort ID;
            public byte Idx;

            public rdBattleMember(byte[] aryDataBytes, ref int iReadPos)
            {
                // ID is read before Idx.
                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out ID);
                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out Idx);
            }
        }

        public class TBattle : TEveVender
        {
            [SerializeField]
            public rdBattleMember[,] MemberAry;

            public byte LeftMemberNum;
            public byte RightMemberNum;
            public byte MusicType;

            public ushort LinkNum;
            public bool bCantJoin;
            public bool bCantWin;

            public TBattle()
            {
            }

            protected override void OnEnable()
            {
                base.OnEnable();
                // A 3 by 25 grid of member structs, created again on each enable. The counts start
                // at 0.
                MemberAry = new rdBattleMember[3, 25];
                LeftMemberNum = 0;
                RightMemberNum = 0;
                MusicType = 1;
                bCantJoin = false;
                bCantWin = false;
            }

            protected override void OnDestroy()
            {
                MemberAry = null;
                base.OnDestroy();
            }
        }

        public class TGroupItem : CBaseClientObj
        {
            [SerializeField]
            public ushort No;
            public byte Percent;                          // 机率性

            public TGroupItem()
            {
            }

            public virtual void ReadFromBytes(byte[] aryDataBytes, ref int iReadPos)
            {
                // Reads No, then Percent. TGroup overrides this with its own layout and does not
                // call this version.
                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out No);
                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out Percent);
            }
        }

        public class TGroup : TGroupItem
        {
            [SerializeField]
            public byte Group_Mode;
            public ushort EveNo;
            public byte CdnNo;
            public ushort GroupItemNum;
            public TGroupItem[] GroupItemAry;

            public TGroup()
            {
            }

            protected override void OnEnable()
            {
                base.OnEnable();
                GroupItemNum = 0;
                GroupItemAry = new TGroupItem[31];
                // Percent is inherited from TGroupItem and reset here together with the group
                // fields.
                Percent = 0;
                Group_Mode = 1;
            }

            protected override void OnDestroy()
            {
                DoClear();
                GroupItemAry = null;
                base.OnDestroy();
            }

            private void DoClear()
            {
                if (GroupItemAry != null)
                {
                    for (int i = 0; i < GroupItemAry.Length; i++)
                    {
                        Utility.g_Func.DestroyAndGC(GroupItemAry[i]);
                        GroupItemAry[i] = null;
                    }
                }
            }

            public override void ReadFromBytes(byte[] aryDataBytes, ref int iReadPos)
            {
                String szGroupName = null;
                // The 20-length group name is read only to move iReadPos forward; it is not
                // stored.
                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out szGroupName, 20);
                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out Group_Mode);
                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out EveNo);
                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out CdnNo);
                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out Percent);
                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out GroupItemNum);

                // Any items from an earlier read are destroyed before new ones are read.
                DoClear();

                if (GroupItemNum > 0)
                {
                    // Items fill slots 1 to GroupItemNum and slot 0 stays empty. With 31 slots,
                    // GroupItemNum must be at most 30.
                    for (int i = 1; i <= GroupItemNum; i++)
                    {
                        // After DoClear every slot is null, so each item read here is a newly
                        // created TGroupItem.
                        if (!GroupItemAry[i])
                        {
                            GroupItemAry[i] = ScriptableObject.CreateInstance<TGroupItem>();
                        }

                        GroupItemAry[i].ReadFromBytes(aryDataBytes, ref iReadPos);
                    }
                }
            }
        }

        public class TGroupMng : CBaseClientObj
        {
            [SerializeField]
            public ushort GrpNum;
            public TGroup[] GrpAry;

            public TGroupMng()
            {
            }

            protected override void OnEnable()
            {
                base.OnEnable();
                GrpNum = 0;
                GrpAry = new TGroup[151];
            }

            protected override void OnDestroy()
            {
                GrpNum = 0;
                DoClear();
                GrpAry = null;
                base.OnDestroy();
            }

            private void DoClear()
            {
                if (GrpAry != null && GrpAry.Length > 0)
                {
                    for (int i = 0; i < GrpAry.Length; i++)
                    {
                        if (GrpAry[i])
                        {
                            Utility.g_Func.DestroyAndGC(GrpAry[i]);
                            GrpAry[i] = null;
                        }
                    }
                }
            }

            public void ReadFromBytes(byte[] aryDataBytes, ref int iReadPos)
            {
                // Each group entry in the stream starts with its ushort slot index, followed by
                // the group record.
                ushort eind = 0;

                DoClear();

                gDataFunc.ReadData(aryDataBytes, ref iReadPos, out GrpNum);

                for (int i = 1; i <= GrpNum; i++)
                {
                    gDataFunc.ReadData(aryDataBytes, ref iReadPos, out eind);
                    // Groups are stored by the index read from the data, not by their order, so
                    // eind must be below 151. For GrpNum 2 with indices 5 and 9, only slots 5 and
                    // 9 are filled. A repeated index reuses and rereads the same TGroup.
                    if (!GrpAry[eind])
                    {
                        GrpAry[eind] = ScriptableObject.CreateInstance<TGroup>();
                    }

                    // TGroup.ReadFromBytes does not read No, so the slot index set here remains
                    // the group's number.
                    GrpAry[eind].No = eind;
                    GrpAry[eind].ReadFromBytes(aryDataBytes, ref iReadPos);
                }

            }//ReadFromBytes()
        }//class

        public class TInteract : TBasePart
        {
            [SerializeField]
            public String Name;
            public byte FormKind;
            public byte SubItemNum;
            public rdItrSubItem[] SubItemAry;

            public TInteract()
            {
            }

            protected override void OnEnable()
            {
                base.OnEnable();
                SubItemNum = 0;
                // Up to 11 sub-item structs; FormKind starts at 1.
                SubItemAry = new rdItrSubItem[11];
                FormKind = 1;
            }

            protected override void OnDestroy()
            {
                SubItemAry = null;
                base.OnDestroy();
            }
        }

        public class TItrMng : CBaseClientObj
        {
            [SerializeField]
            public ushort ItrNum;
            public TInteract[] ItrAry;

            public TItrMng()
            {
            }

            protected override void OnEnable()
            {
                base.OnEnable();
                ItrNum = 0;
                // Up to 51 interactions; ItrNum starts at 0.
                ItrAry = new TInteract[51];
            }

            protected override void OnDestroy()
            {
                if (ItrAry != null)
                {
                    for (int i = 0; i < ItrAry.Length; i++)
                    {
                        Utility.g_Func.DestroyAndGC(ItrAry[i]);
                        ItrAry[i] = null;
                    }

                    ItrAry = null;
                }

                base.OnDestroy();
            }
        }

        public class TBattleMng : CBaseClientObj
        {
            [SerializeField]
            public ushort BattleNum;
            public TBattle[] BattleAry;

            public TBattleMng()
            {
            }

            protected override void OnEnable()
            {
                base.OnEnable();
                BattleNum = 0;
                // Up to 101 battles; BattleNum starts at 0.
                BattleAry = new TBattle[101];
            }

            protected override void OnDestroy()
            {
                if (BattleAry != null)
                {
                    for (int i = 0; i < BattleAry.Length; i++)
                    {
                        Utility.g_Func.DestroyAndGC(BattleAry[i]);
                        BattleAry[i] = null;
                    }

                    BattleAry = null;
                }

                base.OnDestroy();
            }
        }

        /// <summary>
        /// Has no byte-reading constructor. Both fields are set through the setters, whose
        /// Convert.ToByte calls throw for values outside 0 to 255.
        /// </summary>
        public struct rd_ReSceneEveInfo
        {
            [SerializeField]
            public byte VenderKind;
            public byte EveAryIdx;

            public void SetVenderKind(int iVal)
            {
                VenderKind = Convert.ToByte(iVal);
            }

            public void SetEveAryIdx(int iVal)
            {
                EveAryIdx = Convert.ToByte(iVal);
            }

        };

        #endregion // Events

    } // Type
} // Game
