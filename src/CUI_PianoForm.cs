/*
 * Shows a seven-key keyboard whose buttons, bound once at creation by LinkAllObjs, each play a
 * local sound and report their key number through SedMessage. Keys are numbered 1 to 7 in do-to-ci
 * order, and PlayPianoSound picks the sound by that number. Closing replays the current map's
 * scene music before the base hide runs.
 */
using UnityEngine;

public class CUI_PianoForm : CBaseForm
{
    #region
    //主要控件
    private GameObject Form_Piano;
    /// <summary>
    /// Holds the keyboard; every button is looked up under its Bg_WholeKeyBoard child.
    /// </summary>
    private GameObject Go_Active;

    private UIButton Btn_Close;//关闭按钮
    private UIButton Btn_do;
    private UIButton Btn_re;
    private UIButton Btn_mi;
    private UIButton Btn_fa;
    private UIButton Btn_sol;
    private UIButton Btn_la;
    private UIButton Btn_ci;

    public override string MyObjName
    {
        get
        {
            return "Form_Piano";
        }
    }
    #endregion

    public override void OnCreateDo()
    {
        LinkAllObjs();
    }


    /// <summary>
    /// Nothing to refresh on show or hide; all state is bound once in OnCreateDo.
    /// </summary>
    public override void OnShowStateChange()
    {
    }

    /// <summary>
    /// Skips everything when m_oShow is null; otherwise it restores the scene music first and then
    /// hides.
    /// </summary>
    public override void Disappear()
    {
        if (null == m_oShow)
        {
            return;
        }
        // replay scene bgm
        Game.Logic.NowScene.CurrMap.PlaySceneBGM();
        base.Disappear();

    }

    /// <summary>
    /// Binds nothing without the form object or Go_SetActive; each missing button or UIButton
    /// component is skipped on its own, leaving its field null.
    /// </summary>
    private void LinkAllObjs()
    {
        if (!FShowObj) { return; }
        Form_Piano = FShowObj;
        Transform t = Form_Piano.transform.Find("Go_SetActive");
        if (t != null)
        {
            Go_Active = t.gameObject;

            //btn
            t = Go_Active.transform.Find("Bg_WholeKeyBoard/Btn_Close");
            if (t != null)
            {
                Btn_Close = t.GetComponent<UIButton>();
                if (Btn_Close != null)
                {
                    // Each key button gets one handler naming a Play_ method, and the close button
                    // reuses the Disappear override.
                    Btn_Close.onClick.Add(new EventDelegate(this, "Disappear"));
                }
            }

            t = Go_Active.transform.Find("Bg_WholeKeyBoard/Btn_do");
            if (t != null)
            {
                Btn_do = t.GetComponent<UIButton>();
                if (Btn_do != null)
                {
                    Btn_do.onClick.Add(new EventDelegate(this, "Play_do"));
                }
            }

            t = Go_Active.transform.Find("Bg_WholeKeyBoard/Btn_re");
            if (t != null)
            {
                Btn_re = t.GetComponent<UIButton>();
                if (Btn_re != null)
                {
                    Btn_re.onClick.Add(new EventDelegate(this, "Play_re"));
                }
            }

            t = Go_Active.transform.Find("Bg_WholeKeyBoard/Btn_mi");
            if (t != null)
            {
                Btn_mi = t.GetComponent<UIButton>();
                if (Btn_mi != null)
                {
                    Btn_mi.onClick.Add(new EventDelegate(this, "Play_mi"));
                }
            }

            t = Go_Active.transform.Find("Bg_WholeKeyBoard/Btn_fa");
            if (t != null)
            {
                Btn_fa = t.GetComponent<UIButton>();
                if (Btn_fa != null)
                {
                    Btn_fa.onClick.Add(new EventDelegate(this, "Play_fa"));
                }
            }

            t = Go_Active.transform.Find("Bg_WholeKeyBoard/Btn_sol");
            if (t != null)
            {
                Btn_sol = t.GetComponent<UIButton>();
                if (Btn_sol != null)
                {
                    Btn_sol.onClick.Add(new EventDelegate(this, "Play_sol"));
                }
            }
            t = Go_Active.transform.Find("Bg_WholeKeyBoard/Btn_la");
            if (t != null)
            {
                Btn_la = t.GetComponent<UIButton>();
                if (Btn_la != null)
                {
                    Btn_la.onClick.Add(new EventDelegate(this, "Play_la"));
                }
            }
            t = Go_Active.transform.Find("Bg_WholeKeyBoard/Btn_ci");
            if (t != null)
            {
                Btn_ci = t.GetComponent<UIButton>();
                if (Btn_ci != null)
                {
                    Btn_ci.onClick.Add(new EventDelegate(this, "Play_ci"));
                }
            }
        }
    }

    /// <summary>
    /// 播放琴键音效
    /// </summary>
    public void PlayPianoSound(byte byKey)
    {
        // Key numbers 1 to 7 each select one sound; any other value plays nothing.
        switch (byKey)
        {
            case 1:
                WL.PlaySEB("WAV9904");
                break;
            case 2:
                WL.PlaySEB("WAV9905");
                break;
            case 3:
                WL.PlaySEB("WAV9906");
                break;
            case 4:
                WL.PlaySEB("WAV9907");
                break;
            case 5:
                WL.PlaySEB("WAV9908");
                break;
            case 6:
                WL.PlaySEB("WAV9909");
                break;
            case 7:
                WL.PlaySEB("WAV9910");
                break;
        }
    }

    /// <summary>
    /// Each Play_ method only fixes the key number it passes to Play_Key.
    /// </summary>
    private void Play_do()
    {
        Play_Key(1);
    }

    private void Play_re()
    {
        Play_Key(2);
    }

    private void Play_mi()
    {
        Play_Key(3);
    }

    private void Play_fa()
    {
        Play_Key(4);
    }

    private void Play_sol()
    {
        Play_Key(5);
    }

    private void Play_la()
    {
        Play_Key(6);
    }

    private void Play_ci()
    {
        Play_Key(7);
    }

    /// <summary>
    /// Plays the note locally first, then sends the key number as one ByteToChar character with
    /// codes 62 and 57.
    /// </summary>
    private void Play_Key(byte bykey)
    {
        PlayPianoSound(bykey);
        WL.GameManager.FConnect.SedMessage(62, 57, Game.Connect.CBaseConnect.ByteToChar(bykey));
    }
}
