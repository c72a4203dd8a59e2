/*
 * Drives another player's per-frame display: a floating name label and the visibility checks for
 * the player's Role. Outside scenes where InDmSysScene holds, the name exists only while the
 * player has no Role and shares WL.InGamePlayer's scene and floor. DoUpdate decides each frame
 * whether the name panel should exist, then creates it under the map object or updates its depth,
 * offset and text before calling base.DoUpdate. Without a Role it moves the name after
 * FollowNameObj via DoFollowName and NameLabelTo; otherwise it runs DoCheckShow, repeated while
 * DoCheckPlayerSeen has set m_bNeedCheckOverLap.
 */
using UnityEngine;
using Game.Type.Role;
using Game.Type;

public class COtherPlayer : CBasePlayer {
    #region// Member Fields ---------------------------------------
    private const float C_WaitRefreshCD = 0.3f;
    private float m_fWaitRefreshCD;
    private UIPanel m_NamePanel;
    private UILabel NameLabel;
    private TweenPosition m_SprTweenPos;

    //玩家是否有效，用于保护指针无效
    private bool m_bIaValid;

    //是否需要检查横跳，用于跳跃完成时
    private bool m_bNeedCheckOverLap;

    #endregion// Member Fields 

    #region// Functions -----------------------------------------

    /// <summary>
    /// When false, DoUpdate destroys the name label and panel every frame and creates none.
    /// </summary>
    public bool mbIaValid { get { return m_bIaValid; } set { m_bIaValid = value; } }
    public UIPanel NamePanel {
        get { return m_NamePanel; }
        set {
            m_NamePanel = value;
            if (value == null) return;
        }
    }
    protected override void OnEnable() {
        base.OnEnable();
        Hum_Kind = E_HumKind.Players;
    }
    public override void DoUpdate(Cplayer MainPPL) {
        // Names are removed if the player is invalid or, outside InDmSysScene scenes, if a Role
        // exists, the scene or floor differs from WL.InGamePlayer, NoRoleFightSmoke is set, or
        // SwitchFlagAry[13] equals 2.
        if (!mbIaValid
            || ( !WL.GameManager.DuplicationManager.InDmSysScene(SceneNum))
                && (Role || SceneNum != WL.InGamePlayer.SceneNum
                || NowFloorIdx != WL.InGamePlayer.NowFloorIdx
                || NoRoleFightSmoke || Game.Logic.Flags.Systems.SwitchFlagAry[13] == 2
                )
            ) {
            if (NameLabel) Game.Utility.g_Func.DestroyAndGC(NameLabel.gameObject);
            if (NamePanel) Game.Utility.g_Func.DestroyAndGC(NamePanel.gameObject);
        } else {
             // Creation needs the map object as parent; the tween is added to the panel and set to
             // world space because NameLabelTo feeds it world positions.
             if (NameLabel == null && WL.GameManager.MapManage) {
                NamePanel = NGUITools.AddChild<UIPanel>(WL.GameManager.MapManage.gameObject);
                if (m_SprTweenPos == null) {
                    m_SprTweenPos = NamePanel.gameObject.AddComponent<TweenPosition>();
                }
                m_SprTweenPos.worldSpace = true;
                NameLabel = NGUITools.AddChild<UILabel>(NamePanel.gameObject);
                NameLabel.transform.localPosition = new Vector3(0, 88);
                NamePanel.depth = 1000;
                if (WL.GameManager != null)
                    NameLabel.trueTypeFont = WL.GameManager.DefaultFont;

                NameLabel.effectStyle = UILabel.Effect.Outline;
                NameLabel.effectDistance = new Vector2(1, 1);
                NameLabel.fontSize = 18;
                // Alpha 0 hides the name when UseTraOrg is off and byTraOrgIdx is nonzero; the
                // same rule is reapplied every frame below.
                if (!UseTraOrg && byTraOrgIdx != 0) NamePanel.alpha = 0;
                else NamePanel.alpha = 1;
            }
            else if (NameLabel)
            {
                // A panel still at the exact origin, as right after creation, is placed at (DestX,
                // -DestY), with the Y negated.
                if (NamePanel.transform.localPosition.x == 0)
                {
                    if (NamePanel.transform.localPosition.y == 0)
                    {
                        NamePanel.transform.localPosition = new Vector3(DestX, DestY * -1);
                    }
                }
                // Depth grows as the panel sits lower: a panel at y = -300 gets depth 388 and one
                // at y = 100 gets -12, so lower names draw over higher ones.
                int depth = -(int)NamePanel.transform.localPosition.y + 88;
                if (NamePanel.depth != depth)
                {
                    NamePanel.depth = depth;
                }
                if (Role != null)
                {
                    // The label offset follows Role.GetLabelNamePos only when the role reports a
                    // label, and it is written only when it differs.
                    if (Role.LabelNameExists() && NameLabel.transform.localPosition != Role.GetLabelNamePos())
                    {
                        NameLabel.transform.localPosition = Role.GetLabelNamePos();
                    }
                }
                NameLabel.text = "[00FFFFFF]" + Name;
            }
            if (NamePanel != null)
            {
                if (!UseTraOrg && byTraOrgIdx != 0) NamePanel.alpha = 0;
                else NamePanel.alpha = 1;
            }
        }
        base.DoUpdate(MainPPL);

        // Without a Role, the name follows FollowNameObj, and the visibility code below is
        // skipped.
        if (Role == null) {
            //跟随功能，在不显示时执行
            DoFollowName();
            return;
        }

        //显示筛检
        if (TeamStatus != E_TeamStatus.Member
            && byTraOrgIdx == 0 && Role != null
            && MainPPL.Role != null) {
            //显示筛检

            if (MainPPL.Role.IsWalking)
            {
                if (m_fWaitRefreshCD == 0f) {
                    // Visibility against CMap.PlayerSeenRect is checked only for players whose
                    // TeamStatus is not Member, whose byTraOrgIdx is 0, and only while both this
                    // Role and MainPPL.Role exist.
                    Role.DoCheckShow(CMap.PlayerSeenRect, false);
                }
                else {
                    m_fWaitRefreshCD += Time.deltaTime;
                    if (m_fWaitRefreshCD > C_WaitRefreshCD) {
                        m_fWaitRefreshCD = 0f;
                    }
                }
            }
            else {
                if (m_fWaitRefreshCD != 0f) {
                    m_fWaitRefreshCD = 0f;
                    Role.DoCheckShow(CMap.PlayerSeenRect, false);
                }
            }
        }
        // A nonzero byTraOrgIdx cancels the pending overlap check; otherwise the check repeats
        // every frame until DoCheckPlayerSeen clears the flag.
        if (byTraOrgIdx != 0) m_bNeedCheckOverLap = false;
        if (m_bNeedCheckOverLap) {
            Role.DoCheckShow(CMap.PlayerSeenRect, false);
        }
    }
    public void DoCheckPlayerSeen(Vector3 target) {
        if (Role == null) {
            return;
        }
        // The flag becomes true when Role.DoCheckPlayerSeen returns a value different from whether
        // the alpha was exactly 1 before the call; for example, alpha 1 followed by a false return
        // sets it.
        bool alphaIs1OnStart = Role.PanelThisObj.alpha == 1f;
        bool alphaIs1OnEnd = Role.DoCheckPlayerSeen(target);
        m_bNeedCheckOverLap = !(alphaIs1OnStart == alphaIs1OnEnd);
    }

    /// <summary>
    /// Tween time is the XY distance divided by 0.7, so a 1.4-unit move takes 2 seconds; it starts
    /// from the panel's current world position, so a new call mid-move continues from where the
    /// name is.
    /// </summary>
    public void NameLabelTo(Vector3 vPos) {
        if (m_SprTweenPos == null) return;
        m_SprTweenPos.duration = GetDistance(NamePanel.transform.position, vPos) / 0.7f;
        m_SprTweenPos.@from = NamePanel.transform.position;
        m_SprTweenPos.to = vPos;
        m_SprTweenPos.ResetToBeginning();
        m_SprTweenPos.enabled = true;
    }

    /// <summary>
    /// Measures distance in the XY plane only and ignores z, so (0,0,5) to (3,4,0) gives 5.
    /// </summary>
    float GetDistance(Vector3 vStart, Vector3 vEnd)
    {
        return Mathf.Pow(Mathf.Pow(vEnd.x - vStart.x, 2) + Mathf.Pow(vEnd.y - vStart.y, 2), 0.5f);
    }

    protected override void OnDestroy() {
        // The label and panel are children of the map object, not of this one, so they must be
        // removed here or they would outlive the player.
        if (NameLabel) Game.Utility.g_Func.DestroyAndGC(NameLabel.gameObject);
        if (NamePanel) Game.Utility.g_Func.DestroyAndGC(NamePanel.gameObject);
        base.OnDestroy();
    }

    private void DoFollowName() {
        // Each guard returns quietly; the follow step needs FollowNameObj, the map, a completed
        // load and an existing panel.
        try {
            if (FollowNameObj == null) return;
            if (WL.GameManager == null) return;
            if (WL.GameManager.MapManage == null) return;
            if (WL.GameManager.CurrGameStatus.LoadingStatus != E_LoadingStatus.Complete) return;
            if (NamePanel == null) return;
            Vector3 v3DestNamePos = Vector3.zero;
            // FollowNamePos[0] holds the last recorded position of the followed object and is
            // seeded with its current position on the first call.
            if (FollowNamePos.Count == 0) FollowNamePos.Add(FollowNameObj.transform.localPosition);
            Vector3 v3FollowPos = FollowNameObj.transform.localPosition;
            Vector3 v3TrackPos = FollowNamePos[0];
            v3FollowPos.z = 0;
            v3TrackPos.z = 0;
            // Only XY is compared; while the object stays within 40 units of the recorded point,
            // the name does not tween and only jumps straight to the object when it is more than
            // 200 units away, after which the map is refreshed.
            float fDis = Vector3.Distance(v3TrackPos, v3FollowPos);
            //距离大于X才开始移动
            if (fDis <= 40) {
                //假如距离太远,那么直接瞬间移动
                if (Vector3.Distance(NamePanel.transform.localPosition, v3FollowPos) > 200) {
                    NamePanel.transform.localPosition = v3FollowPos;
                    WL.GameManager.MapManage.RefreshMap(false);
                }
                return;
            }

            //记录最后位置
            v3FollowPos = FollowNamePos[0];
            // The panel heads for the old recorded point, so the name trails one step behind: with
            // (0,0) recorded and the object at (50,0), the name tweens to (0,0) and (50,0) is
            // recorded.
            FollowNamePos[0] = FollowNameObj.transform.localPosition;

            // Converted to world space through the map transform because the tween runs in world
            // space.
            v3DestNamePos = WL.GameManager.MapManage.transform.TransformPoint(v3FollowPos);
            NameLabelTo(v3DestNamePos);
        }
        catch (System.Exception ex) {
            // Any exception is logged with its message, and this frame's follow step is dropped.
            WL.DebugLog.AddErrLog(ex.Message + " In COtherPlayer.DoFollowName Procedure ");
        }
    }
    #endregion// Functions 
}
