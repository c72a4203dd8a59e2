/*
 * Queues short text messages and shows them one at a time as green labels that drift upward and
 * fade over the screen. AddMsg appends to a list. Once a default font exists, Update takes the
 * head of that list every 0.4 seconds and hands it to CreateOneFlyMsg. That method lazily builds
 * one shared panel under WL.FormRoot and adds a label with position and alpha tweens. The alpha
 * tween's finish callback destroys the label. Logout reset empties the queue but leaves labels
 * already on screen to finish.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 在螢幕上顯示飄浮文字類
/// </summary>
public class CFlyMsgManager : CBaseManage
{
    private const float C_MsgShowCD = 0.4f;
    private const int C_DefaultMsgDepth = 31000; //大於LevelUp特效

    private float m_fWaitCDTime = 0f;           // 等待CD時間
    private List<string> m_MsgList = new List<string>();
    private UIPanel m_MainPanel = null;

    void Start()
    {

    }

    void Update()
    {
        if (m_MsgList.Count == 0)
            return;

        if (WL.GameManager.DefaultFont == null) 
            return;

        // The timer runs only while messages are waiting, and it restarts at zero after each one,
        // so three messages queued at once appear at about 0.4, 0.8 and 1.2 seconds.
        m_fWaitCDTime += Time.deltaTime;
        if (m_fWaitCDTime >= C_MsgShowCD)
        {
            //創一個飄浮文字
            CreateOneFlyMsg(m_MsgList[0]);
            m_MsgList.RemoveAt(0);
            m_fWaitCDTime = 0f;
        }
    }

    /// <summary>
    /// 加入飄浮訊息
    /// </summary>
    /// <param name="strMsg"></param>
    public void AddMsg(string strMsg)
    {
        if (string.IsNullOrEmpty(strMsg))
            return;
        m_MsgList.Add(strMsg);
    }

    /// <summary>
    /// 登出時把SL的清掉
    /// </summary>
    public void OnLogoutClear()
    {
        m_MsgList.Clear();
    }

    /// <summary>
    /// WL.ResetGameOnLogout處呼叫，不需要直接用
    /// </summary>
    public override void ResetOnLogout()
    {
        OnLogoutClear();
    }

    /// <summary>
    /// 建立飄浮的文字
    /// </summary>
    /// <param name="strMsg"></param>
    private void CreateOneFlyMsg(string strMsg)
    {
        if (WL.GameManager.DefaultFont == null) 
            return;

        if (WL.FormRoot == null)
            return;       

        // The panel is created once and then reused, so every label shares the same depth above
        // other UI.
        if (m_MainPanel == null)
        {
            m_MainPanel = NGUITools.AddChild<UIPanel>(WL.FormRoot);
            m_MainPanel.depth = C_DefaultMsgDepth;
            m_MainPanel.name = "FlyMsgPanel";
        }

        UILabel nowShow = NGUITools.AddChild<UILabel>(m_MainPanel.gameObject);
        nowShow.trueTypeFont = WL.GameManager.DefaultFont;
        nowShow.fontSize = 25;
        nowShow.effectStyle = UILabel.Effect.Outline;
        nowShow.overflowMethod = UILabel.Overflow.ResizeFreely;
        // The [00FF00] prefix is an NGUI colour tag that makes the text green.
        nowShow.text = "[00FF00]"+strMsg;
        nowShow.pivot = UIWidget.Pivot.Top;
        nowShow.overflowWidth = 600;
        nowShow.MakePixelPerfect(); //為了調整一下版面配置
        TweenPosition oPos = nowShow.gameObject.AddComponent<TweenPosition>();
        oPos.from = Vector3.zero;
        oPos.to = new Vector3(0, 300, 0);
        oPos.animationCurve = new AnimationCurve(
            new Keyframe(0, 0, 0, 1),
            new Keyframe(0.8f, 0.5f, 0, 1),
            new Keyframe(1, 1, 1, 0)
            );
        oPos.duration = 5f;
        TweenAlpha oAlpha = nowShow.gameObject.AddComponent<TweenAlpha>();
        oAlpha.animationCurve = new AnimationCurve(
            new Keyframe(0, 0, 0, 1),
            new Keyframe(0.6f, 0, 0, 1),
            new Keyframe(1, 1, 1, 0)
            );
        oAlpha.from = 1;
        oAlpha.to = 0;
        oAlpha.duration = 2f;
        // Cleanup hangs on the 2-second fade, so the label is destroyed well before the 5-second
        // position tween would finish.
        EventDelegate.Set(oAlpha.onFinished, () =>
        {
            OnFinished(nowShow.gameObject);
        });
    }

    /// <summary>
    /// 時間到，刪除
    /// </summary>
    /// <param name="strObj"></param>
    private void OnFinished(GameObject strObj)
    {
        Game.Utility.g_Func.DestroyAndGC(strObj, false);
    }
}
