/*
 * Shows a guild chest panel: a chest level, win progress toward the next level, a countdown for
 * the current or next period, and a ranked member list. All values are read from
 * WL.GameManager.OrganManager. OnCreateDo finds the child widgets by name, wires the buttons and
 * hides the templates, then calls RefreshGuildChestInfo. That method fills the labels and progress
 * bar, then calls RefreshTime, RefreshMemberInfo and RefreshChestIcon. RefreshTime decides which
 * labels and buttons are visible. PumpOneItem and ShowChestLight play reward effects, and Update
 * hides the light once its animation stops.
 */
using System.Collections.Generic;
using UnityEngine;

public class CUI_GuildChest : CBaseForm
{
    private GameObject m_Panel_Background;
    private UISprite m_Bar_Progress;
    private UILabel m_Label_ChestLv;
    private UILabel m_Label_ChestLv2;
    private UILabel m_Label_Wins;
    private UILabel m_Label_Wins2;
    private UILabel m_Label_TotalWins;
    private UILabel m_Label_Times;
    private UILabel m_Label_NextTimes;
    private UILabel m_Label_Title;
    /// <summary>
    /// Opens the reward request; it is visible only in the ended phase while a reward can still be
    /// claimed (see RefreshTime).
    /// </summary>
    private UIButton m_Btn_Receive;
    private UIButton m_Btn_Receive_Grey;
    private UISprite m_Icon_Chest;
    private UIButton m_Btn_JoinBattle;
    /// <summary>
    /// Notice shown in place of the battle button when the local player counts as a new member of
    /// the chest event.
    /// </summary>
    private GameObject m_Panel_NemMemberLabel;

    /// <summary>
    /// Hidden sample that PumpOneItem clones as a sibling, under the same parent, for each reward
    /// icon effect.
    /// </summary>
    private GameObject m_PumpItemTemplate;

    private UIScrollView m_Scroll_Member;
    private UIGrid m_Grid_Member;
    /// <summary>
    /// Hidden row prefab under the member grid; RefreshOneMemberInfo clones one row per player from
    /// it.
    /// </summary>
    private GameObject m_Template_Member;

    private UIButton m_Btn_Close;

    /// <summary>
    /// Member rows keyed by player ID, so a refresh rewrites a player's existing row instead of
    /// cloning a new one.
    /// </summary>
    private Dictionary<int, GameObject> m_MemberInfo = new Dictionary<int, GameObject>();

    /// <summary>
    /// Chest light animation set to play once; ShowChestLight starts it and Update hides it when it
    /// stops.
    /// </summary>
    UISpriteAnimation m_LightAni;

    public CUI_GuildChest() { }

    public override string MyObjName
    {
        get
        {
            return "GuildChest";
        }
    }

    /// <summary>
    /// Finds every widget by child path under m_oShow, the form's root object. A missing child
    /// leaves its field null, and later code checks most of these fields before use. Both receive
    /// buttons call OnClickReceive. The item and member templates start hidden so that only their
    /// clones appear. Ends by clearing the row cache and filling the whole panel.
    /// </summary>
    public override void OnCreateDo()
    {
        if (m_oShow == null)
            return;

        Transform form_trans;

        form_trans = m_oShow.transform.FindChild("Btn_Close");
        if (form_trans != null)
        {
            m_Btn_Close = form_trans.gameObject.GetComponent<UIButton>();
            if (m_Btn_Close != null)
            {
                EventDelegate.Add(m_Btn_Close.onClick,
                    new EventDelegate.Callback(this.TriggerAppear));
            }
        }

        form_trans = m_oShow.transform.FindChild("Background");
        if (form_trans != null)
        {
            m_Panel_Background = form_trans.gameObject;
            if (m_Panel_Background != null)
            {
                form_trans = m_Panel_Background.transform.FindChild("Bar");
                if (form_trans != null)
                {
                    m_Bar_Progress = form_trans.gameObject.GetComponent<UISprite>();
                }

                form_trans = m_Panel_Background.transform.FindChild("Label_TotleNumber");
                if (form_trans != null)
                {
                    m_Label_TotalWins = form_trans.gameObject.GetComponent<UILabel>();
                }

                form_trans = m_Panel_Background.transform.FindChild("Label_Title");
                if (form_trans != null)
                {
                    m_Label_Title = form_trans.gameObject.GetComponent<UILabel>();
                }

                form_trans = m_Panel_Background.transform.FindChild("Label_Wins");
                if (form_trans != null)
                {
                    m_Label_Wins = form_trans.gameObject.GetComponent<UILabel>();
                }

                form_trans = m_Panel_Background.transform.FindChild("Label_Wins2");
                if (form_trans != null)
                {
                    m_Label_Wins2 = form_trans.gameObject.GetComponent<UILabel>();
                }

                form_trans = m_Panel_Background.transform.FindChild("Label_Lv");
                if (form_trans != null)
                {
                    m_Label_ChestLv = form_trans.gameObject.GetComponent<UILabel>();
                }

                form_trans = m_Panel_Background.transform.FindChild("Label_Lv2");
                if (form_trans != null)
                {
                    m_Label_ChestLv2 = form_trans.gameObject.GetComponent<UILabel>();
                }

                form_trans = m_Panel_Background.transform.FindChild("Label_Totle");
                if (form_trans != null)
                {
                    m_Label_Times = form_trans.gameObject.GetComponent<UILabel>();
                }

                form_trans = m_Panel_Background.transform.FindChild("icon_chest");
                if (form_trans != null)
                {
                    m_Icon_Chest = form_trans.gameObject.GetComponent<UISprite>();
                }

                form_trans = m_Panel_Background.transform.FindChild("Label_NextTime");
                if (form_trans != null)
                {
                    m_Label_NextTimes = form_trans.gameObject.GetComponent<UILabel>();
                }

                // The sample is found under "pumpItemParent", and PumpOneItem later parents each
                // clone to that same object.
                form_trans = m_Panel_Background.transform.FindChild("pumpItemParent/PumpItemSample");
                if (form_trans != null)
                {
                    m_PumpItemTemplate = form_trans.gameObject;
                    Game.Utility.g_Func.SetGOActive(m_PumpItemTemplate, false);
                }

                form_trans = m_Panel_Background.transform.FindChild("Light");
                if (form_trans != null)
                {
                    m_LightAni = form_trans.gameObject.GetComponent<UISpriteAnimation>();
                    if (m_LightAni != null)
                    {
                        // A non-looping animation lets isPlaying become false, and Update relies
                        // on that to hide the light.
                        m_LightAni.loop = false;
                        Game.Utility.g_Func.SetGOActive(m_LightAni, false);
                    }
                }
            }
        }

        form_trans = m_oShow.transform.FindChild("Panel_Member");
        if (form_trans != null)
        {
            m_Scroll_Member = form_trans.gameObject.GetComponent<UIScrollView>();
            if (m_Scroll_Member != null)
            {
                form_trans = m_Scroll_Member.transform.FindChild("Grid_Member");
                if (form_trans != null)
                {
                    m_Grid_Member = form_trans.gameObject.GetComponent<UIGrid>();
                    if (m_Grid_Member != null)
                    {
                        // The template lives inside the grid, but it stays inactive so it does not
                        // take a slot when the grid repositions.
                        form_trans = m_Grid_Member.transform.FindChild("PlayerList");
                        if (form_trans != null)
                        {
                            m_Template_Member = form_trans.gameObject;
                            Game.Utility.g_Func.SetGOActive(m_Template_Member, false);
                        }
                    }
                }
            }
        }

        form_trans = m_oShow.transform.FindChild("Btn_Receive");
        if (form_trans != null)
        {
            m_Btn_Receive = form_trans.gameObject.GetComponent<UIButton>();
            if (m_Btn_Receive != null)
            {
                EventDelegate.Add(m_Btn_Receive.onClick,
                    new EventDelegate.Callback(this.OnClickReceive));
            }
        }

        form_trans = m_oShow.transform.FindChild("Btn_Receive_Gray");
        if (form_trans != null)
        {
            m_Btn_Receive_Grey = form_trans.gameObject.GetComponent<UIButton>();
            if (m_Btn_Receive_Grey != null)
            {
                EventDelegate.Add(m_Btn_Receive_Grey.onClick,
                    new EventDelegate.Callback(this.OnClickReceive));
                Game.Utility.g_Func.SetGOActive(m_Btn_Receive_Grey, false);
            }
        }

        form_trans = m_oShow.transform.FindChild("Btn_Join");
        if (form_trans != null)
        {
            m_Btn_JoinBattle = form_trans.gameObject.GetComponent<UIButton>();
            if (m_Btn_JoinBattle != null)
            {
                EventDelegate.Add(m_Btn_JoinBattle.onClick,
                    new EventDelegate.Callback(this.OnClickJoinBattle));

                Game.Utility.g_Func.SetGOActive(m_Btn_Receive_Grey, false);
            }
        }

        form_trans = m_oShow.transform.FindChild("NewMember");
        if (form_trans != null)
        {
            m_Panel_NemMemberLabel = form_trans.gameObject;
            if (m_Panel_NemMemberLabel != null)
            {
                Game.Utility.g_Func.SetGOActive(m_Panel_NemMemberLabel, false);
            }
        }

        // Rows cached earlier by player ID are forgotten here, so the refresh below clones fresh
        // rows.
        m_MemberInfo.Clear();

        RefreshGuildChestInfo();
        RefreshChestIcon();
    }

    public override void OnShowStateChange()
    {
    }

    /// <summary>
    /// Sets the base-class flag m_bCloseDestroyed when Unity starts this component.
    /// </summary>
    void Start()
    {
        m_bCloseDestroyed = true;
    }

    /// <summary>
    /// Polled each frame, so the light hides on the first frame after its one-shot animation
    /// finishes.
    /// </summary>
    void Update()
    {

        if (m_LightAni != null && m_LightAni.gameObject.activeSelf 
            && !m_LightAni.isPlaying)
        {
            Game.Utility.g_Func.SetGOActive(m_LightAni, false);
        }
    }

    /// <summary>
    /// Does nothing until the form has its root object. Text and bar values come straight from
    /// OrganManager, so calling this again shows the current state. It ends with the time and
    /// button state, the member list and the chest icon, in that order.
    /// </summary>
    public void RefreshGuildChestInfo()
    {
        if (m_oShow == null)
            return;

        if (m_Label_TotalWins != null)
        {
            m_Label_TotalWins.text = WL.GameManager.OrganManager.OrganBoxWinNum.ToString();
        }

        byte lv = 0;
        // Chest level is read once here and reused for both the level label and the next-level
        // target below.
        lv = WL.GameManager.OrganManager.GetOrganChestLV();
        if (m_Label_ChestLv != null)
        {
            m_Label_ChestLv.text = string.Format("Lv {0:D}", lv);
        }

        if( m_Label_ChestLv2 != null)
        {
            m_Label_ChestLv2.text = string.Format("/{0:D}", WL.GameManager.OrganManager.MaxBoxLv);
        }

        int current = WL.GameManager.OrganManager.GetOrganChestProgress();
        // The target is the progress needed for the level after the current one. For example, at
        // level 2 it asks for the maximum progress of level 3.
        int totle = WL.GameManager.OrganManager.GetMaxOrganChestProgress( (byte)(1 + lv) );

        if (m_Label_Wins != null)
        {
            m_Label_Wins.text = current.ToString();
        }
        if (m_Label_Wins2 != null)
        {
            m_Label_Wins2.text = string.Format("/{0:D}", totle);
        }

        if (m_Bar_Progress != null)
        {
            // The bar is scaled on x by the progress fraction, and overflow is clamped to full.
            // For example, current 3 of 10 gives x = 0.3, while 12 of 10 gives Vector3.one.
            if (current <= totle)
            {
                m_Bar_Progress.transform.localScale = new Vector3((float)current / (float)totle, 1.0f, 1.0f);
            }
            else
            {
                m_Bar_Progress.transform.localScale = Vector3.one;
            }
        }

        RefreshTime();

        RefreshMemberInfo();

        RefreshChestIcon();
    }

    /// <summary>
    /// Sorts the manager's member data first. It then writes each member's row and repositions the
    /// grid once, after all rows exist.
    /// </summary>
    private void RefreshMemberInfo()
    {
        WL.GameManager.OrganManager.SortMemberDictionary();

        // Members are read from index 1 through Se_MemberNum inclusive, so index 0 of
        // Se_ArmyMemberList is not visited here.
        for (int i = 1; i <= WL.GameManager.OrganManager.Se_MemberNum; i++)
        {
            RefreshOneMemberInfo(i);
        }

        if (m_Grid_Member != null)
            m_Grid_Member.Reposition();
    }

    /// <summary>
    /// Builds or updates the row for the member at idx in Se_ArmyMemberList. An entry with player
    /// ID 0 is skipped. An existing row is taken from m_MemberInfo; otherwise a clone of
    /// m_Template_Member is added to the grid. Only after every field is written is the row
    /// activated and stored under the player ID.
    /// </summary>
    private void RefreshOneMemberInfo( int idx )
    {
        int PlayerID = WL.GameManager.OrganManager.Se_ArmyMemberList[idx].ID;
        if (PlayerID == 0)
            return;

        GameObject tmpInfo = null;
        if (m_MemberInfo.ContainsKey(PlayerID))
        {
            tmpInfo = m_MemberInfo[PlayerID];
        }

        if (tmpInfo == null)
        {
            tmpInfo = NGUITools.AddChild(m_Grid_Member.gameObject, m_Template_Member);
        }

        if (tmpInfo != null)
        {
            int rank = WL.GameManager.OrganManager.GetOrganBoxMemberRank(PlayerID);
            // A rank of zero or less leaves the row without being activated or recorded in
            // m_MemberInfo.
            if (rank <= 0)
                return;

            // A zero-padded rank as the object name keeps name order equal to rank order up to
            // 999. For example, rank 7 becomes "007", which sorts before "012".
            tmpInfo.name = rank.ToString("000");

            Transform tmp_trans = null;
            tmp_trans = tmpInfo.transform.FindChild("Label_Rank");
            if (tmp_trans != null)
            {
                UILabel tmpLabel = tmp_trans.gameObject.GetComponent<UILabel>();
                if (tmpLabel != null)
                {
                    tmpLabel.text = rank.ToString();
                }
            }

            tmp_trans = tmpInfo.transform.FindChild("Label_PlayerName");
            if (tmp_trans != null)
            {
                UILabel tmpLabel = tmp_trans.gameObject.GetComponent<UILabel>();
                if (tmpLabel != null)
                {
                    tmpLabel.text = WL.GameManager.OrganManager.Se_ArmyMemberList[idx].Name;
                }
            }

            tmp_trans = tmpInfo.transform.FindChild("Label_LV");
            if (tmp_trans != null)
            {
                UILabel tmpLabel = tmp_trans.gameObject.GetComponent<UILabel>();
                if (tmpLabel != null)
                {
                    tmpLabel.text = string.Format("Lv{0:D}", WL.GameManager.OrganManager.Se_ArmyMemberList[idx].Lv);
                }
            }

            tmp_trans = tmpInfo.transform.FindChild("Label_Wins");
            if (tmp_trans != null)
            {
                UILabel tmpLabel = tmp_trans.gameObject.GetComponent<UILabel>();
                if (tmpLabel != null)
                {
                    tmpLabel.text = WL.GameManager.OrganManager.GetOrganBoxMemberWin(PlayerID).ToString();
                }
            }

            tmp_trans = tmpInfo.transform.FindChild("Icon_Player");
            if (tmp_trans != null)
            {
                UISprite tmpIcon = tmp_trans.gameObject.GetComponent<UISprite>();
                if (tmpIcon != null)
                {
                    // The player icon comes from a per-player atlas. When no atlas is found, the
                    // icon is hidden instead of showing a wrong sprite.
                    tmpIcon.atlas = Game.Logic.UIHandle.UI_GuildForm.GetMemberCloneAtlas(PlayerID);

                    if (tmpIcon.atlas != null)
                    {
                        tmpIcon.spriteName = "01-1";
                        tmpIcon.MakePixelPerfect();
                    }
                    else
                    {
                        Game.Utility.g_Func.SetGOActive(tmpIcon, false);
                    }
                }
            }

            tmp_trans = tmpInfo.transform.FindChild("Icon_Element");
            if (tmp_trans != null)
            {
                UISprite tmpIcon = tmp_trans.gameObject.GetComponent<UISprite>();
                if (tmpIcon != null)
                {
                    // An element value outside these five cases leaves the sprite name as it was.
                    switch ((Game.Type.E_ElementType)WL.GameManager.OrganManager.Se_ArmyMemberList[idx].Element)
                    {
                        case Game.Type.E_ElementType.None:
                            tmpIcon.spriteName = "Icon_Element_0_1";
                            break;

                        case Game.Type.E_ElementType.Earth:
                            tmpIcon.spriteName = "Icon_Element_1_1";
                            break;

                        case Game.Type.E_ElementType.Water:
                            tmpIcon.spriteName = "Icon_Element_2_1";
                            break;

                        case Game.Type.E_ElementType.Fire:
                            tmpIcon.spriteName = "Icon_Element_3_1";
                            break;

                        case Game.Type.E_ElementType.Wind:
                            tmpIcon.spriteName = "Icon_Element_4_1";
                            break;
                    }

                    tmpIcon.MakePixelPerfect();
                }
            }

            tmp_trans = tmpInfo.transform.FindChild("List_BG");
            if (tmp_trans != null)
            {
                UISprite tmpSprite = tmp_trans.gameObject.GetComponent<UISprite>();
                if (tmpSprite != null)
                {
                    // The local player's row is tinted green: a darker green when they are new or
                    // have no wins, a lighter green otherwise. Other players' rows turn grey only
                    // when new or winless; otherwise they keep their current color.
                    if (PlayerID == WL.InGamePlayer.ID)
                    {
                        if (WL.GameManager.OrganManager.IsNewMemberInOrganBox(PlayerID)
                            || WL.GameManager.OrganManager.GetOrganBoxMemberWin(PlayerID) == 0)
                        {
                            tmpSprite.color = new Color(130 / 255.0f, 180 / 255.0f, 130 / 255.0f);
                        }
                        else
                        {
                            tmpSprite.color = new Color(180 / 255.0f, 1.0f, 180 / 255.0f);
                        }
                    }
                    else
                    {
                        if (WL.GameManager.OrganManager.IsNewMemberInOrganBox(PlayerID)
                            || WL.GameManager.OrganManager.GetOrganBoxMemberWin(PlayerID) == 0)
                        {
                            tmpSprite.color = new Color(200 / 255.0f, 200 / 255.0f, 200 / 255.0f);
                        }
                    }
                }
            }

            Game.Utility.g_Func.SetGOActive(tmpInfo, true);
            m_MemberInfo[PlayerID] = tmpInfo;
        }
    }

    /// <summary>
    /// Sends the chest claim through OrganManager and changes nothing on screen; the panel shows
    /// the result only when it is refreshed again.
    /// </summary>
    void OnClickReceive()
    {
        WL.GameManager.OrganManager.SendGetOrganChest();
    }

    /// <summary>
    /// Splits the cycle into two phases using CurrentDay and CurrentHour. The active phase runs
    /// while CurrentDay is at most 5 and the chest is below MaxBoxLv, and it counts down to day 6.
    /// The ended phase, when the day is past 5 or the chest is at maximum, counts down to day 8.
    /// The button visibility then follows from which label is active.
    /// </summary>
    public void RefreshTime()
    {
        byte chestLv = WL.GameManager.OrganManager.GetOrganChestLV();
        int day = 0;
        int hour = 0;
        if ( m_Label_Times != null )
        {
            if( WL.GameManager.OrganManager.CurrentDay <= 5
                && chestLv < WL.GameManager.OrganManager.MaxBoxLv )
            {
                Game.Utility.g_Func.SetGOActive(m_Label_Times, true);
                // Any hour past zero removes one whole day and shows the hours left in that day.
                // For example, day 3, hour 10 gives 6 - 3 = 3, then 2 days and 14 hours. At day 5,
                // hour 0, it shows 1 day and 0 hours.
                day = 6 - WL.GameManager.OrganManager.CurrentDay;
                if (WL.GameManager.OrganManager.CurrentHour > 0 )
                {
                    day--;
                    hour = 24 - WL.GameManager.OrganManager.CurrentHour;
                }

                // In the last hour, day 5 at hour 23 gives day 0 and hour 1, so a fixed message
                // replaces the countdown.
                if (day == 0 && hour <= 1)
                {
                    m_Label_Times.text = "活动即将结束";
                }
                else
                {
                    m_Label_Times.text = string.Format("活动结算时间：\n{0:D}天{1:D}小时后", day, hour);
                }

                // The title is set only by whichever phase label is active, so it always matches
                // the phase shown.
                if (m_Label_Title != null)
                {
                    m_Label_Title.text = "目前活动成绩";
                }
            }
            else
            {
                // Each label shows in its own phase only (the claim buttons below read the
                // next-time label's state).
                Game.Utility.g_Func.SetGOActive(m_Label_Times, false);
            }
        }

        if ( m_Label_NextTimes != null )
        {
            if( WL.GameManager.OrganManager.CurrentDay > 5
                || chestLv >= WL.GameManager.OrganManager.MaxBoxLv )
            {
                Game.Utility.g_Func.SetGOActive(m_Label_NextTimes, true);
                // Same arithmetic as above, aimed at day 8. For example, day 6, hour 5 gives 8 - 6
                // = 2, then 1 day and 19 hours.
                day = 8 - WL.GameManager.OrganManager.CurrentDay;
                if (WL.GameManager.OrganManager.CurrentHour > 0)
                {
                    day--;
                    hour = 24 - WL.GameManager.OrganManager.CurrentHour;
                }
                m_Label_NextTimes.text = string.Format("下次活动：{0:D}天{1:D}小时后", day, hour);

                if (m_Label_Title != null)
                {
                    m_Label_Title.text = "上次活动成绩";
                }
            }
            else
            {
                Game.Utility.g_Func.SetGOActive(m_Label_NextTimes, false);
            }
        }

        // Claimable only in the ended phase, when GetBoxTimes is still 0, the local player has at
        // least one win, and the player is not a new member.
        if (m_Btn_Receive != null)
        {            
            Game.Utility.g_Func.SetGOActive(m_Btn_Receive, 
                m_Label_NextTimes.gameObject.activeSelf
                && WL.GameManager.OrganManager.GetBoxTimes == 0
                && WL.GameManager.OrganManager.GetOrganBoxMemberWin(WL.InGamePlayer.ID) > 0
                && (!WL.GameManager.OrganManager.IsNewMemberInOrganBox( WL.InGamePlayer.ID)));
        }

        // This reads m_Btn_Receive's state, so m_Btn_Receive must be set first. The grey button
        // appears in the ended phase whenever the real claim button is hidden.
        if( m_Btn_Receive_Grey != null )
        {
            Game.Utility.g_Func.SetGOActive(m_Btn_Receive_Grey, 
                !m_Btn_Receive.gameObject.activeSelf && m_Label_NextTimes.gameObject.activeSelf);
        }

        // Shown when neither receive button is visible and the player is not new, which in
        // practice means the active phase.
        if (m_Btn_JoinBattle != null)
        {
            Game.Utility.g_Func.SetGOActive(m_Btn_JoinBattle, 
                !m_Btn_Receive.gameObject.activeSelf 
                && !m_Btn_Receive_Grey.gameObject.activeSelf
                && (!WL.GameManager.OrganManager.IsNewMemberInOrganBox(WL.InGamePlayer.ID)));
        }

        // The complement of the battle button for new members: shown when neither receive button
        // is visible and the player is new.
        if (m_Panel_NemMemberLabel != null)
        {
            Game.Utility.g_Func.SetGOActive(m_Panel_NemMemberLabel,
                !m_Btn_Receive.gameObject.activeSelf
                && !m_Btn_Receive_Grey.gameObject.activeSelf
                && (WL.GameManager.OrganManager.IsNewMemberInOrganBox(WL.InGamePlayer.ID)));
        }
    }

    /// <summary>
    /// Chooses among three sprite forms. "Lv{level}-2" is used once a box has been taken
    /// (GetBoxTimes &gt; 0); for example, level 3 gives "Lv3-2". "Lv0" is used while total wins are
    /// below the accumulated threshold for level 1. Otherwise "Lv{level}-1" is used. The checks run
    /// in that order, so a taken box wins over the threshold check.
    /// </summary>
    public void RefreshChestIcon()
    {
        if (m_Icon_Chest == null)
            return;

        byte chestLv = WL.GameManager.OrganManager.GetOrganChestLV();

        if (WL.GameManager.OrganManager.GetBoxTimes > 0)
        {
            m_Icon_Chest.spriteName = string.Format("Lv{0}-2", chestLv);
            m_Icon_Chest.MakePixelPerfect();
            return;
        }

        if(WL.GameManager.OrganManager.OrganBoxWinNum < WL.GameManager.OrganManager.GetAccumMaxOrganChestProgress(1))
        {
            m_Icon_Chest.spriteName = "Lv0";
            m_Icon_Chest.MakePixelPerfect();
            return;
        }
         
        m_Icon_Chest.spriteName = string.Format("Lv{0}-1", chestLv);
        m_Icon_Chest.MakePixelPerfect();
    }

    /// <summary>
    /// Plays the reward effect for one item, and only while the form is shown and active. An item
    /// whose data has ID 0 is skipped. The item's BoySGID names the icon sprite.
    /// </summary>
    public void PumpOneItem(ushort wItemID)
    {
        if (m_oShow == null)
        { return; }

        if (!m_oShow.activeSelf)
        { return; }

        if (m_PumpItemTemplate == null)
        { return; }

        Game.Data.COneItemData tmpOneItemData = Game.Data.DataMgrs.ItemData.GetOneItem(wItemID);
        if (tmpOneItemData.ID == 0)
        { return; }

        ushort iconItemID = tmpOneItemData.BoySGID;
        // The clone goes under the template's own parent, so it starts from the template's
        // position and settings.
        GameObject pumpItem = NGUITools.AddChild(m_PumpItemTemplate.transform.parent.gameObject, m_PumpItemTemplate);
        if (pumpItem == null)
        { return; }

        Game.Utility.g_Func.SetGOActive(pumpItem, true);
        UISprite icon = pumpItem.GetComponent<UISprite>();

        if (icon != null)
        {
            // When the current atlas has no sprite named by the icon ID, the atlas is switched to
            // the one AtlasManager returns for that item before the name is set.
            if (icon.atlas.GetSprite(iconItemID.ToString()) == null)
            {
                icon.atlas = WL.GameManager.AtlasManager.GetAtlas_Item(icon, iconItemID, null);
            }

            icon.spriteName = iconItemID.ToString();
            icon.MakePixelPerfect();
        }

        COnePumpItem tmpPump = pumpItem.GetComponent<COnePumpItem>();

        if (tmpPump != null)
        {
            // The pump component on the clone plays the effect; the clone is not removed here.
            tmpPump.dopump();
        }
    }

    /// <summary>
    /// Closes the guild form and this chest form through UIHandle, then toggles the PK form open.
    /// </summary>
    void OnClickJoinBattle()
    {
        Game.Logic.UIHandle.UI_GuildForm.Disappear();
        Game.Logic.UIHandle.UI_GuildChest.Disappear();
        Game.Logic.UIHandle.UI_PkForm.TriggerAppear();
    }

    /// <summary>
    /// Restarts the one-shot light from its first frame and shows it; Update hides it again when it
    /// ends.
    /// </summary>
    public void ShowChestLight()
    {
        if (m_LightAni == null)
            return;

        m_LightAni.ResetToBeginning();
        Game.Utility.g_Func.SetGOActive(m_LightAni, true);
    }
}
