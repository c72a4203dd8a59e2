/*
 * Lets the player browse lost equipment held by the game manager's lost-property manager, six
 * items per page, pick any number of them and pay green diamonds to get them back. Creation clones
 * one template slot into six and wires every button by method name. Each time the form is shown it
 * reloads the list, returns to page 1 and clears the selection. Selections are kept as server
 * array indices, so they survive paging, and the cost is 20 per selected item. Confirming sends
 * the selected indices to the server and closes the form.
 */
using UnityEngine;
using Game.Utility;
using Game.Logic;
using static Game.Data.DataMgrs;
using System.Collections.Generic;
using System;

/// <summary>
/// Form_LostProperty：失物招领
/// </summary>
public class CUI_LostPropertyForm : CBaseForm {

    /// <summary>
    /// 一页显示物件数量
    /// </summary>
    private const byte C_CountPerPage = 6;

    /// <summary>
    /// 预制名：Btn_Close
    /// </summary>
    private const string C_Btn_Close = "Btn_Close";

    /// <summary>
    /// 预制名：Btn_determine
    /// </summary>
    private const string C_Btn_determine = "Btn_determine";

    /// <summary>
    /// 预制名：LArrowBtn
    /// </summary>
    private const string C_LArrowBtn = "LArrowBtn";

    /// <summary>
    /// 预制名：RArrowBtn
    /// </summary>
    private const string C_RArrowBtn = "RArrowBtn";

    /// <summary>
    /// 预制名：Label_Page
    /// </summary>
    private const string C_Label_Page = "Label_Page";

    /// <summary>
    /// 预制名：Label_Cost
    /// </summary>
    private const string C_Label_Cost = "Label_Cost";

    /// <summary>
    /// 预制名：EquipGrid
    /// </summary>
    private const string C_EquipGrid = "EquipGrid";

    /// <summary>
    /// 预制名：BG_Parent
    /// </summary>
    private const string C_BG_Parent = "BG_Parent";

    /// <summary>
    /// 预制名：BG_UnSelect
    /// </summary>
    private const string C_BG_UnSelect = "BG_UnSelect";

    /// <summary>
    /// 预制名：BG_Select
    /// </summary>
    private const string C_BG_Select = "BG_Select";

    /// <summary>
    /// 预制名：EquipObj
    /// </summary>
    private const string C_EquipObj = "EquipObj";

    /// <summary>
    /// 预制名：EquipPic
    /// </summary>
    private const string C_EquipPic = "EquipPic";

    /// <summary>
    /// 预制名：Label_EquipName
    /// </summary>
    private const string C_Label_EquipName = "Label_EquipName";

    /// <summary>
    /// 默认关闭按钮
    /// </summary>
    private UIButton m_Btn_Close;

    /// <summary>
    /// 确定按钮
    /// </summary>
    private UIButton m_Btn_determine;

    /// <summary>
    /// 前一页
    /// </summary>
    private UIButton m_LArrowBtn;

    /// <summary>
    /// 后一页
    /// </summary>
    private UIButton m_RArrowBtn;

    /// <summary>
    /// 页码
    /// </summary>
    private UILabel m_Label_Page;

    /// <summary>
    /// 招领费用
    /// </summary>
    private UILabel m_Label_Cost;

    /// <summary>
    /// 装备栏
    /// </summary>
    private UIGrid m_EquipGrid;

    /// <summary>
    /// 失物管理器的引用
    /// </summary>
    private CLostPropertyManager mLostPropertyManager;

    /// <summary>
    /// 装备格子
    /// </summary>
    private CEquipObjInfo[] m_CEquipObjInfoList = new CEquipObjInfo[C_CountPerPage + 1];

    /// <summary>
    /// 当前页
    /// </summary>
    private int m_iCurrentPage = 1;

    /// <summary>
    /// 最大页数
    /// </summary>
    private int m_iMaxPage = 1;

    /// <summary>
    /// Server array indices of the items picked so far, across all pages; an index appears at most
    /// once because DoSelect toggles it in or out.
    /// </summary>
    private List<int> m_SelectIdxList = new List<int>();

    /// <summary>
    /// 对象名称
    /// </summary>
    public override string MyObjName
    {
        get { return ("Form_LostProperty"); }
    }

    /// <summary>
    /// 当前页
    /// </summary>
    public int miCurrentPage
    {
        get { return m_iCurrentPage; }
        private set { m_iCurrentPage = value; }
    }

    /// <summary>
    /// 最大页数
    /// </summary>
    public int miMaxPage
    {
        get { return m_iMaxPage; }
        private set { m_iMaxPage = value; }
    }

    #region Base
    /// <summary>
    /// 当窗体创建时需要做的事情在此(当然以后还有Init)
    /// </summary>
    public override void OnCreateDo()
    {
        if (FShowObj == null)
        {
            return;
        }

        Transform TFChild;

        // Each button's click list is cleared before its handler is added, so only that handler
        // remains; handlers are bound by method name, so renaming DoDisappear, DoGetBack, DPrePage
        // or DNextPage breaks them.
        m_Btn_Close = g_Func.GetChildComponent<UIButton>(FShowObj, C_Btn_Close);
        if (m_Btn_Close != null)
        {
            m_Btn_Close.onClick.Clear();
            m_Btn_Close.onClick.Add(new EventDelegate(this, "DoDisappear"));
        }

        m_Btn_determine = g_Func.GetChildComponent<UIButton>(FShowObj, C_Btn_determine);
        if (m_Btn_determine != null)
        {
            m_Btn_determine.onClick.Clear();
            m_Btn_determine.onClick.Add(new EventDelegate(this, "DoGetBack"));
        }

        m_LArrowBtn = g_Func.GetChildComponent<UIButton>(FShowObj, C_LArrowBtn);
        if (m_LArrowBtn != null)
        {
            m_LArrowBtn.onClick.Clear();
            m_LArrowBtn.onClick.Add(new EventDelegate(this, "DPrePage"));
        }

        m_RArrowBtn = g_Func.GetChildComponent<UIButton>(FShowObj, C_RArrowBtn);
        if (m_RArrowBtn != null)
        {
            m_RArrowBtn.onClick.Clear();
            m_RArrowBtn.onClick.Add(new EventDelegate(this, "DNextPage"));
        }

        m_Label_Page = g_Func.GetChildComponent<UILabel>(FShowObj, C_Label_Page);
        // Before any list is loaded, the page label reads 1/1 and the cost label shows 0.
        SetPageInfo(1);

        m_Label_Cost = g_Func.GetChildComponent<UILabel>(FShowObj, C_Label_Cost);
        SetCostInfo(0);

        m_EquipGrid = g_Func.GetChildComponent<UIGrid>(FShowObj, C_EquipGrid);
        if (m_EquipGrid)
        {
            TFChild = g_Func.GetChildComponent<Transform>(FShowObj, C_EquipObj);
            if (TFChild)
            {
                UIButton TempBtn;
                EventDelegate Temp_ED;
                // Slots are numbered 1 to 6 and array entry 0 is never filled, which is why the
                // array holds C_CountPerPage + 1 entries and every slot check rejects index 0.
                for (int i = 1; i <= C_CountPerPage; i++)
                {
                    m_CEquipObjInfoList[i] = new CEquipObjInfo();

                    if (i == 1)
                    {
                        // The prefab's own EquipObj becomes slot 1, and slots 2 to 6 are copies of
                        // it added under the same parent, so all six share its child layout.
                        m_CEquipObjInfoList[i].m_EquipObj = TFChild.gameObject;
                    }
                    else
                    {
                        m_CEquipObjInfoList[i].m_EquipObj = NGUITools.AddChild(TFChild.parent.gameObject, TFChild.gameObject);
                    }

                    if (m_CEquipObjInfoList[i].m_EquipObj)
                    {
                        // Names come out as EquipObj01 to EquipObj06.
                        m_CEquipObjInfoList[i].m_EquipObj.name = string.Format("EquipObj{0:D2}", i);

                        TempBtn = g_Func.GetChildComponent<UIButton>(m_CEquipObjInfoList[i].m_EquipObj, C_BG_Parent);
                        if (TempBtn)
                        {
                            TempBtn.onClick.Clear();
                            Temp_ED = new EventDelegate(this, "DoSelect");
                            // The slot number is stored as the delegate's first parameter, so
                            // clicking the background of slot 3 calls DoSelect(3).
                            Temp_ED.parameters[0].value = i;
                            TempBtn.onClick.Add(Temp_ED);

                            m_CEquipObjInfoList[i].m_BG_UnSelect = g_Func.GetChildComponent<UISprite>(TempBtn.gameObject, C_BG_UnSelect);
                            g_Func.SetGOActive(m_CEquipObjInfoList[i].m_BG_UnSelect, true);

                            m_CEquipObjInfoList[i].m_BG_Select = g_Func.GetChildComponent<UISprite>(TempBtn.gameObject, C_BG_Select);
                            g_Func.SetGOActive(m_CEquipObjInfoList[i].m_BG_Select, false);
                        }

                        m_CEquipObjInfoList[i].m_EquipPic = g_Func.GetChildComponent<UISprite>(m_CEquipObjInfoList[i].m_EquipObj, C_EquipPic);
                        m_CEquipObjInfoList[i].m_Label_EquipName = g_Func.GetChildComponent<UILabel>(m_CEquipObjInfoList[i].m_EquipObj, C_Label_EquipName);

                        ClearEquipObjShow(i);
                    }
                }
            }

            m_EquipGrid.enabled = true;
        }
    }

    /// <summary>
    /// 当显示状态改变时需要做的事情在此
    /// </summary>
    public override void OnShowStateChange()
    {
        // The form is only allowed while the event manager reports an event in progress; otherwise
        // a visible form hides itself and nothing is loaded.
        if (!WL.GameManager.EventManage.DoingEvent)
        {
            if (Visible)
            {
                Visible = false;
            }

            return;
        }

        if (FShowObj == null)
        {
            return;
        }

        if (Visible)
        {
            OnAppearDo();
        }
        else
        {
        }
    }

    /// <summary>
    /// 当显示时需要做的事情在此
    /// </summary>
    private void OnAppearDo()
    {
        // State is rebuilt on every show: the manager reference is fetched again, paging returns
        // to page 1 and earlier selections are dropped.
        mLostPropertyManager = WL.GameManager != null ? WL.GameManager.LostPropertyManager : null;

        miCurrentPage = 1;
        miMaxPage = 1;
        m_SelectIdxList.Clear();

        if (mLostPropertyManager != null && mLostPropertyManager.mLostEquipInfoList.Count > 0)
        {
            // The page count rounds up: 13 items give (13 - 1) / 6 + 1 = 3 pages, 6 items give 1,
            // and an empty or missing list keeps 1.
            miMaxPage = (mLostPropertyManager.mLostEquipInfoList.Count - 1) / C_CountPerPage + 1;
        }

        SetCostInfo(0);
        SetPageInfo(miCurrentPage);

        FreshItemInfo();
    }
    #endregion

    #region Event
    /// <summary>
    /// 关闭界面
    /// </summary>
    private void DoDisappear()
    {
        // Closing drops the manager reference and every selection, so nothing picked carries over
        // to the next opening; the item popup is closed before the form disappears.
        this.mLostPropertyManager = null;

        this.miCurrentPage = 1;
        this.miMaxPage = 1;
        this.m_SelectIdxList.Clear();
        this.ClearAllEquipObjShow();

        if (CMainForm.Instance != null)
        {
            CMainForm.Instance.PopInfoClose();
        }

        Disappear();
    }

    /// <summary>
    /// 选中指定物品
    /// </summary>
    /// <param name="iIdx"></param>
    private void DoSelect(int iIdx)
    {
        // Ignores slot 0, slots past 6 and slots that show no item, whose m_iServerAryIdx was
        // reset to 0.
        if (iIdx == 0 || iIdx > C_CountPerPage)
        {
            return;
        }

        if (m_CEquipObjInfoList[iIdx] == null)
        {
            return;
        }

        if (m_CEquipObjInfoList[iIdx].m_iServerAryIdx <= 0)
        {
            return;
        }

        // Clicking toggles the item: an unpicked item is added and highlighted, and a picked one
        // is removed and unhighlighted.
        if (m_SelectIdxList.IndexOf(m_CEquipObjInfoList[iIdx].m_iServerAryIdx) == -1)
        {
            m_SelectIdxList.Add(m_CEquipObjInfoList[iIdx].m_iServerAryIdx);
            SetSelectActive(iIdx, true);
        }
        else
        {
            m_SelectIdxList.Remove(m_CEquipObjInfoList[iIdx].m_iServerAryIdx);
            SetSelectActive(iIdx, false);
        }

        // The cost is recomputed from the selection size, so three picked items show 60.
        SetCostInfo(m_SelectIdxList.Count * 20);

        // The item popup is shown for the clicked item whether the click picked or unpicked it.
        ShowItemHintInfo(m_CEquipObjInfoList[iIdx].m_iServerAryIdx);
    }

    /// <summary>
    /// 领回装备
    /// </summary>
    private void DoGetBack()
    {
        if (m_SelectIdxList.Count == 0)
        {
            return;
        }

        int iCostValue = m_SelectIdxList.Count * 20;
        Cplayer player = WL.InGamePlayer;

        if (player == null)
        {
            return;
        }

        if (WL.GameManager == null)
        {
            return;
        }

        if (WL.GameManager.ShoppingManager == null)
        {
            return;
        }

        // The cost is checked against the shopping manager's SavePoint before asking; if the
        // balance is too low, a short message is shown and nothing else happens.
        if (iCostValue > WL.GameManager.ShoppingManager.SavePoint)
        {
            UIHandle.AC_shortMsgForm.showMsg("拥有绿钻不足", 2);
            return;
        }

        // The NGUI color tags show the count and cost in red. Payment goes ahead only if the
        // player chooses DoOk in the warning dialog, and DoNothing leaves the selection as it is.
        string strMsg = "提领失物 [FF0000]" + m_SelectIdxList.Count.ToString() + "[FFFFFF]件，共需要绿钻[FF0000]" + iCostValue.ToString() + "[FFFFFF]点，请问确定码?";
        UIHandle.WarningMsgForm.showMsg(new Action(this.DoOk), new Action(this.DoNothing), strMsg);

        if (CMainForm.Instance != null)
        {
            CMainForm.Instance.PopInfoClose();
        }
    }

    /// <summary>
    /// 确定提领失物
    /// </summary>
    private void DoOk()
    {
        // The selection is checked again because it may have been emptied since the dialog opened.
        if (m_SelectIdxList.Count == 0)
        {
            return;
        }

        // The message body is the selection count as one byte, followed by each server index as a
        // 16-bit word; for indices 4 and 9 that is count 2, then words 4 and 9. It is sent with
        // the command bytes 86 and 2.
        string strContent = Game.Connect.CBaseConnect.ByteToChar((byte)m_SelectIdxList.Count);
        for (int i = 0; i < m_SelectIdxList.Count; i++)
        {
            strContent += Game.Connect.CBaseConnect.WordToChar((ushort)m_SelectIdxList[i]);
        }

        WL.GameManager.FConnect.SedMessage((byte)86, (byte)2, strContent);
        // The selection is cleared once sent, and the form closes without waiting for a reply.
        m_SelectIdxList.Clear();

        this.Disappear();
    }

    /// <summary>
    /// 取消提领失物
    /// </summary>
    private void DoNothing()
    { 
    
    }
    #endregion

    /// <summary>
    /// Builds a temporary item from the lost record with this server index and passes it to the
    /// main form's item popup in LostProperty mode; a missing manager, an empty list or a record
    /// whose wEquipID is 0 shows nothing.
    /// </summary>
    private void ShowItemHintInfo(int iServerAryIdx)
    {
        if (mLostPropertyManager == null)
        {
            return;
        }

        if (mLostPropertyManager.mLostEquipInfoList.Count == 0)
        {
            return;
        }

        CLostPropertyManager.rLostEquipInfo LostEquipInfo = mLostPropertyManager.GetLostEquipInfo(iServerAryIdx);
        if (LostEquipInfo.wEquipID == 0)
        {
            return;
        }

        Game.Type.Thing.CThing MyThing = new Game.Type.Thing.CThing();

        MyThing.ID = LostEquipInfo.wEquipID;
        MyThing.GetItemID = 0;                 //获取的ID 装备武器用
        MyThing.Modeling = LostEquipInfo.Modeling;             //原先的ID 变身用
        MyThing.BeatLv = LostEquipInfo.byBeatLv;              //武器装备用的锤炼等级
        MyThing.SaddleBeatLv = LostEquipInfo.bySaddleBeatLv;       //武器装备用的锤炼等级
        MyThing.EnhanceLv = LostEquipInfo.wEnhanceLv;         //强化等级
        MyThing.Differ = LostEquipInfo.byDiffer;             //稀有度
        MyThing.MagicSparId = LostEquipInfo.wMagicSparId;          //魔火的ID 为0 则无魔火 只有武器有魔火
        MyThing.Element = 0;	             //五行 暂时不用
        MyThing.Damage = LostEquipInfo.byDamage;            //损坏程度

        CTCY_EquipImage kTCY_EquipImage = new CTCY_EquipImage();
        kTCY_EquipImage.SetReferenceThing(MyThing);
        CMainForm.Instance.ShowPopItemInfo(true, kTCY_EquipImage, Game.Type.E_PopInfoShowkind.LostProperty, false, true);
    }

    /// <summary>
    /// Restores highlights after a page change: FreshItemInfo clears every slot's highlight, and
    /// this turns it back on for slots whose item is in the selection.
    /// </summary>
    private void ShowSelect()
    {
        bool bSelect = false;

        for (int i = 1; i <= C_CountPerPage; i++)
        {
            if (m_CEquipObjInfoList[i] == null)
            {
                continue;
            }

            bSelect = (m_SelectIdxList.IndexOf(m_CEquipObjInfoList[i].m_iServerAryIdx) >= 0) ? true : false;

            SetSelectActive(i, bSelect);
        }
    }
    #region Page
    /// <summary>
    /// Page moves stay within 1 to miMaxPage, so a click at either end does nothing.
    /// </summary>
    private void DPrePage()
    {
        if (miCurrentPage > 1)
        {
            miCurrentPage--;
            FreshItemInfo();
            ShowSelect();
            SetPageInfo(miCurrentPage);
        }
    }

    private void DNextPage()
    {
        if (miCurrentPage < miMaxPage)
        {
            miCurrentPage++;
            FreshItemInfo();
            ShowSelect();
            SetPageInfo(miCurrentPage);
        }
    }
    #endregion

    #region UI
    /// <summary>
    /// Fills slots from the list range for the current page, clamped to the list size; with 13
    /// items, page 3 covers only list entry 12, which fills slot 1 and leaves slots 2 to 6 cleared.
    /// With no manager, every slot stays empty.
    /// </summary>
    private void FreshItemInfo()
    {
        int idxbegin = 0;
        int idxend = 1;
        int iObjidx = 0;

        ClearAllEquipObjShow();

        if (mLostPropertyManager != null)
        {
            idxbegin = (miCurrentPage - 1) * C_CountPerPage;
            idxend = miCurrentPage * C_CountPerPage;
            if (idxend > mLostPropertyManager.mLostEquipInfoList.Count)
            {
                idxend = mLostPropertyManager.mLostEquipInfoList.Count;
            }

            CLostPropertyManager.rLostEquipInfo LostEquipInfo;
            for (int i = idxbegin; i < idxend; i++)
            {
                LostEquipInfo = mLostPropertyManager.mLostEquipInfoList[i];
                // The slot counter advances for every entry, so an entry that SetEquipObjShow
                // rejects leaves its slot blank rather than shifting later items up.
                iObjidx++;
                SetEquipObjShow(iObjidx, LostEquipInfo);
            }
        }

        if (m_EquipGrid != null)
        {
            m_EquipGrid.enabled = true;
        }
    }

    private void ClearAllEquipObjShow()
    {
        for (int i = 1; i <= C_CountPerPage; i++)
        {
            ClearEquipObjShow(i);
        }
    }

    /// <summary>
    /// Resets a slot to empty: unhighlighted, server index 0 so DoSelect ignores it, no picture
    /// atlas and a blank name.
    /// </summary>
    private void ClearEquipObjShow(int iIdx)
    {
        if (iIdx == 0 || iIdx > C_CountPerPage)
        {
            return;
        }

        if (m_CEquipObjInfoList[iIdx] == null)
        {
            return;
        }

        SetSelectActive(iIdx, false);

        m_CEquipObjInfoList[iIdx].m_iServerAryIdx = 0;
        if (m_CEquipObjInfoList[iIdx].m_EquipPic != null)
        {
            m_CEquipObjInfoList[iIdx].m_EquipPic.atlas = null;
        }

        g_Func.SetLabelShow(m_CEquipObjInfoList[iIdx].m_Label_EquipName, string.Empty);
    }

    /// <summary>
    /// Does nothing unless both background sprites were found; otherwise exactly one of the
    /// selected and unselected backgrounds is active.
    /// </summary>
    private void SetSelectActive(int iIdx, bool bActive)
    {
        if (iIdx == 0 || iIdx > C_CountPerPage)
        {
            return;
        }

        if (m_CEquipObjInfoList[iIdx] == null)
        {
            return;
        }

        if (m_CEquipObjInfoList[iIdx].m_BG_UnSelect == null)
        {
            return;
        }

        if (m_CEquipObjInfoList[iIdx].m_BG_Select == null)
        {
            return;
        }

        g_Func.SetGOActive(m_CEquipObjInfoList[iIdx].m_BG_Select.gameObject, bActive);
        g_Func.SetGOActive(m_CEquipObjInfoList[iIdx].m_BG_UnSelect.gameObject, !bActive);
    }

    /// <summary>
    /// Records with wEquipID 0 or a server index of 0 or less are not shown, and the slot stays
    /// cleared.
    /// </summary>
    private void SetEquipObjShow(int iObjidx, CLostPropertyManager.rLostEquipInfo LostEquipInfo)
    {
        if (iObjidx == 0 || iObjidx > C_CountPerPage)
        {
            return;
        }

        if (m_CEquipObjInfoList[iObjidx] == null)
        {
            return;
        }

        if (LostEquipInfo.wEquipID == 0)
        {
            return;
        }

        if (LostEquipInfo.iServerAryIdx <= 0)
        {
            return;
        }

        // The picture uses Modeling when it is set, but the name always comes from wEquipID.
        ushort wEquipID = LostEquipInfo.Modeling > 0 ? LostEquipInfo.Modeling : LostEquipInfo.wEquipID;
        string szName = string.Empty;

        m_CEquipObjInfoList[iObjidx].m_iServerAryIdx = LostEquipInfo.iServerAryIdx;

        gGameRuleFunc.SetItemPic(m_CEquipObjInfoList[iObjidx].m_EquipPic, wEquipID, UnityEngine.Vector3.one);

        // Only one of the two beat levels is shown, the ordinary one first, and the enhance level
        // is appended after it; an item named Sword with byBeatLv 3 and a nonzero wEnhanceLv shows
        // as Sword+3+ followed by the enhance text.
        if (LostEquipInfo.byBeatLv > 0)
        {
            szName = ItemData.GetName(LostEquipInfo.wEquipID) + "+" + LostEquipInfo.byBeatLv.ToString();
        }
        else if (LostEquipInfo.bySaddleBeatLv > 0)
        {
            szName = ItemData.GetName(LostEquipInfo.wEquipID) + "+" + LostEquipInfo.bySaddleBeatLv.ToString();
        }
        else
        {
            szName = ItemData.GetName(LostEquipInfo.wEquipID);
        }

        if (LostEquipInfo.wEnhanceLv > 0)
        {
            szName += "+" + Game.Utility.gGameRuleFunc.GetEnhanceLevel(LostEquipInfo.wEnhanceLv);
        }

        g_Func.SetLabelShow(m_CEquipObjInfoList[iObjidx].m_Label_EquipName, szName);
    }

    private void SetPageInfo(int iCurPage)
    {
        // Page 0 is ignored; the label reads current page over the maximum, for example 2/3.
        if (iCurPage == 0)
        {
            return;
        }

        if (m_Label_Page == null)
        {
            return;
        }

        g_Func.SetLabelShow(m_Label_Page, string.Format("{0:D}/{1:D}", iCurPage, miMaxPage));
    }

    private void SetCostInfo(int iCost)
    {
        if (m_Label_Cost == null)
        {
            return;
        }

        // The amount is shown in black between NGUI color tags.
        g_Func.SetLabelShow(m_Label_Cost, string.Format("招领装备共需 [000000]{0:D} [FFFFFF] 绿钻", iCost));
    }

    #endregion

    /// <summary>
    /// Exposes the form's Visible state to callers.
    /// </summary>
    public bool GetVisible()
    {
        return Visible;
    }


    /// <summary>
    /// Holds one slot's widgets and the server index of the item it shows; an m_iServerAryIdx of 0
    /// means the slot is empty.
    /// </summary>
    public class CEquipObjInfo
    {
        public int m_iServerAryIdx;

        public UnityEngine.GameObject m_EquipObj;
        public UISprite m_BG_UnSelect;
        public UISprite m_BG_Select;
        public UISprite m_EquipPic;
        public UILabel m_Label_EquipName;

        public CEquipObjInfo()
        {
            m_iServerAryIdx = 0;
            m_BG_UnSelect = null;
            m_BG_Select = null;
            m_EquipObj = null;
            m_EquipPic = null;
            m_Label_EquipName = null;
        }
    }
}
