/*
 * Tracks which target-selection mode (spectate, join or PK) the local player is in, and shows a
 * floating message on each change. Each Set method toggles: calling it while its own mode is
 * active cancels that mode, and calling it while another mode is active cancels the old one first.
 * ClickPlayerDo applies a mode to the stored clicked player, then clears both the mode and the
 * player.
 */
using UnityEngine;
using Game.Type;
using static WL;
using Game.Type.Role;
using static Game.Data.DataMgrs;

public class CJoinFightManager : MonoBehaviour
{
    #region 成员变量
    /// <summary>
    /// War_None means no selection is in progress, and CancelSelect does nothing in that state.
    /// </summary>
    private E_WarType m_JoinType = E_WarType.War_None;
    private CBasePlayer m_ClickPlayer = null;
    #endregion

    #region 属性
    public E_WarType JoinType
    {
        get { return m_JoinType; }
        private set { m_JoinType = value; }
    }
    #endregion

    #region 公有方法
    void Start()
    { }

    public void SetGuest()
    {
        if ( JoinType == E_WarType.War_Guest )
        {
            CancelSelect();
            return;
        }

        // The old mode is cancelled before the team check, so a refused switch leaves the mode at
        // War_None.
        if ( JoinType != E_WarType.War_None )
        {
            CancelSelect();
        }

        if ( InGamePlayer.TeamStatus == E_TeamStatus.Member )
        {
            GameManager.FlyMsgManager.AddMsg( "队员不可以观战" );
            return;
        }

        GameManager.FlyMsgManager.AddMsg( "请选择观战对象" );
        JoinType = E_WarType.War_Guest;
    }

    public void SetJoin()
    {
        if ( JoinType == E_WarType.War_Join )
        {
            CancelSelect();
            return;
        }

        if ( JoinType != E_WarType.War_None )
        {
            CancelSelect();
        }

        if ( InGamePlayer.TeamStatus == E_TeamStatus.Member )
        {
            GameManager.FlyMsgManager.AddMsg( "队员不可以参战" );
            return;
        }

        GameManager.FlyMsgManager.AddMsg( "请选择参战对象" );
        JoinType = E_WarType.War_Join;
    }

    public void SetPK()
    {
        if ( JoinType == E_WarType.War_PkMapNPC )
        {
            CancelSelect();
            return;
        }

        if ( JoinType != E_WarType.War_None )
        {
            CancelSelect();
        }

        // When bit 0 of the scene's limit flags is set, PK is refused. For example, flags 3 block
        // PK and flags 2 allow it.
        if ( (SceneData.FindLimitType( InGamePlayer.SceneNum ) & 1) != 0 )
        {
            GameManager.FlyMsgManager.AddMsg( "此场景不能PK" );
            return;
        }

        if ( InGamePlayer.TeamStatus == E_TeamStatus.Member )
        {
            GameManager.FlyMsgManager.AddMsg( "队员不可以pk,只有队长才可以PK" );
            return;
        }

        GameManager.FlyMsgManager.AddMsg( "请选择PK对象" );
        JoinType = E_WarType.War_PkMapNPC;

        // The button is shown pressed here and set back to Normal only in the PK case of
        // CancelSelect.
        if ( CMainForm.Instance != null )
        {
            CMainForm.Instance.SetPKBtnStatus( UIButtonColor.State.Pressed );
        }
    }

    public void CancelSelect()
    {
        if ( JoinType == E_WarType.War_None )
            return;

        string msg = "取消选取";
        switch ( JoinType )
        {
            case E_WarType.War_Guest:
                msg = "取消观战";
                break;
            case E_WarType.War_Join:
                msg = "取消参战";
                break;
            case E_WarType.War_PkMapNPC:
                msg = "取消PK";
                if ( CMainForm.Instance != null )
                {
                    CMainForm.Instance.SetPKBtnStatus( UIButtonColor.State.Normal );
                }
                break;
        }
        GameManager.FlyMsgManager.AddMsg( msg );

        ClearSelect();
    }

    /// <summary>
    /// Unlike CancelSelect, this resets the mode without a message or a button reset.
    /// </summary>
    public void ClearSelect()
    {
        JoinType = E_WarType.War_None;
    }

    public void ClearSelectPlayer()
    {
        m_ClickPlayer = null;
    }

    public void SetClickPlayer( CBasePlayer clickPlayer )
    {
        m_ClickPlayer = clickPlayer;
    }

    /// <summary>
    /// idx 0 selects spectate and idx 1 selects join; any other value keeps the current mode. With
    /// no stored player, nothing changes.
    /// </summary>
    public void ClickPlayerDo( int idx )
    {
        if ( m_ClickPlayer == null )
            return;

        if ( idx == 0 )
        {
            JoinType = E_WarType.War_Guest;
        }
        else if ( idx == 1 )
        {
            JoinType = E_WarType.War_Join;
        }

        m_ClickPlayer.OnClickPlayer( );

        // Both are cleared so the next click starts with no mode and no player.
        ClearSelectPlayer();
        ClearSelect();
    }
    #endregion
}
