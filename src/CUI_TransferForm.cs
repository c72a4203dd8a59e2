/*
 * Builds and drives a teleport-destination window. On creation it collects the close button, the
 * numbered map-point sprites and a scroll list whose row template is cloned into one row per
 * transfer-point record. Each time the window becomes visible it adds any missing rows and fills
 * them from DataMgrs.TransferPointData. It hides records that are empty or filtered out by the
 * player's ToolsKind, and binds each row button and its matching map-point toggle to the same
 * handlers, with zero-based row i paired with record and map point i+1. Confirming a reached point
 * sends a network message and closes the window; otherwise a short notice appears, and a 3-second
 * timer reverts the map highlight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Utility;
using Game.Data;
using Game.Connect;
using Game.Logic;

public class CUI_TransferForm : CBaseForm
{
    #region 结构数据
    /// <summary>
    /// 传送目标点的Toggle结构体
    /// </summary>
    public struct rOneMapObj
    {
        /// <summary>
        /// 传送目标点
        /// </summary>
        public UISprite m_MapPointObj;
        /// <summary>
        /// 传送目标点上的 toggle
        /// </summary>
        public UIToggle m_CurrentClickObj;
    }

    /// <summary>
    /// 传送目的地按钮结构体-完成传送任务
    /// </summary>
    public struct rOneTransferBtnObjs 
    {
        /// <summary>
        /// 自身
        /// </summary>
        public Transform m_parent_Transfer;
        /// <summary>
        /// 完成传送任务
        /// </summary>
        public UISprite m_Btn_complete;
        /// <summary>
        /// 传送点地点名称完成传送任务状态
        /// </summary>
        public UILabel m_Btn_complete_Label_location;
        /// <summary>
        /// 传送点地图名称完成传送任务状态
        /// </summary>
        public UILabel m_Btn_complete_Label_map;
        /// <summary>
        /// 传送点坐标完成传送任务状态
        /// </summary>
        public UILabel m_Btn_complete_Label_point;
        /// <summary>
        /// 传送点木人副本完成传送任务状态
        /// </summary>
        public UISprite m_Btn_complete_WoodManPic;
        /// <summary>
        /// 传送点木人副本等级完成传送任务状态
        /// </summary>
        public UILabel m_Btn_complete_Label_WoodManLv;

        /// <summary>
        /// 未完成传送任务
        /// </summary>
        public UISprite m_Btn_undone;
        /// <summary>
        /// 传送点地点名称未完成传送任务状态
        /// </summary>
        public UILabel m_Btn_undone_Label_location;
        /// <summary>
        /// 传送点地图名称未完成传送任务状态
        /// </summary>
        public UILabel m_Btn_undone_Label_map;
        /// <summary>
        /// 传送点坐标未完成传送任务状态
        /// </summary>
        public UILabel m_Btn_undone_Label_point;
        /// <summary>
        /// 未完成传送标记
        /// </summary>
        public UILabel m_Btn_undone_Label_undone;

        /// <summary>
        /// 传送目标点的黄框
        /// </summary>
        public UISprite m_Sprite_YellowFrame;
    }
    #endregion

    #region 变量
    /// <summary>
    /// Compared against rOneTransferPointData.Region to choose the map label text; any other region
    /// value leaves that label untouched, so it keeps whatever text it already had.
    /// </summary>
    private const byte C_MapRegion_Nautical = 1;//地图划分为海面大地图
    private const byte C_MapRegion_Mediterranean = 2;//地图划分为地中海

    /// <summary>
    /// Both placeholders use the integer "D" format, so ShowMapX and ShowMapY must be integer
    /// types; for example 120 and 45 render as "X:120 Y:45".
    /// </summary>
    private const string C_MapPointShowStyle = "X:{0:D} Y:{1:D}";
    
    /// <summary>
    /// Sprite names swapped onto a map point: the plain rudder is the resting icon, and the yellow
    /// one marks the point currently highlighted.
    /// </summary>
    private const string C_Icon_rudder = "Icon_rudder";
    private const string C_Icon_rudder_yellow = "Icon_rudder_yellow";
    
    private const string C_Btn_Close = "Btn_Close";

    /// <summary>
    /// Map-point sprites under this panel are recognised by containing "Point" and indexed by the
    /// number after it, so "Point7" fills slot 7.
    /// </summary>
    private const string C_Parent_Points = "Parent_Points";
    private const string C_Prefix_Point = "Point";

    private const string C_ScrollView_Transfer = "ScrollView_Transfer";

    private const string C_Grid_BtnList = "Grid_BtnList";
    /// <summary>
    /// Name of the row template inside the grid; it is cloned once per record and then hidden
    /// itself.
    /// </summary>
    private const string C_parent_Transfer = "parent_Transfer";

    /// <summary>
    /// Looked up under each cloned row; the complete and undone sub-panels share label names
    /// because each lookup is scoped to its own sub-panel.
    /// </summary>
    private const string C_Btn_complete = "Btn_complete";
    private const string C_Btn_complete_Label_location = "Label_location";
    private const string C_Btn_complete_Label_map = "Label_map";
    private const string C_Btn_complete_Label_point = "Label_point";
    private const string C_Btn_complete_WoodManPic = "Icon_Wood";
    private const string C_Btn_complete_Label_WoodManLv = "Label_WoodManLv";
    
    private const string C_Btn_undone = "Btn_undone";
    private const string C_Btn_undone_Label_location = "Label_location";
    private const string C_Btn_undone_Label_map = "Label_map";
    private const string C_Btn_undone_Label_point = "Label_point";
    private const string C_Btn_undone_Label_undone = "Label_undone";

    private const string C_Sprite_YellowFrame = "Sprite_YellowFrame";
    

    /// <summary>
    /// 滚动区域的面板
    /// </summary>
    private UIPanel m_ScrollView_Transfer_Panel;
    /// <summary>
    /// 滚动条
    /// </summary>
    UIScrollView m_ScrollView_Transfer;
    /// <summary>
    /// 滚动条播放器--平滑滚动
    /// </summary>
    private SpringPanel m_ScrollView_Transfer_SpringPanel;
    /// <summary>
    /// 2015-8-17 作用 -- 获取需要滚动到达的目的地
    /// </summary>
    private UIGrid m_ScrollView_Transfer_Grid;

    /// <summary>
    /// Row template found under the grid; it is only cloned in DoCreateTransferBtns and is hidden
    /// afterwards.
    /// </summary>
    private Transform m_parent_Transfer;

    /// <summary>
    /// 地图标记获取到的Obj
    /// </summary>
    private rOneMapObj[] m_MapPointObjs;

    /// <summary>
    /// 系统使用的初始SpringPanel的目的地
    /// </summary>
    private Vector3 m_v3InitSpringPanelTargetPos = new Vector3(260, 148, 0);

    /// <summary>
    /// 所有传送点相关结构
    /// </summary>
    private List<rOneTransferBtnObjs> m_OneTransferBtnObjsList = new List<rOneTransferBtnObjs>();

    /// <summary>
    ///  每页高亮的数量
    /// </summary>
    private int m_iPointCountPerPage = 6;
    #endregion

    #region 属性定义
    /// <summary>
    /// 窗体名字-必填
    /// </summary>
    public override string MyObjName
    {
        get { return "Form_Teleport"; }
    }

    /// <summary>
    /// Holds the OrderNum of the record awaiting confirmation, not a row index; DoTransfer sends it
    /// and DoDisappear zeroes it.
    /// </summary>
    private byte m_byTransferPointIdx;
    private byte mTransferPointIdx
    {
        get { return m_byTransferPointIdx; }
        set { m_byTransferPointIdx = value; }
    }
    /// <summary>
    /// Index into m_MapPointObjs of the map point currently drawn yellow; 0 means none, since slot
    /// 0 is never filled.
    /// </summary>
    private byte m_byCurShowMapPointIdx;
    private byte mCurShowMapPointIdx {
        get { return m_byCurShowMapPointIdx;}
        set { m_byCurShowMapPointIdx = value;}
    }

    /// <summary>
    /// One-based row number whose yellow frame is shown; 0 means no row has focus.
    /// </summary>
    private int m_iCurChooseTarget;
    #endregion

    #region 函数定义
    /// <summary>
    /// 创建操作
    /// </summary>
    public override void OnCreateDo()
    {
        if (FShowObj == null) { return; }

        int iCount = 0;
        int iForeachTmp = 0;

        if (m_OneTransferBtnObjsList != null)
        {
            // Emptying the cache makes DoCreateTransferBtns clone rows from zero, since it only
            // clones the shortfall between the record count and this list's length.
            m_OneTransferBtnObjsList.Clear();
        }

        #region 获取组件
        UIButton uiBtnClose = g_Func.GetChildComponent<UIButton>(FShowObj, C_Btn_Close);
        if (uiBtnClose != null)
        {
            // Clearing first prevents repeated creation from stacking DoDisappear handlers; the
            // delegate resolves the handler by method name, so the string must match the method.
            uiBtnClose.onClick.Clear();
            uiBtnClose.onClick.Add(new EventDelegate(this, "DoDisappear"));
        }

        UIPanel uiPanel_Points = g_Func.GetChildComponent<UIPanel>(FShowObj, C_Parent_Points);
        if (uiPanel_Points != null)
        {
            // The true argument includes inactive children, so hidden map points are indexed too.
            UISprite[] uiMapPoints = uiPanel_Points.gameObject.GetComponentsInChildren<UISprite>(true);
            if (uiMapPoints != null)
            {
                // The first pass counts sprites whose names contain the prefix, and the array gets
                // one extra slot so point numbers index it directly with slot 0 left empty; for
                // example, Point1 to Point5 give length 6.
                for (int i = 0; i < uiMapPoints.Length; i++)
                {
                    if (uiMapPoints[i].name.Contains(C_Prefix_Point))
                    {
                        iCount++;
                    }
                }
                m_MapPointObjs = new rOneMapObj[iCount + 1];
                for (int i = 0; i < uiMapPoints.Length; i++)
                {
                    // Sprites without a number after the prefix fail to parse and yield 0, which
                    // the range check skips. A number past the count, such as Point9 with five
                    // points, is dropped, and a repeated number keeps the last sprite found.
                    int.TryParse(uiMapPoints[i].name.Replace(C_Prefix_Point, string.Empty), out iForeachTmp);
                    if (iForeachTmp > 0 && iForeachTmp < m_MapPointObjs.Length)
                    {
                        m_MapPointObjs[iForeachTmp] = new rOneMapObj();
                        m_MapPointObjs[iForeachTmp].m_MapPointObj = uiMapPoints[i];
                    }
                }
            }
        }
        

        m_ScrollView_Transfer = g_Func.GetChildComponent<UIScrollView>(FShowObj, C_ScrollView_Transfer);
        if ( (bool)m_ScrollView_Transfer )
        {
            // The scroll view's starting local position becomes the rest position that
            // DoScrollToTarget offsets from, replacing the field's default.
            m_v3InitSpringPanelTargetPos = m_ScrollView_Transfer.transform.localPosition;
            m_ScrollView_Transfer_Grid = g_Func.GetChildComponent<UIGrid>(m_ScrollView_Transfer.gameObject, C_Grid_BtnList);
            if ((bool)m_ScrollView_Transfer_Grid)
            {
                m_parent_Transfer = g_Func.GetChildComponent<Transform>(m_ScrollView_Transfer_Grid.gameObject, C_parent_Transfer);
            }
            m_ScrollView_Transfer_Panel = g_Func.GetComponent<UIPanel>(m_ScrollView_Transfer.gameObject);
            if ( (bool)m_ScrollView_Transfer_Grid && (bool)m_ScrollView_Transfer_Panel && m_ScrollView_Transfer_Panel.clipping != UIPanel.ClippingMethod.None )
            {
                // Rows visible at once equals view height over row height, rounded up; for
                // example, 330 / 55 gives 6. This is computed only when the panel clips, so
                // otherwise the default of 6 stands.
                m_iPointCountPerPage = Mathf.CeilToInt(m_ScrollView_Transfer_Panel.GetViewSize().y / m_ScrollView_Transfer_Grid.cellHeight);
            }

            m_ScrollView_Transfer_SpringPanel = m_ScrollView_Transfer.GetComponent<SpringPanel>();
            // When no SpringPanel exists, SpringPanel.Begin adds one heading for the rest position
            // at strength 8, and it is then fetched and cached.
            if (m_ScrollView_Transfer_SpringPanel == null)
            {
                SpringPanel.Begin(m_ScrollView_Transfer.gameObject, m_v3InitSpringPanelTargetPos, 8f);
                m_ScrollView_Transfer_SpringPanel = m_ScrollView_Transfer.GetComponent<SpringPanel>();
            }
        }
        #endregion
    }

    /// <summary>
    /// 显示隐藏状态改变操作
    /// </summary>
    public override void OnShowStateChange()
    {
        if (FShowObj == null) { return; }

        // Only the transition to visible does any work; hiding leaves rows and bindings as they
        // are.
        if (Visible)
        {
            #region 创建Items
            // Rows must exist before DoSetTransferPointInfo fills them. Scrolling to point 1 never
            // passes the middle row, so the list springs back to its rest position.
            DoCreateTransferBtns();
            #endregion

            DoSetTransferPointInfo();
            DoScrollToTarget(1);
        }
    }

    /// <summary>
    /// Close path shared by the close button and DoTransfer: it reverts the map highlight, zeroes
    /// the player's ToolGridIdx and ToolsKind and both indices, and removes the row frame and any
    /// short notice before hiding the form.
    /// </summary>
    private void DoDisappear()
    {
        this.CloseShowMapPointHighlight();
        Cplayer tmpPlayer = WL.InGamePlayer;
        if (tmpPlayer != null)
        {
            tmpPlayer.ToolGridIdx = 0;
            tmpPlayer.ToolsKind = 0;
        }
        mTransferPointIdx = 0;
        mCurShowMapPointIdx = 0;
        this.ResetClickFocus();
        if (UIHandle.AC_shortMsgForm != null) { UIHandle.AC_shortMsgForm.Disappear(); }
        this.Disappear();
    }

    /// <summary>
    /// 按传送点数量补齐传送按钮
    /// </summary>
    private void DoCreateTransferBtns()
    {
        // Needs both the template and the grid; without either, no rows are created and the list
        // stays as it was.
        if (m_parent_Transfer == null) { return; }
        if (m_ScrollView_Transfer_Grid == null) { return; }

        GameObject goItem;
        int iNeedCount = 0;
        int iForeachTmp = 0;
        rOneTransferBtnObjs oneTransferBtnObjs;

        if (DataMgrs.TransferPointData != null)
        {
            iNeedCount = DataMgrs.TransferPointData.GetCount();
        }
        // Only the shortfall is cloned, so rows are added but never removed here; for example, 8
        // records with 5 cached rows clone 3 more. Surplus rows after the record count shrinks are
        // hidden by DoSetTransferPointInfo.
        iNeedCount -= m_OneTransferBtnObjsList.Count;
        for (int i = 1; i <= iNeedCount; i++)
        {
            iForeachTmp = m_OneTransferBtnObjsList.Count + 1;
            goItem = NGUITools.AddChild(m_ScrollView_Transfer_Grid.gameObject, m_parent_Transfer.gameObject);
            // The "(Clone)" suffix becomes a two-digit one-based number, so the third row is named
            // "parent_Transfer03".
            goItem.name = goItem.name.Replace("(Clone)", string.Format("{0:D2}", iForeachTmp));
            oneTransferBtnObjs = new rOneTransferBtnObjs();
            oneTransferBtnObjs.m_parent_Transfer = goItem.transform;

            oneTransferBtnObjs.m_Sprite_YellowFrame = g_Func.GetChildComponent<UISprite>(goItem, C_Sprite_YellowFrame);
            // New rows start with the frame hidden, labels empty and the level icon hidden;
            // DoSetTransferPointInfo fills them in.
            g_Func.SetGOActive(oneTransferBtnObjs.m_Sprite_YellowFrame, false);

            oneTransferBtnObjs.m_Btn_complete = g_Func.GetChildComponent<UISprite>(goItem, C_Btn_complete);
            if (oneTransferBtnObjs.m_Btn_complete)
            {
                oneTransferBtnObjs.m_Btn_complete_Label_location = g_Func.GetChildComponent<UILabel>(oneTransferBtnObjs.m_Btn_complete.gameObject, C_Btn_complete_Label_location);
                SetLabelText(oneTransferBtnObjs.m_Btn_complete_Label_location, string.Empty);
                oneTransferBtnObjs.m_Btn_complete_Label_map = g_Func.GetChildComponent<UILabel>(oneTransferBtnObjs.m_Btn_complete.gameObject, C_Btn_complete_Label_map);
                SetLabelText(oneTransferBtnObjs.m_Btn_complete_Label_map, string.Empty);
                oneTransferBtnObjs.m_Btn_complete_Label_point = g_Func.GetChildComponent<UILabel>(oneTransferBtnObjs.m_Btn_complete.gameObject, C_Btn_complete_Label_point);
                SetLabelText(oneTransferBtnObjs.m_Btn_complete_Label_point, string.Empty);

                oneTransferBtnObjs.m_Btn_complete_WoodManPic = g_Func.GetChildComponent<UISprite>(oneTransferBtnObjs.m_Btn_complete.gameObject, C_Btn_complete_WoodManPic);
                if (oneTransferBtnObjs.m_Btn_complete_WoodManPic != null) { g_Func.SetGOActive(oneTransferBtnObjs.m_Btn_complete_WoodManPic.gameObject, false); }
                oneTransferBtnObjs.m_Btn_complete_Label_WoodManLv = g_Func.GetChildComponent<UILabel>(oneTransferBtnObjs.m_Btn_complete.gameObject, C_Btn_complete_Label_WoodManLv);
                SetLabelText(oneTransferBtnObjs.m_Btn_complete_Label_WoodManLv, string.Empty);
            }

            oneTransferBtnObjs.m_Btn_undone = g_Func.GetChildComponent<UISprite>(goItem, C_Btn_undone);
            if (oneTransferBtnObjs.m_Btn_undone)
            {
                oneTransferBtnObjs.m_Btn_undone_Label_location = g_Func.GetChildComponent<UILabel>(oneTransferBtnObjs.m_Btn_undone.gameObject, C_Btn_undone_Label_location);
                SetLabelText(oneTransferBtnObjs.m_Btn_undone_Label_location, string.Empty);
                oneTransferBtnObjs.m_Btn_undone_Label_map = g_Func.GetChildComponent<UILabel>(oneTransferBtnObjs.m_Btn_undone.gameObject, C_Btn_undone_Label_map);
                SetLabelText(oneTransferBtnObjs.m_Btn_undone_Label_map, string.Empty);
                oneTransferBtnObjs.m_Btn_undone_Label_point = g_Func.GetChildComponent<UILabel>(oneTransferBtnObjs.m_Btn_undone.gameObject, C_Btn_undone_Label_point);
                SetLabelText(oneTransferBtnObjs.m_Btn_undone_Label_point, string.Empty);
                oneTransferBtnObjs.m_Btn_undone_Label_undone = g_Func.GetChildComponent<UILabel>(oneTransferBtnObjs.m_Btn_undone.gameObject, C_Btn_undone_Label_undone);
            }

            m_OneTransferBtnObjsList.Add(oneTransferBtnObjs);
        }

        // The template is hidden after cloning so it does not appear as a row itself, and the grid
        // component is switched on.
        g_Func.SetGOActive(m_parent_Transfer, false);
        m_ScrollView_Transfer_Grid.enabled = true;
    }
    /// <summary>
    /// 设置所有传送点的显示信息
    /// </summary>
    private void DoSetTransferPointInfo()
    {
        int iTotalCount = 0;
        int iForeachTmp = 0;
        bool bExits = false;
        bool bIsArrived = false;
        byte byBitValue = 0;
        ushort usBitID = 0;
        rOneTransferPointData oneTransferPointData = new rOneTransferPointData();
        UIButton uiBtn;
        UIToggle uiToggle;
        EventDelegate onToggleEvent;

        // Without the in-game player nothing is refreshed, since the filter and arrival checks
        // read its ToolsKind.
        Cplayer Myself = WL.InGamePlayer;
        if (Myself == null) { return; }

        if (DataMgrs.TransferPointData != null)
        {
            iTotalCount = DataMgrs.TransferPointData.GetCount();
        }

        for (int i = 0; i < m_OneTransferBtnObjsList.Count; i++)
        {
            // Rows past the record count are hidden along with their map point.
            bExits = i < iTotalCount;
            g_Func.SetGOActive(m_OneTransferBtnObjsList[i].m_parent_Transfer, bExits);
            if (!bExits)
            {
                SetMapPointObjActive((byte)i, false);
                continue;
            }

            iForeachTmp = i+1;
            // Record ids are one-based, so row i reads record i+1; a record whose OrderNum, MarkID
            // or SceneID is zero is treated as empty, and its row and map point are hidden.
            oneTransferPointData = DataMgrs.TransferPointData.GetData((byte)iForeachTmp);

            // 2015-7-3 功能表中可能存在空数据.那就不要再搞 传送板 了
            if (oneTransferPointData.OrderNum == 0) 
            {
                SetMapPointObjActive((byte)i, false);
                continue; 
            }
            if (oneTransferPointData.MarkID == 0) 
            {
                SetMapPointObjActive((byte)i, false);
                continue; 
            }
            if (oneTransferPointData.SceneID == 0) 
            {
                SetMapPointObjActive((byte)i, false);
                continue; 
            }
            
            // 检查物品信息 2015-8-7
            if ( (Myself.ToolsKind == 1) || (Myself.ToolsKind == 2) )
            {
                // With ToolsKind 1 or 2, records whose OpenToWho is 2 are hidden; with ToolsKind
                // 3, those whose OpenToWho is 3 are hidden; any other kind hides none.
                if (oneTransferPointData.OpenToWho == 2)
                {
                    SetMapPointObjActive((byte)i, false);
                    continue;
                }
            }
            else if (Myself.ToolsKind == 3)
            {
                if (oneTransferPointData.OpenToWho == 3)
                {
                    SetMapPointObjActive((byte)i, false);
                    continue;
                }
            }
            SetMapPointObjActive((byte)i, true);
            

            // A point counts as reached by default. Only with ToolsKind 3 is it checked: the
            // record's mark gives a bit id, and a nonzero DetectBitMission result means reached.
            bIsArrived = true;
            if (Myself.ToolsKind == 3)
            {
                usBitID = DataMgrs.MarkData.FindOne(oneTransferPointData.MarkID).BitID;
                byBitValue = (byte)WL.GameManager.HumManage.DetectBitMission(usBitID);
                bIsArrived = byBitValue > 0;
            }

            // This one-based number is shared by the row button, the map-point slot and
            // SetClickFocus. The arrival flag is captured into the delegates now, so it stays as
            // computed until the next refresh.
            int iReferenceCountTmp = i+1;

            #region 处理对应传送点相关按钮 2015-7-3
            if (m_OneTransferBtnObjsList[i].m_parent_Transfer)
            {
                uiBtn = g_Func.GetComponent<UIButton>(m_OneTransferBtnObjsList[i].m_parent_Transfer.gameObject);
                if (uiBtn)
                {
                    // Clearing before adding keeps repeated refreshes from stacking handlers; when
                    // the button is clicked, CheckIsArrive's two parameters are filled from this
                    // delegate.
                    uiBtn.onClick.Clear();
                    onToggleEvent = new EventDelegate(this, "CheckIsArrive");
                    onToggleEvent.parameters[0].value = iReferenceCountTmp;
                    onToggleEvent.parameters[1].value = bIsArrived;
                    uiBtn.onClick.Add(onToggleEvent);
                }
            }
            #endregion

            #region 处理对应下标传送点的拖拽互动 2015-7-3
            // A map toggle is wired only when the slot exists and holds a sprite, so rows beyond
            // the map's numbered points get a button but no toggle.
            if(iReferenceCountTmp < m_MapPointObjs.Length && m_MapPointObjs[iReferenceCountTmp].m_MapPointObj)
            {
                uiToggle = g_Func.GetComponent<UIToggle>(m_MapPointObjs[iReferenceCountTmp].m_MapPointObj.gameObject);
                if (uiToggle)
                {
                    for (int k = 0; k < uiToggle.transform.childCount; k++)
                    {
                        // The toggle's children are hidden and activeSprite is cleared, so
                        // checking it switches no visual child; only the rudder icon swap marks
                        // the choice.
                        g_Func.SetGOActive(uiToggle.transform.GetChild(k), false);
                    }
                    uiToggle.activeSprite = null;

                    // Handlers are cleared before value is reset and re-added afterwards, so
                    // setting value to false here does not invoke ClickMapObj. optionCanBeNone
                    // lets every toggle in the group be off at once, which
                    // CloseShowMapPointHighlight relies on.
                    uiToggle.onChange.Clear();
                    uiToggle.group = Game.Const.gFormConst.C_Transfer_GroupNo;
                    uiToggle.optionCanBeNone = true;
                    uiToggle.value = false;
                    onToggleEvent = new EventDelegate(this, "ClickMapObj");
                    onToggleEvent.parameters[0].value = iReferenceCountTmp;
                    onToggleEvent.parameters[1].value = bIsArrived;
                    onToggleEvent.parameters[2].value = uiToggle;
                    uiToggle.onChange.Add(onToggleEvent);
                    m_MapPointObjs[iReferenceCountTmp].m_CurrentClickObj = uiToggle;
                }
            }
            #endregion
            #region 处理对应传送点相关面板 2015-7-3
            // Exactly one of the two sub-panels is shown per row, matching bIsArrived.
            g_Func.SetGOActive(m_OneTransferBtnObjsList[i].m_Btn_complete, bIsArrived);
            g_Func.SetGOActive(m_OneTransferBtnObjsList[i].m_Btn_undone, !bIsArrived);
            if (bIsArrived)
            {
                SetLabelText(m_OneTransferBtnObjsList[i].m_Btn_complete_Label_location, oneTransferPointData.MapName);

                if (oneTransferPointData.Region == C_MapRegion_Nautical) { SetLabelText(m_OneTransferBtnObjsList[i].m_Btn_complete_Label_map, "航海大地图"); }
                else if (oneTransferPointData.Region == C_MapRegion_Mediterranean) { SetLabelText(m_OneTransferBtnObjsList[i].m_Btn_complete_Label_map, "地中海"); }
                SetLabelText(m_OneTransferBtnObjsList[i].m_Btn_complete_Label_point, string.Format(C_MapPointShowStyle, oneTransferPointData.ShowMapX, oneTransferPointData.ShowMapY));

                // The level icon and label are only ever switched on here, so a level of 0 leaves
                // them as they were; a level of 5 shows "Lv5".
                if (oneTransferPointData.TargetObjLv > 0)
                {
                    if (m_OneTransferBtnObjsList[i].m_Btn_complete_WoodManPic != null) { g_Func.SetGOActive(m_OneTransferBtnObjsList[i].m_Btn_complete_WoodManPic.gameObject, true); }
                    if (m_OneTransferBtnObjsList[i].m_Btn_complete_Label_WoodManLv != null) { g_Func.SetGOActive(m_OneTransferBtnObjsList[i].m_Btn_complete_Label_WoodManLv.gameObject, true); SetLabelText(m_OneTransferBtnObjsList[i].m_Btn_complete_Label_WoodManLv, string.Format("Lv{0:D}", oneTransferPointData.TargetObjLv)); }
                }
            }
            else
            {
                SetLabelText(m_OneTransferBtnObjsList[i].m_Btn_undone_Label_location, oneTransferPointData.MapName);
                if (oneTransferPointData.Region == C_MapRegion_Nautical) { SetLabelText(m_OneTransferBtnObjsList[i].m_Btn_undone_Label_map, "航海大地图"); }
                else if (oneTransferPointData.Region == C_MapRegion_Mediterranean) { SetLabelText(m_OneTransferBtnObjsList[i].m_Btn_undone_Label_map, "地中海"); }
                SetLabelText(m_OneTransferBtnObjsList[i].m_Btn_undone_Label_point, string.Format(C_MapPointShowStyle, oneTransferPointData.ShowMapX, oneTransferPointData.ShowMapY));
            }
            #endregion
        }
    }

    /// <summary>
    /// 点击传送按钮的回调 -- 已到达时询问传送, 否则提示未到达
    /// </summary>
    /// <param name="iPointIdx"></param>
    /// <param name="bIsArrive"></param>
    private void CheckIsArrive(int iPointIdx, bool bIsArrive)
    {
        // Shared by row buttons and map toggles; after either branch, the row's yellow frame moves
        // to this one-based index.
        if (bIsArrive)
        {
            DoAskTransfer(iPointIdx);
        }
        else
        {
            DoShowUndoneMsg(iPointIdx);
        }
        
        SetClickFocus(iPointIdx);
    }

    /// <summary>
    /// 点击了传送点的Toggle状态的按钮回调
    /// </summary>
    /// <param name="iPointIdx"></param>
    /// <param name="bIsArrive"></param>
    private void ClickMapObj(int iPointIdx, bool bIsArrive, UIToggle uiToggle)
    {
        if (uiToggle == null) { return; }
        // onChange fires for both checking and unchecking, and only checking proceeds, so the
        // uncheck done by CloseShowMapPointHighlight returns here at once.
        if (uiToggle.value == false) { return; }
        
        CheckIsArrive(iPointIdx, bIsArrive);
        // Map clicks also scroll the list; row clicks do not, because only CheckIsArrive is bound
        // to the buttons.
        DoScrollToTarget(iPointIdx);
    }

    /// <summary>
    /// 约定:单个传送目标所占有的高度为 55.6f
    /// </summary>
    /// <param name="iPointIdx"></param>
    private void DoScrollToTarget(int iPointIdx)
    {
        // A non-positive rows-per-page value disables scrolling.
        if (m_iPointCountPerPage <= 0) { return; }
        if (m_ScrollView_Transfer_SpringPanel != null && m_ScrollView_Transfer != null)
        {
            // Points up to half a page, rounded up, keep the rest position; later ones push the
            // content up one row per step past the middle. For example, 6 per page gives a middle
            // of 3, so point 5 adds 2 × cellHeight to y.
            int iMiddlePoint = Mathf.CeilToInt(m_iPointCountPerPage / 2f);
            Vector3 v3targetPosMove = m_v3InitSpringPanelTargetPos;
            if (iPointIdx > iMiddlePoint)
            {
                iMiddlePoint = iPointIdx - iMiddlePoint;
                if (m_ScrollView_Transfer_Grid != null)
                {
                    v3targetPosMove.y += iMiddlePoint * m_ScrollView_Transfer_Grid.cellHeight;
                }
                else
                {
                    // Fallback row height used when no grid was found.
                    v3targetPosMove.y += iMiddlePoint * 55.6f;
                }
            }
            // Begin retargets the SpringPanel at strength 8 toward the computed position, and the
            // cached component is switched on.
            SpringPanel.Begin(m_ScrollView_Transfer.gameObject, v3targetPosMove, 8f);
            m_ScrollView_Transfer_SpringPanel.enabled = true;
        }
    }

    /// <summary>
    /// 到达式-询问是否传送
    /// </summary>
    /// <param name="iPointIdx"></param>
    private void DoAskTransfer(int iPointIdx)
    {
        // The highlight is shown even when the checks below stop the request.
        this.ShowMapPointHighlight(iPointIdx);

        // iPointIdx is the one-based record id, matching how the delegates were bound.
        rOneTransferPointData oneTransferPointData = DataMgrs.TransferPointData.GetData((byte)iPointIdx);
        
        // 2015-7-4 功能表中可能存在空数据.那就不要再搞 传送板 了
        if (oneTransferPointData.OrderNum == 0) { return; }
        if (oneTransferPointData.SceneID == 0) { return; }
        
        if (!this.CheckCanTransfer(oneTransferPointData))
        {
            UIHandle.AC_shortMsgForm.Disappear();
            return;
        }
        UIHandle.AC_shortMsgForm.Disappear();
        // The record's OrderNum, not the row index, is kept for DoTransfer; the dialog then calls
        // DoTransfer or DoNoTransfer.
        mTransferPointIdx = oneTransferPointData.OrderNum;
        UIHandle.WarningMsgForm.showMsg(this.DoTransfer, this.DoNoTransfer, string.Format("传送至{0:S}，是否确定？", oneTransferPointData.MapName));
    }

    /// <summary>
    /// Returns true only when a player exists, the record is non-empty, the player's SceneNum
    /// differs from the record's SceneID, and ThingManage.CheckAndUseTransfer accepts the player's
    /// ToolGridIdx and ToolsKind. The same-scene case also posts a two-second notice.
    /// </summary>
    private bool CheckCanTransfer(rOneTransferPointData OneTransferPointData)
    {
        bool bCanTransfer = false;
        Cplayer Myself = WL.InGamePlayer;
        if (Myself == null) { return bCanTransfer; }

        if (OneTransferPointData.OrderNum == 0) { return bCanTransfer; }
        if (OneTransferPointData.SceneID == 0) { return bCanTransfer; }

        
        if (Myself.SceneNum == OneTransferPointData.SceneID) { UIHandle.AC_shortMsgForm.showMsg("同场景不可使用", 2.0f); return bCanTransfer; }

        if (!WL.GameManager.ThingManage.CheckAndUseTransfer(Myself.ToolGridIdx, Myself.ToolsKind)) { return bCanTransfer; }
        
        bCanTransfer = true;
        return bCanTransfer;
    }

    private void DoTransfer()
    {
        Cplayer Myself = WL.InGamePlayer;
        if (Myself == null) { return; }

        // The payload is the stored OrderNum, tool slot and tool kind, each turned into one char
        // by ByteToChar and joined in that order. It is built before DoDisappear, which zeroes all
        // three.
        WL.GameManager.FConnect.SedMessage(23, 89, 
            CBaseConnect.ByteToChar(mTransferPointIdx) + CBaseConnect.ByteToChar(Myself.ToolGridIdx) + CBaseConnect.ByteToChar(Myself.ToolsKind));
        this.DoDisappear();
    }


    /// <summary>
    /// 2015-7-7 取消传送事件
    /// </summary>
    private void DoNoTransfer()
    {
        // Cancelling reverts the map highlight and row frame but leaves the player's tool fields
        // set and the form open.
        CloseShowMapPointHighlight();
        this.ResetClickFocus();
    }

    /// <summary>
    /// An unreached point still gets the map highlight, but only a two-second notice instead of a
    /// dialog.
    /// </summary>
    private void DoShowUndoneMsg(int iPointIdx)
    {
        UIHandle.AC_shortMsgForm.Disappear();
        this.ShowMapPointHighlight(iPointIdx);
        UIHandle.AC_shortMsgForm.showMsg("未曾造访过该场景，无法进行传送", 2.0f);
    }

    /// <summary>
    /// Null-tolerant, so rows missing a label just skip it.
    /// </summary>
    private void SetLabelText(UILabel uilab, string strText)
    {
        if (uilab == null) { return; }
        uilab.text = strText;
    }

    #region 传送点地图外观设置
    /// <summary>
    /// 传送点高亮显示
    /// </summary>
    /// <param name="iPointIdx"></param>
    private void ShowMapPointHighlight(int iPointIdx)
    {
        // Re-selecting the highlighted point does nothing, leaving its pending 3-second revert in
        // place.
        if (mCurShowMapPointIdx > 0 && mCurShowMapPointIdx == iPointIdx) { return; }

        string strFuncName = "CloseShowMapPointHighlight";
        // Any pending revert is cancelled before switching so it cannot clear the new highlight
        // early; the new point is reverted 3 seconds later through Invoke by method name.
        if (IsInvoking(strFuncName)) { this.CancelInvoke(strFuncName);  }
        CloseShowMapPointHighlight();
        mCurShowMapPointIdx = (byte)iPointIdx;
        SetMapPointPic(mCurShowMapPointIdx, C_Icon_rudder_yellow);
        base.Invoke(strFuncName, 3.0f);
    }
    /// <summary>
    /// 关闭传送点高亮显示
    /// </summary>
    private void CloseShowMapPointHighlight()
    {
        // Resets the icon, unchecks the map toggle (which ClickMapObj ignores) and marks none
        // highlighted; with index 0, only the index reset has effect, since slot 0 is skipped.
        SetMapPointPic(mCurShowMapPointIdx, C_Icon_rudder);
        if (mCurShowMapPointIdx > 0 && mCurShowMapPointIdx < (uint)m_MapPointObjs.Length)
        {
            if (m_MapPointObjs[mCurShowMapPointIdx].m_CurrentClickObj)
            {
                m_MapPointObjs[mCurShowMapPointIdx].m_CurrentClickObj.value = false;
            }
        }
        mCurShowMapPointIdx = 0;
    }

    /// <summary>
    /// 设置传送点图片
    /// </summary>
    /// <param name="byIdx"></param>
    /// <param name="Picname"></param>
    private void SetMapPointPic(byte byIdx, string Picname)
    {
        // Slot 0, out-of-range indices and slots without a sprite are skipped.
        if(byIdx > 0 && byIdx < m_MapPointObjs.Length && m_MapPointObjs[byIdx].m_MapPointObj)
        {
            g_Func.SetspriteName(m_MapPointObjs[byIdx].m_MapPointObj, Picname);
        }
    }

    /// <summary>
    /// 设置传送点节点的启用状态
    /// </summary>
    /// <param name="byIdx"></param>
    /// <param name="bActive"></param>
    private void SetMapPointObjActive(byte byIdx, bool bActive)
    {
        // Takes a zero-based row index: the row is byIdx and its map point is byIdx+1, so row 0
        // pairs with Point1.
        if (byIdx < m_OneTransferBtnObjsList.Count) { g_Func.SetGOActive(m_OneTransferBtnObjsList[byIdx].m_parent_Transfer, bActive); }

        byIdx++;
        if (byIdx < m_MapPointObjs.Length && m_MapPointObjs[byIdx].m_MapPointObj)
        {
            g_Func.SetGOActive(m_MapPointObjs[byIdx].m_MapPointObj, bActive);
        }
    }
    #endregion


    /// <summary>
    /// 设置目标点获得操作焦点
    /// </summary>
    /// <param name="iPointIdx"></param>
    private void SetClickFocus(int iPointIdx)
    {
        // Takes a one-based index and ignores 0, a repeat of the current target, or a number past
        // the row count.
        if (iPointIdx <= 0) {return;}
        if (m_iCurChooseTarget == iPointIdx) { return; }
        if (iPointIdx > m_OneTransferBtnObjsList.Count) { return; }

        ResetClickFocus();
        m_iCurChooseTarget = iPointIdx;
        // Row n's frame lives at list index n-1.
        g_Func.SetGOActive(m_OneTransferBtnObjsList[m_iCurChooseTarget - 1].m_Sprite_YellowFrame, true);
    }

    private void ResetClickFocus()
    {
        // Nothing is cleared when no row has focus or the stored index is past the row count.
        if (m_iCurChooseTarget <= 0) { return; }
        if (m_iCurChooseTarget > m_OneTransferBtnObjsList.Count) { return; }

        g_Func.SetGOActive(m_OneTransferBtnObjsList[m_iCurChooseTarget-1].m_Sprite_YellowFrame, false);
        m_iCurChooseTarget = 0;
    }
    #endregion
}
