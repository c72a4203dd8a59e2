/*
 * Shows the result of offline or automatic training once it ends. When the form is created,
 * ExpForm finds the child widgets under FShowObj, binds their click handlers and hides the
 * Continue and Release buttons. Each time the form becomes visible, SetShowInfo reads counters
 * from WL.GameManager.HangingNetManager. It builds a colour-tagged, multi-line label text in one
 * of two layouts, chosen by mbyFormKind, and picks which buttons to show. Confirm first shows
 * short EXP messages and then hides the form. Release sends a request through HangingNetManager
 * and then hides it. Continue and close only hide it.
 */
using UnityEngine;
using Game.Utility;
using Game.Const;
using Game.Download;
using Game.Type;
using Game.Data;
using Game.Logic;

  /// <summary>
  /// 离线挂机通知窗口
  /// </summary>
  public class COutLineExerciseForm : CBaseForm {
    // 初始化时连结的物件
    private const string C_Btn_Confirm = "Btn_Confirm";
    /// <summary>
    /// Child object names that ExpForm looks up under FShowObj; renaming a child in the prefab
    /// leaves its field null.
    /// </summary>
    private const string C_Btn_Continue = "Btn_Continue";
    private const string C_Btn_Release = "Btn_Release";
    private const string C_Btn_close = "Btn_close";
    private const string C_Label_Desc = "Label_Desc";

    private UILabel m_Label_Desc = null;

    private UIButton m_Btn_Confirm = null;
    private UIButton m_Btn_Continue = null;
    private UIButton m_Btn_Release = null;

    /// <summary>
    /// Release button's local position, captured once in ExpForm; SetShowInfo either restores it or
    /// moves it to x = 0 when the time cap is reached.
    /// </summary>
    private Vector3 m_v3ReleaseBtnPos = Vector3.zero;

    /// <summary>
    /// Cap in minutes; mwMins at or above 480 sets bIs360, which adds the limit notice and hides
    /// Continue.
    /// </summary>
    private const ushort C_MaxMins = 480;

    // -- 公有函式 --
    public COutLineExerciseForm() {
    }

    
    /// <summary>
    /// FormObjName
    /// </summary>
    public override string MyObjName {
      get { return "Form_OutLineExercise"; }
    }
    
    /// <summary>
    /// Ngui Form 的自定义事件处理
    /// </summary>
    public override void OnCreateDo() {
      if( FShowObj == null) {
        return;
      }

      ExpForm();
    }
    

    private void ExpForm() {
      if( FShowObj == null) {
        return;
      }
    
      UIButton tmpBtn = null;

      // Each onClick list is cleared before the handler is added, so running ExpForm again does
      // not stack duplicate handlers; the handlers are bound by method-name strings, so renaming
      // DoConfirm, DoDisappear or DoRelease breaks the binding without a compile error.
      m_Btn_Confirm = g_Func.GetChildComponent<UIButton>( FShowObj, C_Btn_Confirm);
      if (m_Btn_Confirm) {
        m_Btn_Confirm.onClick.Clear();
        m_Btn_Confirm.onClick.Add(new EventDelegate(this, "DoConfirm"));
      }

      m_Btn_Continue = g_Func.GetChildComponent<UIButton>( FShowObj,  C_Btn_Continue);
      if (m_Btn_Continue) {
        m_Btn_Continue.onClick.Clear();
        m_Btn_Continue.onClick.Add(new EventDelegate(this, "DoDisappear"));
        // Continue and Release start hidden; SetShowInfo decides which buttons appear for the
        // current form kind.
        g_Func.SetGOActive(m_Btn_Continue, false);
      }

      m_Btn_Release = g_Func.GetChildComponent<UIButton>( FShowObj,  C_Btn_Release);
      if (m_Btn_Release) {
        // The position is read before the button is hidden, so later repositioning can return to
        // the prefab's layout.
        m_v3ReleaseBtnPos = m_Btn_Release.transform.localPosition;
        m_Btn_Release.onClick.Clear();
        m_Btn_Release.onClick.Add(new EventDelegate(this, "DoRelease"));
        g_Func.SetGOActive(m_Btn_Release, false);
      }
      
      tmpBtn = g_Func.GetChildComponent<UIButton>( FShowObj, C_Btn_close);
      if (tmpBtn) {
        tmpBtn.onClick.Clear();
        tmpBtn.onClick.Add(new EventDelegate(this, "DoDisappear"));
      }

      m_Label_Desc = g_Func.GetChildComponent<UILabel>(FShowObj, C_Label_Desc);
      // Label starts empty until SetShowInfo fills it on the first showing.
      g_Func.SetLabelShow(m_Label_Desc, string.Empty);
    }

    
    /// <summary>
    /// 可见性改变时的处理
    /// </summary>
    public override void OnShowStateChange() {
      if( FShowObj == null) {
        return;
      }

      // Content is rebuilt only when the form becomes visible; hiding it changes nothing.
      if (Visible) {
        SetShowInfo();
      }
      else {
      }
    }
    

    public void DoDisappear() {
      Disappear();
    }

    /// <summary>
    /// Messages are shown before hiding, and ShowGetExpMsg also sets mbyFormKind to 1 for the next
    /// showing.
    /// </summary>
    private void DoConfirm() {
      ShowGetExpMsg();
      DoDisappear();
    }

    /// <summary>
    /// The release request is sent only when both managers exist, but the form hides either way.
    /// </summary>
    private void DoRelease() {
      if (WL.GameManager != null && WL.GameManager.HangingNetManager != null) {
        WL.GameManager.HangingNetManager.C_GSSendReleaseHangingNet();
      }
      DoDisappear();
    }

    /// <summary>
    /// If any of the form object, GameManager, HangingNetManager, AdvertisementManager or the
    /// player is missing, it returns without touching the label or the buttons.
    /// </summary>
    public void SetShowInfo() {
      if( FShowObj == null) {
        return;
      }
      
      if (WL.GameManager == null) {
        return;
      }
      
      if (WL.GameManager.HangingNetManager == null) {
        return;
      }

      if (WL.GameManager.AdvertisementManager == null) {
        return;
      }

      Cplayer tmpPlayer = WL.InGamePlayer;
      if (tmpPlayer == null) {
        return;
      }

      bool bIs360 = false;

      byte maxDiffLV = WL.GameManager.HangingNetManager.mbyMaxDiffLV;

      int DeclevNum = WL.GameManager.HangingNetManager.miDecDoolNum;
      // Display name of the item with id 34442, used in the consumption and shortage lines.
      string zildName = DataMgrs.ItemData.GetName(34442);

      string strTmp = string.Empty;
      string strOutLineShow = string.Empty;

      // Splits the accumulated minutes into hours and minutes; for example 135 gives 2 and 15,
      // shown as 02 and 15 by the D2 format.
      ushort mwMins1 = (ushort)Mathf.FloorToInt(WL.GameManager.HangingNetManager.mwMins/60);
      ushort mwMins0 = (ushort)Mathf.FloorToInt(WL.GameManager.HangingNetManager.mwMins%60);

      ushort DecMinus = WL.GameManager.HangingNetManager.mwMins2;

      // Same split for the doubled-experience minutes; 75 gives 01 and 15.
      ushort mwMins3 = WL.GameManager.HangingNetManager.mwMins3;
      ushort mwMins31 = (ushort)Mathf.FloorToInt(mwMins3/60);
      ushort mwMins30 = (ushort)Mathf.FloorToInt(mwMins3%60);

      bIs360 = WL.GameManager.HangingNetManager.mwMins >= C_MaxMins;

      if (m_Label_Desc) {
        // Kind 2 uses the offline layout; for it, a negative DeclevNum means the item ran short
        // and only the shortage text is shown.
        if (WL.GameManager.HangingNetManager.mbyFormKind == (byte)2) {
          if (DeclevNum >= 0) {
            strOutLineShow = string.Format("[000000]离线挂机累计[0000FF]{0:D2}时{1:D2}分", mwMins1, mwMins0);
            if (bIs360) {
              strOutLineShow += "\n[FF0000]已达累计时间上限[000000]";
            }
            else {
              // Each else branch that adds only "\n" keeps its section at the same line count, so
              // the lines below stay in place whichever branch runs.
              strOutLineShow += "\n";
            }

            // With zero items consumed, the line reports minutes reduced (DecMinus); otherwise it
            // reports how many items were consumed.
            if (DeclevNum == 0) {
              strOutLineShow = strOutLineShow + ("\n" + string.Format ("[FF0000]{0:S}减少{1:D}分钟[000000]", zildName, DecMinus));
            } else {
              strOutLineShow = strOutLineShow + "\n" + string.Format("[FF0000]本次消耗{0:D}个{1:S}[000000]", DeclevNum, zildName);
            }

            if (mwMins3 > 0) {
              strOutLineShow = strOutLineShow + ("\n"+ string.Format ("[0000FF]自动练功经验加倍[000000]累计消耗[0000FF]{0:D2}时{1:D2}分[FFFFFF]", mwMins31, mwMins30));
              }
            else {
              strOutLineShow += "\n";
            }

            if (WL.GameManager.HangingNetManager.mbPlayerCanAddHangNetExp) {
              strOutLineShow = strOutLineShow + ("\n" + string.Format ("[0000FF]{0:S}[000000]累计获得经验值共[0000FF]{1:D} Exp", tmpPlayer.Name, WL.GameManager.HangingNetManager.miExp));
            }
            else {
              strOutLineShow += "\n";
            }
            // The companion NPC line needs both a GoFightNpc and the NPC experience flag.
            if (tmpPlayer.GoFightNpc != null && WL.GameManager.HangingNetManager.mbNpcCanAddHangNetExp) {
              strOutLineShow = strOutLineShow + ("\n" + string.Format ("[0000FF]{0:S}[000000]累计获得经验值共[0000FF]{1:D} Exp", tmpPlayer.GoFightNpc.Name, WL.GameManager.HangingNetManager.miNpcExp));
            }
            else {
              strOutLineShow += "\n";
            }
          }
          else {
            // The shortage text is followed by blank lines instead of the time and experience
            // sections.
            strOutLineShow = "\n"+ string.Format ("[FF0000]{0:S}不足[000000]", zildName);
            strOutLineShow += "\n\n[FF0000]无法获得离线挂机经验值[000000]";
            strOutLineShow += "\n";
            strOutLineShow += "\n";
          }
        }
        else {
          // Other kinds show the same time header but use two blank lines where the offline layout
          // puts the item and doubled-experience lines.
          strOutLineShow = string.Format("[000000]自动练功累计[0000FF]{0:D2}时{1:D2}分", mwMins1, mwMins0);
          if (bIs360) {
            strOutLineShow += "\n[FF0000]已达累计时间上限[000000]";
          }
          else {
            strOutLineShow += "\n";
          }
          
          strOutLineShow += "\n";
          strOutLineShow += "\n";

          if (WL.GameManager.HangingNetManager.mbPlayerCanAddHangNetExp) {
            strOutLineShow = strOutLineShow + ("\n" + string.Format ("[0000FF]{0:S}[000000]累计获得经验值共[0000FF]{1:D} Exp", tmpPlayer.Name, WL.GameManager.HangingNetManager.miExp));
          }
          else {
            strOutLineShow += "\n";
          }
          if (tmpPlayer.GoFightNpc != null && WL.GameManager.HangingNetManager.mbNpcCanAddHangNetExp) {
            strOutLineShow = strOutLineShow + ("\n" + string.Format ("[0000FF]{0:S}[000000]累计获得经验值共[0000FF]{1:D} Exp", tmpPlayer.GoFightNpc.Name, WL.GameManager.HangingNetManager.miNpcExp));
          }
          else {
            strOutLineShow += "\n";
          }
        }

        g_Func.SetLabelShow(m_Label_Desc, strOutLineShow);
      }

      // Kind 2 offers only Confirm; other kinds offer Continue and Release, with Release returned
      // to its saved position.
      if (WL.GameManager.HangingNetManager.mbyFormKind == (byte)2) {
        g_Func.SetGOActive(m_Btn_Confirm, true);
        g_Func.SetGOActive(m_Btn_Continue, false);
        g_Func.SetGOActive(m_Btn_Release, false);
      }
      else {
        g_Func.SetGOActive(m_Btn_Confirm, false);
        g_Func.SetGOActive(m_Btn_Continue, true);

        if (m_Btn_Release) {
          m_Btn_Release.transform.localPosition = m_v3ReleaseBtnPos;
          g_Func.SetGOActive(m_Btn_Release, true);
        }
      }

      // Runs after the kind choice and overrides it: at the cap, Continue is hidden and Release is
      // centred horizontally, keeping y and z.
      if (bIs360) {
        g_Func.SetGOActive(m_Btn_Continue, false);
        if (m_Btn_Release) {
          m_Btn_Release.transform.localPosition = new Vector3(0, m_v3ReleaseBtnPos.y, m_v3ReleaseBtnPos.z);
        }
      }
    }

    private void ShowGetExpMsg() {
      Cplayer tmpPlayer = WL.InGamePlayer;
      if (tmpPlayer == null) {
        return;
      }

      // Marks the form as kind 1 before reporting, so the next SetShowInfo uses the
      // automatic-training layout.
      WL.GameManager.HangingNetManager.mbyFormKind = (byte)1;

      int iTmp = 0;
      bool isPay = WL.GameManager.AdvertisementManager.IsPayedMoney();

      // Paid status lets the experience message show even when the manager's player flag is false;
      // zero or negative experience shows nothing.
      if (isPay || WL.GameManager.HangingNetManager.mbPlayerCanAddHangNetExp) {
        iTmp = WL.GameManager.HangingNetManager.miExp;
        if (iTmp > 0) {
          UIHandle.AC_shortMsgForm.showMsg( string.Format("{0:S}获得{1:D} EXP", tmpPlayer.Name, iTmp), 1);
        }
      }

      // NPC experience is reported only when a companion NPC exists, under the same paid-or-flag
      // rule.
      if (tmpPlayer.GoFightNpc != null) {
        if (isPay || WL.GameManager.HangingNetManager.mbNpcCanAddHangNetExp) {
          iTmp = WL.GameManager.HangingNetManager.miNpcExp;
          if (iTmp > 0) {
            UIHandle.AC_shortMsgForm.showMsg( string.Format("{0:S}获得{1:D} EXP", tmpPlayer.GoFightNpc.Name, iTmp), 1);
          }
        }
      }
    }
  }
