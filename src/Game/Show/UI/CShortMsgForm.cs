/*
 * Shows timed short messages on top of the TSe_TalkMsgFormPlus base. Up to five timed entries from
 * FAllMsgList are joined into one centred label, and the background and collider are resized to
 * fit. Each frame, DoTimerMsgUpdate runs UpdateCheckRemove, which counts down the shown timed
 * messages and drops the expired ones. It then runs UpdateCheckShowNew, which recounts how many
 * are shown; if either call changed anything, the label and size are rebuilt. A click removes the
 * first timed message at once. The scene-load hooks reparent the panel, and showMsg passes text on
 * to FlyMsgManager instead of this list.
 */
using System;
using System.Collections.Generic;
using Game.Const;
using Game.Download;

using UnityEngine;
using Game.Utility;
using Game.Type;

namespace Game.Show.UI {
  // 短讯息显示窗口
  public class CShortMsgForm  : TSe_TalkMsgFormPlus {
    /// <summary>
    /// Cap used by UpdateCheckShowNew and HandleTimerMsgTooMuch, matching the label's five-line
    /// limit.
    /// </summary>
    private const int C_MaxOnceShortMsgNum = 5;           // 一次显示最多几则讯息

    // -- 私有变数 --
    private int FNowMsgMaxLen = 0;                          // 现在讯息中, 最长字串讯息的长度
    private Vector3 mDftPos = new Vector3 (0, 80, 0);
    private Vector2 mDftBgSize = new Vector2 (250, 120);
    private Vector2 mDftLabSize = new Vector2 (264, 48);
    // 准备要移除的讯息， 储存陈列
    private List<int> FNeedRemoveIdx = new List<int>();
    /// <summary>
    /// Starting at -1 means nothing has been counted yet. UpdateCheckRemove skips while the value
    /// is 0 or less, and the first recount always differs: a list holding only untimed messages
    /// gives |0 - (-1)| = 1, which forces a rebuild that hides the form.
    /// </summary>
    private int m_iNowShowMsgNum = -1;		// 现在正在显示几条讯息

    // -- 实作父类 --
    protected override Vector3 C_DefaultPos {
      get { return mDftPos; }
    }

    protected override Vector2 C_DefaultSize {
      get { return mDftBgSize; }
    }

    protected override Vector2 C_DefaultLabelSize {
      get { return mDftLabSize; }
    }

    /// <summary>
    /// 现在显示讯息的数量
    /// </summary>
    protected int NowShowMsgNum {
      get { return m_iNowShowMsgNum; }
      private set { m_iNowShowMsgNum = value; }
    }
    
    /// <summary>
    /// 连结所有的实体
    /// </summary>
    protected override void LinkAllObjs() {
      if(!m_oShow) {
        return;
      }

      mbShowOnTopOnTouch = false;
      base.LinkAllObjs();

      base.m_oShow.name = "AC_ShorMsgForm";
      UIPanel tmppanel = FShowObj.GetComponent<UIPanel> ();
      if (tmppanel != null) {
        // A high depth draws this panel above panels with lower depth.
        tmppanel.depth = 21000;
      }

      if (FBackground != null) {
        FBackground.pivot = UIWidget.Pivot.Center;
        FBackground.transform.localPosition = Vector3.zero;
      }
      if (FMainTxtLabel != null) {
        FMainTxtLabel.pivot = UIWidget.Pivot.Center;
        FMainTxtLabel.transform.localPosition = Vector3.zero;
        FMainTxtLabel.maxLineCount = 5;
      }
      if (FIcon_ToNext != null) {
        FIcon_ToNext.pivot = UIWidget.Pivot.Bottom;
      }
      
      if (FTrigger != null) {
        FTrigger.onClick.Clear ();
        FTrigger.onClick.Add (new EventDelegate (OnClickMsgForm));
      }

      if (FCollider != null) {
        if (!FCollider.enabled) {
          // The collider is sized to the default only when it was disabled; an enabled collider
          // keeps its size until DoUpdateFormSize.
          FCollider.size = C_DefaultSize;
          FCollider.enabled = true;
        }
      }
      // 显示物件到了就先做第一次计时讯息更新 (NowShowMsgNum 由 -1 起), 免得第一帧把刚显示的是否讯息关掉
      DoTimerMsgUpdate(false);
    }

    /// <summary>
    /// Ngui Form 的自定义事件处理
    /// </summary>
    public override void OnShowStateChange() {
      base.OnShowStateChange ();
      DoUpdateFormSize ();
    }

    /// <summary>
    /// 每帧更新计时讯息
    /// </summary>
    void Update () {
      if(!m_oShow) {
        return;
      }

      DoTimerMsgUpdate(false);
    }

    /// <summary>
    /// 计时讯息更新
    /// </summary>
    /// <param name="bRemFirst"> 是否把第一笔讯息移除. </param>
    private void DoTimerMsgUpdate(bool bRemFirst) {
      // 检查有无需要移除的讯息
      int iCnt = UpdateCheckRemove(bRemFirst) + UpdateCheckShowNew();
      if (iCnt > 0) {
        DoUpdateShowMsgLabel();
        DoUpdateFormSize ();
      }
    }
    
    /// <summary>
    /// 检查有无需要移除的讯息
    /// </summary>
    private int UpdateCheckRemove(bool bRemoveFirst) {
      if(!m_oShow) {
        return 0;
      }

      // 如果讯息列表为 0 则不需更新
      if (FAllMsgList.Count <= 0) {
        return 0;
      }

      // 如果现在没有讯息显示, 也不需更新
      if (NowShowMsgNum <= 0) {
        return 0;
      }

      FNeedRemoveIdx.Clear ();

      // 储存现在有几则计时讯息被找到
      int iTmpFoundTimerMsg = 0;

      // 显示讯息的前面几个
      for (int i = 0; i < FAllMsgList.Count; i++) {
        if (FAllMsgList [i] == null) {
          continue;
        }
        if (!FAllMsgList [i].IsTimerMsg) {
          continue;
        }

        iTmpFoundTimerMsg++;

        // Key 的处理， 把第一笔or 最旧的讯息设为0， 准备刪除
        if (bRemoveFirst && iTmpFoundTimerMsg == 1) {
          FAllMsgList [i].FAppearTime = 0;
          FNeedRemoveIdx.Add (i);
        } else {
          // 非实际显示的讯息或所有讯息已更新完毕
          if (iTmpFoundTimerMsg > NowShowMsgNum) {
            break;
          }

          // 表示要被移除了
          if (FAllMsgList [i].DecAppearTime (Time.deltaTime) <= 0) {
            FNeedRemoveIdx.Add (i);
          }
        }
      }

      // 实际地从 待移除List中 移除并更新为目前显示项目
      if (FNeedRemoveIdx.Count > 0) {
        // Indices are removed from last to first so earlier removals do not shift later ones;
        // indices [1, 4] remove 4 and then 1.
        for (int i = FNeedRemoveIdx.Count - 1; i >= 0; i--) {
          FAllMsgList.RemoveAt (FNeedRemoveIdx [i]);
        }
      }
      // 再检查计时讯息现在显示数目, 并更新
      NowShowMsgNum -= FNeedRemoveIdx.Count;

      return FNeedRemoveIdx.Count;
    }

    /// <summary>
    /// 检查有无新讯息需要显现
    /// </summary>
    private int UpdateCheckShowNew() {
      if(!m_oShow) {
        return 0;
      }

      // 如果讯息列表为 0 则不需更新
      if (FAllMsgList.Count <= 0) {
        return 0;
      }

      int iTmp = 0;
      for (int i = 0; i < FAllMsgList.Count; i++) {
        if (FAllMsgList [i] == null) {
          continue;
        }
        if (!FAllMsgList [i].IsTimerMsg) {
          continue;
        }

        iTmp++;
        // Caps the count at five, so six timed messages still give 5.
        if (iTmp >= C_MaxOnceShortMsgNum) {
          break;
        }
      }
      // Returns the size of the change, for example 2 when going from 3 to 5; callers only test it
      // for nonzero.
      if (iTmp != NowShowMsgNum) {
        int iRet = Mathf.Abs (iTmp - NowShowMsgNum);
        NowShowMsgNum = iTmp;
        return iRet;
      }

      return 0;
    }

    /// <summary>
    /// 更新显示讯息字串
    /// </summary>
    private void DoUpdateShowMsgLabel() {
      if(!m_oShow) {
        return;
      }

      // Hides the visible form when no timed message remains.
      if (NowShowMsgNum <= 0 && Visible) {
        Disappear ();
        return;
      }

      FMainTxtLabel.text = string.Empty;
      FNowMsgMaxLen = 0;

      int iCnt = 0;
      // Joins the shown timed messages with '\n' and records the widest line in FNowMsgMaxLen.
      for (int i = 0; i < NowShowMsgNum; i++) {
        if (i >= FAllMsgList.Count) {
          break;
        }
        if (FAllMsgList [i] == null) {
          continue;
        }
        if (!FAllMsgList [i].IsTimerMsg) {
          continue;
        }

        // 排除第一笔讯息
        if (iCnt > 0) {
          FMainTxtLabel.text += '\n';
        }

        // 算最长字串长度
        Vector2 v2Tmp = GetStringMaxLineAndLen (FAllMsgList [i].MsgStr);
        if (v2Tmp.x > FNowMsgMaxLen) {
          FNowMsgMaxLen = (int)v2Tmp.x;
        }

        FMainTxtLabel.text += FAllMsgList [i].MsgStr;
        
        iCnt++;

        if (iCnt >= NowShowMsgNum) {
          break;
        }
      }

      FMainTxtLabel.UpdateNGUIText ();

      // 当现在目标讯息大于 0 时, 必需显示
      if (NowShowMsgNum > 0 && !Visible) {
        Appear ();
      }
    }

    /// <summary>
    /// 更新窗口大小
    /// </summary>
    private void DoUpdateFormSize() {
      if (!FBackground || !FMainTxtLabel) {
        return;
      }

      Vector2 v2Tmp = GetStringMaxLineAndLen (FMainTxtLabel.text);
      
      FMainTxtLabel.MakePixelPerfect ();

      // Width is at least the default 250, or the label width plus half the border.
      FBackground.width = Mathf.Max( (int)C_DefaultSize.x, FMainTxtLabel.width + S_BgPicClip.borderWidth / 2);

      // Each line counts as 24 units; 3 lines give a label height of max(120, 72) = 120 and a
      // background height of 72 plus the border height.
      FMainTxtLabel.height = Mathf.Max ( (int)C_DefaultSize.y, (int)(v2Tmp.y * 24f));
      FBackground.height = (int)(v2Tmp.y * 24f + S_BgPicClip.borderHeight);

      // 触控collider更新
      if (FCollider != null) {
        FCollider.size = new Vector3 (FBackground.width, FBackground.height);
      }

      // 如果有Next表示, 则跟着窗口大小移动到
      if (FIcon_ToNext != null) {
        // Keeps the next-page icon on the bottom edge; a background height of 100 puts it at y =
        // -50.
        FIcon_ToNext.transform.localPosition = new Vector3 (0,  0 - (FBackground.height / 2));
      }
    }

    private void OnClickMsgForm() {
      DoTimerMsgUpdate (true);
    }

    /// <summary>
    /// 处理计时讯息过多的状况
    /// </summary>
    private void HandleTimerMsgTooMuch() {
      // When five are already shown, the first is dropped to make room for one more.
      if (NowShowMsgNum + 1 > C_MaxOnceShortMsgNum) {
        DoTimerMsgUpdate (true);
      }
    }

    /// <summary>
    /// 执行于载入场景前，移除旧场景前
    /// </summary>
    public void BeforeLoadLevelDo() {
      if (FShowObj != null) {
        // Moves the panel under GameManager before the old scene is unloaded; AfterLoadLevelDo
        // moves it back under FormRoot.
        FShowObj.transform.parent = WL.GameManager.transform;
      }
    }

    /// <summary>
    /// 执行于载入场景后
    /// </summary>
    public void AfterLoadLevelDo() {
      if (FShowObj != null && WL.FormRoot != null) {
        FShowObj.transform.parent = WL.FormRoot.transform;
      }
    }

    /// <summary>
    /// 显示计时讯息
    /// </summary>
    /// <param name="strMsg">讯息文字.</param>
    /// <param name="fAppearTime">讯息显现的时间.</param>
    public void showMsg( string strMsg, float fAppearTime = 1f) {
      // Only the text is passed on to FlyMsgManager; nothing is added to FAllMsgList.
      WL.GameManager.FlyMsgManager.AddMsg(strMsg);
    }
    
    
    /// <summary>
    /// 统计显示中含有换行符的讯息数量
    /// </summary>
    /// <returns>The change line symbol number.</returns>
    private int GetChangeLineSymbolNum() {
      // Counts the shown timed messages that contain a newline, walking the same positions as
      // DoUpdateShowMsgLabel.
      int iRet = 0;
      for (int i = 0; i < NowShowMsgNum; i++) {
        if (i >= FAllMsgList.Count) {
          break;
        }
        if (FAllMsgList [i] == null) {
          continue;
        }
        if (!FAllMsgList [i].IsTimerMsg) {
          continue;
        }

        if (FAllMsgList [i].MsgStr.Contains ("\n")) {
          iRet++;
        }
      }

      return iRet;
    }
  }
}
