/*
 * Holds the runtime objects for scene events: roles and enemies, doors and mines, events with
 * their conditions and results, fights, dialogue surfaces, and small value structs for images,
 * scene transfers and sentence sections. Container types allocate fixed-size arrays in OnEnable,
 * where the array Length is the capacity and a separate count field tracks use. Teardown happens
 * in OnDestroy. Owners destroy their child objects slot by slot. Roles, doors and mines release
 * their entries in the shared WL.GameManager.EventManage.NPCEventArray and lower its EventCount,
 * and a type-3 TResult releases its FightArray entry and lowers FightCount.
 */
using System;
using UnityEngine;

namespace Game.Type.Events
{
    public abstract class TPerson : CBaseClientObj
    {
        [SerializeField]
        public byte NO = 0;
        public ushort NPCID = 0;
    }

    /// <summary>
    /// Enemy entry held in TFight.EnemyArray or EnemyRightArray; it has no teardown of its own,
    /// because TFight.OnDestroy destroys it.
    /// </summary>
    public class TEnemy : TPerson
    {
        [SerializeField]
        public byte LocationPos = 0;
        /// <summary>
        /// AI in fighting
        /// </summary>
        public byte AI = 0;
    }

    /// <summary>
    /// A role placed on the scene grid. Its EventNo array holds indexes into the shared
    /// NPCEventArray, and those shared events are released when the role is destroyed.
    /// </summary>
    public class TRole : TPerson
    {
        public FRoleStatus RoleStatus = new FRoleStatus();
        [SerializeField]
        public byte[] EventNo = null;
        public ushort EventArrayNum = 0;
        public byte[] SaleKind = null;
        public byte SaleKindNum = 0;
        public int RoleGridX = 0;
        public int RoleGridY = 0;
        public int RoleGridWidth = 0;
        public int RoleGridHeight = 0;
        public int MoveOffsetGridX = 0;
        public int MoveOffsetGridY = 0;
        public int RoleBasisX = 0;
        public int RoleBasisY = 0;
        public FMotionNode[] MotionNode = null;
        public int[] MotionWaitTime = null;
        public byte MotionNodeNum = 0;
        public byte MotionType = 0;
        public byte MotionBack = 0;
        public byte MotionCycleNum = 0;
        public byte BeginningDirection = 0;
        public ushort MotionSuspendMs = 0;
        public byte MotionSpeedLevel = 0;
        public byte TraceSpeedLevel = 0;
        public byte ParaNodeNum = 0;
        public rd_ReParaNode[] ParaNodeAry = null;
        public byte LeadEveNoNum = 0;
        public byte[] LeadEveNoAry = null;
        public ushort AssignPose = 0;
        public ushort AssignStep = 0;
        public FTraceNode TraceInnerNode = new FTraceNode();
        public FTraceNode TraceOuterNode = new FTraceNode();
        public FSVerTraceNode SVerTraceInfo = new FSVerTraceNode();
        public int BaseOffSetY = 0;
        /// <summary>0:None, 1:Dialogue</summary>
        public byte SignIcon = 0;
        /// <summary>
        /// Capacities are 11 slots for EventNo, ParaNodeAry and LeadEveNoAry and 256 for the sale
        /// and motion arrays; whoever fills them must keep EventArrayNum, SaleKindNum,
        /// MotionNodeNum and the other counts within these lengths.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            /*
             * 以陣列的Length作為可用上限，邏輯判斷是否到達勿超過200之類的常數。
             */
            EventNo = new byte[11];
            SaleKind = new byte[256];
            MotionNode = new FMotionNode[256];
            MotionWaitTime = new int[256];
            ParaNodeAry = new rd_ReParaNode[11];
            LeadEveNoAry = new byte[11];
        }
        /// <summary>
        /// Releases shared events only while the manager and its EventManage exist; the local
        /// arrays are dropped in every case.
        /// </summary>
        protected override void OnDestroy()
        {
            if (WL.GameManager != null && WL.GameManager.EventManage != null)
            {
                // Reads slots 1 through EventArrayNum inclusive, so slot 0 is not part of the list
                // and the 11-slot array allows at most 10 events. Each value indexes the shared
                // array: EventNo[1] = 5 destroys and clears NPCEventArray[5].
                for (int i = 1; i <= EventArrayNum; i++)
                {
                    Utility.g_Func.DestroyAndGC(WL.GameManager.EventManage.NPCEventArray[EventNo[i]], false);
                    WL.GameManager.EventManage.NPCEventArray[EventNo[i]] = null;
                }
                /*
                 * 丟棄Event的ID不重设為#0，ID#0同時是認定有效ID及初始化casting的魔術數字兩用途，
                 * 因此這個動作在釋出資源後很自然的釀成crash。
                 */
                if (EventNo != null)
                {
                    // Clears the full Length, not just 1..EventArrayNum, so no slot keeps an event
                    // number after release.
                    for (int i = 0; i < EventNo.Length; i++) { EventNo[i] = 0; }
                }
                // EventCount drops by the number released, for example 12 with three events gives
                // 9; if EventCount is already below EventArrayNum it is left unchanged and a
                // warning is logged when LogDataLoad is set.
                if (WL.GameManager.EventManage.EventCount >= EventArrayNum) { WL.GameManager.EventManage.EventCount -= EventArrayNum; }
                else if (WL.LogDataLoad) { WL.DebugLog.AddWarningLog("事件個數錯誤"); }
            }
            // These are dropped even when the manager is missing, so every teardown path leaves
            // the role without its arrays.
            EventNo = null;
            SaleKind = null;
            MotionNode = null;
            MotionWaitTime = null;
            ParaNodeAry = null;
            LeadEveNoAry = null;
            base.OnDestroy();
        }
        /// <summary>
        /// 確認型態是否為怪
        /// </summary>
        public bool IsMonsterNpc()
        {
            bool result = false;
            try
            {
                // A role counts as a monster only when both trace radii are nonzero: W=3, H=2
                // gives true, W=3, H=0 returns false early; an exception is logged and also yields
                // false.
                if (SVerTraceInfo.NPCTraceRadiusW == 0 || SVerTraceInfo.NPCTraceRadiusH == 0)
                {
                    return result;
                }
                result = true;
            }
            catch (Exception ex) { WL.DebugLog.AddErrLog(this, ex); }
            return result;
        }
    }

    /// <summary>
    /// One result of a condition. When ResultType is 3, ResultMeanNo is an index into the shared
    /// FightArray, and destroying this result releases that fight entry.
    /// </summary>
    public class TResult : CBaseClientObj
    {
        [SerializeField]
        public ushort ResultGroupNo = 0;
        public byte ResultNo = 0;
        public byte ResultType = 0;
        public byte ResultClass = 0;
        public ushort Parameter = 0;
        public ushort ParameterStyle = 0;
        public int ResultValue = 0;
        public ushort ResultMeanNo = 0;
        protected override void OnDestroy()
        {
            if (ResultType == 3 && WL.GameManager != null && WL.GameManager.EventManage != null)
            {
                // FightCount is kept from going negative: a positive count drops by one, anything
                // else is set to zero.
                if (WL.GameManager.EventManage.FightCount > 0) { WL.GameManager.EventManage.FightCount--; }
                else { WL.GameManager.EventManage.FightCount = 0; }
                if (WL.GameManager.EventManage.FightArray[ResultMeanNo] != null)
                {
                    Utility.g_Func.DestroyAndGC(WL.GameManager.EventManage.FightArray[ResultMeanNo], false);
                }
                // Cleared even when the slot was already empty, so FightArray[ResultMeanNo] is
                // null after any type-3 result is destroyed.
                WL.GameManager.EventManage.FightArray[ResultMeanNo] = null;
            }
            base.OnDestroy();
        }
    }


    /// <summary>
    /// Result group whose MemberNo and ProbabilityRate arrays both get 31 slots; MemberNum tracks
    /// how many are filled.
    /// </summary>
    public class TResultGroup : CBaseClientObj
    {
        [SerializeField]
        public ushort EventNO = 0;
        public byte ConditionNo = 0;
        public byte UseMode = 0;
        public byte[] MemberNo = null;
        public byte MemberNum = 0;
        public byte[] ProbabilityRate = null;
        public byte PickMember = 0;
        protected override void OnEnable()
        {
            base.OnEnable();
            /*
             * 以陣列的Length作為可用上限，邏輯判斷是否到達勿超過200之類的常數。
             */
            MemberNo = new byte[31];
            ProbabilityRate = new byte[31];
        }
        protected override void OnDestroy()
        {
            MemberNo = null;
            ProbabilityRate = null;
            base.OnDestroy();
        }
    }

    /// <summary>
    /// Condition fields shared by TWinCondition and TCondition; nothing in these classes evaluates
    /// them.
    /// </summary>
    public abstract class TLogic : CBaseClientObj
    {
        [SerializeField]
        public byte ConditionNo = 0;
        public byte ConditionClass = 0;
        public ushort Parameter = 0;
        public byte ParameterStyle = 0;
        public int ConditionValue = 0;
        /// <summary>
        /// KIND_COND_LAST
        /// </summary>
        public byte AndNum = 0;
    }

    public class TWinCondition : TLogic
    {
        [SerializeField]
        /// <summary>
        /// LeaderNum
        /// </summary>
        public ushort LeaderNo = 0;
        public byte WinConditionOps = 0;
    }

    /// <summary>
    /// A condition that owns its TResult objects in ResultArray, up to 31, and destroys them with
    /// itself.
    /// </summary>
    public class TCondition : TLogic
    {
        [SerializeField]
        /// <summary>
        /// AndConditionOrder
        /// </summary>
        public byte ConditionOps = 0;
        public double CTimeValue = 0;
        public byte ToResult = 0;
        public TResult[] ResultArray = null;
        public byte ResultArrayNum = 0;
        public ushort ConditionSubItem = 0;
        public rd_TimeRd TimeInfo;
        protected override void OnEnable()
        {
            base.OnEnable();
            /*
             * 以陣列的Length作為可用上限，邏輯判斷是否到達勿超過200之類的常數。
             */
            ResultArray = new TResult[31];
        }
        protected override void OnDestroy()
        {
            if (ResultArray != null)
            {
                // Walks the full Length rather than ResultArrayNum and skips empty slots, so every
                // attached result is destroyed, including any stored past the count.
                for (int i = 0; i < ResultArray.Length; i++)
                {
                    if (ResultArray[i])
                    {
                        Utility.g_Func.DestroyAndGC(ResultArray[i], false);
                        ResultArray[i] = null;
                    }
                }
            }
            ResultArray = null;
            base.OnDestroy();
        }
    }

    public abstract class TEventHeader : CBaseClientObj
    {
        [SerializeField]
        public ushort EventNo = 0;
    }

    /// <summary>
    /// An event that owns up to 31 TCondition objects; destroying it cascades through each
    /// condition to its results.
    /// </summary>
    public class TEvent : TEventHeader
    {
        [SerializeField]
        public FEventHappenState EventWhenHappen;

        public TCondition[] ConditionArray = null;
        public byte ConditionArrayNum = 0;
        protected override void OnEnable()
        {
            base.OnEnable();
            /*
             * 以陣列的Length作為可用上限，邏輯判斷是否到達勿超過200之類的常數。
             */
            ConditionArray = new TCondition[31];
        }
        protected override void OnDestroy()
        {
            if (ConditionArray != null)
            {
                // Same full-length sweep as TCondition: every non-null condition is destroyed and
                // its slot cleared, whatever ConditionArrayNum says.
                for (int i = 0; i < ConditionArray.Length; i++)
                {
                    if (ConditionArray[i] != null)
                    {
                        Utility.g_Func.DestroyAndGC(ConditionArray[i], false);
                        ConditionArray[i] = null;
                    }
                }
            }
            ConditionArray = null;
            base.OnDestroy();
        }
    }


    /// <summary>
    /// A fight event owning up to 31 TWinCondition objects, destroyed with it.
    /// </summary>
    public class TFightEvent : TEventHeader
    {
        [SerializeField]
        public TWinCondition[] WinConditionArray = null;
        public byte WinConditionArrayNum = 0;
        protected override void OnEnable()
        {
            base.OnEnable();
            /*
             * 以陣列的Length作為可用上限，邏輯判斷是否到達勿超過200之類的常數。
             */
            
            WinConditionArray = new TWinCondition[31];
        }
        protected override void OnDestroy()
        {
            if (WinConditionArray != null)
            {
                for (int i = 0; i < WinConditionArray.Length; i++)
                {
                    if (WinConditionArray[i])
                    {
                        Utility.g_Func.DestroyAndGC(WinConditionArray[i], false);
                        WinConditionArray[i] = null;
                    }
                }
                WinConditionArray = null;
            }
            // EventNo is reset to 0 here, whereas TEvent leaves its EventNo as it was.
            EventNo = 0;
            base.OnDestroy();
        }
    }

    /// <summary>
    /// Image placement for a door. The draw size follows from the image kind, and the draw offsets
    /// follow from that size.
    /// </summary>
    public struct FImgInfo
    {
        [SerializeField]
        private byte m_byImgKind;
        public int PosX;
        public int PosY;

        public TPoint FDrawWidthHeight { get; private set; }

        /// <summary>
        /// Only assigning through this setter recomputes FDrawWidthHeight; writing m_byImgKind any
        /// other way leaves the size as it was.
        /// </summary>
        public byte ImgKind
        {
            get { return m_byImgKind; }
            set { SetImgKind(value); }
        }
        public int DrawOffsetX
        {
            // Half the draw width: 120 gives 60, 40 gives 20, and an unknown kind gives 0.
            get { return FDrawWidthHeight.W >> 1; }
        }
        public int DrawOffsetY
        {
            // A quarter of the draw height, rounded down by the shift: 234 gives 58, 78 gives 19.
            get { return FDrawWidthHeight.H >> 2; }
        }

        /// <summary>
        /// Maps the image kind to a fixed draw size: IMAGEF is 120 by 234, IMAGE12 is 40 by 78, and
        /// any other kind is zero, which makes both offsets 0.
        /// </summary>
        private void SetImgKind(byte byVal)
        {
            m_byImgKind = byVal;

            switch (m_byImgKind)
            {
                case (byte)FFile.CMPIMG_ID.IMAGEF:
                    FDrawWidthHeight = new TPoint(120, 234);
                    break;
                case (byte)FFile.CMPIMG_ID.IMAGE12:
                    FDrawWidthHeight = new TPoint(40, 78);
                    break;
                default:
                    {
                        FDrawWidthHeight = TPoint.zero;
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Grid rectangle and event count shared by doors and mines; each subclass keeps its own
    /// EventNo array of event indexes.
    /// </summary>
    public abstract class TZone : CBaseClientObj
    {
        [SerializeField]
        /// <summary>
        /// ERUseNO
        /// </summary>
        public ushort NO = 0;
        public ushort EventArrayNum = 0;
        public int DoorGridX = 0;
        public int DoorGridY = 0;
        public int DoorGridWidth = 0;
        public int DoorGridHeight = 0;
        public byte SignIcon = 0;
    }

    /// <summary>
    /// A door zone whose EventNo slots index the shared NPCEventArray; destroying the door releases
    /// those shared events.
    /// </summary>
    public class TDoor : TZone
    {
        [SerializeField]
        public byte[] EventNo = null;
        public FImgInfo DoorImg;
        protected override void OnEnable()
        {
            base.OnEnable();

            EventNo = new byte[11];
        }
        protected override void OnDestroy()
        {
            // Shared events are released only while the manager exists and DoorCount is positive;
            // otherwise only the local array is dropped, and EventArrayNum keeps its value.
            if (WL.GameManager != null && WL.GameManager.EventManage != null && 0 < WL.GameManager.EventManage.DoorCount)
            {
                if (WL.GameManager.EventManage.NPCEventArray != null)
                {
                    // As in TRole, slots 1..EventArrayNum are read and slot 0 is skipped; each
                    // shared entry is destroyed only if it is live, but the slot is always
                    // cleared.
                    for (int i = 1; i <= EventArrayNum; i++)
                    {
                        if (WL.GameManager.EventManage.NPCEventArray[EventNo[i]])
                        {
                            Utility.g_Func.DestroyAndGC(WL.GameManager.EventManage.NPCEventArray[EventNo[i]], false);
                        }
                        WL.GameManager.EventManage.NPCEventArray[EventNo[i]] = null;
                    }
                }
                /*
                 * 丟棄Event的ID不重設為#0，ID#0同時是認定有效ID及初始化casting的魔術數字兩用途，
                 * 因此這個動作在釋出資源後很自然的釀成crash。
                 */
                if (EventNo != null)
                {
                    for (int i = 0; i < EventNo.Length; i++) { EventNo[i] = 0; }
                }

                if (WL.GameManager.EventManage.EventCount >= EventArrayNum) { WL.GameManager.EventManage.EventCount -= EventArrayNum; }
                else if (WL.LogDataLoad) { WL.DebugLog.AddWarningLog("事件個數錯誤"); }

                // Zeroing the count means another pass through this block would release nothing
                // and subtract nothing.
                EventArrayNum = 0;
            }
            EventNo = null;
            base.OnDestroy();
        }
    }

    /// <summary>
    /// A mine zone with a size kind, an occurrence percentage and up to 10 event indexes in slots
    /// 1..10 of EventNo.
    /// </summary>
    public class TMine : TZone
    {
        [SerializeField]
        public byte SizeKind = 0;
        public byte OccurPercent = 0;
        public byte[] EventNo = null;
        protected override void OnEnable()
        {
            base.OnEnable();
            /*
             * 以陣列的Length作為可用上限，邏輯判斷是否到達勿超過200之類的常數。
             */
            EventNo = new byte[11];
        }
        protected override void OnDestroy()
        {
            // 與TDoor的類似，略作修飾，相同的審視標準。
            if (WL.GameManager != null && WL.GameManager.EventManage != null && 0 < WL.GameManager.EventManage.DoorCount)
            {
                // Releases NPCEventArray slots as TDoor does. The guard above also tests
                // DoorCount, so a mine's shared events are released only while DoorCount is
                // positive.
                for (int i = 1; i <= EventArrayNum; i++)
                {
                    Utility.g_Func.DestroyAndGC(WL.GameManager.EventManage.NPCEventArray[EventNo[i]], false);
                    WL.GameManager.EventManage.NPCEventArray[EventNo[i]] = null;
                }

                /*
                 * 丟棄Event的ID不重設為#0，ID#0同時是認定有效ID及初始化casting的魔術數字兩用途，
                 * 因此這個動作在釋出資源後很自然的釀成crash。
                 */
                if (EventNo != null)
                {
                    for (int i = 0; i < EventNo.Length; i++) { EventNo[i] = 0; }
                }

                if (WL.GameManager.EventManage.EventCount >= EventArrayNum) { WL.GameManager.EventManage.EventCount -= EventArrayNum; }
                else if (WL.LogDataLoad) { WL.DebugLog.AddWarningLog("事件個數錯誤"); }

                EventArrayNum = 0;
            }
            EventNo = null;
            base.OnDestroy();
        }
    }

    /// <summary>
    /// Scene-transfer data built from a TConvey: destination, player spawn point and facing, link
    /// count, plus an area name and effect set afterwards.
    /// </summary>
    public struct FC_TransScene
    {
        [SerializeField]
        public ushort BackGroundNo;
        /// <summary>
        /// EveFileNamedefault:0x7FFF -> null
        /// </summary>
        public ushort EveFileName;
        public int PlayerAppearX;
        public int PlayerAppearY;
        public byte Direction; // 0~7, 0 right, 1 down, 2 left, 3 up, 4 right-down, 5 left-down, 6 left-up, 7 right-up,
        public string AreaName;
        public ushort LinkCount;
        public byte SceneEffect;
        /// <summary>
        /// EveFileName and BackGroundNo both take DestNo. AreaName and SceneEffect start empty and
        /// zero until SetAreaName or SetSceneEffect is called.
        /// </summary>
        public FC_TransScene(TConvey SrcCvy)
        {
            AreaName = string.Empty;
            SceneEffect = 0;
            EveFileName = SrcCvy.DestNo;
            BackGroundNo = SrcCvy.DestNo;
            PlayerAppearX = SrcCvy.AppearX;
            PlayerAppearY = SrcCvy.AppearY;
            // Converts the convey's 1-based direction into the 0-7 code described on Direction: 1
            // becomes 0 (right), 2 becomes 7 (right-down… see table), and so on in reverse order;
            // for example AppearDir 8 gives 1 (down). An unlisted value such as 0 or 9 logs a
            // warning when LogDataLoad is set and falls back to 4 (right-down).
            switch (SrcCvy.AppearDir)
            {
                case 1: Direction = 0; break;
                case 2: Direction = 7; break;
                case 3: Direction = 6; break;
                case 4: Direction = 5; break;
                case 5: Direction = 4; break;
                case 6: Direction = 3; break;
                case 7: Direction = 2; break;
                case 8: Direction = 1; break;
                default:
                    if (WL.LogDataLoad) { WL.DebugLog.AddWarningLog("UNKNOW Convey's AppearDir: " + SrcCvy.AppearDir); }
                    Direction = 4; break;
            }
            LinkCount = SrcCvy.LinkNum;
        }
        public void SetAreaName(string strVal)
        {
            AreaName = strVal;
        }
        public void SetSceneEffect(int iVal)
        {
            // Convert.ToByte throws OverflowException outside 0..255, so a value such as 300 fails
            // instead of wrapping.
            SceneEffect = Convert.ToByte(iVal);
        }
    }

    /// <summary>
    /// A fight owning two enemy sides and its fight events; every owned object is destroyed with
    /// it.
    /// </summary>
    public class TFight :CBaseClientObj
    {
        [SerializeField]
        public ushort FightNO = 0;
        /// <summary>
        /// Num
        /// </summary>
        public byte FightType = 0;
        /// <summary>
        /// BKMusic
        /// </summary>
        public byte BKMusic = 0;
        public bool LinkToResult = false;
        public TEnemy[] EnemyArray = null;
        /// <summary>
        /// PeopleArray_arrayUpperSubscript
        /// </summary>
        public ushort EnemyArrayNum = 0;
        public TEnemy[] EnemyRightArray = null;
        public ushort EnemyRightArrayNum = 0;
        public TFightEvent[] FightEventArray = null;
        public ushort FightEventArrayNum = 0;
        public bool bCantJoin = false;

        /// <summary>
        /// EnemyArray and EnemyRightArray hold 21 enemies each and FightEventArray 31 events; the
        /// matching Num fields must stay within these lengths.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            /*
             * 以陣列的Length作為可用上限，邏輯判斷是否到達勿超過200之類的常數。
             */
            EnemyArray = new TEnemy[21];
            EnemyRightArray = new TEnemy[21];
            FightEventArray = new TFightEvent[31];
        }

        protected override void OnDestroy()
        {
            // FightNO is reset before the arrays are torn down, so the number is already 0 while
            // the children are destroyed.
            FightNO = 0;

            // Each array is swept over its full Length, and empty slots are skipped, so enemies
            // and events past their counts are destroyed too.
            if (EnemyArray != null)
            {
                for (int i = 0; i < EnemyArray.Length; i++)
                {
                    if (EnemyArray[i])
                    {
                        Utility.g_Func.DestroyAndGC(EnemyArray[i], false);
                        EnemyArray[i] = null;
                    }
                }
                EnemyArray = null;
            }
            if (EnemyRightArray != null)
            {
                for (int i = 0; i < EnemyRightArray.Length; i++)
                {
                    if (EnemyRightArray[i])
                    {
                        Utility.g_Func.DestroyAndGC(EnemyRightArray[i], false);
                        EnemyRightArray[i] = null;
                    }
                }
                EnemyRightArray = null;
            }
            if (FightEventArray != null)
            {
                for (int i = 0; i < FightEventArray.Length; i++)
                {
                    if (FightEventArray[i])
                    {
                        Utility.g_Func.DestroyAndGC(FightEventArray[i], false);
                        FightEventArray[i] = null;
                    }
                }
                FightEventArray = null;
            }
            base.OnDestroy();
        }
    }

    /// <summary>
    /// One piece of a sentence built from a message sub-item: where its data lives (DBNo, DBStyle)
    /// and what kind of piece it is (ObjStyle).
    /// </summary>
    public struct TSection
    {
        [SerializeField]
        public ushort DBNo;
        public byte DBStyle;
        public byte ObjStyle;
        public bool CanCut;
        public TSection(rdItrSubItem rItem)
        {
            DBNo = rItem.DbNo;
            DBStyle = rItem.DbKind;
            // Sentence kinds map to ObjStyle 1 text, 2 number, 3 parameter string, 4 color; an
            // unknown kind gets 0 and a warning when LogDataLoad is set.
            switch (rItem.Kind)
            {
                case ((byte)FMSG_FORMAT.KindSentence.SENTENCE_PURE_STRING): ObjStyle = 1; break;// Text
                case ((byte)FMSG_FORMAT.KindSentence.SENTENCE_PARA_INT): ObjStyle = 2; break;// Num
                case ((byte)FMSG_FORMAT.KindSentence.SENTENCE_PARA_STR): ObjStyle = 3; break;// Para
                case ((byte)FMSG_FORMAT.KindSentence.SENTENCE_COLOR): ObjStyle = 4; break;// Color
                default: ObjStyle = 0x00; if (WL.LogDataLoad) { WL.DebugLog.AddWarningLog("UNKNOW KIND: " + rItem.Kind); } break;
            }
            // CanCut is true after every construction; only a later assignment changes it.
            CanCut = true;
        }
        public override string ToString()
        {
            return String.Format("[TSection]:  DBNo: " + DBNo + " DBStyle: " + DBStyle + " ObjStyle: " + ObjStyle + " CanCut: " + CanCut);
        }
    }

    /// <summary>
    /// A dialogue surface holding up to 11 TSection pieces in Sentence, with SentenceNum counting
    /// those in use, plus list layout and activation settings.
    /// </summary>
    public class TSurface : CBaseClientObj
    {
        [SerializeField]
        public TSection[] Sentence = null;
        /// <summary>
        /// Index
        /// </summary>
        public byte SentenceNum = 0;
        public ushort SurfaceNO = 0;
        public ushort LinkNum = 0;
        public byte ListHeadPos = 0;
        public byte ListItemNum = 0;
        /// <summary>
        /// Activate_Mode
        /// </summary>
        public byte ListActMode = 0;

        protected override void OnEnable()
        {
            base.OnEnable();
            /*
             * 以陣列的Length作為可用上限，邏輯判斷是否到達勿超過200之類的常數。
             */
            Sentence = new TSection[11];
        }
        /// <summary>
        /// TSection is a struct, so dropping the array reference is all the teardown the sentence
        /// data needs.
        /// </summary>
        protected override void OnDestroy()
        {
            Sentence = null;
            base.OnDestroy();
        }
    }

    /// <summary>
    /// A goods object placed at a pixel position, with a DB id, hide time, event switch and sign
    /// icon; it has no teardown of its own.
    /// </summary>
    public class TGoods : CBaseClientObj
    {
        [SerializeField]
        public byte NO = 0;
        public ushort DBID = 0;
        public int PosX = 0;
        public int PosY = 0;
        public ushort HideTime = 0;
        public bool bEnableEve = false;
        public int BaseOffSetY = 0;
        /// <summary>0:None, 1:Dialogue</summary>
        public byte SignIcon = 0;
    }

}
