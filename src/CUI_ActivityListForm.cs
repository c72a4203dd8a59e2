/*
 * Builds and runs the activity list window. OnCreateDo caches widgets from a fixed child
 * hierarchy. ShowList adds one row per entry of the manager's activity list, cloning a hidden
 * prototype row the first time a position is needed and refilling it after that. Each row's button
 * calls SelectAct to highlight it, and its introduction button calls OpenExplain to fill a shared
 * explanation panel. TransTo hands the selected index to the manager. Showing the form rebuilds
 * the list and defers a scroll reset to Update, and hiding it closes the panel and clears the
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Type;
using Game.Utility;
using UnityEngine;

public class CUI_ActivityListForm : CBaseForm
{
    //储存活动List的GameObject
    private Dictionary<byte, GameObject> m_dicObj_ActList;
    /// <summary>
    /// Created on first read, so callers never get null. OnCreateDo and DoReset clear it but do not
    /// destroy the row objects it holds. Key i is the row's position in ActListShow, from 1 up to
    /// Length - 1, because entry 0 is never shown.
    /// </summary>
    public Dictionary<byte, GameObject> DicObj_ActList
    {
        get
        {
            if (m_dicObj_ActList == null)
            {
                m_dicObj_ActList = new Dictionary<byte, GameObject>();
            }
            return m_dicObj_ActList;
        }
        private set { m_dicObj_ActList = value; }
    }

    //registered click activityInfo button events
    private EventDelegate eventDelegate_SelectAct, eventDelegate_Explain;
    
    //Base
    private GameObject obj_Base;

    //List
    private GameObject obj_List, obj_OneInfo, obj_Explain, obj_Title;

    //buttons
    private UIButton m_Btn_X, m_Btn_SelectAct, m_Btn_Introduction,
        m_Btn_TransTo;

    //sprites
    private UISprite m_SprOneInfo, m_SprExplain, m_SprSelectOneInfo;

    //UILables
    private UILabel m_uiLabel_Day, m_uiLabel_Name, m_uiLabel_StartTime,
        m_uiLabel_EndTime, m_uiLabel_Status,m_uiLabel_NoActivity,
        m_uiLabel_OneInfo, m_uiLabel_Explain;
    /// <summary>
    /// Four-slot scratch array, reused for whichever existing row ShowList is refilling: slot 0
    /// name, 1 start time, 2 end time, 3 status, matching the switch in ShowList.
    /// </summary>
    public UILabel[] UILabel_OneInfo
    {
        get
        {
            if (Temp_uiLabel_OneInfo == null)
            {
                Temp_uiLabel_OneInfo = new UILabel[4];
            }
            return Temp_uiLabel_OneInfo;
        }
        set { Temp_uiLabel_OneInfo = value; }
    }
    //colors
    private Color32 C_White = new Color32(255,255,255,255), C_Select =  new Color32(200,200,255,255);
    private CActivityListManage m_ActListManager;
    /// <summary>
    /// Fetched lazily from WL.GameManager; while GameManager is null this returns null and tries
    /// again on the next read.
    /// </summary>
    public CActivityListManage ActListManager
    {
        get
        {
            if (m_ActListManager == null && WL.GameManager != null)
            {
                m_ActListManager = WL.GameManager.ActivityListManage;
            }

            return m_ActListManager;
        }
    }
    

    //start , end
    private DateTime m_dtStart, m_dtEnd;

    //rActListShow
    private rActListShow[] m_ActListShow;
    /// <summary>
    /// Read from the manager on first use and kept, so later changes in the manager only show after
    /// IsUpdate is set to true, which reads it again.
    /// </summary>
    public rActListShow[] ActListShow
    {
        get
        {
            if (m_ActListShow == null)
            {
                m_ActListShow = ActListManager.ActListShow;
            }
            return m_ActListShow;
        }
        private set { m_ActListShow = value; }
    }
    

    private UIScrollView m_ScrollPanel;

    //refresh
    private bool m_IsUpdate;

    //selectidx
    private byte bySelectIdx, byLineCount, byIdxInfo;

    //IsResetPos
    private bool m_bIsResetPos;

    //memory scene
    private ushort m_wSelectScenceNo, m_wSelectPosX, m_wSelectPosY;

    //temp transform
    private Transform tf;

    //temp gameobject
    private GameObject Temp_OnInfo;

    //Grid
    private UIGrid m_Grid_ActList;

    //UILables
    private UILabel[] Temp_uiLabel_OneInfo;

    #region 属性

    /// <summary>
    /// Setting true refreshes the cached ActListShow from the manager; ShowList sets it back to
    /// false when it finishes, and setting false leaves the cache alone.
    /// </summary>
    public bool IsUpdate
    {
        get
        {
            return m_IsUpdate;
        }
        set
        {
            if (value)
            {
                ActListShow = WL.GameManager.ActivityListManage.ActListShow;
            }
            m_IsUpdate = value;
        }
    }

    public bool IsResetPos
    {
        get
        {
            return m_bIsResetPos;
        }
        set
        {
            m_bIsResetPos = value;
        }
    }

    #endregion


    #region XXXForm的基本情况

    // Override the masked form class's name.
    public override string MyObjName
    {
        get
        {
            return "Form_Activity";
        }
    }
    #endregion

    /// <summary>
    /// Returns at once if no show object is attached. Otherwise it walks Base and its children by
    /// fixed names, caching labels, the scroll view, the grid and the OneInfo prototype row, and
    /// binds buttons. A missing child is skipped and its field stays unset. It ends by building the
    /// list.
    /// </summary>
    public override void OnCreateDo()
    {
        /// 如果显示对象没连接上UI显示对象
        if (!m_oShow)
        {
            return;
        }

        //Clear Dic
        if (DicObj_ActList != null)
        {
            DicObj_ActList.Clear();
        }

        //output component
        tf = m_oShow.transform.FindChild("Base");
        if (tf != null)
        {
            obj_Base = tf.gameObject;

            tf = obj_Base.transform.FindChild("Btn_X_Close");
            if (tf != null)
            {
                m_Btn_X = tf.GetComponent<UIButton>();

                if (m_Btn_X != null)
                {
                    // NGUI's EventDelegate built from a target and a method name finds the method
                    // by that name, so renaming Disappear, TransTo, CloseExplain, SelectAct or
                    // OpenExplain would break the buttons bound this way.
                    m_Btn_X.onClick.Add(new EventDelegate(this, "Disappear"));
                }
            }

            tf = obj_Base.transform.FindChild("Btn_TransTo");
            if (tf != null)
            {
                m_Btn_TransTo = tf.GetComponent<UIButton>();

                if (m_Btn_TransTo != null)
                {
                    m_Btn_TransTo.onClick.Add(new EventDelegate(this, "TransTo"));
                }
            }

            Transform m_Tf_Background = obj_Base.transform.FindChild("background");
            if (m_Tf_Background != null)
            {
                tf = m_Tf_Background.FindChild("Label_Day");
                if (tf != null)
                {
                    m_uiLabel_Day = tf.GetComponent<UILabel>();
                }

                tf = m_Tf_Background.transform.FindChild("Label_noactivity");
                if (tf != null)
                {
                    m_uiLabel_NoActivity = tf.GetComponent<UILabel>();
                }
            }

            tf = obj_Base.transform.FindChild("List");
            if (tf != null)
            {
                obj_List = tf.gameObject;

                m_ScrollPanel = obj_List.GetComponent<UIScrollView>();

                tf = obj_List.transform.FindChild("Grid_Info");
                if (tf != null)
                {
                    m_Grid_ActList = tf.GetComponent<UIGrid>();

                    tf = tf.transform.FindChild("OneInfo");
                    if (tf != null)
                    {
                        obj_OneInfo = tf.gameObject;

                        m_SprOneInfo = obj_OneInfo.GetComponent<UISprite>();

                        m_Btn_SelectAct = obj_OneInfo.GetComponent<UIButton>();
                        if (m_Btn_SelectAct != null)
                        {
                            // Set on the prototype before any row is cloned from it, so every
                            // clone gets the same setting.
                            m_Btn_SelectAct.tweenTarget = null;
                        }

                        tf = obj_OneInfo.transform.FindChild("Label_activityName");
                        if (tf != null)
                        {
                            m_uiLabel_Name = tf.GetComponent<UILabel>();
                        }

                        tf = obj_OneInfo.transform.FindChild("Label_StartTime");
                        if (tf != null)
                        {
                            m_uiLabel_StartTime = tf.GetComponent<UILabel>();
                        }

                        tf = obj_OneInfo.transform.FindChild("Label_EndTime");
                        if (tf != null)
                        {
                            m_uiLabel_EndTime = tf.GetComponent<UILabel>();
                        }

                        tf = obj_OneInfo.transform.FindChild("Label_status");
                        if (tf != null)
                        {
                            m_uiLabel_Status = tf.GetComponent<UILabel>();
                        }

                        tf = obj_OneInfo.transform.FindChild("Btn_introduction");
                        if (tf != null)
                        {
                            m_Btn_Introduction = tf.GetComponent<UIButton>();
                        }
                    }
                }
            }

            tf = obj_Base.transform.FindChild("Pn_Explain");
            if (tf != null)
            {
                obj_Explain = tf.gameObject;

                tf = obj_Explain.transform.FindChild("Background");
                if (tf != null)
                {
                    m_SprExplain = tf.GetComponent<UISprite>();

                    tf = tf.FindChild("Label_Explain");
                    if (tf != null)
                    {
                        m_uiLabel_Explain = tf.GetComponent<UILabel>();
                    }
                }

                tf = obj_Explain.transform.FindChild("Btn_X_Close");
                if (tf != null)
                {
                    UIButton m_Btn = tf.gameObject.GetComponent<UIButton>();
                    if (m_Btn != null)
                    {
                        m_Btn.onClick.Add(new EventDelegate(this, "CloseExplain"));
                    }
                }

                g_Func.SetGOActive(obj_Explain, false);
            }


            tf = obj_Base.transform.FindChild("Title");
            if (tf != null)
            {
                obj_Title = tf.gameObject;
            }
        }

        ShowList();
    }

    /// <summary>
    /// Does nothing until a show object exists. Becoming visible rebuilds the list and flags a
    /// position reset for Update; becoming hidden closes the explanation panel and clears the
    /// selection, so both start fresh on the next open.
    /// </summary>
    public override void OnShowStateChange()
    {
        if (m_oShow != null)
        {
            if (Visible)
            {
                ShowList();
                // Update runs the reset only once the shown object is active itself, so it is not
                // done while the object may still be inactive.
                IsResetPos = true;
            }
            else
            {
                CloseActUI();
            }
        }
    }

    private void Update()
    {
        // Runs ResetPos once per request: the flag is cleared before the call, and nothing happens
        // while the shown object is inactive.
        if (IsResetPos && m_oShow != null && m_oShow.activeSelf)
        {
            IsResetPos = false;
            ResetPos();
        }
    }
    
    void OnDestroy()
    {
        DoReset();
    }

    /// <summary>
    /// 建立列表
    /// </summary>
    public void ShowList()
    {
        // Hides the prototype row and the no-activity label before building; the prototype stays
        // hidden and is only copied.
        g_Func.SetGOActive(m_uiLabel_NoActivity.gameObject, false);
        g_Func.SetGOActive(obj_OneInfo, false);//活動項目的原型
        
        // Worked case: with 5 cached rows and a list of Length 4 (positions 1 to 3),
        // CloseOneInfoObj hides rows 1 to 5, and the loop below shows 1 to 3 again, leaving 4 and
        // 5 hidden.
        CloseOneInfoObj();//先關閉會根據activity數量而動態產生的物件

        //Show today
        if (m_uiLabel_Day != null)
        {
            m_uiLabel_Day.text = ActListManager.FindDay();
        }

        // Entry 0 is never shown, so Length 1 counts as empty. By this point CloseOneInfoObj has
        // already hidden every cached row, since no cached count fits within Length - 1 and a null
        // list skips that check.
        if (ActListShow == null || ActListShow.Length <= 1)
        {
            //menu
            g_Func.SetGOActive(obj_Title, false);

            //background
            g_Func.SetGOActive(m_uiLabel_NoActivity.gameObject, true);

            return;
        }

        g_Func.SetGOActive(obj_Title, true);

        if (DicObj_ActList != null)
        {
            // Walks positions 1 to Length - 1. An existing row for a position is refilled in
            // place; otherwise a new row is cloned.
            for (byte i = 1; i < ActListShow.Length; i++)
            {

                if (DicObj_ActList.ContainsKey(i))
                {
                    if (DicObj_ActList.TryGetValue(i, out Temp_OnInfo))
                    {
                        if (Temp_OnInfo != null)
                        {
                            g_Func.SetGOActive(Temp_OnInfo, true);

                            #region 找尋物件，填入資料
                            tf = Temp_OnInfo.transform.FindChild("Label_activityName");
                            if (tf != null)
                            {
                                UILabel_OneInfo[0] = tf.GetComponent<UILabel>();
                            }

                            tf = Temp_OnInfo.transform.FindChild("Label_StartTime");
                            if (tf != null)
                            {
                                UILabel_OneInfo[1] = tf.GetComponent<UILabel>();
                            }

                            tf = Temp_OnInfo.transform.FindChild("Label_EndTime");
                            if (tf != null)
                            {
                                UILabel_OneInfo[2] = tf.GetComponent<UILabel>();
                            }

                            tf = Temp_OnInfo.transform.FindChild("Label_status");
                            if (tf != null)
                            {
                                UILabel_OneInfo[3] = tf.GetComponent<UILabel>();
                            } 
                            #endregion

                            //Show 
                            for (int j = 0; j < UILabel_OneInfo.Length; j++)
                            {
                                if (UILabel_OneInfo[j] == null) { continue; }

                                switch (j)
                                {
                                    case 0:
                                        UILabel_OneInfo[j].text = ActListShow[i].Name;
                                        break;
                                    case 1:
                                        UILabel_OneInfo[j].text = ActListShow[i].strStartTime;
                                        break;
                                    case 2:
                                        UILabel_OneInfo[j].text = ActListShow[i].strEndTime;
                                        break;
                                    case 3:
                                        UILabel_OneInfo[j].text = ActListShow[i].strStatus;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
                else
                {

                    // For a new position the prototype's own labels are filled first, so the clone
                    // made below starts with this entry's texts.
                    m_uiLabel_Name.text = ActListShow[i].Name;
                    m_uiLabel_StartTime.text = ActListShow[i].strStartTime;
                    m_uiLabel_EndTime.text = ActListShow[i].strEndTime;
                    m_uiLabel_Status.text = ActListShow[i].strStatus;

                    // The clone is added under the prototype's parent, the object holding the
                    // grid, so Reposition lays it out with the other rows; it is made visible at
                    // the end of the loop.
                    Temp_OnInfo = NGUITools.AddChild(obj_OneInfo.transform.parent.gameObject, obj_OneInfo);

                    if (Temp_OnInfo != null)
                    {
                        m_Btn_SelectAct = Temp_OnInfo.GetComponent<UIButton>();

                        if (m_Btn_SelectAct != null)
                        {
                            eventDelegate_SelectAct = new EventDelegate(this, "SelectAct");
                            // The entry's byIdx becomes SelectAct's byte argument. SelectAct looks
                            // the row up by that value as a dictionary key, so it reaches this row
                            // only when byIdx equals position i.
                            eventDelegate_SelectAct.parameters[0].value = ActListShow[i].byIdx;

                            // Clearing first leaves only this row's delegate on the button,
                            // whatever the clone carried over from the prototype.
                            m_Btn_SelectAct.onClick.Clear();
                            m_Btn_SelectAct.onClick.Add(eventDelegate_SelectAct);
                        }

                        tf = Temp_OnInfo.transform.FindChild("Btn_introduction");
                        if (tf != null)
                        {
                            m_Btn_Introduction = tf.GetComponent<UIButton>();

                            if (m_Btn_Introduction != null)
                            {
                                eventDelegate_Explain = new EventDelegate(this, "OpenExplain");
                                // OpenExplain receives byIdx too and uses it directly as an index
                                // into ActListShow.
                                eventDelegate_Explain.parameters[0].value = ActListShow[i].byIdx;

                                m_Btn_Introduction.onClick.Clear();
                                m_Btn_Introduction.onClick.Add(eventDelegate_Explain);
                            }
                        }

                        // Rows are stored only here, once per position, so later calls take the
                        // refill branch instead of cloning again.
                        DicObj_ActList.Add(i, Temp_OnInfo);
                    }
                }

                g_Func.SetGOActive(Temp_OnInfo, true);
            }
        }

        // Repositions right away as well; when the form is shown, Update repeats this once the
        // object is active.
        ResetPos();

        IsUpdate = false;
    }

    /// <summary>
    /// 设置本窗体的显示表现对象
    /// </summary>
    /// <param name="tobj">显示表现对象（GameOject）</param>
    public void SetShowOb(GameObject tobj)
    {
        FShowObj = tobj;
    }


    /// <summary>
    /// 關閉產生的List狀態列
    /// </summary>
    private void CloseOneInfoObj()
    {
        // Hides cached rows only when there are more of them than the list now has entries, or
        // when the list is null; an empty cache returns at once. For example, 3 rows with Length 4
        // return early because ShowList refills all three.
        if (DicObj_ActList.Count == 0)
        {
            return;
        }

        if (ActListShow != null && DicObj_ActList.Count <= ActListShow.Length - 1)
        {
            return;
        }

        // Hides rows by key from 1 to Count, which relies on the keys having been added as
        // consecutive positions from 1.
        for (byte k = 1; k <= DicObj_ActList.Count; k++)
        {
            if (DicObj_ActList.ContainsKey(k))
            {
                DicObj_ActList.TryGetValue(k, out Temp_OnInfo);
                g_Func.SetGOActive(Temp_OnInfo, false);
                DicObj_ActList[k] = Temp_OnInfo;
            }
        }
    }

    private void DoReset()
    {
        // Zero in both indices means no row is selected and no explanation is open.
        DicObj_ActList.Clear();

        IsUpdate = false;
        byIdxInfo = 0;
        bySelectIdx = 0;
    }

    /// <summary>
    /// 活動說明按鈕
    /// </summary>
    /// <param name="byIdx"></param>
    private void OpenExplain(byte byIdx)
    {
        if (ActListShow == null) { return; }
        // byIdx must be from 1 to Length - 1, the same range ShowList fills.
        if (byIdx <= 0 || byIdx >= ActListShow.Length) { return; }

        //防呆
        if (obj_Explain == null) { return; }

        // Clicking the introduction button of the entry already shown closes the panel instead, so
        // the button toggles it.
        if (byIdxInfo == byIdx && obj_Explain.gameObject.activeSelf)
        {
            CloseExplain();
            return;
        }

        // Lists the entry's start, end, position, level limit and description, each under its own
        // heading line.
        m_uiLabel_Explain.text = "开始:\n"  + ActListShow[byIdx].strStartTime +
                "\n结束:\n" + ActListShow[byIdx].strEndTime +
                "\n位置:\n" + ActListShow[byIdx].strPos +
                "\n等级限制:\n" + ActListShow[byIdx].byLimitLv.ToString() +
                "\n活动说明:\n" + ActListShow[byIdx].Msg;

        // The background is sized to the label's height plus 28; for example, a label 200 high
        // gives a background 228 high.
        m_SprExplain.height = 28 + m_uiLabel_Explain.height;

        //顯示
        g_Func.SetGOActive(obj_Explain, true);

        // Records which entry the panel shows; CloseExplain sets this back to 0 for none.
        byIdxInfo = byIdx;
    }

    /// <summary>
    /// 關閉LABLE
    /// </summary>
    private void CloseExplain()
    {
        g_Func.SetGOActive(obj_Explain, false);
        byIdxInfo = 0;
    }

    /// <summary>
    /// 選取ITEM
    /// </summary>
    /// <param name="byIdx"></param>
    private void SelectAct(byte byIdx)
    {
        // Only a previously selected, different row is turned back to white; selecting the same
        // row again just applies the highlight again.
        if (bySelectIdx != byIdx && bySelectIdx != 0 && m_SprSelectOneInfo != null)
        {
            m_SprSelectOneInfo.color = C_White;
        }

        if (DicObj_ActList.ContainsKey(byIdx))
        {
            if (!DicObj_ActList.TryGetValue(byIdx, out Temp_OnInfo)) { return; }
        }
        else
        {
            return;
        }

        m_SprOneInfo = Temp_OnInfo.GetComponent<UISprite>();
        if (m_SprOneInfo == null)
        {
            return;
        }

        // The highlighted sprite is kept so that CancelSelect and the next SelectAct can turn it
        // back to white.
        m_SprOneInfo.color = C_Select;
        m_SprSelectOneInfo = m_SprOneInfo;
        bySelectIdx = byIdx;
    }

    /// <summary>
    /// 一鍵傳送 - 確定是否有activity
    /// </summary>
    private void TransTo()
    {
        // 0 means no row is selected, so a short message asks the player to choose an activity.
        if (bySelectIdx == 0)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("请选择活动项目", 1.5f);
            return; 
        }

        // The manager receives the selected index, which came from the entry's byIdx through
        // SelectAct.
        ActListManager.CheckCanTransTo(bySelectIdx);
    }

    /// <summary>
    /// 取消選取
    /// </summary>
    private void CancelSelect()
    {
        // Restores the highlighted row's color before clearing the index, so no row stays
        // highlighted after the form hides.
        if (bySelectIdx != 0 && m_SprSelectOneInfo != null)
        {
            m_SprSelectOneInfo.color = C_White;
        }

        bySelectIdx = 0;
    }
    
    /// <summary>
    /// 關閉出現的活動說明
    /// </summary>
    private void CloseActUI()
    {
        CloseExplain();
        CancelSelect();
    }
    
    /// <summary>
    /// 重設itemList位置
    /// </summary>
    private void ResetPos()
    {
        // The scroll view and the grid are each reset only if OnCreateDo found it.
        if (m_ScrollPanel != null)
        {
            m_ScrollPanel.ResetPosition();
        }

        if (m_Grid_ActList != null)
        {
            m_Grid_ActList.Reposition();
        }
    }

}
