/*
 * Shows the current mission guide list as a grid of rows cloned from one hidden sample row, and
 * passes the chosen guide's ID to CMissionGuideManager when a row is clicked. OnCreateDo caches
 * the grid and the sample and binds the hide button. Each time the form becomes visible,
 * DoRefreshShowGrids resizes the grid to the list length and fills each row, naming it after the
 * guide's FlowID so that OnClickGuide can parse the ID back out of the name. Appear and Disappear
 * set the main form's guide button opposite to this form and keep the form's local position across
 * hides.
 */
using System;
using UnityEngine;
using Game.Logic;

public class CUI_MissionGuideForm : CBaseForm
{
    private const string C_HideBtnName = @"Title/Btn_Hide";

    /// <summary>
    /// Last guide ID sent to the manager. OnClickGuide ignores another click on the same ID until
    /// ClearGuideID resets it to 0.
    /// </summary>
    private int m_iLastClickID;
    public int LastClickID
    {
        get { return m_iLastClickID; }
        private set { m_iLastClickID = value; }
    }

    private const string C_PanelMissionList = @"Mission_List";
    private const string C_GridObjName = @"Mission_List/MissionGrids";
    private const string C_ContainerSampleName = @"Container_";
    /// <summary>
    /// The sample row is a direct child of the grid, so it counts in the grid's childCount and can
    /// be filled and shown as a row like the clones.
    /// </summary>
    private const string C_ContainerSamplePathName = @"Mission_List/MissionGrids/Container_";
    /// <summary>
    /// Rows are renamed with this format, so FlowID 12 gives "Container_12". OnClickGuide strips
    /// C_ContainerSampleName to get 12 back.
    /// </summary>
    private const string C_FmtContainerName = @"Container_{0:D}";
    private const string C_LabTitleObjName = @"Label_MissionTitle";
    private const string C_LabDescObjName = @"Label_Missionexplain";

    UIGrid m_cReposGrid = null;
    GameObject m_oContainerSamp = null;
    /// <summary>
    /// Set on the first OnCreateDo so the starting local position is captured only once. DoUIPos
    /// restores a saved position only after this flag is set.
    /// </summary>
    bool m_bFirstGot = false;

    public override string MyObjName
    {
        get { return @"Form_Mission"; }
    }

    public override void OnCreateDo()
    {
        if (null == m_oShow)
            return;

        m_cReposGrid = Game.Utility.g_Func.GetChildComponent<UIGrid>(m_oShow, C_GridObjName);
        Transform sampTransform = m_oShow.transform.FindChild(C_ContainerSamplePathName);

        if (sampTransform)
        {
            m_oContainerSamp = sampTransform.gameObject;
            // The sample is the template, so it is hidden. Clones made from it by
            // NGUITools.AddChild start inactive as well, and DoRefreshShowGrids activates each row
            // it fills.
            Game.Utility.g_Func.SetGOActive(m_oContainerSamp, false);
        }

        Game.Utility.g_Func.UIBtnAddClickMethod(m_oShow, C_HideBtnName, this, @"OnClickHideUI");


        if (!m_bFirstGot)
        {
            m_bFirstGot = true;
            m_v3LastUIPos = m_oShow.transform.localPosition;
        }

        DoUIPos();
    }
    public override void OnShowStateChange()
    {
        if (Visible)
        {//顯示時
            DoRefreshShowGrids();
        }
    }
    public override void Appear()
    {
        base.Appear();

        SwitchMainFormBtn(false);

        DoUIPos();
    }
    public override void Disappear()
    {
        base.Disappear();

        SwitchMainFormBtn(true);

        DoUIPos();
    }

    private Vector3 m_v3LastUIPos = Vector3.zero;
    /// <summary>
    /// Stores the local position whenever the form is hidden and writes it back when the form is
    /// shown, so the form reappears at the position it had when it was last hidden.
    /// </summary>
    void DoUIPos()
    {
        if (null == m_oShow)
            return;

        if (Visible)
        {
            if (m_bFirstGot
                && m_v3LastUIPos
                != m_oShow.transform.localPosition)
            {
                m_oShow.transform.localPosition = m_v3LastUIPos;
            }
        }
        else
        {
            m_v3LastUIPos = m_oShow.transform.localPosition;
        }
    }

    /// <summary>
    /// Returns null unless GameManager, its MissionGuide and that manager's CurrGuideList all
    /// exist, so callers can read CurrGuideList.Count without further null checks.
    /// </summary>
    private CMissionGuideManager GetMgr()
    {
        if (null == WL.GameManager)
            return null;

        CMissionGuideManager mgr = WL.GameManager.MissionGuide;
        if (null == mgr)
            return null;

        if (null == mgr.CurrGuideList)
            return null;

        return mgr;
    }

    /// <summary>
    /// A missing or empty guide list forces the button off whatever was requested, so the main form
    /// never offers the guide button with nothing behind it.
    /// </summary>
    void SwitchMainFormBtn(bool bActive)
    {
        if (null == GetMgr()
            || GetMgr().CurrGuideList.Count <= 0)
        {
            bActive = false;
        }

        if (UIHandle.MainForm)
        {
            Game.Utility.g_Func.SetGOActive(UIHandle.MainForm.Btn_MissionGuide, bActive);
        }
    }

    #region UI事件
    private void OnClickHideUI()
    {
        this.Disappear();
    }

    #endregion

    /// <summary>
    /// Makes the grid's child count equal the list length. Example: with 1 child and 3 entries, the
    /// loop runs for i = 2 and 3 and adds two clones of the sample. With 5 children and 2 entries,
    /// it destroys indices 4, 3 and 2 from the end, but it stops once one child or none is left, so
    /// even an empty list does not clear the grid.
    /// </summary>
    void CorrectObjNum(int iListMax)
    {
        Transform gridTransform = m_cReposGrid.transform;
        int iNowObjCount = gridTransform.childCount;

        if (iNowObjCount > iListMax)
        {
            Transform childTransform = null;
            for (int i = iNowObjCount - 1; i >= iListMax; --i)
            {
                if (gridTransform.childCount <= 1)
                    break;

                childTransform = gridTransform.GetChild(i);

                if (childTransform)
                {
                    Game.Utility.g_Func.DestroyAndGC(
                        childTransform.gameObject);
                }

            }
        }
        else if (iNowObjCount < iListMax)
        {
            for (int i = iNowObjCount + 1; i <= iListMax; ++i)
            {

                NGUITools.AddChild(m_cReposGrid.gameObject, m_oContainerSamp);
            }
        }
    }
    /// <summary>
    /// 重新更新主畫面上的按鍵顯示狀態
    /// </summary>
    /// <param name="eChange"></param>
    public void DoRefreshMainFormBtn(Game.Type.E_BOOL eChange = Game.Type.E_BOOL.TRUE)
    {
        bool bActive = true;
        // UNCHECK means follow the form: the button shows only while this form is hidden.
        if (Game.Type.E_BOOL.UNCHECK != eChange)
        {
            // Any value other than TRUE or UNCHECK turns the button off.
            bActive =
                (Game.Type.E_BOOL.TRUE == eChange) ? true : false;
        }
        else
        {
            bActive = !Visible;
        }

        // In a scene that IsFurSysSceneNum accepts, the button stays off regardless of eChange.
        if (null!=WL.InGamePlayer&&Game.Utility.gGameRuleFunc.IsFurSysSceneNum(WL.InGamePlayer.SceneNum))
        {
            bActive = false;
        }

        SwitchMainFormBtn(bActive);
    }

    public void DoRefreshShowGrids()
    {
        if (null == m_cReposGrid || null == m_oContainerSamp)
            return;

        CMissionGuideManager mgr = GetMgr();
        if (null == mgr)
            return;

        // Resizing runs before the empty check, so a list that has become empty also trims the
        // grid.
        CorrectObjNum(mgr.CurrGuideList.Count);

        if (mgr.CurrGuideList.Count <= 0)
        {//沒有資料了
            if (Visible)
            {//顯示中？
                //用消失UI的方式模仿強制ESC
                Disappear();
            }



            return;
        }

        Transform childTransform = null;
        Game.Logic.COneMissionGuideCtrl oneMissionG = null;
        UILabel uiLab = null;
        UILabel uiLabDesc = null;
        UIEventTrigger uiEventRigger = null;
        EventDelegate eventFunc = null;
        for (int i = 0; i < mgr.CurrGuideList.Count; ++i)
        {
            oneMissionG = mgr.CurrGuideList[i];
            childTransform = m_cReposGrid.transform.GetChild(i);

            if (null == oneMissionG || null == childTransform)
                continue;


            // This name is the only link between the row and its guide, because OnClickGuide
            // parses the ID back from it.
            childTransform.gameObject.name = string.Format(C_FmtContainerName, oneMissionG.FlowID);
            uiLab = Game.Utility.g_Func.GetChildComponent<UILabel>(childTransform.gameObject, C_LabTitleObjName);
            if (uiLab)
            {
                uiLab.text = oneMissionG.Title;
            }
            uiLabDesc = Game.Utility.g_Func.GetChildComponent<UILabel>(childTransform.gameObject, C_LabDescObjName);
            if (uiLabDesc)
            {
                uiLabDesc.text = oneMissionG.Curr_Desc;
            }


            uiEventRigger = childTransform.GetComponent<UIEventTrigger>();
            if (uiEventRigger)
            {
                // Clearing onClick before adding keeps a single handler per row across refreshes.
                // The parameter hands the row's own GameObject to OnClickGuide.
                eventFunc = new EventDelegate(this, @"OnClickGuide");
                eventFunc.parameters[0] = new EventDelegate.Parameter(childTransform.gameObject, @"gameObject");
                uiEventRigger.onClick.Clear();
                uiEventRigger.onClick.Add(eventFunc);
            }

            Game.Utility.g_Func.SetGOActive(childTransform, true);
        }


        if (m_cReposGrid)
        {
            //重新排列
            m_cReposGrid.Reposition();
            // After Reposition lays the rows out, the grid is moved back to its parent's origin.
            m_cReposGrid.transform.localPosition = Vector3.zero;
        }

    }

    /// <summary>
    /// Checks run in order: no player, team member (with message), no manager, unparsable name,
    /// repeat click, then stalling (with message). Only a click that passes all of these is
    /// recorded and sent.
    /// </summary>
    private void OnClickGuide(GameObject objClicked)
    {
        if (null == WL.InGamePlayer)
            return;

        //組隊中者
        if (Game.Type.Role.E_TeamStatus.Member == WL.InGamePlayer.TeamStatus)
        {
            UIHandle.AC_shortMsgForm.showMsg(@"组队中队员不可进行导航", 1f);
            return;
        }

        //play找CMissionGuideManager掌管目前
        if (null == WL.GameManager
            || null == WL.GameManager.MissionGuide)
            return;

        // Example: "Container_12" becomes "12" and parses to 12. Any other name fails TryParse and
        // only logs in debug builds.
        string strNum = objClicked.name.Replace(C_ContainerSampleName, string.Empty);
        int iClickedGuideID = 0;
        if (false == int.TryParse(strNum, out iClickedGuideID))
        {
            if (WL.IsDebug)
            {
                WL.DebugLog.AddWarningLog(objClicked.name + @"不是可觸發導航物件?");
            }
            return;
        }

        // This repeat check runs before the stall check, and LastClickID is set only after it. A
        // click blocked by stalling is therefore not recorded and can be tried again.
        if (LastClickID == iClickedGuideID)
            return;//點過了，防連點。
        else if (WL.InGamePlayer.isVender || WL.InGamePlayer.isStallPet ||
            WL.InGamePlayer.isStallUtensil)
        {
            UIHandle.AC_shortMsgForm.showMsg(@" 摆摊中，无法执行动作", 2f);
            return;
        }

        LastClickID = iClickedGuideID;
        WL.GameManager.MissionGuide.DoUIClickFun(iClickedGuideID);
    }

    /// <summary>
    /// After this, the next click on any guide with a non-zero ID, including the last one clicked,
    /// is sent to the manager.
    /// </summary>
    public void ClearGuideID()
    {
        LastClickID = 0;
    }
}
