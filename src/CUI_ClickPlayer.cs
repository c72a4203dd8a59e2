/*
 * Drives a popup that opens when another player is clicked. ShowPlayer stores that player, fills
 * the portrait, level, name and job widgets, and calls Appear. OnShowStateChange then shows or
 * hides each action button from both players' team, friend, organisation and traffic-organisation
 * state, and resizes the background to fit. OnCreateDo finds the child widgets once and binds each
 * button to a handler by method name. Handlers that validate return before Disappear when a check
 * fails, which leaves the popup open. Disappear clears the clicked player and destroys the cloned
 * portrait atlas, and Update lays the button grid out again after the visible buttons change.
 */
using UnityEngine;
using System;
using Game.Connect;
using Game.Utility;
using Game.Data;
using Game.Logic;
using Game.Type;
using Game.Type.Role;

/// <summary>
/// Derives from CBaseForm, which supplies m_oShow, Visible, Appear, Disappear and
/// mbShowOnTopOnTouch as used below.
/// </summary>
public class CUI_ClickPlayer : CBaseForm
{
    /// <summary>
    /// Background height when no button is counted; OnShowStateChange adds C_OneBtnHeight for each
    /// counted active button.
    /// </summary>
    const int C_BaseBGHeight = 190;
    const int C_OneBtnHeight = 40;
    /// <summary>
    /// Written to the root UIPanel in OnCreateDo; in NGUI a panel with a higher depth draws above
    /// panels with lower depth.
    /// </summary>
    const int C_PanelDepth = 30001;
    private UIPanel m_MainPanel;

    // 头像
    private UISprite m_Icon_PlayerPic;
    /// <summary>
    /// Holds the action buttons, each found by child name in OnCreateDo; Update calls Reposition on
    /// it whenever m_bNeedRepos is set.
    /// </summary>
    private UIGrid m_Grid_BtnList;

    private UIButton m_Btn_AddTeam;
    private UIButton m_Btn_InviteTeam;
    private UIButton m_Btn_AddFriend;
    private UIButton m_Btn_TradeItem;
    private UIButton m_Btn_SendMsg;
    private UIButton m_Btn_PK;
    private UIButton m_Btn_InviteLegion;
    private UIButton m_Btn_InviteBoardOrg;
    private UIButton m_Btn_AskBoardOrg;
    private UIButton m_Btn_Group;
    /// <summary>
    /// Bound straight to Disappear, so closing runs the same cleanup as every handler.
    /// </summary>
    private UIButton m_Btn_Close;
    /// <summary>
    /// Found under the form root, not under the grid, and shown only when NeedShowBackToList is
    /// true at show time.
    /// </summary>
    private UIButton m_Btn_BackToList;

    // 等级
    private UILabel m_Label_PlayerLv;
    // 名称
    private UILabel m_Label_PlayerName;
    private UISprite m_Icon_PlayerJob;

    /// <summary>
    /// Only its height is changed, in OnShowStateChange, to fit the number of active buttons.
    /// </summary>
    private UISprite m_Background;

    /// <summary>
    /// Set only by ShowPlayer and reset to null by Disappear; handlers skip their request while it
    /// is null.
    /// </summary>
    private CBasePlayer m_ClickPlayer;

    /// <summary>
    /// Atlas returned by gGameRuleFunc.SetShowInfoHeadPic for the portrait; this form owns it and
    /// destroys its game object in Disappear and before ShowPlayer builds the next one.
    /// </summary>
    private UIAtlas m_CloneAtlas = null;

    // 是否需要重新排列按钮
    private bool m_bNeedRepos = false;

    /// <summary>
    /// 是否显示返回列表按钮
    /// </summary>
    public bool NeedShowBackToList = false;

    public override string MyObjName
    {
        get
        {
            return "Form_ClickPlayer";
        }
    }

    void Start()
    {
        this.mbShowOnTopOnTouch = false;
    }

    void Update()
    {
        // Waits until the root object is active, because the flag is raised in OnCreateDo and
        // OnShowStateChange possibly before the form is on screen.
        if (this.m_oShow != null && this.m_oShow.activeSelf && this.m_bNeedRepos)
        {
            if (this.m_Grid_BtnList != null)
                this.m_Grid_BtnList.Reposition();
            // Cleared inside this branch even when the grid is missing, so each request produces
            // at most one Reposition call.
            this.m_bNeedRepos = false;
        }
    }

    /// <summary>
    /// Returns without binding anything when m_oShow is null. Portrait, job, level and name are
    /// filled here only if m_ClickPlayer is already set; otherwise ShowPlayer fills them later.
    /// </summary>
    public override void OnCreateDo()
    {
        if (this.m_oShow == null)
            return;

        this.m_MainPanel = this.m_oShow.GetComponent<UIPanel>();
        if (this.m_MainPanel != null)
            this.m_MainPanel.depth = C_PanelDepth;

        #region 控件
        // Each lookup uses an exact child name; a missing child leaves its field null and the
        // later null checks skip that widget.
        Transform oObj = this.m_oShow.transform.FindChild("Btn_Close");
        if (oObj != null)
        {
            this.m_Btn_Close = oObj.gameObject.GetComponent<UIButton>();
            if (this.m_Btn_Close != null)
            {
                // EventDelegate binds by method name, so renaming Disappear or any handler below
                // breaks the click binding without a compile error.
                EventDelegate.Add(m_Btn_Close.onClick, new EventDelegate(this, "Disappear"));
            }
        }

        oObj = this.m_oShow.transform.FindChild("Btn_backtolist");
        if (oObj != null)
        {
            this.m_Btn_BackToList = oObj.gameObject.GetComponent<UIButton>();
            if (this.m_Btn_BackToList != null)
            {
                EventDelegate.Add(m_Btn_BackToList.onClick, new EventDelegate(this, "BackToList"));
                // Applies the current NeedShowBackToList at creation; OnShowStateChange applies it
                // again on each show and resets it.
                Game.Utility.g_Func.SetGOActive(this.m_Btn_BackToList, this.NeedShowBackToList);
            }
        }
        oObj = this.m_oShow.transform.FindChild("Grid_BtnList");
        if (oObj != null)
        {
            this.m_Grid_BtnList = oObj.gameObject.GetComponent<UIGrid>();
            if (this.m_Grid_BtnList != null)
            {
                // 1.组队
                oObj = this.m_Grid_BtnList.transform.FindChild("Btn_AddTeam");
                if (oObj != null)
                {
                    this.m_Btn_AddTeam = oObj.gameObject.GetComponent<UIButton>();
                    if (this.m_Btn_AddTeam != null)
                    {
                        EventDelegate.Add(m_Btn_AddTeam.onClick, new EventDelegate(this, "AddTeam"));
                    }
                }

                // 2.邀请组队
                oObj = this.m_Grid_BtnList.transform.FindChild("Btn_InviteTeam");
                if (oObj != null)
                {
                    this.m_Btn_InviteTeam = oObj.gameObject.GetComponent<UIButton>();
                    if (this.m_Btn_InviteTeam != null)
                    {
                        EventDelegate.Add(m_Btn_InviteTeam.onClick, new EventDelegate(this, "InviteTeam"));
                    }
                }

                // 3.加为好友
                oObj = this.m_Grid_BtnList.transform.FindChild("Btn_AddFriend");
                if (oObj != null)
                {
                    this.m_Btn_AddFriend = oObj.gameObject.GetComponent<UIButton>();
                    if (this.m_Btn_AddFriend != null)
                    {
                        EventDelegate.Add(m_Btn_AddFriend.onClick, new EventDelegate(this, "AddFriend"));
                    }
                }

                // 4.交易
                oObj = this.m_Grid_BtnList.transform.FindChild("Btn_TradeItem");
                if (oObj != null)
                {
                    this.m_Btn_TradeItem = oObj.gameObject.GetComponent<UIButton>();
                    if (this.m_Btn_TradeItem != null)
                    {
                        EventDelegate.Add(m_Btn_TradeItem.onClick, new EventDelegate(this, "OpenTradeItemForm"));
                    }
                }

                // 5.私聊
                oObj = this.m_Grid_BtnList.transform.FindChild("Btn_SendMsg");
                if (oObj != null)
                {
                    this.m_Btn_SendMsg = oObj.gameObject.GetComponent<UIButton>();
                    if (this.m_Btn_SendMsg != null)
                    {
                        EventDelegate.Add(m_Btn_SendMsg.onClick, new EventDelegate(this, "SendMsg"));
                    }
                }

                // 6.PK
                oObj = this.m_Grid_BtnList.transform.FindChild("Btn_PlayerKilling");
                if (oObj != null)
                {
                    this.m_Btn_PK = oObj.gameObject.GetComponent<UIButton>();
                    if (this.m_Btn_PK != null)
                    {
                        EventDelegate.Add(m_Btn_PK.onClick, new EventDelegate(this, "PKPlayer"));
                    }
                }

                // 7.邀请加入组织
                oObj = this.m_Grid_BtnList.transform.FindChild("Btn_invitegroup");
                if (oObj != null)
                {
                    this.m_Btn_InviteLegion = oObj.gameObject.GetComponent<UIButton>();
                    if (this.m_Btn_InviteLegion != null)
                    {
                        EventDelegate.Add(m_Btn_InviteLegion.onClick, new EventDelegate(this, "InviteLegion"));
                    }
                }

                // 8.邀请搭乘交通工具
                oObj = this.m_Grid_BtnList.transform.FindChild("Btn_InviteBoardOrg");
                if (oObj != null)
                {
                    this.m_Btn_InviteBoardOrg = oObj.gameObject.GetComponent<UIButton>();
                    if (this.m_Btn_InviteBoardOrg != null)
                    {
                        EventDelegate.Add(m_Btn_InviteBoardOrg.onClick, new EventDelegate(this, "InviteBoardOrg"));
                    }
                }

                // 9.申请搭乘交通工具
                oObj = this.m_Grid_BtnList.transform.FindChild("Btn_AskBoardOrg");
                if (oObj != null)
                {
                    this.m_Btn_AskBoardOrg = oObj.gameObject.GetComponent<UIButton>();
                    if (this.m_Btn_AskBoardOrg != null)
                    {
                        EventDelegate.Add(m_Btn_AskBoardOrg.onClick, new EventDelegate(this, "AskBoardOrg"));
                    }
                }

                // 10.打开组队列表
                oObj = this.m_Grid_BtnList.transform.FindChild("Btn_Team");
                if (oObj != null)
                {
                    this.m_Btn_Group = oObj.gameObject.GetComponent<UIButton>();
                    if (this.m_Btn_Group != null)
                    {
                        EventDelegate.Add(m_Btn_Group.onClick, new EventDelegate(this, "OpenGroupForm"));
                    }
                }

                // Requests a grid layout on the next Update that finds the form active.
                this.m_bNeedRepos = true;
            }
        }
        #endregion





        // 头像
        oObj = this.m_oShow.transform.FindChild("Icon_PlayerHead");
        if (oObj != null)
        {
            this.m_Icon_PlayerPic = oObj.gameObject.GetComponent<UISprite>();
            if (this.m_Icon_PlayerPic != null && this.m_ClickPlayer != null)
            {
                byte byTmpSex = this.m_ClickPlayer.Sex;
                // When BodyOffId is positive, the portrait uses OldSex here and OldPallet below
                // instead of the current Sex and PlayerPallet.
                if (this.m_ClickPlayer.BodyOffId > 0)
                {
                    byTmpSex = this.m_ClickPlayer.OldSex;
                }

                UIAtlas tmpAtlas = CRoleAction.GetHeadPic(byTmpSex, this.m_ClickPlayer.HeadStyle);
                // Here the portrait is rebuilt only when the head atlas differs; ShowPlayer
                // rebuilds it every time.
                if (this.m_Icon_PlayerPic.atlas != tmpAtlas)
                {
                    this.m_Icon_PlayerPic.atlas = tmpAtlas;
                    this.m_Icon_PlayerPic.spriteName = "01-1";
                    rPallet tmpPallet;
                    if (this.m_ClickPlayer.BodyOffId > 0)
                    {
                        tmpPallet = this.m_ClickPlayer.OldPallet;
                    }
                    else
                    {
                        tmpPallet = this.m_ClickPlayer.PlayerPallet;
                    }
                    // The returned atlas is kept so that Disappear or the next ShowPlayer can
                    // destroy it.
                    this.m_CloneAtlas = gGameRuleFunc.SetShowInfoHeadPic(this.m_Icon_PlayerPic, tmpPallet, true);
                }
            }
        }

        // 职业
        oObj = this.m_oShow.transform.FindChild("Icon_PlayerJob");
        if (oObj != null)
        {
            this.m_Icon_PlayerJob = oObj.gameObject.GetComponent<UISprite>();
            if (this.m_Icon_PlayerJob != null && this.m_ClickPlayer != null)
            {
                E_CareerType tmpJob = this.m_ClickPlayer.Job;
                this.m_Icon_PlayerJob.spriteName = gGameRuleFunc.GetJobSpriteName2(tmpJob);
            }
        }

        // 等级
        oObj = this.m_oShow.transform.FindChild("Label_PlayerLv");
        if (oObj != null)
        {
            this.m_Label_PlayerLv = oObj.gameObject.GetComponent<UILabel>();
            if (this.m_Label_PlayerLv != null && this.m_ClickPlayer != null)
            {
                // The D specifier prints the level as a plain integer, so level 35 shows as "Lv
                // 35".
                this.m_Label_PlayerLv.text = string.Format("Lv {0:D}", this.m_ClickPlayer.Lv);
            }
        }

        // 名称
        oObj = this.m_oShow.transform.FindChild("Label_PlayerName");
        if (oObj != null)
        {
            this.m_Label_PlayerName = oObj.gameObject.GetComponent<UILabel>();
            if (this.m_Label_PlayerName != null && this.m_ClickPlayer != null)
            {
                this.m_Label_PlayerName.text = this.m_ClickPlayer.Name;
            }
        }

        // 背景
        oObj = this.m_oShow.transform.FindChild("Background");
        if (oObj != null)
        {
            this.m_Background = oObj.gameObject.GetComponent<UISprite>();
        }

        // Sets a fixed local position each time the form is created, overriding whatever position
        // the object had.
        this.m_oShow.transform.localPosition = new Vector3(298, 95, 0);
    }

    /// <summary>
    /// Only does work when the form has become visible. The trade, chat and PK buttons have no rule
    /// here and keep their current active state.
    /// </summary>
    public override void OnShowStateChange()
    {
        const bool C_ShowNotInGroup = true;

        if (this.Visible)
        {
            // Starts at 1 so that, with no counted buttons, the background height stays at
            // C_BaseBGHeight.
            int items = 1;
            // Visibility rules run only when both the local player and a clicked player exist;
            // otherwise every button keeps its previous state.
            if (WL.InGamePlayer != null && this.m_ClickPlayer != null)
            {
                // 1.组队
                if (this.m_Btn_AddTeam != null)
                {
                    // Shown when the local player has no team and the clicked player has either no
                    // team or leads one.
                    Game.Utility.g_Func.SetGOActive(this.m_Btn_AddTeam, WL.InGamePlayer.TeamStatus == E_TeamStatus.None && (m_ClickPlayer.TeamStatus == E_TeamStatus.None || this.m_ClickPlayer.TeamStatus == E_TeamStatus.Leader));
                }

                // 2.邀请组队
                if (this.m_Btn_InviteTeam != null)
                {
                    // Only a team leader can invite, and only a player who has no team.
                    Game.Utility.g_Func.SetGOActive(this.m_Btn_InviteTeam, WL.InGamePlayer.TeamStatus == E_TeamStatus.Leader && m_ClickPlayer.TeamStatus == E_TeamStatus.None);
                }

                // 3.加为好友
                if (this.m_Btn_AddFriend != null)
                {
                    // Hidden when the clicked player's ID is already in the friend list.
                    Game.Utility.g_Func.SetGOActive(this.m_Btn_AddFriend, !WL.GameManager.FriendManager.IsFriend(this.m_ClickPlayer.ID));
                }

                // 7.邀请加入组织
                if (this.m_Btn_InviteLegion != null)
                {
                    // Shown when the local player's OrgSerial is non-zero and the clicked player's
                    // is zero.
                    Game.Utility.g_Func.SetGOActive(this.m_Btn_InviteLegion, WL.InGamePlayer.OrgSerial != 0 && this.m_ClickPlayer.OrgSerial == 0);
                }

                // 8.邀请搭乘交通工具
                if (this.m_Btn_InviteBoardOrg != null)
                {
                    // Requires both players in the same non-zero organisation, with the local
                    // player's UseTraOrg set and the clicked player's clear; the ask button below
                    // is the mirror case.
                    Game.Utility.g_Func.SetGOActive(this.m_Btn_InviteBoardOrg, WL.InGamePlayer.OrgSerial != 0 && this.m_ClickPlayer.OrgSerial != 0 && WL.InGamePlayer.OrgSerial == this.m_ClickPlayer.OrgSerial && WL.InGamePlayer.UseTraOrg && !this.m_ClickPlayer.UseTraOrg);
                }

                // 9.申请搭乘交通工具
                if (this.m_Btn_AskBoardOrg != null)
                {
                    // Mirror of the invite rule: the local player's UseTraOrg is clear, and the
                    // clicked player's UseTraOrg equals C_ShowNotInGroup, which is true.
                    Game.Utility.g_Func.SetGOActive(this.m_Btn_AskBoardOrg, WL.InGamePlayer.OrgSerial != 0 && this.m_ClickPlayer.OrgSerial != 0 && WL.InGamePlayer.OrgSerial == this.m_ClickPlayer.OrgSerial && !WL.InGamePlayer.UseTraOrg && this.m_ClickPlayer.UseTraOrg == C_ShowNotInGroup);
                }

                // 10.打开组队列表
                if (this.m_Btn_Group != null)
                {
                    // A LeaderID of 0 or less never passes, so the button appears only when both
                    // players share the same positive leader ID.
                    Game.Utility.g_Func.SetGOActive(this.m_Btn_Group, this.m_ClickPlayer.Team.LeaderID > 0 && this.m_ClickPlayer.Team.LeaderID == WL.InGamePlayer.Team.LeaderID);
                }
            }

            if (this.m_Background != null)
            {
                if (this.m_Btn_AddTeam.gameObject.activeSelf)
                {
                    ++items;
                }
                if (this.m_Btn_InviteTeam.gameObject.activeSelf)
                {
                    ++items;
                }
                if (this.m_Btn_AddFriend.gameObject.activeSelf)
                {
                    ++items;
                }
                if (this.m_Btn_TradeItem != null && this.m_Btn_TradeItem.gameObject.activeSelf)
                {
                    ++items;
                }
                if (this.m_Btn_PK != null && this.m_Btn_PK.gameObject.activeSelf)
                {
                    ++items;
                }
                if (this.m_Btn_InviteLegion != null && this.m_Btn_InviteLegion.gameObject.activeSelf)
                {
                    ++items;
                }
                if (this.m_Btn_InviteBoardOrg != null && this.m_Btn_InviteBoardOrg.gameObject.activeSelf)
                {
                    ++items;
                }
                if (this.m_Btn_AskBoardOrg != null && this.m_Btn_AskBoardOrg.gameObject.activeSelf)
                {
                    ++items;
                }
                if (this.m_Btn_Group != null && this.m_Btn_Group.gameObject.activeSelf)
                {
                    ++items;
                }

                // Example: with AddFriend and PK active, items is 3 and the height is 190 + 40 *
                // (3 - 1) = 270. The chat and back-to-list buttons are not counted.
                this.m_Background.height = C_BaseBGHeight + C_OneBtnHeight * (items - 1);
            }
            if (this.m_Btn_BackToList != null)
            {
                Game.Utility.g_Func.SetGOActive(this.m_Btn_BackToList, this.NeedShowBackToList);
                // Reset after use, so a caller must set NeedShowBackToList again before every show
                // that should offer the back-to-list button.
                this.NeedShowBackToList = false;
            }

            // Button active states may have changed, so the grid is laid out again on the next
            // Update.
            this.m_bNeedRepos = true;
        }
    }

    public override void Appear()
    {
        base.Appear();
    }

    /// <summary>
    /// Does nothing unless the form is shown, so a call while hidden neither clears the player nor
    /// destroys the atlas.
    /// </summary>
    public override void Disappear()
    {
        if (this.m_oShow == null)
            return;

        if (!this.m_oShow.activeSelf)
            return;

        // Once this is null, later clicks on handlers skip their requests until ShowPlayer sets a
        // new player.
        this.m_ClickPlayer = null;

        if (this.m_CloneAtlas != null)
        {
            // The clone is destroyed and the field is cleared afterwards.
            Game.Utility.g_Func.DestroyAndGC(this.m_CloneAtlas.gameObject, false, false, false);
            this.m_CloneAtlas = null;
        }

        base.Disappear();
    }

    /// <summary>
    /// Entry point that opens the popup. Returns early when the local player does not exist yet,
    /// the argument is null, or the argument has the local player's own ID. Unlike OnCreateDo, it
    /// rebuilds the portrait unconditionally, then refreshes the labels and job icon and calls
    /// Appear.
    /// </summary>
    public void ShowPlayer(CBasePlayer clickPlayer)
    {
        if (WL.InGamePlayer == null)
            return;

        if (clickPlayer == null)
            return;
        if (clickPlayer.ID == WL.InGamePlayer.ID)
            return;

        this.m_ClickPlayer = clickPlayer;

        if (this.m_Icon_PlayerPic != null)
        {
            byte byTmpSex = this.m_ClickPlayer.Sex;
            if (this.m_ClickPlayer.BodyOffId > 0)
            {
                byTmpSex = this.m_ClickPlayer.OldSex;
            }

            UIAtlas tmpAtlas = CRoleAction.GetHeadPic(byTmpSex, this.m_ClickPlayer.HeadStyle);
            {
                this.m_Icon_PlayerPic.atlas = tmpAtlas;
                this.m_Icon_PlayerPic.spriteName = "01-1";
                // Destroys the previous player's cloned atlas before SetShowInfoHeadPic makes a
                // new one; the field is overwritten just below, so nothing may read it in between.
                if (this.m_CloneAtlas != null)
                {
                    Game.Utility.g_Func.DestroyAndGC(this.m_CloneAtlas.gameObject, false, false, false);
                }
                rPallet tmpPallet;
                if (this.m_ClickPlayer.BodyOffId > 0)
                {
                    tmpPallet = this.m_ClickPlayer.OldPallet;
                }
                else
                {
                    tmpPallet = this.m_ClickPlayer.PlayerPallet;
                }
                this.m_CloneAtlas = gGameRuleFunc.SetShowInfoHeadPic(this.m_Icon_PlayerPic, tmpPallet, true);
            }
        }

        if (this.m_Label_PlayerLv != null)
        {
            this.m_Label_PlayerLv.text = string.Format("Lv {0:D}", this.m_ClickPlayer.Lv);
        }

        if (this.m_Label_PlayerName != null)
        {
            this.m_Label_PlayerName.text = this.m_ClickPlayer.Name;
        }

        if (this.m_Icon_PlayerJob != null)
        {
            this.m_Icon_PlayerJob.spriteName = gGameRuleFunc.GetJobSpriteName2(this.m_ClickPlayer.Job);
        }

        this.Appear();
    }

    /// <summary>
    /// A value of 2 in the TeamFlag slot of SwitchFlagAry blocks the request, shows a short message
    /// and keeps the popup open.
    /// </summary>
    void AddTeam()
    {
        if (Flags.Systems != null && Flags.Systems.SwitchFlagAry[(int)EFlags.TeamFlag] == 2)
        {
            UIHandle.AC_shortMsgForm.showMsg("组队开关关闭，无法组队", 1.5f);
            return;
        }

        if (this.m_ClickPlayer != null)
        {
            // TeamManager receives the clicked player object itself, not just its ID.
            WL.GameManager.TeamManager.RequestAddTeam(this.m_ClickPlayer);
        }
        this.Disappear();
    }

    void InviteTeam()
    {
        if (Flags.Systems != null && Flags.Systems.SwitchFlagAry[(int)EFlags.TeamFlag] == 2)
        {
            UIHandle.AC_shortMsgForm.showMsg("组队开关关闭，无法组队", 1.5f);
            return;
        }

        if (this.m_ClickPlayer != null)
        {
            WL.GameManager.TeamManager.InviteAddTeam(this.m_ClickPlayer);
        }
        this.Disappear();
    }

    void AddFriend()
    {
        if (this.m_ClickPlayer != null)
        {
            // Sends the Friend opcode with the AddFriend subtype and the clicked player's ID
            // encoded by IntToChar; the popup closes without waiting for a reply.
            WL.GameManager.FConnect.SedMessage((byte)E_ConnectOpCode.Friend, (byte)E_FriendMessageType.AddFriend, CBaseConnect.IntToChar(this.m_ClickPlayer.ID));
        }
        this.Disappear();
    }

    void OpenTradeItemForm()
    {
        // 交易
        if (this.m_ClickPlayer != null)
        {
            // No checks are made here; the trade manager receives the clicked player and the popup
            // closes.
            WL.GameManager.TradeItemManager.ClickTradePlayers(this.m_ClickPlayer);
        }
        this.Disappear();
    }

    void SendMsg()
    {
        if (this.m_ClickPlayer != null)
        {
            // Opens the chat form, selects tab kind 2, and adds a private-chat entry keyed by the
            // clicked player's name.
            CUI_ChatMsgForm.instance.SwitchActive(true);
            CUI_ChatMsgForm.instance.TabKind = 2;

            CUI_ChatMsgForm.instance.OnAddPrivateBtn(this.m_ClickPlayer.Name, true);
            this.Disappear();
        }

        this.Disappear();
    }

    /// <summary>
    /// Checks the local player's state first: scene limit, fishing, bathing, auto gather, traffic
    /// organisation, stall. Then the clicked player's stall, bathing, spectator and traffic state,
    /// then the global PK switch and the training scene. The first failing check shows its message
    /// and returns, leaving the popup open.
    /// </summary>
    void PKPlayer()
    {
        if (this.m_ClickPlayer != null)
        {
            Cplayer tmpPlayer = WL.InGamePlayer;
            if (tmpPlayer == null)
                return;

            // FindLimitType returns bit flags for the local player's scene; any set CANNT_PK bit
            // blocks PK.
            if (CSceneDataManager.Instance != null && (CSceneDataManager.Instance.FindLimitType(tmpPlayer.SceneNum) & (int)E_SceneLimit.CANNT_PK) != 0)
            {
                WL.GameManager.FlyMsgManager.AddMsg("此场景不能PK");
                return;
            }

            if (tmpPlayer.isDoFishing)
            {
                WL.GameManager.FlyMsgManager.AddMsg("正在钓鱼中，取消动作");
                return;
            }

            if (tmpPlayer.isDoBathinHome)
            {
                WL.GameManager.FlyMsgManager.AddMsg("洗澡中，取消动作");
                return;
            }

            if (tmpPlayer.isAutoGather)
            {
                WL.GameManager.FlyMsgManager.AddMsg("自动采集中，取消动作");
                return;
            }

            if (tmpPlayer.byTraOrgIdx != 0)
            {
                WL.GameManager.FlyMsgManager.AddMsg("请先离开大型交通工具");
                return;
            }

            if (tmpPlayer.isVender || tmpPlayer.isStallPet || tmpPlayer.isStallUtensil)
            {
                WL.GameManager.FlyMsgManager.AddMsg("摆摊中,取消操作");
                return;
            }

            if (this.m_ClickPlayer.isVender || this.m_ClickPlayer.isStallPet || this.m_ClickPlayer.isStallUtensil)
            {
                WL.GameManager.FlyMsgManager.AddMsg("不可对摆摊者进行PK");
                return;
            }

            if (this.m_ClickPlayer.isDoBathinHome)
            {
                WL.GameManager.FlyMsgManager.AddMsg("对方洗澡中，取消动作");
                return;
            }

            if (this.m_ClickPlayer.War_Style == E_WarType.War_Guest)
            {
                WL.GameManager.FlyMsgManager.AddMsg("对方在观战中,无法PK");
                return;
            }

            if (this.m_ClickPlayer.byTraOrgIdx != 0)
            {
                WL.GameManager.FlyMsgManager.AddMsg("对方搭乘大型交通工具中，无法PK");
                return;
            }

            if (Flags.Systems != null && Flags.Systems.SwitchFlagAry[(int)EFlags.PKFlag] == 2)
            {
                WL.GameManager.FlyMsgManager.AddMsg("PK 开关关闭无法 PK 玩家");
                return;
            }

            if (WL.GameManager.HumManage.IsInTrainScene(tmpPlayer.SceneNum))
            {
                UIHandle.AC_shortMsgForm.showMsg("练功区禁止PK", 1);
                return;
            }

            // A team member is never targeted directly. For example, clicking member 102 of leader
            // 101's team sends 101 as the target. If that leader is the local player, the attempt
            // is refused instead.
            int tmpTargetID = 0;
            // 如果是队员，则pk队长
            if (this.m_ClickPlayer.TeamStatus == E_TeamStatus.Member)
            {
                // 队长是自己，则无法 PK
                if (this.m_ClickPlayer.Team.LeaderID == tmpPlayer.ID)
                {
                    UIHandle.AC_shortMsgForm.showMsg("不能pk自己的队员", 1);
                    return;
                }

                tmpTargetID = this.m_ClickPlayer.Team.LeaderID;
            }
            else
            {
                tmpTargetID = this.m_ClickPlayer.ID;
            }

            WL.GameManager.FConnect.SedMessage((byte)E_ConnectOpCode.AttackBattleChange, (byte)E_AttackBattleChangeType.AskBattle, '\u0002' + CBaseConnect.IntToChar(tmpTargetID) + CBaseConnect.WordToChar(0));
        }
        this.Disappear();
    }

    /// <summary>
    /// Checks the clicked player's scene with IsQGameScene, then the local player's membership,
    /// then invite rights; only after all three pass does the invite go out.
    /// </summary>
    void InviteLegion()
    {
        if (this.m_ClickPlayer == null)
            return;

        if (Game.Utility.gGameRuleFunc.IsQGameScene(this.m_ClickPlayer.SceneNum))
        {
            UIHandle.AC_shortMsgForm.showMsg("本场景无法邀请加入组织", 1.2f);
            return;
        }

        if (WL.InGamePlayer.OrgSerial == 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("目前尚未加入组织", 1);
            return;
        }
        TTH_authority tmpAuth = WL.GameManager.OrganManager.GetMemberAuthority(WL.InGamePlayer.ID);
        // The player whose ID equals GeneralID may always invite; anyone else needs InviteJoin in
        // the authority record from OrganManager.
        if (WL.InGamePlayer.GeneralID != WL.InGamePlayer.ID && !tmpAuth.InviteJoin)
        {
            UIHandle.AC_shortMsgForm.showMsg("权限不足", 1.2f);
            return;
        }

        // The organisation invite is sent under the Battlefield opcode with the Invite subtype and
        // the clicked player's ID.
        WL.GameManager.FConnect.SedMessage((byte)E_ConnectOpCode.Battlefield, (byte)E_BattlefieldType.Invite, CBaseConnect.IntToChar(this.m_ClickPlayer.ID));
        
        this.Disappear();
    }

    /// <summary>
    /// Reopens the player list through TriggerAppear, then closes this popup.
    /// </summary>
    void BackToList()
    {
        if (UIHandle.UI_PlayerListForm != null)
        {
            UIHandle.UI_PlayerListForm.TriggerAppear();
        }
        this.Disappear();
    }

    /// <summary>
    /// Opens the group form when it exists; the popup closes either way.
    /// </summary>
    void OpenGroupForm()
    {
        if (UIHandle.UI_GroupForm != null)
        {
            UIHandle.UI_GroupForm.Appear();
        }
        this.Disappear();
    }

    /// <summary>
    /// Requires both players in the same non-zero organisation, and the clicked player free of a
    /// team, pet riding and any traffic tool. The local player must also hold a
    /// traffic-organisation slot (byTraOrgIdx non-zero) with room aboard.
    /// </summary>
    void InviteBoardOrg()
    {
        if (this.m_ClickPlayer == null)
            return;

        if (Game.Utility.gGameRuleFunc.IsQGameScene(this.m_ClickPlayer.SceneNum))
        {
            UIHandle.AC_shortMsgForm.showMsg("本场景无法邀请加入组织", 1.2f);
            return;
        }

        if (WL.InGamePlayer.OrgSerial == 0 || this.m_ClickPlayer.OrgSerial == 0 || WL.InGamePlayer.OrgSerial != this.m_ClickPlayer.OrgSerial)
        {
            UIHandle.AC_shortMsgForm.showMsg("目前尚未加入组织", 1);
            return;
        }

        if (this.m_ClickPlayer.TeamStatus != E_TeamStatus.None)
        {
            UIHandle.AC_shortMsgForm.showMsg("对方组队中，不可搭乘大型交通工具", 1);
            return;
        }

        if (this.m_ClickPlayer.isRiding)
        {
            UIHandle.AC_shortMsgForm.showMsg("骑乘宠物中，不能搭乘大型交通工具", 1);
            return;
        }

        if (this.m_ClickPlayer.isTrafficTool != 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("搭乘交通工具中，不能搭乘大型交通工具", 1);
            return;
        }

        // Returns silently, with no message and the popup still open, when the local player holds
        // no traffic-organisation slot.
        if (WL.InGamePlayer.byTraOrgIdx == 0)
            return;

        if (WL.GameManager != null && WL.GameManager.TrafficOrgManager != null)
        {
            // A crew count of 0 for the local player's slot also returns silently.
            if (WL.GameManager.TrafficOrgManager.TraOrgInfo[WL.InGamePlayer.byTraOrgIdx].byCrewCount == 0)
                return;

            // Counts as full when capacity does not exceed the crew count: Capacity 4 with
            // byCrewCount 4 is refused, while Capacity 5 with 4 passes. The check is skipped when
            // Traffic is null.
            if (WL.InGamePlayer.Traffic != null && WL.InGamePlayer.Traffic.Capacity <= WL.GameManager.TrafficOrgManager.TraOrgInfo[WL.InGamePlayer.byTraOrgIdx].byCrewCount)
            {
                UIHandle.AC_shortMsgForm.showMsg("搭乘人数已满", 1);
                return;
            }
        }

        WL.GameManager.FConnect.SedMessage((byte)E_ConnectOpCode.TrafficOrg, (byte)E_TrafficOrgType.InviteBoard, CBaseConnect.IntToChar(this.m_ClickPlayer.ID));
        this.Disappear();
    }

    /// <summary>
    /// Mirror of InviteBoardOrg with the roles swapped. The local player must be free of a team,
    /// pet riding and any traffic tool, and the clicked player's traffic-organisation slot, crew
    /// count and capacity are checked.
    /// </summary>
    void AskBoardOrg()
    {
        if (this.m_ClickPlayer == null)
            return;

        if (Game.Utility.gGameRuleFunc.IsQGameScene(this.m_ClickPlayer.SceneNum))
        {
            UIHandle.AC_shortMsgForm.showMsg("本场景无法邀请加入组织", 1.2f);
            return;
        }

        if (WL.InGamePlayer.OrgSerial == 0 || this.m_ClickPlayer.OrgSerial == 0 || WL.InGamePlayer.OrgSerial != this.m_ClickPlayer.OrgSerial)
        {
            UIHandle.AC_shortMsgForm.showMsg("目前尚未加入组织", 1);
            return;
        }

        if (WL.InGamePlayer.TeamStatus != E_TeamStatus.None)
        {
            UIHandle.AC_shortMsgForm.showMsg("组队中，不可使用大型交通工具", 1);
            return;
        }

        if (WL.InGamePlayer.isRiding)
        {
            UIHandle.AC_shortMsgForm.showMsg("骑乘宠物中，不能搭乘大型交通工具", 1);
            return;
        }

        if (WL.InGamePlayer.isTrafficTool != 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("搭乘交通工具中，不能搭乘大型交通工具", 1);
            return;
        }

        // Returns silently when the clicked player holds no traffic-organisation slot, since there
        // is nothing to board.
        if (this.m_ClickPlayer.byTraOrgIdx == 0)
            return;

        if (WL.GameManager != null && WL.GameManager.TrafficOrgManager != null)
        {
            if (WL.GameManager.TrafficOrgManager.TraOrgInfo[this.m_ClickPlayer.byTraOrgIdx].byCrewCount == 0)
                return;

            // Uses the clicked player's Traffic capacity against the crew count of the clicked
            // player's slot; for example, Capacity 3 with byCrewCount 3 is refused as full.
            if (this.m_ClickPlayer.Traffic != null && this.m_ClickPlayer.Traffic.Capacity <= WL.GameManager.TrafficOrgManager.TraOrgInfo[this.m_ClickPlayer.byTraOrgIdx].byCrewCount)
            {
                UIHandle.AC_shortMsgForm.showMsg("搭乘人数已满", 1);
                return;
            }
        }

        // Sent with the AskBoard subtype and the ID of the clicked player, who is the one already
        // aboard.
        WL.GameManager.FConnect.SedMessage((byte)E_ConnectOpCode.TrafficOrg, (byte)E_TrafficOrgType.AskBoard, CBaseConnect.IntToChar(this.m_ClickPlayer.ID));
        this.Disappear();
    }
}
