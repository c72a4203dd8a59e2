/*
 * Plays one attack or be-hit action of a battle unit, from SetCurrentAction to FinishMotion, after
 * SetReferences has stored the unit and created its CFightMotionManagr. SetCurrentAction computes
 * the move offset, fills a pool of eleven CFightLight effects and hands the path to the motion
 * manager. Each Update then advances lights, motion time, damage steps, sounds and screen effects.
 * Timing values above 100 are compared every frame with the accumulated milliseconds scaled by
 * DecreaseRatio, while values of 100 or less are motion points checked when AddMotionProgress
 * advances. The first hit also applies or removes status effects on each target.
 */
using UnityEngine;
using Hotfix;
using System;
using System.Collections;
using System.Collections.Generic;
using Game;
using Game.Type;
using Game.Data;
using Game.Utility;

/// <summary>
/// 一招中執行的動作與攻擊判定管理
/// 一個角色需要掛上這個Script
/// </summary>
public class COnceAttackMng : MonoBehaviour
{
    /// <summary>
    /// 角色掛接光
    /// </summary>
    private List<CFightLight> m_tSkLights = null;
    /// <summary>
    /// Second pool of eleven lights, filled only by OnlySetFightLight and always set without a
    /// position offset or a be-hit flag.
    /// </summary>
    private List<CFightLight> m_tSelfSkLights = null;
    /// <summary>
    /// Third pool, used for looping status motions; these lights are flagged IsStatusLight at
    /// creation and are reset rather than cleared between loops.
    /// </summary>
    private List<CFightLight> m_tStatusLights = null;

    protected List<CFightLight> SkillLights
    {
        get { return m_tSkLights; }
        private set { m_tSkLights = value; }
    }
    protected List<CFightLight> SelfSkillLights
    {
        get { return m_tSelfSkLights; }
        private set { m_tSelfSkLights = value; }
    }
    protected List<CFightLight> StatusLights
    {
        get { return m_tStatusLights; }
        private set { m_tStatusLights = value; }
    }

    /// <summary>
    /// Timestamp of the previous Update; UpdateTimeCount replaces it each frame so DeltaTicks
    /// covers a single frame.
    /// </summary>
    private DateTime FLastUpdateTime = WL.RealTimeNow;
    private long m_lLastUpdateTimePassTicks = 0L;
    /// <summary>
    /// Holds the Milliseconds part (0 to 999) of the TimeSpan between two Updates, not its total;
    /// UpdateUnitMotion adds it to MotionTime.
    /// </summary>
    public long DeltaTicks
    {
        get { return m_lLastUpdateTimePassTicks; }
        private set { m_lLastUpdateTimePassTicks = value; }
    }

    /// <summary>
    /// Milliseconds accumulated since SetCurrentAction finished. Every threshold above 100 in the
    /// current motion is compared against it after scaling by DecreaseRatio.
    /// </summary>
    private long m_lMotionTime = 0L;
    public long MotionTime { get { return m_lMotionTime; } }

    /// <summary>
    /// Current motion point, starting at 1. AddMotionProgress raises it, FinishMotion resets it,
    /// and the skill lights and point-based triggers read it.
    /// </summary>
    private byte m_byMotionProgress = 1;
    public byte CurrentMotionCount { get { return m_byMotionProgress; } }

    /// <summary>
    /// Index of the next BloodTime/BloodPercent step to show. Index 0 of those arrays is never
    /// used, so it starts at 1.
    /// </summary>
    private byte m_byBloodProgress = 1;
    /// <summary>
    /// Sum of the percentages passed to ShowBlood during this action. FinishMotion and ShowAllBlood
    /// run the final remainder pass only while it stays below 100.
    /// </summary>
    private float m_fAlreadyCostBlood = 0.0F;
    /// <summary>
    /// Within this class only FinishMotion writes it, resetting it to false; otherwise it changes
    /// only through the public setter.
    /// </summary>
    private bool m_bIsActingBeHit = false;
    public bool IsActinbBeHit
    {
        get { return m_bIsActingBeHit; }
        set { m_bIsActingBeHit = value; }
    }

    /// <summary>
    /// Status loop point, starting at 1. AddStatusMotionProgress wraps it back to 1 once it passes
    /// the status motion's MotionTotalPoint.
    /// </summary>
    private byte m_byStatusMotionProgress = 1;
    public byte StatusMotionProgress { get { return m_byStatusMotionProgress; } }

    /// <summary>
    /// Row into SWaveName, chosen by GetWaveKind from the unit's weapon as a value from 1 to 5 and
    /// recomputed on every SetCurrentAction.
    /// </summary>
    private byte m_bySoundKind = 1;

    CFightUnit Me = null;
    CFightUnit Enemy = null;

    /// <summary>
    /// Passed to every CFightLight.SetLight call together with the unit's start position.
    /// </summary>
    E_FightPartyKind FPartyKind = E_FightPartyKind.Defense;

    CFightRoleAction FMyRole = null;
    /// <summary>
    /// Falls back to 0 when no role is set, which puts the back panel at depth -1 in
    /// UpdateLayerDepth.
    /// </summary>
    public int ShowRoleDepth { get { return (FMyRole != null) ? FMyRole.ShowDepth : 0; } }

    /// <summary>
    /// Target kinds treated as the caster's own side. SetCurrentAction casts the skill's TargetKind
    /// to E_TargetType before Contains, so the boxed enum values are compared, not raw numbers.
    /// </summary>
    private readonly ArrayList C_SelfPartyType = new ArrayList() 
    { E_TargetType.Partner, E_TargetType.Me, E_TargetType.OnlyPartner };

    /// <summary>
    /// Fighting ways that still move the unit toward an own-side target in SetCurrentAction; any
    /// other own-side skill keeps a zero offset.
    /// </summary>
    private readonly ArrayList C_AttackAtkMKind = new ArrayList()
    { E_AtkM.ja, E_AtkM.am };

    /// <summary>
    /// 回合制(動作)管理
    /// </summary>
    CFightMotionManagr MotionManager = null;

    /// <summary>
    /// Set by HitTarget. It makes SetTargetSkillStatus run only once per action and stops
    /// time-based and finish-time hits from repeating.
    /// </summary>
    private bool m_bIsHitOnce = false;
    /// <summary>
    /// False from DoClear until SetCurrentAction ends. While it is false, UpdateUnitMotion neither
    /// moves the unit nor advances MotionTime.
    /// </summary>
    private bool m_bIsFinishedSetMotion = false;
    /// <summary>
    /// True when the current action was set up as a reaction to being hit. Such actions skip the
    /// target lookup and hit effects, and StartBeHitLightsPlay acts only while it is set.
    /// </summary>
    private bool m_bIsBeHitMotion = false;
    public bool IsNowBeHit { get { return m_bIsBeHitMotion; } private set { m_bIsBeHitMotion = value; } }


    /// <summary>
    /// Multiplier applied to every time threshold above 100. For example, HitTime 450 with a ratio
    /// of 0.8 fires once MotionTime reaches 360.
    /// </summary>
    private float m_fDecreaseRatio = 1.0F;
    public float DecreaseRatio { get { return m_fDecreaseRatio; } set { m_fDecreaseRatio = value; } }

    /// <summary>
    /// Panels found under the unit in Awake; UpdateLayerDepth keeps them one below, equal to and
    /// one above the role's depth.
    /// </summary>
    UIPanel m_PanelDefaultLayer = null;
    public UIPanel DefaultLayer { get { return m_PanelDefaultLayer; } }

    UIPanel m_PanelFrontLayer = null;
    public UIPanel FrontLayer {  get { return m_PanelFrontLayer; }  }

    UIPanel m_PanelBackLayer = null;
    public UIPanel BackLayer { get { return m_PanelBackLayer; } }

    /// <summary>
    /// Must be called before any action. When the role is null and fight logging is on, it logs a
    /// warning and returns before creating the motion manager. Otherwise it stores the role and
    /// adds a CFightMotionManagr to the unit's RoleContainer.
    /// </summary>
    public void SetReferences(CFightUnit cMe, E_FightPartyKind eKind, CFightRoleAction cFightRole)
    {
        Me = cMe;
        FPartyKind = eKind;
        if (cFightRole == null && WL.IsDeveLogFight)
        {
            // The RolePanel ancestor is looked up only to name the unit in the warning.
            GameObject objMother = g_Func.GetObjMasterParent(this.gameObject, "RolePanel");
            WL.DebugLog.AddWarningLog(objMother.name + "沒有建立角色FightRoleAction物件!");
            return;
        }

        FMyRole = cFightRole;
        // AddComponent adds a new component on every call, so calling SetReferences twice on one
        // unit leaves two motion managers on RoleContainer.
        MotionManager = cMe.RoleContainer.AddComponent<CFightMotionManagr>();
        MotionManager.Init(cMe);
    }

    /// <summary>
    /// Prepares one action in order: clears old lights, computes the move offset toward the main
    /// target, sets the skill lights and sound kind, gives the path to the motion manager, starts
    /// hit motions on targets, and finally resets the timer and marks setup as done.
    /// </summary>
    public void SetCurrentAction(COneSkillData cSkData, CH_TMotionInfo_RunTime rMotionData, bool bIsBeHit = false)
    {
        int iExeMotionAdjX = 0;
        int iExeMotionAdjY = 0;
        bool bIsAdjust = false;
        // DoClear must run before the enemy lookup, because it nulls Enemy and clears both
        // skill-light pools.
        IsNowBeHit = bIsBeHit;
        DoClear();

        // Be-hit actions keep Enemy null and a zero offset, so the motion manager receives no
        // target.
        if (bIsBeHit == false)
        {
            // The enemy is the fighter on the main target's cell; when none stands there, the
            // offset stays zero.
            Enemy = CFightUI.Instance.GetFighter(Me.MainTarget.Col, Me.MainTarget.Row);
            // Skills with an ID of 0 or lower, and FightWay 12, get no offset even when a target
            // exists.
            if (Enemy != null && cSkData.ID > 0 && cSkData.FightWay != 12)
            {
                if (C_SelfPartyType.Contains((E_TargetType)(cSkData.TargetKind)))
                {
                    if (C_AttackAtkMKind.Contains((E_AtkM)(cSkData.FightWay)))
                    {
                        // Both branches yield Enemy.x minus Me.x. With Me at 400 and Enemy at 250
                        // the result is -150; with Me at 250 and Enemy at 400 it is 150.
                        if (Me.StartPos.x > Enemy.StartPos.x) //取得位移的x軸幅度
                        {
                            iExeMotionAdjX = Convert.ToInt32(Enemy.StartPos.x - Me.StartPos.x);
                        }
                        else
                        {
                            iExeMotionAdjX = Convert.ToInt32(Mathf.Abs(Me.StartPos.x - Enemy.StartPos.x));
                        }

                        iExeMotionAdjY = Convert.ToInt32(Me.StartPos.y - Enemy.StartPos.y); //取得位移的y軸幅度
                    }
                }
                else 
                {
                    // For other targets the x offset is always the absolute distance, so its sign
                    // does not depend on which side the target stands.
                    iExeMotionAdjX = Convert.ToInt32(Mathf.Abs(Me.StartPos.x - Enemy.StartPos.x)); //取得位移的x軸幅度
                    iExeMotionAdjY = Convert.ToInt32(Me.StartPos.y - Enemy.StartPos.y);            //取得位移的y軸幅度
                    if (Me.FightPartyKind != Enemy.FightPartyKind)                   //如果是敵我雙方施法
                    {
                        // Example: Me at x 300 and Enemy at x 900 on different sides gives 600
                        // minus 570, an offset of 30.
                        iExeMotionAdjX -= Convert.ToInt32(570); //去掉敵我距離  
                    }
                }
            }
        }

        // Lights, sound kind and motion path are all set from the same offsets just computed.
        SetAllLights(rMotionData, iExeMotionAdjX, iExeMotionAdjY, bIsAdjust, bIsBeHit);
        m_bySoundKind = GetWaveKind();
        MotionManager.SetMovePath(iExeMotionAdjX, iExeMotionAdjY, Enemy, bIsBeHit);
        //打到目標身上的特效播放
        if (!bIsBeHit && Me.CurrTargetList.Count > 0)
        {
            CFightUnit cFighter = null;
            for (int i = 0; i < Me.CurrTargetList.Count; i++)
            {
                if (Me.CurrTargetList[i].Col == Me.Col && Me.CurrTargetList[i].Row == Me.Row)
                {
                    continue;
                }
                
                cFighter = CFightUI.Instance.GetFighter(Me.CurrTargetList[i].Col, Me.CurrTargetList[i].Row);
                if (cFighter != null)
                {
                    // The loop index is passed so that GetHitID reads BeHitAct and AttackResult
                    // from the same CurrTargetList entry.
                    ushort usHitID = GetHitID(i);
                    if (usHitID > 0)
                    {
                        cFighter.SetHitMotion(usHitID);
                    }
                }
            }
        }

        // Reset last, so only time after this call drives the time-based hits, blood steps, sounds
        // and effects.
        m_lMotionTime = 0L;
        m_bIsHitOnce = false;
        m_bIsFinishedSetMotion = true; //表示設定完成
    }

    /// <summary>
    /// Sets only the self-light pool, and does so from the motion whose ID equals the given
    /// motion's HitID rather than from the given motion itself.
    /// </summary>
    public void OnlySetFightLight(CH_TMotionInfo_RunTime rMotionData)
    {
        ushort usHitID = (ushort)rMotionData.HitID;
        CH_TMotionInfo_RunTime cCurrMotion = DataMgrs.MotionData.FindOneData(usHitID);
        SetAllSelfLight(cCurrMotion);
    }

    /// <summary>
    /// 設定狀態動作
    /// </summary>
    public void SetStatusMotion(CH_TMotionInfo_RunTime rMotionData)
    {
        // Status lights are reset first so that a new status motion starts from point 1 with clean
        // lights.
        ClearStatusLight();
        m_byStatusMotionProgress = 1;

        SetAllStatusLights(rMotionData);
        MotionManager.SetStatusMove();
    }

    /// <summary>
    /// With bClear the status lights are destroyed instead of reset, but the list itself is not
    /// emptied.
    /// </summary>
    public void ClearStatusMotion(bool bClear = false)
    {
        ClearStatusLight(false, bClear);
        MotionManager.CleatStatusMotion();
    }

    /// <summary>
    /// Has an effect only when the current action was set up as be-hit. It flags every skill light,
    /// index 0 included, to start.
    /// </summary>
    public void StartBeHitLightsPlay()
    {
        if (IsNowBeHit)
        {
            for (int i = 0; i < this.SkillLights.Count; i++)
            {
                this.SkillLights[i].FBeHitLightState = E_BeHitLightStatus.Start;
            }
        }
    }

    /// <summary>
    /// 連動劇情總光號在此函式逐個設置
    /// </summary>
    private void SetAllLights(CH_TMotionInfo_RunTime rMotion, int iAdjX, int iAdjY, bool bAdjust,bool bIsBeHit)
    {
        // Index 0 of the pool is never set. Light numbers run from 1 to MotionTotalLight, which
        // must not exceed 10 because each pool holds indices 0 to 10.
        for (int i = 1; i <= rMotion.MotionTotalLight; i++)
        {
            //設置光訊息
            SkillLights[i].SetLight(FPartyKind, bIsBeHit, Me.StartPos, iAdjX, iAdjY, bAdjust, rMotion, i);
        }
    }

    /// <summary>
    /// Uses the same numbering as SetAllLights, but with no be-hit flag and a zero offset, so self
    /// lights stay at the unit's start position.
    /// </summary>
    private void SetAllSelfLight(CH_TMotionInfo_RunTime rMotion)
    {
        for (int i = 1; i <= rMotion.MotionTotalLight; i++)
        {
            SelfSkillLights[i].SetLight(FPartyKind, false, Me.StartPos, 0, 0, false, rMotion, i);
        }
    }

    /// <summary>
    /// 連動劇情總光號在此函式逐個設置
    /// </summary>
    private void SetAllStatusLights(CH_TMotionInfo_RunTime rMotion)
    {
        // Status lights follow the same numbering from 1 to MotionTotalLight, with no offset.
        for (int i = 1; i <= rMotion.MotionTotalLight; i++)
        {
            StatusLights[i].SetLight(FPartyKind, false, Me.StartPos, 0, 0, false, rMotion, i);
        }
    }

    /// <summary>
    /// 生成Lights
    /// </summary>
    private void DoCreateLights()
    {
        // Each pool is built only while it is still null, so a second call keeps the existing
        // lights. Every pool gets exactly 11 lights, indices 0 to 10, and the fixed loops in the
        // clear methods rely on that count.
        CFightLight cLight = null;
        if (SkillLights == null)
        {
            SkillLights = new List<CFightLight>(11);
            for (int i = 0; i <= 10; i++)
            {
                cLight = ScriptableObject.CreateInstance<CFightLight>();
                cLight.DoInit("Skill", this.gameObject, i);
                SkillLights.Add(cLight);
            }
        }

        if (SelfSkillLights == null)
        {
            SelfSkillLights = new List<CFightLight>(11);
            for (int i = 0; i <= 10; i++)
            {
                cLight = ScriptableObject.CreateInstance<CFightLight>();
                cLight.DoInit("SelfSkill", this.gameObject, i);
                SelfSkillLights.Add(cLight);
            }
        }

        if (StatusLights == null)
        {
            StatusLights = new List<CFightLight>(11);
            for (int i = 0; i <= 10; i++)
            {
                cLight = ScriptableObject.CreateInstance<CFightLight>();
                cLight.DoInit("Status", this.gameObject, i);
                cLight.IsStatusLight = true;
                StatusLights.Add(cLight);
            }
        }
    }

    #region MonoBehavior

    void Awake()
    {
        // Lights are created before the panels are looked up; both happen once per component.
        DoCreateLights();

        // Each panel is optional. A missing child leaves its field null, and UpdateLayerDepth then
        // skips it.
        Transform transChild = this.transform.FindChild("Panel_DefaultLight");
        if (transChild != null)
        {
            m_PanelDefaultLayer = transChild.gameObject.GetComponent<UIPanel>();
        }

        transChild = this.transform.FindChild("Panel_FrontLight");
        if (transChild != null)
        {
            m_PanelFrontLayer = transChild.gameObject.GetComponent<UIPanel>();
        }

        transChild = this.transform.FindChild("Panel_BackLight");
        if (transChild != null)
        {
            m_PanelBackLayer = transChild.gameObject.GetComponent<UIPanel>();
        }
    }

    void OnDestroy()
    {
        // Free mode destroys each light and empties the lists before the references are dropped.
        ClearLights(true);
        SkillLights = null;
        SelfSkillLights = null;
        ClearStatusLight(true);
        StatusLights = null;

        Me = null;
        Enemy = null;
        FMyRole = null;
    }

    void Update()
    {
        // Time is measured first so that the motion and every time-based trigger in this frame see
        // the new DeltaTicks.
        UpdateLayerDepth();
        UpdateTimeCount();

        UpdateAllLights();
        UpdateUnitMotion();
        UpdateBloodAndHit();
        UpdateSound();

        // Status motion and screen effects run every frame, whether or not an action is set up.
        UpdateUnitStatusMotion();
        UpdateFightEffect();
    }
    #endregion

    private void UpdateLayerDepth()
    {
        // A depth is written only when it differs, so an unchanged role depth causes no panel
        // update.
        if (m_PanelBackLayer != null && m_PanelBackLayer.depth != this.ShowRoleDepth - 1)
        {
            m_PanelBackLayer.depth = this.ShowRoleDepth - 1;
        }
        if (m_PanelFrontLayer != null && m_PanelFrontLayer.depth != this.ShowRoleDepth + 1)
        {
            m_PanelFrontLayer.depth = this.ShowRoleDepth + 1;
        }
        if (m_PanelDefaultLayer != null && m_PanelDefaultLayer.depth != this.ShowRoleDepth)
        {
            m_PanelDefaultLayer.depth = this.ShowRoleDepth;
        }
    }

    private void UpdateTimeCount()
    {
        DateTime cCurrTime = WL.RealTimeNow;
        DeltaTicks = (cCurrTime - FLastUpdateTime).Milliseconds;
        FLastUpdateTime = cCurrTime;
    }

    /// <summary>
    /// 執行一招的連動光號播放
    /// </summary>
    private void UpdateAllLights()
    {
        // Only lights with ON_AIR set are updated; skill and self lights receive the current
        // motion point.
        if (SkillLights != null)
        {
            for (int i = 0; i < SkillLights.Count; i++)
            {
                if (SkillLights[i] != null && SkillLights[i].ON_AIR)
                {
                    SkillLights[i].DoUpdate(CurrentMotionCount);
                }
            }
        }
        if (SelfSkillLights != null)
        {
            for (int i = 0; i < SelfSkillLights.Count; i++)
            {
                if (SelfSkillLights[i] != null && SelfSkillLights[i].ON_AIR)
                {
                    SelfSkillLights[i].DoUpdate(CurrentMotionCount);
                }
            }
        }
        if (StatusLights != null)
        {
            for (int i = 0; i < StatusLights.Count; i++)
            {
                if (StatusLights[i] != null && StatusLights[i].ON_AIR)
                {
                    // Status lights receive the status point plus one, so status point 1 is passed
                    // as 2.
                    StatusLights[i].DoUpdate((byte)(this.StatusMotionProgress + 1));
                }
            }
        }
    }

    /// <summary>
    /// 執行動作更新
    /// </summary>
    private void UpdateUnitMotion()
    {
        // Time keeps accumulating after FinishMotion, until the next DoClear clears the flag.
        if (m_bIsFinishedSetMotion)
        {
            if (Me != null)
            {
                // The motion manager moves only while a unit is set, but time advances either way.
                MotionManager.MoveUpdate();
            }
            m_lMotionTime += DeltaTicks;
        }
    }

    private void UpdateUnitStatusMotion()
    {
        if (Me != null)
        {
            MotionManager.UpdateStatusMove();
        }
    }

    private void UpdateBloodAndHit()
    {
        if (Me == null)
        {
            return;
        }

        //顯示傷害的秒數
        if (Me.CurrentMotion.HitTime > 100) //超過100表示多了100(要畫面渲染)x
        {
            // Time-based hit: with HitTime above 100 and a positive HitID, the first frame in
            // which MotionTime reaches HitTime times DecreaseRatio calls HitTarget once. Hit times
            // of 100 or less are handled in ChangeMotionDo instead.
            if (Me.CurrentMotion.HitID > 0)
            {
                if (m_lMotionTime >= Me.CurrentMotion.HitTime * DecreaseRatio)
                {
                    if (!m_bIsHitOnce)
                    {
                        HitTarget();
                    }
                    
                }
            }
        }

        // Without a BloodTime table, no damage steps are shown during the action.
        if (Me.CurrentMotion.BloodTime == null)
        {
            return;
        }

        //依照血量播放次數，檢查是否暈眩、打退等等
        if (m_byBloodProgress < Me.CurrentMotion.BloodTime.Length)
        {
            // At most one blood step is shown per frame. Steps are taken strictly in order, so a
            // step of 100 or less blocks later time-based steps until ChangeMotionDo reaches its
            // point.
            if (Me.CurrentMotion.BloodTime[m_byBloodProgress] > 100) //超過100表示多了100(要畫面渲染)
            {
                if (m_lMotionTime >= Me.CurrentMotion.BloodTime[m_byBloodProgress] * DecreaseRatio)
                {
                    // BloodPercent is read at the same index, so it must be at least as long as
                    // BloodTime.
                    ShowBlood(Me.CurrentMotion.BloodPercent[m_byBloodProgress]);
                    m_byBloodProgress++;
                }
            }
        }
        
    }

    /// <summary>
    /// Indices already played in this action, one list per sound group. FinishMotion clears them,
    /// so each sound plays once per action.
    /// </summary>
    List<int> m_IsPlayedSoundIdx = new List<int>();
    List<int> m_IsPlayedWaveIdx = new List<int>();
    List<int> m_IsPlayedHSoundIdx = new List<int>();
    private void UpdateSound()
    {
        if (Me == null)
        {
            return;
        }
        // Sound entries run from 1 to SoundTotal. Entries with a WaveTime of 100 or less are
        // played by PlaySound instead.
        for (int i = 1;
            i <= Me.CurrentMotion.SoundTotal;
            i++)
        {
            if (!m_IsPlayedSoundIdx.Contains(i))
            {
                if (Me.CurrentMotion.Sound[i].WaveTime > 100) //超過100表示多了100(要畫面渲染)
                {
                    // The file name keeps the last four digits of WaveName, padded with zeros, so
                    // 12345 becomes SEB2345 and 7 becomes SEB0007.
                    if (m_lMotionTime >= Me.CurrentMotion.Sound[i].WaveTime * DecreaseRatio)
                    {
                        //播放聲音
                        WL.PlaySEB("SEB" + (Me.CurrentMotion.Sound[i].WaveName % 10000).ToString("0000"));
                        m_IsPlayedSoundIdx.Add(i);
                    }
                }
            }
        }

        // For this group the SWaveName row is the sound kind from GetWaveKind, and the column is
        // the step index.
        if (Me.CurrentMotion.SWaveTime != null)
        {
            for (int i = 1;
                i < Me.CurrentMotion.SWaveTime.Length;
                i++)
            {
                if (!m_IsPlayedWaveIdx.Contains(i))
                {
                    if (Me.CurrentMotion.SWaveTime[i] > 100) //超過100表示多了100(要畫面渲染)
                    {
                        if (m_lMotionTime >= Me.CurrentMotion.SWaveTime[i] * DecreaseRatio)
                        {
                            WL.PlaySEB("SEB" + (Me.CurrentMotion.SWaveName[m_bySoundKind,i] % 10000).ToString("0000"));
                            m_IsPlayedWaveIdx.Add(i);
                        }
                    }
                }
            }
        }

        // The third group takes its name from HSoundName, using the unit's Sex as the row and the
        // step index as the column.
        if (Me.CurrentMotion.HSoundTime != null)
        {
            for (int i = 1;
                i < Me.CurrentMotion.HSoundTime.Length;
                i++)
            {
                if (!m_IsPlayedHSoundIdx.Contains(i))
                {
                    if (Me.CurrentMotion.HSoundTime[i] > 100) //超過100表示多了100(要畫面渲染)
                    {
                        if (m_lMotionTime >= Me.CurrentMotion.HSoundTime[i] * DecreaseRatio)
                        {
                            WL.PlaySEB("SEB" + (Me.CurrentMotion.HSoundName[Me.Sex, i] % 10000).ToString("0000"));
                            m_IsPlayedHSoundIdx.Add(i);
                        }
                    }
                }
            }
        }
       
    }

    private void UpdateFightEffect()
    {
        if (Me == null)
        {
            return;
        }

        // With no surfaces the method returns before touching the background or shadow, so colors
        // set earlier stay until FinishMotion resets them.
        if (Me.CurrentMotion.SurfaceCount == 0)
        {
            return;
        }

        // Flags are combined over all active surfaces, so overlapping entries of the same style
        // take effect once per frame.
        bool bHasBGNegative = false;
        bool bHasLuminous = false;
        bool bHasCamerMove = false;

        for (int i = 1; i <= Me.CurrentMotion.SurfaceCount; i++)
        {
            bool bPlayEffect = false;
            // A start of 100 or less means a point window. The effect is on while SurfaceStart ≤
            // progress ≤ SurfaceEnd, so 2 to 4 is on at points 2, 3 and 4.
            if (Me.CurrentMotion.SurfaceStart[i] <= 100)
            {
                if (Me.CurrentMotion.SurfaceStart[i] <= m_byMotionProgress)
                {
                    if (Me.CurrentMotion.SurfaceEnd[i] >= m_byMotionProgress)
                    {
                        bPlayEffect = true;
                    }
                }
            }
            else
            {
                // Otherwise both ends are times, scaled by DecreaseRatio like every other time
                // threshold, and the window includes its ends.
                if (m_lMotionTime >= Me.CurrentMotion.SurfaceStart[i] * DecreaseRatio)
                {
                    if (m_lMotionTime <= Me.CurrentMotion.SurfaceEnd[i] * DecreaseRatio)
                    {
                        bPlayEffect = true;
                    }
                }
            }

            if (!bPlayEffect)
            {
                continue;
            }
            //多了100的表示時間單位
            switch (Me.CurrentMotion.SurfaceStyle[i])
            {
                case 1:
                    //攝影機晃動
                    bHasCamerMove = true;
                    break;
                case 2:
                    //背景負片
                    bHasBGNegative= true;
                    break;
                case 3:
                    //發光
                    bHasLuminous= true;
                    break;
            }
        }

        //攝影機晃動
        if (bHasCamerMove && CFightUI.Instance != null)
        {
            // A shake is requested on every frame in which a style 1 surface is active.
            CFightUI.Instance.ShakeFightScene();
        }

        //背景負片
        if (CFightBGManager.Instance != null)
        {
            // While surfaces exist, the background is rewritten every frame: gray while a style 2
            // surface is active, white otherwise.
            if (bHasBGNegative)
            {
                CFightBGManager.Instance.SetBGColor(Color.gray);
            }
            else
            {
                CFightBGManager.Instance.SetBGColor(Color.white);
            }
        }

        if (Me.FadeShadow != null)
        {
            // Passing the flag every frame turns the glow off again as soon as no style 3 surface
            // is active.
            Me.FadeShadow.Play(bHasLuminous);
        }
    }

    /// <summary>
    /// 開始進行動作管理
    /// </summary>
    private void DoClear()
    {
        // Called at the start of SetCurrentAction, so the old lights are cleared and movement is
        // paused before new data is set.
        ClearLights();
        Enemy = null;
        m_bIsFinishedSetMotion = false;
    }

    /// <summary>
    /// 清除光號
    /// </summary>
    private void ClearLights(bool bFree = false)
    {
        // Status lights are not touched here; ClearStatusLight handles them.
        ClearOneLightList(SkillLights, bFree);
        ClearOneLightList(SelfSkillLights, bFree);
    }

    private void ClearOneLightList(List<CFightLight> tList, bool bFree)
    {
        if (tList == null)
        {
            return;
        }

        // The loop expects the list to still hold 11 entries. A free pass empties the list, so the
        // caller must drop it afterwards, as OnDestroy does.
        for (int i = 0; i <= 10; i++)
        {
            if (tList[i] == null)
            {
                continue;
            }
            //非釋放則清空
            if (bFree)
            {
                // Free mode destroys the light; otherwise DoClear keeps it for reuse.
                g_Func.DestroyAndGC(tList[i]);
            }
            else
            {
                tList[i].DoClear();
            }
        }
        //需要釋放則清空陣列
        if (bFree)
        {
            tList.Clear();
        }
    }

    /// <summary>
    /// bFree destroys the lights and empties the list, while bClear destroys them without emptying
    /// it. Otherwise each light is reset for reuse. The Count check lets the method be called again
    /// after a free pass.
    /// </summary>
    private void ClearStatusLight(bool bFree = false, bool bClear = false)
    {
        if (StatusLights == null)
        {
            return;
        }
        if (StatusLights.Count == 0)
        {
            return;
        }

        for (int i = 0; i <= 10; i++)
        {
            if (StatusLights[i] == null)
            {
                continue;
            }
            //非釋放則清空
            if (bFree || bClear)
            {
                g_Func.DestroyAndGC(StatusLights[i]);
            }
            else
            {
                StatusLights[i].StatusLightReset();
            }
        }
        //需要釋放則清空陣列
        if (bFree)
        {
            StatusLights.Clear();
        }
    }

    /// <summary>
    /// Applies the hit to every living target. Status effects are written only on the first call of
    /// an action, while hit motions, DoBeHit and the counter deduction run on every call that
    /// reaches the loop.
    /// </summary>
    public void HitTarget()
    {
        if (Me == null)
        {
            return;
        }

        if (Me.CurrTargetList.Count == 0)
        {
            return;
        }

        if (!m_bIsHitOnce)
        {
            SetTargetSkillStatus();
        }

        for (int i = 0; i < Me.CurrTargetList.Count; i++)
        {
            CFightUnit cFighter = CFightUI.Instance.GetFighter(Me.CurrTargetList[i].Col, Me.CurrTargetList[i].Row);
            if (cFighter == null)
            {
                continue;
            }
            if (cFighter.IsDead)
            {
                continue;
            }

            // A hit ID of 0, which comes from BeHitAct 3, skips the reaction but still records the
            // target as the last one.
            ushort usHitID = GetHitID(i);

            if (usHitID > 0)
            {
                // A target already in a hit reaction keeps its current motion but still gets
                // DoBeHit.
                if (cFighter.IsBeHit == false)
                {
                    cFighter.SetHitMotion(usHitID);
                }
                PlayHitSound(i);
                cFighter.DoBeHit();
            }

            // After the loop these hold the last living target found, which ToLastPointDo uses for
            // skill 10008.
            Me.LastTargetCol = cFighter.Col;
            Me.LastTargetRow = cFighter.Row;
        }

        // A pending counter value is taken from the caster's HP once, clamped at 0, and then
        // cleared. For example, HP 50 with a counter of 80 becomes 0, while -80 is reported as the
        // change.
        if (Me != null && Me.IsCounterAtk)
        {
            int iCurrHp = WL.GameManager.FightManage.GetFighterAttr(Me.Col, Me.Row, E_AttrKind.Hp);

            iCurrHp -= Me.CounterValue;
            if (iCurrHp<0)
            {
                iCurrHp = 0;
            }
            WL.GameManager.FightManage.SetFighterAttr(Me.Col, Me.Row, E_AttrKind.Hp, iCurrHp, -Me.CounterValue);
            Me.IsCounterAtk = false;
            Me.CounterValue = 0;
        }

        m_bIsHitOnce = true;
    }

    /// <summary>
    /// Applies one damage step of fPercent percent to every attribute entry of every target, or,
    /// with bLast, the part not yet applied. Each entry's FreeValue is the base, made negative when
    /// Sign is 1 or 2.
    /// </summary>
    private void ShowBlood(float fPercent, bool bLast = false)
    {
        // A zero step is skipped without adding to the running total; the caller still advances
        // the step index.
        if (fPercent == 0.0f && !bLast)
        {
            return;
        }
        if (Me.CurrentMotion.BloodTime == null)
        {
            return;
        }

        // Added once before the target loop, so the total counts the step once no matter how many
        // targets there are.
        m_fAlreadyCostBlood += fPercent;
        //目標
        for (int i = 0; i < Me.CurrTargetList.Count; i++)
        {
            CFightUnit cFighter = CFightUI.Instance.GetFighter(Me.CurrTargetList[i].Col, Me.CurrTargetList[i].Row);
            //屬性
            for (int j = 0; j < Me.CurrTargetList[i].AttrInfo.Length; j++)
            {
                byte byAttrKind = (Me.CurrTargetList[i].AttrInfo[j]).AttrKind;
                // Entries with an AttrKind of 0 or a FreeValue of 0 are ignored.
                if (byAttrKind == 0)
                {
                    continue;
                }

                int iValue = (Me.CurrTargetList[i].AttrInfo[j]).FreeValue;
                if (iValue == 0)
                {
                    continue;
                }

                if (Me.CurrTargetList[i].AttrInfo[j].Sign == 1 || Me.CurrTargetList[i].AttrInfo[j].Sign == 2)
                {//減少血或魔
                    iValue *= -1;
                }
                int iSourceValue = iValue; 
                // On the last scheduled step, what the earlier steps left is applied instead of
                // this step's own percentage. Example: FreeValue 100, Sign 1, percents 30, 30, 40
                // over a BloodTime of length 4 gives -30, -30, then -100 + 30 + 30 = -40.
                // Truncation in earlier steps therefore never loses damage.
                if (m_byBloodProgress == Me.CurrentMotion.BloodTime.Length - 1
                    && m_byBloodProgress > 1 && !bLast)
                {
                    //最後一個且不顯示的
                    for (int iBP = 1; iBP < Me.CurrentMotion.BloodPercent.Length - 1; iBP++)
                    {
                        iValue -= (int)(iSourceValue * (Me.CurrentMotion.BloodPercent[iBP] / 100.0f));
                    }
                }
                else if (bLast)
                {
                    //都不顯示的
                    for (int iBP = 1; iBP < m_byBloodProgress; iBP++)
                    {
                        // The final pass subtracts the steps already shown, 1 to
                        // m_byBloodProgress-1. With only step 1 (30%) shown, -100 becomes -70;
                        // with none shown, the full value is applied.
                        iValue -= (int)(iSourceValue * (Me.CurrentMotion.BloodPercent[iBP] / 100.0f));
                    }
                }
                else if (bLast == false)
                {//一般顯示
                    // Normal step. The cast truncates toward zero, so 33% of -10 gives -3.
                    iValue = (int)(iValue * (fPercent / 100.0f));
                }

                //設定角色血量
                if (cFighter != null)
                {
                    // Entries whose target has no fighter on the field are skipped. The stored
                    // value is clamped at 0, and the signed change is passed along.
                    int iHP = WL.GameManager.FightManage.GetFighterAttr(cFighter.Col, cFighter.Row, (E_AttrKind)byAttrKind);
                    iHP += iValue;
                    if (iHP<0)
                    {
                        iHP = 0;
                    }
                    WL.GameManager.FightManage.SetFighterAttr(cFighter.Col, cFighter.Row, (E_AttrKind)byAttrKind, iHP, iValue);
                }
            }
        }
    }

    /// <summary>
    /// 標準到底時增加
    /// </summary>
    public void AddMotionProgress()
    {
        // The point advances first, then point-based triggers run, and the end-of-motion work runs
        // once the point passes MotionTotalPoint.
        m_byMotionProgress++;
        //處理怎麼執行原本的點
        ChangeMotionDo();
        //弱和大於總光號的時候執行
        if (m_byMotionProgress > Me.CurrentMotion.MotionTotalPoint)
        {
            //最後除理點
            ToLastPointDo();
        }
    }

    /// <summary>
    /// 指定執行某個sdmotion點時
    /// </summary>
    public void ChangeMotionDo()
    {
        // Point-based hit: HitTime 3 fires when the point moves to 4, because the check uses
        // progress minus one.
        if (Me.CurrentMotion.HitTime > 0)
        {
            if (Me.CurrentMotion.HitID > 0)
            {
                if (Me.CurrentMotion.HitTime <= 100)
                {
                    // When HitTime equals the last path index, the hit fires on reaching that
                    // point rather than one point later. For example, a path of length 6 with
                    // HitTime 5 hits at point 5.
                    if (Me.CurrentMotion.HitTime == Me.CurrentMotion.MotionPath.Length - 1)//特例
                    {
                        if (m_byMotionProgress == Me.CurrentMotion.MotionPath.Length - 1)
                        {
                            HitTarget();
                        }
                    }
                    else if (m_byMotionProgress - 1 == Me.CurrentMotion.HitTime)
                    {
                        HitTarget();
                    }
                }
            }
        }

        // A BloodTime of 0 fires on the next point advance whatever the point is. Otherwise the
        // step fires when the point moves past the value, so BloodTime 2 fires as the point
        // becomes 3.
        if (Me.CurrentMotion.BloodTime != null && m_byBloodProgress < Me.CurrentMotion.BloodTime.Length)
        {
            if (Me.CurrentMotion.BloodTime[m_byBloodProgress] == m_byMotionProgress - 1
                || Me.CurrentMotion.BloodTime[m_byBloodProgress] == 0)
            {
                ShowBlood(Me.CurrentMotion.BloodPercent[m_byBloodProgress]);
                m_byBloodProgress++;
            }
        }
    }

    /// <summary>
    /// Plays every sound whose time equals the given point, and a time of 0 counts as point 1. The
    /// weapon and Sex groups skip names whose last four digits are 0; the first group does not.
    /// </summary>
    public void PlaySound(byte byMotionProgress)
    {
        for (int i = 1;i <= Me.CurrentMotion.SoundTotal; i++)
        {
            if (Me.CurrentMotion.Sound[i].WaveTime == byMotionProgress
                || (Me.CurrentMotion.Sound[i].WaveTime == 0 && byMotionProgress == 1))
            {
                //播放聲音
                WL.PlaySEB("SEB" + (Me.CurrentMotion.Sound[i].WaveName % 10000).ToString("0000"));
            }
        }

        if (Me.CurrentMotion.SWaveTime != null)
        {
            for (int i = 1;i < Me.CurrentMotion.SWaveTime.Length; i++)
            {
                if (Me.CurrentMotion.SWaveTime[i] == byMotionProgress
                    || (Me.CurrentMotion.SWaveTime[i] == 0 && byMotionProgress == 1))
                {
                    if (Me.CurrentMotion.SWaveName[m_bySoundKind, i] % 10000 > 0)
                    {
                        WL.PlaySEB("SEB" + (Me.CurrentMotion.SWaveName[m_bySoundKind, i] % 10000).ToString("0000"));
                    }
                }
            }
        }

        if (Me.CurrentMotion.HSoundTime != null)
        {
            for (int i = 1;i < Me.CurrentMotion.HSoundTime.Length; i++)
            {
                if (Me.CurrentMotion.HSoundTime[i] == byMotionProgress
                    || (Me.CurrentMotion.HSoundTime[i] == 0 && byMotionProgress == 1))
                {
                    if (Me.CurrentMotion.HSoundName[Me.Sex, i] % 10000 > 0)
                    {
                        WL.PlaySEB("SEB" + (Me.CurrentMotion.HSoundName[Me.Sex, i] % 10000).ToString("0000"));
                    }
                }
            }
        }
    }

    /// <summary>
    /// 執行到最後光號時
    /// </summary>
    private void ToLastPointDo()
    {
        //飛行型最後的處理
        if (Me.CurrentSkillID == 10008)
        {
            // Removes the fighter at the last target position that HitTarget recorded.
            WL.GameManager.FightManage.ClearOneFighter(Me.LastTargetCol, Me.LastTargetRow);
        }

        //特殊加血扣血補0
        if (Me.IsGetSprcAdd)
        {
            // Applies a pending special value once to the stored target attribute, clamped at 0,
            // then clears the flag so it is not applied again.
            int iCurrHp = WL.GameManager.FightManage.GetFighterAttr(Me.Spec_targetCol, Me.Spec_targetRow, Me.Spec_AttKind);
            iCurrHp += Me.Spec_Value;
            if (iCurrHp < 0)
            {
                iCurrHp = 0;
            }
            WL.GameManager.FightManage.SetFighterAttr(Me.Spec_targetCol, Me.Spec_targetRow, Me.Spec_AttKind, iCurrHp, Me.Spec_Value);
            Me.IsGetSprcAdd = false;
        }
    }
    /// <summary>
    /// Ends the action: forces the hit if none happened, applies the remaining damage, then resets
    /// progress, sound records, lights, shadow and background. The remaining-damage pass must run
    /// before the progress reset, because it reads m_byBloodProgress.
    /// </summary>
    public void FinishMotion()
    {
        //清除處理
        if (Me.CurrentMotion.HitTime > 0)
        {
            if (Me.CurrentMotion.HitID > 0)
            {
                if (!m_bIsHitOnce)
                {
                    HitTarget();
                }

                // Runs only while the shown total is below 100, so an action whose steps reached
                // 100 percent applies nothing more.
                if (m_fAlreadyCostBlood < 100.0F)
                {
                    ShowBlood(m_fAlreadyCostBlood,true);
                }
            }
        }

        // Progress and step both return to 1 so that the next action starts from the beginning.
        m_byMotionProgress = 1;
        m_byBloodProgress = 1;
        m_fAlreadyCostBlood = 0.0f;
        m_IsPlayedSoundIdx.Clear();
        m_IsPlayedWaveIdx.Clear();
        m_IsPlayedHSoundIdx.Clear();
        this.IsActinbBeHit = false;
        if (Me != null)
        {
            // The unit is told the skill has finished before the lights are cleared.
            Me.FinishSkill();
        }
        //清除光號
        ClearLights();

        if (Me != null && Me.FadeShadow != null)
        {
            Me.FadeShadow.Play(false);
        }
        // The background is reset to white even when no surface effect darkened it.
        if (CFightBGManager.Instance != null)
        {
            CFightBGManager.Instance.SetBGColor(Color.white);
        }
    }

    /// <summary>
    /// Runs the same remainder pass as FinishMotion, but resets no progress.
    /// </summary>
    public void ShowAllBlood()
    {
        if (m_fAlreadyCostBlood < 100.0F)
        {
            ShowBlood(m_fAlreadyCostBlood, true);
        }
    }

    /// <summary>
    /// 狀態光號增加
    /// </summary>
    public void AddStatusMotionProgress()
    {
        // Loops the status animation. With MotionTotalPoint 4 the point goes 1, 2, 3, 4, then the
        // lights are reset and the point returns to 1.
        m_byStatusMotionProgress++;
        //弱和大於總光號的時候執行
        if (m_byStatusMotionProgress > Me.StatusMotion.MotionTotalPoint)
        {
            ClearStatusLight();
            m_byStatusMotionProgress = 1;
        }
    }

    public void ClearOnce()
    {
        // Only forwards to the motion manager; none of this class's counters are reset.
        MotionManager.FinishMotion();
    }

    /// <summary>
    /// Chooses the hit reaction for target i. A counter attack overrides everything with one of two
    /// fixed IDs, picked by IsCounterMagic. BeHitAct 0 uses the motion's HitID unless AttackResult
    /// is 0; 1 and 2 map to fixed IDs, with 2 sharing the zero-result ID; 3 returns 0, meaning no
    /// reaction; any other value keeps the motion's HitID.
    /// </summary>
    private ushort GetHitID(int i)
    {
        ushort usHitID = Me.CurrentMotion.HitID;

        if (Me.IsCounterAtk)
        {
            usHitID = Me.IsCounterMagic ? (ushort)15090 : (ushort)15996;
            return usHitID;
        }
        if (Me.CurrTargetList[i].BeHitAct == 0) 
        {
            if (Me.CurrTargetList[i].AttackResult == 0)
            {
                usHitID = 60031;
            }
            else
            {
                usHitID = Me.CurrentMotion.HitID;
            }           
        }
        else if (Me.CurrTargetList[i].BeHitAct == 1)
        {
            usHitID = 60021;
        }
        else if (Me.CurrTargetList[i].BeHitAct == 2)
        {
            usHitID = 60031;
        }
        else if (Me.CurrTargetList[i].BeHitAct == 3)
        {
            usHitID = 0;
        }

        return usHitID;
    }

    /// <summary>
    /// Runs once per action from HitTarget, and targets with an AttackResult of 0 or no fighter are
    /// skipped. FightWay 5 or 16 only removes states, chosen by HitStatus range; every other way
    /// writes states from each AttrInfo entry.
    /// </summary>
    public void SetTargetSkillStatus()
    {
        for (int i = 0; i < Me.CurrTargetList.Count; i++)
        {
            if (Me.CurrTargetList[i].AttackResult == 0)
            {
                continue;
            }
            CFightUnit cFighter = CFightUI.Instance.GetFighter(Me.CurrTargetList[i].Col, Me.CurrTargetList[i].Row);
            if (cFighter == null)
            {
                continue;
            }
            if (Me.CurrentSkill.FightWay == 5 || Me.CurrentSkill.FightWay== 16)
            {
                // Range 1 to 50 covers seal states; a seal is removed only when the target's seal
                // status equals this skill's HitStatus.
                if (Me.CurrentSkill.HitStatus >= 1 && Me.CurrentSkill.HitStatus <= 50)
                {
                    //封印相關
                    if (cFighter.SealStatus !=0)
                    {
                        if (cFighter.SealStatus == Me.CurrentSkill.HitStatus)
                        {
                            cFighter.DeleteStateField(cFighter.SealID);
                            cFighter.SealStatus = 0;
                            cFighter.SealID = 0;
                            cFighter.SealLoaded = false;
                        }
                    }
                }
                else if (Me.CurrentSkill.HitStatus >= 51 && Me.CurrentSkill.HitStatus <= 100)
                {
                    //強化 狀態
                    switch (Me.CurrentSkill.HitStatus)
                    {
                        // Removes the seal, vary and faint states at once, but any of them whose
                        // skill data Kind is 1 stays.
                        case 80:
                            if (cFighter.SealStatus != 0)
                            {
                                COneSkillData rSkillData = DataMgrs.SkillData.FindOne(cFighter.SealID);
                                if (rSkillData.Kind != 1) //為了實現祈禱不會被清除
                                {
                                    cFighter.DeleteStateField(cFighter.SealID);
                                    cFighter.SealStatus = 0;
                                    cFighter.SealID = 0;
                                    cFighter.SealLoaded = false;
                                }
                            }
                            if (cFighter.VaryStatus != 0)
                            {
                                COneSkillData rSkillData = DataMgrs.SkillData.FindOne(cFighter.VaryID);
                                if (rSkillData.Kind != 1)
                                {
                                    cFighter.DeleteStateField(cFighter.VaryID);
                                    cFighter.VaryStatus = 0;
                                    cFighter.VaryID = 0;
                                    cFighter.VaryLoaded = false;
                                }        
                            }
                            if (cFighter.FaintStatus != 0)
                            {
                                COneSkillData rSkillData = DataMgrs.SkillData.FindOne(cFighter.FaintID);
                                if (rSkillData.Kind != 1)
                                {
                                    cFighter.DeleteStateField(cFighter.FaintID);
                                    cFighter.FaintStatus = 0;
                                    cFighter.FaintID = 0;
                                    cFighter.FaintLoaded = false;
                                }                                    
                            }                         
                            break;
                        // The other cases each clear one AttUp slot: 51 slot 5, 52 slot 2, 59 slot
                        // 1, 53 and 55 slot 7, 58 slot 6, 64 slot 8. Any other value in the range
                        // changes nothing.
                        case 51:
                            cFighter.DeleteStateField(cFighter.AttUpID[5]);
                            cFighter.AttUp[5] = 0;
                            cFighter.AttUpStatus[5] = 0;
                            cFighter.AttUpID[5] = 0;
                            cFighter.AttUpLoaded[5] = false;
                            break;
                        case 52:
                            cFighter.DeleteStateField(cFighter.AttUpID[2]);
                            cFighter.AttUp[2] = 0;
                            cFighter.AttUpStatus[2] = 0;
                            cFighter.AttUpID[2] = 0;
                            cFighter.AttUpLoaded[2] = false;
                            break;
                        case 59:
                            cFighter.DeleteStateField(cFighter.AttUpID[1]);
                            cFighter.AttUp[1] = 0;
                            cFighter.AttUpStatus[1] = 0;
                            cFighter.AttUpID[1] = 0;
                            cFighter.AttUpLoaded[1] = false;
                            break;
                        case 53:
                        case 55:
                            // Slot 7 is shared by 53 and 55, so which extra flag is undone depends
                            // on the status the target holds, not the one that was cast.
                            if (cFighter.AttUpStatus[7] == 55)
                            {
                                cFighter.BodyToBig = 0;
                            }
                            if (cFighter.AttUpStatus[7] == 53)
                            {
                                cFighter.HideBody = false;
                            }
                            cFighter.DeleteStateField(cFighter.AttUpID[7]);
                            cFighter.AttUp[7] = 0;
                            cFighter.AttUpStatus[7] = 0;
                            cFighter.AttUpID[7] = 0;
                            cFighter.AttUpLoaded[7] = false;
                            break;
                        case 58:
                            cFighter.DeleteStateField(cFighter.AttUpID[6]);
                            cFighter.AttUp[6] = 0;
                            cFighter.AttUpStatus[6] = 0;
                            cFighter.AttUpID[6] = 0;
                            cFighter.AttUpLoaded[6] = false;
                            break;
                        case 64:
                            cFighter.DeleteStateField(cFighter.AttUpID[8]);
                            cFighter.AttUp[8] = 0;
                            cFighter.AttUpStatus[8] = 0;
                            cFighter.AttUpID[8] = 0;
                            cFighter.AttUpLoaded[8] = false;
                            break;
                    }
                }
                else if (Me.CurrentSkill.HitStatus >= 101 && Me.CurrentSkill.HitStatus <= 170)
                {
                    //眩惑
                    if (cFighter.VaryStatus != 0)
                    {
                        // Range 101 to 170 covers vary states, removed only on an exact status
                        // match.
                        if (cFighter.VaryStatus == Me.CurrentSkill.HitStatus)
                        {
                            cFighter.DeleteStateField(cFighter.VaryID);
                            cFighter.VaryStatus = 0;
                            cFighter.VaryID = 0;
                            cFighter.VaryLoaded = false;
                        }
                    }
                }
                else if (Me.CurrentSkill.HitStatus >= 171 && Me.CurrentSkill.HitStatus <= 240)
                {
                    if (cFighter.FaintStatus != 0)
                    {
                        // Range 171 to 240 works the same way for faint.
                        if (cFighter.FaintStatus == Me.CurrentSkill.HitStatus)
                        {
                            cFighter.DeleteStateField(cFighter.FaintID);
                            cFighter.FaintStatus = 0;
                            cFighter.FaintID = 0;
                            cFighter.FaintLoaded = false;
                        }
                    }
                }

                // This continue skips adding states for this target and moves on to the next one in
                // the list.
                continue;//強化和狸藻清空後就離開
            }
            for (int j = 0; j < Me.CurrTargetList[i].AttrInfo.Length; j++)
            {
                bool bUniqueState = false;
                // For these two skills, the slot's previous state field is deleted before the new
                // one is written; other skills write without deleting first.
                if (Me.CurrentSkillID == 17018 || Me.CurrentSkillID == 17013)//電磁迫降
                {
                    bUniqueState = true;
                }
                // Slots are StgUp 1, ConUp 2, IntUp 3, WisUp 4, AgiUp 5, HealUp 6, AttUp 7 and
                // RHealState 8. Seal, Vary, Faint, Spec and Faint2 each have their own status and
                // ID fields.
                switch ((E_AttrKind)Me.CurrTargetList[i].AttrInfo[j].AttrKind)
                {
                    #region 封印
                    case E_AttrKind.Seal:
                        if (bUniqueState)
                        {
                            cFighter.DeleteStateField(cFighter.SealID);
                        }
                        cFighter.SealStatus = Me.CurrentSkill.HitStatus;
                        cFighter.SealID = Me.CurrentSkillID;
                        cFighter.SealLoaded = false;
                        cFighter.AddStateField(cFighter.SealID);
                        break;
                    #endregion
                    #region 眩惑
                    case E_AttrKind.Vary:
                        if (bUniqueState)
                        {
                            cFighter.DeleteStateField(cFighter.VaryID);
                        }
                        cFighter.VaryStatus = Me.CurrentSkill.HitStatus;
                        cFighter.VaryID = Me.CurrentSkillID;
                        cFighter.VaryLoaded = false;
                        cFighter.AddStateField(cFighter.VaryID);
                        break;
                    #endregion
                    #region 暈眩或強制最大
                    case E_AttrKind.Faint:
                        // Faint 172 and AttUp 55 cancel each other. If the target holds 55 in slot
                        // 7, this hit clears slot 7 and BodyToBig instead of applying the faint.
                        if (Me.CurrentSkill.HitStatus == 172)
                        {
                            if (cFighter.AttUpStatus[7] != 55)
                            {
                                if (bUniqueState)
                                {
                                    cFighter.DeleteStateField(cFighter.FaintID);
                                }
                                cFighter.FaintStatus = Me.CurrentSkill.HitStatus;
                                cFighter.FaintID = Me.CurrentSkillID;
                                cFighter.FaintLoaded = false;
                                cFighter.AddStateField(cFighter.FaintID);
                            }
                            else
                            {
                                cFighter.DeleteStateField(cFighter.AttUpID[7]);
                                cFighter.BodyToBig = 0;
                                cFighter.AttUp[7] = 0;
                                cFighter.AttUpStatus[7] = 0;
                                cFighter.AttUpID[7] = 0;
                                cFighter.AttUpLoaded[7] = false;
                            }
                        }
                        else
                        {
                            if (bUniqueState)
                            {
                                cFighter.DeleteStateField(cFighter.FaintID);
                            }
                            cFighter.FaintStatus = Me.CurrentSkill.HitStatus;
                            cFighter.FaintID = Me.CurrentSkillID;
                            cFighter.FaintLoaded = false;
                            cFighter.AddStateField(cFighter.FaintID);
                        }
                        break;
                    #endregion
                    #region 特殊
                    case E_AttrKind.Spec:
                        if (bUniqueState)
                        {
                            cFighter.DeleteStateField(cFighter.SpecID);
                        }
                        cFighter.SpecStatus = Me.CurrentSkill.HitStatus;
                        cFighter.SpecID = Me.CurrentSkillID;
                        cFighter.SpecLoaded = false;
                        cFighter.AddStateField(cFighter.SpecID);
                        break;
                    #endregion
                    #region 腕力
                    case E_AttrKind.StgUp:
                        if (bUniqueState)
                        {
                            cFighter.DeleteStateField(cFighter.AttUpID[1]);
                        }
                        cFighter.AttUp[1] = Me.CurrTargetList[i].AttrInfo[j].FreeValue;
                        cFighter.AttUpStatus[1] = Me.CurrentSkill.HitStatus;
                        cFighter.AttUpID[1] = Me.CurrentSkillID;
                        cFighter.AddStateField(cFighter.AttUpID[1]);
                        break;
                    #endregion
                    #region 體力
                    case E_AttrKind.ConUp:
                        if (bUniqueState)
                        {
                            cFighter.DeleteStateField(cFighter.AttUpID[2]);
                        }
                        cFighter.AttUp[2] = Me.CurrTargetList[i].AttrInfo[j].FreeValue;
                        cFighter.AttUpStatus[2] = Me.CurrentSkill.HitStatus;
                        cFighter.AttUpID[2] = Me.CurrentSkillID;
                        cFighter.AddStateField(cFighter.AttUpID[2]);
                        break;
                    #endregion
                    #region 智力
                    case E_AttrKind.IntUp:
                        if (bUniqueState)
                        {
                            cFighter.DeleteStateField(cFighter.AttUpID[3]);
                        }
                        cFighter.AttUp[3] = Me.CurrTargetList[i].AttrInfo[j].FreeValue;
                        cFighter.AttUpStatus[3] = Me.CurrentSkill.HitStatus;
                        cFighter.AttUpID[3] = Me.CurrentSkillID;
                        cFighter.AddStateField(cFighter.AttUpID[3]);
                        break;
                    #endregion
                    #region 精神
                    case E_AttrKind.WisUp:
                        if (bUniqueState)
                        {
                            cFighter.DeleteStateField(cFighter.AttUpID[4]);
                        }
                        cFighter.AttUp[4] = Me.CurrTargetList[i].AttrInfo[j].FreeValue;
                        cFighter.AttUpStatus[4] = Me.CurrentSkill.HitStatus;
                        cFighter.AttUpID[4] = Me.CurrentSkillID;
                        cFighter.AddStateField(cFighter.AttUpID[4]);
                        break;
                    #endregion
                    #region 敏捷
                    case E_AttrKind.AgiUp:
                        if (bUniqueState)
                        {
                            cFighter.DeleteStateField(cFighter.AttUpID[5]);
                        }
                        cFighter.AttUp[5] = Me.CurrTargetList[i].AttrInfo[j].FreeValue;
                        cFighter.AttUpStatus[5] = Me.CurrentSkill.HitStatus;
                        cFighter.AttUpID[5] = Me.CurrentSkillID;
                        cFighter.AddStateField(cFighter.AttUpID[5]);
                        break;
                    #endregion
                    #region 治癒力
                    case E_AttrKind.HealUp:
                        if (bUniqueState)
                        {
                            cFighter.DeleteStateField(cFighter.AttUpID[6]);
                        }
                        // Unlike the other slots, no AttUp value is stored for slot 6.
                        cFighter.AttUpStatus[6] = Me.CurrentSkill.HitStatus;
                        cFighter.AttUpID[6] = Me.CurrentSkillID;
                        cFighter.AddStateField(cFighter.AttUpID[6]);
                        if (Me.CurrentSkill.HitStatus == 58)
                        {
                            // Rewrites this entry's AttrKind, so later ShowBlood steps adjust a
                            // different attribute for this entry.
                            Me.CurrTargetList[i].AttrInfo[j].AttrKind = 25;
                        }
                        break;
                    #endregion
                    #region HP回復力的狀態
                    case E_AttrKind.RHealState:
                        if (bUniqueState)
                        {
                            cFighter.DeleteStateField(cFighter.AttUpID[8]);
                        }
                        cFighter.AttUp[8] = Me.CurrTargetList[i].AttrInfo[j].FreeValue;
                        cFighter.AttUpStatus[8] = Me.CurrentSkill.HitStatus;
                        cFighter.AttUpID[8] = Me.CurrentSkillID;
                        cFighter.AddStateField(cFighter.AttUpID[8]);
                        break;
                    #endregion
                    #region 狸藻
                    case E_AttrKind.AttUp:
                        // Mirror of the Faint 172 case: a target with FaintStatus 172 loses that
                        // faint and BodyToBig instead of receiving status 55.
                        if (Me.CurrentSkill.HitStatus == 55)
                        {
                            if (cFighter.FaintStatus != 172)
                            {
                                if (bUniqueState)
                                {
                                    cFighter.DeleteStateField(cFighter.AttUpID[7]);
                                }
                                cFighter.AttUp[7] = 0;
                                cFighter.AttUpStatus[7] = Me.CurrentSkill.HitStatus;
                                cFighter.AttUpID[7] = Me.CurrentSkillID;
                                cFighter.AddStateField(cFighter.AttUpID[7]);
                            }
                            else
                            {
                                cFighter.BodyToBig = 0;
                                cFighter.DeleteStateField(cFighter.FaintID);
                                cFighter.FaintStatus = 0;
                                cFighter.FaintID = 0;
                                cFighter.FaintLoaded = false;
                            }
                        }
                        else
                        {
                            if (bUniqueState)
                            {
                                cFighter.DeleteStateField(cFighter.AttUpID[7]);
                            }
                            cFighter.AttUp[7] = 0;
                            cFighter.AttUpStatus[7] = Me.CurrentSkill.HitStatus;
                            cFighter.AttUpID[7] = Me.CurrentSkillID;
                            cFighter.AddStateField(cFighter.AttUpID[7]);
                            // Status 53 also hides the body; the matching removal in the FightWay
                            // 5/16 branch shows it again.
                            if (cFighter.AttUpStatus[7] == 53)
                            {
                                cFighter.HideBody = true;
                            }
                        }
                        break;
                    #endregion
                    #region 沒有變化ID的特效 1
                    case E_AttrKind.RState:
                        // RState entries add a state field with a variant of 1 or 2 but store no
                        // ID, and nothing in this class removes them.
                        cFighter.AddStateField(Me.CurrentSkillID, 1);
                        break;
                    #endregion
                    #region 沒有變化ID的特效 2
                    case E_AttrKind.RState2:
                        cFighter.AddStateField(Me.CurrentSkillID, 2);
                        break;
                    #endregion
                    #region 類暈眩
                    case E_AttrKind.Faint2:
                        if (bUniqueState)
                        {
                            cFighter.DeleteStateField(cFighter.Faint2ID);
                        }
                        cFighter.Faint2Status = Me.CurrentSkill.HitStatus;
                        cFighter.Faint2ID = Me.CurrentSkillID;
                        cFighter.Faint2Loaded = false;
                        cFighter.AddStateField(cFighter.Faint2ID);
                        break;
                    #endregion
                }
            }
        }
    }

    /// <summary>
    /// Picks the SWaveName row from the weapon. Own units (NPCID 0, or a None or Minion NPC whose
    /// master is the local player) use equipment slot 3 of the player or of the player's fighting
    /// NPC. All others use the NPC data's Weapon. Blades map to 1, empty hands, fists and sticks to
    /// 2, canes and magic to 3, bows to 4, guns to 5, and anything else to 1.
    /// </summary>
    private byte GetWaveKind()
    {
        bool bIsPlayer = false;
        if (Me.NPCID == 0)
        {
            bIsPlayer = true;
        }
        else
        {
            COneNpcData npcData = DataMgrs.NpcData.FindOne(Me.PetModelingID);
            if (npcData.Kind == (byte)NpcKind.FNpc)
            {
                bIsPlayer = false;
            }
            else if (npcData.Kind == (byte)NpcKind.None || npcData.Kind == (byte)NpcKind.Npc_Minon)
            {
                COneFighterInfo cInfo = WL.GameManager.FightManage.GetFighterInfo(Me.Col,Me.Row);
                if (cInfo.MasterID == WL.InGamePlayer.ID)
                {
                    bIsPlayer = true;
                }
                else
                {
                    bIsPlayer = false;
                }
            }
        }
        byte byWeaponType = 0;
        if (bIsPlayer)
        {
            ushort usItemID = 0;
            if (Me.NPCID == 0)
            {
                usItemID = WL.InGamePlayer.Equip[3].ID;
            }
            else
            {
                usItemID = WL.InGamePlayer.GoFightNpc.Equips[3].ID;
            }
            COneItemData rItemData = DataMgrs.ItemData.GetOneItem(usItemID);
            byWeaponType = rItemData.Kind;
        }
        else
        {
            COneNpcData npcData = DataMgrs.NpcData.FindOne(Me.PetModelingID);
            byWeaponType = npcData.Weapon;
        }

        byte byKind = 1;
        switch ((E_WeaponKind)byWeaponType)
        {
            case E_WeaponKind.Knife:
            case E_WeaponKind.Sword:
            case E_WeaponKind.Spear:
            case E_WeaponKind.Claw:
            case E_WeaponKind.Axe:
                byKind = 1;
                break;
            case E_WeaponKind.Bow:
                byKind = 4;
                break;
            case E_WeaponKind.Cane:
            case E_WeaponKind.Magic:
                byKind = 3;
                break;
            case E_WeaponKind.Empty:
            case E_WeaponKind.Fist:
            case E_WeaponKind.Stick:
                byKind = 2;
                break;
            case E_WeaponKind.Gun:
                byKind = 5;
                break;
        }
        return byKind;
    }

    private void PlayHitSound(int i)
    {
        if (i >= Me.CurrTargetList.Count)
        {
            return;
        }
        if (i < 0)
        {
            return;
        }

        if (Me.CurrTargetList.Count == 0)
        {
            return;
        }

        if (Me.CurrTargetList[i].BeHitAct == 0)
        {
            if (Me.CurrTargetList[i].AttackResult == 0)
            {
                return;
            }
            else
            {
                switch ((E_AtkM)Me.CurrentSkill.FightWay)
				{
					case E_AtkM.ja:
					case E_AtkM.am:
					case E_AtkM.magic:
                    case E_AtkM.recovyPow:
					case E_AtkM.healRescu:
					case E_AtkM.healPow:
					case E_AtkM.spDistinc:
					case E_AtkM.dePow:
					case E_AtkM.upPow:
					case E_AtkM.boThr:
					case E_AtkM.boSim:
					case E_AtkM.boCnt:
					case E_AtkM.spComps:
                    case E_AtkM.boSpt:
						return;
				}
            }
        }
        else if (Me.CurrTargetList[i].BeHitAct == 1  || Me.CurrTargetList[i].BeHitAct == 2)
        {
            //Miss
        }
        else if (Me.CurrTargetList[i].BeHitAct == 3)
        {
            return;
        }
    }

    /// <summary>
    /// 補位位移式
    /// </summary>
    public void JumpIn()
    {
        // Does nothing until SetReferences has created the motion manager.
        if (MotionManager != null)
        {
            MotionManager.JumpIn();
        }
    }

    /// <summary>
    /// Returns the midpoint of the two units' local positions, so (0,0,0) and (200,100,0) give
    /// (100,50,0). With no enemy, or when the enemy is the unit itself, the unit's own position is
    /// returned.
    /// </summary>
    public Vector3 GetFocusPos()
    {
        if (Enemy == null || Enemy == Me)
        {
            return Me.RoleContainer.transform.localPosition;
        }
        return (Me.RoleContainer.transform.localPosition + Enemy.RoleContainer.transform.localPosition) / 2;
    }
}
