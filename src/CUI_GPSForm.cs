/*
 * Drives the GPS window. When created it binds the close, locate, deliver and arrow buttons. Each
 * time it appears it resets to the first stored point and shows the tool's item name plus that
 * point's scene and coordinates. The arrows step a 1-based point index that wraps around a count
 * taken from the GPS manager's kind. Locate and Deliver each run their own player-state checks,
 * then send message 74 carrying the tool's bag slot and the current point index. Player and GPS
 * manager are fetched lazily and dropped on close, so each opening reads them afresh.
 */
using UnityEngine;

using Game.Data;
using Game.Connect;
using Game.Utility;
using Game.Logic;

public class CUI_GPSForm : CBaseForm
{
    private const string C_Btn_Close = "Btn_Close";
    private const string C_Btn_Deliver = "Btn_Deliver";
    private const string C_Btn_Locate = "Btn_Locate";
    private const string C_Btn_Arrow_R = "Btn_Arrow_R";
    private const string C_Btn_Arrow_L    = "Btn_Arrow_L";
    private const string C_Label_title = "Label_title";
    private const string C_Label_location = "Label_location";
    private const string C_Label_X_Point = "Label_X_Point";
    private const string C_Label_Y_Point = "Label_Y_Point";

    private UILabel m_Label_title;
    private UILabel m_Label_location;
    private UILabel m_Label_X_Point;
    private UILabel m_Label_Y_Point;
    private UIButton m_Btn_Arrow_L;
    private UIButton m_Btn_Arrow_R;

    private Cplayer m_Player;
    private CGPSManager m_GPSManager;

    /// <summary>
    /// 1-based index of the stored point being shown; reset to 1 on every appearance and sent with
    /// Locate and Deliver.
    /// </summary>
    private byte m_byPointIdx = 1;

    public CUI_GPSForm() {}

    /// <summary>
    /// Caches WL.InGamePlayer on first use; DoDisappear clears the cache, so a later opening picks
    /// up the current player.
    /// </summary>
    private Cplayer mPlayer
    {
        get
        {
            if(m_Player == null)
            {
                m_Player = WL.InGamePlayer;
            }
            return m_Player;
        }
    }

    /// <summary>
    /// Same lazy caching for the game manager's GPS manager, also dropped in DoDisappear.
    /// </summary>
    private CGPSManager mGPSManager
    {
        get
        {
            if(m_GPSManager == null)
            {
                m_GPSManager = WL.GameManager.GPSManager;
            }
            return m_GPSManager;
        }
    }

    public override string MyObjName
    {
        get { return "Form_GPS"; }
    }   

    /// <summary>
    /// Returns without binding anything when FShowObj is missing, leaving every widget field null.
    /// </summary>
    public override void OnCreateDo()
    {
        if(FShowObj == null)
        return;

        UIButton uiBtn = null;

        // Handlers are attached by method name through EventDelegate, so renaming DoDisappear or
        // the other Do methods breaks these bindings; clearing first keeps a repeated call from
        // stacking duplicate handlers.
        uiBtn = Game.Utility.g_Func.GetChildComponent<UIButton>(FShowObj, C_Btn_Close);
        if(uiBtn != null)
        {
            uiBtn.onClick.Clear();
            uiBtn.onClick.Add(new EventDelegate(this, "DoDisappear"));
        }

        uiBtn = Game.Utility.g_Func.GetChildComponent<UIButton>(FShowObj, C_Btn_Locate);
        if (uiBtn != null)
        {
            uiBtn.onClick.Clear();
            uiBtn.onClick.Add(new EventDelegate(this, "DoLocate"));
        }

        uiBtn = Game.Utility.g_Func.GetChildComponent<UIButton>(FShowObj, C_Btn_Deliver);
        if (uiBtn != null)
        {
            uiBtn.onClick.Clear();
            uiBtn.onClick.Add(new EventDelegate(this, "DoDeliver"));
        }

        // The arrow buttons are kept in fields so SetArrowBtnActive can hide or show them on each
        // appearance.
        m_Btn_Arrow_L = Game.Utility.g_Func.GetChildComponent<UIButton>(FShowObj, C_Btn_Arrow_L);
        if (m_Btn_Arrow_L != null)
        {
            m_Btn_Arrow_L.onClick.Clear();
            m_Btn_Arrow_L.onClick.Add(new EventDelegate(this, "DoPrePage"));
        }

        m_Btn_Arrow_R = Game.Utility.g_Func.GetChildComponent<UIButton>(FShowObj, C_Btn_Arrow_R);
        if (m_Btn_Arrow_R != null)
        {
            m_Btn_Arrow_R.onClick.Clear();
            m_Btn_Arrow_R.onClick.Add(new EventDelegate(this, "DoNextPage"));
        }

        // Labels start blank until SetAndShowFormInfo fills them when the form appears.
        m_Label_title = Game.Utility.g_Func.GetChildComponent<UILabel>(FShowObj, C_Label_title);
        Game.Utility.g_Func.SetLabelShow(m_Label_title, string.Empty);

        m_Label_location = Game.Utility.g_Func.GetChildComponent<UILabel>(FShowObj, C_Label_location);
        Game.Utility.g_Func.SetLabelShow(m_Label_location, string.Empty);

        m_Label_X_Point = Game.Utility.g_Func.GetChildComponent<UILabel>(FShowObj, C_Label_X_Point);
        Game.Utility.g_Func.SetLabelShow(m_Label_X_Point, string.Empty);

        m_Label_Y_Point = Game.Utility.g_Func.GetChildComponent<UILabel>(FShowObj, C_Label_Y_Point);
        Game.Utility.g_Func.SetLabelShow(m_Label_Y_Point, string.Empty);
    }

    public override void OnShowStateChange()
    {
        if (FShowObj == null)
            return;

        // Only becoming visible does work; hiding leaves the index and the labels as they are.
        if (Visible)
        {
            OnAppearDo();
        }
        else
        {
            return;
        }
    }

    private void OnAppearDo()
    {
        // Order matters: the index is reset before SetAndShowFormInfo reads it.
        m_byPointIdx = 1;

        SetAndShowFormInfo();

        SetArrowBtnActive();
    }

    private void DoDisappear()
    {
        // The getter re-fetches the manager here if the cache was already dropped, so Clear still
        // reaches it.
        if(mGPSManager != null)
        {
            mGPSManager.Clear();
        }

        m_Player = null;
        m_GPSManager = null;

        Disappear();
    }

    private void DoLocate()
    {
        if(mPlayer == null)
        {
            return;
        }

        // Any nonzero War_Style blocks locating; each failed check shows a one-second short
        // message and stops.
        if (mPlayer.War_Style != 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("战斗中无法使用", 1f);
            return;
        }

        if (Game.Utility.gGameRuleFunc.IsSpecTransRestrainScene(mPlayer.SceneNum))
        {
            UIHandle.AC_shortMsgForm.showMsg("此处无法定位", 1f);
            return;
        }

        if(Game.Utility.gGameRuleFunc.IsCantTransMoveScene(mPlayer.SceneNum))
        {
            UIHandle.AC_shortMsgForm.showMsg("此处无法定位", 1f);
            return;
        }

        if (mPlayer.isTrafficTool != Game.Type.E_TrafficUse.None)
        {
            UIHandle.AC_shortMsgForm.showMsg("交通工具使用中，无法定位", 1f);
            return;
        }

        // Nothing is sent until the player confirms: the dialog calls SendLocate on accept and the
        // empty DoNotThing otherwise.
        UIHandle.WarningMsgForm.showMsg(SendLocate, DoNotThing, "是否确定将定位点记录在此处？");
    }

    private void SendLocate()
    {
        if (mGPSManager == null)
        {
            return;
        }

        // The payload is two bytes turned into characters, the GPS tool's bag slot first and the
        // point index second; slot 12 and point 2 give ByteToChar(12) + ByteToChar(2).
        string sbyParam = CBaseConnect.ByteToChar(mGPSManager.mbyToolGridIdx) + CBaseConnect.ByteToChar(m_byPointIdx);

        // The state byte tells Locate from Deliver under the same message id 74.
        WL.GameManager.FConnect.SedMessage(74, (byte)eClickGPSState.Locate, sbyParam);
    }

    private void DoNotThing()
    { }

    private void DoDeliver()
    {
        // Deliver checks more than Locate does. Besides the combat, scene and vehicle checks, it
        // refuses during events, stalls, a nonzero byTraOrgIdx, fishing, auto-gathering and a
        // nonzero TeamStatus. Unlike Locate, it sends at once with no confirmation dialog.
        if (mPlayer == null)
        {
            return;
        }

        //check
        if (mPlayer.War_Style != 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("战斗中无法使用", 1f);
            return;
        }

        if (gGameRuleFunc.IsSpecTransRestrainScene(mPlayer.SceneNum))
        {
            UIHandle.AC_shortMsgForm.showMsg("此处无法传送", 1f);
            return;
        }

        if (gGameRuleFunc.IsCantTransMoveScene(mPlayer.SceneNum))
        {
            UIHandle.AC_shortMsgForm.showMsg("此处无法传送", 1f);
            return;
        }

        if(WL.GameManager.EventManage.DoingEvent)
        {
            UIHandle.AC_shortMsgForm.showMsg("执行事件中，无法传送", 1f);
            return;
        }

        if (mPlayer.isStallUtensil || mPlayer.isVender || mPlayer.isStallPet)
        {
            UIHandle.AC_shortMsgForm.showMsg("摆摊中，无法传送", 1f);
            return;
        }

        if (mPlayer.isTrafficTool != Game.Type.E_TrafficUse.None)
        {
            UIHandle.AC_shortMsgForm.showMsg("交通工具使用中，无法传送", 1f);
            return;
        }

        if(mPlayer.byTraOrgIdx != 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("请先离开大型交通工具", 1f);
            return;
        }

        if(mPlayer.isDoFishing)
        {
            UIHandle.AC_shortMsgForm.showMsg("钓鱼中，无法传送", 1f);
            return;
        }

        if(mPlayer.isAutoGather)
        {
            UIHandle.AC_shortMsgForm.showMsg("自动采集中，无法传送", 1f);
            return;
        }

        if (mPlayer.TeamStatus != 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("组队中，无法传送", 1f);
            return;
        }

        //send msg
        string sbyParam = CBaseConnect.ByteToChar(mGPSManager.mbyToolGridIdx) + CBaseConnect.ByteToChar(m_byPointIdx);

        WL.GameManager.FConnect.SedMessage(74, (byte)eClickGPSState.Deliver, sbyParam);

        // Closing right after sending also clears the GPS manager and drops both cached
        // references.
        DoDisappear();
    }

    private void DoPrePage()
    {
        if (mGPSManager == null)
        {
            return;
        }

        // The index is a byte, so stepping back from 1 gives 0. That wraps to the last point,
        // whose number comes from casting mEGPSKind; with a count of 3, index 1 goes to 3.
        m_byPointIdx --;
        if (m_byPointIdx <= 0)
        {
            m_byPointIdx = (byte)mGPSManager.mEGPSKind;
        }
        SetAndShowGoalInfo(m_byPointIdx);
    }

    private void DoNextPage()
    {
        if (mGPSManager == null)
        {
            return;
        }

        // Stepping past the count wraps to 1, so with a count of 3 the order runs 1, 2, 3, 1.
        m_byPointIdx ++;
        if (m_byPointIdx > (byte)mGPSManager.mEGPSKind)
        {
            m_byPointIdx = 1;
        }
        SetAndShowGoalInfo(m_byPointIdx);
    }

    public bool GetVisible()
    {
        return Visible;
    }

    /// <summary>
    /// Refreshes the title first and then the labels for the current index; it is public, so the
    /// form can be refreshed while it stays open.
    /// </summary>
    public void SetAndShowFormInfo()
    {
        SetAndShowItemName();

        SetAndShowGoalInfo(m_byPointIdx);
    }

    private void SetArrowBtnActive()
    {
        if (mGPSManager == null)
        {
            return;
        }

        bool bActive = true;
        // With the Slot_1 kind there is nothing to page through, so both arrows are hidden; any
        // other kind shows both.
        if (mGPSManager.mEGPSKind == CGPSManager.E_GPSKind.Slot_1)
        {
            bActive = false;
        }

        g_Func.SetGOActive(m_Btn_Arrow_L, bActive);
        g_Func.SetGOActive(m_Btn_Arrow_R, bActive);
    }

    private void SetAndShowItemName()
    {
        if (mGPSManager == null)
        {
            return;
        }

        if (mPlayer == null)
        {
            return;
        }

        byte byIdx = mGPSManager.mbyToolGridIdx;
        ushort wItemID = 0;
        // Bag slots run from 1 to 50; slot 0 or a larger index leaves the title as it was.
        if ((byIdx == 0)
            || (byIdx > 50)
            )
        {
            return;
        }
        wItemID = mPlayer.Thing[byIdx].ID;

        //item name
        COneItemData itemdata = DataMgrs.ItemData.GetOneItem(wItemID);
        // A returned ID of 0 is treated as no such item, and the title stays unchanged.
        if (itemdata.ID == 0)
        {
            return;
        }
        g_Func.SetLabelShow(m_Label_title, itemdata.Name.ToString());
    }

    public void SetAndShowGoalInfo(byte byPointIdx)
    {
        if (mGPSManager == null)
        {
            return;
        }

        if (mPlayer == null)
        {
            return;
        }

        // All three labels are cleared first, so a point whose SceneNum is 0 shows as empty
        // instead of keeping the previous page's text.
        g_Func.SetLabelShow(m_Label_location, string.Empty);        //gps定位区域文字
        g_Func.SetLabelShow(m_Label_X_Point, string.Empty);        //gps定位坐标点文字X
        g_Func.SetLabelShow(m_Label_Y_Point, string.Empty);        //gps定位坐标点文字Y
        CGPSManager.rMapPoint mapPoint = mGPSManager.GetMapPoint(byPointIdx);
        if (mapPoint.SceneNum > 0)
        {
            g_Func.SetLabelShow(m_Label_location, DataMgrs.SceneData.GetName(mapPoint.SceneNum));
            // The D format prints the coordinate as a plain integer after the axis prefix.
            g_Func.SetLabelShow(m_Label_X_Point, string.Format("X：{0:D}", mapPoint.MapX));
            g_Func.SetLabelShow(m_Label_Y_Point, string.Format("Y：{0:D}", mapPoint.MapY));
        }
    }
}
