/*
 * The bottom bar of the fight screen. When the form is created it finds its buttons in the child
 * hierarchy and wires each one to open another form. It also runs a sliding panel, and the panel's
 * TweenPosition decides whether the up button or the down button shows. While the form is visible,
 * the hotkey form is reparented under the sliding panel and receives the panel's Y every frame;
 * when hidden, the hotkey form goes back to its default parent. m_bIsUP keeps the slid-up state
 * across a hide: OnShowStateChange records it and OnCreateDo replays the tween.
 */
namespace Game.Logic
{
    using Game.Data;
    using UnityEngine;

    public class CFightBottomUI : CBaseForm
    {
        /// <summary>
        /// Its alpha is what shows or hides the bar, and Depth reads from it.
        /// </summary>
        private UIPanel m_Panel_Main;

        private GameObject m_Panel_Shift;        //挪动区
        private TweenPosition m_Tween_Shift;
        private UIButton m_Btn_UP;
        private UIButton m_Btn_Down;

        private GameObject m_Panel_MainFormBtn;     //战斗UI底下区

        private UIButton m_Btn_System;
        private UIButton m_Btn_Team;
        private UIButton m_Btn_Compound;
        private UIButton m_Btn_Skill;
        private UIButton m_Btn_Item;
        private UIButton m_Btn_Chat;
        /// <summary>
        /// Written only when the form is hidden, and true only if the shift tween sat exactly at
        /// factor 1; OnCreateDo reads it to replay the tween.
        /// </summary>
        private bool m_bIsUP;       //是否在上移状态
        /// <summary>
        /// Kept by SetShow so that OnCreateDo applies the same alpha if the panel is found after
        /// SetShow has already run.
        /// </summary>
        private bool m_bIsShow;

        /// <summary>
        /// Reports 0 until OnCreateDo has found the main panel.
        /// </summary>
        public int Depth
        {
            get
            {
                if (m_Panel_Main != null)
                {
                    return m_Panel_Main.depth;
                }
                return 0;
            }
        }

        /// <summary>
        /// The sliding panel's local Y, truncated toward zero (37.8 gives 37), or 0 before the
        /// panel is found; it offsets the buttons and the hotkey form.
        /// </summary>
        public int iPanel_Shift
        {
            get
            {
                if (m_Panel_Shift != null)
                {
                    return (int)(m_Panel_Shift.transform.localPosition.y);
                }

                return 0;
            }
        }

        public override string MyObjName
        {
            get { return "MainFight"; }
        }

        public override void OnCreateDo()
        {
            if (FShowObj == null) { return; }

            Transform tempTrans;
            // 1.7777778 equals 16/9 divided by the screen's aspect ratio: 1920x1080 gives 1.0 and
            // 1024x768 gives about 1.333. The Y position therefore stretches on narrower screens
            // and shrinks on wider ones.
            float fRateRev = 1.7777778f / ((float)UnityEngine.Screen.width / UnityEngine.Screen.height);
            FShowObj.transform.localPosition = new Vector3(FShowObj.transform.localPosition.x, FShowObj.transform.localPosition.y * fRateRev, FShowObj.transform.localPosition.z);
            m_Panel_Main = FShowObj.GetComponent<UIPanel>();
            if (m_Panel_Main != null)
            {
                // Applies a visibility that SetShow may have stored before the panel existed.
                m_Panel_Main.alpha = m_bIsShow ? 1 : 0;
            }
            tempTrans = FShowObj.transform.FindChild("Btn_up");
            if (tempTrans != null)
            {
                m_Btn_UP = tempTrans.gameObject.GetComponent<UIButton>();
                // Clicking up hides that button at once; otherwise both buttons are re-synced by
                // CheckUPDownBtnShow when the shift tween finishes.
                EventDelegate.Add(m_Btn_UP.onClick, HideUPBtn);
            }

            tempTrans = FShowObj.transform.FindChild("Panel_Shift");
            if (tempTrans != null)
            {
                m_Panel_Shift = tempTrans.gameObject;
                tempTrans = m_Panel_Shift.transform.FindChild("Btn_Down");
                if (tempTrans != null)
                {
                    m_Btn_Down = tempTrans.gameObject.GetComponent<UIButton>();
                }
                m_Tween_Shift = m_Panel_Shift.GetComponent<TweenPosition>();
                if (m_Tween_Shift != null)
                {
                    // Every tween finish, in either direction, re-syncs the up and down buttons to
                    // the end position.
                    EventDelegate.Add(m_Tween_Shift.onFinished, CheckUPDownBtnShow);
                }

                tempTrans = m_Panel_Shift.transform.FindChild("MainForm");
                if (tempTrans != null)
                {
                    m_Panel_MainFormBtn = tempTrans.gameObject;

                    tempTrans = m_Panel_MainFormBtn.transform.FindChild("Btn_System");
                    if (tempTrans != null)
                    {
                        m_Btn_System = tempTrans.gameObject.GetComponent<UIButton>();
                        if (m_Btn_System != null)
                        {
                            EventDelegate.Add(m_Btn_System.onClick, UIHandle.UI_SystemForm.TriggerAppear);
                        }
                    }

                    tempTrans = m_Panel_MainFormBtn.transform.FindChild("Btn_Team");
                    if (tempTrans != null)
                    {
                        m_Btn_Team = tempTrans.gameObject.GetComponent<UIButton>();
                        if (m_Btn_Team != null)
                        {
                            EventDelegate.Add(m_Btn_Team.onClick, UIHandle.UI_GroupForm.TriggerAppear);
                        }
                    }

                    tempTrans = m_Panel_MainFormBtn.transform.FindChild("Btn_compound");
                    if (tempTrans != null)
                    {
                        m_Btn_Compound = tempTrans.gameObject.GetComponent<UIButton>();
                        if (m_Btn_Compound != null)
                        {
                            EventDelegate.Add(m_Btn_Compound.onClick, UIHandle.UI_ComPoundForm.TriggerAppear);
                        }
                    }

                    tempTrans = m_Panel_MainFormBtn.transform.FindChild("Btn_skill");
                    if (tempTrans != null)
                    {
                        m_Btn_Skill = tempTrans.gameObject.GetComponent<UIButton>();
                        if (m_Btn_Skill != null)
                        {
                            EventDelegate.Add(m_Btn_Skill.onClick, UIHandle.UI_SkillForm.TriggerAppear);
                        }
                    }

                    tempTrans = m_Panel_MainFormBtn.transform.FindChild("Btn_item");
                    if (tempTrans != null)
                    {
                        m_Btn_Item = tempTrans.gameObject.GetComponent<UIButton>();
                        if (m_Btn_Item != null)
                        {
                            EventDelegate.Add(m_Btn_Item.onClick, UIHandle.UI_ItemForm.TriggerAppear);
                        }
                    }

                    tempTrans = m_Panel_MainFormBtn.transform.FindChild("Btn_chat");
                    if (tempTrans != null)
                    {
                        m_Btn_Chat = tempTrans.gameObject.GetComponent<UIButton>();
                        if (m_Btn_Chat != null)
                        {
                            // Unlike the other buttons, chat calls SwitchActiveFalse on the chat
                            // message form rather than TriggerAppear.
                            EventDelegate.Add(m_Btn_Chat.onClick, UIHandle.UI_NewChatMsgForm.SwitchActiveFalse);
                        }
                    }
                }
            }

            // Syncs the buttons to the tween's current factor before any replay.
            CheckUPDownBtnShow();
            // Reparents the hotkey form so that it moves with the sliding panel.
            UIHandle.UI_HotKeyForm.ChangeToFightBottomUI(m_Panel_Shift.transform);

            // Restores the slid-up state captured the last time the form was hidden.
            if (m_bIsUP)
            {
                m_Tween_Shift.PlayForward();
            }

            #region 初始化快捷栏位置
            // When the main form is available, each fight button copies the world position of its
            // matching shortcut slot, so the two bars line up.
            if (!!UIHandle.MainForm)
            {
                m_Btn_System.transform.position = UIHandle.MainForm.tfSystem.position;
                m_Btn_Team.transform.position = UIHandle.MainForm.tfTeam.position;
                m_Btn_Compound.transform.position = UIHandle.MainForm.tfCompound.position;
                m_Btn_Skill.transform.position = UIHandle.MainForm.tfSkill.position;
                m_Btn_Item.transform.position = UIHandle.MainForm.tfItem.position;
                m_Btn_Chat.transform.position = UIHandle.MainForm.tfChat.position;

                // After the world positions are copied, each local Y is raised by the panel shift
                // (local Y -300 with shift 120 becomes -180); the two-argument Vector3 sets z to
                // 0.
                Vector3 pos = m_Btn_System.transform.localPosition;
                m_Btn_System.transform.localPosition = new Vector3(pos.x, pos.y + iPanel_Shift);

                pos = m_Btn_Team.transform.localPosition;
                m_Btn_Team.transform.localPosition = new Vector3(pos.x, pos.y + iPanel_Shift);

                pos = m_Btn_Compound.transform.localPosition;
                m_Btn_Compound.transform.localPosition = new Vector3(pos.x, pos.y + iPanel_Shift);

                pos = m_Btn_Skill.transform.localPosition;
                m_Btn_Skill.transform.localPosition = new Vector3(pos.x, pos.y + iPanel_Shift);

                pos = m_Btn_Item.transform.localPosition;
                m_Btn_Item.transform.localPosition = new Vector3(pos.x, pos.y + iPanel_Shift);

                pos = m_Btn_Chat.transform.localPosition;
                m_Btn_Chat.transform.localPosition = new Vector3(pos.x, pos.y + iPanel_Shift);
            }
            #endregion
        }

        /// <summary>
        /// On show, the hotkey form moves under the panel. On hide, it returns to its default
        /// parent and the tween state is recorded, where a tween caught mid-way counts as down.
        /// </summary>
        public override void OnShowStateChange()
        {
            if (UIHandle.UI_HotKeyForm != null)
            {
                if (Visible && m_Panel_Shift != null)
                {
                    UIHandle.UI_HotKeyForm.ChangeToFightBottomUI(m_Panel_Shift.transform);
                }

                if (!Visible)
                {
                    UIHandle.UI_HotKeyForm.ReturnToDefaultParent();
                    if (m_Tween_Shift != null)
                    {
                        m_bIsUP = m_Tween_Shift.tweenFactor == 1;
                    }
                }
            }
        }

        /// <summary>
        /// Up shows only at factor 0 and down only at factor 1, so in the middle of a tween both
        /// are hidden. Without a tween the buttons are left untouched.
        /// </summary>
        private void CheckUPDownBtnShow()
        {
            if (m_Tween_Shift == null) { return; }
            if (m_Btn_UP != null)
            {
                m_Btn_UP.gameObject.SetActive(m_Tween_Shift.tweenFactor == 0);
            }
            if (m_Btn_Down != null)
            {
                m_Btn_Down.gameObject.SetActive(m_Tween_Shift.tweenFactor == 1);
            }
        }

        private void HideUPBtn()
        {
            if (m_Btn_UP != null)
            {
                m_Btn_UP.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Fades through alpha instead of deactivating, so Update and the hotkey repositioning keep
        /// running; the flag is stored for OnCreateDo.
        /// </summary>
        public void SetShow(bool bShow)
        {
            m_bIsShow = bShow;
            if (m_Panel_Main != null)
            {
                m_Panel_Main.alpha = bShow ? 1 : 0;
            }
        }

        /// <summary>
        /// Skipped entirely during BOSS-style wars; otherwise, while visible, it pushes the panel's
        /// integer Y to the hotkey form every frame.
        /// </summary>
        void Update()
        {
            if (WL.InGamePlayer != null && WL.InGamePlayer.War_Style == Game.Type.E_WarType.BOSS)
            {
                return;
            }

            if (FShowObj == null) { return; }
            if (Visible)
            {
                UIHandle.UI_HotKeyForm.UpdatPos(iPanel_Shift);
            }
        }
    }
}
