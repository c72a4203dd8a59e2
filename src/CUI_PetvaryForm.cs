/*
 * Drives a two-page pet form: page C_ModelingPetIdx (1) holds the modeling pet and page
 * C_ValuePetIdx (2) holds the value pet, each picked from the player's pet slots 1 to 4. Link_Main
 * runs once at creation. It binds the Pet1 and Pet2 widgets into arrays indexed by page, and wires
 * the arrow, lock and remove buttons to handlers that receive the page index. Arrows call
 * IsFindNextNpc to move m_byChooseIdx, then ShowChoosePet to redraw. Lock copies the choice into
 * m_byLockIdx, which also freezes that page's arrows. DoConfirm checks the tool item in
 * mbyToolThingIdx and both locks before sending one message, and InitSetting clears every choice
 * on each show and close.
 */
using UnityEngine;

public class CUI_PetvaryForm : CBaseForm
{
    /// <summary>
    /// Two pages; every per-page array has C_PageCount + 1 entries, so pages are addressed as 1 and
    /// 2 and index 0 stays unused.
    /// </summary>
    private const byte C_PageCount = 2;
    private const byte C_ModelingPetIdx = 1;
    private const byte C_ValuePetIdx = 2;
    #region
    private UIButton m_Btn_Close_s;
    private UIButton m_btn_vary;
    private UIButton[] m_Btn_LeftArrowList;
    private UIButton[] m_Btn_RightArrowList;
    private UIButton[] m_btn_lockList;
    private UIButton[] m_btn_removeList;
    /// <summary>
    /// One model display per page, created in Link_Main; index 0 is never filled.
    /// </summary>
    public CNpcAction[] m_NpcAction = new CNpcAction[3];
    private UISprite[] m_Role_rivetList;
    private UISprite[] m_RedList;
    private UISprite[] m_CareerIconList;
    private UILabel[] m_Label_NameList;
    private UILabel[] m_Label_LvList;
    /// <summary>
    /// Inventory slot of the tool item used by the swap; DoConfirm accepts only 1 to 50, and the
    /// slot is reset to 0 after sending.
    /// </summary>
    private byte m_byToolThingIdx;
    /// <summary>
    /// Pet slot (1 to 4) currently shown on each page, 0 for none; the arrow buttons move it.
    /// </summary>
    private byte[] m_byChooseIdx = new byte[3];
    /// <summary>
    /// Pet slot confirmed with the lock button on each page, 0 when unlocked; a nonzero value
    /// blocks that page's arrows and removes the slot from the other page's search.
    /// </summary>
    private byte[] m_byLockIdx = new byte[3];
    private Cplayer m_Player;
    public override string MyObjName
    {
        get
        {
            return "Form_petvary";
        }
    }

    /// <summary>
    /// Caches WL.InGamePlayer on the first read that finds it non-null; later reads reuse the
    /// cached reference.
    /// </summary>
    private Cplayer mPlayer
    {
        get
        {
            if (m_Player == null)
            {
                m_Player = WL.InGamePlayer;
            }
            return m_Player;
        }
    }

    /// <summary>
    /// The public setter is how the tool slot enters this form; inside this class it is only ever
    /// written back to 0.
    /// </summary>
    public byte mbyToolThingIdx
    {
        get { return m_byToolThingIdx; }
        set { m_byToolThingIdx = value; }
    }
    #endregion


    /// <summary>
    /// Does nothing until the form object exists; on becoming visible it resets state, so each
    /// opening starts with no pets chosen or locked.
    /// </summary>
    public override void OnShowStateChange()
    {
        if ((null == FShowObj))
        {
            return;
        }

        if (Visible)
        {
            OnAppearDo();
        }
    }

    private void OnAppearDo()
    {
        InitSetting();
    }

    /// <summary>
    /// Bound to the close button; it resets before hiding so the next opening does not inherit
    /// choices or locks.
    /// </summary>
    public void DoDisappear()
    {
        InitSetting();
        Disappear();
    }

    /// <summary>
    /// Returns pages 1 and 2 to empty: zeroes choice and lock, hides the model, red highlight and
    /// element icon, blanks both labels, shows the lock button and hides the remove button. Loops
    /// start at 1 because slot 0 of each array is unused, and they rely on Link_Main having filled
    /// the arrays.
    /// </summary>
    private void InitSetting()
    {
        //npc数据
        for(int i=1; i<m_byChooseIdx.Length; i++)
        {
            m_byChooseIdx[i] = 0;
        }

        //npc上锁
        for (int i = 1; i < m_byLockIdx.Length; i++)
        {
            m_byLockIdx[i] = 0;
        }

        //npc
        for (int i = 1; i < m_NpcAction.Length; i++)
        {
            Game.Utility.g_Func.SetGOActive(m_NpcAction[i], false);
        }

        //红光
        for (int i = 1; i < m_RedList.Length; i++)
        {
            Game.Utility.g_Func.SetGOActive(m_RedList[i], false);
        }

        //五行
        for (int i = 1; i < m_CareerIconList.Length; i++)
        {
            Game.Utility.g_Func.SetGOActive(m_CareerIconList[i], false);
        }


        for (int i = 1; i < m_Label_NameList.Length; i++)
        {
            Game.Utility.g_Func.SetLabelShow(m_Label_NameList[i], string.Empty);
        }


        for (int i = 1; i < m_Label_LvList.Length; i++)
        {
            Game.Utility.g_Func.SetLabelShow(m_Label_LvList[i], string.Empty);
        }

        for (int i = 1; i < m_btn_lockList.Length; i++)
        {
            Game.Utility.g_Func.SetGOActive(m_btn_lockList[i], true);
        }


        for (int i = 1; i < m_btn_removeList.Length; i++)
        {
            Game.Utility.g_Func.SetGOActive(m_btn_removeList[i], false);
        }
    }

    public bool GetVisible()
    {
        return Visible;
    }

    public override void OnCreateDo()
    {
        if ((null == FShowObj))
        {
            return;
        }

        // Widgets are bound only once the form object exists.
        Link_Main();
    }

    /// <summary>
    /// 主控件
    /// </summary>
    private void Link_Main()
    {
        // One delegate variable reused for every per-page button below.
        EventDelegate onClick;
        // The form's own panel; its depth is the base for the model panels created below.
        UIPanel pUIPanel = FShowObj.GetComponent<UIPanel>();

        m_Btn_Close_s = Game.Utility.g_Func.GetChildComponent<UIButton>(FShowObj, "Btn_Close_s");
        if (m_Btn_Close_s != null)
        {
            // Clear before Add, so a repeated bind leaves one handler and not two.
            m_Btn_Close_s.onClick.Clear();
            m_Btn_Close_s.onClick.Add(new EventDelegate(this, "DoDisappear"));
        }

        m_btn_vary = Game.Utility.g_Func.GetChildComponent<UIButton>(FShowObj, "btn_vary");
        if (m_btn_vary != null)
        {
            m_btn_vary.onClick.Clear();
            m_btn_vary.onClick.Add(new EventDelegate(this, "DoAskConfirm"));
        }

        // Paths indexed by page; str[0] stays null and is never read because the loops start at
        // C_ModelingPetIdx.
        string[] str = new string[C_PageCount + 1];
        str[C_ModelingPetIdx] = "Pet1" + "/" + "Btn_Change" + "/" + "Btn_LeftArrow";
        str[C_ValuePetIdx] = "Pet2" + "/" + "Btn_Change" + "/" + "Btn_LeftArrow";

        m_Btn_LeftArrowList = new UIButton[C_PageCount + 1];
        for (int i = C_ModelingPetIdx; i < m_Btn_LeftArrowList.Length; i++)
        {
            m_Btn_LeftArrowList[i] = Game.Utility.g_Func.GetChildComponent<UIButton>(FShowObj, str[i]);
            if (m_Btn_LeftArrowList[i])
            {
                m_Btn_LeftArrowList[i].onClick.Clear();
                onClick = new EventDelegate(this, "DoChoosePrePet");
                // Stores the page index as the handler's first argument, so one method serves both
                // pages; for example, the Pet2 left arrow ends up calling DoChoosePrePet(2).
                onClick.parameters[0].value = i;
                m_Btn_LeftArrowList[i].onClick.Add(onClick);
            }
        }


        str = new string[C_PageCount + 1];
        str[C_ModelingPetIdx] = "Pet1" + "/" + "Btn_Change" + "/" + "Btn_RightArrow";
        str[C_ValuePetIdx] = "Pet2" + "/" + "Btn_Change" + "/" + "Btn_RightArrow";

        m_Btn_RightArrowList = new UIButton[C_PageCount + 1];
        for (int i = C_ModelingPetIdx; i < m_Btn_RightArrowList.Length; i++)
        {
            m_Btn_RightArrowList[i] = Game.Utility.g_Func.GetChildComponent<UIButton>(FShowObj, str[i]);
            if (m_Btn_RightArrowList[i])
            {
                m_Btn_RightArrowList[i].onClick.Clear();
                onClick = new EventDelegate(this, "DoChooseNextPet");
                onClick.parameters[0].value = i;
                m_Btn_RightArrowList[i].onClick.Add(onClick);
            }
        }

        str = new string[C_PageCount + 1];
        str[C_ModelingPetIdx] = "Pet1" + "/" + "Btn_Change" + "/" + "btn_lock";
        str[C_ValuePetIdx] = "Pet2" + "/" + "Btn_Change" + "/" + "btn_lock";

        m_btn_lockList = new UIButton[C_PageCount + 1];
        for (int i = C_ModelingPetIdx; i < m_btn_lockList.Length; i++)
        {
            m_btn_lockList[i] = Game.Utility.g_Func.GetChildComponent<UIButton>(FShowObj, str[i]);
            if (m_btn_lockList[i])
            {
                m_btn_lockList[i].onClick.Clear();
                onClick = new EventDelegate(this, "DoLockPet");
                onClick.parameters[0].value = i;
                m_btn_lockList[i].onClick.Add(onClick);
            }
        }


        str = new string[C_PageCount + 1];
        str[C_ModelingPetIdx] = "Pet1" + "/" + "Btn_Change" + "/" + "btn_remove";
        str[C_ValuePetIdx] = "Pet2" + "/" + "Btn_Change" + "/" + "btn_remove";

        m_btn_removeList = new UIButton[C_PageCount + 1];
        for (int i = C_ModelingPetIdx; i < m_btn_removeList.Length; i++)
        {
            m_btn_removeList[i] = Game.Utility.g_Func.GetChildComponent<UIButton>(FShowObj, str[i]);
            if (m_btn_removeList[i])
            {
                m_btn_removeList[i].onClick.Clear();
                onClick = new EventDelegate(this, "DoUnLockPet");
                onClick.parameters[0].value = i;
                m_btn_removeList[i].onClick.Add(onClick);
            }
        }


        str = new string[C_PageCount + 1];
        str[C_ModelingPetIdx] = "Pet1" + "/" + "Role_rivet";
        str[C_ValuePetIdx] = "Pet2" + "/" + "Role_rivet";

        m_Role_rivetList = new UISprite[C_PageCount + 1];
        for (int i = C_ModelingPetIdx; i < m_Role_rivetList.Length; i++)
        {
            m_Role_rivetList[i] = Game.Utility.g_Func.GetChildComponent<UISprite>(FShowObj, str[i]);
            // A model display is created for each page whether or not its Role_rivet sprite was
            // found.
            m_NpcAction[i] = CreateNpcAction();
            if (!(m_NpcAction[i] == null))
            {
                m_NpcAction[i].SetPose(Game.Type.E_Pose.Prepare);
                m_NpcAction[i].SetShowDirection(4, null);
                m_NpcAction[i].SetNameShow(false);
                m_NpcAction[i].bUpdateDepth = false;
                if (m_Role_rivetList[i])
                {
                    // Parents the model under the page's Role_rivet at its origin and lifts its
                    // panel 100 above the form panel, so it draws over the form's widgets.
                    m_NpcAction[i].transform.parent = m_Role_rivetList[i].transform;
                    m_NpcAction[i].transform.localPosition = Vector3.zero;
                    UIPanel UIP = Game.Utility.g_Func.GetComponent<UIPanel>(m_NpcAction[i].gameObject);
                    if ((UIP != null) && (pUIPanel != null))
                        UIP.depth = pUIPanel.depth + 100;
                    Game.Utility.g_Func.SetGOActive(m_Role_rivetList[i], true);

                }
                // Hidden until ShowChoosePet picks a pet for this page.
                Game.Utility.g_Func.SetGOActive(m_NpcAction[i].gameObject, false);
            }
        }


        str = new string[C_PageCount + 1];
        str[C_ModelingPetIdx] = "Pet1" + "/" + "Role_rivet" + "/" + "Red";
        str[C_ValuePetIdx] = "Pet2" + "/" + "Role_rivet" + "/" + "Red";

        m_RedList = new UISprite[C_PageCount + 1];
        for (int i = C_ModelingPetIdx; i < m_RedList.Length; i++)
        {
            m_RedList[i] = Game.Utility.g_Func.GetChildComponent<UISprite>(FShowObj, str[i]);
        }


        str = new string[C_PageCount + 1];
        str[C_ModelingPetIdx] = "Pet1" + "/" + "CareerIcon";
        str[C_ValuePetIdx] = "Pet2" + "/" + "CareerIcon";

        m_CareerIconList = new UISprite[C_PageCount + 1];
        for (int i = C_ModelingPetIdx; i < m_CareerIconList.Length; i++)
        {
            m_CareerIconList[i] = Game.Utility.g_Func.GetChildComponent<UISprite>(FShowObj, str[i]);
        }


        str = new string[C_PageCount + 1];
        str[C_ModelingPetIdx] = "Pet1" + "/" + "Label_Name";
        str[C_ValuePetIdx] = "Pet2" + "/" + "Label_Name";

        m_Label_NameList = new UILabel[C_PageCount + 1];
        for (int i = C_ModelingPetIdx; i < m_Label_NameList.Length; i++)
        {
            m_Label_NameList[i] = Game.Utility.g_Func.GetChildComponent<UILabel>(FShowObj, str[i]);
        }

        str = new string[C_PageCount + 1];
        str[C_ModelingPetIdx] = "Pet1" + "/" + "Label_Lv";
        str[C_ValuePetIdx] = "Pet2" + "/" + "Label_Lv";

        m_Label_LvList = new UILabel[C_PageCount + 1];
        for (int i = C_ModelingPetIdx; i < m_Label_LvList.Length; i++)
        {
            m_Label_LvList[i] = Game.Utility.g_Func.GetChildComponent<UILabel>(FShowObj, str[i]);
        }
    }
    /// <summary>
    /// Returns null when the form object is missing; otherwise gets a display from
    /// CNpcAction.GetShowNpc under the form root with the PetFNpc string.
    /// </summary>
    private CNpcAction CreateNpcAction()
    {
        CNpcAction pNpcAction = null;

        if ((null == FShowObj))
        {
            return null;
        }

        string strPetFNpc = "PetFNpc";

        if (pNpcAction == null)
        {
            pNpcAction = CNpcAction.GetShowNpc(null, 0, 0, 0, FShowObj.transform, false, strPetFNpc, " ");
        }

        return pNpcAction;
    }




    //////////////////////////////////////////事件
    private void DoAskConfirm()
    {
        // Shows the warning that the modeling pet's level and enhancement values are lost on use
        // and hands it DoConfirm, so the checks and the send happen only through that callback.
        Game.Logic.UIHandle.WarningMsgForm.showMsg(DoConfirm, Game.Utility.g_Func.DoNothing(), "作为造型的兽宠，等级和强化数值将在使用後消失，是否确定？");
    }

    /// <summary>
    /// Runs its checks in order and stops at the first failure, some silently and some with a short
    /// message: not fighting; tool slot 1 to 50 holding an item with nonzero quantity;
    /// IsClientLockCheck returning 0; the item idle; both pages locked to different slots; and the
    /// modeling pet with nothing in equip slots 1 to 6. Only then does it send and close.
    /// </summary>
    private void DoConfirm()
    {
        if(WL.IsFighting)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("战斗中不可使用", 1.5f);
            return;
        }
        if (mbyToolThingIdx == 0 || mbyToolThingIdx > 50)
        {
            return;
        }

        if (mPlayer == null)
        {
            return;
        }

        if (mPlayer.Thing[mbyToolThingIdx].ID == 0)
        {
            return;
        }

        if (mPlayer.Thing[mbyToolThingIdx].Quant == 0)
        {
            return;
        }

        if (WL.GameManager.ThingManage.IsClientLockCheck(mbyToolThingIdx, true, 0) != 0)
        {
            return;
        }

        if (!WL.GameManager.ThingManage.ThingIsIdle(mbyToolThingIdx))
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 2f);
            return;
        }


        if (m_byLockIdx == null)
        {
            return;
        }

        // Both page indexes must be addressable; the array's upper bound is 2, matching
        // C_ValuePetIdx.
        if (m_byLockIdx.GetUpperBound(0) < C_ValuePetIdx)
        {
            return;
        }

        //检查选择
        {
            // A page still at 0 has no locked pet, so the swap cannot start.
            for (int i = C_ModelingPetIdx; i < m_byLockIdx.Length; i++)
            {
                if (m_byLockIdx[i] == 0)
                {
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg("请选择宠物", 2f);
                    return;
                }
            }
        }

        // DoLockPet already refuses a slot locked on the other page; this repeats the rule at send
        // time.
        if (m_byLockIdx[C_ModelingPetIdx] == m_byLockIdx[C_ValuePetIdx])
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("造型宠不能等於数值宠", 2f);
            return;
        }


        if (mPlayer.Npc[m_byLockIdx[C_ModelingPetIdx]] == null)
        {
            return;
        }

        // Equip slots 1 to 6 of the modeling pet must all be empty.
        for (int i = 1; i <= 6; i++)
        {
            if (mPlayer.Npc[m_byLockIdx[C_ModelingPetIdx]].Equips[i].ID > 0)
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("请先卸下造型宠装备", 2f);
                return;
            }
        }

        // The payload is three ByteToChar values in fixed order: tool slot, modeling pet slot,
        // value pet slot. For example, tool 5 with pets 2 and 3 gives ByteToChar(5) +
        // ByteToChar(2) + ByteToChar(3).
        string str = Game.Connect.CBaseConnect.ByteToChar(mbyToolThingIdx) + Game.Connect.CBaseConnect.ByteToChar(m_byLockIdx[C_ModelingPetIdx]) + Game.Connect.CBaseConnect.ByteToChar(m_byLockIdx[C_ValuePetIdx]);
        WL.GameManager.FConnect.SedMessage(188, 1, str);

        // Clears the tool slot so another confirm needs a new one assigned; DoDisappear then wipes
        // choices and locks.
        mbyToolThingIdx = 0;

        DoDisappear();
    }


    private void DoChoosePrePet(int iPageIdx)
    {
        // Left arrow steps backward through the pet slots and redraws only when the selection
        // actually changed.
        if (IsFindNextNpc(iPageIdx, false))
        {
            ShowChoosePet(iPageIdx);
        }
    }


    private void DoChooseNextPet(int iPageIdx)
    {
        if (IsFindNextNpc(iPageIdx, true))
        {
            ShowChoosePet(iPageIdx);
        }
    }

    /// <summary>
    /// Locks the pet shown on a page. It rejects the slot if it matches DeliverFNpcIdx while
    /// isDeliver, or GoFightNpc, or FHorse, or has a GetGrowKey above 0, or a GetGenusKind of 1 or
    /// 2, or is already locked on either page.
    /// </summary>
    private void DoLockPet(int iPageIdx)
    {
        if (iPageIdx == 0 || iPageIdx > C_ValuePetIdx)
        {
            return;
        }

        // Requires a shown pet in slots 1 to 4; a page the arrows never moved still holds 0 and
        // cannot be locked.
        if (m_byChooseIdx[iPageIdx] == 0 || m_byChooseIdx[iPageIdx] > 4)
        {
            return;
        }

        int iNpcIdx = m_byChooseIdx[iPageIdx];

        if (mPlayer.isDeliver && mPlayer.DeliverFNpcIdx == iNpcIdx)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("快递中，无法选择", 2f);
            return;
        }
        
        if (((mPlayer.GoFightNpc != null) && (mPlayer.GoFightNpc.Index == iNpcIdx)))
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("出战中，无法选择", 2f);
            return;
        }

        if ((mPlayer.FHorse != null) && (mPlayer.FHorse.Index == iNpcIdx))
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("骑乘中，无法选择", 2f);
            return;
        }

        if(Game.Data.DataMgrs.NpcData.GetGrowKey(mPlayer.Npc[iNpcIdx].ID)>0)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("成长宠无法选择", 2f);
            return;
        }

        if(Game.Data.DataMgrs.NpcData.GetGenusKind(mPlayer.Npc[iNpcIdx].ID)==1 || Game.Data.DataMgrs.NpcData.GetGenusKind(mPlayer.Npc[iNpcIdx].ID) == 2)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此宠物无法选择", 2f);
            return;
        }

        if(m_byLockIdx[C_ModelingPetIdx] == iNpcIdx || m_byLockIdx[C_ValuePetIdx] == iNpcIdx)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("不能重复锁定", 2f);
            return;
        }
        // Swaps the lock button for the remove button and shows the red highlight; the nonzero
        // lock now blocks this page's arrows.
        m_byLockIdx[iPageIdx] = m_byChooseIdx[iPageIdx];
        Game.Utility.g_Func.SetGOActive(m_btn_lockList[iPageIdx], false);
        Game.Utility.g_Func.SetGOActive(m_btn_removeList[iPageIdx], true);
        Game.Utility.g_Func.SetGOActive(m_RedList[iPageIdx], true);
    }

    /// <summary>
    /// Unlocks a page; m_byChooseIdx is left as is, so the same pet stays displayed and the arrows
    /// work again.
    /// </summary>
    private void DoUnLockPet(int iPageIdx)
    {
        if (iPageIdx == 0 || iPageIdx > C_ValuePetIdx)
        {
            return;
        }

        // Nothing to undo when the page is not locked.
        if (m_byLockIdx[iPageIdx] == 0 || m_byLockIdx[iPageIdx] > 4)
        {
            return;
        }

        m_byLockIdx[iPageIdx] = 0;
        Game.Utility.g_Func.SetGOActive(m_btn_lockList[iPageIdx], true);
        Game.Utility.g_Func.SetGOActive(m_btn_removeList[iPageIdx], false);
        Game.Utility.g_Func.SetGOActive(m_RedList[iPageIdx], false);
    }
    ////////////////////////////////////////////方法

    private bool IsFindNextNpc(int iPageIdx, bool bFindNext)
    {
        // Moves the page's choice to the next eligible pet slot in the given direction, wrapping
        // between 1 and 4. It returns true only when the choice changed, and returns false for a
        // bad page, a locked page or a missing player.
        bool bRtn = false;

        if (iPageIdx == 0 || iPageIdx > C_ValuePetIdx)
        {
            return bRtn;
        }

        if (m_byLockIdx[iPageIdx] > 0)
        {
            return bRtn;
        }

        if (mPlayer == null)
        {
            return bRtn;
        }

        bool bFind = false;

        int iCurrentNpcIdx = m_byChooseIdx[iPageIdx];

        // At most four steps, so each slot, the current one included, is tried once. Forward from
        // 2 tries 3, 4, 1, 2; backward from 0 tries 4, 3, 2, 1, since values at or below 0 wrap to
        // 4.
        for (int i = 1; i <= 4; i++)
        {
            if (bFindNext == false)
            {
                iCurrentNpcIdx--;
                if (iCurrentNpcIdx <= 0)
                {
                    iCurrentNpcIdx = 4;
                }
            }
            else
            {
                iCurrentNpcIdx++;
                if (iCurrentNpcIdx > 4)
                {
                    iCurrentNpcIdx = 1;
                }
            }

            if (mPlayer.Npc[iCurrentNpcIdx] == null)
            {
                continue;
            }

            if (mPlayer.Npc[iCurrentNpcIdx].ID == 0)
            {
                continue;
            }
            // Slots locked on either page are skipped, so a locked pet cannot be chosen again.
            if (m_byLockIdx[C_ModelingPetIdx] == iCurrentNpcIdx)
            {
                continue;
            }
            if (m_byLockIdx[C_ValuePetIdx] == iCurrentNpcIdx)
            {
                continue;
            }

            // Only pets whose GetNpcKind is 1 are offered.
            if (Game.Data.DataMgrs.NpcData.GetNpcKind(mPlayer.Npc[iCurrentNpcIdx].ID) != 1)
            {
                continue;
            }
            bFind = true;
            break;
        }

        if (bFind)
        {
            // When the only eligible slot is the current one, the loop ends back on it and the
            // method returns false, so nothing redraws.
            if (m_byChooseIdx[iPageIdx] != iCurrentNpcIdx)
            {
                m_byChooseIdx[iPageIdx] = (byte)iCurrentNpcIdx;
                bRtn = true;
            }
        }

        return bRtn;
    }

    private void ShowChoosePet(int iPageIdx)
    {
        // Draws the chosen pet on a page: model, red highlight matching the lock state, element
        // icon, name and level. It stops early, hiding nothing, when the slot, pet or data entry
        // is empty.
        if (mPlayer == null)
        {
            return;
        }

        if (iPageIdx == 0 || iPageIdx > C_ValuePetIdx)
        {
            return;
        }

        int iNpcIdx = m_byChooseIdx[iPageIdx];
        if (iNpcIdx == 0)
        {
            return;
        }

        CFollowNpc pNPC = mPlayer.Npc[iNpcIdx];
        if (pNPC == null)
        {
            return;
        }

        ushort wID = (ushort)pNPC.ID;
        ushort wModelID = pNPC.ModelingID;

        if (wID == 0)
        {
            return;
        }

        Game.Data.COneNpcData COND = Game.Data.DataMgrs.NpcData.FindOne(pNPC.ID);
        // A zero ID from FindOne means no data entry; the page is left as it was.
        if (COND.ID == 0)
        {
            return;
        }

        if (m_NpcAction[iPageIdx] != null)
        {
            Game.Utility.g_Func.SetGOActive(m_NpcAction[iPageIdx].gameObject, true);
            // Sets up the display with the pet ID and its ModelingID before refreshing its info.
            m_NpcAction[iPageIdx].BeforeStartSet(null, 0, wID, wModelID, false, " ");
            m_NpcAction[iPageIdx].UpdateFNPCInfo(wID,  wModelID,  0, string.Empty);
        }

        //锁定
        Game.Utility.g_Func.SetGOActive(m_RedList[iPageIdx], m_byLockIdx[iPageIdx] > 0);

        //五行
        if (m_CareerIconList[iPageIdx] != null)
        {
            Game.Utility.g_Func.SetGOActive(m_CareerIconList[iPageIdx], true);

            // The sprite name is built from the element number; for example, Element 3 gives
            // Icon_Element_3_1. It is assigned only when it differs from the current sprite.
            string str = string.Format("Icon_Element_{0:D}_1", pNPC.Element);
            if (!string.Equals(str, m_CareerIconList[iPageIdx].spriteName))
            {
                Game.Utility.g_Func.SetspriteName(m_CareerIconList[iPageIdx], str);
            }
        }

        //名称
        Game.Utility.g_Func.SetLabelShow(m_Label_NameList[iPageIdx], pNPC.Name);

        //等级
        Game.Utility.g_Func.SetLabelShow(m_Label_LvList[iPageIdx], pNPC.Lv.ToString());

    }



}
