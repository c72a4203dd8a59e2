/*
 * Shows a dismissible message form whose text is set from outside through mMsg before it becomes
 * visible. Each time it appears, the text is copied into the label and the label height is sized
 * by line count. Its one button clears the text and the mbShowMSMsg flag, closes the form, and
 * asks the login UI to return to the start screen when both the game manager and the login UI
 * exist.
 */
using System;
using Game.Logic;

public class CUI_MaintainForm : CBaseForm
{
    private UIButton m_Btn_Sliced;
    private UILabel m_Label_Msg;

    private bool m_bShowMSMsg;

    private string C_Btn_Sliced = "Btn_Sliced";
    private string C_Label_Msg = "Label_Msg";

    private string m_Msg = string.Empty;

    public override string MyObjName
    {
        get { return "Form_maintain"; }
    }

    public string mMsg
    {
        get { return m_Msg; }
        set { m_Msg = value;}
    }

    public bool mbShowMSMsg
    {
        get { return m_bShowMSMsg; }
        set { m_bShowMSMsg=value; }
    }

	public CUI_MaintainForm()
	{
	}

    public override void OnCreateDo()
    {
        if (null == FShowObj)
        {
            return;
        }
        // The click handler is found by the method name "DoConfirm", so renaming that method
        // breaks the button.
        m_Btn_Sliced = Game.Utility.g_Func.UIBtnAddClickMethod(FShowObj, C_Btn_Sliced, this, "DoConfirm", true, false);

        m_Label_Msg = Game.Utility.g_Func.GetChildComponent<UILabel>(FShowObj, C_Label_Msg);
        Game.Utility.g_Func.SetLabelShow(m_Label_Msg, string.Empty);
    }
    public override void OnShowStateChange()
    {
        if (null == FShowObj)
        {
            return;
        }

        if (Visible)
        {
            this.OnAppearDo();
        }
        else
        {
            ;
        }
    }

    private void OnAppearDo()
    {
        SetMsgShow();
    }

    ///UI的操作
    private void DoDisappear()
    {
        // Cleared so a later appearance does not show stale text.
        m_Msg = string.Empty;
        Disappear();
    }

    private void DoConfirm()
    {
        mbShowMSMsg = false;
        DoDisappear();
        if ((null == WL.GameManager) || null == WL.GameManager.UILogin)
        {
            return;
        }
        WL.GameManager.UILogin.DoReturnToStartUI();
    }

    public bool GetVisible()
    {
        return Visible;
    }

    private void SetMsgShow()
    {
        if (null != m_Label_Msg)
        {
            int iLabHeight = 0;
            UIWidget cWidget = Game.Utility.g_Func.GetComponent<UIWidget>(m_Label_Msg.gameObject);
            // Split always returns at least one element, so the height is at least 20. For
            // example, "a\nb\nc" gives three lines and a height of 60.
            string[] msgs = m_Msg.Split('\n');
            iLabHeight += msgs.Length;
            if (0 < iLabHeight && null != cWidget)
            {
                cWidget.height = iLabHeight * 20;
            }
            Game.Utility.g_Func.SetLabelShow(m_Label_Msg, m_Msg);
        }
    }
}
