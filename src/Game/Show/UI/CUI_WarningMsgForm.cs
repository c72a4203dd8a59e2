/*
 * A modal warning box with up to two buttons, each tied to an optional callback. showMsg stores
 * the text and callbacks, then shows the form. When the form becomes visible, OnShowStateChange
 * applies the text once and resizes the background and buttons to fit. Pressing a button hides the
 * form, clearing the callbacks, and then runs the chosen callback.
 */
using System;
using Game.Type;
using Game.Utility;
using UnityEngine;

namespace Game.Show.UI
{
    public class CUI_WarningMsgForm : CBaseForm
    {
        private UISprite FBackground;

        private UILabel FMsgLab;

        private UIButton FBtnConfirm;

        private UIButton FBtnCancel;

        private UISprite FConfirmPic;

        private UISprite FCancelPic;

        private Action FOKDo;

        private Action FCancelDo;

        private int FBtnNum;

        /// <summary>
        /// Border sizes of the background sprite; they pad the background around the message and
        /// stay zero if the sprite has no border.
        /// </summary>
        private RBorder FBgPicClip = RBorder.zero;

        private string FLastMsg = string.Empty;

        /// <summary>
        /// Minimum background size; replaced by the prefab's background size in OnCreateDo.
        /// </summary>
        private Vector2 FDefaultMinSize = new Vector2(300f, 160f);

        public override string MyObjName
        {
            get
            {
                return "Form_WarningMsg";
            }
        }

        public override void OnCreateDo()
        {
            if (!m_oShow)
            {
                return;
            }
            // Panel depth 21001 draws the box above panels with a lower depth.
            mbShowOnTopOnTouch = false;
            UIPanel tPanel = m_oShow.GetComponent<UIPanel>();
            if (tPanel != null)
            {
                tPanel.depth = 21001;
            }
            FBackground = g_Func.GetChildComponent<UISprite>(m_oShow, "Background");
            if (!FBackground)
            {
                return;
            }
            FDefaultMinSize = new Vector2(FBackground.width, FBackground.height);
            UISpriteData cSpriteData = FBackground.GetAtlasSprite();
            if (cSpriteData != null && cSpriteData.hasBorder)
            {
                FBgPicClip = new RBorder(cSpriteData.borderTop, cSpriteData.borderBottom, cSpriteData.borderLeft, cSpriteData.borderRight);
            }
            FMsgLab = g_Func.GetChildComponent<UILabel>(m_oShow, "Lab_Msg");
            FBtnConfirm = g_Func.UIBtnAddClickMethod(m_oShow, "Btn_Confirm", this, "DoClickConfirm", true, false);
            FConfirmPic = g_Func.GetChildComponent<UISprite>(m_oShow, "Btn_Confirm");
            FBtnCancel = g_Func.UIBtnAddClickMethod(m_oShow, "Btn_Cancel", this, "DoClickCancel", true, false);
            FCancelPic = g_Func.GetChildComponent<UISprite>(m_oShow, "Btn_Cancel");
        }

        public override void OnShowStateChange()
        {
            if (!base.Visible)
            {
                return;
            }
            // FLastMsg is cleared after use, so later visibility changes do not rebuild the layout
            // until showMsg sets new text.
            if (string.IsNullOrEmpty(FLastMsg))
            {
                return;
            }
            if (!FMsgLab)
            {
                return;
            }
            rMsgExtraOut outOperate = default(rMsgExtraOut);
            FMsgLab.text = gGameRuleFunc.GetTransSymbolMsg(FLastMsg, out outOperate);
            AdjBGPic();
            AdjBtnPos();
            FLastMsg = string.Empty;
        }

        private void AdjBGPic()
        {
            if (!FBackground)
            {
                return;
            }
            // Width is label width plus half the border width, but never below the default. For a
            // 350-wide label and a 40 border that gives 370; for a 200-wide label it stays at 300.
            FBackground.width = Mathf.Max((int)FDefaultMinSize.x, FMsgLab.width + Mathf.RoundToInt((float)(FBgPicClip.borderWidth / 2)));
            // Height adds the label height, the vertical offset from the background to the label,
            // and the border height. For example 100 + 30 + 20 = 150 is raised to the default 160.
            FBackground.height = Mathf.Max((int)FDefaultMinSize.y, FMsgLab.height + Mathf.RoundToInt(FBackground.transform.localPosition.y - FMsgLab.transform.localPosition.y) + FBgPicClip.borderHeight);
        }

        private void AdjBtnPos()
        {
            if (FBtnNum <= 0)
            {
                return;
            }
            // With two buttons the gap is a third of the confirm width. For width 120, the gap is
            // 40 and the half gap 20, so confirm spans -140..-20 and cancel spans 20..140 around
            // their anchor.
            if (FBtnNum == 2)
            {
                int iGap = Mathf.RoundToInt((float)(FConfirmPic.width / 3));
                int iHalfGap = Mathf.RoundToInt((float)(iGap / 2));
                if ((bool)FConfirmPic)
                {
                    FConfirmPic.leftAnchor.absolute = -FConfirmPic.width - iHalfGap;
                    FConfirmPic.rightAnchor.absolute = -iHalfGap;
                }
                if ((bool)FCancelPic)
                {
                    FCancelPic.leftAnchor.absolute = iHalfGap;
                    FCancelPic.rightAnchor.absolute = FCancelPic.width + iHalfGap;
                }
            }
            else
            {
                // With one button both are centred on the same spot (e.g. -60..60); the one
                // without a callback is deactivated below.
                if ((bool)FConfirmPic)
                {
                    FConfirmPic.leftAnchor.absolute = -(FConfirmPic.width / 2);
                    FConfirmPic.rightAnchor.absolute = FConfirmPic.width / 2;
                }
                if ((bool)FCancelPic)
                {
                    FCancelPic.leftAnchor.absolute = -(FCancelPic.width / 2);
                    FCancelPic.rightAnchor.absolute = FCancelPic.width / 2;
                }
            }
            g_Func.SetGOActive(FBtnConfirm, FOKDo != null);
            g_Func.SetGOActive(FBtnCancel, FCancelDo != null);
        }

        public override void Disappear()
        {
            // Clears the callbacks and button count so a later showMsg starts fresh.
            FOKDo = null;
            FCancelDo = null;
            FBtnNum = 0;
            base.Disappear();
        }

        private void DoClickConfirm()
        {
            // The callback is taken before Disappear clears it. It runs after the form is hidden,
            // so it can open a new message without that message being cleared.
            Action actConfirm = FOKDo;
            Disappear();
            if (actConfirm != null)
            {
                actConfirm();
            }
        }

        private void DoClickCancel()
        {
            Action actCancel = FCancelDo;
            Disappear();
            if (actCancel != null)
            {
                actCancel();
            }
        }

        public void showMsg(Action actConfirm, Action actCancel, string strMsg)
        {
            // The button count (0 to 2) is the number of non-null callbacks; AdjBtnPos uses it to
            // pick the layout.
            FBtnNum = 0;
            FLastMsg = strMsg;
            FOKDo = actConfirm;
            FCancelDo = actCancel;
            if (FOKDo != null)
            {
                FBtnNum++;
            }
            if (FCancelDo != null)
            {
                FBtnNum++;
            }
            Appear();
        }
    }
}
