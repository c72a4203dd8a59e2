/*
 * Drives an NPC that wanders inside a house. Once started, a repeating timer picks a random
 * activity; when that activity is walking, the NPC plans a path across the house grid, steps along
 * it one waypoint at a time and sends each step over the game connection. m_E_AIKind is the shared
 * state: the timer acts only while it is Idle, path planning sets it to Walk, and SetInit or
 * StopWalk return it to Idle when a path ends or is interrupted. Waypoints are stored as block
 * positions and converted back to map positions one by one in DoWalk, which is registered with
 * CNpcAction as its walk-finished callback. Click handlers, bound by method name, show emotions or
 * speech bubbles, and C_SSendMakeThing holds the NPC in MakingThing, which the timer leaves alone
 * until ClearMakeThingStatus.
 */
using Game;
using Game.Connect;
using Game.Const;
using static Game.Data.DataMgrs;
using Game.Type;
using Game.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Expects a CNpcAction on the same GameObject; without one, most methods below return early or
/// fall back to SetInit.
/// </summary>
public class CIdleFNpcAIInHouse : MonoBehaviour
{
    #region public 變數區
    /// <summary>
    /// 啟用狀態
    /// </summary>
    public bool m_bStart;
    /// <summary>
    /// 目前做的事情
    /// </summary>
    public E_AIKind m_E_AIKind;
    /// <summary>
    /// DoAI draws a value from 0 up to but not including Max, so Max must stay last, and any member
    /// added before it widens the random draw.
    /// </summary>
    public enum E_AIKind
    {
        Idle = 0,          //閒置
        Walk = 1,          //走動
        UseFurniture = 2,  //使用家具
        CallPet = 3,       //呼叫寵物
        /// <summary>
        /// Implicitly 4, the last value DoAI can draw.
        /// </summary>
        MakingThing,       //製作
        Max,
    };
    #endregion
    #region private 變數區
    /// <summary>
    /// NPC的動作
    /// </summary>
    private CNpcAction m_NpcAction;
    /// <summary>
    /// NPC編號
    /// </summary>
    private ushort m_wID;
    /// <summary>
    /// 親密度
    /// </summary>
    private byte m_byFaith;
    /// <summary>
    /// 陣列編號
    /// </summary>
    private byte m_byAryIdx;
    /// <summary>
    /// 家具編號
    /// </summary>
    private ushort m_wFurIdx;
    /// <summary>
    /// 家具的NPC編號
    /// </summary>
    private byte m_byFurFnpcIdx;
    /// <summary>
    /// 隨機產生器
    /// </summary>
    private System.Random m_Rnd;
    /// <summary>
    /// 目標點座標
    /// </summary>
    private Vector3 m_TargetPos = Vector3.zero;
    /// <summary>
    /// 移動路徑List
    /// </summary>
    private List<Vector3> FWalkPathList = new List<Vector3>();
    /// <summary>
    /// Invoke方法名稱
    /// </summary>
    private const string C_FuncName1 = "DoAI";
    /// <summary>
    /// These strings are passed to Invoke, CancelInvoke and SetOnWalkFinished, so each must match
    /// its method name exactly; renaming a method silently breaks its timer or callback.
    /// </summary>
    private const string C_FuncName2 = "DoWalk";
    private const string C_FuncName3 = "HideBubbleMsg";
    private const string C_FuncName4 = "WalkOutFromBed";
    /// <summary>
    /// 顯示框
    /// </summary>
    public bool CheckBoxIsShow = false;
    public bool IsShow = false;
    /// <summary>
    /// GameManager
    /// </summary>
    private CMap m_MapManage;
    private CIdleNpcInHouseManager m_IdleNpcInHouseManager;
    #endregion
    #region 屬性方法區
    /// <summary>
    /// 啟用狀態
    /// </summary>
    public bool mbStart
    {
        get { return m_bStart; }
        // Private, so the AI is switched on and off only through StartAI and StopAI.
        private set
        {
            m_bStart = value;
            if (!m_bStart)
            {
                FWalkPathList.Clear();
                // A NPC that is making something keeps that state through a stop, so DoAI will
                // still skip it after a restart.
                if (m_E_AIKind != E_AIKind.MakingThing) { m_E_AIKind = E_AIKind.Idle; }
                CancelInvoke(C_FuncName1);
                CancelInvoke(C_FuncName2);
                CancelInvoke(C_FuncName3);
                CancelInvoke(C_FuncName4);
            }
            else
            {
                // m_bStart is assigned first so that WalkOutFromBed passes its mbStart guard; DoAI
                // then repeats every 5 seconds, with the first run 5 seconds from now.
                WalkOutFromBed();
                CheckAIOnTime(5f);
            }
        }
    }
    /// <summary>
    /// NPC編號
    /// </summary>
    public ushort mwID
    {
        get { return m_wID; }
        set { m_wID = value; }
    }
    /// <summary>
    /// 親密度
    /// </summary>
    public byte mbyFaith
    {
        get { return m_byFaith; }
        set { m_byFaith = value; }
    }
    /// <summary>
    /// 陣列編號
    /// </summary>
    public byte mbyAryIdx
    {
        get { return m_byAryIdx; }
        set { m_byAryIdx = value; }
    }
    /// <summary>
    /// 家具編號
    /// </summary>
    public ushort mwFurIdx
    {
        get { return m_wFurIdx; }
        set { m_wFurIdx = value; }
    }
    /// <summary>
    /// 家具的NPC編號
    /// </summary>
    public byte mbyFurFnpcIdx
    {
        get { return m_byFurFnpcIdx; }
        set { m_byFurFnpcIdx = value; }
    }
    /// <summary>
    /// 目標點座標
    /// </summary>
    public Vector3 mTargetPos
    {
        get { return m_TargetPos; }
        set { m_TargetPos = value; }
    }
    /// <summary>
    /// 地圖操作類別
    /// </summary>
    private CMap mMapManage
    {
        get
        {
            // Cached lazily; while WL.GameManager is null this returns null and retries on the
            // next access.
            if (m_MapManage == null && WL.GameManager != null) { m_MapManage = WL.GameManager.MapManage; }
            return m_MapManage;
        }
    }
    /// <summary>
    /// NPCManager類別
    /// </summary>
    private CIdleNpcInHouseManager mIdleNpcInHouseManager
    {
        get
        {
            if (m_IdleNpcInHouseManager == null && WL.GameManager != null) { m_IdleNpcInHouseManager = WL.GameManager.IdleNpcInHouseManager; }
            return m_IdleNpcInHouseManager;
        }
    }
    #endregion
    #region Unity 方法區
    // Use this for initialization
    void Start()
    {
        //獲得NPC的動作
        m_NpcAction = transform.GetComponent<CNpcAction>();
        if (m_NpcAction != null)
        {
            // DoWalk is called by name whenever CNpcAction finishes a walk, which is how the NPC
            // moves on to the next waypoint.
            m_NpcAction.SetOnWalkFinished(this, C_FuncName2);
        }
        //產生隨機
        m_Rnd = new System.Random(mbyAryIdx * 1000);
        //初始化
        SetInit();
    }
    void OnDestroy()
    {
        // Without the game manager or its NPC manager, the fields are left as they are.
        if (WL.GameManager == null) { return; }
        if (WL.GameManager.IdleNpcInHouseManager == null) { return; }

        m_NpcAction = null;
        FWalkPathList.Clear();
        FWalkPathList = null;
        mwID = 0;
        mbyFaith = 0;
        mbyAryIdx = 0;
        mwFurIdx = 0;
        mbyFurFnpcIdx = 0;
        m_MapManage = null;
        mTargetPos = Vector3.zero;
    }
    #endregion
    #region NN 方法區
    /// <summary>
    /// 定時檢查
    /// </summary>
    /// <param name="fTime">定時時間</param>
    private void CheckAIOnTime(float fTime)
    {
        // Cancelling first keeps InvokeRepeating from stacking a second DoAI timer.
        if (IsInvoking(C_FuncName1)) { CancelInvoke(C_FuncName1); }
        InvokeRepeating(C_FuncName1, fTime, fTime);
    }
    /// <summary>
    /// 初始化
    /// </summary>
    private void SetInit()
    {
        m_E_AIKind = E_AIKind.Idle;
        FWalkPathList.Clear();
        if (m_NpcAction != null)
        {
            // Stand is set only when no tween is in progress, i.e. there is no tween or the NPC
            // already sits at its end point.
            if (m_NpcAction.SprTweenPos == null || m_NpcAction.transform.position == m_NpcAction.SprTweenPos.to)
            {
                m_NpcAction.SetPose(E_Pose.Stand);
            }
        }
    }
    /// <summary>
    /// 開始AI
    /// </summary>
    public void StartAI()
    {
        mbStart = true;
    }
    /// <summary>
    /// 停止AI
    /// </summary>
    public void StopAI()
    {
        mbStart = false;
    }
    /// <summary>
    /// 停止走動
    /// </summary>
    public void StopWalk()
    {
        if (m_NpcAction == null) { return; }
        if (m_NpcAction.SprTweenPos == null) { return; }

        // Collapsing from and to onto the current position freezes the NPC where it stands.
        m_NpcAction.SprTweenPos.enabled = false;
        m_NpcAction.SprTweenPos.from = m_NpcAction.transform.position;
        m_NpcAction.SprTweenPos.to = m_NpcAction.transform.position;
        m_NpcAction.SprTweenPos.ResetToBeginning();
        // Because to now equals the position, SetInit applies the Stand pose and resets the state
        // to Idle.
        SetInit();
    }
    /// <summary>
    /// 設定進行MakingThing
    /// </summary>
    public void DoMakingThing()
    {
        StopWalk();
        // Set after StopWalk, because StopWalk resets the state to Idle.
        m_E_AIKind = E_AIKind.MakingThing;
        if (m_NpcAction != null)
        {
            m_NpcAction.SetPose(E_Pose.Sit);
        }
    }
    /// <summary>
    /// 起床走出床
    /// </summary>
    public void WalkOutFromBed()
    {
        if (!mbStart) { return; }
        // Returns while walking or making so that an existing path or task is not overwritten.
        if (m_E_AIKind == E_AIKind.Walk || m_E_AIKind == E_AIKind.MakingThing) { return; }


        StopWalk();
        m_E_AIKind = E_AIKind.Walk;
        // If no path is found, SetInit returns to Idle and the walk out is retried every 0.5
        // seconds until a path is found or the AI is stopped.
        if (!DoFindPath())
        {
            SetInit();
            //走不到家具外面停0.5秒繼續找方法
            if (m_NpcAction != null)
            {
                if (IsInvoking(C_FuncName4)) { CancelInvoke(C_FuncName4); }
                Invoke(C_FuncName4, 0.5f);
            }
        }
    }
    /// <summary>
    /// 進行AI
    /// </summary>
    private void DoAI()
    {
        if (!mbStart) { return; }
        if (m_Rnd == null) { return; }
        if (m_E_AIKind != E_AIKind.Idle) { return; }

        // Next(5) yields 0 to 4; for example, a 1 starts a walk, while 2, 3 or 4 fall to the
        // default branch and only reset to Idle.
        m_E_AIKind = (E_AIKind)m_Rnd.Next((int)E_AIKind.Max);
        switch (m_E_AIKind)
        {
            case E_AIKind.Idle:
                break;
            case E_AIKind.Walk:
                if (!DoFindPath())
                {
                    SetInit();
                }
                break;
            default:
                // UseFurniture, CallPet and MakingThing have no behaviour here; SetInit puts the
                // state back to Idle for the next tick.
                SetInit();
                break;
        }
    }
    /// <summary>
    /// 找路線
    /// </summary>
    /// <returns>true 成功 false 失敗</returns>
    private bool DoFindPath()
    {
        bool bIsSucess = false;
        if (!mbStart) { return bIsSucess; }
        if (m_NpcAction == null) { return bIsSucess; }

        // Every path this component plans uses this fixed speed.
        m_NpcAction.MoveSpeed = 0.1f;
        if (!FindPathInHouse()) { return bIsSucess; }
        bIsSucess = true;
        return bIsSucess;
    }
    /// <summary>
    /// 在房屋裡找尋路徑
    /// </summary>
    /// <returns></returns>
    private bool FindPathInHouse()
    {
        Vector3 v3GridPos = Vector3.zero;
        // Vector3.zero tells the overload to choose a random grid target, so grid cell (0,0)
        // itself can never be requested.
        return FindPathInHouse(v3GridPos);
    }
    /// <summary>
    /// 指定位置在房屋裡找尋路徑
    /// </summary>
    /// <param name="v3GridPos">指定座標</param>
    /// <returns></returns>
    private bool FindPathInHouse(Vector3 v3GridPos)
    {
        bool bIsSucess = false;
        if (m_NpcAction == null) { return bIsSucess; }
        if (WL.GameManager == null) { return bIsSucess; }
        if (mMapManage == null) { return bIsSucess; }

        FWalkPathList.Clear();
        //起始點
        Vector3 v3StartPos = m_NpcAction.transform.localPosition;
        Vector3 v3EndPos = v3StartPos;
        //目的點
        Vector3 v3TargetPos = v3GridPos;
        if (v3TargetPos == Vector3.zero)
        {
            // Random.Next has an exclusive upper bound, so with a rect of x=2 and width=20 the
            // call is Next(3,19), giving 3 to 18; y uses the rect's y and height in the same way.
            v3TargetPos.x = m_Rnd.Next((int)gFurConst.SizeKindToValidRect[(int)CUtensilManage.Instance.HomeSceneSize].x + 1, (int)gFurConst.SizeKindToValidRect[(int)CUtensilManage.Instance.HomeSceneSize].width - 1);
            v3TargetPos.y = m_Rnd.Next((int)gFurConst.SizeKindToValidRect[(int)CUtensilManage.Instance.HomeSceneSize].y + 1, (int)gFurConst.SizeKindToValidRect[(int)CUtensilManage.Instance.HomeSceneSize].height - 1);
        }
        // Converts grid to local map coordinates; for example, grid (10,20) gives x =
        // -680+300+900-1 = 519 and y = -182+450-150-1 = 117.
        v3TargetPos = new Vector3(-680 + v3TargetPos.x * 30 + (50 - v3TargetPos.y) * 30 - 1, -182 + (50 - v3TargetPos.y) * 15 - v3TargetPos.x * 15 - 1);

        bool bStartPosIsBlocked = true;
        // The flag is cleared when CheckMapBlocked returns true for the start point; a cleared
        // flag later allows a direct start-to-target path when nothing else was found.
        if (CMap.CheckMapBlocked(v3StartPos.x, v3StartPos.y))
        {
            //起始點地圖不可走
            bStartPosIsBlocked = false;
        }
        // If the straight line fails, the map's path search supplies the points; otherwise the
        // line's reachable end point is used.
        if (!mMapManage.CheckLinePtsNoBlock(v3StartPos, v3TargetPos, out v3EndPos))
        {
            //判斷直線可否行走,若否則使用A*
            FWalkPathList = mMapManage.FindPath(v3StartPos, v3TargetPos);
        }
        else
        {
            // The line check shortened the walk; if it stops at the start point, there is nothing
            // to walk and planning fails.
            if (v3EndPos.x != v3TargetPos.x || v3EndPos.y != v3TargetPos.y)
            {
                //直線檢查終點改變
                v3TargetPos = v3EndPos;
                if (v3TargetPos.x == v3StartPos.x && v3TargetPos.y == v3StartPos.y)
                {
                    return bIsSucess;
                }
            }
            FWalkPathList.Add(gGameRuleFunc.MapToBlockPos(v3StartPos.x, v3StartPos.y));
            FWalkPathList.Add(gGameRuleFunc.MapToBlockPos(v3TargetPos.x, v3TargetPos.y));
        }
        //沒東西若起始點地圖不可走繼續尋找
        if (FWalkPathList.Count == 0)
        {
            // Fallback when the path search returned nothing: a direct two-point path, or a walk
            // to the line's end point if that point passes CheckMapBlocked.
            if (!bStartPosIsBlocked)
            {
                FWalkPathList.Add(gGameRuleFunc.MapToBlockPos(v3StartPos.x, v3StartPos.y));
                FWalkPathList.Add(gGameRuleFunc.MapToBlockPos(v3TargetPos.x, v3TargetPos.y));
            }
            else if (v3EndPos.x != v3StartPos.x || v3EndPos.y != v3StartPos.y)
            {
                if (!CMap.CheckMapBlocked(v3EndPos.x, v3EndPos.y))
                {
                    FWalkPathList.Add(gGameRuleFunc.MapToBlockPos(v3StartPos.x, v3StartPos.y));
                    FWalkPathList.Add(gGameRuleFunc.MapToBlockPos(v3EndPos.x, v3EndPos.y));
                }
            }
        }
        // The first point is where the NPC already stands, so it is dropped; fewer than two points
        // means no move, and planning fails.
        if (FWalkPathList.Count >= 2)
        {
            //去掉第一點
            FWalkPathList.Remove(FWalkPathList[0]);
        }
        else
        {
            return bIsSucess;
        }
        if (IsInvoking(C_FuncName2)) { CancelInvoke(C_FuncName2); }
        // DoWalk starts the first leg 0.1 seconds later and replaces any pending call.
        Invoke(C_FuncName2, 0.1f);
        bIsSucess = true;
        return bIsSucess;
    }
    /// <summary>
    /// 移動
    /// </summary>
    private void DoWalk()
    {
        if (m_NpcAction == null)
        {
            SetInit();
            return;
        }
        // The manager's record is updated at the start of every leg.
        if (WL.GameManager != null && WL.GameManager.IdleNpcInHouseManager != null)
        {
            //設定最後的起始座標
            WL.GameManager.IdleNpcInHouseManager.SetNpcLastPos(mbyAryIdx, m_NpcAction.transform.localPosition);
        }
        if (FWalkPathList.Count > 0)
        {
            // Waypoints are stored as block positions and turned back into map positions only as
            // each one is reached.
            Vector3 v3MapPos = gGameRuleFunc.BlockToMapPos(FWalkPathList[0].x, FWalkPathList[0].y, true);
            m_TargetPos = v3MapPos;
            //移除第一點
            FWalkPathList.Remove(FWalkPathList[0]);
            // TransformVector applies the parent's rotation and scale but not its position before
            // the value goes to WalkTo.
            v3MapPos = m_NpcAction.transform.parent.TransformVector(v3MapPos);
            m_NpcAction.WalkTo(v3MapPos);
            C_SSendMove(m_TargetPos);
        }
        else
        {
            // With the path used up, the state returns to Idle so the next DoAI tick can choose
            // again.
            SetInit();
        }
    }
    /// <summary>
    /// 自言自語
    /// </summary>
    /// <param name="msg">內容</param>
    private void DoTalkSelf(string msg)
    {
        if (m_NpcAction == null) { return; }
        if (string.IsNullOrEmpty(msg)) { return; }

        m_NpcAction.ShowMsgOnBubbleBox(msg);
        m_NpcAction.ModifyBubbleMsgDirect();
        m_NpcAction.ModifyBubbleObjHeight();
        if (IsInvoking(C_FuncName3)) { CancelInvoke(C_FuncName3); }
        // The bubble hides after 2 seconds, and a new message restarts that timer.
        Invoke(C_FuncName3, 2);
    }
    /// <summary>
    /// 隱藏對話
    /// </summary>
    private void HideBubbleMsg()
    {
        if (m_NpcAction == null) { return; }
        m_NpcAction.HideBubbleMsg();
    }
    /// <summary>
    /// 傳送移動
    /// </summary>
    /// <param name="v3Pos">座標</param>
    private void C_SSendMove(Vector3 v3Pos)
    {
        if (m_NpcAction == null) { return; }
        // Nothing is sent when the NPC is already at the target.
        if (m_NpcAction.transform.localPosition == v3Pos) { return; }
        if (WL.GameManager == null) { return; }
        if (CUtensilManage.Instance == null) { return; }

        int nTargetID = CUtensilManage.Instance.OwnerId;
        // Coordinates are truncated to ushort and y is negated first, e.g. local y -117 is sent as
        // 117.
        string strOut = CBaseConnect.ByteToChar(3) + CBaseConnect.IntToChar(nTargetID) + CBaseConnect.WordToChar(mwID) + CBaseConnect.ByteToChar(mbyAryIdx) + 
            CBaseConnect.ByteToChar(m_NpcAction.Direction) + CBaseConnect.WordToChar((ushort)v3Pos.x) + 
            CBaseConnect.WordToChar((ushort)(v3Pos.y * -1));
        WL.GameManager.FConnect.SedMessage((byte)E_ClientToBattleUnicastType.Angry, (byte)E_MsgType.Clt2BtlNotify_SingleCast_UpdateAvatarStatus, strOut);
    }
    /// <summary>
    /// 指定移動
    /// </summary>
    /// <param name="byDirection">方向</param>
    /// <param name="iStandX">X站</param>
    /// <param name="iStandY">Y站</param>
    public void MovePos(byte byDirection, int iStandX, int iStandY)
    {
        if (m_NpcAction == null) { return; }
        m_NpcAction.Direction = byDirection;
        Vector3 v3GridPos = new Vector3(iStandX, iStandY);
        // Walks without sending a packet and without changing m_E_AIKind.
        v3GridPos = m_NpcAction.transform.parent.TransformVector(v3GridPos);
        m_NpcAction.WalkTo(v3GridPos);
    }
    /// <summary>
    /// 設定執行方法
    /// </summary>
    /// <param name="strFunctionName">方法名稱</param>
    public void SetClickFuncionName(string strFunctionName)
    {
        if (string.IsNullOrEmpty(strFunctionName)) { return; }

        //檢查脚色的觸發控制
        CRoleTriggerCtrl RoleTC = gameObject.GetComponent<CRoleTriggerCtrl>();
        if (RoleTC == null)
        {
            // When the trigger control is missing, it is created with the child sprite "Body" as
            // its main sprite.
            RoleTC = gameObject.AddComponent<CRoleTriggerCtrl>();
            UISprite SprMain = gameObject.GetChildComponent<UISprite>("Body");
            RoleTC.MainSprite = SprMain;
        }
        //檢查UIEventTrigger
        UIEventTrigger ETrigger = RoleTC.gameObject.GetComponent<UIEventTrigger>();
        if (ETrigger != null)
        {
            // Clearing first leaves exactly one click handler: the named method on this component,
            // such as ClickIdleNpc or ClickPetDo. Without a UIEventTrigger, nothing is bound.
            ETrigger.onClick.Clear();
            ETrigger.onClick.Add(new EventDelegate(this, strFunctionName));
        }
    }
    /// <summary>
    /// 點擊NPC
    /// </summary>
    private void ClickIdleNpc()
    {
        if (m_NpcAction == null) { return; }
        if (m_NpcAction.SprTweenPos == null) { return; }
        Cplayer myPlayer = WL.InGamePlayer;
        if (myPlayer == null) { return; }
        if (myPlayer.Role == null) { return; }
        if (!CUtensilManage.Instance.isOwner()) { return; }
        // Faith picks the emotion in bands of 0-25, 26-50, 51-75 and 76-100; for example, 60 gives
        // E_Emotion.one, and values above 100 change nothing.
        if (mbyFaith <= 25) { m_NpcAction.SetEmotion((int)CNpcAction.E_Emotion.three); }
        else if (mbyFaith > 25 && mbyFaith <= 50) { m_NpcAction.SetEmotion((int)CNpcAction.E_Emotion.two); }
        else if (mbyFaith > 50 && mbyFaith <= 75) { m_NpcAction.SetEmotion((int)CNpcAction.E_Emotion.one); }
        else if (mbyFaith > 75 && mbyFaith <= 100) { m_NpcAction.SetEmotion((int)CNpcAction.E_Emotion.happy); }
        // A walking NPC stops where it is and sends its stop position with the 7 header.
        if (m_E_AIKind == E_AIKind.Walk)
        {
            StopWalk();
            C_SSendStopWalk();
        }

        // Turns the NPC to face the player's role.
        m_NpcAction.Direction = (byte)m_NpcAction.GetFace(m_NpcAction.transform.position, myPlayer.Role.transform.position);
    }
    /// <summary>
    /// 點擊寵物
    /// </summary>
    private void ClickPetDo()
    {
        if (m_NpcAction == null) { return; }
        Cplayer myPlayer = WL.InGamePlayer;
        if (myPlayer == null) { return; }
        if (myPlayer.Role == null) { return; }

        // Only these four IDs speak; any other ID does nothing.
        switch (mwID)
        {
            case 11000:
            case 11001:
                //貓
                DoTalkSelf("喵");
                break;
            case 11003:
            case 11006:
                //狗
                DoTalkSelf("汪汪");
                break;
        }
    }
    /// <summary>
    /// 點擊人(功能暫不開放)
    /// </summary>
    private void ClickHumanDo()
    {
        DoTalkSelf("家裡該打掃了");
    }
    /// <summary>
    /// 傳送製作
    /// </summary>
    public void C_SSendMakeThing()
    {
        // Proceeds only when the NPC kind is None.
        if (NpcData.GetNpcKind(mwID) != (int)NpcKind.None) { return; }
        if (m_NpcAction == null) { return; }
        if (WL.GameManager == null) { return; }

        string strOut = CBaseConnect.ByteToChar(8) + CBaseConnect.WordToChar(mwID) + CBaseConnect.ByteToChar(mbyAryIdx) + 
            CBaseConnect.ByteToChar(m_NpcAction.Direction) + CBaseConnect.WordToChar((ushort)m_NpcAction.transform.localPosition.x) + 
            CBaseConnect.WordToChar((ushort)(m_NpcAction.transform.localPosition.y * -1));
        WL.GameManager.FConnect.SedMessage((byte)E_ClientToBattleUnicastType.Angry, (byte)E_MsgType.Clt2BtlNotify_SingleCast_UpdateAvatarStatus, strOut);

        StopWalk();
        m_E_AIKind = E_AIKind.MakingThing;
        m_NpcAction.SetPose(E_Pose.Sit);
        // The NPC's array index is stored offset by 4, e.g. index 2 gives MarkHuman 6.
        WL.InGamePlayer.MarkHuman = (byte)(mbyAryIdx + 4);
        WL.InGamePlayer.MarkHumanID = mwID;
        // The packed fields are read when this call is made, so SelectFurIdx must still hold its
        // value here.
        WL.GameManager.FConnect.SedMessage((byte)E_BattleToClientType.Broadcast, (byte)E_MsgType.Btl2CltNotify_MultiCast_MakeSthUseFurniture,
            CBaseConnect.WordToChar(WL.InGamePlayer.SelectFurIdx) + CBaseConnect.ByteToChar((byte)CUtensilManage.Instance.MsgIdx2) +
            CBaseConnect.ByteToChar(CUtensilManage.Instance.BluePrintKind) + CBaseConnect.ByteToChar(CUtensilManage.Instance.BluePrintIdx) +
            CBaseConnect.ByteToChar((byte)WL.InGamePlayer.MarkHuman) + CBaseConnect.IntToChar(WL.InGamePlayer.MarkHumanID));
        // Cleared only after it has been packed into the message above.
        WL.InGamePlayer.SelectFurIdx = 0;
    }
    /// <summary>
    /// 傳送停止移動
    /// </summary>
    private void C_SSendStopWalk()
    {
        if (m_NpcAction == null) { return; }
        if (WL.GameManager == null) { return; }

        // Same layout as C_SSendMove without the owner ID, with header byte 7 and the current
        // local position.
        string strOut = CBaseConnect.ByteToChar(7) + CBaseConnect.WordToChar(mwID) + CBaseConnect.ByteToChar(mbyAryIdx) + CBaseConnect.ByteToChar(m_NpcAction.Direction) + 
            CBaseConnect.WordToChar((ushort)m_NpcAction.transform.localPosition.x) + CBaseConnect.WordToChar((ushort)(m_NpcAction.transform.localPosition.y * -1));
        WL.GameManager.FConnect.SedMessage((byte)E_ClientToBattleUnicastType.Angry, (byte)E_MsgType.Clt2BtlNotify_SingleCast_UpdateAvatarStatus, strOut);
    }
    /// <summary>
    /// 清除正在製造狀態
    /// </summary>
    public void ClearMakeThingStatus()
    {
        // Only an NPC in MakingThing is reset; StopWalk's SetInit puts it back to Idle so DoAI can
        // drive it again.
        if (m_E_AIKind != E_AIKind.MakingThing) { return; }
        StopWalk();
    }
    #endregion
}
